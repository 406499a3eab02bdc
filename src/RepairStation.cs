/*
 * Trigger zone that starts repair on MAIN's ScreenText at speedRepair when a "Player"-tagged
 * collider enters, and stops it on exit.
 */
using UnityEngine;

public class RepairStation : MonoBehaviour
{
    [SerializeField]
    private bool isEmpty;

    [Range(0.1f, 2f), SerializeField]
    private float speedRepair = 1f;    

    private void OnTriggerEnter(Collider other)
    {
        
        if (other.tag == "Player")
        {
            GameObject.Find("MAIN").GetComponent<ScreenText>().Repair(true, speedRepair);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Stopping also makes ScreenText call DamageSystem.Damage(true) on MAIN.
            GameObject.Find("MAIN").GetComponent<ScreenText>().Repair(false);
        }
    }
}
