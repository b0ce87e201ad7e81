/*
 * Draws the drawing engine's current model as a 2D plan of NGUI objects under accurateDraw2DParent
 * and as 3D scene objects, and edits and deletes marks, beams, doors, windows and holes through
 * the engine. RenderAllRoom is the central 2D pass. It collects every live GUID, creates or
 * repositions one child per engine item named by that GUID, and then destroys recorded children
 * whose GUID is no longer live. The 3D builders name objects GUID plus a suffix (_3D,
 * _3DFloorMark, _3DWallMark, _3DBeam) and reuse an existing object of that name. Edit methods
 * change engine data, redraw the affected object in 2D and 3D, and write drawingEnginee.ToString()
 * into GaiaHouseSolutionDataString. Selection is shared state (curfloorMark, curWallMark, curBeam,
 * curDoubleFaceAttachment, curGaiaWall, curGaiaRoom) that the delete and modify methods read and
 * clearCurMarkData resets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// 精准绘制：按绘图引擎的数据画二维（墙、点、地面、门窗洞、地面与墙面标记、房梁、备注、闭合提示）
/// 与三维（墙、地面吊顶、门窗洞、标记、房梁），以及标记、房梁、门窗洞的修改与删除。
/// 二维坐标即引擎坐标（厘米，x=X，y=Z），三维为二维除以 ShareMethods.exceptNum
/// </summary>
public partial class AccurateDrawCreateGObj : MonoBehaviour
{
    /// <summary>标记 GUID 对应的标记名称（马桶位、开关、强电箱……）</summary>
    [HideInInspector] public Dictionary<string, string> markKindNames = new Dictionary<string, string>();

    /// <summary>
    /// Every 3D object newly created by make3DObj is added here, so Clear2DAnd3DAllGObj can destroy
    /// them all and deleteGobj and deleteGaiaRoom can drop the ones they destroy.
    /// </summary>
    List<GameObject> my3DAccurateGObjs = new List<GameObject>();
    //画过的房间：引擎中没有了（撤销、删除）时去掉它的房间数据
    List<string> renderedRoomGUIDs = new List<string>();
    /// <summary>
    /// Thickness of a 2D wall line in plan units. The wall's click box uses twice this (16) so a
    /// thin line is easier to hit.
    /// </summary>
    const float wall2DHeight = 8f;
    /// <summary>
    /// Local y distance of the wall length label from the wall centre, before the label is flipped
    /// for readability.
    /// </summary>
    const float wallLabelMargin = 20f;

    /// <summary>
    /// Animates the plan anchor toward SetWallPosV3, the target computed by SetWallPosScreencenter,
    /// and stops once isSetWallPos is cleared.
    /// </summary>
    void Update()
    {
        // 弹窗遮住墙时把平面图移到空出的区域中间
        if (isSetWallPos && GlobalObject.houseAnchor != null)
        {
            Transform t = GlobalObject.houseAnchor.transform;
            // Each frame closes 30% of the remaining gap, so the motion slows near the target; a
            // 100-unit gap becomes 70, then 49, and so on.
            t.localPosition = Vector3.Lerp(t.localPosition, SetWallPosV3, 0.3f);
            // Lerp alone never reaches the target exactly, so within 0.5 units the position snaps
            // to it and the animation flag turns off.
            if (Vector3.Distance(t.localPosition, SetWallPosV3) < 0.5f)
            {
                t.localPosition = SetWallPosV3;
                isSetWallPos = false;
            }
        }
    }

    #region 工具

    //显示的墙长（毫米）：设过长度的墙为设的长度，否则为实际长度
    public static int WallDisplayLength(GaiaWall wall)
    {
        // A wall whose length the user has set shows that number as long as it is positive.
        // Otherwise the real engine length is scaled by furnitureScale.
        if (wall.isSetted && wall.displayDistance > 0)
        {
            return wall.displayDistance;
        }
        // The 0.01 keeps float noise from rounding up a whole unit. A product of 3000.005 gives
        // ceil(2999.995) = 3000, while 3000.02 still gives 3001.
        return Mathf.CeilToInt((float)wall.GetWallRealDistance() * ShareMethods.furnitureScale - 0.01f);
    }

    /// <summary>
    /// Engine points are 3D. The plan uses X as x and Z as y, which every 2D helper below relies
    /// on.
    /// </summary>
    public static Vector2 WallStart(GaiaWall wall)
    {
        return new Vector2(wall.StartingPoint.X, wall.StartingPoint.Z);
    }

    public static Vector2 WallEnd(GaiaWall wall)
    {
        return new Vector2(wall.EndingPoint.X, wall.EndingPoint.Z);
    }

    //沿墙从起点走 offset 的二维点
    public static Vector2 WallPointAt(GaiaWall wall, double offset)
    {
        // Linear interpolation by offset / length. For a wall from (0,0) to (300,0) with offset
        // 120 the result is (120,0). The offset is not clamped, so values outside 0..length
        // extrapolate past the ends.
        Vector2 s = WallStart(wall), e = WallEnd(wall);
        float len = Vector2.Distance(s, e);
        // A wall shorter than 1e-4 returns its start instead of dividing by a near-zero length.
        return len < 1e-4f ? s : s + (e - s) * ((float)offset / len);
    }

    //墙方向角（度，0-360）
    public static float WallAngle(GaiaWall wall)
    {
        // Atan2 gives -180..180 degrees and is folded into 0..360. A wall pointing along -y gives
        // -90, which becomes 270. Both the 2D z rotation and the negated 3D y rotation use this
        // value.
        Vector2 d = WallEnd(wall) - WallStart(wall);
        float a = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        return a < 0 ? a + 360 : a;
    }

    //墙的内侧法线：房间角点逆时针，内侧在墙方向左边
    public static Vector2 WallInsideNormal(GaiaWall wall)
    {
        // Rotates the direction 90° counter-clockwise. A wall along (1,0) gets normal (0,1). Wall
        // marks and 3D margin lines are pushed along this normal.
        Vector2 d = (WallEnd(wall) - WallStart(wall)).normalized;
        return new Vector2(-d.y, d.x);
    }

    //点到墙起点的投影距离
    public static double OffsetOnWall(GaiaWall wall, Vector2 p)
    {
        // Scalar projection of p onto the wall direction. The result can be negative or larger
        // than the wall length when p lies beyond an end. A zero-length wall normalizes to a zero
        // vector and gives 0.
        Vector2 s = WallStart(wall);
        Vector2 d = (WallEnd(wall) - s).normalized;
        return Vector2.Dot(p - s, d);
    }

    /// <summary>
    /// Divides all three components by ShareMethods.exceptNum. Every 3D position and scale in this
    /// file goes through this factor.
    /// </summary>
    public static Vector3 To3D(float x, float y, float z)
    {
        return new Vector3(x / ShareMethods.exceptNum, y / ShareMethods.exceptNum, z / ShareMethods.exceptNum);
    }

    public static List<Vector2> RoomOutline(GaiaRoom room)
    {
        List<Vector2> re = new List<Vector2>();
        // Points are taken in the room's own order, so the outline follows the engine's corner
        // order.
        foreach (GaiaPoint p in room.GetPoints())
        {
            re.Add(p.ToVector2());
        }
        return re;
    }

    /// <summary>
    /// 从 p 沿 dir 到房间墙线的距离，无交点时为 -1
    /// </summary>
    public static float DistanceToRoomWall(GaiaRoom room, Vector2 p, Vector2 dir)
    {
        // -1 doubles as the "no hit" result. A hit always has t ≥ 0, so callers can test for a
        // negative value.
        float best = -1;
        if (room == null)
        {
            return best;
        }
        // Ray–segment intersection for each wall, keeping the smallest ray parameter t. From
        // p=(0,0) with dir=(1,0) against a wall (5,-2)→(5,2): den = 4, t = 5, u = 0.5, so the
        // result is 5. The result is a plain distance only when dir has unit length.
        foreach (GaiaWall w in room.GetWalls())
        {
            Vector2 a = WallStart(w), b = WallEnd(w);
            Vector2 e = b - a;
            float den = dir.x * e.y - dir.y * e.x;
            // A near-zero cross product means the ray runs parallel to this wall, so the wall is
            // skipped rather than dividing by it.
            if (Mathf.Abs(den) < 1e-6f)
            {
                continue;
            }
            Vector2 ap = a - p;
            float t = (ap.x * e.y - ap.y * e.x) / den;
            float u = (ap.x * dir.y - ap.y * dir.x) / den;
            // u in [0,1] means the hit lies on the segment. The 1e-4 slack still counts hits
            // exactly at a corner where float error pushes u slightly outside.
            if (t >= 0 && u >= -1e-4f && u <= 1 + 1e-4f && (best < 0 || t < best))
            {
                best = t;
            }
        }
        return best;
    }

    /// <summary>
    /// Maps a margin-line type to the plan direction of the wall it measures to: 1 up, 2 down, 3
    /// left, any other value right. The modify methods move the mark opposite to this direction
    /// when a margin grows.
    /// </summary>
    public static Vector2 MarginDir(int type)
    {
        switch (type)
        {
            case 1: return Vector2.up;
            case 2: return Vector2.down;
            case 3: return Vector2.left;
            default: return Vector2.right;
        }
    }

    /// <summary>
    /// Lookup order: the user-chosen name in markKindNames, then a default from the engine's object
    /// type (floor mark, wall mark, beam), and string.Empty when the GUID matches none of them.
    /// </summary>
    public string GetMarkKindName(string guid)
    {
        string name;
        // A null guid skips only the dictionary step. The engine lookups below still receive it.
        if (guid != null && markKindNames.TryGetValue(guid, out name))
        {
            return name;
        }
        RoomFloorMark fm = drawingEnginee.Result.DataContext.GetRoomFloorMark(guid);
        if (fm != null)
        {
            // Floor marks without a stored name fall into two cases only: Pillar, and one shared
            // default for every other floor-mark type.
            return fm.RoomFloorMarkType == RoomFloorMarkType.Pillar ? "柱子" : "地漏位";
        }
        WallMark wm = drawingEnginee.Result.DataContext.GetWallMark(guid);
        if (wm != null)
        {
            return wm.WallMarkType == WallMarkType.ActualSize ? "强电箱" : "开关";
        }
        return drawingEnginee.Result.DataContext.GetBeam(guid) != null ? "房梁" : string.Empty;
    }

    /// <summary>
    /// Maps a mark name to its plan texture. Unknown names, including an empty string, return null,
    /// which leaves the existing texture in 3D and sets no texture in 2D.
    /// </summary>
    Texture2D floorMarkTexture(string kind)
    {
        switch (kind)
        {
            case "下水位": return xiashuiwei;
            case "马桶位": return matongwei;
            case "地漏位": return dilou;
            case "上水位": return shangshuiwei;
            case "燃气管": return ranqiguan;
            case "柱子": return zhuzi3D;
            case "壁挂炉": return bigualu;
            case "开关": return kaiguan;
            case "空调孔": return kongtiaokong;
            case "暖气片": return nuanqipian;
            case "强电箱": return qiangdianxiang;
            case "燃气表": return ranqibiao;
            case "弱电箱": return ruodianxiang;
            case "三孔": return sankong;
            case "水表": return shuibiao;
            case "网口": return wangkou;
            case "五孔": return wukong;
            case "有线": return youxian;
        }
        return null;
    }

    /// <summary>
    /// Names without a dedicated 3D prefab fall back to the generic my3DWallMarkPrefab.
    /// </summary>
    GameObject wallMark3DPrefab(string kind)
    {
        switch (kind)
        {
            case "壁挂炉": return my3DWallMarkBiGuaLuPrefab;
            case "强电箱": return my3DWallMarkDianBiaoXiangPrefab;
            case "开关": return my3DWallMarkKaiGuanPrefab;
            case "暖气片": return my3DWallMarkNuanQiPianPrefab;
            case "燃气表": return my3DWallMarkRanQiBiaoPrefab;
            case "弱电箱": return my3DWallMarkRuoDianXiangPrefab;
            case "三孔": return my3DWallMarkSanKongPrefab;
            case "水表": return my3DWallMarkShuiBiaoPrefab;
            case "网口": return my3DWallMarkWangKouPrefab;
            case "五孔": return my3DWallMarkWuKongPrefab;
            case "有线": return my3DWallMarkYouXianPrefab;
            case "空调孔": return my3DWallMarkKongTiaoPrefab;
        }
        return my3DWallMarkPrefab;
    }

    //标记名称的默认尺寸（长、宽、高，厘米）
    public Specification3 DefaultMarkSize(string kind)
    {
        switch (kind)
        {
            case "开关": return new Specification3(wallMarkKaiGuanLength, wallMarkKaiGuanWidth, wallMarkKaiGuanHeight);
            case "三孔":
            case "五孔": return new Specification3(wallMarkDianShiLength, wallMarkDianShiWidth, wallMarkDianShiHeight);
            case "网口":
            case "有线": return new Specification3(wallMarkWangKouLength, wallMarkWangKouWidth, wallMarkWangKouHeight);
            case "水表": return new Specification3(wallMarkShuiBiaoLength, wallMarkShuiBiaoWidth, wallMarkShuiBiaoHeight);
            case "弱电箱": return new Specification3(wallMarkDianXiangLength, wallMarkDianXiangWidth, wallMarkDianXiangHeight);
            case "燃气表": return new Specification3(wallMarkRanQiBiaoLength, wallMarkRanQiBiaoWidth, wallMarkRanQiBiaoHeight);
            case "强电箱": return new Specification3(wallMarkDianBioXiangLength, wallMarkDianBioXiangWidth, wallMarkDianBioXiangHeight);
            case "壁挂炉": return new Specification3(wallMarkBiGuaLuLength, wallMarkBiGuaLuWidth, wallMarkBiGuaLuHeight);
            case "空调孔": return new Specification3(wallMarkKongTiaoLength, wallMarkKongTiaoWidth, wallMarkKongTiaoHeight);
            case "暖气片": return new Specification3(wallMarkNuanQiPianLength, wallMarkNuanQiPianWidth, wallMarkNuanQiPianHeight);
            case "房梁":
            case "墙柱":
            case "烟道": return new Specification3(wallMarkDefaultLength, wallMarkDefaultWidth, wallMarkDefaultHeight);
        }
        return new Specification3(floorMarkDefaultLength, floorMarkDefaultWidth, floorMarkDefaultHeight);
    }

    /// <summary>
    /// Finds a 2D object by name among the children of accurateDraw2DParent, as returned by
    /// GetSubGameObjectBySubName. create2DDoubleFaceAttachments uses the all-children search
    /// instead.
    /// </summary>
    GameObject findIn2D(string guid)
    {
        return ShareMethods.GetSubGameObjectBySubName(accurateDraw2DParent, guid);
    }

    /// <summary>
    /// Uses DestroyImmediate so the object is gone at once. Lookups by name later in the same pass
    /// then no longer see it.
    /// </summary>
    static void destroyNow(GameObject go)
    {
        if (go != null)
        {
            DestroyImmediate(go);
        }
    }

    /// <summary>
    /// Finds a 3D object by exact name anywhere in the scene so redraws update it in place. Only a
    /// newly created object is added to my3DAccurateGObjs.
    /// </summary>
    GameObject make3DObj(GameObject prefab, string name, string tag)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            if (prefab != null)
            {
                go = Instantiate(prefab);
            }
            else
            {
                // Without a prefab the object gets an empty MeshFilter and MeshRenderer. Callers
                // that set a texture check for the Renderer first.
                go = new GameObject();
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
            }
            go.name = name;
            my3DAccurateGObjs.Add(go);
        }
        // The tag and BoxCollider are applied to reused objects too, so an existing object always
        // ends up with the current tag and a collider.
        go.tag = tag;
        if (go.GetComponent<BoxCollider>() == null)
        {
            go.AddComponent<BoxCollider>();
        }
        return go;
    }

    #endregion

    #region 二维渲染

    /// <summary>
    /// 按引擎当前数据画全部房间：没画过的创建，画过的刷新位置，引擎中已没有的删除
    /// </summary>
    public void RenderAllRoom()
    {
        // Call this after any engine change. Each item is created or updated in place, so repeated
        // calls do not duplicate objects.
        ShareMethods.shareMethods.AddLogStrMessage("RenderAllRoom");
        DrawingResult result = drawingEnginee.Result;
        // Every GUID drawn in this pass goes in here. The sweep after the loops destroys recorded
        // children whose name is missing from this set.
        HashSet<string> live = new HashSet<string>();
        foreach (GaiaRoom room in result.Rooms)
        {
            if (room == null)
            {
                continue;
            }
            // Room data is rebuilt from the engine before drawing, so room, wall and point DTOs
            // exist for this room's walls.
            ShareMethods.shareMethods.CreateRoomDtoByGaiaRoom(room);
            if (!renderedRoomGUIDs.Contains(room.GUID))
            {
                renderedRoomGUIDs.Add(room.GUID);
            }
            foreach (GaiaWall wall in room.GetWalls())
            {
                live.Add(wall.GUID);
                render2DWall(wall);
                // Refreshes the wall's door, window and hole DTOs from the engine data.
                AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(wall);
                foreach (DoubleFaceAttachment a in wall.GetDoubleFaceAttachments())
                {
                    // An attachment is listed by each wall it touches but drawn only from the wall
                    // whose GUID is its AttachedWallFaceGUID, so it gets one 2D object.
                    if (a.AttachedWallFaceGUID == wall.GUID)
                    {
                        live.Add(a.GUID);
                        create2DDoubleFaceAttachments(a, wall);
                    }
                }
                foreach (WallMark m in wall.GetRoomWallMarks())
                {
                    live.Add(m.GUID);
                    render2DWallMark(m);
                }
            }
            foreach (GaiaPoint p in room.GetPoints())
            {
                live.Add(p.GUID);
                render2DPoint(p);
            }
            // An open room still gets its walls and points drawn, but its floor mesh only once it
            // is closed.
            if (room.IsClosed)
            {
                render2DFloor(room);
            }
        }
        // Floor marks, beams and comments come from the whole DataContext, not per room, so items
        // outside any room are drawn as well.
        foreach (RoomFloorMark m in result.DataContext.GetRoomFloorMarks())
        {
            live.Add(m.GUID);
            render2DFloorMark(m);
        }
        foreach (Beam b in result.DataContext.Beams)
        {
            live.Add(b.GUID);
            render2DBeam(b);
        }
        foreach (Comment c in result.DataContext.Comments)
        {
            live.Add(c.GUID);
            render2DComment(c);
        }
        //引擎中已没有的二维物体
        for (int i = accurateDraw2DParent.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = accurateDraw2DParent.transform.GetChild(i).gameObject;
            // Only children recorded as rendered can be removed here. Helper objects parented
            // under the same node, such as the closing hints, are never recorded and survive.
            if (GetHasRender(child.name) && !live.Contains(child.name))
            {
                RemoveHasRender(child.name);
                DestroyImmediate(child);
            }
        }
        //画过而引擎中已没有的房间
        foreach (RoomDto roomDto in new List<RoomDto>(ShareMethods.currentProgramData.RoomList))
        {
            // Only rooms this instance has drawn are removed, so room data from another source
            // stays even if the engine lacks it.
            if (roomDto != null && renderedRoomGUIDs.Contains(roomDto.gUID) && result.DataContext.GetRoom(roomDto.gUID) == null)
            {
                destroyNow(ShareMethods.GetFloorGObj(roomDto.gUID));
                removeRoomDto(roomDto);
                renderedRoomGUIDs.Remove(roomDto.gUID);
            }
        }
        //正在画的房间的闭合提示
        GaiaRoom cur = getCurRoom();
        if (cur != null && !cur.IsClosed)
        {
            createSuggestionClisingPoints(drawingEnginee.GetSuggestionClosingPoints(cur).SuggestionClosingPoints);
        }
        else
        {
            createSuggestionClisingPoints(null);
        }
        // The engine's serialized state is stored after every full render, so the saved plan
        // matches what is shown.
        ShareMethods.currentProgramData.GaiaHouseSolutionDataString = drawingEnginee.ToString();
    }

    //已从引擎删除的房间：房间、墙、点的数据一并去掉
    void removeRoomDto(RoomDto roomDto)
    {
        foreach (string wallGUID in roomDto.WallGUIDList)
        {
            RoomWallDto w = ShareMethods.GetWallDataByGUID(wallGUID);
            if (w != null && drawingEnginee.Result.DataContext.GetWall(wallGUID) == null)
            {
                ShareMethods.currentProgramData.WallList.Remove(w);
            }
        }
        foreach (string pointGUID in roomDto.PointGUIDList)
        {
            RoomPointDto p = ShareMethods.GetPointDataByGUID(pointGUID);
            if (p != null && drawingEnginee.Result.DataContext.GetPoint(pointGUID) == null)
            {
                ShareMethods.currentProgramData.PointList.Remove(p);
            }
        }
        ShareMethods.currentProgramData.RoomList.Remove(roomDto);
    }

    /// <summary>
    /// The line is centred on the wall midpoint and rotated by the wall angle, and its width equals
    /// the wall length. A wall from (0,0) to (300,400) gets a width of 500, a centre of (150,200)
    /// and an angle of about 53.13°.
    /// </summary>
    void render2DWall(GaiaWall wall)
    {
        GameObject go = findIn2D(wall.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, LinePrefab);
            go.name = wall.GUID;
        }
        go.tag = "Wall";
        Vector2 s = WallStart(wall), e = WallEnd(wall);
        float length = Vector2.Distance(s, e);
        Vector2 c = (s + e) / 2;
        go.transform.localPosition = new Vector3(c.x, c.y, -10);
        go.transform.localEulerAngles = new Vector3(0, 0, WallAngle(wall));
        UITexture tex = go.GetComponent<UITexture>() ?? go.AddComponent<UITexture>();
        // A zero-length wall still gets width 1, since widths below 1 are raised to 1.
        tex.width = Mathf.Max(1, Mathf.RoundToInt(length));
        tex.height = (int)wall2DHeight;
        if (wall.isArcWall && ArcWall2DMat != null)
        {
            tex.mainTexture = ArcWall2DMat.mainTexture;
        }
        // Walls keep the default wall colour when their length is set or when ProviderType is
        // anything but 2. Only unset walls under ProviderType 2 turn white.
        tex.color = wall.isSetted || ShareMethods.currentProgramData.ProviderType != 2 ? DrawRoomScript.drawRoomScript.defaultWallColor : Color.white;
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.size = new Vector3(length, wall2DHeight * 2, 1);
        refreshWallLabel(wall, go, length);
        SetHasRender(wall.GUID);
    }

    /// <summary>
    /// 墙长标签 Sprite_B：在墙中点、房间内侧，文字为墙长（毫米）
    /// </summary>
    void refreshWallLabel(GaiaWall wall, GameObject wallGObj, float length)
    {
        // The label child named Sprite_B must exist in the line prefab. Its text is the display
        // length from WallDisplayLength.
        GameObject label = ShareMethods.GetSubGameObjectBySubName(wallGObj, "Sprite_B");
        label.GetComponentInChildren<UILabel>().text = WallDisplayLength(wall).ToString();
        label.transform.localPosition = new Vector3(0, wallLabelMargin, -1);
        float angle = WallAngle(wall);
        //文字不倒置
        label.transform.localEulerAngles = new Vector3(0, 0, angle > 90 && angle <= 270 ? 180 : 0);
        // The label is hidden for walls shorter than 1.
        label.SetActive(length >= 1);
    }

    void render2DPoint(GaiaPoint point)
    {
        GameObject go = findIn2D(point.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, DrawRoomScript.drawRoomScript.pointPrefab);
            go.name = point.GUID;
            if (go.GetComponent<BoxCollider>() == null)
            {
                // A collider of pointBoxSize is added only when the prefab has none, and only on
                // creation.
                go.AddComponent<BoxCollider>().size = new Vector3(PlatformDefaultValue.pointBoxSize, PlatformDefaultValue.pointBoxSize, 1);
            }
        }
        go.tag = "Point";
        go.transform.localPosition = new Vector3(point.X, point.Z, -15);
        SetHasRender(point.GUID);
    }

    /// <summary>
    /// The floor lives under GlobalObject.flools, not accurateDraw2DParent, so the child sweep in
    /// RenderAllRoom does not touch it. Rooms are removed through GetFloorGObj instead.
    /// </summary>
    void render2DFloor(GaiaRoom room)
    {
        GameObject floor = ShareMethods.GetFloorGObj(room.GUID);
        if (floor == null)
        {
            floor = NGUITools.AddChild(GlobalObject.flools, DrawRoomScript.drawRoomScript.floorPrefab);
            floor.name = room.GUID + "_myFloor";
            floor.tag = "Floor";
            if (floor.GetComponent<MeshFilter>() == null)
            {
                floor.AddComponent<MeshFilter>();
            }
            if (floor.GetComponent<MeshRenderer>() == null)
            {
                floor.AddComponent<MeshRenderer>();
            }
            // The floor material is set only when the floor is first created. Later calls reuse
            // the existing material.
            ChangeFloorMaterial.changeFloorMaterial(floor, room);
        }
        floor.transform.localPosition = Vector3.zero;
        // The mesh is rebuilt from the current room outline on each render, so moving corners
        // reshapes the floor.
        ShareMethods.RefreshFloor(floor, RoomOutline(room), false);
        MeshCollider col = floor.GetComponent<MeshCollider>() ?? floor.AddComponent<MeshCollider>();
        // The collider reuses the same mesh instance, so clicks match the newly built shape.
        col.sharedMesh = floor.GetComponent<MeshFilter>().mesh;
    }

    /// <summary>
    /// 门窗洞的二维物体：在 accurateDraw2DParent 下，中心在墙上距起点 Offset 处（本地坐标即平面坐标），沿墙方向，两端 leftpoint、rightpoint
    /// </summary>
    public void create2DDoubleFaceAttachments(DoubleFaceAttachment a, GaiaWall wall)
    {
        if (a == null || wall == null)
        {
            return;
        }
        // Searches all descendants, and the next step moves the object back under
        // accurateDraw2DParent when it was found deeper down.
        GameObject go = ShareMethods.GetSubGameObjectOnAllChildrenBySubName(accurateDraw2DParent, a.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, attachment2DPrefab(a));
            go.name = a.GUID;
        }
        go.transform.parent = accurateDraw2DParent.transform;
        go.tag = a.Type == AttachmentType.Hole ? "Hole" : (isDoor(a.Type) ? "Door" : "Window");
        float length = a.Specification.Length;
        // Positions use the face wall offset, so the opening's centre lies on the wall line at
        // that distance from the wall start.
        Vector2 at = WallPointAt(wall, a.OffsetOfFaceWallLineStartingPoint);
        go.transform.localPosition = new Vector3(at.x, at.y, -11);
        go.transform.localEulerAngles = new Vector3(0, 0, WallAngle(wall));
        // Mirroring is a negative scale on x or y, which flips the door swing or window side in
        // the plan.
        go.transform.localScale = new Vector3(a.mirrorX ? -1 : 1, a.mirrorZ ? -1 : 1, 1);
        UITexture tex = go.GetComponent<UITexture>() ?? go.AddComponent<UITexture>();
        tex.width = Mathf.Max(1, Mathf.RoundToInt(length));
        tex.height = Mathf.Max(1, Mathf.RoundToInt(a.Specification.Width));
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        // The collider is at least 16 deep, twice the wall line, so thin openings stay clickable.
        box.size = new Vector3(length, Mathf.Max(a.Specification.Width, wall2DHeight * 2), 1);
        // Handles at ±length/2 mark the opening's ends. A 90-wide door gets leftpoint at -45 and
        // rightpoint at 45.
        endPoint(go, "leftpoint", -length / 2);
        endPoint(go, "rightpoint", length / 2);
        SetHasRender(a.GUID);
    }

    /// <summary>
    /// Creates the named end handle once if it is missing, then places it on the parent's local x
    /// axis on every call.
    /// </summary>
    static void endPoint(GameObject parent, string name, float x)
    {
        GameObject p = ShareMethods.GetSubGameObjectBySubName(parent, name);
        if (p == null)
        {
            p = new GameObject(name);
            p.transform.parent = parent.transform;
            p.transform.localScale = Vector3.one;
        }
        p.transform.localPosition = new Vector3(x, 0, 0);
    }

    public static bool isDoor(AttachmentType t)
    {
        return t == AttachmentType.Door || t == AttachmentType.EnclosedDoor || t == AttachmentType.OtherDoor;
    }

    /// <summary>
    /// Picks the plan prefab: doors first, then holes. A bay window uses the L-shaped prefab when
    /// LWinBSpecification has a positive length. The remaining window types share one prefab, and
    /// any other type falls to the last prefab.
    /// </summary>
    GameObject attachment2DPrefab(DoubleFaceAttachment a)
    {
        if (isDoor(a.Type))
        {
            return AccurateDrawDoorPrefab;
        }
        switch (a.Type)
        {
            case AttachmentType.Hole: return AccurateDrawHolePrefab;
            case AttachmentType.BayWindow: return a.LWinBSpecification != null && a.LWinBSpecification.Length > 0 ? AccurateDrawWinLPrefab : AccurateDrawWinPiaoChuangPrefab;
            case AttachmentType.Window:
            case AttachmentType.GeneralWindow: return AccurateDrawWinLuoDiPrefab;
        }
        return AccurateDrawWinPingKaiPrefab;
    }

    void render2DFloorMark(RoomFloorMark mark)
    {
        GameObject go = findIn2D(mark.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, FloorMark_2DPrefab);
            go.name = mark.GUID;
        }
        go.tag = "Furniture";
        go.transform.localPosition = new Vector3(mark.Position.x, mark.Position.z, -12);
        UITexture tex = go.GetComponent<UITexture>() ?? go.AddComponent<UITexture>();
        // The texture is chosen by mark name, so changing markKindNames changes the icon on the
        // next render.
        tex.mainTexture = floorMarkTexture(GetMarkKindName(mark.GUID));
        tex.width = Mathf.Max(1, Mathf.RoundToInt(mark.Specification.Length));
        tex.height = Mathf.Max(1, Mathf.RoundToInt(mark.Specification.Width));
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.size = new Vector3(mark.Specification.Length, mark.Specification.Width, 1);
        SetHasRender(mark.GUID);
    }

    /// <summary>
    /// Wall marks without a wall are skipped, so they get no 2D object and are not added to the
    /// live set either.
    /// </summary>
    void render2DWallMark(WallMark mark)
    {
        GaiaWall wall = mark.Wall;
        if (wall == null)
        {
            return;
        }
        GameObject go = findIn2D(mark.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, WallMark_2DPrefab);
            go.name = mark.GUID;
        }
        go.tag = "Furniture";
        //贴在墙的内侧
        Vector2 p = WallPointAt(wall, mark.OffsetOfWallLineStartingPoint) + WallInsideNormal(wall) * (mark.Specification.Width / 2);
        go.transform.localPosition = new Vector3(p.x, p.y, -12);
        go.transform.localEulerAngles = new Vector3(0, 0, WallAngle(wall));
        UITexture tex = go.GetComponent<UITexture>() ?? go.AddComponent<UITexture>();
        tex.mainTexture = floorMarkTexture(GetMarkKindName(mark.GUID));
        tex.width = Mathf.Max(1, Mathf.RoundToInt(mark.Specification.Length));
        tex.height = Mathf.Max(1, Mathf.RoundToInt(mark.Specification.Width));
        endPoint(go, "leftpointS", -mark.Specification.Length / 2);
        endPoint(go, "rightpoint", mark.Specification.Length / 2);
        SetHasRender(mark.GUID);
    }

    /// <summary>
    /// Beams reuse the floor-mark prefab but, unlike floor marks, are rotated by beam.Angle and get
    /// no texture or collider here.
    /// </summary>
    void render2DBeam(Beam beam)
    {
        GameObject go = findIn2D(beam.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, FloorMark_2DPrefab);
            go.name = beam.GUID;
        }
        go.tag = "Furniture";
        go.transform.localPosition = new Vector3(beam.Position.x, beam.Position.z, -11);
        go.transform.localEulerAngles = new Vector3(0, 0, (float)beam.Angle);
        UITexture tex = go.GetComponent<UITexture>() ?? go.AddComponent<UITexture>();
        tex.width = Mathf.Max(1, Mathf.RoundToInt(beam.Specification.Length));
        tex.height = Mathf.Max(1, Mathf.RoundToInt(beam.Specification.Width));
        SetHasRender(beam.GUID);
    }

    /// <summary>
    /// A new comment gets an anchor with a BeiZhuLabel child. On later calls the existing label
    /// only gets the new text and position.
    /// </summary>
    void render2DComment(Comment comment)
    {
        GameObject go = findIn2D(comment.GUID);
        if (go == null)
        {
            go = NGUITools.AddChild(accurateDraw2DParent, BeiZhuAnchorPrefab);
            go.name = comment.GUID;
            GameObject label = NGUITools.AddChild(go, BeiZhuLabelPrefab);
            label.name = "BeiZhuLabel";
        }
        go.transform.localPosition = new Vector3(comment.Position.x, comment.Position.z, -16);
        // If the label prefab has no UILabel, one is added to the BeiZhuLabel child.
        UILabel text = go.GetComponentInChildren<UILabel>() ?? ShareMethods.GetSubGameObjectBySubName(go, "BeiZhuLabel").AddComponent<UILabel>();
        text.text = comment.Text;
        SetHasRender(comment.GUID);
    }

    /// <summary>
    /// 闭合提示：每条建议路径一个拐点与闭合按钮（biHePoint1/biHeBtn、biHePoint11/biHeBtn1），直连时只有 biHeBtn3；
    /// paths 为空时全部隐藏
    /// </summary>
    public void createSuggestionClisingPoints(List<List<GaiaPoint>> paths)
    {
        GameObject[] corners = { biHePoint1, biHePoint11 };
        GameObject[] ends = { biHePoint2, biHePoint22 };
        GameObject[] btns = { biHeBtn, biHeBtn1 };
        foreach (GameObject go in new GameObject[] { biHePoint1, biHePoint2, biHeBtn, biHePoint11, biHePoint22, biHeBtn1, biHePoint3, biHeBtn3 })
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
        closingGObjs.Clear();
        if (paths == null)
        {
            return;
        }
        int cornerIndex = 0;
        foreach (List<GaiaPoint> path in paths)
        {
            if (path == null || path.Count == 0)
            {
                continue;
            }
            // The last point of a path is its end point, and path[0] is the corner where the
            // suggested walls meet.
            GaiaPoint first = path[path.Count - 1];
            // A one-point path is a direct close. Only biHePoint3 and biHeBtn3 are shown, at that
            // point, and no corner slot is used.
            if (path.Count == 1)
            {
                biheBtnPos3 = first.ToVector2();
                placeClosing(biHePoint3, biheBtnPos3);
                placeClosing(biHeBtn3, biheBtnPos3);
                continue;
            }
            // Only two corner slots exist, so paths after the second multi-point path are ignored.
            if (cornerIndex >= corners.Length)
            {
                break;
            }
            Vector2 corner = path[0].ToVector2();
            // The first corner goes to biheBtnPos1 and the second to biheBtnPos2, matching biHeBtn
            // and biHeBtn1.
            if (cornerIndex == 0)
            {
                biheBtnPos1 = corner;
            }
            else
            {
                biheBtnPos2 = corner;
            }
            placeClosing(corners[cornerIndex], corner);
            placeClosing(ends[cornerIndex], first.ToVector2());
            placeClosing(btns[cornerIndex], corner);
            cornerIndex++;
        }
    }

    /// <summary>
    /// Moves a hint object under accurateDraw2DParent at the plan position and shows it. Adding it
    /// to closingGObjs makes Clear2DAnd3DAllGObj skip it.
    /// </summary>
    void placeClosing(GameObject go, Vector2 pos)
    {
        if (go == null)
        {
            return;
        }
        if (go.transform.parent != accurateDraw2DParent.transform)
        {
            go.transform.parent = accurateDraw2DParent.transform;
        }
        go.transform.localPosition = new Vector3(pos.x, pos.y, -20);
        go.SetActive(true);
        closingGObjs.Add(go);
    }

    #endregion

    #region 清除与重置

    /// <summary>
    /// 删除精准绘制画出的全部二维与三维物体，清空已画记录
    /// </summary>
    public IEnumerator Clear2DAnd3DAllGObj()
    {
        ShareMethods.shareMethods.AddLogStrMessage("Clear2DAnd3DAllGObj");
        for (int i = accurateDraw2DParent.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = accurateDraw2DParent.transform.GetChild(i).gameObject;
            // Closing hints and pre-placed helper objects under the 2D parent stay, since they are
            // reused rather than rebuilt.
            if (closingGObjs.Contains(child) || isKeptChild(child))
            {
                continue;
            }
            DestroyImmediate(child);
        }
        // Floors are under GlobalObject.flools, so they are removed per room through GetFloorGObj.
        foreach (GaiaRoom room in drawingEnginee.Result.Rooms)
        {
            destroyNow(ShareMethods.GetFloorGObj(room.GUID));
        }
        foreach (GameObject go in my3DAccurateGObjs)
        {
            destroyNow(go);
        }
        my3DAccurateGObjs.Clear();
        // Clearing both render records means the next RenderAllRoom treats every item as new.
        mHasRenderGUID.Clear();
        mHasRenderGUID_3D.Clear();
        createSuggestionClisingPoints(null);
        yield return new WaitForEndOfFrame();
    }

    //场景中预先放好的提示物体不删
    bool isKeptChild(GameObject go)
    {
        return go == LeftSanJiaoPrefab || go == RightSanJiaoPrefab || go == RighLwintSanJiaoPrefab || go == LeftLwinSanJiaoPrefab || go == LeftMoveSanJiaoPrefab
            || go == MarkingLine1 || go == MarkingLine2 || go == MarkingLine3 || go == MarkingLine4 || go == DoorMarkingLine1 || go == DoorMarkingLine2
            || go == biHePoint1 || go == biHePoint2 || go == biHeBtn || go == biHePoint11 || go == biHePoint22 || go == biHeBtn1 || go == biHePoint3 || go == biHeBtn3 || go == weizhi
            || (AccurateDrawRoom.current != null && go == AccurateDrawRoom.current.entranceDoor) || (FreeDrawRoom.current != null && go == FreeDrawRoom.current.firstPointGObj);
    }

    /// <summary>
    /// 新户型前的默认状态：新的空引擎，选中与编辑状态清空
    /// </summary>
    public void ResetAccurateSettings()
    {
        // A new engine instance replaces the old one with the same log and undo/redo callbacks, so
        // every engine read after this sees an empty plan.
        drawingEnginee = DrawingEnginee.CreateInstance(writeLogStr, printLogStr, RedoUndoChanged);
        ObjRedoUndoStatus = null;
        setUndoRedoStatus();
        clearCurMarkData();
        // Mark names and rendered rooms belong to the old engine's GUIDs, so they are emptied with
        // it.
        markKindNames.Clear();
        renderedRoomGUIDs.Clear();
        isCreateEnterDoor = false;
        isSetWallPos = false;
        cur3DDisplayRoom = null;
        cur3DDragMarkObj = null;
        cur2DDragObj = null;
        _2DDragTag = 0;
        if (AccurateDrawRoom.current != null)
        {
            AccurateDrawRoom.current.entranceDoor = null;
        }
        AccurateDrawShareMathods.current.isForceSetwalllength = false;
        AccurateDrawShareMathods.current.showEditDoorWinHole3D = false;
        AccurateDrawShareMathods.current.showEditWallMark3D = false;
        AccurateDrawShareMathods.current.SetWallDisplay.Clear();
        // Hides the 2D and 3D margin lines and door triangles that may still show for the old
        // selection.
        my2DfloorMarkWallDisplay();
        SetDoorMarkingLineDisplay();
        my3DfloorMarkWallDisplay();
    }

    //清除当前选中的标记、门窗洞、墙
    public void clearCurMarkData()
    {
        // Only the references are nulled. Objects and engine data stay, and the delete methods
        // later find nothing selected.
        curTapObj = null;
        curGaiaRoom = null;
        curfloorMark = null;
        curDoubleFaceAttachment = null;
        curGaiaWall = null;
        curWallMark = null;
        curBeam = null;
        curTapMarkingLineData = null;
    }

    //隐藏二维地面标记的边距线
    public void my2DfloorMarkWallDisplay()
    {
        foreach (GameObject line in new GameObject[] { MarkingLine1, MarkingLine2, MarkingLine3, MarkingLine4 })
        {
            if (line != null)
            {
                line.SetActive(false);
            }
        }
    }

    //隐藏二维门窗洞的边距线与三角
    public void SetDoorMarkingLineDisplay()
    {
        foreach (GameObject go in new GameObject[] { DoorMarkingLine1, DoorMarkingLine2, LeftSanJiaoPrefab, RightSanJiaoPrefab, RighLwintSanJiaoPrefab, LeftLwinSanJiaoPrefab, LeftMoveSanJiaoPrefab })
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }

    //隐藏三维标记的边距线
    public void my3DfloorMarkWallDisplay()
    {
        foreach (GameObject line in new GameObject[] { Marking3DLineLeft, Marking3DLineRight, Marking3DLineUp, Marking3DLineDown })
        {
            if (line != null)
            {
                // Each line is hidden and also reset to the white material, so the next selection
                // starts from the unhighlighted look.
                line.SetActive(false);
                my3DlineWhite(line);
            }
        }
    }

    public void my3DlineGreen(GameObject line)
    {
        setLineMaterial(line, my3DMarkLineGreen);
    }

    void my3DlineWhite(GameObject line)
    {
        setLineMaterial(line, my3DMarkLinebai);
    }

    /// <summary>
    /// Assigning Renderer.material gives the line its own material instance. Null lines, null
    /// materials and objects without a Renderer are skipped.
    /// </summary>
    static void setLineMaterial(GameObject line, Material m)
    {
        if (line != null && m != null && line.GetComponent<Renderer>() != null)
        {
            line.GetComponent<Renderer>().material = m;
        }
    }

    /// <summary>
    /// 按名称删除物体（二维在 accurateDraw2DParent 下，三维在场景中），并去掉已画记录
    /// </summary>
    public void deleteGobj(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        GameObject go = findIn2D(name) ?? GameObject.Find(name);
        if (go != null)
        {
            my3DAccurateGObjs.Remove(go);
            DestroyImmediate(go);
        }
        // The part before the first underscore is the GUID, so "abc_3DWallMark" clears both the 2D
        // and 3D records of "abc", even when only one object was destroyed.
        string guid = name.Split('_')[0];
        RemoveHasRender(guid);
        RemoveHasRender3D(guid);
    }

    #endregion

    #region 三维

    /// <summary>
    /// 由墙数据建三维墙（墙上的门窗洞在墙体上开洞）
    /// </summary>
    public void Create3DWall(GaiaWall wall)
    {
        RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wall.GUID);
        // A missing wall DTO is created by rebuilding DTOs for the whole room.
        if (wallDto == null)
        {
            ShareMethods.shareMethods.CreateRoomDtoByGaiaRoom(wall.Room);
            wallDto = ShareMethods.GetWallDataByGUID(wall.GUID);
        }
        AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(wall);
        Go3DScript.DefaultWallTexSize(wallDto);
        List<Vector2> beginUv, endUv;
        RoomPointDto bP, eP;
        List<Vector2> v2 = ShareMethods.GetWallVertexs(wallDto, out beginUv, out endUv, out bP, out eP);
        // An empty vertex list means no geometry, so no mesh is made and the wall is not recorded
        // as rendered in 3D.
        if (v2.Count > 0)
        {
            CHouse3D.cHouse3D.Create3DWall(wallDto, v2, beginUv, endUv, false);
            SetHasRender3D(wall.GUID);
        }
    }

    /// <summary>
    /// isDiBan is forwarded to CHouse3D.Create3DCeilAndFloor. As in Create3DWall, the room DTO is
    /// built on demand first.
    /// </summary>
    public void Create3DCeilAndFloor(GaiaRoom room, bool isDiBan = true)
    {
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(room.GUID);
        if (roomDto == null)
        {
            ShareMethods.shareMethods.CreateRoomDtoByGaiaRoom(room);
            roomDto = ShareMethods.GetRoomDtoDataByGUID(room.GUID);
        }
        CHouse3D.cHouse3D.Create3DCeilAndFloor(roomDto, isDiBan);
        SetHasRender3D(room.GUID);
    }

    /// <summary>
    /// 门窗洞的三维物体 GUID_3D：放在正面墙上，离地 HeightFromGround，朝房间内
    /// </summary>
    public void create3DDoubleFaceAttachment(DoubleFaceAttachment a)
    {
        // The face wall is used when present, else the back wall. Offset and orientation below
        // come from the same wall.
        GaiaWall wall = a == null ? null : a.faceWall ?? a.backWall;
        if (wall == null)
        {
            return;
        }
        double offset = a.faceWall != null ? a.OffsetOfFaceWallLineStartingPoint : a.OffsetOfBackWallLineStartingPoint;
        // The pass prefab is the default and is kept for holes. The other types override it in the
        // same order as attachment2DPrefab.
        GameObject prefab = my3DPassPrefab;
        if (isDoor(a.Type))
        {
            prefab = my3DDoorPrefab;
        }
        else if (a.Type == AttachmentType.BayWindow)
        {
            prefab = a.LWinBSpecification != null && a.LWinBSpecification.Length > 0 ? my3DwinL1PiaoChuangPrefab : my3DwinPiaoChuangPrefab;
        }
        else if (a.Type == AttachmentType.Window || a.Type == AttachmentType.GeneralWindow)
        {
            prefab = my3DwinluiodiChuangPrefab;
        }
        else if (a.Type != AttachmentType.Hole)
        {
            prefab = my3DwinPingkaiChuangPrefab;
        }
        string tag = a.Type == AttachmentType.Hole ? "3DDefaultYaKouTag" : (isDoor(a.Type) ? "3DDefaultDoorTag" : "3DDefaultWinTag");
        GameObject go = make3DObj(prefab, a.GUID + "_3D", tag);
        GameObject wall3D = ShareMethods.GetWall3DGObjByWallGUID(wall.GUID);
        if (wall3D != null)
        {
            // The opening is made a child of the 3D wall when one exists, but its world position
            // and rotation are set afterwards, so they do not depend on the wall transform.
            go.transform.parent = wall3D.transform;
        }
        Vector2 p = WallPointAt(wall, offset);
        float height = a.Specification.Height;
        float bottom = a.HeightFromGround.HasValue ? a.HeightFromGround.Value : 0;
        // Opening centres sit at HeightFromGround plus half the height. A 200-high door with no
        // HeightFromGround is centred at 100 before the To3D division.
        go.transform.position = To3D(p.x, bottom + height / 2, p.y);
        // Unity's positive y rotation turns +x toward -z. The plan angle is measured from +x
        // toward +Z, so it is negated here to line up with the wall.
        go.transform.eulerAngles = new Vector3(0, -WallAngle(wall), 0);
        // The z scale uses a width of at least 1 so a zero-width spec does not collapse the
        // object. Mirroring flips x and z as in 2D.
        go.transform.localScale = new Vector3((a.mirrorX ? -1 : 1) * a.Specification.Length / ShareMethods.exceptNum, height / ShareMethods.exceptNum, (a.mirrorZ ? -1 : 1) * Mathf.Max(a.Specification.Width, 1) / ShareMethods.exceptNum);
        DoubleFaceAttachmentData data = go.GetComponent<DoubleFaceAttachmentData>() ?? go.AddComponent<DoubleFaceAttachmentData>();
        data.myDoubleFaceAttachment = a;
        SetHasRender3D(a.GUID);
    }

    public void create3DDoubleFaceAttachment(RoomWallDoorDto door, RoomWallWindowDto win, RoomWallHoleDto hole)
    {
        // Uses the first non-null of door, window and hole, and draws the engine attachment with
        // that GUID.
        RoomWallDoorWinHoleBasicDto dto = door != null ? door : (win != null ? (RoomWallDoorWinHoleBasicDto)win : hole);
        if (dto == null)
        {
            return;
        }
        DoubleFaceAttachment a = drawingEnginee.Result.DataContext.GetDoubleFaceAttachment(dto.gUID);
        if (a != null)
        {
            create3DDoubleFaceAttachment(a);
        }
    }

    public void createDoubleFaceAttachment3DGobjByRoom(GaiaRoom room)
    {
        // A null room draws every attachment. Otherwise attachments whose face or back wall
        // belongs to the room are drawn, so an opening between two rooms appears for either.
        foreach (DoubleFaceAttachment a in drawingEnginee.Result.DataContext.GetDoubleFaceAttachments())
        {
            GaiaWall face = a.faceWall, back = a.backWall;
            if (room == null || (face != null && face.Room == room) || (back != null && back.Room == room))
            {
                create3DDoubleFaceAttachment(a);
            }
        }
    }

    /// <summary>
    /// 地面标记的三维物体 GUID_3DFloorMark（柱子从地到顶）
    /// </summary>
    void create3DFloorMark(RoomFloorMark mark)
    {
        GameObject go = make3DObj(my3DFloorMarkPrefab, mark.GUID + "_3DFloorMark", "3DFloorMarkTag");
        float height = mark.Specification.Height;
        // Pillars ignore their own height and run from the floor to RoomHeight / 10 of their room.
        if (mark.RoomFloorMarkType == RoomFloorMarkType.Pillar && mark.Room != null)
        {
            height = mark.Room.RoomHeight / 10f;
        }
        // Height is raised to at least 1, then the centre is placed at Position.y plus half of it
        // so the base stays at Position.y.
        height = Mathf.Max(height, 1);
        go.transform.position = To3D(mark.Position.x, mark.Position.y + height / 2, mark.Position.z);
        go.transform.localScale = new Vector3(mark.Specification.Length, height, mark.Specification.Width) / ShareMethods.exceptNum;
        FloorMarkData data = go.GetComponent<FloorMarkData>() ?? go.AddComponent<FloorMarkData>();
        data.myRoomFloorMark = mark;
        Texture2D tex = floorMarkTexture(GetMarkKindName(mark.GUID));
        if (tex != null && go.GetComponent<Renderer>() != null)
        {
            go.GetComponent<Renderer>().material.mainTexture = tex;
        }
        SetHasRender3D(mark.GUID);
    }

    /// <summary>
    /// A null room draws all floor marks and beams. Otherwise only those whose RoomGUID matches are
    /// drawn.
    /// </summary>
    public void createFloorMark3DGobjByRoom(GaiaRoom room)
    {
        foreach (RoomFloorMark m in drawingEnginee.Result.DataContext.GetRoomFloorMarks())
        {
            if (room == null || m.RoomGUID == room.GUID)
            {
                create3DFloorMark(m);
            }
        }
        foreach (Beam b in drawingEnginee.Result.DataContext.Beams)
        {
            if (room == null || b.RoomGUID == room.GUID)
            {
                create3DBeam(b);
            }
        }
    }

    /// <summary>
    /// 墙面标记的三维物体 GUID_3DWallMark：贴墙内侧，中心离地 HeightFromGround + 高/2
    /// </summary>
    public void create3DWallMark(WallMark mark)
    {
        GaiaWall wall = mark == null ? null : mark.Wall;
        if (wall == null)
        {
            return;
        }
        string kind = GetMarkKindName(mark.GUID);
        GameObject go = make3DObj(wallMark3DPrefab(kind), mark.GUID + "_3DWallMark", "3DWallMarkTag");
        // Width is at least 1 for both the inward offset and the depth scale, so a zero-width mark
        // still sits just inside the wall.
        float width = Mathf.Max(mark.Specification.Width, 1);
        Vector2 p = WallPointAt(wall, mark.OffsetOfWallLineStartingPoint) + WallInsideNormal(wall) * (width / 2);
        go.transform.position = To3D(p.x, mark.HeightFromGround + mark.Specification.Height / 2, p.y);
        go.transform.eulerAngles = new Vector3(0, -WallAngle(wall), 0);
        go.transform.localScale = new Vector3(mark.Specification.Length, mark.Specification.Height, width) / ShareMethods.exceptNum;
        Texture2D tex = floorMarkTexture(kind);
        if (tex != null && go.GetComponent<Renderer>() != null)
        {
            go.GetComponent<Renderer>().material.mainTexture = tex;
        }
        SetHasRender3D(mark.GUID);
    }

    /// <summary>
    /// After drawing, each mark is looked up again by name and shown or hidden by isShow.
    /// </summary>
    public void createWallMark3DGobjByRoom(GaiaRoom room, bool isShow)
    {
        foreach (WallMark m in drawingEnginee.Result.DataContext.GetWallMarks())
        {
            GaiaWall w = m.Wall;
            if (w != null && (room == null || w.Room == room))
            {
                create3DWallMark(m);
                GameObject go = GameObject.Find(m.GUID + "_3DWallMark");
                if (go != null)
                {
                    go.SetActive(isShow);
                }
            }
        }
    }

    //房梁的三维物体 GUID_3DBeam：梁底离地 Position.y
    void create3DBeam(Beam beam)
    {
        GameObject go = make3DObj(my3DBeamPrefab, beam.GUID + "_3DBeam", "3DBeamTag");
        float height = Mathf.Max(beam.Specification.Height, 1);
        float bottom = beam.Position.y;
        GaiaRoom room = drawingEnginee.Result.DataContext.GetRoom(beam.RoomGUID);
        // A bottom of 0 or less hangs the beam from the ceiling: RoomHeight / 10 minus its height.
        // With 280 and a 40-high beam the bottom is 240.
        if (bottom <= 0 && room != null)
        {
            bottom = room.RoomHeight / 10f - height;
        }
        go.transform.position = To3D(beam.Position.x, bottom + height / 2, beam.Position.z);
        go.transform.eulerAngles = new Vector3(0, -(float)beam.Angle, 0);
        go.transform.localScale = new Vector3(beam.Specification.Length, height, beam.Specification.Width) / ShareMethods.exceptNum;
        BeamData data = go.GetComponent<BeamData>() ?? go.AddComponent<BeamData>();
        data.myBeam = beam;
        SetHasRender3D(beam.GUID);
    }

    /// <summary>
    /// 选中墙面标记时只显示它所在的墙，标记与墙之间画边距线
    /// </summary>
    public void displayCur3DWallMarkRelatedWall(GameObject markObj)
    {
        if (markObj == null || curWallMark == null || curWallMark.Wall == null)
        {
            // Requires a selected wall mark with a wall. Otherwise nothing is drawn and
            // cur3DDragMarkObj stays unchanged.
            return;
        }
        GaiaWall wall = curWallMark.Wall;
        cur3DDragMarkObj = markObj;
        double length = wall.GetWallRealDistance();
        float half = curWallMark.Specification.Length / 2;
        // The gaps are measured from the mark's edges, not its centre. On a 400 wall with a
        // 60-long mark at offset 100, left = 70 and right = 270.
        float left = (float)curWallMark.OffsetOfWallLineStartingPoint - half;
        float right = (float)(length - curWallMark.OffsetOfWallLineStartingPoint) - half;
        // Each line is centred in its gap at the mark's centre height. The left line centres at 35
        // and the right at 400 − 135 = 265 in the same example.
        place3DLine(Marking3DLineLeft, WallPointAt(wall, left / 2), curWallMark.HeightFromGround + curWallMark.Specification.Height / 2, left, wall);
        place3DLine(Marking3DLineRight, WallPointAt(wall, length - right / 2), curWallMark.HeightFromGround + curWallMark.Specification.Height / 2, right, wall);
        // Only the two along-wall margins are shown for wall marks. The up and down lines are
        // hidden.
        if (Marking3DLineUp != null)
        {
            Marking3DLineUp.SetActive(false);
        }
        if (Marking3DLineDown != null)
        {
            Marking3DLineDown.SetActive(false);
        }
    }

    void place3DLine(GameObject line, Vector2 center, float y, float length, GaiaWall wall)
    {
        if (line == null)
        {
            return;
        }
        // A zero or negative gap hides the line, and its x scale is clamped to 0.
        line.SetActive(length > 0);
        // The line is pushed 1 unit along the inside normal so it sits in front of the wall face.
        Vector2 p = center + WallInsideNormal(wall) * 1f;
        line.transform.position = To3D(p.x, y, p.y);
        line.transform.eulerAngles = new Vector3(0, -WallAngle(wall), 0);
        Vector3 s = line.transform.localScale;
        // The x scale is the gap divided by default3DMarkLineSize, so the line prefab is taken to
        // span default3DMarkLineSize at scale 1. y and z keep their current scale.
        line.transform.localScale = new Vector3(Mathf.Max(length, 0) / default3DMarkLineSize, s.y, s.z);
    }

    #endregion

    #region 修改

    /// <summary>
    /// 改当前地面标记的尺寸（厘米）
    /// </summary>
    public void updateRoomFloorMark(int length, int width, int height)
    {
        if (curfloorMark == null)
        {
            return;
        }
        // The engine's current instance is preferred over the cached selection, which can be stale
        // after the engine rebuilds its data.
        RoomFloorMark mark = drawingEnginee.Result.DataContext.GetRoomFloorMark(curfloorMark.GUID) ?? curfloorMark;
        mark.Specification = new Specification3(length, width, height);
        curfloorMark = mark;
        render2DFloorMark(mark);
        // The 3D object is rebuilt only if it already exists, so a size change in 2D view does not
        // create 3D objects.
        if (GameObject.Find(mark.GUID + "_3DFloorMark") != null)
        {
            create3DFloorMark(mark);
        }
        // The floor-mark path always sends the size to the host, with zero margin and zero edge
        // distance.
        sendMarkSize(GetMarkKindName(mark.GUID), mark.Specification, 0, 0);
    }

    /// <summary>
    /// 改当前墙面标记（或房梁）的尺寸和离地高度；确定（isSure）时写入数据并通知宿主
    /// </summary>
    public IEnumerator updateWallMarkSizeAndMarginFloo(int length, int width, int height, int margin, bool isSure)
    {
        if (curWallMark != null)
        {
            WallMark mark = drawingEnginee.Result.DataContext.GetWallMark(curWallMark.GUID) ?? curWallMark;
            mark.Specification = new Specification3(length, width, height);
            mark.HeightFromGround = margin;
            curWallMark = mark;
            render2DWallMark(mark);
            create3DWallMark(mark);
            // Without isSure only the drawing updates, for live previews. Confirming also saves
            // the engine state and reports size, margin and offset.
            if (isSure)
            {
                ShareMethods.currentProgramData.GaiaHouseSolutionDataString = drawingEnginee.ToString();
                sendMarkSize(GetMarkKindName(mark.GUID), mark.Specification, margin, (int)mark.OffsetOfWallLineStartingPoint);
            }
        }
        else if (curBeam != null)
        {
            Beam beam = drawingEnginee.Result.DataContext.GetBeam(curBeam.GUID) ?? curBeam;
            beam.Specification = new Specification3(length, width, height);
            curBeam = beam;
            render2DBeam(beam);
            create3DBeam(beam);
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Length, width, height and margin are scaled by furnitureScale and truncated to int, while
    /// bianju1 is sent as given.
    /// </summary>
    void sendMarkSize(string name, Specification3 spec, int margin, int bianju1)
    {
        ChangeFloorMarkOrWallMarkData d = new ChangeFloorMarkOrWallMarkData();
        d.name = name;
        d.length = (int)(spec.Length * ShareMethods.furnitureScale);
        d.width = (int)(spec.Width * ShareMethods.furnitureScale);
        d.height = (int)(spec.Height * ShareMethods.furnitureScale);
        d.margin = (int)(margin * ShareMethods.furnitureScale);
        d.bianju1 = bianju1;
        CSencesController.Instance.fnChangeFloorMarkOrWallMarkSize(LitJson.JsonMapper.ToJson(d));
    }

    //地面标记或房梁在平面上移动 delta（厘米）
    void moveFloorMarkOrBeam(string guid, Vector2 delta)
    {
        RoomFloorMark mark = drawingEnginee.Result.DataContext.GetRoomFloorMark(guid);
        Beam beam = drawingEnginee.Result.DataContext.GetBeam(guid);
        Vector3 pos = mark != null ? mark.Position : (beam != null ? beam.Position : Vector3.zero);
        // A GUID that is neither a floor mark nor a beam changes nothing.
        if (mark == null && beam == null)
        {
            return;
        }
        drawingEnginee.MoveMark(guid, new Vector3(pos.x + delta.x, pos.y, pos.z + delta.y));
        RenderAllRoom();
        mark = drawingEnginee.Result.DataContext.GetRoomFloorMark(guid);
        beam = drawingEnginee.Result.DataContext.GetBeam(guid);
        if (mark != null)
        {
            curfloorMark = mark;
            // Floor marks are redrawn in 3D only if already present, but beams are always redrawn,
            // which creates their 3D object if missing.
            if (GameObject.Find(guid + "_3DFloorMark") != null)
            {
                create3DFloorMark(mark);
            }
        }
        if (beam != null)
        {
            curBeam = beam;
            create3DBeam(beam);
        }
    }

    /// <summary>
    /// 边距线的长度改为 changedLength：标记沿该边距线方向移动（边距变大即离开那面墙）
    /// </summary>
    public void modified2DFloorMarkPosition(TapMarkLineData d)
    {
        if (d == null)
        {
            return;
        }
        // A grown margin moves the mark away from the measured wall. For type 1 (up), curLength 30
        // → changedLength 50 gives delta (0, -20).
        moveFloorMarkOrBeam(d.markGUID, -MarginDir(d.type) * (d.changedLength - d.curLength));
        // curLength is updated so the next change is applied relative to the new value and not
        // added twice.
        d.curLength = d.changedLength;
    }

    public void modified3DFloorMarkPosition(TapMarkLineData d)
    {
        if (d == null)
        {
            return;
        }
        // 3D margin data may carry an object name such as GUID_3DFloorMark, so the GUID is the
        // part before the first underscore.
        string guid = (d.markGUID ?? string.Empty).Split('_')[0];
        moveFloorMarkOrBeam(guid, -MarginDir(d.type) * (d.changedLength - d.curLength));
        d.curLength = d.changedLength;
    }

    public void modified3DBeamPosition(TapMarkLineData d)
    {
        modified3DFloorMarkPosition(d);
    }

    /// <summary>
    /// 门窗洞到墙起点（type 1）或终点（type 2）的边距改为 changedLength
    /// </summary>
    public void modified2DDoubleFaceAttachmentPosition(TapMarkLineData d)
    {
        if (d == null)
        {
            return;
        }
        DoubleFaceAttachment a = drawingEnginee.Result.DataContext.GetDoubleFaceAttachment(d.markGUID) ?? curDoubleFaceAttachment;
        if (a == null || a.faceWall == null)
        {
            return;
        }
        GaiaWall wall = a.faceWall;
        // Type 2 measures from the wall end, so growing it moves the opening toward the start. For
        // offset 100 with cur 50 → 80, the new offset is 70.
        double delta = (d.changedLength - d.curLength) * (d.type == 2 ? -1 : 1);
        // The new offset is clamped to 0..wall length before the engine is asked to move the
        // opening.
        double offset = Math.Max(0, Math.Min(wall.GetWallRealDistance(), a.OffsetOfFaceWallLineStartingPoint + delta));
        // Selection, DTOs and drawing are updated only when the engine accepts the move. On
        // refusal curLength keeps its old value.
        if (drawingEnginee.MoveDoubleFaceAttachment(a, wall, offset))
        {
            d.curLength = d.changedLength;
            curDoubleFaceAttachment = drawingEnginee.Result.DataContext.GetDoubleFaceAttachment(a.GUID);
            AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(wall);
            RenderAllRoom();
        }
    }

    /// <summary>
    /// 墙面标记：type 1 到墙起点、2 到墙终点、3 离地、4 到顶的边距改为 changedLength
    /// </summary>
    public void modified3DWallMarkPosition(TapMarkLineData d)
    {
        if (d == null)
        {
            return;
        }
        string guid = (d.markGUID ?? string.Empty).Split('_')[0];
        WallMark mark = drawingEnginee.Result.DataContext.GetWallMark(guid) ?? curWallMark;
        if (mark == null || mark.Wall == null)
        {
            // A GUID that is not a wall mark but is a beam goes through the floor-mark mover
            // instead.
            if (drawingEnginee.Result.DataContext.GetBeam(guid) != null)
            {
                modified3DFloorMarkPosition(d);
            }
            return;
        }
        int delta = d.changedLength - d.curLength;
        double wallLength = mark.Wall.GetWallRealDistance();
        switch (d.type)
        {
            case 1:
                // Offsets are clamped to 0..wall length and heights to at least 0. Types 2 and 4
                // are measured from the far side, so their delta is subtracted.
                mark.OffsetOfWallLineStartingPoint = Math.Min(wallLength, Math.Max(0, mark.OffsetOfWallLineStartingPoint + delta));
                break;
            case 2:
                mark.OffsetOfWallLineStartingPoint = Math.Min(wallLength, Math.Max(0, mark.OffsetOfWallLineStartingPoint - delta));
                break;
            case 3:
                mark.HeightFromGround = Mathf.Max(0, mark.HeightFromGround + delta);
                break;
            default:
                mark.HeightFromGround = Mathf.Max(0, mark.HeightFromGround - delta);
                break;
        }
        d.curLength = d.changedLength;
        curWallMark = mark;
        render2DWallMark(mark);
        create3DWallMark(mark);
        // The margin lines are redrawn for the moved mark before the engine state is saved.
        displayCur3DWallMarkRelatedWall(GameObject.Find(mark.GUID + "_3DWallMark"));
        ShareMethods.currentProgramData.GaiaHouseSolutionDataString = drawingEnginee.ToString();
    }

    /// <summary>
    /// 房间属性（类型、风格、高度、名称），房间为 RoomGUID 或当前选中的房间
    /// </summary>
    public void ModifyRoomProperties(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        ChangeType ct = LitJson.JsonMapper.ToObject<ChangeType>(json);
        // Room choice: RoomGUID from the JSON, then curGaiaRoom, then currentClickRoomGUID.
        string guid = !string.IsNullOrEmpty(ct.paramsAry.RoomGUID) ? ct.paramsAry.RoomGUID : (curGaiaRoom != null ? curGaiaRoom.GUID : ShareMethods.currentClickRoomGUID);
        GaiaRoom room = drawingEnginee.Result.DataContext.GetRoom(guid);
        if (room == null)
        {
            return;
        }
        // Zero or negative values in the JSON keep the room's current height, type and style, so
        // the host can send only the fields it changes.
        int height = ct.paramsAry.RoomHeight > 0 ? (int)ct.paramsAry.RoomHeight : room.RoomHeight;
        int type = ct.paramsAry.romeTypeCode > 0 ? ct.paramsAry.romeTypeCode : room.RoomType;
        int style = ct.paramsAry.roomStyleID > 0 ? ct.paramsAry.roomStyleID : room.RoomStyle;
        if (drawingEnginee.SetRoomProperties(room, type, style, height))
        {
            // The room is fetched again after the change and its DTO rebuilt. The name is then set
            // on the DTO only, not in the engine.
            room = drawingEnginee.Result.DataContext.GetRoom(guid);
            ShareMethods.shareMethods.CreateRoomDtoByGaiaRoom(room);
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(guid);
            if (roomDto != null && !string.IsNullOrEmpty(ct.paramsAry.RoomName))
            {
                roomDto.name = ct.paramsAry.RoomName;
            }
            curGaiaRoom = room;
            ShareMethods.currentProgramData.GaiaHouseSolutionDataString = drawingEnginee.ToString();
        }
    }

    /// <summary>
    /// 宿主弹窗的屏幕区域：把当前选中的墙移到弹窗外空出区域的中间
    /// </summary>
    public void SetWallPosScreencenter(string json)
    {
        if (string.IsNullOrEmpty(json) || GlobalObject.camera2D == null)
        {
            return;
        }
        PopViewRectDto rect = LitJson.JsonMapper.ToObject<PopViewRectDto>(json);
        // The target is the selected wall's 2D object, else curTapObj, else the tapped object in
        // DrawRoomScript.
        GameObject target = curGaiaWall != null ? findIn2D(curGaiaWall.GUID) : (curTapObj ?? DrawRoomScript.drawRoomScript.ontapGObj);
        if (target == null)
        {
            return;
        }
        float w = Screen.width, h = Screen.height;
        //弹窗外最大的一块（左、右、上、下），宿主的 Y 自上而下
        float left = rect.X, right = w - rect.X - rect.Width, top = rect.Y, bottom = h - rect.Y - rect.Height;
        Vector2 free;
        // Compares free areas beside the popup, with side strips spanning full height and top or
        // bottom strips full width. Ties go to left, then right, then top. For a 1920×1080 screen
        // and a popup at X=1200 width 720 over the full height, left wins and the free centre is
        // (600,540).
        float best = Mathf.Max(Mathf.Max(left * h, right * h), Mathf.Max(top * w, bottom * w));
        if (best == left * h)
        {
            free = new Vector2(left / 2, h / 2);
        }
        else if (best == right * h)
        {
            free = new Vector2(w - right / 2, h / 2);
        }
        else if (best == top * w)
        {
            // Host Y grows downward while Unity screen Y grows upward, so a free top strip of the
            // host is centred at h − top/2.
            free = new Vector2(w / 2, h - top / 2);
        }
        else
        {
            free = new Vector2(w / 2, bottom / 2);
        }
        Vector3 targetScreen = GlobalObject.camera2D.WorldToScreenPoint(target.transform.position);
        Vector3 fromWorld = GlobalObject.camera2D.ScreenToWorldPoint(targetScreen);
        Vector3 toWorld = GlobalObject.camera2D.ScreenToWorldPoint(new Vector3(free.x, free.y, targetScreen.z));
        Transform anchor = GlobalObject.houseAnchor.transform;
        // The world offset from the target to the free centre is converted into the anchor
        // parent's space. The z part is dropped so only the plan moves, and Update animates to the
        // target.
        Vector3 deltaLocal = anchor.parent != null ? anchor.parent.InverseTransformVector(toWorld - fromWorld) : toWorld - fromWorld;
        SetWallPosV3 = anchor.localPosition + new Vector3(deltaLocal.x, deltaLocal.y, 0);
        isSetWallPos = true;
    }

    #endregion

    #region 删除

    public void deleteDoubleFaceAttachment()
    {
        if (curDoubleFaceAttachment == null)
        {
            return;
        }
        // GUID and face wall are captured before removal, since the engine object may no longer be
        // usable afterwards.
        string guid = curDoubleFaceAttachment.GUID;
        GaiaWall wall = curDoubleFaceAttachment.faceWall;
        if (drawingEnginee.RemoveAttachment(guid))
        {
            removeWallDoorWinHoleDto(guid);
            deleteGobj(guid);
            deleteGobj(guid + "_3D");
            // The 3D wall is rebuilt only if it was drawn, so its opening closes once the
            // attachment is gone.
            if (wall != null && GetHasRender3D(wall.GUID))
            {
                Create3DWall(drawingEnginee.Result.DataContext.GetWall(wall.GUID));
            }
            afterDelete();
        }
    }

    //门窗洞的墙数据一并删除
    void removeWallDoorWinHoleDto(string guid)
    {
        // The GUID is removed from door, window and hole lists on every wall, since the DTO type
        // is not known here.
        foreach (RoomWallDto w in ShareMethods.currentProgramData.WallList)
        {
            if (w == null)
            {
                continue;
            }
            if (w.WallDoorList != null) w.WallDoorList.RemoveAll(x => x != null && x.gUID == guid);
            if (w.WallWindowList != null) w.WallWindowList.RemoveAll(x => x != null && x.gUID == guid);
            if (w.WallHoleList != null) w.WallHoleList.RemoveAll(x => x != null && x.gUID == guid);
        }
    }

    public void deleteRoomFloorMark()
    {
        // Objects, name and drawing are removed only if the engine removed the mark.
        if (curfloorMark != null && drawingEnginee.RemoveAttachment(curfloorMark.GUID))
        {
            markKindNames.Remove(curfloorMark.GUID);
            deleteGobj(curfloorMark.GUID);
            deleteGobj(curfloorMark.GUID + "_3DFloorMark");
            afterDelete();
        }
    }

    public void deleteRoomWallMark3D()
    {
        if (curWallMark != null && drawingEnginee.RemoveAttachment(curWallMark.GUID))
        {
            markKindNames.Remove(curWallMark.GUID);
            deleteGobj(curWallMark.GUID);
            deleteGobj(curWallMark.GUID + "_3DWallMark");
            afterDelete();
        }
    }

    public void deleteBeam3D()
    {
        if (curBeam != null && drawingEnginee.RemoveAttachment(curBeam.GUID))
        {
            deleteGobj(curBeam.GUID);
            deleteGobj(curBeam.GUID + "_3DBeam");
            afterDelete();
        }
    }

    /// <summary>
    /// Shared cleanup after any successful delete: selection cleared, margin lines and edit panels
    /// hidden, state saved.
    /// </summary>
    void afterDelete()
    {
        clearCurMarkData();
        my3DfloorMarkWallDisplay();
        my2DfloorMarkWallDisplay();
        SetDoorMarkingLineDisplay();
        AccurateDrawShareMathods.current.showEditWallMark3D = false;
        AccurateDrawShareMathods.current.showEditDoorWinHole3D = false;
        ShareMethods.currentProgramData.GaiaHouseSolutionDataString = drawingEnginee.ToString();
    }

    /// <summary>
    /// 删除当前房间（curGaiaRoom，否则当前点中的房间）：引擎、二维、三维与房间数据
    /// </summary>
    public void deleteGaiaRoom()
    {
        // Room choice: curGaiaRoom, then the clicked room, then the room currently being drawn.
        GaiaRoom room = curGaiaRoom ?? drawingEnginee.Result.DataContext.GetRoom(ShareMethods.currentClickRoomGUID) ?? getCurRoom();
        if (room == null)
        {
            return;
        }
        // Names are collected before DeleteRoom because the engine no longer lists this room's
        // walls and marks afterwards.
        List<string> names = new List<string>();
        foreach (GaiaWall w in room.GetWalls())
        {
            names.Add(w.GUID);
            foreach (DoubleFaceAttachment a in w.GetDoubleFaceAttachments())
            {
                names.Add(a.GUID + "_3D");
            }
            foreach (WallMark m in w.GetRoomWallMarks())
            {
                names.Add(m.GUID + "_3DWallMark");
            }
        }
        foreach (RoomFloorMark m in drawingEnginee.Result.DataContext.GetRoomFloorMarks())
        {
            if (m.RoomGUID == room.GUID)
            {
                names.Add(m.GUID + "_3DFloorMark");
            }
        }
        // If the engine refuses the delete, no object or record is touched.
        if (!drawingEnginee.DeleteRoom(room))
        {
            return;
        }
        foreach (string n in names)
        {
            GameObject go = GameObject.Find(n);
            if (go != null)
            {
                my3DAccurateGObjs.Remove(go);
                DestroyImmediate(go);
            }
            // The part before the underscore is the GUID, so the 3D record of each destroyed item
            // is cleared.
            RemoveHasRender3D(n.Split('_')[0]);
        }
        destroyNow(ShareMethods.GetFloorGObj(room.GUID));
        ShareMethods.shareMethods.deleteRoomDtoByGaiaRoom(room);
        if (ShareMethods.currentClickRoomGUID == room.GUID)
        {
            ShareMethods.currentClickRoomGUID = string.Empty;
        }
        clearCurMarkData();
        // The final full render removes the room's 2D children through the live-GUID sweep and
        // refreshes the closing hints.
        RenderAllRoom();
    }

    #endregion
}
