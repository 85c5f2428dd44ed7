// Stand-in for Unity's built-in components the game drives: Animator (a state lasts 1 s),
// AudioSource (plays for its clip's length unless looping), AudioListener, ParticleSystem and
// SpriteRenderer.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public sealed class Animator : Behaviour
    {
        float m_Time;
        float m_Speed = 1;
        string m_State = "";

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>The state played last; the stand-in has no controller.</summary>
        public string CurrentState => m_State;

        /// <summary>Restarts the state at normalizedTime 0.</summary>
        public void Play(string stateName)
        {
            m_State = stateName;
            m_Time = 0;
            Host.Tick -= Advance;
            Host.Tick += Advance;
        }

        void Advance(float dt)
        {
            if (m_Destroyed)
                Host.Tick -= Advance;
            else if (enabled && gameObject.activeInHierarchy)
                m_Time += dt * m_Speed;
        }

        /// <summary>
        /// layerIndex is ignored. normalizedTime is the seconds played times speed with no wrap, so
        /// at speed 1 it reaches 1 after one second.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = m_Time };
    }

    public sealed class AudioSource : Behaviour
    {
        float m_Left;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying => m_Left > 0 && !m_Destroyed;

        public void Play()
        {
            m_Left = loop ? float.MaxValue : clip == null ? 0 : clip.length;
            Host.Tick -= Advance;
            Host.Tick += Advance;
        }

        public void Stop()
        {
            m_Left = 0;
            Host.Tick -= Advance;
        }

        void Advance(float dt)
        {
            if (!AudioListener.pause)
                m_Left -= dt;
            if (m_Left <= 0 || m_Destroyed)
                Stop();
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, because nothing here stops the system; Unity's turns
        /// false once a non-looping system has finished.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
