/*
 * Plays named, curve-driven animations on the attached RectTransform and leaves the actual visual
 * change to subclasses through three hooks. Animations are registered by name, either from the
 * inspector array in Awake or later through AddUIAnimationObject, and the first name registered
 * becomes the default. Playing one ends any running animation without clearing it and calls
 * SetupAnimation. A coroutine then sets the animation's pivot and calls ApplyAnimation each frame
 * with the curve value and the normalized time. When the run finishes or the object is disabled,
 * EndAnimation stops the coroutine and, if ClearOnEnd is set, restores the starting pivot and
 * calls ClearAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class BaseUIAnimator : MonoBehaviour
    {
        [SerializeField] private AnimationObjectsItem[] _animationObjects;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each animation name can be registered only
        /// once.
        /// </summary>
        private Dictionary<string, AnimationObjectsItem> _animations = new Dictionary<string, AnimationObjectsItem>();
        /// <summary>
        /// Holds the pivot read in Awake, which is put back whenever an animation ends with
        /// clearing.
        /// </summary>
        private Vector2 _startPivot;
        private string _defaultAnimationName;
        private Coroutine _currentAnimationCoroutine;
        /// <summary>
        /// Null when nothing is playing or after an end that clears. Because the item is a struct,
        /// changing ClearOnEnd on a copy of it leaves the dictionary entry unchanged.
        /// </summary>
        private AnimationObjectsItem? _currentAnimation = null;

        /// <summary>
        /// SetupAnimation runs before the coroutine starts, ApplyAnimation runs once per frame with
        /// the curve output and progress from 0 to 1, and ClearAnimation runs only on an end with
        /// ClearOnEnd set.
        /// </summary>
        protected abstract void SetupAnimation(UIAnimationObject animationObject);
        protected abstract void ApplyAnimation(float curveValue, float normalizedTime);
        protected abstract void ClearAnimation(UIAnimationObject animationObject);

        protected virtual void Awake()
        {
            TargetTransform = gameObject.GetComponent<RectTransform>();
            _startPivot = TargetTransform.pivot;

            if (_animationObjects != null)
            {
                for (int i = 0; i < _animationObjects.Length; i++)
                {
                    AddUIAnimationObject(_animationObjects[i].AnimationName, _animationObjects[i].AnimationObject,
                        _animationObjects[i].ClearOnEnd);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            // A default item with ClearOnEnd false only stops the coroutine, so teardown leaves
            // the pivot and the hooks untouched.
            EndAnimation(new AnimationObjectsItem { ClearOnEnd = false });

            _animations.Clear();
            _animations = null;
            TargetTransform = null;
            _defaultAnimationName = null;
        }

        protected virtual void OnDisable()
        {
            if (_currentAnimation.HasValue)
            {
                var animationObject = _currentAnimation.Value;
                // Forcing this to true makes disabling reset the pivot and call ClearAnimation,
                // whatever the entry's own setting.
                animationObject.ClearOnEnd = true;
                EndAnimation(animationObject);
            }
        }

        public string GetCurrentAnimationName()
        {
            return _currentAnimation.HasValue ? _currentAnimation.Value.AnimationName : string.Empty;
        }

        public UIAnimationObject GetCurrentAnimationObject()
        {
            return _currentAnimation.HasValue ? _currentAnimation.Value.AnimationObject : null;
        }

        public void PlayAnimation()
        {
            PlayAnimation(_defaultAnimationName);
        }

        public void AddUIAnimationObject(string animationName, UIAnimationObject animationObject, bool clearOnEnd)
        {
            // Only the first name registered becomes the default used by the parameterless
            // PlayAnimation.
            if (string.IsNullOrEmpty(_defaultAnimationName))
            {
                _defaultAnimationName = animationName;
            }

            _animations.Add(animationName, new AnimationObjectsItem()
            {
                AnimationName = animationName,
                AnimationObject = animationObject,
                ClearOnEnd = clearOnEnd
            });
        }

        public void PlayAnimation(string animationName)
        {
            // An unknown name is ignored without any error.
            if (_animations.TryGetValue(animationName, out var uiObject))
            {
                PlayAnimation(uiObject);
            }
        }

        public RectTransform TargetTransform { get; private set; }

        private void PlayAnimation(AnimationObjectsItem animationItem)
        {
            // Unity cannot start a coroutine on an inactive GameObject, so nothing plays while it
            // is inactive in the hierarchy.
            if (animationItem.AnimationObject == null || !TargetTransform.gameObject.activeInHierarchy)
            {
                return;
            }

            if (_currentAnimation.HasValue)
            {
                var currentAnimation = _currentAnimation.Value;
                // The interrupted animation stops without ClearAnimation or a pivot reset, so the
                // new one starts from the current visual state.
                currentAnimation.ClearOnEnd = false;
                EndAnimation(currentAnimation);
            }

            SetupAnimation(animationItem.AnimationObject);

            _currentAnimationCoroutine = StartCoroutine(AnimationCoroutine(animationItem));
        }

        private IEnumerator AnimationCoroutine(AnimationObjectsItem animationItem)
        {
            // StartCoroutine runs the body up to the first yield at once, so this is set before
            // PlayAnimation returns.
            _currentAnimation = animationItem;

            var animationObject = animationItem.AnimationObject;

            if (animationObject != null)
            {
                TargetTransform.pivot = animationObject.AnimationPivot;

                float time = 0.0f;

                // With Duration 0.5 and 0.2-second frames, time goes 0.2, 0.4, 0.6, and the last
                // step is clamped to 1.0 before the loop exits. With Duration 0, ApplyAnimation is
                // never called.
                while (time < animationObject.Duration)
                {
                    // Time.deltaTime follows Time.timeScale, while unscaled time keeps the
                    // animation running when the game is paused.
                    var deltaTime = animationObject.ScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;
                    time += deltaTime;
                    float normalizedTime = Mathf.Clamp01(time / animationObject.Duration);

                    ApplyAnimation(animationObject.AnimationCurve.Evaluate(normalizedTime), normalizedTime);

                    yield return null;
                }
            }
            else 
            {
                _currentAnimation = null;
                yield break;
            }

            // Reached only when the loop completes, so clearing depends on the entry's own
            // ClearOnEnd.
            EndAnimation(animationItem);
        }

        private void EndAnimation(AnimationObjectsItem animationItem)
        {
            if (_currentAnimationCoroutine != null)
            {
                StopCoroutine(_currentAnimationCoroutine);
                _currentAnimationCoroutine = null;
            }

            // Without clearing, _currentAnimation keeps the finished entry.
            if (animationItem.ClearOnEnd)
            {
                TargetTransform.pivot = _startPivot;

                ClearAnimation(animationItem.AnimationObject);

                _currentAnimation = null;
            }
        }

        [System.Serializable]
        private struct AnimationObjectsItem
        {
            public string AnimationName;
            public UIAnimationObject AnimationObject;
            public bool ClearOnEnd;
        }
    }
}
