namespace PELNEZA
{
    /// <summary>
    /// Says what a spend is for: its kind and the drain the game's stats count it under.
    /// </summary>
    public class TransactionTracking
    {
        public TransactionTracking(TransactionType type) : this(type, GameStats.Drain.None)
        {
        }

        public TransactionTracking(TransactionType type, GameStats.Drain drain)
        {
            Type = type;
            Drain = drain;
        }

        public TransactionType Type { get; private set; }

        public GameStats.Drain Drain { get; private set; }
    }
}
