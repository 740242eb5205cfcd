/*
 * The launcher's settings, kept as one "key=value" line each in <persistentDataPath>/config.cfg
 * (not .txt: ClearOldLogs deletes those). Loaded on first use, written through on every set.
 * SetConfigVariable(software, key, value) also writes into <install folder>/config.cfg of an
 * installed product, beside the "user" file PlayButton writes there, and remembers the value so
 * RewriteConfigFiles can write it again after a fresh build has replaced the folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ConfigFileManager
{
    const string FileName = "config.cfg";

    /// <summary>
    /// Guards _values, _loadedPath and _softwareValues. Every public method takes it, and the
    /// private members are only reached with it held.
    /// </summary>
    static readonly object _lock = new object();
    /// <summary>
    /// Null until the first read of Values loads the launcher file. After that it is the in-memory
    /// copy that every set updates.
    /// </summary>
    static Dictionary<string, string> _values;
    /// <summary>
    /// The path _values was read from. It is set together with _values and is where
    /// SetConfigVariable&lt;T&gt; writes.
    /// </summary>
    static string _loadedPath;
    /// <summary>
    /// Holds, per product, the keys and values given to the three-argument SetConfigVariable. It is
    /// kept only in memory, so RewriteConfigFiles can apply them again.
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> _softwareValues = new Dictionary<string, Dictionary<string, string>>();

    public static T GetVariable<T>(string key, T defaultValue)
    {
        string s;
        lock (_lock)
        {
            // A missing key returns the default without converting anything.
            if (!Values.TryGetValue(key, out s))
            {
                return defaultValue;
            }
        }

        // Conversion runs outside the lock on the string already fetched. Any failure, e.g. "abc"
        // read as an int, falls back to the default.
        try
        {
            return (T)FromString(s, typeof(T));
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public static void SetConfigVariable<T>(string key, T value)
    {
        lock (_lock)
        {
            // Reading Values first loads the file if needed, which also sets _loadedPath before
            // the write below uses it.
            Values[key] = ToString(value);
            WriteFile(_loadedPath, _values);
        }
    }

    public static void SetConfigVariable(string software, string key, string value)
    {
        lock (_lock)
        {
            if (!_softwareValues.ContainsKey(software))
            {
                _softwareValues.Add(software, new Dictionary<string, string>());
            }
            // A repeated key overwrites the remembered value.
            _softwareValues[software][key] = value;
            // Writes only this product's file. It is skipped while the product is not installed,
            // but the value stays remembered.
            WriteSoftwareConfig(software);
        }
    }

    public static void WriteConfigVariables()
    {
        lock (_lock)
        {
            WriteFile(ConfigPath, Values);
        }
    }

    public static void RewriteConfigFiles()
    {
        lock (_lock)
        {
            // Applies the remembered values of each product again; products that are not installed
            // are skipped inside WriteSoftwareConfig.
            foreach (string software in _softwareValues.Keys)
            {
                WriteSoftwareConfig(software);
            }
        }
    }

    static string ConfigPath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    static Dictionary<string, string> Values
    {
        get
        {
            if (_values == null)
            {
                _loadedPath = ConfigPath;
                _values = ReadFile(_loadedPath);
            }
            return _values;
        }
    }

    static void WriteSoftwareConfig(string software)
    {
        // Only into an installed product: creating its folder would make the installer clear it.
        if (!InstallLocationManager.IsInstalled(software))
        {
            return;
        }

        string path = InstallLocationManager.GetPath(software) + FileName;
        // Keys already in the product's file are kept, and the remembered keys overwrite matching
        // ones.
        Dictionary<string, string> values = ReadFile(path);
        foreach (KeyValuePair<string, string> kv in _softwareValues[software])
        {
            values[kv.Key] = kv.Value;
        }
        WriteFile(path, values);
    }

    static Dictionary<string, string> ReadFile(string path)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (!File.Exists(path))
        {
            return values;
        }

        foreach (string line in File.ReadAllLines(path))
        {
            int i = line.IndexOf('=');
            // i > 0 skips lines without '=' and lines that start with it. Splitting at the first
            // '=' keeps any later ones in the value, so "a=b=c" gives key "a" and value "b=c". A
            // repeated key keeps its last value.
            if (i > 0)
            {
                values[line.Substring(0, i)] = line.Substring(i + 1);
            }
        }
        return values;
    }

    static void WriteFile(string path, Dictionary<string, string> values)
    {
        try
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            // Rewrites the whole file, one line per entry, in the dictionary's enumeration order.
            File.WriteAllLines(path, lines.ToArray());
        }
        catch (Exception e)
        {
            // Failures are only logged, so the in-memory value stays set even when the disk copy
            // is out of date.
            Debug.Log("Could not write config file " + path + ": " + e.Message);
        }
    }

    static string ToString(object value)
    {
        if (value is Color32)
        {
            Color32 c = (Color32)value;
            // Stored as four bytes, e.g. opaque red (255,0,0,255) as "255,0,0,255", which
            // FromString splits back apart.
            return c.r + "," + c.g + "," + c.b + "," + c.a;
        }
        // Invariant culture keeps a value like 0.5 written as "0.5" on any locale. Line breaks are
        // stripped because each entry must stay on one line.
        return Convert.ToString(value, CultureInfo.InvariantCulture).Replace("\r", "").Replace("\n", "");
    }

    static object FromString(string s, Type type)
    {
        if (type == typeof(Color32))
        {
            string[] parts = s.Split(',');
            // byte.Parse throws for a missing part or a value over 255, and GetVariable turns that
            // into the default.
            return new Color32(byte.Parse(parts[0]), byte.Parse(parts[1]), byte.Parse(parts[2]), byte.Parse(parts[3]));
        }
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }
}
