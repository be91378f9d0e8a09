using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Puts a view on each expansion that is not unlocked yet: the bought ones and the locked ones
    /// on offer when the island is shown, and each one the expander adds later. An expansion's view
    /// goes once it is unlocked.
    /// </summary>
    public class ExpanderView : MonoBehaviour
    {
        [SerializeField]
        private GridView _gridView;

        [SerializeField]
        private CameraOperator2DView _cameraOperatorView;

        [SerializeField]
        private ExpansionView _expansionPrefab;

        private Expander _expander;

        private void OnDestroy()
        {
            if (_expander != null)
            {
                _expander.ExpansionAddedEvent -= OnExpansionAdded;
                _expander = null;
            }
        }

        public void Init(Expander expander)
        {
            _expander = expander;

            for (int i = 0, count = _expander.ExpansionCount; i < count; i++)
            {
                Expansion expansion = _expander.GetExpansion(i);
                if (expansion.State != ExpansionState.Unlocked)
                {
                    OnExpansionAdded(expansion);
                }
            }

            for (int i = 0, count = _expander.LockedExpansionCount; i < count; i++)
            {
                OnExpansionAdded(_expander.GetLockedExpansion(i));
            }

            _expander.ExpansionAddedEvent += OnExpansionAdded;
        }

        /// <summary>
        /// Placed under the grid view, whose local space the expansion's position is in.
        /// </summary>
        private void OnExpansionAdded(Expansion expansion)
        {
            var view = _expansionPrefab.InstantiatePrefab<ExpansionView>(_gridView);
            view.Init(_gridView, _cameraOperatorView, expansion);
        }
    }
}
