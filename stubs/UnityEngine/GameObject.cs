// Stand-in for the Unity engine (not on this machine): GameObject with its components and lifecycle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal bool KeepOnLoad;
        private bool _activeSelf = true;

        public Transform transform { get; private set; }
        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            Components.Add(transform);
            All.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && !IsDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) PropagateActive(activeInHierarchy);
        }

        internal void PropagateActive(bool active)
        {
            foreach (Component c in Components.ToArray())
                if (c is MonoBehaviour mb) mb.ActiveChanged(active);
            foreach (Transform child in transform.Children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.PropagateActive(active);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return AddComponent(type, true); }

        internal Component AddComponent(Type type, bool awaken)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null)
                {
                    if (required.m_Type0 == typeof(RectTransform)) UseRectTransform();
                    else AddComponent(required.m_Type0, awaken);
                }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            if (awaken && c is MonoBehaviour mb) mb.Awaken();
            return c;
        }

        /// <summary>A UI object's transform is a RectTransform: it takes the plain one's place.</summary>
        internal void UseRectTransform()
        {
            if (transform is RectTransform) return;
            RectTransform rt = new RectTransform();
            rt.Attach(this);
            transform.HandOver(rt);
            Components[Components.IndexOf(transform)] = rt;
            transform = rt;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.Teardown();
            Components.Remove(c);
            c.IsDestroyed = true;
        }

        /// <summary>Objects that Destroy took out this frame; as in Unity, they stay their parent's
        /// children until the frame ends.</summary>
        private static readonly List<GameObject> Destroyed = new List<GameObject>();

        internal static void DetachDestroyed()
        {
            foreach (GameObject go in Destroyed) go.transform.SetParent(null);
            Destroyed.Clear();
        }

        internal void DestroyAtFrameEnd()
        {
            if (IsDestroyed) return;
            Destroyed.Add(this);
            // Unity keeps a destroyed object alive until the frame ends and runs its teardown
            // then; this stub tears its components down and marks it destroyed at once, so only
            // detaching it from its parent waits for the frame's end.
            DestroyNow(false);
        }

        internal void DestroyNow(bool detach = true)
        {
            if (IsDestroyed) return;
            foreach (Transform child in transform.Children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in Components.ToArray())
                if (c is MonoBehaviour mb) mb.Teardown();
            foreach (Component c in Components) c.IsDestroyed = true;
            IsDestroyed = true;
            if (detach) transform.SetParent(null);
            All.Remove(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (IsDestroyed || !includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.Children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>The first active object of that name; a name that holds '/' is a path from a root
        /// object down ("Root/Child/Grandchild").</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in All)
            {
                if (go.name != path[0] || (path.Length > 1 && go.transform.parent != null)) continue;
                GameObject found = path.Length == 1 ? go : go.transform.Find(path[1])?.gameObject;
                if (found != null && found.activeInHierarchy) return found;
            }
            return null;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object that has it. A value given as
        /// text (a typed line's) reaches a bool, number or string parameter as that type, and a component
        /// parameter as that component of the child object that it names; an exception is logged and the
        /// game goes on, as in Unity.</summary>
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (Component c in Components.ToArray())
            {
                MethodInfo method = MonoBehaviour.FindMethod(c.GetType(), methodName);
                if (method == null) continue;
                found = true;
                ParameterInfo[] ps = method.GetParameters();
                try
                {
                    // Unity's SendMessage passes the value over as it is; turning text into the
                    // parameter's type, or into a component of a named child, happens only in this
                    // stub.
                    object arg = ps.Length == 0 || !(value is IConvertible) ? value :
                        typeof(Component).IsAssignableFrom(ps[0].ParameterType) ? transform.Find(value.ToString())?.gameObject.GetComponent(ps[0].ParameterType) :
                        Convert.ChangeType(value, ps[0].ParameterType, CultureInfo.InvariantCulture);
                    method.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }
}
