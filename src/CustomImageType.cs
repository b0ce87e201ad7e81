/// <summary>
/// How a custom image is laid on a wall or floor: tiled (ZhengPu, PingPu, ZheDier) or centred once (JuZhong).
/// </summary>
public enum CustomImageType
{
    Default,
    ZhengPu,
    PingPu,
    JuZhong,
    ZheDier
}
