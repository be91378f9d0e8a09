using UnityEngine;

namespace PELNEZA.Extensions
{
    public static class PrefabExtensions
    {
        /// <summary>
        /// A copy of the prefab, placed under the given parent with its local position, rotation
        /// and scale kept.
        /// </summary>
        public static T InstantiatePrefab<T>(this T prefab, Component parent) where T : Component
        {
            return Object.Instantiate(prefab, parent.transform);
        }
    }
}
