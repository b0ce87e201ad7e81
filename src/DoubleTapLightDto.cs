/// <summary>
/// The light the user double-tapped, with the size of its room, handed to the light panels as JSON.
/// </summary>
public class DoubleTapLightDto
{
    public DoubleTapLightDto()
    {
    }

    public LightDto clickLight { get; set; }
    public float roomLength { get; set; }
    public float roomWidth { get; set; }
    public float roomHeight { get; set; }
}
