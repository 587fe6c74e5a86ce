// Stand-in for UnityEngine's ParticleEmitter, ParticleAnimator and ParticleSystem (particles are only counted and aged).
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleEmitter : Behaviour
    {
        public bool emit = true;
        public float minEmission = 50, maxEmission = 50, minEnergy = 3, maxEnergy = 3;
        public Vector3 localVelocity, worldVelocity;
        readonly List<float> energies = new List<float>();
        [System.NonSerialized] float owed;
        [System.NonSerialized] internal bool hadParticles;

        public int particleCount { get { return energies.Count; } }
        public void Emit() { Emit((int)Mathf.Round(Random.Range(minEmission, maxEmission))); }
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) energies.Add(Random.Range(minEnergy, maxEnergy));
            if (count > 0) hadParticles = true;
        }
        public void ClearParticles() { energies.Clear(); }

        protected internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            for (int i = energies.Count - 1; i >= 0; i--)
                if ((energies[i] -= dt) <= 0) energies.RemoveAt(i);
            if (!emit) return;
            owed += Random.Range(minEmission, maxEmission) * dt;
            int n = (int)owed;
            owed -= n;
            Emit(n);
        }
    }

    public class ParticleAnimator : Behaviour
    {
        public bool autodestruct;

        // With autodestruct the object goes once its emitter's particles have all died.
        protected internal override void EngineUpdate()
        {
            if (!autodestruct) return;
            var e = GetComponent<ParticleEmitter>();
            if (e != null && e.hadParticles && e.particleCount == 0) Destroy(gameObject);
        }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Clear does nothing here; Unity removes the system's live particles.
        /// </summary>
        public void Clear() { }
        protected internal override void OnAttached() { isPlaying = playOnAwake; }
    }
}
