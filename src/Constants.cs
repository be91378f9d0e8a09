namespace PELNEZA
{
    public static class Constants
    {
        /// <summary>
        /// The app's identifier on the store.
        /// </summary>
        public const string AppIdentifier = "net.obnevex.pelneza";
    }
}
