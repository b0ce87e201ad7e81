/*
 * Switches the editor from the 2D plan into the 3D view and builds the 3D scene as a Unity
 * coroutine spread over several frames, either for one room or, when the room argument is null,
 * for every room in the drawing engine result. A primary call, with isRelationRoom false, closes
 * the 2D drawing state, moves cameras and gesture recognizers to the 3D side and clears the 2D
 * undo history; a related-room call skips that switch and the outline camera targeting. Walls,
 * floors, ceilings and their textures come first, then floor and wall marks, then, for a single
 * room only, its products, doors, windows, holes, custom images and per-wall refreshes. Finally,
 * rooms on the far side of AdWall attachments are loaded by nested related-room calls, and the
 * shared flags load2DOrGo3DScene and dontRenderRoom are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;
using GaiaDrawingEnginee;
using LitJson;
using UnityEngine;

public partial class DrawRoomScript : MonoBehaviour
{
    #region 加载房间数据

    /// <summary>
    /// 准确的绘图方式Go et 3D 异步
    /// </summary>
    /// <param name="currentRoom"></param>
    /// <param name="isRelationRoom"></param>
    public IEnumerator AccurateDrawGo3DByAsynchronous(GaiaRoom currentRoom, bool isRelationRoom)
    {
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByAsynchronous", false);
        // Only the primary call changes modes; the nested calls started for rooms behind AdWall
        // attachments pass true, so the view, cameras, undo history and the pending-decoration
        // dictionary are not reset while the primary load is still running.
        if (!isRelationRoom)
        {
            // These 2D mark calls run while the 2D script is still open; close2DScript is called a
            // few lines further down.
            AccurateDrawCreateGObj.current.clearCurMarkData();

            AccurateDrawCreateGObj.current.my2DfloorMarkWallDisplay();
            AccurateDrawCreateGObj.current.SetDoorMarkingLineDisplay();

            // Sets the downloader's isNewAndProgram flag before fnUserClickMapGoto3D is called.
            DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram = true;
            CSencesController.Instance.fnUserClickMapGoto3D();

            GlobalObject.camera3D.gameObject.SetActive(true);
            CHouse2D_API.close2DScript();
            ShareMethods.open3DScript();
            ShareMethods.is3D = true;
            EndDrawRoom();
            EndRectDrawRoom();
            RemoveFollowMouseGObjAndLine();
            // The 2D camera is pointed at newRenderTexture2D and then disabled, while camera3D's
            // targetTexture is set to null below, which in Unity makes it render to the screen.
            GlobalObject.camera2D.targetTexture = GlobalObject.newRenderTexture2D;
            GlobalObject.camera2D.GetComponent<Camera>().enabled = false;

            GlobalObject.cameraRoam.SetActive(true);

            GlobalObject.camera3D.targetTexture = null;
            // Orbit control on the 3D camera is enabled, and its TBOrbit rotation flag is set, so
            // the user can turn the 3D view straight away.
            ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
            CHouse3D.cHouse3D.CancelDragEnabled_True();

            // The house centre point is set before RefulshWall is called.
            ShareMethods.Goto3DSetHouseCenterPoint();

            CHouse3D.cHouse3D.RefulshWall();

            // willDownloadedShiPin is emptied only on a primary call. Related-room calls add to it
            // without clearing, so the height refresh near the end walks every decoration gathered
            // since the last primary call.
            ShareMethods.shareMethods.willDownloadedShiPin.Clear();
        }
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByAsynchronous 22222", false);
        //判断下触控开关
        //关掉2D
        foreach (DragRecognizer draggestureScript in this.gameObject.GetComponents<DragRecognizer>())
        {
            draggestureScript.enabled = false;
        }
        foreach (TapRecognizer tapScript in this.gameObject.GetComponents<TapRecognizer>())
        {
            tapScript.enabled = false;
        }
        foreach (LongPressRecognizer longPressScript in this.gameObject.GetComponents<LongPressRecognizer>())
        {
            longPressScript.enabled = false;
        }
        this.gameObject.GetComponent<PinchRecognizer>().enabled = false;

        GameObject cHouse3DGObj = cHouse3D.gameObject;
        //打开3D
        foreach (TapRecognizer tapScript in cHouse3DGObj.GetComponents<TapRecognizer>())
        {
            // Each tap recognizer on the 3D object is enabled and has MaxDelayBetweenTaps set to
            // 0.3.
            tapScript.enabled = true;
            tapScript.MaxDelayBetweenTaps = 0.3f;
        }
        foreach (DragRecognizer draggestureScript in cHouse3DGObj.GetComponents<DragRecognizer>())
        {
            draggestureScript.enabled = true;
        }
        foreach (LongPressRecognizer longPressScript in cHouse3DGObj.GetComponents<LongPressRecognizer>())
        {
            longPressScript.enabled = true;
        }
        foreach (PinchRecognizer pinchScript in cHouse3DGObj.GetComponents<PinchRecognizer>())
        {
            pinchScript.enabled = true;
        }

        ShareMethods.shareMethods.AddLogStrMessage("Go3DByAsynchronous 33333", false);
        // In Unity, yielding 0 behaves like yielding null: the coroutine resumes on the next
        // frame, so the mode switch has been applied for one frame before any 3D geometry is
        // built.
        yield return 0;


        //创建3D的墙和地板
        List<RoomWallDto> setTexWall = new List<RoomWallDto>();
        // setTexWall collects walls that had no 3D object before Create3DWall ran, in either the
        // single-room or the all-rooms branch. Only those walls are passed to SetAllWallTexture
        // later; walls whose 3D object already existed are not re-textured there.
        if (currentRoom != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 创建3d地板和墙面", false);
            if (!isRelationRoom)
            {
                // currentClickRoomGUID is set only by the primary call, so nested related-room
                // loads do not change which room counts as clicked.
                ShareMethods.currentClickRoomGUID = (currentRoom).GUID;
            }

            foreach (GaiaWall wall in currentRoom.GetWalls())
            {
                RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wall.GUID);

                if (wallDto != null)
                {
                    // The 3D object is looked up before Create3DWall runs, so wallObj tells
                    // whether the wall existed before this pass. Create3DWall is called in both
                    // cases, and walls with no RoomWallDto are skipped entirely.
                    GameObject wallObj = ShareMethods.GetWall3DGObj(wallDto);
                    AccurateDrawCreateGObj.current.Create3DWall(wall);

                    if (wallObj == null)
                    {
                        setTexWall.Add(wallDto);
                    }
                }
            }

            // isDiBan stays true unless the room has a non-empty floorTextureID whose product's
            // proSort equals ProduceSortList.defaultDiZhuanID. For example, a room with a null or
            // empty floorTextureID is always built with isDiBan true.
            bool isDiBan = true;
            RoomDto _room = ShareMethods.GetRoomDtoDataByGUID((currentRoom).GUID);

            if (_room.floorTextureID != null && _room.floorTextureID.Length > 0)
            {
                Products geFloor = CSencesController.Instance.fnGetProducts(_room.floorTextureID, null, null);
                if (geFloor.proSort == ProduceSortList.defaultDiZhuanID)
                {
                    isDiBan = false;
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 5", false);
            AccurateDrawCreateGObj.current.Create3DCeilAndFloor(currentRoom, isDiBan);

            //先加载吊顶in地板
            yield return new WaitForEndOfFrame();
            yield return SetChoose3DCeilingFloorTexture(_room);

            // Every ceiling partition mesh is refreshed, and setCeilingOpenDrawState(false, false,
            // false) is called only when the room has at least one partition; a null list skips
            // both steps.
            if (_room.CeilingPartitionList != null)
            {
                foreach (CeilingPartitionDto ceilingPartitionDto in _room.CeilingPartitionList)
                {
                    DrawCeilingPartition.current.RefreshCeilingPartitionMesh(ceilingPartitionDto);
                }
                if (_room.CeilingPartitionList.Count > 0)
                {
                    DrawCeilingPartition.current.setCeilingOpenDrawState(false, false, false);
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 创建所有房间的地面及吊顶", false);
        // Without a selected room, the wall, floor and ceiling steps above repeat for each room in
        // the drawing engine result. The end-of-frame wait is inside the loop, so N rooms take at
        // least N frames, and all new walls gather in setTexWall to be textured once after the
        // loop.
        if (currentRoom == null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 6", false);
            foreach (GaiaRoom room in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
            {
                foreach (GaiaWall wall in room.GetWalls())
                {
                    RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wall.GUID);

                    if (wallDto != null)
                    {
                        GameObject wallObj = ShareMethods.GetWall3DGObj(wallDto);
                        AccurateDrawCreateGObj.current.Create3DWall(wall);

                        if (wallObj == null)
                        {
                            setTexWall.Add(wallDto);
                        }
                    }
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DByAsynchronous 7", false);
                bool isDiBan = true;
                RoomDto _room = ShareMethods.GetRoomDtoDataByGUID((room).GUID);
                if (_room.floorTextureID != null && _room.floorTextureID.Length > 0)
                {
                    Products geFloor = CSencesController.Instance.fnGetProducts(_room.floorTextureID, null, null);
                    if (geFloor.proSort == ProduceSortList.defaultDiZhuanID)
                    {
                        isDiBan = false;
                    }
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DByAsynchronous Create3DCeilAndFloor", false);
                AccurateDrawCreateGObj.current.Create3DCeilAndFloor(room, isDiBan);

                //先加载吊顶in地板
                yield return new WaitForEndOfFrame();
                yield return SetChoose3DCeilingFloorTexture(_room);

                if (_room.CeilingPartitionList != null)
                {
                    foreach (CeilingPartitionDto ceilingPartitionDto in _room.CeilingPartitionList)
                    {
                        DrawCeilingPartition.current.RefreshCeilingPartitionMesh(ceilingPartitionDto);
                    }
                    if (_room.CeilingPartitionList.Count > 0)
                    {
                        DrawCeilingPartition.current.setCeilingOpenDrawState(false, false, false);
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 9", false);
        // ProviderType 2 always targets the camera at the program's PointList, whatever the room
        // or call type. Otherwise only a primary call retargets it, using the selected room's
        // outline.
        if (ShareMethods.currentProgramData.ProviderType == 2)
        {
            //如果3D户型要居中显示就在广告传入坐标点
            cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList);
        }
        else if (!isRelationRoom)
        {
            // Each non-null room point becomes a DTO whose y is the point's Z. For example, four
            // corners give four DTOs. When currentRoom is null, or has no points, an empty list is
            // passed to SetCameraTargetPosition.
            List<RoomPointDto> points = new List<RoomPointDto>();
            if (currentRoom != null && currentRoom.GetPoints() != null && currentRoom.GetPoints().Count > 0)
            {
                for (int j = 0; j < currentRoom.GetPoints().Count; j++)
                {
                    GaiaDrawingEnginee.GaiaPoint basePoint = currentRoom.GetPoints()[j];
                    if (basePoint != null)
                    {
                        RoomPointDto pointDto = new RoomPointDto();
                        pointDto.gUID = basePoint.GUID;
                        pointDto.x = basePoint.X;
                        pointDto.y = basePoint.Z;
                        points.Add(pointDto);
                    }
                }

            }
            drawRoomScript.cHouse3D_Set3DCam.SetCameraTargetPosition(points);
        }

        ShareMethods.shareMethods.AddLogStrMessage("Go3D setTexWall", false);
        // Textures only the walls newly built in this call; the nested coroutine finishes before
        // the marks are created. An empty setTexWall is passed through as it is.
        yield return SetAllWallTexture(setTexWall, null);

        ShareMethods.shareMethods.AddLogStrMessage("Go3D  如果选中一个房间 则只加载当前房间的产品", false);

        // The floor and wall mark builders receive currentRoom as it is, which is null in
        // all-rooms mode.
        AccurateDrawCreateGObj.current.createFloorMark3DGobjByRoom(currentRoom);
        AccurateDrawCreateGObj.current.createWallMark3DGobjByRoom(currentRoom, true);

        //云造型里的虚拟门
        if (ShareMethods.currentProgramData.ProviderType == 2)
        {
            // Double-face attachments are created here only for ProviderType 2; other provider
            // types get them later through the per-wall door, window and hole loops, in
            // single-room mode only.
            AccurateDrawCreateGObj.current.createDoubleFaceAttachment3DGobjByRoom(currentRoom);
        }


        ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 创建所有房间的地标", false);
        // _currentRoomDto stays null in all-rooms mode. That skips product and opening creation
        // below and also the AdWall related-room block at the end.
        RoomDto _currentRoomDto = null;
        if (currentRoom != null)//如果是单个房间 
        {
            //--------生成产品----------
            ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 如果是单个房间,创建房间中的家具等物体.", false);
            _currentRoomDto = ShareMethods.GetRoomDtoDataByGUID((currentRoom).GUID);

            // The group level is set to 3D before any 3D group nodes are looked up or added in the
            // product loop.
            GroupController.Instance.setGroupLevel3D();



            ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3DByAsynchronous 刷新及创建3d组的节点", false);
            // Decides for every non-deleted product whether it belongs to the current room, then
            // builds or re-parents its 3D object. coordinate is split on '_' and its first two
            // parts are parsed as plan x and y; for example, "1.5_2_0" gives the point (1.5, 2).
            foreach (RoomProductDto roomProductDto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (roomProductDto == null || roomProductDto.DeleteStatus == 1)
                {
                    continue;
                }
                string[] locListP = roomProductDto.coordinate.Split('_');
                string roomIn = string.Empty;


                HouseGroupProduct roomProductDtoGroup = null;
                HouseGroupProduct roomProductDtoParnetGroup = null;
                // For a product in a group that also has a level-1 parent group, the room comes
                // from the parent group's coordinate and is written to both groups. All products
                // under that parent therefore resolve to the same room.
                GroupController.Instance.GetProductInGroupAndLevel1Group(roomProductDto.gUID, out roomProductDtoGroup, out roomProductDtoParnetGroup);

                if (roomProductDtoGroup != null && roomProductDtoParnetGroup != null)
                {
                    string[] locListA = roomProductDtoParnetGroup.coordinate.Split('_');
                    Vector2 rpPoslocAP = new Vector2(float.Parse(locListA[0]), float.Parse(locListA[1]));
                    roomIn = ShareMethods.GetLoactionInRoomInside_dilitech(rpPoslocAP);

                    roomProductDtoParnetGroup.RoomDtoGUID = roomIn;
                    roomProductDtoGroup.RoomDtoGUID = roomIn;
                }
                else
                {
                    // An ungrouped product already stored as belonging to the current room keeps
                    // that room without a geometric test. Any other product is located by its own
                    // coordinate.
                    if (roomProductDto.RoomDtoGuid == _currentRoomDto.gUID)
                    {
                        roomIn = roomProductDto.RoomDtoGuid;
                    }
                    else
                    {
                        Vector2 rpPosloc = new Vector2(float.Parse(locListP[0]), float.Parse(locListP[1]));
                        roomIn = ShareMethods.GetLoactionInRoomInside_dilitech(rpPosloc);
                    }
                }

                bool isBel = false;
                if (roomIn == _currentRoomDto.gUID)
                {
                    isBel = true;
                }

                //墙上物体
                if (roomProductDto.wallGUID != null && roomProductDto.wallGUID.Length > 5)
                {
                    string wallid = roomProductDto.wallGUID.Split('_')[0];
                    if (_currentRoomDto.WallGUIDList.Contains(wallid))
                    {
                        isBel = true;
                    }
                }

                if (isBel)
                {
                    // The product GUID is added to the room's list at most once, and the product's
                    // RoomDtoGuid is overwritten with the current room.
                    if (!_currentRoomDto.RoomProductDtoGUIDList.Contains(roomProductDto.gUID))
                    {
                        _currentRoomDto.RoomProductDtoGUIDList.Add(roomProductDto.gUID);
                    }

                    roomProductDto.RoomDtoGuid = _currentRoomDto.gUID;
                    GameObject temObj = ShareMethods.GetProductGObj(roomProductDto.gUID);

                    if (temObj != null)
                    {
                        if (roomProductDtoGroup == null)
                        {
                            // Assigning transform.parent keeps the world pose, so after parenting
                            // to houseAnchor the localPosition is the object's position in anchor
                            // space. Its x and y are taken as the plan point, and the original
                            // parent is restored straight after.
                            GameObject floorhuxingParent = temObj.transform.parent.gameObject;
                            temObj.transform.parent = GlobalObject.houseAnchor.transform;
                            Vector2 moveLastPos = new Vector2(temObj.transform.localPosition.x, temObj.transform.localPosition.y);

                            temObj.transform.parent = floorhuxingParent.transform;

                            // When TriangleInPolygonOuter returns true for the current room's
                            // walls, the product moves to the first other non-deleted room for
                            // which it returns false. It is then removed from the current room's
                            // list. In either case, found or not, the continue skips 3D creation
                            // for it in this pass.
                            if (ShareMethods.TriangleInPolygonOuter(_currentRoomDto.WallGUIDList, moveLastPos))
                            {
                                for (int j = 0; j < ShareMethods.currentProgramData.RoomList.Count; j++)
                                {
                                    RoomDto room = ShareMethods.currentProgramData.RoomList[j];
                                    if (room == null || room.DeleteStatus == 1 || room.gUID == _currentRoomDto.gUID)
                                        continue;

                                    if (!ShareMethods.TriangleInPolygonOuter(room.WallGUIDList, moveLastPos))
                                    {
                                        roomProductDto.RoomDtoGuid = room.gUID;
                                        if (!room.RoomProductDtoGUIDList.Contains(roomProductDto.gUID))
                                        {
                                            room.RoomProductDtoGUIDList.Add(roomProductDto.gUID);
                                        }
                                        if (_currentRoomDto.RoomProductDtoGUIDList.Contains(roomProductDto.gUID))
                                        {
                                            _currentRoomDto.RoomProductDtoGUIDList.Remove(roomProductDto.gUID);
                                        }
                                        break;
                                    }
                                }
                                continue;
                            }
                        }
                    }

                    // Products for which CheckRoomProductIsPinHua returns true are not added to
                    // the used-product list.
                    if (!ShareMethods.shareMethods.CheckRoomProductIsPinHua(roomProductDto))
                        ShareMethods.shareMethods.addProToUsed(roomProductDto.productID);

                    // Only grouped products that already have a 3D object are re-parented here;
                    // ungrouped ones with an existing 3D object are left untouched.
                    if (ShareMethods.GetProduct3DGObj(roomProductDto.gUID) != null)
                    {
                        GameObject temOob = ShareMethods.GetProduct3DGObj(roomProductDto.gUID);
                        if (roomProductDtoGroup != null)
                        {
                            if (GroupController.Instance.getGroupNodeObjIn3D(roomProductDtoGroup.GUID) == null)
                            {
                                GroupController.Instance.addGroupParentNodeIn3D(roomProductDtoGroup);
                            }

                            // Assigning the parent changes localScale to keep the world scale, so
                            // the earlier local scale is saved and restored. Plan x and y, divided
                            // by exceptNum, become local x and z, and marginFloor / exceptNum
                            // becomes the height. For example, "300_450" with marginFloor 80 and
                            // an exceptNum of 100 gives (3, 0.8, 4.5).
                            Vector3 curScale3 = temOob.transform.localScale;
                            GameObject tem3DGobj = GroupController.Instance.getGroupNodeObjIn3D(roomProductDtoGroup.GUID);
                            temOob.transform.parent = tem3DGobj.transform;
                            temOob.transform.localPosition = new Vector3(float.Parse(locListP[0]) / ShareMethods.exceptNum, (float)(roomProductDto.marginFloor / 1f) / ShareMethods.exceptNum, float.Parse(locListP[1]) / ShareMethods.exceptNum);
                            temOob.transform.localScale = curScale3;
                            Model3DLayer.setModel3DDefaultLayer(temOob, roomProductDto.isMiniVersion);
                            ChangeProduct.Instance.MirrorOverturn(roomProductDto.FlipStatus, temOob, true, false);
                        }

                    }
                    else
                    {
                        //加饰品饰品高度设置
                        Products temP = CSencesController.Instance.fnGetProducts(roomProductDto.productID, null, null);

                        if (temP.ModelList.Count > 0)
                        {
                            // When the saved model differs from the product's first model, that
                            // model is fetched and put in slot 0. A missing MakeupID ("0" or null)
                            // takes the model's first makeup if it has one. In every other case,
                            // the makeup list is replaced by the single saved MakeupID.
                            if (temP.ModelList[0].ID != roomProductDto.ModelID && roomProductDto.ModelID != "0")
                            {
                                ProductModels productModels = CSencesController.Instance.fnGetProductModels(roomProductDto.ModelID);
                                bool isSet = true;
                                if (roomProductDto.MakeupID == null || roomProductDto.MakeupID == "0")
                                {
                                    if (productModels.ModelMakeUPList.Count > 0)
                                    {
                                        isSet = false;
                                        roomProductDto.MakeupID = productModels.ModelMakeUPList[0].ID;
                                    }

                                }

                                if (isSet)
                                {
                                    productModels.ModelMakeUPList = new List<ProductModelTextures>();
                                    productModels.ModelMakeUPList.Add(CSencesController.Instance.fnGetProductModelTextures(roomProductDto.MakeupID));
                                }
                                temP.ModelList[0] = productModels;
                            }
                            else
                            {
                                // When the model matches, only the makeup is swapped, and only
                                // when the first makeup differs from a saved non-"0" MakeupID.
                                if (temP.ModelList[0].ModelMakeUPList.Count > 0 && temP.ModelList[0].ModelMakeUPList[0].ID != roomProductDto.MakeupID && roomProductDto.MakeupID != "0")
                                {
                                    temP.ModelList[0].ModelMakeUPList.Clear();
                                    temP.ModelList[0].ModelMakeUPList.Add(CSencesController.Instance.fnGetProductModelTextures(roomProductDto.MakeupID));
                                }
                            }
                        }


                        // Decoration products, with proSort equal to defaultShiPinID, are recorded
                        // once per product GUID so their height can be set after loading, near the
                        // end of this method.
                        if (temP.proSort == ProduceSortList.defaultShiPinID && !ShareMethods.shareMethods.willDownloadedShiPin.ContainsKey(roomProductDto.gUID))
                        {
                            ShareMethods.shareMethods.willDownloadedShiPin.Add(roomProductDto.gUID, temP);
                        }

                        DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(roomProductDto, temP);
                    }
                }
            }

            // Doors, windows and holes are handled per wall of the current room. Product-based
            // ones are started with StartCoroutine and are not awaited, so this method continues
            // while they load.
            List<RoomWallDto> crtWall = ShareMethods.shareMethods.getCurrentRoomAllWallData(_currentRoomDto);
            ShareMethods.shareMethods.AddLogStrMessage("Go3D  create 3D door win", false);
            if (crtWall != null)
            {
                for (int i = 0; i < crtWall.Count; i++)
                {
                    if (crtWall[i].WallDoorList != null && crtWall[i].WallDoorList.Count > 0)
                    {
                        for (int j = 0; j < crtWall[i].WallDoorList.Count; j++)
                        {
                            RoomWallDoorDto roomWallDoorDto = crtWall[i].WallDoorList[j];

                            if (roomWallDoorDto == null || roomWallDoorDto.DeleteStatus == 1)
                                continue;

                            // Go3DIsCreateDoorWin is a member that this method never clears, so an
                            // opening already handled by any earlier call is skipped. The GUID is
                            // recorded before the existence checks below, so it is not attempted
                            // again even when those checks skip creation.
                            if (Go3DIsCreateDoorWin.Contains(roomWallDoorDto.gUID))
                            {
                                continue;
                            }
                            Go3DIsCreateDoorWin.Add(roomWallDoorDto.gUID);


                            // Engine-default doors are built from the matching double-face
                            // attachment, and only when no object named GUID + "_3D" exists.
                            // Product doors need the same name check before their loading
                            // coroutine is started.
                            if (roomWallDoorDto.isGaiaDefault)
                            {
                                DoubleFaceAttachment _imgDFA = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(roomWallDoorDto.gUID);
                                if (_imgDFA != null && GameObject.Find(_imgDFA.GUID + "_3D") == null)
                                {
                                    AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_imgDFA);
                                }
                            }
                            else if (GameObject.Find(roomWallDoorDto.gUID + "_3D") == null)
                            {
                                ShareMethods.shareMethods.addProToUsed(roomWallDoorDto.doorProductID);
                                Products productDto = CSencesController.Instance.fnGetProducts(roomWallDoorDto.doorProductID, null, null);
                                StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(roomWallDoorDto, null, productDto, null));
                            }
                        }
                    }

                    if (crtWall[i].WallWindowList != null && crtWall[i].WallWindowList.Count > 0)
                    {
                        for (int j = 0; j < crtWall[i].WallWindowList.Count; j++)
                        {
                            RoomWallWindowDto roomWallWindowDto = crtWall[i].WallWindowList[j];

                            if (roomWallWindowDto == null || roomWallWindowDto.DeleteStatus == 1)
                                continue;

                            if (Go3DIsCreateDoorWin.Contains(roomWallWindowDto.gUID))
                            {
                                continue;
                            }
                            Go3DIsCreateDoorWin.Add(roomWallWindowDto.gUID);

                            if (roomWallWindowDto.isGaiaDefault)
                            {
                                DoubleFaceAttachment _imgDFA = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(roomWallWindowDto.gUID);
                                if (_imgDFA != null && GameObject.Find(_imgDFA.GUID + "_3D") == null)
                                {
                                    // A Double-type window is rebuilt only when no GUID + "_3D1"
                                    // object exists. Any "_3D1", "_3D2" or "_3D3" objects found
                                    // are destroyed immediately before
                                    // create3DDoubleFaceAttachment; other attachment types are
                                    // created directly.
                                    if (_imgDFA.Type == GaiaDrawingEnginee.Attachment.AttachmentType.Double)
                                    {
                                        if (GameObject.Find(_imgDFA.GUID + "_3D1") == null)
                                        {
                                            GameObject img1 = GameObject.Find(_imgDFA.GUID + "_3D1");
                                            GameObject img2 = GameObject.Find(_imgDFA.GUID + "_3D2");
                                            GameObject img3 = GameObject.Find(_imgDFA.GUID + "_3D3");
                                            UnityEngine.Object.DestroyImmediate(img1);
                                            UnityEngine.Object.DestroyImmediate(img2);
                                            UnityEngine.Object.DestroyImmediate(img3);

                                            AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_imgDFA);
                                        }
                                    }
                                    else
                                    {
                                        AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_imgDFA);
                                    }
                                }

                            }
                            else
                            {
                                // A product window is passed as the second argument of
                                // CreateDoorWinBoxIn3D, with the door argument null.
                                ShareMethods.shareMethods.addProToUsed(roomWallWindowDto.doorProductID);
                                Products productDto = CSencesController.Instance.fnGetProducts(roomWallWindowDto.doorProductID, null, null);
                                StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(null, roomWallWindowDto, productDto, null));
                            }
                        }
                    }


                    if (crtWall[i].WallHoleList != null && crtWall[i].WallHoleList.Count > 0)
                    {
                        for (int j = 0; j < crtWall[i].WallHoleList.Count; j++)
                        {
                            RoomWallHoleDto wallHoleDto = crtWall[i].WallHoleList[j];

                            if (wallHoleDto == null || wallHoleDto.DeleteStatus == 1)
                                continue;

                            if (Go3DIsCreateDoorWin.Contains(wallHoleDto.gUID))
                            {
                                continue;
                            }
                            Go3DIsCreateDoorWin.Add(wallHoleDto.gUID);


                            if (wallHoleDto.isGaiaDefault)
                            {
                                //2d里面搞的墙洞是这个。
                                DoubleFaceAttachment _imgDFA = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID(wallHoleDto.gUID);
                                if (_imgDFA != null && GameObject.Find(_imgDFA.GUID + "_3D") == null)
                                {
                                    AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(_imgDFA);
                                }
                            }
                            else
                            {
                                // Product holes are marked as used and started through
                                // CreateHoleLoadingBoxIn3D, which is also not awaited.
                                ShareMethods.shareMethods.addProToUsed(wallHoleDto.doorProductID);
                                Products productDto = CSencesController.Instance.fnGetProducts(wallHoleDto.doorProductID, null, null);

                                StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleLoadingBoxIn3D(wallHoleDto, productDto));

                            }


                        }
                    }



                    //墙上的自定义图片
                    foreach (HouseUsedCustomImage customImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
                    {
                        // Custom images with State 1 are skipped. Those attached to this wall and
                        // having a gUID longer than five characters are created one after another,
                        // because each CreateCustomImageTo3D is yielded before the next starts.
                        if (customImage.State == 1)
                        {
                            continue;
                        }
                        if (customImage.WallGUID == crtWall[i].gUID)
                        {

                            if (customImage.gUID != null && customImage.gUID.Length > 5)
                            {
                                yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(customImage, true);
                            }
                        }
                    }

                    // RefulshYaoXian runs for each wall after that wall's openings and custom
                    // images have been started or created.
                    DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(crtWall[i]);
                }
            }


            //房间里的客户自定义图片
            ShareMethods.shareMethods.AddLogStrMessage("Go3D HouseUsedCustomImage", false);
            foreach (HouseUsedCustomImage customImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (customImage.State == 1)
                {
                    continue;
                }
                // Room-level custom images are matched when their WallGUID contains the room's
                // gUID as a substring, and each is awaited in turn.
                if (customImage.WallGUID.Contains(_currentRoomDto.gUID))
                {
                    yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(customImage, true);
                }
            }


            //创建boda线
            ShareMethods.shareMethods.AddLogStrMessage("Go3D createCurrentRoomBoDaXian", false);
            // createCurrentRoomBoDaXian runs after all walls, openings and images have been
            // processed; isLoadHouseFromData is reset right after.
            createCurrentRoomBoDaXian(_currentRoomDto, true);

            isLoadHouseFromData = false;

            //有饰品没下载，下载完应该刷新下高度
            if (ShareMethods.shareMethods.willDownloadedShiPin != null && ShareMethods.shareMethods.willDownloadedShiPin.Count > 0)
            {
                ShareMethods.shareMethods.AddLogStrMessage("进入3D完成 房间内产品下载完成后，饰品全部刷新下高度", false);
                foreach (string gUID in ShareMethods.shareMethods.willDownloadedShiPin.Keys)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.setShiPinHeightOrBedding(ShareMethods.shareMethods.willDownloadedShiPin[gUID], gUID);
                }
                ShareMethods.shareMethods.AddLogStrMessage("进入3D完成 房间内产品下载完成后，饰品全部刷新下高度 end", false);
            }
        }


        // The drawing engine's redo and undo stacks are cleared on every call, primary or related.
        AccurateDrawCreateGObj.current.drawingEnginee.ClearRedoUndoStacks();

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DByAsynchronous GO3D完成", false);

        // Only a primary single-room call with ProviderType 1, outside HomeMode, loads
        // neighbouring rooms. Nested calls pass isRelationRoom true, so they cannot start further
        // nested calls.
        if (ShareMethods.currentProgramData.ProviderType == 1 && !isRelationRoom && _currentRoomDto != null && AppCurrentMode != AppMode.HomeMode)
        {
            List<DoubleFaceAttachment> allWallDoubleFaceAttachmentList = currentRoom.getCurRoomAllDoubleFaceAttachment();

            //如果是广告图的虚拟墙，这个墙连接的另一个房间的墙也要声明出来，只有墙，地板不出来
            foreach (DoubleFaceAttachment _doubleFace in allWallDoubleFaceAttachmentList)
            {
                if (_doubleFace.Type != AttachmentType.AdWall)
                {
                    continue;
                }
                if (_doubleFace.faceWall != null && _doubleFace.faceWall.Room != null)
                {
                    RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(_doubleFace.faceWall.Room.GUID);
                    if (roomDto != null && roomDto.gUID != currentRoom.GUID)
                    {
                        // Each neighbouring room behind an AdWall, on either the face or the back
                        // side, is added to dontRenderRoom at most once. It is then loaded by a
                        // nested coroutine that is started but not awaited. The current room
                        // itself is never added.
                        if (!dontRenderRoom.Contains(roomDto))
                        {
                            dontRenderRoom.Add(roomDto);
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DByAsynchronous _doubleFace.faceWall.Room = " + _doubleFace.faceWall.Room, false);
                        StartCoroutine(AccurateDrawGo3DByAsynchronous(_doubleFace.faceWall.Room, true));
                    }
                }
                if (_doubleFace.backWall != null && _doubleFace.backWall.Room != null)
                {
                    RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(_doubleFace.backWall.Room.GUID);
                    if (roomDto != null && roomDto.gUID != currentRoom.GUID)
                    {
                        if (!dontRenderRoom.Contains(roomDto))
                        {
                            dontRenderRoom.Add(roomDto);
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DByAsynchronous _doubleFace.backWall.Room = " + _doubleFace.backWall.Room, false);
                        StartCoroutine(AccurateDrawGo3DByAsynchronous(_doubleFace.backWall.Room, true));
                    }
                }
            }
        }


        // These flags are set when this call reaches its end, which can be before the nested
        // related-room coroutines started above have finished.
        load2DOrGo3DScene = true;
        drawRoomScript.setDontRenderRoom(true);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DByAsynchronous 进入3D完成", false);
    }
    #endregion
}
