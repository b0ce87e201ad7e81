/*
 * Switches the floor-plan editor between drawing rooms in 2D and showing one selected room in 3D.
 * Go3D checks the editor state and picks the room. It shows the loading panel and may prune unused
 * products. It then calls ClearOtherRoomObj for every room queued in dontRenderRoom and starts the
 * Go3DByAsynchronous coroutine, whose handle stopGo3DCoroutine can cancel. ClearOtherRoomObj
 * destroys one room's 3D objects and hands per-side YaoXian, TiJiaoXian and DingXian removal to
 * deleteYaoXianTiJiaoXianDingXianByWall. BeginDrawRoom and EndDrawRoom switch isDrawRoom,
 * closePoints, gaOrigenPoint and the selection state, with EndDrawRoom soft-deleting points that
 * join no other point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Removes the 3D objects of _room while keeping what belongs to selRoom, the room being
    /// entered. Ceiling and floor parents whose names contain _room's GUID are destroyed. Wall
    /// parents are tested by three rules, then furniture, ceiling partitions and BoDaXian objects
    /// are cleared. The remaining floor object gets a fresh material and mesh. Only when selRoom is
    /// given and isCreateAloneWall is true are the wall-side lines of the collected walls removed
    /// at the end; Go3D passes false.
    /// </summary>
    public void ClearOtherRoomObj(RoomDto _room, RoomDto selRoom, bool isCreateAloneWall)
    {
        
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj start ", false);


        //清理3D数据
        if (CHouse3D.all3DCeilingParent.Count > 0)
        {
            // Walks backwards so that RemoveAt(i) never shifts an entry that has not been visited
            // yet.
            for (int i = CHouse3D.all3DCeilingParent.Count - 1; i >= 0; i--)
            {
                GameObject tGobj3DCeiling = CHouse3D.all3DCeilingParent[i];
                if (tGobj3DCeiling != null && tGobj3DCeiling.name.Contains(_room.gUID))
                {
                    if (tGobj3DCeiling != null)
                    {
                        DestroyImmediate(tGobj3DCeiling);
                        tGobj3DCeiling = null;

                    }
                    CHouse3D.all3DCeilingParent.RemoveAt(i);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 1 ", false);
        // Same reverse removal for floor parents, matched by the room GUID appearing anywhere in
        // the object name.
        if (CHouse3D.all3DFloorParent.Count > 0)
        {
            for (int i = CHouse3D.all3DFloorParent.Count - 1; i >= 0; i--)
            {
                GameObject tGobj3DFloor = CHouse3D.all3DFloorParent[i];
                if (tGobj3DFloor != null && tGobj3DFloor.name.Contains(_room.gUID))
                {
                    if (tGobj3DFloor != null)
                    {
                        DestroyImmediate(tGobj3DFloor);
                        tGobj3DFloor = null;
                    }

                    CHouse3D.all3DFloorParent.RemoveAt(i);
                }
            }
        }
        // Filled only after the wall pass, and read only inside the isCreateAloneWall block at the
        // end.
        List<RoomWallDto> walls = new List<RoomWallDto>();
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 2 ", false);
        if (CHouse3D.all3DWallParent.Count > 0)
        {
            for (int i = CHouse3D.all3DWallParent.Count - 1; i >= 0; i--)
            {
                // Each pass removes at most its own element, but the calls made for removed walls
                // can change the list, so an index past the current end is skipped instead of
                // throwing.
                if (i > CHouse3D.all3DWallParent.Count - 1)
                {
                    continue;
                }
                GameObject ttall = CHouse3D.all3DWallParent[i];
                bool isremove = false;
                // First rule: when a selected room is given, any wall object not named in its
                // WallGUIDList is removed.
                if (selRoom != null && ttall != null && !selRoom.WallGUIDList.Contains(ttall.name))
                {
                    isremove = true;
                }

                if (!isremove)
                {
                    // Second rule: the object is removed when its name contains one of _room's
                    // wall GUIDs, unless selRoom also owns that GUID. With selRoom null, every
                    // match is removed.
                    foreach (string wallID in _room.WallGUIDList)
                    {

                        if (ttall != null && ttall.name.Contains(wallID))
                        {
                            if (selRoom != null)
                            {
                                if (!selRoom.WallGUIDList.Contains(wallID))
                                {
                                    isremove = true;
                                    break;
                                }
                            }
                            else
                            {
                                isremove = true;
                                break;
                            }
                        }
                    }
                }
                
                if (!isremove)
                {
                    // Third rule, for walls outside _room's list whose GUID equals this object's
                    // name. The wall is removed when one endpoint is a point of _room and the
                    // other endpoint fails TriangleInPolygonOuterOther_lantavia against _room's
                    // walls.
                    foreach (RoomWallDto tw in ShareMethods.currentProgramData.WallList)
                    {
                        if (tw == null || tw.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (ttall == null || tw.gUID != ttall.name || _room.WallGUIDList.Contains(tw.gUID))
                        {
                            continue;
                        }

                        RoomPointDto p1;
                        RoomPointDto p2;
                        ShareMethods.GetWallBeginAndEndPoint(tw, out p1, out p2);
                        if (p1 == null || p2 == null)
                        {
                            continue;
                        }
                        if (_room.PointGUIDList.Contains(p1.gUID) && !ShareMethods.TriangleInPolygonOuterOther_lantavia(_room.WallGUIDList, new Vector2((float)p2.x, (float)p2.y)))
                        {
                            isremove = true;
                        }
                        else if (_room.PointGUIDList.Contains(p2.gUID) && !ShareMethods.TriangleInPolygonOuterOther_lantavia(_room.WallGUIDList, new Vector2((float)p1.x, (float)p1.y)))
                        {
                            isremove = true;
                        }
                    }
                }



                // Before the wall object goes, each child's render record is dropped. The key is
                // the child name up to its first underscore, so a child named "x_2" passes "x".
                if (isremove && ttall != null)
                {
                    for (int j = 0; j < ttall.transform.childCount; j++)
                    {
                        if (j > ttall.transform.childCount - 1)
                        {
                            continue;
                        }
                        if (ttall.transform.GetChild(j) != null)
                        {
                            GameObject tg = ttall.transform.GetChild(j).gameObject;
                            AccurateDrawCreateGObj.current.RemoveHasRender3D(tg.name.Split('_')[0]);
                        }
                    }
                    // The wall's lines are removed with selRoom as the room to keep, so a side
                    // facing selRoom keeps its lines.
                    RoomWallDto rwd = ShareMethods.GetWallDataByGUID(ttall.name);



                    deleteYaoXianTiJiaoXianDingXianByWall(rwd, selRoom);


                    
                    
                    // Taken out of the shared list before DestroyImmediate so that
                    // CHouse3D.all3DWallParent never holds a destroyed object.
                    CHouse3D.all3DWallParent.Remove(ttall);
                    DestroyImmediate(ttall);
                    ttall = null;

                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 3", false);

        // Reverse loop because DestroyImmediate removes the child from furniturePanel at once,
        // which would shift forward indexes.
        for (int i = GlobalObject.furniturePanel.transform.childCount - 1; i >= 0; i--)
        {
            GameObject tG = GlobalObject.furniturePanel.transform.GetChild(i).gameObject;
            if (tG != null)
            {
                // Turns the object's local x and z into plan coordinates by scaling with
                // ShareMethods.exceptNum; local z becomes the plan's y.
                Vector2 testPoint = new Vector2(tG.transform.localPosition.x * ShareMethods.exceptNum, tG.transform.localPosition.z * ShareMethods.exceptNum);
                // Furniture for which TriangleInPolygonOuterOther returns true against _room's
                // walls is kept.
                if (ShareMethods.TriangleInPolygonOuterOther(_room.WallGUIDList, testPoint))
                {
                    continue;
                }

                // Only objects whose name is longer than 20 characters are deleted; shorter names
                // are left in place.
                if (tG.name.Length > 20)
                {
                    FurnitureInfo3D tMesh3DScript = tG.GetComponentInChildren<FurnitureInfo3D>();
                    if (tMesh3DScript != null)
                    {
                        RoomProductDto tMyPDto = tMesh3DScript.GetMyProductDto();
                        if (tMyPDto != null)
                        {
                            // TiJiaoXian and DingXian of the product are always removed, and
                            // YaoXian only when zhuZiYaoXianList exists.
                            DownloadAndCreateAssect.downloadAndCreateAssect.DeleteTiJiaoXianAndDingXianByRoomProDto(tMyPDto);
                            if (tMyPDto.zhuZiYaoXianList != null)
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.DeleteYaoxianByRoomProDto(tMyPDto, false);
                            }
                        }
                    }
                    
                    
                    


                    DestroyImmediate(tG);
                    tG = null;
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 4 ", false);

        foreach (CeilingPartitionDto cpDto in _room.CeilingPartitionList)
        {
            if (cpDto == null)
            {
                continue;
            }
            // Each ceiling partition object is found under CeilingPartitionParent by its GUID; a
            // partition with no object is skipped.
            GameObject obj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, cpDto.GUID);
            if (obj != null)
            {
                DestroyImmediate(obj);
                obj = null;
            }

        }
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 5 ", false);

        GameObject tGFloor = null;
        GameObject tGCeil;
        // Looks the floor up again after the floor loop above; if one is still found it is rebuilt
        // instead of destroyed.
        ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(_room.gUID, out tGCeil, out tGFloor);
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 6 ", false);

        if (tGFloor != null)
        {
            // The texture is dropped before changeFloorMaterial assigns the room's material. The
            // mesh is then regenerated from the room's floor width and height.
            tGFloor.GetComponent<Renderer>().material.mainTexture = null;
            ChangeFloorMaterial.changeFloorMaterial(tGFloor, _room);
            float roomW, roomH;
            ChangeFloorMaterial.getFloorWidthAndHeight(_room, out roomW, out roomH);
            ShareMethods.Refresh3DFloorMesh(tGFloor, roomW, roomH, true);
        }
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 7 ", false);
        //delete bodaxian
        foreach (BoDaXianDto btemp in _room.BoDaXianList)
        {
            // Gets every object of the BoDaXian group. Textures are cleared on objects that have a
            // Renderer before each object is destroyed.
            List<GameObject> bS = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianGroupObjs(btemp, false);

            for (int i = 0; i < bS.Count; i++)
            {
                if (bS[i] == null)
                {
                    continue;
                }
                if (bS[i].GetComponent<Renderer>() != null)
                {
                    bS[i].GetComponent<Renderer>().material.mainTexture = null;
                }
                DestroyImmediate(bS[i]);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj 8 ", false);

        // Collects _room's live walls, using Contains so that a GUID listed twice yields one
        // entry.
        foreach (string id in _room.WallGUIDList)
        {
            RoomWallDto tempData = ShareMethods.GetWallDataByGUID(id);
            if (tempData == null || tempData.DeleteStatus == 1)
            {
                continue;
            }
            if (!walls.Contains(tempData))
            {
                walls.Add(tempData);
            }

        }
        // Adds live walls outside selRoom that touch one of selRoom's points while their other
        // endpoint fails the _lantavia test. This is the same test the wall pass applies against
        // _room.
        if (selRoom != null && isCreateAloneWall)
        {
            foreach (RoomWallDto tw in ShareMethods.currentProgramData.WallList)
            {
                if (tw == null || tw.DeleteStatus == 1)
                {
                    continue;
                }
                if (selRoom.WallGUIDList.Contains(tw.gUID))
                {
                    continue;
                }

                RoomPointDto p1;
                RoomPointDto p2;
                ShareMethods.GetWallBeginAndEndPoint(tw, out p1, out p2);
                if (p1 == null || p2 == null)
                {
                    continue;
                }
                bool isNeed = false;
                if (selRoom.PointGUIDList.Contains(p1.gUID) && !ShareMethods.TriangleInPolygonOuterOther_lantavia(selRoom.WallGUIDList, new Vector2((float)p2.x, (float)p2.y)))
                {
                    isNeed = true;
                }
                else if (selRoom.PointGUIDList.Contains(p2.gUID) && !ShareMethods.TriangleInPolygonOuterOther_lantavia(selRoom.WallGUIDList, new Vector2((float)p1.x, (float)p1.y)))
                {
                    isNeed = true;
                }
                if (isNeed)
                {
                    if (!walls.Contains(tw))
                    {
                        walls.Add(tw);
                    }
                }
            }



            // Each collected wall is cleaned with _room as the room to keep, so only sides facing
            // other rooms lose their lines.
            foreach (RoomWallDto tw in walls)
            {
                deleteYaoXianTiJiaoXianDingXianByWall(tw, _room);
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("ClearOtherRoomObj end ", false);
    }
    /// <summary>
    /// Removes the YaoXian, TiJiaoXian and DingXian objects on one or both sides ("a" and "b") of a
    /// wall. A side keeps its objects only when the room on that side, as reported by
    /// Get2DWallMeshInRoom, has curRoom's GUID. Both sides are cleared when curRoom is null, when
    /// curRoom does not list the wall, or when neither side's room matches. Example: a wall with
    /// curRoom on side A and another room on side B loses only its B-side objects.
    /// </summary>
    public void deleteYaoXianTiJiaoXianDingXianByWall(RoomWallDto wall,RoomDto curRoom) {
        if (wall == null) {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 1 ", false);
        bool isRemovea = true;
        bool isRemoveb = true;
        // A wall outside curRoom's list cannot face curRoom, so both sides are cleared without
        // looking up the side rooms.
        if (curRoom != null && !curRoom.WallGUIDList.Contains(wall.gUID))
        {
            isRemovea = true;
            isRemoveb = true;
        }
        else
        {
            RoomDto aRoom = null;
            RoomDto bRoom = null;
            ShareMethods.Get2DWallMeshInRoom(wall, out aRoom, out bRoom);
            GameObject tempWall = ShareMethods.getWallObjectByGUID(wall.gUID);
            GameObject tempA = ShareMethods.GetSubGameObjectBySubName(tempWall, "WallMesh_A");
            GameObject tempB = ShareMethods.GetSubGameObjectBySubName(tempWall, "WallMesh_B");

            // The flags start as true, and only a side whose room GUID equals curRoom's is
            // switched to keep.
            if (aRoom != null && curRoom != null && aRoom.gUID == curRoom.gUID)
            {
                isRemovea = false;
            }
            if (bRoom != null && curRoom != null && bRoom.gUID == curRoom.gUID)
            {
                isRemoveb = false;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 2 ", false);
        if (isRemovea)
        {
            // Deleted entries are skipped. The side is chosen by a substring test on WallMeshName,
            // so a name that contains both letters is handled in both passes.
            foreach (YaoXianDto yx in wall.YaoXianList)
            {
                if (yx == null || yx.DeleteStatus == 1)
                {
                    continue;
                }
                if (yx.WallMeshName.Contains("a"))
                {
                    // Destroys the object of the YaoXian and the object of its WallTex, clearing
                    // textures first; either may already be missing.
                    GameObject t1 = ShareMethods.GetProduct3DGObj(yx.GUID);
                    GameObject t2 = ShareMethods.GetProduct3DGObj(yx.WallTex.GUID);
                    if (t1 != null)
                    {
                        if (t1.GetComponent<Renderer>() != null)
                        {
                            t1.GetComponent<Renderer>().material.mainTexture = null;
                        }
                        DestroyImmediate(t1);
                    }
                    if (t2 != null)
                    {
                        if (t2.GetComponent<Renderer>() != null)
                        {
                            t2.GetComponent<Renderer>().material.mainTexture = null;
                        }
                        DestroyImmediate(t2);
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 2 aaa ", false);

            GameObject aTx;
            GameObject aDx;
            // Fetches this side's TiJiaoXian and DingXian objects by wall GUID and side letter;
            // each is destroyed only if found.
            ShareMethods.GetWallTiJiaoXianAndDingXian(wall.gUID, "a", out aTx, out aDx);

            if (aTx != null)
            {
                if (aTx.GetComponent<Renderer>() != null)
                {
                    aTx.GetComponent<Renderer>().material.mainTexture = null;
                }
                DestroyImmediate(aTx);
            }

            if (aDx != null)
            {
                if (aDx.GetComponent<Renderer>() != null)
                {
                    aDx.GetComponent<Renderer>().material.mainTexture = null;
                }
                DestroyImmediate(aDx);
            }
            ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 2 bbb ", false);
        }
        ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 3 ", false);
        // Mirror of the A-side pass for side "b", using the same rule on WallMeshName.
        if (isRemoveb)
        {
            foreach (YaoXianDto yx in wall.YaoXianList)
            {
                if (yx == null || yx.DeleteStatus == 1)
                {
                    continue;
                }
                if (yx.WallMeshName.Contains("b"))
                {
                    GameObject t1 = ShareMethods.GetProduct3DGObj(yx.GUID);
                    GameObject t2 = ShareMethods.GetProduct3DGObj(yx.WallTex.GUID);
                    if (t1 != null)
                    {
                        if (t1.GetComponent<Renderer>() != null)
                        {
                            t1.GetComponent<Renderer>().material.mainTexture = null;
                        }
                        DestroyImmediate(t1);
                    }
                    if (t2 != null)
                    {
                        if (t2.GetComponent<Renderer>() != null)
                        {
                            t2.GetComponent<Renderer>().material.mainTexture = null;
                        }
                        DestroyImmediate(t2);
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 4 ", false);
            GameObject bTx;
            GameObject bDx;
            // Same lookup with side letter "b".
            ShareMethods.GetWallTiJiaoXianAndDingXian(wall.gUID, "b", out bTx, out bDx);

            if (bTx != null)
            {
                if (bTx.GetComponent<Renderer>() != null)
                {
                    bTx.GetComponent<Renderer>().material.mainTexture = null;
                }
                DestroyImmediate(bTx);
            }

            if (bDx != null)
            {
                if (bDx.GetComponent<Renderer>() != null)
                {
                    bDx.GetComponent<Renderer>().material.mainTexture = null;
                }
                DestroyImmediate(bDx);
            }
            ShareMethods.shareMethods.AddLogStrMessage("deleteYaoXianTiJiaoXianDingXianByWall 5 ", false);
        }
    }

    /// <summary>
    /// Enters 3D view for one room and returns early, with a toast, when a facsimile base map or a
    /// product group is being set. It also returns early when several live rooms exist and none is
    /// selected, or when RoomList is empty. With exactly one live room that room is selected
    /// automatically. isUseMemoryJudge makes it record the room's walls before pruning and hand
    /// them to the coroutine.
    /// </summary>
    public void Go3D(bool isUseMemoryJudge)
    {
        AppCurrentMode = AppMode.NormalMode;
        ShareMethods.shareMethods.AddLogStrMessage("Go3D 11 ShareMethods.currentClickRoomGUID  = " + ShareMethods.currentClickRoomGUID,false);

        // Checked before EndDrawRoom, so an active drawing session stays open when this returns.
        if (facsimileStart)
        {
            ShareMethods.shareMethods.AddLogStrMessage("Go3D  begin 正在设置临摹底图 return", false);
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在设置临摹底图");
            return;
        }

        // Drawing is closed before the group check, so it stays closed even if Go3D returns on
        // that check.
        if (isDrawRoom)
        {
            ShareMethods.shareMethods.AddLogStrMessage("Go3D  isDrawRoom ",false);
            EndDrawRoom();
        }
        if (ShareMethods.shareMethods.isAddProductGroup) {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("正在设置组合");
            return;
        }
        if (ShareMethods.currentProgramData.RoomList.Count >= 1)
        {
            List<RoomDto> liveRooms = new List<RoomDto>();
            // Null and soft-deleted rooms are not counted, so the one-room and many-room rules
            // apply to live rooms only.
            for (int i = 0; i < ShareMethods.currentProgramData.RoomList.Count; i++)
            {
                if (ShareMethods.currentProgramData.RoomList[i] == null || ShareMethods.currentProgramData.RoomList[i].DeleteStatus == 1)
                {
                    continue;
                }
                liveRooms.Add(ShareMethods.currentProgramData.RoomList[i]);
            }
            // With more than one live room and a selection already made, the selection is kept and
            // nothing is changed here.
            if (liveRooms.Count > 1 && ShareMethods.currentClickRoomGUID == string.Empty)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("需选中一间房间");
                return;
            }
            else if (liveRooms.Count == 1)
            {
                ShareMethods.currentClickRoomGUID = liveRooms[0].gUID;
                TapSelectRoom(liveRooms[0]);
            }

        }
        else if (ShareMethods.currentProgramData.RoomList.Count == 0)
        {
            ShareMethods.shareMethods.AddLogStrMessage("Go3D  return 没有封闭房间! ",false);

            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("没有封闭房间");
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("Go3D ShareMethods.currentClickRoomGUID  = " + ShareMethods.currentClickRoomGUID,false);
        // May be null, for example when RoomList has entries but none is live; then nothing from
        // the nowRoom block runs and no coroutine starts.
        RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        ShareMethods.currentProgramData.DisplayType = -1;

        // The loading panel is shown with a cancel option before any removal work or the coroutine
        // begins.
        LoadingPanel.loadingPanel.cancelType = LoadingCancelType.ShowCancle;
        CUserInterface.fnSetLoading("1");
           
        List<RoomWallDto> oldWall = new List<RoomWallDto>();

        // The wall list is taken before clearAll2DDontUsedPro runs, so the coroutine receives the
        // room's walls from before pruning.
        if (isUseMemoryJudge)
        {
            ShareMethods.shareMethods.AddLogStrMessage("Go3D isUseMemoryJudge",false);
            int oldProductCount = 0;
            if (ShareMethods.currentClickRoomGUID != string.Empty && nowRoom != null)
            {
                if (nowRoom.RoomProductDtoGUIDList != null)
                {
                    oldProductCount = nowRoom.RoomProductDtoGUIDList.Count;
                }
                oldWall = ShareMethods.shareMethods.getCurrentRoomAllWallData(nowRoom);

            }
            ShareMethods.shareMethods.clearAll2DDontUsedPro();
            CUserInterface.fnGetMemoryToIOS();
        }
        List<string> ProductsendIds =null;
        if (nowRoom != null)
        {
            // Works out which products to remove for this room and clears them before the 3D build
            // starts.
            ProductsendIds = ShareMethods.shareMethods.getRemoveProductIDsByRoom(nowRoom);
            ShareMethods.shareMethods.clearDontUsedProByIDs(ProductsendIds, nowRoom);
        }
        ShareMethods.shareMethods.AddLogStrMessage("Go3D 1", false);

        if (nowRoom != null)
        {
            // Reset on every entry so that the coroutine starts with an empty door and window
            // record.
            Go3DIsCreateDoorWin.Clear();
            // Each queued room is cleared relative to nowRoom without the isCreateAloneWall step,
            // and then the queue is emptied.
            if (dontRenderRoom != null && dontRenderRoom.Count > 0) { 
                foreach(RoomDto tD in dontRenderRoom)
                {
                    ClearOtherRoomObj(tD, nowRoom, false);
                }
            }
            dontRenderRoom.Clear();
            mySendLogController.createU3DSingleRoomGo3DTimeLog(sendLogCheckNum.StartTime, "currentRoom = " + nowRoom.gUID);
            // Both branches start the same coroutine; only the memory path passes the recorded
            // wall list, the other passes null.
            if (!isUseMemoryJudge)
            {
                ShareMethods.shareMethods.AddLogStrMessage("Go3D isUseMemoryJudge !isUseMemoryJudge",false);
                go3DCoroutine = StartCoroutine(Go3DByAsynchronous(isUseMemoryJudge, nowRoom,null, false, true));//异步
            }
            else {
                ShareMethods.shareMethods.AddLogStrMessage("Go3D isUseMemoryJudge isUseMemoryJudge",false);
                go3DCoroutine = StartCoroutine(Go3DByAsynchronous(isUseMemoryJudge, nowRoom, oldWall, false,true));//异步
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("Go3D END",false);
    }

    /// <summary>
    /// Stops the running 3D build, if any, and forgets its handle, so a second call does nothing.
    /// </summary>
    public void stopGo3DCoroutine() {
        if (go3DCoroutine != null) {
            StopCoroutine(go3DCoroutine);
        }
        go3DCoroutine = null;
    }
    /// <summary>
    /// Same stop-and-forget pattern for the JSON read coroutine.
    /// </summary>
    public void stopReadJsonCoroutine()
    {
        if (readJsonCoroutine != null)
        {
            StopCoroutine(readJsonCoroutine);
        }
        readJsonCoroutine = null;
    }

    
    /// <summary>
    /// Creates objects only for BoDaXian entries that are non-null with DeleteStatus 0; a null or
    /// empty list creates nothing. is3D and isGo3D are passed through unchanged.
    /// </summary>
    public void createCurrentRoomBoDaXian(RoomDto cRoomDto, bool is3D, bool isGo3D = false)
    {
        ShareMethods.shareMethods.AddLogStrMessage("createCurrentRoomBoDaXian state is3D ="+is3D,false);
        if (cRoomDto.BoDaXianList != null && cRoomDto.BoDaXianList.Count > 0)
        {
            for (int j = 0; j < cRoomDto.BoDaXianList.Count; j++)
            {
                if (cRoomDto.BoDaXianList[j] != null && cRoomDto.BoDaXianList[j].DeleteStatus == 0)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianObj(cRoomDto.BoDaXianList[j], is3D, isGo3D);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("createCurrentRoomBoDaXian end",false);
    }

    /// <summary>
    /// Refreshes YaoXian for each wall GUID of the room, skipping soft-deleted walls; the lookup
    /// result is used without a null check.
    /// </summary>
    public void createCurrentRoomYaoXian(RoomDto cRoomDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("createCurrentRoomYaoXian start",false);
        for (int i = 0; i < cRoomDto.WallGUIDList.Count; i++)
        {
            RoomWallDto tw = ShareMethods.GetWallDataByGUID(cRoomDto.WallGUIDList[i]);
            if (tw.DeleteStatus == 1)
            {
                continue;
            }
            DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(tw, true);
        }
        ShareMethods.shareMethods.AddLogStrMessage("createCurrentRoomYaoXian end",false);
    }

    /// <summary>
    /// Puts the editor into room drawing mode. It drops the wall and point selection, ends
    /// rectangle drawing, deselects the room and clears currentClickRoomGUID. It then sets
    /// isDrawRoom and isAddClosePoints, clears closePoints and shows the 2D points. On mobile with
    /// fromMobile set, drawing is switched off again and createMobileDefPoint decides whether to
    /// place a starting point.
    /// </summary>
    public void BeginDrawRoom(bool fromMobile)
    {
        if (currentChooseWall != null) {
            WallCenterLineDrawScript.current.clearSelectWallRelationWallStatus(currentChooseWall,0);
            clearCurChooseWall();
        }

        // The first live wall that has a 3D object triggers one clearDontUsedProByIDs(null, null);
        // the loop breaks so it runs at most once.
        foreach (RoomWallDto tw in ShareMethods.currentProgramData.WallList)
        {
            if (tw == null || tw.DeleteStatus == 1)
            {
                continue;
            }
            GameObject wall3D = ShareMethods.GetWall3DGObjByWallGUID(tw.gUID);
            if (wall3D != null)
            {
                ShareMethods.shareMethods.clearDontUsedProByIDs(null, null);
                break;
            }
        }

        //判断选中的点是否是切断选中后残留的
        clearPointSelectedStatusGObj();
        DORBERIX.DrawRoom.ClearLastPoint();
        // A rectangle drawing still in progress is ended before the new session starts.
        if (isDrawRectRoom) {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("BeginDrawRoom 3");
            DrawHouseImage.current.EndRectRoom();
        }
        ShareMethods.shareMethods.AddLogStrMessage("BeginDrawRoom statr", false);
        changeVersionTo1();
        UnselectedRoom();
        ShareMethods.shareMethods.AddLogStrMessage("BeginDrawRoom 0");
        

        ShareMethods.currentClickRoomGUID = string.Empty;

        isDrawRoom = true;
        isAddClosePoints = true;
        closePoints.Clear();

        EndRectDrawRoom();
        ShareMethods.shareMethods.AddLogStrMessage("BeginDrawRoom 1");
        ShareMethods.showOrHidden2DRoomPoint(true);
        if (gaOrigenPoint != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("BeginDrawRoom 2");
            DrawHouseImage.current.setPointSelectedStatus(gaOrigenPoint, false);
            gaOrigenPoint = null;
        }
        ShareMethods.shareMethods.AddLogStrMessage("BeginDrawRoom end", false);

        // Runs while isDrawRoom is still true, so with no live points the message is "2" even on
        // the mobile path that clears the flag next.
        setDrawWallHelpMessage();
        if (ShareMethods.curDeviceType == MyDeviceType.IOS || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (fromMobile)
            {
                    isDrawRoom = false;
                    drawRoomScript.createMobileDefPoint();
            }

        }
    }
    /// <summary>
    /// On mobile, unless the top panel was opened with a facsimile, this guides the first point of
    /// a new plan. A plan counts as first when no live point has any related point GUID. The first
    /// time, it either starts the facsimile drag tip or turns drawing back on and taps a start
    /// point 103 units below the slider tip. Otherwise it re-shows the drag popup while a stored
    /// counter is below 3.
    /// </summary>
    public void createMobileDefPoint()
    {
        if (ShareMethods.curDeviceType == MyDeviceType.IOS || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (MobileUIManager.GetWindow<MobileTopBtnPanel>().openWithFasmile == false)
            {
                bool isFirst = true;
                foreach (RoomPointDto tp in ShareMethods.currentProgramData.PointList)
                {
                    if (tp != null && tp.DeleteStatus == 0)
                    {
                        List<string> relationGUIDs = tp.GetAllRelationPointGUIDs();
                        if (relationGUIDs.Count > 0)
                        {
                            isFirst = false;
                            break;
                        }
                    }
                }
                if (isFirst)
                {
                    // IsFirstFasSet takes precedence; in that case no point is placed and
                    // isDrawRoom stays false.
                    if (MobileUIManager.GetWindow<MobileTipPanel>().IsFirstFasSet)
                    {
                        MobileUIManager.GetWindow<MobileTipPanel>().setFascimileFirstDragMouse();
                    }
                    else
                    {
                        isDrawRoom = true;

                        // The tip is reset to its local origin first, so the dot is derived from a
                        // fixed spot: its world x and its world y minus 103.
                        MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.transform.localPosition = Vector3.zero;
                        Vector2 Dot = new Vector2(MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.transform.position.x, MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.transform.position.y - 103);
                        // Status 1 shows the guide panel and stores the dot instead of placing the
                        // point, then sets the status to 0. The next call therefore taps the point
                        // directly.
                        if (ZFTools.getMobileGuidStringStatus() == 1)
                        {
                            MobileUIManager.GetWindow<MobileTipPanel>().MobileGuidePanel.gameObject.SetActive(true);

                            MobileUIManager.GetWindow<MobileTipPanel>().DotPos = Dot;
                            ZFTools.setMobileGuidStringStatus(0);
                        }
                        else
                        {
                            MobileUIManager.GetWindow<MobileTipPanel>().SliderDrawTip.SetActive(true);
                            WallCenterLineDrawScript.current.OnTapDrawRoomPoint(Dot, true, false, false);
                        }

                        MobileUIManager.GetWindow<MobileTipPanel>().SetMoveAnchor(false);
                    }
                }
                else if (ZFTools.getMobileAnchorFirstSetStatus() < 3)
                {
                    // Switching the popup off and on re-triggers its activation. The counter is
                    // raised each time, so with a start of 0 the popup appears for counter values
                    // 0, 1 and 2 and then no more.
                    MobileUIManager.GetWindow<MobileTipPanel>().DragDotPop.SetActive(false);
                    MobileUIManager.GetWindow<MobileTipPanel>().DragDotPop.SetActive(true);
                    ZFTools.setMobileAnchorFirstSetStatus(ZFTools.getMobileAnchorFirstSetStatus() + 1);
                }
            }
        }
    }
    /// <summary>
    /// Picks the help message code. Any live point means "0", whatever isDrawRoom says. Otherwise
    /// the code is "2" while drawing and "1" when not drawing.
    /// </summary>
    void setDrawWallHelpMessage()
    {
        bool IsDraw = false;
        if (ShareMethods.currentProgramData != null && ShareMethods.currentProgramData.PointList != null)
        {
            foreach (RoomPointDto tp in ShareMethods.currentProgramData.PointList)
            {
                if (tp == null || tp.DeleteStatus == 1)
                {
                    continue;
                }
                IsDraw = true;
                break;
            }
        }
        if (IsDraw)//正在绘 编
        {
            CSencesController.Instance.fnSetDrawWallHelpMessage("0");
        }
        else if (isDrawRoom)//绘房间
        {
            CSencesController.Instance.fnSetDrawWallHelpMessage("2");
        }
        else//未选择
        {
            CSencesController.Instance.fnSetDrawWallHelpMessage("1");
        }
    }
    /// <summary>
    /// Leaves room drawing mode. It clears suggestion paths, drag tags, the last point, the tip and
    /// the mouse-follow line. Points that join no other point are soft-deleted. It then deselects
    /// the origin point, hides the 2D points, updates the help message and resets closePoints and
    /// the wall and point selection.
    /// </summary>
    public void EndDrawRoom()
    {
        WallSizeController.Instance.UnSelect = false;
        if (null != DrawHouseImage.current.ClosePaths)
        {
            CustomDrawCreateObj.instance.clearSuggestionClosingPoints(DrawHouseImage.current.ClosePaths);
        }

        // Children still tagged "DragingPoint" are retagged "Point", so no point stays in a drag
        // state after drawing ends.
        for (int i = 0; i < GlobalObject.points.transform.childCount; i++)
        {
            if (GlobalObject.points.transform.GetChild(i).tag == "DragingPoint")
            {
                GlobalObject.points.transform.GetChild(i).tag = "Point";
            }
        }
        DORBERIX.DrawRoom.ClearLastPoint();
        ShareMethods.shareMethods.AddLogStrMessage("EndDrawRoom start", false);
        DrawHouseImage.current.DestoryTip();
        isDrawRoom = false;
        _lastPoint = null;
        RemoveFollowMouseGObjAndLine();
        ShareMethods.shareMethods.AddLogStrMessage("EndDrawRoom 1", false);
        foreach (RoomPointDto temp in ShareMethods.currentProgramData.PointList)
        {
            if (temp == null || temp.DeleteStatus == 1)
            {
                continue;
            }
            // A point that fails CheckDragPointObtainOtherPoint loses its object and is marked
            // DeleteStatus 1, but stays in PointList. Destroy here takes effect at the end of the
            // frame, unlike DestroyImmediate elsewhere in this class.
            if (!ShareMethods.CheckDragPointObtainOtherPoint(temp))
            {
                GameObject tempObj = ShareMethods.GetPointGObj(temp);
                if (tempObj != null)
                {
                    Destroy(tempObj);
                }
                temp.DeleteStatus = 1;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("EndDrawRoom 2", false);
        if (gaOrigenPoint != null)
        {
            DrawHouseImage.current.setPointSelectedStatus(gaOrigenPoint, false);
            gaOrigenPoint = null;
        }
        ShareMethods.shareMethods.AddLogStrMessage("EndDrawRoom 3", false);
        
        ShareMethods.showOrHidden2DRoomPoint(false);
        ShareMethods.shareMethods.AddLogStrMessage("EndDrawRoom end", false);

        // Runs after isDrawRoom is set to false, so the result is "0" when live points remain and
        // "1" otherwise.
        setDrawWallHelpMessage();
        closePoints.Clear();
        // On mobile the wall-change tip is hidden and the related walls are cleared as well.
        if (ShareMethods.curDeviceType == MyDeviceType.IOS || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if (WallCenterLineDrawScript.current.ChangeWallTip != null)
            {
                WallCenterLineDrawScript.current.ChangeWallTip.SetActive(false);
            }
            WallCenterLineDrawScript.current.clearRealtionAthenaWalls();

        }

        clearCurChooseWall();
        clearCurChosePoint();



        // Cleared last, after the selection helpers, so no tapped object is carried into the next
        // mode.
        ontapGObj = null;
    }
}
