// Stand-in for the Unity engine (not on this machine): the transform hierarchy. Positions are plain
// sums of local positions; rotation and scale do not move children (nothing is drawn).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int index) { return Children[index]; }

        /// <summary>The child of that name, or a descendant by a path of names ("A/B"), inactive ones too.</summary>
        public Transform Find(string n)
        {
            Transform found = this;
            foreach (string part in n.Split('/'))
                if ((found = found.Children.Find(child => child.name == part)) == null) return null;
            return found;
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }


        /// <summary>A local point in world space (positions are plain sums here).</summary>
        public Vector3 TransformPoint(Vector3 point) { return position + point; }

        /// <summary>A world point in local space (positions are plain sums here).</summary>
        public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (_parent == newParent) return;
            Vector3 world = position;
            bool wasActive = gameObject != null && gameObject.activeInHierarchy;
            if (_parent != null) _parent.Children.Remove(this);
            _parent = newParent;
            if (_parent != null) _parent.Children.Add(this);
            if (worldPositionStays) position = world;
            if (gameObject != null && !gameObject.IsDestroyed && wasActive != gameObject.activeInHierarchy)
                gameObject.PropagateActive(gameObject.activeInHierarchy);
        }

        internal void HandOver(Transform other)
        {
            other._parent = _parent;
            if (_parent != null) _parent.Children[_parent.Children.IndexOf(this)] = other;
            other.Children.AddRange(Children);
            foreach (Transform child in Children) child._parent = other;
            Children.Clear();
            _parent = null;
        }

        public void SetAsLastSibling() { if (_parent != null) { _parent.Children.Remove(this); _parent.Children.Add(this); } }
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.Children.IndexOf(this); }
        public void SetSiblingIndex(int index) { if (_parent != null) { _parent.Children.Remove(this); _parent.Children.Insert(System.Math.Min(index, _parent.Children.Count), this); } }

        public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }
    }
}
