/*
 * Deforms this dirt surface's mesh only while the player is inside its trigger. On entry it
 * activates the car's RaycastsDirt child, enables the landscape and collider refresher, and wires
 * each car raycast event to deform the landscape. Exit undoes all of this. Entry and exit must
 * alternate, because each entry adds a fresh set of listeners.
 */
using UnityEngine;
using MD_Plugin;

public class DirtPlane : MonoBehaviour
{
    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player"){
            MainScript.car.transform.Find("RaycastsDirt").gameObject.SetActive(true);
            MDM_InteractiveLandscape landscape = GetComponent<MDM_InteractiveLandscape>();
            landscape.enabled = true;
            GetComponent<MD_MeshColliderRefresher>().enabled = true;
            CarInfo carInfo =  other.transform.root.GetComponent<CarInfo>();
            for(int i = 0; i < carInfo.mDM_RaycastEvent.Length; i++){
                // Copied to a local so each lambda captures its own element; capturing i would
                // give every listener the loop's final value.
                MDM_RaycastEvent raycats = carInfo.mDM_RaycastEvent[i];
                carInfo.mDM_RaycastEvent[i].ppEventAfterRaycast.AddListener(() => {
                    landscape.MD_PUBLIC_FUNCT_ModifyMesh(raycats);
                });
            }
        }
    }
    
    private void OnTriggerExit(Collider other) {
        if(other.tag == "Player"){
            MainScript.car.transform.Find("RaycastsDirt").gameObject.SetActive(false);
            MDM_InteractiveLandscape landscape = GetComponent<MDM_InteractiveLandscape>();
            landscape.enabled = false;
            GetComponent<MD_MeshColliderRefresher>().enabled = false;
            CarInfo carInfo =  other.transform.root.GetComponent<CarInfo>();
            for(int i = 0; i < carInfo.mDM_RaycastEvent.Length; i++){
                // Removes every listener added from script to these events, not only the ones this
                // plane added.
                carInfo.mDM_RaycastEvent[i].ppEventAfterRaycast.RemoveAllListeners();
            }
        }
    }
}
