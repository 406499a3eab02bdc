/*
 * Awake resets the static listMissionIds to null, and showError sends a message to Unity's error
 * log through Debug.LogError.
 */
using PELLANOR.VehiclePhysics;
using System.Collections.Generic;
using UnityEngine;

public class CrashTest : MonoBehaviour
{
    public static List<int> listMissionIds;

    private void Awake()
    {
        listMissionIds = null;
    }


    public static void addMissionId(int id, string gameObjectName)
    {
    }

    public static void showError(string error)
    {
        Debug.LogError(error);
    }
}
