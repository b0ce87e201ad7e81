using System.Collections.Generic;

/// <summary>
/// One textured face of a beam or column sent to the cloud render: the texture and its tile size,
/// the face's size and its vertices in world space.
/// </summary>
[System.Serializable]
public class CloudRenderLiangOrZhuMianDto
{
    public CloudRenderLiangOrZhuMianDto()
    {
    }

    public long textureID;
    public int Width;
    public int Height;
    public double mianWidth;
    public double mianHigh;
    public List<CloudRenderPointDto> points = new List<CloudRenderPointDto>();
}
