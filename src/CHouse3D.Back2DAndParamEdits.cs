/*
 * Handles the switch from the 3D view back to the 2D editor, and applies JSON edit commands from
 * the host UI to doors, windows, holes and selected products in 3D. Back2D resets shared state in
 * ShareMethods, the cameras, the gesture recognizers and both undo histories so that the 2D
 * scripts take over input. The two Modification methods parse a ChangeType whose methodType picks
 * a handler. That handler acts either on a given name or on the currentChooseProduct field shared
 * with the rest of the class. Update re-checks the cloud-render button each frame while
 * cloudRenderStatus is set. The drag and pinch handlers move and zoom the 3D camera, keeping
 * mouseLastPoint and curScaleSize as state between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using UnityEngine.EventSystems;

public partial class CHouse3D : MonoBehaviour {

    /// <summary>
    /// Leaves 3D mode in a fixed order: it closes 3D tools and selection state, swaps the 3D
    /// scripts for the 2D ones, turns the 2D camera and panel back on, clears undo history, hands
    /// gestures from the 3D object back to the house anchor, and hides the 3D camera last.
    /// isClearCurClickRoom decides whether the clicked room is deselected or redrawn in 2D.
    /// </summary>
    public void Back2D(bool isClearCurClickRoom, bool clear3DUndoRedo = true) {
        //3D to 2D update display capabilities
        if (DrawWallSizeInfo.current != null) {
            DrawWallSizeInfo.current.OnTapChooseEnd();
        }
        //设置3D里的拖拽工具为关闭
        if (ShareMethods.shareMethods != null && ShareMethods.shareMethods.my3DDragArrow != null) {
            ShareMethods.shareMethods.my3DDragArrow.openOrCloseDragArrow(false, null, null, null, null);
        }

        ShareMethods.my3DProductAmount = 0;
        ShareMethods.my3DProductTheCurrentLoad = 0;
        // Sends canUndo and canRedo as false, as JSON, to the scene controller, so the undo/redo
        // buttons show as unavailable right after leaving 3D.
        UndoRedoDisplayStatusData undoRedoDisplayStatusData = new UndoRedoDisplayStatusData();
        undoRedoDisplayStatusData.canUndo = false;
        undoRedoDisplayStatusData.canRedo = false;
        string jsonData = JsonMapper.ToJson(undoRedoDisplayStatusData);
        CSencesController.Instance.fnUndoOrRedoDisplayStatus(jsonData);

        if (DrawWallSizeInfo.current!=null&& DrawWallSizeInfo.current.currentXNT!=null) {
            DrawWallSizeInfo.current.setCurrentXNTNull();
        }

        if (AccurateDrawCreateGObj.current != null) {
            AccurateDrawCreateGObj.current.clearCurMarkData();
            AccurateDrawCreateGObj.current.my3DfloorMarkWallDisplay();
        }
        if (isClearCurClickRoom) {
            //开启2D的绘制部分
            if (DrawRoomScript.drawRoomScript != null) {
                // Deselects the room in the 2D drawer and drops its chosen floor, then empties
                // currentClickRoomGUID so no room stays selected.
                DrawRoomScript.drawRoomScript.UnselectedRoom();
                DrawRoomScript.drawRoomScript.currentChooseFloor = null;
            }
            ShareMethods.currentClickRoomGUID = string.Empty;

        }
        else {
            // Keeps the current room: looks its RoomDto up by currentClickRoomGUID and asks
            // ShareMethods to render it in 2D.
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (ShareMethods.shareMethods != null) {
                ShareMethods.shareMethods.setRender2DRoom(roomDto);
            }
        }

        if (DrawLineTo2D.current!=null) {
            DrawLineTo2D.current.isGroupAndShowDeleteBtn = true;
        }
        //关掉3D脚本 
        ShareMethods.close3DScript();
        //打开2D脚本
        CHouse2D_API.open2DScript();
        if (GlobalObject.camera2D != null) {
            // A null targetTexture makes the 2D camera render to the screen again instead of to a
            // texture.
            GlobalObject.camera2D.targetTexture = null;
            if (GlobalObject.camera2D.GetComponent<Camera>() != null) {
                GlobalObject.camera2D.GetComponent<Camera>().enabled = true;
            }
        }
        if (GlobalObject.cameraRoam != null) {
            GlobalObject.cameraRoam.SetActive(false);
        }

        ShareMethods.is3D = false;
        if (GlobalObject.mapPanelObj2D != null) {
            GlobalObject.mapPanelObj2D.SetActive(true);
        }
        if (DrawRoomScript.drawRoomScript!=null) {
            DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
            DrawRoomScript.drawRoomScript.beginLoad = false;
        }

        CancelDragEnabled_True();
        // The 3D undo/redo list is destroyed only when clear3DUndoRedo is true, which is its
        // default. The 2D undo history further down is cleared on every call.
        if (CHous3D_UndoAndRedo.Instance != null && clear3DUndoRedo) {
            CHous3D_UndoAndRedo.Instance.fnDestroyListAll();
        }
        if (ShareMethods.shareMethods!= null) {
            // Turns off orbit control and rotation on the 3D camera so it no longer responds to
            // input once the 2D view is active.
            ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
        }
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.gameObject != null) {
            if (GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>() != null) {
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
            }
        }

        if(CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo!=null){
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        }

        // Re-enables every drag, tap and long-press recognizer and the pinch recognizer on the
        // house anchor. The block below disables the same kinds on the object named CHouse3D, so
        // input moves from the 3D object to the anchor.
        if (GlobalObject.houseAnchor != null) {
            foreach (DragRecognizer recognizer in GlobalObject.houseAnchor.GetComponents<DragRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = true;
                }
            }

            foreach (TapRecognizer recognizer in GlobalObject.houseAnchor.GetComponents<TapRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = true;
                }
            }

            foreach (LongPressRecognizer recognizer in GlobalObject.houseAnchor.GetComponents<LongPressRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = true;
                }
            }

            if (GlobalObject.houseAnchor.GetComponent<PinchRecognizer>() != null) {
                GlobalObject.houseAnchor.GetComponent<PinchRecognizer>().enabled = true;
            }
        }

        // GameObject.Find searches by name and returns only an active object, so if CHouse3D is
        // inactive no recognizer is disabled here.
        GameObject _3DHouse = GameObject.Find("CHouse3D");
        if (_3DHouse != null) {
            foreach (TapRecognizer recognizer in _3DHouse.GetComponents<TapRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = false;
                }
            }

            foreach (DragRecognizer recognizer in _3DHouse.GetComponents<DragRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = false;
                }
            }

            foreach (LongPressRecognizer recognizer in _3DHouse.GetComponents<LongPressRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = false;
                }
            }

            foreach (PinchRecognizer recognizer in _3DHouse.GetComponents<PinchRecognizer>()) {
                if (recognizer != null) {
                    recognizer.enabled = false;
                }
            }
        }
        if(ShareMethods.shareMethods != null && ShareMethods.shareMethods._3DUsedPro != null) {
            // Zeroes usedNum on every entry of _3DUsedPro, skipping null values; the entries
            // themselves stay in the dictionary.
            foreach (var item in ShareMethods.shareMethods._3DUsedPro.Values) { 
                if(item!=null){
                    item.usedNum = 0;
                }
            }
           
        }
        //隐藏掉3D镜头
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.gameObject != null) {
            // The 3D camera is deactivated only after the steps above that read its TBOrbit
            // component.
            GlobalObject.camera3D.gameObject.SetActive(false);
        }

        ShareMethods.CheckZuHeBtnShowOrHidden();

        ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
    }

    /// <summary>
    /// 修改3D里的情况
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void Modification3DHouseWinDoor(string jsonvalue, string name, bool isUndoRedo = false) {
        // A null or empty name returns before any parsing, logging or undo entry.
        if (string.IsNullOrEmpty(name)) {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("Modification3DHouseWinDoor  start + json =" + jsonvalue);
        ChangeType changeType = JsonMapper.ToObject<ChangeType>(jsonvalue);

        // Looks the same name up as a door, a window and a hole. All three results go into the
        // undo entry as the state before the change.
        RoomWallDoorDto oldDoorDate = ShareMethods.searchDoorFromData(name);
        RoomWallWindowDto oldWindowDate = ShareMethods.searchWindowFromData(name);
        RoomWallHoleDto oldHoleData = ShareMethods.searchHoleFromData(name);
        // The undo entry is written before the switch, so it is recorded even for
        // copy_3DDoorAndWindow or an unlisted methodType. isUndoRedo skips it so that replaying an
        // undo or redo does not add a new entry.
        if (!isUndoRedo) {
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeDoorWinHole, null, oldDoorDate, oldWindowDate, oldHoleData, jsonvalue); //插入状态
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Modification3DHouseWinDoor json=" + jsonvalue);
        // Hole deletes and door/window deletes share one call, as do the two sure_ commands.
        // copy_3DDoorAndWindow matches but does nothing, and any other methodType falls through
        // with no action.
        switch (changeType.methodType) {
            case "delete_3DWallHole":
                {
                    cChangeDoorWin.delete_DoorAndWindow(name, true);
                    break;
                }
            case "copy_3DDoorAndWindow":
                break;
            case "mirror_3DDoorAndWindow":
                {
                    cChangeDoorWin.mirror_DoorAndWindow(changeType.paramsAry.MirrorValue, name);
                    break;
                }
            case "delete_3DDoorAndWindow":
                {
                    cChangeDoorWin.delete_DoorAndWindow(name, true);
                    break;
                }
            case "sure_3DWallHole":
            case "sure_3DDoorAndWindow":
                {
                    cChangeDoorWin.sure_doorAndWindow(changeType.paramsAry, name);
                    break;
                }
            case "ChangeLightValue":
                {
                    // LightValue is cast to float before ChangeNvironmentLight receives it.
                    ChangeNvironmentLight(((float)changeType.paramsAry.LightValue));
                    break;
                }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Modification3DHouseWinDoor  end ");
    }

    /// <summary>
    /// 修改模型信息
    /// </summary>
    public void Modification3DHouseParams(string jsonvalue) {
        // Maps the command's methodType to a handler through the methodTypeHandlers table. Most handlers act on
        // currentChooseProduct, and a null methodType or an unlisted name is ignored.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Modification3DHouseParams  start + json =" + jsonvalue);
        ChangeType changeType = new ChangeType();
        changeType = JsonMapper.ToObject<ChangeType>(jsonvalue);
        string currentDoType = changeType.methodType;
        if (currentDoType != null) {
            // The name-to-code table is built once, on the first call, and reused after that. Its
            // 40 entries match the initial capacity. Several names share a code and so reach the
            // same case; for example, delete_3DProduct and delete_3DWallShi both map to 2.
            if (methodTypeHandlers == null) {
                methodTypeHandlers
                   = new Dictionary<string, int>(40) {
                                {"rotation_3DProduct",0},
                                {"finetuning_3DProduct",1},
                                {"delete_3DWallShi",2},
				                {"delete_3DZaoxingding",2},
                                {"delete_3DProduct",2},
                                {"delete_3DZaoxingQiang",2},
                                {"delete_3DLight_DJ",2},
                                {"delete_3DLight_JY",2},
                                {"copy_3DProduct",3},
                                {"mirror_3DProduct",4},
                                {"sure_3DZaoxingding",5},
				                {"Full_3DZaoxingding",5},
				                {"Angle_3DZaoxingding",6},
                                {"finetuning_3DZaoXingDing",7},
                                {"mirror_3DWallShi",8},
                                {"mirror_3DZaoxingQiang",8},
                                {"mirror_3DZaoxingding",8},
                                {"finetuning_3DWallShi",9},
                                {"change_RangeLight_JY",10},
                                {"change_IintensityLight_JY",11},
                                {"change_RangeLight_DJ",12},
                                {"change_IintensityLight_DJ",13},
                                {"sure_ChangeLightScale",14},
                                {"finetuning_Light",15},
                                {"LengLight_DJ",16},
                                {"NuanLight_DJ",16},
                                {"ZiranLight_DJ",16},
                                {"LengLight_JY",17},
                                {"NuanLight_JY",17},
                                {"ZiranLight_JY",17},
                                {"sure_3DZaoxingqiang",18},
                                {"sure_3DProductSucai",19},
                                {"modifyYaoXian",20},
                                {"deleteBoDaXian",21},
                                {"deleteYaoXian",22},
                                {"sure_GuiZaoNi",23},
                                {"ChangeModel_3DProduct",24},
                                {"rotation_GuiZaoNi",25},
                                {"full_3DZaoXingQiang",26},
                                {"full_3DZaoxingQiang",26},

                            };
            }
            int typeNum;
            if (methodTypeHandlers.TryGetValue(currentDoType, out typeNum)) {
                switch (typeNum) {
                    case 0:
                        ChangeProduct.Instance.fnRotateProduct(currentChooseProduct, changeType.paramsAry.angle, true);
                        break;
                    case 1:
                        ChangeProduct.Instance.FurnitureFineTuning(changeType.paramsAry.changeType, currentChooseProduct, true);
                        break;
                    case 2:
                        // The delete code picks its handler by the product's tag. boDaXianFenQu,
                        // yaoxianfenqu, Wall, Floor and SGXFloor each have their own removal, and
                        // anything else, including a null product, goes to DeleteFurniture.
                        if (currentChooseProduct != null && currentChooseProduct.CompareTag("boDaXianFenQu")) {
                            ChangeProduct.Instance.modifyDeleteBoDaXian(changeType.paramsAry, currentChooseProduct);
                        }
                        else if (currentChooseProduct != null && currentChooseProduct.CompareTag("yaoxianfenqu")) {
                            ChangeProduct.Instance.ModifyDeleteYaoXian(changeType.paramsAry, currentChooseProduct, true);
                        }
                        else if (currentChooseProduct != null && currentChooseProduct.CompareTag("Wall")) {
                            ChangeProduct.Instance.DeleteWallPaperTexture(currentChooseProduct);
                        }
                        else if (currentChooseProduct != null && currentChooseProduct.CompareTag("Floor")) {
                            ChangeProduct.Instance.DeleteFloorTexture(currentChooseProduct);
                        }
                        else if (currentChooseProduct != null && currentChooseProduct.CompareTag("SGXFloor")) {
                            ChangeProduct.Instance.DeleteSGXFenQuTexture(currentChooseProduct);
                        }
                        else {
                            ChangeProduct.Instance.DeleteFurniture(currentChooseProduct, true, true);
                        }

                        break;
                    case 3:
                        // Copy runs as a coroutine started on this component, so it continues over
                        // later frames and stops if this GameObject is deactivated or destroyed.
                        StartCoroutine(ChangeProduct.Instance.FurnitureCopyTo(currentChooseProduct, true));
                        break;
                    case 4:
                        ChangeProduct.Instance.FurnitureMirrorImage(changeType.paramsAry.MirrorValue, currentChooseProduct, true);
                        break;
                    case 5:
                        ChangeProduct.Instance.ModificationFurredCeilingWidthAndLength(changeType.paramsAry, currentChooseProduct, true, false);
                        break;
                    case 6:
                        ChangeProduct.Instance.ModificationFurredCeilingAngle(changeType.paramsAry, currentChooseProduct);
                        break;
                    case 7:
                        ChangeProduct.Instance.ThreeDZaoXingDingFineTuning(changeType.paramsAry.changeType, currentChooseProduct);

                        break;
                    case 8:
                        ChangeProduct.Instance.FurnitureMirrorImage(changeType.paramsAry.MirrorValue, currentChooseProduct, true);
                        break;
                    case 9:
                        // When EditSculptureFurredCeiling is in its edit view, the fine-tune
                        // command goes to it with the whole ChangeType instead of moving the
                        // selected product. Cases 23 and 24 branch the same way.
                        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView()) {
                            EditSculptureFurredCeiling.Instance.moveGuiZaoNiSuCai(changeType);
                        }
                        else {
                            ChangeProduct.Instance.FurnitureFineTuning(changeType.paramsAry.changeType, currentChooseProduct, true);
                        }
                        break;
                    case 10:
                        ChangeProduct.Instance.ChangeShadowLightRange((float)changeType.paramsAry.rangeValue, currentChooseProduct);
                        break;
                    case 11:
                        ChangeProduct.Instance.ChangeShadowLightBright((float)changeType.paramsAry.intensityValue, currentChooseProduct);
                        break;
                    case 12:
                        ChangeProduct.Instance.ChangeCeilingLightRange((float)changeType.paramsAry.rangeValue, currentChooseProduct);
                        break;
                    case 13:
                        ChangeProduct.Instance.ChangeCeilingLightBright((float)changeType.paramsAry.intensityValue, currentChooseProduct);
                        break;
                    case 14:
                        ChangeProduct.Instance.ChangeCeilingLightScale(changeType.paramsAry, currentChooseProduct);
                        break;
                    case 15:
                        ChangeProduct.Instance.ChangCeilingLightFineTuning(changeType.paramsAry.changeType, currentChooseProduct);
                        break;
                    case 16:
                        // The methodType string itself is passed, so the handler receives which of
                        // the Leng, Nuan or Ziran variants was asked for, although all three share
                        // one code.
                        ChangeProduct.Instance.ChangeCeilingLightType(changeType.methodType, currentChooseProduct);
                        break;
                    case 17:
                        ChangeProduct.Instance.ChangeShadowLightType(changeType.methodType, currentChooseProduct);
                        break;
                    case 18:
                        ChangeProduct.Instance.ModificationSculptureWidthAndLength(changeType.paramsAry, currentChooseProduct);
                        break;
                    case 19:
                        ChangeProduct.Instance.ModificationSucaiScale(changeType.paramsAry, currentChooseProduct);
                        break;
                    case 20:
                        ChangeProduct.Instance.ModifyYaoXian(changeType.paramsAry, currentChooseProduct, true);
                        break;
                    case 21:
                        ChangeProduct.Instance.modifyDeleteBoDaXian(changeType.paramsAry, currentChooseProduct);
                        break;
                    case 22:
                        ChangeProduct.Instance.ModifyDeleteYaoXian(changeType.paramsAry, currentChooseProduct, true);
                        break;
                    case 23:
                        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView()) {
                            EditSculptureFurredCeiling.Instance.changeGuiZaoNiSuCaiSize(changeType);
                        }
                        else {
                            ChangeProduct.Instance.ModificationGuiZaoNiScale(changeType.paramsAry, currentChooseProduct, true);
                        }

                        break;
                    case 24:
                        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView()) {
                            EditSculptureFurredCeiling.Instance.changeGuiZaoNiPrice(changeType);
                        }
                        else {
                            // A positive ChildProductID means a product replacement. If a
                            // roomProductGUID is given, the currentChooseProduct field is first
                            // set to that product's object, and this change remains after the
                            // call. Otherwise the model and makeup IDs are converted to strings
                            // and the change runs as a coroutine.
                            if (changeType.paramsAry.ChildProductID > 0) {
                                if (!string.IsNullOrEmpty(changeType.paramsAry.roomProductGUID)) {
                                    currentChooseProduct = ShareMethods.GetProduct3DGObj(changeType.paramsAry.roomProductGUID);
                                }
                                ChangeProduct.Instance.replaceProduct(changeType.paramsAry.ChildProductID, currentChooseProduct);
                            }
                            else {
                                StartCoroutine(ChangeProduct.Instance.ChangeProductModelAndMakeUp(changeType.paramsAry.ModelID.ToString(), changeType.paramsAry.MakeupID.ToString(), changeType.paramsAry.PriceID, currentChooseProduct));
                            }

                        }
                        break;
                    case 25:
                        // This rotation takes only the angle and does not pass
                        // currentChooseProduct.
                        ChangeProduct.Instance.RotateGuiZaoNi(changeType.paramsAry.angle);
                        break;
                    case 26://结构面重铺
                        ChangeProduct.Instance.chongMan3DZaoXingQiang(currentChooseProduct);
                        break;
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Modification3DHouseParams  end ");
    }

    public void ModificationCustomImageTransitionData(string jsonvalue) {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageTransitionData  start ");
        ChangeType changeType = new ChangeType();
        changeType = JsonMapper.ToObject<ChangeType>(jsonvalue);
        // Passes the parsed paramsAry and the selected product to ModificationCustomImageData with
        // true as its third argument. methodType is not checked.
        ModificationCustomImageData(changeType.paramsAry, currentChooseProduct, true);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageTransitionData  end ");
    }

    /// <summary>
    /// Runs every frame while cloudRenderStatus is true, re-evaluating the cloud render button as
    /// the camera moves.
    /// </summary>
    void Update() {
        if (this.cloudRenderStatus) {
            this.reloadCloudRenderCameraStatus();
        }
    }

    /// <summary>
    /// 相机移动 重新设置云渲染按钮的状态
    /// </summary>
    private void reloadCloudRenderCameraStatus() {
        // The button is enabled outright when isSetCloudLight is set. Otherwise the camera counts
        // as blocked if it is above the room height or if no downward hit lies on this room's
        // floor. An unblocked camera enables the button; for a blocked one, the result depends on
        // how close the nearest wall, ceiling or wall-mounted furniture lies ahead.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  start ");
        if (this.isSetCloudLight) {
            CSencesController.Instance.fnSetCloudRenderBtnStatus(true);
        }
        else {
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            bool isBlocked = false;
            // The clicked room's height from returnRoomHeight is the limit; a camera y above it
            // counts as blocked without any ray cast.
            if (this._3DCamera.transform.localPosition.y > ShareMethods.returnRoomHeight(roomDto)) {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  1 ");
                isBlocked = true;
            }
            else {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  2 ");
                //判断是否检测到地面 使用Ray
                RaycastHit[] hits = Physics.RaycastAll(this._3DCamera.transform.localPosition, Vector3.down, 10000.0f);
                // A downward hit whose object name contains both _3DFloor and the current room
                // GUID means the camera is over this room's floor. doesNotExistFloor is set true
                // for the first such hit, and the loop stops there.
                if (hits.Length > 0) {
                    bool doesNotExistFloor = false;
                    for (int i = 0; i < hits.Length; i++) {
                        RaycastHit hit = hits[i];
                        if (hit.transform.name.Contains("_3DFloor") && hit.transform.name.Contains(ShareMethods.currentClickRoomGUID)) {
                            doesNotExistFloor = true;
                            break;
                        }
                    }

                    // No matching floor among the hits, or no hits below at all, marks the camera
                    // as blocked.
                    if (!doesNotExistFloor) {
                        isBlocked = true;
                    }
                }
                else {
                    isBlocked = true;
                }
            }

            //检测一定范围中 是否存在 除了地面的墙 或者顶面 或者家具
            if (isBlocked) {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  3 ");
                // dir is the camera's forward scaled by 50. RaycastAll uses it only as a
                // direction, and since no distance is given, the ray has no length limit.
                var dir = _3DCamera.transform.TransformDirection(Vector3.forward) * (50.0f);
                // DrawRay only draws in the editor's Scene view and does not affect the result.
                Debug.DrawRay((this._3DCamera.transform.localPosition), dir, Color.green);
                RaycastHit[] hits = Physics.RaycastAll(this._3DCamera.transform.localPosition, dir);

                // If the forward ray hits nothing, no status is sent and the button keeps its
                // previous state.
                if (hits.Length > 0) {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  4 ");
                    Camera camera = this._3DCamera.GetComponent<Camera>();
                    float distanceValue = 0.0f;
                    bool hasCompareDistance = true;
                    // Finds the shortest distance from the camera to any hit tagged Wall or
                    // Celling, or tagged Furniture with a great-grandparent tagged WallParent.
                    // hasCompareDistance lets the first such hit set the starting value; other
                    // hits are skipped.
                    for (int i = 0; i < hits.Length; i++) {
                        RaycastHit hit = hits[i];
                        if (hit.transform.CompareTag("Wall") || hit.transform.CompareTag("Celling")) {
                            if (hasCompareDistance) {
                                hasCompareDistance = false;
                                distanceValue = Vector3.Distance(hit.point, this._3DCamera.transform.position);
                            }
                            else {
                                if (Vector3.Distance(hit.point, this._3DCamera.transform.position) < distanceValue) {
                                    distanceValue = Vector3.Distance(hit.point, this._3DCamera.transform.position);
                                }
                            }

                        }
                        else if (hit.transform.CompareTag("Furniture") && hit.transform.parent != null && hit.transform.parent.parent != null && hit.transform.parent.parent.parent != null && hit.transform.parent.parent.parent.CompareTag("WallParent")) {
                            if (hasCompareDistance) {
                                hasCompareDistance = false;
                                distanceValue = Vector3.Distance(hit.point, this._3DCamera.transform.position);
                            }
                            else {
                                if (Vector3.Distance(hit.point, this._3DCamera.transform.position) < distanceValue) {
                                    distanceValue = Vector3.Distance(hit.point, this._3DCamera.transform.position);
                                }
                            }

                        }
                    }
                    // A nearest blocker farther away than the near clip plane disables the button,
                    // and one at or within it enables the button. With no qualifying hit,
                    // distanceValue stays 0; with a near plane of 0.3, for example, the button is
                    // then enabled.
                    if (distanceValue > camera.nearClipPlane) {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  5 ");
                        CSencesController.Instance.fnSetCloudRenderBtnStatus(false);
                    }
                    else {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  6 ");
                        CSencesController.Instance.fnSetCloudRenderBtnStatus(true);
                    }
                }
            }
            else {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  7 ");
                CSencesController.Instance.fnSetCloudRenderBtnStatus(true);
            }

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("reloadCloudRenderCameraStatus  end ");
    }

    #region 3D漫游的拖动

    void MyDragBegin(int fingerIndex, Vector2 fingerPos) {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragBegin  start ");
        // Only fingerIndex 2 records the start point, mapped onto the x/z plane and divided by
        // exceptNum as in MyDragMove. For any other index, mouseLastPoint keeps its earlier value.
        if (fingerIndex == 2) {
            mouseLastPoint = new Vector3(fingerPos.x, 0, fingerPos.y) / ShareMethods.exceptNum;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragBegin  end ");
    }

    void MyDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
        // Returns without moving while the 3D drag arrow is open and the pointer is over it, so
        // dragging the arrow does not also pan the camera.
        if (ShareMethods.shareMethods.my3DDragArrow != null && ShareMethods.shareMethods.my3DDragArrow.isOpen && ShareMethods.shareMethods.my3DDragArrow.isOverArrow) {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  start ");
        Vector3 newDirection = new Vector3(fingerPos.x, 0, fingerPos.y) / ShareMethods.exceptNum;
        // The camera moves opposite to the finger by the scaled change since the last event. With
        // exceptNum 100, going from (200,300) to (250,300) gives a move of (0.5,0,0), and the
        // camera's local x drops by 0.5. mouseLastPoint is then updated so the next event measures
        // from here.
        Vector3 newMove = newDirection - mouseLastPoint;
        _3DCamera.transform.localPosition -= newMove;
        mouseLastPoint = new Vector3(fingerPos.x, 0, fingerPos.y) / ShareMethods.exceptNum;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  end ");
    }
    #endregion
    #region 3D漫游的双手缩放
    void OnPinch(PinchGesture gesture) {
        // Ignores pinches over a UI element, and also while 3D wall marks are being edited or a
        // fast load is running.
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  start ");
        if (AccurateDrawShareMathods.current.showEditWallMark3D) {//3d编辑墙体标记状态 不允许编辑		       
            return;
        }

        if (FastLoadShowRoom.current.isFastLoad) {//快速加载状态  不允许编辑
            return;
        }

        // Started seeds curScaleSize from the camera's orthographic size and sets isPinch. Updated
        // applies the zoom. Ended clears isPinch and reports the finished scale to the scene
        // controller.
        if (gesture.Phase == ContinuousGesturePhase.Started) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  1 ");
            curScaleSize = _3DCamera.GetComponent<Camera>().orthographicSize;
            isPinch = true;

        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  2 ");
            MyOnPinchMove(gesture);

        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  3 ");
            isPinch = false;
            CSencesController.Instance.fnfinishScaleRoom();

            // When a pinch ends while mini-model material editing is on, the mini panel menu is
            // shown again, but only on Android and Windows PC devices.
            if (EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial) {
                if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.PCWindow) {
                    MobileMiniPanel.Instance.ShowMenu();
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyDragMove  end ");
    }

    /// <summary>
    /// 双手滑动
    /// </summary>
    /// <param name="gesture"></param>
    void MyOnPinchMove(PinchGesture gesture) {
        // Each update starts from the TBOrbit IdealDistance of the 3D camera, not from the value
        // stored at Started, and steps it by scaleChangeNum.
        curScaleSize = GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().IdealDistance;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove  start ");
        // A negative delta increases the size, capped at camera3DmaxScaleSize; any other delta
        // decreases it, floored at camera3DminScaleSize. For example, with size 10, step 1 and a
        // max of 10.5, a negative delta gives 10.5 rather than 11.
        if (gesture.Delta < 0) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove  1 ");
            //缩小
            if (curScaleSize + scaleChangeNum >= camera3DmaxScaleSize) {
                curScaleSize = camera3DmaxScaleSize;
            }
            else {
                curScaleSize += scaleChangeNum;
            }
        }
        else {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove  2 ");
            //放大
            if (curScaleSize - scaleChangeNum <= camera3DminScaleSize) {
                curScaleSize = camera3DminScaleSize;
            }
            else {
                curScaleSize -= scaleChangeNum;
            }
        }
        // Sizes below 1 are written to orthographicSize as 1, but curScaleSize itself keeps the
        // smaller value.
        _3DCamera.GetComponent<Camera>().orthographicSize = curScaleSize > 1.0f ? curScaleSize : 1.0f;
        // The scale panel shows 20 minus the size, so a larger size reads as a smaller value; for
        // example, size 5 shows 15.
        UIBaseManger.GetWindow<SetCameraScalePanel>().SetInitValue(20.0f - curScaleSize, 1, 20f);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove  end ");
    }
    #endregion
}
