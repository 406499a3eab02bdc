// Stand-in for PELLANOR vehicle physics' Wheel: wraps one WheelController3D wheel and reads its
// contact, size and slip from it. The owning VehicleController sets vehicle, whose slip thresholds
// decide HasForwardSlip and HasSideSlip.
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class Wheel
    {
        public PELLANOR.WheelController3D.WheelController wheelController;

        [System.NonSerialized]
        public VehicleController vehicle;

        public PELLANOR.WheelController3D.WheelController WheelController
        {
            get { return wheelController; }
        }

        public Transform ControllerTransform
        {
            get { return wheelController.transform; }
        }

        /// <summary>
        /// The visual model's transform, or the controller's when the wheel has no visual.
        /// </summary>
        public Transform VisualTransform
        {
            get { return wheelController.Visual != null ? wheelController.Visual.transform : wheelController.transform; }
        }

        public bool IsGrounded
        {
            get { return wheelController.isGrounded; }
        }

        public float Radius
        {
            get { return wheelController.radius; }
        }

        public float Width
        {
            get { return wheelController.tireWidth; }
        }

        public float ForwardSlip
        {
            get { return wheelController.forwardFriction.slip; }
        }

        public float SideSlip
        {
            get { return wheelController.sideFriction.slip; }
        }

        /// <summary>
        /// Revolutions per minute from the wheel's angular velocity (rad/s). The stand-in has no
        /// jitter to smooth, so it is the plain value.
        /// </summary>
        public float SmoothRPM
        {
            get { return wheelController.angularVelocity * 60f / (2f * Mathf.PI); }
        }

        public bool HasForwardSlip
        {
            get { return vehicle != null && Mathf.Abs(ForwardSlip) > vehicle.forwardSlipThreshold; }
        }

        public bool HasSideSlip
        {
            get { return vehicle != null && Mathf.Abs(SideSlip) > vehicle.sideSlipThreshold; }
        }
    }

    [System.Serializable]
    public class Axle
    {
        public enum DifferentialType
        {
            Open,
            Locking,
        }

        [System.Serializable]
        public class Geometry
        {
            public float steerCoefficient;
        }

        public Wheel leftWheel = new Wheel();
        public Wheel rightWheel = new Wheel();
        public Geometry geometry = new Geometry();
        public DifferentialType differentialType = DifferentialType.Open;
    }
}
