/*
 * Shows a Road as a sprite and tints it red while it is marked for demolition. The sprite asset
 * name is built from the tile's centre type, a two-digit variation and the directions the tile
 * connects. Init binds the grid object view, moves the TileChangedEvent handler to the new road
 * and draws at once; later tile changes redraw. OnDestroy removes the handler.
 */
using System.Text;
using UnityEngine;

namespace PELNEZA
{
    public class RoadView : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _renderer = null;

        [SerializeField]
        private GridObjectView _gridObjectView = null;

        private static readonly Color DemolishTintColor = new Color(1.0f, 0.0f, 0.0f);

        public Road Road { get; private set; } = null;

        private void OnDestroy()
        {
            // Unsubscribing stops the road from calling into a destroyed view.
            if (Road != null)
            {
                Road.TileChangedEvent -= OnTileChanged;
            }
        }

        public void Init(GridView gridView, Road road)
        {
            _gridObjectView.Init(gridView, road);

            // remove old event if necessary
            if (Road != null)
            {
                Road.TileChangedEvent -= OnTileChanged;
            }

            // save reference
            Road = road;

            Road.TileChangedEvent += OnTileChanged;

            UpdateSprite();
        }

        public void MarkForDemolishing(bool mark)
        {
            if (mark)
            {
                _renderer.color = DemolishTintColor;
            }
            else
            {
                // Unmarking always restores white, not any earlier colour.
                _renderer.color = Color.white;
            }
        }

        private void OnTileChanged()
        {
            UpdateSprite();
        }

        private void UpdateSprite()
        {
            var spriteName = GetSpriteName(Road.Tile);
            var asset = SingletonMonobehaviour<RoadAssetCollection>.Instance.GetAsset(spriteName);
            // If no asset has that name, the previous sprite stays.
            if (asset != null)
            {
                _renderer.sprite = asset;
            }
        }

        private string GetSpriteName(RoadTile tile)
        {
            var nameBuilder = new StringBuilder();
            // Example: Center Road, variation 1, with Road to the NE and SW gives "road01_E_W".
            switch (tile.Center)
            {
                case RoadType.Path:
                    {
                        nameBuilder.Append("walkway");
                        break;
                    }
                case RoadType.Road:
                    {
                        nameBuilder.Append("road");
                        break;
                    }
                case RoadType.Road | RoadType.Path:
                    {
                        nameBuilder.Append("walkwayCrossing");
                        break;
                    }
                default:
                    {
                        // Any other centre value falls back to the "road" base name and logs a
                        // warning.
                        nameBuilder.Append("road");
                        Debug.LogWarningFormat("Tile type {0} does not have a road base name. Using walkway.", tile.Center);
                        break;
                    }
            }

            // Two-digit padding: variation 3 gives "03", 12 gives "12".
            nameBuilder.Append(tile.Variation.ToString("00"));
            switch (tile.Center)
            {
                case RoadType.Path:
                case RoadType.Road:
                    {
                        // Grid diagonals map to sprite sides: NW to _N, NE to _E, SE to _S, SW to
                        // _W, always in N, E, S, W order.
                        if (tile.NW.Contains(tile.Center))
                        {
                            nameBuilder.Append("_N");
                        }

                        if (tile.NE.Contains(tile.Center))
                        {
                            nameBuilder.Append("_E");
                        }

                        if (tile.SE.Contains(tile.Center))
                        {
                            nameBuilder.Append("_S");
                        }

                        if (tile.SW.Contains(tile.Center))
                        {
                            nameBuilder.Append("_W");
                        }

                        break;
                    }
                case RoadType.Road | RoadType.Path:
                    {
                        // && binds tighter than ||. The N/S shape is chosen when road runs NW–SE
                        // or path runs SW–NE, otherwise E/W, e.g. "walkwayCrossing01_N_S".
                        if (tile.NW.Contains(RoadType.Road) && tile.SE.Contains(RoadType.Road) ||
                            tile.SW.Contains(RoadType.Path) && tile.NE.Contains(RoadType.Path))
                        {
                            // top/bottom connection
                            nameBuilder.Append("_N");
                            nameBuilder.Append("_S");
                        }
                        else
                        {
                            // left/right connection
                            nameBuilder.Append("_E");
                            nameBuilder.Append("_W");
                        }

                        break;
                    }
            }

            return nameBuilder.ToString();
        }
    }
}
