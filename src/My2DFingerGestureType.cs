/// <summary>
/// 2D 手势类型
/// </summary>
public enum My2DFingerGestureType
{
    My2DOneTap,
    My2DDoubleTap,
    My2DDrag,
    My2DFingerDown,
    My2DLongPress
}
