// The Garage scene as Unity's loader would hold it, built in code: MAIN with its scripts, the Canvas pages
// and windows, the places of the cars, the main camera, PrefabManager, the GameManager with GooglePlay,
// and the prefabs (two cars, a wheel, the settings canvas) under the inactive object "Prefabs" (they do
// not tick, their copies do). Private serialized fields are set through Set, as the loader sets them.
using System.Linq;
using GameSparks.Core;
using PELLANOR.VehiclePhysics;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Node returns an existing child where the path already exists. Calling a builder twice on the
/// same parent therefore adds components to the same objects.
/// </summary>
public static class GarageScene
{
    /// <summary>A new start of the game on a new device: fresh engine and servers, no session, the version StartFirstScene saves.</summary>
    public static void NewLaunch()
    {
        // Resets to the Garage scene. Version code 114 is the local version that the sign-in tests
        // compare server versions against.
        World.Reset("Garage");
        ClearSession();
        PlayerPrefs.SetString("versionName", "1.6.7.1");
        PlayerPrefs.SetInt("versionCode", 114);
    }

    /// <summary>The game started again on the same device: the save and the server keep, scene and session are new.</summary>
    public static Garage Relaunch()
    {
        // One frame lets the scene load finish before the session is cleared and the scene
        // rebuilt. The server is marked as not authenticated for the new session.
        SceneManager.LoadScene("Garage");
        PlayerLoop.Frame();
        ClearSession();
        GameSparksServer.Authenticated = false;
        Garage garage = Build();
        // One more frame so Start has run, as in FirstLaunch.
        PlayerLoop.Frame();
        return garage;
    }

    static void ClearSession()
    {
        // Static fields outlive scene loads, so they are reset by hand.
        UserData.isAuth = false;
        UserData.isTester = false;
        UserData.userId = null;
        Garage.car = null;
    }

    /// <summary>Builds the scene (Start runs on the next frame) and returns MAIN's Garage.</summary>
    public static Garage Build()
    {
        PrefsJSON.RefreshJSON();
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // One wheel object serves as both the full and the low prefab, and a single array is
        // shared by the normal and heavy wheel lists.
        GameObject wheel = Node(prefabs, "Wheel");
        Node(wheel, "Tyre").AddComponent<MeshRenderer>();
        WheelModel model = wheel.AddComponent<WheelModel>();
        model.radius = 0.4f;
        model.width = 0.25f;
        var wheels = new[] { new PrefabManager.WheelPrefab { id = 0, coefPrice = 10, prefab = wheel, prefabLow = wheel } };
        World.Add<PrefabManager>(new GameObject("PrefabManager"), p =>
        {
            p.WheelNormal = p.WheelHeavy = wheels;
            p.AudioHorns = new AudioClip[1];
            p.defaultSkins = new Texture[1];
        });
        // Only one GameManager: on Relaunch a still-live instance is reused rather than
        // duplicated.
        if (!GameManagerInstance.instance)
        {
            var manager = new GameObject("GameManager");
            manager.AddComponent<GameManagerInstance>();
            manager.AddComponent<GooglePlay>();
        }
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraGarage>();
        var carsPos = new GameObject("CarsPos");
        // Normal and Heavy match the posName that Car gives each car.
        Node(carsPos, "Normal");
        Node(carsPos, "Heavy");

        var canvas = new GameObject("Canvas");
        string[] names = { "MainPage", "EnginePage", "ChangeCarPage", "TransmissionPage", "SpringPage", "ServersPage",
            "ServerList", "CreateServer", "TuningPage", "DevicePage", "WheelsPage", "BonusCode", "DonatWin", "Exchanger", "SkinsPage" };
        // Page indices used later: 1 EnginePage, 5 ServersPage, 6 ServerList, 7 CreateServer, 10
        // WheelsPage, 11 BonusCode, 12 DonatWin, 13 Exchanger, 14 SkinsPage. Only MainPage starts
        // active.
        GameObject[] pages = names.Select((n, i) => Win(canvas, n, i == 0).gameObject).ToArray();
        // BonusCode's loader also becomes GSGarage's preloaderBonusCode below.
        BonusCode bonusCode = pages[11].AddComponent<BonusCode>();
        bonusCode.loader = Win(pages[11], "loader");
        bonusCode.resultPage = Win(pages[11], "result");
        Win(pages[12], "win/loader");
        GameObject locked = Win(canvas, "LockedWin").gameObject;
        Text(locked, "box/Text");
        GameObject newVersion = Win(canvas, "NewVersionWin").gameObject;
        Text(newVersion, "box/Title");
        Text(newVersion, "box/Text");
        WindowPage preloaderPrefs = Win(canvas, "PreloaderPrefs");
        Text(preloaderPrefs.gameObject, "Text");
        WindowPage loadPrefs = Win(canvas, "LoadPrefsWin");
        Win(loadPrefs.gameObject, "Image/loader");
        Win(canvas, "NickWin/loader");
        WindowPage bonusWin = Win(canvas, "EveryDayBonus");
        // Four day blocks, Block0 to Block3. Each gets an Image, whose colour the bonus test
        // checks, and a Text for its award.
        GameObject[] blocks = Enumerable.Range(0, 4).Select(i => Node(bonusWin.gameObject, "Block" + i)).ToArray();
        foreach (GameObject block in blocks)
        {
            block.AddComponent<Image>();
            Text(block, "Text");
        }
        // The lobby loader starts hidden under ServersPage and is handed to ConnectInMenu below.
        GameObject lobbyLoader = Node(pages[5], "Loader");
        Text(lobbyLoader, "Text");
        lobbyLoader.SetActive(false);

        var main = new GameObject("MAIN");
        // MAIN stays inactive until every field is set, so no component's Awake or OnEnable sees a
        // missing reference.
        main.SetActive(false);
        // EveryDayBonus first: its Start fills the awards before Garage.Start signs in.
        EveryDayBonus bonus = main.AddComponent<EveryDayBonus>();
        Set(bonus, "win", bonusWin);
        Set(bonus, "blocks", blocks);
        Garage garage = main.AddComponent<Garage>();
        GameObject vk = Node(canvas, "VKButton");
        vk.SetActive(false);
        Set(garage, "VKButton", vk);
        Set(garage, "mainIconCar", Node(canvas, "Bar/CarIcon").AddComponent<Image>());
        // Each label is a Text at Bar/ plus the field name, which is the path the tests read, for
        // example Bar/silverText.
        foreach (string field in new[] { "verGame", "silverText", "goldText", "carNameTitle", "levelText", "nickNameText", "powerText", "speedText", "fuelText", "weightText" })
        {
            Set(garage, field, Text(canvas, "Bar/" + field));
        }
        garage.Pages = pages;
        Set(garage, "progress", Node(canvas, "Progress"));
        Set(garage, "infoWin", Win(canvas, "InfoWin").gameObject);
        Set(garage, "lockedWin", locked);
        Set(garage, "noneMoneyWin", Win(canvas, "NoneMoneyWin").gameObject);
        Set(garage, "selectFirstCar", Win(canvas, "SelectFirstCar"));
        // Car0 and Car1 under Prefabs, both of normal type at access level 0.
        Set(garage, "prefabCars", new[] { Car(prefabs, 0, "Car0"), Car(prefabs, 1, "Car1") });
        Set(garage, "prefabCanvasSettings", SettingsCanvas(prefabs));
        // Empty tunings and two empty sprite slots each. BuildShop replaces them.
        Set(garage, "tunings", new Garage.Tunings[0]);
        Set(garage, "btnActive", new Sprite[2]);
        Set(garage, "moneyIcon", new Sprite[2]);
        Set(garage, "BtnCreateRoom", Button(pages[5], "BtnCreate"));
        Set(garage, "BtnListServers", Button(pages[5], "BtnList"));
        garage.googleAuthBtn = Win(canvas, "GoogleAuthBtn");
        garage.startAuthPage = Win(canvas, "StartAuthPage");

        GSGarage gs = main.AddComponent<GSGarage>();
        // GSGarage's loader, version, prefs and success windows, which the sign-in tests check by
        // name.
        Set(gs, "loaderWin", Win(canvas, "Loader").gameObject);
        Set(gs, "preloaderBonusCode", bonusCode.loader);
        Set(gs, "newVersionWin", newVersion.GetComponent<WindowPage>());
        Set(gs, "blockVersionWin", Win(canvas, "BlockVersionWin"));
        Set(gs, "preloaderPrefs", preloaderPrefs);
        Set(gs, "loadPrefsWin", loadPrefs);
        Set(gs, "loadPrefsSuccess", Win(canvas, "LoadPrefsSuccess"));
        gs.nickInput = Node(canvas, "NickWin/Input").AddComponent<InputField>();

        ConnectInMenu lobby = main.AddComponent<ConnectInMenu>();
        Set(lobby, "loader", lobbyLoader);
        Set(lobby, "contentServerList", Node(pages[6], "Content").transform);
        Set(lobby, "roomName", Node(pages[7], "RoomName").AddComponent<InputField>());
        Set(lobby, "maxPlayersText", Text(pages[7], "MaxPlayers"));
        Set(lobby, "mapNameText", Text(pages[7], "MapName"));
        main.AddComponent<Donat>();
        // Activating MAIN is the point where all its components first run.
        main.SetActive(true);
        return garage;
    }

    /// <summary>A car prefab as the Garage holds it: body with its devices, two wheel mounts, the horn.</summary>
    public static GameObject Car(GameObject parent, int id, string langName, int accessLevel = 0, CarInfo.CarType type = CarInfo.CarType.normal)
    {
        // The node is named Car plus the id, not langName. Body/Devices is created first because
        // CarInfo.devices and the Body renderer are looked up from it below.
        GameObject car = Node(parent, "Car" + id);
        Node(car, "Body/Devices/Tuns/tun0");
        Node(car, "Wheel/W0");
        Node(car, "Wheel/W1");
        Node(car, "Audio/Horn").AddComponent<AudioSource>();
        car.AddComponent<Rigidbody>();
        car.AddComponent<PhotonView>();
        car.AddComponent<VehicleController>();
        car.AddComponent<ChangeTuning>();
        CarInfo info = car.AddComponent<CarInfo>();
        info.carId = id;
        info.langName = langName;
        info.accessLevel = accessLevel;
        info.carType = type;
        // posName picks the CarsPos child, Heavy or Normal, that Build creates.
        info.posName = type == CarInfo.CarType.heavy ? "Heavy" : "Normal";
        info.maxPower = 2;
        info.maxSpeed = 1;
        info.maxFuel = 50;
        info.tunings = new Garage.Tunings[0];
        info.devices = car.transform.Find("Body/Devices");
        info.skinnedMeshRenderer = new SkinnedMeshRenderer[0];
        info.meshRenderer = new[] { car.transform.Find("Body").gameObject.AddComponent<MeshRenderer>() };
        return car;
    }

    /// <summary>The settings canvas prefab: Settings on its first child, empty graphics pages, the icons.</summary>
    public static GameObject SettingsCanvas(GameObject parent)
    {
        // Settings sits on the root's first child. The two graphics lists are empty content nodes.
        GameObject root = Node(parent, "CanvasSettings");
        GameObject node = Node(root, "Settings");
        Node(node, "win/GraphicsWin/ScrollView/Viewport/Content");
        Node(node, "win/GraphicsNewWin/ScrollView/Viewport/Content");
        Settings settings = node.AddComponent<Settings>();
        // Icons creates nodes named win/ plus the name and an index under the Settings node: 3 for
        // control, 2 for gear and 2 for each volume.
        settings.controlActiveIcon = Icons(node, "Control", 3);
        settings.gearActiveIcon = Icons(node, "Gear", 2);
        Set(settings, "selectedAllVolume", Icons(node, "AllVolume", 2));
        Set(settings, "selectedMusicVolume", Icons(node, "MusicVolume", 2));
        Set(settings, "selectedPlayerVolume", Icons(node, "PlayerVolume", 2));
        Set(settings, "selectedPackGraphics", new GameObject[0]);
        Set(settings, "mainBtns", new GameObject[0]);
        Set(settings, "mainPages", new WindowPage[0]);
        return root;
    }

    /// <summary>
    /// Writes a field by name through World.Set, including private fields.
    /// </summary>
    public static void Set(object target, string field, object value) => World.Set(target, field, value);

    /// <summary>The object at the path under parent, created (active) where missing.</summary>
    public static GameObject Node(GameObject parent, string path) => World.Child(parent, path);

    /// <summary>
    /// Sets the active state first, then reuses a WindowPage already on the node. The != check goes
    /// through UnityEngine.Object's null check, which ?? would bypass.
    /// </summary>
    public static WindowPage Win(GameObject parent, string path, bool active = false)
    {
        GameObject go = Node(parent, path);
        go.SetActive(active);
        WindowPage win = go.GetComponent<WindowPage>();
        return win != null ? win : go.AddComponent<WindowPage>();
    }

    public static Text Text(GameObject parent, string path) => Node(parent, path).AddComponent<Text>();

    /// <summary>
    /// A ScriptBtn with its Image, Button and two empty sprite slots.
    /// </summary>
    static ScriptBtn Button(GameObject parent, string path)
    {
        GameObject go = Node(parent, path);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        ScriptBtn button = go.AddComponent<ScriptBtn>();
        Set(button, "sprites", new Sprite[2]);
        return button;
    }

    static GameObject[] Icons(GameObject parent, string name, int count) =>
        Enumerable.Range(0, count).Select(i => Node(parent, "win/" + name + i)).ToArray();

    /// <summary>Build plus what the tuning, wheel, skin and shop jobs look up: the info window's parts, the tab
    /// progress and buttons (Engine, Body, Lift, Fuel on the engine page), the wheel list, the preloader, money icons,
    /// three normal wheels and two heavy ones (default wheel 2 and 5), five skins, a third car (heavy, level 5), cargo, an axle, kits and a
    /// spare mount on every car, the tuning tables, the exchanger and the FastMessage list.</summary>
    public static Garage BuildShop()
    {
        // Starts from Build and extends its objects in place. Node returns the existing Progress,
        // Prefabs and page nodes.
        Garage garage = Build();
        GameObject canvas = GameObject.Find("Canvas");
        GameObject info = World.Get<GameObject>(garage, "infoWin");
        Text(info, "title/Text");
        Text(info, "bg/Text");
        Node(info, "bg/ScrollViewCargo/Viewport/Content");
        Text(info, "bg/Components/DefaultBuys/Set/Text");
        Node(info, "bg/Components/BackBuys/SetBack");
        Node(info, "bg/Components/BackBuys/Set");
        Node(info, "bg/Components/ScrollView/Viewport/Content/monet/Image").AddComponent<Image>();
        Text(info, "bg/Components/ScrollView/Viewport/Content/monet/Text");
        Node(info, "bg/Buy");
        // Progress gets its bar text and is hidden before it is handed to Garage again.
        GameObject progress = Node(canvas, "Progress");
        Text(progress, "Bar/Text");
        progress.SetActive(false);
        Set(garage, "progress", progress);
        // Each tab on EnginePage gets an Image and an Image child.
        foreach (string tab in new[] { "Engine", "Body", "Lift", "Fuel" })
        {
            Node(garage.Pages[1], tab + "/Image");
            Node(garage.Pages[1], tab).AddComponent<Image>();
        }
        Set(garage, "btnActive", new[] { Icon(), Icon() });
        Set(garage, "moneyIcon", new[] { Icon(), Icon() });
        Set(garage, "preloaderInfoWin", Win(canvas, "PreloaderInfo"));
        Set(garage, "contentWheels", Node(garage.Pages[10], "Content").transform);
        garage.selectedSkinImage = Node(garage.Pages[14], "Selected").AddComponent<Image>();
        foreach (string item in new[] { "Metal", "Spring", "Other", "Silver" })
        {
            Text(garage.Pages[13], "win/" + item + "/Text");
        }
        Node(canvas, "InfoUI/FastMessageScrollView/Viewport/Content");
        // The third car and the wheel prefabs go under the same inactive Prefabs object as Build's
        // cars.
        GameObject[] cars = World.Get<GameObject[]>(garage, "prefabCars");
        GameObject prefabs = cars[0].transform.parent.gameObject;
        GameObject line = Win(prefabs, "Line").gameObject;
        Text(line, "Title");
        Node(line, "Icon").AddComponent<Image>();
        World.Add<FastMessage>(new GameObject("FastMessage"), f => Set(f, "lineMessage", line));
        garage.prefabCargoBlock = Node(prefabs, "CargoBlock");
        garage.prefabCargoBlock.AddComponent<Image>();
        GameObject button = Node(prefabs, "WheelBtn");
        button.AddComponent<Image>();
        button.AddComponent<Button>();
        Node(button, "Image").AddComponent<Image>();
        Text(button, "Text");
        Set(garage, "prefabWheelBtn", button);

        PrefabManager pm = PrefabManager.instance;
        // Normal wheels 0 to 2, the last one priced in gold; heavy wheels 0 and 5. The heavy wheel
        // 0 is named Heavy0 because Wheel0 already exists and Node would return it.
        pm.WheelNormal = new[] { Wheel(prefabs, 0, 0.4f, 10), Wheel(prefabs, 1, 0.45f, 5), Wheel(prefabs, 2, 0.5f, 2, MoneyTransaction.Type.Gold) };
        pm.WheelHeavy = new[] { Wheel(prefabs, 0, 0.6f, 4, name: "Heavy0"), Wheel(prefabs, 5, 0.7f, 4) };
        // Five textures of sizes 1 to 5, so the skins differ from one another.
        pm.defaultSkins = Enumerable.Range(0, 5).Select(i => (Texture)new Texture2D(i + 1, i + 1)).ToArray();
        pm.cargoData = new[] { new PrefabManager.CargoData { cargoName = CargoInfo.CargoName.farmBox, icon = Icon() } };
        pm.componentsInfo = new PrefabManager.Components[0];
        var camera = Camera.main.GetComponent<CameraGarage>();
        camera.posNormal = new Vector3(0, 1, -5);
        camera.posHeavy = new Vector3(0, 2, -8);

        // Car2 is heavy with access level 5. Every car then gets the same price, weight factor,
        // cargo nodes, spare mount, axle and tuning table.
        cars = new[] { cars[0], cars[1], Car(prefabs, 2, "Car2", 5, CarInfo.CarType.heavy) };
        Set(garage, "prefabCars", cars);
        foreach (GameObject car in cars)
        {
            CarInfo ci = car.GetComponent<CarInfo>();
            ci.price = 25000;
            ci.weight_factor = 1.5f;
            // The default wheel id matches an entry in that car type's wheel list: 2 for normal, 5
            // for heavy.
            ci.defaultWheelId = ci.carType == CarInfo.CarType.heavy ? 5 : 2;
            Node(car, "Body/Cargos/Box").AddComponent<CargoInfo>().cargoName = CargoInfo.CargoName.farmBox;
            Node(car, "Body/Cargos/Quest").AddComponent<CargoInfo>().cargoName = CargoInfo.CargoName.quest;
            Node(car, "Body/Devices/Tuns/Zapaska");
            Node(car, "Body/Devices/Tuns/tun1");
            var axle = new Axle();
            axle.leftWheel.wheelController = Node(car, "WC/L").AddComponent<PELLANOR.WheelController3D.WheelController>();
            axle.rightWheel.wheelController = Node(car, "WC/R").AddComponent<PELLANOR.WheelController3D.WheelController>();
            car.GetComponent<VehicleController>().axles.Add(axle);
            // Per-car table: Body and Lift, one step each.
            ci.tunings = new[] { Table(Sub("Body", 1, 1f), Sub("Lift", 1, 4f)) };
        }
        // Garage table. With a price of 25000, Engine step 0 has coefPrice 10 (2500 silver by the
        // rule on Sub) and step 1 has coefPrice 20 (1250 gold).
        Set(garage, "tunings", new[] { Table(Sub("Engine", 2, 10f), Sub("Body", 2, 4f), Sub("Lift", 3, 10f), Sub("Fuel", 1, 4f)) });
        return garage;
    }

    static Sprite Icon() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    static PrefabManager.WheelPrefab Wheel(GameObject parent, int id, float radius, float coef, MoneyTransaction.Type money = MoneyTransaction.Type.Silver, string name = null)
    {
        // The default node name is Wheel plus the id. The low prefab is a bare sibling with Low
        // appended to the name.
        name = name ?? "Wheel" + id;
        GameObject wheel = Node(parent, name);
        Node(wheel, "Tyre").AddComponent<MeshRenderer>();
        WheelModel model = wheel.AddComponent<WheelModel>();
        model.radius = radius;
        // Width is half the radius, for example 0.25 for radius 0.5.
        model.width = radius / 2;
        GameObject low = Node(parent, name + "Low");
        return new PrefabManager.WheelPrefab { id = id, coefPrice = coef, moneyType = money, prefab = wheel, prefabLow = low, icon = Icon() };
    }

    /// <summary>
    /// Every table is named engine whatever its subs. Sub labels step i as "+", then i + 1, then
    /// "0%", giving +10%, +20%, +30%.
    /// </summary>
    static Garage.Tunings Table(params Garage.subTuning[] subs) => new Garage.Tunings { nameTuning = "engine", subTuning = subs };

    /// <summary>A sub-tuning of the given steps; step i costs the car price / (coef * (i + 1)), in silver then gold, and describes power "+{i+1}0%".</summary>
    static Garage.subTuning Sub(string name, int steps, float coef) => new Garage.subTuning
    {
        nameSubTuning = name,
        stateParam = Enumerable.Range(0, steps).Select(i => new Garage.stateParam
        {
            typeMoney = i == 0 ? MoneyTransaction.Type.Silver : MoneyTransaction.Type.Gold,
            coefPrice = coef * (i + 1),
            paramTuning = new[] { new Garage.paramTuning { langName = "power", param = "+" + (i + 1) + "0%" } }
        }).ToArray()
    };
}
