/*
 * Settings panel with five on/off buttons and three volume sliders. All edits change one shared
 * Backgroud object, mSet, and each change sends the whole object through RequestUpdateSet. The
 * on/off indicators are only refreshed when InitSet is assigned, and they read
 * GameInfoManager.SetResp rather than the assigned value. On enable, the sliders are filled from
 * that same stored response without firing their listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SetPanel : MonoBehaviour
    {
        /// <summary>
        /// A fresh object until InitSet replaces it; every edit changes this object in place before
        /// it is sent.
        /// </summary>
        private Backgroud mSet = new Backgroud();
        [SerializeField]
        private RectTransform mSetPanel;
        [SerializeField]
        private Button mClosePanel;
        [SerializeField]
        private Button mVibrate;
        [SerializeField]
        private Button mChipsAlwaysApera;
        [SerializeField]
        private Button mMusic;
        [SerializeField]
        private Button mSound;
        [SerializeField]
        private Button mVoice;
        [SerializeField]
        private Slider mMusicSlider;
        [SerializeField]
        private Slider mSoundSlider;
        [SerializeField]
        private Slider mVoiceSlider;
        public static SetPanel instance;

        #region 特殊属性
        public Backgroud InitSet
        {
            set
            {
                mSet = value;
                // Each button's first child is its on/off indicator. Visibility is read from
                // GameInfoManager.SetResp, so that must already hold the current settings when
                // InitSet is assigned.
                mVibrate.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Vibrate));
                mChipsAlwaysApera.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.ChipsAlwaysApera));
                mMusic.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Music));
                mSound.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Sound));
                mVoice.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Voice));
            }
        }
        #endregion

        private void OnEnable()
        {
            // SetValueWithoutNotify keeps opening the panel from sending three update requests.
            mMusicSlider.SetValueWithoutNotify(GameInfoManager.SetResp.Backgroud.MusicNumber);
            mSoundSlider.SetValueWithoutNotify(GameInfoManager.SetResp.Backgroud.SoundNumber);
            mVoiceSlider.SetValueWithoutNotify(GameInfoManager.SetResp.Backgroud.VoiceNumber);
            GameMusicSystem.instance.UpdateAllAudioSourceVloume();
        }


        private void Awake()
        {
            instance = this;
            // The listeners are attached in Awake, before the first OnEnable, and they ignore the
            // passed value and read the slider itself.
            mMusicSlider.onValueChanged.AddListener(value => UpdateMusicSlider(mMusicSlider));
            mSoundSlider.onValueChanged.AddListener(value => UpdateSoundSlider(mSoundSlider));
            mVoiceSlider.onValueChanged.AddListener(value => UpdateVoiceSlider(mVoiceSlider));
        }
        private void Start()
        {
            mClosePanel.onClick.AddListener(() => { GameUIManage.DisPanel(PanelName.Set); });
            // Each toggle parses the stored string to a bool, inverts it, writes it back as a
            // string and sends the full settings. The indicator does not change here, only when
            // InitSet is assigned again.
            mVibrate.onClick.AddListener(() => { mSet.Vibrate = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Vibrate)); MessageSendScript.RequestUpdateSet(mSet); });
            mChipsAlwaysApera.onClick.AddListener(() => { mSet.ChipsAlwaysApera = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.ChipsAlwaysApera)); MessageSendScript.RequestUpdateSet(mSet); });
            mMusic.onClick.AddListener(() => { mSet.Music = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Music)); MessageSendScript.RequestUpdateSet(mSet); });
            mSound.onClick.AddListener(() => { mSet.Sound = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Sound)); MessageSendScript.RequestUpdateSet(mSet); });
            mVoice.onClick.AddListener(() => { mSet.Voice = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Voice)); MessageSendScript.RequestUpdateSet(mSet); });
        }

        public void UpdateMusicSlider(Slider _slider)
        {
            // The float value is truncated to an int, so 0.7 becomes 0. Every change event sends a
            // request, including each step of a drag.
            mSet.MusicNumber = (int)_slider.value;
            MessageSendScript.RequestUpdateSet(mSet);
        }
        public void UpdateSoundSlider(Slider _slider)
        {
            mSet.SoundNumber = (int)_slider.value;
            MessageSendScript.RequestUpdateSet(mSet);
        }
        public void UpdateVoiceSlider(Slider _slider)
        {
            mSet.VoiceNumber = (int)_slider.value;
            MessageSendScript.RequestUpdateSet(mSet);
        }
    }
}
