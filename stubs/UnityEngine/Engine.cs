// Stand-in for the Unity engine's player loop. The start (host/) and the tests drive it with
// Engine.Frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, then the
// objects destroyed during the frame. Awake and OnEnable run when a component is added or its
// object becomes active; OnDisable and OnDestroy when it is deactivated or destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static int frame;

        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as the player does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The length of one frame that Run uses.</summary>
        public const float FrameTime = 1.0f / 30.0f;

        /// <summary>An asset object (a prefab): it takes no part in the scene until instantiated.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>Destroys every object and resets time and input, for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.transform.parentTransform == null)
                    DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Application.QuitRequested = false;
            frame = 0;
        }

        /// <summary>Runs frames until the given time has passed on the unscaled clock.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - 0.0001f;
            do
            {
                Frame(FrameTime);
            } while (Time.realtimeSinceStartup < end);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    CallLifecycle(mb, "Start");
                }
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    CallLifecycle(mb, "Update");

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0)
                    continue;
                foreach (KeyValuePair<string, float> invoke in mb.invokes.ToArray())
                {
                    if (invoke.Value <= Time.time && mb.invokes.Remove(invoke))
                        CallLifecycle(mb, invoke.Key);
                }
            }

            StepCoroutines(false);

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    CallLifecycle(mb, "LateUpdate");

            StepCoroutines(true);

            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.coroutines.Count == 0)
                    continue;
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (c.done || (c.waitingFor is WaitForEndOfFrame) != endOfFrame)
                        continue;
                    if (c.lastStepFrame == frame && !endOfFrame)
                        continue;
                    if (c.waitingFor is WaitForSeconds && Time.time < c.resumeTime)
                        continue;
                    if (c.waitingFor is Coroutine other && !other.done)
                        continue;
                    StepCoroutine(c);
                }
            }
        }

        internal static void StepCoroutine(Coroutine c)
        {
            c.lastStepFrame = frame;
            while (!c.done)
            {
                IEnumerator top = c.routines.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    Finish(c);
                    return;
                }
                if (!moved)
                {
                    c.routines.Pop();
                    if (c.routines.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.routines.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.done)
                    continue;
                c.waitingFor = current;
                if (current is WaitForSeconds wait)
                    c.resumeTime = Time.time + wait.seconds;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void CallLifecycle(MonoBehaviour mb, string method)
        {
            MethodInfo[] methods = Messages.Find(mb.GetType(), method);
            if (methods.Length == 0)
                return;
            try
            {
                Messages.Call(mb, methods[0], null);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallLifecycle(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                CallLifecycle(mb, "OnEnable");
        }

        // Wakes the scripts of a newly instantiated hierarchy, parents first.
        internal static void WakeHierarchy(GameObject root)
        {
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && t.gameObject.activeInHierarchy)
                        Wake(mb);
                }
            }
        }

        internal static List<GameObject> ActiveStates(GameObject root)
        {
            List<GameObject> active = new List<GameObject>();
            foreach (Transform t in root.transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    active.Add(t.gameObject);
            return active;
        }

        internal static void ApplyActivation(GameObject root, List<GameObject> before)
        {
            foreach (Transform t in root.transform.SelfAndDescendants())
            {
                GameObject go = t.gameObject;
                bool was = before.Contains(go);
                bool now = go.activeInHierarchy;
                if (now && !was)
                {
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                            Wake(mb);
                }
                else if (was && !now)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.destroyed)
                        {
                            if (mb.enabled && mb.awoken)
                                CallLifecycle(mb, "OnDisable");
                            mb.StopAllCoroutines();
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
                return;
            CallLifecycle(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<Transform> all = new List<Transform>(go.transform.SelfAndDescendants());
                foreach (Transform t in all)
                {
                    bool wasActive = t.gameObject.activeInHierarchy;
                    foreach (Component c in t.gameObject.components.ToArray())
                        DestroyScript(c as MonoBehaviour, wasActive);
                }
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (Transform t in all)
                {
                    t.gameObject.OnEngineDestroy();
                    gameObjects.Remove(t.gameObject);
                }
            }
            else if (obj is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error instead; this stub
                // destroys the whole game object and all of its children.
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                bool wasActive = c.gameObject != null && c.gameObject.activeInHierarchy;
                DestroyScript(c as MonoBehaviour, wasActive);
                if (c.gameObject != null)
                    c.gameObject.components.Remove(c);
                c.OnEngineDestroy();
            }
            else
            {
                obj.OnEngineDestroy();
            }
        }

        private static void DestroyScript(MonoBehaviour mb, bool wasActive)
        {
            if (mb == null || mb.destroyed)
                return;
            if (wasActive && mb.enabled && mb.awoken)
                CallLifecycle(mb, "OnDisable");
            mb.StopAllCoroutines();
            mb.invokes.Clear();
            if (mb.awoken)
                CallLifecycle(mb, "OnDestroy");
        }

        /// <summary>Sends a message to every active script, as the player does for OnApplicationPause and OnApplicationQuit.</summary>
        public static void SendToAll(string methodName, object value)
        {
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    Messages.Send(go, methodName, value);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed)
                    yield return go;
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in SceneObjects())
                {
                    if (go.transform.parentTransform != null || go.name != rootName)
                        continue;
                    Transform found = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                        return found.gameObject;
                }
                return null;
            }
            foreach (GameObject go in SceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        internal static List<Object> FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found;
        }

        /// <summary>Every scene object (active or not) at the root of a hierarchy.</summary>
        public static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
                if (go.transform.parentTransform == null && !go.isAsset)
                    roots.Add(go);
            return roots;
        }
    }
}
