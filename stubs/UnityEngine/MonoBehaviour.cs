// Stand-in for the Unity engine (not on this machine): MonoBehaviour's lifecycle, run by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        private readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private bool _awoken, _started, _onEnableRan;

        internal static MethodInfo FindMethod(Type type, string methodName)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, AnyInstance | BindingFlags.DeclaredOnly);
                if (m != null) return m;
            }
            return null;
        }

        private void Call(string methodName)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null || m.GetParameters().Length != 0) return;
            object result;
            try { result = m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        /// <summary>Calls the method (no parameters) on every live behaviour, as Unity's messages to all objects.</summary>
        internal static void SendToLive(string methodName)
        {
            foreach (MonoBehaviour mb in Live.ToArray()) if (!mb.IsDestroyed) mb.Call(methodName);
        }

        internal void Awaken()
        {
            if (_awoken || !gameObject.activeInHierarchy) return;
            _awoken = true;
            Live.Add(this);
            Call("Awake");
            if (enabled && !IsDestroyed) { _onEnableRan = true; Call("OnEnable"); }
        }

        internal void ActiveChanged(bool active)
        {
            if (active && !_awoken) { Awaken(); return; }
            if (enabled) EnabledChanged(active);
        }

        internal void EnabledChanged(bool on)
        {
            if (!_awoken) { if (on) Awaken(); return; }
            // This stub stops all coroutines even on enabled = false; Unity stops them only when
            // the object is deactivated or destroyed.
            if (on && !_onEnableRan) { _onEnableRan = true; Call("OnEnable"); }
            else if (!on && _onEnableRan) { _onEnableRan = false; StopAllCoroutines(); Call("OnDisable"); }
        }

        internal void Teardown()
        {
            if (_awoken)
            {
                if (_onEnableRan) { _onEnableRan = false; Call("OnDisable"); }
                Call("OnDestroy");
            }
            _coroutines.Clear();
            Live.Remove(this);
        }

        internal bool Runs { get { return _awoken && !IsDestroyed && isActiveAndEnabled; } }

        internal void RunStart()
        {
            if (_started) return;
            _started = true;
            Call("Start");
        }

        internal bool Started { get { return _started; } }
        internal void RunUpdate() { Call("Update"); }
        internal void RunLateUpdate() { Call("LateUpdate"); }

        internal void StepCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!Runs) return;
                if (!c.Step()) _coroutines.Remove(c);
            }
        }

        /// <summary>
        /// This stub starts the routine even on an inactive object; Unity refuses it there and logs
        /// an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            if (c.Step()) _coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.Done = true; _coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) { _coroutines.RemoveAll(c => { if (c.Routine == routine) c.Done = true; return c.Done; }); }
        public void StopAllCoroutines() { foreach (Coroutine c in _coroutines) c.Done = true; _coroutines.Clear(); }

    }

    /// <summary>A running IEnumerator, stepped once a frame; yields of null, waits, nested routines and
    /// other coroutines are honoured.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator Routine;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool Done;

        internal Coroutine(IEnumerator routine) { Routine = routine; _stack.Push(routine); }

        /// <summary>Runs the routine up to its next yield that waits; false once it is finished.</summary>
        internal bool Step()
        {
            while (!Done && _stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                object current = top.Current;
                if (current is CustomYieldInstruction wait && wait.keepWaiting && _waiting == current) return true;
                if (current is Coroutine other && !other.Done && _waiting == current) return true;
                _waiting = null;
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Done = true; return false; }
                if (!more) { _stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { _stack.Push(nested); continue; }
                if (yielded is CustomYieldInstruction || yielded is Coroutine) { _waiting = yielded; if (yielded is Coroutine co && co.Done) continue; return true; }
                return true;
            }
            Done = true;
            return false;
        }

        private object _waiting;
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSeconds : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSeconds(float seconds) { _until = Time.time + seconds; }
        public override bool keepWaiting { get { return Time.time < _until; } }
    }

    /// <summary>The clock is never scaled here, so a real-time wait is a game-time wait.</summary>
    public sealed class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    /// <summary>
    /// Coroutine.Step treats this like null, so the routine resumes on the next step, not at the
    /// end of the current frame as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
