/*
 * Frees scene objects and cached assets that products no longer use, and builds or updates the
 * data behind rooms, lights and wall-mounted products. Clearing first walks the rooms and walls in
 * currentProgramData and destroys 3D walls that no live room still needs. It then drops
 * textureAssetDic and loaderObjectDic entries for products whose _3DUsedPro entry has usedNum 0.
 * displayRenderImgOrPanoramaClearAll3D zeroes every count before clearing and sets isClearAll3D,
 * which closeRenderImgOrPanoramaDisplay3D reads to rebuild 3D. Other helpers report a room's
 * product IDs, create default LightDto values, snap a wall product onto its wall by raycast, and
 * mirror Gaia rooms into room, point and wall DTOs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public partial class ShareMethods : MonoBehaviour{

    /// <summary>
    /// 去除没有用到的产品贴图 （内存问题）
    /// </summary>
    public void clearDontUsedProByIDs(List<String> proIDs, RoomDto room)
    {
        // Works in three passes: it hands rooms to ClearOtherRoomObj, destroys unneeded 3D walls,
        // then drops cached assets. proIDs lists product IDs whose cache entries must stay; null
        // keeps none. room is the room to keep; null clears every room with no room kept.
        shareMethods.AddLogStrMessage("clearDontUsedProByIDs begin" );

        // Holds the floor texture IDs of live rooms (DeleteStatus 0), without duplicates. The
        // cache pass compares product IDs against these and keeps a matching texture in
        // textureAssetDic even when that product's usedNum is 0.
        List<string> dontDestoryIDs = new List<string>();
        // This is true only for the first call that passes a kept room. With rooms A, B, C in list
        // order and room = B, A is cleared with true and C with false; B is never passed.
        bool isEd = true;
        foreach (RoomDto roomDto in currentProgramData.RoomList)
        {
            if (roomDto != null && roomDto.DeleteStatus == 0 &&
                !string.IsNullOrEmpty(roomDto.floorTextureID) &&
                !dontDestoryIDs.Contains(roomDto.floorTextureID))
            {
                dontDestoryIDs.Add(roomDto.floorTextureID);
            }

            // When a room is given, every other room is cleared against it. When room is null, as
            // from displayRenderImgOrPanoramaClearAll3D, every room is cleared with no kept room
            // and false.
            if (room != null)
            {
                if (roomDto.gUID != room.gUID)
                {
                    DrawRoomScript.drawRoomScript.ClearOtherRoomObj(roomDto, room, isEd);
                    isEd = false;
                }
            }
            else
            {
                DrawRoomScript.drawRoomScript.ClearOtherRoomObj(roomDto, null, false);
            }
        }

        // A live wall's 3D object is kept if a live room holds one of its end points and either
        // the other end point or the midpoint fails TriangleInPolygonOuterOther_lantavia for that
        // room's walls. Otherwise its children, attached lines and 3D object are destroyed.
        foreach (RoomWallDto wallDto in currentProgramData.WallList)
        {
            if (wallDto == null || wallDto.DeleteStatus == 1)
                continue;
            RoomPointDto beginPoint = null;
            RoomPointDto endPoint = null;
            // Walls whose begin or end point cannot be resolved are left as they are and are not
            // destroyed.
            GetWallBeginAndEndPoint(wallDto, out beginPoint, out endPoint);
            if (beginPoint == null || endPoint == null)
                continue;

            bool isShow = false;
            foreach (RoomDto roomDto in currentProgramData.RoomList)
            {
                if (roomDto == null || roomDto.DeleteStatus == 1)
                    continue;

                // The midpoint depends only on the wall's two points, so it is the same for every
                // room in this loop.
                Vector2 centerPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(
                    beginPoint.MyV2(), endPoint.MyV2());

                // The two checks mirror each other. A room holding the begin point tests the end
                // point and the midpoint, and a room holding the end point tests the begin point
                // and the midpoint. One matching room is enough to keep the wall, so the loop
                // breaks.
                if (roomDto.PointGUIDList.Contains(beginPoint.gUID))
                {
                    if (!TriangleInPolygonOuterOther_lantavia(roomDto.WallGUIDList, endPoint.MyV2()) ||
                        !TriangleInPolygonOuterOther_lantavia(roomDto.WallGUIDList, centerPoint))
                    {
                        //被参考 不能删除
                        isShow = true;
                        break;
                    }
                }

                if (roomDto.PointGUIDList.Contains(endPoint.gUID))
                {
                    if (!TriangleInPolygonOuterOther_lantavia(roomDto.WallGUIDList, beginPoint.MyV2()) ||
                        !TriangleInPolygonOuterOther_lantavia(roomDto.WallGUIDList, centerPoint))
                    {
                        //被参考 不能删除
                        isShow = true;
                        break;
                    }
                }
            }

            // Only walls that no room kept are destroyed, and a wall with no 3D object is skipped.
            if (!isShow)
            {
                GameObject wallObj = GetWall3DGObj(wallDto);
                if (wallObj != null)
                {
                    // Each child name is cut at its first underscore, and that prefix is passed to
                    // RemoveHasRender3D before the wall is destroyed. A child named "abc_2" passes
                    // "abc"; a name with no underscore is passed whole.
                    for (int i = 0; i < wallObj.transform.childCount; i++)
                    {
                        if (wallObj.transform.GetChild(i) != null)
                        {
                            GameObject childObj = wallObj.transform.GetChild(i).gameObject;
                            AccurateDrawCreateGObj.current.RemoveHasRender3D(childObj.name.Split('_')[0]);
                        }
                    }

                    // Attached lines are removed through DrawRoomScript first. The object then
                    // leaves all3DWallParent so that list holds no destroyed wall, and
                    // DestroyImmediate removes it at once rather than at the end of the frame.
                    DrawRoomScript.drawRoomScript.deleteYaoXianTiJiaoXianDingXianByWall(wallDto, null);
                    CHouse3D.all3DWallParent.Remove(wallObj);
                    DestroyImmediate(wallObj);
                    wallObj = null;
                }
            }
        }

        // A product's cached URLs are released only when proIDs is null or does not contain it,
        // its usedNum is 0, and it has at least one URL. Entries leave textureAssetDic,
        // loaderObjectDic and downloadedURL but not _3DUsedPro, so the loop over _3DUsedPro.Keys
        // is not disturbed.
        if (_3DUsedPro != null && _3DUsedPro.Keys.Count > 0)
        {
            foreach (string key in _3DUsedPro.Keys)
            {
                if (proIDs == null || !proIDs.Contains(key))
                {
                    UsedProDto usedProDto = _3DUsedPro[key];
                    if (usedProDto.usedNum == 0 && usedProDto.fileURLs != null && usedProDto.fileURLs.Count > 0)
                    {
                        foreach (string url in usedProDto.fileURLs)
                        {
                            // For each URL the first matching branch wins. Take product P with
                            // usedNum 0, URL u1 in textureAssetDic and URL u2 in loaderObjectDic.
                            // If P is not a live floor texture ID, u1 leaves textureAssetDic and
                            // u2 leaves loaderObjectDic. If it is, u1 fails the first test and
                            // leaves loaderObjectDic only if present there, and u2 still goes.
                            // Each removed URL also leaves downloadedURL.
                            if (textureAssetDic.ContainsKey(url) && !dontDestoryIDs.Contains(usedProDto.productID))
                            {
                                Texture2D texture2d = textureAssetDic[url];
                                texture2d = null;
                                textureAssetDic.Remove(url);
                                downloadedURL.Remove(url);
                            }
                            else if (loaderObjectDic.ContainsKey(url))
                            {
                                UnityEngine.Object obj = loaderObjectDic[url];
                                obj = null;
                                loaderObjectDic.Remove(url);
                                downloadedURL.Remove(url);
                            }
                        }
                    }
                }
            }
        }
        shareMethods.AddLogStrMessage("clearDontUsedProByIDs end" );
    }

    /// <summary>
    /// 展示渲染图之前清除所有3D
    /// </summary>
    public void displayRenderImgOrPanoramaClearAll3D()
    {
        shareMethods.AddLogStrMessage("displayRenderImgOrPanoramaClearAll3D" );
        // The flag records that 3D was cleared, so closeRenderImgOrPanoramaDisplay3D knows to
        // rebuild it.
        isClearAll3D = true;

        // Zeroing every usedNum first makes every product eligible in the cache pass of
        // clearDontUsedProByIDs. With null arguments, proIDs keeps nothing and every room is
        // cleared, so only live floor texture IDs keep their textures.
        foreach (UsedProDto usedInfo in shareMethods._3DUsedPro.Values)
        {
            usedInfo.usedNum = 0;
        }
        clearDontUsedProByIDs(null, null);
        shareMethods.AddLogStrMessage("displayRenderImgOrPanoramaClearAll3D end" );
    }

    /// <summary>
    /// 关闭渲染图后重新显示3D
    /// </summary>
    public void closeRenderImgOrPanoramaDisplay3D()
    {
        shareMethods.AddLogStrMessage("closeRenderImgOrPanoramaDisplay3D" );
        // Go3D(false) runs only when a clear happened and is3D is set, after fnSetLoading is
        // called. The flag is reset in every case, so a second close without a new clear does not
        // rebuild.
        if (isClearAll3D && is3D)
        {
            CUserInterface.fnSetLoading("1");
            shareMethods.AddLogStrMessage("closeRenderImgOrPanoramaDisplay3D go3D" );
            DrawRoomScript.drawRoomScript.Go3D(false);
        }
        isClearAll3D = false;
        shareMethods.AddLogStrMessage("closeRenderImgOrPanoramaDisplay3D end" );
    }

    /// <summary>
    /// 拿到對應type的數量算法
    /// </summary>
    /// <returns></returns>
    public int getNumTypeByCategoryID(ProduceSortList proSort, int category)
    {
        shareMethods.AddLogStrMessage("getNumTypeByCategoryID" );
        // Returns 2 for the four listed sorts, otherwise 1 when isOnlyCreateIn3D accepts category,
        // otherwise 0. The sort test comes first, so defaultPinHua with a category that
        // isOnlyCreateIn3D accepts still gives 2.
        int numType = 0;
        if (proSort == ProduceSortList.defaultDiZhuanID || proSort == ProduceSortList.defaultDiBanID ||
            proSort == ProduceSortList.defaultBoDaXian || proSort == ProduceSortList.defaultPinHua)
        {
            numType = 2;
        }
        else if (shareMethods.isOnlyCreateIn3D(category))
        {
            numType = 1;
        }
        shareMethods.AddLogStrMessage("getNumTypeByCategoryID end numType = "+ numType );
        return numType;
    }

    /// <summary>
    /// 增加或減少 產品到產品清單
    /// </summary>
    /// <param name="room"></param>
    /// <param name="isCreate"></param>
    public void createOrRemoveProductNumByRoom(RoomDto room, bool isCreate)
    {
        // A null room does nothing. Each product ID slot in the room is reported once per
        // occurrence: to createProToUsed when isCreate is true, to removeProToUsed otherwise. A
        // product used on two walls is therefore reported twice. An ID counts only if it is not
        // null, not empty and not "0".
        if (room == null)
            return;
        
        shareMethods.AddLogStrMessage("createOrRemoveProductNumByRoom");
        if (room != null && room.CeilingTex != null && room.CeilingTex.ProductID != null &&
            room.CeilingTex.ProductID != string.Empty && room.CeilingTex.ProductID != "0")
        {
            shareMethods.AddLogStrMessage("createOrRemoveProductNumByRoom room.CeilingTex");
            if (isCreate)
            {
                shareMethods.createProToUsed(room.CeilingTex.ProductID);
            }
            else
            {
                shareMethods.removeProToUsed(room.CeilingTex.ProductID);
            }
        }

        if (room != null && room.FloorTex != null && room.FloorTex.ProductID != null &&
            room.FloorTex.ProductID != string.Empty && room.FloorTex.ProductID != "0")
        {
            shareMethods.AddLogStrMessage("createOrRemoveProductNumByRoom room.FloorTex");
            if (isCreate)
            {
                shareMethods.createProToUsed(room.FloorTex.ProductID);
            }
            else
            {
                shareMethods.removeProToUsed(room.FloorTex.ProductID);
            }
        }

        // Null or deleted BoDaXianList entries are skipped. Each live entry reports its
        // BoDaXianTex ID and, when present, its FloorTex ID.
        if (room != null && room.BoDaXianList != null && room.BoDaXianList.Count > 0)
        {
            shareMethods.AddLogStrMessage("createOrRemoveProductNumByRoom room.BoDaXianList ");
            foreach (BoDaXianDto bd in room.BoDaXianList)
            {
                if(bd == null || bd.DeleteStatus == 1)
                    continue;

                if (bd.BoDaXianTex.ProductID != null && bd.BoDaXianTex.ProductID != string.Empty &&
                    bd.BoDaXianTex.ProductID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(bd.BoDaXianTex.ProductID);
                    }
                    else
                    {
                        shareMethods.removeProToUsed(bd.BoDaXianTex.ProductID);
                    }
                }

                if (bd.FloorTex != null && bd.FloorTex.ProductID != null && bd.FloorTex.ProductID != string.Empty &&
                    bd.FloorTex.ProductID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(bd.FloorTex.ProductID);
                    }
                    else
                    {
                        shareMethods.removeProToUsed(bd.FloorTex.ProductID);
                    }
                }
            }
        }

        if (room != null)
        {
            shareMethods.AddLogStrMessage("createOrRemoveProductNumByRoom room.WallGUIDList");
            // Walls are resolved by GUID through GetWallDataByGUID, and missing or deleted walls
            // are skipped. Each live wall has six ID slots, a texture, a TiJiaoXian ID and a
            // DingXian ID for each of mesh A and mesh B, plus its YaoXianList entries.
            foreach (string wallGUID in room.WallGUIDList)
            {
                RoomWallDto wall = GetWallDataByGUID(wallGUID);
                if (wall == null || wall.DeleteStatus == 1)
                    continue;

                if (wall.WallMeshATex != null && wall.WallMeshATex.ProductID != null &&
                    wall.WallMeshATex.ProductID != string.Empty && wall.WallMeshATex.ProductID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(wall.WallMeshATex.ProductID);
                    }
                    else {
                        shareMethods.removeProToUsed(wall.WallMeshATex.ProductID);
                    }
                }

                if (wall.WallMeshBTex != null && wall.WallMeshBTex.ProductID != null &&
                    wall.WallMeshBTex.ProductID != string.Empty && wall.WallMeshBTex.ProductID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(wall.WallMeshBTex.ProductID);
                    }
                    else {
                        shareMethods.removeProToUsed(wall.WallMeshBTex.ProductID);
                    }
                }

                if (wall.WallMeshATiJiaoXianID != null && wall.WallMeshATiJiaoXianID != string.Empty &&
                    wall.WallMeshATiJiaoXianID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(wall.WallMeshATiJiaoXianID);
                    }
                    else {
                        shareMethods.removeProToUsed(wall.WallMeshATiJiaoXianID);
                    }
                }

                if (wall.WallMeshBTiJiaoXianID != null && wall.WallMeshBTiJiaoXianID != string.Empty &&
                    wall.WallMeshBTiJiaoXianID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(wall.WallMeshBTiJiaoXianID);
                    }
                    else {
                        shareMethods.removeProToUsed(wall.WallMeshBTiJiaoXianID);
                    }
                }

                if (wall.WallMeshADingXianID != null && wall.WallMeshADingXianID != string.Empty &&
                    wall.WallMeshADingXianID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(wall.WallMeshADingXianID);
                    }
                    else {
                        shareMethods.removeProToUsed(wall.WallMeshADingXianID);
                    }
                }

                if (wall.WallMeshBDingXianID != null && wall.WallMeshBDingXianID != string.Empty &&
                    wall.WallMeshBDingXianID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(wall.WallMeshBDingXianID);
                    }
                    else {
                        shareMethods.removeProToUsed(wall.WallMeshBDingXianID);
                    }
                }

                if (wall.YaoXianList != null && wall.YaoXianList.Count > 0)
                {
                    // Each live YaoXianList entry reports its YaoXianTex ID and, when present, its
                    // WallTex ID.
                    foreach (YaoXianDto yaoxian in wall.YaoXianList)
                    {
                        if(yaoxian == null || yaoxian.DeleteStatus == 1)
                            continue;

                        if (yaoxian.YaoXianTex.ProductID != null && yaoxian.YaoXianTex.ProductID != string.Empty &&
                            yaoxian.YaoXianTex.ProductID != "0")
                        {
                            if (isCreate)
                            {
                                shareMethods.createProToUsed(yaoxian.YaoXianTex.ProductID);
                            }
                            else
                            {
                                shareMethods.removeProToUsed(yaoxian.YaoXianTex.ProductID);
                            }
                        }
                        
                        if (yaoxian.WallTex != null && yaoxian.WallTex.ProductID != null && 
                            yaoxian.WallTex.ProductID != string.Empty &&
                            yaoxian.WallTex.ProductID != "0")
                        {
                            if (isCreate)
                            {
                                shareMethods.createProToUsed(yaoxian.WallTex.ProductID);
                            }
                            else
                            {
                                shareMethods.removeProToUsed(yaoxian.WallTex.ProductID);
                            }
                        }
                    }
                }
            }
        }

        if (room != null)
        {
            shareMethods.AddLogStrMessage("createOrRemoveProductNumByRoom room.RoomProductDtoGUIDList");
            // Room products are resolved through GetProductDataByGUID. Missing or deleted ones are
            // skipped, and the rest report their productID.
            foreach (string productGUID in room.RoomProductDtoGUIDList)
            {
                RoomProductDto productDto = GetProductDataByGUID(productGUID);
                if (productDto == null || productDto.DeleteStatus == 1)
                    continue;

                if (productDto.productID != null && productDto.productID != string.Empty &&
                    productDto.productID != "0")
                {
                    if (isCreate)
                    {
                        shareMethods.createProToUsed(productDto.productID);
                    }
                    else
                    {
                        shareMethods.removeProToUsed(productDto.productID);
                    }
                }
            }
        }
    }

    public List<string> getRemoveProductIDsByRoom(RoomDto room)
    {
        shareMethods.AddDiagnosisLogStrMessage("getRemoveProductIDsByRoom");
        // Collects the same slots that createOrRemoveProductNumByRoom reports, in the same order,
        // and keeps duplicates, so a product used twice appears twice. A null room gives an empty
        // list, never null.
        List<string> retuIDs = new List<string>();
        if (room == null)
            return retuIDs;

        if (room.CeilingTex != null && room.CeilingTex.ProductID != null &&
            room.CeilingTex.ProductID != string.Empty && room.CeilingTex.ProductID != "0")
        {
            retuIDs.Add(room.CeilingTex.ProductID);
        }

        if (room.FloorTex != null && room.FloorTex.ProductID != null && room.FloorTex.ProductID != string.Empty &&
            room.FloorTex.ProductID != "0")
        {
            retuIDs.Add(room.FloorTex.ProductID);
        }

        if (room.BoDaXianList != null && room.BoDaXianList.Count > 0)
        {
                foreach (BoDaXianDto bd in room.BoDaXianList)
            {
                if(bd == null || bd.DeleteStatus == 1)
                    continue;
                if (bd.BoDaXianTex != null && bd.BoDaXianTex.ProductID != null && bd.BoDaXianTex.ProductID != string.Empty &&
                    bd.BoDaXianTex.ProductID != "0")
                {
                    retuIDs.Add(bd.BoDaXianTex.ProductID);
                }
                if (bd.FloorTex != null && bd.FloorTex != null && bd.FloorTex.ProductID != null && bd.FloorTex.ProductID != string.Empty &&
                    bd.FloorTex.ProductID != "0")
                {
                    retuIDs.Add(bd.FloorTex.ProductID);
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getRemoveProductIDsByRoom 11");
        foreach (string wallGUID in room.WallGUIDList)
        {
            RoomWallDto wall = GetWallDataByGUID(wallGUID);
            if (wall == null || wall.DeleteStatus == 1)
                continue;

            if (wall.WallMeshATex != null && wall.WallMeshATex.ProductID != null &&
                wall.WallMeshATex.ProductID != string.Empty && wall.WallMeshATex.ProductID != "0")
            {
                retuIDs.Add(wall.WallMeshATex.ProductID);
            }

            if (wall.WallMeshBTex != null && wall.WallMeshBTex.ProductID != null &&
                wall.WallMeshBTex.ProductID != string.Empty && wall.WallMeshBTex.ProductID != "0")
            {
                retuIDs.Add(wall.WallMeshBTex.ProductID);
            }

            if (wall.WallMeshATiJiaoXianID != null && wall.WallMeshATiJiaoXianID != string.Empty &&
                wall.WallMeshATiJiaoXianID != "0")
            {
                retuIDs.Add(wall.WallMeshATiJiaoXianID);
            }

            if (wall.WallMeshBTiJiaoXianID != null && wall.WallMeshBTiJiaoXianID != string.Empty &&
                wall.WallMeshBTiJiaoXianID != "0")
            {
                retuIDs.Add(wall.WallMeshBTiJiaoXianID);
            }

            if (wall.WallMeshADingXianID != null && wall.WallMeshADingXianID != string.Empty &&
                wall.WallMeshADingXianID != "0")
            {
                retuIDs.Add(wall.WallMeshADingXianID);
            }

            if (wall.WallMeshBDingXianID != null && wall.WallMeshBDingXianID != string.Empty &&
                wall.WallMeshBDingXianID != "0")
            {
                retuIDs.Add(wall.WallMeshBDingXianID);
            }

            if (wall.YaoXianList != null && wall.YaoXianList.Count > 0)
            {
                foreach (YaoXianDto yaoxian in wall.YaoXianList)
                {
                    if(yaoxian == null || yaoxian.DeleteStatus == 1)
                        continue;

                    if (yaoxian.YaoXianTex.ProductID != null && yaoxian.YaoXianTex.ProductID != string.Empty &&
                        yaoxian.YaoXianTex.ProductID != "0")
                    {
                        retuIDs.Add(yaoxian.YaoXianTex.ProductID);
                    }
                    if (yaoxian.WallTex != null && yaoxian.WallTex.ProductID != null && yaoxian.WallTex.ProductID != string.Empty &&
                        yaoxian.WallTex.ProductID != "0")
                    {
                        retuIDs.Add(yaoxian.WallTex.ProductID);
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getRemoveProductIDsByRoom 22");
        foreach (string productGUID in room.RoomProductDtoGUIDList)
        {
            RoomProductDto productDto = GetProductDataByGUID(productGUID);
            if (productDto == null || productDto.DeleteStatus == 1)
                continue;

            if (productDto.productID != string.Empty && productDto.productID != "0")
            {
                retuIDs.Add(productDto.productID);
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getRemoveProductIDsByRoom end");
        return retuIDs;
    }

    /// <summary>
    /// 清理沒有用到的内存
    /// </summary>
    public IEnumerator clearMyMemory()
    {
        shareMethods.AddDiagnosisLogStrMessage("clearMyMemory");
        // This is a coroutine, so it runs only when started with StartCoroutine. Waiting for the
        // end of the frame lets objects destroyed this frame be gone before
        // Resources.UnloadUnusedAssets, which frees only assets that nothing references. Removing
        // dictionary entries in clearDontUsedProByIDs is what makes cached textures eligible for
        // it.
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        // This second wait means a caller that yields on this coroutine resumes one frame end
        // after the unload is started.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// 躺灯
    /// </summary>
    public static LightDto createDefaultZaoXingQiangSheDeng_Home(float marginFloor)
    {
        // Each light builder returns a new LightDto with a fresh GUID, angle 0, size "500_500",
        // and its own fixed lightType, brightness and color string. Here the float argument
        // becomes marginFloor. This builder and the next two also set intensityType to "LM".
        shareMethods.AddDiagnosisLogStrMessage("createDefaultSheDeng");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = "119";
        lightDto.brightness = 300;
        lightDto.color = "245_214_187";
        lightDto.angle = 0;
        lightDto.marginFloor = marginFloor;
        lightDto.size = "500_500";
        lightDto.intensityType = "LM";
        return lightDto;
    }

    /// <summary>
    /// 躺灯
    /// </summary>
    public static LightDto createDefaultZaoXingQiangSheDeng_PlywoodOrPaint(float marginFloor)
    {
        // Differs from the _Home builder above only in lightType, brightness and color.
        shareMethods.AddDiagnosisLogStrMessage("createDefaultSheDeng");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = "110";
        lightDto.brightness = 1000;
        lightDto.color = "211_227_255";
        lightDto.angle = 0;
        lightDto.marginFloor = marginFloor;
        lightDto.size = "500_500";
        lightDto.intensityType = "LM";
        return lightDto;
    }

    /// <summary>
    /// 吸顶灯
    /// </summary>
    public static LightDto createDefaultXiDingDengSheDeng_Home(float marginFloor)
    {
        // Has the same shape as the two builders above, with its own lightType, brightness and
        // color.
        shareMethods.AddDiagnosisLogStrMessage("createDefaultSheDeng");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = "120";
        lightDto.brightness = 2000;
        lightDto.color = "245_217_191";
        lightDto.angle = 0;
        lightDto.marginFloor = marginFloor;
        lightDto.size = "500_500";
        lightDto.intensityType = "LM";
        return lightDto;
    }

    /// <summary>
    /// 补光
    /// </summary>
    public static LightDto createDefaultBuGuang(int roomHeight)
    {
        // Takes the room height as an int and stores it as marginFloor. Unlike the three builders
        // above, it leaves intensityType at its LightDto default.
        shareMethods.AddDiagnosisLogStrMessage("createDefaultBuGuang");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = "111";
        lightDto.brightness = 6000;
        lightDto.color = "247_251_254";
        lightDto.angle = 0;
        lightDto.marginFloor = roomHeight;
        lightDto.size = "500_500";
        return lightDto;
    }

    /// <summary>
    /// 筒灯
    /// </summary>
    public static LightDto createDefaultTongDeng(int roomHeight)
    {
        // Has the same shape as createDefaultBuGuang, with roomHeight as marginFloor and the same
        // color; only lightType and brightness differ.
        shareMethods.AddDiagnosisLogStrMessage("createDefaultTongDeng");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = "118";
        lightDto.brightness = 1200;
        lightDto.color = "247_251_254";
        lightDto.angle = 0;
        lightDto.marginFloor = roomHeight;
        lightDto.size = "500_500";
        return lightDto;
    }

    /// <summary>
    /// 射灯
    /// </summary>
    public static LightDto createDefaultSheDeng(float marginFloor)
    {
        // Takes a float marginFloor like the first three builders but sets no intensityType. Its
        // color matches createDefaultTongDeng.
        shareMethods.AddDiagnosisLogStrMessage("createDefaultSheDeng");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = "112";
        lightDto.brightness = 4000;
        lightDto.color = "247_251_254";
        lightDto.angle = 0;
        lightDto.marginFloor = marginFloor;
        lightDto.size = "500_500";
        return lightDto;
    }

    /// <summary>
    /// 窗光源
    /// </summary>
    public static LightDto createDefaultWindowLight()
    {
        // Takes type, brightness and color from the class's defaultMianGuang fields rather than
        // literals. It sets angleX to 90 instead of angle and leaves marginFloor and size at their
        // LightDto defaults.
        shareMethods.AddDiagnosisLogStrMessage("createDefaultWindowLight");
        LightDto lightDto = new LightDto();
        lightDto.GUID = Guid.NewGuid().ToString();
        lightDto.lightType = defaultMianGuangType;
        lightDto.brightness = defaultMianGuangBrightness;
        lightDto.color = defaultMianGuangColor;
        lightDto.angleX = 90;
        return lightDto;
    }

    public void deleteDefaultLightByProGUID(string proGUID)
    {
        // Removes each light whose productGUID equals proGUID from every live room's addLightList.
        // For each removal it also drops two keys from addedDefLightProGUID: the global key
        // proGUID and the room key proGUID + "_" + room.gUID. With proGUID "p" and room "r", the
        // room key is "p_r". Nothing happens when addedDefLightProGUID is null or empty.
        shareMethods.AddDiagnosisLogStrMessage("deleteDefaultLightByProGUID");
        if (currentProgramData.addedDefLightProGUID != null &&
            currentProgramData.addedDefLightProGUID.Count > 0)
        {
            foreach (RoomDto room in currentProgramData.RoomList)
            {
                if (room.DeleteStatus == 1)
                    continue;

                if (room.addLightList != null && room.addLightList.Count > 0)
                {
                    // Walking from the end keeps unvisited indices valid while matching lights are
                    // removed.
                    for (int i = room.addLightList.Count - 1; i >= 0; i--)
                    {
                        LightDto light = room.addLightList[i];
                        if (light.productGUID != null && light.productGUID == proGUID)
                        {
                            room.addLightList.Remove(light);

                            if (currentProgramData.addedDefLightProGUID.Contains(proGUID))
                            {
                                //全局 setting 用到了
                                currentProgramData.addedDefLightProGUID.Remove(proGUID);
                            }
                            if (currentProgramData.addedDefLightProGUID.Contains(proGUID + "_" + room.gUID))
                            {
                                //房间里用到了
                                currentProgramData.addedDefLightProGUID.Remove(proGUID + "_" + room.gUID);
                            }
                        }
                    }
                }
            }
        }
    }

    public static string getSmallImageNameByName(string name)
    {
        // Keeps only the file name and inserts "_s" before the extension: "dir/photo.jpg" gives
        // "photo_s.jpg", and "photo" gives "photo_s". A null name returns an empty string.
        shareMethods.AddDiagnosisLogStrMessage("getSmallImageNameByName");
        string smallImageName = string.Empty;
        if (name != null)
        {
            string exStr = Path.GetExtension(name);
            smallImageName = Path.GetFileNameWithoutExtension(name);
            smallImageName = smallImageName + "_s" + exStr;
        }
        return smallImageName;
    }

    public void check3DQiangShiPoint(GameObject _3DGObj, RoomProductDto _roomProDto)
    {
        // Moves a wall-mounted 3D product onto the surface behind it and writes its plan
        // coordinate back to _roomProDto. Products with no wallGUID, or on a _3DFloor or _3DCeil
        // surface, are left untouched.
        shareMethods.AddDiagnosisLogStrMessage("check3DQiangShiPoint");
        if (_3DGObj == null || _roomProDto == null || string.IsNullOrEmpty(_roomProDto.wallGUID) || 
            _roomProDto.wallGUID.Contains("_3DFloor") || _roomProDto.wallGUID.Contains("_3DCeil"))
            return;
        
        // Collects the GUIDs of other live products on the same wall. A product whose GUID occurs
        // in the object's name is skipped, which excludes the object itself. Hits on these
        // products count as valid surfaces below.
        List<string> tempHasBingGUIDs = new List<string>();
        //把提的墙上的物体 给取出来
        foreach (RoomProductDto roPodto in currentProgramData.RoomProductDtoList)
        {
            if (roPodto == null || roPodto.DeleteStatus == 1)
                continue;
            if (_3DGObj.name.Contains(roPodto.gUID))
                continue;
            if (roPodto.wallGUID == _roomProDto.wallGUID)
            {
                tempHasBingGUIDs.Add(roPodto.gUID);
            }
        }

        // Saved so the position, including the 5-unit step below, can be undone when no surface is
        // hit.
        Vector3 tempObj3dLocalPos = new Vector3(_3DGObj.transform.localPosition.x, _3DGObj.transform.localPosition.y, _3DGObj.transform.localPosition.z);

        bool isFind = true;//是否是墙体
        // Steps 5 units along the object's own forward axis, then casts up to 100 units along
        // -forward from its localPosition. The first hit in array order that matches is used.
        _3DGObj.transform.Translate(Vector3.forward * 5F);
        // 获得被击中的对象数组
        RaycastHit[] hits = Physics.RaycastAll(_3DGObj.transform.localPosition, -_3DGObj.transform.forward, 100f);
        bool isGuiZhaoNiChanPin = false;
        foreach (RaycastHit hit in hits)
        {
            // Three kinds of hit are accepted, and each snaps the object to the hit point. One is
            // a Furniture collider whose great-grandparent is tagged WallParent and named after
            // this wall. Another is a Furniture collider whose grandparent name contains a
            // same-wall product GUID and whose local Y rotation equals this object's. The third is
            // a Wall collider whose parent is named after this wall.
            if (hit.collider.CompareTag("Furniture"))
            {
                if (hit.transform.parent != null && hit.transform.parent.parent != null &&
                    hit.transform.parent.parent.parent != null &&
                    hit.transform.parent.parent.parent.CompareTag("WallParent"))
                {
                    if (hit.transform.parent.parent.parent.name == _roomProDto.wallGUID)
                    {
                        _3DGObj.transform.position = hit.point;
                        isFind = false;
                        break;
                    }
                }
                else if (hit.transform.parent != null && hit.transform.parent.parent != null)
                {
                    bool isOKKOK = false;
                    foreach (string id in tempHasBingGUIDs)
                    {
                        if (hit.transform.parent.parent.name.Contains(id))
                        {
                            // The Y rotations are compared with exact float equality, so 90
                            // matches 90 but not 90.0001.
                            if (hit.transform.parent.parent.localRotation.eulerAngles.y ==
                                _3DGObj.transform.localRotation.eulerAngles.y)
                            {
                                isOKKOK = true;
                                isFind = false;
                                _3DGObj.transform.position = hit.point;
                                // Snapping onto a product of sort defaultGuiZaoNiChanPin adds an
                                // extra 0.001 step forward further down.
                                if (hit.transform.GetComponent<FurnitureInfo3D>() != null &&
                                    hit.transform.GetComponent<FurnitureInfo3D>().myProSort == ProduceSortList.defaultGuiZaoNiChanPin)
                                {
                                    isGuiZhaoNiChanPin = true;
                                }
                                break;
                            }
                        }
                    }

                    if (isOKKOK)
                    {
                        break;
                    }
                }
            }
            else if (hit.collider.CompareTag("Wall"))
            {
                if (hit.collider.transform.parent.name == _roomProDto.wallGUID)
                {
                    _3DGObj.transform.position = hit.point;
                    isFind = false;
                    break;
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("check3DQiangShiPoint 11");
        // isFind still true means no hit was accepted, so the saved local position is restored.
        if (isFind)
        {
            _3DGObj.transform.localPosition = tempObj3dLocalPos;
        }

        // The product is looked up even when nothing was hit, but it is read only after a snap.
        // After a snap, defaultZaoXinQiang moves forward by Weight / exceptNum / 20, half of its
        // scaled first-model Weight, and defaultChuangLianID is also multiplied by local Z scale.
        // For example, Weight 200 gives 200 / exceptNum / 20 = 10 / exceptNum.
        Products okP = CSencesController.Instance.fnGetProducts(_roomProDto.productID, null, null);
        float offsetN = 0f;
        if (!isFind)
        {
            if (okP.proSort == ProduceSortList.defaultZaoXinQiang)
            {
                offsetN = (float)okP.ModelList[0].Weight / exceptNum / 10F / 2f;
            }
            else if (okP.proSort == ProduceSortList.defaultChuangLianID)
            {
                offsetN = (float)okP.ModelList[0].Weight * _3DGObj.transform.localScale.z / exceptNum / 10F / 2f;
            }
        }
        _3DGObj.transform.Translate(Vector3.forward * offsetN);

        // Every call that reaches here ends with a 0.001 step forward, even when the position was
        // restored. A snapped defaultGuiZaoNiChanPin hit adds a second one.
        _3DGObj.transform.Translate(Vector3.forward * 0.001f);
        if (isGuiZhaoNiChanPin)
        {
            _3DGObj.transform.Translate(Vector3.forward * 0.001f);
        }

        // Stores local X and Z scaled by exceptNum as "x_z"; local Y is not stored. For local
        // (1.5, y, 2) the string is (1.5 * exceptNum) + "_" + (2 * exceptNum).
        _roomProDto.coordinate = (_3DGObj.transform.localPosition.x * exceptNum).ToString() + "_" + (_3DGObj.transform.localPosition.z * exceptNum).ToString();
    }

    public void CreateRoomDtoByGaiaRoom(GaiaDrawingEnginee.GaiaRoom gaiaRoom)
    {
        // Makes the room, point and wall DTOs in currentProgramData match gaiaRoom, creating any
        // that are missing by GUID. Existing DTOs are reused, so their other fields are kept.
        shareMethods.AddDiagnosisLogStrMessage("CreateRoomDtoByGaiaRoom");
        RoomDto room_0 = GetRoomDtoDataByGUID(gaiaRoom.GUID);
        if (room_0 == null)
        {
            room_0 = new RoomDto();

            if (curDeviceType != MyDeviceType.iPad && curDeviceType != MyDeviceType.MacOS &&
                curDeviceType != MyDeviceType.Windows)
            {
                if (DrawRoomScript.drawRoomScript.UserCompanyRange == "民用")
                {
                    room_0.romeTypeCode = "100";
                }
                else if (DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
                {
                    room_0.romeTypeCode = "700";
                }
                else
                {
                    room_0.romeTypeCode = "700";
                }
            }

            room_0.isOpenedSetLight = false;
            room_0.WallGUIDList = new List<string>();

            room_0.gUID = gaiaRoom.GUID;
            room_0.PointGUIDList = new List<string>();
			room_0.ceilingTextureColor = "1_1_1";
            room_0.PointGUIDList = new List<string>();
            currentProgramData.RoomList.Add(room_0);
        }

        // Runs for new and existing rooms alike: a room found with DeleteStatus 1 is revived, and
        // its style, type and height follow gaiaRoom.
        room_0.DeleteStatus = 0;
        room_0.roomStyleID = gaiaRoom.RoomStyle;
        room_0.romeTypeCode = gaiaRoom.RoomType.ToString();
        room_0.RoomHeight = gaiaRoom.RoomHeight;
        // Both GUID lists are rebuilt from gaiaRoom. Points and walls that gaiaRoom no longer
        // holds leave the room's lists, but their DTOs stay in PointList and WallList.
        room_0.PointGUIDList.Clear();
        room_0.WallGUIDList.Clear();
        List<GaiaDrawingEnginee.GaiaPoint> points = gaiaRoom.GetPoints();
        foreach (GaiaDrawingEnginee.GaiaPoint point in points)
        {
            // Skips a repeated point GUID so the list holds each point once.
            if (!room_0.PointGUIDList.Contains(point.GUID))
            {
                room_0.PointGUIDList.Add(point.GUID);
            }

            RoomPointDto pointDto = GetPointDataByGUID(point.GUID);
            if (pointDto == null)
            {
                pointDto = new RoomPointDto();
                pointDto.gUID = point.GUID;
                currentProgramData.PointList.Add(pointDto);
            }
            // Gaia's Z becomes the plan y, and Gaia's Y is not stored.
            pointDto.x = point.X;
            pointDto.y = point.Z;
        }

        shareMethods.AddDiagnosisLogStrMessage("CreateRoomDtoByGaiaRoom 11");
        List<GaiaDrawingEnginee.GaiaWall> walls = gaiaRoom.GetWalls();
        foreach (GaiaDrawingEnginee.GaiaWall wall in walls)
        {
            room_0.WallGUIDList.Add(wall.GUID);
            RoomWallDto wallDto = GetWallDataByGUID(wall.GUID);
            // Only new walls get thickness lineWidth and this room's GUID as RoomDtoGuid; existing
            // walls keep their values. Begin and end point GUIDs are refreshed on every wall.
            if (wallDto == null)
            {
                wallDto = new RoomWallDto();
                wallDto.gUID = wall.GUID;
                wallDto.DeleteStatus = 0;
                wallDto.thickness = lineWidth;
                wallDto.RoomDtoGuid = gaiaRoom.GUID;
                currentProgramData.WallList.Add(wallDto);
            }
            wallDto.BeginPointGUID = wall.StartingPoint.GUID;
            wallDto.EndPointGUID = wall.EndingPoint.GUID;
        }
    }

    public void deleteRoomDtoByGaiaRoom(GaiaDrawingEnginee.GaiaRoom gaiaRoom)
    {
        // Removes the room, then every point and wall DTO that gaiaRoom lists, from
        // currentProgramData by reference. The DTOs are taken out of the lists outright rather
        // than marked with DeleteStatus. GUIDs with no DTO are skipped.
        shareMethods.AddDiagnosisLogStrMessage("deleteRoomDtoByGaiaRoom");
        RoomDto room_0 = GetRoomDtoDataByGUID(gaiaRoom.GUID);
        if (room_0 != null)
        {
            currentProgramData.RoomList.Remove(room_0);
            room_0 = null;
        }
        shareMethods.AddDiagnosisLogStrMessage("deleteRoomDtoByGaiaRoom 11");
        List<GaiaDrawingEnginee.GaiaPoint> points = gaiaRoom.GetPoints();
        foreach (GaiaDrawingEnginee.GaiaPoint point in points)
        {
            RoomPointDto pointDto = GetPointDataByGUID(point.GUID);
            if (pointDto != null)
            {
                currentProgramData.PointList.Remove(pointDto);
                pointDto = null;
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("deleteRoomDtoByGaiaRoom 22");
        List<GaiaDrawingEnginee.GaiaWall> walls = gaiaRoom.GetWalls();
        foreach (GaiaDrawingEnginee.GaiaWall wall in walls)
        {
            RoomWallDto wallDto = GetWallDataByGUID(wall.GUID);
            if (wallDto != null)
            {
                currentProgramData.WallList.Remove(wallDto);
                wallDto = null;
            }
        }
    }

    public int getTapProCanDelete(ProduceSortList sortList)
    {
        // Returns 1 unless basicsProviderType is 2, ProviderType is 1 and the sort is one of the
        // five listed, in which case it returns 0.
        shareMethods.AddDiagnosisLogStrMessage("getTapProCanDelete");
        //本地 并且UI库集成 可以保存梁 柱子 门 窗
        int canDelete = 1;
        if (currentProgramData.basicsProviderType == 2 &&
            currentProgramData.ProviderType == 1)
        {
            if (sortList == ProduceSortList.defaultLiang ||
                sortList == ProduceSortList.defaultZhuZi ||
                sortList == ProduceSortList.defaultMenID ||
                sortList == ProduceSortList.defaultChuangID ||
                sortList == ProduceSortList.defaultWallHole)
            {
                canDelete = 0;
            }
        }

        return canDelete;
    }
}
