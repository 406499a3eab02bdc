/*
 * Turns the vehicle's damage into a smoke effect and, at full damage, a crash. Update polls Damage
 * every 15 seconds, and Remont scales the stored damage down and re-checks at once. Damage maps
 * the damage percentage to one of five smoke stages, which Action applies to the car's smoke
 * particle system. isFull is the only state carried from one check to the next.
 */
using UnityEngine;
using PELLANOR.VehiclePhysics;
using System;

public class DamageSystem : MonoBehaviour
{
    /// <summary>
    /// Time.time at which the next periodic check runs; starting at zero makes the first check
    /// happen on the first Update.
    /// </summary>
    float timerUpdate;
    int stage;
    private VehicleController vehicleController;
    /// <summary>
    /// Stays true only until Action first runs. Damage switches the smoke off below 30% only while
    /// this is false, so an undamaged car at start triggers no disable call.
    /// </summary>
    private bool isFull = true;


    // Start is called before the first frame update
    void Start()
    {
        // Caches the controller of the car held by MainScript.car. Remont and Damage depend on it,
        // so that car must exist before Start runs.
        vehicleController = MainScript.car.GetComponent<VehicleController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > timerUpdate){
            timerUpdate = Time.time + 15f;
            Damage();
        }
    }

    /// <summary>
    /// Leaves percent % of the damage: Damage 500 with Remont(80) becomes 400, and Remont(0)
    /// clears it.
    /// </summary>
    public void Remont(float percent = 80f){
        // The percent is applied to the raw Damage value. Damage(true) then re-evaluates the smoke
        // stage immediately instead of waiting for the next 15-second tick.
        vehicleController.damage.Damage = vehicleController.damage.Damage / 100f * percent;
        Damage(true);
    }

    public void Damage(bool isRepair = false)
    {
        // Scaled by 100 so the bands read in percent: a DamagePercent of 0.65 gives 65 and selects
        // smoke2.
        float damageVal = vehicleController.damage.DamagePercent * 100f;

        // Each band includes its lower bound and excludes its upper one, so exactly 30 gives
        // smoke1 and exactly 80 gives smoke4.
        if(!isFull && damageVal < 30f){
            isFull = true;
            Action("smoke_disable");
        } else if (damageVal >= 30f && damageVal < 50f){
            Action("smoke1");
        } else if (damageVal >= 50f && damageVal < 70f){
            Action("smoke2");
        } else if (damageVal >= 70f && damageVal < 80f){
            Action("smoke3");
        } else if (damageVal >= 80f && damageVal < 100f){
            Action("smoke4");
        } else if (damageVal >= 100f){
            Action("smoke5");
            // The crash is raised on every 15-second check for as long as damage stays at 100 or
            // more, and it needs a CrashesController on this object.
            GetComponent<CrashesController>().Crashes(CrashesController.TypeCrashes.damages);
        }
    }

    /// <summary>
    /// Each case fetches the smoke ParticleSystem from the car's CarInfo. The stages differ only in
    /// start lifetime and colour: 0.5 s, 1 s and 2 s in white for stages one to three, and 2 s in
    /// black for four and five. An unknown string changes nothing but isFull.
    /// </summary>
    void Action(string action){
        // Set on every call, including smoke_disable, so the true value Damage assigns just before
        // it is cleared again.
        isFull = false;
        var emission = new ParticleSystem.EmissionModule();
        ParticleSystem fog = null;
        switch(action){
            case "smoke_disable":
                fog = MainScript.car.GetComponent<CarInfo>().smokeParticleSystem;
                // The EmissionModule is a handle onto the particle system, so setting enabled on
                // this local copy takes effect on the system itself.
                emission = fog.emission;
                // Deactivates the object as well as stopping emission, and the smoke cases
                // re-activate it before they enable emission.
                fog.gameObject.SetActive(false);
                emission.enabled = false;
            break;

            case "smoke1":
                fog = MainScript.car.GetComponent<CarInfo>().smokeParticleSystem;
                emission = fog.emission;
                fog.gameObject.SetActive(true);
                emission.enabled = true;
                fog.startLifetime = 0.5f;
                fog.startColor = Color.white;
            break;

            case "smoke2":
                fog = MainScript.car.GetComponent<CarInfo>().smokeParticleSystem;
                emission = fog.emission;
                fog.gameObject.SetActive(true);
                emission.enabled = true;
                fog.startLifetime = 1f;
                fog.startColor = Color.white;
            break;

            case "smoke3":
                fog = MainScript.car.GetComponent<CarInfo>().smokeParticleSystem;
                emission = fog.emission;
                fog.gameObject.SetActive(true);
                emission.enabled = true;
                fog.startLifetime = 2f;
                fog.startColor = Color.white;
            break;

            case "smoke4":
                fog = MainScript.car.GetComponent<CarInfo>().smokeParticleSystem;
                emission = fog.emission;
                fog.gameObject.SetActive(true);
                emission.enabled = true;
                fog.startLifetime = 2f;
                fog.startColor = Color.black;
            break;

            case "smoke5":
                fog = MainScript.car.GetComponent<CarInfo>().smokeParticleSystem;
                emission = fog.emission;
                fog.gameObject.SetActive(true);
                emission.enabled = true;
                fog.startLifetime = 2f;
                fog.startColor = Color.black;
            break;
        }
    }
}
