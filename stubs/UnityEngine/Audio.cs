// Stand-in for the Unity engine (UnityEngine): AudioClip, AudioSource and AudioListener. Nothing is heard; a source
// plays for its clip's length (real time, scaled by pitch) unless it loops. Not the real engine.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of <paramref name="lengthSeconds"/> (stand-in shortcut for the host's placeholder art).</summary>
        public static AudioClip Create(string name, float lengthSeconds) => new AudioClip { name = name, length = lengthSeconds };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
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

    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    /// <summary>The game imports this namespace without using its types; the mixer keeps it present.</summary>
    public class AudioMixer : Object { }
}
