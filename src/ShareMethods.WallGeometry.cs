/*
 * Static helpers that compute wall geometry for the room plan and keep dependent objects in step
 * with it. They read shared state in currentProgramData (points, walls, rooms) and use
 * DrawRoomScript.drawRoomScript.shareMathD for angles, wall outlines and intersections.
 * Throughout, an entry with DeleteStatus == 1 counts as deleted and is skipped. GetPerPointVertexs
 * calls GetOrderlyArrange to put the walls meeting at a point in angular order, then joins a
 * wall's outline with its two neighbours. BeginRefreshDoorAndWinTo3D detaches a wall's 3D openings
 * and returns them, and EndRefreshDoorAndWinTo3D must get that list back to reattach them and
 * re-snap their 2D counterparts.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ShareMethods : MonoBehaviour {
    #region  自定义算法
    /// <summary>
    /// 根据墙编号和点获取顶点
    /// </summary>
    /// <param name="_wall"></param>
    /// <param name="_point"></param>
    /// <returns></returns>
    public static List<Vector2> GetPerPointVertexs(RoomWallDto _wall, RoomPointDto _point, Vector2[] currentWall, bool islocation) {
        // Builds the vertices for one end of _wall at joint _point. currentWall holds _wall's four
        // outline corners. The walls at the point are sorted by angle, and _wall's previous and
        // next entries in that circular order are its neighbours. One edge of currentWall is
        // intersected with the facing edge of each neighbour's thickened outline. The result runs
        // previous-join, then the joint point itself, then next-join. islocation picks which
        // currentWall edge (0-1 or 2-3) meets which neighbour. With fewer than two walls, or if
        // any result is infinite or NaN, it falls back to two of currentWall's own corners.
        shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs", false);
        List<Vector2> _vectors = new List<Vector2>();
        List<RoomWallDto> _beginWalls = null;
        List<RoomWallDto> _endWalls = null;
        // Splits the walls touching _point into those that begin there and those that end there.
        GetWallsByPoint(_point, out _beginWalls, out _endWalls);
        // The merged list is sorted by each wall's outward direction from _point, so list
        // neighbours are angular neighbours.
        List<RoomWallDto> _wallDTOList = GetOrderlyArrange(_point, _beginWalls, _endWalls);
        // A count of 0 or 1 also lands here and goes to the else branch, because there is no
        // neighbour to join with.
        if (_wallDTOList.Count > 1) {
            shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs 11", false);
            //这一段确定_wallName索引
            for (int i = 0; i < _wallDTOList.Count; i++) {
                // Only the entry whose gUID matches _wall does any work; the loop index gives its
                // position in the angular order.
                if (_wallDTOList[i].gUID != _wall.gUID) {
                    continue;
                }
                RoomWallDto _nextWall = null;
                RoomWallDto _lastWall = null;
                // Neighbours wrap around the list. With [A, B, C] and _wall = A at i = 0, last is
                // C and next is B. With exactly two walls, last and next are the same wall.
                if (i == 0) {
                    _lastWall = _wallDTOList[_wallDTOList.Count - 1];
                    _nextWall = _wallDTOList[i + 1];
                } else if (i == _wallDTOList.Count - 1) {
                    _lastWall = _wallDTOList[i - 1];
                    _nextWall = _wallDTOList[0];
                } else {
                    _lastWall = _wallDTOList[i - 1];
                    _nextWall = _wallDTOList[i + 1];
                }

                if (_lastWall != null) {
                    shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs _lastWall", false);
                    RoomPointDto _lastWallBeginPoint = null;
                    RoomPointDto _lastWallEndPoint = null;
                    GetWallBeginAndEndPoint(_lastWall, out _lastWallBeginPoint, out _lastWallEndPoint);
                    // A missing or deleted neighbour endpoint ends this iteration through
                    // continue. That also skips adding the joint point and the next-wall join.
                    if (_lastWallBeginPoint == null || _lastWallBeginPoint.DeleteStatus == 1) {
                        continue;
                    }
                    if (_lastWallEndPoint == null || _lastWallEndPoint.DeleteStatus == 1) {
                        continue;
                    }
                    // getp turns the neighbour's centre line and thickness into four outline
                    // points; the code below treats indices 0-1 and 2-3 as its two long edges.
                    Vector2[] _last = DrawRoomScript.drawRoomScript.shareMathD.getp(new Vector2((float)_lastWallBeginPoint.x, (float)_lastWallBeginPoint.y),
                                                                            new Vector2((float)_lastWallEndPoint.x, (float)_lastWallEndPoint.y),
                                                                            (float)_lastWall.thickness);
                    Vector2 _joinParameter;
                    // If the neighbour neither begins nor ends at _point, _joinParameter keeps
                    // this zero vector.
                    _joinParameter = new Vector2();
                    // The neighbour edge that faces _wall depends on which end of the neighbour
                    // sits at _point: a neighbour that begins here uses edge 2-3, one that ends
                    // here uses edge 0-1.
                    if (_lastWall.BeginPointGUID == _point.gUID) {
                        if (islocation) {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[0], currentWall[1], _last[2], _last[3]);
                        } else {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[2], currentWall[3], _last[2], _last[3]);
                        }
                    }
                    if (_lastWall.EndPointGUID == _point.gUID) {
                        if (islocation) {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[0], currentWall[1], _last[0], _last[1]);
                        } else {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[2], currentWall[3], _last[0], _last[1]);
                        }
                    }
                    // Keeps the intersection only if both coordinates are numbers and neither is
                    // above 100000. There is no lower bound, so negative infinity gets through and
                    // is caught by the scan further down.
                    if (!float.IsNaN(_joinParameter.x) && !float.IsNaN(_joinParameter.y) && _joinParameter.x <= 100000 && _joinParameter.y <= 100000) {
                        _vectors.Add(_joinParameter);
                    }
                }

                // With three walls at the point, last and next differ and the joint point is
                // inserted between the two joins. With two walls it is left out.
                if (_lastWall.gUID != _nextWall.gUID) {//判断上下条墙是不是同一面，如果是则不需要加collider
                    shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs _lastWall.gUID != _nextWall.gUID", false);
                    float xpos = (float)_point.x;
                    float ypos = (float)_point.y;
                    if (!float.IsNaN(xpos) && !float.IsNaN(ypos) && xpos <= 100000 && ypos <= 100000) {
                        _vectors.Add(new Vector2(xpos, ypos));
                    }
                }

                if (_nextWall != null) {
                    shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs _nextWall", false);
                    RoomPointDto _nextWallBeginPoint = null;
                    RoomPointDto _nextWallEndPoint = null;
                    GetWallBeginAndEndPoint(_nextWall, out _nextWallBeginPoint, out _nextWallEndPoint);
                    if (_nextWallBeginPoint == null || _nextWallBeginPoint.DeleteStatus == 1) {
                        continue;
                    }
                    if (_nextWallEndPoint == null || _nextWallEndPoint.DeleteStatus == 1) {
                        continue;
                    }
                    Vector2[] _next = DrawRoomScript.drawRoomScript.shareMathD.getp(new Vector2((float)_nextWallBeginPoint.x, (float)_nextWallBeginPoint.y),
                                                                            new Vector2((float)_nextWallEndPoint.x, (float)_nextWallEndPoint.y),
                                                                            (float)_nextWall.thickness);
                    Vector2 _joinParameter;
                    _joinParameter = new Vector2();
                    // Mirror image of the previous-wall case. A next wall that begins here uses
                    // edge 0-1, one that ends here uses 2-3, and islocation swaps the currentWall
                    // edges compared with the previous-wall case.
                    if (_nextWall.BeginPointGUID == _point.gUID) {
                        if (islocation) {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[2], currentWall[3], _next[0], _next[1]);
                        } else {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[0], currentWall[1], _next[0], _next[1]);
                        }
                    }
                    if (_nextWall.EndPointGUID == _point.gUID) {
                        if (islocation) {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[2], currentWall[3], _next[2], _next[3]);
                        } else {
                            _joinParameter = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(currentWall[0], currentWall[1], _next[2], _next[3]);
                        }
                    }
                    // A rejected intersection is simply not added; continue here has no later
                    // steps to skip.
                    if (double.IsNaN(_joinParameter.x) || double.IsNaN(_joinParameter.y) || _joinParameter.x > 100000 || _joinParameter.y > 100000) {
                        continue;
                    }
                    _vectors.Add(_joinParameter);
                }
            }

        } else {
            // In the fallback, islocation true takes corners 0 and 3, and false takes 2 then 1.
            // Both corners are added only when all four coordinates of the pair are numbers no
            // greater than 100000; otherwise the list stays empty.
            if (islocation) {
                shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs islocation", false);
                if (double.IsNaN(currentWall[0].x) || double.IsNaN(currentWall[0].y) || double.IsNaN(currentWall[3].x) || double.IsNaN(currentWall[3].y)
                    || currentWall[0].x > 100000 || currentWall[0].y > 100000 || currentWall[3].x > 100000 || currentWall[3].y > 100000) {

                } else {
                    _vectors.Add(currentWall[0]);
                    _vectors.Add(currentWall[3]);
                }
            } else {
                shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs  !islocation", false);
                if (double.IsNaN(currentWall[1].x) || double.IsNaN(currentWall[1].y) || double.IsNaN(currentWall[2].x) || double.IsNaN(currentWall[2].y) ||
                    currentWall[1].x > 100000 || currentWall[1].y > 100000 || currentWall[2].x > 100000 || currentWall[2].y > 100000) {
                } else {
                    _vectors.Add(currentWall[2]);
                    _vectors.Add(currentWall[1]);
                }
            }
        }
        //如果连点不起来则高度起
        bool _infinityStat = false;
        // Catches values the earlier bound checks let through, such as negative infinity, which
        // passes "<= 100000".
        for (int i = 0; i < _vectors.Count; i++) {
            if (float.IsInfinity(_vectors[i].x) || float.IsNaN(_vectors[i].x) || float.IsInfinity(_vectors[i].y) || float.IsNaN(_vectors[i].y)) {
                _infinityStat = true; break;
            }
        }
        if (_infinityStat) {
            // Drops every computed join, so fallback corners are never mixed with partial join
            // results.
            _vectors.Clear();
            if (islocation) {
                shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs  111 !islocation", false);
                if (double.IsNaN(currentWall[0].x) || double.IsNaN(currentWall[0].y) || double.IsNaN(currentWall[3].x) || double.IsNaN(currentWall[3].y)
                    || currentWall[0].x > 100000 || currentWall[0].y > 100000 || currentWall[3].x > 100000 || currentWall[3].y > 100000) {

                } else {
                    _vectors.Add(currentWall[0]);
                    _vectors.Add(currentWall[3]);
                }
            } else {
                shareMethods.AddDiagnosisLogStrMessage("GetPerPointVertexs  222 !islocation", false);
                if (double.IsNaN(currentWall[1].x) || double.IsNaN(currentWall[1].y) || double.IsNaN(currentWall[2].x) || double.IsNaN(currentWall[2].y) ||
                    currentWall[1].x > 100000 || currentWall[1].y > 100000 || currentWall[2].x > 100000 || currentWall[2].y > 100000) {
                } else {
                    _vectors.Add(currentWall[2]);
                    _vectors.Add(currentWall[1]);
                }
            }
        }

        // The result may be empty when even the fallback corners fail the checks.
        return _vectors;

    }

    //冒泡排序顺时针排序墙体
    public static List<RoomWallDto> GetOrderlyArrange(RoomPointDto _point, List<RoomWallDto> _beginWallList, List<RoomWallDto> _endWallList) {
        // Combines the begin-walls then the end-walls and bubble-sorts them by their direction
        // pointing away from _point. A wall that begins at _point is measured begin→end, and one
        // that ends there end→begin. Both lists must be non-null, since List.AddRange throws on
        // null. If _point is null, the merged list comes back unsorted.
        shareMethods.AddDiagnosisLogStrMessage("GetOrderlyArrange", false);
        List<RoomWallDto> _list = new List<RoomWallDto>();
        _list.AddRange(_beginWallList);
        _list.AddRange(_endWallList);
        if (_point != null) {
            //排序墙体用于计算角度
            for (int i = 0; i < _list.Count; i++) {
                // Each pass shrinks the range by i. The j + 1 == Count guard stops a read past the
                // end on the first pass, when the range reaches the last index.
                for (int j = 0; j < _list.Count - i; j++) {
                    if (j + 1 == _list.Count) {
                        continue;
                    }
                    // A deleted, null or endpoint-less wall in a pair leaves that pair unswapped,
                    // so such walls stay roughly where they were and do not join the ordering.
                    if (_list[j + 1].DeleteStatus == 1) {
                        continue;
                    }
                    RoomWallDto _nextWall = _list[j + 1];
                    RoomWallDto _wall = _list[j];
                    if (_nextWall == null || _wall == null) {
                        continue;
                    }
                    RoomPointDto _nextWallStartPoint = null;
                    RoomPointDto _nextWallEndPoint = null;
                    GetWallBeginAndEndPoint(_nextWall, out _nextWallStartPoint, out _nextWallEndPoint);
                    if (_nextWallStartPoint == null || _nextWallEndPoint == null) {
                        continue;
                    }
                    // A wall touching neither of its ends at _point keeps angle 0 in the
                    // comparison.
                    float _nextWallAngle = 0;
                    if (_nextWall.BeginPointGUID == _point.gUID) {
                        _nextWallAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)_nextWallStartPoint.x, (float)_nextWallStartPoint.y),
                            new Vector2((float)_nextWallEndPoint.x, (float)_nextWallEndPoint.y));
                    } else if (_nextWall.EndPointGUID == _point.gUID) {
                        _nextWallAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)_nextWallEndPoint.x, (float)_nextWallEndPoint.y),
                            new Vector2((float)_nextWallStartPoint.x, (float)_nextWallStartPoint.y));
                    }
                    RoomPointDto _wallStartPoint = null;
                    RoomPointDto _wallEndPoint = null;
                    GetWallBeginAndEndPoint(_wall, out _wallStartPoint, out _wallEndPoint);
                    if (_wallStartPoint == null || _wallEndPoint == null) {
                        continue;
                    }
                    float _wallAngle = 0;
                    if (_wall.BeginPointGUID == _point.gUID) {
                        _wallAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)_wallStartPoint.x, (float)_wallStartPoint.y),
                            new Vector2((float)_wallEndPoint.x, (float)_wallEndPoint.y));
                    } else if (_wall.EndPointGUID == _point.gUID) {
                        _wallAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)_wallEndPoint.x, (float)_wallEndPoint.y),
                            new Vector2((float)_wallStartPoint.x, (float)_wallStartPoint.y));
                    }
                    // Swapping when the left angle is smaller gives descending order: outward
                    // angles 10, 90, 45 end up as 90, 45, 10.
                    if (_wallAngle < _nextWallAngle) {//排序
                        RoomWallDto _tempWall = _list[j];
                        _list[j] = _list[j + 1];
                        _list[j + 1] = _tempWall;
                    }
                }
            }
        }
        return _list;
    }
    /// <summary>
    /// 判断点是否在房间内部
    /// </summary>
    /// <param name="vec"></param>
    /// <returns></returns>
    public static string GetLoactionInRoomInside(Vector2 vec) {
        // Returns the gUID of the first non-deleted room, in RoomList order, that counts as
        // containing vec. A room counts as containing it when TriangleInPolygonOuterOther returns
        // false for the room's wall list. Returns null when no room matches, and overlapping rooms
        // resolve to the earlier one.
        shareMethods.AddDiagnosisLogStrMessage("GetLoactionInRoomInside vec = " + vec, false);
        string _roomName = null;
        foreach (RoomDto _room in currentProgramData.RoomList) {
            if (_room == null || _room.DeleteStatus == 1) {
                continue;
            }
            if (!ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, vec)) {
                _roomName = _room.gUID;
                break;
            }
        }
        return _roomName;
    }

    public static string GetLoactionInRoomInside_dilitech(Vector2 vec) {
        // Same scan as GetLoactionInRoomInside, but the containment test is
        // TriangleInPolygonOuterOther_dilitech; the diagnostic text is identical to the other
        // method's.
        shareMethods.AddDiagnosisLogStrMessage("GetLoactionInRoomInside vec = " + vec, false);
        string _roomName = null;
        foreach (RoomDto _room in currentProgramData.RoomList) {
            if (_room == null || _room.DeleteStatus == 1) {
                continue;
            }
            if (!ShareMethods.TriangleInPolygonOuterOther_dilitech(_room.WallGUIDList, vec)) {
                _roomName = _room.gUID;
                break;
            }
        }
        return _roomName;
    }

    /// <summary>
    /// 移动墙时刷新门窗假门
    /// </summary>
    /// <param name="_wall">墙</param>
    public static void RefreshDoorAndWinLocationTo2D(RoomWallDto _wall,RoomWallDoorDto refreshDoor = null,RoomWallWindowDto refreshWin = null, RoomWallHoleDto refreshHole = null) {
        // Moves and rotates the 2D door, window and hole objects of _wall after the wall changes.
        // If one of refreshDoor, refreshWin or refreshHole is given, only that object is updated,
        // checked in that order. Otherwise every non-deleted opening on the wall is updated. Each
        // position comes from GetDisStartPointLocation using the opening's own wallGUID and
        // distanceFromStart. Z is fixed at default2DZNum.
        shareMethods.AddDiagnosisLogStrMessage("RefreshDoorAndWinLocationTo2D", false);
        GameObject _wallGObj = GetWallGObj(_wall);
        RoomPointDto _beginPoint = null;//起始点 
        RoomPointDto _endPoint = null;//终点
        GetWallBeginAndEndPoint(_wall, out _beginPoint, out _endPoint);

        // If either endpoint cannot be found, nothing is moved.
        if (_beginPoint != null && _endPoint != null) {
            Vector2 _point1 = new Vector2((float)_beginPoint.x, (float)_beginPoint.y);
            // The rotation is the wall's begin→end direction plus 180, so a wall at 30 gives
            // openings a Z rotation of 210.
            Vector2 _point2 = new Vector2((float)_endPoint.x, (float)_endPoint.y);
            //计算角度
            float _angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(_point1, _point2) + 180;
            //剥皮计算门窗位置
            if (refreshDoor != null) {//刷新门
                // A given door takes precedence; a window or hole passed in the same call is
                // ignored.
                GameObject _currentDoor = GetWinAndDoor2DGObj(refreshDoor.gUID, false);
                Vector2 _location = GetDisStartPointLocation(refreshDoor.wallGUID, refreshDoor.distanceFromStart);
                // A NaN location or a missing 2D object leaves that opening where it was; the
                // position is written as localPosition, relative to its parent.
                if (_currentDoor != null && !float.IsNaN(_location.x) && !float.IsNaN(_location.y)) {
                    _currentDoor.transform.localPosition = new Vector3(_location.x, _location.y, default2DZNum);
                    _currentDoor.transform.localEulerAngles = new Vector3(0, 0, _angle);
                }
            } else if (refreshWin != null) {//刷新窗
                GameObject _currentWin = GetWinAndDoor2DGObj(refreshWin.gUID, false);
                Vector2 _location = GetDisStartPointLocation(refreshWin.wallGUID, refreshWin.distanceFromStart);
                if (_currentWin != null && !float.IsNaN(_location.x) && !float.IsNaN(_location.y)) {
                    _currentWin.transform.localPosition = new Vector3(_location.x, _location.y, default2DZNum);
                    _currentWin.transform.localEulerAngles = new Vector3(0, 0, _angle);
                }
            } else if (refreshHole != null) {//刷新hole
                GameObject _currentWin = GetWinAndDoor2DGObj(refreshHole.gUID, false);
                Vector2 _location = GetDisStartPointLocation(refreshHole.wallGUID, refreshHole.distanceFromStart);
                if (_currentWin != null && !float.IsNaN(_location.x) && !float.IsNaN(_location.y)) {
                    _currentWin.transform.localPosition = new Vector3(_location.x, _location.y, default2DZNum);
                    _currentWin.transform.localEulerAngles = new Vector3(0, 0, _angle);
                }
            } else {

                // A null opening list is skipped, as are null or deleted entries in it.
                if (_wall.WallWindowList != null) {
                    foreach (RoomWallWindowDto _win in _wall.WallWindowList) {
                        if (_win == null || _win.DeleteStatus == 1) {
                            continue;
                        }
                        GameObject _currentWin = GetWinAndDoor2DGObj(_win.gUID, false);
                        Vector2 _location = GetDisStartPointLocation(_win.wallGUID, _win.distanceFromStart);
                        if (_currentWin != null && !float.IsNaN(_location.x) && !float.IsNaN(_location.y)) {
                            _currentWin.transform.localPosition = new Vector3(_location.x, _location.y, default2DZNum);
                            _currentWin.transform.localEulerAngles = new Vector3(0, 0, _angle);
                        }
                    }
                }

                shareMethods.AddDiagnosisLogStrMessage("RefreshDoorAndWinLocationTo2D 11", false);

                if (_wall.WallDoorList != null) {
                    foreach (RoomWallDoorDto _door in _wall.WallDoorList) {
                        if (_door == null || _door.DeleteStatus == 1) {
                            continue;
                        }
                        GameObject _currentDoor = GetWinAndDoor2DGObj(_door.gUID, false);
                        Vector2 _location = GetDisStartPointLocation(_door.wallGUID, _door.distanceFromStart);
                        if (_currentDoor != null && !float.IsNaN(_location.x) && !float.IsNaN(_location.y)) {
                            _currentDoor.transform.localPosition = new Vector3(_location.x, _location.y, default2DZNum);
                            _currentDoor.transform.localEulerAngles = new Vector3(0, 0, _angle);
                        }
                    }
                }

                shareMethods.AddDiagnosisLogStrMessage("RefreshDoorAndWinLocationTo2D 22", false);

                if (_wall.WallHoleList != null) {
                    foreach (RoomWallHoleDto _hole in _wall.WallHoleList) {
                        if (_hole == null || _hole.DeleteStatus == 1) {
                            continue;
                        }
                        // Holes use the same 2D object lookup as doors and windows.
                        GameObject _currentWin = GetWinAndDoor2DGObj(_hole.gUID, false);
                        Vector2 _location = GetDisStartPointLocation(_hole.wallGUID, _hole.distanceFromStart);
                        if (_currentWin != null && !float.IsNaN(_location.x) && !float.IsNaN(_location.y)) {
                            _currentWin.transform.localPosition = new Vector3(_location.x, _location.y, default2DZNum);
                            _currentWin.transform.localEulerAngles = new Vector3(0, 0, _angle);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 是否在房间布局中调用
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static bool GetWallInRoomInter(string guid) {
        // True if any non-deleted room lists guid among its wall GUIDs; deleted rooms are not
        // searched.
        shareMethods.AddDiagnosisLogStrMessage("GetWallInRoomInter", false);
        foreach (RoomDto _room in currentProgramData.RoomList) {
            if (_room.DeleteStatus == 1) {
                continue;
            }
            foreach (string _name in _room.WallGUIDList) {
                if (guid == _name) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 是否在房间布局中调用
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static bool GetPointInRoomInter(string guid) {
        // Same check as GetWallInRoomInter, against each non-deleted room's point GUID list.
        shareMethods.AddDiagnosisLogStrMessage("GetPointInRoomInter", false);
        foreach (RoomDto _room in currentProgramData.RoomList) {
            if (_room.DeleteStatus == 1) {
                continue;
            }
            foreach (string _name in _room.PointGUIDList) {
                if (guid == _name) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 刷新墙上门窗
    /// </summary>
    /// <param name="_wallName">墙名称</param>
    public static List<GameObject> BeginRefreshDoorAndWinTo3D(string _wallName) {
        // Collects the 3D objects of a wall's non-deleted windows, doors and holes and detaches
        // each from its parent. The list is returned so EndRefreshDoorAndWinTo3D can reparent
        // them. Returns an empty list if the wall is found in neither lookup.
        shareMethods.AddDiagnosisLogStrMessage("BeginRefreshDoorAndWinTo3D", false);
        List<GameObject> _allWallChild = new List<GameObject>();
        RoomWallDto _wall = GetWallDataByGUID(_wallName);
        if (_wall == null) {
            // Falls back to the deleted-wall lookup, so this also works for a wall already marked
            // deleted.
            _wall = GetDeleteWallDataByGUID(_wallName);
        }
        if (_wall != null) {
            if (_wall.WallWindowList != null) {
                foreach (RoomWallWindowDto _win in _wall.WallWindowList) {
                    if (_win == null || _win.DeleteStatus == 1) {
                        continue;
                    }
                    GameObject _obj3D = GetWinAndDoor3DGObj(_win.gUID);
                    if (_obj3D != null) {
                        _allWallChild.Add(_obj3D);
                        // Setting Transform.parent to null keeps the world position. The opening
                        // then no longer follows, or gets destroyed with, the old wall object.
                        _obj3D.transform.parent = null;
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("BeginRefreshDoorAndWinTo3D 11", false);
            if (_wall.WallDoorList != null) {
                foreach (RoomWallDoorDto _door in _wall.WallDoorList) {
                    if (_door == null || _door.DeleteStatus == 1) {
                        continue;
                    }
                    GameObject _obj3D = GetWinAndDoor3DGObj(_door.gUID);
                    if (_obj3D != null) {
                        _allWallChild.Add(_obj3D);
                        _obj3D.transform.parent = null;
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("BeginRefreshDoorAndWinTo3D 22", false);
            if (_wall.WallHoleList != null) {
                foreach (RoomWallHoleDto _hole in _wall.WallHoleList) {
                    if (_hole == null || _hole.DeleteStatus == 1) {
                        continue;
                    }
                    GameObject _obj3D = GetWinAndDoor3DGObj(_hole.gUID);
                    if (_obj3D != null) {
                        _allWallChild.Add(_obj3D);
                        _obj3D.transform.parent = null;
                    }
                }
            }
        }
        return _allWallChild;
    }
    public static void EndRefreshDoorAndWinTo3D(string _wallName, List<GameObject> allwallChilds) {
        // Reattaches the objects from BeginRefreshDoorAndWinTo3D to the wall's 3D object and
        // re-snaps their 2D counterparts to the wall.
        shareMethods.AddLogStrMessage("EndRefreshDoorAndWinTo3D begin!", false);

        GameObject _wallObj = null;

        // Matches by substring of the object name, and the first object in all3DWallParent that
        // contains _wallName is used.
        foreach (GameObject item in CHouse3D.all3DWallParent) {
            if (item.name.Contains(_wallName)) {
                _wallObj = item; break;
            }
        }

        // Does nothing if no wall object matched or the list is null or empty; in that case the
        // objects stay unparented.
        if (_wallObj != null && allwallChilds != null && allwallChilds.Count > 0) {
            foreach (GameObject item in allwallChilds) {
                if (item == null) {
                    continue;
                }
                // The object's name is looked up as a window, then a door, then a hole, and the
                // last hit's DeleteStatus decides. Objects whose data is now deleted stay
                // detached.
                int _type = 0;
                RoomWallWindowDto _win = searchWindowFromData(item.name, false);
                if (_win != null) {
                    _type = _win.DeleteStatus;
                }
                RoomWallDoorDto _door = searchDoorFromData(item.name, false);
                if (_door != null) {
                    _type = _door.DeleteStatus;
                }
                RoomWallHoleDto _hole = searchHoleFromData(item.name, false);
                if (_hole != null) {
                    _type = _hole.DeleteStatus;
                }
                if (_type == 1) {
                    continue;
                }
                // Setting parent keeps the current world position under the new wall object.
                item.transform.parent = _wallObj.transform;
                // The 2D counterpart shares the 3D object's name. Its FurnitureInfo3D type selects
                // the kind code for CheckDoorOrWinAdsorptionWall: window 1, door 0, hole 2.
                GameObject _obj = GetWinAndDoor2DGObj(item.name, false);//移动时修改家具模型位置
                if (_obj != null) {
                    FurnitureInfo3D _info = _obj.GetComponent<FurnitureInfo3D>();
                    if (_info != null) {
                        if (_info.myType == FurnitureType.WallWindow) {//移动窗
                            CHouse2D.cHouse2D.CheckDoorOrWinAdsorptionWall(_obj, 1);
                        } else if (_info.myType == FurnitureType.WallDoor) {//移动门
                            CHouse2D.cHouse2D.CheckDoorOrWinAdsorptionWall(_obj, 0);
                        } else if (_info.myType == FurnitureType.WallHole) {//移动hole
                            CHouse2D.cHouse2D.CheckDoorOrWinAdsorptionWall(_obj, 2);
                        }
                    }
                }
            }
        }
        shareMethods.AddLogStrMessage("EndRefreshDoorAndWinTo3D end!", false);
    }

    /// <summary>
    /// 获取墙的角度
    /// </summary>
    /// <param name="_wall">墙</param>
    /// <returns></returns>
    public static float GetWallAngle(RoomWallDto _wall, string GUID) {
        // Returns the begin→end direction of a wall from anglefromLine. A non-null _wall takes
        // precedence over GUID. A GUID is resolved against non-deleted walls in WallList. The
        // result is 0 when no endpoints are found.
        shareMethods.AddDiagnosisLogStrMessage("GetWallAngle", false);
        float _xAngle = 0;
        RoomPointDto _beginPoint = null;
        RoomPointDto _endPoint = null;
        if (_wall != null) {//这个有可能调用没刷新数据的墙，建议使用完整的参数，但为了兼容老的方法，这里暂时保留
            shareMethods.AddDiagnosisLogStrMessage("GetWallAngle 11", false);
            GetWallBeginAndEndPoint(_wall, out _beginPoint, out _endPoint);
        } else if (GUID != null) {
            shareMethods.AddDiagnosisLogStrMessage("GetWallAngle 22", false);
            foreach (RoomWallDto _room in currentProgramData.WallList) {
                if (_room.DeleteStatus == 1) {
                    continue;
                }
                if (_room.gUID == GUID) {
                    GetWallBeginAndEndPoint(_room, out _beginPoint, out _endPoint);
                    break;
                }
            }
        }

        if (_beginPoint != null && _endPoint != null) {
            shareMethods.AddDiagnosisLogStrMessage("GetWallAngle 33", false);
            _xAngle = DrawRoomScript.drawRoomScript.shareMathD.
                anglefromLine(new Vector2((float)_beginPoint.x, (float)_beginPoint.y), new Vector2((float)_endPoint.x, (float)_endPoint.y));
        }
        return _xAngle;
    }
    /// <summary>
    /// 判断是否是闭合环境
    /// </summary>
    public static bool WhetherTheEnclosedArea(RoomPointDto beginPoint, RoomPointDto nextPoint) {
        // Public entry; starts the walk with an empty visited set.
        return WhetherTheEnclosedArea(beginPoint, nextPoint, new HashSet<string>());
    }

    private static bool WhetherTheEnclosedArea(RoomPointDto beginPoint, RoomPointDto nextPoint, HashSet<string> visited) {
        // Recursive walk from nextPoint along the walls attached to it. Exactly one wall beginning
        // here is followed to its end point, and exactly one wall ending here is followed back to
        // its start. If more than one wall begins or ends here, the result is true at once. A
        // point seen before returns true, which also stops cycles.
        shareMethods.AddDiagnosisLogStrMessage("WhetherTheEnclosedArea", false);
        // HashSet.Add returns false for a repeated gUID, so each point is expanded at most once.
        if (!visited.Add(nextPoint.gUID)) {
            return true;
        }
        List<RoomWallDto> nextBeginWalls = null;
        List<RoomWallDto> nextEndWalls = null;
        GetWallsByPoint(nextPoint, out nextBeginWalls, out nextEndWalls);
        if (nextBeginWalls.Count == 1) {
            RoomPointDto _nextBeginWallStartPoint = null;
            RoomPointDto _nextBeginWallEndPoint = null;
            GetWallBeginAndEndPoint(nextBeginWalls[0], out _nextBeginWallStartPoint, out _nextBeginWallEndPoint);
            // False is produced only here, when the walk reaches beginPoint for the first time
            // through a single wall, or when a nested call returns false. Trace for the ring
            // A→B→C→A called with (A, B): B leads to C, and C leads to A. At A, nextPoint equals
            // beginPoint, so the result is false.
            if (beginPoint.gUID == nextPoint.gUID) {
                return false;
            }
            if (!WhetherTheEnclosedArea(beginPoint, _nextBeginWallEndPoint, visited)) {
                return false;
            }
        } else if (nextBeginWalls.Count > 1) {
            return true;
        }
        shareMethods.AddDiagnosisLogStrMessage("WhetherTheEnclosedArea 11", false);
        // Trace for the open chain A→B→C called with (A, B): B leads to C. C has no begin walls,
        // and its one end wall leads back to B, which is already visited, so the result is true.
        if (nextEndWalls.Count == 1) {
            RoomPointDto _nextEndWallStartPoint = null;
            RoomPointDto _nextEndWallEndPoint = null;
            GetWallBeginAndEndPoint(nextEndWalls[0], out _nextEndWallStartPoint, out _nextEndWallEndPoint);
            if (beginPoint.gUID == nextPoint.gUID) {
                return false;
            }
            if (!WhetherTheEnclosedArea(beginPoint, _nextEndWallStartPoint, visited)) {
                return false;
            }
        } else if (nextEndWalls.Count > 1) {
            return true;
        }
        shareMethods.AddDiagnosisLogStrMessage("WhetherTheEnclosedArea 22", false);
        // A point with no attached walls in either list also yields true.
        return true;
    }

    /// <summary>
    /// 判断是否包含当前房间
    /// </summary>
    /// <param name="points"></param>
    /// <param name="walls"></param>
    /// <param name="room"></param>
    /// <returns></returns>
    public static bool WhetherTheCurrentRoom(List<RoomPointDto> points, List<RoomWallDto> walls, RoomDto room) {
        // Checks whether a set of points, or else a set of walls, matches the room's own list. A
        // non-empty points list decides alone and walls are ignored. Each input item is counted
        // once for every non-deleted room entry with the same gUID. The result is true only when
        // that count equals the input count and the room list's length. Example: a room with four
        // points and the same four points passed gives 4 == 4 == 4, which is true; passing three
        // of them gives false.
        shareMethods.AddDiagnosisLogStrMessage("WhetherTheCurrentRoom", false);
        if (points != null && points.Count > 0) {
            int _index = 0;
            foreach (RoomPointDto _point in points) {
                // Deleted input points are not matched but still count in points.Count.
                if (_point.DeleteStatus == 1) {
                    continue;
                }
                foreach (string _pguid in room.PointGUIDList) {
                    RoomPointDto _roomPoint = GetPointDataByGUID(_pguid);
                    if (_roomPoint == null || _roomPoint.DeleteStatus == 1) {
                        continue;
                    }
                    if (_point.gUID == _roomPoint.gUID) {
                        _index++;
                    }
                }
            }
            if (_index == points.Count && points.Count == room.PointGUIDList.Count) {
                return true;
            } else {
                return false;
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("WhetherTheCurrentRoom 11", false);
        // Reached only when points is null or empty. If walls is also empty or null, the result is
        // false.
        if (walls != null && walls.Count > 0) {
            int _index = 0;
            foreach (RoomWallDto _wall in walls) {
                if (_wall.DeleteStatus == 1) {
                    continue;
                }
                foreach (string _wguid in room.WallGUIDList) {
                    RoomWallDto _roomWall = GetWallDataByGUID(_wguid);
                    if (_roomWall == null || _roomWall.DeleteStatus == 1) {
                        continue;
                    }
                    if (_wall.gUID == _roomWall.gUID) {
                        _index++;
                    }
                }
            }
            if (_index == walls.Count && walls.Count == room.WallGUIDList.Count) {
                return true;
            } else {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据房间类型布局点计算3d房屋放到中心点
    /// </summary>
    public static void Goto3DSetHouseCenterPoint(List<RoomPointDto> pointList = null) {
        // Fits the house into view. It takes the bounding box of the non-deleted points (the
        // program's PointList by default) and sets the house anchor's scale and position so the
        // box centre sits at the anchor parent's origin. The scale also goes into
        // DrawRoomScript.curScaleSize. Nothing changes if there are no non-deleted points.
        shareMethods.AddLogStrMessage("Goto3DSetHouseCenterPoint",false);
        // -1.111111E+06f marks a bound that has no value yet, so the first point sets all four
        // bounds.
        float xMin = -1.111111E+06f;
        float xMax = -1.111111E+06f;
        float yMin = -1.111111E+06f;
        float yMax = -1.111111E+06f;
        if (pointList == null) {
            pointList = currentProgramData.PointList;
        }
        bool _statu = false;
        foreach (RoomPointDto _point in pointList) {
            if (_point.DeleteStatus == 1) {
                continue;
            }
            _statu = true;
            if (xMin == -1.111111E+06f || xMin > _point.x) {
                xMin = (float)_point.x;
            }
            if (xMax == -1.111111E+06f || xMax < _point.x) {
                xMax = (float)_point.x;
            }

            if (yMin == -1.111111E+06f || yMin > _point.y) {
                yMin = (float)_point.y;
            }
            if (yMax == -1.111111E+06f || yMax < _point.y) {
                yMax = (float)_point.y;
            }
        }
        shareMethods.AddLogStrMessage("Goto3DSetHouseCenterPoint 11", false);
        if (_statu) {
            float _scaleSize = 1;
            Vector2 _beginV2 = new Vector2(xMin, yMin);
            Vector2 _endV2 = new Vector2(xMax, yMax);
            // The box diagonal drives the scale. On iPhone or Android the target is 700; elsewhere
            // it is Screen.height. Example: points (0,0) and (300,400) give a diagonal of 500, so
            // a 1000-pixel-high screen gives scale 2.
            float _distance = Vector2.Distance(_beginV2, _endV2);
            // A single point or identical points give a zero diagonal, which keeps scale 1 and
            // avoids dividing by zero.
            if (_distance == 0) {
                _scaleSize = 1;
            } else {
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {//移动端
                    _scaleSize = 700 / _distance;
                } else {
                    _scaleSize = Screen.height / _distance;
                }
            }
            // Without cloud rendering the scale is raised to at least minScaleSize. With cloud
            // rendering it is cut by 10% and not clamped.
            if (!CHouse3D.cHouse3D.cloudRenderStatus) {
                if (_scaleSize < PlatformDefaultValue.minScaleSize) {
                    _scaleSize = PlatformDefaultValue.minScaleSize;
                }
            } else {
                _scaleSize -= (_scaleSize * 0.1f);
            }
            // Continuing the example, centre (150,200) at scale 2 moves the anchor to (-300,-400),
            // keeping its current z.
            Vector3 _v3 = new Vector3(-((xMin + xMax) / 2.0f) * _scaleSize, -((yMin + yMax) / 2.0f) * _scaleSize, GlobalObject.houseAnchor.transform.localPosition.z);
            GlobalObject.houseAnchor.transform.localPosition = _v3;
            GlobalObject.houseAnchor.transform.localScale = new Vector3(_scaleSize, _scaleSize, _scaleSize);
            DrawRoomScript.drawRoomScript.curScaleSize = _scaleSize;
        }
    }
    /// <summary>
    /// 返回对应的坐标点
    /// </summary>
    /// <param name="pointGUIDs"></param>
    /// <returns></returns>
    public static List<Vector2> ReturnRoomPointDto(List<string> pointGUIDs) {
        // Maps point GUIDs to their positions in the given order. Missing or deleted points are
        // skipped, so the result can be shorter than the input.
        shareMethods.AddDiagnosisLogStrMessage("ReturnRoomPointDto", false);
        List<Vector2> points = new List<Vector2>();
        foreach (string _name in pointGUIDs) {
            RoomPointDto _point = GetPointDataByGUID(_name);
            if (_point == null || _point.DeleteStatus == 1) {
                continue;
            }
            points.Add(new Vector2((float)_point.x, (float)_point.y));
        }
        return points;
    }

    /// <summary>
    /// 检测一个坐标点是否在多边形内部（只能简单多边形。不能交叉）
    /// 传walllist
    /// </summary>
    public static bool TriangleInPolygonOuter(List<string> wallList, Vector2 p1) {
        // Forwards directly to TriangleInPolygonOuterOther, with the same meaning of true and
        // false.
        return ShareMethods.TriangleInPolygonOuterOther(wallList, p1);
    }

    /// <summary>
    /// 判断点是否在给的线段内部
    /// </summary>
    public static bool contPoint2Polygon2(List<Vector2> points, Vector2 cPoint, Dest.Math.Polygon2 polygon) {
        // Uses the given polygon when it is non-null. Otherwise it builds one from points and
        // calls UpdateEdges before testing. The answer comes from ContainsSimple, and it is false
        // when both polygon and points are null.
        bool _bool = false;
        Dest.Math.Polygon2 _polygon = polygon;
        if (_polygon == null && points != null) {
            _polygon = new Dest.Math.Polygon2(points.Count);
            for (int i = 0; i < points.Count; i++) {
                _polygon[i] = points[i];
            }
            _polygon.UpdateEdges();
        }

        if (_polygon != null) {
            _bool = _polygon.ContainsSimple(cPoint);
        }
        return _bool;
    }

    public static bool isInPolygonOuterByVecs(List<Vector2> points, Vector2 cPoint) {
        // Walks each edge, with the last point closing back to the first. An IsPointInLine result
        // of 0 increments the count. A result of 2 forces the count to 1 and stops, which makes
        // the answer false. The answer is true when the count is even, so an empty points list
        // returns true.
        shareMethods.AddDiagnosisLogStrMessage("isInPolygonOuterByVecs", false);
        int _num = 0;
        for (int i = 0; i < points.Count; i++) {
            Vector2 _v1 = points[i];
            Vector2 _v2;
            _v2 = new Vector2();
            if (i == (points.Count - 1)) {
                _v2 = points[0];
            } else {
                _v2 = points[i + 1];
            }
            // Example: with three edges where two return 0 and one returns something else, the
            // count is 2 and the result is true.
            if (DrawRoomScript.drawRoomScript.shareMathD.IsPointInLine(cPoint.x, cPoint.y, _v1.x, _v1.y, _v2.x, _v2.y) == 0) {
                _num += 1;
            } else if (DrawRoomScript.drawRoomScript.shareMathD.IsPointInLine(cPoint.x, cPoint.y, _v1.x, _v1.y, _v2.x, _v2.y) == 2) {
                _num = 1;
                break;
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("isInPolygonOuterByVecs 11", false);
        if (_num % 2 == 0) {
            return true;
        } else {
            _num = 0;
            return false;
        }
    }

    public static bool TriangleInPolygonOuterOther(List<string> wallList, Vector2 p1) {
        // Returns false when either guideline-ray test, GuidelinesRay_X or GuidelinesRay_Y,
        // returns true; the Y test is not run when X already returned true.
        // GetLoactionInRoomInside reads false as "inside".
        shareMethods.AddDiagnosisLogStrMessage("TriangleInPolygonOuterOther p1 = " + p1, false);
        shareMethods.AddDiagnosisLogStrMessage("TriangleInPolygonOuterOther 11", false);
        if (GuidelinesRay_X(wallList, p1) || GuidelinesRay_Y(wallList, p1)) {
            return false;
        } else {
            return true;
        }
    }
    #endregion
}
