/*
 * Builds the scene description for the cloud renderer, serializes it to JSON with LitJson and
 * passes it to CSencesController. There are two entry points: one covers the whole floor plan and
 * the other covers the rooms selected through ShareMethods.currentClickRoomGUID. Both empty the
 * shared lists addedRenderDoorWinHole and addedLightGUID, fill a CloudRenderResult through the
 * same chain of SetCloudRenderResult helpers, and then derive the floor bounds, center and radius
 * from the collected points. Neighbouring rooms are packed as extra CloudRenderResult entries in
 * holeRelationRoom and are kept only when they produced points and walls.
 * SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct adds bottom and top line outlines for a
 * product, built from the first two vertices of four child meshes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using Newtonsoft.Json;
using LitJson;

public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// 户型模式
    /// 创建渲染图
    /// </summary>
    public void CreateHomeModeCloudrenderResult()
    {
        // Floor-plan render. The first room that is neither null nor deleted fills the main
        // result, and every later one becomes a holeRelationRoom entry. Both lists are fields, so
        // they are created if missing and emptied at the start of each build. Without this,
        // entries from an earlier build would still be present while the helpers run.
        if (addedRenderDoorWinHole == null)
        {
            addedRenderDoorWinHole = new List<string>();
        }
        addedRenderDoorWinHole.Clear();

        if (addedLightGUID != null)
        {
            addedLightGUID.Clear();
        }
        else
        {
            addedLightGUID = new List<string>();
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHomeModeCloudrenderResult begin ");
        CloudRenderResult cloudRender = new CloudRenderResult();

        // Defaults are gamma 1.5 with gamma correction off and isOpenMatOverl on. When the company
        // check returns true, they become 2.2, on and off. The subsidiary rooms below copy only
        // the gamma pair, not isOpenMatOverl.
        cloudRender.gamma = 1.5f;
        cloudRender.openGamma = false;
        cloudRender.isOpenMatOverl = true;

        if (ShareMethods.shareMethods.curCompanyIsSolriTia())
        {
            cloudRender.gamma = 2.2f;
            cloudRender.openGamma = true;
            cloudRender.isOpenMatOverl = false;
        }

        // Camera data is read from _3DCamera before any room data is added.
        SetCloudRenderResultCameraData(cloudRender, this._3DCamera);

        cloudRender.GUID = ShareMethods.currentProgramData.gUID;
        cloudRender.ID = ShareMethods.currentProgramData.id;
        
        // Every collection starts empty so the helpers can append to it. In this mode the main sun
        // starts open, while each subsidiary room gets a closed sun.
        cloudRender.Points = new List<CloudRenderPointDto>();
        cloudRender.Walls = new List<CloudRenderWallDto>();
        cloudRender.Products = new List<CloudRenderProductDto>();
        cloudRender.CustomizedLights = new List<CloudRenderLightDto>();
        cloudRender.Sun = new CloudRenderSunDto();
        cloudRender.Sun.IsOpen = true;
        cloudRender.holeRelationRoom = new List<CloudRenderResult>();

        // When the program has no default floor-plan light yet, SetLightGObj is called with a null
        // room and true. The lights are then read once for the whole plan, also with a null room,
        // rather than once per room.
        if (!ShareMethods.currentProgramData.isSetHomeModelDefLight)
        {
            SetLightGObj(null, true);
        }
        SetCloudRenderResultLight(cloudRender, null);

        string result = null;

        // Only the first room that passes the null and DeleteStatus 1 check sets this flag. The
        // flag decides which of the two branches every later room takes.
        bool isFirstHomeModelRoom = false;

        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room == null || room.DeleteStatus == 1)
                continue;

            if (!isFirstHomeModelRoom)
            {
                isFirstHomeModelRoom = true;

                // RoomHeight, isHomeMode 1 and RoomGUID of the main result come from this first
                // room alone.
                cloudRender.RoomHeight = ShareMethods.returnRoomHeight(room);

                cloudRender.isHomeMode = 1;

                cloudRender.RoomGUID = room.gUID;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
                // ProviderVersion 2 selects the _Accurate point builder, and every other value
                // uses the plain one. The same switch is repeated for subsidiary rooms.
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    SetCloudRenderResultPointData_Accurate(cloudRender, room);
                }
                else
                {
                    SetCloudRenderResultPointData(cloudRender, room);
                }

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
                SetCloudRenderResultProductData(cloudRender, room);

                //拆墙
                SetCloudRenderResultSubTex(cloudRender, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
                SetCloudRenderResultFloorMarkAndWallMarkData(cloudRender, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
                SetCloudRenderResultWallData(cloudRender, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
                SetCloudRenderResultCeilAndFloorData(cloudRender, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
                SetCloudRenderResultBoDaXianData(cloudRender, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
                SetCloudRenderResultTiJiaoXianAndDingXian(cloudRender, room);
            }
            else
            {
                // For later rooms, light setup runs with false. An exception there is logged and
                // swallowed, so the room is still built and the loop goes on.
                try
                {
                    SetLightGObj(room, false);
                }
                catch (System.Exception err)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("SetLightGObj error = " + err.Message);
                }

                // Each later room gets its own result with its own GUID as GUID and ID 0. It is
                // filled by the same helpers, except that wall removal
                // (SetCloudRenderResultSubTex) and light reading run only for the first room.
                CloudRenderResult oneHoleRelationRoom = new CloudRenderResult();

                oneHoleRelationRoom.gamma = 1.5f;
                oneHoleRelationRoom.openGamma = false;

                if (ShareMethods.shareMethods.curCompanyIsSolriTia())
                {
                    oneHoleRelationRoom.gamma = 2.2f;
                    oneHoleRelationRoom.openGamma = true;
                }
                
                oneHoleRelationRoom.isHomeMode = 1;

                oneHoleRelationRoom.GUID = room.gUID;
                oneHoleRelationRoom.ID = 0;
                oneHoleRelationRoom.RoomHeight = ShareMethods.returnRoomHeight(room);

                oneHoleRelationRoom.Points = new List<CloudRenderPointDto>();
                oneHoleRelationRoom.Walls = new List<CloudRenderWallDto>();
                oneHoleRelationRoom.Products = new List<CloudRenderProductDto>();
                oneHoleRelationRoom.CustomizedLights = new List<CloudRenderLightDto>();
                oneHoleRelationRoom.Sun = new CloudRenderSunDto();
                oneHoleRelationRoom.Sun.IsOpen = false;

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    SetCloudRenderResultPointData_Accurate(oneHoleRelationRoom, room);
                }
                else
                {
                    SetCloudRenderResultPointData(oneHoleRelationRoom, room);
                }

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
                SetCloudRenderResultProductData(oneHoleRelationRoom, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
                SetCloudRenderResultFloorMarkAndWallMarkData(oneHoleRelationRoom, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
                SetCloudRenderResultWallData(oneHoleRelationRoom, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
                SetCloudRenderResultCeilAndFloorData(oneHoleRelationRoom, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
                SetCloudRenderResultBoDaXianData(oneHoleRelationRoom, room);

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
                SetCloudRenderResultTiJiaoXianAndDingXian(oneHoleRelationRoom, room);

                // A room whose helpers produced no points or no walls is dropped. For example, a
                // room with 4 points and 0 walls is not added to holeRelationRoom.
                if (oneHoleRelationRoom.Points.Count > 0 && oneHoleRelationRoom.Walls.Count > 0)
                {
                    //此房间有创建模型，添加到渲染数据中
                    cloudRender.holeRelationRoom.Add(oneHoleRelationRoom);
                }
            }
        }

        #region 将户型类的所有围墙数据都添加到渲染数据中
        // Every non-deleted wall in WallList is passed to addCloudrenderResultFillWallBorder
        // together with the main result, whichever room owns it.
        foreach (RoomWallDto oneWall in ShareMethods.currentProgramData.WallList)
        {
            if (oneWall == null || oneWall.DeleteStatus == 1)
                continue;
            addCloudrenderResultFillWallBorder(cloudRender, oneWall);
        }
        #endregion
        // The sun is computed with a null room only after all rooms and walls are in. The bounds
        // step below may then overwrite its X and Z.
        SetCloudRenderResultSun(cloudRender, null);

        #region 设置渲染场景信息
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult RoomCenter ");
        // The bounds cover the main result's points plus the points of every kept
        // holeRelationRoom. A point's Y holds the plan's second axis, so it is tracked as Z.
        // Example: points (0,0) and (4,3) give FloorLength 4, FloorHeight 3, center (2, 1.5) and
        // Radius 5 / 2 = 2.5. With no main points the whole block is skipped, and these fields and
        // the sun keep their earlier values.
        if (cloudRender.Points != null && cloudRender.Points.Count > 0)
        {
            float minX = (float)cloudRender.Points[0].X;
            float minZ = (float)cloudRender.Points[0].Y;
            float maxX = (float)cloudRender.Points[0].X;
            float maxZ = (float)cloudRender.Points[0].Y;

            foreach (CloudRenderPointDto onePoint in cloudRender.Points)
            {
                if (minX > (float)onePoint.X)
                {
                    minX = (float)onePoint.X;
                }

                if (minZ > (float)onePoint.Y)
                {
                    minZ = (float)onePoint.Y;
                }

                if (maxX < (float)onePoint.X)
                {
                    maxX = (float)onePoint.X;
                }

                if (maxZ < (float)onePoint.Y)
                {
                    maxZ = (float)onePoint.Y;
                }
            }

            foreach (CloudRenderResult room in cloudRender.holeRelationRoom)
            {
                foreach (CloudRenderPointDto onePoint in room.Points)
                {
                    if (minX > (float)onePoint.X)
                    {
                        minX = (float)onePoint.X;
                    }

                    if (minZ > (float)onePoint.Y)
                    {
                        minZ = (float)onePoint.Y;
                    }

                    if (maxX < (float)onePoint.X)
                    {
                        maxX = (float)onePoint.X;
                    }

                    if (maxZ < (float)onePoint.Y)
                    {
                        maxZ = (float)onePoint.Y;
                    }
                }
            }

            cloudRender.FloorLength = maxX - minX;
            cloudRender.FloorHeight = maxZ - minZ;
            cloudRender.CenterX = minX + (maxX - minX) / 2;
            cloudRender.CenterY = minZ + (maxZ - minZ) / 2;
            cloudRender.Radius = Vector2.Distance(new Vector2(minX, minZ), new Vector2(maxX, maxZ)) / 2;

            // A missing sun position is only created, without coordinates. An existing one is
            // moved Radius along +X from the center, at the center's depth. With the example above
            // that gives X 4.5 and Z 1.5.
            if (cloudRender.Sun.Position == null)
            {
                cloudRender.Sun.Position = new CloudRenderPointDto();
            }
            else
            {
                cloudRender.Sun.Position.X = cloudRender.CenterX + (float)cloudRender.Radius;
                cloudRender.Sun.Position.Z = cloudRender.CenterY;
            }
        }
        #endregion
        cloudRender.SendMessage = "Success";

        // The current texture color changes are attached to the result before serialization.
        cloudRender.texturechangecolors = ShareMethods.shareMethods.GetCurTextureChangeColorsData();

        // Export type, pixel width and height, and resolution ID are copied only while
        // RenderImagePanel exists. Otherwise they keep their defaults.
        if (UIBaseManger.GetWindow<RenderImagePanel>() != null)
        {
            cloudRender.ExportImageType = UIBaseManger.GetWindow<RenderImagePanel>().imageType;
            cloudRender.pixelWidth = UIBaseManger.GetWindow<RenderImagePanel>().curRenderPixelWidth;
            cloudRender.pixelHeight = UIBaseManger.GetWindow<RenderImagePanel>().curRenderPixelHeight;
            cloudRender.ExportImageResolutionID = UIBaseManger.GetWindow<RenderImagePanel>().imageResolutionID;
        }

        // The finished result is serialized and sent in one call. Everything after this point
        // restores the scene and no longer affects what was sent.
        result = LitJson.JsonMapper.ToJson(cloudRender);

        CSencesController.Instance.fnCreateCloudRenderResultEndSendMessage(result);

        closeSetLight();

        // In this mode the panorama camera flag is cleared and its object hidden on every device
        // type.
        if (isSetQuanJingCamera)
        {
            isSetQuanJingCamera = false;
            GlobalObject.quanJingXiangJi.SetActive(false);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult end ");

        // Only on devices other than Windows is the render status reset to "0".
        if (ShareMethods.curDeviceType != MyDeviceType.Windows)
        {
            SetCurCloudRenderStatus("0");
        }
        #region 隐藏天花板物体
        // Ceiling objects are hidden through showCeilingObject(false, true) after sending.
        showCeilingObject(false, true);
        #endregion

        #region 根据业务需求，让渲染图上没有墙
        // homeModeWallStatus 0, 1 and 2 set walls to "full", "half" or "none". Any other value
        // leaves the wall height unchanged.
        switch (homeModeWallStatus)
        {
            case 0:
                HomeModeWallHeight("full");
                break;

            case 1:
                HomeModeWallHeight("half");
                break;

            case 2:
                HomeModeWallHeight("none");
                break;
        }
        #endregion
    }

    /// <summary>
    /// 创建CloudTools.dll调用所需的房间、墙壁、产品等数据
    /// </summary>
    public void CreateCloudRenderResult()
    {
        // Selected-room render. Rooms are picked by ShareMethods.currentClickRoomGUID, and every
        // picked room writes into one shared result and its lists. The two field lists are reset
        // here exactly as in floor-plan mode.
        if (addedRenderDoorWinHole == null)
        {
            addedRenderDoorWinHole = new List<string>();
        }
        addedRenderDoorWinHole.Clear();

        if (addedLightGUID != null)
        {
            addedLightGUID.Clear();
        }
        else
        {
            addedLightGUID = new List<string>();
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult begin ");
        CloudRenderResult cloudRender = new CloudRenderResult();
        
        // Same gamma and isOpenMatOverl defaults and company override as floor-plan mode.
        cloudRender.gamma = 1.5f;
        cloudRender.openGamma = false;
        cloudRender.isOpenMatOverl = true;

        if (ShareMethods.shareMethods.curCompanyIsSolriTia())
        {
            cloudRender.gamma = 2.2f;
            cloudRender.openGamma = true;
            cloudRender.isOpenMatOverl = false;
        }

        string result = null;
        // currentRoom only supplies RoomHeight. The room loop below selects rooms by its own test.
        RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        SetCloudRenderResultCameraData(cloudRender, this._3DCamera);

        cloudRender.GUID = ShareMethods.currentProgramData.gUID;
        cloudRender.ID = ShareMethods.currentProgramData.id;

        cloudRender.RoomHeight = ShareMethods.returnRoomHeight(currentRoom);

        cloudRender.Points = new List<CloudRenderPointDto>();
        cloudRender.Walls = new List<CloudRenderWallDto>();
        cloudRender.Products = new List<CloudRenderProductDto>();
        cloudRender.CustomizedLights = new List<CloudRenderLightDto>();
        cloudRender.Sun = new CloudRenderSunDto();
        // The sun starts closed in this mode. SetHoleRelationRoom may also close it, and
        // SetCloudRenderResultSun runs afterwards in a second pass.
        cloudRender.Sun.IsOpen = false;

        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room == null)
                continue;

            // Filter: a deleted room is skipped unless currentClickRoomGUID contains its GUID as a
            // substring. When currentClickRoomGUID is empty, every non-deleted room passes.
            // Otherwise only rooms whose GUID it contains pass.
            if (room.DeleteStatus == 1 && !ShareMethods.currentClickRoomGUID.Contains(room.gUID))
            {
                continue;
            }

            if (ShareMethods.currentClickRoomGUID != string.Empty && !ShareMethods.currentClickRoomGUID.Contains(room.gUID))
            {
                continue;
            }

            // Lights are set up with true for each picked room. An exception is logged and the
            // room is still built.
            try
            {
                SetLightGObj(room, true);
            }
            catch (System.Exception err)
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetLightGObj error = " + err.Message);
            }

            // RoomGUID and isHomeMode 0 are written for each picked room, so with several picked
            // rooms the last one's GUID remains.
            cloudRender.RoomGUID = room.gUID;
            cloudRender.isHomeMode = 0;

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                SetCloudRenderResultPointData_Accurate(cloudRender, room);
            }
            else
            {
                SetCloudRenderResultPointData(cloudRender, room);
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
            // The product, light and hole-relation steps are wrapped so that a failure only logs.
            // An exception in any unwrapped helper leaves the method before the JSON is built or
            // sent.
            try
            {
                SetCloudRenderResultProductData(cloudRender, room);
            }
            catch (System.Exception err)
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultProductData error = " + err.Message);
            }

            //拆墙
            SetCloudRenderResultSubTex(cloudRender, room);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
            SetCloudRenderResultFloorMarkAndWallMarkData(cloudRender, room);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
            SetCloudRenderResultWallData(cloudRender, room);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
            SetCloudRenderResultCeilAndFloorData(cloudRender, room);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
            SetCloudRenderResultBoDaXianData(cloudRender, room);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");
            try
            {
                SetCloudRenderResultLight(cloudRender, room);
            }
            catch (System.Exception err)
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultLight error = " + err.Message);
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
            SetCloudRenderResultTiJiaoXianAndDingXian(cloudRender, room);

            //找到此房间的挖洞房间，并赋值
            try
            {
                // SetHoleRelationRoom replaces holeRelationRoom on each call. With several picked
                // rooms, only the neighbours of the last one are kept.
                SetHoleRelationRoom(cloudRender, room);
            }
            catch (System.Exception err)
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetHoleRelationRoom error = " + err.Message);
            }
        }

        // A second pass uses the identical filter, so the sun is set only after all room, light
        // and neighbour data exist, including any sun closing done by SetHoleRelationRoom.
        foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
        {
            if (room == null)
                continue;
            if (room.DeleteStatus == 1 && !ShareMethods.currentClickRoomGUID.Contains(room.gUID))
            {
                continue;
            }

            if (ShareMethods.currentClickRoomGUID != string.Empty && !ShareMethods.currentClickRoomGUID.Contains(room.gUID))
            {
                continue;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultSun ");
            SetCloudRenderResultSun(cloudRender, room);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult RoomCenter ");
        // The bounds arithmetic is the same as in floor-plan mode, but only main points count
        // here, and the sun position is not touched.
        if (cloudRender.Points != null && cloudRender.Points.Count > 0)
        {
            float minX = (float)cloudRender.Points[0].X;
            float minZ = (float)cloudRender.Points[0].Y;
            float maxX = (float)cloudRender.Points[0].X;
            float maxZ = (float)cloudRender.Points[0].Y;

            foreach (CloudRenderPointDto onePoint in cloudRender.Points)
            {
                if (minX > (float)onePoint.X)
                {
                    minX = (float)onePoint.X;
                }

                if (minZ > (float)onePoint.Y)
                {
                    minZ = (float)onePoint.Y;
                }

                if (maxX < (float)onePoint.X)
                {
                    maxX = (float)onePoint.X;
                }

                if (maxZ < (float)onePoint.Y)
                {
                    maxZ = (float)onePoint.Y;
                }
            }

            cloudRender.FloorLength = maxX - minX;
            cloudRender.FloorHeight = maxZ - minZ;
            cloudRender.CenterX = minX + (maxX - minX) / 2;
            cloudRender.CenterY = minZ + (maxZ - minZ) / 2;
            cloudRender.Radius = Vector2.Distance(new Vector2(minX, minZ), new Vector2(maxX, maxZ)) / 2;
        }
        cloudRender.SendMessage = "Success";

        cloudRender.texturechangecolors = ShareMethods.shareMethods.GetCurTextureChangeColorsData();

        // As in floor-plan mode, export settings are copied only while RenderImagePanel exists.
        if (UIBaseManger.GetWindow<RenderImagePanel>() != null)
        {
            cloudRender.ExportImageType = UIBaseManger.GetWindow<RenderImagePanel>().imageType;
            cloudRender.pixelWidth = UIBaseManger.GetWindow<RenderImagePanel>().curRenderPixelWidth;
            cloudRender.pixelHeight = UIBaseManger.GetWindow<RenderImagePanel>().curRenderPixelHeight;
            cloudRender.ExportImageResolutionID = UIBaseManger.GetWindow<RenderImagePanel>().imageResolutionID;
        }

        // The result is serialized and sent before closeSetLight runs, so restoring lights cannot
        // change the sent data.
        result = LitJson.JsonMapper.ToJson(cloudRender);

        CSencesController.Instance.fnCreateCloudRenderResultEndSendMessage(result);

        closeSetLight();

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult end ");

        // Unlike floor-plan mode, the panorama camera reset and the status "0" happen only off
        // Windows. On Windows, isSetQuanJingCamera keeps its value.
        if (ShareMethods.curDeviceType != MyDeviceType.Windows)
        {
            if (isSetQuanJingCamera)
            {
                isSetQuanJingCamera = false;
                GlobalObject.quanJingXiangJi.SetActive(false);
            }

            SetCurCloudRenderStatus("0");
        }
    }


    /// <summary>
    /// For each wall of _room that has both data and a scene object, this finds the room on the
    /// other side. When the wall's createRelationRoom returns true, it builds a full
    /// CloudRenderResult for that room and appends it to holeRelationRoom. The list is recreated at
    /// the start, which drops entries from earlier calls.
    /// </summary>
    private void SetHoleRelationRoom(CloudRenderResult cloudRender, RoomDto _room)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetHoleRelationRoom start");

        cloudRender.holeRelationRoom = new List<CloudRenderResult>();

        foreach (string wallGUID in _room.WallGUIDList)
        {
            RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID);
            GameObject wallObject = ShareMethods.getWallObjectByGUID(wallGUID);

            if (wallData == null || wallObject == null)
                continue;

            bool isHole = false;
            RoomDto holeRoom = null;

            // For ProviderVersion 1, the neighbour is the first other room, not deleted and not
            // _room, whose WallGUIDList also holds this wall GUID.
            if (ShareMethods.currentProgramData.ProviderVersion == 1)
            {
                foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
                {
                    if (room == null || room.DeleteStatus == 1 || room.gUID == _room.gUID)
                        continue;

                    if (room.WallGUIDList.Contains(wallGUID))
                    {
                        isHole = true;
                        holeRoom = room;
                        break;
                    }
                }
            }
            else
            {
                // Every other version reads the drawing engine's wall. Only DoubleFaceCoWall
                // attachments count, and only when both side GUIDs and both wall objects are set.
                // If this wall is the face side, the neighbour is the back wall's room; if it is
                // the back side, it is the face wall's room. The first matching attachment wins.
                GaiaDrawingEnginee.GaiaWall gaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wallData.gUID);

                if (gaiaWall != null && gaiaWall.GetDoubleFaceAttachments().Count > 0)
                {
                    List<GaiaDrawingEnginee.Attachment.DoubleFaceAttachment> doubleFaceAttachments = gaiaWall.GetDoubleFaceAttachments();

                    foreach (GaiaDrawingEnginee.Attachment.DoubleFaceAttachment doubleFaceAttach in doubleFaceAttachments)
                    {
                        if (doubleFaceAttach != null && doubleFaceAttach.Type == GaiaDrawingEnginee.Attachment.AttachmentType.DoubleFaceCoWall
                            && !string.IsNullOrEmpty(doubleFaceAttach.AttachedWallFaceGUID) && !string.IsNullOrEmpty(doubleFaceAttach.AttachedWallBackGUID)
                            && doubleFaceAttach.faceWall != null && doubleFaceAttach.backWall != null)
                        {
                            if (doubleFaceAttach.AttachedWallFaceGUID == gaiaWall.GUID)
                            {
                                isHole = true;
                                holeRoom = ShareMethods.GetRoomDtoDataByGUID(doubleFaceAttach.backWall.Room.GUID);
                                break;
                            }
                            else if (doubleFaceAttach.AttachedWallBackGUID == gaiaWall.GUID)
                            {
                                isHole = true;
                                holeRoom = ShareMethods.GetRoomDtoDataByGUID(doubleFaceAttach.faceWall.Room.GUID);
                                break;
                            }
                        }
                    }
                }
            }


            if (isHole)
            {
                // Finding any neighbour closes the main sun unless it is a target directional sun.
                // This happens even when createRelationRoom then returns false.
                if (cloudRender.Sun != null && !cloudRender.Sun.isTargetDirectionalSun)
                {
                    cloudRender.Sun.IsOpen = false;
                }
                {
                    // createRelationRoom on the wall data decides whether the neighbour is built
                    // at all.
                    bool isCreate = wallData.createRelationRoom();

                    if (isCreate)
                    {
                        // The neighbour's lights are set up with false and then read into its own
                        // result by SetCloudRenderResultLight. The floor-plan subsidiary rooms
                        // skip that read, and here no gamma fields are set.
                        SetLightGObj(holeRoom, false);

                        CloudRenderResult oneHoleRelationRoom = new CloudRenderResult();
                        // The neighbour result gets isHomeMode 0, the neighbour's GUID, ID 0 and
                        // its own room height. Its sun is closed.
                        oneHoleRelationRoom.isHomeMode = 0;

                        oneHoleRelationRoom.GUID = holeRoom.gUID;
                        oneHoleRelationRoom.ID = 0;
                        oneHoleRelationRoom.RoomHeight = ShareMethods.returnRoomHeight(holeRoom);

                        oneHoleRelationRoom.Points = new List<CloudRenderPointDto>();
                        oneHoleRelationRoom.Walls = new List<CloudRenderWallDto>();
                        oneHoleRelationRoom.Products = new List<CloudRenderProductDto>();
                        oneHoleRelationRoom.CustomizedLights = new List<CloudRenderLightDto>();
                        oneHoleRelationRoom.Sun = new CloudRenderSunDto();
                        oneHoleRelationRoom.Sun.IsOpen = false;

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultPointData ");
                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                        {
                            SetCloudRenderResultPointData_Accurate(oneHoleRelationRoom, holeRoom);
                        }
                        else
                        {
                            SetCloudRenderResultPointData(oneHoleRelationRoom, holeRoom);
                        }

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultProductData ");
                        SetCloudRenderResultProductData(oneHoleRelationRoom, holeRoom);

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultFloorMarkAndWallMarkData ");
                        SetCloudRenderResultFloorMarkAndWallMarkData(oneHoleRelationRoom, holeRoom);

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultWallData ");
                        SetCloudRenderResultWallData(oneHoleRelationRoom, holeRoom);

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultCeilAndFloorData ");
                        SetCloudRenderResultCeilAndFloorData(oneHoleRelationRoom, holeRoom);

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultBoDaXianData ");
                        SetCloudRenderResultBoDaXianData(oneHoleRelationRoom, holeRoom);

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultLightAndSun ");
                        SetCloudRenderResultLight(oneHoleRelationRoom, holeRoom);

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCloudRenderResult SetCloudRenderResultTiJiaoXianAndDingXian ");
                        SetCloudRenderResultTiJiaoXianAndDingXian(oneHoleRelationRoom, holeRoom);

                        // A neighbour is kept only if its helpers produced at least one point and
                        // one wall.
                        if (oneHoleRelationRoom.Points.Count > 0 && oneHoleRelationRoom.Walls.Count > 0)
                        {
                            //此房间有创建模型，添加到渲染数据中
                            cloudRender.holeRelationRoom.Add(oneHoleRelationRoom);
                        }
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetHoleRelationRoom end");
    }

    /// <summary>
    /// 通过专业产品数据添加网格体趟脚线和顶线渲染数据
    /// </summary>
    private void SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct(CloudRenderResult cloudRender, RoomProductDto roomPro, GameObject subObj)
    {
        // Requires at least four children under subObj. With fewer, it returns before anything is
        // created or added.
        if (subObj.transform.childCount < 4)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct start");
        // The list is created on first use, so several products can append to the same result.
        if (cloudRender.zhuZiTiJiaoXianAndDingXians == null)
        {
            cloudRender.zhuZiTiJiaoXianAndDingXians = new List<CloudRenderTiJiaoXianAndDingXianDto>();
        }

        // isCreate becomes true once either line has a valid ID. Otherwise needAdd is discarded.
        bool isCreate = false;

        CloudRenderTiJiaoXianAndDingXianDto needAdd = new CloudRenderTiJiaoXianAndDingXianDto();

        int i = 0;
        List<Vector3> tiJiaoGanPianList = new List<Vector3>();
        List<Vector3> dingXianGangPianList = new List<Vector3>();

        //Furniture01在Furniture02的下面，Furniture04在Furniture03的下面，所有倒下顺序
        for (i = 0; i < 4; i++)
        {
            GameObject partObj = ShareMethods.GetSubGameObjectBySubName(subObj, "Furniture0" + (i + 1));
            // The part is detached while it is read and then set back under subObj. Assigning
            // transform.parent keeps the world position, so the part ends where it started.
            partObj.transform.parent = null;

            MeshFilter mf = partObj.GetComponent<MeshFilter>();
            Mesh m = mf.mesh;

            Vector3 v1 = partObj.transform.TransformPoint(m.vertices[0]);
            Vector3 v2 = partObj.transform.TransformPoint(m.vertices[1]);

            if (i == 2)
            {
                tiJiaoGanPianList.Insert(1, v1);
                dingXianGangPianList.Insert(1, v2);
            }
            else
            {
                tiJiaoGanPianList.Add(v1);
                dingXianGangPianList.Add(v2);
            }

            partObj.transform.parent = subObj.transform;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct 1");

        int zhuZiTiJiaoXianID = 0;
        // TryParse fails on null, empty or non-numeric IDs, and values of 0 or less are also
        // rejected. The bottom line is therefore added only for a positive integer ID. The texture
        // lookup still receives the original string.
        if (int.TryParse(roomPro.zhuZiTiJiaoXianID, out zhuZiTiJiaoXianID) && zhuZiTiJiaoXianID > 0)
        {
            isCreate = true;
            needAdd.TiJiaoXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(roomPro.zhuZiTiJiaoXianID);//专业产品id
            // Heights are divided by ShareMethods.exceptNum. Bottom points keep the vertex X and
            // Z, but Y is a tenth of that scaled height rather than the vertex height. For
            // example, a scaled height of 0.08 gives every point Y 0.008.
            needAdd.TiJiaoXianHeight = roomPro.zhuZiTiJiaoXianHeight / ShareMethods.exceptNum;//专业产品趟脚线高度

            needAdd.TiJiaoXianPoints = new List<CloudRenderPointDto>();
            foreach (Vector3 oneTiJiaoGangPian in tiJiaoGanPianList)
            {
                CloudRenderPointDto onePoint = new CloudRenderPointDto();
                onePoint.X = oneTiJiaoGangPian.x;
                onePoint.Y = roomPro.zhuZiTiJiaoXianHeight / ShareMethods.exceptNum / 10;//趟脚线要抬高一点，不然看不到
                onePoint.Z = oneTiJiaoGangPian.z;
                needAdd.TiJiaoXianPoints.Add(onePoint);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct 2");

        int zhuZiDingXianID = 0;
        // The top line follows the same ID rule, independently of the bottom line.
        if (int.TryParse(roomPro.zhuZiDingXianID, out zhuZiDingXianID) && zhuZiDingXianID > 0)
        {
            isCreate = true;
            needAdd.DingXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(roomPro.zhuZiDingXianID);//专业产品id
            needAdd.DingXianHeight = roomPro.zhuZiDingXianHeight / ShareMethods.exceptNum;//专业产品顶线高度
            needAdd.DingXianPoints = new List<CloudRenderPointDto>();

            foreach (Vector3 oneTiJiaoGangPian in dingXianGangPianList)
            {
                CloudRenderPointDto onePoint = new CloudRenderPointDto();
                onePoint.X = oneTiJiaoGangPian.x;
                // Top points keep the vertex X and Z and are lowered by half the scaled height.
                // For example, vertex y 2.8 with a scaled height of 0.1 gives Y 2.75.
                onePoint.Y = oneTiJiaoGangPian.y - roomPro.zhuZiDingXianHeight / ShareMethods.exceptNum / 2;//顶线要下降一个刚好可以放线框高度的一半长度

                onePoint.Z = oneTiJiaoGangPian.z;
                needAdd.DingXianPoints.Add(onePoint);
            }
        }

        // The entry is appended only when at least one line was filled, and it may carry just one
        // of the two.
        if (isCreate)
        {
            cloudRender.zhuZiTiJiaoXianAndDingXians.Add(needAdd);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXianByRoomProduct end");
    }
}
