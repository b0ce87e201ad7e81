/*
 * Builds the per-room product ID lists that go into a saved layout, and gives every room, point,
 * wall, opening, product, group, surround and screenshot in a layout a fresh GUID so the data can
 * be saved as a new copy. setSaveRoomProductIDs reads product, wall and texture data through
 * ShareMethods lookups and writes each live room's Products string and the house-wide
 * houseLayoutProIDs list. ChangeCurDataGUID runs the re-keying passes in a fixed order. Each pass
 * creates a new GUID per entity, rewrites every reference to the old one inside the same
 * HouseLayoutSolutionDto, and renames the scene object through
 * AccurateDrawCreateGObj.current.ChangeGaiaGUID. It then resets the entity's id to "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;
using GaiaDrawingEnginee;

public partial class DrawRoomScript : MonoBehaviour {

    /// <summary>
    /// 保存方案时，重新梳理产品Id
    /// </summary>
    /// <param name="returnProgramData"></param>
    public void setSaveRoomProductIDs(HouseLayoutSolutionDto returnProgramData) {
        // A null layout returns before anything is reset, so the call changes nothing.
        if (returnProgramData == null) {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("setSaveRoomProductIDs", false);
        //重新梳理并赋值产品的ID
        returnProgramData.houseLayoutProIDs = new List<string>();
        // Adds an ID to both the room list and the house-wide list, skipping null, empty and "0"
        // and keeping each ID once per list. For example, the inputs "12", "12", "0" leave just
        // "12" in each list.
        Action<List<string>, string> saveIdsInList = (list, id) => {
            if (!string.IsNullOrEmpty(id) && id != "0") {
                if (!list.Contains(id)) {
                    list.Add(id);
                }
                if (!returnProgramData.houseLayoutProIDs.Contains(id)) {
                    returnProgramData.houseLayoutProIDs.Add(id);
                }
            }
        };
        // One list is reused for every room and cleared at the start of each room, so IDs never
        // leak from one room into the next.
        List<string> proIds = new List<string>();
        foreach (RoomDto roomDto in returnProgramData.RoomList) {
            // Deleted rooms are skipped before Products is cleared, so they keep whatever Products
            // value they already had.
            if (roomDto == null || roomDto.DeleteStatus == 1) {
                continue;
            }
            // Products is cleared first because the join below only runs when something was found;
            // a room with no IDs ends up with an empty string.
            roomDto.Products = string.Empty;
            proIds.Clear();

            for (int i = 0; i < roomDto.RoomProductDtoGUIDList.Count; i++) {
                string roomProGUID = roomDto.RoomProductDtoGUIDList[i];
                // A product that can't be found or is deleted is skipped entirely, together with
                // its sub textures and its lines.
                RoomProductDto roomProduct = ShareMethods.GetProductDataByGUID(roomProGUID);
                if (roomProduct == null || roomProduct.DeleteStatus == 1) {
                    continue;
                }
                saveIdsInList(proIds, roomProduct.productID);
                // Every sub texture is scanned once for each product, and only those whose
                // roomProductGUID equals the current product GUID contribute an ID.
                foreach (RoomProductSubTexture tex in ShareMethods.currentProgramData.roomProSubTexs) {
                    if (tex == null || tex.DeleteStatus == 1) {
                        continue;
                    }
                    //区分取消鼠标的自动赋值老肌理图
                    if (tex.categoryID == 22270 && string.IsNullOrEmpty(tex.GuiZaoNiTuAnImageURL)) {
                        continue;
                    }
                    if (tex.roomProductGUID == roomProGUID) {
                        saveIdsInList(proIds, tex.productID);
                    }
                }
                saveIdsInList(proIds, roomProduct.zhuZiDingXianID);
                saveIdsInList(proIds, roomProduct.zhuZiTiJiaoXianID);
                saveIdsInList(proIds, roomProduct.liangZhuTexProID);
                if (roomProduct.zhuZiYaoXianList != null && roomProduct.zhuZiYaoXianList.Count > 0) {
                    foreach (YaoXianDto yaoXianDto in roomProduct.zhuZiYaoXianList) {
                        // Any non-zero DeleteStatus excludes an entry here, whereas most other
                        // checks in this method only exclude the value 1.
                        if (yaoXianDto == null || yaoXianDto.DeleteStatus != 0) {
                            continue;
                        }
                        if (yaoXianDto.YaoXianTex != null) {
                            saveIdsInList(proIds, yaoXianDto.YaoXianTex.ProductID);
                        }
                        if (yaoXianDto.WallTex != null) {
                            saveIdsInList(proIds, yaoXianDto.WallTex.ProductID);
                        }
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("SaveProgramDataToJson 快速复制样板间所需数据 1", false);
            foreach (BoDaXianDto bt in roomDto.BoDaXianList) {
                if (bt == null || bt.DeleteStatus == 1) {
                    continue;
                }
                if (bt.BoDaXianTex != null) {
                    saveIdsInList(proIds, bt.BoDaXianTex.ProductID);
                }
                if (bt.FloorTex != null) {
                    saveIdsInList(proIds, bt.FloorTex.ProductID);
                }
            }
            saveIdsInList(proIds, roomDto.FloorTex.ProductID);
            saveIdsInList(proIds, roomDto.CeilingTex.ProductID);
            // A wall has two faces, A and B. Get2DWallMeshInRoom reports which room is on each
            // side, and only the face that belongs to this room adds its texture, lines and
            // YaoXian entries.
            foreach (string wallGUID in roomDto.WallGUIDList) {
                RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
                if (wall == null) {
                    continue;
                }
                RoomDto leftRoom = null;
                RoomDto rightRoom = null;
                ShareMethods.Get2DWallMeshInRoom(wall, out leftRoom, out rightRoom);
                // The length check means a room with a GUID of five characters or fewer never
                // matches, even when it is the current room.
                if (leftRoom != null && leftRoom.gUID.Length > 5 && leftRoom.gUID == roomDto.gUID) {
                    if (wall.WallMeshATex != null) {
                        saveIdsInList(proIds, wall.WallMeshATex.ProductID);
                    }
                    saveIdsInList(proIds, wall.WallMeshATiJiaoXianID);
                    saveIdsInList(proIds, wall.WallMeshADingXianID);
                    foreach (YaoXianDto yaoXian in wall.YaoXianList) {
                        if (yaoXian == null || yaoXian.DeleteStatus == 1) {
                            continue;
                        }
                        // YaoXian entries record which face they sit on; only those marked "a"
                        // belong to face A.
                        if (yaoXian.WallMeshName == "a") {
                            if (yaoXian.WallTex != null) {
                                saveIdsInList(proIds, yaoXian.WallTex.ProductID);
                            }
                            if (yaoXian.YaoXianTex != null) {
                                saveIdsInList(proIds, yaoXian.YaoXianTex.ProductID);
                            }
                        }
                    }
                }
                if (rightRoom != null && rightRoom.gUID.Length > 5 && rightRoom.gUID == roomDto.gUID) {
                    if (wall.WallMeshBTex != null) {
                        saveIdsInList(proIds, wall.WallMeshBTex.ProductID);
                    }
                    saveIdsInList(proIds, wall.WallMeshBTiJiaoXianID);
                    saveIdsInList(proIds, wall.WallMeshBDingXianID);
                    foreach (YaoXianDto yaoXian in wall.YaoXianList) {
                        if (yaoXian == null || yaoXian.DeleteStatus == 1) {
                            continue;
                        }
                        if (yaoXian.WallMeshName == "b") {
                            if (yaoXian.WallTex != null) {
                                saveIdsInList(proIds, yaoXian.WallTex.ProductID);
                            }
                            if (yaoXian.YaoXianTex != null) {
                                saveIdsInList(proIds, yaoXian.YaoXianTex.ProductID);
                            }
                        }
                    }
                }
                // Doors, windows and holes are counted whichever face the room is on, so openings
                // in a wall shared by two rooms appear in both rooms' Products. Entries with
                // isGaiaDefault set are left out.
                if (wall.WallDoorList != null && wall.WallDoorList.Count > 0) {
                    foreach (RoomWallDoorDto door in wall.WallDoorList) {
                        if (door == null || door.DeleteStatus == 1 || door.isGaiaDefault) {
                            continue;
                        }
                        saveIdsInList(proIds, door.doorProductID);
                    }
                }
                if (wall.WallWindowList != null && wall.WallWindowList.Count > 0) {
                    // Windows and holes store their product ID in a field named doorProductID,
                    // like doors.
                    foreach (RoomWallWindowDto window in wall.WallWindowList) {
                        if (window == null || window.DeleteStatus == 1 || window.isGaiaDefault) {
                            continue;
                        }
                        saveIdsInList(proIds, window.doorProductID);
                    }
                }
                if (wall.WallHoleList != null && wall.WallHoleList.Count > 0) {
                    foreach (RoomWallHoleDto hole in wall.WallHoleList) {
                        if (hole == null || hole.DeleteStatus == 1 || hole.isGaiaDefault) {
                            continue;
                        }
                        saveIdsInList(proIds, hole.doorProductID);
                    }
                }
            }
            // For example, collected IDs "101" and "205" produce Products = "101,205".
            if (proIds.Count > 0) {
                roomDto.Products = string.Join(",", proIds.ToArray());
            }
        }
    }

    /// <summary>
    /// Runs the passes in a fixed order: rooms, points, walls, products, groups and surrounds, then
    /// screenshots. The room pass must come first because it queries screenshots by the current
    /// house GUID and matches them on their current gUIDs; the house GUID is changed at the end and
    /// screenshot gUIDs in the last pass. Each pass rewrites references held by other collections
    /// before they are renamed in turn, so each field is rewritten exactly once.
    /// </summary>
    public void ChangeCurDataGUID(HouseLayoutSolutionDto changedHouseDto, bool changeHouseGUID) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  statr = " + changeHouseGUID, false);
        ChangeCurDataRoomGUID(changedHouseDto);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  修改点的数据 ", false);
        ChangeCurDataPointGUID(changedHouseDto);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  修改墙的数据 ", false);
        ChangeCurDataWallGUID(changedHouseDto);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  修改家具的数据 ", false);
        ChangeCurDataProductGUID(changedHouseDto);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  修改组合和环绕的数据 ", false);
        ChangeCurDataGroupAroundGUID(changedHouseDto);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  修改截图的数据 ", false);
        ChangeCurDataScreenshotGUID(changedHouseDto);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  修改数据END ", false);
        // When requested, the layout itself is also re-keyed. Its numeric id becomes 0, and group
        // products, screenshots and the texture colour data are pointed at the new house GUID.
        if (changeHouseGUID) {
            string houseGUID = Guid.NewGuid().ToString();
            // The scene object is renamed while changedHouseDto.gUID still holds the old value.
            AccurateDrawCreateGObj.current.ChangeGaiaGUID(changedHouseDto.gUID, houseGUID);
            changedHouseDto.id = 0;
            changedHouseDto.gUID = houseGUID;
            foreach (HouseGroupProduct hgp in changedHouseDto.groupProductList) {
                if (hgp != null) {
                    hgp.HouseLayoutGUID = changedHouseDto.gUID;
                }
            }
            for (int i = changedHouseDto.solutionTextures.Count - 1; i >= 0; i--) {
                D3ProductScreenshotRelationshipDto proScre = changedHouseDto.solutionTextures[i];
                if (proScre != null) {
                    proScre.houseGUID = changedHouseDto.gUID;
                }
            }
            //颜色肌理切换图片
            if (changedHouseDto.texturechangecolors != null) {
                changedHouseDto.texturechangecolors.solutionGUID = houseGUID;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGUID  end ", false);
    }

    //修改截图的数据
    private void ChangeCurDataScreenshotGUID(HouseLayoutSolutionDto changedHouseDto) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataScreenshotGUID  statr ", false);
        // This runs after the room pass, which needs the old screenshot gUIDs to match entries
        // against the scene controller's list.
        for (int i = changedHouseDto.solutionTextures.Count - 1; i >= 0; i--) {
            D3ProductScreenshotRelationshipDto proScre = changedHouseDto.solutionTextures[i];
            if (proScre != null && proScre.gUID != null && proScre.gUID.Length > 0) {
                string newGUID = Guid.NewGuid().ToString();
                proScre.id = "0";
                proScre.gUID = newGUID;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataScreenshotGUID  end ", false);
    }
    //当前产品数据
    private void ChangeCurDataProductGUID(HouseLayoutSolutionDto changedHouseDto) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataProductGUID  statr ", false);
        foreach (RoomProductDto product in changedHouseDto.RoomProductDtoList) {
            string oldProductGUID = product.gUID;
            string newGUID = Guid.NewGuid().ToString();
            // The inner loop includes the product itself, so a product that refers to its own GUID
            // is updated as well.
            foreach (RoomProductDto prot in changedHouseDto.RoomProductDtoList) {
                if (prot.UpProductGUID != null && prot.UpProductGUID == oldProductGUID) {
                    prot.UpProductGUID = newGUID;
                }
                // OnProductsGUID can hold several GUIDs, so only the matching substring is
                // replaced and the other GUIDs are kept.
                if (prot.OnProductsGUID != null && prot.OnProductsGUID.Contains(oldProductGUID)) {
                    prot.OnProductsGUID = prot.OnProductsGUID.Replace(oldProductGUID, newGUID);
                }
                prot.replaceOnProductGUIDList(oldProductGUID, newGUID);
                // BeddingGUID and onZhuZiGUID are matched with Contains, but any matching value is
                // overwritten with just the new GUID.
                if (prot.BeddingGUID != null && prot.BeddingGUID.Contains(oldProductGUID)) {
                    prot.BeddingGUID = newGUID;
                }
                if (prot.onZhuZiGUID != null && prot.onZhuZiGUID.Contains(oldProductGUID)) {
                    prot.onZhuZiGUID = newGUID;
                }
            }
            //不同房间的产品guid
            foreach (RoomDto roomDto in changedHouseDto.RoomList) {
                // IndexOf finds only the first occurrence, so only one slot per room is rewritten.
                if (roomDto.RoomProductDtoGUIDList.Contains(oldProductGUID)) {
                    int proIndex = roomDto.RoomProductDtoGUIDList.IndexOf(oldProductGUID);
                    roomDto.RoomProductDtoGUIDList[proIndex] = newGUID;
                }
            }
            //集体
            foreach (HouseGroupProduct hgp in changedHouseDto.groupProductList) {
                if (hgp != null && hgp.Products != null && hgp.Products.Length > 0 && hgp.Products.Contains(oldProductGUID)) {
                    hgp.Products = hgp.Products.Replace(oldProductGUID, newGUID);
                }
            }
            //多个环绕
            foreach (HouseProAround hpa in changedHouseDto.proAroundList) {
                if (hpa.SubProGUIDs.Contains(oldProductGUID)) {
                    hpa.SubProGUIDs = hpa.SubProGUIDs.Replace(oldProductGUID, newGUID);
                }
                if (hpa.MainProductGUID == oldProductGUID) {
                    hpa.MainProductGUID = newGUID;
                }
            }
            //修改自动布灯数据
            foreach (string lightstr in changedHouseDto.addedDefLightProGUID) {
                if (lightstr == oldProductGUID) {
                    changedHouseDto.addedDefLightProGUID.Remove(lightstr);
                    changedHouseDto.addedDefLightProGUID.Add(newGUID);
                    break;
                }
            }
            AccurateDrawCreateGObj.current.ChangeGaiaGUID(oldProductGUID, newGUID);
            foreach (RoomProductSubTexture srptT in changedHouseDto.roomProSubTexs) {
                // Sub textures whose subName contains "_xnt", in any letter case, keep pointing at
                // the old product GUID.
                if (srptT != null && !srptT.subName.ToLower().Contains("_xnt") && srptT.roomProductGUID == oldProductGUID) {
                    srptT.roomProductGUID = newGUID;
                }
            }
            if (changedHouseDto.texturechangecolors != null && changedHouseDto.texturechangecolors.rooms != null && changedHouseDto.texturechangecolors.rooms.Count > 0) {
                foreach (ReturnTextureChangeColorsRoomData roomData in changedHouseDto.texturechangecolors.rooms) {
                    foreach (ReturnTextureChangeColorsImageData tData in roomData.images) {
                        if (tData.targetGUID == oldProductGUID) {
                            tData.targetGUID = newGUID;
                        }
                    }
                }
            }
            // The product's own gUID changes last, because oldProductGUID has to keep matching the
            // references rewritten above.
            product.id = "0";
            product.gUID = newGUID;
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataProductGUID  end ", false);
    }

    //修改组合和环绕的数据
    private void ChangeCurDataGroupAroundGUID(HouseLayoutSolutionDto changedHouseDto) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGroupAroundGUID  start ", false);
        foreach (HouseGroupProduct hgp in changedHouseDto.groupProductList) {
            if (hgp != null) {
                string oldGUID = hgp.GUID;
                string newGUID = Guid.NewGuid().ToString();
                foreach (RoomProductDto prot in changedHouseDto.RoomProductDtoList) {
                    if (prot != null && prot.GroupGUID == oldGUID) {
                        prot.GroupGUID = newGUID;
                    }
                }
                // The scan covers the group itself, so its own key and ParentGUID are updated too.
                foreach (HouseGroupProduct hgp_l in changedHouseDto.groupProductList) {
                    if (hgp_l == null) {
                        continue;
                    }
                    if (hgp_l.ParentGUID == oldGUID) {
                        hgp_l.ParentGUID = newGUID;
                    }
                    if (hgp_l.key.Contains(oldGUID)) {
                        hgp_l.key = hgp_l.key.Replace(oldGUID, newGUID);
                    }
                }
                hgp.GUID = newGUID;
            }
        }
        foreach (HouseProAround pa in changedHouseDto.proAroundList) {
            string newGUID = Guid.NewGuid().ToString();
            pa.GUID = newGUID;
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataGroupAroundGUID  end ", false);
    }

    //修改房间里所有的数据
    private void ChangeCurDataRoomGUID(HouseLayoutSolutionDto changedHouseDto) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataRoomGUID  start ", false);
        // First, RoomGUID is copied from the scene controller's screenshots onto the layout's
        // screenshots that have the same gUID. This lets the loop further down rewrite each
        // screenshot's room by its current room. For example, a layout screenshot with gUID S and
        // the controller's entry S with RoomGUID R ends up with RoomGUID R.
        List<D3ProductScreenshotRelationshipDto> scrList = CSencesController.Instance.fnGetHouseImageByHouseGUID(changedHouseDto.gUID);
        for (int i = 0; i < changedHouseDto.solutionTextures.Count; i++) {
            D3ProductScreenshotRelationshipDto item = changedHouseDto.solutionTextures[i];
            for (int j = 0; j < scrList.Count; j++) {
                D3ProductScreenshotRelationshipDto itemj = scrList[j];
                if (item != null && item.gUID == itemj.gUID) {
                    item.RoomGUID = itemj.RoomGUID;
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataRoomGUID  1 ", false);
        foreach (RoomDto room in changedHouseDto.RoomList) {
            if (room == null) {
                continue;
            }
            string oldGUID = room.gUID;
            string newGUID = Guid.NewGuid().ToString();
            if (changedHouseDto.texturechangecolors != null && changedHouseDto.texturechangecolors.rooms != null && changedHouseDto.texturechangecolors.rooms.Count > 0) {
                foreach (ReturnTextureChangeColorsRoomData roomData in changedHouseDto.texturechangecolors.rooms) {
                    if (roomData.roomGUID == oldGUID) {
                        roomData.roomGUID = newGUID;
                    }
                }
            }
            if (changedHouseDto.ProductsList != null && changedHouseDto.ProductsList.Count > 0) {
                foreach (ProductDtos pm in changedHouseDto.ProductsList) {
                    if (pm.RoomGUID == oldGUID) {
                        pm.RoomGUID = newGUID;
                    }
                }
            }
            foreach (RoomProductDto pro in changedHouseDto.RoomProductDtoList) {
                string roomGUID = pro.RoomDtoGuid;
                if (roomGUID != null && roomGUID == oldGUID) {
                    pro.RoomDtoGuid = newGUID;
                }
            }
            // Sub textures whose subName contains "_xnt" keep the old room GUID, as in the product
            // pass.
            foreach (RoomProductSubTexture srptT in changedHouseDto.roomProSubTexs) {
                if (srptT != null && !srptT.subName.ToLower().Contains("_xnt") && srptT.roomGUID == oldGUID) {
                    srptT.roomGUID = newGUID;
                }
            }
            foreach (RoomPointDto point in changedHouseDto.PointList) {
                string roomGUID = point.RoomDtoGuid;
                if (roomGUID != null && roomGUID == oldGUID) {
                    point.RoomDtoGuid = newGUID;
                }
            }
            // Skirting line entries sit inside the room, so each one is set to the new GUID
            // without comparing its old value.
            if (room.BoDaXianList != null && room.BoDaXianList.Count > 0) {
                for (int i = 0; i < room.BoDaXianList.Count; i++) {
                    if (room.BoDaXianList[i] != null) {
                        room.BoDaXianList[i].RoomGUID = newGUID;
                    }
                }
            }
            foreach (HouseGroupProduct hgp in changedHouseDto.groupProductList) {
                if (hgp != null) {
                    string roomGUID = hgp.RoomDtoGUID;
                    if (roomGUID != null && roomGUID == oldGUID) {
                        hgp.RoomDtoGUID = newGUID;
                    }
                }
            }
            for (int i = changedHouseDto.solutionTextures.Count - 1; i >= 0; i--) {
                D3ProductScreenshotRelationshipDto proScre = changedHouseDto.solutionTextures[i];
                if (proScre != null && proScre.RoomGUID != null && proScre.RoomGUID.Length > 0 && proScre.RoomGUID == oldGUID) {
                    proScre.RoomGUID = newGUID;
                }
            }
            //房间线框图的guid
            if (changedHouseDto.houseAIRoomData != null) {
                for (int i = changedHouseDto.houseAIRoomData.AIRoomS.Count - 1; i >= 0; i--) {
                    AIRoomS proRoom = changedHouseDto.houseAIRoomData.AIRoomS[i];
                    if (proRoom.GUID == oldGUID) {
                        proRoom.GUID = newGUID;
                    }
                }
            }
            //自动布灯修改房间guid
            for (int i = changedHouseDto.addedDefLightProGUID.Count - 1; i >= 0; i--) {
                string lightstr = changedHouseDto.addedDefLightProGUID[i];
                if (lightstr.Contains(oldGUID)) {
                    string newLightStr = lightstr.Replace(oldGUID, newGUID);
                    changedHouseDto.addedDefLightProGUID.Remove(lightstr);
                    changedHouseDto.addedDefLightProGUID.Add(newLightStr);
                }
            }
            // A light whose productGUID contains the old room GUID is given the new room GUID
            // followed by "_RoomDefLight". The whole previous value is replaced, not just the
            // matching substring.
            foreach (LightDto light in room.addLightList) {
                if (!string.IsNullOrEmpty(light.productGUID) && light.productGUID.Contains(oldGUID)) {
                    light.productGUID = newGUID + "_RoomDefLight";
                }
            }
            // The scene object is renamed, and room.gUID changed, only after every reference has
            // been matched against oldGUID.
            AccurateDrawCreateGObj.current.ChangeGaiaGUID(oldGUID, newGUID);
            room.id = "0";
            room.gUID = newGUID;
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataRoomGUID  end ", false);
    }


    /// <summary>
    /// Gives each point a new GUID and updates wall endpoints and every matching slot in the rooms'
    /// point lists before renaming the scene object and the point itself. This pass runs after the
    /// room pass, which has already rewritten the points' RoomDtoGuid.
    /// </summary>
    private void ChangeCurDataPointGUID(HouseLayoutSolutionDto changedHouseDto) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataPointGUID  start ", false);
        foreach (RoomPointDto point in changedHouseDto.PointList) {
            string oldGUID = point.gUID;
            string newGUID = Guid.NewGuid().ToString();
            foreach (RoomWallDto wall in changedHouseDto.WallList) {
                if (wall.BeginPointGUID == oldGUID) {
                    wall.BeginPointGUID = newGUID;
                }
                if (wall.EndPointGUID == oldGUID) {
                    wall.EndPointGUID = newGUID;
                }
            }
            foreach (RoomDto roomDto in changedHouseDto.RoomList) {
                if (roomDto.PointGUIDList.Contains(oldGUID)) {
                    for (int i = 0; i < roomDto.PointGUIDList.Count; i++) {
                        if (roomDto.PointGUIDList[i] == oldGUID) {
                            roomDto.PointGUIDList[i] = newGUID;
                        }
                    }
                }
            }
            AccurateDrawCreateGObj.current.ChangeGaiaGUID(oldGUID, newGUID);
            point.id = "0";
            point.gUID = newGUID;
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataPointGUID  end ", false);
    }

    /// <summary>
    /// Re-keys each wall and the doors, windows and holes it lists. Products on the wall, YaoXian
    /// entries, room wall lists and custom images are pointed at the new wall GUID, and window
    /// lights at the new window GUID. openingDic is keyed by the GUID an opening has when it is
    /// reached. This way, separate entries that share that GUID on two walls receive the same
    /// replacement.
    /// </summary>
    private void ChangeCurDataWallGUID(HouseLayoutSolutionDto changedHouseDto) {
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataWallGUID  statr ", false);
        Dictionary<string, string> openingDic = new Dictionary<string, string>();
        foreach (RoomWallDto wall in changedHouseDto.WallList) {
            string oldGUID = wall.gUID;
            string newGUID = Guid.NewGuid().ToString();
            //竖栏 墙
            foreach (RoomProductDto prot in changedHouseDto.RoomProductDtoList) {
                if (prot.wallGUID != null && prot.wallGUID == oldGUID) {
                    prot.wallGUID = newGUID;
                }
            }
            // A null opening list is treated as empty.
            foreach (RoomWallDoorDto dto in wall.WallDoorList ?? Enumerable.Empty<RoomWallDoorDto>()) {
                if (dto == null) {
                    continue;
                }
                dto.id = "0";
                if (!openingDic.ContainsKey(dto.gUID)) {
                    string newOpeningGUID = Guid.NewGuid().ToString();
                    openingDic.Add(dto.gUID, newOpeningGUID);
                    AccurateDrawCreateGObj.current.ChangeGaiaGUID(dto.gUID, newOpeningGUID);
                    dto.gUID = newOpeningGUID;
                } else {
                    string newOpeningGUID = openingDic[dto.gUID];
                    AccurateDrawCreateGObj.current.ChangeGaiaGUID(dto.gUID, newOpeningGUID);
                    dto.gUID = newOpeningGUID;
                }
                // wallGUID is checked first; backWallGUID is rewritten only when wallGUID does not
                // match this wall.
                if (dto.wallGUID == oldGUID) {
                    dto.wallGUID = newGUID;
                } else if (dto.backWallGUID == oldGUID) {
                    dto.backWallGUID = newGUID;
                }
            }
            foreach (RoomWallWindowDto dto in wall.WallWindowList ?? Enumerable.Empty<RoomWallWindowDto>()) {
                if (dto == null) {
                    continue;
                }
                dto.id = "0";
                if (!openingDic.ContainsKey(dto.gUID)) {
                    string newOpeningGUID = Guid.NewGuid().ToString();
                    openingDic.Add(dto.gUID, newOpeningGUID);
                    AccurateDrawCreateGObj.current.ChangeGaiaGUID(dto.gUID, newOpeningGUID);
                    //修改窗户灯光数据
                    for (int i = changedHouseDto.addedDefLightProGUID.Count - 1; i >= 0; i--) {
                        string lightstr = changedHouseDto.addedDefLightProGUID[i];
                        if (lightstr.Contains(dto.gUID)) {
                            string newLightStr = lightstr.Replace(dto.gUID, newOpeningGUID);
                            changedHouseDto.addedDefLightProGUID.Remove(lightstr);
                            changedHouseDto.addedDefLightProGUID.Add(newLightStr);
                        }
                    }
                    // Only rooms that still list this wall under its old GUID are searched. Room
                    // wall lists are rewritten later in this loop, so the old GUID is still
                    // present at this point. Lights are matched by exact equality with the old
                    // window GUID.
                    foreach (RoomDto room in changedHouseDto.RoomList) {
                        if (room == null || room.DeleteStatus == 1) {
                            continue;
                        }
                        if (room.WallGUIDList != null && room.WallGUIDList.Contains(oldGUID)) {
                            foreach (LightDto light in room.addLightList) {
                                if (!string.IsNullOrEmpty(light.productGUID) && light.productGUID == dto.gUID) {
                                    light.productGUID = newOpeningGUID;
                                }
                            }
                        }
                    }
                    dto.gUID = newOpeningGUID;
                } else {
                    string newOpeningGUID = openingDic[dto.gUID];
                    AccurateDrawCreateGObj.current.ChangeGaiaGUID(dto.gUID, newOpeningGUID);
                    dto.gUID = newOpeningGUID;
                }
                if (dto.wallGUID == oldGUID) {
                    dto.wallGUID = newGUID;
                } else if (dto.backWallGUID == oldGUID) {
                    dto.backWallGUID = newGUID;
                }
            }
            foreach (RoomWallHoleDto dto in wall.WallHoleList ?? Enumerable.Empty<RoomWallHoleDto>()) {
                if (dto == null) {
                    continue;
                }
                dto.id = "0";
                if (!openingDic.ContainsKey(dto.gUID)) {
                    string newOpeningGUID = Guid.NewGuid().ToString();
                    openingDic.Add(dto.gUID, newOpeningGUID);
                    AccurateDrawCreateGObj.current.ChangeGaiaGUID(dto.gUID, newOpeningGUID);
                    dto.gUID = newOpeningGUID;
                } else {
                    string newOpeningGUID = openingDic[dto.gUID];
                    AccurateDrawCreateGObj.current.ChangeGaiaGUID(dto.gUID, newOpeningGUID);
                    dto.gUID = newOpeningGUID;
                }
                if (dto.wallGUID == oldGUID) {
                    dto.wallGUID = newGUID;
                } else if (dto.backWallGUID == oldGUID) {
                    dto.backWallGUID = newGUID;
                }
            }
            // Each YaoXian entry belongs to this wall, so its WallGUID is set without comparing
            // its old value.
            if (wall.YaoXianList != null && wall.YaoXianList.Count > 0) {
                for (int i = 0; i < wall.YaoXianList.Count; i++) {
                    if (wall.YaoXianList[i] == null) {
                        continue;
                    }
                    wall.YaoXianList[i].WallGUID = newGUID;
                }
            }
            // Every slot in a room's wall list that matches is rewritten, not just the first one.
            foreach (RoomDto room in changedHouseDto.RoomList) {
                if (room.WallGUIDList.Contains(oldGUID)) {
                    for (int i = 0; i < room.WallGUIDList.Count; i++) {
                        if (room.WallGUIDList[i] == null) {
                            continue;
                        }
                        if (room.WallGUIDList[i] == oldGUID) {
                            room.WallGUIDList[i] = newGUID;
                        }
                    }
                }
            }
            // A custom image whose WallGUID contains the old GUID is given the new wall GUID as
            // its whole value.
            foreach (HouseUsedCustomImage huci in changedHouseDto.HouseUsedCustomImage) {
                if (huci == null) {
                    continue;
                }
                if (huci.WallGUID.Contains(oldGUID)) {
                    huci.WallGUID = newGUID;
                }
            }
            // Renaming happens last so that every comparison above has used oldGUID.
            AccurateDrawCreateGObj.current.ChangeGaiaGUID(oldGUID, newGUID);
            wall.id = "0";
            wall.gUID = newGUID;
        }
        ShareMethods.shareMethods.AddLogStrMessage("ChangeCurDataWallGUID  end ", false);
    }

    /// <summary>
    /// Only stores the given value in HouseOwnerRequestID; nothing else is updated.
    /// </summary>
    public void SetHouseOwnerRequestID(string ownerRequestID) {
        HouseOwnerRequestID = ownerRequestID;
    }
}
