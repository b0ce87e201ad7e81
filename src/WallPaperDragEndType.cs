/// <summary>
/// Where a wall paper was dropped when its models are fetched.
/// </summary>
public enum WallPaperDragEndType
{
    Null,
    Wall,
    LiangOrZhuZi,
    YaoXianOnZhuZi,
    YaoXianOnWall,
    ShiGaoXian
}
