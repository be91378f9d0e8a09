using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// Decides which popups are open. It holds requests only: the popup views follow its events
    /// (PopupManagerView opens, hides, shows and closes the popup that each request names). The
    /// rules that PopupRequest's flags name are kept here: open popups, the history of popups
    /// hidden behind a history popup, and the blocking queue of requests that wait until no popup
    /// is showing.
    /// </summary>
    public class PopupManager
    {
        // Open popups, the top one last.
        private List<PopupRequest> _openPopups = new List<PopupRequest>();
        // Groups of history popups hidden behind a later history popup, the latest group last.
        private List<List<PopupRequest>> _history = new List<List<PopupRequest>>();
        private List<PopupRequest> _blockingQueue = new List<PopupRequest>();

        public delegate void PopupRequestedEventHandler(PopupRequest request);

        /// <summary>
        /// Raised first for every request; a handler may swap it with PopupRequest.Override.
        /// </summary>
        public event PopupRequestedEventHandler PopupRequestedEvent;

        public delegate void PopupEventHandler(PopupRequest request);

        /// <summary>The popup named by the request opens (Open with the request).</summary>
        public event PopupEventHandler PopupOpenedEvent;

        /// <summary>The popup of the request closes (Close).</summary>
        public event PopupEventHandler PopupClosedEvent;

        /// <summary>The popup stays open but is hidden behind a later history popup.</summary>
        public event PopupEventHandler PopupHiddenEvent;

        /// <summary>A hidden popup is shown again because the popup over it closed.</summary>
        public event PopupEventHandler PopupShownEvent;

        /// <summary>
        /// An open popup of the same type was requested again: it shows the new request (Refresh).
        /// </summary>
        public event PopupEventHandler PopupRefreshedEvent;

        private void FirePopupRequestedEvent(PopupRequest request)
        {
            if (PopupRequestedEvent != null)
                PopupRequestedEvent(request);
        }

        private void FireEvent(PopupEventHandler handler, PopupRequest request)
        {
            if (handler != null)
                handler(request);
        }

        public bool IsShowingPopup
        {
            get { return _openPopups.Count > 0; }
        }

        /// <summary>
        /// The top open popup's request, or null.
        /// </summary>
        private PopupRequest CurrentPopup
        {
            get { return _openPopups.Count > 0 ? _openPopups[_openPopups.Count - 1] : null; }
        }

        /// <summary>
        /// True while popups are hidden in the history or requests wait in the queue.
        /// </summary>
        public bool HasPendingPopups
        {
            get { return _history.Count > 0 || _blockingQueue.Count > 0; }
        }

        public void RequestPopup(PopupRequest request)
        {
            FirePopupRequestedEvent(request);
            while (request.OverridingRequest != null)
            {
                request = request.OverridingRequest;
            }

            if (request.AddToBlockingQueue && IsShowingPopup)
            {
                _blockingQueue.Add(request);
                return;
            }

            Open(request);
        }

        /// <summary>
        /// Closes the popup of the request, whether it is open, hidden in the history or still
        /// waiting in the queue. When no popup is left open, the latest hidden group is shown
        /// again, or else the next queued request opens.
        /// </summary>
        public void ClosePopup(PopupRequest request)
        {
            if (_blockingQueue.Remove(request))
                return;

            if (_openPopups.Remove(request) || RemoveFromHistory(request))
            {
                FireEvent(PopupClosedEvent, request);
            }

            ShowNext();
        }

        public void CloseCurrentPopup()
        {
            if (IsShowingPopup)
                ClosePopup(CurrentPopup);
        }

        /// <summary>
        /// Closes every open and hidden popup except those whose request has IgnoreClosePopup;
        /// queued requests stay queued and open next.
        /// </summary>
        public void CloseAllOpenPopups()
        {
            List<PopupRequest> closing = new List<PopupRequest>();
            for (int i = _openPopups.Count - 1; i >= 0; i--)
            {
                closing.Add(_openPopups[i]);
            }
            for (int g = _history.Count - 1; g >= 0; g--)
            {
                for (int i = _history[g].Count - 1; i >= 0; i--)
                {
                    closing.Add(_history[g][i]);
                }
            }

            closing.RemoveAll(r => r.IgnoreClosePopup);
            for (int i = 0; i < closing.Count; i++)
            {
                if (!_openPopups.Remove(closing[i]))
                    RemoveFromHistory(closing[i]);
            }
            for (int i = 0; i < closing.Count; i++)
            {
                FireEvent(PopupClosedEvent, closing[i]);
            }

            ShowNext();
        }

        private void Open(PopupRequest request)
        {
            // One popup view per type: an open one shows the new request, a hidden one is closed
            // before it opens again.
            int openIndex = _openPopups.FindIndex(r => r.PopupType == request.PopupType);
            if (openIndex >= 0)
            {
                _openPopups[openIndex] = request;
                FireEvent(PopupRefreshedEvent, request);
                return;
            }
            PopupRequest hidden = FindInHistory(request.PopupType);
            if (hidden != null && RemoveFromHistory(hidden))
            {
                FireEvent(PopupClosedEvent, hidden);
            }

            if (request.AddToHistory && _openPopups.Count > 0)
            {
                List<PopupRequest> group = new List<PopupRequest>();
                List<PopupRequest> covered = new List<PopupRequest>(_openPopups);
                _openPopups.Clear();
                for (int i = covered.Count - 1; i >= 0; i--)
                {
                    if (covered[i].AddToHistory)
                    {
                        group.Insert(0, covered[i]);
                        FireEvent(PopupHiddenEvent, covered[i]);
                    }
                    else
                    {
                        FireEvent(PopupClosedEvent, covered[i]);
                    }
                }
                if (group.Count > 0)
                    _history.Add(group);
            }

            _openPopups.Add(request);
            FireEvent(PopupOpenedEvent, request);
        }

        private PopupRequest FindInHistory(System.Type popupType)
        {
            for (int g = 0; g < _history.Count; g++)
            {
                PopupRequest request = _history[g].Find(r => r.PopupType == popupType);
                if (request != null)
                    return request;
            }
            return null;
        }

        private bool RemoveFromHistory(PopupRequest request)
        {
            for (int g = _history.Count - 1; g >= 0; g--)
            {
                if (_history[g].Remove(request))
                {
                    if (_history[g].Count == 0)
                        _history.RemoveAt(g);
                    return true;
                }
            }
            return false;
        }

        private void ShowNext()
        {
            if (IsShowingPopup)
                return;

            if (_history.Count > 0)
            {
                List<PopupRequest> group = _history[_history.Count - 1];
                _history.RemoveAt(_history.Count - 1);
                for (int i = 0; i < group.Count; i++)
                {
                    _openPopups.Add(group[i]);
                    FireEvent(PopupShownEvent, group[i]);
                }
                return;
            }

            if (_blockingQueue.Count > 0)
            {
                PopupRequest next = _blockingQueue[0];
                _blockingQueue.RemoveAt(0);
                Open(next);
            }
        }
    }
}
