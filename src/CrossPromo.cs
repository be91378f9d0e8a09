namespace PELNEZA
{
    /// <summary>
    /// The studio's other games: the banners offered between sessions (AdItemProvider) and the
    /// More Games list (AppItemProvider, which holds installed games too and leaves the choice to
    /// the list).
    /// </summary>
    public class CrossPromo
    {
        public CrossPromo(CrossPromoProperties props)
        {
            AdItemProvider = new BannerPromoItemProvider(props.ShowInstalledGames);
            AppItemProvider = new AppPromoItemProvider(true);
        }

        public BannerPromoItemProvider AdItemProvider { get; private set; }

        public AppPromoItemProvider AppItemProvider { get; private set; }
    }
}
