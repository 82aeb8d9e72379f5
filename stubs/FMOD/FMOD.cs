// Stands in for FMOD (core and Studio API): event instances and VCAs that keep their state; no sound.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_EVENT_NOTFOUND }

    public struct VECTOR
    {
        public float x, y, z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position, velocity, forward, up;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    internal class EventState
    {
        public string path;
        public bool playing, paused, released;
        public ATTRIBUTES_3D attributes;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    public struct EventInstance
    {
        internal EventState eventState;

        internal EventInstance(string path)
        {
            eventState = new EventState { path = path };
        }

        public bool isValid() => eventState != null && !eventState.released;

        public RESULT start()
        {
            if (!isValid())
                return RESULT.ERR_INVALID_HANDLE;
            if (eventState.playing)
                FMODUnity.RuntimeManager.Log("stop", eventState.path);
            eventState.playing = true;
            FMODUnity.RuntimeManager.Started(eventState);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
                return RESULT.ERR_INVALID_HANDLE;
            if (eventState.playing)
            {
                eventState.playing = false;
                FMODUnity.RuntimeManager.Log("stop", eventState.path);
            }
            return RESULT.OK;
        }

        /// <summary>
        /// The handle becomes invalid at once, so a playing event drops out of
        /// RuntimeManager.Playing, while FMOD keeps a released instance playing until it stops and
        /// only then frees it.
        /// </summary>
        public RESULT release()
        {
            if (!isValid())
                return RESULT.ERR_INVALID_HANDLE;
            eventState.released = true;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (!isValid())
                return RESULT.ERR_INVALID_HANDLE;
            eventState.paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            paused = isValid() && eventState.paused;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!isValid())
                return RESULT.ERR_INVALID_HANDLE;
            eventState.parameters[name] = value;
            return RESULT.OK;
        }

        /// <summary>
        /// A parameter never set here gives 0 and ERR_INVALID_HANDLE, while FMOD reads parameters
        /// from the event description and returns a defined one's default value.
        /// </summary>
        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            return isValid() && eventState.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>
        /// Only PLAYING or STOPPED are reported, while FMOD also reports STARTING, STOPPING and
        /// SUSTAINING, for example during an ALLOWFADEOUT stop.
        /// </summary>
        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() && eventState.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid())
                return RESULT.ERR_INVALID_HANDLE;
            eventState.attributes = attributes;
            return RESULT.OK;
        }
    }

    internal class Fader
    {
        public float volume = 1f;
    }

    public struct VCA
    {
        internal Fader fader;

        public bool isValid() => fader != null;

        public RESULT setVolume(float volume)
        {
            if (fader == null)
                return RESULT.ERR_INVALID_HANDLE;
            fader.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = fader?.volume ?? 0f;
            return fader == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }
}
