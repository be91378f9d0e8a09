namespace PELNEZA
{
    public class NotEnoughCurrencyPopupRequest : PopupRequest
    {
        /// <summary>
        /// Callers pass either the whole cost or only the missing part; the popup shows what it is
        /// given. It opens over the popup that asked, which is shown again when it closes.
        /// </summary>
        public NotEnoughCurrencyPopupRequest(Currency cost)
            : base(typeof(NotEnoughCurrencyPopup), addToHistory: true, addToBlockingQueue: false)
        {
            Cost = cost;
        }

        public Currency Cost { get; private set; }
    }
}
