namespace PELNEZA
{
	/// <summary>
	/// A point on the grid in tile units; (1.5, 0.5) is the middle of tile (1, 0).
	/// </summary>
	public struct GridPoint
	{
		public GridPoint(float u, float v)
		{
			U = u;
			V = v;
		}

		public float U { get; private set; }
		public float V { get; private set; }

		public static GridPoint operator +(GridPoint a, GridPoint b)
		{
			return new GridPoint(a.U + b.U, a.V + b.V);
		}

		public static GridPoint operator -(GridPoint a, GridPoint b)
		{
			return new GridPoint(a.U - b.U, a.V - b.V);
		}
	}
}
