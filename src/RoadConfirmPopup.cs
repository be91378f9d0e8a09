using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Road building mode: while the popup is open the RoadBuilder places (or, with the eraser,
    /// removes) roads on the tiles the player taps. Confirm keeps them; Cancel, or a close without
    /// confirming, takes every change back.
    /// </summary>
    public class RoadConfirmPopup : Popup
    {
        RoadBuilder _builder;

        // The roads placed (true) and removed (false) since the popup opened, in order.
        List<KeyValuePair<Road, bool>> _changes = new List<KeyValuePair<Road, bool>>();

        public override bool IsModal
        {
            get { return false; }
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _builder = GetRequest<RoadConfirmPopupRequest>().Builder;
            _game.Island.RoadAddedEvent += OnRoadAdded;
            _game.Island.RoadRemovedEvent += OnRoadRemoved;
            _builder.EnableBuildMode(RoadType.Road);
        }

        public override void Close()
        {
            _game.Island.RoadAddedEvent -= OnRoadAdded;
            _game.Island.RoadRemovedEvent -= OnRoadRemoved;

            // Taken back newest first, so a tile changed twice ends as it was.
            for (int i = _changes.Count - 1; i >= 0; i--)
            {
                if (_changes[i].Value)
                    _game.Island.RemoveRoad(_changes[i].Key);
                else
                    _game.Island.PlaceRoad(_changes[i].Key);
            }
            _changes.Clear();
            _builder.DisableBuildMode();

            base.Close();
        }

        /// <summary>
        /// A road type button: the roads placed from now on are of its type (None removes roads).
        /// </summary>
        public void OnRoadButtonClicked(RoadButtonInfo button)
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _builder.ChangeRoadType(button.RoadType);
        }

        public void OnConfirmClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _changes.Clear();
            OnCloseClicked();
        }

        public void OnCancelClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            OnCloseClicked();
        }

        void OnRoadAdded(Road road)
        {
            _changes.Add(new KeyValuePair<Road, bool>(road, true));
        }

        void OnRoadRemoved(Road road)
        {
            _changes.Add(new KeyValuePair<Road, bool>(road, false));
        }
    }
}
