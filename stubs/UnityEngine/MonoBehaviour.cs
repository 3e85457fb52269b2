// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions. Coroutines are
// stepped by Engine's frame loop: null waits a frame, WaitForSeconds waits on scaled time,
// WaitForEndOfFrame waits for the end of the frame, and a nested IEnumerator or Coroutine waits
// for that routine to finish.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Yield instructions and the coroutine and invoke bookkeeping of MonoBehaviour. Starting a
    /// routine wraps it in a Coroutine that holds a stack of nested enumerators, adds it to the
    /// behaviour's coroutines list and hands it to Engine.StepCoroutine. Stopping a routine marks
    /// it done and drops it from that list. Invoke only records the method name and its due time in
    /// invokes.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// This stub's body is empty, so it has no isDone, progress or allowSceneActivation, unlike
    /// Unity's AsyncOperation, which reports how far an asynchronous load has got.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal readonly string methodName;
        internal object waitingFor;
        internal float resumeTime;
        internal int lastStepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            routines.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartRoutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo[] methods = Messages.Find(GetType(), methodName);
            if (methods.Length == 0)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            System.Reflection.MethodInfo m = methods[methods.Length - 1];
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = (IEnumerator)m.Invoke(this, args);
            return StartRoutine(routine, methodName);
        }

        private Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            Engine.StepCoroutine(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName)
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.routines.Contains(routine))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
                c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        public bool IsInvoking(string methodName)
        {
            foreach (KeyValuePair<string, float> i in invokes)
                if (i.Key == methodName) return true;
            return false;
        }

        public bool IsInvoking()
        {
            return invokes.Count > 0;
        }
    }
}
