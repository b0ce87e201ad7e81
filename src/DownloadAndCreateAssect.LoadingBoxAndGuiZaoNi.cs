/*
 * Deletes the currently selected scene item and creates wall-covering products, with the shared
 * dictionaries tracking each item's state. loadingBoxs maps a GUID to a kind string, and
 * DeleteLoadingBox uses that kind to choose how to mark the data deleted. The same GUID is then
 * cleared from the 2D, 3D and waiting dictionaries. Creation runs in stages:
 * CreateProductGZNDataWithAllWall builds the data, CreateGuiZaoNiProLoadingBox makes placeholder
 * boxes and requests the download, and the CreateGuiZaoNiShangPin3DGobj coroutine later replaces
 * the placeholders with real objects. The extension class lets the dictionaries be cleared and
 * recoloured without checking first whether a key exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public partial class DownloadAndCreateAssect : MonoBehaviour {
    /// <summary>
    /// Removes whatever currentChooseBox names. It marks the backing data deleted, or clears a
    /// texture, then destroys every placeholder and scene object registered under that key.
    /// </summary>
    public void DeleteLoadingBox()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteLoadingBox start", false);
        // A null or empty selection does nothing beyond the start and end log lines.
        if (currentChooseBox != null && currentChooseBox.Length > 0)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteLoadingBox 1", false);
            String deleteKey = currentChooseBox;

            // 3D object names carry suffixes, so the key is cut back to the data GUID in 3D mode.
            // For example, "abc_3D" becomes "abc" and "abc_Floor_3D" becomes "abc_Floor". In 2D
            // mode the key is used unchanged.
            if (deleteKey.Contains("_3D") && ShareMethods.is3D)
            {
                string[] temp = deleteKey.Split('_');
                if (deleteKey.Contains("_Floor"))
                {
                    deleteKey = temp[0] + "_" + temp[1];

                }
                else
                {
                    deleteKey = temp[0];

                }
            }

            // A key that loadingBoxs does not know skips both the kind handling and all
            // placeholder cleanup below.
            if (loadingBoxs.ContainsKey(deleteKey))
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteLoadingBox 2", false);
                // The stored kind string picks the handler. A kind with no case here goes straight
                // to the common cleanup after the switch.
                switch (loadingBoxs[deleteKey])
                {
                    // Deleting a group cascades: the group itself, every sub-group, and every
                    // product under it are marked deleted, and each product's 2D and 3D boxes are
                    // destroyed.
                    case "zuhe":
                        HouseGroupProduct rootGroup = null;
                        HouseGroupProduct thisGroup = null;
                        //根据此GUID找到组合和其根组合
                        GroupController.Instance.GetProductInGroupAndLevel1Group(deleteKey, out rootGroup, out thisGroup);
                        //如果不为空
                        if (thisGroup != null)
                        {
                            //设置为可删
                            thisGroup.DeleteStatus = 1;
                            //得到其所有子组合给孙子
                            List<HouseGroupProduct> zhList = GroupController.Instance.GetGroupSubGroups(thisGroup);
                            //循环子组合
                            foreach (var zh in zhList)
                            {
                                //如果不为空
                                if (zh != null)
                                {
                                    //设置其为可删
                                    zh.DeleteStatus = 1;
                                }
                            }
                            //得到此组合所有的下属产品的GUID
                            List<string> subProducts = GroupController.Instance.GetGroupAllSubProduct(thisGroup);
                            //循环这些产品
                            for (int i = 0; i < subProducts.Count; i++)
                            {
                                //可删除
                                RoomProductDto deleteD = ShareMethods.GetProductDataByGUID(subProducts[i]);
                                // GUIDs with no matching product data are skipped.
                                if (deleteD != null)
                                {
                                    //设置其为可删
                                    deleteD.DeleteStatus = 1;
                                    //销毁此产品的2D和3D模型
                                    _2DLoadingBoxDic.Destroy(deleteD.gUID);
                                    _3DLoadingBoxDic.Destroy(deleteD.gUID);
                                    // For a product in this category, the linked bedding's
                                    // BeddingGUID is nulled so it no longer points at the deleted
                                    // product.
                                    if (deleteD.categoryID == 3175)
                                    {
                                        //如果是床
                                        if (deleteD.BeddingGUID != null && deleteD.BeddingGUID.Length > 5)
                                        {
                                            //如果床上还有床品
                                            RoomProductDto beddingD = ShareMethods.GetProductDataByGUID(deleteD.BeddingGUID);
                                            if (beddingD != null)
                                            {
                                                //则把床品中所属的床的GUID删掉
                                                beddingD.BeddingGUID = null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // A floor is not removed. Only its texture ID and the floor texture's
                    // ProductID are cleared, so the room stays.
                    case "floor":
                        RoomDto deleteF = ShareMethods.GetRoomDtoDataByGUID(deleteKey);
                        if (deleteF != null)
                        {
                            deleteF.floorTextureID = string.Empty;
                            deleteF.FloorTex.ProductID = string.Empty;
                        }
                        break;
                    // The item found through this fenqu GUID is only flagged deleted.
                    case "bodaxianfenqu":
                        BoDaXianDto deleteBoDaXian = ShareMethods.shareMethods.getBoDaXianDtoByFenquGUID(deleteKey);
                        if (deleteBoDaXian != null)
                        {
                            deleteBoDaXian.DeleteStatus = 1;
                        }
                        break;
                    // As with the floor, the ceiling is reset by clearing its texture ID.
                    case "ceiling":
                        RoomDto deleteC = ShareMethods.GetRoomDtoDataByGUID(deleteKey);
                        if (deleteC != null)
                        {
                            deleteC.ceilingTextureID = string.Empty;
                        }
                        break;
                    // Side A and side B of a wall have separate texture IDs, so each kind clears
                    // just its own side.
                    case "wall_a":
                        RoomWallDto deleteWA = ShareMethods.GetWallDataByGUID(deleteKey);
                        if (deleteWA != null)
                        {
                            deleteWA.WallmeshATextureID = string.Empty;
                        }
                        break;
                    case "wall_b":
                        RoomWallDto deleteWB = ShareMethods.GetWallDataByGUID(deleteKey);
                        if (deleteWB != null)
                        {
                            deleteWB.WallmeshBTextureID = string.Empty;
                        }
                        break;
                    // The yaoxian item is looked up by fenqu GUID and flagged deleted, in the same
                    // way as the bodaxian case.
                    case "yaoxian":
                        YaoXianDto yaoxiandto = ShareMethods.shareMethods.getYaoXianDtoByFenquGUID(deleteKey);
                        if (yaoxiandto != null)
                        {
                            yaoxiandto.DeleteStatus = 1;
                        }
                        break;
                    // The product is flagged deleted and its GUID is also removed from the
                    // comma-separated Products lists of its direct group and of its level-1 root
                    // group.
                    case "product":
                        RoomProductDto deletePro = ShareMethods.GetProductDataByGUID(deleteKey);
                        if (deletePro != null)
                        {
                            deletePro.DeleteStatus = 1;
                            //如果是产品先在根组合中删除
                            HouseGroupProduct rootH = null;
                            HouseGroupProduct thisH = null;
                            GroupController.Instance.GetProductInGroupAndLevel1Group(deletePro.gUID, out rootH, out thisH);
                            // Rebuilds the list without the deleted GUID. For example, "a,b,c"
                            // minus b gives "a,c", and a list holding only b becomes the empty
                            // string.
                            if (thisH != null && thisH.Products != null && thisH.Products.Length > 0)
                            {
                                string[] rootProducts = thisH.Products.Split(',');
                                // Products is emptied first so the loop below can rebuild it from
                                // the first kept entry.
                                thisH.Products = string.Empty;
                                List<string> curPros = new List<string>();
                                for (int j = 0; j < rootProducts.Length; j++)
                                {
                                    if (rootProducts[j] == deletePro.gUID) continue;
                                    curPros.Add(rootProducts[j]);
                                }
                                // Joins the kept GUIDs with commas. The first entry is assigned
                                // and later ones are appended with a leading comma.
                                for (int k = 0; k < curPros.Count; k++)
                                {
                                    if (k == 0)
                                    {
                                        thisH.Products = curPros[0];
                                    }
                                    else
                                    {
                                        thisH.Products += "," + curPros[k];
                                    }
                                }
                            }
                            // The same filtering is applied to the root group. If root and direct
                            // group are the same object, this pass finds nothing left to remove.
                            if (rootH != null && rootH.Products != null && rootH.Products.Length > 0)
                            {
                                string[] rootProducts = rootH.Products.Split(',');
                                rootH.Products = string.Empty;
                                List<string> curPros = new List<string>();
                                for (int j = 0; j < rootProducts.Length; j++)
                                {
                                    if (rootProducts[j] == deletePro.gUID) continue;
                                    curPros.Add(rootProducts[j]);
                                }
                                for (int k = 0; k < curPros.Count; k++)
                                {
                                    if (k == 0)
                                    {
                                        rootH.Products = curPros[0];
                                    }
                                    else
                                    {
                                        rootH.Products += "," + curPros[k];
                                    }
                                }
                            }
                        }
                        break;
                    // After the door is flagged, its wall's mesh is regenerated through
                    // CreateWinAndDoorWallMesh. Windows and holes below follow the same pattern.
                    case "door":
                        RoomWallDoorDto deleteDoor = ShareMethods.searchDoorFromData(deleteKey, false);
                        if (deleteDoor != null)
                        {
                            deleteDoor.DeleteStatus = 1;
                            RoomWallDto fW = ShareMethods.GetWallDataByGUID(deleteDoor.wallGUID);
                            if (fW != null)
                                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(fW);
                        }
                        break;
                    case "window":
                        RoomWallWindowDto deleteWin = ShareMethods.searchWindowFromData(deleteKey, false);
                        if (deleteWin != null)
                        {
                            deleteWin.DeleteStatus = 1;
                            RoomWallDto fW = ShareMethods.GetWallDataByGUID(deleteWin.wallGUID);
                            if (fW != null)
                                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(fW);
                        }
                        break;
                    case "hole":
                        RoomWallHoleDto deleteHole = ShareMethods.searchHoleFromData(deleteKey, false);
                        if (deleteHole != null)
                        {
                            deleteHole.DeleteStatus = 1;
                            RoomWallDto fW = ShareMethods.GetWallDataByGUID(deleteHole.wallGUID);
                            if (fW != null)
                            {
                                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(fW);
                            }
                        }
                        break;
                }

                // tempKey is the text before the first underscore, so "abc_Floor" also clears
                // entries stored under "abc". Both forms are removed from each dictionary.
                string tempKey = deleteKey.Split('_')[0];
                if (_2DLoadingBoxDic.ContainsKey(deleteKey))
                {
                    _2DLoadingBoxDic.Destroy(deleteKey);
                }
                if (_2DLoadingBoxDic.ContainsKey(tempKey))
                {
                    _2DLoadingBoxDic.Destroy(tempKey);
                }
                if (_3DLoadingBoxDic.ContainsKey(deleteKey))
                {
                    _3DLoadingBoxDic.Destroy(deleteKey);
                }
                if (_3DLoadingBoxDic.ContainsKey(tempKey))
                {
                    _3DLoadingBoxDic.Destroy(tempKey);
                }
                if (waitingLoadDic.ContainsKey(tempKey))
                {
                    waitingLoadDic.Destroy(tempKey);
                }
                if (waitingLoadDic.ContainsKey(deleteKey))
                {
                    waitingLoadDic.Destroy(deleteKey);
                }
                // In 3D mode, any door/window 2D object and product object found under the key are
                // destroyed too.
                if (ShareMethods.is3D)
                {
                    GameObject obj = ShareMethods.GetWinAndDoor2DGObj(deleteKey, false);
                    if (obj != null) Destroy(obj);
                    GameObject proObj = ShareMethods.GetProductGObj(deleteKey, null);
                    if (proObj != null) Destroy(proObj);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteLoadingBox end", false);
    }

    //生造厂品创建
    public List<RoomProductDto> CreateProductGZNDataWithAllWall(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, bool isDownloadTex = true)
    {
        // Builds one product record for each target object and returns the list. It returns null
        // when there is no target or when proDto is null.
        ShareMethods.shareMethods.AddLogStrMessage("CreateProductData begin", false);
        List<GameObject> hitObjs = new List<GameObject>();
        // Objects collected during the drag take precedence. curHitObj is used only when that list
        // is empty.
        if (DragProductToU3D.dragProductToU3D.lastoverList.Count > 0)
        {
            foreach (var hitObj in DragProductToU3D.dragProductToU3D.lastoverList)
            {
                hitObjs.Add(hitObj);
            }
        }
        else if (curHitObj != null)
        {
            hitObjs.Add(curHitObj);
        }
        // fnDragProDontAdd is told true when nothing can be added, and false otherwise.
        if (hitObjs.Count == 0 || proDto == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return null;
        }
        else
        {
            CSencesController.Instance.fnDragProDontAdd(false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductGZNDataWithAllWall 11", false);
        List<RoomProductDto> proDatas = new List<RoomProductDto>();
        // Every target gets its own GUID, but all of them share the same coordinate taken from
        // curHitPoint.
        foreach (var hitObj in hitObjs)
        {
            RoomProductDto proData = new RoomProductDto();
            proData.isMiniVersion = proDto.isMiniVersion;
            // The plain material sort is given the colour string "255_255_255".
            if (proDto.proSort == ProduceSortList.defaultGuiZaoNiSuCai)
            {
                proData.guiZaoNiSuCaiColor = "255_255_255";
            }
            //给定新的GUID
            proData.gUID = System.Guid.NewGuid().ToString();//产品GUID
            proData.productID = proDto.ID;
            proData.isUserCreate = proDto.CanUseIn3D;
            proData.productPriceID = proDto.DefaultPriceID + string.Empty;//产品选用价格
            proData.categoryID = proDto.CategoryID;//产品分类
            proData.price = proDto.DefaultFinallyPrice;//产品价格
            proData.RoomDtoGuid = ShareMethods.currentClickRoomGUID;
            //屏幕点击产品的坐标
            Vector2 coord = new Vector2(curHitPoint.x * (ShareMethods.exceptNum), curHitPoint.z * (ShareMethods.exceptNum));
            proData.coordinate = coord.x + "_" + coord.y;
            //生造厂品下，产品没有旋转角度！
            proData.GuiZaoNiAngel = 0;
            proData.setProMarginFloor(0f);
            //如果点击到的对象是墙壁
            if (hitObj.transform.parent != null && hitObj.transform.parent.tag == "WallParent")
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductGZNDataWithAllWall 2", false);
                // The GUID stays in checkPointWallProList until the coroutine has built the
                // product's 3D object.
                checkPointWallProList.Add(proData.gUID);
                //更新产品所属墙壁GUID
                proData.wallGUID = hitObj.transform.parent.name;
                //根据所选墙壁GUID查找墙壁Dto
                RoomWallDto roomWall = ShareMethods.GetWallDataByGUID(proData.wallGUID);
                RoomPointDto start = null;
                RoomPointDto end = null;
                ShareMethods.GetWallBeginAndEndPoint(roomWall, out start, out end);
                // The angle defaults to 0. When both wall endpoints are found, it takes the wall
                // line's angle and the floor margin becomes houseHeight / 10.
                proData.angle = 0d;
                if (start != null && end != null)
                {
                    Vector2 startPos = new Vector2((float)start.x, (float)start.y);
                    Vector2 endPos = new Vector2((float)end.x, (float)end.y);
                    float thisAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(startPos, endPos);
                    proData.angle = thisAngle;
                    proData.setProMarginFloor(ShareMethods.currentProgramData.houseHeight / 10d);
                }
                //根据墙壁、产品Dto铺贴生造厂品
                ChangeProduct.Instance.BespreadGuiZaoNiWithAllWall(roomWall, proData);
                // Only wall hits enter allWallGuiZaoNiChanPin. The coroutine builds objects from
                // that list, so records for non-wall hits get data and a placeholder but no 3D
                // object there.
                allWallGuiZaoNiChanPin.Add(proData);
            }
            //设置此Dto可用
            proData.DeleteStatus = 0;
            //设置Dto的产品朝向
            proData.FlipStatus = "00";

            // Model size and IDs are copied only when downloading, using the first model and its
            // first makeup entry. originalSize is stored as "Length_Weight_Height".
            if (proDto.ModelList != null && proDto.ModelList.Count > 0 && isDownloadTex)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductGZNDataWithAllWall 3", false);
                proData.originalSize = proDto.ModelList[0].Length + "_" + proDto.ModelList[0].Weight + "_" + proDto.ModelList[0].Height;
                if (proDto.ModelList[0].ID != null)
                {
                    proData.ModelID = proDto.ModelList[0].ID.ToString();
                }
                if (proDto.ModelList[0].ModelMakeUPList[0].ID != null)
                {
                    proData.MakeupID = proDto.ModelList[0].ModelMakeUPList[0].ID.ToString();
                }
            }
            // The record joins the program's product list before its room is known, so it is
            // listed even when no room matches.
            ShareMethods.currentProgramData.RoomProductDtoList.Add(proData);
            // The record is assigned to the first non-deleted room for which
            // TriangleInPolygonOuter returns false. If no room qualifies, it keeps
            // currentClickRoomGUID.
            foreach (var room in ShareMethods.currentProgramData.RoomList)
            {
                if (room == null || room.DeleteStatus == 1) continue;
                Vector2 product = new Vector2(coord.x, coord.y);
                if (!ShareMethods.TriangleInPolygonOuter(room.WallGUIDList, product))
                {
                    proData.RoomDtoGuid = room.gUID;
                    if (!room.RoomProductDtoGUIDList.Contains(proData.gUID))
                        room.RoomProductDtoGUIDList.Add(proData.gUID);
                    break;
                }
            }
            proDatas.Add(proData);
        }
        // Placeholders are made for all records at once. A single undo entry then holds the whole
        // list, so one undo covers every wall covered by this drop.
        CreateGuiZaoNiProLoadingBox(proDatas, proDto, isDownloadTex);
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddGuiZaoNi, null, null, null, null, proDatas);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductGZNDataWithAllWall end", false);
        return proDatas;
    }

    /// <summary>
    /// For each record, this places a temporary 2D box at its coordinate and uses that box's
    /// position to create a 3D placeholder. The 2D box is then discarded, and the GUID is
    /// registered for deletion and waiting. At the end it starts one download for the shared
    /// product.
    /// </summary>
    public void CreateGuiZaoNiProLoadingBox(List<RoomProductDto> _proDatas, Products proDto, bool isDownloadTex = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateGuiZaoNiProLoadingBox start", false);
        foreach (var proData in _proDatas)
        {
            // The coordinate must have the "x_y" form written by the creation step.
            float posxFloat = float.Parse(proData.coordinate.Split('_')[0]);
            float posyFloat = float.Parse(proData.coordinate.Split('_')[1]);
            GameObject _2DBox = null;
            GameObject _3DBox = null;
            Vector3 _3DPos = Vector3.zero;

            //产品Dto创建完成，开始绘制缩略图
            _2DBox = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
            Model3DLayer.set2DGObjLayer(_2DBox.transform.GetChild(0).gameObject);
            _2DBox.transform.localPosition = new Vector3(posxFloat, posyFloat, ShareMethods.defaultJiaJu2DZNum);
            // 270 - 360 is -90, so the box is turned -90 degrees about every axis.
            _2DBox.transform.eulerAngles = new Vector3(270 - 360, 270 - 360, 270 - 360);
            float lengthFloat = 0f;
            float weightFloat = 0f;
            //如果Dto属性布匹为真
            if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(proData))
            {
                lengthFloat = float.Parse(proData.realSize.Split('_')[0]) / (ShareMethods.furnitureScale);
                weightFloat = float.Parse(proData.realSize.Split('_')[1]) / (ShareMethods.furnitureScale);
            }
            else if (isDownloadTex && proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                lengthFloat = (int)((proDto.ModelList[0].Length) / (ShareMethods.furnitureScale));
                weightFloat = (int)((proDto.ModelList[0].Weight) / (ShareMethods.furnitureScale));
            }
            else
            {
                lengthFloat = 100;
                weightFloat = 100;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateGuiZaoNiProLoadingBox 1", false);
            // The box height is always 5; only the footprint varies.
            _2DBox.transform.localScale = new Vector3(lengthFloat, 5f, weightFloat);
            _2DBox.name = proData.gUID;
            BoxCollider boxCollider = _2DBox.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(1, 1, 1);
            // Registering the kind as "product" makes DeleteLoadingBox take the product branch for
            // these records.
            if (!loadingBoxs.ContainsKey(proData.gUID))
            {
                loadingBoxs.Add(proData.gUID, "product");
            }
            Vector2 _2DPos = new Vector2(_2DBox.transform.localPosition.x, _2DBox.transform.localPosition.y);
            //加载完成后创建3D产品
            CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, _2DPos, null, out _3DBox, _2DBox.name, (float)proData.marginFloor, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            _3DBox.transform.localScale = new Vector3(1f, 1f, 1f);
            BoxCollider box3dcolder = _3DBox.AddComponent<BoxCollider>();
            box3dcolder.size = new Vector3(1, 1, 1);
            // The 2D box is destroyed immediately instead of at frame end, and it is never added
            // to _2DLoadingBoxDic. Only the 3D placeholder is tracked.
            DestroyImmediate(_2DBox);
            if (!_3DLoadingBoxDic.ContainsKey(proData.gUID))
            {
                _3DLoadingBoxDic.Add(proData.gUID, _3DBox);
            }
            // waitingLoadDic maps the record GUID to its product ID until the coroutine takes it
            // out.
            if (!waitingLoadDic.ContainsKey(proData.gUID))
            {
                waitingLoadDic.Add(proData.gUID, proData.productID);
            }
        }

        //加载完成之后，让2D位置上的缩略图变为绿色
        if (isDownloadTex)
            DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, new DownloadManage.downLoadProductDtoAssetCallback(downloadAssetEnd), null, _proDatas[0].gUID);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateGuiZaoNiProLoadingBox end", false);
    }

    /// <summary>
    /// Runs after the product's asset is downloaded. It walks the pending wall records for this
    /// product and builds a 3D object for each, yielding frames between steps. Records that were
    /// deleted while waiting have only their placeholders removed.
    /// </summary>
    public IEnumerator CreateGuiZaoNiShangPin3DGobj(Products proDto, string waitingGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateGuiZaoNiShangPin3DGobj begin", false);
        Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
        if (proDto != null)
        {

            //下载完成后，获取贴图宽高
            double imgW = 1000;
            double imgH = 1000;
            // Texture width and height for the product are fetched here. They drive the object's
            // default size further down.
            CSencesController.Instance.fnGetTextureWidthHeight(
                        proDto.ID, out imgW, out imgH);
            if (ShareMethods.is3D && proDto != null)
            {
                CSencesController.Instance.fnSetModelLoadStatus(
                    proDto.ID, SourcesLoadStatus.DownloadComplete);
            }

            // The loop walks a copy because records are removed from allWallGuiZaoNiChanPin inside
            // it.
            List<RoomProductDto> allWallGuiZaoNiChanPinTemp = new List<RoomProductDto>(allWallGuiZaoNiChanPin);
            for (int i = allWallGuiZaoNiChanPinTemp.Count - 1; i >= 0; i--)
            {
                RoomProductDto _roomProDto = allWallGuiZaoNiChanPinTemp[i];
                // Only records whose productID matches the downloaded product are handled; the
                // rest wait for their own download.
                if (_roomProDto.productID != proDto.ID) continue;
                string key = _roomProDto.gUID;
                //获取共用属性
                double angle = _roomProDto.angle;
                ShareMethods.shareMethods.AddLogStrMessage("CreateGuiZaoNiShangPin3DGobj _roomProDto!=null", false);
                //从Load字典里删除目标对象
                waitingLoadDic.Remove(key);

                //找到2D、3D缩略图
                GameObject _2DBox = null;
                if (_2DLoadingBoxDic.ContainsKey(key))
                {
                    _2DBox = _2DLoadingBoxDic[key];
                    // The placeholder boxes turn green to show the download has finished.
                    _2DBox.AfterDownloaded();
                }
                GameObject _3DBox = null;
                if (_3DLoadingBoxDic.ContainsKey(key))
                {
                    _3DBox = _3DLoadingBoxDic[key];
                    _3DBox.AfterDownloaded();
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateGuiZaoNiShangPin3DGobj key = " + key, false);
                string cFilpStatus = _roomProDto.FlipStatus;

                //如果Dto被删除则删除缩略图，不生成模型
                if (_roomProDto.DeleteStatus == 1)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateGuiZaoNiShangPin3DGobj _roomProDto.DeleteStatus == 1", false);
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateGuiZaoNiShangPin3DGobj Destroy 111 key = " + key, false);
                    _2DLoadingBoxDic.Destroy(key);
                    _3DLoadingBoxDic.Destroy(key);
                    loadingBoxs.Destroy(key);
                }
                else
                {
                    //产品未被删除则生成产品
                    ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create ! isPinhua", false);
                    //默认床品位置为产品位置，偏移值为0
                    Vector3 _beddingPos = new Vector3(0, 0, 0);
                    //循环变量的模型文件地址
                    string url = null;
                    if (proDto != null && proDto.ModelList != null && proDto.ModelList.Count > 0)
                    {
                        url = proDto.ModelList[0].U3DFileUrl;//获取变量模型地址
                    }
                    //获取产品所在墙的Dto
                    RoomWallDto _roomWall = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                    // Every record is built from the same prefab. It needs a first child
                    // containing "Furniture_XNT" and "Furniture01", and the Find call below
                    // depends on that.
                    GameObject _3DGObj = Instantiate(GlobalObject.GuiZaoNiSuCai);//初始化3D产品
                    Model3DLayer.setModel3DDefaultLayer(_3DGObj, true, false);
                    GameObject subObj = _3DGObj.transform.GetChild(0).gameObject;
                    GameObject xnt = subObj.transform.Find("Furniture_XNT").transform.gameObject;
                    _3DGObj.tag = "Furniture";
                    Model3DLayer.setModel3DDefaultLayer(subObj, true, false);
                    subObj.tag = "Furniture";
                    Model3DLayer.setModel3DDefaultLayer(xnt, true, false);
                    xnt.tag = "Furniture";

                    if (_3DGObj != null)
                    {
                        ShareMethods.ModificationObjCollider(subObj, proDto.isMiniVersion);
                        // The info component links the object back to this record GUID and to the
                        // downloaded product.
                        FurnitureInfo3D furInfo3D = xnt.GetComponentInChildren<FurnitureInfo3D>();
                        if (furInfo3D != null)
                        {
                            furInfo3D.myType = FurnitureType.Product;
                            furInfo3D.myProGUID = _roomProDto.gUID;
                            furInfo3D.myProSort = proDto.proSort;
                            furInfo3D.furniture = _3DGObj;
                            furInfo3D.dtoParms = proDto;
                            RoomProductDto curRoomProDto = furInfo3D.GetMyProductDto();
                            int _tempTexWidth = 1;
                            int _tempTexHeight = 1;
                            // The texture pixel size is converted to millimetres, and originalSize
                            // becomes "width_1000_height".
                            ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(null, (int)imgW, (int)imgH, 2800, out _tempTexWidth, out _tempTexHeight);
                            _roomProDto.originalSize = _tempTexWidth + "_" + 1000 + "_" + _tempTexHeight;
                            allWallGuiZaoNiChanPin.Remove(_roomProDto);
                            string[] originalSizes = _roomProDto.originalSize.Split('_');
                            string[] realSizes = _roomProDto.realSize.Split('_');
                            float lengthFloat = 0;
                            float highFloat = 0;
                            float weightFloat = 0;
                            // A realSize with three parts wins. Otherwise the texture size is used
                            // with a height of 1000. For example, "2400_10_2800" gives scale (2.4,
                            // 0.01, 2.8), because millimetres are divided by 1000.
                            if (realSizes.Length == 3)
                            {
                                float.TryParse(realSizes[0], out lengthFloat);
                                float.TryParse(realSizes[1], out highFloat);
                                float.TryParse(realSizes[2], out weightFloat);
                            }
                            else
                            {
                                lengthFloat = _tempTexWidth;
                                highFloat = 1000;
                                weightFloat = _tempTexHeight;
                            }
                            float _scaleX = lengthFloat / 1000f;
                            float _scaleY = highFloat / 1000f;
                            float _scaleZ = weightFloat / 1000f;
                            GameObject furnitureGameObj = ShareMethods.GetSubGameObjectBySubName(_3DGObj.transform.GetChild(0).gameObject, "Furniture01");
                            furnitureGameObj.transform.localScale = new Vector3(_scaleX, _scaleY, _scaleZ);
                            GameObject xntGObj = ShareMethods.GetSubGameObjectBySubName(_3DGObj.transform.GetChild(0).gameObject, "Furniture_XNT");
                            xntGObj.transform.localScale = new Vector3(_scaleX, _scaleY, _scaleZ);
                            _3DGObj.transform.localScale = new Vector3(1f, 1f, 1f);
                            // parentWall is set only when the wall GUID is longer than 5
                            // characters and the wall data exists.
                            if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5 && _roomWall != null)
                            {
                                furInfo3D.parentWall = ShareMethods.GetWallGObj(_roomWall);
                            }
                        }
                        // The "_3D" suffix is the one DeleteLoadingBox strips in 3D mode to get
                        // back to this GUID.
                        _3DGObj.name = _roomProDto.gUID + "_3D";
                        //根据2D的生造厂品缩略图位置在3D中设置其父物体的位置
                        yield return 0;
                        float posxFloat = 0;
                        float posyFloat = 0;
                        float.TryParse(_roomProDto.coordinate.Split('_')[0], out posxFloat);
                        float.TryParse(_roomProDto.coordinate.Split('_')[1], out posyFloat);
                        // This undoes the exceptNum scaling applied at creation. The object's
                        // height is marginFloor over exceptNum.
                        float posX = posxFloat / (ShareMethods.exceptNum);//长度
                        float posY = posyFloat / (ShareMethods.exceptNum);//宽度
                        _3DGObj.transform.localPosition = new Vector3(posX, 0, posY);
                        _3DGObj.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x, (float)_roomProDto.marginFloor / (ShareMethods.exceptNum), _3DGObj.transform.localPosition.z);
                        // The object is moved 0.005 along its local forward axis. The stored
                        // coordinate is then rewritten from the moved position, so it includes the
                        // offset.
                        _3DGObj.transform.Translate(Vector3.forward * 0.005f);
                        _roomProDto.coordinate = (_3DGObj.transform.localPosition.x * (ShareMethods.exceptNum)) + "_" + (_3DGObj.transform.localPosition.z * (ShareMethods.exceptNum));
                        Set3DGObjPointAndRotation(proDto, _roomProDto, _3DGObj, false);
                        // Plain material objects have their first child's rotation reset to zero.
                        if (proDto.proSort == ProduceSortList.defaultGuiZaoNiSuCai)
                        {
                            double proRotaAngle = _roomProDto.GuiZaoNiAngel;
                            _3DGObj.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
                        }
                        // The object has no parent when it is positioned, and assigning the parent
                        // property keeps world position. The position set above therefore holds
                        // under furniturePanel.
                        _3DGObj.transform.parent = GlobalObject.furniturePanel.transform;
                        // Wall products rename Furniture01 to FurnitureDefault, build their mesh
                        // over the wall, and create their sub-textures.
                        if (proDto.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
                        {
                            GameObject curGObj3D = ShareMethods.GetSubGameObjectBySubName(_3DGObj.transform.GetChild(0).gameObject, "Furniture01");
                            curGObj3D.name = "FurnitureDefault";
                            _roomWall = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                            ShareMethods.shareMethods.createGuiZaoNiShangPinMesh(_roomWall, _roomProDto, _3DGObj, false);
                            EditSculptureFurredCeiling.Instance.CreateGuiZaoNiShangPinSubTex(proDto, _roomProDto);
                            EditSculptureFurredCeiling.Instance.create3DGObjSubTex(_roomProDto, _3DGObj, true);
                        }
                        // Texture loading for the finished object runs as a separate coroutine.
                        StartCoroutine(CHouse3D_DragObject.current.DownLoadTexture(_3DGObj, proDto));

                        ShareMethods.shareMethods.AddLogStrMessage("CreateGuiZaoNiShangPin3DGobj Destroy 222 key = " + key, false);
                        //删除缩略图
                        _3DLoadingBoxDic.Destroy(key);
                        loadingBoxs.Destroy(key);
                    }
                    ShareMethods.shareMethods.setGuiZaoNiLayerByWallGUID(_roomProDto.wallGUID);
                }
                yield return 0;
                // After a frame, the record is taken out of checkPointWallProList.
                if (checkPointWallProList.Contains(_roomProDto.gUID))
                {
                    checkPointWallProList.Remove(_roomProDto.gUID);
                }
            }
        }
        yield return 0;
        temp = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj end", false);
        // The group button state is refreshed once all records are handled.
        ShareMethods.CheckZuHeBtnShowOrHidden();
    }
    /// <summary>
    /// Marks the product loaded and strips the textures from the first child's sub-objects.
    /// Furniture01 is set to white and the other parts to the default colour before sub-textures
    /// are rebuilt.
    /// </summary>
    private void createGuiZaoNiZaoXingQiangOrDiaoDing(Products proDto, RoomProductDto _croomProDto, GameObject _3DGObj)
    {
        CSencesController.Instance.fnSetModelLoadStatus(
            proDto.ID, SourcesLoadStatus.DownloadComplete);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiZaoXingQiangOrDiaoDing start", false);
        if (_3DGObj.transform.childCount > 0)
        {
            GameObject curObj = _3DGObj.transform.GetChild(0).gameObject;
            if (curObj != null)
            {
                int subChildCount = curObj.transform.childCount;
                for (int _cindex = 0; _cindex < subChildCount; _cindex++)
                {
                    if (curObj != null && curObj.transform.GetChild(_cindex) != null)
                    {
                        GameObject curObj3D = curObj.transform.GetChild(_cindex).gameObject;
                        curObj3D.GetComponent<Renderer>().material.mainTexture = null;
                        // Each renderer gets the Diffuse shader with no main texture, so only the
                        // colour set below shows.
                        curObj3D.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
                        if (curObj3D.name == "Furniture01")
                        {
                            curObj3D.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                        }
                        else
                        {
                            curObj3D.GetComponent<Renderer>().material.color = EditSculptureFurredCeiling.Instance.defGuiZaoNiColor;
                        }

                    }
                }
            }
        }
        EditSculptureFurredCeiling.Instance.create3DGObjSubTex(_croomProDto, _3DGObj, false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiZaoXingQiangOrDiaoDing end", false);
    }
}
/// <summary>
/// Dictionary and GameObject helpers that do nothing when a key or renderer is missing, so callers
/// can skip existence checks.
/// </summary>
public static class DownloadBoxExtensions
{
    /// <summary>
    /// Turns the stored object green only when the key exists and its value is not null.
    /// </summary>
    public static void AfterDownload(this Dictionary<string, GameObject> dict, string key)
    {
        if (dict.Keys.Contains(key) && dict[key] != null)
        {
            dict[key].AfterDownloaded();
        }
    }
    /// <summary>
    /// Removing a key that is not present is a no-op.
    /// </summary>
    public static void Destroy(this Dictionary<string, string> dict, string key)
    {
        if (dict.Keys.Contains(key))
        {
            dict.Remove(key);
        }
    }
    /// <summary>
    /// Destroys the stored object if it is not null and then removes the entry. Unity's
    /// GameObject.Destroy takes effect at the end of the frame.
    /// </summary>
    public static void Destroy(this Dictionary<string, GameObject> dict, string key)
    {
        if (dict.Keys.Contains(key))
        {
            if (dict[key] != null)
            {
                GameObject.Destroy(dict[key]);
            }
            dict.Remove(key);
        }
    }
    /// <summary>
    /// Objects without a Renderer are left unchanged. Reading .material gives the renderer its own
    /// material instance, so only this object turns green.
    /// </summary>
    public static void AfterDownloaded(this GameObject gameObject)
    {
        if (gameObject != null && gameObject.GetComponent<Renderer>() != null)
            gameObject.GetComponent<Renderer>().material.color = Color.green;
    }
}
