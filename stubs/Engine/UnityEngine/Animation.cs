// Stand-in for UnityEngine.Animation: plain state, nothing is animated.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        bool m_playing;

        public bool isPlaying => m_playing;

        public bool Play()
        {
            m_playing = true;
            return true;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}
