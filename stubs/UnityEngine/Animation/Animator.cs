// Stand-in for UnityEngine.Animator, AnimatorStateInfo, RuntimeAnimatorController, Animation and AnimationClip: parameters kept,
// current state set by Play/CrossFade, normalizedTime computed from Time at read; no state machine runs and nothing moves.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// The length is always 1 second and never read from clip data, and m_Loop is never set, so
        /// only wrapMode makes a clip loop.
        /// </summary>
        float m_Length = 1f;
        bool m_Loop;
        public AnimationClip() { }
        public float length => m_Length;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping => m_Loop || wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// The list starts empty and this class has no way to add to it, unlike a Unity controller,
        /// which lists the clips of its states.
        /// </summary>
        AnimationClip[] m_AnimationClips = new AnimationClip[0];
        public AnimationClip[] animationClips => (AnimationClip[])m_AnimationClips.Clone();
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Path; internal float m_NormalizedTime, m_Length, m_Speed; internal bool m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_Path; }
        public int fullPathHash => m_Path;
        public int shortNameHash => m_Name;
        public int nameHash => m_Path;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        /// <summary>
        /// The speed multiplier is fixed at 1, the tag hash at 0, and IsTag is always false,
        /// whatever tags Unity's states would carry.
        /// </summary>
        public float speedMultiplier => 1f;
        public bool loop => m_Loop;
        public int tagHash => 0;
        public bool IsTag(string tag) => false;
    }

    public sealed class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;
        [NonSerialized] Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        [NonSerialized] Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        [NonSerialized] Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        [NonSerialized] string m_StateName;
        [NonSerialized] int m_StateHash;
        [NonSerialized] bool m_HasState;
        [NonSerialized] float m_StateStart = Time.time, m_StartOffset;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set { m_Controller = value; m_HasState = false; m_StateStart = Time.time; } }
        public float speed { get => m_Speed; set { m_StartOffset = StateTime(); m_StateStart = Time.time; m_Speed = value; } }
        public bool applyRootMotion { get; set; }
        public int layerCount => 1;
        public bool isInitialized => true;
        public bool hasBoundPlayables => m_Controller != null;

        // CRC-32 of the name, as Unity's hashes are.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out var v) && v;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger is kept as a bool that stays set until ResetTrigger, since no transition
        /// consumes it as Unity's state machine would.
        /// </summary>
        public void SetTrigger(int id) => m_Bools[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Bools[id] = false;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        /// <summary>
        /// The damping arguments are ignored: the value is set at once instead of easing toward it
        /// as in Unity.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => m_Ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out var v) ? v : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(stateName, StringToHash(stateName), normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(null, stateNameHash, normalizedTime);
        /// <summary>
        /// The layer and transition duration are ignored: the state switches at once, and
        /// IsInTransition is always false.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHashName, layer, normalizedTimeOffset);
        /// <summary>
        /// The time offset is ignored and the state always restarts from 0, even when it is already
        /// playing.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateName, layer, 0f);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Play(stateHashName, layer, 0f);
        public bool IsInTransition(int layerIndex) => false;
        public void Rebind() { m_HasState = false; m_StateStart = Time.time; m_StartOffset = 0f; }
        public void Update(float deltaTime) { m_StartOffset += deltaTime * m_Speed; }

        void SetState(string name, int hash, float normalizedTime)
        {
            bool same = m_HasState ? hash == m_StateHash : hash == CurrentHash();
            if (float.IsNegativeInfinity(normalizedTime) && same) return;
            m_HasState = true; m_StateName = name; m_StateHash = hash;
            m_StateStart = Time.time;
            m_StartOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Clip(hash, name).length;
        }
        // With no Play call yet, the current state is the controller's first clip (or an unnamed state).
        int CurrentHash() => m_HasState ? m_StateHash : StringToHash(FirstClip()?.name ?? "");
        AnimationClip FirstClip() { var clips = m_Controller?.animationClips; return clips != null && clips.Length > 0 ? clips[0] : null; }
        (float length, bool loop) Clip(int hash, string name)
        {
            if (m_Controller != null)
                foreach (var c in m_Controller.animationClips)
                    if (c != null && (c.name == name || StringToHash(c.name) == hash)) return (Mathf.Max(0.0001f, c.length), c.isLooping);
            return (1f, false);
        }
        float StateTime() => m_StartOffset + Mathf.Max(0f, Time.time - m_StateStart) * m_Speed;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash = CurrentHash();
            var (length, loop) = Clip(hash, m_HasState ? m_StateName : FirstClip()?.name);
            return new AnimatorStateInfo { m_Name = hash, m_Path = m_HasState && m_StateName == null ? hash : StringToHash("Base Layer." + (m_HasState ? m_StateName : FirstClip()?.name ?? "")), m_NormalizedTime = StateTime() / length, m_Length = length, m_Speed = m_Speed, m_Loop = loop };
        }
        /// <summary>
        /// Always an empty default, as no transition ever runs here.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public sealed class Animation : Behaviour
    {
        AnimationClip m_Clip;
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_ClipNames = new List<string>();
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        [NonSerialized] AnimationClip m_Playing;
        [NonSerialized] float m_PlayStart;

        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        public int GetClipCount() => m_Clips.Count;
        public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); m_Clips.Add(clip); m_ClipNames.Add(newName); }
        public void RemoveClip(string clipName) { int i = m_ClipNames.IndexOf(clipName); if (i >= 0) { m_Clips.RemoveAt(i); m_ClipNames.RemoveAt(i); } }
        public AnimationClip GetClip(string name) { int i = m_ClipNames.IndexOf(name); return i >= 0 ? m_Clips[i] : m_Clip != null && m_Clip.name == name ? m_Clip : null; }

        bool Running(AnimationClip c) => c != null && (c.isLooping || wrapMode == WrapMode.Loop || Time.time - m_PlayStart < c.length);
        public bool isPlaying => enabled && Running(m_Playing);
        public bool IsPlaying(string name) => isPlaying && GetClip(name) == m_Playing;
        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => Start(m_Clip);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode) => Start(GetClip(animation));
        public bool CrossFade(string animation) => Play(animation);
        public bool CrossFade(string animation, float fadeLength) => Play(animation);
        bool Start(AnimationClip c) { if (c == null) return false; m_Playing = c; m_PlayStart = Time.time; return true; }
        public void Stop() => m_Playing = null;
        public void Stop(string name) { if (GetClip(name) == m_Playing) m_Playing = null; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
