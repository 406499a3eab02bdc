/*
 * Destroys its own GameObject once isActive is set and target is null, which includes a target
 * that has been destroyed.
 */
using UnityEngine;

public class RopeLineRenderer : MonoBehaviour
{
    [HideInInspector]
    public GameObject target;
    [HideInInspector]
    public bool isActive;

    void Update()
    {
        if (isActive && target == null) Destroy(gameObject);
    }
}
