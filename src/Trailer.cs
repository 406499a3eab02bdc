/*
 * Couples a trailer to a towing car and manages its cargo models and wheel visuals. On Start it
 * finds the car (by owner actor number when connected to Photon, otherwise MainScript.car),
 * records itself as the car's attached trailer and joins its ConfigurableJoint to the car's
 * rigidbody. The cargo methods walk the children of Body/Cargos and match each child's CargoInfo
 * name, and Update spins the wheel meshes from the wheel colliders.
 */
using Photon.Pun;
using UnityEngine;

public class Trailer : MonoBehaviour
{
    /// <summary>
    /// Paired by index with wheelTransform; Update reads one collider per transform, so this array
    /// must be at least as long.
    /// </summary>
    [SerializeField]
    private WheelCollider[] wheelCollider;

    [SerializeField]
    private Transform[] wheelTransform;

    [HideInInspector]
    public bool isCargo = false;

    public MissionInfo.CargoType cargoType = MissionInfo.CargoType.light;

    void Start()
    {
        if (PhotonNetwork.IsConnected)
        {
            // The trailer is named from the owner's UserId, but the car is looked up by
            // ActorNumber, so the car must already be named Player# plus that number when this
            // runs.
            gameObject.name = "Trailer#" + GetComponent<PhotonView>().Owner.UserId;

            GameObject towingCar = GameObject.Find("Player#" + GetComponent<PhotonView>().Owner.ActorNumber);
            // Only the owning client removes an earlier trailer, and it does so through
            // PhotonNetwork.Destroy so that every client removes it.
            if (GetComponent<PhotonView>().IsMine && towingCar.GetComponent<CarInfo>().attachedTrailer != null)
            {
                PhotonNetwork.Destroy(MainScript.car.GetComponent<CarInfo>().attachedTrailer);
            }
            towingCar.GetComponent<CarInfo>().attachedTrailer = gameObject;

            gameObject.GetComponent<ConfigurableJoint>().connectedBody = towingCar.GetComponent<Rigidbody>();

            // The local position is used because the connected anchor is measured in the connected
            // body's space.
            Vector3 jointPosition = towingCar.transform.Find("Body/Points/TrailerJoint").localPosition;

            gameObject.GetComponent<ConfigurableJoint>().connectedAnchor = jointPosition;
        }
        else
        {
            GameObject towingCar = MainScript.car;
            towingCar.GetComponent<CarInfo>().attachedTrailer = gameObject;

            gameObject.GetComponent<ConfigurableJoint>().connectedBody = towingCar.GetComponent<Rigidbody>();

            Vector3 jointPosition = towingCar.transform.Find("Body/Points/TrailerJoint").localPosition;

            gameObject.GetComponent<ConfigurableJoint>().connectedAnchor = jointPosition;
        }
    }

    public bool IsCargo(CargoInfo.CargoName cargoName)
    {
        int cnt = transform.Find("Body").Find("Cargos").childCount;
        for (int i = 0; i < cnt; i++)
        {
            GameObject cargoIcon = transform.Find("Body").Find("Cargos").GetChild(i).gameObject;
            if (cargoIcon.GetComponent<CargoInfo>().cargoName == cargoName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Activates every child whose cargo name matches and deactivates the rest; when nothing
    /// matches, all cargo models end up hidden.
    /// </summary>
    public void ShowCargo(CargoInfo.CargoName cargoName)
    {
        int cnt = transform.Find("Body").Find("Cargos").childCount;
        for (int i = 0; i < cnt; i++)
        {
            GameObject cargoIcon = transform.Find("Body").Find("Cargos").GetChild(i).gameObject;
            if (cargoIcon.GetComponent<CargoInfo>().cargoName == cargoName)
            {
                cargoIcon.SetActive(true);
            }
            else
            {
                cargoIcon.SetActive(false);
            }
        }
    }

    public void HideCargo()
    {
        int cnt = transform.Find("Body").Find("Cargos").childCount;
        for (int i = 0; i < cnt; i++)
        {
            GameObject cargoIcon = transform.Find("Body").Find("Cargos").GetChild(i).gameObject;
            cargoIcon.SetActive(false);
        }
    }

    void Update()
    {
        for (int i = 0; i < wheelTransform.Length; i++)
        {
            // rpm / 60 * 360 gives degrees per second; at 60 rpm and 0.02 s a frame that is 7.2
            // degrees.
            wheelTransform[i].Rotate(wheelCollider[i].rpm / 60 * 360 * Time.deltaTime, 0, 0);
        }
    }
}
