/*
 * Covers the cargo missions run by Mission: the offer window shown on entering a MissionInfo
 * trigger, taking the mission, its timer, and the awards paid on completion, plus trailer cargo,
 * the online cargo RPC and the checkpoint, item and base-gate triggers. Scene builds one shared
 * setup in the fields, so every mission test calls it first and then edits farm in place, which
 * Mission reads again on the next trigger entry. A test car with mass 1000, weight factor 2 and a
 * farmBox slot gives the numbers the assertions trace, and the helpers read UI text and cargo
 * visibility by path.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MapScene;
using Cargo = CargoInfo.CargoName;
using T = PrefabManager.TypeComponent;

// missions, checkpoints, base gates and items
public class MissionTests
{
    /// <summary>
    /// Set by Scene; farm is the same Params object the offer's MissionInfo holds, so changes to it
    /// between steps reach the next Get and Complete.
    /// </summary>
    Mission mission;
    MissionInfo.Params farm;
    GameObject offer;

    // The map with the mission windows and the offer "Farm": farmBox, 90 s, car +100 and 3 metal, trailer +50 and 2 metal.
    void Scene(bool online = false, bool trailer = false)
    {
        if (online)
        {
            BuildOnline();
        }
        else
        {
            Build();
        }
        Messages();
        // Marks the player as signed in with 1000 silver so completion can pay the award; tests
        // read the balance back through Silver.
        GameSparksServer.PlayerExists = GameSparksServer.Authenticated = true;
        GameSparksServer.Silver = 1000;
        // Changing the car prefab before Begin means the spawned car carries these values; weight
        // factor 2 and cargo weight 400 later give the mass 1000 + 400 × 2 = 1800.
        CarInfo info = CarPrefab.GetComponent<CarInfo>();
        info.weight_factor = 2;
        info.cargoType = MissionInfo.CargoType.normal;
        CarPrefab.GetComponent<Rigidbody>().mass = 1000;
        // The car only has a slot for farmBox, so offers for other cargo names are refused unless
        // a trailer carries them.
        Cargos(CarPrefab, Cargo.farmBox);
        if (trailer)
        {
            // The trailer slots include oilBarrel, which the car lacks; the trailer test uses that
            // to earn a trailer-only award.
            Trailers(Cargo.farmBox, Cargo.oilBarrel);
        }
        Label("MissionWin/BG/cargoName");
        Label("MissionWin/BG/Desc");
        Ui("MissionWin/BG/GetMission");
        Ui("MissionWin/BG/NotMission");
        // Creates the Text objects the offer and done windows write into, one row per award kind.
        Rows("MissionWin/BG/ScrollView/Viewport/Content", "metal", "monet", "exp");
        Rows("MissionWin/BG/ScrollViewTrailer/Viewport/Content", "metal", "monet", "seeds");
        Rows("MissionDone/BG/ScrollView/Viewport/Content", "metal", "monet", "seeds");
        // Mission is wired with its windows, timer label and an empty trigger list; the first test
        // expects the offer to have added itself to MissionsTrigger by the time Begin returns.
        mission = Set(Main.GetComponent<Mission>(), "winMission", Win("MissionWin").transform, "winCompleteMission", Win("MissionDone").transform,
            "timerMissionText", Label("Timer/Text"), "MissionsTrigger", new List<GameObject>());
        Win("Timer");

        offer = new GameObject("Farm");
        offer.transform.position = new Vector3(50, 0, 50);
        farm = new MissionInfo.Params
        {
            cargoName = Cargo.farmBox, award = 100, awardTrailer = 50, awardExp = 30, weight = 400, timer = 90,
            awardComponents = new[] { Item(T.metal, 3) }, awardTrailerComponents = new[] { Item(T.metal, 2) },
            completeTrigger = new GameObject("FarmDone"), otherCheckpoints = new GameObject[0],
            itemDeleted = new PrefabManager.Types[0], popUp = PopUp("mission8_check0")
        };
        Set(offer.AddComponent<MissionInfo>(), "prms", farm);
        // The completion trigger starts hidden; taking the mission shows it, and finishing or
        // losing the mission hides it again.
        farm.completeTrigger.SetActive(false);
        Begin();
    }

    static void Rows(string content, params string[] names)
    {
        foreach (string name in names)
        {
            Label(content + "/" + name + "/Text");
        }
    }

    static PrefabManager.Types Item(T type, int count, int max = 0) => new PrefabManager.Types { typeComponent = type, count = count, maxCount = max };

    static GameMessage.PopUp PopUp(string text) => new GameMessage.PopUp { title = "", text = text };

    /// <summary>
    /// Reads the Text under each named row, in the order given.
    /// </summary>
    static string[] Texts(string content, params string[] names) => names.Select(n => Txt(content + "/" + n + "/Text")).ToArray();

    internal static string Txt(string path) => Ui(path).GetComponent<Text>().text;

    static bool Shown(string path) => Ui(path).activeSelf;

    /// <summary>
    /// Delivers the trigger message straight to the component with the car's collider, standing in
    /// for a physics contact.
    /// </summary>
    internal static void Enter(GameObject trigger, string message = "OnTriggerEnter") => trigger.SendMessage(message, MainScript.car.GetComponent<Collider>());

    /// <summary>
    /// Cargo visibility is the active state of the child named after the cargo under Body/Cargos.
    /// </summary>
    static bool Loaded(GameObject owner, Cargo cargo) => owner.transform.Find("Body/Cargos/" + cargo).gameObject.activeSelf;

    const string Done = "MissionDone/BG/ScrollView/Viewport/Content", GetBtn = "MissionWin/BG/GetMission";

    static int Silver => MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver);

    [Fact]
    public void OfferedMissionIsTakenAndCompletedByTheCar()
    {
        Scene();
        Assert.Contains(offer, mission.MissionsTrigger);
        Enter(offer);
        Assert.True(Shown("MissionWin"));
        Assert.Equal(Lang.mess["farmBox"], Txt("MissionWin/BG/cargoName"));
        string desc = Txt("MissionWin/BG/Desc");
        // 90 s is written as 1 minute 30 seconds, the 400 kg weight follows, and with no cargoType
        // set on farm the text ends on the light-cargo message.
        Assert.StartsWith(Lang.mess["time_title"] + ": 1 " + Lang.mess["min"].ToLower() + " 30 ", desc);
        Assert.Contains(": 400" + Lang.mess["kg"].ToLower(), desc);
        Assert.EndsWith(Lang.mess["cargo_light"], desc);
        // The car award 100 shows as +200 next to 3 metal and 30 exp, while the trailer column
        // shows its own 2 metal and 50 without a plus sign.
        Assert.Equal(new[] { "+3", "+200", "+30" }, Texts("MissionWin/BG/ScrollView/Viewport/Content", "metal", "monet", "exp"));
        Assert.Equal(new[] { "2", "50" }, Texts("MissionWin/BG/ScrollViewTrailer/Viewport/Content", "metal", "monet"));
        Assert.True(Shown(GetBtn));
        Assert.False(Shown("MissionWin/BG/NotMission"));

        mission.Get();
        // Taking the mission shows the offer's popUp once.
        Assert.Equal(new[] { Lang.mess["mission8_check0"] }, PopUps());
        Assert.True(mission.isMission && farm.completeTrigger.activeSelf && Loaded(MainScript.car, Cargo.farmBox) && Shown("Timer"));
        Assert.False(Shown("MissionWin") || offer.activeSelf);
        // The 1000 kg car plus the 400 kg cargo times weight factor 2.
        Assert.Equal(1800, MainScript.car.GetComponent<Rigidbody>().mass);
        PlayerLoop.RunSeconds(1);
        // One second off the 90-second timer.
        Assert.Equal("01:29", Txt("Timer/Text"));
        // itemDeleted is read at completion, so setting it after Get still takes one of the two
        // seeds.
        farm.itemDeleted = new[] { Item(T.seeds, 1) };
        DB.Inventory.Add(T.seeds, 2);

        mission.Complete();
        PlayerLoop.Frame();
        Assert.False(mission.isMission || Loaded(MainScript.car, Cargo.farmBox) || farm.completeTrigger.activeSelf || Shown("Timer"));
        Assert.True(offer.activeSelf && Shown("MissionDone"));
        Assert.Equal(1000, MainScript.car.GetComponent<Rigidbody>().mass);
        Assert.Equal(new[] { "+3", "+200" }, Texts(Done, "metal", "monet"));
        Assert.Equal(3, DB.Inventory.Count(T.metal));
        Assert.Equal(1, DB.Inventory.Count(T.seeds));
        // 1000 silver plus the shown 200; the 30 exp is stored under the player prefs.
        Assert.Equal(1200, Silver);
        Assert.Equal(30, (int)PrefsJSON.GetInt("player", "exp"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void MissionIsRefusedForCargoTheCarCannotTakeAndDroppedWhenTimeRunsOut()
    {
        Scene();
        // oilBarrel has no slot on the car, so the offer window hides the take button.
        farm.cargoName = Cargo.oilBarrel;
        Enter(offer);
        Assert.False(Shown(GetBtn));
        // The quest cargo is offered even without a matching slot.
        farm.cargoName = Cargo.quest;
        Enter(offer);
        Assert.True(Shown(GetBtn));
        farm.cargoName = Cargo.farmBox;
        // A heavy cargo on the normal car shows the NotMission notice, and Get then starts
        // nothing.
        farm.cargoType = MissionInfo.CargoType.heavy;
        Enter(offer);
        Assert.True(Shown("MissionWin/BG/NotMission"));
        mission.Get();
        Assert.False(mission.isMission);
        Enter(offer, "OnTriggerExit");
        Assert.False(Shown("MissionWin"));

        farm.cargoType = MissionInfo.CargoType.light;
        // With a 2-second timer and one extra checkpoint, 2.5 s lets the time run out, which must
        // undo everything Get set up, including that checkpoint.
        farm.timer = 2;
        farm.otherCheckpoints = new[] { new GameObject("Step") };
        Enter(offer);
        mission.Get();
        PlayerLoop.RunSeconds(2.5f);
        Assert.False(mission.isMission || farm.otherCheckpoints[0].activeSelf || Loaded(MainScript.car, Cargo.farmBox) || farm.completeTrigger.activeSelf || Shown("Timer"));
        Assert.True(offer.activeSelf);
        Assert.Equal(1000, MainScript.car.GetComponent<Rigidbody>().mass);

        // Offline completion shows the no-award toast; silver reads 0 while the 3 metal are still
        // added.
        GameSparksServer.Online = false;
        Enter(offer);
        mission.Get();
        mission.Complete();
        PlayerLoop.Frame();
        Assert.Contains(Lang.mess["none_internet_dont_award"], World.Toasts());
        Assert.Equal(0, Silver);
        Assert.Equal(3, DB.Inventory.Count(T.metal));
    }

    [Fact]
    public void TrailerCargoEarnsTheTrailerAwardAloneOrWithTheCarAndRespawnReattachesIt()
    {
        Scene(trailer: true);
        farm.awardTrailerComponents = new[] { Item(T.metal, 2), Item(T.seeds, 1) };
        MainScript main = Main.GetComponent<MainScript>();
        // Opens the trailer prompt and attaches; the trailer is on the car after the next frame.
        main.showTrailerPopUp(true, new TrailerTrigger.Info());
        main.AttachDeatach(true);
        PlayerLoop.Frame();
        GameObject trailer = MainScript.car.GetComponent<CarInfo>().attachedTrailer;

        Enter(offer);
        mission.Get();
        // farmBox fits both car and trailer, and the trailer takes it, so both the car award and
        // the trailer award are paid.
        Assert.True(trailer.GetComponent<Trailer>().isCargo && Loaded(trailer, Cargo.farmBox) && !Loaded(trailer, Cargo.oilBarrel));
        mission.Complete();
        PlayerLoop.Frame();
        Assert.False(Loaded(trailer, Cargo.farmBox));
        // 3 + 2 metal, 200 + 50 money and the trailer's 1 seeds; silver goes from 1000 to 1250.
        Assert.Equal(new[] { "+5", "+250", "+1" }, Texts(Done, "metal", "monet", "seeds"));
        Assert.Equal(5, DB.Inventory.Count(T.metal));
        Assert.Equal(1250, Silver);

        // fishBox fits the car only, so the trailer stays empty and only the car award is paid,
        // taking metal from 5 to 8.
        Cargos(MainScript.car, Cargo.fishBox);
        farm.cargoName = Cargo.fishBox;
        Enter(offer);
        mission.Get();
        Assert.False(trailer.GetComponent<Trailer>().isCargo);
        mission.Complete();
        PlayerLoop.Frame();
        Assert.Equal(new[] { "+3", "+200" }, Texts(Done, "metal", "monet"));

        // With the trailer made heavy, the heavy oilBarrel goes on the trailer alone and pays only
        // the trailer award, metal 8 + 2 = 10.
        farm.cargoName = Cargo.oilBarrel;
        farm.cargoType = MissionInfo.CargoType.heavy;
        trailer.GetComponent<Trailer>().cargoType = MissionInfo.CargoType.heavy;
        Enter(offer);
        Assert.True(Shown(GetBtn));
        mission.Get();
        mission.Complete();
        PlayerLoop.Frame();
        Assert.Equal(new[] { "+2", "+50", "+1" }, Texts(Done, "metal", "monet", "seeds"));
        Assert.Equal(10, DB.Inventory.Count(T.metal));

        Enter(offer);
        mission.Get();
        // Detaching during a mission cancels it, and the trailer object is destroyed by the next
        // frame.
        main.AttachDeatach(false);
        Assert.False(mission.isMission);
        PlayerLoop.Frame();
        Assert.True(trailer == null);

        main.AttachDeatach(true);
        PlayerLoop.Frame();
        farm.cargoName = Cargo.farmBox;
        farm.cargoType = MissionInfo.CargoType.light;
        Enter(offer);
        mission.Get();
        MainScript.car.transform.position = new Vector3(500, 0, 0);
        // Respawn puts the car back at the offer and drops the mission; the trailer is gone after
        // one frame and attached again about a second later.
        mission.Respawn();
        Assert.Equal(offer.transform.position, MainScript.car.transform.position);
        Assert.False(mission.isMission);
        PlayerLoop.Frame();
        Assert.True(MainScript.car.GetComponent<CarInfo>().attachedTrailer == null);
        PlayerLoop.RunSeconds(1.1f);
        Assert.True(MainScript.car.GetComponent<CarInfo>().attachedTrailer != null);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void OnlineCargoIsShownToEveryoneAndTheAwardAddsToTheScore()
    {
        Scene(online: true);
        var bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        GameObject bobCar = PhotonNetwork.InstantiateAsRemote(bob, "Car1", Vector3.zero, Quaternion.identity);
        Enter(offer);
        mission.Get();
        // Taking the cargo sends the local actor 1, the cargo id and true to all players.
        SentRpc sent = PhotonNetwork.SentRpcs.Last(r => r.MethodName == "SendCargo");
        Assert.Equal(RpcTarget.All, sent.Target);
        Assert.Equal(new object[] { 1, (int)Cargo.farmBox, true }, sent.Args);
        // Playing back Bob's own call shows the cargo on his car.
        PhotonNetwork.ReceiveRpc(bob, DataSend.photonView, "SendCargo", bob.ActorNumber, (int)Cargo.farmBox, true);
        Assert.True(Loaded(bobCar, Cargo.farmBox));

        mission.Complete();
        PlayerLoop.Frame();
        // The online award adds the shown 200 to the player's score, and the unload call goes to
        // the other players only.
        Assert.Equal(200, PhotonNetwork.LocalPlayer.GetScore());
        sent = PhotonNetwork.SentRpcs.Last(r => r.MethodName == "SendCargo");
        Assert.Equal(RpcTarget.Others, sent.Target);
        Assert.Equal(new object[] { 1, (int)Cargo.farmBox, false }, sent.Args);
        Assert.Empty(PhotonNetwork.RpcErrors);
    }

    [Fact]
    public void CheckpointsGatesAndItemsFollowTheInventory()
    {
        Build();
        Messages();
        Collider player = new GameObject("Driver") { tag = "Player" }.AddComponent<BoxCollider>();
        // Shadows the static Enter with a bare collider tagged Player, so these triggers are
        // tested without a car.
        void Enter(Component trigger) => trigger.SendMessage("OnTriggerEnter", player);

        // maxCount 1 caps the note, so the second pickup adds nothing.
        GetItem giver = Set(new GameObject("NoteGiver").AddComponent<GetItem>(), "getItems", new[] { Item(T.note, 1, 1) });
        Enter(giver);
        Enter(giver);
        Assert.Equal(1, DB.Inventory.Count(T.note));

        GameObject next = new GameObject("Next"), last = new GameObject("Last");
        next.SetActive(false);
        // One entry enables next, disables last, hides the checkpoint itself, adds 2 seeds,
        // removes the note and shows the popup.
        var check = Set(new GameObject("Check").AddComponent<MissionCheckpoint>(), "checkpointsEnabled", new[] { next }, "checkpointsDisabled", new[] { last },
            "itemAdded", new[] { Item(T.seeds, 2) }, "itemDeleted", new[] { Item(T.note, 1) }, "popUpMessage", PopUp("mission8_check1"));
        Enter(check);
        Assert.Equal(new[] { Lang.mess["mission8_check1"] }, PopUps());
        Assert.True(next.activeSelf && !last.activeSelf && !check.gameObject.activeSelf);
        Assert.Equal(2, DB.Inventory.Count(T.seeds));
        Assert.Equal(0, DB.Inventory.Count(T.note));

        int exits = 0, entries = 0;
        var exit = new GameObject("Exit").AddComponent<ExitPoint>();
        exit.onEnter = new ExitPoint.MyEvent();
        exit.onEnter.AddListener(() => exits++);
        // Without a note the exit only shows the needed-note popup and does not invoke onEnter.
        Enter(exit);
        Assert.Contains(Lang.mess["needed_note_exitbase"], PopUps());
        Assert.Empty(Debug.errors);
        DB.Inventory.Add(T.note);
        Enter(exit);
        Assert.Equal(1, exits);

        GameObject gate = new GameObject("Gate"), exitTrigger = new GameObject("ExitTrigger"), door = Child(gate, "Door");
        BoxCollider gateCollider = gate.AddComponent<BoxCollider>();
        var enter = Set(gate.AddComponent<EnterPoint>(), "neededComponents", new[] { Item(T.armyconvert, 1) }, "exitTrigger", exitTrigger,
            "popUp", PopUp("enter_miltarybase"), "onEnter", new EnterPoint.MyEvent());
        enter.onEnter.AddListener(() => entries++);
        PlayerLoop.Frame();
        Enter(enter);
        Assert.Contains(Lang.mess["enter_miltarybase"], PopUps());
        DB.Inventory.Add(T.armyconvert);
        // Holding the pass is not enough at once: entry is still refused until 11 seconds have
        // run.
        Enter(enter);
        Assert.Equal(0, entries);
        PlayerLoop.RunSeconds(11, 1f);
        Enter(enter);
        Assert.Equal(1, entries);
        // Entering uses up the pass, shows the door toast and turns off the gate collider, door
        // and exit trigger; 31 seconds later all three are back.
        Assert.Equal(0, DB.Inventory.Count(T.armyconvert));
        Assert.Contains(Lang.mess["enter_door"], World.Toasts());
        Assert.False(gateCollider.enabled || door.activeSelf || exitTrigger.activeSelf);
        PlayerLoop.RunSeconds(31, 1f);
        Assert.True(gateCollider.enabled && door.activeSelf && exitTrigger.activeSelf);
    }
}
