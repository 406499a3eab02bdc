/*
 * Runs the garage screen: it builds or migrates the saved profile, shows the chosen car, opens
 * pages by name, and sells tuning levels, cars, wheels and skins. Start builds the profile and
 * runs the one-time migrations, then spawns the prefab whose carId matches the save and picks the
 * sign-in path. Tuning tab buttons call OpenTuning, which reads the saved level and has
 * GetMaxProgress fill the price, currency and description that GenerateInfoWin shows.
 * GenerateWinBuyCar, PreviewWheel and GenerateWinSkin set the same purchase state
 * (currOpenSubTuning, currTuning, maxTuning, priceTuning, moneyType). BuyTuning and
 * AcceptBuyTuning act on whichever of these ran last. Most clicks are ignored for 0.5 s after the
 * last one through Time.time blocks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using TSD.uTireRuntime;
using SA.Android.Gallery;
using System.IO;

public class Garage : MonoBehaviour
{
    [SerializeField]
    private GameObject VKButton;
    [SerializeField]
    private Image progressImage;
    [SerializeField]
    private Image mainIconCar;
    /// <summary>
    /// Car instance on show, shared statically and replaced only by ChangeCar. Most methods read it
    /// without a null check, so ChangeCar must have run first, as Start makes sure.
    /// </summary>
    public static GameObject car;
    [SerializeField]
    private Text verGame;
    /// <summary>
    /// Indexed by fixed position in OpenPage: 0 is the main page, 5 with 6 or 7 are the server
    /// pages, and 8 is the tuning button panel closed by DisableTunBtn.
    /// </summary>
    public GameObject[] Pages;
    [SerializeField]
    private Sprite[] btnActive;
    [SerializeField]
    private GameObject progress;
    /// <summary>
    /// Last tuning button pressed. OpenTuning(null) reuses it to reload the same tab after a level
    /// change.
    /// </summary>
    private GameObject lastBtn;
    [SerializeField]
    private ScriptBtn BtnCreateRoom;
    [SerializeField]
    private ScriptBtn BtnListServers;
    [SerializeField]
    GameObject infoWin;
    [SerializeField]
    GameObject lockedWin;
    [SerializeField]
    GameObject noneMoneyWin;
    [SerializeField]
    Sprite[] moneyIcon;
    [SerializeField]
    Text silverText;
    [SerializeField]
    Text goldText;
    [SerializeField]
    Text carNameTitle;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Text nickNameText;
    [SerializeField]
    Text powerText;
    [SerializeField]
    Text speedText;
    [SerializeField]
    Text fuelText;
    [SerializeField]
    Text weightText;
    [SerializeField]
    Slider sliderSportSpring;
    /// <summary>
    /// Name last passed to OpenPage. Lock and car-buy windows are only shown when this is not
    /// "main".
    /// </summary>
    private string curr_page = "main";
    public static Settings settings;
    [SerializeField]
    private WindowPage selectFirstCar;
    [SerializeField]
    private GameObject[] prefabCars;

    public WindowPage googleAuthBtn;
    public WindowPage startAuthPage;

    /// <summary>
    /// One entry per tuning group. Each subTuning holds one stateParam per level, so
    /// stateParam.Length is that item's number of levels.
    /// </summary>
    [System.Serializable]
    public class Tunings
    {
        public bool isDisable;
        public string nameTuning;
        public subTuning[] subTuning;
        public GameObject btnGo;
    }


    [System.Serializable]
    public class subTuning
    {
        public bool isDisable;
        public string nameSubTuning;
        public GameObject btnGo;
        public stateParam[] stateParam;
    }

    /// <summary>
    /// Level entry: the currency and the divisor applied to the car's price to get that level's
    /// cost.
    /// </summary>
    [System.Serializable]
    public class stateParam
    {
        public MoneyTransaction.Type typeMoney;
        public float coefPrice;
        public paramTuning[] paramTuning;
    }

    /// <summary>
    /// One line of the level description: a Lang.mess key and a value shown in green.
    /// </summary>
    [System.Serializable]
    public class paramTuning
    {
        public string langName;
        public string param;
    }

    /// <summary>
    /// Default tuning table. CarInfo.tunings on each car is read in parallel with it by index, so
    /// both must keep the same group and sub-item order.
    /// </summary>
    [SerializeField]
    private Tunings[] tunings;

    /// <summary>
    /// Max index steaps for upgrade
    /// </summary>
    private int maxTuning;
    /// <summary>
    /// Current index steap for upgrade
    /// </summary>
    private int currTuning;

    /// <summary>
    /// Price buy next steap upgrade
    /// </summary>
    private int priceTuning;
    /// <summary>
    /// Type money for buy next upgrade
    /// </summary>
    private MoneyTransaction.Type moneyType;
    /// <summary>
    /// Key of the item being viewed: a tuning button name, or "Cars", "Wheels" or "Skins", which
    /// AcceptBuyTuning handles separately.
    /// </summary>
    private string currOpenTuning = string.Empty;
    private string currOpenSubTuning = string.Empty;

    [SerializeField]
    Image getImage;
    //Это префаб канваса с настройками
    [SerializeField]
    GameObject prefabCanvasSettings;
    GameObject cacheCanvasSettings = null;
    bool initPage = false;

    [SerializeField]
    private WindowPage preloaderInfoWin;
    private int selectedCarId;
    /// <summary>
    /// Time.time before which OpenTuning ignores clicks. Starting at -1 lets the first click
    /// through.
    /// </summary>
    private float blockOpenTunung = -1f;
    private float blockBuyTuning = -1f;

    /// <summary>
    /// Lazily instantiates the settings canvas on first access and returns that same instance
    /// afterwards. Start reaches it first when it calls Init.
    /// </summary>
    GameObject CanvasSettings
    {
        get
        {
            if (object.ReferenceEquals(cacheCanvasSettings, null))
            {
                cacheCanvasSettings = Instantiate(prefabCanvasSettings);
            }
            return cacheCanvasSettings;
        }
    }

    /// <summary>
    /// Button hooks that forward a fixed currency type to MoneyTransaction.
    /// </summary>
    public void AddSilver(int sum)
    {
        MoneyTransaction.AddMoney(sum, MoneyTransaction.Type.Silver, true);
    }
    public void AddGold(int sum)
    {
        MoneyTransaction.AddMoney(sum, MoneyTransaction.Type.Gold, true);
    }

    public void DeleteSilver(int sum)
    {
        MoneyTransaction.DeleteMoney(sum, MoneyTransaction.Type.Silver, true);
    }
    public void DeleteGold(int sum)
    {
        MoneyTransaction.DeleteMoney(sum, MoneyTransaction.Type.Gold, true);
    }

    public void OnShowToastButtonClick()
    {
        GameToast.showToast("Clicked!", (int)MessageAndroid.TOAST_DURATION.SHORT);
    }

    /// <summary>
    /// Adds one fixed inventory item per button id 0 to 2. Any other id does nothing.
    /// </summary>
    public void AddComponents(int id)
    {
        switch (id)
        {
            case 0:
                DB.Inventory.Add(9627, 1);
                break;
            case 1:
                DB.Inventory.Add(5291, 1);
                break;
            case 2:
                DB.Inventory.Add(1705, 1);
                break;
        }
    }

    /// <summary>
    /// Also clears firststart10 and every migration flag, so the next Start builds a fresh profile
    /// and reruns every migration.
    /// </summary>
    public void ResetAllPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    void Start()
    {
        if (!PlayerPrefs.HasKey("firststart10")) //Сохранения не существует, создадим новый профиль
        {
            // Every value is stored as a JSON string, numbers included. The whole document is
            // written once through PrefsJSON.EncodeText.
            JSONClass data = new JSONClass();
            data["player"]["silver"] = "0";
            data["player"]["gold"] = "0";
            // Random.Range with ints excludes the upper bound, giving Guest100 to Guest9998.
            data["player"]["nickname"] = "Guest" + UnityEngine.Random.Range(100, 9999);
            data["player"]["carId"] = "0";
            data["player"]["level"] = "0";
            data["player"]["exp"] = "0";
            data["player"]["isBeta"] = "true";
            data["player"]["carId"] = "0";
            data["settings"]["control"] = "0";
            data["settings"]["gearbox"] = "0";
            data["settings"]["volume"] = "true";
            data["settings"]["volume_player"] = "true";
            data["settings"]["volume_music"] = "true";
            data["settings"]["vibrate"] = "true";
            data["settings"]["pack"] = "2";
            data["settings"][CounterState.paramSettings.texture.ToString()] = "4";
            data["settings"][CounterState.paramSettings.grass.ToString()] = "2";
            data["settings"][CounterState.paramSettings.far.ToString()] = "2";
            data["settings"][CounterState.paramSettings.aliasing.ToString()] = "2";
            data["settings"][CounterState.paramSettings.shadow.ToString()] = "0";
            data["settings"][CounterState.paramSettings.particle.ToString()] = "1";
            data["settings"][CounterState.paramSettings.postprocessing.ToString()] = "0";
            data["settings"][CounterState.paramSettings.resolution_screen.ToString()] = "2";
            data["settings"][CounterState.paramSettings.show_fog.ToString()] = "1";
            data["settings"][CounterState.paramSettings.water.ToString()] = "1";
            data["settings"][CounterState.paramSettings.show_fps.ToString()] = "0";
            // Copies the "Lang" PlayerPrefs integer, which reads as 0 when the key is absent.
            data["settings"][CounterState.paramSettings.language.ToString()] = PlayerPrefs.GetInt("Lang").ToString();
            data["settings"][CounterState.paramSettings.sens_steer.ToString()] = "0.5";
            data["others"]["count_tuns"] = "0";

            PrefsJSON.EncodeText(data);
            // Set after the profile is saved, so later launches take the else branch.
            PlayerPrefs.SetInt("firststart10", 1);
        }
        else //Сохранение найдено
        {
			//Устанавливаем дефолтные настройки для бета теста
            // isBeta is forced to true on every launch for existing saves.
            PrefsJSON.Set("player", "isBeta", "true");
        }

        // The button stays visible until OpenPage("vkontakte") stores vkjoin.
        if (!PlayerPrefs.HasKey("vkjoin")) 
		{
			VKButton.SetActive(true);
		}
        // Maps the saved carId to a prefab index. If no prefab matches, index 0 is shown.
        int carId = PrefsJSON.GetInt("player", "carId");
        int id_introCar = 0;

        for (int i = 0; i < prefabCars.Length; i++)
        {
            if (prefabCars[i].GetComponent<CarInfo>().carId == carId)
            {
                id_introCar = i;
                break;
            }
        }
        // On this first call isFirstStart is true, so ChangeCar only runs the level check and
        // opens no buy window.
        ChangeCar(id_introCar);
        verGame.text = "Ver." + PlayerPrefs.GetString("versionName") + "c" + PlayerPrefs.GetInt("versionCode");
        // Initialises the Settings component on the canvas's first child. This access creates the
        // canvas.
        CanvasSettings.transform.GetChild(0).GetComponent<Settings>().Init();

        uTireManager.Instance.enabled = false;

        // Each one-time migration runs once, for a fresh profile and an older save alike; its own
        // flag records that it ran.
        UpgradeVer2();
        UpgradeVer3();
        UpgradeNewWinterMap();
        UpgradeNewLanguage();
        UpgradeSensSteer();

        // The sign-in button stays visible unless google_auth is stored as 1.
        if (!PlayerPrefs.HasKey("google_auth") || PlayerPrefs.GetInt("google_auth") != 1)
            googleAuthBtn.EnableWin();

        // The start page opens only for a profile with no tunings and no google_auth key.
        // Otherwise a stored 1 starts the sign-in and anything else runs GSGarage.Init. For
        // example, with no key and count_tuns 3, GetInt gives 0, so GSGarage.Init runs.
        if (PrefsJSON.GetInt("others", "count_tuns") <= 0 && !PlayerPrefs.HasKey("google_auth"))
            startAuthPage.EnableWin();

        else if (PlayerPrefs.GetInt("google_auth") == 1)
            GameManagerInstance.instance.gameObject.GetComponent<GooglePlay>().Auth();
        else
            GetComponent<GSGarage>().Init();

    }

    /// <summary>
    /// Picks a PNG of at most 512 px and shows it in getImage. The permission toast appears right
    /// away, while the callback runs once the picker returns.
    /// </summary>
    void Gallery()
    {
        var permission = NativeGallery.GetImageFromGallery((path) =>
        {
            GameToast.showToast("Image path: " + path, (int)MessageAndroid.TOAST_DURATION.SHORT);
            if (path != null)
            {
                // Create Texture from selected image
                Texture2D texture = NativeGallery.LoadImageAtPath(path, 512, markTextureNonReadable: true, generateMipmaps: true, linear: false);
                if (texture == null)
                {
                    GameToast.showToast("Couldn't load texture from " + path, (int)MessageAndroid.TOAST_DURATION.SHORT);
                    return;
                }

                getImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

                // The texture is destroyed 5 seconds after the sprite is built from it.
                Destroy(texture, 5f);

            }
        }, "Select a PNG image", "image/png", 512);

        GameToast.showToast("Permission result: " + permission, (int)MessageAndroid.TOAST_DURATION.SHORT);
    }

    /// <summary>
    /// For every prefab car, raises the saved body_max up to the saved body level when body is
    /// higher, then turns fog on.
    /// </summary>
    void UpgradeVer2()
    {
        if (!PlayerPrefs.HasKey("upgrade2"))
        {
            for (int i = 0; i < prefabCars.Length; i++)
            {
                string id = prefabCars[i].GetComponent<CarInfo>().carId.ToString();
                int body = PrefsJSON.GetInt("cars", id, "body");
                if (body > PrefsJSON.GetInt("cars", id, "body_max"))
                {
                    PrefsJSON.Set("cars", id, "body_max", body.ToString());
                }
            }
            PrefsJSON.Set("settings", CounterState.paramSettings.show_fog.ToString(), "1");
            PlayerPrefs.SetInt("upgrade2", 1);
        }
    }

	/// <summary>
	/// Each later migration writes one setting and records its flag.
	/// </summary>
	void UpgradeVer3()
    {
	    if (!PlayerPrefs.HasKey("upgrade3"))
        {
            PrefsJSON.Set("settings", CounterState.paramSettings.water.ToString(), "1");
            PlayerPrefs.SetInt("upgrade3", 1);
        }
    }

    void UpgradeNewWinterMap()
    {
        if (!PlayerPrefs.HasKey("upgrade64"))
        {
            PrefsJSON.Set("settings", "quality_pack", "1");
            PlayerPrefs.SetInt("upgrade64", 1);
        }
    }

    void UpgradeNewLanguage()
    {
        if (!PlayerPrefs.HasKey("update_ver70_language_v2"))
        {
            PlayerPrefs.SetInt("update_ver70_language_v2", 1);
            PrefsJSON.Set("settings", CounterState.paramSettings.language.ToString(), PlayerPrefs.GetInt("Lang").ToString());
        }
    }

    void UpgradeSensSteer()
    {
        if (!PlayerPrefs.HasKey("update_ver112"))
        {
            PrefsJSON.Set("settings", CounterState.paramSettings.sens_steer.ToString(), "0.5");
            PlayerPrefs.SetInt("update_ver112", 1);
        }
    }

    /// <summary>
    /// Logs what PrefsJSON.DeCompressBase64 returns for a fixed embedded string. Nothing is stored.
    /// </summary>
    public void Deshifrator()
    {
        string crypted = string.Empty;
        crypted = ("QlpoOTFBWSZTWTv9aNUAAFn/gH/3cAQgAD7AESAEgL/v3+AwAZasi0NTJNT0m0TGmhoQaABoBoDUxAKemkaNAAAABoAlNIJpT00j00TyjZTQBoA0GiwCAIz1nGDTQLcGsewGiJFKWLDSBFU5JLAcFMkNemCKNCYGa2tJA2dGaLUlJsOOPAq28NsaAhXXwcUAqwP/PkjfHUhD9Z4W1pWkN5M7sc3075TJ+QTokxjruU6SCUcLkSXzVOpmp7uxRQQRT1jhEi7QEcHM+peMDUWc6NpzEi+uwkVXJnBWkLLuHdXq8Qkv3KFIkBpuAmB1NTjGNGQcU4b8LG85jzIZiJ1EwP+xFkHBarQpk2+guOkLFuIbxV15r9pblpVjXnRtNbdKHye0s7AsfRzPOMYSP7AgTnjk+7DRsFeG5MdY8IXZ3yfJnDneCMCp5ZTAiLtV5MIzjaa4YtVLTqWwe7VFurPj2pat2KWPcKyoMOjOoTfWrBRZVuLuJVvEmWvU+KFP6ikqjnDULaEJ0siqs5qa69B8Lss0IlG3ieKBQqaktSVE9DHgMjTLPx/MEBonCYRI0CUfxdyRThQkDv9aNUA=");
        Debug.Log(PrefsJSON.DeCompressBase64(crypted));
    }

    public void CheckSelectFirstCar()
    {
        // The first-car window reopens while the selected_first_car flag is false.
        if (!PrefsJSON.GetBool("player", "selected_first_car"))
            selectFirstCar.EnableWin();
    }

    /// <summary>
    /// The window closes for any id, but only ids 0 and 1 grant a car. ResetCar then swaps the
    /// shown car to it.
    /// </summary>
    public void SelectFirstCar(int id)
    {
        selectFirstCar.DisableWin();
        if (id == 0 || id == 1)
        {
            DB.Cars.Add(id);
            PrefsJSON.Set("player", "carId", id.ToString());
            PrefsJSON.Set("player", "selected_first_car", "true");
            ResetCar();
        }
    }


    /// <summary>
    /// Fills the top bar and the car stats from the current car and the profile.
    /// </summary>
    public void RefreshBar()
    {
        silverText.text = MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver).ToString();
        goldText.text = MoneyTransaction.GetMoney(MoneyTransaction.Type.Gold).ToString();

        levelText.text = ProfileManager.GetLevel() + "<size=\"35\">lvl</size>";
        carNameTitle.text = car.GetComponent<CarInfo>().langName.ToUpper();
        nickNameText.text = PrefsJSON.GetString("player", "nickname");

        if (progressImage != null)
        {
            progressImage.fillAmount = (float)ProfileManager.GetExp() / (float)ProfileManager.GetFullExp();
        }
        ChangeTuning ct = car.GetComponent<ChangeTuning>();
        CarInfo ci = car.GetComponent<CarInfo>();
        // The added values are percentages of the base stat. For example, maxPower 2.5 with
        // addedPower 20 gives 2.5 + 0.025 * 20 = 3, shown as "x3".
        powerText.text = "x" + TruncateToTenths(ci.maxPower + ((ci.maxPower / 100) * ct.addedPower));
        speedText.text = "x" + TruncateToTenths(ci.maxSpeed + ((ci.maxSpeed / 100) * ct.addedSpeed));
        // For example, maxFuel 60 with addedFuel 25 gives 60 + 0.6 * 25 = 75, rounded to the
        // nearest whole number.
        fuelText.text = Mathf.RoundToInt(ci.maxFuel + ((ci.maxFuel / 100) * ct.addedFuel)) + " " + Lang.mess["litr"];
        weightText.text = "x" + ci.weight_factor + " " + Lang.mess["weight_capacity"];
    }

    /// <summary>
    /// Drops digits beyond the first decimal by truncating toward zero: 2.87 becomes 28.7, then 28,
    /// then 2.8.
    /// </summary>
    private float TruncateToTenths(float value)
    {
        return (int)(value * 10) / 10.0f;
    }

    #region Page
    /// <summary>
    /// Leaves only the main page (index 0) active.
    /// </summary>
    public void HideAllPage()
    {
        Pages[0].SetActive(true);
        for (int i = 1; i < Pages.Length; i++)
        {
            Pages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Closes every page and the info window before opening the named one. An unknown name leaves
    /// all of them closed while curr_page still takes the name.
    /// </summary>
    public void OpenPage(string name)
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].GetComponent<WindowPage>().DisableWin();
        }

        infoWin.GetComponent<WindowPage>().DisableWin();
        curr_page = name;
        switch (name)
        {
            case "main":
                Pages[0].GetComponent<WindowPage>().EnableWin();
                // Going back to main also removes wheel and skin previews and returns to the saved
                // car.
                CloseTuning();
                ResetCar();
                break;
            case "vkontakte":
                Pages[0].GetComponent<WindowPage>().EnableWin();
				// Storing vkjoin keeps the button hidden on later launches as well, since Start
				// only shows it when the key is absent.
				PlayerPrefs.SetInt("vkjoin", 1);
				VKButton.SetActive(false);
                Application.OpenURL("http://bit.ly/2PLzU6C");
                break;
            case "engine":
                Pages[1].GetComponent<WindowPage>().EnableWin();
                SendAnalytics(name);
                break;
            case "change_car":
                Pages[2].GetComponent<WindowPage>().EnableWin();
                SendAnalytics(name);
                break;
            case "transmission":
                Pages[3].GetComponent<WindowPage>().EnableWin();
                SendAnalytics(name);
                break;
            case "spring":
                Pages[4].GetComponent<WindowPage>().EnableWin();
                SendAnalytics(name);
                break;
            case "listservers":
                Pages[5].GetComponent<WindowPage>().EnableWin();
                Pages[6].GetComponent<WindowPage>().EnableWin();
                // Server list and create-server pages share page 5 and swap the two tab icons.
                BtnCreateRoom.ChangeIcon(0, false);
                BtnListServers.ChangeIcon(1, false);
                break;
            case "createserver":
                Pages[5].GetComponent<WindowPage>().EnableWin();
                Pages[7].GetComponent<WindowPage>().EnableWin();
                BtnCreateRoom.ChangeIcon(1, false);
                BtnListServers.ChangeIcon(0, false);
                break;
            case "device":
                Pages[9].GetComponent<WindowPage>().EnableWin();
                SendAnalytics(name);
                break;
            case "wheels":
                Pages[10].GetComponent<WindowPage>().EnableWin();
                // Wheel mode hides the cargo list that the car-buy window uses in the same info
                // window.
                infoWin.transform.Find("bg").Find("ScrollViewCargo").gameObject.SetActive(false);
                infoWin.transform.Find("title").Find("Text").GetComponent<Text>().text = Lang.mess["wheels"];
                GenerateWheelList();
                SendAnalytics(name);
                break;
            case "bonus":
                Pages[0].GetComponent<WindowPage>().EnableWin();
                Pages[11].GetComponent<WindowPage>().EnableWin();
                // Without sign-in GSGarage reconnects. Once signed in, the loader is hidden at
                // once.
                if (!UserData.isAuth)
                    GetComponent<GSGarage>().ReconnectForBonusCode();
                else
                    GameObject.Find("BonusCode").GetComponent<BonusCode>().loader.DisableWin();

                GameObject.Find("BonusCode").GetComponent<BonusCode>().resultPage.DisableWin();
                CloseTuning();
                break;
            case "donat":
                Pages[0].GetComponent<WindowPage>().EnableWin();
                Pages[12].GetComponent<WindowPage>().EnableWin();
                if (!UserData.isAuth)
                    GetComponent<GSGarage>().ReconnectForDonat();
                else
                    GameObject.Find("DonatWin").transform.Find("win").Find("loader").GetComponent<WindowPage>().DisableWin();

                CloseTuning();
                break;
            case "exchange":
                Pages[0].GetComponent<WindowPage>().EnableWin();
                Pages[13].GetComponent<WindowPage>().EnableWin();
                GetComponent<Donat>().Refresh();
                CloseTuning();
                break;
			case "skins":
                Pages[14].GetComponent<WindowPage>().EnableWin();
                SendAnalytics(name);
                break;
        }
    }

    public void OpenSettings()
    {
        CanvasSettings.SetActive(true);
    }

    /// <summary>
    /// Every page sends the same store_opened event. The page name is not part of the payload.
    /// </summary>
    void SendAnalytics(string name)
    {
        Analytics.CustomEvent("store_opened", new Dictionary<string, object> { { "type", "soft" } });
    }

    /// <summary>
    /// Compares by name, so the window being closed never counts as open. Main reopens only when no
    /// other page is active. Main is Pages[0], so while it is active this does not happen.
    /// </summary>
    public void ClosePage(GameObject _win)
    {
        _win.GetComponent<WindowPage>().DisableWin();
        bool noOtherPageOpen = true;
        for (int i = 0; i < Pages.Length; i++)
        {
            if (Pages[i].activeInHierarchy && Pages[i].name != _win.name)
                noOtherPageOpen = false;
        }
        if (noOtherPageOpen)
            OpenPage("main");
    }

    #endregion

    /// <summary>
    /// Opens a fixed external link per key. Unknown keys do nothing.
    /// </summary>
    public void OpenURL(string name)
    {
        switch (name)
        {
            case "googleplay":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.galtara.offroad");
                break;
            case "vk":
                Application.OpenURL("https://vk.com/jaldenogames");
                break;
            case "vkmessage":
                Application.OpenURL("https://vk.me/jaldenogames");
                break;
        }
    }

    void noneMoney()
    {
        noneMoneyWin.GetComponent<WindowPage>().EnableWin();
    }

    //Нажатие на кнопку вкладки тюнинга
    public void OpenTuning(GameObject go)
    {
        // Runs before the debounce check, so it is called even for ignored clicks.
        GetComponent<GSGarage>().isConnected();
        if (Time.time > blockOpenTunung)
        {
            // A null argument reloads the last tab. This needs an earlier real click, or go stays
            // null.
            if (object.ReferenceEquals(go, null))
            {
                go = lastBtn;
            }

            if (lastBtn)
                lastBtn.GetComponent<Image>().sprite = btnActive[0];

            // The button's GameObject name is the key used for the saved level, the tuning tables
            // and the Lang.mess entries.
            currOpenSubTuning = go.name;

            lastBtn = go;
            go.GetComponent<Image>().sprite = btnActive[1];
            progress.transform.SetParent(go.transform, false);
            progress.transform.position = go.transform.Find("Image").transform.position;
            progress.SetActive(true);

            // currTuning must be read before GetMaxProgress runs, because that method uses it to
            // pick the next level's price, currency and description.
            currTuning = DB.Tuning.Get(go.name);
            maxTuning = GetMaxProgress(go.name);

            // For example, a saved level of 5 with 4 states shows 4/4 and counts as maxed.
            if (currTuning > maxTuning)
                currTuning = maxTuning;

            progress.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = currTuning + "/" + maxTuning;

            infoWin.GetComponent<WindowPage>().EnableWin();
            DisableTunBtn();
            GenerateInfoWin();
            // Blocks further opens for 0.5 s.
            blockOpenTunung = Time.time + 0.5f;
            Analytics.CustomEvent("store_item_click", new Dictionary<string, object> { { "type", "soft" } });
        }
    }

    void DisableTunBtn()
    {
        Pages[8].GetComponent<WindowPage>().DisableWin();
    }

    /// <summary>
    /// Puts back the saved wheel and skin, undoing any preview.
    /// </summary>
    public void CloseTuning()
    {
        progress.SetActive(false);

        if (lastBtn)
            lastBtn.GetComponent<Image>().sprite = btnActive[0];

        car.GetComponent<ChangeTuning>().ChangeWheel(DB.Tuning.Wheel.Get());
        car.GetComponent<ChangeTuning>().ChangeSkin(DB.Tuning.Get("skin"), true);
    }

    /// <summary>
    /// Reads the state OpenTuning just set. Body gets the BackBuys layout with a back button, which
    /// is hidden at level 0. When maxed, Body still shows the back button at price 0, while other
    /// items hide the buy area.
    /// </summary>
    public void GenerateInfoWin() //Заполнение инф. о tuning.
    {
		infoWin.transform.Find("title").Find("Text").GetComponent<Text>().text = (Lang.mess[currOpenSubTuning.ToLower()]);
        infoWin.transform.Find("bg").Find("Text").GetComponent<Text>().text = Lang.mess[currOpenSubTuning.ToLower() + "_desc"] + "\n" + paramTuningDesc;
        infoWin.transform.Find("bg").Find("ScrollViewCargo").gameObject.SetActive(false);
        if (currTuning < maxTuning)
        {
            infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(true);
            infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").Find("Set").Find("Text").GetComponent<Text>().text = Lang.mess["set"];
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").gameObject.SetActive(true);
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Image").GetComponent<Image>().sprite = moneyIcon[(int)moneyType];
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Text").GetComponent<Text>().text = priceTuning.ToString();

            if (currOpenSubTuning == "Body")
            {
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").Find("SetBack").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").Find("Set").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").gameObject.SetActive(false);
                if (currTuning == 0)
                {
                    infoWin.transform.Find("bg").Find("Components").Find("BackBuys").Find("SetBack").gameObject.SetActive(false);
                    infoWin.transform.Find("bg").Find("Components").Find("BackBuys").Find("Set").gameObject.SetActive(true);
                }
            }
            else
            {
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").gameObject.SetActive(false);
            }
        }
        else
        {
            if (currOpenSubTuning == "Body")
            {
                infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").gameObject.SetActive(false);

                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").Find("SetBack").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").Find("Set").gameObject.SetActive(false);

                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").Find("Set").Find("Text").GetComponent<Text>().text = Lang.mess["set"];
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Image").GetComponent<Image>().sprite = moneyIcon[0];
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Text").GetComponent<Text>().text = "0";
            }
            else
            {
                infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Money is checked first, so a short balance shows the no-money window even during the
    /// debounce.
    /// </summary>
    public void BuyTuning()
    {
        if (MoneyTransaction.GetMoney(moneyType) >= priceTuning)
        {
            if (Time.time > blockBuyTuning)
            {
                if (currTuning < maxTuning)
                {
                    if (MoneyTransaction.GetMoney(moneyType) >= priceTuning)
                    {
                        preloaderInfoWin.EnableWin();

                        MoneyTransaction.Type paidType = moneyType;
                        // The server path runs only when the service is on and the price is not
                        // zero. Free or offline purchases take the local delayed path.
                        if (GameObject.Find("MAIN").GetComponent<GSGarage>().serviceIsEnable && priceTuning != 0)
                            new GameSparks.Api.Requests.LogEventRequest()
                                .SetEventKey("buyItem")
                                .SetEventAttribute("type_money", (int)moneyType)
                                .SetEventAttribute("count", priceTuning)
                                .SetEventAttribute("curr_balance", MoneyTransaction.GetMoney(moneyType))
                                .Send((GameSparks.Api.Responses.LogEventResponse response) =>
                                {
                                    // A response with errors applies nothing and shows nothing;
                                    // only the preloader is hidden.
                                    if (!response.HasErrors)
                                    {
                                        GameSparks.Core.GSData data = response.ScriptData;
                                        switch (data.GetString("result"))
                                        {
                                            case "ok":
                                                AcceptBuyTuning();
                                                break;
                                            case "none_money":
                                            default:
                                                noneMoney();
                                                break;
                                        }
                                        // The local balance of the money paid is always overwritten
                                        // with the server's balance, both on success and on refusal
                                        // (AcceptBuyTuning may have moved moneyType to the next step's).
                                        DontHack(paidType, data.GetInt("balance").Value);
                                    }
                                    preloaderInfoWin.DisableWin();
                                });
                        else
                            StartCoroutine(WaitTime());
                    }
                }
                else
                {
                    Debug.LogError("Достигнут максимальный уровень прокачки");
                }

                // The 0.5 s block is also set when the item is already at its highest level.
                blockBuyTuning = Time.time + 0.5f;

                
            }
        }
        else
        {
            noneMoney();
        }
    }

    /// <summary>
    /// Waits 0.5 s, applies the purchase, then hides the preloader, so the preloader shows on both
    /// paths.
    /// </summary>
    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(0.5f);
        AcceptBuyTuning();
        preloaderInfoWin.DisableWin();
    }

    public void backTuning()
    {
        StartCoroutine(WaitTimeBack());
    }

    /// <summary>
    /// Shows the preloader for 0.5 s, then lowers the open tuning by one level, reloads the tab,
    /// reapplies the part and refreshes the bar.
    /// </summary>
    IEnumerator WaitTimeBack()
    {
        preloaderInfoWin.EnableWin();
        yield return new WaitForSeconds(0.5f);
        preloaderInfoWin.DisableWin();
        // The level is lowered before OpenTuning(null) reloads currTuning, so AddTuning applies
        // the lowered level.
        DB.Tuning.BackUpgrade(currOpenSubTuning);
        OpenTuning(null);
        AddTuning(currOpenSubTuning);
        RefreshBar();
    }

    /// <summary>
    /// Replaces the local balance of the given currency with the value passed in.
    /// </summary>
    private void DontHack(MoneyTransaction.Type type, int value)
    {
        MoneyTransaction.SetMoney(value, type);
    }

    /// <summary>
    /// Applies the purchase by the kind of item in currOpenSubTuning, then redraws the car and the
    /// bar.
    /// </summary>
    private void AcceptBuyTuning()
    {
        Analytics.CustomEvent("buyTuning", new Dictionary<string, object> { { "type", "soft" } });
        Analytics.CustomEvent("item_acquired", new Dictionary<string, object> { { "currency_type", "soft" } });
        switch (currOpenSubTuning)
        {
            case "Sportspring":
                // Sportspring stores the car's springDefault instead of going up one level.
                DB.Tuning.Set(currOpenSubTuning, car.GetComponent<CarInfo>().springDefault);
                OpenTuning(null);
                break;
            case "Wheels":
                DB.Tuning.Wheel.Add(selectedWheelId);
                // Re-previewing the now-owned wheel takes PreviewWheel's owned branch, which
                // selects it. PreviewWheel has its own 0.5 s block and skips the call inside that
                // window.
                PreviewWheel(selectedWheelId, lastWheelPrefab);
                break;
            case "Cars":
                DB.Cars.Add(selectedCarId);
                PrefsJSON.Set("player", "carId", selectedCarId.ToString());
                // OpenPage("main") calls ResetCar, which spawns the newly saved car.
                OpenPage("main");
                break;
            case "Skins":
                // Id 777 is the picked gallery image, which is saved through SaveSkinToCard
                // instead of by number.
                if (selectedSkinId != 777)
                    DB.Tuning.Set("skin", selectedSkinId);
                else
                    SaveSkinToCard();


                GenerateWinSkin(selectedSkinId);
                break;
            default:
                DB.Tuning.Upgrade(currOpenSubTuning);
                OpenTuning(null);
                break;
        }
        // Names that AddTuning does not list (wheels, cars, skins, sportspring) change nothing
        // there.
        AddTuning(currOpenSubTuning);
        RefreshBar();
    }

    /// <summary>
    /// Applies the visual change for a tuning at currTuning, the saved level that OpenTuning(null)
    /// has just reloaded (as ChangeTuning.Init applies it). Body then reapplies the wheels, since
    /// the body change affects them.
    /// </summary>
    private void AddTuning(string name)
    {
        switch (name.ToLower())
        {
            case "engine":
                car.GetComponent<ChangeTuning>().ChangeEngine(currTuning);
                break;
            case "body":
                car.GetComponent<ChangeTuning>().ChangeBody(currTuning);
                car.GetComponent<ChangeTuning>().ChangeWheel(DB.Tuning.Wheel.Get());
                break;
            case "lift":
                car.GetComponent<ChangeTuning>().ChangeLift(currTuning);
                break;
            case "snorkel":
                car.GetComponent<ChangeTuning>().ChangeSnorkel(currTuning);
                break;
            case "fuel":
                car.GetComponent<ChangeTuning>().ChangeFuel(currTuning);
                break;
            case "tools":
                car.GetComponent<ChangeTuning>().ChangeTools(currTuning);
                break;
        }
    }

    /// <summary>
    /// Same 0.5 s block for car switching. ResetCar clears it to force an immediate switch.
    /// </summary>
    private float blockChangeCar = -1f;
    private bool isFirstStart = true;

    /// <summary>
    /// id is an index into prefabCars. Choosing the car already shown (same langName) skips the
    /// respawn, but the bar and buy window still refresh.
    /// </summary>
    public void ChangeCar(int id)
    {
        int accessLevel = 0;
        if (Time.time > blockChangeCar)
        {
            if (id < prefabCars.Length)
            {
                if (!car || prefabCars[id].GetComponent<CarInfo>().langName != car.GetComponent<CarInfo>().langName)
                {
                    Destroy(car);

                    GameObject go = Instantiate(prefabCars[id]);
                    // The car is placed under the CarsPos child named by the prefab's posName,
                    // with position and rotation reset.
                    go.transform.SetParent(GameObject.Find("CarsPos").transform.Find(prefabCars[id].GetComponent<CarInfo>().posName), false);
                    go.transform.localPosition = new Vector3(0, 0, 0);
                    go.transform.localEulerAngles = new Vector3(0, 0, 0);
                    car = go;
                    if (car != null)
                        accessLevel = car.GetComponent<CarInfo>().accessLevel;

                    selectedCarId = prefabCars[id].GetComponent<CarInfo>().carId;
                    // The saved carId changes only for an owned car that the level also allows, so
                    // browsing locked or unbought cars keeps the saved choice.
                    if (DB.Cars.IsBuy(selectedCarId) || TestCarForTester())
                    {
                        if (checkLockedCar(accessLevel))
                            PrefsJSON.Set("player", "carId", selectedCarId.ToString());
                    }

                    // Buttons are shown or hidden before ChangeTuning.Init applies the saved parts
                    // to the new car.
                    GenerateTuningBtn();
                    car.GetComponent<ChangeTuning>().Init();
                    ResetVariable();
                    car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                    mainIconCar.sprite = car.GetComponent<CarInfo>().carIcon;

                    Camera.main.GetComponent<CameraGarage>().ChangeTypeCar(car.GetComponent<CarInfo>().carType);
                    car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().sound.masterVolume = 0;
                }
            }
            else
            {
                // Out-of-range ids still run the refresh below against the previous car.
                Debug.LogError("Несуществующая машина");
            }
            RefreshBar();

            // After the first call, every switch opens the buy window or the lock message.
            if (!isFirstStart)
            {
                if (car != null)
                    accessLevel = car.GetComponent<CarInfo>().accessLevel;
                GenerateWinBuyCar(selectedCarId, accessLevel);
            }
            else
            {
                checkLockedCar(accessLevel);
                isFirstStart = false;
            }
            blockChangeCar = Time.time + 0.5f;

            car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().freezeWhenStill = true;
        }
    }

    /// <summary>
    /// Respawns only when the shown carId differs from DB.Cars.GetId. Clearing the block lets it
    /// through at once.
    /// </summary>
    public void ResetCar()
    {
        if (car.GetComponent<CarInfo>().carId != DB.Cars.GetId())
        {
            blockChangeCar = 0.0f;
            ChangeCar(DB.Cars.GetId());
        }
    }

    /// <summary>
    /// Sets up the shared purchase state as "Cars" with level 0 of 1, so BuyTuning's level check
    /// passes. It also lists the car's cargo icons.
    /// </summary>
    public void GenerateWinBuyCar(int id, int accessLevel)
    {
        if (checkLockedCar(accessLevel) && curr_page != "main")
        {
            currOpenSubTuning = "Cars";
            selectedCarId = id;
            moneyType = prefabCars[id].GetComponent<CarInfo>().priceType;
            priceTuning = prefabCars[id].GetComponent<CarInfo>().price;
            currTuning = 0;
            maxTuning = 1;
            infoWin.transform.Find("title").Find("Text").GetComponent<Text>().text = Lang.mess["car" + id];
            infoWin.transform.Find("bg").Find("Text").GetComponent<Text>().text = Lang.mess["available_cargo"] + ":";

            infoWin.transform.Find("bg").Find("ScrollViewCargo").gameObject.SetActive(true);
            Transform contentScroll = infoWin.transform.Find("bg").Find("ScrollViewCargo").Find("Viewport").Find("Content");
            int i = 0;
            // Destroy takes effect at the end of the frame, so the old cargo icons are still
            // counted until then.
            for (i = 0; i < contentScroll.childCount; i++)
            {
                Destroy(contentScroll.GetChild(i).gameObject);
            }

            int count = 0;
            count = car.transform.Find("Body").Find("Cargos").childCount;
            GameObject cargo;
            GameObject cargoBlock;

            for (int k = 0; k < count; k++)
            {
                cargo = car.transform.Find("Body").Find("Cargos").GetChild(k).gameObject;
                // Quest cargo is left out of the list.
                if (cargo.GetComponent<CargoInfo>().cargoName != CargoInfo.CargoName.quest)
                {
                    cargoBlock = Instantiate(prefabCargoBlock);
                    cargoBlock.transform.SetParent(contentScroll, false);
                    cargoBlock.GetComponent<Image>().sprite = PrefabManager.instance.GetCargoIcon(cargo.GetComponent<CargoInfo>().cargoName);
                }
            }

            infoWin.GetComponent<WindowPage>().EnableWin();

            // Hides every child of the price area; only the coin line is turned back on, and only
            // for an unbought car.
            for (i = 0; i < infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").childCount; i++)
            {
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").GetChild(i).gameObject.SetActive(false);
            }

            if (!DB.Cars.IsBuy(id))
            {
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").gameObject.SetActive(false);
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").Find("Set").Find("Text").GetComponent<Text>().text = Lang.mess["buy"];
                infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Image").GetComponent<Image>().sprite = moneyIcon[(int)moneyType];
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Text").GetComponent<Text>().text = priceTuning.ToString();
            }
            else
            {
                infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(false);
            }
            Analytics.CustomEvent("store_opened", new Dictionary<string, object> { { "type", "soft" } });
        }
        else
            infoWin.GetComponent<WindowPage>().DisableWin();
    }

    /// <summary>
    /// Returns false, so the checks that include it depend only on purchase and level.
    /// </summary>
    bool TestCarForTester()
    {
        return false;
    }

    /// <summary>
    /// Returns whether the profile level reaches accessLevel and shows or hides the lock window to
    /// match. For example, level 3 against accessLevel 5 returns false and, away from the main
    /// page, shows the message formatted with 5.
    /// </summary>
    public bool checkLockedCar(int accessLevel)
    {
        if (ProfileManager.GetLevel() >= accessLevel || TestCarForTester())
        {
            lockedWin.GetComponent<WindowPage>().DisableWin();
            return true;
        }
        else
        {
            if (curr_page != "main")
            {
                lockedWin.transform.Find("box").Find("Text").GetComponent<Text>().text = string.Format(Lang.mess["needed_access_level"], accessLevel);
                lockedWin.GetComponent<WindowPage>().EnableWin();
            }
            return false;
        }
    }

    /// <summary>
    /// First applies the default table's disabled flags, then lets the current car's table override
    /// them. Sub-buttons of a disabled group keep their previous state.
    /// </summary>
    private void GenerateTuningBtn()
    {
        for (int i = 0; i < tunings.Length; i++)
        {
            if (tunings[i].btnGo)
                tunings[i].btnGo.SetActive(!tunings[i].isDisable);

            if (!tunings[i].isDisable)
            {
                for (int j = 0; j < tunings[i].subTuning.Length; j++)
                {
                    if (tunings[i].subTuning[j].btnGo)
                        tunings[i].subTuning[j].btnGo.SetActive(!tunings[i].subTuning[j].isDisable);
                }
            }
        }
        GenerateTuningCarBtn();
    }

    /// <summary>
    /// Indexes the default table's buttons with the car table's positions, so the car table must
    /// not have more groups or sub-items than the default one.
    /// </summary>
    private void GenerateTuningCarBtn()
    {
        Tunings[] ctunings = car.GetComponent<CarInfo>().tunings;

        for (int i = 0; i < ctunings.Length; i++)
        {
            if (tunings[i].btnGo)
                tunings[i].btnGo.SetActive(!ctunings[i].isDisable);

            if (!ctunings[i].isDisable)
            {
                for (int j = 0; j < ctunings[i].subTuning.Length; j++)
                {
                    if (tunings[i].subTuning[j].btnGo)
                        tunings[i].subTuning[j].btnGo.SetActive(!ctunings[i].subTuning[j].isDisable);
                }
            }
        }
    }

    /// <summary>
    /// Built by GetMaxProgress and shown by GenerateInfoWin. It is reset to null and appended to,
    /// which C# string concatenation turns into a normal string.
    /// </summary>
    private string paramTuningDesc = string.Empty;
    /// <summary>
    /// Returns the number of levels for the named item, or -2 when no enabled entry exists. The
    /// car's own table is searched first, then the default table. As side effects it sets
    /// moneyType, priceTuning and paramTuningDesc for the next level.
    /// </summary>
    private int GetMaxProgress(string name)
    {
        paramTuningDesc = null;
        int result = -2;
        bool isFind = false;
        Tunings[] ctunings = car.GetComponent<CarInfo>().tunings;
        for (int i = 0; i < ctunings.Length; i++)
        {
            if (isFind)
                break;

            if (!ctunings[i].isDisable)
            {
                for (int j = 0; j < ctunings[i].subTuning.Length; j++)
                {
                    if (ctunings[i].subTuning[j].nameSubTuning == name && !ctunings[i].subTuning[j].isDisable)
                    {
                        result = ctunings[i].subTuning[j].stateParam.Length;

                        int current = currTuning;
                        // At or past the top the last level is used, so a maxed item still shows a
                        // description. For example, with 4 states, currTuning 2 uses stateParam[2]
                        // and currTuning 4 uses stateParam[3].
                        if (current >= result)
                            current = currTuning - 1;
                        if (result > current)
                        {
                            // Body takes currency and price from the default table, but its
                            // description from the car's table.
                            if (ctunings[i].subTuning[j].nameSubTuning == "Body")
                            {
                                for (int k = 0; k < tunings.Length; k++)
                                {
                                    if (isFind)
                                        break;

                                    if (!tunings[k].isDisable)
                                    {
                                        for (int m = 0; m < tunings[k].subTuning.Length; m++)
                                        {
                                            if (tunings[k].subTuning[m].nameSubTuning == name && !tunings[k].subTuning[m].isDisable)
                                            {
                                                int current2 = currTuning;
                                                if (current2 >= result)
                                                    current2 = currTuning - 1;
                                                if (result > current2)
                                                {
                                                    moneyType = tunings[k].subTuning[m].stateParam[current2].typeMoney;
                                                    // Body costs money only when the saved level has
                                                    // reached the DB.Tuning.GetMax value or that value
                                                    // is 0. Levels below it are free.
                                                    if (DB.Tuning.Get(currOpenSubTuning) >= DB.Tuning.GetMax(currOpenSubTuning) || DB.Tuning.GetMax(currOpenSubTuning) == 0)
                                                    {
                                                        priceTuning = Round(car.GetComponent<CarInfo>().price / tunings[k].subTuning[m].stateParam[current2].coefPrice, 100);
                                                    }
                                                    else
                                                    {
                                                        priceTuning = 0;
                                                    }
                                                }
                                                isFind = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else //--Обычный расчет коэффицента цены.
                            {
                                moneyType = ctunings[i].subTuning[j].stateParam[current].typeMoney;
                                // For example, a car price of 50000 with coefPrice 3 gives
                                // 16666.67, then 16667, then 16600.
                                priceTuning = Round(car.GetComponent<CarInfo>().price / ctunings[i].subTuning[j].stateParam[current].coefPrice, 100);
                            }

                            for (int k = 0; k < ctunings[i].subTuning[j].stateParam[current].paramTuning.Length; k++)
                            {
                                paramTuning item = ctunings[i].subTuning[j].stateParam[current].paramTuning[k];
                                paramTuningDesc += Lang.mess[item.langName] + " <color=#00FF00>" + item.param + "</color>\n";
                            }
                        }
                        isFind = true;
                        break;
                    }
                }
            }
        }
        // The fallback runs only when the car's table had no enabled entry with this name.
        if (result == -2) //--Если у машины нет настроек этого тюнинга, рассматривается тюнинг по умолчанию
        {
            paramTuningDesc = null;
            for (int k = 0; k < tunings.Length; k++)
            {
                if (isFind)
                    break;

                if (!tunings[k].isDisable)
                {
                    for (int m = 0; m < tunings[k].subTuning.Length; m++)
                    {
                        if (tunings[k].subTuning[m].nameSubTuning == name && !tunings[k].subTuning[m].isDisable)
                        {
                            result = tunings[k].subTuning[m].stateParam.Length;
                            int current2 = currTuning;
                            if (current2 >= result)
                                current2 = currTuning - 1;
                            if (result > current2)
                            {
                                moneyType = tunings[k].subTuning[m].stateParam[current2].typeMoney;
                                priceTuning = Round(car.GetComponent<CarInfo>().price / tunings[k].subTuning[m].stateParam[current2].coefPrice, 100);
                                for (int l = 0; l < tunings[k].subTuning[m].stateParam[current2].paramTuning.Length; l++)
                                {
                                    paramTuning item = tunings[k].subTuning[m].stateParam[current2].paramTuning[l];
                                    paramTuningDesc += Lang.mess[item.langName] + " <color=#00FF00>" + item.param + "</color>\n";
                                }
                            }
                            isFind = true;
                            break;
                        }
                    }
                }
            }
        }
        if (result == -2)
            Debug.LogError("Не найдены настройки тюнинга");

        return result;
    }

    /// <summary>
    /// Rounds to the nearest whole number, then drops the remainder modulo 100. The multiple
    /// argument is not read. For example, 12345.6 becomes 12346, then 12300.
    /// </summary>
    private int Round(float money, int multiple)
    {
        int t = 0;
        t = Mathf.RoundToInt(money) - (Mathf.RoundToInt(money) % 100);
        return t;
    }

    public GameObject prefabCargoBlock;
    [SerializeField]
    private Transform contentWheels;
    [SerializeField]
    private GameObject prefabWheelBtn;
    /// <summary>
    /// The wheel list is rebuilt only when the car type differs from the last build. Otherwise only
    /// the highlights are refreshed.
    /// </summary>
    CarInfo.CarType lastCarType;
    private int selectedWheelId; //--нажатое колесо
    PrefabManager.WheelPrefab lastWheelPrefab;
    private void GenerateWheelList()
    {
        if (lastCarType != car.GetComponent<CarInfo>().carType)
        {
            lastCarType = car.GetComponent<CarInfo>().carType;
            int i = 0;
            for (i = 0; i < contentWheels.childCount; i++)
            {
                Destroy(contentWheels.GetChild(i).gameObject);
            }
            PrefabManager.WheelPrefab[] wheelPrefab = null;
            if (car.GetComponent<CarInfo>().carType == CarInfo.CarType.normal)
            {
                wheelPrefab = PrefabManager.instance.WheelNormal;
            }
            else
            {
                wheelPrefab = PrefabManager.instance.WheelHeavy;
            }
            PrefabManager pm = PrefabManager.instance;
            for (int k = 0; k < wheelPrefab.Length; k++)
            {
                GameObject go = Instantiate(prefabWheelBtn);
                go.transform.SetParent(contentWheels, false);
                go.transform.Find("Image").GetComponent<Image>().sprite = wheelPrefab[k].icon;
                go.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                int idWheel = 0;
                if (car.GetComponent<CarInfo>().carType == CarInfo.CarType.normal)
                {
                    idWheel = pm.WheelNormal[k].id;
                }
                else
                {
                    idWheel = pm.WheelHeavy[k].id;
                }
                // The Value component keeps the wheel id that the highlight loops compare against.
                go.AddComponent<Value>().valueInt = idWheel;// --index for preview;
                // A per-iteration copy of k, so each listener gets its own wheel entry rather than
                // the final loop value.
                int selected = k;
                go.GetComponent<Button>().onClick.AddListener(delegate { PreviewWheel(idWheel, wheelPrefab[selected]); });
            }
        }

        // Highlights the wheel saved for the car.
        for (int k = 0; k < contentWheels.childCount; k++)
        {
            if (DB.Tuning.Wheel.Get() == contentWheels.GetChild(k).GetComponent<Value>().valueInt)
                contentWheels.GetChild(k).GetComponent<Image>().sprite = btnActive[1];
            else
                contentWheels.GetChild(k).GetComponent<Image>().sprite = btnActive[0];
        }
    }

    private float blockPreviewWheel;
    /// <summary>
    /// Fits the wheel at once and sets the purchase state for "Wheels" with level 1 of 2, so
    /// BuyTuning can run. CloseTuning puts the saved wheel back.
    /// </summary>
    public void PreviewWheel(int id, PrefabManager.WheelPrefab wheelPrefab)
    {
        if (Time.time > blockPreviewWheel)
        {
            //index selected wheel for BUY
            selectedWheelId = id;
            lastWheelPrefab = wheelPrefab;


            for (int i = 0; i < contentWheels.childCount; i++)
            {
                if (contentWheels.GetChild(i).GetComponent<Value>().valueInt == id)
                    contentWheels.GetChild(i).GetComponent<Image>().sprite = btnActive[1];
                else
                    contentWheels.GetChild(i).GetComponent<Image>().sprite = btnActive[0];
            }

            car.GetComponent<ChangeTuning>().ChangeWheel(id); // --aply id wheel for car

            for (int i = 0; i < infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").childCount; i++)
            {
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").GetChild(i).gameObject.SetActive(false);
            }

            infoWin.GetComponent<WindowPage>().EnableWin();
            infoWin.transform.Find("bg").Find("Text").GetComponent<Text>().text = Lang.mess["set_wheels"] + " №" + id;
            // A wheel that is owned, or is the car's default, is selected straight away with no
            // purchase. Any other wheel shows its price.
            if (!DB.Tuning.Wheel.Get(id) && id != car.GetComponent<CarInfo>().defaultWheelId)
            {
                infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("BackBuys").gameObject.SetActive(false);
                infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").Find("Set").Find("Text").GetComponent<Text>().text = Lang.mess["set"];
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").gameObject.SetActive(true);
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Image").GetComponent<Image>().sprite = moneyIcon[(int)wheelPrefab.moneyType];
                infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Text").GetComponent<Text>().text = Round(car.GetComponent<CarInfo>().price / wheelPrefab.coefPrice, 100).ToString();
            }
            else
            {
                infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(false);
                infoWin.transform.Find("bg").Find("Buy").gameObject.SetActive(false);
                DB.Tuning.Wheel.Select(id);
            }
            moneyType = wheelPrefab.moneyType;
            currTuning = 1;
            maxTuning = 2;
            // Uses the same price formula as the tuning levels, with the wheel's own divisor.
            priceTuning = Round(car.GetComponent<CarInfo>().price / wheelPrefab.coefPrice, 100);
            currOpenSubTuning = "Wheels";
            blockPreviewWheel = Time.time + 0.5f;
        }
    }

    void ResetVariable()
    {
    }

    public void GooglePlayAuth()
    {
        GameManagerInstance.instance.gameObject.GetComponent<GooglePlay>().Auth();
    }

    public void GooglePlayLink()
    {
        GameManagerInstance.instance.gameObject.GetComponent<GooglePlay>().Auth(true);
    }

    public void GuestAuth()
    {
        GameObject.Find("MAIN").GetComponent<GSGarage>().Init();
    }

    [SerializeField]
    public Image selectedSkinImage;
    private Texture2D selectedSkinTexture;
    /// <summary>
    /// 777 marks the gallery image skin throughout these skin methods.
    /// </summary>
    private int selectedSkinId;

    /// <summary>
    /// Puts the numbered skin on the car at once. CloseTuning puts the saved skin back.
    /// </summary>
    public void PreviewSkin(int skin_id)
    {
        car.GetComponent<ChangeTuning>().ChangeSkin(skin_id, true);
        GenerateWinSkin(skin_id);
    }

    /// <summary>
    /// Previews a texture skin under the id 777.
    /// </summary>
    public void PreviewSkin(Texture skin_texture)
    {
        car.GetComponent<ChangeTuning>().ChangeSkin(skin_texture);
        GenerateWinSkin(777);
    }

    /// <summary>
    /// Sets the purchase state for "Skins", always in gold at level 1 of 2. An id not in the table
    /// keeps the initial price of 777, and testers pay 0.
    /// </summary>
    private void GenerateWinSkin(int id)
    {
        int price = 777;
        switch (id)
        {
            case 0:
                price = 0;
                break;
            case 1:
                price = 50;
                break;
            case 2:
                price = 50;
                break;
            case 3:
                price = 80;
                break;
            case 4:
                price = 100;
                break;
            case 777:
                price = 200;
                break;
        }

        if (UserData.isTester)
            price = 0;

        selectedSkinId = id;
        moneyType = MoneyTransaction.Type.Gold;
        currTuning = 1;
        maxTuning = 2;
        priceTuning = price;
        currOpenSubTuning = "Skins";

        for (int i = 0; i < infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").childCount; i++)
        {
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").GetChild(i).gameObject.SetActive(false);
        }
        infoWin.transform.Find("title").Find("Text").GetComponent<Text>().text = Lang.mess["set_skin"];
        infoWin.GetComponent<WindowPage>().EnableWin();
        if (id != 777)
            infoWin.transform.Find("bg").Find("Text").GetComponent<Text>().text = Lang.mess["set_skin"] + " №" + id;
        else
            infoWin.transform.Find("bg").Find("Text").GetComponent<Text>().text = Lang.mess["set_skin"] + " " + Lang.mess["on_select"];

        // The buy area appears for any skin other than the saved one, and always for the gallery
        // image.
        if (id != DB.Tuning.Get("skin") || id == 777)
        {
            infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(true);
            infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").gameObject.SetActive(true);
            infoWin.transform.Find("bg").Find("Components").Find("BackBuys").gameObject.SetActive(false);
            infoWin.transform.Find("bg").Find("Components").Find("DefaultBuys").Find("Set").Find("Text").GetComponent<Text>().text = Lang.mess["set"];
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").gameObject.SetActive(true);
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Image").GetComponent<Image>().sprite = moneyIcon[(int)moneyType];
            infoWin.transform.Find("bg").Find("Components").Find("ScrollView").Find("Viewport").Find("Content").Find("monet").Find("Text").GetComponent<Text>().text = price.ToString();
        }
        else
        {
            infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the platform media picker for a single item of at most 256 px.
    /// </summary>
    public void SelectSkinImage()
    {
        AN_MediaPicker picker = new AN_MediaPicker(new AN_MediaType[1]);
        picker.AllowMultiSelect = false;
        picker.MaxSize = 256;
        picker.Show((result) =>
        {
            PrintPickerResult(result);
        });
    }

    /// <summary>
    /// A failed pick returns without a message. Otherwise the first item's thumbnail becomes the
    /// preview. PreviewSkin already calls GenerateWinSkin(777), so the last call repeats it.
    /// </summary>
    void PrintPickerResult(AN_GalleryPickResult result)
    {
        if (result.IsFailed)
        {
            return;
        }

        selectedSkinTexture = result.Media[0].Thumbnail;
        selectedSkinImage.sprite = Sprite.Create(selectedSkinTexture, new Rect(0, 0, selectedSkinTexture.width, selectedSkinTexture.height), new Vector2(0.5f, 0.5f), 100);
        PreviewSkin(selectedSkinTexture);
        GenerateWinSkin(777);
    }

    /// <summary>
    /// Saves the picked texture to the gallery under "skin" followed by the saved car id and the
    /// skin id. Only when the save succeeds are the path and skin 777 stored. The callback may run
    /// after AcceptBuyTuning has redrawn the window, so it hides the buy area itself.
    /// </summary>
    private void SaveSkinToCard()
    {
        AN_Gallery.SaveImageToGallery(selectedSkinTexture, "skin" + DB.Cars.GetId() + selectedSkinId, (result) => {
            if (result.IsFailed)
            {
                GameToast.showToast("Ошибка сохранения скина", (int)MessageAndroid.TOAST_DURATION.SHORT);
                return;
            }
            infoWin.transform.Find("bg").Find("Components").gameObject.SetActive(false);

            DB.Tuning.SetString("skin_path", result.Path);
            DB.Tuning.Set("skin", selectedSkinId);

        });
    }
}
