/*
 * Component on each placed product object that ties the scene object to its data: the data GUID,
 * the type code, product-library parameters and the wall or column it hangs on. Data lookups go
 * through ShareMethods by myProGUID, and CheckMyProDeleteStatus chooses which lookup decides. The
 * trigger callbacks keep currentOverlapFurs up to date, and Clone gives a copy that lives apart
 * from any object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景中每个产品（家具、门窗洞、腰线、波打线等）物体上的信息：对应的数据GUID、类型、产品参数、所在墙体
/// </summary>
public class FurnitureInfo3D : MonoBehaviour
{
    /// <summary>
    /// 产品的根物体
    /// </summary>
    [HideInInspector]
    public GameObject furniture;
    /// <summary>
    /// 挂靠的墙体（墙上产品、门窗洞），或柱子
    /// </summary>
    [HideInInspector]
    public GameObject parentWall;
    /// <summary>
    /// 产品库数据
    /// </summary>
    public Products dtoParms;
    /// <summary>
    /// FurnitureType：0 产品，1 门，2 窗，3 洞
    /// </summary>
    public int myType;
    public string myProGUID;
    public ProduceSortList myProSort;
    /// <summary>
    /// 新建的品画（挂画类产品）
    /// </summary>
    public bool isNewPinHua;
    public YaoXianDto yaoXianDto;
    public BoDaXianDto boDaXianDto;
    /// <summary>
    /// 当前与本产品重叠的家具
    /// </summary>
    public List<GameObject> currentOverlapFurs = new List<GameObject>();

    /// <summary>
    /// 父级的标签：挂墙的产品为墙体标签，其它为所在节点的标签
    /// </summary>
    public string parentTag
    {
        // Falls back in order: the hosting wall's tag, then the tag of furniture's parent, then
        // this object's parent, and an empty string when none exists.
        get
        {
            if (parentWall != null)
            {
                return parentWall.tag;
            }
            if (furniture != null && furniture.transform.parent != null)
            {
                return furniture.transform.parent.tag;
            }
            return transform != null && transform.parent != null ? transform.parent.tag : string.Empty;
        }
    }

    public RoomProductDto GetMyProductDto()
    {
        return ShareMethods.GetProductDataByGUID(myProGUID);
    }

    public RoomWallDoorDto GetMyDoorDto(bool searchDeleteWall)
    {
        // An empty GUID returns null without searching; the window and hole getters below follow
        // the same pattern.
        if (string.IsNullOrEmpty(myProGUID))
        {
            return null;
        }
        return ShareMethods.searchDoorFromData(myProGUID, searchDeleteWall);
    }

    public RoomWallWindowDto GetMyWinDto(bool searchDeleteWall)
    {
        if (string.IsNullOrEmpty(myProGUID))
        {
            return null;
        }
        return ShareMethods.searchWindowFromData(myProGUID, searchDeleteWall);
    }

    public RoomWallHoleDto GetMyHoleDto(bool searchDeleteWall)
    {
        if (string.IsNullOrEmpty(myProGUID))
        {
            return null;
        }
        return ShareMethods.searchHoleFromData(myProGUID, searchDeleteWall);
    }

    /// <summary>
    /// 对应的数据已删除或已不存在
    /// </summary>
    public bool CheckMyProDeleteStatus()
    {
        // A waist-line or border-line record, when present, decides alone and myType is not
        // consulted.
        if (yaoXianDto != null)
        {
            return yaoXianDto.DeleteStatus == 1;
        }
        if (boDaXianDto != null)
        {
            return boDaXianDto.DeleteStatus == 1;
        }
        // Doors, windows and holes count as deleted when the search, called with false, finds no
        // record. Every other type, Product included, falls through to the product record and its
        // DeleteStatus.
        switch (myType)
        {
            case FurnitureType.WallDoor:
                return GetMyDoorDto(false) == null;
            case FurnitureType.WallWindow:
                return GetMyWinDto(false) == null;
            case FurnitureType.WallHole:
                return GetMyHoleDto(false) == null;
        }
        RoomProductDto pro = GetMyProductDto();
        return pro == null || pro.DeleteStatus == 1;
    }

    /// <summary>
    /// 不挂在物体上的副本，物体被删除后（如换模型下载期间）仍可传递这些信息
    /// </summary>
    public FurnitureInfo3D Clone()
    {
        // References are copied as they are, so the copy shares the same DTOs and objects. Only
        // the overlap list is new, so later trigger events on the original do not change it.
        FurnitureInfo3D re = new FurnitureInfo3D();
        re.furniture = furniture;
        re.parentWall = parentWall;
        re.dtoParms = dtoParms;
        re.myType = myType;
        re.myProGUID = myProGUID;
        re.myProSort = myProSort;
        re.isNewPinHua = isNewPinHua;
        re.yaoXianDto = yaoXianDto;
        re.boDaXianDto = boDaXianDto;
        re.currentOverlapFurs = new List<GameObject>(currentOverlapFurs);
        return re;
    }

    // 与其它家具的碰撞体重叠时记下，离开时去掉
    void OnTriggerEnter(Collider other)
    {
        // Searching parents lets a collider on a child object count for its product; the product
        // itself and repeats are ignored.
        FurnitureInfo3D otherInfo = other.GetComponentInParent<FurnitureInfo3D>();
        if (otherInfo != null && otherInfo != this && otherInfo.furniture != null && otherInfo.furniture != furniture && !currentOverlapFurs.Contains(otherInfo.furniture))
        {
            currentOverlapFurs.Add(otherInfo.furniture);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // No membership check is needed: List.Remove simply returns false when the object is
        // absent.
        FurnitureInfo3D otherInfo = other.GetComponentInParent<FurnitureInfo3D>();
        if (otherInfo != null && otherInfo.furniture != null)
        {
            currentOverlapFurs.Remove(otherInfo.furniture);
        }
    }
}
