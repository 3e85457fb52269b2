// Stand-in for PreviewLabs.PlayerPrefs: a key store kept in one file in the save folder, read on
// first use and written by Flush. Keys and values are escaped, one key=value line each.
using System;
using System.Collections.Generic;
using System.IO;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedPath;

        private static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PreviewLabsPlayerPrefs.txt"); } }

        // Loaded again whenever the save folder has changed since the last load.
        private static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedPath != path)
                {
                    values = new Dictionary<string, string>();
                    loadedPath = path;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int eq = line.IndexOf('=');
                            if (eq >= 0)
                                values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : string.Empty;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Flush()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
                lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? string.Empty));
            File.WriteAllLines(FilePath, lines);
        }
    }
}
