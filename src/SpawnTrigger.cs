/*
 * Tracks whether a "PlayerMP"-tagged collider occupies this trigger, through isEmpty.
 */
using UnityEngine;

public class SpawnTrigger : MonoBehaviour {

    public bool isEmpty = true;

    /// <summary>
    /// Any other collider staying inside sets true again. With mixed colliders the value depends on
    /// which stay callback ran last.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PlayerMP"))
        {
            isEmpty = false;
        }
        else
        {
            isEmpty = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerMP"))
        {
            isEmpty = true;
        }
    }
}
