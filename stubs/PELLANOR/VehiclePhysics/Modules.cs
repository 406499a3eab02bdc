// Stand-ins for the small PELLANOR vehicle physics modules the game touches: brakes, sound and
// the driver's shift input. Plain values.
namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class Brakes
    {
        public float maxTorque = 3000f;
        public float frictionTorque = 50f;
    }

    [System.Serializable]
    public class Sound
    {
        public float masterVolume = 1f;
    }

    /// <summary>
    /// Shift requests; VehicleController carries each out on its next Update and clears it.
    /// </summary>
    [System.Serializable]
    public class VehicleInput
    {
        public bool ShiftUp;
        public bool ShiftDown;
    }
}
