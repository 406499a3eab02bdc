/*
 * Exercises the online paths of the map scene against the Photon test double: how local and remote
 * cars are named, tagged and dressed from the tuning sent in ChangeParamPlayer, custom skin
 * textures, chat, the player and voice lists, roadside help and the horn. Most RPCs travel through
 * the PhotonView on MAINMP; a test reads what the local player sent from SentRpcs and plays a
 * remote call back with ReceiveRpc, naming the sending player and the target actor. Session gives
 * the common start: the local player as actor 1, whom the tests expect to be named Driver in room
 * Forest, and Bob as actor 2 with a car dressed from the local tuning.
 */
using System.IO;
using System.Linq;
using PELLANOR.VehiclePhysics;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using Photon.Voice.PUN;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// online (network cars, DataSend.Init); chat, player list, voice list; helping players, horn
public class NetworkTests
{
    static PhotonView Mp => GameObject.Find("MAINMP").GetComponent<PhotonView>();

    /// <summary>
    /// Returns the latest call to the method; Last throws when none was sent.
    /// </summary>
    static SentRpc Sent(string method) => PhotonNetwork.SentRpcs.Last(r => r.MethodName == method);

    static string Text(GameObject go, string child) => go.transform.Find(child).GetComponent<Text>().text;

    /// <summary>The online session started (the local player is actor 1), then Bob joins (actor 2) with his car and its tuning.</summary>
    static MainScript Session(out Player bob, out GameObject bobCar, Hashtable bobProps = null)
    {
        MainScript ms = MapScene.BuildOnline();
        MapScene.Begin();
        bob = PhotonNetwork.AddRemotePlayer("Bob", "u2", bobProps);
        bobCar = PhotonNetwork.InstantiateAsRemote(bob, "Car1", new Vector3(50, 0, 0), Quaternion.identity);
        // Plays the local player's own tuning payload back as Bob's, so his car ends up dressed
        // like the local one.
        PhotonNetwork.ReceiveRpc(bob, Mp, "ChangeParamPlayer", 2, Sent("ChangeParamPlayer").Args[1]);
        PlayerLoop.Frame();
        return ms;
    }

    /// <summary>
    /// Turns off the named children under Body/Devices, so a test can see which ones the received
    /// tuning turns back on.
    /// </summary>
    static void Devices(GameObject car, params string[] names)
    {
        foreach (string n in names)
        {
            MapScene.Child(car, "Body/Devices/" + n).SetActive(false);
        }
    }

    [Fact]
    public void NetworkCarsAreNamedTaggedAndShowOwnersTuning()
    {
        MapScene.BuildOnline();
        Devices(MapScene.CarPrefab, "Snorkel", "SnorkelOn", "SnorkelOff", "Fuel", "RepairKit", "Tuns/tun1");
        PrefabManager pm = SingletonBehaviour<PrefabManager>.instance;
        // Horn tuning 1 and skin 1 pick these second entries, which the remote car is checked
        // against.
        pm.AudioHorns = new[] { pm.AudioHorns[0], AudioClip.Create("horn1", 100, 1, 44100, false) };
        pm.defaultSkins = new Texture[] { null, new Texture2D(8, 8) };
        foreach (string t in new[] { "lift", "body", "snorkel", "fuel", "tools", "horn", "skin" })
        {
            // Lift gets 2, which gives the 0.04 body height; every other part is set to 1.
            DB.Tuning.Set(t, t == "lift" ? 2 : 1);
        }
        Player bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        Transform chat = MapScene.Ui("ChatPage/Win/Scroll/Viewport/Content").transform;
        // A message received before Begin does not reach the chat list until Begin runs.
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendChatMessage", "Bob", 0, "hello");
        Assert.Equal(0, chat.childCount);
        GameObject car = MapScene.Begin();
        Assert.Equal("hello", Text(chat.GetChild(0).gameObject, "Text"));

        // Cars are named after the owning actor number, and only the local car is tagged Player.
        Assert.Equal("Player#1", car.name);
        Assert.Equal("Player", car.tag);
        Assert.True(car.GetComponent<CarInfo>().isMine);
        Assert.Same(PhotonNetwork.LocalPlayer, car.GetComponent<PhotonView>().Owner);
        Assert.True(PhotonNetwork.IsMessageQueueRunning);
        SentRpc param = Sent("ChangeParamPlayer");
        // The local tuning goes out buffered to everyone, carrying the local actor number 1 and
        // the encoded tuning as second argument.
        Assert.Equal(RpcTarget.AllBuffered, param.Target);
        Assert.Equal(1, param.Args[0]);
        Assert.Empty(PhotonNetwork.RpcErrors);

        GameObject other = PhotonNetwork.InstantiateAsRemote(bob, "Car1", Vector3.zero, Quaternion.identity);
        Assert.Equal("Player#2", other.name);
        Assert.Equal("PlayerMP", other.tag);
        Assert.False(other.GetComponent<CarInfo>().isMine);
        // A remote car stays undressed until its owner's ChangeParamPlayer arrives.
        Assert.Equal(0f, other.transform.Find("Body").localPosition.y);

        PhotonNetwork.ReceiveRpc(bob, Mp, "ChangeParamPlayer", 2, param.Args[1]);
        Assert.Equal(0.04f, other.transform.Find("Body").localPosition.y, 3);
        foreach (string d in new[] { "Snorkel", "SnorkelOn", "Fuel", "RepairKit", "Tuns/tun1" })
        {
            Assert.True(other.transform.Find("Body/Devices/" + d).gameObject.activeSelf, d);
        }
        // The snorkel tuning turns on Snorkel and SnorkelOn but keeps SnorkelOff hidden.
        Assert.False(other.transform.Find("Body/Devices/SnorkelOff").gameObject.activeSelf);
        Assert.Equal("horn1", other.transform.Find("Audio/Horn").GetComponent<AudioSource>().clip.name);
        Assert.Same(pm.defaultSkins[1], other.GetComponent<CarInfo>().meshRenderer[0].material.GetTexture("_ColorMap"));
        Assert.Equal(1, other.transform.Find("Wheel/W0").childCount);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void LateJoinerSeesTheTuningOfCarsInTheRoomAndStockCarsKeepTheirPaint()
    {
        MapScene.BuildOnline();
        Devices(MapScene.CarPrefab, "Snorkel", "SnorkelOn", "SnorkelOff", "RepairKit");
        // Gives each car prefab its own paint texture named after the prefab, to tell a kept stock
        // paint from a replaced skin.
        foreach (CarInfo prefab in MapScene.Prefabs.GetComponentsInChildren<CarInfo>(true))
        {
            prefab.meshRenderer[0].sharedMaterial = new Material((Shader)null);
            prefab.meshRenderer[0].sharedMaterial.SetTexture("_ColorMap", new Texture2D(2, 2) { name = "paint_" + prefab.name });
        }
        SingletonBehaviour<PrefabManager>.instance.defaultSkins = new Texture[] { null, new Texture2D(8, 8) };
        PrefsJSON.Set("player", "carId", "0");
        PrefsJSON.Set("cars", "0", "buy", "true");
        // Reconnects with the queue running so the hosted room can be set up, then pauses the
        // queue before Begin; the first test shows Begin leaves it running, and the buffered calls
        // are expected to apply then.
        PhotonNetwork.Disconnect();
        PhotonNetwork.IsMessageQueueRunning = true;
        PhotonNetwork.ConnectUsingSettings();
        Room room = PhotonNetwork.AddServerRoom("Hosted", null, "Ann", "Bob");
        for (int actor = 1; actor <= 2; actor++)
        {
            var data = new JSONClass();
            foreach (string t in new[] { "snorkel", "tools", "skin" })
            {
                // Actor 1 (Ann) gets "1" for snorkel, tools and skin, actor 2 (Bob) gets "0".
                data["car"][t] = (2 - actor).ToString();
            }
            PhotonNetwork.AddRoomObject(room, room.Players[actor], "Car1", new Vector3(50 * actor, 0, 0), Quaternion.identity);
            PhotonNetwork.AddBufferedRpc(room, 2, "ChangeParamPlayer", actor, data.SaveToCompressedBase64());
        }
        PhotonNetwork.JoinRoom("Hosted");
        PhotonNetwork.IsMessageQueueRunning = false;
        MapScene.Begin();

        // Joining after two players makes the local player actor 3.
        Assert.Equal("Player#3", MainScript.car.name);
        GameObject ann = GameObject.Find("Player#1"), bob = GameObject.Find("Player#2");
        foreach (string d in new[] { "Snorkel", "RepairKit" })
        {
            Assert.True(ann.transform.Find("Body/Devices/" + d).gameObject.activeSelf && !bob.transform.Find("Body/Devices/" + d).gameObject.activeSelf, d);
        }
        Assert.Equal(1, ann.transform.Find("Wheel/W0").childCount);
        Assert.Same(SingletonBehaviour<PrefabManager>.instance.defaultSkins[1], ann.GetComponent<CarInfo>().meshRenderer[0].material.GetTexture("_ColorMap"));
        // Skin 0 leaves Bob's car with the prefab paint.
        Assert.Equal("paint_Car1", bob.GetComponent<CarInfo>().meshRenderer[0].material.GetTexture("_ColorMap").name);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void CustomSkinIsSentAsTextureAndMissingCarsAreSkipped()
    {
        MapScene.BuildOnline();
        string path = Path.Combine(Path.GetTempPath(), "i7_skin.png");
        File.WriteAllBytes(path, new Texture2D(16, 4).EncodeToPNG());
        // A skin id with a file path makes Begin send the file's bytes as a texture to the others,
        // buffered, with actor 1.
        DB.Tuning.Set("skin", 777);
        DB.Tuning.SetString("skin_path", path);
        MapScene.Begin();

        SentRpc texture = Sent("SendTexture");
        Assert.Equal(RpcTarget.OthersBuffered, texture.Target);
        Assert.Equal(File.ReadAllBytes(path), (byte[])texture.Args[0]);
        Assert.Equal(1, texture.Args[1]);

        Player bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        GameObject other = PhotonNetwork.InstantiateAsRemote(bob, "Car1", Vector3.zero, Quaternion.identity);
        Material body = other.GetComponent<CarInfo>().meshRenderer[0].material;
        PhotonNetwork.ReceiveRpc(bob, Mp, "ChangeParamPlayer", 2, Sent("ChangeParamPlayer").Args[1]);
        // The tuning alone does not paint Bob's car with a custom skin; only his SendTexture does,
        // and the width of 16 shows the PNG was loaded.
        Assert.Null(body.GetTexture("_ColorMap"));
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendTexture", texture.Args[0], 2);
        Assert.Equal(16, body.GetTexture("_ColorMap").width);

        // A texture for actor 7, who has no car, is passed over without logging errors.
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendTexture", texture.Args[0], 7);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ChatCutsMessagesWaitsBetweenSendsAndCountsUnread()
    {
        MainScript ms = Session(out Player bob, out _);
        ChatManager chat = MapScene.Main.GetComponent<ChatManager>();
        Transform content = MapScene.Ui("ChatPage/Win/Scroll/Viewport/Content").transform;
        Button send = MapScene.Ui("ChatPage/BtnSend").GetComponent<Button>();
        ms.OpenPage("chat");
        Assert.Equal(Lang.mess["room_name"] + ": 'Forest'", MapScene.Ui("ChatPage/RoomName").GetComponent<Text>().text);
        Assert.Equal(new[] { "Driver", "Bob" }, MapScene.Ui("ChatPage/Players").transform.Cast<Transform>().Select(t => Text(t.gameObject, "name")));

        InputField input = MapScene.Ui("ChatPage/Input").GetComponent<InputField>();
        // 80 characters are cut to 70 before sending and showing.
        input.text = new string('a', 80);
        chat.Send();
        Assert.Equal(new object[] { "Driver", 1, new string('a', 70) }, Sent("SendChatMessage").Args);
        Assert.Equal("Driver:", Text(content.GetChild(0).gameObject, "Name"));
        Assert.Equal(70, Text(content.GetChild(0).gameObject, "Text").Length);
        // After a send the button is locked and reads waiting; sends in that time are dropped, so
        // only one message goes out by 3.9 s and the button is back by 4.1 s.
        Assert.False(send.interactable);
        Assert.Equal(Lang.mess["waiting"] + "...", Text(send.gameObject, "Text"));
        input.text = "again";
        chat.Send();
        PlayerLoop.RunSeconds(3.9f);
        chat.Send();
        Assert.Equal(1, PhotonNetwork.SentRpcs.Count(r => r.MethodName == "SendChatMessage"));
        PlayerLoop.RunSeconds(0.2f);
        Assert.True(send.interactable);
        Assert.Equal(Lang.mess["send"], Text(send.gameObject, "Text"));
        // Send with an argument sends that text instead of the input field.
        chat.Send("SOS");
        Assert.Equal("SOS", Sent("SendChatMessage").Args[2]);

        Text unread = MapScene.Ui("MainUI/ChatNew").GetComponent<Text>();
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendChatMessage", "Bob", 0, "hi");
        // While the chat page is open, incoming messages add no unread count.
        Assert.Equal("", unread.text);
        chat.OpenChat(false);
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendChatMessage", "Bob", 0, "hi");
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendChatMessage", "Bob", 0, "there");
        // With the chat closed, each message adds one to the count, and reopening the chat page
        // clears it.
        Assert.Equal("+2", unread.text);
        Assert.Equal("there", Text(content.GetChild(content.childCount - 1).gameObject, "Text"));
        ms.OpenPage("chat");
        Assert.Equal("", unread.text);
    }

    [Fact]
    public void PlayerListShowsColourNameCarAndScore()
    {
        MainScript ms = Session(out Player bob, out GameObject bobCar, new Hashtable { { "car", "Truck" } });
        // The prefab row's image is off, so the enabled image on the first row marks the local
        // player's line.
        MapScene.Prefabs.transform.Find("PlayerLine").GetComponent<Image>().enabled = false;
        bob.SetScore(250);
        ms.OpenPage("minimap");

        Assert.Equal(Lang.mess["player_in_map"] + " - 'Forest'", MapScene.Ui("MapPage/Title").GetComponent<Text>().text);
        Transform list = MapScene.Ui("MapPage/Scroll/Viewport/Content").transform;
        GameObject mine = list.GetChild(0).gameObject, his = list.GetChild(1).gameObject;
        Assert.Equal(2, list.childCount);
        Assert.True(mine.GetComponent<Image>().enabled);
        Assert.False(his.GetComponent<Image>().enabled);
        // The car name comes from Bob's "car" property, and the money column is the player's
        // score.
        Assert.Equal(new[] { "Driver", "Car1", "0 " + Lang.mess["monet"] }, new[] { Text(mine, "name"), Text(mine, "car"), Text(mine, "money") });
        Assert.Equal(new[] { "Bob", "Truck", "250 " + Lang.mess["monet"] }, new[] { Text(his, "name"), Text(his, "car"), Text(his, "money") });
        Assert.Equal(Color.green, mine.transform.Find("color").GetComponent<Image>().color);
        // Bob's colour is used both in the list and on his car's minimap icon.
        Assert.Equal(Color.blue, his.transform.Find("color").GetComponent<Image>().color);
        Assert.Equal(Color.blue, bobCar.GetComponent<SimpleMiniMapSystem.MiniMapIcon>().miniMapIcon.GetComponent<SpriteRenderer>().color);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void VoiceListShowsRemotePlayerWhileSpeaking()
    {
        MapScene.BuildOnline();
        PrefsJSON.Set("settings", "volume_player", "true");
        MapScene.Begin();
        // The local car gets no CheckSpeaker, so only remote speakers can be listed.
        Assert.Null(MainScript.car.GetComponentInChildren<CheckSpeaker>());
        Player bob = PhotonNetwork.AddRemotePlayer("Bob", "u2");
        GameObject bobCar = PhotonNetwork.InstantiateAsRemote(bob, "Car1", Vector3.zero, Quaternion.identity);
        Transform voices = MapScene.Ui("MainUI/VoiceList").transform;
        PhotonVoiceView voice = bobCar.GetComponentInChildren<PhotonVoiceView>();
        PlayerLoop.Frame();
        Assert.True(voice.GetComponent<AudioSource>().enabled);
        Assert.Equal(0, voices.childCount);

        voice.IsSpeaking = true;
        // The list follows the speaking flag in the loop, not at once, so it is checked after
        // running it.
        PlayerLoop.Run(2);
        Assert.Equal(1, voices.childCount);
        Assert.Equal("Bob", Text(voices.GetChild(0).gameObject, "name"));
        voice.IsSpeaking = false;
        PlayerLoop.Run(2);
        Assert.Equal(0, voices.childCount);

        voice.IsSpeaking = true;
        PlayerLoop.Run(2);
        // Leaving the room removes the speaker row even while Bob is still speaking.
        PhotonNetwork.RemoveRemotePlayer(bob);
        PlayerLoop.Frame();
        Assert.Equal(0, voices.childCount);
    }

    [Fact]
    public void HelperSeesSupportColliderAndSendsRepairOrHalfFuel()
    {
        MainScript ms = Session(out Player bob, out GameObject bobCar);
        GameObject win = MapScene.Ui("SupportWin");
        Collider mine = MainScript.car.GetComponent<Collider>();

        // Bob asks for repair (type 0) as actor 2; the zone is placed at his car's position.
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendSupportCollider", true, 2, 0);
        GameObject zone = bobCar.GetComponent<NetworkCar>().supportCollider;
        Assert.Equal(new Vector3(50, 0, 0), zone.transform.position);
        // Only the local car's collider opens the help window; Bob's own car does not.
        zone.SendMessage("OnTriggerEnter", bobCar.GetComponent<Collider>());
        Assert.False(win.activeSelf);
        zone.SendMessage("OnTriggerEnter", mine);
        Assert.True(win.activeSelf);
        Assert.Equal(Lang.mess["repair_support"], Text(win, "BG/Text"));
        ms.SupportPlayer();
        Assert.False(win.activeSelf);
        SentRpc cmd = Sent("SendSupportCommand");
        Assert.Equal(RpcTarget.Others, cmd.Target);
        // The command names the helper, the actor to help, the help type and the fuel amount, 0
        // for a repair.
        Assert.Equal(new object[] { "Driver", 2, 0, 0f }, cmd.Args);
        // Bob's closing call removes the zone by the next frame.
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendSupportCollider", false, 2, 0);
        PlayerLoop.Frame();
        Assert.True(zone == null);

        PhotonNetwork.ReceiveRpc(bob, Mp, "SendSupportCollider", true, 2, 1);
        zone = bobCar.GetComponent<NetworkCar>().supportCollider;
        zone.SendMessage("OnTriggerEnter", mine);
        Assert.Equal(Lang.mess["refuel_support"], Text(win, "BG/Text"));
        MainScript.car.GetComponent<VehicleController>().fuel.amount = 40;
        ms.SupportPlayer();
        // Refuelling hands over half of the helper's fuel: 40 leaves 20 sent and 20 kept.
        Assert.Equal(new object[] { "Driver", 2, 1, 20f }, Sent("SendSupportCommand").Args);
        Assert.Equal(20f, MainScript.car.GetComponent<VehicleController>().fuel.amount);
        // An unanswered zone removes itself once 101 seconds have run.
        PlayerLoop.RunSeconds(101);
        Assert.True(zone == null);
    }

    [Fact]
    public void HelpedPlayerIsRepairedOrRefuelledAndThanksHelper()
    {
        Session(out Player bob, out _);
        CrashesController crashes = MapScene.Main.GetComponent<CrashesController>();
        VehicleController car = MainScript.car.GetComponent<VehicleController>();

        // A damage crash asks for repair by sending true with the local actor 1 and type 0.
        crashes.Crashes(CrashesController.TypeCrashes.damages);
        Assert.Equal(new object[] { true, 1, 0 }, Sent("SendSupportCollider").Args);
        // A command for actor 3 is not for the local player and leaves the car crashed.
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendSupportCommand", "Bob", 3, 0, 0f);
        Assert.True(crashes.isCrashed);
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendSupportCommand", "Bob", 1, 0, 0f);
        // Repair clears the crash, starts the engine, withdraws the request and thanks the helper
        // by name in a toast.
        Assert.False(crashes.isCrashed);
        Assert.True(car.engine.starting);
        Assert.Equal(new object[] { false, 1, 0 }, Sent("SendSupportCollider").Args);
        Assert.Equal(Lang.mess["repair_player_support"] + ": Bob", World.Toasts().Last());

        PlayerLoop.RunSeconds(1);
        car.fuel.amount = 0;
        // An empty tank and a stopped engine make the car ask for fuel (type 1) within two loop
        // runs.
        car.engine.Stop();
        PlayerLoop.Run(2);
        Assert.Equal(new object[] { true, 1, 1 }, Sent("SendSupportCollider").Args);
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendSupportCommand", "Bob", 1, 1, 500f);
        // Refuelling leaves the tank at its capacity, withdraws the request and restarts the
        // engine.
        Assert.Equal(car.fuel.capacity, car.fuel.amount);
        Assert.Equal(new object[] { false, 1, 1 }, Sent("SendSupportCollider").Args);
        Assert.True(car.engine.starting);
        Assert.Equal(Lang.mess["refuel_player_support"] + ": Bob", World.Toasts().Last());
    }

    [Fact]
    public void HornIsHeardOnTheOtherCar()
    {
        MainScript ms = Session(out Player bob, out GameObject bobCar);
        ms.Horn();
        Assert.True(MainScript.car.transform.Find("Audio/Horn").GetComponent<AudioSource>().isPlaying);
        // The horn plays locally and is sent to the others with the local actor number.
        Assert.Equal(new object[] { 1 }, Sent("SendHorn").Args);
        Assert.Equal(RpcTarget.Others, Sent("SendHorn").Target);

        // Bob's horn call with actor 2 plays on his car.
        PhotonNetwork.ReceiveRpc(bob, Mp, "SendHorn", 2);
        Assert.True(bobCar.transform.Find("Audio/Horn").GetComponent<AudioSource>().isPlaying);
    }
}
