// Stand-in for Unity's ParticleSystem (engine not available here): records play state and keeps a list of emitted particles that age; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float lifetime, startLifetime, size, rotation, angularVelocity;
            public Color32 color;
            public uint randomSeed;
        }

        // Live particles are not copied by Instantiate: a clone starts empty.
        [NonSerialized] List<Particle> m_Particles;
        [NonSerialized] float m_Time;

        public bool loop = true;
        public float emissionRate = 10f;
        public float startLifetime = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        List<Particle> Particles
        {
            get
            {
                if (m_Particles == null) { m_Particles = new List<Particle>(); m_Time = Time.time; }
                float dt = Time.time - m_Time;
                m_Time = Time.time;
                if (dt > 0f) Step(m_Particles, dt);
                return m_Particles;
            }
        }

        static void Step(List<Particle> list, float dt)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Particle p = list[i];
                p.lifetime -= dt;
                if (p.lifetime <= 0f) { list.RemoveAt(i); continue; }
                p.position += p.velocity * dt;
                p.rotation += p.angularVelocity * dt;
                list[i] = p;
            }
        }

        public int particleCount { get { return Particles.Count; } }

        public void Play() { Play(true); }
        /// <summary>
        /// Only sets the flag: unlike Unity, nothing is emitted at emissionRate, so the list grows
        /// only through Emit.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { Particles.Clear(); if (withChildren) foreach (ParticleSystem c in Children()) c.Clear(false); }

        /// <summary>
        /// Ages the existing particles only, whereas Unity's Simulate would also emit over t.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart) Particles.Clear();
            Step(Particles, t);
            if (withChildren) foreach (ParticleSystem c in Children()) c.Simulate(t, false, restart);
        }

        public void Emit(Particle particle) { Particles.Add(particle); }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true))
                if (c != this) yield return c;
        }
    }
}
