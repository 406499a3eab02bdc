/*
 * Drives the driving HUD. Every frame it updates the damage text and bar. Once a second it updates
 * the fuel readout, applies refuelling and repair, and checks the Photon connection once. ReFuel
 * and Repair only set flags and speeds, and Update applies their effect over time. The fuel text
 * shows either the tank amount or a three-sample average of consumption.
 */
using PELLANOR.VehiclePhysics;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class ScreenText : MonoBehaviour {
    public Text damageText, fuelText;

    [HideInInspector]
    private bool isConsumption;
    private VehicleController vehicleController;

    private float timerUpdate;
    /// <summary>
    /// Ring of the last three per-second consumption readings; consumId is the next slot.
    /// </summary>
    private float[] consumArray = new float[3];
    private int consumId;
    private float lastConsum;

    [SerializeField]
    private Image fuelIcon;

    private bool isReFuel;
    private float reFuelSpeed;

    public Image damageLine;

    private bool isRepair;
    private float repairSpeed;

    private bool isDisconnect;
    void Start () {
        // The vehicle is taken from MainScript.car here, so the car must exist before Start runs.
        vehicleController = MainScript.car.GetComponent<VehicleController>();
	}
    public void FuelMode()
    {
        
        isConsumption = !isConsumption;

        // The chosen value is truncated to one decimal place, e.g. 12.37 shows as 12.3.
        fuelText.text = ((int)((isConsumption ? vehicleController.fuel.ConsumptionLitersPer100Kilometers : vehicleController.fuel.amount) * 10) / 10f) + "Л";
    }

    public void ReFuel(bool isStart, float speed = 0)
    {
        isReFuel = isStart;
        reFuelSpeed = speed;
        // Clearing the green channel resets the icon tint that Update pulses while refuelling.
        if (!isStart)
        {
            Color color = fuelIcon.color;            
            color.g = 0;
            fuelIcon.color = color;
        }
    }

    public void Repair(bool isStart, float speed = 0)
    {
        isRepair = isStart;
        repairSpeed = speed;
        if (!isStart)
        {            
            GameObject.Find("MAIN").GetComponent<DamageSystem>().Damage(true);
        }
    }

	void Update () {
        damageText.text = Mathf.Round(vehicleController.damage.DamagePercent * 100) + "%";

        damageLine.fillAmount = vehicleController.damage.DamagePercent;
        // timerUpdate limits the block below to once per second.
        if (Time.time > timerUpdate)
        {
            timerUpdate = Time.time + 1;

            if (!isConsumption)
            {
                
                fuelText.text = ((int)(vehicleController.fuel.amount * 10) / 10f) + "Л";
            }
            else
            {
                // Slots 0 and 1 only store readings. Filling slot 2 recomputes the average and
                // wraps. For example, readings 9, 10 and 11 show 10, and the shown value changes
                // only every third second.
                if (consumId != 2)
                {
                    consumArray[consumId] = vehicleController.fuel.ConsumptionLitersPer100Kilometers;
                    consumId++;
                }
                else
                {
                    consumArray[consumId] = vehicleController.fuel.ConsumptionLitersPer100Kilometers;
                    consumId = 0;
                    lastConsum = (consumArray[0] + consumArray[1] + consumArray[2]) / 3;
                }

                fuelText.text = ((int)(lastConsum * 10) / 10f) + "Л";
            }

            if (isReFuel)
            {
                // Adds 5 × reFuelSpeed litres each second, up to the capacity, so the final step
                // fills the tank and ends the refuelling.
                vehicleController.fuel.amount = Mathf.Min(vehicleController.fuel.amount + 5 * reFuelSpeed, vehicleController.fuel.capacity);
                if (vehicleController.fuel.amount >= vehicleController.fuel.capacity)
                {
                    isReFuel = false;
                    Color color = fuelIcon.color;
                    color.g = 0;
                    fuelIcon.color = color;
                    print("Заправлено");
                }
            }

            if (isRepair)
            {
                // Each second removes allowedDamage/20 × repairSpeed. Once DamagePercent reaches
                // 0.05 or less, damage is set to exactly 0 and repair stops.
                vehicleController.damage.Damage -= (vehicleController.damage.allowedDamage / 20) * repairSpeed;
                if (vehicleController.damage.DamagePercent <= 0.05f)
                {
                    isRepair = false;
                    vehicleController.damage.Damage = 0;
                    print("Отремонтировано");
                }
            }

            // isDisconnect makes DisconnectPhoton run only once. It needs a MainScript on this
            // same object.
            if(PhotonNetwork.IsConnected == false && !isDisconnect)
            {
                isDisconnect = true;
                GetComponent<MainScript>().DisconnectPhoton();
            }
        }

        if (isReFuel)
        {
            Color color = fuelIcon.color;
            // While refuelling, the green channel moves back and forth between 0 and 0.35 to make
            // the icon blink.
            color.g = Mathf.PingPong(Time.time *2, 0.35f);
            fuelIcon.color = color;
        }

    }

}
