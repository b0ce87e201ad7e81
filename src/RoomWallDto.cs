/*
 * Holds one wall as data: two endpoint GUIDs, thickness, and settings for its A and B sides. It
 * also keeps lists of doors, windows, holes, custom images and YaoXian entries attached to it.
 * Helpers resolve endpoints through ShareMethods to compute the length and the Vector2 ends. Other
 * helpers count the rooms in the current program data that list the wall, and test whether an
 * attachment lets it relate to a room. Clone copies the attachments and textures so that edits to
 * a copy stay on that copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomWallDto
{
    public string id { get; set; }
    public string gUID { get; set; }
    public double thickness { get; set; }

    public string WallmeshATextureID { get; set; }
    public string WallmeshAcolor { get; set; }
    public string WallmeshBTextureID { get; set; }
    public string WallmeshBcolor { get; set; }
    public double WallmeshAArea { get; set; }
    public double WallmeshBArea { get; set; }

    public double WallMeshATiJiaoXianArea { get; set; }
    public double WallMeshBTiJiaoXianArea { get; set; }
    public double WallMeshADingXianArea { get; set; }
    public double WallMeshBDingXianArea { get; set; }
    public string WallMeshATiJiaoXianID { get; set; }
    public int WallMeshATiJiaoXianHeight { get; set; }
    public string WallMeshADingXianID { get; set; }
    public int WallMeshADingXianHeight { get; set; }
    public string WallMeshBTiJiaoXianID { get; set; }
    public int WallMeshBTiJiaoXianHeight { get; set; }
    public string WallMeshBDingXianID { get; set; }
    public int WallMeshBDingXianHeight { get; set; }

    public int CreateStatus_MeshA = 1;
    public int CreateStatus_MeshB = 1;
    public List<RoomWallDoorDto> WallDoorList = new List<RoomWallDoorDto>();
    public List<RoomWallWindowDto> WallWindowList = new List<RoomWallWindowDto>();
    public List<RoomWallHoleDto> WallHoleList = new List<RoomWallHoleDto>();
    public List<RoomWallUserCustomImage> WallCustomImageList = new List<RoomWallUserCustomImage>();
    public MyTextureDto WallMeshATex = new MyTextureDto();
    public MyTextureDto WallMeshBTex = new MyTextureDto();
    public List<YaoXianDto> YaoXianList = new List<YaoXianDto>();

    public int isTextureA { get; set; }
    public int isTextureB { get; set; }
    public int isCurve { get; set; }                //0为直线 
    public string CurvePos { get; set; }
    public string BeginPointGUID { get; set; }
    public string EndPointGUID { get; set; }
    public int DeleteStatus { get; set; }

    /// <summary>
    /// String fields start empty rather than null, but RoomDtoGuid, CurvePos, BeginPointGUID and
    /// EndPointGUID are not set here and stay null.
    /// </summary>
    public RoomWallDto()
    {
        this.id = string.Empty;
        this.gUID = string.Empty;
        this.thickness = 0;
        this.WallmeshATextureID = string.Empty;
        this.WallmeshAcolor = string.Empty;
        this.WallmeshBTextureID = string.Empty;
        this.WallmeshBcolor = string.Empty;
        this.WallMeshATiJiaoXianID = string.Empty;
        this.WallMeshADingXianID = string.Empty;
        this.WallMeshBTiJiaoXianID = string.Empty;
        this.WallMeshBDingXianID = string.Empty;
        this.WallMeshATiJiaoXianHeight = 0;
        this.WallMeshADingXianHeight = 0;
        this.WallMeshBTiJiaoXianHeight = 0;
        this.WallMeshBDingXianHeight = 0;
        this.isTextureA = 0;
        this.isTextureB = 0;
    }

    public string RoomDtoGuid { get; set; }     // 与此墙壁相连接的房间模型的GUID

    /// <summary>
    /// The object initializer runs after the constructor. The other string fields are therefore
    /// already empty, and only the GUID, endpoints, delete state and default thickness are filled
    /// in.
    /// </summary>
    public static RoomWallDto CreateWallByStartAndEndPointGUID(string startGUID, string endGUID)
    {
        RoomWallDto meshWallTemp = new RoomWallDto() 
        {
            gUID = Guid.NewGuid().ToString(),
            BeginPointGUID = startGUID,
            EndPointGUID = endGUID,
            DeleteStatus = 0,
            thickness = ShareMethods.lineWidth,
        };
        return meshWallTemp;
    }

    /// <summary>
    /// Counts the live rooms in ShareMethods.currentProgramData whose WallGUIDList contains this
    /// wall's gUID. For example, a wall shared by two rooms returns 2, and a detached wall returns
    /// 0. Null rooms and rooms with DeleteStatus 1 are skipped.
    /// </summary>
    public int CheckWallInRoom()
    {
        int hitCount = 0;

        foreach (var item in ShareMethods.currentProgramData.RoomList)
        {
            if (item == null || item.DeleteStatus == 1)
            {
                continue;
            }

            if (item.WallGUIDList.Contains(this.gUID))
            {
                hitCount++;
            }
        }

        return hitCount;
    }

    /// <summary>
    /// 如果这个对象是null或者已经删除状态，返回true
    /// 否则返回false
    /// </summary>
    /// <returns></returns>
    public bool IsNullOrDeleted()
    {
        // Only DeleteStatus equal to 1 counts as deleted; any other value is treated as live.
        if (this == null || this.DeleteStatus == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Makes a shallow MemberwiseClone, then gives the clone its own lists holding copies of each
    /// attached item. The original keeps its own lists and items.
    /// </summary>
    public RoomWallDto Clone()
    {
        // 墙上贴附的物体，需要实现深度克隆 否则当菜单中的墙被复制之后，引用的依然是同一个墙体对象，会引起错误
        var newWallDto = (RoomWallDto)this.MemberwiseClone();
        // Copying the lists first keeps every index aligned with the original, so the loops below
        // can swap each entry for its clone in place. Null door, window and hole entries stay null
        // in the copy.
        newWallDto.WallDoorList = new List<RoomWallDoorDto>(WallDoorList);
        newWallDto.WallWindowList = new List<RoomWallWindowDto>(WallWindowList);
        newWallDto.WallHoleList = new List<RoomWallHoleDto>(WallHoleList);
        newWallDto.WallCustomImageList = new List<RoomWallUserCustomImage>(WallCustomImageList);
        newWallDto.YaoXianList = new List<YaoXianDto>(YaoXianList);
        for (int i = 0; i < WallDoorList.Count; i++)
        {
            if (WallDoorList[i] == null)
            {
                continue;
            }

            newWallDto.WallDoorList[i] = WallDoorList[i].Clone();
        }
        for (int i = 0; i < WallWindowList.Count; i++)
        {
            if (WallWindowList[i] == null)
            {
                continue;
            }

            newWallDto.WallWindowList[i] = WallWindowList[i].Clone();
        }
        for (int i = 0; i < WallHoleList.Count; i++)
        {
            if (WallHoleList[i] == null)
            {
                continue;
            }

            newWallDto.WallHoleList[i] = WallHoleList[i].Clone();
        }
        // Custom images and YaoXian entries are cloned without a null check, so a null entry in
        // either list throws here.
        for (int i = 0; i < WallCustomImageList.Count; i++)
        {
            newWallDto.WallCustomImageList[i] = WallCustomImageList[i].Clone();
        }
        for (int i = 0; i < YaoXianList.Count; i++)
        {
            newWallDto.YaoXianList[i] = YaoXianList[i].Clone();
        }
        // Both side textures must be non-null; each is cloned so texture edits on the copy don't
        // reach this wall.
        newWallDto.WallMeshATex = WallMeshATex.Clone();
        newWallDto.WallMeshBTex = WallMeshBTex.Clone();
        return newWallDto;
    }

    /// <summary>
    /// 计算墙的长度
    /// </summary>
    /// <returns></returns>
    public int WallLength()
    {
        // Returns 0 when either endpoint GUID can't be resolved. Otherwise the double distance is
        // truncated by the int cast, so 1234.9 becomes 1234.
        int result = 0;
        if (this != null)
        {
            RoomPointDto wallSPoint = null;
            RoomPointDto wallEPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(this, out wallSPoint, out wallEPoint);
            if (wallSPoint != null && wallEPoint != null)
            {
                Vector2 wallBPV2 = new Vector2((float)wallSPoint.x, (float)wallSPoint.y);
                Vector2 wallEPV2 = new Vector2((float)wallEPoint.x, (float)wallEPoint.y);
                result = (int)DrawRoomScript.drawRoomScript.shareMathD.GetLineDistanceByDoubleNum(wallSPoint.x, wallSPoint.y, wallEPoint.x, wallEPoint.y);
            }
        }
        return result;
    }

    public Vector2 MyBPV2()
    {
        // A missing begin point yields Vector2.zero, which can't be told apart from a point at the
        // origin; coordinates are narrowed from double to float.
        RoomPointDto wallSPoint = ShareMethods.GetPointDataByGUID(this.BeginPointGUID);
        if (wallSPoint != null)
        {
            return new Vector2((float)wallSPoint.x, (float)wallSPoint.y);
        }
        else
        {
            return Vector2.zero;
        }
    }

    public Vector2 MyEPV2()
    {
        // Same rule as MyBPV2: an unresolved end point returns Vector2.zero.
        RoomPointDto wallEPoint = ShareMethods.GetPointDataByGUID(this.EndPointGUID);
        if (wallEPoint != null)
        {
            return new Vector2((float)wallEPoint.x, (float)wallEPoint.y);
        }
        else
        {
            return Vector2.zero;
        }
    }

    /// <summary>
    /// 能与房间创建关系的条件:
    /// 1:墙洞. 2:窗户 3:能透光的门.
    /// </summary>
    public bool createRelationRoom()
    {
        // The checks run in order: holes, then windows, then doors. The first live hole or window
        // is enough, while a door counts only if RenderCanPassLight is set. For example, a wall
        // with a deleted hole and a live door that blocks light returns false.
        bool hasCondition = false;
        if (this == null || this.DeleteStatus == 1)
        {
            return hasCondition;
        }

        //墙洞
        foreach (var item in this.WallHoleList)
        {
            if (item == null || item.DeleteStatus == 1)
            {
                continue;
            }

            hasCondition = true;
            break;
        }

        //窗户
        if (!hasCondition)
        {
            foreach (var item in this.WallWindowList)
            {
                if (item == null || item.DeleteStatus == 1)
                {
                    continue;
                }

                hasCondition = true;
                break;
            }
        }

        //能透光的门
        if (!hasCondition)
        {
            foreach (var item in this.WallDoorList)
            {
                if (item == null || item.DeleteStatus == 1)
                {
                    continue;
                }

                if (item.RenderCanPassLight)
                {
                    hasCondition = true;
                    break;
                }
            }
        }

        return hasCondition;
    }
}
