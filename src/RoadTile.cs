using System;
using System.Linq;
using UnityEngine;

namespace PELNEZA {
    
    /// <summary>
    /// A model representing a road's type and its surrounding roads.
    /// 
    /// The center is it's own type.
    /// The neighbors are represented at 4 possible spots.
    /// These are offset at non-isometric angles.
    /// </summary>
    public class RoadTile {

        
        // Public Fields
        public readonly RoadType Center;
        public readonly RoadType NE;
        public readonly RoadType SW;
        public readonly RoadType SE;
        public readonly RoadType NW;
        /// <summary>
        /// Variation defaults to 1 and is part of IsSame, so tiles with the same roads but
        /// different variations do not count as the same.
        /// </summary>
        public readonly int     Variation;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoadTile"/> class.
        /// </summary>
        /// <param name="type">The road type for this tile.</param>
        /// <param name="ne">The type of road to the NE.</param>
        /// <param name="sw">The type of road to the SW.</param>
        /// <param name="se">The type of road to the SE.</param>
        /// <param name="nw">The type of road to the NW.</param>
        /// <param name="variation">Variation of a type road.</param>
        public RoadTile(RoadType type, RoadType ne = RoadType.None, RoadType sw = RoadType.None, 
                        RoadType se = RoadType.None, RoadType nw = RoadType.None, int variation = 1) {
            Center = type;
            NE     = ne;
            SW     = sw;
            SE     = se;
            NW     = nw;
            Variation = variation;
        }

        /// <summary>
        /// Gets the road type of this road given a direction.
        /// </summary>
        /// <param name="dir">A direction.</param>
        /// <returns>The road type matching the given direction.</returns>
        public RoadType GetRoadType(Direction dir) {
            switch (dir) {
                case Direction.NE:
                    return NE;
                case Direction.SE:
                    return SE;
                case Direction.SW:
                    return SW;
                case Direction.NW:
                    return NW;
                // Any value other than the four diagonals logs a warning and is treated as having
                // no road, rather than throwing.
                default:
                    Debug.LogWarningFormat("Missing RoadTile Direction '{0}'", dir);
                    return RoadType.None;
            }
        }

        /// <summary>
        /// Determines if another road tile is the same as this one.
        /// </summary>
        /// <param name="other">Another road tile.</param>
        /// <returns>True if the types are all the same.</returns>
        public bool IsSame(RoadTile other) {
            // A null tile is never the same. All six fields must match, Variation included.
            return other != null && Center == other.Center && NE == other.NE && SW == other.SW &&
                   SE == other.SE && NW == other.NW && Variation == other.Variation;
        }
        
        /// <summary>
        /// Determines if any neighbor directions of this tile has any road.
        /// </summary>
        /// <returns>True if any neighboring road is of some type.</returns>
        public bool HasNeighbors() {
            // Center is ignored here, so a tile holding only its own road type has no neighbors.
            return NE != RoadType.None || SE != RoadType.None || SW != RoadType.None || NW != RoadType.None;
        }
        
        /// <summary>
        /// Determines if any neighbors directions of this tile has a specific road type.
        /// </summary>
        /// <returns>True if any neighboring road is of a given type.</returns>
        public bool HasNeighbors(RoadType roadType) {
            // Unlike the overload above, each neighbor is checked with Contains rather than by
            // comparison with None.
            return NE.Contains(roadType) || SE.Contains(roadType) || SW.Contains(roadType) || NW.Contains(roadType);
        }
    }
}
