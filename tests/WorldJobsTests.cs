/*
 * Checks trailers, crafting, mining with the inventory window, and airdrops. Each test builds a
 * map scene with Build or BuildOnline, adds the UI it needs and calls Begin to spawn the local
 * car. It then drives components through trigger messages, RPCs received from a fake remote
 * player, and frames or seconds of game time. Finally it reads UI state, DB.Inventory, silver and
 * PhotonNetwork.SentRpcs. Craft, Stay and AirdropScene build the repeated pieces, while Car,
 * TextOf and Sent read results back.
 */
using System.Linq;
using GameSparks.Core;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MapScene;
using static MissionTests;
using T = PrefabManager.TypeComponent;

// trailers, crafting, mining and the inventory window, airdrops
public class WorldJobsTests
{
    /// <summary>
    /// Read on each access, so it follows whatever MainScript.car holds at that moment.
    /// </summary>
    static CarInfo Car => MainScript.car.GetComponent<CarInfo>();

    /// <summary>
    /// A wrong path makes Find return null, so the GetComponent call throws instead of returning an
    /// empty string.
    /// </summary>
    static string TextOf(GameObject go, string path) => go.transform.Find(path).GetComponent<Text>().text;

    [Fact]
    public void TrailerIsOfferedToItsCarTypeAttachedAtTheJointAndDetached()
    {
        Build();
        Messages();
        Trailers();
        Begin();
        MainScript main = Main.GetComponent<MainScript>();
        // The spot's trailer type decides the popup: heavy gives none for this car, and switching
        // to normal shows it with Attach enabled.
        var spot = Set(new GameObject("TrailerSpot").AddComponent<TrailerTrigger>(), "trailerShadow", new GameObject("Shadow"), "trailerType", CarInfo.CarType.heavy);
        Enter(spot.gameObject);
        Assert.False(Ui("TrailerPopUp").activeSelf);
        Set(spot, "trailerType", CarInfo.CarType.normal);
        Enter(spot.gameObject);
        Assert.True(Ui("TrailerPopUp").activeSelf);
        Assert.Equal(Lang.mess["zacepit_desc"], Txt("TrailerPopUp/Info"));
        Assert.True(Ui("TrailerPopUp/Attach").GetComponent<Button>().interactable);

        // Attaching closes the popup and shows the detach button; the trailer is read only after
        // one frame has run.
        main.AttachDeatach(true);
        Assert.True(!Ui("TrailerPopUp").activeSelf && Ui("MainUI/BtnDeatachTrailer").activeSelf);
        PlayerLoop.Frame();
        GameObject trailer = Car.attachedTrailer;
        Transform joint = MainScript.car.transform.Find("Body/Points/TrailerJoint");
        // The trailer's ConfigurableJoint connects to the car's rigidbody, with its anchor at
        // TrailerJoint's local position, and the trailer is placed on PointTrailer.
        Assert.Same(MainScript.car.GetComponent<Rigidbody>(), trailer.GetComponent<ConfigurableJoint>().connectedBody);
        Assert.Equal(joint.localPosition, trailer.GetComponent<ConfigurableJoint>().connectedAnchor);
        Assert.Equal(joint.Find("PointTrailer").position, trailer.transform.position);

        // With a trailer already attached, the same spot shows "already_pricep" and disables
        // Attach, and leaving the trigger closes the popup.
        Enter(spot.gameObject);
        Assert.Equal(Lang.mess["already_pricep"], Txt("TrailerPopUp/Info"));
        Assert.False(Ui("TrailerPopUp/Attach").GetComponent<Button>().interactable);
        Enter(spot.gameObject, "OnTriggerExit");
        Assert.False(Ui("TrailerPopUp").activeSelf);

        main.AttachDeatach(false);
        PlayerLoop.Frame();
        Assert.True(Car.attachedTrailer == null && !Ui("MainUI/BtnDeatachTrailer").activeSelf);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void OnlineTrailersAreNamedByOwnerAndJoinTheOwnersCar()
    {
        BuildOnline();
        Messages();
        Trailers();
        Begin();
        MainScript main = Main.GetComponent<MainScript>();
        var bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        GameObject bobCar = PhotonNetwork.InstantiateAsRemote(bob, "Car1", Vector3.zero, Quaternion.identity);
        // A popup opened with a default Info takes the place of entering a spot before attaching.
        main.showTrailerPopUp(true, new TrailerTrigger.Info());
        main.AttachDeatach(true);
        GameObject bobTrailer = PhotonNetwork.InstantiateAsRemote(bob, "Trailer0", Vector3.zero, Quaternion.identity);
        PlayerLoop.Frame();
        // Trailers are named "Trailer#" plus the owner's UserId, so Bob's is "Trailer#u2", and a
        // remote trailer joins its owner's car.
        Assert.Equal("Trailer#" + PhotonNetwork.LocalPlayer.UserId, Car.attachedTrailer.name);
        Assert.Equal("Trailer#u2", bobTrailer.name);
        Assert.Same(bobTrailer, bobCar.GetComponent<CarInfo>().attachedTrailer);
        Assert.Same(bobCar.GetComponent<Rigidbody>(), bobTrailer.GetComponent<ConfigurableJoint>().connectedBody);
        main.AttachDeatach(false);
        PlayerLoop.Frame();
        Assert.True(Car.attachedTrailer == null);
        Assert.Empty(Debug.errors);
    }

    /// <summary>
    /// Builds a CraftObject with metal as its resource and 10 needed. It has a hidden canvas
    /// holding the progress text, a render box, a shadow, and an inactive original that stands for
    /// the finished object.
    /// </summary>
    static CraftObject Craft(int id)
    {
        var go = new GameObject("Craft" + id);
        var craft = go.AddComponent<CraftObject>();
        craft.idObject = id;
        craft.typeComponent = T.metal;
        craft.neededCount = 10;
        craft.winCanvas = Child(go, "Canvas");
        Child(craft.winCanvas, "CanvasResource/Image/Image/Image/Text").AddComponent<Text>();
        craft.winCanvas.SetActive(false);
        craft.renderBox = go.AddComponent<MeshRenderer>();
        craft.shadowObj = Child(go, "Shadow");
        craft.originalObj = Child(go, "Original");
        craft.originalObj.SetActive(false);
        return craft;
    }

    static string Board(CraftObject craft) => TextOf(craft.winCanvas, "CanvasResource/Image/Image/Image/Text");

    [Fact]
    public void CraftingUsesOnlyWhatIsStillNeededAndTheMasterFinishesTheObject()
    {
        BuildOnline();
        Messages();
        Label("CraftWin/BG/Resource/Text");
        Ui("CraftWin/BG/Resource/Image").AddComponent<Image>();
        MainScript main = Set(Main.GetComponent<MainScript>(), "craftWin", Win("CraftWin").GetComponent<WindowPage>());
        Begin();
        CraftObject bridge = Craft(7), tower = Craft(8);
        // Entering shows the object's canvas, hides its render box and opens CraftWin with "0/10"
        // and the resource sprite.
        Enter(bridge.gameObject);
        Assert.True(bridge.winCanvas.activeSelf && !bridge.renderBox.enabled && Ui("CraftWin").activeSelf);
        Assert.Equal("0/10", Txt("CraftWin/BG/Resource/Text"));
        Assert.Equal("metal", Ui("CraftWin/BG/Resource/Image").GetComponent<Image>().sprite.name);

        // With no metal, GoCraft only shows a toast and sends no progress.
        main.GoCraft();
        Assert.Contains(Lang.mess["not_found_component"], World.Toasts());
        Assert.DoesNotContain(PhotonNetwork.SentRpcs, r => r.MethodName == "CraftProgress");

        DB.Inventory.Add(T.metal, 4);
        // All 4 metal are used: progress becomes 4, both boards read "4/10" and the inventory
        // drops to 0. CraftProgress goes to OthersBuffered, so players joining later also receive
        // it, and Args[1] carries the progress.
        main.GoCraft();
        Assert.Equal(4, bridge.progress);
        Assert.Equal("4/10", Board(bridge));
        Assert.Equal("4/10", Txt("CraftWin/BG/Resource/Text"));
        Assert.Equal(0, DB.Inventory.Count(T.metal));
        Assert.Contains(PhotonNetwork.SentRpcs, r => r.MethodName == "CraftProgress" && r.Target == RpcTarget.OthersBuffered && (int)r.Args[1] == 4);

        DB.Inventory.Add(T.metal, 15);
        // Only the 6 still needed are taken from 15, which leaves 9. At 10/10 the original
        // appears, the shadow, canvas and window close, and entering again no longer opens the
        // window.
        main.GoCraft();
        Assert.Equal(9, DB.Inventory.Count(T.metal));
        Assert.Equal(10, bridge.progress);
        Assert.True(bridge.originalObj.activeSelf);
        Assert.False(bridge.shadowObj.activeSelf || bridge.winCanvas.activeSelf || Ui("CraftWin").activeSelf);
        Enter(bridge.gameObject);
        Assert.False(Ui("CraftWin").activeSelf);

        // Entering and then leaving restores the tower's hidden canvas and visible render box.
        Enter(tower.gameObject);
        Enter(tower.gameObject, "OnTriggerExit");
        Assert.True(!tower.winCanvas.activeSelf && tower.renderBox.enabled && !Ui("CraftWin").activeSelf);
        var bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        // The received RPC carries id 8 and progress 3, so only the object with idObject 8 (the
        // tower) updates, and the bridge stays at 10.
        PhotonNetwork.ReceiveRpc(bob, DataSend.photonView, "CraftProgress", 8, 3);
        Assert.Equal(3, tower.progress);
        Assert.Equal("3/10", Board(tower));
        Assert.Equal(10, bridge.progress);
        Assert.Empty(PhotonNetwork.RpcErrors);
    }

    /// <summary>
    /// Sends one trigger stay per frame, each frame 0.35 s long.
    /// </summary>
    static void Stay(GameObject mine, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Enter(mine, "OnTriggerStay");
            PlayerLoop.Frame(0.35f);
        }
    }

    [Fact]
    public void MiningWhileStayingAwardsIntoTheInventoryAndRefreshesItsOpenWindow()
    {
        Build();
        Messages();
        GameObject row = Child(Prefabs, "Row");
        Child(row, "Icon").AddComponent<Image>();
        Child(row, "Count").AddComponent<Text>();
        Transform content = Ui("Inventory/Content").transform;
        Inventory inventory = Set(Main.AddComponent<Inventory>(), "inventoryWin", Win("Inventory").GetComponent<WindowPage>(), "content", content, "prefabItem", row);
        Main.GetComponent<MainScript>().firstMiningWin = Win("FirstMining").GetComponent<WindowPage>();
        Begin();
        // Lists each row under content as "sprite count", in child order.
        string[] Rows() => content.Cast<Transform>().Select(r => r.Find("Icon").GetComponent<Image>().sprite.name + " " + TextOf(r.gameObject, "Count")).ToArray();

        var mine = new GameObject("Mine");
        Image bar = Child(mine, "Canvas/Bar").AddComponent<Image>();
        AudioSource audio = Child(mine, "Audio").AddComponent<AudioSource>();
        // 44100 samples at 44100 Hz make a one-second mono clip, which loops while drilling.
        audio.clip = AudioClip.Create("drill", 44100, 1, 44100, false);
        audio.loop = true;
        Set(mine.AddComponent<Mining>(), "countAward", 2, "typeComponent", T.wood, "winCanvas", Child(mine, "Canvas"), "renderBox", mine.AddComponent<MeshRenderer>(),
            "imageProgress", bar, "audioSource", audio);
        // 3 metal make the open window show one row before mining starts.
        DB.Inventory.Add(T.metal, 3);
        inventory.Open();
        Assert.True(inventory.isOpen);
        Assert.Equal(new[] { "metal 3" }, Rows());

        Enter(mine);
        Stay(mine, 49);
        // 49 stays give a bar of 0.98, that is 49 of 50, with the sound playing and no wood yet.
        Assert.Equal(0.98f, bar.fillAmount, 3);
        Assert.True(audio.isPlaying && DB.Inventory.Count(T.wood) == 0);
        // Leaving hides the canvas and the audio object and shows the render box again.
        Enter(mine, "OnTriggerExit");
        Assert.True(!mine.transform.Find("Canvas").gameObject.activeSelf && !audio.gameObject.activeSelf && mine.GetComponent<MeshRenderer>().enabled);

        Enter(mine);
        // After 50 more stays, countAward (2) wood reaches the inventory, the open window is
        // rebuilt with wood listed before metal, and the first-mining window opens.
        Stay(mine, 50);
        Assert.True(Ui("FirstMining").activeSelf);
        Assert.Equal(new[] { "wood 2", "metal 3" }, Rows());
        Ui("FirstMining").GetComponent<WindowPage>().DisableWin();
        // The next award raises wood to 4 without opening the first-mining window again.
        Stay(mine, 50);
        Assert.Equal(new[] { "wood 4", "metal 3" }, Rows());
        Assert.False(Ui("FirstMining").activeSelf);
        Assert.Empty(Debug.errors);
    }

    static Airdrop AirdropScene(bool master)
    {
        BuildOnline();
        Messages();
        GameSparksServer.PlayerExists = GameSparksServer.Authenticated = true;
        GameObject box = Child(Prefabs, "AirBox");
        box.AddComponent<PhotonView>();
        box.AddComponent<Rigidbody>();
        box.AddComponent<AirBox>();
        Child(box, "Parachute");
        // Registering the box as a resource lets PhotonNetwork.Instantiate("AirBox") spawn a
        // second box later.
        Resources.Register("AirBox", box);
        Airdrop airdrop = Set(Main.AddComponent<Airdrop>(), "aircraft", Child(Prefabs, "Aircraft"), "dropBox", box);
        GameObject block = Child(Prefabs, "Block");
        Child(block, "Image").AddComponent<Image>();
        Child(block, "Text").AddComponent<Text>();
        Main.GetComponent<MainScript>().prefabBlockComponent = block;
        Ui("GetAward/BG/ScrollView/Viewport/Content");
        Win("GetAward");
        // The flight path is a point at (0,100,0) with an End child at (1000,100,0).
        GameObject point = Child(new GameObject("AirCraftPoints"), "P");
        point.transform.position = new Vector3(0, 100, 0);
        Child(point, "End").transform.position = new Vector3(1000, 100, 0);
        // A non-master joins a room hosted by "Host", so another player is master.
        if (!master)
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.IsMessageQueueRunning = true;
            PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.AddServerRoom("Hosted", null, "Host");
            PhotonNetwork.JoinRoom("Hosted");
            PhotonNetwork.IsMessageQueueRunning = false;
        }
        Begin();
        return airdrop;
    }

    static int Sent(string method) => PhotonNetwork.SentRpcs.Count(r => r.MethodName == method);

    [Fact]
    public void MasterSendsTheAircraftWhichDropsABoxThatIsPickedUpOnce()
    {
        Airdrop airdrop = AirdropScene(true);
        // The loop runs 1 s steps, up to 400 of them; Time.time above 300 shows the aircraft did
        // not start before 300 s.
        Assert.True(PlayerLoop.RunUntil(() => airdrop.currAircraft != null, 400, 1f));
        Assert.True(Time.time > 300);
        Assert.Contains(Lang.mess["airdrop_started"], World.Toasts());
        GameObject plane = airdrop.currAircraft;
        // The box drops within 130 s while the plane still exists, and one frame later it falls
        // with a y velocity of -0.4.
        Assert.True(PlayerLoop.RunUntil(() => airdrop.currDropBox != null, 130, 1f));
        Assert.True(plane != null);
        GameObject box = airdrop.currDropBox;
        PlayerLoop.Frame();
        Assert.Equal(-0.4f, box.GetComponent<Rigidbody>().velocity.y);
        Assert.True(PlayerLoop.RunUntil(() => plane == null, 200, 1f));

        // Landing on Terrain turns the Parachute child off.
        box.SendMessage("OnCollisionEnter", new Collision(new GameObject("Ground") { tag = "Terrain" }));
        Assert.False(box.transform.Find("Parachute").gameObject.activeSelf);
        // Two hits from the car give one award, with one line per item: wood from 1 to 9 and
        // silver from 500 to 999, both inclusive. One DestroyAirBox is sent to All, and the box is
        // gone a frame later.
        box.SendMessage("OnCollisionEnter", new Collision(MainScript.car));
        box.SendMessage("OnCollisionEnter", new Collision(MainScript.car));
        PlayerLoop.Frame();
        Assert.True(Ui("GetAward").activeSelf);
        string[] lines = Ui("GetAward/BG/ScrollView/Viewport/Content").transform.Cast<Transform>().Select(b => TextOf(b.gameObject, "Text")).ToArray();
        int silver = MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver);
        Assert.Equal(new[] { "+" + DB.Inventory.Count(T.wood), "+" + silver }, lines);
        Assert.InRange(DB.Inventory.Count(T.wood), 1, 9);
        Assert.InRange(silver, 500, 999);
        Assert.Equal(RpcTarget.All, PhotonNetwork.SentRpcs.Single(r => r.MethodName == "DestroyAirBox").Target);
        PlayerLoop.Frame();
        Assert.True(box == null);

        // On a second box, a "PlayerMP" hit picks nothing up, and the local car's hit sends no
        // further DestroyAirBox, so the count stays at one.
        GameObject other = PhotonNetwork.Instantiate("AirBox", Vector3.zero, Quaternion.identity);
        PlayerLoop.Frame();
        other.SendMessage("OnCollisionEnter", new Collision(new GameObject("Bob") { tag = "PlayerMP" }));
        other.SendMessage("OnCollisionEnter", new Collision(MainScript.car));
        Assert.Equal(1, Sent("DestroyAirBox"));

        var bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        // Bob's DestroyAirBox, carrying his actor number, shows "airdrop_pickuped" followed by ":
        // Bob".
        PhotonNetwork.ReceiveRpc(bob, DataSend.photonView, "DestroyAirBox", bob.ActorNumber);
        Assert.Contains(Lang.mess["airdrop_pickuped"] + ": Bob", World.Toasts());
        Assert.Empty(PhotonNetwork.RpcErrors);
    }

    [Fact]
    public void OnlyTheMasterSendsTheAircraftAndDropsTheBox()
    {
        Airdrop airdrop = AirdropScene(false);
        // After 301 s, a non-master has sent no SendStartAirDrop.
        PlayerLoop.RunSeconds(301, 1f);
        Assert.Equal(0, Sent("SendStartAirDrop"));
        var host = PhotonNetwork.CurrentRoom.Players.Values.First(p => p.IsMasterClient);
        // The master's RPC carries the start and end points, and receiving it creates the aircraft
        // at once.
        PhotonNetwork.ReceiveRpc(host, DataSend.photonView, "SendStartAirDrop", new Vector3(0, 100, 0), new Vector3(600, 100, 0));
        Assert.True(airdrop.currAircraft != null);
        // 101 s later the aircraft is gone and no box exists, so this client dropped nothing.
        PlayerLoop.RunSeconds(101, 1f);
        Assert.True(airdrop.currAircraft == null && airdrop.currDropBox == null);
    }
}
