// Stand-in for the Unity engine: Application (the PC player: paths under the player's folder, quit, log callbacks),
// RuntimePlatform, NetworkReachability, Screen, Resolution, SystemInfo, QualitySettings.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Application, Screen, SystemInfo and cursor for a PC player with no window;
    /// paths come from environment variables or folders beside the program, and quit requests and
    /// log callbacks sit in static fields that Reset clears.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static RuntimePlatform s_Platform = RuntimePlatform.WindowsPlayer;
        internal static bool s_QuitRequested, s_QuitCancelled, s_HasQuit;
        internal static LogCallback s_LogHandler, s_LogHandlerThreaded;

        public static RuntimePlatform platform { get { return s_Platform; } }
        public static string identifier { get { return "com.standin.houselayout"; } }
        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// This is always a local network, unlike Unity, which reports the actual reachability,
        /// including NotReachable when offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        static string BaseDir { get { return AppDomain.CurrentDomain.BaseDirectory.Replace('\\', '/').TrimEnd('/'); } }
        static string PathFrom(string variable, string fallback, bool create)
        {
            string p = Environment.GetEnvironmentVariable(variable);
            p = string.IsNullOrEmpty(p) ? fallback : p.Replace('\\', '/').TrimEnd('/');
            if (create && !Directory.Exists(p)) Directory.CreateDirectory(p);
            return p;
        }
        /// <summary>
        /// Unity's Windows player gives the executable's _Data folder; this stub gives
        /// UNITY_DATA_PATH or an Assets folder beside the program.
        /// </summary>
        public static string dataPath { get { return PathFrom("UNITY_DATA_PATH", BaseDir + "/Assets", false); } }
        public static string streamingAssetsPath { get { return PathFrom("UNITY_STREAMING_ASSETS_PATH", BaseDir + "/StreamingAssets", false); } }
        /// <summary>
        /// Unlike Unity, which uses a per-user folder under AppData/LocalLow on Windows, this stub
        /// takes UNITY_PERSISTENT_DATA_PATH or PersistentData beside the program, creating it.
        /// </summary>
        public static string persistentDataPath { get { return CaseBlind(PathFrom("UNITY_PERSISTENT_DATA_PATH", BaseDir + "/PersistentData", true)); } }

        // The PC player's file system ignores case, and the project names its folder there both "App" and "APP": where
        // case counts, the second name is a link to the first, so both reach one folder.
        static string CaseBlind(string p)
        {
            string app = p + "/App", upper = p + "/APP";
            if (Directory.Exists(app) || Directory.Exists(upper)) return p;
            Directory.CreateDirectory(app);
            if (!Directory.Exists(upper)) symlink(app, upper);
            return p;
        }
        [DllImport("libc", SetLastError = true)]
        static extern int symlink(string target, string link);

        // The stand-in opens no browser: it prints the address (and the player keeps it for tests).
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            StandIn.Player.s_OpenedUrls.Add(url);
        }

        // Quit ends the player loop at the end of the frame (after OnApplicationQuit, which may CancelQuit).
        public static void Quit() { s_QuitRequested = true; }
        [Obsolete("CancelQuit is deprecated. Use the wantsToQuit event instead.")]
        public static void CancelQuit() { s_QuitCancelled = true; }
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;

        internal static bool AskWantsToQuit()
        {
            if (wantsToQuit == null) return true;
            foreach (Func<bool> f in wantsToQuit.GetInvocationList())
                if (!f()) return false;
            return true;
        }
        internal static void RaiseQuitting() { if (quitting != null) quitting(); }

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        [Obsolete("Application.RegisterLogCallback is deprecated. Use Application.logMessageReceived instead.")]
        public static void RegisterLogCallback(LogCallback handler) { s_LogHandler = handler; }
        [Obsolete("Application.RegisterLogCallbackThreaded is deprecated. Use Application.logMessageReceivedThreaded instead.")]
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogHandlerThreaded = handler; }

        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            LogCallback a = s_LogHandler, b = s_LogHandlerThreaded, c = logMessageReceived, d = logMessageReceivedThreaded;
            if (a != null) a(condition, stackTrace, type);
            if (b != null) b(condition, stackTrace, type);
            if (c != null) c(condition, stackTrace, type);
            if (d != null) d(condition, stackTrace, type);
        }

        // Levels (the old scene API): by name or build index, through SceneManager.
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        internal static void Reset()
        {
            s_QuitRequested = s_QuitCancelled = s_HasQuit = false;
            s_LogHandler = s_LogHandlerThreaded = null;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            wantsToQuit = null;
            quitting = null;
            targetFrameRate = 0;
            s_Platform = RuntimePlatform.WindowsPlayer;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public sealed class Screen
    {
        internal static int s_Width = 1920, s_Height = 1080;

        /// <summary>
        /// These are fixed at 1920 by 1080 unless s_Width or s_Height is set, whereas Unity reports
        /// the real window size.
        /// </summary>
        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
    }

    // The machine as the PC player would describe it; no graphics device is present.
    public sealed class SystemInfo
    {
        public static string deviceModel { get { return "System Product Name (System manufacturer)"; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (SHA1 sha = SHA1.Create())
                {
                    byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in h) sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
        }
        public static string operatingSystem { get { return "Windows 10  (10.0.0) 64bit"; } }
        /// <summary>
        /// This reads Linux /proc files, so where they are absent it falls back to fixed values
        /// (memory to 8192 MB), whereas Unity queries the hardware.
        /// </summary>
        public static string processorType
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
                        if (line.StartsWith("model name")) return line.Substring(line.IndexOf(':') + 1).Trim();
                }
                catch (Exception) { }
                return "Unknown processor";
            }
        }
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:"))
                            return (int)(long.Parse(line.Substring(9).Trim().Split(' ')[0]) / 1024);
                }
                catch (Exception) { }
                return 8192;
            }
        }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsShaderLevel { get { return 50; } }
    }

    public sealed class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }
}

namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0
    }

}

namespace UnityEngine
{
    // The hardware cursor: the player has no window, so it keeps what was set.
    public class Cursor
    {
        internal static Texture2D s_Texture;
        internal static Vector2 s_Hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            s_Texture = texture;
            s_Hotspot = hotspot;
        }
    }
}
