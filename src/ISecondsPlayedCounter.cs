namespace PELNEZA
{
    /// <summary>
    /// The time the game has been played, as its readers see it.
    /// </summary>
    public interface ISecondsPlayedCounter
    {
        /// <summary>
        /// Seconds played over the whole game.
        /// </summary>
        long SecondsPlayed { get; }
    }
}
