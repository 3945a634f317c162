// Stand-in for the UnityEngine engine API: device and platform services (PlayerPrefs, Application, Random, Debug, Java bridge).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>
        /// Settable here and WindowsPlayer until set; in Unity it is read-only and reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        /// <summary>
        /// Settable here; in Unity persistentDataPath is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "GameData");

        public static string identifier
        {
            // Always one fixed string here, whereas Unity returns the application's configured
            // bundle identifier.
            get { return "com.example.wordpicture"; }
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it with the device's browser or handler.
            Debug.Log("OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    /// <summary>
    /// Kept in memory and written to a file under persistentDataPath by Save; read again when that
    /// path changes.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Current
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                    Reload();
                return store;
            }
        }

        internal static void Reload()
        {
            loadedFrom = FilePath;
            store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Current.Strings.Remove(key);
            Current.Ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current.Strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Current.Ints.Remove(key);
            Current.Strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Current.Ints.ContainsKey(key) || Current.Strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Current.Ints.Clear();
            Current.Strings.Clear();
        }

        public static void Save()
        {
            Store data = Current;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(data));
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max)
        {
            return min >= max ? min : random.Next(min, max);
        }

        /// <summary>max is included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Log("Exception: " + exception);
        }
    }

    /// <summary>
    /// Stands in for the device's Java side: each call is logged and answers the default value.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Trace("new", args);
        }

        private void Trace(string method, object[] args)
        {
            Debug.Log("Java " + className + "." + method + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Trace(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Trace(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Trace(methodName, args);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
