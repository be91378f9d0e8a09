// Stand-in for the Unity engine (not on this machine): Application. persistentDataPath is the folder
// that PELNEZA_DATA_PATH names, or a folder under the system's temp folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool HasQuit { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PELNEZA_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "PELNEZA");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>Stops the frame loop; every live MonoBehaviour gets OnApplicationQuit first, as in Unity.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            Debug.Log("Application.Quit");
            MonoBehaviour.SendToLive("OnApplicationQuit");
            HasQuit = true;
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine("[" + type + "] " + condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
