/*
 * Draws size lines for the selected 2D furniture or door/window and lets the host app set those
 * distances. Touch callbacks pick a target by raycasting through camera2D, store it in
 * currentDrawLine2DProductObj and lastTapPos, and call refreshSizeOfCurrent. That call sends doors
 * and windows to refreshDoorWallSize and everything else to refreshWallSize. Both build wall
 * segments from the Gaia engine when ProviderVersion is 2 and from the scheme's wall list
 * otherwise, and both reuse a pool of line objects through placeLine. Sizes are converted between
 * world units and label values with worldPerCm and ShareMethods.furnitureScale. Host calls parse
 * JSON, compute a world offset and pass it to moveProduct, which moves, saves and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using LitJson;

/// <summary>
/// 平面图上选中的家具、门窗到墙的尺寸线：点击或拖动时选中，四个方向到最近墙的距离线（毫米标注），
/// 门窗到所在墙两端的距离；测距、加入组合、按宿主给的距离移动家具
/// </summary>
public class DrawLineTo2D : MonoBehaviour
{
    /// <summary>
    /// Static access point, assigned in Awake.
    /// </summary>
    public static DrawLineTo2D current;

    /// <summary>显示尺寸线的家具的范围（平面）</summary>
    public static List<Bounds> furnitureBounds = new List<Bounds>();
    public static bool showObjectBounds;
    public static OnWallLineJoint wallLineJoint = new OnWallLineJoint();

    /// <summary>
    /// Gates refreshWallSize; set true on selection and false when the selection is cleared.
    /// </summary>
    [HideInInspector] public bool showWallSize;
    /// <summary>
    /// Pooled line objects indexed by slot: slots 0–3 are up, down, left and right for furniture,
    /// and slots 0–1 are the two wall ends for a door or window.
    /// </summary>
    [HideInInspector] public List<GameObject> wallSizeLines = new List<GameObject>();
    /// <summary>上次点击处的全部家具（叠放时可选其一）</summary>
    [HideInInspector] public List<GameObject> allTapGObjs = new List<GameObject>();
    /// <summary>
    /// The value (-10000, -10000) stands for no tap, and clearAllTapGObj resets to it.
    /// </summary>
    [HideInInspector] public Vector2 lastTapPos = new Vector2(-10000, -10000);
    [HideInInspector] public GameObject LoadingBox2D;
    [HideInInspector] public GameObject currentDrawLine2DProductObj;
    /// <summary>测距时已选的第一个物体</summary>
    [HideInInspector] public string measuringDistanceName;
    [HideInInspector] public bool isGroupAndShowDeleteBtn;
    [HideInInspector] public GameObject currentXNT;

    public GameObject sizeLinePrefab;
    public Color selectedColor = new Color(154f / 255f, 197f / 255f, 149f / 255f, 1);

    /// <summary>
    /// The order sets both the slot index in refreshWallSize and the mapping Direction−1 in
    /// setWallDistance: 1 up, 2 down, 3 left, 4 right.
    /// </summary>
    static readonly Vector2[] dirs = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };

    void Awake()
    {
        current = this;
    }

    #region 选中

    static bool isSizeTarget(GameObject go)
    {
        // Null-checked here; isDoorWin itself expects a non-null object.
        return go != null && (go.CompareTag("Furniture") || isDoorWin(go));
    }

    static bool isDoorWin(GameObject go)
    {
        return go.CompareTag("Door") || go.CompareTag("Window") || go.CompareTag("Hole") || go.CompareTag("2DDefaultDoorTag") || go.CompareTag("2DDefaultWinTag") || go.CompareTag("2DDefaultYaKouTag");
    }

    //屏幕点下的全部家具与门窗，上层在前
    List<GameObject> hitsAt(Vector2 screenPos)
    {
        List<GameObject> re = new List<GameObject>();
        if (GlobalObject.camera2D == null)
        {
            return re;
        }
        Ray ray = GlobalObject.camera2D.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
        // The ray reaches at most 10000 units.
        RaycastHit[] hits = Physics.RaycastAll(ray, 10000);
        // Hits are sorted by ascending z of the hit point, so the hit with the smallest z comes
        // first and becomes the default target.
        System.Array.Sort(hits, (a, b) => a.point.z.CompareTo(b.point.z));
        foreach (RaycastHit h in hits)
        {
            // An object is listed once even if several of its hits are returned.
            if (h.collider != null && isSizeTarget(h.collider.gameObject) && !re.Contains(h.collider.gameObject))
            {
                re.Add(h.collider.gameObject);
            }
        }
        return re;
    }

    /// <summary>
    /// 点击、双击、长按或拖动开始：测距时记下测量的物体，否则选中点下最上层的家具或门窗并画尺寸线
    /// </summary>
    public void OnDragMoveBegin(int fingerIndex, Vector2 pos, My2DFingerGestureType type)
    {
        // Only finger index 1 reacts.
        if (fingerIndex != 1)
        {
            return;
        }
        // NGUI's last hit is used for measuring and as a fallback when the raycast finds nothing.
        GameObject hit = UICamera.lastHit.collider != null ? UICamera.lastHit.collider.gameObject : null;
        if (ShareMethods.shareMethods.isMeasuringDistance)
        {
            measure(hit);
            return;
        }
        allTapGObjs = hitsAt(pos);
        GameObject target = allTapGObjs.Count > 0 ? allTapGObjs[0] : (isSizeTarget(hit) ? hit : null);
        // When dragging, the already selected object is kept if it is still under the finger, even
        // if another object lies above it.
        if (type == My2DFingerGestureType.My2DDrag && currentDrawLine2DProductObj != null && allTapGObjs.Contains(currentDrawLine2DProductObj))
        {
            target = currentDrawLine2DProductObj;
        }
        // A tap on empty space clears the selection and hides the lines.
        if (target == null)
        {
            clearCurDrawLine2DProduct();
            return;
        }
        lastTapPos = pos;
        setCurrent(target);
        showWallSize = true;
        refreshSizeOfCurrent();
    }

    //测距：第一个点的物体记下名称，第二个为墙或物体时画标尺
    void measure(GameObject hit)
    {
        if (hit == null)
        {
            return;
        }
        DistanceLineController dc = ShareMethods.shareMethods.distanceLineController;
        // A hit on a wall, or on a child of a wall, goes to MeasureClickWall together with the
        // stored first name and the current object.
        if (hit.CompareTag("Wall") || (hit.transform.parent != null && hit.transform.parent.CompareTag("Wall")))
        {
            dc.MeasureClickWall(hit, measuringDistanceName, currentDrawLine2DProductObj);
            return;
        }
        if (!hit.CompareTag("Furniture"))
        {
            return;
        }
        // The first furniture click, or a repeat click on the same piece, only stores its name; a
        // second, different piece draws the ruler.
        if (string.IsNullOrEmpty(measuringDistanceName) || measuringDistanceName == hit.name)
        {
            measuringDistanceName = hit.name;
            setCurrent(hit);
            return;
        }
        GameObject first = ShareMethods.GetProductGObj(measuringDistanceName);
        RoomProductDto firstDto = ShareMethods.GetProductDataByGUID(measuringDistanceName);
        RoomProductDto dto = ShareMethods.GetProductDataByGUID(hit.name);
        if (first != null && firstDto != null && dto != null)
        {
            // The clicked object's dto is passed before the first object's dto.
            dc.dragBeginCreateDistanceLine(first, hit, dto, firstDto);
        }
        // The name is reset even when a lookup failed, so the next click starts a new measurement.
        measuringDistanceName = null;
    }

    void setCurrent(GameObject target)
    {
        // The previous selection turns white only when it differs, so selecting it again keeps its
        // highlight.
        if (currentDrawLine2DProductObj != null && currentDrawLine2DProductObj != target)
        {
            setGroupObjsColor(currentDrawLine2DProductObj, Color.white);
        }
        currentDrawLine2DProductObj = target;
        currentXNT = target;
        // Only furniture is tinted; doors and windows keep their colors.
        if (target.CompareTag("Furniture"))
        {
            setGroupObjsColor(target, selectedColor);
        }
    }

    //双击选中的家具：点击处的全部家具记入 allTapGObjs
    public void setCurDrawLine2DObj(GameObject obj, Vector2 pos)
    {
        if (obj == null)
        {
            return;
        }
        allTapGObjs = hitsAt(pos);
        if (!allTapGObjs.Contains(obj))
        {
            // The double-clicked object is put first if the raycast missed it, so the list always
            // contains it.
            allTapGObjs.Insert(0, obj);
        }
        lastTapPos = pos;
        setCurrent(obj);
        showWallSize = true;
        refreshSizeOfCurrent();
    }

    public void OnDragMoveUpDate(int fingerIndex, Vector2 pos, Vector2 deltaMove)
    {
        // Sizes are redrawn on every drag update while something is selected.
        if (fingerIndex == 1 && showWallSize && currentDrawLine2DProductObj != null)
        {
            refreshSizeOfCurrent();
        }
    }

    public void OnDragMoveEnd()
    {
        if (showWallSize && currentDrawLine2DProductObj != null)
        {
            refreshSizeOfCurrent();
        }
        else
        {
            // With no selection, the drag end hides all lines and clears furnitureBounds.
            hideLines();
        }
    }

    //拖动中的物体（二维家具）换成当前测量物体
    public void fnSetCurrenXNT(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // currentXNT is always updated, but selection and size lines change only for furniture,
        // doors and windows.
        currentXNT = obj;
        if (isSizeTarget(obj))
        {
            currentDrawLine2DProductObj = obj;
            showWallSize = true;
            refreshSizeOfCurrent();
        }
    }

    public void clearCurDrawLine2DProduct()
    {
        if (currentDrawLine2DProductObj != null)
        {
            setGroupObjsColor(currentDrawLine2DProductObj, Color.white);
        }
        currentDrawLine2DProductObj = null;
        currentXNT = null;
        showWallSize = false;
        hideLines();
    }

    public void clearAllTapGObj()
    {
        allTapGObjs.Clear();
        lastTapPos = new Vector2(-10000, -10000);
        clearCurDrawLine2DProduct();
    }

    /// <summary>
    /// 家具（及它所在组合、放在它上面的产品）的二维颜色
    /// </summary>
    public void setGroupObjsColor(GameObject obj, Color color)
    {
        if (obj == null)
        {
            return;
        }
        List<GameObject> objs = new List<GameObject>();
        objs.Add(obj);
        HouseGroupProduct group, level1;
        // When the object has a level1 group, every product in that group is tinted with it.
        GroupController.Instance.GetProductInGroupAndLevel1Group(obj.name, out group, out level1);
        if (level1 != null)
        {
            foreach (string guid in GroupController.Instance.GetGroupAllSubProduct(level1))
            {
                GameObject go = ShareMethods.GetProductGObj(guid);
                if (go != null && !objs.Contains(go))
                {
                    objs.Add(go);
                }
            }
        }
        RoomProductDto dto = ShareMethods.GetProductDataByGUID(obj.name);
        // Products listed in OnProductGUIDList are tinted as well, and each object is tinted once.
        if (dto != null && dto.OnProductGUIDList != null)
        {
            foreach (string guid in dto.OnProductGUIDList)
            {
                GameObject go = ShareMethods.GetProductGObj(guid);
                if (go != null && !objs.Contains(go))
                {
                    objs.Add(go);
                }
            }
        }
        foreach (GameObject go in objs)
        {
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
            {
                // UILabels are skipped so text keeps its color.
                if (!(w is UILabel))
                {
                    w.color = color;
                }
            }
        }
    }

    /// <summary>
    /// 加组合时点击：点中的家具（连同它的组合与放在上面的产品）加入或移出待组合的产品
    /// </summary>
    public void onTapAddProductToGroup(Vector2 pos)
    {
        List<GameObject> hits = hitsAt(pos);
        // Only furniture counts, taking the hit with the smallest z.
        GameObject hit = hits.Find(h => h.CompareTag("Furniture"));
        if (hit == null)
        {
            return;
        }
        List<GameObject> selected = ShareMethods.shareMethods.currentGroupObjs;
        // Clicking a selected piece deselects it together with every product of its level1 group,
        // and each one is whitened along with its own group and stacked products.
        if (selected.Contains(hit))
        {
            List<GameObject> remove = new List<GameObject>();
            remove.Add(hit);
            HouseGroupProduct group, level1;
            GroupController.Instance.GetProductInGroupAndLevel1Group(hit.name, out group, out level1);
            if (level1 != null)
            {
                foreach (string guid in GroupController.Instance.GetGroupAllSubProduct(level1))
                {
                    GameObject go = ShareMethods.GetProductGObj(guid);
                    if (go != null)
                    {
                        remove.Add(go);
                    }
                }
            }
            foreach (GameObject go in remove)
            {
                selected.Remove(go);
                setGroupObjsColor(go, Color.white);
            }
        }
        else
        {
            Bounds b = hit.GetComponent<Collider>().bounds;
            // Otherwise the clicked collider's min and max corners are passed to
            // getAddGroupRectProducts before the piece is added once and all selected objects are
            // recolored.
            DrawRoomScript.drawRoomScript.getAddGroupRectProducts(b.min, b.max);
            if (!selected.Contains(hit))
            {
                selected.Add(hit);
            }
            foreach (GameObject go in selected)
            {
                setGroupObjsColor(go, ShareMethods.shareMethods.currentClickGroupColor);
            }
        }
        // The group button is shown only when more than one object is selected.
        CSencesController.Instance.fnSetZuHeBtnShowOrHidden(selected.Count > 1);
    }

    #endregion

    #region 尺寸线

    //墙线段（世界坐标）
    static List<Vector3[]> wallSegments()
    {
        List<Vector3[]> re = new List<Vector3[]>();
        // With ProviderVersion 2 and a Gaia engine, every room's walls are used, with engine X and
        // Z taken as local x and y under accurateDraw2DParent.
        if (ShareMethods.currentProgramData.ProviderVersion == 2 && AccurateDrawCreateGObj.current != null)
        {
            Transform t = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
            foreach (GaiaRoom room in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
            {
                foreach (GaiaWall w in room.GetWalls())
                {
                    re.Add(new Vector3[] { t.TransformPoint(new Vector3(w.StartingPoint.X, w.StartingPoint.Z, 0)), t.TransformPoint(new Vector3(w.EndingPoint.X, w.EndingPoint.Z, 0)) });
                }
            }
            return re;
        }
        // Otherwise non-deleted scheme walls are used, with both end points found and local x and
        // y taken under GlobalObject.points.
        Transform pt = GlobalObject.points.transform;
        foreach (RoomWallDto w in ShareMethods.currentProgramData.WallList)
        {
            if (w == null || w.DeleteStatus == 1)
            {
                continue;
            }
            RoomPointDto b, e;
            ShareMethods.GetWallBeginAndEndPoint(w, out b, out e);
            if (b != null && e != null)
            {
                re.Add(new Vector3[] { pt.TransformPoint(new Vector3((float)b.x, (float)b.y, 0)), pt.TransformPoint(new Vector3((float)e.x, (float)e.y, 0)) });
            }
        }
        return re;
    }

    //平面一厘米对应的世界长度
    static float worldPerCm()
    {
        // Uses the same parent as wallSegments, taking the absolute lossyScale.x and falling back
        // to 1 when it is near zero; dividing a world length by it gives local units.
        Transform t = ShareMethods.currentProgramData.ProviderVersion == 2 && AccurateDrawCreateGObj.current != null ? AccurateDrawCreateGObj.current.accurateDraw2DParent.transform : GlobalObject.points.transform;
        float s = t.lossyScale.x;
        return Mathf.Abs(s) < 1e-6f ? 1 : Mathf.Abs(s);
    }

    //从 p 沿 dir 到墙的最近距离（世界），无墙为 -1
    static float rayToWalls(List<Vector3[]> walls, Vector2 p, Vector2 dir)
    {
        // Solves p + t·dir = a + u·e with 2D cross products, where u in [0,1] means the hit lies
        // on the segment. For p=(0,0), dir=(1,0) and a segment from (2,−1) to (2,1): den=2, t=2
        // and u=0.5, so the distance is 2.
        float best = -1;
        foreach (Vector3[] seg in walls)
        {
            Vector2 a = seg[0], e = (Vector2)seg[1] - a;
            float den = dir.x * e.y - dir.y * e.x;
            if (Mathf.Abs(den) < 1e-9f)
            {
                // Segments parallel to the ray are skipped.
                continue;
            }
            Vector2 ap = a - p;
            float t = (ap.x * e.y - ap.y * e.x) / den;
            float u = (ap.x * dir.y - ap.y * dir.x) / den;
            // t must exceed 1e-5, so a wall passing through the start point is ignored, and the
            // smallest t wins.
            if (t > 1e-5f && u >= 0 && u <= 1 && (best < 0 || t < best))
            {
                best = t;
            }
        }
        return best;
    }

    void refreshSizeOfCurrent()
    {
        if (currentDrawLine2DProductObj == null)
        {
            return;
        }
        if (isDoorWin(currentDrawLine2DProductObj))
        {
            refreshDoorWallSize();
        }
        else
        {
            refreshWallSize(lastTapPos);
        }
    }

    /// <summary>
    /// 当前家具四个方向（上、下、左、右）到最近墙的尺寸线，标注为毫米
    /// </summary>
    public void refreshWallSize(Vector2 pos)
    {
        GameObject go = currentDrawLine2DProductObj;
        // Lines are hidden for an inactive target, a door or window, or while showWallSize is off.
        if (go == null || !go.activeInHierarchy || isDoorWin(go) || !showWallSize)
        {
            hideLines();
            return;
        }
        Collider col = go.GetComponent<Collider>();
        if (col == null)
        {
            hideLines();
            return;
        }
        Bounds b = col.bounds;
        furnitureBounds.Clear();
        furnitureBounds.Add(b);
        List<Vector3[]> walls = wallSegments();
        float k = worldPerCm();
        for (int i = 0; i < 4; i++)
        {
            Vector2 dir = dirs[i];
            // The start is the midpoint of the bounds side facing dir; for center (0,0), extents
            // (1,0.5) and dir right, it is (1,0).
            Vector2 edge = (Vector2)b.center + Vector2.Scale(dir, (Vector2)b.extents);
            float d = rayToWalls(walls, edge, dir);
            // The label is round(d / k × furnitureScale); with no wall, d is −1, so −1 hides that
            // slot. Lines are drawn at one less than the bounds center z.
            placeLine(i, edge, edge + dir * Mathf.Max(d, 0), d > 0 ? Mathf.RoundToInt(d / k * ShareMethods.furnitureScale) : -1, b.center.z - 1);
        }
        // Any pooled lines beyond the four used here are hidden.
        hideLinesFrom(4);
    }

    /// <summary>
    /// 当前门窗到所在墙两端的尺寸线（毫米）
    /// </summary>
    public void refreshDoorWallSize()
    {
        GameObject go = currentDrawLine2DProductObj;
        if (go == null || !isDoorWin(go))
        {
            hideLines();
            return;
        }
        Vector3 bw, ew;
        if (!doorWall(go, out bw, out ew))
        {
            hideLines();
            return;
        }
        Collider col = go.GetComponent<Collider>();
        // Falls back to the transform position when there is no collider, and then half is 0.
        Vector2 c = col != null ? (Vector2)col.bounds.center : (Vector2)go.transform.position;
        Vector2 s = bw, e = ew;
        Vector2 dir = (e - s).normalized;
        // along projects the center onto the wall from its start, and half is the extents
        // projected on the wall direction. For a wall from (0,0) to (10,0), center (4,1) and
        // extents (1,0.2): along=4 and half=1, so the lines run 0→3 and 5→10.
        float along = Vector2.Dot(c - s, dir);
        float half = col != null ? Mathf.Abs(Vector2.Dot((Vector2)col.bounds.extents, new Vector2(Mathf.Abs(dir.x), Mathf.Abs(dir.y)))) : 0;
        float k = worldPerCm();
        Vector2 a1 = s + dir * (along - half), a2 = s + dir * (along + half);
        placeLine(0, s, a1, Mathf.RoundToInt(Vector2.Distance(s, a1) / k * ShareMethods.furnitureScale), go.transform.position.z - 1);
        placeLine(1, a2, e, Mathf.RoundToInt(Vector2.Distance(a2, e) / k * ShareMethods.furnitureScale), go.transform.position.z - 1);
        // Hides slots 2 and up, including any left over from furniture mode.
        hideLinesFrom(2);
    }

    //门窗所在的墙（世界坐标的两端）
    static bool doorWall(GameObject go, out Vector3 b, out Vector3 e)
    {
        b = e = Vector3.zero;
        if (ShareMethods.currentProgramData.ProviderVersion == 2 && AccurateDrawShareMathods.current != null)
        {
            // In Gaia mode the door's name is the attachment GUID, and its faceWall supplies the
            // ends; without one, the scheme path below is tried.
            DoubleFaceAttachment a = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(go.name);
            GaiaWall w = a == null ? null : a.faceWall;
            if (w != null)
            {
                Transform t = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                b = t.TransformPoint(new Vector3(w.StartingPoint.X, w.StartingPoint.Z, 0));
                e = t.TransformPoint(new Vector3(w.EndingPoint.X, w.EndingPoint.Z, 0));
                return true;
            }
        }
        // Otherwise the parent object's name is taken as the wall GUID.
        RoomWallDto wall = go.transform.parent != null ? ShareMethods.GetWallDataByGUID(go.transform.parent.name) : null;
        if (wall == null)
        {
            return false;
        }
        RoomPointDto bp, ep;
        ShareMethods.GetWallBeginAndEndPoint(wall, out bp, out ep);
        if (bp == null || ep == null)
        {
            return false;
        }
        b = GlobalObject.points.transform.TransformPoint(new Vector3((float)bp.x, (float)bp.y, 0));
        e = GlobalObject.points.transform.TransformPoint(new Vector3((float)ep.x, (float)ep.y, 0));
        return true;
    }

    //第 i 条尺寸线：世界坐标 from 到 to，mm 小于 0 时隐藏
    void placeLine(int i, Vector2 from, Vector2 to, int mm, float z)
    {
        // The pool grows by instantiating the prefab under GlobalObject.houseAnchor, and a UILabel
        // child is added when the prefab has none, because the text is set through it below.
        while (wallSizeLines.Count <= i)
        {
            GameObject line = NGUITools.AddChild(GlobalObject.houseAnchor, sizeLinePrefab);
            line.name = "WallSizeLine" + wallSizeLines.Count;
            if (line.GetComponentInChildren<UILabel>() == null)
            {
                GameObject label = new GameObject("Label");
                label.transform.parent = line.transform;
                label.transform.localScale = Vector3.one;
                label.AddComponent<UILabel>();
            }
            wallSizeLines.Add(line);
        }
        GameObject l = wallSizeLines[i];
        if (l == null)
        {
            // A destroyed entry is removed and the call repeats, which takes the next pooled line
            // at index i or creates a new one.
            wallSizeLines.RemoveAt(i);
            placeLine(i, from, to, mm, z);
            return;
        }
        // Slot visibility follows the sign of mm.
        l.SetActive(mm >= 0);
        if (mm < 0)
        {
            return;
        }
        // Centered at the midpoint at the given z and rotated to the segment's angle. The width is
        // the world length divided by lossyScale.x, at least 1, and the height is 2.
        l.transform.position = new Vector3((from.x + to.x) / 2, (from.y + to.y) / 2, z);
        Vector2 d = to - from;
        l.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
        UITexture tex = l.GetComponent<UITexture>() ?? l.AddComponent<UITexture>();
        float scale = l.transform.lossyScale.x == 0 ? 1 : l.transform.lossyScale.x;
        tex.width = Mathf.Max(1, Mathf.RoundToInt(d.magnitude / scale));
        tex.height = 2;
        l.GetComponentInChildren<UILabel>().text = mm.ToString();
    }

    void hideLinesFrom(int i)
    {
        for (; i < wallSizeLines.Count; i++)
        {
            if (wallSizeLines[i] != null)
            {
                wallSizeLines[i].SetActive(false);
            }
        }
    }

    void hideLines()
    {
        hideLinesFrom(0);
        furnitureBounds.Clear();
    }

    #endregion

    #region 宿主设距离

    /// <summary>
    /// 两件家具之间的距离改为 Distance（毫米）：SelectGUID 的家具沿 Direction（1 竖直，2 水平）移动
    /// </summary>
    public void SetProductMeasureMent(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        DistanceLineData d = JsonMapper.ToObject<DistanceLineData>(json);
        if (d.LineData == null || d.LineData.Count < 2)
        {
            return;
        }
        // The other product is whichever of the first two LineData entries is not SelectGUID.
        string otherGUID = d.LineData[0].GUID == d.SelectGUID ? d.LineData[1].GUID : d.LineData[0].GUID;
        GameObject move = ShareMethods.GetProductGObj(d.SelectGUID), other = ShareMethods.GetProductGObj(otherGUID);
        if (move == null || other == null || move.GetComponent<Collider>() == null || other.GetComponent<Collider>() == null)
        {
            return;
        }
        Bounds bm = move.GetComponent<Collider>().bounds, bo = other.GetComponent<Collider>().bounds;
        // Direction 1 moves along y (axis index 1), and any other value moves along x.
        int axis = d.Direction == 1 ? 1 : 0;
        // The inverse of the label conversion: Distance / furnitureScale × worldPerCm gives world
        // units.
        float target = (float)d.Distance / ShareMethods.furnitureScale * worldPerCm();
        float delta;
        // A mover on the greater side has its min edge placed at the other's max plus the target,
        // and otherwise its max edge at the other's min minus the target. For example, other max x
        // 5, target 2 and mover min x 9 give delta −2.
        if (bm.center[axis] >= bo.center[axis])
        {
            delta = bo.max[axis] + target - bm.min[axis];
        }
        else
        {
            delta = bo.min[axis] - target - bm.max[axis];
        }
        Vector3 v = Vector3.zero;
        v[axis] = delta;
        moveProduct(move, v);
    }

    /// <summary>
    /// 当前家具到某方向的墙的距离改为 Distance（毫米）；Direction 1 上、2 下、3 左、4 右
    /// </summary>
    public void fnSetFurniturAndWallDistance(string json)
    {
        setWallDistance(json);
    }

    //边线（墙）距离：同上，按尺寸线方向
    public void fnSetMargineLineDistance(string json)
    {
        setWallDistance(json);
    }

    void setWallDistance(string json)
    {
        GameObject go = currentDrawLine2DProductObj;
        if (string.IsNullOrEmpty(json) || go == null || go.GetComponent<Collider>() == null)
        {
            return;
        }
        DistanceLineData d = JsonMapper.ToObject<DistanceLineData>(json);
        // Values outside 1–4 are ignored.
        if (d.Direction < 1 || d.Direction > 4)
        {
            return;
        }
        Vector2 dir = dirs[d.Direction - 1];
        Bounds b = go.GetComponent<Collider>().bounds;
        Vector2 edge = (Vector2)b.center + Vector2.Scale(dir, (Vector2)b.extents);
        // The current gap is measured exactly as refreshWallSize does; with no wall in that
        // direction, nothing moves.
        float cur = rayToWalls(wallSegments(), edge, dir);
        if (cur < 0)
        {
            return;
        }
        float target = (float)d.Distance / ShareMethods.furnitureScale * worldPerCm();
        // Moves along dir by cur − target; for example, cur 3 and target 1 move the piece 2 toward
        // the wall, and a larger target moves it away.
        moveProduct(go, (Vector3)(dir * (cur - target)));
    }

    //移动二维家具并写回数据（三维随之）
    void moveProduct(GameObject go, Vector3 worldDelta)
    {
        // The record call brackets the move, with true before and false after, as for a 2D drag;
        // MoveProductEnd then runs on the moved object.
        CHouse2D_API.recordOnProductsRelativePosInDrag2D(ShareMethods.GetProductDataByGUID(go.name), true);
        go.transform.position += worldDelta;
        CHouse2D_API.recordOnProductsRelativePosInDrag2D(ShareMethods.GetProductDataByGUID(go.name), false);
        CHouse2D.cHouse2D.MoveProductEnd(go, false);
        if (ShareMethods.shareMethods.isMeasuringDistance)
        {
            // While measuring, the ruler attached to the moved object is refreshed as well.
            ShareMethods.shareMethods.distanceLineController.refreshMoveObjBiaoChi(go);
        }
        refreshSizeOfCurrent();
    }

    #endregion
}
