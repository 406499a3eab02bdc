using UnityEngine;

/// <summary>
/// Страница бонус-кода в гараже (объект "BonusCode"): окно ожидания ответа сервера
/// и окно с результатом ввода кода.
/// </summary>
public class BonusCode : MonoBehaviour
{
    // Прелоадер, пока идёт запрос
    public WindowPage loader;
    // Окно с результатом
    public WindowPage resultPage;
}
