/*
 * Kinds of floor mark; each member is numbered by its position, with Floor being 0.
 */
namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 地面标记的类型
    /// </summary>
    public enum RoomFloorMarkType
    {
        Floor,
        Ceil,
        Wall,
        Other,
        SmallDoor,
        Pillar,
        AlignWall,
        infoProduct
    }
}
