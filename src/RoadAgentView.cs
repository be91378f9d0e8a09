/*
 * Draws a road agent on the grid. Each frame it moves the object to the agent's grid position,
 * recomputes its sorting order from that position and picks a facing sprite from the agent's
 * angle, then passes sorting and flip updates on to its child views. Init binds the grid view and
 * the agent and records the base sorting orders; until it runs, Update does nothing. When the
 * agent reports removal, the view asks the overlay manager to remove its overlays, stops following
 * the agent and fades out over two seconds before destroying itself.
 */
using System.Collections;
using UnityEngine;

namespace PELNEZA
{
    public class RoadAgentView : GridObjectBaseView
    {
        private const float RemoveAnimationTime = 2f;

        [SerializeField] private RoadAgentSprite[] _sprites;

        [Tooltip("(Optional)"), SerializeField] private AnimatedSprite _animatedSprite;
        [SerializeField] private BalloonView _balloonView;

        private SpriteRenderer _spriteRenderer;
        private RoadAgent _roadAgent;
        private GridView _gridView;
        private int _baseSortingOrder;
        private int _highestChildBaseSortingOrder;
        private IEnumerator _removeRoutine;

        private void Awake()
        {
            // The inherited renderer must be a SpriteRenderer, because both the fade and the
            // single-sprite path use it through this field.
            _spriteRenderer = (SpriteRenderer)_renderer;
        }

        private void Update()
        {
            // Position updates stop once the fade-out has started.
            if (_roadAgent != null && _removeRoutine == null)
            {
                UpdatePosition();
            }
        }

        private void OnDestroy()
        {
            if (_roadAgent != null)
            {
                _roadAgent.RemovedEvent -= OnRemoved;
                _roadAgent = null;
            }
        }

        public void Init(GridView gridView, RoadAgent roadAgent)
        {
            _gridView = gridView;
            _roadAgent = roadAgent;
            _roadAgent.RemovedEvent += OnRemoved;
            _highestChildBaseSortingOrder = 0;
            // Records the largest child base sorting order, which UpdateSortingOrder uses in the
            // short.MaxValue case.
            for (int i = 0, l = _childViews.Length; i < l; i++)
            {
                _childViews[i].Init(this);
                _highestChildBaseSortingOrder = Mathf.Max(_highestChildBaseSortingOrder, _childViews[i].BaseSortingOrder);
            }
            _baseSortingOrder = _renderer.sortingOrder;
			UpdatePosition();
        }

        public RoadAgent RoadAgent
        {
            get
            {
                return _roadAgent;
            }
        }

        public BalloonView BalloonView
        {
            get
            {
                return _balloonView;
            }
        }

        private void UpdatePosition()
        {
            transform.localPosition = _gridView.GridPointToLocalVector(_roadAgent.GridPosition);
            UpdateSortingOrder();
            UpdateSprite();
        }

        private void UpdateSortingOrder()
        {
            int sortOrder;
            // A base order of short.MaxValue gives a fixed order: the highest child base order is
            // subtracted, so adding it back gives exactly short.MaxValue.
            if (_baseSortingOrder == short.MaxValue)
            {
                sortOrder = _baseSortingOrder - _highestChildBaseSortingOrder;
            }
            else
            {
                // The order grows as the agent nears the grid origin, so agents with lower U and V
                // draw in front. Example: a 50 by 50 area, position (10, 20) and base 0 give (40 +
                // 30) * 10 * 10 = 7000, then 7000 - 32767 = -25767. The result is then clamped to
                // the short range.
                sortOrder = (int)((_gridView.Area.Size.U - _roadAgent.GridPosition.U + (_gridView.Area.Size.V - _roadAgent.GridPosition.V)) * 10f) * 10 + _baseSortingOrder;
                sortOrder -= short.MaxValue;
            }

            if (sortOrder > short.MaxValue)
            {
                Debug.LogWarningFormat("Sorting Order of '{0}' exceeded short.maxValue", name);
                sortOrder = short.MaxValue;
            }
            else if (sortOrder < short.MinValue)
            {
                Debug.LogWarningFormat("Sorting Order of '{0}' exceeded short.minValue", name);
                sortOrder = short.MinValue;
            }
            _renderer.sortingOrder = sortOrder;
            for (int i = 0, l = _childViews.Length; i < l; i++)
            {
                _childViews[i].UpdateSortingOrder();
            }
        }

        private void UpdateSprite()
        {
            // The sprites cover a full turn, so each one spans 360 divided by the sprite count in
            // degrees. With 8 sprites each spans 45 degrees, an angle of 100 picks index 2, and
            // the modulo wraps an angle of 360 back to index 0.
            double intervalAngle = 90f / (_sprites.Length / 4f);
            int spriteIndex = (int)(_roadAgent.Angle / intervalAngle);
            spriteIndex %= _sprites.Length;
            RoadAgentSprite sprite = _sprites[spriteIndex];

            if (_animatedSprite != null)
            {
                _animatedSprite.ReplaceSprites(sprite.Sprites);
            }
            else
            {
                _spriteRenderer.sprite = sprite.Sprites[0];
            }

            Vector3 localScale = _renderer.transform.localScale;
            // The sign of the x scale is set outright rather than toggled, so calling this every
            // frame keeps the same facing.
            if (sprite.IsFlipped)
            {
                localScale.x = -Mathf.Abs(localScale.x);
            }
            else
            {
                localScale.x = Mathf.Abs(localScale.x);
            }
            _renderer.transform.localScale = localScale;

            for (int i = 0, l = _childViews.Length; i < l; i++)
            {
                _childViews[i].UpdateFlip();
            }
        }

        private void OnRemoved(RoadAgent roadAgent)
        {
            roadAgent.RemovedEvent -= OnRemoved;
            SingletonMonobehaviour<OverlayManager>.Instance.RemoveOverlay(gameObject);
            // Guards against starting a second fade if the removal event arrives again.
            if (_removeRoutine == null)
            {
                StartCoroutine(_removeRoutine = RemoveRoutine());
            }
        }

        private IEnumerator RemoveRoutine()
        {
            float startTime = Time.time;
            float endTime = startTime + RemoveAnimationTime;
            while (Time.time < endTime)
            {
                Color color = _spriteRenderer.color;
                // Alpha falls linearly from 1 to 0 over RemoveAnimationTime; for example, one
                // second in gives 0.5.
                color.a = 1f - ((Time.time - startTime) / RemoveAnimationTime);
                _spriteRenderer.color = color;
                yield return null;
            }

            Destroy(gameObject);
            yield break;
        }

        /// <summary>
        /// One facing direction: the frames that show it and whether the renderer is mirrored
        /// horizontally to show it.
        /// </summary>
        [System.Serializable]
        public struct RoadAgentSprite
        {
            [SerializeField] private Sprite[] _sprites;
            [SerializeField] private bool _flipped;

            public Sprite[] Sprites
            {
                get
                {
                    return _sprites;
                }
            }

            public bool IsFlipped
            {
                get
                {
                    return _flipped;
                }
            }
        }
    }
}
