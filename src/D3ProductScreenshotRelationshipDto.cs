/// <summary>
/// An image of the plan (screenshot, render, panorama, tour): Type 3 a panorama, 5 a tour link.
/// CloudRenderID is the render task and CloudRenderProgress its progress (100 done); statusUpload
/// 0 is not uploaded yet.
/// </summary>
public class D3ProductScreenshotRelationshipDto
{
    public D3ProductScreenshotRelationshipDto()
    {
    }

    public string id { get; set; }
    public string gUID { get; set; }
    public string houseGUID { get; set; }
    public string RoomGUID { get; set; }
    public int Type { get; set; }
    public bool isMainPhoto { get; set; }
    public string downLoadUrl { get; set; }
    public string downLoadAllUrl { get; set; }
    public string SmallImageUrl { get; set; }
    public string CreatTime { get; set; }
    public int statusUpload { get; set; }
    public int CloudRenderID { get; set; }
    public int CloudRenderProgress { get; set; }
    public int CloudRenderImageSize { get; set; }
}
