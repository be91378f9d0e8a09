using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
  /// <summary>
  /// The badge on the HUD's shop button: how many unlocked buildings the player has not yet seen
  /// in the shop, hidden when there are none. Level-ups add unseen buildings; the shop removes
  /// them while it is open, so the count is taken again when a popup closes.
  /// </summary>
  public class ShopBadgeView : MonoBehaviour
  {
    [SerializeField] private GameObject    _badge;
    [SerializeField] private LocalizedText _countLabel;

    private Game _game;

    private void OnDestroy()
    {
      if (_game != null)
      {
        _game.Balance.XPLevel.LevelChangedEvent -= OnLevelChanged;
        _game.PopupManager.PopupClosedEvent -= OnPopupClosed;
      }
    }

    public void Init(Game game)
    {
      _game = game;
      _game.Balance.XPLevel.LevelChangedEvent += OnLevelChanged;
      _game.PopupManager.PopupClosedEvent += OnPopupClosed;
      UpdateBadge();
    }

    private void UpdateBadge()
    {
      int count = _game.UnseenBuildingsTracker.GetTotalUnseenBuildingsCount();
      _badge.SetActive(count > 0);
      _countLabel.LocalizedString = Localization.Integer(count);
    }

    private void OnLevelChanged(long oldLevel, long newLevel) => UpdateBadge();
    private void OnPopupClosed(PopupRequest request)            => UpdateBadge();
  }
}
