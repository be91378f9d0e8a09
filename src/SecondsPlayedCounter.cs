namespace PELNEZA
{
    /// <summary>
    /// Counts time played into the game's stats. Each counter is one session: making it counts a
    /// session.
    /// </summary>
    public class SecondsPlayedCounter : ISecondsPlayedCounter
    {
        private GameStats _gameStats;

        public SecondsPlayedCounter(GameStats gameStats)
        {
            _gameStats = gameStats;
            _gameStats.CountSession();
        }

        public long SecondsPlayed
        {
            get { return _gameStats.SecondsPlayed; }
        }

        public void AddSecondsPlayed(uint seconds)
        {
            _gameStats.AddSecondsPlayed(seconds);
        }
    }
}
