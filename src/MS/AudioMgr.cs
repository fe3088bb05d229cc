using System;
using System.Collections;
using UnityEngine;

namespace MS
{
    /// <summary>
    /// Plays the click sounds, the background music and a space's current track; clips load by name from
    /// Audio/ in the resources.
    /// </summary>
    public class AudioMgr : SingletonMono<AudioMgr>
    {
        private AudioSource clickSource;
        private AudioSource bgmSource;
        private AudioSource spaceSource;
        private Coroutine spaceAudioRoutine;

        protected override void Awake()
        {
            base.Awake();
            clickSource = gameObject.AddComponent<AudioSource>();
            bgmSource = gameObject.AddComponent<AudioSource>();
            spaceSource = gameObject.AddComponent<AudioSource>();
        }

        private AudioClip LoadClip(string clipName)
        {
            AudioClip clip = Resources.Load<AudioClip>("Audio/" + clipName);
            if (clip != null)
            {
                clip.name = clipName;
            }
            return clip;
        }

        /// <summary>Plays a short UI sound; with interrupt false a sound already playing is left to finish.</summary>
        public void PlayClickAudio(string clipName = "Click", bool interrupt = true)
        {
            if (!interrupt && clickSource.isPlaying)
            {
                return;
            }
            clickSource.clip = LoadClip(clipName);
            clickSource.Play();
        }

        /// <summary>Plays a sound whose volume rises from zero over half a second.</summary>
        public void PlaySpecificAudio_VolumeAnim(string clipName)
        {
            StartCoroutine(IEVolumeAnim(clipName));
        }

        private IEnumerator IEVolumeAnim(string clipName)
        {
            clickSource.clip = LoadClip(clipName);
            clickSource.volume = 0f;
            clickSource.Play();
            for (float t = 0f; t < 0.5f; t += Time.deltaTime)
            {
                clickSource.volume = t / 0.5f;
                yield return null;
            }
            clickSource.volume = 1f;
        }

        public void PlayBGM(string clipName, bool loop = false)
        {
            bgmSource.clip = LoadClip(clipName);
            bgmSource.loop = loop;
            bgmSource.Play();
        }

        public void PauseBGM()
        {
            bgmSource.Pause();
        }

        public void StopBGM()
        {
            bgmSource.Stop();
        }

        /// <summary>
        /// Plays a space's current track from the given second; when it ends the callback gets the space id.
        /// </summary>
        public void PlaySpaceAudio(AudioClip clip, ServerCurrPlayingMusicInfo info, string spaceId, Action<string> endCallBack, float startTime)
        {
            StopSpaceAudio();
            if (clip == null)
            {
                return;
            }
            spaceSource.clip = clip;
            spaceSource.time = Mathf.Clamp(startTime, 0f, clip.length);
            spaceSource.Play();
            spaceAudioRoutine = StartCoroutine(IEWaitSpaceAudioEnd(clip.length - spaceSource.time, spaceId, endCallBack));
        }

        private IEnumerator IEWaitSpaceAudioEnd(float seconds, string spaceId, Action<string> endCallBack)
        {
            yield return new WaitForSeconds(seconds);
            spaceSource.Stop();
            spaceAudioRoutine = null;
            endCallBack?.Invoke(spaceId);
        }

        public void StopSpaceAudio()
        {
            if (spaceAudioRoutine != null)
            {
                StopCoroutine(spaceAudioRoutine);
            }
            spaceAudioRoutine = null;
            spaceSource.Stop();
        }
    }
}
