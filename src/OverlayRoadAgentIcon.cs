/*
 * Icon overlay that shows a currency amount with an animation source. Init binds both, and Deinit
 * unbinds them; Deinit also runs on destroy, ahead of the base cleanup.
 */
using UnityEngine;
using PELNEZA;

namespace PELNEZA
{
	public class OverlayRoadAgentIcon : OverlayIcon
	{
		// ViewObject References
		[SerializeField]
		private CurrencyView _currencyView;

		protected override void OnDestroy()
		{
			Deinit();

			base.OnDestroy();
		}

		public void Init(Currency currency, object animationSourceReference)
		{
			_currencyView.Init(currency, null, CurrencyView.TextStyleXTimesOnePlus);
			_currencyView.AnimationSource.Init(animationSourceReference);
		}

		public void Deinit()
		{
			_currencyView.Deinit();
			_currencyView.AnimationSource.Deinit();
		}
	}
}
