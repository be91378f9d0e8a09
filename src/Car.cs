/*
 * Road agent that may only enter cells holding a Road whose Type includes its own RoadType. It
 * plans movement with CarPath, and takes spawning and turning from the random road agent base.
 */
using UnityEngine;

namespace PELNEZA
{
    public class Car : RandomRoadAgent
    {
        public Car(float minSpeed, float maxSpeed, RoadType roadType, Island island, TimeKeeper timeKeeper)
                : base(minSpeed, maxSpeed, roadType, island, timeKeeper)
        {
        }

        protected override bool CanMoveHere(IGridObject gridObject)
        {
            if (gridObject is Road)
            {
                Road checkObject = (Road)gridObject;
                // A null neighbour fails the type test, so cells with no object are rejected here
                // too.
                return checkObject.Type.Contains(RoadType);
            }

            return false;
        }
        
        protected override RoadAgentPath CreatePath(Direction originDirection, Direction targetDirection, GridIndex originIndex)
        {
            return new CarPath(originDirection, targetDirection, originIndex);
        }
    }
}
