using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A part of a grid object's view that is drawn with it: its renderer keeps the sorting order
    /// it was made with above the parent's, and it mirrors when the parent's renderer does.
    /// </summary>
    public class GridObjectChildView : MonoBehaviour
    {
        [SerializeField]
        private Renderer _renderer;

        private GridObjectBaseView _parentView;
        private Vector3 _baseLocalPosition;

        public int BaseSortingOrder { get; private set; }

        /// <summary>
        /// The base order and position are those the child had before the parent moved it.
        /// </summary>
        public void Init(GridObjectBaseView parentView)
        {
            _parentView = parentView;
            BaseSortingOrder = _renderer.sortingOrder;
            _baseLocalPosition = transform.localPosition;
        }

        public void UpdateSortingOrder()
        {
            _renderer.sortingOrder = _parentView.Renderer.sortingOrder + BaseSortingOrder;
        }

        /// <summary>
        /// A flipped parent (negative x scale) puts the child on the other side and flips it too.
        /// </summary>
        public void UpdateFlip()
        {
            float sign = Mathf.Sign(_parentView.Renderer.transform.localScale.x);

            Vector3 localPosition = _baseLocalPosition;
            localPosition.x *= sign;
            transform.localPosition = localPosition;

            Vector3 localScale = transform.localScale;
            localScale.x = sign * Mathf.Abs(localScale.x);
            transform.localScale = localScale;
        }
    }
}
