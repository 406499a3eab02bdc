/*
 * Holds a car's configuration for other scripts to read, such as price, power, fuel, spring range,
 * tunings, rope points and camera follow settings, and adds a few runtime behaviours. The horn
 * plays locally and is echoed to other players by RPC, and the owned car tracks whether it is
 * inside a Water trigger. Pressure runs a coroutine that eases tyre pressure, wheel radius and
 * forward slip toward one of three presets over about a second. The cargo helpers inspect or hide
 * the children of Body/Cargos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TSD.uTireRuntime;
using MD_Plugin;

using PELLANOR.VehiclePhysics;

public class CarInfo : MonoBehaviour
{
    public bool isMine;

	public int carId;
    public int accessLevel;
    public MoneyTransaction.Type priceType;
	public int price;
    public float maxPower;
    public float maxSpeed;
    public float maxFuel;
    public string langName;
    public string posName;
    public Sprite carIcon;
    public MissionInfo.CargoType cargoType;
    public int springDefault;
    public float springMin, springMax;
    public float weight_factor = 1.0f;
    public Garage.Tunings[] tunings;
    public Transform ropePointForward;
    public Transform ropePointBackward;
    public ParticleSystem smokeParticleSystem;
    public Transform devices;
    public AudioSource otherAudioSource;
	public GameObject[] springs;
	public GameObject[] crashDetail;

	[HideInInspector] public Transform snorkelPoint;
    public int defaultWheelId;

	public enum CarType {none, normal, heavy}
	public CarType carType = CarType.normal;

	public MDM_RaycastEvent[] mDM_RaycastEvent;

	public GameObject attachedTrailer;

	public SkinnedMeshRenderer[] skinnedMeshRenderer;
	public MeshRenderer[] meshRenderer;

    private AudioSource audioSourceHorn;

    [Header("Настройки камеры")]
	[Range(0f, 30f)] public float distance = 6f;
	[Range(0f, 10f)] public float height = 2.5f;
	[Range(-10, 10)] public float targetForwardOffset = 0f;
	[Range(-5f, 5f)] public float targetUpOffset = 1.25f;
	[Range(0f, 1f)] public float angleFollowStrength = 0f;
	[Range(0f, 1f)] public float smoothing = 0.2f;

	/// <summary>
	/// Maintained only on the car this client owns, through the Water-tagged trigger callbacks.
	/// </summary>
	[HideInInspector] public bool isWater;

    /// <summary>
    /// Original wheel radius, captured on the first pressure change and then kept, so every preset
    /// is relative to the initial size rather than to an already shrunk one.
    /// </summary>
    private float defaultRaduis;

    void Start()
    {
        audioSourceHorn = transform.Find("Audio/Horn").GetComponent<AudioSource>();
    }

    public void Horn(bool isMine)
    {
        if (audioSourceHorn != null)
        {
            audioSourceHorn.Play();
        }
        // Only a call with isMine true broadcasts, and only to others, passing the local actor
        // number. Calls with isMine false just play the sound locally.
        if (isMine && Photon.Pun.PhotonNetwork.IsConnected)
        {
            DataSend.photonView.RPC("SendHorn", Photon.Pun.RpcTarget.Others, Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isMine)
        {
            if (other.tag == "Water")
            {
                isWater = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (isMine)
        {
            if (other.tag == "Water")
            {
                isWater = false;
            }
        }
    }

    public void Pressure(int barId)
    {
        StartCoroutine(changePressure(uTireManager.GetVehicle(GetComponent<Rigidbody>()), barId));
       
    }

    public IEnumerator changePressure(Vehicle vehicle, int barId)
    {
        VehicleController vehicleController = MainScript.car.GetComponent<VehicleController>();
        WheelMeshConnection[] wmc = new WheelMeshConnection[vehicle.wheels.Length];
        List<Wheel> wheels = vehicleController.Wheels;
        for (int i = 0; i < wheels.Count; i++)
        {
            wmc[i] = uTireManager.GetWheelMeshConnection(vehicle.wheels[i].iWheel.wheelObject);
        }

        // All wheels are interpolated from the first wheel's current pressure.
        float startPressure = wmc[0].tirePressure;
        float targetPressure = 0.0f;

        transform.Find("Audio").Find("Deflate").gameObject.SetActive(true);
        AudioSource deflateSFXSource = transform.Find("Audio").Find("Deflate").GetComponent<AudioSource>();
        if (!deflateSFXSource.isPlaying)
        {
            deflateSFXSource.Play();
        }

        for (int i = 0; i < vehicleController.Wheels.Count; i++)
        {
            if (defaultRaduis == 0)
            {
                // Only the first wheel's radius is stored, since the check fails once
                // defaultRaduis is set.
                defaultRaduis = vehicleController.Wheels[i].wheelController.radius;
            }
        }

        float newRadius = 0f;
        float slipCoef = 1f;

        switch (barId)
        {
            case 0:
            // Any unknown barId falls back to full pressure and the original radius. For example,
            // with a radius of 0.5, bar 1 gives about 0.385 and slip 0.8, and bar 2 gives about
            // 0.333 and slip 0.75.
            default:
                targetPressure = 1f;
                newRadius = defaultRaduis;
                slipCoef = 1f;
                break;
            case 1:
                targetPressure = 0.5f;
                newRadius = defaultRaduis / 1.3f;
                slipCoef = 0.8f;
                break;
            case 2:
                targetPressure = 0.2f;
                newRadius = defaultRaduis / 1.5f;
                slipCoef = 0.75f;
                break;
        }

        float t = 0;

        // t grows by frame time, so the loop runs for roughly one second. Lerp clamps t, so
        // pressure ends exactly at its target.
        while (t < 1)
        {
            t += Time.deltaTime;
            for (int i = 0; i < wmc.Length; i++)
            {
                wmc[i].SetPressure(Mathf.Lerp(startPressure, targetPressure, t));
                // Each frame closes at most a tenth of the remaining radius gap, so the radius
                // approaches newRadius without necessarily reaching it when the loop ends.
                vehicleController.Wheels[i].wheelController.radius = Mathf.Lerp(vehicleController.Wheels[i].wheelController.radius, newRadius, t/10);
                vehicleController.Wheels[i].wheelController.forwardFriction.slip = slipCoef;
            }
            yield return new WaitForEndOfFrame();
        }

        // Cleared when the deflation finishes.
        MainScript.isPressureDisable = false;
        deflateSFXSource.Stop();
        deflateSFXSource.gameObject.SetActive(false);

    }

    // Проверка, загружен ли данный груз в машину
    public bool IsCargo(CargoInfo.CargoName cargoName, bool isMine = true)
    {
        // Inactive children are counted too, so cargo hidden by DisableAllCargo still matches. An
        // empty list returns false.
        int cCount = MainScript.car.transform.Find("Body").Find("Cargos").childCount;
        for (int i = 0; i < cCount; i++)
        {
            GameObject cargoObj = MainScript.car.transform.Find("Body").Find("Cargos").GetChild(i).gameObject;
            if (cargoObj.GetComponent<CargoInfo>().cargoName == cargoName)
            {
                return true;
            }
        }

        return false;
    }

    public void ActivateCargo(CargoInfo.CargoName cargoName, bool isMine = true)
    {
    }



    // Удалить все груза в машине
    public void DisableAllCargo(bool isMine = true)
    {
        int cargosChildCount = this.transform.Find("Body").Find("Cargos").childCount;
        Transform cargosList = this.transform.Find("Body").Find("Cargos");
        for (int i = 0; i < cargosChildCount; i++)
        {
            // Cargo objects are deactivated, not destroyed, so childCount stays valid through the
            // loop.
            cargosList.GetChild(i).gameObject.SetActive(false);
        }
    }
}
