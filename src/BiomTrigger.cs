/*
 * Makes a trigger volume act as a ground zone of the given biome type for the player's car. When a
 * Player-tagged collider enters, the zone's speed and power percentages are applied as negatives
 * through ChangeTuning along with the biome's friction. Leaving resets both to zero and to the
 * none friction, and dirt zones also call DirtCar. In water, a Snorkel-tagged collider that stays
 * more than 5 seconds raises one water crash per entry, and the player's height above the trigger
 * is fed to setSlip on every stay callback.
 */
using PELLANOR.VehiclePhysics;
using UnityEngine;

public class BiomTrigger : MonoBehaviour
{
    public BiomTrigger.BiomType biomType;
    public float speedLimiterPercent = 4f;
    public float maxPowerPercent;
    [SerializeField]
    private float offsetSnorkel;
    private float timerDie;
    private bool oneCheck;

    private Transform snorkelCarCache;

    private VehicleController vehicleControllerCache;

    private Transform snorkelCar
    {
        get
        {
            // ReferenceEquals bypasses Unity's null override, so the lookup runs only while the
            // field is truly unassigned.
            if (object.ReferenceEquals(this.snorkelCarCache, null))
                this.snorkelCarCache = MainScript.car.GetComponent<CarInfo>().snorkelPoint;
            return this.snorkelCarCache;
        }
    }

    private VehicleController vehicleController
    {
        get
        {
            if (object.ReferenceEquals(this.vehicleControllerCache, null))
                this.vehicleControllerCache = MainScript.car.GetComponent<VehicleController>();
            return this.vehicleControllerCache;
        }
    }

    public enum BiomType
    {
        none,
        sand,
        dirt,
        water,
        ice,
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            MainScript.car.transform.Find("ParticleVisuals").gameObject.SetActive(true);
            this.timerDie = 0f;
            // Resetting here lets the snorkel crash fire again on the next visit.
            this.oneCheck = true;
            ChangeTuning changeTuning = MainScript.car.GetComponent<ChangeTuning>();
            // With the default of 4, percentBiomSpeed becomes -4.
            changeTuning.percentBiomSpeed = -this.speedLimiterPercent;
            changeTuning.percentBiomPower = -this.maxPowerPercent;
            changeTuning.SetParams();
            changeTuning.SetFriction(true, this.biomType);
            if (this.biomType == BiomTrigger.BiomType.dirt)
                MainScript.car.GetComponent<DirtCar>().EnterDirt();
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (!collider.CompareTag("Player"))
            return;
        MainScript.car.transform.Find("ParticleVisuals").gameObject.SetActive(false);
        this.timerDie = 0f;
        this.oneCheck = true;
        ChangeTuning changeTuning = MainScript.car.GetComponent<ChangeTuning>();
        changeTuning.percentBiomSpeed = 0f;
        changeTuning.percentBiomPower = 0f;
        changeTuning.SetParams();
        changeTuning.SetFriction(false, BiomTrigger.BiomType.none);
        if (this.biomType != BiomTrigger.BiomType.dirt)
            return;
        MainScript.car.GetComponent<DirtCar>().ExitDirt();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Snorkel") && this.biomType == BiomTrigger.BiomType.water)
        {
            // Accumulates only while a snorkel collider stays inside, and is reset when the player
            // enters or exits.
            this.timerDie += Time.deltaTime;
            if (this.oneCheck && this.timerDie > 5f)
            {
                GameObject.Find("MAIN").GetComponent<CrashesController>().Crashes(CrashesController.TypeCrashes.gydroforceWater);
                this.oneCheck = false;
            }
        }
        if (!other.CompareTag("Player"))
            return;
        // For example, a car at y 10.5 in a trigger placed at y 10 passes 0.5.
        float height = other.transform.position.y - this.transform.position.y;
        MainScript.car.GetComponent<ChangeTuning>().setSlip(height);
    }
}
