using UnityEngine;
using GaiaDrawingEnginee.Attachment;

public class YaoXianDto
{
    public string GUID { get; set; }
    public string RoomGUID { get; set; }
    public string WallGUID { get; set; }
    public string WallMeshName { get; set; }
    public double Width { get; set; }
    public double MarginFloor { get; set; }
    public MyTextureDto YaoXianTex = new MyTextureDto();
    public MyTextureDto WallTex = new MyTextureDto();
    public int DeleteStatus { get; set; }
    public string MyGroupGUID { get; set; }

    public YaoXianDto() { }

    /// <summary>
    /// Copies both textures onto this instance first, so the original and the clone share those new
    /// copies. A null texture throws.
    /// </summary>
    public YaoXianDto Clone()
    {
        YaoXianTex = YaoXianTex.Clone();
        WallTex = WallTex.Clone();
        var newYaoXianDto = (YaoXianDto)this.MemberwiseClone();
        return newYaoXianDto;
    }
}
