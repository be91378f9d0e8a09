namespace PELNEZA
{
    /// <summary>
    /// The shop's building categories.
    /// </summary>
    public enum ShopCategory
    {
        Residential,
        Commercial,
        Community,
        Decoration
    }
}
