/// <summary>
/// Which mobile top menu is shown (ShowMenuControllerDto).
/// </summary>
public enum ActionTopViewType
{
    WallEditType,
    ClickSplitPointType,
    MiniModelClickType
}
