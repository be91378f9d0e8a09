using System;

namespace PELNEZA
{
    public class ReceiveCurrenciesPopupRequest : PopupRequest
    {
        /// <summary>
        /// The currencies to hand out wait in the blocking queue. The popup calls collectCallback
        /// once when they are collected; it must not be null.
        /// </summary>
        public ReceiveCurrenciesPopupRequest(Currencies toReceive, Action collectCallback)
            : base(typeof(ReceiveCurrenciesPopup), addToHistory: true, addToBlockingQueue: true)
        {
            ToReceive = toReceive;
            CollectCallback = collectCallback;
        }

        public Currencies ToReceive { get; private set; }

        public Action CollectCallback { get; private set; }
    }
}
