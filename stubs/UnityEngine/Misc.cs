// Stand-in for small Unity engine services (UnityEngine): PlayerPrefs (in memory; Save keeps
// nothing on disk), Application (OpenURL records LastOpenedUrl; systemLanguage settable),
// SystemLanguage, Debug (to the console), Animator (records the last trigger / state played),
// Gizmos (drawing is a no-op, there is no renderer) and Texture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        Dutch,
        English,
        German,
        Russian,
        Spanish,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>The last URL given to OpenURL (null after EngineHost.Reset).</summary>
        public static string LastOpenedUrl { get; internal set; }

        public static void OpenURL(string url) => LastOpenedUrl = url;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set or state played.</summary>
        public string LastState { get; private set; }

        public void SetTrigger(string name) { LastState = name; }
        public void Play(string stateName) { LastState = stateName; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class Texture : Object
    {
    }
}
