using System;
using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A message with a title, an image and up to two buttons. A null text hides its button; the
    /// actions (any may be null) run when OK, Cancel or Close is chosen. closeVisible shows the
    /// close button; closeable lets the popup be closed without choosing a button.
    /// </summary>
    public class GenericPopupRequest : PopupRequest
    {
        public GenericPopupRequest(Action okAction, Action cancelAction, Action closeAction,
            ILocalizedString titleText, ILocalizedString messageText, Sprite popupImage,
            ILocalizedString okText, ILocalizedString cancelText, bool closeVisible, bool closeable)
            : base(typeof(GenericPopup), addToHistory: true, addToBlockingQueue: false)
        {
            OkAction = okAction;
            CancelAction = cancelAction;
            CloseAction = closeAction;
            TitleText = titleText;
            MessageText = messageText;
            PopupImage = popupImage;
            OkText = okText;
            CancelText = cancelText;
            CloseVisible = closeVisible;
            Closeable = closeable;
        }

        public Action OkAction { get; private set; }
        public Action CancelAction { get; private set; }
        public Action CloseAction { get; private set; }
        public ILocalizedString TitleText { get; private set; }
        public ILocalizedString MessageText { get; private set; }
        public Sprite PopupImage { get; private set; }
        public ILocalizedString OkText { get; private set; }
        public ILocalizedString CancelText { get; private set; }
        public bool CloseVisible { get; private set; }
        public bool Closeable { get; private set; }
    }
}
