/*
 * Places content after a product download finishes: saved groups, dragged products, and the ring
 * outline that autoCreateBoDaXianData builds inside a room. CreateFavoritesGroup rewrites the
 * GUIDs of a saved group in place and records its product IDs in groupDownloadProIDs under
 * zuheGUID. It then clones the group into ShareMethods.currentProgramData, starts a 2D or 3D build
 * coroutine for the Level 1 node, and assigns everything to a room. CreateDragProduct routes a
 * dropped product by proSort to the matching create or modify method. CreateBoDaXianData stores
 * the target room in ShareMethods.currentClickRoomGUID and the product in boDaXianProID.
 * autoCreateBoDaXianData reads both values back, so it must run after CreateBoDaXianData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 产品下载完之后的创建
/// </summary>
public partial class DownloadAndCreateAssect : MonoBehaviour
{
    /// <summary>
    /// Mutates _favoritesGroupData before cloning it, so the clones and the caller's object end up
    /// with the same fresh GUIDs. Each node's Products string becomes the comma-joined gUIDs of its
    /// member products. addPoint becomes the coordinate of every Level 1 node.
    /// </summary>
    public void CreateFavoritesGroup(FavoritesGroup _favoritesGroupData, Vector2 addPoint, bool is3D, string zuheGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateFavoritesGroup begin addPoint = "+addPoint, false);
        // Maps each new group GUID to a comma-joined list of its products' new gUIDs. For example,
        // two members give "g1,g2".
        Dictionary<string, string> groupGUIDRoomProGUIDDictionary = new Dictionary<string, string>();
        // Gathers product IDs across the whole groupProList with no duplicates. Because this runs
        // inside the outer loop, every product is checked once per group node, but Contains keeps
        // each ID listed once.
        List<string> groupDownloadProIDList = new List<string>();
        foreach (HouseGroupProduct houseGroupProductDto in _favoritesGroupData.groupList)
        {
            // The old GUID is kept so that children's ParentGUID and other nodes' keys that still
            // refer to it can be redirected to the new GUID.
            string oldGroupGUID = houseGroupProductDto.GUID;
            houseGroupProductDto.GUID = Guid.NewGuid().ToString();
            // The node being renamed is skipped by comparing against its freshly assigned GUID,
            // which no other node can share.
            foreach (HouseGroupProduct cHouseGroupProductDto in _favoritesGroupData.groupList)
            {
                if (cHouseGroupProductDto.GUID == houseGroupProductDto.GUID)
                {
                    continue;
                }
                if (cHouseGroupProductDto.ParentGUID == oldGroupGUID)
                {
                    cHouseGroupProductDto.ParentGUID = houseGroupProductDto.GUID;
                }
                // Replace rewrites every occurrence of the old GUID inside each other node's key,
                // e.g. key "A_B" with A renamed to X becomes "X_B". Every key must be non-null
                // here.
                cHouseGroupProductDto.key = cHouseGroupProductDto.key.Replace(oldGroupGUID, houseGroupProductDto.GUID);
            }

            foreach (RoomProductDto pDto in _favoritesGroupData.groupProList)
            {
                if (!groupDownloadProIDList.Contains(pDto.productID))
                {
                    groupDownloadProIDList.Add(pDto.productID);
                }
                // Only products belonging to the old group GUID are re-keyed. Their GroupGUID then
                // holds a random new value, so a later outer iteration cannot match them again.
                if (pDto.GroupGUID == oldGroupGUID)
                {
                    pDto.gUID = Guid.NewGuid().ToString();
                    pDto.GroupGUID = houseGroupProductDto.GUID;

                    // With an existing entry the new gUID is appended after a comma. Otherwise the
                    // entry starts with just this gUID.
                    if (groupGUIDRoomProGUIDDictionary.ContainsKey(houseGroupProductDto.GUID))
                    {
                        string strs = groupGUIDRoomProGUIDDictionary[houseGroupProductDto.GUID];
                        if (!strs.Contains(pDto.gUID))
                        {
                            strs = strs + "," + pDto.gUID;
                            groupGUIDRoomProGUIDDictionary.Remove(houseGroupProductDto.GUID);
                            if (!groupGUIDRoomProGUIDDictionary.ContainsKey(houseGroupProductDto.GUID))
                            {
                                groupGUIDRoomProGUIDDictionary.Add(houseGroupProductDto.GUID, strs);
                            }
                        }
                    }
                    else
                    {
                        if (!groupGUIDRoomProGUIDDictionary.ContainsKey(houseGroupProductDto.GUID))
                        {
                            groupGUIDRoomProGUIDDictionary.Add(houseGroupProductDto.GUID, pDto.gUID);
                        }              
                    }

                }
            }
            // Groups with no member products keep whatever Products string they already had.
            if (groupGUIDRoomProGUIDDictionary.ContainsKey(houseGroupProductDto.GUID))
            {
                houseGroupProductDto.Products = groupGUIDRoomProGUIDDictionary[houseGroupProductDto.GUID];
            }
        }
        //下载安装完
        if (groupDownloadProIDList.Count > 0)
        {
            // Only the first call for a given zuheGUID stores its list. Later calls with the same
            // zuheGUID leave the earlier list in place.
            if (!groupDownloadProIDs.ContainsKey(zuheGUID))
            {
                if (!groupDownloadProIDs.ContainsKey(zuheGUID))
                {
                    groupDownloadProIDs.Add(zuheGUID, groupDownloadProIDList);
                }
                
            }
        }

        groupGUIDRoomProGUIDDictionary = null;
        // Clones are taken after the GUID rewrite, so they carry the new GUIDs. This local list is
        // later used to assign the products to the found room.
        List<RoomProductDto> newGroupProList = new List<RoomProductDto>();
        foreach (RoomProductDto pDto in _favoritesGroupData.groupProList)
        {
            RoomProductDto pClone = pDto.Clone();
            newGroupProList.Add(pClone);
            ShareMethods.currentProgramData.RoomProductDtoList.Add(pClone);
        }
        ///组合 只有一个数据
        List<HouseGroupProduct> newGroupList = new List<HouseGroupProduct>();
        
        // Every Level 1 node gets the drop coordinate and a reset rotation and flip. If there are
        // several, the last one visited becomes maxGroupData.
        HouseGroupProduct maxGroupData = null;
        foreach (HouseGroupProduct houseGroupProductDto in _favoritesGroupData.groupList)
        {
            HouseGroupProduct cHouseGroupProductDto = houseGroupProductDto.Clone();
            cHouseGroupProductDto.FavoriteGroupGUID = zuheGUID;
            newGroupList.Add(cHouseGroupProductDto);
            ShareMethods.currentProgramData.groupProductList.Add(cHouseGroupProductDto);
            // Ties each cloned node to the current program's layout GUID.
            cHouseGroupProductDto.HouseLayoutGUID = ShareMethods.currentProgramData.gUID;
            if (houseGroupProductDto.Level == 1)
            {
                // Stored as "x_y" text, e.g. addPoint (3.5, -2) gives "3.5_-2", which is split and
                // parsed back into a Vector2 below.
                cHouseGroupProductDto.coordinate = addPoint.x + "_" + addPoint.y;
                cHouseGroupProductDto.angel = 0;
                cHouseGroupProductDto.FlipStatus = "00";
                maxGroupData = cHouseGroupProductDto;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateFavoritesGroup maxGroupData",false);
        
        ///创建组合
        if (maxGroupData != null && !string.IsNullOrEmpty(maxGroupData.coordinate))
        {
            string[] pStr = maxGroupData.coordinate.Split('_');

            Vector2 maxGroupDataPoint = new Vector2(float.Parse(pStr[0]), float.Parse(pStr[1]));
            // The coroutine is started, not awaited, so the room assignment below runs without
            // waiting for the build to complete.
            if (is3D)
            {
                StartCoroutine(GroupController.Instance.create3DGroupByData(maxGroupData, false));
            }
            else
            {
                StartCoroutine(GroupController.Instance.create2DGroupByData(maxGroupData, true, true));
            }
            RoomDto findRoom = null;
            // The first room that is non-null, not deleted, and for which
            // TriangleInPolygonOuterOther returns false at the root's point is taken. Rooms after
            // it are not checked.
            foreach (RoomDto cRoomDtoInAllRooms in ShareMethods.currentProgramData.RoomList)
            {
                if (cRoomDtoInAllRooms == null || cRoomDtoInAllRooms.DeleteStatus == 1)
                {
                    continue;
                }
                Vector2 godp = new Vector2(maxGroupDataPoint.x, maxGroupDataPoint.y);
                if (!ShareMethods.TriangleInPolygonOuterOther(cRoomDtoInAllRooms.WallGUIDList, godp))
                {

                    //当前的家具模型的矩形中，是否有一个点在这个房间面上
                    findRoom = cRoomDtoInAllRooms;

                    break;
                }
            }
            // When no room qualifies, the cloned products and nodes keep their previous room
            // GUIDs.
            if (findRoom != null)
            {
                if (findRoom.RoomProductDtoGUIDList == null)
                {
                    findRoom.RoomProductDtoGUIDList = new List<string>();
                }
                // Products are added to the room's GUID list only if absent, so repeating the call
                // does not duplicate entries.
                foreach (RoomProductDto cRoomProductDtoInAllRooms in newGroupProList)
                {
                    cRoomProductDtoInAllRooms.RoomDtoGuid = findRoom.gUID;

                    if (!findRoom.RoomProductDtoGUIDList.Contains(cRoomProductDtoInAllRooms.gUID))
                    {
                        findRoom.RoomProductDtoGUIDList.Add(cRoomProductDtoInAllRooms.gUID);
                    }
                }
                foreach (HouseGroupProduct houseGroupProductDto in newGroupList)
                {
                    houseGroupProductDto.RoomDtoGUID = findRoom.gUID;
                }
            }        
            // Runs only when a Level 1 node with a coordinate was found; otherwise nothing is
            // built and the button state is not refreshed.
            ShareMethods.CheckZuHeBtnShowOrHidden();
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateFavoritesGroup end ", false);
       
     }
    /// <summary>
    /// 拖动产品下载成功后创建产品
    /// </summary>
    /// <param name="proDto"></param>
    public void CreateDragProduct(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint) 
    {
        // Cleared at the start of every drag creation, before any routing below runs.
        hitWallMeshName = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateDragProduct proDto.proSort == "+proDto.proSort+" productID ="+proDto.ID+" productName ="+proDto.Name+" is3D ="+is3D, false);
        // While the edit view is active, every proSort goes to EditSculptureFurredCeiling. Only
        // defaultGuiZaoNiSuCai uses CreateGuiZaoNiSuCai; all other values, the default case
        // included, use CreateGuiZaoNiShangPinAndCaiZhi. The later defaultGuiZaoNiChanPin branch
        // is therefore reached only outside the edit view.
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView()) 
        {
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultGuiZaoNiChanPin:
                    EditSculptureFurredCeiling.Instance.CreateGuiZaoNiShangPinAndCaiZhi(proDto, curHitObj, curHitPoint);
                    break;
                case ProduceSortList.defaultGuiZaoNiSuCai:
                    EditSculptureFurredCeiling.Instance.CreateGuiZaoNiSuCai(proDto, curHitObj, curHitPoint);
                    break;
                case ProduceSortList.defaultGuiZaoNiCaiZhi:
                    EditSculptureFurredCeiling.Instance.CreateGuiZaoNiShangPinAndCaiZhi(proDto, curHitObj, curHitPoint);
                    break;
                default:
                    EditSculptureFurredCeiling.Instance.CreateGuiZaoNiShangPinAndCaiZhi(proDto, curHitObj, curHitPoint);
                    break;
            }
        }
        else if (proDto.proSort == ProduceSortList.defaultMenID) 
        {
            CreateDoorData(proDto, is3D, curHitObj, curHitPoint,true);
        }
        else if (proDto.proSort == ProduceSortList.defultYangTai || proDto.proSort == ProduceSortList.defaultChuangID || proDto.proSort == ProduceSortList.defaultLuoDiChuangID)
        {
            // Balconies, windows and floor-to-ceiling windows all share CreateWinData.
            CreateWinData(proDto, is3D, curHitObj, curHitPoint, true);

        }
        else if (proDto.proSort == ProduceSortList.defaultWallHole)
        {
            CreateHoleData(proDto, is3D, curHitObj, curHitPoint, true);
        }
        else if (proDto.proSort == ProduceSortList.defaultQiangZhuanID)
        { //墙砖

            // Wall tiles and wallpaper both go through ModificationWallPaperAllOrSingle with the
            // hit object and point.
            ModificationWallPaperAllOrSingle(proDto, curHitObj, curHitPoint);
        }
        else if (proDto.proSort == ProduceSortList.defaultQiangZhiID || proDto.proSort == ProduceSortList.defaultZhengQiang)
        {//墙纸
            ModificationWallPaperAllOrSingle(proDto, curHitObj, curHitPoint);
        }
        else if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
        { //踢脚线
            // Skirting and top lines share one method; only proSort inside proDto tells them
            // apart.
            CreateTiJiaoXianAndDingXianAllOrSingle(proDto, is3D, curHitObj, curHitPoint);
        }
        else if (proDto.proSort == ProduceSortList.defaultDingXian)
        {//顶线
            CreateTiJiaoXianAndDingXianAllOrSingle(proDto, is3D, curHitObj, curHitPoint);
        }
        else if (proDto.proSort == ProduceSortList.defaultDiBanID) 
        {
            //地板
            ModificationFloorData(proDto, curHitObj, true);
        }
        else if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
        {  //地砖
            // Floorboards and floor tiles share ModificationFloorData.
            ModificationFloorData(proDto, curHitObj, true);
        }
        else if (proDto.proSort == ProduceSortList.defaultTianHuaBanID)
        {  //天花板
            ModificationTianHuaBanData(proDto, curHitObj, true);
        }
        else if (proDto.proSort == ProduceSortList.defaultPinHua ||
                proDto.proSort == ProduceSortList.defaultCommon ||
                proDto.proSort == ProduceSortList.defaultBedID ||
                proDto.proSort == ProduceSortList.defaultShiPinID ||
                proDto.proSort == ProduceSortList.defaultDiTanID ||
                proDto.proSort == ProduceSortList.defaultHuanRaoZhuo ||
                proDto.proSort == ProduceSortList.defaultHuanRaoYi)
        {
            //创建一个产品
            CreateProductData(proDto, is3D, curHitObj, curHitPoint);
        }
        else if (proDto.proSort == ProduceSortList.defaultBoDaXian)
        { //创建波打线地砖
            // Only records the room and starts the download; the outline itself is built later by
            // autoCreateBoDaXianData.
            CreateBoDaXianData(proDto, is3D, curHitObj, curHitPoint,true);
        }
        else if (proDto.proSort == ProduceSortList.defaultYaoXian)
        { //腰线
            CreateYaoxianAllOrSingle(proDto, is3D, curHitObj, curHitPoint);
        }
        else if (proDto.proSort == ProduceSortList.defaultDingQi)
        {//顶棋       
            // defaultDingQi and defaultKouBan both call ModificationDingQi with false as the last
            // argument.
            ModificationDingQi(proDto, curHitObj, curHitPoint, false);
        }
        else if (proDto.proSort == ProduceSortList.defaultKouBan)
        {    //顶盖线 
            ModificationDingQi(proDto, curHitObj, curHitPoint, false);
        }
        else if (proDto.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
        {
            // Any proSort not matched by the chain reaches the final else and is created with
            // CreateProductData, the same as the listed furniture sorts.
            CreateProductGZNDataWithAllWall(proDto, is3D, curHitObj, curHitPoint,true);
        }
        else
        {
            //创建一个产品
            CreateProductData(proDto, is3D, curHitObj, curHitPoint);
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateDragProduct end", false);
    }
    /// <summary>
    /// Prepares a later autoCreateBoDaXianData call. It stores the room GUID and product ID,
    /// optionally starts the floor texture download, bumps the 3D load counter and tells the scene
    /// controller to show the creation step.
    /// </summary>
    public void CreateBoDaXianData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, bool isDownloadTex = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianData start", false);
        ///如果地面刚拖区域就没了，这个地面
        if (curHitObj == null)
        {
            // On a null hit the controller gets true and the method returns before any room,
            // product or counter is touched. Otherwise false is sent and work continues.
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }
        else
        {
            CSencesController.Instance.fnDragProDontAdd(false);
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateBoDaXianData begin", false);
        // A hit on a tagged partition object resolves its room through the boDaXianDto GUID held
        // by FurnitureInfo3D. Any other object's name is taken directly as the room GUID.
        if (curHitObj.CompareTag("boDaXianFenQu"))
        {
            ShareMethods.currentClickRoomGUID = ShareMethods.shareMethods.getBoDaXianInRoomByBoDaXianGUID(curHitObj.transform.gameObject.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
        }
        else
        {
            ShareMethods.currentClickRoomGUID = curHitObj.name;
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateBoDaXianData end", false);
        // autoCreateBoDaXianData looks this ID up through fnGetProducts to fill the outline's
        // texture fields.
        boDaXianProID = proDto.ID;
        if (isDownloadTex)
        {
            DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, 0, null, 0, null, 0, null, null, proDto);
        }
        // The load counter rises even when isDownloadTex is false and no download was started.
        ShareMethods.my3DProductTheCurrentLoad++;
        CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);
        CSencesController.Instance.fnCreateBoDaXianMessage();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianData end", false);
    }
    /// <summary>
    /// cValue is "width_distance": part 0 is the line width and part 1 the distance from the wall.
    /// For example, "10_50" gives width 10 and startD 50; at least two parts are required.
    /// </summary>
    public void autoCreateBoDaXianData(string cValue)
    {
        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData",false);
        string[] strs = cValue.Split('_');
        float startD = float.Parse(strs[1]);
        float boDaXianLineWidth = float.Parse(strs[0]);

        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 1",false);
        List<BoDaXianDto> _horizationLineStr = new List<BoDaXianDto>();
        List<List<Vector2>> boDaXianLines = new List<List<Vector2>>();

        // Uses the room chosen by CreateBoDaXianData; if that GUID no longer resolves, the method
        // returns without creating anything.
        RoomDto findRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (findRoom == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData2",false);
        // Collects the allowed maximum distance from the wall. For each live corner point and each
        // live wall not ending at it, the half distance from the point to the wall line is scaled
        // by furnitureScale. Only values above 1 are kept.
        List<float> maxDValues = new List<float>();
        for (int i = 0; i < findRoom.PointGUIDList.Count; i++)
        {
            
            RoomPointDto pDto = ShareMethods.GetPointDataByGUID(findRoom.PointGUIDList[i]);
            if (pDto != null && pDto.DeleteStatus == 0)
            {
                for (int j = 0; j < findRoom.WallGUIDList.Count; j++)
                {
                    RoomWallDto wDto = ShareMethods.GetWallDataByGUID(findRoom.WallGUIDList[j]);
                    if (wDto != null && wDto.DeleteStatus == 0)
                    {
                        // Walls that start or end at the point are skipped, since the point lies
                        // on their line and the distance would be zero.
                        if (wDto.BeginPointGUID != pDto.gUID && wDto.EndPointGUID != pDto.gUID)
                        {
                            RoomPointDto bpDto = ShareMethods.GetPointDataByGUID(wDto.BeginPointGUID);
                            RoomPointDto epDto = ShareMethods.GetPointDataByGUID(wDto.EndPointGUID);
                            if (bpDto != null && epDto != null)
                            {
                                
                                Vector2 bp = new Vector2((float)bpDto.x, (float)bpDto.y);
                                Vector2 ep = new Vector2((float)epDto.x, (float)epDto.y);
                                Vector2 p = new Vector2((float)pDto.x, (float)pDto.y);
                                // Walls shorter than 0.01 are skipped because they define no
                                // usable line.
                                if (Vector2.Distance(bp, ep) < 0.01f) 
                                {
                                    continue;
                                }
                                if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(bp, ep, p))
                                {
                                    // Example: a point 4 units from a wall line with
                                    // furnitureScale 100 gives 4 / 2 * 100 = 200.
                                    float horDist = DrawRoomScript.drawRoomScript.shareMathD.GetPointToLineDistance(bp, ep, p) / 2;
                                    horDist = horDist * ShareMethods.furnitureScale;
                                    if (horDist > 1) 
                                    {
                                        maxDValues.Add(horDist);
                                    }
                                    

                                }
                            }
                        }
                    }
                   
                }
            }
        }
             ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 3",false);
            // maxD becomes the smallest collected value, truncated to int, or stays 10 when none
            // was collected. For example, [200.7, 150.2, 320] gives 150.
            int maxD = 10;
            if (maxDValues.Count > 0)
            {
                for (int i = 0; i < maxDValues.Count; i++)
                {
                    if (i == 0)
                    {
                        maxD =(int) maxDValues[0];
                    }
                    else if (maxD > maxDValues[i])
                    {
                        maxD = (int)maxDValues[i];
                    }
                }
                if (maxD < 0)
                {
                    maxD = 10;
                }
            }
        
        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 4",false);
        // The requested distance may not exceed maxD. Otherwise a toast "MaxWall_" + maxD is
        // shown, e.g. startD 180 against maxD 150 shows "MaxWall_150", and nothing is added to the
        // room.
        if (maxD >= startD)
        {
            ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 5", false);
            List<string> findBDXDians = new List<string>();

            List<Vector2> findWall = new List<Vector2>();
            // Two ways to build the outline. When basicsProviderType is 2 and a Gaia room exists,
            // the room polygon is offset directly; otherwise each wall is offset and neighbouring
            // offsets are intersected.
            GaiaDrawingEnginee.GaiaRoom room = AccurateDrawShareMathods.current.GetGaiaRoomByRoomGUID(findRoom.gUID);
            if (ShareMethods.currentProgramData.basicsProviderType == 2 && room != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 6", false);
                List<Vector3> vv3 = new List<Vector3>();
                List<GaiaDrawingEnginee.GaiaPoint> grPs = room.GetPoints();
                for (int i = 0; i < grPs.Count; i++)
                {
                    GaiaDrawingEnginee.GaiaPoint gp = grPs[i];
                    vv3.Add(gp.ToVector3());
                }
                // The float values parsed at the top of the method are cut to int here, so any
                // decimal part is dropped.
                int currentWidth = (int)startD;
                int currentLineWidth = (int)boDaXianLineWidth;
                // The offset uses integer division. startD 50 with width 10 gives 50/10 + 10/10/2
                // = 5 + 0, so -5; width 25 gives 5 + 2/2 = 6, so -6.
                GaiaDrawingEnginee.CadDrawHelp cadDrawHelps = new GaiaDrawingEnginee.CadDrawHelp(null, -((currentWidth / 10 + currentLineWidth / 10 / 2)));
                //直接计算 辅助线
                List<Vector3> newVV3 = cadDrawHelps.KuozhanDuoBianXing(vv3);
                // Polygons of three or fewer points skip the straight-corner cleanup and are used
                // as returned.
                if (newVV3.Count > 3)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 7", false);
                    List<int> remvoeIndex = new List<int>();
                    // Each triple of consecutive points wraps past the end of the list, so the
                    // last two values of i pair with points 0 and 1.
                    for (int i = 0; i < newVV3.Count; i++)
                    {
                        Vector2 om = new Vector2(newVV3[i].x, newVV3[i].z);
                        Vector2 o ;
                        Vector2 one;
                        if (i == newVV3.Count - 2)
                        {
                            o = new Vector2(newVV3[i + 1].x, newVV3[i + 1].z);
                            one = new Vector2(newVV3[0].x, newVV3[0].z);
                        }
                        else if (i == newVV3.Count - 1)
                        {
                            o = new Vector2(newVV3[0].x, newVV3[0].z);
                            one = new Vector2(newVV3[1].x, newVV3[1].z);
                        }
                        else 
                        {
                            o = new Vector2(newVV3[i + 1].x, newVV3[i + 1].z);
                            one = new Vector2(newVV3[i + 2].x, newVV3[i + 2].z);
                        }
                        float myAng = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(o, om, one);

                        // A triple counts as straight when the angle modulo 180 is within 2 of 0
                        // or 180. For example, 179 gives 180 - 179 = 1 and is removed, while 90 is
                        // kept.
                        if ((myAng % 180 < 2) || (Mathf.Abs(180 - myAng % 180) < 2))
                        {

                            // The point examined is the middle one of the triple, i + 1; for the
                            // last two i values this is Count - 1 and then Count, which wraps to
                            // point 0 and is kept first so the list stays in ascending order.
                            if (i + 1 == newVV3.Count)
                            {
                                remvoeIndex.Insert(0, 0);
                            }
                            else
                            {
                                remvoeIndex.Add(i + 1);
                            }
                        }
                    }
                    if (remvoeIndex.Count > 0)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 8", false);
                        // Indices are removed from last to first so that each removal does not
                        // shift the indices still waiting in the list.
                        for (int i = remvoeIndex.Count - 1; i >= 0; i--)
                        {
                            int ii = remvoeIndex[i];
                            if (ii >= 0)
                            {
                                newVV3.RemoveAt(ii); //把第几个数据移除。
                            }
                        }
                    }
                }
                
                // Only x and z of each point are used, giving the 2D outline.
                foreach (Vector3 v3 in newVV3)
                {
                    Vector2 v = new Vector2(v3.x, v3.z);
                    findWall.Add(v);
                }
                ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 9", false);
            }
            else
            {
                ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 10", false);
                // Fallback path: each live wall is offset toward the room and the offsets are
                // later joined at their intersections.
                for (int i = 0; i < findRoom.WallGUIDList.Count; i++)
                {
                    RoomWallDto wDto = ShareMethods.GetWallDataByGUID(findRoom.WallGUIDList[i]);
                    if (wDto.DeleteStatus == 1)
                    {
                        continue;
                    }
                    RoomPointDto bpDto = null;
                    RoomPointDto epDto = null;
                    ShareMethods.GetWallBeginAndEndPoint(wDto, out bpDto, out epDto);
                    Vector2 bp = new Vector2((float)bpDto.x, (float)bpDto.y);
                    Vector2 ep = new Vector2((float)epDto.x, (float)epDto.y);
                    if (Vector2.Distance(bp, ep) < 0.01f) 
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 11", false);
                        continue;
                    }
                    // The offset is startD/scale + width/scale/2 + 100/scale/2. For example,
                    // startD 50, width 10 and scale 100 give 0.5 + 0.05 + 0.5 = 1.05. Points 3,2
                    // and points 0,1 form the two parallel sides.
                    Vector2[] pt = DrawRoomScript.drawRoomScript.shareMathD.getp(bp, ep, (float)(startD / ShareMethods.furnitureScale) + (float)(boDaXianLineWidth / ShareMethods.furnitureScale) / 2 + (float)(100f / ShareMethods.furnitureScale) / 2);
                    List<Vector2> otherV2 = new List<Vector2>();
                    GameObject meshObject = ShareMethods.getWallObjectByGUID(wDto.gUID);
                    GameObject wallGOA = ShareMethods.GetSubGameObjectBySubName(meshObject, "WallMesh_A");
                    GameObject wallGOB = ShareMethods.GetSubGameObjectBySubName(meshObject, "WallMesh_B");
                    RoomDto aMeshRoomDto = ShareMethods.GetWallMeshInRoom(wDto, wallGOA);
                    RoomDto bMeshRoomDto = ShareMethods.GetWallMeshInRoom(wDto, wallGOB);
                    // The side is chosen by which wall mesh, A or B, belongs to this room. If
                    // neither does, the midpoint of side 3,2 is tested against the room outline,
                    // and a false result keeps that side.
                    if (aMeshRoomDto != null && aMeshRoomDto.gUID == findRoom.gUID)
                    {
                        otherV2.Add(pt[3]);
                        otherV2.Add(pt[2]);
                    }
                    else if (bMeshRoomDto != null && bMeshRoomDto.gUID == findRoom.gUID)
                    {
                        otherV2.Add(pt[0]);
                        otherV2.Add(pt[1]);
                    }
                    else
                    {
                        Vector2 p1 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(pt[3], pt[2]);
                        Vector2 p2 = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(pt[0], pt[1]);
                        if (!ShareMethods.TriangleInPolygonOuterOtherV2(findRoom.WallGUIDList, p1))
                        {
                            otherV2.Add(pt[3]);
                            otherV2.Add(pt[2]);
                        }
                        else
                        {
                            otherV2.Add(pt[0]);
                            otherV2.Add(pt[1]);
                        }
                    }
                    boDaXianLines.Add(otherV2);
                    
                    ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 11", false);
                }

                // Each offset line is joined with the next one, the last with the first, to give
                // one corner per line. Ends closer than 0.01 are reused directly; otherwise the
                // two lines are intersected.
                if (boDaXianLines.Count > 0)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 12", false);
                    for (int i = 0; i < boDaXianLines.Count; i++)
                    {

                        List<Vector2> con;
                        if (i == boDaXianLines.Count - 1)
                        {
                            con = boDaXianLines[0];
                        }
                        else 
                        {
                            con = boDaXianLines[i + 1];
                        }
                        if (boDaXianLines[i].Count >= 2 && con.Count >= 2)
                        {
                            if (Vector2.Distance(boDaXianLines[i][1],con[0]) < 0.01f)
                            {
                                findWall.Add(boDaXianLines[i][1]);
                            }
                            else
                            {
                                Vector2 newP = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(boDaXianLines[i][0], boDaXianLines[i][1], con[0], con[1]);
                                findWall.Add(newP);
                            }
                            
                            
                        }
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 13", false);

            // Both paths pass through the same cleanup before the points are turned into "x_y"
            // strings.
            findWall = ShareMethods.shareMethods.deleteSameAxieInThreePoints(findWall);
            
            for (int i = 0; i < findWall.Count; i++)
            {
                // The "x_y" strings are converted back to vectors for the area and into point DTOs
                // linked to newLineDto, so both come from one list.
                findBDXDians.Add(findWall[i].x + "_" + findWall[i].y);
            }
            List<Vector2> ff = getBoDaXianPoints(findBDXDians);
            float mArea = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ff.ToArray());

            BoDaXianDto newLineDto = new BoDaXianDto();
            // Appending string.Empty turns the Guid into its text form.
            newLineDto.GUID = Guid.NewGuid() + string.Empty;
            List<BoDaXianPointDto> toList = getBoDaXianPointsDto(findBDXDians,newLineDto);
            newLineDto.RoomGUID = findRoom.gUID;


            newLineDto.DeleteStatus = 0;
            newLineDto.MyType = 0;
            newLineDto.Width = boDaXianLineWidth;
            newLineDto.DistanceWall = startD;


            newLineDto.BoDaXianPoints = toList;
            newLineDto.Area = mArea;
           
            
            if (newLineDto.BoDaXianTex == null)
            {
                newLineDto.BoDaXianTex = new MyTextureDto();

            }

            // Fills the outline texture from the product stored in boDaXianProID. The lookup must
            // return a product, since its fields are read without a check.
            Products products = CSencesController.Instance.fnGetProducts(boDaXianProID, null, null);
            newLineDto.BoDaXianTex.GUID = Guid.NewGuid().ToString();
            newLineDto.BoDaXianTex.ProductTexURL = products.FloorTexturedownloadURL;
            newLineDto.BoDaXianTex.ProductID = products.ID;
            newLineDto.BoDaXianTex.AroundCornerURL = products.AroundCornerURL;
            newLineDto.BoDaXianTex.AroundCornerResourceSize = products.AroundCornerResourceSize;

            newLineDto.BoDaXianTex.ParentGUID = newLineDto.GUID;
            ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 14", false);
            
            // Builds a closed ring of wall DTOs joining each point to the next and the last back
            // to the first. For example, 4 points give walls 0-1, 1-2, 2-3 and 3-0.
            for (int i = 0; i < newLineDto.BoDaXianPoints.Count; i++)
            {
                BoDaXianPointDto boDaXianPointDtoStart = newLineDto.BoDaXianPoints[i];
                BoDaXianPointDto boDaXianPointDtoEnd = new BoDaXianPointDto();
                if (i == newLineDto.BoDaXianPoints.Count - 1)
                {
                    boDaXianPointDtoEnd = newLineDto.BoDaXianPoints[0];
                }
                else
                {
                    boDaXianPointDtoEnd = newLineDto.BoDaXianPoints[i + 1];
                }
                BoDaXianWallDto nowWallDto = new BoDaXianWallDto();
                nowWallDto.BeginPointGUID = boDaXianPointDtoStart.GUID;
                nowWallDto.EndPointGUID = boDaXianPointDtoEnd.GUID;
                nowWallDto.DeleteStatus = 0;
                nowWallDto.GUID = Guid.NewGuid() + string.Empty;
                nowWallDto.ParentGUID = newLineDto.GUID;
                if (newLineDto.BoDaXianWalls == null)
                {
                    newLineDto.BoDaXianWalls = new List<BoDaXianWallDto>();
                }
                newLineDto.BoDaXianWalls.Add(nowWallDto);
            }
            ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 15", false);
            if (newLineDto.FloorTex == null)
            {
                newLineDto.FloorTex = new MyTextureDto();
            }
            ///波打线设置地砖 为毯毯当前的地面地砖
            if (findRoom.floorTextureID == null || findRoom.floorTextureID == string.Empty)
            {
                newLineDto.FloorTex.ProductID = string.Empty;
                newLineDto.FloorTex.ProductTexURL = "default";
                newLineDto.FloorTex.GUID = Guid.NewGuid()+string.Empty;
                if (newLineDto.FloorTex.TexSize == string.Empty || newLineDto.FloorTex.TexSize == null)
                {
                    newLineDto.FloorTex.TexSize = "150_150";
                }
            }
            else 
            {
                ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 16", false);
                newLineDto.FloorTex.ProductID = findRoom.floorTextureID;
                newLineDto.FloorTex.ProductTexURL = findRoom.floorTextureDownloadURL;
                newLineDto.FloorTex.GUID = Guid.NewGuid()+string.Empty;
                // Size, angle and offset are copied only when the room has a FloorTex. An empty
                // room size falls back to "150_150".
                if (findRoom.FloorTex != null)
                {
                    if (findRoom.FloorTex.TexSize != string.Empty && findRoom.FloorTex.TexSize != null)
                    {
                        newLineDto.FloorTex.TexSize = findRoom.FloorTex.TexSize;
                    }
                    else
                    {
                        newLineDto.FloorTex.TexSize = "150_150";
                    }
                    newLineDto.FloorTex.TexAngle = findRoom.FloorTex.TexAngle;
                    newLineDto.FloorTex.TexOffset = findRoom.FloorTex.TexOffset;
                }
            }
             ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 17", false);
            if (findRoom.BoDaXianList == null)
            {
                findRoom.BoDaXianList = new List<BoDaXianDto>();
            }
            // The outline is stored in the room's list before CreateBoDaXianObj builds its scene
            // object, in 2D or 3D according to ShareMethods.is3D.
            findRoom.BoDaXianList.Add(newLineDto);
            ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData 18", false);
            CreateBoDaXianObj(newLineDto, ShareMethods.is3D,false,false);
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("MaxWall_" + maxD, 0);
        }
        ShareMethods.shareMethods.AddLogStrMessage("autoCreateBoDaXianData end", false);

    }
}
