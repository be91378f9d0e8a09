using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// One tile of the grid. Two indexes are equal when U and V are.
	/// </summary>
	public class GridIndex : ICanSerialize
	{
		private const string UKey = "U";
		private const string VKey = "V";

		public GridIndex(int u, int v)
		{
			U = u;
			V = v;
		}

		/// <summary>
		/// The tile that holds the point.
		/// </summary>
		public GridIndex(GridPoint point) : this(Mathf.FloorToInt(point.U), Mathf.FloorToInt(point.V))
		{
		}

		/// <summary>
		/// A saved index; a missing coordinate loads as 0.
		/// </summary>
		public GridIndex(StorageDictionary storage) : this(storage.Get<int>(UKey, 0), storage.Get<int>(VKey, 0))
		{
		}

		public int U { get; private set; }
		public int V { get; private set; }

		public GridIndex GetNeighbor(Direction direction)
		{
			int u = U;
			int v = V;
			EnumExtensions.Step(direction, ref u, ref v, 1, 1);
			return new GridIndex(u, v);
		}

		/// <summary>
		/// True for the four tiles that share an edge with this one.
		/// </summary>
		public bool IsNeighbor(GridIndex other)
		{
			return other != null && Mathf.Abs(other.U - U) + Mathf.Abs(other.V - V) == 1;
		}

		public override bool Equals(object obj)
		{
			GridIndex other = obj as GridIndex;
			return !ReferenceEquals(other, null) && other.U == U && other.V == V;
		}

		public override int GetHashCode()
		{
			return U * 397 ^ V;
		}

		public static bool operator ==(GridIndex a, GridIndex b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(GridIndex a, GridIndex b)
		{
			return !(a == b);
		}

		public StorageDictionary Serialize()
		{
			StorageDictionary storage = new StorageDictionary();
			storage.Set(UKey, U);
			storage.Set(VKey, V);
			return storage;
		}

		public override string ToString()
		{
			return string.Format("({0}, {1})", U, V);
		}
	}
}
