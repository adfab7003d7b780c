// Stand-in for UnityEngine's Application, Screen, Cursor, Time, Debug and GUI (no engine here): scene requests, fixed screen and frame time, log to stderr, no GUI drawing.
using System;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_pendingLevel;
        // Loads at the end of the frame (Engine.Frame).
        public static void LoadLevel(string name) { s_pendingLevel = name; }
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 600;
        public static bool lockCursor { get; set; }
        /// <summary>
        /// Takes effect at once and ignores fullscreen; Unity applies the change after the current
        /// frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Time
    {
        /// <summary>
        /// This is always 1/30 s and ignores timeScale; in Unity it is the measured frame time
        /// scaled by timeScale.
        /// </summary>
        public static float deltaTime { get { return 1 / 30f; } }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static string TextArea(Rect position, string text) { return text; }
        public static void Label(Rect position, string text) { }
    }
}
