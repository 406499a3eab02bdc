// Stand-in for MD_Plugin's MDM_RaycastEvent: a ray from a car that, after each raycast, calls
// ppEventAfterRaycast. There is no physics, so nothing is cast on its own: a test reports a hit
// with RaycastHitAt, which stores the point and calls the event.
using UnityEngine;
using UnityEngine.Events;

namespace MD_Plugin
{
    public class MDM_RaycastEvent : MonoBehaviour
    {
        public UnityEvent ppEventAfterRaycast = new UnityEvent();

        /// <summary>
        /// The point the last raycast hit.
        /// </summary>
        public Vector3 hitPoint;

        /// <summary>
        /// Stand-in hook: a raycast hit at this point.
        /// </summary>
        public void RaycastHitAt(Vector3 point)
        {
            hitPoint = point;
            ppEventAfterRaycast.Invoke();
        }
    }
}
