// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a text file (path from env var UNITY_PLAYERPREFS). Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> cache;

        /// <summary>The file: $UNITY_PLAYERPREFS, or ./playerprefs.txt.</summary>
        public static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is string p && p != "" ? p : "playerprefs.txt";

        // One entry a line: type letter (i, f, s), key and value, the key and strings URL-escaped.
        static Dictionary<string, object> Data
        {
            get
            {
                if (cache != null) return cache;
                cache = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var f = line.Split(' ');
                        if (f.Length != 3) continue;
                        string key = Uri.UnescapeDataString(f[1]);
                        cache[key] = f[0] == "i" ? int.Parse(f[2], CultureInfo.InvariantCulture)
                                   : f[0] == "f" ? float.Parse(f[2], CultureInfo.InvariantCulture)
                                   : (object)Uri.UnescapeDataString(f[2]);
                    }
                return cache;
            }
        }

        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void DeleteAll() => Data.Clear();

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(FilePath, Data.Select(kv =>
                (kv.Value is int ? "i " : kv.Value is float ? "f " : "s ") + Uri.EscapeDataString(kv.Key) + " " +
                (kv.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        /// <summary>Forgets unsaved values; the next read reloads the file.</summary>
        internal static void DropCache() => cache = null;
    }
}
