using System.Collections.Generic;
using System.IO;
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reader of a placed e-book, opened with the book's file id when the player clicks it inside a
/// space. It shows the book's pages one at a time (the page images gathered into
/// BookConstants.eBookDictionary when the book was placed), turns them with the previous and next
/// buttons, and closes with the close button. A book with no pages shows a tip and closes.
/// </summary>
public class UIEBookControl : UIBase
{
    public RawImage imgPage;
    public Text txtPageNum;
    public Button btnPreviousPage;
    public Button btnNextPage;
    public Button btnClose;

    [HideInInspector]
    public string fileID;
    [HideInInspector]
    public int currPageIndex;

    private readonly List<string> pagePathsList = new List<string>();

    protected override void Awake()
    {
        base.Awake();
        btnPreviousPage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            ShowPage(currPageIndex - 1);
        });
        btnNextPage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            ShowPage(currPageIndex + 1);
        });
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            UIMgr.Ins.Close(UIType.UIEBookControl);
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        fileID = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
        pagePathsList.Clear();
        if (!string.IsNullOrEmpty(fileID) && BookConstants.eBookDictionary.ContainsKey(fileID))
        {
            pagePathsList.AddRange(BookConstants.eBookDictionary[fileID]);
        }
        if (pagePathsList.Count == 0)
        {
            Debugger.Log("UIEBookControl: no pages for e-book " + fileID);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "This e-book has no pages yet.");
            UIMgr.Ins.Close(UIType.UIEBookControl);
            return;
        }
        ShowPage(0);
    }

    /// <summary>Shows the page at index, kept within the first and the last page.</summary>
    private void ShowPage(int index)
    {
        if (pagePathsList.Count == 0)
        {
            return;
        }
        currPageIndex = Mathf.Clamp(index, 0, pagePathsList.Count - 1);
        string path = pagePathsList[currPageIndex];
        if (File.Exists(path))
        {
            Texture2D texture2D = new Texture2D(100, 100);
            texture2D.LoadImage(File.ReadAllBytes(path));
            texture2D.name = Path.GetFileNameWithoutExtension(path);
            imgPage.texture = texture2D;
        }
        else
        {
            Debugger.Log("UIEBookControl: page file missing " + path);
            imgPage.texture = null;
        }
        txtPageNum.text = (currPageIndex + 1) + "/" + pagePathsList.Count;
        btnPreviousPage.interactable = currPageIndex > 0;
        btnNextPage.interactable = currPageIndex < pagePathsList.Count - 1;
    }
}
