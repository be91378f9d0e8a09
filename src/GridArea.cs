using System.Collections;
using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// A rectangle of tiles from Index, Size wide. Enumerating it yields each of its tiles.
	/// </summary>
	public class GridArea : IEnumerable<GridIndex>
	{
		public GridArea(GridIndex index, GridSize size)
		{
			Index = index;
			Size = size;
		}

		public GridIndex Index { get; private set; }
		public GridSize Size { get; private set; }

		/// <summary>
		/// The middle of the area; (2, 1) for a 2x2 area at (1, 0).
		/// </summary>
		public GridPoint Center
		{
			get { return new GridPoint(Index.U + Size.U * 0.5f, Index.V + Size.V * 0.5f); }
		}

		/// <summary>
		/// True when a footprint of the given size at the index lies wholly inside this area.
		/// </summary>
		public bool IsWithinBounds(GridIndex index, GridSize size)
		{
			return IsWithinBounds(index.U, index.V, size.U, size.V);
		}

		public bool IsWithinBounds(int u, int v, int sizeU, int sizeV)
		{
			return u >= Index.U && v >= Index.V && u + sizeU <= Index.U + Size.U && v + sizeV <= Index.V + Size.V;
		}

		/// <summary>
		/// True when the tile lies inside this area.
		/// </summary>
		public bool IsOverlapping(int u, int v)
		{
			return u >= Index.U && v >= Index.V && u < Index.U + Size.U && v < Index.V + Size.V;
		}

		public IEnumerator<GridIndex> GetEnumerator()
		{
			for (int u = Index.U; u < Index.U + Size.U; u++)
			{
				for (int v = Index.V; v < Index.V + Size.V; v++)
					yield return new GridIndex(u, v);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
