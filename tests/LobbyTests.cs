/*
 * Tests the multiplayer lobby in ConnectInMenu: connecting and listing rooms, creating a room,
 * joining from a server line or by name, and automatic search. OpenGarage builds the garage, gives
 * the lobby a server line prefab and signs in as a guest. With again set, it relaunches on the
 * same save, so a room made before is still on the server. Rooms are added through
 * PhotonNetwork.AddServerRoom with map and admin as lobby properties. ConnectAndList waits 3.1 s
 * for the list to arrive.
 */
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// ConnectInMenu (connect, room list, create room, join by name, auto search, failures)
public class LobbyTests
{
    static ConnectInMenu Lobby => GameObject.Find("MAIN").GetComponent<ConnectInMenu>();

    static GameObject Loader => GameObject.Find("Canvas").transform.Find("ServersPage/Loader").gameObject;

    static Transform Lines => GameObject.Find("Canvas").transform.Find("ServerList/Content");

    static string Text(Transform t, string child) => t.Find(child).GetComponent<Text>().text;

    /// <summary>The Garage of a new player (server line prefab set), signed in as a guest; again: the game
    /// started anew on the same servers.</summary>
    static Garage OpenGarage(bool again = false)
    {
        if (!again)
        {
            GarageScene.NewLaunch();
        }
        Garage garage = again ? GarageScene.Relaunch() : GarageScene.Build();
        var holder = new GameObject("LobbyPrefabs");
        // The holder is inactive so the template line is not itself shown; Name, Map, Players and
        // Type are the texts each listed room fills in.
        holder.SetActive(false);
        GameObject line = GarageScene.Node(holder, "ServerLine");
        line.AddComponent<Button>();
        foreach (string t in new[] { "Name", "Map", "Players", "Type" })
        {
            GarageScene.Text(line, t);
        }
        GarageScene.Set(Lobby, "prefabServerLine", line);
        PlayerLoop.Frame();
        garage.GuestAuth();
        PlayerLoop.Run(2);
        return garage;
    }

    /// <summary>
    /// max defaults to 4, which the Players column shows as, for example, 2/4; map and admin are
    /// exposed to the lobby so the list can show them.
    /// </summary>
    static RoomOptions Options(int map, bool open = true, int max = 4) => new RoomOptions
    {
        MaxPlayers = max,
        IsOpen = open,
        CustomRoomProperties = new Hashtable { { "map", map }, { "admin", "Ann" } },
        CustomRoomPropertiesForLobby = new[] { "map", "admin" }
    };

    static void ConnectAndList()
    {
        Lobby.Connect();
        PlayerLoop.RunSeconds(3.1f);
    }

    /// <summary>
    /// Connect fills a random ###-### room name, opens pages 5 and 6, shows the loader and sends
    /// the nickname and car. After 3.1 s the loader hides and both rooms are listed. A room closed
    /// on the server drops out of the list, and a second player raises Gamma to 2/4.
    /// </summary>
    [Fact]
    public void ConnectListsRoomsThenCreateRoomLoadsChosenMap()
    {
        Garage garage = OpenGarage();
        PhotonNetwork.AddServerRoom("Alpha", Options(1), "Ann", "Ben");
        Room closing = PhotonNetwork.AddServerRoom("Beta", Options(0, open: false), "Cid");

        Lobby.Connect();
        Assert.Matches(@"^\d\d\d-\d\d\d$", GameObject.Find("Canvas").transform.Find("CreateServer/RoomName").GetComponent<InputField>().text);
        Assert.True(garage.Pages[5].activeSelf && garage.Pages[6].activeSelf);
        Assert.True(Loader.activeSelf);
        Assert.Equal(Lang.mess["connecting_tolisterver"] + "...", Text(Loader.transform, "Text"));
        Assert.Equal(PrefsJSON.GetString("player", "nickname"), PhotonNetwork.NickName);
        Assert.Equal(Garage.car.GetComponent<CarInfo>().langName, PhotonNetwork.LocalPlayer.CustomProperties["car"]);

        PlayerLoop.RunSeconds(3.1f);
        Assert.True(PhotonNetwork.InLobby);
        Assert.False(Loader.activeSelf);
        Assert.Equal(new[] { "Alpha", "Beta" }, Lines.Cast<Transform>().Select(t => Text(t, "Name")));
        Transform alpha = Lines.GetChild(0), beta = Lines.GetChild(1);
        Assert.Equal(new[] { Lang.mess["map_1"], "2/4", "Открытый" }, new[] { Text(alpha, "Map"), Text(alpha, "Players"), Text(alpha, "Type") });
        Assert.Equal(new[] { Lang.mess["map_0"], "1/4", "Закрытый" }, new[] { Text(beta, "Map"), Text(beta, "Players"), Text(beta, "Type") });
        Room gamma = PhotonNetwork.AddServerRoom("Gamma", Options(0), "Dan");
        Assert.Equal(3, Lines.childCount);
        PhotonNetwork.ChangeServerRoom(gamma, "Eve");
        PhotonNetwork.ChangeServerRoom(closing);
        PlayerLoop.Frame();
        Assert.Equal(new[] { "Alpha", "Gamma" }, Lines.Cast<Transform>().Select(t => Text(t, "Name")));
        Assert.Equal("2/4", Text(Lines.GetChild(1), "Players"));

        // CreateRoom uses the chosen name, 3 players and map 1, and makes this client master with
        // the message queue paused. The next frame loads GameWinter and records it as the room's
        // scene.
        Lobby.ChangeMaxPlayers(3);
        Lobby.ChangeMap(1);
        Assert.Equal("3", Text(GameObject.Find("Canvas").transform, "CreateServer/MaxPlayers"));
        Assert.Equal(Lang.mess["map_1"], Text(GameObject.Find("Canvas").transform, "CreateServer/MapName"));
        GameObject.Find("Canvas").transform.Find("CreateServer/RoomName").GetComponent<InputField>().text = "Mine";
        Lobby.CreateRoom();
        Room room = PhotonNetwork.CurrentRoom;
        Assert.Equal("Mine", room.Name);
        Assert.Equal(3, room.MaxPlayers);
        Assert.Equal(1, room.CustomProperties["map"]);
        Assert.Equal(PhotonNetwork.NickName, room.CustomProperties["admin"]);
        Assert.True(PhotonNetwork.IsMasterClient && !PhotonNetwork.IsMessageQueueRunning);
        PlayerLoop.Frame();
        Assert.Equal("GameWinter", SceneManager.GetActiveScene().name);
        Assert.Equal("GameWinter", room.CustomProperties[PhotonNetwork.SceneProperty]);
    }

    /// <summary>
    /// A closed room, a full room and an unknown name each leave the loader hidden and the client
    /// outside any room. The Alpha line, made before the relaunch, joins as a non-master and loads
    /// its map.
    /// </summary>
    [Fact]
    public void ServerLineJoinsARoomMadeInTheGameAndLoadsItsMapFailuresHideLoader()
    {
        OpenGarage();
        ConnectAndList();
        Lobby.ChangeMap(1);
        GameObject.Find("Canvas").transform.Find("CreateServer/RoomName").GetComponent<InputField>().text = "Alpha";
        Lobby.CreateRoom();
        PlayerLoop.Frame();
        PhotonNetwork.AddRemotePlayer("Ann", "u2");
        PhotonNetwork.Disconnect();
        OpenGarage(again: true);
        PhotonNetwork.AddServerRoom("Beta", Options(0, open: false), "Cid");
        PhotonNetwork.AddServerRoom("Full", Options(0, max: 1), "Eve");
        ConnectAndList();

        foreach (string name in new[] { "Beta", "Full" })
        {
            Lines.Find(name).GetComponent<Button>().onClick.Invoke();
            Assert.False(Loader.activeSelf);
        }
        Lobby.ConnectRoom("Nowhere");
        Assert.False(Loader.activeSelf);
        Assert.False(PhotonNetwork.InRoom);

        Lines.Find("Alpha").GetComponent<Button>().onClick.Invoke();
        Assert.True(Loader.activeSelf);
        Assert.Equal(Lang.mess["connecting_togame"] + "...", Text(Loader.transform, "Text"));
        Assert.Equal("Alpha", PhotonNetwork.CurrentRoom.Name);
        Assert.False(PhotonNetwork.IsMasterClient);
        PlayerLoop.Frame();
        Assert.Equal("GameWinter", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Without a connection AutoSearch does nothing. With only a closed room listed, it creates a
    /// room with a random name, 6 players and the chosen map. After a new launch with the open room
    /// Alpha listed, it joins Alpha.
    /// </summary>
    [Fact]
    public void AutoSearchJoinsOpenRoomOrCreatesOne()
    {
        OpenGarage();
        PhotonNetwork.AddServerRoom("Beta", Options(0, open: false), "Cid");
        Lobby.AutoSearch();
        Assert.False(PhotonNetwork.IsConnected);
        ConnectAndList();
        Lobby.ChangeMap(1);
        Lobby.AutoSearch();
        Assert.Matches(@"^\d\d\d-\d\d\d$", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(6, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal(1, PhotonNetwork.CurrentRoom.CustomProperties["map"]);
        PlayerLoop.Frame();
        Assert.Equal("GameWinter", SceneManager.GetActiveScene().name);

        OpenGarage();
        PhotonNetwork.AddServerRoom("Alpha", Options(0), "Ann");
        ConnectAndList();
        Lobby.AutoSearch();
        Assert.Equal("Alpha", PhotonNetwork.CurrentRoom.Name);
    }
}
