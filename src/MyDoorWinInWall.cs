/**       
* @file  MyDoorWinInWall.cs
* @brief   
* 存储墙上的门窗
* @date 2018/5/15
* @version V1.0     
*/
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;
using UnityEngine;

/// <summary>
/// One opening on a wall. Which of window, door or hole is set depends on the opening, so the
/// others may be null. marginLeft is its left offset along the wall.
/// </summary>
public class MyDoorWinInWall
{
    public MyDoorWinInWall()
    { 
    }
    /// <summary>
    /// 窗户
    /// </summary>
    public RoomWallWindowDto _myWin { get; set; }
    /// <summary>
    /// 门
    /// </summary>
    public RoomWallDoorDto _myDoor { get; set; }

    /// <summary>
    /// 洞口
    /// </summary>
    public RoomWallHoleDto _myHole { get; set; }
    /// <summary>
    /// 构建的对象
    /// </summary>
    public DoubleFaceAttachment doubleFaceAttachment { get; set; }

    /// <summary>
    /// 左边距
    /// </summary>
    public double marginLeft { get; set; }
}

/// <summary>
/// Points along a wall with a flag for how each one links to the next.
/// </summary>
public class MyDoorWinInWallPoints
{
    /// <summary>
    /// 点，以及点的连接情况
    /// </summary>
    public List<MyDoorWinInWallPointAndRelation> pointsAndRelation = new List<MyDoorWinInWallPointAndRelation>();
}

public class MyDoorWinInWallPointAndRelation
{
    public MyDoorWinInWallPointAndRelation()
    { }

    /// <summary>
    /// 点
    /// </summary>
    public Vector3 point { get; set; }

    public bool nexePointRelation { get; set; }

    /// <summary>
    /// 是否是头
    /// </summary>
    public bool isBegin { get; set; }
   
}

/// <summary>
/// Values for one opening used when ordering openings along a wall: bottom point, left offset,
/// margins to floor and top, and height.
/// </summary>
public class MyDoorWinInWallSortData
{
    public MyDoorWinInWallSortData()
    { }

    /// <summary>
    /// 底部点
    /// </summary>
    public Vector3 bottomPoint { get; set; }

    /// <summary>
    /// 存储数据的对象
    /// </summary>
    public MyDoorWinInWall doorWinData { get; set; }

    /// <summary>
    /// 是否是起点
    /// </summary>
    public bool isBegin { get; set; }

    /// <summary>
    /// 左边
    /// </summary>
    public float mLeft { get; set; }

    public string guid { get; set; }

    /// <summary>
    /// 底边距
    /// </summary>
    public float marginFloor { get; set; }
    /// <summary>
    ///  高度
    /// </summary>
    public float height { get; set; }
    /// <summary>
    /// 顶边距
    /// </summary>
    public float marginTop { get; set; }
    
    
}
