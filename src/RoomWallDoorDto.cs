/*
 * Door record for a wall that adds to the shared opening fields a factory for doors built from
 * measured data, plus a copy method.
 */
using UnityEngine;

public class RoomWallDoorDto : RoomWallDoorWinHoleBasicDto
{
    public RoomWallDoorDto()
    { }

    /// <summary>
    /// 通过测量数据生成门
    /// </summary>
    /// <param name="wallGUID"></param>
    /// <param name="name"></param>
    /// <param name="distanceFromStartPoint"></param>
    /// <param name="size"></param>
    public static RoomWallDoorDto CreateDoorByScaningData(string wallGUID, string name, double distanceFromStartPoint, string size)
    {
        // originalSize joins the current AccurateDrawCreateGObj door length, width and height,
        // each times 10, with underscores: 90, 12 and 210 give "900_120_2100". realSize is kept as
        // passed, and id and backWallGUID stay null.
        RoomWallDoorDto re = new RoomWallDoorDto()
        {
            gUID = System.Guid.NewGuid().ToString(),
            wallGUID = wallGUID,
            name = name,
            distanceFromStart = distanceFromStartPoint,

            isGaiaDefault = true,

            originalSize = (AccurateDrawCreateGObj.current.my3DDoorLength * 10) + "_" + (AccurateDrawCreateGObj.current.my3DDoorWidth * 10) + "_" + (AccurateDrawCreateGObj.current.my3DDoorHeight * 10),
            realSize = size,
            FlipStatus = "00",
            marginFloor = 0,
            doorProductID = string.Empty,
            isMaterial = 0,
            DeleteStatus = 0,
            isMiniVersion = false,
            RenderCanPassLight = false,
        };
        return re;
    }

    public RoomWallDoorDto Clone()
    {
        // Shallow copy: the inherited miniModelChangeMat list is shared with the original.
        return (RoomWallDoorDto)this.MemberwiseClone();
    }
}
