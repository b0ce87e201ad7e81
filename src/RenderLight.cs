/*
 * Generates the default render lighting for one room: a sun, written to roomDto.sunDto or to the
 * program data, and a set of LightDto entries in roomDto.addLightList, in a home, an office and a
 * plywood/paint style. The home and plywood/paint entry points clear the room's list and rebuild
 * the static wall and point tables from the current program data. They then take the largest
 * window as the main window and run their stages in a fixed order, each inside its own empty
 * catch, so a failing stage loses only its remaining work. The office entry point lays a regular
 * grid of lights plus product-specific lights and does not use those tables. Positions and sizes
 * are stored as underscore-joined number strings, and each light is added to the list before
 * saveDefJsonStr is called on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dest.Math;
using System.Linq;

/// <summary>
/// 默认渲染灯光
/// </summary>
public class RenderLight : MonoBehaviour
{
    //排序----
    private static Comparison<float> floatMinSort = (float x, float y) => x.CompareTo(y);

    /// <summary>
    /// 家用设置光效
    /// </summary>
    /// <param name="roomDto"></param>
    public static void setDefaultByHome(RoomDto roomDto)
    {
        // A null room is left untouched: it gets no sun and no lights.
        if (roomDto == null)
            return;
        // The list is created when absent and then cleared. Each call therefore replaces the
        // previous default set instead of appending to it, and every stage below only adds to this
        // list.
        if (roomDto.addLightList == null)
            roomDto.addLightList = new List<LightDto>();
        roomDto.addLightList.Clear();

        //获取户型面积
        double roomArea = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ShareMethods.ReturnRoomPointDto(roomDto.PointGUIDList).ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum;

        //属性缓存
        if (CSencesController.Instance != null && zaoXingQiangCategorys != null && zaoXingQiangCategorys.Count == 0)
        {
            // The category cache is filled only when the list exists but is still empty, so later
            // calls reuse the first result. The floor-product stage skips any product whose
            // category string appears in it.
            CSencesController.Instance.fnZaoXingQiangCategory(out zaoXingQiangCategorys);
        }
        // Both lookup tables are emptied and rebuilt from the current program data on every call.
        // Every private helper reads walls and points only through them, so any helper run before
        // this rebuild sees whatever an earlier call left there.
        if (allWallDic == null)
            allWallDic = new Dictionary<string, RoomWallDto>();
        allWallDic.Clear();
        if (allPointDic == null)
            allPointDic = new Dictionary<string, RoomPointDto>();
        allPointDic.Clear();

        foreach (var item in ShareMethods.currentProgramData.WallList)
        {
            // Null entries are skipped, and for a repeated GUID the first entry in the list wins,
            // so Add never meets a duplicate key.
            if (item == null || allWallDic.ContainsKey(item.gUID))
                continue;
            allWallDic.Add(item.gUID, item);
        }
        foreach (var item in ShareMethods.currentProgramData.PointList)
        {
            if (item == null || allPointDic.ContainsKey(item.gUID))
                continue;
            allPointDic.Add(item.gUID, item);
        }

        //设置成主采光窗(即最大的）
        RoomWallWindowDto mainLight = null;
        // Area and depth of the best window so far. Starting at zero means a window needs a
        // positive area to be chosen, and mainLight stays null when no window parses.
        float mainLightArea = 0f;
        float mainLightDepth = 0f;
        foreach (var wallGUID in roomDto.WallGUIDList)
        {
            RoomWallDto rawWall = null;
            // Walls absent from the table or marked deleted are ignored. So are walls whose begin
            // or end point cannot be found, because their windows cannot be placed.
            if (allWallDic.ContainsKey(wallGUID))
                rawWall = allWallDic[wallGUID];
            if (rawWall == null || rawWall.DeleteStatus == 1)
                continue;

            RoomPointDto beginPoint = null;
            if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                beginPoint = allPointDic[rawWall.BeginPointGUID];
            RoomPointDto endPoint = null;
            if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                endPoint = allPointDic[rawWall.EndPointGUID];
            if (beginPoint == null || endPoint == null)
                continue;

            if (rawWall.WallWindowList != null && rawWall.WallWindowList.Count > 0)
            {
                foreach (var win in rawWall.WallWindowList)
                {
                    if (win == null || win.DeleteStatus == 1)
                        continue;
                    float curWinArea = 0f;
                    // realSize is expected as three underscore-separated numbers. Parts 0 and 2
                    // are multiplied as width and height (held in depth). A window whose string
                    // does not give exactly three parts with both used parts parsable is skipped.
                    // For example "1800_240_1500" gives an area of 2,700,000.
                    string[] sizeArr = win.realSize.Split(new char[] { '_' });
                    float width = 0f;
                    float depth = 0f;
                    if (sizeArr.Length == 3 && float.TryParse(sizeArr[0], out width) && float.TryParse(sizeArr[2], out depth))
                    {
                        curWinArea = width * depth;
                        // The depth comes from the wall alone, so every window on the same wall
                        // gets the same value. It is only consulted when two windows have exactly
                        // equal areas.
                        float winDepth = getWinDepth(roomDto, rawWall);
                        // A strictly larger area replaces the current choice. On an exact tie the
                        // window on the wall with the greater depth wins, and when both tie the
                        // earlier window is kept.
                        if (curWinArea > mainLightArea)
                        {
                            mainLightArea = curWinArea;
                            mainLight = win;
                            mainLightDepth = winDepth;
                        }
                        else if (curWinArea == mainLightArea && mainLightDepth < winDepth)
                        {
                            mainLightArea = curWinArea;
                            mainLight = win;
                            mainLightDepth = winDepth;
                        }
                    }
                }
            }
        }

        //主光源
        try
        {
            // Each stage sits in its own empty catch, so an exception ends only that stage. Lights
            // it added before throwing stay in addLightList, and later stages still run.
            createSun_Home(roomDto, mainLight);
        }
        catch (System.Exception)
        {
        }

        //窗户补光
        List<Vector2> allWinPoint = new List<Vector2>();
        try
        {
            // An out argument refers to this same variable, so a failure midway still leaves the
            // window centres gathered before the throw. The floor-product stage then uses them.
            createWinLight_Home(roomDto, out allWinPoint);
        }
        catch (System.Exception)
        {
        }

        //门或洞补光
        try
        {
            // The door and hole stage receives mainLight so it can leave out openings close to the
            // main window.
            createDoorHoleLight_Home(roomDto, mainLight);
        }
        catch (System.Exception)
        {
        }

        //吊顶物体补光
        List<RoomProductDto> allDiaoDing = new List<RoomProductDto>();
        try
        {
            // The ceiling stage returns every live ceiling product it met, whatever its size. The
            // floor stage uses that list to lower large-product lights beneath a ceiling.
            createCeilLight_Home(roomDto, mainLight, roomArea, out allDiaoDing);
        }
        catch (System.Exception)
        {
        }

        //地面产品补光
        Dictionary<string, List<RoomProductDto>> zaoXingQiang = new Dictionary<string, List<RoomProductDto>>();
        try
        {
            // This stage runs last because it reads the window centres and the ceiling list
            // produced by the two stages above.
            createProLight_Home(roomDto, allDiaoDing, allWinPoint, out zaoXingQiang);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// 家用获取窗户深度
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="curWall"></param>
    /// <returns></returns>
    private static float getWinDepth(RoomDto roomDto, RoomWallDto curWall)
    {
        // Returns 0 when the wall's own endpoints are not in the point table.
        RoomPointDto beginPoint = null;
        if (allPointDic.ContainsKey(curWall.BeginPointGUID))
            beginPoint = allPointDic[curWall.BeginPointGUID];
        RoomPointDto endPoint = null;
        if (allPointDic.ContainsKey(curWall.EndPointGUID))
            endPoint = allPointDic[curWall.EndPointGUID];
        if (beginPoint == null || endPoint == null)
            return 0f;
        // The measurement starts from the midpoint of the given wall.
        Vector2 curWallCenterV2 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(beginPoint.MyV2(), endPoint.MyV2());
        float maxVerDis = 0f;
        foreach (var wallGUID in roomDto.WallGUIDList)
        {
            // The wall itself is excluded, as are deleted walls and walls without both endpoints
            // in the table.
            if (curWall.gUID == wallGUID)
                continue;
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(wallGUID))
                rawWall = allWallDic[wallGUID];
            if (rawWall == null || rawWall.DeleteStatus == 1)
                continue;

            RoomPointDto rawWallBeginPoint = null;
            if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                rawWallBeginPoint = allPointDic[rawWall.BeginPointGUID];
            RoomPointDto rawWallEndPoint = null;
            if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                rawWallEndPoint = allPointDic[rawWall.EndPointGUID];
            if (rawWallBeginPoint == null || rawWallEndPoint == null)
                continue;

            bool isSuccess = false;
            // For each remaining wall of the room, GetVerticalIntersectionPoint gives a point on
            // that wall for the midpoint and reports through isSuccess whether one was found.
            // Walls that report failure are ignored.
            Vector2 intersectionPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(rawWallBeginPoint.MyV2(), rawWallEndPoint.MyV2(), curWallCenterV2, out isSuccess);
            if (isSuccess)
            {
                // Only the greatest distance is kept. The result is how far the room reaches from
                // this wall's midpoint to its farthest wall that yields a point, and 0 when none
                // does.
                if (maxVerDis < Vector2.Distance(intersectionPoint, curWallCenterV2))
                    maxVerDis = Vector2.Distance(intersectionPoint, curWallCenterV2);
            }
        }
        return maxVerDis;
    }

    /// <summary>
    /// 家用创建主光源
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="mainLight"></param>
    private static void createSun_Home(RoomDto roomDto, RoomWallWindowDto mainLight)
    {
        //创建主光源
        roomDto.sunDto = new SunDto();
        // Fixed values for the home sun. Only coordinate depends on the room.
        roomDto.sunDto.GUID = System.Guid.NewGuid().ToString();
        roomDto.sunDto.isOpen = true;
        roomDto.sunDto.IsHome = true;
        roomDto.sunDto.status = 1;
        roomDto.sunDto.angle = 60;
        roomDto.sunDto.marginFloor = 8000;
        roomDto.sunDto.waiJing = 1;
        float roomHeight = 0;
        // GetRoomCenter returns the room's centre, and through roomHeight a height that is
        // compared below with the stored room height.
        Vector2 pos = ShareMethods.GetRoomCenter(roomDto, out roomHeight);
        // The render range object is moved to the room centre. Dividing by exceptNum converts plan
        // coordinates to scene units, and the small negative height puts it just below floor
        // level.
        GlobalObject.lightRange.transform.localPosition = new Vector3(pos.x / ShareMethods.exceptNum, -.01f, pos.y / ShareMethods.exceptNum);//渲染范围中心点
        float heightMax = 0;
        // heightMax is the larger of the height from GetRoomCenter and returnRoomHeight multiplied
        // by exceptNum, so both values are compared in plan units.
        if (roomHeight > ShareMethods.returnRoomHeight(roomDto) * ShareMethods.exceptNum)
            heightMax = roomHeight;
        else
            heightMax = ShareMethods.returnRoomHeight(roomDto) * ShareMethods.exceptNum;
        // Default sun position, used when there is no main window or its wall cannot be resolved:
        // 1.5 × heightMax along +x from the centre. For centre (0,0) and heightMax 2800 it is
        // "4200_0".
        roomDto.sunDto.coordinate = (pos.x + heightMax + heightMax / 2) + "_" + pos.y;
        if (mainLight != null)
        {
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(mainLight.wallGUID))
                rawWall = allWallDic[mainLight.wallGUID];
            if (rawWall != null)
            {
                RoomPointDto beginPoint = null;
                if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                    beginPoint = allPointDic[rawWall.BeginPointGUID];
                RoomPointDto endPoint = null;
                if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                    endPoint = allPointDic[rawWall.EndPointGUID];
                // The main window's wall must be in the table, and both endpoints must be present
                // and not deleted. Otherwise the default position above stands.
                if (beginPoint != null && endPoint != null && beginPoint.DeleteStatus == 0 && endPoint.DeleteStatus == 0)
                {
                    // The window centre, found from the wall's begin and end points and the
                    // window's distanceFromStart.
                    Vector2 realMainLightCenterV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(beginPoint.MyV2(), endPoint.MyV2(), (float)mainLight.distanceFromStart);
                    Vector3 realMainLightCenterV3 = new Vector3(realMainLightCenterV2.x, realMainLightCenterV2.y, 0);
                    Vector3 oldLightVec = new Vector3(pos.x + heightMax + heightMax / 2, pos.y, 0);
                    // realTargetPointDis is 1.5 × heightMax, the default distance from the centre.
                    // realLightPosDis is the distance from the centre to the window.
                    float realTargetPointDis = Vector3.Distance(new Vector3(pos.x, pos.y, 0), oldLightVec);
                    float realLightPosDis = Vector3.Distance(new Vector3(pos.x, pos.y, 0), realMainLightCenterV3);
                    // MoveTowards steps from the window toward the centre by the window distance
                    // minus the target distance. A negative step moves away from the centre, so
                    // either way the sun lands on the ray from the centre through the window, 1.5
                    // × heightMax from the centre. Example: centre (0,0), heightMax 2800, window
                    // at (3000,0) gives a step of −1200 and (4200,0); a window at (6000,0) gives a
                    // step of 1800 and also (4200,0).
                    Vector3 lightPos = Vector3.MoveTowards(realMainLightCenterV3, new Vector3(pos.x, pos.y, 0), realLightPosDis - realTargetPointDis);
                    roomDto.sunDto.coordinate = lightPos.x + "_" + lightPos.y;
                }
            }
        }
    }

    /// <summary>
    /// 家用创建窗户补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="allWinPoint"></param>
    private static void createWinLight_Home(RoomDto roomDto, out List<Vector2> allWinPoint)
    {
        // The centre of every live window is appended before its lights are built.
        // createProLight_Home later skips floor products within 300 of any of these points.
        allWinPoint = new List<Vector2>();
        foreach (var item in roomDto.WallGUIDList)
        {
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(item))
                rawWall = allWallDic[item];
            if (rawWall == null || rawWall.DeleteStatus == 1)
                continue;
            RoomPointDto rawWallBeginPoint = null;
            if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                rawWallBeginPoint = allPointDic[rawWall.BeginPointGUID];
            RoomPointDto rawWallEndPoint = null;
            if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                rawWallEndPoint = allPointDic[rawWall.EndPointGUID];
            if (rawWallBeginPoint == null || rawWallEndPoint == null)
                continue;

            if (rawWall.WallWindowList != null && rawWall.WallWindowList.Count > 0)
            {
                // isA is true when GetWallMeshInRoom reports that the wall's wallmesh_a child
                // belongs to this room. Both lights of each window then get the negated wall angle
                // plus 180, otherwise the plain negated wall angle, so their direction follows the
                // side of the wall on which the room lies.
                GameObject targetWallGobj = ShareMethods.getWallObjectByGUID(rawWall.gUID);
                GameObject wallmesh_aGobj = ShareMethods.GetSubGameObjectBySubName(targetWallGobj, "wallmesh_a");
                GameObject wallmesh_bGobj = ShareMethods.GetSubGameObjectBySubName(targetWallGobj, "wallmesh_b");
                bool isA = false;
                RoomDto wallRoomDto = ShareMethods.GetWallMeshInRoom(rawWall, wallmesh_aGobj);
                if (wallRoomDto != null && wallRoomDto.gUID == roomDto.gUID)
                    isA = true;
                foreach (var win in rawWall.WallWindowList)
                {
                    if (win == null || win.DeleteStatus == 1)
                        continue;
                    // The size is read with float.Parse here. A malformed or short realSize
                    // throws, and through the caller's catch that ends the window stage for every
                    // remaining window and wall.
                    string[] realSizeArr = win.realSize.Split(new char[] { '_' });
                    float width = float.Parse(realSizeArr[0]);
                    float depth = float.Parse(realSizeArr[2]);
                    Vector2 realWindowCenterV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(rawWallBeginPoint.MyV2(), rawWallEndPoint.MyV2(), (float)win.distanceFromStart);
                    allWinPoint.Add(realWindowCenterV2);
                    // getp receives the wall's begin point, the window centre and an offset of 20.
                    // Entries 0 to 2 of its result are used below.
                    Vector2[] lightV2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(rawWallBeginPoint.MyV2(), realWindowCenterV2, 20);
                    Vector2 winLightCenterV2 = Vector2.zero;
                    Vector2 finalWinLightCenterV2 = Vector2.zero;
                    // The two ray tests run on the midpoint of entries 0 and 1; SetlightDto uses
                    // the same tests as its room-inside gate. Their result decides which of
                    // entries 1 and 2 receives the full-size window light and which the smaller
                    // second light.
                    if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic))
                    {
                        winLightCenterV2 = lightV2Arr[1];
                        finalWinLightCenterV2 = lightV2Arr[2];
                    }
                    else
                    {
                        winLightCenterV2 = lightV2Arr[2];
                        finalWinLightCenterV2 = lightV2Arr[1];
                    }

                    LightDto winLight = ShareMethods.createDefaultWindowLight();
                    winLight.productGUID = win.gUID;
                    if (isA)
                        winLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(rawWallBeginPoint.MyV2(), rawWallEndPoint.MyV2()) + 180;
                    else
                        winLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(rawWallBeginPoint.MyV2(), rawWallEndPoint.MyV2());
                    // The size is the opening's width and height. marginFloor adds half the height
                    // to the window's scaled sill margin, so the light is centred vertically on
                    // the opening.
                    winLight.size = width + "_" + depth;
                    winLight.coordinate = finalWinLightCenterV2.x + "_" + finalWinLightCenterV2.y;
                    winLight.marginFloor = win.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
                    // Wider windows get a dimmer main light: width 2400 gives 6, 5000 gives 4 and
                    // 9000 gives 2.
                    if (width > 8000)//极大窗户
                        winLight.brightness = 2;
                    else if (width > 3000)
                        winLight.brightness = 4;
                    else
                        winLight.brightness = 6;

                    // Each light is added to the room list first and then has saveDefJsonStr
                    // called on it. The same order is used for every light in this class.
                    roomDto.addLightList.Add(winLight);
                    winLight.saveDefJsonStr();

                    //创建窗户补光
                    LightDto ludeWinLight = ShareMethods.createDefaultWindowLight();
                    ludeWinLight.productGUID = win.gUID;
                    if (isA)
                        ludeWinLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(rawWallBeginPoint.MyV2(), rawWallEndPoint.MyV2()) + 180;
                    else
                        ludeWinLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(rawWallBeginPoint.MyV2(), rawWallEndPoint.MyV2());
                    ludeWinLight.size = width * 3f / 4 + "_" + depth * 3f / 4;
                    ludeWinLight.coordinate = winLightCenterV2.x + "_" + winLightCenterV2.y;
                    ludeWinLight.marginFloor = win.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
                    // The second light gets brightness 2 only for windows 3000 wide or less, and 1
                    // otherwise.
                    if (width > 8000)//极大窗户
                        ludeWinLight.brightness = 1;
                    else if (width > 3000)
                        ludeWinLight.brightness = 1;
                    else
                        ludeWinLight.brightness = 2;

                    roomDto.addLightList.Add(ludeWinLight);
                    ludeWinLight.saveDefJsonStr();
                }
            }
        }
    }

    /// <summary>
    /// 门或洞，墙体半墙给主采光窗补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="mainLight"></param>
    private static void createDoorHoleLight_Home(RoomDto roomDto, RoomWallWindowDto mainLight)
    {
        // Centre of the main window, or the zero vector when there is none, because
        // getDoorWinHoelV2 returns zero for three null arguments. The distance check below is
        // applied only when a main window exists.
        Vector2 centerV2 = getDoorWinHoelV2(null, mainLight, null);
        List<RoomWallDoorDto> doorList = new List<RoomWallDoorDto>();
        List<RoomWallHoleDto> holeList = new List<RoomWallHoleDto>();
        foreach (var item in roomDto.WallGUIDList)
        {
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(item))
                rawWall = allWallDic[item];
            if (rawWall == null || rawWall.DeleteStatus == 1)
                continue;
            RoomPointDto rawWallBeginPoint = null;
            if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                rawWallBeginPoint = allPointDic[rawWall.BeginPointGUID];
            RoomPointDto rawWallEndPoint = null;
            if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                rawWallEndPoint = allPointDic[rawWall.EndPointGUID];
            if (rawWallBeginPoint == null || rawWallEndPoint == null)
                continue;


            if (rawWall.WallDoorList != null && rawWall.WallDoorList.Count > 0)
            {
                foreach (var door in rawWall.WallDoorList)
                {
                    // Only live doors whose RenderCanPassLight flag is set are considered.
                    if (door == null || door.DeleteStatus == 1 || !door.RenderCanPassLight)//可以透光门
                        continue;
                    // Parts 0 and 2 are width and height, read with float.Parse, so a malformed
                    // size ends this whole stage. Openings under 300 in either dimension are
                    // ignored.
                    string[] realSizeArr = door.realSize.Split(new char[] { '_' });
                    float width = float.Parse(realSizeArr[0]);
                    float heiht = float.Parse(realSizeArr[2]);
                    if (width < 300 || heiht < 300)
                        continue;

                    if (mainLight != null)
                    {
                        Vector2 doorV2 = getDoorWinHoelV2(door, null, null);
                        // With a main window, doors whose centre lies within 400 of the window
                        // centre are left out. Without one, every door that passed the checks
                        // above is kept.
                        if (Vector2.Distance(doorV2, centerV2) > 400)
                            doorList.Add(door);
                    }
                    else
                    {
                        doorList.Add(door);
                    }
                }
            }

            // Holes go through the same size and distance filters as doors, without the pass-light
            // flag.
            if (rawWall.WallHoleList != null && rawWall.WallHoleList.Count > 0)
            {
                foreach (var hole in rawWall.WallHoleList)
                {
                    if (hole == null || hole.DeleteStatus == 1)
                        continue;
                    string[] realSizeArr = hole.realSize.Split(new char[] { '_' });
                    float width = float.Parse(realSizeArr[0]);
                    float heiht = float.Parse(realSizeArr[2]);
                    if (width < 300 || heiht < 300)
                        continue;

                    if (mainLight != null)
                    {
                        Vector2 v2 = getDoorWinHoelV2(null, null, hole);
                        if (Vector2.Distance(v2, centerV2) > 400)
                            holeList.Add(hole);
                    }
                    else
                    {
                        holeList.Add(hole);
                    }
                }
            }
        }

        //对非阳台裁剪
        for (int i = doorList.Count - 1; i >= 0; i--)
        {
            RoomWallDoorDto mainDoor = doorList[i];
            // These direct indexers throw if a wall or point is absent from the tables, which
            // would end the whole stage through the caller's catch.
            RoomWallDto mainWall = allWallDic[mainDoor.wallGUID];
            RoomPointDto mainBegin = allPointDic[mainWall.BeginPointGUID];
            RoomPointDto mainEnd = allPointDic[mainWall.EndPointGUID];

            RoomWallDoorDto nextWall = null;
            RoomWallDto nextWallObj = null;
            RoomPointDto nextBegin = null;
            RoomPointDto nextEnd = null;
            // Entries after i were visited first and may already have been removed, so
            // doorList[i+1] is whichever entry now follows i.
            if (i + 1 < doorList.Count)
            {
                nextWall = doorList[i + 1];
                nextWallObj = allWallDic[nextWall.wallGUID];
                nextBegin = allPointDic[nextWallObj.BeginPointGUID];
                nextEnd = allPointDic[nextWallObj.EndPointGUID];
            }
            RoomWallDoorDto preWall = null;
            RoomWallDto preWallObj = null;
            RoomPointDto preBegin = null;
            RoomPointDto preEnd = null;
            if (i > 0)
            {
                preWall = doorList[i - 1];
                preWallObj = allWallDic[preWall.wallGUID];
                preBegin = allPointDic[preWallObj.BeginPointGUID];
                preEnd = allPointDic[preWallObj.EndPointGUID];
            }
            Vector2 mainV2 = getDoorWinHoelV2(mainDoor, null, null);
            string[] mainDoorArr = mainDoor.realSize.Split(new char[] { '_' });
            float mainWidth = float.Parse(mainDoorArr[0]);
            float mainheight = float.Parse(mainDoorArr[2]);
            if (nextWall != null)
            {
                Vector2 nextV2 = getDoorWinHoelV2(nextWall, null, null);
                // A neighbour closer than 200 counts as the same place. Door i is removed only
                // when its own area is the smaller one; the neighbour is never removed here.
                if (Vector2.Distance(nextV2, mainV2) < 200)
                {
                    string[] nextDoorArr = nextWall.realSize.Split(new char[] { '_' });
                    float width = float.Parse(nextDoorArr[0]);
                    float heiht = float.Parse(nextDoorArr[2]);

                    Vector2 intersection = Vector2.zero;
                    // When the two walls cross (GetCrossPoint returns true), removal also needs at
                    // least one of the three Angle results to be 90 or less. When they do not
                    // cross, the area comparison alone decides.
                    bool isIntersection = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(mainBegin.MyV2(), mainEnd.MyV2(), nextBegin.MyV2(), nextEnd.MyV2(), out intersection);
                    if (isIntersection)
                    {
                        if (DrawRoomScript.drawRoomScript.shareMathD.Angle(intersection, mainBegin.MyV2(), nextBegin.MyV2()) <= 90 || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), nextEnd.MyV2()) <= 90
                            || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), nextBegin.MyV2()) <= 90)
                        {
                            if (mainWidth * mainheight < width * heiht)
                            {
                                doorList.RemoveAt(i);
                                // continue stops all further checks for this index, because
                                // another RemoveAt(i) would now remove a different entry.
                                continue;
                            }
                        }
                    }
                    else
                    {
                        if (mainWidth * mainheight < width * heiht)
                        {
                            doorList.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            // The previous neighbour is checked the same way. It has not been visited yet, so it
            // is still in place.
            if (preWall != null)
            {
                Vector2 preV2 = getDoorWinHoelV2(preWall, null, null);
                if (Vector2.Distance(preV2, mainV2) < 200)
                {
                    string[] preDoorArr = preWall.realSize.Split(new char[] { '_' });
                    float width = float.Parse(preDoorArr[0]);
                    float heiht = float.Parse(preDoorArr[2]);

                    Vector2 intersection = Vector2.zero;
                    bool isIntersection = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(mainBegin.MyV2(), mainEnd.MyV2(), preBegin.MyV2(), preEnd.MyV2(), out intersection);
                    if (isIntersection)
                    {
                        if (DrawRoomScript.drawRoomScript.shareMathD.Angle(intersection, mainBegin.MyV2(), preBegin.MyV2()) <= 90 || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), preEnd.MyV2()) <= 90
                            || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), preBegin.MyV2()) <= 90)
                        {
                            if (mainWidth * mainheight < width * heiht)
                            {
                                doorList.RemoveAt(i);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        if (mainWidth * mainheight < width * heiht)
                        {
                            doorList.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            // Door i is then compared with every hole within 200 of it. A nearby hole with a
            // larger area removes the door, and the break stops at the first removal.
            bool havePreTop = false;
            for (int j = holeList.Count - 1; j >= 0; j--)
            {
                RoomWallHoleDto hole = holeList[j];
                RoomWallDto holeWall = allWallDic[hole.wallGUID];
                RoomPointDto holeBegin = allPointDic[holeWall.BeginPointGUID];
                RoomPointDto holeEnd = allPointDic[holeWall.EndPointGUID];
                Vector2 holeV2 = getDoorWinHoelV2(null, null, hole);
                if (Vector2.Distance(holeV2, mainV2) < 200)
                {
                    string[] holeArr = hole.realSize.Split(new char[] { '_' });
                    float width = float.Parse(holeArr[0]);
                    float heiht = float.Parse(holeArr[2]);

                    Vector2 intersection = Vector2.zero;
                    bool isIntersection = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(mainBegin.MyV2(), mainEnd.MyV2(), holeBegin.MyV2(), holeEnd.MyV2(), out intersection);
                    if (isIntersection)
                    {
                        if (DrawRoomScript.drawRoomScript.shareMathD.Angle(intersection, mainBegin.MyV2(), holeBegin.MyV2()) <= 90 || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainEnd.MyV2(), mainBegin.MyV2(), holeBegin.MyV2()) <= 90
                            || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainEnd.MyV2(), mainBegin.MyV2(), holeEnd.MyV2()) <= 90)
                        {
                            if (mainWidth * mainheight < width * heiht)
                            {
                                doorList.RemoveAt(i);
                                havePreTop = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (mainWidth * mainheight < width * heiht)
                        {
                            doorList.RemoveAt(i);
                            havePreTop = true;
                            break;
                        }
                    }
                }
            }
            // havePreTop only moves on to the next iteration, the same effect as reaching the end
            // of the loop body.
            if (havePreTop)
                continue;
        }
        // Holes are pruned against each other by the same rules as doors, then against the doors
        // that survived the door pass. Holes removed here had already been compared in the door
        // pass, which used the full hole list.
        for (int i = holeList.Count - 1; i >= 0; i--)
        {
            RoomWallHoleDto mainHole = null;
            RoomWallDto mainWall = null;
            RoomPointDto mainBegin = null;
            RoomPointDto mainEnd = null;
            RoomWallHoleDto nextHole = null;
            RoomWallDto nextWall = null;
            RoomPointDto nextBegin = null;
            RoomPointDto nextEnd = null;
            RoomWallHoleDto preHole = null;
            RoomWallDto preWall = null;
            RoomPointDto preBegin = null;
            RoomPointDto preEnd = null;
            mainHole = holeList[i];
            mainWall = allWallDic[mainHole.wallGUID];
            mainBegin = allPointDic[mainWall.BeginPointGUID];
            mainEnd = allPointDic[mainWall.EndPointGUID];
            if (i + 1 < holeList.Count)
            {
                nextHole = holeList[i + 1];
                nextWall = allWallDic[nextHole.wallGUID];
                nextBegin = allPointDic[nextWall.BeginPointGUID];
                nextEnd = allPointDic[nextWall.EndPointGUID];
            }
            if (i > 0)
            {
                preHole = holeList[i - 1];
                preWall = allWallDic[preHole.wallGUID];
                preBegin = allPointDic[preWall.BeginPointGUID];
                preEnd = allPointDic[preWall.EndPointGUID];
            }
            Vector2 mainV2 = getDoorWinHoelV2(null, null, mainHole);
            string[] mainHoleArr = mainHole.realSize.Split(new char[] { '_' });
            float mainWidth = float.Parse(mainHoleArr[0]);
            float mainheight = float.Parse(mainHoleArr[2]);
            if (nextHole != null)
            {
                Vector2 nextV2 = getDoorWinHoelV2(null, null, nextHole);
                if (Vector2.Distance(nextV2, mainV2) < 200)
                {
                    string[] nextHoleArr = nextHole.realSize.Split(new char[] { '_' });
                    float width = float.Parse(nextHoleArr[0]);
                    float heiht = float.Parse(nextHoleArr[2]);

                    Vector2 intersection = Vector2.zero;
                    bool isIntersection = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(mainBegin.MyV2(), mainEnd.MyV2(), nextBegin.MyV2(), nextEnd.MyV2(), out intersection);
                    if (isIntersection)
                    {
                        if (DrawRoomScript.drawRoomScript.shareMathD.Angle(intersection, mainBegin.MyV2(), nextBegin.MyV2()) <= 90 || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), nextEnd.MyV2()) <= 90
                            || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), nextBegin.MyV2()) <= 90)
                        {
                            if (mainWidth * mainheight < width * heiht)
                            {
                                holeList.RemoveAt(i);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        if (mainWidth * mainheight < width * heiht)
                        {
                            holeList.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }
            if (preHole != null)
            {
                Vector2 preV2 = getDoorWinHoelV2(null, null, preHole);
                if (Vector2.Distance(preV2, mainV2) < 200)
                {
                    string[] preHoleArr = preHole.realSize.Split(new char[] { '_' });
                    float width = float.Parse(preHoleArr[0]);
                    float heiht = float.Parse(preHoleArr[2]);

                    Vector2 intersection = Vector2.zero;
                    bool isIntersection = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(mainBegin.MyV2(), mainEnd.MyV2(), preBegin.MyV2(), preEnd.MyV2(), out intersection);
                    if (isIntersection)
                    {
                        if (DrawRoomScript.drawRoomScript.shareMathD.Angle(intersection, mainBegin.MyV2(), preBegin.MyV2()) <= 90 || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), preEnd.MyV2()) <= 90
                            || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainBegin.MyV2(), mainEnd.MyV2(), preBegin.MyV2()) <= 90)
                        {
                            if (mainWidth * mainheight < width * heiht)
                            {
                                holeList.RemoveAt(i);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        if (mainWidth * mainheight < width * heiht)
                        {
                            holeList.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }
            bool havePreTop = false;
            // Against doors the comparison is the other way round: the hole is removed when the
            // nearby door's area is smaller than the hole's.
            for (int j = doorList.Count - 1; j >= 0; j--)
            {
                RoomWallDoorDto init = doorList[j];
                RoomWallDto hole = allWallDic[init.wallGUID];
                RoomPointDto holeBegin = allPointDic[hole.BeginPointGUID];
                RoomPointDto holeEnd = allPointDic[hole.EndPointGUID];
                Vector2 holeV2 = getDoorWinHoelV2(init, null, null);
                if (Vector2.Distance(mainV2, holeV2) < 200)
                {
                    string[] doorArr = init.realSize.Split(new char[] { '_' });
                    float width = float.Parse(doorArr[0]);
                    float heiht = float.Parse(doorArr[2]);

                    Vector2 intersection = Vector2.zero;
                    bool isIntersection = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(mainBegin.MyV2(), mainEnd.MyV2(), holeBegin.MyV2(), holeEnd.MyV2(), out intersection);
                    if (isIntersection)
                    {
                        if (DrawRoomScript.drawRoomScript.shareMathD.Angle(intersection, mainBegin.MyV2(), holeBegin.MyV2()) <= 90 || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainEnd.MyV2(), mainBegin.MyV2(), holeBegin.MyV2()) <= 90
                            || DrawRoomScript.drawRoomScript.shareMathD.Angle(mainEnd.MyV2(), mainBegin.MyV2(), holeEnd.MyV2()) <= 90)
                        {
                            if (width * heiht < mainWidth * mainheight)
                            {
                                holeList.RemoveAt(i);
                                havePreTop = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (width * heiht < mainWidth * mainheight)
                        {
                            holeList.RemoveAt(i);
                            havePreTop = true;
                            break;
                        }
                    }
                }
            }
            if (havePreTop)
                continue;
        }

        //门补光
        for (int i = doorList.Count - 1; i >= 0; i--)
        {
            RoomWallDoorDto door = doorList[i];
            RoomWallDto wallDto = allWallDic[door.wallGUID];
            RoomPointDto beginPointDto = allPointDic[wallDto.BeginPointGUID];
            RoomPointDto endPointDto = allPointDic[wallDto.EndPointGUID];

            Vector2 doorCenterV2 = getDoorWinHoelV2(door, null, null);
            string[] sizeArr = door.realSize.Split(new char[] { '_' });
            float width = float.Parse(sizeArr[0]);
            float depth = float.Parse(sizeArr[2]);
            Vector2[] lightV2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(beginPointDto.MyV2(), doorCenterV2, 6);
            Vector2 outsideCenter = Vector2.zero;
            Vector2 insideCenter = Vector2.zero;
            if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic))
            {
                outsideCenter = lightV2Arr[1];
                insideCenter = lightV2Arr[2];
            }
            else
            {
                outsideCenter = lightV2Arr[2];
                insideCenter = lightV2Arr[1];
            }

            LightDto insideLight = ShareMethods.createDefaultWindowLight();
            // Door lights get fresh GUIDs, while hole lights below reuse the hole's GUID for both
            // lights.
            insideLight.productGUID = System.Guid.NewGuid().ToString();
            insideLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginPointDto.MyV2(), endPointDto.MyV2());
            // Both lights are 200 smaller than the opening in each dimension: a 900 × 2100 door
            // gives "700_1900". Openings under 300 were dropped earlier, so each side stays at
            // least 100.
            insideLight.size = (width - 200) + "_" + (depth - 200);
            insideLight.coordinate = insideCenter.x + "_" + insideCenter.y;
            // Both lights sit half the opening height above its scaled floor margin. The inside
            // light uses the negated wall angle and the outside light that angle plus 180.
            insideLight.marginFloor = door.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
            insideLight.brightness = 2;

            roomDto.addLightList.Add(insideLight);
            insideLight.saveDefJsonStr();

            LightDto outsideLight = ShareMethods.createDefaultWindowLight();
            outsideLight.productGUID = System.Guid.NewGuid().ToString();
            outsideLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginPointDto.MyV2(), endPointDto.MyV2()) + 180;
            outsideLight.size = (width - 200) + "_" + (depth - 200);
            outsideLight.coordinate = outsideCenter.x + "_" + outsideCenter.y;
            outsideLight.marginFloor = door.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
            outsideLight.brightness = 2;

            roomDto.addLightList.Add(outsideLight);
            outsideLight.saveDefJsonStr();
        }

        //洞补光
        for (int i = holeList.Count - 1; i >= 0; i--)
        {
            // Holes receive the same inside and outside pair as doors, with identical size, height
            // and brightness rules.
            RoomWallHoleDto init = holeList[i];
            RoomWallDto wallDto = allWallDic[init.wallGUID];
            RoomPointDto beginPointDto = allPointDic[wallDto.BeginPointGUID];
            RoomPointDto endPointDto = allPointDic[wallDto.EndPointGUID];

            Vector2 holeCenterV2 = getDoorWinHoelV2(null, null, init);
            string[] sizeArr = init.realSize.Split(new char[] { '_' });
            float width = float.Parse(sizeArr[0]);
            float depth = float.Parse(sizeArr[2]);
            Vector2[] lightV2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(beginPointDto.MyV2(), holeCenterV2, 6);
            Vector2 outsideCenter = Vector2.zero;
            Vector2 insideCenter = Vector2.zero;
            if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic))
            {
                outsideCenter = lightV2Arr[1];
                insideCenter = lightV2Arr[2];
            }
            else
            {
                outsideCenter = lightV2Arr[2];
                insideCenter = lightV2Arr[1];
            }

            LightDto insideLight = ShareMethods.createDefaultWindowLight();
            insideLight.productGUID = init.gUID;
            insideLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginPointDto.MyV2(), endPointDto.MyV2());
            insideLight.size = (width - 200) + "_" + (depth - 200);
            insideLight.coordinate = insideCenter.x + "_" + insideCenter.y;
            insideLight.marginFloor = init.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
            insideLight.brightness = 2;

            roomDto.addLightList.Add(insideLight);
            insideLight.saveDefJsonStr();

            LightDto outsideLight = ShareMethods.createDefaultWindowLight();
            outsideLight.productGUID = init.gUID;
            outsideLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(beginPointDto.MyV2(), endPointDto.MyV2()) + 180;
            outsideLight.size = (width - 200) + "_" + (depth - 200);
            outsideLight.coordinate = outsideCenter.x + "_" + outsideCenter.y;
            outsideLight.marginFloor = init.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
            outsideLight.brightness = 2;

            roomDto.addLightList.Add(outsideLight);
            outsideLight.saveDefJsonStr();
        }
    }

    /// <summary>
    /// 获取门、窗、洞中心坐标
    /// </summary>
    /// <param name="_door"></param>
    /// <param name="_win"></param>
    /// <param name="_hole"></param>
    /// <returns></returns>
    private static Vector2 getDoorWinHoelV2(RoomWallDoorDto _door, RoomWallWindowDto _win, RoomWallHoleDto _hole)
    {
        // Returns the zero vector when every argument is null, when the wall is not in the table,
        // or when either wall endpoint is missing.
        Vector2 tempReturn = Vector2.zero;
        string wallGUID = null;
        float distanceFromStart = 0;
        // Only the first non-null argument is used, checked in the order door, window, hole.
        if (_door != null)
        {
            wallGUID = _door.wallGUID;
            distanceFromStart = (float)_door.distanceFromStart;
        }
        else if (_win != null)
        {
            wallGUID = _win.wallGUID;
            distanceFromStart = (float)_win.distanceFromStart;
        }
        else if (_hole != null)
        {
            wallGUID = _hole.wallGUID;
            distanceFromStart = (float)_hole.distanceFromStart;
        }

        if (!string.IsNullOrEmpty(wallGUID))
        {
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(wallGUID))
                rawWall = allWallDic[wallGUID];
            if (rawWall != null)
            {
                RoomPointDto beginPoint = null;
                if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                    beginPoint = allPointDic[rawWall.BeginPointGUID];
                RoomPointDto endPoint = null;
                if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                    endPoint = allPointDic[rawWall.EndPointGUID];
                if (beginPoint != null && endPoint != null)
                {
                    // The position comes from the wall's begin and end points and
                    // distanceFromStart, the same call that places window centres elsewhere in
                    // this class.
                    tempReturn = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(beginPoint.MyV2(), endPoint.MyV2(), distanceFromStart);
                }
            }
        }
        return tempReturn;
    }

    /// <summary>
    /// 家用创建吊顶物体补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="roomArea"></param>
    /// <returns></returns>
    private static void createCeilLight_Home(RoomDto roomDto, RoomWallWindowDto mainLight, double roomArea, out List<RoomProductDto> allDiaoDing)
    {
        // Every live ceiling product is collected, whatever its size, for the floor-product stage.
        allDiaoDing = new List<RoomProductDto>();
        // Stays true unless at least one ceiling gets its own light. Once any does, the grid
        // fallback at the end is skipped for the whole room.
        bool haveCeilProduct = true;
        foreach (var productGUID in roomDto.RoomProductDtoGUIDList)
        {
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(productGUID);
            if (proDto == null || proDto.DeleteStatus == 1)
                continue;

            if (proDto.categoryID == 7333 || proDto.categoryID == 22300)//吊顶
            {
                allDiaoDing.Add(proDto);
                float length = 0;
                float width = 0;
                float height = 0;
                string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
                // The size needs exactly three parsable parts. Only ceilings longer and wider than
                // 1500 get a light, so a 1500 × 3000 ceiling gets none.
                if (realSizeArr.Length == 3 && float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height))
                {
                    if (length > 1500 && width > 1500)
                    {
                        haveCeilProduct = false;
                        LightDto ceilLight = ShareMethods.createDefaultWindowLight();
                        ceilLight.angleX = 0;
                        ceilLight.productGUID = System.Guid.NewGuid().ToString();
                        ceilLight.angle = (float)proDto.angle;
                        // The light is 1000 smaller than the ceiling in each dimension, placed at
                        // its coordinate and rotated with it: 3000 × 2500 gives "2000_1500". It
                        // hangs 50 below the ceiling's underside, which is the scaled floor margin
                        // minus the thickness.
                        ceilLight.size = (length - 1000) + "_" + (width - 1000);
                        ceilLight.coordinate = proDto.coordinate;
                        ceilLight.marginFloor = proDto.marginFloor * ShareMethods.currentProgramData.Scale - height - 50;
                        // With a main window the ceiling's own area, in units of 1000², decides:
                        // 4000 × 4000 is 16, above 15, so brightness 1, while 3000 × 3000 gives 2.
                        // Without a main window the room area decides with the same threshold.
                        if (mainLight != null)
                        {
                            if (length / 1000 * (width / 1000) > 15)
                                ceilLight.brightness = 1;
                            else
                                ceilLight.brightness = 2;
                        }
                        else if (roomArea > 15)
                        {
                            ceilLight.brightness = 1;
                        }
                        else
                        {
                            ceilLight.brightness = 2;
                        }
                        // Other ceilings are never added to the exclude list, and categories 3305
                        // and 10110 always are. Any other product is added when its top (height
                        // plus scaled floor margin) reaches the light's height; products whose
                        // size or coordinate fails to parse are not added.
                        ceilLight.excludeList = new List<string>();
                        foreach (var _productGUID in roomDto.RoomProductDtoGUIDList)
                        {
                            RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(_productGUID);
                            if (_proDto == null || _proDto.DeleteStatus == 1)
                                continue;
                            if (_proDto.categoryID == 7333 || _proDto.categoryID == 22300)//吊顶
                            {
                            }
                            else if (_proDto.categoryID == 3305 || _proDto.categoryID == 10110)
                            {
                                ceilLight.excludeList.Add(_proDto.gUID);
                            }
                            else
                            {
                                string[] _sizeArr = _proDto.realSize.Split(new char[] { '_' });
                                string[] _coordinateArr = _proDto.coordinate.Split(new char[] { '_' });
                                float _length = 0;
                                float _width = 0;
                                float _height = 0;
                                float _x = 0;
                                float _y = 0;
                                if (float.TryParse(_sizeArr[0], out _length) && float.TryParse(_sizeArr[1], out _width) && float.TryParse(_sizeArr[2], out _height)
                                    && float.TryParse(_coordinateArr[0], out _x) && float.TryParse(_coordinateArr[1], out _y))
                                {
                                    if (_height + _proDto.marginFloor * ShareMethods.currentProgramData.Scale >= ceilLight.marginFloor)
                                    {
                                        ceilLight.excludeList.Add(_proDto.gUID);
                                    }
                                }
                            }
                        }

                        roomDto.addLightList.Add(ceilLight);
                        ceilLight.saveDefJsonStr();
                    }
                }
            }
        }

        //没有大吊顶时创建区域灯光
        if (haveCeilProduct)
        {
            // A room without any large ceiling gets the grid of area lights instead.
            createDefCeilLinghtArea(roomDto);
        }
    }

    /// <summary>
    /// 创建默认区域性灯光
    /// </summary>
    /// <param name="roomDto"></param>
    private static void createDefCeilLinghtArea(RoomDto roomDto)
    {
        // Builds a grid from the distinct x and y values of the room's corner points and lights
        // each cell. A cell that no wall crosses gets one light, a cell split by a diagonal wall
        // gets two quarter-size lights, and a cell a wall passes through gets none. SetlightDto
        // then drops every light whose centre fails its ray test.
        int k = 0;
        int x = 0;
        int j = 0;

        //1、获取户型所有线段
        List<RoomWallDto> wallList = ShareMethods.shareMethods.getCurrentRoomAllWallData(roomDto);

        //2、将线段转换成数组
        Vector2[][] aaaa = new Vector2[wallList.Count][];
        // Each wall becomes a two-point array in list order. The indexers throw if an endpoint is
        // not in the table.
        foreach (var wall in wallList)
        {
            Vector2 v2_1 = allPointDic[wall.BeginPointGUID].MyV2();
            Vector2 v2_2 = allPointDic[wall.EndPointGUID].MyV2();
            aaaa[k] = new Vector2[] { v2_1, v2_2 };
            k++;
        }

        //3、获取户型所有拐点
        List<Vector2> allV2List = new List<Vector2>();//地面点
        // A room point counts as a corner when it is not collinear with the other endpoints of the
        // walls touching it, so points in the middle of a straight run are dropped. Each point
        // needs at least two touching walls, because tempArr[0] and tempArr[1] are read.
        foreach (var item in allPointDic)
        {
            if (roomDto.PointGUIDList.Contains(item.Value.gUID))//是本房间的
            {
                Vector2 v2 = item.Value.MyV2();
                List<Vector2> tempBag = new List<Vector2>();
                foreach (Vector2[] a in aaaa.ToList())
                {
                    if (a.Contains(v2))
                    {
                        if (a[0] != v2)
                        {
                            tempBag.Add(a[0]);
                        }
                        else if (a[1] != v2)
                        {
                            tempBag.Add(a[1]);
                        }
                    }
                }
                Vector2[] tempArr = tempBag.ToArray();
                if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(tempArr[0], tempArr[1], v2))
                    allV2List.Add(v2);
            }
        }

        //4、获取XY方向所有不重复点
        List<float> xAllNum = new List<float>();
        List<float> yAllNum = new List<float>();
        foreach (var v2 in allV2List)
        {
            // Duplicates are removed only by exact equality, so values that differ by any fraction
            // become separate grid lines.
            if (!xAllNum.Contains(v2.x))
                xAllNum.Add(v2.x);
            if (!yAllNum.Contains(v2.y))
                yAllNum.Add(v2.y);
        }
        xAllNum.Sort(floatMinSort);
        yAllNum.Sort(floatMinSort);

        //5、创建灯光坐标
        Vector2[][] allDotVector2Arr = new Vector2[xAllNum.Count][];
        k = 0;
        foreach (float x1 in xAllNum)
        {
            List<Vector2> tempBag = new List<Vector2>();
            foreach (float y1 in yAllNum)
            {
                tempBag.Add(new Vector2(x1, y1));
            }
            allDotVector2Arr[k] = tempBag.ToArray();
            k++;
        }

        //计算亮度
        float fangActual = (float)(DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(allV2List.ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum) + 0.01f;
        int ledBrightness = 0;
        if (fangActual <= 15)
            ledBrightness = 2;
        else
            ledBrightness = 1;

        //生成区域灯光
        k = 0;
        // Both loops stop one short of their dimension because every cell also reads index k+1 and
        // x+1.
        for (; k < allDotVector2Arr.Length - 1; k++)
        {
            x = 0;
            for (; x < allDotVector2Arr[k].Length - 1; x++)
            {
                List<Vector2> cubeDots = new List<Vector2>();//左手方向的小矩形点的集合
                List<Vector2[]> cubeLines = new List<Vector2[]>();//左手方向的小矩形线的集合
                cubeDots.Add(allDotVector2Arr[k][x]);
                cubeDots.Add(allDotVector2Arr[k][x + 1]);
                cubeDots.Add(allDotVector2Arr[k + 1][x]);
                cubeDots.Add(allDotVector2Arr[k + 1][x + 1]);

                cubeLines.Add(new Vector2[] { allDotVector2Arr[k][x], allDotVector2Arr[k][x + 1] });
                cubeLines.Add(new Vector2[] { allDotVector2Arr[k + 1][x], allDotVector2Arr[k + 1][x + 1] });
                cubeLines.Add(new Vector2[] { allDotVector2Arr[k][x], allDotVector2Arr[k + 1][x] });
                cubeLines.Add(new Vector2[] { allDotVector2Arr[k][x + 1], allDotVector2Arr[k + 1][x + 1] });

                //处理此线段与所有线段组成的所有可能性
                List<Vector2[]> allSortV2Arr = new List<Vector2[]>();
                bool canCalculation = true;
                j = 0;
                for (; j <= aaaa.Length - 1; j++)
                {
                    // A wall lying along a cell edge (both ends on cell corners, axis-aligned)
                    // does not affect the cell. Only a diagonal between opposite corners is
                    // handled here.
                    if (cubeDots.Contains(aaaa[j][0]) && cubeDots.Contains(aaaa[j][1]))//完全在小矩形内
                    {
                        if (aaaa[j][0].x == aaaa[j][1].x || aaaa[j][0].y == aaaa[j][1].y)//平行四边行
                        {
                        }
                        else
                        {
                            //斜线把小矩形分开
                            float lineheight = Vector2.Distance(allDotVector2Arr[k][x], allDotVector2Arr[k][x + 1]) / 2;
                            float linewidth = Vector2.Distance(allDotVector2Arr[k][x], allDotVector2Arr[k + 1][x]) / 2;

                            // A diagonal that touches corner [k][x] runs from low x, low y to high
                            // x, high y; the lights then go to the upper-left and lower-right
                            // quarters, one on each side of it. Otherwise it is the other
                            // diagonal, and they go to the lower-left and upper-right quarters.
                            // SetlightDto keeps only those whose centre passes its ray test.
                            if (aaaa[j].Contains(allDotVector2Arr[k][x]))
                            {
                                Vector2 tempV2 = new Vector2(allDotVector2Arr[k][x].x + linewidth / 2, allDotVector2Arr[k][x].y + lineheight / 2 + lineheight);
                                SetlightDto(roomDto, tempV2, lineheight, linewidth, ledBrightness);
                                Vector2 tempV2_1 = new Vector2(allDotVector2Arr[k][x].x + linewidth / 2 + linewidth, allDotVector2Arr[k][x].y + lineheight / 2);
                                SetlightDto(roomDto, tempV2_1, lineheight, linewidth, ledBrightness);
                            }
                            else
                            {
                                Vector2 tempV2 = new Vector2(allDotVector2Arr[k][x].x + linewidth / 2, allDotVector2Arr[k][x].y + lineheight / 2);
                                SetlightDto(roomDto, tempV2, lineheight, linewidth, ledBrightness);
                                Vector2 tempV2_1 = new Vector2(allDotVector2Arr[k][x].x + linewidth / 2 + linewidth, allDotVector2Arr[k][x].y + lineheight / 2 + lineheight);
                                SetlightDto(roomDto, tempV2_1, lineheight, linewidth, ledBrightness);
                            }
                            // One diagonal settles the cell, so no further walls are checked.
                            canCalculation = false;
                            break;
                        }
                    }
                    else
                    {
                        // For any other wall, its crossings with the four cell edges are
                        // collected, skipping edges that share an endpoint with the wall. Only
                        // results where GetIntersections returns 1 are counted.
                        List<Vector2> c = new List<Vector2>();//计算得到的内部线段交点
                        foreach (Vector2[] v22 in cubeLines)
                        {
                            if (v22.Contains(aaaa[j][0]) || v22.Contains(aaaa[j][1]))
                                continue;
                            Vector2 d = new Vector2();
                            int e = DrawRoomScript.drawRoomScript.shareMathD.GetIntersections(v22[0], v22[1], aaaa[j][0], aaaa[j][1], out d);
                            if (e == 1 && !c.Contains(d))//交点
                            {
                                bool f = true;//交点与小矩形顶点重合时作废
                                foreach (Vector2 v222 in cubeDots)
                                {
                                    if (v222.normalized == d.normalized)
                                        f = false;
                                }
                                if (f)
                                    c.Add(d);
                            }
                        }
                        if (c.Count > 0)
                        {
                            allSortV2Arr.Add(c.ToArray());
                        }
                    }
                }
                // A wall crossing any of the cell's edges leaves the whole cell without a light.
                if (allSortV2Arr.Count > 0)
                {
                    canCalculation = false;
                }

                if (canCalculation)
                {
                    // A clear cell gets one light at its centre with its full extents. A cell with
                    // its low corner at (0,0), 400 along x and 300 along y, is centred at
                    // (200,150).
                    float lineheight = Vector2.Distance(allDotVector2Arr[k][x], allDotVector2Arr[k][x + 1]);
                    float linewidth = Vector2.Distance(allDotVector2Arr[k][x], allDotVector2Arr[k + 1][x]);

                    Vector2 tempV2 = new Vector2(allDotVector2Arr[k][x].x + linewidth / 2, allDotVector2Arr[k][x].y + lineheight / 2);
                    SetlightDto(roomDto, tempV2, lineheight, linewidth, ledBrightness);
                }
            }
        }
    }

    /// <summary>
    /// 在房间内时创建区域灯光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="centerV2"></param>
    /// <param name="width"></param>
    /// <param name="length"></param>
    /// <param name="brightness"></param>
    private static void SetlightDto(RoomDto roomDto, Vector2 centerV2, float width, float length, int brightness)
    {
        // Nothing is created unless one of the two ray tests succeeds for the centre.
        if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, centerV2, allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, centerV2, allPointDic, allWallDic))
        {
            LightDto areaLight = ShareMethods.createDefaultWindowLight();
            areaLight.angleX = 0;
            areaLight.productGUID = System.Guid.NewGuid().ToString();
            areaLight.angle = 0;
            // The size multiplies each extent by 10 and subtracts 1000, truncated to int, with the
            // length argument first; in the callers that is the cell's x extent. A cell 400 along
            // x and 300 along y gives "3000_2000".
            areaLight.size = (int)(length * 10f - 1000f) + "_" + (int)(width * 10f - 1000f);
            areaLight.coordinate = centerV2.x + "_" + centerV2.y;
            // The light hangs 50 below returnRoomHeight × 1000, with angle 0 because grid cells
            // are axis-aligned.
            areaLight.marginFloor = ShareMethods.returnRoomHeight(roomDto) * 1000 - 50;
            areaLight.brightness = brightness;
            areaLight.excludeList = new List<string>();
            // The exclude list follows the same rule as for large-ceiling lights, measured against
            // this light's height.
            foreach (var _productGUID in roomDto.RoomProductDtoGUIDList)
            {
                RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(_productGUID);
                if (_proDto == null || _proDto.DeleteStatus == 1)
                    continue;
                if (_proDto.categoryID == 7333 || _proDto.categoryID == 22300)//吊顶
                {
                }
                else if (_proDto.categoryID == 3305 || _proDto.categoryID == 10110)
                {
                    areaLight.excludeList.Add(_proDto.gUID);
                }
                else
                {
                    string[] _sizeArr = _proDto.realSize.Split(new char[] { '_' });
                    string[] _coordinateArr = _proDto.coordinate.Split(new char[] { '_' });
                    float _length = 0;
                    float _width = 0;
                    float _height = 0;
                    float _x = 0;
                    float _y = 0;
                    if (float.TryParse(_sizeArr[0], out _length) && float.TryParse(_sizeArr[1], out _width) && float.TryParse(_sizeArr[2], out _height)
                        && float.TryParse(_coordinateArr[0], out _x) && float.TryParse(_coordinateArr[1], out _y))
                    {
                        if (_height + _proDto.marginFloor * ShareMethods.currentProgramData.Scale >= areaLight.marginFloor)
                        {
                            areaLight.excludeList.Add(_proDto.gUID);
                        }
                    }
                }
            }

            roomDto.addLightList.Add(areaLight);
            areaLight.saveDefJsonStr();
        }
    }

    /// <summary>
    /// 家用创建地面产品补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="allDiaoDing"></param>
    /// <param name="allWinPoint"></param>
    /// <param name="zaoXingQiang"></param>
    private static void createProLight_Home(RoomDto roomDto, List<RoomProductDto> allDiaoDing, List<Vector2> allWinPoint, out Dictionary<string, List<RoomProductDto>> zaoXingQiang)
    {
        // The dictionary is created empty, and nothing in this method adds to it.
        zaoXingQiang = new Dictionary<string, List<RoomProductDto>>();
        foreach (var productGUID in roomDto.RoomProductDtoGUIDList)
        {
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(productGUID);
            if (proDto == null || proDto.DeleteStatus == 1)
                continue;
            string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
            string[] coordinateArr = proDto.coordinate.Split(new char[] { '_' });
            float length = 0;
            float width = 0;
            float height = 0;
            float localX = 0;
            float localY = 0;
            // Size parts 0 to 2 and coordinate parts 0 and 1 must all parse. Products that fail
            // are skipped, while strings with fewer parts throw and end the stage.
            if (float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height)
                && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY))
            {
                HouseGroupProduct pGroupSave = null;
                HouseGroupProduct gGroupSave = null;
                GroupController.Instance.GetProductInGroupAndLevel1Group(proDto.gUID, out pGroupSave, out gGroupSave);
                // For a product inside a group, the stored coordinate is replaced by the x and y
                // of its scene object's position in houseAnchor's local space.
                if (pGroupSave != null && gGroupSave != null)
                {
                    GameObject targetobj = ShareMethods.GetProductGObj(proDto.gUID);
                    if (targetobj != null)
                    {
                        Vector3 pos = GlobalObject.houseAnchor.transform.InverseTransformPoint(targetobj.transform.position);
                        localX = pos.x;
                        localY = pos.y;
                    }
                }

                // A product whose category string is in the cached list gets no light here.
                if (zaoXingQiangCategorys.Contains(proDto.categoryID + string.Empty))//属于造型墙
                    continue;
                // Categories 3305 and 10110 get a light 50 below the product's underside, from the
                // scaled floor margin minus the height. This light uses the stored coordinate, not
                // the group-adjusted one.
                if (proDto.categoryID == 3305 || proDto.categoryID == 10110)//自由构型
                {
                    LightDto window = ShareMethods.createDefaultXiDingDengSheDeng_Home((float)(proDto.marginFloor * ShareMethods.currentProgramData.Scale - height - 50));
                    window.productGUID = System.Guid.NewGuid().ToString();
                    window.coordinate = proDto.coordinate;
                    roomDto.addLightList.Add(window);
                    window.saveDefJsonStr();
                }
                else if (proDto.categoryID != 1075 && proDto.categoryID != 1080 && proDto.categoryID != 1085 && proDto.categoryID != 7350 && proDto.categoryID != 1120 && proDto.categoryID != 1020
                    && proDto.categoryID != 1025 && proDto.categoryID != 1030 && proDto.categoryID != 22390 && proDto.categoryID != 7341 && proDto.categoryID != 1165 && proDto.categoryID != 1170 && proDto.categoryID != 7349 && proDto.categoryID != 10030 && proDto.categoryID != 10040 && proDto.categoryID != 10140 && !ShareMethods.shareMethods.isOnlyCreateIn3D(proDto.categoryID) && !DrawRoomScript.drawRoomScript.floorShiPinCategorys.Contains(proDto.categoryID + string.Empty))
                {
                    bool isLight = true;
                    // Products closer than 300 to any window centre recorded by the window stage
                    // get no light.
                    foreach (var item in allWinPoint)
                    {
                        if (Vector2.Distance(item, new Vector2(localX, localY)) < 300)
                        {
                            isLight = false;
                            break;
                        }
                    }

                    // Only products under 1500 tall are lit, chosen by footprint in units of
                    // 1000². Below 1 (800 × 600 gives 0.48) they get a point light at 2200, and
                    // above 1.5 (1600 × 1000 gives 1.6) a 500 × 500 panel of brightness 6. Between
                    // 1 and 1.5 they get nothing.
                    if (height < 1500 && isLight)
                    {
                        if (length / 1000 * (width / 1000) < 1)
                        {
                            LightDto lightDto = ShareMethods.createDefaultXiDingDengSheDeng_Home(2200);
                            lightDto.productGUID = System.Guid.NewGuid().ToString();
                            lightDto.coordinate = localX + "_" + localY;
                            roomDto.addLightList.Add(lightDto);
                            lightDto.saveDefJsonStr();
                        }
                        else if (length / 1000 * (width / 1000) > 1.5)
                        {
                            LightDto lightDto = ShareMethods.createDefaultWindowLight();
                            lightDto.angleX = 0;
                            lightDto.productGUID = System.Guid.NewGuid().ToString();
                            lightDto.angle = 0;
                            lightDto.size = "500_500";
                            lightDto.brightness = 6;
                            lightDto.coordinate = localX + "_" + localY;
                            // The panel starts 100 below the room height. It then drops to 100
                            // below the underside of the first ceiling for which
                            // TriangleInPolygonOuterOther returns false at the product's position.
                            lightDto.marginFloor = ShareMethods.returnRoomHeight(roomDto) * 1000 - 100;
                            if (allDiaoDing.Count > 0)
                            {
                                foreach (var item in allDiaoDing)
                                {
                                    string[] sizeArr = item.realSize.Split(new char[] { '_' });
                                    string[] diaoDingCoordinateArr = item.coordinate.Split(new char[] { '_' });
                                    float _length = 0;
                                    float _width = 0;
                                    float _height = 0;
                                    float _localX = 0;
                                    float _localY = 0;
                                    if (float.TryParse(sizeArr[0], out _length) && float.TryParse(sizeArr[1], out _width) && float.TryParse(sizeArr[2], out _height)
                                        && float.TryParse(diaoDingCoordinateArr[0], out _localX) && float.TryParse(diaoDingCoordinateArr[1], out _localY))
                                    {
                                        List<Vector2> diaodingDao = new List<Vector2>();
                                        // The ceiling's corners are offset by half its size
                                        // divided by 10, the size-to-coordinate factor used
                                        // throughout this class.
                                        diaodingDao.Add(new Vector2(_localX - _length / 10f / 2, _localY - _width / 10f / 2));
                                        diaodingDao.Add(new Vector2(_localX + _length / 10f / 2, _localY - _width / 10f / 2));
                                        diaodingDao.Add(new Vector2(_localX - _length / 10f / 2, _localY + _width / 10f / 2));
                                        diaodingDao.Add(new Vector2(_localX + _length / 10f / 2, _localY + _width / 10f / 2));
                                        if (!DrawRoomScript.drawRoomScript.shareMathD.TriangleInPolygonOuterOther(diaodingDao, new Vector2(localX, localY)))
                                        {
                                            lightDto.marginFloor = item.marginFloor * ShareMethods.currentProgramData.Scale - _height - 100;
                                            break;
                                        }
                                    }
                                }
                            }
                            roomDto.addLightList.Add(lightDto);
                            lightDto.saveDefJsonStr();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 家用创建墙面产品补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="zaoXingQiang"></param>
    /// <param name="mainLight"></param>
    /// <param name="roomArea"></param>
    private static void createWallLight_Home(RoomDto roomDto, Dictionary<string, List<RoomProductDto>> zaoXingQiang, RoomWallWindowDto mainLight, double roomArea)
    {
        // Lights the plain stretches of walls. Each wall is split into segments free of the
        // products listed for it in zaoXingQiang and of its openings. Evenly spaced wall lights
        // are then placed along each segment, except where furniture stands below.
        List<string> wallGUIDCheck = new List<string>();
        foreach (var wallGUID in roomDto.WallGUIDList)
        {
            // wallGUIDCheck stops a GUID that appears twice in the room's list from being handled
            // twice.
            if (wallGUIDCheck.Contains(wallGUID))
                continue;
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(wallGUID))
                rawWall = allWallDic[wallGUID];
            if (rawWall == null || rawWall.DeleteStatus == 1)
                continue;

            RoomPointDto beginPoint = null;
            if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                beginPoint = allPointDic[rawWall.BeginPointGUID];
            RoomPointDto endPoint = null;
            if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                endPoint = allPointDic[rawWall.EndPointGUID];
            if (beginPoint == null || endPoint == null)
                continue;

            //排除过短墙体
            if (rawWall.WallLength() < 100)
                continue;

            //此墙是否有窗口
            bool isWin = false;
            // One live window excludes the whole wall. WallWindowList must not be null here.
            foreach (var win in rawWall.WallWindowList)
            {
                if (win != null && win.DeleteStatus == 0)
                {
                    isWin = true;
                    break;
                }
            }
            if (isWin)
                continue;
            wallGUIDCheck.Add(wallGUID);

            List<homeTempWall> tempWallList = new List<homeTempWall>();
            if (zaoXingQiang.ContainsKey(wallGUID))
            {
                List<RoomProductDto> localList = zaoXingQiang[wallGUID];
                // Products are ordered by marginLeft ascending with a swap sort, which reorders
                // the list stored in the dictionary itself.
                for (int i = 0; i < localList.Count; i++)
                {
                    for (int j = i + 1; j < localList.Count; j++)
                    {
                        if (localList[i].marginLeft > localList[j].marginLeft)
                        {
                            RoomProductDto tempRoom = localList[i];
                            localList[i] = localList[j];
                            localList[j] = tempRoom;
                        }
                    }
                }

                // tempBeginPoint marks the start of the next free segment and moves past each
                // product in turn.
                Vector2 tempBeginPoint = beginPoint.MyV2();
                for (int i = 0; i < localList.Count; i++)
                {
                    RoomProductDto proDto = localList[i];
                    string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
                    string[] coordinateArr = proDto.coordinate.Split(new char[] { '_' });
                    float length = 0;
                    float width = 0;
                    float height = 0;
                    float localX = 0;
                    float localY = 0;
                    if (float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height)
                        && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY))
                    {
                        // marginLeft minus half the length (length / 2 / 10, in coordinate units)
                        // is where the product starts along the wall, and the free stretch before
                        // it is kept only when longer than 100. Example: a wall from (0,0) to
                        // (1000,0) and a product with marginLeft 500 and length 2000 give the
                        // segment (0,0)–(400,0); the next start is (600,0), and the tail
                        // (600,0)–(1000,0) follows the last product.
                        if (proDto.marginLeft - length / 2 / 10f > 0)
                        {
                            Vector2 tempEndPoint = Vector2.MoveTowards(beginPoint.MyV2(), endPoint.MyV2(), (float)(proDto.marginLeft - length / 2 / 10f));
                            if (Vector2.Distance(tempBeginPoint, tempEndPoint) > 100)
                            {
                                tempWallList.Add(new homeTempWall(tempBeginPoint, tempEndPoint));
                            }
                        }

                        tempBeginPoint = Vector2.MoveTowards(beginPoint.MyV2(), endPoint.MyV2(), (float)(proDto.marginLeft + length / 2 / 10f));

                        // Once the next start is no longer on the wall, the remaining products are
                        // ignored and no tail segment is added.
                        if (!DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(beginPoint.MyV2(), endPoint.MyV2(), tempBeginPoint))
                            break;
                    }

                    // The tail runs from the last start to the wall's end point. It is added on
                    // the last product even when that product's size failed to parse, starting
                    // from the previous start.
                    if (i == localList.Count - 1)
                    {
                        tempWallList.Add(new homeTempWall(tempBeginPoint, endPoint.MyV2()));
                    }
                }
            }
            else
            {
                // A wall with no listed products forms a single free segment.
                tempWallList.Add(new homeTempWall(beginPoint.MyV2(), endPoint.MyV2()));
            }

            if (tempWallList.Count > 0)
            {
                List<MyDoorWinInWall> doorAndWin = null;
                // Only walls with doors or holes are cut further. GetDoorWinListByWall then
                // returns their doors, windows and holes together.
                if (rawWall.WallDoorList != null && rawWall.WallDoorList.Count > 0 || rawWall.WallHoleList != null && rawWall.WallHoleList.Count > 0)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 5  ", false);
                    CHouse3D.cHouse3D.GetDoorWinListByWall(rawWall, out doorAndWin, true);
                    // The loop walks a copy so tempWallList can lose and gain segments during it.
                    // Pieces added during the loop are not cut again.
                    List<homeTempWall> removedTempWallList = new List<homeTempWall>(tempWallList);//被截取下来的碎片
                    for (int i = 0; i < removedTempWallList.Count; i++)
                    {
                        //要做缺口的两点
                        Vector2 holeP1 = removedTempWallList[i].p1;
                        Vector2 holeP2 = removedTempWallList[i].p2;
                        // tempBeginkv2 is the start of the next piece within segment i.
                        Vector2 tempBeginkv2 = removedTempWallList[i].p1;
                        bool isCut = false;//是否截取了此线段,如果未截取，则不产生线段
                        foreach (var doorWinModel in doorAndWin)
                        {
                            Vector2 centerV2 = Vector2.zero;
                            string[] sizeArr = null;
                            // The width stays 0 when the size cannot be parsed, so that opening
                            // only splits the segment at its centre.
                            float width = 0;
                            if (doorWinModel._myDoor != null)
                            {
                                centerV2 = getDoorWinHoelV2(doorWinModel._myDoor, null, null);
                                sizeArr = doorWinModel._myDoor.realSize.Split(new char[] { '_' });
                                if (sizeArr.Length > 1 && float.TryParse(sizeArr[0], out width))
                                {
                                }
                            }
                            else if (doorWinModel._myWin != null)
                            {
                                centerV2 = getDoorWinHoelV2(null, doorWinModel._myWin, null);
                                sizeArr = doorWinModel._myWin.realSize.Split(new char[] { '_' });
                                if (sizeArr.Length > 1 && float.TryParse(sizeArr[0], out width))
                                {
                                }
                            }
                            else if (doorWinModel._myHole != null)
                            {
                                centerV2 = getDoorWinHoelV2(null, null, doorWinModel._myHole);
                                sizeArr = doorWinModel._myHole.realSize.Split(new char[] { '_' });
                                if (sizeArr.Length > 1 && float.TryParse(sizeArr[0], out width))
                                {
                                }
                            }

                            // An opening whose centre lies on the segment replaces it with the
                            // piece ending half the opening width (width / 2 / 10) before that
                            // centre, kept only when longer than 100. The next piece then starts
                            // half the width past the centre.
                            if (DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(holeP1, holeP2, centerV2))
                            {
                                isCut = true;
                                tempWallList.Remove(removedTempWallList[i]);
                                float pointDis = Vector2.Distance(tempBeginkv2, centerV2) - width / 2 / 10f;
                                if (pointDis > 100)
                                {
                                    tempWallList.Add(new homeTempWall(tempBeginkv2, Vector2.MoveTowards(tempBeginkv2, centerV2, pointDis)));
                                }
                                tempBeginkv2 = Vector2.MoveTowards(holeP1, holeP2, Vector2.Distance(holeP1, centerV2) + width / 2 / 10f);
                            }
                            // After the last opening, a segment that was cut gets its remaining
                            // piece up to its end point, with no minimum length.
                            if (doorWinModel == doorAndWin[doorAndWin.Count - 1])
                            {
                                if (isCut)
                                    tempWallList.Add(new homeTempWall(tempBeginkv2, holeP2));
                            }
                        }
                    }
                }
            }

            foreach (var tempWall in tempWallList)
            {
                float wallWidth = Vector2.Distance(tempWall.p1, tempWall.p2);
                // Each segment gets splitNum lights spaced length / (splitNum + 1) apart. A 430
                // segment gives 4 lights 86 apart, and segments under 50 round to 0 and get none.
                int splitNum = Mathf.RoundToInt(wallWidth / 100f);
                // getp with offsets 25 and 5 gives the line the lights sit on and the line they
                // aim at. The ray test on the midpoint of the first two entries picks entries 0
                // and 1 or entries 3 and 2, so both lines come from the side the test accepts.
                Vector2[] v2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(tempWall.p1, tempWall.p2, 25);//25为   第一步打光坐标
                Vector2[] v2Arr_1 = DrawRoomScript.drawRoomScript.shareMathD.getp(tempWall.p1, tempWall.p2, 5);
                Vector2 finalV2_1 = Vector2.zero;
                Vector2 finalV2_2 = Vector2.zero;
                Vector2 preV2_1 = Vector2.zero;
                Vector2 preV2_2 = Vector2.zero;
                if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(v2Arr[0], v2Arr[1]), allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(v2Arr[0], v2Arr[1]), allPointDic, allWallDic))
                {
                    finalV2_1 = v2Arr[0];
                    finalV2_2 = v2Arr[1];
                    preV2_1 = v2Arr_1[0];
                    preV2_2 = v2Arr_1[1];
                }
                else
                {
                    finalV2_1 = v2Arr[3];
                    finalV2_2 = v2Arr[2];
                    preV2_1 = v2Arr_1[3];
                    preV2_2 = v2Arr_1[2];
                }
                for (int i = 0; i < splitNum; i++)
                {
                    Vector2 pos = Vector2.MoveTowards(finalV2_1, finalV2_2, wallWidth / (splitNum + 1) * (i + 1));
                    Vector2 controlPos = Vector2.MoveTowards(preV2_1, preV2_2, wallWidth / (splitNum + 1) * (i + 1));

                    //检测覆盖区域//是否在家具上
                    bool canBeArea = true;
                    // A downward ray of length 5, cast from room height in scene units, finds the
                    // objects beneath the spot.
                    RaycastHit[] hits = Physics.RaycastAll(new Vector3(pos.x / ShareMethods.exceptNum, ShareMethods.returnRoomHeight(roomDto), pos.y / ShareMethods.exceptNum), Vector3.down, 5);
                    if (hits.Length > 0)
                    {
                        foreach (RaycastHit hit in hits)
                        {
                            if (hit.transform.CompareTag("Furniture"))
                            {
                                FurnitureInfo3D nameScript = hit.transform.GetComponent<FurnitureInfo3D>();
                                // The spot is rejected when a hit tagged Furniture, whose sort is
                                // not one of the three default ceiling or ceiling-lamp sorts, has
                                // a MeshCollider whose bounds, taken as a box, contain the point
                                // at scene height 2.2 above the spot.
                                if (nameScript != null && nameScript.myProSort != ProduceSortList.defaultDiaoDing && nameScript.myProSort != ProduceSortList.defaultDiaoDengID && nameScript.myProSort != ProduceSortList.defaultXiDingDengID)
                                {
                                    Vector3 gR = new Vector3(pos.x / ShareMethods.exceptNum, 2.2f, pos.y / ShareMethods.exceptNum);
                                    MeshCollider _collider = hit.transform.GetComponent<MeshCollider>();
                                    if (_collider != null)
                                    {
                                        GameObject obj = hit.transform.gameObject;
                                        Dest.Math.Box3 box = new Dest.Math.Box3(new Dest.Math.AAB3(_collider.bounds.min, _collider.bounds.max));
                                        bool isInside = box.Contains(gR);
                                        if (isInside)
                                        {
                                            canBeArea = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (canBeArea)
                    {
                        LightDto tempBeginOrDelLight = ShareMethods.createDefaultZaoXingQiangSheDeng_Home(2200);//这个是亮度与高度
                        // Brightness is 600 with a main window, otherwise 2500 for rooms larger
                        // than 30 and 800 for the rest. targetPointion aims each light at the
                        // matching point on the inner line.
                        if (mainLight != null)
                        {
                            tempBeginOrDelLight.brightness = 600;
                        }
                        else if (roomArea > 30)
                        {
                            tempBeginOrDelLight.brightness = 2500;
                        }
                        else
                        {
                            tempBeginOrDelLight.brightness = 800;
                        }
                        tempBeginOrDelLight.productGUID = System.Guid.NewGuid().ToString();
                        tempBeginOrDelLight.coordinate = pos.x + "_" + pos.y;
                        tempBeginOrDelLight.targetPointion = controlPos.x + "_" + controlPos.y;
                        roomDto.addLightList.Add(tempBeginOrDelLight);
                        tempBeginOrDelLight.saveDefJsonStr();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 创建办公默认的光效
    /// </summary>
    /// <param name="roomDto"></param>
    public static void setDefaultByOffice(RoomDto roomDto)
    {
        // The office path does not rebuild the wall and point tables. It works from the room's own
        // data and the program's product list.
        if (roomDto == null)
            return;
        if (roomDto.addLightList == null)
            roomDto.addLightList = new List<LightDto>();
        roomDto.addLightList.Clear();


        float roomHeight = 0;
        // max and min from GetRoomMaxLengthAndWidth are always laid along x and y respectively
        // around this centre.
        Vector2 pos = ShareMethods.GetRoomCenter(roomDto, out roomHeight);//获取户型的高和中心坐标

        float max = 0;
        float min = 0;
        ShareMethods.GetRoomMaxLengthAndWidth(roomDto, out max, out min);

        // Room height converted with a factor of 1000 and rounded up. It bounds the grid light
        // height below.
        int height = Mathf.CeilToInt(ShareMethods.returnRoomHeight(roomDto) * 1000);//房间高度

        List<Vector2> dotList = new List<Vector2> { };//所有打光点

        float maxItemHeight = 185.7f;//每盏灯光覆盖的最大半径
        // The grid starts 100 inside the left and top edges: x grows from startX and y falls from
        // startY.
        float startX = pos.x - max / 2 + 100;
        float startY = pos.y + min / 2 - 100;

        int maxNum = 0;//每行灯光数量
        int maxNumHeight = 0;//每列灯光数量
        float maxBetweenWidth = 0;//startX偏移值
        float maxBetweenHeight = 0;//startY偏移值

        // Lights per row: with more than 250 usable (max − 200) there are ceil(usable / 185.7)
        // lights, always at least 2, spread end to end. Example: max 1000 gives 800 usable,
        // ceil(4.31) = 5 lights 200 apart, at −400, −200, 0, 200 and 400 from the centre. From 100
        // to 250 usable there are two lights at the ends, and below 100 one at the centre.
        if (max - 200 >= 250)
        {
            maxNum = Mathf.CeilToInt((max - 200) / maxItemHeight);
            maxBetweenWidth = (max - 200) / (maxNum - 1);//求出可用的值除以几盏灯的平均值
        }
        else if (max - 200 >= 100)
        {
            maxNum = 2;
            maxBetweenWidth = max - 200;
        }
        else
        {
            maxNum = 1;
            maxBetweenWidth = 0;
            startX = pos.x;
        }
        // Columns follow the same rule, using min along y.
        if (min - 200 >= 250)
        {
            maxNumHeight = Mathf.CeilToInt((min - 200) / maxItemHeight);
            maxBetweenHeight = (min - 200) / (maxNumHeight - 1);
        }
        else if (min - 200 >= 100)
        {
            maxNumHeight = 2;
            maxBetweenHeight = min - 200;
        }
        else
        {
            maxNumHeight = 1;
            maxBetweenHeight = 0;
            startY = pos.y;
        }


        List<RoomProductDto> diaodingList = new List<RoomProductDto>();
        // Light height starts 250 below the room height and drops to the lowest ceiling underside
        // found. A room height of 2800 starts it at 2550, and a ceiling whose scaled margin is
        // 2800 with thickness 400 lowers it to 2400.
        int minMargin = height - 250;
        foreach (var productGUID in roomDto.RoomProductDtoGUIDList)
        {
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(productGUID);
            if (proDto == null || proDto.DeleteStatus == 1)
                continue;
            if (proDto.categoryID == 7333 || proDto.categoryID == 22300)//吊顶
            {
                string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
                string[] coordinateArr = proDto.coordinate.Split(new char[] { '_' });
                float length = 0;
                float width = 0;
                float height1 = 0;
                float localX = 0;
                float localY = 0;
                if (float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height1)
                    && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY))
                {
                    if (minMargin > proDto.marginFloor * ShareMethods.currentProgramData.Scale - height1)
                        minMargin = (int)(proDto.marginFloor * ShareMethods.currentProgramData.Scale - height1);
                    diaodingList.Add(proDto);
                }
            }
        }

        // jishi and jishiY walk the grid, and jishiY returns to startY after each column.
        float jishi = startX;
        float jishiY = startY;
        //创建所有打光点
        for (int i = 0; i < maxNum; i++)
        {
            for (int j = 0; j < maxNumHeight; j++)
            {
                // Each grid point gets one light from createDefaultBuGuang at minMargin.
                LightDto lightDto = ShareMethods.createDefaultBuGuang(minMargin);
                lightDto.productGUID = System.Guid.NewGuid().ToString();//关联产品GUID随机
                lightDto.coordinate = jishi + "_" + jishiY;
                jishiY -= maxBetweenHeight;
                roomDto.addLightList.Add(lightDto);
                lightDto.saveDefJsonStr();
            }
            jishiY = startY;
            jishi += maxBetweenWidth;
        }



        // Two passes run over every program product that is live and whose RoomDtoGuid contains
        // this room's GUID. The first adds floor-product lights 50 below minMargin; the second
        // adds wall lights, for category 7010 only.
        foreach (var proDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (proDto == null || proDto.DeleteStatus == 1 || !proDto.RoomDtoGuid.Contains(roomDto.gUID))
                continue;
            //地面产品点光源
            createFloorProDefLight_Office(proDto, roomDto, minMargin - 50);
        }

        foreach (var proDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (proDto == null || proDto.DeleteStatus == 1 || !proDto.RoomDtoGuid.Contains(roomDto.gUID))
                continue;
            //墙面产品点光源
            int categoryID = proDto.categoryID;
            switch (categoryID)
            {
                case 7010://造型墙
                    createWallProDefLight_Office(proDto, roomDto, minMargin - 50);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 办公创建地面产品默认光效
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createFloorProDefLight_Office(RoomProductDto proDto, RoomDto roomDto, int roomHeight)
    {
        // An empty realSize is replaced by originalSize on the product itself before parsing.
        if (string.IsNullOrEmpty(proDto.realSize))
            proDto.realSize = proDto.originalSize;
        // Products without three size parts or two coordinate parts get no light.
        if (proDto.realSize.Split(new char[] { '_' }).Length < 3)//长宽高
            return;
        if (proDto.coordinate.Split(new char[] { '_' }).Length < 2)//坐标
            return;
        string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
        string[] coordinateArr = proDto.coordinate.Split(new char[] { '_' });
        float length = 0;
        float width = 0;
        float height = 0;
        float localX = 0;
        float localY = 0;
        if (float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height)
            && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY))
        {
            HouseGroupProduct pGroupSave = null;
            HouseGroupProduct gGroupSave = null;
            GroupController.Instance.GetProductInGroupAndLevel1Group(proDto.gUID, out pGroupSave, out gGroupSave);
            // Grouped products take their scene position relative to houseAnchor, as in the home
            // path.
            if (pGroupSave != null && gGroupSave != null)
            {
                GameObject targetobj = ShareMethods.GetProductGObj(proDto.gUID);
                if (targetobj != null)
                {
                    Vector3 pos = GlobalObject.houseAnchor.transform.InverseTransformPoint(targetobj.transform.position);
                    localX = pos.x;
                    localY = pos.y;
                }
            }
            // The category picks the layout: beds, sofas, tables, small tables and chairs, or
            // cabinets. A further group of large sofas also uses the single centre light, and any
            // other category gets none.
            switch (proDto.categoryID)
            {
                case 1160://圆床
                case (int)ProductCategoryIDList.Category_BED://双人床
                case 22400://方床
                case 22790:
                case 22840://方床
                    createBedDefLight_Office(proDto, roomDto, length, width, height, localX, localY, roomHeight);
                    break;
                case 9031://四人沙发
                case 9032://三人沙发
                case 9035://双人沙发
                case 1065://沙发
                case 8000://弧形沙发四人位
                case 22190://三人沙发
                case 22870://双人沙发
                    createSofaDefLight_Office(proDto, roomDto, length, width, height, localX, localY, roomHeight);
                    break;
                case 9024://方餐桌
                case 9025://圆餐桌
                case 9040://欧式餐桌2人
                case 9041://欧式餐桌4人
                case 9042://欧式餐桌6人
                case 9043://欧式餐桌8人
                case 9044://欧式餐桌10人
                case 1151://驯马桌
                case 1154://会议桌可带椅子
                case 1110://会议桌
                case 1135://书桌书台
                case 7340://圆形桌子可碰撞
                case 9019://办公操作台
                case 22200://方桌
                case 22350://办公桌
                case 22370://办公桌
                case 22380://椭圆办公桌
                case 22430://办公桌
                case 22460://办公桌
                case 22500://不规则餐桌
                case 22520://方桌
                case 22530://方桌
                case 22540://圆餐桌点
                case 22550://椭圆办公桌
                case 22560://办公桌
                case 22630://会议桌
                case 22740://三角凳
                case 22760://办公桌
                case 22780://办公桌
                case 22810://会议桌
                    createTableDefLight_Office(proDto, roomDto, length, width, height, localX, localY, roomHeight);
                    break;
                case 9027://茶桌
                case 1020://茶几
                case 1030://休闲圆桌
                case 1070://休闲椅
                case 1080://会客茶几
                case 1085://广场桌
                case 1120://会客椅
                case 1165://休闲桌
                case 9001://矩形办公桌
                case 10080:
                case 22490://家具_茶椅
                case 22880://三角茶几
                case 22960:
                    createTeaTableAndChairDefLight_Office(proDto, roomDto, length, width, height, localX, localY, roomHeight);
                    break;
                case 1075://电视柜
                case 22420://床头柜
                case 22970://矩形柜
                    createTVCabinetDefLight_Office(proDto, roomDto, length, width, height, localX, localY, roomHeight);
                    break;
                case 9036://厚圆角沙发转身
                case 9037://厚圆角沙发L型
                case 9038://厚圆角沙发90度组合
                case 9039://方形组合
                case 1156://弧形拼接沙发
                case 1158://拐角沙发
                case 1045://沙发
                case 1095://沙发
                case 1115://双人沙发
                case 1145://沙发
                case 1180://L型沙发
                case 22360://沙发
                case 22470://办公桌
                case 22580://沙发
                case 22590://沙发
                case 22600://沙发
                case 22610://沙发
                case 22620://沙发
                case 22680://沙发
                case 22860:
                case 22910://沙发
                case 22920://沙发
                    createTeaTableAndChairDefLight_Office(proDto, roomDto, length, width, height, localX, localY, roomHeight);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 办公创建床点光源
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createBedDefLight_Office(RoomProductDto proDto, RoomDto roomDto, float length, float width, float height, float x, float y, int roomHeight)
    {
        // Points are laid out around the centre in the bed's own frame, then rotated about the
        // centre by the product angle. Offsets use size / 20, which is half the size after the
        // divide-by-10 size-to-coordinate factor.
        Vector2 centerV2 = new Vector2(x, y);
        Vector2 right = new Vector2(x, y + width / 20);
        Vector2 left = new Vector2(right.x - length / 20, right.y);
        Vector2 left2 = new Vector2(right.x + length / 20, right.y);
        Vector2 legt1 = new Vector2(x, y - width / 20);
        right = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, right, (float)proDto.angle);
        left = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, left, (float)proDto.angle);
        left2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, left2, (float)proDto.angle);
        legt1 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, legt1, (float)proDto.angle);

        // Beds at least 1500 long get two lights at the corners of the +y edge, and shorter beds
        // one at its midpoint. Every bed also gets one at the midpoint of the −y edge. A 2000 ×
        // 1800 bed at (0,0) with angle 0 gives (−100,90), (100,90) and (0,−90).
        if (length >= 1500)
        {
            LightDto lightDto1 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto1.productGUID = System.Guid.NewGuid().ToString();
            lightDto1.coordinate = left.x + "_" + left.y;
            roomDto.addLightList.Add(lightDto1);
            lightDto1.saveDefJsonStr();
            LightDto lightDto2 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto2.productGUID = System.Guid.NewGuid().ToString();
            lightDto2.coordinate = left2.x + "_" + left2.y;
            roomDto.addLightList.Add(lightDto2);
            lightDto2.saveDefJsonStr();
        }
        else
        {
            LightDto lightDto3 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto3.productGUID = System.Guid.NewGuid().ToString();
            lightDto3.coordinate = right.x + "_" + right.y;
            roomDto.addLightList.Add(lightDto3);
            lightDto3.saveDefJsonStr();
        }
        LightDto lightDto4 = ShareMethods.createDefaultTongDeng(roomHeight);
        lightDto4.productGUID = System.Guid.NewGuid().ToString();
        lightDto4.coordinate = legt1.x + "_" + legt1.y;
        roomDto.addLightList.Add(lightDto4);
        lightDto4.saveDefJsonStr();
    }

    /// <summary>
    /// 办公创建沙发点光源
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createSofaDefLight_Office(RoomProductDto proDto, RoomDto roomDto, float length, float width, float height, float x, float y, int roomHeight)
    {
        // Two points 60 either side of the centre on the +y edge, rotated with the product.
        Vector2 centerV2 = new Vector2(x, y);
        Vector2 right = new Vector2(centerV2.x - 60, centerV2.y + width / 20);
        Vector2 left = new Vector2(centerV2.x + 60, centerV2.y + width / 20);
        right = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, right, (float)proDto.angle);
        left = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, left, (float)proDto.angle);
        // Sofas at least 1200 long get the two edge lights, and every sofa gets a centre light. A
        // 2100 × 900 sofa at (0,0) with angle 0 gives (−60,45), (60,45) and (0,0).
        if (length >= 1200)
        {
            LightDto lightDto1 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto1.productGUID = System.Guid.NewGuid().ToString();
            lightDto1.coordinate = right.x + "_" + right.y;
            roomDto.addLightList.Add(lightDto1);
            lightDto1.saveDefJsonStr();
            LightDto lightDto2 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto2.productGUID = System.Guid.NewGuid().ToString();
            lightDto2.coordinate = left.x + "_" + left.y;
            roomDto.addLightList.Add(lightDto2);
            lightDto2.saveDefJsonStr();
        }
        LightDto lightDto = ShareMethods.createDefaultTongDeng(roomHeight);
        lightDto.productGUID = System.Guid.NewGuid().ToString();
        lightDto.coordinate = centerV2.x + "_" + centerV2.y;
        roomDto.addLightList.Add(lightDto);
        lightDto.saveDefJsonStr();
    }

    /// <summary>
    /// 办公创建桌子点光源
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createTableDefLight_Office(RoomProductDto proDto, RoomDto roomDto, float length, float width, float height, float x, float y, int roomHeight)
    {
        Vector2 centerV2 = new Vector2(x, y);
        // Tables with a side of 1500 or more get end points half the longer side away along that
        // axis. Those two lights are added only when length is at least 1200, so a deep table
        // shorter than 1200 gets neither. An 1800 × 900 table at (0,0) gives (−90,0) and (90,0).
        if (length >= 1500 || width >= 1500)
        {
            Vector2 end1 = Vector2.zero;
            Vector2 end2 = Vector2.zero;
            if (length > width)
            {
                end1 = new Vector2(centerV2.x - length / 20, centerV2.y);
                end2 = new Vector2(centerV2.x + length / 20, centerV2.y);
            }
            else
            {
                end1 = new Vector2(centerV2.x, centerV2.y + width / 20);
                end2 = new Vector2(centerV2.x, centerV2.y - width / 20);
            }
            end1 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, end1, (float)proDto.angle);
            end2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, end2, (float)proDto.angle);
            if (length >= 1200)
            {
                LightDto lightDto1 = ShareMethods.createDefaultTongDeng(roomHeight);
                lightDto1.productGUID = System.Guid.NewGuid().ToString();
                lightDto1.coordinate = end1.x + "_" + end1.y;
                roomDto.addLightList.Add(lightDto1);
                lightDto1.saveDefJsonStr();
                LightDto lightDto2 = ShareMethods.createDefaultTongDeng(roomHeight);
                lightDto2.productGUID = System.Guid.NewGuid().ToString();
                lightDto2.coordinate = end2.x + "_" + end2.y;
                roomDto.addLightList.Add(lightDto2);
                lightDto2.saveDefJsonStr();
            }
        }
        // Every table gets the centre light.
        LightDto lightDto3 = ShareMethods.createDefaultTongDeng(roomHeight);
        lightDto3.productGUID = System.Guid.NewGuid().ToString();
        lightDto3.coordinate = centerV2.x + "_" + centerV2.y;
        roomDto.addLightList.Add(lightDto3);
        lightDto3.saveDefJsonStr();
    }

    /// <summary>
    /// 办公创建茶几与椅子点光源
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createTeaTableAndChairDefLight_Office(RoomProductDto proDto, RoomDto roomDto, float length, float width, float height, float x, float y, int roomHeight)
    {
        // A single light over the product's position; size and angle play no part.
        Vector2 centerV2 = new Vector2(x, y);
        LightDto lightDto = ShareMethods.createDefaultTongDeng(roomHeight);
        lightDto.productGUID = System.Guid.NewGuid().ToString();
        lightDto.coordinate = centerV2.x + "_" + centerV2.y;
        roomDto.addLightList.Add(lightDto);
        lightDto.saveDefJsonStr();
    }

    /// <summary>
    /// 办公创建电视柜点光源
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createTVCabinetDefLight_Office(RoomProductDto proDto, RoomDto roomDto, float length, float width, float height, float x, float y, int roomHeight)
    {
        Vector2 centerV2 = new Vector2(x, y);
        Vector2 end1 = Vector2.zero;
        // end1 sits on the −y edge when the cabinet is longer than it is deep, otherwise on the +x
        // edge.
        if (length > width)
        {
            end1 = new Vector2(centerV2.x, centerV2.y - width / 20);
        }
        else
        {
            end1 = new Vector2(centerV2.x + length / 20, centerV2.y);
        }

        // Cabinets over 1500 on a side get two lights 60 either side of the centre along the
        // longer axis instead of end1, and smaller ones get one at end1. 1800 × 400 gives (−60,0)
        // and (60,0); 1200 × 400 gives (0,−20).
        if (length > 1500 || width > 1500)
        {
            Vector2 end2 = Vector2.zero;
            Vector2 end3 = Vector2.zero;
            if (length > width)
            {
                end2 = new Vector2(centerV2.x - 60, centerV2.y);
                end3 = new Vector2(centerV2.x + 60, centerV2.y);
            }
            else
            {
                end2 = new Vector2(centerV2.x, centerV2.y + 60);
                end3 = new Vector2(centerV2.x, centerV2.y - 60);
            }
            end2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, end2, (float)proDto.angle);
            end3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, end3, (float)proDto.angle);
            LightDto lightDto1 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto1.productGUID = System.Guid.NewGuid().ToString();
            lightDto1.coordinate = end2.x + "_" + end2.y;
            roomDto.addLightList.Add(lightDto1);
            lightDto1.saveDefJsonStr();
            LightDto lightDto3 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto3.productGUID = System.Guid.NewGuid().ToString();
            lightDto3.coordinate = end3.x + "_" + end3.y;
            roomDto.addLightList.Add(lightDto3);
            lightDto3.saveDefJsonStr();
        }
        else
        {
            end1 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, end1, (float)proDto.angle);
            LightDto lightDto2 = ShareMethods.createDefaultTongDeng(roomHeight);
            lightDto2.productGUID = System.Guid.NewGuid().ToString();
            lightDto2.coordinate = end1.x + "_" + end1.y;
            roomDto.addLightList.Add(lightDto2);
            lightDto2.saveDefJsonStr();
        }
    }

    /// <summary>
    /// 办公创建墙面产品默认光效
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomDto"></param>
    private static void createWallProDefLight_Office(RoomProductDto proDto, RoomDto roomDto, int roomHeight)
    {
        if (string.IsNullOrEmpty(proDto.realSize))
            proDto.realSize = proDto.originalSize;
        if (proDto.realSize.Split(new char[] { '_' }).Length < 3)//长宽高
            return;
        if (proDto.coordinate.Split(new char[] { '_' }).Length < 2)//坐标
            return;
        string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
        string[] coordinateArr = proDto.coordinate.Split(new char[] { '_' });
        float length = 0;
        float width = 0;
        float height = 0;
        float localX = 0;
        float localY = 0;
        // The floor margin is multiplied by 10 so it can be added to size values.
        float marginFloor = (float)proDto.marginFloor * 10;//离地高度
        // Only products whose top (margin plus height) lies above half the passed height get a
        // light.
        if (float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height)
           && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY) && marginFloor + height > roomHeight / 2)//顶部高于房间一半高度
        {
            double angle = proDto.angle;
            Vector2 centerV2 = new Vector2(localX, localY);
            Vector2 left = new Vector2(localX, localY - 60);
            Vector2 right = new Vector2(localX, localY + 60);
            // The light sits 400 above the product's top, capped at the passed height. Margin 1000
            // and height 1200 give 2600, which becomes 2500 when 2500 is passed.
            float height1 = marginFloor + height + 400;
            if (height1 > roomHeight)
                height1 = roomHeight;//房间高度
            left = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, left, (float)proDto.angle);
            right = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(centerV2, right, (float)proDto.angle);
            // Two candidates lie 60 either side along the product's rotated y axis. left is used
            // when TriangleInPolygonOuterOtherV2 returns false for it; otherwise right is used
            // without a check.
            if (!ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, left))
            {
                LightDto lightDto1 = ShareMethods.createDefaultSheDeng(Mathf.CeilToInt(height1));
                lightDto1.productGUID = System.Guid.NewGuid().ToString();
                lightDto1.coordinate = left.x + "_" + left.y;
                roomDto.addLightList.Add(lightDto1);
                lightDto1.saveDefJsonStr();
            }
            else
            {
                LightDto lightDto2 = ShareMethods.createDefaultSheDeng(Mathf.CeilToInt(height1));
                lightDto2.productGUID = System.Guid.NewGuid().ToString();
                lightDto2.coordinate = right.x + "_" + right.y;
                roomDto.addLightList.Add(lightDto2);
                lightDto2.saveDefJsonStr();
            }
        }
    }

    /// <summary>
    /// 胶合板设置默认灯光光效
    /// </summary>
    /// <param name="roomDto"></param>
    public static void setDefaultByPlywoodOrPaint(RoomDto roomDto, RenderLightPackage lightPackage)
    {

        if (roomDto == null)
            return;
        if (roomDto.addLightList == null)
            roomDto.addLightList = new List<LightDto>();
        roomDto.addLightList.Clear();


        //获取户室面积
        double roomArea = 0;
        // Room area from the room's point polygon, divided by exceptNum twice as in the home path.
        roomArea = roomArea = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ShareMethods.ReturnRoomPointDto(roomDto.PointGUIDList).ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum;

        //属性缓存
        if (CSencesController.Instance != null && zaoXingQiangCategorys != null && zaoXingQiangCategorys.Count == 0)
        {
            CSencesController.Instance.fnZaoXingQiangCategory(out zaoXingQiangCategorys);
        }
        if (allWallDic == null)
            allWallDic = new Dictionary<string, RoomWallDto>();
        allWallDic.Clear();
        if (allPointDic == null)
            allPointDic = new Dictionary<string, RoomPointDto>();
        allPointDic.Clear();

        // Same table rebuild as in the home path, for the same reason: every helper below reads
        // walls and points only through these tables.
        foreach (var item in ShareMethods.currentProgramData.WallList)
        {
            if (item == null || allWallDic.ContainsKey(item.gUID))
                continue;
            allWallDic.Add(item.gUID, item);
        }
        foreach (var item in ShareMethods.currentProgramData.PointList)
        {
            if (item == null || allPointDic.ContainsKey(item.gUID))
                continue;
            allPointDic.Add(item.gUID, item);
        }

        //设置成主采光窗(即最大的）
        RoomWallWindowDto mainLight = null;
        float mainLightArea = 0f;
        float mainLightDepth = 0f;
        // Sum over every parsable window of its width and height, each divided by exceptNum and
        // Scale, so it can be compared with roomArea.
        float windowAreaCalculation = 0;//计算窗户面积

        foreach (var wallGUID in roomDto.WallGUIDList)
        {
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(wallGUID))
                rawWall = allWallDic[wallGUID];
            if (rawWall == null || rawWall.DeleteStatus == 1)
                continue;

            RoomPointDto beginPoint = null;
            if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                beginPoint = allPointDic[rawWall.BeginPointGUID];
            RoomPointDto endPoint = null;
            if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                endPoint = allPointDic[rawWall.EndPointGUID];
            if (beginPoint == null || endPoint == null)
                continue;

            if (rawWall.WallWindowList != null && rawWall.WallWindowList.Count > 0)
            {
                foreach (var win in rawWall.WallWindowList)
                {
                    if (win == null || win.DeleteStatus == 1)
                        continue;
                    float curWinArea = 0f;
                    string[] sizeArr = win.realSize.Split(new char[] { '_' });
                    float width = 0f;
                    float depth = 0f;
                    if (sizeArr.Length == 3 && float.TryParse(sizeArr[0], out width) && float.TryParse(sizeArr[2], out depth))
                    {
                        windowAreaCalculation += (width / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale) * (depth / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale);
                        curWinArea = width * depth;
                        // The main window is chosen by the same rule as in the home path: largest
                        // area first, then greatest wall depth.
                        float winDepth = getWinDepth(roomDto, rawWall);
                        if (curWinArea > mainLightArea)
                        {
                            mainLightArea = curWinArea;
                            mainLight = win;
                            mainLightDepth = winDepth;
                        }
                        else if (curWinArea == mainLightArea && mainLightDepth < winDepth)
                        {
                            mainLightArea = curWinArea;
                            mainLight = win;
                            mainLightDepth = winDepth;
                        }
                    }
                }
            }
        }
        // When twice the total window area exceeds the room area, the window lights are halved.
        // Windows totalling 12 in a room of 20 give 24 > 20, so the factor is 0.5 and window
        // brightness becomes RoundToInt(2) = 2. The sun is always given 1.
        float lightFixNum = 1f;
        if (windowAreaCalculation > 0 && windowAreaCalculation * 2 > roomArea)
            lightFixNum = 0.5f;
        //主光源
        try
        {
            createSun_PlywoodOrPaint(roomDto, mainLight, 1f);
        }
        catch (System.Exception)
        {
        }

        //窗户补光
        bool addWinLight = false;
        // addWinLight stays false if the window stage throws, because the return value is never
        // assigned.
        try
        {
            addWinLight = createWindowLight_PlywoodOrPaint(roomDto, lightFixNum);
        }
        catch (System.Exception)
        {
        }

        //吊顶物体补光
        try
        {
            // Without any window light the ceiling stage raises its base brightness by one.
            createCeilLight_PlywoodOrPaint(roomDto, lightPackage, addWinLight);
        }
        catch (System.Exception)
        {
        }

        //地面产品补光
        try
        {
            createCellProLight_PlywoodOrPaint(roomDto);
        }
        catch (System.Exception)
        {
        }

        //墙面产品补光
        try
        {
            createWallProductLight_PlywoodOrPaint(roomDto);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// 单独创建主光源
    /// </summary>
    /// <param name="roomDto"></param>
    public static void UIAutoSetSun_PlywoodOrPaint(RoomDto roomDto)
    {
        //如果选中光源未设置位置，则使用方案默认，不为户型渲染时直接调用此接口
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            //创建主光源
            ShareMethods.currentProgramData.sunDto = new SunDto();
            // In home mode the sun is written to the program data, not to the room, at a fixed
            // distance along +x from the room centre.
            ShareMethods.currentProgramData.sunDto.GUID = System.Guid.NewGuid().ToString();
            ShareMethods.currentProgramData.sunDto.isOpen = true;
            ShareMethods.currentProgramData.sunDto.IsHome = false;
            ShareMethods.currentProgramData.sunDto.status = 1;
            ShareMethods.currentProgramData.sunDto.angle = 60;
            ShareMethods.currentProgramData.sunDto.marginFloor = 10000;
            ShareMethods.currentProgramData.sunDto.waiJing = 1;
            ShareMethods.currentProgramData.sunDto.SunBrightness = 2;
            ShareMethods.currentProgramData.sunDto.isTargetDirectionalSun = true;
            ShareMethods.currentProgramData.sunDto.rpsFileName = "RenderVR_43_PlywoodOrPaint.rps";
            ShareMethods.currentProgramData.sunDto.kNum = 5800;
            ShareMethods.currentProgramData.sunDto.r = 255;
            ShareMethods.currentProgramData.sunDto.g = 241;
            ShareMethods.currentProgramData.sunDto.b = 231;
            ShareMethods.currentProgramData.sunDto.isAutoSet = true;

            float roomHeight = 0;
            Vector2 pos = ShareMethods.GetRoomCenter(roomDto, out roomHeight);//获取户型的高和中心坐标
            GlobalObject.lightRange.transform.localPosition = new Vector3(pos.x / ShareMethods.exceptNum, -.01f, pos.y / ShareMethods.exceptNum);//渲染范围中心点
            // groundLight rounds the scaled height up to the next multiple of 15 strictly above
            // it: 2.8 gives 15, 31 gives 45 and 30 also gives 45.
            float groundLight = ((int)((roomHeight / ShareMethods.exceptNum / 15) + 1)) * 15;
            ShareMethods.currentProgramData.sunDto.coordinate = (pos.x + groundLight * ShareMethods.exceptNum) + "_" + pos.y;
        }
        else
        {//主光源是根据房间面积计算出来的所以每个户型都要计算

            //如果选中光源未设置位置，则使用该函数
            if (roomDto == null)
                return;
            // Outside home mode a null room does nothing. The main window is chosen by the same
            // rule as in the entry points, reading the tables as the last entry call left them.
            RoomWallWindowDto tempMainLightData = null;
            float tempMainLightArea = 0;
            float tempMainLightDepth = 0;
            foreach (var wallGUID in roomDto.WallGUIDList)
            {
                //获取户型墙
                RoomWallDto wallData = null;
                if (allWallDic.ContainsKey(wallGUID))
                    wallData = allWallDic[wallGUID];
                if (wallData == null || wallData.DeleteStatus == 1)
                    continue;

                //获取户型点
                RoomPointDto pointBeginData = null;
                if (allPointDic.ContainsKey(wallData.BeginPointGUID))
                    pointBeginData = allPointDic[wallData.BeginPointGUID];
                RoomPointDto pointEndData = null;
                if (allPointDic.ContainsKey(wallData.EndPointGUID))
                    pointEndData = allPointDic[wallData.EndPointGUID];
                if (pointBeginData == null || pointEndData == null)
                    continue;

                if (wallData.WallWindowList != null && wallData.WallWindowList.Count > 0)
                {
                    foreach (var win in wallData.WallWindowList)
                    {
                        if (win == null || win.DeleteStatus == 1)
                            continue;
                        float tempWinArea = 0f;
                        string[] sizeArr = win.realSize.Split(new char[] { '_' });
                        float width = 0f;
                        float depth = 0f;
                        if (sizeArr.Length == 3 && float.TryParse(sizeArr[0], out width) && float.TryParse(sizeArr[2], out depth))
                        {
                            tempWinArea = width * depth;
                            float winDepth = getWinDepth(roomDto, wallData);
                            if (tempWinArea > tempMainLightArea)
                            {
                                tempMainLightArea = tempWinArea;
                                tempMainLightData = win;
                                tempMainLightDepth = winDepth;
                            }
                            else if (tempWinArea == tempMainLightArea && tempMainLightDepth < winDepth)
                            {
                                tempMainLightArea = tempWinArea;
                                tempMainLightData = win;
                                tempMainLightDepth = winDepth;
                            }
                        }
                    }
                }
            }
            // The default factor of 1 applies, and the sun is written to roomDto.sunDto.
            createSun_PlywoodOrPaint(roomDto, tempMainLightData);
        }
    }

    /// <summary>
    /// 胶合板或涂料创建主光源
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="mainLight"></param>
    private static void createSun_PlywoodOrPaint(RoomDto roomDto, RoomWallWindowDto mainLight, float lightFixNum = 1)
    {
        //创建主光源
        roomDto.sunDto = new SunDto();
        // Fixed settings for the plywood/paint sun. Only the brightness (2 times the factor) and
        // the coordinate vary.
        roomDto.sunDto.GUID = System.Guid.NewGuid().ToString();
        roomDto.sunDto.isOpen = true;
        roomDto.sunDto.IsHome = false;
        roomDto.sunDto.status = 1;
        roomDto.sunDto.angle = 60;
        roomDto.sunDto.marginFloor = 10000;
        roomDto.sunDto.waiJing = 1;
        roomDto.sunDto.SunBrightness = 2f * lightFixNum;
        roomDto.sunDto.isTargetDirectionalSun = true;
        roomDto.sunDto.rpsFileName = "RenderVR_43_PlywoodOrPaint.rps";
        roomDto.sunDto.kNum = 5800;
        roomDto.sunDto.r = 255;
        roomDto.sunDto.g = 241;
        roomDto.sunDto.b = 231;
        roomDto.sunDto.isAutoSet = true;

        float roomHeight = 0;
        Vector2 pos = ShareMethods.GetRoomCenter(roomDto, out roomHeight);//获取户型的高和中心坐标
        GlobalObject.lightRange.transform.localPosition = new Vector3(pos.x / ShareMethods.exceptNum, -.01f, pos.y / ShareMethods.exceptNum);//渲染范围中心点
        // The default position lies groundLight × exceptNum along +x from the centre, with
        // groundLight computed as in UIAutoSetSun_PlywoodOrPaint.
        float groundLight = ((int)((roomHeight / ShareMethods.exceptNum / 15) + 1)) * 15;
        roomDto.sunDto.coordinate = (pos.x + groundLight * ShareMethods.exceptNum) + "_" + pos.y;
        if (mainLight != null)
        {
            RoomWallDto rawWall = null;
            if (allWallDic.ContainsKey(mainLight.wallGUID))
                rawWall = allWallDic[mainLight.wallGUID];
            if (rawWall != null)
            {
                RoomPointDto beginPoint = null;
                if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                    beginPoint = allPointDic[rawWall.BeginPointGUID];
                RoomPointDto endPoint = null;
                if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                    endPoint = allPointDic[rawWall.EndPointGUID];
                if (beginPoint != null && endPoint != null && beginPoint.DeleteStatus == 0 && endPoint.DeleteStatus == 0)
                {
                    Vector2 realMainLightCenterV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(beginPoint.MyV2(), endPoint.MyV2(), (float)mainLight.distanceFromStart);
                    Vector3 realMainLightCenterV3 = new Vector3(realMainLightCenterV2.x, realMainLightCenterV2.y, 0);
                    Vector3 oldLightVec = new Vector3(pos.x + (groundLight * ShareMethods.exceptNum), pos.y, 0);
                    float realTargetPointDis = Vector3.Distance(new Vector3(pos.x, pos.y, 0), oldLightVec);
                    float realLightPosDis = Vector3.Distance(new Vector3(pos.x, pos.y, 0), realMainLightCenterV3);
                    // As with the home sun, the result lies on the ray from the centre through the
                    // main window's centre, here groundLight × exceptNum from the centre.
                    Vector3 lightPos = Vector3.MoveTowards(realMainLightCenterV3, new Vector3(pos.x, pos.y, 0), realLightPosDis - realTargetPointDis);
                    roomDto.sunDto.coordinate = lightPos.x + "_" + lightPos.y;
                }
            }
        }
    }

    /// <summary>
    /// 胶合板或涂料创建窗户补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="lightFixNum"></param>
    private static bool createWindowLight_PlywoodOrPaint(RoomDto roomDto, float lightFixNum = 1)
    {
        // Becomes true once at least one window light has been added, and is returned for the
        // ceiling stage.
        bool addWinLightData = false;

        foreach (var wallGUID in roomDto.WallGUIDList)
        {
            RoomWallDto wallData = null;
            if (allWallDic.ContainsKey(wallGUID))
                wallData = allWallDic[wallGUID];
            if (wallData == null || wallData.DeleteStatus == 1)
                continue;

            RoomPointDto pointBeginData = null;
            if (allPointDic.ContainsKey(wallData.BeginPointGUID))
                pointBeginData = allPointDic[wallData.BeginPointGUID];
            RoomPointDto pointEndData = null;
            if (allPointDic.ContainsKey(wallData.EndPointGUID))
                pointEndData = allPointDic[wallData.EndPointGUID];
            if (pointBeginData == null || pointEndData == null)
                continue;

            if (wallData.WallWindowList != null && wallData.WallWindowList.Count > 0)
            {
                GameObject targetWallGobj = ShareMethods.getWallObjectByGUID(wallData.gUID);
                GameObject wallmesh_aGobj = ShareMethods.GetSubGameObjectBySubName(targetWallGobj, "wallmesh_a");
                GameObject wallmesh_bGobj = ShareMethods.GetSubGameObjectBySubName(targetWallGobj, "wallmesh_b");
                bool isA = false;
                RoomDto wallRoomDto = ShareMethods.GetWallMeshInRoom(wallData, wallmesh_aGobj);
                if (wallRoomDto != null && wallRoomDto.gUID == roomDto.gUID)
                    isA = true;
                foreach (var win in wallData.WallWindowList)
                {
                    if (win == null || win.DeleteStatus == 1)
                        continue;
                    // Three parts are parsed with float.Parse, so a malformed size ends the stage.
                    // Part 0 is the width, part 2 the vertical size, and part 1 only sets the
                    // offset below.
                    string[] realSizeArr = win.realSize.Split(new char[] { '_' });
                    float width = float.Parse(realSizeArr[0]);
                    float height = float.Parse(realSizeArr[1]);
                    float depth = float.Parse(realSizeArr[2]);
                    Vector2 realWindowCenterV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(pointBeginData.MyV2(), pointEndData.MyV2(), (float)win.distanceFromStart);
                    // The getp offset is part 1 divided by 10, or 10 when part 1 is below 10: 240
                    // gives 24 and 5 gives 10.
                    float yuLiang = height / 10;
                    if (height < 10)
                        yuLiang = 10;
                    Vector2[] lightV2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(pointBeginData.MyV2(), realWindowCenterV2, yuLiang);
                    Vector2 winLightCenterV2 = Vector2.zero;
                    Vector2 finalWinLightCenterV2 = Vector2.zero;
                    // Only the candidate chosen for the final position is used; each window gets
                    // one light in this style.
                    if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic))
                    {
                        winLightCenterV2 = lightV2Arr[1];
                        finalWinLightCenterV2 = lightV2Arr[2];
                    }
                    else
                    {
                        winLightCenterV2 = lightV2Arr[2];
                        finalWinLightCenterV2 = lightV2Arr[1];
                    }

                    LightDto winLight = ShareMethods.createDefaultWindowLight();
                    winLight.productGUID = win.gUID;
                    winLight.color = "211_227_255";//亮蓝光加上冷光，过渡真实
                    if (isA)
                        winLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(pointBeginData.MyV2(), pointEndData.MyV2()) + 180;
                    else
                        winLight.angle = -DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(pointBeginData.MyV2(), pointEndData.MyV2());
                    winLight.size = width + "_" + depth;
                    winLight.coordinate = finalWinLightCenterV2.x + "_" + finalWinLightCenterV2.y;
                    winLight.marginFloor = win.marginFloor * ShareMethods.currentProgramData.Scale + depth / 2;
                    // Brightness is 4 times the factor, rounded: 4 normally and 2 when halved.
                    int tempLightBrightness = Mathf.RoundToInt(4f * lightFixNum);//窗户补光亮度
                    if (tempLightBrightness < 0)
                        tempLightBrightness = 1;
                    winLight.brightness = tempLightBrightness;
                    winLight.openAffectReflections = true;

                    roomDto.addLightList.Add(winLight);
                    winLight.saveDefJsonStr();
                    addWinLightData = true;
                }
            }
        }

        return addWinLightData;
    }

    /// <summary>
    /// 胶合板或涂料创建吊顶物体补光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="lightPackage"></param>
    /// <param name="haveWin"></param>
    private static void createCeilLight_PlywoodOrPaint(RoomDto roomDto, RenderLightPackage lightPackage, bool haveWin)
    {
        // The default height is 100 below the room height. It is replaced by 100 below the
        // underside of the ceiling with the greatest size part 2, taking its scaled floor margin
        // minus that value.
        float defaultMargin = ShareMethods.returnRoomHeight(roomDto) * 1000 - 100;
        float bi = 0;//做比较使用

        //选出最高的吊顶，灯光放在吊顶下方
        foreach (var productGUID in roomDto.RoomProductDtoGUIDList)
        {
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(productGUID);
            if (proDto == null || proDto.DeleteStatus == 1)
                continue;

            if (proDto.categoryID == 7333 || proDto.categoryID == 22300)//吊顶
            {
                float length = 0;
                float width = 0;
                float height = 0;
                string[] realSizeArr = proDto.realSize.Split(new char[] { '_' });
                if (realSizeArr.Length == 3 && float.TryParse(realSizeArr[0], out length) && float.TryParse(realSizeArr[1], out width) && float.TryParse(realSizeArr[2], out height) && height > bi)
                {
                    bi = height;
                    defaultMargin = (float)(proDto.marginFloor * ShareMethods.currentProgramData.Scale - height - 100);
                }
            }
        }



        //1、获取该户型外边的线段和点
        List<string> allPoint;
        List<string> allWall;
        // clearInRoomPointAndWall supplies the GUIDs of the room's outline points and walls, which
        // become the grid source here.
        ShareMethods.shareMethods.clearInRoomPointAndWall(roomDto, out allPoint, out allWall);
        int a = 0;
        int j = 0;
        int k = 0;

        //2、获取户型墙
        List<RoomWallDto> wallList = new List<RoomWallDto>();
        foreach (var wall in allWall)
        {
            if (allWallDic.ContainsKey(wall))
            {
                RoomWallDto roomWall = allWallDic[wall];
                wallList.Add(roomWall);
            }
        }

        //3、将线段转换成数组
        Vector2[][] allDotVector2Arr = new Vector2[wallList.Count][];
        a = 0;
        foreach (var wall in wallList)
        {
            // These indexers throw if a wall endpoint is not in the table.
            Vector2 doubleV1 = allPointDic[wall.BeginPointGUID].MyV2();
            Vector2 doubleV2 = allPointDic[wall.EndPointGUID].MyV2();
            allDotVector2Arr[a] = new Vector2[] { doubleV1, doubleV2 };
            a++;
        }

        //4、获取户型的所有拐点
        List<Vector2> aabb = new List<Vector2>();
        foreach (var item in allPoint)
        {
            if (allPointDic.ContainsKey(item))
            {
                RoomPointDto pointData = allPointDic[item];
                Vector2 v2 = pointData.MyV2();
                List<Vector2> tempBag = new List<Vector2>();
                foreach (Vector2[] a1 in allDotVector2Arr.ToList())
                {
                    if (a1.Contains(v2))
                    {
                        if (a1[0] != v2)
                        {
                            tempBag.Add(a1[0]);
                        }
                        else if (a1[1] != v2)
                        {
                            tempBag.Add(a1[1]);
                        }
                    }
                }
                Vector2[] tempArr = tempBag.ToArray();
                // A corner must not be collinear with its neighbours, and Angle must exceed 1, so
                // nearly straight joints are dropped. Each point needs two touching walls.
                if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(tempArr[0], tempArr[1], v2))//三点不能在一条线上
                {
                    if (DrawRoomScript.drawRoomScript.shareMathD.Angle(tempArr[0], tempArr[1], v2) > 1)
                        aabb.Add(v2);
                }
            }
        }

        //5、获取XY方向所有不重复点
        List<float> xAllNum = new List<float>();
        List<float> yAllNum = new List<float>();
        foreach (var v2 in aabb)
        {
            // A value within 1 of one already kept is merged into it, and the first one seen is
            // kept: 100.0 followed by 100.6 yields only 100.0.
            if (!xAllNum.Contains(v2.x))
            {
                bool canAdd = true;
                foreach (var item in xAllNum)
                {
                    if (Mathf.Abs(item - v2.x) < 1f)
                    {
                        canAdd = false;
                        break;
                    }
                }
                if (canAdd)
                    xAllNum.Add(v2.x);
            }
            if (!yAllNum.Contains(v2.y))
            {
                bool canAdd = true;
                foreach (var item in yAllNum)
                {
                    if (Mathf.Abs(item - v2.y) < 1f)
                    {
                        canAdd = false;
                        break;
                    }
                }
                if (canAdd)
                    yAllNum.Add(v2.y);
            }
        }
        xAllNum.Sort(floatMinSort);
        yAllNum.Sort(floatMinSort);

        //6、灯光坐标网格
        Vector2[][] allDotsArr = new Vector2[xAllNum.Count][];

        //7、修正坐标点对应户型点(当y相同时，则将所有y相同坐标设置成同一个坐标)
        for (k = 0; k <= allDotVector2Arr.Length - 1; k++)
        {
            bool finalxy = true;
            bool finalxy_1 = true;
            bool finalxy1 = true;
            bool finalxy1_1 = true;
            foreach (var item in xAllNum)
            {
                if (finalxy && Mathf.Abs(item - allDotVector2Arr[k][0].x) < 1f)
                {
                    allDotVector2Arr[k][0] = new Vector2(item, allDotVector2Arr[k][0].y);
                    finalxy = false;
                }
                if (finalxy_1 && Mathf.Abs(item - allDotVector2Arr[k][1].x) < 1f)
                {
                    allDotVector2Arr[k][1] = new Vector2(item, allDotVector2Arr[k][1].y);
                    finalxy_1 = false;
                }
                if (!finalxy && !finalxy_1)
                    break;
            }
            foreach (var item in yAllNum)
            {
                if (finalxy1 && Mathf.Abs(item - allDotVector2Arr[k][0].y) < 1f)
                {
                    allDotVector2Arr[k][0] = new Vector2(allDotVector2Arr[k][0].x, item);
                    finalxy1 = false;
                }
                if (finalxy1_1 && Mathf.Abs(item - allDotVector2Arr[k][1].y) < 1f)
                {
                    allDotVector2Arr[k][1] = new Vector2(allDotVector2Arr[k][1].x, item);
                    finalxy1_1 = false;
                }
                if (!finalxy1 && !finalxy1_1)
                    break;
            }
        }

        //8、生成区域
        a = 0;
        foreach (var item in xAllNum)
        {
            List<Vector2> tempBag = new List<Vector2>();
            foreach (var item1 in yAllNum)
            {
                tempBag.Add(new Vector2(item, item1));
            }
            allDotsArr[a] = tempBag.ToArray();
            a++;
        }
        float fangActual = (float)(DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(aabb.ToArray()) / ShareMethods.exceptNum / ShareMethods.exceptNum) + 0.01f;
        // Base brightness is 4, or 8 for Paint and 10 for PaintPlus, plus one when no window light
        // exists. SetBrightness then adjusts it for each cell.
        int ledBrightness = 4;
        if (lightPackage == RenderLightPackage.Paint)
            ledBrightness = 8;
        else if (lightPackage == RenderLightPackage.PaintPlus)
            ledBrightness = 10;
        if (!haveWin)
            ledBrightness += 1;
        List<Region> allRegions2 = new List<Region>();
        a = 0;
        for (; a < allDotsArr.Length - 1; a++)
        {
            j = 0;
            for (; j < allDotsArr[a].Length - 1; j++)
            {
                Region aaRegion = new Region();
                List<Vector2> cubeDots = new List<Vector2>();//左手方向的小矩形点的集合
                List<Vector2[]> cubeLines = new List<Vector2[]>();//左手方向的小矩形线的集合
                cubeDots.Add(allDotsArr[a][j]);
                cubeDots.Add(allDotsArr[a][j + 1]);
                cubeDots.Add(allDotsArr[a + 1][j]);
                cubeDots.Add(allDotsArr[a + 1][j + 1]);

                cubeLines.Add(new Vector2[] { allDotsArr[a][j], allDotsArr[a][j + 1] });
                cubeLines.Add(new Vector2[] { allDotsArr[a + 1][j], allDotsArr[a + 1][j + 1] });
                cubeLines.Add(new Vector2[] { allDotsArr[a][j], allDotsArr[a + 1][j] });
                cubeLines.Add(new Vector2[] { allDotsArr[a][j + 1], allDotsArr[a + 1][j + 1] });

                //处理此线段与所有线段组成的所有可能性
                List<Vector2[]> allSortV2Arr = new List<Vector2[]>();
                bool canCalculation = true;
                k = 0;
                for (; k <= allDotVector2Arr.Length - 1; k++)
                {
                    if (cubeDots.Contains(allDotVector2Arr[k][0]) && cubeDots.Contains(allDotVector2Arr[k][1]))//完全在小矩形内
                    {
                        if (allDotVector2Arr[k][0].x == allDotVector2Arr[k][1].x || allDotVector2Arr[k][0].y == allDotVector2Arr[k][1].y)//平行四边行
                        {
                        }
                        else
                        {
                            //斜线把小矩形分开
                            float lineheight = Vector2.Distance(allDotsArr[a][j], allDotsArr[a][j + 1]) / 2;
                            float linewidth = Vector2.Distance(allDotsArr[a][j], allDotsArr[a + 1][j]) / 2;
                            // The area passed to SetBrightness is the quarter cell's two sides,
                            // each divided by 100, multiplied together.
                            int max = SetBrightness((lineheight / 100) * (linewidth / 100), fangActual, ledBrightness);
                            if (allDotVector2Arr[k].Contains(allDotsArr[a][j]))
                            {
                                Vector2 tempV2 = new Vector2(allDotsArr[a][j].x + linewidth / 2, allDotsArr[a][j].y + lineheight / 2 + lineheight);
                                Vector2 tempV2_1 = new Vector2(allDotsArr[a][j].x + linewidth / 2 + linewidth, allDotsArr[a][j].y + lineheight / 2);
                                // A diagonal cell gets only one quarter light here: the first
                                // candidate that passes the ray test, otherwise the second,
                                // otherwise none.
                                if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, tempV2, allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, tempV2, allPointDic, allWallDic))
                                {
                                    calculationCeilLight_PlywoodOrPaint(roomDto, tempV2, lineheight, linewidth, max, defaultMargin, aabb);
                                }
                                else if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, tempV2_1, allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, tempV2_1, allPointDic, allWallDic))
                                {
                                    calculationCeilLight_PlywoodOrPaint(roomDto, tempV2_1, lineheight, linewidth, max, defaultMargin, aabb);
                                }
                            }
                            else
                            {
                                Vector2 tempV2 = new Vector2(allDotsArr[a][j].x + linewidth / 2, allDotsArr[a][j].y + lineheight / 2);
                                Vector2 tempV2_1 = new Vector2(allDotsArr[a][j].x + linewidth / 2 + linewidth, allDotsArr[a][j].y + lineheight / 2 + lineheight);
                                if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, tempV2, allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, tempV2, allPointDic, allWallDic))
                                {
                                    List<LightDto> arr = calculationCeilLight_PlywoodOrPaint(roomDto, tempV2, lineheight, linewidth, max, defaultMargin, aabb);
                                }
                                else if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, tempV2_1, allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, tempV2_1, allPointDic, allWallDic))
                                {
                                    List<LightDto> arr = calculationCeilLight_PlywoodOrPaint(roomDto, tempV2_1, lineheight, linewidth, max, defaultMargin, aabb);
                                }
                            }
                            canCalculation = false;
                            break;
                        }
                    }
                    else
                    {
                        List<Vector2> c = new List<Vector2>();//计算得到的内部线段交点
                        foreach (Vector2[] v2 in cubeLines)
                        {
                            if (v2.Contains(allDotVector2Arr[k][0]) || v2.Contains(allDotVector2Arr[k][1]))
                                continue;
                            Vector2 d = new Vector2();
                            int e = DrawRoomScript.drawRoomScript.shareMathD.GetIntersections(v2[0], v2[1], allDotVector2Arr[k][0], allDotVector2Arr[k][1], out d);
                            if (e == 1 && !c.Contains(d))//交点
                            {
                                bool f = true;//交点与小矩形顶点重合时作废
                                foreach (Vector2 v22 in cubeDots)
                                {
                                    if (v22.normalized == d.normalized)
                                        f = false;
                                }
                                if (f)
                                    c.Add(d);
                            }
                        }
                        if (c.Count > 0)
                        {
                            allSortV2Arr.Add(c.ToArray());
                        }
                    }
                }
                if (allSortV2Arr.Count > 0)//有线段穿过小矩形时不计算
                {
                    canCalculation = false;
                }

                if (canCalculation)
                {
                    float lineheight = Vector2.Distance(allDotsArr[a][j], allDotsArr[a][j + 1]);
                    float linewidth = Vector2.Distance(allDotsArr[a][j], allDotsArr[a + 1][j]);
                    int max = SetBrightness((lineheight / 100) * (linewidth / 100), fangActual, ledBrightness);

                    Vector2 tempV2 = new Vector2(allDotsArr[a][j].x + linewidth / 2, allDotsArr[a][j].y + lineheight / 2);
                    // A clear cell's lights are kept together with its corners so that
                    // neighbouring cells can be merged below. Cells whose lights all fell outside
                    // the room are not recorded.
                    aaRegion.lights = calculationCeilLight_PlywoodOrPaint(roomDto, tempV2, lineheight, linewidth, max, defaultMargin, aabb);
                    if (aaRegion.lights.Count > 0)
                    {
                        aaRegion.Dots = cubeDots;
                        allRegions2.Add(aaRegion);
                    }
                }
            }
        }

        //合并
        a = 0;
        // Two regions merge when the corners found in only one of them number four. That happens
        // for two rectangles sharing a full edge, and those four are the outer corners of their
        // union; cells touching at a single corner give six and stay apart.
        for (; a < allRegions2.Count; a++)
        {
            j = 0;
            for (; j < allRegions2.Count; j++)
            {
                if (a == j)
                    continue;
                List<Vector2> tempDots = new List<Vector2>();
                foreach (var dot in allRegions2[j].Dots)
                {
                    if (!allRegions2[a].Dots.Contains(dot))
                    {
                        tempDots.Add(dot);
                    }
                }
                foreach (var dot in allRegions2[a].Dots)
                {
                    if (!allRegions2[j].Dots.Contains(dot))
                    {
                        tempDots.Add(dot);
                    }
                }
                if (tempDots.Count == 4)//形成矩形
                {
                    // The old lights are removed from the room list and replaced by lights for the
                    // bounding box of the four corners. [0,400]×[0,300] and [400,800]×[0,300]
                    // become one region 800 by 300 centred at (400,150).
                    List<LightDto> tempLights = allRegions2[a].lights;
                    tempLights.AddRange(allRegions2[j].lights);

                    foreach (var light in tempLights)
                    {
                        roomDto.addLightList.Remove(light);
                    }
                    Region tempRegion = new Region();
                    tempRegion.Dots = tempDots;
                    Vector2 start = tempRegion.Dots[0];
                    Vector2 end = tempRegion.Dots[0];
                    // start collects the minimum x and y over the four corners, and end the
                    // maximum.
                    foreach (var dot in tempDots)
                    {
                        if (dot.x < start.x)
                        {
                            start = new Vector2(dot.x, start.y);
                        }
                        else if (dot.x > end.x)
                        {
                            end = new Vector2(dot.x, end.y);
                        }
                        if (dot.y < start.y)
                        {
                            start = new Vector2(start.x, dot.y);
                        }
                        else if (dot.y > end.y)
                        {
                            end = new Vector2(end.x, dot.y);
                        }
                    }
                    float lineheight = Vector2.Distance(new Vector2(0, start.y), new Vector2(0, end.y));
                    float linewidth = Vector2.Distance(new Vector2(start.x, 0), new Vector2(end.x, 0));
                    Vector2 tempV2 = new Vector2(start.x + linewidth / 2, start.y + lineheight / 2);
                    int max = SetBrightness((lineheight / 100) * (linewidth / 100), fangActual, ledBrightness);
                    tempRegion.lights = calculationCeilLight_PlywoodOrPaint(roomDto, tempV2, lineheight, linewidth, max, defaultMargin, aabb);
                    // The higher index is removed first so the lower one still points at the right
                    // region. The merged region goes to the end, and a-- with break rescans from
                    // the same position, so merged regions can merge again.
                    allRegions2.RemoveAt(Math.Max(a, j));
                    allRegions2.RemoveAt(Math.Min(a, j));
                    allRegions2.Add(tempRegion);
                    a--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 设置亮度
    /// </summary>
    /// <param name="area">这个面积一定要占坐标转换面积否则数值偏小</param>
    /// <param name="allarea"></param>
    /// <returns></returns>
    private static int SetBrightness(float area, float allarea, int brightness)
    {
        // With an area above 20, brightness drops 0.1 per unit over 20. With an area of 20 or less
        // that is over 80% of the whole, it rises 0.2 per unit under 20. Otherwise it drops 0.2
        // per unit under 20, with areas below 10 counted as 10.
        float defaultArea = 20;
        int min = Mathf.CeilToInt(brightness * 0.5f);
        int max = Mathf.CeilToInt(brightness * 2);
        if (area > defaultArea)
        {
            brightness = Mathf.RoundToInt((brightness + (defaultArea - area) * 0.1f));
        }
        else if (area / allarea > 0.8f)
        {
            brightness = Mathf.RoundToInt((brightness + (defaultArea - area) * 0.2f));
        }
        else
        {
            if (area < 10f)
                area = 10f;
            brightness = Mathf.RoundToInt((brightness - (defaultArea - area) * 0.2f));
        }
        // The result is clamped between half the input, rounded up, and twice the input. For input
        // 4 the range is 2 to 8: area 30 gives 3, area 15 of a total 16 gives 5, and area 5 of a
        // total 50 gives 2.
        brightness = (brightness < min ? min : (brightness > max ? max : brightness));
        return brightness;
    }

    /// <summary>
    /// 根据区域计算可用的灯光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="centerV2"></param>
    /// <param name="width"></param>
    /// <param name="length"></param>
    /// <param name="brightness"></param>
    /// <param name="marginFloor"></param>
    /// <param name="orderDotsList"></param>
    /// <returns></returns>
    private static List<LightDto> calculationCeilLight_PlywoodOrPaint(RoomDto roomDto, Vector2 centerV2, float width, float length, int brightness, float marginFloor, List<Vector2> orderDotsList)
    {
        // Extents are converted with exceptNum, with 1.5 taken off as a margin and a floor of 0.
        // In every caller the width argument is the y extent and length the x extent.
        float _length = length / ShareMethods.exceptNum - 1.5f;
        float _width = width / ShareMethods.exceptNum - 1.5f;
        if (_length < 0)
            _length = 0;
        if (_width < 0)
            _width = 0;
        float widhBetween = 1.5f;
        float fangmax = 0;
        float fangmin = 0;
        float lightbius = 0.5f;
        bool isHen = true;
        if (_length > _width)
        {
            fangmax = _length;
            fangmin = _width;
        }
        else
        {
            fangmax = _width;
            fangmin = _length;
            isHen = false;
        }
        // fangmin, the short side, is at least 0.5 and becomes each light's length; every light is
        // 0.5 wide.
        if (fangmin < lightbius)
            fangmin = lightbius;
        // Spacing depends on the long side: up to 2 gives a single light, up to 5 spacing 1.5, up
        // to 10 spacing 2.5, and beyond that 3. Whenever the spacing is non-zero the long side
        // exceeds 2, so fenNum is at least 1 and the division below is defined.
        if (fangmax <= 2)
            widhBetween = 0;
        else if (fangmax <= 5)
            widhBetween = 1.5f;
        else if (fangmax <= 10)
            widhBetween = 2.5f;
        else
            widhBetween = 3;

        float lightWid = 0;
        int lightNum = 1;
        int fenNum = 0;
        if (widhBetween > 0)
        {
            fenNum = Mathf.FloorToInt(fangmax / widhBetween);
            lightWid = (fangmax - lightbius) / fenNum;

            // When even spacing over the long side minus 0.5 comes out wider than the target, one
            // more gap is added. A long side of 4 gives floor(4 / 1.5) = 2 and 3.5 / 2 = 1.75 >
            // 1.5, so 3 gaps of 1.1667 and 4 lights.
            if (lightWid > widhBetween)//计算的长度大于需求的长度
            {
                fenNum += 1;
                lightWid = (fangmax - lightbius) / fenNum;
            }
        }
        lightNum = fenNum + 1;
        float angle = 0;
        // angle is 90 when the long side lies along x, and 0 when it lies along y.
        if (isHen)
            angle = 90;

        List<LightDto> tempReturnData = new List<LightDto>();

        if (lightNum == 1)
        {
            LightDto lightDto = createCeilLightDto_PlywoodOrPaint(roomDto, centerV2, lightbius, fangmin, brightness, marginFloor, angle, orderDotsList);
            if (lightDto != null)
                tempReturnData.Add(lightDto);
        }
        else
        {
            // The first light sits half the long side before the centre, scaled back by exceptNum,
            // toward −x or +y, and the rest step by lightWid toward +x or −y. With a long side of
            // 4 they sit at −2, −0.83, 0.33 and 1.5 from the centre.
            Vector2 beginPoint = centerV2;
            if (isHen)
                beginPoint = new Vector2(centerV2.x - fangmax / 2 * ShareMethods.exceptNum, centerV2.y);
            else
                beginPoint = new Vector2(centerV2.x, centerV2.y + fangmax / 2 * ShareMethods.exceptNum);
            for (int i = 0; i < lightNum; i++)
            {
                Vector2 end = beginPoint;
                if (isHen)
                    end = new Vector2(beginPoint.x + i * lightWid * ShareMethods.exceptNum, beginPoint.y);
                else
                    end = new Vector2(beginPoint.x, beginPoint.y - i * lightWid * ShareMethods.exceptNum);
                LightDto lightDto = createCeilLightDto_PlywoodOrPaint(roomDto, end, lightbius, fangmin, brightness, marginFloor, angle, orderDotsList);
                if (lightDto != null)
                    tempReturnData.Add(lightDto);
            }
        }
        // Holds only the lights actually created, so it can be shorter than lightNum or empty.
        return tempReturnData;
    }

    /// <summary>
    /// 胶合板或涂料设置带角度灯光
    /// </summary>
    /// <param name="roomDto"></param>
    /// <param name="centerV2"></param>
    /// <param name="width"></param>
    /// <param name="length"></param>
    /// <param name="brightness"></param>
    /// <param name="marginFloor"></param>
    /// <param name="angle"></param>
    /// <param name="orderDotsList"></param>
    /// <returns></returns>
    private static LightDto createCeilLightDto_PlywoodOrPaint(RoomDto roomDto, Vector2 centerV2, float width, float length, int brightness, float marginFloor, float angle, List<Vector2> orderDotsList)
    {

        LightDto tempBack = null;
        // RotateAngleSolveFourVertex gives the light's four corners, with the angle converted from
        // degrees to radians.
        List<Vector2> tempBack1 = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(length * ShareMethods.exceptNum, width * ShareMethods.exceptNum, centerV2, 0.017453292f * angle);
        Polygon2 polygon2 = new Polygon2(4);
        if (tempBack1.Count == 4)
        {
            bool isAddLight = false;
            if (orderDotsList != null)
            {
                // The light is kept only if no corner is reported outside: against orderDotsList
                // with isInPolygonOuterByVecs when that list is given, otherwise against the
                // room's walls.
                if (!ShareMethods.isInPolygonOuterByVecs(orderDotsList, tempBack1[0]) && !ShareMethods.isInPolygonOuterByVecs(orderDotsList, tempBack1[1])
                    && !ShareMethods.isInPolygonOuterByVecs(orderDotsList, tempBack1[2]) && !ShareMethods.isInPolygonOuterByVecs(orderDotsList, tempBack1[3]))
                {
                    isAddLight = true;
                }
            }
            else
            {
                if (!ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, tempBack1[0]) && !ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, tempBack1[1])
                    && !ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, tempBack1[2]) && !ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, tempBack1[3]))
                {
                    isAddLight = true;
                }
            }

            if (isAddLight)
            {
                // The light's polygon takes the corners in reverse order; the same is done for
                // each product polygon below.
                polygon2[0] = tempBack1[3];
                polygon2[1] = tempBack1[2];
                polygon2[2] = tempBack1[1];
                polygon2[3] = tempBack1[0];
                polygon2.UpdateEdges();
                tempBack = ShareMethods.createDefaultWindowLight();
                tempBack.color = "255_241_230";
                tempBack.angleX = 0;
                tempBack.productGUID = System.Guid.NewGuid().ToString();
                tempBack.angle = angle;
                // Size is length and width times exceptNum and Scale, truncated, with length
                // first.
                tempBack.size = (int)(length * ShareMethods.exceptNum * ShareMethods.currentProgramData.Scale) + "_" + (int)(width * ShareMethods.exceptNum * ShareMethods.currentProgramData.Scale);
                tempBack.coordinate = centerV2.x + "_" + centerV2.y;
                tempBack.marginFloor = marginFloor;
                tempBack.brightness = brightness;
                tempBack.excludeList = new List<string>();
                foreach (var _productGUID in roomDto.RoomProductDtoGUIDList)
                {
                    RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(_productGUID);
                    if (_proDto == null || _proDto.DeleteStatus == 1)
                        continue;
                    if (_proDto.categoryID == 7333 || _proDto.categoryID == 22300)//吊顶
                    {
                    }
                    else if (_proDto.categoryID == 3305 || _proDto.categoryID == 10110)
                    {
                        tempBack.excludeList.Add(_proDto.gUID);
                    }
                    else
                    {
                        string[] _sizeArr = _proDto.realSize.Split(new char[] { '_' });
                        string[] _coordinateArr = _proDto.coordinate.Split(new char[] { '_' });
                        float _length = 0;
                        float _width = 0;
                        float _height = 0;
                        float _x = 0;
                        float _y = 0;
                        if (float.TryParse(_sizeArr[0], out _length) && float.TryParse(_sizeArr[1], out _width) && float.TryParse(_sizeArr[2], out _height)
                            && float.TryParse(_coordinateArr[0], out _x) && float.TryParse(_coordinateArr[1], out _y))
                        {
                            // A product is excluded only when its top reaches the light's height
                            // and its rotated footprint, sized with furnitureScale, intersects the
                            // light's rectangle. The intersection test runs only when both
                            // polygons are convex and counter-clockwise.
                            if (_height + _proDto.marginFloor * ShareMethods.currentProgramData.Scale >= tempBack.marginFloor)
                            {
                                List<Vector2> tempBack2 = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(_length / ShareMethods.furnitureScale, _width / ShareMethods.furnitureScale, new Vector2(_x, _y), 0.017453292f * (float)_proDto.angle);
                                if (tempBack1.Count == 4 && tempBack2.Count == 4)
                                {
                                    Polygon2 polygon2_2 = new Polygon2(4);
                                    polygon2_2[0] = tempBack2[3];
                                    polygon2_2[1] = tempBack2[2];
                                    polygon2_2[2] = tempBack2[1];
                                    polygon2_2[3] = tempBack2[0];
                                    polygon2_2.UpdateEdges();
                                    Orientations orientations;
                                    bool isConvexData = polygon2.IsConvex(out orientations, 1e-05f);
                                    Orientations orientations2;
                                    bool isConvexData2 = polygon2_2.IsConvex(out orientations2, 1e-05f);
                                    if (isConvexData && isConvexData2 && orientations == Orientations.CCW && orientations2 == Orientations.CCW)
                                    {
                                        bool isIntersection = Dest.Math.Intersection.TestConvexPolygon2ConvexPolygon2(polygon2, polygon2_2);
                                        if (isIntersection)
                                            tempBack.excludeList.Add(_proDto.gUID);
                                    }
                                }
                            }
                        }
                    }
                }

                roomDto.addLightList.Add(tempBack);
                tempBack.saveDefJsonStr();
            }
        }
        return tempBack;
    }

    /// <summary>
    /// 胶合板或涂料创建地面点光源
    /// </summary>
    /// <param name="roomDto"></param>
    private static void createCellProLight_PlywoodOrPaint(RoomDto roomDto)
    {
        // Scans every program product, not just the room's list, for categories 3305 and 10110.
        foreach (var item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item == null || item.DeleteStatus == 1)
                continue;
            if (item.categoryID != 3305 && item.categoryID != 10110)
                continue;
            string[] coordinate1 = item.coordinate.Split(new char[] { '_' });
            string _blockGUID = string.Empty;//读取方案数据

            HouseGroupProduct group = null;
            HouseGroupProduct group1 = null;
            // For a grouped product, the room is found from the level-1 group's coordinate, and
            // that room GUID is written back into both groups.
            GroupController.Instance.GetProductInGroupAndLevel1Group(item.gUID, out group, out group1);
            if (group != null && group1 != null)
            {
                string[] coordinateArr = group1.coordinate.Split(new char[] { '_' });
                Vector2 centerV2 = new Vector2(float.Parse(coordinateArr[0]), float.Parse(coordinateArr[1]));
                _blockGUID = ShareMethods.GetLoactionInRoomInside_lantavia(centerV2);
                group1.RoomDtoGUID = _blockGUID;
                group.RoomDtoGUID  = _blockGUID;
            }
            else if (item.RoomDtoGuid == roomDto.gUID)
            {
                // Otherwise a product already tagged with this room keeps that tag, and any other
                // product is located from its own coordinate.
                _blockGUID = item.RoomDtoGuid;
            }
            else
            {
                Vector2 centerV2 = new Vector2(float.Parse(coordinate1[0]), float.Parse(coordinate1[1]));
                _blockGUID = ShareMethods.GetLoactionInRoomInside_lantavia(centerV2);
            }
            // Only products located in this room get a light.
            if (_blockGUID == roomDto.gUID)
            {
                string[] sizeArr = item.realSize.Split(new char[] { '_' });
                string[] coordinateArr = item.coordinate.Split(new char[] { '_' });
                float length = 0;
                float width = 0;
                float height = 0;
                float localX = 0;
                float localY = 0;
                if (float.TryParse(sizeArr[0], out length) && float.TryParse(sizeArr[1], out width) && float.TryParse(sizeArr[2], out height)
                    && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY))
                {
                    if (group != null && group1 != null)
                    {
                        GameObject targetobj = ShareMethods.GetProductGObj(item.gUID);
                        if (targetobj != null)
                        {
                            Vector3 pos = GlobalObject.houseAnchor.transform.InverseTransformPoint(targetobj.transform.position);
                            localX = pos.x;
                            localY = pos.y;
                        }
                    }

                    LightDto lightDto = ShareMethods.createDefaultWindowLight();
                    lightDto.brightness = 2;
                    lightDto.color = "255_241_230";
                    lightDto.angleX = 0;
                    lightDto.angle = 0;
                    // The light hangs 100 below the product's underside, at 1.1 times its size
                    // with each side capped at 500: 400 × 300 gives "440_330", and a side of 600
                    // becomes 500.
                    lightDto.marginFloor = (float)(item.marginFloor * ShareMethods.currentProgramData.Scale - height - 100);
                    int _length = (int)(length * 1.1f);
                    int _width = (int)(width * 1.1f);
                    if (_length > 500)
                        _length = 500;
                    if (_width > 500)
                        _width = 500;
                    lightDto.size = _length + "_" + _width;
                    lightDto.productGUID = item.gUID;
                    lightDto.coordinate = localX + "_" + localY;

                    roomDto.addLightList.Add(lightDto);
                    lightDto.saveDefJsonStr();
                }
            }
        }
    }

    /// <summary>
    /// 胶合板或涂料创建墙面产品默认光效
    /// </summary>
    /// <param name="roomDto"></param>
    private static void createWallProductLight_PlywoodOrPaint(RoomDto roomDto)
    {
        // Height limit for wall lights, from returnRoomHeight × 1000.
        float roomMaxHeight = ShareMethods.returnRoomHeight(roomDto) * 1000;
        foreach (var productGUID in roomDto.RoomProductDtoGUIDList)
        {
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(productGUID);
            if (proDto == null || proDto.DeleteStatus == 1)
                continue;
            string[] sizeArr = proDto.realSize.Split(new char[] { '_' });
            string[] coordinateArr = proDto.coordinate.Split(new char[] { '_' });
            float length = 0;
            float width = 0;
            float height = 0;
            float localX = 0;
            float localY = 0;
            if (float.TryParse(sizeArr[0], out length) && float.TryParse(sizeArr[1], out width) && float.TryParse(sizeArr[2], out height)
                && float.TryParse(coordinateArr[0], out localX) && float.TryParse(coordinateArr[1], out localY))
            {
                HouseGroupProduct pGroupSave = null;
                HouseGroupProduct gGroupSave = null;
                GroupController.Instance.GetProductInGroupAndLevel1Group(proDto.gUID, out pGroupSave, out gGroupSave);
                if (pGroupSave != null && gGroupSave != null)
                {
                    GameObject targetobj = ShareMethods.GetProductGObj(proDto.gUID);
                    if (targetobj != null)
                    {
                        Vector3 pos = GlobalObject.houseAnchor.transform.InverseTransformPoint(targetobj.transform.position);
                        localX = pos.x;
                        localY = pos.y;
                    }
                }
                // Categories in the cached list and categories 7010, 7045, 7352 and 7030 get
                // lights. The product's wall and both of its endpoints must be in the tables.
                if (zaoXingQiangCategorys.Contains(proDto.categoryID + string.Empty) || proDto.categoryID == 7010 || proDto.categoryID == 7045 || proDto.categoryID == 7352 || proDto.categoryID == 7030)//造型墙//胶合板或图层添加墙壁柜书柜造型柜
                {
                    RoomWallDto rawWall = null;
                    if (allWallDic.ContainsKey(proDto.wallGUID))
                        rawWall = allWallDic[proDto.wallGUID];
                    if (rawWall != null)
                    {
                        RoomPointDto beginPoint = null;
                        if (allPointDic.ContainsKey(rawWall.BeginPointGUID))
                            beginPoint = allPointDic[rawWall.BeginPointGUID];
                        RoomPointDto endPoint = null;
                        if (allPointDic.ContainsKey(rawWall.EndPointGUID))
                            endPoint = allPointDic[rawWall.EndPointGUID];
                        if (beginPoint == null || endPoint == null)
                            continue;

                        //产生墙面光源
                        if (zaoXingQiangCategorys.Contains(proDto.categoryID + string.Empty) && !string.IsNullOrEmpty(proDto.wallGUID))
                        {
                            // For categories in the cached list, marginLeft is overwritten with
                            // the distance from the wall's begin point to the product's position.
                            proDto.marginLeft = Vector2.Distance(new Vector2(localX, localY), beginPoint.MyV2());
                        }
                        // The getp offset is the product's depth (width / 10) plus 40.
                        Vector2[] lightV2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(beginPoint.MyV2(), new Vector2(localX, localY), (float)(width / 10 + 40));
                        Vector2 tempV2 = Vector2.zero;
                        Vector2 tempFinalCenter = Vector2.zero;
                        Vector2 centerV2 = Vector2.zero;
                        // The ray test picks which pair of entries is used. tempV2 and
                        // tempFinalCenter lie half the product length (length / 20) either side of
                        // the chosen point along the line to its partner entry, and the light
                        // centre is their midpoint.
                        if (ShareMethods.GuidelinesRay_X(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic) || ShareMethods.GuidelinesRay_Y(roomDto.WallGUIDList, DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(lightV2Arr[0], lightV2Arr[1]), allPointDic, allWallDic))
                        {
                            tempV2 = Vector2.MoveTowards(lightV2Arr[1], lightV2Arr[0], length / 2 / 10);
                            tempFinalCenter = Vector2.MoveTowards(lightV2Arr[1], lightV2Arr[0], -length / 2 / 10);
                        }
                        else
                        {
                            tempV2 = Vector2.MoveTowards(lightV2Arr[2], lightV2Arr[3], length / 2 / 10);
                            tempFinalCenter = Vector2.MoveTowards(lightV2Arr[2], lightV2Arr[3], -length / 2 / 10);
                        }
                        centerV2 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(tempV2, tempFinalCenter);
                        // Categories in the cached list get lights 200 below their height. The
                        // other categories get them 200 above their top (height plus margin × 10),
                        // held 10 below the room limit.
                        float _height = height - 200;
                        if (!zaoXingQiangCategorys.Contains(proDto.categoryID + string.Empty))
                        {
                            _height = height + (float)proDto.marginFloor * 10 + 200;
                            if (roomMaxHeight < _height)
                            {
                                _height = roomMaxHeight - 10;
                            }
                        }
                        // Products at least 2400 long get a centre light plus floor(length / 2400)
                        // pairs at 120, 240, and so on, either side. Length 5000 gives 2 pairs, 5
                        // lights in all; MoveTowards never goes past the ends.
                        if (length >= 2400)
                        {
                            LightDto tempLight = ShareMethods.createDefaultZaoXingQiangSheDeng_PlywoodOrPaint(_height);
                            tempLight.productGUID = System.Guid.NewGuid().ToString();
                            tempLight.coordinate = centerV2.x + "_" + centerV2.y;
                            roomDto.addLightList.Add(tempLight);
                            tempLight.saveDefJsonStr();

                            int fendNum = Mathf.FloorToInt(length / 2 / 1200);
                            for (int l = 0; l < fendNum; l++)
                            {
                                Vector2 aaa = Vector2.MoveTowards(centerV2, tempV2, 120 * (l + 1));
                                Vector2 bbb = Vector2.MoveTowards(centerV2, tempFinalCenter, 120 * (l + 1));
                                LightDto tempLight1 = ShareMethods.createDefaultZaoXingQiangSheDeng_PlywoodOrPaint(_height);
                                tempLight1.productGUID = System.Guid.NewGuid().ToString();
                                tempLight1.coordinate = aaa.x + "_" + aaa.y;
                                roomDto.addLightList.Add(tempLight1);
                                tempLight1.saveDefJsonStr();
                                LightDto tempLight2 = ShareMethods.createDefaultZaoXingQiangSheDeng_PlywoodOrPaint(_height);
                                tempLight2.productGUID = System.Guid.NewGuid().ToString();
                                tempLight2.coordinate = bbb.x + "_" + bbb.y;
                                roomDto.addLightList.Add(tempLight2);
                                tempLight2.saveDefJsonStr();
                            }
                        }
                        else
                        {
                            LightDto tempLight = ShareMethods.createDefaultZaoXingQiangSheDeng_PlywoodOrPaint(_height);
                            tempLight.productGUID = System.Guid.NewGuid().ToString();
                            tempLight.coordinate = centerV2.x + "_" + centerV2.y;
                            roomDto.addLightList.Add(tempLight);
                            tempLight.saveDefJsonStr();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared by every method of this class and rebuilt only by the home and plywood/paint entry
    /// calls. Between such calls they keep the data of the last one.
    /// </summary>
    private static Dictionary<string, RoomWallDto> allWallDic = new Dictionary<string, RoomWallDto>();//本次的所有户型墙
    private static Dictionary<string, RoomPointDto> allPointDic = new Dictionary<string, RoomPointDto>();//本次的所有户型点
    /// <summary>
    /// Filled once from CSencesController and reused after that.
    /// </summary>
    private static List<string> zaoXingQiangCategorys = new List<string>();//造型墙列表
    /// <summary>
    /// A grid cell or merged rectangle from the plywood/paint ceiling pass: Dots are its corner
    /// points and lights are the lights created for it.
    /// </summary>
    public class Region
    {
        public List<Vector2> Dots = new List<Vector2>();
        public List<LightDto> lights = new List<LightDto>();
    }
}
