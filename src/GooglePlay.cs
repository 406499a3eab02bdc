using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Google Play sign-in (on the GameManagerInstance object): after sign-in it hands the player's id
/// and e-mail to GSGarage, to sign in to the account or to link it to the guest.
/// </summary>
public class GooglePlay : MonoBehaviour
{
    // link false signs in to the account; link true links the Google account to this player.
    public void Auth(bool link = false)
    {
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate((success) =>
        {
            if (!success)
            {
                GameToast.showToast(Lang.mess["system_error"], (int)MessageAndroid.TOAST_DURATION.SHORT);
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
