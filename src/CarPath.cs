/*
 * Holds a car's waypoints for crossing one tile, in tile coordinates from 0 to 1, for four kinds
 * of move: straight, U-turn, inner turn and outer turn. Each table maps a direction to a list of
 * waypoints. In all four tables, the list for a direction ends on the same edge point with that
 * direction's heading, so the key is the direction the car leaves in. Each waypoint's angle is the
 * heading of the segment leaving it. The overrides hand these static tables to RoadAgentPath.
 */
using System.Collections.Generic;

namespace PELNEZA {
	public class CarPath : RoadAgentPath {

		/// <summary>
		/// NE and SE lanes lie 0.35 across the tile. NE travels up y along x = 0.35, and SE travels
		/// down x along y = 0.35.
		/// </summary>
		private const float LaneOffset_NE_SE = 0.35f; 
		/// <summary>
		/// SW and NW use the line at 0.8, so opposite directions on one axis get separate lanes
		/// 0.45 apart.
		/// </summary>
		private const float LaneOffset_NW_SW = 0.8f; 

		/// <summary>
		/// A straight move is two points on one lane line, from edge to opposite edge, with one
		/// heading; NE runs from (0.35, 0) to (0.35, 1) at 45.
		/// </summary>
		private static readonly Dictionary<Direction, List<Waypoint>> StraightPathWaypoints = new Dictionary<Direction, List<Waypoint>> 
		{
			{  Direction.NE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 0f), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 1f), 45f)
				}
			},
			
			{ Direction.SE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 1f, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( 0f, LaneOffset_NE_SE), 135f)
				}
			},
			
			{ Direction.SW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 1f), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 0f), 225f)
				}
			},
			
			{ Direction.NW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 0f, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( 1f, LaneOffset_NW_SW), 315f)
				}
			}
		};

		/// <summary>
		/// A U-turn enters on the opposite direction's lane, crosses over at the tile's middle
		/// (0.5) and leaves by the edge it entered. For NE: in at (0.8, 1) heading 225, down to
		/// (0.8, 0.5), across at 135 to (0.35, 0.5), then back out to (0.35, 1) at 45.
		/// </summary>
		private static readonly Dictionary<Direction, List<Waypoint>> UTurnPathWaypoints = new Dictionary<Direction, List<Waypoint>> 
		{
			{ Direction.NE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 1f), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 0.5f), 135f),

					new Waypoint( new GridPoint( LaneOffset_NE_SE, 0.5f), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 1f), 45f)
				}
			},
			
			{ Direction.SE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 0f, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( 0.5f, LaneOffset_NW_SW), 225f),

					new Waypoint( new GridPoint( 0.5f, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( 0f, LaneOffset_NE_SE), 135f)					
				}
			},
			
			{ Direction.SW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 0f), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 0.5f), 315f),

					new Waypoint( new GridPoint( LaneOffset_NW_SW, 0.5f), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 0f), 225f)
				}
			},
			
			{ Direction.NW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 1f, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( 0.5f, LaneOffset_NE_SE), 45f),

					new Waypoint( new GridPoint( 0.5f, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( 1f, LaneOffset_NW_SW), 315f)
				}
			}
		};

		/// <summary>
		/// An inner turn comes in on a perpendicular lane and turns where the two lane lines cross.
		/// For NE: in at (0, 0.8) heading 315, turn at (0.35, 0.8), out at (0.35, 1), for 0.35 +
		/// 0.2 = 0.55 units.
		/// </summary>
		private static readonly Dictionary<Direction, List<Waypoint>> InnerTurnPathWaypoints = new Dictionary<Direction, List<Waypoint>> 
		{
			{ Direction.NE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 0f, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, LaneOffset_NW_SW), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 1f), 45f)
				}
			},
			
			{ Direction.SE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 0f), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( 0f, LaneOffset_NE_SE), 135f)
				}
			},
			
			{ Direction.SW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 1f, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, LaneOffset_NE_SE), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 0f), 225f)
				}
			},
			
			{ Direction.NW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 1f), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( 1f, LaneOffset_NW_SW), 315f)
				}
			}
		};

		/// <summary>
		/// An outer turn enters from the far side, so its corner sits further in. For NE: in at (1,
		/// 0.35) heading 135, turn at (0.35, 0.35), out at (0.35, 1), for 0.65 + 0.65 = 1.3 units
		/// against 0.55 for the inner turn.
		/// </summary>
		private static readonly Dictionary<Direction, List<Waypoint>> OuterTurnPathWaypoints = new Dictionary<Direction, List<Waypoint>> 
		{
			{ Direction.NE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 1f, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, LaneOffset_NE_SE), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 1f), 45f)
				}
			},
			
			{ Direction.SE, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 1f), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, LaneOffset_NE_SE), 135f),
					new Waypoint( new GridPoint( 0f, LaneOffset_NE_SE), 135f)
				}
			},
			
			{ Direction.SW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( 0f, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, LaneOffset_NW_SW), 225f),
					new Waypoint( new GridPoint( LaneOffset_NW_SW, 0f), 225f)
				}
			},
			
			{ Direction.NW, new List<Waypoint>
				{
					new Waypoint( new GridPoint( LaneOffset_NE_SE, 0f), 45f),
					new Waypoint( new GridPoint( LaneOffset_NE_SE, LaneOffset_NW_SW), 315f),
					new Waypoint( new GridPoint( 1f, LaneOffset_NW_SW), 315f)
				}
			}
		};

	
		public CarPath( Direction originDirection, Direction targetDirection, GridIndex tile = null) : 
			base( originDirection, targetDirection, tile) { }			
			    
		/// <summary>
		/// These return the shared static tables themselves, so every CarPath reads the same lists
		/// and a change to one list reaches all cars.
		/// </summary>
		protected override Dictionary<Direction, List<Waypoint>> StraightPathDirectionWaypoints { get { return StraightPathWaypoints; } }
		protected override Dictionary<Direction, List<Waypoint>> UTurnPathDirectionWaypoints { get { return UTurnPathWaypoints; } }
		protected override Dictionary<Direction, List<Waypoint>> InnerTurnPathDirectionWaypoints { get { return InnerTurnPathWaypoints; } }
		protected override Dictionary<Direction, List<Waypoint>> OuterTurnPathDirectionWaypoints { get { return OuterTurnPathWaypoints; } }
	}	
}
