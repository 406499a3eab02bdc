// The map scene (GameSummer/GameWinter) as its scene file would hold it, built in code: the
// objects and named children that MainScript and the scripts on MAIN look up, the car prefab and
// the other prefabs they instantiate. Prefabs live under the inactive root "Prefabs", so they do
// not tick, while their copies (active themselves) do, as in Unity.
using PELLANOR.VehiclePhysics;
using PELLANOR.WheelController3D;
using Photon.Pun;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public static class MapScene
{
    public static GameObject Main;
    public static GameObject Prefabs;
    public static GameObject CarPrefab;

    /// <summary>
    /// A fresh engine and save (the player owns car 1 and drives it), then the scene objects.
    /// Nothing has started yet: set prefs and fields, then call Begin.
    /// </summary>
    public static MainScript Build(string scene = "GameSummer")
    {
        World.Reset(scene);
        PrefsJSON.EncodeText(new JSONClass());
        PrefsJSON.Set("player", "carId", "1");
        PrefsJSON.Set("cars", "1", "buy", "true");
        MainScript.car = null;
        MainScript.settings = null;
        MainScript.isPressureDisable = false;
        MainScript.inWater = false;
        ControlUI.isGas = ControlUI.forwardBool = ControlUI.backwardBool = false;
        ControlUI.hlState = 0;

        Prefabs = new GameObject("Prefabs");
        Prefabs.SetActive(false);
        GameObject wheel = Child(Prefabs, "Wheel0");
        Set(wheel.AddComponent<WheelModel>(), "radius", 0.5f, "width", 0.3f, "mass", 20f);
        Child(wheel, "Mesh").AddComponent<MeshRenderer>();
        GameObject car0 = Car("Car0", 0);
        CarPrefab = Car("Car1", 1);

        Set(new GameObject("PrefabManager").AddComponent<PrefabManager>(),
            "WheelNormal", new[] { new PrefabManager.WheelPrefab { id = 0, prefab = wheel, prefabLow = wheel } },
            "AudioHorns", new[] { AudioClip.Create("horn", 44100, 1, 44100, false) },
            "defaultSkins", new Texture[1]);
        GameObject points = new GameObject("StartPoints");
        for (int i = 0; i < 3; i++)
        {
            Child(points, i.ToString()).AddComponent<SpawnTrigger>().transform.position = new Vector3(100 * i, 0, 0);
        }
        GameObject mp = new GameObject("MAINMP");
        mp.AddComponent<PhotonView>().ViewID = 2;
        mp.AddComponent<DataSend>();
        new GameObject("MiniMap Camera").AddComponent<SimpleMiniMapSystem.MiniMapCamera>();
        new GameObject("BigMap Camera").AddComponent<SimpleMiniMapSystem.BigMapCamera>();

        Main = new GameObject("MAIN");
        Main.SetActive(false);
        var cameras = Child(Main, "Cameras").AddComponent<CameraChanger>();
        cameras.vehicleCameras.Add(Child(Main, "Cameras/Vehicle Camera"));
        cameras.vehicleCameras.Add(Child(Main, "Cameras/Vehicle Camera Drag"));
        cameras.vehicleCameras[1].AddComponent<TBOrbit>();
        cameras.vehicleCameras[1].SetActive(false);
        Btn("MainUI/MiniMap/Button_ZoomIN");
        Btn("MainUI/MiniMap/Button_ZoomOUT");
        Btn("MainUI/MiniMap/Button_BigMap");

        GameObject[] pages = { Win("PauseBG"), Win("Pause"), Win("PauseControl"), Win("PauseVolume"), Win("MapPage"), Win("ChatPage") };
        Btn("Pause/RespawnMission");
        var main = Main.AddComponent<MainScript>();
        Set(main, "prefabCars", new[] { car0, CarPrefab }, "desktopInputManager", Main.AddComponent<DesktopInputManager>(),
            "disconnectWin", Win("Disconnect"), "inWaterScreen", Win("InWater"), "btnMinimap", Ui("MainUI/BtnMinimap").AddComponent<Image>(),
            "FirstStartWin", Win("FirstStart"), "preloaderWin", Win("Preloader"), "splashParticles", new MainScript.splashParticle[0],
            "pauseMainBtn", ScriptButton("PauseBG/BtnMain").gameObject, "pauseControlBtn", ScriptButton("PauseBG/BtnControl").gameObject,
            "pauseVolumeBtn", ScriptButton("PauseBG/BtnVolume").gameObject, "Pages", pages, "prefabCanvasSettings", SettingsCanvas(),
            "pressureWin", Win("PressureWin").GetComponent<WindowPage>(), "pressureBtn", Ui("MainUI/BtnPressure"));

        var steering = Ui("MainUI/SteeringWheel").AddComponent<SteeringWheel>();
        steering.steeringWheelGraphic = Ui("MainUI/SteeringWheel/Graphic").AddComponent<Image>();
        Set(Main.AddComponent<ControlUI>(), "steeringWheel", steering, "steerArrow", Ui("MainUI/SteerArrow"),
            "forwardArrow", Ui("MainUI/ForwardArrow"), "handbrakeBtn", ScriptButton("MainUI/BtnHandbrake"),
            "gearBoxUI", Ui("MainUI/GearBox"), "gearText", Label("MainUI/GearBox/Gear"),
            "scriptBtnDiff", ScriptButton("MainUI/BtnDiff", 3), "scriptBtnHL", ScriptButton("MainUI/BtnHL"));

        GameObject remList = Win("RemList");
        Child(remList, "Win/Content/Remont");
        Child(remList, "Win/Content/Remont2");
        Label("RemList/Win/CurrBalance");
        Label("DescAction/Image/Text");
        Set(Main.AddComponent<CrashesController>(), "engineAction", Win("EngineAction"), "DescAction", Win("DescAction"),
            "Remlist", remList, "contentRemList", remList.transform.Find("Win/Content"),
            "alertImage", Ui("EngineAction/Alert").AddComponent<Image>(), "starEngine", AudioClip.Create("starter", 22050, 1, 44100, false));
        Main.AddComponent<DamageSystem>();
        Set(Main.AddComponent<ScreenText>(), "damageText", Label("MainUI/DamageText"), "fuelText", Label("MainUI/FuelText"),
            "fuelIcon", Ui("MainUI/FuelIcon").AddComponent<Image>(), "damageLine", Ui("MainUI/DamageLine").AddComponent<Image>());
        Main.AddComponent<Mission>();
        Set(Main.AddComponent<Minimap>(), "contentListPlayer", Ui("MapPage/Scroll/Viewport/Content"), "prefabListPlayer", Line("PlayerLine", "color", "name", "car", "money"));
        Label("MapPage/Title");
        Set(Main.AddComponent<ChatManager>(), "content", Ui("ChatPage/Win/Scroll/Viewport/Content").transform,
            "contentPlayerList", Ui("ChatPage/Players").transform, "prefabMessage", Line("ChatMessage", "Name", "Text"),
            "prefabPlayerList", Line("ChatPlayer", "name"), "inputField", Ui("ChatPage/Input").AddComponent<InputField>(),
            "btnSend", Btn("ChatPage/BtnSend"), "textNewMessage", Label("MainUI/ChatNew"));
        Ui("ChatPage/Win/Scroll").AddComponent<ScrollRect>();
        Label("ChatPage/RoomName");
        Label("ChatPage/BtnSend/Text");
        Set(Main.AddComponent<Winch>(), "btnRope", ScriptButton("MainUI/BtnRope"));
        Main.SetActive(true);
        return main;
    }

    /// <summary>Runs the frames of the session start: Init, Start, and the wait before the car is placed.</summary>
    public static GameObject Begin()
    {
        PlayerLoop.Frame();
        PlayerLoop.RunUntil(() => !Ui("Preloader").activeSelf, 200);
        return MainScript.car;
    }

    /// <summary>
    /// The map scene of an online session, as the lobby leaves it: signed in, connected, master of the
    /// room (message queue paused), the car prefabs found by name (as Resources holds them) with a
    /// voice (Audio/AudioPlayer) and a minimap icon, the voice list, the support window and collider.
    /// Nothing has started yet: call Begin.
    /// </summary>
    public static MainScript BuildOnline(string nickName = "Driver", string room = "Forest")
    {
        MainScript main = Build();
        foreach (GameObject car in new[] { Prefabs.transform.Find("Car0").gameObject, CarPrefab })
        {
            Resources.Register(car.name, car);
            GameObject voice = Child(car, "Audio/AudioPlayer");
            voice.AddComponent<AudioSource>();
            voice.AddComponent<Photon.Voice.PUN.PhotonVoiceView>();
            voice.AddComponent<CheckSpeaker>();
            car.AddComponent<SimpleMiniMapSystem.MiniMapIcon>().miniMapIcon = Child(car, "MiniMapIcon");
            car.transform.Find("MiniMapIcon").gameObject.AddComponent<SpriteRenderer>();
        }
        Set(Main.AddComponent<VoiceManager>(), "contentVoice", Ui("MainUI/VoiceList").transform, "prefabVoice", Line("VoiceLine", "name"));
        main.supportWin = Win("SupportWin").transform;
        Label("SupportWin/BG/Text");
        main.prefabSupportCollider = Child(Prefabs, "SupportCollider");
        main.prefabSupportCollider.AddComponent<BoxCollider>().isTrigger = true;
        main.prefabSupportCollider.AddComponent<SupportCollider>();

        UserData.userId = "id-" + nickName;
        PrefsJSON.Set("player", "nickname", nickName);
        PhotonNetwork.NickName = nickName;
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.SetPlayerCustomProperties(new ExitGames.Client.Photon.Hashtable { { "car", "Car1" } });
        PhotonNetwork.CreateRoom(room, new Photon.Realtime.RoomOptions { MaxPlayers = 6 });
        PhotonNetwork.IsMessageQueueRunning = false;
        return main;
    }

    /// <summary>The object at MAIN/Canvas/path, created where missing.</summary>
    public static GameObject Ui(string path) => Child(Main, "Canvas/" + path);

    /// <summary>The child at path below parent, created (active) where missing.</summary>
    public static GameObject Child(GameObject parent, string path) => World.Child(parent, path);

    /// <summary>Sets fields (public or [SerializeField] private) as Unity's loader would: name, value, name, value...</summary>
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            World.Set(target, (string)namesAndValues[i], namesAndValues[i + 1]);
        }
        return target;
    }

    /// <summary>A hidden window (WindowPage) at MAIN/Canvas/path.</summary>
    public static GameObject Win(string path)
    {
        GameObject go = Ui(path);
        go.AddComponent<WindowPage>();
        go.SetActive(false);
        return go;
    }

    public static Button Btn(string path) => Clickable(Ui(path));

    public static Text Label(string path) => Ui(path).AddComponent<Text>();

    /// <summary>A button with a ScriptBtn whose sprites are named "0", "1"... (one a state).</summary>
    public static ScriptBtn ScriptButton(string path, int states = 2)
    {
        GameObject go = Btn(path).gameObject;
        var sprites = new Sprite[states];
        for (int i = 0; i < states; i++)
        {
            sprites[i] = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            sprites[i].name = i.ToString();
        }
        return Set(go.AddComponent<ScriptBtn>(), "sprites", sprites);
    }

    static Button Clickable(GameObject go)
    {
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>A list-line prefab: an Image with Text children of the given names.</summary>
    static GameObject Line(string name, params string[] texts)
    {
        GameObject go = Child(Prefabs, name);
        go.AddComponent<Image>();
        foreach (string t in texts)
        {
            GameObject c = Child(go, t);
            c.AddComponent<Image>();
            c.AddComponent<Text>();
        }
        return go;
    }

    /// <summary>The settings canvas prefab: child 0 holds Settings with its pages, volume and control icons.</summary>
    static GameObject SettingsCanvas()
    {
        GameObject canvas = Child(Prefabs, "CanvasSettings");
        GameObject s = Child(canvas, "Settings");
        Child(s, "win/GraphicsWin/ScrollView/Viewport/Content");
        Child(s, "win/GraphicsNewWin/ScrollView/Viewport/Content");
        GameObject[] Icons(string name, int n)
        {
            var icons = new GameObject[n];
            for (int i = 0; i < n; i++)
            {
                icons[i] = Child(s, name + i);
            }
            return icons;
        }
        var settings = s.AddComponent<Settings>();
        settings.controlActiveIcon = Icons("Control", 3);
        settings.gearActiveIcon = Icons("Gear", 2);
        Set(settings, "selectedPackGraphics", new GameObject[0], "selectedAllVolume", Icons("All", 2),
            "selectedMusicVolume", Icons("Music", 2), "selectedPlayerVolume", Icons("Player", 2));
        return canvas;
    }

    /// <summary>
    /// A car prefab: Body (Devices/Tuns), four wheel mounts under Wheel, four wheel controllers
    /// (two axles, front steering, grounded), ParticleVisuals with a WheelSplash a wheel, Audio
    /// (Horn, Deflate, Other) and a smoke particle system; tagged "Player", frozen until placed.
    /// </summary>
    static GameObject Car(string name, int carId)
    {
        GameObject car = Child(Prefabs, name);
        car.tag = "Player";
        car.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        car.AddComponent<BoxCollider>();
        car.AddComponent<PhotonView>();
        GameObject body = Child(car, "Body");
        Child(body, "Devices/Tuns");
        var info = car.AddComponent<CarInfo>();
        info.carId = carId;
        info.devices = body.transform.Find("Devices");
        info.meshRenderer = new[] { body.AddComponent<MeshRenderer>() };
        info.skinnedMeshRenderer = new SkinnedMeshRenderer[0];
        info.otherAudioSource = Child(car, "Audio/Other").AddComponent<AudioSource>();
        Child(car, "Audio/Horn").AddComponent<AudioSource>();
        Child(car, "Audio/Deflate").AddComponent<AudioSource>().gameObject.SetActive(false);
        info.smokeParticleSystem = Child(car, "Smoke").AddComponent<ParticleSystem>();
        var vc = car.AddComponent<VehicleController>();
        string[] wheels = { "FL", "FR", "RL", "RR" };
        for (int i = 0; i < 4; i++)
        {
            Child(car, "Wheel/W" + i);
            var wc = Child(car, "WheelController/" + wheels[i]).AddComponent<WheelController>();
            wc.isGrounded = true;
            Child(car, "ParticleVisuals/" + wheels[i]).AddComponent<ParticleSystem>().gameObject.AddComponent<WheelSplash>();
            if (i % 2 == 0)
            {
                vc.axles.Add(new Axle());
            }
            (i % 2 == 0 ? vc.axles[i / 2].leftWheel : vc.axles[i / 2].rightWheel).wheelController = wc;
        }
        vc.axles[0].geometry.steerCoefficient = 1;
        car.AddComponent<ChangeTuning>();
        car.AddComponent<NetworkCar>();
        return car;
    }

    /// <summary>
    /// The message parts of the map: component and money icons in PrefabManager (each icon named after
    /// its kind), FastMessage with its line prefab and the MAIN/Canvas/InfoUI list, GameMessage with its
    /// popup prefab. Call after Build.
    /// </summary>
    public static void Messages()
    {
        var kinds = (PrefabManager.TypeComponent[])System.Enum.GetValues(typeof(PrefabManager.TypeComponent));
        var infos = new PrefabManager.Components[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            infos[i] = new PrefabManager.Components { typeComponent = kinds[i], icon = Icon(kinds[i].ToString()) };
        }
        SingletonBehaviour<PrefabManager>.instance.componentsInfo = infos;
        SingletonBehaviour<PrefabManager>.instance.monetIcons = new[] { Icon("silver"), Icon("gold") };
        GameObject line = Child(Prefabs, "FastLine");
        line.AddComponent<WindowPage>();
        Child(line, "Title").AddComponent<Text>();
        Child(line, "Icon").AddComponent<Image>();
        Ui("InfoUI/FastMessageScrollView/Viewport/Content");
        Set(new GameObject("FastMessage").AddComponent<FastMessage>(), "lineMessage", line);
        GameObject popUp = Child(Prefabs, "PopUp");
        popUp.AddComponent<WindowPage>();
        Child(popUp, "Win/win/ScrollView/Viewport/Content/title/text").AddComponent<Text>().transform.parent.gameObject.SetActive(false);
        Child(popUp, "Win/win/ScrollView/Viewport/Content/desc/text").AddComponent<Text>();
        Set(new GameObject("GameMessage").AddComponent<GameMessage>(), "CanvasPopUp", popUp);
    }

    public static Sprite Icon(string name)
    {
        Sprite icon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        icon.name = name;
        return icon;
    }

    /// <summary>The texts of the popups GameMessage has shown, in order.</summary>
    public static string[] PopUps()
    {
        var texts = new System.Collections.Generic.List<string>();
        foreach (WindowPage win in Object.FindObjectsOfType<WindowPage>())
        {
            if (win.name == "PopUp(Clone)")
            {
                texts.Add(win.transform.Find("Win/win/ScrollView/Viewport/Content/desc/text").GetComponent<Text>().text);
            }
        }
        return texts.ToArray();
    }

    /// <summary>Hidden cargos (Body/Cargos/name with CargoInfo) on a car or trailer; Body/Cargos is made even for none.</summary>
    public static void Cargos(GameObject owner, params CargoInfo.CargoName[] cargos)
    {
        Child(owner, "Body/Cargos");
        foreach (CargoInfo.CargoName cargo in cargos)
        {
            GameObject go = Child(owner, "Body/Cargos/" + cargo);
            go.AddComponent<CargoInfo>().cargoName = cargo;
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The trailer parts: the car's Body/Points/TrailerJoint/PointTrailer, the trailer popup (Info,
    /// Attach) and the detach button, and trailer prefab 0 ("Trailer0", with the given cargos) in
    /// PrefabManager and Resources. Call after Build, before Begin.
    /// </summary>
    public static GameObject Trailers(params CargoInfo.CargoName[] cargos)
    {
        GameObject joint = Child(CarPrefab, "Body/Points/TrailerJoint");
        joint.transform.localPosition = new Vector3(0, 0.5f, -2);
        Child(joint, "PointTrailer").transform.localPosition = new Vector3(0, 0, -1.5f);
        Cargos(CarPrefab);
        Label("TrailerPopUp/Info");
        Btn("TrailerPopUp/Attach");
        Set(Main.GetComponent<MainScript>(), "popUpTrailer", Win("TrailerPopUp"));
        Ui("MainUI/BtnDeatachTrailer").SetActive(false);
        GameObject trailer = Child(Prefabs, "Trailer0");
        trailer.AddComponent<Rigidbody>();
        trailer.AddComponent<ConfigurableJoint>();
        trailer.AddComponent<PhotonView>();
        Set(trailer.AddComponent<Trailer>(), "wheelCollider", new WheelCollider[0], "wheelTransform", new Transform[0]);
        Cargos(trailer, cargos);
        SingletonBehaviour<PrefabManager>.instance.Trailers = new[] { new PrefabManager.TrailerPrefab { id = 0, prefab = trailer } };
        Resources.Register(trailer.name, trailer);
        return trailer;
    }
}
