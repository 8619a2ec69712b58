// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. Nothing is heard; a source
// plays for its clip's length (real time, scaled by pitch) unless it loops. Not the real engine.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop, playOnAwake = true;
        public int priority = 128;

        bool playing;
        /// <summary>Playback position in seconds.</summary>
        public float time;

        public bool isPlaying => playing;

        /// <summary>Plays the clip from the start (a restart if it was playing).</summary>
        public void Play() { if (clip == null) return; playing = true; time = 0f; }
        public void Stop() { playing = false; time = 0f; }

        internal override void EngineUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (!playing || clip == null) return;
            time += dt * Mathf.Abs(pitch);
            if (time >= clip.length)
            {
                if (loop && clip.length > 0f) time %= clip.length;
                else Stop();
            }
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The game imports this namespace without using its types; the mixer keeps it present.</summary>
    public class AudioMixer : Object { }
}
