/// <summary>
/// 拖入墙上的构件种类
/// </summary>
public enum DoorWinHoleEnum
{
    door,
    win,
    hole
}
