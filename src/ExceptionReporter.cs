using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Once initialised, reports every exception that reaches the engine's log, with the app's
    /// version, its stack trace and the log lines that led up to it.
    /// </summary>
    public static class ExceptionReporter
    {
        public static bool IsInitialized { get; private set; }

        public static int ReportCount { get; private set; }

        public static string LastReport { get; private set; }

        public static void Init()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
            Application.logMessageReceived += OnLogMessageReceived;
        }

        private static void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception)
            {
                return;
            }
            ReportCount++;
            LastReport = string.Format("Exception report (version {0}): {1}{2}{3}{2}Recent log:{2}{4}", Application.version,
                condition, Environment.NewLine, stackTrace, string.Join(Environment.NewLine, LogListener.Instance.RecentLines));
            Console.Error.WriteLine(LastReport);
        }
    }
}
