/*
 * Holds scene references for an island's mainland and ocean meshes, its decor object, grid and
 * grid overlay, and exposes each one as a read-only property. Marked ExecuteInEditMode, so
 * instances also run in the editor outside play mode.
 */
using UnityEngine;
using PELNEZA;

namespace PELNEZAEditor
{
    [ExecuteInEditMode]
    public class IslandDecorEditorView : MonoBehaviour
    {
        [SerializeField]
        private MeshFilter _mainlandRenderer;

        [SerializeField]
        private MeshFilter _oceanRenderer;

        [SerializeField]
        private GameObject _decor;

        [SerializeField]
        private GridView _grid;

        [SerializeField]
        private GridOverlayView _gridOverlay;

        /// <summary>
        /// None of these properties has a setter, so the references can only be assigned through
        /// the serialized fields.
        /// </summary>
        public MeshFilter MainlandRenderer
        {
            get { return _mainlandRenderer; }
        }

        public MeshFilter OceanRenderer
        {
            get { return _oceanRenderer; }
        }

        public GameObject Decor
        {
            get { return _decor; }
        }

        public GridView Grid
        {
            get { return _grid; }
        }

        public GridOverlayView GridOverlay
        {
            get { return _gridOverlay; }
        }
    }
}
