namespace PELNEZA
{
    /// <summary>
    /// A part of the game that registers with NotificationScheduler; Notifications is read each
    /// time notifications are scheduled.
    /// </summary>
    public interface IHaveNotifications
    {
        Notification[] Notifications { get; }
    }
}
