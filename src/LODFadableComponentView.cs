/*
 * Fades a set of components in or out when the LOD visibility flips. Awake caches each component's
 * starting value. UpdateVisibility then either snaps the fade factor to 0 or 1, or runs
 * FadeAnimation as a coroutine. While the coroutine is stored, UpdateLOD is false and level
 * changes are ignored. At the end the coroutine clears itself and re-evaluates, catching any
 * change made during the fade. Subclasses supply how a value is read and how the factor is
 * applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Convenience form whose cached starting value is a float, which suits alpha-based components.
    /// </summary>
    public abstract class LODFadableComponentView<TComponent> : LODFadableComponentView<TComponent, float> where TComponent : UnityEngine.Object
    {
    }

    public abstract class LODComponentView<TComponent> : LODBaseView where TComponent : UnityEngine.Object
    {
        [SerializeField]
        protected TComponent[] _components = null;

    }

    public abstract class LODFadableComponentView<TComponent, TInitialValue> : LODComponentView<TComponent> where TComponent : UnityEngine.Object
    {

        [SerializeField]
        private LODFadeMode _fadeMode = LODFadeMode.Delayed;

        [SerializeField]
        private float _fadeDuration = 1.0f;

        [SerializeField]
        private AnimationCurve _fadeCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

        /// <summary>
        /// Fades always scale from these Awake-time values, so repeated fades do not compound: each
        /// step is initial × factor.
        /// </summary>
        private Dictionary<TComponent, TInitialValue> _componentInitialValueCache = new Dictionary<TComponent, TInitialValue>();

        /// <summary>
        /// Holds the running fade so it can be resumed after re-enabling; while it is non-null it
        /// also blocks LOD re-evaluation.
        /// </summary>
        private IEnumerator _currentAnimation = null;

        protected override void Awake()
        {
            base.Awake();

            // Initialize values
            var count = _components.Length;
            // _components must be assigned in the inspector; a component listed twice shares one
            // cache entry.
            for (var i = 0; i < count; i++)
            {
                var component = _components[i];
                _componentInitialValueCache[component] = GetInitialValue(component);
            }
        }

        protected override void OnDestroy()
        {
            if (_currentAnimation != null)
            {
                StopCoroutine(_currentAnimation);
                _currentAnimation = null;
            }

            base.OnDestroy();
        }

        private void OnEnable()
        {
            // continue animation after possibly getting re-enabled
            if (_currentAnimation != null)
            {
                // Disabling a GameObject stops its coroutines; restarting the same enumerator
                // resumes from its last yield instead of restarting the fade.
                StartCoroutine(_currentAnimation);
            }
        }

        protected override void UpdateVisibility()
        {
            switch (_fadeMode)
            {
                case LODFadeMode.Instant:
                    {
                        // Instant mode never activates or deactivates the GameObject; it only sets
                        // the alpha.
                        UpdateAlpha(Visible ? 1.0f : 0.0f);
                        break;
                    }

                case LODFadeMode.Delayed:
                    {
                        if (Visible)
                        {
                            // The object is activated before fading in, because a coroutine cannot
                            // start on an inactive object.
                            gameObject.SetActive(true);
                        }

                        // During Init's first evaluation or while inactive in the hierarchy, the
                        // alpha is snapped instead of animated.
                        if (_inited && gameObject.activeInHierarchy)
                        {
                            // Storing the enumerator here also makes UpdateLOD return false until
                            // the fade ends.
                            StartCoroutine(_currentAnimation = FadeAnimation(!Visible));
                        }
                        else
                        {
                            UpdateAlpha(Visible ? 1.0f : 0.0f);
                        }

                        break;
                    }
            }
        }

        protected override bool UpdateLOD
        {
            get
            {
                return base.UpdateLOD && _currentAnimation == null;
            }
        }

        private IEnumerator FadeAnimation(bool fadeOut)
        {
            float time = 0.0f;
            // time / _fadeDuration can pass 1 on the last frame, e.g. 1.2 with a 1 s duration and
            // 0.3 s frames. With a duration of 0 or less the loop never runs, but a fade-out still
            // deactivates the object.
            while (time < _fadeDuration)
            {
                time += Time.deltaTime;

                var progress = _fadeCurve.Evaluate(time / _fadeDuration);
                var alpha = !fadeOut ? progress : (1.0f - progress);

                UpdateAlpha(alpha);

                yield return null;
            }

            if (fadeOut)
            {
                // The object is hidden only after fading out; fading in activated it in
                // UpdateVisibility.
                gameObject.SetActive(false);
            }

            // Cleared before re-evaluating so UpdateLOD allows it, letting a level change that
            // arrived mid-fade take effect now.
            _currentAnimation = null;
            OnLevelOfDetailChanged();
        }

        private void UpdateAlpha(float alpha)
        {
            // Set all elements to the alpha based on their initial alpha
            var count = _components.Length;
            for (var i = 0; i < count; i++)
            {
                var component = _components[i];
                UpdateAlpha(component, _componentInitialValueCache[component], alpha);
            }
        }

        protected abstract TInitialValue GetInitialValue(TComponent component);

        protected abstract void UpdateAlpha(TComponent component, TInitialValue initialValue, float alpha);
    }
}
