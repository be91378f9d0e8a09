namespace PELNEZA
{
    /// <summary>
    /// The pictures of the UI that the code picks by name.
    /// </summary>
    public enum UISpriteType
    {
        GameIcon,
    }
}
