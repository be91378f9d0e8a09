using System.Collections.Generic;

namespace PELNEZA.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// A random item of the list, each as likely; the default value for an empty list.
		/// </summary>
		public static T PickRandom<T>(this IList<T> list)
		{
			if (list.Count == 0)
				return default(T);

			return list[UnityEngine.Random.Range(0, list.Count)];
		}
	}
}
