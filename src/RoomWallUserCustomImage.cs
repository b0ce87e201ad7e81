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
    /// Replaces MyTex on this instance with a copy before cloning. Original and clone then hold the
    /// same new texture object. A null MyTex is kept as null.
    /// </summary>
    public RoomWallUserCustomImage Clone()
    {
        if (MyTex != null)
        {
            MyTex = MyTex.Clone();
        }
        var newWallUserCustomImage = (RoomWallUserCustomImage)this.MemberwiseClone();
        return newWallUserCustomImage;
    }
}
