/*
 * Turns wall-detection JSON from an image scan into the house layout, and manages the 2D plan's
 * display scale. ReadOpenCVJson cleans the scanned graph in fixed passes: it merges nearby points,
 * snaps near-equal coordinates, splits walls at points lying on them, drops duplicate walls,
 * extends loose ends and joins collinear segments. It then converts the points into
 * RoomPointDto/RoomWallDto entries centred on the scaled image, draws them, saves the layout and
 * builds the room. Finally it picks a fit-to-screen zoom through setCur2DDisplayScale, which
 * scales the house anchor and counter-scales wall labels. The remaining methods handle slider zoom
 * pivoting, syncing screenshot metadata, opening a saved house JSON with an empty-house fallback,
 * insetting a room outline, and recording GUID mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.InteropServices;
using Dest.Math;
using UnityEngine.UI;
using Newtonsoft.Json;
using LitJson;
using UnityEngine.Networking;
using DG.Tweening;
using GaiaDrawingEnginee;
public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// 读取解析opencv解析出的戸型图数据
    /// 创建房屋的点和墙
    /// </summary>
    /// <param name="jsonvalue"></param>
    public void ReadOpenCVJson(string jsonvalue)
    {
        ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson begin", false);
        isBeginFacsimileScanning = true;

        // Called before anything is appended to ShareMethods.currentProgramData.PointList and
        // WallList further down, so this is the point to reset any earlier scan result.
        clearOpenCVData();
        // These hold the full scaled image size, not a centre; they are halved when points are
        // shifted to the origin. For example, a width of 2000 at scale 0.5 gives 1000, so a
        // scanned x of 700 later becomes 700 - 500 = 200.
        float myCenterX = facsimileImgWidth * ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale;
        float myCenterY = facsimileImgHeight * ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale;
        // With a null string all cleanup and conversion is skipped, but drawing, saving, room
        // creation and the zoom step below still run on whatever the program data already holds.
        if (jsonvalue != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson jsonvalue != null", false);
            // LitJson maps the text into ScanningDto; malformed JSON throws here and nothing in
            // this method catches it.
            ScanningDto scaningDto = JsonMapper.ToObject<ScanningDto>(jsonvalue);
            //处理点和点之间重合的问题
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.PointList", false);
            // Merge pass, walking from the end of the list. Each live point absorbs every other
            // live point within 20 units: walls that referenced the neighbour are rewired to this
            // point and the neighbour is marked deleted. Example: A(0,0) at index 0 and B(15,0) at
            // index 1. At i=1 B finds A at distance 15, takes over A's walls and marks A deleted,
            // so at i=0 A is skipped. The later-listed point therefore survives.
            for (int i= scaningDto.PointList.Count - 1;i>=0;i--)
            {
                ScanningPointDto indexPointDto = scaningDto.PointList[i];
                // A point that was already absorbed must not absorb others, or its rewired walls
                // would be moved a second time.
                if (indexPointDto.deleteStatus == 1)
                {
                    continue;
                }

                Vector2 indexPointV2 = new Vector2(indexPointDto.x, indexPointDto.y);

                foreach (ScanningPointDto scanningPointDto in scaningDto.PointList)
                {
                    if (scanningPointDto.gUID == indexPointDto.gUID)
                    {
                        continue;
                    }

                    if (scanningPointDto.deleteStatus == 1)
                    {
                        continue;
                    }

                    Vector2 scanningPointV2 = new Vector2(scanningPointDto.x, scanningPointDto.y);

                    // The distance is never negative, so the threshold is simply 20 in the scan's
                    // pixel-style units.
                    if (Mathf.Abs(Vector2.Distance(indexPointV2, scanningPointV2)) < 20)
                    {
                        foreach (ScanningWallDto scanningWallDto in scaningDto.WallList)
                        {
                            if (scanningWallDto.BeginPointGUID == scanningPointDto.gUID)
                            {
                                scanningWallDto.BeginPointGUID = indexPointDto.gUID;
                            }

                            if (scanningWallDto.EndPointGUID == scanningPointDto.gUID)
                            {
                                scanningWallDto.EndPointGUID = indexPointDto.gUID;
                            }
                        }

                        // Only a flag is set here; the point stays in PointList so the enclosing
                        // foreach can keep enumerating it.
                        scanningPointDto.deleteStatus = 1;
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.PointList 2", false);
            // Physical removal happens in a separate backward pass, so removing an item never
            // shifts the indices still to be visited.
            for (int i = scaningDto.PointList.Count - 1; i >= 0; i--)
            {
                ScanningPointDto indexPointDto = scaningDto.PointList[i];
                if (indexPointDto.deleteStatus == 1)
                {
                    scaningDto.PointList.Remove(indexPointDto);
                }
            }

            //处理点和点直接在一条线上
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.PointList 3", false);
            // Snap pass over every ordered pair: when x values differ by less than 10 the second
            // point takes the first's x, and y is handled the same way independently. This makes
            // nearly horizontal or vertical walls exact. Example: (100,50) and (106,200) differ by
            // 6 in x, so the second becomes (100,200); y differs by 150 and is left alone. Results
            // depend on list order, because a later pair can move an already-snapped value.
            foreach (ScanningPointDto pointDto1 in scaningDto.PointList)
            {
                foreach (ScanningPointDto pointDto2 in scaningDto.PointList)
                {
                    if (pointDto1 == pointDto2)
                    {
                        continue;
                    }

                    if (Mathf.Abs(pointDto1.x - pointDto2.x) < 10)
                    {
                        pointDto2.x = pointDto1.x;
                    }

                    if (Mathf.Abs(pointDto1.y - pointDto2.y) < 10)
                    {
                        pointDto2.y = pointDto1.y;
                    }
                }
            }
            //处理线和线的关系
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.PointList 4", false);
            //第一步
            foreach (ScanningPointDto pointDto in scaningDto.PointList)
            {
                // Splits walls at points lying on them. The inner loop runs backward, so the two
                // halves appended at the end are not revisited for the same point, and removing
                // the original at index i only shifts entries already checked. Later points in the
                // outer loop do see the new halves.
                for (int i = scaningDto.WallList.Count - 1; i >= 0; i--)
                {
                    ScanningWallDto wallDto = scaningDto.WallList[i];

                    //如果是墙的一个点的话 就不用其他的计算
                    if (wallDto.BeginPointGUID == pointDto.gUID || wallDto.EndPointGUID == pointDto.gUID)
                    {
                        continue;
                    }

                    Vector2 pointV2 = new Vector2(pointDto.x, pointDto.y);
                    ScanningPointDto pointBeginDto = GetScanningPointDtoByGUID(scaningDto, wallDto.BeginPointGUID);
                    ScanningPointDto pointEndDto = GetScanningPointDtoByGUID(scaningDto, wallDto.EndPointGUID);
                    Vector2 wallBeginV2 = new Vector2(pointBeginDto.x, pointBeginDto.y);
                    Vector2 wallEndV2 = new Vector2(pointEndDto.x, pointEndDto.y);

                    // A split happens only when the point lies on the segment and is more than 10
                    // from both ends. Example: for wall (0,0)-(100,0) and point (40,0), the walls
                    // (0,0)-(40,0) and (40,0)-(100,0) replace the original. A point 5 from an end
                    // leaves the wall untouched.
                    if (shareMathD.CheckPointInSegment(wallBeginV2, wallEndV2, pointV2))
                    {
                        //算距离线段端点得距离
                        if (Mathf.Abs(Vector2.Distance(wallBeginV2, pointV2)) > 10 && Mathf.Abs(Vector2.Distance(wallEndV2, pointV2)) > 10)
                        {
                            //可以算拆分成线
                            ScanningWallDto tempWallBegin = new ScanningWallDto();
                            tempWallBegin.BeginPointGUID = wallDto.BeginPointGUID;
                            tempWallBegin.EndPointGUID = pointDto.gUID;
                            scaningDto.WallList.Add(tempWallBegin);

                            ScanningWallDto tempWallEnd = new ScanningWallDto();
                            tempWallEnd.BeginPointGUID = pointDto.gUID;
                            tempWallEnd.EndPointGUID = wallDto.EndPointGUID;
                            scaningDto.WallList.Add(tempWallEnd);

                            scaningDto.WallList.Remove(wallDto);
                        }
                    }
                }
            }

            //第二步
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.WallList", false);
            // Duplicate removal. A wall is dropped when another wall has the same two endpoints in
            // either direction. Scanning backward removes the higher-indexed copy first, so when
            // the earlier copy's turn comes it has no twin left and is kept. The break is required
            // because the list being enumerated was just changed.
            for (int i = scaningDto.WallList.Count - 1; i >= 0; i--)
            {
                ScanningWallDto indexWallDto = scaningDto.WallList[i];
                foreach (ScanningWallDto scanningWallDto in scaningDto.WallList)
                {
                    if (indexWallDto == scanningWallDto)
                    {
                        continue;
                    }

                    if (scanningWallDto.BeginPointGUID == indexWallDto.BeginPointGUID && scanningWallDto.EndPointGUID == indexWallDto.EndPointGUID)
                    {
                        scaningDto.WallList.Remove(indexWallDto);
                        break;
                    }
                    else if (scanningWallDto.EndPointGUID == indexWallDto.BeginPointGUID && scanningWallDto.BeginPointGUID == indexWallDto.EndPointGUID)
                    {
                        scaningDto.WallList.Remove(indexWallDto);
                        break;
                    }
                    else if (scanningWallDto.BeginPointGUID == indexWallDto.EndPointGUID && scanningWallDto.EndPointGUID == indexWallDto.BeginPointGUID)
                    {
                        scaningDto.WallList.Remove(indexWallDto);
                        break;
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.WallList 1", false);
            // Loose-end pass. An endpoint whose count from GetScanningPointUsedWallNum is 1 is
            // treated as dangling and may be joined to the nearest point found further along the
            // wall's line. Walls added here go to the end of the list, so this backward loop never
            // reprocesses them.
            for (int i = scaningDto.WallList.Count - 1; i >= 0; i--)
            {
                ScanningWallDto indexWallDto = scaningDto.WallList[i];
                int indexWallDtoBeginUsedWallNum = GetScanningPointUsedWallNum(scaningDto, indexWallDto.BeginPointGUID);
                int indexWallDtoEndUsedWallNum = GetScanningPointUsedWallNum(scaningDto, indexWallDto.EndPointGUID);

                ScanningPointDto pointBeginDto = GetScanningPointDtoByGUID(scaningDto, indexWallDto.BeginPointGUID);
                ScanningPointDto pointEndDto = GetScanningPointDtoByGUID(scaningDto, indexWallDto.EndPointGUID);

                Vector2 wallBeginV2 = new Vector2(pointBeginDto.x, pointBeginDto.y);
                Vector2 wallEndV2 = new Vector2(pointEndDto.x, pointEndDto.y);
                //处理起始点线断头的
                if (indexWallDtoBeginUsedWallNum == 1)
                {
                    // The first qualifying candidate sets minDistance, because the flag starts
                    // true; after that only strictly nearer points replace it. A null nearest
                    // point means no candidate was found.
                    bool isFoundMin = true;
                    float minDistance = 0;
                    ScanningPointDto nearestScanningPointDto = null;
                    foreach (ScanningPointDto scanningPointDto in scaningDto.PointList)
                    {
                        if (scanningPointDto.gUID == indexWallDto.BeginPointGUID || scanningPointDto.gUID == indexWallDto.EndPointGUID)
                        {
                            continue;
                        }

                        Vector2 scanningV2 = new Vector2(scanningPointDto.x, scanningPointDto.y);

                        // A candidate must pass isPointOnSegmentOrLine and be farther from the end
                        // than from the begin, which favours points on the begin side. Example:
                        // for wall (0,0)-(100,0), the point (-60,0) is 160 from the end and 60
                        // from the begin, so it qualifies at distance 60.
                        if (shareMathD.isPointOnSegmentOrLine(wallEndV2, wallBeginV2, scanningV2) && (Vector2.Distance(wallEndV2, scanningV2) > Vector2.Distance(wallBeginV2, scanningV2)))
                        {
                            if (isFoundMin)
                            {
                                isFoundMin = false;
                                nearestScanningPointDto = scanningPointDto;
                                minDistance = Vector2.Distance(wallBeginV2, scanningV2);
                            }
                            else
                            {
                                float tempDistance = Vector2.Distance(wallBeginV2, scanningV2);

                                if (tempDistance < minDistance)
                                {
                                    nearestScanningPointDto = scanningPointDto;
                                    minDistance = Vector2.Distance(wallBeginV2, scanningV2);
                                }
                            }
                        }
                    }

                    // Gaps of 150 or more are left open. In the example the 60-unit gap becomes a
                    // new wall (-60,0)->(0,0), ending at the loose begin point.
                    if (nearestScanningPointDto != null && minDistance < 150)
                    {
                        //创建新的墙
                        ScanningWallDto tempScanningWallDto = new ScanningWallDto();
                        tempScanningWallDto.BeginPointGUID = nearestScanningPointDto.gUID;
                        tempScanningWallDto.EndPointGUID = indexWallDto.BeginPointGUID;
                        scaningDto.WallList.Add(tempScanningWallDto);
                    }
                }

                //处理终点线断头的
                if (indexWallDtoEndUsedWallNum == 1)
                {
                    bool isFoundMin = true;
                    float minDistance = 0;
                    ScanningPointDto nearestScanningPointDto = null;
                    foreach (ScanningPointDto scanningPointDto in scaningDto.PointList)
                    {
                        if (scanningPointDto.gUID == indexWallDto.BeginPointGUID || scanningPointDto.gUID == indexWallDto.EndPointGUID)
                        {
                            continue;
                        }
                        Vector2 scanningV2 = new Vector2(scanningPointDto.x, scanningPointDto.y);
                        if (shareMathD.isPointOnSegmentOrLine(wallBeginV2, wallEndV2, scanningV2) && (Vector2.Distance(wallBeginV2, scanningV2) > Vector2.Distance(wallEndV2, scanningV2)))
                        {
                            if (isFoundMin)
                            {
                                isFoundMin = false;
                                nearestScanningPointDto = scanningPointDto;
                                minDistance = Vector2.Distance(wallEndV2, scanningV2);
                            }
                            else
                            {
                                float tempDistance = Vector2.Distance(wallEndV2, scanningV2);

                                if (tempDistance < minDistance)
                                {
                                    nearestScanningPointDto = scanningPointDto;
                                    minDistance = Vector2.Distance(wallEndV2, scanningV2);
                                }
                            }
                        }
                    }

                    if (nearestScanningPointDto != null && minDistance < 150)
                    {
                        //创建新的墙
                        ScanningWallDto tempScanningWallDto = new ScanningWallDto();
                        tempScanningWallDto.BeginPointGUID = indexWallDto.EndPointGUID;
                        tempScanningWallDto.EndPointGUID = nearestScanningPointDto.gUID;
                        scaningDto.WallList.Add(tempScanningWallDto);
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson scaningDto.WallList 2", false);
            // Collinear join. A point with a count of 2 whose two neighbours lie on one line with
            // it is removed, and its two walls are replaced by one wall between the neighbours.
            // Example: A(0,0)-B(50,0)-C(100,0) becomes A-C and B disappears. The backward index
            // keeps the lower, unvisited positions stable after Remove.
            for (int i = scaningDto.PointList.Count - 1; i >= 0; i--)
            {
                ScanningPointDto indexPointDto = scaningDto.PointList[i];
                if (indexPointDto == null)
                {
                    continue;
                }

                int indexPointDtoWallNum = GetScanningPointUsedWallNum(scaningDto, indexPointDto.gUID);
                //处理两条线的中间段点
                if (indexPointDtoWallNum == 2)
                {
                    List<ScanningWallDto> usedScanningWallDtos = GetScanningPointUsedWall(scaningDto, indexPointDto.gUID);
                    // The wall lookup is checked again, because the count and the wall list come
                    // from separate helpers and the code needs both walls present.
                    if (usedScanningWallDtos == null || usedScanningWallDtos.Count < 2)
                    {
                        continue;
                    }

                    ScanningWallDto scanningWallDto1 = usedScanningWallDtos[0];
                    ScanningWallDto scanningWallDto2 = usedScanningWallDtos[1];
                    ScanningPointDto scanningOtherPointDto1 = null;
                    ScanningPointDto scanningOtherPointDto2 = null;
                    if (scanningWallDto1 != null && scanningWallDto2 != null)
                    {
                        // Each wall is oriented relative to the current point, so the "other" end
                        // is taken from whichever side does not match it.
                        if (scanningWallDto1.BeginPointGUID == indexPointDto.gUID)
                        {
                            scanningOtherPointDto1 = GetScanningPointDtoByGUID(scaningDto, scanningWallDto1.EndPointGUID);
                        }
                        else
                        {
                            scanningOtherPointDto1 = GetScanningPointDtoByGUID(scaningDto, scanningWallDto1.BeginPointGUID);
                        }

                        if (scanningWallDto2.BeginPointGUID == indexPointDto.gUID)
                        {
                            scanningOtherPointDto2 = GetScanningPointDtoByGUID(scaningDto, scanningWallDto2.EndPointGUID);
                        }
                        else
                        {
                            scanningOtherPointDto2 = GetScanningPointDtoByGUID(scaningDto, scanningWallDto2.BeginPointGUID);
                        }

                        if (scanningOtherPointDto1 != null && scanningOtherPointDto2 != null)
                        {
                            Vector2 indexPointV2 = new Vector2(indexPointDto.x, indexPointDto.y);
                            Vector2 temp1OtherPointV2 = new Vector2(scanningOtherPointDto1.x, scanningOtherPointDto1.y);
                            Vector2 temp2OtherPointV2 = new Vector2(scanningOtherPointDto2.x, scanningOtherPointDto2.y);
                            if (shareMathD.ThreePointInLine(temp1OtherPointV2, indexPointV2, temp2OtherPointV2))
                            {
                                scaningDto.PointList.Remove(indexPointDto);
                                scaningDto.WallList.Remove(scanningWallDto1);
                                scaningDto.WallList.Remove(scanningWallDto2);

                                ScanningWallDto tempScanningWallDto = new ScanningWallDto();
                                tempScanningWallDto.BeginPointGUID = scanningOtherPointDto1.gUID;
                                tempScanningWallDto.EndPointGUID = scanningOtherPointDto2.gUID;
                                scaningDto.WallList.Add(tempScanningWallDto);
                            }
                        }
                    }
                }
            }
            //创建JSON数据
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson create json", false);
            foreach (ScanningPointDto scanningPointDto in scaningDto.PointList)
            {
                RoomPointDto tempPointDto = new RoomPointDto();
                tempPointDto.gUID = scanningPointDto.gUID;
                // Coordinates are converted to plan space: x is shifted by half the scaled width,
                // and y is shifted by half the height and negated, so image rows that grow
                // downward become world y that grows upward. Example: with myCenterY 800, a
                // scanned y of 100 becomes -(100 - 400) = 300. With a zero size, only the y flip
                // is applied.
                if (myCenterX != 0)
                {
                    tempPointDto.x = scanningPointDto.x - myCenterX / 2;
                }
                else
                {
                    tempPointDto.x = scanningPointDto.x;
                }
                                                                        
                if (myCenterY != 0)
                {
                    tempPointDto.y = -(scanningPointDto.y - myCenterY / 2);
                }
                else
                {
                    tempPointDto.y = -scanningPointDto.y;
                }
                // Points are appended to the program's existing list, which is why the earlier
                // clear call matters.
                ShareMethods.currentProgramData.PointList.Add(tempPointDto);
            }

            foreach (ScanningWallDto scanningWallDto in scaningDto.WallList)
            {
                // A wall whose ends were merged into a single point would have zero length and is
                // dropped.
                if (scanningWallDto.BeginPointGUID == scanningWallDto.EndPointGUID)
                {
                    continue;
                }

                RoomWallDto tempWallDto = new RoomWallDto();
                // Each output wall gets a fresh GUID. Scanned walls carry only endpoint GUIDs,
                // which are kept so walls still reference the converted points.
                tempWallDto.gUID = System.Guid.NewGuid().ToString();
                tempWallDto.BeginPointGUID = scanningWallDto.BeginPointGUID;
                tempWallDto.EndPointGUID = scanningWallDto.EndPointGUID;
                tempWallDto.DeleteStatus = 0;
                tempWallDto.thickness = ShareMethods.lineWidth;
                ShareMethods.currentProgramData.WallList.Add(tempWallDto);
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson jsonvalue === null", false);
        }

        ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson set go3DBtn", false);
        //更新样板间数据
        ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson create room", false);
        // Points and walls are drawn only when both lists are non-empty. The save, room build and
        // loading reset below run in every case.
        if (ShareMethods.currentProgramData.PointList.Count > 0 && ShareMethods.currentProgramData.WallList.Count > 0)
        {
            foreach (RoomPointDto roomPointDto in ShareMethods.currentProgramData.PointList)
            {
                DrawHouseImage.current.CreatePointGObj(roomPointDto, new Vector3((float)roomPointDto.x, (float)roomPointDto.y, 0), true);
            }

            DrawHouseImage.current.ReloadAllWall(true, true, ShareMethods.currentProgramData.WallList);
        }
        ShareMethods.shareMethods.writeCurHouseLayoutData();
        DrawHouseV2SenseController.Instance.CreateAthenaRoomByRoomDto();
        CUserInterface.fnSetLoading("0");

        // Fit-to-screen against a 1024x768 reference. Zoom changes only when the scaled image is
        // larger in both dimensions; the smaller ratio is used and clamped to
        // PlatformDefaultValue.minScaleSize. Example: sizes 2048 and 1024 give 0.5 and 0.75, so
        // the scale becomes 0.5. A zero size divides to float infinity, which fails the test and
        // leaves the scale unchanged.
        float offSetW = 1024f / myCenterX;
        float offSetH = 768f / myCenterY;

            
        if (offSetW < 1 && offSetH < 1)
        {
            float smallScale = 1;
            if (offSetW < offSetH)
            {
                smallScale = offSetW;
            }
            else
            {
                smallScale = offSetH;
            }

            if (smallScale < PlatformDefaultValue.minScaleSize)
            {
                smallScale = PlatformDefaultValue.minScaleSize;
            }

            curScaleSize = smallScale;
            setCur2DDisplayScale(curScaleSize);
        }

        ShareMethods.shareMethods.AddLogStrMessage("ReadOpenCVJson end", false);
    }

    /// <summary>
    /// 设置当前平面图缩放比例
    /// </summary>
    /// <param name="setScale">要设置比例</param>
    public void setCur2DDisplayScale(float setScale)
    {
        // The whole plan is scaled through houseAnchor, while wall length labels get the inverse
        // scale so their on-screen size stays constant. Example: setScale 0.5 gives labels a scale
        // of 2.
        ShareMethods.shareMethods.AddLogStrMessage("setCur2DDisplayScale  start", false);
        curScaleSize = setScale;
        GlobalObject.houseAnchor.transform.localScale = new Vector3(setScale, setScale, setScale);
        float setIndexScale = 1.0f / setScale;
        for (int i= 0;i< GlobalObject.lines.transform.childCount;i++)
        {
            GameObject indexLineChild = GlobalObject.lines.transform.GetChild(i).gameObject;
            // Selection-state helpers and inactive children are skipped. Every other child of
            // lines is expected to have a "Sprite_B" child holding a UILabel.
            if (indexLineChild.name == "wall_choosestate" || indexLineChild.activeSelf == false || indexLineChild.name == "ChooesWallState")
            {
                continue;
            }

            UILabel indexLabel = indexLineChild.transform.Find("Sprite_B").GetComponentInChildren<UILabel>();
            
            // A label with negative y scale is mirrored on purpose, so the sign is kept and only
            // the magnitude changes.
            if (indexLabel.transform.localScale.y<0)
            {
                indexLabel.transform.localScale = new Vector3(setIndexScale, -setIndexScale, setIndexScale);
            }
            else
            {
                indexLabel.transform.localScale = new Vector3(setIndexScale, setIndexScale, setIndexScale);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("setCur2DDisplayScale  1", false);
        // Second label set: the 2D objects of walls in the drawing engine's result rooms. Only
        // walls with isSetted true are updated.
        var curRooms = AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms;
        
        if (curRooms != null && curRooms.Count>0)
        {          
            foreach (var tempRoom in curRooms)
            {
                // Assigned once per room as a side effect, so after the loop currentClickRoomGUID
                // holds the last room's GUID.
                ShareMethods.currentClickRoomGUID = tempRoom.GUID;
                var tempWalls = tempRoom.GetWalls();
                foreach (var tempWall in tempWalls)
                {
                    if (tempWall.isSetted)
                    {
                        GameObject indexGObj2D = AccurateDrawShareMathods.current.get2DWallGObjByName(tempWall.GUID);
                        if (indexGObj2D != null)
                        {
                            UILabel indexLabel = indexGObj2D.GetComponentInChildren<UILabel>();
                            if (indexLabel != null)
                            {
                                indexLabel.transform.localScale = new Vector3(setIndexScale, setIndexScale, setIndexScale);
                                // The inverse scale is saved in numScale on drawRoomScript, but
                                // only when at least one engine wall label was found.
                                drawRoomScript.numScale = setIndexScale;
                            }
                        }
                    }
                }
           }
        }       
        ShareMethods.shareMethods.AddLogStrMessage("setCur2DDisplayScale  2", false);

        // The anchor is recentred after scaling, so any pan offset from an earlier zoom is
        // discarded.
        GlobalObject.houseAnchor.transform.localPosition = Vector3.zero;
        ShareMethods.shareMethods.AddLogStrMessage("setCur2DDisplayScale  end", false);
    }

    /// <summary>
    /// 滑动 设置房屋平面图开始
    /// </summary>
    /// <param name="setScale"></param>
    public void SlidersetCur2DDisplayScalebegin(float setScale)
    {
        // Zoom pivot setup for the slider. A ray is cast from the centre of the 2D camera's
        // screen, and houseAnParent is moved to each hit in turn, ending at the last hit in the
        // array. With no hits its position is left unchanged.
        UnityEngine.Ray ray = GlobalObject.camera2D.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);//射线对象，射线长度
        foreach (var tempItem in hits)
        {
            houseAnParent.position = tempItem.point;
        }
        // The parent takes the anchor's current scale before the anchor is reparented. Because
        // assigning transform.parent keeps world placement, later scaling of houseAnParent then
        // zooms the plan about the hit point.
        houseAnParent.localScale = GlobalObject.houseAnchor.transform.localScale;
        GlobalObject.houseAnchor.transform.parent = houseAnParent;
        curScaleSize = setScale;
        setCurHouseAnParentScale();
    }

    /// <summary>
    /// 滑动 设置房屋平面图结束
    /// </summary>
    public void SlidersetCur2DDisplayScaleEnd()
    {
        // Ends the slider gesture by putting houseParent under the 2D camera transform, but only
        // when it and the camera both exist.
        if (houseParent != null && GlobalObject.camera2D != null && GlobalObject.camera2D.transform != null)
        {
            houseParent.transform.parent = GlobalObject.camera2D.transform;
        }
    }

    /// <summary>
    /// 刷新图片
    /// </summary>
    private void refreshImageData()
    {
        // Updates the saved solution textures with current values from the scene controller's list
        // for this house. Matching is by gUID and stops at the first hit.
        ShareMethods.shareMethods.AddLogStrMessage("refreshImageData  start", false);
        List<D3ProductScreenshotRelationshipDto> allHouses = CSencesController.Instance.fnGetHouseImageByHouseGUID(ShareMethods.currentProgramData.gUID);
        //判断图片的GUID  与样板间的GUID
        if (allHouses.Count > 0 && ShareMethods.currentProgramData.solutionTextures.Count > 0)
        {
            foreach (D3ProductScreenshotRelationshipDto jsonRelationDto in ShareMethods.currentProgramData.solutionTextures)
            {
                foreach (D3ProductScreenshotRelationshipDto lineDto in allHouses)
                {
                    if (lineDto.gUID == jsonRelationDto.gUID)
                    {
                        // Empty URLs from the controller never overwrite saved ones. Both the
                        // download URL and the full URL take downLoadUrl.
                        if (!string.IsNullOrEmpty(lineDto.downLoadUrl))
                        {
                            jsonRelationDto.downLoadUrl = lineDto.downLoadUrl;
                            jsonRelationDto.downLoadAllUrl = lineDto.downLoadUrl;
                        }
                        if (!string.IsNullOrEmpty(lineDto.SmallImageUrl))
                        {
                            jsonRelationDto.SmallImageUrl = lineDto.SmallImageUrl;
                        }
                        jsonRelationDto.Type = lineDto.Type;
                        jsonRelationDto.isMainPhoto = lineDto.isMainPhoto;
                        // Each matched texture marked as main copies its URLs into the program's
                        // main image fields, so with several main entries the last one processed
                        // wins.
                        if (jsonRelationDto.isMainPhoto == true)
                        {
                            ShareMethods.currentProgramData.MainImageFullName = jsonRelationDto.downLoadAllUrl;
                            ShareMethods.currentProgramData.MainSmallImageFullName = jsonRelationDto.SmallImageUrl;
                        }
                        // Progress is copied only when positive, so a zero from the controller
                        // keeps the saved value.
                        if (lineDto.CloudRenderProgress > 0)
                        {
                            jsonRelationDto.CloudRenderProgress = lineDto.CloudRenderProgress;
                        }
                        break;
                    }
                }
            }
        }
        //释放
        allHouses.Clear();
        allHouses = null;
        ShareMethods.shareMethods.AddLogStrMessage("refreshImageData  end", false);
    }

    /// <summary>
    /// 打开样板间 建模3D房屋
    /// </summary>
    /// <param name="jsonvalue">样板间信息</param>
    /// <param name="isDeleteLog">是否要删除log日志</param>
    public void setHouseJsonToU3D(string jsonvalue, bool isDeleteLog)
    {
        
        // Opens a saved house. The mySendLogController calls mark timing checkpoints around
        // parsing.
        mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CallerStartTime, null);

        ShareMethods.shareMethods.AddLogStrMessage("setHouseJsonToU3D  start jsonvalue = " + jsonvalue + " isDeleteLog" + isDeleteLog, true);
        // NaN.0 and -Infinity.0 are not valid JSON numbers and would make Json.NET throw, so they
        // are replaced with 0 before deserializing.
        jsonvalue = jsonvalue.Replace("NaN.0", "0");
        jsonvalue = jsonvalue.Replace("-Infinity.0", "0");

        mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CheckOne, null);

        try
        {
            mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CheckTwo, null);
            PlayU3DData playU3DData = JsonConvert.DeserializeObject<PlayU3DData>(jsonvalue);
            // When the house is opened from the solution library, the scene controller's 2D/3D
            // lock is set.
            ShareMethods.isOpenSolutionLibrary = playU3DData.isOpenSolutionLibrary;
            if (ShareMethods.isOpenSolutionLibrary)
            {
                CSencesController.Instance.IsLock2Dand3D = true;
            }
            // The actual rebuild runs as a coroutine; the handle is stored in readJsonCoroutine.
            readJsonCoroutine = StartCoroutine(CurrentProgramDataJsonToObject(playU3DData, isDeleteLog, true));
            mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CheckThree, "样板间读取成功");
            ShareMethods.shareMethods.AddLogStrMessage("setHouseJsonToU3D  样板间读取成功", true);
        }
        catch (System.Exception ex)
        {
            // On a parse failure the user is alerted, and loading continues with an empty house,
            // so the scene is still initialised rather than left half-loaded.
            mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CheckTwo, null);
            CSencesController.Instance.fnAlertMessage("ReadJsonError : " + ex.Message);
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("样板间读取失败 : " + ex.Message, 0);
            //解析报错就创建个空的样板间
            PlayU3DData playU3DData = JsonMapper.ToObject<PlayU3DData>("{\"houseLayoutSolutionData\":\"\",\"houseLayoutSolutionID\":0}");
            readJsonCoroutine = StartCoroutine(CurrentProgramDataJsonToObject(playU3DData, isDeleteLog, true));
            mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CheckThree, "样板间读取失败 : " + ex.Message +" jsonValue = "+ jsonvalue);
            ShareMethods.shareMethods.AddLogStrMessage("setHouseJsonToU3D  样板间读取失败: " + ex.Message, true);
        }

        mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.EndTime, null);

        mySendLogController.createU3DOpenHouseJsonLog(sendLogCheckNum.CallerEndTime, null);
        ShareMethods.shareMethods.AddLogStrMessage("setHouseJsonToU3D  end", true);
    }

#region 功能函数区

    /// <summary>
    /// Computes an inset outline. A polygon of three or more vertices is built, and for each vertex
    /// its incoming and outgoing edges are passed to getp with 5, which returns four points used as
    /// two segments, [0]-[1] and [2]-[3]. The segment of each edge whose midpoint lies inside the
    /// polygon is chosen, and the two chosen segments are intersected to give the new vertex. With
    /// fewer than three points the input is returned unchanged and polygon stays null.
    /// </summary>
    private List<Vector2> GetInteriorWallPointByRoomAndPoint(List<Vector2> tempV2s,out Polygon2 polygon)
    {
        ShareMethods.shareMethods.AddLogStrMessage("GetInteriorWallPointByRoomAndPoint  start", false);
        List<Vector2> tempRetureV2s = new List<Vector2>();
        polygon = null;
        if (tempV2s.Count >= 3)
        {
            ShareMethods.shareMethods.AddLogStrMessage("GetInteriorWallPointByRoomAndPoint  1", false);
            polygon = new Polygon2(tempV2s.ToArray());
            for (int i = 0; i < tempV2s.Count; i++)
            {
                polygon[i] = new Vector2(tempV2s[i].x, tempV2s[i].y);
            }
            // Edges are refreshed after the vertices are set, so the ContainsSimple tests below
            // use the current outline.
            polygon.UpdateEdges();
            for (int i = 0; i < tempV2s.Count; i++)
            {
                Vector2 indexV2 = tempV2s[i];
                Vector2 indexNextV2 = Vector2.zero;
                Vector2 indexLastV2 = Vector2.zero;
                // Neighbours wrap around, so the first vertex pairs with the last and the last
                // with the first.
                if (i == 0)
                {
                    indexLastV2 = tempV2s[tempV2s.Count - 1];
                    indexNextV2 = tempV2s[i + 1];
                }
                else if (i == tempV2s.Count - 1)
                {
                    indexLastV2 = tempV2s[i - 1];
                    indexNextV2 = tempV2s[0];
                }
                else
                {
                    indexLastV2 = tempV2s[i - 1];
                    indexNextV2 = tempV2s[i + 1];
                }

                Vector2[] tempLastV2s = shareMathD.getp(indexLastV2, indexV2, 5);
                Vector2 tempLastV2S1 = shareMathD.GetCenterPoint(tempLastV2s[0], tempLastV2s[1]);
                Vector2 tempLastV2S2 = shareMathD.GetCenterPoint(tempLastV2s[2], tempLastV2s[3]);

                bool tempLastV2S1N = polygon.ContainsSimple(tempLastV2S1);

                bool tempLastV2S2N = polygon.ContainsSimple(tempLastV2S2);

                Vector2[] tempNextV2s = shareMathD.getp(indexV2, indexNextV2, 5);
                Vector2 tempNextV2S1 = shareMathD.GetCenterPoint(tempNextV2s[0], tempNextV2s[1]);
                Vector2 tempNextV2S2 = shareMathD.GetCenterPoint(tempNextV2s[2], tempNextV2s[3]);

                bool tempNextV2S1N = polygon.ContainsSimple(tempNextV2S1);
                bool tempNextV2S2N = polygon.ContainsSimple(tempNextV2S2);

                // Only the first matching inside/inside combination is used. When none match, no
                // point is added, so the result can have fewer vertices than the input.
                if (tempLastV2S1N && tempNextV2S1N)
                {
                    Vector2 retureData = shareMathD.GetSegmentIntersection(tempLastV2s[0], tempLastV2s[1], tempNextV2s[0], tempNextV2s[1]);
                    tempRetureV2s.Add(retureData);
                }
                else if (tempLastV2S1N && tempNextV2S2N)
                {
                    Vector2 retureData = shareMathD.GetSegmentIntersection(tempLastV2s[0], tempLastV2s[1], tempNextV2s[2], tempNextV2s[3]);
                    tempRetureV2s.Add(retureData);
                }
                else if (tempLastV2S2N && tempNextV2S1N)
                {
                    Vector2 retureData = shareMathD.GetSegmentIntersection(tempLastV2s[2], tempLastV2s[3], tempNextV2s[0], tempNextV2s[1]);
                    tempRetureV2s.Add(retureData);
                }
                else if (tempLastV2S2N && tempNextV2S2N)
                {
                    Vector2 retureData = shareMathD.GetSegmentIntersection(tempLastV2s[2], tempLastV2s[3], tempNextV2s[2], tempNextV2s[3]);
                    tempRetureV2s.Add(retureData);
                }
            }
            return tempRetureV2s;
        }
        ShareMethods.shareMethods.AddLogStrMessage("GetInteriorWallPointByRoomAndPoint  2", false);
        return tempV2s;
    }
    #endregion

    /// <summary>
    /// Appends an original-to-new GUID pair to transformationGUIDs. Repeated original GUIDs are
    /// added again without any check.
    /// </summary>
    private void addTransformationGUID(string originalGUID, string gaiaGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("addTransformationGUID  start", false);
        TransformationHouseLayoutData temp = new TransformationHouseLayoutData();
        temp.originalGUID = originalGUID;
        temp.gaiaNewGUID = gaiaGUID;
        transformationGUIDs.Add(temp);
        ShareMethods.shareMethods.AddLogStrMessage("addTransformationGUID  end", false);
    }
}
