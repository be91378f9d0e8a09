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
            try
            {
                using (var jc = new AndroidJavaClass(NativeClassName))
                {
                    jc.CallStatic("cancelAllNotifications");
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[AndroidNotifier] Failed to cancel the notifications. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
            }
        }

        public void RegisterForNotifications()
        {
            try
            {
                using (var jc = new AndroidJavaClass(NativeClassName))
                {
                    jc.CallStatic("registerForNotifications");
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[AndroidNotifier] Failed to register for notifications. Reason: {0}{1}Stacktrace:{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
            }
        }

        public void ScheduleNotification(NativeNotification notification)
        {
            try
            {
                using (var jc = new AndroidJavaClass(NativeClassName))
                {
                    jc.CallStatic("scheduleNotification", notification.Id, notification.Title, notification.Message, notification.DelaySeconds);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[AndroidNotifier] Failed to schedule notification {0}. Reason: {1}{2}Stacktrace:{2}{3}", notification.Id, e.Message, Environment.NewLine, e.StackTrace);
            }
        }
    }
}
