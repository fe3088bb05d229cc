using System;
using System.Collections.Generic;
using MS;
using UnityEngine;

/// <summary>
/// One tab of the object catalog: lists the user's files of the tab's type (pictures, e-books, ...)
/// when shown, or the NFT pictures of the user's land handed to it.
/// </summary>
public class ObjectContent : MonoBehaviour
{
    public ObjectType objectType;

    // Entries by file id (or NFT name), so a refresh does not list a file twice.
    private readonly Dictionary<string, ObjectItem> itemsDict = new Dictionary<string, ObjectItem>();

    void OnEnable()
    {
        // Tabs whose type is also a file type list the user's files of that type.
        if (objectType != ObjectType.ObjNFTPict && Enum.TryParse(objectType.ToString(), out FileType fileType))
        {
            ToolMgr.Ins.GetSpaceFilesData(fileType, OnFilesData);
        }
    }

    private void OnFilesData(SpaceFiles spaceFiles)
    {
        if (this == null || spaceFiles == null)
        {
            return;
        }
        foreach (FileData file in spaceFiles.data)
        {
            if (file == null || string.IsNullOrEmpty(file.id) || itemsDict.ContainsKey(file.id))
            {
                continue;
            }
            ObjectItem item = ObjectItem.Create(transform);
            if (item == null)
            {
                return;
            }
            item.SetInfo(string.IsNullOrEmpty(file.name) ? file.fileName : file.name, null);
            itemsDict.Add(file.id, item);
        }
    }

    /// <summary>Adds an entry for each NFT picture not listed yet.</summary>
    public void CreateUIObjectNFTPictItems(MyLandNFTCollection myLandNFTCollection)
    {
        if (myLandNFTCollection == null)
        {
            return;
        }
        foreach (CalriNiaNFT nft in myLandNFTCollection.nfts)
        {
            if (nft == null || string.IsNullOrEmpty(nft.name) || itemsDict.ContainsKey(nft.name))
            {
                continue;
            }
            ObjectItem item = ObjectItem.Create(transform);
            if (item == null)
            {
                return;
            }
            item.SetInfo(nft.name, null);
            itemsDict.Add(nft.name, item);
        }
    }
}
