/*
 * Loads a house-layout solution into the scene as a Unity coroutine and keeps it in the shared
 * static ShareMethods.currentProgramData, which every later step reads and changes in place. When
 * the caller passes solution JSON, the data is parsed and normalised: provider version, heights,
 * GUIDs, deleted child records and wall custom images. Product loading is then prepared, and the
 * 2D and 3D structure is built. Otherwise a new solution object is created; it may be filled from
 * a scanning JSON downloaded by URL, from a default room type, or left for drawing mode. Both
 * paths end with shared steps: a snapshot of the screenshot list, host notifications, iPad texture
 * limits, an optional write of the solution JSON and a refresh of the room-type dictionary. The
 * coroutine yields frames and downloads, so it must be driven by StartCoroutine rather than called
 * directly.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public partial class DrawRoomScript : MonoBehaviour
{

    /// <summary>
    /// 根据当前方案或者打开的方案
    /// 读取方案数据之后的初始化，接着执行Nowdrawing函数
    /// </summary>
    /// <param name="jsonStr"></param>
    public IEnumerator CurrentProgramDataJsonToObject(PlayU3DData playU3DData, bool isDeleteLog, bool writeTempJson = true)
    {
        // Marks the start of the open-solution timing log; the CheckOne, CheckTwo, CheckThree and
        // EndTime marks follow in that order along whichever branch runs, so the logged intervals
        // depend on where each call sits.
        mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.StartTime);
        ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  start");
        
        CUserInterface.fnGetMemoryToIOS();

        #region 防止加载方案数据失败，再去加载默认的数据


        ShareMethods.shareMethods.AddLogStrMessage("ReadJson" );

        // Each category list is filled from the controller's category dictionary only when the
        // list exists and is still empty, so a list populated by an earlier load is kept. Values
        // are comma-separated, e.g. "a,b,c" yields three entries, while an empty value yields a
        // single empty entry because Split keeps it.
        if (CSencesController.Instance != null)
        {
            Dictionary<string, string> keyValueDic = CSencesController.Instance.fnGetAllCategorys();
            if (this.wallCategorys != null && this.wallCategorys.Count == 0 && keyValueDic.ContainsKey("墙壁"))
            {
                string names = keyValueDic["墙壁"];
                string[] strings = names.Split(',');
                this.wallCategorys = new List<string>(strings);
            }

            if (this.floorShiPinCategorys != null && this.floorShiPinCategorys.Count == 0 && keyValueDic.ContainsKey("饰品"))
            {
                string names = keyValueDic["饰品"];
                string[] strings = names.Split(',');
                this.floorShiPinCategorys = new List<string>(strings);
            }

            if (this.aroundTableCategorys != null && this.aroundTableCategorys.Count == 0 && keyValueDic.ContainsKey("环绕桌"))
            {
                string names = keyValueDic["环绕桌"];
                string[] strings = names.Split(',');
                this.aroundTableCategorys = new List<string>(strings);
            }

            if (this.modelingWallCategorys != null && this.modelingWallCategorys.Count == 0 && keyValueDic.ContainsKey("造型墙"))
            {
                string names = keyValueDic["造型墙"];
                string[] strings = names.Split(',');
                this.modelingWallCategorys = new List<string>(strings);
            }
        }

        #endregion

        if (isDeleteLog)
        {
            ShareMethods.shareMethods.DeleteLogFile();
        }

        DrawLineTo2D.current.isGroupAndShowDeleteBtn = true;
        CUserInterface.fnGetTextureQuality();

        // Diagnosis settings and the company range are taken only when data was passed; the
        // new-solution branch below also copes with a null playU3DData.
        if (playU3DData != null)
        {
            ShareMethods.shareMethods.SetDiagnosis(playU3DData.isOpenDiagnosis, playU3DData.diagnosisFolderName);
            UserCompanyRange = playU3DData.UserCompanyRange;  
        }

        mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CheckOne);

        //判断是否有方案数据

        if (playU3DData != null && !string.IsNullOrEmpty(playU3DData.houseLayoutSolutionData))
        {
            DownloadManage.downloadManage.addDownloadTimerStr("begin readjson timer = " + ShareMethods.GetCurTime());

            // On Windows both undo recorders are flagged and a loading panel is opened before
            // parsing starts.
            if (ShareMethods.curDeviceType == MyDeviceType.Windows)
            {
                CHouse2D_UndoAndRedo.isRecordHave2D = true;
                CHous3D_UndoAndRedo.isRecordHave3D = true;

                ZFTools.OpenLoadingPanel("正在加载");
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  1");

            //加载方案名称
            drawRoomScript.setCur2DDisplayScale(0.75f);             //防止移动房间时，节点坐标与物体不同步问题

            AccurateDrawCreateGObj.current.isCreateEnterDoor = false;

            //判断当前方案数据非法

            playU3DData.houseLayoutSolutionData = playU3DData.houseLayoutSolutionData.Replace("Infinity", "0");
            // Both tokens are replaced textually across the whole JSON string before parsing, so
            // Infinity becomes 0 and -Infinity becomes -0; the replacement also changes any string
            // value that happens to contain those words.
            playU3DData.houseLayoutSolutionData = playU3DData.houseLayoutSolutionData.Replace("NaN", "0");

            DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram = true;

            isLoadHouseFromData = true;

            ///////////////////////////////////////////////////////////////////////
            ///////////////以下改变当前加载数据方案数据////////////////////////////
            //////////////////////////////////////////////////////////////////////
            ShareMethods.shareMethods.AddLogStrMessage("ReadJson begin");

            // Parses with LitJson into the shared static object; every later step in this branch
            // works on this instance, so nothing below may run before it is assigned.
            ShareMethods.currentProgramData = LitJson.JsonMapper.ToObject<HouseLayoutSolutionDto>(playU3DData.houseLayoutSolutionData);

            // A stored version of 0 is treated like 1, with basic and provider types forced to 1
            // as well; such solutions are later built through the DrawHouseV2SenseController path
            // instead of the accurate-draw renderer.
            if (ShareMethods.currentProgramData.ProviderVersion == 0 || ShareMethods.currentProgramData.ProviderVersion == 1)
            {
                ShareMethods.currentProgramData.ProviderVersion = 1;
                ShareMethods.currentProgramData.basicsProviderType = 1;
                ShareMethods.currentProgramData.ProviderType = 1;
            }

            // Provider type 2 turns on accurate drawing; this can only happen for versions other
            // than 0 and 1, since the block above forces type 1 for those.
            if (ShareMethods.currentProgramData.ProviderType == 2)
            {
                isAccurateDrawRoom = true;
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  2");

            // A CrashGUID longer than five characters turns on 2D undo recording.
            if (ShareMethods.currentProgramData.CrashGUID != null && ShareMethods.currentProgramData.CrashGUID.Length > 5)
            {
                CHouse2D_UndoAndRedo.isRecordHave2D = true;
            }

            //如果当前方案是当前offline 里面读出来的 需要判断唯一，guid被改变
            if (ShareMethods.currentProgramData.originalGUID == null || ShareMethods.currentProgramData.originalGUID == string.Empty || ShareMethods.currentProgramData.originalGUID.Length <= 0)
            {
                // An empty originalGUID is filled from gUID here, before the ChangeCurDataGUID
                // calls further down, so the value copied is the GUID as it was loaded.
                ShareMethods.currentProgramData.originalGUID = ShareMethods.currentProgramData.gUID;
            }

            // A house height at or below 0.001 is treated as unset and replaced by 2.8.
            if (ShareMethods.currentProgramData.houseHeight <= 0.001f)
            {
                //赋 房间高度默认值
                ShareMethods.currentProgramData.houseHeight = 2.8f;
            }

            foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
            {
                // Rooms without a positive height get the house height times 1000, rounded up;
                // e.g. a house height of 2.8 gives 2800. This runs after the default above, so a
                // zero house height never produces zero-height rooms.
                if (roomDto != null && roomDto.RoomHeight <= 0)
                {
                    roomDto.RoomHeight = Mathf.CeilToInt((float)ShareMethods.currentProgramData.houseHeight*1000f);
                }
            }

            refreshImageData();

            // A SaveStatus of 1 always leads to ChangeCurDataGUID with true; any other status
            // leads to a call with false only when the controller reports that this solution GUID
            // needs fixing.
            if (ShareMethods.currentProgramData.SaveStatus == 1) {

                ChangeCurDataGUID(ShareMethods.currentProgramData, true);
            }
            else
            {
                bool isErrorDataHouse = CSencesController.Instance.fnCheckHouseNeedFixGUID(ShareMethods.currentProgramData.gUID);
                if (isErrorDataHouse)
                {
                    ChangeCurDataGUID(ShareMethods.currentProgramData, false);
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  3");

            // For each live room whose isOpenedSetLight is false, the flag becomes true when the
            // room already has added lights, so rooms saved with lights are marked as having
            // lighting set up.
            foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
            {

                if (room == null || room.DeleteStatus == 1) {
                    continue;
                }

                if (!room.isOpenedSetLight)
                {
                    if (room.addLightList != null && room.addLightList.Count>0)
                    {
                        room.isOpenedSetLight = true;
                    }
                    else
                    {
                        room.isOpenedSetLight = false;
                    }
                }

            }

            // The default-light product GUID list is emptied on every load, so no entries from the
            // saved data carry over.
            ShareMethods.currentProgramData.addedDefLightProGUID.Clear();


            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  4");

            // When Gaia drawing data is present, the drawing engine is started with it; the
            // engine's room list is read again near the end of this branch to decide whether an
            // entrance door is needed.
            if (ShareMethods.currentProgramData.GaiaHouseSolutionDataString != null) {

                AccurateDrawCreateGObj.current.weakupDrawingEnginee(ShareMethods.currentProgramData.GaiaHouseSolutionDataString);
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  5");

            // Returns control to Unity for one frame; the rest of the branch resumes on the next
            // frame.
            yield return 0;

            //当前方案对应的service id
            ShareMethods.currentProgramData.id = playU3DData.houseLayoutSolutionID;

            //删除无效的产品(没有模型和材质的产品删掉)
            if (ShareMethods.currentProgramData.RoomProductDtoList.Count > 0) {

                // Products are walked from the last index down, so RemoveAt does not shift entries
                // that are still to be visited. Null entries are dropped, and a product whose
                // ModelID, MakeupID, realSize and originalSize are all empty is removed from the
                // list.
                for (int i= (ShareMethods.currentProgramData.RoomProductDtoList.Count - 1);i >= 0 ; i--) {
                    RoomProductDto product = ShareMethods.currentProgramData.RoomProductDtoList[i];

                    if (product == null) {
                        ShareMethods.currentProgramData.RoomProductDtoList.RemoveAt(i);
                        continue;
                    }

                    if (product.ModelID == null || product.ModelID == string.Empty) {

                        if (product.MakeupID == null || product.MakeupID == string.Empty) {
                            if (product.realSize == null || product.realSize == string.Empty) {
                                if (product.originalSize == null || product.originalSize == string.Empty) {
                                    ShareMethods.currentProgramData.RoomProductDtoList.Remove(product);
                                } 
                            }

                                
                        }
                    }

                    product.setOldOnProductsGUIDToList();

                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  6");

            //效果图标显示start
            if (ShareMethods.currentProgramData.solutionTextures != null && ShareMethods.currentProgramData.solutionTextures.Count > 0)
            {
                // The host is told to show the render list button when the solution has
                // screenshots and to hide it otherwise.
                CSencesController.Instance.fnSetRenderListButtonStatusToiOS("display");

                List<string> guidStrList = new List<string>();

                foreach (D3ProductScreenshotRelationshipDto soluTexture in ShareMethods.currentProgramData.solutionTextures)
                {
                    if (soluTexture == null) {
                        continue;
                    }

                    // A screenshot without a small image URL contributes its GUID wrapped in
                    // single quotes with any embedded quote doubled. Joined with commas, GUIDs a
                    // and b'c become 'a','b''c', and a null GUID becomes ''.
                    if (soluTexture.SmallImageUrl == null || soluTexture.SmallImageUrl.Length<=0)
                    {
                        string  tempStr = "'" + (soluTexture.gUID ?? string.Empty).Replace("'", "''") + "'";
                        guidStrList.Add(tempStr);
                    }
                }

                if (guidStrList.Count > 0)
                {
                    string param = string.Join(",", guidStrList.ToArray());

                    // The controller answers with a GUID-to-URL map for that list. The second pass
                    // fills SmallImageUrl only for screenshots still missing one whose GUID is in
                    // the map; the others stay empty.
                    Dictionary<string, string> tempResult = CSencesController.Instance.fnGetNoSmallImgHouseImageByGUIDs(param);
                    foreach (D3ProductScreenshotRelationshipDto soluTexture in ShareMethods.currentProgramData.solutionTextures)
                    {
                        if (soluTexture == null)
                        {
                            continue;
                        }

                        if (soluTexture.SmallImageUrl == null || soluTexture.SmallImageUrl.Length <= 0)
                        {
                            if (tempResult.ContainsKey(soluTexture.gUID))
                            {
                                soluTexture.SmallImageUrl = tempResult[soluTexture.gUID];
                            }
                        }
                    }
                }
            }
            else
            {
                CSencesController.Instance.fnSetRenderListButtonStatusToiOS("hide");
            }
            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CheckTwo);


            // Screenshots with a non-negative cloud render ID and progress below 100 are collected
            // as renders still in progress.
            List<D3ProductScreenshotRelationshipDto> _renderingImage = new List<D3ProductScreenshotRelationshipDto>();
            //效果图标显示end
            foreach (D3ProductScreenshotRelationshipDto tempSa in ShareMethods.currentProgramData.solutionTextures)
            {
                if (tempSa == null) {
                    continue;
                }

                if (tempSa.CloudRenderID >= 0 && tempSa.CloudRenderProgress < 100)
                {
                    _renderingImage.Add(tempSa);
                }
            }

            if (_renderingImage.Count > 0)
            {
                // Every collected task ID is added to ClickPhotoPanel's list. Only a nonzero ID,
                // and only while a RenderImagePanel window exists, is also registered with that
                // panel, becomes its current GUID and starts status polling from the saved
                // progress.
                foreach (D3ProductScreenshotRelationshipDto tempSa in _renderingImage)
                {
                    if (tempSa.CloudRenderID != 0 && tempSa.CloudRenderProgress < 100 && UIBaseManger.GetWindow<RenderImagePanel>() != null)
                    {
                        UIBaseManger.GetWindow<RenderImagePanel>().renderTaskIDs.Add(tempSa.CloudRenderID);
                        ClickPhotoPanel.Instance.renderTaskIDs.Add(tempSa.CloudRenderID);
                        UIBaseManger.GetWindow<RenderImagePanel>().tempGUID = tempSa.gUID;
                        UIBaseManger.GetWindow<RenderImagePanel>().starGetRenderingStatus(tempSa.CloudRenderID, tempSa.CloudRenderProgress);
                    }
                    ClickPhotoPanel.Instance.renderTaskIDs.Add(tempSa.CloudRenderID);
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  7");

            //赋值用于选择墙面的时候，不被pick到
            foreach (RoomWallDto room in ShareMethods.currentProgramData.WallList)
            {

                // Walls flagged by IsNullOrDeleted are skipped; for every other wall both mesh
                // create statuses are set to 1 before its openings are pruned.
                if (room.IsNullOrDeleted())
                {
                    continue;
                }

                //结构创建完毕
                room.CreateStatus_MeshA = 1;
                room.CreateStatus_MeshB = 1;

                //如果当前墙身上没有门窗
                if (room.WallDoorList != null && room.WallDoorList.Count > 0)
                {
                    // Door, window and hole lists are each pruned from the end, so RemoveAt keeps
                    // unvisited indices valid; null entries and entries with DeleteStatus 1 are
                    // removed.
                    for (int i = room.WallDoorList.Count - 1; i >= 0; i--)
                    {
                        RoomWallDoorDto roomWallDoorDto = room.WallDoorList[i];
                        if (roomWallDoorDto == null || roomWallDoorDto.DeleteStatus == 1)
                        {
                            room.WallDoorList.RemoveAt(i);
                        }
                    }
                }

                if (room.WallWindowList != null && room.WallWindowList.Count > 0)
                {
                    for (int j = room.WallWindowList.Count - 1; j >= 0; j--)
                    {
                        RoomWallWindowDto roomWallWindowDto = room.WallWindowList[j];

                        if (roomWallWindowDto == null || roomWallWindowDto.DeleteStatus == 1)
                        {
                            room.WallWindowList.RemoveAt(j);
                        }
                    }
                }

                if (room.WallHoleList != null && room.WallHoleList.Count > 0)
                {
                    for (int j = room.WallHoleList.Count - 1; j >= 0; j--)
                    {
                        RoomWallHoleDto roomWallWindowDto = room.WallHoleList[j];

                        if (roomWallWindowDto == null || roomWallWindowDto.DeleteStatus == 1)
                        {
                            room.WallHoleList.RemoveAt(j);
                        }
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  8");

            foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
            {

                if (room == null || room.DeleteStatus == 1) {
                    continue;
                }

                // BoDaXianList entries are removed when they are null, deleted, or have a RoomGUID
                // different from the owning room's gUID, so each remaining entry belongs to the
                // room that holds it.
                if (room.BoDaXianList != null && room.BoDaXianList.Count > 0)
                {
                    for (int i = room.BoDaXianList.Count - 1; i >= 0; i--)
                    {
                        BoDaXianDto boDaXianDto = room.BoDaXianList[i];
                        if (boDaXianDto == null || boDaXianDto.DeleteStatus == 1 || boDaXianDto.RoomGUID != room.gUID)
                        {
                            room.BoDaXianList.RemoveAt(i);
                        }
                    }
                }
            }

            // Yields the enumerator from addHouseLayoutProductIDToList so this coroutine continues
            // only after it; the cleaned solution data is then written out by
            // writeCurHouseLayoutData.
            yield return addHouseLayoutProductIDToList(false);

            //保存当前方案数据
            ShareMethods.shareMethods.writeCurHouseLayoutData();

            // When the diagram has a download URL, facsimileState is set and the image is fetched
            // now; it is shown only after the 2D floor textures have been set further down.
            if (ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl != null && ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl.Length > 0)
            {
                facsimileState = true;
                yield return facsimileImageFilePath2(ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl, false);
            }

            
            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  9");

            // 遍历Point 墙体特殊饰品数据序列化
            for (int wallCount = 0; wallCount < ShareMethods.currentProgramData.WallList.Count; wallCount++)
            {
                // Walls are walked by index. A wall for which GetWallBeginAndEndPoint finds no
                // begin or end point is marked deleted here and its custom images are left as they
                // are.
                RoomWallDto room = ShareMethods.currentProgramData.WallList[wallCount];

                if (room == null || room.DeleteStatus == 1) {
                    continue;
                }
                
                RoomPointDto pointDtoBegin = null;
                RoomPointDto pointDtoEnd = null;

                ShareMethods.GetWallBeginAndEndPoint(room, out pointDtoBegin, out pointDtoEnd);


                if (pointDtoBegin == null || pointDtoEnd == null)
                {
                    room.DeleteStatus = 1;
                    continue;
                }  
                
                // Each live custom image on the wall is copied into a new HouseUsedCustomImage
                // tagged "wall" and added to the solution-wide list. The wall's own list is then
                // cleared, so images with State 1, which are skipped here, are dropped along with
                // the copied ones.
                foreach (RoomWallUserCustomImage tempData in room.WallCustomImageList)
                {

                    if (tempData == null || tempData.State == 1)
                    {
                        continue;
                    }

                    HouseUsedCustomImage customImage = new HouseUsedCustomImage();
                    customImage.BelongCategory = "wall";

                    // For CustomImageType.JuZhong the coordinate is the wall midpoint. x and z are
                    // the averages of the end points' x and y divided by ShareMethods.exceptNum,
                    // and y is half the room height; e.g. end x values 0 and 4000 give x = 2000 /
                    // exceptNum. Other show types leave coordinate unset.
                    if (tempData.ShowType == CustomImageType.JuZhong)
                    {
                        RoomPointDto pointDtoBegin2 = null;
                        RoomPointDto pointDtoEnd2 = null;

                        ShareMethods.GetWallBeginAndEndPoint(room, out pointDtoBegin2, out pointDtoEnd2);

                        RoomDto tempDto = ShareMethods.GetRoomDtoDataByGUID(pointDtoBegin2.RoomDtoGuid);

                        double x222 = (pointDtoBegin2.x + pointDtoEnd2.x) / 2d / ShareMethods.exceptNum;
                        double y222 = ShareMethods.returnRoomHeight(tempDto)/2f;
                        double z222 = (pointDtoBegin2.y + pointDtoEnd2.y) / 2d / ShareMethods.exceptNum;

                        // The coordinate is stored as text, with the three values joined by
                        // underscores in x_y_z order.
                        customImage.coordinate = x222 + "_" + y222 + "_" + z222; ;
                    }

                    customImage.id = tempData.id;
                    customImage.gUID = tempData.gUID;
                    customImage.ImageGUID = tempData.ImageGUID;
                    customImage.WallGUID = tempData.WallGUID;
                    customImage.WallMeshName = tempData.WallMeshName;
                    customImage.Width = tempData.Width;
                    customImage.Height = tempData.Height;
                    customImage.ShowType = tempData.ShowType;
                    customImage.State = tempData.State;

                    ShareMethods.currentProgramData.HouseUsedCustomImage.Add(customImage);
                }

                room.WallCustomImageList.Clear();
            }

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  10");


            // The house centre point is set first; the 3D camera target then uses the point list
            // with a fixed 1000 * 2.8 = 2800 rather than the solution's own house height.
            ShareMethods.Goto3DSetHouseCenterPoint();
            cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList, 1000f * 2.8f);

            ShareMethods.shareMethods.AddLogStrMessage("CurrentProgramDataJsonToObject  11");

            // Version 1 instantiates rooms through DrawHouseV2SenseController and then creates the
            // 2D points and walls; any other version renders all rooms through the accurate-draw
            // object instead.
            if(ShareMethods.currentProgramData.ProviderVersion == 1)
            {
                DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();    //根据方案层级结构把临时的物体进行实例化
                Create2DRoomGObjScript.create2DAllPointAndWall();
            }
            else
            {
                AccurateDrawCreateGObj.current.RenderAllRoom();
            }
                
            ShareMethods.shareMethods.AddLogStrMessage("ReadJson floor");
            // Waits for the 2D floor textures to finish; the fetched facsimile image is shown only
            // after this.
            yield return SetAll2DFloorTexture();

            //传真图片的显示放在这里比较合适
            if (facsimileState)
            {
                ShowHideFacsimileImage("show");
            }

            // isSolution stays true during door, window, group and product setup and is set back
            // to false after both branches finish.
            CHouse3D_DragObject.isSolution = true;

            ShareMethods.shareMethods.AddLogStrMessage("ReadJson doorwin");

            Create2DRoomGObjScript.create2DAllDoorWinHole();

            ShareMethods.shareMethods.AddLogStrMessage("ReadJson setGroupLevel2D");
            GroupController.Instance.setGroupLevel2D();

            ShareMethods.shareMethods.AddLogStrMessage("ReadJson pro");

            if (ShareMethods.currentProgramData.RoomProductDtoList.Count >0)
            {

                // Distinct non-empty product IDs of live products are gathered, so the controller
                // is asked once for all of them.
                List<string> productIdList = new List<string>();
                foreach (RoomProductDto roomProduct in ShareMethods.currentProgramData.RoomProductDtoList)
                {
                    if (roomProduct.IsNullOrDeleted())
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(roomProduct.productID) && !productIdList.Contains(roomProduct.productID))
                    {
                        productIdList.Add(roomProduct.productID);
                    }
                }

                // TotalProduct is emptied and then replaced by a new list that covers only
                // products not limited to 3D.
                DownloadManage.downloadManage.TotalProduct.Clear();

                List<string> tempTotalProduct = new List<string>();           //当前总共加载的产品序列化

                foreach (RoomProductDto room in ShareMethods.currentProgramData.RoomProductDtoList)
                {

                    if (room.IsNullOrDeleted()) {
                        continue;
                    }

                    // On non-Windows devices, when opening from the solution library and the
                    // company check returns false, each product's on-product GUID list is cleared.
                    if(ShareMethods.isOpenSolutionLibrary && ShareMethods.curDeviceType != MyDeviceType.Windows && !ShareMethods.shareMethods.curCompanyIsSolriTia())
                    {
                        room.clearOnProductGUIDList();
                    }

                    if (!ShareMethods.shareMethods.isOnlyCreateIn3D(room.categoryID))
                    {

                        if (!string.IsNullOrEmpty(room.productID) && !tempTotalProduct.Contains(room.productID))
                        {
                            tempTotalProduct.Add(room.gUID);
                        }
                    }
                }

                DownloadManage.downloadManage.TotalProduct = tempTotalProduct;

                Dictionary<string, Products> proDic = CSencesController.Instance.fnGetProductsByIDs(productIdList); ;

                foreach (RoomProductDto room in ShareMethods.currentProgramData.RoomProductDtoList)
                {
                    if (room.IsNullOrDeleted())
                    {
                        continue;
                    }

                    // A wallGUID longer than five characters that contains Floor or Ceil is
                    // replaced by an empty string.
                    if (room.wallGUID != null && room.wallGUID.Length > 5) {

                        if (room.wallGUID.Contains("Floor") || room.wallGUID.Contains("Ceil")) {

                            room.wallGUID = string.Empty;
                        }
                    }

                    // Products missing from the lookup are skipped entirely, so they get neither a
                    // 2D loading box nor a room assignment.
                    Products p = proDic.GetProductDto(room.productID);

                    if (p == null) continue;

                    room.isMiniVersion = p.isMiniVersion;

                    DownloadManage.downloadManage.downloadButtonImageUrl(p.ButtonImageUrl,p);

                    // Only products not limited to 3D increase my2DProductAmount and get a 2D
                    // loading box.
                    if (!ShareMethods.shareMethods.isOnlyCreateIn3D(room.categoryID))
                    {
                        ShareMethods.my2DProductAmount += 1;
                        DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D(room, p);
                    }

                    // A product is linked to its room in 2D only when its RoomDtoGuid resolves to
                    // an existing room.
                    if (room.RoomDtoGuid != null && room.RoomDtoGuid != string.Empty)
                    {
                        RoomDto tempRoom = ShareMethods.GetRoomDtoDataByGUID(room.RoomDtoGuid);

                        if (tempRoom != null)
                        {
                            CHouse2D.cHouse2D.SetProductInRoomByGUID(room.gUID, tempRoom.gUID);
                        }
                    }

                }
                // beginLoad is set on both paths, whether or not the solution has products.
                beginLoad = true;
            }
            else
            {
                beginLoad = true;
            }

            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CheckThree);

            ShareMethods.shareMethods.AddLogStrMessage("ReadJson end");
            ShareMethods.showOrHidden2DRoomPoint(false);

            load2DOrGo3DScene = true;

            // For version 2 with provider type 2, when the drawing engine holds no rooms, an
            // entrance door is created and isFirstPreservation is set to 1.
            List<GaiaDrawingEnginee.GaiaRoom> gaiaRooms = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRooms();
            if (ShareMethods.currentProgramData.ProviderVersion == 2 && ShareMethods.currentProgramData.ProviderType == 2 && gaiaRooms.Count == 0) {

                    AccurateDrawRoom.current.createEntranceDoor();
                    drawRoomScript.isFirstPreservation = 1;
            }

            #region 处理设置客户名字

            // The caller's client GUID and solution name override the parsed values only when they
            // are non-empty.
            if (playU3DData != null) {

                if (!string.IsNullOrEmpty(playU3DData.ClientGUID))
                {
                    ShareMethods.currentProgramData.ClientGUID = playU3DData.ClientGUID;
                }

                if (!string.IsNullOrEmpty(playU3DData.HouseLayoutSolutionName))
                {
                    ShareMethods.currentProgramData.name = playU3DData.HouseLayoutSolutionName;
                }
            }
            #endregion

            // On macOS the house parent is moved by 0.01 in x and y after building; the
            // new-solution branch applies the same shift.
            if (ShareMethods.curDeviceType == MyDeviceType.MacOS)
            {
                houseParent.transform.localPosition = new Vector3(houseParent.transform.localPosition.x+ 0.01f, houseParent.transform.localPosition.y + 0.01f, houseParent.transform.localPosition.z);
            }

            string solutionGuid = ShareMethods.currentProgramData.gUID;

            // Area information is looked up by the solution GUID as it stands after any GUID
            // change made above.
            ShareMethods.currentProgramData.houseSolutionArea = CSencesController.Instance.fnGetHouseSolution(solutionGuid);

            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.EndTime);
        }
        else
        {
            /////////////////////////////////////////////////////////////////////////////////
            //////////////////////////////////////////处理新方案////////////////////////////
            ////////////////////////////////////////////////////////////////////////////////

            string _guid = Guid.NewGuid().ToString();

            // When a solution with a GUID is already in memory, its id and GUID are kept;
            // otherwise a fresh Guid is used with id 0. A nonzero caller ID then overrides the id;
            // e.g. existing id 5 with caller id 9 gives id 9 and the existing GUID.
            int _id = 0;

            if (ShareMethods.currentProgramData != null && !string.IsNullOrEmpty(ShareMethods.currentProgramData.gUID))
            {
                _id = ShareMethods.currentProgramData.id;
                _guid = ShareMethods.currentProgramData.gUID;

            }

            if (playU3DData != null && playU3DData.houseLayoutSolutionID != 0)
            {
                _id = playU3DData.houseLayoutSolutionID;
            }

            // The shared currentProgramData is replaced by a new solution object built from that
            // id and GUID.
            ShareMethods.currentProgramData = HouseLayoutSolutionDto.createHouseLayoutSolution(_id, _guid);

            if (playU3DData != null)
            {
                // Provider type, basic type and version all take the caller's ProviderVersion, so
                // type 2 gets an entrance door straight away.
                ShareMethods.currentProgramData.ProviderType = playU3DData.ProviderVersion;
                ShareMethods.currentProgramData.basicsProviderType = playU3DData.ProviderVersion;
                ShareMethods.currentProgramData.ProviderVersion = playU3DData.ProviderVersion;
            }

            ShareMethods.currentProgramData.HouseOwnerRequestID = HouseOwnerRequestID;

            ShareMethods.shareMethods.AddLogStrMessage("ReadJson new room end");

            if (ShareMethods.currentProgramData.ProviderType == 2)
            {
                AccurateDrawRoom.current.createEntranceDoor();               
            }

            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CheckTwo);

            // Returns control to Unity for one frame before the caller's details are applied.
            yield return 0;

            if (playU3DData != null)
            {
                if (!string.IsNullOrEmpty(playU3DData.ClientGUID))
                {
                    ShareMethods.currentProgramData.ClientGUID = playU3DData.ClientGUID;
                }

                if (!string.IsNullOrEmpty(playU3DData.HouseLayoutSolutionName))
                {
                    ShareMethods.currentProgramData.name = playU3DData.HouseLayoutSolutionName;
                }

                if (!string.IsNullOrEmpty(playU3DData.DesignInfoDataJson))
                {
                    // The design info JSON is parsed with LitJson. A scanning URL takes priority
                    // over a non-negative mobile draw type, and either takes priority over
                    // entering draw mode on desktop.
                    DesignHouseLayoutInfoData infoData = LitJson.JsonMapper.ToObject<DesignHouseLayoutInfoData>(playU3DData.DesignInfoDataJson);

                    if (!string.IsNullOrEmpty(infoData.ScanningJsonUrl))
                    {
                        //load png
                        CUserInterface.fnSetLoading("1");

                        //重置方案的地理位置
                        HouseSolutionArea houseArea = new HouseSolutionArea();
                        houseArea.SolutionGUID = ShareMethods.currentProgramData.gUID;
                        if (!string.IsNullOrEmpty(infoData.Location))
                        {
                            // The location is split on '-' into province, city and county, with
                            // missing parts left empty; e.g. "A-B" gives city B and an empty
                            // county. The community name is only set when a location is given.
                            string[] strArr = infoData.Location.Split('-');
                            houseArea.Province = strArr[0];
                            houseArea.City = strArr.Length <= 1 ? string.Empty : strArr[1];
                            houseArea.County = strArr.Length <= 2 ? string.Empty : strArr[2];
                            houseArea.CommunityName = infoData.CommunityName;
                        }
                        ShareMethods.currentProgramData.houseSolutionArea = houseArea;


                        ShareMethods.currentProgramData.ScanningJsonUrl = infoData.ScanningJsonUrl;
                        ShareMethods.currentProgramData.ScanningID = infoData.ScanningID;


                        ShareMethods.currentProgramData.mobileSelectDrawType = infoData.mobileSelectDrawType;

                        // Downloads the scanning JSON and waits for it. On success the solution is
                        // built from the text; otherwise the error is shown as a toast and the
                        // loading indicator is cleared.
                        WWW www = new WWW(infoData.ScanningJsonUrl);
                        yield return www;
                        if (www.isDone && string.IsNullOrEmpty(www.error))
                        {
                            createHouselayoutSolutionByScanningSolutionJson(www.text);
                        }
                        else
                        {
                            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(www.error, 0);
                            CUserInterface.fnSetLoading("0");
                        }
                        if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                        {
                        }
                    }
                    else if (infoData.mobileSelectDrawType >= 0)
                    {
                        // A non-negative mobileSelectDrawType is cast to CreateRoomType to create
                        // a default room of that kind.
                        drawRoomScript.MobileCreateDefaultRoomByRoomType((CreateRoomType)infoData.mobileSelectDrawType);
                    }
                    else if (ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                    {
                        // On macOS or Windows with neither a scanning URL nor a draw type, the app
                        // switches to room drawing and updates the top panel's draw sprite.
                        CUserInterface.userInterface.fnCommonFromIOS("DrawRoom");
                        UIBaseManger.GetWindow<TopOpratePanel>().DrawSpriteChange();

                    }
                }
            }

            if (ShareMethods.curDeviceType == MyDeviceType.MacOS)
            {
                houseParent.transform.localPosition = new Vector3(houseParent.transform.localPosition.x + 0.01f, houseParent.transform.localPosition.y + 0.01f, houseParent.transform.localPosition.z);
            }

            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CheckThree);

            // For new solutions the loading indicator is cleared here and the autosave timer is
            // started.
            CUserInterface.fnSetLoading("0");
            AutoSave.beginAutoSaveTime = true;

            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.EndTime);
            mySendLogController.createOpenSolutionTimeLog(sendLogCheckNum.CallerEndTime);
        }

        // The screenshot list is copied into a new list, so later additions to or removals from
        // solutionTextures do not change this snapshot; the elements themselves are shared.
        origenSenolutionTextures = new List<D3ProductScreenshotRelationshipDto> (ShareMethods.currentProgramData.solutionTextures);

        CHouse3D_DragObject.isSolution = false;

        //改变成组按钮的显示状态
        ShareMethods.CheckZuHeBtnShowOrHidden();


        // The host is sent the current solution GUID and the 2D product load count.
        CSencesController.Instance.fnCurrentHouseLayoutGUID(ShareMethods.currentProgramData.gUID);
        //通知OC显示下载产品数量
        CSencesController.Instance.fnreutrnDownLoadNum2D(ShareMethods.my2DProductTheCurrentLoad);

        ShareMethods.shareMethods.AddLogStrMessage("ReadJson end");

        //给点击保存效果图按钮赋值
        ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
        setDrawWallHelpMessage();

        // On iPad the texture limit follows the quality string read at the start; values other
        // than High and Low leave it unchanged.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad) {

            if (ShareMethods.shareMethods.curTextureQuality == "High")
            {
                QualitySettings.masterTextureLimit = PlatformDefaultValue.highTextureQuality;
            }
            else if (ShareMethods.shareMethods.curTextureQuality == "Low")
            {
                QualitySettings.masterTextureLimit = PlatformDefaultValue.lowTextureQuality;
            }
        }
        

        //判断是否需要写入方案，客户端重启后问题,套餐3d视图加载不出来
        if (writeTempJson)
        {
            // When writeTempJson is true, which is the default, the coroutine waits for the
            // solution JSON string to be written.
            yield return ShareMethods.shareMethods.writeCurHouseLayoutDataJsonStr();
        }

        //非第一次打开方案，需要记录撤销到页面，用来记录  当前sw版本没有进行条件判断的。
        if (playU3DData != null && playU3DData.IsRestore)
        {
            // A restored solution turns on 2D undo recording after loading, whichever branch ran.
            CHouse2D_UndoAndRedo.isRecordHave2D = true;
        }

        //加载当前范围区域的字典表
        if (RoomStyleAndType.Instance != null && RoomStyleAndType.Instance.RoomTypeList != null && RoomStyleAndType.Instance.RoomTypeList.Count > 0)
        {
            // The room-type dictionary is fetched again when the first entry's range type differs
            // from PCController.CurrentRangeType, or when the list is null or empty.
            if (PCController.CurrentRangeType != RoomStyleAndType.Instance.RoomTypeList[0].SolutionRangeType)
            {
                RoomStyleAndType.Instance.GetRoomType();
            }
        }
        else if (RoomStyleAndType.Instance != null)
        {
            if (RoomStyleAndType.Instance.RoomTypeList == null || RoomStyleAndType.Instance.RoomTypeList.Count == 0)
            {
                RoomStyleAndType.Instance.GetRoomType();
            }
        }

    }

    /// <summary>
    /// Builds the structure of the current solution from a scanning JSON string parsed with
    /// Newtonsoft. On a parse failure it shows a toast and returns, leaving the solution unchanged;
    /// the caller clears the loading indicator afterwards.
    /// </summary>
    private void createHouselayoutSolutionByScanningSolutionJson(string jsonStr)
    {
        HouseLayoutSolutionDto solutionDto=null;
        try
        {
            solutionDto = JsonConvert.DeserializeObject<HouseLayoutSolutionDto>(jsonStr);
        }
        catch (Exception e)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("数据读取失败 : "+e.Message, 0);
            return;
        }

        // Only the point, wall and room lists are taken from the scan, each copied into a new
        // list; all other fields of the current solution are kept.
        ShareMethods.currentProgramData.PointList = new List<RoomPointDto>(solutionDto.PointList);
        ShareMethods.currentProgramData.WallList = new List<RoomWallDto>(solutionDto.WallList);
        ShareMethods.currentProgramData.RoomList = new List<RoomDto>(solutionDto.RoomList);

        // The id is saved before ChangeCurDataGUID and restored after it, so the call cannot alter
        // the solution's service id.
        int tempId = ShareMethods.currentProgramData.id;
        //生成唯一的HouseLayoutSolutionGUID;
        ChangeCurDataGUID(ShareMethods.currentProgramData, true);

        ShareMethods.currentProgramData.id = tempId;
        //提前释放点墙房间对象
        solutionDto = null;

        //构建场景中的结构
        DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();    //根据方案层级结构把临时的物体进行实例化
        // After the 3D rooms are instantiated, 2D points and walls are created, followed by doors,
        // windows and holes, all from the copied lists.
        Create2DRoomGObjScript.create2DAllPointAndWall();
        Create2DRoomGObjScript.create2DAllDoorWinHole();

        #region 保存数据

        // On macOS or Windows a SaveDataBaseDto(1, 1) is serialised and passed to
        // fnModifySaveDataBaseTo; other devices only clear the loading indicator.
        if (ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
        {

            SaveDataBaseDto tempData = new SaveDataBaseDto(1, 1);


            string productJson = tempData.toJsonStr();

            //iOS___保存数据 返回给OC
            CSencesController.Instance.fnModifySaveDataBaseTo(productJson);
        }
        else
        {
            CUserInterface.fnSetLoading("0");
        }

        #endregion
    }

    /// <summary>
    /// Hides the object named quavirioBar when it is found, sets the default iOS screen size to 568
    /// by 320, and gives the 3D camera a fixed background colour with equal red, green and blue.
    /// </summary>
    private void setCPortScene() {
        GameObject quavirioBar = GameObject.Find("quavirioBar");
        if (quavirioBar != null) {
            quavirioBar.SetActive(false);
        }

        ShareMethods.iOSDefScreenWidth = 568;
        ShareMethods.iOSDefScreenHeight = 320;

        GlobalObject.camera3D.GetComponent<Camera>().backgroundColor = new Color(0.91764706f, 0.91764706f, 0.91764706f);
    }
}
