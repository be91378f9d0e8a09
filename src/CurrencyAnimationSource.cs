using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Where currencies fly from: currencies earned with the given object as their source start
    /// their flight to the HUD at this object.
    /// </summary>
    public class CurrencyAnimationSource : MonoBehaviour
    {
        private CurrencyAnimator _animator;
        private object _reference;

        private void OnDestroy()
        {
            Deinit();
        }

        public void Init(object reference)
        {
            Deinit();

            _reference = reference;
            _animator = SingletonMonobehaviour<CurrencyAnimator>.Instance;
            _animator.AddSource(_reference, this);
        }

        /// <summary>
        /// Does nothing when not initialised.
        /// </summary>
        public void Deinit()
        {
            if (_animator != null)
            {
                _animator.RemoveSource(_reference);
            }
            _animator = null;
            _reference = null;
        }
    }
}
