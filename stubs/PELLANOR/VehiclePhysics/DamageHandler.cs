// Stand-in for PELLANOR vehicle physics' damage module: the damage taken and the damage the car
// allows. There are no collisions; the game and tests set Damage.
namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class DamageHandler
    {
        public float allowedDamage = 1000f;
        public float Damage;

        /// <summary>
        /// Damage as a fraction of allowedDamage (0 when nothing is allowed).
        /// </summary>
        public float DamagePercent
        {
            get { return allowedDamage > 0f ? Damage / allowedDamage : 0f; }
        }
    }
}
