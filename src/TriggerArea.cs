/*
 * Shows goArea while a "Player"-tagged collider is inside and hides it otherwise. isReverse
 * inverts both states, starting from Awake.
 */
using UnityEngine;

public class TriggerArea : MonoBehaviour
{
    [SerializeField]
    private GameObject goArea;
    [SerializeField]
    private bool isReverse;

    private void Awake()
    {
        goArea.SetActive(isReverse);
    }

    private void OnTriggerEnter(Collider other)
    {
        
        if (other.CompareTag("Player"))
        {
            goArea.SetActive(!isReverse);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        
        if (other.CompareTag("Player"))
        {
            goArea.SetActive(isReverse);
        }
    }
}
