// Stand-in for Photon PUN's PhotonView: the network identity of an object (view id, owner) and the
// RPC call that PhotonNetwork delivers to the [PunRPC] methods on the view's GameObject.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        // A scene object's view id is set in the scene (by a test); instantiated ones get theirs
        // from PhotonNetwork.Instantiate.
        [SerializeField] int viewIdField;

        public int ViewID
        {
            get { return viewIdField; }
            set { viewIdField = value; }
        }

        /// <summary>The player who instantiated the object; null for a scene object.</summary>
        public Player Owner { get; internal set; }

        public object[] InstantiationData { get; internal set; }

        /// <summary>True for the local player's objects; a scene object is the master client's, and
        /// outside a room (no other player) the local client's.</summary>
        public bool IsMine
        {
            get
            {
                if (Owner != null)
                {
                    return Owner == PhotonNetwork.LocalPlayer;
                }
                return !PhotonNetwork.InRoom || PhotonNetwork.IsMasterClient;
            }
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            PhotonNetwork.SendRpc(this, methodName, target, parameters);
        }
    }
}
