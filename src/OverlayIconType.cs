/*
 * Names overlay icon kinds: status icons take values 0 to 7, and level icons form a separate
 * block.
 */
using UnityEngine;

namespace PELNEZA
{
    public enum OverlayIconType
    {
        Locked,
        TimerWithSpeedup,
        RoadAgentBalloon,
        Demolish,
        Upgrading,
        NoRoad,
        NoEmployees,
        Profit,
        /// <summary>
        /// Level0 is 50, so Level10 is 60.
        /// </summary>
        Level0 = 50,
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
        Level7,
        Level8,
        Level9,
        Level10,
    }
}
