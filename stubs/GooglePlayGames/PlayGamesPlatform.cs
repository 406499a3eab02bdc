// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): signs in ONE local user at once
// (no Google service). Test hooks: LocalUserId, LocalUserEmail, FailSignIn (sign-in answers false)
// and ResetLocalUser().
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static string LocalUserId;
        public static string LocalUserEmail;
        public static bool FailSignIn;

        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        private bool authenticated;

        static PlayGamesPlatform()
        {
            ResetLocalUser();
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public static PlayGamesPlatform Activate()
        {
            return instance;
        }

        // Back to the default local user, signed out, sign-in allowed.
        public static void ResetLocalUser()
        {
            LocalUserId = "g01234567890123456789";
            LocalUserEmail = "player@example.com";
            FailSignIn = false;
            instance.authenticated = false;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !FailSignIn;
            if (callback != null)
            {
                callback(authenticated);
            }
        }

        public string GetUserId()
        {
            return authenticated ? LocalUserId : null;
        }

        public string GetUserEmail()
        {
            return authenticated ? LocalUserEmail : null;
        }
    }
}
