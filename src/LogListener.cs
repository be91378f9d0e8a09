/*
 * Keeps a rolling buffer of the engine's log. StartListening subscribes once to
 * Application.logMessageReceived, each message is queued with its log type in brackets, and
 * RecentLines copies the buffer oldest first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Once started, keeps the latest lines of the engine's log, so that a report can tell what
    /// led up to it.
    /// </summary>
    public class LogListener
    {
        private const int MaxLines = 50;

        private static LogListener _instance;

        private readonly Queue<string> _lines = new Queue<string>();

        public static LogListener Instance
        {
            get
            {
                // Created on first access and shared from then on.
                if (_instance == null)
                {
                    _instance = new LogListener();
                }
                return _instance;
            }
        }

        private bool _listening;

        public void StartListening()
        {
            // The flag stops a second call from subscribing again, which would store every line
            // twice.
            if (_listening)
            {
                return;
            }
            _listening = true;
            Application.logMessageReceived += OnLogMessageReceived;
        }

        public string[] RecentLines
        {
            get { return _lines.ToArray(); }
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Dropping the oldest line before adding keeps at most 50; stack traces are not kept.
            if (_lines.Count == MaxLines)
            {
                _lines.Dequeue();
            }
            _lines.Enqueue("[" + type + "] " + condition);
        }
    }
}
