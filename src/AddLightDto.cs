/// <summary>
/// A light dropped into the 3D view, sent as JSON by the host; pos is the screen position "x_y".
/// </summary>
public class AddLightDto
{
    public AddLightDto()
    {
    }

    public string LightType { get; set; }
    public string intensityType { get; set; }
    public int brightness { get; set; }
    public string color { get; set; }
    public string pos { get; set; }
}
