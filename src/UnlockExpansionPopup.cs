using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A bought expansion waits to be unlocked: the popup shows the XP that unlocking gives and
    /// runs the request's unlock action (which closes it) when the player confirms.
    /// </summary>
    public class UnlockExpansionPopup : Popup
    {
        [SerializeField] LocalizedText _rewardText = null;

        UnlockExpansionPopupRequest _req;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _req = GetRequest<UnlockExpansionPopupRequest>();
            _rewardText.LocalizedString = Localization.Currency(_req.Expansion.Props.Rewards);
        }

        public void OnUnlockClicked()
        {
            _req.UnlockAction();
        }
    }
}
