/*
 * Drives the 2D floor-plan editor: it turns clicks into points and walls, shows a preview line and
 * area while drawing, builds and edits rectangle rooms, suggests paths that would close a room,
 * rebuilds wall meshes and length labels, and finds rooms again as the faces of a planar graph.
 * Most calls go through the shared singletons DrawRoomScript.drawRoomScript,
 * ShareMethods.currentProgramData, DrawHouseV2SenseController.Instance and the DORBERIX helpers,
 * so every edit changes both the Athena model and the RoomPointDto/RoomWallDto lists. A typical
 * click runs ClickedCreatePoint, then ReloadAllWall, then CreateWallGObj/changeWallGobjMesh for
 * each changed wall, then CycleAllLine to rebuild rooms, floors and ownership. Rectangle rooms
 * need CreateRectRoom, then UpDateRectRoom while the pointer moves, then EndRectRoom. State that
 * lives between calls includes the static current instance, AlertMeshVertices, ClosePaths, the
 * oldWalls mesh cache, oldRoomCount and the temporary rectangle walls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dest.Math;
using Newtonsoft.Json;
using LitJson;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 草图大师通用绘图类
/// 需求：草图引擎需要能够复制一套绘图逻辑代码
/// </summary>
public class DrawHouseImage : MonoBehaviour
{
    /// <summary>
    /// CycleAllLine creates this list if it is null and clears it both when it starts and when it
    /// finishes.
    /// </summary>
    [HideInInspector]
    public List<RoomDto> setRoomTypeList;   // 保存可能需要设置的房间属性集合值
    
    // 目的：前段测量拆分功能，当用户连续画墙时，需要能够保存跳转之前的数据
    private string lastPointIsNummAthenaJson;

    private float fFangDa = 1.5f;

    /// <summary>
    /// Chooses how GetWallLength measures a wall. CenterWall uses the distance between the two wall
    /// points; the other modes use vertices of the wall outline.
    /// </summary>
    private DrawRoomScript.WallMarkingLine wallMarkingLineType = DrawRoomScript.WallMarkingLine.CenterWall;   // 默认中线尺寸
    /// <summary>
    /// The four temporary RoomWallDto built by CreateRectRoom. UpDateRectRoom redraws only these,
    /// and EndRectRoom takes them out of WallList and deletes their objects before the final walls
    /// are made.
    /// </summary>
    private List<RoomWallDto> drawRoomFourWallList = new List<RoomWallDto>();

    /// <summary>
    /// Used by changeNewRoomFloorAndCeilTex to test whether two room polygons cross when at least
    /// one of them is not convex.
    /// </summary>
    private SweepLineAlg m_sweepLineAlg = new SweepLineAlg();

    //点击取点时的提示线段
    [HideInInspector]
    public GameObject DrawRoomAlertLine = null;   //用来当预设选中的物体
    //点击取点时的提示区域
    [HideInInspector]
    public GameObject DrawRoomAlertSpace = null;   //用来当预设选中的物体
    //移动取点时的提示
    public GameObject DrawRoomAlertPointMouse;
    /// <summary>
    /// Corners of the preview area, stored with the plan's y value in the z component, since
    /// ShowDrawTipByPoint_creatFloor reads x and z. ClickedCreatePoint appends one per click,
    /// RefreshPoints replaces the last one, and DestoryTip clears them all.
    /// </summary>
    public List<Vector3> AlertMeshVertices = new List<Vector3>();

    //存储房间的GUID
    [HideInInspector]
    public string _lastRoomGuid = string.Empty;

    /// <summary>
    /// When true, ShowDrawTipByPoint_AlertPoint shows the marker that follows the pointer and keeps
    /// it at the same size on screen.
    /// </summary>
    [HideInInspector]
    public bool showDrawTip = false;

    public bool HaveGuideLIne = false;

    /// <summary>
    /// Closing-path suggestions now on screen. RefreshSuggestionClosingPath clears their markers
    /// before it computes new ones, and CycleAllLine clears them when drawing ends.
    /// </summary>
    public List<ClosePathDto> ClosePaths = null;
    /// <summary>
    /// Set by CreateRectRoom from addAthenaPoints. It tells EndRectRoom whether point1 was created
    /// for this rectangle, so that point is removed and destroyed only if the rectangle made it.
    /// </summary>
    private bool isNewPoint = false;

    /// <summary>
    /// Cache of the last outline built for each wall, keyed by wall GUID. ReloadAllWall compares
    /// against it to skip rebuilding wall meshes whose vertices have not moved, and drops entries
    /// for deleted walls.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, OldWallPointDto> oldWalls = new Dictionary<string, OldWallPointDto>();

    /// <summary>
    /// Count of live rooms after the last full CycleAllLine. When a pass finds more rooms than this
    /// while isDrawRoom is set, drawing mode ends.
    /// </summary>
    private int oldRoomCount = 0;

    /// <summary>
    /// Static handle to the component, set in Awake. If several instances exist, the one that woke
    /// last is kept.
    /// </summary>
    public static DrawHouseImage current = null;

    void Awake()
    {
        current = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// 监听拖拽边缘事件
    /// </summary>
    public void ListenDragAtEdgeEvent()
    {
        // Pans the plan when the pointer is within 60 pixels of a screen edge. The anchor moves
        // the other way from the pointer by 10 units divided by the anchor scale, so at scale 2 a
        // step is 5 local units.
        float _offsetX = 0;
        float _offsetY = 0;

        // The divisor is kept at 1 or more, so when zoomed out (scale 0.5) the step stays at 10
        // instead of growing to 20.
        float _fixedNum = (GlobalObject.houseAnchor.transform.localScale.x < 1) ? 1 : GlobalObject.houseAnchor.transform.localScale.x;


        // Pointer near the right edge gives a negative x offset, which moves the plan left and
        // shows more of its right side. The left-edge case does the opposite.
        if (Input.mousePosition.x > Screen.width - 60)
        {
            _offsetX = -10f / _fixedNum;
        }
        else if (Input.mousePosition.x < 60)
        {
            _offsetX = 10f / _fixedNum;
        }

        // Works the same way on the vertical axis. A corner can set both offsets in one call.
        if (Input.mousePosition.y > Screen.height - 60)
        {
            _offsetY = -10f / _fixedNum;
        }
        else if (Input.mousePosition.y < 60)
        {
            _offsetY = 10f / _fixedNum;
        }

        Vector3 _localPos = GlobalObject.houseAnchor.transform.localPosition;

        GlobalObject.houseAnchor.transform.localPosition = new Vector3(_localPos.x + _offsetX, _localPos.y + _offsetY, _localPos.z);
        // The background anchor copies the new position so the underlay stays lined up with the
        // plan.
        DrawRoomScript.drawRoomScript.BGanchor.transform.localPosition = GlobalObject.houseAnchor.transform.localPosition;
    }

    /// time:2015-07-17 18：01
    /// desc:显示提示
    /// 
    public void ShowDrawTipByPoint(bool IsUpdate, Vector2 MousePoint)
    {
        // The magnifier follows the pointer at z -200, in front of the plan, but only while it is
        // active.
        if(DrawRoomScript.drawRoomScript != null && DrawRoomScript.drawRoomScript.magnifierObj != null && DrawRoomScript.drawRoomScript.magnifierObj.activeSelf)
        {//伸缩放大镜  
            DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(MousePoint.x, MousePoint.y, -200);
        }

        //改变产品的判断
        ShowDrawTipByPoint_creatWall(IsUpdate, MousePoint);
        // The area preview is refreshed after the line preview. Both read the same pointer
        // position.
        ShowDrawTipByPoint_creatFloor(IsUpdate, MousePoint);

        // A raycast that hits the closing button, or a pointer over the PC canvas UI, hides both
        // previews so they do not draw under the controls.
        if (GlobalObject.camera2D != null)
        {
            // 从鼠标点击位置发射出一条射线，用与判断射线所碰撞的对象
            Ray _ray = GlobalObject.camera2D.ScreenPointToRay(Input.mousePosition);
            RaycastHit _hit;
            Physics.Raycast(_ray, out _hit);

            // GetOverUI returns the first graphic the canvas raycaster hits, so any UI element
            // under the pointer counts here.
            if ((_hit.transform != null && _hit.transform.tag == "ClosingBtn") || (ShareMethods.shareMethods != null && ShareMethods.shareMethods.PCCanvasGObj != null && GetOverUI(ShareMethods.shareMethods.PCCanvasGObj) != null))
            {
                if (DrawRoomAlertLine != null)
                {
                    DrawRoomAlertLine.SetActive(false);
                }
                if (DrawRoomAlertSpace != null)
                {
                    DrawRoomAlertSpace.SetActive(false);
                }
            }
        }


        //创建提示点
        ShowDrawTipByPoint_AlertPoint(IsUpdate, MousePoint);

        //移动端拖动线头创建
        ShowDrawTipByPoint_Mobile(IsUpdate, MousePoint);
    }


    /// <summary>
    /// The preview line is created once, as a child of the wall layer with its own grey material,
    /// after a last point exists. With IsUpdate it runs from the last point to the pointer; without
    /// it, it is hidden.
    /// </summary>
    private void ShowDrawTipByPoint_creatWall(bool IsUpdate, Vector2 MousePoint)
    {
        if (DORBERIX.DrawRoom.lastPoint != null && DrawRoomAlertLine == null)
        {
            DrawRoomAlertLine = NGUITools.AddChild(GlobalObject.lines, DrawRoomScript.drawRoomScript.wallPrefab);
            DrawRoomAlertLine.name = "DrawRoomAlertLine";
            DrawRoomAlertLine.GetComponent<Renderer>().material = new Material(Shader.Find("Diffuse"));
            DrawRoomAlertLine.GetComponent<Renderer>().material.color = new Color(0.8f, 0.8f, 0.8f, 0.8f);
        }

        // Once drawing has no last point, the existing line is left in whatever state it had; it
        // is not hidden here.
        if (DrawRoomAlertLine != null && DORBERIX.DrawRoom.lastPoint != null)
        {
            if (IsUpdate)
            {
                DrawRoomAlertLine.SetActive(true);
                Vector2 _p = DORBERIX.DrawRoom.lastPoint.toVector2();
                DragPoingOrWall.current.createTempLine(DrawRoomAlertLine, _p, MousePoint);
            }
            else
            {
                DrawRoomAlertLine.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 画提示区域
    /// </summary>
    private void ShowDrawTipByPoint_creatFloor(bool IsUpdate, Vector2 MousePoint)
    {
        // The area preview is created once at least two corners exist. It sits at z -50 and is
        // rotated -90 degrees about X, which maps a vertex (x, 0, z) to (x, z, 0) in the anchor's
        // plane.
        if (AlertMeshVertices.Count >= 2 && DrawRoomAlertSpace == null)
        {
            DrawRoomAlertSpace = NGUITools.AddChild(GlobalObject.houseAnchor, DrawRoomScript.drawRoomScript.floorPrefab);
            DrawRoomAlertSpace.name = "DrawRoomAlertSpace";
            DrawRoomAlertSpace.transform.localPosition = new Vector3(0, 0, -50);
            DrawRoomAlertSpace.transform.rotation = Quaternion.Euler(-90, 0, 0);
            // A transparent diffuse at 30 percent alpha lets walls and the underlay show through
            // the preview.
            DrawRoomAlertSpace.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
            DrawRoomAlertSpace.GetComponent<Renderer>().material.color = new Color(0.6f, 0.6f, 0.6f, 0.3f);

        }

        if (DrawRoomAlertSpace != null)
        {
            DrawRoomAlertSpace.SetActive(true);
            List<Vector2> _v2s = new List<Vector2>();
            List<Vector3> _v3s = new List<Vector3>();
            // Every stored corner goes into two lists: x and z for triangulation, and (x, 0, z)
            // for the mesh, which the rotation turns into plan coordinates.
            foreach (Vector3 _item in AlertMeshVertices)
            {

                _v2s.Add(new Vector2(_item.x, _item.z));
                _v3s.Add(new Vector3(_item.x, 0, _item.z));
            }

            if (IsUpdate)
            {
                // With IsUpdate the pointer becomes a final, temporary corner, so the shaded area
                // follows the cursor. Without it only the placed corners are drawn.
                _v2s.Add(new Vector2(MousePoint.x, MousePoint.y));
                _v3s.Add(new Vector3(MousePoint.x, 0, MousePoint.y));
            }
            Vector3[] _WallMeshPoints = _v3s.ToArray();
            int[] _wallTris = new int[0];
            //重新计算
            _wallTris = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(_v2s.ToArray());

            // On Windows the mesh is left alone when the new vertex array would be shorter than
            // the one already in the mesh. On other devices it is always replaced.
            if (!(ShareMethods.curDeviceType == MyDeviceType.Windows &&
                _WallMeshPoints.Length < DrawRoomAlertSpace.GetComponent<MeshFilter>().mesh.vertices.Length))
            {
                // Vertices are set before triangles, so the new triangle indices are checked
                // against the new vertex array.
                DrawRoomAlertSpace.GetComponent<MeshFilter>().mesh.vertices = _WallMeshPoints;
                DrawRoomAlertSpace.GetComponent<MeshFilter>().mesh.triangles = _wallTris;
                DrawRoomAlertSpace.GetComponent<MeshFilter>().mesh.RecalculateBounds();
                DrawRoomAlertSpace.GetComponent<MeshFilter>().mesh.RecalculateTangents();
            }
        }
    }

    /// time:2015-07-24 16：18 
    /// desc:提示点
    private void ShowDrawTipByPoint_AlertPoint(bool IsUpdate, Vector2 MousePoint)
    {
        // The pointer marker is shown, moved to the pointer at z -200, and scaled by the inverse
        // of the house parent scale, so at zoom 2 its scale is 0.5 and its screen size does not
        // change.
        if (showDrawTip && DrawRoomAlertPointMouse != null)
        {
            if (!DrawRoomAlertPointMouse.activeSelf)
            {
                DrawRoomAlertPointMouse.SetActive(true);
            }
            DrawRoomAlertPointMouse.transform.localPosition = new Vector3(MousePoint.x, MousePoint.y, -200);
            //修正其大小

            float scale = 1 / DrawRoomScript.drawRoomScript.houseAnParent.localScale.x;
            DrawRoomAlertPointMouse.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    /// <summary>
    /// 显示移动端拖动线头的提示
    /// </summary>
    /// <param name="IsUpdate"></param>
    /// <param name="MousePoint"></param>
    private void ShowDrawTipByPoint_Mobile(bool IsUpdate, Vector2 MousePoint)
    {
        // Mobile only. When the drag starts on a junction that joins exactly two walls and the
        // touch point lies on one of them, the last point and the drag dot are moved to the touch.
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
        {
            if (DORBERIX.DrawRoom.lastPoint != null)
            {
                if (DrawRoomScript.drawRoomScript.dragDotInLine)
                {//如果是在 两条线交叉点处 

                    bool pointCanDrag = false;

                    // With any number of walls other than two, pointCanDrag stays false and
                    // nothing moves.
                    if (DrawRoomScript.drawRoomScript.dragDotInLineDtos.Count == 2)
                    {
                        foreach (AthenaWall wall in DrawRoomScript.drawRoomScript.dragDotInLineDtos)
                        {
                            if (wall.pointInWall(MousePoint))
                            {
                                pointCanDrag = true;
                                break;
                            }
                        }
                    }

                    if (pointCanDrag)
                    {
                        if (DrawRoomScript.drawRoomScript.dragDotGObj != null)
                        {
                            Vector2 oldPosition = new Vector2(DragPoingOrWall.current.oldPosition.x, DragPoingOrWall.current.oldPosition.y);

                            int _overlapDifference = PlatformDefaultValue.overlapDifference;
                            // The model's last point is moved first, then the dot object, and then
                            // MovePoint spreads the move to the connected walls.
                            DORBERIX.DrawRoom.lastPoint.SetPointByXY(MousePoint.x, MousePoint.y);
                            DrawRoomScript.drawRoomScript.dragDotGObj.transform.localPosition = new Vector3(MousePoint.x, MousePoint.y, DrawRoomScript.drawRoomScript.dragDotGObj.transform.localPosition.z);
                            DrawRoomScript.drawRoomScript.MovePoint(DrawRoomScript.drawRoomScript.dragDotGObj, false, true);

                            //添加标记点
                            DragPoingOrWall.current.athena2DPointEdit.MarkDragV3(MousePoint.x, MousePoint.y);

                            // While the junction is being dragged, the line, area and pointer
                            // previews are hidden so they do not overlap the walls being moved.
                            if (DrawRoomAlertLine != null)
                            {
                                DrawRoomAlertLine.SetActive(false);
                            }

                            if (DrawRoomAlertSpace != null)
                            {
                                DrawRoomAlertSpace.SetActive(false);
                            }
                            if (DrawRoomAlertPointMouse != null)
                            {
                                DrawRoomAlertPointMouse.SetActive(false);
                            }
                        }


                    }
                }
            }
        }
    }

    /// <summary>
    /// 一键回退，清空数据
    /// </summary>
    public void DestoryTip()
    {
        // Clears the preview corners and destroys both preview objects. The fields are not set to
        // null, but once Unity has destroyed the objects they compare equal to null, so the next
        // call to ShowDrawTipByPoint builds new ones.
        AlertMeshVertices.Clear();
        if (DrawRoomAlertLine != null)
        {
            Destroy(DrawRoomAlertLine);
        }
        if (DrawRoomAlertSpace != null)
        {
            Destroy(DrawRoomAlertSpace);
        }
    }

    /// <summary>
    /// 一键回退，刷新提示点
    /// </summary>
    public void RefreshPoints(Vector3 newpoint)
    {
        //删除一个不需要的点
        if (AlertMeshVertices.Count > 0)
        {
            // Replaces the last preview corner with newpoint; with no corners it simply adds one.
            // The redraw uses IsUpdate false, so no pointer corner is added and the preview line
            // is hidden.
            ShareMethods.shareMethods.AddLogStrMessage("AlertMeshVertices.Count = " + AlertMeshVertices.Count);
            AlertMeshVertices.RemoveAt(AlertMeshVertices.Count - 1);
        }

        AlertMeshVertices.Add(newpoint);
        // Passes a zero vector, which is never used because IsUpdate is false for every helper
        // that reads the position.
        ShowDrawTipByPoint(false, new Vector2());
    }

    /// <summary>
    /// Raycasts the given canvas's GraphicRaycaster at the mouse position and returns the first
    /// hit's GameObject, or null when nothing is hit.
    /// </summary>
    public GameObject GetOverUI(GameObject canvas)
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();

        List<RaycastResult> results = new List<RaycastResult>();
        gr.Raycast(eventData, results);

        if (results.Count != 0)
        {
            return results[0].gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 相机屏幕坐标转换
    /// </summary>
    /// <returns></returns>
    public Vector2 ScreenPointControl()
    {
        // Turns the mouse position into houseAnchor-local coordinates, then snaps each axis on its
        // own to any plan point within 20 units. Later points override earlier ones. Example:
        // mouse (103, 47) with points (100, 200) and (300, 50) gives (100, 50).
        Vector3 _worldPos = GlobalObject.camera2D.ScreenToWorldPoint(Input.mousePosition);

        Vector3 _mousePos = GlobalObject.houseAnchor.transform.InverseTransformPoint(_worldPos);
        Vector2 _end = new Vector2(_mousePos.x, _mousePos.y);

        // When Points is empty, the mouse position is returned.
        Vector2 newEnd = _end;
        foreach (var item in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points)
        {
            if (item == null)
            {
                continue;
            }

            // A point's Z value is compared with the plan y, because Athena points keep the plan's
            // second axis in Z.
            if (Mathf.Abs(item.X - _end.x) <= 20f)
            {
                newEnd.x = item.X;
            }

            if (Mathf.Abs(item.Z - _end.y) <= 20f)
            {
                newEnd.y = item.Z;
            }
        }

        return newEnd;
    }

    /// <summary>
    /// 点击画点
    /// </summary>
    /// <param name="Position">点击位置</param>
    /// <param name="isMobileAnchor">true为定位锚点触发False为添加点、墙后触发</param>
    public void ClickedCreatePoint(Vector2 Position, bool isMobileAnchor)
    {
        // Handles one click while drawing walls. It snaps the position, gets or creates an Athena
        // point, adds walls from the previous point, records undo, refreshes the closing
        // suggestions, rebuilds walls and rooms when needed, and moves the selection.
        List<RoomWallDto> _newWalls = null;

        // Walls that carry doors, windows or holes are collected before any wall is split.
        // setDeleteWallDoorWinHole then snaps those openings again from the walls that ended up
        // deleted.
        if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            _newWalls = setOldDoorWinHoleWall();
        }

        // Becomes false on the first point of a chain; no undo record is written for that click.
        bool hasPointType = true;
        // Snapshot of the whole plan JSON before this click, used as the undo state.
        string tempAthenaJsonStr = DrawHouseV2SenseController.Instance.AthenaJsonStr;

        ShareMethods.shareMethods.AddLogStrMessage("ClickedCreatePoint begin");

        List<RoomWallDto> _addWallList = new List<RoomWallDto>();
        //点击位置v2化
        Vector2 _end = Position;
        Vector2 _end2 = _end;
        #region 取点逻辑

        // ConfirmPointPosition writes the adjusted click position into _end2; the original
        // position is kept in _end only for reference.
        DORBERIX.DrawRoom.ConfirmPointPosition(_end, out _end2);
        // z -15 is the depth used for every point object in this file.
        Vector3 _end3 = new Vector3(_end2.x, _end2.y, -15);

        // 创建起始点
        bool _isNewPoint = true;
        // addAthenaPoints gives back an existing point when the click lands on one. _isNewPoint
        // then chooses between the wall-creating branch and the existing-point branch.
        AthenaPoint startPoint = DORBERIX.FromPointToDo.addAthenaPoints(_end2.x, _end2.y, out _isNewPoint);

        // Every click adds a preview corner, even when it reuses an existing point.
        AlertMeshVertices.Add(startPoint.toVector3());

        // With no previous point, the snapshot is kept so that the undo record written on the next
        // click goes back to the state before this first point.
        if (DORBERIX.DrawRoom.lastPoint == null)
        {
            lastPointIsNummAthenaJson = tempAthenaJsonStr;
            hasPointType = false;
        }

        bool _needSetRoom = false;
        List<AthenaWall> _newAthenaWalls;

        // New point: CreateWall links it to the previous point and may split walls it falls on,
        // reporting through _isRedrew whether walls were drawn again.
        if (_isNewPoint)
        {
            bool _isRedrew = false;
            List<AthenaWall> _newCreateAthenaWallList = DORBERIX.DrawRoom.CreateWall(startPoint, out _isRedrew);

            // Mobile forces _isRedrew to false, so the room-combining step below always runs
            // there, and PointToPoint is called.
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
            {
                _isRedrew = false;
                DORBERIX.DrawRoom.PointToPoint();
            }

            // 组合型房间创建必须的逻辑
            List<AthenaWall> _newAthenaRooms = new List<AthenaWall>();
            // WallToWall builds the walls needed by combined rooms only when walls were created
            // and not redrawn. Union adds them without repeating walls already in the created
            // list.
            if (!_isRedrew && _newCreateAthenaWallList.Count > 0)
            {
                _newAthenaRooms = DORBERIX.DrawRect.WallToWall(_newCreateAthenaWallList);
            }

            if (_newAthenaRooms != null && _newAthenaRooms.Count > 0)
            {
                _newAthenaWalls = _newCreateAthenaWallList.Union(_newAthenaRooms).ToList();
            }
            else
            {
                _newAthenaWalls = _newCreateAthenaWallList;
            }

            // The room DTOs are rebuilt from the Athena model before point objects are hidden, so
            // deleted points already carry DeleteStatus 1.
            DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);

            // Point objects for points that CreateWall marked deleted, for example ones merged
            // into a wall, are hidden rather than destroyed.
            foreach (RoomPointDto point in ShareMethods.currentProgramData.PointList)
            {
                if (point == null)
                    continue;

                if (point.DeleteStatus == 1)
                {
                    GameObject _pGObj = ShareMethods.GetPointGObj(point);
                    if (_pGObj != null)
                    {
                        _pGObj.SetActive(false);
                    }
                }
            }

            // Rooms are recomputed only if this click actually created walls.
            if (_newAthenaWalls.Count > 0 && _newCreateAthenaWallList.Count > 0)
            {
                _needSetRoom = true;
            }
        }
        else
        {
            // Existing point: when it differs from the previous point and no wall joins them yet,
            // one wall is created and rooms are rebuilt. Clicking the same point again only moves
            // the selection.
            _newAthenaWalls = new List<AthenaWall>();

            // 如果点击第二个点和上一个绘制的点不是一个点，则根据获取过渡剖分
            if (DORBERIX.DrawRoom.lastPoint != null && DORBERIX.DrawRoom.lastPoint.GUID != startPoint.GUID)
            {
                AthenaWall _athenaWall2 = AthenaWall.GetWallByPoints(DORBERIX.DrawRoom.lastPoint.GUID, startPoint.GUID);
                if (_athenaWall2 == null)
                {
                    bool _isRedrew = false;
                    DORBERIX.DrawRoom.CreateWall(startPoint, out _isRedrew);
                    DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
                    _needSetRoom = true;
                }
            }


            // The highlight moves from the old origin point to the clicked point.
            // setPointSelectedStatus(false) restores the normal look of the old one first.
            if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
            {
                setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
                DrawRoomScript.drawRoomScript.gaOrigenPoint = ShareMethods.GetPointGObj(startPoint);
                if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                {
                    setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
                }
            }
            else
            {
                DrawRoomScript.drawRoomScript.gaOrigenPoint = ShareMethods.GetPointGObj(startPoint);
                if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                {
                    setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
                }
            }

        }
        #endregion

        // Holds the GUID of the previous last point (null on the first click), read before
        // RecordLastPoint replaces it; it is passed to the undo record.
        string currentAthenaJsonStr = null;
        if (DORBERIX.DrawRoom.lastPoint != null)
        {
            currentAthenaJsonStr = DORBERIX.DrawRoom.lastPoint.GUID;
        }
        // The previous point's GUID has to be read before this call, because RecordLastPoint makes
        // startPoint the last point.
        DORBERIX.DrawRoom.RecordLastPoint(startPoint);


        //刷新提示效果

        if (hasPointType)
        {
            // The first-point snapshot is used once and then cleared, so undo after the second
            // click removes both points. Later clicks use the snapshot taken at their own start.
            if (lastPointIsNummAthenaJson != null)
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.DrawRoomPoint, null, null, lastPointIsNummAthenaJson, currentAthenaJsonStr);
                lastPointIsNummAthenaJson = null;
            }
            else
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.DrawRoomPoint, null, null, tempAthenaJsonStr, currentAthenaJsonStr);
            }
        }

        // With isAddClosePoints the close-candidate list is added to and the flag is reset.
        // Otherwise suggestion markers are rebuilt from this point.
        if (DrawRoomScript.drawRoomScript.isAddClosePoints)
        {
            addClosePoints(DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(startPoint));
        }
        else
        {
            RefreshSuggestionClosingPath(DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(startPoint));
        }

        // A point object is made if the model point has none, then every wall is reloaded with
        // room detection. That may end drawing mode inside CycleAllLine.
        if (_needSetRoom)
        {
            GameObject _pGObj = ShareMethods.GetPointGObj(startPoint);

            if (_pGObj == null)
            {
                CreatePointGObj(startPoint, _end3, true);
            }

            ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
        }

        // Selection afterwards: a single new wall is selected for size entry. With several walls,
        // the point is selected and, if it touches only one wall, that wall is selected; on mobile
        // the point tap handler runs instead.
        if (_newAthenaWalls != null && _newAthenaWalls.Count >= 1 && DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            if (_newAthenaWalls.Count == 1)
            {
                // The coroutine waits until the end of the frame, so wall objects made during
                // ReloadAllWall exist before they are selected.
                StartCoroutine(selectCreateWall(_newAthenaWalls[0].GUID));

            }
            else
            {
                if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                {
                    setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
                }
                DrawRoomScript.drawRoomScript.gaOrigenPoint = ShareMethods.GetPointGObj(startPoint);
                if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
                {
                    setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
                }

                //如果只有一条墙，就固定弹出输入框
                List<RoomWallDto> _otherWalls = ShareMethods.GetPointAllRelationWalls(ShareMethods.GetPointDataByGUID(startPoint.GUID));
                // The related walls are read from the DTO lists, which CreateRoomDtoByAthenaRoom
                // has just rebuilt.
                if (_otherWalls.Count == 1)
                {
                    StartCoroutine(selectCreateWall(_otherWalls[0].gUID));
                }
                else
                {
                    if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
                    {
                        WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
                        GameObject pointGObj = ShareMethods.GetPointGObj(startPoint);
                        WallCenterLineDrawScript.current.OnTapPoint(pointGObj);
                    }
                }
            }
        }
        else if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            //显示墙体控件
            WallSizeController.Instance.UnSelect = false;
        }


        // Runs after the reload, so the openings snap onto walls that exist now.
        if (_newWalls != null && _newWalls.Count > 0)
        {
            setDeleteWallDoorWinHole(_newWalls);
        }

        // On mobile the clicked point is drawn above other sprites (depth 100, z -50) so it gets
        // the next tap. When placed from the anchor it is also tagged DragingPoint so it can be
        // dragged.
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
        {//要考虑 为了使其没有影响，此时的高亮点必须要能被点击到
            GameObject pointObj = ShareMethods.GetPointGObj(startPoint);
            if (isMobileAnchor)
            {//如果是锚点，那么第二个点也要能被拖动
                if (pointObj != null && DrawRoomScript.drawRoomScript.isDrawRoom)
                {
                    pointObj.tag = "DragingPoint";
                }
            }
            if (pointObj != null)
            {
                pointObj.GetComponent<UISprite>().depth = 100;
                pointObj.transform.localPosition = new Vector3(pointObj.transform.localPosition.x, pointObj.transform.localPosition.y, -50);
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("ClickedCreatePoint end");
    }

    /// <summary>
    /// 传递选中和取消选中点对象的令牌
    /// </summary>
    /// <param name="pointGObj"></param>
    /// <param name="isSelected"></param>
    public void setPointSelectedStatus(GameObject pointGObj, bool isSelected)
    {
        // Resets the tag to Point, then styles the sprite and collider. Selected points get the
        // select sprite (red in facsimile mode on PC, or a 100 by 100 draggable mouse sprite in
        // mobile wall drawing). Unselected points get the Oval sprite, or red in facsimile mode on
        // PC when the point has at most one wall.
        if (pointGObj != null)
        {
            pointGObj.tag = "Point";
            UISprite _dragPointSprite = pointGObj.GetComponent<UISprite>();

            if (_dragPointSprite != null)
            {
                if (isSelected)
                {
                    BoxCollider boxCollider = pointGObj.transform.GetComponent<BoxCollider>();
                    if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
                    {
                        // Only mobile wall-drawing mode retags a selected point as DragingPoint.
                        // Every other case leaves the Point tag set above.
                        if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() == MobileTopBtnPanel.OpenType.DrawWall)
                        {
                            pointGObj.tag = "DragingPoint";
                            _dragPointSprite.spriteName = "mouse";
                            _dragPointSprite.GetComponent<UIWidget>().width = 100;

                            _dragPointSprite.GetComponent<UIWidget>().height = 100;

                            boxCollider.size = new Vector3(100, 100, 15);
                        }
                        else
                        {
                            _dragPointSprite.spriteName = "select";
                            _dragPointSprite.GetComponent<UIWidget>().width = PlatformDefaultValue.pointSelectedSize;

                            _dragPointSprite.GetComponent<UIWidget>().height = PlatformDefaultValue.pointSelectedSize;

                            boxCollider.size = new Vector3(PlatformDefaultValue.pointSelectedBoxSize, PlatformDefaultValue.pointSelectedBoxSize, 15);
                        }
                    }
                    else
                    {
                        if(DrawRoomScript.drawRoomScript.facsimileState)
                        {
                            _dragPointSprite.spriteName = "red"; 
                        }
                        else
                        {
                            _dragPointSprite.spriteName = "select";
                        }
                        _dragPointSprite.GetComponent<UIWidget>().width = PlatformDefaultValue.pointSelectedSize;

                        _dragPointSprite.GetComponent<UIWidget>().height = PlatformDefaultValue.pointSelectedSize;

                        boxCollider.size = new Vector3(PlatformDefaultValue.pointSelectedBoxSize, PlatformDefaultValue.pointSelectedBoxSize, 15);
                    }
                }
                else
                {
                    // The red unselected sprite marks, in facsimile mode on PC only, points for
                    // which CheckPointRelationWallIsGreaterOne is false.
                    if (DrawRoomScript.drawRoomScript.facsimileState)
                    {
                        if (!ShareMethods.CheckPointRelationWallIsGreaterOne(ShareMethods.GetPointDataByGUID(pointGObj.name)) && (ShareMethods.curDeviceType != MyDeviceType.Android && ShareMethods.curDeviceType != MyDeviceType.IPhone))
                        {
                            _dragPointSprite.spriteName = "red";
                        }
                        else
                        {
                            _dragPointSprite.spriteName = "Oval";
                        }
                    }
                    else
                    {
                        _dragPointSprite.spriteName = "Oval";
                    }
                    // Unselected points go back to the base sprite size and collider size from
                    // PlatformDefaultValue.
                    _dragPointSprite.width = PlatformDefaultValue.pointSize;
                    _dragPointSprite.height = PlatformDefaultValue.pointSize;
                    BoxCollider boxCollider = pointGObj.transform.GetComponent<BoxCollider>();
                    boxCollider.size = new Vector3(PlatformDefaultValue.pointBoxSize, PlatformDefaultValue.pointBoxSize, 15);
                }

                // On mobile both states are raised to depth 100 and z -50, which keeps points in
                // front of walls for touch.
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
                {//要考虑 为了使其没有影响，此时的高亮点必须要能被点击到
                    pointGObj.GetComponent<UISprite>().depth = 100;
                    pointGObj.transform.localPosition = new Vector3(pointGObj.transform.localPosition.x, pointGObj.transform.localPosition.y, -50);
                }

            }
            // In the mobile guide the sprite name is replaced, whatever style was chosen above.
            if(MobileGuid.IsMobileGuid)
            {
                _dragPointSprite.spriteName = "cheng";
            }
        }
    }

    /// <summary>
    /// 设置墙体绘制完成之后，选中墙体进行尺寸校正
    /// </summary>
    public void setWallSizeSelectCreateWall(string wallGUID)
    {
        // Public entry that starts the selection coroutine for the given wall.
        StartCoroutine(selectCreateWall(wallGUID));
    }

    /// <summary>
    /// Waits for the end of the frame, marks the wall chosen, and connects its length label under
    /// Sprite_B to the size controller. After 0.2 seconds it pans the plan if the input panel
    /// covers the wall.
    /// </summary>
    IEnumerator selectCreateWall(string wallGuid)
    {
        yield return new WaitForEndOfFrame();
        RoomWallDto _clickWallDto = ShareMethods.GetWallDataByGUID(wallGuid);
        if (_clickWallDto != null)
        {
            GameObject _wGObj = ShareMethods.GetWallGObj(_clickWallDto);

            WallCenterLineDrawScript.current.setWallChooseStatus(_wGObj, true);
            GameObject scriptBGObj = ShareMethods.GetSubGameObjectBySubName(_wGObj, "Sprite_B");
            if (scriptBGObj != null)
            {
                GameObject wlGObj = ShareMethods.GetSubGameObjectBySubName(scriptBGObj, "Label");
                UILabel wallSizeLabel = wlGObj.GetComponent<UILabel>();
                //添加墙体墙体选中修改控件
                WallSizeController.Instance.InitLabelCompent(wallSizeLabel, true);
            }

            yield return new WaitForSeconds(0.2f);

            // The end point goes first, so the pan check is made for the wall's end.
            checkPointIntersectionInputNum(ShareMethods.GetPointDataByGUID(_clickWallDto.EndPointGUID), ShareMethods.GetPointDataByGUID(_clickWallDto.BeginPointGUID));
        }
    }

    // 根据3D点添加墙点
    public void AddPointByVector3(Vector3 _newP, bool isLocalPosition)
    {
        // Adds a point from a 3D position on the older DTO path. When a previous point exists, the
        // new point is made axis-aligned with it and is dropped if another point would fall on the
        // new wall.
        RoomPointDto _newPoint = new RoomPointDto();
        _newPoint.gUID = System.Guid.NewGuid().ToString(); ;
        _newPoint.x = _newP.x;
        _newPoint.y = _newP.y;
        _newPoint.DeleteStatus = 0;
        //处理点击位置不合法
        if (DrawRoomScript.drawRoomScript._lastPoint != null)
        {
            // World positions are turned into points-local coordinates once, and the flag is
            // updated so CreatePointGObj does not convert again.
            if (!isLocalPosition)
            {
                _newP = GlobalObject.points.transform.InverseTransformPoint(_newP);
                isLocalPosition = true;
            }
            // The angle from the previous point chooses the axis. Angles between 45 and 135 or
            // between 225 and 315 give a vertical wall; all others give a horizontal one.
            float lineAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)DrawRoomScript.drawRoomScript._lastPoint.x, (float)DrawRoomScript.drawRoomScript._lastPoint.y), new Vector2(_newP.x, _newP.y));
            // The wall keeps the full click distance. A click at (30, 40) from (0, 0) makes a wall
            // 50 units long on one axis, not 40.
            float lineLength = Vector2.Distance(new Vector2(_newP.x, _newP.y), new Vector2((float)DrawRoomScript.drawRoomScript._lastPoint.x, (float)DrawRoomScript.drawRoomScript._lastPoint.y));
            float wallEnd_X = 0;
            float wallEnd_Y = 0;
            //垂直时
            if ((lineAngle < 315 && lineAngle > 225) || (lineAngle > 45 && lineAngle < 135))
            {
                wallEnd_Y = (float)DrawRoomScript.drawRoomScript._lastPoint.y - lineLength * Mathf.Sin(lineAngle * Mathf.Deg2Rad);
                wallEnd_X = (float)DrawRoomScript.drawRoomScript._lastPoint.x;
            }
            else
            {
                wallEnd_X = (float)DrawRoomScript.drawRoomScript._lastPoint.x - lineLength * Mathf.Cos(lineAngle * Mathf.Deg2Rad);
                wallEnd_Y = (float)DrawRoomScript.drawRoomScript._lastPoint.y;
            }

            _newPoint.x = wallEnd_X;
            _newPoint.y = wallEnd_Y;
            _newP = new Vector3(wallEnd_X, wallEnd_Y, -15);

            // Every other live point is tested for lying on the segment from the previous point to
            // the new end.
            foreach (RoomPointDto p in ShareMethods.currentProgramData.PointList)
            {
                if (p.DeleteStatus != 1)
                {
                    if (p.gUID != DrawRoomScript.drawRoomScript._lastPoint.gUID)
                    {
                        Vector2 nowP = new Vector2((float)p.x, (float)p.y);
                        Vector2 tempPreP = new Vector2((float)DrawRoomScript.drawRoomScript._lastPoint.x, (float)DrawRoomScript.drawRoomScript._lastPoint.y);
                        // A point p lies on the segment when d(prev, end) - d(p, end) - d(prev, p)
                        // is within 5 of zero. Example: prev (0,0), end (100,0), p (50,2) gives
                        // about 100 - 50.04 - 50.04, which is about -0.08, so the click is
                        // rejected.
                        if (Mathf.Abs((Vector2.Distance(tempPreP, new Vector2(wallEnd_X, wallEnd_Y)) - Vector2.Distance(nowP, new Vector2(wallEnd_X, wallEnd_Y)) - Vector2.Distance(tempPreP, nowP))) < 5)
                        {
                            // Returning here adds nothing: no point, no wall, no undo record.
                            return;
                        }
                    }
                }
            }
        }


        // The point goes into both the DTO list and the Athena model, and becomes the DORBERIX
        // last point.
        ShareMethods.currentProgramData.PointList.Add(_newPoint);

        AthenaPoint _newAthenaPoint = new AthenaPoint(_newPoint);
        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Add(_newAthenaPoint);

        DORBERIX.DrawRoom.RecordLastPoint(_newAthenaPoint);
        //创建墙点
        CreatePointGObj(_newPoint, _newP, isLocalPosition);
        //创建墙体
        if (DrawRoomScript.drawRoomScript._lastPoint != null)
        {

            // The wall runs from the previous point to the new one, with the default line width as
            // its thickness, and is also mirrored into the Athena walls.
            RoomWallDto _newWall = new RoomWallDto();
            _newWall.gUID = System.Guid.NewGuid().ToString();
            _newWall.BeginPointGUID = DrawRoomScript.drawRoomScript._lastPoint.gUID;
            _newWall.EndPointGUID = _newPoint.gUID;
            _newWall.DeleteStatus = 0;
            _newWall.thickness = ShareMethods.lineWidth;
            ShareMethods.currentProgramData.WallList.Add(_newWall);

            AthenaWall _athenaWall = new AthenaWall(_newWall);
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_athenaWall); 


            // Wall length, thickness and angle are reported to the scene controller, except while
            // a facsimile drawing is being started.
            if (!DrawRoomScript.drawRoomScript.facsimileStart)
            {
                GetWallLengthThinknessAngle(_newPoint);
            }
            List<RoomWallDto> realtedRoomDtos = new List<RoomWallDto>();
            List<RoomWallDto> inWalls = null;
            List<RoomWallDto> outWalls = null;
            // Only the walls meeting the previous point are reloaded, but the reload still runs
            // full room detection.
            ShareMethods.GetWallsByPoint(DrawRoomScript.drawRoomScript._lastPoint, out inWalls, out outWalls);
            realtedRoomDtos.AddRange(inWalls);
            realtedRoomDtos.AddRange(outWalls);

            //刷新所有墙的状态
            ReloadAllWall(true, true, realtedRoomDtos);

            // The undo record carries the previous point, the new wall and the new point. The many
            // null arguments are unused slots of InsertUndoAndRedo.
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.DrawRoomPoint, DrawRoomScript.drawRoomScript._lastPoint, _newWall, null, null, null, null, null, null, null, null, null, null, _newPoint, null, null, null, null, null, null, null, null, null);
        }
        else
        {
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.DrawRoomPoint, null, null, null, null, null, null, null, null, null, null, null, null, _newPoint, null, null, null, null, null, null, null, null, null);
        }

        // _lastPoint is set only after the wall is built, because the wall-building code above
        // reads the old value.
        DrawRoomScript.drawRoomScript._lastPoint = _newPoint;
        if (DrawRoomScript.drawRoomScript.isAddClosePoints)
        {
            addClosePoints(_newPoint);
        }
        else
        {
            RefreshSuggestionClosingPath(_newPoint);
        }
    }

    // 刷新提示闭合路径
    public void RefreshSuggestionClosingPath(RoomPointDto pointDto)
    {
        //首先清除之前的提示闭合路径
        if (ClosePaths != null)
        {
            // Old suggestion markers are removed first, so only suggestions for the current point
            // stay visible.
            CustomDrawCreateObj.instance.clearSuggestionClosingPoints(ClosePaths);
        }

        //如果是删除时的刷新，因为中间环节出错，也会导致pointDto != null 而内容为默认等价
        //此时是没有意义的
        if (pointDto != null)
        {
            // The result can be an empty list, which shows nothing but still replaces ClosePaths.
            ClosePaths = checkCurPointCanClosed(pointDto);

            //创建闭合路径
            if (ClosePaths != null)
            {
                CustomDrawCreateObj.instance.createSuggestionClisingPoints(ClosePaths);
            }
        }
    }

    // 检查新画的点是否超出当前输入框的交点
    public void checkPointIntersectionInputNum(RoomPointDto _point, RoomPointDto _otherPoint)
    {
        // Only while the number input panel is visible. The panel's collider bounds are mapped
        // through camera2D and the anchor into plan coordinates and used as a rectangle.
        if (InputNumberPanel.Instance.gameObject.activeSelf)
        {
            BoxCollider _boxCollider = InputNumberPanel.Instance.gameObject.GetComponent<BoxCollider>();
            Vector3 _min = _boxCollider.bounds.min;
            Vector3 _max = _boxCollider.bounds.max;
            Vector3 _minPoint = GlobalObject.houseAnchor.transform.InverseTransformPoint(GlobalObject.camera2D.ScreenToWorldPoint(_min));
            Vector3 _maxPoint = GlobalObject.houseAnchor.transform.InverseTransformPoint(GlobalObject.camera2D.ScreenToWorldPoint(_max));

            // Corners are listed in order around the rectangle, which the convex polygon test
            // needs.
            Vector2 _showPoint = _point.MyV2();
            List<Vector2> _points = new List<Vector2>();
            _points.Add(new Vector2(_minPoint.x, _minPoint.y));
            _points.Add(new Vector2(_maxPoint.x, _minPoint.y));
            _points.Add(new Vector2(_maxPoint.x, _maxPoint.y));
            _points.Add(new Vector2(_minPoint.x, _maxPoint.y));

            Segment2 _line = new Segment2(_point.MyV2(), _otherPoint.MyV2());

            Polygon2 polygon = new Polygon2(4);
            // build the polygon by specifying the vertices in order
            for (int i = 0; i < _points.Count; ++i)
            {
                polygon[i] = _points[i];
            }
            // update the edges once each vertex has been specified
            polygon.UpdateEdges();

            Segment2ConvexPolygon2Intr _intr;
            // Finds whether the wall segment overlaps the panel rectangle along a stretch
            // (intersection type Segment) and not just at a point.
            bool _isIntersection = Intersection.FindSegment2ConvexPolygon2(ref _line, polygon, out _intr);

            // The pan happens only when the shown point lies to the right of the other wall end.
            if (_isIntersection && _intr.IntersectionType == IntersectionTypes.Segment && _showPoint.x > _otherPoint.x)
            {
                Vector3 _localP = GlobalObject.houseAnchor.transform.localPosition;
                // The anchor moves left by (point x - panel left + 80) times the anchor scale.
                // Example: scale 1, point x 500, panel left 400 moves it 180 to the left.
                float _offsetX = _localP.x - (_showPoint.x - _minPoint.x + 80) * GlobalObject.houseAnchor.transform.localScale.x;
                GlobalObject.houseAnchor.transform.localPosition = new Vector3(_offsetX, _localP.y, _localP.z);
            }
        }
    }

    /// <summary>
    /// Builds the closing candidates in closePoints. It adds the new point, then its wall
    /// neighbours (or both ends of its single wall), then every other point that has exactly one
    /// wall and whose other wall end has at least one wall.
    /// </summary>
    public void addClosePoints(RoomPointDto _newPoint)
    {
        // The flag is cleared first, so this collection runs once per request. Later points go
        // back to suggestion refreshes.
        DrawRoomScript.drawRoomScript.isAddClosePoints = false;
        List<RoomWallDto> inWalls = null;
        List<RoomWallDto> outWalls = null;
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        DrawRoomScript.drawRoomScript.closePoints.Add(_newPoint);
        ShareMethods.GetWallsByPoint(_newPoint, out inWalls, out outWalls);

        // A point with two or more walls adds the far end of each wall, whether the wall comes in
        // or goes out.
        if (2 <= inWalls.Count + outWalls.Count)
        {
            foreach (RoomWallDto w in inWalls)
            {
                beginPoint = ShareMethods.GetPointDataByGUID(w.BeginPointGUID);
                endPoint = ShareMethods.GetPointDataByGUID(w.EndPointGUID);
                if (_newPoint.gUID == beginPoint.gUID)
                {
                    DrawRoomScript.drawRoomScript.closePoints.Add(endPoint);
                }
                else
                {
                    DrawRoomScript.drawRoomScript.closePoints.Add(beginPoint);
                }
            }

            foreach (RoomWallDto w in outWalls)
            {
                beginPoint = ShareMethods.GetPointDataByGUID(w.BeginPointGUID);
                endPoint = ShareMethods.GetPointDataByGUID(w.EndPointGUID);
                if (_newPoint.gUID == beginPoint.gUID)
                {
                    DrawRoomScript.drawRoomScript.closePoints.Add(endPoint);
                }
                else
                {
                    DrawRoomScript.drawRoomScript.closePoints.Add(beginPoint);
                }
            }
        }
        else if (inWalls.Count + outWalls.Count == 1)
        {
            RoomWallDto wall = null;
            if (inWalls.Count != 0)
            {
                wall = inWalls[0];
            }
            else
            {
                wall = outWalls[0];
            }
            // With a single wall both ends are added, including the new point itself.
            DrawRoomScript.drawRoomScript.closePoints.Add(ShareMethods.GetPointDataByGUID(wall.BeginPointGUID));
            DrawRoomScript.drawRoomScript.closePoints.Add(ShareMethods.GetPointDataByGUID(wall.EndPointGUID));
        }
        //搜索只有一条墙的点加入closePoint
        List<RoomPointDto> allP = ShareMethods.currentProgramData.PointList;

        // The points list is compared by reference, so only the same object as _newPoint is
        // skipped.
        foreach (RoomPointDto p in allP)
        {
            if (p == _newPoint) continue;
            inWalls = null;
            outWalls = null;
            ShareMethods.GetWallsByPoint(p, out inWalls, out outWalls);
            if (inWalls.Count + outWalls.Count == 1)
            {
                if (inWalls.Count == 1)
                {
                    foreach (RoomWallDto w in inWalls)
                    {
                        List<RoomWallDto> newInWalls = null;
                        List<RoomWallDto> newOutWalls = null;
                        beginPoint = ShareMethods.GetPointDataByGUID(w.BeginPointGUID);
                        endPoint = ShareMethods.GetPointDataByGUID(w.EndPointGUID);
                        if (p != beginPoint)
                        {
                            ShareMethods.GetWallsByPoint(beginPoint, out newInWalls, out newOutWalls);
                            if (1 <= newInWalls.Count + newOutWalls.Count)
                            {
                                DrawRoomScript.drawRoomScript.closePoints.Add(p);
                            }
                        }
                        else
                        {
                            ShareMethods.GetWallsByPoint(endPoint, out newInWalls, out newOutWalls);
                            if (1 <= newInWalls.Count + newOutWalls.Count)
                            {
                                DrawRoomScript.drawRoomScript.closePoints.Add(p);
                            }
                        }
                    }
                }
                else
                {
                    foreach (RoomWallDto w in outWalls)
                    {
                        List<RoomWallDto> newInWalls = null;
                        List<RoomWallDto> newOutWalls = null;
                        beginPoint = ShareMethods.GetPointDataByGUID(w.BeginPointGUID);
                        endPoint = ShareMethods.GetPointDataByGUID(w.EndPointGUID);
                        if (p != beginPoint)
                        {
                            ShareMethods.GetWallsByPoint(beginPoint, out newInWalls, out newOutWalls);
                            if (1 <= newInWalls.Count + newOutWalls.Count)
                            {
                                DrawRoomScript.drawRoomScript.closePoints.Add(p);
                            }
                        }
                        else
                        {
                            ShareMethods.GetWallsByPoint(endPoint, out newInWalls, out newOutWalls);
                            if (1 <= newInWalls.Count + newOutWalls.Count)
                            {
                                DrawRoomScript.drawRoomScript.closePoints.Add(p);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 判断新线段是够和所有线段相交
    /// </summary>
    /// <param name="newLineBP"></param>
    /// <param name="newLineEP"></param>
    /// <returns></returns>
    private bool CheckNewLineIntersectionAllWall(Vector2 newLineBP, Vector2 newLineEP, string BPGUID, string EPGUID)
    {
        // Returns true when a proposed segment would collide with the plan. That means it crosses
        // a live wall away from all endpoints, has a free endpoint (GUID null) lying on a wall, or
        // passes through any live point other than its own endpoints. An empty plan returns false.
        bool _result = false;

        foreach (RoomWallDto wall in ShareMethods.currentProgramData.WallList)
        {
            if (wall == null || wall.DeleteStatus == 1)
            {
                continue;
            }

            RoomPointDto pointBegin = null;
            RoomPointDto pointEnd = null;
            // Walls whose points are missing or deleted are skipped completely.
            ShareMethods.GetWallBeginAndEndPoint(wall, out pointBegin, out pointEnd);
            if (pointBegin == null || pointBegin.DeleteStatus == 1)
            {
                continue;
            }
            if (pointEnd == null || pointEnd.DeleteStatus == 1)
            {
                continue;
            }

            Vector2 bv2 = new Vector2((float)pointBegin.x, (float)pointBegin.y);
            Vector2 ev2 = new Vector2((float)pointEnd.x, (float)pointEnd.y);

            Vector2 result = Vector2.zero;
            int q = DrawRoomScript.drawRoomScript.shareMathD.GetIntersections(bv2, ev2, newLineBP, newLineEP, out result);

            // A result of 1 from GetIntersections is taken as one crossing point written to
            // result.
            if (q == 1)
            {
                // 交点落在端点附近时不算相交
                if (!(Vector2.Distance(result, bv2) < 0.1f || Vector2.Distance(result, ev2) < 0.1f || Vector2.Distance(result, newLineBP) < 0.1f || Vector2.Distance(result, newLineEP) < 0.1f))
                {
                    _result = true;
                    break;
                }
            }

            if (!_result)
            {
                // A null GUID marks an endpoint that is not yet a plan point, such as the corner
                // of an L path. It cannot land on a wall.
                if (BPGUID == null && DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(bv2, ev2, newLineBP))
                {
                    _result = true;
                    break;
                }
                if (EPGUID == null && DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(bv2, ev2, newLineEP))
                {
                    _result = true;
                    break;
                }
            }
        }

        // Point checks run only when no wall collision was found. The segment's own endpoints are
        // left out by GUID.
        if (_result == false)
        {
            foreach (RoomPointDto p in ShareMethods.currentProgramData.PointList)
            {
                if (p == null || p.DeleteStatus == 1)
                {
                    continue;
                }

                if (p.gUID == BPGUID || p.gUID == EPGUID)
                {
                    continue;
                }

                Vector2 result = new Vector2((float)p.x, (float)p.y);
                if (DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(newLineBP, newLineEP, result))
                {
                    _result = true;
                    break;
                }
            }
        }

        return _result;
    }

    //检查当前点生成的线段是否能连成封闭的

    private List<ClosePathDto> checkCurPointCanClosed(RoomPointDto _newPoint)
    {
        // For each close candidate that is not the new point and not already joined to it, this
        // proposes either a straight closing wall or two L-shaped paths through a corner. Only
        // paths that pass CheckNewLineIntersectionAllWall are kept.
        List<ClosePathDto> result = new List<ClosePathDto>();

        //获取当前点所有的相关点
        List<string> guids = _newPoint.GetAllRelationPointGUIDs();

        foreach (RoomPointDto _point in DrawRoomScript.drawRoomScript.closePoints)
        {
            if (_point == null || _point.DeleteStatus == 1)
            {
                continue;
            }

            if (_point.gUID == _newPoint.gUID)
            {
                continue;
            }

            // Candidates already joined to the new point by a wall are skipped, since joining them
            // again would repeat a wall.
            if (guids.Contains(_point.gUID))
            {
                continue;
            }
            // If the candidate lines up within 10 units on either axis, a direct segment is
            // proposed with no suggestion point.
            if (Mathf.Abs((float)_point.x - (float)_newPoint.x) <= 10f || Mathf.Abs((float)_point.y - (float)_newPoint.y) <= 10f)
            {
                RoomPointDto prepoint = null;
                // The direct path needs a wall ending at the new point, and the candidate must not
                // be the start of that wall. Otherwise closing would just go back along the wall
                // just drawn.
                ShareMethods.GetWallBeginPointByEndPoint(_newPoint, out prepoint);
                if (prepoint != null)
                {//不绑定当前点的相关点
                    if (prepoint.gUID != _point.gUID)
                    {
                        Vector2 oldSP = new Vector2((float)_newPoint.x, (float)_newPoint.y);
                        Vector2 newEP = new Vector2((float)_point.x, (float)_point.y);

                        if (!CheckNewLineIntersectionAllWall(oldSP, newEP, _newPoint.gUID, _point.gUID))
                        {
                            ClosePathDto _newClosePath = new ClosePathDto();
                            _newClosePath.closePoint = _point;
                            _newClosePath.suggestionPoint = new Vector2(0, 0);
                            _newClosePath.haveSuggestion = false;
                            _newClosePath.curPoint = _newPoint;
                            _newClosePath.curNum = 1;

                            result.Add(_newClosePath);
                        }
                    }
                }
            }
            else
            {
                // If they are not aligned, both L corners are tried. Example: new (0,0), candidate
                // (300,200) gives corners (300,0) as curNum 1 and (0,200) as curNum 2.
                Vector2 newPoint1 = new Vector2((float)_point.x, (float)_newPoint.y);
                Vector2 newPoint2 = new Vector2((float)_newPoint.x, (float)_point.y);

                Vector2 oldSP = new Vector2((float)_newPoint.x, (float)_newPoint.y);
                Vector2 newEP = new Vector2((float)_point.x, (float)_point.y);

                // Each leg is checked on its own; the corner is passed as a free endpoint (null
                // GUID) so it cannot land on an existing wall.
                if (!CheckNewLineIntersectionAllWall(oldSP, newPoint1, _newPoint.gUID, null) && !CheckNewLineIntersectionAllWall(newPoint1, newEP, null, _point.gUID))
                {
                    ClosePathDto _newClosePath = new ClosePathDto();
                    _newClosePath.closePoint = _point;
                    _newClosePath.suggestionPoint = newPoint1;
                    _newClosePath.haveSuggestion = true;
                    _newClosePath.curPoint = _newPoint;
                    _newClosePath.curNum = 1;

                    result.Add(_newClosePath);
                }

                if (!CheckNewLineIntersectionAllWall(oldSP, newPoint2, _newPoint.gUID, null) && !CheckNewLineIntersectionAllWall(newPoint2, newEP, null, _point.gUID))
                {//不绑定当前点的相关点
                    ClosePathDto _newClosePath = new ClosePathDto();
                    _newClosePath.closePoint = _point;
                    _newClosePath.suggestionPoint = newPoint2;
                    _newClosePath.haveSuggestion = true;
                    _newClosePath.curPoint = _newPoint;
                    _newClosePath.curNum = 2;

                    result.Add(_newClosePath);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 在线段中间添加点
    /// 
    /// 添加目的：在墙体对象（兰白）的中点拖动线的显示效果，以及拖动过程中在该墙体的中点增加一点。
    /// </summary>
    /// <param name="_newP"></param>
    public RoomPointDto AddCenterPointByVector3(Vector3 _newP, int index, RoomPointDto _newlastPoint, RoomPointDto _newnextPoint, bool setLastPoint)
    {
        // Inserts a new point right after index in PointList and makes up to three walls: previous
        // last point to new, _newlastPoint to new, and new to _newnextPoint. Endpoints that are
        // null or deleted are skipped.
        RoomPointDto _newPoint = new RoomPointDto();
        _newPoint.gUID = System.Guid.NewGuid().ToString(); ;
        _newPoint.x = _newP.x;
        _newPoint.y = _newP.y;
        _newPoint.DeleteStatus = 0;

        // Insert at index + 1 keeps the new point next to the point at index in list order.
        ShareMethods.currentProgramData.PointList.Insert(index + 1, _newPoint);
        CreatePointGObj(_newPoint, _newP, true);

        List<RoomWallDto> _newWalls = new List<RoomWallDto>();

        // 上个点构建新的墙体
        if (DrawRoomScript.drawRoomScript._lastPoint != null && DrawRoomScript.drawRoomScript._lastPoint.DeleteStatus != 1)
        {
            // These walls are added only to the DTO WallList, not to the Athena model.
            RoomWallDto _preWall = new RoomWallDto();
            _preWall.gUID = System.Guid.NewGuid().ToString();
            _preWall.BeginPointGUID = DrawRoomScript.drawRoomScript._lastPoint.gUID;
            _preWall.EndPointGUID = _newPoint.gUID;
            _preWall.DeleteStatus = 0;
            _preWall.thickness = ShareMethods.lineWidth;
            ShareMethods.currentProgramData.WallList.Add(_preWall);
            _newWalls.Add(_preWall);
        }

        // 后一个点构建新的墙体
        if (_newlastPoint != null && _newlastPoint.DeleteStatus != 1)
        {
            RoomWallDto _lastWall = new RoomWallDto();
            _lastWall.gUID = System.Guid.NewGuid().ToString();
            _lastWall.BeginPointGUID = _newlastPoint.gUID;
            _lastWall.EndPointGUID = _newPoint.gUID;
            _lastWall.DeleteStatus = 0;
            _lastWall.thickness = ShareMethods.lineWidth;
            ShareMethods.currentProgramData.WallList.Add(_lastWall);
            _newWalls.Add(_lastWall);
        }

        if (_newnextPoint != null && _newnextPoint.DeleteStatus != 1)
        {
            RoomWallDto _nextWall = new RoomWallDto();
            _nextWall.gUID = System.Guid.NewGuid().ToString(); ;
            _nextWall.BeginPointGUID = _newPoint.gUID;
            _nextWall.EndPointGUID = _newnextPoint.gUID;
            _nextWall.DeleteStatus = 0;
            _nextWall.thickness = ShareMethods.lineWidth;
            ShareMethods.currentProgramData.WallList.Add(_nextWall);
            _newWalls.Add(_nextWall);
        }

        // 添加之后是否取消设置lasetPoint属性
        if (setLastPoint)
        {
            // With setLastPoint and no current last point, the new point starts a chain. In every
            // other case the chain is ended in both the DTO state and DORBERIX.
            if (DrawRoomScript.drawRoomScript._lastPoint == null)
            {
                DrawRoomScript.drawRoomScript._lastPoint = _newPoint;
            }
            else
            {
                DrawRoomScript.drawRoomScript._lastPoint = null;
                DORBERIX.DrawRoom.ClearLastPoint();
            }
        }
        else
        {
            DrawRoomScript.drawRoomScript._lastPoint = null;
            DORBERIX.DrawRoom.ClearLastPoint();
        }

        // Like the other point-adding paths, this either adds to the close candidates or refreshes
        // the suggestions for the new point.
        if (DrawRoomScript.drawRoomScript.isAddClosePoints)
        {
            addClosePoints(_newPoint);
        }
        else
        {
            RefreshSuggestionClosingPath(_newPoint);
        }

        return _newPoint;
    }

    /// <summary>
    /// Moves each live point's object to its DTO x and y at z -15, then shows or hides every room
    /// point in one call.
    /// </summary>
    public void ReloadAllPointGObj(bool isHidden)
    {
        // 刷新所有点对象的位置
        foreach (RoomPointDto _pointDto in ShareMethods.currentProgramData.PointList)
        {
            if (_pointDto == null || _pointDto.DeleteStatus == 1)
            {
                continue;
            }

            GameObject _dragPointObj = ShareMethods.GetPointGObj(_pointDto);
            if (_dragPointObj != null)
            {
                _dragPointObj.transform.localPosition = new Vector3((float)_pointDto.x, (float)_pointDto.y, -15);
            }
        }

        ShareMethods.showOrHidden2DRoomPoint(!isHidden);
    }

    // 根据为创建好的pointDto模型来创建点对象

    public void CreatePointGObj(AthenaPoint pointObj, Vector3 v3, bool isLocalPosition)
    {
        // Reuses the child named with the point's GUID, or makes one from the point prefab, so
        // calling this again for a point does not duplicate its object.
        GameObject _dragPointObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.points, pointObj.GUID);

        if (_dragPointObj == null)
        {
            _dragPointObj = NGUITools.AddChild(GlobalObject.points, DrawRoomScript.drawRoomScript.pointPrefab);
        }

        // The object's name is the GUID, which is how ShareMethods lookups find it later.
        _dragPointObj.name = pointObj.GUID;
        _dragPointObj.tag = "Point";
        // A world position is set directly and Unity works out the local position; then z is
        // forced to -15 in local space.
        if (isLocalPosition)
        {
            _dragPointObj.transform.localPosition = new Vector3(v3.x, v3.y, 0);
        }
        else
        {
            _dragPointObj.transform.position = new Vector3(v3.x, v3.y, 0);
        }

        _dragPointObj.transform.localPosition = new Vector3(_dragPointObj.transform.localPosition.x, _dragPointObj.transform.localPosition.y, -15);

        _dragPointObj.GetComponent<UISprite>().GetComponent<UIWidget>().width = PlatformDefaultValue.pointSize;
        _dragPointObj.GetComponent<UISprite>().GetComponent<UIWidget>().height = PlatformDefaultValue.pointSize;

        // Scale is reset to 1 before set2DPointScale works out the scale for the current zoom at
        // the end.
        _dragPointObj.transform.localScale = new Vector3(1, 1, 1);
        BoxCollider collider = _dragPointObj.transform.GetComponent<BoxCollider>();
        collider.size = new Vector3(PlatformDefaultValue.pointBoxSize, PlatformDefaultValue.pointBoxSize, 15);
        //分享过来的户型不绘制
        if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            // While drawing, the newly made point takes over the selection highlight from the
            // previous origin point.
            if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
            {
                setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
            }

            DrawRoomScript.drawRoomScript.gaOrigenPoint = _dragPointObj;
            setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
        }

        // 计算缩放因子
        DrawRoomScript.drawRoomScript.set2DPointScale(null, _dragPointObj);
    }

    /// <summary>
    /// DTO version of the method above. It also writes the resulting local x and y back into the
    /// point when given a world position, so data and object agree.
    /// </summary>
    public void CreatePointGObj(RoomPointDto pointObj, Vector3 v3, bool isLocalPosition = true)
    {
        GameObject _dragPointObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.points, pointObj.gUID);

        if (_dragPointObj == null)
        {
            _dragPointObj = NGUITools.AddChild(GlobalObject.points, DrawRoomScript.drawRoomScript.pointPrefab);
        }

        _dragPointObj.name = pointObj.gUID;
        _dragPointObj.tag = "Point";
        if (isLocalPosition)
        {
            _dragPointObj.transform.localPosition = new Vector3(v3.x, v3.y, 0);
        }
        else
        {
            _dragPointObj.transform.position = new Vector3(v3.x, v3.y, 0);
            // These are local coordinates under GlobalObject.points, read after Unity converted
            // the world position.
            pointObj.x = _dragPointObj.transform.localPosition.x;
            pointObj.y = _dragPointObj.transform.localPosition.y;
        }

        _dragPointObj.transform.localPosition = new Vector3(_dragPointObj.transform.localPosition.x, _dragPointObj.transform.localPosition.y, -15);

        BoxCollider collider = _dragPointObj.transform.GetComponent<BoxCollider>();
        collider.size = new Vector3(PlatformDefaultValue.pointBoxSize, PlatformDefaultValue.pointBoxSize, 15);
        _dragPointObj.GetComponent<UISprite>().GetComponent<UIWidget>().width = PlatformDefaultValue.pointSize;
        _dragPointObj.GetComponent<UISprite>().GetComponent<UIWidget>().height = PlatformDefaultValue.pointSize;
        _dragPointObj.transform.localScale = new Vector3(1, 1, 1);

        //分享过来的户型不绘制
        if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
            {
                setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
            }

            DrawRoomScript.drawRoomScript.gaOrigenPoint = _dragPointObj;
            setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, true);
        }

        // Called last, so the base size set above is then adjusted for the current zoom.
        DrawRoomScript.drawRoomScript.set2DPointScale(null, _dragPointObj);
    }

    /// <summary>
    /// Finds the wall ending at pointDto and reports its thickness times 10, the integer length
    /// shown on its label (0 if the label text does not parse), and its angle, as JSON for
    /// fnDrawDrawWallComplete.
    /// </summary>
    public void GetWallLengthThinknessAngle(RoomPointDto pointDto)
    {
        ChangeType _change = new ChangeType();
        if (pointDto != null)
        {
            RoomPointDto _prePointDto = null;
            // The previous point is the start of a wall whose end is pointDto. The wall joining
            // the two is then looked up by its endpoints.
            ShareMethods.GetWallBeginPointByEndPoint(pointDto, out _prePointDto);
            RoomWallDto _wallDto = null;
            ShareMethods.GetWallBeginAndEndPointByWall(out _wallDto, _prePointDto, pointDto);
            List<Vector2> _inLR = null;
            List<Vector2> _outLR = null;
            RoomPointDto _rpStart = null;
            RoomPointDto _rpEnd = null;
            List<Vector2> _wallVs = ShareMethods.GetWallVertexs(_wallDto, out _inLR, out _outLR, out _rpStart, out _rpEnd);

            int _wallLengthNum = 0;

            GameObject _changeWall = ShareMethods.GetWallGObj(_wallDto);
            if (_changeWall != null)
            {
                GameObject _labelGameObject = ShareMethods.GetSubGameObjectBySubName(_changeWall, "Sprite_B");
                if (_labelGameObject != null)
                {
                    UISprite _sprite = _labelGameObject.GetComponent<UISprite>();
                    if (_sprite != null)
                    {
                        UILabel _outLabel = _sprite.GetComponentInChildren<UILabel>();
                        if (_outLabel != null)
                        {
                            int _intLabel = 0;
                            // The reported length is the rounded text already on the label, not a
                            // new measurement.
                            if (int.TryParse(_outLabel.text, out _intLabel))
                            {
                                _wallLengthNum = _intLabel;
                            }
                        }
                    }
                }
            }

            _change.paramsAry.Thickness = _wallDto.thickness * 10;
            _change.paramsAry.length = _wallLengthNum;
            _change.paramsAry.angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)_prePointDto.x, (float)_prePointDto.y), new Vector2((float)pointDto.x, (float)pointDto.y));

            // LitJson's JsonMapper serializes the ChangeType with its paramsAry values.
            string json = JsonMapper.ToJson(_change);
            CSencesController.Instance.fnDrawDrawWallComplete(json);
        }
    }

    //矩形房间
    public void CreateRectRoom(Vector2 fingerPos)
    {
        // Starts a rectangle at fingerPos. point1 may reuse an existing point; points 2 to 4 start
        // at the same position and are moved later by UpDateRectRoom.
        List<RoomPointDto> _point = new List<RoomPointDto>();
        DrawHouseV2SenseController.Instance.TranslateToPointDto(out _point);

        // The start position is snapped by DrawRect and written back into fingerPos.
        DORBERIX.DrawRect.ConfirmStartPointPosition(fingerPos, out fingerPos);
        // Sets isNewPoint, which EndRectRoom uses to decide whether point1 belongs to this
        // rectangle.
        DORBERIX.DrawRect.point1 = DORBERIX.FromPointToDo.addAthenaPoints(fingerPos.x, fingerPos.y, out isNewPoint);
        // Athena points take (x, 0, y), keeping the plan's second axis in Z.
        DORBERIX.DrawRect.point2 = AthenaPoint.CreatePoint(new Vector3(fingerPos.x, 0, fingerPos.y));
        DORBERIX.DrawRect.point3 = AthenaPoint.CreatePoint(new Vector3(fingerPos.x, 0, fingerPos.y));
        DORBERIX.DrawRect.point4 = AthenaPoint.CreatePoint(new Vector3(fingerPos.x, 0, fingerPos.y));

        List<AthenaWall> _newWalls = new List<AthenaWall>();

        DORBERIX.DrawRect.SetPointTransform(new Vector3(fingerPos.x, fingerPos.y));
        // The walls are 1-2, 3-1, 4-3 and 2-4, so 1 and 4 are opposite corners and 2 and 3 are the
        // corners adjacent to both.
        _newWalls.Add(AthenaWall.CreateWall(DORBERIX.DrawRect.point1, DORBERIX.DrawRect.point2));
        _newWalls.Add(AthenaWall.CreateWall(DORBERIX.DrawRect.point3, DORBERIX.DrawRect.point1));
        _newWalls.Add(AthenaWall.CreateWall(DORBERIX.DrawRect.point4, DORBERIX.DrawRect.point3));
        _newWalls.Add(AthenaWall.CreateWall(DORBERIX.DrawRect.point2, DORBERIX.DrawRect.point4));

        // Objects for point1 are made only when it is new; an existing point already has one.
        if (isNewPoint)
        {
            CreatePointGObj(DORBERIX.DrawRect.point1, new Vector3(DORBERIX.DrawRect.point1.X, DORBERIX.DrawRect.point1.Z, -15), true);
        }
        CreatePointGObj(DORBERIX.DrawRect.point2, new Vector3(DORBERIX.DrawRect.point2.X, DORBERIX.DrawRect.point2.Z, -15), true);
        CreatePointGObj(DORBERIX.DrawRect.point3, new Vector3(DORBERIX.DrawRect.point3.X, DORBERIX.DrawRect.point3.Z, -15), true);
        CreatePointGObj(DORBERIX.DrawRect.point4, new Vector3(DORBERIX.DrawRect.point4.X, DORBERIX.DrawRect.point4.Z, -15), true);
        // 返回可以改变的点对象
        DORBERIX.DrawRect.PointObj2 = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point2);
        // The object references are kept in DrawRect so UpDateRectRoom can move them without
        // looking them up each frame.
        DORBERIX.DrawRect.PointObj3 = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point3);
        DORBERIX.DrawRect.PointObj4 = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point4);
        //移动鼠标时产生实时变化的墙
        if (drawRoomFourWallList.Count > 0)
        {
            // Walls from a rectangle that was not finished are dropped from this list. They stay
            // in WallList until something removes them.
            drawRoomFourWallList.Clear();
        }

        if (isNewPoint)
        {
            ShareMethods.currentProgramData.PointList.Add(DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(DORBERIX.DrawRect.point1));
        }
        ShareMethods.currentProgramData.PointList.Add(DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(DORBERIX.DrawRect.point2));
        ShareMethods.currentProgramData.PointList.Add(DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(DORBERIX.DrawRect.point3));
        ShareMethods.currentProgramData.PointList.Add(DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(DORBERIX.DrawRect.point4));
        // The Athena walls are converted into DTO walls, which become the temporary list that is
        // redrawn while dragging.
        DrawHouseV2SenseController.Instance.TranslateToWallDto(_newWalls, out drawRoomFourWallList);
        ShareMethods.currentProgramData.WallList.AddRange(drawRoomFourWallList);

        DrawHouseV2SenseController.Instance.TranslateToPointDto(out _point);
    }

    public void UpDateRectRoom()
    {
        // The follow-mouse object's world position is converted into points-local coordinates
        // before the rectangle corners are placed.
        Vector3 _localPoint = GlobalObject.points.transform.InverseTransformPoint(DrawRoomScript.drawRoomScript.followMouseGObj.transform.position);

        DORBERIX.DrawRect.SetPointTransform(_localPoint);

        // Each moved corner updates both its object and its DTO, so the wall reload below reads
        // matching data.
        if (DORBERIX.DrawRect.PointObj2 != null && DORBERIX.DrawRect.point2 != null)
        {
            DORBERIX.DrawRect.PointObj2.transform.localPosition = new Vector3(DORBERIX.DrawRect.point2.X, DORBERIX.DrawRect.point2.Z, -15);
            ShareMethods.GetPointDataByGUID(DORBERIX.DrawRect.point2.GUID).x = DORBERIX.DrawRect.point2.X ;
            ShareMethods.GetPointDataByGUID(DORBERIX.DrawRect.point2.GUID).y = DORBERIX.DrawRect.point2.Z ;
        }

        if (DORBERIX.DrawRect.PointObj3 != null && DORBERIX.DrawRect.point3 != null)
        {
            DORBERIX.DrawRect.PointObj3.transform.localPosition = new Vector3(DORBERIX.DrawRect.point3.X,  DORBERIX.DrawRect.point3.Z, -15);
            ShareMethods.GetPointDataByGUID(DORBERIX.DrawRect.point3.GUID).x = DORBERIX.DrawRect.point3.X ;
            ShareMethods.GetPointDataByGUID(DORBERIX.DrawRect.point3.GUID).y = DORBERIX.DrawRect.point3.Z ;
        }

        if (DORBERIX.DrawRect.PointObj4 != null && DORBERIX.DrawRect.point4 != null)
        {
            DORBERIX.DrawRect.PointObj4.transform.localPosition = new Vector3(DORBERIX.DrawRect.point4.X,  DORBERIX.DrawRect.point4.Z, -15);
            ShareMethods.GetPointDataByGUID(DORBERIX.DrawRect.point4.GUID).x = DORBERIX.DrawRect.point4.X ;
            ShareMethods.GetPointDataByGUID(DORBERIX.DrawRect.point4.GUID).y = DORBERIX.DrawRect.point4.Z ;
        }
        // Only the four temporary walls are redrawn, with no 3D and no room detection, which keeps
        // dragging cheap.
        ReloadAllWall(false, false, drawRoomFourWallList);
    }

    /// <summary>
    /// 结束矩形房间绘制
    /// </summary>
    public void EndRectRoom()
    {

        // The temporary walls and their objects are removed first. Final walls are built from the
        // Athena points by addAthenaWalls.
        foreach (RoomWallDto wall in drawRoomFourWallList)
        {
            ShareMethods.currentProgramData.WallList.Remove(wall);

            AccurateDrawCreateGObj.current.deleteGobj(wall.gUID);
        }
        _lastRoomGuid = string.Empty;
        List<RoomDto> newRooms = null;
        // IfCreateRoom decides whether the rectangle is kept; the else branch undoes the preview.
        if (DORBERIX.DrawRect.IfCreateRoom())
        {
            // A new point1 is taken out of the plan before the snapshot, so undo goes back to the
            // plan without it. It is added back right after.
            if(isNewPoint)
            {//如果是新添加的点，那么为了撤回，先移除点再记录UNDO
                DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(DORBERIX.DrawRect.point1);
            }
            string tempAthenaJsonStr = DrawHouseV2SenseController.Instance.AthenaJsonStr;
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.DrawRectRoom, null, null, DrawHouseV2SenseController.Instance.AthenaJsonStr);
            if(isNewPoint)
            {
                DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Add(DORBERIX.DrawRect.point1);
            }
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Add(DORBERIX.DrawRect.point2);
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Add(DORBERIX.DrawRect.point3);
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Add(DORBERIX.DrawRect.point4);
            // Each side is added through addAthenaWalls and TestFuseWalls, so sides that lie on
            // existing walls are merged rather than doubled.
            DORBERIX.FromWallAndRoomToDo.TestFuseWalls(DORBERIX.FromPointToDo.addAthenaWalls(DORBERIX.DrawRect.point1, DORBERIX.DrawRect.point2));
            DORBERIX.FromWallAndRoomToDo.TestFuseWalls(DORBERIX.FromPointToDo.addAthenaWalls(DORBERIX.DrawRect.point3, DORBERIX.DrawRect.point1));
            DORBERIX.FromWallAndRoomToDo.TestFuseWalls(DORBERIX.FromPointToDo.addAthenaWalls(DORBERIX.DrawRect.point4, DORBERIX.DrawRect.point3));
            DORBERIX.FromWallAndRoomToDo.TestFuseWalls(DORBERIX.FromPointToDo.addAthenaWalls(DORBERIX.DrawRect.point2, DORBERIX.DrawRect.point4));
            // Corners that land on existing points are fused with them. For point1 this only
            // applies when the rectangle created it.
            if (isNewPoint && DORBERIX.FromPointToDo.TestFusePoint(DORBERIX.DrawRect.point1))
            {
                DORBERIX.FromPointToDo.fusePoint(DORBERIX.DrawRect.point1);
            }
            if (DORBERIX.FromPointToDo.TestFusePoint(DORBERIX.DrawRect.point2))
            {
                DORBERIX.FromPointToDo.fusePoint(DORBERIX.DrawRect.point2);
            }
            if (DORBERIX.FromPointToDo.TestFusePoint(DORBERIX.DrawRect.point3))
            {
                DORBERIX.FromPointToDo.fusePoint(DORBERIX.DrawRect.point3);
            }
            if (DORBERIX.FromPointToDo.TestFusePoint(DORBERIX.DrawRect.point4))
            {
                DORBERIX.FromPointToDo.fusePoint(DORBERIX.DrawRect.point4);
            }
            // WallToWall with null is called after fusing.
            DORBERIX.DrawRect.WallToWall(null);
            // Openings are recorded before the room rebuild, which may split or delete the walls
            // that carry them.
            List<RoomWallDto> oldWallsWinDooHole = setOldDoorWinHoleWall();
            DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
            // The full reload returns the rooms it found, used below to select the new one.
            newRooms = ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            setDeleteWallDoorWinHole(oldWallsWinDooHole);
        }
        else
        {
            #region DO
            // The rectangle is not kept. A new point1 is taken out of the plan, and the point
            // objects that were created for it are destroyed.
            if (isNewPoint)
            {//如果是添加的点，那么删除点
                // Only a point1 created by this rectangle is removed from the model and has its
                // object destroyed. A reused point keeps both.
                DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(DORBERIX.DrawRect.point1);
            }

            GameObject _temp = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point1);
            if (_temp != null && isNewPoint)
            {
                Destroy(_temp);
            }

            GameObject _temp2 = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point2);
            if (_temp2 != null)
            {
                Destroy(_temp2);
            }

            GameObject _temp4 = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point3);
            if (_temp4 != null)
            {
                Destroy(_temp4);
            }

            GameObject _temp3 = ShareMethods.GetPointGObj(DORBERIX.DrawRect.point4);
            if (_temp3 != null)
            {
                Destroy(_temp3);
            }
            DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
            #endregion
        }
        // Whether or not a room was kept, temporary objects are cleared and the DrawRect points
        // set to null, so the next rectangle starts clean.
        DrawHouseV2SenseController.Instance.DeleteObj();
        DORBERIX.DrawRect.SetPointNull();
        if (newRooms != null && newRooms.Count > 0)
        {
            foreach (RoomDto newRoom in newRooms)
            {
                // The first live new room becomes the current room; the camera is aimed with a
                // distance of 2800 and the room is tap-selected. Later new rooms are ignored.
                if (newRoom != null && newRoom.DeleteStatus == 0)
                {
                    _lastRoomGuid = newRoom.gUID;
                    ShareMethods.currentClickRoomGUID = _lastRoomGuid;

                    DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 2800f);
                    DrawRoomScript.drawRoomScript.EndDrawRectRoomMessage();
                    DrawRoomScript.drawRoomScript.drawRoomFourPointList.Clear();

                    DrawRoomScript.drawRoomScript.UnselectedRoom();
                    GameObject floorObj = ShareMethods.GetFloorGObj(newRoom.gUID);
                    DrawRoomScript.drawRoomScript.currentChooseRoom = floorObj;
                    DrawRoomScript.drawRoomScript.TapSelectRoom(newRoom);
                    break;
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("EndRectRoom end");
    }

    /// <summary>
    /// Returns the live walls that carry at least one non-deleted door, window or hole. Walls whose
    /// three lists are all null or empty are skipped.
    /// </summary>
    private List<RoomWallDto> setOldDoorWinHoleWall()
    {
        List<RoomWallDto> _oldWalls = new List<RoomWallDto>();
        //判断原先是否有压着墙的 门
        foreach (RoomWallDto wall in ShareMethods.currentProgramData.WallList)
        {
            if (wall == null || wall.DeleteStatus == 1)
            {
                continue;
            }

            if (wall.WallDoorList == null || wall.WallDoorList.Count == 0)
            {
                if (wall.WallWindowList == null || wall.WallWindowList.Count == 0)
                {
                    if (wall.WallHoleList == null || wall.WallHoleList.Count == 0)
                    {
                        continue;
                    }
                }
            }

            // Each list is scanned only until it finds a live item; one live item of any kind is
            // enough.
            bool isAdd = false;
            if (wall.WallDoorList != null)
            foreach (RoomWallDoorDto _wallDoor in wall.WallDoorList)
            {
                if (_wallDoor != null && _wallDoor.DeleteStatus == 0)
                {
                    isAdd = true;
                    break;
                }
            }

            if (wall.WallWindowList != null)
            foreach (RoomWallWindowDto _wallWindow in wall.WallWindowList)
            {
                if (_wallWindow != null && _wallWindow.DeleteStatus == 0)
                {
                    isAdd = true;
                    break;
                }
            }

            if (wall.WallHoleList != null)
            foreach (RoomWallHoleDto _wallHole in wall.WallHoleList)
            {
                if (_wallHole != null && _wallHole.DeleteStatus == 0)
                {
                    isAdd = true;
                    break;
                }
            }

            if (isAdd)
            {
                _oldWalls.Add(wall);
            }
        }
        return _oldWalls;
    }

    /// <summary>
    /// For each given wall that is now deleted (walls with DeleteStatus 0 are skipped), every live
    /// door, window and hole object is snapped again to a surviving wall and its position
    /// refreshed.
    /// </summary>
    public void setDeleteWallDoorWinHole(List<RoomWallDto> _oldWalls)
    {
        foreach (RoomWallDto _wall in _oldWalls)
        {
            if (_wall == null || _wall.DeleteStatus == 0)
            {
                continue;
            }

            if (_wall.WallDoorList != null && _wall.WallDoorList.Count > 0)
            {
                // Walking backwards keeps the remaining indices valid if an item leaves this list
                // during the calls.
                for (int i = _wall.WallDoorList.Count - 1; i >= 0; i--)
                {
                    RoomWallDoorDto _wallDoor = _wall.WallDoorList[i];
                    if (_wallDoor != null && _wallDoor.DeleteStatus == 0)
                    {
                        GameObject _wallDoor2DObj = ShareMethods.GetWinAndDoor2DGObj(_wallDoor.gUID, true);
                        if (_wallDoor2DObj != null)
                        {
                            // 非常关键的逻辑  注意该方法中间相关代码的影响 
                            CHouse2D.cHouse2D.CheckDoorOrWinAdsorptionWall(_wallDoor2DObj, 0);

                            // Refreshes the position relative to the object's parent, after
                            // adsorption may have changed that parent. Type codes 0, 1 and 2 are
                            // used here for door, window and hole.
                            if (_wallDoor2DObj.transform.parent != null)
                            {
                                GameObject _tempLines = _wallDoor2DObj.transform.parent.gameObject;
                                CHouse2D.cHouse2D.RefreshWindowAndDoorLocation(_tempLines, null, _wallDoor2DObj, null, true);
                            }
                        }
                    }
                }
            }

            if (_wall.WallWindowList != null && _wall.WallWindowList.Count > 0)
            {
                for (int i = _wall.WallWindowList.Count - 1; i >= 0; i--)
                {
                    RoomWallWindowDto _wallWindow = _wall.WallWindowList[i];
                    if (_wallWindow != null && _wallWindow.DeleteStatus == 0)
                    {
                        GameObject _wallWindow2DObj = ShareMethods.GetWinAndDoor2DGObj(_wallWindow.gUID, true);
                        if (_wallWindow2DObj != null)
                        {
                            CHouse2D.cHouse2D.CheckDoorOrWinAdsorptionWall(_wallWindow2DObj, 1);

                            if (_wallWindow2DObj.transform.parent != null)
                            {
                                GameObject _tempLines = _wallWindow2DObj.transform.parent.gameObject;
                                CHouse2D.cHouse2D.RefreshWindowAndDoorLocation(_tempLines, _wallWindow2DObj, null, null, true);
                            }
                        }
                    }
                }
            }

            if (_wall.WallHoleList != null && _wall.WallHoleList.Count > 0)
            {
                for (int i = _wall.WallHoleList.Count - 1; i >= 0; i--)
                {
                    RoomWallHoleDto _wallHole = _wall.WallHoleList[i];
                    if (_wallHole != null && _wallHole.DeleteStatus == 0)
                    {
                        GameObject _wallHole2DObj = ShareMethods.GetWinAndDoor2DGObj(_wallHole.gUID, true);
                        if (_wallHole2DObj != null)
                        {
                            CHouse2D.cHouse2D.CheckDoorOrWinAdsorptionWall(_wallHole2DObj, 2);

                            if (_wallHole2DObj.transform.parent != null)
                            {
                                GameObject _tempLines = _wallHole2DObj.transform.parent.gameObject;
                                CHouse2D.cHouse2D.RefreshWindowAndDoorLocation(_tempLines, null, null, _wallHole2DObj, true);
                            }

                        }
                    }
                }
            }

        }
    }

    //矩形墙体添加点
    public List<RoomWallDto> OverlapPointSortCreateWall(List<RoomPointDto> overlapWallPoints, int index)
    {
        // Removes duplicate points by GUID (keeping the first), sorts them in descending order,
        // then links neighbours into walls: n points give n - 1 walls. The walls are returned but
        // not added to the program data.
        List<RoomPointDto> newListre = new List<RoomPointDto>();

        //正序排序，如果id重复则加1
        foreach (RoomPointDto item in overlapWallPoints)
        {
            // Counts earlier copies with the same GUID. Only the first copy is kept.
            int k = 0;
            foreach (RoomPointDto kitem in newListre)
            {
                if (kitem.gUID == item.gUID)
                {
                    k++;
                }
            }
            if (k == 0)
                newListre.Add(item);
        }

        // index 1 sorts by y and any other value by x, both descending. Example x values 0, 300,
        // 100 become 300, 100, 0.
        if (index == 1)//再排
        {
            for (int i = 0; i < newListre.Count; i++)
            {
                for (int k = 0; k < newListre.Count - i; k++)
                {
                    // The guard stops k + 1 from going past the end on the first pass, where k
                    // runs up to Count - 1.
                    if (k + 1 != newListre.Count)
                    {
                        if (newListre[k].y < newListre[k + 1].y)
                        {
                            RoomPointDto temp = newListre[k];
                            newListre[k] = newListre[k + 1];
                            newListre[k + 1] = temp;
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < newListre.Count; i++)
            {
                for (int k = 0; k < newListre.Count - i; k++)
                {
                    if (k + 1 != newListre.Count)
                    {
                        if (newListre[k].x < newListre[k + 1].x)
                        {
                            RoomPointDto temp = newListre[k];
                            newListre[k] = newListre[k + 1];
                            newListre[k + 1] = temp;
                        }
                    }
                }
            }
        }
        // Walls run from each point to the next in sorted order, with default thickness, so the
        // example gives 300 to 100 and 100 to 0.
        List<RoomWallDto> newListre2 = new List<RoomWallDto>();
        //相邻的两个点连接起来形成墙体
        for (int i = 0; i < newListre.Count; i++)
        {
            if (i != newListre.Count - 1)
            {
                int point1 = i;
                int point2 = i + 1;

                RoomWallDto _newWall = new RoomWallDto();
                _newWall.gUID = System.Guid.NewGuid().ToString();
                _newWall.BeginPointGUID = newListre[point1].gUID;
                _newWall.EndPointGUID = newListre[point2].gUID;
                _newWall.DeleteStatus = 0;
                _newWall.thickness = ShareMethods.lineWidth;
                newListre2.Add(_newWall);
            }
        }
        return newListre2;
    }

    /// <summary>
    /// 获取线段长度
    /// </summary>
    /// <param name="wallData"></param>
    /// <returns></returns>
    public double GetWallLength(List<Vector2> v2, RoomPointDto beginP, RoomPointDto endP, bool isClockwise)
    {
        // In CenterWall mode this is the distance between the two wall points. In the other modes
        // it is the distance between two vertices of the wall outline v2, chosen by side and by
        // the junction counts.
        double wallLengthF = 0;

        List<RoomWallDto> inWalls = null;
        List<RoomWallDto> outWalls = null;
        // Each endpoint's wall count decides whether its end of the outline has an extra vertex:
        // more than two walls means one more vertex.
        ShareMethods.GetWallsByPoint(beginP, out inWalls, out outWalls);
        int beginPointCount = inWalls.Count + outWalls.Count;

        ShareMethods.GetWallsByPoint(endP, out inWalls, out outWalls);
        int endPointCount = inWalls.Count + outWalls.Count;

        if (wallMarkingLineType == DrawRoomScript.WallMarkingLine.CenterWall)
        {
            wallLengthF = Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), new Vector2((float)endP.x, (float)endP.y));
        }
        else
        {
            bool _needShowT = true;
            // Exterior with clockwise order, or interior with counter-clockwise order, measures
            // from v2[0]. The other two pairings measure the side that starts at v2[1] or v2[2].
            if (wallMarkingLineType == DrawRoomScript.WallMarkingLine.ExteriorWall)
            {
                if (isClockwise)
                {
                    _needShowT = true;
                }
                else
                {
                    _needShowT = false;
                }
            }
            else
            {
                if (isClockwise)
                {
                    _needShowT = false;
                }
                else
                {
                    _needShowT = true;
                }
            }

            if (_needShowT)
            {
                Vector2 _bP = v2[0];
                Vector2 _eP = new Vector2(0, 0);
                // The end index moves by one for each end with more than two walls: 3 with no
                // junctions, 4 with one, 5 with both.
                if (endPointCount > 2)
                {
                    if (beginPointCount > 2)
                    {
                        _eP = v2[5];
                    }
                    else
                    {
                        _eP = v2[4];
                    }
                }
                else
                {
                    if (beginPointCount > 2)
                    {
                        _eP = v2[4];
                    }
                    else
                    {
                        _eP = v2[3];
                    }
                }

                wallLengthF = Vector2.Distance(_bP, _eP);
            }
            else
            {
                Vector2 _bP = new Vector2(0, 0);
                Vector2 _eP = new Vector2(0, 0);
                // Only the begin junction moves this side: v2[1] to v2[2] normally, v2[2] to v2[3]
                // when the begin point joins more than two walls.
                if (beginPointCount > 2)
                {
                    _bP = v2[2];
                    _eP = v2[3];
                }
                else
                {
                    _bP = v2[1];
                    _eP = v2[2];
                }
                wallLengthF = Vector2.Distance(_bP, _eP);
            }
        }
        return wallLengthF;
    }

    /// <summary>
    /// 重新整理墙
    /// </summary>
    /// <param name="isCreate3DWall">是否创建3D墙</param>
    /// <param name="isCycleAllLine">是否重新圈线</param>
    /// <param name="changeWalls">需要刷新的墙</param>
    public List<RoomDto> ReloadAllWall(bool isCreate3DWall, bool isCycleAllLine, List<RoomWallDto> changeWalls)
    {
        // Rebuilds the 2D objects of the given walls. Live walls are compared with the oldWalls
        // cache and rebuilt only if their outline moved; deleted walls are hidden in 2D and 3D. It
        // then runs room detection when asked and returns the rooms it creates, or null when it
        // does not run.
        List<RoomWallDto> allWalls = new List<RoomWallDto>();

        //如果是缩放的话，那么不用重新赋值
        bool isChange = false;
        foreach (RoomWallDto _item in changeWalls)
        {
            if (_item == null)
            {
                continue;
            }

            // The object is looked up before the branch, since both the live and the deleted path
            // need it.
            GameObject wallObj = ShareMethods.GetWallGObj(_item);
            if (_item.DeleteStatus != 1)
            {
                List<Vector2> _loadMeshPointv2 = null;
                List<Vector2> _outLoadMeshPointv2 = null;

                if (wallObj != null)
                {
                    wallObj.SetActive(true);
                }

                RoomPointDto bPoint = null;
                RoomPointDto ePoint = null;
                // GetWallVertexs returns the outline and fills in the side lists and resolved
                // endpoints used for both the cache and the rebuild.
                List<Vector2> meshPoint = ShareMethods.GetWallVertexs(_item, out _loadMeshPointv2, out _outLoadMeshPointv2, out bPoint, out ePoint);
                bool _dceXiuGai = true;
                if (oldWalls != null && oldWalls.ContainsKey(_item.gUID))
                {
                    OldWallPointDto _dw = oldWalls[_item.gUID];
                    // A wall counts as unchanged only if its GUID, both endpoint GUIDs and vertex
                    // count match and every vertex lies within 0.01 of the cached one.
                    if (_dw.wallGUID == _item.gUID && _dw.startGUID == _item.BeginPointGUID && _dw.endGUID == _item.EndPointGUID && _dw.v2.Count == meshPoint.Count)
                    {
                        int _equalNum = 0;
                        for (int i = 0; i < meshPoint.Count; i++)
                        {
                            if (Vector2.Distance(meshPoint[i], _dw.v2[i]) < 0.01f)
                            {
                                _equalNum++;
                            }
                        }

                        if (_equalNum == meshPoint.Count)
                        {
                            _dceXiuGai = false;
                        }
                    }
                }
                // The cache is replaced whether or not the mesh is rebuilt, so the next comparison
                // uses this outline.
                OldWallPointDto _new = new OldWallPointDto();
                _new.wallGUID = _item.gUID;
                _new.startGUID = _item.BeginPointGUID;
                _new.endGUID = _item.EndPointGUID;
                _new.v2 = new List<Vector2>(meshPoint);
                if (oldWalls != null && oldWalls.ContainsKey(_item.gUID))
                {
                    oldWalls[_item.gUID] = _new;
                }
                else
                {
                    oldWalls.Add(_item.gUID, _new);
                }

                // Unchanged walls skip CreateWallGObj completely, including the 3D wall step.
                if (_dceXiuGai)
                {
                    CreateWallGObj(wallObj, _item.gUID, meshPoint, isCreate3DWall, _loadMeshPointv2, _outLoadMeshPointv2, isCycleAllLine, _item,bPoint,ePoint);
                }
            }
            else if (_item.DeleteStatus == 1)
            {
                if (wallObj != null)
                {
                    if (wallObj != null && wallObj.activeSelf)
                    {
                        wallObj.SetActive(false);
                    }
                    // Only the first 3D wall whose name contains the GUID is hidden.
                    foreach (GameObject _3DWall in CHouse3D.all3DWallParent)
                    {
                        if (_3DWall != null && _3DWall.name.Contains(_item.gUID))
                        {
                            _3DWall.SetActive(false);
                            break;
                        }
                    }

                    // The cache entry is dropped only when a 2D object existed for the deleted
                    // wall.
                    if (oldWalls != null && oldWalls.ContainsKey(_item.gUID))
                    {
                        oldWalls.Remove(_item.gUID);
                    }
                }
            }
        }

        List<RoomDto> _newRoomList = null;
        if (isCycleAllLine)
        {
            //对线段进行圈线
            if (DrawRoomScript.drawRoomScript.facsimileState && ShareMethods.curDeviceType != MyDeviceType.Android && ShareMethods.curDeviceType != MyDeviceType.IPhone)
            {
                // In facsimile mode on PC, wall and point colours are switched to show before
                // rooms are found.
                DrawRoomScript.drawRoomScript.SetWallOrPointColor("show");
            }

            // Room detection always covers the whole WallList, not just the changed walls, because
            // a local change can split or merge rooms anywhere.
            CycleAllLine(ShareMethods.currentProgramData.WallList, isCreate3DWall, isChange,out _newRoomList);
        }

        return _newRoomList;
    }

    /// <summary>
    /// 获取起点和端点延长线 
    /// </summary>
    /// <param name="_sPoint"></param>
    /// <param name="_ePoint"></param>
    /// <returns></returns>
    protected Vector2 GetStartPointExtendPointInRoom(RoomWallDto _wall, Vector2 _sV2, Vector2 _eV2, float extendNum)
    {
        // Gets the two points that GetLineExtendPoint computes at extendNum from _sV2 towards
        // _eV2, and returns one of them. When the wall belongs to exactly one room the room
        // polygon decides; otherwise _start is returned.
        Vector2 _ed = Vector2.zero;
        Vector2[] _points = DrawRoomScript.drawRoomScript.shareMathD.GetLineExtendPoint(_sV2, _eV2, extendNum);
        Vector2 _start = _points[0];
        Vector2 _end = _points[1];
        _ed = _start;

        // 判断起始点是否在其他房间内
        List<RoomDto> _tempRoomDtos = new List<RoomDto>();
        // Live rooms whose wall lists contain this wall are gathered once each.
        foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            if (_room == null || _room.DeleteStatus == 1)
            {
                continue;
            }
            //这里将拿到的墙数组中只要有包含该墙的房间则加入临时房间组
            if (_room.WallGUIDList.Contains(_wall.gUID) && !_tempRoomDtos.Contains(_room))
            {
                _tempRoomDtos.Add(_room);
            }
        }

        if (_tempRoomDtos.Count == 1)
        {
            RoomDto _tempRoom = _tempRoomDtos[0];

            List<Vector2> _tempRoomPoint = _tempRoom.getRoomPointV2s();
            // When the polygon test is false for _start, _end is returned. Otherwise, when it is
            // false for _end, _start is kept. If both tests are true, _start stays.
            if (!ShareMethods.isInPolygonOuterByVecs(_tempRoomPoint, _start))
            {
                _ed = _end;
            }
            else if (!ShareMethods.isInPolygonOuterByVecs(_tempRoomPoint, _end))
            {
                _ed = _start;
            }

        }

        return _ed;
    }

    /// <summary>
    /// 设置墙标注的位置
    /// </summary>
    public void setWallLabelLocalPos(RoomWallDto _w)
    {
        // Places the wall's Sprite_B label at a point 20 units from the wall midpoint towards its
        // begin point, with the side chosen by GetStartPointExtendPointInRoom.
        GameObject _wGobj = ShareMethods.GetWallGObj(_w);
        GameObject _wLabelGObj = ShareMethods.GetSubGameObjectBySubName(_wGobj, "Sprite_B");
        if (_wLabelGObj != null)
        {
            RoomPointDto _beginP = null;
            RoomPointDto _endP = null;
            ShareMethods.GetWallBeginAndEndPoint(_w, out _beginP, out _endP);

            if (_beginP != null && _endP != null)
            {
                //求出线段的中点
                Vector3 _centerPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(_beginP.MyV2(), _endP.MyV2());
                // z -15 puts the midpoint at the same depth as point objects, though only x and y
                // are passed on.
                _centerPoint = new Vector3(_centerPoint.x, _centerPoint.y, -15);

                Vector2 _sLocalPoint = GetStartPointExtendPointInRoom(_w, new Vector2(_centerPoint.x, _centerPoint.y), _beginP.MyV2(), 20f);
                // A NaN result, for example from a zero-length wall, leaves the label where it
                // was.
                if (!float.IsNaN(_sLocalPoint.x) && !float.IsNaN(_sLocalPoint.y))
                {
                    _wLabelGObj.transform.localPosition = new Vector3(_sLocalPoint.x, _sLocalPoint.y, _wLabelGObj.transform.localPosition.z);
                }
            }
        }
    }

    /// <summary>
    /// 创建墙体
    /// </summary>
    /// <param name="wallGObj">墙体层级上的GameObject</param>
    /// <param name="GUID">GameObject赋的GUID格式</param>
    /// <param name="v2">墙体外侧的点</param>
    /// <param name="isCreate3DWall">是否创建3D墙</param>
    /// <param name="bl"></param>
    /// <param name="el"></param>
    /// <param name="isCycleAllLine"></param>
    /// <param name="currentWall"></param>
    /// <param name="beginP"></param>
    /// <param name="endP"></param>

    public void CreateWallGObj(GameObject wallGObj, string GUID, List<Vector2> v2, bool isCreate3DWall, List<Vector2> bl, List<Vector2> el, bool isCycleAllLine, RoomWallDto currentWall, RoomPointDto beginP, RoomPointDto endP)
    {
        // Returns without drawing for an empty outline, missing side lists, a null wall or missing
        // endpoints, and for walls shorter than 1 unit. After the int cast, a length of 0.9
        // becomes 0 and is skipped.
        if (v2 == null || v2.Count <= 0)
        {
            return;
        }

        if (bl == null || el == null)
        {
            return;
        }

        bool _hasPointIsNaN = false;

        if (currentWall == null)
        {
            return;
        }

        if (!_hasPointIsNaN)
        {
            if (beginP == null || endP == null)
            {
                return;
            }
            // The cast drops the fractional part before the comparison below.
            double _wallLength = (int)DrawRoomScript.drawRoomScript.shareMathD.GetLineDistanceByDoubleNum(beginP.x, beginP.y, endP.x, endP.y);

            if (_wallLength < 1)
            {
                return;
            }

            // The shown length then comes from GetWallLength, which may measure a side of the
            // outline instead of the centre line.
            _wallLength = GetWallLength(v2, beginP, endP, true);

            GameObject _tempLineClone = null;
            // A wall with no object gets one from the wall prefab, named with the wall GUID and
            // tagged Wall so lookups and raycasts find it.
            if (wallGObj == null)
            {
                _tempLineClone = NGUITools.AddChild(GlobalObject.lines, DrawRoomScript.drawRoomScript.wallPrefab);
                _tempLineClone.name = GUID;
                _tempLineClone.tag = "Wall";
            }
            else
            {
                _tempLineClone = wallGObj;
            }

            changeWallGobjMesh(_tempLineClone, v2.ToArray(), beginP.MyV2(), endP.MyV2(), _wallLength);
        }

        //如果勾上创建3D墙，并且圈线不是通过缩放引起的那么就会创造3D墙
        if (isCreate3DWall && isCycleAllLine && !ShareMethods.isNewDrawHouseCode)
        {
            // 3D walls are built only when both flags are set and the newer drawing code path is
            // off.
            DrawRoomScript.drawRoomScript.cHouse3D.Create3DWall(currentWall, v2, bl, el, _hasPointIsNaN);
        }
    }

    /// <summary>
    /// 改变自身的2D高亮效果
    /// </summary>
    /// <param name="go"></param>
    /// <param name="v2"></param>
    /// <param name="beginP"></param>
    /// <param name="endP"></param>
    /// <param name="length"></param>
    public void changeWallGobjMesh(GameObject go, Vector2[] v2, Vector2 bpV2, Vector2 ePV2, double length)
    {
        // Rebuilds the wall's mesh from its outline, then places, rotates and sizes the length
        // label (Sprite_B) and the hit box (BOX) at the wall midpoint, and applies device-specific
        // material and depth.
        go.transform.localPosition = new Vector3(0, 0, PlatformDefaultValue.wallZNum);
        MeshFilter myfilter = go.GetComponent<MeshFilter>();

        //为顶点数组申请空间空间
        Mesh mesh = myfilter.mesh;
        // Clear removes the old triangles before the new vertices are assigned, so indices cannot
        // point past a shorter vertex array.
        mesh.Clear();
        Vector3[] _WallMeshPoint = new Vector3[v2.Length];
        Vector2[] _WallUvPoint = new Vector2[v2.Length];
        int[] _wallTris = new int[0];

        // The triangle indices come from the outline order, and the vertex array below keeps that
        // order.
        _wallTris = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(v2);

        for (int i = 0; i < _WallMeshPoint.Length; i++)
        {
            _WallMeshPoint[i].x = v2[i].x;
            _WallMeshPoint[i].y = v2[i].y;
            _WallMeshPoint[i].z = 0;
        }

        mesh.vertices = _WallMeshPoint;
        // UV is an array of zeroed Vector2 values of the right length.
        mesh.uv = _WallUvPoint;
        mesh.triangles = _wallTris;
        mesh.RecalculateNormals();

        float wallAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(bpV2, ePV2);
        // Adding 180, then taking mod 360 and folding values over 180 keeps the label angle in 0
        // to 180. Example: 270 becomes 450, then 90; 10 becomes 190, then 10.
        wallAngle += 180;

        Vector3 _centerPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(bpV2, ePV2);
        _centerPoint = new Vector3(_centerPoint.x, _centerPoint.y, -15);

        if (!float.IsNaN(_centerPoint.x) && !float.IsNaN(_centerPoint.y))
        {
            // The inverse anchor scale keeps label text the same size on screen at any zoom.
            float localScale = 1 / GlobalObject.houseAnchor.transform.localScale.x;

            GameObject scriptAValue = null;
            GameObject scriptBValue = null;
            GameObject boxValue = null;
            // Children are matched by name and the loop stops once all three are found.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject _childGameObject = go.transform.GetChild(i).gameObject;
                if (_childGameObject.name == "Sprite_A")
                {
                    scriptAValue = _childGameObject;
                }
                else if (_childGameObject.name == "Sprite_B")
                {
                    scriptBValue = _childGameObject;
                }
                else if (_childGameObject.name == "BOX")
                {
                    boxValue = _childGameObject;
                }

                if (scriptAValue != null && scriptBValue != null && boxValue != null)
                {
                    break;
                }
            }

            UISprite _wallLabelUISprite = scriptBValue.GetComponent<UISprite>();


            //设置它的父类节点
            _wallLabelUISprite.transform.parent = GlobalObject.lines.transform;
            // The label is parented to the wall layer while its position and rotation are set, so
            // the midpoint is used in that layer's space, and is then put back under the wall.
            _wallLabelUISprite.transform.localPosition = _centerPoint;
            wallAngle = wallAngle % 360;
            if (wallAngle > 180)
            {
                wallAngle = wallAngle - 180;
            }
            _wallLabelUISprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, wallAngle));
            //sprite大小根据长度变化
            _wallLabelUISprite.GetComponentInChildren<UIWidget>().width = (int)length;
            _wallLabelUISprite.transform.parent = go.transform;

            UILabel _wallLabel = _wallLabelUISprite.GetComponentInChildren<UILabel>();
            _wallLabel.GetComponent<BoxCollider>().enabled = false;
            // The text is the wall length times furnitureScale, rounded to a whole number.
            _wallLabel.text = Convert.ToDouble(length * ShareMethods.furnitureScale).ToString("0");
            //根据角度旋转值调整label旋转方向
            float _angle = _wallLabelUISprite.transform.localEulerAngles.z;
            // Unity reports localEulerAngles.z in 0 to 360, so a sprite angle of 0 to 90 keeps the
            // text upright and anything else turns the text 180 degrees.
            if ((_angle <= 90 && _angle > 0) || (_angle <= 0 && _angle >= -90))
            {
                _wallLabel.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                _wallLabel.transform.localEulerAngles = new Vector3(0, 0, 180);
            }

            // A negative y scale keeps its mirroring while the size is set to the inverse zoom.
            if (_wallLabel.transform.localScale.y < 0)
            {
                _wallLabel.transform.localScale = new Vector3(localScale, -localScale, localScale);
            }
            else
            {
                _wallLabel.transform.localScale = new Vector3(localScale, localScale, localScale);
            }
            _wallLabel.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
            _wallLabel.fontSize = PlatformDefaultValue.wallLabelFontSize;
            GameObject _wallTips = ShareMethods.GetSubGameObjectBySubName(_wallLabel.gameObject, "bg");

            if (_wallTips != null)
            {
                _wallTips.transform.localScale = new Vector3(1, 1, 1);
                // The background width grows with the number of characters, for example 4 digits
                // times wallLabelwidth.
                _wallTips.GetComponent<UIWidget>().width = _wallLabel.text.Length * PlatformDefaultValue.wallLabelwidth;
                _wallTips.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
            }

            // Sprite_A is turned off; only Sprite_B shows the length.
            UISprite _scriptAValueSprite = scriptAValue.GetComponent<UISprite>();
            _scriptAValueSprite.enabled = false;

            // The hit box goes through the same reparent, place and rotate steps as the label,
            // with the wall length as its width.
            Transform _wallBox = boxValue.transform;
            _wallBox.parent = GlobalObject.lines.transform;
            _wallBox.localPosition = _centerPoint;
            _wallBox.localRotation = Quaternion.Euler(new Vector3(0, 0, wallAngle));
            _wallBox.GetComponent<UIWidget>().width = (int)length;
            _wallBox.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
            _wallBox.parent = go.transform;

            // On mobile the label atlas is cleared and the wall gets a transparent material in the
            // default wall colour, at z -30 so walls can be touched.
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
            {//要考虑 为了使其没有影响，此时的高亮点必须要能被点击到
                _wallLabelUISprite.atlas = null;
                go.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                go.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -30);
            }
            else
            {
                go.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
            }

            //特定公司的PC端，放大墙标注的碰撞框
            if (ShareMethods.shareMethods.curCompanyIsSolriTia() && ShareMethods.curDeviceType == MyDeviceType.Windows)
            {
                // On Windows, when the shared per-customer check passes, the label collider is
                // made taller using a height from PlatformDefaultValue.
                BoxCollider boxCollider = _wallLabelUISprite.GetComponent<BoxCollider>();
                Vector3 scaleNum = boxCollider.size;
                boxCollider.size = new Vector3(scaleNum.x, PlatformDefaultValue.SolriTiaPCWallLabelBoxHeight, scaleNum.y);
            }

        }
    }

    /// <summary>
    /// 得到积木墙的内侧极点
    /// </summary>
    /// <param name="_room"></param>
    /// <returns></returns>
    public List<Vector2> getRoomFloorPointV2s(RoomDto room, bool is3D = false)
    {
        // Returns the outline of a room's floor. It keeps room points that touch at least two
        // walls, removes points with fewer than two kept neighbours, and gives plan coordinates,
        // or coordinates divided by exceptNum when is3D is true.
        List<Vector2> _result = new List<Vector2>();
        List<RoomPointDto> _roomPoints = new List<RoomPointDto>();
        List<string> _roomPointGUIDs = new List<string>();
        foreach (string _pointGUID in room.PointGUIDList)
        {
            RoomPointDto _pDto = ShareMethods.GetPointDataByGUID(_pointGUID);
            // Points with NaN coordinates are skipped before their walls are looked up.
            if (double.IsNaN(_pDto.x) || double.IsNaN(_pDto.y))
            {
                continue;
            }
            List<RoomWallDto> _inWalls = null;
            List<RoomWallDto> _outWalls = null;
            ShareMethods.GetWallsByPoint(_pDto, out _inWalls, out _outWalls);
            // A point needs at least two walls to be a corner. A dangling wall end is dropped
            // here.
            if (_inWalls != null && _outWalls != null && _outWalls.Count + _inWalls.Count > 1 &&
                !_roomPoints.Contains(_pDto))
            {
                _roomPointGUIDs.Add(_pDto.gUID);
                _roomPoints.Add(_pDto);
            }
        }


        // Pruning goes from the last point to the first, so removing entries from _roomPointGUIDs
        // does not disturb the list being walked.
        for (int i = _roomPoints.Count - 1; i >= 0; i--)
        {
            RoomPointDto _p = _roomPoints[i];
            checkPointRelation(_roomPointGUIDs, _p);
        }

        foreach (string _pointGUID in _roomPointGUIDs)
        {
            RoomPointDto _pDto = ShareMethods.GetPointDataByGUID(_pointGUID);
            if (_pDto == null || _pDto.DeleteStatus == 1)
            {
                continue;
            }

            // 这里会有小数点的精度问题
            if (is3D)
            {
                // Dividing by exceptNum converts plan units into 3D scene units.
                _result.Add(new Vector2(_pDto.MyV2().x / ShareMethods.exceptNum, _pDto.MyV2().y / ShareMethods.exceptNum));
            }
            else
            {
                _result.Add(_pDto.MyV2());
            }
        }

        return _result;
    }

    /// <summary>
    /// Keeps a point in addedGUIDs only if it is still there and links to at least two other kept
    /// points. A point with one kept neighbour or none is removed.
    /// </summary>
    public void checkPointRelation(List<string> addedGUIDs, RoomPointDto _point)
    {
        if (!addedGUIDs.Contains(_point.gUID))
        {
            return;
        }
        // Relations are taken from the point's walls and then cut down to points still in the kept
        // set.
        List<string> _relationPointGUIDs = _point.GetAllRelationPointGUIDs();
        for (int i = _relationPointGUIDs.Count - 1; i >= 0; i--)
        {
            string _relationP = _relationPointGUIDs[i];
            if (!addedGUIDs.Contains(_relationP))
            {
                _relationPointGUIDs.Remove(_relationP);
            }
        }

        if (_relationPointGUIDs.Count == 2)
        {
            if (addedGUIDs.Contains(_relationPointGUIDs[0]) && addedGUIDs.Contains(_relationPointGUIDs[1]))
            {
                return;
            }
            else
            {
                addedGUIDs.Remove(_point.gUID);
                if (addedGUIDs.Contains(_relationPointGUIDs[0]))
                {
                    checkPointRelation(addedGUIDs, ShareMethods.GetPointDataByGUID(_relationPointGUIDs[0]));
                }
                else if (addedGUIDs.Contains(_relationPointGUIDs[1]))
                {
                    checkPointRelation(addedGUIDs, ShareMethods.GetPointDataByGUID(_relationPointGUIDs[1]));
                }
            }
        }
        else if (_relationPointGUIDs.Count <= 1)
        {
            // Example: a spur point whose only kept neighbour is the room corner it hangs from has
            // a count of 1 and is removed.
            addedGUIDs.Remove(_point.gUID);
        }
    }

    /// <summary>
    /// 对线段进行圈图
    /// </summary>
    public void CycleAllLine(List<RoomWallDto> _wallLists, bool isCreate3DWall, bool isChange, out List<RoomDto> newRoomList)
    {
        // Rebuilds all rooms from the walls. Existing rooms are marked deleted, the planar graph
        // faces are computed, matching rooms are revived and new ones made, floors are refreshed,
        // leftover rooms and their objects are removed, and skirting lines and products are given
        // to rooms again. New rooms come back through newRoomList.
        if (setRoomTypeList == null)
        {
            setRoomTypeList = new List<RoomDto>();
        }

        setRoomTypeList.Clear(); 

        newRoomList = new List<RoomDto>();

        // While a point or wall is being dragged, only existing floor meshes follow their points
        // and rooms are not rebuilt. This return also leaves oldRoomCount unchanged.
        if (!isChange && ShareMethods.isDragWallandPoint && DrawRoomScript.drawRoomScript.isMovePointOrWall)
        {
            foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
            {
                if (room == null || room.DeleteStatus == 1)
                {
                    continue;
                }

                GameObject floorGObj = ShareMethods.GetFloorGObj(room.gUID);

                if (floorGObj != null)
                {
                    List<Vector2> pInsideOfRoom = getRoomFloorPointV2s(room);
                    ShareMethods.RefreshFloor(floorGObj, pInsideOfRoom, false);
                }
            }

            return;
        }


        List<BoDaXianDto> boDaXianDtos = new List<BoDaXianDto>();
        List<RoomDto> delRoomDtos = new List<RoomDto>();
        // Every room is marked deleted first. Rooms that were live are kept in delRoomDtos so new
        // rooms can copy their textures, and all skirting lines are collected to be assigned
        // again.
        if (ShareMethods.currentProgramData.RoomList.Count > 0)
        {
            foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
            {
                if (room == null)
                {
                    continue;
                }
                if (room.DeleteStatus == 0)
                {
                    delRoomDtos.Add(room);
                }
                room.DeleteStatus = 1;
                boDaXianDtos.AddRange(room.BoDaXianList);
            }
        }

        List<RoomPointDto> allPoints = new List<RoomPointDto>();

        //再构建圈线
        foreach (RoomPointDto _d in ShareMethods.currentProgramData.PointList)
        {
            if (_d == null || _d.DeleteStatus == 1)
            {
                continue;
            }

            // Points pass only if CheckDragPointObtainOtherPoint accepts them and both integer
            // coordinates are at most 9 characters long, which leaves out huge values. For example
            // 1000000000 is dropped.
            if (ShareMethods.CheckDragPointObtainOtherPoint(_d))
            {
                int _pointX = (int)(_d.x);
                int _pointY = (int)(_d.y);
                if (_pointX.ToString().Length > 9)
                {
                    continue;
                }
                else if (_pointY.ToString().Length > 9)
                {
                    continue;
                }
                else
                {
                    allPoints.Add(_d);
                }
            }
        }

        List<Line> allLines = new List<Line>();
        // Each live wall becomes an edge given by indices into allPoints. _flag is set if either
        // endpoint is found, and both indices start at 0.
        foreach (RoomWallDto _wall in _wallLists)
        {
            if (_wall == null || _wall.DeleteStatus == 1)
            {
                continue;
            }

            RoomPointDto pointBegin = null;
            RoomPointDto pointEnd = null;
            ShareMethods.GetWallBeginAndEndPoint(_wall, out pointBegin, out pointEnd);
            int beginIndex = 0;
            int endIndex = 0;
            bool _flag = false;

            for (int i = 0; i < allPoints.Count; i++)
            {
                if (pointBegin != null && pointBegin.gUID == allPoints[i].gUID)
                {
                    _flag = true;
                    beginIndex = i;
                }
                if (pointEnd != null && pointEnd.gUID == allPoints[i].gUID)
                {
                    _flag = true;
                    endIndex = i;
                }
            }
            if (_flag)
            {
                Line line = new Line();
                line.startindex = beginIndex;
                line.endindex = endIndex;
                allLines.Add(line);
            }
        }

        PlannarGraph pgraph = new PlannarGraph();
        for (int i = 0; i < allPoints.Count; i++)
        {
            RoomPointDto point = allPoints[i];

            // Vertices are added in allPoints order, so graph indices match allPoints positions.
            // Coordinates are divided by exceptNum.
            pgraph.addVertex((float)point.x / ShareMethods.exceptNum, (float)point.y / ShareMethods.exceptNum);
        }

        foreach (Line line in allLines)
        {
            pgraph.addEdge(line.startindex, line.endindex);
        }

        // embedding fills each subgraph's faces, each a list of vertex indices around one closed
        // region.
        pgraph.embedding();

        List<List<RoomWallDto>> newRoomPointLists = new List<List<RoomWallDto>>();
        List<List<string>> _pcGUIDLists = new List<List<string>>();

        foreach (SubPlannarGraph sp in pgraph.subGraphSet)
        {
            if (sp.faces != null && sp.faces.Count > 0)
            {
                foreach (List<int> list in sp.faces)
                {
                    List<RoomWallDto> newRoomPoints = new List<RoomWallDto>();
                    List<string> firstPIGUIDs = new List<string>();
                    // Each face vertex is paired with the one before it, and index 0 pairs with
                    // the last vertex, so the walls of the closed loop are collected. The vertex
                    // GUIDs are kept in face order.
                    for (int i = 0; i < list.Count; i++)
                    {
                        RoomPointDto fPoint = null;
                        RoomPointDto ePoint = null;
                        if (i == 0)
                        {
                            fPoint = allPoints[list[list.Count - 1]];
                        }
                        else
                        {
                            fPoint = allPoints[list[i - 1]];
                        }
                        ePoint = allPoints[list[i]];

                        RoomWallDto _fWall = null;
                        ShareMethods.GetWallBeginAndEndPointByWall(out _fWall, fPoint, ePoint);
                        if (_fWall != null)
                        {
                            newRoomPoints.Add(_fWall);
                        }
                        firstPIGUIDs.Add(allPoints[list[i]].gUID);
                    }
                    newRoomPointLists.Add(newRoomPoints);
                    _pcGUIDLists.Add(firstPIGUIDs);
                }
            }
        }

        List<RoomWallDto> newRoomWall = new List<RoomWallDto>();
        for (int k = 0; k < newRoomPointLists.Count; k++)
        {
            List<RoomWallDto> _newRoomWalls = newRoomPointLists[k];
            // Faces with no matching walls give no room.
            if (_newRoomWalls == null || _newRoomWalls.Count == 0)
            {
                continue;
            }

            List<Vector2> _newRoomPs = new List<Vector2>();
            List<RoomPointDto> _tempPs = new List<RoomPointDto>();
            List<string> _tempPGUIDs = _pcGUIDLists[k];
            List<string> _addedPGUIDs = new List<string>();
            foreach (string _pointGUID in _tempPGUIDs)
            {
                RoomPointDto _pDto = ShareMethods.GetPointDataByGUID(_pointGUID);
                if (_pDto == null || _pDto.DeleteStatus == 1)
                {
                    continue;
                }
                List<RoomWallDto> _inWalls = null;
                List<RoomWallDto> _outWalls = null;
                ShareMethods.GetWallsByPoint(_pDto, out _inWalls, out _outWalls);
                // Corner filtering and pruning match getRoomFloorPointV2s, giving the floor
                // outline _newRoomPs.
                if (_inWalls != null && _outWalls != null && _outWalls.Count + _inWalls.Count > 1 &&
                    !_tempPs.Contains(_pDto))
                {
                    _addedPGUIDs.Add(_pDto.gUID);
                    _tempPs.Add(_pDto);
                }
            }


            for (int i = _tempPs.Count - 1; i >= 0; i--)
            {
                RoomPointDto _p = _tempPs[i];
                checkPointRelation(_addedPGUIDs, _p);
            }

            foreach (string _pointGUID in _addedPGUIDs)
            {
                RoomPointDto _p = ShareMethods.GetPointDataByGUID(_pointGUID);
                if (_p == null || _p.DeleteStatus == 1)
                {
                    continue;
                }

                // 这里会有小数点的精度问题
                _newRoomPs.Add(_p.MyV2());
            }

            RoomDto _newRoom = null;

            bool _isFind = false;
            // A room that matches these points is reused and revived, including one marked deleted
            // above, so unchanged rooms keep their GUID, textures and contents.
            foreach (RoomDto newRoom in ShareMethods.currentProgramData.RoomList)
            {
                if (newRoom == null)
                {
                    continue;
                }
                if (ShareMethods.WhetherTheCurrentRoom(_tempPs, null, newRoom))
                {
                    _newRoom = newRoom;
                    _newRoom.DeleteStatus = 0;
                    _isFind = true;
                    break;
                }
            }

            bool _changeFloorSize = false;
            if (!_isFind)
            {
                _newRoom = new RoomDto();

                // Only new rooms are reported through newRoomList; revived rooms are not.
                newRoomList.Add(_newRoom);         //赋值给临时的 
                _newRoom.isOpenedSetLight = false;

                _newRoom.WallGUIDList = new List<string>();

                // 添加新
                _newRoom.gUID = System.Guid.NewGuid().ToString(); ;

                // A new room's point list takes every face vertex GUID once, including points
                // removed from the floor outline.
                _newRoom.PointGUIDList = new List<string>();
                _newRoom.DeleteStatus = 0;

                // 设置地砖
                _newRoom.ceilingTextureColor = "1_1_1";

                // 创建新的地板对象
                foreach (string _tempPGUID in _tempPGUIDs)
                {
                    if (!_newRoom.PointGUIDList.Contains(_tempPGUID))
                    {
                        _newRoom.PointGUIDList.Add(_tempPGUID);
                    }
                }

                ShareMethods.currentProgramData.RoomList.Add(_newRoom);

                GameObject floor = NGUITools.AddChild(DrawRoomScript.drawRoomScript.floors, DrawRoomScript.drawRoomScript.floorPrefab);
                // The floor object name is the room GUID plus _myFloor, which GetFloorGObj and
                // cleanup depend on.
                floor.name = _newRoom.gUID + "_myFloor";
                floor.transform.localScale = new Vector3(1, 1, 1);
                floor.tag = "Floor";
                floor.transform.localPosition = new Vector3(0, 0, 0);
                ChangeFloorMaterial.changeFloorMaterial(floor, _newRoom);

                floor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs_Alpha");
                // With the facsimile underlay hidden the floor is opaque (alpha 1). With it
                // visible the floor uses alpha 100/255, about 0.39, so the underlay shows through.
                if (!GlobalObject.facsimileTexture.activeSelf)
                {
                    if (floor.GetComponent<Renderer>().material.HasProperty("_Alpha"))
                    {
                        floor.GetComponent<Renderer>().material.SetFloat("_Alpha", 1);
                    }
                    floor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
                }
                else
                {
                    floor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs_Alpha");
                    if (floor.GetComponent<Renderer>().material.HasProperty("_Alpha"))
                    {
                        floor.GetComponent<Renderer>().material.SetFloat("_Alpha", 100f / 255);
                    }
                }

                foreach (RoomWallDto _wall in _newRoomWalls)
                {
                    if (_wall != null && _wall.DeleteStatus != 1 && !_newRoom.WallGUIDList.Contains(_wall.gUID))
                    {
                        _newRoom.WallGUIDList.Add(_wall.gUID);
                    }
                }

                //改变2D地板的大小
                ShareMethods.RefreshFloor(floor, _newRoomPs, false);

                // Any old mesh colliders are destroyed so the collider added below matches the new
                // floor mesh.
                if (floor.GetComponent<MeshCollider>() != null)
                {
                    MeshCollider[] _mcs = floor.GetComponents<MeshCollider>();
                    foreach (MeshCollider _mc in _mcs)
                    {
                        Destroy(_mc);
                    }
                }

                // A label area is read after taking off the square-metre sign. If it does not
                // parse it reads 0 and no collider is added.
                if (floor.GetComponentInChildren<UILabel>() != null)
                {
                    float _textArea = 0;
                    float.TryParse(floor.GetComponentInChildren<UILabel>().text.Replace("㎡", string.Empty), out _textArea);
                    if (_textArea >= 0.01f)
                    {
                        float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_newRoomPs.ToArray());
                        float _triArea = getFloorTriArea(floor);

                        // A collider is added only when the polygon area and the summed triangle
                        // area are both above 0.01, so a flat or empty mesh gets none.
                        if (area > 0.01f && _triArea > 0.01f)
                        {
                            floor.AddComponent<MeshCollider>();
                        }
                    }
                }
                else
                {
                    float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_newRoomPs.ToArray());
                    float _triArea = getFloorTriArea(floor);

                    if (area > 0.01f && _triArea > 0.01f)
                    {
                        floor.AddComponent<MeshCollider>();
                    }
                }
            }
            else
            {
                // A revived room gets its wall list rebuilt from this face.
                if (_newRoom.WallGUIDList.Count > 0)
                {
                    _newRoom.WallGUIDList.Clear();
                }
                foreach (RoomWallDto _wall in _newRoomWalls)
                {
                    if (_wall != null && _wall.DeleteStatus != 1 && !_newRoom.WallGUIDList.Contains(_wall.gUID))
                    {
                        _newRoom.WallGUIDList.Add(_wall.gUID);
                    }
                }

                GameObject _floor = ShareMethods.GetFloorGObj(_newRoom.gUID);
                if (_floor != null)
                {
                    // Counts mesh vertices that match a floor outline point within 0.01. If all of
                    // them match, the floor outline has not changed.
                    int _pointNum = 0;
                    MeshFilter _meshFilter = _floor.GetComponent<MeshFilter>();
                    foreach (Vector3 _v3 in _meshFilter.mesh.vertices)
                    {
                        foreach (Vector2 _v2 in _newRoomPs)
                        {
                            if (Vector2.Distance(_v2, new Vector2(_v3.x, _v3.y)) < 0.01f)
                            {
                                _pointNum++;
                                break;
                            }
                        }
                    }

                    if (_pointNum == _meshFilter.mesh.vertices.Length)
                    {
                        _changeFloorSize = true;
                    }

                    GameObject _ceilObj = null;
                    GameObject _3dFloor = null;
                    ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(_newRoom.gUID, out _ceilObj, out _3dFloor);

                    // When a ceiling exists, its height replaces that test. The floor counts as
                    // unchanged only if the ceiling height times exceptNum is within 3 of the room
                    // height divided by furnitureScale.
                    if (_ceilObj != null)
                    {
                        float _height = _ceilObj.transform.localPosition.y;
                        _height *= ShareMethods.exceptNum;

                        if (Mathf.Abs(_height - ((ShareMethods.returnRoomHeight(_newRoom)) / ShareMethods.furnitureScale)) < 3f)//吊顶高度
                        {
                            _changeFloorSize = true;
                        }
                        else
                        {
                            _changeFloorSize = false;
                        }
                    }

                    // Only a changed floor has its mesh, colliders and tile scale rebuilt.
                    if (!_changeFloorSize)
                    {
                        //改变2D地板的大小
                        ShareMethods.RefreshFloor(_floor, _newRoomPs, false);

                        if (_floor.GetComponent<MeshCollider>() != null)
                        {
                            MeshCollider[] _mcs = _floor.GetComponents<MeshCollider>();
                            foreach (MeshCollider _mc in _mcs)
                            {
                                Destroy(_mc);
                            }
                        }

                        if (_floor.GetComponentInChildren<UILabel>() != null)
                        {
                            float _textArea = 0;
                            float.TryParse(_floor.GetComponentInChildren<UILabel>().text.Replace("㎡", string.Empty), out _textArea);
                            if (_textArea >= 0.01f)
                            {
                                float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_newRoomPs.ToArray());
                                float _triArea = getFloorTriArea(_floor);

                                if (area > 0.01f && _triArea > 0.01f)
                                {
                                    _floor.AddComponent<MeshCollider>();
                                }
                            }
                        }
                        else
                        {
                            float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_newRoomPs.ToArray());
                            float _triArea = getFloorTriArea(_floor);

                            if (area > 0.01f && _triArea > 0.01f)
                            {
                                _floor.AddComponent<MeshCollider>();
                            }
                        }

                        // Tile resizing applies to products in the default tile category whose
                        // numeric ID is above newDizhuanID. TexSize is read as width_length.
                        if (_newRoom.floorTextureID != null && _newRoom.floorTextureID.Length > 0)
                        {
                            Products _product = CSencesController.Instance.fnGetProducts(_newRoom.floorTextureID);

                            if (_product.proSort == ProduceSortList.defaultDiZhuanID)
                            {
                                if (int.Parse(_product.ID) > ShareMethods.newDizhuanID)
                                {
                                    string[] _texSizes = _newRoom.FloorTex.TexSize.Split('_');
                                    float _widthZhou = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_texSizes[0]);
                                    float _lengthZhou = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_texSizes[1]);

                                    ShareMethods.Refresh2DFloorMesh(_floor, _widthZhou, _lengthZhou);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 创建新的地板对象
                    GameObject floor = NGUITools.AddChild(DrawRoomScript.drawRoomScript.floors, DrawRoomScript.drawRoomScript.floorPrefab);
                    // A revived room whose floor object is gone gets a new one, set up the same
                    // way as a new room.
                    floor.name = _newRoom.gUID + "_myFloor";
                    floor.transform.localScale = new Vector3(1, 1, 1);
                    floor.tag = "Floor";
                    floor.transform.localPosition = new Vector3(0, 0, 0);

                    // 设置地砖材质
                    ChangeFloorMaterial.changeFloorMaterial(floor, _newRoom);
                    if (!GlobalObject.facsimileTexture.activeSelf)
                    {
                        if (floor.GetComponent<Renderer>().material.HasProperty("_Alpha"))
                        {
                            floor.GetComponent<Renderer>().material.SetFloat("_Alpha", 1);
                        }
                        floor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
                    }
                    else
                    {
                        floor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs_Alpha");
                        if (floor.GetComponent<Renderer>().material.HasProperty("_Alpha"))
                        {
                            floor.GetComponent<Renderer>().material.SetFloat("_Alpha", 100f / 255);
                        }
                    }

                    //改变2D地板的大小
                    ShareMethods.RefreshFloor(floor, _newRoomPs, false);

                    if (floor.GetComponent<MeshCollider>() != null)
                    {
                        MeshCollider[] _mcs = floor.GetComponents<MeshCollider>();
                        foreach (MeshCollider _mc in _mcs)
                        {
                            Destroy(_mc);
                        }
                    }

                    MeshFilter meshFilter = (MeshFilter)floor.GetComponent(typeof(MeshFilter));
                    Mesh mesh = meshFilter.mesh;
                    // A mesh with fewer than 3 vertices gets no collider. With exactly 3, three
                    // points on one line get none either.
                    if (mesh.vertices.Length <= 3)
                    {
                        if (mesh.vertices.Length == 3)
                        {
                            Vector3 result = mesh.vertices[0];
                            Vector3 result2 = mesh.vertices[1];
                            Vector3 result3 = mesh.vertices[2];

                            if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(result, result2, result3))
                            {
                                float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_newRoomPs.ToArray());
                                float _triArea = getFloorTriArea(floor);
                                if (area > 0.01f && _triArea > 0.01f)
                                {
                                    floor.AddComponent<MeshCollider>();
                                }
                            }
                        }
                    }
                    else
                    {
                        float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_newRoomPs.ToArray());
                        float _triArea = getFloorTriArea(floor);
                        if (area > 0.01f && _triArea > 0.01f)
                        {
                            floor.AddComponent<MeshCollider>();
                        }
                    }

                    if (_newRoom.floorTextureID != null && _newRoom.floorTextureID.Length > 0)
                    {
                        Products _product = CSencesController.Instance.fnGetProducts(_newRoom.floorTextureID);

                        if (_product.proSort == ProduceSortList.defaultDiZhuanID)
                        {
                            if (int.Parse(_product.ID) > ShareMethods.newDizhuanID)
                            {
                                string[] _texSizes = _newRoom.FloorTex.TexSize.Split('_');
                                float _widthZhou = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_texSizes[0]);
                                float _lengthZhou = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_texSizes[1]);

                                ShareMethods.Refresh2DFloorMesh(floor, _widthZhou, _lengthZhou);
                            }
                        }
                    }
                }
            }

            // Each live wall of the face that has a 2D object gets its Sprite_B placed at its
            // midpoint, once, even if the wall borders two rooms.
            foreach (RoomWallDto _wall in _newRoomWalls)
            {
                if (_wall != null && _wall.DeleteStatus != 1 && !newRoomWall.Contains(_wall))
                {
                    GameObject _2dWallObj = ShareMethods.GetWallGObj(_wall);

                    if (_2dWallObj != null)
                    {
                        newRoomWall.Add(_wall);

                        RoomPointDto _bp = null;
                        RoomPointDto _ep = null;
                        ShareMethods.GetWallBeginAndEndPoint(_wall, out _bp, out _ep);

                        GameObject scriptCValue = ShareMethods.GetSubGameObjectBySubName(_2dWallObj, "Sprite_B");

                        Vector2 _start = new Vector2((float)_bp.x, (float)_bp.y);
                        Vector2 _end = new Vector2((float)_ep.x, (float)_ep.y);
                        //求出线段的中点
                        Vector2 _centerPoint = Vector2.MoveTowards(_start, _end, Vector2.Distance(_start, _end) / 2);
                        // MoveTowards by half the distance gives the midpoint of the segment.
                        _centerPoint = new Vector3(_centerPoint.x, _centerPoint.y, -7);
                        scriptCValue.transform.localPosition = _centerPoint;
                    }
                }
            }
        }

        //清除废弃对象
        List<RoomDto> _tempRoomList = new List<RoomDto>();
        ///这里直接删除地板
        foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            // Rooms still marked deleted after matching are gathered here and removed from
            // RoomList after the loop, since removing them while iterating would break the
            // foreach.
            if (_room.DeleteStatus == 1)
            {
                GameObject _floor = ShareMethods.GetFloorGObj(_room.gUID);
                if (_floor != null)
                {
                    Destroy(_floor);
                }
                _tempRoomList.Add(_room);

                GameObject _3DFloor = null;
                // Only the first 3D floor and first 3D ceiling whose names contain the room GUID
                // are taken out of CHouse3D's lists and destroyed.
                foreach (GameObject _3DFloor1 in CHouse3D.all3DFloorParent)
                {
                    if (_3DFloor1.name.Contains(_room.gUID))
                    {
                        _3DFloor = _3DFloor1;
                        break;
                    }
                }
                if (_3DFloor != null)
                {
                    CHouse3D.all3DFloorParent.Remove(_3DFloor);
                    Destroy(_3DFloor);
                    _3DFloor = null;
                }

                GameObject _ceil = null;
                foreach (GameObject _ceil1 in CHouse3D.all3DCeilingParent)
                {
                    if (_ceil1.name.Contains(_room.gUID))
                    {
                        _ceil = _ceil1;
                        break;
                    }
                }
                if (_ceil != null)
                {
                    CHouse3D.all3DCeilingParent.Remove(_ceil);
                    Destroy(_ceil);
                    _ceil = null;
                }

                //清楚房间里的积躺线
                if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)
                {
                    // Each skirting group's 3D and 2D objects are destroyed. The DTOs were
                    // collected earlier and may be given to a surviving room below.
                    foreach (BoDaXianDto _bodaxian in _room.BoDaXianList)
                    {
                        List<GameObject> _gobjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(_bodaxian, false);
                        for (int i = 0; i < _gobjs.Count; i++)
                        {
                            if (_gobjs[i] == null)
                            {
                                continue;
                            }
                            Destroy(_gobjs[i]);
                        }
                        List<GameObject> _gobjs2 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(_bodaxian, false);
                        for (int i = 0; i < _gobjs2.Count; i++)
                        {
                            if (_gobjs2[i] == null)
                            {
                                continue;
                            }
                            Destroy(_gobjs2[i]);
                        }
                    }
                }


                //清除墙的踢角线
                if (GlobalObject.tijiaoxianParent.transform.childCount > 0)
                {
                    foreach (string _wallGUID in _room.WallGUIDList)
                    {
                        // Baseboard children whose name contains a wall GUID are destroyed,
                        // walking backwards because the child count drops. The wall's A or B
                        // baseboard id is cleared depending on whether the name contains _a.
                        for (int i = GlobalObject.tijiaoxianParent.transform.childCount - 1; i >= 0; i--)
                        {
                            GameObject _subGObj = GlobalObject.tijiaoxianParent.transform.GetChild(i).gameObject;
                            if (_subGObj != null && _subGObj.name.ToLower().Contains(_wallGUID.ToLower()))
                            {
                                if (ShareMethods.GetWallDataByGUID(_wallGUID) != null)
                                {
                                    if (_subGObj.name.ToLower().Contains("_a"))
                                    {
                                        ShareMethods.GetWallDataByGUID(_wallGUID).WallMeshATiJiaoXianID = null;
                                    }
                                    else
                                    {
                                        ShareMethods.GetWallDataByGUID(_wallGUID).WallMeshBTiJiaoXianID = null;
                                    }
                                }

                                Destroy(_subGObj);
                            }
                        }
                    }
                }
            }
        }

        //删除已经删除的房间
        foreach (RoomDto _r in _tempRoomList)
        {
            ShareMethods.currentProgramData.RoomList.Remove(_r);
        }

        // 重新计算房间和积躺线的从属关系
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            // Skirting lists are emptied for every remaining room and then filled again by
            // position.
            room.BoDaXianList.Clear();
        }

        foreach (BoDaXianDto _bodaxian in boDaXianDtos)
        {
            // A skirting group belongs to the first room whose polygon test on its average point
            // returns false. Example points (0,0), (100,0), (100,50) average to about (66.7,
            // 16.7).
            float _totalxinxi_x = 0;
            float _totalxinxi_y = 0;
            foreach (BoDaXianPointDto _bPoint in _bodaxian.BoDaXianPoints)
            {
                _totalxinxi_x += (float)_bPoint.X;
                _totalxinxi_y += (float)_bPoint.Y;
            }

            bool _isAdd = false;
            foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
            {
                if (!ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, new Vector2(_totalxinxi_x / _bodaxian.BoDaXianPoints.Count, _totalxinxi_y / _bodaxian.BoDaXianPoints.Count)))
                {
                    _room.BoDaXianList.Add(_bodaxian);
                    _isAdd = true;
                    break;
                }
            }
            // Groups that match no room have their 3D and 2D objects destroyed, and their DTOs are
            // not kept in any room.
            if (!_isAdd)
            {
                List<GameObject> _gobjs = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(_bodaxian, false);
                for (int i = 0; i < _gobjs.Count; i++)
                {
                    if (_gobjs[i] == null)
                    {
                        continue;
                    }
                    Destroy(_gobjs[i]);
                }
                List<GameObject> _gobjs2 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(_bodaxian, false);
                for (int i = 0; i < _gobjs2.Count; i++)
                {
                    if (_gobjs2[i] == null)
                    {
                        continue;
                    }
                    Destroy(_gobjs2[i]);
                }
            }
        }



        foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            if (_room.DeleteStatus == 1)
            {
                continue;
            }

            // Product membership is rebuilt per live room. Live product objects use their position
            // in the anchor; products with no object use their stored x_y coordinate.
            _room.RoomProductDtoGUIDList.Clear();
            foreach (RoomProductDto _product in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (_product.DeleteStatus == 1)
                {
                    continue;
                }

                GameObject _pGObj = ShareMethods.GetProductGObj(_product.gUID);
                if (_pGObj != null)
                {
                    Vector3 _v3 = GlobalObject.houseAnchor.transform.InverseTransformPoint(_pGObj.transform.position);
                    Vector2 _tempV2 = new Vector2(_v3.x, _v3.y);

                    // A product that matches no room keeps its previous RoomDtoGuid.
                    if (!ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, _tempV2))
                    {
                        _product.RoomDtoGuid = _room.gUID;
                        if (!_room.RoomProductDtoGUIDList.Contains(_product.gUID))
                        {
                            _room.RoomProductDtoGUIDList.Add(_product.gUID);
                        }
                    }
                }
                else
                {
                    string[] _vs = _product.coordinate.Split('_');
                    Vector2 _tempP = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_vs[0]), DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_vs[1]));

                    if (!ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, _tempP))
                    {
                        _product.RoomDtoGuid = _room.gUID;
                        if (!_room.RoomProductDtoGUIDList.Contains(_product.gUID))
                        {
                            _room.RoomProductDtoGUIDList.Add(_product.gUID);
                        }
                    }
                }
            }

            // Group products store only a room GUID and use their stored coordinate.
            if (ShareMethods.currentProgramData.groupProductList != null && ShareMethods.currentProgramData.groupProductList.Count > 0)
            {
                foreach (HouseGroupProduct _gproduct in ShareMethods.currentProgramData.groupProductList)
                {
                    if (_gproduct == null || _gproduct.DeleteStatus == 1)
                    {
                        continue;
                    }
                    string[] _vs = _gproduct.coordinate.Split('_');
                    Vector2 _gTempP = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_vs[0]), DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_vs[1]));

                    if (!ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, _gTempP))
                    {
                        _gproduct.RoomDtoGUID = _room.gUID;
                    }
                }

            }

        }

        // Live rooms are counted to compare with oldRoomCount below.
        int _roomNum = 0;

        // 统计未删除的房间数量
        foreach (RoomDto _r in ShareMethods.currentProgramData.RoomList)
        {
            if (_r == null || _r.DeleteStatus == 1)
            {
                continue;
            }
            _roomNum++;
        }

        //最终步骤，将线段进行圈线后的房间集合里只有A、B墙，这时要将只有A或B墙（浮动的墙）进行关联

        List<RoomWallDto> _allWalls = new List<RoomWallDto>();   // 未绑定房间的孤岛墙集合

        // Walls inside a live room have their label placed. The remaining walls, ones not in any
        // room, are collected.
        foreach (RoomWallDto _wall in ShareMethods.currentProgramData.WallList)
        {
            if (_wall == null || _wall.DeleteStatus == 1)
            {
                continue;
            }

            bool _isFind = false;

            foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
            {
                if (_room == null || _room.DeleteStatus == 1)
                {
                    continue;
                }
                if (_room.WallGUIDList.Contains(_wall.gUID))
                {
                    _isFind = true;
                    setWallLabelLocalPos(_wall);
                    break;
                }
            }

            // 找到了未绑定的孤岛墙
            if (!_isFind && !_allWalls.Contains(_wall))
            {
                _allWalls.Add(_wall);
            }
        }

        //针对孤岛墙进行处理
        if (_allWalls.Count > 0)
        {
            // A loose wall takes the first room that contains either of its endpoints; if none
            // does, its RoomDtoGuid stays the same. Its label is placed either way.
            foreach (RoomWallDto _s in _allWalls)
            {
                foreach (RoomDto _r in ShareMethods.currentProgramData.RoomList)
                {
                    if (_r.PointGUIDList.Contains(_s.BeginPointGUID) || _r.PointGUIDList.Contains(_s.EndPointGUID))
                    {
                        _s.RoomDtoGuid = _r.gUID;
                        break;
                    }
                }
                setWallLabelLocalPos(_s);
            }
        }

        setRoomTypeList = new List<RoomDto>(newRoomList);

        setRoomTypeList.Clear();

        // 如果是手机端的时候刷新框选墙体地板
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
        {
            // In mobile wall drawing the floor is refreshed through the top panel.
            if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().CurrentOpenType == MobileTopBtnPanel.OpenType.DrawWall)
            {
                MobileUIManager.GetWindow<MobileTopBtnPanel>().SetFloor(true);
            }
        }

        // Texture copying needs both rooms that were live before this pass and newly created
        // rooms.
        if (delRoomDtos.Count > 0 && newRoomList.Count > 0)
        {
            changeNewRoomFloorAndCeilTex(newRoomList, delRoomDtos);
        }
        //如果绘画完成之后，同时页面房间数量发生了变化则结束绘图
        if (_roomNum > oldRoomCount && DrawRoomScript.drawRoomScript.isDrawRoom) //房间数量比原始状态大，并且是能绘制户型的状态
        {
            // More rooms than before while drawing means a room was closed, so drawing ends.
            DrawRoomScript.drawRoomScript.EndDrawRoom();
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IPhone)
            {
                if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().CurrentOpenType == MobileTopBtnPanel.OpenType.DrawWall)
                {
                    //设置锚点可拖拽
                    MobileUIManager.GetWindow<MobileTipPanel>().SetMoveAnchor(true);
                    //恢复状态
                    MobileUIManager.GetWindow<MobileTopBtnPanel>().SetFloor(true);
                    // The mobile drag hint is shown again, hiding it first so it appears, at most
                    // three times as counted through ZFTools.
                    if (ZFTools.getMobileAnchorFirstDrawEndStatus() < 3)
                    {
                        //防止有时候不出现提示
                        MobileUIManager.GetWindow<MobileTipPanel>().DragDotPop.SetActive(false);
                        MobileUIManager.GetWindow<MobileTipPanel>().DragDotPop.SetActive(true);
                        ZFTools.setMobileAnchorFirstDrawEndStatus(ZFTools.getMobileAnchorFirstDrawEndStatus() + 1);
                    }
                }
                // The drawing previews are destroyed and the number input panel is closed if open.
                DrawHouseImage.current.DestoryTip();//清除十字架

                if (InputNumberPanel.Instance.gameObject != null && InputNumberPanel.Instance.gameObject.activeSelf)
                {
                    InputNumberPanel.Instance.Close();
                }
            }
            else
            {
                // On PC the host is told a point was drawn (except during the mobile guide), and
                // the last room in RoomList is selected.
                if (!MobileGuid.IsMobileGuid)
                {
                    CSencesController.Instance.fnUserDrawPoint();
                }

                int _roomLastIndex = ShareMethods.currentProgramData.RoomList.Count - 1;

                RoomDto setSelectedRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentProgramData.RoomList[_roomLastIndex].gUID);

                DrawRoomScript.drawRoomScript.UnselectedRoom();
                GameObject floorObj = ShareMethods.GetFloorGObj(setSelectedRoom.gUID);
                DrawRoomScript.drawRoomScript.currentChooseRoom = floorObj;
                DrawRoomScript.drawRoomScript.TapSelectRoom(setSelectedRoom);

            }

            // The drawing chain, suggestion markers, selection highlight and point visibility are
            // all reset so the finished room shows without drawing aids.
            DORBERIX.DrawRoom.ClearLastPoint();
            //清除闭合路径
            if (DrawHouseImage.current.ClosePaths != null)
            {
                CustomDrawCreateObj.instance.clearSuggestionClosingPoints(DrawHouseImage.current.ClosePaths);
            }

            if (DrawRoomScript.drawRoomScript.gaOrigenPoint != null)
            {
                setPointSelectedStatus(DrawRoomScript.drawRoomScript.gaOrigenPoint, false);
            }

            ShareMethods.showOrHidden2DRoomPoint(false);
        }
        // The count is stored after every full pass, so the next pass compares against it.
        oldRoomCount = _roomNum;
    }

    /// <summary>
    /// Sums PolygonArea over every triangle of the floor mesh. In 3D the x and z values are scaled
    /// by exceptNum; in 2D x and y are used. A missing mesh or fewer than 3 indices gives 0.
    /// </summary>
    public float getFloorTriArea(GameObject my2DFloorGObj, bool is3D = false)
    {
        float _triArea = 0;
        if (my2DFloorGObj != null && my2DFloorGObj.GetComponent<MeshFilter>() != null)
        {
            MeshFilter floorMesh = my2DFloorGObj.GetComponent<MeshFilter>();
            if (floorMesh.mesh != null)
            {
                Vector3[] floorMeshVerticess = floorMesh.mesh.vertices;
                int[] floorMeshTriangles = floorMesh.mesh.triangles;

                if (floorMeshTriangles.Length >= 3)
                {
                    // Indices are read three at a time; a trailing partial triangle is ignored.
                    for (int i = 0; i < floorMeshTriangles.Length; i = i + 3)
                    {
                        if (i + 2 < floorMeshTriangles.Length)
                        {
                            List<Vector2> _ps = new List<Vector2>();
                            if (is3D)
                            {
                                _ps.Add(new Vector2(floorMeshVerticess[floorMeshTriangles[i]].x * ShareMethods.exceptNum, floorMeshVerticess[floorMeshTriangles[i]].z * ShareMethods.exceptNum));
                                _ps.Add(new Vector2(floorMeshVerticess[floorMeshTriangles[i + 1]].x * ShareMethods.exceptNum, floorMeshVerticess[floorMeshTriangles[i + 1]].z * ShareMethods.exceptNum));
                                _ps.Add(new Vector2(floorMeshVerticess[floorMeshTriangles[i + 2]].x * ShareMethods.exceptNum, floorMeshVerticess[floorMeshTriangles[i + 2]].z * ShareMethods.exceptNum));
                            }
                            else
                            {
                                _ps.Add(floorMeshVerticess[floorMeshTriangles[i]]);
                                _ps.Add(floorMeshVerticess[floorMeshTriangles[i + 1]]);
                                _ps.Add(floorMeshVerticess[floorMeshTriangles[i + 2]]);
                            }

                            _triArea += DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(_ps.ToArray());
                        }
                    }
                }
            }
        }
        return _triArea;
    }

    /// <summary>
    /// 改变新房间地板和天花板的材质贴图
    /// 
    /// 修改目的：对于多个房间圈线产生新的房间，之前删除了多个房间，如果它们之间有包含关系，
    ///           那么需要查询最大的房间，并复制它的属性
    /// </summary>
    /// <param name="newRooms"></param>
    /// <param name="delRooms"></param>
    private void changeNewRoomFloorAndCeilTex(List<RoomDto> newRooms, List<RoomDto> delRooms)
    {
        // For each new room, finds the deleted old room it overlaps that shares the most points,
        // and copies its floor and ceiling texture settings. A lookup from GUID to point is built
        // first.
        Dictionary<string, RoomPointDto> _newPsDic = new Dictionary<string, RoomPointDto>();
        foreach (RoomPointDto p in ShareMethods.currentProgramData.PointList)
        {
            if (p == null)
                continue;
            if (!_newPsDic.ContainsKey(p.gUID))
            {
                _newPsDic.Add(p.gUID, p);
            }
        }
        foreach (RoomDto newRoom in newRooms)
        {
            if (newRoom == null || newRoom.DeleteStatus == 1)
            {
                continue;
            }
            SimplePolygon newRoomPoly = null;
            // The polygon is first built from the reversed point order. If it comes out clockwise
            // it is rebuilt in forward order, which gives counter-clockwise for the convex test.
            Polygon2 newPoly = CreatePolygon2(newRoom.PointGUIDList, _newPsDic, false, out newRoomPoly);
            Orientations newOrient;
            bool newConvex = newPoly.IsConvex(out newOrient);
            if (newOrient == Orientations.CW)
            {
                newPoly = CreatePolygon2(newRoom.PointGUIDList, _newPsDic, true, out newRoomPoly);
                newConvex = newPoly.IsConvex(out newOrient);
            }
            int _sharePointCount = 0;
            RoomDto _findRoom = null;
            foreach (RoomDto delRoom in delRooms)
            {
                // Rooms revived during detection (DeleteStatus 0) are skipped; only rooms that
                // really disappeared give up their textures.
                if (delRoom == null || delRoom.DeleteStatus == 0)
                {
                    continue;
                }
                SimplePolygon delRoomPoly = null;
                bool _isChange = false;
                Polygon2 delPoly = CreatePolygon2(delRoom.PointGUIDList, _newPsDic, false, out delRoomPoly);
                Orientations delOrient;
                bool delConvex = delPoly.IsConvex(out delOrient);
                if (delOrient == Orientations.CW)
                {
                    delPoly = CreatePolygon2(delRoom.PointGUIDList, _newPsDic, true, out delRoomPoly);
                    delConvex = delPoly.IsConvex(out delOrient);
                }

                // Two convex counter-clockwise polygons use the separating-axis convex test; if
                // either is not convex, the sweep line test on the SimplePolygons is used.
                if (newConvex && delConvex && newOrient == Orientations.CCW && delOrient == Orientations.CCW)
                {
                    _isChange = Intersection.TestConvexPolygon2ConvexPolygon2(newPoly, delPoly);
                }
                else
                {
                    if (!newConvex || !delConvex)
                    {
                        if (m_sweepLineAlg != null && newRoomPoly != null && delRoomPoly != null)
                        {
                            _isChange = m_sweepLineAlg.CrossWith(newRoomPoly, delRoomPoly);
                        }
                    }
                }

                delPoly = null;

                // Among overlapping rooms the one sharing the most point GUIDs wins. The
                // comparison is strict, so a tie keeps the first one and zero shared points never
                // wins.
                if (_isChange)
                {
                    int _tempCount = 0;
                    foreach (string newRoomPointGUID in newRoom.PointGUIDList)
                    {
                        if (delRoom.PointGUIDList.Contains(newRoomPointGUID))
                        {
                            _tempCount++;
                        }
                    }

                    if (_tempCount > _sharePointCount)
                    {
                        _sharePointCount = _tempCount;
                        _findRoom = delRoom;
                    }
                }
            }
            //找到最大的会话地板
            if (_findRoom != null)
            {
                // 地砖纹理赋值
                if (_findRoom.FloorTex != null)
                {
                    // Texture descriptors are cloned, so later changes to the new room do not
                    // change the old one's data.
                    newRoom.FloorTex = _findRoom.FloorTex.Clone();
                }
                newRoom.floorTextureID = _findRoom.floorTextureID;
                newRoom.floorTextureDownloadURL = _findRoom.floorTextureDownloadURL;
                newRoom.floorTextureColor = _findRoom.floorTextureColor;
                newRoom.floorCategoryID = _findRoom.floorCategoryID;
                //天花板纹理赋值
                if (_findRoom.CeilingTex != null)
                {
                    newRoom.CeilingTex = _findRoom.CeilingTex.Clone();
                }
                newRoom.ceilingTextureID = _findRoom.ceilingTextureID;
                newRoom.ceilingTextureDownloadURL = _findRoom.ceilingTextureDownloadURL;
                newRoom.ceilingTextureColor = _findRoom.ceilingTextureColor;
                if (!string.IsNullOrEmpty(newRoom.floorTextureID) && newRoom.floorTextureID.Length > 0)
                {
                    Products _product = CSencesController.Instance.fnGetProducts(newRoom.floorTextureID);
                    // TexSize is read as width_length, giving the tile size for
                    // Refresh2DFloorMesh.
                    string[] _texSizes = newRoom.FloorTex.TexSize.Split('_');
                    float _widthZhou = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_texSizes[0]);
                    float _lengthZhou = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(_texSizes[1]);

                    GameObject p_FloorObj = ShareMethods.GetFloorGObj(newRoom.gUID);
                    // The texture is applied only if it is already in textureAssetDic under the
                    // product's URL.
                    if (p_FloorObj != null && ShareMethods.shareMethods.textureAssetDic.ContainsKey(_product.FloorTexturedownloadURL))
                    {
                        p_FloorObj.GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.textureAssetDic[_product.FloorTexturedownloadURL];

                        ShareMethods.Refresh2DFloorMesh(p_FloorObj, _widthZhou, _lengthZhou);
                    }
                }

            }
        }
    }

    //根据点组生成一个Polygon2
    private Polygon2 CreatePolygon2(List<string> pointGUID, Dictionary<string, RoomPointDto> pointDic, bool isCW, out SimplePolygon _polygon)
    {
        // Builds two shapes from the GUIDs: a SimplePolygon made counter-clockwise for the sweep
        // test, and a Polygon2 shrunk by 5 units for the convex test. Missing GUIDs and NaN points
        // are skipped.
        _polygon = new SimplePolygon();
        List<Vector2> _points = new List<Vector2>();
        // isCW keeps list order and otherwise the list is reversed, so callers can flip the
        // winding without reversing the list.
        if (isCW)
        {
            for (int i = 0; i < pointGUID.Count; i++)
            {
                string _guid = pointGUID[i];
                if (pointDic.ContainsKey(_guid))
                {
                    Vector2 _point = pointDic[_guid].MyV2();
                    if (!float.IsNaN(_point.x) && !float.IsNaN(_point.y))
                    {
                        _points.Add(_point);
                        _polygon.AddPoint(_point);
                    }
                }
            }
        }
        else
        {
            for (int i = pointGUID.Count - 1; i >= 0; i--)
            {
                string _guid = pointGUID[i];
                if (pointDic.ContainsKey(_guid))
                {
                    Vector2 _point = pointDic[_guid].MyV2();
                    if (!float.IsNaN(_point.x) && !float.IsNaN(_point.y))
                    {
                        _points.Add(_point);
                        _polygon.AddPoint(_point);
                    }
                }
            }
        }

        _polygon.MakeCounterClockwise().LinkNeighbors();

        // Expand with -5 moves every edge 5 units inward, so two rooms that only share a wall no
        // longer touch. Example: a 100 by 100 square becomes 90 by 90.
        Polygon2 _expandPoly = new Polygon2(Expand(_points.ToArray(), -5.0));
        _expandPoly.UpdateEdges();
        return _expandPoly;
    }

    /// <summary>
    /// Moves each vertex along the bisector of its two edges by expand divided by the sine of half
    /// the corner angle. A negative expand shrinks the polygon.
    /// </summary>
    private Vector2[] Expand(Vector2[] polygon, double expand)
    {
        List<Vector2> result = new List<Vector2>();
        // length is set once in the loop header and i runs over every vertex.
        for (int length = polygon.Length, i = 0; i < length; i++)
        {

            Vector2 current = polygon[i];
            // Despite its name, next is the previous vertex (wrapping to the last one for i = 0);
            // next2 is the following vertex.
            Vector2 next = polygon[i == 0 ? (length - 1) : i - 1];
            Vector2 next2 = polygon[(i == length - 1) ? 0 : (i + 1)];

            double vnx = (next.x - current.x);
            double vny = (next.y - current.y);
            double ns = norm(vnx, vny);
            vnx = vnx / ns;
            vny = vny / ns;
            double vpx = (next2.x - current.x);
            double vpy = (next2.y - current.y);
            double nl = norm(vpx, vpy);
            vpx = vpx / nl;
            vpy = vpy / nl;
            // (1 - cos) / 2 equals sin squared of half the angle. At a 90 degree corner sin 45 is
            // about 0.707, so k is about 7.07, which moves the vertex 5 along each edge normal.
            double k = -expand / Math.Sqrt((1 - (vnx * vpx + vny * vpy)) / 2);
            // The sum of the two unit edge directions points along the corner's bisector.
            double nx = vnx + vpx;
            double ny = vny + vpy;
            double nk = k / norm(nx, ny);
            nx = nx * nk;
            ny = ny * nk;
            float xRem = (float)(nx + current.x);
            float yRem = (float)(ny + current.y);
            // On a straight-through vertex the two directions cancel, 0 times infinity gives NaN,
            // and the vertex is dropped. Repeated points are dropped the same way.
            if (!float.IsNaN(xRem) && !float.IsNaN(yRem))
            {
                result.Add(new Vector2(xRem, yRem));
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Euclidean length of (x, y).
    /// </summary>
    private double norm(double x, double y)
    {
        return Math.Sqrt(x * x + y * y);
    }

    /// <summary>
    /// 检测上一个绘画撤销之后的结果是否在别的房间之内
    /// </summary>
    /// <param name="_newPoints"></param>
    /// <param name="_newWalls"></param>
    /// <param name="isShareWall"></param>
    private bool CheckNewRoomIsInOtherRoom(List<RoomPointDto> _newPoints, List<RoomWallDto> _newWalls, bool isShareWall)
    {
        // Only when isShareWall is set: checks whether the new points lie inside another live
        // room, or that room's points lie inside the new walls. If so, the last new wall is marked
        // deleted, the host is notified, and those walls are reloaded.
        List<string> _tempStrings = new List<string>();
        foreach (RoomWallDto _wall in _newWalls)
        {
            _tempStrings.Add(_wall.gUID);
        }

        bool _isRemove = false;
        if (isShareWall)
        {
            // 此判断的意义 主要是保证这个墙可以画在墙管理外
            foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
            {
                // Deleted rooms and the room made by the new points themselves are skipped.
                if (_room.DeleteStatus == 1)
                    continue;

                // 寻找不是自己的房间，并且与自己的房间有重合的墙体（墙体数为0），判断是否还存在游离在房间外的墙
                if (ShareMethods.WhetherTheCurrentRoom(_newPoints, null, _room))
                    continue;

                int _tempNum = 0;
                // New points that are not corners of this room are tested against its walls; one
                // result of false is enough to reject.
                foreach (RoomPointDto _p in _newPoints)
                {
                    if (_room.PointGUIDList.Contains(_p.gUID))
                    {
                        continue;
                    }

                    if (!ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, new Vector2((float)_p.x, (float)_p.y)))
                    {
                        _tempNum++;
                    }
                }

                if (_tempNum > 0)
                {
                    _isRemove = true;
                    break;
                }

                // 如果没有公共点
                if (!_isRemove)
                {
                    // The reverse test checks the room's own points that are not among the new
                    // points against the polygon of the new walls.
                    foreach (string _s23 in _room.PointGUIDList)
                    {
                        bool _hasFind = false;
                        foreach (RoomPointDto _s24 in _newPoints)
                        {
                            if (_s24.gUID == _s23)
                            {
                                _hasFind = true;
                                break;
                            }
                        }
                        // 不是新墙
                        if (_hasFind)
                        {
                            continue;
                        }
                        RoomPointDto _p = ShareMethods.GetPointDataByGUID(_s23);
                        if (!ShareMethods.TriangleInPolygonOuterOther(_tempStrings, new Vector2((float)_p.x, (float)_p.y)))
                        {
                            _tempNum++;
                        }
                    }

                    // _tempNum is not reset between the two checks, so a count from either one
                    // rejects the drawing.
                    if (_tempNum > 0)
                    {
                        _isRemove = true;
                        break;
                    }
                }
            }
        }

        if (_isRemove)
        {
            // Rectangle drawing is stopped and only the last new wall is marked deleted and
            // hidden.
            DrawRoomScript.drawRoomScript.isDrawRectRoom = false;
            CSencesController.Instance.fnNewRoomInOtherRoom();
            GameObject _wGObj = ShareMethods.GetWallGObj(_newWalls[_newWalls.Count - 1]);
            if (_wGObj != null)
            {
                _wGObj.SetActive(false);
            }
            _newWalls[_newWalls.Count - 1].DeleteStatus = 1;

            //隐藏了圆点这里恢复一下
            ShareMethods.showOrHidden2DRoomPoint(false);
        }

        // The reload sends the new walls through ReloadAllWall again, hiding the deleted one and
        // running room detection.
        if (_isRemove)
        {
            ReloadAllWall(true, true, _newWalls);
        }
        return _isRemove;
    }


}
