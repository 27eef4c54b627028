// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with 0 to 3 arguments.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls = new List<Delegate>();
        internal void AddCall(Delegate call) { calls.Add(call); }
        internal void RemoveCall(Delegate call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        // A snapshot, so listeners may add or remove listeners while the event runs.
        internal Delegate[] Snapshot() { return calls.ToArray(); }
    }

    /// <summary>
    /// Only runtime listeners exist here, and there is no RemoveListener; Unity's UnityEvent also
    /// invokes persistent listeners set in the Inspector and can remove a listener.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (UnityAction c in Snapshot()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Snapshot()) c(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Snapshot()) c(arg0, arg1); }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Snapshot()) c(arg0, arg1, arg2); }
    }
}
