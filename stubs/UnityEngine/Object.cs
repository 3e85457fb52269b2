// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour): a plain
// object model that runs the game's scripts without a renderer. Destroyed objects compare equal to
// null and are false in `if (obj)`, as in the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object identity, GameObject component lists, hierarchy queries and reflective message
    /// dispatch. A destroyed flag is set through OnEngineDestroy and passed from a GameObject to
    /// each of its components. That flag drives the null comparisons and makes component lookups
    /// skip dead components. GameObject walks the Transform chain upward to decide activity and
    /// downward for child lookups. Messages looks up a named method for each live MonoBehaviour,
    /// caching the result by type and name, converts the argument, and starts a coroutine when the
    /// call returns an IEnumerator.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null))
                return destroyed;
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0.0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null))
                return;
            Engine.QueueDestroy(obj, t);
        }

        /// <summary>
        /// In this stub the body is empty and does nothing, whereas Unity keeps the target object
        /// alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindObjectsOfType(typeof(T)))
                return (T)o;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjectsOfType(type))
                return o;
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindObjectsOfType(type).ToArray();
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        // Called by the engine when the object is really destroyed.
        internal virtual void OnEngineDestroy()
        {
            destroyed = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfState = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] private Transform transformComponent;
        /// <summary>
        /// Any string can be assigned here, whereas Unity throws when a GameObject is given a tag
        /// that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transformComponent = new Transform();
            transformComponent.gameObjectRef = this;
            components.Add(transformComponent);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformComponent; } }

        public bool activeSelf { get { return activeSelfState; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                Transform t = transformComponent;
                while (t != null)
                {
                    GameObject go = t.gameObjectRef;
                    if (!go.activeSelfState || go.isAsset) return false;
                    t = t.parentTransform;
                }
                return true;
            }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SetActive(bool value)
        {
            if (activeSelfState == value)
                return;
            List<GameObject> before = Engine.ActiveStates(this);
            activeSelfState = value;
            Engine.ApplyActivation(this, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        // Adds a component without running its lifecycle; used while cloning.
        internal Component AddComponentSilently(Type type)
        {
            if (type == typeof(Transform))
                return transformComponent;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                Engine.RegisterBehaviour(mb);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T match)
                    return match;
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T match)
                    list.Add(match);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            List<T> list = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
                return;
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (t.gameObject.activeInHierarchy)
                    received |= Messages.Send(t.gameObject, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            return Engine.Find(name);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, whereas Unity throws for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }

        internal override void OnEngineDestroy()
        {
            base.OnEngineDestroy();
            foreach (Component c in components)
                c.destroyed = true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef != null ? gameObjectRef.transform : null; } }

        public override string name
        {
            get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
            set { if (gameObjectRef != null) gameObjectRef.name = value; }
        }

        /// <summary>
        /// This property is read-only here, whereas Unity's Component.tag can also be set, which
        /// changes the tag of its GameObject.
        /// </summary>
        public string tag { get { return gameObjectRef.tag; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() where T : class { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() where T : class { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObjectRef.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObjectRef.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() where T : class { return gameObjectRef.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Engine.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObjectRef != null && gameObjectRef.activeInHierarchy; }
        }
    }

    // Finds and calls script methods by name (SendMessage and the lifecycle), private ones too.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        list.Add(m);
                }
                if (list.Count > 0) break;
            }
            // Prefer the override that takes a parameter last, so a value reaches it when given.
            list.Sort((a, b) => a.GetParameters().Length - b.GetParameters().Length);
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Send(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                    continue;
                MethodInfo[] methods = Find(c.GetType(), methodName);
                if (methods.Length == 0)
                    continue;
                MethodInfo m = Pick(methods, value);
                Call(c, m, value);
                received = true;
            }
            return received;
        }

        private static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            if (value != null)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value))
                        return m;
                }
            }
            return methods[0];
        }

        internal static object Call(Component target, MethodInfo m, object value)
        {
            ParameterInfo[] p = m.GetParameters();
            object[] args = p.Length == 0 ? null : new object[] { ConvertArg(value, p[0].ParameterType) };
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                mb.StartCoroutine(routine);
            return result;
        }

        private static object ConvertArg(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum && value is int)
                return Enum.ToObject(type, value);
            return Convert.ChangeType(value, type);
        }
    }
}
