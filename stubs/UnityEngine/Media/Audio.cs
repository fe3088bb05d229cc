// Stand-in for the Unity engine: AudioSource, AudioListener and AudioType. Nothing is heard: a source keeps its
// clip, settings and play position, and stops playing when a non-looping clip's length has passed in game time.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;

        bool playing, paused;
        float startedAt, offset;

        public AudioClip clip { get => m_audioClip; set { if (!ReferenceEquals(m_audioClip, value)) { Stop(); m_audioClip = value; } } }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }

        /// <summary>The last clip given to PlayOneShot, and how many were given (nothing is mixed).</summary>
        public AudioClip LastOneShot { get; private set; }
        public int OneShotCount { get; private set; }

        float Length => m_audioClip != null ? m_audioClip.length : 0f;

        /// <summary>Play position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing) return offset;
                float t = offset + (Time.time - startedAt);
                float len = Length;
                if (len <= 0f) return t;
                return m_Loop ? t % len : Math.Min(t, len);
            }
            set
            {
                offset = Math.Max(0f, value);
                startedAt = Time.time;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || !isActiveAndEnabled || m_audioClip == null) return false;
                if (!m_Loop && Length > 0f && offset + (Time.time - startedAt) >= Length)
                {
                    playing = false;
                    offset = 0f;
                    return false;
                }
                return true;
            }
        }

        /// <summary>Starts from the set time (0 after Stop); resumes after Pause.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (playing) offset = 0f;
            paused = false;
            playing = true;
            startedAt = Time.time;
        }
        public void Stop()
        {
            playing = false;
            paused = false;
            offset = 0f;
        }
        public void Pause()
        {
            if (!playing) return;
            offset = time;
            playing = false;
            paused = true;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored here, and the source's own play state is left as it was.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // A null clip is dropped silently here, while Unity logs an error that PlayOneShot was
            // called with a null AudioClip.
            if (clip == null) return;
            LastOneShot = clip;
            OneShotCount++;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>AudioClips made from downloaded bytes: a WAV header gives the real length; other formats keep the defaults.</summary>
    internal static class AudioClips
    {
        public static AudioClip FromBytes(byte[] data, string url, AudioType type)
        {
            var clip = new AudioClip { name = NameOf(url) };
            if (data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
            {
                int pos = 12, channels = 1, rate = 44100, bits = 16;
                while (pos + 8 <= data.Length)
                {
                    string id = Encoding.ASCII.GetString(data, pos, 4);
                    int size = BitConverter.ToInt32(data, pos + 4);
                    if (id == "fmt " && pos + 24 <= data.Length)
                    {
                        channels = BitConverter.ToInt16(data, pos + 10);
                        rate = BitConverter.ToInt32(data, pos + 12);
                        bits = BitConverter.ToInt16(data, pos + 22);
                    }
                    else if (id == "data")
                    {
                        int bytesPerFrame = Math.Max(1, channels * bits / 8);
                        int frames = Math.Min(size, data.Length - pos - 8) / bytesPerFrame;
                        clip.channels = Math.Max(1, channels);
                        clip.frequency = Math.Max(1, rate);
                        clip.samples = frames;
                        clip.length = (float)frames / clip.frequency;
                        break;
                    }
                    pos += 8 + size + (size & 1);
                }
            }
            return clip;
        }

        static string NameOf(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            string path = Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.AbsolutePath : url;
            return Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(path));
        }
    }
}
