using Photon.Pun;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The network part of a car: the name "Player#actor number" (DataSend, Winch, Minimap... look cars
/// up by it), the tag "PlayerMP" on other players' cars, and the tuning that the owner sends
/// through DataSend.ChangeParamPlayer.
/// </summary>
public class NetworkCar : MonoBehaviour
{
    // The help zone of a broken-down car (DataSend.SendSupportCollider).
    [HideInInspector]
    public GameObject supportCollider;

    private void Awake()
    {
        SetOwner();
    }

    private void Start()
    {
        // The owner may be set after Awake.
        SetOwner();
    }

    void SetOwner()
    {
        PhotonView photonView = GetComponent<PhotonView>();
        if (PhotonNetwork.IsConnected && photonView != null && photonView.Owner != null)
        {
            gameObject.name = "Player#" + photonView.Owner.ActorNumber;
            if (!photonView.IsMine)
            {
                gameObject.tag = "PlayerMP";
            }
            GetComponent<CarInfo>().isMine = photonView.IsMine;
        }
        else
        {
            // Without the network (offline, garage) the car is the player's own.
            GetComponent<CarInfo>().isMine = true;
        }
    }

    /// <summary>
    /// Applies the data of DataSend.Init (compressed JSON, branch "car") to this car. The player's
    /// own car is already built from the save by ChangeTuning.Init and is left as it is.
    /// </summary>
    public void ChangeCurrDataCar(string _data)
    {
        PhotonView photonView = GetComponent<PhotonView>();
        if (photonView != null && photonView.IsMine)
        {
            return;
        }

        JSONNode car = JSONNode.LoadFromCompressedBase64(_data)["car"];
        ChangeTuning changeTuning = GetComponent<ChangeTuning>();

        // The body height comes as a number, lift included.
        Transform body = transform.Find("Body");
        Vector3 pos = body.localPosition;
        pos.y = car["height_body"].AsFloat;
        body.localPosition = pos;

        // Body before wheels: the spare wheel is looked up among the active body kits.
        changeTuning.ChangeBody(car["body"].AsInt);
        changeTuning.ChangeSnorkel(car["snorkel"].AsInt);
        changeTuning.ChangeFuel(car["fuel"].AsInt);
        changeTuning.ChangeTools(car["tools"].AsInt);
        changeTuning.ChangeWheel(car["wheelId"].AsInt);
        changeTuning.ChangeHorn(car["horn"].AsInt);
        // A custom skin (777) comes as a texture through DataSend.SendTexture. A stock skin (0)
        // keeps the car's own paint: slot 0 of defaultSkins holds the local car's.
        if (car["skin"].AsInt != 0)
        {
            changeTuning.ChangeSkin(car["skin"].AsInt, false);
        }
    }
}
