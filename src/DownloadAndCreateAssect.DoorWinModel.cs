/*
 * Places downloaded door and window models into the 3D house, and creates the window data and
 * placeholder boxes that lead to those models being loaded. CreateWinData checks what a drag ended
 * on, builds window data by replacing an existing default window or as new data, and then hands it
 * to CreateWinLoadingBox in 3D or to the 2D box routine. CreateWinLoadingBox puts placeholder
 * boxes on the wall, registers the window GUID in the class's loading dictionaries, and requests
 * the product asset download with that GUID as the waiting key. CreateDoorWinGobjIn3D consumes
 * that waiting entry: it finds the wall, instantiates the cached model, positions and textures it,
 * cuts the wall hole, and removes the placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DownloadAndCreateAssect: MonoBehaviour {
    /// <summary>
    /// Coroutine that builds or refreshes the 3D model for one door or window identified by
    /// waitingGUID. It first looks for a door with the short key and falls back to a window. It
    /// then finds the 3D wall object and either instantiates a new model or repositions an existing
    /// child named key + "_3D". Finally it refreshes wall marking lines, mirroring and mesh
    /// visibility, and removes the loading boxes.
    /// </summary>
    public IEnumerator CreateDoorWinGobjIn3D(Products proDto, RoomProductDto roomProDto, bool isError, string waitingGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D start",false);
        
        // Walls collected here get their door and window meshes rebuilt after the one-frame wait
        // at the end, but only when ProviderVersion is not 2. At most one wall is ever added.
        Dictionary<string, RoomWallDto> _reloadWalls = new Dictionary<string, RoomWallDto>();
        string key_3D = waitingGUID;
        // The short key is the text before the first underscore, so "A1_B2" gives "A1"; a string
        // with no underscore is kept whole. It is used to find the door or window data, to name
        // the model and to remove the boxes.
        string key = key_3D.Split('_')[0];
        // Proceeds only while the waiting entry still maps to this product's ID. Removing the
        // entry on the next line makes a repeated call with the same key skip all creation and
        // only run the trailing wall reload, which then has nothing to reload.
        if (waitingLoadDic.ContainsKey(key_3D) && waitingLoadDic[key_3D] == proDto.ID)
        {
            waitingLoadDic.Remove(key_3D);
            RoomWallDoorDto cDoorDto = null;
            RoomWallWindowDto cWinDto = null;
            RoomWallDto _wall = null;
            float marginFloor = 0;
            string cFlipStatus = string.Empty;
            // Both arrays start as three null strings and are replaced only when a door or window
            // record is found. realSize[1] is parsed only inside branches that require such a
            // record.
            string[] realSize = new string[3];
            string[] originalSize = new string[3];

            // The door lookup runs first and fills _wall through its out parameter; the window
            // lookup below overwrites _wall only when no door matched.
            ShareMethods.GetDoorInWall(key, out _wall, out cDoorDto);
            bool isDoor = false;
            if (cDoorDto == null) //如果是窗  不是门
            {
                isDoor = false;
                ShareMethods.GetWindowInWall(key, out _wall, out cWinDto);
                if (cWinDto != null)
                {
                    marginFloor = (float)cWinDto.marginFloor;
                    cFlipStatus = cWinDto.FlipStatus;
                    // Sizes are underscore-separated text, so "900_240_2100" splits into three
                    // parts and index 1 ("240") is the value used for the ProviderVersion 2 offset
                    // below.
                    realSize = cWinDto.realSize.Split('_');
                    originalSize = cWinDto.originalSize.Split('_');
                }
            }
            else
            {
                isDoor = true;//如果是门  
                marginFloor = (float)cDoorDto.marginFloor;
                cFlipStatus = cDoorDto.FlipStatus;
                realSize = cDoorDto.realSize.Split('_');
                originalSize = cDoorDto.originalSize.Split('_');
            }
             ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 1",false);
            GameObject cWallObj = null;
            RoomWallDto faceWallDto = null;
            // Takes the first wall object whose name contains the record's front wallGUID. Failing
            // that, it takes one whose name contains the backWallGUID. _wall is reloaded by the
            // matched GUID, and faceWallDto supplies the wall end points used for placement.
            foreach (GameObject oriWallObj in CHouse3D.all3DWallParent)
            {
                if (oriWallObj != null)
                {
                    if (isDoor)
                    {
                        // Contains is a substring test, so any wall object whose name includes the
                        // GUID text matches, and the front GUID is checked before the back GUID on
                        // each object.
                        if (cDoorDto.wallGUID != null && cDoorDto.wallGUID.Length > 0 && oriWallObj.name.Contains(cDoorDto.wallGUID))
                        {
                            cWallObj = oriWallObj;
                            _wall = ShareMethods.GetWallDataByGUID(cDoorDto.wallGUID);
                            faceWallDto = _wall;
                            break;
                        }
                        else if (cDoorDto.backWallGUID != null && cDoorDto.backWallGUID.Length > 0 && oriWallObj.name.Contains(cDoorDto.backWallGUID))
                        {
                            cWallObj = oriWallObj;
                            _wall = ShareMethods.GetWallDataByGUID(cDoorDto.backWallGUID);
                            faceWallDto = ShareMethods.GetWallDataByGUID(cDoorDto.backWallGUID);
                            break;
                        }
                    }
                    else
                    {
                        if (cWinDto != null)
                        {
                            if (cWinDto.wallGUID != null && cWinDto.wallGUID.Length > 0 && oriWallObj.name.Contains(cWinDto.wallGUID))
                            {
                                cWallObj = oriWallObj;
                                _wall = ShareMethods.GetWallDataByGUID(cWinDto.wallGUID);
                                faceWallDto = _wall;
                                break;
                            }
                            else if (cWinDto.backWallGUID != null && cWinDto.backWallGUID.Length > 0 &&
                                     oriWallObj.name.Contains(cWinDto.backWallGUID))
                            {
                                cWallObj = oriWallObj;
                                _wall = ShareMethods.GetWallDataByGUID(cWinDto.backWallGUID);
                                faceWallDto = ShareMethods.GetWallDataByGUID(cWinDto.backWallGUID);
                                break;
                            }
                        }
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 2",false);
            // When no wall data was found, nothing is built and the loading boxes and counters
            // below are left untouched.
            if (_wall != null)
            {
                if (!_reloadWalls.ContainsKey(_wall.gUID))
                {
                    _reloadWalls.Add(_wall.gUID, _wall);
                }
                GameObject _3DBox = null;
                // The placeholder box is looked up by the short key first and then by the full
                // waiting key; whichever is found is told that the download has finished.
                if (_3DLoadingBoxDic.ContainsKey(key))
                {
                    _3DBox = _3DLoadingBoxDic[key];
                    _3DBox.AfterDownloaded();
                }
                else if (_3DLoadingBoxDic.ContainsKey(key_3D))
                {
                    _3DBox = _3DLoadingBoxDic[key_3D];
                    _3DBox.AfterDownloaded();
                }
                ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D key = "+key+"  key_3D ="+key_3D,false);
                
                GameObject _3DGObj = null;
                // A new model is made only when the wall object exists, it has no child named key
                // + "_3D" yet, and a placeholder box was found. Otherwise, if the wall object
                // exists, the branch further down repositions the existing child.
                if (cWallObj != null && ShareMethods.GetSubGameObjectBySubName(cWallObj, key + "_3D") == null && _3DBox != null)
                {
                    // Requires at least one entry in ModelList. The model must already be cached
                    // under this URL; if it is not, nothing is instantiated and the method still
                    // goes on to its cleanup.
                    string url = proDto.ModelList[0].U3DFileUrl;
                    if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(url))
                    {
                        //计算坐标 方向 BEGIN
                        RoomPointDto bP = null;
                        RoomPointDto eP = null;
                        ShareMethods.GetWallBeginAndEndPoint(faceWallDto, out bP, out eP);
                        int roomNum = 0;
                        RoomDto _curRoom = null;
                        foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
                        {
                            if (_room.WallGUIDList.Contains(_wall.gUID))
                            {
                                roomNum++;
                                _curRoom = _room;
                            }
                        }
                        //计算坐标 方向 END
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 4 AA",false);
                        if (ShareMethods.shareMethods.loaderObjectDic != null &&
                            ShareMethods.shareMethods.loaderObjectDic.ContainsKey(url)
                            && ShareMethods.shareMethods.loaderObjectDic[url] != null)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 4 0001",false);
                            // Clones the cached prefab and applies the model tag. The collider
                            // adjustment after this runs even when no clone was made.
                            _3DGObj =
                                GameObject.Instantiate(ShareMethods.shareMethods.loaderObjectDic[url]) as
                                GameObject;
                            ShareMethods.setModeTag(_3DGObj);
                        }
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 4 111",false);
                        ShareMethods.ModificationObjCollider(_3DGObj, proDto.isMiniVersion);
                        if (_3DGObj != null)
                        {
                            if (isDoor && cDoorDto != null)
                            {
                                // The type code is 1 for a door and 2 for a window. The wall's
                                // begin and end points let the helper place the model along the
                                // wall.
                                Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_3DGObj, cDoorDto, 1, bP, eP, proDto);
                            }
                            else if (!isDoor && cWinDto != null)
                            {
                                Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_3DGObj, cWinDto, 2, bP, eP, proDto);
                            }
                            ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 4 2222",false);
                            // The model is renamed to key + "_3D" and parented to the wall only
                            // when it carries FurnitureInfo3D. A model without that component is
                            // not found by the name check above, so a later call can instantiate
                            // it again.
                            FurnitureInfo3D furnitureInfo3D = _3DGObj.GetComponentInChildren<FurnitureInfo3D>();
                            if (furnitureInfo3D != null)
                            {
                                if (isDoor)
                                {
                                    furnitureInfo3D.myType = FurnitureType.WallDoor;
                                }
                                else
                                {
                                    furnitureInfo3D.myType = FurnitureType.WallWindow;
                                }
                                ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 4 333",false);
                                furnitureInfo3D.myProGUID = key;
                                furnitureInfo3D.myProSort = proDto.proSort;
                                furnitureInfo3D.furniture = _3DGObj;
                                furnitureInfo3D.dtoParms = proDto;
                                furnitureInfo3D.parentWall = ShareMethods.GetWallGObj(_wall);
                                _3DGObj.name = key + "_3D";
                                if (cWallObj != null)
                                {
                                    _3DGObj.transform.parent = cWallObj.transform;
                                }
                            }
                            ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 4 4444",false);
                        }
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 5 aa",false);
                        // For ProviderVersion 2, the model is shifted along its local forward axis
                        // by half of realSize[1] in scene units, for example 240 / exceptNum /
                        // Scale / 2. Products of sort defultYangTai are not shifted.
                        if (ShareMethods.currentProgramData.ProviderVersion == 2 && _3DGObj != null)
                        {
                            if (proDto.proSort == ProduceSortList.defultYangTai)
                            {
                            }
                            else
                            {
                                ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 5",false);
                                if (isDoor && cDoorDto != null)
                                {
                                    // On the door's front wall the shift is negative. On its back
                                    // wall the shift is positive when a front wallGUID longer than
                                    // five characters exists, and negative otherwise.
                                    if (_wall.gUID == cDoorDto.wallGUID)
                                    {
                                        float _marginFloor = float.Parse(realSize[1]) / ShareMethods.exceptNum /
                                                             (float)ShareMethods.currentProgramData.Scale / 2;
                                        _3DGObj.transform.position +=
                                            _3DGObj.transform.TransformDirection(Vector3.forward * -_marginFloor);
                                    }
                                    else if (_wall.gUID == cDoorDto.backWallGUID)
                                    {
                                        if (cDoorDto.wallGUID != null && cDoorDto.wallGUID.Length > 5)
                                        {
                                            float _marginFloor = float.Parse(realSize[1]) / ShareMethods.exceptNum /
                                                                 (float)ShareMethods.currentProgramData.Scale / 2;
                                            _3DGObj.transform.position +=
                                                _3DGObj.transform.TransformDirection(Vector3.forward * _marginFloor);
                                        }
                                        else
                                        {
                                            float _marginFloor = float.Parse(realSize[1]) / ShareMethods.exceptNum /
                                                                 (float)ShareMethods.currentProgramData.Scale / 2;
                                            _3DGObj.transform.position +=
                                                _3DGObj.transform.TransformDirection(Vector3.forward * -_marginFloor);
                                        }
                                    }
                                }
                                else if (!isDoor && cWinDto != null)
                                {
                                    // Windows shift negatively on their front wall. On any other
                                    // matched wall they shift positively when the front wallGUID
                                    // is longer than five characters, without checking that the
                                    // wall is the back wall.
                                    if (_wall.gUID == cWinDto.wallGUID)
                                    {
                                        float _marginFloor = float.Parse(realSize[1]) / ShareMethods.exceptNum /
                                                             (float)ShareMethods.currentProgramData.Scale / 2;
                                        _3DGObj.transform.position +=
                                            _3DGObj.transform.TransformDirection(Vector3.forward * -_marginFloor);
                                    }
                                    else if (cWinDto.wallGUID != null && cWinDto.wallGUID.Length > 5)
                                    {
                                        float _marginFloor = float.Parse(realSize[1]) / ShareMethods.exceptNum /
                                                             (float)ShareMethods.currentProgramData.Scale / 2;
                                        _3DGObj.transform.position +=
                                            _3DGObj.transform.TransformDirection(Vector3.forward * _marginFloor);
                                    }
                                    else
                                    {
                                        float _marginFloor = float.Parse(realSize[1]) / ShareMethods.exceptNum /
                                                             (float)ShareMethods.currentProgramData.Scale / 2;
                                        _3DGObj.transform.position +=
                                            _3DGObj.transform.TransformDirection(Vector3.forward * -_marginFloor);
                                    }
                                }
                            }
                        }
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 5 111",false);
                        //贴图贴材质
                        if (proDto.isMiniVersion)
                        {
                            // Mini-version products are textured immediately. Otherwise the
                            // coroutine waits until the texture download finishes, so the status
                            // report and hole cutting happen after texturing.
                            CHouse3D_DragObject.current.SetMiniVersion3DProTexture(_3DGObj, proDto);
                        }
                        else
                        {
                            yield return StartCoroutine(CHouse3D.cHouse3D.DownLoadTexture(_3DGObj, proDto));
                        }
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 5 222",false);
                        if (ShareMethods.is3D && proDto != null)
                        {
                            // The DownloadComplete status is reported only in 3D mode.
                            CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                        }
                        if (_3DGObj != null)
                        {
                            // The wall hole is cut only after the model has its final transform.
                            MakeWallHoleMesh(_3DGObj);
                        }
                    }
                }
                else if (cWallObj != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 6",false);
                    // Existing-model path: the transform is recomputed from _wall rather than
                    // faceWallDto, and the hole is rebuilt. There is no instantiation,
                    // ProviderVersion offset or texturing here.
                    _3DGObj = ShareMethods.GetSubGameObjectBySubName(cWallObj, key + "_3D");
                    if (_3DGObj != null)
                    {
                        //计算坐标 方向 BEGIN
                        RoomPointDto bP = null;
                        RoomPointDto eP = null;
                        ShareMethods.GetWallBeginAndEndPoint(_wall, out bP, out eP);
                        if (isDoor && cDoorDto != null)
                        {
                            Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_3DGObj, cDoorDto, 1, bP, eP, proDto);
                        }
                        else if (!isDoor && cWinDto != null)
                        {
                            Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(_3DGObj, cWinDto, 2, bP, eP, proDto);
                        }
                    }
                    if (_3DGObj != null)
                    {
                        MakeWallHoleMesh(_3DGObj);
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 7",false);
                // These refreshes run whenever wall data was found, even if no model was created
                // or found.
                DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
                // Reapplies the stored flip status to the object with this short key.
                ChangeDoorWin.changeDoorWin.mirror_DoorAndWindow(cFlipStatus, key, true, true);
                CHouse3D.cHouse3D.ShowModelMeshList();
                if (_3DBox != null)
                {
                    // The loaded-model counter advances only when a placeholder box existed, and
                    // the new count is passed on.
                    ShareMethods.my3DProductTheCurrentLoad++;
                    CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);
                }
                ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D Destroy key = "+key,false);
                // Both the 3D box entry and the loading entry are removed by the short key.
                DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
                DownloadBoxExtensions.Destroy(loadingBoxs, key);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D 8",false);
        // Waits one frame before rebuilding the door and window wall meshes. ProviderVersion 2
        // skips the rebuild and relies on the offset and hole mesh applied above.
        yield return 0;
        if (ShareMethods.currentProgramData.ProviderVersion != 2)
        {
            foreach (string wallGUID in _reloadWalls.Keys)
            {
                RoomWallDto _tmpwall = _reloadWalls[wallGUID];
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(_tmpwall);
            }
        }
       
        _reloadWalls = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorWinGobjIn3D end",false);
    }

    /// <summary>
    /// Handles a window dropped on curHitObj. With checkAdd true, each rejected target calls
    /// fnDragProDontAdd(true) and returns, and each accepted target calls it with false. With
    /// checkAdd false these checks and calls are skipped. Accepted drops build window data and
    /// start the loading box in 3D or 2D.
    /// </summary>
    public void CreateWinData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint,bool checkAdd=true)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData start",false);
            FurnitureInfo3D furnitureInfo3D = null;
            // A drop on nothing is rejected only when checkAdd is true. Otherwise it continues
            // with a null hit, which always leads to new window data.
            if (curHitObj == null)
            {
                if (checkAdd)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData 1",false);
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
            else if (ShareMethods.currentProgramData.basicsProviderType == 2)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData 2",false);
                if (curHitObj.CompareTag("Furniture"))
                {
                    furnitureInfo3D = curHitObj.transform.gameObject.GetComponent<FurnitureInfo3D>();
                }
                if (checkAdd)
                {
                    if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("Window") || curHitObj.CompareTag("3DDefaultWinTag"))
                    {
                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else if (furnitureInfo3D != null &&
                             (furnitureInfo3D.myProSort == ProduceSortList.defaultChuangID ||
                              furnitureInfo3D.myProSort == ProduceSortList.defaultLuoDiChuangID || furnitureInfo3D.myProSort == ProduceSortList.defultYangTai))
                    {
                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else
                    {
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                }
            }
            else
            {
                // For other provider types, the targets accepted are a wall that belongs to a live
                // room and objects with a default-window tag; the "Window" tag is not accepted
                // here.
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData 3",false);
                if (checkAdd)
                {
                    if (curHitObj.CompareTag("Wall"))
                    {
                        string hitTransformOrWallGUID = null;
                        // In 3D the wall GUID is the name of the hit collider's parent. In 2D, or
                        // when there is no parent, it is the hit object's own name.
                        if (is3D && curHitObj.transform.parent != null)
                        {
                            if (curHitObj.transform.parent != null)
                            {
                                hitTransformOrWallGUID = curHitObj.transform.parent.name;
                            }
                        }
                        else
                        {
                            hitTransformOrWallGUID = curHitObj.name;
                        }

                        if (hitTransformOrWallGUID == null)
                        {
                            CSencesController.Instance.fnDragProDontAdd(true);
                            return;
                        }
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorData wallGUID",false);
                        bool isRoomWall = false;
                        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
                        {
                            // Rooms that are null or have DeleteStatus 1 are ignored, so a wall
                            // that belongs only to deleted rooms is rejected.
                            if (room == null || room.DeleteStatus == 1)
                            {
                                continue;
                            }
                            if (room.WallGUIDList != null && room.WallGUIDList.Count > 0)
                            {
                                if (room.WallGUIDList.Contains(hitTransformOrWallGUID))
                                {
                                    isRoomWall = true;
                                    break;
                                }
                            }
                        }

                        if (!isRoomWall)
                        {
                             ShareMethods.shareMethods.AddLogStrMessage("CreateDoorData !isRoomWall",false);
                            CSencesController.Instance.fnDragProDontAdd(true);
                            return;
                        }

                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("3DDefaultWinTag"))
                    {
                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else
                    {
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData begin",false);
            // furnitureInfo3D can only be set in the basicsProviderType 2 branch, so _isWindow is
            // false for every other provider type.
            bool _isWindow = false;
            if (furnitureInfo3D != null &&
                (furnitureInfo3D.myProSort == ProduceSortList.defaultChuangID ||
                 furnitureInfo3D.myProSort == ProduceSortList.defaultLuoDiChuangID ||
                 furnitureInfo3D.myProSort == ProduceSortList.defultYangTai))
            {
                _isWindow = true;
            }
            bool _isReplaceDefWin = false;
            RoomWallWindowDto cWinData = null;
            // The replace decision follows the acceptance rules. Type 2 also replaces
            // "Window"-tagged objects and window-sort furniture, while other types replace only
            // default-window tags, so a wall hit always creates new data.
            if (ShareMethods.currentProgramData.basicsProviderType == 2 && curHitObj != null)
            {
                if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("Window") ||
                    curHitObj.CompareTag("3DDefaultWinTag") || _isWindow)
                {
                    _isReplaceDefWin = true;
                }
            }
            else if (curHitObj != null)
            {
                if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("3DDefaultWinTag"))
                {
                    _isReplaceDefWin = true;
                }
            }

            if (_isReplaceDefWin)
            {
                cWinData = DragEndCreateData.CreateWindowData_Replace(proDto,is3D, curHitObj, curHitPoint, furnitureInfo3D);
                if (cWinData == null)
                {
                    // When the replace or create helper returns null, a retry toast is shown and
                    // no loading box is made.
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("替换窗数据失败,请重新尝试",0);
                    return;
                }
            }
            else
            {
                cWinData = DragEndCreateData.CreateWindowData_NewData(proDto, is3D, curHitObj, curHitPoint, furnitureInfo3D);
                if (cWinData == null)
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("创建窗数据失败,请重新尝试",0);
                    return;
                }
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData 13",false);
            // In 3D the placeholder boxes are built by the coroutine below. The 2D path passes
            // this window to CreateDoorWinLoadingBoxIn2D with nulls for the other arguments.
            if (is3D)
            {
                StartCoroutine(CreateWinLoadingBox(cWinData,proDto));
            }
            else
            {
                CreateDoorWinLoadingBoxIn2D(null, cWinData,null,proDto);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData end",false);
        }


        /// <summary>
        /// Builds the 2D and 3D placeholder boxes for a window and registers it so the downloaded
        /// model can later be matched to it. The 2D box sits distanceFromStart along the wall from
        /// its begin point.
        /// </summary>
        public IEnumerator CreateWinLoadingBox(RoomWallWindowDto _winData, Products proDto)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinLoadingBox start",false);
            if (proDto == null)
            {
                // A missing product is fetched by the window's doorProductID, the same ID later
                // stored as the waiting value.
                proDto = CSencesController.Instance.fnGetProducts(_winData.doorProductID);
            }
            GameObject gaBox2D = null;
            GameObject gaBox3D = null;
            Vector3 vcScreen = Vector3.zero;

            RoomWallDto _wall = ShareMethods.GetWallDataByGUID(_winData.wallGUID);
            RoomPointDto bP = null;
            RoomPointDto eP = null;
            ShareMethods.GetWallBeginAndEndPoint(_wall, out bP, out eP);
            Vector2 newPoint = Vector2.zero;
            // MoveTowards clamps at the end point: with begin (0,0), end (3000,0) and distance
            // 1200 the box goes to (1200,0), and with distance 5000 it goes to (3000,0). Without
            // both end points it stays at (0,0).
            if (bP != null && eP != null)
            {
                Vector2 start = new Vector2((float) bP.x, (float) bP.y);
                Vector2 end = new Vector2((float) eP.x, (float) eP.y);
                newPoint = Vector2.MoveTowards(start, end, (float) _winData.distanceFromStart);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinLoadingBox 1",false);
            //依然需要把2D box 添加到场景 虽然此时可以什么都不显示
            gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
            Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
            gaBox2D.transform.eulerAngles = new Vector3(-90f, -90f, -90f);
            // Without a product the box is 1000 by 1000. Otherwise it is model Length and Weight
            // divided by furnitureScale and truncated, so a Length of 1200 with a furnitureScale
            // of 10 gives 120.
            int width = 1000, height = 1000;
            if (proDto != null)
            {
                width = (int) (proDto.ModelList[0].Length / ShareMethods.furnitureScale);
                height = (int) (proDto.ModelList[0].Weight / ShareMethods.furnitureScale);
            }
            gaBox2D.transform.localScale = new Vector3(width, 5f, height);
            gaBox2D.transform.localPosition = new Vector3(newPoint.x, newPoint.y,
                ShareMethods.default2DZNum);
            // The box is named with the window GUID, and that name is also the key passed when the
            // 3D box is created.
            gaBox2D.name = _winData.gUID;
            BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
            gaBox2DBox.size = new Vector3(1, 1, 1);
            // Marks the GUID as a loading window; an existing entry is left as it is.
            if (!loadingBoxs.ContainsKey(_winData.gUID))
            {
                loadingBoxs.Add(_winData.gUID, "window");
            }
            GameObject wallGObj = ShareMethods.GetWallGObj(_wall);
            // After reparenting to the wall, the local position is set again so it is relative to
            // the wall instead of houseParent. A wall without a game object would fail here.
            gaBox2D.transform.parent = wallGObj.transform;
            gaBox2D.transform.localPosition = new Vector3(newPoint.x, newPoint.y,
                ShareMethods.default2DZNum);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinLoadingBox 2",false);
            //2D环境下 创建box
            bool Is2DYes = true;
            if (Is2DYes)
            {
                Vector2 _2dvc = new Vector2(gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y);
                // Creates the matching 3D box from the 2D local position and the window's
                // marginFloor, and returns it through gaBox3D.
                CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, _2dvc, gaBox2D, out gaBox3D, gaBox2D.name,
                    (float) _winData.marginFloor);
                BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();
                gaBox3DBox.size = new Vector3(1, 1, 1);
                // All dictionaries are keyed by the window GUID and keep the first entry if the
                // GUID is already present.
                if (!_2DLoadingBoxDic.ContainsKey(_winData.gUID))
                {
                    _2DLoadingBoxDic.Add(_winData.gUID, gaBox2D);
                }
                if (!_3DLoadingBoxDic.ContainsKey(_winData.gUID))
                {
                    _3DLoadingBoxDic.Add(_winData.gUID, gaBox3D);
                }
                if (!_winDtoDic.ContainsKey(_winData.gUID))
                {
                    _winDtoDic.Add(_winData.gUID, _winData);
                }
                if (!waitingLoadDic.ContainsKey(_winData.gUID))
                {
                    // This GUID-to-product entry is what CreateDoorWinGobjIn3D checks and removes
                    // before building the model.
                    waitingLoadDic.Add(_winData.gUID, _winData.doorProductID);
                }
                // Starts the asset download with downloadAssetEnd as the callback and the window
                // GUID as the waiting key.
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, downloadAssetEnd, null, _winData.gUID);
            }
            else
            {
                _wall.WallWindowList.Remove(_winData);
                Destroy(gaBox2D);
                yield return 0;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinLoadingBox end",false);
        }
}
