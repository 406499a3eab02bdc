/*
 * Drives the multiplayer menu on Photon. Connect checks login and version, then either connects
 * or, if already connected, runs OnConnected at once, which sets the nickname and car property and
 * loads the server list. LoadServers joins the lobby and keeps one line per room in roomsInfo,
 * which OnRoomListUpdate keeps current, and each line gets a button that joins its room. Rooms are
 * made by CreateRoom, or by OnJoinRandomFailed when AutoSearch finds none, with the chosen map and
 * player cap. Once a room is created, the chosen scene is loaded and synced to players who join.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ConnectInMenu : MonoBehaviourPunCallbacks, ILobbyCallbacks
{    
    [SerializeField] string _mpVersion = "1.0";
    [SerializeField] GameObject loader;
    [SerializeField] Transform contentServerList;
    [SerializeField] GameObject prefabServerLine;
    [SerializeField] InputField roomName;
    [SerializeField] Text maxPlayersText, mapNameText;
            
    /// <summary>
    /// maxPlayers and mapId are set from the menu through ChangeMaxPlayers and ChangeMap; mapName
    /// is the scene loaded after a room is made.
    /// </summary>
    int maxPlayers = 6, mapId;
    string mapName = "GameSummer";
    List<RoomInfo> roomsInfo = new List<RoomInfo>();
    /// <summary>
    /// updateServersList holds the Time.time of the next poll; dontUpdate stops polling once a room
    /// has been seen.
    /// </summary>
    float updateServersList;
    bool dontUpdate = false;

    public void ChangeMaxPlayers(int max)
    {
        maxPlayers = max;
        maxPlayersText.text = max.ToString();
    }

    public void ChangeMap(int map_id)
    {
        mapId = map_id;
        // Map 1 is the winter scene; 0 and any other value give the summer scene.
        switch (map_id)
        {
            case 0:
            default:
                mapName = "GameSummer";
                break;
            case 1:
                mapName = "GameWinter";
                break;             
        }
        mapNameText.text = Lang.mess["map_" + map_id];
    }

    public void Connect()
    {
        // Without a login, a toast shows and a reconnect starts instead.
        if(UserData.isAuth == true)
        {
            if(GetComponent<GSGarage>().CheckVer("mp"))
            {
                roomName.text = GenerateRoomName();
                GetComponent<Garage>().OpenPage("listservers");                
                Debug.Log("PhotonNetwork.IsConnected: " + PhotonNetwork.IsConnected);
                if(PhotonNetwork.IsConnected == false)
                {
                    loader.SetActive(true);
                    loader.transform.Find("Text").GetComponent<Text>().text = Lang.mess["connecting"] + "...";
                    PhotonNetwork.BackgroundTimeout = 600f;
                    // AutomaticallySyncScene makes clients that join the room load the scene the
                    // master loads with LoadLevel.
                    PhotonNetwork.AutomaticallySyncScene = true;
                    PhotonNetwork.IsMessageQueueRunning = true;
                    PhotonNetwork.GameVersion = _mpVersion;
                    PhotonNetwork.ConnectUsingSettings();
                }                
                else
                {
                    // The client is already connected, so the connect callback is run by hand to
                    // set the nickname and properties and fill the list.
                    OnConnected();
                }
            }
            else
            {
                GameToast.showToast(Lang.mess["please_update_game"]);
            }
            
        }
        else
        {
            GameToast.showToast(Lang.mess["network_error"]);
            GetComponent<GSGarage>().ReconnectForMP();
        }
        
    }
    
    public override void OnConnected()
    {
        PhotonNetwork.NickName = PrefsJSON.GetString("player", "nickname");

        Hashtable properties = new Hashtable();
        // The car's langName goes into the player's custom properties under "car" for other
        // clients to read.
        properties.Add("car", Garage.car.GetComponent<CarInfo>().langName);                      
        PhotonNetwork.SetPlayerCustomProperties(properties);

        LoadServers();
    }

    /// <summary>
    /// Polls LoadServers every three seconds until roomsInfo holds a room; after that the list is
    /// redrawn from OnRoomListUpdate.
    /// </summary>
    private void Update() {
        if(dontUpdate == false)
        {
            if(Time.time > updateServersList)
            {
                LoadServers();
                updateServersList = Time.time + 3;
            }
        }        
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // The lobby sends only the rooms that changed; a closed room comes with RemovedFromList.
        foreach (RoomInfo info in roomList)
        {
            roomsInfo.RemoveAll(r => r.Name == info.Name);
            if (!info.RemovedFromList)
                roomsInfo.Add(info);
        }
        LoadServers();
    }

    void LoadServers()
    {
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.BackgroundTimeout = 600f;

            // When at the master server but not yet in the lobby, the lobby is joined, because
            // room lists only arrive in the lobby.
            if (PhotonNetwork.NetworkClientState == ClientState.ConnectedToMasterServer && PhotonNetwork.InLobby == false)
                PhotonNetwork.JoinLobby();

            if (PhotonNetwork.NetworkClientState == ClientState.JoinedLobby && PhotonNetwork.InLobby == true)
            {
                loader.SetActive(false);
            }
            else
            {
                loader.transform.Find("Text").GetComponent<Text>().text = Lang.mess["connecting_tolisterver"] + "...";                
            }
            
            if (roomsInfo.Count >= 1)
            {
                dontUpdate = true;
            }
            
            // Each line is named after its room, so a line whose room has left roomsInfo is
            // removed.
            foreach (Transform line in contentServerList)
            {
                if (!roomsInfo.Exists(r => r.Name == line.name))
                    Destroy(line.gameObject);
            }

            for (int i = 0; i < roomsInfo.Count; i++)
            {
                ExitGames.Client.Photon.Hashtable roomInfo = roomsInfo[i].CustomProperties;
                bool addServer = true;
                // A line that already exists only has its player count refreshed, for example to
                // "3/6".
                for (int j = 0; j < contentServerList.childCount; j++)
                {
                    if (roomsInfo[i].Name == contentServerList.GetChild(j).name)
                    {
                        contentServerList.GetChild(j).Find("Players").GetComponent<Text>().text = roomsInfo[i].PlayerCount + "/" + roomsInfo[i].MaxPlayers;
                        addServer = false;
                        break;
                    }
                }

                if (addServer)
                {
                    GameObject server = Instantiate(prefabServerLine);
                    server.name = roomsInfo[i].Name;
                    server.transform.SetParent(contentServerList.transform, false);

                    server.transform.Find("Name").GetComponent<Text>().text = roomsInfo[i].Name;

                    // "map" can be read here because rooms list it in
                    // CustomRoomPropertiesForLobby.
                    server.transform.Find("Map").GetComponent<Text>().text = Lang.mess["map_" + (int)roomInfo["map"]];
                    server.transform.Find("Players").GetComponent<Text>().text = roomsInfo[i].PlayerCount + "/" + roomsInfo[i].MaxPlayers;                    
                    if(roomsInfo[i].IsOpen == true)
                        server.transform.Find("Type").GetComponent<Text>().text = "Открытый";
                    else
                        server.transform.Find("Type").GetComponent<Text>().text = "Закрытый";

                    // A fresh copy on each pass, so each button's lambda joins its own room and
                    // not the last one in the loop.
                    string roomName = roomsInfo[i].Name;
                    server.GetComponent<Button>().onClick.AddListener(() => ConnectRoom(roomName));
                }
            }
        }
    }

    public void ConnectRoom(string name)
    {
        loader.SetActive(true);
        loader.transform.Find("Text").GetComponent<Text>().text = Lang.mess["connecting_togame"] + "...";
        PhotonNetwork.JoinRoom(name);
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        // The loader is hidden on failure so the list can be used again.
        loader.SetActive(false);
        base.OnJoinRoomFailed(returnCode, message);
    }

    public void CreateRoom()
    {
        RoomOptions roomOptions = new RoomOptions();

        Hashtable properties = new Hashtable();
        properties.Add("map", mapId);
        properties.Add("admin", PhotonNetwork.LocalPlayer.NickName);        
        roomOptions.CustomRoomProperties = properties;

        // Only the keys named here reach the lobby's RoomInfo; LoadServers reads "map".
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "map", "admin" };
        roomOptions.IsOpen = true;
        roomOptions.IsVisible = true;        
        roomOptions.MaxPlayers = (byte)maxPlayers;
        // PlayerTtl is in milliseconds, so 1000 * 90 keeps a dropped player's slot for 90 seconds.
        roomOptions.PlayerTtl = 1000 * 90;
        
        PhotonNetwork.CreateRoom(roomName.text, roomOptions, TypedLobby.Default);
    }

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();
        loader.SetActive(true);
        // Loads mapName, the scene of the last ChangeMap, not a value read back from the room.
        PhotonNetwork.LoadLevel(mapName);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        loader.SetActive(false);
        base.OnCreateRoomFailed(returnCode, message);
    }

    string GenerateRoomName()
    {
        // The int overload of Random.Range excludes its upper bound, so each of the six digits is
        // 0 to 8, as in "407-318".
        return Random.Range(0, 9) + "" + Random.Range(0, 9) + "" + Random.Range(0, 9) + 
                  "-" + Random.Range(0, 9) + "" + Random.Range(0, 9) + "" + Random.Range(0, 9);
    }

    public void AutoSearch()
    {
        // Acts only while in the lobby; otherwise the call does nothing.
        if (PhotonNetwork.NetworkClientState == ClientState.JoinedLobby && PhotonNetwork.InLobby == true)
        {
            loader.SetActive(true);            
            PhotonNetwork.JoinRandomRoom();
        }
    }

    /// <summary>
    /// No open room matched, so a new one is made with the current map, the current player cap and
    /// a random name.
    /// </summary>
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        RoomOptions roomOptions = new RoomOptions();

        Hashtable properties = new Hashtable();
        properties.Add("map", mapId);
        properties.Add("admin", PhotonNetwork.LocalPlayer.NickName);
        roomOptions.CustomRoomProperties = properties;

        roomOptions.CustomRoomPropertiesForLobby = new string[] { "map", "admin" };
        roomOptions.IsOpen = true;
        roomOptions.IsVisible = true;
        roomOptions.MaxPlayers = (byte)maxPlayers;
        roomOptions.PlayerTtl = 1000 * 90;

        PhotonNetwork.CreateRoom(GenerateRoomName(), roomOptions, TypedLobby.Default);
        base.OnJoinRandomFailed(returnCode, message);
        
    }
}
