/*
 * Lets the user draw rectangular ceiling partitions on the floor of the current room in 3D and
 * keeps each as a CeilingPartitionDto in its RoomDto. For each partition it builds a root named by
 * the GUID under GlobalObject.CeilingPartitionParent, holding a Ceiling mesh just below the room
 * height and a Floor projection just above the ground. A draw runs CreateCeilingBegin, then
 * CreateCeilingUpDate, then CreateCeilingEnd. The rectangle lives only in drawingDto until End
 * checks it against the room outline and the other partitions. Moves and deletions find the dto
 * again through the root's name, and record undo state before changing it.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 三维中的吊顶分区：在地面上拖出矩形画分区（须在房间内、不与其他分区重叠），分区的吊顶与地面投影网格，
/// 微调、删除与撤销记录。分区点为三维平面坐标（米，x 对应 x，y 对应 z）
/// </summary>
public class DrawCeilingPartition : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other code reaches the last instance awakened.
    /// </summary>
    public static DrawCeilingPartition current;

    /// <summary>吊顶分区的绘制状态（三维中只能画、选分区）</summary>
    [HideInInspector] public bool isDrawCeilingState;
    /// <summary>拖动即画一个新分区</summary>
    [HideInInspector] public bool isBeginDrawCeiling;
    [HideInInspector] public GameObject currentChooseCeilingObj;

    /// <summary>分区最小边长（米）</summary>
    public float minSize = 0.1f;
    public Color chooseColor = new Color(154f / 255f, 197f / 255f, 149f / 255f, 1);

    /// <summary>
    /// The rectangle being drawn. It is null when no draw is in progress or when the start point
    /// missed the floor plane.
    /// </summary>
    CeilingPartitionDto drawingDto;
    /// <summary>
    /// Floor point where the drag began; it stays one fixed corner of the rectangle.
    /// </summary>
    Vector3 drawStart;
    /// <summary>
    /// The room's partition list as JSON, taken before the draw and given to undo when the new
    /// partition is kept.
    /// </summary>
    string listBeforeDraw;

    void Awake()
    {
        current = this;
    }

    #region 状态

    /// <summary>
    /// 打开或关闭绘制状态：绘制时显示地面投影供选取，isShowFloorPart 时不画也显示；isKeepChoose 时保留当前选中
    /// </summary>
    public void setCeilingOpenDrawState(bool isOpenDraw, bool isShowFloorPart, bool isKeepChoose)
    {
        isDrawCeilingState = isOpenDraw;
        // Leaving the draw state drops any unfinished rectangle data.
        if (!isOpenDraw)
        {
            isBeginDrawCeiling = false;
            drawingDto = null;
        }
        if (GlobalObject.CeilingPartitionParent != null)
        {
            foreach (Transform partition in GlobalObject.CeilingPartitionParent.transform)
            {
                Transform floor = partition.Find("Floor");
                if (floor != null)
                {
                    // Floor projections are what the user picks, so they show while drawing or
                    // when the caller asks for them.
                    floor.gameObject.SetActive(isOpenDraw || isShowFloorPart);
                }
            }
        }
        if (!isKeepChoose)
        {
            setChoose(null);
        }
        // Orbit is off while drawing, so a drag on the floor draws instead of turning the camera.
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(!isOpenDraw);
    }

    //宿主 "1"、PC 面板 "true"：开始画，其他结束
    public void BeingDrawCeilingPartition(string value)
    {
        isBeginDrawCeiling = value == "1" || value == "true";
        // Starting a draw also enters the draw state if it is not open yet.
        if (isBeginDrawCeiling && !isDrawCeilingState)
        {
            setCeilingOpenDrawState(true, false, false);
        }
    }

    //宿主要退出绘制：回复当前房间的分区数，退出绘制状态
    public void ExitCeilingDrawFeedbackInformation()
    {
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // A missing room or a null list counts as 0 partitions.
        int count = room == null || room.CeilingPartitionList == null ? 0 : room.CeilingPartitionList.Count;
        CSencesController.Instance.fnExitCeilingDrawFeedbackInformation(count.ToString());
        setCeilingOpenDrawState(false, false, false);
    }

    public void ExitCeilingPartitionDelete()
    {
        setChoose(null);
    }

    void setChoose(GameObject obj)
    {
        if (currentChooseCeilingObj != null)
        {
            // The previous choice returns to white before the new one is tinted, so this method
            // leaves at most one partition in chooseColor.
            setColor(partitionRoot(currentChooseCeilingObj), Color.white);
        }
        currentChooseCeilingObj = obj;
        if (obj != null)
        {
            setColor(partitionRoot(obj), chooseColor);
        }
    }

    static void setColor(GameObject root, Color c)
    {
        if (root == null)
        {
            return;
        }
        foreach (Renderer r in root.GetComponentsInChildren<Renderer>())
        {
            // Renderer.material gives each renderer its own material instance, so the tint does
            // not spread to objects sharing the material.
            r.material.color = c;
        }
    }

    //分区物体（GlobalObject.CeilingPartitionParent 下以分区 GUID 命名）
    static GameObject partitionRoot(GameObject obj)
    {
        Transform t = obj == null ? null : obj.transform;
        // Climbs until the parent is CeilingPartitionParent, so a hit on Ceiling or Floor resolves
        // to the GUID-named root. If CeilingPartitionParent is null, the object itself is
        // returned.
        while (t != null && t.parent != null && GlobalObject.CeilingPartitionParent != null && t.parent != GlobalObject.CeilingPartitionParent.transform)
        {
            t = t.parent;
        }
        return t == null ? null : t.gameObject;
    }

    static CeilingPartitionDto findDto(string guid, out RoomDto room)
    {
        room = null;
        foreach (RoomDto r in ShareMethods.currentProgramData.RoomList)
        {
            if (r == null || r.CeilingPartitionList == null)
            {
                continue;
            }
            // The first match across the rooms wins; room stays null when none matches.
            CeilingPartitionDto d = r.CeilingPartitionList.Find(x => x != null && x.GUID == guid);
            if (d != null)
            {
                room = r;
                return d;
            }
        }
        return null;
    }

    #endregion

    #region 画分区

    static bool floorPoint(out Vector3 p)
    {
        p = Vector3.zero;
        if (GlobalObject.camera3D == null)
        {
            return false;
        }
        // Casts the mouse ray onto the y = 0 plane. A ray parallel to the ground, or pointing away
        // from it, gives false.
        Ray ray = GlobalObject.camera3D.ScreenPointToRay(Input.mousePosition);
        float enter;
        if (!new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
        {
            return false;
        }
        p = ray.GetPoint(enter);
        return true;
    }

    public void CreateCeilingBegin()
    {
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (room == null || !floorPoint(out drawStart))
        {
            drawingDto = null;
            return;
        }
        // Snapshot taken before anything changes, because End adds to this same list.
        listBeforeDraw = JsonConvert.SerializeObject(room.CeilingPartitionList);
        drawingDto = new CeilingPartitionDto();
        drawingDto.GUID = System.Guid.NewGuid().ToString();
        // Starts as a zero-size rectangle at the start point; each update rebuilds all four
        // points.
        setRect(drawingDto, drawStart, drawStart);
    }

    public void CreateCeilingUpDate()
    {
        Vector3 p;
        if (drawingDto != null && floorPoint(out p))
        {
            setRect(drawingDto, drawStart, p);
            // The refresh creates the GUID-named object for the unsaved dto, so the rectangle
            // shows while dragging. findDto cannot find it yet, so the current room supplies the
            // height.
            RefreshCeilingPartitionMesh(drawingDto);
        }
    }

    /// <summary>
    /// 画完：太小、超出房间或与其他分区重叠时不要，否则加入房间并记撤销
    /// </summary>
    public void CreateCeilingEnd()
    {
        // Draw state is cleared before any check, so a rejected rectangle also ends the draw.
        CeilingPartitionDto dto = drawingDto;
        drawingDto = null;
        isBeginDrawCeiling = false;
        RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (dto == null || room == null)
        {
            return;
        }
        // setRect lays points out around the rectangle, so 0 and 2 are opposite corners.
        CeilingPartitionPointDto a = dto.CeilingPartitionPointList[0], c = dto.CeilingPartitionPointList[2];
        // With minSize 0.1, a drag from (1, 1) to (1.05, 3) has width 0.05 and is dropped without
        // a toast. Only a rejection for position shows the message.
        bool tooSmall = System.Math.Abs(a.x - c.x) < minSize || System.Math.Abs(a.y - c.y) < minSize;
        if (tooSmall || ISContainsCeilingPartitions(dto, room, toCm(dto)))
        {
            // The preview mesh built during updates is removed, since the dto never joins the
            // room.
            destroyObj(dto.GUID);
            if (!tooSmall)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("吊顶分区须在房间内且不能重叠");
            }
            return;
        }
        room.CeilingPartitionList.Add(dto);
        RefreshCeilingPartitionMesh(dto);
        // Flips triangles as needed so the ceiling faces down and the floor projection faces up.
        setCeilingGObjClockwise(ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, dto.GUID), false);
        // Undo receives the room and the list as it was before this partition.
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDiaoDingArea, room, (BoDaXianDto)null, listBeforeDraw);
        CSencesController.Instance.fnDrawCeilingPartitionEnd();
    }

    static void setRect(CeilingPartitionDto dto, Vector3 a, Vector3 b)
    {
        // Min and max sort the corners, so the drag direction does not matter. World x maps to the
        // dto's x and world z to its y.
        float x0 = Mathf.Min(a.x, b.x), x1 = Mathf.Max(a.x, b.x), z0 = Mathf.Min(a.z, b.z), z1 = Mathf.Max(a.z, b.z);
        dto.CeilingPartitionPointList.Clear();
        foreach (Vector2 p in new Vector2[] { new Vector2(x0, z0), new Vector2(x1, z0), new Vector2(x1, z1), new Vector2(x0, z1) })
        {
            CeilingPartitionPointDto d = new CeilingPartitionPointDto();
            d.GUID = System.Guid.NewGuid().ToString();
            d.x = p.x;
            d.y = p.y;
            dto.CeilingPartitionPointList.Add(d);
        }
    }

    static List<Vector2> toCm(CeilingPartitionDto dto)
    {
        List<Vector2> re = new List<Vector2>();
        foreach (CeilingPartitionPointDto p in dto.CeilingPartitionPointList)
        {
            // Scales the metre coordinates by ShareMethods.exceptNum into the units of
            // room.getRoomPointV2s, so the two can be compared.
            re.Add(new Vector2((float)p.x, (float)p.y) * ShareMethods.exceptNum);
        }
        return re;
    }

    /// <summary>
    /// 分区的新轮廓（厘米）是否不可用：有点在房间外，或与房间其他分区重叠
    /// </summary>
    public bool ISContainsCeilingPartitions(CeilingPartitionDto dto, RoomDto room, List<Vector2> newPoints)
    {
        // No room, or fewer than three points, counts as unusable.
        if (room == null || newPoints == null || newPoints.Count < 3)
        {
            return true;
        }
        List<Vector2> outline = room.getRoomPointV2s();
        foreach (Vector2 p in newPoints)
        {
            // One corner outside the outline rejects the shape; only the points are tested, not
            // the edges.
            if (ShareMethods.isInPolygonOuterByVecs(outline, p))
            {
                return true;
            }
        }
        if (room.CeilingPartitionList == null)
        {
            return false;
        }
        foreach (CeilingPartitionDto other in room.CeilingPartitionList)
        {
            // The partition being checked is skipped, so a move is not compared with its own old
            // position.
            if (other == null || (dto != null && other.GUID == dto.GUID))
            {
                continue;
            }
            if (overlap(newPoints, toCm(other)))
            {
                return true;
            }
        }
        return false;
    }

    //两个多边形重叠：有边相交，或一个的点在另一个内部
    static bool overlap(List<Vector2> a, List<Vector2> b)
    {
        // Any proper crossing between an edge of a and an edge of b means overlap.
        for (int i = 0; i < a.Count; i++)
        {
            Vector2 a1 = a[i], a2 = a[(i + 1) % a.Count];
            for (int j = 0; j < b.Count; j++)
            {
                if (segmentsCross(a1, a2, b[j], b[(j + 1) % b.Count]))
                {
                    return true;
                }
            }
        }
        // With no crossing, one shape can still lie inside the other or match it exactly. Testing
        // each centroid catches that for convex shapes such as these rectangles. Partitions that
        // only share an edge pass.
        return inside(b, centroid(a)) || inside(a, centroid(b));
    }

    static Vector2 centroid(List<Vector2> p)
    {
        Vector2 c = Vector2.zero;
        foreach (Vector2 v in p)
        {
            c += v;
        }
        // Mean of the vertices, which is the centre for a rectangle.
        return c / p.Count;
    }

    static bool segmentsCross(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
    {
        float d1 = cross(q2 - q1, p1 - q1), d2 = cross(q2 - q1, p2 - q1), d3 = cross(p2 - p1, q1 - p1), d4 = cross(p2 - p1, q2 - p1);
        // Both pairs of signs must be strictly opposite past a small tolerance. Segments that only
        // touch at an end, or lie on one line, do not count as crossing.
        return d1 * d2 < -1e-6f && d3 * d4 < -1e-6f;
    }

    static float cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }

    static bool inside(List<Vector2> poly, Vector2 p)
    {
        bool r = false;
        for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
        {
            // Even-odd test toward +x: each edge that straddles p.y and crosses right of p flips
            // r. The straddle test keeps the divisor from being zero.
            if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
            {
                r = !r;
            }
        }
        return r;
    }

    #endregion

    #region 网格

    /// <summary>
    /// 按分区数据建或刷新网格：吊顶（tag CeilingPartition）在房间顶下，地面投影（tag CeilingPartitionFloor）贴地
    /// </summary>
    public void RefreshCeilingPartitionMesh(CeilingPartitionDto dto)
    {
        // Fewer than three points, or no parent, leaves the scene unchanged.
        if (dto == null || dto.CeilingPartitionPointList == null || dto.CeilingPartitionPointList.Count < 3 || GlobalObject.CeilingPartitionParent == null)
        {
            return;
        }
        GameObject root = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, dto.GUID);
        if (root == null)
        {
            root = new GameObject(dto.GUID);
            root.transform.parent = GlobalObject.CeilingPartitionParent.transform;
            root.transform.localPosition = Vector3.zero;
        }
        RoomDto room;
        // A saved dto's own room gives the height, and one still being drawn falls back to the
        // current room.
        findDto(dto.GUID, out room);
        if (room == null)
        {
            room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        }
        float height = ShareMethods.returnRoomHeight(room);
        List<Vector2> points = new List<Vector2>();
        foreach (CeilingPartitionPointDto p in dto.CeilingPartitionPointList)
        {
            points.Add(new Vector2((float)p.x, (float)p.y));
        }
        // Ceiling sits 0.01 below the room height and the projection 0.01 above the ground, so
        // neither coincides with the room's own surfaces. Each part gets its own copy of the
        // points.
        part(root, "Ceiling", "CeilingPartition", new List<Vector2>(points), height - 0.01f);
        GameObject floor = part(root, "Floor", "CeilingPartitionFloor", new List<Vector2>(points), 0.01f);
        // The projection follows the draw state, as setCeilingOpenDrawState sets it for existing
        // partitions.
        floor.SetActive(isDrawCeilingState);
    }

    static GameObject part(GameObject root, string name, string tag, List<Vector2> points, float y)
    {
        GameObject go = ShareMethods.GetSubGameObjectBySubName(root, name);
        if (go == null)
        {
            go = new GameObject(name);
            go.transform.parent = root.transform;
            go.AddComponent<MeshFilter>();
            // A part is created once; later refreshes reuse its object and material and rebuild
            // only the mesh.
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        }
        go.tag = tag;
        go.transform.localPosition = new Vector3(0, y, 0);
        ShareMethods.RefreshFloor(go, points, true);
        MeshCollider col = go.GetComponent<MeshCollider>() ?? go.AddComponent<MeshCollider>();
        // The collider takes the refreshed mesh each time, so hits match the current shape.
        col.sharedMesh = go.GetComponent<MeshFilter>().mesh;
        return go;
    }

    /// <summary>
    /// 网格朝向：吊顶朝下、地面投影朝上（isReverse 时相反），朝向不对的三角形反序
    /// </summary>
    public void setCeilingGObjClockwise(GameObject obj, bool isReverse)
    {
        GameObject root = partitionRoot(obj);
        if (root == null)
        {
            return;
        }
        foreach (MeshFilter mf in root.GetComponentsInChildren<MeshFilter>())
        {
            Mesh m = mf.mesh;
            int[] t = m.triangles;
            Vector3[] v = m.vertices;
            if (t.Length < 3)
            {
                continue;
            }
            // ny is the y of the first triangle's normal, positive when it faces up. Only that
            // triangle is checked, and the whole mesh is flipped when it is wrong.
            float ny = Vector3.Cross(v[t[1]] - v[t[0]], v[t[2]] - v[t[0]]).y;
            // Ceiling wants down and projection up, and isReverse swaps both. Example: Floor with
            // isReverse false gives wantDown false, so ny below 0 flips it.
            bool wantDown = mf.gameObject.CompareTag("CeilingPartition") != isReverse;
            if ((wantDown && ny > 0) || (!wantDown && ny < 0))
            {
                // Swapping the last two indices of each triangle reverses its winding.
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    int s = t[i + 1];
                    t[i + 1] = t[i + 2];
                    t[i + 2] = s;
                }
                m.triangles = t;
                m.RecalculateNormals();
            }
        }
    }

    void destroyObj(string guid)
    {
        GameObject root = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, guid);
        if (root != null)
        {
            // Destroy takes effect at the end of the frame, unlike the DestroyImmediate in
            // DeleteCeilingPartition.
            Destroy(root);
        }
    }

    #endregion

    #region 修改

    /// <summary>
    /// 宿主微调选中分区：value 为 "x_y" 偏移（毫米）
    /// </summary>
    public void FineTuningCeiling(string value)
    {
        if (currentChooseCeilingObj == null || string.IsNullOrEmpty(value))
        {
            return;
        }
        // Example: "50_-20" moves 50 on x and -20 on z, each divided by exceptNum times
        // furnitureScale. A value that cannot be parsed is ignored.
        string[] s = value.Split('_');
        float x, y;
        if (s.Length < 2 || !float.TryParse(s[0], out x) || !float.TryParse(s[1], out y))
        {
            return;
        }
        FineTuningCeilingFloor(currentChooseCeilingObj, new Vector3(x, 0, y) / (ShareMethods.exceptNum * ShareMethods.furnitureScale), false);
    }

    /// <summary>
    /// 分区平移 offsetPos（米）；移动后须仍在房间内、不重叠；isUndo 为撤销重做时不再记录
    /// </summary>
    public void FineTuningCeilingFloor(GameObject obj, Vector3 offsetPos, bool isUndo)
    {
        GameObject root = partitionRoot(obj);
        RoomDto room = null;
        // The root's name is the partition GUID, and that is how the dto and its room are found.
        CeilingPartitionDto dto = root == null ? null : findDto(root.name, out room);
        if (dto == null)
        {
            return;
        }
        List<Vector2> moved = new List<Vector2>();
        foreach (CeilingPartitionPointDto p in dto.CeilingPartitionPointList)
        {
            // The moved outline is tested before the dto changes, so a rejected move leaves both
            // data and mesh untouched.
            moved.Add(new Vector2((float)p.x + offsetPos.x, (float)p.y + offsetPos.z) * ShareMethods.exceptNum);
        }
        if (ISContainsCeilingPartitions(dto, room, moved))
        {
            return;
        }
        if (!isUndo)
        {
            // Undo stores the dto before the move, plus the offset, both as JSON.
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeDiaoDingArea, room, null, JsonConvert.SerializeObject(dto), null, JsonConvert.SerializeObject(offsetPos));
        }
        foreach (CeilingPartitionPointDto p in dto.CeilingPartitionPointList)
        {
            p.x += offsetPos.x;
            p.y += offsetPos.z;
        }
        RefreshCeilingPartitionMesh(dto);
    }

    /// <summary>
    /// 删除分区（数据与物体）；isUndo 为撤销重做时不再记录
    /// </summary>
    public void DeleteCeilingPartition(GameObject obj, bool isUndo)
    {
        GameObject root = partitionRoot(obj);
        if (root == null)
        {
            return;
        }
        RoomDto room;
        CeilingPartitionDto dto = findDto(root.name, out room);
        if (dto != null)
        {
            if (!isUndo)
            {
                // Undo stores the dto as JSON before it leaves the room's list.
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeDiaoDingArea, room, (BoDaXianDto)null, JsonConvert.SerializeObject(dto));
            }
            room.CeilingPartitionList.Remove(dto);
        }
        // A deleted choice is cleared without recolouring, since its object is about to be
        // removed.
        if (currentChooseCeilingObj != null && partitionRoot(currentChooseCeilingObj) == root)
        {
            currentChooseCeilingObj = null;
        }
        // DestroyImmediate removes the object at once, so a lookup by GUID right afterwards no
        // longer finds it.
        DestroyImmediate(root);
    }

    #endregion
}
