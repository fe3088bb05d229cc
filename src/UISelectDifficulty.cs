/*
 * Sets the game difficulty from two buttons. Normal stores 1 and allows fly mode; Hard stores 2,
 * forbids it and switches a flying local player back to running. Both then start treasure box
 * creation and close the panel.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISelectDifficulty : UIBase
{
    public Button btnNormal;
    public Button btnHard;

    protected override void Awake()
    {
        base.Awake();

        btnNormal.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();

            NetData.gameDifficValue = 1;
            //普通难度允许使用飞行模式
            LocalData.isAllowUseFlyMode = true;

            #region - 生成宝箱

            PlayerMapsMgr.Ins.StartCreateTreasBox();

            #endregion

            Close();
        });

        btnHard.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();

            NetData.gameDifficValue = 2;
            //困难难度关闭飞行模式
            LocalData.isAllowUseFlyMode = false;

            // Only a player whose state is currently "Fly" is switched.
            if (PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                //步行状态
                MathCalc.IsFlyMode = false;
                SwitchPlayer.Ins.CmdSwitchToRun();
            }

            #region - 生成宝箱
            PlayerMapsMgr.Ins.StartCreateTreasBox();
            #endregion

            Close();
        });
    }
}
