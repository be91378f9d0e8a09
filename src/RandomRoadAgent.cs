/*
 * Places a road agent on a random usable cell and picks each heading at random from its passable
 * neighbours. Spawning and every later turn both use FindPossibleDirection, which walks the
 * direction cycle from NE back to NE and keeps the passable directions. It drops reversals
 * whenever more than one exit exists, so an agent turns back only at a dead end. The island
 * supplies random cell lookup, while the grid inherited from the base class answers neighbour
 * queries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    public abstract class RandomRoadAgent : RoadAgent
    {
        private Island _island;

        public RandomRoadAgent(float minSpeed, float maxSpeed, RoadType roadType, Island island, TimeKeeper timeKeeper) 
                : base(minSpeed, maxSpeed, roadType, island.Grid, timeKeeper)
        {
            _island = island;
        }

        protected override bool CalculateInitialPosition()
        {
            // A cell qualifies only if the agent can stand on it and it has at least one exit;
            // null means no such cell exists, and the caller is told by returning false.
            var road = _island.GetRandomGridObject((g) => { return CanMoveHere(g) && FindPossibleDirection(g.Area.Index).Count > 0; });

            if (road == null)
            {
                return false;
            }

            var gridIndex = road.Area.Index;
            // This call filters reversals against whatever TargetDirection held before it is set
            // on the next line.
            var possibleDirections = FindPossibleDirection(gridIndex);
            TargetDirection = possibleDirections[UnityEngine.Random.Range(0, possibleDirections.Count)];
            OriginIndex = gridIndex;
            // The origin is set as if the agent had just arrived from the side opposite its chosen
            // heading.
            OriginDirection = TargetDirection.Opposite();

            return true;
        }

        protected override Direction CalculateTargetDirection()
        {
            List<Direction> possibleDirections = FindPossibleDirection(OriginIndex);
            if (possibleDirections.Count == 0)
            {
                // Direction.None tells the caller there is no way on from OriginIndex.
                return Direction.None;
            }

            return possibleDirections[UnityEngine.Random.Range(0, possibleDirections.Count)];
        }

        private List<Direction> FindPossibleDirection(GridIndex gridIndex)
        {
            List<Direction> directions = new List<Direction>();

            IGridObject checkObject = _grid.FindGridObject(gridIndex);
            if (checkObject == null || !CanMoveHere(checkObject))
            {
                return directions;
            }

            var direction = Direction.NE;
            do
            {
                if ( CanMoveHere(_grid.FindGridObject(gridIndex.GetNeighbor(direction))) )
                {
                    directions.Add(direction);
                }
                direction = direction.Next();
            } while (direction != Direction.NE);

            if (directions.Count > 1)
            {
                // With exits {A, B, opposite of TargetDirection}, the result is {A, B}; a single
                // exit is kept even when it means turning back.
                directions.RemoveAll(d => d.IsOpposite(TargetDirection));
            }

            return directions;
        }
    }
}
