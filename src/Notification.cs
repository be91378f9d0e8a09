namespace PELNEZA
{
    /// <summary>
    /// A local notification to be shown Seconds from now with Text. The group that the callers
    /// name is not kept: nothing here sorts notifications by group.
    /// </summary>
    public class Notification
    {
        public Notification(NotificationGroup group, int seconds, string text)
        {
            Seconds = seconds;
            Text = text;
        }

        public int Seconds { get; private set; }

        public string Text { get; private set; }
    }
}
