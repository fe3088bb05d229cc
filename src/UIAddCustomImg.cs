/*
 * Window whose category toggles choose which content panel its shared scroll view scrolls and copy
 * the toggle's label into the title; closing it first sets a flag on UIMain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using MS;

public class UIAddCustomImg : UIBase
{
    public Text txtTitle;
    public Button btnClose;

    public CustomImgContent uICustomImgContent;
    public AITraingFilesContent UIAITraingFilesContent;

    public GameObject[] objectContentObjs;
    public Toggle[] objectTypeToggles;
    public ScrollRect scrollRect;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            UIMain uIMain = SingletonMono<UIMgr>.Ins.GetUI<UIMain>();
            uIMain.isOpenAddCustomImgWin = true;
            Close();
        });

        //Å–∂œ∑÷¿‡œ‘ æ
        for (int i = 0; i < objectTypeToggles.Length; i++)
        {
            // Copied on each pass so each listener keeps its own index.
            int temp = i;
            objectTypeToggles[i].onValueChanged.AddListener((bool isOn) =>
            {
                // Listeners also fire when a toggle turns off; only the toggle turning on acts.
                if (isOn == true && objectTypeToggles[temp].isOn == true)
                {
                    MS.AudioMgr.Ins.PlayClickAudio("Click");
                    // The title changes only when the toggle has a child named ObjectTypeName.
                    var tran = objectTypeToggles[temp].transform.Find("ObjectTypeName");
                    if (tran != null)
                    {
                        Text txtObjectTypeName = tran.gameObject.GetComponent<Text>();
                        txtTitle.text = txtObjectTypeName.text;
                    }
                    // Toggles and content panels pair by index, so objectContentObjs needs an
                    // entry for each toggle.
                    scrollRect.content = objectContentObjs[temp].GetComponent<RectTransform>();
                }
            });
        }
    }

}
