/// <summary>
/// Help view the host is asked to show.
/// </summary>
public enum ForUITypeEnum
{
    D2FreeDesignerInterface
}
