/*
 * Runs the driving scene. On Start it spawns the player's car, through Photon when connected and
 * locally otherwise, then places it on a free spawn point after a short preload. It also wires the
 * camera, minimap and settings, and opens the main page. Afterwards it serves UI callbacks: page
 * switching over the Pages array, trailer attach and detach, tyre pressure, crafting progress and
 * roadside help between players, several of which send Photon RPCs. The spawned car is held in the
 * static car field, which many methods read, so Init must run before anything touches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun;
using PELLANOR.WheelController3D;
using PELLANOR.VehiclePhysics;


public class MainScript : MonoBehaviour
{
    /// <summary>
    /// Init searches these by CarInfo.carId against the stored player carId; online only the
    /// matching prefab's name is used, because PhotonNetwork.Instantiate takes a name.
    /// </summary>
    [SerializeField]
    GameObject[] prefabCars;
    public GameObject prefabLineRenderer;
    [SerializeField]
    GameObject popUpTrailer;
    [SerializeField]
    DesktopInputManager desktopInputManager;
    /// <summary>
    /// The local player's spawned car, set in Init and read by many methods here.
    /// </summary>
    public static GameObject car;
    TBOrbit tBOrbit;
    [SerializeField]
    GameObject disconnectWin;
    [SerializeField]
    GameObject inWaterScreen;
    [SerializeField]
    Image btnMinimap;
    [SerializeField]
    GameObject FirstStartWin;
    public GameObject prefabBlockComponent;

    /// <summary>
    /// Set when the trailer pop-up is shown and read by AttachDeatach; hiding the pop-up passes
    /// null but does not overwrite it.
    /// </summary>
    TrailerTrigger.Info selectedTrailerInfo;
    public WindowPage firstMiningWin;

    public static bool inWater;

    #region airdrop
    /// <summary>
    /// Game time of the next air drop check: Init sets it 300 s ahead, and Update moves it 1200 s
    /// further each time it is passed.
    /// </summary>
    private float timerAirDrop = 0;
    #endregion

    #region preloader
    [SerializeField]
    GameObject preloaderWin;
    #endregion

    #region spawns
    [SerializeField]
    SpawnTrigger[] spawnTriggers;
    #endregion

    #region splash
    [System.Serializable]
    public class splashParticle
    {
        public BiomTrigger.BiomType biomType;
        public ParticleSystem particleSystem;
    }
    public splashParticle[] splashParticles;
    #endregion

    public GameObject prefabSupportCollider;
    
    public static Settings settings;

    #region pause
    public GameObject pauseMainBtn;
    public GameObject pauseControlBtn;
    public GameObject pauseVolumeBtn;
    #endregion

	public GameObject[] Pages;
	string curr_page;
    
    [SerializeField]
    GameObject prefabCanvasSettings;
    /// <summary>
    /// Created from prefabCanvasSettings on first access. ReferenceEquals compares the plain C#
    /// reference and skips Unity's destroyed-object equality, so once assigned it is not recreated.
    /// </summary>
    GameObject cacheCanvasSettings;
    GameObject CanvasSettings {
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
    /// While true, Update blinks the minimap button's alpha.
    /// </summary>
    bool pinpongBtnMinimap;
    /// <summary>
    /// Static, so it stays set after the first pressure change until other code clears it; it
    /// blocks both PressureOpen and Pressure.
    /// </summary>
    public static bool isPressureDisable;

    #region Pressure
    [SerializeField]
    WindowPage pressureWin;
    [SerializeField]
    GameObject pressureBtn;
    #endregion

    #region Craft
    [HideInInspector]
    public CraftObject craftObject;
    [SerializeField]
    WindowPage craftWin;

    public Transform supportWin;

    [HideInInspector]
    public int supportPlayerId;
    /// <summary>
    /// -1 matches no case in SupportPlayer, so until ShowSupportWin assigns a crash id, that call
    /// only closes the window.
    /// </summary>
    int supportCrashId = -1;
    #endregion

    private void Awake()
    {
        // Replaces any array set in the inspector with the SpawnTrigger of each StartPoints child,
        // in child order, for ChangeStartPos.
        spawnTriggers = new SpawnTrigger[GameObject.Find("StartPoints").transform.childCount];
        for(int i=0;i<GameObject.Find("StartPoints").transform.childCount;i++)
        {
            spawnTriggers[i] = GameObject.Find("StartPoints").transform.GetChild(i).GetComponent<SpawnTrigger>();
        }
    }

    void Init()
    {
        // Включаем обработку пакетов
        PhotonNetwork.IsMessageQueueRunning = true;

        preloaderWin.SetActive(true);

        timerAirDrop = Time.time + 300;

        Transform curr_spawnPoints = GameObject.Find("StartPoints").transform;
        // Random.Range with ints excludes the maximum, so this picks the child named "0" or "1".
        // That spot holds the car only until ChangeStartPos runs.
        Transform startPos = curr_spawnPoints.Find(Random.Range(0, 2).ToString());
        if (PhotonNetwork.IsConnected)
        {
            string carName = "";
            int carId = PrefsJSON.GetInt("player", "carId");
            for (int i = 0; i < prefabCars.Length; i++)
            {
                if (prefabCars[i].GetComponent<CarInfo>().carId == carId)
                {
                    carName = prefabCars[i].name;
                    break;
                }
            }

            // Photon instantiates by prefab name, which is why only the name is taken from the
            // matching prefab.
            car = PhotonNetwork.Instantiate(carName, startPos.position, startPos.rotation, 0);
        } else
        {
            // If no prefab matches carId, carPrefab stays null and Object.Instantiate throws.
            GameObject carPrefab = null; 
            
            int carId = PrefsJSON.GetInt("player", "carId");
            for (int i = 0; i < prefabCars.Length; i++)
            {
                if (prefabCars[i].GetComponent<CarInfo>().carId == carId)
                {
                    carPrefab = prefabCars[i];
                    break;
                }
            }

            // This local variable shadows the static car until the static field is assigned below.
            GameObject car = Object.Instantiate(carPrefab);
            car.transform.position = startPos.transform.position;
            car.transform.rotation = startPos.transform.rotation;
            MainScript.car = car;
        }

        // Everything from here on uses the static car, so both branches above must have set it.
        desktopInputManager.vehicleController = car.GetComponent<VehicleController>();
        car.GetComponent<ChangeTuning>().Init();
		
		// The preloader stays up longer online (4 s against 2 s) before the car is moved to a free
		// spawn point.
		if (PhotonNetwork.IsConnected)
        {
            StartCoroutine(WaitLoading(4));
        } else
        {
            StartCoroutine(WaitLoading(2));
        }

        GameObject.Find("MAINMP").GetComponent<DataSend>().Init();

        SimpleMiniMapSystem.MiniMapCamera miniMapCamera = GameObject.Find("MiniMap Camera").GetComponent<SimpleMiniMapSystem.MiniMapCamera>();
        // The minimap buttons are found by path under Canvas/MainUI/MiniMap and handed to both map
        // cameras before their init calls.
        Transform curr_minimap = transform.Find("Canvas").Find("MainUI").Find("MiniMap");
        miniMapCamera.button_ZoomIn = curr_minimap.Find("Button_ZoomIN").GetComponent<Button>();
        miniMapCamera.Button_ZoomOut = curr_minimap.Find("Button_ZoomOUT").GetComponent<Button>();
        miniMapCamera.Init();
        SimpleMiniMapSystem.BigMapCamera bigMapCamera = GameObject.Find("BigMap Camera").GetComponent<SimpleMiniMapSystem.BigMapCamera>();
        bigMapCamera.button_BigMap = curr_minimap.Find("Button_BigMap").GetComponent<Button>();
        bigMapCamera.InitBigMapButton();
        TSD.uTireRuntime.Singleton<TSD.uTireRuntime.uTireManager>.Instance.enabled = true;
    }

    /// <summary>
    /// Waits the given number of seconds, places the car through ChangeStartPos, then hides the
    /// preloader.
    /// </summary>
    IEnumerator WaitLoading(int time)
    {
        yield return new WaitForSeconds(time);
        ChangeStartPos();
        preloaderWin.SetActive(false);
    }

    void ChangeStartPos()
    {
        Transform startPos = null;
        // The last trigger reporting isEmpty wins. Every trigger is disabled whatever its state,
        // so the spawn checks end after this placement.
        for (int i = 0; i < spawnTriggers.Length; i++)
        {
            if (spawnTriggers[i].isEmpty)
            {
                startPos = spawnTriggers[i].gameObject.transform;
            }
            spawnTriggers[i].enabled = false;
        }

        car.transform.position = startPos.position;
        car.transform.rotation = startPos.rotation;
        // Constraints are cleared only here, letting the car move freely once it stands on its
        // final spawn.
        if (car.GetComponent<Rigidbody>())
        {
            car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
    }

    /// <summary>
    /// Moves the car to start point "0" or "1" at random, without the isEmpty check that
    /// ChangeStartPos makes.
    /// </summary>
    public void ChangePos()
    {
        Transform curr_spawnPoints = GameObject.Find("StartPoints").transform;
        Transform startPos = curr_spawnPoints.Find(Random.Range(0, 2).ToString());
        car.transform.position = startPos.transform.position;
        car.transform.rotation = startPos.transform.rotation;
    }

    public void DisconnectPhoton()
    {
        disconnectWin.SetActive(true);
    }

    void Start()
    {
        // Init must come first, because the camera target, settings and wheel splash setup below
        // all read the car it spawns.
        Init();
        // targetFrameRate is ignored while vSync is on, so vSync is switched off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 300;
        tBOrbit = GameObject.Find("MAIN/Cameras").transform.Find("Vehicle Camera Drag").GetComponent<TBOrbit>();
        tBOrbit.target = car.transform;

        OpenPage("main");

        RegVehicle();

        // The pressure button is shown only when the Pressure tuning value is non-zero.
        if (DB.Tuning.Get("Pressure") != 0)
        {
            pressureBtn.SetActive(true);
        } else
        {
            pressureBtn.SetActive(false);
        }

        // The first-start window shows while the stored run count is 5 or less, and each showing
        // raises the count. At 5 it shows once more and stores 6, so later runs skip it.
        if (PrefsJSON.GetInt("others", "count_run") <= 5)
        {
            PrefsJSON.Set("others", "count_run", (PrefsJSON.GetInt("others", "count_run") + 1).ToString()); // Запись
            FirstStartWin.GetComponent<WindowPage>().EnableWin();
        }

        CanvasSettings.transform.GetChild(0).GetComponent<Settings>().Init();

        // Each child of ParticleVisuals must carry a WheelSplash component.
        Transform splash_particle = MainScript.car.transform.Find("ParticleVisuals");
        for(int i=0;i< splash_particle.childCount; i++)
        {
            splash_particle.GetChild(i).GetComponent<WheelSplash>().Init();
        }
    }

    void RegVehicle()
    {
    }

    public void HideAllPage()
    {
		// Leaves Pages[0] active and deactivates the others directly with SetActive, not through
		// WindowPage as OpenPage does.
		Pages[0].SetActive(true);
        for (int i=1;i< Pages.Length; i++)
        {
            Pages[i].SetActive(false);
        }
    }

    public void OpenPage(string name)
    {
        // Closes every page and, if it was ever created, the settings canvas, then opens the set
        // named by name. A null or unknown name leaves everything closed; the name is still stored
        // in curr_page.
        for(int i=0;i< Pages.Length; i++)
        {
            Pages[i].GetComponent<WindowPage>().DisableWin();
        }

        // Checked through the cache field so that closing pages never instantiates the settings
        // canvas.
        if (!object.ReferenceEquals(cacheCanvasSettings, null))
        {
            CanvasSettings.SetActive(false);
        }

        if (name != null)
        {
            switch (name)
            {
                case "main":
                    tBOrbit.isActive = true;
                    GetComponent<Minimap>().Close();
                    break;
                case "pause":
                    tBOrbit.isActive = false;
                    Pages[0].GetComponent<WindowPage>().EnableWin();
                    Pages[1].GetComponent<WindowPage>().EnableWin();
                    // Sprite 1 goes to the tab button of the page being shown and sprite 0 to the
                    // other two; pause_control and pause_volume follow the same pattern.
                    pauseMainBtn.GetComponent<Image>().sprite = pauseMainBtn.GetComponent<ScriptBtn>().GetSprite(1);
                    pauseControlBtn.GetComponent<Image>().sprite = pauseControlBtn.GetComponent<ScriptBtn>().GetSprite(0);
                    pauseVolumeBtn.GetComponent<Image>().sprite = pauseVolumeBtn.GetComponent<ScriptBtn>().GetSprite(0);

                    // The mission respawn button is usable only while Mission.isMission is true.
                    Pages[1].transform.Find("RespawnMission").GetComponent<Button>().interactable = GetComponent<Mission>().isMission;
                    break;
                case "settings":
                    CanvasSettings.SetActive(true);
                    break;
                case "pause_control":
                    Pages[0].GetComponent<WindowPage>().EnableWin();
                    Pages[2].GetComponent<WindowPage>().EnableWin();
                    pauseMainBtn.GetComponent<Image>().sprite = pauseMainBtn.GetComponent<ScriptBtn>().GetSprite(0);
                    pauseControlBtn.GetComponent<Image>().sprite = pauseControlBtn.GetComponent<ScriptBtn>().GetSprite(1);
                    pauseVolumeBtn.GetComponent<Image>().sprite = pauseVolumeBtn.GetComponent<ScriptBtn>().GetSprite(0);
                    break;
                case "pause_volume":
                    Pages[0].GetComponent<WindowPage>().EnableWin();
                    Pages[3].GetComponent<WindowPage>().EnableWin();
                    pauseMainBtn.GetComponent<Image>().sprite = pauseMainBtn.GetComponent<ScriptBtn>().GetSprite(0);
                    pauseControlBtn.GetComponent<Image>().sprite = pauseControlBtn.GetComponent<ScriptBtn>().GetSprite(0);
                    pauseVolumeBtn.GetComponent<Image>().sprite = pauseVolumeBtn.GetComponent<ScriptBtn>().GetSprite(1);
                    break;

                case "quit":
                    // Both quit and garage disconnect from Photon first; garage then stores the
                    // target scene name in PlayerPrefs and loads the LoadLevel scene.
                    PhotonNetwork.Disconnect();
                    Application.Quit();
                    break;
                case "garage":
                    PhotonNetwork.Disconnect();
                    PlayerPrefs.SetString("loadlevel", "Garage");
                    SceneManager.LoadScene("LoadLevel");
                    break;
                case "minimap":
                    tBOrbit.isActive = false;
                    Pages[4].GetComponent<WindowPage>().EnableWin();
                    GetComponent<Minimap>().Open();
                    break;
                case "chat":
                    Pages[5].GetComponent<WindowPage>().EnableWin();
                    GetComponent<ChatManager>().OpenChat(true);
                    break;
            }
        }

        curr_page = name;
    }

    /// <summary>
    /// Closes one window and returns to the main page only when no other page is still active.
    /// Pages are compared by name, so the closed window is skipped even if it still reports active.
    /// </summary>
    public void ClosePage(GameObject _win)
    {
        _win.GetComponent<WindowPage>().DisableWin();
        bool noOtherPageOpen = true;
        for(int i=0;i< Pages.Length;i++)
        {
            if (Pages[i].activeInHierarchy && Pages[i].name != _win.name) {
                noOtherPageOpen = false;
            }
        }
        if(noOtherPageOpen)
        OpenPage("main");
    }

    /// <summary>
    /// Shows the trailer prompt, with attach text or already-attached text depending on the car's
    /// attachedTrailer, and stores info for AttachDeatach. With isShow false it only hides the
    /// prompt.
    /// </summary>
    public void showTrailerPopUp(bool isShow, TrailerTrigger.Info info)
    {
        if (isShow)
        {
            if (MainScript.car.GetComponent<CarInfo>().attachedTrailer == null)
            {
                popUpTrailer.transform.Find("Info").GetComponent<Text>().text = Lang.mess["zacepit_desc"];
                popUpTrailer.transform.Find("Attach").GetComponent<Button>().interactable = true;
            }
            else
            {
                popUpTrailer.transform.Find("Info").GetComponent<Text>().text = Lang.mess["already_pricep"];
                popUpTrailer.transform.Find("Attach").GetComponent<Button>().interactable = false;
            }
            selectedTrailerInfo = info;
            popUpTrailer.GetComponent<WindowPage>().EnableWin();
        } else
        {
            popUpTrailer.GetComponent<WindowPage>().DisableWin();
        }
    }

    public void AttachDeatach(bool isAttach)
    {
        if (isAttach)
        {
            // Attaching spawns the trailer prefab with index selectedTrailerInfo.id at the car's
            // TrailerJoint/PointTrailer point, networked when connected. It then hides the pop-up
            // and shows the detach button.
            if (PhotonNetwork.IsConnected)
            {
                Transform curr_pointTrailer = car.transform.Find("Body").Find("Points").Find("TrailerJoint").Find("PointTrailer");
                selectedTrailerInfo.currGO = PhotonNetwork.Instantiate(SingletonBehaviour<PrefabManager>.instance.Trailers[selectedTrailerInfo.id].prefab.name, curr_pointTrailer.position, curr_pointTrailer.rotation, 0);
                showTrailerPopUp(false, null);
                GameObject.Find("Canvas").transform.Find("MainUI").Find("BtnDeatachTrailer").gameObject.SetActive(true);
            } else
            {
                Transform curr_pointTrailer = car.transform.Find("Body").Find("Points").Find("TrailerJoint").Find("PointTrailer");
                selectedTrailerInfo.currGO = Instantiate(SingletonBehaviour<PrefabManager>.instance.Trailers[selectedTrailerInfo.id].prefab, curr_pointTrailer.position, curr_pointTrailer.rotation);
                showTrailerPopUp(false, null);
                GameObject.Find("Canvas").transform.Find("MainUI").Find("BtnDeatachTrailer").gameObject.SetActive(true);
            }
        }
        else
        {
            // Detaching calls ReloadCargo on the mission before destroying the trailer through
            // Photon and hiding the detach button.
            if (car.GetComponent<CarInfo>().attachedTrailer)
            {
                GetComponent<Mission>().ReloadCargo();
                PhotonNetwork.Destroy(car.GetComponent<CarInfo>().attachedTrailer);
                GameObject.Find("Canvas").transform.Find("MainUI").Find("BtnDeatachTrailer").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts or stops the blinking; stopping restores full alpha so the button is not left half
    /// transparent.
    /// </summary>
    public void PingPongMiniMap(bool active)
    {   
        pinpongBtnMinimap = active;
        if (!active)
        {
            Color btnColor = btnMinimap.color;
            btnColor.a = 1;
            btnMinimap.color = btnColor;
        }
    }

    private void Update()
    {
        if (pinpongBtnMinimap)
        {
            Color btnColor = btnMinimap.color;
            // PingPong(Time.time * 2, 1) runs from 0 to 1 and back once per second, e.g. 0.5 at t
            // = 0.25 s and again at t = 0.75 s.
            btnColor.a = Mathf.PingPong(Time.time * 2, 1);
            btnMinimap.color = btnColor;
        }


        // The timer advances on every client, but only the master client sends the aircraft. For
        // example, Init at 10 s gives a first drop at 310 s and the next at 1510 s.
        if (Time.time > timerAirDrop)
        {
            timerAirDrop = Time.time + 1200;
            if (PhotonNetwork.IsMasterClient)
            {
                GetComponent<Airdrop>().SendAirCraft();
            }
        }
    }

    public void Horn()
    {
        car.GetComponent<CarInfo>().Horn(true);
    }

    public void PressureOpen()
    {
        if (!isPressureDisable)
        {
            pressureWin.EnableWin();
            pressureBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Only the first pressure change is applied; the static flag then blocks further calls here
    /// and in PressureOpen.
    /// </summary>
    public void Pressure(int barId)
    {
        if (!isPressureDisable)
        {
            isPressureDisable = true;
            MainScript.car.GetComponent<CarInfo>().Pressure(barId);
        }
    }

    /// <summary>
    /// The inWater flag is set for either action; only "Camera" toggles the overlay screen.
    /// </summary>
    public void InWater(string action, bool enter)
    {
        inWater = enter;
        switch (action)
        {
            case "Camera":
                inWaterScreen.SetActive(enter);
                break;
            case "Vehicle":
                break;
        }
    }

    public void CraftWin(bool isOn, CraftObject _craftObject, bool isRefresh = false)
    {
        // craftObject is stored even when closing. On opening, the first componentsInfo entry of
        // the same type supplies the icon and the text progress/neededCount; isRefresh updates
        // these without enabling the window again.
        craftObject = _craftObject;
        if (isOn)
        {
            PrefabManager.Components[] list_Components = SingletonBehaviour<PrefabManager>.instance.componentsInfo;
            for (int i = 0; i < list_Components.Length; i++)
            {
                if (list_Components[i].typeComponent == _craftObject.typeComponent)
                {
                    craftWin.transform.Find("BG/Resource/Image").GetComponent<Image>().sprite = list_Components[i].icon;
                    craftWin.transform.Find("BG/Resource/Text").GetComponent<Text>().text = _craftObject.progress + "/" + _craftObject.neededCount;
                    break;
                }
            }
            if(!isRefresh)
            craftWin.EnableWin();
        }
        else
        {
            craftWin.DisableWin();
        }
    }

    public void GoCraft()
    {
        // Spends only as much of the component as is still needed. For example, neededCount 10,
        // progress 7 and 5 in inventory consume 3 and show 10/10. Both labels show the expected
        // total clamped to neededCount; progress is not changed here, and the spent amount goes to
        // the master client by the CraftProgress RPC.
        if (DB.Inventory.Count((int)craftObject.typeComponent) > 0)
        {
            int count_component = DB.Inventory.Count((int)craftObject.typeComponent);
            if (craftObject.neededCount - craftObject.progress > 0)
            {
                if (count_component > (craftObject.neededCount - craftObject.progress))
                {
                    count_component = (craftObject.neededCount - craftObject.progress);
                }

                DB.Inventory.Consume((int)craftObject.typeComponent, count_component);
                craftObject.winCanvas.transform.Find("CanvasResource").Find("Image").Find("Image").Find("Image").Find("Text").GetComponent<Text>().text = Mathf.Clamp((craftObject.progress + count_component), 0, craftObject.neededCount) + "/" + craftObject.neededCount;

                craftWin.transform.Find("BG/Resource/Text").GetComponent<Text>().text = Mathf.Clamp((craftObject.progress + count_component), 0, craftObject.neededCount) + "/" + craftObject.neededCount;

                GameObject.Find("MAINMP").GetComponent<PhotonView>().RPC("CraftProgress", RpcTarget.MasterClient, craftObject.idObject, count_component);
            }
            else
            {
                print("Улучшение уже произведенено");
            }
        }
        else
        {
            GameToast.showToast(Lang.mess["not_found_component"], (int)MessageAndroid.TOAST_DURATION.SHORT);
        }
    }

    public void ShowSupportWin(bool isShow, int playerId, int crashId)
    {
        // Stores the player and crash ids for SupportPlayer. Crash 0 shows the repair text and 1
        // the refuel text; any other id leaves the text as it was.
        if (isShow)
        {
            supportWin.GetComponent<WindowPage>().EnableWin();
        } else
        {
            supportWin.GetComponent<WindowPage>().DisableWin();
        }
        supportPlayerId = playerId;
        supportCrashId = crashId;
        switch (crashId)
        {
            case 0: //Шины
                supportWin.transform.Find("BG/Text").GetComponent<Text>().text = Lang.mess["repair_support"];
                break;
            case 1: //Бензин
                supportWin.transform.Find("BG/Text").GetComponent<Text>().text = Lang.mess["refuel_support"];
                break;
        }
    }

    public void SupportPlayer()
    {
        // The RPC goes to all other players with this player's nickname, the target player id, the
        // crash id and an amount.
        switch(supportCrashId)
        {
            case 0:
                // Tyre help sends an amount of 0.
                DataSend.photonView.RPC("SendSupportCommand", RpcTarget.Others, new object[] { PhotonNetwork.LocalPlayer.NickName, supportPlayerId, supportCrashId, 0f});
                break;
            case 1:
                // Fuel help sends half of this car's fuel and then halves it here, e.g. 40 gives
                // 20 sent and 20 kept.
                DataSend.photonView.RPC("SendSupportCommand", RpcTarget.Others, new object[] { PhotonNetwork.LocalPlayer.NickName, supportPlayerId, supportCrashId, car.GetComponent<VehicleController>().fuel.amount / 2 });

                MainScript.car.GetComponent<VehicleController>().fuel.amount /= 2;
                break;
        }
        // The helped player's zone goes without a trigger exit, so the window is hidden here.
        supportWin.GetComponent<WindowPage>().DisableWin();
    }
}
