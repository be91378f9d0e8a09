using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The road tiles' sprites under the names RoadView builds from a tile's type and links.
    /// </summary>
    public class RoadAssetCollection : ListAssetCollection<Sprite, RoadAssetCollection>
    {
    }
}
