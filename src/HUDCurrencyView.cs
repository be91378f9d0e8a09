using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
  /// <summary>
  /// The HUD's amount of one currency, following the balance. Currencies earned with a source that
  /// the CurrencyAnimator lets fly are held back until their flight arrives here; the amount then
  /// grows and the view plays its tween. A tap opens the store's shop.
  /// </summary>
  public class HUDCurrencyView : CurrencyTweenHelper
  {
    [SerializeField] private CurrencyType  _currencyType;
    [SerializeField] private LocalizedText _amountLabel;

    private Balance          _balance;
    private PopupManager     _popupManager;
    private CurrencyAnimator _animator;
    private long             _inFlight;

    private string CurrencyName
    {
      get { return _currencyType.GetName(); }
    }

    private void OnDestroy()
    {
      if (_balance != null)
      {
        _balance.BalanceChangedEvent -= OnBalanceChanged;
        _balance = null;
      }
      if (_animator != null)
      {
        _animator.RemoveTarget(CurrencyName);
        _animator = null;
      }
    }

    public void Init(Balance balance, PopupManager popupManager)
    {
      _balance = balance;
      _popupManager = popupManager;
      _balance.BalanceChangedEvent += OnBalanceChanged;
      _animator = SingletonMonobehaviour<CurrencyAnimator>.Instance;
      _animator.AddTarget(CurrencyName, this);
      UpdateAmount();
    }

    public void OnCurrencyClicked()
    {
      if (_popupManager != null)
      {
        AudioPlayer.Instance.Play(Clip.Click);
        _popupManager.RequestPopup(new IAPShopPopupRequest());
      }
    }

    public override void FlyingCurrencyFinishedPlaying(Currency earnedCurrency)
    {
      _inFlight -= earnedCurrency.Amount;
      UpdateAmount();
      PlayTween();
    }

    private void OnBalanceChanged(Currencies oldBalance, Currencies newBalance, object earnSource)
    {
      if (!newBalance.HasChanged(oldBalance, CurrencyName))
      {
        return;
      }

      // The animator starts a flight for what was earned with an animated source; that part is
      // shown once the flight has arrived.
      long earned = newBalance.GetValue(CurrencyName) - oldBalance.GetValue(CurrencyName);
      if (earned > 0 && _animator.Animates(earnSource))
      {
        _inFlight += earned;
      }
      UpdateAmount();
    }

    private void UpdateAmount()
    {
      // Spending while a flight is on its way never shows less than nothing.
      _amountLabel.LocalizedString = Localization.Integer(System.Math.Max(0L, _balance.GetValue(CurrencyName) - _inFlight));
    }
  }
}
