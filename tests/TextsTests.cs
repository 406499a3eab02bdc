/*
 * Checks language selection and localized labels. The saved Lang key, the device language and a
 * one-time reset decide which table Lang.SelectLang fills. Localize components render keys from
 * that table, and ToExcel writes both tables to a CSV after a delay.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Lang, Localize, ToExcel
public class TextsTests
{
    /// <summary>
    /// typeText is private, so it is set by reflection; the tests pass 0 for a UI Text and 1 for a
    /// TextMesh. The joining strings are blanked so only the configured parts appear.
    /// </summary>
    static Localize Localized(GameObject go, int typeText, string key, Action<Localize> setup = null)
    {
        return World.Add<Localize>(go, l =>
        {
            World.Set(l, "typeText", typeText);
            l.LocalizeText = key;
            l.BetweenText = l.LocalizeText2 = l.BetweenText2 = "";
            setup?.Invoke(l);
        });
    }

    [Fact]
    public void DeviceLanguageFillsTextsAndLocalizeShowsThem()
    {
        World.Reset();
        PlayerPrefs.DeleteKey("Lang");
        Application.systemLanguage = SystemLanguage.Ukrainian;
        new GameObject("Lang").AddComponent<Lang>();
        Assert.Equal(0, PlayerPrefs.GetInt("Lang"));

        Text text = World.Add<Text>("Canvas/Title");
        Localized(text.gameObject, 0, "lang", l =>
        {
            l.ToUpper = true;
            l.BetweenText = ": ";
            l.LocalizeText2 = "level";
            l.BetweenText2 = "!";
        });
        // ToUpper changes only the first key's text; the second key keeps its own case.
        Assert.Equal("РУССКИЙ: Уровень!", text.text);
    }

    [Fact]
    public void SavedLanguageWinsExceptForTheOneTimeClear()
    {
        PlayerLoop.Reset();
        // With Russian as device language, a saved 1 is reset to 0 on the first call. Saved again,
        // 1 is kept and gives English with the same set of keys.
        Application.systemLanguage = SystemLanguage.Russian;
        PlayerPrefs.SetInt("Lang", 1);
        Lang.SelectLang();
        Assert.Equal(0, PlayerPrefs.GetInt("Lang"));
        var russian = Lang.mess.Keys.OrderBy(k => k).ToArray();

        PlayerPrefs.SetInt("Lang", 1);
        Lang.SelectLang();
        Assert.Equal("English", Lang.mess["lang"]);
        Assert.Equal(russian, Lang.mess.Keys.OrderBy(k => k).ToArray());

        PlayerPrefs.DeleteKey("Lang");
        Application.systemLanguage = SystemLanguage.German;
        Lang.SelectLang();
        Assert.Equal(1, PlayerPrefs.GetInt("Lang"));
    }

    [Fact]
    public void DuplicateLangDestroysItselfAndFirstOutlivesSceneLoad()
    {
        World.Reset();
        // Clears the static flag so the first object becomes the instance and the second removes
        // itself.
        Lang.isInstance = false;
        Lang first = new GameObject("Lang").AddComponent<Lang>();
        Lang second = new GameObject("Lang").AddComponent<Lang>();
        PlayerLoop.Frame();
        Assert.True(second == null);

        SceneManager.LoadScene("GameSummer");
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.Equal("GameSummer", SceneManager.GetActiveScene().name);
        Assert.True(first != null);
        Assert.Equal("English", Lang.mess["lang"]);
    }

    [Fact]
    public void LocalizeRetriesInStartWhenTableWasEmpty()
    {
        World.Reset();
        // With the table emptied the label is blank after Awake; Start on the next frame reads the
        // refilled table.
        Lang.mess.Clear();
        TextMesh mesh = World.Add<TextMesh>("Sign");
        Localized(mesh.gameObject, 1, "level", l => { l.ToLower = true; l.BetweenText = " 5"; });
        Assert.Equal("", mesh.text);

        Lang.SelectLang();
        PlayerLoop.Frame();
        Assert.Equal("level 5", mesh.text);
    }

    [Fact]
    public void ToExcelWritesBothLanguagesOneKeyALine()
    {
        World.Reset();
        string path = Path.Combine(Application.persistentDataPath, "csvLocalize.csv");
        File.Delete(path);
        new GameObject("ToExcel").AddComponent<ToExcel>();
        // Nothing is written after 9 seconds, but the file exists by 10.1. The doubled backslash
        // means the file keeps a literal backslash-n rather than a line break.
        PlayerLoop.RunSeconds(9f);
        Assert.False(File.Exists(path));

        PlayerLoop.RunSeconds(1.1f);
        string[] lines = File.ReadAllLines(path);
        Assert.Equal("code;ru;en", lines[0]);
        Assert.Equal(Lang.mess.Count + 1, lines.Length);
        Assert.Contains("lang;Русский;English", lines);
        Assert.Contains("startengine_gydroforce;Не удалось завести двигатель\\nПричина: Гидроудар;"
            + "It was not succeeded to get Prichin's engine \\n: Hydroblow", lines);
    }
}

