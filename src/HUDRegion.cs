using System;

namespace PELNEZA
{
    /// <summary>
    /// The parts of the HUD that a popup can hide while it is shown (PopupRequest.IgnoreRegions).
    /// A set of regions is a combination of flags.
    /// </summary>
    [Flags]
    public enum HUDRegion
    {
        None    = 0,
        Top     = 1 << 0,
        Bottom  = 1 << 1,
        Left    = 1 << 2,
        Right   = 1 << 3,
        All     = Top | Bottom | Left | Right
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
