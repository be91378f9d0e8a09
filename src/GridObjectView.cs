using UnityEngine;
using UnityEngine.EventSystems;

namespace PELNEZA
{
    /// <summary>
    /// Places the view of a building, road or expansion on the grid: at its area's first tile,
    /// sorted in front of what stands further back, mirrored while the object is flipped. It
    /// follows the object's moves and flips. A building's preview is dragged to the tile under the
    /// finger.
    /// </summary>
    public class GridObjectView : GridObjectBaseView, IDragHandler
    {
        private GridView _gridView;
        private IGridObject _gridObject;
        private int _baseSortingOrder;

        private void OnDestroy()
        {
            if (_gridObject != null)
            {
                _gridObject.MovedEvent -= OnMoved;
                _gridObject.FlippedEvent -= OnFlipped;
                _gridObject = null;
            }
        }

        public void Init(GridView gridView, IGridObject gridObject)
        {
            _gridView = gridView;
            _gridObject = gridObject;
            _gridObject.MovedEvent += OnMoved;
            _gridObject.FlippedEvent += OnFlipped;

            for (int i = 0, l = _childViews.Length; i < l; i++)
            {
                _childViews[i].Init(this);
            }
            // Read before the first UpdatePosition, which overwrites the renderer's order.
            _baseSortingOrder = _renderer.sortingOrder;

            // A sprite whose art is missing is a blank one over the area's tiles: from the first
            // tile's corner, where the view stands, as wide as the area and up to its far corner.
            SpriteRenderer spriteRenderer = _renderer as SpriteRenderer;
            if (spriteRenderer != null && spriteRenderer.sprite == null)
            {
                GridSize size = gridObject.Area.Size;
                float tiles = size.U + size.V;
                Rect drawn = new Rect(0, 0, _gridView.ElementSize.x * tiles / 2, _gridView.ElementSize.y * tiles / 2);
                spriteRenderer.sprite = Sprite.Create(new Texture2D((int)drawn.width, (int)drawn.height), drawn, new Vector2(size.U / tiles, 0), 1);
                // Taps hit its tiles, not the corners of the rect beside them: the outline runs from
                // the first tile's corner along U, to the far corner, back along V.
                float x = _gridView.ElementSize.x / 2, y = _gridView.ElementSize.y / 2;
                spriteRenderer.sprite.OverridePhysicsShape(new[] { new[] { new Vector2(x * size.U, 0), new Vector2(0, y * size.U),
                    new Vector2(x * size.V, y * tiles), new Vector2(x * tiles, y * size.V) } });
            }

            UpdatePosition();
            UpdateFlip();
        }

        public void OnDrag(PointerEventData eventData)
        {
            PreviewBuilding preview = _gridObject as PreviewBuilding;
            if (preview != null)
            {
                preview.MoveTo(_gridView.WorldVectorToGridIndex(eventData.pointerCurrentRaycast.worldPosition));
            }
        }

        private void OnMoved(IGridObject gridObject)
        {
            UpdatePosition();
        }

        private void OnFlipped(IGridObject gridObject)
        {
            UpdateFlip();
        }

        private void UpdatePosition()
        {
            GridArea area = _gridObject.Area;
            transform.localPosition = _gridView.GridIndexToLocalVector(area.Index);

            // As for road agents: the nearer the area's centre is to the grid origin, the higher
            // the order, in tenth-of-a-tile steps with room for base orders 0-9 between them.
            float centerU = area.Index.U + area.Size.U * 0.5f;
            float centerV = area.Index.V + area.Size.V * 0.5f;
            int sortOrder = (int)((_gridView.Area.Size.U - centerU + (_gridView.Area.Size.V - centerV)) * 10f) * 10 + _baseSortingOrder;
            sortOrder -= short.MaxValue;
            _renderer.sortingOrder = Mathf.Clamp(sortOrder, short.MinValue, short.MaxValue);

            for (int i = 0, l = _childViews.Length; i < l; i++)
            {
                _childViews[i].UpdateSortingOrder();
            }
        }

        private void UpdateFlip()
        {
            Vector3 localScale = _renderer.transform.localScale;
            localScale.x = _gridObject.IsFlipped ? -Mathf.Abs(localScale.x) : Mathf.Abs(localScale.x);
            _renderer.transform.localScale = localScale;

            for (int i = 0, l = _childViews.Length; i < l; i++)
            {
                _childViews[i].UpdateFlip();
            }
        }
    }
}
