// Makes the blank placeholders for the art that a saved scene would hold (the game's art is not
// in this project).
using System;
using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// The icon prefabs, one under each OverlayIconType's name.
    /// </summary>
    public class OverlayIconAssetCollection : ListAssetCollection<OverlayIcon, OverlayIconAssetCollection>
    {
        /// <summary>
        /// The icon class of each type whose icon does more than show and take taps; the level
        /// badges are level icons.
        /// </summary>
        private static readonly Dictionary<string, Type> _iconTypes = new Dictionary<string, Type>
        {
            { OverlayIconType.NoRoad.ToString(), typeof(OverlayInfoIcon) },
            { OverlayIconType.NoEmployees.ToString(), typeof(OverlaySleepIcon) },
            { OverlayIconType.RoadAgentBalloon.ToString(), typeof(OverlayRoadAgentIcon) },
            { OverlayIconType.TimerWithSpeedup.ToString(), typeof(OverlayCurrencyWithSpeedupAmountIcon) },
            { OverlayIconType.Upgrading.ToString(), typeof(OverlayCurrencyWithSpeedupAmountIcon) },
        };

        protected override Type PlaceholderType(string assetName)
        {
            Type type;
            if (_iconTypes.TryGetValue(assetName, out type))
            {
                return type;
            }
            return assetName.StartsWith("Level") ? typeof(OverlayLevelIcon) : typeof(OverlayIcon);
        }
    }
}
