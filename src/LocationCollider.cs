/*
 * Shows the localized location name when an object tagged Player enters this trigger.
 */
using UnityEngine;


public class LocationCollider : MonoBehaviour
{
    [SerializeField]
    string langName;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameObject.Find("MAIN").GetComponent<Messages>().DisableLocationName(langName);
        }
    }
}
