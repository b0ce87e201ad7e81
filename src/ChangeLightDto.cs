/// <summary>
/// A change of a light's settings, sent as JSON from the light panels; ChangeType names the change.
/// </summary>
public class ChangeLightDto
{
    public ChangeLightDto()
    {
    }

    public string ChangeType { get; set; }
    public string size { get; set; }
    public double marginFloor { get; set; }
    public int brightness { get; set; }
    public string color { get; set; }
    public bool userTemperature { get; set; }
    public int temperature { get; set; }
    public bool isOff { get; set; }
    public float angle { get; set; }
    public float angleX { get; set; }
    public float angleZ { get; set; }
    /// <summary>
    /// Apply the change to every light of the same type.
    /// </summary>
    public bool isUseAll { get; set; }
}
