namespace PELNEZA
{
    /// <summary>
    /// A local notification for the device to show after a delay.
    /// </summary>
    public class NativeNotification
    {
        public NativeNotification(int id, string title, string message, long delaySeconds)
        {
            Id = id;
            Title = title;
            Message = message;
            DelaySeconds = delaySeconds;
        }

        public int Id { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public long DelaySeconds { get; private set; }
    }
}
