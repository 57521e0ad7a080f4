// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: no sound, only whether a clip is playing.
using System;
#pragma warning disable 0649 // fields set from data

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;

        public float length
        {
            get { return m_Length; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;

        // Seconds of the current clip still to play (real time).
        [NonSerialized] float remaining;
        [NonSerialized] bool playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        // Playing the clip set by Play (not one-shots), until its length has passed.
        public bool isPlaying
        {
            get { return playing && isActiveAndEnabled; }
        }

        public void Play()
        {
            playing = m_Clip != null && isActiveAndEnabled;
            remaining = m_Clip == null ? 0f : m_Clip.length / Mathf.Max(Mathf.Abs(m_Pitch), 0.01f);
        }

        /// <summary>
        /// In this stub the call does nothing, and clip and isPlaying stay as they were, unlike
        /// Unity, which plays the given clip once at the source's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
                Play();
        }

        void OnDisable()
        {
            playing = false;
        }

        void Update()
        {
            if (!playing || m_Loop)
                return;
            remaining -= Time.unscaledDeltaTime;
            if (remaining <= 0f)
                playing = false;
        }
    }
}
