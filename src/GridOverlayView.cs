using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The grid's lines drawn over the island, laid over the grid view's area; shown or hidden as
    /// a whole.
    /// </summary>
    public class GridOverlayView : MonoBehaviour
    {
        public void Init(GridView gridView)
        {
            transform.position = gridView.GridIndexToWorldVector(gridView.Area.Index);
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
