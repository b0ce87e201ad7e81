/// <summary>
/// 2D 尺寸线与墙线的衔接状态；每次清空户型时换成新对象
/// </summary>
public class OnWallLineJoint
{
}
