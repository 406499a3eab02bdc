using UnityEngine;

public class WheelModel : MonoBehaviour
{
    public float radius;

    public float width;

    public float mass;

    public float rimOffset;

    void Awake()
    {
        // Only the x scale of the parent is used, so the car is assumed to be scaled uniformly.
        float scaleOfCar = transform.parent.localScale.x;

        // Awake runs once, so re-enabling the wheel does not scale the radius again.
        radius *= scaleOfCar;
    }
}
