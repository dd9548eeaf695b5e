// Stand-in for Unity's coroutine and delayed-call machinery: steps coroutines and runs Invoke calls at their time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        private sealed class DelayedCall
        {
            internal MonoBehaviour Owner;
            internal string MethodName;
            internal float Time;
            internal float RepeatRate;
        }

        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<DelayedCall> _calls = new List<DelayedCall>();
        private static bool _inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!Object.IsAlive(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.Wait = Coroutine.WaitKind.None;
            while (!co.Finished && co.Stack.Count > 0)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.Finished)
                {
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case null:
                        WaitNextFrame(co);
                        return;
                    case WaitForSeconds w:
                        co.Wait = Coroutine.WaitKind.Seconds;
                        co.WaitUntil = Time.time + w.Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.Wait = Coroutine.WaitKind.EndOfFrame;
                        co.WaitFrame = _inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                        return;
                    case Coroutine other:
                        co.Wait = Coroutine.WaitKind.Routine;
                        co.WaitFor = other;
                        return;
                    case IEnumerator nested:
                        co.Stack.Push(nested);
                        continue;
                    default:
                        WaitNextFrame(co);
                        return;
                }
            }
            Finish(co);
        }

        private static void WaitNextFrame(Coroutine co)
        {
            co.Wait = Coroutine.WaitKind.NextFrame;
            co.WaitFrame = Time.frameCount + 1;
        }

        private static void Finish(Coroutine co)
        {
            co.Finished = true;
            co.Stack.Clear();
            _coroutines.Remove(co);
        }

        /// <summary>Resumes the coroutines waiting for the next frame, for time or for another coroutine.</summary>
        internal static void ResumeAfterUpdate()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.Finished)
                {
                    continue;
                }
                bool due = co.Wait switch
                {
                    Coroutine.WaitKind.NextFrame => Time.frameCount >= co.WaitFrame,
                    Coroutine.WaitKind.Seconds => Time.time >= co.WaitUntil,
                    Coroutine.WaitKind.Routine => co.WaitFor == null || co.WaitFor.Finished,
                    _ => false,
                };
                if (due)
                {
                    Step(co);
                }
            }
        }

        internal static void ResumeAtEndOfFrame()
        {
            _inEndOfFrame = true;
            try
            {
                foreach (Coroutine co in _coroutines.ToArray())
                {
                    if (!co.Finished && co.Wait == Coroutine.WaitKind.EndOfFrame && Time.frameCount >= co.WaitFrame)
                    {
                        Step(co);
                    }
                }
            }
            finally
            {
                _inEndOfFrame = false;
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (ReferenceEquals(co.Owner, owner) && match(co))
                {
                    Finish(co);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner) => Stop(owner, c => true);

        internal static void Forget(MonoBehaviour owner)
        {
            StopCoroutines(owner);
            _calls.RemoveAll(c => ReferenceEquals(c.Owner, owner));
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            _calls.Add(new DelayedCall { Owner = owner, MethodName = methodName, Time = Time.time + delay, RepeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            _calls.RemoveAll(c => ReferenceEquals(c.Owner, owner) && (methodName == null || c.MethodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return _calls.Any(c => ReferenceEquals(c.Owner, owner) && (methodName == null || c.MethodName == methodName));
        }

        internal static void RunInvokes()
        {
            foreach (DelayedCall call in _calls.OrderBy(c => c.Time).ToArray())
            {
                if (Time.time < call.Time || !_calls.Contains(call))
                {
                    continue;
                }
                if (call.RepeatRate > 0f)
                {
                    call.Time += call.RepeatRate;
                    if (call.Time < Time.time)
                    {
                        call.Time = Time.time;
                    }
                }
                else
                {
                    _calls.Remove(call);
                }
                if (!Object.IsAlive(call.Owner))
                {
                    _calls.Remove(call);
                    continue;
                }
                MethodInfo method = Lifecycle.Message(call.Owner.GetType(), call.MethodName);
                if (method == null)
                {
                    Debug.LogError($"Trying to Invoke method: {call.Owner.GetType().Name}.{call.MethodName} couldn't be called.");
                    continue;
                }
                Lifecycle.Invoke(call.Owner, method, null);
            }
        }

        internal static void Clear()
        {
            _coroutines.Clear();
            _calls.Clear();
        }
    }
}
