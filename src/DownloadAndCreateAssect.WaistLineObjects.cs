/*
 * Builds and refreshes the 3D trim objects and the zone objects above them, both for room walls
 * and for columns. The two RefulshYaoXian overloads choose which trims to rebuild (all matching
 * trims on one wall, or a single trim), copy the product's texture URL into the trim data, and
 * hand each trim to CreateYaoXianGObj. That method reuses or creates the trim and zone GameObjects
 * under GlobalObject.yaoXianParent, names them by GUID, attaches FurnitureInfo3D records, builds
 * meshes, and then either sets a plain color or registers the object against a texture URL so a
 * cached asset or a download callback finishes the material. CreateYaoXianGObjToZhuZi picks at
 * most two trims on a column by floor margin and derives each zone's height from the column
 * height. CreateYaoXianMeshToZhuZi then builds the vertex lists for both objects from the column's
 * four side meshes.
 */
using System;
using System.Collections.Generic;



using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    #region 踢脚线
    /// <summary>
    /// 刷新所有墙上的踢脚线
    /// </summary>
    public void RefulshYaoXian(RoomWallDto cWall, bool isDownloadTex = true)
    {
        // Rebuilds every trim on the wall whose DeleteStatus is 0 and whose side ("a" or "b") is
        // selected. A null wall, a null list or an empty list only writes the two log lines.
        ShareMethods.shareMethods.AddLogStrMessage("RefulshYaoXian begin", false);
        if (cWall != null && cWall.YaoXianList != null && cWall.YaoXianList.Count > 0)
        {
            for (int i = 0; i < cWall.YaoXianList.Count; i++)
            {
                YaoXianDto _yaoXianDto = cWall.YaoXianList[i];
                if (_yaoXianDto != null && _yaoXianDto.DeleteStatus == 0)
                {
                    bool isThisRoomA = false;
                    bool isThisRoomB = false;
                    // When a room is clicked, a side is selected when the GUID of the room on that
                    // side of the wall occurs inside currentClickRoomGUID. Contains is a substring
                    // test, so the field may hold several GUIDs at once.
                    if (ShareMethods.currentClickRoomGUID != string.Empty)
                    {
						RoomDto aRoomDto = null;
						RoomDto bRoomDto = null;
						ShareMethods.Get2DWallMeshInRoom(cWall, out aRoomDto, out bRoomDto);
						if (aRoomDto!=null && ShareMethods.currentClickRoomGUID.Contains (aRoomDto.gUID))
                        {
                            isThisRoomA = true;
                        }
						if (bRoomDto!=null && ShareMethods.currentClickRoomGUID.Contains (bRoomDto.gUID))
                        {
                            isThisRoomB = true;
                        }
                    }
                    else
                    {
                        // With no clicked room, each trim selects its own side only in HomeMode.
                        // In any other mode both flags stay false and nothing on this wall is
                        // rebuilt.
                        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                        {
                            if (_yaoXianDto.WallMeshName.ToLower() == "a")
                            {
                                isThisRoomA = true;
                            }
                            if (_yaoXianDto.WallMeshName.ToLower() == "b")
                            {
                                isThisRoomB = true;
                            }
                        }
                    }
                    // The name is lowercased, so "A" matches too. A trim passes at most one of the
                    // two blocks, because its WallMeshName cannot equal both "a" and "b".
                    if (!string.IsNullOrEmpty(_yaoXianDto.WallMeshName) &&_yaoXianDto.WallMeshName.ToLower() == "a" && isThisRoomA)
                    {
						// These lookups use the same names CreateYaoXianGObj gives its objects
						// (the trim GUID and the WallTex GUID). Existing objects are therefore
						// rebuilt in place, and a null result makes CreateYaoXianGObj create a new
						// one.
						GameObject furnitureTemp = ShareMethods.GetProduct3DGObj(_yaoXianDto.GUID);
						GameObject fenQuTemp = ShareMethods.GetProduct3DGObj(_yaoXianDto.WallTex.GUID);
						// The URL is written back before the call because CreateYaoXianGObj reads
						// YaoXianTex.ProductTexURL to decide between downloading a texture and
						// applying a plain color.
						Products dto = CSencesController.Instance.fnGetProducts(_yaoXianDto.YaoXianTex.ProductID,null,null);
						_yaoXianDto.YaoXianTex.ProductTexURL = dto.FloorTexturedownloadURL;
						CreateYaoXianGObj(cWall,_yaoXianDto,dto,furnitureTemp,fenQuTemp,false,isDownloadTex);
                    }
                    // Same steps as side "a", but gated by the flag for the room on side "b".
                    if (!string.IsNullOrEmpty(_yaoXianDto.WallMeshName) && _yaoXianDto.WallMeshName.ToLower() == "b" && isThisRoomB)
                    {
						GameObject furnitureTemp = ShareMethods.GetProduct3DGObj(_yaoXianDto.GUID);
						GameObject fenQuTemp = ShareMethods.GetProduct3DGObj(_yaoXianDto.WallTex.GUID);
						Products dto = CSencesController.Instance.fnGetProducts(_yaoXianDto.YaoXianTex.ProductID,null,null);
						_yaoXianDto.YaoXianTex.ProductTexURL = dto.FloorTexturedownloadURL;
						CreateYaoXianGObj(cWall,_yaoXianDto,dto,furnitureTemp,fenQuTemp,false,isDownloadTex);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("RefulshYaoXian end", false);
    }

    /// <summary>
    /// 刷新单条踢脚线
    /// </summary>
    public void RefulshYaoXian(YaoXianDto cYaoXianDto, bool isDownloadTex = true)
    {
        // Rebuilds one trim without any room or side filtering and without checking DeleteStatus.
        // The wall is found through the trim's WallGUID.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshYaoXian start", false);

		RoomWallDto cWall = ShareMethods.GetWallDataByGUID (cYaoXianDto.WallGUID);
        GameObject furnitureTemp = ShareMethods.GetProduct3DGObj(cYaoXianDto.GUID);
        GameObject fenQuTemp = ShareMethods.GetProduct3DGObj(cYaoXianDto.WallTex.GUID);
        Products dto = CSencesController.Instance.fnGetProducts(cYaoXianDto.YaoXianTex.ProductID,null,null);
        cYaoXianDto.YaoXianTex.ProductTexURL = dto.FloorTexturedownloadURL;
		CreateYaoXianGObj(cWall,cYaoXianDto,dto,furnitureTemp,fenQuTemp,false,isDownloadTex);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshYaoXian end", false);
    }

    /// <summary>
    /// 创建墙上的踢脚线
    /// </summary>
	public GameObject CreateYaoXianGObj(RoomWallDto _wallDto,YaoXianDto yaoXianDto, Products proDto, GameObject yaoxianGObj,GameObject fenQuGObj,bool isCreateAllWall,bool isDownloadTex)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObj begin", false);
        // This is the wall's room, used only for the room height in ximianScale below.
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(_wallDto.RoomDtoGuid);
        bool isNewCreate = false;
        // isNewCreate is true only when no trim object was passed in. It decides whether the
        // FurnitureInfo3D records are added to CHouse3D.FurnitureInfoList, so a rebuild does not
        // add duplicates. It also decides whether the zone UVs and the window and door wall meshes
        // are rebuilt at the end.
        if (yaoxianGObj == null)
        {
            yaoxianGObj = new GameObject();
            isNewCreate = true;
        }
        // Naming the object by its GUID is what lets the GetSubGameObjectBySubName lookups under
        // yaoXianParent in this file find it again on later rebuilds.
        yaoxianGObj.transform.parent = GlobalObject.yaoXianParent.transform;
        yaoxianGObj.name = yaoXianDto.GUID;
        FurnitureInfo3D info = null;
        // An existing FurnitureInfo3D is reused and its fields are overwritten, so a rebuilt
        // object keeps a single info component.
        if (yaoxianGObj.GetComponent<FurnitureInfo3D>() != null)
        {
            info = yaoxianGObj.GetComponent<FurnitureInfo3D>();
        }
        else
        {
            info = yaoxianGObj.AddComponent<FurnitureInfo3D>();
        }
        info.myProGUID = yaoXianDto.GUID;
        info.furniture = yaoxianGObj;
        info.dtoParms = proDto;
        info.yaoXianDto = yaoXianDto;
        if (isNewCreate)
        {
            CHouse3D.FurnitureInfoList.Add(info);
        }
        yaoxianGObj.tag = "yaoxian";
        float sheight = 0.008f;
        RoomDto yroomDto = ShareMethods.GetRoomDtoDataByGUID(yaoXianDto.RoomGUID);
        bool isExistHigh = false;
        float fqHei=0.008f;
        GameObject prewallthinMesh = null;
        if (yroomDto != null)
        {
			List<YaoXianDto> yaoXianDtoList = ShareMethods.ReturnCurWallYaoXianNum (null, _wallDto, yroomDto.gUID);
            foreach (YaoXianDto ydto in yaoXianDtoList)
            {
                if (ydto == null || ydto.DeleteStatus == 1) continue;
                if (ydto.GUID == yaoXianDto.GUID) continue;
                isExistHigh = true;
                if (ydto.MarginFloor > yaoXianDto.MarginFloor)
                {
                    prewallthinMesh = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, ydto.GUID);
                    sheight -= 0.003f;
                    fqHei -= 0.005f;
                }
                else
                {
                    prewallthinMesh = yaoxianGObj;
                    sheight += 0.003f;
                    fqHei -= 0.006f;
                }
            }
        }
        if (!isExistHigh)
        {
            fqHei -= 0.003f;
            prewallthinMesh = yaoxianGObj;
        }
        // The trim mesh is built with an offset of 0.001f and the zone flag set to false. The zone
        // mesh at the end uses 0 and true.
        CreateYaoXianOrFenQuMesh (yaoXianDto,yaoxianGObj,_wallDto,0.001f,false);
        // When isDownloadTex is false, only the meshes are rebuilt and the current materials are
        // left as they are.
        if(isDownloadTex){
            if (yaoXianDto.YaoXianTex != null && yaoXianDto.YaoXianTex.ProductTexURL != null && yaoXianDto.YaoXianTex.ProductTexURL != string.Empty && yaoXianDto.YaoXianTex.ProductTexURL.Length > 0)
            {
                // If the URL is already known, the object only joins that URL's list. The texture
                // is applied at once only when textureAssetDic already holds the asset. An unknown
                // URL is registered and a download is started, with DownLoadWallTextureCallBacks
                // as the callback.
                if (downLoadWallTextureGObjs.ContainsKey(yaoXianDto.YaoXianTex.ProductTexURL))
                {
                    addDownloadWallTextureGobj(yaoXianDto.YaoXianTex.ProductTexURL,yaoxianGObj);
                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(yaoXianDto.YaoXianTex.ProductTexURL))
                    {
                        DownLoadWallTextureCallBacks(ShareMethods.shareMethods.textureAssetDic[yaoXianDto.YaoXianTex.ProductTexURL], yaoxianGObj, proDto, yaoXianDto.YaoXianTex.ProductTexURL);
                    }
                }
                else
                {
                    addDownloadWallTextureGobj(yaoXianDto.YaoXianTex.ProductTexURL,yaoxianGObj);
                    DownloadManage.downloadManage.downloadTestureAsset2(yaoXianDto.YaoXianTex.ProductTexURL, 0, null, 0, null, 0, DownLoadWallTextureCallBacks, yaoxianGObj, proDto);
                }
            }
            else if (yaoXianDto.YaoXianTex.TexColor != null && yaoXianDto.YaoXianTex.TexColor != string.Empty)
            {
                // TexColor holds "r_g_b" in the 0–1 range. For example, "0.5_0.2_1" becomes
                // Color(0.5, 0.2, 1) with alpha 1. The string needs at least three parts.
                string[] colorStrArr = yaoXianDto.YaoXianTex.TexColor.Split('_');
                yaoxianGObj.GetComponent<Renderer>().material.color = new Color(float.Parse(colorStrArr[0]),float.Parse(colorStrArr[1]),float.Parse(colorStrArr[2]));
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObj fenQuGObj", false);
        // The zone object is reused when one was passed in. It is named by its WallTex GUID, the
        // same key RefulshYaoXian and the custom-image loop below use to find it.
        if (fenQuGObj == null)
        {
            fenQuGObj = new GameObject();
        }
        fenQuGObj.transform.parent = GlobalObject.yaoXianParent.transform;
        fenQuGObj.name = yaoXianDto.WallTex.GUID;
        fenQuGObj.tag = "yaoxianfenqu";
        FurnitureInfo3D info1 = null;
        // For an existing trim, the zone object's FurnitureInfo3D is reused, or added when
        // missing.
        if (isNewCreate)
        {
            info1 = fenQuGObj.AddComponent<FurnitureInfo3D>();
        }
        else
        {
            info1 = fenQuGObj.GetComponent<FurnitureInfo3D>();
            if (info1 == null)
            {
                info1 = fenQuGObj.AddComponent<FurnitureInfo3D>();
            }
        }
        info1.myProGUID = yaoXianDto.WallTex.GUID;
        info1.furniture = fenQuGObj;
        info1.yaoXianDto = yaoXianDto;
        if (isNewCreate)
        {
            CHouse3D.FurnitureInfoList.Add(info1);
        }
        ShareMethods.shareMethods.AddLogStrMessage ("CreateYaoXianGObj fenQuGObj Mesh", false);
        float wallthinMeshScaleYNum = sheight - 0.001f;
        // The default zone extent runs from the trim's margin up to the room height. Only
        // MarginFloor is divided by exceptNum and furnitureScale, because division binds tighter
        // than subtraction. For example, a room height of 2.8 with a scaled margin of 0.5 gives
        // 2.3.
        float ximianScale = (float)(ShareMethods.returnRoomHeight(roomDto) - yaoXianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale);
        foreach (YaoXianDto ydto2 in _wallDto.YaoXianList)
        {
            if (ydto2 == null || ydto2.DeleteStatus == 1) continue;
            if (yaoXianDto.WallMeshName.ToLower() == ydto2.WallMeshName.ToLower())
            {
                if (ydto2.GUID != yaoXianDto.GUID && ydto2.MarginFloor < yaoXianDto.MarginFloor)
                {
                    GameObject lowerFenQuGObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, ydto2.WallTex.GUID);
                    if (lowerFenQuGObj != null)
                    {
                        CreateYaoXianOrFenQuMesh (ydto2,lowerFenQuGObj,_wallDto,0,true);
                        if (isDownloadTex)
                        {
                            // A plain color is used only when TexColor is set, is not white
                            // "1.000000_1.000000_1.000000", and ProductID is "0". White or
                            // product-backed zones fall through to the URL branch.
                            if (ydto2.WallTex.TexColor != null && ydto2.WallTex.TexColor != string.Empty && ydto2.WallTex.TexColor != "1.000000_1.000000_1.000000" && ydto2.WallTex.ProductID == "0")
                            {
                                string[] colorStrArr = ydto2.WallTex.TexColor.Split('_');
                                lowerFenQuGObj.GetComponent<Renderer>().material.color = new Color(float.Parse(colorStrArr[0]),float.Parse(colorStrArr[1]),float.Parse(colorStrArr[2]));
                            }
                            else if (ydto2.WallTex != null && ydto2.WallTex.ProductTexURL != null && ydto2.WallTex.ProductTexURL != string.Empty)
                            {
                                // The literal URL "default" skips any download and passes null
                                // texture and product to setYaoXianFenQuTexture.
                                if (ydto2.WallTex.ProductTexURL == "default")
                                {
                                    setYaoXianFenQuTexture(null, lowerFenQuGObj, null, null);
                                }
                                else
                                {
                                    // Any other URL is replaced with the product's
                                    // FloorTexturedownloadURL and always downloaded. Unlike the
                                    // trim texture above, the cache is not checked first.
                                    Products lowerDto = CSencesController.Instance.fnGetProducts(ydto2.WallTex.ProductID,null,null);
                                    ydto2.WallTex.ProductTexURL = lowerDto.FloorTexturedownloadURL;
                                    addDownloadWallTextureGobj(ydto2.WallTex.ProductTexURL,lowerFenQuGObj);
                                    DownloadManage.downloadManage.downloadTestureAsset2(ydto2.WallTex.ProductTexURL, 0, null, 0, null, 0, setYaoXianFenQuTexture, lowerFenQuGObj, lowerDto);
                                }
                            }
                        }
                        // Size and offset are applied only when set. The angle is applied every
                        // time, so an empty TexAngle still sends "2_".
                        if (!string.IsNullOrEmpty(ydto2.WallTex.TexSize))
                        {
                            ShareMethods.SetUVMeshChange_Size(lowerFenQuGObj, "1_" + ydto2.WallTex.TexSize, false);
                        }
                        if (!string.IsNullOrEmpty(ydto2.WallTex.TexOffset))
                        {
                            ShareMethods.SetUVMeshChange_Offset(lowerFenQuGObj, "0_" + ydto2.WallTex.TexOffset, false);
                        }
                        ShareMethods.SetUVMeshChange_Angle(lowerFenQuGObj, "2_" + ydto2.WallTex.TexAngle);
                    }
                }
                // Each higher sibling overwrites ximianScale with the gap between the two margins.
                // For example, margins of 100 and 900 give 800/exceptNum/furnitureScale. With
                // several higher trims, the last one in YaoXianList order decides the value.
                if (ydto2.GUID != yaoXianDto.GUID && ydto2.MarginFloor > yaoXianDto.MarginFloor)
                {
                    ximianScale = (float)(ydto2.MarginFloor - yaoXianDto.MarginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                }
            }
        }
        // This trim's zone mesh is built after the lower siblings, using ximianScale as it stands
        // after the loop.
        CreateYaoXianOrFenQuMesh (yaoXianDto,fenQuGObj,_wallDto,0,true);
        // isDownLoadtex is set only when a zone texture download is started below. It chooses the
        // UV refresh path for new objects.
        bool isDownLoadtex = false;
        if (isDownloadTex)
        {
            // This uses the same color, "default" and download rules as the lower zones in the
            // loop.
            if (yaoXianDto.WallTex.TexColor != null && yaoXianDto.WallTex.TexColor != string.Empty && yaoXianDto.WallTex.TexColor != "1.000000_1.000000_1.000000" && yaoXianDto.WallTex.ProductID == "0")
            {
                string[] colorStrArr = yaoXianDto.WallTex.TexColor.Split('_');
                fenQuGObj.GetComponent<Renderer>().material.color = new Color(float.Parse(colorStrArr[0]),float.Parse(colorStrArr[1]),float.Parse(colorStrArr[2]));
            }
            else if (yaoXianDto.WallTex != null && yaoXianDto.WallTex.ProductTexURL != null && yaoXianDto.WallTex.ProductTexURL != string.Empty)
            {
                if (yaoXianDto.WallTex.ProductTexURL == "default")
                {
                    setYaoXianFenQuTexture(null, fenQuGObj, null, null);
                }
                else
                {
                    Products fenQuDto = CSencesController.Instance.fnGetProducts(yaoXianDto.WallTex.ProductID,null,null);
                    yaoXianDto.WallTex.ProductTexURL = fenQuDto.FloorTexturedownloadURL;
                    addDownloadWallTextureGobj(yaoXianDto.WallTex.ProductTexURL,fenQuGObj);
                    DownloadManage.downloadManage.downloadTestureAsset2(yaoXianDto.WallTex.ProductTexURL, 0, null, 0, null, 0, setYaoXianFenQuTexture, fenQuGObj, fenQuDto);
                    isDownLoadtex = true;
                }
            }
        }
        //将墙体刷新一下，这样才能将窗户处的墙体上的面片去除
        if (ShareMethods.is3D)
        {
            CHouse3D.cHouse3D.RefulshWall (false);
        }
        // Only a newly created trim gets its zone UVs fitted and the window and door wall meshes
        // recreated for this wall.
        if (isNewCreate)
        {
            ShareMethods.shareMethods.AddLogStrMessage ("CreateYaoXianOrFenQuMesh isNewCreate", false);
            // After a zone download on a new object (and when isNewAndProgram is false), UVs are
            // fitted from TexSize "w_h" and the optional TexOffset "x_y". For example, "600_300"
            // with "10_0" gives size 600×300 and offset (10, 0). TexSize must hold two parts here.
            if (isDownLoadtex && !isNewAndProgram)
            {
                string[] size = yaoXianDto.WallTex.TexSize.Split ('_');
                float offsetX = 0;
                float offsetY = 0;
                if (!string.IsNullOrEmpty (yaoXianDto.WallTex.TexOffset)) {
                    string[] offset = yaoXianDto.WallTex.TexOffset.Split ('_');
                    offsetX = float.Parse (offset [0]);
                    offsetY = float.Parse (offset [1]);
                }
                ShareMethods.AccordingLengWidthRefreshMesh (fenQuGObj,
                    (float)Convert.ToDouble (size [0]),
                    (float)Convert.ToDouble (size [1]), 
                    ximianScale,
                    offsetX,offsetY);
            }
            else
            {
                // Otherwise the mesh is refreshed from whatever mainTexture the zone's material
                // holds at this moment, together with ximianScale.
                ShareMethods.Refresh3DWallMesh (fenQuGObj,
                    fenQuGObj.GetComponent<Renderer> ().material.mainTexture,
                    ximianScale,
                    isNewAndProgram, 
                    proDto);
            }
            CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(_wallDto);
        }
        //将这个面上的自定义贴片也加载到不同的墙面上（撤销墙面定制会把面上的硬装模型删掉，因而自定义贴片也要在面上重新刷新出来）
        foreach (HouseUsedCustomImage dto in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (dto.State == 1) continue;
            if (dto.WallGUID == fenQuGObj.name)
            {
                StartCoroutine (CHouse3D_DragObject.current.CreateCustomImageTo3D (dto, true, false));
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObj end", false);
        // Only the trim object is returned. The zone object is reached through its WallTex GUID
        // name.
        return yaoxianGObj;
    }

    /// <summary>
    /// 创建柱子上的踢脚线
    /// </summary>
    public List<string> CreateYaoXianGObjToZhuZi(RoomProductDto zhuZiRoomPro)
    {
        // Returns the names (trim GUIDs) of at most two trim objects built on the column. It
        // returns null when the column data or its 3D object is missing, or when the column has no
        // trims.
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObjToZhuZi begin", false);
        if (zhuZiRoomPro == null) return null;
        GameObject zhuZiGObj = ShareMethods.GetProduct3DGObj(zhuZiRoomPro.gUID);
        if (zhuZiGObj == null) return null;
        if (zhuZiRoomPro.zhuZiYaoXianList == null || zhuZiRoomPro.zhuZiYaoXianList.Count == 0) return null;
        List<string> names = new List<string>();
        YaoXianDto yaoXianDto1 = null;
        YaoXianDto yaoXianDto2 = null;
        Products productProDto1 = null;
        Products fenQuProDto1 = null;
        Products productProDto2 = null;
        Products fenQuProDto2 = null;
        // yaoXianDto1 ends as the lowest margin. yaoXianDto2 ends as the last trim seen that is
        // not the lowest, or the old lowest when a new lowest replaces it. For example, margins
        // [300, 100, 200] give 1 = 100 and 2 = 200. A tie with the current lowest goes to
        // yaoXianDto2.
        foreach (YaoXianDto ydto in zhuZiRoomPro.zhuZiYaoXianList)
        {
            if (yaoXianDto1 == null)
            {
                yaoXianDto1 = ydto;
            }else if (yaoXianDto1.MarginFloor > ydto.MarginFloor)
            {
                yaoXianDto2 = yaoXianDto1;
                yaoXianDto1 = ydto;
            }else{
                yaoXianDto2 = ydto;
            }
        }
        if (yaoXianDto1 != null)
        {
            // A zone product is looked up only when WallTex carries a ProductID. Otherwise
            // fenQuProDto stays null and the zone keeps its existing URL.
            productProDto1 = CSencesController.Instance.fnGetProducts(yaoXianDto1.YaoXianTex.ProductID,null,null);
            if (yaoXianDto1.WallTex != null && !string.IsNullOrEmpty (yaoXianDto1.WallTex.ProductID)) {
                fenQuProDto1 = CSencesController.Instance.fnGetProducts (yaoXianDto1.WallTex.ProductID, null, null);
            }
        }
        if (yaoXianDto2 != null)
        {
            productProDto2 = CSencesController.Instance.fnGetProducts(yaoXianDto2.YaoXianTex.ProductID,null,null);
            if (yaoXianDto2.WallTex != null && !string.IsNullOrEmpty (yaoXianDto2.WallTex.ProductID)) {
                fenQuProDto2 = CSencesController.Instance.fnGetProducts (yaoXianDto2.WallTex.ProductID, null, null);
            }
        }
        // realSize is "_"-separated and its third part is the column height. For example,
        // "400_400_2800" gives 2800. The height is compared directly with MarginFloor.
        float hei = float.Parse(zhuZiRoomPro.realSize.Split('_')[2]);//柱子高度
        ShareMethods.shareMethods.AddLogStrMessage ("CreateYaoXianGObjToZhuZi getZhuZiMian", false);
        if (yaoXianDto1 != null)
        {
            // The first zone spans from the lowest trim to the column top, or up to the second
            // trim when there is one. For example, height 2800 with margins 100 and 900 gives 0.8,
            // and with the lower trim alone 2.7. The column's top-trim height is deducted only
            // when there is no second trim. A margin above the column height is clamped to 0.01.
            float friScaleY = (hei - (float)yaoXianDto1.MarginFloor) / 1000;//第一块主模型厚度
            if (yaoXianDto2 != null)
            {
                friScaleY = ((float)yaoXianDto2.MarginFloor - (float)yaoXianDto1.MarginFloor) / 1000;//第一块主模型厚度
            }
            if(yaoXianDto2 == null && !string.IsNullOrEmpty(zhuZiRoomPro.zhuZiDingXianID) && zhuZiRoomPro.zhuZiDingXianHeight > 0)
            {
                friScaleY -= zhuZiRoomPro.zhuZiDingXianHeight / ShareMethods.exceptNum;
            }
            if (yaoXianDto1.MarginFloor > hei)
            {
                friScaleY = 0.01f;
            }
            if (yaoXianDto1.YaoXianTex != null && productProDto1 != null)
            {
                yaoXianDto1.YaoXianTex.ProductTexURL = productProDto1.FloorTexturedownloadURL;
            }
            if (yaoXianDto1.WallTex != null && fenQuProDto1 != null)
            {
                yaoXianDto1.WallTex.ProductTexURL = fenQuProDto1.FloorTexturedownloadURL;
            }
            // The URLs are written into the trim data before the build because
            // CreateYaoXianMeshToZhuZi reads ProductTexURL to choose between downloading and
            // coloring.
            GameObject compentObj = CreateYaoXianMeshToZhuZi(zhuZiRoomPro,yaoXianDto1,friScaleY,productProDto1,fenQuProDto1,zhuZiGObj);
            if (compentObj != null)
            {
                names.Add(compentObj.name);
            }
        }
        if (yaoXianDto2 != null)
        {
            // The second zone always runs to the column top, minus the column's top-trim height
            // when one is set, with the same 0.01 clamp.
            float friScaleY = (hei - (float)yaoXianDto2.MarginFloor) / 1000;//第二块主模型厚度
			if(!string.IsNullOrEmpty(zhuZiRoomPro.zhuZiDingXianID) && zhuZiRoomPro.zhuZiDingXianHeight > 0)
			{
				friScaleY -= zhuZiRoomPro.zhuZiDingXianHeight / ShareMethods.exceptNum;
			}
			if (yaoXianDto2.MarginFloor > hei)
            {
                friScaleY = 0.01f;
            }
            if (yaoXianDto2.YaoXianTex != null && productProDto2 != null)
            {
                yaoXianDto2.YaoXianTex.ProductTexURL = productProDto2.FloorTexturedownloadURL;
            }
            if (yaoXianDto2.WallTex != null && fenQuProDto2 != null)
            {
                yaoXianDto2.WallTex.ProductTexURL = fenQuProDto2.FloorTexturedownloadURL;
            }
            GameObject compentObj = CreateYaoXianMeshToZhuZi(zhuZiRoomPro,yaoXianDto2,friScaleY,productProDto2,fenQuProDto2,zhuZiGObj);
            if (compentObj != null)
            {
                names.Add(compentObj.name);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObjToZhuZi end", false);
        return names;
    }

    /// <summary>
    /// 创建踢脚线模型并添加到柱子模型上
    /// </summary>
	GameObject CreateYaoXianMeshToZhuZi(RoomProductDto zhuZiProDto,YaoXianDto yaoXianDto,float fenQuHeight,Products yaoXianPro,Products fenQuPro,GameObject zhuZiGObj)
    {
        // Builds a trim ring and a zone ring around the column, from its outline, at heights taken
        // from the trim data. It reuses the objects found by GUID under yaoXianParent.
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianMeshToZhuZi begin", false);
        List<Vector3> outLinePoints = new List<Vector3>();
        GameObject zhuziGobj = zhuZiGObj.transform.GetChild(0).gameObject;
        for(int i = 0;i < 4;i++)
        {
            // Each side mesh "Furniture01" to "Furniture04" is detached, its vertex 0 is read in
            // world space, and it is then reparented to the same inner object, so the hierarchy
            // ends unchanged. Points are scaled by 1000.
            GameObject meshObj = ShareMethods.GetSubGameObjectBySubName(zhuziGobj,"Furniture0"+(i + 1));
            meshObj.transform.parent = null;
            MeshFilter meshFilter = meshObj.GetComponent<MeshFilter>();
            Mesh wallmesh = meshFilter.mesh;
            Vector3 tempV3 = meshObj.transform.TransformPoint(wallmesh.vertices[0]);
            if (i == 2)
            {
                // Inserting the third point at index 1 reorders the sides. After the loop the list
                // is [p0, p2, p1, p3].
                outLinePoints.Insert(1, tempV3 * 1000);
            }
            else
            {
                outLinePoints.Add(tempV3 * 1000);
            }
            meshObj.transform.parent = zhuziGobj.transform;
        }

        List<Vector3> outLineKuoZhanPoints = ShareMethods.shareMethods.kuoZhanV3 (outLinePoints,4);
        List<Vector3> yaoXianVerList = new List<Vector3> ();
        List<Vector3> fenQuVerList = new List<Vector3> ();
        // The trim's bottom and its width use the same scaling, MarginFloor or Width divided by
        // exceptNum and furnitureScale. fenQuHeight arrives already divided by 1000 from the
        // caller.
        float yaoXianZuiDiBianTempScaleY = (float)yaoXianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;//2d转3d的倍数
        float yaoXian_WidthTempScaleY = (float)yaoXianDto.Width / ShareMethods.exceptNum / ShareMethods.furnitureScale;//2d转3d的倍数
        // The loop walks the outline backwards and pairs each point with the previous one,
        // wrapping index 0 to the last. Each edge adds four vertices per list: the trim from its
        // bottom to its top, and the zone from the trim top to margin plus fenQuHeight. Four
        // points give 16 vertices per list.
        for(int i = outLineKuoZhanPoints.Count - 1;i >= 0 ;i--)
        {
            // Dividing by 1000 undoes the scaling applied when the outline points were collected.
            Vector3 tempV3 = outLineKuoZhanPoints [i] / 1000;
            yaoXianVerList.Add (new Vector3(tempV3.x,yaoXianZuiDiBianTempScaleY,tempV3.z));
            yaoXianVerList.Add (new Vector3(tempV3.x,yaoXianZuiDiBianTempScaleY + yaoXian_WidthTempScaleY,tempV3.z));

            fenQuVerList.Add (new Vector3(tempV3.x,yaoXianZuiDiBianTempScaleY + yaoXian_WidthTempScaleY,tempV3.z));
            fenQuVerList.Add (new Vector3(tempV3.x,yaoXianZuiDiBianTempScaleY + fenQuHeight,tempV3.z));

            Vector3 tempV32 = Vector3.zero;
            if (i == 0) {
                tempV32 = outLineKuoZhanPoints [outLineKuoZhanPoints.Count - 1] / 1000;
            } else {
                tempV32 = outLineKuoZhanPoints [i - 1] / 1000;
            }

            yaoXianVerList.Add (new Vector3(tempV32.x,yaoXianZuiDiBianTempScaleY,tempV32.z));
            yaoXianVerList.Add (new Vector3(tempV32.x,yaoXianZuiDiBianTempScaleY + yaoXian_WidthTempScaleY,tempV32.z));

            fenQuVerList.Add (new Vector3(tempV32.x,yaoXianZuiDiBianTempScaleY + yaoXian_WidthTempScaleY,tempV32.z));
            fenQuVerList.Add (new Vector3(tempV32.x,yaoXianZuiDiBianTempScaleY + fenQuHeight,tempV32.z));
        }
        // isNewCreate reflects only whether the trim object already existed, yet it also decides
        // whether the zone's info record is added to FurnitureInfoList.
        bool isNewCreate = false;
        GameObject yaoxianGObj = ShareMethods.GetSubGameObjectBySubName (GlobalObject.yaoXianParent, yaoXianDto.GUID);
        if (yaoxianGObj == null)
        {
            yaoxianGObj = new GameObject ();
            isNewCreate = true;
        }
        yaoxianGObj.transform.parent = GlobalObject.yaoXianParent.transform;
        yaoxianGObj.name = yaoXianDto.GUID;
        FurnitureInfo3D info = null;
        if (yaoxianGObj.GetComponent<FurnitureInfo3D>() != null)
        {
            info = yaoxianGObj.GetComponent<FurnitureInfo3D>();
        }
        else
        {
            info = yaoxianGObj.AddComponent<FurnitureInfo3D>();
        }
        info.myProGUID = yaoXianDto.GUID;
        info.furniture = yaoxianGObj;
        info.dtoParms = yaoXianPro;
        // Both the trim and the zone record the column object as parentWall.
        info.parentWall = ShareMethods.GetProduct3DGObj(zhuZiProDto.gUID);
        info.yaoXianDto = yaoXianDto;
        if (isNewCreate)
        {
            CHouse3D.FurnitureInfoList.Add(info);
        }
        yaoxianGObj.tag = "yaoxian";
        CreateYaoXianOrFenQuMeshOnZhuZi (yaoXianDto,yaoxianGObj,zhuZiProDto,false,0,yaoXianVerList);
        // This follows the same cache-or-download flow as walls, but it has no isDownloadTex
        // switch, so the material step always runs.
        if (yaoXianDto.YaoXianTex != null && yaoXianDto.YaoXianTex.ProductTexURL != null && yaoXianDto.YaoXianTex.ProductTexURL != string.Empty && yaoXianDto.YaoXianTex.ProductTexURL.Length > 0)
        {
            if (downLoadWallTextureGObjs.ContainsKey(yaoXianDto.YaoXianTex.ProductTexURL))
            {
                addDownloadWallTextureGobj(yaoXianDto.YaoXianTex.ProductTexURL,yaoxianGObj);
                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(yaoXianDto.YaoXianTex.ProductTexURL))
                {
                    DownLoadWallTextureCallBacks(ShareMethods.shareMethods.textureAssetDic[yaoXianDto.YaoXianTex.ProductTexURL], yaoxianGObj, yaoXianPro, yaoXianDto.YaoXianTex.ProductTexURL);
                }
            }
            else
            {
                addDownloadWallTextureGobj(yaoXianDto.YaoXianTex.ProductTexURL,yaoxianGObj);
                DownloadManage.downloadManage.downloadTestureAsset2(yaoXianDto.YaoXianTex.ProductTexURL, 0, null, 0, null, 0, DownLoadWallTextureCallBacks, yaoxianGObj, yaoXianPro);
            }
        }
        else if (yaoXianDto.YaoXianTex.TexColor != null && yaoXianDto.YaoXianTex.TexColor != string.Empty)
        {
            string[] colorStrArr = yaoXianDto.YaoXianTex.TexColor.Split('_');
            yaoxianGObj.GetComponent<Renderer>().material.color = new Color(float.Parse(colorStrArr[0]),float.Parse(colorStrArr[1]),float.Parse(colorStrArr[2]));
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObj fenQuGObj", false);
        // The zone object is reused by its WallTex GUID name, or created when absent.
        GameObject fenQuGObj = ShareMethods.GetSubGameObjectBySubName (GlobalObject.yaoXianParent, yaoXianDto.WallTex.GUID);
        if (fenQuGObj == null)
        {
            fenQuGObj = new GameObject ();
        }
        fenQuGObj.transform.parent = GlobalObject.yaoXianParent.transform;
        fenQuGObj.name = yaoXianDto.WallTex.GUID;
        fenQuGObj.tag = "yaoxianfenqu";
        FurnitureInfo3D info1 = fenQuGObj.GetComponent<FurnitureInfo3D>();
        if (info1 == null) {
            info1 = fenQuGObj.AddComponent<FurnitureInfo3D> ();
        }
        info1.myProGUID = yaoXianDto.WallTex.GUID;
        info1.furniture = fenQuGObj;
        info1.yaoXianDto = yaoXianDto;
        info1.parentWall = ShareMethods.GetProduct3DGObj(zhuZiProDto.gUID);
        if (isNewCreate)
        {
            CHouse3D.FurnitureInfoList.Add(info1);
        }

        ShareMethods.shareMethods.AddLogStrMessage ("CreateYaoXianGObj fenQuGObj Mesh", false);
        CreateYaoXianOrFenQuMeshOnZhuZi (yaoXianDto, fenQuGObj, zhuZiProDto, true, fenQuHeight, fenQuVerList);
        // The color rule matches the walls: set, non-white, and ProductID "0". For columns,
        // "default" also applies the wall default material before the texture callback.
        if (yaoXianDto.WallTex.TexColor != null && yaoXianDto.WallTex.TexColor != string.Empty && yaoXianDto.WallTex.TexColor != "1.000000_1.000000_1.000000" && yaoXianDto.WallTex.ProductID == "0")
        {
            string[] colorStrArr = yaoXianDto.WallTex.TexColor.Split('_');
            fenQuGObj.GetComponent<Renderer>().material.color = new Color(float.Parse(colorStrArr[0]),float.Parse(colorStrArr[1]),float.Parse(colorStrArr[2]));
        }
        else if (yaoXianDto.WallTex != null && yaoXianDto.WallTex.ProductTexURL != null && yaoXianDto.WallTex.ProductTexURL != string.Empty)
        {
            if (yaoXianDto.WallTex.ProductTexURL == "default")
            {
                CHouse3D.cHouse3D.setWallDefMat(fenQuGObj,null);
                setYaoXianFenQuTextureOnZhuZi(null, fenQuGObj, null, null);
            }
            else
            {
                // Unlike wall zones, the column zone texture uses the cache check. An already
                // cached asset is applied at once, and a new URL is registered and downloaded with
                // setYaoXianFenQuTextureOnZhuZi.
                Products dto = CSencesController.Instance.fnGetProducts(yaoXianDto.WallTex.ProductID,null,null);
                yaoXianDto.WallTex.ProductTexURL = dto.FloorTexturedownloadURL;
                if (downLoadWallTextureGObjs.ContainsKey(yaoXianDto.WallTex.ProductTexURL))
                {
                    addDownloadWallTextureGobj(yaoXianDto.WallTex.ProductTexURL,fenQuGObj);
                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(yaoXianDto.WallTex.ProductTexURL))
                    {
                        setYaoXianFenQuTextureOnZhuZi(ShareMethods.shareMethods.textureAssetDic[yaoXianDto.WallTex.ProductTexURL], fenQuGObj, dto, dto.FloorTexturedownloadURL);
                    }
                }
                else
                {
                    addDownloadWallTextureGobj(yaoXianDto.WallTex.ProductTexURL,fenQuGObj);
                    DownloadManage.downloadManage.downloadTestureAsset2(yaoXianDto.WallTex.ProductTexURL, 0, null, 0, null, 0, setYaoXianFenQuTextureOnZhuZi, fenQuGObj, dto);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianGObj end", false);
        // The caller collects this object's name, which is the trim GUID.
        return yaoxianGObj;
    }
    #endregion
}
