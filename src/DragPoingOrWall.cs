/*
 * Handles mouse or touch dragging of a single corner point or wall in a 2D floor-plan editor, plus
 * one-step nudges from direction commands. OnDragBeing picks the point or wall path by the
 * object's tag. OnDragUpDate then moves it each frame, and OnDragEnd commits the result and clears
 * currentObj. At drag start, every product attached to an affected wall has its offset along and
 * away from that wall recorded in allguashiDics. After the geometry is rebuilt at drag end, those
 * products are placed again from the recorded offsets. Begin must run before update and end,
 * because those steps read currentObj, currentPoint, oldPosition and the recorded product list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class DragPoingOrWall : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static DragPoingOrWall current = null;

    /// <summary>
    /// The object being dragged. OnDragBeing sets it and OnDragEnd clears it; while it is null,
    /// update and end calls do nothing.
    /// </summary>
    private GameObject currentObj;


    /// <summary>
    /// Product placement snapshots taken at drag start and consumed at drag end. The list is
    /// created once, then cleared and refilled for each drag.
    /// </summary>
    List<DragBeginWallProDto> allguashiDics;

    /// <summary>
    /// Set only in the point branch of OnDragBeing. DragUpDatePoint, MoveFineTuningPoint and
    /// LimitCurrentPointIntersection read it, so they depend on a point drag having begun.
    /// </summary>
    private RoomPointDto currentPoint;//当前选择的点

    /// <summary> /// 是否拖动过墙体 /// </summary> 
    [HideInInspector]
    public bool isDrag;
    /// <summary>
    /// Wall drag geometry helper, created in Awake. Wall begin calls MarkCurrentWall, each update
    /// frame calls Intersect to get the new wall ends, and DragEndWall calls EndDragWall.
    /// </summary>
    [HideInInspector]
    public Athena2DFingerScript athena2DFingerScript;
    /// <summary>
    /// Point drag helper. Point begin calls SetCurAthenaPoint, each accepted update frame calls
    /// MarkDragV3, and a real move at drag end calls renderPoint.
    /// </summary>
    [HideInInspector]
    public Athena2DPointEdit athena2DPointEdit;


    /// <summary>
    /// The two helpers are built with new rather than fetched as components, so each instance owns
    /// its own pair.
    /// </summary>
    void Awake()
    {
        current = this;

        athena2DFingerScript = new Athena2DFingerScript();
        athena2DPointEdit = new Athena2DPointEdit();
    }



    /// <summary> /// 当前拖动物体的位置 /// </summary> 
    [HideInInspector]
    public Vector3 oldPosition = new Vector3();
    /// <summary>
    /// Position used as the base of a move. DragUpDatePoint stores the pre-move position here,
    /// MoveFineTuningPoint stores the nudged position, and MoveFineTuningWall copies currentWallVs
    /// into it. LimitCurrentPointIntersection reads it when isDrags is false.
    /// </summary>
    private Vector3 LastTargetPos = new Vector3();
    /// <summary>
    /// Target of the last wall nudge. LimitCurrentPointAngle uses it as the test position when
    /// isDrags is false.
    /// </summary>
    private Vector3 CurTargetPos = new Vector3();
    /// <summary>
    /// Point on the wall where the drag or click hit, in GlobalObject.lines local space. If the ray
    /// misses, it keeps its previous value. MoveFineTuningWall uses it as the base of the nudge.
    /// </summary>
    private Vector3 currentWallVs = new Vector3();

    /// <summary>
    /// Created only while a wall is dragged and only for an end shared with other walls.
    /// dragEndClearTempWall destroys it; Unity's overloaded null check then reports it as null, so
    /// the next drag creates a new one.
    /// </summary>
    private GameObject dragWallTempStartLine = null;//临时线体，解决尖角问题
    private GameObject dragWallTempEndLine = null;//临时线体，解决尖角问题

    /// <summary>
    /// Wall endpoints captured at wall drag start. Each temporary line runs from one of these to
    /// the matching current endpoint.
    /// </summary>
    private Vector2 dragWallOldStartV2 = Vector2.zero;
    private Vector2 dragWallOldEndV2 = Vector2.zero;

    /// <summary>
    /// Entry point at drag start. fingerPos is not read; the wall branch raycasts from
    /// Input.mousePosition through UICamera.mainCamera instead.
    /// </summary>
    public void OnDragBeing(GameObject _currentObj, Vector2 fingerPos, bool isUI)
    {
        currentObj = _currentObj;
        // The right-angle check runs on the pressed point before its data is fetched and the point
        // drag setup begins.
        if (_currentObj.CompareTag("Point"))
        {
            DrawRoomScript.drawRoomScript.WallWithJudgementRightAngle(currentObj);
            currentPoint = ShareMethods.GetPointDataByGUID(currentObj.name);
            DragBeingPoint(isUI);
        }
        else if (_currentObj.CompareTag("Wall"))
        {
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Stores the hit in the same local space as the wall geometry, for use by
                // MoveFineTuningWall.
                currentWallVs = GlobalObject.lines.transform.InverseTransformPoint(hit.point);
            }
            DragBeginWall(isUI);
        }
    }


    /// <summary>
    /// Called every frame while dragging. It forwards to the point or wall update according to the
    /// tag captured at begin.
    /// </summary>
    public void OnDragUpDate(Vector2 fingerPos)
    {
        if (currentObj == null) return; //突然清空窗外或挂画造成卡死
        if (currentObj.CompareTag("Point"))
        {
            DragUpDatePoint();
        }
        else if (currentObj.CompareTag("Wall"))
        {
            DragUpDateWall();
        }
    }

    /// <summary>
    /// Commits the drag. A wall drag is ended with point-to-point checking enabled.
    /// </summary>
    public void OnDragEnd(Vector2 fingerPos, bool isUI)
    {
        if (currentObj == null) return; //突然清空窗外或挂画造成卡死
        if (currentObj.CompareTag("Point"))
        {
            DragEndPoint();
        }
        else if (currentObj.CompareTag("Wall"))
        {
            DragEndWall(isUI, true);
        }
        // Clearing the object here makes later update or end calls no-ops until the next
        // OnDragBeing.
        currentObj = null;
    }



    /// <summary>
    /// Records, for each live product on a wall present in the wall dictionary, where it sits
    /// relative to that wall. A non-empty pointGUID keeps only walls that begin or end at that
    /// point. A non-empty wallGUID keeps only that wall. marginBP is the distance from the wall's
    /// begin point to the point returned by GetVerticalIntersectionPoint, and marginWall is the
    /// product's distance from that point. For example, with a wall from (0,0) to (100,0), a
    /// product at (30,20) and an intersection at (30,0), marginBP is 30 and marginWall is 20.
    /// </summary>
    private void dragBeginSaveOldProPointData(string pointGUID, string wallGUID)
    {
        // The list is reused from the previous drag instead of being reallocated.
        if (allguashiDics != null)
        {
            allguashiDics.Clear();
        }
        else
        {
            allguashiDics = new List<DragBeginWallProDto>();
        }
        Dictionary<string, RoomWallDto> wallDic = ShareMethods.currentProgramData.getWallDic();
        Dictionary<string, RoomPointDto> pointDic = ShareMethods.currentProgramData.getPointDic();
        foreach (RoomProductDto rPDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (rPDto == null || rPDto.DeleteStatus == (int)DeleteStatus.deleted)
            {
                continue;
            }
            // Products whose wall GUID is null or not in the dictionary are not recorded, so drag
            // end leaves them where they are.
            if (rPDto.wallGUID != null && wallDic.ContainsKey(rPDto.wallGUID))
            {
                if (!string.IsNullOrEmpty(wallGUID) && rPDto.wallGUID != wallGUID)
                {
                    continue;
                }
                RoomWallDto wallDto = wallDic[rPDto.wallGUID];

                // Both wall ends must exist in the point dictionary; otherwise the product is
                // skipped.
                if (pointDic.ContainsKey(wallDto.BeginPointGUID) && pointDic.ContainsKey(wallDto.EndPointGUID))
                {
                    if (!string.IsNullOrEmpty(pointGUID) && wallDto.BeginPointGUID != pointGUID && wallDto.EndPointGUID != pointGUID)
                    {
                        continue;
                    }

                    RoomPointDto b = pointDic[wallDto.BeginPointGUID];
                    RoomPointDto e = pointDic[wallDto.EndPointGUID];

                    // The coordinate string must contain at least two '_'-separated parts, read as
                    // x then y; a string without '_' makes the index 1 access throw.
                    string[] coordinateStrs = rPDto.coordinate.Split('_');
                    Vector2 rproCoordinateV2 = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(coordinateStrs[0]), DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(coordinateStrs[1]));

                    DragBeginWallProDto dto = new DragBeginWallProDto();
                    dto.roomPro = rPDto;

                    RoomDto nearRoomA = null;
                    RoomDto nearRoomB = null;
                    // Records which side of the wall the product belongs to by matching its room
                    // GUID against the wall's two neighbouring rooms. If neither room matches,
                    // inWallMeshARoom keeps the value the new dto starts with.
                    ShareMethods.Get2DWallMeshInRoom(wallDto, out nearRoomA, out nearRoomB);
                    if (nearRoomA != null && nearRoomA.gUID == rPDto.RoomDtoGuid)
                    {
                        dto.inWallMeshARoom = true;
                    }
                    else if (nearRoomB != null && nearRoomB.gUID == rPDto.RoomDtoGuid)
                    {
                        dto.inWallMeshARoom = false;
                    }

                    //求出p在ab上的交点(纠正过的点，必然在线段ab的垂线上 
                    bool isvanshy = false;//true表示垂线方向  否则表示水平方向；
                    Vector2 p1 = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(b.MyV2(), e.MyV2(),
                    rproCoordinateV2, out isvanshy);

                    dto.marginBP = Vector2.Distance(p1, b.MyV2());
                    dto.marginWall = Vector2.Distance(p1, rproCoordinateV2);

                    allguashiDics.Add(dto);
                }
            }
        }

        // Only the dictionaries are emptied; the snapshots keep references to the product objects
        // themselves, and those are what drag end updates.
        wallDic.Clear();
        pointDic.Clear();
    }


    /// <summary>
    /// Places the recorded products again after the walls have moved. The begin point of the
    /// current wall plus marginBP gives the new base point on the wall. getp then offsets that line
    /// by marginWall and yields at least four points. A room-A product takes index 2 and a room-B
    /// product takes index 1, and its room GUID is refreshed from the wall's current neighbour.
    /// Does nothing when no snapshots exist, and clears them afterwards, so a second call is a
    /// no-op.
    /// </summary>
    private void dragEndSetProPointData()
    {
        if (allguashiDics != null && allguashiDics.Count > 0)
        {
            Dictionary<string, RoomWallDto> wallDic = ShareMethods.currentProgramData.getWallDic();
            Dictionary<string, RoomPointDto> pointDic = ShareMethods.currentProgramData.getPointDic();

            foreach (DragBeginWallProDto dto in allguashiDics)
            {
                RoomProductDto rpdto = dto.roomPro;
                if (!string.IsNullOrEmpty(rpdto.wallGUID) && wallDic.ContainsKey(rpdto.wallGUID))
                {
                    RoomWallDto wall = wallDic[rpdto.wallGUID];
                    if (pointDic.ContainsKey(wall.BeginPointGUID))
                    {
                        RoomPointDto bp = pointDic[wall.BeginPointGUID];

                        // The distance is measured from the wall's begin point as it is now, so
                        // the product keeps its offset from that end rather than its absolute
                        // position.
                        Vector2 st1V2 = ShareMethods.GetDisStartPointLocation(rpdto.wallGUID, dto.marginBP);

                        //distance=nan 表示这个垂线不存在 或者这个墙体长度为0
                        if (!float.IsNaN(st1V2.x) && !float.IsNaN(st1V2.y))
                        {
                            RoomDto nearRoomA = null;
                            RoomDto nearRoomB = null;
                            ShareMethods.Get2DWallMeshInRoom(wall, out nearRoomA, out nearRoomB);

                            Vector2[] arr = DrawRoomScript.drawRoomScript.shareMathD.getp(bp.MyV2(), st1V2, dto.marginWall);
                            // A side is applied only if the matching neighbouring room still
                            // exists and both points of its pair are finite; otherwise the
                            // coordinate and room are left unchanged.
                            if (nearRoomA != null && dto.inWallMeshARoom)
                            {
                                if (!float.IsNaN(arr[2].x) && !float.IsNaN(arr[2].y) && !float.IsNaN(arr[3].x) && !float.IsNaN(arr[3].y))
                                {
                                    rpdto.coordinate = arr[2].x + "_" + arr[2].y;
                                    rpdto.RoomDtoGuid = nearRoomA.gUID;
                                }
                            }
                            else if (nearRoomB != null && !dto.inWallMeshARoom)
                            {
                                if (!float.IsNaN(arr[0].x) && !float.IsNaN(arr[0].y) && !float.IsNaN(arr[1].x) && !float.IsNaN(arr[1].y))
                                {
                                    rpdto.coordinate = arr[1].x + "_" + arr[1].y;
                                    rpdto.RoomDtoGuid = nearRoomB.gUID;
                                }
                            }
                            // The angle is updated from the wall's direction even when neither
                            // side branch moved the product.
                            rpdto.angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(bp.MyV2(),st1V2);
                        }
                    }
                }
            }

            wallDic.Clear();
            pointDic.Clear();
            // Emptying the snapshot list prevents a later drag end from applying stale offsets.
            allguashiDics.Clear();
        }
    }








    ////////////////////////////////////////////////////////////////选中点的块  ////////////////////////////////////////////////////////////////

    void DragBeingPoint(bool isUI)
    {
        // Sets up a point drag. It deselects any chosen wall, marks and enlarges the pressed
        // point, snapshots its position and the attached products, and shows the magnifier over
        // it.
        if (currentObj == null) return; //突然清空窗外或挂画造成卡死

        ShareMethods.shareMethods.AddLogStrMessage("DragBeingPoint isUI =" + isUI);

        // A previously chosen wall gets back its facsimile or default color. With ProviderVersion
        // 2 the color goes on its UITexture, otherwise on its Renderer material.
        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
        {
            if (DrawRoomScript.drawRoomScript.facsimileState)
            {
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    if (DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>() != null)
                        DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                }
                else
                {
                    if (DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>() != null)
                        DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                }
            }
            else
            {
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    if (DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>() != null)
                        DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.defaultWallColor;
                }
                else
                {
                    if (DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>() != null)
                        DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
                }
            }

            GameObject btObj = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.currentChooseWall, "BOX");
            if (btObj != null)
            {
                BoxCollider b = btObj.GetComponent<BoxCollider>();
                if (b != null)
                {
                    // The chosen wall's BOX collider returns to a height of 30. The selection
                    // marker is moved off-screen, but only when the BOX child exists.
                    b.size = new Vector3(b.size.x, 30f, 0f);
                }
                GlobalObject.wallChooseState.transform.localPosition = new Vector3(100000, 0, 0);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("DragBeingPoint 11");
        // Puts the point selection marker on the point, at depth -10 so it draws in front.
        GlobalObject.pointChooseState.transform.localPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, -10f);
        BoxCollider whicheverObjectIsClicked = currentObj.GetComponent<BoxCollider>();
        // Enlarges the dragged point's collider to 50 by 50 so the pointer stays on it while
        // moving. GetComponent must find a BoxCollider, or this line throws.
        whicheverObjectIsClicked.size = new Vector3(50f, 50f, -15f);

        DrawRoomScript.drawRoomScript.currentChoosePoint = currentObj.gameObject;
        DrawRoomScript.drawRoomScript.isFineTuningWallAndPoint = false;
        // Snapshot compared in DragEndPoint. A move shorter than 1 unit counts as no move.
        oldPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, currentObj.transform.localPosition.z);

        // Only drags that did not start from the UI close the iOS-side UI.
        if (!isUI)
        {
            CSencesController.Instance.fnTwoClickCloseIOSUI("2");
        }
        ShareMethods.shareMethods.AddLogStrMessage("DragBeingPoint 22");
        DrawRoomScript.drawRoomScript.isMovePointOrWall = true;
        if (currentObj != null)
        {
            dragBeginSaveOldProPointData(currentObj.name, null);//外部调用统一操作
        }
        ShareMethods.isDragWallandPoint = true;

        RoomPointDto curPoint = ShareMethods.GetPointDataByGUID(currentObj.name);
        athena2DPointEdit.SetCurAthenaPoint(currentObj.name);


        ShareMethods.shareMethods.AddLogStrMessage("DragBeingPoint 33");
        // The magnifier is parented to the point's parent so it shares the point's local space. It
        // sits at depth -200 with unit scale, and SetMagnifyCamera may then rescale it.
        DrawRoomScript.drawRoomScript.magnifierObj.SetActive(true);
        DrawRoomScript.drawRoomScript.magnifierObj.transform.parent = currentObj.transform.parent;
        DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, -200f);
        DrawRoomScript.drawRoomScript.magnifierObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        ShareMethods.shareMethods.AddLogStrMessage("DragBeingPoint 55");

        // On phones the top panel's enlarged view is switched on; DragEndPoint switches it off.
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
        {
            MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(true);
        }
        SetMagnifyCamera();
        DrawRoomScript.drawRoomScript.MovePointBegin(currentObj.gameObject);


        ShareMethods.shareMethods.AddLogStrMessage("drag2d point fnPressDoing begin begin");
        // Must run after MovePointBegin, since it works from the point the drag has just marked as
        // current.
        DrawRoomScript.drawRoomScript.setCurCheckPointOverlapRelationPoints();
    }

    /// <summary>
    /// Fits the magnifier to the current zoom and points the magnify camera at a screen rectangle.
    /// When the magnifier sits under GlobalObject.points, its scale is 1 or 1.5 divided by the
    /// houseAnchor scale per axis, choosing 1.5 when the x scale is at least 1. An anchor scale of
    /// 2 gives 0.75, and 0.5 gives 2.
    /// </summary>
    public void SetMagnifyCamera()
    {
        if (DrawRoomScript.drawRoomScript.magnifierObj.transform.parent.gameObject == GlobalObject.points)
        {
            Vector3 offset = GlobalObject.houseAnchor.transform.localScale;
            float smallValue = 1;
            if (offset.x < 1)
            {
                smallValue = 1;
            }
            else
            {
                smallValue = 1.5f;
            }
            Vector3 localScale = new Vector3(smallValue / offset.x, smallValue / offset.y, smallValue / offset.z);
            DrawRoomScript.drawRoomScript.magnifierObj.transform.localScale = localScale;
        }

        Vector3 obj1;
        obj1 = new Vector3();
        Vector3 obj2;
        obj2 = new Vector3();
        // On phones the two panel anchors' transform positions are used as the rectangle corners
        // as they are. On other devices two magnify anchors are projected to screen pixels through
        // UICamera.mainCamera.
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
        {
            obj1 = MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowpoint1.transform.position;
            obj2 = MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowpoint2.transform.position;
        }
        else
        {
            obj1 = UICamera.mainCamera.WorldToScreenPoint(DrawRoomScript.drawRoomScript.MagnifyPoint1.transform.position);
            obj2 = UICamera.mainCamera.WorldToScreenPoint(DrawRoomScript.drawRoomScript.MagnifyPoint2.transform.position);
        }

        float x = obj1.x;
        float y = obj1.y;
        // The rectangle runs from the first corner to the second. Corners (100,200) and (300,350)
        // give x 100, y 200, width 200 and height 150; a second corner below or left of the first
        // gives a negative size.
        float width = obj2.x - obj1.x;
        float height = obj2.y - obj1.y;
        DrawRoomScript.drawRoomScript.magnifyCamera.pixelRect = new Rect(x, y, width, height);
    }




    /// <summary>
    /// Finishes a point drag. It always hides the magnifier, clears flags and markers, refreshes 3D
    /// walls and places products again. The undo entry and the room and wall rebuild run only when
    /// the point moved at least 1 unit from oldPosition; a 0.6 unit move skips them.
    /// </summary>
    private void DragEndPoint()
    {
        DrawRoomScript.drawRoomScript.magnifierObj.SetActive(false);
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
        {
            MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(false);
        }
        DrawRoomScript.drawRoomScript.isMovePointOrWall = false;
        DrawRoomScript.drawRoomScript.RemoveFollowMouseGObjAndLine();
        if (Vector3.Distance(oldPosition, currentObj.transform.localPosition) >= 1.0f)
        {
            string str = DrawHouseV2SenseController.Instance.AthenaJsonStr;//拖动角点成功时存储
            // The undo entry is pushed before renderPoint and the room rebuild, so it holds the
            // JSON string read just before those steps.
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.MovePoint, null, null, str, null);

            athena2DPointEdit.renderPoint(true);//自动渲染房型

            DORBERIX.DrawRect.WallToWall();

            // Rooms are rebuilt from the re-rendered point data before the old objects are deleted
            // and walls are reloaded.
            DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
            DrawHouseV2SenseController.Instance.DeleteObj();


            DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            DrawRoomScript.drawRoomScript.ChangeWallCustomImageScale();
            ShareMethods.showOrHidden2DRoomPoint(false);
        }

        ShareMethods.shareMethods.AddLogStrMessage("drag2d point fnPressDoing end 33333");
        ShareMethods.isDragWallandPoint = false;

        // Off-screen coordinates hide the marker. pointChooseState is hidden only while in room
        // drawing mode, so otherwise it stays on the point.
        GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
        if (DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            GlobalObject.pointChooseState.transform.localPosition = new Vector3(10000, 10000, 10000);
        }


        CHouse3D.cHouse3D.RefulshWall(false);
        ShareMethods.shareMethods.AddLogStrMessage("drag2d point fnPressDoing end end");

        // Products are placed again after the walls are reloaded, so their new base points come
        // from the updated wall data.
        DrawHouseImage.current.RefreshSuggestionClosingPath(DrawRoomScript.drawRoomScript._lastPoint);
        ///自动设置 
        dragEndSetProPointData();
        WallCenterLineDrawScript.current.clearRealtionAthenaWalls();

    }


    private void DragUpDatePoint()
    {
        // If the ray misses, obj stays at the origin of the points space.
        Vector3 obj;
        obj = new Vector3();
        //射线源为照射摄影机上的点向量方向
        Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            obj = GlobalObject.points.transform.InverseTransformPoint(hit.point);
        }
        List<RoomPointDto> dragPoints = null;
        // Overlap check against the list GetDragPointObtainOtherPoint gives for the point captured
        // at begin. Deleted entries and points in rightAnglePoints are ignored. Any remaining
        // point closer than overlapDifference to the target rejects the move for this frame.
        ShareMethods.GetDragPointObtainOtherPoint(currentPoint, out dragPoints);

        //拖动时重叠检测
        bool isOverlap = false;
        foreach (RoomPointDto item in dragPoints)
        {
            if (item == null || item.DeleteStatus == (int)DeleteStatus.deleted)
            {
                continue;
            }
            if (DrawRoomScript.drawRoomScript.rightAnglePoints != null && DrawRoomScript.drawRoomScript.rightAnglePoints.Contains(item))
            {
                continue;
            }
            float d = Vector2.Distance(new Vector2((float)item.x, (float)item.y), new Vector2(obj.x, obj.y));
            if (d < PlatformDefaultValue.overlapDifference)
            {
                isOverlap = true;
                break;
            }
        }


        Vector3 targetPos = new Vector3(obj.x, obj.y, currentObj.transform.localPosition.z);
        // The move is applied only when the angle limit passes and there is no overlap; otherwise
        // the point stays where it was last frame.
        if (LimitCurrentPointAngleByV2(new Vector2(obj.x, obj.y)) && !isOverlap)
        {
            LastTargetPos = currentObj.transform.localPosition;
            Vector3 currentSpeed = targetPos - LastTargetPos;

            // Without user control the frame ends here, after LastTargetPos has been updated but
            // before anything moves.
            if (!DrawRoomScript.drawRoomScript.IsUserCntrol)
                return;
            DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, -200f);
            // Keeps the magnifier away from screen edges. Within 100 pixels of the right edge it
            // shifts 80 units left, and near the left edge 80 units right. On a 1920-wide screen a
            // mouse x of 1850 gives 1950, which is past 1920, so it shifts left.
            if (Input.mousePosition.x + 100 > Screen.width)
            {
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(currentObj.transform.localPosition.x - 80, currentObj.transform.localPosition.y, -200f);
            }
            else if (Input.mousePosition.x - 100 < 0)
            {
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(currentObj.transform.localPosition.x + 80, currentObj.transform.localPosition.y, -200f);
            }
            else
            {
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, -200f);
            }
            // Near the top edge the magnifier is placed 40 units below the point, keeping any
            // horizontal shift chosen above.
            if (Input.mousePosition.y + 100 > Screen.height)
            {
                DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition = new Vector3(DrawRoomScript.drawRoomScript.magnifierObj.transform.localPosition.x, currentObj.transform.localPosition.y - 40, -200f);
            }

            SetMagnifyCamera();
            // z is kept from the object so only the plan position changes. MovePoint then updates
            // the walls attached to the point.
            currentObj.transform.localPosition = new Vector3(obj.x, obj.y, currentObj.transform.localPosition.z);
            DrawRoomScript.drawRoomScript.MovePoint(currentObj, false, true);

            // The Athena point edit, the two selection markers and the hidden wall marker all
            // follow the new position.
            athena2DPointEdit.MarkDragV3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y);
            GlobalObject.point_choosestate.transform.localPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, -8f);
            GlobalObject.pointChooseState.transform.localPosition = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y, -10f);
            GlobalObject.wall_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
        }
    }

    /// <summary>
    /// Nudges the dragged point by 1 unit in the named direction. Any other string leaves targetPos
    /// at (0,0,0). The nudge is refused when any other listed point lies within 25 units of the
    /// target. For example, moving a point at (100,100) right to (101,100) is refused if a point
    /// sits at (120,100), which is 19 away. Requires currentObj and currentPoint from an active
    /// point drag.
    /// </summary>
    public void MoveFineTuningPoint(string tuningType)
    {
        Vector3 targetPos;
        targetPos = new Vector3();
        if (tuningType == "left")
        {
            targetPos = new Vector3(currentObj.transform.localPosition.x - 1, currentObj.transform.localPosition.y, currentObj.transform.localPosition.z);
        }
        if (tuningType == "right")
        {
            targetPos = new Vector3(currentObj.transform.localPosition.x + 1, currentObj.transform.localPosition.y, currentObj.transform.localPosition.z);
        }
        if (tuningType == "up")
        {
            targetPos = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y + 1, currentObj.transform.localPosition.z);
        }
        if (tuningType == "down")
        {
            targetPos = new Vector3(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y - 1, currentObj.transform.localPosition.z);
        }

        List<RoomPointDto> dragPoints = null;
        ShareMethods.GetDragPointObtainOtherPoint(currentPoint, out dragPoints);
        foreach (var item in dragPoints)
        {
            if (item.gUID == currentObj.name) continue;
            // The Vector3 target converts to a Vector2, so only x and y are compared.
            if (Vector2.Distance(new Vector2((float)item.x, (float)item.y), targetPos) < 25f)
            {
                return;
            }
        }


        currentObj.transform.localPosition = targetPos;
        LastTargetPos = currentObj.transform.localPosition;
        // Unlike the drag path, MovePoint is called with the first flag true and the second false.
        DrawRoomScript.drawRoomScript.MovePoint(currentObj, true, false);
    }



    //点与点相连*****/////////////////////////////////////////////////////选中墙体/////////////////////////////////////////////////////

    private void DragBeginWall(bool isUI)
    {
        // Sets up a wall drag. It clears any chosen point, restores the previous wall's color and
        // collider, selects and greens the pressed wall, snapshots products on this wall only, and
        // stores its endpoints for the temporary lines.
        if (!isUI)
        {
            CSencesController.Instance.fnTwoClickCloseIOSUI("2");
        }

        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing begin");
        if (DrawRoomScript.drawRoomScript.currentChoosePoint != null)
        {
            DrawRoomScript.drawRoomScript.clearCurChosePoint();
        }
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing begin aaaa");

        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
        {
            if (DrawRoomScript.drawRoomScript.facsimileState)
            {
                // With ProviderVersion 2 but no UITexture, the Renderer material is used as a
                // fallback; the point path has no such fallback.
                if (ShareMethods.currentProgramData.ProviderVersion == 2 && DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>() != null)
                    DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                else if (DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>() != null)
                    DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.facsimileWallColor;
            }
            else
            {
                if (ShareMethods.currentProgramData.ProviderVersion == 2 && DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>() != null)
                    DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.defaultWallColor;
                else if (DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>() != null)
                    DrawRoomScript.drawRoomScript.currentChooseWall.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
            }

            GameObject btObj = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.currentChooseWall, "BOX");
            if (btObj != null)
            {
                BoxCollider b = btObj.GetComponent<BoxCollider>();
                if (b != null)
                {
                    // The previous wall's collider height is reset to 30, here with a z size of
                    // -9.
                    b.size = new Vector3(b.size.x, 30f, -9f);
                }
            }
            GlobalObject.wallChooseState.transform.localPosition = new Vector3(100000, 0, 0);
        }
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing begin bbbb");

        if (ShareMethods.currentProgramData.ProviderVersion == 2 && currentObj != null && currentObj.GetComponent<UITexture>() != null)
        {
            currentObj.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
        }
        else if (currentObj != null && currentObj.GetComponent<Renderer>() != null && currentObj.GetComponent<Renderer>().material != null)
        {
            currentObj.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
        }
        if (currentObj != null)
        {
            DrawRoomScript.drawRoomScript.ChooseWallSetState(currentObj);
            DrawRoomScript.drawRoomScript.currentChooseWall = currentObj;
        }
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing begin 111");
        DrawRoomScript.drawRoomScript.isMovePointOrWall = true;
        if (currentObj != null)
        {
            // MoveWallBegin runs before the product snapshot, and both need currentObj set.
            DrawRoomScript.drawRoomScript.MoveWallBegin(currentObj.gameObject);
            dragBeginSaveOldProPointData(null, currentObj.name);
        }
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing begin 222");
        ShareMethods.isDragWallandPoint = true;

        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing begin 333");
        DrawRoomScript.drawRoomScript.UnselectedRoom();
        athena2DFingerScript.MarkCurrentWall(currentObj);


        // If either endpoint is missing, the old endpoint fields keep their values from the
        // previous drag.
        RoomWallDto curWall = ShareMethods.GetWallDataByGUID(currentObj.name);
        RoomPointDto startPoint = null;
        RoomPointDto endPoint = null;
        ShareMethods.GetWallBeginAndEndPoint(curWall, out startPoint, out endPoint);
        if (startPoint != null && endPoint != null)
        {
            dragWallOldStartV2 = startPoint.MyV2();
            dragWallOldEndV2 = endPoint.MyV2();
        }

        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall  fnPressDoing begin begin");
    }



    /// <summary>
    /// Commits a wall move. OnDragEnd calls it with (isUI, true) and MoveFineTuningWall with
    /// (false, true). It pushes an undo snapshot, lets the finger script finish, and rebuilds
    /// rooms. Walls, openings, point objects and 3D walls are reloaded only if isDrag was set. It
    /// then resets isDrag, places products again, refreshes relation walls and destroys the
    /// temporary lines.
    /// </summary>
    public void DragEndWall(bool isUI, bool checkPointToPoint)
    {
        ShareMethods.shareMethods.AddLogStrMessage("DragEndWall start");
        DrawRoomScript.drawRoomScript.clearWallSelectedStatusGObj();


        string str = DrawHouseV2SenseController.Instance.AthenaJsonStr;
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.drawHouseV2InsertUndoAndRedo(UndoOrRedoType.MoveWall, null, null, str, null);


        athena2DFingerScript.EndDragWall(checkPointToPoint);

        DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(true);
        DrawHouseV2SenseController.Instance.DeleteObj();


        // Both isUI branches apply WallGreen, so the final color is facsimileWallColor in
        // facsimile state and WallGreen otherwise.
        if (currentObj != null)
        {
            if (isUI)
            {
                if (ShareMethods.currentProgramData.ProviderVersion == 2 && currentObj.GetComponent<UITexture>() != null)
                {
                    currentObj.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
                }
                else if (currentObj.GetComponent<Renderer>() != null)
                {
                    currentObj.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
                }
            }
            else
            {
                if (ShareMethods.currentProgramData.ProviderVersion == 2 && currentObj.GetComponent<UITexture>() != null)
                {
                    currentObj.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
                }
                else if (currentObj.GetComponent<Renderer>() != null)
                {
                    currentObj.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
                }
            }

            if (DrawRoomScript.drawRoomScript.facsimileState)
            {
                if (ShareMethods.currentProgramData.ProviderVersion == 2 && currentObj.GetComponent<UITexture>() != null)
                {
                    currentObj.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                }
                else if (currentObj.GetComponent<Renderer>() != null)
                {
                    currentObj.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                }
            }


        }
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing end");
        DrawRoomScript.drawRoomScript.isMovePointOrWall = false;
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing end  000000");
        DrawRoomScript.drawRoomScript.RemoveFollowMouseGObjAndLine();
        GlobalObject.lineTarget.transform.localPosition = new Vector3(0, 0, 0);
        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing end  111111");
        // isDrag is set only by DragUpDateWall and MoveFineTuningWall, so a press and release
        // without motion skips the reloads.
        if (isDrag)
        {
            DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            DrawRoomScript.drawRoomScript.ChangeWallCustomImageScale();

            // Door and window positions are refreshed for every entry in WallList, with no
            // deleted-status filter here.
            foreach (RoomWallDto wallDTO in ShareMethods.currentProgramData.WallList)
            {
                ShareMethods.RefreshDoorAndWinLocationTo2D(wallDTO, null);
            }
            DrawHouseImage.current.ReloadAllPointGObj(true);
        }

        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing end 333333333");

        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing end 44444444");
        ShareMethods.isDragWallandPoint = false;
        GlobalObject.wall_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
        if (isDrag)
        {
            CHouse3D.cHouse3D.RefulshWall(false);
        }
        // Reset before products are placed, so the next drag starts clean even if a later step
        // throws.
        isDrag = false;

        ////自动设置 
        dragEndSetProPointData();

        ShareMethods.shareMethods.AddLogStrMessage("drag2d wall fnPressDoing end end");
        WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
        // On phones the floor is refreshed only when the top panel is open in DrawWall mode.
        // Elsewhere the relation walls are refreshed in a coroutine on this component.
        if (ShareMethods.curDeviceType == MyDeviceType.IOS || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().CurrentOpenType == MobileTopBtnPanel.OpenType.DrawWall)
            {
                MobileUIManager.GetWindow<MobileTopBtnPanel>().SetFloor(true);
            }
        }
        else
        {
            StartCoroutine(WallCenterLineDrawScript.current.refreshRelationAthenaWalls(null, null, null));
        }

        // Temporary lines are removed last, after all reloads.
        dragEndClearTempWall();
    }

    /// <summary>
    /// Per-frame wall move. It is skipped while Unity is paused or a room is being drawn. It
    /// raycasts into GlobalObject.lines space, moves the follow object to the hit, and has the
    /// finger script compute the wall's new start and end from that point. It then applies them
    /// with MoveWall_Athena and redraws the temporary lines at shared ends.
    /// </summary>
    private void DragUpDateWall()
    {
        if (ShareMethods.shareMethods.isPauseUnity) return; //3D界面时越过感应

        /// 画房状态 2021-12-03 取消选中背景墙状态
        if (DrawRoomScript.drawRoomScript.isDrawRoom || DrawRoomScript.drawRoomScript.isDrawRectRoom)
        {
            return;
        }
        isDrag = true; ///亲戚算法会挪动不是拖动的墙体
        Vector3 obj;
        obj = new Vector3();
        Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            obj = GlobalObject.lines.transform.InverseTransformPoint(hit.point);
            // The follow object gets the world hit point, while obj gets the same hit in local
            // space.
            DrawRoomScript.drawRoomScript.followMouseGObj.transform.position = hit.point;
        }

        Vector2 startPos = Vector2.zero;
        Vector2 endPos = Vector2.zero;

        //求出长边的第一点为起点，第三点为终点；
        athena2DFingerScript.Intersect(obj.x, obj.y, out startPos, out endPos);
        var wallDTO = ShareMethods.GetWallDataByGUID(currentObj.name);
        RoomPointDto startPoint = null;
        RoomPointDto endPoint = null;
        ShareMethods.GetWallBeginAndEndPoint(wallDTO, out startPoint, out endPoint);
        if (startPoint != null && endPoint != null)
        {
            // isDrag is already true here, so a frame without user control still makes drag end
            // reload the walls.
            if (!DrawRoomScript.drawRoomScript.IsUserCntrol)
                return;

            Vector2 newCenter = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(startPos, endPos);
            Vector2 oldCenter = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(startPoint.MyV2(), endPoint.MyV2());
            DrawRoomScript.drawRoomScript.MoveWall_Athena(currentObj.gameObject, startPos, endPos);
            // MoveWall_Athena receives absolute endpoints; the object itself is reset to the lines
            // origin at depth wallZNum.
            currentObj.transform.localPosition = new Vector3(0, 0, PlatformDefaultValue.wallZNum);

            //防止移动墙体出现锐角
            dragWallUpdateCreateTempLine(startPoint, endPoint);
        }
    }



    /// <summary>
    /// Destroys whichever temporary lines exist. The fields are not nulled, and Unity's null check
    /// reports them as null once destruction completes.
    /// </summary>
    private void dragEndClearTempWall()
    {
        if (dragWallTempStartLine != null)
        {
            DestroyObject(dragWallTempStartLine);
        }
        if (dragWallTempEndLine != null)
        {
            DestroyObject(dragWallTempEndLine);
        }
    }

    /// <summary>
    /// 显示辅助线
    /// </summary>
    private void dragWallUpdateCreateTempLine(RoomPointDto _bPoint, RoomPointDto _ePoint)
    {
        // 开始点没有 并且关联了线 并且不是原始线 生成新的线
        if (dragWallTempStartLine == null && ShareMethods.GetPointAllRelationWalls(_bPoint).Count > 1)
        {
            // A temporary line is created only for an end shared by more than one wall, and only
            // once per drag.
            dragWallTempStartLine = NGUITools.AddChild(GlobalObject.lines, DrawRoomScript.drawRoomScript.wallPrefab);
            dragWallTempStartLine.name = "dragWallTempStartLine";
        }

        // 结束点没有 并且关联了线 并且不是原始线 生成新的线
        if (dragWallTempEndLine == null && ShareMethods.GetPointAllRelationWalls(_ePoint).Count > 1)
        {
            dragWallTempEndLine = NGUITools.AddChild(GlobalObject.lines, DrawRoomScript.drawRoomScript.wallPrefab);
            dragWallTempEndLine.name = "dragWallTempEndLine";
        }

        // Each frame, each shared end's line is redrawn from where that end started to where it is
        // now.
        if (ShareMethods.GetPointAllRelationWalls(_bPoint).Count > 1)
        {
            createTempLine(dragWallTempStartLine, dragWallOldStartV2, _bPoint.MyV2());
        }

        if (ShareMethods.GetPointAllRelationWalls(_ePoint).Count > 1)
        {
            createTempLine(dragWallTempEndLine, dragWallOldEndV2, _ePoint.MyV2());
        }
    }

    /// <summary>
    /// 创建临时线
    /// </summary>
    public void createTempLine(GameObject tempGObj, Vector2 startV2, Vector2 endV2)
    {
        // Builds a 5-unit-wide mesh along the segment. Segments of 5 units or shorter are not
        // drawn, so the mesh keeps its previous shape.
        Vector2[] vs = DrawRoomScript.drawRoomScript.shareMathD.getp(startV2, endV2, 5f);
        double len = DrawRoomScript.drawRoomScript.shareMathD.GetLineDistanceByDoubleNum(startV2.x, startV2.y, endV2.x, endV2.y);
        if (Vector2.Distance(startV2, endV2) > 5f)
        {
            DrawHouseImage.current.changeWallGobjMesh(tempGObj, vs, startV2, endV2, len);
        }
    }




    /// <summary>
    /// Shifts the selected wall 10 units perpendicular to itself and commits at once. An absolute
    /// angle below 45, between 135 and 225, or above 315 counts as horizontal and accepts only up
    /// or down. Other angles accept only left or right. For example, a wall at 90 degrees nudged
    /// left moves both ends 10 units in x.
    /// </summary>
    public void MoveFineTuningWall(string tuningType)
    {
        if (currentObj == null) return;
        if (!DrawRoomScript.drawRoomScript.IsUserCntrol)
            return;

        string cuWallGUID = currentObj.name;
        int wallAngle = Mathf.Abs((int)ShareMethods.GetWallAngle(null, cuWallGUID));
        bool chooseWall_Vanshy = false;
        if (wallAngle < 45 || (wallAngle < 225 && wallAngle > 135) || wallAngle > 315)
        {
            chooseWall_Vanshy = false;
        }
        else
        {
            chooseWall_Vanshy = true;
        }

        isDrag = true;//不唤起 UI 面板

        // currentWallVs comes from the last wall OnDragBeing raycast, so a wall drag must have
        // begun first.
        LastTargetPos = currentWallVs;//应该取当前墙体的中点
        Vector3 targetPos;
        targetPos = new Vector3();

        //加上量
        int moveForceNum = 10;
        if (tuningType == "left" && chooseWall_Vanshy)
        {
            targetPos = new Vector3(LastTargetPos.x - moveForceNum, LastTargetPos.y, LastTargetPos.z);
        }
        if (tuningType == "right" && chooseWall_Vanshy)
        {
            targetPos = new Vector3(LastTargetPos.x + moveForceNum, LastTargetPos.y, LastTargetPos.z);
        }
        if (tuningType == "up" && !chooseWall_Vanshy)
        {
            targetPos = new Vector3(LastTargetPos.x, LastTargetPos.y + moveForceNum, LastTargetPos.z);
        }
        if (tuningType == "down" && !chooseWall_Vanshy)
        {
            targetPos = new Vector3(LastTargetPos.x, LastTargetPos.y - moveForceNum, LastTargetPos.z);
        }

        CurTargetPos = targetPos;
        Vector3 moveOff = CurTargetPos - LastTargetPos;

        RoomWallDto currWall = ShareMethods.GetWallDataByGUID(cuWallGUID);
        RoomPointDto currWallBeginPoint = null;
        RoomPointDto currWallEndPoint = null;
        ShareMethods.GetWallBeginAndEndPoint(currWall, out currWallBeginPoint, out currWallEndPoint);
        if (currWallBeginPoint == null || currWallEndPoint == null)
        {
            return;
        }
        // Both endpoints are shifted by the same offset, keeping the wall's length and direction.
        float startPX = (float)currWallBeginPoint.x + moveOff.x;
        float startPY = (float)currWallBeginPoint.y + moveOff.y;
        float endPX = (float)currWallEndPoint.x + moveOff.x;
        float endPY = (float)currWallEndPoint.y + moveOff.y;

        Vector2 st1V2 = new Vector2(startPX, startPY);
        Vector2 et2V2 = new Vector2(endPX, endPY);
        Vector2 wallCenterV2 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(st1V2, et2V2);
        DrawRoomScript.drawRoomScript.followMouseGObj.transform.localPosition = wallCenterV2;

        isDrag = true;//不唤起 UI 面板

        ///////////////第五步，得到p1,p2；

        Vector2 vp1 = Vector2.zero;
        Vector2 vp2 = Vector2.zero;
        //2021-11-10  得到ap1,ap2长边为起点，终点；
        if (ShareMethods.GetPointAllRelationWalls(currWallBeginPoint).Count == 1 || ShareMethods.GetPointAllRelationWalls(currWallEndPoint).Count == 1)
        {
            vp1 = new Vector2(startPX, startPY);
            vp2 = new Vector2(endPX, endPY);

            AthenaPoint athenaP1 = AthenaPoint.getAthenaPointByGUID(currWallBeginPoint.gUID);
            if (athenaP1 != null)
            {
                athenaP1.SetPointByXY(vp1.x, vp1.y);
            }
            AthenaPoint athenaP2 = AthenaPoint.getAthenaPointByGUID(currWallEndPoint.gUID);
            if (athenaP2 != null)
            {
                athenaP2.SetPointByXY(vp2.x, vp2.y);
            }

            athena2DFingerScript.setDragStartAndEndPoint(vp1, vp2);
        }
        else
        {
            athena2DFingerScript.Intersect(wallCenterV2.x, wallCenterV2.y, out vp1, out vp2);
        }

        DrawRoomScript.drawRoomScript.MoveWall_Athena(currentObj.gameObject, vp1, vp2);
        currentObj.transform.localPosition = new Vector3(0, 0, PlatformDefaultValue.wallZNum);
        // Committing may replace the wall objects, so the loop below finds the wall object again.
        DragEndWall(false, true);

        // Looks for the live wall whose endpoints match vp1 and vp2 within 0.01 in either order
        // and selects it. If none matches, currentObj keeps the old reference.
        foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
        {
            if (item == null || item.DeleteStatus == (int)DeleteStatus.deleted)
            {
                continue;
            }
            RoomPointDto startPoint = null;
            RoomPointDto endPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(item, out startPoint, out endPoint);
            if (startPoint == null || endPoint == null)
            {
                continue;
            }
            if (Vector2.Distance(startPoint.MyV2(), vp1) < 0.01f && Vector2.Distance(endPoint.MyV2(), vp2) < 0.01f)
            {
                currentObj = ShareMethods.GetWallGObj(item);
                break;
            }
            if (Vector2.Distance(endPoint.MyV2(), vp1) < 0.01f && Vector2.Distance(startPoint.MyV2(), vp2) < 0.01f)
            {
                currentObj = ShareMethods.GetWallGObj(item);
                break;
            }
        }
        DrawRoomScript.drawRoomScript.currentChooseWall = currentObj;
    }




    /// <summary>
    /// 根据当前拖动的点判断 夹角和交点问题
    /// </summary>
    /// <returns></returns>
    private bool LimitCurrentPointAngleByV2(Vector2 centerV2)
    {
        // Returns true when the target position is allowed. It takes the first listed point as p1
        // and rejects the target when the absolute Angle of (centerV2, p1, p2) is below
        // twolineAngle for any other listed point p2. p2 entries that are the dragged point or in
        // rightAnglePoints are skipped. Fewer than two listed points always allow the move.
        bool islimit = true;
        if (currentObj == null) return islimit;
        // This local shadows the field and is fetched again from the dragged object's name.
        RoomPointDto currentPoint = ShareMethods.GetPointDataByGUID(currentObj.name);
        if (currentPoint == null) return islimit;
        List<RoomPointDto> points = new List<RoomPointDto>();
        ShareMethods.GetDragPointObtainOtherPoint(currentPoint, out points);
        if (points.Count >= 2)
        {
            RoomPointDto p1 = points[0];
            if (p1 == null)
            {
                return islimit;
            }
            Vector2 p1V2 = new Vector2((float)p1.x, (float)p1.y);
            for (int i = 1; i < points.Count; i++)
            {
                RoomPointDto p2 = points[i];
                if (p2 == null || p2.gUID == currentObj.name)
                {
                    continue;
                }
                if (DrawRoomScript.drawRoomScript.rightAnglePoints != null && DrawRoomScript.drawRoomScript.rightAnglePoints.Contains(p2))
                {
                    continue;
                }
                Vector2 p2V2 = new Vector2((float)p2.x, (float)p2.y);
                float angle = DrawRoomScript.drawRoomScript.shareMathD.Angle(centerV2, p1V2, p2V2);
                if (Mathf.Abs(angle) < DrawRoomScript.drawRoomScript.shareMathD.twolineAngle)
                {
                    islimit = false;
                    break;
                }
            }
        }
        return islimit;
    }















    /// <summary>
    /// 限制夹角
    /// </summary>
    /// <returns></returns>
    private bool LimitCurrentPointAngle(RoomPointDto currentPoint, bool isDrags)
    {
        // Tests the pointer or CurTargetPos against walls at each listed point. For every live
        // wall starting or ending at a listed point, it takes that wall's two endpoints, leaving
        // out the current point. It returns false when the Angle of those ends with the test
        // position is below twolineAngle. Unlike LimitCurrentPointAngleByV2, the angle is not made
        // absolute.
        List<RoomPointDto> dragPoints = null;
        ShareMethods.GetDragPointObtainOtherPoint(currentPoint, out dragPoints);


        Vector3 obj;
        obj = new Vector3();
        if (isDrags)
        {
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                obj = GlobalObject.points.transform.InverseTransformPoint(hit.point);
            }
        }
        else
        {
            obj = CurTargetPos;
        }

        foreach (RoomPointDto item in dragPoints)
        {
            if (item == null || item.DeleteStatus == (int)DeleteStatus.deleted)
            {
                continue;
            }
            foreach (RoomWallDto item1 in ShareMethods.currentProgramData.WallList)
            {
                if (item1 == null || item1.DeleteStatus == (int)DeleteStatus.deleted)
                {
                    continue;
                }
                // A wall that touches the current point leaves p1 or p3 null, so only walls
                // between other points are tested.
                if (item.gUID == item1.BeginPointGUID)
                {
                    RoomPointDto p1 = null;
                    RoomPointDto p3 = null;
                    foreach (RoomPointDto point in ShareMethods.currentProgramData.PointList)
                    {
                        if (point == null || point.DeleteStatus == (int)DeleteStatus.deleted)
                        {
                            continue;
                        }
                        if (point.gUID == item1.BeginPointGUID && point.gUID != currentPoint.gUID)
                        {
                            p3 = point;
                        }
                        if (point.gUID == item1.EndPointGUID && point.gUID != currentPoint.gUID)
                        {
                            p1 = point;
                        }
                    }
                    if (p1 != null && p3 != null)
                    {
                        float angle = DrawRoomScript.drawRoomScript.shareMathD.Angle(new Vector2((float)p3.x, (float)p3.y), new Vector2((float)p1.x, (float)p1.y), new Vector2(obj.x, obj.y));
                        if (angle < DrawRoomScript.drawRoomScript.shareMathD.twolineAngle)
                        {
                            return false;
                        }
                    }
                }
                if (item.gUID == item1.EndPointGUID)
                {
                    RoomPointDto p2 = null;
                    RoomPointDto p4 = null;
                    foreach (RoomPointDto point in ShareMethods.currentProgramData.PointList)
                    {
                        if (point == null || point.DeleteStatus == (int)DeleteStatus.deleted)
                        {
                            continue;
                        }
                        if (point.gUID == item1.EndPointGUID && point.gUID != currentPoint.gUID)
                        {
                            p4 = point;
                        }
                        if (point.gUID == item1.BeginPointGUID && point.gUID != currentPoint.gUID)
                        {
                            p2 = point;
                        }
                    }
                    if (p2 != null && p4 != null)
                    {
                        float angle = DrawRoomScript.drawRoomScript.shareMathD.Angle(new Vector2((float)p4.x, (float)p4.y), new Vector2((float)p2.x, (float)p2.y), new Vector2(obj.x, obj.y));
                        if (angle < DrawRoomScript.drawRoomScript.shareMathD.twolineAngle)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false when the segment from any listed point to the test position crosses a live
    /// wall that doesn't end at that point. The test position is the pointer in points space, or
    /// LastTargetPos when isDrags is false. A wall is ignored for a listed point when the current
    /// object is within 1 unit of its intersection point in both x and y.
    /// </summary>
    private bool LimitCurrentPointIntersection(bool isDrags)
    {
        Vector3 obj;
        obj = new Vector3();
        if (isDrags)
        {
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                obj = GlobalObject.points.transform.InverseTransformPoint(hit.point);
            }
        }
        else
        {
            obj = LastTargetPos;
        }
        List<RoomPointDto> dragPoints = new List<RoomPointDto>();
        ShareMethods.GetDragPointObtainOtherPoint(currentPoint, out dragPoints);
        foreach (RoomWallDto item1 in ShareMethods.currentProgramData.WallList)
        {
            if (item1 == null || item1.DeleteStatus == (int)DeleteStatus.deleted)
            {
                continue;
            }
            RoomPointDto start = null;
            RoomPointDto end = null;
            ShareMethods.GetWallBeginAndEndPoint(item1, out start, out end);
            if (start == null || end == null)
            {
                continue;
            }
            bool isvanshy = false;
            // The intersection point is computed from the object's present position, not from the
            // test position.
            Vector2 p1 = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(new Vector2((float)start.x, (float)start.y), new Vector2((float)end.x, (float)end.y),
                new Vector2(currentObj.transform.localPosition.x, currentObj.transform.localPosition.y), out isvanshy);
            foreach (RoomPointDto item in dragPoints)
            {
                if (item == null || item.DeleteStatus == (int)DeleteStatus.deleted)
                {
                    continue;
                }
                if (start.gUID == item.gUID || end.gUID == item.gUID)
                {
                    continue;
                }
                if (Mathf.Abs(p1.x - currentObj.transform.localPosition.x) <= 1f
                    && Mathf.Abs(p1.y - currentObj.transform.localPosition.y) <= 1f)
                {
                    continue;
                }
                if (DrawRoomScript.drawRoomScript.shareMathD.CheckLineIntersection(new Vector2((float)start.x, (float)start.y), new Vector2((float)end.x, (float)end.y), new Vector2((float)item.x, (float)item.y),
                    new Vector2(obj.x, obj.y)))
                {
                    // With exactly one listed point, a crossing within twice twolineAngle of the
                    // intersection point snaps the current object onto it before rejecting the
                    // move.
                    if (dragPoints.Count == 1
                        && DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(p1, obj) < DrawRoomScript.drawRoomScript.shareMathD.twolineAngle * 2)
                    {
                        currentObj.transform.localPosition = new Vector3(p1.x, p1.y, currentObj.transform.localPosition.z);
                    }
                    return false;
                }
            }
        }

        return true;
    }
}
