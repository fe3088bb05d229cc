using System;
using System.Collections.Generic;

/// <summary>
/// One NFT picture of the user's wallet.
/// </summary>
[Serializable]
public class CalriNiaNFT
{
    public string name;
    public string image_url;
    public string OpenSeaNFTBuyUrl;
}

/// <summary>
/// The user's NFT pictures.
/// </summary>
[Serializable]
public class CalriNiaNFTCollection
{
    public List<CalriNiaNFT> nfts = new List<CalriNiaNFT>();
}

/// <summary>
/// NFT pictures of the user's land; handed on wherever the collection above is expected.
/// </summary>
[Serializable]
public class MyLandNFTCollection : CalriNiaNFTCollection
{
}
