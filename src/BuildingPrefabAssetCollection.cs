// Makes the blank placeholders for the art that a saved scene would hold (the game's art is not
// in this project).
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The buildings' prefabs under the buildings' names. A blank prefab carries what a building's
    /// prefab carries: its view, its sprite, its place on the grid, its icons and the source its
    /// currencies fly from, on the grid objects' layer where taps find it.
    /// </summary>
    public class BuildingPrefabAssetCollection : ListAssetCollection<BuildingView, BuildingPrefabAssetCollection>
    {
        private const string GridObjectsLayerName = "GridObjects";

        protected override BuildingView CreatePlaceholder(string assetName)
        {
            BuildingView buildingView = base.CreatePlaceholder(assetName);
            GameObject prefab = buildingView.gameObject;
            prefab.layer = LayerMask.NameToLayer(GridObjectsLayerName);
            prefab.AddComponent<SpriteRenderer>();
            prefab.AddComponent<GridObjectView>();
            prefab.AddComponent<OverlayIconManager>();
            prefab.AddComponent<CurrencyAnimationSource>();
            // A prefab's fields name its own parts (its sprite ...): a copy, kept under the same
            // inactive holder, has them filled.
            BuildingView filled = Instantiate(buildingView, prefab.transform.parent);
            Destroy(prefab);
            return filled;
        }
    }
}
