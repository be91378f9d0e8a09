/*
 * Tracks whether road build mode is on and which road type is selected, and places or removes
 * roads on the island's grid for a given cell. EnableBuildMode and DisableBuildMode switch the
 * state and raise BuildModeChangedEvent. A new builder starts Idle, the enum's default value, so
 * PlaceRoad does nothing until EnableBuildMode has been called.
 */
namespace PELNEZA
{
    public class RoadBuilder
    {
        private enum State
        {
            Idle,
            Building
        }

        public delegate void BuildModeChangedEventHandler(bool enabled);
        public event BuildModeChangedEventHandler BuildModeChangedEvent;
        
        private State _state;
        private Island _island;
        private RoadType _type;

        public RoadBuilder(Island island)
        {
            _island = island;
        }

        private void FireBuildModeChangedEvent(bool enabled)
        {
            if (BuildModeChangedEvent != null)
            {
                BuildModeChangedEvent(enabled);
            }
        }
        
        public void EnableBuildMode(RoadType type)
        {
            _type = type;
            _state = State.Building;
            FireBuildModeChangedEvent(true);
        }
        
        public void DisableBuildMode()
        {
            _state = State.Idle;
            FireBuildModeChangedEvent(false);
        }

        public void ChangeRoadType(RoadType type)
        {
            _type = type;
        }
        
        /// <summary>
        /// A cell is buildable only inside the expander's open area, and there only if it is open
        /// land or holds a road that is not a crossing.
        /// </summary>
        public bool CanPlaceRoadAt(GridIndex gridIndex)
        {
            GridArea gridArea = new GridArea(gridIndex, GridSize.One);
            if (_island.Expander.IsOpenArea(gridArea))
            {
                //check for empty area
                if (_island.Grid.IsOpenArea(gridArea, ElementType.Land, null))
                {
                    return true;
                }

                Road road = _island.Grid.FindGridObject(gridIndex) as Road;
                return road != null && !road.IsCrossing;
            }

            return false;
        }

        public void PlaceRoad(GridIndex gridIndex)
        {
            if (!IsIdle)
            {
                // None acts as an eraser: it removes any road at the cell without checking
                // CanPlaceRoadAt.
                if (_type == RoadType.None) //Extra state to just remove roads
                {
                    Road road = _island.Grid.FindGridObject(gridIndex) as Road;
                    if (road != null)
                    {
                        _island.RemoveRoad(road);
                    }
                }
                else if (CanPlaceRoadAt(gridIndex))
                {
                    Road road = _island.Grid.FindGridObject(gridIndex) as Road;
                    if (road == null) //empty space
                    {
                        _island.PlaceRoad(new Road(_island, gridIndex, _type,
                            (_type == RoadType.Path ? 2 : 1)));
                    }
                    else if (road.Type != _type) //add type
                    {
                        _island.RemoveRoad(road);
                        _island.PlaceRoad(new Road(_island, gridIndex, (road.Type | _type), 1));
                    } 
                }
            }
        }
        
        public bool IsIdle
        {
            get { return _state == State.Idle; }
        }
    }
}
