// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (no audio device: playback is timed only).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// A settable field that defaults to one second, where Unity's length is a read-only
        /// property of the loaded audio.
        /// </summary>
        public float length = 1;
        public AudioClip() { name = ""; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop, mute, playOnAwake = true;
        public float time;
        float vol = 1;
        [System.NonSerialized] bool playing, paused, awoken;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null) return;
            if (!paused) time = 0;
            playing = true;
            paused = false;
        }
        public void Stop() { playing = paused = false; time = 0; }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) PlayClipAtPoint(c, transform.position, volume * volumeScale); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.volume = volume;
            s.playOnAwake = false;
            s.Play();
            Destroy(go, clip.length);
        }

        /// <summary>
        /// Playback only advances time by deltaTime times the absolute pitch, and no sound is
        /// produced.
        /// </summary>
        protected internal override void EngineUpdate()
        {
            if (!awoken)
            {
                awoken = true;
                if (playOnAwake && !playing && !paused) Play();
            }
            if (!playing || AudioListener.pause) return;
            if (clip == null) { Stop(); return; }
            time += Time.deltaTime * Mathf.Abs(pitch);
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else Stop();
        }
    }
}
