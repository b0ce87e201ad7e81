/*
 * Holds the RoomFloorMark record so code that finds the mark object can reach its data.
 */
using UnityEngine;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// 3D地面标记（柱子、地漏等）物体上记录的标记数据
/// </summary>
public class FloorMarkData : MonoBehaviour
{
    public RoomFloorMark myRoomFloorMark;
}
