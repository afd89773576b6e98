// Stand-in for UnityEngine.AudioSource and AudioListener: plain state, no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool m_playing;

        public bool isPlaying => m_playing;

        public void Play()
        {
            m_playing = true;
        }

        public void PlayDelayed(float delay)
        {
            // The delay is ignored here, while Unity waits it out before playing.
            m_playing = true;
        }

        public void Pause()
        {
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
