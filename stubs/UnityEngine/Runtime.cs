// Stand-in for the Unity engine's runtime services: Debug (to the console), Application, Screen, PlayerPrefs
// (those of the data folder Application.persistentDataPath names: kept in memory, saved to its file), Resources (blank placeholders for the
// art that is absent; text assets from the Resources folder; the player (host/) gives the setup texts and the
// content of the few prefabs whose children the game digs into) and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Korean = 23, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static partial class Application
    {
        /// <summary>The folder of the player's data; here the program's own folder.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-client-data");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.client";
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
        public static bool isQuitting { get; internal set; }
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_file;   // the file of the values held: the data folder's (a device's) they were read from
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null && s_file == FilePath) return s_values;
                s_file = FilePath;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        s_values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return s_values;
            }
        }
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(m_bytes);
    }

    public static partial class Resources
    {
        /// <summary>The Resources folder on disk: text and binary assets are read from it.</summary>
        public static string Root => Path.Combine(Application.dataPath, "Resources");
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (s_loaded.TryGetValue(key, out Object cached) && cached) return cached;
            Object asset = LoadAsset(path, type);
            if (asset != null) s_loaded[key] = asset;
            return asset;
        }

        static Object LoadAsset(string path, Type type)
        {
            // Unity's Resources paths are not case sensitive.
            string folder = Path.GetDirectoryName(Path.Combine(Root, path)) ?? Root;
            string name = Path.GetFileName(path) + ".";
            string parent = Path.GetDirectoryName(folder) ?? Root;
            if (!Directory.Exists(folder) && Directory.Exists(parent))
                folder = Directory.EnumerateDirectories(parent).FirstOrDefault(d => string.Equals(d, folder, StringComparison.OrdinalIgnoreCase)) ?? folder;
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f).StartsWith(name, StringComparison.OrdinalIgnoreCase)) : null;
            // The art is absent: a folder's _.prefab is the one blank model of every name it holds no file for (its _.json
            // the one text asset: the one placeholder map of every stage, say).
            if (file == null && Directory.Exists(folder))
                file = Directory.GetFiles(folder, "_.*").FirstOrDefault(f => type == typeof(Object) || f.EndsWith(".prefab") == (type != typeof(TextAsset)));
            if (file != null && file.EndsWith(".prefab") && type != typeof(TextAsset))
            {
                GameObject prefab = Prefab.Read(file);
                if (prefab == null) return null;   // an empty _.prefab: the folder's other names have no asset
                prefab.name = Path.GetFileName(path);
                MakeAsset(prefab);
                return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            // A material's file (.mat): its art is absent, a blank material of that name.
            if (file != null && file.EndsWith(".mat") && (type == typeof(Object) || type == typeof(Material)))
                return new Material((Shader)null) { name = Path.GetFileName(path) };
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            // The art is absent: a prefab or any other asset is a blank placeholder of the asked type.
            if (type == typeof(GameObject) || type == typeof(Object)) return GameObject.CreatePrefabPlaceholder(Path.GetFileName(path));
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type);
            o.name = Path.GetFileName(path);
            return o;
        }
    }

    public partial class GameObject
    {
        // A prefab placeholder is an asset, not an object of the scene: it is inactive and out of the frame loop.
        internal static GameObject CreatePrefabPlaceholder(string name)
        {
            var go = new GameObject(name);
            PlayerLoop.Unregister(go);
            return go;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public static partial class Resources
    {
        /// <summary>The player's part (not a Unity API): the asset at this path of Resources from now on (it replaces
        /// one loaded before). A prefab is built inactive (no behaviour wakes); it becomes an asset: active, out of
        /// the frame loop, copied by Instantiate.</summary>
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject prefab) MakeAsset(prefab);
            asset.name = System.IO.Path.GetFileName(path);
            s_loaded[typeof(Object).FullName + ":" + path] = asset;
            s_loaded[asset.GetType().FullName + ":" + path] = asset;
        }

        // A prefab built inactive becomes an asset: active, out of the frame loop.
        static void MakeAsset(GameObject prefab)
        {
            var stack = new Stack<Transform>();
            stack.Push(prefab.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                PlayerLoop.Unregister(t.gameObject);
                foreach (Transform child in t.m_children) stack.Push(child);
            }
            prefab.m_activeSelf = true;
        }
    }
}
