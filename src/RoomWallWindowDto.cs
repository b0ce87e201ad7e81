/*
 * Builds window records from scan data and copies them with a shallow clone.
 */
using System;
using GaiaDrawingEnginee.Attachment;

public class RoomWallWindowDto : RoomWallDoorWinHoleBasicDto
{
    public AttachmentType CurWinType { get; set; }

    public RoomWallWindowDto()
    {
    }

    /// <summary>
    /// Creates a live window at the given distance along the wall and gives it a new GUID.
    /// originalSize joins the current PingkaiChuang length, width and height, each times 10, with
    /// underscores. For example, 120, 10 and 150 give "1200_100_1500". realSize is the passed size
    /// string.
    /// </summary>
    public static RoomWallWindowDto CreateWinByScaningData(string wallGUID, string name, double distanceFromStartPoint, string size, double marginFloor)
    {
        RoomWallWindowDto meshWinTemp = new RoomWallWindowDto();
        meshWinTemp.gUID = Guid.NewGuid().ToString();
        meshWinTemp.wallGUID = wallGUID;
        meshWinTemp.name = name;
        meshWinTemp.distanceFromStart = distanceFromStartPoint;
        meshWinTemp.isGaiaDefault = true;
        meshWinTemp.originalSize = AccurateDrawCreateGObj.current.my3DwinPingkaiChuangLength * 10 + "_" + AccurateDrawCreateGObj.current.my3DwinPingkaiChuangWidth * 10 + "_" + AccurateDrawCreateGObj.current.my3DwinPingkaiChuangHeight * 10;
        meshWinTemp.realSize = size;
        meshWinTemp.FlipStatus = "00";
        meshWinTemp.marginFloor = marginFloor;
        meshWinTemp.doorProductID = string.Empty;
        meshWinTemp.isMaterial = 0;
        meshWinTemp.DeleteStatus = 0;
        meshWinTemp.isMiniVersion = false;
        meshWinTemp.RenderCanPassLight = false;

        // Both accepted names map to GeneralWindow. Any other name leaves CurWinType at the enum's
        // default value.
        if (name == "窗")
        {
            meshWinTemp.CurWinType = AttachmentType.GeneralWindow;
        }
        else if (name == "飘窗")
        {
            meshWinTemp.CurWinType = AttachmentType.GeneralWindow;
        }
        return meshWinTemp;
    }

    /// <summary>
    /// Shallow copy: reference-type fields inherited from the base are shared with the original.
    /// </summary>
    public RoomWallWindowDto Clone()
    {
        return (RoomWallWindowDto)this.MemberwiseClone();
    }
}
