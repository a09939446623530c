/*
 * The save file's front end: a key/value store of strings in memory, loaded from and written to
 * Application.persistentDataPath + "/" + fileName as one DataState through SerializatorBinary.
 * A set replaces the key's value; a missing key reads 0, "" or the given default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class SaveSystem
{
    /// <summary>
    /// Only Initialize sets this, so Initialize must run before SaveToDisk or DeleteData.
    /// </summary>
    private static string path;
    private static Dictionary<string, string> values = new Dictionary<string, string>();

    public static void Initialize(string fileName)
    {
        path = Application.persistentDataPath + "/" + fileName;
        // The store is replaced, so values set before Initialize are dropped.
        values = new Dictionary<string, string>();

        if (File.Exists(path))
        {
            // The indexer assigns rather than adds, so a duplicate key in the file keeps its last
            // value instead of throwing.
            foreach (SaveData item in SerializatorBinary.LoadBinary(path).items)
                values[item.Key] = item.Value;
        }
    }

    public static bool HasKey(string key)
    {
        return values.ContainsKey(key);
    }

    public static void SetInt(string key, int value)
    {
        // Invariant culture makes the stored text parse back the same whatever the device's
        // locale.
        values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        // A stored value that isn't an integer, such as "1.5" from SetFloat, fails TryParse and
        // returns defaultValue instead of throwing.
        return values.ContainsKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        // "R" gives a round-trip string, so GetFloat reads back the exact float, e.g. 0.1f is
        // stored as "0.1" with '.' as the separator.
        values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public static float GetFloat(string key)
    {
        float value;
        return values.ContainsKey(key) && float.TryParse(values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    public static void SetString(string key, string value)
    {
        values[key] = value;
    }

    public static string GetString(string key)
    {
        // A missing key and a stored empty string both read ""; HasKey tells them apart.
        return values.ContainsKey(key) ? values[key] : "";
    }

    public static void SaveToDisk()
    {
        DataState state = new DataState();
        foreach (KeyValuePair<string, string> pair in values)
            state.AddItem(new SaveData(pair.Key, pair.Value));

        SerializatorBinary.SaveBinary(state, path);
    }

    public static void DeleteData()
    {
        // The path stays set, so later sets followed by SaveToDisk write a new file.
        values.Clear();
        if (File.Exists(path))
            File.Delete(path);
    }
}
