/*
 * Shows a native Android toast through the plugin, using its short duration unless a length is
 * given.
 */
using UnityEngine;
using waqashaxhmi.AndroidNativePlugin;

public class GameToast : MonoBehaviour
{
	public static void showToast(string text, int length = (int)MessageAndroid.TOAST_DURATION.SHORT)
	{
		AndroidNativePluginLibrary.Instance.ShowToast(text, length);
	}
}
