using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The base of every popup. PopupManagerView calls Init once, then Open with each request that
    /// names the popup and Close when the PopupManager closes it. The popup shows itself (its
    /// GameObject is active) while it is open and not hidden behind a later popup.
    /// </summary>
    public abstract class Popup : MonoBehaviour
    {
        protected Game _game;
        protected PopupRequest _request;

        public bool IsOpen { get; private set; }

        /// <summary>
        /// The request the popup shows; null while it is closed.
        /// </summary>
        public PopupRequest Request
        {
            get { return _request; }
        }

        /// <summary>
        /// A modal popup lies over the modal background, which takes the taps meant for what is
        /// behind it. A popup of a mode that works on the island (building, roads, demolition) is
        /// not modal.
        /// </summary>
        public virtual bool IsModal
        {
            get { return true; }
        }

        public virtual void Init(Game game)
        {
            _game = game;
        }

        public virtual void Open(PopupRequest request)
        {
            _request = request;
            IsOpen = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The popup, already open, shows a new request of its type: it closes its old request and
        /// opens the new one.
        /// </summary>
        public virtual void Refresh(PopupRequest request)
        {
            Close();
            Open(request);
        }

        public virtual void Close()
        {
            IsOpen = false;
            gameObject.SetActive(false);
            _request = null;
        }

        /// <summary>
        /// Hidden behind a later popup; it stays open and is shown again when that one closes.
        /// </summary>
        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The close button and the modal background: asks the PopupManager to close this popup.
        /// </summary>
        public virtual void OnCloseClicked()
        {
            _game.PopupManager.ClosePopup(_request);
        }

        protected T GetRequest<T>() where T : PopupRequest
        {
            return (T)_request;
        }

        /// <summary>
        /// Destroys the items that the popup made for its request and empties their list.
        /// </summary>
        protected static void DestroyItems<T>(List<T> items) where T : Component
        {
            for (int i = 0; i < items.Count; i++)
            {
                Destroy(items[i].gameObject);
            }
            items.Clear();
        }
    }
}
