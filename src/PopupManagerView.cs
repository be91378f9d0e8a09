using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Shows the game's PopupManager on screen. It follows the manager's events: the popup that a
    /// request names opens, closes, hides behind a later popup, shows again and refreshes. The
    /// scene holds one popup of each type; each gets Init once, before it first opens. While a
    /// popup shows, the modal background lies behind it (if it is modal), the island's objects and
    /// the HUD take no taps and the HUD regions that its request names are hidden.
    /// </summary>
    public class PopupManagerView : MonoBehaviour
    {
        [SerializeField] private Popup[] _popups;
        [SerializeField] private ModalBackground _modalBackground;
        [SerializeField] private InteractionUpdater _interactionUpdater;
        [SerializeField] private HUDRegionUpdater _hudRegionUpdater;

        public delegate void PopupEventHandler(Popup popup);

        /// <summary>A popup opened or was shown again.</summary>
        public event PopupEventHandler PopupShownEvent;

        /// <summary>A popup closed or was hidden behind a later one.</summary>
        public event PopupEventHandler PopupHiddenEvent;

        private void FireEvent(PopupEventHandler handler, Popup popup)
        {
            if (handler != null)
                handler(popup);
        }

        private Game _game;
        private Dictionary<Type, Popup> _popupsByType = new Dictionary<Type, Popup>();
        private HashSet<Popup> _initialized = new HashSet<Popup>();
        private HashSet<Popup> _showing = new HashSet<Popup>();
        // The popup of each request that is open or hidden.
        private Dictionary<PopupRequest, Popup> _openPopups = new Dictionary<PopupRequest, Popup>();

        /// <summary>
        /// The scene's popups wait, hidden, until they are asked for.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < _popups.Length; i++)
            {
                _popupsByType[_popups[i].GetType()] = _popups[i];
                _popups[i].gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            if (_game != null)
            {
                PopupManager popupManager = _game.PopupManager;
                popupManager.PopupOpenedEvent -= OnPopupOpened;
                popupManager.PopupClosedEvent -= OnPopupClosed;
                popupManager.PopupHiddenEvent -= OnPopupHidden;
                popupManager.PopupShownEvent -= OnPopupShown;
                popupManager.PopupRefreshedEvent -= OnPopupRefreshed;
            }
        }

        public void Init(Game game)
        {
            _game = game;

            PopupManager popupManager = _game.PopupManager;
            popupManager.PopupOpenedEvent += OnPopupOpened;
            popupManager.PopupClosedEvent += OnPopupClosed;
            popupManager.PopupHiddenEvent += OnPopupHidden;
            popupManager.PopupShownEvent += OnPopupShown;
            popupManager.PopupRefreshedEvent += OnPopupRefreshed;
        }

        private void OnPopupOpened(PopupRequest request)
        {
            Popup popup = _popupsByType[request.PopupType];
            if (_initialized.Add(popup))
            {
                popup.Init(_game);
            }
            _openPopups[request] = popup;
            popup.Open(request);
            ShowPopup(popup, request);
        }

        private void OnPopupClosed(PopupRequest request)
        {
            Popup popup;
            if (!_openPopups.TryGetValue(request, out popup))
                return;
            _openPopups.Remove(request);

            popup.Close();
            HidePopup(popup, request);
        }

        private void OnPopupHidden(PopupRequest request)
        {
            Popup popup;
            if (!_openPopups.TryGetValue(request, out popup))
                return;

            popup.Hide();
            HidePopup(popup, request);
        }

        private void OnPopupShown(PopupRequest request)
        {
            Popup popup;
            if (!_openPopups.TryGetValue(request, out popup))
                return;

            popup.Show();
            ShowPopup(popup, request);
        }

        /// <summary>
        /// The open popup of the request's type takes the new request in place of its old one.
        /// </summary>
        private void OnPopupRefreshed(PopupRequest request)
        {
            Popup popup = _popupsByType[request.PopupType];
            PopupRequest oldRequest = popup.Request;
            if (oldRequest != null)
            {
                _openPopups.Remove(oldRequest);
                HidePopup(popup, oldRequest);
            }
            _openPopups[request] = popup;
            popup.Refresh(request);
            ShowPopup(popup, request);
        }

        private void ShowPopup(Popup popup, PopupRequest request)
        {
            if (!_showing.Add(popup))
                return;

            if (popup.IsModal)
                _modalBackground.Show(popup);
            _interactionUpdater.DisableInteraction(popup);
            _hudRegionUpdater.Hide(popup, request.IgnoreRegions);
            FireEvent(PopupShownEvent, popup);
        }

        private void HidePopup(Popup popup, PopupRequest request)
        {
            if (!_showing.Remove(popup))
                return;

            if (popup.IsModal)
                _modalBackground.Hide(popup);
            _interactionUpdater.EnableInteraction(popup);
            _hudRegionUpdater.Show(popup, request.IgnoreRegions);
            FireEvent(PopupHiddenEvent, popup);
        }
    }
}
