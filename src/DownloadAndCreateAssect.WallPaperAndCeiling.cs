/*
 * Applies downloaded textures and colours to the house model: beam and pillar faces, wall meshes
 * and ceilings, plus skirting and top lines on floors and pillars. ModificationWallPaper handles a
 * finished download: it takes the texture from the shared texture cache by the product's download
 * URL, checks that the waiting-load entry still points at that product, applies the texture, and
 * then releases the loading box and the waiting entries. For beam or pillar textures it passes
 * each face to setLiangOrZhuZiTexUV, which sets the tiling from the product's real size against
 * the texture size. ReturnCurrentWallScale gives the tiling for a whole wall, and
 * ModificationTianHuaBanData records an undo step before it rewrites the room's ceiling data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    //影响UV的距离计算

    public void setLiangOrZhuZiTexUV(RoomProductDto cRoomDto, GameObject furObj)
    {
        // Sets texture tiling for one face of a beam or pillar. For beams it sets a material
        // texture scale; for pillars it writes four mesh UVs. furObj must sit under a parent that
        // also holds the "furniture_xnt" box carrying FurnitureInfo3D, because that component
        // decides between beam and pillar. The parent's scale is read for beam side faces. Any
        // exception is caught and only logged, so a failed face leaves its earlier UVs in place.
        if (cRoomDto != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("setLiangOrZhuZiTexUV  start cRoomDt =" + cRoomDto.productID);
        }
        try
        {
            //本次UV计算需要高度 
            RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(cRoomDto.RoomDtoGuid);


            // realSize is expected as "length_width_height", for example "3000_400_2800"; it is
            // split here and parsed further down.
            string[] strArray = cRoomDto.realSize.Split('_');
            float fLength = 0;
            float fWidth = 0;
            float fHeight = 0;

            // These start at 1, so a face name that no branch matches leaves the beam texture
            // scale at 1 by 1.
            float uvScaleX = 1;
            float uvScaleY = 1;
            float xScale = furObj.transform.parent.localScale.x;
            float yScale = furObj.transform.parent.localScale.y;
            float zScale = furObj.transform.parent.localScale.z;
            //获取包围盒
            GameObject colliderGobj = ShareMethods.GetSubGameObjectBySubName(furObj.transform.parent.gameObject, "furniture_xnt");
            if (colliderGobj != null)
            {
                FurnitureInfo3D myFurInfo = colliderGobj.GetComponent<FurnitureInfo3D>();
                if (myFurInfo != null)
                {
                    // The TryParse calls in the condition do the work and the body is empty. They
                    // fill fLength, fWidth and fHeight. Because && stops at the first failure, a
                    // bad field leaves that value and every later one at 0.
                    if (strArray.Length == 3 && float.TryParse(strArray[0], out fLength) && float.TryParse(strArray[1], out fWidth) && float.TryParse(strArray[2], out fHeight))
                    {
                    }

                    // The texture already on the face is passed on, so its pixel size can be used
                    // when the product gives no size.
                    Texture2D oldTexObj = (Texture2D)furObj.GetComponent<Renderer>().material.mainTexture;
                    Products proQiang = CSencesController.Instance.fnGetProducts(cRoomDto.liangZhuTexProID,null,null);
                    int texWidth = 0;
                    int texHeight = 0;
                    // With no product found, the size comes from the texture alone, using the room
                    // height converted by exceptNum and furnitureScale.
                    if (proQiang == null)
                    {
                        ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(oldTexObj, 0, 0, (int)(ShareMethods.returnRoomHeight(currentRoom) * ShareMethods.exceptNum * ShareMethods.furnitureScale), out texWidth, out texHeight);
                    }
                    else
                    {
                        double widthNum;
                        double heightNum;
                        // The product's own width and height are passed in, so the converted size
                        // can follow the product's declared dimensions instead of only the pixels.
                        CSencesController.Instance.fnGetTextureWidthHeight(proQiang.ID, out widthNum, out heightNum);
                        ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(oldTexObj, (int)widthNum, (int)heightNum, (int)(ShareMethods.returnRoomHeight(currentRoom) * ShareMethods.exceptNum * ShareMethods.furnitureScale), out texWidth, out texHeight);
                        // For the default wall-tile sort, the measured size is replaced by a fixed
                        // 600 by 300.
                        if (proQiang.proSort == ProduceSortList.defaultQiangZhuanID)
                        {
                            texWidth = 600;
                            texHeight = 300;
                        }
                    }
                    // The sizes are stored on the DTO so other code can reuse them without
                    // measuring the texture again.
                    cRoomDto.liangZhuTexProTexWidth = texWidth;
                    cRoomDto.liangZhuTexProTexHeight = texHeight;
                    if (myFurInfo.myProSort == ProduceSortList.defaultLiang)
                    {
                        // Face names are compared in lower case. Faces 01/02 and 03/04 tile along
                        // the length, so with fLength 3000 and texWidth 600 uvScaleX is 5. The
                        // vertical scale is tied to the parent's y or z scale.
                        if (furObj.name.ToLower() == "furniture01" || furObj.name.ToLower() == "furniture02")
                        {
                            uvScaleX = (fLength) / (texWidth);
                            uvScaleY = 0.2f * yScale;
                        }
                        else if (furObj.name.ToLower() == "furniture03" || furObj.name.ToLower() == "furniture04")
                        {
                            uvScaleX = fLength / (texWidth);
                            uvScaleY = 0.2f * zScale;
                        }
                        else if (furObj.name.ToLower() == "furniture05" || furObj.name.ToLower() == "furniture06")
                        {
                            // A zero scale maps the whole face to one texel, so these two faces
                            // get no visible pattern.
                            uvScaleX = 0;
                            uvScaleY = 0;
                        }
                        // This sets the scale on the renderer's own material instance, so each
                        // face keeps its own tiling.
                        furObj.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(uvScaleX, uvScaleY));
                    }
                    else if (myFurInfo.myProSort == ProduceSortList.defaultZhuZi)
                    {
                        // The default corner order is (0,0), (0,1), (1,1), (1,0). The mesh's four
                        // vertices must follow this order, and Unity only accepts a uv array whose
                        // length matches the vertex count.
                        Vector2[] vArray = new Vector2[4];

                        vArray[0] = new Vector2(0, 0);
                        vArray[1] = new Vector2(0, 1);
                        vArray[2] = new Vector2(1, 1);
                        vArray[3] = new Vector2(1, 0);
                        // These are repeat counts along each axis. For example, fHeight 2800 over
                        // texHeight 300 gives about 9.33 repeats vertically, and fWidth 400 over
                        // texWidth 600 gives about 0.67 horizontally.
                        float heightToUV = (fHeight / texHeight);
                        float lengthToUV = (fLength / texWidth);
                        float widthToUV = (fWidth / texWidth);
                        // Wallpaper and wall-tile products get the same UV layout. Faces 01/02 use
                        // the pillar length and faces 03/04 use its width, both against the same
                        // height.
                        if (proQiang.proSort == ProduceSortList.defaultQiangZhiID)
                        {
                            if (furObj.name.ToLower() == "furniture01" || furObj.name.ToLower() == "furniture02")
                            {
                                vArray[0] = new Vector2(0, 0);
                                vArray[1] = new Vector2(0, heightToUV);
                                vArray[2] = new Vector2(lengthToUV, heightToUV);
                                vArray[3] = new Vector2(lengthToUV, 0);
                                // Reading MeshFilter.mesh gives this object its own mesh instance,
                                // so the UV change does not affect other pillars that share the
                                // asset.
                                furObj.GetComponent<MeshFilter>().mesh.uv = vArray;
                            }
                            else if (furObj.name.ToLower() == "furniture03" || furObj.name.ToLower() == "furniture04")
                            {
                                vArray[0] = new Vector2(0, 0);
                                vArray[1] = new Vector2(0, heightToUV);
                                vArray[2] = new Vector2(widthToUV, heightToUV);
                                vArray[3] = new Vector2(widthToUV, 0);
                                furObj.GetComponent<MeshFilter>().mesh.uv = vArray;
                            }
                            else if (furObj.name.ToLower() == "furniture05" || furObj.name.ToLower() == "furniture06")
                            {
                                uvScaleX = 0;
                                uvScaleY = 0;
                                ////本面不用贴图
                            }
                        }
                        else if (proQiang.proSort == ProduceSortList.defaultQiangZhuanID)
                        {
                            // This repeats the wallpaper layout for wall tiles. Here texWidth and
                            // texHeight already hold the fixed 600 by 300.
                            if (furObj.name.ToLower() == "furniture01" || furObj.name.ToLower() == "furniture02")
                            {
                                vArray[0] = new Vector2(0, 0);
                                vArray[1] = new Vector2(0, heightToUV);
                                vArray[2] = new Vector2(lengthToUV, heightToUV);
                                vArray[3] = new Vector2(lengthToUV, 0);
                                furObj.GetComponent<MeshFilter>().mesh.uv = vArray;
                            }
                            else if (furObj.name.ToLower() == "furniture03" || furObj.name.ToLower() == "furniture04")
                            {
                                vArray[0] = new Vector2(0, 0);
                                vArray[1] = new Vector2(0, heightToUV);
                                vArray[2] = new Vector2(widthToUV, heightToUV);
                                vArray[3] = new Vector2(widthToUV, 0);
                                furObj.GetComponent<MeshFilter>().mesh.uv = vArray;
                            }
                            else if (furObj.name.ToLower() == "furniture05" || furObj.name.ToLower() == "furniture06")
                            {
                                uvScaleX = 0;
                                uvScaleY = 0;
                                ////本面不用贴图
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Only the message is logged. The end log below still runs after a failure.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setLiangOrZhuZiTexUV  ex.Message = " + ex.Message);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setLiangOrZhuZiTexUV  end"); 
    }
    //替换纸张   计算长宽替换
    private void ModificationWallPaper(Products proLocal, RoomProductDto cRoomDto, string waitingGUID)
    {
        // Completes a texture download for one waiting GUID. Keys containing "_LiangZhuTexture" go
        // to a beam or pillar product. All other keys go to a wall mesh, and those keys take the
        // form "wallGuid_X" in cRoomDto.gUID. The work is applied only while the waiting entry
        // still maps to proLocal.ID, so a download overtaken by a newer choice just falls through.
        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  start");
        if (proLocal == null)
        {
            return;
        }
        RoomDto roomData = ShareMethods.GetRoomDtoDataByGUID(cRoomDto.RoomDtoGuid);
        // The key looks like "productGuid_LiangZhuTexture". Its first segment is the beam or
        // pillar product GUID.
        if (waitingGUID.Contains("_LiangZhuTexture"))
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  1");
            Texture2D texClone = null;
            // The texture must already be in textureAssetDic under FloorTexturedownloadURL. If it
            // is missing, nothing is applied and the waiting entries stay.
            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proLocal.FloorTexturedownloadURL))
            {
                texClone = ShareMethods.shareMethods.textureAssetDic[proLocal.FloorTexturedownloadURL];
            }
            // The checks below read a copy, so they are not affected by the entries removed from
            // waitingLoadDic in this branch.
            Dictionary<string, string> cwaitingLoadDic = new Dictionary<string, string>(waitingLoadDic);
            if (texClone != null)
            {
                string cWaitingGUIDB = waitingGUID;
                if (cwaitingLoadDic.ContainsKey(cWaitingGUIDB) && cwaitingLoadDic[cWaitingGUIDB] == proLocal.ID)
                {
                    if (_3DLoadingBoxDic.ContainsKey(cWaitingGUIDB))
                    {
                        GameObject work_cube1 = _3DLoadingBoxDic[cWaitingGUIDB];
                        // The loading box is told the download finished before the textures are
                        // applied.
                        work_cube1.AfterDownloaded();
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationWallPaper _LiangZhuTexture = " + cWaitingGUIDB);
                        if (work_cube1 != null)
                        {
                            //找GUID  
                            string proGUID = waitingGUID.Split('_')[0];
                            //找梁柱GUID 
                            GameObject parObj = ShareMethods.GetProduct3DGObj(proGUID);
                            if (parObj != null)
                            {
                                ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  111 ");
                                // The product's first child holds the face meshes. Children whose
                                // name contains "_xnt" are the bounding-box objects, and they are
                                // skipped.
                                GameObject meshObj = parObj.transform.GetChild(0).gameObject;
                                for (int i = 0; i < meshObj.transform.childCount; i++)
                                {
                                    GameObject child = meshObj.transform.GetChild(i).gameObject;
                                    if (!child.name.ToLower().Contains("_xnt"))
                                    {
                                        // A light grey tint with equal channels is set before the
                                        // texture. setLiangOrZhuZiTexUV then runs with the child,
                                        // so its parent is meshObj, which is where it finds the
                                        // box and reads the scale.
                                        child.GetComponent<Renderer>().material.color = new Color(0.941176474f, 0.941176474f, 0.941176474f);
                                        child.GetComponent<Renderer>().material.mainTexture = texClone;
                                        this.setLiangOrZhuZiTexUV(cRoomDto, child);
                                    }
                                }
                            }
                            _3DLoadingBoxDic.Destroy(cWaitingGUIDB);
                            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  222 ");

                        }
                        loadingBoxs.Destroy(cWaitingGUIDB);
                    }
                    // Two waiting entries are released: the full key and its first segment, the
                    // product GUID.
                    waitingLoadDic.Destroy(cWaitingGUIDB);
                    waitingLoadDic.Destroy(cWaitingGUIDB.Split('_')[0]);
                    //处理完成
                }
                // The controller is told the download is complete even when the waiting entry no
                // longer matched.
                if (ShareMethods.is3D && proLocal != null)
                {
                    CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  1 end");
        }
        else
        {
            if (cRoomDto != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  2");
                // For example, "w1_A" gives the wall GUID "w1", which is used to find the wall
                // object.
                string wallName = cRoomDto.gUID.Split('_')[0];
                string meshName = "WallMesh_" + cRoomDto.gUID.Split('_')[1];
                //墙壁
                GameObject WallRoomObj = ShareMethods.getWallObjectByGUID(wallName);
                // 替换   
                Texture2D texClone = null;
                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proLocal.FloorTexturedownloadURL))
                {
                    texClone = ShareMethods.shareMethods.textureAssetDic[proLocal.FloorTexturedownloadURL];
                }
                Dictionary<string, string> cwaitingLoadDic = new Dictionary<string, string>(waitingLoadDic);

                // The texture is applied only when it is cached and the wall is in the scene.
                // Otherwise the branch below just releases the waiting entries.
                if (texClone != null && WallRoomObj != null)
                {
                    string cWaitingGUIDB = waitingGUID;
                    if (cwaitingLoadDic.ContainsKey(cWaitingGUIDB) && cwaitingLoadDic[cWaitingGUIDB] == proLocal.ID)
                    {
                        if (_3DLoadingBoxDic.ContainsKey(cWaitingGUIDB))
                        {
                            GameObject work_cube1 = _3DLoadingBoxDic[cWaitingGUIDB];
                            work_cube1.AfterDownloaded();
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationWallPaper = " + cWaitingGUIDB);
                            if (work_cube1 != null)
                            {
                                if (work_cube1.transform.parent != null)
                                {
                                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  2 222");
                                    // The loading box is a child of the wall mesh it covers. The
                                    // mesh's own parent is named with the wall GUID.
                                    GameObject gobj = work_cube1.transform.parent.gameObject;

                                    // The current tiling is read here but not used later in this
                                    // method.
                                    Vector2 vW = gobj.GetComponent<Renderer>().material.mainTextureScale;
                                    // Custom images placed on this wall mesh are marked with State
                                    // 1 because the mesh gets a new texture. Images already at
                                    // State 1, null entries and centred (JuZhong) images are
                                    // skipped.
                                    if (!isNewAndProgram)
                                    {
                                        //是一个非天花板的Customimage

                                        foreach (HouseUsedCustomImage cData in ShareMethods.currentProgramData.HouseUsedCustomImage)
                                        {
                                            if (cData == null || cData.State == 1 || cData.ShowType == CustomImageType.JuZhong)
                                            {
                                                continue;
                                            }
                                            if (cData.WallGUID == gobj.transform.parent.name && cData.WallMeshName == gobj.name)
                                            {
                                                cData.State = 1;
                                            }
                                        }

                                    }


                                    gobj.GetComponent<Renderer>().material.mainTexture = texClone;
                                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  2 333");

                                    // The wall data is found through the mesh's parent name.
                                    // wallHeight starts at the room height and may be lowered
                                    // below.
                                    RoomWallDto rWallData = ShareMethods.GetWallDataByGUID(gobj.transform.parent.name);
                                    float wallHeight = ShareMethods.returnRoomHeight(roomData);
                                    //计算墙壁原始高度   
                                    if (rWallData != null)
                                    {
                                        // Meshes whose lower-case name contains "_a" count as side
                                        // A; every other mesh counts as side B. This side is
                                        // marked as created.
                                        if (gobj.name.ToLower().Contains("_a"))
                                        {
                                            rWallData.CreateStatus_MeshA = 1;
                                            // The other side gets the same texture only when it
                                            // has not been created yet and both sides started with
                                            // the same texture ID. Otherwise only the chosen side
                                            // changes.
                                            if (rWallData.CreateStatus_MeshB == 0)
                                            {
                                                //原墙壁的_b不存在且编辑前ID相同时，赋值
                                                if (rWallData.WallmeshBTextureID == rWallData.WallmeshATextureID)
                                                {
                                                    GameObject childObj = ShareMethods.GetSubGameObjectBySubName(gobj.transform.parent.gameObject, "WallMesh_B");
                                                    if (childObj != null && childObj.GetComponent<Renderer>() != null)
                                                    {
                                                        childObj.GetComponent<Renderer>().material.mainTexture = texClone;
                                                    }
                                                    rWallData.CreateStatus_MeshB = 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            rWallData.CreateStatus_MeshB = 1;
                                            if (rWallData.CreateStatus_MeshA == 0)
                                            {
                                                //原墙壁的_a不存在且编辑前ID相同时，赋值
                                                if (rWallData.WallmeshBTextureID == rWallData.WallmeshATextureID)
                                                {
                                                    GameObject childObj = ShareMethods.GetSubGameObjectBySubName(gobj.transform.parent.gameObject, "WallMesh_A");
                                                    if (childObj != null && childObj.GetComponent<Renderer>() != null)
                                                    {
                                                        childObj.GetComponent<Renderer>().material.mainTexture = texClone;
                                                    }
                                                    rWallData.CreateStatus_MeshA = 1;
                                                }
                                            }
                                        }

                                        // Deleted waist lines are skipped. A waist line on this
                                        // side, matched by the second name segment ("WallMesh_A"
                                        // gives "A"), caps wallHeight when its floor margin,
                                        // converted by exceptNum and furnitureScale, is below the
                                        // current value. The result is the lowest such line, for
                                        // example 1.0 instead of a 2.8 room height.
                                        foreach (YaoXianDto yData in rWallData.YaoXianList)
                                        {
                                            if (yData.DeleteStatus == 1)
                                            {
                                                continue;
                                            }
                                            if (gobj.name.Split('_')[1].ToLower() == yData.WallMeshName.ToLower() && (float)yData.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale < wallHeight)
                                            {
                                                wallHeight = (float)yData.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                                            }
                                        }
                                    }
                                    // The mesh is rebuilt with the capped height only when
                                    // isNewAndProgram is false.
                                    if (!isNewAndProgram)
                                    {
                                        ShareMethods.Refresh3DWallMesh(gobj, texClone, wallHeight, isNewAndProgram, proLocal);
                                    }
                                }
                                // The loading box is released only when it exists. The loading-box
                                // list and waiting entries are released even when it does not.
                                _3DLoadingBoxDic.Destroy(cWaitingGUIDB);
                            }
                            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  2 444");
                            loadingBoxs.Destroy(cWaitingGUIDB);
                        }
                        waitingLoadDic.Destroy(cWaitingGUIDB);
                        waitingLoadDic.Destroy(cWaitingGUIDB.Split('_')[0]);
                        //处理完成
                    }
                    // The product is marked DownloadComplete whenever the texture and the wall
                    // were found.
                    if (ShareMethods.is3D && proLocal != null)
                    {
                        CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
                    }
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  2 end");
                }
                else
                {
                    //屏幕上无墙壁，删除锁定 
                    //下载失败
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  3");
                    // With no texture or no wall, the matching waiting entries are released under
                    // both the full key and the wall GUID, so the wall no longer stays locked
                    // waiting for this download.
                    string cWaitingGUIDB = waitingGUID;
                    if (cwaitingLoadDic.ContainsKey(cWaitingGUIDB) && cwaitingLoadDic[cWaitingGUIDB] == proLocal.ID)
                    {
                        _3DLoadingBoxDic.Destroy(cWaitingGUIDB);
                        loadingBoxs.Destroy(cWaitingGUIDB);
                        waitingLoadDic.Destroy(cWaitingGUIDB);
                        waitingLoadDic.Destroy(cWaitingGUIDB.Split('_')[0]);
                    }
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  3 end");
                }


                // This cleanup runs for every outcome of the wall branch. Children under the
                // matching WallMesh_A or WallMesh_B whose name equals the waiting GUID are
                // removed. The "_A"/"_B" test is case-sensitive.
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationWallPaper  4");
                //删除原模型
                if (waitingGUID.Contains("_A"))
                {
                    GameObject meshAParObj = ShareMethods.GetSubGameObjectBySubName(WallRoomObj, "WallMesh_A");
                    if (meshAParObj != null)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  4 11");
                        for (int i = 0; i < meshAParObj.transform.childCount; i++)
                        {
                            GameObject childObj = meshAParObj.transform.GetChild(i).gameObject;
                            ////删除原有子模型
                            if (childObj != null && childObj.name == waitingGUID)
                            {
                                // Unity destroys objects at the end of the frame, so childCount
                                // and the indices stay valid while this loop runs.
                                UnityEngine.Object.Destroy(childObj);
                            }
                        }
                    }
                }
                if (waitingGUID.Contains("_B"))
                {
                    GameObject meshBParObj = ShareMethods.GetSubGameObjectBySubName(WallRoomObj, "WallMesh_B");
                    if (meshBParObj != null)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  4 22");
                        for (int i = 0; i < meshBParObj.transform.childCount; i++)
                        {
                            GameObject childObj = meshBParObj.transform.GetChild(i).gameObject;
                            ////删除原有子模型
                            if (childObj != null && childObj.name == waitingGUID)
                            {
                                UnityEngine.Object.Destroy(childObj);
                            }
                        }
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaper  4 end");
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationWallPaper  end");
    }
    /// <summary>
    /// Returns the tiling for a whole wall. xNum is the wall length, scaled by furnitureScale, over
    /// the texture's real width; yNum is wallHeight over its real height. Both stay 1 only if the
    /// method fails before they are set.
    /// </summary>
    public void ReturnCurrentWallScale(string wallName, int wallHeight, Texture2D cTex, string proID, out float xNum, out float yNum)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReturnCurrentWallScale  start");
        xNum = 1;
        yNum = 1;
        RoomWallDto roomWallData = ShareMethods.GetWallDataByGUID(wallName);

        RoomPointDto aPoint = null;
        RoomPointDto bPoint = null;

        ShareMethods.GetWallBeginAndEndPoint(roomWallData, out aPoint, out bPoint);
        //计算墙面初始贴图长度 
        float floatReMapWidth = 1;
        // Without start and end points the length stays 1. Otherwise it is the 2D distance between
        // the two wall points.
        if (aPoint != null)
        {
            floatReMapWidth = Vector2.Distance(new Vector2((float)aPoint.x, (float)aPoint.y), new Vector2((float)bPoint.x, (float)bPoint.y));
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReturnCurrentWallScale  1");

        double wNum = 0;
        double hNum = 0;
        CSencesController.Instance.fnGetTextureWidthHeight(proID, out wNum, out hNum);
        //替换新贴图   
        int curTexRealWidth = 1;
        int curTexRealHeigth = 1;

        // The product's declared size and wallHeight are passed along with the texture so that it
        // can be converted to real width and height.
        ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(cTex, (int)wNum, (int)hNum, wallHeight,
            out curTexRealWidth, out curTexRealHeigth);
        //预防出现0的问题

        if (curTexRealWidth == 0)
        {
            // A zero size is replaced by 700, so the divisions below never divide by zero.
            curTexRealWidth = 700;
        }
        if (curTexRealHeigth == 0)
        {
            curTexRealHeigth = 700;
        }
        //新uv坐标
        xNum = floatReMapWidth * ShareMethods.furnitureScale / curTexRealWidth;
        // Casting to float stops integer division: 2800/600 gives 4.67, not 4.
        yNum = (float)wallHeight / curTexRealHeigth;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReturnCurrentWallScale  end");
    }
 
    //墙壁，地板，天花板
    public void ChangeWallTextureColor(GameObject obj, Products proLocal)
    {
        // Sets the default wall material named by the product's Name. A null object or product
        // leaves the wall unchanged.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeWallTextureColor  start");
        if (obj == null)
        {
            return;
        }
        if (proLocal != null)
        {
            CHouse3D.cHouse3D.setWallDefMat(obj, proLocal.Name);

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeWallTextureColor  end");
    }
    //天花板替换
    public void ModificationTianHuaBanData(Products proDto, GameObject curHitObj, bool checkAdd = true)
    {
        // Changes the ceiling of the room whose ceiling box was hit. When checkAdd is set, a hit
        // that is not a ceiling tells the controller not to add the dragged product and stops
        // here. An undo step is recorded before any room data changes. Only product ID "0", a
        // plain colour, changes the ceiling itself. The custom-image clean-up afterwards runs for
        // every product.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationTianHuaBanData  start");
        //需要判断地面的时候，如果不是天花板回去
        if (checkAdd)
        {
            // Ceiling boxes are recognised only by "Ceil" in the name.
            if (curHitObj == null || !curHitObj.name.Contains("Ceil"))
            {


                CSencesController.Instance.fnDragProDontAdd(true);
                return;

            }
            else
            {
                CSencesController.Instance.fnDragProDontAdd(false);
            }

        }
       
        // When checkAdd is false, the hit object is not checked here and is used directly.
        ShareMethods.shareMethods.AddLogStrMessage("ModificationTianHuaBanData begin");
        //1．找到数据实体的RoomDtoGuid和房间ID
        //2.找房间Dto的数据，进行替换
        //替换天花板贴图
        //从Ceiling碰撞盒前缀分离出GUID
        string roomGUID = curHitObj.name.Split('_')[0] + "_" + "Ceil";
        RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(roomGUID);
        //增加操作类型  
        CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.AddTianHuaBan, null
           , currentRoom, null, null, null, null, null, null);
        // The old texture GUID is saved before a new one is written, so images tied to the old
        // ceiling texture can still be found below.
        string oldCeilingTexGUID = currentRoom.CeilingTex != null ? currentRoom.CeilingTex.GUID : null;
        // ID "0" is a colour product whose Name holds the colour. The ceiling texture record gets
        // a new GUID each time the colour changes.
        if (proDto.ID == "0")
        {
            ChangeCeilingTextureColor(curHitObj, proDto);
            currentRoom.ceilingTextureID = proDto.ID;
            currentRoom.ceilingTextureColor = proDto.Name;
            if (currentRoom.CeilingTex == null)
            {
                currentRoom.CeilingTex = new MyTextureDto();
            }
            currentRoom.CeilingTex.GUID = Guid.NewGuid() + "";
            currentRoom.CeilingTex.ProductID = proDto.ID;
            currentRoom.CeilingTex.TexColor = proDto.Name;
        }
        /////判断天花板自定义Image是否需要删除   
        foreach (HouseUsedCustomImage cData in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (cData == null || cData.State == 1 || cData.ShowType == CustomImageType.JuZhong)
            {
                continue;
            }
            if (oldCeilingTexGUID != null && cData.WallGUID == oldCeilingTexGUID)
            {
                cData.State = 1;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationTianHuaBanData  end");
    }
    /// <summary>
    /// Replaces the object's material with a new Diffuse material and no texture. The colour is
    /// taken from the product Name written as "r_g_b", for example "0.9_0.9_0.9". Unity colour
    /// channels run from 0 to 1, and a Name with fewer than three parts throws.
    /// </summary>
    public void ChangeCeilingTextureColor(GameObject obj, Products proLocal)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingTextureColor");
        if (obj == null)
        {
            return;
        }
        if (proLocal != null)
        {
            obj.GetComponent<Renderer>().material = new Material(Shader.Find("Diffuse"));
            string[] strStrongColor = proLocal.Name.Split('_');
            obj.GetComponent<Renderer>().material.mainTexture = null;
            obj.GetComponent<Renderer>().material.color = new Color(float.Parse(strStrongColor[0]), float.Parse(strStrongColor[1]), float.Parse(strStrongColor[2]));
        }
    }
 
    //新建踢角线和顶角线
    private void CreateTiJiaoXianAndDingXianAllOrSingle(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint)
    {
        // Picks where skirting or top lines go. A pillar hit, where the parent name contains
        // "zhuzi_M", goes to the pillar path. Otherwise, if lastoverList has entries, each
        // distinct floor in it is used. If not, the single hit object is used.
        ShareMethods.shareMethods.AddLogStrMessage("CreateTiJiaoXianAndDingXianAllOrSingle count = " + DragProductToU3D.dragProductToU3D.lastoverList.Count);
        if (curHitObj != null && curHitObj.transform.parent != null && curHitObj.transform.parent.name.Contains("zhuzi_M"))
        {
            //铺地柱子
            CreateTiJiaoXianAndDingXianDataToZhuZi(proDto, is3D, curHitObj, curHitPoint);
        }
        else if (DragProductToU3D.dragProductToU3D.lastoverList.Count > 0)
        {
            //当地砖铺到原有砖上，会调用多次
            List<string> lastGUIDsList = new List<string>();
            // Each entry counts once, keyed by its name plus its parent's name. Two "Floor"
            // objects under "r1" give one call, while "Floor" under "r1" and under "r2" give two.
            // Null objects and objects without a parent are skipped.
            foreach (GameObject curObj in DragProductToU3D.dragProductToU3D.lastoverList)
            {
                //枚举正在工作的地面
                if (curObj == null || curObj.transform.parent == null)
                {
                    continue;
                }
                string proGUIDAndParentName = curObj.name + curObj.transform.parent.name;
                if (!lastGUIDsList.Contains(proGUIDAndParentName))
                {
                    lastGUIDsList.Add(proGUIDAndParentName);
                    CreateTiJiaoXianAndDingXianData(proDto, is3D, curObj, curHitPoint, true);
                }

            }
        }
        else
        {
            //老的逻辑
            CreateTiJiaoXianAndDingXianData(proDto, is3D, curHitObj, curHitPoint, true);
        }
    }
    //支持铺地砖只铺到柱子
    private void CreateTiJiaoXianAndDingXianDataToZhuZi(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint)
    {
        // Adds a skirting line or top line to a pillar. The product data is found by the hit
        // object's grandparent name. The height is 10 unless the pillar already stores a positive
        // height for that line type. The product ID and height are written back to the pillar DTO
        // before the object is created. Other product sorts do nothing.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianDataToZhuZi");
        // A missing hit object or parent means the dragged product is not added.
        if (curHitObj == null || curHitObj.transform.parent == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }
        else
        {
            CSencesController.Instance.fnDragProDontAdd(false);
        }
        RoomProductDto rProductDto = ShareMethods.GetProductDataByGUID(curHitObj.transform.parent.parent.name);
        //设置高度     
        if (rProductDto == null || proDto == null)
        {
            return;
        }
        int heightNum = 10;
        string hitObjName = rProductDto.gUID;
        if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
        {
            if (rProductDto.zhuZiTiJiaoXianHeight > 0)
            {
                heightNum = rProductDto.zhuZiTiJiaoXianHeight;
            }
            rProductDto.zhuZiTiJiaoXianID = proDto.ID;
            rProductDto.zhuZiTiJiaoXianHeight = heightNum;
            // The new object is named with the pillar GUID plus "_TiJiaoXian", and the hit
            // object's parent is passed in to hold it.
            CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(rProductDto, hitObjName + "_TiJiaoXian", curHitObj.transform.parent.gameObject
                , proDto, heightNum, true, true);
        }
        else if (proDto.proSort == ProduceSortList.defaultDingXian)
        {
            if (rProductDto.zhuZiDingXianHeight > 0)
            {
                heightNum = rProductDto.zhuZiDingXianHeight;
            }
            rProductDto.zhuZiDingXianID = proDto.ID;
            rProductDto.zhuZiDingXianHeight = heightNum;
            // Top lines follow the same steps as skirting lines but use the "_DingXian" suffix and
            // the DingXian fields.
            CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(rProductDto, hitObjName + "_DingXian", curHitObj.transform.parent.gameObject
            , proDto, heightNum, true, true);
        }
    }
}
