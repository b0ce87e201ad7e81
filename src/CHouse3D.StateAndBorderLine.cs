/*
 * Manages the editing state and geometry of a boDaXian polyline, switches the 3D camera into and
 * out of a top-down drawing mode, applies texture quality, and packages scene data as JSON for
 * outside callers. The boDaXian methods share boDaXianPointList and boDaXianWallList, and find
 * each scene object among the children of GlobalObject.boDaXianParent by a GUID used as its name.
 * Entering drawing mode with setBoDaXianOpenDrawState(true) has to come before points are drawn,
 * and cancelHandBoDaXian destroys them and leaves the mode again. returnPrintData runs as a
 * coroutine. It groups the non-deleted products into print lines, briefly drops to 2D to capture
 * the screen at two sizes, returns to 3D if it started there, and hands the JSON on. The
 * double-click and cloud-render methods copy product and sub-texture records into DTOs, converting
 * some values along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

using DG.Tweening;
using LitJson;


public partial class CHouse3D : MonoBehaviour
{

    #region 逻辑成员属性


    public static bool isRoam = false;


    [UnityEngine.HideInInspector]
    public static int homeModeWallStatus = 0;

    /// <summary>
    /// 存放所有3D模式下的墙体
    /// </summary>
    public static List<GameObject> all3DWallParent = new List<GameObject>();

    /// <summary>
    /// 存放所有3D模式下天花板
    /// </summary>
    public static List<GameObject> all3DCeilingParent = new List<GameObject>();

    /// <summary>
    /// 存放所有3d模式下的地板
    /// </summary>
    public static List<GameObject> all3DFloorParent = new List<GameObject>();

    /// <summary>
    /// Wrappers for placed 3D objects. setBoDaXianOpenDrawState walks this list to hide or restore
    /// the current room's products, and skips null entries.
    /// </summary>
    public static List<FurnitureInfo3D> FurnitureInfoList = new List<FurnitureInfo3D>();

    /// <summary>
    /// Static like the lists above, so every CHouse3D instance sees the same point lists.
    /// </summary>
    public static List<List<RoomPointDto>> clockwisePoints = new List<List<RoomPointDto>>();
    public static List<RoomPointDto> roomPoints = new List<RoomPointDto>();

    #endregion

    /// <summary>
    /// 是否展示全景模型的开关,当前户型中所有全景图隐藏或展示的切换状态
    /// 为true的时候默认展示全景模型，默认状态为true
    /// </summary>
    public static bool isShowHideWallSwitch = true;

    #region 波打线
    /// <summary>
    /// Replaces the last drawn segment with one of the requested length, keeping its start point
    /// and direction. It needs at least two points in boDaXianPointList, because it reads index
    /// Count - 2, and fewer throws. The new end point is moved by length / 10, so a length of 500
    /// gives an offset of 50 units.
    /// </summary>
    public void SetCurrentBoDaXianLength(float length)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurrentBoDaXianLength start");
        Vector2 startV = new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 2].X, (float)boDaXianPointList[boDaXianPointList.Count - 2].Y);
        Vector2 endV = new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 1].X, (float)boDaXianPointList[boDaXianPointList.Count - 1].Y);
        // anglefromLine gives degrees: each trig call below multiplies by 0.017453292 (pi / 180)
        // to convert to radians.
        float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(startV, endV);
        float tAngle_X = 0f;
        float tAngle_Y = 0f;
        // Angles strictly between 135 and 225 take this branch; every other angle, including the
        // exact values 135 and 225, falls to the else branch. Example: start (100, 200), end to
        // its left at 180 degrees, length 500: x = 100 + 50 * cos(180) = 50, y = 200 - 50 *
        // sin(180) = 200, so the point lands 50 units toward the old end.
        if ((angle > 135 && angle < 225) || (angle > 315 && angle < 45))
        {
            if (endV.x < startV.x)
            {
                tAngle_X = startV.x + (length / 10f) * Mathf.Cos(0.017453292f * angle);
            }
            else
            {
                tAngle_X = startV.x - (length / 10f) * Mathf.Cos(0.017453292f * angle);
            }
            if (endV.y > startV.y)
            {
                tAngle_Y = startV.y - (length / 10f) * Mathf.Sin(0.017453292f * angle);
            }
            else
            {
                tAngle_Y = startV.y - (length / 10f) * Mathf.Sin(0.017453292f * angle);
            }
        }

        else
        {
            if (endV.x > startV.x)
            {
                tAngle_X = startV.x - (length / 10f) * Mathf.Cos(0.017453292f * angle);
            }
            else
            {
                tAngle_X = startV.x - (length / 10f) * Mathf.Cos(0.017453292f * angle);
            }
            if (endV.y > startV.y)
            {
                tAngle_Y = startV.y - (length / 10f) * Mathf.Sin(0.017453292f * angle);
            }
            else
            {
                tAngle_Y = startV.y - (length / 10f) * Mathf.Sin(0.017453292f * angle);
            }
        }
        // The 2D y coordinate becomes world z on the ground plane at height 0.
        Vector3 v = new Vector3(tAngle_X, 0, tAngle_Y);
        // With no wall entries nothing is replaced and the computed point is dropped. Otherwise
        // the last wall and last point are removed, both their scene objects and their list
        // entries, before CreateBoDaXianDto rebuilds them from the new point.
        if (boDaXianWallList.Count > 0)
        {
            GameObject tempGObj = getBoDaXianObj(boDaXianWallList[boDaXianWallList.Count - 1].GUID);
            if (tempGObj != null)
            {
                Destroy(tempGObj);
            }
            boDaXianWallList.RemoveAt(boDaXianWallList.Count - 1);
            GameObject tempGObj2 = getBoDaXianObj(boDaXianPointList[boDaXianPointList.Count - 1].temporaryGUID);
            if (tempGObj2 != null)
            {
                Destroy(tempGObj2);
            }
            boDaXianPointList.RemoveAt(boDaXianPointList.Count - 1);
            CreateBoDaXianDto(v, false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurrentBoDaXianLength end");
    }

    /// <summary>
    /// Builds a flat quad for one boDaXian piece from the first four entries of boLine, which must
    /// hold at least four points. Coordinates are divided by ShareMethods.exceptNum and laid on the
    /// x/z plane at y = 0.
    /// </summary>
    public void setBoDaXianGObjMesh(GameObject boDaXianGObj, Vector2[] boLine)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setBoDaXianGObjMesh start");
        List<Vector3> verts = new List<Vector3>();
        verts.Add(new Vector3(boLine[0].x / ShareMethods.exceptNum, 0, boLine[0].y / ShareMethods.exceptNum));
        verts.Add(new Vector3(boLine[1].x / ShareMethods.exceptNum, 0, boLine[1].y / ShareMethods.exceptNum));
        verts.Add(new Vector3(boLine[2].x / ShareMethods.exceptNum, 0, boLine[2].y / ShareMethods.exceptNum));
        verts.Add(new Vector3(boLine[3].x / ShareMethods.exceptNum, 0, boLine[3].y / ShareMethods.exceptNum));
        // All vertices lie at y = 0, so a Y scale of -1 moves none of them. It does mirror the
        // transform, which reverses the winding Unity uses for culling, so counter-clockwise
        // outlines face the same way as clockwise ones.
        if (DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(new List<Vector2>(boLine)))
        {
            boDaXianGObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            boDaXianGObj.transform.localScale = new Vector3(1, -1, 1);
        }
        Vector2[] uvs = new Vector2[verts.Count];
        // Two triangles fan out from corner 0: (0,1,2) and (0,2,3).
        int[] tris = { 0, 1, 2, 0, 2, 3 };
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setBoDaXianGObjMesh 1");
        // Corners 3, 2, 1, 0 map to the texture's four corners, so one copy of the texture spans
        // the whole quad.
        uvs[3] = new Vector2(0, 0);
        uvs[2] = new Vector2(1, 0);
        uvs[1] = new Vector2(1, 1);
        uvs[0] = new Vector2(0, 1);
        MeshFilter mf = null;

        // Existing components are reused, so the same object can be rebuilt many times without
        // piling up filters or renderers.
        if (boDaXianGObj.GetComponent<MeshFilter>() == null)
        {
            mf = boDaXianGObj.AddComponent<MeshFilter>();
        }
        else
        {
            mf = boDaXianGObj.GetComponent<MeshFilter>();
        }
        if (boDaXianGObj.GetComponent<MeshRenderer>() == null)
        {
            boDaXianGObj.AddComponent<MeshRenderer>();
        }
        // A BoxCollider would only match the quad's bounds. It is removed in favor of a
        // MeshCollider. Unity's Destroy takes effect at the end of the frame, not at once.
        if (boDaXianGObj.GetComponent<BoxCollider>() != null)
        {
            Destroy(boDaXianGObj.GetComponent<BoxCollider>());
        }
        if (boDaXianGObj.GetComponent<MeshCollider>() == null)
        {
            boDaXianGObj.AddComponent<MeshCollider>();
        }
        mf.mesh = ShareMethods.DrawMesh(verts.ToArray(), uvs, tris);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setBoDaXianGObjMesh end");
    }

    /// <summary>
    /// Linear search of the direct children of GlobalObject.boDaXianParent, returning the first one
    /// whose name matches, or null. Wall objects are named by wall GUID and point objects by point
    /// temporaryGUID.
    /// </summary>
    private GameObject getBoDaXianObj(string name)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianObj");
        for (int i = 0; i < GlobalObject.boDaXianParent.transform.childCount; i++)
        {
            if (GlobalObject.boDaXianParent.transform.GetChild(i).name == name)
            {
                return GlobalObject.boDaXianParent.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Entering draw mode (isDraw true) makes the 3D camera orthographic, locks 2D/3D switching and
    /// disables orbit control. Leaving it reverses these three. Both directions reset yaw to 0 and
    /// pitch to 90 and point the camera straight down.
    /// </summary>
    public void setBoDaXianOpenDrawState(bool isDraw)
    {
        ShareMethods.shareMethods.AddLogStrMessage("setBoDaXianOpenDrawState start");
        GlobalObject.camera3D.GetComponent<Camera>().orthographic = isDraw;
        GlobalObject.camera3D.GetComponent<TBOrbit>().idealYaw = 0;
        GlobalObject.camera3D.GetComponent<TBOrbit>().idealPitch = 90;
        CSencesController.Instance.IsLock2Dand3D = isDraw;
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(!isDraw);
        if (isDraw)
        {
            ShareMethods.shareMethods.AddLogStrMessage("setBoDaXianOpenDrawState 1");
            // The room comes from currentClickRoomGUID, but a plan with exactly one room always
            // uses that room.
            RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (ShareMethods.currentProgramData.RoomList.Count == 1)
            {
                room = ShareMethods.currentProgramData.RoomList[0];
            }
            float cameraX = 0;
            float cameraZ = 0;
            foreach (string guid in room.PointGUIDList)
            {
                RoomPointDto point = ShareMethods.GetPointDataByGUID(guid);
                if (point != null)
                {
                    cameraX += ((float)point.x / ShareMethods.exceptNum);
                    cameraZ += ((float)point.y / ShareMethods.exceptNum);
                }
            }
            // The divisor counts every GUID, including any whose point lookup returned null.
            // Example: scaled corners at x = 0, 40, 40, 0 average to 20, and the camera sits 4
            // units above that centroid.
            cameraX = cameraX / room.PointGUIDList.Count;
            cameraZ = cameraZ / room.PointGUIDList.Count;
            GlobalObject.camera3D.transform.position = new Vector3(cameraX, 4f, cameraZ);
        }
        GlobalObject.camera3D.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        ShareMethods.shareMethods.AddLogStrMessage("setBoDaXianOpenDrawState 2");
        // Only the lists are cleared here. Scene objects already created stay until something
        // destroys them.
        if (isBeginDrawBoDaXian)
        {
            boDaXianWallList.Clear();
            boDaXianPointList.Clear();
        }
        foreach (FurnitureInfo3D fur in FurnitureInfoList)
        {
            if (fur == null)
            {
                continue;
            }
            if (fur.myType == FurnitureType.Product)
            {
                RoomProductDto product = fur.GetMyProductDto();
                if (product != null && product.DeleteStatus == 0)
                {
                    // A product belongs to the current room when its RoomDtoGuid occurs anywhere
                    // inside currentClickRoomGUID, a substring test.
                    if (product.RoomDtoGuid != null && ShareMethods.currentClickRoomGUID.Contains(product.RoomDtoGuid))
                    {
                        // GetComponentsInChildren includes the root transform. For each transform,
                        // GetComponentInChildren returns the first MeshCollider in its own
                        // subtree, so in draw mode colliders are switched off and the models moved
                        // to a non-rendered layer so they neither block clicks nor hide the
                        // drawing.
                        foreach (Transform obj in fur.furniture.GetComponentsInChildren<Transform>())
                        {
                            if (isDraw)
                            {
                                if (obj.gameObject.GetComponentInChildren<MeshCollider>() != null)
                                {
                                    obj.gameObject.GetComponentInChildren<MeshCollider>().enabled = false;
                                }
                                Model3DLayer.setModel3DLayerToNotRender(obj.gameObject, false);
                            }
                            else
                            {
                                if (obj.gameObject.GetComponentInChildren<MeshCollider>() != null)
                                {
                                    obj.gameObject.GetComponentInChildren<MeshCollider>().enabled = true;
                                }
                                Model3DLayer.setModel3DDefaultLayer(obj.gameObject, product.isMiniVersion,false);
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("setBoDaXianOpenDrawState end");
    }

    /// <summary>
    /// Destroys the scene object of every wall and point drawn so far, empties both lists and
    /// clears isBeginDrawBoDaXian. The flag is cleared before leaving draw mode, so
    /// setBoDaXianOpenDrawState does not clear the lists a second time.
    /// </summary>
    public void cancelHandBoDaXian()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("cancelHandBoDaXian start");
        foreach (BoDaXianWallDto wallDto in boDaXianWallList)
        {
            GameObject tempGObj = getBoDaXianObj(wallDto.GUID);
            if (tempGObj != null)
            {
                Destroy(tempGObj);
            }
        }
        foreach (BoDaXianPointDto pointDto in boDaXianPointList)
        {
            GameObject tempGObj = getBoDaXianObj(pointDto.temporaryGUID);
            if (tempGObj != null)
            {
                Destroy(tempGObj);
            }
        }
        boDaXianPointList.Clear();
        boDaXianWallList.Clear();
        isBeginDrawBoDaXian = false;
        setBoDaXianOpenDrawState(false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("cancelHandBoDaXian end");
    }
    #endregion

    /// <summary>
    /// 按当前贴图质量修改场景中贴图的分辨率
    /// </summary>
    public void refreshTextureByCurTextureQuality()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("refreshTextureByCurTextureQuality begin");
        // Shows the loading overlay with "1". The coroutine hides it again with "0" once the new
        // limit has had time to apply.
        CUserInterface.fnSetLoading("1");
        StartCoroutine(refreshTextureLoadingFile());
    }

    /// <summary>
    /// Unity's masterTextureLimit drops that many top mip levels from every texture: 0 keeps full
    /// resolution and 1 halves each side. A curTextureQuality other than "High" or "Low" leaves the
    /// current limit alone.
    /// </summary>
    private IEnumerator refreshTextureLoadingFile(List<string> proIDs = null)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("refreshTextureLoadingFile start");
        changeTextureQuality = true;
        waitingSetTexGObjs.Clear();

        if (ShareMethods.shareMethods.curTextureQuality == "High")
        {
            QualitySettings.masterTextureLimit = PlatformDefaultValue.highTextureQuality;
        }
        else if (ShareMethods.shareMethods.curTextureQuality == "Low")
        {
            QualitySettings.masterTextureLimit = PlatformDefaultValue.lowTextureQuality;
        }
        // Waits a fixed second before hiding the loading overlay. changeTextureQuality ends the
        // coroutine set to true.
        yield return new WaitForSeconds(1f);
        changeTextureQuality = false;
        CUserInterface.fnSetLoading("0");
        changeTextureQuality = true;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("refreshTextureLoadingFile end");
    }

    /// <summary>
    /// Clears the main texture on the models of non-deleted products in the clicked room and
    /// collects each affected productID once. It then drops those products' cached textures from
    /// the shared dictionaries.
    /// </summary>
    public void removeCurAllGObjTex(out List<string> proIDs)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("removeCurAllGObjTex start");
        proIDs = new List<string>();
        foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
        {

            if (pro == null || pro.DeleteStatus == 1)
            {
                continue;
            }
            // The test here runs the other way from setBoDaXianOpenDrawState: currentClickRoomGUID
            // must occur inside the product's RoomDtoGuid.
            if (pro.RoomDtoGuid != null && pro.RoomDtoGuid.Contains(ShareMethods.currentClickRoomGUID))
            {
                GameObject tempGObj = ShareMethods.GetProduct3DGObj(pro.gUID);
                if (tempGObj != null && tempGObj.transform.childCount > 0)
                {
                    if (tempGObj.transform.GetChild(0) != null)
                    {
                        // Only the first child of the product object is inspected, and only that
                        // child's direct children are cleared.
                        GameObject tempChildGObj = tempGObj.transform.GetChild(0).gameObject;
                        if (tempChildGObj.transform.childCount > 0)
                        {
                            for (int i = 0; i < tempChildGObj.transform.childCount; i++)
                            {
                                GameObject model = tempChildGObj.transform.GetChild(i).gameObject;
                                if (model.GetComponent<Renderer>() != null)
                                {
                                    // Renderer.material gives this renderer its own material
                                    // instance, so clearing mainTexture affects only this model.
                                    // Materials without _MainTex are skipped and do not mark the
                                    // product.
                                    if (model.GetComponent<Renderer>().material.HasProperty("_MainTex"))
                                    {
                                        model.GetComponent<Renderer>().material.mainTexture = null;

                                        if (!proIDs.Contains(pro.productID))
                                            proIDs.Add(pro.productID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("removeCurAllGObjTex 1");
        if (ShareMethods.shareMethods._3DUsedPro != null && ShareMethods.shareMethods._3DUsedPro.Keys.Count > 0 && proIDs.Count > 0)
        {
            foreach (string key in ShareMethods.shareMethods._3DUsedPro.Keys)
            {
                if (proIDs.Contains(key))
                {
                    UsedProDto proTemp = ShareMethods.shareMethods._3DUsedPro[key];
                    if (proTemp.fileURLs != null && proTemp.fileURLs.Count > 0)
                    {
                        // Walks backward because matching URLs are removed from fileURLs inside
                        // the loop. A URL is taken out of textureAssetDic, downloadedURL and
                        // fileURLs together, so later loads find it missing from all three.
                        for (int i = proTemp.fileURLs.Count - 1; i >= 0; i--)
                        {
                            string url = proTemp.fileURLs[i];
                            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(url))
                            {
                                Texture2D tempTe = ShareMethods.shareMethods.textureAssetDic[url];
                                tempTe = null;
                                ShareMethods.shareMethods.textureAssetDic.Remove(url);
                                ShareMethods.downloadedURL.Remove(url);
                                proTemp.fileURLs.Remove(url);
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("removeCurAllGObjTex end");
    }
    #region 返回打印信息
    /// <summary>
    /// Builds the print summary of the current plan, takes a screenshot in 2D view, saves it at
    /// full size and at a 608-pixel-wide size, then sends both file paths with the product list as
    /// JSON.
    /// </summary>
    public IEnumerator returnPrintData()
    {
        // The clicked room is captured first, because switching views below can change
        // currentClickRoomGUID and the value is restored afterward.
        string roomGuid = null;
        bool isGo3d = false;
        if (ShareMethods.currentClickRoomGUID != string.Empty)
        {
            roomGuid = ShareMethods.currentClickRoomGUID;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("returnPrintData start");
        returnPrintData printData = new returnPrintData();
        printData.soulutionGUID = ShareMethods.currentProgramData.gUID;
        List<PrintDataproductlist> printDataProductList = new List<PrintDataproductlist>();
        List<string> proIDs = new List<string>();
        List<string> priceIDs = new List<string>();
        // First pass: collects distinct product IDs and price IDs, so that each kind of data is
        // requested once, for all products together.
        foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (pro == null || pro.DeleteStatus == 1)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(pro.productID) && !proIDs.Contains(pro.productID))
            {
                proIDs.Add(pro.productID);
            }
            if (!string.IsNullOrEmpty(pro.productPriceID) && !priceIDs.Contains(pro.productPriceID))
            {
                priceIDs.Add(pro.productPriceID);
            }
        }
        List<Products> pros = new List<Products>();
        if (proIDs.Count > 0)
        {
            pros = CSencesController.Instance.fnGetProductsByProductIDs(proIDs);
        }
        Dictionary<int, float> proPricesDic = new Dictionary<int, float>();
        if (priceIDs.Count > 0)
        {
            CSencesController.Instance.fnGetProductPricesByPriceIDs(string.Join(",", priceIDs.ToArray()), out proPricesDic);
        }
        // Second pass: products sharing productID, RoomDtoGuid and productPriceID become one line
        // with a count. Example: three identical chairs in one room and one in another give two
        // lines, with counts 3 and 1.
        foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (pro == null || pro.DeleteStatus == 1)
            {
                continue;
            }
            bool isNew = true;
            foreach (PrintDataproductlist data in printDataProductList)
            {
                if (data.ID == pro.productID && data.RoomGUID == pro.RoomDtoGuid && data.PriceID == pro.productPriceID)
                {
                    isNew = false;
                    data.count += 1;
                    break;
                }
            }
            if (isNew)
            {
                // A new line is added for each entry in pros whose ID matches, and the list stays
                // empty for a product that none of them match.
                foreach (Products product in pros)
                {
                    if (product.ID == pro.productID)
                    {
                        PrintDataproductlist data = new PrintDataproductlist();
                        data.ID = pro.productID;
                        data.Name = product.Name;
                        data.GuiGe = pro.realSize;
                        data.imageurl = product.SmallImageURL;
                        data.unit = product.Unit;
                        // The price is set only for sellable products whose productPriceID parses
                        // as an int found in the price map. Otherwise it keeps its default value.
                        if (product.CanSell)
                        {
                            int priceID = 0;
                            if (int.TryParse(pro.productPriceID, out priceID) && proPricesDic.ContainsKey(priceID))
                            {
                                data.price = proPricesDic[priceID];
                            }
                        }
                        data.count = 1;
                        data.PriceID = pro.productPriceID;
                        data.RoomGUID = pro.RoomDtoGuid;
                        RoomDto _room = ShareMethods.GetRoomDtoDataByGUID(pro.RoomDtoGuid);
                        if (_room != null)
                        {
                            if (!string.IsNullOrEmpty(_room.name))
                            {
                                data.RoomName = _room.name;
                            }
                            else
                            {
                                data.RoomName = "未命名";
                            }
                        }
                        printDataProductList.Add(data);
                    }
                }
            }
        }
        printData.ProductList = printDataProductList;
        // The screenshot is always taken in 2D. isGo3d records that the view has to go back to 3D
        // at the end.
        if (ShareMethods.is3D)
        {
            Back2D(true);
            isGo3d = true;
        }
        yield return new WaitForEndOfFrame();
        GlobalObject.cameraRoam.GetComponent<Camera>().enabled = false;
        yield return new WaitForEndOfFrame();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage begin 11111");
        Texture2D cutImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        Rect rect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 1  ");
        // Unity's ReadPixels reads the current render target, and the wait for end of frame
        // ensures the frame has finished rendering before it is copied.
        yield return new WaitForEndOfFrame();
        
        cutImage.ReadPixels(rect, 0, 0, false);
        cutImage.Apply();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 2  ");


        // Yielding an object that is not a yield instruction just resumes the coroutine on the
        // next frame.
        yield return cutImage;


        string guid = System.Guid.NewGuid().ToString();
        cutImage.name = guid;
        string path = ShareMethods.ReturnChoosePath(guid + ".png", ShareMethods.currentProgramData.id.ToString());
        string url = path.Replace(@"/Furnitures/", @"/FangAnBrowse/");
        byte[] bts = cutImage.EncodeToPNG();
        ShareMethods.CreateAssetsFile(url.Replace("file://", string.Empty), bts, bts.Length);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 3  ");
        float time = 5f;
        // Polls for the written file every 0.1 s. The 5-second budget shrinks by Time.deltaTime on
        // each check, not by the time waited.
        while (!System.IO.File.Exists(url.Replace("file://", string.Empty)) && time > 0)
        {
            yield return new WaitForSeconds(0.1f);
            time -= Time.deltaTime;
        }
        bts = null;
        // Height keeps the screen's aspect ratio. Example: a 1920 x 1080 screen gives 1080 * 608 /
        // 1920 = 342, so the image is 608 x 342.
        Texture2D smallImage = ShareMethods.shareMethods.ScaleTexture(cutImage, 608, (int)(rect.height * 608 / rect.width));
        smallImage.name = guid + "_s.png";
        byte[] smallBts = smallImage.EncodeToPNG();
        string smallPath = url.Replace(guid + ".png", guid + "_s.png");
        ShareMethods.CreateAssetsFile(smallPath.Replace("file://", string.Empty), smallBts, smallBts.Length);
        time = 5f;
        while (!System.IO.File.Exists(smallPath.Replace("file://", string.Empty)) && time > 0)
        {
            yield return new WaitForSeconds(0.1f);
            time -= Time.deltaTime;
        }
        smallBts = null;
        Destroy(smallImage);
        Destroy(cutImage);
        printData.ImageUrl = url;
        printData.SmallImageUrl = url.Replace(guid + ".png", guid + "_s.png");
        printData.GUID = guid;
        // Restores the 3D view and the clicked room recorded at the start, then re-enters that
        // room's 3D view before sending the data.
        if (isGo3d)
        {
            UIBaseManger.GetWindow<TopOpratePanel>().goto3DReloadView();
            ShareMethods.currentClickRoomGUID = roomGuid;
            DrawRoomScript.drawRoomScript.Goto3DClickDown();
            yield return new WaitForEndOfFrame();
        }
        string jsonvalue = JsonMapper.ToJson(printData);
        CSencesController.Instance.fnreturnPrintDataTo3DToIOS(jsonvalue);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("returnPrintData end json =" + jsonvalue);
    }
    #endregion
    #region 双击改造
    /// <summary>
    /// Packs a double-clicked product's size, floor margin and IDs into a ChangeType JSON for the
    /// outside handler. realSize must have at least three parts separated by '_', and
    /// productPriceID, MakeupID and ModelID must parse as integers, or this throws.
    /// </summary>
    public void TwoClickGuiZaoNiShangPin(RoomProductDto product)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickGuiZaoNiShangPin start");
        // The outside UI is closed with code "3" only when neither cloud rendering nor ceiling
        // drawing is active.
        if (!cloudRenderStatus && !DrawCeilingPartition.current.isDrawCeilingState)
        {
            CSencesController.Instance.fnTwoClickCloseIOSUI("3");
        }
        ChangeType changeType = new ChangeType();
        changeType.methodType = string.Empty;
        // Example: "1200_600_750" gives length 1200, width 600 and height 750, each part going
        // through StringToFloat.
        string[] sizeTemp = product.realSize.Split('_');
        changeType.paramsAry.length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeTemp[0]);
        changeType.paramsAry.width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeTemp[1]);
        changeType.paramsAry.height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeTemp[2]);
        changeType.paramsAry.margin = product.marginFloor * 10d;
        changeType.paramsAry.productID = product.productID;
        changeType.paramsAry.PriceID = int.Parse(product.productPriceID);
        changeType.paramsAry.isCanEdit = true;
        string makeUpID = product.MakeupID;
        string modelID = product.ModelID;
        changeType.paramsAry.MakeupID = int.Parse(makeUpID);
        changeType.paramsAry.ModelID = int.Parse(modelID);
        string json = JsonMapper.ToJson(changeType);
        CSencesController.Instance.fnUserChickEventGuiZaoNiShangPin3D(json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickGuiZaoNiShangPin end json =" + json);
    }

    /// <summary>
    /// Same packing as TwoClickGuiZaoNiShangPin, without isCanEdit and with the record's color
    /// added. Malformed size or ID strings throw in the same way.
    /// </summary>
    public void TwoClickGuiZaoNiSuCai(RoomProductDto product)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickGuiZaoNiSuCai start");
        if (!cloudRenderStatus && !DrawCeilingPartition.current.isDrawCeilingState)
        {
            CSencesController.Instance.fnTwoClickCloseIOSUI("3");
        }
        ChangeType changeType = new ChangeType();
        changeType.methodType = string.Empty;
        string[] sizeTemp = product.realSize.Split('_');
        changeType.paramsAry.length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeTemp[0]);
        changeType.paramsAry.width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeTemp[1]);
        changeType.paramsAry.height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeTemp[2]);
        changeType.paramsAry.margin = product.marginFloor * 10d;
        changeType.paramsAry.productID = product.productID;
        changeType.paramsAry.PriceID = int.Parse(product.productPriceID);
        string makeUpID = product.MakeupID;
        string modelID = product.ModelID;
        changeType.paramsAry.MakeupID = int.Parse(makeUpID);
        changeType.paramsAry.ModelID = int.Parse(modelID);
        // The color is read from the record held in the current program data, looked up again by
        // GUID, not from the object passed in.
        RoomProductDto proTemp = ShareMethods.GetProductDataByGUID(product.gUID);
        changeType.paramsAry.color = proTemp.guiZaoNiSuCaiColor;

        string json = JsonMapper.ToJson(changeType);
        CSencesController.Instance.fnUserChickEventGuiZaoNiSuCai3D(json);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickGuiZaoNiSuCai end json =" + json);
    }

    /// <summary>
    /// Appends a cloud-render DTO for each usable sub-texture of the current plan to
    /// cloudRender.subTexDtos, creating the list if needed. Existing entries are kept. Offsets and
    /// a surface type are converted only for category 22270.
    /// </summary>
    private void SetCloudRenderResultSubTex(CloudRenderResult cloudRender, RoomDto _room)
    {
        if (cloudRender.subTexDtos == null)
        {
            cloudRender.subTexDtos = new List<CloudRenderSubTexDto>();
        }
        foreach (RoomProductSubTexture subTemp in ShareMethods.currentProgramData.roomProSubTexs)
        {
            // Skips null and deleted records and any whose name contains "_xnt" in any letter
            // case. Category 22270 is also skipped when it has no GuiZaoNiTuAnImageURL.
            if (subTemp == null || subTemp.DeleteStatus == 1 ||
              subTemp.subName.ToLower().Contains("_xnt"))
            {
                continue;
            }
            if (subTemp.categoryID == 22270 && string.IsNullOrEmpty(subTemp.GuiZaoNiTuAnImageURL))
            {
                continue;
            }
            CloudRenderSubTexDto dto = new CloudRenderSubTexDto();
            dto.gUID = subTemp.gUID;
            dto.subName = subTemp.subName;
            dto.roomProductGUID = subTemp.roomProductGUID;
            dto.myLayer = subTemp.myLayer;
            dto.productID = subTemp.productID;
            dto.categoryID = subTemp.categoryID;
            dto.originalSize = subTemp.originalSize;
            dto.realSize = subTemp.realSize;
            dto.ModelID = subTemp.ModelID;
            dto.MakeupID = subTemp.MakeupID;
            dto.TexTilingX = subTemp.TexTilingX;
            dto.TexTilingY = subTemp.TexTilingY;
            if (subTemp.categoryID == 22270)
            {
                // Converts the stored offset for category 22270: out = 1/(2T) - 0.5 - O/T.
                // Example: tiling T = 2 and offset O = 0.25 give 0.25 - 0.5 - 0.125 = -0.375. T =
                // 1 and O = 0 give 0.
                dto.TexOffsetX = 1d / subTemp.TexTilingX / 2d - 0.5d + 1d / subTemp.TexTilingX * -subTemp.TexOffsetX;
                dto.TexOffsetY = 1d / subTemp.TexTilingY / 2d - 0.5d + 1d / subTemp.TexTilingY * -subTemp.TexOffsetY;
            }
            else
            {
                dto.TexOffsetX = subTemp.TexOffsetX;
                dto.TexOffsetY = subTemp.TexOffsetY;
            }
            dto.ChangeColorGUID = subTemp.ChangeColorGUID;
            dto.isPuMan = subTemp.isPuMan;
            if (subTemp.categoryID == 22270)
            {
                string priceDetail = CSencesController.Instance.fnGetD3ProductPriceOptionDetailByTextureID(subTemp.MakeupID);
                if (priceDetail == null)
                {
                    dto.GuiZaoNiSuCaiType = 0;
                }
                else
                {
                    // The option text maps to a type by the first character found, tested in this
                    // order: "平" gives 0, "凹" gives 1, "凸" gives 2. Null or other text gives 0.
                    if (priceDetail.Contains("平"))
                    {
                        dto.GuiZaoNiSuCaiType = 0;
                    }
                    else if (priceDetail.Contains("凹"))
                    {
                        dto.GuiZaoNiSuCaiType = 1;
                    }
                    else if (priceDetail.Contains("凸"))
                    {
                        dto.GuiZaoNiSuCaiType = 2;
                    }
                    else
                    {
                        dto.GuiZaoNiSuCaiType = 0;
                    }
                }
            }
            cloudRender.subTexDtos.Add(dto);
        }
    }
    #endregion
}
