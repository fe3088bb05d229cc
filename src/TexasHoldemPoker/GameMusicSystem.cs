using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The table's audio: one source for the background music, one for sound effects. Volumes and
    /// mutes follow the player's settings (GameInfoManager.SetResp).
    /// </summary>
    public class GameMusicSystem : MonoBehaviour
    {
        public static GameMusicSystem instance;

        [SerializeField] private AudioSource mMusicSource;
        [SerializeField] private AudioSource mSoundSource;

        private void Awake()
        {
            instance = this;
            if (mMusicSource == null)
            {
                mMusicSource = gameObject.AddComponent<AudioSource>();
            }
            if (mSoundSource == null)
            {
                mSoundSource = gameObject.AddComponent<AudioSource>();
            }
            mMusicSource.loop = true;
            UpdateAllAudioSourceVloume();
        }

        /// <summary>Background music loops on the music source; anything else plays once on the sound source.</summary>
        public void PlayMusic(GameMusic gameMusic, AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            switch (gameMusic)
            {
                case GameMusic.BGMuice:
                    if (mMusicSource.clip == clip && mMusicSource.isPlaying)
                    {
                        return;
                    }
                    mMusicSource.clip = clip;
                    mMusicSource.loop = true;
                    mMusicSource.Play();
                    break;
                default:
                    mSoundSource.PlayOneShot(clip);
                    break;
            }
        }

        /// <summary>Applies the music and sound switches and volumes (0..100) from the settings.</summary>
        public void UpdateAllAudioSourceVloume()
        {
            Backgroud set = GameInfoManager.SetResp != null ? GameInfoManager.SetResp.Backgroud : null;
            if (set == null)
            {
                return;
            }
            mMusicSource.mute = !GameInfoConfig.GetBool(set.Music);
            mMusicSource.volume = set.MusicNumber / 100f;
            mSoundSource.mute = !GameInfoConfig.GetBool(set.Sound);
            mSoundSource.volume = set.SoundNumber / 100f;
        }
    }
}
