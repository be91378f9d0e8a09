using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The grounds' pictures under their ElementType names.
    /// </summary>
    public class ElementSpriteAssetCollection : ListAssetCollection<ElementSprite, ElementSpriteAssetCollection>
    {
        public ElementSprite GetAsset(ElementType elementType)
        {
            return GetAsset(elementType.ToString());
        }
    }
}
