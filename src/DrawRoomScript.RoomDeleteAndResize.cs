/*
 * Edits the room plan held in ShareMethods.currentProgramData, then redraws the affected walls.
 * Deleting a room removes its unshared walls and hides or deletes the scene objects of its points,
 * ceilings, floors, border lines, custom images, products and groups. It flags their data as
 * deleted, clears its side of any wall shared with another room through DeleteInOtherWallObj, and
 * writes one undo entry. SetRoomLocation and SetWallLocation resize by moving point coordinates
 * and their objects. In each path the data changes come first and ReloadAllWall runs last. Other
 * methods toggle every room but one, send an end-of-drawing JSON message and switch wall rulers.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// 删除当前选中的某个房间(产品功能)
    /// </summary>
    public void DeleteSingleRoom()
    {
        // Deletes the room behind currentChooseRoom in a fixed order: walls, points, ceilings,
        // floors, border lines, custom images, products and groups, then the undo entry and the
        // redraw. A wall shared with another room survives and only loses this room's side. Points
        // left with no wall, or lying in a straight run between two walls, are removed. The lists
        // built along the way feed both the undo entry and ReloadAllWall, so every section must
        // run before the undo call.
        ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom start");
        // With nothing selected the method returns before any redraw or selection reset.
        if(currentChooseRoom == null)
        {
            return;
        }
        RoomDto _currentRoom = null;
        // The selected object is matched by name: the first non-deleted room in list order whose
        // GUID is contained in the GameObject's name is taken. If none matches, the body below is
        // skipped, but the redraw at the end still runs with an empty list and the selection is
        // cleared.
        foreach(RoomDto roomDtoTEMP in ShareMethods.currentProgramData.RoomList)
        {
            if(roomDtoTEMP != null && roomDtoTEMP.DeleteStatus != 1)
            {
                if(currentChooseRoom.name.Contains(roomDtoTEMP.gUID))
                {
                    _currentRoom = roomDtoTEMP;
                    break;
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 1");
        // Collects walls whose point references are rewritten below and, at the end, the deleted
        // walls, so ReloadAllWall redraws exactly these.
        List<RoomWallDto> wallListCach = new List<RoomWallDto>();
        if (_currentRoom != null)
        {
            // The click GUID and the selection highlight are cleared before anything of the room
            // is hidden.
            ShareMethods.currentClickRoomGUID = string.Empty;
            UnselectedRoom();
            List<RoomPointDto> deletePointList = new List<RoomPointDto>();
            List<RoomWallDto> deleteWallList = new List<RoomWallDto>();
            List<RoomProductDto> deleteProductlist = new List<RoomProductDto>();
            // Shared walls are only collected here; their side cleanup runs after the loop, and
            // only when at least one wall of the room is actually deleted.
            List<RoomWallDto> sharedWallList = new List<RoomWallDto>();

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom start");

            #region 墙壁
            // Each live wall is checked against every other non-deleted room. A wall no other room
            // lists is removed from the scene and recorded for undo, even when it has no
            // GameObject. A wall another room lists is kept. Example: a room with four walls, one
            // of them shared with a neighbour, deletes three and keeps one.
            foreach (string _guid in _currentRoom.WallGUIDList)
            {
                RoomWallDto _wallData = ShareMethods.GetWallDataByGUID(_guid);
                if (_wallData == null || _wallData.DeleteStatus == 1)
                {
                    continue;
                }
                
                bool _existInAnthorRoom = false;
                foreach (RoomDto roomDtoTEMP in ShareMethods.currentProgramData.RoomList)
                {
                    if (roomDtoTEMP != null && roomDtoTEMP.DeleteStatus != 1)
                    {
                        if(roomDtoTEMP.gUID != _currentRoom.gUID)
                        {
                            if(roomDtoTEMP.WallGUIDList.Contains(_wallData.gUID))
                            {
                                _existInAnthorRoom = true;
                                break;
                            }
                        }
                    }
                }
                if(!_existInAnthorRoom)
                {
                    GameObject _wallObj = ShareMethods.GetWallGObj(_wallData);
                    if (_wallObj != null)
                    {
                        DeleteWall(_wallObj, false, false);
                    }
                    deleteWallList.Add(_wallData);
                }
                else
                {
                    sharedWallList.Add(_wallData);
                }
            }
            // If every wall is shared with other rooms, nothing is deleted or cleared, no undo
            // entry is written and the selection is reset.
            if (deleteWallList.Count == 0)
            {
                currentChooseRoom = null;
                return;
            }
            foreach (RoomWallDto _wallData in sharedWallList)
            {
                // Clears only the side of the shared wall that faces the room being deleted; the
                // other room's side keeps its finish.
                DeleteInOtherWallObj(_currentRoom, _wallData);
            }
            #endregion

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 墙壁");

            #region 端点
            // Works on the walls GetWallsByPoint still returns for each live point after the wall
            // deletions above. A point with no wall left is hidden and flagged deleted, and a
            // point with exactly two walls may be merged away. Any other count leaves the point as
            // it is.
            foreach (string _guid in _currentRoom.PointGUIDList)
            {
                RoomPointDto _pointData = ShareMethods.GetPointDataByGUID(_guid);
                if (_pointData == null || _pointData.DeleteStatus == 1)
                {
                    continue;
                }
                List<RoomWallDto> _startPointWallList = null;
                List<RoomWallDto> _endPointWallList = null;
                // The point is treated as a wall's begin point in the first list and as its end
                // point in the second; the rewiring below relies on that split.
                ShareMethods.GetWallsByPoint(_pointData, out _startPointWallList, out _endPointWallList);
                if(_startPointWallList.Count + _endPointWallList.Count == 0)
                {
                    //只有端点，没有墙壁
                    GameObject _pointObj = ShareMethods.GetPointGObj(_pointData);
                    if (_pointObj != null)
                    {
                        _pointObj.SetActive(false);
                    }
                    _pointData.DeleteStatus = 1;
                    deletePointList.Add(_pointData);
                }
                else if(_startPointWallList.Count + _endPointWallList.Count == 2)
                {
                    List<RoomPointDto> _otherPointList = null;
                    ShareMethods.GetDragPointObtainOtherPoint(_pointData, out _otherPointList);
                    // The point counts as lying in a straight run when the angle shareMathD.Angle
                    // gives for the two neighbouring points and this point is within 5 of 0 or of
                    // 180. Example: 178 gives |178 - 180| = 2, so the point is removed, while 90
                    // keeps it as a corner. This test reads the first two entries of
                    // _otherPointList.
                    if(Mathf.Abs(shareMathD.Angle(new Vector2((float)_otherPointList[0].x, (float)_otherPointList[0].y),
                            new Vector2((float)_otherPointList[1].x, (float)_otherPointList[1].y),
                            new Vector2((float)_pointData.x, (float)_pointData.y))) < 5
                            || Mathf.Abs(shareMathD.Angle(new Vector2((float)_otherPointList[0].x, (float)_otherPointList[0].y),
                            new Vector2((float)_otherPointList[1].x, (float)_otherPointList[1].y),
                            new Vector2((float)_pointData.x, (float)_pointData.y)) - 180) < 5)
                    {
                        //删除当前端点
                        //拷贝墙壁连接到另一个点上去
                        if(ShareMethods.GetPointGObj(_pointData) != null)
                        {
                            GameObject _pointObj = ShareMethods.GetPointGObj(_pointData);
                            if (_pointObj != null)
                            {
                                _pointObj.SetActive(false);
                            }
                        }
                        // The point's data is flagged deleted even when it has no scene object,
                        // and it is listed for the undo entry.
                        _pointData.DeleteStatus = 1;
                        deletePointList.Add(_pointData);
                        // Each wall that referenced the removed point is reattached to the
                        // neighbour that is not its own far end. Example: with neighbours A and B,
                        // wall P→A becomes B→A and wall B→P becomes B→A, so both walls then span A
                        // and B. The rewritten walls go into wallListCach for the redraw.
                        foreach(RoomWallDto _wallData in _startPointWallList)
                        {
                            foreach(RoomPointDto _pointDataTemp in _otherPointList)
                            {
                                if(_pointDataTemp.gUID != _wallData.EndPointGUID)
                                {
                                    _wallData.BeginPointGUID = _pointDataTemp.gUID;
                                    wallListCach.Add(_wallData);
                                }
                            }
                        }
                        foreach (RoomWallDto _wallData in _endPointWallList)
                        {
                            foreach (RoomPointDto _pointDataTemp in _otherPointList)
                            {
                                if (_pointDataTemp.gUID != _wallData.BeginPointGUID)
                                {
                                    _wallData.EndPointGUID = _pointDataTemp.gUID;
                                    wallListCach.Add(_wallData);
                                }
                            }
                        }
                    }
                }
                // Runs once for every live point of the room, after that point's walls may have
                // been rewired, so later points see the updated walls.
                ShareMethods.RefreshAllWall();
            }
            #endregion

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 点");
            // deleteProductlist is filled only in the product section further down, so here it is
            // still empty and this branch runs every time. It adds each resolvable point of the
            // room to deletePointList for the undo entry.
            if(deleteProductlist.Count == 0)
            {
                foreach (string _guid in _currentRoom.PointGUIDList)
                {
                    RoomPointDto _pointData = ShareMethods.GetPointDataByGUID(_guid);
                    if(_pointData != null)
                    {
                        deletePointList.Add(_pointData);
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 2");
            #region 天花板
            // Ceiling and floor parents are matched by the room GUID contained in their names and
            // are only hidden, not destroyed.
            foreach (GameObject _all3DCeilingParent in CHouse3D.all3DCeilingParent)
            {
                if(_all3DCeilingParent != null && _all3DCeilingParent.name.Contains(_currentRoom.gUID))
                {
                    _all3DCeilingParent.SetActive(false);
                }
            }
            #endregion

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 3");
            #region 地板
            foreach (GameObject _all3DFloorParent in CHouse3D.all3DFloorParent)
            {
                if (_all3DFloorParent != null && _all3DFloorParent.name.Contains(_currentRoom.gUID))
                {
                    _all3DFloorParent.SetActive(false);
                }
            }
            #endregion

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 4");
            #region 波打线
            // Each border line of the room is flagged deleted, and both its 3D and its 2D objects
            // are hidden; null entries in the object lists are skipped.
            if (_currentRoom.BoDaXianList != null && _currentRoom.BoDaXianList.Count > 0)
            {
                foreach (BoDaXianDto _dataTEMP in _currentRoom.BoDaXianList)
                {
                    if(_dataTEMP == null)
                    {
                        continue;
                    }
                    _dataTEMP.DeleteStatus = 1;
                    List<GameObject> _objList = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(_dataTEMP, false);
                    for (int i = 0; i < _objList.Count; i++)
                    {
                        if (_objList[i] == null)
                        {
                            continue;
                        }
                        _objList[i].SetActive(false);
                    }
                    List<GameObject> _objList2 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(_dataTEMP, false);
                    for (int i = 0; i < _objList2.Count; i++)
                    {
                        if (_objList2[i] == null)
                        {
                            continue;
                        }
                        _objList2[i].SetActive(false);
                    }
                }
            }
            #endregion

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 5");
            #region 图腾
            // Custom images belong to the room when their WallGUID equals the room GUID. All of
            // them get State 1, but only the JuZhong kind has an object looked up under the
            // furniture panel and hidden.
            foreach (HouseUsedCustomImage _dataTEMP in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (_dataTEMP == null || _dataTEMP.State == 1)
                    continue;
                if (_dataTEMP.WallGUID == _currentRoom.gUID)
                {
                    _dataTEMP.State = 1;
                    if (_dataTEMP.ShowType == CustomImageType.JuZhong)
                    {
                        GameObject _outObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.furniturePanel, _dataTEMP.gUID);
                        if (_outObj != null)
                        {
                            _outObj.SetActive(false);
                        }
                    }
                }
            }
            #endregion

            ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom 产品");
            #region 产品

            // Top-level groups reached through the room's products, each kept once so its nodes
            // are hidden once and its data is flagged after the loop.
            List<HouseGroupProduct> _deleteGroupList = new List<HouseGroupProduct>();
            foreach (string _guid in _currentRoom.RoomProductDtoGUIDList)
            {
                RoomProductDto _productTEMP = ShareMethods.GetProductDataByGUID(_guid);
                if(_productTEMP == null)
                {
                    continue;
                }
                // Only products still at DeleteStatus 0 are recorded for undo, whether or not they
                // belong to a group.
                if(_productTEMP.DeleteStatus == 0)
                {
                    deleteProductlist.Add(_productTEMP);
                }
                
                HouseGroupProduct _outProduct = null;
                HouseGroupProduct _outGroup = null;
                GroupController.Instance.GetProductInGroupAndLevel1Group(_guid, out _outProduct, out _outGroup);
                // A grouped product is not deleted on its own. The group returned by
                // GetProductInGroupAndLevel1Group is hidden as a whole the first time it is met:
                // in 2D, and in 3D when a 3D node exists.
                if(_outGroup != null)
                {
                    if(!_deleteGroupList.Contains(_outGroup))
                    {
                        _deleteGroupList.Add(_outGroup);
                        GameObject _obj2 = GroupController.Instance.getGroupNodeObjIn2D(_outGroup.GUID);
                        _obj2.SetActive(false);
                        if(GroupController.Instance.getGroupNodeObjIn3D(_outGroup.GUID) != null)
                        {
                            GameObject _obj3 = GroupController.Instance.getGroupNodeObjIn3D(_outGroup.GUID);
                            DrawWallSizeInfo.current.setCurrentXNTNull();
                            _obj3.SetActive(false);
                        }
                    }
                }
                else
                {
                    // An ungrouped product is deleted through ChangeProduct using its 2D object,
                    // or its 3D object when no 2D object is found; the last argument differs
                    // between the two calls.
                    GameObject _productObj = ShareMethods.GetProductGObj(_guid, null);
                    if (_productObj != null)
                    {
                        ChangeProduct.Instance.DeleteFurniture(_productObj, false, false);
                    }
                    else
                    {
                        GameObject _productObj3 = ShareMethods.GetProduct3DGObj(_guid);
                        if(_productObj3 != null)
                        {
                            ChangeProduct.Instance.DeleteFurniture(_productObj3, false, true);
                        }
                    }
                }
                
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteSingleRoom 6");

            // Group data is flagged only here, after the product loop. First each subgroup from
            // GetGroupSubGroups and its products, then the top-level group and its direct
            // products. Product GUIDs without data are skipped.
            if(_deleteGroupList != null && _deleteGroupList.Count > 0)
            {
                foreach(HouseGroupProduct product_1Level in _deleteGroupList)
                {
                    if(product_1Level == null)
                    {
                        continue;
                    }
                    List<HouseGroupProduct> _subGroupList = GroupController.Instance.GetGroupSubGroups(product_1Level);
                    foreach(HouseGroupProduct _group in _subGroupList)
                    {
                        if(_group == null)
                        {
                            continue;
                        }
                        // Subgroups are flagged in data only; their scene objects were hidden with
                        // the top-level group node above.
                        _group.DeleteStatus = 1;
                        List<string> _groupSubProductGUIDs = GroupController.Instance.GetGroupSubProduct(_group);
                        foreach(string _subProductGUIDTEMP in _groupSubProductGUIDs)
                        {
                            RoomProductDto _productDataTEMP = ShareMethods.GetProductDataByGUID(_subProductGUIDTEMP);
                            if(_productDataTEMP != null)
                            {
                                _productDataTEMP.DeleteStatus = 1;
                            }
                        }
                        
                    }
                    product_1Level.DeleteStatus = 1;
                    List<string> _groupSubProduct_1LevelGUIDs = GroupController.Instance.GetGroupSubProduct(product_1Level);
                    foreach (string _subProductGUIDTEMP in _groupSubProduct_1LevelGUIDs)
                    {
                        RoomProductDto _productDataTEMP = ShareMethods.GetProductDataByGUID(_subProductGUIDTEMP);
                        if (_productDataTEMP != null)
                        {
                            _productDataTEMP.DeleteStatus = 1;
                        }
                    }
                }
            }
            #endregion

            #region 溯源

            // One DeleteRoom undo entry carries the room, the deleted points and walls, the
            // recorded products and the collected groups, so it must be written after every
            // section above has filled those lists.
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.DeleteRoom, null, null,
                    _currentRoom, null, null, null, null,
                   null, deletePointList, null, deleteWallList, deleteProductlist, null, null, null, null, null, null,
                   null, null, null, _deleteGroupList);
            
            #endregion
            // Deleted walls join the rewired ones so the redraw covers both; the room model is
            // rebuilt from the edited data before the redraw.
            wallListCach.AddRange(deleteWallList);
            DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();
        }
        ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom end");
        // Also reached when no room matched, then with an empty wall list.
        DrawHouseImage.current.ReloadAllWall(true, true, wallListCach);
        currentChooseRoom = null;
        // Called last, after currentChooseRoom has been cleared.
        ShareMethods.CheckZuHeBtnShowOrHidden();
        ShareMethods.shareMethods.AddLogStrMessage("DeleteSingleRoom end");
    }
    /// <summary>
    /// 设置其他房间模型显示
    /// </summary>
    /// <param name="SeletRoom"></param>
    /// <param name="show"></param>
    public void SetRenderInSingleRoom(RoomDto SeletRoom, bool show)
    {
        // 查找当前开启房间之外的所有房间显示
        if (ShareMethods.currentProgramData != null)
        {
            // Shows or hides the objects of every non-deleted room other than SeletRoom, which
            // must not be null. With show false, the selected room is left on its own, and true
            // brings the others back. Walls are toggled only when the selected room does not list
            // them, so shared walls keep their state. Points, floors, border lines and products
            // are not checked against the selected room.
            foreach (RoomDto roomDtoTEMP in ShareMethods.currentProgramData.RoomList)
            {
                if (roomDtoTEMP == null || roomDtoTEMP.DeleteStatus == 1)
                {
                    continue;
                }
                if (roomDtoTEMP.gUID != SeletRoom.gUID && roomDtoTEMP != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("SetRenderInSingleRoom start");
                    #region 墙壁
                    foreach (string _guid in roomDtoTEMP.WallGUIDList)
                    {
                        RoomWallDto _wallData = ShareMethods.GetWallDataByGUID(_guid);
                        // _notSetRender is set when the selected room also lists this wall.
                        // Example: a neighbour sharing one wall with the selected room keeps that
                        // wall visible when show is false.
                        bool _notSetRender = false;
                        foreach (string _guidTEMP in SeletRoom.WallGUIDList)
                        {
                            if(_guidTEMP == _guid)
                            {
                                _notSetRender = true;
                                break;
                            }
                        }
                        if (_wallData != null && _wallData.DeleteStatus != 1 && !_notSetRender)
                        {
                            GameObject _obj = ShareMethods.GetWallGObj(_wallData);
                            if (_obj != null)
                            {
                                _obj.SetActive(show);
                            }
                        }
                    }
                    ShareMethods.shareMethods.AddLogStrMessage("SetRenderInSingleRoom 墙壁");
                    #endregion


                    #region 端点
                    foreach (string _guid in roomDtoTEMP.PointGUIDList)
                    {
                        RoomPointDto _pointData = ShareMethods.GetPointDataByGUID(_guid);
                        // Only points with DeleteStatus 0 are toggled, and a point shared with the
                        // selected room is toggled along with this room.
                        if (_pointData != null && _pointData.DeleteStatus == 0)
                        {
                            GameObject _obj = ShareMethods.GetPointGObj(_pointData);
                            if (_obj != null)
                            {
                                _obj.SetActive(show);
                            }
                        }
                    }
                    #endregion

                    #region 地板
                    // The floor is looked up by the room GUID, and only that one object is
                    // toggled.
                    GameObject _objTEMP = ShareMethods.GetFloorGObj(roomDtoTEMP.gUID);
                    if (_objTEMP != null)
                    {
                        _objTEMP.SetActive(show);
                    }
                    #endregion

                    #region 		
                    if (roomDtoTEMP.BoDaXianList != null && roomDtoTEMP.BoDaXianList.Count > 0)
                    {
                        foreach (BoDaXianDto _dataTEMP in roomDtoTEMP.BoDaXianList)
                        {
                            if (_dataTEMP == null)
                            {
                                continue;
                            }
                            List<GameObject> _objList = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(_dataTEMP, false);
                            for (int i = 0; i < _objList.Count; i++)
                            {
                                if (_objList[i] == null)
                                {
                                    continue;
                                }
                                _objList[i].SetActive(show);
                            }
                            List<GameObject> _objList2 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs2D(_dataTEMP, false);
                            for (int i = 0; i < _objList2.Count; i++)
                            {
                                if (_objList2[i] == null)
                                {
                                    continue;
                                }
                                _objList2[i].SetActive(show);
                            }
                        }
                    }
                    #endregion
                    ShareMethods.shareMethods.AddLogStrMessage("SetRenderInSingleRoom 产品");
                    #region 产品
                    // Products are toggled only when they have a 2D object and DeleteStatus 0; 3D
                    // objects are not looked up here.
                    foreach (string _guid in roomDtoTEMP.RoomProductDtoGUIDList)
                    {
                        RoomProductDto _productTEMP = ShareMethods.GetProductDataByGUID(_guid);
                        if (_productTEMP == null)
                        {
                            continue;
                        }
                        GameObject _obj = ShareMethods.GetProductGObj(_guid, null);
                        if (_obj != null && _productTEMP.DeleteStatus == 0)
                        {
                            _obj.SetActive(show);
                        }
                    }
                    #endregion
                }
            }
        }
    }

    public void DeleteInOtherWallObj(RoomDto deleteRoom, RoomWallDto _wall)
    {
        // Clears the finish on the side of a shared wall that faces deleteRoom.
        // Get2DWallMeshInRoom reports the room each mesh side, A and B, faces. A side is cleared
        // only when its room GUID is longer than five characters and equals deleteRoom's GUID, and
        // both sides are cleared if both match. Example: a wall whose side A faces room R1 and
        // side B faces the deleted room keeps side A and loses side B's texture, YaoXian,
        // TiJiaoXian and DingXian data.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteInOtherWallObj start");
        RoomDto _meshALinkRoom = null;
        RoomDto _meshBLinkRoom = null;
        ShareMethods.Get2DWallMeshInRoom(_wall, out _meshALinkRoom, out _meshBLinkRoom);
        bool _deleteMeshA = false;
        bool _deleteMeshB = false;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteInOtherWallObj 1");
        if (_meshALinkRoom != null && _meshALinkRoom.gUID.Length > 5)
        {
            if(_meshALinkRoom.gUID == deleteRoom.gUID)
            {
                _deleteMeshA = true;
            }
        }
        if (_meshBLinkRoom != null && _meshBLinkRoom.gUID.Length > 5)
        {
            if (_meshBLinkRoom.gUID == deleteRoom.gUID)
            {
                _deleteMeshB = true;
            }
        }
        if(_deleteMeshA)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteInOtherWallObj 2");
            #region mesh
            // The texture is cleared only when an id is set and is not "0"; both the id and the
            // texture's ProductID are emptied.
            if (_wall.WallmeshATextureID != null && _wall.WallmeshATextureID.Length > 0 && _wall.WallmeshATextureID != "0")
            {
                _wall.WallmeshATextureID = string.Empty;
                _wall.WallMeshATex.ProductID = string.Empty;
            }
            #endregion

            #region 腰线
            // Side A removes the live YaoXian entries whose WallMeshName, lowercased, contains no
            // "b"; side B below removes those without "a". Entries already deleted are skipped,
            // and deleteYaoXian is called for each one removed.
            if (_wall.YaoXianList != null && _wall.YaoXianList.Count > 0)
            {
                foreach (YaoXianDto _yaoxianTEMP in _wall.YaoXianList)
                {
                    if(_yaoxianTEMP.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (_yaoxianTEMP.WallMeshName.ToLower().Contains("b"))
                    {
                        continue;
                    }
                    _yaoxianTEMP.DeleteStatus = 1;
                    DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(_yaoxianTEMP, true);
                }
            }
            #endregion

            #region 挑脚线
            if (_wall.WallMeshATiJiaoXianID != null && _wall.WallMeshATiJiaoXianID.Length > 0)
            {
                // int.Parse throws a FormatException when the id is not an integer; an id that
                // parses to 0 is left as it is.
                if (int.Parse(_wall.WallMeshATiJiaoXianID) != 0)
                {
                    _wall.WallMeshATiJiaoXianID = string.Empty;
                }
            }
            #endregion

            #region 顶线
            if (_wall.WallMeshADingXianID != null && _wall.WallMeshADingXianID.Length > 0)
            {
                if (int.Parse(_wall.WallMeshADingXianID) != 0)
                {
                    _wall.WallMeshADingXianID = string.Empty;
                }
            }
            #endregion
        }


        if (_deleteMeshB)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteInOtherWallObj 3");
            #region mesh
            // Same cleanup as side A, using the B fields.
            if (_wall.WallmeshBTextureID != null && _wall.WallmeshBTextureID.Length > 0 && _wall.WallmeshBTextureID != "0")
            {
                _wall.WallmeshBTextureID = string.Empty;
                _wall.WallMeshBTex.ProductID = string.Empty;
            }
            #endregion

            #region 腰线
            if (_wall.YaoXianList != null && _wall.YaoXianList.Count > 0)
            {
                foreach (YaoXianDto _yaoxianTEMP in _wall.YaoXianList)
                {
                    if (_yaoxianTEMP.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (_yaoxianTEMP.WallMeshName.ToLower().Contains("a"))
                    {
                        continue;
                    }
                    _yaoxianTEMP.DeleteStatus = 1;
                    DownloadAndCreateAssect.downloadAndCreateAssect.deleteYaoXian(_yaoxianTEMP, true);
                }
            }
            #endregion

            #region 挑脚线
            if (_wall.WallMeshBTiJiaoXianID != null && _wall.WallMeshBTiJiaoXianID.Length > 0)
            {
                if (int.Parse(_wall.WallMeshBTiJiaoXianID) != 0)
                {
                    _wall.WallMeshBTiJiaoXianID = string.Empty;
                }
            }
            #endregion

            #region 顶线
            if (_wall.WallMeshBDingXianID != null && _wall.WallMeshBDingXianID.Length > 0)
            {
                if (int.Parse(_wall.WallMeshBDingXianID) != 0)
                {
                    _wall.WallMeshBDingXianID = string.Empty;
                }
            }
            #endregion
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteInOtherWallObj end");
    }

    /// <summary>
    /// 结束绘制矩形房间
    /// </summary>
    public void EndDrawRectRoomMessage()
    {
        // Ends rectangle drawing. Then, when a room is clicked, sends CSencesController a JSON
        // message with method "EndDrawRectRoom", width and height 0, and RoomHeight =
        // returnRoomHeight(room) × exceptNum × furnitureScale.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("EndDrawRectRoomMessage start");
        //结束当前矩形绘制
        EndRectDrawRoom();
        //通知IOS端划线结束
        //发送消息给底层，结束划线
        if (ShareMethods.currentClickRoomGUID != string.Empty)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("EndDrawRectRoomMessage 3");
            RoomDto _room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if(_room != null)
            {
                // paramsAry = { ... } is a nested object initializer. It sets members on the
                // paramsAry instance the new ChangeType already holds rather than creating one, so
                // ChangeType must create it.
                string jsonvalue = JsonMapper.ToJson(new ChangeType
                        {
                            methodType = "EndDrawRectRoom",
                            paramsAry = { width = 0, height = 0,RoomHeight = ShareMethods.returnRoomHeight(_room) * ShareMethods.exceptNum * ShareMethods.furnitureScale}
                        });
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("EndDrawRectRoomMessage jsonvalue = " + jsonvalue);
                CSencesController.Instance.fnUserDrawRectRoomEnd(jsonvalue);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("EndDrawRectRoomMessage end");
    }
    

    /// <summary>
    /// 设置当前房间的位置，大小
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void SetRoomLocation(string jsonvalue)
    {
        // Resizes the room recorded in DrawHouseImage.current._lastRoomGuid to the width and
        // height in jsonvalue. Its points are pushed out from, or pulled in toward, the centre of
        // their bounding box. Then its walls are redrawn and a positive RoomHeight is applied. A
        // room that is not found leaves everything unchanged.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomLocation start");
        RoomDto _roomDto = ShareMethods.GetRoomDtoDataByGUID(DrawHouseImage.current._lastRoomGuid);
        if (_roomDto == null)
        {
            return;
        }
        ChangeType _changeType = new ChangeType();
        _changeType = JsonMapper.ToObject<ChangeType>(jsonvalue);

        List<RoomPointDto> houseDataTemp = new List<RoomPointDto>();
        //矩形房间端点算出边界线
        float width_min = -10000;
        float width_max = -10000;
        float height_min = -10000;
        float height_max = -10000;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomLocation 1");
        foreach (string _pointGUID in _roomDto.PointGUIDList)
        {
            RoomPointDto _point = ShareMethods.GetPointDataByGUID(_pointGUID);
            houseDataTemp.Add(_point);
            if (width_min == -10000 || width_min > _point.x)
            {
                width_min = (float)_point.x;
            }
            if (width_max == -10000 || width_max < _point.x)
            {
                width_max = (float)_point.x;
            }
            if (height_min == -10000 || height_min > _point.y)
            {
                height_min = (float)_point.y;
            }
            if (height_max == -10000 || height_max < _point.y)
            {
                height_max = (float)_point.y;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomLocation 2");
        Vector2 _vector2 = new Vector2(
            (width_min + width_max) / 2,
            (height_min + height_max) / 2);

        //计算新的宽高
        float _width = (float)(_changeType.paramsAry.width / 10 - (width_max - width_min)) / 2;
        float _height = (float)(_changeType.paramsAry.height / 10 - (height_max - height_min)) / 2;
        if (houseDataTemp != null && houseDataTemp.Count > 0)
        {
            foreach (RoomPointDto _pointDTO in houseDataTemp)
            {
                if (_pointDTO.DeleteStatus == 1)
                {
                    continue;
                }
                // A point exactly on the centre line takes the else branch and moves by −_width.
                if (_pointDTO.x > _vector2.x)
                {
                    _pointDTO.x = _pointDTO.x + _width;
                }
                else
                {
                    _pointDTO.x = _pointDTO.x - _width;
                }

                if (_pointDTO.y > _vector2.y)
                {
                    _pointDTO.y = _pointDTO.y + _height;
                }
                else
                {
                    _pointDTO.y = _pointDTO.y - _height;
                }
                GameObject _pointGobj = ShareMethods.GetPointGObj(_pointDTO);
                // The point's scene object is placed at the new coordinates with z −15; the object
                // must exist.
                _pointGobj.transform.localPosition = new Vector3((float)_pointDTO.x, (float)_pointDTO.y, -15);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomLocation 3");
        List<RoomWallDto> _wallDataList = new List<RoomWallDto>();
        // Every resolvable wall of the room is redrawn, whether or not it is flagged deleted.
        for (int i = 0; i < _roomDto.WallGUIDList.Count; i++)
        {
            RoomWallDto _wallData = ShareMethods.GetWallDataByGUID(_roomDto.WallGUIDList[i]);
            if (_wallData != null)
            {
                _wallDataList.Add(_wallData);
            }
        }
        DrawHouseImage.current.ReloadAllWall(true, true, _wallDataList);
        // A RoomHeight of 0 or less leaves heights unchanged.
        if(_changeType.paramsAry.RoomHeight > 0)
        {
            SetAllRoomHeight((float)_changeType.paramsAry.RoomHeight);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomLocation end");
    }


    /// <summary>
    /// 设置墙壁位置大小
    /// </summary>
    /// <param name="currentWallObj"></param>
    /// <param name="length"></param>
    public void SetWallLocation(GameObject currentWallObj, double length)
    {
        // Sets the selected wall's length, and needs ontapGObj to be set, otherwise a toast is
        // shown. With ProviderVersion 2 the work goes to a coroutine for the GaiaWall named like
        // ontapGObj. Otherwise one end of the wall moves along it, and other points beyond the
        // fixed end shift by the same offset.
        if (this.ontapGObj == null)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先选择墙壁");
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation start");
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
            ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation 1");
            GaiaDrawingEnginee.GaiaWall _currentGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(ontapGObj.name);
            if (_currentGaiaWall == null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation 2");
                return;
            }
            // The length is truncated to int, and the coroutine continues after this method
            // returns.
            StartCoroutine(AccurateDrawShareMathods.current.setTheLengthOfTheWall((int)length, ontapGObj, true));
        }
        else
        {
            // Only this path rejects zero or negative lengths.
            if (length <= 0)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("墙壁长度不能为0");
                return;
            }
            if (currentWallObj != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation 3");
                // The displayed length is stored for ontapGObj before any check below can return,
                // so it stays stored even when the move is refused.
                ShareMethods.setWallDisplayLength(ontapGObj.name, (int)length);
                RoomWallDto _currentWallDTO = ShareMethods.GetWallDataByGUID(currentWallObj.name);
                RoomPointDto _beginPoint = null;
                RoomPointDto _endPoint = null;
                if (_currentWallDTO != null)
                {
                    ShareMethods.GetWallBeginAndEndPoint(_currentWallDTO, out _beginPoint, out _endPoint);
                }
                if (_beginPoint == null || _endPoint == null)
                {
                    return;
                }
                Vector2 _beginVector2 = new Vector2((float)_beginPoint.x, (float)_beginPoint.y);
                Vector2 _endVector2 = new Vector2((float)_endPoint.x, (float)_endPoint.y);
                // Positive when the requested length, divided by furnitureScale, is shorter than
                // the current distance between the wall's ends; only then does the blocking check
                // below run.
                float _changLenth = Vector2.Distance(_beginVector2, _endVector2) - (float)length / ShareMethods.furnitureScale;


                // Picks which end moves: the end point moves unless the begin point lies more than
                // 3 to the right of it, in which case the begin point moves. Example: begin (100,
                // 0) and end (0, 0) differ by 100 in x, so the begin point moves and the end stays
                // fixed. Begin (0, 0) and end (2, 300) differ by less than 3, so the end moves.
                bool _isAnticlockwise = true;
                if (_beginPoint.x > _endPoint.x)
                {
                    if (Mathf.Abs((float)(_beginPoint.x - _endPoint.x)) > 3)
                    {
                        _isAnticlockwise = false;
                    }
                }
                //指定点（终点or起点）变化后的位置
                ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation 4");
                Vector2 _newUnfixedVector2 = new Vector2();
                Vector2 _fixedVector2 = new Vector2();
                float _differenceX = 0;
                float _differenceY = 0;
                // The moving end's new position comes from
                // shareMathD.GetPointByMarginSegmentBeginPointTo2D with the fixed end first and
                // the scaled length. _differenceX and _differenceY are how far the moving end
                // shifts, and are reused for every other point below.
                if (_isAnticlockwise)
                {
                    _newUnfixedVector2 = shareMathD.GetPointByMarginSegmentBeginPointTo2D(_beginVector2, _endVector2, (float)length / ShareMethods.furnitureScale);
                    _differenceX = _newUnfixedVector2.x - _endVector2.x;
                    _differenceY = _newUnfixedVector2.y - _endVector2.y;
                    _fixedVector2 = _beginVector2;
                }
                else
                {
                    _newUnfixedVector2 = shareMathD.GetPointByMarginSegmentBeginPointTo2D(_endVector2, _beginVector2, (float)length / ShareMethods.furnitureScale);
                    _differenceX = _newUnfixedVector2.x - _beginVector2.x;
                    _differenceY = _newUnfixedVector2.y - _beginVector2.y;
                    _fixedVector2 = _endVector2;
                }

                if (_changLenth > 0)
                {
                    //增加长度
                    ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation 5");
                    #region 湖门图做报错
                    // Returns without moving anything when the fixed end lies strictly inside the
                    // x span of a live wall wider than 1 whose x span is smaller than the x shift,
                    // or the same on y. Example: an x shift of 50 and a wall from x 0 to 30 around
                    // a fixed x of 10 give 30 < 50, so nothing moves.
                    foreach (RoomWallDto _wallData in ShareMethods.currentProgramData.WallList)
                    {
                        if (_wallData == null || _wallData.DeleteStatus == 1)
                        {
                            continue;
                        }
                        RoomPointDto _bPoint = null;
                        RoomPointDto _ePoint = null;
                        ShareMethods.GetWallBeginAndEndPoint(_wallData, out _bPoint, out _ePoint);
                        if (_bPoint == null || _ePoint == null)
                        {
                            continue;
                        }
                        
                        float _differenceXTemp = Mathf.Abs((float)(_bPoint.x - _ePoint.x));
                        float _differenceYTemp = Mathf.Abs((float)(_bPoint.y - _ePoint.y));
                        if(_differenceXTemp > 1)
                        {
                            bool _xInHengScope = false;
                            if ((_bPoint.x > _fixedVector2.x && _fixedVector2.x > _ePoint.x)
                                || (_bPoint.x < _fixedVector2.x && _fixedVector2.x < _ePoint.x))
                            {
                                _xInHengScope = true;
                            }
                            if (_xInHengScope && _differenceXTemp < Mathf.Abs(_differenceX))
                            {
                                return;
                            }
                        }
                        if (_differenceYTemp > 1)
                        {
                            bool _yInZongScope = false;
                            if ((_bPoint.y > _fixedVector2.y && _fixedVector2.y > _ePoint.y)
                                || (_bPoint.y < _fixedVector2.y && _fixedVector2.y < _ePoint.y))
                            {
                                _yInZongScope = true;
                            }
                            if (_yInZongScope && _differenceYTemp < Mathf.Abs(_differenceY))
                            {
                                return;
                            }
                        }
                        
                        
                    }
                    #endregion    
                }

                //变更端点
                if (_isAnticlockwise)
                {
                    // Only the moving end's data and scene object take the new position; the fixed
                    // end is not touched.
                    _endPoint.x = _newUnfixedVector2.x;
                    _endPoint.y = _newUnfixedVector2.y;
                    GameObject _endPointObj = ShareMethods.GetPointGObj(_endPoint);
                    if (_endPointObj != null)
                    {
                        _endPointObj.transform.localPosition = new Vector3((float)_endPoint.x, (float)_endPoint.y, -15);
                    }
                }
                else
                {
                    _beginPoint.x = _newUnfixedVector2.x;
                    _beginPoint.y = _newUnfixedVector2.y;
                    GameObject _beginPointObj = ShareMethods.GetPointGObj(_beginPoint);
                    if (_beginPointObj != null)
                    {
                        _beginPointObj.transform.localPosition = new Vector3((float)_beginPoint.x, (float)_beginPoint.y, -15);
                    }
                }

                //变更整面墙
                //(开始点Y坐标值 > 终止点Y坐标值 && 顺时针) || (开始点Y坐标值 < 终止点Y坐标值 && 逆时针)
                if (_beginPoint.y > _endPoint.y && _isAnticlockwise || _beginPoint.y < _endPoint.y && !_isAnticlockwise)
                {
                    // The condition above groups as (A && B) || (C && D), since && binds tighter
                    // than ||. In this branch, points right of the fixed end shift in x and points
                    // below it shift in y. The wall's own two points, and points within 3 of the
                    // fixed end on an axis, keep that coordinate. Example: with a fixed x of 100,
                    // a point at x 102 stays and one at x 150 moves by _differenceX.
                    foreach (RoomPointDto _data in ShareMethods.currentProgramData.PointList)
                    {
                        if (_data == null || _data.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (_data.gUID == _beginPoint.gUID || _data.gUID == _endPoint.gUID)
                        {
                            continue;
                        }
                        if (_data.x > _fixedVector2.x)
                        {
                            if (Mathf.Abs((float)_data.x - _fixedVector2.x) > 3)
                            {
                                _data.x = _data.x + _differenceX;
                            }
                        }
                        
                        if (_data.y < _fixedVector2.y)
                        {
                            if (Mathf.Abs((float)_data.y - _fixedVector2.y) > 3)
                            {
                                _data.y = _data.y + _differenceY;
                            }
                        }
                        GameObject _endPointObj = ShareMethods.GetPointGObj(_data);
                        if (_endPointObj != null)
                        {
                            _endPointObj.transform.localPosition = new Vector3((float)_data.x, (float)_data.y, -15);
                        }
                    }
                }
                else
                {
                    // Same walk as above, except that points above the fixed end, rather than
                    // below it, shift in y.
                    foreach (RoomPointDto _data in ShareMethods.currentProgramData.PointList)
                    {
                        if (_data == null || _data.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (_data.gUID == _beginPoint.gUID || _data.gUID == _endPoint.gUID)
                        {
                            continue;
                        }
                        if (_data.x > _fixedVector2.x)
                        {
                            if(Mathf.Abs((float)_data.x - _fixedVector2.x) > 3)
                            {
                                _data.x = _data.x + _differenceX;
                            }
                        }
                        if (_data.y > _fixedVector2.y)
                        {
                            if (Mathf.Abs((float)_data.y - _fixedVector2.y) > 3)
                            {
                                _data.y = _data.y + _differenceY;
                            }
                            
                        }
                        GameObject _beginPointObj = ShareMethods.GetPointGObj(_data);
                        if (_beginPointObj != null)
                        {
                            _beginPointObj.transform.localPosition = new Vector3((float)_data.x, (float)_data.y, -15);
                        }
                    }
                }
                // The wall is re-selected and all walls are redrawn, because points of other walls
                // may have moved; the drawing model is rebuilt from the moved points first.
                DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();
                this.ChooseWallSetState(currentWallObj);
                DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("SetWallLocation end");
    }

    /// <summary>
    /// 显示尺寸显示面板
    /// </summary>
    public void ShowRulers()
    {
        // Shows each wall's "Sprite_B" child when area or length display is on, and hides it
        // otherwise. Every room in the list is walked, including rooms and walls flagged deleted.
        // Rooms must not be null, and each wall object found must have a child named "Sprite_B",
        // since Transform.Find returns null and reading .gameObject from it would throw.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ShowRulers start");
        foreach (RoomDto _roomDto in ShareMethods.currentProgramData.RoomList)
        {
            foreach (string _guid in _roomDto.WallGUIDList)
            {
                RoomWallDto _wall = ShareMethods.GetWallDataByGUID(_guid);
                if (_wall != null)
                {
                    GameObject _wallObj = ShareMethods.GetWallGObj(_wall);
                    if (_wallObj != null)
                    {
                        GameObject _rulerObj = _wallObj.transform.Find("Sprite_B").gameObject;
                        if (IsAreaShow || IsLengthShow)
                        {
                            _rulerObj.SetActive(true);
                        }
                        else
                        {
                            _rulerObj.SetActive(false);
                        }
                    }
                }

            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ShowRulers end");
    }

}
