// Stand-in for Photon PUN's UtilityScripts extensions: a player's score, kept in its custom
// properties under "score", and its player number (the lowest number free in the room when it joined,
// given by the in-process server; -1 outside a room).
using Photon.Realtime;

namespace Photon.Pun.UtilityScripts
{
    public static class ScoreExtensions
    {
        const string ScoreKey = "score";

        public static void SetScore(this Player player, int newScore)
        {
            player.CustomProperties[ScoreKey] = newScore;
        }

        public static void AddScore(this Player player, int scoreToAddToCurrent)
        {
            player.SetScore(player.GetScore() + scoreToAddToCurrent);
        }

        public static int GetScore(this Player player)
        {
            object score = player.CustomProperties[ScoreKey];
            return score is int ? (int)score : 0;
        }
    }

    public static class PlayerNumberingExtensions
    {
        public static int GetPlayerNumber(this Player player)
        {
            return player.playerNumber;
        }
    }
}
