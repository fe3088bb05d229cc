/*
 * Shows a selected player's name, chip count and avatar. OnEnable blanks both texts and sets them
 * white. UpdateTextColor only ever turns them yellow, and only for GameInfoManager.PlayerId, so
 * they go back to white only on the next enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 选择图标发送的昵称和筹码数量
    /// </summary>
    public class SelectIcon : MonoBehaviour
    {
        /// <summary>
        /// 玩家昵称
        /// </summary>
        [SerializeField]
        private Text mNikeName;
        /// <summary>
        /// 玩家的筹码数量
        /// </summary>
        [SerializeField]
        private Text mChipNumber;
        /// <summary>
        /// 筹码显示文信息
        /// </summary>
        [SerializeField]
        private GameObject mChipinfo;
        /// <summary>
        /// 玩家的头像
        /// </summary>
        [SerializeField]
        private Image mPlayerAvatar;

        private void OnEnable()
        {
            mNikeName.text = string.Empty;
            mChipNumber.text = string.Empty;
            mNikeName.color = Color.white;
            mChipNumber.color = Color.white;
        }

        public void UpdateTextColor(string id)
        {
            if (id == GameInfoManager.PlayerId)
            {
                mNikeName.color = Color.yellow;
                mChipNumber.color = Color.yellow;
            }
        }

        /// <summary>
        ///  发送昵称和筹码数量
        /// </summary>
        public void SelectChip(string _nikename, string _chipNumber,string _Avatar)
        {
            // Calls made while the object is inactive are dropped, not queued.
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            this.mNikeName.text = _nikename;

            this.mChipNumber.text = _chipNumber;

            // This is an exact string match: only "0" hides the chip block, while "00" or an empty
            // string still shows it.
            if (_chipNumber == "0")
            {
                mChipinfo.SetActive(false);
            }
            else
            {
                mChipinfo.SetActive(true);
            }

            // An empty avatar id keeps the sprite that was already shown.
            if (_Avatar != string.Empty)
            {
                mPlayerAvatar.sprite = GameInfoConfig.GetPlayerAvatar(_Avatar);
            }
        }
    }
}
