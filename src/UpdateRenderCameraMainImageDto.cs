/// <summary>
/// A new thumbnail of a saved viewpoint: type "0" a room's, "1" a panorama's, "2" the whole home's.
/// </summary>
public class UpdateRenderCameraMainImageDto
{
    public UpdateRenderCameraMainImageDto()
    {
    }

    public string GUID { get; set; }
    public string type { get; set; }
    public string url { get; set; }
}
