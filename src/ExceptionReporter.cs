using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Once initialised, reports every exception that reaches the engine's log to the standard
    /// error, with the app's version, its stack trace and the log lines that led up to it.
    /// </summary>
    public static class ExceptionReporter
    {
        private static bool _initialized;

        public static void Init()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            Application.logMessageReceived += OnLogMessageReceived;
        }

        private static void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception)
            {
                return;
            }
            Console.Error.WriteLine("Exception report (version {0}): {1}{2}{3}{2}Recent log:{2}{4}", Application.version,
                condition, Environment.NewLine, stackTrace, string.Join(Environment.NewLine, LogListener.Instance.RecentLines));
        }
    }
}
