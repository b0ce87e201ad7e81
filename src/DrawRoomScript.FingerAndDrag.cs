/*
 * Routes touch and mouse gestures in the 2D plan view to drawing, panning, rectangle-room and
 * group-selection actions. OnFingerDown sets isFingerDown, and OnFingerUp and OnDrag check it
 * before doing anything else. OnDrag sends single-finger drag phases to one of two places: the My*
 * methods together with the accurate wall drawer when ProviderType is 2, or the wall-center-line
 * drawer otherwise. OnDoubleDrag drives the same My* methods with finger index 2 and sets
 * isDoubleDrag, which makes OnDrag drop single-finger phases meanwhile. On Android, a drag on a
 * point tagged DragingPoint opens a magnifier in MyDragBegin, and endDragDot commits the point and
 * removes the magnifier.
 */
using System.Collections.Generic;
using UnityEngine;
using DORBERIX;

 public partial class DrawRoomScript : MonoBehaviour
 {
    /// <summary>
    /// Serializes the ChangeType value to a JSON string with LitJson, hands that string to
    /// CSencesController.fnUserChickWindowEvent2D and records the same string in the diagnosis log.
    /// </summary>
    public void _SendJsonToIOS(ChangeType changetype)
    {
        string result = LitJson.JsonMapper.ToJson(changetype);
        CSencesController.Instance.fnUserChickWindowEvent2D(result);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("_SendJsonToIOS  =" + result, false);
    }

    private void OnFingerDown(FingerDownEvent gesture)
    {
        // isFingerDown is set before any early return, so a press over UGUI still counts as down;
        // this method clears it only when the mouse scroll wheel is active.
        isFingerDown = true;
        if (isMouseScrollWhell)
        {
            isFingerDown = false;
            return;
        }
        if (PanelManger.IsClickOnUGUI)
        {
            return;
        }
        // Cleared on every press that is not over UGUI, before the prohibit-gesture and pause
        // checks, so a press stopped by those checks still leaves it false.
        AccurateDrawCreateGObj.current.isSetWallPos = false;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown start", false);
        if (WallCenterLineDrawScript.current.isProhibitGesture())
        {
            return;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 1", false);
        // Reset before the pause check, so a press ignored there leaves userFingerDownV2 false; it
        // is set true again only near the end of the non-group branch.
        userFingerDownV2 = false;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 2", false);
        // While Unity is paused or a facsimile scan is running, the press is ignored after
        // userFingerDownV2 has been reset.
        if (ShareMethods.shareMethods.isPauseUnity || isBeginFacsimileScanning)
        {
            return;
        }

        if (ShareMethods.shareMethods.isAddProductGroup)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 3", false);
            // Finger index 0 starts a new rectangle: it stores its screen position, clears any
            // previous second corner and arms isSetFirstPoint.
            if (gesture.Finger.Index == 0)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 4", false);
                fingerTwoFirstPoint = new Vector2(gesture.Finger.Position.x, gesture.Finger.Position.y);
                fingerTwoSecondPoint = Vector2.zero;
                isSetFirstPoint = true;
            }
            else
            {
                if (isSetFirstPoint)
                {
                    // Only finger index 1 closes the rectangle, and only once per armed first
                    // corner because isSetFirstPoint is cleared. For example, screen corners
                    // (100,200) and (300,50) are converted to world points and passed on;
                    // ScreenToWorldPoint returns a Vector3, and passing it to the Vector2
                    // parameters drops z.
                    if (gesture.Finger.Index == 1)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 5", false);
                        fingerTwoSecondPoint = new Vector2(gesture.Finger.Position.x, gesture.Finger.Position.y);
                        isSetFirstPoint = false;
                        getAddGroupRectProducts(GlobalObject.camera2D.ScreenToWorldPoint(fingerTwoFirstPoint),
                           GlobalObject.camera2D.ScreenToWorldPoint(fingerTwoSecondPoint));
                    }
                }
            }


        }
        else
        {
            // A rectangle room starts only when no drag is running and drawRoomFourPointList is
            // empty. The pointer is converted from screen to world and then into the local space
            // of GlobalObject.points, which is the space CreateRectRoom receives.
            if (isDrawRectRoom && !isBeginDrag && drawRoomFourPointList.Count == 0 && !PanelManger.IsClickOnUGUI)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 6", false);
                Vector3 pos = Input.mousePosition;
                Vector3 worldPoint = GlobalObject.camera2D.ScreenToWorldPoint(pos);
                drawRoomBeginPoint = GlobalObject.points.transform.InverseTransformPoint(worldPoint);
                DrawHouseImage.current.CreateRectRoom(drawRoomBeginPoint);
            }
            // Unless a drag is already running or cloud lighting is being set, the press position
            // is kept in fingerDownV2 and a DrawLineTo2D drag is opened with finger 1 and the
            // My2DFingerDown type. This runs after the rectangle-room start, so both can happen on
            // the same press.
            if(!isBeginDrag && !CHouse3D.cHouse3D.isSetCloudLight)
			{
                 ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown 7", false);
                userFingerDownV2 = true;
				fingerDownV2 = new Vector2(gesture.Position.x, gesture.Position.y);
           
                 DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DFingerDown);
			}


        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerDown end", false);
    }

    /// <summary>
    /// On Android the drag-dot commit runs before every guard, so a release with at most one touch
    /// ends a point drag even when the scroll wheel or a UGUI click stops the rest of this handler.
    /// </summary>
    void OnFingerUp(FingerUpEvent gesture)
    {
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.AndroidPad)
        {
            if (Input.touchCount <= 1 && IsDragDot)
            {
                endDragDot();
            }
        }
        if (isMouseScrollWhell)
        {
            return;
        }
        // A release is processed only if OnFingerDown marked the finger as down.
        if (!isFingerDown)
        {
            return;
        }
        if (PanelManger.IsClickOnUGUI)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerUp start", false);
        if (WallCenterLineDrawScript.current.isProhibitGesture())
        {
            return;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerUp 1", false);
        if (FastLoadShowRoom.current.isFastLoad)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerUp 2", false);
        if (ShareMethods.shareMethods.isPauseUnity || isBeginFacsimileScanning)
        {
            return;
        }

        // While no furniture margin line is selected, the current DrawLineTo2D drag is closed and
        // a new one is opened at the release position with the My2DFingerDown type.
        if (!FurnitureMarginLine.Instance.isSelectMargineLine)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.Windows)
            {
                // On Windows this needs the left mouse button released in this frame and the right
                // one not; on other devices it needs fewer than two touches at the time of the
                // event.
                if (Input.GetMouseButtonUp(0) &&
                    !Input.GetMouseButtonUp(1))
                {

                    DrawLineTo2D.current.OnDragMoveEnd();

                    DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DFingerDown);
                }
            }
            else{
                if (Input.touchCount < 2)
                {

                 DrawLineTo2D.current.OnDragMoveEnd();


                 DrawLineTo2D.current.OnDragMoveBegin(1, gesture.Position, My2DFingerGestureType.My2DFingerDown);
                }
            }
        }



        // Rectangle-room drawing is finished on each processed release while isDrawRectRoom is
        // set, whatever the pointer did in between.
        if (isDrawRectRoom)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerUp 3", false);
            DrawHouseImage.current.EndRectRoom();
        }

        // Every release that passes the guards ends with
        // ShareMethods.CancelOverlapProductSuperstratum.
        ShareMethods.CancelOverlapProductSuperstratum();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerUp end", false);
    }


    /// <summary>
    /// Applies the same prohibit-gesture, fast-load and pause guards as the other handlers; past
    /// them it only writes diagnosis log entries and changes no state.
    /// </summary>
    void OnFingerMove(FingerMotionEvent gesture)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerMove start", false);
        if (WallCenterLineDrawScript.current.isProhibitGesture())
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerMove 1", false);
        if (FastLoadShowRoom.current.isFastLoad)
        {
            return;
        }
        if (ShareMethods.shareMethods.isPauseUnity || isBeginFacsimileScanning)
        {
            return;
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerMove 2", false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnFingerMove end", false);
    }

    public void getAddGroupRectProducts(Vector2 firstPoint,
        Vector2 secondPoint)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getAddGroupRectProducts start", false);
        // The corners go in the order first, (first.x, second.y), second, (second.x, first.y),
        // which traces the rectangle's edges without crossing; e.g. first (1,5) and second (4,2)
        // give (1,5), (1,2), (4,2), (4,5). The two points may be any pair of opposite corners.
        List<Vector2> pointList = new List<Vector2>();

        pointList.Add(firstPoint);
        pointList.Add(new Vector2(firstPoint.x, secondPoint.y));
        pointList.Add(secondPoint);
        pointList.Add(new Vector2(secondPoint.x, firstPoint.y));

        List<GameObject> cGameObjs = new List<GameObject>();

        if (ShareMethods.currentProgramData.RoomProductDtoList != null
            && ShareMethods.currentProgramData.RoomProductDtoList.Count > 0)
        {
            // Products are skipped when they are null, have DeleteStatus 1, belong to a category
            // isOnlyCreateIn3D accepts, or have no 2D GameObject.
            foreach (RoomProductDto cProductDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (cProductDto == null || cProductDto.DeleteStatus == 1)
                {
                    continue;
                }

                if (!ShareMethods.shareMethods.isOnlyCreateIn3D(cProductDto.categoryID))
                {
                    GameObject pO = ShareMethods.GetProductGObj(cProductDto.gUID);
                    if (pO != null)
                    {
                        // A product is taken when isInPolygonOuterByVecs returns false for its
                        // transform position tested against the rectangle; only the object's
                        // position is tested, not its extent.
                        if (!ShareMethods.isInPolygonOuterByVecs(pointList, pO.transform.position))
                        {
                            cGameObjs.Add(pO);
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getAddGroupRectProducts 1", false);
        if (cGameObjs.Count > 0)
        {
            for (int kk = 0; kk < cGameObjs.Count; kk++)
            {
                GameObject pO = cGameObjs[kk];
                // Objects already in currentGroupObjs are skipped. The list is never cleared in
                // this method, so each rectangle adds to the selection made so far, and the
                // Contains checks below keep entries unique.
                if (!ShareMethods.shareMethods.currentGroupObjs.Contains(pO))
                {
                    HouseGroupProduct cGroupOne = null;
                    HouseGroupProduct cLevel1Group = null;
                    // The object's name is passed where a product is identified, both here and in
                    // GetProductDataByGUID below.
                    GroupController.Instance.GetProductInGroupAndLevel1Group(pO.name, out cGroupOne, out cLevel1Group);
                    if (cGroupOne != null) //如果产品属于某个群组
                    {
                        // For a grouped product the whole level-1 group is expanded, not only the
                        // group it sits in directly. Each member object is added once and, when it
                        // has a UITexture, tinted with currentClickGroupColor.
                        List<string> groupAllGUids = GroupController.Instance.GetGroupAllSubProduct(cLevel1Group);
                        for (int mm = 0; mm < groupAllGUids.Count; mm++)
                        {
                            GameObject cGroupProductGObj = ShareMethods.GetProductGObj(groupAllGUids[mm]);
                            RoomProductDto cGroupProductoneDto = ShareMethods.GetProductDataByGUID(groupAllGUids[mm]);
                            // Members with no product data are skipped entirely, so neither their
                            // object nor anything stacked on them is added.
                            if (cGroupProductoneDto == null) continue;
                            if (cGroupProductGObj != null)
                            {
                                if (!ShareMethods.shareMethods.currentGroupObjs.Contains(cGroupProductGObj))
                                {
                                    ShareMethods.shareMethods.currentGroupObjs.Add(cGroupProductGObj);
                                }
                                if (cGroupProductGObj.GetComponent<UITexture>() != null)
                                {
                                    cGroupProductGObj.GetComponent<UITexture>().color = ShareMethods.shareMethods.currentClickGroupColor;
                                }
                            }
                            if (cGroupProductoneDto.OnProductGUIDList != null)//如果有其他的产品放在群组的产品上 
                            {
                                // Products stacked on a member are added only while their
                                // GameObject is active.
                                for (int ww = 0; ww < cGroupProductoneDto.OnProductGUIDList.Count; ww++)
                                {
                                    GameObject pOOn = ShareMethods.GetProductGObj(cGroupProductoneDto.OnProductGUIDList[ww]);
                                    if (pOOn != null)
                                    {
                                        if (pOOn.activeSelf)
                                        {
                                            if (!ShareMethods.shareMethods.currentGroupObjs.Contains(pOOn))
                                            {
                                                ShareMethods.shareMethods.currentGroupObjs.Add(pOOn);
                                            }
                                        }
                                    }
                                }
                            }

                            // A bedding object is followed only when BeddingGUID has more than
                            // five characters; unlike stacked products, it is added whether it is
                            // active or not.
                            if (cGroupProductoneDto.BeddingGUID != null && cGroupProductoneDto.BeddingGUID != string.Empty && cGroupProductoneDto.BeddingGUID.Length > 5)
                            {
                                GameObject pO22 = ShareMethods.GetProductGObj(cGroupProductoneDto.BeddingGUID);
                                if (pO22 != null)
                                {
                                    if (!ShareMethods.shareMethods.currentGroupObjs.Contains(pO22))
                                    {
                                        ShareMethods.shareMethods.currentGroupObjs.Add(pO22);
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // A product outside any group is added without a UITexture tint. Its
                        // active stacked products and its bedding are then added by the same rules
                        // as for group members.
                        ShareMethods.shareMethods.currentGroupObjs.Add(pO);  //添加本产品

                        RoomProductDto cTapProductDto = ShareMethods.GetProductDataByGUID(pO.name);

                        if (cTapProductDto.OnProductGUIDList != null)//如果有其他的产品放在该产品上 
                        {
                            for (int ww = 0; ww < cTapProductDto.OnProductGUIDList.Count; ww++)
                            {
                                GameObject pOOn = ShareMethods.GetProductGObj(cTapProductDto.OnProductGUIDList[ww]);
                                if (pOOn != null)
                                {
                                    if (pOOn.activeSelf)
                                    {
                                        if (!ShareMethods.shareMethods.currentGroupObjs.Contains(pOOn))
                                        {
                                            ShareMethods.shareMethods.currentGroupObjs.Add(pOOn);
                                        }
                                    }
                                }
                            }
                        }

                        if (cTapProductDto.BeddingGUID != null && cTapProductDto.BeddingGUID != string.Empty && cTapProductDto.BeddingGUID.Length > 5)
                        {
                            GameObject pO22 = ShareMethods.GetProductGObj(cTapProductDto.BeddingGUID);
                            if (pO22 != null)
                            {
                                if (!ShareMethods.shareMethods.currentGroupObjs.Contains(pO22))
                                {
                                    ShareMethods.shareMethods.currentGroupObjs.Add(pO22);
                                }
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getAddGroupRectProducts end", false);
    }

    private void OnDrag(DragGesture gesture)
    {
        if (isMouseScrollWhell)
        {
            return;
        }
        
        if (!isFingerDown)
        {
            return;
        }
        // curDragType records who owns the current drag: 1 means it began over a UGUI element, 2
        // means the scene took it, and 0 means none. While the pointer is over UGUI and the scene
        // has not taken the drag, every phase is swallowed, and Ended resets the type to 0.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && curDragType != 2)
        {
            if (gesture.Phase == ContinuousGesturePhase.Ended)
            {
                curDragType = 0;
            }
            else
            {
                curDragType = 1;
            }
            return;
        }
        // A drag that began over UGUI stays ignored even after the pointer leaves the UI, until
        // its Ended phase.
        if(curDragType == 1)
        {
            if (gesture.Phase == ContinuousGesturePhase.Ended)
            {
                curDragType = 0;
            }
            return;
        }
        // Once the type is 2, the over-UI test above is skipped for the rest of this drag, so
        // moving across a panel no longer interrupts it.
        curDragType = 2;//ugui的点击会完成判断
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag start", false);
        if (AccurateDrawRoom.current.isHelp)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 1", false);
            return;
        }
        if (ShareMethods.shareMethods.isPauseUnity || (AccurateDrawShareMathods.current.showEditDoorWinHole3D && !AccurateDrawShareMathods.current.showEditWallMark3D))
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 2", false);
        // With 2D and 3D locked together, the drag only goes to MyDragMove and MyDragEnd and
        // Started does nothing. The return keeps the wall-drawing branches below from running.
        if (CSencesController.Instance.IsLock2Dand3D)
        {
            if (gesture.Phase == ContinuousGesturePhase.Started && !isDoubleDrag)
            {
            }
            else if (gesture.Phase == ContinuousGesturePhase.Updated && !isDoubleDrag)
            {
                MyDragMove(1, gesture.Position, gesture.DeltaMove);
            }
            else if (gesture.Phase == ContinuousGesturePhase.Ended && !isDoubleDrag)
            {
                // On Ended, both choose-state objects are set to fixed distant local positions,
                // isBeginDrag and curDragType are cleared and the magnifier is hidden.
                GlobalObject.point_choosestate.transform.localPosition = new Vector3(10000, 10000, 10000);
                GlobalObject.pointChooseState.transform.localPosition = new Vector3(100000, 0, 0);
                isBeginDrag = false;
                curDragType = 0;
                MyDragEnd(1, gesture.Position);
                
                if (magnifierObj.activeSelf)
                {
                    magnifierObj.SetActive(false);
                }
            }
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 3", false);
        if (!IsUserCntrol)
        {
            return;
        }
        if (isLinmoDrag || isDragCameraLocation)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 4", false);
        // Every phase below requires isDoubleDrag to be false, so single-finger phases arriving
        // during a two-finger drag are dropped.
        if (gesture.Phase == ContinuousGesturePhase.Started && !isDoubleDrag)
        {
            FurnitureMarginLine.Instance.unSelected();
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 5", false);
            // With ProviderType 2, the drag goes both to the My* methods, which pan and move the
            // follow object, and to the accurate wall drawer. Otherwise only the wall-center-line
            // handlers receive it and the My* methods are not called.
            if (ShareMethods.currentProgramData.ProviderType == 2) //精准画墙
            {
                MyDragBegin(1, gesture.Position);
                AccurateDrawShareMathods.current.accurateDrawOnDragBegin(gesture);
            }
            else //动线画墙必须使用 这两个函数
            {
                WallCenterLineDrawScript.current.wallCenterOnDragBegin(gesture);
            }
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated && !isDoubleDrag)
        {
            // Updates are forwarded only with at most one touch; Input.touchCount is zero for
            // plain mouse input, so mouse drags pass.
            if (Input.touchCount <= 1)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 6", false);
                if (ShareMethods.currentProgramData.ProviderType == 2) //精准画墙
                {
                    MyDragMove(1, gesture.Position, gesture.DeltaMove);
                    AccurateDrawShareMathods.current.accurateDrawOnDragUpdate(gesture);
                }
                else //动线画墙必须使用 这两个函数
                {
                    WallCenterLineDrawScript.current.wallCenterOnDragUpdate(gesture);
                }
            }

        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended && !isDoubleDrag)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag 7", false);
            if (ShareMethods.currentProgramData.ProviderType == 2) //精准画墙
            {
                MyDragEnd(1, gesture.Position);
                AccurateDrawShareMathods.current.accurateDrawOnDragEnd(gesture);
            }
            else //动线画墙必须使用 这两个函数
            {
                WallCenterLineDrawScript.current.wallCenterOnDragEnd(gesture);
            }
        }
        // curDragType is reset when an Ended phase reaches this point.
        if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            curDragType = 0;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag end", false);
    }

    private void OnDoubleDrag(DragGesture gesture)
    {
        // Any phase arriving less than 0.05 seconds after the gesture began is dropped.
        if (gesture.ElapsedTime < 0.05f)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag start", false);
        if (FastLoadShowRoom.current.isFastLoad)
        {
            return;
        }
        // Started only closes the DrawLineTo2D drag. The first Updated that gets through sets
        // isDoubleDrag and calls MyDragBegin with index 2, and later updates move with index 2.
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag 1", false);
            DrawLineTo2D.current.OnDragMoveEnd();
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (isDoubleDrag)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag 2", false);
                MyDragMove(2, gesture.Position, gesture.DeltaMove);
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag 3", false);
                isDoubleDrag = true;
                MyDragBegin(2, gesture.Position);
            }
        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            // Ended closes the index-2 drag and clears isDoubleDrag, which lets OnDrag handle
            // single-finger phases again.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag 4", false);
            MyDragEnd(2, gesture.Position);
            isDoubleDrag = false;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag end", false);
    }

    /// <summary>
    /// Decides whether the point under the last UICamera hit lies in the middle of a straight wall
    /// run. It needs UICamera.lastHit.collider to be set and looks up the point by that collider's
    /// name.
    /// </summary>
    private void mobileCheckDotInLine()
    {
        // Results of a previous check are cleared first, so a point that fails any test leaves
        // dragDotInLine false and dragDotGObj null.
        dragDotInLineDtos.Clear();
        dragDotInLine = false;
        dragDotGObj = null;
        AthenaPoint temp = AthenaPoint.getAthenaPointByGUID(UICamera.lastHit.collider.name);
        if (temp != null)
        {
            // The point qualifies only with exactly two walls and exactly two related points, and
            // only when ThreePointInLine holds for neighbor, point, neighbor in that order. In
            // that case its two walls and its GameObject are stored.
            if (temp.getRelationWalls().Count == 2)
            {
                List<AthenaPoint> tempRelation = temp.getRelationPoints();
                if (tempRelation.Count == 2)
                {
                    if (shareMathD.ThreePointInLine(tempRelation[0].toVector2(), temp.toVector2(), tempRelation[1].toVector2()))
                    {
                        dragDotInLineDtos = temp.getRelationWalls();
                        dragDotInLine = true;
                        dragDotGObj = ShareMethods.GetPointGObj(temp);
                    }
                }
            }
        }
    }

    public void MyDragBegin(int fingerIndex, Vector2 fingerPos)
    {
        if (isDrawRoom)
        {
           
        
            // On Android, a drag that starts on a collider tagged DragingPoint while drawing a
            // room becomes a point drag. IsDragDot is set, the top buttons are disabled, the
            // origin point is deselected and a magnifier is shown at the pointer.
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.AndroidPad)
            {
                if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.CompareTag("DragingPoint"))
                {
                    mobileCheckDotInLine();
                    // The slider tip is hidden as soon as a point drag starts.
                    if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
                    {
                        if (MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.activeSelf)
                        {
                            MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.SetActive(false);
                        }
                    }
                    IsDragDot = true;
                    MobileUIManager.GetWindow<MobileTopBtnPanel>().SetUIenable(false);
                    DrawHouseImage.current.showDrawTip = true;
                    if (drawRoomScript.isDrawRoom && drawRoomScript.gaOrigenPoint != null)
                    {
                        DrawHouseImage.current.setPointSelectedStatus(drawRoomScript.gaOrigenPoint, false);
                    }

                    if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
                    {
                        MobileUIManager.GetWindow<MobileTopBtnPanel>().SimAnc.SetActive(true);
                        MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(true);
                    }

                    Vector3 pos = Input.mousePosition;
                    // The magnifier is reparented to houseAnchor before its position is set, so
                    // localPosition is in the same houseAnchor space that localPoint is computed
                    // in. Its z is fixed at -200 and its scale is reset to 1.
                    drawRoomScript.magnifierObj.transform.parent = GlobalObject.houseAnchor.transform;

                    Vector3 worldPoint = GlobalObject.camera2D.ScreenToWorldPoint(pos);
                    Vector3 localPoint = GlobalObject.houseAnchor.transform.InverseTransformPoint(worldPoint);
                    Vector2 point = new Vector2(localPoint.x, localPoint.y);
                    drawRoomScript.magnifierObj.transform.localPosition = new Vector3(point.x, point.y, -200);
                    drawRoomScript.magnifierObj.transform.localScale =new Vector3(1, 1, 1);
                    drawRoomScript.magnifierObj.SetActive(true);
                    DragPoingOrWall.current.SetMagnifyCamera();
                    // The start position is stored on DragPoingOrWall, the custom drawing object
                    // is hidden and an open number input panel is closed.
                    DragPoingOrWall.current.oldPosition = localPoint;
                    CustomDrawCreateObj.instance.gameObject.SetActive(false);
                    if (InputNumberPanel.Instance.gameObject.activeSelf)
                    {
                       InputNumberPanel.Instance.Close(false);
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragBegin strat", false);
        // On iPad, outside facsimile, fast load, room drawing, group adding, cloud-light setting
        // and forced wall length, starting a drag calls fnTwoClickCloseIOSUI with "2".
        if (ShareMethods.curDeviceType == MyDeviceType.iPad && !facsimileStart && !FastLoadShowRoom.current.isFastLoad)
        {
            if (!isDrawRoom && !ShareMethods.shareMethods.isAddProductGroup && !CHouse3D.cHouse3D.isSetCloudLight 
                && !AccurateDrawShareMathods.current.isForceSetwalllength)
            {
                CSencesController.Instance.fnTwoClickCloseIOSUI("2");
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragBegin 1", false);

        // A two-finger drag records its start in mouseLastPoint and sets isMove. That blocks the
        // single-finger drawing update in MyDragMove until MyDragEnd clears it.
        if (fingerIndex == 2)
        {
            mouseLastPoint = new Vector3(fingerPos.x, fingerPos.y, 0.0f);

            isMove = true;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragBegin end", false);
    }

    public void MyDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // An Android point drag calls ListenDragAtEdgeEvent on each move before the guards below,
        // so it runs even when a pinch or product move stops the rest.
        if (IsDragDot)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.AndroidPad)
            {
                DrawHouseImage.current.ListenDragAtEdgeEvent();
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove strat", false);
        // Nothing else moves during a pinch, a product move, 3D view or a wall-and-point drag.
        if (isPinch || ShareMethods.isMoveProduct || ShareMethods.is3D || ShareMethods.isDragWallandPoint)
        {
            return;
        }
        // With two fingers, the plan pans only under all of these conditions: the last hit
        // collider's name contains BG or _myFloor, or it is tagged boDaXianFenQu; no point is
        // being dragged; and isOutBGBorder returns true.
        if (fingerIndex == 2)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove 1", false);
            if (UICamera.lastHit.collider != null)
            {

                if (IsDragDot == false)
                {
                    if (UICamera.lastHit.collider.name.Contains("BG") ||
                        UICamera.lastHit.collider.name.Contains("_myFloor") || UICamera.lastHit.collider.CompareTag("boDaXianFenQu"))
                    {                 
                        if (isOutBGBorder(houseParent.transform.localScale.x, true))
                        {
                            // The screen delta is divided by ScreenWidthScale and applied to both
                            // houseParent and BGanchor, which keeps the two at the same local
                            // position; e.g. delta (20,-10) with scale 2 moves both by (10,-5).
                            Vector3 localPos = houseParent.transform.localPosition + new Vector3(delta.x, delta.y, 0) / CHouse2D.cHouse2D.ScreenWidthScale;
                            houseParent.transform.localPosition = localPos;
                            BGanchor.transform.localPosition = localPos;

                            isMove = true;
                        }
                    }
                }

            }
        }
        else if (fingerIndex == 1)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove 2", false);
            // The single-finger drawing update runs only while isMove is false, that is, before
            // any pan in this drag. In room drawing, followMouseGObj is put at the pointer's world
            // position and overlap and alignment are checked; in rectangle drawing, the rectangle
            // is updated.
            if (!isMove)
            {
                if (isDrawRoom && !CSencesController.Instance.IsLock2Dand3D)
                {
             
                    Vector3 pos = Input.mousePosition;

                    Vector3 worldPoint = GlobalObject.camera2D.ScreenToWorldPoint(pos);
                    followMouseGObj.transform.position = worldPoint;

                    CheckPointOverlapAndHorizontalAndVertical();
                }
                else if (isDrawRectRoom && !CSencesController.Instance.IsLock2Dand3D)
                {
                    DrawHouseImage.current.UpDateRectRoom();
                }
            }
        }
        // A single-finger pan needs all of these: no rectangle drawing, no furniture drag and no
        // point drag; a hidden slider tip; a last hit that is not the floor during cloud-light
        // setting; and a true result from isOutBGBorder.
        if (!isDrawRectRoom && !isDragFurniture)
        {
            if (fingerIndex == 1)
            {
                if (IsDragDot == false)
                {
                    if (MobileUIManager.GetWindow<MobileTipPanel>() == null || !MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.activeSelf)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove 3", false);
                        if (UICamera.lastHit.collider != null)
                        {
                            bool isCloudLightFloor = UICamera.lastHit.collider.name.Contains("_myFloor") && CHouse3D.cHouse3D.isSetCloudLight;
                            if (!isCloudLightFloor && isOutBGBorder(houseParent.transform.localScale.x, true))
                            {
                                // This pan doubles the delta before scaling, unlike the two-finger
                                // pan; e.g. delta (5,3) with ScreenWidthScale 2.5 moves by
                                // (10,6)/2.5 = (4,2.4). Setting isMove then stops the drawing
                                // update above for the rest of the drag.
                                houseParent.transform.localPosition =
                                    houseParent.transform.localPosition + new Vector3(delta.x + delta.x, delta.y + delta.y, 0) / CHouse2D.cHouse2D.ScreenWidthScale;

                                BGanchor.transform.localPosition = houseParent.transform.localPosition;

                                mouseLastPoint = new Vector3(fingerPos.x, fingerPos.y, 0.0f);
                                isMove = true;
                            }
                        }
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove end", false);
    }

    public void MyDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        
        // The Android point-drag commit runs before the pinch check, so it happens even while a
        // pinch is in progress.
        if (IsDragDot)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.AndroidPad)
            {
                endDragDot();
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragEnd start", false);
        if (isPinch)
        {
            return;
        }
        // The follow-mouse object and its line are removed when a point or wall was being moved.
        if (isMovePointOrWall)
        {
            RemoveFollowMouseGObjAndLine();
        }
        
        // isMove is cleared on every end that is not a pinch, so the next drag starts with the
        // drawing update enabled again.
        isMove = false;
        if (isCreate)
        {
            // On iOS the release is not reported and isCreate stays set; elsewhere the release is
            // reported and isCreate is cleared.
            if (ShareMethods.CheckPlatformIsiOS())
            {
                return;
            }
            // The message joins _2DTestProID, x and the y measured from the top with underscores;
            // e.g. with Screen.height 1080, a release at (400,300) sends the ID followed by
            // _400_780.
            CSencesController.Instance.fnUserReleaseEvent2D(_2DTestProID + "_" + fingerPos.x + "_" + (Screen.height - fingerPos.y));
            isCreate = false;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragEnd end", false);
    }

    public void endDragDot()
    {
        // Runs only during a point drag whose DrawRoom.lastPoint still has a GameObject. It is
        // reached from both OnFingerUp and MyDragEnd on Android, and because it clears IsDragDot,
        // a second call on the same release does nothing.
        if (IsDragDot && DrawRoom.lastPoint != null)
        {
            if (ShareMethods.GetPointGObj(DrawRoom.lastPoint) != null)
            {
                WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
                if (DrawRoom.lastPoint != null)
                {
                    GameObject pointGobj = ShareMethods.GetPointGObj(DrawRoom.lastPoint);
                    if (pointGobj != null)
                    {
                        // The point object's tag is set back to Point, while MyDragBegin looks for
                        // the DragingPoint tag on the hit collider.
                        pointGobj.tag = "Point";
                    }
                }
                // The point is committed at followMouseGObj's local position, which is read here
                // before RemoveFollowMouseGObjAndLine is called at the end.
                WallCenterLineDrawScript.current.OnTapDrawRoomPoint(followMouseGObj.transform.localPosition, true, true, true);
                IsDragDot = false;
                // The remaining steps reverse what MyDragBegin changed: the top buttons are
                // enabled, tips and magnifier are hidden, the alert line is destroyed, the alert
                // point and SimAnc are hidden, and the custom drawing object is shown again.
                MobileUIManager.GetWindow<MobileTopBtnPanel>().SetUIenable(true);
                DrawHouseImage.current.showDrawTip = false;
                DrawHouseImage.current.ShowDrawTipByPoint(false, Vector2.zero);
                drawRoomScript.magnifierObj.SetActive(false);
                MobileUIManager.GetWindow<MobileTopBtnPanel>().BigShowCtl(false);
                if (DrawHouseImage.current.DrawRoomAlertLine != null)
                {
                    GameObject.Destroy(DrawHouseImage.current.DrawRoomAlertLine);
                }
                DrawHouseImage.current.DrawRoomAlertPointMouse.SetActive(false);
                MobileUIManager.GetWindow<MobileTopBtnPanel>().SimAnc.SetActive(false);
               
                CustomDrawCreateObj.instance.gameObject.SetActive(true);
             
                RemoveFollowMouseGObjAndLine();
                
            }
        }
    }

    /// <summary>
    /// Deletes the last wall in WallList through DeleteWall with the flags false and true, then
    /// clears both _lastPoint and DrawRoom's last point. WallList must hold at least one wall,
    /// since an empty list gives index -1 and the List indexer throws.
    /// </summary>
    public void DeleteQuaviRioWall()
    {
        ShareMethods.shareMethods.AddLogStrMessage("DeleteQuaviRioWall  start", false);
        GameObject cFinge = ShareMethods.GetWallGObj(ShareMethods.currentProgramData.WallList[ShareMethods.currentProgramData.WallList.Count - 1]);
        DeleteWall(cFinge, false, true);
        _lastPoint = null;
        ShareMethods.shareMethods.AddLogStrMessage("DeleteQuaviRioWall  end", false);
        DrawRoom.ClearLastPoint();
    }

    /// <summary>
    /// A non-null point becomes _lastPoint and DrawRoom's last point is left as it is; null clears
    /// both. Suggested closing points are then cleared whenever DrawHouseImage has ClosePaths.
    /// </summary>
    public void undoDrawPoint(RoomPointDto cPoint)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("undoDrawPoint start", false);
        if (cPoint != null)
		{
            _lastPoint = cPoint;
		}
        else
		{
            _lastPoint = null;
            DrawRoom.ClearLastPoint();
		}
        if (DrawHouseImage.current.ClosePaths != null)
        {
            CustomDrawCreateObj.instance.clearSuggestionClosingPoints(DrawHouseImage.current.ClosePaths);
        }             
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("undoDrawPoint end", false);
    }
}
