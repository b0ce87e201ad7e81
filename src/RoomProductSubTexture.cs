/*
 * Holds texture data for one named sub-part of a room product. It links to the product and room by
 * GUID and carries product and price identifiers, sizes, a layer, texture tiling and offset, a
 * change-color GUID and a soft-delete flag.
 */
using UnityEngine;

public class RoomProductSubTexture
{
    public RoomProductSubTexture()
    {
    }
    public RoomProductSubTexture Clone()
    {
        // MemberwiseClone copy; every member is a string, number or bool, so editing the copy
        // leaves the original unchanged.
        return (RoomProductSubTexture)this.MemberwiseClone();
    }


    public string gUID
    {
        get;
        set;
    }
    public string subName
    {
        get;
        set;
    }
    public string roomProductGUID
    {
        get;
        set;
    }
    public string roomGUID
    {
        get;
        set;
    }
    public int myLayer
    {
        get;
        set;
    }
    public string productID
    {
        get;
        set;
    }
    public int categoryID
    {
        get;
        set;
    }
    public string productPriceID
    {
        get;
        set;
    }
    public double price
    {
        get;
        set;
    }
    public string originalSize
    {
        get;
        set;
    }
    public string realSize
    {
        get;
        set;
    }
    public int DeleteStatus
    {
        get;
        set;
    }
    public string ModelID
    {
        get;
        set;
    }
    public string MakeupID
    {
        get;
        set;
    }
    public double TexTilingX
    {
        get;
        set;
    }
    public double TexTilingY
    {
        get;
        set;
    }
    public double TexOffsetX
    {
        get;
        set;
    }
    public double TexOffsetY
    {
        get;
        set;
    }
    public string ChangeColorGUID
    {
        get;
        set;
    }
    public string GuiZaoNiTuAnImageURL
    {
        get;
        set;
    }
    public bool isPuMan
    {
        get;
        set;
    }//拼接类型
}
