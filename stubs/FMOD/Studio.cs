// Stand-in for FMOD Studio's runtime handles: event instances, their parameters and VCAs, kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, STOPPED }

    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    internal class EventState
    {
        public string path;
        public bool playing, released;
        public Transform attachedTo;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    // A handle: copies share one state; a default handle, or one released and stopped, is invalid.
    public struct EventInstance
    {
        internal readonly EventState s;
        internal EventInstance(EventState state) { s = state; }
        internal bool valid => s != null && !(s.released && !s.playing);

        public string path => s?.path;
        public bool playing => s != null && s.playing;
        public bool released => s != null && s.released;
        public Transform attachedTo => s?.attachedTo;
        public Dictionary<string, float> Parameters => s?.parameters;

        public RESULT start()
        {
            if (s == null || s.released) return RESULT.ERR_INVALID_HANDLE;
            s.playing = true;
            FMODUnity.RuntimeManager.Record(s.path, s.attachedTo != null ? s.attachedTo.position : Vector3.zero);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!valid) return RESULT.ERR_INVALID_HANDLE;
            s.playing = false;
            return RESULT.OK;
        }

        // Released while playing, the instance lives on until it is stopped.
        public RESULT release()
        {
            if (!valid) return RESULT.ERR_INVALID_HANDLE;
            s.released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        // Any name is accepted; a parameter starts at 0.
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = default;
            if (!valid) return RESULT.ERR_INVALID_HANDLE;
            s.parameters.TryAdd(name, 0f);
            instance = new ParameterInstance(s, name);
            return RESULT.OK;
        }
    }

    public struct ParameterInstance
    {
        readonly EventState s;
        readonly string name;
        internal ParameterInstance(EventState state, string name) { s = state; this.name = name; }

        public RESULT setValue(float value)
        {
            if (!new EventInstance(s).valid) return RESULT.ERR_INVALID_HANDLE;
            s.parameters[name] = value;
            return RESULT.OK;
        }
    }

    public struct VCA
    {
        internal readonly string path;
        internal VCA(string path) { this.path = path; }

        public RESULT setVolume(float volume)
        {
            if (path == null) return RESULT.ERR_INVALID_HANDLE;
            FMODUnity.RuntimeManager.Volumes[path] = volume;
            return RESULT.OK;
        }
    }
}
