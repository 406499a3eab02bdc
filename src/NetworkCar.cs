using Photon.Pun;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Сетевая часть машины: имя "Player#номер игрока" (по нему машину ищут DataSend, Winch,
/// Minimap...), тег "PlayerMP" у чужих машин, и тюнинг, который владелец присылает
/// через DataSend.ChangeParamPlayer.
/// </summary>
public class NetworkCar : MonoBehaviour
{
    // Коллайдер помощи у сломанной машины (DataSend.SendSupportCollider)
    [HideInInspector]
    public GameObject supportCollider;

    private void Awake()
    {
        SetOwner();
    }

    private void Start()
    {
        // Владелец мог быть назначен уже после Awake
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
            // Без сети (офлайн, гараж) машина своя
            GetComponent<CarInfo>().isMine = true;
        }
    }

    /// <summary>
    /// Применяет к этой машине данные из DataSend.Init (сжатый JSON, ветка "car").
    /// Своя машина уже собрана из сохранения в ChangeTuning.Init, её не трогаем.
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

        // Высота кузова приходит готовым числом (лифт уже учтён)
        Transform body = transform.Find("Body");
        Vector3 pos = body.localPosition;
        pos.y = car["height_body"].AsFloat;
        body.localPosition = pos;

        // Кузов раньше колёс: запаска ищется в активных обвесах
        changeTuning.ChangeBody(car["body"].AsInt);
        changeTuning.ChangeSnorkel(car["snorkel"].AsInt);
        changeTuning.ChangeFuel(car["fuel"].AsInt);
        changeTuning.ChangeTools(car["tools"].AsInt);
        changeTuning.ChangeWheel(car["wheelId"].AsInt);
        changeTuning.ChangeHorn(car["horn"].AsInt);
        // Свой скин (777) чужой машины приходит текстурой через DataSend.SendTexture
        changeTuning.ChangeSkin(car["skin"].AsInt, false);
    }
}
