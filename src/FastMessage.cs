/*
 * Displays short timed notices in a scroll list. Show instantiates a line prefab under the content
 * transform and fills in its title and icon. It then starts a coroutine that opens the line's
 * WindowPage, waits until the expiry time and finally closes and destroys the line.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FastMessage : SingletonBehaviour<FastMessage>
{
	private class CacheMessage
	{
		public float _time;

		public string _text;

		public Sprite _icon;

		public WindowPage _windowPage;
	}

	[UnityEngine.SerializeField]
	private Transform contentCache;

	[UnityEngine.SerializeField]
	private GameObject lineMessage;

	/// <summary>
	/// When no content transform was assigned, this falls back to a fixed path under Canvas and
	/// caches the result.
	/// </summary>
	private Transform content
	{
		get
		{
			if (object.ReferenceEquals(contentCache, null))
			{
				contentCache = GameObject.Find("Canvas").transform.Find("InfoUI").Find("FastMessageScrollView")
					.Find("Viewport")
					.Find("Content");
			}
			return contentCache;
		}
	}

	public void Show(string text, Sprite icon = null, float time = 4f)
	{
		GameObject line = Object.Instantiate(lineMessage);
		line.transform.SetParent(content.transform, worldPositionStays: false);
		line.transform.Find("Title").GetComponent<Text>().text = text;
		if (!object.ReferenceEquals(icon, null))
		{
			line.transform.Find("Icon").GetComponent<Image>().sprite = icon;
		}
		else
		{
			// Without an icon, the Image is disabled so that no empty sprite appears.
			line.transform.Find("Icon").GetComponent<Image>().enabled = false;
		}
		CacheMessage cacheMessage = new CacheMessage();
		// Unscaled time lets messages expire even when timeScale is 0; the default time of 4 gives
		// four real seconds.
		cacheMessage._time = Time.unscaledTime + time;
		cacheMessage._text = text;
		cacheMessage._icon = icon;
		cacheMessage._windowPage = line.GetComponent<WindowPage>();
		StartCoroutine(TimerStart(cacheMessage));
	}

	private IEnumerator TimerStart(CacheMessage cacheMessage)
	{
		cacheMessage._windowPage.EnableWin();
		while (Time.unscaledTime < cacheMessage._time)
		{
			yield return null;
		}
		cacheMessage._windowPage.DisableAndDestroyWin();
	}
}
