using System;

namespace PELNEZA
{
    /// <summary>
    /// The parts of the HUD that a popup can hide while it is shown (PopupRequest.IgnoreRegions).
    /// </summary>
    [Flags]
    public enum HUDRegion
    {
        None    = 0,
        All     = 1
    }

    public static class HUDRegionExtensions
    {
        /// <summary>
        /// True when every flag of region is in regions; None is in no set.
        /// </summary>
        public static bool Contains(this HUDRegion regions, HUDRegion region)
        {
            return region != HUDRegion.None && (regions & region) == region;
        }
    }
}
