/*
 * Holds session-wide player identity and flags as static obscured fields, shared by every caller
 * without an instance.
 */
using GameSparks.Api.Messages;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserData : MonoBehaviour
{

    public static ObscuredString userId;
    public static ObscuredString nickName;
    public static ObscuredDouble serverTimestamp;
    public static ObscuredBool isAuth = false;
    public static ObscuredBool isTester = false;
}
