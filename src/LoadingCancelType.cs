/// <summary>
/// What the cancel button of LoadingPanel does.
/// </summary>
public enum LoadingCancelType
{
    none,
    ShowCancle,
    AIRoomCancle,
    BackTo2D,
    CancelKrPano
}
