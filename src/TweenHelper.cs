using Tweening;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Plays the tween of its object, as when something has reached it.
    /// </summary>
    public abstract class TweenHelper : MonoBehaviour
    {
        [SerializeField]
        private Tweener _tweener;

        public void PlayTween()
        {
            _tweener.Play();
        }
    }
}
