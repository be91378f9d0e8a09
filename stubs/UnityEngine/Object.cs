// Stand-in for the Unity engine (not on this machine): the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool IsDestroyed;

        public virtual string name { get { return _name ?? GetType().Name; } set { _name = value; } }

        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.IsDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.IsDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDestroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyAtFrameEnd();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else if (!ReferenceEquals(obj, null)) obj.IsDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.KeepOnLoad = true;
        }

        /// <summary>A copy of the original's GameObject: the same component types, built as a scene builds them.</summary>
        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Any other object comes back as a new default instance of its type, not a copy of its
            // fields as Unity's Instantiate gives.
            if (source == null) return (T)Activator.CreateInstance(original.GetType());
            GameObject copy = SceneBuilder.Copy(source, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.All)
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null) return found;
                }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in GameObject.All)
                if (go.activeInHierarchy) result.AddRange(go.GetComponents<T>());
            return result.ToArray();
        }
    }
}
