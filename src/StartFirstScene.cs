/*
 * First scene at launch. Awake sends a startApp analytics event, stores version data in
 * PlayerPrefs and clears the saved "actual" version markers once the installed code reaches them.
 * It then starts a stats request. Start records "Garage" as the level to load and switches to the
 * LoadLevel scene.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class StartFirstScene : MonoBehaviour
{       
    private WWW www_sendstats;
    private string identifier;

    private string url_server = "http://offroad.example/index.php/";

    void Awake()
    {
        string versionName = "1.6.7.1";
        int versionCode = 114;

        string customEventName = "startApp";

        var eventData = new System.Collections.Generic.Dictionary<string, object>();

        eventData.Add("versionName", versionName);
        eventData.Add("versionCode", versionCode);

        Analytics.CustomEvent(customEventName, eventData);

        PlayerPrefs.SetInt("GameID", 2);

        PlayerPrefs.SetString("versionName", versionName);

        PlayerPrefs.SetInt("versionCode", versionCode);
        //ЕСЛИ ИГРОК ОБНОВИЛ ИГРУ
        PlayerPrefs.SetInt("mp_ver", versionCode);

        // The stored marker is a string parsed as an int, so a non-numeric value throws here. For
        // example, a stored "114" with versionCode 114 is deleted.
        if (PlayerPrefs.HasKey("mp_ver_actual") && int.Parse(PlayerPrefs.GetString("mp_ver_actual")) <= PlayerPrefs.GetInt("mp_ver"))
        {
            PlayerPrefs.DeleteKey("mp_ver_actual");
        }

        // The check reads game_code_actual, and both game_ver_actual and game_code_actual are
        // deleted.
        if (PlayerPrefs.HasKey("game_code_actual") && int.Parse(PlayerPrefs.GetString("game_code_actual")) <= PlayerPrefs.GetInt("versionCode"))
        {
            PlayerPrefs.DeleteKey("game_ver_actual");
            PlayerPrefs.DeleteKey("game_code_actual");
        }
           
        try
        {
            // The request is started and kept in www_sendstats; its response is not read here, and
            // any exception is ignored.
            www_sendstats = new WWW(url_server + "stats/send" + "?u_id=" + SystemInfo.deviceUniqueIdentifier + "&version=" + PlayerPrefs.GetString("versionName"));
        }
        catch (System.Exception)
        {

        }
        
    }
    void Start()
    {
        string LOAD_LEVEL = "Garage";

        // The target scene name is stored under "loadlevel" before the switch to LoadLevel.
        PlayerPrefs.SetString("loadlevel", LOAD_LEVEL);

        SceneManager.LoadScene("LoadLevel");
    }
}
