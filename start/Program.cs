// The start: does what Unity does for the first scene, and only that. It creates the StartFirstScene
// object, runs the stand-in engine's frames up to the Garage scene and prints how loading goes.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Debug.printLogs = false;
        LoadLevel loader = null;
        FirstScene.Prepare(l => loader = l);
        FirstScene.Create();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("versionName " + PlayerPrefs.GetString("versionName") + ", versionCode " + PlayerPrefs.GetInt("versionCode"));
        string shown = null;
        bool done = PlayerLoop.RunUntil(() =>
        {
            if (loader && loader.ProgressText.text != shown)
            {
                shown = loader.ProgressText.text;
                if (shown == "0%" || shown.EndsWith("0%"))
                {
                    Console.WriteLine("LoadLevel: " + shown);
                }
            }
            return SceneManager.GetActiveScene().name == "Garage";
        }, 2000);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        return done ? 0 : 1;
    }
}

/// <summary>
/// The first scene as Unity's loader would hold it: the StartFirstScene object, and in the LoadLevel
/// scene the loader with its progress bar and text.
/// </summary>
public static class FirstScene
{
    /// <summary>A new engine with the first scene active; the LoadLevel scene gets its loader when it loads.</summary>
    public static void Prepare(Action<LoadLevel> onLoader = null)
    {
        PlayerLoop.Reset("StartFirstScene");
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "LoadLevel")
            {
                return;
            }
            var go = new GameObject("LoadLevel");
            go.SetActive(false);
            LoadLevel loader = go.AddComponent<LoadLevel>();
            loader.ImageFilled = new GameObject("ImageFilled").AddComponent<Image>();
            loader.ProgressText = new GameObject("ProgressText").AddComponent<Text>();
            loader.SovetText = new GameObject("SovetText").AddComponent<Text>();
            go.SetActive(true);
            onLoader?.Invoke(loader);
        };
    }

    /// <summary>The scene's only object, as Unity creates it (Awake runs at once).</summary>
    public static StartFirstScene Create()
    {
        return new GameObject("StartFirstScene").AddComponent<StartFirstScene>();
    }
}
