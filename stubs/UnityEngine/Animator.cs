// Stands in for Unity: the Animator, keeping its parameters, current state, transitions and layer weights, advanced each frame; its clips' events.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public class RuntimeAnimatorController : Object
    {
        // Its clips' events: after the trigger, the function is sent to the animator's object at that time.
        public readonly List<(string trigger, float time, string function)> events = new List<(string, float, string)>();
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash, fullPathHash;
        public float normalizedTime, length, speed;
        public bool loop;
        public int nameHash => fullPathHash;
        public bool IsName(string name) => Animator.StringToHash(name) is var h && (h == shortNameHash || h == fullPathHash);
    }

    public class Animator : Behaviour
    {
        const float Length = 1, DefaultTransition = 0.25f;
        static readonly List<Animator> all = new List<Animator>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        readonly Dictionary<int, (AnimatorControllerParameterType type, float v)> parameterValues = new Dictionary<int, (AnimatorControllerParameterType, float)>();
        readonly Dictionary<int, float> layers = new Dictionary<int, float>();
        (int shortHash, int full) state, next;
        float time, fade, clock;
        readonly List<(float at, string function)> pending = new List<(float, string)>();
        public float speed = 1;
        public bool applyRootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;

        static Animator() => EngineLoop.OnUpdate += Tick;
        public Animator()
        {
            all.Add(this);
            state = next = StateHashes("Entry");
        }

        public static int StringToHash(string name)
        {
            int h = (int)ImageConversion.Crc(Encoding.UTF8.GetBytes(name));
            lock (names) names[h] = name;
            return h;
        }

        static (int, int) StateHashes(string stateName)
        {
            int dot = stateName.LastIndexOf('.');
            return (StringToHash(stateName.Substring(dot + 1)), StringToHash(dot < 0 ? "Base Layer." + stateName : stateName));
        }

        static void Tick()
        {
            all.RemoveAll(a => !a);
            foreach (var a in all.ToArray())
                if (a.isActiveAndEnabled) a.Advance(Time.deltaTime * a.speed);
        }

        void Advance(float dt)
        {
            foreach (var k in parameterValues.Where(p => p.Value.type == AnimatorControllerParameterType.Trigger && p.Value.v != 0).Select(p => p.Key).ToList())
            {
                parameterValues[k] = (AnimatorControllerParameterType.Trigger, 0);
                StartTransition(state, DefaultTransition);
            }
            time += dt / Length;
            clock += dt;
            foreach (var e in pending.Where(e => e.at <= clock).ToList())
            {
                pending.Remove(e);
                gameObject.SendMessage(e.function, null, SendMessageOptions.DontRequireReceiver);
            }
            if (fade > 0 && (fade -= dt) <= 0)
            {
                state = next;
                time = 0;
            }
        }

        void StartTransition((int, int) to, float seconds)
        {
            next = to;
            fade = seconds;
            if (seconds <= 0)
            {
                state = to;
                time = 0;
            }
        }

        void Set(int id, AnimatorControllerParameterType type, float v)
        {
            bool changed = !parameterValues.TryGetValue(id, out var old) || old.v != v;
            parameterValues[id] = (type, v);
            if (changed && type is AnimatorControllerParameterType.Bool or AnimatorControllerParameterType.Int) StartTransition(state, DefaultTransition);
        }
        float Get(int id) => parameterValues.TryGetValue(id, out var p) ? p.v : 0;

        public AnimatorControllerParameter[] parameters => parameterValues.Select(p => new AnimatorControllerParameter
        {
            name = names.GetValueOrDefault(p.Key, p.Key.ToString()),
            type = p.Value.type,
            defaultFloat = p.Value.type == AnimatorControllerParameterType.Float ? p.Value.v : 0,
            defaultInt = p.Value.type == AnimatorControllerParameterType.Int ? (int)p.Value.v : 0,
            defaultBool = p.Value.type == AnimatorControllerParameterType.Bool && p.Value.v != 0,
        }).ToArray();
        public int parameterCount => parameterValues.Count;
        public AnimatorControllerParameter GetParameter(int index) => parameters[index];

        public void SetBool(string n, bool v) => SetBool(StringToHash(n), v);
        public void SetBool(int id, bool v) => Set(id, AnimatorControllerParameterType.Bool, v ? 1 : 0);
        public bool GetBool(string n) => GetBool(StringToHash(n));
        public bool GetBool(int id) => Get(id) != 0;
        public void SetFloat(string n, float v) => SetFloat(StringToHash(n), v);
        public void SetFloat(int id, float v) => Set(id, AnimatorControllerParameterType.Float, v);
        public void SetFloat(string n, float v, float dampTime, float deltaTime) => SetFloat(n, v);
        public float GetFloat(string n) => GetFloat(StringToHash(n));
        public float GetFloat(int id) => Get(id);
        public void SetInteger(string n, int v) => SetInteger(StringToHash(n), v);
        public void SetInteger(int id, int v) => Set(id, AnimatorControllerParameterType.Int, v);
        public int GetInteger(string n) => GetInteger(StringToHash(n));
        public int GetInteger(int id) => (int)Get(id);
        public void SetTrigger(string n) => SetTrigger(StringToHash(n));
        public void SetTrigger(int id)
        {
            Set(id, AnimatorControllerParameterType.Trigger, 1);
            if (runtimeAnimatorController) pending.AddRange(runtimeAnimatorController.events.Where(e => StringToHash(e.trigger) == id).Select(e => (clock + e.time, e.function)));
        }
        public void ResetTrigger(string n) => ResetTrigger(StringToHash(n));
        public void ResetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, 0);

        public int layerCount => layers.Count == 0 ? 1 : Mathf.Max(1, layers.Keys.Max() + 1);
        public void SetLayerWeight(int layer, float w) => layers[layer] = w;
        public float GetLayerWeight(int layer) => layers.TryGetValue(layer, out var w) ? w : layer == 0 ? 1 : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StateHashes(stateName), normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play((stateNameHash, stateNameHash), normalizedTime);
        void Play((int, int) s, float t)
        {
            StartTransition(s, 0);
            if (!float.IsNegativeInfinity(t)) time = t;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => StartTransition(StateHashes(stateName), normalizedTransitionDuration * Length);
        public void CrossFade(int stateHash, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => StartTransition((stateHash, stateHash), normalizedTransitionDuration * Length);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0) => StartTransition(StateHashes(stateName), fixedTransitionDuration);
        public void CrossFadeInFixedTime(int stateHash, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0) => StartTransition((stateHash, stateHash), fixedTransitionDuration);

        public bool IsInTransition(int layer) => fade > 0;
        AnimatorStateInfo Info((int shortHash, int full) s, float t) => new AnimatorStateInfo { shortNameHash = s.shortHash, fullPathHash = s.full, normalizedTime = t, length = Length, speed = 1, loop = true };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => Info(state, time);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => fade > 0 ? Info(next, 0) : default;
        public void Rebind()
        {
            parameterValues.Clear();
            state = next = StateHashes("Entry");
            time = fade = 0;
        }
    }
}
