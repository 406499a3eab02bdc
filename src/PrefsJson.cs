/*
 * Holds the whole save as one SimpleJSON object in a static field. The object is loaded lazily
 * from the compressed Base64 string stored under ObscuredPrefs key "data_r". Getters walk one to
 * three keys and return an empty string, 0 or false when the node reference is null. Set writes
 * the value as a string and saves the whole tree at once. Add and Remove change only the in-memory
 * tree, so their effect lasts only once a later Set or EncodeText saves it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;


public class PrefsJSON
{
    /// <summary>
    /// Null until the first load; shared by all callers, so reads also see in-memory changes that
    /// are not yet saved.
    /// </summary>
    private static JSONClass json = null;
    public PrefsJSON()
    {
    }

    #region Get
    public static ObscuredString GetString(ObscuredString key1)
    {
        // DecodeText always returns true, so the only case that falls back is a null node.
        if (DecodeText() && !ReferenceEquals(json[key1], null))
            return json[key1].AsString;
        return string.Empty;
    }
    public static ObscuredString GetString(ObscuredString key1, ObscuredString key2)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2], null))
            return json[key1][key2].AsString;
        return string.Empty;
    }
    public static ObscuredString GetString(ObscuredString key1, ObscuredString key2, ObscuredString key3)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2][key3], null))
            return json[key1][key2][key3].AsString;
        return string.Empty;
    }
    public static ObscuredInt GetInt(ObscuredString key1, ObscuredString key2)
    {
        // Set stores numbers as strings, so AsInt parses that text here.
        if (DecodeText() && !ReferenceEquals(json[key1][key2], null))
            return json[key1][key2].AsInt;
        return 0;
    }
    public static ObscuredInt GetInt(ObscuredString key1, ObscuredString key2, ObscuredString key3)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2][key3], null))
            return json[key1][key2][key3].AsInt;
        return 0;
    }
    public static ObscuredFloat GetFloat(ObscuredString key1, ObscuredString key2)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2], null))
            return json[key1][key2].AsFloat;
        return 0;
    }
    public static ObscuredFloat GetFloat(ObscuredString key1, ObscuredString key2, ObscuredString key3)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2][key3], null))
            return json[key1][key2][key3].AsFloat;
        return 0;
    }
    public static ObscuredDouble GetDouble(ObscuredString key1, ObscuredString key2)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2], null))
            return json[key1][key2].AsDouble;
        return 0;
    }
    public static ObscuredDouble GetDouble(ObscuredString key1, ObscuredString key2, ObscuredString key3)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2][key3], null))
            return json[key1][key2][key3].AsDouble;
        return 0;
    }
    public static ObscuredBool GetBool(ObscuredString key1, ObscuredString key2)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2], null))
            return json[key1][key2].AsBool;
        return false;
    }
    public static ObscuredBool GetBool(ObscuredString key1, ObscuredString key2, ObscuredString key3)
    {
        if (DecodeText() && !ReferenceEquals(json[key1][key2][key3], null))
            return json[key1][key2][key3].AsBool;
        return false;
    }
    #endregion

    #region Set
    public static void Set(ObscuredString key1, ObscuredString key2, ObscuredString value)
    {
        DecodeText();

        // Prefixing string.Empty turns the obscured value into a plain string, so every value,
        // numbers included, is stored as text.
        json[key1][key2] = string.Empty + value;

        // Each Set recompresses and writes the entire tree, so a loop of Sets serializes the full
        // save once per call.
        Save();
    }
    public static void Set(ObscuredString key1, ObscuredString key2, ObscuredString key3, ObscuredString value)
    {
        DecodeText();

        json[key1][key2][key3] = string.Empty + value;

        Save();
    }
    #endregion

    #region Add
    /// <summary>
    /// None of the Add overloads save; the new node exists only in memory until a later Set or
    /// EncodeText.
    /// </summary>
    public static void Add(ObscuredString key1, ObscuredString value)
    {
        DecodeText();
        JSONData add_value = new JSONData(value);
        json.Add(key1, add_value);
    }
    public static void Add(ObscuredString key1, ObscuredString key2, ObscuredString value)
    {
        DecodeText();
        JSONData add_value = new JSONData(value);
        json[key1].Add(key2, add_value);
    }
    public static void Add(ObscuredString key1, ObscuredString key2, ObscuredString key3, ObscuredString value)
    {
        // This overload loads only when the tree is unset, which DecodeText also checks itself, so
        // it behaves like the other overloads.
        if (ReferenceEquals(json, null))
            DecodeText();

        JSONData add_value = new JSONData(value);
        json[key1][key2].Add(key3, add_value);
    }
    #endregion

    #region Remove
    /// <summary>
    /// Like Add, the Remove overloads change only memory and do not save.
    /// </summary>
    public static void Remove(ObscuredString key1)
    {
        DecodeText();
        json.Remove(key1);
    }
    public static void Remove(ObscuredString key1, ObscuredString key2)
    {
        DecodeText();
        json[key1].Remove(key2);
    }
    public static void Remove(ObscuredString key1, ObscuredString key2, ObscuredString key3)
    {
        DecodeText();
        json[key1][key2].Remove(key3);
    }
    #endregion

    #region Main
    /// <summary>
    /// Returns the uncompressed text of the in-memory tree, including unsaved changes.
    /// </summary>
    public static ObscuredString GetJSON()
    {
        DecodeText();
        return json.ToString();
    }
    private static ObscuredBool DecodeText()
    {
        // The tree loads once and is then cached, even if the stored prefs change, until
        // RefreshJSON reloads it. The "as JSONClass" cast yields null if the stored root is not a
        // JSON object.
        if (ReferenceEquals(json, null))
            json = JSONNode.LoadFromCompressedBase64(GetData()) as JSONClass;
        return true;
    }
    /// <summary>
    /// Replaces the whole tree and saves it at once.
    /// </summary>
    public static void EncodeText(JSONClass _json)
    {
        json = _json;
        Save();
    }
    public static void RefreshJSON()
    {
        // Reloads from prefs every time, discarding any Add or Remove changes that were not yet
        // saved.
        json = JSONNode.LoadFromCompressedBase64(GetData()) as JSONClass;
    }
    /// <summary>
    /// Parses the given string and leaves the cached tree untouched.
    /// </summary>
    public static JSONClass DeCompressBase64(ObscuredString _json)
    {
        return JSONNode.LoadFromCompressedBase64(_json) as JSONClass;
    }
    private static void Save()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("data_r", json.SaveToCompressedBase64());
    }
    private static ObscuredString GetData()
    {
        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("data_r"); ;
    }
    #endregion
}
