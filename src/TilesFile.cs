using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// The island's tiles, read from a comma-separated text resource: one line per U, one number
	/// per V, each an ElementType (0 none, 1 land, 2 beach, 3 water, 4 shore).
	/// </summary>
	public class TilesFile
	{
		public TilesFile(string resourceName)
		{
			TextAsset textAsset = Resources.Load<TextAsset>(resourceName);
			int[,] matrix = Parser.ParseCSVMatrix(textAsset.text.Trim());
			GridElements = new ElementType[matrix.GetLength(0), matrix.GetLength(1)];
			for (int u = 0; u < matrix.GetLength(0); u++)
			{
				for (int v = 0; v < matrix.GetLength(1); v++)
					GridElements[u, v] = (ElementType)matrix[u, v];
			}
		}

		/// <summary>
		/// The ground of each tile, indexed [u, v].
		/// </summary>
		public ElementType[,] GridElements { get; private set; }
	}
}
