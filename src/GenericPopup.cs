using System;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// A message with a title, an image and up to two buttons, as a GenericPopupRequest gives them.
    /// A button without a text is hidden. The close button shows when the request asks for it and
    /// always closes; the modal background closes the popup only when the request is closeable.
    /// </summary>
    public class GenericPopup : Popup
    {
        [SerializeField] LocalizedText _titleText = null;
        [SerializeField] LocalizedText _messageText = null;
        [SerializeField] Image _image = null;
        [SerializeField] GameObject _okButton = null;
        [SerializeField] LocalizedText _okButtonText = null;
        [SerializeField] GameObject _cancelButton = null;
        [SerializeField] LocalizedText _cancelButtonText = null;
        [SerializeField] GameObject _closeButton = null;

        GenericPopupRequest _req;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _req = GetRequest<GenericPopupRequest>();
            _titleText.LocalizedString = _req.TitleText;
            _messageText.LocalizedString = _req.MessageText;
            _image.sprite = _req.PopupImage;

            _okButton.SetActive(_req.OkText != null);
            _okButtonText.LocalizedString = _req.OkText;
            _cancelButton.SetActive(_req.CancelText != null);
            _cancelButtonText.LocalizedString = _req.CancelText;
            _closeButton.SetActive(_req.CloseVisible);
        }

        public void OnOkClicked()
        {
            Choose(_req.OkAction);
        }

        public void OnCancelClicked()
        {
            Choose(_req.CancelAction);
        }

        public void OnCloseButtonClicked()
        {
            Choose(_req.CloseAction);
        }

        /// <summary>
        /// The modal background: only a closeable popup closes without a button.
        /// </summary>
        public override void OnCloseClicked()
        {
            if (_req.Closeable)
            {
                Choose(_req.CloseAction);
            }
        }

        /// <summary>
        /// The popup closes before the action runs, so an action that opens another popup opens it
        /// over the ones behind this one.
        /// </summary>
        void Choose(Action action)
        {
            base.OnCloseClicked();
            if (action != null)
                action();
        }
    }
}
