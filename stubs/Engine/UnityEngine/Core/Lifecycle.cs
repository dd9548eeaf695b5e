// Stand-in for Unity's script life cycle: Awake, OnEnable/OnDisable, Start, Update, LateUpdate, OnDestroy, found by name as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<(Object target, float time)> _timedDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static int _suspended;

        /// <summary>While suspended, new components do not wake; scene builders and Instantiate wake them afterwards.</summary>
        internal static void Suspend() => _suspended++;

        internal static void Resume() => _suspended--;

        internal static void Register(Behaviour b) => _behaviours.Add(b);

        internal static MethodInfo[] MethodsNamed(Type type, string name)
        {
            lock (_methods)
            {
                if (!_methods.TryGetValue((type, name), out MethodInfo[] found))
                {
                    List<MethodInfo> list = new List<MethodInfo>();
                    for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    {
                        list.AddRange(t.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition));
                    }
                    found = list.ToArray();
                    _methods[(type, name)] = found;
                }
                return found;
            }
        }

        internal static MethodInfo Message(Type type, string name)
        {
            return MethodsNamed(type, name).FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Call(Behaviour b, string message)
        {
            MethodInfo method = Message(b.GetType(), message);
            if (method == null)
            {
                return;
            }
            object result = Invoke(b, method, null);
            // Any message whose method returns an IEnumerator is run as a coroutine here, Awake
            // and OnEnable included. Unity runs only some messages, such as Start, that way.
            if (result is IEnumerator routine && b is MonoBehaviour mb && Object.IsAlive(mb))
            {
                mb.StartCoroutine(routine);
            }
        }

        private static bool Live(Behaviour b)
        {
            return Object.IsAlive(b) && Object.IsAlive(b.gameObject) && !b.gameObject.IsAsset && b.gameObject.activeInHierarchy;
        }

        /// <summary>Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.</summary>
        internal static void Reconcile(Behaviour b)
        {
            if (!Live(b))
            {
                if (b._enableCalled)
                {
                    b._enableCalled = false;
                    Call(b, "OnDisable");
                }
                if (b is MonoBehaviour mb && (!Object.IsAlive(b.gameObject) || !b.gameObject.activeInHierarchy))
                {
                    Scheduler.StopCoroutines(mb);
                }
                return;
            }
            if (!b._awoken)
            {
                if (_suspended > 0)
                {
                    return;
                }
                b._awoken = true;
                Call(b, "Awake");
                if (!Live(b))
                {
                    return;
                }
            }
            if (b._enabled && !b._enableCalled)
            {
                b._enableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b._enabled && b._enableCalled)
            {
                b._enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>Reconciles every behaviour on an object and below it, parents first.</summary>
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject go in root.transform.Subtree().ToList())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        Reconcile(b);
                    }
                }
            }
        }

        internal static void RunStarts()
        {
            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (b._enableCalled && !b._started && Object.IsAlive(b))
                {
                    b._started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void RunUpdates(string message, Action<Behaviour> before = null)
        {
            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (b._enableCalled && b._started && Object.IsAlive(b))
                {
                    before?.Invoke(b);
                    Call(b, message);
                }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (b._awoken && Object.IsAlive(b))
                {
                    Call(b, message);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!_destroyQueue.Any(o => ReferenceEquals(o, obj)))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static void DestroyAfter(Object obj, float delay) => _timedDestroys.Add((obj, Time.time + delay));

        internal static void QueueTimedDestroys()
        {
            foreach (var entry in _timedDestroys.ToArray())
            {
                if (Time.time >= entry.time)
                {
                    _timedDestroys.Remove(entry);
                    Object.Destroy(entry.target);
                }
            }
        }

        internal static void ProcessDestroyQueue()
        {
            while (_destroyQueue.Count > 0)
            {
                Object[] batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    if (Object.IsAlive(obj))
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c._gameObject._components.RemoveAll(x => ReferenceEquals(x, c));
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b._enableCalled)
                {
                    b._enableCalled = false;
                    Call(b, "OnDisable");
                }
                if (b._awoken)
                {
                    Call(b, "OnDestroy");
                }
                if (b is MonoBehaviour mb)
                {
                    Scheduler.Forget(mb);
                }
                _behaviours.RemoveAll(x => ReferenceEquals(x, b));
            }
            c._destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = go.transform.Subtree().ToList();
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g._components.ToArray())
                {
                    if (!c._destroyed)
                    {
                        DestroyComponent(c);
                    }
                }
            }
            Transform parent = go.transform._parent;
            if (parent != null)
            {
                parent._children.RemoveAll(t => ReferenceEquals(t, go.transform));
                go.transform._parent = null;
            }
            foreach (GameObject g in subtree)
            {
                g._destroyed = true;
                foreach (Component c in g._components)
                {
                    c._destroyed = true;
                }
                SceneObjects.Unregister(g);
            }
        }

        internal static void Clear()
        {
            _behaviours.Clear();
            _destroyQueue.Clear();
            _timedDestroys.Clear();
            _suspended = 0;
        }
    }
}
