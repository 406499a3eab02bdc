// Stand-in for Unity's platform services: PlayerPrefs (in memory), Application, Screen, Input (values a
// test sets), Debug (to the console), SystemInfo, and the engine's attributes and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory for the process only, so nothing survives a restart, unlike Unity, which
        /// stores preferences on disk.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();

        /// <summary>
        /// Writes nothing, as there is no disk store; Unity's Save flushes the preferences to disk.
        /// </summary>
        public static void Save()
        {
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English,
        Russian,
        Ukrainian,
        German
    }

    public static class Application
    {
        private static string persistentPath;

        /// <summary>Stand-in record: every address OpenURL was asked to open (nothing is opened).</summary>
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>Stand-in record: Quit was called.</summary>
        public static bool quitRequested;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Settable here and kept under the system temp folder by process id, while Unity's is
        /// read-only; each read creates the folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Path.GetTempPath(), "offroad-data-" + Environment.ProcessId);
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set => persistentPath = value;
        }

        public static void OpenURL(string url) => openedUrls.Add(url);

        public static void Quit() => quitRequested = true;

        internal static void ResetValues()
        {
            openedUrls.Clear();
            quitRequested = false;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// Built from the window size with a fixed 60 Hz, whereas Unity reports the display's own
        /// mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        /// <summary>
        /// Takes effect at once, unlike Unity, which applies the change when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void ResetValues()
        {
            width = 1920;
            height = 1080;
        }
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>Stand-in values a test sets: axes, held keys, touches, mouse, accelerometer.</summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
        public static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// An axis name not in the map gives 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        internal static void ResetValues()
        {
            axes.Clear();
            keys.Clear();
            keysDown.Clear();
            keysUp.Clear();
            mouseButtons.Clear();
            mouseButtonsDown.Clear();
            mouseButtonsUp.Clear();
            touchList.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public static class Debug
    {
        /// <summary>Stand-in record of the errors and exceptions logged, for tests.</summary>
        public static readonly List<string> errors = new List<string>();

        /// <summary>When false, plain logs are not written to the console.</summary>
        public static bool printLogs = true;

        public static void Log(object message)
        {
            if (printLogs)
            {
                Console.WriteLine(message);
            }
        }

        public static void LogWarning(object message) => Log("Warning: " + message);

        public static void LogError(object message)
        {
            errors.Add(Convert.ToString(message, CultureInfo.InvariantCulture));
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            errors.Add(e.ToString());
            Console.Error.WriteLine("Exception: " + e);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "device-0001";
    }

    public enum SendMessageOptions
    {
        RequireReceiver
    }

    public enum PrimitiveType
    {
        Sphere
    }

    public enum KeyCode
    {
        None,
        Space, J, K, L,
        Mouse2
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The text is dropped; Unity's attribute keeps it in its header field, as Tooltip and Range
    /// keep theirs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
