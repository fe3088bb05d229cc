using System;
using System.Collections.Generic;

/// <summary>
/// One file the user uploaded (picture, video, model, bundle, e-book), as the material list returns it.
/// </summary>
[Serializable]
public class FileData
{
    public string id;
    public ulong userId;
    public string name;            // display name
    public string fileName;
    public ulong fileSize;
    public string fileType;        // a FileType name, e.g. "Picture"
    public string description;
    public string url;
    public string seo;
    public string unitPrice;       // price as text
}

/// <summary>
/// Reply of the material list: the user's files.
/// </summary>
[Serializable]
public class SpaceFiles
{
    public int status;
    public string message;
    public double timestamp;
    public List<FileData> data = new List<FileData>();
}

/// <summary>
/// A 3D library model to download; the id is the file id.
/// </summary>
[Serializable]
public class ThreeDLibraryInfo
{
    public string id;
}

/// <summary>
/// One product listing; keyed by materialId, the id of the file it sells.
/// </summary>
[Serializable]
public class SpaceProduct
{
    public long materialId;
    public double unitPrice;
}

/// <summary>
/// Reply of the AI document list of a space (read with JsonUtility): the files uploaded for it.
/// </summary>
[Serializable]
public class AIUploadToESFiles
{
    public int status;
    public string message;
    public double timestamp;
    public List<FileData> data = new List<FileData>();
}

/// <summary>
/// Settings of the desktop file dialog used to pick an upload. No member is read yet.
/// </summary>
[Serializable]
public class OpenFileName
{
}
