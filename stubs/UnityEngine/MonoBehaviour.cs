// Stand-in for UnityEngine.Behaviour, MonoBehaviour, coroutines and yield instructions (null,
// WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, nested IEnumerator/Coroutine, custom
// instructions such as WWW) and Invoke/InvokeRepeating/CancelInvoke. Part of the plain engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool is_enabled = true;

        public bool enabled
        {
            get { return is_enabled; }
            set
            {
                if (value == is_enabled)
                    return;
                is_enabled = value;
                if (this is MonoBehaviour mb && mb.awakened && gameObject.activeInHierarchy && !destroyed)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string method;
        internal bool done;
        internal float wake_time = -1f;
        internal bool end_of_frame;
        internal Coroutine waiting_for;
        int stepped_frame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        // Runs the routine until it yields something that waits; returns when it waits or ends.
        internal void Step(bool end_phase)
        {
            if (done || end_of_frame != end_phase || (!end_phase && stepped_frame == Time.frameCount))
                return;
            if (waiting_for != null && !waiting_for.done)
                return;
            if (wake_time >= 0f && Time.time < wake_time)
                return;
            stepped_frame = Time.frameCount;
            end_of_frame = false;
            waiting_for = null;
            wake_time = -1f;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds ws)
                    wake_time = Time.time + ws.seconds;
                else if (current is WaitForEndOfFrame)
                    end_of_frame = true;
                else if (current is Coroutine c)
                    waiting_for = c;
                else if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    if (nested is CustomYieldInstruction)
                        return;
                    continue;
                }
                // A yielded WaitForFixedUpdate reaches this return like any other unrecognised
                // value, so the routine resumes on the next frame's step, whereas Unity resumes it
                // after the next physics step.
                return;
            }
            done = true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step(false);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null);
            var c = StartCoroutine(routine);
            if (c != null)
                c.method = methodName;
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines)
                if (c.routine == routine)
                    c.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines)
                if (c.method == methodName)
                    c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines)
                c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Engine.Invocation { method = methodName, time = Time.time + time, rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Engine.Invocation { method = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return invokes.Exists(i => i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
