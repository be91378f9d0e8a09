namespace PELNEZA
{
    /// <summary>
    /// The currencies the game's code names. Building materials are named by the balance data
    /// (the keys of the "currency" properties) and are kept by name only.
    /// </summary>
    public enum CurrencyType
    {
        Cash,
        Gold,
        XP,
    }

    public static class CurrencyTypeExtensions
    {
        /// <summary>
        /// The name a currency of this type carries, as the balance data writes it ("cash",
        /// "gold", "xp").
        /// </summary>
        public static string GetName(this CurrencyType type)
        {
            return type.ToString().ToLowerInvariant();
        }
    }
}
