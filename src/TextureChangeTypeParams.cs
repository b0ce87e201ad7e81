/**       
* @file  TextureChangeTypeParams.cs
* @brief   
* 材质对应的参数
* @date 2016/05/07
* @version V1.0     
*/
using System;
using UnityEngine;

/// <summary>
/// A material change: the method name plus its parameter bag.
/// </summary>
public class ChangeType
{
    public ChangeType()
    { }
    #region 属性
    public String methodType { get; set; }
    /// <summary>
    /// Each new ChangeType gets its own Params, but Clone does not copy it.
    /// </summary>
    public Params paramsAry = new Params();
    #endregion


    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares paramsAry with the original, and edits to
    /// its params show in both.
    /// </summary>
    public ChangeType Clone()
    {
        return (ChangeType)this.MemberwiseClone();
    }
}

/// <summary>
/// Links a screenshot to its image URLs and cloud-render status.
/// </summary>
public class AddScreenshotRelationship
{
    public AddScreenshotRelationship()
    {
    }

    public string gUID { get; set; }
    public string downLoadUrl { get; set; }
    public string SmallImageUrl { get; set; }
    public int Type { get; set; }
    public int CloudRenderID { get; set; }
    public int CloudRenderProgress { get; set; }
    public int CloudRenderImageSize { get; set; }
}

/// <summary>
/// Pairs a room GUID with its room type id for panoramas.
/// </summary>
public class PanoRoomType
{
    public PanoRoomType()
    {

    }

    public string RoomGUID { get; set; }
    public int RoomTypeId { get; set; }

}

/// <summary>
/// One bag of settings shared by many features. Unset numbers read 0, unset strings read null, and
/// unset bools read false.
/// </summary>
public class Params
{
    public Params()
    { }

    #region 产品产品信息参数

    /// <summary>
    /// 产品产品的ID
    /// </summary>
    public String productID { get; set; }


    /// <summary>
    /// 镜面只能有none horizon vertical，是一个字符串类型不是bool类型
    /// </summary>
    public string MirrorValue { get; set; }

    /// <summary>
    /// 产品产品的旋转角度
    /// </summary>
    public Double angle { get; set; }

    /// <summary>
    /// 产品产品的房间高度
    /// </summary>
    public Double RoomHeight { get; set; }

    /// <summary>
    /// 产品产品的长度
    /// </summary>
    public Double length { get; set; }
    /// <summary>
    /// 产品产品的宽度
    /// </summary>
    public Double width { get; set; }
    /// <summary>
    /// 产品产品的高度
    /// </summary>
    public Double height { get; set; }
    /// <summary>
    /// 产品产品距地间距
    /// </summary>
    public Double margin { get; set; }
    /// <summary>
    /// 产品产品厚度(高度轴)
    /// </summary>
    public Double Thickness { get; set; }
    #endregion

    #region 产品产品信息参数
   
    /// <summary>
    /// 产品产品类型包括：壁纸,墙漆,气泡玻璃
    /// </summary>
    public String changeType { get; set; }

    /// <summary>
    /// 产品产品的属性,工
    /// </summary>
    public int isBeFullOf { get; set; }
    #endregion

    #region 灯光属性

    /// <summary>
    /// 灯光的强度范围
    /// </summary>
    public Double LightValue { get; set; }
    /// <summary>
    /// 灯光的范围
    /// </summary>
    public Double rangeValue { get; set; }
    /// <summary>
    /// 灯光的亮度
    /// </summary>
    public Double intensityValue { get; set; }

    #endregion

    #region 全景漫游参数

    /// <summary>
    /// 包括平铺、立体铺装这些内容，而且生成效果图后，此guid无效
    /// </summary>
    public int MakeupID { get; set; }

    /// <summary>
    /// 3ds,lwo,dxf这些格式，针对模型的
    /// </summary>
    public int ModelID { get; set; }

    /// <summary>
    /// 0:无平铺
    /// 1:平铺
    /// </summary>
    public int isPingPu
    {
        // Stored as a plain int, so nothing here limits it to 0 or 1.
        set;
        get;
    }

    /// <summary>
    /// 是否为正铺，0：偏铺，1：正铺
    /// </summary>
    public int isZhengPu
    {
        // As with isPingPu, any int is accepted; only 0 and 1 carry meaning.
        set;
        get;
    }
    /// <summary>
    /// 是否为局中,主要包括地砖天花板等偏铺居中，因为纹理会算出1.57，-1.57.3.14
    /// </summary>
    public int isJuZhong
    {
        // Another 0/1 style int with no range check.
        set;
        get;
    }
    #endregion

    public int roomStyleID { get; set; }
    #region 方案导出参数

    /// <summary>
    /// These three fields are used for scheme export.
    /// </summary>
    public int romeTypeCode { get; set; }
    public string RoomName { get; set; }
    public int Customindex { get; set; }
    #endregion

    #region 产品信息接口参数
    /// <summary>
    /// 0 正常产品产品，2跨平台打开暂时没有的产品产品
    /// </summary>
    public int PriceID { get; set; }

    #endregion
    #region 个人中心喜爱的产品参数

    /// <summary>
    /// 个人中心喜爱的产品，1为没有权限使用全部产品，0为可以使用全部产品
    /// </summary>
    public int isUseAllRoom { get; set; }
    #endregion

    #region 施工图参数

    /// <summary>
    /// 判断此参数，来显示铺贴生成
    /// </summary>
    public bool CanChange { get; set; }
    

    #endregion
     

    /// <summary>
    /// 灯光色
    /// </summary>
    public string color { get; set; }

    /// <summary>
    /// 是否可编辑，如包装方式产品皆不可编辑！
    /// </summary>
    public bool isCanEdit { get; set; }

    /// <summary>
    /// 产品全套GUID
    /// </summary>
    public string SolutionGUID { get; set; }

    /// <summary>
    /// 房间唯一标示
    /// </summary>
    public string RoomGUID { get; set; }

    /// <summary>
    /// A free GUID string with no format check.
    /// </summary>
    public string TargetGUID { get; set; }

    /// <summary>
    /// 0为不可删除，1为可以删除，用于2锁定属性
    /// </summary>
    public int canDelete { get; set; }

    /// <summary>
    /// 全部产品里的返回产品时使用的搜索值
    /// </summary>
    public string UserCompanyRange { get; set; }

    /// <summary>
    /// 跨平台序列化时使用的GID
    /// </summary>
    public string roomProductGUID { get; set; }

    /// <summary>
    /// 一般户型界使用的DB存储的底图ID
    /// </summary>
    public string GuiZaoNiTuAnImageURL { get; set; }

    /// <summary>
    /// 判断是否为简装版
    /// </summary>
    public bool isMiniVersion { get; set; }

    /// <summary>
    /// 子产品ID 
    /// </summary>
    public int ChildProductID { get; set; }

}

public class FurnitureData
{


    /// <summary>
    /// 产品产品唯一编号
    /// </summary>
    public string GUID { get; set; }

    public Vector2 furLocation;

    public float marginFloor;
}
