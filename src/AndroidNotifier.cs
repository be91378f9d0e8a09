using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Forwards each call to a static method of a Java class through the Android bridge. Like
    /// AndroidConsentRequester, every member catches exceptions and logs them, so callers never
    /// see an exception.
    /// </summary>
    public class AndroidNotifier : INotifier
    {
        private const string NativeClassName = "net.obnevex.notifier.Notifier";

        public void CancelAllNotifications()
        {
            CallStatic("cancel the notifications", "cancelAllNotifications");
        }

        public void RegisterForNotifications()
        {
            CallStatic("register for notifications", "registerForNotifications");
        }

        public void ScheduleNotification(NativeNotification notification)
        {
            CallStatic("schedule notification " + notification.Id, "scheduleNotification",
                notification.Id, notification.Title, notification.Message, notification.DelaySeconds);
        }

        private static void CallStatic(string task, string methodName, params object[] args)
        {
            try
            {
                using (var jc = new AndroidJavaClass(NativeClassName))
                {
                    jc.CallStatic(methodName, args);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[AndroidNotifier] Failed to {0}. Reason: {1}{2}Stacktrace:{2}{3}", task, e.Message, Environment.NewLine, e.StackTrace);
            }
        }
    }
}
