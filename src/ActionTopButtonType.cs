/// <summary>
/// Action of a button in the mobile top menu (ShowMenuControllerDto).
/// </summary>
public enum ActionTopButtonType
{
    DeleteAction,
    ChaiFenAction,
    SizeAction,
    MiniModelMoveAction,
    MiniModelRotationAction,
    MiniModelScaleAction
}
