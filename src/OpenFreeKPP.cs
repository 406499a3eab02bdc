/*
 * Plays an open clip when a Player or PlayerMP collider is inside its trigger and a close clip
 * when one leaves; isStay keeps the open clip from restarting on every physics step.
 */
using UnityEngine;

public class OpenFreeKPP : MonoBehaviour
{
    [SerializeField] AnimationClip animOpen, animClose;
    bool isStay;

    private void OnTriggerStay(Collider other)
    {
        if (isStay == false)
        {
            if(other.CompareTag("Player") || other.CompareTag("PlayerMP"))
            {
                isStay = true;
                // Clips must be legacy for the Animation component to play them, and both are
                // added so their names are on the component.
                animOpen.legacy = true;
                animClose.legacy = true;
                GetComponent<Animation>().AddClip(animClose, animClose.name);
                GetComponent<Animation>().AddClip(animOpen, animOpen.name);
                GetComponent<Animation>().Play(animOpen.name);
            }            
        }        
    }

    private void OnTriggerExit(Collider other)
    {
        if(isStay == true)
        {
            if(other.CompareTag("Player") || other.CompareTag("PlayerMP"))
            {
                isStay = false;
                GetComponent<Animation>().Play(animClose.name);
            }
        }
    }
}
