// Stand-in for FMOD Studio's runtime handles: event instances, their parameters and VCAs, kept in memory.
using System.Collections.Generic;
using UnityEngine;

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
        public Dictionary<string, float> Parameters => s?.parameters;

        public void start()
        {
            if (s == null || s.released) return;
            s.playing = true;
            FMODUnity.RuntimeManager.Record(s.path, s.attachedTo != null ? s.attachedTo.position : Vector3.zero);
        }

        public void stop(STOP_MODE mode) { if (valid) s.playing = false; }

        // Released while playing, the instance lives on until it is stopped.
        public void release() { if (valid) s.released = true; }

        public void getPlaybackState(out PLAYBACK_STATE state) { state = playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED; }

        // Any name is accepted; a parameter starts at 0.
        public void getParameter(string name, out ParameterInstance instance)
        {
            instance = default;
            if (!valid) return;
            s.parameters.TryAdd(name, 0f);
            instance = new ParameterInstance(s, name);
        }
    }

    public struct ParameterInstance
    {
        readonly EventState s;
        readonly string name;
        internal ParameterInstance(EventState state, string name) { s = state; this.name = name; }

        public void setValue(float value) { if (new EventInstance(s).valid) s.parameters[name] = value; }
    }

    public struct VCA
    {
        internal readonly string path;
        internal VCA(string path) { this.path = path; }

        public void setVolume(float volume) { if (path != null) FMODUnity.RuntimeManager.Volumes[path] = volume; }
    }
}
