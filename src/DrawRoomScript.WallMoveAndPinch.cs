/*
 * Handles dragging a wall in the 2D floor plan, tidying the plan after the drag, and pinch zoom.
 * During a drag, MoveWall_New shifts both endpoints of the dragged wall unless a shifted endpoint
 * would land near a neighbouring endpoint. It then has CheckWallOverlap snap the wall onto the
 * line of a nearby parallel wall. When the drag ends, MoveWallEnd merges nearby loose points into
 * the wall's endpoints, rebuilds the wall, retargets the camera and rescales custom wall images,
 * while DeleteOverlapWall replaces overlapping collinear walls with merged ones. Deletion is
 * logical: records get DeleteStatus.Precord and are skipped by every loop here. Pinch zoom scales
 * the pivot houseAnParent and counter-scales labels, points and buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public partial class DrawRoomScript : MonoBehaviour {

    //移动墙  
    public void MoveWall_New(GameObject curMoverWallGObj, Vector3 moveDistance) {
        // Shifts both endpoints of the dragged wall by moveDistance, with moveDistance.z ignored.
        // The shift happens only if no shifted endpoint comes within 20 units of the tested
        // endpoints of the walls that GetWallsByPoint returns for it; otherwise the points stay
        // where they are. In both cases the wall is then snapped to parallel walls, its openings
        // and selection state are redrawn, and the collected neighbour walls get their textures
        // and openings refreshed.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New start " );
        // Clears the mouse-follow helper before the null check, so it is removed even when no wall
        // object is passed.
        this.RemoveFollowMouseGObjAndLine();
        if (curMoverWallGObj == null) { return; }
        // The GameObject's name is the wall GUID; if no wall data matches it, the method only
        // logs.
        RoomWallDto curWallData = ShareMethods.GetWallDataByGUID(curMoverWallGObj.name);
        //吸附端点
        List<RoomWallDto> doChangeWalls = new List<RoomWallDto>();
        if (curWallData != null) {

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 1 " );
            RoomPointDto curWallBeginP = null;
            RoomPointDto curWallEndP = null;
            ShareMethods.GetWallBeginAndEndPoint(curWallData, out curWallBeginP, out curWallEndP);
            if (curWallBeginP != null && curWallEndP != null) {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 2 " );
                #region 起始点吸附
                // isAbsortBeginP stays true while no nearby endpoint has been found. Despite its
                // name it controls the movement of both endpoints. Once it turns false, all later
                // checks are skipped and nothing is moved.
                bool isAbsortBeginP = true;
                // Example: a begin point at (100, 0) moved by (5, 0) gives the candidate (105, 0).
                // A neighbour endpoint at (120, 0) is 15 away, which is within 20, so the move is
                // refused.
                float absortRange = 20f;
                // The candidate position is kept in locals; curWallBeginP itself is changed only
                // after every check has passed.
                float curWallBeginP_x = ((float)curWallBeginP.x) + moveDistance.x;
                float curWallBeginP_y = ((float)curWallBeginP.y) + moveDistance.y;
                List<RoomWallDto> curWallBeginPRelationWalls = null;
                List<RoomWallDto> curWallBeginPRelationWalls2 = null;
                ShareMethods.GetWallsByPoint(curWallBeginP, out curWallBeginPRelationWalls, out curWallBeginPRelationWalls2);
                // Both neighbour lists go into doChangeWalls before any check, so these walls get
                // refreshed even when the move is refused.
                doChangeWalls.AddRange(curWallBeginPRelationWalls);
                doChangeWalls.AddRange(curWallBeginPRelationWalls2);
                foreach (RoomWallDto itemWallRelEndPoint in curWallBeginPRelationWalls)
                {//关联起始点的墙  的结束点关系
                    // The dragged wall itself is skipped, and so is any wall that has no scene
                    // object.
                    if (itemWallRelEndPoint.gUID == curMoverWallGObj.name)
                    {
                        continue;
                    }
                    if (ShareMethods.GetWallGObj(itemWallRelEndPoint) == null)
                    {
                        continue;
                    }
                    RoomPointDto itemWallEndP = ShareMethods.GetPointDataByGUID(itemWallRelEndPoint.EndPointGUID);
                    // Walls in the first list are measured at their EndPointGUID point. The loop
                    // over the second list below measures at BeginPointGUID instead.
                    float itemDis = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(curWallBeginP_x, curWallBeginP_y), new UnityEngine.Vector2((float)itemWallEndP.x, (float)itemWallEndP.y));
                    if (Mathf.Abs(itemDis) <= absortRange)
                    {
                        isAbsortBeginP = false;
                        break;
                    }
                }
                // The second list is checked only if the first list found no endpoint within
                // range.
                if (isAbsortBeginP)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 3 ");
                    foreach (RoomWallDto itemWallRel2BeginPoint in curWallBeginPRelationWalls2)
                    {//关联起始点的墙  的起始点关系
                        if (itemWallRel2BeginPoint.gUID == curMoverWallGObj.name)
                        {
                            continue;
                        }
                        if (ShareMethods.GetWallGObj(itemWallRel2BeginPoint) == null)
                        {
                            continue;
                        }
                        RoomPointDto itemWallEndP = ShareMethods.GetPointDataByGUID(itemWallRel2BeginPoint.BeginPointGUID);
                        float itemDis = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(curWallBeginP_x, curWallBeginP_y), new UnityEngine.Vector2((float)itemWallEndP.x, (float)itemWallEndP.y));
                        if (Mathf.Abs(itemDis) <= absortRange)
                        {
                            isAbsortBeginP = false;
                            break;
                        }
                    }
                }
                #endregion
                #region 终点吸附
                // Repeats the same two passes with the shifted end point, but only if the begin
                // point passed. The end point's neighbour walls are added to doChangeWalls only in
                // that case.
                if (isAbsortBeginP)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 4 " );
                    float cur2WallBeginP_x = ((float)curWallEndP.x) + moveDistance.x;
                    float cur2WallBeginP_y = ((float)curWallEndP.y) + moveDistance.y;
                    curWallBeginPRelationWalls = null;
                    curWallBeginPRelationWalls2 = null;
                    ShareMethods.GetWallsByPoint(curWallEndP, out curWallBeginPRelationWalls, out curWallBeginPRelationWalls2);
                    doChangeWalls.AddRange(curWallBeginPRelationWalls);
                    doChangeWalls.AddRange(curWallBeginPRelationWalls2);
                    foreach (RoomWallDto itemWallRelEndPoint in curWallBeginPRelationWalls)
                    {//关联终点的墙  的结束点关系
                        if (itemWallRelEndPoint.gUID == curMoverWallGObj.name)
                        {
                            continue;
                        }
                        if (ShareMethods.GetWallGObj(itemWallRelEndPoint) == null)
                        {
                            continue;
                        }
                        RoomPointDto itemWallEndP = ShareMethods.GetPointDataByGUID(itemWallRelEndPoint.EndPointGUID);
                        float itemDis = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(cur2WallBeginP_x, cur2WallBeginP_y), new UnityEngine.Vector2((float)itemWallEndP.x, (float)itemWallEndP.y));
                        if (Mathf.Abs(itemDis) <= absortRange)
                        {
                            isAbsortBeginP = false;
                            break;
                        }
                    }
                    if (isAbsortBeginP)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 5 " );
                        foreach (RoomWallDto itemWallRel2BeginPoint in curWallBeginPRelationWalls2)
                        {//关联终点的墙  的起始点关系
                            if (itemWallRel2BeginPoint.gUID == curMoverWallGObj.name)
                            {
                                continue;
                            }
                            if (ShareMethods.GetWallGObj(itemWallRel2BeginPoint) == null)
                            {
                                continue;
                            }
                            RoomPointDto itemWallEndP = ShareMethods.GetPointDataByGUID(itemWallRel2BeginPoint.BeginPointGUID);
                            float itemDis = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(cur2WallBeginP_x, cur2WallBeginP_y), new UnityEngine.Vector2((float)itemWallEndP.x, (float)itemWallEndP.y));
                            if (Mathf.Abs(itemDis) <= absortRange)
                            {
                                isAbsortBeginP = false;
                                break;
                            }
                        }
                    }
                }
                #endregion
                // All passes found nothing nearby, so the data points and their marker objects
                // move together. The z of -15 matches the depth CheckWallOverlap uses for the same
                // markers.
                if (isAbsortBeginP)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New 6 " );
                    GameObject curBeginPointGObj = ShareMethods.GetPointGObj(curWallBeginP);
                    curWallBeginP.x += moveDistance.x;
                    curWallBeginP.y += moveDistance.y;
                    if (curBeginPointGObj != null)
                    {
                        curBeginPointGObj.transform.localPosition = new Vector3((float)curWallBeginP.x, (float)curWallBeginP.y, -15f);
                    }
                    GameObject curEndPointGObj = ShareMethods.GetPointGObj(curWallEndP);
                    curWallEndP.x += moveDistance.x;
                    curWallEndP.y += moveDistance.y;
                    if (curEndPointGObj != null)
                    {
                        curEndPointGObj.transform.localPosition = new Vector3((float)curWallEndP.x, (float)curWallEndP.y, -15f);
                    }
                }
                //判断是否贴齐
                this.CheckWallOverlap(curMoverWallGObj);
                // CheckWallOverlap has just run and may have snapped the endpoints onto a parallel
                // wall, so the openings are placed at the final position.
                ShareMethods.RefreshDoorAndWinLocationTo2D(curWallData, null, null, null);
                ChooseWallSetState(curMoverWallGObj);
                // The two false flags and the list limit the reload to the touched walls. Each
                // collected neighbour then has its doors and windows repositioned.
                DrawHouseImage.current.ReloadAllWall(false, false, doChangeWalls);//刷新墙上的贴图
                foreach (RoomWallDto item in doChangeWalls) {
                    ShareMethods.RefreshDoorAndWinLocationTo2D(item, null, null, null);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveWall_New end " );
    }

    #region 重叠墙处理逻辑

    /// <summary>
    /// 删除重叠墙 并创建墙结合两个墙
    /// </summary>
    /// <param name="curMoverWallGObj"></param>
    public void DeleteOverlapWall(GameObject curMoverWallGObj)
    {
        // Merges the dragged wall with each live wall that lies on the same horizontal or vertical
        // line and overlaps it. Both walls are marked deleted and hidden, replacement walls come
        // from OverlapPointSortCreateWall using all four endpoints, and products hosted on the
        // merged walls are deleted. If no overlap is found, nothing changes.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteOverlapWall start " );
        RoomWallDto curWallData = ShareMethods.GetWallDataByGUID(curMoverWallGObj.name);
        // Products on the dragged wall are collected first, but they are deleted only if a merge
        // actually happens.
        List<RoomProductDto> curRoomProductList = new List<RoomProductDto>();
        foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item.DeleteStatus == (int)DeleteStatus.Precord)
            {
                continue;
            }
            if (item.wallGUID != null && item.wallGUID == curMoverWallGObj.name)
            {
                curRoomProductList.Add(item);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteOverlapWall 1 ");
        List<RoomWallDto> loopCreatWall = new List<RoomWallDto>();
        RoomPointDto curWallBeginP = null;
        RoomPointDto curWallEndP = null;
        ShareMethods.GetWallBeginAndEndPoint(curWallData, out curWallBeginP, out curWallEndP);//贴齐后

        // Without a begin point no comparison is made.
        if (curWallBeginP != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteOverlapWall 2 " );
            //计算和遍历的墙重叠情况  以curWall为准
            bool isNeedBoolLoop = false;
            RoomWallDto wall2 = null;
            foreach (RoomWallDto itemWallData in ShareMethods.currentProgramData.WallList)
            {
                if (itemWallData.DeleteStatus == (int)DeleteStatus.Precord
                     || itemWallData.gUID == curWallData.gUID)
                {
                    continue;
                }
                RoomPointDto itemWallBeginP = null;
                RoomPointDto itemWallEndP = null;
                ShareMethods.GetWallBeginAndEndPoint(itemWallData, out itemWallBeginP, out itemWallEndP);
                if (itemWallBeginP != null)
                {//itemWallBeginP, itemWallEndP
                    // Index 1 means both the begin x values and the end x values differ by less
                    // than overlapDifference, so the walls are vertical on the same x. Index 2 is
                    // the same test on y, for horizontal walls. Sharing a line is not enough: the
                    // spans along the other coordinate must also overlap.
                    int overLapIndex = 0;//重合情况 0不重合 1y轴 2x轴
                    if (Mathf.Abs((float)(curWallBeginP.x - itemWallBeginP.x)) < PlatformDefaultValue.overlapDifference
                        && Mathf.Abs((float)(curWallEndP.x - itemWallEndP.x)) < PlatformDefaultValue.overlapDifference)
                    {
                        // Overlap is strict: some endpoint of one wall must lie strictly between
                        // the endpoints of the other, in either direction. Example: the dragged
                        // wall runs from y 0 to 100 and another from 50 to 200 at the same x; 100
                        // lies inside 50..200, so the index is 1. Walls that only touch, such as
                        // 0..100 and 100..200, fail every strict comparison and are not merged.
                        if ((curWallBeginP.y > itemWallBeginP.y && curWallBeginP.y < itemWallEndP.y)
                            || (curWallBeginP.y < itemWallBeginP.y && curWallBeginP.y > itemWallEndP.y)
                            || (curWallEndP.y > itemWallBeginP.y && curWallEndP.y < itemWallEndP.y)
                            || (curWallEndP.y < itemWallBeginP.y && curWallEndP.y > itemWallEndP.y)
                            || (itemWallBeginP.y > curWallBeginP.y && itemWallBeginP.y < curWallEndP.y)
                            || (itemWallBeginP.y < curWallBeginP.y && itemWallBeginP.y > curWallEndP.y)
                            || (itemWallEndP.y > curWallBeginP.y && itemWallEndP.y < curWallEndP.y)
                            || (itemWallEndP.y < curWallBeginP.y && itemWallEndP.y > curWallEndP.y))
                        {
                            overLapIndex = 1;
                        }
                    }
                    // If both axis tests pass, index 2 replaces index 1.
                    if (Mathf.Abs((float)(curWallBeginP.y - itemWallBeginP.y)) < PlatformDefaultValue.overlapDifference
                        && Mathf.Abs((float)(curWallEndP.y - itemWallEndP.y)) < PlatformDefaultValue.overlapDifference)
                    {
                        if ((curWallBeginP.x > itemWallBeginP.x && curWallBeginP.x < itemWallEndP.x)
                            || (curWallBeginP.x < itemWallBeginP.x && curWallBeginP.x > itemWallEndP.x)
                            || (curWallEndP.x > itemWallBeginP.x && curWallEndP.x < itemWallEndP.x)
                            || (curWallEndP.x < itemWallBeginP.x && curWallEndP.x > itemWallEndP.x)
                            || (itemWallBeginP.x > curWallBeginP.x && itemWallBeginP.x < curWallEndP.x)
                            || (itemWallBeginP.x < curWallBeginP.x && itemWallBeginP.x > curWallEndP.x)
                            || (itemWallEndP.x > curWallBeginP.x && itemWallEndP.x < curWallEndP.x)
                            || (itemWallEndP.x < curWallBeginP.x && itemWallEndP.x > curWallEndP.x))
                        {
                            overLapIndex = 2;
                        }
                    }
                    if (overLapIndex != 0)//重合 开始合并墙
                    {
                        // Products on the other wall join the deletion list.
                        foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
                        {
                            if (item.DeleteStatus == (int)DeleteStatus.Precord)
                            {
                                continue;
                            }
                            if (item.wallGUID != null && item.wallGUID == itemWallData.gUID)
                            {
                                curRoomProductList.Add(item);
                            }
                        }
                        isNeedBoolLoop = true;
                        wall2 = itemWallData;
                        // SetOldTextDic receives the other wall before it is marked deleted.
                        this.SetOldTextDic(itemWallData); 
                        GameObject overlapWallGobj = ShareMethods.GetWallGObj(wall2);
                        if (overlapWallGobj != null) {
                            overlapWallGobj.SetActive(false);
                        }
                        wall2.DeleteStatus = (int)DeleteStatus.Precord;
                        GameObject curWallGobj = ShareMethods.GetWallGObj(curWallData);
                        if (curWallGobj != null) {
                            curWallGobj.SetActive(false);
                        }
                        // The dragged wall is marked deleted on the first overlap, but the loop
                        // keeps using its endpoints. Each further overlapping wall is therefore
                        // merged against the same two points and adds its own new walls.
                        curWallData.DeleteStatus = (int)DeleteStatus.Precord;
                        List<RoomPointDto> curOverlapPoints = new List<RoomPointDto>();
                        curOverlapPoints.Add(curWallBeginP);
                        curOverlapPoints.Add(curWallEndP);
                        curOverlapPoints.Add(itemWallBeginP);
                        curOverlapPoints.Add(itemWallEndP);
                        loopCreatWall.AddRange(DrawHouseImage.current.OverlapPointSortCreateWall(curOverlapPoints, overLapIndex));
                    }

                }

            }
            // Removes duplicates from the new walls: a wall is dropped when an already kept wall
            // has the same two point GUIDs in either order, so A→B and B→A count as one. The first
            // one found is kept.
            if (isNeedBoolLoop)
            {
                List<RoomWallDto> curUseToCreateRoomWall = new List<RoomWallDto>();
                foreach (RoomWallDto item in loopCreatWall)
                {
                    int reWriteIndex = 0;
                    foreach (RoomWallDto itemWall in curUseToCreateRoomWall)
                    {
                        if ((item.BeginPointGUID == itemWall.BeginPointGUID &&
                            item.EndPointGUID == itemWall.EndPointGUID) ||
                            (item.BeginPointGUID == itemWall.EndPointGUID &&
                            item.EndPointGUID == itemWall.BeginPointGUID))
                        {
                            reWriteIndex++;
                        }
                    }
                    if (reWriteIndex == 0)
                    {
                        curUseToCreateRoomWall.Add(item);
                    }
                }
                ShareMethods.currentProgramData.WallList.AddRange(curUseToCreateRoomWall);
                List<RoomWallDto> needReloadWalls = new List<RoomWallDto>();
                // The dragged wall, now marked deleted, is passed to ReloadAllWall together with
                // the new walls.
                needReloadWalls.Add(curWallData);

                needReloadWalls.AddRange(curUseToCreateRoomWall);
                DrawHouseImage.current.ReloadAllWall(true, true, needReloadWalls);
                //delete 产品
                foreach (RoomProductDto item in curRoomProductList)
                {
                    // Products of all merged walls are marked deleted, and their 3D objects are
                    // hidden rather than destroyed.
                    GameObject curProduct3D = ShareMethods.GetProduct3DGObj(item.gUID);
                    item.DeleteStatus = (int)DeleteStatus.Precord;
                    if (curProduct3D != null)
                    {
                        curProduct3D.SetActive(false);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteOverlapWall end " );
    }

    #endregion
    //检查贴齐
    void CheckWallOverlap(GameObject curMoverWallGObj) {
        // Snaps the dragged wall onto the line of a nearly collinear wall. It compares endpoint
        // coordinates with each live wall that shares no live room with the dragged wall, and also
        // requires the mouse to be near that wall's line. A match sets both endpoints' x, or both
        // y, to the other wall's begin coordinate; a later match in WallList overrides an earlier
        // one.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckWallOverlap start " );
        bool isNeedDo = false;
        // Converts the mouse helper position into the points container's local space, the space
        // the point data uses.
        Vector3 mouseCurP = GlobalObject.points.transform.InverseTransformPoint(followMouseGObj.transform.position);
        RoomWallDto curWallData = ShareMethods.GetWallDataByGUID(curMoverWallGObj.name);
        RoomPointDto curWallBeginP = null;
        RoomPointDto curWallEndP = null;
        ShareMethods.GetWallBeginAndEndPoint(curWallData, out curWallBeginP, out curWallEndP);
        if (curWallBeginP != null) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckWallOverlap 1 "  );
            // Collects the walls of every live room that contains the dragged wall, so the wall
            // never snaps onto walls of its own room.
            List<string> relUseWallGUIDS = new List<string>();
            foreach (var item in ShareMethods.currentProgramData.RoomList)
            {
                if (item == null || item.DeleteStatus == (int)DeleteStatus.Precord) { continue; }
                if (item.WallGUIDList != null && item.WallGUIDList.Contains(curMoverWallGObj.name)) {
                    foreach (var item2 in item.WallGUIDList)
                    {
                        if (!relUseWallGUIDS.Contains(item2) && item2 != curMoverWallGObj.name) {
                            relUseWallGUIDS.Add(item2);
                        }                        
                    }
                }
            }
            foreach (RoomWallDto itemWallData in ShareMethods.currentProgramData.WallList)
            {
                if (itemWallData == null || itemWallData.DeleteStatus == (int)DeleteStatus.Precord
                     || itemWallData.gUID == curWallData.gUID || relUseWallGUIDS.Contains(itemWallData.gUID))
                {
                    continue;
                }
                RoomPointDto itemWallBeginP = null;
                RoomPointDto itemWallEndP = null;
                ShareMethods.GetWallBeginAndEndPoint(itemWallData, out itemWallBeginP, out itemWallEndP);
                if (itemWallBeginP != null && itemWallEndP != null)
                {//itemWallBeginP, itemWallEndP
                    bool isNewPoint = false;
                    // curP is the result of GetVerticalIntersectionPoint for the mouse position
                    // against the other wall's line; isNewPoint is not read afterwards.
                    Vector2 curP = shareMathD.GetVerticalIntersectionPoint(new Vector2((float)itemWallBeginP.x, (float)itemWallBeginP.y),
                        new Vector2((float)itemWallEndP.x, (float)itemWallEndP.y), mouseCurP, out isNewPoint);
                    // Example: with overlapDifference d, the x snap needs the begin-to-begin and
                    // end-to-end x gaps both below d and the mouse within 4d of curP in y. Both
                    // endpoints then take the other wall's begin x, which makes the wall vertical
                    // on that line.
                    if ((Mathf.Abs((float)(curWallBeginP.x - itemWallBeginP.x)) < PlatformDefaultValue.overlapDifference)//第二个墙起点x
                        &&
                    (Mathf.Abs((float)(curWallEndP.x - itemWallEndP.x)) < PlatformDefaultValue.overlapDifference)//第二个墙终点x
                    && Mathf.Abs((float)(curP.y - mouseCurP.y)) < PlatformDefaultValue.overlapDifference * 4//拉深距离
                        )
                    {
                        isNeedDo = true;
                        curWallBeginP.x = (float)itemWallBeginP.x;
                        curWallEndP.x = (float)itemWallBeginP.x;
                    }
                    if ((Mathf.Abs((float)(curWallBeginP.y - itemWallBeginP.y)) < PlatformDefaultValue.overlapDifference)//第二个墙起点y
                        &&
                    (Mathf.Abs((float)(curWallEndP.y - itemWallEndP.y)) < PlatformDefaultValue.overlapDifference)//第二个墙终点y
                    && Mathf.Abs((float)(curP.x - mouseCurP.x)) < PlatformDefaultValue.overlapDifference * 4
                        )
                    {
                        isNeedDo = true;
                        curWallBeginP.y = (float)itemWallBeginP.y;
                        curWallEndP.y = (float)itemWallBeginP.y;
                    }
                }
            }
            // Only the point markers move here. MoveWall_New refreshes openings and textures after
            // this returns.
            if (isNeedDo)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckWallOverlap 2 "  );
                if (curWallBeginP != null) {
                    GameObject curBeginPointGObj = ShareMethods.GetPointGObj(curWallBeginP);
                    if (curBeginPointGObj != null)
                    {
                        curBeginPointGObj.transform.localPosition = new Vector3((float)curWallBeginP.x, (float)curWallBeginP.y, -15f);
                    }
                }
                if (curWallEndP != null) {
                    GameObject curEndPointGObj = ShareMethods.GetPointGObj(curWallEndP);
                    if (curEndPointGObj != null)
                    {
                        curEndPointGObj.transform.localPosition = new Vector3((float)curWallEndP.x, (float)curWallEndP.y, -15f);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckWallOverlap end "  );
    }

    /// <summary>
    /// 结束移动墙
    /// </summary>
    /// <param name="curMoverWallGObj"></param>
    public void MoveWallEnd(GameObject curMoverWallGObj) {
        // Ends a drag. The drag-tracking fields are reset first so the next drag starts fresh.
        // Nearby points are then merged into the wall's endpoints, and the wall is rebuilt with
        // ReloadAllWall(true, true). Camera retargeting and custom image rescaling run even when
        // no wall is given.
        ShareMethods.shareMethods.AddLogStrMessage("DragRoom.MoveWallEnd begin!!" );
        moveWallCreatBeginPoint = true;
        moveWallCreatEndPoint = true;
        _curMoveWallLastBeginPoint = null;
        _curMoveWallLastEndPoint = null;
        if (curMoverWallGObj != null)
        {
            // Merging runs before the reload so the rebuilt wall uses the merged point GUIDs.
            MoveWallEndCheckOverlapPoint(curMoverWallGObj);
            ShareMethods.shareMethods.AddLogStrMessage("DragRoom.MoveWallEnd begin 222222!!" );
             List<RoomWallDto> reCreatWall = new List<RoomWallDto>();
             RoomWallDto curWallData = ShareMethods.GetWallDataByGUID(curMoverWallGObj.name);
             reCreatWall.Add(curWallData);
             DrawHouseImage.current.ReloadAllWall(true, true, reCreatWall);  
            ShareMethods.shareMethods.AddLogStrMessage("DragRoom.MoveWallEnd begin 3333333!!" );
        }
        // The plan's extent may have changed, so the camera target is recomputed from the whole
        // point list.
        cHouse3D_Set3DCam.SetCameraTargetPosition(ShareMethods.currentProgramData.PointList,2800f);
        ChangeWallCustomImageScale();
        ShareMethods.shareMethods.AddLogStrMessage("DragRoom.MoveWallEnd end!!" );
    }

    /// <summary>
    /// 移动墙后贴图区域改变
    /// </summary>
    public void ChangeWallCustomImageScale() {
        // For each live wall and each live custom image attached to it, finds the image's 3D
        // object under furniturePanel and reapplies its display mode and size. An image without
        // such an object is skipped. The work grows with walls times images times panel children.
        ShareMethods.shareMethods.AddLogStrMessage("ChangeWallCustomImageScale begin" );
        foreach (RoomWallDto itemWall in ShareMethods.currentProgramData.WallList)
        {
            if (itemWall.DeleteStatus == (int)DeleteStatus.Precord)
            {
                continue;
            }
            foreach (HouseUsedCustomImage itemCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (itemCustomImage.State == (int)DeleteStatus.Precord)
                {
                    continue;
                }
                if (itemWall.gUID == itemCustomImage.WallGUID)
                {//自定义贴图重新加载
                    GameObject curProductGObj3D = null;
                    for (int i = 0; i < GlobalObject.furniturePanel.transform.childCount; i++) {
                        // Matches by a name that contains the image GUID; the first matching child
                        // wins.
                        if (GlobalObject.furniturePanel.transform.GetChild(i).name.Contains(itemCustomImage.gUID))
                        {
                            curProductGObj3D = GlobalObject.furniturePanel.transform.GetChild(i).gameObject;
                            break;
                        }
                    }
                    if (curProductGObj3D == null) { continue; }
                    // Only images with an entry in customImageDic get a new position. That stored
                    // value is placed again inside the wall mesh's current bounds.
                    if (customImageDic.ContainsKey(itemCustomImage.gUID))
                    {//移动墙后变墙包围体范围变大后重新计算转换比例
                        GameObject curWallMesh3DGObj = CHouse3D_DragObject.current.returnWallChildObj(itemCustomImage.WallGUID,itemCustomImage.WallMeshName);
                        if (curWallMesh3DGObj != null && curWallMesh3DGObj.GetComponent<MeshFilter>() != null)
                        {
                            // Bounds are read in x and z because the wall mesh lies in 3D space.
                            Vector2 curMin = new Vector2(curWallMesh3DGObj.GetComponent<MeshFilter>().mesh.bounds.min.x, curWallMesh3DGObj.GetComponent<MeshFilter>().mesh.bounds.min.z);
                            Vector2 curMax = new Vector2(curWallMesh3DGObj.GetComponent<MeshFilter>().mesh.bounds.max.x, curWallMesh3DGObj.GetComponent<MeshFilter>().mesh.bounds.max.z);
                            Vector2 curContainClass = shareMathD.GetPointByMarginSegmentBeginPointTo2D(curMin, curMax, customImageDic[itemCustomImage.gUID]);
                            // The coordinate string keeps its middle field, the height, and
                            // replaces the x and z fields. Example: "1_250_3" with a new point (4,
                            // 7) becomes "4_250_7".
                            string[] posArray = itemCustomImage.coordinate.Split('_');
                            float yHeightValue= float.Parse(posArray[1]);
                            itemCustomImage.coordinate = curContainClass.x + "_" + yHeightValue + "_"+ curContainClass.y;
                        }
                    }
                    Params proParams = new Params();
                    // Exactly one of the three mode flags is set. Any ShowType other than JuZhong
                    // or ZhengPu is treated as tiling (平铺).
                    if (itemCustomImage.ShowType == CustomImageType.JuZhong)
                    {
                        proParams.isJuZhong = 1;
                    }
                    else if (itemCustomImage.ShowType == CustomImageType.ZhengPu)
                    {
                        proParams.isZhengPu = 1;
                    }
                    else {//平铺
                        proParams.isPingPu = 1;
                    }
                    proParams.width = itemCustomImage.Width;
                    proParams.height = itemCustomImage.Height;
                    cHouse3D.ModificationCustomImageData(proParams, curProductGObj3D, false);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeWallCustomImageScale end" );
    }

    #region 设置墙端点吸附操作

    /// <summary>
    /// Welds loose points to the dragged wall's endpoints. Each other live point closer than half
    /// of twoPointDis to the begin point, checked first, or to the end point is absorbed if at
    /// least two walls reference it. Those walls are re-pointed to the endpoint's GUID, and the
    /// absorbed point is marked deleted and its GameObject destroyed.
    /// </summary>
    private void MoveWallEndCheckOverlapPoint(GameObject curMoverWallGObj) {
        if (curMoverWallGObj == null) { return; }
        ShareMethods.shareMethods.AddLogStrMessage("MoveWallEndCheckOverlapPoint begin!!");
        RoomWallDto curWallData = ShareMethods.GetWallDataByGUID(curMoverWallGObj.name);
        RoomPointDto curWallBeginP = null;
        RoomPointDto curWallEndP = null;
        if (curWallData != null)
        {
            ShareMethods.GetWallBeginAndEndPoint(curWallData, out curWallBeginP, out curWallEndP);
            if (curWallBeginP != null && curWallEndP != null)
            {
                Vector2 curWallBeginP2 = new Vector2((float)curWallBeginP.x, (float)curWallBeginP.y);
                Vector2 curWallEndP2 = new Vector2((float)curWallEndP.x, (float)curWallEndP.y);
                foreach (RoomPointDto itemPoint in ShareMethods.currentProgramData.PointList)
                {
                    // The wall's own endpoints, null entries and deleted points are never
                    // candidates.
                    if (itemPoint == null ||
                        itemPoint.DeleteStatus == (int)DeleteStatus.Precord
                        || itemPoint.gUID == curWallBeginP.gUID
                        || itemPoint.gUID == curWallEndP.gUID
                        )
                    {
                        continue;
                    }
                    Vector2 temp = new Vector2((float)itemPoint.x, (float)itemPoint.y);
                    // Example: with a twoPointDis of 20 the radius is 10, so a point 6 away from
                    // the begin point is absorbed into it. Because of the else-if, a point close
                    // to both endpoints joins only the begin point.
                    if (Vector2.Distance(curWallBeginP2, temp) < shareMathD.twoPointDis / 2)
                    {
                        List<RoomWallDto> needChangeWall = new List<RoomWallDto>();
                        List<RoomWallDto> needChangeWall2 = new List<RoomWallDto>();
                        ShareMethods.GetWallsByPoint(itemPoint, out needChangeWall, out needChangeWall2);
                        // A point referenced by one wall or none is left unchanged.
                        if (needChangeWall.Count + needChangeWall2.Count > 1)
                        {
                            // Walls are matched by GUID against WallList so the edits land on its
                            // entries. Walls in the first list get the new BeginPointGUID; walls
                            // in the second list get the new EndPointGUID.
                            foreach (RoomWallDto itemWall in ShareMethods.currentProgramData.WallList)
                            {
                                if (itemWall == null || itemWall.DeleteStatus == (int)DeleteStatus.Precord)
                                {
                                    continue;
                                }
                                foreach (RoomWallDto itemNeedChangeWall in needChangeWall)
                                {
                                    if (itemWall.gUID == itemNeedChangeWall.gUID)
                                    {
                                        itemWall.BeginPointGUID = curWallBeginP.gUID;
                                    }
                                }
                                foreach (RoomWallDto itemNeedChangeWall in needChangeWall2)
                                {
                                    if (itemWall.gUID == itemNeedChangeWall.gUID)
                                    {
                                        itemWall.EndPointGUID = curWallBeginP.gUID;
                                    }
                                }
                            }
                            //获取其它关联要移动墙点的墙 并修改
                            foreach (RoomPointDto item in ShareMethods.currentProgramData.PointList)
                            {
                                if (item == null || item.DeleteStatus == (int)DeleteStatus.Precord)
                                {
                                    continue;
                                }
                                // The absorbed point is only marked deleted in the data, while its
                                // marker object is destroyed outright.
                                if (item.gUID == itemPoint.gUID)
                                {
                                    item.DeleteStatus = (int)DeleteStatus.Precord;
                                    GameObject curPointGObj = ShareMethods.GetPointGObj(itemPoint);
                                    if (curPointGObj != null)
                                    {
                                        Destroy(curPointGObj);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else if (Vector2.Distance(curWallEndP2, temp) < shareMathD.twoPointDis / 2)
                    {
                        List<RoomWallDto> needChangeWall = new List<RoomWallDto>();
                        List<RoomWallDto> needChangeWall2 = new List<RoomWallDto>();
                        ShareMethods.GetWallsByPoint(itemPoint, out needChangeWall, out needChangeWall2);

                        if (needChangeWall.Count + needChangeWall2.Count > 1)
                        {
                            foreach (RoomWallDto itemWall in ShareMethods.currentProgramData.WallList)
                            {
                                if (itemWall == null || itemWall.DeleteStatus == (int)DeleteStatus.Precord)
                                {
                                    continue;
                                }
                                foreach (RoomWallDto itemNeedChangeWall in needChangeWall)
                                {
                                    if (itemWall.gUID == itemNeedChangeWall.gUID)
                                    {
                                        itemWall.BeginPointGUID = curWallEndP.gUID;
                                    }
                                }
                                foreach (RoomWallDto itemNeedChangeWall in needChangeWall2)
                                {
                                    if (itemWall.gUID == itemNeedChangeWall.gUID)
                                    {
                                        itemWall.EndPointGUID = curWallEndP.gUID;
                                    }
                                }
                            }
                            //获取其它关联要移动墙点的墙 并修改
                            foreach (RoomPointDto item in ShareMethods.currentProgramData.PointList)
                            {
                                if (item == null || item.DeleteStatus == (int)DeleteStatus.Precord)
                                {
                                    continue;
                                }
                                if (item.gUID == itemPoint.gUID)
                                {
                                    item.DeleteStatus = (int)DeleteStatus.Precord;
                                    GameObject curPointGObj = ShareMethods.GetPointGObj(itemPoint);
                                    if (curPointGObj != null)
                                    {
                                        Destroy(curPointGObj);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("MoveWallEndCheckOverlapPoint end!!");
    }
    #endregion

    #region 手势缩放操作	

    /// <summary>
    /// 手势缩放
    /// 移动模型2d比例值
    /// </summary>
    /// <param name="gesture"></param>
    void OnPinch(PinchGesture gesture) {
        // Pinch zoom for the 2D plan only. It is ignored when the pointer is over UI, while Unity
        // is paused, or in 3D mode. Started prepares the pivot, Updated changes the scale, and
        // Ended releases it.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnPinch start " );
        if (ShareMethods.shareMethods.isPauseUnity)
        {
            return;
        }
		if (ShareMethods.is3D) { return; }

		//移除手绘线 加入生成线却变成移动墙体的情况 另外优化墙对象指向错误的情况
		if (gesture.Phase == ContinuousGesturePhase.Started)
		{
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnPinch 1 " );
            // On start, the pivot houseAnParent moves to the point under the fingers on the DrawBG
            // surface. If there are several hits the last one wins; if there are none, the pivot
            // keeps its previous position.
            Ray ray = GlobalObject.camera2D.ScreenPointToRay(gesture.Position);
            RaycastHit[] curHits = (Physics.RaycastAll(ray, float.PositiveInfinity));
            foreach (RaycastHit hit in curHits)
            {
                if (hit.transform.CompareTag("DrawBG"))
                {
                    houseAnParent.position = hit.point;
                }
            }
            // The pivot takes the anchor's current scale before the anchor is reparented. Setting
            // Transform.parent keeps the anchor's world pose, so the plan does not jump, and later
            // scaling of houseAnParent zooms around the pinch point.
            houseAnParent.localScale = GlobalObject.houseAnchor.transform.localScale;
            GlobalObject.houseAnchor.transform.parent = houseAnParent;

            isPinch = true;
			isMove = true;
		}
		else if (gesture.Phase == ContinuousGesturePhase.Updated)
		{
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnPinch 2 " );
            //移动模式 缩放值改变墙
            MyOnPinchMove(gesture);
		}
		else if (gesture.Phase == ContinuousGesturePhase.Ended)
		{
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnPinch 3 "  );
            // On end, houseParent is attached to camera2D and the selected wall's box is resized
            // for the new zoom.
            houseParent.transform.parent = GlobalObject.camera2D.transform;
            isPinch = false;
			isMove = false;
            SetWallBoxSize(currentChooseWall);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnPinch end "  );
    }

    /// <summary>
    /// 设置物体大小
    /// </summary>
    /// <param name="gesture"></param>
    void MyOnPinchMove(PinchGesture gesture) {
        // Changes curScaleSize by a tenth of itself per update, clamped between minScaleSize and
        // maxScaleSize. It also updates the scale slider. The new scale is applied to the scene
        // only if isOutBGBorder accepts it.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove start " );
        if (AccurateDrawShareMathods.current.isForceSetwalllength) { 
        }
        // Zoom is blocked while a product group is being added, and on Android or iOS while the
        // plan slider tip is shown.
        if (ShareMethods.shareMethods.isAddProductGroup)
        {
            return;
        }

        //移动端操作平面图滑动条显示时 不能缩放
        if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.IOS)
        {
            if (MobileUIManager.GetWindow<MobileTipPanel>() != null)
            {
                if (MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.activeSelf)
                {
                    return;
                }
            }

        }
        // Example: a curScaleSize of 2 gives a step of 0.2, so zooming in gives 2.2 and zooming
        // out 1.8. If maxScaleSize were 2.1, zooming in would clamp to 2.1. A Delta of exactly
        // zero takes the zoom-out branch.
        scaleChangeNum = curScaleSize / 10;
        if (gesture.Delta > 0f) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove 1 " );
            if (curScaleSize + scaleChangeNum >=
                    PlatformDefaultValue.maxScaleSize)
            {
                curScaleSize = PlatformDefaultValue.maxScaleSize;
            }
            else
            {
                curScaleSize += scaleChangeNum;
            }
        }
        else {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove 2 "  );
            if (curScaleSize - scaleChangeNum <=
                    PlatformDefaultValue.minScaleSize)
            {
                curScaleSize = PlatformDefaultValue.minScaleSize;
            }
            else
            {
                curScaleSize -= scaleChangeNum;
            }
        }
        // The slider shows the new value even if the border check below rejects it. curScaleSize
        // keeps that value, so the next update continues from it.
        UIBaseManger.GetWindow<SetCameraScalePanel>().SetInitValue(curScaleSize, PlatformDefaultValue.minScaleSize, PlatformDefaultValue.maxScaleSize);
        scaleChangeNum = curScaleSize / 10;//修改后scaleChangeNum要重设置值
        if (!isOutBGBorder(curScaleSize)) {
            return;
        }
        setCurHouseAnParentScale();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MyOnPinchMove end "  );
    }

    /// <summary>
    /// Scales the pivot and the background to curScaleSize. Labels, points and closing buttons are
    /// then counter-scaled by the inverse so they keep their on-screen size. Wall sizes are
    /// refreshed last.
    /// </summary>
    public void setCurHouseAnParentScale() {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setCurHouseAnParentScale start " );
        houseAnParent.localScale = new Vector3(curScaleSize, curScaleSize, curScaleSize);
        BGanchor.transform.position = houseAnParent.position;
        BGanchor.transform.localScale = houseAnParent.localScale;
        // Example: a scale of 2 gives a curScale of 0.5. Under a parent scaled by 2, the labels
        // then appear at their original size. numScale keeps this value for other code.
        float curScale = 1f / houseAnParent.localScale.x;
        numScale = curScale;//初始缩放设置
        for (int i = 0; i < GlobalObject.lines.transform.childCount; i++)
        {
            GameObject point = GlobalObject.lines.transform.GetChild(i).gameObject;
            // Selection-state markers and inactive children keep their current scale.
            if (point.name == "wall_choosestate" || point.activeSelf == false || point.name == "ChooesWallState")//墙选中状态点
            {
                continue;
            }
            if (point.name == "WallSelectAlertGObj(Clone)")
            {
                // The alert object is flipped in y. Other labels keep the y sign they already had,
                // so a mirrored label stays mirrored.
                point.transform.localScale = new Vector3(curScale, -curScale, curScale);//其中y轴为负数
            }
            else
            {
                // Every other child is expected to have a Sprite_B child that holds a UILabel.
                UILabel curClable = point.transform.Find("Sprite_B").GetComponentInChildren<UILabel>();
                if (curClable.transform.localScale.y < 0)
                {
                    curClable.transform.localScale = new Vector3(curScale, -curScale, curScale);//其中y轴为负数
                }
                else
                {
                    curClable.transform.localScale = new Vector3(curScale, curScale, curScale);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setCurHouseAnParentScale 1 " );
        //房间线
        foreach (RoomDto item in ShareMethods.currentProgramData.RoomList)
        {
            // Labels of walls in live rooms are set with a positive y, overriding any flip from
            // the loop above.
            if (item == null || item.DeleteStatus == (int)DeleteStatus.Precord)
            {
                continue;
            }
            foreach (var item2 in item.WallGUIDList)
            {
                RoomWallDto tempWall = ShareMethods.GetWallDataByGUID(item2);
                if (tempWall != null)
                {
                    GameObject tempWallGObj = ShareMethods.GetWallGObj(tempWall);
                    if (tempWallGObj != null)
                    {
                        GameObject wallEntity = tempWallGObj.transform.Find("Sprite_B").gameObject;
                        UILabel curClable = wallEntity.GetComponentInChildren<UILabel>();
                        curClable.transform.localScale = new Vector3(curScale, curScale, curScale);
                    }
                }
            }
        }
        // Point markers and closing buttons are rescaled the same way, then the wall and door
        // geometry is refreshed for the new zoom.
        set2DPointScale();//设置点比例
        setBiHeBtnScale();//设置闭合点比例
        DrawLineTo2D.current.refreshWallSize(Vector2.zero);//刷新墙大小
        DrawLineTo2D.current.refreshDoorWallSize();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setCurHouseAnParentScale end "  );
    }

    /// <summary>
    /// 设置闭合按钮比例
    /// </summary>
    public void setBiHeBtnScale() {
        // Counter-scales each closing button, found by the ClosingBtn tag under
        // ClosingButton2DParent, by the inverse of the pivot scale. Other children are left
        // unchanged. It has to run after houseAnParent's scale changes.
        float curScale = 1f / houseAnParent.localScale.x;
        for (int j = 0; j < CustomDrawCreateObj.instance.ClosingButton2DParent.transform.childCount; j++)
        {
            GameObject item = CustomDrawCreateObj.instance.ClosingButton2DParent.transform.GetChild(j).gameObject;
            if (item.CompareTag("ClosingBtn"))
            {
                item.transform.localScale = new Vector3(curScale, curScale, curScale);
            }
        }
    }
    #endregion
}
