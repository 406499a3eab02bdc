// Stand-in for PELLANOR vehicle physics' CameraChanger: a list of camera objects of which one is
// active. NextCamera activates the next one (wrapping round) and then calls callbackScript.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PELLANOR.VehiclePhysics
{
    public class CameraChanger : MonoBehaviour
    {
        public List<GameObject> vehicleCameras = new List<GameObject>();
        public int currentCamera;
        public UnityEvent callbackScript = new UnityEvent();

        public void NextCamera()
        {
            if (vehicleCameras.Count == 0)
            {
                return;
            }
            currentCamera = (currentCamera + 1) % vehicleCameras.Count;
            for (int i = 0; i < vehicleCameras.Count; i++)
            {
                vehicleCameras[i].SetActive(i == currentCamera);
            }
            callbackScript.Invoke();
        }
    }
}
