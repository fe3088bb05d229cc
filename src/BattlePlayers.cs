/*
 * Shows one side's kill total and player count on UI text for a battle scoreboard. The total is
 * either set outright by GetKillSum or raised by one in AddKillSum, and both write it to
 * txtKillSum. In offline battles it is zeroed each time the component is enabled.
 * ResetBattlePlayerInfo clears both labels and destroys the icon children under iconsContentTf.
 */
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BattlePlayers : MonoBehaviour
{
    public CampType campType;
    [NonSerialized]
    public Color iconColor;
    public int killSum;
    public Text txtKillSum;
    public Transform iconsContentTf;
    public Text txtPlayersCount;

    public virtual void Awake()
    {
        
    }

    public virtual void OnEnable()
    {
        if (BattleMgr.Ins.gameBattleType == GameBattleType.Offline)
        {
            killSum = 0;
        }
        txtKillSum.text = killSum.ToString();
    }

    public void GetKillSum(int killNum)
    {
        killSum = killNum;
        txtKillSum.text = killNum.ToString();
    }

    public void AddKillSum()
    {
        killSum++;
        txtKillSum.text = killSum.ToString();
    }

    public void SetPlayersCount(int count)
    {
        // Counts above 5 show the label at 0.8 scale. Counts of 5 or fewer hide it with zero
        // scale, though the text is still written.
        if(count > 5)
        {
            txtPlayersCount.transform.localScale = Vector3.one * 0.8f;
        }
        else
        {
            txtPlayersCount.transform.localScale = Vector3.zero;
        }
        txtPlayersCount.text = count.ToString();
    }

    public void ResetBattlePlayerInfo()
    {
        killSum = 0;
        txtKillSum.text = "0";
        txtPlayersCount.text = "";
        if (iconsContentTf.childCount > 0)
        {
            // Destroy takes effect after the current frame, so childCount stays fixed during the
            // loop and each child is reached.
            for (int i = 0; i < iconsContentTf.childCount; i++)
            {
                Destroy(iconsContentTf.GetChild(i).gameObject);
            }
        }
    }

    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {
        
    }

    public virtual void OnDisable()
    {
        // A count of 0 hides the label through the zero scale in SetPlayersCount.
        SetPlayersCount(0);
    }

    public virtual void OnDestroy()
    {
        
    }

}
