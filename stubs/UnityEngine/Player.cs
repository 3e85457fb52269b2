// Stand-in for the Unity engine's player services: Time, Input, Debug, Application, Screen,
// PlayerPrefs (kept in a file), Resources (what the start registers), QualitySettings, SystemInfo,
// the script attributes and WWW/WWWForm helpers. No window, no renderer.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1.0f;

        internal static void Advance(float dt)
        {
            frameCount++;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1.0f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

    public static class Input
    {
        private static readonly List<Touch> touchList = new List<Touch>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// Always false in this stub, whatever the button, unlike Unity, which reports the real
        /// mouse state; only the touches and keys set by the start reach Input.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static void ResetInputAxes() { }

        /// <summary>The start's input: the touches seen during the next frame.</summary>
        public static void SetTouches(params Touch[] frameTouches)
        {
            touchList.Clear();
            touchList.AddRange(frameTouches);
        }

        /// <summary>The start's input: a key goes down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
        }

        internal static void EndFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            touchList.Clear();
        }

        internal static void Reset()
        {
            down.Clear();
            up.Clear();
            touchList.Clear();
            acceleration = Vector3.zero;
        }
    }

    public static class Debug
    {
        /// <summary>The player's build setting: on only in a development build.</summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// These are fixed values here: isEditor is always false and isPlaying always true. In
        /// Unity they follow whether the code runs in the editor and whether play is on.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>Set once Quit has been asked for; the start ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Where saved state lives; the start sets it from its setting.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                dataPath = value;
                PlayerPrefs.Reload();
            }
        }
        private static string dataPath;

        /// <summary>
        /// Only prints the URL, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// <summary>
        /// Unity's Quit ends the player; this one only prints a line and sets QuitRequested.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;

        /// <summary>
        /// The fullscreen argument is ignored here, while Unity also switches the fullscreen mode
        /// with it.
        /// </summary>
        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            width = newWidth;
            height = newHeight;
        }
    }

    // Engine preferences, kept as key = value lines in PlayerPrefs.txt in the save folder.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0)
                                values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        /// <summary>
        /// Each setter here writes the whole file at once, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
                lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The start registers what the player's Resources folder would hold.</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path)
        {
            Object asset;
            return path != null && assets.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>
        /// Unloads nothing and returns a new operation, unlike Unity, which frees assets that are
        /// no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int pixelLightCount { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string graphicsDeviceName { get { return "No renderer"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is not stored on the attribute here, while Unity uses it to add the required
        /// component along with the one it marks.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public sealed class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
    }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
        private readonly List<string> fileNames = new List<string>();
        private readonly string boundary = "----form" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, byte[]>(fieldName, System.Text.Encoding.UTF8.GetBytes(value)));
            fileNames.Add(null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
            fileNames.Add(fileName);
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, "file.dat");
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=\"" + boundary + "\"" } }; }
        }

        public byte[] data
        {
            get
            {
                MemoryStream stream = new MemoryStream();
                for (int i = 0; i < fields.Count; i++)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fields[i].Key + "\"";
                    if (fileNames[i] != null)
                        head += "; filename=\"" + fileNames[i] + "\"\r\nContent-Type: application/octet-stream";
                    head += "\r\n\r\n";
                    byte[] h = System.Text.Encoding.UTF8.GetBytes(head);
                    stream.Write(h, 0, h.Length);
                    stream.Write(fields[i].Value, 0, fields[i].Value.Length);
                    stream.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] end = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                stream.Write(end, 0, end.Length);
                return stream.ToArray();
            }
        }
    }
}
