/*
 * Carries the multiplayer RPCs. A static photonView lets other scripts send through it, and the
 * [PunRPC] methods run on each receiving client and hand the data to the matching scene objects.
 * Init must run first to set that view and the MAIN object. It then posts the local player's
 * profile and car tuning as compressed JSON to every client, buffered for late joiners, and sends
 * a custom skin image when one is set. Remote cars are found by the name "Player#" followed by the
 * actor number.
 */
using System.IO;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using SimpleJSON;
using Tayx.Graphy.Utils.NumString;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DataSend : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Static, so it holds the view set by the most recent Init; ChatManager and other scripts send
    /// RPCs through it.
    /// </summary>
    public static PhotonView photonView;
    GameObject mainGO;
    public void Init()
    {
        photonView = GetComponent<PhotonView>();
        mainGO = GameObject.Find("MAIN");

        if (PhotonNetwork.IsConnected == true)
        {
            JSONClass data = new JSONClass();

            // PLAYER
            data["player"]["nickname"] = PrefsJSON.GetString("player", "nickname").ToString();
            // Every value is stored as text in the JSON.
            data["player"]["userId"] = UserData.userId.ToString();
            data["player"]["level"] = PrefsJSON.GetString("player", "level").ToString();

            // CAR
            data["car"]["height_body"] = MainScript.car.transform.Find("Body").transform.localPosition.y.ToString();
            data["car"]["snorkel"] = DB.Tuning.Get("snorkel").ToString();
            data["car"]["fuel"] = DB.Tuning.Get("fuel").ToString();
            data["car"]["tools"] = DB.Tuning.Get("tools").ToString();
            data["car"]["body"] = DB.Tuning.Get("body").ToString();
            data["car"]["wheelId"] = DB.Tuning.Wheel.Get().ToString();
            data["car"]["horn"] = DB.Tuning.Get("horn").ToString();
            data["car"]["skin"] = DB.Tuning.Get("skin").ToString();

            // AllBuffered makes the server replay this call to players who join later.
            GameObject.Find("MAINMP").GetComponent<PhotonView>().RPC("ChangeParamPlayer", RpcTarget.AllBuffered, PhotonNetwork.LocalPlayer.ActorNumber, data.SaveToCompressedBase64());

            // With a skin value of 777, the skin is an image file at skin_path, and its bytes are
            // sent to the other clients.
            if (DB.Tuning.Get("skin") == 777)
            {
                SendSkinTexture();
            }
        }
    }

    void SendSkinTexture()
    {
        byte[] byte_content = File.ReadAllBytes(DB.Tuning.GetString("skin_path"));
        // OthersBuffered leaves the sender out and replays the texture to players who join later.
        photonView.RPC("SendTexture", RpcTarget.OthersBuffered, byte_content, PhotonNetwork.LocalPlayer.ActorNumber);
    }    

    /// <summary>
    /// Maps a choice of 0 to 7 to a fixed colour; any other value gives green.
    /// </summary>
    public static Color GetPlayerColor(int colorChoice)
    {
        Color sboist = Color.green;
        switch (colorChoice)
        {
            case 0:
                sboist = Color.green;
                break;
            case 1:
                sboist = Color.blue;
                break;
            case 2:
                sboist = Color.red;
                break;
            case 3:
                sboist = Color.yellow;
                break;
            case 4:
                sboist = Color.cyan;
                break;
            case 5:
                sboist = Color.white;
                break;
            case 6:
                sboist = Color.magenta;
                break;
            case 7:
                sboist = Color.gray;
                break;
        }
        return sboist;
    }

    [PunRPC]
    void ChangeParamPlayer(int _player_id, string _data)
    {
        // Finds the car object by actor number, so that object must exist when the RPC arrives.
        GameObject.Find("Player#" + _player_id).GetComponent<NetworkCar>().ChangeCurrDataCar(_data);
    }

    [PunRPC]
    void ShowRope(int typeConnection, int player1Id, int player2Id = -1, int sideJoint1 = 0, int sideJoint2 = 0, Vector3 treePos = new Vector3())
    {
        GameObject.Find("MAIN").GetComponent<Winch>().ShowAllWinch(typeConnection, player1Id, player2Id, sideJoint1, sideJoint2, treePos);
    }

    [PunRPC]
    void SendChatMessage(string nickname, int carId, string message)
    {
        mainGO.GetComponent<ChatManager>().Receiving(nickname, carId, message);
    }

    [PunRPC]
    void SendCargo(int playerId, int cargoId, bool isShow)
    {
        mainGO.GetComponent<Mission>().CargoViewMP(playerId, cargoId, isShow);
    }

    [PunRPC]
    void SendHorn(int playerId)
    {
        GameObject.Find("Player#" + playerId).GetComponent<CarInfo>().Horn(false);
    }    

    [PunRPC]
    void SendStartAirDrop(Vector3 start, Vector3 end)
    {
        mainGO.GetComponent<Airdrop>().StartAirDrop(start, end);
    }

    [PunRPC]
    void DestroyAirBox(int ownerId)
    {
        // Only the master destroys the box over the network; every client then shows who picked it
        // up, except the client that did.
        if (PhotonNetwork.IsMasterClient == true)
        {
            if (mainGO.GetComponent<Airdrop>().currDropBox != null)
            {
                PhotonNetwork.Destroy(mainGO.GetComponent<Airdrop>().currDropBox);
            }
        }
        Player player = PhotonNetwork.LocalPlayer;
        try
        {
            if (ownerId != PhotonNetwork.LocalPlayer.ActorNumber)
            {
                // Player.Get looks up the owner by actor number; any exception here is logged and
                // the toast is skipped.
                GameToast.showToast(Lang.mess["airdrop_pickuped"] + ": " + player.Get(ownerId).NickName );
            }
        } catch (System.Exception e) { 
            Debug.LogError("Exception: " + e);
        }
    }

    [PunRPC]
    void SendSupportCollider(bool isCrashed, int playerId, int crashId)
    {        
        // When isCrashed is true, a support marker is placed at the car; when false, the car's
        // current marker is removed.
        GameObject car = GameObject.Find("Player#" + playerId);
        if (isCrashed)
        {
            GameObject collider = Instantiate(mainGO.GetComponent<MainScript>().prefabSupportCollider);
            car.GetComponent<NetworkCar>().supportCollider = collider;
            collider.transform.position = car.transform.position;
            collider.GetComponent<SupportCollider>().ownerId = playerId;
            collider.GetComponent<SupportCollider>().crashId = crashId;

            // The marker also removes itself after 100 seconds.
            Destroy(collider, 100f);
        }
        else
        {
            if (car.GetComponent<NetworkCar>().supportCollider != null)
            {
                Destroy(car.GetComponent<NetworkCar>().supportCollider);
            }
        }
    }

    [PunRPC]
    void SendSupportCommand(string nickName, int playerId, int supportId, float prms)
    {        
        // The RPC reaches everyone, but only the player with this actor number acts on it.
        if(PhotonNetwork.LocalPlayer.ActorNumber == playerId)
        {
            switch (supportId)
            {
                // Case 0 repairs the car and restarts the engine.
                case 0:
                mainGO.GetComponent<CrashesController>().Repair();
                mainGO.GetComponent<CrashesController>().StartEngine();
                GameToast.showToast(Lang.mess["repair_player_support"] + ": " + nickName);
                break;

                case 1:
                PELLANOR.VehiclePhysics.VehicleController _carController = MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>();
                // Case 1 sets fuel to prms capped at capacity, so 80 with a capacity of 60 gives
                // 60; the other clients are then told to remove this car's marker.
                _carController.fuel.amount = Mathf.Min(prms, _carController.fuel.capacity);
                photonView.RPC("SendSupportCollider", RpcTarget.Others, false, PhotonNetwork.LocalPlayer.ActorNumber, 1);
                mainGO.GetComponent<CrashesController>().StartEngine();
                GameToast.showToast(Lang.mess["refuel_player_support"] + ": " + nickName);
                break;
            }
        }        
    }

    [PunRPC]
    void SendTexture(byte[] texture_byte, int player_id)
    {
        if(GameObject.Find("Player#" + player_id))
        {
            // LoadImage replaces the 1x1 size with the image's own size, and false keeps the
            // texture readable.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(texture_byte, false);
            texture.Apply();
            GameObject.Find("Player#" + player_id).GetComponent<ChangeTuning>().ChangeSkin(texture);
        }
    }

    // A share of a craft (MainScript.GoCraft sends it to the master). The master passes it on to
    // the others, so every client, late joiners too, has the progress and the finished object.
    [PunRPC]
    void CraftProgress(int idObject, int count)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            GetComponent<PhotonView>().RPC("CraftProgress", RpcTarget.OthersBuffered, idObject, count);
        }

        CraftObject[] craftObjects = FindObjectsOfType<CraftObject>();
        for (int i = 0; i < craftObjects.Length; i++)
        {
            CraftObject craft = craftObjects[i];
            if (craft.idObject != idObject)
            {
                continue;
            }

            MainScript mainScript = GameObject.Find("MAIN").GetComponent<MainScript>();
            // Progress is kept between 0 and neededCount: a progress of 3 plus 4 with 5 needed
            // gives 5, so the object completes.
            craft.progress = Mathf.Clamp(craft.progress + count, 0, craft.neededCount);
            if (craft.progress < craft.neededCount)
            {
                if (mainScript.craftObject == craft)
                {
                    // The player is at this object: the sign and the craft window are refreshed.
                    craft.RefreshData();
                }
                else
                {
                    craft.winCanvas.transform.Find("CanvasResource/Image/Image/Image/Text").GetComponent<UnityEngine.UI.Text>().text = craft.progress + "/" + craft.neededCount;
                }
            }
            else
            {
                // Done: the object itself shows in place of its shadow.
                craft.winCanvas.SetActive(false);
                craft.renderBox.enabled = false;
                craft.shadowObj.SetActive(false);
                craft.originalObj.SetActive(true);
                if (mainScript.craftObject == craft)
                {
                    mainScript.CraftWin(false, craft);
                }
            }
            // Only the first object with this id is updated.
            break;
        }
    }
}
