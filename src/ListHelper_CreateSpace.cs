/*
 * Drives two panels for a list: a page bar with previous and next buttons plus a page label, and a
 * refresh panel. Each open method attaches the caller's callbacks and shows its panel; each close
 * method removes every listener and hides it, so an open without a close leaves extra callbacks on
 * the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ListHelper_CreateSpace : MonoBehaviour
{
    [Header("--------翻页--------")]
    public GameObject FlipPage;
    public Button lastPageBtn;
    public Button nextPageBtn;
    public Text pageDisplay;

    [Header("--------刷新--------")]
    public GameObject RefeshPanel;
    public Button refreshBtn;
    
    public void SetPageInfo(string pageInfo)
    {
        pageDisplay.text = pageInfo;
    }

    public void OpenFlipPage(UnityAction lastPageEvent, UnityAction nextPageEvent)
    {
        lastPageBtn.onClick.AddListener(lastPageEvent);
        nextPageBtn.onClick.AddListener(nextPageEvent);
        FlipPage.SetActive(true);
    }

    public void CloseFlipPage()
    {
        lastPageBtn.onClick.RemoveAllListeners();
        nextPageBtn.onClick.RemoveAllListeners();
        FlipPage.SetActive(false);
    }

    public void SetFlipPageButtonState(bool last, bool next)
    {
        lastPageBtn.interactable = last;
        nextPageBtn.interactable = next;
    }

    /// <summary>
    /// CloseRefeshPanel is added after refreshEvent, so one click runs the caller's refresh and
    /// then strips all listeners and hides the panel; each open yields a single refresh.
    /// </summary>
    public void OpenRefeshPanel(UnityAction refreshEvent)
    {
        refreshBtn.onClick.AddListener(refreshEvent);
        refreshBtn.interactable = true;
        refreshBtn.onClick.AddListener(CloseRefeshPanel);
        RefeshPanel.SetActive(true);
    }

    public void CloseRefeshPanel()
    {
        refreshBtn.onClick.RemoveAllListeners();
        RefeshPanel.SetActive(false);
    }
}
