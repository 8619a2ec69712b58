// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application scene loading and Screen. Not the real engine.
using System;

namespace UnityEngine
{
    /// <summary>Frame time, advanced by Engine.Frame (all clocks are simulated, so runs are repeatable).</summary>
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get => scale;
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); scale = Mathf.Min(value, 100f); }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; deltaTime = dt * scale;
            time += deltaTime; realtimeSinceStartup += dt;
        }
        internal static void Reset()
        {
            scale = 1f; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f; frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log("[Warning] " + message);
        public static void LogError(object message) => Engine.Log("[Error] " + message);
        public static void LogException(Exception e) => Engine.LogException(e);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public static class Application
    {
        /// <summary>Loads the scene as the only one, at the end of a later frame.</summary>
        public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name, false);
        /// <summary>Adds the scene to the loaded ones, at the end of a later frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.RequestLoad(name, true);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        internal static void Reset() { width = 1280; height = 720; }
    }
}
