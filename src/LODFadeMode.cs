namespace PELNEZA
{
    /// <summary>
    /// How a level-of-detail view shows and hides its components: at once, or fading over its
    /// fade duration.
    /// </summary>
    public enum LODFadeMode
    {
        Instant,
        Delayed,
    }
}
