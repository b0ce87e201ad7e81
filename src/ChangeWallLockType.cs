/// <summary>
/// 墙/点改尺寸时的锁定状态
/// </summary>
public enum ChangeWallLockType
{
    Normal,
    Lock,
    Unlock
}
