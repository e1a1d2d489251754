// Stand-in for BepInEx's config file: "Key = Value" lines under "[Section]" lines, '#' starting a comment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace BepInEx.Configuration;

public sealed class ConfigFile
{
    private readonly Dictionary<(string, string), string> values = new Dictionary<(string, string), string>();

    public ConfigFile(string path)
    {
        if (!File.Exists(path)) return;
        string section = "";
        foreach (string text in File.ReadAllLines(path))
        {
            string line = text.Split('#')[0].Trim();
            int equals = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2).Trim();
            else if (equals > 0) values[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
        }
    }

    /// <summary>
    /// Ignores the description and never writes the file; BepInEx's Bind saves each setting with
    /// its description and default.
    /// </summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        ConfigEntry<T> entry = new ConfigEntry<T>();
        entry.Value = values.TryGetValue((section, key), out string text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        return entry;
    }
}

public sealed class ConfigEntry<T>
{
    public T Value { get; set; }
}
