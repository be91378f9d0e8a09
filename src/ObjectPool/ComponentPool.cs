using System.Collections.Generic;
using UnityEngine;

namespace ObjectPool
{
    /// <summary>
    /// Reuses copies of a prefab: Get hands out a released copy, or a new one under the parent;
    /// Release deactivates a copy and keeps it for the next Get.
    /// </summary>
    public class ComponentPool<T> where T : Component
    {
        private readonly T _prefab;
        private readonly Transform _parent;
        private readonly Stack<T> _released = new Stack<T>();

        public ComponentPool(T prefab, Transform parent)
        {
            _prefab = prefab;
            _parent = parent;
        }

        public T Get()
        {
            if (_released.Count == 0)
            {
                return Object.Instantiate(_prefab, _parent);
            }

            T item = _released.Pop();
            item.gameObject.SetActive(true);
            return item;
        }

        public void Release(T item)
        {
            item.gameObject.SetActive(false);
            _released.Push(item);
        }
    }
}
