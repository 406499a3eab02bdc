// Stand-in for GameSparks' GS (GameSparks.Core): whether the server can be reached and whether this
// player is signed in. Both come from the in-memory server GameSparksServer (Online, Authenticated);
// GameSparksAvailable is raised when a test switches GameSparksServer.Online.
using System;

namespace GameSparks.Core
{
    public static class GS
    {
        public static event Action<bool> GameSparksAvailable;

        public static bool Available
        {
            get { return GameSparksServer.Online; }
        }

        public static bool Authenticated
        {
            get { return GameSparksServer.Online && GameSparksServer.Authenticated; }
        }

        internal static void RaiseAvailable(bool available)
        {
            Action<bool> handlers = GameSparksAvailable;
            if (handlers != null)
            {
                handlers(available);
            }
        }

        internal static void ClearHandlers()
        {
            GameSparksAvailable = null;
        }
    }
}
