// Stand-in for PELLANOR vehicle physics' fuel module: a tank whose amount is a plain value, as in
// the plugin. The vehicle stand-in burns ConsumptionLitersPer100Kilometers over the distance that a
// running engine drives, down to an empty tank.
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class Fuel
    {
        public float capacity = 50f;

        [SerializeField]
        private float fuelAmount = 50f;

        /// <summary>
        /// Litres used per 100 km driven.
        /// </summary>
        public float ConsumptionLitersPer100Kilometers = 10f;

        public float amount
        {
            get { return fuelAmount; }
            set { fuelAmount = value; }
        }

        /// <summary>
        /// Burns the fuel for the given distance in metres.
        /// </summary>
        public void Burn(float metres)
        {
            amount = Mathf.Max(0f, amount - ConsumptionLitersPer100Kilometers * metres / 100000f);
        }
    }
}
