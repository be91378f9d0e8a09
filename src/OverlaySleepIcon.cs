/*
 * Before the base Init, restarts every sleep tweener with one shared random offset plus an even
 * share of its own animation time, so the tweeners play staggered.
 */
using UnityEngine.Events;
using UnityEngine;

namespace PELNEZA
{
	public class OverlaySleepIcon : OverlayIcon
	{
		[SerializeField]
		private Tweening.Tweener[] _sleepTweeners;

		public override void Init(UnityAction clickAction = null)
		{
			// _sleepTweeners needs at least one entry, because element 0 sets the range of the
			// random offset.
			float startOffset = Random.Range(0, _sleepTweeners[0].AnimationTime);
			int length = _sleepTweeners.Length;

			for (int i = 0; i < length; ++i)
			{
				Tweening.Tweener sleepTweener = _sleepTweeners[i];

				if (sleepTweener.IsPlaying) { sleepTweener.Stop(); }

				// For example, 3 tweeners of 1 second and an offset of 0.4 start at 0.4, about
				// 0.73 and about 1.07.
				sleepTweener.PlayWithOffset(startOffset + sleepTweener.AnimationTime * (i / (float)length));
			}

			base.Init(clickAction);
		}
	}
}
