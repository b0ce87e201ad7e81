/*
 * Converts between the sketch held in AthenaHouseLayoutSolution.current and the scheme's
 * RoomPointDto and RoomWallDto lists in ShareMethods.currentProgramData, in both directions,
 * matching items by GUID. CreateAthenaRoomByRoomDto replaces the sketch with the scheme's
 * non-deleted data. CreateRoomDtoByAthenaRoom writes the sketch back, and DeleteObj then destroys
 * the 2D children and 3D walls whose data is missing or has DeleteStatus 1. Whenever the sketch is
 * replaced, linkPointWalls reconnects every point to the new wall list. The JSON property and
 * setter serialize and restore the whole sketch.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 动线画墙（草图引擎 Athena）与方案数据之间的转换：Athena 的点与墙同步到 RoomPointDto/RoomWallDto，
/// 由方案数据重建 Athena，Athena 数据的 JSON 快照（撤销用）与删除已不存在的二维物体
/// </summary>
public class DrawHouseV2SenseController : MonoBehaviour
{
    /// <summary>
    /// Static access point, assigned in Awake, so the last awakened instance is the one used.
    /// </summary>
    public static DrawHouseV2SenseController Instance;

    void Awake()
    {
        Instance = this;
    }

    public AthenaHouseLayoutSolution athenaHouseLayoutSolution
    {
        get { return AthenaHouseLayoutSolution.current; }
        // Assigning null stores an empty solution, so current is never null after a set through
        // this property.
        set { AthenaHouseLayoutSolution.current = value ?? new AthenaHouseLayoutSolution(); }
    }

    //当前草图数据的 JSON 快照
    public string AthenaJsonStr
    {
        get { return JsonConvert.SerializeObject(AthenaHouseLayoutSolution.current); }
    }

    public void SetAthenaHouseLayoutSolutionByJson(string json)
    {
        // A null or empty string gives an empty sketch through the property setter.
        AthenaHouseLayoutSolution solution = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<AthenaHouseLayoutSolution>(json);
        athenaHouseLayoutSolution = solution;
        // The restored points are linked again to the walls of the new solution.
        linkPointWalls();
    }

    void linkPointWalls()
    {
        AthenaHouseLayoutSolution s = AthenaHouseLayoutSolution.current;
        // Each point is linked both as a start point and as an end point against the full wall
        // list.
        foreach (AthenaPoint p in s.Points)
        {
            p.setStartPointWall(s.Walls);
            p.setEndPointWall(s.Walls);
        }
    }

    public void clearAllData()
    {
        AthenaHouseLayoutSolution.current.Points.Clear();
        AthenaHouseLayoutSolution.current.Walls.Clear();
        DORBERIX.DrawRoom.ClearLastPoint();
    }

    /// <summary>
    /// 由方案的点与墙（未删除的）重建草图数据
    /// </summary>
    public void CreateAthenaRoomByRoomDto()
    {
        // Built into a fresh solution, so the current sketch is replaced only once it is complete.
        AthenaHouseLayoutSolution s = new AthenaHouseLayoutSolution();
        foreach (RoomPointDto p in ShareMethods.currentProgramData.PointList)
        {
            // DeleteStatus 1 marks a soft-deleted point, and null entries are skipped.
            if (p != null && p.DeleteStatus != 1)
            {
                s.Points.Add(new AthenaPoint(p));
            }
        }
        foreach (RoomWallDto w in ShareMethods.currentProgramData.WallList)
        {
            // A wall is kept only when both endpoint GUIDs are among the points just added, so a
            // wall touching a deleted or missing point is dropped.
            if (w != null && w.DeleteStatus != 1 && s.Points.Exists(p => p.GUID == w.BeginPointGUID) && s.Points.Exists(p => p.GUID == w.EndPointGUID))
            {
                s.Walls.Add(new AthenaWall(w));
            }
        }
        athenaHouseLayoutSolution = s;
        linkPointWalls();
    }

    /// <summary>
    /// 草图的点与墙写入方案：已有的更新坐标与端点，新的加入，草图中已没有的标为删除（isUpdate）或移除；
    /// 房间由 ReloadAllWall 按墙重新圈出；精确画墙引擎中的点与墙不删
    /// </summary>
    public void CreateRoomDtoByAthenaRoom(bool isUpdate)
    {
        HouseLayoutSolutionDto data = ShareMethods.currentProgramData;
        Dictionary<string, RoomPointDto> points = data.getPointDic();
        Dictionary<string, RoomWallDto> walls = data.getWallDic();
        // GUIDs still present in the sketch; anything not in these sets is marked deleted or
        // removed at the end.
        HashSet<string> livePoints = new HashSet<string>(), liveWalls = new HashSet<string>();
        foreach (AthenaPoint ap in AthenaHouseLayoutSolution.current.Points)
        {
            if (ap == null)
            {
                continue;
            }
            livePoints.Add(ap.GUID);
            RoomPointDto p;
            // A missing or null entry gets a dto that is appended and put into the dictionary, so
            // a repeated GUID later updates that same dto.
            if (!points.TryGetValue(ap.GUID, out p) || p == null)
            {
                p = APointDtoFromAthenaPoint(ap);
                data.PointList.Add(p);
                points[p.gUID] = p;
            }
            // The sketch's X and Z become the scheme's x and y; the sketch's Y is not used.
            p.x = ap.X;
            p.y = ap.Z;
            p.DeleteStatus = 0;
        }
        List<RoomWallDto> newWalls = new List<RoomWallDto>();
        // Existing walls in WallList are updated field by field with the new endpoints, while a
        // GUID not yet in the scheme has the translated dto appended.
        TranslateToWallDto(AthenaHouseLayoutSolution.current.Walls, out newWalls);
        foreach (RoomWallDto nw in newWalls)
        {
            liveWalls.Add(nw.gUID);
            RoomWallDto w;
            if (walls.TryGetValue(nw.gUID, out w) && w != null)
            {
                w.BeginPointGUID = nw.BeginPointGUID;
                w.EndPointGUID = nw.EndPointGUID;
                w.DeleteStatus = 0;
            }
            else
            {
                data.WallList.Add(nw);
            }
        }
        // With isUpdate, stale items stay in the lists with DeleteStatus 1; otherwise they are
        // removed outright.
        if (isUpdate)
        {
            //精确画墙引擎（Gaia）中的点与墙不在草图里，仍是活的
            GaiaDrawingEnginee.GaiaDataContext gaia = AccurateDrawCreateGObj.current == null || AccurateDrawCreateGObj.current.drawingEnginee == null ? null : AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext;
            foreach (RoomPointDto p in data.PointList)
            {
                // For example, a point absent from the sketch but found by gaia.GetPoint keeps its
                // status; the same point with no Gaia engine is marked deleted.
                if (p != null && !livePoints.Contains(p.gUID) && (gaia == null || gaia.GetPoint(p.gUID) == null))
                {
                    p.DeleteStatus = 1;
                }
            }
            foreach (RoomWallDto w in data.WallList)
            {
                if (w != null && !liveWalls.Contains(w.gUID) && (gaia == null || gaia.GetWall(w.gUID) == null))
                {
                    w.DeleteStatus = 1;
                }
            }
        }
        else
        {
            // Hard removal also drops any null entries.
            data.PointList.RemoveAll(p => p == null || !livePoints.Contains(p.gUID));
            data.WallList.RemoveAll(w => w == null || !liveWalls.Contains(w.gUID));
        }
    }

    /// <summary>
    /// 删除方案中已删除（或已不存在）的点与墙的二维物体和三维墙
    /// </summary>
    public void DeleteObj()
    {
        HouseLayoutSolutionDto data = ShareMethods.currentProgramData;
        Dictionary<string, RoomPointDto> points = data.getPointDic();
        Dictionary<string, RoomWallDto> walls = data.getWallDic();
        if (GlobalObject.points != null)
        {
            for (int i = GlobalObject.points.transform.childCount - 1; i >= 0; i--)
            {
                GameObject go = GlobalObject.points.transform.GetChild(i).gameObject;
                RoomPointDto p;
                // Only children tagged Point or DragingPoint are checked, and each child's name is
                // used as the point GUID.
                if (go.CompareTag("Point") || go.CompareTag("DragingPoint"))
                {
                    if (!points.TryGetValue(go.name, out p) || p == null || p.DeleteStatus == 1)
                    {
                        Destroy(go);
                    }
                }
            }
        }
        if (GlobalObject.lines != null)
        {
            for (int i = GlobalObject.lines.transform.childCount - 1; i >= 0; i--)
            {
                GameObject go = GlobalObject.lines.transform.GetChild(i).gameObject;
                RoomWallDto w;
                // Wall children are looked up by name as wall GUIDs, and are destroyed when that
                // GUID is unknown, null or soft-deleted.
                if (go.CompareTag("Wall") && (!walls.TryGetValue(go.name, out w) || w == null || w.DeleteStatus == 1))
                {
                    Destroy(go);
                }
            }
        }
        foreach (RoomWallDto w in data.WallList)
        {
            if (w != null && w.DeleteStatus == 1)
            {
                // The 3D wall is taken out of all3DWallParent before Destroy, so that list does
                // not keep the destroyed object.
                GameObject wall3D = ShareMethods.GetWall3DGObj(w);
                if (wall3D != null)
                {
                    CHouse3D.all3DWallParent.Remove(wall3D);
                    Destroy(wall3D);
                }
            }
        }
    }

    //草图的点对应的方案点（已有则取已有的）
    public RoomPointDto APointDtoFromAthenaPoint(AthenaPoint point)
    {
        if (point == null)
        {
            return null;
        }
        // A scheme point with the same GUID is updated and returned; otherwise a new dto carries
        // only the GUID, coordinates and status.
        RoomPointDto p = ShareMethods.GetPointDataByGUID(point.GUID);
        if (p == null)
        {
            p = new RoomPointDto();
            p.gUID = point.GUID;
        }
        p.x = point.X;
        p.y = point.Z;
        p.DeleteStatus = 0;
        return p;
    }

    //草图的点全部转为方案点
    public void TranslateToPointDto(out List<RoomPointDto> points)
    {
        // Null sketch points are skipped, so the list can be shorter than the sketch's point list.
        points = new List<RoomPointDto>();
        foreach (AthenaPoint ap in AthenaHouseLayoutSolution.current.Points)
        {
            if (ap != null)
            {
                points.Add(APointDtoFromAthenaPoint(ap));
            }
        }
    }

    /// <summary>
    /// 草图的墙转为方案墙：已有的墙沿用其数据（门窗、材质），新墙用默认墙厚
    /// </summary>
    public void TranslateToWallDto(List<AthenaWall> athenaWalls, out List<RoomWallDto> walls)
    {
        walls = new List<RoomWallDto>();
        if (athenaWalls == null)
        {
            return;
        }
        foreach (AthenaWall aw in athenaWalls)
        {
            if (aw == null)
            {
                continue;
            }
            // New walls get only the GUID and ShareMethods.lineWidth as thickness, while a found
            // wall keeps its other fields through Clone.
            RoomWallDto w = ShareMethods.GetWallDataByGUIDContainDelete(aw.GUID);
            if (w == null)
            {
                w = new RoomWallDto();
                w.gUID = aw.GUID;
                w.thickness = ShareMethods.lineWidth;
            }
            else
            {
                w = w.Clone();
            }
            // The sketch wall's StartingPoint and EndingPoint are stored as the point GUIDs.
            w.BeginPointGUID = aw.StartingPoint;
            w.EndPointGUID = aw.EndingPoint;
            w.DeleteStatus = 0;
            walls.Add(w);
        }
    }
}
