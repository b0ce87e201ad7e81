using UnityEngine;

public class RoomWallUserCustomImage
{
    public string id { get; set; }
    public string gUID { get; set; }
    public string ImageGUID { get; set; }
    public string WallGUID { get; set; }
    public string WallMeshName { get; set; }
    public string BelongCategory { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public CustomImageType ShowType { get; set; }
    public int State { get; set; }
    public string coordinate { get; set; }
    public MyTextureDto MyTex { get; set; }

    public RoomWallUserCustomImage()
    {
    }

    /// <summary>
    /// Clones this instance and gives the clone its own copy of MyTex. The original keeps its
    /// texture object. A null MyTex is kept as null.
    /// </summary>
    public RoomWallUserCustomImage Clone()
    {
        var newWallUserCustomImage = (RoomWallUserCustomImage)this.MemberwiseClone();
        if (MyTex != null)
        {
            newWallUserCustomImage.MyTex = MyTex.Clone();
        }
        return newWallUserCustomImage;
    }
}
