// Stand-in for MD_Plugin's MDM_InteractiveLandscape: a ground mesh that cars deform. It keeps
// the points where it was deformed instead of changing a mesh.
using System.Collections.Generic;
using UnityEngine;

namespace MD_Plugin
{
    public class MDM_InteractiveLandscape : MonoBehaviour
    {
        /// <summary>
        /// Stand-in hook: every point deformed so far.
        /// </summary>
        public List<Vector3> modifiedPoints = new List<Vector3>();

        public void MD_PUBLIC_FUNCT_ModifyMesh(MDM_RaycastEvent raycastEvent)
        {
            modifiedPoints.Add(raycastEvent.hitPoint);
        }
    }
}
