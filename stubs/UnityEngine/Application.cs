// Stand-in for the game engine's application services: levels, URLs, quitting, logging, resources,
// coroutine waits and the script attributes. Its output goes to standard output as lines.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
    public enum LogType { Error, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Always true here, whereas Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static void LoadLevel(string name)
        {
            if (Player.scenes.Exists(s => s.name == name)) Player.pendingLevel = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>
        /// Only prints the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit()
        {
            // Prints and sets Player.Quit for the host loop, instead of closing the application as
            // Unity does in a built player.
            Console.WriteLine("Quit");
            Player.Quit = true;
        }

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(type == LogType.Error ? "Error: " + message : message);
            // The stack trace passed is always empty, unlike Unity, which can pass the call stack.
            logMessageReceived?.Invoke(message, "", type);
        }

        internal static void Clear()
        {
            logMessageReceived = null;
            loadedLevelName = "";
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message.ToString(), LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Application.Log(message.ToString(), LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host: registers an asset under a path.</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static T Load<T>(string path) where T : Object { return assets.TryGetValue(path, out var a) ? a as T : null; }

        // Assets are plain objects here; the runtime frees what nothing holds.
        public static void UnloadUnusedAssets() { }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    // There is no editor here, so gizmos draw nothing.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public struct NetworkMessageInfo { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
