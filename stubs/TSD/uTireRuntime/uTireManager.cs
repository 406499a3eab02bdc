// Stand-in for TSD uTire's uTireManager: the registry of vehicles whose tyres can deflate.
// A vehicle is registered under its rigidbody; registering the same rigidbody again replaces the
// earlier entry. The registry lives on the manager object (Instance).
using System.Collections.Generic;
using UnityEngine;

namespace TSD.uTireRuntime
{
    public class uTireManager : Singleton<uTireManager>
    {
        private readonly List<Vehicle> vehicles = new List<Vehicle>();

        public static void RegisterVehicle(Vehicle vehicle)
        {
            List<Vehicle> list = Instance.vehicles;
            list.RemoveAll(v => v.rigidBody == null || v.rigidBody == vehicle.rigidBody);
            list.Add(vehicle);
        }

        /// <summary>
        /// The vehicle registered for this rigidbody, or null.
        /// </summary>
        public static Vehicle GetVehicle(Rigidbody rigidBody)
        {
            foreach (Vehicle vehicle in Instance.vehicles)
            {
                if (vehicle.rigidBody != null && vehicle.rigidBody == rigidBody)
                {
                    return vehicle;
                }
            }
            return null;
        }

        /// <summary>
        /// The connection of a registered vehicle whose wheel is this object, or null.
        /// </summary>
        public static WheelMeshConnection GetWheelMeshConnection(Object wheelObject)
        {
            foreach (Vehicle vehicle in Instance.vehicles)
            {
                foreach (WheelMeshConnection connection in vehicle.wheels)
                {
                    if (connection.iWheel.wheelObject == wheelObject)
                    {
                        return connection;
                    }
                }
            }
            return null;
        }
    }
}
