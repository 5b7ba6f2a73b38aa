using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's preferences: the values live in a file under Application.persistentDataPath, read on first
/// use and written by Flush.
/// </summary>
public static class AppPrefs
{
    static Dictionary<string, string> values;
    static string file;

    static Dictionary<string, string> Values
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, "AppPrefs.json");
            if (values == null || file != path)
            {
                file = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string value;
        return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Values[key] = value.ToString();
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string value;
        return Values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Values[key] = value;
    }

    public static void Flush()
    {
        // Values is read first so that file names the current folder's file.
        string text = JsonSerializer.Serialize(Values);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(file, text);
    }
}
