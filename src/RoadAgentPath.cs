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
		private GridIndex _tile;

		/// <summary>
		/// Straight when the agent leaves opposite to where it came in, a U-turn when it leaves by
		/// the same side, an inner turn when it came in from the side clockwise of the exit, and an
		/// outer turn otherwise. A table without the leaving direction gives an empty path, which
		/// holds the agent at the middle of the tile.
		/// </summary>
		protected RoadAgentPath(Direction originDirection, Direction targetDirection, GridIndex tile)
		{
			_tile = tile;

			Dictionary<Direction, List<Waypoint>> table;
			if (originDirection == targetDirection.Opposite())
				table = StraightPathDirectionWaypoints;
			else if (originDirection == targetDirection)
				table = UTurnPathDirectionWaypoints;
			else if (originDirection == targetDirection.Next())
				table = InnerTurnPathDirectionWaypoints;
			else
				table = OuterTurnPathDirectionWaypoints;
			if (!table.TryGetValue(targetDirection, out _waypoints))
				_waypoints = new List<Waypoint>();

			for (int i = 1; i < _waypoints.Count; i++)
				Length += Distance(_waypoints[i - 1].Point, _waypoints[i].Point);
		}

		protected abstract Dictionary<Direction, List<Waypoint>> StraightPathDirectionWaypoints { get; }
		protected abstract Dictionary<Direction, List<Waypoint>> UTurnPathDirectionWaypoints { get; }
		protected abstract Dictionary<Direction, List<Waypoint>> InnerTurnPathDirectionWaypoints { get; }
		protected abstract Dictionary<Direction, List<Waypoint>> OuterTurnPathDirectionWaypoints { get; }

		public float Length { get; private set; }

		/// <summary>
		/// The grid point at the distance along the path, held at its end.
		/// </summary>
		public GridPoint GetPosition(float distance)
		{
			if (_waypoints.Count == 0)
				return ToGrid(new GridPoint(0.5f, 0.5f));

			for (int i = 1; i < _waypoints.Count; i++)
			{
				GridPoint from = _waypoints[i - 1].Point;
				GridPoint to = _waypoints[i].Point;
				float segment = Distance(from, to);
				if (distance <= segment)
				{
					float t = distance / segment;
					return ToGrid(new GridPoint(from.U + (to.U - from.U) * t, from.V + (to.V - from.V) * t));
				}
				distance -= segment;
			}

			return ToGrid(_waypoints[_waypoints.Count - 1].Point);
		}

		/// <summary>
		/// The heading at the distance along the path: that of the waypoint the current stretch
		/// starts from.
		/// </summary>
		public float GetAngle(float distance)
		{
			if (_waypoints.Count == 0)
				return 0f;

			for (int i = 1; i < _waypoints.Count; i++)
			{
				float segment = Distance(_waypoints[i - 1].Point, _waypoints[i].Point);
				if (distance < segment)
					return _waypoints[i - 1].Angle;
				distance -= segment;
			}

			return _waypoints[_waypoints.Count - 1].Angle;
		}

		/// <summary>
		/// A null tile places the path on tile (0, 0).
		/// </summary>
		private GridPoint ToGrid(GridPoint point)
		{
			if (_tile == null)
				return point;

			return new GridPoint(_tile.U + point.U, _tile.V + point.V);
		}

		private static float Distance(GridPoint a, GridPoint b)
		{
			float du = b.U - a.U;
			float dv = b.V - a.V;
			return Mathf.Sqrt(du * du + dv * dv);
		}
	}
}
