/*
 * Rebuilds and dresses the 3D wall faces and furniture models of a house scene.
 * CreateWinAndDoorWallMesh finds the A and B face meshes of a wall. Depending on ProviderType, it
 * either cuts door and window openings out of each face from GaiaWall data
 * (ModificationSingleMesh_AccurateDraw) or resizes the face to the room height
 * (ModificationSingleMesh). Both paths then reapply wall colour, texture tiling and custom images.
 * DownLoadTexture prepares a furniture model's child renderers and asks the download manager for
 * its first texture, which comes back through DownLoadMainTextureCallBacks and is applied from the
 * shared texture cache. Smaller helpers look up walls by GUID, mirror doors and windows and set
 * the ambient light level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GaiaDrawingEnginee;

public partial class CHouse3D : MonoBehaviour
{
    #region 下载完主纹理对应的图片指定链接，请求链接词汇图片对象并设置

    /// <summary>
    /// Download callback handed to downloadTestureAsset2 by DownLoadTexture; obj is the child
    /// renderer object and downloadURL the address that finished. It finds the texture entry of
    /// proLocal that owns that URL as main, small or normal image. It then applies the main and
    /// normal maps from ShareMethods.shareMethods.textureAssetDic rather than from the texture
    /// argument, tints the material from the product record and reports the load as finished. With
    /// a null texture or obj, only the two log lines run.
    /// </summary>
    public void DownLoadMainTextureCallBacks(Texture2D texture, GameObject obj, Products proLocal, string downloadURL)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadMainTextureCallBacks start  ");
        if (texture != null && obj != null)
        {
            // When texture quality switching is on, the object stops waiting for a texture once
            // this callback reaches it, so it is taken out of waitingSetTexGObjs.
            if (changeTextureQuality)
            {
                if (waitingSetTexGObjs.Contains(obj))
                {
                    waitingSetTexGObjs.Remove(obj);
                }
            }

            ProductModelTextures proMetuxDto = null;
            // Search every model's texture list for the entry that owns downloadURL. The break
            // only leaves the inner loop, so when entries in several models match, the one in the
            // last such model is kept. With no match, nothing below runs.
            foreach (ProductModels model in proLocal.ModelList)
            {
                if (model != null)
                {
                    foreach (ProductModelTextures modelTexture in model.ModelMakeUPList)
                    {
                        if (modelTexture != null)
                        {
                            if (modelTexture.ImageU3DUrl == downloadURL || modelTexture.smallImageU3DUrl == downloadURL || modelTexture.NormalU3DUrl == downloadURL)
                            {
                                proMetuxDto = modelTexture;
                                break;
                            }
                        }

                    }
                }

            }

            if (proMetuxDto != null)
            {
                string imageU3DUrl = proMetuxDto.ImageU3DUrl;
                string smallImageU3DUrl = proMetuxDto.smallImageU3DUrl;
                string NormalU3DUrl = proMetuxDto.NormalU3DUrl;
                // The main texture is looked up by the entry's ImageU3DUrl even when the finished
                // download was the small or normal image, so it changes only once that full image
                // is in the cache.
                if (imageU3DUrl != null && ShareMethods.shareMethods.textureAssetDic.ContainsKey(imageU3DUrl))
                {
                    Texture2D tex2d = ShareMethods.shareMethods.textureAssetDic[imageU3DUrl];
                    obj.GetComponent<Renderer>().material.mainTexture = tex2d;
                }

                // The product record is found by the name of obj's grandparent, which is taken as
                // the product GUID; obj must have both a parent and a grandparent here.
                RoomProductDto rpDto = ShareMethods.GetProductDataByGUID(obj.transform.parent.gameObject.transform.parent.gameObject.name);
                if (rpDto != null)
                {
                    if (rpDto.guiZaoNiSuCaiColor != null)
                    {
                        // guiZaoNiSuCaiColor holds 0-255 channels joined by underscores, e.g.
                        // "255_128_0" becomes (1, 0.502, 0). Fewer than three parts, or a part
                        // that is not a number, throws.
                        string[] tmpColors = rpDto.guiZaoNiSuCaiColor.Split('_');
                        obj.GetComponent<Renderer>().material.color = new Color((float.Parse(tmpColors[0])) / 255.0f, (float.Parse(tmpColors[1])) / 255.0f, (float.Parse(tmpColors[2])) / 255.0f);
                    }
                }

                // Clear any earlier normal map first, so a material that had one ends up with none
                // when this entry's normal image is not cached.
                obj.GetComponent<Renderer>().material.SetTexture("_BumpMap", null);
                if (NormalU3DUrl != null && ShareMethods.shareMethods.textureAssetDic.ContainsKey(NormalU3DUrl))
                {

                    //      NormalApply 0 1 = base 
                    //      NormalApply 1 0 = overlay
                    // ApplyTooth 0 1 = base
                    // ApplyTooth 1 0 = Normal

                    Texture2D tmpTexture = ShareMethods.shareMethods.textureAssetDic[NormalU3DUrl];
                    obj.GetComponent<Renderer>().material.SetTexture("_BumpMap", tmpTexture);
                }           

                // Load status is reported to CSencesController, keyed by the product ID, only in
                // 3D mode.
                if (ShareMethods.is3D && proLocal != null)
                {
                    CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadMainTextureCallBacks end  ");
    }

    // 通过墙的guid获取到墙的物体
    public GameObject getWallByGUID(string cGUID)
    {
        // Returns the first wall parent whose name contains cGUID as a substring, or null. This is
        // looser than CreateWinAndDoorWallMesh, which needs an exact name match, so a GUID that
        // appears inside another wall's name can match that wall too.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getWallByGUID start  guid =" + cGUID);
        GameObject returnO = null;
        foreach (GameObject tmp in all3DWallParent)
        {
            if (tmp != null && tmp.name.Contains(cGUID))
            {
                returnO = tmp;
                break;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getWallByGUID end  ");
        return returnO;
    }

    // 镜像翻转窗和门
    public void MirrorOverturnDoorAndWindow(string MirrorValue, GameObject _3dObj)
    {
        // GetFlipStatus turns MirrorValue into sign factors for x and z. Each axis starts from its
        // absolute value, so the result depends only on MirrorValue and not on any earlier flip. A
        // scale of (-2, 1, 3) with factors (-1, 1) stays (-2, 1, 3), and calling again changes
        // nothing. The y scale is always made positive.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturnDoorAndWindow start  ");
        int status_x = 1;
        int status_z = 1;
        ShareMethods.GetFlipStatus(MirrorValue, out status_x, out status_z);
        _3dObj.transform.localScale = new Vector3(Mathf.Abs(_3dObj.transform.localScale.x) * status_x, Mathf.Abs(_3dObj.transform.localScale.y), Mathf.Abs(_3dObj.transform.localScale.z) * status_z);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturnDoorAndWindow end  ");
    }

    // 设置环境光的明亮度
    public void ChangeNvironmentLight(float nvironment)
    {
        // Both branches give 1 - 1.3 * |nvironment|, so the ambient grey is brightest at 0 and
        // darkens equally for negative and positive input. For example, 0.5 or -0.5 gives 0.35,
        // and beyond about ±0.77 the channels fall below zero. The raw input, not the computed
        // grey, is stored in lightvalue.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeNvironmentLight begin");
        float tmpFloat = 0f;
        if (nvironment <= 0)
        {
            tmpFloat = 1 - Mathf.Abs(nvironment * 1.3f);
        }
        else
        {
            tmpFloat = 1 - nvironment * 1.3f;
        }

        RenderSettings.ambientLight = new Color(tmpFloat, tmpFloat, tmpFloat);
        ShareMethods.currentProgramData.lightvalue = nvironment;       

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeNvironmentLight end");
    }

    /// <summary>
    /// Coroutine that waits one frame, then walks the children of the furniture's first child.
    /// Children whose name contains "xnt" are hidden. Every other child with a Renderer starts a
    /// download of the product's first texture entry, with itself as the target of
    /// DownLoadMainTextureCallBacks. This happens only when the product has at least one model with
    /// at least one texture entry.
    /// </summary>
    public IEnumerator DownLoadTexture(GameObject furniture, Products productParms)
    {
        yield return 0;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadTexture start ");
        if (furniture != null && furniture.transform.childCount > 0 && furniture.transform.GetChild(0) != null)
        {
            // 遍历模型
            for (int i = 0; i < furniture.transform.GetChild(0).childCount; i++)
            {
                GameObject fs = furniture.transform.GetChild(0).GetChild(i).gameObject;

                if (!fs.name.ToLower().Contains("xnt") && fs.GetComponent<Renderer>() != null)
                {
                    if (productParms.ModelList.Count > 0 && productParms.ModelList[0].ModelMakeUPList.Count > 0)
                    {

                        // All renderers of the whole furniture, not only fs, are switched to the
                        // Custom/RotateUVsV2 shader; this repeats for every qualifying child.
                        Renderer[] renderers = furniture.GetComponentsInChildren<Renderer>();
                        for (int r = 0; r < renderers.Length; r++)
                        {

                            Renderer ren = renderers[r];

                            foreach (var mat in ren.materials)
                            {
                                mat.shader = Shader.Find("Custom/RotateUVsV2");
                            }
                        }

                        // The download starts only when the first entry has a non-empty
                        // ImageU3DUrl. The small and normal URLs and their sizes go along with it,
                        // and the callback later matches on any of the three.
                        if (productParms.ModelList[0].ModelMakeUPList[0].ImageU3DUrl != null && productParms.ModelList[0].ModelMakeUPList[0].ImageU3DUrl.Length > 0)
                        {
                            ProductModelTextures ModelMakeUPList = productParms.ModelList[0].ModelMakeUPList[0];
                            DownloadManage.downloadManage.downloadTestureAsset2(ModelMakeUPList.ImageU3DUrl,
                                ModelMakeUPList.ImageU3DFileResourceSize,
                                ModelMakeUPList.smallImageU3DUrl,
                                ModelMakeUPList.smallImageU3DUrlResourceSize,
                                ModelMakeUPList.NormalU3DUrl,
                                ModelMakeUPList.NormalU3DFileSizeByte,
                                DownLoadMainTextureCallBacks,
                                fs,
                                productParms);
                        }
                    }
                }
                else if (fs.name.ToLower().Contains("xnt"))
                {
                    fs.GetComponent<Renderer>().enabled = false;
                }

                // Materials that are fully opaque (alpha 1 or more) are reset to white; materials
                // with alpha below 1 keep their colour.
                if (fs != null && fs.GetComponent<Renderer>() != null)
                {
                    if (fs.GetComponent<Renderer>().material.color.a >= 1.0f)
                    {
                        fs.GetComponent<Renderer>().material.color = Color.white;
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadTexture end  ");
    }

    /// <summary>
    /// Rebuilds both faces of one wall from its current data; a null wall does nothing.
    /// </summary>
    public void CreateWinAndDoorWallMesh(RoomWallDto _wall)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh start  ");
        if (_wall == null)
        {
            return;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh begin");


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 1  ");
        GameObject _3dObjectA = null;
        GameObject _3dObjectB = null;
        // Find the wall parent whose name equals the wall GUID exactly, and pick its children
        // named WallMesh_A and WallMesh_B. A missing face stays null and is skipped below. If
        // several parents share the name, the children of the last one are used.
        foreach (GameObject tmpSubObj in all3DWallParent)
        {
            if (tmpSubObj != null && _wall.gUID == tmpSubObj.name)
            {
                for (int j = 0; j < tmpSubObj.transform.childCount; j++)
                {
                    GameObject tmpMeshObj = tmpSubObj.transform.GetChild(j).gameObject;
                    if (tmpMeshObj.name == "WallMesh_A")
                    {
                        _3dObjectA = tmpMeshObj;
                    }
                    else if (tmpMeshObj.name == "WallMesh_B")
                    {
                        _3dObjectB = tmpMeshObj;
                    }
                }
            }
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 2  ");
        if (_3dObjectA != null)
        {

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 3  ");
            // ProviderType 2 cuts door and window openings from GaiaWall data, while other
            // providers only resize the face to the room height. Each face is rebuilt with the
            // opposite face passed alongside.
            if (ShareMethods.currentProgramData.ProviderType == 2)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 4  ");
                ModificationSingleMesh_AccurateDraw(_3dObjectA, _wall, _3dObjectB);
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 5  ");
                ModificationSingleMesh(_3dObjectA, _wall, _3dObjectB);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 6  ");
        }

        if (_3dObjectB != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 7  ");
            if (ShareMethods.currentProgramData.ProviderType == 2)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 8  ");
                ModificationSingleMesh_AccurateDraw(_3dObjectB, _wall, _3dObjectA);
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 9  ");
                ModificationSingleMesh(_3dObjectB, _wall, _3dObjectA);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh 10  ");
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinAndDoorWallMesh end");
    }

    /// <summary>
    /// Retriangulates one wall face so that each door or window of the wall becomes a hole, using
    /// the first four vertices of the current mesh as the face's corner quad. It then reapplies
    /// colour, texture tiling and custom images. It returns early, leaving the mesh and material
    /// untouched, when no GaiaWall exists for the GUID, when the wall's real distance is 1 or less,
    /// or when the mesh has fewer than four vertices.
    /// </summary>
    public void ModificationSingleMesh_AccurateDraw(GameObject meshObj, RoomWallDto _roomWallDto, GameObject meshObjOther)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw start  ");

        GaiaWall gaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(_roomWallDto.gUID);
        if (gaiaWall == null)
        {
            return;
        }

        if(gaiaWall.GetWallRealDistance() <= 1)
        {
            return;
        }

        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(gaiaWall.Room.GUID);
        Mesh meshObjMesh = meshObj.GetComponent<MeshFilter>().mesh;
        if (meshObjMesh.vertices.Count() < 4)
        {
            return;
        }
        // The points below use 0→1 as the top edge and 3→2 as the bottom edge of the face: points
        // taken from 0→1 are lowered to the lintel height, and points from 3→2 are raised to the
        // sill height. New vertices are appended after these four corners.
        List<Vector3> listPoints = new List<Vector3>();
        for (int i = 0; i < 4; i++)
        {
            listPoints.Add(meshObjMesh.vertices[i]);
        }
        float tmpRoomHeight = ShareMethods.returnRoomHeight(roomDto);



        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 1  ");
        // Openings are cut only when the wall has double-face attachments or an LWinB attachment.
        // Otherwise the existing mesh is kept, and only the material and custom image steps after
        // this block run.
        if (gaiaWall.GetDoubleFaceAttachments().Count > 0 || gaiaWall.GetLWinBDoubleFaceAttachments() != null)
        {


            List<MyDoorWinInWall> mybothfaceattachments = null;
            GetDoorWinListByGaiaWall(gaiaWall, out mybothfaceattachments);

            List<int> triangles = new List<int>();
            // beforeIndex and beforeHeightI are the top and bottom vertices of the right edge of
            // the last solid strip. They start at corner 0 (top) and corner 3 (bottom) at the
            // wall's start, and each opening moves them to its own right side.
            int beforeIndex = 0;
            int beforeHeightI = 3;
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 2  ");

            for (int i = 0; i < mybothfaceattachments.Count; i++)
            {
                MyDoorWinInWall bDeA = mybothfaceattachments[i];
                float winLength = 0;
                float winHeight = 0;
                float heightFromGround = 0;
                // Sizes are the stored values divided by exceptNum. When the wall has an LWinB
                // attachment, every attachment is sized from LWinBSpecification. A missing
                // HeightFromGround leaves the sill at 0, and a null attachment gives zero length,
                // height and sill.
                if (bDeA.doubleFaceAttachment != null)
                {
                    if (gaiaWall.GetLWinBDoubleFaceAttachments() != null)
                    {
                        winLength = bDeA.doubleFaceAttachment.LWinBSpecification.Length / ShareMethods.exceptNum;
                        winHeight = bDeA.doubleFaceAttachment.LWinBSpecification.Height / ShareMethods.exceptNum;
                    }
                    else
                    {
                        winLength = bDeA.doubleFaceAttachment.Specification.Length / ShareMethods.exceptNum;
                        winHeight = bDeA.doubleFaceAttachment.Specification.Height / ShareMethods.exceptNum;
                    }

                    if (bDeA.doubleFaceAttachment.HeightFromGround != null)
                    {
                        heightFromGround = bDeA.doubleFaceAttachment.HeightFromGround.Value / ShareMethods.exceptNum;
                    }

                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 3  ");

                // tmpOtherExtendsLength is twice the distance along the wall line from the foot of
                // the perpendicular dropped from corner 0 to the wall's end (B face) or start (A
                // face). It is added to both opening offsets. It stays 0 when the perpendicular
                // fails or on provider version 2, and it is dropped for LWinB attachments below.
                float tmpOtherExtendsLength = 0f;
                Vector2 tmpVector2Start = new Vector2(gaiaWall.StartingPoint.ToVector3().x / ShareMethods.exceptNum, gaiaWall.StartingPoint.ToVector3().z / ShareMethods.exceptNum);
                Vector2 tmpEndingPoint = new Vector2(gaiaWall.EndingPoint.ToVector3().x / ShareMethods.exceptNum, gaiaWall.EndingPoint.ToVector3().z / ShareMethods.exceptNum);

                bool isFalseResult = false;
                Vector2 beishufangdian = new Vector2(listPoints[0].x, listPoints[0].z);
                Vector2 tmpV2 = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPointExtensionCord(tmpVector2Start, tmpEndingPoint, beishufangdian, out isFalseResult);
                if (isFalseResult == false)
                {
                    if (meshObj.name.Contains("_B"))
                    {
                        tmpOtherExtendsLength = Vector2.Distance(tmpV2, tmpEndingPoint) * 2;
                    }
                    else
                    {
                        tmpOtherExtendsLength = Vector2.Distance(tmpV2, tmpVector2Start) * 2;
                    }
                }
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    tmpOtherExtendsLength = 0;
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 4  ");

                // The opening spans marginLeft plus or minus half its length, measured from corner
                // 0 along the edges. For example, marginLeft/exceptNum = 1.5 and winLength 0.9
                // with no extension give 1.05 and 1.95.
                float tmpFirstLength = ((float)bDeA.marginLeft / ShareMethods.exceptNum) - (winLength / 2) + tmpOtherExtendsLength;
                float tmpSecondLength = ((float)bDeA.marginLeft / ShareMethods.exceptNum) + (winLength / 2) + tmpOtherExtendsLength;

                if (bDeA.doubleFaceAttachment != null && gaiaWall.GetLWinBDoubleFaceAttachments() != null)
                {
                    tmpFirstLength = (((float)bDeA.marginLeft / ShareMethods.exceptNum) - (winLength / 2));
                    tmpSecondLength = (((float)bDeA.marginLeft / ShareMethods.exceptNum) + (winLength / 2));
                }


                // Only the left offset is clamped, at 0, so an opening that overhangs the wall
                // start begins at corner 0.
                if (tmpFirstLength < 0)
                {
                    tmpFirstLength = 0f;
                }

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 5  ");

                // These are the left side of the opening on the top and bottom edges. The two
                // triangles fill the solid strip between the previous right edge (beforeIndex,
                // beforeHeightI) and this left edge. tmpLePlsum1 and tmpRePlsum1 keep these two
                // vertices for the lintel and sill.
                Vector3 tmpPlus1V3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[0], listPoints[1], tmpFirstLength);
                Vector3 tmpPlus2V3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[3], listPoints[2], tmpFirstLength);
                listPoints.Add(tmpPlus1V3);
                listPoints.Add(tmpPlus2V3);

                triangles.Add(beforeIndex);
                triangles.Add(listPoints.Count - 2);
                triangles.Add(listPoints.Count - 1);
                triangles.Add(beforeIndex);
                triangles.Add(listPoints.Count - 1);
                triangles.Add(beforeHeightI);
                int tmpLePlsum1 = listPoints.Count - 2;
                int tmpRePlsum1 = listPoints.Count - 1;

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 6  ");
                // A lintel is built only when more than 0.01 of wall remains above the opening.
                // With room height 2.8, window height 1.5 and sill 0.9, the gap is 0.4, so the
                // lintel's lower edge sits 0.4 below corner 0. Its quad runs from the left top
                // vertex to the top at the right side and down to the lintel edge. The top vertex
                // at the right side becomes the next beforeIndex.
                if (tmpRoomHeight - (winHeight + heightFromGround) > 0.01)
                {
                    float tmpJunY = listPoints[0].y - (tmpRoomHeight - (winHeight + heightFromGround));

                    Vector3 tmpLTopV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[0], listPoints[1], tmpSecondLength);
                    Vector3 tmpRTopV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[3], listPoints[2], tmpSecondLength);
                    tmpRTopV3.y = tmpJunY;

                    Vector3 tmpLBottomV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[0], listPoints[1], tmpFirstLength);
                    tmpLBottomV3.y = tmpJunY;

                    listPoints.Add(tmpLTopV3);
                    listPoints.Add(tmpRTopV3);
                    listPoints.Add(tmpLBottomV3);

                    triangles.Add(tmpLePlsum1);
                    triangles.Add(listPoints.Count - 3);
                    triangles.Add(listPoints.Count - 2);
                    triangles.Add(tmpLePlsum1);
                    triangles.Add(listPoints.Count - 2);
                    triangles.Add(listPoints.Count - 1);
                    beforeIndex = listPoints.Count - 3;

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 7  ");
                }
                else
                {
                    // With no wall above, only the top vertex at the right side is added; it
                    // becomes the next strip's top edge, leaving the full height open.
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 8  ");
                    Vector3 tmpLTopV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[0], listPoints[1], tmpSecondLength);
                    listPoints.Add(tmpLTopV3);
                    beforeIndex = listPoints.Count - 1;
                }
                // A sill is built only when the opening sits more than 0.01 above the floor, with
                // its height clamped to the room height. Its quad spans from the bottom-left
                // vertex up to the sill line and across to the ground vertex at the right side.
                // That ground vertex becomes the next beforeHeightI.
                if (heightFromGround > 0.01)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 9  ");
                    float tmpMarginFloor = heightFromGround;
                    if (heightFromGround > tmpRoomHeight)
                    {
                        tmpMarginFloor = tmpRoomHeight;
                    }

                    Vector3 tmpLLowerV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[3], listPoints[2], tmpFirstLength);
                    tmpLLowerV3.y = tmpMarginFloor;
                    Vector3 tmpRLowerV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[3], listPoints[2], tmpSecondLength);
                    tmpRLowerV3.y = tmpMarginFloor;
                    Vector3 tmpLBottomV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[3], listPoints[2], tmpSecondLength);

                    listPoints.Add(tmpLLowerV3);
                    listPoints.Add(tmpRLowerV3);
                    listPoints.Add(tmpLBottomV3);

                    triangles.Add(listPoints.Count - 3);
                    triangles.Add(listPoints.Count - 2);
                    triangles.Add(listPoints.Count - 1);
                    triangles.Add(listPoints.Count - 3);
                    triangles.Add(listPoints.Count - 1);
                    triangles.Add(tmpRePlsum1);


                    beforeHeightI = listPoints.Count - 1;
                }
                else
                {
                    // An opening that reaches the floor adds only the ground vertex at its right
                    // side, so no sill is drawn.
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 10  ");
                    Vector3 tmpLLowerV3 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(listPoints[3], listPoints[2], tmpSecondLength);
                    listPoints.Add(tmpLLowerV3);
                    beforeHeightI = listPoints.Count - 1;
                }
                // After the last opening, the strip from its right edge to corners 1 and 2 closes
                // the face. If the last right top vertex lies within 0.1 of corner 1, these two
                // triangles are wound the other way round.
                if (i + 1 == mybothfaceattachments.Count)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 11  ");
                    float closingEdgeToCorner1 = Vector3.Distance(listPoints[1], listPoints[beforeIndex]);
                    if (closingEdgeToCorner1 < 0.1f)
                    {
                        triangles.Add(beforeIndex);
                        triangles.Add(2);
                        triangles.Add(1);
                        triangles.Add(beforeIndex);
                        triangles.Add(beforeHeightI);
                        triangles.Add(2);
                    }
                    else
                    {
                        triangles.Add(beforeIndex);
                        triangles.Add(1);
                        triangles.Add(2);
                        triangles.Add(beforeIndex);
                        triangles.Add(2);
                        triangles.Add(beforeHeightI);
                    }
                }
            }

            // Vertices are copied unchanged. Each UV's u is the distance from the wall start to
            // the vertex's perpendicular foot on the wall line, divided by the wall length; v is
            // height over room height. On a wall 4 long with room height 2.8, a vertex whose foot
            // lies 1 from the start at height 1.4 gets (0.25, 0.5).
            Vector3[] newVerticesl = new Vector3[listPoints.Count];
            Vector2[] newUVsl = new Vector2[listPoints.Count];
            int[] newtriangles = new int[triangles.Count];


            Vector2 wallStartV2 = new Vector2(gaiaWall.StartingPoint.ToVector3().x / ShareMethods.exceptNum, gaiaWall.StartingPoint.ToVector3().z / ShareMethods.exceptNum);
            Vector2 wallEndV2 = new Vector2(gaiaWall.EndingPoint.ToVector3().x / ShareMethods.exceptNum, gaiaWall.EndingPoint.ToVector3().z / ShareMethods.exceptNum);
            float tmpDistance = Vector2.Distance(wallStartV2, wallEndV2);
            bool isfalseResultV = false;
            for (int i = 0; i < newVerticesl.Length; i++)
            {
                newVerticesl[i].x = listPoints[i].x;
                newVerticesl[i].y = listPoints[i].y;
                newVerticesl[i].z = listPoints[i].z;
                Vector2 footOnWall = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(wallStartV2, wallEndV2, new Vector2(newVerticesl[i].x, newVerticesl[i].z), out isfalseResultV);
                float distanceAlongWall = Vector2.Distance(wallStartV2, footOnWall);
                newUVsl[i] = new Vector2(distanceAlongWall / tmpDistance, (newVerticesl[i].y / tmpRoomHeight));
            }
            for (int i = 0; i < triangles.Count; i++)
            {
                newtriangles[i] = triangles[i];
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 12  ");
            MeshFilter _32dw = null;
            _32dw = meshObj.GetComponent<MeshFilter>();
            // The new mesh replaces the filter's mesh. Every MeshCollider on the face is destroyed
            // and a fresh one is added, so the collider follows the new shape with its holes.
            _32dw.mesh = ShareMethods.DrawMesh(newVerticesl, newUVsl, newtriangles);
            if (meshObj.GetComponent<MeshCollider>() != null)
            {
                MeshCollider[] tmpMCs = meshObj.GetComponents<MeshCollider>();
                foreach (MeshCollider tmpMC in tmpMCs)
                {
                    GameObject.Destroy(tmpMC);
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 13  ");
            meshObj.AddComponent<MeshCollider>();
            // The horizontal texture direction comes from the angle of edge 0→1: scale x is 1 for
            // angles above 135 up to 315, and -1 otherwise.
            float angleee = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(newVerticesl[0].x, newVerticesl[0].z), new Vector2(newVerticesl[1].x, newVerticesl[1].z));
            if (angleee > 135 && angleee <= 315)
            {
                meshObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
            }
            else
            {
                meshObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(-1, 1);
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 14  ");
        }
        // For face A, a TextureID that parses to a non-zero integer leaves the material as it is.
        // Otherwise, a colour string that is set and is not "null" is applied through
        // setWallDefMat. A TextureID that is not a number throws at int.Parse. TexSize is
        // "width_height" and drives the tiling together with the room height; this path passes no
        // texture offset.
        if (meshObj.name.Contains("WallMesh_A"))
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 17  ");
            if (_roomWallDto.WallmeshATextureID != null && _roomWallDto.WallmeshATextureID != string.Empty && _roomWallDto.WallmeshATextureID.ToLower() != "null" &&
              _roomWallDto.WallmeshATextureID.Length > 0 && (int.Parse(_roomWallDto.WallmeshATextureID) != 0))
            {
            }
            else if (!string.IsNullOrEmpty(_roomWallDto.WallmeshAcolor) && _roomWallDto.WallmeshAcolor.ToLower() != "null"
             && _roomWallDto.WallmeshAcolor.Length > 0)
            {
                setWallDefMat(meshObj, _roomWallDto.WallmeshAcolor);
            }
            string[] tmpTexSizeStringWS_A = _roomWallDto.WallMeshATex.TexSize.Split('_');
      
            ShareMethods.AccordingLengWidthRefreshMesh(meshObj, (float)Convert.ToDouble(tmpTexSizeStringWS_A[0]), (float)Convert.ToDouble(tmpTexSizeStringWS_A[1]), tmpRoomHeight);
        }
        else if (meshObj.name.Contains("WallMesh_B"))
        {
            // Face B follows the same rules as face A, using the B texture ID, colour and TexSize.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 18  ");
            if (_roomWallDto.WallmeshBTextureID != null && _roomWallDto.WallmeshBTextureID != string.Empty && _roomWallDto.WallmeshBTextureID.ToLower() != "null" &&
              _roomWallDto.WallmeshBTextureID.Length > 0 && (int.Parse(_roomWallDto.WallmeshBTextureID) != 0))
            {
            }
            else if (!string.IsNullOrEmpty(_roomWallDto.WallmeshBcolor) && _roomWallDto.WallmeshBcolor.ToLower() != "null"
             && _roomWallDto.WallmeshBcolor.Length > 0)
            {
                setWallDefMat(meshObj, _roomWallDto.WallmeshBcolor);
            }

            string[] tmpTexSizeStringWS_B = _roomWallDto.WallMeshBTex.TexSize.Split('_');
            ShareMethods.AccordingLengWidthRefreshMesh(meshObj, (float)Convert.ToDouble(tmpTexSizeStringWS_B[0]), (float)Convert.ToDouble(tmpTexSizeStringWS_B[1]), tmpRoomHeight);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw 19  ");
        }

        // Custom images with State 1 are skipped. Every other image whose WallGUID is in the wall
        // parent's name and whose WallMeshName is in this face's name is placed again by its own
        // coroutine, after the face has been rebuilt.
        foreach (HouseUsedCustomImage customImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (customImage.State == 1)
            {
                continue;
            }
            if (meshObj.transform.parent.name.Contains(customImage.WallGUID) && meshObj.name.Contains(customImage.WallMeshName))
            {
                StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(customImage, true, false));
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh_AccurateDraw end  ");
    }
    /// <summary>
    /// Face rebuild for providers other than type 2. No holes are cut: the face's first four
    /// vertices are raised to a chosen height and the mesh is recreated through Create3DWallMesh.
    /// Colour, tiling with offset and custom images are then applied as in the accurate path. The
    /// mesh must have at least four vertices.
    /// </summary>
    public void ModificationSingleMesh(GameObject meshObj, RoomWallDto _wall, GameObject meshObjOther)
    {
        GaiaWall gaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(_wall.gUID);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh start  ");
        Mesh meshObjMesh = meshObj.GetComponent<MeshFilter>().mesh;
        List<Vector3> listPoints = new List<Vector3>();
        for (int i = 0; i < 4; i++)
        {
            listPoints.Add(meshObjMesh.vertices[i]);
        }

        // Room height comes from the room named by the wall's RoomDtoGuid, not from the GaiaWall's
        // room as in the accurate path.
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(_wall.RoomDtoGuid);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 1  ");
        float tmpRoomHeight = ShareMethods.returnRoomHeight(roomDto);

        // Each live YaoXian entry for this face (DeleteStatus not 1) lowers the height to its
        // MarginFloor divided by exceptNum and furnitureScale, so the smallest value below the
        // room height wins. With room height 2.8 and entries giving 2.6 and 2.4, the face ends at
        // 2.4. The face letter is the part of the mesh name after the first underscore, compared
        // case-insensitively, e.g. "A" for "WallMesh_A".
        if (_wall.YaoXianList.Count > 0)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 2  ");
            foreach (YaoXianDto yxDto in _wall.YaoXianList)
            {
                if (yxDto != null)
                {
                    if (yxDto.DeleteStatus != 1)
                    {
                        if (meshObj.name.Split('_')[1].ToLower() == yxDto.WallMeshName.ToLower())
                        {
                            if (tmpRoomHeight > ((float.Parse(yxDto.MarginFloor.ToString())) / ShareMethods.exceptNum / ShareMethods.furnitureScale))
                            {
                                tmpRoomHeight = (float.Parse(yxDto.MarginFloor.ToString())) / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                            }
                        }
                    }
                }

            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 3  ");
        // Every vertex above y 0 is moved to the chosen height; vertices at or below 0 stay on the
        // floor.
        for (int i = 0; i < listPoints.Count; i++)
        {
            if (listPoints[i].y > 0)
            {
                listPoints[i] = new Vector3(listPoints[i].x, tmpRoomHeight, listPoints[i].z);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 4  ");
        // Create3DWallMesh rebuilds the face under the same parent and with the same name from
        // these four points, and is passed the existing object.
        Create3DWallMesh(meshObj.transform.parent.gameObject, meshObj.name, listPoints, false, meshObj);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 18  ");
        if (meshObj.name.Contains("WallMesh_A"))
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 19  ");
            if (_wall.WallmeshATextureID != null && _wall.WallmeshATextureID != string.Empty && _wall.WallmeshATextureID.ToLower() != "null" &&
              _wall.WallmeshATextureID.Length > 0 && (int.Parse(_wall.WallmeshATextureID) != 0))
            {
            }
            else if (!string.IsNullOrEmpty(_wall.WallmeshAcolor) && _wall.WallmeshAcolor.ToLower() != "null"
             && _wall.WallmeshAcolor.Length > 0)
            {
                setWallDefMat(meshObj, _wall.WallmeshAcolor);
            }
            string[] tmpTexSizeStringWS_A = _wall.WallMeshATex.TexSize.Split('_');

            // TexOffset is "x_y"; when it is null or empty, the offset stays (0, 0).
            float offX_A = 0;
            float offY_A = 0;
            if (!string.IsNullOrEmpty(_wall.WallMeshATex.TexOffset))
            {
                string[] _objStr = _wall.WallMeshATex.TexOffset.Split('_');
                offX_A = float.Parse(_objStr[0]);
                offY_A = float.Parse(_objStr[1]);
            }


            ShareMethods.AccordingLengWidthRefreshMesh(meshObj, (float)Convert.ToDouble(tmpTexSizeStringWS_A[0]), (float)Convert.ToDouble(tmpTexSizeStringWS_A[1]), tmpRoomHeight, offX_A, offY_A);
        }
        else if (meshObj.name.Contains("WallMesh_B"))
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 20  ");
            if (_wall.WallmeshBTextureID != null && _wall.WallmeshBTextureID != string.Empty && _wall.WallmeshBTextureID.ToLower() != "null" &&
              _wall.WallmeshBTextureID.Length > 0 && (int.Parse(_wall.WallmeshBTextureID) != 0))
            {
            }
            else if (!string.IsNullOrEmpty(_wall.WallmeshBcolor) && _wall.WallmeshBcolor.ToLower() != "null"
             && _wall.WallmeshBcolor.Length > 0)
            {
                setWallDefMat(meshObj, _wall.WallmeshBcolor);
            }
            string[] tmpTexSizeStringWS_B = _wall.WallMeshBTex.TexSize.Split('_');

            float offX = 0;
            float offY = 0;
            if (!string.IsNullOrEmpty(_wall.WallMeshBTex.TexOffset))
            {
                string[] _objStr = _wall.WallMeshBTex.TexOffset.Split('_');
                offX = float.Parse(_objStr[0]);
                offY = float.Parse(_objStr[1]);
            }
            ShareMethods.AccordingLengWidthRefreshMesh(meshObj, (float)Convert.ToDouble(tmpTexSizeStringWS_B[0]), (float)Convert.ToDouble(tmpTexSizeStringWS_B[1]), tmpRoomHeight, offX, offY);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh 21  ");
        // Custom images are placed again with the same State and name matching as in the accurate
        // path.
        foreach (HouseUsedCustomImage customImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (customImage.State == 1)
            {
                continue;
            }

            if (meshObj.transform.parent.name.Contains(customImage.WallGUID) && meshObj.name.Contains(customImage.WallMeshName))
            {
                StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(customImage, true, false));
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSingleMesh end  ");
    }

    #endregion
}
