/*
 * Starts refuelling through the ScreenText on the MAIN object when the player enters the trigger,
 * at the inspector rate of 0.1 to 2. Exit stops it with rate 0.
 */
using UnityEngine;

public class FuelStation : MonoBehaviour
{
    [SerializeField] bool isEmpty;
    [SerializeField, Range(0.1f, 2f)] float speedFuel;

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player")
            GameObject.Find("MAIN").GetComponent<ScreenText>().ReFuel(true, speedFuel);
    }

    private void OnTriggerExit(Collider other) {
        if(other.tag == "Player"){
            GameObject.Find("MAIN").GetComponent<ScreenText>().ReFuel(false, 0);
        }
    }
}
