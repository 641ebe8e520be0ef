// Plain stand-in for the Unity engine's MonoBehaviour: coroutines, Invoke and print.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each coroutine as a stack of nested enumerators in Engine.coroutines; StartCoroutine
    /// steps it at once, and Resume steps it on until a wait that is not over yet. A yielded
    /// IEnumerator is pushed and run inside, and a wait lasts at least into a later frame. Invoke
    /// queues the method name with its due time.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.Holds(routine)) c.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            // As in Unity, a name stops only the coroutines started by that name; these scripts
            // start every coroutine from an IEnumerator, so there is none to stop.
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + time,
                new KeyValuePair<MonoBehaviour, string>(this, methodName)));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int waitFrame;
        float waitUntil;
        object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Holds(IEnumerator routine) { return stack.Contains(routine); }

        /// <summary>Runs the routine on until its next wait that is not over yet.</summary>
        internal void Resume()
        {
            while (!done)
            {
                if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
                if (Time.frameCount <= waitFrame || Time.time < waitUntil || !Finished(waitFor)) return;
                waitFor = null;
                waitUntil = 0;
                IEnumerator top = stack.Peek();
                bool more;
                // As in Unity, an exception in a coroutine is logged and ends that coroutine.
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)current).seconds;
                else waitFor = current;
            }
        }

        static bool Finished(object waitFor)
        {
            if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
            if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
            if (waitFor is WWW) return ((WWW)waitFor).isDone;
            return true;
        }
    }
}
