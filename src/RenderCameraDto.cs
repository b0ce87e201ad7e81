/// <summary>
/// A saved render viewpoint: the 3D camera's position, rotation, field of view and near plane, its
/// orbit target, distance, yaw and pitch, the image resolution and the viewpoint's thumbnail.
/// </summary>
public class RenderCameraDto
{
    public RenderCameraDto()
    {
    }

    public string GUID { get; set; }
    public double localPositionX { get; set; }
    public double localPositionY { get; set; }
    public double localPositionZ { get; set; }
    public double rotateX { get; set; }
    public double rotateY { get; set; }
    public double rotateZ { get; set; }
    public double fieldOfView { get; set; }
    public double clippingPlanes { get; set; }
    public double targetLocalPositionX { get; set; }
    public double targetLocalPositionY { get; set; }
    public double targetLocalPositionZ { get; set; }
    public double idealDistance { get; set; }
    public double idealYaw { get; set; }
    public double idealPitch { get; set; }
    public int imageResolutionID { get; set; }
    public string listImage { get; set; }
}
