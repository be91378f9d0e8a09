namespace PELNEZA
{
	/// <summary>
	/// Members of the grid's enums: turning and stepping by Direction, and the flags of RoadType.
	/// </summary>
	public static class EnumExtensions
	{
		/// <summary>
		/// Clockwise: NE, SE, SW, NW, then NE again.
		/// </summary>
		public static Direction Next(this Direction direction)
		{
			switch (direction)
			{
				case Direction.NE: return Direction.SE;
				case Direction.SE: return Direction.SW;
				case Direction.SW: return Direction.NW;
				case Direction.NW: return Direction.NE;
			}
			return Direction.None;
		}

		public static Direction Opposite(this Direction direction)
		{
			switch (direction)
			{
				case Direction.NE: return Direction.SW;
				case Direction.SE: return Direction.NW;
				case Direction.SW: return Direction.NE;
				case Direction.NW: return Direction.SE;
			}
			return Direction.None;
		}

		public static bool IsOpposite(this Direction direction, Direction other)
		{
			return direction.Opposite() == other;
		}

		/// <summary>
		/// Moves (u, v) one step in the direction, stepU or stepV tiles far.
		/// </summary>
		public static void Step(Direction direction, ref int u, ref int v, int stepU, int stepV)
		{
			switch (direction)
			{
				case Direction.NE: v += stepV; break;
				case Direction.SE: u -= stepU; break;
				case Direction.SW: v -= stepV; break;
				case Direction.NW: u += stepU; break;
			}
		}

		/// <summary>
		/// One step of a square spiral: moves (u, v) one step in the direction, counts it, and
		/// after sideLength steps turns clockwise; every second turn lengthens the side by one. From
		/// SE with sideLength 1 the sides run 1, 1, 2, 2, 3, 3 ..., so every cell around the start
		/// is visited.
		/// </summary>
		public static Direction CalculateNext(Direction direction, ref int u, ref int v, ref int stepCount, ref int sideLength, int stepU, int stepV)
		{
			Step(direction, ref u, ref v, stepU, stepV);
			stepCount++;

			if (stepCount < sideLength)
				return direction;

			stepCount = 0;
			Direction next = direction.Next();
			if (next == Direction.SE || next == Direction.NW)
				sideLength++;
			return next;
		}

		/// <summary>
		/// True when every flag of other is set in roadType.
		/// </summary>
		public static bool Contains(this RoadType roadType, RoadType other)
		{
			return (roadType & other) == other;
		}

		/// <summary>
		/// The number of flags set: 2 for a crossing of Road and Path.
		/// </summary>
		public static int NumberOfTypes(this RoadType roadType)
		{
			int count = 0;
			for (int flags = (int)roadType; flags != 0; flags &= flags - 1)
				count++;
			return count;
		}
	}
}
