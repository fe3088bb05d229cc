/*
 * Lets the player pick a camp with toggles and confirm it, which sends the choice to the local
 * PlayerGameController and moves into the play UI. The camp is the part of a toggle's name after
 * its first underscore. It is read on Open from the first toggle that is on and updated whenever a
 * toggle turns on.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISelectCamp : UIBase
{
    public Toggle[] toggsSelectCamp;

    public Button btnConfirm;

    public string currCamp;

    public override void Open(params object[] args)
    {
        base.Open(args);

        currCamp = "";
        if (toggsSelectCamp.Length != 0)
        {
            for (int i = 0; i < toggsSelectCamp.Length; i++)
            {
                if (toggsSelectCamp[i].isOn == true)
                {
                    // Example: a toggle named "Toggle_Blue" gives "Blue"; a name with no
                    // underscore throws here.
                    currCamp = toggsSelectCamp[i].name.Split('_')[1];
                    break;
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (toggsSelectCamp.Length != 0)
        {
            for (int i = 0; i < toggsSelectCamp.Length; i++)
            {
                // A copy of i, so each listener reads its own toggle and not the loop's final
                // value.
                int temp = i;
                toggsSelectCamp[i].onValueChanged.AddListener((bool idOn) =>
                {
                    AudioMgr.Ins.PlayClickAudio();
                    if (idOn == true)
                    {
                        currCamp = toggsSelectCamp[temp].name.Split('_')[1];
                    }
                });
            }
        }

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();

            Transform script = PlayerRolesMaster.Ins.localPlayer;
            // Without a local player nothing is sent, but the panel still closes. With no toggle
            // on, currCamp is empty and the battle name ends in "_".
            if (script != null)
            {
                PlayerGameController playerBase = script.GetComponent<PlayerGameController>();
                playerBase.CmdSetCampName(currCamp);
                string battlePlayerName = playerBase.playerName + "_" + currCamp;
                playerBase.CmdSetOnlineBattlePlayerName_Camp(battlePlayerName);
                playerBase.CmdCreateBattlePlayerItem();
                playerBase.CmdCreatePlayerMapWarjet();

                UIMgr.Ins.Open2DUI(UIType.UIPlayGame, null);
                UIMgr.Ins.Close(UIType.UIMain);
                BattleMgr.Ins.CmdAddBattlePlayersCount();
            }
            Close();
        });
    }
}
