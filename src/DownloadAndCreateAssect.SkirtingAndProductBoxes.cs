/*
 * Places wall trim (skirting and top moulding) on the hit wall face and creates loading
 * placeholder boxes for dropped products in 2D and 3D. It then starts texture or asset downloads,
 * and their callbacks fill in the placeholders. Several dictionaries are shared across the calls:
 * downLoadWallTextureGObjs maps a texture URL to the objects waiting for it, waitingLoadDic maps a
 * placement gUID to its product ID, and loadingBoxs, _2DLoadingBoxDic and _3DLoadingBoxDic hold
 * per-placement boxes by gUID. Trim objects are registered under their URL before the download is
 * requested, so DownLoadWallTextureCallBacks can find them, texture them and remove them from the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
public partial class DownloadAndCreateAssect : MonoBehaviour {

    /// <summary>
    /// 创建并挤出踢脚线与顶线的数据
    /// </summary>
    /// <param name="proDto">产品数据</param>
    /// <param name="is3D">是否为3D场景</param>
    /// <param name="curHitObj">当前鼠标触碰到的GameObject</param>
    /// <param name="curHitPoint">当前鼠标触碰的位置</param>
    public GameObject CreateTiJiaoXianAndDingXianData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, bool isDownloadTex = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianData start");
        // The wall is found through the hit object's parent name, so a parentless hit cannot be
        // placed. fnDragProDontAdd is set to true on this rejection and set to false once the hit
        // passes.
        if (curHitObj == null || curHitObj.transform.parent == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
           
            return null;
        }

        CSencesController.Instance.fnDragProDontAdd(false);
        // The parent's name is used as the wall GUID for the lookup.
        RoomWallDto wallData = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);

       
        if (wallData == null || proDto == null) { return null; }
        // Finds the room that owns this particular wall mesh; without it there is no room height
        // to read, so placement stops.
        RoomDto roomDto = ShareMethods.GetWallMeshInRoom(wallData, curHitObj);
        if (roomDto == null) { return null; }
        GameObject createGObj=null;
        string roomANDWallGUID = null;
        // The face is chosen from the hit object's name, ignoring case, and the key is the wall
        // GUID plus the suffix. For example, GUID "W1" and a name containing "_b" give "W1_b".
        // "_a" is tested first, so a name containing both suffixes goes to side A.
        if (curHitObj.name.ToLower().Contains("_a"))
        {
            roomANDWallGUID = wallData.gUID + "_a";
        }
        else if (curHitObj.name.ToLower().Contains("_b"))
        {
            roomANDWallGUID = wallData.gUID + "_b";
        }

        
        // Before a new skirting is built, any existing child whose name contains the face key is
        // destroyed, so each face keeps one skirting. The loop stops at the first match. Unity's
        // Destroy takes effect at the end of the frame, so the old child is still in the hierarchy
        // during this call.
        if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianData 1");
            for (int childCount = 0; childCount < GlobalObject.tijiaoxianParent.transform.childCount; childCount++)
            {
                if (GlobalObject.tijiaoxianParent.transform.GetChild(childCount) == null) { continue; }
                GameObject curTiJiaoXian = GlobalObject.tijiaoxianParent.transform.GetChild(childCount).gameObject;

                    if (curTiJiaoXian != null && curTiJiaoXian.name.ToLower().Contains(roomANDWallGUID.ToLower()) )
                    {
                        Destroy(curTiJiaoXian);

                        break;
                    }

            }
        }
        else if (proDto.proSort == ProduceSortList.defaultDingXian)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianData 2");

            // Same replacement rule for top moulding, searched under dingxianParent with the same
            // face key.
            for (int childCount = 0; childCount < GlobalObject.dingxianParent.transform.childCount; childCount++)
            {
                if(GlobalObject.dingxianParent.transform.GetChild(childCount) == null) { continue; }
                GameObject curDingXian = GlobalObject.dingxianParent.transform.GetChild(childCount).gameObject;

                    if (curDingXian != null && curDingXian.name.ToLower().Contains(roomANDWallGUID.ToLower()))
                    {
                        Destroy(curDingXian);

                        break;
                    }
                 
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianData 3");
        if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
        {
            // Height falls back to 10 when the room has no positive skirting height, and that 10
            // is written back to the room so later placements reuse it. With tiJiaoXianHeight 0
            // the result is 10 and the room now stores 10; with 12 it stays 12.
            int TiJiaoXian = 10;
            if (roomDto.tiJiaoXianHeight > 0)
            {
                TiJiaoXian = roomDto.tiJiaoXianHeight;
            }
            else
            {
                roomDto.tiJiaoXianHeight = TiJiaoXian;
            }

            // Product ID and height are stored on the matching face of the wall data, so A and B
            // faces can carry different trims.
            if (curHitObj.name.ToLower().Contains("_a"))
            {
                wallData.WallMeshATiJiaoXianID = proDto.ID;
                wallData.WallMeshATiJiaoXianHeight = TiJiaoXian;
            }
            else if (curHitObj.name.ToLower().Contains("_b"))
            {
                wallData.WallMeshBTiJiaoXianID = proDto.ID;
                wallData.WallMeshBTiJiaoXianHeight = TiJiaoXian;
            }

            // The created object comes back through the out parameter. It is also what the texture
            // download at the end targets.
            CHouse3D_DragObject.current.CreateTiJiaoXianGObj(wallData, roomANDWallGUID, curHitObj, proDto, TiJiaoXian, out createGObj, true);
        }
        else if (proDto.proSort == ProduceSortList.defaultDingXian)
        {
            // Same default-and-write-back rule for the top moulding height: 10 when
            // roomDto.dingXianheight is not positive.
            int DingXian = 10;
            if (roomDto.dingXianheight > 0)
            {
                DingXian = roomDto.dingXianheight;
            }
            else
            {
                roomDto.dingXianheight = DingXian;
            }

            // Records the moulding product and height on side A or B of the wall, mirroring the
            // skirting fields.
            if (curHitObj.name.ToLower().Contains("_a"))
            {
                wallData.WallMeshADingXianID = proDto.ID;
                wallData.WallMeshADingXianHeight = DingXian;
            }
            else if (curHitObj.name.ToLower().Contains("_b"))
            {
                wallData.WallMeshBDingXianID = proDto.ID;
                wallData.WallMeshBDingXianHeight = DingXian;
            }
            CHouse3D_DragObject.current.CreateDingXianGObj(wallData, roomANDWallGUID, curHitObj, proDto, DingXian, out createGObj, true);
        }
        // Passing isDownloadTex false lets a caller build the geometry first and start the texture
        // later through GetModelsEndDownloadTiJiaoXianOrDingXianTexture.
        if (isDownloadTex)
        {
            StartCoroutine(DownloadTiJiaoXianAndDingXianTex(proDto, createGObj));
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianData end");
        return createGObj;
    }

    /// <summary>
    /// The coroutine is obtained from the downloadAndCreateAssect reference but scheduled on this
    /// component, so it stops if this component's object is disabled.
    /// </summary>
    public void GetModelsEndDownloadTiJiaoXianOrDingXianTexture(Products proDto, GameObject _createGObj)
    {
        this.StartCoroutine(downloadAndCreateAssect.DownloadTiJiaoXianAndDingXianTex(proDto, _createGObj));
    }

    /// <summary>
    /// All work runs synchronously on the coroutine's first step, before the single yield. An empty
    /// or null FloorTexturedownloadURL does nothing.
    /// </summary>
    public IEnumerator DownloadTiJiaoXianAndDingXianTex(Products proDto, GameObject _createGObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownloadTiJiaoXianAndDingXianTex start");
        if (!string.IsNullOrEmpty(proDto.FloorTexturedownloadURL))
        {
            // If a list already exists for this URL, the object joins it. A texture cached in
            // textureAssetDic is applied at once through the callback; otherwise a download is
            // requested. In both branches the object is registered before the request, so the
            // callback can see it.
            if (downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))//如果正在下载中
            {
                addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL,_createGObj);

                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))//如果资源中存在下载的贴图
                {
                    Texture2D curTexture = ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL];
                    DownLoadWallTextureCallBacks(curTexture, _createGObj, proDto, proDto.FloorTexturedownloadURL);
                }
                else
                {
                    DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, 0,null, 0,null, 0, new DownloadManage.DownLoadTextureCallBack(DownLoadWallTextureCallBacks), _createGObj, proDto);
                }
            }
            else
            {
                // First request for this URL: a new waiting list is created with this object, then
                // the download is started with DownLoadWallTextureCallBacks as its completion
                // handler.
                addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL,_createGObj);
              
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, 0, null, 0, null, 0, new DownloadManage.DownLoadTextureCallBack(DownLoadWallTextureCallBacks), _createGObj, proDto);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownloadTiJiaoXianAndDingXianTex end");
        yield return 0;
    }



    /// <summary>
    /// Appends the object to the URL's waiting list and creates the list on first use. Duplicates
    /// are not filtered, so the same object can appear twice.
    /// </summary>
    public  void addDownloadWallTextureGobj(string downloadURL,GameObject gObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addDownloadWallTextureGobj start");
        if (downLoadWallTextureGObjs.ContainsKey(downloadURL))
        {
            List<GameObject> createdGObjs = downLoadWallTextureGObjs[downloadURL];
            createdGObjs.Add(gObj);
        }
        else
        {
            List<GameObject> createdGObjs = new List<GameObject>();
            createdGObjs.Add(gObj);
            downLoadWallTextureGObjs.Add(downloadURL,createdGObjs);
        }
       
    }
    /// <summary>
    /// 墙壁与房顶与顶线贴图下载完成后的回调
    /// </summary>
    /// <param name="texture">下载的贴图</param>
    /// <param name="obj">贴图对应的物体</param>
    /// <param name="proLocal">产品数据</param>
    public void DownLoadWallTextureCallBacks(Texture2D texture, GameObject obj, Products proLocal, string downloadURL)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadWallTextureCallBacks start");
        // Failure path: when the object or texture is null, every waiting placement whose product
        // ID matches gets downloadAssetEnd with a null asset, a true flag and its own gUID. The
        // URL's waiting list is left as it is.
        if (obj == null||texture == null)
        {
            if (proLocal != null)
            {
                // Enumerates a copy of waitingLoadDic, so entries can be added or removed from the
                // real dictionary during downloadAssetEnd without breaking the loop.
                Dictionary<string, string> waitingLoadDicTemp = new Dictionary<string, string>(waitingLoadDic);
                foreach (string GUIDIndic in waitingLoadDicTemp.Keys)
                {
                    if (waitingLoadDicTemp[GUIDIndic] == proLocal.ID)
                    {
                       
                        downloadAssetEnd(proLocal, null, true, GUIDIndic);
                    }
                }
                waitingLoadDicTemp = null;
            }
            return;
        }

       
        //对已经创建的gameobj赋值贴图
        if (downloadURL != null&&downLoadWallTextureGObjs.ContainsKey(downloadURL))
        {
            // Every object waiting on this URL receives the texture, so one download serves all
            // trims that share it.
            List<GameObject> createdGObjs = downLoadWallTextureGObjs[downloadURL];

            if (createdGObjs != null)
            {
                // Iterates a copy because processed objects are removed from the live list inside
                // the loop.
                List<GameObject> textureGObjsTemp = new List<GameObject>(createdGObjs);
                foreach (GameObject textureGObj in textureGObjsTemp)
                {
                    // Destroyed objects compare equal to null in Unity. They are skipped without
                    // being removed, so they keep the list non-empty.
                    if (textureGObj == null) { continue; }
                    //赋值贴图与设置加载状态
                    if (texture != null)
                    {
                        // Accessing Renderer.material gives this renderer its own material
                        // instance, so the texture change does not spread to other objects sharing
                        // the material.
                        if (textureGObj.GetComponent<Renderer>() != null && textureGObj.GetComponent<Renderer>().material != null)
                        {
                            textureGObj.GetComponent<Renderer>().material.mainTexture = texture;
                        }

                        // Load status is reported per product ID only in 3D mode.
                        if (ShareMethods.is3D && proLocal != null)
                        {
                            CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
                        }
                    }


                        // Fits the wall-trim texture to the control's aspect ratio by scaling only
                        // U. The factor is control ratio divided by texture ratio: a 512x256
                        // texture is 2:1, on a 4:1 control that gives 4 / 2 = 2, so the tiling
                        // becomes (2, 1).
                        if (proLocal != null && proLocal.proSort == ProduceSortList.defaultYaoXian&&texture!=null)
                        {
                            int width = texture.width;
                            int height = texture.height;

                            double cw = -10;
                            double ch = -10;
                            // cw and ch are out parameters, so their initial -10 is always
                            // replaced by the control size looked up for this product ID.
                            CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out cw, out ch);

                            //计算公式 预定义控件比例除以贴图比例 宽高不对等问题

                            float multiple = ((float)cw / (float)ch) / ((float)width / height);
                            if (textureGObj.GetComponent<Renderer>() != null && textureGObj.GetComponent<Renderer>().material != null)
                            {
                                textureGObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(multiple, 1);
                            }
                        }
                    // Removing each processed object means a later callback for the same URL will
                    // not texture it again.
                    createdGObjs.Remove(textureGObj);

                }
            }

            // Once no objects wait on this URL, its key is dropped. A later placement with the
            // same URL then takes the "new list" branch and requests the download again, unless
            // the texture is served by the cache path.
            if (createdGObjs == null||createdGObjs.Count==0)//如果没有需要创建的物体,移除缓存引用
            {
                downLoadWallTextureGObjs.Remove(downloadURL);
            }

            // For this product category, completion is reported after the whole list is processed,
            // and only when a waiting list existed for the URL.
            if (proLocal != null && proLocal.proSort == ProduceSortList.defaultBoDaXian&&ShareMethods.is3D)
            {
                CSencesController.Instance.fnSetModelLoadStatus(proLocal.ID, SourcesLoadStatus.DownloadComplete);
            }
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadWallTextureCallBacks end");
    }

    /// <summary>
    /// 精细到小数点后2位
    /// </summary>
    /// <param name="_vec"></param>
    /// <returns></returns>
    public static Vector3 AccurateDecimalSecond(Vector3 _vec)
    {
        // Each component goes to double, is rounded to two decimals and then goes back to float,
        // so the result is the nearest float to the rounded value. Math.Round rounds midpoints to
        // even by default, so 0.125 gives 0.12.
        return new Vector3((float)System.Math.Round(_vec.x, 2), (float)System.Math.Round(_vec.y, 2), (float)System.Math.Round(_vec.z, 2));
    }

    /// <summary>
    /// 精细到小数点后2位
    /// </summary>
    /// <param name="_vec"></param>
    /// <returns></returns>
    public static Vector2 AccurateDecimalSecond(Vector2 _vec)
    {
        // Same two-decimal rounding applied to x and y only.
        return new Vector2((float)System.Math.Round(_vec.x, 2), (float)System.Math.Round(_vec.y, 2));
    }

    /// <summary>
    /// 精细到小数点后2位
    /// </summary>
    /// <param name="_vec"></param>
    /// <returns></returns>
    public static float AccurateDecimalSecond(float _vec)
    {
        // Scalar form of the same rounding.
        return (float)System.Math.Round(_vec, 2);
    }


    //=================================================== 创建商品部分 ===================================================
    //创建商品
    private void CreateProductData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductData start");
        // A drop on nothing is rejected, and fnDragProDontAdd(true) is set before returning.
        if (curHitObj == null)
        {
             CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }

        // Beams and columns are only accepted on a floor mark object when the program is a Lego
        // provider with a Master basics provider. Other hits are rejected in that setup.
        if (proDto.proSort == ProduceSortList.defaultLiang || proDto.proSort == ProduceSortList.defaultZhuZi)
        {
            if (ShareMethods.currentProgramData.ProviderVersion == (int)ProviderType.Lego && ShareMethods.currentProgramData.basicsProviderType == (int)BasicsProviderType.Master)
            {
                if (!curHitObj.CompareTag("3DFloorMarkTag"))
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
        }

        CSencesController.Instance.fnDragProDontAdd(false);
        // The room comes from the last clicked room GUID, not from the hit object.
        RoomDto _roomDtoData = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
      
        ShareMethods.shareMethods.AddLogStrMessage("CreateProductData begin");
        // Builds the placement record, whose gUID, coordinate and size drive every step below.
        RoomProductDto _proData = DragEndCreateData.createRoomProductData(proDto, is3D, curHitObj, curHitPoint, _roomDtoData, null, null, null);

        ShareMethods.shareMethods.AddLogStrMessage("CreateProductData end");

        if (is3D)
        {
            // In 3D, a beam dropped on a beam marker, or a column dropped on a floor marker,
            // replaces that marker by destroying the marker's parent object.
            if(curHitObj.CompareTag("3DBeamTag")&& proDto.proSort == ProduceSortList.defaultLiang)
            {
                Destroy(curHitObj.transform.parent.gameObject);
            }
            else if (curHitObj.CompareTag("3DFloorMarkTag")&& proDto.proSort == ProduceSortList.defaultZhuZi)
            {
                Destroy(curHitObj.transform.parent.gameObject);
            }
            // 3D builds both 2D and 3D boxes in a coroutine. 2D builds only the 2D box,
            // synchronously.
            StartCoroutine(CreateProLoadingBox(_proData, proDto));
        }
        else
        {
            CreateProLoadingBoxIn2D(_proData, proDto, false);
        }

        //===================================================================================================
        if (is3D)
        {
            // The placement is recorded as an AddFurniture undo step in whichever view it was made
            // in.
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddFurniture, _roomDtoData, null, _proData);
        }
        else
        {
            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddFurniture, null, null, null, _proData, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductData end ");
    }

    /// <summary>
    /// Lets other code start the 3D loading-box coroutine on this component, for example per
    /// product of a group.
    /// </summary>
    public void GroupCreateProLoadingBox(RoomProductDto _proData,Products proDto)
    {
        StartCoroutine(CreateProLoadingBox(_proData, proDto));
    }

    //创建产品的加载框
    public IEnumerator CreateProLoadingBox(RoomProductDto _proData, Products proDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBox start");
        // With no product passed in, it is looked up by the placement's productID.
        if (proDto == null)
        {
            proDto = CSencesController.Instance.fnGetProducts(_proData.productID);
        }

        // Nothing is created when the product ID is null, empty or "0".
        if (proDto.ID != "0" && proDto.ID != null && proDto.ID.Length > 0)
        {
            // coordinate is "X_Y"; for example "120.5_-40" gives X 120.5 and Y -40.
            float X = float.Parse(_proData.coordinate.Split('_')[0]);
            float Y = float.Parse(_proData.coordinate.Split('_')[1]);
            GameObject gaBox2D = null;
            GameObject gaBox3D = null;
            Vector3 vcScreen = Vector3.zero;

            // The 2D box is an NGUI child of the house parent, and its first child is moved to the
            // 2D layer. The z depth depends on the category: carpet, decoration or other
            // furniture.
            gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
            Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
            if (proDto.proSort == ProduceSortList.defaultDiTanID)
            {
                gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultDiTan2DZNum);//设置地砖放置的高度
            }
            else if (proDto.proSort == ProduceSortList.defaultShiPinID)
            {
                gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultShiPin2DZNum);//设置地砖放置的高度
            }
            else
            {
                gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultJiaJu2DZNum);//设置地砖放置的高度
            }

            gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);
            float width = 0;
            float height = 0;

            //判断是软装还是普通买品
            if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(_proData))
            {
                width = float.Parse(_proData.realSize.Split('_')[0]) / ShareMethods.furnitureScale;
                height = float.Parse(_proData.realSize.Split('_')[1]) / ShareMethods.furnitureScale;
            }
            else
            {
                width = (int)(proDto.ModelList[0].Length / ShareMethods.furnitureScale);
                height = (int)(proDto.ModelList[0].Weight / ShareMethods.furnitureScale);
            }

            // The y scale is fixed at 5. A unit collider on a scaled box ends up matching the
            // box's scaled size.
            gaBox2D.transform.localScale = new Vector3(width, 5, height);
            gaBox2D.name = _proData.gUID;

            BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
            gaBox2DBox.size = new Vector3(1f, 1f, 1f);

            // The registries are keyed by placement gUID, and existing entries are kept, so a
            // repeated call does not overwrite the first box.
            if (!loadingBoxs.ContainsKey(_proData.gUID))
            {
                loadingBoxs.Add(_proData.gUID, "product");
            }

            Vector2 productPosition = new Vector2(gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y);
            // The 3D box is positioned from the 2D box's local x and y and the placement's
            // marginFloor, and is returned through gaBox3D.
            CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, productPosition, null, out gaBox3D, gaBox2D.name, (float)(_proData.marginFloor), 0, 0, 0);
            BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();
            gaBox3DBox.size = new Vector3(1f, 1f, 1f);

            if (!_2DLoadingBoxDic.ContainsKey(_proData.gUID))
            {
                _2DLoadingBoxDic.Add(_proData.gUID, gaBox2D);
            }

            if (!_3DLoadingBoxDic.ContainsKey(_proData.gUID))
            {
                _3DLoadingBoxDic.Add(_proData.gUID, gaBox3D);
            }

            if (!waitingLoadDic.ContainsKey(_proData.gUID))
            {
                waitingLoadDic.Add(_proData.gUID, _proData.productID);
            }

            HouseGroupProduct cHouseGroup = null; 
            HouseGroupProduct cHouseGroupLeve1 = null;

            // Only products outside any normal group get their marginFloor reset from the 3D box's
            // local y times exceptNum. Grouped products keep their stored value.
            GroupController.Instance.GetProductInGroupAndLevel1Group(_proData.gUID,out cHouseGroup, out cHouseGroupLeve1);

            if (cHouseGroup != null)//在普通组内
            {
            }
            else
            {
                _proData.setProMarginFloor(gaBox3D.transform.localPosition.y * ShareMethods.exceptNum);
            }

            // The asset download starts on the frame after the boxes are created and registered.
            yield return 0;

            // Soft furnishings pass their placement record to the download and other products pass
            // null. The gUID is passed in both cases so downloadAssetEnd can match the box.
            if (_proData != null && ShareMethods.shareMethods.CheckRoomProductIsPinHua(_proData))
            {
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, new DownloadManage.downLoadProductDtoAssetCallback(downloadAssetEnd), _proData, _proData.gUID);
            }
            else
            {
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, new DownloadManage.downLoadProductDtoAssetCallback(downloadAssetEnd),null, _proData.gUID);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBox end");
    }

    //创建产品的加载框（2D）
    public void CreateProLoadingBoxIn2D(RoomProductDto _proData, Products proDto , bool isCreateGroup = false)
    {
        // 2D-only variant: no 3D box is created and marginFloor is not touched. A planform texture
        // is downloaded instead, with createProductGobjIn2D receiving the 2D box.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn2D start");
        if (proDto == null)
        {
            proDto = CSencesController.Instance.fnGetProducts(_proData.productID);
        }

        float X = float.Parse(_proData.coordinate.Split('_')[0]);
        float Y = float.Parse(_proData.coordinate.Split('_')[1]);
        GameObject gaBox2D = null;
        Vector3 vcScreen = Vector3.zero;

        // Soft furnishings use the placement's own texture URL and realSize. Other products need
        // at least one model, and nothing is created when ModelList is null or empty.
        if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(_proData))//软装
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn2D 1");
            gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
            Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
            if (proDto.proSort == ProduceSortList.defaultDiTanID)
            {
                gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultDiTan2DZNum);//设置地砖放置的高度
            }
            else if (proDto.proSort == ProduceSortList.defaultShiPinID)
            {
                gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultShiPin2DZNum);//设置地砖放置的高度
            }
            else
            {
                gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultJiaJu2DZNum);//设置地砖放置的高度
            }

            gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);

            float width = float.Parse(_proData.realSize.Split('_')[0]) / ShareMethods.furnitureScale;
            float height = float.Parse(_proData.realSize.Split('_')[1]) / ShareMethods.furnitureScale;

            gaBox2D.transform.localScale = new Vector3(width, 5, height);
            gaBox2D.name = _proData.gUID;

            BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
            gaBox2DBox.size = new Vector3(1f, 1f, 1f);

            if (!loadingBoxs.ContainsKey(_proData.gUID))
            {
                loadingBoxs.Add(_proData.gUID, "product");
            }

            Vector2 productPosition = new Vector2(gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y);

            // Unlike the 3D path, the waiting entry is added only when the 2D box is newly
            // registered for this gUID.
            if (!_2DLoadingBoxDic.ContainsKey(_proData.gUID))
            {
                _2DLoadingBoxDic.Add(_proData.gUID, gaBox2D);

                if (!waitingLoadDic.ContainsKey(_proData.gUID))
                {
                    waitingLoadDic.Add(_proData.gUID, _proData.productID);
                }
            }

            DownloadManage.downloadManage.downloadTestureAsset2(_proData.ProductDtoTextureURL, 0, null, 0, null, 0, new DownloadManage.DownLoadTextureCallBack(createProductGobjIn2D), gaBox2D, proDto);

        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn2D 2");
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
                Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
                if (proDto.proSort == ProduceSortList.defaultDiTanID)
                {
                    gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultDiTan2DZNum);//设置地砖放置的高度
                }
                else if (proDto.proSort == ProduceSortList.defaultShiPinID)
                {
                    gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultShiPin2DZNum);//设置地砖放置的高度
                }
                else
                {
                    gaBox2D.transform.localPosition = new Vector3(X, Y, ShareMethods.defaultJiaJu2DZNum);//设置地砖放置的高度
                }

                gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);

                // Sizes are truncated to int before scaling, as in the non-soft branch of the 3D
                // path.
                int width = (int)(proDto.ModelList[0].Length / ShareMethods.furnitureScale);
                int height = (int)(proDto.ModelList[0].Weight / ShareMethods.furnitureScale);

                gaBox2D.transform.localScale = new Vector3(width, 5, height);

                gaBox2D.name = _proData.gUID;

                BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
                gaBox2DBox.size = new Vector3(1f, 1f, 1f);

                if (!loadingBoxs.ContainsKey(_proData.gUID))
                {
                    loadingBoxs.Add(_proData.gUID, "product");
                }

                Vector2 productPosition = new Vector2(gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y);

                if (!_2DLoadingBoxDic.ContainsKey(_proData.gUID))
                {
                    _2DLoadingBoxDic.Add(_proData.gUID, gaBox2D);

                    if (!waitingLoadDic.ContainsKey(_proData.gUID))
                    {
                        waitingLoadDic.Add(_proData.gUID, _proData.productID);
                    }
                }

                // The first model's PlanformUrl supplies the 2D image, with the 2D box passed
                // along as the callback's target object.
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.ModelList[0].PlanformUrl, 0,null,0,null,0,new DownloadManage.DownLoadTextureCallBack(createProductGobjIn2D),gaBox2D,proDto);
            }

        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProLoadingBoxIn2D end");
    }

    /// <summary>
    /// Assigns the downloaded texture to the object's UITexture when both the object and the
    /// component exist; otherwise it does nothing.
    /// </summary>
    public void createGroupGobjIn2DCallBack(Texture2D tex, GameObject obj, Products proDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createGroupGobjIn2DCallBack");

        if (obj != null && obj.GetComponent<UITexture>() != null)
        {
            obj.GetComponent<UITexture>().mainTexture = tex;
        }
    }
}
