/*
 * Handles taps and selection in the 2D house drawing view. OnTap first drops repeat taps within
 * 0.25 s and taps that arrive while another mode, UI, load or gesture owns input. A tap that lands
 * during a move or drag is replayed by waitDragEnd at the end of the frame. Surviving taps are
 * dispatched by the isDrawRoom and isDrawRectRoom flags to the point-drawing helpers, and
 * otherwise to floor, wall, point and furniture selection. The selection helpers share
 * currentChooseWall, currentChoosePoint, ontapGObj and the GlobalObject choose-state markers, so
 * clearing and choosing must stay paired. set2DPointScale, isOutBGBorder and SetWallBoxSize keep
 * markers, pan position and wall hit boxes in step with the zoom of houseAnParent.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public partial class DrawRoomScript : MonoBehaviour {

    /// <summary>
    /// Set only while waitDragEnd replays a deferred tap, so that the replayed OnTap call skips the
    /// double-tap filter and is not swallowed as the second tap of a pair.
    /// </summary>
    private bool isWaitDragEnd;

    /// <summary>
    /// Scales point markers by the inverse of the zoom so they keep a constant on-screen size.
    /// Given a list, only its non-null entries are scaled; otherwise every child of
    /// GlobalObject.points tagged Point or DragingPoint is scaled. pointGobj is scaled in addition
    /// in both cases.
    /// </summary>
    public void set2DPointScale(List<GameObject> gObjs = null, GameObject pointGobj = null)
    {
        // Example: with houseAnParent at scale 2, scaleV is 0.5 and markers are halved to cancel
        // the zoom.
        float scaleV = 1f / houseAnParent.localScale.x;
        if (GlobalObject.pointChooseState.activeSelf)
        {
            // The selection marker is only rescaled while scaleV stays at 0.3 or more, so when the
            // parent scale rises above about 3.33 it keeps its last size. For example, a parent
            // scale of 4 gives 0.25, which is skipped.
            if (scaleV >= 0.3f)
            {
                GlobalObject.pointChooseState.transform.localScale = new Vector3(scaleV, scaleV, scaleV);
            }
        }
        if (pointGobj != null)
        {
            pointGobj.transform.localScale = new Vector3(scaleV, scaleV, scaleV);
        }
        if (gObjs != null)
        {
            for (int i = 0; i < gObjs.Count; i++)
            {
                GameObject p = gObjs[i];
                if (p != null)
                {
                    p.transform.localScale = new Vector3(scaleV, scaleV, scaleV);
                }
            }
        }
        else
        {
            // With no list given, every child is checked by tag, so other kinds of children under
            // points keep their scale.
            for (int i = 0; i < GlobalObject.points.transform.childCount; i++)
            {
                GameObject p = GlobalObject.points.transform.GetChild(i).gameObject;
                if (p != null)
                {
                    if (p.CompareTag("Point") || p.CompareTag("DragingPoint"))
                    {
                        p.transform.localScale = new Vector3(scaleV, scaleV, scaleV);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 检查是否超出背景范围
    /// </summary>
    public bool isOutBGBorder(float cScaleSize, bool isMove = false) {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isOutBGBorder start ");
        // The bounds grow linearly with zoom above minScaleSize. At cScaleSize equal to
        // minScaleSize the x range is -6000 to 6500. At minScaleSize + 0.1 it becomes -10500 to
        // 11013.5.
        float borderPosX = (cScaleSize - PlatformDefaultValue.minScaleSize) * 45135 + 6500;
        float borderNegX = (cScaleSize - PlatformDefaultValue.minScaleSize) * -45000 + -6000;
        float borderNegY = (cScaleSize - PlatformDefaultValue.minScaleSize) * -45000 + -6000;
        float borderPosY = (cScaleSize - PlatformDefaultValue.minScaleSize) * 45135 + 6500;
        // Axes are checked in the order +x, -x, +y, -y, and only the first bound crossed is
        // corrected, so a corner overshoot needs a second call to fix the other axis. The -x test
        // is strict (<) while the other three include the bound itself.
        if (houseParent.transform.localPosition.x >= borderPosX)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isOutBGBorder 1 ");
            if (isMove)
            {
                houseParent.transform.localPosition = new Vector3(borderPosX - 100, houseParent.transform.localPosition.y, houseParent.transform.localPosition.z);
            }
            return false;
        }
        else if (houseParent.transform.localPosition.x < borderNegX)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isOutBGBorder 2 ");
            if (isMove)
            {
                houseParent.transform.localPosition = new Vector3(borderNegX + 100, houseParent.transform.localPosition.y, houseParent.transform.localPosition.z);
            }
            return false;
        }
        else if (houseParent.transform.localPosition.y >= borderPosY)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isOutBGBorder 3 ");
            if (isMove)
            {
                houseParent.transform.localPosition = new Vector3(houseParent.transform.localPosition.x, borderPosY - 100, houseParent.transform.localPosition.z);
            }
            return false;
        }
        else if (houseParent.transform.localPosition.y <= borderNegY)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isOutBGBorder 4 ");
            if (isMove)
            {
                houseParent.transform.localPosition = new Vector3(houseParent.transform.localPosition.x, borderNegY + 100, houseParent.transform.localPosition.z);
            }
            return false;
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isOutBGBorder end ");
            return true;
        }
    }

    /// <summary>
    /// Resets the chosen point's hit box to the default pointBoxSize square with depth 15 and moves
    /// the point choose marker to local x 100000. It does nothing if the point has no BoxCollider.
    /// It does not set currentChoosePoint to null.
    /// </summary>
    public void clearCurChosePoint() {

        if (currentChoosePoint != null)
        {
            BoxCollider collider = currentChoosePoint.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.size = new Vector3(PlatformDefaultValue.pointBoxSize, PlatformDefaultValue.pointBoxSize, 15);
                GlobalObject.pointChooseState.transform.localPosition = new Vector3(100000, 0, 0);
            }
        }
    }

    /// <summary>
    /// 清除当前选中的墙体
    /// </summary>
    public void clearCurChooseWall()
    {
        ShareMethods.shareMethods.AddLogStrMessage("clearCurChooseWall start ");
        if (currentChooseWall == null)
        {
            return;
        }
        // Related wall highlights are cleared before the chosen wall's own colours are restored.
        WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
		if (facsimileState) {
            ShareMethods.shareMethods.AddLogStrMessage("clearCurChooseWall 1 ");
            // With ProviderVersion 2 a wall can carry both a UITexture and a Renderer: the
            // UITexture gets facsimileWallColor in facsimile state and defaultWallColor otherwise,
            // while the Renderer gets defaultWallColor2D. Other versions only reset the Renderer
            // to defaultWallColor.
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                if (currentChooseWall != null && currentChooseWall.GetComponent<UITexture>() != null)
                {
                    currentChooseWall.GetComponent<UITexture>().color = facsimileWallColor;
                }
                if (currentChooseWall != null && currentChooseWall.GetComponent<Renderer>() != null && currentChooseWall.GetComponent<Renderer>().material != null)
                {
                    currentChooseWall.GetComponent<Renderer>().material.color = defaultWallColor2D;
                }
            }
            else
            {
                if (currentChooseWall != null && currentChooseWall.GetComponent<Renderer>() != null && currentChooseWall.GetComponent<Renderer>().material != null)
                {
                    currentChooseWall.GetComponent<Renderer>().material.color = defaultWallColor;
                }
            }
		} else {
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                ShareMethods.shareMethods.AddLogStrMessage("clearCurChooseWall 2 ");
                if (currentChooseWall != null && currentChooseWall.GetComponent<UITexture>() != null)
                {
                    currentChooseWall.GetComponent<UITexture>().color = defaultWallColor;
                }
                if (currentChooseWall != null && currentChooseWall.GetComponent<Renderer>() != null && currentChooseWall.GetComponent<Renderer>().material != null)
                {
                    currentChooseWall.GetComponent<Renderer>().material.color = defaultWallColor2D;
                }
            }
            else
            {
                if (currentChooseWall != null && currentChooseWall.GetComponent<Renderer>() != null && currentChooseWall.GetComponent<Renderer>().material != null)
                {
                    currentChooseWall.GetComponent<Renderer>().material.color = defaultWallColor;
                }
            }
		}
        // The BOX child holds the wall's hit box. Its tag goes back to Wall and its height drops
        // back to wallLabelHeight, which reverses the enlargement made by SetWallBoxSize while the
        // wall was chosen.
        GameObject bg = ShareMethods.GetSubGameObjectBySubName(currentChooseWall, "BOX");
        if (bg != null && bg.GetComponent<BoxCollider>() != null)
        {
            bg.tag = "Wall";
            ShareMethods.shareMethods.AddLogStrMessage("clearCurChooseWall 3 ");
            BoxCollider collider = bg.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.size = new Vector3(collider.size.x, PlatformDefaultValue.wallLabelHeight, 0);
            }
            if (GlobalObject.wallChooseState != null)
            {
                GlobalObject.wallChooseState.transform.localPosition = new Vector3(100000, 0, 0);
            }
        }
        // This is cleared even when no BOX child was found, so the selection is always released
        // here.
        currentChooseWall = null;
        ShareMethods.shareMethods.AddLogStrMessage("clearCurChooseWall end ");
    }
    /// <summary>
    /// Replays a tap that arrived during a move or drag once the frame has ended. The tap is only
    /// replayed if both flags have cleared by then; otherwise it is dropped.
    /// </summary>
    private IEnumerator waitDragEnd(TapGesture gesture)
    {
        // Waiting until the end of the frame gives the drag handlers a chance to clear isMove and
        // isBeginDrag before the check below.
        yield return new WaitForEndOfFrame();
        isWaitDragEnd = true;
        if (!isMove && !isBeginDrag) {
            OnTap(gesture);
        }
        isWaitDragEnd = false;
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    private void OnTap(TapGesture gesture)
    {
        // t1, t2 and LastTapgesture are updated before any other guard, so taps that a later guard
        // rejects still count toward double-tap timing.
        t2 = Time.realtimeSinceStartup;
        //判断是否是双击
        if (!isWaitDragEnd && t2 - t1 < 250.0f / 1000 && Vector2.Distance(LastTapgesture, gesture.Position) < ShareMethods.tapPointDistanceNum)
        {
            LastTapgesture = gesture.Position;
            t1 = t2;
            return;
        }
        else
        {
            LastTapgesture = gesture.Position;
            t1 = t2;   
        }
        // Each guard below ends the tap without side effects, except that a pending LoadingBox2D
        // is cleared first and a pending long press flag is consumed.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad && HouseUIManger.Instance.DrawWay.State)
        {
            return;
        }
        if (cHouse3D.quanJingObj.activeSelf)
        {
            return;
        }
        //鼠标滑轮事件
        if (isMouseScrollWhell)
        {
            return;
        }
        if (PanelManger.IsClickOnUGUI)
        {
            return;
        }
        if (DrawLineTo2D.current.LoadingBox2D != null)
        {
            DrawLineTo2D.current.LoadingBox2D = null;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap start ");

        if (AccurateDrawShareMathods.current.isForceSetwalllength == true)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRoom 1111");
        //判断是否在快速加载
        if (FastLoadShowRoom.current.isFastLoad)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 1 ");
        if (ShareMethods.shareMethods.isPauseUnity || isBeginFacsimileScanning)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 2 ");
        if (curIsLongPress)
        {
            //添加长按事件
            curIsLongPress = false;
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 3 ");
        // While products are being grouped, the tap position goes only to the group logic and no
        // selection happens.
        if (ShareMethods.shareMethods.isAddProductGroup)
        {
            DrawLineTo2D.current.onTapAddProductToGroup(gesture.Position);
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 4 ");
        if (isPinch || ShareMethods.is3D)
        {
            //正在缩放
            return;
        }

        // OnTap returns here, so the rest of the method does not run for this tap. The
        // deferred copy may run OnTap again at the end of the frame.
        if (isMove || isBeginDrag)
        {
            StartCoroutine(waitDragEnd(gesture));
            return;
        }

        //线拖放选中时，第一次單击相當于让线拖放线选中绿色状态消失
        if (FurnitureMarginLine.Instance.isSelectMargineLine)
        {
            FurnitureMarginLine.Instance.isSelectMargineLine = false;
            return;
        } 
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 5 ");

        // Decides whether to close the host's popup UI. This block runs outside facsimile start,
        // product grouping and cloud-light setup, on iPad, Windows and MacOS, or on other devices
        // when not drawing a room.
        if (!facsimileStart && !ShareMethods.shareMethods.isAddProductGroup && !CHouse3D.cHouse3D.isSetCloudLight)
        {
            //处于绘制墙模式以外的情况下 如果点击到空白要返回墙绘制模式
            if (!(ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.Windows &&
                ShareMethods.curDeviceType != MyDeviceType.MacOS && isDrawRoom))
            {
                if (UICamera.lastHit.collider != null)
                {
                    // The first branch matches a hit that is either under a MargineLine
                    // grandparent or tagged LinePrefab, but not both. The next two branches keep
                    // the menu open on iPhone and Android for points and walls, and for floors
                    // when the 2D/3D lock is on. Any other hit, or no hit at all, closes the UI.
                    if (UICamera.lastHit.collider.transform.parent.parent != null && UICamera.lastHit.collider.transform.parent.parent.name.Equals("MargineLine") && !UICamera.lastHit.collider.CompareTag("LinePrefab")
                        || UICamera.lastHit.collider.CompareTag("LinePrefab") && !(UICamera.lastHit.collider.transform.parent.parent != null && UICamera.lastHit.collider.transform.parent.parent.name.Equals("MargineLine")))
                    {
                        //<－－－－－－－－－如果点击的是线拖放－－－－－－－－－>
                    }
                    else if ((UICamera.lastHit.collider.transform.tag.Contains("Point") || UICamera.lastHit.collider.transform.tag.Contains("Wall")) && (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android))
                    {
                        //<－－－－－－－－－如果点击的是墙体、顶点，墙体移动条，则不弹出菜单－－－－－－－－－>
                    }
                    else if (CSencesController.Instance.IsLock2Dand3D && UICamera.lastHit.collider.CompareTag("Floor") && (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android))
                    {
                        //平板上的2d\3D锁同时打开时允许弹出地板菜单
                    }
                    else {
                        CSencesController.Instance.fnTwoClickCloseIOSUI("2");
                    }
                }
                else
                {
                    CSencesController.Instance.fnTwoClickCloseIOSUI("2");
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRoom 2222");

        // During cloud-light setup the tap only clears ontapGObj and the rest of the dispatch is
        // skipped.
        if (CHouse3D.cHouse3D.isSetCloudLight)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 6 ");
            ontapGObj = null;
        }
        else {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 7 ");
            //处于绘制墙模式以外的情况下 如果点击到空白要返回墙绘制模式
            if (UICamera.lastHit.collider != null && 
                (UICamera.lastHit.collider.CompareTag("MarkingLine") || UICamera.lastHit.collider.CompareTag("ChangeWallLabel") || UICamera.lastHit.collider.CompareTag("2DWallLock") || UICamera.lastHit.collider.transform.parent.parent!=null && UICamera.lastHit.collider.transform.parent.parent.name.Equals("MargineLine")))
            {
                //如果是尺寸标注线、2D墙尺寸标标签、线拖放不能消除选中的墙
            }
            else
            {
                if (isDrawRoom&& ((ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android) && DORBERIX.DrawRoom.lastPoint!=null))
                {
                }
                else {
                    ontapGObj = null;
                }
            }
            //该方法必须放在ontapGObj = null之后
            if (currentChooseWall != null)
            {
                // Taps on a wall's size label or lock keep the wall chosen so that those controls
                // can act on it.
                if (UICamera.lastHit.collider != null && (UICamera.lastHit.collider.CompareTag("ChangeWallLabel") ||
                    UICamera.lastHit.collider.CompareTag("2DWallLock")))
                {
                    //如果是尺寸标注线、2D墙尺寸标标签、线拖放不能消除选中的墙
                }
                else {
                    ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRoom currentChooseWall != null");
                    clearCurChooseWall();
                }
            }
            // Room drawing is ignored during undo or redo. ProviderVersion 2 hands the tap to the
            // accurate-draw handler, and the guided tutorial only advances on its step point or
            // closing button, placing a simulated point.
            if (isDrawRoom)
            {
                if (!CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.isBeginUndoOrRedo)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRoom");
                    if (ShareMethods.currentProgramData.ProviderVersion == 2)
                    {
                        AccurateDrawShareMathods.current.OnTapDrawRoomPoint(gesture);
                    }
                    else
                    {
                        if (MobileGuid.IsMobileGuid)
                        {
                            if (UICamera.lastHit.collider != null)
                            {
                                if( UICamera.lastHit.collider.name.Contains("StepPoint") || UICamera.lastHit.collider.CompareTag("ClosingBtn"))
                                {
                                    MobileGuid.mobileguid.nextStep();
                                    WallCenterLineDrawScript.current.OnTapDrawRoomPoint(MobileGuid.SimlatePoint);
                                }
                            }
                        }
                        else {
                            // On Windows the new point comes from the mouse-follow object
                            // projected back to the screen, not from the tap position. iPad uses
                            // the tap position. On phones, tapping a dragging point removes it
                            // only when canDeleteCenterPoint allows it. Any other hit tries to
                            // close the room.
                            if (ShareMethods.curDeviceType == MyDeviceType.Windows)
                            {
                                WallCenterLineDrawScript.current.OnTapDrawRoomPoint(UICamera.mainCamera.WorldToScreenPoint(followMouseGObj.transform.position));
                            }
                            else if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                            {
                                WallCenterLineDrawScript.current.OnTapDrawRoomPoint(gesture.Position);
                            }
                            else if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.CompareTag("DragingPoint"))
                            {
                                //2D顶点被选中
                                if (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
                                {
                                    AthenaPoint block = AthenaPoint.getAthenaPointByGUID(UICamera.lastHit.collider.gameObject.name);
                                    if (block != null) {
                                        string jsonStr = DrawHouseV2SenseController.Instance.AthenaJsonStr;
                                        if (block.canDeleteCenterPoint())
                                        {
                                            WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
                                            WallCenterLineDrawScript.current.OnTapPoint(UICamera.lastHit.collider.gameObject);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                WallCenterLineDrawScript.current.OnTapIsClosing();
                            }
                            // A wall size label tap runs the wall-or-point handler as well as
                            // whichever drawing branch ran above.
                            if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.tag == "ChangeWallLabel")
                            {
                                WallCenterLineDrawScript.current.OnTapWallOrPoint();
                            }
                        }
                    }
                    // The help text is refreshed after every drawing tap except during the guided
                    // tutorial.
                    if (!MobileGuid.IsMobileGuid) {
                        setDrawWallHelpMessage();
                    }
                }
            }
            else if (isDrawRectRoom)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 8 ");
                // A prohibited gesture returns before the help message, so the message is left as
                // it was.
                if (WallCenterLineDrawScript.current.isProhibitGesture())
                    return;
                ShareMethods.shareMethods.AddLogStrMessage("OnTap isDrawRectRoom");
                // The rectangle room is ended here only for non-mouse taps off iOS. Mouse clicks
                // and iOS taps finish it elsewhere.
                if (!isMouseLeftBtnClick && !ShareMethods.CheckPlatformIsiOS())
                {
                    EndRectDrawRoom();
                }
                setDrawWallHelpMessage();
            }
            else
            {
                //清除顶点选中状态
                if (currentChoosePoint != null)
                {
                    clearCurChosePoint();

                    ShareMethods.shareMethods.AddLogStrMessage("OnTap currentChoosePoint != null");
                }
                // Floor colliders are recognised by the _myFloor substring in their name, and that
                // name is passed on as the room key. On iPhone and Android an open top panel of
                // any type other than Nothing blocks floor selection.
                if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.name.Contains("_myFloor"))
                {
                    if ((ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android) && MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().CurrentOpenType != MobileTopBtnPanel.OpenType.Nothing)
                    {
                    }
                    else
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("OnTap Contains(_myFloor)");
                        // ProviderVersion 1 uses the centre-line selection. Other versions mark
                        // the room selected and also record the floor object as the current 2D
                        // product object.
                        if (ShareMethods.currentProgramData.ProviderVersion == 1)
                        {
                            WallCenterLineDrawScript.current.OnTapRoomFloor(UICamera.lastHit.collider.name);
                        }
                        else
                        {
                            AccurateDrawShareMathods.current.setRoomSelectedStatus(UICamera.lastHit.collider.name);
                            DrawLineTo2D.current.currentDrawLine2DProductObj = UICamera.lastHit.collider.gameObject;
                        }
                        if (ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.MacOS && ShareMethods.curDeviceType != MyDeviceType.Windows)
                        {
                            mobilePhoneTapAction(gesture);
                        }
                    }
                }
                else
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 11 ");
                    // This test uses ProviderType, not ProviderVersion, so it selects a different
                    // handler set from the branches above.
                    if (ShareMethods.currentProgramData.ProviderType == 2)
                    {
                        AccurateDrawShareMathods.current.accurateDrawOnTapAction();
                    }
                    else
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 12 ");
                        if (WallCenterLineDrawScript.current.isProhibitGesture())
                            return;
                        // Any hit other than the little map clears the room selection. This clears
                        // currentChooseFloor and currentClickRoomGUID, refocuses the camera on all
                        // points of the program with 2800, and sends -1 for room type and style so
                        // the host shows no room.
                        if (UICamera.lastHit.collider != null && !UICamera.lastHit.collider.name.Contains("littleMapTexture"))
                        {//点击到空白背景的处理
                            ShareMethods.shareMethods.AddLogStrMessage("OnTap ! UICamera.lastHit.collider.name.Contains(littleMapTexture)");
                            UnselectedRoom();
                            currentChooseFloor = null;
                            ShareMethods.currentClickRoomGUID = string.Empty;

                            cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 2800);
                            //将类型和风格发送到平板
                            string currentRoomData2 = JsonMapper.ToJson(new OntapRoomJson
                            {
                                RoomType = "-1",
                                StyleID = "-1",
                                AIRoomID = null
                            });
                            CSencesController.Instance.returnRoomStyleAndTypeID3DTOIOS(currentRoomData2);
                            ShareMethods.shareMethods.AddLogStrMessage("OnTap ! UICamera.lastHit.collider.name.Contains(littleMapTexture) end");
                        }
                        // With the 2D/3D lock on, the method returns here. This skips door,
                        // window, furniture and wall selection, the phone menu, and the four-point
                        // room ending below.
                        if (CSencesController.Instance.IsLock2Dand3D)
                        {
                            //平板上的2d\3D锁同时打开时不允许弹出窗菜单
                            return;
                        }
                        WallCenterLineDrawScript.current.OnTapDoorWinOrFurniture(gesture);

                        // Walls and points can only be picked when lockWallAndPoint is off and
                        // basicsProviderType is 1.
                        if (!lockWallAndPoint && ShareMethods.currentProgramData.basicsProviderType == 1)
                        {
                            WallCenterLineDrawScript.current.OnTapWallOrPoint();
                        }
                    }
                    if (ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.Windows && ShareMethods.curDeviceType != MyDeviceType.MacOS)
                    {
                        //手机弹出功能窗口
                        if (MobileUIManager.GetWindow<MobileTopBtnPanel>() != null && MobileUIManager.GetWindow<MobileTopBtnPanel>().getOpenType() == MobileTopBtnPanel.OpenType.DrawWall)
                        {

                        }
                        else
                        {
                            mobilePhoneTapAction(gesture);

                        }
                    }
                }

                // A non-empty four-point list means a rectangle room drawn by dragging is still
                // open, so the tap finishes it unless gestures are prohibited.
                if (drawRoomFourPointList.Count > 0)
                {
                    //绘制四点房间，如果滑动的起点和结束的起点不同则松手后结束绘制房间
                    if (WallCenterLineDrawScript.current.isProhibitGesture())
                        return;
                    ShareMethods.shareMethods.AddLogStrMessage("OnTap EndRectRoom");
                    DrawHouseImage.current.EndRectRoom();
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("OnTap end");
    }

   /// <summary>
   /// Treats a phone tap like a double tap or long press at the tap position, passing false as the
   /// second argument.
   /// </summary>
   private void mobilePhoneTapAction(TapGesture gesture)
    {
        onDoubleTapAndLongPressActive(gesture.Position, false);
    }

	/// <summary>
	/// 选中房间的处理
	/// </summary>
	public void TapSelectRoom(RoomDto currentRoom)
    {
        if (currentRoom != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapSelectRoom start ");

            List<RoomPointDto> pointList = new List<RoomPointDto>();
            if (currentRoom.PointGUIDList != null && currentRoom.PointGUIDList.Count > 0)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapSelectRoom 1 ");
                // Points whose GUID cannot be resolved or whose DeleteStatus is 1 are skipped. For
                // example, four GUIDs with one deleted leave three points to frame. The camera
                // only moves when the room has point GUIDs.
                foreach (string pointGUID in currentRoom.PointGUIDList)
                {
                    RoomPointDto p = ShareMethods.GetPointDataByGUID(pointGUID);
                    if (p == null)
                        continue;
                    if (p.DeleteStatus != 1)
                    {
                        pointList.Add(p);
                    }
                }
                currentRoomChooseNumber = 1;
                cHouse3D_Set3DCam.SetCameraTargetPosition(pointList, 2800);
            }
            if (currentRoom.WallGUIDList != null && currentRoom.WallGUIDList.Count > 0)
            {
                // With ProviderVersion 2 only this room's walls are turned green, so walls
                // highlighted earlier keep their colour. Each found wall object is expected to
                // have a UITexture.
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapSelectRoom ProviderVersion 2");
                    foreach (string wallGUID in currentRoom.WallGUIDList)
                    {
                        RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
                        if (wall == null)
                            continue;
                        if (wall.DeleteStatus != 1)
                        {
                            GameObject obj = ShareMethods.GetWallGObj(wall);
                            if (obj != null)
                                obj.transform.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
                        }
                    }
                }
                else
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapSelectRoom ProviderVersion 1");
                    //选中墙时，与墙体相钩边染绿色
                    if (GlobalObject.lines != null && GlobalObject.lines.transform.childCount > 0)
                    {
                        // With ProviderVersion 1 every wall under GlobalObject.lines is
                        // recoloured: green if its name is in the room's wall GUID list,
                        // defaultWallColor otherwise. This also clears any earlier highlight.
                        for (int f = 0; f < GlobalObject.lines.transform.childCount; f++)
                        {
                            GameObject o = GlobalObject.lines.transform.GetChild(f).gameObject;
                            if (o != null && o.CompareTag("Wall"))
                            {
                                if (currentRoom.WallGUIDList.Contains(o.name))
                                {
                                    o.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
                                }
                                else
                                {
                                    o.GetComponent<Renderer>().material.color = defaultWallColor;
                                }
                            }
                        }
                    }
                }
            }
            currentChooseFloor = ShareMethods.GetFloorGObj(currentRoom.gUID);
            ShareMethods.currentClickRoomGUID = currentRoom.gUID;
            //将类型和风格发送到平板
            string currentRoomData = JsonMapper.ToJson(new OntapRoomJson
            {
                RoomType = currentRoom.romeTypeCode,
                StyleID = currentRoom.roomStyleID.ToString(),
                AIRoomID = currentRoom.AIRoomID
            });
            CSencesController.Instance.returnRoomStyleAndTypeID3DTOIOS(currentRoomData);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapSelectRoom end ");
    }
    /// <summary>
    /// 墙体加亮显示
    /// </summary>
    public void ChooseWallSetState(GameObject obj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChooseWallSetState start ");
        if (obj == null)
            return;
       
        RoomWallDto wall = ShareMethods.GetWallDataByGUID(obj.name);
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);

        if (beginPoint == null || endPoint == null)
        {
            return;
        }
        // On iPhone and Android the marker is sent to 100000 on all axes instead of the wall's
        // midpoint. On other devices it sits at the midpoint with z -10.
        if (ShareMethods.curDeviceType == MyDeviceType.iPhone || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            GlobalObject.wallChooseState.transform.localPosition = new Vector3(100000, 100000, 100000);
        }
        else
        {
            GlobalObject.wallChooseState.transform.localPosition = new Vector3((float)(beginPoint.x + endPoint.x) / 2f, (float)(beginPoint.y + endPoint.y) / 2f, -10);
        }
      
        UITexture[] controls = GlobalObject.wallChooseState.GetComponentsInChildren<UITexture>();
        // Example: ends at (0,0) and (300,400) are 500 apart, so cchuang is 486. Each texture
        // becomes 486 wide with a uvRect width of 486/930, about 0.52, and the end lines sit at
        // +243 and -243.
        float cchuang = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), new Vector2((float)endPoint.x, (float)endPoint.y)) - 14f;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChooseWallSetState 1 ");
        foreach (UITexture ut in controls)
        {
            // The width is truncated to an int, while the uv and end-line positions use the
            // unrounded length.
            ut.width = (int)cchuang;
            ut.uvRect = new Rect(0, 0, cchuang / 930, 1);
            GameObject left = ShareMethods.GetSubGameObjectBySubName(ut.transform.gameObject, "LeftLine");
            GameObject right = ShareMethods.GetSubGameObjectBySubName(ut.transform.gameObject, "RightLine");
            if (left != null)
            {
                left.transform.localPosition = new Vector3(cchuang / 2, 0, 0);
            }
            if (right != null)
            {
                right.transform.localPosition = new Vector3(-cchuang / 2, 0, 0);
            }
        }
        float roomRotZ = shareMathD.anglefromLine(new Vector2((float)beginPoint.x, (float)beginPoint.y),
            new Vector2((float)endPoint.x, (float)endPoint.y));
        // The marker's z rotation is the angle of the wall from its begin point to its end point,
        // so its width runs along the wall.
        GlobalObject.wallChooseState.transform.localEulerAngles = new Vector3(0, 0, roomRotZ);
        SetWallBoxSize(obj);//设置墙体碰撞盒大小
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChooseWallSetState 2 ");

        isFineTuningWallAndPoint = true; 
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
            // With ProviderVersion 2 this clearing runs after the marker and hit box are set.
            clearWallSelectedStatusGObj();
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChooseWallSetState end ");
    }
    /// <summary>
    /// 设置墙体碰撞盒大小
    /// </summary>
    public void SetWallBoxSize(GameObject obj)
    {

        GameObject bg = ShareMethods.GetSubGameObjectBySubName(obj, "BOX");
        if (bg != null)
        {
            BoxCollider collider = bg.GetComponent<BoxCollider>();
            float bgScaleSize = houseAnParent.localScale.x;
            float maxwallboxSize = 120;
            // The height scales inversely with zoom up to scale 1. Scale 0.5 gives 120 / 0.5 =
            // 240, while scale 2 keeps 120. The x size is kept and the depth is set to 0.
            if (bgScaleSize <= 1)
            {
                collider.size = new Vector3(collider.size.x, maxwallboxSize / bgScaleSize, 0);
            }
            else
            {
                collider.size = new Vector3(collider.size.x, maxwallboxSize, 0);
            }
            //如果碰撞盒撑开到0，则1使用原始墙长度。设为碰撞盒长度
            if (collider.size.x == 0 || collider.size.y == 0)
            {
                RoomWallDto wall = ShareMethods.GetWallDataByGUID(obj.name);
                if (wall != null)
                {
                    collider.size = new Vector3(wall.WallLength(), maxwallboxSize, 0);
                }
            }
        }
    }

    
}
