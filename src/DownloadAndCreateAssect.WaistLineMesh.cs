/*
 * Builds and textures the flat strip meshes that trace waist lines and the wall zones above them,
 * both on walls and on columns, from room, wall and strip data held by ShareMethods.
 * CreateYaoXianOrFenQuMesh and CreateYaoXianOrFenQuMeshOnZhuZi write vertices, triangles and UVs,
 * then swap the object's MeshCollider for a fresh one. setYaoXianFenQuTexture and
 * setYaoXianFenQuTextureOnZhuZi run once a texture has downloaded: they apply it, refit the UVs
 * and clear the pending entries in waitingLoadDic and the loading-box collections. When the
 * texture or object is null, both texture methods instead hand each pending entry for the product
 * to downloadAssetEnd.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    /// <summary>
    /// Builds a column strip as four quads from the 16 given points, four per face. In each face
    /// the points run bottom-left, top-left, bottom-right, top-right, which is the order the UVs
    /// assume.
    /// </summary>
    private void CreateYaoXianOrFenQuMeshOnZhuZi(YaoXianDto cYaoXianDto, GameObject cYaoxianObj, RoomProductDto _zhuZiProDto, bool isFenQu, float fenQuHeight, List<Vector3> points)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianOrFenQuMeshOnZhuZi  start");

        if (_zhuZiProDto == null || cYaoXianDto == null)
        {
            return;
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMeshOnZhuZi begin");
        List<int> triangles = new List<int>();

        // MeshFilter and MeshRenderer are added together, and only when the MeshFilter is missing,
        // so an object that has a filter but no renderer gets no renderer here.
        if (cYaoxianObj.GetComponent<MeshFilter>() == null)
        {
            cYaoxianObj.AddComponent<MeshFilter>();
            cYaoxianObj.AddComponent<MeshRenderer>();
        }
        Mesh yanXianMesh = cYaoxianObj.GetComponent<MeshFilter>().mesh;
       
        List<Vector3> yanXianVertice = new List<Vector3>(points);
      
        // Each face k uses indices 4k to 4k+3 and is split into the triangles (0,1,3) and (0,3,2),
        // relative to its first index.
        triangles.Add(0);
        triangles.Add(1);
        triangles.Add(3);

        triangles.Add(0);
        triangles.Add(3);
        triangles.Add(2);

        triangles.Add(4);
        triangles.Add(5);
        triangles.Add(7);

        triangles.Add(4);
        triangles.Add(7);
        triangles.Add(6);

        triangles.Add(8);
        triangles.Add(9);
        triangles.Add(11);

        triangles.Add(8);
        triangles.Add(11);
        triangles.Add(10);

        triangles.Add(12);
        triangles.Add(13);
        triangles.Add(15);

        triangles.Add(12);
        triangles.Add(15);
        triangles.Add(14);

        // The arrays take their size from the point count, but the UV code writes indices 0 to 15.
        // Fewer than 16 points throws an IndexOutOfRangeException. Any points past 16 keep a (0,0)
        // UV and are left out of every triangle.
        Vector3[] newVerts = new Vector3[yanXianVertice.Count];
        Vector2[] newUVs = new Vector2[yanXianVertice.Count];
        int[] newTris = new int[triangles.Count];

        for (int i = 0; i < newVerts.Length; i++)
        {
            newVerts[i].x = yanXianVertice[i].x;
            newVerts[i].y = yanXianVertice[i].y;
            newVerts[i].z = yanXianVertice[i].z;
        }

        // A plain strip maps the whole texture once onto each face.
        if (!isFenQu)
        {
            newUVs[0] = new Vector2(0f, 0f);
            newUVs[1] = new Vector2(0f, 1f);
            newUVs[2] = new Vector2(1f, 0f);
            newUVs[3] = new Vector2(1f, 1f);

            newUVs[4] = new Vector2(0f, 0f);
            newUVs[5] = new Vector2(0f, 1f);
            newUVs[6] = new Vector2(1f, 0f);
            newUVs[7] = new Vector2(1f, 1f);

            newUVs[8] = new Vector2(0f, 0f);
            newUVs[9] = new Vector2(0f, 1f);
            newUVs[10] = new Vector2(1f, 0f);
            newUVs[11] = new Vector2(1f, 1f);

            newUVs[12] = new Vector2(0f, 0f);
            newUVs[13] = new Vector2(0f, 1f);
            newUVs[14] = new Vector2(1f, 0f);
            newUVs[15] = new Vector2(1f, 1f);
        }
        else
        {
            // TexSize and realSize are both read as two numbers joined by '_'; a missing part
            // throws. The zone height is multiplied by 1000 before it is divided by the texture
            // height, while the column sizes are used as they are.
            string[] strWallTextureSizeArray = cYaoXianDto.WallTex.TexSize.Split('_');
            float wallTexWidth = float.Parse(strWallTextureSizeArray[0]);//贴图宽度
            float wallTexHeight = float.Parse(strWallTextureSizeArray[1]);//贴图高度
            float zhuZiRealWidth = float.Parse(_zhuZiProDto.realSize.Split('_')[0]);//柱子宽度
            float zhuZiRealLength = float.Parse(_zhuZiProDto.realSize.Split('_')[1]);//柱子长度
            // For example, fenQuHeight 2.4 and wallTexHeight 600 give V = 2400 / 600 = 4 repeats
            // up the face, and a column length of 1200 on a 600-wide texture gives U = 2.
            float weightUVFloatNum = (fenQuHeight * 1000) / (wallTexHeight);
            float weightZhuziUVWidthNum = zhuZiRealWidth / wallTexWidth;
            float heightZhuziUVLengthNum = zhuZiRealLength / wallTexWidth;

            // Faces 0 and 2 tile over the column length and faces 1 and 3 over its width, so the
            // pattern keeps its scale around the column.
            newUVs[0] = new Vector2(0, 0);
            newUVs[1] = new Vector2(0, weightUVFloatNum);
            newUVs[2] = new Vector2(heightZhuziUVLengthNum, 0);
            newUVs[3] = new Vector2(heightZhuziUVLengthNum, weightUVFloatNum);

            newUVs[4] = new Vector2(0, 0);
            newUVs[5] = new Vector2(0, weightUVFloatNum);
            newUVs[6] = new Vector2(weightZhuziUVWidthNum, 0);
            newUVs[7] = new Vector2(weightZhuziUVWidthNum, weightUVFloatNum);

            newUVs[8] = new Vector2(0, 0);
            newUVs[9] = new Vector2(0, weightUVFloatNum);
            newUVs[10] = new Vector2(heightZhuziUVLengthNum, 0);
            newUVs[11] = new Vector2(heightZhuziUVLengthNum, weightUVFloatNum);

            newUVs[12] = new Vector2(0, 0);
            newUVs[13] = new Vector2(0, weightUVFloatNum);
            newUVs[14] = new Vector2(weightZhuziUVWidthNum, 0);
            newUVs[15] = new Vector2(weightZhuziUVWidthNum, weightUVFloatNum);
        }

        for (int i = 0; i < triangles.Count; i++)
        {
            newTris[i] = triangles[i];
        }

        MeshFilter myMeshFileter = null;
        myMeshFileter = cYaoxianObj.GetComponent<MeshFilter>();
        // A new mesh from DrawMesh replaces the filter's mesh rather than editing the existing
        // one.
        myMeshFileter.mesh = ShareMethods.DrawMesh(newVerts, newUVs, newTris);

        // Old colliders are removed so that the new MeshCollider is the one that matches the new
        // mesh. Unity defers Destroy to the end of the frame, so both exist until then.
        if (cYaoxianObj.GetComponent<MeshCollider>() != null)
        {
            MeshCollider[] meshCols = cYaoxianObj.GetComponents<MeshCollider>();
            foreach (MeshCollider meshCol in meshCols)
            {
                Destroy(meshCol);
            }
        }
        cYaoxianObj.AddComponent<MeshCollider>();

        // The plain strip has its UVs refit from its width, while the zone takes the default wall
        // material instead.
        if (!isFenQu)
        {
            ShareMethods.AccordingLengWidthRefreshMesh(cYaoxianObj, ShareMethods.yaoXianDefUVW, (float)cYaoXianDto.Width, ((float)cYaoXianDto.Width / ShareMethods.exceptNum) / ShareMethods.furnitureScale, 0, 0);
        }
        else
        {
            CHouse3D.cHouse3D.setWallDefMat(cYaoxianObj, null);
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMeshOnZhuZi end");
        
    }

    /// <summary>
    /// Applies a downloaded texture to a wall zone or strip, rebuilds its wall mesh and UVs to
    /// match the strip's TexSize, TexOffset and TexAngle, and then reloads the custom images on it.
    /// </summary>
    public void setYaoXianFenQuTexture(Texture2D texture, GameObject fenquObj, Products proLocal, string downloadURL)
    {
        ShareMethods.shareMethods.AddLogStrMessage("setYaoXianFenQuTexture  start");
        // On a failed download, every waiting key mapped to this product is closed through
        // downloadAssetEnd. The loop runs over a copy, so waitingLoadDic can change while it runs.
        if (fenquObj == null || texture == null)
        {
            if (proLocal != null)
            {
                Dictionary<string, string> needDownLoadCeMaDic = new Dictionary<string, string>(waitingLoadDic);
                foreach (string needDownLoadGUid in needDownLoadCeMaDic.Keys)
                {
                    if (needDownLoadCeMaDic[needDownLoadGUid] == proLocal.ID)
                    {
                        downloadAssetEnd(proLocal, null, true, needDownLoadGUid);
                    }
                }
                needDownLoadCeMaDic = null;

                proLocal = null;
            }

            return;
        }

        // The object needs a Renderer, a FurnitureInfo3D and a MeshFilter. Without them, the
        // method returns with nothing applied and nothing released.
        if (fenquObj == null || fenquObj.GetComponent<Renderer>() == null || fenquObj.GetComponent<FurnitureInfo3D>() == null || fenquObj.GetComponent<MeshFilter>() == null)
        {
            return;
        }

        // All heights below come from the room that is currently selected, not from the room that
        // holds this wall.
        RoomDto _room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        MeshFilter fenquMesh = null;
        fenquMesh = fenquObj.GetComponent<MeshFilter>();

        fenquObj.GetComponent<Renderer>().material.color = Color.white;

        // The strip data is fetched again by GUID, so the global copy is used rather than the
        // reference stored on the component.
        YaoXianDto temYaoXianDto = ShareMethods.shareMethods.getYaoXianDtoByGUID(fenquObj.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID);
        if (temYaoXianDto == null)
        {
            return;
        }

        Vector3 maxPoint = fenquMesh.mesh.bounds.max;
        Vector3 minPoint = fenquMesh.mesh.bounds.min;
        maxPoint = new Vector3(maxPoint.x, 0, maxPoint.z);
        minPoint = new Vector3(minPoint.x, 0, minPoint.z);
        float currentWidthNum = Vector3.Distance(maxPoint, minPoint) * ShareMethods.exceptNum;
        float currentMarginFloor = (ShareMethods.returnRoomHeight(_room)) * ShareMethods.exceptNum;
        float yaoxianHeight = (ShareMethods.returnRoomHeight(_room) - (((float)temYaoXianDto.MarginFloor / ShareMethods.exceptNum) / ShareMethods.furnitureScale)) / ShareMethods.returnRoomHeight(_room);

        // The render queue is read before any material changes and written back near the end, so
        // the object keeps its draw order.
        int _renderQueue = fenquObj.GetComponent<Renderer>().material.renderQueue;

        ShareMethods.shareMethods.AddLogStrMessage("setYaoXianFenQuTexture  1111");
        if (texture != null)
        {
            // When isNewAndProgram is false, custom images on this wall texture are set to State
            // 1, unless they are centred (JuZhong) or already at State 1. The loop at the end
            // skips State 1, so these images are not recreated.
            if (!isNewAndProgram)
            {
                foreach (var temCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (temCustomImage == null || temCustomImage.State == 1 || temCustomImage.ShowType == CustomImageType.JuZhong)
                    {
                        continue;
                    }

                    if (temCustomImage.WallGUID == temYaoXianDto.WallTex.GUID)
                    {
                        temCustomImage.State = 1;
                    }
                }
            }

            int textureWidth = 0;
            int textureHeight = 0;
            // The height runs from the strip's margin to the ceiling, or up to the next higher
            // strip on the same wall side, and the last match in list order wins. For example, a
            // margin of 0.9 in a 2.8 room gives 1.9, but a strip above it at 2.2 gives 1.3.
            float yaoXianHeight = (float)((ShareMethods.returnRoomHeight(_room) - ((float)temYaoXianDto.MarginFloor / ShareMethods.exceptNum) / ShareMethods.furnitureScale));

            // All of the texturing below depends on finding the wall. With no wall, the texture is
            // never assigned and only the render queue, scale and custom image steps run.
            RoomWallDto cWall = ShareMethods.GetWallDataByGUID(temYaoXianDto.WallGUID);
            if (cWall != null)
            {
                foreach (YaoXianDto tem in cWall.YaoXianList)
                {
                    if (tem.DeleteStatus == 1)
                    {
                        continue;
                    }

                    if (temYaoXianDto.WallMeshName.ToLower() == tem.WallMeshName.ToLower() && tem.GUID != temYaoXianDto.GUID && tem.MarginFloor > temYaoXianDto.MarginFloor)
                    {
                        yaoXianHeight = (float)(tem.MarginFloor - temYaoXianDto.MarginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                    }
                }

                double textureWidthSencesValue = 0;
                double textureHeightSencesValue = 0;
                // Reads the product's texture size, then converts the texture into millimetre
                // sizes for the strip height.
                CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out textureWidthSencesValue, out textureHeightSencesValue);
                ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(texture, (int)textureWidthSencesValue, (int)textureHeightSencesValue, (int)(yaoXianHeight * ShareMethods.exceptNum * ShareMethods.furnitureScale), out textureWidth, out textureHeight);
              
                double newTextureWidth = -10;
                double newTextureHeight = -10;
                // Out parameters are always set by the callee, so the -10 start values are
                // replaced. The millimetre sizes survive only when fnGetTextureWidthHeight itself
                // returns -10.
                CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out newTextureWidth, out newTextureHeight);
                if (newTextureWidth != -10)
                {
                    textureWidth = (int)newTextureWidth;
                }
                if (newTextureHeight != -10)
                {
                    textureHeight = (int)newTextureHeight;
                }

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setYaoXianFenQuTexture  1");
                fenquObj.GetComponent<Renderer>().material.mainTexture = texture;

                //取消加载的菜单
                Dictionary<string, string> needDownLoadCaiDanDic = new Dictionary<string, string>(waitingLoadDic);
                // Only the waiting key for this strip's GUID, with this product's ID, is passed to
                // Destroy on the three loading collections.
                foreach (string needDownLoadGUid in needDownLoadCaiDanDic.Keys)
                {
                    if (needDownLoadCaiDanDic[needDownLoadGUid] == proLocal.ID && needDownLoadGUid == temYaoXianDto.GUID)
                    {
                        _3DLoadingBoxDic.Destroy(needDownLoadGUid);
                        waitingLoadDic.Destroy(needDownLoadGUid);
                        loadingBoxs.Destroy(needDownLoadGUid);
                    }
                }
                
                // This starts as the distance to the ceiling. A higher strip on the same side
                // replaces it with the gap between that margin and this one. If several strips are
                // higher, the last one in list order sets it.
                float neededSetWallMeshHeight = ShareMethods.returnRoomHeight(_room) - ((float)temYaoXianDto.MarginFloor / ShareMethods.exceptNum) / ShareMethods.furnitureScale;
                foreach (YaoXianDto tem in cWall.YaoXianList)
                {
                    if (tem.DeleteStatus == 1)
                    {
                        continue;
                    }

                    if (temYaoXianDto.WallMeshName.ToLower() == tem.WallMeshName.ToLower() && tem.GUID != temYaoXianDto.GUID && tem.MarginFloor > temYaoXianDto.MarginFloor)
                    {
                        neededSetWallMeshHeight = (((float)tem.MarginFloor / ShareMethods.exceptNum) / ShareMethods.furnitureScale) - (((float)temYaoXianDto.MarginFloor / ShareMethods.exceptNum) / ShareMethods.furnitureScale);
                    }
                }
                // The mesh is refit with the height found above, which may stop at a higher strip
                // on the same side rather than at the ceiling.
                if (fenquObj.GetComponent<Renderer>().material.mainTexture != null)
                {
                    ShareMethods.Refresh3DWallMesh(fenquObj, fenquObj.GetComponent<Renderer>().material.mainTexture, neededSetWallMeshHeight, isNewAndProgram, proLocal);
                }

                float wallScaleX = 1;
                float wallScaleY = 1;
                // Converts the scene height back into the product's size units for
                // ReturnCurrentWallScale.
                int chuangLianyaoXianHeight = (int)((float)((yaoXianHeight) * ShareMethods.exceptNum) * ShareMethods.furnitureScale);
                ReturnCurrentWallScale(fenquObj.GetComponent<FurnitureInfo3D>().yaoXianDto.WallGUID, chuangLianyaoXianHeight, texture, proLocal.ID, out wallScaleX, out wallScaleY);

                // A stored TexSize takes precedence, and TexOffset is then not applied. The offset
                // is applied only when TexSize is empty.
                bool isReSetWHUV = true;
                if (!string.IsNullOrEmpty(temYaoXianDto.WallTex.TexSize))
                {
                    isReSetWHUV = false;
                    ShareMethods.SetUVMeshChange_Size(fenquObj, "1_" + temYaoXianDto.WallTex.TexSize, true);
                }
                if (!string.IsNullOrEmpty(temYaoXianDto.WallTex.TexOffset) && isReSetWHUV)
                {
                    ShareMethods.SetUVMeshChange_Offset(fenquObj, "0_" + temYaoXianDto.WallTex.TexOffset, false);
                }
                // The angle is applied in every case, even when TexAngle is empty.
                ShareMethods.SetUVMeshChange_Angle(fenquObj, "2_" + temYaoXianDto.WallTex.TexAngle);

                // The product is marked as downloaded only in 3D mode.
                if (ShareMethods.is3D && proLocal != null)
                {
                    CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
                }
            }
        }
 
        fenquObj.GetComponent<Renderer>().material.renderQueue = _renderQueue;
        ShareMethods.shareMethods.AddLogStrMessage("setYaoXianFenQuTexture  2222");
        // The strip copies its texture scale from the wall face it sits on. A WallMeshName that
        // contains "a" picks face A before any "b" is checked.
        RoomWallDto tempWall = ShareMethods.GetWallDataByGUID(temYaoXianDto.WallGUID);
        if (tempWall != null)
        {
            GameObject tempWallObj = ShareMethods.GetWall3DGObj(tempWall);
            if (tempWallObj != null)
            {
                if (temYaoXianDto.WallMeshName.Contains("a"))
                {
                    GameObject _subObjParent = ShareMethods.GetSubGameObjectBySubName(tempWallObj, "WallMesh_A");
                    fenquObj.GetComponent<Renderer>().material.mainTextureScale = _subObjParent.GetComponent<Renderer>().material.mainTextureScale;
                }
                else if (temYaoXianDto.WallMeshName.Contains("b"))
                {
                    GameObject _subObjParent = ShareMethods.GetSubGameObjectBySubName(tempWallObj, "WallMesh_B");
                    fenquObj.GetComponent<Renderer>().material.mainTextureScale = _subObjParent.GetComponent<Renderer>().material.mainTextureScale;
                }
            }
        }

        // Custom images that belong to this object, matched by its name as the wall GUID and not
        // at State 1, are recreated in 3D.
        foreach (var temCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (temCustomImage.State == 1)
            {
                continue;
            }

            if (temCustomImage.WallGUID == fenquObj.name)
            {
                StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(temCustomImage, true, false));
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("setYaoXianFenQuTexture  end");
    }

    /// <summary>
    /// Applies a downloaded texture to every column object registered under downloadURL and clears
    /// their pending loading entries.
    /// </summary>
    public void setYaoXianFenQuTextureOnZhuZi(Texture2D texture, GameObject fenquObj, Products proLocal, string downloadURL)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setYaoXianFenQuTextureOnZhuZi  start");

        // A failed download closes this product's pending keys in the same way as the wall
        // version.
        if (fenquObj == null || texture == null)
        {
            if (proLocal != null)
            {
                Dictionary<string, string> needDownLoadCeMaDic = new Dictionary<string, string>(waitingLoadDic);
                foreach (string needDownLoadGUid in needDownLoadCeMaDic.Keys)
                {
                    if (needDownLoadCeMaDic[needDownLoadGUid] == proLocal.ID)
                    {
                        downloadAssetEnd(proLocal, null, true, needDownLoadGUid);
                    }
                }
                needDownLoadCeMaDic = null;

                proLocal = null;
            }

            return;
        }

        if (texture != null)
        {
            int textureWidth = 0;
            int textureHeight = 0;
            // The strip height is fixed at 100 here instead of coming from the room.
            float yaoXianHeight = 100f;
            //软装材料的宽高材料平铺需要
            double textureWidthSencesValue = 0;
            double textureHeightSencesValue = 0;
            if (proLocal != null)
            {
                CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out textureWidthSencesValue, out textureHeightSencesValue);
            }
            ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(texture, (int)textureWidthSencesValue, (int)textureHeightSencesValue, (int)(yaoXianHeight * ShareMethods.exceptNum * ShareMethods.furnitureScale), out textureWidth, out textureHeight);

            double newTextureWidth = -10;
            double newTextureHeight = -10;
            if (proLocal != null)
            {
                CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out newTextureWidth, out newTextureHeight);
            }
            if (newTextureWidth != -10)
            {
                textureWidth = (int)newTextureWidth;
            }
            if (newTextureHeight != -10)
            {
                textureHeight = (int)newTextureHeight;
            }


            // downLoadWallTextureGObjs groups the column objects that are waiting for the same
            // texture URL.
            if (downloadURL != null && downLoadWallTextureGObjs.ContainsKey(downloadURL))
            {
                List<GameObject> zhuZiGObjs = downLoadWallTextureGObjs[downloadURL];
                if (zhuZiGObjs != null)
                {
                    // The loop runs over a copy because each object is removed from the original
                    // list inside it.
                    List<GameObject> copyZhuZiGObjList = new List<GameObject>(zhuZiGObjs); ;
                    foreach (GameObject zhuziGObj in copyZhuZiGObjList)
                    {
                        // Destroyed or null entries are skipped without being removed, so they
                        // keep the URL entry in the dictionary.
                        if (zhuziGObj == null)
                        {
                            continue;
                        }

                        if (texture != null && zhuziGObj.GetComponent<Renderer>() != null)
                        {
                            // The default wall material is set first, so the texture is assigned
                            // to that material.
                            CHouse3D.cHouse3D.setWallDefMat(zhuziGObj, null);
                            zhuziGObj.GetComponent<Renderer>().material.mainTexture = texture;
                        }
                        if (proLocal != null && zhuziGObj.GetComponent<FurnitureInfo3D>() != null)
                        {
                            YaoXianDto finf = zhuziGObj.GetComponent<FurnitureInfo3D>().yaoXianDto;

                            //取消加载的菜单
                            Dictionary<string, string> needDownLoadCaiDanDic = new Dictionary<string, string>(waitingLoadDic);
                            foreach (string needDownLoadGUid in needDownLoadCaiDanDic.Keys)
                            {
                                // Waiting keys are matched when they contain the strip GUID, not
                                // only when they equal it, so any key that includes the GUID is
                                // cleared.
                                if (needDownLoadCaiDanDic[needDownLoadGUid] == proLocal.ID && finf != null && needDownLoadGUid.Contains(finf.GUID))
                                {
                                    _3DLoadingBoxDic.Destroy(needDownLoadGUid);
                                    waitingLoadDic.Destroy(needDownLoadGUid);
                                    loadingBoxs.Destroy(needDownLoadGUid);
                                }
                            }
                        }
                        zhuZiGObjs.Remove(zhuziGObj);
                    }
                }
                // The URL entry is removed once its list is empty, or when the stored list was
                // null.
                if (zhuZiGObjs == null || zhuZiGObjs.Count == 0)
                {
                    downLoadWallTextureGObjs.Remove(downloadURL);
                }
            }

            // As in the wall version, the product is marked downloaded only in 3D mode.
            if (proLocal != null && ShareMethods.is3D)
            {
                CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setYaoXianFenQuTextureOnZhuZi  end");
    }

    /// <summary>
    /// Builds one quad in front of the chosen wall face. A waist line spans from MarginFloor up by
    /// its Width. A zone spans from the top of the strip to the next higher strip on the same side,
    /// or to the ceiling.
    /// </summary>
    public void CreateYaoXianOrFenQuMesh(YaoXianDto cYaoXianDto, GameObject cYaoxianObj, RoomWallDto _wall, float cOffsetWallFront, bool isFenQu)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianOrFenQuMesh  start");
        if (_wall == null || cYaoXianDto == null)
        {
            return;
        }

        RoomDto _room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMesh begin");

        GameObject hitWall = ShareMethods.getWallObjectByGUID(_wall.gUID);
        if (hitWall == null)
        {
            return;
        }

        float roomHeight = ShareMethods.returnRoomHeight(_room);

        // Converts the strip width from data units to scene units, in the same way as every margin
        // below.
        float cWidth = ((float)cYaoXianDto.Width / ShareMethods.exceptNum )/ ShareMethods.furnitureScale;
        if (isFenQu)
        {
            cWidth = roomHeight - (float)cYaoXianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale - ((float)cYaoXianDto.Width / ShareMethods.exceptNum) / ShareMethods.furnitureScale;
        }

        GameObject hitWallMesh = null;
        if (cYaoXianDto.WallMeshName.Contains("a"))
        {
            hitWallMesh = ShareMethods.GetSubGameObjectBySubName(hitWall, "wallmesh_a");
        }
        else
        {
            hitWallMesh = ShareMethods.GetSubGameObjectBySubName(hitWall, "wallmesh_b");
        }

        if (hitWallMesh == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMesh hitWallMesh");

        //根据传入的墙体计算出mesh
        Vector3 pa = hitWallMesh.GetComponent<MeshFilter>().mesh.vertices[0];
        Vector3 pb = hitWallMesh.GetComponent<MeshFilter>().mesh.vertices[1];

        // The first two vertices of the wall face, taken in XZ and offset by cOffsetWallFront,
        // give four points; their indices 0 to 3 are used below.
        Vector2[] hitWallPoints = DrawRoomScript.drawRoomScript.shareMathD.getp(new Vector2(pa.x, pa.z), new Vector2(pb.x, pb.z), cOffsetWallFront);

        RoomPointDto _beginRoomPoint = null;
        RoomPointDto _endRoomPoint = null;
        ShareMethods.GetWallBeginAndEndPoint(_wall, out _beginRoomPoint, out _endRoomPoint);  //得到墙体的起点和终点

        // The wall end points are divided by exceptNum only, not by furnitureScale.
        Vector2 _beginPoint = new Vector2((float)_beginRoomPoint.x, (float)_beginRoomPoint.y) / ShareMethods.exceptNum; //起点
        Vector2 _endPoint = new Vector2((float)_endRoomPoint.x, (float)_endRoomPoint.y) / ShareMethods.exceptNum;   //终点

        Vector2 wallMeshPointA = (hitWallPoints[0] + hitWallPoints[1]) / 2;  //取墙的左边线中点

        Vector2 wallMeshPointB = (hitWallPoints[3] + hitWallPoints[2]) / 2;  //取墙的右边线中点

        Vector3 defwallMeshPoint_A = new Vector3(0f, 0, 0f);

        Vector3 defwallMeshPoint_B = new Vector3(0f, 0f, 0f);

        // Compares the midpoints of the two side edges with the wall's centre line and keeps the
        // edge that lies farther from it.
        if (DrawRoomScript.drawRoomScript.shareMathD.GetMinDistance(_beginPoint, _endPoint, wallMeshPointA) > DrawRoomScript.drawRoomScript.shareMathD.GetMinDistance(_beginPoint, _endPoint, wallMeshPointB)) //两条边线中点到墙线的距离，取较远的一边
        {
            defwallMeshPoint_A = new Vector3(hitWallPoints[0].x, 0, hitWallPoints[0].y);
            defwallMeshPoint_B = new Vector3(hitWallPoints[1].x, 0, hitWallPoints[1].y);
        }
        else // 否则
        {
            defwallMeshPoint_A = new Vector3(hitWallPoints[2].x, 0, hitWallPoints[2].y);  
            defwallMeshPoint_B = new Vector3(hitWallPoints[3].x, 0, hitWallPoints[3].y);  
        }

        // MarginFloor is converted to a scene height that is the strip's bottom edge.
        float _marginFloorY = (float)cYaoXianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;

        List<int> triangles = new List<int>();

        if (cYaoxianObj.GetComponent<MeshFilter>() == null)
        {
            cYaoxianObj.AddComponent<MeshFilter>();
            cYaoxianObj.AddComponent<MeshRenderer>();
        }
        Mesh yanXianMesh = cYaoxianObj.GetComponent<MeshFilter>().mesh;
        List<Vector3> yanXianVertice = new List<Vector3>();

        float tempHeight = ShareMethods.returnRoomHeight(_room);
        if (isFenQu)
        {
            // A zone starts at the top of its strip, that is margin plus width.
            _marginFloorY = (float)cYaoXianDto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale + ((float)cYaoXianDto.Width / ShareMethods.exceptNum) / ShareMethods.furnitureScale;

            ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMesh isFenQu"); 
            // Any higher strip that is not deleted and sits on the same side, compared without
            // regard to case, lowers the zone's top to that strip's margin. The last one in list
            // order wins.
            foreach (YaoXianDto tem in _wall.YaoXianList)
            {
                if (tem.DeleteStatus == 1)
                {
                    continue;
                }

                if (cYaoXianDto.WallMeshName.ToLower() == tem.WallMeshName.ToLower() && tem.GUID != cYaoXianDto.GUID && tem.MarginFloor > cYaoXianDto.MarginFloor)
                {
                    tempHeight = (((float)tem.MarginFloor / ShareMethods.exceptNum)) / ShareMethods.furnitureScale;
                }
            }

            Vector3 referencePoint = hitWallMesh.GetComponent<MeshFilter>().mesh.vertices[0];
            Vector3 point3 = new Vector3(defwallMeshPoint_A.x,  tempHeight, defwallMeshPoint_A.z);
            Vector3 point4 = new Vector3(defwallMeshPoint_B.x,  tempHeight, defwallMeshPoint_B.z);

            // The top corner nearer to the wall mesh's first vertex goes first, so vertices 0 and
            // 1 are the top edge and 2 and 3 the bottom edge, in the same direction as the wall.
            if (Vector3.Distance(referencePoint, point3) < Vector3.Distance(referencePoint, point4))
            {
                yanXianVertice.Add(point3);
                yanXianVertice.Add(point4);
                yanXianVertice.Add(new Vector3(defwallMeshPoint_B.x, _marginFloorY, defwallMeshPoint_B.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_A.x, _marginFloorY, defwallMeshPoint_A.z));
            }
            else
            {
                yanXianVertice.Add(point4);
                yanXianVertice.Add(point3);
                yanXianVertice.Add(new Vector3(defwallMeshPoint_A.x, _marginFloorY, defwallMeshPoint_A.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_B.x, _marginFloorY, defwallMeshPoint_B.z));
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMesh !isFenQu");
            Vector2 point1 = new Vector2(hitWallMesh.GetComponent<MeshFilter>().mesh.vertices[0].x, hitWallMesh.GetComponent<MeshFilter>().mesh.vertices[0].z);
            Vector2 point2 = new Vector2(defwallMeshPoint_A.x, defwallMeshPoint_A.z);
            Vector2 point3 = new Vector2(defwallMeshPoint_B.x, defwallMeshPoint_B.z);
            // The same ordering rule is used, but the distance is measured in XZ only.
            if (Vector2.Distance(point1, point2) < Vector2.Distance(point1, point3))
            {
                yanXianVertice.Add(new Vector3(defwallMeshPoint_A.x, _marginFloorY + cWidth, defwallMeshPoint_A.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_B.x, _marginFloorY + cWidth, defwallMeshPoint_B.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_B.x, _marginFloorY, defwallMeshPoint_B.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_A.x, _marginFloorY, defwallMeshPoint_A.z));
            }
            else
            {
                yanXianVertice.Add(new Vector3(defwallMeshPoint_B.x, _marginFloorY + cWidth, defwallMeshPoint_B.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_A.x, _marginFloorY + cWidth, defwallMeshPoint_A.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_A.x, _marginFloorY, defwallMeshPoint_A.z));
                yanXianVertice.Add(new Vector3(defwallMeshPoint_B.x, _marginFloorY, defwallMeshPoint_B.z));
            }
        }

        // The quad is split into the triangles (0,1,2) and (0,2,3) over the top-left, top-right,
        // bottom-right, bottom-left order.
        triangles.Clear();
        triangles.Add(0);
        triangles.Add(1);
        triangles.Add(2);

        triangles.Add(0);
        triangles.Add(2);
        triangles.Add(3);

        Vector3[] newVerts = new Vector3[yanXianVertice.Count];
        Vector2[] newUVs = new Vector2[yanXianVertice.Count];
        int[] newTris = new int[triangles.Count];

        //设置 mesh的 顶点， uv, 以及定点的连接方式
        for (int i = 0; i < newVerts.Length; i++)
        {
            newVerts[i].x = yanXianVertice[i].x;
            newVerts[i].y = yanXianVertice[i].y;
            newVerts[i].z = yanXianVertice[i].z;
            // The UVs start from the world x and y of each vertex; the refit call below then runs
            // with the texture sizes.
            newUVs[i] =  new Vector2(yanXianVertice[i].x,yanXianVertice[i].y);
        }
        // Vertices 1 and 2 form one vertical edge, so a distance under 0.001 means the quad has no
        // height, for example a zone whose top equals the strip's top. Such a quad gets no
        // MeshCollider.
        bool isCreateCollider= true;
        if(yanXianVertice.Count>=3)
        {
            float tempDi = Vector3.Distance(yanXianVertice[1], yanXianVertice[2]);
            if (tempDi < 0.001f)
            {
                isCreateCollider = false;
            }
        }
        for (int i = 0; i < triangles.Count; i++)
        {
            newTris[i] = triangles[i];
        }

        MeshFilter myMeshFileter = null;
        myMeshFileter = cYaoxianObj.GetComponent<MeshFilter>();
        myMeshFileter.mesh = ShareMethods.DrawMesh(newVerts, newUVs, newTris);

        if (cYaoxianObj.GetComponent<MeshCollider>() != null)  // 如果原先 有碰撞体，先销毁掉， 然后会被创立新的
        {
            MeshCollider[] meshCols = cYaoxianObj.GetComponents<MeshCollider>();
            foreach (MeshCollider meshCol in meshCols)
            {
                Destroy(meshCol);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianOrFenQuMesh  1");
        if (isCreateCollider)
        {
            cYaoxianObj.AddComponent<MeshCollider>();
        }
        
        
        if (!isFenQu)
        {
            ShareMethods.AccordingLengWidthRefreshMesh(cYaoxianObj, ShareMethods.yaoXianDefUVW, (float)cYaoXianDto.Width, ((float)cYaoXianDto.Width / ShareMethods.exceptNum) / ShareMethods.furnitureScale, 0, 0);
        }
        else
        {
            float _angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(newVerts[0].x, newVerts[0].z), new Vector2(newVerts[1].x, newVerts[1].z));
            // A zone needs a TexSize with two '_' separated numbers or the parse throws. TexOffset
            // is optional and defaults to 0.
            string[] strWallTextureSizeArray = cYaoXianDto.WallTex.TexSize.Split('_');
            float wallTexWidth = float.Parse(strWallTextureSizeArray[0]);
            float wallTexHeight = float.Parse(strWallTextureSizeArray[1]);
            float uOffsetWhenScale = 0f;
            float vOffsetWhenScale = 0f;
            if (!string.IsNullOrEmpty(cYaoXianDto.WallTex.TexOffset))
            {
                string[] strWallTextureOffsetArray = cYaoXianDto.WallTex.TexOffset.Split('_');
                uOffsetWhenScale = float.Parse(strWallTextureOffsetArray[0]);
                vOffsetWhenScale = float.Parse(strWallTextureOffsetArray[1]);
            }
            // The height passed is measured from the strip's margin up to the zone's top, so it
            // includes the strip width.
            ShareMethods.AccordingLengWidthRefreshMesh(cYaoxianObj, wallTexWidth, wallTexHeight, tempHeight - (((float)cYaoXianDto.MarginFloor) / ShareMethods.exceptNum) / ShareMethods.furnitureScale, uOffsetWhenScale, vOffsetWhenScale);
        }

        if (cYaoxianObj.GetComponent<Renderer>() != null && hitWallMesh.GetComponent<Renderer>() != null)
        {
            if (isFenQu)
            {
                CHouse3D.cHouse3D.setWallDefMat(cYaoxianObj, null);
            }
            // The shader is set after the default material, and the render queue and _Stencil are
            // copied from the wall face so the strip draws and masks like that face.
            cYaoxianObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
            cYaoxianObj.GetComponent<Renderer>().material.renderQueue = hitWallMesh.GetComponent<Renderer>().material.renderQueue;
            cYaoxianObj.GetComponent<Renderer>().material.SetInt("_Stencil", hitWallMesh.GetComponent<Renderer>().material.GetInt("_Stencil"));
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateYaoXianOrFenQuMesh end");
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianOrFenQuMesh  end");

    }

}
