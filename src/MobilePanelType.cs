/// <summary>
/// Panels combined by PanelManger on mobile.
/// </summary>
public enum MobilePanelType
{
    MobileGuid
}
