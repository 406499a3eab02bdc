/*
 * Runs a loading screen for the scene named in the "loadlevel" PlayerPrefs key, defaulting to
 * MainMenu. A bar and a percentage ease toward the load progress. Activation is held back until
 * the shown value reaches 100, and Update then releases it once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevel : MonoBehaviour
{
	public Image ImageFilled;

	public Text ProgressText;

	public Text SovetText;

	private AsyncOperation async;

	private float progressFloat;

	private float progressFloat_last;

	private bool is_multipalyer;

	private bool one_start = true;

	private void Start()
	{
		// timeScale is reset to 1 because the bar advances with Time.deltaTime and would freeze at
		// 0.
		Time.timeScale = 1f;
		if (!PlayerPrefs.HasKey("loadlevel"))
		{
			PlayerPrefs.SetString("loadlevel", "MainMenu");
		}
		StartCoroutine("_Start");
	}

	private IEnumerator _Start()
	{
		async = SceneManager.LoadSceneAsync(PlayerPrefs.GetString("loadlevel"));
		async.allowSceneActivation = false;
		while (!async.isDone)
		{
			// While activation is held, progress stops at 0.9; adding 0.1 makes the target 100. At
			// 30 units per second, the bar needs at least about 3.3 seconds to fill.
			progressFloat = Mathf.MoveTowards(progressFloat, (async.progress + 0.1f) * 100f, Time.deltaTime * 30f);
			// This keeps the shown value from ever going backwards.
			if (progressFloat < progressFloat_last)
			{
				progressFloat = progressFloat_last;
			}
			else
			{
				progressFloat_last = progressFloat;
			}
			ProgressText.text = Mathf.Round(progressFloat) + "%";
			ImageFilled.fillAmount = progressFloat / 100f + 0.04f;
			yield return null;
		}
		yield return async;
	}

	public void StartScene()
	{
		async.allowSceneActivation = true;
	}

	private void Update()
	{
		if (one_start && progressFloat >= 100f)
		{
			one_start = false;
			StartScene();
		}
	}
}
