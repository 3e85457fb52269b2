// Stand-in for NGUI's Localization: the current language's "key = value" strings, English from the
// start. Setting currentLanguage loads the file Languages/<language>.txt beside the program, saves
// the choice in PlayerPrefs "Language" and sends OnLocalize(this) through every active root object;
// with no file for the language, the language loaded stays, as NGUI keeps it with no asset.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Localization : MonoBehaviour
{
    private static Localization current;

    [SerializeField] private string language;
    [System.NonSerialized] private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

    // The one in the scene, or a new "Localization" object holding it.
    public static Localization instance
    {
        get
        {
            if (current == null)
                current = FindObjectOfType<Localization>();
            if (current == null)
                current = new GameObject("Localization").AddComponent<Localization>();
            return current;
        }
    }

    private void Awake()
    {
        if (language == null)
            currentLanguage = "en";
    }

    public string currentLanguage
    {
        get { return language; }
        set
        {
            string path = Path.Combine(System.AppContext.BaseDirectory, "Languages", value + ".txt");
            if (value == language || !File.Exists(path)) return;
            language = value;
            strings.Clear();
            foreach (string raw in File.ReadAllText(path).Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("//") || eq < 0) continue;
                strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
            PlayerPrefs.SetString("Language", value);
            foreach (GameObject root in Engine.RootObjects())
                if (root.activeSelf) root.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The string for key in the current language, or the key itself when there is none.
    public string Get(string key)
    {
        string value;
        return strings.TryGetValue(key, out value) ? value : key;
    }
}
