using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Colours the island's tiles while something is being placed: a tile where the given ground
    /// is free inside an unlocked expansion gets the buildable colour, every other tile none (a
    /// clear colour). Hidden, every tile is clear.
    /// </summary>
    public class GridColorManager : MonoBehaviour
    {
        [SerializeField]
        private Color _buildableColor = new Color(0.0f, 1.0f, 0.0f, 0.5f);

        private IsometricGrid _grid;
        private Expander _expander;
        private Color[,] _tileColors;

        public void Init(Island island, IsometricGrid grid, Expander expander)
        {
            _grid = grid;
            _expander = expander;
            _tileColors = new Color[_grid.Area.Size.U, _grid.Area.Size.V];
        }

        /// <summary>
        /// The colours are taken from the island as it is now.
        /// </summary>
        public void ShowBuildableTiles(ElementType elementType)
        {
            for (int u = 0, sizeU = _grid.Area.Size.U; u < sizeU; u++)
            {
                for (int v = 0, sizeV = _grid.Area.Size.V; v < sizeV; v++)
                {
                    GridIndex index = new GridIndex(u, v);
                    bool buildable = _expander.IsOpenIndex(index) && _grid.IsOpenArea(index, GridSize.One, elementType);
                    _tileColors[u, v] = buildable ? _buildableColor : Color.clear;
                }
            }
        }

        public void HideBuildableTiles()
        {
            System.Array.Clear(_tileColors, 0, _tileColors.Length);
        }
    }
}
