using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    //Файл для динамической грязи - не используется
    public class Dirt : MonoBehaviour
    {
        /// <summary>
        /// These fields are never read in the class.
        /// </summary>
        float forwardVelocity;
        float forwardAcceleration;
        float load;
    }
}
