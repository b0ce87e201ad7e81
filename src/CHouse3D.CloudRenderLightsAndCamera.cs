/*
 * Copies the room outline, TiJiaoXian and DingXian data, sun, custom lights and camera of the
 * current scene into a CloudRenderResult, turning 2D plan coordinates into the result's 3D fields.
 * Each method takes the same result object and writes its own fields. The one ordering rule is
 * that SetCloudRenderResultTiJiaoXianAndDingXian reads cloudRender.Walls, so those walls must be
 * filled before it runs. Sun and light data come from the program-wide data when the app is in
 * HomeMode with no room, and from the room itself in RoomMode with a room; any other pairing
 * leaves those fields untouched. Points and CustomizedLights are appended to rather than replaced,
 * and the Walls, Points, CustomizedLights and Sun objects on the result are written into as they
 * already exist. Class state read here includes homeModeWallStatus, addedLightGUID,
 * isSetQuanJingCamera, curSafeHeight and the current render image size and scale type.
 */
using System;
using System.Collections.Generic;
using System.Linq; 
using UnityEngine;
using DG.Tweening;
using GaiaDrawingEnginee;

public partial class CHouse3D : MonoBehaviour {

    //设置云渲染对象的相关数据
    #region
   
    private void SetCloudRenderResultTiJiaoXianAndDingXian(CloudRenderResult cloudRender, RoomDto _room)
    {
        // Finds which TiJiaoXian and DingXian products the room's walls carry, then builds one
        // ring of floor-level points that follows the room's walls and stores it as the points of
        // whichever of the two was found. With no room there is nothing to look up, so the result
        // is left unchanged.
        if (_room == null)
        {
            return;
        }
        // These flags record whether any room wall carries a TiJiaoXian or DingXian id. They later
        // decide whether the point ring is stored at all.
        bool isHaveTiJiaoXian = false;
        bool isHaveDingXian = false;

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian start");
        // When several walls carry an id, each later match overwrites the texture id and height.
        // The values kept therefore come from the last wall seen before both flags became true.
        // For example, if the first wall has only a TiJiaoXian and the second has both, both
        // values end up taken from the second wall.
        foreach (string GUID in _room.WallGUIDList)
        {
            // Wall GUIDs with no matching wall record are skipped without affecting the flags.
            RoomWallDto _wall = ShareMethods.GetWallDataByGUID(GUID);
            if (_wall == null)
            { continue; }
            int wall2DMeshInRoomType = 0;//0表示墙体二维Mesh不在房间;1表示墙体2维Mesh的第A面在房间;2表示墙体2维Mesh的第B面在房间内
            if (_room != null)
            {
                //判断这个面的位置是面朝里还是面朝外
                RoomDto _room1;
                RoomDto _room2;
                // Get2DWallMeshInRoom reports the rooms on the two sides of the wall's 2D mesh.
                // Matching them against this room tells whether face A or face B of the wall faces
                // into it.
                ShareMethods.Get2DWallMeshInRoom(_wall, out _room1, out _room2);
                // A wall with this room on both sides uses its A face, the same as when only the
                // first side matches. A wall with neither side in this room keeps type 0 and
                // contributes nothing.
                if (_room1 != null && _room1.gUID == _room.gUID && _room2 != null && _room2.gUID == _room.gUID)
                {
                    wall2DMeshInRoomType = 1;
                }
                else if (_room1 != null && _room1.gUID == _room.gUID)
                {
                    wall2DMeshInRoomType = 1;
                }
                else if (_room2 != null && _room2.gUID == _room.gUID)
                {
                    wall2DMeshInRoomType = 2;
                }
                if (wall2DMeshInRoomType == 1)
                {
                    // An id that is null, empty or the text "0" counts as no product. Only a real
                    // id sets the flag and the texture id looked up through
                    // fnGetTextureIDByProductID.
                    if (!string.IsNullOrEmpty(_wall.WallMeshATiJiaoXianID) && _wall.WallMeshATiJiaoXianID != "0")
                    {
                        isHaveTiJiaoXian = true;
                        cloudRender.TiJiaoXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_wall.WallMeshATiJiaoXianID); ;
                        cloudRender.TiJiaoXianHeight = _wall.WallMeshATiJiaoXianHeight;
                    }
                    if (!string.IsNullOrEmpty(_wall.WallMeshADingXianID) && _wall.WallMeshADingXianID != "0")
                    {
                        isHaveDingXian = true;
                        cloudRender.DingXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_wall.WallMeshADingXianID); ;
                        cloudRender.DingXianHeight = _wall.WallMeshADingXianHeight;
                    }
                }
                else if (wall2DMeshInRoomType == 2)
                {
                    // Same rule as for the A face, read from the B-face fields.
                    if (!string.IsNullOrEmpty(_wall.WallMeshBTiJiaoXianID) && _wall.WallMeshBTiJiaoXianID != "0")
                    {
                        isHaveTiJiaoXian = true;
                        cloudRender.TiJiaoXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_wall.WallMeshBTiJiaoXianID); ;
                        cloudRender.TiJiaoXianHeight = _wall.WallMeshBTiJiaoXianHeight;
                    }
                    if (!string.IsNullOrEmpty(_wall.WallMeshBDingXianID) && _wall.WallMeshBDingXianID != "0")
                    {
                        isHaveDingXian = true;
                        cloudRender.DingXianTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_wall.WallMeshBDingXianID); ;
                        cloudRender.DingXianHeight = _wall.WallMeshBDingXianHeight;
                    }
                }
            }
            // Stops scanning once both have been found; until then, later walls may still replace
            // earlier values.
            if (isHaveDingXian && isHaveTiJiaoXian)
            { break; }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian 2");

        #region 计算,拿到点位本质
        //线的点位集合
        List<Vector2> wallpList = new List<Vector2>();

        // Only begin points of straight walls that belong to this room feed the winding test. Arc
        // walls are left out here, even though their arc points are added to the ring below.
        foreach (CloudRenderWallDto w in cloudRender.Walls)
        {
            if (w.isArcWall)
            { continue; }

            if (!_room.WallGUIDList.Contains(w.wallGUID))
            { continue; }

            Vector2 p = new Vector2((float)w.BeginX, (float)w.BeginY);
            wallpList.Add(p);
        }

        // The winding result picks the traversal direction below: forward through
        // cloudRender.Walls when true, backward when false. That way the ring is built in the
        // order the test reports as clockwise.
        bool isCW = DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(wallpList); //是否是顺时针(true是顺时针,false是逆时针);

        // One list serves both lines. X and Z take the plan X and Y, and every point built below
        // has Y set to 0, which puts the whole ring on the floor plane.
        List<CloudRenderPointDto> TiJiaoXianandDingXianPList = new List<CloudRenderPointDto>(); //提交线和勾边的点位集合
        if (isCW) //true 
        {
            // Walls of other rooms stay in the list because they are still needed as neighbours
            // and link walls, but they are skipped as the current wall.
            for (int wall_index = 0; wall_index < cloudRender.Walls.Count; wall_index++)
            {
                CloudRenderWallDto w = cloudRender.Walls[wall_index];
                if (!_room.WallGUIDList.Contains(w.wallGUID))
                { continue; }

                if (w.isArcWall)
                {
                    // Arc walls add every arc point except the last, in stored order, and then go
                    // through the same neighbour handling as straight walls.
                    for (int i = 0; i < w.arcPointList.Count - 1; i++)
                    {
                        CloudRenderPointDto p = w.arcPointList[i];

                        CloudRenderPointDto newP = new CloudRenderPointDto();
                        newP.X = p.X;
                        newP.Y = 0;
                        newP.Z = p.Z;

                        TiJiaoXianandDingXianPList.Add(newP);
                    }
                }
                else
                {
                    // A straight wall contributes only its begin point here. Its end point is
                    // added below only when the following list entry has the same wallGUID.
                    CloudRenderPointDto beginP = new CloudRenderPointDto();
                    beginP.X = w.BeginX;
                    beginP.Y = 0;
                    beginP.Z = w.BeginY;
                    if (w.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                    {
                        TiJiaoXianandDingXianPList.Add(beginP);
                    }
                }

                //如果下一面墙不是和这面墙墙连接的
                CloudRenderWallDto nextW = null;
                // The list is treated as circular: the entry after the last one is the first. For
                // a list of 4 walls, the neighbour of index 3 is index 0.
                if (w == cloudRender.Walls[cloudRender.Walls.Count - 1])
                {
                    nextW = cloudRender.Walls[0];
                }
                else
                {
                    nextW = cloudRender.Walls[wall_index + 1];
                }

                // When the next entry has the same wallGUID, this entry's end point is added
                // directly and no link search is made.
                if (nextW != null && nextW.wallGUID == w.wallGUID)
                {
                    CloudRenderPointDto endP = new CloudRenderPointDto();
                    endP.X = w.EndX;
                    endP.Y = 0;
                    endP.Z = w.EndY;
                    if (w.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                    {
                        TiJiaoXianandDingXianPList.Add(endP);
                    }
                }
                else
                {
                    //寻找端点连接的墙
                    for (int i = 0; i < cloudRender.Walls.Count; i++)
                    {
                        CloudRenderWallDto linkW = cloudRender.Walls[i];
                        // Otherwise the corner is bridged by a wall outside this room. The first
                        // wall in list order whose wallGUID is non-empty and not in the room, and
                        // whose begin point exactly equals this wall's end point, supplies its
                        // begin and end points. Exact float equality is used, so the coordinates
                        // must match bit for bit.
                        if (string.IsNullOrEmpty(linkW.wallGUID) || _room.WallGUIDList.Contains(linkW.wallGUID) || w.EndX != linkW.BeginX || w.EndY != linkW.BeginY)
                        {
                            continue;
                        }

                        CloudRenderPointDto linkBeginP = new CloudRenderPointDto();
                        linkBeginP.X = linkW.BeginX;
                        linkBeginP.Y = 0;
                        linkBeginP.Z = linkW.BeginY;

                        CloudRenderPointDto linkEndP = new CloudRenderPointDto();
                        linkEndP.X = linkW.EndX;
                        linkEndP.Y = 0;
                        linkEndP.Z = linkW.EndY;

                        if (linkW.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                        {
                            // Both points of the link wall go in together, begin first, as long as
                            // that wall passes the length test.
                            TiJiaoXianandDingXianPList.Add(linkBeginP);
                            TiJiaoXianandDingXianPList.Add(linkEndP);
                        }


                        CloudRenderWallDto linkW_before = null;
                        CloudRenderWallDto linkW_after = null;

                        nextW = null;

                        // linkW_before and linkW_after are the link wall's circular neighbours in
                        // the list. If one of them shares the link wall's GUID, its begin point is
                        // added too, with the previous neighbour checked first.
                        if (linkW == cloudRender.Walls[0])
                        {
                            linkW_before = cloudRender.Walls[cloudRender.Walls.Count - 1];
                        }
                        else
                        {
                            linkW_before = cloudRender.Walls[i - 1];
                        }

                        if (linkW == cloudRender.Walls[cloudRender.Walls.Count - 1])
                        {
                            linkW_after = cloudRender.Walls[0];
                        }
                        else
                        {
                            linkW_after = cloudRender.Walls[i + 1];
                        }

                        // The length test in both branches uses the link wall's own length, not
                        // that of the neighbour whose point is added.
                        if (linkW.wallGUID == linkW_before.wallGUID)
                        {
                            CloudRenderPointDto linkW_before_beginP = new CloudRenderPointDto();
                            linkW_before_beginP.X = linkW_before.BeginX;
                            linkW_before_beginP.Y = 0;
                            linkW_before_beginP.Z = linkW_before.BeginY;
                            if (linkW.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                            {
                                TiJiaoXianandDingXianPList.Add(linkW_before_beginP);
                            }
                        }
                        else if (linkW.wallGUID == linkW_after.wallGUID)
                        {
                            CloudRenderPointDto linkW_after_beginP = new CloudRenderPointDto();
                            linkW_after_beginP.X = linkW_after.BeginX;
                            linkW_after_beginP.Y = 0;
                            linkW_after_beginP.Z = linkW_after.BeginY;
                            if (linkW.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                            {
                                TiJiaoXianandDingXianPList.Add(linkW_after_beginP);
                            }
                        }
                        // Only the first matching link wall is used. If none matches, nothing more
                        // is added for this corner.
                        break;
                    }
                }

                //重复一次第一个点
                if (w == cloudRender.Walls[cloudRender.Walls.Count - 1])
                {
                    // Closes the ring by appending a copy of the first point once the last list
                    // entry is handled. This happens only when that entry is itself a room wall,
                    // because the continue above skips other walls. It also needs at least one
                    // point to be in the list already.
                    CloudRenderPointDto beginP = TiJiaoXianandDingXianPList[0];
                    CloudRenderPointDto newP = new CloudRenderPointDto();
                    newP.X = beginP.X;
                    newP.Y = 0;
                    newP.Z = beginP.Z;

                    TiJiaoXianandDingXianPList.Add(newP);
                }

            }
        }
        else
        {
            // The counter-clockwise case mirrors the forward walk. Walls are visited from last to
            // first, the neighbour is the previous entry with wrap-around, and the ring is closed
            // after the entry at index 0.
            for (int wall_index = (cloudRender.Walls.Count - 1); wall_index >= 0; wall_index--)
            {
                CloudRenderWallDto w = cloudRender.Walls[wall_index];
                if (!_room.WallGUIDList.Contains(w.wallGUID))
                { continue; }

                if (w.isArcWall)
                {
                    // Arc points are taken in reverse, stopping before index 0, to match the
                    // reversed walk.
                    for (int i = w.arcPointList.Count - 1; i >= 1; i--)
                    {
                        CloudRenderPointDto p = w.arcPointList[i];

                        CloudRenderPointDto newP = new CloudRenderPointDto();
                        newP.X = p.X;
                        newP.Y = 0;
                        newP.Z = p.Z;

                        TiJiaoXianandDingXianPList.Add(newP);
                    }
                }
                else
                {
                    CloudRenderPointDto beginP = new CloudRenderPointDto();
                    beginP.X = w.BeginX;
                    beginP.Y = 0;
                    beginP.Z = w.BeginY;
                    if (w.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                    {
                        TiJiaoXianandDingXianPList.Add(beginP);
                    }
                }
                //如果上一面墙不是和这面墙墙连接的
                CloudRenderWallDto nextW = null;
                if (w == cloudRender.Walls[0])
                {
                    nextW = cloudRender.Walls[cloudRender.Walls.Count - 1];
                }
                else
                {
                    nextW = cloudRender.Walls[wall_index - 1];
                }
                // Here the neighbour is the previous list entry, yet the point added is still this
                // entry's EndX and EndY.
                if (nextW != null && nextW.wallGUID == w.wallGUID)
                {
                    CloudRenderPointDto endP = new CloudRenderPointDto();
                    endP.X = w.EndX;
                    endP.Y = 0;
                    endP.Z = w.EndY;

                    if (w.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                    {
                        TiJiaoXianandDingXianPList.Add(endP);
                    }

                }
                else
                {
                    //寻找端点连接的墙
                    for (int i = cloudRender.Walls.Count - 1; i >= 0; i--)
                    {
                        CloudRenderWallDto linkW = cloudRender.Walls[i];
                        // This link search also runs from the end of the list, so when several
                        // walls match, the one with the highest index is used.
                        if (string.IsNullOrEmpty(linkW.wallGUID) || _room.WallGUIDList.Contains(linkW.wallGUID) || w.EndX != linkW.BeginX || w.EndY != linkW.BeginY)
                        {
                            continue;
                        }

                        CloudRenderPointDto linkBeginP = new CloudRenderPointDto();
                        linkBeginP.X = linkW.BeginX;
                        linkBeginP.Y = 0;
                        linkBeginP.Z = linkW.BeginY;

                        CloudRenderPointDto linkEndP = new CloudRenderPointDto();
                        linkEndP.X = linkW.EndX;
                        linkEndP.Y = 0;
                        linkEndP.Z = linkW.EndY;

                        // Same as the forward case: the link wall's begin and end are added
                        // together if it passes the length test.
                        if (linkW.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                        {
                            TiJiaoXianandDingXianPList.Add(linkBeginP);
                            TiJiaoXianandDingXianPList.Add(linkEndP);
                        }
                        CloudRenderWallDto linkW_before = null;
                        CloudRenderWallDto linkW_after = null;

                        nextW = null;

                        if (linkW == cloudRender.Walls[0])
                        {
                            linkW_before = cloudRender.Walls[cloudRender.Walls.Count - 1];
                        }
                        else
                        {
                            linkW_before = cloudRender.Walls[i - 1];
                        }

                        if (linkW == cloudRender.Walls[cloudRender.Walls.Count - 1])
                        {
                            linkW_after = cloudRender.Walls[0];
                        }
                        else
                        {
                            linkW_after = cloudRender.Walls[i + 1];
                        }

                        if (linkW.wallGUID == linkW_before.wallGUID)
                        {
                            CloudRenderPointDto linkW_before_beginP = new CloudRenderPointDto();
                            linkW_before_beginP.X = linkW_before.BeginX;
                            linkW_before_beginP.Y = 0;
                            linkW_before_beginP.Z = linkW_before.BeginY;

                            if (linkW.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                            {
                                TiJiaoXianandDingXianPList.Add(linkW_before_beginP);
                            }
                        }
                        else if (linkW.wallGUID == linkW_after.wallGUID)
                        {
                            CloudRenderPointDto linkW_after_beginP = new CloudRenderPointDto();
                            linkW_after_beginP.X = linkW_after.BeginX;
                            linkW_after_beginP.Y = 0;
                            linkW_after_beginP.Z = linkW_after.BeginY;

                            if (linkW.WallLength >= 0.05f)   //单片长度大于等于5厘米才处理
                            {
                                TiJiaoXianandDingXianPList.Add(linkW_after_beginP);
                            }
                        }

                        break;
                    }
                }

                //重复一次第一个点
                if (w == cloudRender.Walls[0])
                {
                    // Closing point for the reverse walk. It is added once the entry at index 0 is
                    // processed, and only if that entry is a room wall.
                    CloudRenderPointDto beginP = TiJiaoXianandDingXianPList[0];

                    CloudRenderPointDto newP = new CloudRenderPointDto();
                    newP.X = beginP.X;
                    newP.Y = 0;
                    newP.Z = beginP.Z;

                    TiJiaoXianandDingXianPList.Add(newP);
                }
            }
        }

        #endregion//计算,拿到点位本质


        // When homeModeWallStatus is non-zero, the DingXian points are withheld. The DingXian
        // texture id and height set earlier stay in the result.
        if (homeModeWallStatus != 0)
        {
            isHaveDingXian = false;
        }

        if (isHaveDingXian)
        {
            // Both fields can receive the same list object, so a later change made through either
            // field also shows in the other.
            cloudRender.DingXianPoints = TiJiaoXianandDingXianPList;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian 3");

        if (isHaveTiJiaoXian)
        {
            cloudRender.TiJiaoXianPoints = TiJiaoXianandDingXianPList;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultTiJiaoXianAndDingXian end");
    }


    /// <summary>
    /// Copies the sun settings into cloudRender.Sun and sets rpsFileName. It uses the program-wide
    /// sunDto in HomeMode when no room is given, and the room's own sunDto in RoomMode. If the
    /// chosen sunDto is missing or not open, it returns before writing anything and before the end
    /// log entry.
    /// </summary>
    private void SetCloudRenderResultSun(CloudRenderResult cloudRender, RoomDto _room)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultSun start");

        if (_room == null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            if (ShareMethods.currentProgramData.sunDto == null || !ShareMethods.currentProgramData.sunDto.isOpen)
            { return; }
            // rpsFileName is set on the result itself rather than on Sun, and only when the sun is
            // open.
            cloudRender.rpsFileName = ShareMethods.currentProgramData.sunDto.rpsFileName;

            cloudRender.Sun.IsHome = ShareMethods.currentProgramData.sunDto.IsHome;
            cloudRender.Sun.IsOpen = true;

            if (ShareMethods.currentProgramData.sunDto.status == 1)//0:PM（下午），1：AM（上午）
            {
                cloudRender.Sun.IsAM = true;
            }
            else
            {
                cloudRender.Sun.IsAM = false;
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultSun 2");

            #region 获取太阳的位置
            double _x = 0;
            double _y = 0;
            // coordinate holds two numbers joined by '_'. The first becomes X and the second
            // becomes Z, each divided by ShareMethods.exceptNum, so "3000_1500" gives X = 3000 /
            // exceptNum and Z = 1500 / exceptNum. A null or single-part value leaves the sun at 0,
            // 0, and a part that is not a number makes double.Parse throw.
            if (ShareMethods.currentProgramData.sunDto.coordinate != null && ShareMethods.currentProgramData.sunDto.coordinate.Split('_').Length >= 2)
            {
                _x = double.Parse(ShareMethods.currentProgramData.sunDto.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
                _y = double.Parse(ShareMethods.currentProgramData.sunDto.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
            }
            #endregion

            cloudRender.Sun.Position = new CloudRenderPointDto();
            cloudRender.Sun.Position.X = _x;

            // Height comes from marginFloor, divided by exceptNum and then by furnitureScale,
            // whereas X and Z are divided by exceptNum alone.
            cloudRender.Sun.Position.Y = ShareMethods.currentProgramData.sunDto.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
            cloudRender.Sun.Position.Z = _y;
            cloudRender.Sun.waiJing = ShareMethods.currentProgramData.sunDto.waiJing;
            // In this branch the HDR settings are read from the program data, not from sunDto.
            cloudRender.Sun.isHDR = ShareMethods.currentProgramData.isHDR;
            cloudRender.Sun.HDRID = ShareMethods.currentProgramData.HDRID;
            cloudRender.Sun.HDRBrightness = ShareMethods.currentProgramData.HDRBrightness;
            cloudRender.Sun.SunBrightness = ShareMethods.currentProgramData.sunDto.SunBrightness;

            // The directional flag, r, g, b and kNum are copied from sunDto unchanged.
            cloudRender.Sun.isTargetDirectionalSun = ShareMethods.currentProgramData.sunDto.isTargetDirectionalSun;

            cloudRender.Sun.r = ShareMethods.currentProgramData.sunDto.r;
            cloudRender.Sun.g = ShareMethods.currentProgramData.sunDto.g;
            cloudRender.Sun.b = ShareMethods.currentProgramData.sunDto.b;
            cloudRender.Sun.kNum = ShareMethods.currentProgramData.sunDto.kNum;

            Debug.Log(" ShareMethods.currentProgramData.HDRID = " + ShareMethods.currentProgramData.HDRID);
        }
        else if (_room != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.RoomMode)
        {
            if (_room.sunDto == null || !_room.sunDto.isOpen)
            {
                return;
            }

            cloudRender.rpsFileName = _room.sunDto.rpsFileName;

            cloudRender.Sun.IsHome = _room.sunDto.IsHome;
            cloudRender.Sun.IsOpen = true;

            if (_room.sunDto.status == 1)//0:PM（下午），1：AM（上午）
            {
                cloudRender.Sun.IsAM = true;
            }
            else
            {
                cloudRender.Sun.IsAM = false;
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultSun 2");

            #region 获取太阳的位置
            double _x = 0;
            double _y = 0;
            // Same '_' format and scaling as in the HomeMode branch, read from the room's sunDto.
            if (_room.sunDto.coordinate != null && _room.sunDto.coordinate.Split('_').Length >= 2)
            {
                _x = double.Parse(_room.sunDto.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
                _y = double.Parse(_room.sunDto.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
            }
            #endregion

            cloudRender.Sun.Position = new CloudRenderPointDto();
            cloudRender.Sun.Position.X = _x;

            cloudRender.Sun.Position.Y = _room.sunDto.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;

            cloudRender.Sun.Position.Z = _y;
            cloudRender.Sun.waiJing = _room.sunDto.waiJing;
            // In this branch the HDR settings come from the room itself.
            cloudRender.Sun.isHDR = _room.isHDR;
            cloudRender.Sun.HDRID = _room.HDRID;
            cloudRender.Sun.HDRBrightness = _room.HDRBrightness;//增加HDR亮度
            cloudRender.Sun.SunBrightness = _room.sunDto.SunBrightness;//增加太阳亮度

            cloudRender.Sun.isTargetDirectionalSun = _room.sunDto.isTargetDirectionalSun;

            cloudRender.Sun.r = _room.sunDto.r;
            cloudRender.Sun.g = _room.sunDto.g;
            cloudRender.Sun.b = _room.sunDto.b;
            cloudRender.Sun.kNum = _room.sunDto.kNum;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultSun end");
    }
    /// <summary>
    /// Turns each switched-on LightDto into a CloudRenderLightDto and appends it to
    /// cloudRender.CustomizedLights. The list comes from the program data in HomeMode without a
    /// room, or from the room in RoomMode. A null or empty list returns early, before the end log
    /// entry. Null lights and lights with isOff set are skipped.
    /// </summary>
    private void SetCloudRenderResultLight(CloudRenderResult cloudRender, RoomDto _room)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultLight start");
        if (_room == null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            if (ShareMethods.currentProgramData.addLightList == null || ShareMethods.currentProgramData.addLightList.Count <= 0)
            {
                return;
            }

            foreach (LightDto ld in ShareMethods.currentProgramData.addLightList)
            {
                if (ld == null || ld.isOff)
                {
                    continue;
                }

                CloudRenderLightDto newLight = new CloudRenderLightDto();
                // Reflection, exclusion and temperature settings are copied as they are;
                // excludeList is assigned by reference.
                newLight.openAffectReflections = ld.openAffectReflections;
                newLight.excludeList = ld.excludeList;
                newLight.intensityType = ld.intensityType;
                newLight.userTemperature = ld.userTemperature;
                newLight.temperature = ld.temperature;
                // lightType is stored as text and parsed to an int. size must hold two
                // '_'-separated numbers: the first becomes Length and the second Width. Otherwise
                // Parse or the index [1] throws, and the remaining lights are not processed.
                newLight.LightType = int.Parse(ld.lightType);
                newLight.Length = double.Parse(ld.size.Split('_')[0]);  //范围
                newLight.Width = double.Parse(ld.size.Split('_')[1]);

                #region 获取灯光的位置
                double _x = 0;
                // The height is known even without a coordinate: marginFloor divided by exceptNum
                // and furnitureScale. X and Z stay 0 unless coordinate has at least two '_' parts.
                double _y = ld.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                double _z = 0;
                if (ld.coordinate != null && ld.coordinate.Split('_').Length >= 2)
                {
                    _x = double.Parse(ld.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
                    _z = double.Parse(ld.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
                }
                #endregion

                // The light position uses the same axis mapping as the sun: plan X to X, plan Y to
                // Z, height to Y.
                newLight.Pointion = new CloudRenderPointDto();
                newLight.Pointion.X = _x;
                newLight.Pointion.Y = _y;
                newLight.Pointion.Z = _z;
                newLight.Brightness = ld.brightness;
                newLight.Color = ld.color;//灯的颜色

                // X and Z rotation are copied straight from angleX and angleZ; only the Y rotation
                // depends on the type.
                newLight.RotateAngle = new CloudRenderRotateAngle();
                newLight.RotateAngle.X = ld.angleX;
                if (ld.lightType == "201" || ld.lightType == "202")//射灯本身角度要求加180，反射方向反的
                {
                    newLight.RotateAngle.Y = ld.angle + 180;
                }
                else
                {
                    newLight.RotateAngle.Y = ld.angle;
                }
                
                newLight.RotateAngle.Z = ld.angleZ;

                #region 获取灯的目标位置
                // Types 201, 202 and 203 get no target position from this block; every other type
                // does.
                if (ld.lightType != "201" && ld.lightType != "202" && ld.lightType != "203")
                {
                    // A stored targetPointion string is read as "x_z", with both parts divided by
                    // exceptNum and Y set to 0. This path writes into newLight.targetPointion as
                    // it already is, while the fallback below first assigns a fresh
                    // CloudRenderPointDto.
                    if (!string.IsNullOrEmpty(ld.targetPointion))
                    {
                        newLight.targetPointion.X = float.Parse(ld.targetPointion.Split('_')[0]) / ShareMethods.exceptNum;
                        newLight.targetPointion.Y = 0;
                        newLight.targetPointion.Z = float.Parse(ld.targetPointion.Split('_')[1]) / ShareMethods.exceptNum;
                    }
                    else//以前保存的数据处理方式
                    {
                        // Without a stored target, the light's scene object is found by ld.GUID,
                        // and the "VectorPoint" object under its first child is read. Unparenting
                        // it first makes its localPosition equal its world position. Setting the
                        // parent back afterwards keeps that world position in place.
                        GameObject _model = ShareMethods.getLightGObjByname(ld.GUID);
                        newLight.targetPointion = new CloudRenderPointDto();
                        if (_model != null && _model.transform.GetChild(0) != null)
                        {
                            GameObject vector = ShareMethods.GetSubGameObjectBySubName(_model.transform.GetChild(0).gameObject, "VectorPoint");
                            vector.transform.parent = null;

                            newLight.targetPointion.X = vector.transform.localPosition.x;
                            newLight.targetPointion.Y = vector.transform.localPosition.y;
                            newLight.targetPointion.Z = vector.transform.localPosition.z;

                            vector.transform.parent = _model.transform.GetChild(0);
                        }
                        else
                        {
                            // When no scene object is found, the target is the light's own
                            // position, including its height.
                            newLight.targetPointion.X = _x;
                            newLight.targetPointion.Y = _y;
                            newLight.targetPointion.Z = _z;
                        }
                    }
                }
                #endregion

                // Lights are appended in list order, so CustomizedLights keeps the order of
                // addLightList minus the skipped entries.
                cloudRender.CustomizedLights.Add(newLight);
            }
        }
        else if (_room != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.RoomMode)
        {
            // An empty or null room list returns before the end log entry, as in the HomeMode
            // branch.
            if (_room.addLightList == null || _room.addLightList.Count <= 0)
            {
                return;
            }

            foreach (LightDto ld in _room.addLightList)
            {
                if (ld == null || ld.isOff)
                {
                    continue;
                }

                //处理窗子上装的灯
                if (addedLightGUID.Contains(ld.productGUID))
                {
                    continue;
                }

                // When AppCurrentMode reads HomeMode here, the room's walls are searched for a
                // window whose gUID equals the light's productGUID, and a match is recorded in
                // addedLightGUID. The light itself is still added below.
                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                {
                    foreach (string wGUID in _room.WallGUIDList)
                    {
                        RoomWallDto wDto = ShareMethods.GetWallDataByGUID(wGUID);

                        if (wDto != null && wDto.WallWindowList != null && wDto.WallWindowList.Count > 0)
                        {
                            //家装中窗子和墙
                            foreach (RoomWallWindowDto wwd in wDto.WallWindowList)
                            {
                                if (wwd.gUID == ld.productGUID)
                                {
                                    if (!addedLightGUID.Contains(ld.productGUID))
                                    {
                                        addedLightGUID.Add(ld.productGUID);
                                    }
                                    // Stops at the first matching window on a wall; the other
                                    // walls are still checked.
                                    break;
                                }
                            }
                        }
                    }
                }

                CloudRenderLightDto newLight = new CloudRenderLightDto();

                newLight.openAffectReflections = ld.openAffectReflections;
                newLight.excludeList = ld.excludeList;
                newLight.intensityType = ld.intensityType;
                newLight.userTemperature = ld.userTemperature;
                newLight.temperature = ld.temperature;
                newLight.LightType = int.Parse(ld.lightType);
                // Same size rule as above: "length_width", and the index [1] throws if there is no
                // '_'.
                newLight.Length = double.Parse(ld.size.Split('_')[0]);  //范围
                newLight.Width = double.Parse(ld.size.Split('_')[1]);

                #region 获取灯光的位置
                double _x = 0;
                double _y = ld.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                double _z = 0;
                if (ld.coordinate != null && ld.coordinate.Split('_').Length >= 2)
                {
                    _x = double.Parse(ld.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
                    _z = double.Parse(ld.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
                }
                #endregion

                newLight.Pointion = new CloudRenderPointDto();
                newLight.Pointion.X = _x;
                newLight.Pointion.Y = _y;
                newLight.Pointion.Z = _z;
                newLight.Brightness = ld.brightness;
                newLight.Color = ld.color;//灯的颜色

                // Rotation follows the same rules as the HomeMode branch.
                newLight.RotateAngle = new CloudRenderRotateAngle();
                newLight.RotateAngle.X = ld.angleX;

                if (ld.lightType == "201" || ld.lightType == "202")//射灯本身角度要求加180，反射方向反的
                {
                    newLight.RotateAngle.Y = ld.angle + 180;
                }
                else
                {
                    newLight.RotateAngle.Y = ld.angle;
                }
                
                newLight.RotateAngle.Z = ld.angleZ;

                #region 获取灯的目标位置
                // Same target rules as in the HomeMode branch.
                if (ld.lightType != "201" && ld.lightType != "202" && ld.lightType != "203")
                {
                    if (!string.IsNullOrEmpty(ld.targetPointion))
                    {
                        newLight.targetPointion.X = float.Parse(ld.targetPointion.Split('_')[0]) / ShareMethods.exceptNum;
                        newLight.targetPointion.Y = 0;
                        newLight.targetPointion.Z = float.Parse(ld.targetPointion.Split('_')[1]) / ShareMethods.exceptNum;
                    }
                    else//以前保存的数据处理方式
                    {
                        GameObject _model = ShareMethods.getLightGObjByname(ld.GUID);
                        newLight.targetPointion = new CloudRenderPointDto();
                        //如果可以找到模型,则用模型方向与灯间距计算目标点;如果没有找到模型,就把灯的坐标给目标点
                        if (_model != null && _model.transform.GetChild(0) != null)
                        {
                            GameObject vector = ShareMethods.GetSubGameObjectBySubName(_model.transform.GetChild(0).gameObject, "VectorPoint");
                            vector.transform.parent = null;

                            newLight.targetPointion.X = vector.transform.localPosition.x;
                            newLight.targetPointion.Y = vector.transform.localPosition.y;
                            newLight.targetPointion.Z = vector.transform.localPosition.z;

                            vector.transform.parent = _model.transform.GetChild(0);
                        }
                        else
                        {
                            newLight.targetPointion.X = _x;
                            newLight.targetPointion.Y = _y;
                            newLight.targetPointion.Z = _z;
                        }
                    }
                }
                #endregion

                // Appended to CustomizedLights in the order of the room's addLightList.
                cloudRender.CustomizedLights.Add(newLight);
            }
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultLight end");
    }
    /// <summary>
    /// Stores the camera position, rotation, field of view and near clip plane for the render.
    /// Position comes from quanJingXiangJi when isSetQuanJingCamera is set and from mainCamera
    /// otherwise. Rotation, field of view and clip plane are always read from mainCamera, which
    /// must carry a Camera component.
    /// </summary>
    private void SetCloudRenderResultCameraData(CloudRenderResult cloudRender, GameObject mainCamera)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCameraData start");

        if (isSetQuanJingCamera)
        {
            GlobalObject.quanJingXiangJi.SetActive(true);//渲染全景相机必须激活,否则传给后台的相机位置会有错误
        }

        cloudRender.CameraCoordinate = new CloudRenderPointDto();
        if (isSetQuanJingCamera)
        {
            // localPosition is copied, not the world position.
            cloudRender.CameraCoordinate.X = GlobalObject.quanJingXiangJi.transform.localPosition.x;
            cloudRender.CameraCoordinate.Y = GlobalObject.quanJingXiangJi.transform.localPosition.y;
            cloudRender.CameraCoordinate.Z = GlobalObject.quanJingXiangJi.transform.localPosition.z;
        }
        else
        {
            cloudRender.CameraCoordinate.X = mainCamera.transform.localPosition.x;
            cloudRender.CameraCoordinate.Y = mainCamera.transform.localPosition.y;
            cloudRender.CameraCoordinate.Z = mainCamera.transform.localPosition.z;
        }

        // The Windows override is set before rotation and field of view are read and does not
        // depend on them.
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            cloudRender.allCameraUserInputData = true;//WINDOWS强制修改
        }

        // The rotation is taken from the Euler angles of mainCamera's localRotation, even when the
        // position came from quanJingXiangJi.
        cloudRender.CameraAngleRotate = new CloudRenderRotateAngle();
        cloudRender.CameraAngleRotate.X = mainCamera.transform.localRotation.eulerAngles.x;
        cloudRender.CameraAngleRotate.Y = mainCamera.transform.localRotation.eulerAngles.y;
        cloudRender.CameraAngleRotate.Z = mainCamera.transform.localRotation.eulerAngles.z;

        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            // On Windows the vertical field of view is scaled by the render image's
            // width-to-height ratio, with the cast keeping the division in floating point. For
            // example, 60 degrees at 1920 by 1080 gives about 106.67.
            cloudRender.CameraFieldOfView = mainCamera.GetComponent<Camera>().fieldOfView * ((float)curRenderImageWidth / curRenderImageHeight);
            float _fixValue = 1080;
            // Scale types 1, 3 and 5 then shrink the value by the fraction of 1080 that
            // curSafeHeight falls short of, and type 1 removes a further 2 percent. With 106.67
            // and curSafeHeight 1000, type 1 gives 106.67 - 7.90 - 2.13, about 96.63, and types 3
            // and 5 give about 98.77. Types 2 and 4, and any other value, keep the scaled value.
            switch (curRenderImageScaleType)
            {
                case 1://1为16:9
                    cloudRender.CameraFieldOfView = cloudRender.CameraFieldOfView - (cloudRender.CameraFieldOfView * ((_fixValue - curSafeHeight) / _fixValue)) - (cloudRender.CameraFieldOfView * 0.02f);
                    break;
                case 2://2为4:3
                    break;
                case 3://3为21:9
                    cloudRender.CameraFieldOfView = cloudRender.CameraFieldOfView - (cloudRender.CameraFieldOfView * ((_fixValue - curSafeHeight) / _fixValue));
                    break;
                case 4://4为 1:1(方图)
                    break;
                case 5://5为 3:4(纵向图)
                    cloudRender.CameraFieldOfView = cloudRender.CameraFieldOfView - (cloudRender.CameraFieldOfView * ((_fixValue - curSafeHeight) / _fixValue));
                    break;
            }
        }
        else
        {
            // Other devices use a fixed factor of 1.33333, so 60 degrees becomes about 80.
            cloudRender.CameraFieldOfView = mainCamera.GetComponent<Camera>().fieldOfView * 1.33333f;
        }
        // CameraClippingPlanes receives only the near clip distance.
        cloudRender.CameraClippingPlanes = mainCamera.GetComponent<Camera>().nearClipPlane;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCameraData end");       
    }

    /// <summary>
    /// Fills cloudRender.Points with the room outline from the accurate drawing data: each wall's
    /// start point plus the interior points of arc walls, scaled by exceptNum. A pass then drops
    /// points that the segment check flags. If no GaiaRoom exists for the room's gUID, it falls
    /// back to SetCloudRenderResultPointData.
    /// </summary>
    private void SetCloudRenderResultPointData_Accurate(CloudRenderResult cloudRender, RoomDto _room)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultPointData_Accurate start");

        GaiaRoom gr = AccurateDrawShareMathods.current.GetGaiaRoomByRoomGUID(_room.gUID);

        if (gr != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultPointData_Accurate 1");
            // Walls are handled in the order GetWalls returns them, and that order becomes the
            // point order.
            List<GaiaWall> gw = gr.GetWalls();
            foreach (GaiaWall g in gw)
            {
                CloudRenderPointDto p = new CloudRenderPointDto();

                // Points here put plan coordinates in X and Y, unlike the TiJiaoXian ring, which
                // puts them in X and Z.
                float px = g.StartingPoint.ToVector2().x / exceptNum;
                float py = g.StartingPoint.ToVector2().y / exceptNum;
                p.X = px;
                p.Y = py;
                // A straight wall whose start lies less than 5 units from the start of the wall
                // returned by GetLastWall is dropped before its point is added. Arc walls are
                // always kept. The distance is measured on raw coordinates, before division by
                // exceptNum.
                if (g.GetLastWall() != null && !g.isArcWall && Vector2.Distance(g.StartingPoint.ToVector2(), g.GetLastWall().StartingPoint.ToVector2()) < 5)//单片长度小于5毫米不处理
                {
                    continue;
                }
                cloudRender.Points.Add(p);

                if (g.isArcWall)
                {
                    // Only interior arc points are added: the first and last entries of
                    // unityArcPoints are skipped, and the wall's start point was already added
                    // above. With fewer than three entries, nothing more is added.
                    if (g.unityArcPoints.Count > 0)
                    {
                        for (int i = 1; i < (g.unityArcPoints.Count - 1); i++)
                        {
                            // Arc points take their x and y components, divided by
                            // ShareMethods.exceptNum.
                            Vector3 arcPoint = g.unityArcPoints[i];
                            CloudRenderPointDto pp = new CloudRenderPointDto();
                            pp.X = arcPoint.x / ShareMethods.exceptNum;
                            pp.Y = arcPoint.y / ShareMethods.exceptNum;

                            cloudRender.Points.Add(pp);
                        }
                    }

                }
            }
            //去掉共线点
            if (cloudRender.Points.Count > 3)
            {
                // Each point is tested against the next two points, wrapping around. Flagged
                // points are collected first and removed afterwards, so indices do not shift
                // during the scan and every test sees the list as it was before removal. With 5
                // points, i = 3 tests against indices 4 and 0, and i = 4 against 0 and 1. With
                // fewer than 4 points this pass is skipped.
                List<CloudRenderPointDto> deleteList = new List<CloudRenderPointDto>();
                for (int i = 0; i < cloudRender.Points.Count; i++)
                {
                    CloudRenderPointDto p = cloudRender.Points[i];
                    CloudRenderPointDto p2;
                    CloudRenderPointDto p3;
                    if (i == (cloudRender.Points.Count - 1))
                    {
                        p2 = cloudRender.Points[0];
                        p3 = cloudRender.Points[1];
                    }
                    else if (i == (cloudRender.Points.Count - 2))
                    {
                        p2 = cloudRender.Points[i + 1];
                        p3 = cloudRender.Points[0];
                    }
                    else//一般情况
                    {
                        p2 = cloudRender.Points[i + 1];
                        p3 = cloudRender.Points[i + 2];
                    }

                    Vector2 vp = new Vector2((float)p.X, (float)p.Y);
                    Vector2 vp2 = new Vector2((float)p2.X, (float)p2.Y);
                    Vector2 vp3 = new Vector2((float)p3.X, (float)p3.Y);
                    // CheckPointInSegment gets p2 and p3 first and p last; when it returns true, p
                    // is flagged.
                    if (DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(vp2, vp3, vp))
                    {
                        deleteList.Add(p);
                    }
                }
                // Removal runs from the end of deleteList and deletes each flagged point by
                // matching it in Points.
                if (deleteList.Count > 0)
                {
                    for (int i = deleteList.Count - 1; i >= 0; i--)
                    {
                        CloudRenderPointDto p = deleteList[i];
                        cloudRender.Points.Remove(p);
                    }
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultPointData_Accurate 2");
            // Falls back to the plan's point records when the accurate drawing has no room for
            // this gUID.
            SetCloudRenderResultPointData(cloudRender, _room);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultPointData_Accurate end");
    }
    /// <summary>
    /// Appends the room's point records to cloudRender.Points, dividing x and y by exceptNum. The
    /// point GUIDs come from clearInRoomPointAndWall, and the points keep the order of that list.
    /// </summary>
    private void SetCloudRenderResultPointData(CloudRenderResult cloudRender, RoomDto _room)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultPointData start");

        #region 领取当前房间关联着的点位,没有用到的墙体

        List<string> pointGUIDs;
        List<string> wallGUIDs;
        // clearInRoomPointAndWall fills both GUID lists for the room; only the point list is read
        // here.
        ShareMethods.shareMethods.clearInRoomPointAndWall(_room, out pointGUIDs, out wallGUIDs);


        foreach (string pointGUID in pointGUIDs)
        {
            // GUIDs with no point record, and points with DeleteStatus 1, are skipped.
            RoomPointDto p = ShareMethods.GetPointDataByGUID(pointGUID);
            if (p == null || p.DeleteStatus == 1)
            {
                continue;
            }

            CloudRenderPointDto point = new CloudRenderPointDto();
            // Plan x and y go into X and Y, the same layout the accurate path uses.
            point.X = p.x / ShareMethods.exceptNum;
            point.Y = p.y / ShareMethods.exceptNum;

            cloudRender.Points.Add(point);
        }

        #endregion
    }
    #endregion

}
