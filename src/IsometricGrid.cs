using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// The island's tiles: the ground of each one, from the tile file, and the grid objects that
	/// stand on them. Each tile holds at most one object; an object that moves is followed through
	/// its MovedEvent.
	/// </summary>
	public class IsometricGrid
	{
		public delegate void MovedEventHandler(IGridObject gridObject);
		public delegate void FlippedEventHandler(IGridObject gridObject);

		private ElementType[,] _elements;
		private IGridObject[,] _objects;

		public IsometricGrid(ElementType[,] elements) : this(elements, null)
		{
		}

		public IsometricGrid(ElementType[,] elements, List<IGridObject> gridObjects)
		{
			_elements = elements;
			_objects = new IGridObject[elements.GetLength(0), elements.GetLength(1)];
			Area = new GridArea(new GridIndex(0, 0), new GridSize(elements.GetLength(0), elements.GetLength(1)));

			if (gridObjects != null)
			{
				for (int i = 0; i < gridObjects.Count; i++)
					AddGridObject(gridObjects[i]);
			}
		}

		public GridArea Area { get; private set; }

		/// <summary>
		/// None outside the grid.
		/// </summary>
		public ElementType GetElementType(int u, int v)
		{
			if (!Area.IsOverlapping(u, v))
				return ElementType.None;

			return _elements[u, v];
		}

		public void AddGridObject(IGridObject gridObject)
		{
			SetObject(gridObject);
			gridObject.MovedEvent += OnGridObjectMoved;
		}

		public void RemoveGridObject(IGridObject gridObject)
		{
			gridObject.MovedEvent -= OnGridObjectMoved;
			ClearObject(gridObject);
		}

		/// <summary>
		/// The object on the tile, or null for an empty tile or one off the grid.
		/// </summary>
		public IGridObject FindGridObject(GridIndex index)
		{
			if (!Area.IsOverlapping(index.U, index.V))
				return null;

			return _objects[index.U, index.V];
		}

		public IGridObject FindGridObject(GridPoint point)
		{
			return FindGridObject(new GridIndex(point));
		}

		/// <summary>
		/// Every object with a tile in the area, each once, in the order their tiles are met.
		/// </summary>
		public List<IGridObject> GetInArea(GridArea area)
		{
			List<IGridObject> result = new List<IGridObject>();
			HashSet<IGridObject> found = new HashSet<IGridObject>();

			foreach (GridIndex index in area)
			{
				IGridObject gridObject = FindGridObject(index);
				if (gridObject != null && found.Add(gridObject))
					result.Add(gridObject);
			}

			return result;
		}

		public bool IsOpenArea(GridArea area, ElementType checkElement, IGridObject ignoreObject = null)
		{
			return IsOpenArea(area.Index.U, area.Index.V, area.Size, checkElement, ignoreObject);
		}

		public bool IsOpenArea(GridIndex index, GridSize size, ElementType checkElement, IGridObject ignoreObject = null)
		{
			return IsOpenArea(index.U, index.V, size, checkElement, ignoreObject);
		}

		/// <summary>
		/// True when the area lies on the grid and each of its tiles is island ground (of the
		/// checked element, unless that is None) with no object on it other than ignoreObject.
		/// </summary>
		public bool IsOpenArea(int u, int v, GridSize size, ElementType checkElement, IGridObject ignoreObject = null)
		{
			if (!Area.IsWithinBounds(u, v, size.U, size.V))
				return false;

			for (int i = u; i < u + size.U; i++)
			{
				for (int j = v; j < v + size.V; j++)
				{
					ElementType element = _elements[i, j];
					if (element == ElementType.None || (checkElement != ElementType.None && element != checkElement))
						return false;

					IGridObject gridObject = _objects[i, j];
					if (gridObject != null && gridObject != ignoreObject)
						return false;
				}
			}

			return true;
		}

		private void OnGridObjectMoved(IGridObject gridObject)
		{
			ClearObject(gridObject);
			SetObject(gridObject);
		}

		private void SetObject(IGridObject gridObject)
		{
			foreach (GridIndex index in gridObject.Area)
				_objects[index.U, index.V] = gridObject;
		}

		private void ClearObject(IGridObject gridObject)
		{
			for (int u = 0; u < Area.Size.U; u++)
			{
				for (int v = 0; v < Area.Size.V; v++)
				{
					if (_objects[u, v] == gridObject)
						_objects[u, v] = null;
				}
			}
		}
	}
}
