/*
 * Exposes one inspector flag for lightmap UV generation, off by default.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour {
    public bool generateLightmapUV = false;
}
