/*
 * Applies saved materials to a loaded floor plan and manages the base image (facsimile) that a
 * plan is drawn over. The texture coroutines read walls, rooms, BoDaXian entries and custom images
 * from ShareMethods.currentProgramData. They resolve product IDs to Products through
 * CSencesController, request button images through DownloadManage and hand mesh work to
 * DownloadAndCreateAssect, waiting on most of those steps in turn so objects are finished one at a
 * time. The base-image methods follow a sequence: facsimileImageFilePath2 shows and downloads the
 * image and resets quavirioObj and its two drag points, facsimileChooseProportion turns the
 * drag-point distance and a typed length into a scale, and ExitFacsimile tears that state down.
 * The flags facsimileStart and facsimileState and houseLayoutSolutionDiagramDto carry the
 * base-image state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public partial class DrawRoomScript : MonoBehaviour
{
    #region 初始化相关设计
    
    /// <summary>
    /// Textures both sides of each given wall. Product IDs are resolved up front, then each side
    /// gets a product texture with its UV settings, a flat colour or the default material, and
    /// finally any custom images placed on it. Each loading box and custom image is awaited before
    /// the next begins.
    /// </summary>
    public IEnumerator SetAllWallTexture(List<RoomWallDto> setTexWalls, Dictionary<string, Products> allProDic = null)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAllWallTexture start");
        Dictionary<string, Products> proDic = null;
        // With no dictionary supplied, the IDs are gathered first so all products come from one
        // fnGetProductsByIDs call rather than one lookup per mesh. A caller that already holds the
        // products can pass them in and skip this pass.
        if (allProDic == null)
        {
            List<string> productIds = new List<string>();
            foreach (RoomWallDto _wall in setTexWalls) {
                // Null entries and walls with DeleteStatus 1 are skipped in both passes, so they
                // are neither fetched nor textured.
                if (_wall == null || _wall.DeleteStatus == 1)
                {
                    continue;
                }
                // An empty ID and "0" both mean no texture. The Contains check keeps each ID once,
                // so two walls sharing one product add a single entry.
                if (!string.IsNullOrEmpty(_wall.WallmeshATextureID) && _wall.WallmeshATextureID != "0")
                {
                    if (productIds.Contains(_wall.WallmeshATextureID) == false)
                    {
                        productIds.Add(_wall.WallmeshATextureID);
                    }
                }
                if (!string.IsNullOrEmpty(_wall.WallmeshBTextureID) && _wall.WallmeshBTextureID != "0")
                {
                    if (productIds.Contains(_wall.WallmeshBTextureID) == false)
                    {
                        productIds.Add(_wall.WallmeshBTextureID);
                    }
                }
            }
            proDic = CSencesController.Instance.fnGetProductsByIDs(productIds);
        }
        else
        {
            proDic = allProDic;
        }
        foreach (RoomWallDto _wall in setTexWalls)
        {
            if (_wall == null || _wall.DeleteStatus == 1)
            {
                continue; 
            }
            // A wall object holds up to two sides, found as children named WallMesh_A and
            // WallMesh_B. A side that is not found is left alone.
            GameObject _wallGObj = ShareMethods.getWallObjectByGUID(_wall.gUID);
            GameObject meshA = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "WallMesh_A");
            GameObject meshB = ShareMethods.GetSubGameObjectBySubName(_wallGObj, "WallMesh_B");
            if (meshA != null)
            {
                // The branch is chosen by the stored ID, not by the lookup result. A non-zero ID
                // that is absent from proDic leaves the mesh as it is, with no fallback to a
                // colour or to the default material.
                if (!string.IsNullOrEmpty(_wall.WallmeshATextureID) && _wall.WallmeshATextureID != "0")
                {
                    if (proDic.ContainsKey(_wall.WallmeshATextureID))
                    {
                        Products proLocal = proDic[_wall.WallmeshATextureID];
                        DownloadManage.downloadManage.downloadButtonImageUrl(proLocal.ButtonImageUrl, proLocal);
                        // Waits until the loading box for this mesh completes, so the UV edits
                        // that follow act on the material it has set up.
                        yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateWallLoadingBox(meshA, proLocal, _wall, 2);
                        // The render queue is read before the UV calls and written back after
                        // them, so any queue change those calls make is undone. The value 1 is
                        // only a placeholder: when the mesh has no Renderer it is never written.
                        int RenderQueen = 1;
                        if (meshA.GetComponent<Renderer>() != null)
                        {
                            RenderQueen = meshA.GetComponent<Renderer>().material.renderQueue;
                        }
                        if (_wall.WallMeshATex != null)
                        {
                            // The leading digit tags the kind of UV change: 0 for offset, 1 for
                            // size, 2 for angle, the same codes the floor methods pass to
                            // SetNewFloorUVMeshChange. Size and offset are skipped when empty, but
                            // the angle is always sent, even when it is 0.
                            if (!string.IsNullOrEmpty(_wall.WallMeshATex.TexSize))
                            {
                                ShareMethods.SetUVMeshChange_Size(meshA, "1_" + _wall.WallMeshATex.TexSize);
                            }
                            if (!string.IsNullOrEmpty(_wall.WallMeshATex.TexOffset))
                            {
                                ShareMethods.SetUVMeshChange_Offset(meshA, "0_" + _wall.WallMeshATex.TexOffset);
                            }
                            ShareMethods.SetUVMeshChange_Angle(meshA, "2_" + _wall.WallMeshATex.TexAngle);
                        }
                        if (meshA.GetComponent<Renderer>() != null)
                        {
                            meshA.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(_wall.WallmeshAcolor))
                {
                    // A colour is stored as three underscore-separated floats. For example,
                    // "0.5_0.25_1" gives Color(0.5, 0.25, 1) with alpha 1. Any other part count is
                    // ignored, and float.Parse throws on a part that is not a number in the
                    // current culture.
                    string[] colorParms = _wall.WallmeshAcolor.Split('_');
                    if (colorParms.Length == 3)
                    {
                        UnityEngine.Color colorA = new Color(float.Parse(colorParms[0]), float.Parse(colorParms[1]), float.Parse(colorParms[2]));
                        if (meshA.GetComponent<Renderer>() != null)
                        {
                            meshA.GetComponent<Renderer>().material.color = colorA;
                            // Clearing mainTexture lets the flat colour show instead of a texture
                            // left from before.
                            meshA.GetComponent<Renderer>().material.mainTexture = null;
                        }
                    }
                }
                else
                {
                    // With no texture ID and no colour, the side falls back to the default wall
                    // material.
                    CHouse3D.cHouse3D.setWallDefMat(meshA);
                }
				// Custom images are replayed after the side's material is set. An image belongs to
				// this side when its WallGUID equals the wall's gUID and its WallMeshName is a
				// substring of the mesh name. State 1 entries are skipped, and each match is
				// awaited before the next.
				foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (parms == null || parms.State == 1)
                    {
                        continue;
                    }
                    if (parms.WallGUID == _wall.gUID && meshA.name.Contains(parms.WallMeshName))
                    {
                        yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true);
                    }
                }
            }
            // Side B repeats side A's steps using the B fields.
            if (meshB != null)
            {
                if (!string.IsNullOrEmpty(_wall.WallmeshBTextureID) && _wall.WallmeshBTextureID != "0")
                {
                    if (proDic.ContainsKey(_wall.WallmeshBTextureID))
                    {
                        Products proLocal = proDic[_wall.WallmeshBTextureID];
                        DownloadManage.downloadManage.downloadButtonImageUrl(proLocal.ButtonImageUrl, proLocal);
                        yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateWallLoadingBox(meshB, proLocal, _wall, 2);
                        int RenderQueen = 1;
                        if (meshB.GetComponent<Renderer>() != null)
                        {
                            RenderQueen = meshB.GetComponent<Renderer>().material.renderQueue;
                        }
                        if (_wall.WallMeshBTex != null)
                        {
                            if (!string.IsNullOrEmpty(_wall.WallMeshBTex.TexSize))
                            {
                                ShareMethods.SetUVMeshChange_Size(meshB, "1_" + _wall.WallMeshBTex.TexSize);
                            }
                            if (!string.IsNullOrEmpty(_wall.WallMeshBTex.TexOffset))
                            {
                                ShareMethods.SetUVMeshChange_Offset(meshB, "0_" + _wall.WallMeshBTex.TexOffset);
                            }
                            ShareMethods.SetUVMeshChange_Angle(meshB, "2_" + _wall.WallMeshBTex.TexAngle);
                        }
                        if (meshB.GetComponent<Renderer>() != null)
                        {
                            meshB.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(_wall.WallmeshBcolor))
                {
                    string[] colorParms = _wall.WallmeshBcolor.Split('_');
                    if (colorParms.Length == 3)
                    {
                        UnityEngine.Color colorA = new Color(float.Parse(colorParms[0]), float.Parse(colorParms[1]), float.Parse(colorParms[2]));
                        if (meshB.GetComponent<Renderer>() != null)
                        {
                            meshB.GetComponent<Renderer>().material.color = colorA;
                            meshB.GetComponent<Renderer>().material.mainTexture = null;
                        }
                    }
                }
                else
                {
                    CHouse3D.cHouse3D.setWallDefMat(meshB);
                }
				foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (parms == null || parms.State == 1)
                    {
                        continue;
                    }
                    if (parms.WallGUID == _wall.gUID && meshB.name.Contains(parms.WallMeshName))
                    {
                        yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true);
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAllWallTexture end");
    }

    /// <summary>
    /// Builds 2D floor visuals for every live room. One pass collects the floor and BoDaXian
    /// product IDs, then after one frame all products are fetched at once. A second pass creates
    /// floor loading boxes, custom-image floors and BoDaXian objects.
    /// </summary>
    public IEnumerator SetAll2DFloorTexture()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAll2DFloorTexture start");
        List<string> productIDs = new List<string>();
		foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            if (_room == null || _room.DeleteStatus == 1)
            {
                continue;
            }

            // Unlike the wall checks, IDs here are parsed, so "00" also counts as none. A
            // non-numeric ID makes int.Parse throw FormatException, which ends the coroutine.
            if (!string.IsNullOrEmpty(_room.floorTextureID) && int.Parse(_room.floorTextureID) != 0)
            {
                if (productIDs.Contains(_room.floorTextureID) == false)
                {
                    productIDs.Add(_room.floorTextureID);
                }
            }


            if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)

            {
                List<BoDaXianDto> boDaXianDtoList = _room.BoDaXianList;
                foreach (var _boDaXian in boDaXianDtoList)
                {
                    if (_boDaXian == null || _boDaXian.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(_boDaXian.BoDaXianTex.ProductID) && int.Parse(_boDaXian.BoDaXianTex.ProductID) != 0)
                    {
                        if (productIDs.Contains(_boDaXian.BoDaXianTex.ProductID) == false)
                        {
                            productIDs.Add(_boDaXian.BoDaXianTex.ProductID);
                        }
                    }
                    if (!string.IsNullOrEmpty(_boDaXian.FloorTex.ProductID) && int.Parse(_boDaXian.FloorTex.ProductID) != 0)
                    {
                        if (productIDs.Contains(_boDaXian.FloorTex.ProductID) == false)
                        {
                            productIDs.Add(_boDaXian.FloorTex.ProductID);
                        }
                    }
                }
            }
        }
        // Waits one frame before the product lookup.
        yield return 0;
        Dictionary<string, Products> proDic = CSencesController.Instance.fnGetProductsByIDs(productIDs);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAll2DFloorTexture 1");
		foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            if (_room == null || _room.DeleteStatus == 1)
            {
                continue;
            }
            // A null result sends the room to the custom-image branch instead of a product floor.
            Products proLocal = proDic.GetProductDto(_room.floorTextureID);
            if (proLocal != null)
            {
                DownloadManage.downloadManage.downloadButtonImageUrl(proLocal.ButtonImageUrl, proLocal);
                // The 2D floor loading box is not yielded on, unlike the wall and 3D floor paths.
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBoxIn2D(_room, proLocal);
            }
            else
            {
				List<HouseUsedCustomImage> HouseUsedCustomImageList = ShareMethods.currentProgramData.HouseUsedCustomImage;
				foreach (var parms in HouseUsedCustomImageList)
				{
                    if (parms == null || parms.State == 1)
                    {
                        continue;
                    }
                    // The match uses Contains, so any custom image whose WallGUID includes the
                    // room's gUID is applied to this floor. Several matches are applied in list
                    // order.
                    if (parms.WallGUID.Contains(_room.gUID))
                    {
                        GameObject floorGObj = ShareMethods.GetFloorGObj(_room.gUID);
                        if (floorGObj != null)
                        {
                            // The floor material is changed before the mesh is resized to the
                            // image's Width and Height. The texture download then hands its result
                            // and floorGObj to DownLoadCustomTextureCallBack.
                            ChangeFloorMaterial.changeFloorMaterial(floorGObj, _room);
                            GameObject gameObj = ShareMethods.GetFloorGObj(_room.gUID);
                            ShareMethods.Refresh2DFloorMesh(gameObj, (float)parms.Width, (float)parms.Height);
                            UserCustomImage cusImages = CSencesController.Instance.fnGetUserCustomImageLocal(parms.ImageGUID);
                            DownloadManage.downloadManage.downloadCustomTestureAsset2(cusImages.DownloadUrl, new DownloadManage.DownLoadCustomTextureCallBack(CHouse3D_DragObject.current.DownLoadCustomTextureCallBack), floorGObj);
                        }
                    }
                }
            }
            
            // A BoDaXian object is created for every live entry, even when neither of its products
            // resolves. The product lookups here only start button-image downloads.
            if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)

            {
                List<BoDaXianDto> boDaXianDtoList = _room.BoDaXianList;
                foreach (var _boDaXian in boDaXianDtoList)
                {
                    if (_boDaXian == null || _boDaXian.DeleteStatus == 1)
                    {
                        continue;
                    }
                    Products bodaxianProLocal = proDic.GetProductDto(_boDaXian.BoDaXianTex.ProductID);
                    if (bodaxianProLocal != null)
                    {
                        DownloadManage.downloadManage.downloadButtonImageUrl(bodaxianProLocal.ButtonImageUrl, bodaxianProLocal);
                    }
                    Products floorProLocal = proDic.GetProductDto(_boDaXian.FloorTex.ProductID);
                    if (floorProLocal != null)
                    {
                        DownloadManage.downloadManage.downloadButtonImageUrl(floorProLocal.ButtonImageUrl, floorProLocal);
                    }

                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianObj(_boDaXian);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAll2DFloorTexture end");
    }

    //设置当前房间天花板 地板的材质贴图

    public IEnumerator SetChoose3DCeilingFloorTexture(RoomDto _room)
    {
        // Applies one room's saved ceiling and floor in 3D, in this order: ceiling product or
        // colour, floor product, floor UV settings, BoDaXian button images, custom images on
        // either surface, then createCurrentRoomBoDaXian. Each loading step runs through
        // StartCoroutine and is awaited before the next.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture start");
        GameObject ceilGObj =null;
        GameObject floorGObj = null;
        ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(_room.gUID, out ceilGObj, out floorGObj);
        // Work goes ahead when either surface exists. The custom-image matching below tests each
        // surface for null on its own.
        if (ceilGObj != null || floorGObj != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture 1");
            // An ID that parses to 0 means no ceiling product, and only then is a stored ceiling
            // colour used. A non-numeric ID throws in int.Parse.
            if (!string.IsNullOrEmpty(_room.ceilingTextureID) && int.Parse(_room.ceilingTextureID) != 0)
            {
                Products ceilingProLocal = CSencesController.Instance.fnGetProducts(_room.ceilingTextureID, null, null);
                DownloadManage.downloadManage.downloadButtonImageUrl(ceilingProLocal.ButtonImageUrl, ceilingProLocal);
                yield return StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateCellingLoadingBox(_room));
            }
            else
            {
                if (_room.ceilingTextureColor != null && _room.ceilingTextureColor != string.Empty)
                {
                    setCeilingColor(ceilGObj, _room.ceilingTextureColor);
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture 2");
            if (!string.IsNullOrEmpty(_room.floorTextureID) && int.Parse(_room.floorTextureID) != 0)
            {
                Products floorProLocal = CSencesController.Instance.fnGetProducts(_room.floorTextureID, null, null);
                DownloadManage.downloadManage.downloadButtonImageUrl(floorProLocal.ButtonImageUrl, floorProLocal);
                yield return StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBox(_room, floorProLocal));
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture 3");
            // The UV settings run after the floor loading box has finished, in the order offset,
            // size, angle. An angle of 0 is not sent, unlike on walls, where the angle is always
            // sent.
            if (_room.FloorTex != null && _room.FloorTex.ProductID != null && _room.FloorTex.ProductID.Length > 0)
            {
                if (_room.FloorTex.TexOffset != null && _room.FloorTex.TexOffset.Length > 0)
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorGObj, "0_" + _room.FloorTex.TexOffset);
                }
                if (_room.FloorTex.TexSize != null && _room.FloorTex.TexSize.Length > 0)
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorGObj, "1_" + _room.FloorTex.TexSize);
                }
                if (_room.FloorTex.TexAngle != 0)
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorGObj, "2_" + _room.FloorTex.TexAngle);
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture 4");
            if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)
            {
				// Only button images are requested for BoDaXian entries here. Their objects come
				// from createCurrentRoomBoDaXian at the end.
				foreach (BoDaXianDto _boDaXian in _room.BoDaXianList)
                {
                    if (_boDaXian.DeleteStatus == 1)
                    {
                        continue;
                    }
                    Products bodaxianProLocal = CSencesController.Instance.fnGetProducts(_boDaXian.BoDaXianTex.ProductID, null, null);
                    DownloadManage.downloadManage.downloadButtonImageUrl(bodaxianProLocal.ButtonImageUrl, bodaxianProLocal);
                    Products floorProLocal = CSencesController.Instance.fnGetProducts(_boDaXian.FloorTex.ProductID, null, null);
                    if (floorProLocal != null)
                    {
                        DownloadManage.downloadManage.downloadButtonImageUrl(floorProLocal.ButtonImageUrl, floorProLocal);
                    }
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture 5");
			// A custom image belongs to a surface when its WallGUID equals that surface object's
			// name. State 1 entries are skipped, and each match is created and awaited in list
			// order.
			foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (parms.State == 1)
                    continue;
                if (floorGObj != null && parms.WallGUID == floorGObj.name)
                {
                    yield return StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true));
                }
                if (ceilGObj != null && parms.WallGUID == ceilGObj.name)
                {
                    yield return StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true));
                }
            }
            createCurrentRoomBoDaXian(_room, false);
            // One frame passes before the closing log entry.
            yield return 0;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetChoose3DCeilingFloorTexture end");
    }

    //设置全部ceiling和floor的贴图
    public IEnumerator SetAllCeilAndFloorTexture()
    {
        // Runs the single-room steps for every room in RoomList, with these differences: loading
        // boxes are yielded directly rather than through StartCoroutine, the ceiling loading box
        // also receives the product, floor UVs depend on newDizhuanID, and only floor custom
        // images are replayed.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAllCeilAndFloorTexture start");
		foreach (RoomDto _room in ShareMethods.currentProgramData.RoomList)
        {
            GameObject ceilGObj = null;
            GameObject floorGObj = null;
            ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(_room.gUID, out ceilGObj, out floorGObj);
            // Unlike the single-room method, a room is skipped unless both its ceiling and its
            // floor object exist. Deleted rooms are not filtered here.
            if (ceilGObj == null || floorGObj == null)
            {
                continue;
            }
            // IDs are compared as strings against "0", so nothing is parsed for this check.
            if (!string.IsNullOrEmpty(_room.ceilingTextureID) && _room.ceilingTextureID != "0")
            {
                Products ceilingProLocal = CSencesController.Instance.fnGetProducts(_room.ceilingTextureID, null, null);
                DownloadManage.downloadManage.downloadButtonImageUrl(ceilingProLocal.ButtonImageUrl, ceilingProLocal);
                yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateCellingLoadingBox(_room, ceilingProLocal);
            }
            else
            {
                if (_room.ceilingTextureColor != null && _room.ceilingTextureColor != string.Empty)
                {
                    setCeilingColor(ceilGObj, _room.ceilingTextureColor);
                }
            }
            if (!string.IsNullOrEmpty(_room.floorTextureID) && _room.floorTextureID != "0")
            {
                Products floorProLocal = CSencesController.Instance.fnGetProducts(_room.floorTextureID, null, null);
                DownloadManage.downloadManage.downloadButtonImageUrl(floorProLocal.ButtonImageUrl, floorProLocal);
                yield return DownloadAndCreateAssect.downloadAndCreateAssect.CreateFloorLoadingBox(_room, floorProLocal);
            }
            if (_room.FloorTex != null && _room.FloorTex.ProductID != null && _room.FloorTex.ProductID.Length > 0)
            {
                // Each UV setting is applied only when the ID parsed in its condition is greater
                // than ShareMethods.newDizhuanID. For lower IDs, the floor keeps the UVs it had
                // after its loading box.
                if (_room.FloorTex.TexOffset != null && _room.FloorTex.TexOffset.Length > 0 && int.Parse(_room.FloorTex.ProductID) > ShareMethods.newDizhuanID)
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorGObj, "0_" + _room.FloorTex.TexOffset);
                }
                if (_room.FloorTex.TexSize != null && _room.FloorTex.TexSize.Length > 0 && int.Parse(_room.floorTextureID) > ShareMethods.newDizhuanID)
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorGObj, "1_" + _room.FloorTex.TexSize);
                }
                if (_room.FloorTex.TexAngle != 0 && int.Parse(_room.floorTextureID) > ShareMethods.newDizhuanID)
                {
                    ShareMethods.SetNewFloorUVMeshChange(floorGObj, "2_" + _room.FloorTex.TexAngle);
                }
            }
            if (_room.BoDaXianList != null && _room.BoDaXianList.Count > 0)
            {
				foreach (BoDaXianDto _boDaXian in _room.BoDaXianList)
                {
                    if (_boDaXian.DeleteStatus == 1)
                    {
                        continue;
                    }
                    Products bodaxianProLocal = CSencesController.Instance.fnGetProducts(_boDaXian.BoDaXianTex.ProductID, null,null);
                    DownloadManage.downloadManage.downloadButtonImageUrl(bodaxianProLocal.ButtonImageUrl, bodaxianProLocal);
                    Products floorProLocal = CSencesController.Instance.fnGetProducts(_boDaXian.FloorTex.ProductID, null, null);
                    if (floorProLocal != null)
                    {
                        DownloadManage.downloadManage.downloadButtonImageUrl(floorProLocal.ButtonImageUrl, floorProLocal);
                    }
                }
            }
			// Only custom images whose WallGUID equals the floor object's name are replayed.
			// Ceiling matches are not handled in this loop.
			foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (parms.State == 1)
                    continue;
                if (parms.WallGUID == floorGObj.name)
                {
                    yield return CHouse3D_DragObject.current.CreateCustomImageTo3D(parms, true);
                }
            }
            createCurrentRoomBoDaXian(_room, false);
            // Yielding once per room spreads the rooms over successive frames.
            yield return 0;

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAllCeilAndFloorTexture end");
    }

	public void setCeilingColor(GameObject cObj , string ceilingColor)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setCeilingColor");
        // Expects the same r_g_b form as the wall colours. A string with any other part count is
        // ignored.
        if (ceilingColor.Split('_').Length == 3)
        {
            float r = float.Parse(ceilingColor.Split('_')[0]);
            float g = float.Parse(ceilingColor.Split('_')[1]);
            float b = float.Parse(ceilingColor.Split('_')[2]);
        }
    }

    #endregion
    #region 底图加载相关方法
    /// <summary>
    /// 加载底图
    /// </summary>
    /// <param name="path">底图路径</param>
    /// <param name="IsEnterFacsimile">底图是否刚传入 否:已经在平面图里有该底图</param>
    /// <returns></returns>
    public IEnumerator facsimileImageFilePath2(string path, bool IsEnterFacsimile)
    {
        // A newly entered image (IsEnterFacsimile) resets the drag points and records the file. An
        // image already in the plan is only downloaded again. Both paths then reset the anchors,
        // wait one frame and set both facsimile flags.
        GlobalObject.facsimileTexture.SetActive(true);
        FailedLoadFas = false;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("facsimileImageFilePath2 start");
        if (IsEnterFacsimile)
        {
            string fasPath = path;
            string path2 = path;
            path2 = ShareMethods.ReturnChoosePath(path2);
            // The path that is displayed and stored is the one QualityImage.getThumImage builds
            // from the original and from ReturnChoosePath's result, not the raw path.
            fasPath =  QualityImage.getThumImage(path, 18, path2);
            GlobalObject.quavirioObj.transform.localPosition = new Vector3(0, 0, 0);
            // The drag points start at x = -80 and x = 80, so their distance is 160 and the drag
            // background width set below becomes 2000 + 160 = 2160. facsimileChooseProportion
            // later reads these positions to measure.
            GlobalObject.leftDragPointObj.transform.localPosition = new Vector3(-80, 0, 0);
            GlobalObject.rightDragPointObj.transform.localPosition = new Vector3(80, 0, 0);

            GlobalObject.quavirioObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            GameObject lengthTextObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.quavirioObj, "length");
            if (lengthTextObj != null)
            {
                lengthTextObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            GlobalObject.leftDragPointObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            GlobalObject.rightDragPointObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            GlobalObject.quavirioObj.SetActive(true);
            GlobalObject.fasDragBG.GetComponent<UISprite>().width = 2000 + (int)Vector3.Distance(GlobalObject.leftDragPointObj.transform.localPosition, GlobalObject.rightDragPointObj.transform.localPosition);
            GlobalObject.leftDragPointObj.SetActive(true);
            GlobalObject.rightDragPointObj.SetActive(true);
            GlobalObject.facsimileTexture.transform.localPosition = new Vector3(0, 0, 0);
            ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.facsimileImagename = fasPath;
            ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl = fasPath;

            string[] path_parm = path.Split('/');
            // The gUID is the last path segment up to its first dot. For example,
            // "/img/plan.v2.png" gives "plan".
            ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.gUID = path_parm[path_parm.Length - 1].Split('.')[0];

            #region linmo
            DownloadManage.downloadManage.downloadLinMoTestureAsset(fasPath, new DownloadManage.DownLoadTextureCallBack(DownLoadFacsimileTextureCallBack), GlobalObject.facsimileTexture);
            #endregion

            #region int32overflow

            float curlengthLR = GlobalObject.quavirioTexture.height;
            #region int32overflow
            // The 2f * 80f width matches the 160 units between the two drag points set above.
            SetQuavirioImageUV(GlobalObject.quavirioObj, 2f * 80f, 2f * 14f);
            #endregion
            #endregion
        }
        else
        {
            if (path.ToLower().StartsWith("https://") || path.ToLower().StartsWith("http://"))
            {
                // Only http and https paths clear FasDownloadAccomplish before downloading. A
                // local path leaves the flag as it was.
                DownloadManage.downloadManage.FasDownloadAccomplish = false;
            }
            DownloadManage.downloadManage.downloadCustomTestureAsset2(path, new DownloadManage.DownLoadCustomTextureCallBack(DownLoadFacsimileTextureCallBack), GlobalObject.facsimileTexture);
        }
        // The house and background anchors return to the origin at unit scale, so the image starts
        // unscaled. facsimileChooseProportion later rescales BGanchor.
        GlobalObject.houseAnchor.transform.localPosition = new Vector3(0, 0, 0);
        GlobalObject.houseAnchor.transform.localScale = new Vector3(1, 1, 1);
        BGanchor.transform.localPosition = new Vector3(0, 0, 0);
        BGanchor.transform.localScale = new Vector3(1, 1, 1);
        yield return 0;

        // These flags are set only after the one-frame wait. fnLoadFacsimileImageEnd is reported
        // only for a newly entered image.
        facsimileStart = true;
        facsimileState = true;
        if (IsEnterFacsimile)
        {
            CSencesController.Instance.fnLoadFacsimileImageEnd();
            
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("facsimileImageFilePath2 3");
        // The stored diagram angle is applied on both paths.
        GlobalObject.facsimileTexture.transform.localEulerAngles = new Vector3(0, 0, (float)ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.angle);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("facsimileImageFilePath2 end");
    }
    /// <summary>
    /// Turns the distance between the two drag points and a typed real length into a plan scale,
    /// resizes the base image to match and reports the result. The scale argument is divided by 10,
    /// and the drag-point distance is divided by houseAnchor's x scale and doubled. For example,
    /// "3000" gives 300, and points at ±80 with anchor scale 1 give 160 / 1 * 2 = 320, so scaleTmp
    /// = 300 / 320 = 0.9375. A non-zero proportionNum replaces that ratio outright.
    /// </summary>
    public void facsimileChooseProportion(string scale , float proportionNum = 0)
    {

        ShareMethods.shareMethods.AddLogStrMessage("facsimileChooseProportion start");
        if (GlobalObject.facsimileTexture != null)
        {
            GlobalObject.facsimileTexture.SetActive(true);
        }
        facsimileStart = false;
        float num = shareMathD.StringToFloat(scale) / 10;

        Vector2 leftPos = new Vector2(GlobalObject.leftDragPointObj.transform.localPosition.x, GlobalObject.leftDragPointObj.transform.localPosition.y);
        Vector2 rigthPos = new Vector2(GlobalObject.rightDragPointObj.transform.localPosition.x, GlobalObject.rightDragPointObj.transform.localPosition.y);
        // If the two points coincide, the width is 0 and the float division gives Infinity or NaN
        // instead of throwing.
        float roomSize2DWidth = Vector2.Distance(leftPos, rigthPos) / GlobalObject.houseAnchor.transform.localScale.x * 2f;
        float scaleTmp = num / roomSize2DWidth;

        if (proportionNum != 0)
            scaleTmp = proportionNum; //收藏平面图初始化

        // The scale is worked out before this check, but nothing further changes unless the image
        // has a Renderer. Without one, facsimileState is cleared and the method returns.
        if (GlobalObject.facsimileTexture == null || GlobalObject.facsimileTexture.GetComponent<Renderer>() == null)
        {
            facsimileState = false;
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("facsimileChooseProportion 1");

        facsimileImgWidth = GlobalObject.facsimileTexture.GetComponent<Renderer>().material.mainTexture.width;
        facsimileImgHeight = GlobalObject.facsimileTexture.GetComponent<Renderer>().material.mainTexture.height;

		// For example, with scaleTmp 0.9375, a 1000 x 800 texture becomes 937.5 x 750. Those sizes
		// go both to SetFacsimileImageUV and into the reported JSON.
		float curWidth = scaleTmp* GlobalObject.facsimileTexture.GetComponent<Renderer>().material.mainTexture.width;
		float curHeight = scaleTmp* GlobalObject.facsimileTexture.GetComponent<Renderer>().material.mainTexture.height;
        SetFacsimileImageUV(GlobalObject.facsimileTexture, curWidth, curHeight, false);

        ShareMethods.shareMethods.AddLogStrMessage("facsimileChooseProportion 2");

        GlobalObject.quavirioObj.SetActive(false);
        GlobalObject.leftDragPointObj.SetActive(false);
        GlobalObject.rightDragPointObj.SetActive(false);
        // History is cleared once the scale is fixed, so no step recorded before the rescale can
        // be undone or redone afterwards.
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        // BGanchor takes the inverse scale, for example 1 / 0.9375 ≈ 1.067. The ratio itself is
        // stored as the diagram's scale.
        BGanchor.transform.localScale = new Vector3(1 / scaleTmp, 1 / scaleTmp, 1 / scaleTmp);
		ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale = scaleTmp;
        GlobalObject.facsimileTexture.transform.localEulerAngles = new Vector3(0, 0, (float)ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.angle);
        FacsimileRealScaleEndReturnData returnData = new FacsimileRealScaleEndReturnData()
        {
            url = ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl,
            width = curWidth,
            height = curHeight
        };


        // The payload is LitJson output with the fields url, width and height.
        string returnJson_1 = LitJson.JsonMapper.ToJson(returnData);

        CSencesController.Instance.fnFacsimileRealScaleEnd(returnJson_1);
        // Only Windows and Android clear the loading indicator here.
        if (ShareMethods.curDeviceType == MyDeviceType.Windows || ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            CUserInterface.fnSetLoading("0");
        }
        ShareMethods.shareMethods.AddLogStrMessage("facsimileChooseProportion end");
    }

    /// <summary>
    /// Clears the base-image state. It hides the image, quavirioObj and both drag points, resets
    /// the label to "0", empties two ShareMethods asset dictionaries, closes an open
    /// InputNumberPanel and clears undo history. A new diagram DTO then drops the stored image
    /// name, URL, gUID, scale and angle together.
    /// </summary>
    public void ExitFacsimile()
    {
        facsimileStart = false;
        if (GlobalObject.facsimileTexture.GetComponent<Renderer>() != null && GlobalObject.facsimileTexture.GetComponent<Renderer>().material != null)
        {
            GlobalObject.facsimileTexture.GetComponent<Renderer>().material.mainTexture = null;
        }
        GlobalObject.facsimileTexture.SetActive(false);
        GlobalObject.quavirioObj.SetActive(false);
        if (GlobalObject.quavirioObj.transform.GetChild(0) != null && GlobalObject.quavirioObj.transform.GetChild(0).GetComponent<UILabel>() != null)
        {
            GlobalObject.quavirioObj.transform.GetChild(0).GetComponent<UILabel>().text = "0";
        }

        foreach (string assetKey in ShareMethods.shareMethods.textureAssetDic.Keys)
        {
            Texture2D texture2D = ShareMethods.shareMethods.textureAssetDic[assetKey];
            if (texture2D != null)
            {
                texture2D = null;
            }
        }
        // These are ShareMethods-wide dictionaries, so every entry is dropped, not only entries
        // for the base image.
        ShareMethods.shareMethods.textureAssetDic.Clear();

        foreach (string assetKey in ShareMethods.shareMethods.loaderObjectDic.Keys)
        {
            UnityEngine.Object cachedObj = ShareMethods.shareMethods.loaderObjectDic[assetKey];
            if (cachedObj != null)
            {
                cachedObj = null;
            }
        }
        ShareMethods.shareMethods.loaderObjectDic.Clear();
        GlobalObject.leftDragPointObj.SetActive(false);
        GlobalObject.rightDragPointObj.SetActive(false);
        if (InputNumberPanel.Instance.gameObject.activeSelf)
        {
            InputNumberPanel.Instance.Close(false);
        }
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.ClearUndoAndRedo();
        ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto = new HouseLayoutSolutionDiagramDto();
    }
    #endregion
}//class
