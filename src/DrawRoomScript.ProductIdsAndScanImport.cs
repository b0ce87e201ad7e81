/*
 * Builds two kinds of data in the shared ShareMethods.currentProgramData. One is a de-duplicated
 * list of every product ID used by live rooms, walls, products and sub-textures. The other is a
 * house layout built from scan JSON. The ID collector is a coroutine that clears houseLayoutProIDs
 * and refills it in four passes, yielding a frame between passes; when not saving, it also hands
 * IDs to createProToUsed. The scan import parses the JSON and flips, centers and scales the
 * points. It then adds point and wall data, draws them, and attaches doors and windows to the
 * first wall that contains both of their endpoints. Finally it builds rooms, ends drawing and
 * resets the loading indicator. The remaining methods look up scanning points and walls by GUID,
 * or clear the point, wall and room lists together with their scene objects.
 */
using Newtonsoft.Json;

using System.Collections;
using System.Collections.Generic;

using System.Linq;

using UnityEngine;
public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Coroutine that rebuilds houseLayoutProIDs from scratch, so callers must run it with
    /// StartCoroutine and wait for it to finish before reading the list. An ID counts only when it
    /// is non-null, non-empty and not "0"; Contains checks keep each ID once, in order of first
    /// occurrence. Entries with DeleteStatus 1 are skipped. When isSaveProgram is false,
    /// createProToUsed is also called, once per occurrence rather than once per unique ID.
    /// </summary>
    IEnumerator addHouseLayoutProductIDToList(bool isSaveProgram)
    {
        ShareMethods.shareMethods.AddLogStrMessage(@"addHouseLayoutProductIDToList  statr  isSaveProgram =" + isSaveProgram);
        // Clearing first means IDs from earlier runs or deleted items never survive into the new
        // list.
        ShareMethods.currentProgramData.houseLayoutProIDs.Clear();

        // Each yield return 0 waits one frame, spreading the four passes (rooms, walls, room
        // products, sub-textures) over separate frames.
        yield return 0;

        // Pass 1: ceiling and floor textures of each live room, plus the texture and floor texture
        // of each live entry in its BoDaXianList.
        foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
        {
            if (roomDto == null || roomDto.DeleteStatus == 1)
            {
                continue;

            }
            if (roomDto.CeilingTex != null && roomDto.CeilingTex.ProductID != null &&
                        roomDto.CeilingTex.ProductID != string.Empty && roomDto.CeilingTex.ProductID != "0")
            {
                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomDto.CeilingTex.ProductID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomDto.CeilingTex.ProductID);
                }

                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomDto.CeilingTex.ProductID);
                }
            }

            if (roomDto.FloorTex != null && roomDto.FloorTex.ProductID != null &&
                roomDto.FloorTex.ProductID != string.Empty && roomDto.FloorTex.ProductID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomDto.FloorTex.ProductID);
                }


                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomDto.FloorTex.ProductID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomDto.FloorTex.ProductID);
                }
            }

            if (roomDto.BoDaXianList != null && roomDto.BoDaXianList.Count > 0)
            {

                foreach (BoDaXianDto boDaXianDto in roomDto.BoDaXianList)
                {
                    if (boDaXianDto == null || boDaXianDto.DeleteStatus == 1)
                    {
                        continue;

                    }
                    // Unlike FloorTex on the next check, BoDaXianTex itself is not tested for null
                    // here.
                    if (boDaXianDto.BoDaXianTex.ProductID != null && boDaXianDto.BoDaXianTex.ProductID != string.Empty && boDaXianDto.BoDaXianTex.ProductID != "0")
                    {
                        if (!isSaveProgram)
                        {
                            ShareMethods.shareMethods.createProToUsed(boDaXianDto.BoDaXianTex.ProductID);
                        }

                        if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(boDaXianDto.BoDaXianTex.ProductID))
                        {
                            ShareMethods.currentProgramData.houseLayoutProIDs.Add(boDaXianDto.BoDaXianTex.ProductID);
                        }
                    }
                    if (boDaXianDto.FloorTex != null && boDaXianDto.FloorTex.ProductID != null && boDaXianDto.FloorTex.ProductID != string.Empty && boDaXianDto.FloorTex.ProductID != "0")
                    {
                        if (!isSaveProgram)
                        {
                            ShareMethods.shareMethods.createProToUsed(boDaXianDto.FloorTex.ProductID);
                        }

                        if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(boDaXianDto.FloorTex.ProductID))
                        {
                            ShareMethods.currentProgramData.houseLayoutProIDs.Add(boDaXianDto.FloorTex.ProductID);
                        }
                    }

                }
            }
        }

        yield return 0;

        // Pass 2: doors, windows and holes on each live wall, its WallMeshA texture, its four
        // TiJiaoXian and DingXian IDs, and its YaoXian entries.
        foreach (RoomWallDto roomWallDto in ShareMethods.currentProgramData.WallList)
        {
            if (roomWallDto == null || roomWallDto.DeleteStatus == 1)
            {
                continue;

            }
            if (roomWallDto.WallDoorList != null && roomWallDto.WallDoorList.Count > 0)
            {
                foreach (RoomWallDoorDto roomWallDoorDto in roomWallDto.WallDoorList)
                {
                    if (roomWallDoorDto == null || roomWallDoorDto.DeleteStatus == 1)
                    {
                        continue;

                    }
                    // Door, window and hole IDs only need to be non-empty to be listed; unlike the
                    // texture IDs, a value of "0" is not excluded.
                    if (!string.IsNullOrEmpty(roomWallDoorDto.doorProductID) &&
                        !ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomWallDoorDto.doorProductID))
                    {
                        ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomWallDoorDto.doorProductID);

                    }
                    // Here createProToUsed sits outside the ID check above, so it runs for every
                    // live door even when doorProductID is empty or already listed.
                    if (!isSaveProgram)
                    {
                        ShareMethods.shareMethods.createProToUsed(roomWallDoorDto.doorProductID);
                    }
                }
            }

            if (roomWallDto.WallWindowList != null && roomWallDto.WallWindowList.Count > 0)
            {
                foreach (RoomWallWindowDto winDto in roomWallDto.WallWindowList)
                {
                    if (winDto == null || winDto.DeleteStatus == 1)
                    {
                        continue;

                    }
                    if (!string.IsNullOrEmpty(winDto.doorProductID) &&
                        !ShareMethods.currentProgramData.houseLayoutProIDs.Contains(winDto.doorProductID))
                    {
                        ShareMethods.currentProgramData.houseLayoutProIDs.Add(winDto.doorProductID);

                    }

                    if (!isSaveProgram)
                    {
                        ShareMethods.shareMethods.createProToUsed(winDto.doorProductID);
                    }
                }
            }

            if (roomWallDto.WallHoleList != null && roomWallDto.WallHoleList.Count > 0)
            {
                foreach (RoomWallHoleDto holeDto in roomWallDto.WallHoleList)
                {
                    if (holeDto == null || holeDto.DeleteStatus == 1)
                    {
                        continue;

                    }
                    if (!string.IsNullOrEmpty(holeDto.doorProductID) &&
                        !ShareMethods.currentProgramData.houseLayoutProIDs.Contains(holeDto.doorProductID))
                    {
                        ShareMethods.currentProgramData.houseLayoutProIDs.Add(holeDto.doorProductID);
                    }
                    if (!isSaveProgram)
                    {
                        ShareMethods.shareMethods.createProToUsed(holeDto.doorProductID);
                    }
                }
            }


            if (roomWallDto.WallMeshATex != null && roomWallDto.WallMeshATex.ProductID != null &&
                roomWallDto.WallMeshATex.ProductID != string.Empty && roomWallDto.WallMeshATex.ProductID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomWallDto.WallMeshATex.ProductID);
                }


                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomWallDto.WallMeshATex.ProductID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomWallDto.WallMeshATex.ProductID);
                }
            }

            if (roomWallDto.WallMeshATiJiaoXianID != null && roomWallDto.WallMeshATiJiaoXianID != string.Empty && roomWallDto.WallMeshATiJiaoXianID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomWallDto.WallMeshATiJiaoXianID);
                }


                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomWallDto.WallMeshATiJiaoXianID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomWallDto.WallMeshATiJiaoXianID);
                }
            }


            if (roomWallDto.WallMeshBTiJiaoXianID != null && roomWallDto.WallMeshBTiJiaoXianID != string.Empty && roomWallDto.WallMeshBTiJiaoXianID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomWallDto.WallMeshBTiJiaoXianID);
                }

                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomWallDto.WallMeshBTiJiaoXianID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomWallDto.WallMeshBTiJiaoXianID);
                }
            }



            if (roomWallDto.WallMeshADingXianID != null && roomWallDto.WallMeshADingXianID != string.Empty && roomWallDto.WallMeshADingXianID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomWallDto.WallMeshADingXianID);
                }


                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomWallDto.WallMeshADingXianID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomWallDto.WallMeshADingXianID);
                }
            }


            if (roomWallDto.WallMeshBDingXianID != null && roomWallDto.WallMeshBDingXianID != string.Empty && roomWallDto.WallMeshBDingXianID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomWallDto.WallMeshBDingXianID);
                }


                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomWallDto.WallMeshBDingXianID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomWallDto.WallMeshBDingXianID);
                }
            }


            if (roomWallDto.YaoXianList != null && roomWallDto.YaoXianList.Count > 0)
            {

                foreach (YaoXianDto yaoXianDto in roomWallDto.YaoXianList)
                {
                    if (yaoXianDto == null || yaoXianDto.DeleteStatus == 1)
                    {
                        continue;

                    }
                    if (yaoXianDto.YaoXianTex.ProductID != null && yaoXianDto.YaoXianTex.ProductID != string.Empty && yaoXianDto.YaoXianTex.ProductID != "0")
                    {
                        if (!isSaveProgram)
                        {
                            ShareMethods.shareMethods.createProToUsed(yaoXianDto.YaoXianTex.ProductID);
                        }

                        if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(yaoXianDto.YaoXianTex.ProductID))
                        {
                            ShareMethods.currentProgramData.houseLayoutProIDs.Add(yaoXianDto.YaoXianTex.ProductID);
                        }
                    }




                    if (yaoXianDto.WallTex != null && yaoXianDto.WallTex.ProductID != null && yaoXianDto.WallTex.ProductID != string.Empty && yaoXianDto.WallTex.ProductID != "0")
                    {
                        if (!isSaveProgram)
                        {
                            ShareMethods.shareMethods.createProToUsed(yaoXianDto.WallTex.ProductID);
                        }

                        if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(yaoXianDto.WallTex.ProductID))
                        {
                            ShareMethods.currentProgramData.houseLayoutProIDs.Add(yaoXianDto.WallTex.ProductID);
                        }
                    }
                }
            }
        }

        yield return 0;

        // Pass 3: each live room product's own ID. Only when that ID is valid are its zhuZi and
        // liangZhu IDs and its zhuZiYaoXianList textures examined; those are listed but never
        // passed to createProToUsed.
        foreach (RoomProductDto roomProDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomProDto == null || roomProDto.DeleteStatus == 1)
            {
                continue;

            }
            if (roomProDto.productID != null && roomProDto.productID != string.Empty && roomProDto.productID != "0")
            {
                if (!isSaveProgram)
                {
                    ShareMethods.shareMethods.createProToUsed(roomProDto.productID);
                }

                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomProDto.productID))
                {
                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomProDto.productID);
                }


                if (roomProDto.zhuZiDingXianID != null && roomProDto.zhuZiDingXianID != string.Empty && roomProDto.zhuZiDingXianID != "0")
                {

                    if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomProDto.zhuZiDingXianID))
                    {
                        ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomProDto.zhuZiDingXianID);
                    }
                }


                if (roomProDto.zhuZiTiJiaoXianID != null && roomProDto.zhuZiTiJiaoXianID != string.Empty && roomProDto.zhuZiTiJiaoXianID != "0")
                {
                    if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomProDto.zhuZiTiJiaoXianID))
                        ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomProDto.zhuZiTiJiaoXianID);
                }

                if (roomProDto.liangZhuTexProID != null && roomProDto.liangZhuTexProID != string.Empty && roomProDto.liangZhuTexProID != "0")
                {
                    if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomProDto.liangZhuTexProID))
                        ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomProDto.liangZhuTexProID);
                }


                if (roomProDto.zhuZiYaoXianList != null && roomProDto.zhuZiYaoXianList.Count > 0)
                {

                    foreach (YaoXianDto yaoXianDto in roomProDto.zhuZiYaoXianList)
                    {
                        // This list keeps entries whose DeleteStatus is exactly 0, which is
                        // stricter than the "skip when 1" test used elsewhere.
                        if (yaoXianDto != null && yaoXianDto.DeleteStatus == 0)
                        {
                            if (yaoXianDto.YaoXianTex.ProductID != null && yaoXianDto.YaoXianTex.ProductID != string.Empty && yaoXianDto.YaoXianTex.ProductID != "0")
                            {
                                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(yaoXianDto.YaoXianTex.ProductID))
                                {
                                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(yaoXianDto.YaoXianTex.ProductID);
                                }
                            }

                            if (yaoXianDto.WallTex != null && yaoXianDto.WallTex.ProductID != null && yaoXianDto.WallTex.ProductID != string.Empty && yaoXianDto.WallTex.ProductID != "0")
                            {

                                if (!ShareMethods.currentProgramData.houseLayoutProIDs.Contains(yaoXianDto.WallTex.ProductID))
                                {
                                    ShareMethods.currentProgramData.houseLayoutProIDs.Add(yaoXianDto.WallTex.ProductID);
                                }
                            }
                        }

                    }
                }
            }

        }

        yield return 0;

        // Pass 4: product sub-textures are only listed, never sent to createProToUsed.
        foreach (RoomProductSubTexture roomProSubTex in ShareMethods.currentProgramData.roomProSubTexs)
        {
            if (roomProSubTex == null || roomProSubTex.DeleteStatus == 1)
            {
                continue;

            }
            // Sub-textures in category 22270 are left out when they have no GuiZaoNiTuAnImageURL.
            if (roomProSubTex.categoryID == 22270 && string.IsNullOrEmpty(roomProSubTex.GuiZaoNiTuAnImageURL))
            {
                continue;
            }

            if (roomProSubTex.productID != null && roomProSubTex.productID != string.Empty && roomProSubTex.productID != "0" &&
                !ShareMethods.currentProgramData.houseLayoutProIDs.Contains(roomProSubTex.productID))
            {
                ShareMethods.currentProgramData.houseLayoutProIDs.Add(roomProSubTex.productID);
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage(@"addHouseLayoutProductIDToList  end");
    }


    /// <summary>
    /// Linear search with no early exit, so when several points share the GUID the last one in
    /// PointList is returned. The result is null when none match or the list is empty.
    /// </summary>
    private ScanningPointDto GetScanningPointDtoByGUID(ScanningDto scaningDto, string guid)
    {
        ShareMethods.shareMethods.AddLogStrMessage(@"GetScanningPointDtoByGUID  start");
        ScanningPointDto returnPoint = null;

        foreach (ScanningPointDto scaningPointDto in scaningDto.PointList)
        {
            if (scaningPointDto.gUID == guid)
            {
                returnPoint = scaningPointDto;
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage(@"GetScanningPointDtoByGUID  end");

        return returnPoint;
    }


    /// <summary>
    /// Counts walls that start or end at the given point. A wall whose begin and end GUIDs are both
    /// this point counts once, because the two tests are joined with ||. Returns 0 when no wall
    /// touches it.
    /// </summary>
    private int GetScanningPointUsedWallNum(ScanningDto scaningDto, string pointGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage(@"GetScanningPointUsedWallNum  start");
        int num = 0;

        foreach (ScanningWallDto scaningWallDto in scaningDto.WallList)
        {
            if (scaningWallDto.BeginPointGUID == pointGUID || scaningWallDto.EndPointGUID == pointGUID)
            {
                num++;
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage(@"GetScanningPointUsedWallNum  end");

        return num;
    }

    /// <summary>
    /// Uses the same begin-or-end filter as GetScanningPointUsedWallNum, so the returned list's
    /// Count always equals that method's result for the same arguments. The walls keep WallList
    /// order, and a new list is returned even when nothing matches.
    /// </summary>
    private List<ScanningWallDto> GetScanningPointUsedWall(ScanningDto scaningDto, string pointGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage(@"GetScanningPointUsedWall  start");
        List<ScanningWallDto> returnList = new List<ScanningWallDto>();

        foreach (ScanningWallDto scaningWallDto in scaningDto.WallList)
        {
            if (scaningWallDto.BeginPointGUID == pointGUID || scaningWallDto.EndPointGUID == pointGUID)
            {
                returnList.Add(scaningWallDto);
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage(@"GetScanningPointUsedWall  end");

        return returnList;
    }

    /// <summary>
    /// Empties the shared wall, point and room lists, resets DrawHouseV2SenseController, then
    /// destroys drawn objects under the lines, points and floors roots.
    /// </summary>
    public void clearOpenCVData()
    {
        ShareMethods.shareMethods.AddLogStrMessage(@"clearOpenCVData  start");
        // Only WallList, PointList and RoomList are cleared; product lists and houseLayoutProIDs
        // are left as they are.
        ShareMethods.currentProgramData.WallList.Clear();
        ShareMethods.currentProgramData.PointList.Clear();
        ShareMethods.currentProgramData.RoomList.Clear();

        DrawHouseV2SenseController.Instance.clearAllData();

        ShareMethods.shareMethods.AddLogStrMessage(@"clearOpenCVData  1");
        // Only children whose names are longer than 20 characters are destroyed, which separates
        // generated objects from the fixed ones. Unity's Destroy is deferred to the end of the
        // frame, so childCount and the child indices stay stable while this loop runs.
        for (int i = 0; i < GlobalObject.lines.transform.childCount; i++)
        {
            GameObject line = GlobalObject.lines.transform.GetChild(i).gameObject;

            if (line.name.Length > 20)
            {
                Destroy(line);
                // Setting the local to null only drops this loop's reference; the object is
                // removed by Destroy.
                line = null;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage(@"clearOpenCVData  2");
        for (int i = 0; i < GlobalObject.points.transform.childCount; i++)
        {
            GameObject point = GlobalObject.points.transform.GetChild(i).gameObject;

            // The object named DefGObj_horizontalLine also passes the length test, so it is
            // excluded by name to keep it alive.
            if (point.name.Length > 20 && point.name != "DefGObj_horizontalLine")
            {
                Destroy(point);
                point = null;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage(@"clearOpenCVData  3");
        for (int i = 0; i < GlobalObject.flools.transform.childCount; i++)
        {
            GameObject floor = GlobalObject.flools.transform.GetChild(i).gameObject;

            if (floor.name.Length > 20)
            {
                Destroy(floor);
                floor = null;
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage(@"clearOpenCVData  edn");
    }

    /// <summary>
    /// Turns scan JSON into the current layout: parse, transform the points, add point and wall
    /// data, draw, place openings, build rooms, then move to 3D and end drawing. Points and walls
    /// are appended to the existing lists rather than replacing them.
    /// </summary>
    public void CreateHouselayoutSolutionByScanningJson(string scanningJson)
    {
        ScanningDtoV2 scanningDto = null;
        try
        {
            // Newtonsoft throws on malformed JSON; that case is logged and shown as a toast, and
            // the method returns before any state changes or the final 3D, end-drawing and loading
            // steps.
            scanningDto = JsonConvert.DeserializeObject<ScanningDtoV2>(scanningJson);
        }
        catch (System.Exception ex)
        {
            ShareMethods.shareMethods.AddLogStrMessage(@"CreateHouselayoutSolutionByScanningJson error = " + ex.Message);
            // The toast text reads "data read failed" followed by the exception message; the 0
            // argument is passed through unchanged.
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("数据读取失败 : " + ex.Message, 0);
            return;
        }

        // A null result, for example from the JSON literal null, skips the whole import but still
        // runs the trailing calls after this block.
        if (scanningDto != null)
        {

            foreach (ScanningPointDtoV2 scaningPoint in scanningDto.PointList)
            {
                // The y axis is flipped before the center is computed, so the center and every
                // later coordinate use the flipped values.
                scaningPoint.y = -scaningPoint.y;
            }

            Vector2 pointCenter = GetScaningPointCenter(scanningDto.PointList);

            // Chooses the divisor used for all point coordinates. Example: Scale 10 with
            // rulerperPixel 4 gives 4 / 10 = 0.4, so a 2-unit offset becomes 5. With rulerperPixel
            // 20 the else branch gives 20 / 2 = 10, so a 50-unit offset becomes 5.
            float homeScan = (float)ShareMethods.currentProgramData.Scale;

            if (scanningDto.rulerperPixel < homeScan)
            {
                homeScan = scanningDto.rulerperPixel / homeScan;
            }
            else
            {
                homeScan = scanningDto.rulerperPixel / 2;
            }

            foreach (ScanningPointDtoV2 scaningPoint in scanningDto.PointList)
            {

                // Each point is moved so the bounding-box center sits at the origin, then divided
                // by homeScan; the scan's 2D y is carried through the Vector3's z.
                Vector3 scaningPointV3 = new Vector3((float)(scaningPoint.x - pointCenter.x) / homeScan,
                0,
                 (float)(scaningPoint.y - pointCenter.y) / homeScan
                );

                // The scaled values are written back into the scan point, which
                // CreatePointByScaningPoint then reads.
                scaningPoint.x = scaningPointV3.x * 1f;
                scaningPoint.y = scaningPointV3.z * 1f;

                RoomPointDto pointDto = RoomPointDto.CreatePointByScaningPoint(scaningPoint);

                ShareMethods.currentProgramData.PointList.Add(pointDto);
            }

            foreach (ScanningWallDtoV2 scaningWall in scanningDto.WallList)
            {
                // Walls are created from the scan's GUIDs alone. Later GetPointDataByGUID calls
                // find points only when these GUIDs match those of the point data added above.
                RoomWallDto roomWallDto = RoomWallDto.CreateWallByStartAndEndPointGUID(scaningWall.BeginPointGUID, scaningWall.EndPointGUID);

                ShareMethods.currentProgramData.WallList.Add(roomWallDto);
            }

            // Nothing is drawn unless both points and walls were produced, so a scan with points
            // but no walls draws no point objects.
            if (ShareMethods.currentProgramData.PointList.Count > 0 && ShareMethods.currentProgramData.WallList.Count > 0)
            {
                foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
                {
                    // Point objects get (x, y, 0), using the transformed coordinates stored on
                    // each point.
                    DrawHouseImage.current.CreatePointGObj(pointDto, new Vector3((float)pointDto.x, (float)pointDto.y, 0));
                }

                DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
            }


            //======扫描添加==========
            foreach (ScanningWallDtoV2 scaningDoorOrWin in scanningDto.DoorWindowList)
            {

                RoomWallDto roomWallDto = null;
                // Each opening is resolved through its endpoints' point data; an opening whose
                // endpoints cannot be found is skipped.
                RoomPointDto pointDto1 = ShareMethods.GetPointDataByGUID(scaningDoorOrWin.BeginPointGUID);
                RoomPointDto pointDto2 = ShareMethods.GetPointDataByGUID(scaningDoorOrWin.EndPointGUID);

                if (pointDto1 == null || pointDto2 == null)
                {
                    continue;
                }

                double disWallPointToWallCenter = 0;
                int xishu2 = 0;

                // Picks the first wall whose segment contains both opening endpoints. An opening
                // that lies on no wall is dropped silently, and overlapping walls resolve to the
                // earlier one in WallList.
                foreach (RoomWallDto dataWall in ShareMethods.currentProgramData.WallList)
                {
                    RoomPointDto roomPoint1 = ShareMethods.GetPointDataByGUID(dataWall.BeginPointGUID);
                    RoomPointDto roomPoint2 = ShareMethods.GetPointDataByGUID(dataWall.EndPointGUID);


                    if (roomPoint1 == null || roomPoint2 == null)
                    {
                        continue;
                    }

                    if (shareMathD.CheckPointInSegment(roomPoint1.MyV2(), roomPoint2.MyV2(), pointDto1.MyV2()) &&
                        shareMathD.CheckPointInSegment(roomPoint1.MyV2(), roomPoint2.MyV2(), pointDto2.MyV2()))
                    {
                        roomWallDto = dataWall;

                        // The opening's position is the distance from the wall's begin point to
                        // the opening's midpoint, and xishu2 is its length times 10, rounded down.
                        // Example: endpoints (1,0) and (3,0) on a wall from (0,0) to (5,0) give
                        // midpoint (2,0), distance 2, and xishu2 20.
                        Vector2 point = shareMathD.GetCenterPoint(pointDto1.MyV2(), pointDto2.MyV2());
                        disWallPointToWallCenter = Vector2.Distance(point, roomPoint1.MyV2());

                        xishu2 = Mathf.FloorToInt(Vector2.Distance(pointDto1.MyV2(), pointDto2.MyV2()) * 10);
                        break;
                    }
                }



                if (roomWallDto != null)
                {

                    // The door, window and hole lists are created on demand so the Add calls below
                    // cannot hit null; this runs even when the type is neither a door nor a
                    // window.
                    if (roomWallDto.WallDoorList == null)
                    {
                        roomWallDto.WallDoorList = new List<RoomWallDoorDto>();
                    }
                    if (roomWallDto.WallWindowList == null)
                    {
                        roomWallDto.WallWindowList = new List<RoomWallWindowDto>();
                    }

                    if (roomWallDto.WallHoleList == null)
                    {
                        roomWallDto.WallHoleList = new List<RoomWallHoleDto>();
                    }

                    // "窗" (window) and "飘窗" (bay window) are both stored as a plain window. Types
                    // other than these and the two door types add nothing.
                    if (scaningDoorOrWin.Type == "窗" || scaningDoorOrWin.Type == "飘窗")
                    {
                        // 2_200_1500
                        string randomSC = xishu2 + @"_200_1500";
                        double txtHigh = 90;
                        // The scan entry's Type is overwritten, so the 2D object below always
                        // receives "窗" even for a bay window.
                        scaningDoorOrWin.Type = "窗";
                        RoomWallWindowDto winDto = RoomWallWindowDto.CreateWinByScaningData(roomWallDto.gUID, scaningDoorOrWin.Type, disWallPointToWallCenter, randomSC, txtHigh);
                        roomWallDto.WallWindowList.Add(winDto);
                        DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(roomWallDto, null, winDto, scaningDoorOrWin, Vector2.zero, Vector2.zero);
                    }
                    else if (scaningDoorOrWin.Type == "门" || scaningDoorOrWin.Type == "入户门")
                    {
                        // 2_200_2200
                        string randomSC = xishu2 + @"_200_2200";
                        RoomWallDoorDto doorDto = RoomWallDoorDto.CreateDoorByScaningData(roomWallDto.gUID, scaningDoorOrWin.Type, disWallPointToWallCenter, randomSC);
                        roomWallDto.WallDoorList.Add(doorDto);
                        DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWin2DGObjByScaningData(roomWallDto, doorDto, null, scaningDoorOrWin, Vector2.zero, Vector2.zero);
                    }
                }
            }


            // Rooms are built only after every wall and opening has been added.
            DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();

        }

        // These final steps run whether or not the JSON produced data, as long as it parsed.
        ShareMethods.Goto3DSetHouseCenterPoint(null);
        EndDrawRoom();

        // Marks that 2D content exists for the undo/redo recorder.
        CHouse2D_UndoAndRedo.isRecordHave2D = true;

        CUserInterface.fnSetLoading("0");
    }

    /// <summary>
    /// Returns the center of the points' axis-aligned bounding box, not their average. Example:
    /// (0,0), (4,2) and (2,6) span x 0..4 and y 0..6, giving (2,3). An empty list returns (0,0).
    /// </summary>
    private Vector2 GetScaningPointCenter(List<ScanningPointDtoV2> PointList)
    {
        bool isFirstTime = true;

        float xmin = 0;
        float ymin = 0;
        float xmax = 0;
        float ymax = 0;

        foreach (ScanningPointDtoV2 scaningPoint in PointList)
        {
            // The first point seeds all four bounds; the comparisons that follow for that same
            // point change nothing.
            if (isFirstTime)
            {
                isFirstTime = false;
                xmin = (float)scaningPoint.x;
                ymin = (float)scaningPoint.y;
                xmax = (float)scaningPoint.x;
                ymax = (float)scaningPoint.y;
            }

            if (xmin > (float)scaningPoint.x)
            {
                xmin = (float)scaningPoint.x;
            }
            if (ymin > (float)scaningPoint.y)
            {
                ymin = (float)scaningPoint.y;
            }
            if (xmax < (float)scaningPoint.x)
            {
                xmax = (float)scaningPoint.x;
            }
            if (ymax < (float)scaningPoint.y)
            {
                ymax = (float)scaningPoint.y;
            }
        }

        // Written as min plus half the span; this equals (min + max) / 2.
        float centerX = xmin + (xmax - xmin) / 2;
        float centerY = ymin + (ymax - ymin) / 2;

        Vector2 pointCenter = new Vector2(centerX, centerY);

        return pointCenter;
    }



}
