using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Shows its sprites one after another, each for the frame duration, and starts over after the
    /// last. Subclasses show the sprite it hands them.
    /// </summary>
    public abstract class AnimatedSpriteBase : MonoBehaviour
    {
        [SerializeField] private Sprite[] _sprites = null;
        [SerializeField] private float _frameDuration = 0.1f;

        private int _frame;
        private float _frameTime;

        protected abstract void UpdateSprite(Sprite sprite);

        /// <summary>
        /// Shows these sprites from now on, going on from the current frame (a vehicle that turns
        /// keeps its step).
        /// </summary>
        public void ReplaceSprites(Sprite[] sprites)
        {
            _sprites = sprites;
            if (_sprites != null && _sprites.Length > 0)
            {
                _frame %= _sprites.Length;
                UpdateSprite(_sprites[_frame]);
            }
        }

        private void Start()
        {
            if (_sprites != null && _sprites.Length > 0)
            {
                UpdateSprite(_sprites[0]);
            }
        }

        private void Update()
        {
            if (_sprites == null || _sprites.Length == 0 || _frameDuration <= 0)
            {
                return;
            }

            _frameTime += Time.deltaTime;
            while (_frameTime >= _frameDuration)
            {
                _frameTime -= _frameDuration;
                _frame = (_frame + 1) % _sprites.Length;
                UpdateSprite(_sprites[_frame]);
            }
        }
    }
}
