/*
 * Looks up UI sprites by UISpriteType, using the enum member's name as the asset key.
 */
using UnityEngine;

namespace PELNEZA
{
    public class UISpriteAssetCollection : ListAssetCollection<Sprite, UISpriteAssetCollection>
    {
        public Sprite GetAsset(UISpriteType type)
        {
            return GetAsset(type.ToString());
        }
    }
}
