/// <summary>
/// The help view the host is asked to show, sent as JSON.
/// </summary>
public class ForUITypeDto
{
    public ForUITypeDto()
    {
    }

    public ForUITypeEnum ForUIType { get; set; }
}
