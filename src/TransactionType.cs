namespace PELNEZA
{
    /// <summary>
    /// The kind of a transaction that spends currencies.
    /// </summary>
    public enum TransactionType
    {
        Purchase,
    }
}
