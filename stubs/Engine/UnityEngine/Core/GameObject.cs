// Stand-in for Unity's GameObject: a named node with components, activity, lookups and SendMessage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a game object's components in a list whose first entry is its Transform, and registers
    /// each added Behaviour with Lifecycle. Component lookups walk this list, the transform's
    /// subtree or its parent chain, and skip destroyed components. SendMessage and BroadcastMessage
    /// go through Deliver, which uses reflection to pick a receiving method on each component and
    /// can convert a text argument to that method's parameter type.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal bool _isAsset;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AttachTransform(new Transform());
            SceneObjects.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect) : this(name)
        {
            if (rect)
            {
                AddComponent(typeof(RectTransform));
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>True for prefabs and their children: they are assets, outside every scene, and never wake.</summary>
        internal bool IsAsset => _transform.root._gameObject._isAsset;

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            _activeSelf = value;
            Lifecycle.Refresh(this);
        }

        private void AttachTransform(Transform t)
        {
            t._gameObject = this;
            _transform = t;
            _components.Insert(0, t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return _transform as RectTransform ?? ReplaceTransformWithRect();
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            if (c is Behaviour b)
            {
                Lifecycle.Register(b);
                Lifecycle.Reconcile(b);
            }
            return c;
        }

        private RectTransform ReplaceTransformWithRect()
        {
            Transform old = _transform;
            RectTransform rect = new RectTransform();
            rect._gameObject = this;
            rect.CopyFrom(old);
            _components[_components.IndexOf(old)] = rect;
            _transform = rect;
            old._destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && IsAlive(c))
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));
        }

        public Component GetComponent(string type)
        {
            return _components.FirstOrDefault(c => c.GetType().Name == type && IsAlive(c));
        }

        public T[] GetComponents<T>() => _components.Where(IsAlive).OfType<T>().ToArray();

        public Component[] GetComponents(Type type) => _components.Where(c => type.IsInstanceOfType(c) && IsAlive(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in _transform.Subtree())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _transform.Subtree()
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<T>())
                .ToArray();
        }

        /// <summary>
        /// Inactive parents are searched here too, unlike Unity, whose overload without
        /// includeInactive returns only components on active game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                T found = t._gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// As in GetComponentInParent, activity is not checked here, while Unity's default leaves
        /// out inactive game objects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            for (Transform t = _transform; t != null; t = t._parent)
            {
                found.AddRange(t._gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                return SceneObjects.FindByPath(name.TrimStart('/'), false);
            }
            return SceneObjects.LiveGameObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return SceneObjects.LiveGameObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value, false) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in _transform.Subtree().ToList())
            {
                if (go.activeInHierarchy && IsAlive(go))
                {
                    received |= go.Deliver(methodName, value, false);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
            }
        }

        /// <summary>Calls methodName on every component that has it; a string value is converted to the parameter's type when convertText is set.</summary>
        internal bool Deliver(string methodName, object value, bool convertText)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (!IsAlive(c))
                {
                    continue;
                }
                MethodInfo method = FindReceiver(c.GetType(), methodName, value, convertText, out object argument);
                if (method == null)
                {
                    continue;
                }
                received = true;
                object[] args = method.GetParameters().Length == 0 ? null : new[] { argument };
                Lifecycle.Invoke(c, method, args);
            }
            return received;
        }

        private static MethodInfo FindReceiver(Type type, string methodName, object value, bool convertText, out object argument)
        {
            argument = value;
            MethodInfo noArgs = null;
            foreach (MethodInfo m in Lifecycle.MethodsNamed(type, methodName))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    noArgs ??= m;
                    continue;
                }
                if (ps.Length != 1)
                {
                    continue;
                }
                Type pt = ps[0].ParameterType;
                if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value))
                {
                    return m;
                }
                if (convertText && value is string text && TryConvert(text, pt, out object converted))
                {
                    argument = converted;
                    return m;
                }
            }
            argument = null;
            return noArgs;
        }

        private static bool TryConvert(string text, Type type, out object converted)
        {
            converted = null;
            try
            {
                if (type.IsEnum)
                {
                    converted = Enum.Parse(type, text, true);
                }
                else if (type == typeof(bool))
                {
                    converted = text == "1" || bool.Parse(text);
                }
                else if (type.IsPrimitive || type == typeof(decimal))
                {
                    converted = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string ToString() => $"{name} (UnityEngine.GameObject)";
    }
}
