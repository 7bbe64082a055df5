// Stand-in for UnityEngine's Debug, ILogger and LogType: messages to the console (standard error) and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    internal sealed class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        private static readonly object s_Lock = new object();
        private static Logger s_Logger = new Logger();

        public static ILogger unityLogger
        {
            get { return s_Logger; }
        }

        public static bool isDebugBuild
        {
            // Fixed true here; Unity answers true only in the editor and in development builds.
            get { return true; }
        }

        internal static void Reset()
        {
            s_Logger = new Logger();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string text, string stackTrace)
        {
            if (!s_Logger.logEnabled)
            {
                return;
            }
            lock (s_Lock)
            {
                string prefix = type == LogType.Log ? "" : type + ": ";
                Console.Error.WriteLine(prefix + text);
                if (type == LogType.Exception)
                {
                    Console.Error.WriteLine(stackTrace);
                }
            }
            if (Application.HasLogListeners)
            {
                Application.RaiseLog(text, stackTrace ?? Environment.StackTrace, type);
            }
        }
    }
}
