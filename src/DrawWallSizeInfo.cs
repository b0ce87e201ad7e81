/*
 * Shows a selected 3D object's bounds and four dimension lines from it to the walls of its room.
 * Tap selection sets currentXNT to the object that was hit, and currentObj to its level-1 group
 * node when one is found, otherwise to the same object. refreshLines takes the bounds and moves
 * them into plan units. It casts a ray from each side of the bounds up, down, left and right to
 * the nearest wall of the room around the centre. Each ray places a pooled line object with a
 * millimetre label. Drag callbacks redraw the lines only while isDragging is set, and
 * OnTapChooseEnd clears the selection state.
 */
using UnityEngine;
using System.Collections.Generic;
using GaiaDrawingEnginee;

/// <summary>
/// 三维中选中的家具、包脚线、吊顶分区、灯：选中框（currentXNT 的碰撞盒）与到所在房间墙的四条尺寸线（毫米），
/// 拖动时尺寸线跟随；微调时的距离数字
/// </summary>
public class DrawWallSizeInfo : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the instance that woke last.
    /// </summary>
    public static DrawWallSizeInfo current;

    /// <summary>
    /// refreshLines hides every line while this is false; tap selection turns it on, and the light,
    /// ceiling and deselect paths turn it off or leave it off.
    /// </summary>
    public static bool showWallSize;
    public static bool showObjectBounds;
    /// <summary>
    /// Pool of line objects indexed like dirs (0 up, 1 down, 2 left, 3 right), created when first
    /// needed by placeLine.
    /// </summary>
    public static List<GameObject> wallSizeLines = new List<GameObject>();
    public static OnWallLineJoint wallLineJoint = new OnWallLineJoint();
    /// <summary>
    /// Holds only the bounds last measured by refreshLines, and is cleared on deselect.
    /// </summary>
    public static List<Bounds> furnitureBounds = new List<Bounds>();

    /// <summary>当前选中的物体（组合时为组合节点）</summary>
    [HideInInspector] public GameObject currentObj;
    /// <summary>显示选中框的物体</summary>
    [HideInInspector] public GameObject currentXNT;
    [HideInInspector] public GameObject LoadingBOX;
    /// <summary>
    /// Set by OnTapChooseBoDaXian and cleared by OnTapChooseEnd.
    /// </summary>
    [HideInInspector] public bool isBoDaXianDrawLine;

    public GameObject wallSizeLinePrefab;
    public GameObject weiTiaoLabel;

    /// <summary>
    /// True only while a drag that began on the selected object is in progress.
    /// </summary>
    bool isDragging;

    /// <summary>
    /// Directions in plan space, where Vector2.y is world z.
    /// </summary>
    static readonly Vector2[] dirs = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };

    void Awake()
    {
        current = this;
    }

    #region 选中

    /// <summary>
    /// 点选：单击时选中命中的家具（在组合中时选中组合节点），双击时选中指针下的家具
    /// </summary>
    public void onTapChooseBegin(int touchType, Vector2 pos, GameObject hitGObj = null)
    {
        // Without a given object, a ray up to 10000 units from the 3D camera picks the first
        // collider under the pointer.
        if (hitGObj == null)
        {
            RaycastHit hit;
            if (GlobalObject.camera3D == null || !Physics.Raycast(GlobalObject.camera3D.ScreenPointToRay(new Vector3(pos.x, pos.y, 0)), out hit, 10000f))
            {
                return;
            }
            hitGObj = hit.collider.gameObject;
        }
        // Only objects with one of these four tags can be selected; anything else is ignored.
        if (!hitGObj.CompareTag("Furniture") && !hitGObj.CompareTag("3DDefaultYaKouTag") && !hitGObj.CompareTag("3DDefaultWinTag") && !hitGObj.CompareTag("3DDefaultDoorTag"))
        {
            return;
        }
        // Picking a different object first disables the previous object's collider and hides its
        // lines.
        if (currentXNT != null && currentXNT != hitGObj)
        {
            setCurrentXNTNull();
        }
        GameObject chosen = hitGObj;
        HouseGroupProduct group, level1;
        // The product id is the part of the object name before the first underscore; a scene
        // object named after the level-1 group's GUID becomes currentObj, while currentXNT stays
        // the hit object, so the lines measure the hit object.
        GroupController.Instance.GetProductInGroupAndLevel1Group(hitGObj.name.Split('_')[0], out group, out level1);
        if (level1 != null)
        {
            GameObject node = GameObject.Find(level1.GUID);
            if (node != null)
            {
                chosen = node;
            }
        }
        currentObj = chosen;
        currentXNT = hitGObj;
        BoxCollider box = hitGObj.GetComponent<BoxCollider>();
        if (box != null)
        {
            // setCurrentXNTNull disables this collider again only for Furniture-tagged objects.
            box.enabled = true;
        }
        showObjectBounds = true;
        showWallSize = true;
        refreshLines();
    }

    public void OnTapChooseBoDaXian(int touchType, GameObject hitGObj)
    {
        // Clears the previous selection first; showWallSize stays false, so no dimension lines are
        // drawn for this selection.
        OnTapChooseEnd();
        currentObj = hitGObj;
        currentXNT = hitGObj;
        isBoDaXianDrawLine = true;
    }

    public void OnTapChooseCeilingPartition(int touchType, GameObject hitGObj)
    {
        OnTapChooseEnd();
        currentObj = hitGObj;
        currentXNT = hitGObj;
        DrawCeilingPartition.current.currentChooseCeilingObj = hitGObj;
        showObjectBounds = true;
    }

    //选中灯时只显示灯的选中状态，不画墙的尺寸线
    public void OnTapChooseLight()
    {
        hideLines();
        showWallSize = false;
        showObjectBounds = true;
    }

    public void OnTapChooseLightEnd()
    {
        showObjectBounds = false;
        hideWeiTiao();
    }

    /// <summary>
    /// 取消选中：隐藏尺寸线与微调数字
    /// </summary>
    public void OnTapChooseEnd()
    {
        hideLines();
        hideWeiTiao();
        currentObj = null;
        isBoDaXianDrawLine = false;
        isDragging = false;
        showWallSize = false;
        showObjectBounds = false;
        furnitureBounds.Clear();
    }

    public void setCurrentXNTNull()
    {
        // Only Furniture-tagged objects with a BoxCollider get their collider disabled.
        if (currentXNT != null && currentXNT.CompareTag("Furniture") && currentXNT.GetComponent<BoxCollider>() != null)
        {
            currentXNT.GetComponent<BoxCollider>().enabled = false;
        }
        currentXNT = null;
        hideLines();
    }

    #endregion

    #region 拖动

    public void OnDragMoveBegin(int touchType, Vector2 pos, GameObject hitGObject)
    {
        // A drag counts when it starts on currentObj, on currentXNT or on a child of currentObj.
        isDragging = hitGObject != null && currentObj != null && (hitGObject == currentObj || hitGObject == currentXNT || hitGObject.transform.IsChildOf(currentObj.transform));
        if (isDragging)
        {
            refreshLines();
        }
    }

    public void OnDragMoveUpDate(int touchType, Vector2 pos, Vector2 deltaMove)
    {
        if (isDragging)
        {
            refreshLines();
        }
    }

    public void OnDragMoveEnd()
    {
        if (isDragging)
        {
            refreshLines();
        }
        isDragging = false;
    }

    #endregion

    #region 尺寸线

    //所在房间的墙线（平面厘米）
    static List<Vector2[]> roomWalls(Vector2 plan)
    {
        List<Vector2[]> re = new List<Vector2[]>();
        // With ProviderVersion 2 the rooms come from the drawing engine, and only closed rooms are
        // used; otherwise they come from RoomList. In both cases the walls of every room whose
        // outline gives false from isInPolygonOuterByVecs for the point are collected.
        if (ShareMethods.currentProgramData.ProviderVersion == 2 && AccurateDrawCreateGObj.current != null)
        {
            foreach (GaiaRoom room in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
            {
                List<Vector2> outline = AccurateDrawCreateGObj.RoomOutline(room);
                if (room.IsClosed && !ShareMethods.isInPolygonOuterByVecs(outline, plan))
                {
                    foreach (GaiaWall w in room.GetWalls())
                    {
                        re.Add(new Vector2[] { AccurateDrawCreateGObj.WallStart(w), AccurateDrawCreateGObj.WallEnd(w) });
                    }
                }
            }
            return re;
        }
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            // Null rooms and rooms with DeleteStatus 1 are skipped.
            if (room == null || room.DeleteStatus == 1 || ShareMethods.isInPolygonOuterByVecs(room.getRoomPointV2s(), plan))
            {
                continue;
            }
            foreach (string guid in room.WallGUIDList)
            {
                RoomWallDto w = ShareMethods.GetWallDataByGUID(guid);
                RoomPointDto b, e;
                if (w == null)
                {
                    continue;
                }
                // Walls whose start or end point cannot be found add no segment.
                ShareMethods.GetWallBeginAndEndPoint(w, out b, out e);
                if (b != null && e != null)
                {
                    re.Add(new Vector2[] { b.MyV2(), e.MyV2() });
                }
            }
        }
        return re;
    }

    /// <summary>
    /// Solves p + t·dir = seg[0] + u·e with 2D cross products and returns the smallest t that hits
    /// a segment, or -1 when none does; for p (0,0), dir up and a wall (-5,10)–(5,10): den = -10, t
    /// = 10, u = 0.5, giving 10.
    /// </summary>
    static float ray(List<Vector2[]> walls, Vector2 p, Vector2 dir)
    {
        float best = -1;
        foreach (Vector2[] seg in walls)
        {
            Vector2 e = seg[1] - seg[0];
            float den = dir.x * e.y - dir.y * e.x;
            // A segment parallel to the ray has no single crossing and is skipped.
            if (Mathf.Abs(den) < 1e-9f)
            {
                continue;
            }
            Vector2 ap = seg[0] - p;
            float t = (ap.x * e.y - ap.y * e.x) / den;
            float u = (ap.x * dir.y - ap.y * dir.x) / den;
            // t must be just above zero, so a wall passing through the start point itself does not
            // count; u in [0,1] keeps the hit inside the segment.
            if (t > 1e-4f && u >= 0 && u <= 1 && (best < 0 || t < best))
            {
                best = t;
            }
        }
        return best;
    }

    /// <summary>
    /// 选中物体的包围盒到所在房间四个方向墙的尺寸线（平面，离地为物体中高）
    /// </summary>
    void refreshLines()
    {
        // currentXNT is measured in preference to currentObj.
        GameObject go = currentXNT ?? currentObj;
        Bounds b;
        if (!showWallSize || go == null || !tryBounds(go, out b))
        {
            hideLines();
            return;
        }
        furnitureBounds.Clear();
        furnitureBounds.Add(b);
        // Bounds are multiplied by exceptNum into the plan units of the walls; placeLine divides
        // by it again to get back to world units.
        float k = ShareMethods.exceptNum;
        Vector2 center = new Vector2(b.center.x, b.center.z) * k;
        Vector2 ext = new Vector2(b.extents.x, b.extents.z) * k;
        List<Vector2[]> walls = roomWalls(center);
        for (int i = 0; i < 4; i++)
        {
            // The middle of the bounds side that faces direction i, such as (center.x, center.y +
            // ext.y) for up.
            Vector2 edge = center + Vector2.Scale(dirs[i], ext);
            float d = ray(walls, edge, dirs[i]);
            // With no wall hit, d is -1: the length is clamped to 0 and mm is -1, so placeLine
            // hides that line; otherwise the distance becomes rounded millimetres through
            // furnitureScale.
            placeLine(i, edge, edge + dirs[i] * Mathf.Max(0, d), b.center.y, d > 0 ? Mathf.RoundToInt(d * ShareMethods.furnitureScale) : -1);
        }
    }

    static bool tryBounds(GameObject go, out Bounds b)
    {
        b = new Bounds();
        // A collider on the object is used first, then one on a child, then a child renderer's
        // bounds; without any of these no lines are shown.
        Collider col = go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>();
        if (col != null)
        {
            b = col.bounds;
            return true;
        }
        Renderer r = go.GetComponentInChildren<Renderer>();
        if (r != null)
        {
            b = r.bounds;
            return true;
        }
        return false;
    }

    void placeLine(int i, Vector2 from, Vector2 to, float y, int mm)
    {
        // Grows the pool up to index i, and gives each new line a child label.
        while (wallSizeLines.Count <= i)
        {
            GameObject line;
            if (wallSizeLinePrefab != null)
            {
                line = Instantiate(wallSizeLinePrefab);
            }
            else
            {
                line = new GameObject();
                line.AddComponent<MeshFilter>();
                line.AddComponent<MeshRenderer>();
            }
            line.name = "3DWallSizeLine" + wallSizeLines.Count;
            GameObject label = new GameObject("Label");
            label.transform.parent = line.transform;
            label.AddComponent<UILabel>();
            wallSizeLines.Add(line);
        }
        GameObject l = wallSizeLines[i];
        // A destroyed entry is dropped from the pool and the call is repeated for the same index.
        if (l == null)
        {
            wallSizeLines.RemoveAt(i);
            placeLine(i, from, to, y, mm);
            return;
        }
        // A negative mm hides the line for that direction.
        l.SetActive(mm >= 0);
        if (mm < 0)
        {
            return;
        }
        float k = ShareMethods.exceptNum;
        Vector2 c = (from + to) / 2, d = to - from;
        // The line sits at the segment's midpoint at height y, turned about the vertical axis so
        // its x axis runs along the segment and stretched to its length; a plan offset of (0,10)
        // gives a yaw of -90°.
        l.transform.position = new Vector3(c.x / k, y, c.y / k);
        l.transform.eulerAngles = new Vector3(0, -Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg, 0);
        l.transform.localScale = new Vector3(d.magnitude / k, 0.01f, 0.01f);
        l.GetComponentInChildren<UILabel>().text = mm.ToString();
    }

    static void hideLines()
    {
        foreach (GameObject l in wallSizeLines)
        {
            if (l != null)
            {
                l.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 微调时的距离数字（毫米），放在三维点在屏幕上的位置
    /// </summary>
    public void setWeiTiaoNumAndPoint(int num, Vector3 point)
    {
        if (weiTiaoLabel == null || GlobalObject.camera3D == null)
        {
            return;
        }
        weiTiaoLabel.SetActive(true);
        UILabel label = weiTiaoLabel.GetComponent<UILabel>() ?? weiTiaoLabel.AddComponent<UILabel>();
        label.text = num.ToString();
        // The world point is projected to the screen by the 3D camera, then placed in the UI
        // camera's world at depth 0.
        Vector3 screen = GlobalObject.camera3D.WorldToScreenPoint(point);
        Camera ui = UICamera.mainCamera;
        if (ui != null)
        {
            weiTiaoLabel.transform.position = ui.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
        }
    }

    void hideWeiTiao()
    {
        if (weiTiaoLabel != null)
        {
            weiTiaoLabel.SetActive(false);
        }
    }

    #endregion
}
