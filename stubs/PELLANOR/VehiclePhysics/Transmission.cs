// Stand-in for PELLANOR vehicle physics' transmission: type, differential and the current gear
// (-reverseGears .. forwardGears, 0 is neutral). A shift changes the gear in manual mode only.
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class Transmission
    {
        public enum TransmissionType
        {
            Manual,
            Automatic,
        }

        public enum DifferentialType
        {
            Open,
            Locking,
        }

        public TransmissionType transmissionType = TransmissionType.Automatic;
        public DifferentialType differentialType = DifferentialType.Open;
        public int forwardGears = 6;
        public int reverseGears = 1;

        [SerializeField]
        private int gear;

        public int Gear
        {
            get { return gear; }
        }

        public void ShiftUp()
        {
            if (transmissionType == TransmissionType.Manual)
            {
                gear = Mathf.Min(gear + 1, forwardGears);
            }
        }

        public void ShiftDown()
        {
            if (transmissionType == TransmissionType.Manual)
            {
                gear = Mathf.Max(gear - 1, -reverseGears);
            }
        }
    }
}
