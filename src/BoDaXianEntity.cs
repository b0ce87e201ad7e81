using System.Collections.Generic;

public class BiaoChi
{
    public string OBJ1GUID { get; set;}

    public string OBJ2GUID { get; set; }

    public string WallGUID { get; set; }

    public string BiaoChiGUID1 { get; set; }

    public string BiaoChiGUID2 { get; set; }
}

public class BoDaXianDto
{
    /// <summary>
    /// 唯一标识
    /// </summary>
    public string GUID { get; set; }

    /// <summary>
    /// 墙体GUID
    /// </summary>
    public string RoomGUID { get; set; }

    /// <summary>
    /// 踢脚线宽度
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    /// 删除标记
    /// </summary>
    public int DeleteStatus { get; set; }

    public MyTextureDto BoDaXianTex { get; set; }
    public MyTextureDto FloorTex { get; set; }

    public int MyType { get; set; }
    public List<BoDaXianWallDto> BoDaXianWalls;
    public List<BoDaXianPointDto> BoDaXianPoints;

    public double DistanceWall { get; set; }
    public double Area { get; set; }

    /// <summary>
    /// The texture clones are assigned to the copy after the memberwise copy, so the original
    /// keeps its own textures. The walls and points lists stay shared between them.
    /// </summary>
    public BoDaXianDto Clone()
    {
        var copy = (BoDaXianDto)MemberwiseClone();
        if (BoDaXianTex != null)
        {
            copy.BoDaXianTex = BoDaXianTex.Clone();
        }
        if (FloorTex != null)
        {
            copy.FloorTex = FloorTex.Clone();
        }
        return copy;
    }
}

public class BoDaXianPointDto
{
    public string GUID { get; set; }
    public string temporaryGUID { get; set; }
    public string ParentGUID { get; set; }
    public double X { get; set; }
    public double Y { get; set; }

    /// <summary>
    /// A shallow copy is enough, because every field is a string or a double.
    /// </summary>
    public BoDaXianPointDto Clone()
    {
        return (BoDaXianPointDto)this.MemberwiseClone();
    }
}
