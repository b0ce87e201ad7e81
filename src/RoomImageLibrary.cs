/*
 * Plain data containers: RoomImageLibrary groups RoomImage entries with a main image name and a
 * list type, PrintData bundles images, room product lists and house details, and RoomData names
 * one room with its ProductDtos list.
 */
using System.Collections.Generic;

public class RoomImageLibrary
{
    public List<RoomImage> RoomImages = new List<RoomImage>();

    public string MainImageFullName { get; set; }

    public string ListType { get; set; }
}

public class PrintData
{
    public List<RoomImage> RoomImages = new List<RoomImage>(); //房间的效果图，2d截图

    public List<RoomData> RoomList = new List<RoomData>();     //来自房间，主要是房间里全部的产品清单

    public string HouseGUID { get; set; }
    public string SelectedRoom { get; set; }                    //选中的房间GUID
    public string HouseIntroduction { get; set; }         //户型的备注
    public string HouseName { get; set; }
}

/// <summary>
/// 产品购买列表中的房间
/// </summary>
public class RoomData
{
    public List<ProductDtos> ProductsList = new List<ProductDtos>();

    public string Name { get; set; }
    /// <summary>
    /// 套内的GUID
    /// </summary>
    public string GUID { get; set; }
} 
