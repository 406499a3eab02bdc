using UnityEngine;

/// <summary>
/// The bonus code page of the garage (object "BonusCode"): a wait window for the server's answer
/// and the window with the result of the code.
/// </summary>
public class BonusCode : MonoBehaviour
{
    // Shown while the request runs.
    public WindowPage loader;
    // The result window.
    public WindowPage resultPage;
}
