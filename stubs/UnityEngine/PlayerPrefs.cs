// Stand-in for the Unity engine: PlayerPrefs, in memory, saved to a text file (key TAB i|s TAB value a line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath = "playerprefs.txt";

        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }

        public static void SetInt(string key, int value) { _values[key] = value; }

        public static string GetString(string key, string defaultValue = "") { return _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

        public static void SetString(string key, string value) { _values[key] = value ?? ""; }

        public static bool HasKey(string key) { return _values.ContainsKey(key); }

        public static void DeleteKey(string key) { _values.Remove(key); }

        public static void DeleteAll() { _values.Clear(); }

        public static void Save()
        {
            var lines = _values.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "i" : "s") + "\t"
                + Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines);
        }

        /// Replaces what is in memory with the file, if it exists.
        public static void Load()
        {
            // Unity loads its prefs by itself at startup. Here nothing is read until Load is
            // called, and then the file replaces every key in memory.
            if (!File.Exists(FilePath))
                return;
            _values.Clear();
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                var key = Unescape(parts[0]);
                if (parts[1] == "i")
                    _values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else
                    _values[key] = Unescape(parts[2]);
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i == s.Length - 1)
                {
                    sb.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
