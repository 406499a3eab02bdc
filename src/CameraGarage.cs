using UnityEngine;

/// <summary>
/// The garage camera: placed nearer or farther by the size of the car.
/// </summary>
public class CameraGarage : MonoBehaviour
{
    [Header("Camera position by car type")]
    public Vector3 posNormal;
    public Vector3 posHeavy;

    // A heavy car is bigger, so the camera moves back; other types are placed as a normal car.
    public void ChangeTypeCar(CarInfo.CarType carType)
    {
        if (carType == CarInfo.CarType.heavy)
        {
            transform.localPosition = posHeavy;
        }
        else
        {
            transform.localPosition = posNormal;
        }
    }
}
