// Stand-in for TSD uTire's Vehicle, WheelMeshConnection and wheel wrapper: they keep what they
// are given. A connection pairs a wheel controller with its tyre mesh and holds the tyre
// pressure (1 full, 0 flat).
using System.Collections.Generic;
using UnityEngine;
using PELLANOR.WheelController3D;

namespace TSD.uTireRuntime
{
    public enum Measurement
    {
        KPH,
    }

    /// <summary>
    /// The wheel a connection drives; wheelObject is the wheel component itself.
    /// </summary>
    public interface IWheel
    {
        Object wheelObject { get; }
    }

    public class WheelMeshConnection
    {
        private class ControllerWheel : IWheel
        {
            private readonly WheelController controller;

            public ControllerWheel(WheelController controller)
            {
                this.controller = controller;
            }

            public Object wheelObject
            {
                get { return controller; }
            }
        }

        public IWheel iWheel;
        public MeshRenderer tireMesh;
        public float tirePressure = 1f;

        public WheelMeshConnection(WheelController wheelController, MeshRenderer tireMesh)
        {
            iWheel = new ControllerWheel(wheelController);
            this.tireMesh = tireMesh;
        }

        public void SetPressure(float pressure)
        {
            tirePressure = Mathf.Clamp01(pressure);
        }
    }

    public class Vehicle
    {
        public Rigidbody rigidBody;
        public WheelMeshConnection[] wheels;
        public float deflateSpeed;
        public float maxSteeringAngle;
        public float minimumSpeed;
        public float maximumSpeed;
        public Measurement measurement;
        public float flatTireRadiusMultiplier = 1f;

        public Vehicle(Rigidbody rigidBody, List<WheelMeshConnection> wheels, float deflateSpeed, float maxSteeringAngle,
            float minimumSpeed, float maximumSpeed, Measurement measurement)
        {
            this.rigidBody = rigidBody;
            this.wheels = wheels.ToArray();
            this.deflateSpeed = deflateSpeed;
            this.maxSteeringAngle = maxSteeringAngle;
            this.minimumSpeed = minimumSpeed;
            this.maximumSpeed = maximumSpeed;
            this.measurement = measurement;
        }
    }
}
