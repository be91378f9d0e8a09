using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
  /// <summary>
  /// The HUD's level: the player's level and the XP gained towards the next one, as a label and a
  /// bar, following the balance's XP and the level's changes.
  /// </summary>
  public class XPLevelView : MonoBehaviour
  {
    [SerializeField] private LocalizedText _levelLabel;
    [SerializeField] private LocalizedText _xpLabel;
    [SerializeField] private Image         _xpProgressbar;

    private Balance        _balance;
    private GameProperties _gameProps;

    private void OnDestroy()
    {
      if (_balance != null)
      {
        _balance.BalanceChangedEvent -= OnBalanceChanged;
        _balance.XPLevel.LevelChangedEvent -= OnLevelChanged;
      }
    }

    public void Init(Balance balance, Properties props, PopupManager popupManager)
    {
      _balance   = balance;
      _gameProps = props.GameProperties;
      _balance.BalanceChangedEvent += OnBalanceChanged;
      _balance.XPLevel.LevelChangedEvent += OnLevelChanged;
      UpdateStats();
    }

    private void UpdateStats()
    {
      _levelLabel.LocalizedString = Localization.Integer(_balance.XPLevel.Level);

      // The balance holds the XP before XPLevel takes it, so the XP is read from the balance; a
      // level gained then arrives through the level event and shows the new level's share.
      long levelXP = _gameProps.CurrentLevelProperties.XP;
      long xp      = _balance.GetValue(CurrencyType.XP) - levelXP;
      XPLevelProperties next = _gameProps.NextLevelProperties;
      if (next == null)
      {
        // At the top level the bar stays full and shows the XP gained since.
        _xpProgressbar.fillAmount = 1f;
        _xpLabel.LocalizedString  = Localization.Integer(xp);
        return;
      }

      // 50 XP into a level that needs 200 more fills a quarter, labelled "50/200".
      long needed = next.XP - levelXP;
      _xpProgressbar.fillAmount = Mathf.Clamp01((float)xp / needed);
      _xpLabel.LocalizedString  = new LocalizedConcat(
        Localization.Integer(xp),
        Localization.Literal("/"),
        Localization.Integer(needed)
      );
    }

    private void OnBalanceChanged(Currencies oldBalance, Currencies newBalance, object earnSource)
    {
      if (newBalance.HasChanged(oldBalance, CurrencyType.XP.GetName()))
      {
        UpdateStats();
      }
    }

    private void OnLevelChanged(long oldLevel, long newLevel) => UpdateStats();
  }
}
