/*
 * Hides or restores walls and everything attached to them according to where the 3D orbit camera
 * looks. It also reparents or destroys furniture linked to walls through the static
 * FurnitureInfoList, and captures screenshots that become PNG files and entries in the current
 * plan's solutionTextures. RefulshWall walks refulshWallCurrentAllWall, first showing each wall's
 * children and attachments, then hiding those whose direction falls in an angle band matching the
 * camera yaw; setFurnitureActive does the per-wall show or hide. Both capture coroutines write a
 * full image and a small copy, poll for each file, then record a screenshot entry that may become
 * the plan's main image.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// Refreshes which walls and wall attachments are visible for the current camera pose, reading
    /// the cached collections refulshWallCurrentAllWall, refulshWallRoomPointsDic and
    /// refulshWallMeshInRoom. Any exception inside the main body is caught and logged, so a failure
    /// on one wall leaves the walls before it updated and the rest untouched, and the end log is
    /// still written.
    /// </summary>
    public void RefulshWall(bool isDragUpdate = false)
    {
        // A full refresh first calls RefulshWallDragStart; a drag update skips it and works with
        // the cached collections as they stand.
        if (!isDragUpdate)
        {
            RefulshWallDragStart();
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshWall start  ", false);
        // This early return comes after the drag-start step and the start log, so in edit view no
        // end log follows.
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
            return;
        try
        {
            // Pitch thresholds apply only outside cloud rendering, isSetQuanJingCamera and ceiling
            // drawing. Example: pitch -40 hides the floor and keeps ceiling colliders; pitch 0
            // shows the floor with colliders on; pitch 45 shows the floor and turns ceiling
            // colliders off. The bounds are strict, so exactly -35 still shows the floor and
            // exactly 30 keeps the colliders.
            if (!cloudRenderStatus && !isSetQuanJingCamera && !DrawCeilingPartition.current.isDrawCeilingState)
            {
                if (GlobalObject.camera3D.GetComponent<TBOrbit>().Pitch < -35)
                {
                    showFloorObject(false);
                }
                else
                {
                    showFloorObject(true);
                }
                if (GlobalObject.camera3D.GetComponent<TBOrbit>().Pitch > 30)
                {
                    setCeilMeshCollider(false);
                }
                else
                {
                    setCeilMeshCollider(true);
                }
            }
            // In the three special states the floor is forced visible and the ceiling collider
            // state is left as it was.
            if (cloudRenderStatus || isSetQuanJingCamera || DrawCeilingPartition.current.isDrawCeilingState)
            {
                showFloorObject(true); //绘制铺贴吊顶区域时一直显示铺地板
            }

            // Unity reports local Euler angles in the 0 to 360 range, which is the scale every
            // camera band below is written in.
            float cameraAngle = GlobalObject.camera3D.transform.localEulerAngles.y;
            if (refulshWallCurrentAllWall != null && refulshWallCurrentAllWall.Count > 0)
            {
                List<RoomWallDto> allPeripheral = ShareMethods.shareMethods.getAllPeripheralWall();
                foreach (RoomWallDto roomWall in refulshWallCurrentAllWall)
                {
                    GameObject wallObject = ShareMethods.getWallObjectByGUID(roomWall.gUID);
                    // Walls without a scene object, without a room, or without both end points are
                    // skipped; the room check also guards the rooms[0] lookups further down.
                    if (wallObject == null) continue;
                    List<RoomDto> rooms = ShareMethods.GetWallInRoom(roomWall.gUID);
                    if (rooms.Count <= 0) continue;
                    RoomPointDto rpstart = null;
                    RoomPointDto rpEnd = null;
                    ShareMethods.GetWallBeginAndEndPoint(roomWall, out rpstart, out rpEnd);
                    if (rpstart == null || rpEnd == null) continue;
                    Vector2 startPoint = new Vector2((float)rpstart.x, (float)rpstart.y);
                    Vector2 endPoint = new Vector2((float)rpEnd.x, (float)rpEnd.y);

                    // For the ixlavan provider every wall is reset first: unit scale, renderers
                    // on, and all children and grandchildren active, so hides from an earlier
                    // refresh are undone before new ones are applied.
                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                    {
                        wallObject.transform.localScale = new Vector3(1, 1, 1);
                        for (int j = 0; j < wallObject.transform.childCount; j++)
                        {
                            Transform ochange = wallObject.transform.GetChild(j);
                            if (ochange.GetComponent<Renderer>() != null)
                            {
                                ochange.GetComponent<Renderer>().enabled = true;
                            }
                            ochange.gameObject.SetActive(true);
                            for (int k = 0; k < ochange.childCount; k++)
                            {
                                ochange.GetChild(k).gameObject.SetActive(true);
                            }
                        }
                    }
                    // Attachments are shown unconditionally here; a matching band below can hide
                    // them again, so a wall that matches no band stays fully visible.
                    setFurnitureActive(roomWall, true);
                    if (isShowHideWallSwitch)
                    {
                        // The wall direction is cast to int, truncating it; the bounds below are
                        // strict, so 120.9 becomes 120 and fails a test of angle > 120.
                        int angle = (int)DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(startPoint, endPoint);
                        // aa picks which of two mirrored band tables applies. In HomeMode it comes
                        // from clockTwoPointsInRoom against the first room's cached points;
                        // otherwise an entry of "a" in refulshWallMeshInRoom gives true and any
                        // other value false. With no cached entry it stays true.
                        bool aa = true;
                        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                        {
                            if (refulshWallRoomPointsDic.ContainsKey(rooms[0].gUID))
                            {
                                aa = ShareMethods.shareMethods.clockTwoPointsInRoom(startPoint, endPoint, refulshWallRoomPointsDic[rooms[0].gUID]);
                            }
                        }
                        else
                        {
                            if (refulshWallMeshInRoom.ContainsKey(roomWall.gUID))
                            {
                                if (refulshWallMeshInRoom[roomWall.gUID] == "a")
                                {
                                    aa = true;
                                }
                                else
                                {
                                    aa = false;
                                }
                            }
                        }
                        if (aa)
                        {
                            // Bands used when aa is true: wall 120–240 with camera 120–240, wall
                            // 211–328 with camera 30–150, wall 30–150 with camera 211–328, and
                            // wall below 63 or above 297 with camera in that same range. Example:
                            // wall angle 180 and camera yaw 170 match the first band and are
                            // hidden; with camera yaw 10 no band matches, so the wall stays shown.
                            // Where bands overlap, every match leads to the same hide.
                            if (angle < 240 && angle > 120 && cameraAngle < 240 && cameraAngle > 120)
                            {
                                // Hiding deactivates the wall's direct children, not the wall
                                // object itself, and only for ixlavan; attachments are hidden for
                                // every provider.
                                if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                {
                                    for (int i = 0; i < wallObject.transform.childCount; i++)
                                    {
                                        Transform ochange = wallObject.transform.GetChild(i);
                                        ochange.gameObject.SetActive(false);
                                    }
                                }
                                setFurnitureActive(roomWall, false);
                            }
                            else if (angle < 328 && angle > 211 && cameraAngle < 150 && cameraAngle > 30)
                            {
                                if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                {
                                    for (int i = 0; i < wallObject.transform.childCount; i++)
                                    {
                                        Transform ochange = wallObject.transform.GetChild(i);
                                        ochange.gameObject.SetActive(false);
                                    }
                                }
                                setFurnitureActive(roomWall, false);
                            }
                            else if (angle < 150 && angle > 30 && cameraAngle < 328 && cameraAngle > 211)
                            {
                                if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                {
                                    for (int i = 0; i < wallObject.transform.childCount; i++)
                                    {
                                        Transform ochange = wallObject.transform.GetChild(i);
                                        ochange.gameObject.SetActive(false);
                                    }
                                }
                                setFurnitureActive(roomWall, false);
                            }
                            else if (angle < 63 || angle > 297)
                            {
                                if (cameraAngle < 63 || cameraAngle > 297)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        for (int i = 0; i < wallObject.transform.childCount; i++)
                                        {
                                            Transform ochange = wallObject.transform.GetChild(i);
                                            ochange.gameObject.SetActive(false);
                                        }
                                    }
                                    setFurnitureActive(roomWall, false);
                                }
                            }
                        }
                        else
                        {
                            // With aa false each band pairs the wall range with the opposite
                            // camera range of the aa-true table; for example wall 120–240 now
                            // hides with camera below 63 or above 297. Example: wall angle 90 and
                            // camera yaw 100 fall in the third band and are hidden.
                            if (angle < 240 && angle > 120 && (cameraAngle < 63 || cameraAngle > 297))
                            {
                                if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                {
                                    for (int i = 0; i < wallObject.transform.childCount; i++)
                                    {
                                        Transform ochange = wallObject.transform.GetChild(i);
                                        ochange.gameObject.SetActive(false);
                                    }
                                }
                                setFurnitureActive(roomWall, false);
                            }
                            else if (angle < 328 && angle > 211 && cameraAngle < 328 && cameraAngle > 211)
                            {
                                if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                {
                                    for (int i = 0; i < wallObject.transform.childCount; i++)
                                    {
                                        Transform ochange = wallObject.transform.GetChild(i);
                                        ochange.gameObject.SetActive(false);
                                    }
                                }
                                setFurnitureActive(roomWall, false);
                            }
                            else if (angle < 150 && angle > 30 && cameraAngle < 150 && cameraAngle > 30)
                            {
                                if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                {
                                    for (int i = 0; i < wallObject.transform.childCount; i++)
                                    {
                                        Transform ochange = wallObject.transform.GetChild(i);
                                        ochange.gameObject.SetActive(false);
                                    }
                                }
                                setFurnitureActive(roomWall, false);
                            }
                            else if (angle < 63 || angle > 297)
                            {
                                if (cameraAngle < 240 && cameraAngle > 120)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        for (int i = 0; i < wallObject.transform.childCount; i++)
                                        {
                                            Transform ochange = wallObject.transform.GetChild(i);
                                            ochange.gameObject.SetActive(false);
                                        }
                                    }
                                    setFurnitureActive(roomWall, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Runs when the show-hide switch is off and homeModeWallStatus is 1. It
                        // uses the same band tables, always taking aa from clockTwoPointsInRoom
                        // whatever the app mode, but a matching wall is passed to
                        // setWallGObjByWallMode with null instead of having its children turned
                        // off, and attachments are not hidden. For non-ixlavan providers the
                        // matching branches change nothing.
                        if (homeModeWallStatus == 1)
                        {
                            int angle = (int)DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(startPoint, endPoint);
                            bool aa = true;
                            if (refulshWallRoomPointsDic.ContainsKey(rooms[0].gUID))
                            {
                                aa = ShareMethods.shareMethods.clockTwoPointsInRoom(startPoint, endPoint, refulshWallRoomPointsDic[rooms[0].gUID]);
                            }
                            if (aa)
                            {
                                if (angle < 240 && angle > 120 && cameraAngle < 240 && cameraAngle > 120)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        setWallGObjByWallMode(null, wallObject);
                                    }
                                }
                                else if (angle < 328 && angle > 211 && cameraAngle < 150 && cameraAngle > 30)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        setWallGObjByWallMode(null, wallObject);
                                    }
                                }
                                else if (angle < 150 && angle > 30 && cameraAngle < 328 && cameraAngle > 211)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        setWallGObjByWallMode(null, wallObject);
                                    }
                                }
                                else if (angle < 63 || angle > 297)
                                {
                                    if (cameraAngle < 63 || cameraAngle > 297)
                                    {
                                        if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                        {
                                            setWallGObjByWallMode(null, wallObject);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (angle < 240 && angle > 120 && (cameraAngle < 63 || cameraAngle > 297))
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        setWallGObjByWallMode(null, wallObject);
                                    }
                                }
                                else if (angle < 328 && angle > 211 && cameraAngle < 328 && cameraAngle > 211)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        setWallGObjByWallMode(null, wallObject);
                                    }
                                }
                                else if (angle < 150 && angle > 30 && cameraAngle < 150 && cameraAngle > 30)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                    {
                                        setWallGObjByWallMode(null, wallObject);
                                    }
                                }
                                else if (angle < 63 || angle > 297)
                                {
                                    if (cameraAngle < 240 && cameraAngle > 120)
                                    {
                                        if (ShareMethods.currentProgramData.ProviderVersion == (int)ShareMethods._ProviderVersion.ixlavan)
                                        {
                                            setWallGObjByWallMode(null, wallObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Only the exception message is logged; the stack trace is not kept.
            ShareMethods.shareMethods.AddLogStrMessage("RefulshWall catch error = " + ex.Message, false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshWall end  ", false);
    }

    static void SetWallTex(RoomWallDto _wall, GameObject wallMesh, bool isMeshA)
    {
    }
    /// <summary>
    /// 4.2家具显示
    /// </summary>
    /// <param name="roomWall"></param>
    /// <param name="show"></param>
    public void setFurnitureActive(RoomWallDto roomWall, bool show)
    {
        // Shows or hides everything bound to one wall: products whose wallGUID contains the wall's
        // gUID, door, window and hole children of the wall object, children of tijiaoxianParent
        // and dingxianParent named with the wall's gUID, YaoXianList lines with their texture
        // objects, and custom images hung on the wall. A null wall returns before any logging.
        if (roomWall == null) return;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive start  ", false);
        foreach (RoomProductDto roomProductDto in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            // Null and deleted products (DeleteStatus 1) are skipped. The wall match is a
            // substring test, so a product responds to each wall whose gUID appears anywhere in
            // its wallGUID string.
            if (roomProductDto == null || roomProductDto.DeleteStatus == 1) continue;
            if (roomProductDto.wallGUID != null && roomProductDto.wallGUID.Length > 0)
            {
                //只要家具得到wall 就显示隐藏
                GameObject o3D = ShareMethods.GetProduct3DGObj(roomProductDto.gUID);
                if (o3D != null && roomProductDto.wallGUID.Contains(roomWall.gUID))
                {
                    // When homeModeWallStatus is 1 and the wall is in changeheightwall, visibility
                    // of these products comes from their height alone and the show argument is
                    // ignored.
                    if (homeModeWallStatus == 1)
                    {
                        if (changeheightwall.Contains(roomWall))
                        {
                            // The plan's houseHeight is the fallback; the product's own room
                            // height replaces it when that room is found. The result is then
                            // scaled to 30 percent as a cut line.
                            float roomHeight = (float)ShareMethods.currentProgramData.houseHeight;
                            RoomDto roomd = ShareMethods.GetRoomDtoDataByGUID(roomProductDto.RoomDtoGuid);
                            if (roomd != null)
                            {
                                roomHeight = ShareMethods.returnRoomHeight(roomd);
                            }
                            roomHeight *= 0.3f;
                            float productHeight = 0;
                            // The third '_'-separated part of realSize is read as the height and
                            // converted by exceptNum and the plan Scale. If parsing fails,
                            // TryParse leaves productHeight at 0.
                            if (roomProductDto.realSize != null && !string.IsNullOrEmpty(roomProductDto.realSize.Split('_')[2]))
                            {
                                if (float.TryParse(roomProductDto.realSize.Split('_')[2], out productHeight))
                                {
                                    productHeight = productHeight / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale;
                                }
                            }
                            //家具实际高度
                            float allHeight = (float)roomProductDto.marginFloor / ShareMethods.exceptNum;
                            // Rearranged, a product is hidden when its vertical midpoint, floor
                            // margin plus half its height, reaches 30 percent of the room height.
                            // Example after conversion: room 2.8 gives a cut line of 0.84; a 0.6
                            // tall item 1.5 above the floor gives 0.6 + 1.5 − 0.84 = 1.26 ≥ 0.3
                            // and is hidden, while a 0.5 tall item on the floor gives −0.34 < 0.25
                            // and stays shown.
                            if (productHeight + allHeight - roomHeight >= productHeight / 2)
                            {
                                o3D.SetActive(false);
                            }
                            else
                            {
                                o3D.SetActive(true);
                            }
                        }
                        else
                        {
                            o3D.SetActive(show);
                        }
                    }
                    else
                    {
                        o3D.SetActive(show);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive 1  ", false);
        // From RefulshWall this is only reached for walls whose object was found. The opening
        // loops below dereference cnThisWall, so a wall with doors, windows or holes needs its
        // scene object.
        GameObject cnThisWall = ShareMethods.getWallObjectByGUID(roomWall.gUID);
        RoomWallDto roomWallDto = roomWall;


        // Each live door toggles every child of the wall object whose name contains the door's
        // gUID: its renderer, its active state and the active state of its direct children.
        if (roomWallDto.WallDoorList != null && roomWallDto.WallDoorList.Count > 0)
        {
            foreach (RoomWallDoorDto door in roomWallDto.WallDoorList)
            {
                if (door == null || door.DeleteStatus == 1)
                    continue;
                for (int i = 0; i < cnThisWall.transform.childCount; i++)
                {
                    Transform ocha = cnThisWall.transform.GetChild(i);
                    if (ocha.name.Contains(door.gUID))
                    {
                        if (ocha.GetComponent<Renderer>() != null)
                        {
                            ocha.GetComponent<Renderer>().enabled = show;
                        }
                        ocha.gameObject.SetActive(show);
                        for (int j = 0; j < ocha.childCount; j++)
                        {
                            ocha.GetChild(j).gameObject.SetActive(show);
                        }
                    }
                }
            }
        }

        // Windows use the same name match and toggling as doors.
        if (roomWallDto.WallWindowList != null && roomWallDto.WallWindowList.Count > 0)
        {
            foreach (RoomWallWindowDto wallWindow in roomWallDto.WallWindowList)
            {
                if (wallWindow == null || wallWindow.DeleteStatus == 1)
                    continue;
                for (int i = 0; i < cnThisWall.transform.childCount; i++)
                {
                    Transform ocha = cnThisWall.transform.GetChild(i);
                    if (ocha.name.Contains(wallWindow.gUID))
                    {
                        if (ocha.GetComponent<Renderer>() != null)
                        {
                            ocha.GetComponent<Renderer>().enabled = show;
                        }
                        ocha.gameObject.SetActive(show);
                        for (int j = 0; j < ocha.childCount; j++)
                        {
                            ocha.GetChild(j).gameObject.SetActive(show);
                        }
                    }
                }
            }
        }

        // Holes use the same name match and toggling as doors and windows; entries with
        // DeleteStatus 1 are skipped in all three lists.
        if (roomWallDto.WallHoleList != null && roomWallDto.WallHoleList.Count > 0)
        {
            foreach (RoomWallHoleDto wallHole in roomWallDto.WallHoleList)
            {
                if (wallHole == null || wallHole.DeleteStatus == 1)
                    continue;
                for (int i = 0; i < cnThisWall.transform.childCount; i++)
                {
                    Transform ocha = cnThisWall.transform.GetChild(i);
                    if (ocha.name.Contains(wallHole.gUID))
                    {
                        if (ocha.GetComponent<Renderer>() != null)
                        {
                            ocha.GetComponent<Renderer>().enabled = show;
                        }
                        ocha.gameObject.SetActive(show);
                        for (int j = 0; j < ocha.childCount; j++)
                        {
                            ocha.GetChild(j).gameObject.SetActive(show);
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive 2  ", false);
        // Only direct children of these holder objects are checked, matched by whether their names
        // contain the wall's gUID.
        for (int i = 0; i < GlobalObject.tijiaoxianParent.transform.childCount; i++)
        {
            GameObject r = GlobalObject.tijiaoxianParent.transform.GetChild(i).gameObject;
            if (r.name.Contains(roomWall.gUID))
            {
                r.SetActive(show);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive 3  ", false);
        for (int i = 0; i < GlobalObject.dingxianParent.transform.childCount; i++)
        {
            GameObject r = GlobalObject.dingxianParent.transform.GetChild(i).gameObject;
            if (r.name.Contains(roomWall.gUID))
            {
                r.SetActive(show);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive 4  ", false);
        //卡线
        if (roomWallDto.YaoXianList != null && roomWallDto.YaoXianList.Count > 0)
        {
            // Only entries with DeleteStatus 0 are toggled; the line object and the object
            // registered under its WallTex GUID are switched separately, each only when found.
            for (int i = 0; i < roomWallDto.YaoXianList.Count; i++)
            {
                YaoXianDto yxDto = roomWallDto.YaoXianList[i];
                if (yxDto.DeleteStatus == 0)
                {
                    GameObject xianObj = ShareMethods.GetProduct3DGObj(yxDto.GUID);
                    GameObject TieObj = ShareMethods.GetProduct3DGObj(yxDto.WallTex.GUID);
                    if (xianObj != null)
                    {
                        xianObj.SetActive(show);
                    }
                    if (TieObj != null)
                    {
                        TieObj.SetActive(show);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive 5  ", false);
        //挂画
        foreach (HouseUsedCustomImage customImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            // Images with State 1 are skipped, and only images on this wall with a gUID longer
            // than five characters are looked up by name under furniturePanel.
            if (customImage.State == 1) continue;
            if (customImage.WallGUID == roomWallDto.gUID && customImage.gUID != null && customImage.gUID.Length > 5)
            {
                GameObject customImageObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.furniturePanel, customImage.gUID);
                if (customImageObj != null)
                {
                    customImageObj.SetActive(show);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setFurnitureActive end  ", false);
    }

    //显示临摹3D
    public void Setfacsimile3D(string state)
    {
        // "open" shows facsimile3D and copies texture and mesh from GlobalObject.facsimileTexture;
        // "close" hides it; any other string does nothing. Assigning mainTexture through
        // Renderer.material changes this renderer's own material instance.
        if (state == "open")
        {
            facsimile3D.SetActive(true);
            facsimile3D.GetComponent<MeshRenderer>().material.mainTexture = GlobalObject.facsimileTexture.GetComponent<MeshRenderer>().material.mainTexture;
            facsimile3D.GetComponent<MeshFilter>().mesh = GlobalObject.facsimileTexture.GetComponent<MeshFilter>().mesh;
        }
        if (state == "close")
        {
            facsimile3D.SetActive(false);
        }
    }

    // 家具挂到墙上
    public static void inParent(string guid)
    {
        // A FurnitureInfoList entry names its wall by the parent of parentWall when parentWall is
        // tagged "Wall", otherwise by parentWall itself. Matching furniture is parented under
        // parentWall, which is the tagged child rather than the named wall object.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("inParent start  ", false);
        for (int i = 0; i < FurnitureInfoList.Count; i++)
        {
            if (FurnitureInfoList[i].parentWall.transform.CompareTag("Wall"))
            {
                if (FurnitureInfoList[i].parentWall.transform.parent.name == guid)
                {
                    FurnitureInfoList[i].furniture.transform.parent = FurnitureInfoList[i].parentWall.transform;
                }
            }
            else
            {
                if (FurnitureInfoList[i].parentWall.transform.name == guid)
                {
                    FurnitureInfoList[i].furniture.transform.parent = FurnitureInfoList[i].parentWall.transform;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("inParent end  ", false);
    }
    //家具移出墙
    public static void outParent(string guid)
    {
        // Mirrors inParent with the same tag-dependent name test, moving matching furniture back
        // under GlobalObject.furniturePanel.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("outParent start  ", false);
        for (int i = 0; i < FurnitureInfoList.Count; i++)
        {
            if (FurnitureInfoList[i].parentWall.transform.CompareTag("Wall"))
            {
                if (FurnitureInfoList[i].parentWall.transform.parent.name == guid)
                {
                    FurnitureInfoList[i].furniture.transform.parent = GlobalObject.furniturePanel.transform;
                }
            }
            else
            {
                if (FurnitureInfoList[i].parentWall.name == guid)
                {
                    FurnitureInfoList[i].furniture.transform.parent = GlobalObject.furniturePanel.transform;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("outParent end  ", false);
    }

    public static void deleteFurniture(string guid) //删除家具
    {

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteFurniture start  ", false);
        // The loop runs backwards so RemoveAt does not shift entries not yet visited. Unity
        // carries out Destroy at the end of the frame, while the list entry is removed at once.
        for (int i = FurnitureInfoList.Count - 1; i >= 0; i--)
        {
            if (FurnitureInfoList[i].parentWall.transform.CompareTag("Wall"))
            {
                if (FurnitureInfoList[i].parentWall.transform.parent.name == guid)
                {
                    Destroy(FurnitureInfoList[i].furniture);
                    FurnitureInfoList.RemoveAt(i);
                }
            }
            else
            {
                if (FurnitureInfoList[i].parentWall.transform.name == guid)
                {
                    Destroy(FurnitureInfoList[i].furniture);
                    FurnitureInfoList.RemoveAt(i);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteFurniture end  ", false);
    }

    //得到挂顶终着墙体
    public static GameObject getFurnitureWall(string guid)
    {
        // Returns the wall-level object for the first entry whose furniture name equals guid,
        // stepping up from a "Wall"-tagged child to its parent. The end log is only written when
        // nothing matched and null is returned.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getFurnitureWall start  ", false);
        for (int i = 0; i < FurnitureInfoList.Count; i++)
        {
            if (FurnitureInfoList[i].furniture.name == guid)
            {
                FurnitureInfo3D mgr = FurnitureInfoList[i];
                if (mgr.parentWall.CompareTag("Wall"))
                {
                    return mgr.parentWall.transform.parent.gameObject;
                }
                else
                {
                    return mgr.parentWall;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getFurnitureWall end  ", false);
        return null;
    }

    /// <summary>
    /// PC方案自动保存截图（设为主图）
    /// </summary>
    /// <returns></returns>
    public IEnumerator CutImage_PCAutoSave()
    {
        // Renders the dedicated CutImageCamera into a screen-sized RenderTexture with a 24-bit
        // depth buffer. ReadPixels reads from RenderTexture.active, so that must be set after
        // rendering and before the read.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage_PCAutoSave start  ", false);
        Rect rect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        RenderTexture renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 24);
        GlobalObject.CutImageCamera.gameObject.SetActive(true);
        GlobalObject.CutImageCamera.targetTexture = renderTexture;
        GlobalObject.CutImageCamera.Render();
        RenderTexture.active = renderTexture;

        Texture2D cutImage = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        cutImage.ReadPixels(rect, 0, 0);
        cutImage.Apply();

        string guid = Guid.NewGuid().ToString(); // 图片ID
        cutImage.name = guid;
        string path = ShareMethods.ReturnChoosePath(guid + ".png", ShareMethods.currentProgramData.id.ToString()); // 客户端本地的存放路径
        string url = path.Replace("/Furnitures/", "/FangAnBrowse/");

        byte[] bts = cutImage.EncodeToPNG();
        ShareMethods.CreateAssetsFile(url.Replace("file://", string.Empty), bts, bts.Length);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage_PCAutoSave 3  ", false);
        // Polls every 0.1 seconds until the file exists or the counter, reduced by Time.deltaTime
        // on each pass, drops to 0; if the file never appears the coroutine goes on anyway.
        float waitTime = 5;
        while (!File.Exists(url.Replace("file://", string.Empty)) && waitTime > 0)
        {
            yield return new WaitForSeconds(0.1f);
            waitTime -= Time.deltaTime;
        }
        bts = null;

        // 截图 小图
        Texture2D smallImage = ShareMethods.shareMethods.ScaleTexture(cutImage, 608, 458);
        smallImage.name = guid + "_s.png";
        byte[] smallBts = smallImage.EncodeToPNG();
        string smallPath = url.Replace(guid + ".png", guid + "_s.png");
        ShareMethods.CreateAssetsFile(smallPath.Replace("file://", string.Empty), smallBts, smallBts.Length);
        waitTime = 5;
        while (!File.Exists(smallPath.Replace("file://", string.Empty)) && waitTime > 0)
        {
            yield return new WaitForSeconds(0.1f);
            waitTime -= Time.deltaTime;
        }
        smallBts = null;

        // All existing entries lose the main flag before the new one is added with it, so
        // afterwards the new screenshot is the only main entry.
        foreach (D3ProductScreenshotRelationshipDto _st in ShareMethods.currentProgramData.solutionTextures)
        {
            if (_st == null)
                continue;
            _st.isMainPhoto = false;
        }

        D3ProductScreenshotRelationshipDto st = new D3ProductScreenshotRelationshipDto();
        st.gUID = guid;//键值
        st.downLoadUrl = url; //下载路径 
        st.SmallImageUrl = url.Replace(guid + ".png", guid + "_s.png");
        st.downLoadAllUrl = url; //下载路径 
        st.statusUpload = (int)ShareMethods._ObjectStatusEnum.Normal;
        st.Type = (int)ShareMethods._ItemType.Pic;//类型
        st.houseGUID = ShareMethods.currentProgramData.gUID;  //方案GUID
        st.RoomGUID = ShareMethods.currentClickRoomGUID;
        st.isMainPhoto = true;
        ShareMethods.currentProgramData.solutionTextures.Add(st);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage_PCAutoSave begin 22222", false);

        Destroy(cutImage);
        cutImage = null;
        // The camera target and RenderTexture.active are cleared before the texture is destroyed,
        // so neither still points at it.
        GlobalObject.CutImageCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        GlobalObject.CutImageCamera.gameObject.SetActive(false);

        // The main image fields hold file names only, not paths.
        ShareMethods.currentProgramData.MainImageFullName = guid + ".png";
        ShareMethods.currentProgramData.MainSmallImageFullName = guid + "_s.png";
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage_PCAutoSave end", false);
    }

    /// <summary>
    /// PC端截图
    /// </summary>
    /// <param name="isSaveCutIamge">是否保存为主图</param>
    /// <param name="isPCAutoSave">是否是PC方案自动保存</param>
    /// <returns></returns>
    public IEnumerator CutImage(bool isSaveCutIamge, bool isPCAutoSave = false)
    {
        // Set here and not reset within this coroutine.
        CHouse2D_UndoAndRedo.isRecordHave2D = true; //新界面为了隐藏画的右侧截图，需要暂时更改标识符

        // GameObject.Find returns only active objects, so a canvas that is already hidden is not
        // found and stays untouched afterwards.
        GameObject CanvasGObj = GameObject.Find("PCCanvas"); //截图前隐藏canvas

        if (isSaveCutIamge)
        {
            LoadingPanel.loadingPanel.closeLoading();
        }
        if (CanvasGObj != null)
        {
            CanvasGObj.SetActive(false);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage start  ", false);

        // This capture reads the screen itself rather than an offscreen camera, with the roaming
        // camera disabled; it is enabled again once the record has been added.
        GlobalObject.cameraRoam.GetComponent<Camera>().enabled = false;
        yield return new WaitForEndOfFrame();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage begin 11111", false);
        Rect rect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);

        Texture2D cutImage = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 1  ", false);
        // ReadPixels with no active RenderTexture copies from the screen, which holds the finished
        // frame only after WaitForEndOfFrame, so the captured frame is drawn without the hidden
        // canvas.
        yield return new WaitForEndOfFrame();
        cutImage.ReadPixels(rect, 0, 0, false);

        cutImage.Apply();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 2  ", false);
        // Yielding an object that is not a yield instruction resumes the coroutine on the next
        // frame; only then is the canvas restored.
        yield return cutImage;

        if (CanvasGObj != null)
        {
            CanvasGObj.SetActive(true);
        }

        string guid = Guid.NewGuid().ToString(); // 图片ID
        cutImage.name = guid;
        string path = ShareMethods.ReturnChoosePath(guid + ".png", ShareMethods.currentProgramData.id.ToString()); // 客户端本地的存放路径
        string url = path.Replace("/Furnitures/", "/FangAnBrowse/"); // 上传到OSS的存放路径

        byte[] bts = cutImage.EncodeToPNG();

        ShareMethods.CreateAssetsFile(url.Replace("file://", string.Empty), bts, bts.Length);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 3  ", false);
        float waitTime = 5;
        while (!File.Exists(url.Replace("file://", string.Empty)) && waitTime > 0)
        {
            yield return new WaitForSeconds(0.1f);
            waitTime -= Time.deltaTime;
        }
        bts = null;

        // 截图 小图
        Texture2D smallImage = ShareMethods.shareMethods.ScaleTexture(cutImage, 608, (int)(rect.height * 608f / rect.width));
        smallImage.name = guid + "_s.png";
        byte[] smallBts = smallImage.EncodeToPNG();
        string smallPath = url.Replace(guid + ".png", guid + "_s.png");
        ShareMethods.CreateAssetsFile(smallPath.Replace("file://", string.Empty), smallBts, smallBts.Length);
        waitTime = 5;
        while (!File.Exists(smallPath.Replace("file://", string.Empty)) && waitTime > 0)
        {
            yield return new WaitForSeconds(0.1f);
            waitTime -= Time.deltaTime;
        }
        smallBts = null;

        D3ProductScreenshotRelationshipDto st = new D3ProductScreenshotRelationshipDto();
        st.gUID = guid;//键值
        st.downLoadUrl = url; //下载路径 
        st.SmallImageUrl = url.Replace(guid + ".png", guid + "_s.png");
        st.downLoadAllUrl = url; //下载路径 
        st.statusUpload = (int)ShareMethods._ObjectStatusEnum.Normal;
        st.Type = (int)ShareMethods._ItemType.Pic;//类型
        st.houseGUID = ShareMethods.currentProgramData.gUID;  //方案GUID
        st.RoomGUID = ShareMethods.currentClickRoomGUID;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 4  ", false);
        // The record is added before the main-image decision, so the clearing loop below also
        // resets its flag and st.isMainPhoto has to be set after that loop.
        ShareMethods.currentProgramData.solutionTextures.Add(st);

        GlobalObject.cameraRoam.GetComponent<Camera>().enabled = true;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage begin 22222", false);
        yield return cutImage;
        Destroy(cutImage);
        cutImage = null;

        // As main image, the plan's main names point at this capture and, in 3D, camera3D is
        // detached from any target texture and rendered once.
        if (isSaveCutIamge) // 是否截图为主图
        {
            ShareMethods.currentProgramData.MainImageFullName = guid + ".png";
            ShareMethods.currentProgramData.MainSmallImageFullName = guid + "_s.png";
            if (ShareMethods.is3D)
            {
                GlobalObject.camera3D.targetTexture = null;
                GlobalObject.camera3D.Render();
            }
            foreach (D3ProductScreenshotRelationshipDto _st in ShareMethods.currentProgramData.solutionTextures)
            {
                if (_st == null)
                    continue;
                _st.isMainPhoto = false;
            }
            st.isMainPhoto = true;
        }
        else
        {
            // Otherwise the capture becomes main only when the plan has none yet; the scene
            // controller is told the capture finished and receives the record as LitJson JSON, and
            // AutoSave.autoSaveCurTimer is set back to autoSaveTimer unless AutoSave.autoSaving is
            // set.
            if (string.IsNullOrEmpty(ShareMethods.currentProgramData.MainImageFullName))
            {
                ShareMethods.currentProgramData.MainImageFullName = guid + ".png";
                ShareMethods.currentProgramData.MainSmallImageFullName = guid + "_s.png";
            }

            CSencesController.Instance.fnCaptureEffectPictureEnd();
            string messageStr = JsonMapper.ToJson(st);
            CSencesController.Instance.fnCreateEffectPictureEndAddDBSendMessage(messageStr);
            messageStr = null;
            if (!AutoSave.autoSaving)
            {
                AutoSave.autoSaveCurTimer = AutoSave.autoSaveTimer;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage end", false);
    }
}
