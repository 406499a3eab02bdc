using UnityEngine;

/// <summary>
/// Окно интерфейса (страница, попап, прелоадер): показывается и скрывается целиком,
/// видимость окна - это активность его объекта.
/// </summary>
public class WindowPage : MonoBehaviour
{
    // Показать окно
    public void EnableWin()
    {
        gameObject.SetActive(true);
    }

    // Скрыть окно (объект остаётся в сцене и может быть показан снова)
    public void DisableWin()
    {
        gameObject.SetActive(false);
    }

    // Скрыть окно и удалить его объект (одноразовые окна, например строки FastMessage)
    public void DisableAndDestroyWin()
    {
        DisableWin();
        Destroy(gameObject);
    }
}
