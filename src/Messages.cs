/*
 * Shows the localized name of an entered location in the LocationUI panel and hides it again about
 * two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Messages : MonoBehaviour
{
    private float timerCheck;
    private bool isLocation;

    private void Start()
    {

    }

    public void DisableLocationName(string langName)
    {
        // Each call restarts the two-second window. A key missing from Lang.mess is shown as "#"
        // plus the key, e.g. "#harbor".
        timerCheck = Time.time + 2;
        isLocation = true;
        GameObject.Find("Canvas").transform.Find("LocationUI").GetComponent<WindowPage>().EnableWin();
        if (Lang.mess.ContainsKey(langName)){
            GameObject.Find("Canvas").transform.Find("LocationUI").Find("Text").GetComponent<Text>().text = Lang.mess[langName];
        } else
        {
            GameObject.Find("Canvas").transform.Find("LocationUI").Find("Text").GetComponent<Text>().text = "#" + langName;
        }
    }

    private void Update()
    {
        // Runs only once per display, because isLocation is cleared when the panel is hidden.
        if (isLocation && Time.time > timerCheck){
            isLocation = false;
            GameObject.Find("Canvas").transform.Find("LocationUI").GetComponent<WindowPage>().DisableWin();
        }
    }
}
