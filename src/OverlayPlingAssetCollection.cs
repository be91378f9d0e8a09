namespace PELNEZA
{
    /// <summary>
    /// The pling prefabs, one under each OverlayPlingType's name.
    /// </summary>
    public class OverlayPlingAssetCollection : ListAssetCollection<OverlayPling, OverlayPlingAssetCollection>
    {
    }
}
