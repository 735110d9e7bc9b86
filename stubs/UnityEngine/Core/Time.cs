// Stand-in for UnityEngine.Time, Debug and Application: clock advanced by PlayerLoop, log lines to standard output.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static float fixedAccumulator;
        internal static bool inFixedStep;
        static float frameDelta, frameUnscaledDelta;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// realtimeSinceStartup moves only when Advance runs, in step with unscaledTime, unlike
        /// Unity, where it follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => frameUnscaledDelta;
        /// <summary>
        /// smoothDeltaTime here is the last frame's scaled delta with no smoothing, unlike Unity,
        /// which averages over recent frames.
        /// </summary>
        public static float smoothDeltaTime => frameDelta;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float fixedTime { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            frameUnscaledDelta = dt;
            frameDelta = Math.Min(dt, maximumDeltaTime) * timeScale;
            time += frameDelta;
            unscaledTime += dt;
        }

        internal static void ResetClock()
        {
            time = unscaledTime = fixedTime = fixedAccumulator = levelLoadTime = frameDelta = frameUnscaledDelta = 0;
            frameCount = 0; timeScale = 1f; inFixedStep = false;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        /// <summary>Every logged line, also written to standard output (tests read it).</summary>
        public static event Action<string, LogType> logged;
        static void Write(LogType type, object message)
        {
            var text = type == LogType.Log ? $"{message}" : $"[{type}] {message}";
            Console.Out.WriteLine(text);
            logged?.Invoke($"{message}", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message ?? "Assertion failed"); }
        /// <summary>
        /// DrawLine, DrawRay and Break do nothing in this stub, while Unity draws these lines in
        /// the Scene view and Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>The folder for save files; the host sets it.</summary>
        public static string persistentDataPath { get => System.IO.Directory.CreateDirectory(dataFolder).FullName; set => dataFolder = value; }
        static string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kitchen-game");
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Cooking";
        public static string companyName { get; set; } = "Cyletix";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>True once the game asked to quit; the host then stops.</summary>
        public static bool quitRequested { get; private set; }
        public static event Action quitting;
        /// <summary>
        /// Quit here only sets quitRequested, raises quitting and prints a line, and it ignores the
        /// exit code, whereas Unity's player ends the application.
        /// </summary>
        public static void Quit(int exitCode = 0) { quitRequested = true; quitting?.Invoke(); Console.Out.WriteLine("Application.Quit"); }
        public static void OpenURL(string url) => Console.Out.WriteLine("Application.OpenURL " + url);
    }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
}
