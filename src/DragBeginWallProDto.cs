using UnityEngine;

/// <summary>
/// 拖拽开始的时候需要保存的状态,在拖拽开始的时候初始化
/// </summary>
internal class DragBeginWallProDto
{
    /// <summary>
    /// 当前拖拽的写真,实景创建的
    /// </summary>
    public RoomProductDto roomPro;

    /// <summary>
    /// 拖拽开始的时候，写真跟背景图的距离
    /// </summary>
    public float marginBP;

    /// <summary>
    /// 拖拽开始的时候, 墙面产品模型跟墙面定点集的距离
    /// </summary>
    public float marginWall;

    /// <summary>
    /// 墙面产品模型是否已经在墙面的边界集范围内
    /// </summary>
    public bool inWallMeshARoom;
}
