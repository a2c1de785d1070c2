// Stand-in for Unity's AudioSource and AudioClip (engine not available here): record what is played; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        float m_Start;
        bool m_Playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;

        public AudioClip lastPlayed { get; private set; }
        public int playCount { get; private set; }

        // A clip that does not loop stops after its length in real time.
        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.realtimeSinceStartup < m_Start + clip.length); }
        }

        public void Play()
        {
            if (clip == null) return;
            m_Playing = true;
            m_Start = Time.realtimeSinceStartup;
            Record(clip);
        }
        public void Stop() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Record(clip); }

        void Record(AudioClip c) { lastPlayed = c; playCount++; }
    }
}
