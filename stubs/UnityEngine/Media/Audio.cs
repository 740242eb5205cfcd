// Stand-in for the Unity engine: AudioClip, AudioSource and AudioReverbFilter. They keep their state and make no sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float m_Volume = 1f, m_Pitch = 1f, m_Pan;
        bool m_Playing, m_Paused;
        float m_Started;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public float panStereo { get { return m_Pan; } set { m_Pan = Mathf.Clamp(value, -1f, 1f); } }

        // Playing lasts the clip's length at the current pitch (for ever when looping); nothing is heard.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null) return false;
                if (loop || Math.Abs(m_Pitch) < 1e-6f) return true;
                return (Time.time - m_Started) * Math.Abs(m_Pitch) < clip.length;
            }
        }

        public void Play() { m_Playing = clip != null; m_Paused = false; m_Started = Time.time; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (isPlaying) m_Paused = true; }
        /// <summary>
        /// Does nothing here, and isPlaying is left as it was, whereas Unity plays the given clip
        /// once alongside the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AudioReverbFilter : Behaviour
    {
        public float dryLevel { get; set; }
        public float room { get; set; } = -1000f;
        public float roomHF { get; set; } = -100f;
        public float roomLF { get; set; }
        public float decayTime { get; set; } = 1.49f;
        public float decayHFRatio { get; set; } = 0.83f;
        public float reflectionsLevel { get; set; } = -2602f;
        public float reflectionsDelay { get; set; } = 0.007f;
        public float reverbLevel { get; set; } = 200f;
        public float reverbDelay { get; set; } = 0.011f;
        public float hfReference { get; set; } = 5000f;
        public float lfReference { get; set; } = 250f;
        public float diffusion { get; set; } = 100f;
        public float density { get; set; } = 100f;
    }
}
