/*
 * Asks for the BuildingInfoPopup, kept in history and not queued, with the tapped building and the
 * sprite that BuildingView's renderer was showing then.
 */
using UnityEngine;

namespace PELNEZA
{
    public class BuildingInfoPopupRequest : PopupRequest
    {
        public BuildingInfoPopupRequest(Building building, Sprite buildingSprite)
            : base(typeof(BuildingInfoPopup), addToHistory: true, addToBlockingQueue: false)
        {
            Building = building;
            BuildingSprite = buildingSprite;
        }

        public Building Building { get; private set; }

        public Sprite BuildingSprite { get; private set; }
    }
}
