using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One 2D editor undo/redo step; which fields are filled depends on type.
/// </summary>
public class My2DUndoAndRedoData
{
    public UndoOrRedoType type { set; get; }      //数据类型

    public Vector3 firstPoint;       //墙绘制的时候 第一次点击的点
    public Vector3 secondPoint;     //墙绘制的时候 第二次点击的点
    public RoomPointDto pointDto { set; get; }     //点
    public RoomPointDto currentPointDto { set; get; }  //当前点  //更改墙体时记录
    public RoomWallDto currentWallDto { set; get; }   //更改点时记录
    public RoomWallDto wallDto { set; get; }     //墙体
    public RoomDto roomDto { set; get; }         //房间
    public RoomProductDto productDto { set; get; }     //产品
    public RoomWallDoorDto doorDto { set; get; }     //门
    public RoomWallWindowDto winDto { set; get; }     //窗
    public RoomWallHoleDto holeDto { set; get; }     //孔洞
    public RoomProductDto beddingDto { set; get; }     //垫脚线
    public RoomProductDto lastBeddingDto { set; get; }     //上一个垫脚线
    /// <summary>
    /// Snapshot of the plan as JSON for changes that are easier to restore as a whole.
    /// </summary>
    public string athenaJsonStr;      //平面数据json     一般用于在           房间  （新建，删除）                                          需要更改房间属性               在盒装橱柜 修改 高度或地板高度时记录
    public string drawRoomLastPointGUID;      //绘制房间的最后一个点的GUID    记录该数据用于 移除该点旁边相连点 解决绘制房间时撤销出现问题
    /// <summary>
    /// The add and delete lists are created up front, so a restore can iterate them even when they
    /// are empty.
    /// </summary>
    public List<RoomPointDto> addPoints = new List<RoomPointDto>();    //绘制房间时产生的新点（主要是斜墙会继续产生点）
    public List<RoomPointDto> delPoints = new List<RoomPointDto>();     //删除房间或墙或点 时关联的点
    /// <summary>
    /// delPointGObjs and delWallGObjs keep live GameObject references, so this record is valid only
    /// while those objects still exist.
    /// </summary>
    public List<GameObject> delPointGObjs = new List<GameObject>();      //删除房间或墙或点 时关联的GameObjects
    public List<RoomWallDto> addWalls = new List<RoomWallDto>();      //绘制房间时产生的新墙体
    public List<RoomWallDto> delWalls = new List<RoomWallDto>();       //删除房间或墙或点 时关联的墙体
    public List<GameObject> delWallGObjs = new List<GameObject>();      //删除房间或墙或点 时关联的GameObjects
    public List<RoomProductDto> delProducts = new List<RoomProductDto>();   //删除房间或墙或点 时关联的产品（房间天花板上的产品，墙上的产品）
    public List<HouseGroupProduct> houseGroupProList = new List<HouseGroupProduct>();    //群组产品
    public List<RoomProductDto> onCurrentProducts = new List<RoomProductDto>();      //查找当前产品
    public List<RoomDto> currentRooms = new List<RoomDto>();      //当前房间
    public List<BoDaXianDto> currentRoomBodaXian = new List<BoDaXianDto>();           //查找当前波打线 查找需要被撤销的一些波打线用于修改波打线所在的所有产品的GroupJson 主要用于更改点位置时用
    /// <summary>
    /// These list properties are not initialized, so they stay null unless they are set.
    /// </summary>
    public List<string> proDtoJsonList { set; get; }          //产品数据列表（多个） 一般用于在更改过点、墙之后  联动需要更改长度和位置的橱柜及橱柜上的产品
    public List<string> groupDtosJson { set; get; }          //产品群组列表（多个）  BoDaXian在加入多个产品群组上使用 用于更改点位置时用
    public HouseGroupProduct houseGroupPro { set; get; }     //草图大师橱柜群组或波打线定位组范围产品 
    public HouseProAround houseProAround { set; get; }    //供草图大师橱柜旋转和拉伸恢复时使用
    public List<string> proGUIDList { set; get; }    //草图大师吊顶恢复时使用
}
