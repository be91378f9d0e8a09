using UnityEngine;

namespace Tweening
{
  /// <summary>
  /// Plays the TweenerTracks on its GameObject together, over the time the longest one needs;
  /// a looping tweener starts over at the end.
  /// </summary>
  public class Tweener : MonoBehaviour
  {
    [SerializeField] private bool _loop;

    private TweenerTrack[] _tracks;
    private float _time;

    public bool IsPlaying { get; private set; }

    public float AnimationTime
    {
      get
      {
        float time = 0;
        foreach (TweenerTrack track in Tracks)
        {
          time = Mathf.Max(time, track.EndTime);
        }
        return time;
      }
    }

    private TweenerTrack[] Tracks
    {
      get
      {
        if (_tracks == null)
        {
          _tracks = GetComponents<TweenerTrack>();
          foreach (TweenerTrack track in _tracks)
          {
            track.InitializeComponentValue();
          }
        }
        return _tracks;
      }
    }

    public void Play()
    {
      PlayWithOffset(0);
    }

    /// <summary>
    /// Plays as if the given seconds had already passed (wrapped around when looping).
    /// </summary>
    public void PlayWithOffset(float offset)
    {
      float animationTime = AnimationTime;
      _time = _loop && animationTime > 0 ? offset % animationTime : Mathf.Min(offset, animationTime);
      IsPlaying = true;
      Apply();
    }

    public void Stop()
    {
      IsPlaying = false;
    }

    /// <summary>
    /// Stops and puts every track back to its start, or to its end when toEnd is set.
    /// </summary>
    public void Reset(bool toEnd)
    {
      IsPlaying = false;
      foreach (TweenerTrack track in Tracks)
      {
        track.ResetComponentValue();
      }
      _time = toEnd ? AnimationTime : 0;
      Apply();
    }

    private void Update()
    {
      if (!IsPlaying)
      {
        return;
      }

      float animationTime = AnimationTime;
      _time += Time.deltaTime;
      if (_time >= animationTime)
      {
        if (_loop && animationTime > 0)
        {
          _time %= animationTime;
        }
        else
        {
          _time = animationTime;
          IsPlaying = false;
        }
      }
      Apply();
    }

    private void Apply()
    {
      foreach (TweenerTrack track in Tracks)
      {
        track.Evaluate(_time);
      }
    }
  }
}
