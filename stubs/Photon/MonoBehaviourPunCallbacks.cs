// Stand-in for Photon PUN's MonoBehaviourPunCallbacks: the callbacks the in-process PhotonNetwork
// raises (synchronously) on every enabled instance of an active object. Each does nothing unless
// overridden.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// Empty virtual PUN callbacks; unlike PUN's class, it derives straight from MonoBehaviour,
    /// registers nothing in OnEnable, and lacks callbacks such as OnLeftRoom.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviour, ILobbyCallbacks
    {
        public virtual void OnConnected()
        {
        }

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnected(DisconnectCause cause)
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnRoomListUpdate(List<RoomInfo> roomList)
        {
        }

        public virtual void OnCreatedRoom()
        {
        }

        public virtual void OnCreateRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }

        public virtual void OnMasterClientSwitched(Player newMasterClient)
        {
        }
    }
}
