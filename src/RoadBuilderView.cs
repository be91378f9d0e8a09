/*
 * Shows buildable land tiles on the grid while road build mode is on and hides them when it turns
 * off, by listening to the RoadBuilder passed to Init.
 */
using UnityEngine;

namespace PELNEZA
{
    public class RoadBuilderView : MonoBehaviour
    {
        [SerializeField]
        private GridColorManager _gridColorManager;

        private RoadBuilder _roadBuilder;

        /// <summary>
        /// Unsubscribes so the builder stops calling a destroyed view.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (_roadBuilder != null)
            {
                _roadBuilder.BuildModeChangedEvent -= OnBuildModeChanged;
            }
        }

        public void Init(RoadBuilder roadBuilder)
        {
            _roadBuilder = roadBuilder;
            _roadBuilder.BuildModeChangedEvent += OnBuildModeChanged;
        }

        private void OnBuildModeChanged(bool enabled)
        {
            if (enabled)
            {
                _gridColorManager.ShowBuildableTiles(ElementType.Land);
            }
            else
            {
                _gridColorManager.HideBuildableTiles();
            }
        }
    }
}
