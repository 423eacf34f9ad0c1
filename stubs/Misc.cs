// Stand-in for the Unity engine (UnityEngine): Input, Screen, Application, Debug, Resources, attributes and small enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        static bool mouseDown;
        static Touch[] touches = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void SetMouseDown(Vector3 screenPosition) { mouseDown = true; mousePosition = screenPosition; }
        public static void SetTouches(params Touch[] t) => touches = t;
        public static void SetKeyDown(KeyCode key) => keys.Add(key);

        /// <summary>
        /// Presses stay set until Clear, whereas Unity reports GetMouseButtonDown and GetKeyDown as
        /// true only during the frame of the press.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Clear(bool all)
        {
            mouseDown = false;
            touches = new Touch[0];
            keys.Clear();
            if (all) mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static string dataPath { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static bool quitRequested;
        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Only sets quitRequested; Unity would close the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The same fixed identifier on every machine, unlike Unity's per-device value.
        /// </summary>
        public static string deviceUniqueIdentifier => "stand-in-device-0001";
    }

    public static class LayerMask
    {
        /// <summary>
        /// Knows only two layer names; Unity also defines other built-in layers, which give -1
        /// here.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1;
    }

    public static class Debug
    {
        public static readonly List<string> messages = new List<string>();
        public static bool isQuiet;

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[W] ", message);
        public static void LogError(object message) => Write("[E] ", message);

        static void Write(string prefix, object message)
        {
            var line = prefix + (message?.ToString() ?? "Null");
            messages.Add(line);
            if (!isQuiet) Console.Error.WriteLine(line);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[path] = asset;

        /// <summary>
        /// Returns registered assets, or else a text file under dataPath/Resources wrapped as a
        /// TextAsset, whereas Unity loads any imported asset type from Resources folders.
        /// </summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var a)) return a;
            if (Application.dataPath == null) return null;
            var full = Path.Combine(Application.dataPath, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var found = Directory.GetFiles(dir, file + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (var f in found)
                if (Path.GetFileNameWithoutExtension(f) == file)
                    return new TextAsset(File.ReadAllText(f)) { name = file };
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
