/*
 * Drives a seat's floating info label: the name, a win amount shown briefly, a sit-out or
 * disconnect badge, and timed emoji and phrase bubbles. OnEnable faces the canvas to the camera
 * and hides the badge and both bubbles. Assigning PlayerInfo then decides whether the seat is
 * shown and fills in the name. Later calls update the badge from the sit-out state, flash the win
 * amount for two seconds, and show emoji or phrase bubbles for five seconds each. The two
 * coroutine fields let a new message restart its own timer, so an older timer cannot hide the
 * newer bubble.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家信息初始化
    /// </summary>
    public class PlayerInit : MonoBehaviour
    {
        /// <summary>
        /// 玩家的名称
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI mPlayerName;
        /// <summary>
        ///玩家赢的筹码数量
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI mPlayerWinChipNumber;
        /// <summary>
        /// 玩家托管/离开图片
        /// </summary>
        [SerializeField]
        private Image mPlayerPlayerSitOutImage;
        /// <summary>
        /// 观战信息旋转的信息
        /// </summary>
        [SerializeField]
        private Canvas infoCanvas;
        /// <summary>
        /// 表情
        /// </summary>
        [SerializeField]
        private GameObject mEmojiBG;
        /// <summary>
        /// 短语
        /// </summary>
        [SerializeField]
        private GameObject mPhraseBG;
        /// <summary>
        /// 表情图片
        /// </summary>
        [SerializeField]
        private Image mEmajiIcon;
        /// <summary>
        /// 短语文本
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI mPhraseTxt;
        /// <summary>
        /// 表情协程
        /// </summary>
        private Coroutine mEmojiCoroutine;
        /// <summary>
        /// 短语协程
        /// </summary>
        private Coroutine mPhraseCoroutine;
        private void OnEnable()
        {
            CameraDirection(CameraControl.instance.GetComponent<Camera>());
            mPlayerPlayerSitOutImage.enabled = false;
            mEmojiBG.SetActive(false);
            mPhraseBG.SetActive(false);
            infoCanvas.sortingOrder = 4;
        }
        /// <summary>
        /// 玩家信息初始化
        /// </summary>
        public PlayerInfo PlayerInfo
        {
            set
            {
                // The seat whose UserId matches GameInfoManager.PlayerId is shown without checking
                // its SitDownAction.
                if (value.UserId == GameInfoManager.PlayerId)
                {
                    this.gameObject.SetActive(true);
                    this.mPlayerName.text = value.NikeName;
                    if (value.UserId == App.instance.UserId)
                    {
                        // Only the account in App.instance.UserId pushes its brought-in chips
                        // (DragInChip) to the shared panel's chip display. Other seats leave that
                        // display untouched.
                        GameBasePanel.instance.PlayerChipText = value.DragInChip;
                    }
                    // Clears any win amount left over from an earlier hand.
                    this.mPlayerWinChipNumber.text = string.Empty;

                    if (value.UserId == GameInfoManager.PlayerId)
                    {
                        this.mPlayerName.color = Color.green;
                    }
                    else
                    {
                        this.mPlayerName.color = Color.yellow;
                    }

                    return;
                }

                // For every other user, the SitDownAction reported by GameControl decides
                // visibility. GetPlayerControl has to return a control for this UserId.
                SitDownAction index = GameControl.instance.GetPlayerControl(value.UserId).SitDownAction;

                // Values other than No and Yes fall out of the switch and leave the object's
                // active state and its texts as they were.
                switch (index)
                {
                    case SitDownAction.No:
                        this.gameObject.SetActive(false);
                        return;

                    case SitDownAction.Yes:
                        {
                            this.gameObject.SetActive(true);
                            this.mPlayerName.text = value.NikeName;

                            if (value.UserId == App.instance.UserId)
                            {
                                GameBasePanel.instance.PlayerChipText = value.DragInChip;
                            }
                            this.mPlayerWinChipNumber.text = string.Empty;

                            if (value.UserId == GameInfoManager.PlayerId)
                            {
                                this.mPlayerName.color = Color.green;
                            }
                            else
                            {
                                this.mPlayerName.color = Color.yellow;
                            }
                            return;
                        }
                }
            }
        }
        /// <summary>
        /// 更新动作
        /// </summary>
        /// <param name="_playerSitOut"></param>
        public void UpdateAction(string _userId, PlayerSitOut _playerSitOut)
        {
            Debugger.Log(_playerSitOut);
            switch (_playerSitOut)
            {
                // Order hides the badge but still swaps in its sprite. For the local user
                // (GameInfoConfig.PlayerInfo.UserId) it also hides the cancel-escrow button.
                case PlayerSitOut.Order:
            this.mPlayerPlayerSitOutImage.enabled = false;
                    this.mPlayerPlayerSitOutImage.sprite = GameObjectConfig.GetSitOutSprite(_playerSitOut);
                    if (_userId == GameInfoConfig.PlayerInfo.UserId)
                    {
                        GameBasePanel.instance.CancelEscrowButtonShow = false;
                    }
                    return;
                // Trustee status shows the badge. Only for the local user does it also show the
                // cancel-escrow button.
                case PlayerSitOut.TrusteeStatus:
                    this.mPlayerPlayerSitOutImage.enabled = true;
                    this.mPlayerPlayerSitOutImage.sprite = GameObjectConfig.GetSitOutSprite(_playerSitOut);
                    if (_userId == GameInfoConfig.PlayerInfo.UserId)
                    {
                        GameBasePanel.instance.CancelEscrowButtonShow = true;
                    }
                    return;
                // Disconnection shows the badge for any user and leaves the cancel-escrow button
                // alone. Any PlayerSitOut value not listed here changes nothing.
                case PlayerSitOut.DisconnectionStatus:
                    this.mPlayerPlayerSitOutImage.enabled = true;
                    this.mPlayerPlayerSitOutImage.sprite = GameObjectConfig.GetSitOutSprite(_playerSitOut);
                    return;
            }
        }
        public void CameraDirection(Camera _camera)
        {
            Quaternion rotation = Quaternion.LookRotation(_camera.transform.forward, _camera.transform.up);
            infoCanvas.transform.rotation = rotation;
        }
        /// <summary>
        /// 赢得筹码的数量
        /// </summary>
        /// <param name="_winChip"></param>
        public void PlayerWinChip(PlayerInfo _playerInfo, int _winChip)
        {
            mPlayerWinChipNumber.text = _winChip.ToString();
            mPlayerWinChipNumber.color = _playerInfo.UserId == App.instance.UserId ? Color.green : Color.white;
            // The coroutine handle is not kept, so this timer cannot be stopped. After two seconds
            // it empties the text and resets the color to white.
            StartCoroutine(ClosePlayerWinChip());
        }
        IEnumerator ClosePlayerWinChip()
        {
            yield return new WaitForSeconds(2.0f);
            mPlayerWinChipNumber.text = string.Empty;
            mPlayerWinChipNumber.color = Color.white;
        }
        /// <summary>
        /// 设置表情
        /// </summary>
        /// <param name="emojiName"></param>
        public void SetEmoji(string emojiName)
        {
            mEmojiBG.SetActive(true);
            Sprite _gameObject = SocialConfig.GetEmojiSprite(emojiName);
            mEmajiIcon.sprite = _gameObject;
            // The previous timer is stopped before a new one starts, so back-to-back emojis are
            // not cut short. For example, a second emoji sent at 4 s stays up until 9 s instead of
            // vanishing at 5 s with the first timer.
            if (mEmojiCoroutine != null)
            {
                StopCoroutine(mEmojiCoroutine);
                mEmojiCoroutine = null;
            }
            mEmojiCoroutine = StartCoroutine(CloseEmoji());
        }
        /// <summary>
        /// 设置短语
        /// </summary>
        /// <param name="phrase"></param>
        public void SetPhrase(string phrase)
        {
            mPhraseBG.SetActive(true);
            mPhraseTxt.text = phrase;
            // Same restart rule as SetEmoji, applied to the phrase bubble through its own
            // coroutine field.
            if (mPhraseCoroutine != null)
            {
                StopCoroutine(mPhraseCoroutine);
                mPhraseCoroutine = null;
            }
            mPhraseCoroutine = StartCoroutine(ClosePhrase());
        }
        IEnumerator CloseEmoji()
        {
            yield return new WaitForSeconds(5f);
            mEmojiBG.SetActive(false);
            // Clearing the field means the next SetEmoji skips StopCoroutine, since this routine
            // has already finished.
            mEmojiCoroutine = null;
        }
        IEnumerator ClosePhrase()
        {
            yield return new WaitForSeconds(5.0f);
            mPhraseBG.SetActive(false);
            mPhraseCoroutine = null;
        }
    }
}
