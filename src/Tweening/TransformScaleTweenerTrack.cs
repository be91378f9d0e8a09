/*
 * Three tracks each tween one axis of a Transform's local scale (X, Y or Z), all following the
 * same pattern. Initialize and Reset either capture the current axis value as the start when
 * _dynamicFrom is set, or snap the axis back to the fixed _from. Update then writes the value
 * interpolated from _from to _to through the matching UpdateLocalScale extension.
 */
using Tweening.Extensions;
using UnityEngine;

namespace Tweening
{
  public sealed class TransformScaleXTweenerTrack : TweenerTrack<Transform, float>
  {
    public override void UpdateComponentValue(float evaluatedTime)
    {
      // LerpUnclamped lets curves overshoot. For example, from 1 to 2 at an evaluated time of 1.2
      // gives 2.2, not 2.
      _component.UpdateLocalScaleX(Mathf.LerpUnclamped(_from, _to, evaluatedTime));
    }

    public override void ResetComponentValue()
    {
      // With a dynamic start, replaying begins from wherever the scale currently is instead of
      // jumping back to the stored start.
      if (_dynamicFrom)
      {
        _from = _component.localScale.x;
      }
      else
      {
        _component.UpdateLocalScaleX(_from);
      }
    }
    public override void InitializeComponentValue()
    {
      // Same logic as ResetComponentValue for this axis.
      if (_dynamicFrom)
      {
        _from = _component.localScale.x;
      }
      else
      {
        _component.UpdateLocalScaleX(_from);
      }
    }
  }

  public sealed class TransformScaleYTweenerTrack : TweenerTrack<Transform, float>
  {
    public override void UpdateComponentValue(float evaluatedTime)
    {
      _component.UpdateLocalScaleY(Mathf.LerpUnclamped(_from, _to, evaluatedTime));
    }

    public override void ResetComponentValue()
    {
      if (_dynamicFrom)
      {
        _from = _component.localScale.y;
      }
      else
      {
        _component.UpdateLocalScaleY(_from);
      }
    }
    public override void InitializeComponentValue()
    {
      if (_dynamicFrom)
      {
        _from = _component.localScale.y;
      }
      else
      {
        _component.UpdateLocalScaleY(_from);
      }
    }
  }

  public sealed class TransformScaleZTweenerTrack : TweenerTrack<Transform, float>
  {
    public override void UpdateComponentValue(float evaluatedTime)
    {
      _component.UpdateLocalScaleZ(Mathf.LerpUnclamped(_from, _to, evaluatedTime));
    }

    public override void ResetComponentValue()
    {
      if (_dynamicFrom)
      {
        _from = _component.localScale.z;
      }
      else
      {
        _component.UpdateLocalScaleZ(_from);
      }
    }
    public override void InitializeComponentValue()
    {
      if (_dynamicFrom)
      {
        _from = _component.localScale.z;
      }
      else
      {
        _component.UpdateLocalScaleZ(_from);
      }
    }
  }
}
