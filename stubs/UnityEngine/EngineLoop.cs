// Stands in for Unity: the player loop (life cycle, frame loop with a fixed step, coroutines, Invoke, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float Step60 = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly FrameContext context = new FrameContext();
        internal static int loading;

        public static event Action OnPreUpdate;
        public static event Action OnFixedStep;
        public static event Action OnUpdate;
        public static event Action OnPostFrame;
        public static event Action OnReset;

        public static bool QuitRequested { get; internal set; }
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal sealed class Invocation
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public float at;
            public readonly float repeat;

            public Invocation(MonoBehaviour owner, string method, float at, float repeat)
            {
                this.owner = owner;
                this.method = method;
                this.at = at;
                this.repeat = repeat;
            }
        }

        private sealed class FrameContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue) queue.Enqueue((d, state));
            }

            public void Drain()
            {
                while (true)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        item = queue.Dequeue();
                    }
                    try
                    {
                        item.d(item.state);
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                }
            }

            public void Clear()
            {
                lock (queue) queue.Clear();
            }
        }

        public static void UseFrameContext() => SynchronizationContext.SetSynchronizationContext(context);

        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            UseFrameContext();
            var methods = assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
                .OrderBy(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0);
            foreach (var m in methods) m.Invoke(null, null);
        }

        /// <summary>
        /// Every frame advances exactly 1/60 s and runs FixedUpdate once, even when timeScale is 0.
        /// Unity follows the real clock, runs FixedUpdate zero or more times per frame on its own
        /// step, and skips it at a timeScale of 0.
        /// </summary>
        public static void Step()
        {
            UseFrameContext();
            Time.frameCount++;
            Time.unscaledDeltaTime = Step60;
            Time.deltaTime = Step60 * Time.timeScale;
            // This is rewritten each frame as the step times timeScale, so a value assigned to
            // Time.fixedDeltaTime does not last. In Unity an assigned value stays and is not
            // scaled.
            Time.fixedDeltaTime = Step60 * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Step60;
            // Advances by the simulated step rather than by the wall clock that Unity reads.
            Time.realtimeSinceStartup += Step60;
            Input.NextFrame();
            Safe(OnPreUpdate);
            CallStarts();
            ForEachEnabled("FixedUpdate");
            Safe(OnFixedStep);
            RunCoroutines(false, true);
            CallStarts();
            ForEachEnabled("Update");
            RunInvokes();
            RunCoroutines(false, false);
            context.Drain();
            Safe(OnUpdate);
            ForEachEnabled("LateUpdate");
            RunCoroutines(true, false);
            Safe(OnPostFrame);
            FlushDestroyed();
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void RunSeconds(float seconds) => RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds * 60f)));

        public static void MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            go.prefab = true;
            go.sceneData = null;
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Forget(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            context.Clear();
            Exceptions.Clear();
            loading = 0;
            QuitRequested = false;
            Time.Reset();
            SceneManager.ResetScenes();
            PlayerPrefs.Reload();
            Random.InitState(System.Environment.TickCount); // from the clock, as Unity seeds it at the start
            OnReset?.Invoke();
        }

        private static void Forget(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            // Besides logging them, exceptions are kept in Exceptions, which Unity has no
            // counterpart for.
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action each in a.GetInvocationList())
            {
                try
                {
                    each();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            return methodCache[(type, name)] = m;
        }

        internal static bool CallMessage(Object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns IEnumerator starts a coroutine here, Awake and Update
                // included, whereas Unity runs only some messages, such as Start, as coroutines.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        private static void CallStarts()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                CallMessage(mb, "Start");
            }
        }

        private static void ForEachEnabled(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, message);
            }
        }

        private static void RunCoroutines(bool endOfFrame, bool fixedStep)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.done && co.Ready(endOfFrame, fixedStep)) co.Advance();
            }
        }

        private static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.at || !invokes.Contains(inv)) continue;
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat >= 0f) inv.at += Mathf.Max(inv.repeat, Step60);
                else invokes.Remove(inv);
                if (!CallMessage(inv.owner, inv.method)) Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner == mb) co.Stop();
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (loading > 0 || go.IsPrefab) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.destroyed) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    behaviours.Add(mb);
                    CallMessage(mb, "Awake");
                }
                bool shouldEnable = active && mb.enabled && !mb.destroyed;
                if (shouldEnable && !mb.enableCalled)
                {
                    mb.enableCalled = true;
                    CallMessage(mb, "OnEnable");
                }
                else if (!shouldEnable && mb.enableCalled)
                {
                    mb.enableCalled = false;
                    CallMessage(mb, "OnDisable");
                }
                if (!active) StopCoroutines(mb);
            }
            foreach (var child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        private static void FlushDestroyed()
        {
            foreach (var item in destroyQueue.ToArray())
            {
                if (item.at > Time.time + 1e-5f) continue;
                destroyQueue.Remove(item);
                if (item.obj) DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToArray()) DestroyComponent(c);
                    go.transform.Detach();
                    go.destroyed = true;
                    objects.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    CallMessage(mb, "OnDisable");
                }
                StopCoroutines(mb);
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) CallMessage(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = EngineLoop.Step60;
        public static float unscaledDeltaTime { get; internal set; } = EngineLoop.Step60;
        public static float fixedDeltaTime { get; set; } = EngineLoop.Step60;
        public static float fixedUnscaledDeltaTime => EngineLoop.Step60;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Equals time here, whereas Unity's fixedTime advances in fixed steps.
        /// </summary>
        public static float fixedTime => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
