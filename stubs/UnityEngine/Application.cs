// Stand-in for the Unity engine: Application, PlayerPrefs (a small file under persistentDataPath) and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        static string _dataPath;

        /// <summary>
        /// A writable field preset to "1.0" in this stub, whereas Unity's Application.version is a
        /// read-only property taken from the project's player settings.
        /// </summary>
        public static string version = "1.0";

        public static bool isQuitRequested { get; private set; }

        /// <summary>The folder named by the DICEBREAKER_DATA environment variable (default: dicebreaker under the temp folder), created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("DICEBREAKER_DATA");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Path.GetTempPath(), "dicebreaker");
                    }
                    Directory.CreateDirectory(path);
                    _dataPath = path;
                }
                return _dataPath;
            }
        }

        /// <summary>
        /// This stub only sets isQuitRequested and nothing shuts down, so callers keep running; in
        /// Unity, Quit closes the running player.
        /// </summary>
        public static void Quit()
        {
            isQuitRequested = true;
        }

        /// <summary>
        /// This stub prints the URL to standard output, whereas Unity hands the URL to the system,
        /// which opens it, for a web address in the default browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        internal static void Reset()
        {
            isQuitRequested = false;
            _dataPath = null;
        }
    }

    /// <summary>Saved as lines "type key value" in persistentDataPath/playerprefs.txt; written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split(' ');
                            if (parts.Length == 3)
                            {
                                string key = Decode(parts[1]);
                                if (parts[0] == "i")
                                {
                                    _values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                                }
                                else if (parts[0] == "f")
                                {
                                    _values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    _values[key] = Decode(parts[2]);
                                }
                            }
                        }
                    }
                }
                return _values;
            }
        }

        static string Encode(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        static string Decode(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = kind == "s" ? Encode((string)p.Value) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append(' ').Append(Encode(p.Key)).Append(' ').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>Forgets the cache; the file is read again on next use.</summary>
        internal static void Reset()
        {
            _values = null;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
