/*
 * Keeps this object parented at the origin of the current main camera, and reattaches it each time
 * the camera changer fires its callback.
 */
using PELLANOR.VehiclePhysics;
using UnityEngine;
using UnityEngine.Events;

public class Snow : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GameObject.Find("MAIN").transform.Find("Cameras").GetComponent<CameraChanger>().callbackScript.AddListener(new UnityAction(AttachSnow));
        AttachSnow();
    }

    public void AttachSnow()
    {
        gameObject.transform.SetParent(GameObject.FindGameObjectWithTag("MainCamera").transform, false);
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
    }

}
