using System.Collections.Generic;

/// <summary>
/// What a product model request carries to its callback: the dropped item, its product and where
/// it went.
/// </summary>
public class CallModelAPIUserInfo
{
    public CallModelAPIUserInfo()
    {
    }

    public string GUIDStr { get; set; }
    public string proIDStr { get; set; }
    public WallPaperDragEndType wallPaperDragEndType { get; set; }
    public List<string> createdGObjNames { get; set; }
}
