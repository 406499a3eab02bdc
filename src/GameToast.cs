using UnityEngine;
using waqashaxhmi.AndroidNativePlugin;

public class GameToast : MonoBehaviour
{
	public static void showToast(string text, int length = 0)
	{
		AndroidNativePluginLibrary.Instance.ShowToast(text, length);
	}
}
