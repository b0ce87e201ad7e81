/*
 * Handles touch and host input for accurate drawing and turns it into drawing-engine edits:
 * tapping points to draw and close rooms, setting wall lengths one wall at a time after closing,
 * selecting and double-tapping items in 2D and 3D, dragging marks, arc walls, CAD export and
 * entering decoration. Taps are resolved by the hit object's name, which holds an engine GUID that
 * may be followed by '_' and a suffix, so most lookups split on '_' first. Selection state lives
 * on AccurateDrawCreateGObj.current (curGaiaWall, curfloorMark and the rest), and most edits end
 * with RenderAllRoom plus 3D rebuilds. While isForceSetwalllength is set, wall selection by tap
 * and 2D dragging are blocked until CheckNextSettingObject finds no unset wall.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using LitJson;

/// <summary>
/// 精准绘制的操作：二维点击画点、闭合、设墙长、选中与双击编辑，三维中标记的点击与拖动，
/// 宿主发来的标记、门窗洞、弧墙修改，以及由引擎数据生成墙上的门窗洞数据
/// </summary>
public class AccurateDrawShareMathods : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake; AccurateDrawRoom calls back into this class through it.
    /// </summary>
    public static AccurateDrawShareMathods current;

    /// <summary>房间闭合后须逐面墙设长度（测量模式）</summary>
    [HideInInspector] public bool isForceSetwalllength;
    /// <summary>
    /// Set by OnDoubleTap3D when a wall mark or attachment editor opens; cleared together by
    /// closeEditDoorWinHole3DView.
    /// </summary>
    [HideInInspector] public bool showEditWallMark3D;
    [HideInInspector] public bool showEditDoorWinHole3D;
    /// <summary>
    /// Counts successful addMarkByData calls; it is never decremented here.
    /// </summary>
    [HideInInspector] public int addMarkByDataNum;
    /// <summary>设墙长过程中已设过（显示为已设）的墙</summary>
    [HideInInspector] public List<string> SetWallDisplay = new List<string>();

    /// <summary>吸附到上一点水平、竖直方向的距离（厘米）</summary>
    public float adsorbDistance = 10f;

    /// <summary>
    /// 2D drag state (object and last local point) lives only between accurateDrawOnDragBegin and
    /// accurateDrawOnDragEnd. dragMarkData holds the host's dragged mark from MarkDragBegin to
    /// MarkDragEnd. isDrag3DMark gates the 3D drag handlers.
    /// </summary>
    AddMarkData dragMarkData;
    GameObject drag2DObj;
    Vector2 drag2DLast;
    bool isDrag3DMark;

    AccurateDrawCreateGObj gobj
    {
        get { return AccurateDrawCreateGObj.current; }
    }

    /// <summary>
    /// Re-read from the engine result on each access, so it follows the engine after edits.
    /// </summary>
    GaiaDataContext data
    {
        get { return gobj.drawingEnginee.Result.DataContext; }
    }

    void Awake()
    {
        current = this;
    }

    #region 查询

    public GaiaWall GetGaiaWallByWallGUID(string guid)
    {
        if (string.IsNullOrEmpty(guid) || gobj == null || gobj.drawingEnginee == null)
        {
            return null;
        }
        // Tries the full name first, then the part before the first '_', so both bare GUIDs and
        // suffixed object names resolve. Unlike the other lookups, it also returns null when there
        // is no engine.
        return data.GetWall(guid) ?? data.GetWall(guid.Split('_')[0]);
    }

    public GaiaRoom GetGaiaRoomByRoomGUID(string guid)
    {
        // Uses only the part before the first '_'; a name without '_' is used whole.
        return string.IsNullOrEmpty(guid) ? null : data.GetRoom(guid.Split('_')[0]);
    }

    public RoomFloorMark GetRoomFloorMarkByGUID(string guid)
    {
        return string.IsNullOrEmpty(guid) ? null : data.GetRoomFloorMark(guid.Split('_')[0]);
    }

    public DoubleFaceAttachment GetDoubleFaceAttachmentByGUID(string guid)
    {
        return string.IsNullOrEmpty(guid) ? null : data.GetDoubleFaceAttachment(guid.Split('_')[0]);
    }

    public Beam GetBeamDataByGUID(string guid)
    {
        return string.IsNullOrEmpty(guid) ? null : data.GetBeam(guid.Split('_')[0]);
    }

    public GameObject get2DWallGObjByName(string wallGUID)
    {
        return ShareMethods.GetSubGameObjectBySubName(gobj.accurateDraw2DParent, wallGUID);
    }

    public GameObject get2DWallPoint(string pointGUID)
    {
        return ShareMethods.GetSubGameObjectBySubName(gobj.accurateDraw2DParent, pointGUID);
    }

    //有房间且全部闭合
    public bool AllRoomIsClosed()
    {
        List<GaiaRoom> rooms = data.GetRooms();
        // An empty plan counts as not closed, so CanEnterDeco and EnterDecoration refuse a house
        // with no rooms.
        if (rooms.Count == 0)
        {
            return false;
        }
        foreach (GaiaRoom r in rooms)
        {
            if (!r.IsClosed)
            {
                return false;
            }
        }
        return true;
    }

    Vector2 screenTo2DLocal(Vector2 screen)
    {
        // Screen point to world through the 2D camera, then into the 2D parent's local space.
        // Engine plan points (X, Z) are passed to and read from that same space by the drawing
        // code below.
        Vector3 world = GlobalObject.camera2D.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
        return gobj.accurateDraw2DParent.transform.InverseTransformPoint(world);
    }

    static GameObject lastHit2D()
    {
        // The object NGUI's UICamera last hit, or null when no collider was hit.
        return UICamera.lastHit.collider != null ? UICamera.lastHit.collider.gameObject : null;
    }

    #endregion

    #region 二维画房间

    /// <summary>
    /// 画房间时点击：点闭合按钮沿建议路径闭合，否则在点击处加点（靠近上一点的水平、竖直方向时吸附）
    /// </summary>
    public void OnTapDrawRoomPoint(TapGesture gesture)
    {
        GameObject hit = lastHit2D();
        DrawingEnginee engine = gobj.drawingEnginee;
        GaiaRoom cur = engine.Result.CurrentRoom;
        // Close buttons: biHeBtn3 uses the first suggested path with a single point, biHeBtn the
        // first path with more than one point, and biHeBtn1 the second such path. Each point of
        // the chosen path is added in order. If that path does not exist, the tap falls through
        // and adds a point at the tap position instead.
        if (hit != null && cur != null && (hit == gobj.biHeBtn || hit == gobj.biHeBtn1 || hit == gobj.biHeBtn3))
        {
            List<List<GaiaPoint>> paths = engine.GetSuggestionClosingPoints(cur).SuggestionClosingPoints;
            List<List<GaiaPoint>> corners = paths.FindAll(x => x.Count > 1);
            List<GaiaPoint> path = hit == gobj.biHeBtn3 ? paths.Find(x => x.Count == 1) : (hit == gobj.biHeBtn ? (corners.Count > 0 ? corners[0] : null) : (corners.Count > 1 ? corners[1] : null));
            if (path != null)
            {
                foreach (GaiaPoint p in path)
                {
                    addRoomPoint(new Vector2(p.X, p.Z));
                }
                return;
            }
        }
        Vector2 local = screenTo2DLocal(gesture.Position);
        // Snapping: a coordinate within adsorbDistance of the previous point's coordinate is set
        // equal to it, which yields horizontal or vertical walls. Example: last point (100, 200)
        // and a tap at (105, 320) with distance 10 give (100, 320).
        if (cur != null && cur.Points.Count > 0)
        {
            GaiaPoint last = cur.Points[cur.Points.Count - 1];
            if (Mathf.Abs(local.x - last.X) < adsorbDistance)
            {
                local.x = last.X;
            }
            if (Mathf.Abs(local.y - last.Z) < adsorbDistance)
            {
                local.y = last.Z;
            }
        }
        addRoomPoint(local);
    }

    /// <summary>
    /// 在正在画的房间加一点，记撤销，闭合后进入逐面设墙长（测量模式）
    /// </summary>
    public bool addRoomPoint(Vector2 local)
    {
        DrawingEnginee engine = gobj.drawingEnginee;
        GaiaRoom cur = engine.Result.CurrentRoom;
        //撤销了第一点后引擎中留下的单点房间
        if (cur != null && cur.Points.Count == 1 && FreeDrawRoom.current != null && !FreeDrawRoom.current.haveFirstPoint)
        {
            // Deletes the one-point room the engine keeps after the first point was undone in
            // FreeDrawRoom, so the new point starts a fresh room.
            engine.DeleteRoom(cur);
            cur = null;
        }
        // The room's first point, or the new point itself when a room is just starting; it is
        // stored in the undo records below.
        Vector3 firstPoint = cur != null && cur.Points.Count > 0 ? new Vector3(cur.Points[0].X, cur.Points[0].Z, 0) : new Vector3(local.x, local.y, 0);
        GaiaDrawingEnginee.ActionResults.AddPointToLineActionResult result = engine.AddPointToLine(local.x, local.y);
        // The engine refusing the point is reported as crossing walls, and this is the only case
        // where false is returned.
        if (!result.IsSuccess)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("墙体不能交叉");
            return false;
        }
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        // A null CurrentRoom after a successful add means the point closed the room, and the
        // closed room is taken as the last entry in Rooms.
        GaiaRoom room = engine.Result.CurrentRoom;
        if (room == null)
        {
            //闭合了
            List<GaiaRoom> rooms = engine.Result.Rooms;
            room = rooms[rooms.Count - 1];
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertFreeDrawUndoAndRedo(UndoOrRedoType.FreeDrawBiHe, firstPoint, new Vector3(local.x, local.y, 0), null);
            if (FreeDrawRoom.current != null)
            {
                FreeDrawRoom.current.clearFreeDrawPoints();
            }
            // After closing, the pending entrance door moves to the nearest wall and the plan is
            // redrawn. In accurate-drawing programs the forced one-wall-at-a-time length pass then
            // starts from the first wall of the closed room, with SetWallDisplay emptied.
            AccurateDrawRoom.current.attachEntranceDoor(room);
            gobj.RenderAllRoom();
            if (ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.AccurateDrawing)
            {
                isForceSetwalllength = true;
                SetWallDisplay.Clear();
                StartCoroutine(CheckNextSettingObject(null));
            }
            return true;
        }
        // The first two points go to FreeDrawRoom's first- and second-point helpers instead of the
        // undo stack; from the third point on, each point becomes an undo record.
        if (room.Points.Count == 1)
        {
            FreeDrawRoom.current.createFiretOrSecondPoint(new Vector3(local.x, local.y, 0), true, true);
        }
        else if (room.Points.Count == 2)
        {
            FreeDrawRoom.current.createFiretOrSecondPoint(new Vector3(local.x, local.y, 0), false, true);
        }
        else
        {
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertFreeDrawUndoAndRedo(UndoOrRedoType.FreeDrawAddPoint, firstPoint, new Vector3(local.x, local.y, 0), null);
        }
        gobj.RenderAllRoom();
        return true;
    }

    /// <summary>
    /// 设墙长：墙终点沿墙方向移动到 length（毫米），墙标为已设；isSure 且在逐面设墙长时转到下一面墙
    /// </summary>
    public IEnumerator setTheLengthOfTheWall(int length, GameObject wallObj, bool isSure)
    {
        // The wall is found from the 2D object's name. The length is in millimetres and must be
        // positive.
        GaiaWall wall = wallObj == null ? null : GetGaiaWallByWallGUID(wallObj.name);
        if (wall == null)
        {
            yield break;
        }
        if (length <= 0)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("墙壁长度不能为0");
            yield break;
        }
        string guid = wall.GUID;
        //宿主与标签的墙长为毫米，引擎为厘米
        if (!gobj.drawingEnginee.SetWallLength(wall, length / ShareMethods.furnitureScale))
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("墙体不能交叉");
            yield break;
        }
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        // On success the display length is stored both in the shared display table and on the
        // wall, and the GUID is added once to SetWallDisplay so the forced pass treats the wall as
        // done.
        ShareMethods.setWallDisplayLength(guid, length);
        GetGaiaWallByWallGUID(guid).displayDistance = length;
        if (!SetWallDisplay.Contains(guid))
        {
            SetWallDisplay.Add(guid);
        }
        // Fetched again by GUID after the engine edit instead of reusing the earlier reference.
        wall = GetGaiaWallByWallGUID(guid);
        gobj.curGaiaWall = wall;
        gobj.RenderAllRoom();
        refresh3DRoom(wall.Room);
        DrawLineTo2D.current.refreshWallSize(Vector2.zero);
        yield return new WaitForEndOfFrame();
        // Only a confirmed edit during the forced pass moves on to the next wall; a preview with
        // isSure false stays on this wall.
        if (isSure && isForceSetwalllength)
        {
            yield return CheckNextSettingObject(wall);
        }
    }

    //房间已在三维中画过时刷新它的三维墙与地面
    void refresh3DRoom(GaiaRoom room)
    {
        // Does nothing in 2D mode; in 3D only walls and the floor/ceiling already rendered are
        // rebuilt.
        if (room == null || !ShareMethods.is3D)
        {
            return;
        }
        foreach (GaiaWall w in room.GetWalls())
        {
            if (gobj.GetHasRender3D(w.GUID))
            {
                gobj.Create3DWall(w);
            }
        }
        if (gobj.GetHasRender3D(room.GUID))
        {
            gobj.Create3DCeilAndFloor(room);
        }
    }

    /// <summary>
    /// 逐面设墙长：选中房间中 wall 之后第一面没设过长度的墙（白色显示）并告知宿主；都设过时结束
    /// </summary>
    public IEnumerator CheckNextSettingObject(GaiaWall wall)
    {
        yield return null;
        // With no wall (right after closing), the last room is used and the search starts at index
        // 0. Otherwise it starts just after the given wall and wraps around; an unknown wall gives
        // FindIndex -1 and so also starts at 0. Example: 4 walls with the current one at index 2
        // checks 3, 0, 1, 2. A wall is done if the engine marks it isSetted or it is in
        // SetWallDisplay.
        GaiaRoom room = wall != null ? wall.Room : null;
        if (room == null)
        {
            List<GaiaRoom> rooms = gobj.drawingEnginee.Result.Rooms;
            room = rooms.Count > 0 ? rooms[rooms.Count - 1] : null;
        }
        GaiaWall next = null;
        if (room != null)
        {
            List<GaiaWall> walls = room.GetWalls();
            int start = wall == null ? 0 : walls.FindIndex(w => w.GUID == wall.GUID) + 1;
            for (int i = 0; i < walls.Count && next == null; i++)
            {
                GaiaWall w = walls[(start + i) % walls.Count];
                if (!w.isSetted && !SetWallDisplay.Contains(w.GUID))
                {
                    next = w;
                }
            }
        }
        // When no wall is left the pass ends: the flag clears, the wall selection is dropped and
        // the host gets "0". Otherwise the host gets "1" and the next wall is selected.
        if (next == null)
        {
            isForceSetwalllength = false;
            gobj.curGaiaWall = null;
            CSencesController.Instance.curIsSettingRoomAllWalls("0");
            gobj.RenderAllRoom();
            yield break;
        }
        CSencesController.Instance.curIsSettingRoomAllWalls("1");
        selectWall(next);
    }

    //选中墙：白色显示，当前墙，告知宿主墙长和方向
    void selectWall(GaiaWall wall)
    {
        GameObject wallGObj = get2DWallGObjByName(wall.GUID);
        // Clears other selections, then makes this wall and its room current and highlights the 2D
        // wall white when it has a UITexture.
        gobj.clearCurMarkData();
        gobj.curGaiaWall = wall;
        gobj.curGaiaRoom = wall.Room;
        gobj.curTapObj = wallGObj;
        DrawRoomScript.drawRoomScript.ontapGObj = wallGObj;
        if (wallGObj != null && wallGObj.GetComponent<UITexture>() != null)
        {
            wallGObj.GetComponent<UITexture>().color = Color.white;
        }
        ChangeType ct = new ChangeType();
        ct.methodType = "ClickWall";
        ct.paramsAry.length = AccurateDrawCreateGObj.WallDisplayLength(wall);
        ct.paramsAry.Thickness = ShareMethods.lineWidth * 10;
        float angle = AccurateDrawCreateGObj.WallAngle(wall);
        // Orientation sent to the host is "0" when the wall angle is within 45 degrees of 0 or 180
        // (exclusive) and "1" otherwise. Example: 200 gives "0"; 90 and exactly 45 give "1".
        ct.paramsAry.changeType = angle < 45 || (angle > 135 && angle < 225) || angle > 315 ? "0" : "1";
        ct.paramsAry.RoomGUID = wall.Room == null ? null : wall.Room.GUID;
        DrawRoomScript.drawRoomScript._SendJsonToIOS(ct);
    }

    #endregion

    #region 二维选中与编辑

    /// <summary>
    /// 不在画房间时点击：墙、门窗洞、地面与墙面标记、房梁、边距线；点空处清除选中
    /// </summary>
    public void accurateDrawOnTapAction()
    {
        GameObject hit = lastHit2D();
        // Both display resets run before the tap is resolved; the show* methods below then turn on
        // lines for the new selection again.
        gobj.my2DfloorMarkWallDisplay();
        gobj.SetDoorMarkingLineDisplay();
        if (hit == null)
        {
            clearSelection();
            return;
        }
        // Margin lines are matched by object before any engine lookup and open the margin editor
        // instead of changing the selection.
        if (hit == gobj.MarkingLine1 || hit == gobj.MarkingLine2 || hit == gobj.MarkingLine3 || hit == gobj.MarkingLine4 || hit == gobj.DoorMarkingLine1 || hit == gobj.DoorMarkingLine2)
        {
            tapMarginLine(hit);
            return;
        }
        // The hit name is tried against every engine collection. The first match wins in this
        // order: wall (only if tagged Wall), attachment, floor mark or beam, wall mark. During the
        // forced length pass a tapped wall is ignored, so the pass keeps its current wall.
        GaiaWall wall = GetGaiaWallByWallGUID(hit.name);
        DoubleFaceAttachment attachment = GetDoubleFaceAttachmentByGUID(hit.name);
        RoomFloorMark floorMark = GetRoomFloorMarkByGUID(hit.name);
        WallMark wallMark = data.GetWallMark(hit.name);
        Beam beam = GetBeamDataByGUID(hit.name);
        if (wall != null && hit.CompareTag("Wall"))
        {
            if (!isForceSetwalllength)
            {
                selectWall(wall);
            }
        }
        else if (attachment != null)
        {
            gobj.clearCurMarkData();
            gobj.curDoubleFaceAttachment = attachment;
            gobj.curTapObj = hit;
            showDoorMarkingLines(attachment);
        }
        else if (floorMark != null || beam != null)
        {
            gobj.clearCurMarkData();
            gobj.curfloorMark = floorMark;
            gobj.curBeam = beam;
            gobj.curTapObj = hit;
            // Beams are selected without margin lines; only floor marks get them.
            if (floorMark != null)
            {
                showFloorMarkingLines(floorMark);
            }
        }
        else if (wallMark != null)
        {
            gobj.clearCurMarkData();
            gobj.curWallMark = wallMark;
            gobj.curTapObj = hit;
        }
        else
        {
            clearSelection();
        }
    }

    void clearSelection()
    {
        // During the forced pass neither the wall colour nor the selection is reset, so the wall
        // being set stays highlighted.
        if (gobj.curGaiaWall != null && !isForceSetwalllength)
        {
            GameObject w = get2DWallGObjByName(gobj.curGaiaWall.GUID);
            ShareMethods.Change2DWallGObjColor(w, DrawRoomScript.drawRoomScript.defaultWallColor);
        }
        if (!isForceSetwalllength)
        {
            gobj.clearCurMarkData();
        }
    }

    /// <summary>
    /// 地面标记四个方向到墙的边距线 MarkingLine1-4（上、下、左、右）
    /// </summary>
    void showFloorMarkingLines(RoomFloorMark mark)
    {
        // For direction i+1 from MarginDir, the ray starts at the mark's edge midpoint (half
        // length along x, half width along y) and runs to the room wall. Example: centre (0, 0),
        // size 60x40 and direction (1, 0) give edge (30, 0).
        GameObject[] lines = { gobj.MarkingLine1, gobj.MarkingLine2, gobj.MarkingLine3, gobj.MarkingLine4 };
        Vector2 c = new Vector2(mark.Position.x, mark.Position.z);
        Vector2 half = new Vector2(mark.Specification.Length / 2, mark.Specification.Width / 2);
        for (int i = 0; i < 4; i++)
        {
            Vector2 dir = AccurateDrawCreateGObj.MarginDir(i + 1);
            Vector2 edge = c + Vector2.Scale(dir, half);
            float d = AccurateDrawCreateGObj.DistanceToRoomWall(mark.Room, edge, dir);
            place2DLine(lines[i], edge, dir, d, mark.GUID, i + 1);
        }
    }

    //门窗洞到墙起点、终点的边距线 DoorMarkingLine1、2
    void showDoorMarkingLines(DoubleFaceAttachment a)
    {
        GaiaWall wall = a.faceWall;
        if (wall == null)
        {
            return;
        }
        Vector2 s = AccurateDrawCreateGObj.WallStart(wall);
        Vector2 dir = (AccurateDrawCreateGObj.WallEnd(wall) - s).normalized;
        float half = a.Specification.Length / 2;
        float left = (float)a.OffsetOfFaceWallLineStartingPoint - half;
        float right = (float)(wall.GetWallRealDistance() - a.OffsetOfFaceWallLineStartingPoint) - half;
        place2DLine(gobj.DoorMarkingLine1, s + dir * left, -dir, left, a.GUID, 1);
        place2DLine(gobj.DoorMarkingLine2, s + dir * (left + 2 * half), dir, right, a.GUID, 2);
    }

    //边距线：从 from 沿 dir 长 length，标签为长度
    void place2DLine(GameObject line, Vector2 from, Vector2 dir, float length, string markGUID, int type)
    {
        if (line == null)
        {
            return;
        }
        // A length of zero or less hides the line and leaves its stored info unchanged.
        line.SetActive(length > 0);
        if (length <= 0)
        {
            return;
        }
        if (line.transform.parent != gobj.accurateDraw2DParent.transform)
        {
            line.transform.parent = gobj.accurateDraw2DParent.transform;
        }
        // Centred at the span's midpoint and rotated to dir. Widget width, label and collider size
        // all follow the length, so the whole span can be tapped.
        Vector2 c = from + dir * (length / 2);
        line.transform.localPosition = new Vector3(c.x, c.y, -18);
        line.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        UIWidget w = line.GetComponent<UIWidget>() ?? line.AddComponent<UITexture>();
        w.width = Mathf.Max(1, Mathf.RoundToInt(length));
        UILabel label = line.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = Mathf.RoundToInt(length).ToString();
        }
        if (line.GetComponent<BoxCollider>() == null)
        {
            line.AddComponent<BoxCollider>();
        }
        line.GetComponent<BoxCollider>().size = new Vector3(length, 10, 1);
        // Records the owner GUID, side and rounded length on each line object; tapMarginLine and
        // marginRoom read these instead of recomputing distances.
        MarginLineInfo info = lineInfo(line);
        info.markGUID = markGUID;
        info.type = type;
        info.length = Mathf.RoundToInt(length);
    }

    class MarginLineInfo
    {
        public string markGUID;
        public int type;
        public int length;
    }

    /// <summary>
    /// Keyed by the shared line objects, so each line remembers only the last item it was placed
    /// for.
    /// </summary>
    Dictionary<GameObject, MarginLineInfo> lineInfos = new Dictionary<GameObject, MarginLineInfo>();

    MarginLineInfo lineInfo(GameObject line)
    {
        MarginLineInfo info;
        if (!lineInfos.TryGetValue(line, out info))
        {
            info = new MarginLineInfo();
            lineInfos[line] = info;
        }
        return info;
    }

    /// <summary>
    /// 点边距线：记下要改的边距（curTapMarkingLineData），把当前长度与可改范围发给宿主
    /// </summary>
    void tapMarginLine(GameObject line)
    {
        MarginLineInfo info = lineInfo(line);
        TapMarkLineData d = new TapMarkLineData();
        d.markGUID = info.markGUID;
        d.type = info.type;
        d.curLength = info.length;
        d.changedLength = info.length;
        // curTapType 2 marks door lines and 1 floor-mark lines; it also chooses the line set
        // marginRoom searches.
        d.curTapType = line == gobj.DoorMarkingLine1 || line == gobj.DoorMarkingLine2 ? 2 : 1;
        gobj.curTapMarkingLineData = d;
        gobj.curTapObj = findMarkObj(info.markGUID);
        TapMarkLineToiOSData toIOS = new TapMarkLineToiOSData();
        toIOS.MarginNum = info.length;
        toIOS.MinNum = 0;
        // The host gets the range 0 to the current margin plus the opposite margin, so the item
        // can slide until the far gap is used up. Example: margins 60 and 160 give a maximum of
        // 220.
        toIOS.MaxNum = info.length + marginRoom(info.markGUID, info.type, d.curTapType);
        CSencesController.Instance.fnTapMarginLine(JsonMapper.ToJson(toIOS));
    }

    GameObject findMarkObj(string guid)
    {
        // If the GUID is not found under the 2D parent, the search is repeated under the face
        // wall's 2D object for attachments.
        GameObject go = ShareMethods.GetSubGameObjectBySubName(gobj.accurateDraw2DParent, guid);
        if (go == null)
        {
            DoubleFaceAttachment a = GetDoubleFaceAttachmentByGUID(guid);
            if (a != null && a.faceWall != null)
            {
                go = ShareMethods.GetSubGameObjectBySubName(get2DWallGObjByName(a.faceWall.GUID), guid);
            }
        }
        return go;
    }

    //边距最多还能加多少：对面那条边距的长度
    int marginRoom(string guid, int type, int tapType)
    {
        GameObject[] lines = tapType == 2 ? new GameObject[] { gobj.DoorMarkingLine1, gobj.DoorMarkingLine2 } : new GameObject[] { gobj.MarkingLine1, gobj.MarkingLine2, gobj.MarkingLine3, gobj.MarkingLine4 };
        // Opposite side: door lines pair 1 with 2; floor-mark lines pair 1 with 2 and 3 with 4
        // (odd goes up by one, even goes down). Returns 0 when no line holds that side for this
        // GUID.
        int opposite = tapType == 2 ? (type == 1 ? 2 : 1) : (type % 2 == 1 ? type + 1 : type - 1);
        foreach (GameObject l in lines)
        {
            if (l != null)
            {
                MarginLineInfo info = lineInfo(l);
                if (info.markGUID == guid && info.type == opposite)
                {
                    return info.length;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 点房间地面：选中房间，把房间属性发给宿主
    /// </summary>
    public void setRoomSelectedStatus(string floorName)
    {
        GaiaRoom room = GetGaiaRoomByRoomGUID(floorName);
        if (room == null)
        {
            return;
        }
        gobj.clearCurMarkData();
        gobj.curGaiaRoom = room;
        // Also stores the clicked room GUID globally before sending the room's type, style, height
        // and DTO name to the host.
        ShareMethods.currentClickRoomGUID = room.GUID;
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(room.GUID);
        ChangeType ct = new ChangeType();
        ct.methodType = "ClickRoom";
        ct.paramsAry.RoomGUID = room.GUID;
        ct.paramsAry.romeTypeCode = room.RoomType;
        ct.paramsAry.roomStyleID = room.RoomStyle;
        ct.paramsAry.RoomHeight = room.RoomHeight;
        ct.paramsAry.RoomName = roomDto != null ? roomDto.name : null;
        CSencesController.Instance.fnreturnJingZhunClickRoomByValueto(JsonMapper.ToJson(ct));
    }

    /// <summary>
    /// 二维双击：地面标记、房梁、墙面标记、门窗洞、墙、地面（房间）打开各自的编辑
    /// </summary>
    public void OnDoubleTap2D()
    {
        GameObject hit = lastHit2D();
        if (hit == null)
        {
            return;
        }
        // Double-tap precedence is floor mark, beam, wall mark, attachment, wall, then a
        // floor-tagged object. Unlike a single tap, a wall hit need not be tagged Wall and is not
        // blocked by the forced pass.
        RoomFloorMark floorMark = GetRoomFloorMarkByGUID(hit.name);
        Beam beam = GetBeamDataByGUID(hit.name);
        WallMark wallMark = data.GetWallMark(hit.name);
        DoubleFaceAttachment attachment = GetDoubleFaceAttachmentByGUID(hit.name);
        GaiaWall wall = GetGaiaWallByWallGUID(hit.name);
        gobj.curTapObj = hit;
        if (floorMark != null)
        {
            AccurateDrawRoom.current.doubleTapFloorMark(floorMark);
        }
        else if (beam != null)
        {
            AccurateDrawRoom.current.doubleTapBeam(beam);
        }
        else if (wallMark != null)
        {
            gobj.clearCurMarkData();
            gobj.curWallMark = wallMark;
            gobj.curTapObj = hit;
            sendWallMark(wallMark);
        }
        else if (attachment != null)
        {
            gobj.clearCurMarkData();
            gobj.curDoubleFaceAttachment = attachment;
            gobj.curTapObj = hit;
            sendAttachment(attachment);
        }
        else if (wall != null)
        {
            gobj.clearCurMarkData();
            gobj.curGaiaWall = wall;
            gobj.curTapObj = hit;
            ChangeFloorMarkOrWallMarkData d = new ChangeFloorMarkOrWallMarkData();
            d.name = "huxingqiang";
            d.length = AccurateDrawCreateGObj.WallDisplayLength(wall);
            // shendu is the arc height in millimetres, and quxiang is 1 for a non-negative
            // ArcHeight and 0 otherwise, the same encoding UpdateArcWall takes back.
            d.shendu = (int)Math.Round(Math.Abs(wall.ArcHeight) * ShareMethods.furnitureScale);
            d.quxiang = wall.ArcHeight >= 0 ? 1 : 0;
            d.WallLength = d.length;
            CSencesController.Instance.fnChangeFloorMarkOrWallMarkSize(JsonMapper.ToJson(d));
        }
        else if (hit.CompareTag("Floor"))
        {
            //双击地面：如自由绘制，打开房间弹窗
            DrawRoomScript.drawRoomScript.currentChooseRoom = hit;
            DrawRoomScript.drawRoomScript.TwoClickRoom();
        }
    }

    public void sendWallMark(WallMark mark)
    {
        ChangeFloorMarkOrWallMarkData d = new ChangeFloorMarkOrWallMarkData();
        d.name = gobj.GetMarkKindName(mark.GUID);
        d.length = (int)(mark.Specification.Length * ShareMethods.furnitureScale);
        d.width = (int)(mark.Specification.Width * ShareMethods.furnitureScale);
        d.height = (int)(mark.Specification.Height * ShareMethods.furnitureScale);
        d.margin = (int)(mark.HeightFromGround * ShareMethods.furnitureScale);
        // bianju1 is the gap from the wall start to the mark's near edge: centre offset minus half
        // the length, in millimetres.
        d.bianju1 = (int)Math.Round((mark.OffsetOfWallLineStartingPoint - mark.Specification.Length / 2) * ShareMethods.furnitureScale);
        d.WallLength = mark.Wall == null ? 0 : AccurateDrawCreateGObj.WallDisplayLength(mark.Wall);
        CSencesController.Instance.fnChangeFloorMarkOrWallMarkSize(JsonMapper.ToJson(d));
    }

    public void sendAttachment(DoubleFaceAttachment a)
    {
        ChangeFloorMarkOrWallMarkData d = new ChangeFloorMarkOrWallMarkData();
        d.name = AccurateDrawRoom.AttachmentName(a);
        d.length = (int)(a.Specification.Length * ShareMethods.furnitureScale);
        d.width = (int)(a.Specification.Width * ShareMethods.furnitureScale);
        d.height = (int)(a.Specification.Height * ShareMethods.furnitureScale);
        // A null height from ground is sent as 0. The second-segment sizes are sent only when the
        // L segment exists.
        d.margin = (int)((a.HeightFromGround ?? 0) * ShareMethods.furnitureScale);
        if (a.LWinBSpecification != null)
        {
            d.length2 = (int)(a.LWinBSpecification.Length * ShareMethods.furnitureScale);
            d.width2 = (int)(a.LWinBSpecification.Width * ShareMethods.furnitureScale);
        }
        d.MirrorX = a.mirrorX;
        d.MirrorZ = a.mirrorZ;
        // Same start-gap rule as for wall marks: centre offset minus half the opening length,
        // rounded to millimetres.
        d.bianju1 = (int)Math.Round((a.OffsetOfFaceWallLineStartingPoint - a.Specification.Length / 2) * ShareMethods.furnitureScale);
        d.WallLength = a.faceWall == null ? 0 : AccurateDrawCreateGObj.WallDisplayLength(a.faceWall);
        CSencesController.Instance.fnChangeFloorMarkOrWallMarkSize(JsonMapper.ToJson(d));
    }

    /// <summary>
    /// 二维拖动：拖地面标记、房梁或墙面标记（墙面标记只沿墙移动），松手时写入引擎
    /// </summary>
    public void accurateDrawOnDragBegin(DragGesture gesture)
    {
        drag2DObj = null;
        GameObject hit = lastHit2D();
        // Dragging is off while drawing a room or during the forced length pass; only floor marks,
        // beams and wall marks can be dragged.
        if (hit == null || DrawRoomScript.drawRoomScript.isDrawRoom || isForceSetwalllength)
        {
            return;
        }
        if (GetRoomFloorMarkByGUID(hit.name) != null || GetBeamDataByGUID(hit.name) != null || data.GetWallMark(hit.name) != null)
        {
            drag2DObj = hit;
            gobj.cur2DDragObj = hit;
            drag2DLast = screenTo2DLocal(gesture.Position);
            gobj.my2DfloorMarkWallDisplay();
        }
    }

    public void accurateDrawOnDragUpdate(DragGesture gesture)
    {
        if (drag2DObj == null)
        {
            return;
        }
        Vector2 local = screenTo2DLocal(gesture.Position);
        // Moves by the delta since the last update. For a wall mark the delta is projected onto
        // the wall direction so it slides along the wall. Example: wall along (1, 0) and delta (5,
        // 3) give (5, 0).
        Vector2 delta = local - drag2DLast;
        drag2DLast = local;
        WallMark wm = data.GetWallMark(drag2DObj.name);
        if (wm != null && wm.Wall != null)
        {
            Vector2 dir = (AccurateDrawCreateGObj.WallEnd(wm.Wall) - AccurateDrawCreateGObj.WallStart(wm.Wall)).normalized;
            delta = dir * Vector2.Dot(delta, dir);
        }
        drag2DObj.transform.localPosition += new Vector3(delta.x, delta.y, 0);
    }

    public void accurateDrawOnDragEnd(DragGesture gesture)
    {
        if (drag2DObj == null)
        {
            return;
        }
        string guid = drag2DObj.name;
        Vector3 p = drag2DObj.transform.localPosition;
        drag2DObj = null;
        gobj.cur2DDragObj = null;
        WallMark wm = data.GetWallMark(guid);
        if (wm != null && wm.Wall != null)
        {
            // The wall mark's object sits half its width inside the wall (as onDrag3DMarkUpadte
            // places it), so that shift is removed before projecting. The offset is then clamped
            // to [0, wall length]. Floor marks and beams are instead moved in the engine to the
            // dropped x/y, keeping their previous height.
            Vector2 onWall = new Vector2(p.x, p.y) - AccurateDrawCreateGObj.WallInsideNormal(wm.Wall) * (wm.Specification.Width / 2);
            wm.OffsetOfWallLineStartingPoint = Math.Max(0, Math.Min(wm.Wall.GetWallRealDistance(), AccurateDrawCreateGObj.OffsetOnWall(wm.Wall, onWall)));
        }
        else
        {
            RoomFloorMark fm = GetRoomFloorMarkByGUID(guid);
            Beam b = GetBeamDataByGUID(guid);
            float y = fm != null ? fm.Position.y : (b != null ? b.Position.y : 0);
            gobj.drawingEnginee.MoveMark(guid, new Vector3(p.x, y, p.y));
        }
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        gobj.RenderAllRoom();
        // A moved floor mark stays selected and gets fresh margin lines.
        RoomFloorMark moved = GetRoomFloorMarkByGUID(guid);
        if (moved != null)
        {
            gobj.curfloorMark = moved;
            showFloorMarkingLines(moved);
        }
    }

    #endregion

    #region 三维

    static bool raycast3D(Vector2 screen, out RaycastHit hit)
    {
        // Returns false when there is no 3D camera or nothing within 1000 units is hit.
        hit = new RaycastHit();
        if (GlobalObject.camera3D == null)
        {
            return false;
        }
        Ray ray = GlobalObject.camera3D.ScreenPointToRay(new Vector3(screen.x, screen.y, 0));
        return Physics.Raycast(ray, out hit, 1000f);
    }

    static string guidOf(GameObject go)
    {
        // 3D object names carry a suffix after '_' (such as the _3DFloorMark and _3DBeam names
        // AccurateDrawRoom searches for), so only the part before it is the GUID.
        return go == null ? null : go.name.Split('_')[0];
    }

    /// <summary>
    /// 三维点击：选中地面标记、墙面标记、房梁或门窗洞，显示它的边距线
    /// </summary>
    public void OnTap3D(Vector2 pos)
    {
        RaycastHit hit;
        // The margin display is reset first; a miss also clears the selection.
        gobj.my3DfloorMarkWallDisplay();
        if (!raycast3D(pos, out hit))
        {
            gobj.clearCurMarkData();
            return;
        }
        GameObject go = hit.collider.gameObject;
        string guid = guidOf(go);
        RoomFloorMark fm = GetRoomFloorMarkByGUID(guid);
        WallMark wm = data.GetWallMark(guid);
        Beam beam = GetBeamDataByGUID(guid);
        DoubleFaceAttachment a = GetDoubleFaceAttachmentByGUID(guid);
        gobj.clearCurMarkData();
        gobj.curTapObj = go;
        DrawRoomScript.drawRoomScript.ontapGObj = go;
        if (fm != null)
        {
            gobj.curfloorMark = fm;
            // Floor-mark lines are drawn at half the mark's height; beam lines are drawn at the
            // beam's Position.y.
            show3DFloorMarkLines(new Vector2(fm.Position.x, fm.Position.z), new Vector2(fm.Specification.Length, fm.Specification.Width), fm.Room, fm.Specification.Height / 2);
        }
        else if (wm != null)
        {
            gobj.curWallMark = wm;
            gobj.displayCur3DWallMarkRelatedWall(go);
        }
        else if (beam != null)
        {
            gobj.curBeam = beam;
            show3DFloorMarkLines(new Vector2(beam.Position.x, beam.Position.z), new Vector2(beam.Specification.Length, beam.Specification.Width), data.GetRoom(beam.RoomGUID), beam.Position.y);
        }
        else if (a != null)
        {
            gobj.curDoubleFaceAttachment = a;
        }
        else
        {
            // A hit that is no mark or attachment leaves nothing selected and clears curTapObj
            // too.
            gobj.curTapObj = null;
        }
    }

    //三维边距线：标记四个方向到墙的距离
    void show3DFloorMarkLines(Vector2 center, Vector2 size, GaiaRoom room, float y)
    {
        GameObject[] lines = { gobj.Marking3DLineUp, gobj.Marking3DLineDown, gobj.Marking3DLineLeft, gobj.Marking3DLineRight };
        for (int i = 0; i < 4; i++)
        {
            GameObject line = lines[i];
            if (line == null)
            {
                continue;
            }
            Vector2 dir = AccurateDrawCreateGObj.MarginDir(i + 1);
            Vector2 edge = center + Vector2.Scale(dir, size / 2);
            float d = AccurateDrawCreateGObj.DistanceToRoomWall(room, edge, dir);
            // A direction with no positive distance to a wall hides its line.
            line.SetActive(d > 0);
            if (d <= 0)
            {
                continue;
            }
            Vector2 c = edge + dir * (d / 2);
            // The height is clamped to at least 1. The line is turned about y by the negated plan
            // angle, and its x scale is the gap divided by default3DMarkLineSize.
            line.transform.position = AccurateDrawCreateGObj.To3D(c.x, Mathf.Max(y, 1), c.y);
            line.transform.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, 0);
            Vector3 s = line.transform.localScale;
            line.transform.localScale = new Vector3(d / gobj.default3DMarkLineSize, s.y, s.z);
        }
    }

    /// <summary>
    /// 三维双击：打开标记或门窗洞的编辑（只显示相关的墙，尺寸发给宿主）
    /// </summary>
    public void OnDoubleTap3D(Vector2 pos)
    {
        // A zero position reuses the current selection instead of raycasting.
        if (pos != Vector2.zero)
        {
            OnTap3D(pos);
        }
        // Precedence is wall mark, attachment, floor mark, beam. The attachment editor also turns
        // off camera orbit until closeEditDoorWinHole3DView turns it back on.
        if (gobj.curWallMark != null)
        {
            showEditWallMark3D = true;
            sendWallMark(gobj.curWallMark);
        }
        else if (gobj.curDoubleFaceAttachment != null)
        {
            showEditDoorWinHole3D = true;
            ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
            sendAttachment(gobj.curDoubleFaceAttachment);
        }
        else if (gobj.curfloorMark != null)
        {
            AccurateDrawRoom.current.doubleTapFloorMark(gobj.curfloorMark);
        }
        else if (gobj.curBeam != null)
        {
            AccurateDrawRoom.current.doubleTapBeam(gobj.curBeam);
        }
    }

    public void OnDrag3DMarkBegin(Vector2 pos)
    {
        RaycastHit hit;
        isDrag3DMark = false;
        if (!raycast3D(pos, out hit))
        {
            return;
        }
        string guid = guidOf(hit.collider.gameObject);
        // Starts a 3D drag only on floor marks, wall marks or beams, and turns off camera orbit so
        // the gesture moves the mark.
        if (GetRoomFloorMarkByGUID(guid) != null || data.GetWallMark(guid) != null || GetBeamDataByGUID(guid) != null)
        {
            gobj.cur3DDragMarkObj = hit.collider.gameObject;
            isDrag3DMark = true;
            ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
        }
    }

    //拖动时隐藏标记的边距线
    public void My3DDragSetDoorWinDisplayStatus()
    {
        if (isDrag3DMark)
        {
            gobj.my3DfloorMarkWallDisplay();
        }
    }

    /// <summary>
    /// 拖三维标记：地面标记和房梁在水平面上移动，墙面标记沿墙移动
    /// </summary>
    public void onDrag3DMarkUpadte(Vector2 pos)
    {
        GameObject go = gobj.cur3DDragMarkObj;
        if (!isDrag3DMark || go == null || GlobalObject.camera3D == null)
        {
            return;
        }
        Ray ray = GlobalObject.camera3D.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
        // The pointer ray meets a horizontal plane at the object's current height, so the mark
        // keeps its height; a ray that misses the plane is ignored.
        Plane plane = new Plane(Vector3.up, new Vector3(0, go.transform.position.y, 0));
        float enter;
        if (!plane.Raycast(ray, out enter))
        {
            return;
        }
        Vector3 p = ray.GetPoint(enter);
        WallMark wm = data.GetWallMark(guidOf(go));
        if (wm != null && wm.Wall != null)
        {
            // For wall marks the plane point is scaled to plan units with exceptNum, projected
            // onto the wall and clamped to its length, then pushed half the mark's width inside.
            // To3D gets the height in the same plan units.
            Vector2 plan = new Vector2(p.x, p.z) * ShareMethods.exceptNum;
            double offset = Math.Max(0, Math.Min(wm.Wall.GetWallRealDistance(), AccurateDrawCreateGObj.OffsetOnWall(wm.Wall, plan)));
            Vector2 onWall = AccurateDrawCreateGObj.WallPointAt(wm.Wall, offset) + AccurateDrawCreateGObj.WallInsideNormal(wm.Wall) * (wm.Specification.Width / 2);
            go.transform.position = AccurateDrawCreateGObj.To3D(onWall.x, go.transform.position.y * ShareMethods.exceptNum, onWall.y);
        }
        else
        {
            go.transform.position = new Vector3(p.x, go.transform.position.y, p.z);
        }
    }

    public void onDrag3DMarkEnd(Vector2 pos)
    {
        GameObject go = gobj.cur3DDragMarkObj;
        if (!isDrag3DMark || go == null)
        {
            isDrag3DMark = false;
            return;
        }
        // Commit: orbit comes back on, and the object's final x/z is converted to plan units with
        // exceptNum.
        isDrag3DMark = false;
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
        string guid = guidOf(go);
        Vector2 plan = new Vector2(go.transform.position.x, go.transform.position.z) * ShareMethods.exceptNum;
        WallMark wm = data.GetWallMark(guid);
        if (wm != null && wm.Wall != null)
        {
            // Reverses the half-width inside shift, then writes the clamped wall offset and
            // rebuilds the mark.
            Vector2 onWall = plan - AccurateDrawCreateGObj.WallInsideNormal(wm.Wall) * (wm.Specification.Width / 2);
            wm.OffsetOfWallLineStartingPoint = Math.Max(0, Math.Min(wm.Wall.GetWallRealDistance(), AccurateDrawCreateGObj.OffsetOnWall(wm.Wall, onWall)));
            gobj.curWallMark = wm;
            gobj.create3DWallMark(wm);
        }
        else
        {
            RoomFloorMark fm = GetRoomFloorMarkByGUID(guid);
            Beam b = GetBeamDataByGUID(guid);
            float y = fm != null ? fm.Position.y : (b != null ? b.Position.y : 0);
            // Floor marks and beams are moved in the engine keeping their height, then fetched
            // again and the room's 3D floor marks rebuilt.
            gobj.drawingEnginee.MoveMark(guid, new Vector3(plan.x, y, plan.y));
            fm = GetRoomFloorMarkByGUID(guid);
            b = GetBeamDataByGUID(guid);
            gobj.curfloorMark = fm;
            gobj.curBeam = b;
            gobj.createFloorMark3DGobjByRoom(fm != null ? fm.Room : data.GetRoom(b.RoomGUID));
        }
        gobj.RenderAllRoom();
        gobj.cur3DDragMarkObj = null;
    }

    /// <summary>
    /// 关闭三维门窗洞编辑：恢复相机与显示
    /// </summary>
    public void closeEditDoorWinHole3DView()
    {
        showEditDoorWinHole3D = false;
        showEditWallMark3D = false;
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
        gobj.my3DfloorMarkWallDisplay();
        gobj.clearCurMarkData();
    }

    /// <summary>
    /// 宿主改当前门窗洞的尺寸、离地或到墙两端的距离（ChangeGaiaDefaultDoorData，毫米）
    /// </summary>
    public void setCurChangeDoorWinHoleSizeLine(string json)
    {
        DoubleFaceAttachment a = gobj.curDoubleFaceAttachment;
        if (a == null || string.IsNullOrEmpty(json))
        {
            return;
        }
        ChangeGaiaDefaultDoorData d = JsonMapper.ToObject<ChangeGaiaDefaultDoorData>(json);
        // Always runs with isSure true, so the change is saved and echoed back to the host.
        StartCoroutine(AccurateDrawRoom.current.changeDoubleFaceAttachment(d, true));
    }

    #endregion

    #region 弧墙、开合方向、CAD

    /// <summary>
    /// 弧墙：shendu 为弧高（毫米），quxiang 为 1 时向墙左侧（房间内）凸出；length（毫米）与墙长不同时同时改墙长
    /// </summary>
    public void UpdateArcWall(GaiaWall wall, int length, int quxiang, int shendu)
    {
        if (wall == null)
        {
            return;
        }
        string guid = wall.GUID;
        float k = ShareMethods.furnitureScale;
        // The wall length changes only for a straight wall, and only when the new length differs
        // from the current one by more than 0.5 engine units.
        if (length > 0 && Math.Abs(length / k - wall.GetWallRealDistance()) > 0.5 && !wall.isArcWall)
        {
            gobj.drawingEnginee.SetWallLength(wall, length / k);
            wall = GetGaiaWallByWallGUID(guid);
            wall.displayDistance = length;
        }
        // Signed arc height: quxiang 1 keeps it positive and any other value negates it. Example:
        // shendu 300 gives 300/k or -300/k.
        gobj.drawingEnginee.SetArcWall(wall, shendu / k * (quxiang == 1 ? 1 : -1));
        gobj.curGaiaWall = GetGaiaWallByWallGUID(guid);
        gobj.RenderAllRoom();
        refresh3DRoom(gobj.curGaiaWall.Room);
    }

    public void DeleteArcWall(GaiaWall wall)
    {
        if (wall == null || !wall.isArcWall)
        {
            return;
        }
        string guid = wall.GUID;
        // An arc height of 0 straightens the wall; a wall that is already straight is left
        // untouched.
        gobj.drawingEnginee.SetArcWall(wall, 0);
        gobj.curGaiaWall = GetGaiaWallByWallGUID(guid);
        gobj.RenderAllRoom();
        refresh3DRoom(gobj.curGaiaWall.Room);
    }

    //三维中改当前门的开合方向
    public void showEditKaiHeDirection3DView(bool mirrorX, bool mirrorZ)
    {
        DoubleFaceAttachment a = gobj.curDoubleFaceAttachment;
        if (a == null)
        {
            return;
        }
        // Flips are applied to the engine attachment, both views rebuilt, and the solution string
        // saved without notifying the host.
        a.mirrorX = mirrorX;
        a.mirrorZ = mirrorZ;
        gobj.create3DDoubleFaceAttachment(a);
        if (a.faceWall != null)
        {
            gobj.create2DDoubleFaceAttachments(a, a.faceWall);
        }
        ShareMethods.currentProgramData.GaiaHouseSolutionDataString = gobj.drawingEnginee.ToString();
    }

    /// <summary>
    /// 导出 CAD 的户型数据：房间墙线、门窗与地面标记（毫米）发给宿主
    /// </summary>
    public void ReturnfnExportCadGetHouseData()
    {
        CADResult result = new CADResult();
        result.HouseName = ShareMethods.currentProgramData.name;
        result.Rooms = new List<CADRoom>();
        result.LandMarks = new List<CADLandMark>();
        result.ExteriorWalls = new List<CADWall>();
        foreach (GaiaRoom room in data.GetRooms())
        {
            CADRoom r = new CADRoom();
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(room.GUID);
            // Rooms without a DTO name are exported under their GUID.
            r.RoomName = roomDto != null && !string.IsNullOrEmpty(roomDto.name) ? roomDto.name : room.GUID;
            r.Walls = new List<CADWall>();
            foreach (GaiaWall w in room.GetWalls())
            {
                CADWall cw = new CADWall();
                // Engine coordinates times 10 give the millimetre values of the export; plan X and
                // Z map to CAD X and Y.
                cw.interiorBeginX = w.StartingPoint.X * 10;
                cw.interiorBeginY = w.StartingPoint.Z * 10;
                cw.interiorEndX = w.EndingPoint.X * 10;
                cw.interiorEndY = w.EndingPoint.Z * 10;
                r.Walls.Add(cw);
            }
            result.Rooms.Add(r);
        }
        foreach (DoubleFaceAttachment a in data.GetDoubleFaceAttachments())
        {
            // Uses the face wall when present, otherwise the back wall with the back-side offset;
            // an attachment on neither wall is skipped.
            GaiaWall w = a.faceWall ?? a.backWall;
            if (w == null)
            {
                continue;
            }
            CADLandMark m = new CADLandMark();
            // Doors share one code, bay windows another, and every other attachment type a third.
            // The rotation is the truncated wall angle plus 180.
            m.CurrentType = AccurateDrawCreateGObj.isDoor(a.Type) ? 0 : (a.Type == AttachmentType.BayWindow ? 6 : 1);
            Vector2 c = AccurateDrawCreateGObj.WallPointAt(w, a.faceWall != null ? a.OffsetOfFaceWallLineStartingPoint : a.OffsetOfBackWallLineStartingPoint);
            m.CentralX = c.x * 10;
            m.CentralY = c.y * 10;
            m.RotationAngle = (int)AccurateDrawCreateGObj.WallAngle(w) + 180;
            m.CurrentLen = (int)(a.Specification.Length * 10);
            m.CurrentWidth = (int)(a.Specification.Width * 10);
            result.LandMarks.Add(m);
        }
        foreach (RoomFloorMark f in data.GetRoomFloorMarks())
        {
            CADLandMark m = new CADLandMark();
            // Each listed floor-mark type gets its own code, and every other type shares the last
            // one; floor marks are exported without a rotation.
            m.CurrentType = f.RoomFloorMarkType == RoomFloorMarkType.SmallDoor ? 7 : f.RoomFloorMarkType == RoomFloorMarkType.Ceil ? 2 : f.RoomFloorMarkType == RoomFloorMarkType.Wall ? 3 : f.RoomFloorMarkType == RoomFloorMarkType.Other ? 4 : 5;
            m.CentralX = f.Position.x * 10;
            m.CentralY = f.Position.z * 10;
            m.CurrentLen = (int)(f.Specification.Length * 10);
            m.CurrentWidth = (int)(f.Specification.Width * 10);
            result.LandMarks.Add(m);
        }
        CSencesController.Instance.returnExportCadHouseData(JsonMapper.ToJson(result));
    }

    #endregion

    #region 进入精装

    /// <summary>
    /// 能否进入精装：房间都闭合、墙长都设过时请宿主确认，否则提示
    /// </summary>
    public void CanEnterDeco()
    {
        // Asks the host to confirm only when there is at least one room, all rooms are closed and
        // the forced length pass is over.
        if (!AllRoomIsClosed())
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先闭合房间");
            return;
        }
        if (isForceSetwalllength)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先设置所有墙体长度");
            return;
        }
        CSencesController.Instance.fnShowEnterDecoAlert();
    }

    /// <summary>
    /// 宿主确认（value 为 "1"）后进入精装：方案改为自由绘制类型，保存数据交给宿主
    /// </summary>
    public IEnumerator EnterDecoration(string value)
    {
        // Closure is checked again here, and any value other than "1" cancels.
        if (value != "1" || !AllRoomIsClosed())
        {
            yield break;
        }
        isForceSetwalllength = false;
        gobj.clearCurMarkData();
        gobj.SetDoorMarkingLineDisplay();
        gobj.my2DfloorMarkWallDisplay();
        // Switching ProviderType away from accurate drawing means later room closes no longer
        // start the forced length pass, since addRoomPoint checks this type.
        ShareMethods.currentProgramData.ProviderType = (int)MyProgramTypes.IndependentDraw;
        gobj.RenderAllRoom();
        yield return DrawRoomScript.drawRoomScript.SaveProgramDataToJson(true);
    }

    #endregion

    #region 标记

    /// <summary>
    /// 宿主拖标记到户型：开始（AddMarkData 的 JSON）
    /// </summary>
    public void MarkDragBegin(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        dragMarkData = JsonMapper.ToObject<AddMarkData>(value);
        // Picks the product sort for the drag preview: pillar, other floor mark or beam each get
        // their own sort, and everything else keeps the wall-parent sort.
        ProduceSortList sort = ProduceSortList.default3DWallParentID;
        if (AccurateDrawRoom.IsFloorMarkName(dragMarkData.Name))
        {
            sort = dragMarkData.Name == "柱子" ? ProduceSortList.defaultZhuZi : ProduceSortList.defaultCommon;
        }
        else if (dragMarkData.Name == "房梁")
        {
            sort = ProduceSortList.defaultLiang;
        }
        DragProductToU3D.dragProductToU3D.beginDrag(sort);
    }

    //拖动中（"x_y" 屏幕坐标）
    public void MarkDragUpDate(string value)
    {
        Vector2 pos;
        if (dragMarkData != null && parsePos(value, out pos))
        {
            DragProductToU3D.dragProductToU3D.moveDrag(pos, ShareMethods.is3D);
        }
    }

    public void MarkDragEnd(string value)
    {
        Vector2 pos;
        if (dragMarkData != null && parsePos(value, out pos))
        {
            DragProductToU3D.dragProductToU3D.endDragMark(dragMarkData, pos, ShareMethods.is3D);
        }
        // Always unpauses Unity and drops the dragged mark, even when the end position does not
        // parse.
        ShareMethods.shareMethods.isPauseUnity = false;
        dragMarkData = null;
    }

    static bool parsePos(string value, out Vector2 pos)
    {
        pos = Vector2.zero;
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        // Expects "x_y" with float parts and ignores any parts after the second. Example:
        // "120.5_300" gives (120.5, 300).
        string[] s = value.Split('_');
        float x, y;
        if (s.Length < 2 || !float.TryParse(s[0], out x) || !float.TryParse(s[1], out y))
        {
            return false;
        }
        pos = new Vector2(x, y);
        return true;
    }

    /// <summary>
    /// 按拖入的标记数据在命中处加标记：地面标记加到所在房间，墙面标记、门窗洞加到命中的墙，房梁加到所在房间
    /// </summary>
    public void addMarkByData(AddMarkData markData, Vector3 hitPoint, GameObject hitObj)
    {
        if (markData == null || hitObj == null)
        {
            CSencesController.Instance.fnDragMarkDontAdd(true);
            return;
        }
        bool in2D = !ShareMethods.is3D;
        // In 2D the hit point goes into the 2D parent's local space with height 0; in 3D x/z and
        // the hit height are scaled by exceptNum.
        Vector2 plan = in2D ? (Vector2)gobj.accurateDraw2DParent.transform.InverseTransformPoint(hitPoint) : new Vector2(hitPoint.x, hitPoint.z) * ShareMethods.exceptNum;
        float height = in2D ? 0 : hitPoint.y * ShareMethods.exceptNum;
        string name = markData.Name;
        // A positive host length uses the host's three sizes as given; otherwise the default size
        // for the name is used.
        Specification3 spec = markData.Length > 0 ? new Specification3(markData.Length, markData.Width, markData.Height) : gobj.DefaultMarkSize(name);
        string guid = null;
        // The hit may be a child of the wall object, so the parent's name is also tried.
        GaiaWall wall = GetGaiaWallByWallGUID(hitObj.name) ?? (hitObj.transform.parent != null ? GetGaiaWallByWallGUID(hitObj.transform.parent.name) : null);
        if (AccurateDrawRoom.IsFloorMarkName(name) || name == "房梁")
        {
            // Floor marks and beams need a closed room that contains the drop point; otherwise the
            // host is told nothing was added.
            GaiaRoom room = roomAt(plan);
            if (room == null)
            {
                CSencesController.Instance.fnDragMarkDontAdd(true);
                return;
            }
            if (name == "房梁")
            {
                // The beam's y is the room height divided by 10 minus the beam's own height, and
                // its angle starts at 0.
                Beam b = gobj.drawingEnginee.AddBeam(room, new Vector3(plan.x, room.RoomHeight / 10f - spec.Height, plan.y), 0, spec);
                guid = b == null ? null : b.GUID;
            }
            else
            {
                // The pillar name gives Pillar, the gas-pipe name gives Wall, and the other
                // floor-mark names give Floor; all are placed at y 0.
                RoomFloorMarkType t = name == "柱子" ? RoomFloorMarkType.Pillar : (name == "燃气管" ? RoomFloorMarkType.Wall : RoomFloorMarkType.Floor);
                RoomFloorMark m = gobj.drawingEnginee.AddRoomFloorMark(room, t, new Vector3(plan.x, 0, plan.y), spec);
                guid = m == null ? null : m.GUID;
            }
        }
        else if (wall != null)
        {
            // The offset along the wall is the projected drop point clamped to [0, wall length].
            // It is not held half a length away from the ends here.
            double offset = Math.Max(0, Math.Min(wall.GetWallRealDistance(), AccurateDrawCreateGObj.OffsetOnWall(wall, plan)));
            AttachmentType type;
            if (AccurateDrawRoom.TryAttachmentType(name, out type))
            {
                // Unless the host gives a positive margin, doors and holes start 0 above the
                // ground and windows 90.
                float fromGround = markData.Margin > 0 ? markData.Margin : (AccurateDrawCreateGObj.isDoor(type) || type == AttachmentType.Hole ? 0 : 90);
                DoubleFaceAttachment a = gobj.drawingEnginee.AddDoubleFaceAttachment(type, wall, offset, spec, fromGround);
                if (a != null)
                {
                    if (markData.Length2 > 0)
                    {
                        a.LWinBSpecification = new Specification3(markData.Length2, markData.Width2, markData.Height);
                    }
                    guid = a.GUID;
                    CreateRoomWallDoorWinHoleByGaiaData(a.faceWall);
                }
            }
            else
            {
                // The six listed names become ActualSize wall marks; any other unmapped name
                // becomes a Symbol mark.
                WallMarkType wt = name == "墙柱" || name == "烟道" || name == "强电箱" || name == "弱电箱" || name == "暖气片" || name == "壁挂炉" ? WallMarkType.ActualSize : WallMarkType.Symbol;
                // Without a positive margin the mark is centred on the hit height (0 in 2D), never
                // below 0.
                float fromGround = markData.Margin > 0 ? markData.Margin : Mathf.Max(0, height - spec.Height / 2);
                WallMark m = gobj.drawingEnginee.AddWallMark(wall, wt, offset, fromGround, spec);
                guid = m == null ? null : m.GUID;
            }
        }
        if (guid == null)
        {
            CSencesController.Instance.fnDragMarkDontAdd(true);
            return;
        }
        // On success the kind name is recorded, the count raised, undo flagged and the plan
        // redrawn. In 3D the room at the drop point gets its marks and attachments rebuilt, and
        // the wall is rebuilt if it was already rendered.
        gobj.markKindNames[guid] = name;
        addMarkByDataNum++;
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        gobj.RenderAllRoom();
        if (ShareMethods.is3D)
        {
            GaiaRoom room = roomAt(plan);
            gobj.createFloorMark3DGobjByRoom(room);
            gobj.createWallMark3DGobjByRoom(room, true);
            gobj.createDoubleFaceAttachment3DGobjByRoom(room);
            if (wall != null && gobj.GetHasRender3D(wall.GUID))
            {
                gobj.Create3DWall(GetGaiaWallByWallGUID(wall.GUID));
            }
        }
        CSencesController.Instance.fnDragMarkDontAdd(false);
    }

    //包含平面点的闭合房间
    GaiaRoom roomAt(Vector2 plan)
    {
        foreach (GaiaRoom r in data.GetRooms())
        {
            // Returns the first closed room, in engine order, whose outline contains the point.
            if (r.IsClosed && pointInPolygon(AccurateDrawCreateGObj.RoomOutline(r), plan))
            {
                return r;
            }
        }
        return null;
    }

    static bool pointInPolygon(List<Vector2> poly, Vector2 p)
    {
        bool inside = false;
        // Even-odd test: each edge that straddles p's y and lies to the right of p flips the
        // result. The straddle check also means horizontal edges never reach the division. A point
        // exactly on an edge may land on either side.
        for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
        {
            if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    #endregion

    /// <summary>
    /// 墙上的门窗洞数据（RoomWallDoorDto、RoomWallWindowDto、RoomWallHoleDto，isGaiaDefault）与引擎的双面附着物一致：
    /// GUID 相同，距起点、尺寸（毫米）、离地、背面墙由附着物得来
    /// </summary>
    public void CreateRoomWallDoorWinHoleByGaiaData(GaiaWall wall)
    {
        if (wall == null)
        {
            return;
        }
        // Needs a wall DTO; missing lists are created so lookups and removals below never see
        // null.
        RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wall.GUID);
        if (wallDto == null)
        {
            return;
        }
        if (wallDto.WallDoorList == null) wallDto.WallDoorList = new List<RoomWallDoorDto>();
        if (wallDto.WallWindowList == null) wallDto.WallWindowList = new List<RoomWallWindowDto>();
        if (wallDto.WallHoleList == null) wallDto.WallHoleList = new List<RoomWallHoleDto>();
        List<string> live = new List<string>();
        foreach (DoubleFaceAttachment a in wall.GetDoubleFaceAttachments())
        {
            // Only attachments whose face side is this wall are synced, so each opening is listed
            // once on its face wall; AdWall and DoubleFaceCoWall types are skipped.
            if (a.AttachedWallFaceGUID != wall.GUID || a.Type == AttachmentType.AdWall || a.Type == AttachmentType.DoubleFaceCoWall)
            {
                continue;
            }
            live.Add(a.GUID);
            RoomWallDoorWinHoleBasicDto dto;
            if (AccurateDrawCreateGObj.isDoor(a.Type))
            {
                // Existing DTOs are matched by GUID and updated in place, and new ones are
                // appended. Windows also record the engine type in CurWinType.
                dto = wallDto.WallDoorList.Find(x => x != null && x.gUID == a.GUID);
                if (dto == null)
                {
                    RoomWallDoorDto door = new RoomWallDoorDto();
                    wallDto.WallDoorList.Add(door);
                    dto = door;
                }
            }
            else if (a.Type == AttachmentType.Hole)
            {
                dto = wallDto.WallHoleList.Find(x => x != null && x.gUID == a.GUID);
                if (dto == null)
                {
                    RoomWallHoleDto hole = new RoomWallHoleDto();
                    wallDto.WallHoleList.Add(hole);
                    dto = hole;
                }
            }
            else
            {
                RoomWallWindowDto win = wallDto.WallWindowList.Find(x => x != null && x.gUID == a.GUID);
                if (win == null)
                {
                    win = new RoomWallWindowDto();
                    wallDto.WallWindowList.Add(win);
                }
                win.CurWinType = a.Type;
                dto = win;
            }
            dto.gUID = a.GUID;
            dto.wallGUID = wall.GUID;
            dto.name = AccurateDrawRoom.AttachmentName(a);
            dto.distanceFromStart = a.OffsetOfFaceWallLineStartingPoint;
            dto.backWallGUID = a.AttachedWallBackGUID;
            dto.backWallDistanceFromStart = a.OffsetOfBackWallLineStartingPoint;
            dto.isGaiaDefault = true;
            // Size is length_width_height in millimetres (engine value times 10, truncated).
            // Example: 90 x 24 x 210 gives "900_240_2100". FlipStatus is two characters, mirrorX
            // then mirrorZ, so "10" means mirrored on X only.
            string size = (int)(a.Specification.Length * 10) + "_" + (int)(a.Specification.Width * 10) + "_" + (int)(a.Specification.Height * 10);
            dto.originalSize = size;
            dto.realSize = size;
            dto.FlipStatus = (a.mirrorX ? "1" : "0") + (a.mirrorZ ? "1" : "0");
            dto.marginFloor = (a.HeightFromGround ?? 0) * 10;
            dto.doorProductID = string.Empty;
            dto.DeleteStatus = 0;
        }
        //引擎中已删除的默认门窗洞
        wallDto.WallDoorList.RemoveAll(x => x != null && x.isGaiaDefault && !live.Contains(x.gUID));
        // Only entries flagged isGaiaDefault are pruned; entries without that flag stay whatever
        // their GUID.
        wallDto.WallWindowList.RemoveAll(x => x != null && x.isGaiaDefault && !live.Contains(x.gUID));
        wallDto.WallHoleList.RemoveAll(x => x != null && x.isGaiaDefault && !live.Contains(x.gUID));
    }
}
