/*
 * Rebuilds the 3D home scene from ShareMethods.currentProgramData as one coroutine. It clears old
 * room objects and resets the scene and camera, then builds walls, floors and ceilings with their
 * textures. Next it collects product, model and makeup IDs from room products and from wall doors,
 * windows and holes, and looks them up in batches. Each room product is then either repositioned
 * or queued for loading. It then works one wall at a time (openings, custom images,
 * RefulshYaoXian, wall texture) and finishes with room-level custom images, baseboards and camera
 * setup. Go3DIsCreateDoorWin, DownloadManage.TotalProduct and willDownloadedShiPin are shared with
 * other code, and the method must be run with StartCoroutine because it yields on nested
 * coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// home模式下进入3D场景
    /// </summary>
    private IEnumerator Go3DByHomeMode()
    {
        // The drag arrow is closed before the scene is rebuilt; the null check lets this run when
        // no arrow exists yet.
        if (ShareMethods.shareMethods.my3DDragArrow != null)
        {
            ShareMethods.shareMethods.my3DDragArrow.openOrCloseDragArrow(false);
        }
        DownloadManage.downloadManage.addDownloadTimerStr("begin Go3DByHomeMode timer = " + ShareMethods.GetCurTime());
        mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.StartTime);
        // Objects of every live room are cleared first. Rooms that are null or have DeleteStatus 1
        // are skipped here and in every later loop, so deleted data never reaches the 3D scene.
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room == null || room.DeleteStatus == 1) continue;
            ClearOtherRoomObj(room, null, false);
        }
        // Emptied so the door/window/hole loop near the end starts fresh; that loop adds each
        // created opening's gUID here and skips any gUID already present.
        Go3DIsCreateDoorWin.Clear();
        CUserInterface.fnSetLoading("1");
        //房间和墙壁还有地板数据创建
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode begin");
        // The mode is set before any building starts, so code called below sees HomeMode.
        AppCurrentMode = AppMode.HomeMode;
        //自动摆正摄像机位置并居中
        cHouse3D_Set3DCam.SetCameraTargetPosition(
            ShareMethods.currentProgramData.PointList, 2800f);
        //3D场景清空数据
        Go3DScript.Go3DSetDefault(false);
        // Timer checkpoints StartTime, CheckOne, CheckTwo, CheckThree and EndTime bracket the main
        // phases of this method.
        mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.CheckOne);

        //墙壁创建
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create walls");
        Go3DScript.Go3DCreateWall(ShareMethods.currentProgramData.WallList);

        //房间地板创建
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create floor");
        // This first pass collects distinct room GUIDs and non-empty floor texture IDs so the
        // floor products can be fetched in one batch call. roomGUIDs is reused at the end to match
        // custom images to rooms.
        List<string> floorTextureIDs = new List<string>();
        List<string> roomGUIDs = new List<string>();
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room == null || room.DeleteStatus == 1) continue;
            if (!roomGUIDs.Contains(room.gUID))
            {
                roomGUIDs.Add(room.gUID);
            }
            if (!string.IsNullOrEmpty(room.floorTextureID) 
                && !floorTextureIDs.Contains(room.floorTextureID))
            {
                floorTextureIDs.Add(room.floorTextureID);
            }
        }
        //获取所有贴图信息
        Dictionary<string, Products> floorTextureDic = CSencesController.Instance.fnGetProductsByIDs(floorTextureIDs);
        foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            if (_room == null || _room.DeleteStatus == 1) continue;
            // isDiBan stays true unless the floor texture resolves to a product whose proSort is
            // the default floor tile sort. A room with no floor texture ID, or with one missing
            // from floorTextureDic, still gets the floor object.
            bool isDiBan = true;
            if (!string.IsNullOrEmpty(_room.floorTextureID)
                && floorTextureDic.ContainsKey(_room.floorTextureID))
            {
                Products floorTexturePro = floorTextureDic[_room.floorTextureID];
                //如果是默认地砖     不生成地板Texture3d
                if (floorTexturePro != null && floorTexturePro.proSort == ProduceSortList.defaultDiZhuanID)
                {
                    isDiBan = false;
                }
            }
            cHouse3D.Create3DCeilAndFloor(_room, isDiBan);
            //设置房间的模板纹理
            yield return SetChoose3DCeilingFloorTexture(_room);
            // The empty-list fallback lets a room whose CeilingPartitionList is null skip the loop
            // instead of throwing.
            foreach (CeilingPartitionDto _cpDto in _room.CeilingPartitionList ?? new List<CeilingPartitionDto>())
            {
                //设置天花板的位置（离地格）
                DrawCeilingPartition.current.RefreshCeilingPartitionMesh(_cpDto);
            }
            // The ceiling drawing state is switched off only for rooms that actually have
            // partitions.
            if (_room.CeilingPartitionList != null && _room.CeilingPartitionList.Count > 0)
            {
                DrawCeilingPartition.current.setCeilingOpenDrawState(false, false, false);
            }
        }

        mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.CheckTwo);
        //墙壁模版贴图铺设
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create Wall Texture");
        // This is the first texture pass over every wall; each wall is textured again later, after
        // its doors, windows and holes are built.
        yield return SetAllWallTexture(ShareMethods.currentProgramData.WallList);

        //设置组合层级为3D
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode set GroupLevel3D");
        // Groups switch to their 3D level before products are placed, because placement below
        // looks up and creates group parent nodes in 3D.
        GroupController.Instance.setGroupLevel3D();

        //获取所有商品列表
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode get ids");
        // Three distinct-ID lists feed the batch lookups below. Door, window and hole product IDs
        // are also added to proIDs, so one proDic serves both room products and wall openings.
        List<string> proIDs = new List<string>();
        List<string> proModelIDs = new List<string>();
        List<string> proTextureIDs = new List<string>();
        foreach (RoomProductDto product in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (product == null || product.DeleteStatus == 1) continue;
            if (!string.IsNullOrEmpty(product.productID) && !proIDs.Contains(product.productID))
            {
                proIDs.Add(product.productID);
            }
            if (!string.IsNullOrEmpty(product.ModelID) && !proModelIDs.Contains(product.ModelID))
            {
                proModelIDs.Add(product.ModelID);
            }
            if (!string.IsNullOrEmpty(product.MakeupID) && !proTextureIDs.Contains(product.MakeupID))
            {
                proTextureIDs.Add(product.MakeupID);
            }
        }
        foreach (RoomWallDto wall in ShareMethods.currentProgramData.WallList)
        {
            if (wall == null || wall.DeleteStatus == 1) continue;
            //遍历添加门、窗、洞的产品ID 
            if (wall.WallDoorList != null && wall.WallDoorList.Count > 0)
            {
                for (int j = 0; j < wall.WallDoorList.Count; j++)
                {
                    RoomWallDoorDto item = wall.WallDoorList[j];
                    if (item == null || item.DeleteStatus == 1) continue;
                    if (!string.IsNullOrEmpty(item.doorProductID)
                        && !proIDs.Contains(item.doorProductID))
                    {
                        proIDs.Add(item.doorProductID);
                    }
                }
            }
            if (wall.WallWindowList != null && wall.WallWindowList.Count > 0)
            {
                for (int j = 0; j < wall.WallWindowList.Count; j++)
                {
                    RoomWallWindowDto item = wall.WallWindowList[j];
                    if (item == null || item.DeleteStatus == 1) continue;
                    // Windows and holes also keep their product ID in a field named doorProductID.
                    if (!string.IsNullOrEmpty(item.doorProductID)
                        && !proIDs.Contains(item.doorProductID))
                    {
                        proIDs.Add(item.doorProductID);
                    }
                }
            }
            if (wall.WallHoleList != null && wall.WallHoleList.Count > 0)
            {
                for (int j = 0; j < wall.WallHoleList.Count; j++)
                {
                    RoomWallHoleDto item = wall.WallHoleList[j];
                    if (item == null || item.DeleteStatus == 1) continue;
                    if (!string.IsNullOrEmpty(item.doorProductID)
                       && !proIDs.Contains(item.doorProductID))
                    {
                        proIDs.Add(item.doorProductID);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode DB get pro");
        Dictionary<string, Products> proDic = CSencesController.Instance.fnGetProductsByIDs(proIDs);
        Dictionary<string, ProductModels> proModelDic = CSencesController.Instance.fnGetProductModelsByIDs(proModelIDs);
        // Makeup IDs are passed as one comma-joined string, so IDs "a" and "b" become "a,b"; the
        // other two lookups take lists.
        Dictionary<string, ProductModelTextures> proTextureDic = CSencesController.Instance.fnGetProductModelTexturesListProductIDs(string.Join(",", proTextureIDs.ToArray()));

        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode get download pro");
        // TotalProduct is cleared and then replaced by room products that exist in proDic but have
        // no 3D object yet.
        DownloadManage.downloadManage.TotalProduct.Clear();
        List<string> guids = new List<string>();
        foreach (RoomProductDto product in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (product == null || product.DeleteStatus == 1) continue;
            if (ShareMethods.GetProduct3DGObj(product.gUID) == null &&
                proDic.ContainsKey(product.productID) &&
                !guids.Contains(product.productID))
            {
                //如果3D场景中没有存在对应的模型，需要判断是否需要下载对应的模型
                guids.Add(product.gUID);
            }
        }
        // TotalProduct now refers to the guids list itself, so the door and window Add calls
        // further down extend this same list.
        DownloadManage.downloadManage.TotalProduct = guids;

        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode gui zao ni");
        // These two dictionaries are keyed by product ID. They gather every room product of a
        // guiZaoNi product together with one Products instance, so one loading box call per
        // product is made after the main loop.
        Dictionary<string, List<RoomProductDto>> guiZaoNiShangPinList
            = new Dictionary<string, List<RoomProductDto>>();
        Dictionary<string, Products> guiZaoNiShangPinProList 
            = new Dictionary<string, Products>();

        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create pro");
        foreach (RoomProductDto roomPro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomPro == null || roomPro.DeleteStatus == 1) continue;
            // Only room products that carry a RoomDtoGuid are handled; the others are left
            // untouched.
            if (roomPro.RoomDtoGuid != null)
            {
                GameObject go = ShareMethods.GetProductGObj(roomPro.gUID);
                if (go != null)
                {
                    HouseGroupProduct inGroupProduct = null;
                    HouseGroupProduct inLevel1Group = null;
                    GroupController.Instance.GetProductInGroupAndLevel1Group(roomPro.gUID, out inGroupProduct, out inLevel1Group);
                    //判断商品是否在1层组内
                    if (inGroupProduct == null)
                    {   //如果不是放在组内的产品，保存坐标轴
                        GameObject parentObj = go.transform.parent.gameObject;
                        go.transform.parent = GlobalObject.houseAnchor.transform;
                        Vector2 goPos = new Vector2(go.transform.localPosition.x, go.transform.localPosition.y);
                        go.transform.parent = parentObj.transform;
                    }
                }
                if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(roomPro) == false)
                {
                    ShareMethods.shareMethods.addProToUsed(roomPro.productID);//记录项目中使用的商品ID    用于加载项目时判断下载商品
                }
                // willDiuQiPro becomes true only for wall-category products whose wallGUID still
                // resolves (deleted walls included) to a wall marked DeleteStatus 1. Such a
                // product is marked deleted, its existing 3D object is destroyed, and it is not
                // queued for loading. An empty wallGUID or an unknown wall leaves the product as
                // it is.
                bool willDiuQiPro = false;
                if (wallCategorys.Contains(roomPro.categoryID.ToString())
                    || modelingWallCategorys.Contains(roomPro.categoryID.ToString()))
                {
                    if (!string.IsNullOrEmpty(roomPro.wallGUID))
                    {
                        //自动检测归属于墙壁的产品，再次检测归属的墙壁是否还存在
                        RoomWallDto wall = ShareMethods.GetWallDataByGUIDContainDelete(roomPro.wallGUID);
                        if (wall != null && wall.DeleteStatus == 1)
                        {
                            willDiuQiPro = true;
                        }
                    }
                }
                if(willDiuQiPro)
                {
                    roomPro.DeleteStatus = 1;
                }
                // An existing 3D object is repositioned in place; otherwise a loading box is
                // created below, but only when the product is known in proDic and not discarded.
                if (ShareMethods.GetProduct3DGObj(roomPro.gUID) != null)
                {
                    GameObject goObj = ShareMethods.GetProduct3DGObj(roomPro.gUID);
                    HouseGroupProduct inGroupProduct = null;
                    HouseGroupProduct inLevel1Group = null;
                    GroupController.Instance.GetProductInGroupAndLevel1Group(roomPro.gUID, out inGroupProduct, out inLevel1Group);
                    // Grouped products are parented under their group's 3D node, and that node is
                    // created on demand.
                    if (inGroupProduct != null)
                    {
                        if (GroupController.Instance.getGroupNodeObjIn3D(inGroupProduct.GUID) == null)
                        {
                            //如果3层没有创建 需要创建
                            GroupController.Instance.addGroupParentNodeIn3D(inGroupProduct);
                        }
                        // Scale and rotation are saved before reparenting and restored after.
                        // Unity's parent setter keeps world values and so changes the local ones.
                        Vector3 _vector3 = goObj.transform.localScale;
                        Quaternion _quaternion = goObj.transform.localRotation;
                        GameObject groupParent = GroupController.Instance.getGroupNodeObjIn3D(inGroupProduct.GUID);
                        goObj.transform.parent = groupParent.transform;
                        //组合内的坐标 需要转换
                        string[] strCoordinate = roomPro.coordinate.Split('_');
                        goObj.transform.localPosition = new Vector3(float.Parse(strCoordinate[0]) / ShareMethods.exceptNum, (float)roomPro.marginFloor / ShareMethods.exceptNum, float.Parse(strCoordinate[1]) / ShareMethods.exceptNum);
                        goObj.transform.localScale = _vector3;
                        goObj.transform.localRotation = _quaternion;
                        Model3DLayer.setModel3DDefaultLayer(goObj, roomPro.isMiniVersion, true);
                        ChangeProduct.Instance.MirrorOverturn(roomPro.FlipStatus, goObj, true, false);
                    }
                    else
                    {
                        string[] strCoordinate = roomPro.coordinate.Split('_');
                        float _x = float.Parse(strCoordinate[0]);
                        float _z = float.Parse(strCoordinate[1]);
                        // Ungrouped objects use the same "x_z" / marginFloor / exceptNum
                        // conversion, but relative to their current parent.
                        goObj.transform.localPosition = new Vector3(_x / ShareMethods.exceptNum, (float)roomPro.marginFloor / ShareMethods.exceptNum, _z / ShareMethods.exceptNum);
                        // Default-video-sort products are registered in willDownloadedShiPin under
                        // the room product's gUID before their point and rotation are set.
                        if (proDic.ContainsKey(roomPro.productID) && willDiuQiPro == false)
                        {
                            Products pro = proDic[roomPro.productID];
                            if (pro.proSort == ProduceSortList.defaultShiPinID)
                            {
                                ShareMethods.shareMethods.willDownloadedShiPin.Add(roomPro.gUID, pro);
                            }
                            DownloadAndCreateAssect.downloadAndCreateAssect.Set3DGObjPointAndRotation(pro, roomPro, goObj);
                        }
                        if (willDiuQiPro && goObj != null)
                        {
                            // DestroyImmediate removes the discarded object at once rather than at
                            // the end of the frame.
                            MonoBehaviour.DestroyImmediate(goObj);    //从3D场景删除踢脚线
                        }
                    }
                }
                else if (proDic.ContainsKey(roomPro.productID) && willDiuQiPro == false)
                {
                    // The Newtonsoft.Json round trip yields a separate Products object, so the
                    // model and makeup swaps below never change proDic.
                    Products pro = Newtonsoft.Json.JsonConvert.DeserializeObject<Products>(Newtonsoft.Json.JsonConvert.SerializeObject(proDic[roomPro.productID]));
                    if (pro.ModelList.Count > 0)
                    {
                        // The room product uses a model other than the product's first one, and
                        // "0" means no choice was made. The chosen model replaces ModelList[0] on
                        // this room product's copy of the proDic entry, so a later room product
                        // with the same product ID starts from the product's own models.
                        if (pro.ModelList[0].ID != roomPro.ModelID && roomPro.ModelID != "0")
                        {
                            if (proModelDic.ContainsKey(roomPro.ModelID))
                            {
                                // The model is copied the same way, so replacing its
                                // ModelMakeUPList leaves proModelDic unchanged.
                                ProductModels proModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ProductModels>(Newtonsoft.Json.JsonConvert.SerializeObject(proModelDic[roomPro.ModelID]));
                                // When the room product has no makeup (null or "0") and the model
                                // has makeups, the model's first makeup ID is written back to
                                // roomPro and hadGetMakeup turns false, so the model keeps its
                                // full makeup list. Otherwise a makeup found in proTextureDic
                                // becomes the model's only entry.
                                bool hadGetMakeup = true;
                                if (roomPro.MakeupID == null || roomPro.MakeupID == "0")
                                {
                                    if (proModel.ModelMakeUPList.Count > 0)
                                    {
                                        hadGetMakeup = false;
                                        roomPro.MakeupID = proModel.ModelMakeUPList[0].ID;
                                    }
                                }
                                if (hadGetMakeup && roomPro.MakeupID != null && proTextureDic.ContainsKey(roomPro.MakeupID))
                                {
                                    proModel.ModelMakeUPList = new List<ProductModelTextures>();
                                    proModel.ModelMakeUPList.Add(proTextureDic[roomPro.MakeupID]);
                                }
                                pro.ModelList[0] = proModel;
                            }
                            else if (string.IsNullOrEmpty(roomPro.ModelID))
                            {
                                //如果没有该模型ID 取默认值
                                roomPro.ModelID = pro.ModelList[0].ID;
                                if (string.IsNullOrEmpty(roomPro.MakeupID) && pro.ModelList[0].ModelMakeUPList.Count > 0)
                                {
                                    roomPro.MakeupID = pro.ModelList[0].ModelMakeUPList[0].ID;
                                }

                            }
                        }
                        else if (pro.ModelList[0].ModelMakeUPList.Count > 0 && pro.ModelList[0].ModelMakeUPList[0].ID != roomPro.MakeupID
                            && roomPro.MakeupID != "0" && roomPro.MakeupID != null && proTextureDic.ContainsKey(roomPro.MakeupID))
                        {
                            //模型一致 皮肤不一致 那么替换模型皮肤
                            pro.ModelList[0].ModelMakeUPList.Clear();
                            pro.ModelList[0].ModelMakeUPList.Add(proTextureDic[roomPro.MakeupID]);
                        }
                    }

                    // Video products are recorded for creation after loading. The ContainsKey
                    // check avoids the exception Dictionary.Add throws on a duplicate gUID.
                    if (pro.proSort == ProduceSortList.defaultShiPinID)
                    {
                        //如果产品是视频 需要记录一下 等待加载完后统一创建
                        if (!ShareMethods.shareMethods.willDownloadedShiPin.ContainsKey(roomPro.gUID))
                        {
                            ShareMethods.shareMethods.willDownloadedShiPin.Add(roomPro.gUID, pro);
                        }
                    }

                    // guiZaoNi products are only collected here and built in the loop after this
                    // one; all other products get a loading box right away.
                    if (pro.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
                    {
                        //归墙柜产品特别处理
                        if (guiZaoNiShangPinList.ContainsKey(pro.ID))
                        {
                            guiZaoNiShangPinList[pro.ID].Add(roomPro);
                        }
                        else
                        {
                            List<RoomProductDto> guiZaoNiProList = new List<RoomProductDto>();
                            guiZaoNiProList.Add(roomPro);
                            guiZaoNiShangPinList.Add(pro.ID, guiZaoNiProList);
                        }
                        // The first copy seen for each product ID becomes the representative
                        // Products passed to CreateGuiZaoNiProLoadingBox.
                        if (!guiZaoNiShangPinProList.ContainsKey(pro.ID))
                        {
                            guiZaoNiShangPinProList.Add(pro.ID, pro);
                        }
                        DownloadAndCreateAssect.downloadAndCreateAssect.allWallGuiZaoNiChanPin.Add(roomPro);
                    }
                    else
                    {
                        //创建模型加载框
                        DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(roomPro, pro);
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create guizaoni");
        // The two dictionaries are always filled together, so every key here also exists in
        // guiZaoNiShangPinProList.
        foreach (string key in guiZaoNiShangPinList.Keys)
        {
            List<RoomProductDto> guiZaoNiProList = guiZaoNiShangPinList[key];
            Products guiPro = guiZaoNiShangPinProList[key];
            DownloadAndCreateAssect.downloadAndCreateAssect.CreateGuiZaoNiProLoadingBox(guiZaoNiProList, guiPro, true);
        }

        mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.CheckThree);
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create door win hole");
        //门、窗、洞单项创建
        for (int i = 0; i < ShareMethods.currentProgramData.WallList.Count; i++)
        {
            RoomWallDto _w = ShareMethods.currentProgramData.WallList[i];
            if (_w == null || _w.DeleteStatus == 1) continue;
            if (ShareMethods.currentProgramData.WallList[i].WallDoorList != null
                && ShareMethods.currentProgramData.WallList[i].WallDoorList.Count > 0)
            {
                for (int j = 0; j < ShareMethods.currentProgramData.WallList[i].WallDoorList.Count; j++)
                {
                    RoomWallDoorDto cCreateDoor = ShareMethods.currentProgramData.WallList[i].WallDoorList[j];
                    if (cCreateDoor == null || cCreateDoor.DeleteStatus == 1) continue;
                    // The gUID check keeps an opening from being created twice, even if it appears
                    // in more than one wall's list.
                    if (Go3DIsCreateDoorWin.Contains(cCreateDoor.gUID))
                    {
                        continue;
                    }
                    else
                    {
                        Go3DIsCreateDoorWin.Add(cCreateDoor.gUID);
                        // isGaiaDefault openings are built directly, with only the matching
                        // argument of create3DDoubleFaceAttachment non-null. Other openings are
                        // built only when their product is in proDic.
                        if (cCreateDoor.isGaiaDefault)
                        {
                            AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(cCreateDoor, null, null);
                        }
                        else if (proDic.ContainsKey(cCreateDoor.doorProductID))
                        {
                            ShareMethods.shareMethods.addProToUsed(cCreateDoor.doorProductID);
                            Products cD3ProDto = proDic[cCreateDoor.doorProductID];
                            // Door and window product IDs are appended to TotalProduct (the guids
                            // list above); holes at the next step are not added.
                            DownloadManage.downloadManage.TotalProduct.Add(cD3ProDto.ID);
                            yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(cCreateDoor, null, cD3ProDto, null);
                        }
                    }

                }
            }
            if (ShareMethods.currentProgramData.WallList[i].WallWindowList != null
                && ShareMethods.currentProgramData.WallList[i].WallWindowList.Count > 0)
            {
                for (int j = 0; j < ShareMethods.currentProgramData.WallList[i].WallWindowList.Count; j++)
                {
                    RoomWallWindowDto cCreateWin = ShareMethods.currentProgramData.WallList[i].WallWindowList[j];
                    if (cCreateWin == null || cCreateWin.DeleteStatus == 1) continue;
                    if (Go3DIsCreateDoorWin.Contains(cCreateWin.gUID))
                    {
                        continue;
                    }
                    else
                    {
                        Go3DIsCreateDoorWin.Add(cCreateWin.gUID);
                        if (cCreateWin.isGaiaDefault)
                        {
                            AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(null, cCreateWin, null);
                        }
                        else if (proDic.ContainsKey(cCreateWin.doorProductID))
                        {
                            ShareMethods.shareMethods.addProToUsed(cCreateWin.doorProductID);
                            Products cD3ProDto = proDic[cCreateWin.doorProductID];
                            DownloadManage.downloadManage.TotalProduct.Add(cD3ProDto.ID);
                            yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(null, cCreateWin, cD3ProDto, null);
                        }
                    }

                }
            }
            if (ShareMethods.currentProgramData.WallList[i].WallHoleList != null
                && ShareMethods.currentProgramData.WallList[i].WallHoleList.Count > 0)
            {
                for (int j = 0; j < ShareMethods.currentProgramData.WallList[i].WallHoleList.Count; j++)
                {
                    RoomWallHoleDto cCreateHole = ShareMethods.currentProgramData.WallList[i].WallHoleList[j];
                    if (cCreateHole == null || cCreateHole.DeleteStatus == 1) continue;
                    if (Go3DIsCreateDoorWin.Contains(cCreateHole.gUID))
                    {
                        continue;
                    }
                    else
                    {
                        Go3DIsCreateDoorWin.Add(cCreateHole.gUID);
                        if (cCreateHole.isGaiaDefault)
                        {
                            AccurateDrawCreateGObj.current.create3DDoubleFaceAttachment(null, null, cCreateHole);
                        }
                        else if (proDic.ContainsKey(cCreateHole.doorProductID))
                        {
                            ShareMethods.shareMethods.addProToUsed(cCreateHole.doorProductID);
                            Products cD3ProDto = proDic[cCreateHole.doorProductID];
                            yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleLoadingBoxIn3D(cCreateHole, cD3ProDto);
                        }
                    }
                }
            }

            //创建自定义贴图
            foreach (HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (item == null || item.State == 1) continue;
                if (item.WallGUID == ShareMethods.currentProgramData.WallList[i].gUID 
                    && item.gUID != null && item.gUID.Length > 5)
                {
                    yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(item, true);
                }
            }

            //创建完一面墙，立刻创建包脚线
            DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(ShareMethods.currentProgramData.WallList[i], true);

            // A one-element list lets SetAllWallTexture retexture just this wall now that its
            // openings exist.
            List<RoomWallDto> walls = new List<RoomWallDto>();
            walls.Add(ShareMethods.currentProgramData.WallList[i]);
            //set 一次模版贴图
            yield return DrawRoomScript.drawRoomScript.SetAllWallTexture(walls);
        }

        //创建完毕后 根据房间查找对应自定义贴图
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create House Used Custom Image");
        // This second pass matches images by the part of WallGUID before the first '_'. For
        // example, "roomA_1" is created when "roomA" is among the collected room GUIDs.
        foreach (HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (item == null || item.State == 1) continue;
            if (roomGUIDs.Contains(item.WallGUID.Split('_')[0]))
            {
                yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(item, true);
            }
        }


        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode create bo da xian");
        //创建包脚线
        Go3DScript.Go3DCreateBoDaXian(ShareMethods.currentProgramData.RoomList);

        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode set shi pin height");
        Go3DScript.Go3DSetShiPinHeight();

        // These flags are set only after the whole scene has been built.
        load2DOrGo3DScene = true;
        ShareMethods.shareMethods.AddLogStrMessage("Go3DByHomeMode 222222");
        CSencesController.Instance.IsLock3D = true;
        // The orbit camera's current IdealDistance is handed to the camera scale panel as its
        // initial value, together with the arguments 1 and 20.
        float nowIdealDistance = GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().IdealDistance;
        UIBaseManger.GetWindow<SetCameraScalePanel>().SetInitValue(nowIdealDistance, 1f, 20f);
        mySendLogController.createU3DBirdEyeViewTimeLog(sendLogCheckNum.EndTime);
    }
}
