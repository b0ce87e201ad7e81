/*
 * Answers lookup questions about the room plan held in the shared static currentProgramData: which
 * walls and points are joined, where a wall starts and ends, and which scene GameObject belongs to
 * a wall, point, product, floor, door, window or hole. Walls refer to their end points only by
 * GUID strings, so most methods scan WallList or PointList in order and resolve GUIDs through
 * GetPointDataByGUID or GetWallBeginAndEndPoint. A wall with DeleteStatus 1 counts as removed and
 * most lookups skip it, while a point counts as live only when its DeleteStatus is 0. Object
 * lookups walk child transforms of scene roots or the CHouse3D.all3DWallParent list and match by
 * name, some exactly and some by substring. RefreshAllWall is the one method here that rewrites
 * WallList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 这里可以放 一些能复用的方法 此脚本应为 静态的
/// </summary>
public partial class ShareMethods :MonoBehaviour{
    /// <summary>
    /// 拖拽点的时候获取与点关联的点
    /// </summary>
    /// <param name="currPoint"></param>
    /// <param name="otherPointList"></param>
    public static void GetDragPointObtainOtherPoint(RoomPointDto currPoint, out List<RoomPointDto> otherPointList) {
        shareMethods.AddDiagnosisLogStrMessage("GetDragPointObtainOtherPoint");
        // The list is always created, so callers get an empty list rather than null when the point
        // is null or has no walls.
        otherPointList = new List<RoomPointDto>();
        if (currPoint != null) {
            // A wall touching the point contributes the GUID at its other end, so each live wall
            // yields one neighbour; two walls between the same pair of points yield that neighbour
            // twice.
            foreach (var wall in currentProgramData.WallList) {
                if (wall == null || wall.DeleteStatus == 1) {
                    continue;
                }
                if (wall.BeginPointGUID == currPoint.gUID ) {
                    // Neighbours are added exactly as the lookup returns them, with no filter on
                    // the neighbour point's own DeleteStatus.
                    RoomPointDto point = GetPointDataByGUID(wall.EndPointGUID);
                    otherPointList.Add(point);
                }
                // This is a separate if, not an else, so a wall whose begin and end are both this
                // point adds the point itself twice.
                if (wall.EndPointGUID == currPoint.gUID) {
                    RoomPointDto point = GetPointDataByGUID(wall.BeginPointGUID);
                    otherPointList.Add(point);
                }
            }
        }
    }

    /// <summary>
    /// 拖拽点的时候获取与点关联的点
    /// </summary>
    /// <param name="currPoint"></param>
    public static bool CheckDragPointObtainOtherPoint(RoomPointDto currPoint) {
        // Stops at the first live wall that uses the point at either end; a null point or a point
        // no live wall references returns false.
        bool isEqual = false;
        if (currPoint != null) {
            foreach (var wall in currentProgramData.WallList) {
                if (wall == null || wall.DeleteStatus == 1) {
                    continue;
                }
                if (wall.BeginPointGUID == currPoint.gUID) {
                    isEqual = true;
                    break;
                }
                if (wall.EndPointGUID == currPoint.gUID) {
                    isEqual = true;
                    break;
                }
            }
        }
        return isEqual;
    }

    /// <summary>
    /// 刷新墙体数据
    /// </summary>
    public static void RefreshAllWall() {
        shareMethods.AddDiagnosisLogStrMessage("RefreshAllWall start");
        // Walls are sorted into three lists: first occurrences of each end-point pair, deleted
        // walls, and repeats of a pair already seen.
        List<RoomWallDto> newWallList = new List<RoomWallDto>();
        List<RoomWallDto> deleteWallList = new List<RoomWallDto>();
        List<RoomWallDto> recWallList = new List<RoomWallDto>();
        foreach (var item in currentProgramData.WallList) {
            if (item.DeleteStatus == 1) {
                deleteWallList.Add(item);
                continue;
            }
            int num = 0;
            foreach (var nWall in newWallList) {
                // The pair is compared in both directions, so a wall p1→p2 and a later wall p2→p1
                // count as the same wall; the earlier one in list order is kept.
                if ((item.BeginPointGUID == nWall.BeginPointGUID && item.EndPointGUID == nWall.EndPointGUID) || (item.BeginPointGUID == nWall.EndPointGUID && item.EndPointGUID == nWall.BeginPointGUID)) {
                    num++;
                }
            }
            if (num == 0) {
                newWallList.Add(item);
            } else {
                // Example: live walls A(p1,p2), B(p2,p1) and deleted wall C give newWallList [A],
                // recWallList [B], deleteWallList [C].
                recWallList.Add(item);
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("RefreshAllWall  111");
        // Each repeat is hidden in 2D and in 3D and marked deleted, so other code holding a
        // reference to it sees it as removed.
        foreach (var item in recWallList) {
            if (item.DeleteStatus != 1) {
                GameObject wallGObj = GetWallGObj(item);
                if (wallGObj != null) {
                    wallGObj.SetActive(false);
                }
                item.DeleteStatus = 1;
                // getWallObjectByGUID also prunes null entries from all3DWallParent before
                // searching.
                if (getWallObjectByGUID(item.gUID) != null) {
                    GameObject wall3DObj = getWallObjectByGUID(item.gUID);
                    if (wall3DObj != null) { 
                        wall3DObj.SetActive(false);
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("RefreshAllWall  222");
        // The list is rebuilt as live walls then deleted walls; the repeats from recWallList are
        // not added back, so in the example above WallList becomes [A, C].
        currentProgramData.WallList.Clear();
        currentProgramData.WallList.AddRange(newWallList);
        currentProgramData.WallList.AddRange(deleteWallList);
        shareMethods.AddDiagnosisLogStrMessage("RefreshAllWall end");
    }


    /// <summary>
    /// 根据点找墙体
    /// </summary>
    /// <param name="point"></param>
    /// <param name="beginPointWalls"></param>
    /// <param name="endPointWalls"></param>
    public static void GetWallsByPoint(RoomPointDto point,out List<RoomWallDto> beginPointWalls, out List<RoomWallDto> endPointWalls) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallsByPoint start");
        // Both out lists are always created, so they are empty rather than null when nothing
        // matches.
        beginPointWalls = new List<RoomWallDto>();
        endPointWalls = new List<RoomWallDto>();
        if (point != null) {
            foreach (RoomWallDto wall in currentProgramData.WallList) {
                if (wall != null && wall.DeleteStatus != 1) {
                    // Because of the else-if, a wall that starts and ends at this point is only
                    // ever considered as a begin-point wall.
                    if (wall.BeginPointGUID == point.gUID) {
                        RoomPointDto temPoint = GetPointDataByGUID(wall.EndPointGUID);
                        // A wall is reported only if the point at its other end exists and is
                        // live, so walls left dangling by a deleted point are ignored.
                        if (temPoint != null && temPoint.DeleteStatus == 0) {
                            beginPointWalls.Add(wall);
                        }
                    } else if (wall.EndPointGUID == point.gUID) {
                        RoomPointDto temPoint = GetPointDataByGUID(wall.BeginPointGUID);
                        if (temPoint != null && temPoint.DeleteStatus == 0) {
                            endPointWalls.Add(wall);
                        }
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWallsByPoint end");
    }

    /// <summary>
    /// 查看这个点关联的 墙的数量是否大于1 最主要是用作
    /// 2D测量拖拽点的时候 在2D界面中 这个墙将不能拖拽
    /// </summary>
    public static bool CheckPointRelationWallIsGreaterOne(RoomPointDto _p) {
        // Counts live walls that use the point at either end and returns true as soon as the count
        // reaches 2; a null point returns false.
        bool isGreatorOne = false;
        if (_p != null) {
            int count = 0;
            foreach (RoomWallDto wall in currentProgramData.WallList) {
                if (wall != null && wall.DeleteStatus != 1) {
                    if (wall.BeginPointGUID == _p.gUID) {
                        count++;
                    } else if (wall.EndPointGUID == _p.gUID) {
                        count++;
                    }
                }
                // The check runs after every wall, including skipped ones, so the loop stops on
                // the second match without scanning the rest.
                if (count > 1) {
                    isGreatorOne = true;
                    break;
                }
            }
        }
        return isGreatorOne;
    }

    /// <summary>
    /// 获得这个点所有关联的墙体
    /// </summary>
    /// <param name="point"></param>
    public static List<RoomWallDto> GetPointAllRelationWalls(RoomPointDto point) {
        shareMethods.AddDiagnosisLogStrMessage("GetPointAllRelationWalls start");
        // Same filter as GetWallsByPoint, but begin-side and end-side walls are collected in one
        // list in WallList order.
        List<RoomWallDto> beginPointWalls = new List<RoomWallDto>();
        if (point != null) {
            foreach (RoomWallDto wall in currentProgramData.WallList) {
                if (wall != null && wall.DeleteStatus != 1) {
                    // A wall reaches the list only when the opposite end point exists with
                    // DeleteStatus 0.
                    if (wall.BeginPointGUID == point.gUID) {
                        RoomPointDto temPoint = GetPointDataByGUID(wall.EndPointGUID);
                        if (temPoint != null && temPoint.DeleteStatus == 0) {
                            beginPointWalls.Add(wall);
                        }
                    } else if (wall.EndPointGUID == point.gUID) {
                        RoomPointDto temPoint = GetPointDataByGUID(wall.BeginPointGUID);
                        if (temPoint != null && temPoint.DeleteStatus == 0) {
                            beginPointWalls.Add(wall);
                        }
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("GetPointAllRelationWalls end");
        return beginPointWalls;
    }

    /// <summary>
    /// 获得距离起点某一距离的那个点
    /// </summary>
    /// <param name="wallGUID"></param>
    /// <param name="dislocation"></param>
    public static Vector2 GetDisStartPointLocation(string wallGUID, double dislocation) {
        shareMethods.AddDiagnosisLogStrMessage("GetDisStartPointLocation");
        // The wall is found through GetWallDataByGUID, so a deleted wall or an unknown GUID gives
        // null and the method returns the zero vector.
        RoomWallDto tempwall = GetWallDataByGUID(wallGUID);
        RoomPointDto _beginP = null;
        RoomPointDto _endP = null;
        GetWallBeginAndEndPoint(tempwall, out _beginP, out _endP);
        Vector2 tempV;
        tempV = new Vector2();
        // Point coordinates are doubles and are narrowed to float for the Vector2 maths; the point
        // along the segment is computed by shareMathD from the begin point, the end point and the
        // distance.
        if (_beginP != null && _endP != null) {
            tempV = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(new Vector2((float)_beginP.x, (float)_beginP.y), new Vector2((float)_endP.x, (float)_endP.y), (float)dislocation);
        }
        return tempV;
    }

    /// <summary>
    /// 获得距离起点某一距离的那个点
    /// </summary>
    /// <param name="_wall"></param>
    /// <param name="dislocation"></param>
    public static Vector2 GetDisStartPointLocation(RoomWallDto _wall, double dislocation) {
        shareMethods.AddDiagnosisLogStrMessage("GetDisStartPointLocation");
        RoomPointDto _beginP = null;
        RoomPointDto _endP = null;
        // Same as the GUID overload but takes the wall directly; a null wall or an unresolved end
        // point leaves the result at the zero vector.
        GetWallBeginAndEndPoint(_wall, out _beginP, out _endP);
        Vector2 tempV;
        tempV = new Vector2();
        if (_beginP != null && _endP != null) {
            tempV = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(new Vector2((float)_beginP.x, (float)_beginP.y), new Vector2((float)_endP.x, (float)_endP.y), (float)dislocation);
        }
        return tempV;
    }

    /// <summary>
    /// 获得墙体的起点终点
    /// </summary>
    /// <param name="wall"></param>
    /// <param name="beginPoint"></param>
    /// <param name="endPoint"></param>
    public static void GetWallBeginAndEndPoint(RoomWallDto wall,out RoomPointDto beginPoint,out RoomPointDto endPoint) {
        // Both outs start as null so an unresolved GUID leaves that side null.
        beginPoint = null;
        endPoint = null;
        if (wall != null) {
            // Points are matched by GUID only, so a point with DeleteStatus 1 can still be
            // returned.
            foreach (RoomPointDto item in currentProgramData.PointList) {
                if (item != null && item.gUID == wall.BeginPointGUID) {
                    beginPoint = item;
                } else if (item != null && item.gUID == wall.EndPointGUID) {
                    endPoint = item;
                }
                // The scan stops once both ends are found; otherwise it covers the whole
                // PointList.
                if (beginPoint != null && endPoint != null) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 计算每段墙体的长度(单位mm)
    /// </summary>
    /// <param name="_wall"></param>
    /// <returns></returns>
    public static float GetWallLength(RoomWallDto _wall) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallLength");
        RoomPointDto _beginP = null;
        RoomPointDto _endP = null;
        // The length is the straight-line distance between the two end points in the same units as
        // their x and y; for example points (0,0) and (3000,4000) give 5000.
        GetWallBeginAndEndPoint(_wall, out _beginP, out _endP);
        // Both end points are dereferenced here with no null check, so callers need a wall whose
        // two end points resolve.
        Vector2 temVector2End = new Vector2((float)_beginP.x, (float)_beginP.y);
        Vector2 temVector2Now = new Vector2((float)_endP.x, (float)_endP.y);
        float disNowToEnd = Vector2.Distance(temVector2End, temVector2Now);
        return disNowToEnd;
    }

    /// <summary>
    /// 获得当前墙体的旋转角
    /// </summary>
    /// <param name="_wall"></param>
    public static float Get2DWallAngel(RoomWallDto _wall) {
        shareMethods.AddDiagnosisLogStrMessage("Get2DWallAngel");
        RoomPointDto _beginP = null;
        RoomPointDto _endP = null;
        GetWallBeginAndEndPoint(_wall, out _beginP, out _endP);
        // As in GetWallLength, both end points must resolve before this line.
        Vector2 p1 = new Vector2((float)_beginP.x, (float)_beginP.y);
        Vector2 p2 = new Vector2((float)_endP.x, (float)_endP.y);
        // The angle comes from shareMathD.anglefromLine for the line from begin to end, with 180
        // degrees added to it.
        float angel = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p1, p2) + 180f;
        return angel;
    }

    /// <summary>
    /// 撤销与恢复专用的获取墙体起点终点数据的方法
    /// </summary>
    /// <param name="wall"></param>
    /// <param name="beginPoint"></param>
    /// <param name="endPoint"></param>
    public static void GetWallBeginAndEndPoint_UndoAndRedo(RoomWallDto wall, out RoomPointDto beginPoint, out RoomPointDto endPoint) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallBeginAndEndPoint_UndoAndRedo");
        beginPoint = null;
        endPoint = null;
        if (wall == null) {
            return;
        }
        // Unlike GetWallBeginAndEndPoint, the two checks are independent ifs, so a wall whose
        // begin and end GUIDs are equal gets the same point in both outs.
        foreach (RoomPointDto r in currentProgramData.PointList) {
            if (r == null) {
                continue;
            }
            if (wall.BeginPointGUID == r.gUID) {
                beginPoint = r;
            }
            if (wall.EndPointGUID == r.gUID) {
                endPoint = r;
            }
            if (beginPoint != null && endPoint != null) {
                break;
            }
        }
    }

    /// <summary>
    ///撤销与恢复专用的获取数据的方法
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallDto GetWallDataByGUID_UndoAndRedo(string GUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallDataByGUID_UndoAndRedo");
        RoomWallDto tempData = null;
        foreach (RoomWallDto r in currentProgramData.WallList) {
            // The argument only has to contain the wall GUID, so a longer string such as an object
            // name with the GUID inside it still matches; deleted walls are included and the first
            // match in list order wins.
            if (GUID.Contains(r.gUID)) {
                tempData = r;
                break;
            }
        }
        return tempData;
    }

    /// <summary>
    /// 根据终点查找起点
    /// </summary>
    /// <param name="endPoint"></param>
    /// <param name="beginPoint"></param>
    public static void GetWallBeginPointByEndPoint(RoomPointDto endPoint, out RoomPointDto beginPoint) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallBeginPointByEndPoint");
        // Returns the begin point of the first live wall in WallList that ends at this point, or
        // null if none does.
        beginPoint = null;
        string beginPointGUID = null;
        foreach (RoomWallDto tWall in currentProgramData.WallList) {
            if (tWall.DeleteStatus == 1) {
                continue;
            }
            if (tWall.EndPointGUID == endPoint.gUID) {
                beginPointGUID = tWall.BeginPointGUID;
                break;
            }
        }
        // The GUID is resolved only after the loop, so a wall whose begin GUID names no point
        // still leaves beginPoint null.
        if (beginPointGUID != null) {
            beginPoint = GetPointDataByGUID(beginPointGUID);
        }
    }

    /// <summary>
    /// 根据起点查找终点
    /// </summary>
    /// <param name="beginPoint"></param>
    /// <param name="endPoint"></param>
    public static void GetWallEndPointByBeginPoint(RoomPointDto beginPoint, out RoomPointDto endPoint) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallEndPointByBeginPoint");
        // Mirror of GetWallBeginPointByEndPoint: the first live wall starting at beginPoint
        // decides the result.
        endPoint = null;
        string endPointGUID = null;
        foreach (RoomWallDto tWall in currentProgramData.WallList) {
            if (tWall.DeleteStatus == 1) {
                continue;
            }
            if (tWall.BeginPointGUID == beginPoint.gUID) {
                endPointGUID = tWall.EndPointGUID;
                break;
            }
        }
        if (endPointGUID != null) {
            endPoint = GetPointDataByGUID(endPointGUID);
        }
    }

    /// <summary>
    /// 获得点的 GameObject
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static GameObject GetPointGObj(RoomPointDto point) {
        shareMethods.AddDiagnosisLogStrMessage("GetPointGObj");
        if (point == null) {
            return null;
        }
        GameObject tempGO = null;
        // Point objects are direct children of GlobalObject.points named exactly with the point
        // GUID; the first exact match is returned, or null.
        for (int i = 0; i < GlobalObject.points.transform.childCount; i++) {
            GameObject item = GlobalObject.points.transform.GetChild(i).gameObject;
            if (item.name == point.gUID) {
                tempGO = item;
                break;
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 获得点的 GameObject
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static GameObject GetPointGObj(AthenaPoint point) {
        shareMethods.AddDiagnosisLogStrMessage("GetPointGObj");
        if (point == null) {
            return null;
        }
        GameObject tempGO = null;
        // Same search as the RoomPointDto overload, but reads the GUID from the AthenaPoint GUID
        // property.
        for (int i = 0; i < GlobalObject.points.transform.childCount; i++) {
            GameObject item = GlobalObject.points.transform.GetChild(i).gameObject;
            if (item.name == point.GUID) {
                tempGO = item;
                break;
            }
        }
        return tempGO;
    }


    /// <summary>
    /// 根据墙 找唯一的墙面板 用来操作2d墙面板
    /// </summary>
    /// <param name="wall"></param>
    /// <returns></returns>
    public static GameObject GetWallGObj(RoomWallDto wall) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallGObj");
        GameObject tempGO = null;
        // ProviderVersion 2 layouts keep 2D wall objects under accurateDraw2DParent; any other
        // version keeps them under GlobalObject.lines.
        if (currentProgramData.ProviderVersion == 2) {
            shareMethods.AddDiagnosisLogStrMessage("GetWallGObj ProviderVersion 2");
            if (tempGO == null && AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.childCount > 0) {
                for (int i = 0; i < AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.childCount; i++) {
                    GameObject item = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.GetChild(i).gameObject;
                    // Names must equal the wall GUID exactly; a null wall never matches, so the
                    // result is null.
                    if (item != null && wall != null && item.name == wall.gUID) {
                        tempGO = item;
                        break;
                    }
                }
            }
        } else {
            shareMethods.AddDiagnosisLogStrMessage("GetWallGObj ProviderVersion 1");
            // The lines root is null-checked here, while the version 2 branch reads its parent
            // without such a check.
            if (GlobalObject.lines != null && GlobalObject.lines.transform.childCount > 0) {
                for (int i = 0; i < GlobalObject.lines.transform.childCount; i++) {
                    GameObject item = GlobalObject.lines.transform.GetChild(i).gameObject;
                    if (item != null && wall != null && item.name == wall.gUID) {
                        tempGO = item;
                        break;
                    }
                }
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 根据墙 找唯一的3D板 用来操作3d墙板
    /// </summary>
    /// <param name="wall"></param>
    /// <returns></returns>
    public static GameObject GetWall3DGObj(RoomWallDto wall) {
        shareMethods.AddDiagnosisLogStrMessage("GetWall3DGObj");
        GameObject tempGO = null;
        // 3D wall objects are matched by their name containing the wall GUID, so the name may
        // carry extra text; the first match in all3DWallParent is returned.
        foreach (GameObject item in CHouse3D.all3DWallParent) {
            if (item != null && wall != null && item.name.Contains(wall.gUID)) {
                tempGO = item;
                break;
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 根据墙GUID 获取3D墙体
    /// </summary>
    /// <param name="wallGUID"></param>
    /// <returns></returns>
    public static GameObject GetWall3DGObjByWallGUID(string wallGUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetWall3DGObjByWallGUID");
        GameObject tempGO = null;
        foreach (GameObject item in CHouse3D.all3DWallParent) {
            // Same substring rule as GetWall3DGObj, keyed by a GUID string; a null GUID returns
            // null.
            if (item != null && wallGUID != null && item.name.Contains(wallGUID)) {
                tempGO = item;
                break;
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 获得家具的 gameObject
    /// </summary>
    /// <param name="productName"></param>
    /// <returns></returns>
    public static GameObject GetProductGObj(string productName, string tagStr = null) {
        shareMethods.AddDiagnosisLogStrMessage("GetProductGObj");
        GameObject tempGO = null;
        try {
            //这里的代码 千万别动。
            for (int i = 0; i < GlobalObject.houseAnchor.transform.childCount; i++) {
                GameObject item = GlobalObject.houseAnchor.transform.GetChild(i).gameObject;
                if (productName.Contains(item.name)) {
                    // With a tag given, a name match with a different tag is passed over and the
                    // search goes on; with no tag, the first name match wins.
                    if (!string.IsNullOrEmpty(tagStr) && item.CompareTag(tagStr)) {
                        tempGO = item;
                        break;
                    } else if (string.IsNullOrEmpty(tagStr)) {
                        tempGO = item;
                        break;
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("GetProductGObj 11");
            //如果未找到或者为空 说明这个家具在群组里面
            if (tempGO == null) {
                RoomProductDto tempData = GetProductDataByGUID(productName);
                if (tempData != null) {
                    HouseGroupProduct tempProduct = null;
                    HouseGroupProduct groupProduct = null;
                    GroupController.Instance.GetProductInGroupAndLevel1Group(tempData.gUID, out tempProduct, out groupProduct);
                    if (tempProduct != null && tempProduct.GUID != null) {
                        GameObject tStr = GroupController.Instance.getGroupNodeObjIn2D(tempProduct.GUID);
                        if (tStr != null) {
                            for (int i = 0; i < tStr.transform.childCount; i++) {
                                GameObject item = tStr.transform.GetChild(i).gameObject;
                                if (productName.Contains(item.name)) {
                                    if (!string.IsNullOrEmpty(tagStr) && item.CompareTag(tagStr)) {
                                        tempGO = item;
                                        break;
                                    } else if (string.IsNullOrEmpty(tagStr)) {
                                        tempGO = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } catch (System.Exception) {
        }
        shareMethods.AddDiagnosisLogStrMessage("GetProductGObj end");
        return tempGO;
    }

    /// <summary>
    /// 根据名称获得 墙上的 门 和洞
    /// </summary>
    /// <param name="_2dname"></param>
    /// <returns></returns>
    public static GameObject GetWinAndDoor3DGObj(string _2dname) {
        shareMethods.AddDiagnosisLogStrMessage("GetWinAndDoor3DGObj _2dname = " + _2dname);
        GameObject tempGO = null;
        // First searches children of each 3D wall for a name containing the 2D name; the first hit
        // ends both loops.
        foreach (var item in CHouse3D.all3DWallParent) {
            for (int i = 0; i < item.transform.childCount; i++) {
                GameObject tStr = item.transform.GetChild(i).gameObject;
                if (tStr.name.Contains(_2dname)) {
                    tempGO = tStr;
                    break;
                }
            }
            if (tempGO != null) {
                break;
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWinAndDoor3DGObj 11");
        // If no wall child matches, a scene-wide GameObject.Find for the name with "_3D" appended
        // is tried, which needs an exact active object name.
        if (tempGO == null && GameObject.Find(_2dname + "_3D") != null) {
            tempGO = GameObject.Find(_2dname + "_3D");
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWinAndDoor3DGObj end");
        return tempGO;
    }

    /// <summary>
    /// 根据名称获得 墙上的 门 和洞
    /// </summary>
    /// <param name="_3dname"></param>
    /// <param name="checkDeleteWall"></param>
    /// <returns></returns>
    public static GameObject GetWinAndDoor2DGObj(string _3dname, bool checkDeleteWall = false) {
        shareMethods.AddDiagnosisLogStrMessage("GetWinAndDoor2DGObj _3dname = " + _3dname);
        GameObject tempGO = null;
        // Walks the 2D object of each wall and looks for a child whose name is a substring of the
        // 3D name.
        foreach (RoomWallDto item in currentProgramData.WallList) {
            if (item == null) {
                continue;
            }
            //墙状态不能删除
            if (!checkDeleteWall && item.DeleteStatus == 1) {
                continue;
            }
            GameObject temObj = GetWallGObj(item);
            if (temObj != null && temObj.transform.childCount > 0) {
                for (int i = 0; i < temObj.transform.childCount; i++) {
                    if (temObj.transform.GetChild(i) != null && temObj.transform.GetChild(i).name != null) {
                        // A child whose first child is named "Cube" is never returned.
                        if (temObj.transform.GetChild(i).childCount > 0 && temObj.transform.GetChild(i).GetChild(0).name == "Cube") {
                            continue;
                        }
                        if (_3dname.Contains(temObj.transform.GetChild(i).name)) {
                            tempGO = temObj.transform.GetChild(i).gameObject;
                            // The break leaves only the child loop, so the search goes on through
                            // later walls and a later match replaces an earlier one; the result is
                            // the match from the last wall in WallList that has one.
                            break;
                        }
                    }
                }
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 根据名字获得3D 家具物体
    /// </summary>
    /// <returns></returns>
    public static GameObject GetProduct3DGObj(string _Name) {
        shareMethods.AddDiagnosisLogStrMessage("GetProduct3DGObj _Name = " + _Name);
        string cname = _Name;
        // The part before the first underscore is used as the key, for example "abc_3D" gives
        // "abc"; a name without an underscore is used whole.
        if (_Name.Contains("_")) {
            cname = _Name.Split('_')[0];
        }
        shareMethods.AddDiagnosisLogStrMessage("GetProduct3DGObj cname = " + cname);
        GameObject tempGO = null;
        foreach (FurnitureInfo3D item in CHouse3D.FurnitureInfoList) {
            // The first entry of FurnitureInfoList whose myProGUID contains the key supplies the
            // furniture object.
            if (item != null && item.myProGUID != null && item.myProGUID.Contains(cname)) {
                tempGO = item.furniture;
                break;
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 根据名称找地板物体
    /// </summary>
    /// <param name="floorName"></param>
    /// <returns></returns>
    public static GameObject GetFloorGObj(string floorName) {
        shareMethods.AddDiagnosisLogStrMessage("GetFloorGObj floorName = " + floorName);
        GameObject tempGO = null;
        // Floor objects are children of GlobalObject.flools; the first whose name contains
        // floorName is returned, and a null name returns null.
        if (floorName != null) {
            for (int i = 0; i < GlobalObject.flools.transform.childCount; i++) {
                GameObject temp = GlobalObject.flools.transform.GetChild(i).gameObject;
                if (temp.name.Contains(floorName)) {
                    tempGO = temp;
                    break;
                }
            }
        }
        return tempGO;
    }

    /// <summary>
    /// 添加门窗的时候需要用到的方法 用来查看当前墙面是否包含窗户节点
    /// </summary>
    /// <param name="winName"></param>
    /// <param name="_wall"></param>
    /// <param name="_win"></param>
    public static void GetWindowInWall(string winName, out RoomWallDto _wall, out RoomWallWindowDto _win) {
        shareMethods.AddDiagnosisLogStrMessage("GetWindowInWall");
        _win = null;
        _wall = null;
        // Windows are matched by exact GUID; the method returns at the first hit, and both outs
        // stay null if no live wall holds that window.
        foreach (var wall in currentProgramData.WallList) {
            if (wall == null || wall.DeleteStatus == 1 || wall.WallWindowList == null) {
                continue;
            }
            foreach (var win in wall.WallWindowList) {
                if (win == null) {
                    continue;
                }
                if (win.gUID == winName) {
                    _wall = wall;
                    _win = win;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 根据门名称查找数据
    /// </summary>
    /// <param name="winName"></param>
    /// <param name="_wall"></param>
    /// <param name="_door"></param>
    public static void GetDoorInWall(string winName, out RoomWallDto _wall, out RoomWallDoorDto _door) {
        shareMethods.AddDiagnosisLogStrMessage("GetDoorInWall");
        _door = null;
        _wall = null;
        foreach (var wall in currentProgramData.WallList) {
            // Same search as GetWindowInWall but over door lists; wall entries here are not
            // null-checked.
            if (wall.DeleteStatus == 1 || wall.WallDoorList == null) {
                continue;
            }
            foreach (var door in wall.WallDoorList) {
                if (door != null && door.gUID == winName) {
                    _wall = wall;
                    _door = door;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 设置家具组件的显示和隐藏
    /// </summary>
    /// <param name="value"></param>
    public static void SetProduct(bool value) {
        // Only live products (DeleteStatus 0) are shown or hidden; each is located through
        // GetProductGObj with no tag filter.
        foreach (var item in currentProgramData.RoomProductDtoList) {
            if (item.DeleteStatus != 0) {
                continue;
            }
            GameObject tGObj = GetProductGObj(item.gUID, null);
            if (tGObj != null) {
                tGObj.SetActive(value);
            }
        }
        // Every wall is visited, deleted or not, but GetWinAndDoor2DGObj by default only searches
        // live walls, so openings on deleted walls are normally not found.
        foreach (var wall in currentProgramData.WallList) {
            foreach (var childObj in wall.WallWindowList) {
                if (childObj.DeleteStatus != 0) {
                    continue;
                }
                GameObject tGObj = GetWinAndDoor2DGObj(childObj.gUID);
                if (tGObj != null) {
                    tGObj.SetActive(value);
                }
            }
            foreach (var childObj in wall.WallDoorList) {
                if (childObj.DeleteStatus != 0) {
                    continue;
                }
                GameObject tGObj = GetWinAndDoor2DGObj(childObj.gUID);
                if (tGObj != null) {
                    tGObj.SetActive(value);
                }
            }
            foreach (var childObj in wall.WallHoleList) {
                if (childObj.DeleteStatus != 0) {
                    continue;
                }
                GameObject tGObj = GetWinAndDoor2DGObj(childObj.gUID);
                if (tGObj != null) {
                    tGObj.SetActive(value);
                }
            }
        }
    }

    /// <summary>
    /// 判断一些点在哪一个房间区域中
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static string GetPointWhetherTheCurrentRoom(List<RoomPointDto> points) {
        shareMethods.AddDiagnosisLogStrMessage("GetPointWhetherTheCurrentRoom");
        // An empty point list returns string.Empty before any room is checked.
        if (points.Count <= 0) {
            return string.Empty;
        }
        foreach (var item in currentProgramData.RoomList) {
            int num = 0;
            if(item.DeleteStatus == 1) {
                continue;
            }
            // num counts every pairing of a room point GUID with a given point, so a GUID repeated
            // in either list adds more than once.
            foreach (string PointGUIDItme in item.PointGUIDList) {
                foreach (RoomPointDto point in points) {
                    if (PointGUIDItme == point.gUID) {
                        num++;
                    }
                }
            }
            // A room matches when the count equals the number of given points; for example points
            // p1, p2 against room points [p1, p2, p3] give 2 and return that room's GUID.
            if (num == points.Count) {
                return item.gUID;
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// 添加门窗的时候需要用到的方法 用来查看当前墙面是否包含洞节点
    /// </summary>
    /// <param name="winName"></param>
    /// <param name="_wall"></param>
    /// <param name="_win"></param>
    public static void GetHoleInWall(string winName, out RoomWallDto _wall, out RoomWallHoleDto _win) {
        shareMethods.AddDiagnosisLogStrMessage("GetHoleInWall");
        _win = null;
        _wall = null;
        foreach (var wall in currentProgramData.WallList) {
            // Mirrors GetDoorInWall for holes: exact GUID match, first live wall wins, both outs
            // null otherwise.
            if (wall.DeleteStatus == 1 || wall.WallHoleList == null) {
                continue;
            }
            foreach (var win in wall.WallHoleList) {
                if (win != null && win.gUID == winName) {
                    _wall = wall;
                    _win = win;
                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// 清理空数据
    /// </summary>
    public static void clearNullWallObject() {
        shareMethods.AddDiagnosisLogStrMessage("clearNullWallObject");
        // Iterates from the end so RemoveAt does not shift entries not yet visited; Unity's null
        // comparison also treats destroyed objects as null, so those are pruned too.
        for (int i = CHouse3D.all3DWallParent.Count - 1; i >= 0; i--) {
            if (CHouse3D.all3DWallParent[i] == null) {
                CHouse3D.all3DWallParent.RemoveAt(i);
            }
        }
    }

    //根据wall名称查找wall物体
    public static GameObject getWallObjectByGUID(string guid) {
        shareMethods.AddDiagnosisLogStrMessage("getWallObjectByGUID");
        // Pruning first keeps the name reads below from touching destroyed entries.
        clearNullWallObject();
        for (int i = 0; i < CHouse3D.all3DWallParent.Count; i++) {
            // The first wall object whose name contains the GUID is returned, or null if none
            // does.
            if (CHouse3D.all3DWallParent[i].name.Contains(guid)) {
                return CHouse3D.all3DWallParent[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据wall数据和GUID获取wall数据
    /// </summary>
    /// <param name="houseDto"></param>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallDto GetWallDataByHouseDataAndWallGUID(HouseLayoutSolutionDto houseDto, string GUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallDataByGUID");
        RoomWallDto tempData = null;
        // Searches a supplied layout instead of currentProgramData, skipping deleted walls, with
        // the same substring rule.
        foreach (var item in houseDto.WallList) {
            if (item == null || item.DeleteStatus == 1) {
                continue;
            }
            if (GUID.Contains(item.gUID)) {
                tempData = item;
                break;
            }
        }
        return tempData;
    }

    /// <summary>
    /// 根据数据的GUID获取数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallDto GetWallDataByGUIDContainDelete(string GUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallDataByGUID");
        RoomWallDto tempData = null;
        // Includes deleted walls and returns the first wall whose GUID is contained in the
        // argument.
        foreach (var item in currentProgramData.WallList) {
            if (item == null) {
                continue;
            }
            if (GUID.Contains(item.gUID)) {
                tempData = item;
                break;
            }
        }
        return tempData;
    }

    /// <summary>
    /// 根据数据的GUID获取Wall数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallDto GetWallDataByGUID(string GUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallDataByGUID");
        RoomWallDto tempData = null;
        foreach (var item in currentProgramData.WallList) {
            if (item == null || item.DeleteStatus == 1) {
                continue;
            }
            // Both strings must be non-empty, because an empty wall GUID would otherwise be
            // contained in every argument and match any query.
            if (!string.IsNullOrEmpty(GUID) && !string.IsNullOrEmpty(item.gUID) && GUID.Contains(item.gUID)) {
                tempData = item;
                break;
            }
        }
        return tempData;
    }

    /// <summary>
    /// 根据数据的GUID获取数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallDto GetDeleteWallDataByGUID(string GUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetDeleteWallDataByGUID");
        RoomWallDto tempData = null;
        foreach (var item in currentProgramData.WallList) {
            // Only deleted walls are considered, so this finds a removed wall by GUID, for example
            // to restore it.
            if (item.DeleteStatus != 1) {
                continue;
            }
            if (GUID.Contains(item.gUID)) {
                tempData = item;
                break;
            }
        }
        return tempData;
    }

    /// <summary>
    /// 根据数据的GUID获取用户上传图片数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static HouseUsedCustomImage GetUserCustomImageDataByGUID(string GUID) {
        shareMethods.AddDiagnosisLogStrMessage("GetUserCustomImageDataByGUID");
        HouseUsedCustomImage tempData = null;
        foreach (var item in currentProgramData.HouseUsedCustomImage) {
            // Images with State 1 are skipped; the rest match when their GUID is contained in the
            // argument.
            if (item == null ||item.State == 1) {
                continue;
            }
            if (GUID.Contains(item.gUID)) {
                tempData = item;
                break;
            }
        }
        return tempData;
    }

    /// <summary>
    /// 根据wall名称查找wall中的窗户
    /// </summary>
    /// <param name="wallname"></param>
    /// <param name="wallchildname"></param>
    /// <returns></returns>
    public static GameObject returnWallChildObj(string wallname, string wallchildname) {
        shareMethods.AddDiagnosisLogStrMessage("returnWallChildObj");
        foreach (GameObject item in CHouse3D.all3DWallParent) {
            // The wall is matched by substring, but the child name must match exactly; the first
            // such child across all walls is returned.
            if (item.name.Contains(wallname)) {
                for (int i = 0; i < item.transform.childCount; i++) {
                    if (item.transform.GetChild(i).name == wallchildname) {
                        return item.transform.GetChild(i).gameObject;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取贴图的顶点
    /// </summary>
    /// <param name="_wall"></param>
    /// <returns></returns>
    public static List<Vector2> GetWallVertexs(RoomWallDto _wall,out List<Vector2> beginUvPoints, out List<Vector2> endUvPoints, out RoomPointDto _beginP, out RoomPointDto _endP) {
        shareMethods.AddDiagnosisLogStrMessage("GetWallVertexs");
        // The outs are initialised first so a wall with unresolved or deleted end points returns
        // empty lists and an empty result.
        beginUvPoints = new List<Vector2>();
        endUvPoints = new List<Vector2>();
        List<Vector2> points = new List<Vector2>();
        _beginP = null;
        _endP = null;
        GetWallBeginAndEndPoint(_wall, out _beginP, out _endP);
        if (_beginP != null && _endP != null && _beginP.DeleteStatus == 0 && _endP.DeleteStatus == 0) {
            shareMethods.AddDiagnosisLogStrMessage("GetWallVertexs 111");
            // getp gives points offset perpendicular to the wall line by its thickness, and
            // GetPerPointVertexs turns them into the vertices for each end.
            Vector2[] perpendicularLineP12 = DrawRoomScript.drawRoomScript.shareMathD.getp(_beginP.MyV2(), _endP.MyV2(), (float)_wall.thickness);
            beginUvPoints = GetPerPointVertexs(_wall, _beginP, perpendicularLineP12, true);
            endUvPoints = GetPerPointVertexs(_wall, _endP, perpendicularLineP12, false);
            // All begin and end vertices are copied into the result before the end lists are
            // trimmed, so trimming affects only the UV outs.
            points.AddRange(beginUvPoints);
            points.AddRange(endUvPoints);
            // A three-point end list loses its middle point, leaving the two outer points for the
            // UV outs.
            if (beginUvPoints.Count == 3) {
                beginUvPoints.RemoveAt(1);
            }
            if (endUvPoints.Count == 3) {
                endUvPoints.RemoveAt(1);
            }
            // When three or fewer vertices were produced, the result is replaced by the getp
            // points for the same line with a fixed width of 5 instead of the wall thickness.
            if (points.Count <= 3) {
                Vector2[] pp = DrawRoomScript.drawRoomScript.shareMathD.getp(_beginP.MyV2(), _endP.MyV2(), 5f);
                points.Clear();
                for (int i = 0; i < pp.Count(); i++) {
                    points.Add(pp[i]);
                }
            }
        }
        return points;
    }
}
