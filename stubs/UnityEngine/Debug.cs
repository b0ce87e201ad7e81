// Stand-in for the Unity engine: Debug (prints to the console and raises the log callbacks) and LogType.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class Debug
    {
        [ThreadStatic] static bool s_InCallback;

        public static bool isDebugBuild { get { return StandIn.Player.DebugBuild; } }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string line = type == LogType.Log ? message : type + ": " + message;
            StandIn.Player.AddLog(type, message);
            if (StandIn.Player.EchoLog)
            {
                if (type == LogType.Log) Console.WriteLine(line);
                else Console.Error.WriteLine(line);
            }
            if (s_InCallback) return;
            s_InCallback = true;
            try { Application.CallLogCallbacks(message, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("Exception in a log callback: " + e); }
            finally { s_InCallback = false; }
        }

        static string Trace() { return new StackTrace(2, true).ToString(); }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Text(message), Trace()); }
        /// <summary>
        /// The context argument is ignored here; Unity uses it in the editor to highlight that
        /// object when the Console message is selected.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, Text(message), Trace()); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), Trace()); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message), Trace()); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Trace()); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Text(message), Trace()); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty); }

        /// <summary>
        /// Both draw methods have empty bodies in this stub, so no line ever appears; Unity draws
        /// these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
