// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: the strings are kept as they are,
// under the same key, in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        /// <summary>The stored string, or "" when the key is not there.</summary>
        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}

// Stand-in for the Anti-Cheat Toolkit's storage namespace: only imported by the game.
namespace CodeStage.AntiCheat.Storage
{
}
