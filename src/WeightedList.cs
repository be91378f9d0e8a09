using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// Items with weights; PickRandom picks one with a chance in proportion to its weight, so
	/// weights 1, 1 and 2 give 25%, 25% and 50%. Items of weight 0 or less are never picked.
	/// </summary>
	public class WeightedList<T>
	{
		private List<T> _items = new List<T>();
		private List<double> _weights = new List<double>();
		private double _totalWeight;

		public int Count { get { return _items.Count; } }

		public void Add(T item, double weight)
		{
			_items.Add(item);
			_weights.Add(weight);
			if (weight > 0)
				_totalWeight += weight;
		}

		/// <summary>
		/// The default value when nothing has a weight above 0.
		/// </summary>
		public T PickRandom()
		{
			if (_totalWeight <= 0)
				return default(T);

			double pick = UnityEngine.Random.Range(0f, 1f) * _totalWeight;
			T last = default(T);
			for (int i = 0; i < _items.Count; i++)
			{
				if (_weights[i] <= 0)
					continue;

				last = _items[i];
				if (pick < _weights[i])
					return last;
				pick -= _weights[i];
			}

			// Only reached when the random value is the very top of the range.
			return last;
		}
	}
}
