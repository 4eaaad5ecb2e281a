// Stand-in for Unity's Time, Application, Screen, SystemInfo, Handheld and Debug (engine stand-in, stubs/UnityEngine).
// Time is simulated (a fixed 1/60 s a frame, scaled by timeScale); the device reports a plain phone (with a
// fixed advertising id, tracking off);
// Debug writes to standard output (logs, warnings) and standard error (errors, exceptions).
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            fixedTime += fixedDeltaTime * timeScale;
            // realtimeSinceStartup grows by one fixed frame step for each Advance call here,
            // unlike Unity, where it follows the real clock, so time spent between frames is not
            // counted.
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void LevelLoaded() => levelLoadTime = time;

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = realtimeSinceStartup = levelLoadTime = 0f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        static string persistentPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>The player sets it (its --data folder); PlayerPrefs and the game's files live there.</summary>
        public static string persistentDataPath
        {
            get => persistentPath ??= Path.Combine(Path.GetTempPath(), "unity-standin-data");
            set => persistentPath = value;
        }

        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.mobile";
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isPlaying => true;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Studio";
        public static string unityVersion => "2018.4.0f1";
        public static string dataPath => Path.Combine(Engine.ResourcesRoot, "..");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static bool runInBackground { get; set; }
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static string installerName => "com.android.vending";
        public static string cloudProjectId => string.Empty;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>The stand-in device's advertising id (fixed), given with tracking off and no error.</summary>
        public static string AdvertisingIdentifier { get; set; } = "00000000-0000-4000-8000-000000000001";

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            // The callback runs at once, before this method returns, with tracking always off and
            // an empty error; Unity calls it back later.
            delegateMethod?.Invoke(AdvertisingIdentifier, false, string.Empty);
            return true;
        }

        /// <summary>
        /// The exit code is dropped in this stub, while Unity's Quit(int) passes it on as the
        /// process exit code.
        /// </summary>
        public static void Quit(int exitCode) => Engine.Quit();

        public static void Quit() => Engine.Quit();

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once in this stub; Unity applies a resolution change at
            // the end of the frame.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>The phone's hardware: vibration is only counted, and the activity indicator only remembered.</summary>
    public static class Handheld
    {
        public static int VibrationCount { get; private set; }

        public static void Vibrate()
        {
            VibrationCount++;
            Debug.Log("Handheld.Vibrate");
        }

        public static bool use32BitDisplayBuffer { get; set; } = true;

        public static void StartActivityIndicator() { }

        public static void StopActivityIndicator() { }

        public static bool PlayFullScreenMovie(string path) => false;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get; set; } = 4096;
        public static int graphicsMemorySize { get; set; } = 1024;
        public static int maxTextureSize { get; set; } = 8192;
        public static int processorCount { get; set; } = Environment.ProcessorCount;
        public static int processorFrequency { get; set; } = 2000;
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static string operatingSystem { get; set; } = "Android OS 13 / API-33";
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else if (type == LogType.Warning) Console.Out.WriteLine("Warning: " + text);
            else Console.Error.WriteLine(type + ": " + text);
            // The stack trace handed to logMessageReceived is always empty here, unlike Unity,
            // which passes the caller's trace.
            Application.Log(text, string.Empty, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        public static void LogAssertion(object message) => Write(LogType.Assert, message);
        public static void LogAssertion(object message, Object context) => Write(LogType.Assert, message);
        public static void LogAssertionFormat(string format, params object[] args) => Write(LogType.Assert, string.Format(format, args));

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }
    }
}
