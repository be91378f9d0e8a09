/*
 * Asset exposing read-only UI animation settings: a pivot, a duration, a scaled-time flag and a
 * curve, which defaults to linear from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace PELNEZA
{
  public class UIAnimationObject : ScriptableObject
  {
    [SerializeField, Range(0, 1)] private float _animationPivotX = 0.5f;
    [SerializeField, Range(0, 1)] private float _animationPivotY = 0.5f;
    [SerializeField] private float _duration = 1;
    [SerializeField] private bool _scaledTime = true;
    [SerializeField] private AnimationCurve _animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
    
    public bool ScaledTime => _scaledTime;
    /// <summary>
    /// Builds a new Vector2 from the two pivot fields, each limited to 0..1 in the inspector, on
    /// every access.
    /// </summary>
    public Vector2 AnimationPivot => new Vector2(_animationPivotX, _animationPivotY);
    public float Duration => _duration;
    public AnimationCurve AnimationCurve => _animationCurve;
  }
}
