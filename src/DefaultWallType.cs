/// <summary>
/// 智能布置时房间的特征墙
/// </summary>
public enum DefaultWallType
{
    ZuiChangQiang,
    MenQiang,
    LinMenQiang_LiMenJin,
    LinMenQiang_LiMenYuan
}
