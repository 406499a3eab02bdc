// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityEvent<T0> hold a list of listeners
// that Invoke calls in the order they were added; UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract int GetListenerCount();

        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public override void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public override int GetListenerCount()
        {
            return listeners.Count;
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>
    /// Unlike Unity's, this generic event has no AddListener, RemoveListener or Invoke; it only
    /// counts and clears a list that nothing fills.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public override void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public override int GetListenerCount()
        {
            return listeners.Count;
        }
    }
}
