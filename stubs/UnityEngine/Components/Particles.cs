// Stand-in for the Unity engine: ParticleSystem and the legacy ParticleEmitter/ParticleAnimator (state only, no simulation).
// A non-looping system is playing (and alive) for `duration` seconds of game time after Play, then stops by itself.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop = true, playOnAwake = true;
        public float duration = 1;
        bool playing, emitting = true;
        float started;
        Particle[] particles = new Particle[0];
        public bool isPlaying => playing && (loop || Time.time - started < duration);
        public int particleCount => particles.Length;
        public EmissionModule emission => new EmissionModule(this);
        public void Play() { playing = true; started = Time.time; }
        public void Stop() => playing = false;
        public void Clear() => particles = new Particle[0];
        public int GetParticles(Particle[] into)
        {
            int n = Math.Min(into.Length, particles.Length);
            Array.Copy(particles, into, n);
            return n;
        }
        public void SetParticles(Particle[] from, int size)
        {
            // SetParticles keeps up to size particles with no cap from maxParticles, which Unity
            // applies.
            particles = new Particle[Math.Min(size, from.Length)];
            Array.Copy(from, particles, particles.Length);
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float remainingLifetime;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true, enabled = true;
        public int particleCount;
        public void ClearParticles() => particleCount = 0;
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }
}
