using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// Something that drives along the roads on the game clock: it crosses one tile at a time along
	/// the path its subclass makes for it, at a speed in tiles per second picked once between the
	/// minimum and maximum, and at each tile's edge picks where to go next. It is removed when it
	/// finds nowhere to go.
	/// </summary>
	public abstract class RoadAgent
	{
		public delegate void RemovedEventHandler(RoadAgent roadAgent);

		public event RemovedEventHandler RemovedEvent;

		private void FireRemovedEvent()
		{
			if (RemovedEvent != null)
				RemovedEvent(this);
		}

		protected IsometricGrid _grid;
		private TimeKeeper _timeKeeper;

		private float _speed;
		private RoadAgentPath _path;
		private double _pathStartTime;

		protected RoadAgent(float minSpeed, float maxSpeed, RoadType roadType, IsometricGrid grid, TimeKeeper timeKeeper)
		{
			_speed = Random.Range(minSpeed, maxSpeed);
			RoadType = roadType;
			_grid = grid;
			_timeKeeper = timeKeeper;
		}

		public RoadType RoadType { get; private set; }

		/// <summary>
		/// The side of the current tile the agent came in by.
		/// </summary>
		public Direction OriginDirection { get; protected set; }

		/// <summary>
		/// The side of the current tile the agent leaves by.
		/// </summary>
		public Direction TargetDirection { get; protected set; }

		/// <summary>
		/// The tile the agent is crossing.
		/// </summary>
		public GridIndex OriginIndex { get; protected set; }

		public bool Removed { get; private set; }

		/// <summary>
		/// Where the agent is now on the grid.
		/// </summary>
		public GridPoint GridPosition
		{
			get { return _path.GetPosition(Distance); }
		}

		/// <summary>
		/// The heading in degrees, clockwise from NE at 45.
		/// </summary>
		public float Angle
		{
			get { return _path.GetAngle(Distance); }
		}

		private float Distance
		{
			get { return (float)(_timeKeeper.GameTime - _pathStartTime) * _speed; }
		}

		/// <summary>
		/// Sets OriginIndex, OriginDirection and TargetDirection for the first tile; false when
		/// there is no place to start.
		/// </summary>
		protected abstract bool CalculateInitialPosition();

		/// <summary>
		/// The side to leave the tile at OriginIndex by, None when there is no way on. It is called
		/// while TargetDirection still holds the heading the agent came with.
		/// </summary>
		protected abstract Direction CalculateTargetDirection();

		protected abstract bool CanMoveHere(IGridObject gridObject);

		protected abstract RoadAgentPath CreatePath(Direction originDirection, Direction targetDirection, GridIndex originIndex);

		/// <summary>
		/// Places the agent and sets it going; false, with nothing started, when it finds no place.
		/// </summary>
		public bool Start()
		{
			if (!CalculateInitialPosition())
				return false;

			StartPath();
			return true;
		}

		private void StartPath()
		{
			_path = CreatePath(OriginDirection, TargetDirection, OriginIndex);
			_pathStartTime = _timeKeeper.GameTime;
			_timeKeeper.GameAction(OnPathEnd, _path.Length / _speed);
		}

		/// <summary>
		/// At the tile's edge the agent steps onto the next tile, coming in by the side facing the
		/// one it left.
		/// </summary>
		private void OnPathEnd()
		{
			OriginIndex = OriginIndex.GetNeighbor(TargetDirection);
			OriginDirection = TargetDirection.Opposite();

			Direction targetDirection = CalculateTargetDirection();
			if (targetDirection == Direction.None)
			{
				Removed = true;
				FireRemovedEvent();
				return;
			}

			TargetDirection = targetDirection;
			StartPath();
		}
	}
}
