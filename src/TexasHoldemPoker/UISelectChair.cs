using System.Collections.Generic;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// One seat on the seat panel. A free seat is chosen by clicking it: the choice goes to the server
    /// (98), which holds the seat and lists the player there in the room info (99), and the panel joins
    /// on that seat; a taken seat shows its player and clicking it offers to watch the table instead.
    /// </summary>
    public class UISelectChair : MonoBehaviour
    {
        [SerializeField]
        private WayPointType mWayPointType;
        [SerializeField]
        private Button mChairButton;
        [SerializeField]
        private SelectIcon mSelectIcon;
        [SerializeField]
        private GameObject mSelectedMark;
        [SerializeField]
        private Text mChairText;

        private static readonly List<UISelectChair> sChairs = new List<UISelectChair>();
        private PlayerInfo mPlayerInfo;

        public WayPointType WayPointType => mWayPointType;
        /// <summary>The player on this seat, or null when it is free.</summary>
        public PlayerInfo PlayerInfo => mPlayerInfo;

        private void Awake()
        {
            sChairs.Add(this);
        }

        private void OnDestroy()
        {
            sChairs.Remove(this);
        }

        private void OnEnable()
        {
            mChairText.text = "Seat " + (int)mWayPointType;
            mSelectedMark.SetActive(false);
        }

        private void Start()
        {
            mChairButton.onClick.AddListener(OnChairClicked);
        }

        private void OnChairClicked()
        {
            if (mPlayerInfo != null)
            {
                // A taken seat: the table can only be watched from it.
                GameUIManage.ShowUIPanel(PanelName.WatchGamePanel);
                return;
            }
            SelectChairPanel.instance.SetWayPointType = mWayPointType;
            for (int i = 0; i < sChairs.Count; i++)
            {
                sChairs[i].mSelectedMark.SetActive(sChairs[i] == this);
            }
            GameInfoConfig.UpdatePlayerChair(mWayPointType);
            MessageSendScript.RequestChooseSeatRep();
        }

        /// <summary>Nobody sits here: the seat is free and unmarked.</summary>
        public void NoBadyPlayer()
        {
            mPlayerInfo = null;
            mSelectIcon.gameObject.SetActive(false);
            mSelectedMark.SetActive(false);
            mChairText.text = "Seat " + (int)mWayPointType;
        }

        /// <summary>
        /// Shows the player whose chair is this seat, or frees the seat when the room lists none; the seat the
        /// server holds for the local player's choice stays marked and chosen.
        /// </summary>
        public void ChairActionUpdate(MapField<string, PlayerInfo> playerInfos)
        {
            PlayerInfo found = null;
            foreach (PlayerInfo info in playerInfos.Values)
            {
                if (info.PlayerChair == (int)mWayPointType)
                {
                    found = info;
                    break;
                }
            }
            if (found == null || found.UserId == GameInfoManager.PlayerId)
            {
                NoBadyPlayer();
                if (found != null)
                {
                    mSelectedMark.SetActive(true);
                    SelectChairPanel.instance.SetWayPointType = mWayPointType;
                }
                return;
            }
            mPlayerInfo = found;
            mSelectedMark.SetActive(false);
            mSelectIcon.gameObject.SetActive(true);
            mSelectIcon.SelectChip(found.NikeName, found.DragInChip.ToString(), found.PlayerAvatar);
            mSelectIcon.UpdateTextColor(found.UserId);
            mChairText.text = "Seat " + (int)mWayPointType + " : " + found.NikeName;
        }
    }
}
