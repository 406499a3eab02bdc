// Stand-in for PELLANOR vehicle physics' DesktopInputManager: holds the vehicle it sends
// keyboard input to. The game drives the car from its own on-screen controls, so the stand-in
// reads no keys.
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    public class DesktopInputManager : MonoBehaviour
    {
        public VehicleController vehicleController;
    }
}
