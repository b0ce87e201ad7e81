/*
 * Turns 2D plan gestures (drags, taps and long presses) into edits of walls, points, rooms and
 * placed products, and keeps the wall size labels and their lock icons in step. A drag arrives as
 * begin, update and end calls. The first update call decides what is being dragged, using
 * UICamera.lastHit and the shared selection flags on DrawRoomScript (ontapGObj, isDragWall,
 * isDragFurniture), and later updates and the end call read those flags. Tapping a wall or point
 * fills relationAthenaWalls and, one frame later in a coroutine, restyles their labels. Taps on
 * lock icons then move Lock/Unlock/Normal states across that list, and changeWallSize reads the
 * selection, the tapped label and those states to choose what athena2DWallEdit resizes.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using DORBERIX;
using System.Collections;
using System.Linq;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// One instance is expected in the scene. Its methods are public entry points for gesture and host
/// callbacks, and they share state through the fields below and through
/// DrawRoomScript.drawRoomScript.
/// </summary>
public class WallCenterLineDrawScript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. clearSelectWallRelationWallStatus reads its editor through this static, so
	/// when several instances exist, the one that woke last is used.
	/// </summary>
	public static WallCenterLineDrawScript current;
    /// <summary>
    /// Created in Awake. It answers getCanBeModifiyWalls, which builds the relation list for a
    /// tapped wall, and it performs the resize in changeWallSize.
    /// </summary>
    private Athena2DWallEdit athena2DWallEdit;
    /// <summary>
    /// Walls whose size labels are currently in edit state. The list is filled from a tapped
    /// point's relation walls or from getCanBeModifiyWalls of a tapped wall. Lock toggles,
    /// changeWallSize and changeWallLockStatus all read this same list, and its order matters:
    /// passing an unlock moves to the next entry and wraps from the last entry to the first.
    /// </summary>
    private List<AthenaWall> relationAthenaWalls;
    /// <summary>
    /// Size label the user last tapped. The code treats its grandparent (label under Sprite_B under
    /// the wall) as the wall object whose name is the wall GUID. clearRealtionAthenaWalls sets it
    /// back to null.
    /// </summary>
    private GameObject clickRelationAthenaWalls;
    /// <summary>
    /// Hint shown at the start of a label refresh when ZFTools reports status 1. Every
    /// OnTapWallOrPoint call hides it.
    /// </summary>
    public GameObject ChangeWallTip;
    /// <summary>
    /// Snapshot of lock states taken by saveRelationAthenaWalls. The no-argument
    /// refreshRelationAthenaWalls reads it after rebuilding the list and discards it when the wall
    /// counts match.
    /// </summary>
    private List<AthenaWall> oldRelationAthenaWalls;
    private List<AthenaPoint> oldRelationAthenaPoints;
    /// <summary>
    /// Animated hint objects attached to label backgrounds while displayedWallSelectAlert is 0.
    /// clearWallSelectAlertGObjs destroys and empties them together.
    /// </summary>
    private List<GameObject> wallSelectAlertGObjs = new List<GameObject>();
    /// <summary>
    /// Limits the measuring-mode toast to one per drag. The drag update clears it after showing the
    /// toast, and drag end sets it back to true.
    /// </summary>
    private bool isMesureDragWall = true;

    void Awake()
    {
        // Each instance overwrites current here, so the last instance to wake wins.
        current = this;
        athena2DWallEdit = new Athena2DWallEdit();
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Recolours the size labels of every wall that getCanBeModifiyWalls returns for selectWall,
    /// passing a straight to SetUITextureColor. Elsewhere in this class 1 is passed for labels in
    /// edit state and 0 when labels are reset, and the default here is 0. A null selectWall or an
    /// empty result changes nothing. The wall is looked up by the GUID held in selectWall.name.
    /// </summary>
    public void clearSelectWallRelationWallStatus(GameObject selectWall, int a = 0)
    {
        if (selectWall != null)
        {
            List<AthenaWall> athenaWalls = current.athena2DWallEdit.getCanBeModifiyWalls(AthenaWall.GetAthenaWallByGUID(selectWall.name));
            if (athenaWalls.Count > 0)
            {
                foreach (AthenaWall _w in athenaWalls)
                {
                    // Walls without a scene object, a Sprite_B child or a UISprite on it are
                    // skipped silently.
                    GameObject _wallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(_w.GUID));
                    if (_wallGObj != null)
                    {
                        GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Sprite_B");
                        if (_wallSpriteBGObj != null)
                        {
                            UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                            if (_wallText != null)
                            {
                                UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                                WallSizeController.Instance.SetUITextureColor(_label, a);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 拖动开始
    /// </summary>
    /// <param name="gesture"></param>
    public void wallCenterOnDragBegin(DragGesture gesture)
    {
        // Nothing happens while a product group is being added, while a room drag is already
        // running or while cloud light placement is active. The start position is fingerDownV2
        // when DrawRoomScript recorded a finger-down, otherwise the gesture position, so the
        // measurement drag starts where the finger first touched.
        if (!ShareMethods.shareMethods.isAddProductGroup && !DrawRoomScript.drawRoomScript.isBeginDrag && !CHouse3D.cHouse3D.isSetCloudLight)
        {
            Vector2 fingerPOS = Vector2.zero;
            if (DrawRoomScript.drawRoomScript.userFingerDownV2)
            {
                fingerPOS = DrawRoomScript.drawRoomScript.fingerDownV2;
            }
            else
            {
                fingerPOS = gesture.Position;
            }
            // The measurement drag restarts only when the start is farther than
            // tapPointDistanceNum from the last tap; closer starts count as part of the tap.
            // OnDragMoveEnd runs first so the previous drag is closed before a new My2DDrag
            // begins.
            if (Vector2.Distance(DrawLineTo2D.current.lastTapPos, fingerPOS) > ShareMethods.tapPointDistanceNum)
            {
                bool lastIsShowSize = DrawLineTo2D.current.showWallSize;//,上一次的显示测距操作面板状态
                DrawLineTo2D.current.OnDragMoveEnd();
                DrawLineTo2D.current.OnDragMoveBegin(1, fingerPOS, My2DFingerGestureType.My2DDrag);
                bool curIsShowSize = DrawLineTo2D.current.showWallSize;//,当前的显示测距操作面板状态

                // On phones the host is told to close its UI (argument "2") only when the restart
                // hid a size panel that was visible: showWallSize true before and false after.
                if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)  {
                    if (lastIsShowSize && !curIsShowSize)
                    {
                        CSencesController.Instance.fnTwoClickCloseIOSUI("2");
                    }
                }
            }
        }
    }

    /// <summary>
    /// 拖动中
    /// </summary>
    /// <param name="gesture"></param>
    public void wallCenterOnDragUpdate(DragGesture gesture)
    {
        // isBeginDrag also marks whether this drag has started yet. While it is false, the else
        // branch below does the real drag start. Any path there that sets it back to false makes
        // the next update run the start logic again.
        if (DrawRoomScript.drawRoomScript.isBeginDrag)
        {
            // The room-level drag and the measurement drag are fed on every update, whatever
            // object is being moved.
            DrawRoomScript.drawRoomScript.MyDragMove(1, gesture.Position, gesture.DeltaMove);
            DrawLineTo2D.current.OnDragMoveUpDate(1, gesture.Position, gesture.DeltaMove);
            // During cloud light placement only the two calls above run, and no wall, point or
            // furniture is moved.
            if (CHouse3D.cHouse3D.isSetCloudLight)
            {

            }
            else if (!ShareMethods.shareMethods.isAddProductGroup && !DrawRoomScript.drawRoomScript.IsDragDot)
            {
                // A wall or point moves only when drag start set isDragWall and none of the
                // blocking modes is on: furniture drag, fast load, facsimile scanning, wall/point
                // lock or rectangle room drawing.
                if (DrawRoomScript.drawRoomScript.isDragWall && !DrawRoomScript.drawRoomScript.isDragFurniture && !FastLoadShowRoom.current.isFastLoad && !DrawRoomScript.drawRoomScript.isBeginFacsimileScanning && !DrawRoomScript.drawRoomScript.lockWallAndPoint && !DrawRoomScript.drawRoomScript.isDrawRectRoom)
                {
                    DragPoingOrWall.current.OnDragUpDate(gesture.Position);
                }
                // Furniture, doors and windows move only when drag start chose a product and not a
                // wall.
                if (!DrawRoomScript.drawRoomScript.isDragWall && DrawRoomScript.drawRoomScript.isDragFurniture)
                {
                    DragFurnitureOrDoorWin.current.OnUpDateDrag();
                }
            }
        }
        else {
            // First update of a drag. It marks the drag as begun and decides from the object under
            // the pointer what this drag will move.
            DrawRoomScript.drawRoomScript.isBeginDrag = true;
            DrawRoomScript.drawRoomScript.MyDragBegin(1, gesture.Position);
            if (CHouse3D.cHouse3D.isSetCloudLight)
            {

            }
            else if (!ShareMethods.shareMethods.isAddProductGroup)
            {
                // Wall and point dragging needs a collider under the pointer and none of the
                // blocking modes. Otherwise only the product check further down runs.
                if (!DrawRoomScript.drawRoomScript.isDrawRectRoom && !DrawRoomScript.drawRoomScript.isDragFurniture && !FastLoadShowRoom.current.isFastLoad && !DrawRoomScript.drawRoomScript.isBeginFacsimileScanning && !DrawRoomScript.drawRoomScript.lockWallAndPoint && UICamera.lastHit.collider != null)
                {
                    // A point can be dragged only if it is already the tapped selection
                    // (ontapGObj). Dragging an unselected point leaves isDragWall false. When some
                    // other object is selected, isBeginDrag is also cleared so the next update
                    // re-evaluates the drag.
                    if (UICamera.lastHit.collider.CompareTag("Point") && !DrawRoomScript.drawRoomScript.IsDragDot)
                    {
                        if (UICamera.lastHit.collider.gameObject == DrawRoomScript.drawRoomScript.ontapGObj)
                        {
                            DragPoingOrWall.current.OnDragBeing(UICamera.lastHit.collider.gameObject, gesture.Position, false);
                            DrawRoomScript.drawRoomScript.isDragWall = true;
                        }
                        else
                        {
                            DrawRoomScript.drawRoomScript.isDragWall = false;
                            if (DrawRoomScript.drawRoomScript.ontapGObj != null)
                            {
                                DrawRoomScript.drawRoomScript.isBeginDrag = false;
                            }
                        }
                    }
                    else if (UICamera.lastHit.collider.CompareTag("Wall") && !DrawRoomScript.drawRoomScript.isDrawRoom && !DrawRoomScript.drawRoomScript.IsDragDot)
                    {
                        GameObject _hitGObj = null;
                        // Hits on a wall's Sprite_ or BOX child are mapped to the parent, which is
                        // the wall object compared with the selection.
                        if (UICamera.lastHit.collider.name.Contains("Sprite_") || UICamera.lastHit.collider.name.Contains("BOX"))
                        {
                            _hitGObj = UICamera.lastHit.collider.transform.parent.gameObject;
                        }
                        else
                        {
                            _hitGObj = UICamera.lastHit.collider.gameObject;
                        }
                        // In measuring mode a selected wall is not moved. A toast asking the user
                        // to close measuring before moving walls is shown once, and
                        // isMesureDragWall keeps later updates quiet until drag end.
                        if (ShareMethods.shareMethods.isMeasuringDistance && _hitGObj == DrawRoomScript.drawRoomScript.ontapGObj)
                        {
                            DrawRoomScript.drawRoomScript.isDragWall = false;
                            if (DrawRoomScript.drawRoomScript.ontapGObj != null)
                            {
                                DrawRoomScript.drawRoomScript.isBeginDrag = false;
                            }
                            if (isMesureDragWall)
                            {
                                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请关闭测距后,再移动墙壁", 0);
                                isMesureDragWall = false;
                            }
                        }
                        else if (_hitGObj == DrawRoomScript.drawRoomScript.ontapGObj)
                        {
                            // Same rule as for points: only the wall that is already selected
                            // starts a wall drag.
                            DragPoingOrWall.current.OnDragBeing(_hitGObj, gesture.Position, false);
                            DrawRoomScript.drawRoomScript.isDragWall = true;
                        }
                        else
                        {
                            DrawRoomScript.drawRoomScript.isDragWall = false;
                            if (DrawRoomScript.drawRoomScript.ontapGObj != null)
                            {
                                DrawRoomScript.drawRoomScript.isBeginDrag = false;
                            }
                        }
                    }
                }

                // When no wall or point drag was chosen, the topmost product under the pointer is
                // checked. A product is only dragged when something is already selected.
                if (!DrawRoomScript.drawRoomScript.isDragWall && !DrawRoomScript.drawRoomScript.IsDragDot)
                {
                    GameObject product = null;
                    product = ShareMethods.OverlapProductSuperstratum(gesture.Position);
                    if (product != null && DrawRoomScript.drawRoomScript.ontapGObj != null)
                    {
                        // Default door, window and YaKou tags count as products only when
                        // ProviderType and basicsProviderType are both 1. A product with any other
                        // tag leaves the selection and the drag flags untouched.
                        if (product.CompareTag("Furniture") || product.CompareTag("Door") || product.CompareTag("Window") || product.CompareTag("Hole") || ((product.CompareTag("2DDefaultDoorTag") || product.CompareTag("2DDefaultWinTag") || product.CompareTag("2DDefaultYaKouTag")) && (ShareMethods.currentProgramData.ProviderType == 1 && ShareMethods.currentProgramData.basicsProviderType == 1)))
                        {
                            HouseGroupProduct gObjPI;
                            HouseGroupProduct gObjProduct;
                            // When the selection belongs to a group, the drag proceeds only if the
                            // hit product resolves to the same level-1 group, compared by GUID,
                            // and OnBeingDrag receives the hit product. A product outside that
                            // group clears the selection and the outline, but isBeginDrag stays
                            // set, so later updates move nothing.
                            GroupController.Instance.GetProductInGroupAndLevel1Group(DrawRoomScript.drawRoomScript.ontapGObj.name, out gObjPI, out gObjProduct);
                            if (gObjProduct != null)
                            {
                                HouseGroupProduct hitPI;
                                HouseGroupProduct hitProduct;
                                GroupController.Instance.GetProductInGroupAndLevel1Group(product.name, out hitPI, out hitProduct);
                                if (hitProduct != null && gObjProduct.GUID == hitProduct.GUID)
                                {
                                    DragFurnitureOrDoorWin.current.OnBeingDrag(product);
                                    DrawRoomScript.drawRoomScript.isDragFurniture = true;
                                }
                                else
                                {
                                    DrawRoomScript.drawRoomScript.ontapGObj = null;
                                    DrawLineTo2D.current.clearCurDrawLine2DProduct();
                                }
                            }
                            else if (product == DrawRoomScript.drawRoomScript.ontapGObj)
                            {
                                // Ungrouped selection: only dragging the very object that is
                                // selected moves it. Anything else drops the selection, clears the
                                // product outline and cancels the drag start.
                                DragFurnitureOrDoorWin.current.OnBeingDrag(product);
                                DrawRoomScript.drawRoomScript.isDragFurniture = true;
                            }
                            else
                            {
                                DrawRoomScript.drawRoomScript.isDragFurniture = false;
                                DrawRoomScript.drawRoomScript.isBeginDrag = false;
                                product = null;
                                DrawRoomScript.drawRoomScript.ontapGObj = null;
                                DrawLineTo2D.current.clearCurDrawLine2DProduct();
                            }
                        }
                    }
                    else
                    {
                        // Nothing draggable under the pointer: a selected product is dropped, but
                        // a selected wall or point stays selected. The product outline is cleared
                        // either way.
                        if (DrawRoomScript.drawRoomScript.ontapGObj != null && !DrawRoomScript.drawRoomScript.ontapGObj.CompareTag("Wall") && !DrawRoomScript.drawRoomScript.ontapGObj.CompareTag("Point"))
                        {
                            DrawRoomScript.drawRoomScript.ontapGObj = null;
                        }
                        DrawLineTo2D.current.clearCurDrawLine2DProduct();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="gesture"></param>
    public void wallCenterOnDragEnd(DragGesture gesture)
    {
        // Both choose-state markers are moved far outside the view rather than disabled. Then the
        // room-level drag is closed.
        GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
		GlobalObject.pointChooseState.transform.localPosition = new Vector3(100000, 0, 0);
        DrawRoomScript.drawRoomScript.isBeginDrag = false;
        DrawRoomScript.drawRoomScript.MyDragEnd(1, gesture.Position);
        // Lets the measuring toast appear again on the next drag.
        isMesureDragWall = true;

        if (CHouse3D.cHouse3D.isSetCloudLight)
        {

        }
        else if (!ShareMethods.shareMethods.isAddProductGroup)
        {
            // The wall/point drag is finished through DragPoingOrWall only when rectangle drawing
            // is off and ProviderVersion is 1. isDragWall is cleared in every case so the next
            // drag starts fresh.
            if (DrawRoomScript.drawRoomScript.isDragWall && !DrawRoomScript.drawRoomScript.isDragFurniture && !FastLoadShowRoom.current.isFastLoad && !DrawRoomScript.drawRoomScript.isBeginFacsimileScanning && !DrawRoomScript.drawRoomScript.lockWallAndPoint)
            {
                if (!DrawRoomScript.drawRoomScript.isDrawRectRoom && ShareMethods.currentProgramData.ProviderVersion == 1)//墙拖动结束
                {
                    DragPoingOrWall.current.OnDragEnd(gesture.Position, false);
                }
                DrawRoomScript.drawRoomScript.isDragWall = false;
            }
            // After a product drag, a hit on a door, window or hole refreshes the door distance
            // lines. Any other hit, or no hit at all, refreshes wall distances at the release
            // point.
            if (DrawRoomScript.drawRoomScript.isDragFurniture)
            {

                DragFurnitureOrDoorWin.current.OnEndDrag();
                if (UICamera.lastHit.collider != null)
                {
                    if (UICamera.lastHit.collider.CompareTag("Door") || UICamera.lastHit.collider.CompareTag("Window") || UICamera.lastHit.collider.CompareTag("Hole"))
		            {
		                DrawLineTo2D.current.refreshDoorWallSize();
		            }
		            else
		            {
		                DrawLineTo2D.current.refreshWallSize(gesture.Position);
		            }
                }else{
					DrawLineTo2D.current.refreshWallSize(gesture.Position);
				}
                DrawRoomScript.drawRoomScript.isDragFurniture = false;
            }
        }
        // The magnifier is hidden at drag end unless quavirioObj is showing.
        if (DrawRoomScript.drawRoomScript.magnifierObj.activeSelf && !GlobalObject.quavirioObj.activeSelf)
        {
            DrawRoomScript.drawRoomScript.magnifierObj.SetActive(false);
        }
    }

    /// <summary>
    /// 点击画房
    /// </summary>
    /// <param name="gesturePos"></param>
    /// <param name="isMobileAnchor"></param>
    public void OnTapDrawRoomPoint(Vector2 gesturePos, bool isMobileAnchor = false, bool isDragEnd = false, bool isLocalPosition = false)
    {
        ShareMethods.shareMethods.AddLogStrMessage("OnTapDrawRoomPoint 11", false);
		// Point and wall choose markers, when present, are moved off view before a new point is
		// placed.
		if(GlobalObject.pointChooseState != null)
		{
			GlobalObject.pointChooseState.transform.localPosition = new Vector3(10000, 10000, 10000);
		}
		if(GlobalObject.wallChooseState != null)
		{
			GlobalObject.wallChooseState.transform.localPosition = new Vector3(10000, 10000, 10000);
		}
        // On Windows a right click never places a point. With a pending last point it drops that
        // point, ending the current chain. With no last point it frames the camera on all plan
        // points at distance 2800 and, unless the platform is iOS, ends room drawing.
        if (DrawRoomScript.drawRoomScript.isMouseRightBtnClick && ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            ShareMethods.shareMethods.AddLogStrMessage("OnTapDrawRoomPoint 33", false);
            if (DrawRoomScript.drawRoomScript._lastPoint != null)
            {
                DrawRoomScript.drawRoomScript._lastPoint = null;
                DrawRoom.ClearLastPoint();
            }else if (DrawRoomScript.drawRoomScript._lastPoint == null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRoom _lastPoint == null", false);
                DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList,2800f);
                if (!ShareMethods.CheckPlatformIsiOS())
                {
                    DrawRoomScript.drawRoomScript.EndDrawRoom();
                }
            }

            return;
        }
        
        ShareMethods.shareMethods.AddLogStrMessage("OnTapDrawRoomPoint 22", false);
        // A screen position is turned into houseAnchor local coordinates through the 2D camera.
        // Callers passing isLocalPosition already supply local coordinates.
        Vector2 _gesturePos = gesturePos;
        if (!isLocalPosition)
        {
            Vector3 _v = GlobalObject.camera2D.ScreenToWorldPoint(gesturePos);
            _gesturePos = (Vector2)GlobalObject.houseAnchor.transform.InverseTransformPoint(_v);
        }
        // Phones always place a point. On desktop a point is placed when the pointer is over a
        // collider that is not a closing button or size label, or when the call comes from a drag
        // end. A click on a closing button closes the path instead. A desktop click over no
        // collider, without isDragEnd, does nothing.
        if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android || (UICamera.lastHit.collider != null && !UICamera.lastHit.collider.CompareTag("ClosingBtn") && !UICamera.lastHit.collider.CompareTag("ChangeWallLabel")))
        {
            DrawHouseImage.current.ClickedCreatePoint(_gesturePos,  isMobileAnchor);
        }else if (isDragEnd)
        {
            DrawHouseImage.current.ClickedCreatePoint(_gesturePos, isMobileAnchor);
        }else if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.CompareTag("ClosingBtn"))
        {
            OnTapIsClosing();
        }
    }

    /// <summary>
    /// 点击闭合点
    /// </summary>
    public void OnTapIsClosing()
    {
        // Needs a current hit. The button's GameObject name is compared with closeBtnGUID of each
        // suggested closing path, skipping null entries, and the first match wins.
        if (UICamera.lastHit.transform == null)
        {
            return;
        }
        if (UICamera.lastHit.collider.CompareTag("ClosingBtn"))
        {
            GameObject go = UICamera.lastHit.transform.gameObject;
            if (DrawHouseImage.current.ClosePaths != null && go != null)
            {
                foreach (ClosePathDto closePath in DrawHouseImage.current.ClosePaths)
                {
                    if (closePath == null)
                    {
                        continue;
                    }
                    if (go.name == closePath.closeBtnGUID)
                    {
                        // Builds the closing path, drops the chosen wall and removes the tip. On
                        // phones in DrawWall mode it also resets the anchor button.
                        CustomDrawCreateObj.instance.CreateClosingElectPath(closePath, true);
                        DrawRoomScript.drawRoomScript.currentChooseWall = null;
                        DrawHouseImage.current.DestoryTip();

                        if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
                        {
                            if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() == MobileTopBtnPanel.OpenType.DrawWall)
                            {
                                if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
                                {
                                    MobileUIManager.GetWindow<MobileTipPanel>().ResetAnchorBtnAction();
                                }
                            }
                        }

                        break;
                    }
                }

                // Suggested closing points are cleared whether or not a path matched, so any tap
                // on a closing button removes the suggestions.
                if (DrawHouseImage.current.ClosePaths != null)
                {
                    CustomDrawCreateObj.instance.clearSuggestionClosingPoints(DrawHouseImage.current.ClosePaths);
                }
               
            }
        }
    }

    public void OnTapCancel()
    {
        // Acts only in room drawing mode. Both branches frame the camera on all points at distance
        // 2800 and end drawing; when a last point is pending, it is cleared first.
        if (!DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("OnTapDrawRoomPoint 33", false);
        if (DrawRoomScript.drawRoomScript._lastPoint != null)
        {
            DrawRoomScript.drawRoomScript._lastPoint = null;
            DrawRoom.ClearLastPoint();
            DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 2800f);
            DrawRoomScript.drawRoomScript.EndDrawRoom();
        }
        else if (DrawRoomScript.drawRoomScript._lastPoint == null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRoom _lastPoint == null", false);
            DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 2800f);
            DrawRoomScript.drawRoomScript.EndDrawRoom();
        }
    }

    /// <summary>
    /// 点击Room
    /// </summary>
    /// <param name="name"></param>
    public void OnTapRoomFloor(string name)
    {
        // Tapping a room that is not the current one selects it. Tapping the current room again
        // deselects it and reframes the camera, unless the hit is the little map texture. Example:
        // tapping room A and then A again selects A and then clears the selection; tapping A and
        // then B selects B. Tapped objects are cleared in every case.
        DrawRoomScript.drawRoomScript.UnselectedRoom();
        if (ShareMethods.currentClickRoomGUID == string.Empty || ShareMethods.currentClickRoomGUID != name)
        {
            RoomDto currRoom = ShareMethods.GetRoomDtoDataByGUID(name);
            DrawRoomScript.drawRoomScript.TapSelectRoom(currRoom);
        }
        else if (UICamera.lastHit.collider != null && !UICamera.lastHit.collider.name.Contains("littleMapTexture"))
        {
            DrawRoomScript.drawRoomScript.UnselectedRoom();
            ShareMethods.currentClickRoomGUID = string.Empty;
            DrawRoomScript.drawRoomScript.currentChooseFloor = null;
            DrawRoomScript.drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 2800f);
        }

        DrawLineTo2D.current.clearAllTapGObj();
    }

    /// <summary>
    /// Resizes to size by choosing, from the current selection, the moving element and the
    /// reference to pass to athena2DWallEdit.setWallSize. The first branch needs a tapped size
    /// label with a parent. Without one, the tapped object itself is treated as a wall.
    /// </summary>
    public void changeWallSize(int size) 
    {
        if (DrawRoomScript.drawRoomScript.ontapGObj != null && clickRelationAthenaWalls != null && clickRelationAthenaWalls.transform.parent != null)
        {
           
            // Point selected: the point is the moving element, and the wall that owns the tapped
            // label (the label's grandparent) is the reference.
            if (DrawRoomScript.drawRoomScript.ontapGObj.CompareTag("Point") || DrawRoomScript.drawRoomScript.ontapGObj.CompareTag("DragingPoint"))
            {
                athena2DWallEdit.setWallSize(size, AthenaPoint.getAthenaPointByGUID(DrawRoomScript.drawRoomScript.ontapGObj.name), AthenaWall.GetAthenaWallByGUID(clickRelationAthenaWalls.transform.parent.parent.name));
            }
            else if (DrawRoomScript.drawRoomScript.ontapGObj.CompareTag("Wall"))
            {
                // On phones the lock states decide what moves. The first relation wall in list
                // order that is Unlock is used, or the first Normal wall with an Unlock end point.
                // Example: with the list [W1 Lock, W2 Normal with unlocked start], W2 and its
                // start point are picked.
                if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android) {
                    AthenaWall moveW = null;
                    AthenaPoint movePoint = null;
                    foreach (AthenaWall item in relationAthenaWalls)
                    {
                        if (item.changeWallLock == ChangeWallLockType.Unlock)
                        {
                            moveW = item;
                            break;
                        }
                        else if (item.changeWallLock == ChangeWallLockType.Normal)
                        {
                            if (item.StartingPointData != null && item.StartingPointData.changePointLock == ChangeWallLockType.Unlock)
                            {
                                movePoint = item.StartingPointData;
                                moveW = item;
                                break;
                            }
                            else if (item.EndingPointData != null && item.EndingPointData.changePointLock == ChangeWallLockType.Unlock)
                            {
                                movePoint = item.EndingPointData;
                                moveW = item;
                                break;
                            }
                        }
                    }
                    // An unlocked end point is passed as the moving element only when the list
                    // holds a single wall; with more walls, the wall itself is passed twice.
                    // Without an unlocked end point, moveW is passed with the tapped wall as
                    // reference, and moveW is still null when nothing in the list is unlocked.
                    if (movePoint != null)
                    {
                        if (relationAthenaWalls.Count == 1)
                        {
                            athena2DWallEdit.setWallSize(size, movePoint, moveW);
                        }
                        else
                        {
                            athena2DWallEdit.setWallSize(size, moveW, moveW);
                        }
                    }
                    else
                    {
                        athena2DWallEdit.setWallSize(size, moveW, AthenaWall.GetAthenaWallByGUID(DrawRoomScript.drawRoomScript.ontapGObj.name));
                    }
                }
                else {
                    // Desktop: the tapped wall is the moving element and the wall owning the
                    // tapped label is the reference.
                    athena2DWallEdit.setWallSize(size, AthenaWall.GetAthenaWallByGUID(DrawRoomScript.drawRoomScript.ontapGObj.name), AthenaWall.GetAthenaWallByGUID(clickRelationAthenaWalls.transform.parent.parent.name));
                }
            }
        }else if (DrawRoomScript.drawRoomScript.ontapGObj != null)
        {
            // No tapped label. On phones, while drawing a room with a pending last point, that
            // point is passed with the tapped wall. Otherwise the tapped wall is passed as both
            // arguments.
            AthenaWall singleW = AthenaWall.GetAthenaWallByGUID(DrawRoomScript.drawRoomScript.ontapGObj.name);
            if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                if (DrawRoomScript.drawRoomScript.isDrawRoom && DrawRoom.lastPoint != null)
                {
                    athena2DWallEdit.setWallSize(size, DrawRoom.lastPoint, singleW);
                }
                else
                {
                    athena2DWallEdit.setWallSize(size, singleW, singleW);
                }
            }
            else {
                athena2DWallEdit.setWallSize(size, singleW, singleW);
            }
        }
    }
    /// <summary>
    /// Forwards the text value unchanged to WallSizeController; no parsing happens here.
    /// </summary>
    public void ExternalSettingWallSize(string value)
    {
        WallSizeController.Instance.ExternalWallSize(value);
    }

    public void onTapChangeWallLabel(GameObject clickGObj)
    {
        // On phones during room drawing, tapping a label whose grandparent is a known wall hands
        // that wall to setWallSizeSelectCreateWall and returns early. Before that, the select hint
        // is marked as shown and the hint objects are removed.
        if (DrawRoomScript.drawRoomScript.isDrawRoom && clickGObj != null)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                if (clickGObj.transform.parent != null && clickGObj.transform.parent.parent != null)
                {
                    AthenaWall w = AthenaWall.GetAthenaWallByGUID(clickGObj.transform.parent.parent.gameObject.name);
                    if (w != null)
                    {
                        if (wallSelectAlertGObjs != null)
                        {
                            ShareMethods.currentProgramData.displayedWallSelectAlert = 1;
                            clearWallSelectAlertGObjs();
                        }
                        DrawHouseImage.current.setWallSizeSelectCreateWall(w.GUID);
                        return;
                    }
                }
            }
        }
        
        ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint aaa", false);
        // The previously tapped label is recoloured with mode 1, the edit-state mode, before the
        // new label replaces it.
        if (clickRelationAthenaWalls != null)
        {
            UISprite label = clickRelationAthenaWalls.GetComponent<UISprite>();
            if (label != null)
            {
                UILabel text = label.GetComponentInChildren<UILabel>();
                WallSizeController.Instance.SetUITextureColor(text, 1);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint aaa aaa", false);
        clickRelationAthenaWalls = clickGObj;
        // The new object is stored even when it has no UILabel, but only a UILabel continues to
        // the size editor below.
        if (clickRelationAthenaWalls != null && clickRelationAthenaWalls.GetComponent<UILabel>() != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 00 11", false);

			// operationalAngle stays 0 unless a point is selected and the tapped label's wall has
			// a neighbour at that point lying in line with it.
			int operationalAngle = 0;
            if (DrawRoomScript.drawRoomScript.ontapGObj != null && DrawRoomScript.drawRoomScript.ontapGObj.CompareTag("Point"))
            {
                if (clickRelationAthenaWalls.transform.parent != null && clickRelationAthenaWalls.transform.parent.parent != null)
                {
                    GameObject tapWallGObj = clickRelationAthenaWalls.transform.parent.parent.gameObject;
					AthenaWall tapW = AthenaWall.GetAthenaWallByGUID(clickRelationAthenaWalls.transform.parent.parent.gameObject.name);

                    // Both end points of the tapped wall must be loaded. clickWallSize is read
                    // from that wall's Sprite_B label and is 0 when the label is missing or not a
                    // plain integer.
                    if (DrawRoomScript.drawRoomScript.ontapGObj != null && tapW !=null  && tapW.StartingPointData!=null && tapW.EndingPointData!=null)
                    {
                        GameObject tapWallOftenSpriteB = ShareMethods.GetSubGameObjectBySubName(tapWallGObj, "Sprite_B");
                        int clickWallSize = 0;
                        if (tapWallOftenSpriteB != null && tapWallOftenSpriteB.GetComponentInChildren<UILabel>() != null)
                        {
                            int.TryParse(tapWallOftenSpriteB.GetComponentInChildren<UILabel>().text, out clickWallSize);
                        }
                        // The selected point is the tapped wall's start. Among the walls meeting
                        // there, the first other wall whose line passes through the tapped wall's
                        // ending point is taken. operationalAngle becomes the sum of both label
                        // values; for example, labels 300 and 150 give 450, and a label that is
                        // not an integer counts as 0.
                        if (DrawRoomScript.drawRoomScript.ontapGObj.name == tapW.StartingPoint)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 00 22", false);
                            List<AthenaWall> startWalls = tapW.StartingPointData.getRelationWalls();

                            // At least two walls must meet at the point, because one of them is
                            // the tapped wall itself.
                            if (startWalls.Count >= 2)
                            {
                                foreach (AthenaWall sw in startWalls)
                                {
                                    if (sw == null || sw.GUID == tapW.GUID)
                                    {
                                        continue;
                                    }
                                    AthenaPoint sSP = sw.StartingPointData;
                                    AthenaPoint sEP = sw.EndingPointData;
                                    if (sSP != null && sEP != null && DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(tapW.EndingPointData.toVector2(), sSP.toVector2(), sEP.toVector2()))
                                    {
                                        GameObject relationWallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(sw.GUID));
                                        GameObject relationWallSpriteB = ShareMethods.GetSubGameObjectBySubName(relationWallGObj, "Sprite_B");
                                        int relationWallSize = 0;
                                        if (relationWallSpriteB != null && relationWallSpriteB.GetComponentInChildren<UILabel>() != null)
                                        {
                                            int.TryParse(relationWallSpriteB.GetComponentInChildren<UILabel>().text, out relationWallSize);
                                        }
                                        operationalAngle = clickWallSize + relationWallSize;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (DrawRoomScript.drawRoomScript.ontapGObj.name == tapW.EndingPoint)
                        {
                            // Mirror case for the ending point: lines are tested against the
                            // tapped wall's starting point.
                            ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 00 33", false);
                            List<AthenaWall> endWalls = tapW.EndingPointData.getRelationWalls();
                            if (endWalls.Count >= 2)
                            {
                                foreach (AthenaWall sw in endWalls)
                                {
                                    if (sw == null || sw.GUID == tapW.GUID)
                                    {
                                        continue;
                                    }
                                    AthenaPoint sSP = sw.StartingPointData;
                                    AthenaPoint sEP = sw.EndingPointData;
                                    if (sSP != null && sEP != null && DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(tapW.StartingPointData.toVector2(), sSP.toVector2(), sEP.toVector2()))
                                    {
                                        GameObject relationWallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(sw.GUID));
                                        GameObject relationWallSpriteB = ShareMethods.GetSubGameObjectBySubName(relationWallGObj, "Sprite_B");
                                        int relationWallSize = 0;
                                        if (relationWallSpriteB != null && relationWallSpriteB.GetComponentInChildren<UILabel>() != null)
                                        {
                                            int.TryParse(relationWallSpriteB.GetComponentInChildren<UILabel>().text, out relationWallSize);
                                        }
                                        operationalAngle = clickWallSize + relationWallSize;
                                        break;
                                    }
                                }
                            }
                        }

                        
                    }
                }
            }
            else if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                // Phones during room drawing: relationAthenaWalls is replaced by the last point's
                // walls. When there is exactly one, that wall is set Normal and its end equal to
                // the last point is unlocked.
                if (DrawRoomScript.drawRoomScript.isDrawRoom && DrawRoom.lastPoint != null)
                {
                    relationAthenaWalls = DrawRoom.lastPoint.getRelationWalls();
                    if (relationAthenaWalls.Count == 1)
                    {
                        AthenaWall lastPointWall = relationAthenaWalls[0];
                        lastPointWall.changeWallLock = ChangeWallLockType.Normal;
                        if (lastPointWall.StartingPointData != null && lastPointWall.EndingPointData != null)
                        {
                            if (lastPointWall.StartingPoint == DrawRoom.lastPoint.GUID)
                            {
                                lastPointWall.StartingPointData.changePointLock = ChangeWallLockType.Unlock;
                            }
                            else
                            {
                                lastPointWall.EndingPointData.changePointLock = ChangeWallLockType.Unlock;
                            }
                        }
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 00 44", false);
            UILabel text = clickRelationAthenaWalls.GetComponent<UILabel>();
            // Opens the size editor on the tapped label with the computed operationalAngle. It
            // then marks the select hint as displayed, so later refreshes stop creating hint
            // objects.
            WallSizeController.Instance.InitLabelCompent(text, false, operationalAngle);
           
            if (wallSelectAlertGObjs != null)
            {
                ShareMethods.currentProgramData.displayedWallSelectAlert = 1;
                clearWallSelectAlertGObjs();
            }
        }
    }

    public void OnTapWallOrPoint()
    {
        // Entry point for taps in wall/point mode, routed by the tag of UICamera.lastHit: size
        // label, wall, point or lock icon. Any other hit clears the relation list.
        ChangeWallTip.SetActive(false);
        ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 00", false);
        if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject != null && UICamera.lastHit.collider.CompareTag("ChangeWallLabel"))
        {
            onTapChangeWallLabel(UICamera.lastHit.collider.gameObject);
            return;
        }
        // clearRealtionAthenaWalls runs before setWallChooseStatus so its reset applies to the
        // previously chosen wall's label. Phones then ask the host for the wall edit menu. Desktop
        // runs OnTapWall with no size-change hints.
        if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject != null && UICamera.lastHit.collider.CompareTag("Wall"))
        {
            if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint bbb", false);
                clearRealtionAthenaWalls();
                setWallChooseStatus(null, false);
                ShowMenuControllerDto showMenu = new ShowMenuControllerDto();
                showMenu.MenuType = ActionTopViewType.WallEditType;
                showMenu.MenuMsg = string.Empty;
                showMenu.MenuLocation = new ShowMenuControllerPointDto();
                // Menu coordinates are normalised with a top-left origin: X = x / width and Y =
                // (height − y) / height. Example: on a 1920×1080 screen, a hit at screen point
                // (960, 270) gives X 0.5 and Y 0.75.
                Vector3 wallMiddleScreenV3 = GlobalObject.camera2D.WorldToScreenPoint(UICamera.lastHit.point);
                showMenu.MenuLocation.X = wallMiddleScreenV3.x / Screen.width;
                showMenu.MenuLocation.Y = ((float)Screen.height - wallMiddleScreenV3.y) / Screen.height;

                string json = JsonConvert.SerializeObject(showMenu);
                CSencesController.Instance.fnShowMenuController(json);
            }
            else {
                clearRealtionAthenaWalls();
                setWallChooseStatus(null, false);
                OnTapWall(null, null, null);
            }
        }
        else if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject != null && UICamera.lastHit.collider.CompareTag("Point"))
        {
            clearRealtionAthenaWalls();
            OnTapPoint(UICamera.lastHit.collider.gameObject, null);
        }
        else if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject != null && UICamera.lastHit.collider.CompareTag("2DWallLock"))
        {
            // Lock icon taps act only when a relation list exists. changeWallLockStatus and
            // setPointLockStatus give the 2DWallLock tag to wall BOX children and point lock
            // icons.
            if (relationAthenaWalls != null)
            {
                string hitWallGUID = null;
                // Wall lock: the parent name of the hit child is the wall GUID, which is looked up
                // in relationAthenaWalls by position.
                if (UICamera.lastHit.collider.name.Contains("Sprite_") || UICamera.lastHit.collider.name.Contains("BOX"))
                {
                    if(UICamera.lastHit.collider.gameObject.transform.parent!=null)
                    {
                        hitWallGUID = UICamera.lastHit.collider.gameObject.transform.parent.gameObject.name;
                        for (int i = 0; i < relationAthenaWalls.Count; i++)
                        {
                            AthenaWall w = relationAthenaWalls[i];
                            if (w.GUID == hitWallGUID)
                            {
                                // Locking an unlocked wall passes the unlock to the next wall in
                                // list order, wrapping from the last to the first; with three
                                // walls, locking index 2 unlocks index 0. A next wall in Normal
                                // state is unlocked when both its ends join other walls. Otherwise
                                // the end belonging to that wall alone is unlocked and the wall
                                // stays Normal.
                                if (w.changeWallLock == ChangeWallLockType.Unlock)
                                {
                                    w.changeWallLock = ChangeWallLockType.Lock;
                                    AthenaWall nextW = null;
                                    if (i == relationAthenaWalls.Count - 1)
                                    {
                                        nextW = relationAthenaWalls[0];
                                    }
                                    else
                                    {
                                        nextW = relationAthenaWalls[i + 1];
                                    }
                                    if (nextW.changeWallLock != ChangeWallLockType.Normal)
                                    {
                                        nextW.changeWallLock = ChangeWallLockType.Unlock;
                                    }
                                    else if (nextW.StartingPointData != null && nextW.StartingPointData.getRelationWalls().Count > 1 && nextW.EndingPointData != null && nextW.EndingPointData.getRelationWalls().Count > 1)
                                    {
                                        nextW.changeWallLock = ChangeWallLockType.Unlock;
                                    }
                                    else if (nextW.StartingPointData != null && nextW.StartingPointData.getRelationWalls().Count == 1)
                                    {
                                        nextW.changeWallLock = ChangeWallLockType.Normal;
                                        nextW.StartingPointData.changePointLock = ChangeWallLockType.Unlock;
                                    }
                                    else if (nextW.EndingPointData != null && nextW.EndingPointData.getRelationWalls().Count == 1)
                                    {
                                        nextW.changeWallLock = ChangeWallLockType.Normal;
                                        nextW.EndingPointData.changePointLock = ChangeWallLockType.Unlock;
                                    }
                                }
                                else
                                {
                                    // Unlocking a wall that was Lock or Normal locks every other
                                    // wall. For another Normal wall with an end joined to no other
                                    // wall, that end is locked instead and the wall stays Normal.
                                    w.changeWallLock = ChangeWallLockType.Unlock;
                                    foreach (AthenaWall nextW in relationAthenaWalls)
                                    {
                                        if (nextW.GUID != hitWallGUID)
                                        {
                                            if (nextW.changeWallLock != ChangeWallLockType.Normal)
                                            {
                                                nextW.changeWallLock = ChangeWallLockType.Lock;
                                            }
                                            else if (nextW.StartingPointData != null && nextW.StartingPointData.getRelationWalls().Count > 1 && nextW.EndingPointData != null && nextW.EndingPointData.getRelationWalls().Count > 1)
                                            {
                                                nextW.changeWallLock = ChangeWallLockType.Lock;
                                            }
                                            else if (nextW.StartingPointData != null && nextW.StartingPointData.getRelationWalls().Count == 1)
                                            {
                                                nextW.changeWallLock = ChangeWallLockType.Normal;
                                                nextW.StartingPointData.changePointLock = ChangeWallLockType.Lock;
                                            }
                                            else if (nextW.EndingPointData != null && nextW.EndingPointData.getRelationWalls().Count == 1)
                                            {
                                                nextW.changeWallLock = ChangeWallLockType.Normal;
                                                nextW.EndingPointData.changePointLock = ChangeWallLockType.Lock;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                    
                }
                else if (UICamera.lastHit.collider.name.Contains("PointLock"))
                {
                    // Point lock: the parent name of the hit icon is the point GUID.
                    if (UICamera.lastHit.collider.gameObject.transform.parent != null)
                    {
                        string hitPointGUID = UICamera.lastHit.collider.gameObject.transform.parent.name;
                        // With a single relation wall the two ends always end up in opposite
                        // states. Tapping either end's icon toggles that end between Lock and
                        // Unlock and gives the other end the opposite state.
                        if (relationAthenaWalls.Count == 1)
                        {
                            AthenaWall w = relationAthenaWalls[0];
                            if (w.StartingPointData != null && w.StartingPointData.GUID == hitPointGUID && w.EndingPointData != null)
                            {
                                if (w.StartingPointData.changePointLock == ChangeWallLockType.Lock)
                                {
                                    w.StartingPointData.changePointLock = ChangeWallLockType.Unlock;
                                    w.EndingPointData.changePointLock = ChangeWallLockType.Lock;
                                }
                                else
                                {
                                    w.StartingPointData.changePointLock = ChangeWallLockType.Lock;
                                    w.EndingPointData.changePointLock = ChangeWallLockType.Unlock;
                                }
                            }
                            else if (w.EndingPointData != null && w.EndingPointData.GUID == hitPointGUID && w.StartingPointData != null)
                            {
                                if (w.EndingPointData.changePointLock == ChangeWallLockType.Lock)
                                {
                                    w.StartingPointData.changePointLock = ChangeWallLockType.Lock;
                                    w.EndingPointData.changePointLock = ChangeWallLockType.Unlock;
                                }
                                else
                                {
                                    w.StartingPointData.changePointLock = ChangeWallLockType.Unlock;
                                    w.EndingPointData.changePointLock = ChangeWallLockType.Lock;
                                }
                            }
                        }
                        else
                        {
                            // With several walls, the first wall with both ends loaded that
                            // touches the tapped point is set Normal, and its far end is set
                            // Normal. If the point was Unlock, it becomes Lock and the next wall
                            // in list order (wrapping) is unlocked. Otherwise the point is
                            // unlocked and every other wall is locked.
                            for (int i = 0; i < relationAthenaWalls.Count; i++)
                            {
                                AthenaWall w = relationAthenaWalls[i];
                                if (w.StartingPointData != null && w.EndingPointData != null)
                                {
                                    if (w.StartingPoint == hitPointGUID || w.EndingPoint == hitPointGUID)
                                    {
                                        w.changeWallLock = ChangeWallLockType.Normal;
                                        bool isSingleUnlock = false;
                                        if (w.StartingPoint == hitPointGUID)
                                        {
                                            if (w.StartingPointData.changePointLock == ChangeWallLockType.Unlock)
                                            {
                                                w.StartingPointData.changePointLock = ChangeWallLockType.Lock;
                                                w.EndingPointData.changePointLock = ChangeWallLockType.Normal;
                                            }
                                            else
                                            {
                                                w.StartingPointData.changePointLock = ChangeWallLockType.Unlock;
                                                w.EndingPointData.changePointLock = ChangeWallLockType.Normal;
                                                isSingleUnlock = true;
                                            }
                                        }
                                        else if (w.EndingPoint == hitPointGUID)
                                        {
                                            if (w.EndingPointData.changePointLock == ChangeWallLockType.Unlock)
                                            {
                                                w.StartingPointData.changePointLock = ChangeWallLockType.Normal;
                                                w.EndingPointData.changePointLock = ChangeWallLockType.Lock;
                                            }
                                            else
                                            {
                                                w.StartingPointData.changePointLock = ChangeWallLockType.Normal;
                                                w.EndingPointData.changePointLock = ChangeWallLockType.Unlock;
                                                isSingleUnlock = true;
                                            }
                                        }
                                        if (isSingleUnlock)
                                        {
                                            foreach (AthenaWall _w in relationAthenaWalls)
                                            {
                                                if (_w.GUID != w.GUID)
                                                {
                                                    _w.changeWallLock = ChangeWallLockType.Lock;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            AthenaWall nextW = null;
                                            if (i == relationAthenaWalls.Count - 1)
                                            {
                                                nextW = relationAthenaWalls[0];
                                            }
                                            else
                                            {
                                                nextW = relationAthenaWalls[i + 1];
                                            }
                                            nextW.changeWallLock = ChangeWallLockType.Unlock;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                }
                // Redraws icons, wall tints and BOX tags from the updated states; this has an
                // effect on phones only.
                changeWallLockStatus();
            }
        }
        else
        {
            clearRealtionAthenaWalls();
        }
        ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint end", false);

    }

    /// <summary>
    /// Selects a point: it becomes both ontapGObj and currentChoosePoint, and the point marker is
    /// moved onto it. The relation list is rebuilt one frame later by coroutine. On phones, the
    /// split-point menu is offered for the point looked up by the last hit collider's name, not by
    /// tapGObj.
    /// </summary>
    public void OnTapPoint(GameObject tapGObj, AthenaWall athenaWall = null)
    {
        ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 33", false);
        DrawRoomScript.drawRoomScript.ontapGObj = tapGObj;
        ShareMethods.shareMethods.AddLogStrMessage("OnTap UICamera.lastHit.collider.tag == Point", false);
        DrawRoomScript.drawRoomScript.currentChoosePoint = tapGObj;
		GlobalObject.pointChooseState.transform.localPosition = DrawRoomScript.drawRoomScript.currentChoosePoint.transform.localPosition;
        // A DragingPoint gets a zero-size marker. Other points get pointSelectedSize and depth
        // 110.
        if (tapGObj.CompareTag("DragingPoint"))
        {
            GlobalObject.pointChooseState.transform.GetComponent<UIWidget>().width = 0;
            GlobalObject.pointChooseState.transform.GetComponent<UIWidget>().height = 0;
        }
        else {
            GlobalObject.pointChooseState.transform.GetComponent<UIWidget>().width = PlatformDefaultValue.pointSelectedSize;
            GlobalObject.pointChooseState.transform.GetComponent<UIWidget>().height = PlatformDefaultValue.pointSelectedSize;
            GlobalObject.pointChooseState.transform.GetComponent<UIWidget>().depth = 110;
        }
		// Enlarging the collider, clearing isFineTuningWallAndPoint, the relation refresh and the
		// phone menu all require the point to have a BoxCollider.
		BoxCollider tc = DrawRoomScript.drawRoomScript.currentChoosePoint.GetComponent<BoxCollider>();
        if (tc != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 33 aa", false);
			tc.size = new Vector3(PlatformDefaultValue.pointSelectedBoxSize,PlatformDefaultValue.pointSelectedBoxSize,-15);
            DrawRoomScript.drawRoomScript.isFineTuningWallAndPoint = false;
            if(DrawRoomScript.drawRoomScript.ontapGObj != null)
            {
                // athenaWall is passed along so that the coroutine can highlight that wall's label
                // after rebuilding the list.
                StartCoroutine(refreshRelationAthenaWallsByPoint(tapGObj.name, athenaWall));
                if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
                {
                    AthenaPoint _p = AthenaPoint.getAthenaPointByGUID(UICamera.lastHit.collider.gameObject.name);

                    if (_p != null)
                    {

                        string _wallJson = DrawHouseV2SenseController.Instance.AthenaJsonStr;
                        
                        // The split-point menu appears only when canDeleteCenterPoint is true. Its
                        // position uses the same top-left normalisation as the wall edit menu.
                        if (_p.canDeleteCenterPoint())
                        {
                            ShowMenuControllerDto showMenu = new ShowMenuControllerDto();
                            showMenu.MenuType = ActionTopViewType.ClickSplitPointType;
                            showMenu.MenuMsg = string.Empty;
                            showMenu.MenuLocation = new ShowMenuControllerPointDto();
                            Vector3 wallMiddleScreenV3 = GlobalObject.camera2D.WorldToScreenPoint(UICamera.lastHit.point);
                            showMenu.MenuLocation.X = wallMiddleScreenV3.x / Screen.width;
                            showMenu.MenuLocation.Y = ((float)Screen.height - wallMiddleScreenV3.y) / Screen.height;

                            string json = JsonConvert.SerializeObject(showMenu);
                            CSencesController.Instance.fnShowMenuController(json);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that removes hint objects, shows ChangeWallTip when ZFTools asks, then waits until
    /// the end of the frame before rebuilding relationAthenaWalls from the point's relation walls.
    /// An empty or unknown GUID leaves the list emptied and no label changes. Each listed wall's
    /// label is put into edit state, and the wall whose GUID equals athenaWall is highlighted in
    /// BrandGreen.
    /// </summary>
    public IEnumerator refreshRelationAthenaWallsByPoint(string pointGUID, AthenaWall athenaWall)
    {
        clearWallSelectAlertGObjs();
        if (ZFTools.getShowWallSelectAlertStringStatus() == 1)
        {
            ChangeWallTip.SetActive(true);
            // The flag is reset at once, so the tip appears for one refresh rather than every
            // refresh.
            ZFTools.setShowWallSelectAlertStringStatus(0);
           
        }
        // Everything below runs after the current frame has rendered.
        yield return new WaitForEndOfFrame();
        if (relationAthenaWalls != null)
        {
            relationAthenaWalls.Clear();
        }
        if (!string.IsNullOrEmpty(pointGUID) && AthenaPoint.getAthenaPointByGUID(pointGUID) != null)
        {
            AthenaPoint _p = AthenaPoint.getAthenaPointByGUID(pointGUID);
            relationAthenaWalls = _p.getRelationWalls();
        }
        if (relationAthenaWalls != null && relationAthenaWalls.Count > 0)
        {
            string changeSizeW = null;
            // The highlighted wall must be in the point's relation list. An athenaWall not
            // attached to this point highlights nothing.
            if (athenaWall != null)
            {
                foreach (AthenaWall w in relationAthenaWalls)
                {
                    if (w == null)
                    {
                        continue;
                    }
                    if (w.GUID == athenaWall.GUID)
                    {
                        changeSizeW = w.GUID;
                        break;
                    }
                }
            }

            // Null entries are skipped. Walls without a scene object or a Sprite_B child keep
            // their normal styling.
            foreach (AthenaWall _w in relationAthenaWalls)
            {
                if (_w == null)
                {
                    continue;
                }
                GameObject _wallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(_w.GUID));
                if (_wallGObj != null)
                {
                    GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Sprite_B");
                    if (_wallSpriteBGObj != null)
                    {
                        Vector3 sV = _wallSpriteBGObj.transform.localPosition;
                        BoxCollider sBC = _wallSpriteBGObj.GetComponent<BoxCollider>();
                        Vector3 sBCV3 = sBC.size;
						// Collider height comes from wallLabelHeight, or from a separate platform
						// height on Windows when the company check returns true.
						sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.wallLabelHeight,sBCV3.y);
                        if(ShareMethods.shareMethods.curCompanyIsSolriTia() && ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
							sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.SolriTiaPCWallLabelBoxHeight,sBCV3.y);
                        }
                        UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                        if (_wallText != null)
                        {
                            UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                            _label.fontSize = PlatformDefaultValue.wallLabelSelectedFontSize;
                            // The ChangeWallLabel tag routes later taps on this label to
                            // onTapChangeWallLabel. z −30 and depths 19/18 lift the label and its
                            // texture above the depth-9 reset styling, and enabling the collider
                            // makes the label tappable.
                            _label.transform.tag = ("ChangeWallLabel");
                            _label.transform.localPosition = new Vector3(0, 0, -30);
                            _label.depth = 19;
                            _label.GetComponentInChildren<UITexture>().depth = 18;
                            _label.GetComponent<BoxCollider>().enabled = true;
                            string _wallTextWithStr = _label.text;
                            // Keeps the text before the first 'm', so "3200mm" becomes "3200". The
                            // background width follows the character count, which gives 4 ×
                            // wallLabelwidth for this example.
                            _wallTextWithStr = _wallTextWithStr.Split('m')[0];
                            _label.text = _wallTextWithStr;
							WallSizeController.Instance.SetUITextureColor(_label, 1);
                            GameObject _bg = ShareMethods.GetSubGameObjectBySubName(_label.gameObject, "bg");
                            if (_bg != null)
                            {
								_bg.transform.localScale = new Vector3(1,1,1);
                                _bg.GetComponent<UIWidget>().width = _wallTextWithStr.Length * PlatformDefaultValue.wallLabelwidth;
                                _bg.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
                            }
                            if (changeSizeW != null && _w.GUID == changeSizeW)
                            {
                                UITexture _bg1 = _label.gameObject.transform.GetComponentInChildren<UITexture>();
                                if (_bg1 != null)
                                {
                                    _label.color = ShareMethods.shareMethods.BrandGreen;
                                    _bg1.color = new Color(1f, 1f, 1f, 1f);
                                }
                            }
                            // Hint objects are attached to each label background only while
                            // displayedWallSelectAlert is 0.
                            if(ShareMethods.currentProgramData.displayedWallSelectAlert==0)
                            {
                                createWallSelectAlertGObjs(_bg);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Variant of the refresh used on desktop by OnTapWall. The list comes from
    /// getCanBeModifiyWalls for the wall named by ontapGObj, and the highlighted label is chosen
    /// from the size-change hints. Labels get the same edit-state styling as in
    /// refreshRelationAthenaWallsByPoint.
    /// </summary>
    public IEnumerator refreshRelationAthenaWalls(string changeSizeWallGUID, string changeSizeWallSPGUID, string changeSizeWallEPGUID)
    {
        clearWallSelectAlertGObjs();
        if (ZFTools.getShowWallSelectAlertStringStatus() == 1)
        {
            ChangeWallTip.SetActive(true);
            ZFTools.setShowWallSelectAlertStringStatus(0);
        }
        yield return new WaitForEndOfFrame();
        if (relationAthenaWalls != null)
        {
            relationAthenaWalls.Clear();
        }
        // With no ontapGObj the list stays emptied and no label changes.
        AthenaWall _curW = null;
        if (DrawRoomScript.drawRoomScript.ontapGObj != null)
        {
            _curW = AthenaWall.GetAthenaWallByGUID(DrawRoomScript.drawRoomScript.ontapGObj.name);
            relationAthenaWalls = athena2DWallEdit.getCanBeModifiyWalls(_curW);
        }
        if (relationAthenaWalls != null && relationAthenaWalls.Count > 0)
        {
            string changeSizeW = null;
            // The highlight needs all three hints. An exact wall GUID match wins. Otherwise the
            // first wall in list order whose start or end equals either hint point is used; for
            // example, with hints W9/P1/P2, W9 absent and W3 ending at P2, W3 is highlighted.
            if (changeSizeWallGUID != null && changeSizeWallSPGUID != null && changeSizeWallEPGUID != null)
            {
                foreach (AthenaWall w in relationAthenaWalls)
                {
                    if (w.GUID == changeSizeWallGUID)
                    {
                        changeSizeW = w.GUID;
                        break;
                    }
                }
                if (changeSizeW == null)
                {
                    foreach (AthenaWall _w in relationAthenaWalls)
                    {
                        if (_w.StartingPoint == changeSizeWallSPGUID || _w.StartingPoint == changeSizeWallEPGUID)
                        {
                            changeSizeW = _w.GUID;
                            break;
                        }
                        if (_w.EndingPoint == changeSizeWallSPGUID || _w.EndingPoint == changeSizeWallEPGUID)
                        {
                            changeSizeW = _w.GUID;
                            break;
                        }
                    }
                }
            }
            foreach (AthenaWall _w in relationAthenaWalls)
            {
                
                GameObject _wallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(_w.GUID));
               
                if (_wallGObj != null)
                {
                    GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Sprite_B");

                    if (_wallSpriteBGObj != null)
                    {
                        Vector3 sV = _wallSpriteBGObj.transform.localPosition;
                        BoxCollider sBC = _wallSpriteBGObj.GetComponent<BoxCollider>();
                        Vector3 sBCV3 = sBC.size;
						sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.wallLabelHeight,sBCV3.y);
                        if (ShareMethods.shareMethods.curCompanyIsSolriTia() && ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
							sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.SolriTiaPCWallLabelBoxHeight,sBCV3.y);
                        }
                        UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                        if (_wallText != null)
                        {
                            UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                            _label.fontSize = PlatformDefaultValue.wallLabelSelectedFontSize;
                            _label.transform.tag = ("ChangeWallLabel");
                            _label.transform.localPosition = new Vector3(0, 0, -30);
                            _label.depth = 19;
                            _label.GetComponentInChildren<UITexture>().depth = 18;
                            _label.GetComponent<BoxCollider>().enabled = true;
                            string _wallTextWithStr = _label.text;
                            _wallTextWithStr = _wallTextWithStr.Split('m')[0];
                            _label.text = _wallTextWithStr;
							WallSizeController.Instance.SetUITextureColor(_label, 1);
                            GameObject _bg = ShareMethods.GetSubGameObjectBySubName(_label.gameObject, "bg");
                            if (_bg != null)
                            {
								_bg.transform.localScale = new Vector3(1,1,1);
                                _bg.GetComponent<UIWidget>().width = _wallTextWithStr.Length * PlatformDefaultValue.wallLabelwidth;
                                _bg.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
                            }
                            if (changeSizeW != null && _w.GUID == changeSizeW)
                            {
                                UITexture _bg1 = _label.gameObject.transform.GetComponentInChildren<UITexture>();
                                if (_bg1 != null)
                                {
                                    _label.color = ShareMethods.shareMethods.BrandGreen;
                                    _bg1.color = new Color(1f, 1f, 1f, 1f);
                                }
                            }
                            if (ShareMethods.currentProgramData.displayedWallSelectAlert == 0)
                            {
                                createWallSelectAlertGObjs(_bg);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores clones of every relation wall and of their end points, so the no-argument
    /// refreshRelationAthenaWalls can restore lock states after rebuilding. A new pair of lists
    /// replaces any earlier snapshot. With no relation list, both snapshots are empty.
    /// </summary>
    public void saveRelationAthenaWalls()
    {
        oldRelationAthenaWalls = new List<AthenaWall>();
        oldRelationAthenaPoints = new List<AthenaPoint>();
        if (relationAthenaWalls != null)
        {
            foreach (AthenaWall w in relationAthenaWalls)
            {
                oldRelationAthenaWalls.Add(w.Clone());
                if (w.StartingPointData != null && !oldRelationAthenaPoints.Contains(w.StartingPointData))
                {
                    oldRelationAthenaPoints.Add(w.StartingPointData.Clone());
                }
                if (w.EndingPointData != null && !oldRelationAthenaPoints.Contains(w.EndingPointData))
                {
                    oldRelationAthenaPoints.Add(w.EndingPointData.Clone());
                }
            }
        }
    }

    /// <summary>
    /// Refresh used on phones by OnTapWall; it does nothing unless a wall is chosen. After the
    /// frame ends, it puts only the chosen wall's label into edit state and passes it to
    /// onTapChangeWallLabel as if tapped. Then it rebuilds relationAthenaWalls, restores old lock
    /// states where possible and redraws them.
    /// </summary>
    public IEnumerator refreshRelationAthenaWalls()
    {
        if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
        {
            clearWallSelectAlertGObjs();
            if (ZFTools.getShowWallSelectAlertStringStatus() == 1)
            {
                ChangeWallTip.SetActive(true);
                ZFTools.setShowWallSelectAlertStringStatus(0);
            }
            yield return new WaitForEndOfFrame();
            if (relationAthenaWalls != null)
            {
                relationAthenaWalls.Clear();
            }
            // Checked again because other handlers in this class set currentChooseWall to null,
            // and one may run during the wait.
            if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
            {
                AthenaWall _curW = AthenaWall.GetAthenaWallByGUID(DrawRoomScript.drawRoomScript.currentChooseWall.name);

                #region 画选择墙边上的Label
                GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.currentChooseWall, "Sprite_B");
                if (_wallSpriteBGObj != null)
                {
                    Vector3 sV = _wallSpriteBGObj.transform.localPosition;
                    BoxCollider sBC = _wallSpriteBGObj.GetComponent<BoxCollider>();
                    Vector3 sBCV3 = sBC.size;
					sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.wallLabelHeight,sBCV3.y);
                    if (ShareMethods.shareMethods.curCompanyIsSolriTia() && ShareMethods.curDeviceType == MyDeviceType.Windows)
                    {
						sBC.size = new Vector3(sBCV3.x, PlatformDefaultValue.SolriTiaPCWallLabelBoxHeight, sBCV3.y);
                    }
                    UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                    if (_wallText != null)
                    {
                        UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                        _label.fontSize = PlatformDefaultValue.wallLabelSelectedFontSize;
                        _label.transform.tag = ("ChangeWallLabel");
                        _label.transform.localPosition = new Vector3(0, 0, -30);
                        _label.depth = 19;
                        _label.GetComponentInChildren<UITexture>().depth = 18;
                        _label.GetComponent<BoxCollider>().enabled = true;

                        string _wallTextWithStr = _label.text;
                        _wallTextWithStr = _wallTextWithStr.Split('m')[0];
                        _label.text = _wallTextWithStr;
                        WallSizeController.Instance.SetUITextureColor(_label, 1);
                        GameObject _bg = ShareMethods.GetSubGameObjectBySubName(_label.gameObject, "bg");
                        if (_bg != null)
                        {
							_bg.transform.localScale = new Vector3(1,1,1);
                            _bg.GetComponent<UIWidget>().width = _wallTextWithStr.Length * PlatformDefaultValue.wallLabelwidth;
                            _bg.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
                        }
                        if (ShareMethods.currentProgramData.displayedWallSelectAlert == 0)
                        {
                            createWallSelectAlertGObjs(_bg);
                        }
                        // Makes the chosen wall's label the active size editor without a real tap.
                        onTapChangeWallLabel(_label.gameObject);
                    }
                }
                #endregion
                
                // Wrapping the result in a new list means later Clear calls on relationAthenaWalls
                // leave the returned list untouched.
                relationAthenaWalls = new List<AthenaWall>(athena2DWallEdit.getCanBeModifiyWalls(_curW));

                // Old locks are restored only when the snapshot has the same count and every old
                // GUID is found in the new list. Each wall then takes its old lock, and its ends
                // take the states of matching snapshot points. Whenever the counts match, the
                // snapshot is discarded afterwards; with a different count it is kept.
                if (oldRelationAthenaWalls != null && oldRelationAthenaWalls.Count == relationAthenaWalls.Count)
                {
					int matchedCount = 0;
					foreach(AthenaWall _w in oldRelationAthenaWalls)
					{
						foreach(AthenaWall cw in relationAthenaWalls)
						{
							if(cw.GUID == _w.GUID)
							{
								matchedCount++;
								break;
							}
						}
					}
					if(matchedCount == oldRelationAthenaWalls.Count)
					{
						foreach(AthenaWall cw in relationAthenaWalls)
						{
							foreach(AthenaWall _w in oldRelationAthenaWalls)
							{
	                            if (cw.GUID == _w.GUID)
	                            {
	                                cw.changeWallLock = _w.changeWallLock;
	                                foreach (AthenaPoint p in oldRelationAthenaPoints)
	                                {
	                                    if (p != null && p.GUID == cw.StartingPointData.GUID)
	                                    {
	                                        cw.StartingPointData.changePointLock = p.changePointLock;
	                                    }
	                                    else if (p != null && p.GUID == cw.EndingPointData.GUID)
	                                    {
	                                        cw.EndingPointData.changePointLock = p.changePointLock;
	                                    }
	                                }
	                                break;
	                            }
							}
						}
					}
					oldRelationAthenaWalls.Clear();
					oldRelationAthenaWalls = null;
					oldRelationAthenaPoints.Clear();
					oldRelationAthenaPoints = null;
                }
                // Draws the restored or fresh states whether or not a snapshot was applied.
                changeWallLockStatus();
                
            }
        }
        yield return 0;
    }

    /// <summary>
    /// Phones only. For each relation wall, both end point icons are updated first. The wall is
    /// then drawn for its lock state, and its BOX child receives the tag the state handler returns:
    /// 2DWallLock for Lock and Unlock, Wall otherwise. That tag decides whether the next tap on the
    /// wall reaches the lock branch or the plain wall branch of OnTapWallOrPoint.
    /// </summary>
    private void changeWallLockStatus()
    {
        if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            AthenaWall _curW = null;
            if (DrawRoomScript.drawRoomScript.currentChooseWall != null)
            {
                _curW = AthenaWall.GetAthenaWallByGUID(DrawRoomScript.drawRoomScript.currentChooseWall.name);
            }
            foreach (AthenaWall _w in relationAthenaWalls)
            {
                if (_w.StartingPointData != null)
                {
                    setPointLockStatus(_w.StartingPointData);
                }
                if (_w.EndingPointData != null)
                {
                    setPointLockStatus(_w.EndingPointData);
                }
                GameObject _wallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(_w.GUID));
                if (_wallGObj != null)
                {
                    GameObject _lockLineGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "LockLine");
                    GameObject _lockGobj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Lock");
                    GameObject _spriteBGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Sprite_B");
                    // Initial value only; every handler sets it through its out parameter.
                    string _targetTagName = "2DWallLock";
                    switch (_w.changeWallLock)
                    {
                        case ChangeWallLockType.Unlock:
                            setWallUnlockStatus(_wallGObj, _lockGobj, _lockLineGObj, _spriteBGObj, _w, _curW, out _targetTagName);
                            break;
                        case ChangeWallLockType.Lock:
                            setWallLockStatus(_wallGObj, _lockGobj, _lockLineGObj, _spriteBGObj, _w, _curW, out _targetTagName);
                            break;
                        default:
                            setWallDefaultStatus(_wallGObj, _lockGobj, _lockLineGObj, _spriteBGObj, _w, _curW, out _targetTagName);
                            break;
                    }
                    // BOX children without a BoxCollider keep their tag.
                    GameObject _boxObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "BOX");
                    if (_boxObj != null && _boxObj.GetComponent<BoxCollider>() != null)
                    {
                        _boxObj.tag = _targetTagName;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For Lock and Unlock, the point's own collider is switched off and the 100×100 lock icon
    /// collider is switched on. Taps then reach the 2DWallLock icon instead of selecting the point.
    /// Normal reverses this and hides the icon.
    /// </summary>
    private void setPointLockStatus(AthenaPoint _p)
    {
        GameObject _pointGObj = ShareMethods.GetPointGObj(_p);
        if (_pointGObj != null)
        {
            GameObject _pointLockGObj = ShareMethods.GetSubGameObjectBySubName(_pointGObj, "PointLock");
            if (_pointLockGObj != null)
            {
                _pointLockGObj.GetComponent<BoxCollider>().size = new Vector2(100, 100);
                _pointLockGObj.tag = "2DWallLock";
                switch (_p.changePointLock)
                {
                    case ChangeWallLockType.Unlock:
                        _pointGObj.GetComponent<BoxCollider>().enabled = false;
                        _pointLockGObj.GetComponent<BoxCollider>().enabled = true;
                        _pointLockGObj.SetActive(true);
                        _pointLockGObj.GetComponent<UISprite>().spriteName = "unlock";
                        _pointLockGObj.GetComponent<UISprite>().depth = 101;
                        break;
                    case ChangeWallLockType.Lock:
                        _pointGObj.GetComponent<BoxCollider>().enabled = false;
                        _pointLockGObj.GetComponent<BoxCollider>().enabled = true;
                        _pointLockGObj.SetActive(true);
                        _pointLockGObj.GetComponent<UISprite>().spriteName = "lock";
                        _pointLockGObj.GetComponent<UISprite>().depth = 101;
                        break;
                    default:
                        _pointGObj.GetComponent<BoxCollider>().enabled = true;
                        _pointLockGObj.GetComponent<BoxCollider>().enabled = false;
                        _pointLockGObj.SetActive(false);
                        _pointLockGObj.GetComponent<UISprite>().spriteName = "lock";
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Unlocked walls hide their mesh and show the unlock icon at the wall centre with z 8. A
    /// 4-unit-high line overlay is also shown, using the Sprite_B label's width and rotation and
    /// placed at the centre.
    /// </summary>
    private void setWallUnlockStatus(GameObject wallGObj, GameObject lockGObj, GameObject lockLineGObj, GameObject spriteBGObj, AthenaWall _w, AthenaWall _curW, out string tagName)
    {
        tagName = "2DWallLock";
        wallGObj.transform.GetComponent<MeshRenderer>().enabled = false;
        if (lockGObj != null)
        {
            lockGObj.SetActive(true);
            lockGObj.GetComponent<UISprite>().spriteName = "unlock";
            lockGObj.transform.localPosition = new Vector3(_w.centerPoint.x, _w.centerPoint.y, 8);
            lockGObj.GetComponent<BoxCollider>().size = new Vector2(100, 100);
        }
        if (lockLineGObj != null)
        {
            lockLineGObj.SetActive(true);
            lockLineGObj.GetComponent<UISprite>().spriteName = "虚线";
            lockLineGObj.GetComponentInChildren<UIWidget>().width = spriteBGObj.GetComponentInChildren<UIWidget>().width;
            lockLineGObj.GetComponentInChildren<UIWidget>().height = 4;
            lockLineGObj.transform.localRotation = spriteBGObj.transform.localRotation;
            lockLineGObj.transform.localPosition = _w.centerPoint;
        }
    }

    /// <summary>
    /// Locked walls keep the mesh visible, tinted (250, 100, 0) on a 0–255 scale. They show the
    /// lock icon at the centre and hide the line overlay.
    /// </summary>
    private void setWallLockStatus(GameObject wallGObj, GameObject lockGObj, GameObject lockLineGObj, GameObject spriteBGObj, AthenaWall _w, AthenaWall _curW, out string tagName)
    {
        tagName = "2DWallLock";
        wallGObj.transform.GetComponent<MeshRenderer>().enabled = true;
        wallGObj.transform.GetComponent<Renderer>().material.color = new Color(250f / 255f, 100f / 255f, 0f / 255f);
        if (lockGObj != null)
        {
            lockGObj.SetActive(true);
            lockGObj.GetComponent<UISprite>().spriteName = "lock";
            lockGObj.transform.localPosition = _w.centerPoint;
            lockGObj.GetComponent<BoxCollider>().size = new Vector2(100, 100);
        }
        if (lockLineGObj != null)
        {
            lockLineGObj.SetActive(false);
            lockLineGObj.GetComponent<UISprite>().spriteName = "newClosehouse";
            lockLineGObj.GetComponentInChildren<UIWidget>().width = spriteBGObj.GetComponentInChildren<UIWidget>().width;
            lockLineGObj.transform.localRotation = spriteBGObj.transform.localRotation;
            lockLineGObj.transform.localPosition = _w.centerPoint;
        }
    }

    /// <summary>
    /// Normal walls get the default wall colour back, hide both overlays and return the tag Wall.
    /// </summary>
    private void setWallDefaultStatus(GameObject wallGObj, GameObject lockGObj, GameObject lockLineGObj, GameObject spriteBGObj, AthenaWall _w, AthenaWall _curW, out string tagName)
    {
        tagName = "Wall";
        wallGObj.transform.GetComponent<MeshRenderer>().enabled = true;
        wallGObj.transform.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
        if (lockLineGObj != null)
        {
            lockLineGObj.SetActive(false);
        }
        if (lockGObj != null)
        {
            lockGObj.SetActive(false);
        }
    }

    /// <summary>
    /// Creates the hint prefab under GlobalObject.lines, then reparents it onto the given object at
    /// the same world position. At every call site in this class, that object is a label
    /// background.
    /// </summary>
    private void createWallSelectAlertGObjs(GameObject pointGObj)
    {
        GameObject _prefab = NGUITools.AddChild(GlobalObject.lines, DrawRoomScript.drawRoomScript.wallSelectAlertAnimationPrefab);
        _prefab.transform.parent = pointGObj.transform;
        _prefab.transform.position = pointGObj.transform.position;
        _prefab.transform.localScale = new Vector3(1, 1, 1);
        // The scale compensates for zoom. Below 1 it is the inverse of houseAnParent's x scale,
        // capped at 2; at 1 or more it is 1.5. Examples: 0.8 gives 1.25, 0.4 gives 2.5 capped to
        // 2, and 1.2 gives 1.5. Y is negated, which mirrors the prefab vertically.
        float _scale = DrawRoomScript.drawRoomScript.houseAnParent.localScale.x < 1 ? (1 / DrawRoomScript.drawRoomScript.houseAnParent.localScale.x) : 1.5f;
        _scale = _scale > 2 ? 2f : _scale;
        _prefab.transform.localScale = new Vector3(_scale, -_scale, _scale);
        _prefab.GetComponent<UIWidget>().width = PlatformDefaultValue.wallLabelwidth * 4;
        _prefab.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelwidth * 4;
        // The hint is a square four label widths wide. Its alpha comes from
        // wallSelectAlertAlphaNum on a 0–255 scale.
        _prefab.GetComponent<UISprite>().color = new Color(1, 1, 1, PlatformDefaultValue.wallSelectAlertAlphaNum / 255f);
        
        wallSelectAlertGObjs.Add(_prefab);
    }

    /// <summary>
    /// Destroys every tracked hint and then empties the list, so a later clear does not touch the
    /// same objects again.
    /// </summary>
    private void clearWallSelectAlertGObjs()
    {
        if (wallSelectAlertGObjs != null && wallSelectAlertGObjs.Count > 0)
        {
            foreach (GameObject _go in wallSelectAlertGObjs)
            {
                Destroy(_go);
            }
            wallSelectAlertGObjs.Clear();
        }
    }

    /// <summary>
    /// Returns all edit state to normal. It removes hints, forgets the tapped label and restores
    /// the chosen wall's label outside room drawing. Every relation wall and its ends go back to
    /// Normal, with labels and BOX tags reset to Wall, and finally the wall marking lines are
    /// reloaded.
    /// </summary>
    public void clearRealtionAthenaWalls()
    {
        clearWallSelectAlertGObjs();
        clickRelationAthenaWalls = null;
        // The chosen wall is reset here even when it is not in relationAthenaWalls. Its label gets
        // tag Wall, z −7 for the sprite, the default font size and colour, depth 9, collider off
        // and colour mode 0.
        if (DrawRoomScript.drawRoomScript.currentChooseWall != null && !DrawRoomScript.drawRoomScript.isDrawRoom)
        {
            GameObject _wallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(DrawRoomScript.drawRoomScript.currentChooseWall.name));
            if (_wallGObj != null)
            {
                GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Sprite_B");
                if (_wallSpriteBGObj != null)
                {
                    _wallSpriteBGObj.transform.tag = ("Wall");
                    Vector3 sV = _wallSpriteBGObj.transform.localPosition;
                    _wallSpriteBGObj.transform.localPosition = new Vector3(sV.x, sV.y, -7);
                    BoxCollider sBC = _wallSpriteBGObj.GetComponent<BoxCollider>();
                    Vector3 sBCV3 = sBC.size;
					sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.wallLabelHeight,sBCV3.y);
                    if (ShareMethods.shareMethods.curCompanyIsSolriTia() && ShareMethods.curDeviceType == MyDeviceType.Windows)
                    {
						sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.SolriTiaPCWallLabelBoxHeight,sBCV3.y);
                    }
                    UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                    if (_wallText != null)
                    {
                        UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                        _label.fontSize = PlatformDefaultValue.wallLabelFontSize;
                        _label.transform.tag = ("Wall");
                        _label.depth = 9;
                        _label.GetComponentInChildren<UITexture>().depth = 9;
                        _label.transform.localPosition = new Vector3(0, 0, 0);
						_label.color = PlatformDefaultValue.wallLabelFontColor;
                        _label.GetComponent<BoxCollider>().enabled = false;
                        WallSizeController.Instance.UnSelect = false;
                        WallSizeController.Instance.SetUITextureColor(_label, 0);
                    }
                }
            }
        }
        // Every relation wall and both its ends return to Normal, so the next selection starts
        // without locks.
        if (relationAthenaWalls != null && relationAthenaWalls.Count > 0)
        {
            foreach (AthenaWall w in relationAthenaWalls)
            {
                
                w.changeWallLock = ChangeWallLockType.Normal;
				if (w.StartingPointData != null)
                {
                    w.StartingPointData.changePointLock = ChangeWallLockType.Normal;
                }
                if (w.EndingPointData != null)
                {
                    w.EndingPointData.changePointLock = ChangeWallLockType.Normal;
                }
                GameObject _wallGObj = ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(w.GUID));
                if (_wallGObj != null)
                {
                    #region 解锁墙
                    GameObject _boxObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "BOX");
                    if (_boxObj != null && _boxObj.GetComponent<BoxCollider>() != null)
                    {
                        _boxObj.tag = "Wall";
                    }
                    #endregion

                    GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "Sprite_B");
                    if (_wallSpriteBGObj != null)
                    {
                        _wallSpriteBGObj.transform.tag = ("Wall");
                        Vector3 sV = _wallSpriteBGObj.transform.localPosition;
                        _wallSpriteBGObj.transform.localPosition = new Vector3(sV.x, sV.y, -7);
                        BoxCollider sBC = _wallSpriteBGObj.GetComponent<BoxCollider>();
                        Vector3 sBCV3 = sBC.size;
						sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.wallLabelHeight,sBCV3.y);
                        if (ShareMethods.shareMethods.curCompanyIsSolriTia() && ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
							sBC.size = new Vector3(sBCV3.x,PlatformDefaultValue.SolriTiaPCWallLabelBoxHeight,sBCV3.y);
                        }
                        UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                        if (_wallText != null)
                        {
                            UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                            _label.fontSize = PlatformDefaultValue.wallLabelFontSize;
                            _label.transform.tag = ("Wall");
                            _label.depth = 9;
                            _label.GetComponentInChildren<UITexture>().depth = 9;
                            _label.transform.localPosition = new Vector3(0, 0, 0);
							_label.color = PlatformDefaultValue.wallLabelFontColor;
                            _label.GetComponent<BoxCollider>().enabled = false;
                            WallSizeController.Instance.UnSelect = false;
                            WallSizeController.Instance.SetUITextureColor(_label, 0);
                        }
                    }
                }
            }
            // Must run before Clear. It walks relationAthenaWalls to draw the now-Normal states on
            // phones, and with an empty list the lock icons would stay visible.
            changeWallLockStatus();
            relationAthenaWalls.Clear();
        }
		// Runs even when nothing was selected.
		DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
    }

    /// <summary>
    /// Handles a chosen wall. It clears the product outline and starts the relation refresh: phones
    /// use the chosen-wall version, desktop the version with hints. It then builds a ClickWall
    /// message for the host.
    /// </summary>
    public void OnTapWall(string changeSizeWallGUID, string changeSizeWallSPGUID, string changeSizeWallEPGUID)
    {
		DrawLineTo2D.current.clearCurDrawLine2DProduct();
        if(DrawRoomScript.drawRoomScript.ontapGObj != null)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                StartCoroutine(refreshRelationAthenaWalls());
            }
            else {
                StartCoroutine(refreshRelationAthenaWalls(changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID));
            }
            
        }
        // Thickness is sent multiplied by 10, so 24 becomes 240. The refresh coroutine has only
        // run up to its first wait, so the label read below still holds its text from before this
        // tap.
        ChangeType changeTypeForIOS = new ChangeType();
        ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 22", false);
        RoomWallDto changeWallDto = null;

        if (DrawRoomScript.drawRoomScript.ontapGObj != null)
        {
            changeWallDto = ShareMethods.GetWallDataByGUID(DrawRoomScript.drawRoomScript.ontapGObj.name);
        }
        if (changeWallDto != null)
        {
            changeTypeForIOS.methodType = "ClickWall";
            changeTypeForIOS.paramsAry.Thickness = changeWallDto.thickness * 10;
            RoomPointDto sp = null;
            RoomPointDto ep = null;
            // Without both end points, length keeps its default value, and thickness and
            // orientation are still filled in.
            ShareMethods.GetWallBeginAndEndPoint(changeWallDto, out sp, out ep);

            if (sp != null && ep != null)
            {
                Vector2 spV2 = new Vector2((float)sp.x, (float)sp.y);
                Vector2 epV2 = new Vector2((float)ep.x, (float)ep.y);
                float wallLength1 = Vector2.Distance(spV2, epV2);
                changeTypeForIOS.paramsAry.length = ShareMethods.getWallDisplayLengt(DrawRoomScript.drawRoomScript.ontapGObj.name);
                #region 获取墙wallSize
                GameObject _go = ShareMethods.GetWallGObj(changeWallDto);
                if (_go != null)
                {
                    GameObject _wallSpriteBGObj = ShareMethods.GetSubGameObjectBySubName(_go, "Sprite_B");
                    if (_wallSpriteBGObj != null)
                    {

                        UISprite _wallText = _wallSpriteBGObj.GetComponent<UISprite>();
                        if (_wallText != null)
                        {
                            UILabel _label = _wallText.GetComponentInChildren<UILabel>();
                            if (_label != null)
                            {
                                int seletWallSize = 0;
                                if (int.TryParse(_label.text, out seletWallSize))
                                {
                                    changeTypeForIOS.paramsAry.length = seletWallSize;
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            #region  R3D 墙厚
            ShareMethods.shareMethods.AddLogStrMessage("OnTapWallOrPoint 22 aa", false);
            // With ProviderVersion 2 the selected wall's widget height is set to 8.
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                if (DrawRoomScript.drawRoomScript.ontapGObj.GetComponent<UITexture>() != null && DrawRoomScript.drawRoomScript.ontapGObj.GetComponent<UITexture>().GetComponent<UIWidget>() != null)
                {
                    DrawRoomScript.drawRoomScript.ontapGObj.GetComponent<UITexture>().GetComponent<UIWidget>().height = 8;
                }
            }
            #endregion
            // The absolute angle in whole degrees picks the orientation code. Below 45, between
            // 135 and 225, or above 315 gives "0"; other values, including exactly 45, 135, 225
            // and 315, give "1". Example: 170 gives "0" and 90 gives "1".
            int wallAngle = Mathf.Abs((int)ShareMethods.GetWallAngle(null, DrawRoomScript.drawRoomScript.ontapGObj.name));
            if (wallAngle < 45 || (wallAngle < 225 && wallAngle > 135) || wallAngle > 315)
            {
                changeTypeForIOS.paramsAry.changeType = "0";
            }
            else
            {
                changeTypeForIOS.paramsAry.changeType = "1";
            }
            // The message is sent only on desktop and only while distance measuring is off.
            if (!ShareMethods.shareMethods.isMeasuringDistance)
            {
                if(ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Android)
                {
                    
                }else{
                    DrawRoomScript.drawRoomScript._SendJsonToIOS(changeTypeForIOS);
                }
                
            }
        }
    }

    /// <summary>
    /// Routes a tap by the tag of the hit. Measuring on a wall starts a one-tap measurement.
    /// Furniture, doors, windows, holes and default openings are selected and their distance lines
    /// refreshed. Children of MargineLine either request deletion of a loading box or refresh
    /// distances, and any other hit clears all taps.
    /// </summary>
    public void OnTapDoorWinOrFurniture(TapGesture gesture)
    {
		if(UICamera.lastHit.collider != null && UICamera.lastHit.collider.CompareTag("Wall") && ShareMethods.shareMethods.isMeasuringDistance)
		{
			DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DOneTap);
		}
        else if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.CompareTag("Furniture"))
        {
            // Floor marks share the Furniture tag but are not selected. For other furniture,
            // ontapGObj is set to the hit first and then replaced by the product object
            // DrawLineTo2D reports after OnDragMoveBegin.
            RoomFloorMark triangleFloorMarkInfo =  AccurateDrawShareMathods.current.GetRoomFloorMarkByGUID(UICamera.lastHit.collider.gameObject.name);
            if (triangleFloorMarkInfo == null)
            {
                DrawRoomScript.drawRoomScript.ontapGObj = UICamera.lastHit.collider.gameObject;
                ShareMethods.shareMethods.AddLogStrMessage("OnTap UICamera.lastHit.collider tag Furniture", false);
                DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DOneTap);
                DrawLineTo2D.current.refreshWallSize(gesture.Position);
                DrawRoomScript.drawRoomScript.ontapGObj = DrawLineTo2D.current.currentDrawLine2DProductObj;
            }
            // An open number input that is not editing a wall closes on any Furniture tap.
            if (InputNumberPanel.Instance != null && InputNumberPanel.Instance.gameObject.activeSelf && !InputNumberPanel.Instance.IsChangeWall)
            {
                InputNumberPanel.Instance.Close(false);
            }
        }
        else if (UICamera.lastHit.collider != null && (UICamera.lastHit.collider.CompareTag("Door") || UICamera.lastHit.collider.CompareTag("Window") || UICamera.lastHit.collider.CompareTag("Hole"))) 
        {
            // With ProviderType 1 and basicsProviderType 2, taps on doors, windows and holes are
            // ignored.
            if (ShareMethods.currentProgramData.ProviderType == 1 && ShareMethods.currentProgramData.basicsProviderType == 2)
            {

            }
            else {
                DrawRoomScript.drawRoomScript.ontapGObj = UICamera.lastHit.collider.gameObject;
                ShareMethods.shareMethods.AddLogStrMessage("OnTap UICamera.lastHit.collider tag  Door", false);
                DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DOneTap);
                DrawLineTo2D.current.refreshDoorWallSize();
                DrawRoomScript.drawRoomScript.ontapGObj = DrawLineTo2D.current.currentDrawLine2DProductObj;
            }
        }
        else if (UICamera.lastHit.collider != null && (UICamera.lastHit.collider.CompareTag("2DDefaultDoorTag") || UICamera.lastHit.collider.CompareTag("2DDefaultWinTag") || UICamera.lastHit.collider.CompareTag("2DDefaultYaKouTag")) && ShareMethods.currentProgramData.ProviderType == 1 && ShareMethods.currentProgramData.basicsProviderType == 1)
        {
            // Default opening tags are handled only when both provider types are 1. Unlike other
            // doors, ontapGObj keeps the hit object here.
            DrawRoomScript.drawRoomScript.ontapGObj = UICamera.lastHit.collider.gameObject;
            ShareMethods.shareMethods.AddLogStrMessage("OnTap UICamera.lastHit.collider tag  Door", false);
            DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DOneTap);
            DrawLineTo2D.current.refreshDoorWallSize();
        }
        // MargineLine->Image->Cube 点击建筑物textrue后删除该建筑物
        else if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.transform.parent.name.Equals("MargineLine"))
        {
            // An object whose only child is named Cube is treated as a loading box. It is stored
            // on DrawLineTo2D and DownloadAndCreateAssect, and the host is asked to delete it.
            if (UICamera.lastHit.collider.transform.childCount == 1 && UICamera.lastHit.collider.transform.GetChild(0).name == "Cube")
            {
                DrawLineTo2D.current.LoadingBox2D = UICamera.lastHit.collider.gameObject;
                DownloadAndCreateAssect.downloadAndCreateAssect.currentChooseBox = UICamera.lastHit.collider.name;
                CSencesController.Instance.fnDeleteLoadingBoxMessage();
            }
            else {
                ShareMethods.shareMethods.AddLogStrMessage("OnTap UICamera.lastHit.collider tag Furniture", false);
                DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DOneTap);
                DrawLineTo2D.current.refreshWallSize(gesture.Position);
            }
            
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("OnTap clearAllTapGObj", false);
            DrawLineTo2D.current.clearAllTapGObj();
        }
    }

    public bool isProhibitGesture() {
        if (ShareMethods.currentProgramData != null && ShareMethods.currentProgramData.ProviderVersion == 1)
        {
            return false;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// 壁の選択状態にする
    /// </summary>
    /// <param name="wallGObj"></param>
    public void setWallChooseStatus(GameObject wallGObj, bool isDrawRoomSelectWall)
    {
        // Makes a wall both currentChooseWall and ontapGObj, taken from the argument or, when the
        // argument is null, from the last hit (Sprite_ or BOX children resolve to their parent). A
        // null argument with no hit keeps the previous choice. The wall turns WallGreen unless
        // isDrawRoomSelectWall is set; ProviderVersion 1 also calls ChooseWallSetState, and other
        // versions also colour a UITexture.
        if (wallGObj != null)
        {
            DrawRoomScript.drawRoomScript.currentChooseWall = wallGObj;
            DrawRoomScript.drawRoomScript.ontapGObj = wallGObj;
        }
        else if (UICamera.lastHit.collider != null)
        {
            if (UICamera.lastHit.collider.name.Contains("Sprite_") || UICamera.lastHit.collider.name.Contains("BOX"))
            {
                if (UICamera.lastHit.collider.gameObject.transform.parent != null)
                {
                    DrawRoomScript.drawRoomScript.currentChooseWall = UICamera.lastHit.collider.gameObject.transform.parent.gameObject;
                    DrawRoomScript.drawRoomScript.ontapGObj = UICamera.lastHit.collider.gameObject.transform.parent.gameObject;
                }
            }
            else {
                DrawRoomScript.drawRoomScript.currentChooseWall = UICamera.lastHit.collider.gameObject;
                DrawRoomScript.drawRoomScript.ontapGObj = UICamera.lastHit.collider.gameObject;
            }
            
        }
        if (ShareMethods.currentProgramData.ProviderVersion == 1)
        {
            DrawRoomScript.drawRoomScript.ChooseWallSetState(DrawRoomScript.drawRoomScript.currentChooseWall);
            if (DrawRoomScript.drawRoomScript.ontapGObj != null && DrawRoomScript.drawRoomScript.ontapGObj.transform.GetComponent<Renderer>() != null && !isDrawRoomSelectWall)
            {
                DrawRoomScript.drawRoomScript.ontapGObj.transform.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
            }
        }
        else {
            if (DrawRoomScript.drawRoomScript.ontapGObj != null && DrawRoomScript.drawRoomScript.ontapGObj.transform.GetComponent<UITexture>() != null && !isDrawRoomSelectWall)
            {
                DrawRoomScript.drawRoomScript.ontapGObj.transform.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
            }
            if (DrawRoomScript.drawRoomScript.ontapGObj != null && DrawRoomScript.drawRoomScript.ontapGObj.transform.GetComponent<Renderer>() != null && !isDrawRoomSelectWall)
            {
                DrawRoomScript.drawRoomScript.ontapGObj.transform.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
            }
        }
    }

    /// <summary>
    /// Windows长按删除墙
    /// </summary>
    public void longPressDeleteWall()
    {
        // Selects the wall under the last hit before asking the host to delete it.
        setWallChooseStatus(null, false);
        CSencesController.Instance.fnLongpressDeleteWall3DtoIOS();
    }

    /// <summary>
    /// Windows长按删除Room
    /// </summary>
    /// <param name="name"></param>
    public void longPressDeleteRoom(string name)
    {
        // Goes through OnTapRoomFloor with its toggle rules. Pressing the room that is already
        // selected, away from the little map texture, clears the selection before the host is
        // asked to delete.
        OnTapRoomFloor(name);
        CSencesController.Instance.fnLongpressDeleteRoom3DtoIOS();
    }

    /// <summary>
    /// 选中墙 相关的墙（to swift）
    /// </summary>
    /// <param name="clickWallGUID"></param>
    /// <param name="clickWallSPGUID"></param>
    /// <param name="clickWallEPGUID"></param>
    /// <param name=""></param>
    public void selectClickWall(string clickWallGUID, string clickWallSPGUID, string clickWallEPGUID, string changeSizeWallGUID, string changeSizeWallSPGUID, string changeSizeWallEPGUID)
    {
        // Defers the selection to the end of the frame and forwards all six GUIDs.
        StartCoroutine(selectClickWallWaitForEndOfFrame(clickWallGUID, clickWallSPGUID, clickWallEPGUID, changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID));
    }

    /// <summary>
    /// Overload for a point and a wall: both are handed to DrawRoomScript.selectSplitePoint, which
    /// runs as a coroutine.
    /// </summary>
    public void selectClickWall(AthenaPoint point,AthenaWall athenaWall) 
    {
        StartCoroutine(DrawRoomScript.drawRoomScript.selectSplitePoint(point, athenaWall));
        
    }

    /// <summary>
    /// Selects the wall named by GUID and runs OnTapWall with the size-change hints. When that GUID
    /// is unknown, the code falls back to the end points, starting with a start point whose
    /// DeleteStatus is 0. With the end point known, it picks the wall from the start point whose
    /// other end lies on the segment from start to end; for example, with start (0,0), end (400,0)
    /// and a wall from (0,0) to (200,0), that wall is chosen. If no wall qualifies, nothing is
    /// selected.
    /// </summary>
    private IEnumerator selectClickWallWaitForEndOfFrame(string clickWallGUID, string clickWallSPGUID, string clickWallEPGUID, string changeSizeWallGUID, string changeSizeWallSPGUID, string changeSizeWallEPGUID)
    {
        yield return new WaitForEndOfFrame();
        RoomWallDto _clickWallDto = ShareMethods.GetWallDataByGUID(clickWallGUID);
        if (_clickWallDto != null)
        {
            GameObject _wallGObj = ShareMethods.GetWallGObj(_clickWallDto);
            setWallChooseStatus(_wallGObj, false);
            OnTapWall(changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID);
        }
        else
        {
            RoomPointDto clickWallSPPointData = ShareMethods.GetPointDataByGUID(clickWallSPGUID);
            RoomPointDto clickWallEPPointData = ShareMethods.GetPointDataByGUID(clickWallEPGUID);
            if (clickWallSPPointData != null && clickWallSPPointData.DeleteStatus == 0)
            {
                List<RoomWallDto> _pointRelationWalls = ShareMethods.GetPointAllRelationWalls(clickWallSPPointData);
                if (clickWallEPPointData != null)
                {  // 找到WALL两个POINT相连的那面墙
                    foreach (RoomWallDto _w in _pointRelationWalls)
                    {
                        // Only walls that start or end at the start point are tested, using their
                        // opposite end. The first wall that passes is selected and the search
                        // stops.
                        if (_w.BeginPointGUID == clickWallSPPointData.gUID)
                        {
                            RoomPointDto _point1 = ShareMethods.GetPointDataByGUID(_w.EndPointGUID);

                            if (DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(clickWallSPPointData.MyV2(), clickWallEPPointData.MyV2(), _point1.MyV2()))
                            {
                                GameObject _wallGObj = ShareMethods.GetWallGObj(_w);
                                setWallChooseStatus(_wallGObj, false);
                                OnTapWall(changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID);
                                break;
                            }
                        }
                        else if (_w.EndPointGUID == clickWallSPPointData.gUID)
                        {
                            RoomPointDto _point1 = ShareMethods.GetPointDataByGUID(_w.BeginPointGUID);

                            if (DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(clickWallSPPointData.MyV2(), clickWallEPPointData.MyV2(), _point1.MyV2()))
                            {
                                GameObject _wallGObj = ShareMethods.GetWallGObj(_w);
                                setWallChooseStatus(_wallGObj, false);
                                OnTapWall(changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID);
                                break;
                            }
                        }
                    }
                }
                else if (_pointRelationWalls.Count > 0)
                {
                    // Without an end point, the first relation wall of the start point is taken.
                    // When there is none, nothing is selected.
                    GameObject _wallGObj = ShareMethods.GetWallGObj(_pointRelationWalls[0]);
                    setWallChooseStatus(_wallGObj, false);
                    OnTapWall(changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID);
                }
            }
            else if (clickWallEPPointData != null && clickWallEPPointData.DeleteStatus == 0)
            {
                // Reached only when the start point is unknown or its DeleteStatus is not 0. The
                // end point's first relation wall is then used.
                List<RoomWallDto> _pointRelationWalls = ShareMethods.GetPointAllRelationWalls(clickWallEPPointData);
                if (_pointRelationWalls.Count > 0)
                {
                    GameObject _wallGObj = ShareMethods.GetWallGObj(_pointRelationWalls[0]);
                    setWallChooseStatus(_wallGObj, false);
                    OnTapWall(changeSizeWallGUID, changeSizeWallSPGUID, changeSizeWallEPGUID);
                }
            }
        }
    }
}
