using System;

namespace PELNEZA
{
    public class UnlockExpansionPopupRequest : PopupRequest
    {
        /// <summary>
        /// The popup calls unlockAction when the player confirms the unlock.
        /// </summary>
        public UnlockExpansionPopupRequest(Expansion expansion, Action unlockAction)
            : base(typeof(UnlockExpansionPopup), addToHistory: true, addToBlockingQueue: false)
        {
            Expansion = expansion;
            UnlockAction = unlockAction;
        }

        public Expansion Expansion { get; private set; }

        public Action UnlockAction { get; private set; }
    }
}
