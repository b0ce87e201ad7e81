/// <summary>
/// 默认房型
/// </summary>
public enum CreateRoomType
{
    /// <summary>
    /// RoomTypeNone has value 0, the default of any unset field of this type.
    /// </summary>
    RoomTypeNone,
    RoomTypeRect,
    RoomTypeL,
    RoomTypeConvex,
    RoomTypeLMirror,
    RoomTypeConvexMirror,
    RoomTypeConcave,
    RoomTypeCross
}
