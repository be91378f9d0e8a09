using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// Items with weights; PickRandom picks one with a chance in proportion to its weight, so
	/// weights 1, 1 and 2 give 25%, 25% and 50%.
	/// </summary>
	public class WeightedList<T>
	{
		private List<T> _items = new List<T>();
		private List<double> _weights = new List<double>();
		private double _totalWeight;

		public void Add(T item, double weight)
		{
			_items.Add(item);
			_weights.Add(weight);
			_totalWeight += weight;
		}

		/// <summary>
		/// The default value when no item has a weight.
		/// </summary>
		public T PickRandom()
		{
			double pick = UnityEngine.Random.Range(0f, 1f) * _totalWeight;
			for (int i = 0; i < _items.Count; i++)
			{
				if (pick < _weights[i])
					return _items[i];
				pick -= _weights[i];
			}

			return default(T);
		}
	}
}
