namespace PELNEZA
{
	/// <summary>
	/// A point of a road agent's path within one tile (0 to 1 on each axis) and the heading, in
	/// degrees, from it toward the next point.
	/// </summary>
	public struct Waypoint
	{
		public Waypoint(GridPoint point, float angle)
		{
			Point = point;
			Angle = angle;
		}

		public GridPoint Point { get; private set; }
		public float Angle { get; private set; }
	}
}
