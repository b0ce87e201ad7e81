using System.Collections.Generic;

/// <summary>
/// A custom image placed once (centred) in the room, sent to the cloud render: the image, its size
/// in mm, its four corners, its position and rotation. ShowType 2 is the centred layout; UVRotate
/// is 1 on a B wall face, -1 elsewhere.
/// </summary>
[System.Serializable]
public class CloudRenderCustomImageDto
{
    public CloudRenderCustomImageDto()
    {
    }

    public long CustomizedImageID;
    public double Length;
    public double Height;
    public int ShowType;
    public int UVRotate;
    public List<CloudRenderPointDto> points = new List<CloudRenderPointDto>();
    public CloudRenderPointDto Point = new CloudRenderPointDto();
    public CloudRenderRotateAngle RotateAngle = new CloudRenderRotateAngle();
}
