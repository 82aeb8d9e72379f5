// Stands in for FMOD for Unity: event references, the runtime manager, emitters and the listener; it prints what plays.
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public EventReference(string path)
        {
            Path = path;
        }

        public bool IsNull => string.IsNullOrEmpty(Path);

        public static EventReference Find(string path) => new EventReference(path);

        public override string ToString() => Path;
    }

    public static class RuntimeManager
    {
        /// <summary>
        /// Played, Playing, Parameters and IsPlaying are not part of FMOD for Unity; they expose
        /// each started event path and its parameters.
        /// </summary>
        public static readonly List<string> Played = new List<string>();
        static readonly Dictionary<string, Fader> faders = new Dictionary<string, Fader>();
        static readonly List<EventState> live = new List<EventState>();
        static readonly Dictionary<string, EventState> last = new Dictionary<string, EventState>();

        static RuntimeManager()
        {
            EngineLoop.OnReset += () =>
            {
                Played.Clear();
                faders.Clear();
                live.Clear();
                last.Clear();
            };
        }

        public static IEnumerable<string> Playing => live.Where(s => s.playing && !s.released).Select(s => s.path);

        // The parameters that the event had when it last started.
        public static IReadOnlyDictionary<string, float> Parameters(string path) => last[path].parameters;

        public static bool IsPlaying(string path) => Playing.Contains(path);

        internal static void Log(string what, string path) => UnityEngine.Debug.Log($"[FMOD] {what} {path}");

        internal static void Started(EventState s)
        {
            Log("play", s.path + string.Concat(s.parameters.Select(p => $" {p.Key}={p.Value}")));
            Played.Add(s.path);
            last[s.path] = s;
            live.RemoveAll(e => !e.playing || e.released);
            live.Add(s);
        }

        public static EventInstance CreateInstance(EventReference eventReference)
        {
            // A reference with no path logs a warning and returns an invalid instance here, while
            // FMOD for Unity throws EventNotFoundException.
            if (eventReference.IsNull)
            {
                UnityEngine.Debug.LogWarning("[FMOD] event not found: (no path)");
                return default;
            }
            return new EventInstance(eventReference.Path);
        }

        public static EventInstance CreateInstance(string path) => CreateInstance(new EventReference(path));

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default)
        {
            EventInstance instance = CreateInstance(eventReference);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static void PlayOneShot(EventReference eventReference, string parameterName, float parameterValue, Vector3 position = default)
        {
            EventInstance instance = CreateInstance(eventReference);
            instance.setParameterByName(parameterName, parameterValue);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static void PlayOneShot(string path, Vector3 position = default) => PlayOneShot(new EventReference(path), position);

        public static void PlayOneShotAttached(EventReference eventReference, GameObject gameObject)
        {
            EventInstance instance = CreateInstance(eventReference);
            AttachInstanceToGameObject(instance, gameObject);
            instance.start();
            instance.release();
        }

        public static void AttachInstanceToGameObject(EventInstance instance, GameObject gameObject, Rigidbody rigidBody = null)
        {
            // The 3D attributes are set once and rigidBody is ignored, while FMOD for Unity keeps
            // updating an attached instance as the object moves.
            instance.set3DAttributes(gameObject.To3DAttributes());
        }

        public static VCA GetVCA(string path) => new VCA { fader = GetFader(path) };

        static Fader GetFader(string key)
        {
            if (!faders.TryGetValue(key, out Fader f))
                faders[key] = f = new Fader();
            return f;
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 v) => new VECTOR { x = v.x, y = v.y, z = v.z };

        public static ATTRIBUTES_3D To3DAttributes(this Vector3 position) => new ATTRIBUTES_3D
        {
            position = position.ToFMODVector(),
            forward = Vector3.forward.ToFMODVector(),
            up = Vector3.up.ToFMODVector()
        };

        public static ATTRIBUTES_3D To3DAttributes(this GameObject gameObject) => new ATTRIBUTES_3D
        {
            position = gameObject.transform.position.ToFMODVector(),
            forward = gameObject.transform.forward.ToFMODVector(),
            up = gameObject.transform.up.ToFMODVector()
        };
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        protected EventInstance instance;

        public EventInstance EventInstance => instance;

        public bool IsActive { get; private set; }

        public void Play()
        {
            if (EventReference.IsNull)
                return;
            if (!instance.isValid())
                instance = RuntimeManager.CreateInstance(EventReference);
            RuntimeManager.AttachInstanceToGameObject(instance, gameObject);
            instance.start();
            IsActive = true;
        }

        public void Stop()
        {
            IsActive = false;
            if (!instance.isValid())
                return;
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
            instance = default;
        }

        public bool IsPlaying()
        {
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            instance.setParameterByName(name, value, ignoreseekspeed);
        }

        protected virtual void OnDestroy()
        {
            Stop();
        }
    }

    /// <summary>
    /// Empty here, while FMOD for Unity's listener passes its position to FMOD every frame.
    /// </summary>
    public class StudioListener : MonoBehaviour
    {
    }
}
