// Stand-in for PELLANOR vehicle physics' on-screen steering wheel: its graphic and its angle.
// GetClampedValue gives the angle as a fraction of maximumSteeringAngle, clamped to -1..1.
// There is no touch input; a test sets wheelAngle.
using UnityEngine;
using UnityEngine.UI;

namespace PELLANOR.VehiclePhysics
{
    public class SteeringWheel : MonoBehaviour
    {
        public Graphic steeringWheelGraphic;
        public float maximumSteeringAngle = 200f;
        public float wheelAngle;

        public float GetClampedValue()
        {
            if (maximumSteeringAngle <= 0f)
            {
                return 0f;
            }
            return Mathf.Clamp(wheelAngle / maximumSteeringAngle, -1f, 1f);
        }
    }
}
