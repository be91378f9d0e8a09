using System.Collections;
using PELNEZA.Translation;
using Tweening;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// Shows an amount over a grid object for the length of its animation, then removes itself.
	/// </summary>
	public class OverlayPling : Overlay
	{
		[SerializeField]
		private LocalizedText _amountLabel;

		[SerializeField]
		private Tweener _tweener;

		public override float AnimationTime
		{
			get { return _tweener.AnimationTime; }
		}

		public void Init(ILocalizedString amount)
		{
			_amountLabel.LocalizedString = amount;
			_tweener.Play();
			StartCoroutine(RemoveAfterAnimation());
		}

		private IEnumerator RemoveAfterAnimation()
		{
			yield return new WaitForSeconds(AnimationTime);
			Remove();
		}
	}
}
