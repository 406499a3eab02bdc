/*
 * Keeps one settings row in sync with the values stored under the "settings" key of PrefsJSON.
 * Most rows show buttons under "btns" whose child names are state numbers. ChangeState marks the
 * matching button as selected, and the button handler then asks the current scene's settings
 * object to rebuild its custom quality pack. A steering-sensitivity row drives a slider instead:
 * Start loads it, Save writes it back, and both update ControlUI.speedSteer.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CounterState : MonoBehaviour
{
	public enum paramSettings
	{
		none,
		texture,
		grass,
		far,
		aliasing,
		shadow,
		particle,
		postprocessing,
		resolution_screen,
		show_fps,
		show_fog,
		water,
		language,
		sens_steer
	}

	public paramSettings typeSettings;

	[UnityEngine.SerializeField]
	private bool startOn;

	private bool isInit;

	[UnityEngine.HideInInspector]
	public int currState = -1;

	private void Start()
	{
		if (startOn && typeSettings == paramSettings.sens_steer)
		{
			isInit = true;
			Slider slider = base.transform.Find("Slider").GetComponent<Slider>();
			// The stored value is clamped to 0..1 and scaled by 3, so a saved 0.5 gives a steering
			// speed of 1.5.
			slider.value = Mathf.Clamp01(PrefsJSON.GetFloat("settings", paramSettings.sens_steer.ToString()));
			ControlUI.speedSteer = slider.value * 3f;
		}
	}

	public void Save()
	{
		// This only acts after Start has initialised the slider, so a row without startOn never
		// writes anything.
		if (isInit && typeSettings == paramSettings.sens_steer)
		{
			Slider slider = base.transform.Find("Slider").GetComponent<Slider>();
			PrefsJSON.Set("settings", paramSettings.sens_steer.ToString(), Mathf.Clamp01(slider.value).ToString());
			ControlUI.speedSteer = Mathf.Clamp01(slider.value) * 3f;
		}
	}

	public void ChangeState(int index)
	{
		// An index of -1 means the saved value is reloaded instead of the passed index being used.
		if (index == -1)
		{
			currState = PrefsJSON.GetInt("settings", typeSettings.ToString());
		}
		else
		{
			currState = index;
		}
		for (int i = 0; i < base.transform.Find("btns").childCount; i++)
		{
			// A button is selected only when its object name equals the state number as text, for
			// example a child named "2" for state 2.
			if (base.transform.Find("btns").GetChild(i).name == currState.ToString())
			{
				base.transform.Find("btns").GetChild(i).transform.Find("selected").gameObject.SetActive(true);
			}
			else
			{
				base.transform.Find("btns").GetChild(i).transform.Find("selected").gameObject.SetActive(false);
			}
		}
	}

	public void ChangeStateBtn(int index)
	{
		ChangeState(index);
		if (SceneManager.GetActiveScene().name == "Garage")
		{
			Garage.settings.ChangeCustomQPack();
		}
		else
		{
			MainScript.settings.ChangeCustomQPack();
		}
	}

	public void LoadState()
	{
		currState = PrefsJSON.GetInt("settings", typeSettings.ToString());
		ChangeState(currState);
	}
}
