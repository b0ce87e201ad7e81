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
    /// Gives the clone its own copies of both textures, so the original keeps its own. A null
    /// texture throws.
    /// </summary>
    public YaoXianDto Clone()
    {
        var newYaoXianDto = (YaoXianDto)this.MemberwiseClone();
        newYaoXianDto.YaoXianTex = YaoXianTex.Clone();
        newYaoXianDto.WallTex = WallTex.Clone();
        return newYaoXianDto;
    }
}
