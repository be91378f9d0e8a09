/*
 * Base for views that show or hide themselves by the camera view's level of detail. Init
 * subscribes to LevelOfDetailChangedEvent and evaluates once immediately. Each evaluation
 * recomputes Visible from the min and max bounds and calls the subclass's UpdateVisibility only
 * when Visible actually flips. OnDestroy unsubscribes.
 */
using UnityEngine;

namespace PELNEZA
{
    public abstract class LODBaseView : MonoBehaviour
    {
        /// <summary>
        /// Both bounds are exclusive; with min 2 and max 5 the view shows at 3 but is hidden at
        /// exactly 2 or 5.
        /// </summary>
        [SerializeField]
        [Tooltip("The minimum LOD required for this component to become visible. (Does not apply when the value is negative)")]
        private float _minLevelOfDetail = -1;

        [Tooltip("The maximum LOD for this component to be visible. (Does not apply when the value is negative)")]
        [SerializeField]
        private float _maxLevelOfDetail = -1;

        public bool Visible { get; private set; }

        protected bool _inited = false;

        private CameraOperator2DView _cameraOperatorView = null;

        protected virtual void Awake()
        {
            // Starting as visible means the first evaluation in Init triggers UpdateVisibility
            // only if the view must be hidden.
            Visible = true;
        }

        protected virtual void OnDestroy()
        {

            if (_cameraOperatorView != null)
            {
                _cameraOperatorView.LevelOfDetailChangedEvent -= OnLevelOfDetailChanged;
                _cameraOperatorView = null;
            }
        }

        public virtual void Init(CameraOperator2DView cameraOperatorView)
        {
            // A second Init is ignored, which prevents a double subscription.
            if (_cameraOperatorView != null)
            {
                Debug.LogWarningFormat("LOD View '{0}' is already initialized.", name);
                return;
            }

            _cameraOperatorView = cameraOperatorView;
            _cameraOperatorView.LevelOfDetailChangedEvent += OnLevelOfDetailChanged;
            // This first evaluation runs while _inited is still false, so subclasses can tell it
            // apart and apply the state without animating.
            OnLevelOfDetailChanged();

            _inited = true;
        }
		
        abstract protected void UpdateVisibility();

        protected void OnLevelOfDetailChanged()
        {
            // While a subclass suspends updates, a level change is skipped, not queued; the
            // subclass must re-evaluate itself later.
            if (UpdateLOD == false)
            {
                return;
            }

            var visible = (_minLevelOfDetail < 0 || _cameraOperatorView.LevelOfDetail > _minLevelOfDetail) &&
                          (_maxLevelOfDetail < 0 || _cameraOperatorView.LevelOfDetail < _maxLevelOfDetail);
            if (Visible != visible)
            {
                Visible = visible;
                UpdateVisibility();
            }
        }

        protected virtual bool UpdateLOD
        {
            get
            {
                return true;
            }
        }
    }
}
