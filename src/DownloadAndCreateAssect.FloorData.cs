/*
 * Handles floor-texture changes for rooms and BoDaXian regions, and the deletion of a YaoXian.
 * ModificationFloorData writes the chosen product onto the target's floor texture DTO, saves the
 * layout, then starts a coroutine that places loading boxes and either uses a texture already in
 * textureAssetDic or asks DownloadManage to fetch it. The shared dictionaries waitingLoadDic,
 * loadingBoxs, _2DLoadingBoxDic and _3DLoadingBoxDic are keyed by box names such as room gUID +
 * "_Floor" or region GUID + "_3D", and waitingLoadDic maps each name to the product ID it is
 * waiting for. For regions, createFloorInBoDaXianFenQu is the callback that clears those entries
 * and applies the texture to the region's 2D and 3D objects. deleteYaoXian marks a YaoXian
 * deleted, destroys its objects, rebuilds the remaining lower ones on the same wall mesh, and then
 * rebuilds the wall mesh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    /// <summary>
    /// ///////////////////////删除腰县////////////////////////////
    /// </summary>
    /// <param name="cYaoXianDto"></param>
    public void deleteYaoXian(YaoXianDto cYaoXianDto, bool reloadOtherYaoXian = true)
    {
        // A null DTO returns at once, with no logging and no change to any wall.
        if (cYaoXianDto == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteYaoXian  start", false);
        // The flag is set before the loop below so that the loop's DeleteStatus check, together
        // with the GUID check, keeps this entry from being rebuilt.
        cYaoXianDto.DeleteStatus = 1;
        // The wall DTO is looked up by WallGUID; when it is null the rebuild loop is skipped, but
        // the wall-mesh call at the end still runs.
        RoomWallDto cWallDto = ShareMethods.GetWallDataByGUID(cYaoXianDto.WallGUID);
        GameObject cYaoXianObj = ShareMethods.GetProduct3DGObj(cYaoXianDto.GUID);
        // The YaoXian has a separate wall-texture object, found by WallTex.GUID, which is
        // destroyed together with it.
        GameObject cWallObj = ShareMethods.GetProduct3DGObj(cYaoXianDto.WallTex.GUID);
        if (cYaoXianObj != null)
        {
            if (cYaoXianObj.GetComponent<Renderer>() != null)
            {
                // The texture is cleared from the renderer's material first, and DestroyImmediate
                // then removes the object within the same frame rather than at the end of it.
                cYaoXianObj.GetComponent<Renderer>().material.mainTexture = null;
            }
            DestroyImmediate(cYaoXianObj);
        }

        if (cWallObj != null)
        {
            if (cWallObj.GetComponent<Renderer>() != null)
            {
                cWallObj.GetComponent<Renderer>().material.mainTexture = null;
            }
            DestroyImmediate(cWallObj);
        }

        //更新墙面腰线
        if (cWallDto != null)
        {
            // Each remaining YaoXian on this wall is checked to see whether it has to be rebuilt
            // after the removal.
            foreach (YaoXianDto cTempYaoXian in cWallDto.YaoXianList)
            {
                // A YaoXian is rebuilt only when it is on the same wall mesh (names compared
                // case-insensitively), is not deleted, is not the one being removed,
                // reloadOtherYaoXian is true, and its MarginFloor is strictly lower. Example:
                // deleting one at MarginFloor 900 rebuilds one at 300 but not one at 1200. Passing
                // reloadOtherYaoXian = false skips every rebuild.
                if (cTempYaoXian != null && cYaoXianDto.WallMeshName.ToLower() == cTempYaoXian.WallMeshName.ToLower() && cTempYaoXian.DeleteStatus != 1 && cTempYaoXian.GUID != cYaoXianDto.GUID
                    &&reloadOtherYaoXian&&cTempYaoXian.MarginFloor<cYaoXianDto.MarginFloor)
                {
                    GameObject cTempyaoXianObj = ShareMethods.GetProduct3DGObj(cTempYaoXian.GUID);
                    GameObject cTempWallObj = ShareMethods.GetProduct3DGObj(cTempYaoXian.WallTex.GUID);
                    // The product is resolved from the YaoXian's own texture product ID so that it
                    // is rebuilt with the material it already has.
                    Products cyaoxianpro = CSencesController.Instance.fnGetProducts(cTempYaoXian.YaoXianTex.ProductID ,null, null);
                    //生成腰县
                    if (cTempyaoXianObj != null && cTempWallObj != null)
                    {
                        // The rebuild reuses the existing YaoXian and wall objects, so it runs
                        // only when both are still found in the scene.
                        CreateYaoXianGObj(cWallDto, cTempYaoXian, cyaoxianpro, cTempyaoXianObj, cTempWallObj, false, true);
                    }
                }
            }
        }
        // The wall mesh is rebuilt once, after all YaoXian changes, so that it reflects the final
        // set.
        CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(cWallDto);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteYaoXian  end", false);
    }
    /**===========================************* 更改地面的数据 *************==============================*/
    public void ModificationFloorData(Products proDto, GameObject curHitObj, bool checkAdd = true)
    {
        // Dispatches on the hit object. An object tagged boDaXianFenQu goes to the region branch,
        // and any other non-null object goes to the room branch.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationFloorData  start",false);
        // With checkAdd, a null hit, or a hit whose name lacks "Floor" and whose tag is not
        // boDaXianFenQu, is refused through fnDragProDontAdd(true) before any data changes. With
        // checkAdd false, this gate and the drag flag are both skipped.
        if (checkAdd)
        {
            if (curHitObj == null || (!curHitObj.name.Contains("Floor") && !curHitObj.CompareTag("boDaXianFenQu")))
            {
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }
            else
            {
                CSencesController.Instance.fnDragProDontAdd(false);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorData begin checkAdd = " + checkAdd, false);
        //boDaXianFenQu
        if (curHitObj != null && curHitObj.CompareTag("boDaXianFenQu"))
        {
            
            ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorData boDaXianFenQu", false);
            // The region DTO is fetched again through its GUID, taken from the FurnitureInfo3D
            // component on the hit object.
            BoDaXianDto cFloorVexDto =
                ShareMethods.GetBoDaXianDtoByGUID(
                    curHitObj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);

            if (cFloorVexDto != null )
            {
                //如果有自定义图标
                {
                    // Custom images placed on this region are switched to State 1. Entries that
                    // are null, already at State 1, or of ShowType JuZhong are skipped. A match
                    // means WallGUID equals the region GUID.
                    foreach (HouseUsedCustomImage hCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
                    {
                        if (hCustomImage == null || hCustomImage.State == 1 ||
                            hCustomImage.ShowType == CustomImageType.JuZhong)
                        {
                            continue;
                        }
                        if (hCustomImage.WallGUID == cFloorVexDto.GUID)
                        {
                            hCustomImage.State = 1;
                        }
                    }
                }

                // A texture DTO with a fresh GUID is created only when none exists. Unlike the
                // room branch, an existing GUID is kept here.
                if (cFloorVexDto.FloorTex == null)
                {
                    cFloorVexDto.FloorTex = new MyTextureDto();
                    cFloorVexDto.FloorTex.GUID = Guid.NewGuid().ToString();
                }

                RoomDto cRoomDto = ShareMethods.GetRoomDtoDataByGUID(cFloorVexDto.RoomGUID);
                // The change is skipped when waitingLoadDic already holds an entry under the bare
                // region GUID.
                if (!waitingLoadDic.ContainsKey(cFloorVexDto.GUID))
                {
                    cFloorVexDto.FloorTex.ProductTexURL = proDto.FloorTexturedownloadURL;
                    cFloorVexDto.FloorTex.ParentGUID = cFloorVexDto.GUID;
                    // Size, angle and offset are reset unless the previous product has the same
                    // proSort as the new one. Example: swapping one defaultDiZhuanID tile for
                    // another keeps the user's TexSize, while swapping a floorboard for a tile
                    // resets it.
                    bool changeSizeA = true;
                    // The previous ProductID is read here, before it is overwritten below; an
                    // empty one leaves changeSizeA true.
                    if (!String.IsNullOrEmpty(cFloorVexDto.FloorTex.ProductID))
                    {
                        Products pDto = CSencesController.Instance.fnGetProducts(cFloorVexDto.FloorTex.ProductID, null ,null);
                        if (pDto != null && pDto.proSort == proDto.proSort)
                        {
                            changeSizeA = false;
                        }
                    }
                    if(changeSizeA)
                    {
                        cFloorVexDto.FloorTex.TexAngle = 0;
                        cFloorVexDto.FloorTex.TexOffset = "0_0";
                        // Every branch of this chain gives the same outcome: "600_600" when the
                        // new product's proSort is defaultDiZhuanID and "2048_2048" otherwise. The
                        // "699_699" branch does not change that.
                        if (String.IsNullOrEmpty(cFloorVexDto.FloorTex.TexSize) ||
                            String.IsNullOrEmpty(cFloorVexDto.FloorTex.ProductID))
                        {
                            if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                            {
                                cFloorVexDto.FloorTex.TexSize = "600_600";
                            }
                            else
                            {
                                cFloorVexDto.FloorTex.TexSize = "2048_2048";
                            }
                        }
                        else if (cFloorVexDto.FloorTex.TexSize == "699_699" && proDto.proSort == ProduceSortList.defaultDiZhuanID)
                        {
                            cFloorVexDto.FloorTex.TexSize = "600_600";
                        }
                        else if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                        {
                            cFloorVexDto.FloorTex.TexSize = "600_600";
                        }
                        else
                        {
                            cFloorVexDto.FloorTex.TexSize = "2048_2048";
                        }
                    }
                    
                    // The new ProductID is written only after the proSort comparison, because that
                    // comparison needs the old value.
                    cFloorVexDto.FloorTex.ProductID = proDto.ID;

                    // The layout is saved before the texture arrives, so the stored data already
                    // names the new product while the loading box is still shown.
                    ShareMethods.shareMethods.writeCurHouseLayoutData();
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorData bodaxianfenqu end", false);
                    StartCoroutine(CreateFloorLoadingBoxInBoDaXianFenQu(proDto, cFloorVexDto, curHitObj));
                }
            }

        }
        else if (curHitObj != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorData _Floor", false);
            // The room key is the part of the object name before the first '_' plus "_Floor".
            // Example: "abc_Floor_2" becomes "abc_Floor", and "Floor1" becomes "Floor1_Floor".
            // This string is passed to the room lookup and is also checked against waitingLoadDic.
            string curName = curHitObj.name.Split(new char[] {'_'})[0] + "_Floor";

            RoomDto cRoomDto = ShareMethods.GetRoomDtoDataByGUID(curName);
            if (cRoomDto != null)
            {
                //如果有自定义图标
                if (!isNewAndProgram)
                {
                    // Custom images are released only when isNewAndProgram is false. A match is
                    // either the current floor texture GUID, or the room gUID + "_3dfloor"
                    // compared case-insensitively.
                    foreach (HouseUsedCustomImage hCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
                    {
                        if (hCustomImage == null || hCustomImage.State == 1 ||
                            hCustomImage.ShowType == CustomImageType.JuZhong)
                        {
                            continue;
                        }
                        // FloorTex is null-checked before its GUID is read, so a room that has
                        // never had a floor texture can still match through its gUID.
                        if ((cRoomDto.FloorTex != null && hCustomImage.WallGUID == cRoomDto.FloorTex.GUID)||hCustomImage.WallGUID.ToLower()==cRoomDto.gUID.ToLower()+"_3dfloor")
                        {
                            hCustomImage.State = 1;
                        }
                    }
                }
                //如果新地面材质和原材质一样，则不更新
                if (cRoomDto.floorTextureID != null && cRoomDto.floorTextureID == proDto.ID)
                {
                    // Picking the product the room already uses returns here. The custom images
                    // above have already been changed, and the closing diagnosis log is not
                    // written.
                    return;
                }
                else if (!waitingLoadDic.ContainsKey(curName))
                {
                    //Room Proterties
                    cRoomDto.floorTextureID = proDto.ID;
                    // The room keeps its own copy of the download URL next to floorTextureID, so
                    // CreateFloorLoadingBoxIn2D can later resolve the product from floorTextureID
                    // alone.
                    cRoomDto.floorTextureDownloadURL = proDto.FloorTexturedownloadURL;
                    // In the room branch the texture DTO gets a new GUID on every change, even
                    // when the DTO already exists.
                    if (cRoomDto.FloorTex == null) cRoomDto.FloorTex = new MyTextureDto();
                    //地面材质dto
                    cRoomDto.FloorTex.GUID = Guid.NewGuid().ToString();
                    cRoomDto.FloorTex.ParentGUID = cRoomDto.gUID;
                    //如果设计APP界面设置的的尺寸没有修改
				    bool changeSizeA = true;
			    	// This uses the same rule as the region branch: keep the user's size when the
			    	// old and new products share proSort.
			    	if (!String.IsNullOrEmpty(cRoomDto.FloorTex.ProductID))
                    {   
                        Products pDto = CSencesController.Instance.fnGetProducts(cRoomDto.FloorTex.ProductID ,null, null);
                        if (pDto != null && pDto.proSort == proDto.proSort)
                        {
                            changeSizeA = false;
                        }
                    }
                    if (changeSizeA)
                    {
                        if (String.IsNullOrEmpty(cRoomDto.FloorTex.TexSize) || String.IsNullOrEmpty(cRoomDto.FloorTex.ProductID))
                        {
                            if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                            {
                                cRoomDto.FloorTex.TexSize = "600_600";
                            }
                            else
                            {
                                cRoomDto.FloorTex.TexSize = "2048_2048";
                            }
                        }
                        else if (cRoomDto.FloorTex.TexSize == "699_699" && proDto.proSort == ProduceSortList.defaultDiZhuanID)
                        {
                            cRoomDto.FloorTex.TexSize = "600_600";
                        }
                        else if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                        {
                            cRoomDto.FloorTex.TexSize = "600_600";
                        }
                        else
                        {
                            cRoomDto.FloorTex.TexSize = "2048_2048";
                        }
                        // Angle and offset are reset only together with the size, so a same-sort
                        // swap keeps the user's rotation and offset.
                        cRoomDto.FloorTex.TexAngle = 0;
                        cRoomDto.FloorTex.TexOffset = "0_0";
                    }

                    cRoomDto.FloorTex.ProductID = proDto.ID;

                    ShareMethods.shareMethods.writeCurHouseLayoutData();
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorData end", false);
                    // The loading-box coroutine is started after the save, with the updated room
                    // DTO and the chosen product.
                    StartCoroutine(CreateFloorLoadingBox(cRoomDto, proDto));
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationFloorData  end",false);
    }

    public IEnumerator CreateFloorLoadingBox(RoomDto cRoom, Products proDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateFloorLoadingBox  start", false);
        // A null product is resolved from the room's floorTextureID. If that lookup also fails,
        // the proDto.ID access further down would throw.
        if (proDto == null)
        {
            proDto = CSencesController.Instance.fnGetProducts(cRoom.floorTextureID, null, null);
        }
        GameObject gaBox2D = null;
        GameObject gaBox3D = null;
        float maxRadius = 0;
        Vector2 boxPosIn2D = ShareMethods.GetRoomCenter(cRoom, out maxRadius); // Position for the loading Box.
        // An existing non-null 2D box under this key is reused; otherwise a new one is added as an
        // NGUI child of houseParent.
        if (_2DLoadingBoxDic.ContainsKey(cRoom.gUID + "_Floor") && _2DLoadingBoxDic[cRoom.gUID + "_Floor"] != null)
        {
            gaBox2D = _2DLoadingBoxDic[cRoom.gUID + "_Floor"];
        }
        else
        {
            gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
        }

        Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
        // The box is centred on the room in 2D and then placed at the fixed 2D depth
        // default2DZNum, keeping the x and y just set.
        gaBox2D.transform.localPosition = boxPosIn2D;
        gaBox2D.transform.localPosition = new Vector3(gaBox2D.transform.localPosition.x,gaBox2D.transform.localPosition.y,ShareMethods.default2DZNum);
        gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);
        int width = 100;
        int height = 100;
        gaBox2D.transform.localScale = new Vector3(width, 1, height);
        gaBox2D.name = cRoom.gUID + "_Floor";

        // The 2D centre is divided by exceptNum to get scene coordinates. It is placed at height
        // 0.01 so that it sits just above the floor plane.
        Vector3 vecPoint = new Vector3(boxPosIn2D.x / ShareMethods.exceptNum, 0.01f, boxPosIn2D.y / ShareMethods.exceptNum);


        // A new 3D box is instantiated on every call. Its dictionary entry is added only when the
        // key is absent, so an earlier box stays registered under that key.
        gaBox3D = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, vecPoint, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);
        gaBox3D.name = gaBox2D.name + "_3D";
        gaBox3D.transform.localScale = new Vector3(1, 1, 0.01f);




        if (!_2DLoadingBoxDic.ContainsKey(gaBox2D.name))
        {
            _2DLoadingBoxDic.Add(gaBox2D.name, gaBox2D);
        }

        if (!_3DLoadingBoxDic.ContainsKey(gaBox2D.name))
        {
            _3DLoadingBoxDic.Add(gaBox2D.name, gaBox3D);
        }


        BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
        gaBox2DBox.size = new Vector3(1, 1, 1);
        BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();
        gaBox3DBox.size = new Vector3(1, 1, 0.01f);

        // loadingBoxs records the kind of box, here "floor", under the same key as the box
        // dictionaries.
        if (!loadingBoxs.ContainsKey(cRoom.gUID + "_Floor"))
        {
            loadingBoxs.Add(cRoom.gUID + "_Floor", "floor");
        }

        // waitingLoadDic maps the key to the product ID it is waiting for; the region callback in
        // this class matches entries by that ID.
        if (!waitingLoadDic.ContainsKey(cRoom.gUID + "_Floor"))
        {
            waitingLoadDic.Add(cRoom.gUID + "_Floor", proDto.ID);
        }

        // One frame is yielded so the boxes exist before the texture is requested; a cached
        // texture can finish within the same call.
        yield return 0;
        // When the URL is null no texture is requested, and the boxes and waiting entries stay as
        // registered.
        if (proDto.FloorTexturedownloadURL != null)
        {
            // A cached texture calls downloadAssetEnd directly, with the same key and the flag
            // false. Otherwise the download manager gets downloadAssetEnd as its callback together
            // with that key.
            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
            {
                downloadAssetEnd(proDto, null, false, cRoom.gUID + "_Floor");
            }
            else
            {
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0,
                    downloadAssetEnd, null, cRoom.gUID + "_Floor");
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateFloorLoadingBox  end", false);
    }

    /// <summary>
    /// Runs synchronously and builds only the 2D box, using the same position, rotation, scale and
    /// keys as CreateFloorLoadingBox.
    /// </summary>
    public void CreateFloorLoadingBoxIn2D(RoomDto cRoom, Products proDto = null)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateFloorLoadingBoxIn2D  start", false);
        if (proDto == null)
        {
            proDto = CSencesController.Instance.fnGetProducts(cRoom.floorTextureID, null, null);
        }

        GameObject gaBox2D = null;
        float maxRadius = 0;
        Vector2 boxPosIn2D = ShareMethods.GetRoomCenter(cRoom, out maxRadius); // Position for the loading Box.
        if (_2DLoadingBoxDic.ContainsKey(cRoom.gUID + "_Floor") && _2DLoadingBoxDic[cRoom.gUID + "_Floor"] != null)
        {
            gaBox2D = _2DLoadingBoxDic[cRoom.gUID + "_Floor"];
        }
        else
        {
            gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
        }

        Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
        gaBox2D.transform.localPosition = boxPosIn2D;
        gaBox2D.transform.localPosition = new Vector3(gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y, ShareMethods.default2DZNum);
        gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);
        int width = 100;
        int height = 100;
        gaBox2D.transform.localScale = new Vector3(width, 1, height);
        gaBox2D.name = cRoom.gUID + "_Floor";
        ShareMethods.shareMethods.AddLogStrMessage("CreateFloorLoadingBoxIn2D  111 ", false);
        if (!_2DLoadingBoxDic.ContainsKey(gaBox2D.name))
        {
            _2DLoadingBoxDic.Add(gaBox2D.name, gaBox2D);
        }

        BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
        gaBox2DBox.size = new Vector3(1, 1, 1);
        
        if (!loadingBoxs.ContainsKey(cRoom.gUID + "_Floor"))
        {
            loadingBoxs.Add(cRoom.gUID + "_Floor", "floor");
        }

        if (!waitingLoadDic.ContainsKey(cRoom.gUID + "_Floor"))
        {
            waitingLoadDic.Add(cRoom.gUID + "_Floor", proDto.ID);
        }
        // Unlike the coroutine, a null or empty URL is not a stop condition: anything other than a
        // cached, non-empty URL is handed to the download manager.
        if (!String.IsNullOrEmpty(proDto.FloorTexturedownloadURL) &&ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
        {
            downloadAssetEnd(proDto, null, false, cRoom.gUID + "_Floor");
        }
        else
        {
            DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0,
                downloadAssetEnd, null, cRoom.gUID + "_Floor");
        }


        ShareMethods.shareMethods.AddLogStrMessage("CreateFloorLoadingBoxIn2D  end", false);
    }

    /// <summary>
    /// Places a single loading box at the centre of the region's outline, computed from
    /// getBoDaXianPointsVec with true. The box is named GUID + "_2D" when is2D is set and GUID +
    /// "_3D" otherwise, and either name is stored in _3DLoadingBoxDic.
    /// </summary>
    public IEnumerator CreateFloorLoadingBoxInBoDaXianFenQu(Products proDto, BoDaXianDto cBoDto, GameObject cBoObj, bool is2D = false)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateFloorLoadingBoxInBoDaXianFenQu  start", false);
        GameObject gaBox3D = null;

        List<Vector2> points = getBoDaXianPointsVec(cBoDto.BoDaXianPoints, true);
        Vector2 boxPosIn2D = ShareMethods.GetPointsCenter(points);
        Vector3 vecPoint = new Vector3(boxPosIn2D.x/ShareMethods.exceptNum, 0.01f, boxPosIn2D.y/ShareMethods.exceptNum);
        gaBox3D = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, vecPoint, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);
        if (is2D)
        {
            gaBox3D.name = cBoDto.GUID + "_2D";
        }
        else
        {
            gaBox3D.name = cBoDto.GUID + "_3D";
        }
        gaBox3D.transform.localScale = new Vector3(1, 1, 0.01f);

        BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();
        gaBox3DBox.size = new Vector3(1, 1, 0.01f);

        if (!loadingBoxs.ContainsKey(gaBox3D.name))
        {
            loadingBoxs.Add(gaBox3D.name, "bodaxianfenqu");
        }
        if (!_3DLoadingBoxDic.ContainsKey(gaBox3D.name))
        {
            _3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
        }

        if (!waitingLoadDic.ContainsKey(gaBox3D.name))
        {
            waitingLoadDic.Add(gaBox3D.name, proDto.ID);
        }

        // The texture is keyed by FloorTex.ProductTexURL, which ModificationFloorData set from the
        // product's FloorTexturedownloadURL. Without it, nothing is requested and the box stays.
        if (cBoDto.FloorTex != null && cBoDto.FloorTex.ProductTexURL != null)
        {
            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(cBoDto.FloorTex.ProductTexURL))
            {
                // A cached texture is applied directly, with a null download URL, inside this same
                // call.
                createFloorInBoDaXianFenQu(ShareMethods.shareMethods.textureAssetDic[cBoDto.FloorTex.ProductTexURL], cBoObj, proDto, null);
            }
            else
            {
                DownloadManage.downloadManage.downloadTestureAsset2(cBoDto.FloorTex.ProductTexURL, 0,null, 0, null, 0
                    , createFloorInBoDaXianFenQu, cBoObj, proDto);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateFloorLoadingBoxInBoDaXianFenQu  end", false);
        // All of the work above runs before this single yield, so StartCoroutine performs it in
        // the frame it is started.
        yield return 0;
        

    }

    /// <summary>
    /// Callback for region textures, from the cache or from downloadTestureAsset2. It clears the
    /// matching waiting entries and applies the texture to the region's 3D and 2D objects.
    /// </summary>
    public void createFloorInBoDaXianFenQu(Texture2D texture, GameObject cBoObj, Products proDto, string downloadURL)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createFloorInBoDaXianFenQu  start", false);
        // A missing region object or texture ends the wait for this product. Every waiting entry
        // that carries its ID is passed to downloadAssetEnd with the flag true; with a null proDto
        // nothing is cleared.
        if (cBoObj == null || texture==null)
        {
            if (proDto != null)
            {
                // The loop runs over a copy so that the enumeration stays valid if waitingLoadDic
                // changes while it runs.
                Dictionary<string, string> curWaitingList = new Dictionary<string, string>(waitingLoadDic);
                foreach (string deleteName in curWaitingList.Keys)
                {
                    if (curWaitingList[deleteName] == proDto.ID)
                    {
                        downloadAssetEnd(proDto, null, true, deleteName);
                    }
                }
                curWaitingList = null;
                proDto = null;
            }

            return;
        }

        // Without FurnitureInfo3D the region cannot be resolved, so the method returns and the
        // waiting entries remain.
        if (cBoObj.GetComponent<FurnitureInfo3D>() == null)
        {
            return;
        }
        // This is a snapshot, because entries are removed from waitingLoadDic inside the loop
        // below.
        Dictionary<string, string> cWaitingDic = new Dictionary<string, string>(waitingLoadDic);

        //判断是否是在异形空间中
        BoDaXianDto cBoDto =
                ShareMethods.GetBoDaXianDtoByGUID(
                    cBoObj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
        // The 2D and 3D region objects are found by GUID under their respective parents; either
        // may be missing and is then skipped.
        GameObject cbodaxian2DObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, cBoDto.GUID);
        GameObject cbodaxian3DObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, cBoDto.GUID);
        // The download-complete status is reported only in 3D mode; the texture is known to be
        // non-null at this point.
        if (texture != null && ShareMethods.is3D && proDto!=null)
        {
            CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
        }
        foreach (string waitingLoadBoxName in cWaitingDic.Keys)
        {
            // Only entries waiting on this product and named GUID + "_2D", GUID + "_3D" or the
            // bare GUID are handled. Other regions waiting on the same product keep their entries.
            if (cWaitingDic[waitingLoadBoxName] == proDto.ID)
            {
                if (waitingLoadBoxName==cBoDto.GUID+"_2D"||
                waitingLoadBoxName==cBoDto.GUID+"_3D"||
                waitingLoadBoxName == cBoDto.GUID
                    )
                {
                    // The entry name is passed to DownloadBoxExtensions.Destroy for
                    // waitingLoadDic, _3DLoadingBoxDic and loadingBoxs.
                    DownloadBoxExtensions.Destroy(waitingLoadDic, waitingLoadBoxName);
                    DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, waitingLoadBoxName);
                    DownloadBoxExtensions.Destroy(loadingBoxs, waitingLoadBoxName);
                    
                    {
                        //地板铺满
                        if (proDto.proSort == ProduceSortList.defaultDiBanID)
                        {
                            List<Vector2> points = new List<Vector2>() ;
                            if (cBoDto != null)
                            {
                                points =
                                    getBoDaXianPointsVec(cBoDto.BoDaXianPoints, true);
                            }

                            float realWidth = 0f, realHeight = 0f;
                            ChangeFloorMaterial.getFloorWidthAndHeight(cBoDto, out realWidth, out realHeight);
                            //3dmodel=================
                            if (cbodaxian3DObj != null)
                            {
                                // The 3D material is switched with the flag false before the
                                // texture is set; the mesh is then refreshed with the flag true.
                                ChangeFloorMaterial.changeFloorMaterial(cbodaxian3DObj, false);
                                cbodaxian3DObj.GetComponent<Renderer>().material.mainTexture = texture;
                                ShareMethods.Refresh3DFloorMesh(cbodaxian3DObj, realWidth, realHeight, true);
                            }
                            //2d model
                            if (cbodaxian2DObj != null)
                            {
                                ChangeFloorMaterial.changeFloorMaterial(cbodaxian2DObj, true);
                                cbodaxian2DObj.GetComponent<Renderer>().material.mainTexture = texture;
                                ShareMethods.Refresh2DFloorMesh(cbodaxian2DObj, realWidth, realHeight);
                            }

                        }
                        else if (proDto.proSort == ProduceSortList.defaultDiZhuanID) //地砖
                        {
                            // Tiles default to 600 by 600. A TexSize of exactly two '_'-separated
                            // parts overrides this, so "300_600" gives width 300 and height 600,
                            // while "600" keeps the defaults. A non-numeric part makes float.Parse
                            // throw.
                            float realWidth = 600f, realHeight = 600f;
                            if (cBoDto.FloorTex.TexSize != string.Empty &&
                                cBoDto.FloorTex.TexSize != null &&
                                cBoDto.FloorTex.TexSize.Split('_').Length == 2)
                            {
                                realWidth = float.Parse(cBoDto.FloorTex.TexSize.Split('_')[0]);
                                realHeight = float.Parse(cBoDto.FloorTex.TexSize.Split('_')[1]);
                            }
                            if (cbodaxian3DObj != null)
                            {
                                ChangeFloorMaterial.changeFloorMaterial(cbodaxian3DObj, false);
                                cbodaxian3DObj.GetComponent<Renderer>().material.mainTexture = texture;
                                // Here the 3D refresh flag is isNewAndProgram, where the
                                // defaultDiBanID branch always passes true.
                                ShareMethods.Refresh3DFloorMesh(cbodaxian3DObj, realWidth, realHeight, isNewAndProgram);
                            }
                            //2d model
                            if (cbodaxian2DObj != null)
                            {
                                // The 2D copy gets the same texture and tile size, with its
                                // material switched using the 2D flag.
                                ChangeFloorMaterial.changeFloorMaterial(cbodaxian2DObj, true);
                                cbodaxian2DObj.GetComponent<Renderer>().material.mainTexture = texture;
                                ShareMethods.Refresh2DFloorMesh(cbodaxian2DObj, realWidth, realHeight);
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createFloorInBoDaXianFenQu  end", false);
    }
}
