// Stand-in for UnityEngine's Application: data folders, reachability, URLs the game opens, log callbacks.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_PersistentDataPath;

        public static event LogCallback logMessageReceived;

        // Every URL the game asked to open, in order (for tests and the host).
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string dataPath
        {
            // Unity gives the player's data folder, or the project's Assets folder in the editor;
            // here it is the folder of the running program.
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = PersistentFolder(null);
                }
                return s_PersistentDataPath;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static bool isEditor
        {
            // Fixed false here, where Unity answers true inside the editor.
            get { return false; }
        }

        public static void OpenURL(string url)
        {
            // Unity hands the URL to the system to open; here it is only recorded and logged.
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Reset(string persistentDataPath)
        {
            s_PersistentDataPath = PersistentFolder(persistentDataPath);
            OpenedUrls.Clear();
            logMessageReceived = null;
        }

        // Reset's argument, else UNITY_PERSISTENT_DATA_PATH, else <temp>/polyphone-persistent; created when missing.
        private static string PersistentFolder(string persistentDataPath)
        {
            string path = persistentDataPath;
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            }
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Path.GetTempPath(), "polyphone-persistent");
            }
            path = Path.GetFullPath(path).TrimEnd('/', '\\');
            Directory.CreateDirectory(path);
            return path;
        }

        internal static bool HasLogListeners
        {
            get { return logMessageReceived != null; }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceived;
            if (callback == null)
            {
                return;
            }
            foreach (LogCallback handler in callback.GetInvocationList())
            {
                try
                {
                    handler(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Exception in a log handler: " + e);
                }
            }
        }
    }
}
