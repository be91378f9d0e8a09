using System.Collections;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Moves and zooms the island's camera. The zoom is the camera's orthographic size, kept
    /// between the closest and the farthest zoom; the level of detail counts the thresholds the
    /// zoom has come down to, so it grows as the camera comes closer, and the LOD views follow its
    /// changes. The frame rate is unlimited while the camera scrolls.
    /// </summary>
    public class CameraOperator2DView : MonoBehaviour
    {
        public delegate void LevelOfDetailChangedEventHandler();

        public event LevelOfDetailChangedEventHandler LevelOfDetailChangedEvent;

        private void FireLevelOfDetailChangedEvent()
        {
            if (LevelOfDetailChangedEvent != null)
            {
                LevelOfDetailChangedEvent();
            }
        }

        private const string GridObjectsLayerName = "GridObjects";

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private float _closestZoom = 200.0f;

        [SerializeField]
        private float _farthestZoom = 1000.0f;

        [SerializeField]
        private float _startZoom = 500.0f;

        [SerializeField]
        private float _zoomStep = 1.25f;

        [Tooltip("Zooms, farthest first, at or below which each further level of detail begins.")]
        [SerializeField]
        private float[] _levelOfDetailZooms = { 800.0f, 450.0f, 250.0f };

        [SerializeField]
        private float _scrollDuration = 0.5f;

        private FPSLimiter _fpsLimiter;

        private IEnumerator _scrollRoutine;

        public float LevelOfDetail { get; private set; }

        /// <summary>
        /// Set before any view is initialised, so the LOD views start at the right level.
        /// </summary>
        private void Awake()
        {
            Zoom = _startZoom;
        }

        private void OnDestroy()
        {
            StopScrolling();
        }

        public void Init(FPSLimiter fpsLimiter)
        {
            _fpsLimiter = fpsLimiter;
        }

        private float Zoom
        {
            get
            {
                return _camera.orthographicSize;
            }
            set
            {
                _camera.orthographicSize = Mathf.Clamp(value, _closestZoom, _farthestZoom);
                UpdateLevelOfDetail();
            }
        }

        /// <summary>
        /// A step of the player's pinch.
        /// </summary>
        public void ZoomIn()
        {
            Zoom /= _zoomStep;
        }

        public void ZoomOut()
        {
            Zoom *= _zoomStep;
        }

        /// <summary>
        /// Centres the camera on the world position, gliding there when animated.
        /// </summary>
        public void ScrollTo(Vector2 worldPosition, bool animated)
        {
            StopScrolling();

            Vector3 target = new Vector3(worldPosition.x, worldPosition.y, _camera.transform.position.z);
            if (animated && _scrollDuration > 0)
            {
                if (_fpsLimiter != null)
                {
                    _fpsLimiter.PushUnlimitedFPSRequest(this);
                }
                StartCoroutine(_scrollRoutine = ScrollRoutine(target));
            }
            else
            {
                _camera.transform.position = target;
            }
        }

        /// <summary>
        /// The grid objects' layer is left out of what the camera shows while hidden.
        /// </summary>
        public void HideGridObjects(bool hide)
        {
            int layerBit = 1 << LayerMask.NameToLayer(GridObjectsLayerName);
            _camera.cullingMask = hide ? (_camera.cullingMask & ~layerBit) : (_camera.cullingMask | layerBit);
        }

        private void UpdateLevelOfDetail()
        {
            int levelOfDetail = 0;
            while (levelOfDetail < _levelOfDetailZooms.Length && Zoom <= _levelOfDetailZooms[levelOfDetail])
            {
                levelOfDetail++;
            }

            if (LevelOfDetail != levelOfDetail)
            {
                LevelOfDetail = levelOfDetail;
                FireLevelOfDetailChangedEvent();
            }
        }

        private void StopScrolling()
        {
            if (_scrollRoutine != null)
            {
                StopCoroutine(_scrollRoutine);
                _scrollRoutine = null;
            }
            if (_fpsLimiter != null)
            {
                _fpsLimiter.PopUnlimitedFPSRequest(this);
            }
        }

        private IEnumerator ScrollRoutine(Vector3 target)
        {
            Vector3 start = _camera.transform.position;
            float time = 0.0f;
            while (time < _scrollDuration)
            {
                yield return null;
                time += Time.deltaTime;
                _camera.transform.position = Vector3.Lerp(start, target, time / _scrollDuration);
            }

            _scrollRoutine = null;
            if (_fpsLimiter != null)
            {
                _fpsLimiter.PopUnlimitedFPSRequest(this);
            }
        }
    }
}
