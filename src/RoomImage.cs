/*
 * Holds the details of one picture as plain properties with no behaviour: its paths, its room and
 * house identifiers, its type, creation time and room type, and the identifier, progress and size
 * of its cloud render.
 */
using System;
using UnityEngine;

/// <summary>
/// 选中图片的信息
/// </summary>
public class RoomImage
{
    public RoomImage()  { }

    public string imagepath { get; set; }

    public string SmallImageUrl { get; set; }
    /// <summary>
    /// 房间的GUID，在全部图片列表中不使用
    /// </summary>
    public string RoomGUID { get; set; }

    /// <summary>
    /// 图片的ID，在方案详情切换室内图的使用，此ID为户型图的GUID,在户型界面点击室内效果图，其他图片时候使用
    /// </summary>
    public string imageID { get; set; }

    /// <summary>
    /// 图片的ID，在截图还原图片的确认保存按钮里使用
    /// </summary>
    public int Type { get; set; }

    /// <summary>
    /// 图片显示所用的固定社meidaDb的ID
    /// 主要用于方便使用
    /// </summary>
    public string HouseGUID { get; set; }

    public string CreatTime { get; set; }

    public int RoomTypeId { get; set; }

    public string roomTypeName { get; set; }

    public int CloudRenderID { get; set; }
    public int CloudRenderProgress { get; set; }
    public int CloudRenderImageSize { get; set; }


}
