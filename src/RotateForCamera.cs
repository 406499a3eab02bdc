/*
 * Turns the object to face the main camera every frame. Unless dontDestroy is set, the object
 * removes itself in the Garage scene, when Photon is offline, or when its root PhotonView belongs
 * to the local player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class RotateForCamera : MonoBehaviour
{
    private GameObject Camera3D;

    [SerializeField]
    private bool dontDestroy;
    
    void OnEnable()
    {
        if (!dontDestroy)
        {
            // Short-circuit order means the PhotonView lookup runs only when connected and outside
            // the Garage.
            if (SceneManager.GetActiveScene().name == "Garage" || PhotonNetwork.IsConnected == false || transform.root.GetComponent<PhotonView>().IsMine)
            {
                Destroy(gameObject);
            }                
        }
    }

    void Update()
    {

        transform.LookAt(Camera.main.transform);

    }


}
