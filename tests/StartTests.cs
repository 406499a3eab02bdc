/*
 * Covers the first scene. FirstScene.Create writes the installed version to PlayerPrefs, clears
 * stored update keys that match it, and hands off to LoadLevel. LoadLevel ends in the Garage
 * scene, or in MainMenu when no target is set, and loadlevel records the scene reached. Each test
 * runs PlayerLoop until the expected scene is active, capped at 1000 frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// StartFirstScene -> LoadLevel -> Garage
public class StartTests
{
    [Fact]
    public void StartLoadsGarageThroughLoadLevel()
    {
        LoadLevel loader = null;
        // Prepare's callback hands back the LoadLevel instance, so its progress text can still be
        // read after the instance is gone.
        FirstScene.Prepare(l => loader = l);
        FirstScene.Create();

        Assert.Equal("1.6.7.1", PlayerPrefs.GetString("versionName"));
        Assert.Equal(114, PlayerPrefs.GetInt("versionCode"));
        Assert.Equal(114, PlayerPrefs.GetInt("mp_ver"));
        Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Garage", 1000));
        Assert.Equal("Garage", PlayerPrefs.GetString("loadlevel"));
        Assert.Equal("100%", loader.ProgressText.text);
        // The loader is destroyed after the scene switch, so its bool conversion reads false.
        Assert.False(loader);
    }

    [Fact]
    public void UpdateKeysAreClearedOnlyWhenInstalledVersionCaughtUp()
    {
        FirstScene.Prepare();
        PlayerPrefs.SetString("mp_ver_actual", "114");
        PlayerPrefs.SetString("game_ver_actual", "1.6.7.1");
        PlayerPrefs.SetString("game_code_actual", "114");
        FirstScene.Create();
        Assert.False(PlayerPrefs.HasKey("mp_ver_actual"));
        Assert.False(PlayerPrefs.HasKey("game_ver_actual"));
        Assert.False(PlayerPrefs.HasKey("game_code_actual"));

        FirstScene.Prepare();
        // Newer values mean an update is still pending, so these keys are expected to survive.
        PlayerPrefs.SetString("mp_ver_actual", "115");
        PlayerPrefs.SetString("game_ver_actual", "1.6.8");
        PlayerPrefs.SetString("game_code_actual", "115");
        FirstScene.Create();
        Assert.Equal("115", PlayerPrefs.GetString("mp_ver_actual"));
        Assert.Equal("1.6.8", PlayerPrefs.GetString("game_ver_actual"));
    }

    [Fact]
    public void LoadLevelWithoutTargetOpensMainMenu()
    {
        PlayerLoop.Reset("LoadLevel");
        var go = new GameObject("LoadLevel");
        // The object stays inactive while the fields are filled, so in Unity LoadLevel's Awake and
        // OnEnable wait until the UI references exist.
        go.SetActive(false);
        LoadLevel loader = go.AddComponent<LoadLevel>();
        loader.ImageFilled = new GameObject().AddComponent<UnityEngine.UI.Image>();
        loader.ProgressText = new GameObject().AddComponent<UnityEngine.UI.Text>();
        go.SetActive(true);
        // With no target set, MainMenu is expected to load.
        Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 1000));
        Assert.Equal("MainMenu", PlayerPrefs.GetString("loadlevel"));
    }
}
