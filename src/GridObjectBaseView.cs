using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The base of a view that stands on the grid: the renderer whose sorting order puts it in
    /// front of what stands behind it, and the child views (a shadow, a light, a sign) that sort
    /// and flip with it.
    /// </summary>
    public abstract class GridObjectBaseView : MonoBehaviour
    {
        [SerializeField]
        protected Renderer _renderer;

        [SerializeField]
        protected GridObjectChildView[] _childViews = new GridObjectChildView[0];

        public Renderer Renderer
        {
            get
            {
                return _renderer;
            }
        }
    }
}
