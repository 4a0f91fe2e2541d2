// Stand-in for Unity's Application, Screen, Debug and Input (UnityEngine): settings from the environment, logs to the console, keys the host feeds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Env var PERSISTENT_DATA_PATH (read on each call), else <program folder>/persistent; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 320f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Host hook: the key reads as pressed (GetKeyDown/GetKey) during the next frame only.</summary>
        public static void PressKey(KeyCode key) { lock (queued) queued.Add(key); }

        internal static void BeginFrame()
        {
            lock (queued) { down = new HashSet<KeyCode>(queued); queued.Clear(); }
        }
        internal static void Clear() { lock (queued) queued.Clear(); down.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
