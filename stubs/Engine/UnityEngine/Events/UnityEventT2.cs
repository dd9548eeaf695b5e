// Stand-in for Unity's UnityEvent<T0, T1>: listeners with two arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => _listeners.Add(call);

        public void RemoveListener(UnityAction<T0, T1> call) => _listeners.Remove(call);

        public void Invoke(T0 arg0, T1 arg1) => Raise(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }
}
