// Stand-in for the game engine's services and assets: Time, Debug, Application, PlayerPrefs, JsonUtility, Screen, textures, sprites, audio, particles, ScriptableObject, attributes (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        // A frame is 1/60 s of real time, scaled.
        internal static void Advance()
        {
            // Every frame lasts exactly 1/60 s times timeScale, and targetFrameRate has no effect,
            // while in the engine deltaTime is the measured frame time.
            double d = timeScale / 60.0;
            deltaTime = (float)d;
            now += d;
        }

        internal static void Restart()
        {
            now = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Application
    {
        static string path;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reports English, while the engine reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return path ??= !string.IsNullOrEmpty(env) ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "the-game");
            }
            internal set => path = value;
        }

        public static void Quit() => Player.Quitting = true;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, while the engine reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // Kept in prefs.json in persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Store S
        {
            get
            {
                if (store is not null) return store;
                try { store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : null; }
                catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return store ??= new Store();
            }
        }

        internal static void Reload() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.strings.ContainsKey(key);
        /// <summary>
        /// Each set writes prefs.json at once, while the engine keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Drop(key); S.strings[key] = value; Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }

        static void Drop(string key)
        {
            S.ints.Remove(key);
            S.strings.Remove(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json writes public fields and public properties and skips private
        /// [SerializeField] fields, while the engine's JsonUtility writes public and
        /// [SerializeField] fields but never properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public enum TextureFormat { RGB24 = 3 }

    // A blank texture: the screen is text, so there are no pixels to read.
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    // Placeholder clips have no length: a played clip plays until stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        bool playing, paused;

        public bool isPlaying => playing && !paused;
        public void Play() { playing = clip; paused = false; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
        public void Stop() { playing = paused = false; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }    // nothing to draw on a text screen
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs, while the engine's CreateInstance also sends Awake and
        /// OnEnable to the new object.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public enum SystemLanguage
    {
        English, German
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
