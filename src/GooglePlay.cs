using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Вход через Google Play (живёт на объекте GameManagerInstance): после входа передаёт
/// id и почту игрока в GSGarage - вход в аккаунт или привязка аккаунта к гостю.
/// </summary>
public class GooglePlay : MonoBehaviour
{
    // link = false: войти в аккаунт, link = true: привязать Google-аккаунт к текущему игроку
    public void Auth(bool link = false)
    {
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate((success) =>
        {
            if (!success)
            {
                GameToast.showToast(Lang.mess["system_error"], 0);
                return;
            }

            string id = PlayGamesPlatform.Instance.GetUserId();
            string email = PlayGamesPlatform.Instance.GetUserEmail();
            GSGarage gsGarage = GameObject.Find("MAIN").GetComponent<GSGarage>();

            if (link)
                gsGarage.LinkGoogleAccount(id, email);
            else
                gsGarage.GoogleAuth(id, email);
        });
    }
}
