// Stand-in for Unity's UnityEventBase: the listener list that UnityEvents share, copied by Instantiate with targets remapped.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners() => _listeners.Clear();

        /// <summary>
        /// Fixed at 0 here; Unity counts the listeners set in the Inspector.
        /// </summary>
        public int GetPersistentEventCount() => 0;

        internal int ListenerCount => _listeners.Count;

        /// <summary>
        /// Copies listeners added in code; Unity's Instantiate copies only persistent ones.
        /// </summary>
        internal void CopyListeners(UnityEventBase source, Func<object, object> remap)
        {
            _listeners.Clear();
            foreach (Delegate d in source._listeners)
            {
                object target = d.Target;
                object mapped = target == null ? null : remap(target);
                if (mapped != null && !ReferenceEquals(mapped, target))
                {
                    _listeners.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                }
                else
                {
                    _listeners.Add(d);
                }
            }
        }

        protected void Raise(Action<Delegate> call)
        {
            foreach (Delegate d in _listeners.ToArray())
            {
                try
                {
                    call(d);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
