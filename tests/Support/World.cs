// Shared test setup: a fresh engine and fresh outside services, scene objects by path.
using System;
using GameSparks.Core;
using GooglePlayGames;
using Photon.Pun;
using UnityEngine;
using waqashaxhmi.AndroidNativePlugin;

public static class World
{
    /// <summary>A fresh engine (active scene named as given) and fresh stand-in servers, then the texts.</summary>
    public static void Reset(string scene = "Garage", int lang = 1)
    {
        PlayerLoop.Reset(scene);
        PrefsJSON.RefreshJSON();
        PhotonNetwork.Reset();
        GameSparksServer.Reset();
        PlayGamesPlatform.ResetLocalUser();
        AndroidNativePluginLibrary.Instance.Toasts.Clear();
        Debug.printLogs = false;
        Debug.errors.Clear();
        PlayerPrefs.SetInt("Lang", lang);
        Lang.SelectLang();
    }

    /// <summary>The object at "A/B/C", created (active) where missing.</summary>
    public static GameObject Path(string path)
    {
        string first = path.Split('/')[0];
        GameObject go = GameObject.Find(first);
        if (go == null || go.transform.parent != null)
        {
            go = new GameObject(first);
        }
        return path == first ? go : Child(go, path.Substring(first.Length + 1));
    }

    /// <summary>The child at path below parent, created (active) where missing.</summary>
    public static GameObject Child(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string part in path.Split('/'))
        {
            Transform next = t.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(t, false);
            }
            t = next;
        }
        return t.gameObject;
    }

    /// <summary>Adds a component as Unity's loader would: its fields are set (setup) before Awake runs.</summary>
    public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(active);
        return c;
    }

    public static T Add<T>(string path, Action<T> setup = null) where T : Component => Add(Path(path), setup);

    /// <summary>Sets a serialized field (private [SerializeField] too), as the inspector would.</summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, f.FieldType.IsEnum && value is int ? Enum.ToObject(f.FieldType, value) : value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Reads a field, private too.</summary>
    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>The texts of the toasts shown so far.</summary>
    public static string[] Toasts()
    {
        var list = AndroidNativePluginLibrary.Instance.Toasts;
        var texts = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            texts[i] = list[i].text;
        }
        return texts;
    }
}
