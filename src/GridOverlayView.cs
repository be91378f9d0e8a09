using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The grid's lines drawn over the island, laid over the grid view's area; shown or hidden as
    /// a whole.
    /// </summary>
    public class GridOverlayView : MonoBehaviour
    {
        private GridView _gridView;

        public void Init(GridView gridView)
        {
            _gridView = gridView;
            transform.position = _gridView.GridIndexToWorldVector(_gridView.Area.Index);
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
