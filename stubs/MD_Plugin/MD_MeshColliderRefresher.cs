// Stand-in for MD_Plugin's MD_MeshColliderRefresher: refreshes a deformed mesh's collider while
// enabled. There are no colliders to refresh, so it only has its enabled switch.
using UnityEngine;

namespace MD_Plugin
{
    public class MD_MeshColliderRefresher : MonoBehaviour
    {
    }
}
