/*
 * Shows MainScript's support window with ownerId and crashId while a Player-tagged collider is
 * inside this trigger, and hides it when that collider leaves.
 */
using UnityEngine;

public class SupportCollider : MonoBehaviour
{
    [HideInInspector]
    public int ownerId;
    [HideInInspector]
    public int crashId;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player") GameObject.Find("MAIN").GetComponent<MainScript>().ShowSupportWin(true, ownerId, crashId);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player") GameObject.Find("MAIN").GetComponent<MainScript>().ShowSupportWin(false, ownerId, crashId);
    }
}
