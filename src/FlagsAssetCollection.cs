using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The languages' flags under their culture identifiers.
    /// </summary>
    public class FlagsAssetCollection : ListAssetCollection<Sprite, FlagsAssetCollection>
    {
    }
}
