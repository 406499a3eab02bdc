// Stand-in for the TBOrbit touch camera (orbit a target by dragging): the target it orbits and
// whether dragging is on. There is no touch input, so it only holds the two values.
using UnityEngine;

public class TBOrbit : MonoBehaviour
{
    public Transform target;
    public bool isActive = true;
}
