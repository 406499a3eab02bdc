/*
 * Keeps the player's level, experience and full experience in static ObscuredInt fields and
 * mirrors level and experience into PrefsJSON under "player". Init loads the values directly.
 * AddExp sends a GameSparks event, and only a successful response replaces all three values with
 * the server's numbers. A response with errors leaves them unchanged. Each update ends with
 * Refresh, which redraws the garage bar.
 */
using GameSparks.Api.Requests;
using UnityEngine.SceneManagement;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


using CodeStage.AntiCheat.Storage;

public class ProfileManager : MonoBehaviour
{

    /// <summary>
    /// ObscuredInt converts implicitly to and from int, so the getters below return plain ints.
    /// </summary>
    static ObscuredInt currentLevel;
    static ObscuredInt currentExp;
    static ObscuredInt fullExp;

    public static void Init(int _level, int _exp, int _fullExp)
    {
        SetLevel(_level);
        SetExp(_exp);
        // fullExp is not written to PrefsJSON; only level and exp are.
        fullExp = _fullExp;
        Refresh();
    }

    public static void SetLevel(int _level)
    {
        currentLevel = _level;
        PrefsJSON.Set("player", "level", _level.ToString());
    }

    static void SetExp(int _exp)
    {
        currentExp = _exp;
        PrefsJSON.Set("player", "exp", _exp.ToString());
    }


    /// <summary>
    /// Only the "Garage" scene is handled, where the Garage component on "MAIN" redraws its bar. In
    /// any other scene this does nothing.
    /// </summary>
    public static void Refresh()
    {
        var scene = SceneManager.GetActiveScene();

        switch (scene.name)
        {
            case "Garage":
            {
                GameObject.Find("MAIN").GetComponent<Garage>().RefreshBar();
                break;
            }
        }
    }

    public static void ShowLevel()
    {

    }

    public static void AddExp(int value)
    {
        // curr_level is read back from PrefsJSON rather than from currentLevel.
        new LogEventRequest()
            .SetEventKey("setPlayerLevel")
            .SetEventAttribute("ver_code", PlayerPrefs.GetInt("versionCode"))
            .SetEventAttribute("curr_level", PrefsJSON.GetInt("player","level"))
            .SetEventAttribute("added_exp", value)
            .Send((response) => {
            if (!response.HasErrors)
            {
                var res = response.ScriptData;
                var level = res.GetInt("playerLevel").Value;
                SetLevel(level);

                var exp = res.GetInt("playerExp").Value;
                SetExp(exp);

                fullExp = res.GetInt("fullExp").Value;

                var isNewLevel = res.GetBoolean("isNewLevel").Value;

                if (isNewLevel)
                {
                    // SetLevel has already run above, so the window shows the new level from the
                    // server.
                    SingletonBehaviour<PrefabManager>.instance.ShowlevelUp(currentLevel);
                }
                Refresh();
            }

      });
    }

    public static int GetLevel()
    {
        return currentLevel;
    }

    public static int GetExp()
    {
        return currentExp;
    }

    public static int GetFullExp()
    {
        return fullExp;
    }


}
