using UnityEngine;

public class WheelModel : MonoBehaviour
{
    public float radius;

    public float width;

    public float mass;

    public float rimOffset;

    void OnEnable()
    {
        // Only the x scale of the parent is used, so the car is assumed to be scaled uniformly.
        float scaleOfCar = transform.parent.localScale.x;

        // This runs on every enable, so disabling and re-enabling the wheel multiplies the radius
        // again.
        radius *= scaleOfCar;
    }
}
