using UnityEngine;

namespace Tweening
{
  /// <summary>
  /// One animated value of a Tweener: after its delay, its curve runs over its duration and the
  /// curve's value is handed to UpdateComponentValue.
  /// </summary>
  public abstract class TweenerTrack : MonoBehaviour
  {
    [SerializeField] private AnimationCurve _curve = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField] private float _delay;
    [SerializeField] private float _duration = 1;

    public float EndTime => _delay + _duration;

    public abstract void UpdateComponentValue(float evaluatedTime);
    public abstract void ResetComponentValue();
    public abstract void InitializeComponentValue();

    public void Evaluate(float time)
    {
      float normalizedTime = _duration > 0 ? Mathf.Clamp01((time - _delay) / _duration) : (time >= _delay ? 1 : 0);
      UpdateComponentValue(_curve.Evaluate(normalizedTime));
    }
  }

  /// <summary>
  /// A track that moves a value of a component from _from to _to. With _dynamicFrom the start is
  /// the component's value when the track starts.
  /// </summary>
  public abstract class TweenerTrack<TTarget, TValue> : TweenerTrack where TTarget : Component
  {
    [SerializeField] protected TTarget _component;
    [SerializeField] protected TValue _from;
    [SerializeField] protected TValue _to;
    [SerializeField] protected bool _dynamicFrom;
  }
}
