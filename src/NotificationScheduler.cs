using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// Collects the parts of the game that bear notifications and, when the game goes to the
    /// background, hands their notifications to the device through Notifier, if the player's
    /// settings allow them. Notifications due sooner than the balance's minimum time are left out.
    /// </summary>
    public class NotificationScheduler : ICanSerialize
    {
        private const string PermissionsRequestedKey = "PermissionsRequested";

        private StorageDictionary _storage;
        private NotificationProperties _props;
        private Settings _settings;
        private List<IHaveNotifications> _bearers = new List<IHaveNotifications>();
        private bool _permissionsRequested;

        public NotificationScheduler(NotificationProperties props, PopupManager popupManager, Settings settings)
        {
            ResolveDependencies(props, popupManager, settings);
        }

        /// <summary>
        /// Restores whether the device was asked for permission; ResolveDependencies must follow.
        /// Bearers register again as the game is resolved.
        /// </summary>
        public NotificationScheduler(StorageDictionary storage)
        {
            _storage = storage;
            _permissionsRequested = _storage.Get(PermissionsRequestedKey, false);
        }

        public void ResolveDependencies(NotificationProperties props, PopupManager popupManager, Settings settings)
        {
            _props = props;
            _settings = settings;
        }

        public void RegisterNotificationBearer(IHaveNotifications bearer)
        {
            _bearers.Add(bearer);
        }

        public void UnregisterNotificationBearer(IHaveNotifications bearer)
        {
            _bearers.Remove(bearer);
        }

        /// <summary>
        /// Replaces the notifications pending on the device with those of every bearer; with
        /// notifications turned off in the settings none is scheduled. The first time, the device
        /// is asked for permission to show them.
        /// </summary>
        public void ScheduleNotifications()
        {
            Notifier.CancelAllNotifications();

            if (!_settings.NotificationsOn)
                return;

            if (!_permissionsRequested)
                RequestPermissions();

            int id = 0;
            for (int i = 0; i < _bearers.Count; i++)
            {
                Notification[] notifications = _bearers[i].Notifications;
                for (int n = 0; n < notifications.Length; n++)
                {
                    Notification notification = notifications[n];
                    if (notification.Seconds < _props.MinTimeSeconds)
                        continue;

                    // An empty title lets the device show the game's name.
                    Notifier.ScheduleNotification(new NativeNotification(++id, string.Empty, notification.Text, notification.Seconds));
                }
            }
        }

        /// <summary>
        /// Follows the settings: turning notifications on asks the device for permission, turning
        /// them off removes those pending.
        /// </summary>
        public void OnNotificationsOnChanged()
        {
            if (_settings.NotificationsOn)
                RequestPermissions();
            else
                Notifier.CancelAllNotifications();
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            // The game saves just before it schedules the notifications, and scheduling asks the
            // device the first time that notifications are on: the save says it is asked.
            _storage.Set(PermissionsRequestedKey, _permissionsRequested || _settings.NotificationsOn);
            return _storage;
        }

        private void RequestPermissions()
        {
            Notifier.RequestPermissions();
            _permissionsRequested = true;
        }
    }
}
