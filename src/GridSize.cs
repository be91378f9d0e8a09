namespace PELNEZA
{
	/// <summary>
	/// A footprint in whole tiles.
	/// </summary>
	public struct GridSize
	{
		public static readonly GridSize Zero = new GridSize(0, 0);
		public static readonly GridSize One = new GridSize(1, 1);

		public GridSize(int u, int v)
		{
			U = u;
			V = v;
		}

		public int U { get; private set; }
		public int V { get; private set; }

		/// <summary>
		/// Half the size as a point: 4x3 gives (2, 1.5).
		/// </summary>
		public GridPoint Half { get { return new GridPoint(U * 0.5f, V * 0.5f); } }

		/// <summary>
		/// The number of tiles covered.
		/// </summary>
		public int Magnitude { get { return U * V; } }
	}
}
