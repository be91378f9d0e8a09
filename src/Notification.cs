namespace PELNEZA
{
    /// <summary>
    /// A local notification to be shown Seconds from now with Text.
    /// </summary>
    public class Notification
    {
        public Notification(NotificationGroup group, int seconds, string text)
        {
            Group = group;
            Seconds = seconds;
            Text = text;
        }

        public NotificationGroup Group { get; private set; }

        public int Seconds { get; private set; }

        public string Text { get; private set; }
    }
}
