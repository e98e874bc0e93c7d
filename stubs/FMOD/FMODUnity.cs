// Stand-in for FMOD's engine integration: plays and records events, keeps instances and VCA volumes.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        // Every one-shot and every instance start, in order; an empty path plays nothing.
        public static readonly List<(string path, Vector3 position)> Played = new List<(string path, Vector3 position)>();
        public static readonly List<EventInstance> Instances = new List<EventInstance>();
        public static readonly Dictionary<string, float> Volumes = new Dictionary<string, float>();

        static RuntimeManager() { Engine.Resetting += Reset; }

        static void Reset()
        {
            Played.Clear();
            Instances.Clear();
            Volumes.Clear();
        }

        /// <summary>
        /// Only records the call; FMOD creates and starts an event instance that is heard.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = default) => Record(path, position);

        internal static void Record(string path, Vector3 position)
        {
            if (!string.IsNullOrEmpty(path)) Played.Add((path, position));
        }

        public static EventInstance CreateInstance(string path)
        {
            var instance = new EventInstance(new EventState { path = path });
            Instances.Add(instance);
            return instance;
        }

        /// <summary>
        /// Ignores the Rigidbody and stores only the transform, read once at start; FMOD keeps
        /// tracking position, and Rigidbody velocity, during playback.
        /// </summary>
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
            if (instance.valid) instance.s.attachedTo = transform;
        }

        public static VCA GetVCA(string path)
        {
            if (path == null) return default;
            Volumes.TryAdd(path, 1f);
            return new VCA(path);
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        // The event the scene sets on the emitter; playing it records an instance started there.
        public string Event;
        public EventInstance Instance { get; private set; }

        public void Play()
        {
            if (!Instance.valid)
            {
                Instance = RuntimeManager.CreateInstance(Event);
                RuntimeManager.AttachInstanceToGameObject(Instance, transform, null);
            }
            Instance.start();
        }
    }
}
