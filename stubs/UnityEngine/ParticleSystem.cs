// Stand-in for UnityEngine.ParticleSystem: counts particles (emitted by rate and burst, living startLifetime), draws nothing.
using System;
using System.Collections.Generic;
#pragma warning disable 0649 // fields set from data

namespace UnityEngine
{
    // A Behaviour here (a Component in Unity) so that the engine's frame runs it.
    public sealed class ParticleSystem : Behaviour
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] float m_RateOverTime = 10f;
        // Particles emitted at the start of each cycle.
        [SerializeField] int m_BurstCount;

        // Remaining life of each live particle.
        [NonSerialized] List<float> particles = new List<float>();
        [NonSerialized] bool playing;
        [NonSerialized] bool emitting;
        [NonSerialized] float cycleTime;
        [NonSerialized] float emitCarry;

        public struct MinMaxGradient
        {
            [SerializeField] Color m_Color;

            public MinMaxGradient(Color color)
            {
                m_Color = color;
            }

            public Color color
            {
                get { return m_Color; }
            }
        }

        // Writes through to its particle system, as Unity's module structs do.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.m_StartColor; }
                set { system.m_StartColor = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.m_EmissionEnabled; }
                set { system.m_EmissionEnabled = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public int particleCount
        {
            get { return Particles.Count; }
        }

        List<float> Particles
        {
            get
            {
                if (particles == null)
                    particles = new List<float>();
                return particles;
            }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
                s.PlaySelf();
        }

        // Stops emitting; live particles play out.
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                s.emitting = false;
                s.playing = false;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                s.Particles.Clear();
                if (!s.emitting)
                    s.playing = false;
            }
        }

        // Live particles, or more to come.
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                if (s.emitting || s.Particles.Count > 0)
                    return true;
            }
            return false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren)
                return new[] { this };
            return gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }

        void PlaySelf()
        {
            if (playing && emitting)
                return;
            playing = true;
            emitting = true;
            cycleTime = 0f;
            emitCarry = 0f;
            Burst();
        }

        void Burst()
        {
            if (!m_EmissionEnabled)
                return;
            for (int i = 0; i < m_BurstCount; i++)
                Particles.Add(m_StartLifetime);
        }

        void OnEnable()
        {
            if (m_PlayOnAwake)
                PlaySelf();
        }

        void OnDisable()
        {
            Particles.Clear();
            playing = false;
            emitting = false;
        }

        void Update()
        {
            if (!emitting && Particles.Count == 0)
                return;
            float dt = Time.deltaTime;
            List<float> live = Particles;
            for (int i = live.Count - 1; i >= 0; i--)
            {
                live[i] -= dt;
                if (live[i] <= 0f)
                    live.RemoveAt(i);
            }
            if (emitting)
            {
                if (m_EmissionEnabled)
                {
                    emitCarry += m_RateOverTime * dt;
                    int n = (int)emitCarry;
                    emitCarry -= n;
                    // The live list has no cap here, while Unity stops emitting at the main
                    // module's maxParticles, which is 1000 by default.
                    for (int i = 0; i < n; i++)
                        live.Add(m_StartLifetime);
                }
                cycleTime += dt;
                if (cycleTime >= m_Duration)
                {
                    if (m_Looping)
                    {
                        cycleTime -= m_Duration;
                        Burst();
                    }
                    else
                    {
                        emitting = false;
                    }
                }
            }
            if (!emitting && live.Count == 0)
                playing = false;
        }
    }
}
