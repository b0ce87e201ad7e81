/*
 * Gathers the texture and product IDs a render needs and returns them as JSON, looks up the
 * YaoXianDto bands stored on walls, and applies UV edits (offset, size, angle) to bands, wall
 * faces and SGXFloor products. The render query reads currentProgramData and walks either the
 * whole project (one room) or only the room in currentClickRoomGUID. The band helpers filter each
 * wall's YaoXianList by DeleteStatus, room or group. A UV edit arrives as an underscore-separated
 * string whose first field picks the mode. Each edit changes the scene object's mesh or material
 * and writes the matching TexOffset, TexSize or TexAngle into the DTO found through the object's
 * tag, its FurnitureInfo3D component or its parent names, so the stored project follows the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ShareMethods : MonoBehaviour
{
    #region Get Render All Data

    /// <summary>
    /// Builds a RenderingAllArticle whose AllFurnitureGUIDList holds the IDs the render needs:
    /// floor and ceiling textures, wall face textures, door, window and hole products, and room
    /// products. It returns that object as JSON via LitJson. The list is not de-duplicated, so a
    /// texture used on two walls appears twice. Texture IDs that are null, empty or "0" are left
    /// out. Product IDs are added as they are, nulls included.
    /// </summary>
    public static string GetRenderingAllArticle()
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRenderingAllArticle", false);
        RenderingAllArticle allArticle = new RenderingAllArticle();

        #region Get All Article

        // Exactly one room selects the whole-project walk. Zero rooms or more than one go to the
        // else branch, which only gathers the clicked room's data.
        if (currentProgramData.RoomList.Count == 1)
        {
            #region Project has on Room

            //获取全部的地砖吊顶
            foreach (RoomDto room in currentProgramData.RoomList)
            {
                // Rooms with DeleteStatus 1 are soft-deleted and skipped. The same check guards
                // every list below.
                if (room == null || room.DeleteStatus == 1)
                {
                    continue;
                }
                // "0" is treated like an empty ID, so a floor or ceiling without a texture adds
                // nothing.
                if (room.floorTextureID != null && room.floorTextureID.Length > 0 && room.floorTextureID != "0")
                {
                    allArticle.AllFurnitureGUIDList.Add(room.floorTextureID);
                }
                if (room.ceilingTextureID != null && room.ceilingTextureID.Length > 0 && room.ceilingTextureID != "0")
                {
                    allArticle.AllFurnitureGUIDList.Add(room.ceilingTextureID);
                }
            }

            shareMethods.AddDiagnosisLogStrMessage("GetRenderingAllArticle 11", false);

            //获取全部的地板
            foreach (RoomProductDto roomProductDto in currentProgramData.RoomProductDtoList)
            {
                if (roomProductDto == null || roomProductDto.DeleteStatus == 1)
                {
                    continue;
                }
                // In the one-room case every live room product is taken, without checking which
                // room it belongs to.
                allArticle.AllFurnitureGUIDList.Add(roomProductDto.productID);
            }

            shareMethods.AddDiagnosisLogStrMessage("GetRenderingAllArticle 22", false);

            foreach (RoomWallDto roomWallDto in currentProgramData.WallList)
            {
                if (roomWallDto == null || roomWallDto.DeleteStatus == 1)
                {
                    continue;
                }
                // Each wall root is found by its GUID, and its two faces by the child names
                // WallMesh_A and WallMesh_B. GetWallMeshInRoom then gives the room each face
                // belongs to.
                GameObject wallRootObj = getWallObjectByGUID(roomWallDto.gUID);
                GameObject wallMeshAObj = GetSubGameObjectBySubName(wallRootObj, "WallMesh_A");
                GameObject wallMeshBObj = GetSubGameObjectBySubName(wallRootObj, "WallMesh_B");
                RoomDto wallMeshARoom = GetWallMeshInRoom(roomWallDto, wallMeshAObj);
                RoomDto wallMeshBRoom = GetWallMeshInRoom(roomWallDto, wallMeshBObj);
                //墙贴图
                if (wallMeshARoom != null && wallMeshARoom.gUID == currentProgramData.RoomList[0].gUID)
                {
                    // A face's texture is taken only when GetWallMeshInRoom places that face in
                    // RoomList[0]. A face placed in no room or in another room adds nothing, even
                    // in a one-room project.
                    if (roomWallDto.WallmeshATextureID != null && roomWallDto.WallmeshATextureID.Length > 0 && roomWallDto.WallmeshATextureID != "0")
                    {
                        allArticle.AllFurnitureGUIDList.Add(roomWallDto.WallmeshATextureID);
                    }
                }

                if (wallMeshBRoom != null && wallMeshBRoom.gUID == currentProgramData.RoomList[0].gUID)
                {
                    if (roomWallDto.WallmeshBTextureID != null && roomWallDto.WallmeshBTextureID.Length > 0 && roomWallDto.WallmeshBTextureID != "0")
                    {
                        allArticle.AllFurnitureGUIDList.Add(roomWallDto.WallmeshBTextureID);
                    }
                }

                //门
                if (roomWallDto.WallDoorList != null && roomWallDto.WallDoorList.Count > 0)
                {
                    // In this branch, doors, windows and holes come from every live wall with no
                    // room test.
                    foreach (RoomWallDoorDto wallDoorDto in roomWallDto.WallDoorList)
                    {
                        if (wallDoorDto == null || wallDoorDto.DeleteStatus == 1)
                        {
                            continue;
                        }
                        allArticle.AllFurnitureGUIDList.Add(wallDoorDto.doorProductID);
                    }
                }

                //窗户
                if (roomWallDto.WallWindowList != null && roomWallDto.WallWindowList.Count > 0)
                {
                    foreach (RoomWallWindowDto wallWindowDto in roomWallDto.WallWindowList)
                    {
                        if (wallWindowDto == null || wallWindowDto.DeleteStatus == 1)
                        {
                            continue;
                        }
                        // Windows contribute their doorProductID field, as doors and holes do.
                        allArticle.AllFurnitureGUIDList.Add(wallWindowDto.doorProductID);
                    }
                }

                //孔洞
                if (roomWallDto.WallHoleList != null && roomWallDto.WallHoleList.Count > 0)
                {
                    foreach (RoomWallHoleDto hole in roomWallDto.WallHoleList)
                    {
                        if (hole == null || hole.DeleteStatus == 1)
                        {
                            continue;
                        }
                        allArticle.AllFurnitureGUIDList.Add(hole.doorProductID);
                    }
                }
            }

            #endregion
        }
        else
        {
            #region Project has Multiple Room

            shareMethods.AddDiagnosisLogStrMessage("GetRenderingAllArticle 333", false);
            // The clicked room is looked up by currentClickRoomGUID. If it is not found, nothing
            // is added and the returned JSON carries an empty list.
            RoomDto curRoom = GetRoomDtoDataByGUID(currentClickRoomGUID);
            if (curRoom != null)
            {
                //获取当前房间地砖吊顶
                if (curRoom.floorTextureID != null && curRoom.floorTextureID.Length > 0 && curRoom.floorTextureID != "0")
                {
                    allArticle.AllFurnitureGUIDList.Add(curRoom.floorTextureID);
                }
                if (curRoom.ceilingTextureID != null && curRoom.ceilingTextureID.Length > 0 && curRoom.ceilingTextureID != "0")
                {
                    allArticle.AllFurnitureGUIDList.Add(curRoom.ceilingTextureID);
                }

                // Every live wall in the project is visited, because each face's room comes from
                // GetWallMeshInRoom rather than from the room's WallGUIDList.
                foreach (RoomWallDto roomWallDto in currentProgramData.WallList)
                {
                    if (roomWallDto == null || roomWallDto.DeleteStatus == 1)
                    {
                        continue;
                    }
                    GameObject wallRootObj = getWallObjectByGUID(roomWallDto.gUID);
                    GameObject wallMeshAObj = GetSubGameObjectBySubName(wallRootObj, "WallMesh_A");
                    GameObject wallMeshBObj = GetSubGameObjectBySubName(wallRootObj, "WallMesh_B");
                    RoomDto wallMeshARoom = GetWallMeshInRoom(roomWallDto, wallMeshAObj);
                    RoomDto wallMeshBRoom = GetWallMeshInRoom(roomWallDto, wallMeshBObj);

                    //墙贴图
                    if (wallMeshARoom != null && wallMeshARoom.gUID == curRoom.gUID)
                    {
                        if (roomWallDto.WallmeshATextureID != null && roomWallDto.WallmeshATextureID.Length > 0 && roomWallDto.WallmeshATextureID != "0")
                        {
                            allArticle.AllFurnitureGUIDList.Add(roomWallDto.WallmeshATextureID);
                        }
                    }

                    if (wallMeshBRoom != null && wallMeshBRoom.gUID == curRoom.gUID)
                    {
                        if (roomWallDto.WallmeshBTextureID != null && roomWallDto.WallmeshBTextureID.Length > 0 && roomWallDto.WallmeshBTextureID != "0")
                        {
                            allArticle.AllFurnitureGUIDList.Add(roomWallDto.WallmeshBTextureID);
                        }
                    }

                    // Openings follow a different rule from face textures. Only walls listed in
                    // the clicked room's WallGUIDList contribute their doors, windows and holes.
                    if ((curRoom != null && curRoom.WallGUIDList.Contains(roomWallDto.gUID)))
                    {
                        if (roomWallDto.WallDoorList != null && roomWallDto.WallDoorList.Count > 0)
                        {
                            foreach (RoomWallDoorDto wallDoorDto in roomWallDto.WallDoorList)
                            {
                                if (wallDoorDto == null || wallDoorDto.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                allArticle.AllFurnitureGUIDList.Add(wallDoorDto.doorProductID);
                            }
                        }
                        if (roomWallDto.WallWindowList != null && roomWallDto.WallWindowList.Count > 0)
                        {
                            foreach (RoomWallWindowDto wallWindowDto in roomWallDto.WallWindowList)
                            {
                                if (wallWindowDto == null || wallWindowDto.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                allArticle.AllFurnitureGUIDList.Add(wallWindowDto.doorProductID);
                            }
                        }
                        if (roomWallDto.WallHoleList != null && roomWallDto.WallHoleList.Count > 0)
                        {
                            foreach (RoomWallHoleDto hole in roomWallDto.WallHoleList)
                            {
                                if (hole == null || hole.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                allArticle.AllFurnitureGUIDList.Add(hole.doorProductID);
                            }
                        }
                    }
                }

                shareMethods.AddDiagnosisLogStrMessage("GetRenderingAllArticle 4444", false);
                //获取所有的地板
                foreach (RoomProductDto roomProductDto in currentProgramData.RoomProductDtoList)
                {
                    if (roomProductDto == null || roomProductDto.DeleteStatus == 1)
                    {
                        continue;
                    }
                    // Membership is decided by Contains on RoomDtoGuid. A product whose
                    // RoomDtoGuid is null is skipped.
                    if (roomProductDto.RoomDtoGuid != null && roomProductDto.RoomDtoGuid.Contains(curRoom.gUID))
                    {
                        allArticle.AllFurnitureGUIDList.Add(roomProductDto.productID);
                    }
                }
            }
            #endregion
        }
        #endregion

        // Serialization happens once, after whichever branch ran has added its IDs.
        return LitJson.JsonMapper.ToJson(allArticle);
    }

    #endregion

    #region Yaoxian Code

    #region 数量

    //返回当前墙体下要显示的腰线数量
    public static List<YaoXianDto> ReturnCurWallYaoXianNum(string curWallName, RoomWallDto curWall, string roomName)
    {
        // Returns the live bands (DeleteStatus 0) on one wall whose RoomGUID equals roomName, and
        // callers read Count as the band number. The wall comes from a GUID lookup of curWallName
        // when that is non-null, otherwise from curWall. With neither, or a GUID that finds no
        // wall, the list is empty.
        shareMethods.AddDiagnosisLogStrMessage("ReturnCurWallYaoXianNum", false);
        List<YaoXianDto> yaoxianlist = new List<YaoXianDto>();
        RoomWallDto wall = null;
        if (curWallName != null)
        {
            wall = GetWallDataByGUID(curWallName);
        }
        else if (curWall != null)
        {
            wall = curWall;
        }

        if (wall != null)
        {
            // YaoXianList must be non-null here, and its entries are read without a null test.
            foreach (YaoXianDto tempyx in wall.YaoXianList)
            {
                // roomName is compared against RoomGUID, so it must be the room's GUID, as
                // CheckYaoXianIsCreateAllWall passes.
                if (tempyx.DeleteStatus == 0 && tempyx.RoomGUID == roomName)
                {
                    yaoxianlist.Add(tempyx);
                }
            }
        }
        return yaoxianlist;
    }

    //检查当前房间的墙体是否还能创建腰线
    public static bool CheckYaoXianIsCreateAllWall(RoomDto _room)
    {
        // Returns false as soon as any wall of the room already has two or more live bands for
        // that room, and true otherwise, including for a room with no walls. Example: walls with
        // 1, 2 and 0 bands stop at the second wall and give false.
        shareMethods.AddDiagnosisLogStrMessage("CheckYaoXianIsCreateAllWall", false);
        bool isCreate = true;
        //检查是不是能创建腰线
        foreach (string wallGuid in _room.WallGUIDList)
        {
            RoomWallDto tempwd = GetWallDataByGUID(wallGuid);
            // Passing null as the name makes ReturnCurWallYaoXianNum use the wall fetched just
            // above. A GUID that finds no wall counts as zero bands.
            List<YaoXianDto> tempyaoxianlist = ReturnCurWallYaoXianNum(null, tempwd, _room.gUID);
            if (tempyaoxianlist.Count >= 2)
            {
                isCreate = false;
                break;
            }
        }
        return isCreate;
    }

    #endregion

    #region 根据组织获取腰线

    //根据组织获取腰线
    public static List<YaoXianDto> getGroupYaoXianDto(string groupGUID)
    {
        // Collects the live bands whose MyGroupGUID equals groupGUID, across every wall that is
        // not soft-deleted. A group GUID that is null, empty or five characters or shorter returns
        // an empty list without scanning.
        shareMethods.AddDiagnosisLogStrMessage("getGroupYaoXianDto", false);
        List<YaoXianDto> mylist = new List<YaoXianDto>();
        if (groupGUID != null && groupGUID != string.Empty && groupGUID.Length > 5)
        {
            foreach (RoomWallDto roomWallDto in currentProgramData.WallList)
            {
                if (roomWallDto == null || roomWallDto.DeleteStatus == 1)
                {
                    continue;
                }
                if (roomWallDto.YaoXianList != null && roomWallDto.YaoXianList.Count > 0)
                {
                    for (int j = 0; j < roomWallDto.YaoXianList.Count; j++)
                    {
                        // Null band lists and null entries are skipped, so partly filled walls do
                        // not stop the scan.
                        if (roomWallDto.YaoXianList[j] == null)
                        {
                            continue;
                        }
                        if (roomWallDto.YaoXianList[j].DeleteStatus == 0 && roomWallDto.YaoXianList[j].MyGroupGUID == groupGUID)
                        {
                            mylist.Add(roomWallDto.YaoXianList[j]);
                        }
                    }
                }
            }
        }
        return mylist;
    }

    #endregion

    #region 拉伸模型UV

    /// <summary>
    /// Entry point for a UV edit written as "mode_a_b". Mode "0" shifts the texture by a and b, "1"
    /// sets its size to a by b, and "2" rotates it by a degrees. It returns at once on a null
    /// object, a null or empty value, or an object without a MeshFilter.
    /// </summary>
    public static void SetYaoxianUVMeshChange(GameObject currentObj, string cValue)
    {
        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange cValue = " + cValue);
        if (currentObj == null || String.IsNullOrEmpty(cValue) || currentObj.GetComponent<MeshFilter>() == null) { return; }
        // Any "Infinity" becomes "0" before parsing. For example "0_Infinity_3" becomes "0_0_3",
        // and "-Infinity" becomes "-0".
        cValue = cValue.Replace("Infinity", "0");

        var mesh = currentObj.GetComponent<MeshFilter>().mesh;
        string[] array = cValue.Split('_');

        #region 设置渲染对列

        // 2000 is Unity's Geometry queue, used when there is no renderer or material to read.
        int currentObjRenderQueue = 2000;
        // The queue is read before the edit and written back after it, so the material keeps its
        // queue whatever the branch does, including the shader swap in the angle branch.
        if (currentObj.GetComponent<Renderer>() != null && currentObj.GetComponent<Renderer>().material != null)
        {
            currentObjRenderQueue = currentObj.GetComponent<Renderer>().material.renderQueue;
        }

        #endregion

        // Each mode checks its own field count. Offset and size need two numbers and angle needs
        // one, so "1_600" matches no mode and only logs.
        if (array[0] == "0" && array.Length >= 3)
        {
            // Passing true makes the offset edit add the shift to the stored TexOffset as well as
            // moving the mesh.
            SetUVMeshChange_Offset(currentObj, cValue, true);
        }
        else if (array[0] == "1" && array.Length >= 3)
        {
            SetUVMeshChange_Size(currentObj, cValue);
        }
        else if (array[0] == "2" && array.Length >= 2)
        {
            SetUVMeshChange_Angle(currentObj, cValue);
        }

        #region 重新设置渲染对列

        if (currentObj.GetComponent<Renderer>() != null && currentObj.GetComponent<Renderer>().material != null)
        {
            currentObj.GetComponent<Renderer>().material.renderQueue = currentObjRenderQueue;
        }

        #endregion
    }

    /// <summary>
    /// Sets the tile size of a band, wall face or SGXFloor texture to x by y, stores the size in
    /// the DTO and rebuilds the mesh. For bands and wall faces, the rebuild also gets the height of
    /// the area the texture covers. setOffset makes a band rebuild pass its stored offset along.
    /// Objects with other tags are left unchanged. The value must have at least three fields, which
    /// the dispatcher checks.
    /// </summary>
    public static void SetUVMeshChange_Size(GameObject currentObj, string cValue, bool setOffset = false)
    {
        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange cValue = " + cValue);
        if (currentObj == null || String.IsNullOrEmpty(cValue) || currentObj.GetComponent<MeshFilter>() == null) { return; }
        cValue = cValue.Replace("Infinity", "0");

        var mesh = currentObj.GetComponent<MeshFilter>().mesh;
        string[] array = cValue.Split('_');

        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22");
        // float.Parse throws on a field that is not a number, which ends the edit before any DTO
        // is changed.
        float x = float.Parse(array[1]);
        float y = float.Parse(array[2]);
        RoomWallDto currentWall = null;

        float yaoxianHeight = 0;

        // The tag picks the owning DTO. "yaoxianfenqu" is a band reached through FurnitureInfo3D,
        // "Wall" is a wall face found through its parent's name, and "SGXFloor" is a product found
        // through its grandparent's name.
        if (currentObj.CompareTag("yaoxianfenqu"))
        {
            #region 如果是腰线
            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 aaa");
            //获取当前腰线DTO
            YaoXianDto tempyaoxian = currentObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
            //获取当前墙体
            currentWall = GetWallDataByGUID(tempyaoxian.WallGUID);
            //如果是增加高度要重新算一下：总高度-已经画的腰线高度
            RoomDto roomDto = GetRoomDtoDataByGUID(currentWall.RoomDtoGuid);
            // By default a band reaches from its own MarginFloor up to the room height.
            // MarginFloor is divided by exceptNum and furnitureScale to match returnRoomHeight's
            // units. Example: room height 2.8 and a band at a scaled 0.9 give 1.9.
            yaoxianHeight = (float)((returnRoomHeight(roomDto)) - tempyaoxian.MarginFloor / exceptNum / furnitureScale);
            foreach (YaoXianDto templine in currentWall.YaoXianList)
            {
                if (templine.DeleteStatus == 1)
                {
                    continue;
                }

                // Another live band on the same face (names compared without case) that sits
                // higher cuts the height to the gap between the two. For example, a band at 1.5
                // above one at 0.9 gives 0.6. When several higher bands match, the last in list
                // order sets the value.
                if (tempyaoxian.WallMeshName.ToLower() == templine.WallMeshName.ToLower() && templine.GUID != tempyaoxian.GUID && templine.MarginFloor > tempyaoxian.MarginFloor)
                {
                    yaoxianHeight = ((float)(templine.MarginFloor - tempyaoxian.MarginFloor)) / exceptNum / furnitureScale;
                }
            }

            // Sizes are stored truncated to whole numbers, so 600.7 by 300.2 is saved as
            // "600_300", while the mesh is rebuilt with the unrounded values.
            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 aaa 111");
            //修改腰线UV拉伸数据
            tempyaoxian.WallTex.TexSize = (int)x + "_" + (int)y;

            // With setOffset the stored TexOffset must be a non-null "u_v" pair. Its two numbers
            // are handed to AccordingLengWidthRefreshMesh along with size and height.
            if (setOffset)
            {
                string[] array_currentObjOffStr = tempyaoxian.WallTex.TexOffset.Split('_');
                float curYaoxian_OffU = float.Parse(array_currentObjOffStr[0]);
                float curYaoxian_OffV = float.Parse(array_currentObjOffStr[1]);
                AccordingLengWidthRefreshMesh(currentObj, x, y, yaoxianHeight, curYaoxian_OffU, curYaoxian_OffV);
            }
            else
            {
                AccordingLengWidthRefreshMesh(currentObj, x, y, yaoxianHeight);
            }
            #endregion
        }
        else if (currentObj.CompareTag("Wall"))
        {

            #region 如果是墙体
            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 bbb");
            //获取两条模型的墙体
            currentWall = GetWallDataByGUID(currentObj.transform.parent.name);
            //如果是增加高度要重新算一下：总高度-已经画的腰线高度
            RoomDto roomDto = GetRoomDtoDataByGUID(currentWall.RoomDtoGuid);
            // A wall face starts with the full room height, which the band loop below lowers.
            yaoxianHeight = returnRoomHeight(roomDto);
            string textypeNameA = "a";
            // The face is picked by "A" or "B" in the object name, with A tested first. A name
            // with neither letter stores no size but still rebuilds, using band filter "a".
            if (currentObj.name.Contains("A"))
            {
                textypeNameA = "a";
                // An unchanged truncated size returns at once, skipping the rebuild. For example,
                // x 600.4 and y 300 against a stored "600_300" count as unchanged.
                if ((int)x + "_" + (int)y == currentWall.WallMeshATex.TexSize)
                {
                    return;
                }
                //修改墙体UV拉伸数据
                currentWall.WallMeshATex.TexSize = (int)x + "_" + (int)y;

            }
            else if (currentObj.name.Contains("B"))
            {
                textypeNameA = "b";
                if ((int)x + "_" + (int)y == currentWall.WallMeshBTex.TexSize)
                {
                    return;
                }
                //修改墙体UV拉伸数据
                currentWall.WallMeshBTex.TexSize = (int)x + "_" + (int)y;

            }

            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 bbb 111");

            // A wall with no bands keeps the full room height.
            if (currentWall.YaoXianList.Count > 0)
            {
                foreach (YaoXianDto templine in currentWall.YaoXianList)
                {
                    if (templine.DeleteStatus == 1)
                    {
                        continue;
                    }
                    // Band face names are matched against the lowercase letter with a
                    // case-sensitive Contains. Each band below the current height lowers it, so
                    // the loop ends at the lowest band. Bands at 0.9 and 1.5 in a 2.8 room give
                    // 0.9.
                    if (templine.WallMeshName.Contains(textypeNameA) && yaoxianHeight > templine.MarginFloor / exceptNum / furnitureScale)
                    {
                        yaoxianHeight = (float)templine.MarginFloor / exceptNum / furnitureScale;
                    }
                }
            }

            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 bbb 222");
            AccordingLengWidthRefreshMesh(currentObj, x, y, yaoxianHeight);
            #endregion
        }
        else if (currentObj.CompareTag("SGXFloor"))
        {

            #region 如果是SGX地板

            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 ccc");
            // The product DTO is looked up by the name of the object's grandparent, so the object
            // must sit two levels below the node carrying that name.
            RoomProductDto tempro = GetProductDataByGUID(currentObj.transform.parent.parent.name);

            // A fourth field turns on a change check. The same truncated size returns without a
            // rebuild, and a new size resets the stored offset to "0_0". With only three fields
            // the size is always stored and the offset kept.
            if (array.Length > 3)
            {
                if(tempro.ProductFloor.TexSize != (int)x + "_" + (int)y)
                {
                    tempro.ProductFloor.TexOffset = "0_0";
                }
                else
                {
                    return;
                }
            }

            shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 22 ccc 111");
            //修改UV拉伸数据
            tempro.ProductFloor.TexSize = (int)x + "_" + (int)y;
            // The SGX floor mesh is rebuilt from x and y alone, with no height.
            Refresh3DWallMeshBaseLWSGX(currentObj, x, y);

            #endregion
        }
    }

    /// <summary>
    /// Shifts a mesh's UVs by the two numbers. When setTexOffsetData is true, it also adds them to
    /// the offset stored on the band, wall face or SGXFloor DTO. Stored offsets are running totals:
    /// a stored "0.2_0.1" and the value "0_0.3_0.5" give "0.5_0.6". With false only the scene mesh
    /// moves.
    /// </summary>
    public static void SetUVMeshChange_Offset(GameObject currentObj, string cValue, bool setTexOffsetData = false)
    {
        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange cValue = " + cValue);
        if (currentObj == null || String.IsNullOrEmpty(cValue) || currentObj.GetComponent<MeshFilter>() == null) { return; }
        cValue = cValue.Replace("Infinity", "0");

        var mesh = currentObj.GetComponent<MeshFilter>().mesh;
        string[] array = cValue.Split('_');

        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 11");
        float x = float.Parse(array[1]);
        float y = float.Parse(array[2]);

        // This check runs after the Infinity replacement. Parsed values that are still infinite
        // leave the mesh and DTO unchanged.
        if (float.IsInfinity(x) || float.IsInfinity(y)) { return; }

        var newUvs = new Vector2[mesh.uv.Length];
        for (int i = 0; i < mesh.uv.Length; i++)
        {
            // The first number is added to each V and the second to each U, so "0_0.3_0.5" moves a
            // UV of (1, 1) to (1.5, 1.3). The stored offset below adds the first number to the
            // first stored part.
            newUvs[i] = new Vector2(mesh.uv[i].x + y, mesh.uv[i].y + x);
        }

        // DrawMesh builds a new mesh from the old vertices and triangles and the shifted UVs, and
        // that mesh replaces the filter's mesh.
        currentObj.GetComponent<MeshFilter>().mesh = DrawMesh(mesh.vertices, newUvs, mesh.triangles);

        if (currentObj.CompareTag("yaoxianfenqu"))
        {
            //获取当前腰线DTO
            YaoXianDto tempyaoxian = currentObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
            float curLine_OffU = 0;
            float curLine_OffV = 0;
            // A missing or empty stored offset counts as 0_0. A non-empty one must hold two parts
            // separated by "_".
            if (tempyaoxian.WallTex.TexOffset != null && tempyaoxian.WallTex.TexOffset.Length > 0)
            {
                string[] array_currentObjOffStr = tempyaoxian.WallTex.TexOffset.Split('_');
                curLine_OffU = float.Parse(array_currentObjOffStr[0]);
                curLine_OffV = float.Parse(array_currentObjOffStr[1]);
            }

            if (setTexOffsetData)
            {
                tempyaoxian.WallTex.TexOffset = (x + curLine_OffU) + "_" + (y + curLine_OffV);
            }
        }
        else if (currentObj.CompareTag("Wall"))
        {
            //获取两条模型的墙体
            RoomWallDto currentWall = GetWallDataByGUID(currentObj.transform.parent.name);
            float curWall_OffU = 0;
            float curWall_OffV = 0;
            // As in the size edit, "A" in the object name picks face A and is tested first.
            if (currentObj.name.Contains("A"))
            {
                if (currentWall.WallMeshATex.TexOffset != null && currentWall.WallMeshATex.TexOffset.Length > 0)
                {
                    string[] array_currentObjOffStr = currentWall.WallMeshATex.TexOffset.Split('_');
                    curWall_OffU = float.Parse(array_currentObjOffStr[0]);
                    curWall_OffV = float.Parse(array_currentObjOffStr[1]);
                }

                if (setTexOffsetData)
                {
                    currentWall.WallMeshATex.TexOffset = (x + curWall_OffU) + "_" + (y + curWall_OffV);
                }
            }
            else if (currentObj.name.Contains("B"))
            {
                if (currentWall.WallMeshBTex.TexOffset != null && currentWall.WallMeshBTex.TexOffset.Length > 0)
                {
                    string[] array_currentObjOffStr = currentWall.WallMeshBTex.TexOffset.Split('_');
                    curWall_OffU = float.Parse(array_currentObjOffStr[0]);
                    curWall_OffV = float.Parse(array_currentObjOffStr[1]);
                }

                if (setTexOffsetData)
                {
                    currentWall.WallMeshBTex.TexOffset = (x + curWall_OffU) + "_" + (y + curWall_OffV);
                }
            }
        }
        else if (currentObj.CompareTag("SGXFloor"))
        {
            float curFloor_OffU = 0;
            float curFloor_OffV = 0;
            // The product is found through the grandparent's name, as in the size edit.
            RoomProductDto tempro = GetProductDataByGUID(currentObj.transform.parent.parent.name);
            if (tempro.ProductFloor.TexOffset != null && tempro.ProductFloor.TexOffset.Length > 0)
            {
                string[] array_currentObjOffStr = tempro.ProductFloor.TexOffset.Split('_');
                curFloor_OffU = float.Parse(array_currentObjOffStr[0]);
                curFloor_OffV = float.Parse(array_currentObjOffStr[1]);
            }

            if (setTexOffsetData)
            {
                tempro.ProductFloor.TexOffset = (x + curFloor_OffU) + "_" + (y + curFloor_OffV);
            }
        }
    }

    /// <summary>
    /// Rotates the texture by a number of degrees. It gives the object the RotateUVs shader from
    /// Resources, sets its _RotationSpeed to the angle in radians, and stores the degrees as
    /// TexAngle on the band, wall face or SGXFloor DTO. The mesh itself is not changed. The object
    /// needs a Renderer with a material.
    /// </summary>
    public static void SetUVMeshChange_Angle(GameObject currentObj, string cValue)
    {
        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange cValue = " + cValue);
        if (currentObj == null || String.IsNullOrEmpty(cValue) || currentObj.GetComponent<MeshFilter>() == null) { return; }
        cValue = cValue.Replace("Infinity", "0");

        var mesh = currentObj.GetComponent<MeshFilter>().mesh;
        string[] array = cValue.Split('_');

        shareMethods.AddLogStrMessage("SetYaoxianUVMeshChange 33");
        // Degrees become radians, so 90 gives 90 / 180 × π ≈ 1.571.
        float x = float.Parse(array[1]) / 180 * (float)Math.PI;
        // The tiling is read before the shader swap and written back at the end, so the material
        // keeps the tiling it had.
        Vector2 tiling = currentObj.GetComponent<Renderer>().material.mainTextureScale;
        Texture texture = currentObj.GetComponent<Renderer>().material.mainTexture;
        // If Resources.Load finds no shader at that path, the "as" cast gives null.
        currentObj.GetComponent<Renderer>().material.shader = Resources.Load("UnityCore/RotateUVs") as Shader;
        currentObj.GetComponent<Renderer>().material.SetFloat("_RotationSpeed", x);

        RoomWallDto currentWall = null;

        if (currentObj.CompareTag("yaoxianfenqu"))
        {
            //获取当前腰线DTO
            YaoXianDto tempyaoxian = currentObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
            // The stored angle is in degrees as received, not the radians given to the shader.
            tempyaoxian.WallTex.TexAngle = float.Parse(array[1]);
        }
        else if (currentObj.CompareTag("Wall"))
        {
            //获取两条模型的墙体
            currentWall = GetWallDataByGUID(currentObj.transform.parent.name);
            if (currentObj.name.Contains("A"))
            {
                currentWall.WallMeshATex.TexAngle = float.Parse(array[1]);
            }
            else if (currentObj.name.Contains("B"))
            {
                currentWall.WallMeshBTex.TexAngle = float.Parse(array[1]);
            }
        }
        else if (currentObj.CompareTag("SGXFloor"))
        {
            RoomProductDto tempro = GetProductDataByGUID(currentObj.transform.parent.parent.name);
            tempro.ProductFloor.TexAngle = float.Parse(array[1]);
        }

        currentObj.GetComponent<Renderer>().material.mainTextureScale = tiling;
    }
    #endregion

    #region 特殊拉伸模型

    /// <summary>
    /// Performs any of the three UV edits in one call, using the same "mode_a_b" format as
    /// SetYaoxianUVMeshChange with these differences: a null value returns early but an empty one
    /// passes and matches no mode, the offset mode adds the first number to U and always records
    /// the offset, a band's size change replays its stored offset, and the render queue is not
    /// saved and restored.
    /// </summary>
    public static void SetYaoxianOnZhuZiUVMeshChange(RoomProductDto _ZhuZiProDto, GameObject currentObj, string cValue)
    {
        shareMethods.AddDiagnosisLogStrMessage("SetYaoxianOnZhuZiUVMeshChange cValue = " + cValue, false);
        if (currentObj == null || cValue == null || currentObj.GetComponent<MeshFilter>() == null) { return; }
        cValue = cValue.Replace("Infinity", "0");

        var mesh = currentObj.GetComponent<MeshFilter>().mesh;
        string[] array = cValue.Split('_');
        // Mode 0 works like SetUVMeshChange_Offset with recording on, apart from the U/V order.
        if (array[0] == "0" && array.Length >= 3)
        {
            shareMethods.AddDiagnosisLogStrMessage("SetYaoxianOnZhuZiUVMeshChange 111", false);
            float x = float.Parse(array[1]);
            float y = float.Parse(array[2]);

            if (float.IsInfinity(x) || float.IsInfinity(y)) { return; }

            var newUvs = new Vector2[mesh.uv.Length];
            for (int i = 0; i < mesh.uv.Length; i++)
            {
                // Here the first number moves U and the second V, so "0_0.3_0.5" moves a UV of (1,
                // 1) to (1.3, 1.5). This matches the order in which the numbers are added to the
                // stored offset.
                newUvs[i] = new Vector2(mesh.uv[i].x + x, mesh.uv[i].y + y);
            }

            currentObj.GetComponent<MeshFilter>().mesh = DrawMesh(mesh.vertices, newUvs, mesh.triangles);


            if (currentObj.CompareTag("yaoxianfenqu"))
            {
                //获取当前腰线DTO
                YaoXianDto tempyaoxian = currentObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                float curLine_OffU = 0;
                float curLine_OffV = 0;
                if (tempyaoxian.WallTex.TexOffset != null && tempyaoxian.WallTex.TexOffset.Length > 0)
                {
                    string[] array_currentObjOffStr = tempyaoxian.WallTex.TexOffset.Split('_');
                    curLine_OffU = float.Parse(array_currentObjOffStr[0]);
                    curLine_OffV = float.Parse(array_currentObjOffStr[1]);
                }

                // In this method the shift is always added to the stored total.
                tempyaoxian.WallTex.TexOffset = (x + curLine_OffU) + "_" + (y + curLine_OffV);
            }
            else if (currentObj.CompareTag("Wall"))
            {
                //获取两条模型的墙体
                RoomWallDto currentWall = GetWallDataByGUID(currentObj.transform.parent.name);
                float curWall_OffU = 0;
                float curWall_OffV = 0;
                if (currentObj.name.Contains("A"))
                {
                    if (currentWall.WallMeshATex.TexOffset != null && currentWall.WallMeshATex.TexOffset.Length > 0)
                    {
                        string[] array_currentObjOffStr = currentWall.WallMeshATex.TexOffset.Split('_');
                        curWall_OffU = float.Parse(array_currentObjOffStr[0]);
                        curWall_OffV = float.Parse(array_currentObjOffStr[1]);
                    }

                    currentWall.WallMeshATex.TexOffset = (x + curWall_OffU) + "_" + (y + curWall_OffV);
                }
                else if (currentObj.name.Contains("B"))
                {
                    if (currentWall.WallMeshBTex.TexOffset != null && currentWall.WallMeshBTex.TexOffset.Length > 0)
                    {
                        string[] array_currentObjOffStr = currentWall.WallMeshBTex.TexOffset.Split('_');
                        curWall_OffU = float.Parse(array_currentObjOffStr[0]);
                        curWall_OffV = float.Parse(array_currentObjOffStr[1]);
                    }

                    currentWall.WallMeshBTex.TexOffset = (x + curWall_OffU) + "_" + (y + curWall_OffV);
                }
            }
            else if (currentObj.CompareTag("SGXFloor"))
            {
                float curFloor_OffU = 0;
                float curFloor_OffV = 0;
                RoomProductDto tempro = GetProductDataByGUID(currentObj.transform.parent.parent.name);
                if (tempro.ProductFloor.TexOffset != null && tempro.ProductFloor.TexOffset.Length > 0)
                {
                    string[] array_currentObjOffStr = tempro.ProductFloor.TexOffset.Split('_');
                    curFloor_OffU = float.Parse(array_currentObjOffStr[0]);
                    curFloor_OffV = float.Parse(array_currentObjOffStr[1]);
                }

                tempro.ProductFloor.TexOffset = (x + curFloor_OffU) + "_" + (y + curFloor_OffV);
            }
        }
        else if (array[0] == "1" && array.Length >= 3)
        {
            // Mode 1 follows SetUVMeshChange_Size for all three tags. Only the band branch
            // differs, by replaying the stored offset after the rebuild.
            shareMethods.AddDiagnosisLogStrMessage("SetYaoxianOnZhuZiUVMeshChange 22", false);
            float x = float.Parse(array[1]);
            float y = float.Parse(array[2]);
            RoomWallDto currentWall = null;

            float yaoxianHeight = 0;

            if (currentObj.CompareTag("yaoxianfenqu"))
            {
                #region 如果是腰线
                //获取当前腰线DTO
                YaoXianDto tempyaoxian = currentObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                //获取当前墙体
                currentWall = GetWallDataByGUID(tempyaoxian.WallGUID);
                //如果是增加高度要重新算一下：总高度-已经画的腰线高度
                RoomDto roomDto = GetRoomDtoDataByGUID(currentWall.RoomDtoGuid);
                // Same height rule as SetUVMeshChange_Size: room height less the band's scaled
                // MarginFloor, cut to the gap to a higher band on the same face.
                yaoxianHeight = (float)((returnRoomHeight(roomDto)) - tempyaoxian.MarginFloor / exceptNum / furnitureScale);
                foreach (YaoXianDto templine in currentWall.YaoXianList)
                {
                    if (templine.DeleteStatus == 1)
                    {
                        continue;
                    }

                    if (tempyaoxian.WallMeshName.ToLower() == templine.WallMeshName.ToLower() && templine.GUID != tempyaoxian.GUID && templine.MarginFloor > tempyaoxian.MarginFloor)
                    {
                        yaoxianHeight = ((float)(templine.MarginFloor - tempyaoxian.MarginFloor)) / exceptNum / furnitureScale;
                    }
                }

                //修改腰线UV拉伸数据
                tempyaoxian.WallTex.TexSize = (int)x + "_" + (int)y;
                // The rebuild is called without an offset, which is why the stored one is replayed
                // just after.
                AccordingLengWidthRefreshMesh(currentObj, x, y, yaoxianHeight);

                // Applying the stored offset again after the mesh rebuild puts the band's texture
                // back where it was. This call adds that offset onto itself in the stored data, so
                // the stored value is put back afterwards.
                string savedTexOffset = tempyaoxian.WallTex.TexOffset;
                // The replay value is "0_" plus the stored "u_v", for example "0_0.2_0.1". An
                // empty or null offset gives "0_", which has too few fields for mode 0 and does
                // nothing.
                SetYaoxianOnZhuZiUVMeshChange(_ZhuZiProDto, currentObj, "0_" + tempyaoxian.WallTex.TexOffset);
                tempyaoxian.WallTex.TexOffset = savedTexOffset;
                #endregion
            }
            else if (currentObj.CompareTag("Wall"))
            {
                #region 如果是墙体
                //获取两条模型的墙体
                currentWall = GetWallDataByGUID(currentObj.transform.parent.name);
                //如果是增加高度要重新算一下：总高度-已经画的腰线高度
                RoomDto roomDto = GetRoomDtoDataByGUID(currentWall.RoomDtoGuid);
                // A wall face gets the full room height, lowered to the lowest live band on that
                // face. An unchanged truncated size returns early, before anything is stored.
                yaoxianHeight = returnRoomHeight(roomDto);
                string textypeNameA = "a";
                if (currentObj.name.Contains("A"))
                {
                    textypeNameA = "a";
                    if ((int)x + "_" + (int)y == currentWall.WallMeshATex.TexSize)
                    {
                        return;
                    }
                    //修改墙体UV拉伸数据
                    currentWall.WallMeshATex.TexSize = (int)x + "_" + (int)y;

                }
                else if (currentObj.name.Contains("B"))
                {
                    textypeNameA = "b";
                    if ((int)x + "_" + (int)y == currentWall.WallMeshBTex.TexSize)
                    {
                        return;
                    }
                    //修改墙体UV拉伸数据
                    currentWall.WallMeshBTex.TexSize = (int)x + "_" + (int)y;

                }


                // Bands on the face matching the lowercase letter lower the height to the lowest
                // one's scaled MarginFloor.
                if (currentWall.YaoXianList.Count > 0)
                {
                    foreach (YaoXianDto templine in currentWall.YaoXianList)
                    {
                        if (templine.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (templine.WallMeshName.Contains(textypeNameA) && yaoxianHeight > templine.MarginFloor / exceptNum / furnitureScale)
                        {
                            yaoxianHeight = (float)templine.MarginFloor / exceptNum / furnitureScale;
                        }
                    }
                }
                AccordingLengWidthRefreshMesh(currentObj, x, y, yaoxianHeight);
                #endregion
            }
            else if (currentObj.CompareTag("SGXFloor"))
            {
                #region 如果是SGX地板

                RoomProductDto tempro = GetProductDataByGUID(currentObj.transform.parent.parent.name);

                // Same fourth-field rule as in SetUVMeshChange_Size: an unchanged size returns,
                // and a new size clears the stored offset.
                if (array.Length > 3)
                {
                    if (tempro.ProductFloor.TexSize != (int)x + "_" + (int)y)
                    {
                        tempro.ProductFloor.TexOffset = "0_0";
                    }
                    else
                    {
                        return;
                    }
                }

                //修改UV拉伸数据
                tempro.ProductFloor.TexSize = (int)x + "_" + (int)y;
                Refresh3DWallMeshBaseLWSGX(currentObj, x, y);

                #endregion
            }
        }
        else if (array[0] == "2" && array.Length >= 2)
        {
            // Mode 2 matches SetUVMeshChange_Angle: radians go into _RotationSpeed on the
            // RotateUVs shader, degrees go into TexAngle, and the tiling is restored.
            shareMethods.AddDiagnosisLogStrMessage("SetYaoxianOnZhuZiUVMeshChange 333", false);
            float x = float.Parse(array[1]) / 180 * (float)Math.PI;
            Vector2 tiling = currentObj.GetComponent<Renderer>().material.mainTextureScale;
            Texture texture = currentObj.GetComponent<Renderer>().material.mainTexture;
            currentObj.GetComponent<Renderer>().material.shader = Resources.Load("UnityCore/RotateUVs") as Shader;
            currentObj.GetComponent<Renderer>().material.SetFloat("_RotationSpeed", x);

            RoomWallDto currentWall = null;

            if (currentObj.CompareTag("yaoxianfenqu"))
            {
                //获取当前腰线DTO
                YaoXianDto tempyaoxian = currentObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                tempyaoxian.WallTex.TexAngle = float.Parse(array[1]);
            }
            else if (currentObj.CompareTag("Wall"))
            {
                //获取两条模型的墙体
                currentWall = GetWallDataByGUID(currentObj.transform.parent.name);
                if (currentObj.name.Contains("A"))
                {
                    currentWall.WallMeshATex.TexAngle = float.Parse(array[1]);
                }
                else if (currentObj.name.Contains("B"))
                {
                    currentWall.WallMeshBTex.TexAngle = float.Parse(array[1]);
                }
            }
            else if (currentObj.CompareTag("SGXFloor"))
            {
                RoomProductDto tempro = GetProductDataByGUID(currentObj.transform.parent.parent.name);
                tempro.ProductFloor.TexAngle = float.Parse(array[1]);
            }

            // Writes back the tiling read before the shader swap.
            currentObj.GetComponent<Renderer>().material.mainTextureScale = tiling;
        }
    }
    #endregion
    #endregion
}
