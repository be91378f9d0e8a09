/*
 * Static front for native notifications: each call checks IsAvailableOnPlatform, then delegates to
 * one Android-backed notifier that the static constructor creates once.
 */
using UnityEngine;
namespace PELNEZA
{
    public static class Notifier
    {
        private static INotifier _notifier;

        static Notifier()
        {
            _notifier = new AndroidNotifier();
        }

        public static void CancelAllNotifications()
        {
            if (IsAvailableOnPlatform)
            {
                _notifier.CancelAllNotifications();
            }
        }

        public static void RequestPermissions()
        {
            if (IsAvailableOnPlatform)
            {
                _notifier.RegisterForNotifications();
            }
        }

        public static void ScheduleNotification(NativeNotification notification)
        {
            if (IsAvailableOnPlatform)
            {
                _notifier.ScheduleNotification(notification);
            }
        }

        /// <summary>
        /// Returns true on every platform, so the guards in the methods above always pass.
        /// </summary>
        public static bool IsAvailableOnPlatform
        {
            get
            {
                return true;
            }
        }
    }
}
