namespace PELNEZA
{
    /// <summary>
    /// The platform side of Notifier.
    /// </summary>
    public interface INotifier
    {
        void CancelAllNotifications();
        void RegisterForNotifications();
        void ScheduleNotification(NativeNotification notification);
    }
}
