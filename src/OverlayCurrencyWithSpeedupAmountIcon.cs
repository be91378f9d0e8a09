/*
 * Overlay icon that shows a currency reward sprite, an amount label and a speed-up cost. The cost
 * is refreshed once per process second while the process has time left. Init binds the process and
 * restarts the refresh coroutine. Deinit, which OnDestroy also calls, stops the coroutine and
 * drops the process.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PELNEZA.Translation;
using PELNEZA;

namespace PELNEZA
{
	public class OverlayCurrencyWithSpeedupAmountIcon : OverlayIcon
	{
		[SerializeField]
		private Image _currencyIcon;

		[SerializeField]
		private LocalizedText _currencyAmountLabel;

		[SerializeField]
		private LocalizedText _speedupCostLabel;

		private UpspeedableProcess _process;

		private IEnumerator _speedupCostRoutine;

		protected override void OnDestroy()
		{
			Deinit();

			base.OnDestroy();
		}

		public void Init(UpspeedableProcess process, Currency reward)
		{
			_process = process;

			_currencyIcon.sprite = SingletonMonobehaviour<CurrencyAssetCollection>.Instance.GetAsset(reward);

			// Only amounts above one get the label built from the Xtimes key; an amount of 1 or
			// less shows an empty label.
			if (reward.Amount > 1)
			{
				_currencyAmountLabel.LocalizedString = Localization.Format(Localization.Key("Xtimes"), Localization.Integer(reward.Amount));
			}
			else
			{
				_currencyAmountLabel.LocalizedString = Localization.Literal(System.String.Empty);
			}

			// The enumerator is kept so that Deinit, or a later Init, can stop this exact routine.
			if (_speedupCostRoutine != null)
				StopCoroutine(_speedupCostRoutine);
			StartCoroutine(_speedupCostRoutine = SpeedupRoutine());
		}

		public void Deinit()
		{
			if (_speedupCostRoutine != null)
			{
				StopCoroutine(_speedupCostRoutine);

				_speedupCostRoutine = null;
			}

			_process = null;
		}

		private IEnumerator SpeedupRoutine()
		{
			// The loop ends once the process has no remaining time, and the label keeps the last
			// cost it wrote.
			while (_process.HasRemainingTime)
			{
				_speedupCostLabel.LocalizedString = new LocalizedCurrency(_process.SpeedupCosts);

				yield return _process.WaitForProcessSeconds(1);
			}

			// Clearing the field on normal completion means Deinit and the next Init find no
			// running routine to stop.
			_speedupCostRoutine = null;
		}
	}
}
