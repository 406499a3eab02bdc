using UnityEngine;

/// <summary>
/// A window of the interface (page, popup, preloader), shown and hidden whole: the window is
/// visible while its object is active.
/// </summary>
public class WindowPage : MonoBehaviour
{
    // Shows the window.
    public void EnableWin()
    {
        gameObject.SetActive(true);
    }

    // Hides the window; the object stays and may be shown again.
    public void DisableWin()
    {
        gameObject.SetActive(false);
    }

    // Hides the window and destroys its object (windows shown once, such as FastMessage lines).
    public void DisableAndDestroyWin()
    {
        DisableWin();
        Destroy(gameObject);
    }
}
