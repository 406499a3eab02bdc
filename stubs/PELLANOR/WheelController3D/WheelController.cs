// Stand-in for PELLANOR's WheelController3D wheel component. It holds the tyre, friction and
// contact values the game reads and writes; there is no physics, so isGrounded, angularVelocity
// and steerAngle are values that the vehicle stand-in or a test sets.
using UnityEngine;

namespace PELLANOR.WheelController3D
{
    public class WheelController : MonoBehaviour
    {
        public enum FrictionPreset
        {
            TarmacDry,
            Ice,
        }

        /// <summary>
        /// Grip along one direction: forceCoefficient scales the force, slip is the current slip.
        /// </summary>
        [System.Serializable]
        public class Friction
        {
            public float forceCoefficient = 1f;
            public float slip;
        }

        public float tireRadius = 0.4f;
        public float tireWidth = 0.25f;
        public float mass = 20f;
        public float rimOffset;
        public bool isSteer;

        public Friction fFriction = new Friction();
        public Friction sFriction = new Friction();

        public bool isGrounded;
        public float steerAngle;
        public float angularVelocity;

        /// <summary>
        /// The wheel's visual model; may be null.
        /// </summary>
        public GameObject Visual;

        public FrictionPreset activeFrictionPreset = FrictionPreset.TarmacDry;

        public float radius
        {
            get { return tireRadius; }
            set { tireRadius = value; }
        }

        public Friction forwardFriction
        {
            get { return fFriction; }
        }

        public Friction sideFriction
        {
            get { return sFriction; }
        }

        public void SetActiveFrictionPreset(FrictionPreset preset)
        {
            activeFrictionPreset = preset;
        }
    }
}
