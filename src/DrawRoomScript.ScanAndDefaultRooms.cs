/*
 * Builds and tears down the house layout held in ShareMethods.currentProgramData and in the Athena
 * model behind DrawHouseV2SenseController. A scan result becomes points and walls, then Athena
 * rooms. Redundant points and bay-window helper points are removed from the model, the model is
 * written back to DTOs, and each door and window is placed on the wall it lies on.
 * clearScanningData empties scene children, caches and program data over several frames, and
 * saveAsNewHouse serializes a copy of the layout plus its products for CUserInterface. The
 * remaining methods build preset room outlines from fixed coordinates and gate the switches
 * between 2D, 3D and the bird's-eye 3D mode.
 */
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using DORBERIX;
using LitJson;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Imports a scan by changing scaningDto's own points in place (y flipped, then centered and
    /// scaled) before copying them into currentProgramData, so importing the same object twice
    /// would flip and rescale again. Walls come from WallList plus the bay-window outlines. The
    /// Athena model is then built, tidied, stripped of bay-window helper points and converted back,
    /// and only after that are openings attached. The centering and scale calls at the end run even
    /// when scaningDto is null.
    /// </summary>
    public void CreateHouselayoutSolutionByScanningJson(ScanningDtoV2 scaningDto)
    {
        if (scaningDto != null)
        {
            foreach (var point in scaningDto.PointList)
            {
                // The y axis is negated before the center is taken, so pointCenter is already in
                // the flipped frame.
                point.y = -point.y;
            }
            Vector2 pointCenter = GetScaningPointCenter(scaningDto.PointList);

            // xs becomes the factor from scan units to layout units: rulerperPixel divided by the
            // current Scale. Example: rulerperPixel 20 and Scale 10 give xs = 2. A zero
            // rulerperPixel leaves coordinates unscaled with xs = 1.
            float xs = (float)ShareMethods.currentProgramData.Scale;
            //如果当前比列尺为0
            if (scaningDto.rulerperPixel == 0)
            {
                xs = 1;
            }
            else
            {
                xs = scaningDto.rulerperPixel / xs;
            }
            foreach (var point in scaningDto.PointList)
            {
                // Each point is shifted so pointCenter lands on the origin, then scaled. Example:
                // center (10, 0), xs 2, point (15, 5) becomes (10, 10). The result is written back
                // into the scan point too, and the later P3/P4 lookup in scaningDto.PointList
                // reads these converted values.
                Vector3 pos = new Vector3((float)(point.x - pointCenter.x) * xs, 0, (float)(point.y - pointCenter.y) * xs);
                point.x = pos.x;
                point.y = pos.z;
                RoomPointDto dto = RoomPointDto.CreatePointByScaningPoint(point);
                ShareMethods.currentProgramData.PointList.Add(dto);
            }
            foreach (var wall in scaningDto.WallList)
            {
                if (wall == null)
                {
                    continue;
                }
                // Walls are built from the scan's point GUIDs alone; no coordinates are passed
                // here.
                RoomWallDto wallDto = RoomWallDto.CreateWallByStartAndEndPointGUID(wall.BeginPointGUID, wall.EndPointGUID);
                ShareMethods.currentProgramData.WallList.Add(wallDto);
            }
            foreach (var wall in scaningDto.DoorWindowList)
            {
                if (wall == null)
                {
                    continue;
                }
                // A bay window ("飘窗") is also added as a plain wall from its begin to its end
                // point. A corner bay window ("拐角飘窗") gets two walls meeting at CornerPointGUID.
                // Other opening types add no wall in this pass.
                if (wall.Type == "飘窗")
                {
                    RoomWallDto wallDto = RoomWallDto.CreateWallByStartAndEndPointGUID(wall.BeginPointGUID, wall.EndPointGUID);
                    ShareMethods.currentProgramData.WallList.Add(wallDto);
                }
                else if (wall.Type == "拐角飘窗")
                {
                    RoomWallDto wallDto = RoomWallDto.CreateWallByStartAndEndPointGUID(wall.BeginPointGUID, wall.CornerPointGUID);
                    ShareMethods.currentProgramData.WallList.Add(wallDto );
                    wallDto = RoomWallDto.CreateWallByStartAndEndPointGUID(wall.CornerPointGUID, wall.EndPointGUID);
                    ShareMethods.currentProgramData.WallList.Add(wallDto);

                }
            }
            // The Athena model is built from the DTO lists only after every wall, bay-window walls
            // included, has been added, and the tidy-up calls that follow act on that model.
            DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();

            //删除挨着的所有两个点中的一个点
            DrawRect.WallToWall(null);
            //删除三个点直接的点
            DrawRoom.PointToPoint();
            //让2d物体选择状态退出
            DrawRect.ClearOnePoint();

            // Second pass over openings, now on the Athena model. For a bay window, points P3 and
            // P4 are removed, and for a corner bay window, P4, P5 and P6, in each case with every
            // wall touching them. Points that cannot be found are skipped.
            foreach (var wall in scaningDto.DoorWindowList)
            {
                if (wall == null)
                {
                    continue;
                }
                if (wall.Type == "飘窗")
                {
                    AthenaPoint p1 = AthenaPoint.getAthenaPointByGUID(wall.P3);
                    if (p1 != null)
                    {
                        List<AthenaWall> lstWalls1 = p1.getRelationWalls();

                        // Walls are deleted from the end of the list backwards, which keeps the
                        // remaining indices valid if each deletion also drops the wall from this
                        // list. The point itself is deleted only after its walls.
                        for (int i = lstWalls1.Count - 1; i >= 0; i--)
                        {
                            AthenaWall oneAthernaWall = lstWalls1[i];
                            AthenaWall.deleteAthenaWallByGUID(oneAthernaWall.GUID);
                        }
                        AthenaPoint.deleteAthenaPointByGUID(wall.P3);
                    }

                    AthenaPoint p2 = AthenaPoint.getAthenaPointByGUID(wall.P4);
                    if (p2 != null)
                    {
                        List<AthenaWall> lstWalls2 = p2.getRelationWalls();

                        for (int i = lstWalls2.Count - 1; i >= 0; i--)
                        {
                            AthenaWall oneAthernaWall = lstWalls2[i];
                            AthenaWall.deleteAthenaWallByGUID(oneAthernaWall.GUID);
                        }
                        AthenaPoint.deleteAthenaPointByGUID(wall.P4);
                    }
                }
                else if (wall.Type == "拐角飘窗")
                {
                    AthenaPoint p4 = AthenaPoint.getAthenaPointByGUID(wall.P4);
                    if (p4 != null)
                    {
                        List<AthenaWall> lstWalls4 = p4.getRelationWalls();

                        for (int i = lstWalls4.Count - 1; i >= 0; i--)
                        {
                            AthenaWall oneAthernaWall = lstWalls4[i];
                            AthenaWall.deleteAthenaWallByGUID(oneAthernaWall.GUID);
                        }
                        AthenaPoint.deleteAthenaPointByGUID(wall.P4);
                    }


                    AthenaPoint p5 = AthenaPoint.getAthenaPointByGUID(wall.P5);
                    if (p5 != null)
                    {
                        List<AthenaWall> lstWalls5 = p5.getRelationWalls();

                        for (int i = lstWalls5.Count - 1; i >= 0; i--)
                        {
                            AthenaWall oneAthernaWall = lstWalls5[i];
                            AthenaWall.deleteAthenaWallByGUID(oneAthernaWall.GUID);
                        }
                        AthenaPoint.deleteAthenaPointByGUID(wall.P5);
                    }

                    AthenaPoint p6 = AthenaPoint.getAthenaPointByGUID(wall.P6);
                    if (p6 != null)
                    {
                        List<AthenaWall> lstWalls6 = p6.getRelationWalls();

                        for (int i = lstWalls6.Count - 1; i >= 0; i--)
                        {
                            AthenaWall oneAthernaWall = lstWalls6[i];
                            AthenaWall.deleteAthenaWallByGUID(oneAthernaWall.GUID);
                        }
                        AthenaPoint.deleteAthenaPointByGUID(wall.P6);
                    }
                }
            }
            // The cleaned Athena model is converted back into DTOs and ReloadAllWall redraws from
            // currentProgramData.WallList, so the openings below are matched against the final
            // walls.
            DrawHouseV2SenseController.Instance.CreateRoomDtoByAthenaRoom(false);


            DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            // Third pass: attach each opening to a wall. Openings whose begin or end point GUID is
            // not found in the program data are skipped.
            foreach (var scanningWall in scaningDto.DoorWindowList)
            {
                if (scanningWall == null)
                {
                    continue;
                }
                RoomWallDto tempWallDto = null;
                RoomPointDto fisrPoint = ShareMethods.GetPointDataByGUID(scanningWall.BeginPointGUID);
                RoomPointDto secondPoint = ShareMethods.GetPointDataByGUID(scanningWall.EndPointGUID);

                if (fisrPoint == null || secondPoint == null)
                {
                    continue;
                }
                double distance = 0;
                int valueTemp = 0;
                // The first wall whose segment contains both opening endpoints is taken. distance
                // runs from that wall's begin point to the opening's midpoint, and valueTemp is
                // the opening width times 10, floored. Example: wall (-1, 0) to (3, 0), opening
                // (0, 0) to (1.5, 0): midpoint (0.75, 0), distance 1.75, valueTemp 15. If no wall
                // matches, the opening is not added.
                foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
                {

                    RoomPointDto startPoint = ShareMethods.GetPointDataByGUID(wallDto.BeginPointGUID);
                    RoomPointDto endPoint = ShareMethods.GetPointDataByGUID(wallDto.EndPointGUID);
                    // Walls with a point that cannot be found are passed over rather than
                    // compared.
                    if (startPoint == null || endPoint == null)
                    {
                        continue;
                    }

                    bool f1 = shareMathD.CheckPointInSegment(startPoint.MyV2(), endPoint.MyV2(), fisrPoint.MyV2());
                    bool f2 = shareMathD.CheckPointInSegment(startPoint.MyV2(), endPoint.MyV2(), secondPoint.MyV2());

                    //如果在这条线上
                    if (f1 && f2)
                    {
                        tempWallDto = wallDto;
                        //门窗的中心点
                        Vector2 tempVec = shareMathD.GetCenterPoint(fisrPoint.MyV2(), secondPoint.MyV2());
                        //距离这条墙起始点的长度
                        distance = Vector2.Distance(tempVec, startPoint.MyV2());
                        valueTemp = Mathf.FloorToInt(Vector2.Distance(fisrPoint.MyV2(), secondPoint.MyV2()) * 10);
                        break;
                    }

                }


                // Each of the three opening lists is created if null, so the Add calls below
                // cannot throw on a wall that arrived without them.
                if (tempWallDto != null)
                {
                    if (tempWallDto.WallDoorList == null)
                    {
                        tempWallDto.WallDoorList = new List<RoomWallDoorDto>();
                    }
                    if (tempWallDto.WallWindowList == null)
                    {
                        tempWallDto.WallWindowList = new List<RoomWallWindowDto>();
                    }
                    if (tempWallDto.WallHoleList == null)
                    {
                        tempWallDto.WallHoleList = new List<RoomWallHoleDto>();
                    }
                    // The floored width from valueTemp leads the ID string, so with valueTemp 15 a
                    // window gets "15_200_1500". Windows, bay windows and doors differ only in the
                    // two fixed fields after the width and in the extra value passed.
                    if (scanningWall.Type == "窗")
                    {
                        string guiSheetIDA = valueTemp + "_200_1500";
                        double wallIntervalLeft = 90;
                        scanningWall.Type = "窗";
                        RoomWallWindowDto wind1 = RoomWallWindowDto.CreateWinByScaningData(tempWallDto.gUID, scanningWall.Type, distance, guiSheetIDA, wallIntervalLeft);
                        tempWallDto.WallWindowList.Add(wind1);
                        DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(tempWallDto, null, wind1, scanningWall,Vector2.zero, Vector2.zero);
                    }
                    else if (scanningWall.Type == "飘窗")
                    {
                        string guiSheetID = valueTemp + "_600_1500";
                        double windowInterval = 45;
                        scanningWall.Type = "飘窗";
                        RoomWallWindowDto wind1 = RoomWallWindowDto.CreateWinByScaningData(tempWallDto.gUID, scanningWall.Type, distance, guiSheetID, windowInterval);
                        tempWallDto.WallWindowList.Add(wind1);
                        Vector2 p1= Vector2.zero;
                        Vector2 p2 = Vector2.zero;
                        bool p1Have = false;
                        bool p2Have = false;
                        // The 2D object for a bay window also needs the positions of P3 and P4,
                        // taken from the scan's own point list, which holds the converted
                        // coordinates written above. The first match for each GUID wins and the
                        // loop stops once both are found. A GUID that is absent leaves its
                        // position at Vector2.zero.
                        foreach (var point in scaningDto.PointList)
                        {
                            if (point.gUID == scanningWall.P3 && !p1Have)
                            {
                                p1 = new Vector2((float)point.x, (float)point.y);
                                p1Have = true;
                            }
                            if (point.gUID == scanningWall.P4 && !p2Have)
                            {
                                p2 = new Vector2((float)point.x, (float)point.y);
                                p2Have = true;
                            }
                            if(p1Have && p2Have)
                            {
                                break;
                            }
                        }
                        DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(tempWallDto, null, wind1, scanningWall, p1, p2);
                    }
                    else if (scanningWall.Type == "拐角飘窗")
                    {
                    }
                    else if (scanningWall.Type == "门" || scanningWall.Type == "入户门")
                    {
                        // Doors, entrance doors ("入户门") included, go into WallDoorList. Their 2D
                        // object is created with no window and zero extra positions.
                        string guiSheetID = valueTemp + "_200_2200";
                        RoomWallDoorDto door1 = RoomWallDoorDto.CreateDoorByScaningData(tempWallDto.gUID, scanningWall.Type, distance, guiSheetID);
                        tempWallDto.WallDoorList.Add(door1);

                        DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(tempWallDto, door1, null, scanningWall, Vector2.zero, Vector2.zero);
                    }
                }


            }
           
        }

        // Runs whether or not a scan was given.
        ShareMethods.Goto3DSetHouseCenterPoint(null);
        setCurHouseAnParentScale();

    }

    /// <summary>
    /// Coroutine that resets the scene and program data to an empty layout. Each `yield return 0`
    /// waits one frame between stages, spreading the work over several frames. Under houseAnchor,
    /// lines, points, flools and furniturePanel, only children whose name is longer than 20
    /// characters are destroyed. Destroy is deferred to the end of the frame, so childCount does
    /// not drop inside a loop and indexing by i reaches every child.
    /// </summary>
    IEnumerator clearScanningData()
    {
        for (int i = 0; i < GlobalObject.houseAnchor.transform.childCount; i++)
        {
            GameObject destroyGObj = GlobalObject.houseAnchor.transform.GetChild(i).gameObject;
            if (destroyGObj.name.Length > 20)
            {
                Destroy(destroyGObj);
                destroyGObj = null;
            }
        }
        yield return 0;
        for (int i = 0; i < GlobalObject.lines.transform.childCount; i++)
        {
            GameObject destroyGObj = GlobalObject.lines.transform.GetChild(i).gameObject;
            if (destroyGObj.name.Length > 20)
            {
                Destroy(destroyGObj);
                destroyGObj = null;
            }
        }
        yield return 0;
        for (int i = 0; i < GlobalObject.points.transform.childCount; i++)
        {
            GameObject destroyGObj = GlobalObject.points.transform.GetChild(i).gameObject;
            if (destroyGObj.name.Length > 20)
            {
                // In points, the child named DefGObj_horizontalLine survives even when its name
                // passes the length test.
                if (destroyGObj.name != "DefGObj_horizontalLine")
                {
                    Destroy(destroyGObj);
                    destroyGObj = null;
                }
            }
        }
        yield return 0;
        for (int i = 0; i < GlobalObject.flools.transform.childCount; i++)
        {
            GameObject destroyGObj = GlobalObject.flools.transform.GetChild(i).gameObject;
            if (destroyGObj.name.Length > 20)
            {
                Destroy(destroyGObj);
                destroyGObj = null;
            }
        }
        yield return 0;
        for (int i = 0; i < GlobalObject.furniturePanel.transform.childCount; i++)
        {
            GameObject destroyGObj = GlobalObject.furniturePanel.transform.GetChild(i).gameObject;
            if (destroyGObj.name.Length > 20)
            {
                Destroy(destroyGObj);
                destroyGObj = null;
            }
        }
        yield return 0;
        for (int i = 0; i < CHouse2D.cHouse2D.gaLoadBox2DList.Count; i++)
        {
            GameObject destroyGObj = CHouse2D.cHouse2D.gaLoadBox2DList[i];
            // Null entries in gaLoadBox2DList are skipped.
            if (destroyGObj != null)
            {
                Destroy(destroyGObj);
                destroyGObj = null;
            }
        }
        // The loaded-object cache is emptied once the boxes it may refer to have been queued for
        // destruction.
        ShareMethods.shareMethods.loaderObjectDic.Clear();
        yield return 0;
        foreach (string guid in ShareMethods.shareMethods.textureAssetDic.Keys)
        {
            Texture2D tex = ShareMethods.shareMethods.textureAssetDic[guid];
            if (tex != null)
            {
                tex = null;
            }
        }
        ShareMethods.shareMethods.textureAssetDic.Clear();
        yield return 0;
        // Materials are destroyed with DestroyImmediate and allowDestroyingAssets set to true,
        // which Unity requires before it will destroy asset objects. The dictionary is cleared
        // afterwards.
        foreach (string guid in ShareMethods.loadedMaterial.Keys)
        {
            Material mat = ShareMethods.loadedMaterial[guid];
            if (mat != null)
            {
                DestroyImmediate(mat, true);
                mat = null;
            }
        }
        ShareMethods.loadedMaterial.Clear();
        // Program data returns to fixed defaults. Afterwards Scale is 10, so a scan imported next
        // divides rulerperPixel by 10.
        ShareMethods.currentProgramData.Scale = 10;
        ShareMethods.currentProgramData.amount = 0;
        ShareMethods.currentProgramData.HouseLayoutSolutionArea = 0;
        ShareMethods.currentProgramData.lightvalue = 0;
        ShareMethods.currentProgramData.houseHeight = 2.8f;
        ShareMethods.currentProgramData.ProviderType = 1;
        ShareMethods.currentProgramData.basicsProviderType = 1;
        ShareMethods.currentProgramData.ProviderVersion = 1;
        ShareMethods.currentProgramData.PointList.Clear();
        ShareMethods.currentProgramData.WallList.Clear();
        ShareMethods.currentProgramData.RoomList.Clear();
        // The Athena solution's points and walls are cleared alongside the DTO lists, so both
        // start empty together.
        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Clear();
        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Clear();

        // Asset unloading and GC.Collect come last, once the references above have been dropped,
        // each followed by a wait for end of frame.
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
        GC.Collect();
        yield return new WaitForEndOfFrame();
    }



    /// <summary>
    /// Coroutine that builds a copy of the current layout and passes it as JSON to
    /// CUserInterface.fnReturnSaveAsNewHousetoIOS. When there are no solution textures, it first
    /// waits for CHouse3D.CutImage to finish. Otherwise, the main and small image names are the
    /// last path segments of the first texture's URLs, e.g. "a/b/main.jpg" gives "main.jpg".
    /// </summary>
    public IEnumerator saveAsNewHouse()
    {
        if (ShareMethods.currentProgramData.solutionTextures == null || ShareMethods.currentProgramData.solutionTextures.Count == 0)
        {
            yield return StartCoroutine(CHouse3D.cHouse3D.CutImage(true, false));
        }
        else
        {
            if (ShareMethods.currentProgramData.solutionTextures[0].downLoadUrl != null && ShareMethods.currentProgramData.solutionTextures[0].downLoadUrl.Length > 0)
            {
                string[] fullNameArr = ShareMethods.currentProgramData.solutionTextures[0].downLoadUrl.Split(new char[] { '/' });
                ShareMethods.currentProgramData.MainImageFullName = fullNameArr[fullNameArr.Length - 1];

                string[] smallFullNameArr = ShareMethods.currentProgramData.solutionTextures[0].SmallImageUrl.Split(new char[] { '/' });
                ShareMethods.currentProgramData.MainSmallImageFullName = smallFullNameArr[smallFullNameArr.Length - 1];
            }

        }

        // Several fields of currentProgramData are filled in before serialization so the copy
        // carries them: the drawing engine as a string, room product IDs, texture colour data and
        // shared room data.
        ShareMethods.currentProgramData.GaiaHouseSolutionDataString = AccurateDrawCreateGObj.current.drawingEnginee + "";
        drawRoomScript.setSaveRoomProductIDs(ShareMethods.currentProgramData);
        ShareMethods.currentProgramData.texturechangecolors = ShareMethods.shareMethods.GetCurTextureChangeColorsData();
        ShareMethods.shareMethods.GetShareAIRoomData(ShareMethods.currentProgramData);
        // Round-tripping through LitJson yields returnHouseDto as a new object built from the
        // serialized data, separate from currentProgramData. originalGUID is read from
        // currentProgramData after ChangeCurDataGUID has run on the copy.
        string jsonvalue = JsonMapper.ToJson(ShareMethods.currentProgramData);
        HouseLayoutSolutionDto returnHouseDto = JsonMapper.ToObject<HouseLayoutSolutionDto>(jsonvalue);

        List<ProductDtos> pros = new List<ProductDtos>();
        foreach (RoomDto roomValue in ShareMethods.currentProgramData.RoomList)
        {
            // Products are gathered only from rooms whose DeleteStatus is not 1.
            if (roomValue.DeleteStatus == 1)
            {
                continue;
            }
            List<ProductDtos> temprudceDtoPro = null;
            CHouse3D.cHouse3D.GetProductAndWuCaiList(roomValue, out  temprudceDtoPro);
            pros.AddRange(temprudceDtoPro);
        }
        returnHouseDto.ProductsList = pros;
        drawRoomScript.ChangeCurDataGUID(returnHouseDto, true);
        returnHouseDto.originalGUID = ShareMethods.currentProgramData.gUID;
        string returnJson = JsonConvert.SerializeObject(returnHouseDto);
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            string path = ShareMethods.ReturnChoosePath("JSONDATA.txt", string.Empty).Replace("file://", string.Empty);
            ShareMethods.CreateU3dLogFile(path, returnJson);
        }
        CUserInterface.fnReturnSaveAsNewHousetoIOS(returnJson);
    }

    public void MobileCreateDefaultRoomByRoomType(CreateRoomType roomType)
    {
        // Builds a preset room straight from a fixed outline. Each template lists every corner
        // once, in order, around the origin, and MobileCreateRoomByPoints closes the loop.
        // RoomTypeNone only resets the loading state. RoomTypeConcave and RoomTypeCross add no
        // points, so they reach MobileCreateRoomByPoints with an empty list.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MobileCreateDefaultRoomByRoomType" + roomType);
        GlobalObject.houseAnchor.transform.localPosition = Vector3.zero;
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        if (roomType == CreateRoomType.RoomTypeNone)
        {
            CUserInterface.fnSetLoading("0");
        }
        else
        {

            List<Vector2> tempPoints = new List<Vector2>();
            switch (roomType)
            {
                case CreateRoomType.RoomTypeNone:
                    break;
                case CreateRoomType.RoomTypeRect:
                    // Square 500 units on a side, corners at (±250, ±250).
                    tempPoints.Add(new Vector2(250f, -250f));
                    tempPoints.Add(new Vector2(-250f, -250f));
                    tempPoints.Add(new Vector2(-250f, 250f));
                    tempPoints.Add(new Vector2(250f, 250f));
                    break;
                case CreateRoomType.RoomTypeL:
                    // L shape: the square with its (250, 250) quarter cut away, six corners.
                    tempPoints.Add(new Vector2(250f, -250f));
                    tempPoints.Add(new Vector2(-250f, -250f));
                    tempPoints.Add(new Vector2(-250f, 250f));
                    tempPoints.Add(new Vector2(0, 250f));
                    tempPoints.Add(new Vector2(0, 0f));
                    tempPoints.Add(new Vector2(250f, 0f));
                    break;
                case CreateRoomType.RoomTypeConvex:
                    tempPoints.Add(new Vector2(300f, -300f));
                    tempPoints.Add(new Vector2(-300f, -300f));
                    tempPoints.Add(new Vector2(-300f, 100f));
                    tempPoints.Add(new Vector2(-100f, 100f));
                    tempPoints.Add(new Vector2(-100f, 300f));
                    tempPoints.Add(new Vector2(100f, 300f));
                    tempPoints.Add(new Vector2(100f, 100f));
                    tempPoints.Add(new Vector2(300f, 100f));
                    break;
                case CreateRoomType.RoomTypeLMirror:
                    // Mirror of the L: the quarter at (-250, 250) is cut away instead.
                    tempPoints.Add(new Vector2(250f, -250f));
                    tempPoints.Add(new Vector2(-250f, -250f));
                    tempPoints.Add(new Vector2(-250f, 0));
                    tempPoints.Add(new Vector2(0f, 0));
                    tempPoints.Add(new Vector2(0f, 250f));
                    tempPoints.Add(new Vector2(250f, 250f));
                    break;
                case CreateRoomType.RoomTypeConvexMirror:
                    tempPoints.Add(new Vector2(300f, -100f));
                    tempPoints.Add(new Vector2(100f, -100f));
                    tempPoints.Add(new Vector2(100f, -300f));
                    tempPoints.Add(new Vector2(-100f, -300f));
                    tempPoints.Add(new Vector2(-100f, -100f));
                    tempPoints.Add(new Vector2(-300f, -100f));
                    tempPoints.Add(new Vector2(-300f, 300f));
                    tempPoints.Add(new Vector2(300f, 300f));

                    break;
                case CreateRoomType.RoomTypeConcave:
                    break;
                case CreateRoomType.RoomTypeCross:
                    break;

            }
            MobileCreateRoomByPoints(tempPoints);
        }
    }


    private void MobileCreateRoomByPoints(List<Vector2> points)
    {
        // Selection markers for points and walls are parked before new geometry is drawn.
        GlobalObject.pointChooseState.transform.localPosition = new Vector3(10000, 10000, 10000);
        GlobalObject.wallChooseState.transform.localPosition = new Vector3(10000, 10000, 10000);


        List<RoomPointDto> lstp = new List<RoomPointDto>();
        // Every point gets a new GUID, a 2D object and an entry in PointList. lstp keeps just this
        // room's points for the wall loop.
        for (int i = 0; i < points.Count; i++)
        {
            RoomPointDto oneRoomPointDto = new RoomPointDto();
            oneRoomPointDto.gUID = Guid.NewGuid().ToString();
            oneRoomPointDto.x = points[i].x;
            oneRoomPointDto.y = points[i].y;
            oneRoomPointDto.DeleteStatus = 0;
            DrawHouseImage.current.CreatePointGObj(oneRoomPointDto, points[i], true);
            lstp.Add(oneRoomPointDto);
            ShareMethods.currentProgramData.PointList.Add(oneRoomPointDto);
        }



        // Wall i joins point i to point i + 1, and the last wall returns to point 0. Example with
        // four points: walls 0 to 1, 1 to 2, 2 to 3 and 3 to 0. With an empty list, no points or
        // walls are added, but the build, redraw and camera steps below still run.
        for (int i = 0; i < lstp.Count; i++)
        {
            int endPoint = i;
            int lastPoint = i + 1;
            if (i == lstp.Count - 1)
            {
                lastPoint = 0;
            }
            RoomWallDto oneRoomWallDto = new RoomWallDto();
            oneRoomWallDto.gUID = Guid.NewGuid().ToString();
            oneRoomWallDto.BeginPointGUID = lstp[endPoint].gUID;
            oneRoomWallDto.EndPointGUID = lstp[lastPoint].gUID;
            oneRoomWallDto.DeleteStatus = 0;
            // New walls take the shared ShareMethods.lineWidth as thickness.
            oneRoomWallDto.thickness = ShareMethods.lineWidth;
            ShareMethods.currentProgramData.WallList.Add(oneRoomWallDto);
        }
        //非激光所有线都生成
        DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();
        // ReloadAllWall redraws from WallList and EndDrawRoom ends the drawing step before the
        // camera is aimed using the new PointList.
        DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
        EndDrawRoom();

        cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList);
        CUserInterface.fnSetLoading("0");
    }


    /// <summary>
    /// 选择默认的户型
    /// </summary>
    /// <param name="roomType"></param>
    public void CreateDefaultRoomByRoomType(CreateRoomType roomType)
    {
        // Unlike the mobile variant, this hands the outline to FreeDrawRoom.CreateRoomByPoints and
        // leaves isDrawRoom true, which makes AccurateDrawGo3DHome refuse to start. Every template
        // here stops one corner short of the matching mobile list; the rectangle has three points,
        // with (250, 250) absent. RoomTypeConcave and RoomTypeCross have outlines only here. With
        // RoomTypeNone no room is created; isAccurateDrawRoom is cleared and drawing mode is
        // switched on.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDefaultRoomByRoomType" + roomType);
        GlobalObject.houseAnchor.transform.localPosition = Vector3.zero;
        CHouse2D_UndoAndRedo.isRecordHave2D = true;
        if (roomType == CreateRoomType.RoomTypeNone)
        {
            isAccurateDrawRoom = false;
            isDrawRoom = true;
        }
        else
        {
            isDrawRoom = true;
            List<Vector2> tempPoints = new List<Vector2>();
            switch (roomType)
            {
                case CreateRoomType.RoomTypeNone:
                    break;
                case CreateRoomType.RoomTypeRect:
                    tempPoints.Add(new Vector2(250f, -250f));
                    tempPoints.Add(new Vector2(-250f, -250f));
                    tempPoints.Add(new Vector2(-250f, 250f));
                    break;
                case CreateRoomType.RoomTypeL:
                    tempPoints.Add(new Vector2(250f, -250f));
                    tempPoints.Add(new Vector2(-250f, -250f));
                    tempPoints.Add(new Vector2(-250f, 250f));
                    tempPoints.Add(new Vector2(0, 250f));
                    tempPoints.Add(new Vector2(0, 0f));

                    break;
                case CreateRoomType.RoomTypeConvex:
                    tempPoints.Add(new Vector2(300f, -300f));
                    tempPoints.Add(new Vector2(-300f, -300f));
                    tempPoints.Add(new Vector2(-300f, 100f));
                    tempPoints.Add(new Vector2(-100f, 100f));
                    tempPoints.Add(new Vector2(-100f, 300f));
                    tempPoints.Add(new Vector2(100f, 300f));
                    tempPoints.Add(new Vector2(100f, 100f));
                    break;
                case CreateRoomType.RoomTypeLMirror:
                    tempPoints.Add(new Vector2(250f, -250f));
                    tempPoints.Add(new Vector2(-250f, -250f));
                    tempPoints.Add(new Vector2(-250f, 0));
                    tempPoints.Add(new Vector2(0f, 0));
                    tempPoints.Add(new Vector2(0f, 250f));

                    break;
                case CreateRoomType.RoomTypeConvexMirror:
                    tempPoints.Add(new Vector2(300f, -100f));
                    tempPoints.Add(new Vector2(100f, -100f));
                    tempPoints.Add(new Vector2(100f, -300f));
                    tempPoints.Add(new Vector2(-100f, -300f));
                    tempPoints.Add(new Vector2(-100f, -100f));
                    tempPoints.Add(new Vector2(-300f, -100f));
                    tempPoints.Add(new Vector2(-300f, 300f));

                    break;
                case CreateRoomType.RoomTypeConcave:
                    tempPoints.Add(new Vector2(300, -300));
                    tempPoints.Add(new Vector2(-300, -300));
                    tempPoints.Add(new Vector2(-300, 300));
                    tempPoints.Add(new Vector2(-100, 300));
                    tempPoints.Add(new Vector2(-100, 100));
                    tempPoints.Add(new Vector2(100, 100));
                    tempPoints.Add(new Vector2(100, 300));

                    break;
                case CreateRoomType.RoomTypeCross:
                    tempPoints.Add(new Vector2(300, -100));
                    tempPoints.Add(new Vector2(100, -100));
                    tempPoints.Add(new Vector2(100, -300));
                    tempPoints.Add(new Vector2(-100, -300));
                    tempPoints.Add(new Vector2(-100, -100));
                    tempPoints.Add(new Vector2(-300, -100));
                    tempPoints.Add(new Vector2(-300, 100));
                    tempPoints.Add(new Vector2(-100, 100));
                    tempPoints.Add(new Vector2(-100, 300));
                    tempPoints.Add(new Vector2(100, 300));
                    tempPoints.Add(new Vector2(100, 100));
                    break;

            }
            FreeDrawRoom.current.CreateRoomByPoints(tempPoints);
        }
        // Runs for every room type, RoomTypeNone included.
        ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
    }


    public void Goto3DHomeClickDown()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Goto3DHomeClickDown");
        // ProviderVersion 1 layouts only get a toast and never enter the bird's-eye view; any
        // other version goes through the checks in AccurateDrawGo3DHome.
        if (ShareMethods.currentProgramData.ProviderVersion == 1)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Goto3DHomeClickDown1");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("该样板间不支持鸟瞰功能",0);
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Goto3DHomeClickDown2");
            AccurateDrawGo3DHome();
        }
    }

    /// <summary>
    /// 点击3d按钮和装修方案保存的时候触发生成GaiaDrawingEnginee
    /// </summary>
    public void Goto3DClickDown()
    {
        // ProviderVersion decides the path. Version 1 ends an active MobileGuid and calls
        // Go3D(true); other versions use AccurateDrawGo3D. Unused assets are unloaded on both
        // paths once the switch has been started.
        UIBaseManger.ClosePopPanel();
        mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.CallerStartTime, "ProviderVersion = " + ShareMethods.currentProgramData.ProviderVersion + "");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Goto3DClickDown");
        if (ShareMethods.currentProgramData.ProviderVersion == 1)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Goto3DClickDown1");
            //当从鸟瞰和3D切换到2D时需要把MobileGui这种东西 关闭
            if (MobileGuid.IsMobileGuid)
            {
                MobileGuid.mobileguid.MobileGuidEnd();
            }
            Go3D(true);
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Goto3DClickDown2");
            AccurateDrawGo3D();

        }
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 当从鸟瞰往2D切换的时候需要进行的相关操作
    /// </summary>
    public void From3DHomeTo2D()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("From3DHomeTo2D");
        Resources.UnloadUnusedAssets();
        // The bird's-eye view is cleared only when AppCurrentMode is HomeMode, which
        // AccurateDrawGo3DHome sets; in any other mode only asset unloading happens.
        if(AppCurrentMode == AppMode.HomeMode)
        {
            AppCurrentMode = AppMode.NormalMode;
            Clear3DHome();
        }
    }

    /// <summary>
    ///  进入鸟瞰3D
    /// </summary>
    private void AccurateDrawGo3DHome()
    {

        // Texture quality is set to Low before any check, so it stays Low even when a guard below
        // returns early. The guards run in order: no rooms, facsimile underlay being set, room
        // drawing still active, product grouping in progress, any room not closed. Each one shows
        // a toast and returns. Only when all pass does the loading indicator turn on and HomeMode
        // begin.
        ShareMethods.shareMethods.curTextureQuality = "Low";
        ShareMethods.shareMethods.AddLogStrMessage("AccurateDrawGo3D  begin");
        if (AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Count <= 0)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 请先画房间");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先画房间",0);
            return;
        }
        if (facsimileStart)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 正在设置临摹底图");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在设置临摹底图",0);
            return;
        }

        if (isDrawRoom)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 请先画房间");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先画房间",0);
            return;
        }
        if (ShareMethods.shareMethods.isAddProductGroup)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 正在设置组合");
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在设置组合",0);
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 1");
        //判断当前有没有开闭合的房间
        bool weiBihe = false;
        // The scan stops at the first room that is not closed, since one such room is enough to
        // refuse.
        foreach (var oneRoom in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
        {
            if (!oneRoom.IsClosed)
            {
                weiBihe = true;
                break;
            }
        }
        if (weiBihe)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先闭合房间",0);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 请先闭合房间");
            return;
        }
        CUserInterface.fnSetLoading("1");
        if (AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Count >= 1)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome 进入3D时清理2D删除的物体");
            AppCurrentMode = AppMode.HomeMode;
            // Unused 2D products are cleared globally first, then per room, using the IDs that
            // getRemoveProductIDsByRoom returns for that room's DTO.
            ShareMethods.shareMethods.clearAll2DDontUsedPro();
            List<GaiaDrawingEnginee.GaiaRoom> newRooms = AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms;
            foreach (var oneRoom in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
            {
                RoomDto value = ShareMethods.GetRoomDtoDataByGUID(oneRoom.GUID);
                List<string> delProGuids = ShareMethods.shareMethods.getRemoveProductIDsByRoom(value);
                ShareMethods.shareMethods.clearDontUsedProByIDs(delProGuids, value);

            }
            // The CreatRoom coroutine handle is kept in go3DCoroutine. newRooms is the same list
            // object as the engine's Rooms, not a copy.
            go3DCoroutine = StartCoroutine(CreatRoom(newRooms));
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AccurateDrawGo3DHome end");
    }
}
