/*
 * Screenshot helper with two jobs. It hides the listed canvases, optionally shows a logo, waits
 * one second, captures the screen and saves it to the Android gallery. It then restores the
 * canvases, hides the logo and toasts the result. It also cycles through a list of effect objects,
 * keeping exactly one active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Android.Gallery;
using SA.Foundation.Utility;
using UnityEngine.UI;

public class ScreenShot : MonoBehaviour
{
    [SerializeField]
    private GameObject ScreenShotLogo;
    [SerializeField]
    private Text effectNumText;
    [SerializeField]
    private GameObject[] effectsList;
    [SerializeField]
    private GameObject[] disableCanvas;
    /// <summary>
    /// Index of the active effect; starts at 0.
    /// </summary>
    private int effect_id;
    private bool isShowLogo = true;
 

    public void TakeScreenshot()
    {                   
        StartCoroutine(ScreenshotGo());
    }

    IEnumerator ScreenshotGo()
    {
        for (int i = 0; i < disableCanvas.Length; i++)
        {
            disableCanvas[i].SetActive(false);
        }
        ScreenShotLogo.SetActive(isShowLogo);

        // The wait gives the hidden canvases and the logo time to show up in rendered frames
        // before capture.
        yield return new WaitForSeconds(1f);

        SA_ScreenUtil.TakeScreenshot((screenshot) =>
        {
            // The file name ends with Time.time, the seconds since startup, so names differ
            // between captures.
            AN_Gallery.SaveImageToGallery(screenshot, "Offroad Track Mudrunner_" + Time.time, (result) =>
            {
                // Canvases come back and the logo hides only inside the save callback, whatever
                // its result.
                for (int i = 0; i < disableCanvas.Length; i++)
                {
                    disableCanvas[i].SetActive(true);
                }
                ScreenShotLogo.SetActive(false);
                if (result.IsFailed == true)
                {
                    GameToast.showToast(Lang.mess["screen_saved_error"] + ": " + result.Error.Message, (int)MessageAndroid.TOAST_DURATION.SHORT);
                }
                else
                {
                    GameToast.showToast(Lang.mess["screen_saved"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                }
            });
        });

    }

    public void ChangeShowLogo(bool isShow)
    {
        isShowLogo = isShow;
    }

    /// <summary>
    /// The index advances and wraps. For example, with three effects, index 2 goes back to 0. The
    /// label shows the index plus one.
    /// </summary>
    public void ChangeEffect()
    {
        if (effectsList.Length > effect_id + 1)
        {
            effect_id++;
        }
        else
        {
            effect_id = 0;
        }

        effectNumText.text = (effect_id + 1).ToString();

        for (int i = 0; i < effectsList.Length; i++)
        {
            if (i == effect_id)
                effectsList[i].SetActive(true);
            else
                effectsList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Turns every effect off but keeps effect_id, so the next ChangeEffect moves on from the last
    /// choice.
    /// </summary>
    public void CloseScreenShotPanel()
    {
        for (int i = 0; i < effectsList.Length; i++)
        {            
            effectsList[i].SetActive(false);
        }
        ScreenShotLogo.SetActive(false);
    }
}
