using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The pictures of one kind of ground, named after its ElementType.
    /// </summary>
    public class ElementSprite : ScriptableObject
    {
        [SerializeField]
        private Sprite _tileUISprite;

        /// <summary>
        /// The tile as the UI shows it under a building.
        /// </summary>
        public Sprite TileUISprite
        {
            get { return _tileUISprite; }
        }
    }
}
