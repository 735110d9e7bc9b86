// Stand-in for UnityEngine.ParticleSystem: play state from Play/Stop/Pause (computed from Time at read), main and emission module
// values kept in the system, MinMaxCurve/MinMaxGradient, Emit; nothing is drawn. With collision messages on, an emitting system
// follows one particle's flight each frame and sends OnParticleCollision for the first collider it meets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode; float m_CurveMultiplier, m_ConstantMin, m_ConstantMax; AnimationCurve m_CurveMin, m_CurveMax;
            public MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { m_Mode = ParticleSystemCurveMode.TwoCurves; m_CurveMultiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }
            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float curveMultiplier { get => m_CurveMultiplier; set => m_CurveMultiplier = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public AnimationCurve curve { get => m_CurveMax; set => m_CurveMax = value; }
            public AnimationCurve curveMin { get => m_CurveMin; set => m_CurveMin = value; }
            public AnimationCurve curveMax { get => m_CurveMax; set => m_CurveMax = value; }
            public float Evaluate(float time) => Evaluate(time, 1f);
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return (m_CurveMax?.Evaluate(time) ?? 0f) * m_CurveMultiplier;
                    default: return Mathf.Lerp(m_CurveMin?.Evaluate(time) ?? 0f, m_CurveMax?.Evaluate(time) ?? 0f, lerpFactor) * m_CurveMultiplier;
                }
            }
            // The xxxMultiplier accessors of the modules: the constant itself in Constant mode, else the curve multiplier.
            internal float multiplier
            {
                get => m_Mode == ParticleSystemCurveMode.Constant ? m_ConstantMax : m_Mode == ParticleSystemCurveMode.TwoConstants ? m_ConstantMax : m_CurveMultiplier;
                set
                {
                    if (m_Mode == ParticleSystemCurveMode.Constant) m_ConstantMax = m_ConstantMin = value;
                    else if (m_Mode == ParticleSystemCurveMode.TwoConstants) { m_ConstantMin = m_ConstantMax != 0 ? m_ConstantMin * value / m_ConstantMax : value; m_ConstantMax = value; }
                    else m_CurveMultiplier = value;
                }
            }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            ParticleSystemGradientMode m_Mode; Color m_ColorMin, m_ColorMax; Gradient m_GradientMin, m_GradientMax;
            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { m_Mode = ParticleSystemGradientMode.TwoGradients; m_GradientMin = min; m_GradientMax = max; }
            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            public Gradient gradient { get => m_GradientMax; set => m_GradientMax = value; }
            public Gradient gradientMin { get => m_GradientMin; set => m_GradientMin = value; }
            public Gradient gradientMax { get => m_GradientMax; set => m_GradientMax = value; }
            public Color Evaluate(float time) => Evaluate(time, 1f);
            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Color: return m_ColorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.TwoGradients: return Color.Lerp(m_GradientMin?.Evaluate(time) ?? Color.white, m_GradientMax?.Evaluate(time) ?? Color.white, lerpFactor);
                    default: return m_GradientMax?.Evaluate(time) ?? Color.white;
                }
            }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct EmitParams
        {
            internal bool hasPosition, hasVelocity, hasSize, hasLifetime, hasColor;
            Vector3 m_Position, m_Velocity; float m_Size, m_Lifetime; Color32 m_Color;
            public Vector3 position { get => m_Position; set { m_Position = value; hasPosition = true; } }
            public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; hasVelocity = true; } }
            public float startSize { get => m_Size; set { m_Size = value; hasSize = true; } }
            public float startLifetime { get => m_Lifetime; set { m_Lifetime = value; hasLifetime = true; } }
            public Color32 startColor { get => m_Color; set { m_Color = value; hasColor = true; } }
            public bool applyShapeToPosition { get; set; }
            public void ResetPosition() => hasPosition = false;
            public void ResetVelocity() => hasVelocity = false;
            public void ResetStartSize() => hasSize = false;
            public void ResetStartLifetime() => hasLifetime = false;
            public void ResetStartColor() => hasColor = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = Mathf.Max(0.05f, value); }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
            public MinMaxCurve startDelay { get => ps.m_StartDelay; set => ps.m_StartDelay = value; }
            public float startDelayMultiplier { get => ps.m_StartDelay.multiplier; set => ps.m_StartDelay.multiplier = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public float startLifetimeMultiplier { get => ps.m_StartLifetime.multiplier; set => ps.m_StartLifetime.multiplier = value; }
            public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
            public float startSpeedMultiplier { get => ps.m_StartSpeed.multiplier; set => ps.m_StartSpeed.multiplier = value; }
            public bool startSize3D { get => ps.m_StartSize3D; set => ps.m_StartSize3D = value; }
            public MinMaxCurve startSize { get => ps.m_StartSizeX; set => ps.m_StartSizeX = value; }
            public float startSizeMultiplier { get => ps.m_StartSizeX.multiplier; set => ps.m_StartSizeX.multiplier = value; }
            public MinMaxCurve startSizeX { get => ps.m_StartSizeX; set => ps.m_StartSizeX = value; }
            public float startSizeXMultiplier { get => ps.m_StartSizeX.multiplier; set => ps.m_StartSizeX.multiplier = value; }
            public MinMaxCurve startSizeY { get => ps.m_StartSizeY; set => ps.m_StartSizeY = value; }
            public float startSizeYMultiplier { get => ps.m_StartSizeY.multiplier; set => ps.m_StartSizeY.multiplier = value; }
            public MinMaxCurve startSizeZ { get => ps.m_StartSizeZ; set => ps.m_StartSizeZ = value; }
            public float startSizeZMultiplier { get => ps.m_StartSizeZ.multiplier; set => ps.m_StartSizeZ.multiplier = value; }
            public MinMaxCurve startRotation { get => ps.m_StartRotation; set => ps.m_StartRotation = value; }
            public float startRotationMultiplier { get => ps.m_StartRotation.multiplier; set => ps.m_StartRotation.multiplier = value; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public MinMaxCurve gravityModifier { get => ps.m_GravityModifier; set => ps.m_GravityModifier = value; }
            public float gravityModifierMultiplier { get => ps.m_GravityModifier.multiplier; set => ps.m_GravityModifier.multiplier = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.m_SimulationSpace; set => ps.m_SimulationSpace = value; }
            public float simulationSpeed { get => ps.m_SimulationSpeed; set => ps.m_SimulationSpeed = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = Math.Max(0, value); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => ps.m_RateOverTime.multiplier; set => ps.m_RateOverTime.multiplier = value; }
            public MinMaxCurve rateOverDistance { get => ps.m_RateOverDistance; set => ps.m_RateOverDistance = value; }
            public float rateOverDistanceMultiplier { get => ps.m_RateOverDistance.multiplier; set => ps.m_RateOverDistance.multiplier = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_CollisionEnabled; set { ps.m_CollisionEnabled = value; HookCollisions(); } }
            public bool sendCollisionMessages { get => ps.m_SendCollisionMessages; set => ps.m_SendCollisionMessages = value; }
            public LayerMask collidesWith { get => ps.m_CollidesWith; set => ps.m_CollidesWith = value; }
        }

        // Settings (copied by Instantiate, like Unity's serialized module values).
        float m_Duration = 5f, m_SimulationSpeed = 1f;
        bool m_Loop = true, m_PlayOnAwake = true, m_StartSize3D, m_EmissionEnabled = true;
        int m_MaxParticles = 1000;
        MinMaxCurve m_StartDelay = 0f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSizeX = 1f, m_StartSizeY = 1f, m_StartSizeZ = 1f, m_StartRotation = 0f, m_GravityModifier = 0f;
        MinMaxCurve m_RateOverTime = 10f, m_RateOverDistance = 0f;
        MinMaxGradient m_StartColor = Color.white;
        bool m_CollisionEnabled, m_SendCollisionMessages;
        LayerMask m_CollidesWith = -1;
        ParticleSystemSimulationSpace m_SimulationSpace;
        // Runtime state (not copied): started by Play, or by playOnAwake from the moment the component was made.
        [NonSerialized] float m_Created = Time.time;
        [NonSerialized] bool m_Explicit, m_Playing, m_Paused, m_Stopped;
        [NonSerialized] float m_Start, m_PausedElapsed, m_StopTime;
        [NonSerialized] List<float> m_Deaths = new List<float>();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public CollisionModule collision => new CollisionModule(this);

        static bool collisionsHooked;
        static void HookCollisions()
        {
            if (collisionsHooked) return;
            collisionsHooked = true;
            PlayerLoop.AfterUpdate += () =>
            {
                foreach (var ps in FindObjectsOfType<ParticleSystem>()) if (ps.m_CollisionEnabled && ps.m_SendCollisionMessages && ps.isEmitting) ps.Collide();
            };
        }

        // A particle leaves along the system's forward at the start speed and falls by its gravity for its lifetime, in 20 steps;
        // the first collider (triggers aside) gets the message, also on its rigidbody's object, and so does the system.
        void Collide()
        {
            Vector3 p = transform.position, v = transform.forward * m_StartSpeed.Evaluate(0);
            float dt = lifetime / 20;
            for (int i = 0; i < 20; i++, p += v * dt, v += Physics.gravity * (m_GravityModifier.Evaluate(0) * dt))
            {
                if (!Physics.Raycast(p, v, out var hit, v.magnitude * dt, m_CollidesWith, QueryTriggerInteraction.Ignore)) continue;
                var other = hit.collider.gameObject;
                other.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
                if (hit.rigidbody && hit.rigidbody.gameObject != other) hit.rigidbody.gameObject.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
                gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
                return;
            }
        }

        float now => Time.time;
        bool autoPlaying => !m_Explicit && m_PlayOnAwake && gameObject != null && gameObject.activeInHierarchy;
        /// <summary>
        /// Under playOnAwake, time counts from the component's creation, even if the object was
        /// inactive and only became active later; Unity starts such a system when it is enabled.
        /// After Play it counts from m_Start, and both are scaled by simulationSpeed.
        /// </summary>
        float elapsed => m_Paused ? m_PausedElapsed : Mathf.Max(0f, (now - (m_Explicit ? m_Start : m_Created)) * m_SimulationSpeed);
        float lifetime => m_StartLifetime.mode == ParticleSystemCurveMode.Constant ? m_StartLifetime.constant : Mathf.Max(m_StartLifetime.constantMax, m_StartLifetime.curveMultiplier);
        /// <summary>
        /// A non-looping system counts as running until duration plus start lifetime has passed
        /// (duration 5, lifetime 5 gives 10 s), not until its last particle really dies as in
        /// Unity. For curve lifetimes, lifetime is the larger of constantMax and curveMultiplier,
        /// so the curve itself is never evaluated.
        /// </summary>
        bool running => (m_Explicit ? m_Playing : autoPlaying) && (m_Loop || elapsed < m_Duration + lifetime);

        public bool isPlaying => running && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !running && !m_Paused && particleCount == 0;
        public bool isEmitting => isPlaying && (m_Loop || elapsed < m_Duration);
        public float time { get => m_Loop ? elapsed % m_Duration : Mathf.Min(elapsed, m_Duration); set { m_Start = now - value / Mathf.Max(0.0001f, m_SimulationSpeed); if (m_Paused) m_PausedElapsed = value; } }
        public bool useAutoRandomSeed { get; set; } = true;
        /// <summary>
        /// Seeds are only stored here; nothing in this stub draws random numbers.
        /// </summary>
        public uint randomSeed { get; set; }

        public int particleCount
        {
            get
            {
                m_Deaths.RemoveAll(d => d <= now);
                int count = m_Deaths.Count;
                if (isEmitting && m_EmissionEnabled)
                {
                    float rate = m_RateOverTime.Evaluate(m_Duration > 0 ? time / m_Duration : 0f, 0.5f);
                    // No particles are simulated: the count is the Emit-ed particles still alive
                    // plus rate times min(elapsed, lifetime), with the rate curve read at lerp
                    // 0.5. For example, rate 10, lifetime 5 and elapsed 2 give 20, capped by
                    // maxParticles; Unity counts the live particles instead.
                    count += Mathf.FloorToInt(Mathf.Max(0f, rate) * Mathf.Min(elapsed, lifetime));
                }
                return Mathf.Min(count, m_MaxParticles);
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            yield return this;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) yield return ps;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.PlaySelf(); }
        void PlaySelf()
        {
            if (m_Paused) { m_Paused = false; m_Start = now - m_PausedElapsed / Mathf.Max(0.0001f, m_SimulationSpeed); return; }
            if (isPlaying) return;
            m_Explicit = true; m_Playing = true; m_Start = now;
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren))
            {
                // Even under StopEmitting, the rate-based part of particleCount drops to zero at
                // once because isEmitting turns false, and only Emit-ed particles live on; in
                // Unity every existing particle finishes its lifetime.
                ps.m_Explicit = true; ps.m_Playing = false; ps.m_Paused = false; ps.m_StopTime = now;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Deaths.Clear();
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                if (ps.isPlaying) { ps.m_PausedElapsed = ps.elapsed; ps.m_Paused = true; ps.m_Explicit = true; ps.m_Playing = true; }
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.m_Deaths.Clear(); }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.isPlaying || ps.particleCount > 0) return true; return false; }

        public void Emit(int count) => Emit(new EmitParams(), count);
        public void Emit(EmitParams emitParams, int count)
        {
            float life = emitParams.hasLifetime ? emitParams.startLifetime : lifetime;
            // Of EmitParams, only startLifetime is used in this stub; position, velocity, size and
            // color are ignored, unlike in Unity. Each particle is just a death time, its lifetime
            // divided by simulationSpeed, and Emit stops adding once maxParticles are alive.
            for (int i = 0; i < count && m_Deaths.Count < m_MaxParticles; i++) m_Deaths.Add(now + life / Mathf.Max(0.0001f, m_SimulationSpeed));
        }
    }
}
