/*
 * Plain data holder for a product: eight private fields, each exposed by a get/set property that
 * reads and writes it with no checks or conversion.
 */
using UnityEngine;

public class ProductModel 
{
    /// <summary>
    /// Price and amount are kept as strings, so any arithmetic on them needs parsing first.
    /// </summary>
    private string productName;
    private string productPrice;
    private string productAmount;
    private string createTime;
    private string productUUID;
    private string materialId;
    private string fileName;
    /// <summary>
    /// isVirtualProd is the only non-string field and is false until set.
    /// </summary>
    private bool isVirtualProd;
    /// <summary>
    /// The properties do nothing beyond storage, so null is stored and returned as given.
    /// </summary>
    public string ProductName
    {
        get
        {
            return productName;
        }
        set
        {
            productName = value;
        }
    }
    public string ProductPrice
    {
        get
        {
            return productPrice;
        }
        set
        {
            productPrice = value;
        }
    }
     public string ProductAmount
    {
        get
        {
            return productAmount;
        }
        set
        {
            productAmount = value;
        }
    }

    public string CreateTime
    {
        get
        {
            return createTime;
        }
        set
        {
            createTime = value;
        }
    }

    public string ProductUUID
    {
        get
        {
            return productUUID;
        }
        set
        {
            productUUID = value;
        }
    }
    public string MaterialId
    {
        get
        {
            return materialId;
        }
        set
        {
            materialId = value;
        }
    }
    public string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            fileName = value;
        }
    }
    public bool IsVirtualProd
    {
        get
        {
            return isVirtualProd;
        }
        set
        {
            isVirtualProd = value;
        }
    }
}
