/*
 * Routes pointer gestures over the 3D house view (drag, tap, long press, double tap) to the helper
 * that fits the current app mode, program type and the cloud-light or panorama-camera flags. A
 * single drag has no separate begin phase here: the first Updated frame sees isBeginOndrag true,
 * clears it and calls a Begin method, later Updated frames call Update methods, and the Ended
 * phase calls End methods and sets isBeginOndrag back to true. A two-finger drag is tracked by
 * isDoubleDrag in the same way. Tap handling filters out quick repeat taps with t1, t2 and
 * LastTapgesture, and it consumes curIsLongPress once after a long press. Phone taps, long presses
 * and double taps all end in onDoubleTapAndLongPressActive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;
using GaiaDrawingEnginee;


using UnityEngine.EventSystems;
using System;


public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// Handles every phase of a drag; Begin, Update and End calls to one target are chosen by flags
    /// that are checked again in each phase.
    /// </summary>
    private void OnDrag(DragGesture gesture)
    {
        // Every phase returns here while the pointer is over a UI element, the Ended phase
        // included, so no drag state changes on such a call.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  start ");
        // In home mode the walls are refreshed on every call, and only Windows with cloud-light
        // editing moves a light; the method returns so none of the edit-mode handling below runs.
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            
            RefulshWall(true);
            if (isSetCloudLight && ShareMethods.curDeviceType == MyDeviceType.Windows)
            {
                homeModelDragLight(gesture);
            }
            return;
        }
        // While wall marks are edited in 3D, drags are ignored entirely.
        if (AccurateDrawShareMathods.current.showEditWallMark3D)
        {
            
            return;
        }
        if (AccurateDrawShareMathods.current.showEditDoorWinHole3D)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  1 ");
            return;
        }
        // A paused scene or an active pinch ignores the drag after a wall refresh; isBeginOndrag
        // and isDoubleDrag are left as they are.
        if (ShareMethods.shareMethods.isPauseUnity || isPinch)
        {
            RefulshWall(true);
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  2 ");
        // Updated covers both the start and the movement of a drag, because the first Updated
        // frame is detected through isBeginOndrag.
        if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            // A two-finger drag is recognised when one is already running, when both mouse buttons
            // are held, or when exactly two touches are down, but never while a ceiling is being
            // drawn; its first frame calls MyDragBegin and later frames call MyDragMove with the
            // delta.
            if (!DrawCeilingPartition.current.isBeginDrawCeiling && (isDoubleDrag || (Input.GetMouseButton(0) && Input.GetMouseButton(1)) || Input.touches.Length == 2))
            {
                if(isDoubleDrag)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag  2 ");
                    MyDragMove((int)TouchType.Double, gesture.Position, gesture.DeltaMove);
                }
                else
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleDrag  3 ");
                    isDoubleDrag = true;
                    MyDragBegin((int)TouchType.Double, gesture.Position);
                }
            }
            else
            {
                // True only on the first Updated frame of a single drag; clearing it here sends
                // every later frame to the update branch.
                if (isBeginOndrag)
                {
                    isBeginOndrag = false;
                    
                    RefulshWallDragStart();
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  3 ");
                    // Target order is cloud light, then panorama camera, then accurate-drawing
                    // marks, then the object under the pointer; the update and end branches test
                    // in the same order, so a drag keeps one target while these flags stay
                    // unchanged.
                    if (isSetCloudLight)
                    {
                        CHouse3D_Drag.current.OnDragMyLightBegin((int)TouchType.Single, gesture.Position);                       
                    }
                    else if (isSetQuanJingCamera)
                    {
                        CHouse3D_Drag.current.OnDragQuanJingCameraBegin((int)TouchType.Single, gesture.Position);
                    }
                    else if (ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.AccurateDrawing)
                    {
                        AccurateDrawShareMathods.current.OnDrag3DMarkBegin(gesture.Position);
                    }
                    else
                    {
                        GameObject hitGObject = null;
                        Vector3 hitPoint = Vector3.zero;
                        // The object under the drag start point is found once and given to both
                        // the drag mover and the size panel, so both act on the same object.
                        OnTap3DSelectGameObject.Get3DHitGameObject(gesture.Position, out hitGObject, out hitPoint);
                        CHouse3D_Drag.current.OnDragMoveBegin((int)TouchType.Single, gesture.Position, hitGObject);
                        //自由绘图模式3d右侧的长宽高
                        DrawWallSizeInfo.current.OnDragMoveBegin((int)TouchType.Single, gesture.Position, hitGObject);
                        // Ceiling creation starts together with the drag when a ceiling draw has
                        // begun.
                        if (DrawCeilingPartition.current.isBeginDrawCeiling)
                        {
                            DrawCeilingPartition.current.CreateCeilingBegin();
                        }
                    }
                }
                else
                {
                    // Later frames of a single drag pass the current position and the frame delta
                    // to the target chosen at the start.
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  4 ");
                    if (isSetCloudLight)
                    {
                        RefulshWall(true);
                        CHouse3D_Drag.current.onDragMyLightUpdate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);
                    }
                    else if (isSetQuanJingCamera)
                    {
                        RefulshWall(true);
                        CHouse3D_Drag.current.onDragQuanJingCameraUpdate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);
                    }
                    else if (ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.AccurateDrawing)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  5 ");
                        AccurateDrawShareMathods.current.My3DDragSetDoorWinDisplayStatus();
                        AccurateDrawShareMathods.current.onDrag3DMarkUpadte(gesture.Position);
                    }
                    else if (DrawCeilingPartition.current.isDrawCeilingState)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  6 ");
                        CHouse3D_Drag.current.OnDragMoveUpDate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);
                        //自由绘图模式右侧显示长宽高
                        DrawWallSizeInfo.current.OnDragMoveUpDate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);
                        if (DrawCeilingPartition.current.isBeginDrawCeiling)
                        {
                            DrawCeilingPartition.current.CreateCeilingUpDate();
                        }
                    }
                    else
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  7 ");
                        // The walls are refreshed during the move unless wall size and object
                        // bounds are both shown.
                        if (!DrawWallSizeInfo.showWallSize || !DrawWallSizeInfo.showObjectBounds)
                        {
                            RefulshWall(true);
                        }
                        CHouse3D_Drag.current.OnDragMoveUpDate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);                         
                        
                        //自由绘图模式右侧显示长宽高
                        DrawWallSizeInfo.current.OnDragMoveUpDate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);                         

                    }
                }
            }
            
        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            // Ending a double drag clears its flag. If a single drag had begun first, the single
            // end path below also runs so that target is ended and isBeginOndrag is reset.
            if (isDoubleDrag && isBeginOndrag)
            {
                // Reached only when a two-finger drag ends and no single-drag Begin ran
                // (isBeginOndrag is still true); the single-drag end handlers are skipped.
                isDoubleDrag = false;



                //移动完成了，显示菜单
                if (EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
                {
                    // After a move in mini-model material editing, only Android and iOS bring the
                    // mobile mini menu back.
                    if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
                    {
                        MobileMiniPanel.Instance.ShowMenu();
                    }
                }

            }
            else
            {
                // Runs for a single drag, and also for a two-finger drag that began after a
                // single-drag Begin: e.g. one finger moves first (Begin single, isBeginOndrag
                // false), a second finger lands (isDoubleDrag true), and on release this branch
                // ends the single target and resets both flags.
                isBeginOndrag = true;
                isDoubleDrag = false;

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  8 ");
                if (isSetCloudLight)
                {
                    CHouse3D_Drag.current.onDragMyLightEnd((int)TouchType.Single, gesture.Position);
                }
                else if (isSetQuanJingCamera)
                {
                    CHouse3D_Drag.current.onDragQuanJingCameraEnd((int)TouchType.Single, gesture.Position);
                }
                else if (ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.AccurateDrawing)
                {

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  9 ");
                    AccurateDrawShareMathods.current.onDrag3DMarkEnd(gesture.Position);
                }
                else
                {
                    // The default target end also tells the size panel the move is over, and it
                    // closes an open ceiling creation.
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  10 ");
                    CHouse3D_Drag.current.OnDragMoveEnd((int)TouchType.Single, gesture.Position);
                    DrawWallSizeInfo.current.OnDragMoveEnd();
                    if (DrawCeilingPartition.current.isBeginDrawCeiling)
                    {
                        DrawCeilingPartition.current.CreateCeilingEnd();
                    }
                    // The walls are refreshed at once and again 0.2 s later through the coroutine,
                    // under the same condition as the refresh during the move.
                    if (!DrawWallSizeInfo.showWallSize || !DrawWallSizeInfo.showObjectBounds)
                    {
                        RefulshWall(false);

                        StartCoroutine(dragEndRefulshWall());
                    }
                }
                // Same mobile-menu rule as at the end of a two-finger drag.
                if (EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
                {
                    if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
                    {
                        MobileMiniPanel.Instance.ShowMenu();
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  end ");

    }

    /// <summary>
    /// Light drag for home mode, using the same begin, update and end pattern as the single-drag
    /// light path; it shares isBeginOndrag, so the flag is reset on Ended here too.
    /// </summary>
    private void homeModelDragLight(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (isBeginOndrag)
            {
                // First Updated frame starts the light drag and clears the flag so later frames
                // only update it.
                isBeginOndrag = false;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDrag  3 ");
                CHouse3D_Drag.current.OnDragMyLightBegin((int)TouchType.Single, gesture.Position);
            }
            else
            {
                CHouse3D_Drag.current.onDragMyLightUpdate((int)TouchType.Single, gesture.Position, gesture.DeltaMove);
            }
        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            // Re-arms the flag so the next home-mode drag starts with a Begin call.
            isBeginOndrag = true;
            CHouse3D_Drag.current.onDragMyLightEnd((int)TouchType.Single, gesture.Position);
        }
    }

    /// <summary>
    /// Coroutine that repeats the wall refresh after a short wait once a drag has ended.
    /// </summary>
    IEnumerator dragEndRefulshWall()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("dragEndRefulshWall ");
        // WaitForSeconds counts scaled game time, so a changed Time.timeScale changes this delay.
        yield return new WaitForSeconds(0.2f);
        RefulshWall(false);
    }
    //取消选中一盏灯
    public void clearTapOneSelectLight()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("clearTapOneSelectLight ");

        // Hides the 3D arrow, drops the selected light and lets the size panel leave its light
        // display.
        GlobalObject.threeDJianTou.SetActive(false);
        curTapOneSelectLight = null;
        DrawWallSizeInfo.current.OnTapChooseLightEnd();
    }

    // 单击选中一盏灯
    private void onTapLight()
    {
        // Taps on UI elements never select or clear a light.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        bool isClear = true;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onTapLight start ");
        // The ray uses Input.mousePosition, not a gesture position, and reaches up to 10000 units
        // into the scene.
        Ray ray = GlobalObject.camera3D.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] raycastHits = Physics.RaycastAll(ray, 10000);
        // RaycastAll returns hits in no set order; the first hit in the array that is tagged
        // MyLightTag and whose collider is not named "taiyang" wins, and the light is the parent
        // of the hit transform.
        foreach (RaycastHit hit in raycastHits)
        {
            if (hit.transform.CompareTag("MyLightTag"))
            {
                if (hit.collider.name != "taiyang")
                {
                    curTapOneSelectLight = hit.transform.parent.gameObject;
                    // The arrow is moved to the light only when it is already visible; the local
                    // position is copied, which assumes both share the same parent space.
                    if (GlobalObject.threeDJianTou.activeSelf)
                    {
                        GlobalObject.threeDJianTou.transform.localPosition = curTapOneSelectLight.transform.localPosition;
                    }
                    DrawWallSizeInfo.current.OnTapChooseLight();
                    // 3d拖动
                    if (ShareMethods.shareMethods.my3DDragArrow != null)
                    {
                        // Light data is looked up by the current click room GUID and the light
                        // object's name, then given to the drag arrow together with the light
                        // object.
                        RoomDto curRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                        LightDto curLightDto = ShareMethods.getLightByName(curRoomDto, hit.transform.parent.gameObject.name);
                        ShareMethods.shareMethods.my3DDragArrow.openOrCloseDragArrow(true, curTapOneSelectLight, null, curLightDto);
                    }
                    isClear = false;
                    break;
                }
                    
            }
        }
        // A tap that hit no selectable light clears any earlier light selection.
        if (isClear)
        {
            clearTapOneSelectLight();
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onTapLight end ");
    }
    /// <summary>
    /// Handles a single tap in the 3D view; several guards may return early, and after them the tap
    /// is routed to light selection, the edit view, accurate drawing or the object under the
    /// pointer.
    /// </summary>
    private void OnTap(TapGesture gesture)
    {

        // realtimeSinceStartup is not affected by timeScale, so the repeat-tap window stays 0.25 s
        // of real time.
        t2 = Time.realtimeSinceStartup;
        if (t2 - t1 < 0.25)
        {
            // A tap less than 0.25 s after the last one and nearer than tapPointDistanceNum is
            // dropped; e.g. with a distance of 10 px, taps at 10.00 s and 10.20 s that are 4 px
            // apart drop the second, and since t1 and the position still update, a third tap at
            // 10.40 s is dropped too.
            if ((Vector2.Distance(LastTapgesture, gesture.Position) < ShareMethods.tapPointDistanceNum))
            {
                LastTapgesture = gesture.Position;
                t1 = t2;
                return;//执行双击 
            }

        }
        LastTapgesture = gesture.Position;
        t1 = t2;
        //保存家模式
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode || quanJingObj.activeSelf)
        {
            if (ShareMethods.curDeviceType == MyDeviceType.Windows && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && isSetCloudLight)
            {
                onTapLight();
            }
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }


        // A stored loading box that still has a BoxCollider and a first child named "Cube" is
        // forgotten before the new tap is handled.
        if (DrawWallSizeInfo.current.LoadingBOX != null && DrawWallSizeInfo.current.LoadingBOX.GetComponent<BoxCollider>() != null && DrawWallSizeInfo.current.LoadingBOX.transform.GetChild(0).name == "Cube")
        {
            DrawWallSizeInfo.current.LoadingBOX = null;
        }
        //当有家具保存菜单时，再点击一下3d界面时，先取消家具材质显示材质列表选着框
        if (EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
        {
            if (PanelManger.IsClickOnUGUI)
            {
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
                {
                    MobileMiniPanel.Instance.ShowMenu();
                }
                return;
            }
            else
            {
                if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                {
                    if (HouseUIManger.Instance != null)
                    {
                        if (HouseUIManger.Instance.MiniMatNodePanel != null)
                        {
                            if (HouseUIManger.Instance.MiniMatNodePanel.gameObject.activeSelf)
                            {
                                HouseUIManger.Instance.MiniMatNodePanel.Close();
                            }
                        }
                    }
                }
                else if (ShareMethods.curDeviceType == MyDeviceType.Windows)
                {
                    UIBaseManger.GetWindow<ChangeMatNodePanel>().Close();
                }
                else
                {
                    if (MobileMiniPanel.Instance != null)
                    {
                        if (MobileMiniPanel.Instance.gameObject.activeSelf)
                        {
                            MobileMiniPanel.Instance.unSelect();
                        }
                    }
                }
            }
        }

        // The 3D margin lines are closed on every tap that gets past the guards above.
        ChangeProduct.Instance.Close3DMarginLine();

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap start ");

        // Taps are ignored while the wall centre line drawing forbids gestures.
        if (WallCenterLineDrawScript.current.isProhibitGesture())
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 2 ");
        if (ShareMethods.shareMethods.isPauseUnity)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 3 ");
        // A tap that follows a long press is consumed once: the flag set by OnLongPress is cleared
        // and the tap does nothing else.
        if (curIsLongPress)
        {
            curIsLongPress = false;
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 4 ");
            return;
        }
        //答应灯
        if (isSetCloudLight)
        {
            // On devices other than iPad, macOS and Windows the single tap also runs the two-tap
            // light action, because OnDoubleTap returns early on those devices.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 5 ");
            onTapLight();
            if(ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.MacOS && ShareMethods.curDeviceType != MyDeviceType.Windows)
            {                
                myTapTwoLightAction();
            }
        }
        else if (cloudRenderStatus)
        {
            // With cloud rendering on phone-type devices, the tap only passes "3" to the UI close
            // call and continues.
            if (ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.MacOS && ShareMethods.curDeviceType != MyDeviceType.Windows)
            {
                CSencesController.Instance.fnTwoClickCloseIOSUI("3");
            }
        }

        //Chouse 3日志
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin");

        // A locked 3D view closes the UI (unless cloud rendering or panorama-camera mode is on)
        // and stops before any selection.
        if (CSencesController.Instance.IsLock3D)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 6 ");
            if (!cloudRenderStatus && !isSetQuanJingCamera)
            {
                CSencesController.Instance.fnTwoClickCloseIOSUI("3");
            }
            return;
        }
        if (!cloudRenderStatus || !curIsLongPress)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 7 ");            
            // The UI close call gets "2" while accurate-drawing holes or wall marks are edited and
            // "3" otherwise; it is skipped while drawing skirting, a ceiling, fast loading or
            // mini-model material editing.
            if (!isBeginDrawBoDaXian && !DrawCeilingPartition.current.isDrawCeilingState && !FastLoadShowRoom.current.isFastLoad && !EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
            {
                if (AccurateDrawShareMathods.current.showEditDoorWinHole3D || AccurateDrawShareMathods.current.showEditWallMark3D)
                {
                    CSencesController.Instance.fnTwoClickCloseIOSUI("2");
                }
                else
                {
                    CSencesController.Instance.fnTwoClickCloseIOSUI("3");
                }
            }
        }
        // A tap ends the ceiling drawing view.
        if (DrawCeilingPartition.current.isDrawCeilingState)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 8 ");
            CSencesController.Instance.fnCloseCeilingDrawView();
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 9 ");
        // The collider of the current furniture object is disabled before the hit test below runs.
        if (DrawWallSizeInfo.current.currentXNT != null && DrawWallSizeInfo.current.currentXNT.GetComponent<BoxCollider>() != null)
        {
            if (DrawWallSizeInfo.current.currentXNT.transform.CompareTag("Furniture"))
            {
                DrawWallSizeInfo.current.currentXNT.GetComponent<BoxCollider>().enabled = false;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 10 ");
        // In the sculpture and furred-ceiling edit view the tap goes only to that editor.
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            EditSculptureFurredCeiling.Instance.onTapFurniture();
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 11 ");
        // Accurate-drawing programs handle the tap with their own 3D tap logic.
        if (ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.AccurateDrawing)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 12 ");
            AccurateDrawShareMathods.current.OnTap3D(gesture.Position);

        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 13 ");
            GameObject hitGObj = null;
            Vector3 hitPoint = Vector3.zero;
            // The hit test uses Input.mousePosition, while the selection calls below get
            // gesture.Position.
            OnTap3DSelectGameObject.Get3DHitGameObject(Input.mousePosition, out hitGObj, out hitPoint);
            if (hitGObj != null)
            {
                // Objects on the EScreen layer are neither selected nor used for skirting, but
                // they still reach the phone deselect logic below.
                if (hitGObj.layer != (int)MyEnumLayer.EScreen)
                {
                    if (hitGObj.CompareTag("Furniture"))
                    {
                        // Furniture whose GUID belongs to a floor mark or a beam is not selected
                        // as furniture; without a FurnitureInfo3D it is selected.
                        bool isDR = true;
                        FurnitureInfo3D furnitureInfo3D = hitGObj.GetComponent<FurnitureInfo3D>();
                        if (furnitureInfo3D != null)
                        {
                            RoomFloorMark floorNode = AccurateDrawShareMathods.current.GetRoomFloorMarkByGUID(furnitureInfo3D.myProGUID);
                            if (floorNode != null)
                            {
                                isDR = false;
                            }
                            else
                            {
                                Beam beam = AccurateDrawShareMathods.current.GetBeamDataByGUID(furnitureInfo3D.myProGUID);
                                if (beam != null)
                                {
                                    isDR = false;
                                }
                            }
                        }
                        if (isDR)
                        {
                            //Chouse 3日志
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin Furniture");
                            DrawWallSizeInfo.current.onTapChooseBegin((int)TouchType.Single, gesture.Position, hitGObj);
                        }

                    }
                    else if (hitGObj.CompareTag("CeilingPartition") || hitGObj.CompareTag("CeilingPartitionFloor"))
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnTap 14 ");
                        DrawWallSizeInfo.current.OnTapChooseCeilingPartition((int)TouchType.Single, hitGObj);
                    }
                    else if (hitGObj.CompareTag("boDaXian"))
                    {
                        //Chouse 3日志
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin bodaxian");
                        DrawWallSizeInfo.current.OnTapChooseBoDaXian((int)TouchType.Single, hitGObj);

                    }
                    else
                    {
                        bool isDefaultHole = false;
                        // Default door, window and pass-through holes count as selectable only
                        // when both the basic and the current provider type are IndependentDraw.
                        if (ShareMethods.currentProgramData.basicsProviderType == (int)MyProgramTypes.IndependentDraw && ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.IndependentDraw)
                        {
                            if (hitGObj.CompareTag("3DDefaultYaKouTag") || hitGObj.CompareTag("3DDefaultWinTag") || hitGObj.CompareTag("3DDefaultDoorTag"))
                            {
                                isDefaultHole = true;

                                //Chouse 3日志
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin Furniture");
                                DrawWallSizeInfo.current.onTapChooseBegin((int)TouchType.Single, gesture.Position, hitGObj);
                            }
                        }

                        if (!isDefaultHole)
                        {
                            // An object whose first child is named "Cube" counts as a loading
                            // placeholder: its name is stored, the loading box message is removed
                            // and it becomes LoadingBOX, which the check near the start of OnTap
                            // clears on the next tap.
                            if (hitGObj.transform.childCount >= 1 && hitGObj.transform.GetChild(0).name == "Cube")
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.currentChooseBox = hitGObj.name;
                                CSencesController.Instance.fnDeleteLoadingBoxMessage();
                                DrawWallSizeInfo.current.LoadingBOX = hitGObj;
                            }
                            else if (!hitGObj.transform.CompareTag("3DDragArrow"))
                            {
                                //Chouse 3日志
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin other");
                                DrawWallSizeInfo.current.OnTapChooseEnd();
                            }
                        }
                    }

                    // While skirting is being drawn, a hit on a floor or on existing skirting
                    // starts a skirting line at the hit point scaled by 100.
                    if (isBeginDrawBoDaXian)
                    {
                        if (hitGObj.CompareTag("Floor"))
                        {
                            //Chouse 3日志
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin isBeginDrawBoDaXian Floor");
                            CSencesController.Instance.fnHandBoDaXianComplete("0");
                            // The floor object's name is used as the room GUID; for a skirting hit
                            // the room is looked up from the skirting GUID.
                            ShareMethods.currentClickRoomGUID = hitGObj.name;
                            CreateBoDaXianDto(hitPoint * 100, true);

                        }
                        else if (hitGObj.CompareTag("boDaXian") || hitGObj.CompareTag("boDaXianFenQu"))
                        {
                            //Chouse 3日志
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin isBeginDrawBoDaXian bodaxian");
                            CSencesController.Instance.fnHandBoDaXianComplete("0");
                            ShareMethods.currentClickRoomGUID = ShareMethods.shareMethods.getBoDaXianInRoomByBoDaXianGUID(hitGObj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
                            CreateBoDaXianDto(hitPoint * 100, true);
                        }
                    }
                }


                // On phone-type devices a second tap on the chosen product, or on its child or
                // grandchild, deselects it; e.g. with product P, child C and grandchild G, tapping
                // G matches parent.parent and clears the selection.
                if (ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.MacOS && ShareMethods.curDeviceType != MyDeviceType.Windows)
                {
                    if (currentChooseProduct != null && currentChooseProduct == hitGObj)
                    {
                        //取消之前的选择项
                        DrawWallSizeInfo.current.OnTapChooseEnd();
                        currentChooseProduct = null;
                    }
                    else if (currentChooseProduct != null && hitGObj.transform.parent != null && currentChooseProduct == hitGObj.transform.parent.gameObject)
                    {
                        //取消之前的选择项
                        DrawWallSizeInfo.current.OnTapChooseEnd();
                        currentChooseProduct = null;

                    }
                    else if (currentChooseProduct != null && hitGObj.transform.parent != null && hitGObj.transform.parent.parent != null && currentChooseProduct == hitGObj.transform.parent.parent.gameObject)
                    {
                        //取消之前的选择项
                        DrawWallSizeInfo.current.OnTapChooseEnd();
                        currentChooseProduct = null;

                    }
                    else
                    {
                        // Any other tapped object on phones goes through the double-tap handler,
                        // since phones get no double-tap event here.
                        mobilePhoneTapAction(gesture, hitGObj);
                    }
                }
            }
            else
            {
                //Chouse 3日志
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap begin OnTapChooseEnd");
                // A tap on empty space ends the selection and forgets the chosen product.
                DrawWallSizeInfo.current.OnTapChooseEnd();
                currentChooseProduct = null;
            }
        }

        //Chouse 3日志
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnTap end");
    }

    /// <summary>
    /// Phone tap path: runs the shared double-tap logic as a non-long press and hands over the
    /// object already hit by the tap.
    /// </summary>
    private void mobilePhoneTapAction(TapGesture gesture, GameObject hitGObj)
    {
        onDoubleTapAndLongPressActive(gesture.Position, false, hitGObj);
    }

    private void OnLongPress(LongPressGesture gesture)
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        // Set before handling so the tap event that follows this long press is consumed by OnTap.
        curIsLongPress = true;
        onDoubleTapAndLongPressActive(gesture.Position, true);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnLongPress end ");
    }

    /// <summary>
    /// Double tap counts only on iPad, macOS and Windows; phones reach the same logic through
    /// single taps.
    /// </summary>
    private void OnDoubleTap(TapGesture gesture)
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.MacOS && ShareMethods.curDeviceType != MyDeviceType.Windows)
        {
            return;
        }
        onDoubleTapAndLongPressActive(gesture.Position, false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap end ");
    }

    /// <summary>
    /// Shared action for double tap, long press and phone taps; mobileOnTapGObj is non-null only on
    /// the phone tap path.
    /// </summary>
    private void onDoubleTapAndLongPressActive(Vector2 gesturePosition, bool isLongPress, GameObject mobileOnTapGObj = null)
    {
        // Home mode and panorama view only allow the two-tap light action on Windows in home mode
        // with cloud-light editing.
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode || quanJingObj.activeSelf)
        {
            if(ShareMethods.curDeviceType == MyDeviceType.Windows && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && isSetCloudLight)
            {
                myTapTwoLightAction();
            }
            return;
        }
        // A long press on an open 3D drag arrow is left to the arrow and does nothing here.
        if (ShareMethods.shareMethods.my3DDragArrow != null && ShareMethods.shareMethods.my3DDragArrow.isOpen && ShareMethods.shareMethods.my3DDragArrow.isOverArrow && isLongPress)
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }


        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 1 ");
        // Guards stop the action while wall marks are edited, gestures are forbidden, a room is
        // fast loading or the scene is paused.
        if (AccurateDrawShareMathods.current.showEditWallMark3D)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 2 ");
        if (WallCenterLineDrawScript.current.isProhibitGesture())
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 4 ");
        if (FastLoadShowRoom.current.isFastLoad)
        {
            return;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 5 ");
        if (ShareMethods.shareMethods.isPauseUnity)
        {
            return;
        }

        //答应灯
        if (isSetCloudLight)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 6 ");
            // The two-tap light action runs before the lock check, so it still happens when 3D or
            // 2D and 3D are locked.
            myTapTwoLightAction();          
        }

        if (CSencesController.Instance.IsLock3D || CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse 3d OnDoubleTap");
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 7 ");
            EditSculptureFurredCeiling.Instance.onDoubleTapAndLongpressFurniture();
        }
        else
        {
            // Selection starts as a double-touch choice at the gesture position, with no object
            // passed.
            DrawWallSizeInfo.current.onTapChooseBegin((int)TouchType.Double, gesturePosition);
            // Cloud-light and panorama-camera modes stop after the selection start; otherwise
            // accurate drawing uses its own double-tap logic and other programs get the tapped
            // object, which is null except for phone taps.
            if (!isSetCloudLight && !isSetQuanJingCamera)
            {
                if (ShareMethods.currentProgramData.ProviderType == (int)MyProgramTypes.AccurateDrawing)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 8 ");
                    AccurateDrawShareMathods.current.OnDoubleTap3D(gesturePosition);
                }
                else
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 9 ");
                    myTapTwoAction(mobileOnTapGObj);
                }
            }
        }
    }
}
