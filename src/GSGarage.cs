/*
 * Handles sign-in and version checks for the garage along two paths chosen by serviceIsEnable:
 * GameSparks device or Google authentication, or a device identifier plus a version file fetched
 * over HTTP. Init, the Reconnect methods and isConnected lead into GsServiceHandler. Once
 * authentication succeeds, LoadAuthData applies the server's profile, balances and saved-settings
 * state. The isOpen flags remember which screen asked for a reconnect until authentication
 * finishes.
 */
using System.Collections;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class GSGarage : MonoBehaviour
{
    [SerializeField] GameObject loaderWin;
    [SerializeField] WindowPage preloaderBonusCode;
    [SerializeField] WindowPage newVersionWin;
    [SerializeField] WindowPage blockVersionWin, preloaderPrefs, loadPrefsWin, loadPrefsSuccess;
    /// <summary>
    /// Version thresholds compared in CheckVer. GlobalProp fills them from server data and
    /// GetLatestVersion from JSON; they are zero before either has run.
    /// </summary>
    float globalVerCache, mpVerCache, blockVerCache, shopVerCache;
    private float timerReconnect;
    /// <summary>
    /// Set by the Reconnect methods and cleared once LoadAuthData or GetLatestVersion has handled
    /// them, so a request survives the wait for authentication.
    /// </summary>
    private bool isOpenMP = false;
    private bool isOpenBonusCode = false;
    private bool isOpenDonat = false;
    public InputField nickInput;
    /// <summary>
    /// True uses GameSparks for auth, nicknames and saved data. False skips the service and uses
    /// the device identifier and the HTTP version file instead.
    /// </summary>
    public bool serviceIsEnable = true;
    public float globalVer {
        get => globalVerCache;
    }

    public float mpVer {
        get => mpVerCache;
    }

    public float blockVer {
        get => blockVerCache;
    }

    public float shopVer {
        get => shopVerCache;
    }

    /// <summary>
    /// Compares PlayerPrefs versionCode, read as 0 when absent, against the cached thresholds. For
    /// "gp", a code at or below blockVer shows the block window; otherwise the code must reach
    /// globalVer. With blockVer 10 and globalVer 15, code 10 is blocked, 12 shows the update window
    /// and 15 returns true. Any other type string returns false with no window.
    /// </summary>
    public bool CheckVer(string type){
        bool isUpToDate = false;
        switch(type){
            case "mp":
                if(PlayerPrefs.GetInt("versionCode") >= mpVer){
                    isUpToDate = true;
                }else{
                    isUpToDate = false;
                    newVersionWin.EnableWin();
                    newVersionWin.gameObject.transform.GetChild(0).Find("Title").GetComponent<Text>().text = Lang.mess["attention"] + "!";
                    newVersionWin.gameObject.transform.GetChild(0).Find("Text").GetComponent<Text>().text = Lang.mess["please_update_ver"] + "!";
                }
            break;

            case "gp":
                if(PlayerPrefs.GetInt("versionCode") <= blockVer){
                    isUpToDate = false;
                    blockVersionWin.EnableWin();
                } else {
                    if(PlayerPrefs.GetInt("versionCode") >= globalVer){
                        isUpToDate = true;
                    }else{
                        isUpToDate = false;
                        newVersionWin.EnableWin();
                        newVersionWin.gameObject.transform.GetChild(0).Find("Title").GetComponent<Text>().text = Lang.mess["update_title"] + "!";
                        newVersionWin.gameObject.transform.GetChild(0).Find("Text").GetComponent<Text>().text = Lang.mess["new_update_desc"] + "!";
                    }
                }
            break;
        }
        return isUpToDate;
    }

    /// <summary>
    /// With the service enabled, it shows the loader and starts auth at once if online and
    /// GameSparks is already available. If online but not yet available, the loader stays up until
    /// the availability event calls GsServiceHandler.
    /// </summary>
    public void Init(){
        if(serviceIsEnable) {
            loaderWin.GetComponent<WindowPage>().EnableWin();
            if(Application.internetReachability != NetworkReachability.NotReachable){
                if(GS.Available){
                    GsServiceHandler(true);
                }
            }else{
                GameToast.showToast(Lang.mess["none_internet"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            }
            // Removing before adding keeps a single subscription, even though Update may call Init
            // every 5 seconds.
            GS.GameSparksAvailable -= GsServiceHandler;
            GS.GameSparksAvailable += GsServiceHandler;
            // LoadPrefs sets load_success just before reloading the Garage scene, so the success
            // window appears once after a restore.
            if(PlayerPrefs.HasKey("load_success")){
                PlayerPrefs.DeleteKey("load_success");
                loadPrefsSuccess.EnableWin();
            }
        } else {
            UserData.userId = SystemInfo.deviceUniqueIdentifier;
            StartCoroutine(GetLatestVersion());
        }
    }

    private void OnDestroy() {
        // The availability event is static, so the handler must be detached when this object goes
        // away.
        GS.GameSparksAvailable -= GsServiceHandler;
    }

    private void Update() {
        // Without internet and sign-in, Init is retried every 5 seconds.
        if(Time.time > timerReconnect){
            timerReconnect = Time.time + 5f;
            if(!UserData.isAuth && Application.internetReachability == NetworkReachability.NotReachable){
                ReconnectGS();
            }
        }
    }

    public void ReconnectGS(){
        Init();
    }

    public void ForceOff(){
    }

    /// <summary>
    /// Does nothing when the service is enabled but unavailable. Otherwise it shows the loader, and
    /// if sign-in is still needed, ConnectInMenu.Connect runs once LoadAuthData or GetLatestVersion
    /// sees the flag.
    /// </summary>
    public void ReconnectForMP(){
        if(serviceIsEnable) {
            if(GS.Available){
                isOpenMP = true;
                loaderWin.GetComponent<WindowPage>().EnableWin();
                GsServiceHandler(true);
            }
        } else {
            isOpenMP = true;
            loaderWin.GetComponent<WindowPage>().EnableWin();
            StartCoroutine(GetLatestVersion());
        }
    }

    /// <summary>
    /// Same pattern as ReconnectForMP, except that completion closes the bonus-code preloader
    /// instead of connecting.
    /// </summary>
    public void ReconnectForBonusCode(){
        if(serviceIsEnable) {
            if(GS.Available){
                isOpenBonusCode = true;
                preloaderBonusCode.EnableWin();
                GsServiceHandler(true);
            }
        } else {
            isOpenBonusCode = true;
            preloaderBonusCode.EnableWin();
            StartCoroutine(GetLatestVersion());
        }
    }

    /// <summary>
    /// Has no offline branch and acts only when GameSparks is available. The loader is found by
    /// path under a DonatWin object that must exist in the scene.
    /// </summary>
    public void ReconnectForDonat(){
        if(GS.Available){
            isOpenDonat = true;
            GameObject.Find("DonatWin").transform.Find("win").Find("loader").GetComponent<WindowPage>().EnableWin();
            GsServiceHandler(true);
        }
    }

    /// <summary>
    /// When not authenticated, it also starts a new attempt through GsServiceHandler but still
    /// returns false for this call.
    /// </summary>
    public bool isConnected(){
        if(GS.Authenticated){
            return true;
        } else {
            GsServiceHandler(GS.Available);
            return false;
        }
    }

    /// <summary>
    /// Available and not signed in starts device auth; already signed in just closes the loader;
    /// unavailable calls Init again and shows the no-internet toast.
    /// </summary>
    public void GsServiceHandler(bool available){
        if(available){
            if(!UserData.isAuth){
                DeviceAuth();
            } else {
                DisableLoadScreen();
            }
        } else {
            ReconnectGS();
            GameToast.showToast(Lang.mess["none_internet"], (int)MessageAndroid.TOAST_DURATION.SHORT);
        }
    }

    public void LinkGoogleAccount(string _id, string _email){
        // The Google email becomes the username and the id the password of the linked account.
        new LogEventRequest().SetEventKey("linkAccount").SetEventAttribute("username", _email).SetEventAttribute("password", _id).Send((response) => {
            if(!response.HasErrors) {
                GSData scriptData = response.ScriptData;
                // The server reports a taken username inside ScriptData, not as a request error,
                // so it is compared as a string here; only a linked account is recorded.
                if(scriptData.GetString("errorCode") == "{\"USERNAME\":\"TAKEN\"}")
                    GameToast.showToast(Lang.mess["account_taken"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                else {
                    GameToast.showToast(Lang.mess["account_linked"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                    PlayerPrefs.SetInt("google_auth", 1);
                }
            } else {
                GameToast.showToast(Lang.mess["system_error"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            }
        });
    }

    /// <summary>
    /// Uses the same email and id pair as LinkGoogleAccount as credentials. On error only a toast
    /// appears, and the loader and pending flags are left as they were.
    /// </summary>
    public void GoogleAuth(string _id, string _email){
        new AuthenticationRequest()
            .SetPassword(_id)
            .SetUserName(_email)
            .Send((response) => {
                if(response.HasErrors){
                    GameToast.showToast(Lang.mess["system_error"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                    return;
                }
                GameObject.Find("MAIN").GetComponent<Garage>().googleAuthBtn.DisableWin();

                PlayerPrefs.SetInt("google_auth", 1);

                LoadAuthData(response);
        });
    }

    /// <summary>
    /// Signs in by device, using the stored nickname as display name. An error closes the loader
    /// and shows a toast; success shows the Google button window before loading the data.
    /// </summary>
    private void DeviceAuth(){
        new DeviceAuthenticationRequest()
        .SetDisplayName(PrefsJSON.GetString("player","nickname"))
        .Send((response) => {
            if(response.HasErrors){
                DisableLoadScreen();
                GameToast.showToast(Lang.mess["system_error"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                return;
            }
            GameObject.Find("MAIN").GetComponent<Garage>().googleAuthBtn.EnableWin();
            LoadAuthData(response);
        });
    }

    /// <summary>
    /// Applies a successful sign-in in order: applies server versions, which may open the block or
    /// update window; shows the daily bonus; stores nickname, identity, tester flag and server
    /// time; closes the loader; resolves pending requests; syncs saved settings; then sets balances
    /// and profile. Each GetInt(...).Value expects its key in the response, and a missing one
    /// throws and skips every later step.
    /// </summary>
    private void LoadAuthData(AuthenticationResponse response){
        GameObject.Find("MAIN").GetComponent<Garage>().startAuthPage.DisableWin();
        GSData scriptData = response.ScriptData;
        GlobalProp(scriptData.GetGSData("serverInfo"));

        GetComponent<EveryDayBonus>().Show(scriptData.GetInt("daysInARow").Value);
        PrefsJSON.Set("player","nickname", scriptData.GetString("displayName"));
        UserData.isAuth = true;
        UserData.userId = scriptData.GetString("userId");
        // Only access level 1 marks a tester; every other value clears the flag.
        switch(scriptData.GetInt("accessLevel").Value) {
            case 1:
                UserData.isTester = true;
            break;

            default:
                UserData.isTester = false;
            break;
        }
        UserData.serverTimestamp = response.ScriptData.GetDouble("serverTime").Value;
        DisableLoadScreen();

        if(isOpenMP){
            GetComponent<ConnectInMenu>().Connect();
        }
        isOpenMP = false;

        if(isOpenBonusCode) {
            preloaderBonusCode.DisableWin();
        }
        isOpenBonusCode = false;

        if(isOpenDonat) {
            GameObject.Find("DonatWin").transform.Find("win").Find("loader").GetComponent<WindowPage>().DisableWin();
        }
        isOpenDonat = false;

        // The count_tuns comparison decides which copy of the saved settings wins. Server 12
        // against local 9 offers the load window, server 5 against local 9 uploads with SavePrefs,
        // and equal counts do nothing. With no server count, local data is uploaded only when its
        // count exceeds 7.
        if(scriptData.GetInt("countTuns") != null){
            if(scriptData.GetInt("countTuns").Value > PrefsJSON.GetInt("others","count_tuns")){
                loadPrefsWin.EnableWin();
            } else if(scriptData.GetInt("countTuns").Value < PrefsJSON.GetInt("others","count_tuns")){
                SavePrefs();
            }
        } else if(PrefsJSON.GetInt("others","count_tuns") > 7)
            SavePrefs();

        MoneyTransaction.SetMoney(scriptData.GetInt("silverBalance").Value, MoneyTransaction.Type.Silver);
        MoneyTransaction.SetMoney(scriptData.GetInt("goldBalance").Value, MoneyTransaction.Type.Gold);
        ProfileManager.Init(scriptData.GetInt("playerLevel").Value, scriptData.GetInt("playerExp").Value, scriptData.GetInt("fullExp").Value);
        GetComponent<Garage>().CheckSelectFirstCar();
    }

    /// <summary>
    /// isLoad false sends a count of -3 and shows no loader in the load window. A "loading" result
    /// replaces the obscured data_r string with the server's prefsJson, refreshes PrefsJSON, marks
    /// load_success for Init and reloads the Garage scene.
    /// </summary>
    public void LoadPrefs(bool isLoad){
        int countTuns = 0;
        if(!isLoad){
            countTuns = -3;
        }else {
            loadPrefsWin.transform.Find("Image").Find("loader").GetComponent<WindowPage>().EnableWin();
        }
        preloaderPrefs.EnableWin();
        preloaderPrefs.transform.Find("Text").GetComponent<Text>().text = Lang.mess["load_data"];
        new LogEventRequest().SetEventKey("getPrefsData").SetEventAttribute("ver_code",PlayerPrefs.GetInt("versionCode")).SetEventAttribute("count_tuns", countTuns).Send((response) => {
            if(!response.HasErrors) {
                GSData scriptData = response.ScriptData;
                if(scriptData.GetString("result") == "loading"){
                    ObscuredPrefs.SetString("data_r", scriptData.GetString("prefsJson"));
                    PrefsJSON.RefreshJSON();
                    PlayerPrefs.SetInt("load_success", 1);
                    SceneManager.LoadScene("Garage");
                }
            }
            preloaderPrefs.DisableWin();
            // A restore that failed or found no save gives the load window back, with an error.
            if(isLoad && (response.HasErrors || response.ScriptData.GetString("result") != "loading")){
                loadPrefsWin.transform.Find("Image").Find("loader").GetComponent<WindowPage>().DisableWin();
                GameToast.showToast(Lang.mess["system_error"], (int)MessageAndroid.TOAST_DURATION.SHORT);
            }

        });
    }

    /// <summary>
    /// Uploads the current data_r string with the version code and local count. The preloader
    /// closes on any result, and errors are not reported.
    /// </summary>
    public void SavePrefs(){
        preloaderPrefs.EnableWin();
        preloaderPrefs.transform.Find("Text").GetComponent<Text>().text = Lang.mess["save_data"];
        new LogEventRequest().SetEventKey("setPrefsData").SetEventAttribute("ver_code",PlayerPrefs.GetInt("versionCode")).SetEventAttribute("prefs_data",ObscuredPrefs.GetString("data_r")).SetEventAttribute("count_tuns", (int)PrefsJSON.GetInt("others","count_tuns")).Send((response) => {
            if(!response.HasErrors) {
            }
            preloaderPrefs.DisableWin();

        });
    }

    public void nickShowInput(){
        nickInput.text = PrefsJSON.GetString("player","nickname");
    }

    /// <summary>
    /// Filters the field text and writes it back so the user sees what will be saved, then requires
    /// 3 to 11 characters. For example, "Ab!c" becomes "Abc", length 3, and is accepted with its
    /// case kept. Online, the local nickname changes only after the server accepts it.
    /// </summary>
    public void ChangeNick(){
        nickInput.text = ReplaceString(nickInput.text);
        string name = ReplaceString(nickInput.text);
        if (name.Length >= 3 && name.Length <= 11){
            if(serviceIsEnable) {
                nickInput.transform.parent.Find("loader").GetComponent<WindowPage>().EnableWin();
                new LogEventRequest().SetEventKey("updatePlayerInfo")
                    .SetEventAttribute("display_name", name)
                    .Send((response) => {
                        nickInput.transform.parent.Find("loader").GetComponent<WindowPage>().DisableWin();
                        if(!response.HasErrors){
                            PrefsJSON.Set("player","nickname", name);
                            GameToast.showToast(Lang.mess["nick_saved"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                            GetComponent<Garage>().RefreshBar();
                        }else{
                            GameToast.showToast(Lang.mess["system_error"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                        }
                });
            } else {
                // Without the service, the name is saved locally with no server call.
                PrefsJSON.Set("player","nickname", name);
                GameToast.showToast(Lang.mess["nick_saved"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                GetComponent<Garage>().RefreshBar();
            }
        }else{
            GameToast.showToast(Lang.mess["desc_nick"], (int)MessageAndroid.TOAST_DURATION.SHORT);
        }
    }

    /// <summary>
    /// The check is case-insensitive against Latin, Cyrillic, digits, space, hyphen and underscore;
    /// each character that fails it is removed from the text.
    /// </summary>
    private string ReplaceString(string message){
        // An empty string is returned unchanged.
        if (message.Length > 0){
            string allowSymbol = "abcdefghijklmnopqrstuvwxyz_1234567890 -_абвгдеёжзийклмнопрстуфхцчшщъыьэюя";
            char[] charMessage = message.ToCharArray();
            foreach (char item in charMessage) {
                if (!allowSymbol.Contains(char.ToLower(item).ToString()))
                {
                    // Replace drops every occurrence of the character at once, so later copies of
                    // it in the array find nothing left to remove.
                    message = message.Replace(item.ToString(), string.Empty);
                }
            }
        }
        return message;
    }

    /// <summary>
    /// Returns the nickname unchanged; a null nickname gives an empty string, because concatenating
    /// null yields "".
    /// </summary>
    public string AddPrefix(string _nick){
        string pref = null;
        pref += "" + _nick;
        return pref;
    }

    public void DisableLoadScreen(){
        loaderWin.GetComponent<WindowPage>().DisableWin();
    }

    /// <summary>
    /// Offline replacement for sign-in: it reads version_code, version_mp and version_block under
    /// curr and runs the gp check. It then marks the user authenticated, which stops the Update
    /// retry, and resolves pending requests as LoadAuthData does. A network error is only logged,
    /// leaving pending flags and any open loader as they were.
    /// </summary>
    private IEnumerator GetLatestVersion()
    {
        using var versionRequest = UnityWebRequest.Get($"https://game-config.example/index.html");
        yield return versionRequest.SendWebRequest();
        if(versionRequest.isNetworkError) {
            Debug.Log($"Error: {versionRequest.error}");
        }
        else {
            JSONNode jsonNode = JSON.Parse(versionRequest.downloadHandler.text);
            globalVerCache = jsonNode["curr"]["version_code"].AsFloat;
            mpVerCache = jsonNode["curr"]["version_mp"].AsFloat;
            blockVerCache = jsonNode["curr"]["version_block"].AsFloat;
            CheckVer("gp");
            UserData.isAuth = true;
            if(isOpenMP){
                GetComponent<ConnectInMenu>().Connect();
            }
            isOpenMP = false;

            if(isOpenBonusCode) {
                preloaderBonusCode.DisableWin();
            }
            isOpenBonusCode = false;

            if(isOpenDonat) {
                GameObject.Find("DonatWin").transform.Find("win").Find("loader").GetComponent<WindowPage>().DisableWin();
            }
            isOpenDonat = false;
        }
    }

    private void GlobalProp(GSData serverInfo){
        // Server integers are stored in the float caches, and CheckVer("gp") then runs against the
        // new thresholds.
        globalVerCache = serverInfo.GetInt("_GAME_VERSION").Value;
        mpVerCache = serverInfo.GetInt("_MP_VERSION").Value;
        blockVerCache = serverInfo.GetInt("_BLOCK_VERSION").Value;
        CheckVer("gp");
    }
}
