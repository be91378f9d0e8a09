using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A bought expansion waits to be unlocked: the popup shows the XP that unlocking gives and
    /// runs the request's unlock action when the player confirms.
    /// </summary>
    public class UnlockExpansionPopup : Popup
    {
        [SerializeField] LocalizedText _rewardText = null;

        UnlockExpansionPopupRequest _req;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _req = GetRequest<UnlockExpansionPopupRequest>();
            ExpansionProperties props = _req.Expansion.Props;
            _rewardText.LocalizedString = props != null ? Localization.Currency(props.Rewards) : null;
        }

        public void OnUnlockClicked()
        {
            if (!IsOpen)
                return;

            _req.UnlockAction();

            // The action may have closed the popup already.
            OnCloseClicked();
        }
    }
}
