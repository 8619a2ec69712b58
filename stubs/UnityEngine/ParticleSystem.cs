// Stand-in for the Unity engine (UnityEngine): ParticleSystem. No particles; it is alive from Play to Stop, or for its
// duration when not looping. Not the real engine.

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f;
        public int maxParticles = 1000;
        public bool loop = true, playOnAwake = true;
        public float time { get; private set; }
        bool playing;

        public bool isPlaying => playing;

        /// <summary>Starts it (and its children) from time 0; one already playing carries on.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) if (!ps.playing) { ps.time = 0f; ps.playing = true; }
        }
        public void Stop(bool withChildren = true) { foreach (var ps in Family(withChildren)) ps.playing = false; }
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) if (ps.playing) return true;
            return false;
        }
        ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        internal override void EngineUpdate()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (!loop && time >= duration) playing = false;
        }

        void OnEnable() { if (playOnAwake) Play(false); }
        void OnDisable() { playing = false; time = 0f; }
    }
}
