/*
 * Abstract tween helper whose subclasses must handle a finished flying-currency playback for the
 * earned Currency.
 */
namespace PELNEZA
{
  public abstract class CurrencyTweenHelper : TweenHelper
  {
    public abstract void FlyingCurrencyFinishedPlaying(Currency earnedCurrency);
  }
}
