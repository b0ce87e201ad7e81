/*
 * Tears down the loaded house layout and resets the shared 2D/3D editing state, either to leave an
 * empty 2D editor or to hand control back to the native UI and load another scene. It first waits
 * briefly for any auto-save to finish. It then switches rendering and input from the 3D view to
 * the 2D view and destroys the GameObjects held in many shared dictionaries, lists and parent
 * transforms, clearing those collections afterwards. It also resets undo/redo, measurement,
 * selection and camera state, and reloads an empty layout. The method yields several times (nested
 * clears, one end of frame, the empty-layout load, memory cleanup), so it must run as a coroutine
 * and the scene is not fully cleared until it finishes; numbered diagnostic log messages mark each
 * stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class CHouse3D : MonoBehaviour {

    /// <summary>
    /// 清理当前户型数据和当前场景Game Object。
    /// </summary>
    /// <param name="isQuitUnity">清理完数据之后，是否退出Unity程序到原生UI程序。</param>
    public IEnumerator ClearCurrentProgramData(bool isQuitUnity, string clearEndStrMessage)
    {
        // Reading of layout JSON and the 3D drag arrow are stopped before any state is touched, so
        // nothing that relies on the old layout is still in progress while objects are destroyed
        // below.
        DrawRoomScript.drawRoomScript.stopReadJsonCoroutine();
        ShareMethods.shareMethods.clear3DDragArrow();
        if (AutoSave.autoSaving)
        {
            // The toast is sent once, before the wait loop, and only when an auto-save is already
            // running.
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在进行自动保存,请稍等.",0);
        }
        // The wait is bounded: waitnum reaches 1 through 10 with a 0.1 s yield after each, which
        // is about 1 s in all. On the eleventh check, if autoSaving is still true, it is forced to
        // false and the loop exits, so a save that never finishes cannot block the clear.
        int waitnum = 0;
        while (AutoSave.autoSaving)
        {
            waitnum += 1;
            if (waitnum > 10)
            {
                AutoSave.autoSaving = false;
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        DrawRoomScript.drawRoomScript.load2DOrGo3DScene = false;

        ShareMethods.shareMethods.beginBatchChangeTexture = false;
        ShareMethods.shareMethods.isBeginLoadSuDa = false;
        WallCenterLineDrawScript.current.clearRealtionAthenaWalls();
        DrawHouseImage.current.oldWalls.Clear();
        CUserInterface.fnGetMemoryToIOS();
        DrawHouseV2SenseController.Instance.clearAllData();
        //清理完数据之后，是否退出Unity程序到原生UI程序。
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  start", false);
        // The log flag is set from isQuitUnity before the main teardown starts, so every later
        // AddDiagnosisLogStrMessage call in this method runs with the new setting.
        if (isQuitUnity)
        {
            ShareMethods.shareMethods.isU3DBeginWriteLog = false;
        }
        else
        {
            ShareMethods.shareMethods.isU3DBeginWriteLog = true;
        }

        DrawRoomScript.drawRoomScript.biaoChi.SetActive(true);
        if (DrawRoomScript.drawRoomScript.biaoChi.transform.childCount > 0)  //清除标尺
        {
            // Children are visited from the last index down. DestroyImmediate detaches each child
            // at once, so counting upward would shift the remaining indices and skip every other
            // child. The same reverse pattern is used for every parent and list below.
            for (int i = DrawRoomScript.drawRoomScript.biaoChi.transform.childCount - 1; i >= 0; i--)
            {
                Transform son = DrawRoomScript.drawRoomScript.biaoChi.transform.GetChild(i);
                if (son != null && son.gameObject != null)
                {
                    DestroyImmediate(son.gameObject);
                    son = null;
                }
            }
        }
        CSencesController.Instance.fnCancelDisplayBiaoChiTOU3D();
        DrawRoomScript.drawRoomScript.lockWallAndPoint = false;
        AccurateDrawShareMathods.current.showEditDoorWinHole3D = false;

        DownloadManage.downloadManage.clearSceneDeleteWaitingLoad(); //清理未加载结束的家具，消除场景切换时，正在加载的家具，加载到场景的情况发生。
        ShareMethods.shareMethods._2DModifyPro.Clear();
        ShareMethods.downloadedURL.Clear();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  1", false);
        ShareMethods.close3DScript();
        // The view switches back to 2D. Setting targetTexture to null makes camera2D render to the
        // screen again instead of to a texture; the roam camera is turned off and is3D is cleared
        // so later code treats the scene as 2D.
        CHouse2D_API.open2DScript(); //打开2D场景
        GlobalObject.camera2D.targetTexture = null;
        GlobalObject.camera2D.GetComponent<Camera>().enabled = true;
        GlobalObject.cameraRoam.SetActive(false);
        ShareMethods.is3D = false;
        ShareMethods.shareMethods.willDownloadedShiPin.Clear();
        // Each 3D loading placeholder is destroyed inside the loop. The dictionary itself is
        // cleared only after the loop, because a Dictionary cannot be changed while its Keys are
        // being enumerated; the 2D dictionary at 90 follows the same rule.
        foreach (string url in DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Keys)
        {
            GameObject go = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[url];
            if (go != null)
            {
                DestroyImmediate(go);
            }
        }
        DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Clear();

        foreach (string url in DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Keys)
        {
            GameObject go = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[url];
            if (go != null)
            {
                DestroyImmediate(go);
            }
        }
        DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Clear();

        // Pending loads are dropped from waitingLoadDic without destroying anything, because this
        // dictionary holds no GameObjects that this method destroys.
        DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Clear();

        // Each wall-texture URL maps to a list of objects. Null lists and null entries are
        // skipped, and the inner lists are not emptied one by one because the whole dictionary is
        // cleared right after.
        foreach (string url in DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.Keys)
        {
            List<GameObject> tempGObjs = DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs[url];
            if (tempGObjs != null)
            {
                for (int i = tempGObjs.Count - 1; i >= 0; i--)
                {
                    GameObject go = tempGObjs[i];
                    if (go != null)
                    {
                        DestroyImmediate(go);
                    }
                }
            }
        }
        DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.Clear();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  2", false);
        if (GlobalObject.mapPanelObj2D != null) //户型图打开
        {
            GlobalObject.mapPanelObj2D.SetActive(true);
        }
        // The calls from here to 128 reset dragging, the 3D undo history and orbit control before
        // the 3D camera is deactivated at 156.
        CancelDragEnabled_True();
        CHous3D_UndoAndRedo.Instance.fnDestroyListAll();
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  3", false);
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        // Gesture input is handed back to 2D: every drag, tap and long-press recognizer on
        // houseAnchor is enabled, along with its single PinchRecognizer. The matching recognizers
        // on the CHouse3D object are disabled.
        foreach (DragRecognizer dr in GlobalObject.houseAnchor.GetComponents<DragRecognizer>()) //拖动户型上产生组合
        {
            dr.enabled = true;
        }
        foreach (TapRecognizer dr in GlobalObject.houseAnchor.GetComponents<TapRecognizer>())
        {
            dr.enabled = true;
        }
        foreach (LongPressRecognizer dr in GlobalObject.houseAnchor.GetComponents<LongPressRecognizer>())
        {
            dr.enabled = true;
        }
        GlobalObject.houseAnchor.GetComponent<PinchRecognizer>().enabled = true;
        // GameObject.Find only returns active objects, so an active object named CHouse3D must
        // exist here for the GetComponents calls that follow.
        GameObject _3DSceneObj = GameObject.Find("CHouse3D");
        foreach (TapRecognizer dr in _3DSceneObj.GetComponents<TapRecognizer>())
        {
            dr.enabled = false;
        }
        foreach (DragRecognizer dr in _3DSceneObj.GetComponents<DragRecognizer>())
        {
            dr.enabled = false;
        }
        foreach (LongPressRecognizer dr in _3DSceneObj.GetComponents<LongPressRecognizer>())
        {
            dr.enabled = false;
        }

        GlobalObject.camera3D.gameObject.SetActive(false);
        for (int i = GlobalObject.tijiaoxianParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.tijiaoxianParent.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  4", false);
        // Yielding an IEnumerator inside a Unity coroutine runs it to completion before the next
        // line, so the accurate-draw objects are gone before their settings are reset at 169.
        yield return AccurateDrawCreateGObj.current.Clear2DAnd3DAllGObj();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  5", false);
        AccurateDrawCreateGObj.current.ResetAccurateSettings();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  6", false);
        // Group lists are checked for null and for being empty before they are used. Group parent
        // nodes are destroyed back to front in both 2D and 3D, and then their lists are cleared.
        if (ShareMethods.shareMethods.currentGroupObjs != null
            && ShareMethods.shareMethods.currentGroupObjs.Count > 0)
        {
            ShareMethods.shareMethods.currentGroupObjs.Clear();
        }
        if (ShareMethods.shareMethods.allGroupParentNodesIn2D != null
            && ShareMethods.shareMethods.allGroupParentNodesIn2D.Count > 0)
        {
            for (int i = ShareMethods.shareMethods.allGroupParentNodesIn2D.Count - 1; i >= 0; i--)
            {
                if (ShareMethods.shareMethods.allGroupParentNodesIn2D[i] != null)
                {
                    DestroyImmediate(ShareMethods.shareMethods.allGroupParentNodesIn2D[i]);
                }
            }
            ShareMethods.shareMethods.allGroupParentNodesIn2D.Clear();
        }
        if (ShareMethods.shareMethods.allGroupParentNodesIn3D != null
            && ShareMethods.shareMethods.allGroupParentNodesIn3D.Count > 0)
        {
            for (int i = ShareMethods.shareMethods.allGroupParentNodesIn3D.Count - 1; i >= 0; i--)
            {
                if (ShareMethods.shareMethods.allGroupParentNodesIn3D[i] != null)
                {
                    DestroyImmediate(ShareMethods.shareMethods.allGroupParentNodesIn3D[i]);
                }
            }
            ShareMethods.shareMethods.allGroupParentNodesIn3D.Clear();
        }
        if (GlobalObject.groupDeleteBtn.activeSelf)
        {
            GlobalObject.groupDeleteBtn.SetActive(false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  8", false);
        for (int i = GlobalObject.dingxianParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.dingxianParent.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  9", false);
        // Wall, ceiling and floor parents are list fields of this partial class. Each list is
        // emptied after its objects are destroyed, so no destroyed references stay in it.
        for (int i = all3DWallParent.Count - 1; i >= 0; i--)
        {
            GameObject tempGo = all3DWallParent[i];
            if (tempGo != null)
            {
                DestroyImmediate(tempGo);
                tempGo = null;
            }
        }
        all3DWallParent.Clear();

        for (int i = all3DCeilingParent.Count - 1; i >= 0; i--)
        {
            GameObject tempGo = all3DCeilingParent[i];
            if (tempGo != null)
            {
                DestroyImmediate(tempGo);
                tempGo = null;
            }
        }
        all3DCeilingParent.Clear();

        for (int i = all3DFloorParent.Count - 1; i >= 0; i--)
        {
            GameObject tempGo = all3DFloorParent[i];
            if (tempGo != null)
            {
                DestroyImmediate(tempGo);
                tempGo = null;
            }
        }
        all3DFloorParent.Clear();

        //以下GObj都是由引擎生成的，可以直接删掉。
        for (int i = GlobalObject.houseAnchor.transform.childCount - 1; i >= 0; i--)
        {
            // Only children whose names are longer than 20 characters are destroyed, and
            // shorter-named children stay. The implicit bool check on son.gameObject is Unity's
            // test for a live, not-yet-destroyed object.
            Transform son = GlobalObject.houseAnchor.transform.GetChild(i);
            if (son != null && son.gameObject && son.name.Length > 20)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }

        for (int i = GlobalObject.lines.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.lines.transform.GetChild(i);
            if (son != null && son.gameObject != null && son.name.Length > 20)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }
        for (int i = GlobalObject.points.transform.childCount - 1; i >= 0; i--)
        {

            Transform son = GlobalObject.points.transform.GetChild(i);
            if (son != null && son.gameObject != null && son.name.Length > 20)
            {
                // This exception is needed because "DefGObj_horizontalLine" has 22 characters and
                // would otherwise pass the length test at 273 and be destroyed along with the
                // generated points.
                if (son.name != "DefGObj_horizontalLine")
                {
                    DestroyImmediate(son.gameObject);
                    son = null;
                }
            }
        }
        for (int i = GlobalObject.flools.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.flools.transform.GetChild(i);
            if (son != null && son.gameObject != null && son.name.Length > 20)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }

        // Unlike the filtered parents above, furniturePanel and CeilingPartitionParent lose all of
        // their children, whatever their names.
        for (int i = GlobalObject.furniturePanel.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.furniturePanel.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }

        for (int i = GlobalObject.CeilingPartitionParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.CeilingPartitionParent.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }

        CHouse2D.cHouse2D.fnStopDownloadSheel();

        // Temporary loading boxes in both lists are destroyed, but the lists are not cleared here,
        // so they can still hold references to destroyed objects.
        for (int i = CHouse3D_DragObject.current.gaBoxTempList.Count - 1; i >= 0; i--)
        {
            GameObject tempGa = CHouse3D_DragObject.current.gaBoxTempList[i];
            if (tempGa != null)
            {
                DestroyImmediate(tempGa);
                tempGa = null;
            }
        }
        for (int i = CHouse2D.cHouse2D.gaLoadBox2DList.Count - 1; i >= 0; i--)
        {
            GameObject tempGa = CHouse2D.cHouse2D.gaLoadBox2DList[i];
            if (tempGa != null)
            {
                DestroyImmediate(tempGa);
                tempGa = null;
            }
        }
        ShareMethods.overlapProductList.Clear();
        ShareMethods.shareMethods.loaderObjectDic.Clear();

        ShareMethods.shareMethods.textureAssetDic.Clear();

        // Passing true as allowDestroyingAssets lets DestroyImmediate remove a material even when
        // it is an asset and not a scene instance. The dictionary is cleared after the loop for
        // the same enumeration reason as at 80.
        foreach (string k in ShareMethods.loadedMaterial.Keys)
        {
            Material m = ShareMethods.loadedMaterial[k];
            if (m != null)
            {
                DestroyImmediate(m, true);
                m = null;
            }
        }
        ShareMethods.loadedMaterial.Clear();
        DownloadAndCreateAssect.downloadAndCreateAssect.allYaoXianDtoList.Clear();

        for (int i = GlobalObject.yaoXianParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.yaoXianParent.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }
        for (int i = GlobalObject.boDaXianParent.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.boDaXianParent.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }
        for (int i = GlobalObject.BoDaXianParent_2D.transform.childCount - 1; i >= 0; i--)
        {
            Transform son = GlobalObject.BoDaXianParent_2D.transform.GetChild(i);
            if (son != null && son.gameObject != null)
            {
                DestroyImmediate(son.gameObject);
                son = null;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  11", false);
        // The coroutine waits until the end of the current frame before clearing the point and
        // wall lists and reloading data.
        yield return new WaitForEndOfFrame();
        FurnitureInfoList.Clear();
        clockwisePoints.Clear();
        roomPoints.Clear();

        ShareMethods._aloneWallList.Clear();
        ShareMethods._outerWall.Clear();
        ShareMethods._interWall.Clear();
        DrawRoomScript.drawRoomScript.setCur2DDisplayScale(0.75f);
        // A ProviderVersion of 2 gets an empty PlayU3DData built from JSON, with empty solution
        // data and ID 0. Other versions pass null. Both paths load an empty layout with the same
        // two flags, which leaves the editor with blank data instead of the old house.
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
            PlayU3DData testDto = LitJson.JsonMapper.ToObject<PlayU3DData>("{\"houseLayoutSolutionData\":\"\",\"houseLayoutSolutionID\":0}");
            yield return DrawRoomScript.drawRoomScript.CurrentProgramDataJsonToObject(testDto, true, false);
        }
        else
        {
            yield return DrawRoomScript.drawRoomScript.CurrentProgramDataJsonToObject(null, true, false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  12", false);
        CSencesController.Instance.IsLock2Dand3D = false;
        ShareMethods.isOpenSolutionLibrary = false; //重置为false，户型切换或从户型库删除户型时，当前户型不在是方案库打开的户型
        // From here to 403 the undo/redo history and its record flags are reset after the reload,
        // so the empty-layout load does not remain as an undoable step.
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        CHous3D_UndoAndRedo.isRecordHave3D = false;
        CHouse2D_UndoAndRedo.isRecordHave2D = false;
        CHous3D_UndoAndRedo.Instance.fnDestroyListAll();
        DrawWallSizeInfo.showWallSize = false;
        DrawWallSizeInfo.showObjectBounds = false;
        DrawWallSizeInfo.wallSizeLines.Clear();
        // The wall-joint holders are replaced with new instances instead of cleared, so nothing
        // still refers to the old joint data through them.
        DrawWallSizeInfo.wallLineJoint = new OnWallLineJoint();
        DrawWallSizeInfo.furnitureBounds.Clear();
        DrawLineTo2D.showObjectBounds = false;
        DrawLineTo2D.current.showWallSize = false;
        DrawLineTo2D.current.wallSizeLines.Clear();
        DrawLineTo2D.wallLineJoint = new OnWallLineJoint();
        DrawLineTo2D.furnitureBounds.Clear();
        GlobalObject.facsimileTexture.transform.localEulerAngles = new Vector3(0, 0, 0);
        GlobalObject.quavirioObj.transform.localPosition = new Vector3(0, 0, 0);
        // The drag handles go back to their default offsets of -80 and 80 on x around the origin
        // before being hidden, so they start from there when shown again.
        GlobalObject.leftDragPointObj.transform.localPosition = new Vector3(-80, 0, 0);
        GlobalObject.rightDragPointObj.transform.localPosition = new Vector3(80, 0, 0);
        GlobalObject.quavirioObj.SetActive(false);
        GlobalObject.leftDragPointObj.SetActive(false);
        GlobalObject.rightDragPointObj.SetActive(false);
        // The wall and point selection markers are not deactivated; only their positions are
        // changed.
        GlobalObject.wallChooseState.transform.localPosition = new Vector3(10000, 1000, 1000);
        GlobalObject.pointChooseState.transform.localPosition = new Vector3(10000, 1000, 1000);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  13", false);
        // Both the Renderer and its material are checked before the texture is removed, and the
        // object is hidden afterwards whether or not a texture was set.
        if (GlobalObject.facsimileTexture.GetComponent<Renderer>()!=null&&GlobalObject.facsimileTexture.GetComponent<Renderer>().material!=null)
        {
            GlobalObject.facsimileTexture.GetComponent<Renderer>().material.mainTexture = null;
        }
        GlobalObject.facsimileTexture.SetActive(false);
        DrawRoomScript.drawRoomScript.facsimileState = false;

        GameObject roomOcclusionCulling = ShareMethods.GetSubGameObjectBySubName(GlobalObject.houseAnchor, "RoomOcclusionCulling");
        if (roomOcclusionCulling != null)
        {
            // Object.Destroy is deferred until the end of the frame, unlike the DestroyImmediate
            // calls elsewhere, so this object stays findable until the frame ends.
            UnityEngine.Object.Destroy(roomOcclusionCulling);
        }

        FastLoadShowRoom.current.isFastLoad = false;

        DrawRoomScript.drawRoomScript.facsimileStart = false;
        // Drawing is ended for both freeform and rectangle room drawing, and the per-layout
        // counters are set back to zero so numbering starts over for the next layout.
        DrawRoomScript.drawRoomScript.EndDrawRoom();
        DrawRoomScript.drawRoomScript.EndRectDrawRoom();
        DrawRoomScript.drawRoomScript.recordRoomNumber = 0;
        DrawRoomScript.drawRoomScript.recordProductNumber = 0;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  14", false);
        AccurateDrawCreateGObj.current.LeftSanJiaoPrefab.SetActive(false);
        AccurateDrawCreateGObj.current.RightSanJiaoPrefab.SetActive(false);
        recordProductNumber = 0;
        AccurateDrawShareMathods.current.isForceSetwalllength = false;

        // This check still reads the old solution's ProviderVersion, because currentProgramData is
        // replaced only later, at 471.
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
            CSencesController.Instance.curIsSettingRoomAllWalls("0");
        }

        if (DrawHouseImage.current.ClosePaths != null)
        {
            CustomDrawCreateObj.instance.clearSuggestionClosingPoints(DrawHouseImage.current.ClosePaths);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  15", false);
        DrawRoomScript.drawRoomScript.curScaleSize = 1;
        // houseAnchor is reset to unit scale at the origin first, then its values are copied to
        // houseAnParent, so both end up with the same transform; swapping the order would copy the
        // old values.
        GlobalObject.houseAnchor.transform.localScale = new Vector3(1, 1, 1);
        GlobalObject.houseAnchor.transform.localPosition = new Vector3(0, 0, 0);
        DrawRoomScript.drawRoomScript.houseAnParent.transform.localScale = GlobalObject.houseAnchor.transform.localScale;
        DrawRoomScript.drawRoomScript.houseAnParent.transform.localPosition = GlobalObject.houseAnchor.transform.localPosition;

        ShareMethods.currentClickRoomGUID = string.Empty;
        // The memory-clearing coroutine runs to completion before the solution object is replaced
        // and the garbage collector is forced.
        yield return ShareMethods.shareMethods.clearMyMemory();

        if (isQuitUnity)
        {
            // Only when quitting is the solution replaced with a new, empty
            // HouseLayoutSolutionDto. When staying, the same object is kept after the empty reload
            // above.
            ShareMethods.currentProgramData = new HouseLayoutSolutionDto();
        }
        System.GC.Collect(); //强制C#支持类，进行垃圾回收。
        AccurateDrawShareMathods.current.addMarkByDataNum = 0;
        DrawRoomScript.drawRoomScript.isFirstPreservation = 0;
        CUserInterface.fnGetMemoryToIOS();
        // After memory is reported again, the coroutine waits 0.1 s and then sends
        // clearEndStrMessage to signal that clearing has ended.
        yield return new WaitForSeconds(0.1f);
        CSencesController.Instance.fnClearCurrentProgramDataEmd(clearEndStrMessage);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClearCurrentProgramData  end", false);
        // When quitting, Loom.initialized is reset and Scene_Personal is loaded. Otherwise the
        // auto-save timer is turned back on, since autoSaving may have been forced off at the
        // start.
        if (isQuitUnity)
        {
            Loom.initialized = false;
            SceneManager.LoadScene("Scene_Personal");
        }
        else
        {
            AutoSave.beginAutoSaveTime = true;
        }
    }
}
