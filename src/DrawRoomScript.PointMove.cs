/*
 * Handles dragging of floor-plan corners and walls. During a drag, MovePoint moves the corner's
 * GameObject first: it may snap onto another point or onto the axis of a reference point, or fall
 * back to its earlier spot. Only then does it copy the object's position into the RoomPointDto and
 * rebuild the attached walls. On release, MovePointEnd either merges a corner that has one wall
 * into the point it overlaps, or splits a wall that such a corner lands on into two walls meeting
 * at the corner. The fields isOverlapPoint and overlapPoint carry the drag result from MovePoint
 * to MovePointEnd, so a merge only happens after MovePoint has run for that drag. The begin
 * handlers fill customImageDic with wall-image offsets, and MoveWall_Athena places both ends of
 * one wall at given positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class DrawRoomScript : MonoBehaviour
{
    public void MovePoint(GameObject curMovePointGObj, bool isUndoOrReDo, bool isDragCall)
    {
        ShareMethods.shareMethods.AddLogStrMessage("MovePoint begin", false);
        // The point is found by matching the GameObject's name to a live point's gUID; without a
        // match nothing is moved or redrawn.
        RoomPointDto curMovePoint = null;

        foreach (var d in ShareMethods.currentProgramData.PointList)
        {
            if (d.DeleteStatus == 1)
            {
                continue;
            }
            if (d.gUID == curMovePointGObj.name)
            {
                curMovePoint = d;
                break;
            }
        }
        if (curMovePoint == null)
        {

            //如果当前没有找到移动点对应的数据，后续代码不再执行
            return;
        }

        ShareMethods.shareMethods.AddLogStrMessage("MovePoint PointList", false);
        // Searches the other live points for one to merge with. The first accepted point wins: the
        // object is placed exactly on it and the search stops. Points in rightAnglePoints are
        // skipped because they are moved along with this point further down.
        foreach (var d in ShareMethods.currentProgramData.PointList)
        {
            if (d == null || d.DeleteStatus == 1 || d.gUID == curMovePointGObj.name)
            {//当前的点以及已经删除的点忽略
                continue;
            }
            if (rightAnglePoints != null && rightAnglePoints.Contains(d))
            {
                continue;
            }

            bool isOver = false;
            // CheckPointIsOverlap compares candidate d with the object's current local position
            // and reports the result through isOver; the tests below can only cancel that result,
            // never set it.
            CheckPointIsOverlap(new Vector2((float)d.x, (float)d.y),
                new Vector2(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y), out isOver);
            List<RoomWallDto> startPointWalls = new List<RoomWallDto>();
            List<RoomWallDto> endPointWalls = new List<RoomWallDto>();
            if (curMovePoint != null)
            {
                ShareMethods.GetWallsByPoint(curMovePoint, out startPointWalls, out endPointWalls);

                // A corner with two or more walls can never merge, whatever CheckPointIsOverlap
                // reported. Zero or one wall goes on to the angle checks against the target's
                // walls.
                if (startPointWalls.Count + endPointWalls.Count > 1)
                {//界面正常不会存在这种情况，这里做下兼容判断
                    isOver = false;
                }
                else
                {
                    List<RoomWallDto> startPointWalls_Target = null;
                    List<RoomWallDto> endPointWalls_Target = null;
                    ShareMethods.GetWallsByPoint(d, out startPointWalls_Target, out endPointWalls_Target);

                    List<RoomPointDto> aroundPoints = new List<RoomPointDto>();
                    // aroundPoints is filled for the moving point and reused for every wall of the
                    // target d.
                    ShareMethods.GetDragPointObtainOtherPoint(curMovePoint, out aroundPoints);
                    // For each live wall that starts at d, shareMathD.Angle is taken with the wall
                    // start, the around point and the wall end. Any result below
                    // shareMathD.twolineAngle cancels the merge. A NaN angle is set to 0 and goes
                    // through the same threshold test.
                    foreach (var woow in startPointWalls_Target)
                    {
                        if (woow == null || woow.DeleteStatus == 1)
                        {
                            continue;
                        }
                        RoomPointDto tt_Start = null;
                        RoomPointDto tt_End = null;
                        ShareMethods.GetWallBeginAndEndPoint(woow, out tt_Start, out tt_End);
                        if (tt_Start != null && tt_End != null)
                        {
                            foreach (var iii in aroundPoints)
                            {
                                if (iii == null || iii.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                float angle = shareMathD.Angle(new Vector2((float)tt_Start.x, (float)tt_Start.y),
                                    new Vector2((float)iii.x, (float)iii.y),
                                    new Vector2((float)tt_End.x, (float)tt_End.y));
                                if (float.IsNaN(angle))
                                {
                                    angle = 0;
                                }
                                if (angle < shareMathD.twolineAngle)
                                {
                                    isOver = false;
                                    break;
                                }
                            }
                            // Once the merge is cancelled, no further walls of d are checked.
                            if (!isOver)
                            {
                                break;
                            }
                        }
                    }
                    // Same angle test for walls that end at d, with the wall end passed first and
                    // the wall start last.
                    foreach (var woow in endPointWalls_Target)
                    {
                        if (woow == null || woow.DeleteStatus == 1)
                        {
                            continue;
                        }
                        RoomPointDto tt_Start = null;
                        RoomPointDto tt_End = null;
                        ShareMethods.GetWallBeginAndEndPoint(woow, out tt_Start, out tt_End);
                        if (tt_Start != null && tt_End != null)
                        {
                            foreach (var iii in aroundPoints)
                            {
                                if (iii.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                float angle = shareMathD.Angle(new Vector2((float)tt_End.x, (float)tt_End.y),
                                    new Vector2((float)iii.x, (float)iii.y),
                                    new Vector2((float)tt_Start.x, (float)tt_Start.y));
                                if (float.IsNaN(angle))
                                {
                                    angle = 0;
                                }
                                if (angle < shareMathD.twolineAngle)
                                {
                                    isOver = false;
                                    break;
                                }
                            }
                            if (!isOver)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // On acceptance the candidate is stored in the shared fields and the object jumps onto
            // it, so MovePointEnd can later rewire the walls to it.
            if (isOver)
            {
                isOverlapPoint = true;
                overlapPoint = d;
                curMovePointGObj.transform.localPosition = new Vector3((float)d.x, (float)d.y, curMovePointGObj.transform.localPosition.z);
                break;
            }



            // Reset for each rejected candidate. If nothing is accepted, isOverlapPoint ends
            // false, while overlapPoint keeps its old value; MovePointEnd guards against that with
            // isOverlapPoint and a distance test. With no candidates at all, both keep their
            // earlier values.
            isOverlapPoint = false;
        }
        ShareMethods.shareMethods.AddLogStrMessage("MovePoint !isUndoOrReDo", false);
        // Undo and redo skip all mouse-based snapping, so the object position already set by the
        // caller is what gets written into the point data.
        if (!isUndoOrReDo)
        {
            // V3 is the mouse position in the local space of GlobalObject.points. It stays at
            // (0,0,0) when the ray hits no collider.
            Vector3 V3 = new Vector3();
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayhit;
            if (Physics.Raycast(ray, out rayhit))
            {
                V3 = GlobalObject.points.transform.InverseTransformPoint(rayhit.point);
            }
            Vector3 horizontalLocalPosition = Vector3.zero;
            Vector3 verticalLocalPosition = Vector3.zero;
            // resultPoint starts at the object's current position, which may already be the
            // overlap point set above. dontchangePoint keeps that start as the fallback for both
            // rejection tests below.
            Vector3 resultPoint = new Vector3(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y, curMovePointGObj.transform.localPosition.z);
            Vector3 dontchangePoint = resultPoint;
            List<RoomPointDto> dropPointAroundPoints = null;
            ShareMethods.GetDragPointObtainOtherPoint(curMovePoint, out dropPointAroundPoints);
            bool _drawRefLineIsHorizontal = false;
            bool _drawRefLineIsVertical = false;
            RoomPointDto refPointByX = null;
            RoomPointDto refPointByY = null;
            // First snapping pass against the field _CheckPointOverlapRelationPoints. A horizontal
            // hit takes y from refPointByX and a vertical hit takes x from refPointByY. For
            // example, with the object at (120,47) and refPointByX.y = 50, resultPoint becomes
            // (120,50). The reference-line position records the object's pre-snap x and y at z
            // -15.
            myCheckPointOverlapPoints(_CheckPointOverlapRelationPoints, V3, false, false, out _drawRefLineIsHorizontal, out _drawRefLineIsVertical,
                        out refPointByX, out refPointByY);
            if (refPointByX != null && _drawRefLineIsHorizontal)
            {
                resultPoint = new Vector3(resultPoint.x, (float)refPointByX.y, resultPoint.z);
                horizontalLocalPosition = new Vector3(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y, -15f);
            }
            if (refPointByY != null && _drawRefLineIsVertical)
            {
                resultPoint = new Vector3((float)refPointByY.x, resultPoint.y, resultPoint.z);
                verticalLocalPosition = new Vector3(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y, -15f);
            }

            // A second pass runs when at least one axis is still unsnapped. It checks every live
            // point except the moving one and its around points, and the first pass's flags are
            // passed in. Any hit here overwrites the matching coordinate of resultPoint again.
            if (!_drawRefLineIsHorizontal || !_drawRefLineIsVertical)
            {
                List<RoomPointDto> _CheckPointOverlapRelationPoints_x = new List<RoomPointDto>();
                foreach (var d in ShareMethods.currentProgramData.PointList)
                {
                    if (d == null || d.DeleteStatus == 1 || d.gUID == curMovePointGObj.name)
                    {
                        continue;
                    }
                    if (dropPointAroundPoints.Contains(d))
                    {
                        continue;
                    }
                    _CheckPointOverlapRelationPoints_x.Add(d);
                }
                bool _drawRefLineIsHorizontal_47 = false;
                bool _drawRefLineIsVertical_42 = false;
                refPointByX = null;
                refPointByY = null;
                myCheckPointOverlapPoints(_CheckPointOverlapRelationPoints_x, V3, _drawRefLineIsHorizontal, _drawRefLineIsVertical, out _drawRefLineIsHorizontal_47, out _drawRefLineIsVertical_42,
                                        out refPointByX, out refPointByY);
                if (refPointByX != null && _drawRefLineIsHorizontal_47)
                {
                    resultPoint = new Vector3(resultPoint.x, (float)refPointByX.y, resultPoint.z);
                    horizontalLocalPosition = new Vector3(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y, -15f);
                }
                if (refPointByY != null && _drawRefLineIsVertical_42)
                {
                    resultPoint = new Vector3((float)refPointByY.x, resultPoint.y, resultPoint.z);
                    verticalLocalPosition = new Vector3(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y, -15f);
                }
                // The temporary candidate list is used only by this pass and is emptied
                // afterwards.
                _CheckPointOverlapRelationPoints_x.Clear();
                _CheckPointOverlapRelationPoints_x = null;
            }
            // Both rejection tests below measure this snapshot of the snapped position, even after
            // the first test has reset resultPoint.
            Vector2 resultPoint_Vector2 = new Vector2(resultPoint.x, resultPoint.y);
            foreach (var aroundPoint in dropPointAroundPoints)
            {
                // A snapped position closer than 25 units to any around point is refused. For
                // example, with a neighbour at (100,0) and a result at (110,0), the distance is
                // 10, so the corner stays at dontchangePoint.
                if (Vector2.Distance(aroundPoint.MyV2(), resultPoint_Vector2) < 25)
                {//  防挤压处理
                    resultPoint = dontchangePoint;
                    break;
                }
            }
            // Walls that have the moving point as an end are skipped; only other walls can block
            // the position.
            foreach (var www in ShareMethods.currentProgramData.WallList)
            {
                if (www == null || www.DeleteStatus == 1)
                {
                    continue;
                }
                if (curMovePoint.gUID == www.BeginPointGUID || curMovePoint.gUID == www.EndPointGUID)
                {
                    continue;
                }
                RoomPointDto tt_Start = null;
                RoomPointDto tt_End = null;
                ShareMethods.GetWallBeginAndEndPoint(www, out tt_Start, out tt_End);
                if (tt_Start != null && tt_End != null)
                {
                    Vector2 dd_Start = new Vector2((float)tt_Start.x, (float)tt_Start.y);
                    Vector2 dd_End = new Vector2((float)tt_End.x, (float)tt_End.y);

                    // A point on or very near another wall's segment is refused. For walls from
                    // (0,0) to (100,0): at (50,0) the term is 100-50-50 = 0, refused; at (50,10)
                    // it is about 100-101.98 = -1.98, whose absolute value is below 3, refused; at
                    // (50,20) it is about -7.7, allowed.
                    if (Mathf.Abs(Vector2.Distance(dd_Start, dd_End) - Vector2.Distance(dd_Start, resultPoint_Vector2) - Vector2.Distance(dd_End, resultPoint_Vector2)) < 3)
                    {
                        resultPoint = dontchangePoint;
                        break;
                    }
                }
            }

            // The final position always gets z -15, the same depth used for the other point
            // objects in this file.
            curMovePointGObj.transform.localPosition = new Vector3(resultPoint.x, resultPoint.y, -15f);
            // Line visibility follows only the first-pass flags. Without a first-pass snap on an
            // axis, that line is sent to the fixed position (10000,10000,10000) instead of the
            // drag position.
            if (_drawRefLineIsHorizontal)
            {
                horizontalLine.transform.localPosition = horizontalLocalPosition;
            }
            else
            {
                horizontalLine.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
            }
            if (_drawRefLineIsVertical)
            {
                verticalLine.transform.localPosition = verticalLocalPosition;
            }
            else
            {
                verticalLine.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
            }
            dropPointAroundPoints.Clear();
            dropPointAroundPoints = null;
        }

        List<RoomWallDto> wallsToRedraw = new List<RoomWallDto>();
        // Linked right-angle points follow the dragged corner only for drag calls and only when
        // rightAnglePoints is not empty.
        if (0 < rightAnglePoints.Count && isDragCall)
        {
            foreach (var _rightPoint in rightAnglePoints)
            {//查询并同步联动的点


                // A linked point that lists relation GUIDs follows only if the dragged point is
                // among them. One with a null or empty list always follows.
                List<string> relationgUIDS = _rightPoint.GetAllRelationPointGUIDs();
                if (relationgUIDS != null && relationgUIDS.Count > 0)
                {
                    if (!relationgUIDS.Contains(curMovePoint.gUID))
                    {
                        continue;
                    }
                }
                // Only one axis is synced: x when changeXnum is set, otherwise y when changeYnum
                // is set. The linked point's object is then placed at its data position.
                if (_rightPoint.changeXnum)
                {
                    _rightPoint.x = curMovePointGObj.transform.localPosition.x;
                }
                else if (_rightPoint.changeYnum)
                {
                    _rightPoint.y = curMovePointGObj.transform.localPosition.y;
                }
                GameObject pointObj = ShareMethods.GetPointGObj(_rightPoint);
                if (pointObj != null)
                {
                    pointObj.transform.localPosition = new Vector3((float)_rightPoint.x, (float)_rightPoint.y, -15f);
                }
                List<RoomWallDto> startPointWalls = null; List<RoomWallDto> endPointWalls = null;
                ShareMethods.GetWallsByPoint(_rightPoint, out startPointWalls, out endPointWalls);
                wallsToRedraw.AddRange(startPointWalls);
                wallsToRedraw.AddRange(endPointWalls);
            }
        }

        // The data is written only after all snapping and rejection, so the object's final local
        // position is the single source for the point's x and y.
        curMovePoint.x = curMovePointGObj.transform.localPosition.x;
        curMovePoint.y = curMovePointGObj.transform.localPosition.y;


        List<RoomWallDto> startPointWalls1 = null; List<RoomWallDto> endPointWalls1 = null;
        ShareMethods.GetWallsByPoint(curMovePoint, out startPointWalls1, out endPointWalls1);
        wallsToRedraw.AddRange(startPointWalls1);
        wallsToRedraw.AddRange(endPointWalls1);
        // A wall shared by the dragged point and a linked point appears twice in wallsToRedraw.
        // Doors and windows are placed for each listed wall before the walls are reloaded.
        foreach (var d in wallsToRedraw)
        {
            ShareMethods.RefreshDoorAndWinLocationTo2D(d);
        }
        DrawHouseImage.current.ReloadAllWall(false, false, wallsToRedraw);
        ShareMethods.shareMethods.AddLogStrMessage("MovePoint end", false);
    }
    /// <summary>
    /// 鼠标抬起事件
    /// </summary>
    /// <param name="curMovePointGObj"></param>
    public void MovePointEnd(GameObject curMovePointGObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd start ", false);
        if (curMovePointGObj == null)
        {
            return;
        }
        // Runs on release. aroundWallDatas collects every wall touching the moved point's
        // neighbours, plus walls deleted or created below, so the final ReloadAllWall covers all
        // geometry this release can change.
        List<RoomWallDto> aroundWallDatas = new List<RoomWallDto>();
        RoomPointDto curMovePoint = null;
        foreach (var d in ShareMethods.currentProgramData.PointList)
        {
            if (d == null || d.DeleteStatus == 1)
            {
                continue;
            }
            if (d.gUID == curMovePointGObj.name)
            {
                curMovePoint = d;
                break;
            }
        }
        if (curMovePoint == null)
        {
            //如果当前没有找到移动点对应的数据，后续代码不再执行
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd 1 ", false);
        List<RoomWallDto> startPointWalls = null; List<RoomWallDto> endPointWalls = null;
        ShareMethods.GetWallsByPoint(curMovePoint, out startPointWalls, out endPointWalls);
        bool isRedrawMoveWall = true;

        // For each wall at the moved point, the opposite end is looked up and all of its walls are
        // added. The moved point's own walls are included this way, because they also touch that
        // neighbour.
        foreach (var w in startPointWalls)
        {
            RoomPointDto _p1 = null;
            if (w.BeginPointGUID == curMovePoint.gUID)
            {
                _p1 = ShareMethods.GetPointDataByGUID(w.EndPointGUID);
            }
            else
            {
                _p1 = ShareMethods.GetPointDataByGUID(w.BeginPointGUID);
            }
            if (_p1 == null)
            {
                continue;
            }
            List<RoomWallDto> _startPointWalls1 = null; List<RoomWallDto> _endPointWalls1 = null;
            ShareMethods.GetWallsByPoint(_p1, out _startPointWalls1, out _endPointWalls1);
            aroundWallDatas.AddRange(_startPointWalls1);
            aroundWallDatas.AddRange(_endPointWalls1);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd 2 ", false);
        foreach (var w in endPointWalls)
        {
            RoomPointDto _p2 = null;
            if (w.BeginPointGUID == curMovePoint.gUID)
            {
                _p2 = ShareMethods.GetPointDataByGUID(w.EndPointGUID);
            }
            else
            {
                _p2 = ShareMethods.GetPointDataByGUID(w.BeginPointGUID);
            }
            if (_p2 == null)
            {
                continue;
            }
            List<RoomWallDto> _startPointWalls2 = null; List<RoomWallDto> _endPointWalls2 = null;
            ShareMethods.GetWallsByPoint(_p2, out _startPointWalls2, out _endPointWalls2);
            aroundWallDatas.AddRange(_startPointWalls2);
            aroundWallDatas.AddRange(_endPointWalls2);
        }

        // A merge needs all of the following: MovePoint flagged an overlap, the overlap point lies
        // within shareMathD.twoPointDis of the moved point's data, it is a different point, and
        // the moved point has exactly one wall.
        if (overlapPoint != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd 3 ", false);
            float aaaadis = Vector2.Distance(new Vector2((float)overlapPoint.x, (float)overlapPoint.y), new Vector2((float)curMovePoint.x, (float)curMovePoint.y));
            if (isOverlapPoint && aaaadis < shareMathD.twoPointDis && overlapPoint.gUID != curMovePoint.gUID && curMovePoint != null && (startPointWalls.Count + endPointWalls.Count == 1))
            {
                // The moved point's wall is rewired to overlapPoint: a wall starting at the moved
                // point gets a new BeginPointGUID, and a wall ending there gets a new
                // EndPointGUID.
                foreach (var w in ShareMethods.currentProgramData.WallList)
                {
                    if (w == null || w.DeleteStatus == 1) { continue; }
                    foreach (var startW in startPointWalls)
                    {
                        if (w.gUID == startW.gUID)
                        {
                            w.BeginPointGUID = overlapPoint.gUID;
                        }
                    }
                    foreach (var endW in endPointWalls)
                    {
                        if (w.gUID == endW.gUID)
                        {
                            w.EndPointGUID = overlapPoint.gUID;
                        }
                    }
                }
                // The merged-away point is only marked deleted, and its GameObject is deactivated
                // rather than destroyed.
                foreach (var p in ShareMethods.currentProgramData.PointList)
                {
                    if (p == null || p.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (p.gUID == curMovePointGObj.name)
                    {
                        p.DeleteStatus = 1;
                        curMovePointGObj.SetActive(false);
                        break;
                    }
                }
                // After a merge the wall-splitting step below is skipped.
                isRedrawMoveWall = false;
            }
        }

        // Splitting applies only to a corner with exactly one wall that was not merged.
        if (isRedrawMoveWall && startPointWalls.Count + endPointWalls.Count == 1)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd 4 ", false);
            // Screen position of the corner; it is used for the ray. The fallback distance test
            // uses the corner's local position, which matches the wall data coordinates.
            Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(curMovePointGObj.transform.position);
            GameObject wallGObj = null;
            // The ray is cast through the corner's screen position, and every collider along it is
            // considered, not just the nearest.
            Ray ray = UICamera.mainCamera.ScreenPointToRay(screenPos);
            RaycastHit[] rayhits = Physics.RaycastAll(ray, Mathf.Infinity);
            // Since the corner has exactly one wall, one of the two loops runs once and the other
            // not at all. wallGObj therefore ends as the last Wall-tagged hit that is not the
            // corner's own wall.
            foreach (RaycastHit sHit in rayhits)
            {
                if (sHit.collider != null && sHit.collider.CompareTag("Wall"))
                {
                    GameObject p_GObj = null;
                    // Colliders whose name contains "Sprite_" or "BOX" map to their parent, whose
                    // name is the wall gUID; other colliders are used directly.
                    if (sHit.collider.name.Contains("Sprite_") || sHit.collider.name.Contains("BOX"))
                    {
                        p_GObj = sHit.collider.transform.parent.gameObject;
                    }
                    else
                    {
                        p_GObj = sHit.collider.gameObject;
                    }
                    foreach (var wall in startPointWalls)
                    {
                        if (p_GObj.name == wall.gUID)
                        {
                            continue;
                        }
                        wallGObj = p_GObj;
                    }
                    foreach (var wall in endPointWalls)
                    {
                        if (p_GObj.name == wall.gUID)
                        {
                            continue;
                        }
                        wallGObj = p_GObj;
                    }
                }
            }
            // Fallback when the ray found no wall: the first live wall whose
            // GetVerticalIntersectionPoint result exists and lies within 20 units of the corner's
            // local position is chosen.
            if (wallGObj == null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd 5 ", false);
                foreach (var w in ShareMethods.currentProgramData.WallList)
                {
                    if (w == null || w.DeleteStatus == 1)
                    {
                        continue;
                    }
                    RoomPointDto s = null;
                    RoomPointDto e = null;
                    ShareMethods.GetWallBeginAndEndPoint(w, out s, out e);
                    if (s != null)
                    {
                        bool isfind = false;
                        Vector2 crossPoint = shareMathD.GetVerticalIntersectionPoint(new Vector2((float)s.x, (float)s.y), new Vector2((float)e.x, (float)e.y), new Vector2(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y), out isfind);
                        if (isfind && Vector2.Distance(crossPoint, new Vector2(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y)) < 20f)
                        {
                            wallGObj = ShareMethods.GetWallGObj(w);
                            break;
                        }
                    }
                }
            }

            // No splitting happens while isDrawRoom is set. Before splitting, the remembered last
            // drawing point is cleared both here and in DORBERIX.DrawRoom.
            if (wallGObj != null && !isDrawRoom)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd 6 ", false);
                _lastPoint = null;
                DORBERIX.DrawRoom.ClearLastPoint();
                RoomPointDto _beginPoint = null;
                RoomPointDto _endPoint = null;
                // The hit wall is found by gUID, its end points are kept, and it is marked deleted
                // and its object destroyed; it stays in aroundWallDatas for the reload.
                foreach (var w in ShareMethods.currentProgramData.WallList)
                {
                    if (w == null || w.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (w.gUID == wallGObj.name)
                    {
                        ShareMethods.GetWallBeginAndEndPoint(w, out _beginPoint, out _endPoint);
                        w.DeleteStatus = 1;
                        GameObject.Destroy(wallGObj);

                        aroundWallDatas.Add(w);
                        break;
                    }
                }
                // If no live wall matched wallGObj, _beginPoint stays null and this loop changes
                // nothing.
                for (int i = 0; i < ShareMethods.currentProgramData.PointList.Count; i++)
                {
                    if (ShareMethods.currentProgramData.PointList[i] == null || ShareMethods.currentProgramData.PointList[i].DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (_beginPoint == null)
                    {
                        continue;
                    }
                    if (ShareMethods.currentProgramData.PointList[i].gUID == curMovePointGObj.name)
                    {
                        bool isfind = false;
                        // The corner is moved, in data and on its object, to the point
                        // GetVerticalIntersectionPoint returns on the removed wall, so the two new
                        // walls meet exactly there.
                        Vector2 crossPoint = shareMathD.GetVerticalIntersectionPoint(new Vector2((float)_beginPoint.x, (float)_beginPoint.y),
                            new Vector2((float)_endPoint.x, (float)_endPoint.y),
                            new Vector2(curMovePointGObj.transform.localPosition.x, curMovePointGObj.transform.localPosition.y), out isfind);
                        ShareMethods.currentProgramData.PointList[i].x = crossPoint.x;
                        ShareMethods.currentProgramData.PointList[i].y = crossPoint.y;

                        curMovePointGObj.transform.localPosition = new Vector3(crossPoint.x, crossPoint.y, curMovePointGObj.transform.localPosition.z);

                        // Wall A to B with the corner P becomes A to P and P to B. Each new wall
                        // gets a fresh GUID and ShareMethods.lineWidth as thickness; no other
                        // attribute of the removed wall is copied.
                        RoomWallDto newWall1 = new RoomWallDto();
                        newWall1.gUID = Guid.NewGuid().ToString();
                        newWall1.BeginPointGUID = _beginPoint.gUID;
                        newWall1.EndPointGUID = ShareMethods.currentProgramData.PointList[i].gUID;
                        newWall1.DeleteStatus = 0;
                        newWall1.thickness = ShareMethods.lineWidth;
                        ShareMethods.currentProgramData.WallList.Add(newWall1);

                        aroundWallDatas.Add(newWall1);

                        RoomWallDto newWall2 = new RoomWallDto();
                        newWall2.gUID = Guid.NewGuid().ToString();
                        newWall2.BeginPointGUID = ShareMethods.currentProgramData.PointList[i].gUID;
                        newWall2.EndPointGUID = _endPoint.gUID;
                        newWall2.DeleteStatus = 0;
                        newWall2.thickness = ShareMethods.lineWidth;
                        ShareMethods.currentProgramData.WallList.Add(newWall2);

                        aroundWallDatas.Add(newWall2);

                        break;
                    }
                }
            }
        }

        // All collected walls are rebuilt at once. Then custom wall image scaling is refreshed,
        // and closing-path suggestions are repainted when ClosePaths is not null.
        DrawHouseImage.current.ReloadAllWall(true, true, aroundWallDatas);
        ChangeWallCustomImageScale();
        if (DrawHouseImage.current.ClosePaths != null)
        {
            CustomDrawCreateObj.instance.repaintSuggestionClosingPath(DrawHouseImage.current.ClosePaths);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointEnd end ", false);
    }
    /// <summary>
    /// 墙开始移动
    /// </summary>
    /// <param name="curMoverWallGObj"></param>
    public void MoveWallBegin(GameObject curMoverWallGObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWallBegin start ", false);
        // customImageDic is refilled on every wall drag start, so it only holds images of the wall
        // being moved.
        customImageDic.Clear();
        foreach (var a in ShareMethods.currentProgramData.HouseUsedCustomImage)
        { 
            if (a.State == 1)
            {
                continue; 
            }
            // Images are matched when their WallGUID occurs anywhere in the wall object's name,
            // not by equality; images with State 1 are skipped.
            if (curMoverWallGObj.name.Contains(a.WallGUID))
            {
                GameObject _customObj = CHouse3D_DragObject.current.returnWallChildObj(a.WallGUID, a.WallMeshName);
                if (_customObj != null)
                {
                    // The stored offset is the distance in the x/z plane between the mesh bounds
                    // minimum and the image coordinate. coordinate must hold at least three
                    // '_'-separated numbers; the first is x, the third is z, and the second is not
                    // used in the distance. For example, bounds minimum (0,0) and coordinate
                    // "3_0_4" give 5.
                    Vector2 wallMeshV2_LeftUnderCorner = new Vector2(_customObj.GetComponent<MeshFilter>().mesh.bounds.min.x, _customObj.GetComponent<MeshFilter>().mesh.bounds.min.z);
                    string[] cinfo = a.coordinate.Split('_');
                    float cx = float.Parse(cinfo[0]);
                    float cy = float.Parse(cinfo[1]);
                    float cz = (float.Parse(cinfo[2]));
                    float dis = Vector2.Distance(wallMeshV2_LeftUnderCorner, new Vector2(cx, cz));
                    customImageDic.Add(a.gUID, dis);
                }

            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWallBegin end ", false);
    }
    /// <summary>
    /// 记录可能操作到的自定义墙体物料与墙体左下角距离添加到customImageDic
    /// </summary>
    /// <param name="curMoverPointGObj"></param>
    public void MovePointBegin(GameObject curMoverPointGObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointBegin start ", false);
        if (curMoverPointGObj == null)
        {
            return;
        }

        // Same record as MoveWallBegin, but for every wall that starts or ends at the dragged
        // point. The dictionary is cleared before any early return, so a missing point leaves it
        // empty.
        customImageDic.Clear();
        RoomPointDto curPoint = ShareMethods.GetPointDataByGUID(curMoverPointGObj.name);
        List<RoomWallDto> startPointWalls = null; List<RoomWallDto> endPointWalls = null;
        ShareMethods.GetWallsByPoint(curPoint, out startPointWalls, out endPointWalls);
        // Nothing is recorded when the point or either wall list is missing.
        if (curPoint == null || startPointWalls == null || endPointWalls == null)
        {
            return;
        }
        else
        {
            List<RoomWallDto> pointWalls = new List<RoomWallDto>();
            pointWalls.AddRange(startPointWalls);
            pointWalls.AddRange(endPointWalls);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointBegin 1 ", false);
            // For each wall at the point, each custom image with State not 1 whose WallGUID occurs
            // in the wall gUID gets its offset recorded, as in MoveWallBegin.
            foreach (var walll in pointWalls)
            {
                foreach (var a in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (a.State == 1)
                    {
                        continue;
                    }
                    if (walll.gUID.Contains(a.WallGUID))
                    {
                        GameObject _customObj = CHouse3D_DragObject.current.returnWallChildObj(a.WallGUID, a.WallMeshName);
                        if (_customObj == null)
                        {
                            continue;
                        }
                        Vector2 wallMeshV2_LeftUnderCorner = new Vector2(_customObj.GetComponent<MeshFilter>().mesh.bounds.min.x, _customObj.GetComponent<MeshFilter>().mesh.bounds.min.z);
                        string[] cinfo = a.coordinate.Split('_');
                        float cx = float.Parse(cinfo[0]);
                        float cy = float.Parse(cinfo[1]);
                        float cz = (float.Parse(cinfo[2]));
                        float dis = Vector2.Distance(wallMeshV2_LeftUnderCorner, new Vector2(cx, cz));
                        customImageDic.Add(a.gUID, dis);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MovePointBegin end ", false);
    }
    /// <summary>
    /// Saves the finish of both wall faces, looked up from the WallMesh_A and WallMesh_B children,
    /// into oldWallTex keyed by the room each face lies in. oldWallTexkeyStr holds the recorded
    /// room GUIDs, so each room keeps the values of the first wall saved for it.
    /// </summary>
    private void SetOldTextDic(RoomWallDto wall)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetOldTextDic start ", false);
        GameObject wallObject = ShareMethods.getWallObjectByGUID(wall.gUID);
        GameObject A_M_GObj = ShareMethods.GetSubGameObjectBySubName(wallObject, "WallMesh_A");
        GameObject B_M_GObj = ShareMethods.GetSubGameObjectBySubName(wallObject, "WallMesh_B");
        RoomDto A_Room = ShareMethods.GetWallMeshInRoom(wall, A_M_GObj);
        RoomDto G_Room = ShareMethods.GetWallMeshInRoom(wall, B_M_GObj);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetOldTextDic 1 ", false);
        // The A face is stored only for a found room whose gUID is longer than 5 characters and
        // not yet recorded. Its texture, color and the two trim profile IDs and heights go under
        // side-neutral keys.
        if (A_Room != null && A_Room.gUID.Length > 5 && !oldWallTexkeyStr.Contains(A_Room.gUID))
        {
            Dictionary<string, string> _pairs = new Dictionary<string, string>();

            _pairs.Add("WallmeshTextureID", wall.WallmeshATextureID);
            _pairs.Add("Wallmeshcolor", wall.WallmeshAcolor);
            _pairs.Add("WallMeshTiJiaoXianID", wall.WallMeshATiJiaoXianID);
            // Numeric heights are stored as strings by concatenating them with an empty string.
            _pairs.Add("WallMeshTiJiaoXianHeight", wall.WallMeshATiJiaoXianHeight + string.Empty);
            _pairs.Add("WallMeshDingXianID", wall.WallMeshADingXianID);
            _pairs.Add("WallMeshDingXianHeight", wall.WallMeshADingXianHeight + string.Empty);

            oldWallTex.Add(A_Room.gUID, _pairs); oldWallTexkeyStr.Add(A_Room.gUID);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetOldTextDic 2 ", false);
        // The B face uses the same keys with the B-side values, so a room reached through either
        // face gets the same key layout.
        if (G_Room != null && G_Room.gUID.Length > 5 && !oldWallTexkeyStr.Contains(G_Room.gUID))
        {
            Dictionary<string, string> _pairs = new Dictionary<string, string>();

            _pairs.Add("WallmeshTextureID", wall.WallmeshBTextureID);
            _pairs.Add("Wallmeshcolor", wall.WallmeshBcolor);
            _pairs.Add("WallMeshTiJiaoXianID", wall.WallMeshBTiJiaoXianID);
            _pairs.Add("WallMeshTiJiaoXianHeight", wall.WallMeshBTiJiaoXianHeight + string.Empty);
            _pairs.Add("WallMeshDingXianID", wall.WallMeshBDingXianID);
            _pairs.Add("WallMeshDingXianHeight", wall.WallMeshBDingXianHeight + string.Empty);

            oldWallTex.Add(G_Room.gUID, _pairs); oldWallTexkeyStr.Add(G_Room.gUID);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetOldTextDic end ", false);
    }
    /// <summary>
    /// 沿数据位置垂直移动
    /// </summary>
    /// <param name="curMoverWallGObj"></param>
    /// <param name="startV2"></param>
    /// <param name="endV2"></param>
    public void MoveWall_Athena(GameObject curMoverWallGObj, Vector2 startV2, Vector2 endV2)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_Athena start ", false);
        // Any object and line following the mouse are removed first, even when the wall object is
        // null.
        RemoveFollowMouseGObjAndLine();
        if (curMoverWallGObj == null)
        {
            return;
        }
        // The wall is found by the object's name. Without a matching wall or both end points,
        // nothing changes.
        RoomWallDto _wd = ShareMethods.GetWallDataByGUID(curMoverWallGObj.name);
        List<RoomWallDto> wallsToRedraw = new List<RoomWallDto>();
        if (_wd != null)
        {
            RoomPointDto _startPoint = null; RoomPointDto _endPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(_wd, out _startPoint, out _endPoint);
            if (_startPoint != null && _endPoint != null)
            {
                wallsToRedraw.Add(_wd);
                // Both end points take the given positions directly; the data is set first, then
                // each point object is placed there at z -15.
                _startPoint.x = startV2.x;
                _startPoint.y = startV2.y;
                _endPoint.x = endV2.x;
                _endPoint.y = endV2.y;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 6 ", false);

                GameObject _startPointG = ShareMethods.GetPointGObj(_startPoint);
                if (_startPointG != null)
                {
                    _startPointG.transform.localPosition = new Vector3((float)_startPoint.x, (float)_startPoint.y, -15);
                }
                GameObject _endPointG = ShareMethods.GetPointGObj(_endPoint);
                if (_endPointG != null)
                {
                    _endPointG.transform.localPosition = new Vector3((float)_endPoint.x, (float)_endPoint.y, -15);
                }
                // Doors and windows are placed on the wall before and again after the reload. Only
                // this wall is rebuilt; other walls sharing these points are not in the list.
                ShareMethods.RefreshDoorAndWinLocationTo2D(_wd);
                ChooseWallSetState(curMoverWallGObj);
                DrawHouseImage.current.ReloadAllWall(false, false, wallsToRedraw);
                foreach (var d in wallsToRedraw)
                {
                    ShareMethods.RefreshDoorAndWinLocationTo2D(d);
                }
            }
        }
    }

}
