// Stand-in for Unity's Coroutine: one running routine with its stack of nested enumerators and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tracks one routine's stack of nested enumerators and its current wait; Starts matches the
    /// first routine by reference.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
        }

        internal readonly MonoBehaviour Owner;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal WaitKind Wait;
        internal float WaitUntil;
        internal int WaitFrame;
        internal Coroutine WaitFor;
        internal bool Finished;
        private readonly IEnumerator _first;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            MethodName = methodName;
            _first = routine;
            Stack.Push(routine);
        }

        internal bool Starts(IEnumerator routine) => ReferenceEquals(_first, routine);
    }
}
