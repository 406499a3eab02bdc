using UnityEngine;

/// <summary>
/// Камера гаража: ставится ближе или дальше в зависимости от размера машины.
/// </summary>
public class CameraGarage : MonoBehaviour
{
    [Header("Позиция камеры по типу машины")]
    public Vector3 posNormal;
    public Vector3 posHeavy;

    // Тяжёлая машина крупнее, камера отходит дальше; остальные типы как обычная машина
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
