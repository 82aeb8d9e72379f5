// Stands in for Unity: MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in EngineLoop.coroutines.ToArray())
            {
                if (co.owner == this && co.root == routine) co.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in EngineLoop.coroutines.ToArray())
            {
                if (co.owner == this && co.root.GetType().Name.Contains("<" + methodName + ">")) co.Stop();
            }
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time, -1f));

        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.invokes.Add(new EngineLoop.Invocation(this, methodName, Time.time + time, repeatRate));

        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);

        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(i => i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            EngineLoop.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame, bool fixedStep)
        {
            switch (waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForFixedUpdate _: return fixedStep;
                case WaitForSeconds _: return !endOfFrame && !fixedStep && Time.time >= until;
                case WaitForSecondsRealtime _: return !endOfFrame && !fixedStep && Time.realtimeSinceStartup >= until;
                case Coroutine c: return !endOfFrame && !fixedStep && c.done;
                case AsyncOperation op: return !endOfFrame && !fixedStep && op.isDone;
                default: return !endOfFrame && !fixedStep;
            }
        }

        internal void Advance()
        {
            waitingOn = null;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w: until = Time.time + w.seconds; break;
                    case WaitForSecondsRealtime r: until = Time.realtimeSinceStartup + r.seconds; break;
                    case IEnumerator nested:
                        stack.Push(nested);
                        if (nested is CustomYieldInstruction) return;
                        continue;
                }
                waitingOn = y;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unity derives this from CustomYieldInstruction and exposes waitTime; here it is a plain
    /// YieldInstruction that Coroutine times through realtimeSinceStartup.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completedHandlers?.Invoke(this);
        }
    }
}
