// Stand-in for FMOD for Unity (FMOD, FMOD.Studio, FMODUnity): a plain audio stand-in. Event instances keep their state
// (playing, paused, parameters, 3D attributes); starting one prints `FMOD start <path or guid>`. A playing event stops
// after its length in unscaled time: 1 s unless the host gave the event a length with RuntimeManager.SetEventLength.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK = 0, ERR_INVALID_HANDLE = 30 }

    [System.Serializable]
    public struct GUID
    {
        [SerializeField] System.Guid guid;
        public GUID(System.Guid guid) { this.guid = guid; }
        public bool IsNull => guid == System.Guid.Empty;
        public override string ToString() => "{" + guid + "}";
    }

    public struct VECTOR { public float x, y, z; }
    public struct ATTRIBUTES_3D { public VECTOR position, velocity, forward, up; }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    internal sealed class Playback
    {
        public string name;
        public bool valid = true, released, paused;
        public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        public float elapsed;
        public ATTRIBUTES_3D attributes;
        public Transform attachedTo;
        public Rigidbody body;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void Stop()
        {
            state = PLAYBACK_STATE.STOPPED;
            FMODUnity.RuntimeManager.playing.Remove(this);
            if (released) valid = false;
        }
    }

    public struct EventInstance
    {
        internal Playback p;
        internal EventInstance(Playback p) { this.p = p; }
        bool Valid => p != null && p.valid;

        public RESULT start()
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            p.state = PLAYBACK_STATE.PLAYING;
            p.elapsed = 0;
            if (!FMODUnity.RuntimeManager.playing.Contains(p)) FMODUnity.RuntimeManager.playing.Add(p);
            global::System.Console.Out.WriteLine("FMOD start " + p.name);
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored and the event stops at once; in FMOD, ALLOWFADEOUT lets the event go
        /// through STOPPING and fade out before it is stopped.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            p.Stop();
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            p.released = true;
            if (p.state == PLAYBACK_STATE.STOPPED) p.valid = false;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = Valid ? p.state : PLAYBACK_STATE.STOPPED;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setPaused(bool paused)
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            p.paused = paused;
            return RESULT.OK;
        }

        /// <summary>
        /// Any name is stored here; FMOD returns an error for a name that the event does not
        /// define.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            p.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            p.attributes = attributes;
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        /// <summary>
        /// Every playing event is stopped, whatever bus the handle came from; in FMOD a bus stops
        /// only the events routed through it.
        /// </summary>
        public RESULT stopAllEvents(STOP_MODE stopmode)
        {
            foreach (var p in FMODUnity.RuntimeManager.playing.ToArray()) p.Stop();
            return RESULT.OK;
        }
    }

    public struct System
    {
        internal static readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value) => parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
    }
}

namespace FMODUnity
{
    using FMOD;
    using FMOD.Studio;

    [global::System.Serializable]
    public struct EventReference
    {
        public GUID Guid;
        public string Path;
        public bool IsNull => Guid.IsNull && string.IsNullOrEmpty(Path);
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute
    {
        public string MigrateTo;
    }

    public static class RuntimeManager
    {
        internal static readonly List<Playback> playing = new List<Playback>();
        static readonly Dictionary<string, float> lengths = new Dictionary<string, float>();

        static RuntimeManager()
        {
            PlayerLoop.AfterUpdate += Update;
            PlayerLoop.OnReset += () => { playing.Clear(); FMOD.Studio.System.parameters.Clear(); };
        }

        /// <summary>Host side: how long the event of this path (or GUID string, as printed) plays before it stops.</summary>
        public static void SetEventLength(string pathOrGuid, float seconds) => lengths[pathOrGuid] = seconds;

        public static FMOD.Studio.System StudioSystem => default;

        public static EventInstance CreateInstance(EventReference eventReference) =>
            Create(string.IsNullOrEmpty(eventReference.Path) ? eventReference.Guid.ToString() : eventReference.Path);

        public static EventInstance CreateInstance(GUID guid) => Create(guid.ToString());

        static EventInstance Create(string name) => new EventInstance(new Playback { name = name });

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
            if (instance.p != null) { instance.p.attachedTo = transform; instance.p.body = rigidBody; }
        }

        /// <summary>
        /// The path is ignored and every path gives the same bus, so stopAllEvents on it reaches
        /// all events.
        /// </summary>
        public static Bus GetBus(string path) => default;

        static void Update()
        {
            foreach (var p in playing.ToArray())
            {
                if (p.attachedTo != null) p.attributes = RuntimeUtils.To3DAttributes(p.attachedTo.gameObject, p.body);
                if (p.paused) continue;
                p.elapsed += Time.unscaledDeltaTime;
                if (p.elapsed >= (lengths.TryGetValue(p.name, out var length) ? length : 1f)) p.Stop();
            }
        }
    }

    public static class RuntimeUtils
    {
        static VECTOR ToFMODVector(Vector3 v) => new VECTOR { x = v.x, y = v.y, z = v.z };

        public static ATTRIBUTES_3D To3DAttributes(GameObject go, Rigidbody rigidbody = null) => new ATTRIBUTES_3D
        {
            position = ToFMODVector(go.transform.position),
            forward = ToFMODVector(go.transform.forward),
            up = ToFMODVector(go.transform.up),
            velocity = ToFMODVector(rigidbody != null ? rigidbody.velocity : Vector3.zero),
        };
    }
}
