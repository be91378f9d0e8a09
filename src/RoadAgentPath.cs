using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// The way a road agent crosses one tile: entering from the origin side and leaving toward the
	/// target side. A subclass gives the lanes as waypoint tables keyed by the leaving direction;
	/// the path picks the straight, U-turn, inner or outer turn table from the two directions and
	/// places its waypoints on the tile. Distances are in tiles.
	/// </summary>
	public abstract class RoadAgentPath
	{
		private List<Waypoint> _waypoints;
		private float _length = -1f;

		protected RoadAgentPath(Direction originDirection, Direction targetDirection, GridIndex tile)
		{
			OriginDirection = originDirection;
			TargetDirection = targetDirection;
			Tile = tile;
		}

		protected abstract Dictionary<Direction, List<Waypoint>> StraightPathDirectionWaypoints { get; }
		protected abstract Dictionary<Direction, List<Waypoint>> UTurnPathDirectionWaypoints { get; }
		protected abstract Dictionary<Direction, List<Waypoint>> InnerTurnPathDirectionWaypoints { get; }
		protected abstract Dictionary<Direction, List<Waypoint>> OuterTurnPathDirectionWaypoints { get; }

		public Direction OriginDirection { get; private set; }
		public Direction TargetDirection { get; private set; }
		/// <summary>
		/// The tile crossed; null places the path on tile (0, 0).
		/// </summary>
		public GridIndex Tile { get; private set; }

		/// <summary>
		/// Straight when the agent leaves opposite to where it came in, a U-turn when it leaves by
		/// the same side, an inner turn when it came in from the side clockwise of the exit, and an
		/// outer turn otherwise.
		/// </summary>
		public List<Waypoint> Waypoints
		{
			get
			{
				if (_waypoints == null)
				{
					Dictionary<Direction, List<Waypoint>> table;
					if (OriginDirection == TargetDirection.Opposite())
						table = StraightPathDirectionWaypoints;
					else if (OriginDirection == TargetDirection)
						table = UTurnPathDirectionWaypoints;
					else if (OriginDirection == TargetDirection.Next())
						table = InnerTurnPathDirectionWaypoints;
					else
						table = OuterTurnPathDirectionWaypoints;

					List<Waypoint> waypoints;
					if (!table.TryGetValue(TargetDirection, out waypoints))
					{
						Debug.LogWarningFormat("No path from {0} to {1}", OriginDirection, TargetDirection);
						waypoints = new List<Waypoint>();
					}
					_waypoints = waypoints;
				}
				return _waypoints;
			}
		}

		public float Length
		{
			get
			{
				if (_length < 0f)
				{
					_length = 0f;
					List<Waypoint> waypoints = Waypoints;
					for (int i = 1; i < waypoints.Count; i++)
						_length += Distance(waypoints[i - 1].Point, waypoints[i].Point);
				}
				return _length;
			}
		}

		/// <summary>
		/// The grid point at the distance along the path, held at its ends.
		/// </summary>
		public GridPoint GetPosition(float distance)
		{
			List<Waypoint> waypoints = Waypoints;
			if (waypoints.Count == 0)
				return ToGrid(new GridPoint(0.5f, 0.5f));

			for (int i = 1; i < waypoints.Count; i++)
			{
				GridPoint from = waypoints[i - 1].Point;
				GridPoint to = waypoints[i].Point;
				float segment = Distance(from, to);
				if (distance <= segment && segment > 0f)
				{
					float t = Mathf.Max(distance, 0f) / segment;
					return ToGrid(new GridPoint(from.U + (to.U - from.U) * t, from.V + (to.V - from.V) * t));
				}
				distance -= segment;
			}

			return ToGrid(waypoints[waypoints.Count - 1].Point);
		}

		/// <summary>
		/// The heading at the distance along the path: that of the waypoint the current stretch
		/// starts from.
		/// </summary>
		public float GetAngle(float distance)
		{
			List<Waypoint> waypoints = Waypoints;
			if (waypoints.Count == 0)
				return 0f;

			for (int i = 1; i < waypoints.Count; i++)
			{
				float segment = Distance(waypoints[i - 1].Point, waypoints[i].Point);
				if (distance < segment)
					return waypoints[i - 1].Angle;
				distance -= segment;
			}

			return waypoints[waypoints.Count - 1].Angle;
		}

		private GridPoint ToGrid(GridPoint point)
		{
			if (Tile == null)
				return point;

			return new GridPoint(Tile.U + point.U, Tile.V + point.V);
		}

		private static float Distance(GridPoint a, GridPoint b)
		{
			float du = b.U - a.U;
			float dv = b.V - a.V;
			return Mathf.Sqrt(du * du + dv * dv);
		}
	}
}
