using System.Collections.Generic;
using MS;
using UnityEngine;

/// <summary>
/// One tab of the 3D library in the object catalog: the user's model files of the tab's type,
/// shown a page at a time. While shown, the catalog's refresh, previous and next buttons work on it
/// and its page label reads "page/pages".
/// </summary>
public class ThreeDLibraryContent : MonoBehaviour
{
    public FileType fileType = FileType.Model3D_Stuff;
    public int quantityPerPage = 12;

    private readonly List<FileData> files = new List<FileData>();
    private int currPageIndex = 1;

    void OnEnable()
    {
        UIObjectModule module = GetComponentInParent<UIObjectModule>(true);
        if (module != null)
        {
            module.currThreeDLibraryContent = this;
            module.ReAddThreeDLibraryBtnsListener();
        }
        RefreshCurrPage3DLibraryData();
    }

    /// <summary>Fetches the user's files again and shows the current page.</summary>
    public void RefreshCurrPage3DLibraryData()
    {
        ToolMgr.Ins.GetSpaceFilesData(fileType, spaceFiles =>
        {
            if (this == null)
            {
                return;
            }
            files.Clear();
            files.AddRange(spaceFiles.data);
            ShowPage(currPageIndex);
        });
    }

    public void UpdateLastPage3DLibraryData()
    {
        if (currPageIndex > 1)
        {
            ShowPage(currPageIndex - 1);
        }
    }

    public void UpdateNextPage3DLibraryData()
    {
        if (currPageIndex < PageCount())
        {
            ShowPage(currPageIndex + 1);
        }
    }

    private int PageCount()
    {
        return Mathf.Max(1, ToolMgr.Ins.CalculateTotalPages(files.Count, quantityPerPage));
    }

    private void ShowPage(int pageIndex)
    {
        currPageIndex = Mathf.Clamp(pageIndex, 1, PageCount());
        ObjectItem.ClearItems(transform);
        int start = (currPageIndex - 1) * quantityPerPage;
        for (int i = start; i < files.Count && i < start + quantityPerPage; i++)
        {
            ObjectItem item = ObjectItem.Create(transform);
            if (item == null)
            {
                break;
            }
            FileData file = files[i];
            item.SetInfo(string.IsNullOrEmpty(file.name) ? file.fileName : file.name, null);
            item.fileData = file;
        }
        UIObjectModule module = GetComponentInParent<UIObjectModule>(true);
        if (module != null && module.currThreeDLibraryContent == this)
        {
            module.textPageIndex.text = currPageIndex + "/" + PageCount();
        }
    }
}
