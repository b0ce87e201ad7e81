/*
 * Describes one placed product: identity, category, size and position strings, material data and a
 * parent-child placement link. A product's children are kept in OnProductGUIDList, and each child
 * points back through UpProductGUID. addProToOnProductGUIDList and delProToOnProductGUIDList
 * update both sides together, and setOldOnProductsGUIDToList converts the comma-separated
 * OnProductsGUID into that list. Category checks compare categoryID with fixed IDs or with
 * category lists held by DrawRoomScript.
 */
using UnityEngine;
using System;

using Newtonsoft.Json;
using System.Collections.Generic;

public class RoomProductDto
{
    /// <summary>
    /// These three members start as new objects, unlike OnProductGUIDList, which stays null until a
    /// placement method creates it.
    /// </summary>
    public ProductFloorDto ProductFloor = new ProductFloorDto();
    public List<YaoXianDto> zhuZiYaoXianList = new List<YaoXianDto>();
    public List<RoomProductMiniModelChangeMat> miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();

    /// <summary>
    /// Gives the listed string properties empty strings instead of null. Others, such as id,
    /// RoomDtoGuid and OnProductsGUID, stay null, and numbers stay 0.
    /// </summary>
    public RoomProductDto()
    {
        this.gUID = string.Empty;
        this.productID = string.Empty;
        this.categoryID = 0;
        this.productCompanyID = string.Empty;
        this.productPriceID = string.Empty;
        this.originalSize = string.Empty;
        this.realSize = string.Empty;
        this.coordinate = string.Empty;
        this.FlipStatus = string.Empty;
        this.wallGUID = string.Empty;
        this.productRootID = string.Empty;
        this.ProductDtoTextureURL = string.Empty;
        this.MakeupID = string.Empty;
        this.ModelID = string.Empty;
        this.UpProductGUID = string.Empty;
        this.BeddingGUID = string.Empty;
        this.PriceOptionalDetailGUID = string.Empty;
        this.PriceOptionDetailID = string.Empty;
        this.GroupGUID = string.Empty;
    }

    public bool IsNullOrDeleted()
    {
        // True when DeleteStatus is 1.
        if (this == null || this.DeleteStatus == 1)
        {
            return true;
        }
        return false;
    }

    public RoomProductDto Clone()
    {
        // MemberwiseClone is shallow: ProductFloor, the two lists and OnProductGUIDList are shared
        // between copy and original, so adding a child to one shows in the other.
        return (RoomProductDto)this.MemberwiseClone();
    }

    public string id
    {
        get;
        set;
    }

    public string gUID
    {
        get;
        set;
    }
    public string RoomDtoGuid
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
    public string productCompanyID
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
    public string coordinate
    {
        get;
        set;
    }
    public string FlipStatus
    {
        get;
        set;
    }
    public int isPendant
    {
        get;
        set;
    }
    public string wallGUID
    {
        get;
        set;
    }
    public double lightRange
    {
        get;
        set;
    }
    public double lightness
    {
        get;
        set;
    }
    public int isMaterial
    {
        get;
        set;
    }
    public int isInSaling
    {
        get;
        set;
    }
    public double angle
    {
        get;
        set;
    }
    public double marginFloor
    {
        get;
        set;
    }
    public double marginLeft
    {
        get;
        set;
    }
    public string productTimeStamp
    {
        get;
        set;
    }
    public int productOverdue
    {
        get;
        set;
    }
    public string productRootID
    {
        get;
        set;
    }
    public string ProductDtoTextureURL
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
    public string UpProductGUID
    {
        get;
        set;
    }
    /// <summary>
    /// Child GUIDs in comma-separated form; setOldOnProductsGUIDToList empties it after reading, so
    /// it is consumed once.
    /// </summary>
    public string OnProductsGUID
    {
        get;
        set;
    }
    /// <summary>
    /// Child product GUIDs. The add and delete methods keep each child's UpProductGUID in step with
    /// this list.
    /// </summary>
    public List<string> OnProductGUIDList
    {
        get;
        set;
    }
    public string BeddingGUID
    {
        get;
        set;
    }
    public string PriceOptionalDetailGUID
    {
        get;
        set;
    }
    public string PriceOptionDetailID
    {
        get;
        set;
    }
    public string GroupGUID
    {
        get;
        set;
    }
    public int isUserCreate
    {
        get;
        set;
    }
    public int RelationProductID
    {
        get;
        set;
    }
    public string liangZhuTexProID
    {
        get;
        set;
    }
    public string liangZhuTexProImgDownloadURL
    {
        get;
        set;
    }
    public int liangZhuTexProTexWidth
    {
        get;
        set;
    }
    public int liangZhuTexProTexHeight
    {
        get;
        set;
    }
    public int canDelete
    {
        get;
        set;
    }
    public string onZhuZiGUID
    {
        get;
        set;
    }
    public string onZhuZiMeshName
    {
        get;
        set;
    }
    public string zhuZiTiJiaoXianID
    {
        get;
        set;
    }
    public int zhuZiTiJiaoXianHeight
    {
        get;
        set;
    }
    public string zhuZiDingXianID
    {
        get;
        set;
    }
    public int zhuZiDingXianHeight
    {
        get;
        set;
    }
    public string guiZaoNiSuCaiColor
    {
        get;
        set;
    }
    public int GuiZaoNiLayer
    {
        get;
        set;
    }
    public double GuiZaoNiAngel
    {
        get;
        set;
    }
    public bool isMiniVersion
    {
        get;
        set;
    }
    public bool RenderCanPassLight
    {
        get;
        set;
    }//是否能透光
    public bool IsChangeHeight
    {
        get;
        set;
    }

    public bool checkHangCeilling()
    {
        // True only for the five category IDs listed here; any other categoryID gives false.
        if (this.categoryID == 7333 || this.categoryID == 3305 || this.categoryID == 10110 || this.categoryID == 7396 || this.categoryID == 22300)
        {
            return true;
        }
        return false;
    }
    public bool checkOnTheWall()
    {
        // categoryID is converted to its decimal string before the lookup, so wallCategorys must
        // hold IDs in that form.
        if (DrawRoomScript.drawRoomScript.wallCategorys.Contains(this.categoryID.ToString()))
        {
            return true;
        }
        return false;
    }
    public bool checkIsModelingWall()
    {
        // The same string lookup as checkOnTheWall, against modelingWallCategorys instead.
        if (DrawRoomScript.drawRoomScript.modelingWallCategorys.Contains(this.categoryID.ToString()))
        {
            return true;
        }
        return false;
    }
    //设置摆放的产品
    public void setOldOnProductsGUIDToList()
    {
        if (this != null)
        {
            if (this.OnProductGUIDList == null)
            {
                this.OnProductGUIDList = new List<string>();
            }
        }
        if (this != null)
        {
            // Runs only when OnProductsGUID is not empty. Its comma-separated GUIDs are processed
            // and the string is then cleared. Empty pieces and GUIDs already in OnProductGUIDList
            // are skipped in both branches.
            if (!string.IsNullOrEmpty(this.OnProductsGUID))
            {
                HouseGroupProduct levelProduct = null;
                HouseGroupProduct liveTopLevelProduct = null;

                // The branch depends on whether GroupController finds this product inside a group
                // with a top-level group. If it does, each listed product that exists is passed to
                // delProToOnProductGUIDList, which clears its UpProductGUID, instead of being
                // added as a child.
                GroupController.Instance.GetProductInGroupAndLevel1Group(gUID, out levelProduct, out liveTopLevelProduct);
                if (levelProduct != null && liveTopLevelProduct != null)//注：产品放组内要取逻辑产品父级
                {
                    string[] arr = this.OnProductsGUID.Split(new char[] { ',' });
                    if (arr.Length > 0)
                    {
                        foreach (string tempOnGUID in arr)
                        {

                            if (string.IsNullOrEmpty(tempOnGUID))
                            {
                                continue;
                            }
                            if (OnProductGUIDList.Contains(tempOnGUID))
                            {
                                continue;
                            }
                            RoomProductDto childPro = ShareMethods.GetProductDataByGUID(tempOnGUID);
                            if (childPro != null)
                            {
                                this.delProToOnProductGUIDList(childPro);
                            }

                        }
                    }
                    this.OnProductsGUID = string.Empty;
                }
                else
                {
                    // Outside a group the GUIDs are appended in order. Example: "a,,b,a" with an
                    // empty list adds a and then b; the empty piece and the second a are skipped.
                    string[] arr = this.OnProductsGUID.Split(new char[] { ',' });
                    if (arr.Length > 0)
                    {
                        foreach (string tempOnGUID in arr)
                        {
                            if (string.IsNullOrEmpty(tempOnGUID))
                            {
                                continue;
                            }
                            if (OnProductGUIDList.Contains(tempOnGUID))
                            {
                                continue;
                            }
                            OnProductGUIDList.Add(tempOnGUID);
                        }
                    }
                    this.OnProductsGUID = string.Empty;
                }

            }
        }
    }
    public void addProToOnProductGUIDList(RoomProductDto _pro)
    {
        // Makes _pro a child of this product. It first detaches _pro from the product named by its
        // current UpProductGUID, then adds its gUID here once and points its UpProductGUID at this
        // product. Re-adding to the same parent detaches and re-adds, which moves the GUID to the
        // end of the list.
        RoomProductDto upPro = ShareMethods.GetProductDataByGUID(_pro.UpProductGUID);
        if (upPro != null)
        {
            upPro.delProToOnProductGUIDList(_pro);
        }

        if (this != null)
        {
            if (this.OnProductGUIDList == null)
            {
                this.OnProductGUIDList = new List<string>();
            }
        }
        if (this != null)
        {
            if (_pro != null)
            {
                if (!this.OnProductGUIDList.Contains(_pro.gUID))
                {
                    this.OnProductGUIDList.Add(_pro.gUID);
                }

                _pro.UpProductGUID = this.gUID;
            }
        }
    }
    public void delProToOnProductGUIDList(RoomProductDto _pro)
    {
        // Removes _pro's gUID from this list if present, and sets _pro.UpProductGUID to null
        // whether or not it was listed.
        if (this != null)
        {
            if (this.OnProductGUIDList == null)
            {
                this.OnProductGUIDList = new List<string>();
            }
        }
        if (this != null)
        {
            if (_pro != null)
            {
                if (this.OnProductGUIDList.Contains(_pro.gUID))
                {
                    this.OnProductGUIDList.Remove(_pro.gUID);
                }

                _pro.UpProductGUID = null;
            }
        }
    }
    //替换摆放产品的guid
    public void replaceOnProductGUIDList(string oldGUID, string newGUID)
    {
        if (this != null)
        {
            if (this.OnProductGUIDList == null)
            {
                this.OnProductGUIDList = new List<string>();
            }
        }
        if (this != null)
        {
            // Only an existing oldGUID triggers a change. newGUID is appended at the end rather
            // than taking oldGUID's place, and is not added twice. No child's UpProductGUID is
            // changed here.
            if (this.OnProductGUIDList.Contains(oldGUID))
            {
                this.OnProductGUIDList.Remove(oldGUID);
                if (!this.OnProductGUIDList.Contains(newGUID))
                {
                    this.OnProductGUIDList.Add(newGUID);
                }
            }
        }
    }
    public void clearOnProductGUIDList()
    {
        // Unlinks every child. Each child that resolves gets an empty-string UpProductGUID,
        // whereas delProToOnProductGUIDList sets null. Then the list and OnProductsGUID are
        // emptied.
        if (this != null)
        {
            this.OnProductsGUID = string.Empty;
            if (this.OnProductGUIDList == null)
            {
                this.OnProductGUIDList = new List<string>();
            }
            foreach (string tempGUID in OnProductGUIDList)
            {
                RoomProductDto childP = ShareMethods.GetProductDataByGUID(tempGUID);
                if (childP != null)
                {
                    childP.UpProductGUID = string.Empty;
                }
            }
            this.OnProductGUIDList.Clear();
        }
    }
    /// <summary>
    /// 设置产品的垂直偏移
    /// </summary>
    /// <param name="num"></param>
    public void setProMarginFloor(float num)
    {
        if (this != null)
        {
            // The float is widened to double for both the comparison and the stored value, so 0.1f
            // is stored as about 0.10000000149.
            if (marginFloor != num)
            {
                marginFloor = num;
            }
        }
    }
    public void setProMarginFloor(double num)
    {
        if (this != null)
        {
            if (marginFloor != num)
            {
                marginFloor = num;
            }
        }
    }
    //处理物理树组件和修改过偏移高度的情况
    public void HandleSetProMarginFloor(double num)
    {
        if (this != null)
        {
            // IsChangeHeight is set only when the value actually changes, and nothing in this
            // class sets it back to false.
            if (marginFloor != num)
            {
                this.IsChangeHeight = true;
                marginFloor = num;
            }
        }
    }
}
/// <summary>
/// Material override for one named sub-model: library and category IDs, a diffuse image URL, an RGB
/// color, default and current size, and texture offset and angle.
/// </summary>
public class RoomProductMiniModelChangeMat
{
    public RoomProductMiniModelChangeMat()
    {

    }
    public RoomProductMiniModelChangeMat Clone()
    {
        // Shallow copy; every member is a string or a number, so editing the copy leaves the
        // original unchanged.
        return (RoomProductMiniModelChangeMat)this.MemberwiseClone();
    }

    public string subModelMatName
    {
        get;
        set;
    }
    public int matLibraryID
    {
        get;
        set;
    }
    public int matCategoryID
    {
        get;
        set;
    }
    public string DiffuseUrl
    {
        get;
        set;
    }
    public string RGBColor
    {
        get;
        set;
    }
    public int deffaultSizeWidth
    {
        get;
        set;
    }
    public int deffaultSizeHeight
    {
        get;
        set;
    }
    public int sizeWidth
    {
        get;
        set;
    }
    public int sizeHeight
    {
        get;
        set;
    }
    public double texOffsetX
    {
        get;
        set;
    }
    public double texOffsetY
    {
        get;
        set;
    }
    public double TexAngle
    {
        get;
        set;
    }
}
