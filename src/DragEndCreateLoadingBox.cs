/*
 * Handles the end of a drag that brings a catalog product into the 2D plan or the 3D scene.
 * DragEnd looks the product up and picks a placement routine from its sort, or from the edit view
 * when that view is active. Each routine builds the scene object at once when CheckProDataIsCreate
 * finds model data already present; otherwise it places a placeholder loading box and asks the
 * service for the product's models. Placeholders are registered by GUID in shared
 * DownloadAndCreateAssect dictionaries (loadingBoxs, _2DLoadingBoxDic, _3DLoadingBoxDic,
 * waitingLoadDic and the door, window and hole DTO maps), which the later handlers read back. The
 * service callbacks rebuild the request context from a JSON user-info string, reload the product
 * and route by sort to a GetModelsEnd handler. That handler fills the stored DTOs and starts
 * downloads, or calls downloadAssetEnd with the error flag so the placeholder is finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;

/// <summary>
/// Static entry points and callbacks only; nothing reads instance state, so the MonoBehaviour base
/// is used here just for the static Destroy and Instantiate calls inherited from Object.
/// </summary>
public class DragEndCreateLoadingBox : MonoBehaviour
{
    private static UnityToService.RequestSuccessCallback getProducts2DSuccessCallback;
    private static UnityToService.RequestFailCallback getProducts2DFailCallback;
    private static UnityToService.RequestSuccessCallback getProducts3DSuccessCallback;
    private static UnityToService.RequestFailCallback getProducts3DFailCallback;
    private static UnityToService.RequestSuccessCallback getBathProductsSuccessCallback;
    private static UnityToService.RequestFailCallback getBathProductsFailCallback;
    /// <summary>
    /// Entry point for a finished drag. proID selects the product and is3D tells the placement
    /// routines whether to build 3D placeholders as well as the 2D one. The hit object and hit
    /// point are not passed in; they are read from DragProductToU3D at this moment, so that
    /// component must already hold the last raycast result when this runs.
    /// </summary>
    public static void DragEnd(string proID, bool is3D)
    {
        ShareMethods.shareMethods.AddLogStrMessage("DragEnd proID= " + proID + " is3D = " + is3D);

        //打开右方视角状态判断
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);

        // The product is fetched from the local cache by ID. The ID check below reads proDto.ID
        // without a null test, so this lookup is expected to return an object even for an unknown
        // ID.
        Products proDto = CSencesController.Instance.fnGetProducts(proID,
            null, null);

        // The last-hover highlight is cleared before any placement decision. Later routines still
        // read lastoverList, which this call does not empty here; it is cleared by the wall-paper
        // and waist-line routines themselves.
        DragProductToU3D.dragProductToU3D.dragEndClearLastover(is3D);

        // An empty ID on the fetched product means the catalog lookup failed. The drop is
        // reported, logged to the server with the requested ID, and nothing is created.
        if (string.IsNullOrEmpty(proDto.ID))
        {
            CSencesController.Instance.fnDragProDataError();
            sendLogToServer("DragEnd", "从数据库获取的数据中产品ID为null,产品ID:" + proID);
            return;
        }

        // In the sculpture/ceiling edit view the sort table below is not used. Every sort except
        // GuiZaoNiSuCai goes to the ShangPinAndCaiZhi routine, including the default case.
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultGuiZaoNiChanPin:
                    CreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultGuiZaoNiSuCai:
                    CreateGuiZaoNiSuCai_EditSculptureFurredCeiling(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultGuiZaoNiCaiZhi:
                    CreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                default:
                    CreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
            }
        }
        else
        {
            // Outside the edit view, the sort picks the placement routine. Door, window (including
            // balcony and floor-to-ceiling window) and hole share one routine that differs by
            // DoorWinHoleEnum. Any sort not listed, such as beams and pillars, falls through to
            // CreateProductLoadingBox.
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultMenID:
                    CreateDoorWinHoleLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID, DoorWinHoleEnum.door);
                    break;
                case ProduceSortList.defultYangTai:
                case ProduceSortList.defaultChuangID:
                case ProduceSortList.defaultLuoDiChuangID:
                    CreateDoorWinHoleLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID, DoorWinHoleEnum.win);
                    break;
                case ProduceSortList.defaultWallHole:
                    CreateDoorWinHoleLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID, DoorWinHoleEnum.hole);
                    break;
                case ProduceSortList.defaultQiangZhuanID://墙砖
                case ProduceSortList.defaultQiangZhiID://墙纸
                case ProduceSortList.defaultZhengQiang://整墙
                    CreateWallPaperAllOrSingle(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultTiJiaoXian://踢脚线
                case ProduceSortList.defaultDingXian://顶线
                    CreateTiJiaoXianOrDingXianAllOrSingle(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultDiBanID://地板
                case ProduceSortList.defaultDiZhuanID://地砖
                    CreateDiBanDiZhuanLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultTianHuaBanID://天花板 (天花板暂时没有此功能)
                    break;
                case ProduceSortList.defaultPinHua://4品花
                case ProduceSortList.defaultCommon://5灯具
                case ProduceSortList.defaultBedID://9床
                case ProduceSortList.defaultShiPinID://10时品
                case ProduceSortList.defaultDiTanID://18地毯
                case ProduceSortList.defaultHuanRaoZhuo://19环绕桌
                case ProduceSortList.defaultHuanRaoYi://20环绕椅
                    CreateProductLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultBoDaXian:
                    CreateBoDaXianLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultYaoXian:
                    CreateYaoXianLoadingBoxAllOrSingle(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultDingQi://顶棋
                case ProduceSortList.defaultKouBan://扣板
                    CreateDingQiOrKouBanLoadingBox(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                case ProduceSortList.defaultGuiZaoNiChanPin://轨造柜
                    CreateGuiZaoNiChanPinLoadingBoxAllOrSingle(proDto, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
                default:
                    CreateProductLoadingBox(proDto, is3D, DragProductToU3D.dragProductToU3D.curHitObj, DragProductToU3D.dragProductToU3D.curHitPoint, proID);
                    break;
            }
        }
    }
    /// <summary>
    /// Decides whether the product already carries enough model data to be built without calling
    /// the models API. It returns false when ModelList is empty, or when its first model has an
    /// empty ID; in that case it also logs the product ID to the server. A null first entry leaves
    /// the result true. Only the first model is checked.
    /// </summary>
    public static bool CheckProDataIsCreate(Products proDto)
    {
        bool isCreateScene = true;

        if (proDto.ModelList.Count <= 0)
        {
            isCreateScene = false;
        }
        else
        {
            ProductModels modelDto = proDto.ModelList[0];
            if (modelDto != null)
            {
                if (string.IsNullOrEmpty(modelDto.ID))
                {
                    isCreateScene = false;
                    sendLogToServer("CreateProductLoadingBoxProIDError", "从数据库获取的模型ID为null,产品ID:" + proDto.ID);
                }
            }
        }
        return isCreateScene;
    }

    /// <summary>
    /// Places a free-standing product. An accepted drop either builds the object directly, or
    /// places a 2D loading box and optionally a 3D one, registers them, and requests the models. In
    /// both cases it then updates the first-drop guide counters.
    /// </summary>
    private static void CreateProductLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        if (curHitObj == null)
        {
            //如果是3D正在漫游状态，则不能放置产品
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }
        // Beams and pillars have an extra rule: when both ProviderVersion and basicsProviderType
        // are 2, they may only land on an object tagged 3DFloorMarkTag; any other hit refuses the
        // drop.
        if (proDto.proSort == ProduceSortList.defaultLiang || proDto.proSort == ProduceSortList.defaultZhuZi)
        {
            if (ShareMethods.currentProgramData.ProviderVersion == 2 && ShareMethods.currentProgramData.basicsProviderType == 2 && !curHitObj.CompareTag("3DFloorMarkTag"))
            {
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }
        }

        //防止在显示边框的时候拖动产品进来必须再此清除边框
        CSencesController.Instance.fnDragProDontAdd(false);

        //是否已经判断过模型产品可以创建，如果是则跳过api调取
        bool isCreateScene = CheckProDataIsCreate(proDto);

        // With model data already present the product is built directly and no placeholder or API
        // call is made. The guide counters below still run.
        if (isCreateScene)
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDragProduct(proDto, is3D, curHitObj, curHitPoint);
        }
        else
        {
            // The room comes from the currently clicked room GUID, not from the hit object. The
            // new room product record is created from it with the model's length, width and height
            // passed as strings.
            RoomDto _tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            //创建房间数据
            RoomProductDto _tempProductDto = DragEndCreateData.createRoomProductData(proDto, is3D, curHitObj, curHitPoint, _tempRoomDto, proDto.ModelLength.ToString(), proDto.ModelWidth.ToString(), proDto.ModelHeight.ToString());

            //创建loadingbox
            float _tempWidth = float.Parse(_tempProductDto.coordinate.Split('_')[0]);
            // The product record's coordinate string is read as "x_y…": the first part becomes the
            // local x and the second the local y. For example "250.5_400_…" places the box at
            // (250.5, 400). A coordinate without an underscore makes the index 1 access throw.
            float _tempLength = float.Parse(_tempProductDto.coordinate.Split('_')[1]);
            GameObject loaddingBoxGo = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent,
               CHouse2D.cHouse2D.ga2DBox);

            // Only the box's first child is moved to the 2D layer. This code assumes the ga2DBox
            // prefab has at least one child.
            Model3DLayer.set2DGObjLayer(loaddingBoxGo.transform.GetChild(0).gameObject);
            //产品中心定位

            if (proDto.proSort == ProduceSortList.defaultDiTanID)
            {
                // Only the z depth differs by sort: carpets and decorations use their own 2D z
                // constants and everything else uses the furniture z. These keep overlapping boxes
                // stacked consistently in the plan.
                loaddingBoxGo.transform.localPosition = new Vector3(_tempWidth, _tempLength, ShareMethods.defaultDiTan2DZNum);
            }
            else if (proDto.proSort == ProduceSortList.defaultShiPinID)
            {
                loaddingBoxGo.transform.localPosition = new Vector3(_tempWidth, _tempLength, ShareMethods.defaultShiPin2DZNum);
            }
            else
            {
                loaddingBoxGo.transform.localPosition = new Vector3(_tempWidth, _tempLength, ShareMethods.defaultJiaJu2DZNum);
            }

            // The same (-90, -90, -90) Euler rotation is used for every 2D loading box in this
            // file, so the box's local x/z axes line up with the plan's length and width.
            loaddingBoxGo.transform.eulerAngles = new Vector3(-90, -90, -90);

            //创建时的大小默认为产品的大小
            int _tempLengthInt = (int)(proDto.ModelLength / ShareMethods.furnitureScale);
            int _tempWidthInt = (int)(proDto.ModelWidth / ShareMethods.furnitureScale);

            loaddingBoxGo.transform.localScale = new Vector3(_tempLengthInt, 5, _tempWidthInt);
            // The box is named with the room product GUID. Every later lookup, including the API
            // callback, finds it through that GUID.
            loaddingBoxGo.name = _tempProductDto.gUID;
            // The collider keeps the default unit size, so after scaling it covers the whole box
            // and the placeholder can be clicked.
            BoxCollider boxCol = loaddingBoxGo.AddComponent<BoxCollider>();
            boxCol.size = new Vector3(1f, 1, 1);

            // loadingBoxs maps the placeholder GUID to a string naming its kind ("product" here;
            // "door", "window", "hole", "floor", "ceiling" and others elsewhere). An existing key
            // is left unchanged rather than added twice.
            if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(_tempProductDto.gUID))
            {
                // 添加房间标牌个数索引
                DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(_tempProductDto.gUID, "product");
            }

            // waitingLoadDic is only filled when the 2D box was newly registered. If a 2D entry
            // for this GUID already existed, neither dictionary changes and the new box object is
            // not stored.
            if (!DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(_tempProductDto.gUID))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Add(_tempProductDto.gUID, loaddingBoxGo);
                if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempProductDto.gUID))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(_tempProductDto.gUID, _tempProductDto.productID);
                }
            }

            if (is3D)
            {  

                // Dropping a beam onto a beam marker, or a pillar onto a floor marker, removes the
                // marker's parent object. Unity's Destroy takes effect at the end of the frame, so
                // curHitObj can still be read afterwards in this call.
                if (curHitObj.CompareTag("3DBeamTag") && proDto.proSort == ProduceSortList.defaultLiang)
                {
                    Destroy(curHitObj.transform.parent.gameObject);
                }
                else if (curHitObj.CompareTag("3DFloorMarkTag") && proDto.proSort == ProduceSortList.defaultZhuZi)
                {
                    Destroy(curHitObj.transform.parent.gameObject);
                }

                // The undo entry is recorded before the 3D box is spawned. It uses the room, the
                // new product record and an empty string.
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddFurniture, _tempRoomDto, null, _tempProductDto, string.Empty, null);
                GameObject go_3Dparent = null;

                Vector2 _tempPoint = new Vector2(loaddingBoxGo.transform.localPosition.x, loaddingBoxGo.transform.localPosition.y);

                // The 3D placeholder is created from the 2D box's local x/y, with no 2D parent
                // passed. Its height above the floor is the record's marginFloor and its size is
                // the model's length, width and height. The out parameter must come back non-null,
                // because a collider is added to it next.
                CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, _tempPoint, null, out go_3Dparent,
                    loaddingBoxGo.name, (float)_tempProductDto.marginFloor, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);

                BoxCollider _boxCol3D = go_3Dparent.AddComponent<BoxCollider>();
                _boxCol3D.size = new Vector3(1f, 1, 1);
                if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(_tempProductDto.gUID))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(_tempProductDto.gUID, go_3Dparent);
                }
            }

            // Both placeholders are in place before the models request is sent. The callback finds
            // them again through the room product GUID.
            CallGetProductModelsApi(_tempProductDto.gUID, proDto.ID);

        }

        // These counters drive the first-drop guide. In 3D the left-drag hint is fired for the
        // first three placements (recordProductNumber 0, 1 and 2). In 2D it is fired only when the
        // counter is 0. A throw from the hint call is logged and the counter is not increased.
        if (is3D)
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateDragProduct is3D");
            if (CHouse3D.cHouse3D.recordProductNumber < 3)
            {
                try
                {
                    CSencesController.Instance.fnLeftDragPro3DDont();
                    CHouse3D.cHouse3D.recordProductNumber = CHouse3D.cHouse3D.recordProductNumber + 1;
                }
                catch (System.Exception x)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateDragProduct is3D catch error = " + x.Message);
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateDragProduct is2D");
            if (DrawRoomScript.drawRoomScript.recordProductNumber == 0)
            {

                try
                {
                    CSencesController.Instance.fnFristLeftDragProDont();
                    DrawRoomScript.drawRoomScript.recordProductNumber = DrawRoomScript.drawRoomScript.recordProductNumber + 1;
                }
                catch (System.Exception x)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateDragProduct is2D catch error = " + x.Message);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductData end ");
    }
    /// <summary>
    /// Finishes a product placeholder after the models call. The room product is looked up by GUID,
    /// and on success its ModelID and MakeupID are filled from the product's first model. A valid
    /// model then starts the 3D asset download or the 2D plan-view texture download. A missing
    /// model, a missing record or an error ends the placeholder with the error flag and removes the
    /// record.
    /// </summary>
    private static void GetModelsEndCreateProduct(string _roomProGUID, Products proDto, bool isError)
    {
        RoomProductDto curProDto = ShareMethods.GetProductDataByGUID(_roomProGUID);

        if (curProDto != null && !isError)
        {
            // ModelID comes from the first model and MakeupID from that model's first makeup
            // entry. Either one becomes an empty string when absent, so the check below can test
            // both with IsNullOrEmpty.
            if (proDto.ModelList[0].ID != null)
            {
                curProDto.ModelID = (proDto.ModelList[0].ID).ToString();
            }
            else
            {
                curProDto.ModelID = string.Empty;
            }
            if (proDto.ModelList[0].ModelMakeUPList != null && proDto.ModelList[0].ModelMakeUPList.Count > 0
                && proDto.ModelList[0].ModelMakeUPList[0] != null && !string.IsNullOrEmpty(proDto.ModelList[0].ModelMakeUPList[0].ID))
            {
                curProDto.MakeupID = proDto.ModelList[0].ModelMakeUPList[0].ID;
            }
            else
            {
                curProDto.MakeupID = string.Empty;
            }

            // With neither a model nor a makeup ID there is nothing to download. The placeholder
            // is ended as failed and the room product record is taken out of the program's product
            // list.
            if (string.IsNullOrEmpty(curProDto.ModelID) && string.IsNullOrEmpty(curProDto.MakeupID))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, curProDto, true, _roomProGUID);

                if (curProDto != null)
                {
                    if (ShareMethods.currentProgramData.RoomProductDtoList.Contains(curProDto))
                    {
                        ShareMethods.currentProgramData.RoomProductDtoList.Remove(curProDto);
                    }
                }
            }
            else
            {
                GameObject go2d = null;
                GameObject go3d = null;

                // The 3D box takes precedence: when both placeholders exist, only the full asset
                // download is started, and its end callback is expected to handle the 2D side as
                // well.
                if (DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(curProDto.gUID))
                {
                    go2d = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[curProDto.gUID];
                }

                if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(curProDto.gUID))
                {
                    go3d = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[curProDto.gUID];
                }

                if (go3d != null)
                {
                    // Only PinHua products pass the room product record to the download. Other
                    // sorts pass null and are identified by GUID alone.
                    if (curProDto != null && ShareMethods.shareMethods.CheckRoomProductIsPinHua(curProDto))
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, curProDto, curProDto.gUID);
                    }
                    else
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, curProDto.gUID);
                    }
                }
                else if (go2d != null)
                {
                    // With only a 2D box, the plan-view image (PlanformUrl) of the first model is
                    // downloaded and handed to createProductGobjIn2D together with the box. The
                    // unused normal and small texture slots are passed as null with size 0.
                    DownloadManage.downloadManage.downloadTestureAsset2(proDto.ModelList[0].PlanformUrl, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.createProductGobjIn2D, go2d, proDto);
                }
            }
        }
        else
        {
            // The error path ends the placeholder first, then removes the record, so
            // downloadAssetEnd still receives the record when it exists.
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, curProDto, true, _roomProGUID);
            if (curProDto != null)
            {
                if (ShareMethods.currentProgramData.RoomProductDtoList.Contains(curProDto))
                {
                    ShareMethods.currentProgramData.RoomProductDtoList.Remove(curProDto);
                }
            }
        }
    }

    /// <summary>
    /// Validates a door, window or hole drop against the hit object and then either builds directly
    /// or places placeholders. Which targets are allowed depends on basicsProviderType. For type 2,
    /// existing openings of the same kind, tagged or identified through FurnitureInfo3D.myProSort,
    /// can be hit. For any other type, a wall or one of the default opening markers is required.
    /// </summary>
    private static void CreateDoorWinHoleLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID, DoorWinHoleEnum type)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorWinHoleLoadingBox begin proID = " + proID + " type = " + type);

        FurnitureInfo3D fInfo = null;
        if (curHitObj == null)
        {
            //如果是3D正在漫游状态，则不能放置产品
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }

        //点击物体是否符合规定
        if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorWinHoleLoadingBox ShareMethods.currentProgramData.basicsProviderType == 2");
            // fInfo is only read from objects tagged Furniture. The sort of that furniture lets a
            // new door replace an existing door product, and so on for windows and holes.
            if (curHitObj.CompareTag("Furniture"))
            {
                fInfo = curHitObj.transform.gameObject.GetComponent<FurnitureInfo3D>();
            }
            // Doors accept the 2D/3D default door markers, objects tagged Door, or furniture whose
            // sort is the door sort. Anything else refuses the drop and ends the method.
            if (type == DoorWinHoleEnum.door)
            {
                if (curHitObj.CompareTag("2DDefaultDoorTag") || curHitObj.CompareTag("Door") || curHitObj.CompareTag("3DDefaultDoorTag"))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else if (fInfo != null && fInfo.myProSort == ProduceSortList.defaultMenID)
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
            else if (type == DoorWinHoleEnum.win)
            {
                // Windows accept window markers, objects tagged Window, or furniture of any of the
                // three window sorts (window, floor-to-ceiling window, balcony), the same set
                // DragEnd routes here.
                if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("Window") || curHitObj.CompareTag("3DDefaultWinTag"))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else if (fInfo != null && (fInfo.myProSort == ProduceSortList.defaultChuangID || fInfo.myProSort == ProduceSortList.defaultLuoDiChuangID || fInfo.myProSort == ProduceSortList.defultYangTai))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
            else if (type == DoorWinHoleEnum.hole)
            {
                // fInfo is fetched again here with the same condition as above, so it holds the
                // same value; the hole test then matches hole markers, the Hole tag or wall-hole
                // furniture.
                if (curHitObj.CompareTag("Furniture"))
                {
                    fInfo = curHitObj.transform.gameObject.GetComponent<FurnitureInfo3D>();
                }
                if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("Hole") || curHitObj.CompareTag("3DDefaultYaKouTag"))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else if (fInfo != null && fInfo.myProSort == ProduceSortList.defaultWallHole)
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorWinHoleLoadingBox ShareMethods.currentProgramData.basicsProviderType == 1");
            // For provider types other than 2, any hit on a Wall is accepted if a wall GUID can be
            // read from it. Other hits must be the default marker matching the opening type.
            if (curHitObj.CompareTag("Wall"))
            {
                //墙可判断
                string wallGUID = null;
                // The wall GUID is the parent's name in 3D (the hit is a wall mesh under the wall
                // object) and the object's own name in 2D. A 3D wall mesh without a parent leaves
                // it null and refuses the drop.
                if (is3D)
                {
                    if (curHitObj.transform.parent != null)
                    {
                        wallGUID = curHitObj.transform.parent.name;
                    }
                }
                else
                {
                    wallGUID = curHitObj.name;
                }

                if (wallGUID != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateDoorData wallGUID");

                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
            else
            {
                if (type == DoorWinHoleEnum.door)
                {
                    if (curHitObj.CompareTag("2DDefaultDoorTag") || curHitObj.CompareTag("3DDefaultDoorTag"))
                    {
                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else
                    {
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                }
                else if (type == DoorWinHoleEnum.win)
                {
                    if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("3DDefaultWinTag"))
                    {
                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else
                    {
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                }
                else if (type == DoorWinHoleEnum.hole)
                {
                    if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("3DDefaultYaKouTag"))
                    {
                        CSencesController.Instance.fnDragProDontAdd(false);
                    }
                    else
                    {
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                }
                else
                {
                    // This branch is reached only for a DoorWinHoleEnum value other than door,
                    // window or hole, and refuses the drop.
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
        }
                    
        //是否已经判断过模型产品可以创建，如果是则跳过api调取
        bool isCreateScene = CheckProDataIsCreate(proDto);

        //创建元数据
        if (isCreateScene)
        {
            // Creatable products go straight to the matching Create…Data call. fInfo is not
            // passed, so replacement detection is left to those calls.
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorWinHoleLoadingBox isCreate");
            //有数据直接创建
            if (type == DoorWinHoleEnum.door)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorData(proDto, is3D, curHitObj, curHitPoint, false);
            }
            else if (type == DoorWinHoleEnum.win)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateWinData(proDto, is3D, curHitObj, curHitPoint, false);
            }
            else if (type == DoorWinHoleEnum.hole)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleData(proDto, is3D, curHitObj, curHitPoint, false);
            }
        }
        else
        {
            // Without model data, placeholders are created first and the models API is called from
            // inside the matching Create…LoadingBox routine.
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorWinHoleLoadingBox call api");
            //没有数据,先创建再call api
            if (type == DoorWinHoleEnum.door)
            {
                CreateDoorLoadingBox(proDto, is3D, curHitObj, curHitPoint, fInfo);
            }
            else if (type == DoorWinHoleEnum.win)
            {
                CreateWinLoadingBox(proDto, is3D, curHitObj, curHitPoint, fInfo);
            }
            else if (type == DoorWinHoleEnum.hole)
            {
                CreateHoleLoadingBox(proDto, is3D, curHitObj, curHitPoint, fInfo);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateProductData end ");
    }

    #region 门
    /// <summary>
    /// Creates a door's data and its placeholders. The door record is either a replacement of the
    /// hit door or new data on the hit wall. Its position along the owning wall is turned into a 2D
    /// point, and a 2D box is parented to the wall, plus a 3D box when is3D. Everything is keyed by
    /// the door GUID before the models API is called.
    /// </summary>
    private static void CreateDoorLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorLoadingBox start");
        //判断是否是替换拖动
        bool isReplace = false;
        // Replacement is decided with the same target rules as the validation above, so for
        // provider type 2 a Door-tagged hit or door-sort furniture replaces, and for other types
        // only the default door markers do. A plain wall hit creates new data.
        if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            if (curHitObj.CompareTag("2DDefaultDoorTag") || curHitObj.CompareTag("Door") || curHitObj.CompareTag("3DDefaultDoorTag")
                || (fInfo != null && fInfo.myProSort == ProduceSortList.defaultMenID))
            {
                isReplace = true;
            }
        }
        else
        {
            if (curHitObj.CompareTag("2DDefaultDoorTag") || curHitObj.CompareTag("3DDefaultDoorTag"))
            {
                isReplace = true;
            }
        }

        RoomWallDoorDto curDoorDto = null;

        if (isReplace)
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorLoadingBox isReplace");
            // A null result means the data layer could not build the door. The user gets a toast
            // and no placeholder or API call is made.
            curDoorDto = DragEndCreateData.CreateDoorData_Replace(proDto, is3D, curHitObj, curHitPoint, fInfo, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            if (curDoorDto == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("门替换失败,请重新尝试", 0);
                return;
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorLoadingBox !isReplace");
            curDoorDto = DragEndCreateData.CreateDoorData_NewData(proDto, is3D, curHitObj, curHitPoint, fInfo, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            if (curDoorDto == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("创建门数据失败,请重新尝试", 0);
                return;
            }
        }

        GameObject go_loadingbox2D = null;
        GameObject go_loadingbox3D = null;


        //创建loadingbox
        RoomWallDto wallDto = null;
        RoomPointDto _tempPointCrood1 = null;
        RoomPointDto _tempPointCrood2 = null;

        float _tempDis = 0;

        // A wall GUID longer than 5 characters counts as set. The front wall is preferred, with
        // the distance measured from that wall's start. Otherwise the back wall and its own
        // distance are used. With neither set, wallDto stays null and the distance stays 0.
        if (curDoorDto.wallGUID != null && curDoorDto.wallGUID.Length > 5)
        {
            wallDto = ShareMethods.GetWallDataByGUID(curDoorDto.wallGUID);
            _tempDis = (float)curDoorDto.distanceFromStart;
        }
        else if (curDoorDto.backWallGUID != null && curDoorDto.backWallGUID.Length > 5)
        {
            wallDto = ShareMethods.GetWallDataByGUID(curDoorDto.backWallGUID);
            _tempDis = (float)curDoorDto.backWallDistanceFromStart;
        }

        // The door's 2D point lies on the wall line from its begin point toward its end point.
        // This reads the begin and end points' x and y directly, so both points must come back
        // non-null.
        ShareMethods.GetWallBeginAndEndPoint(wallDto, out _tempPointCrood1, out _tempPointCrood2);
        Vector2 _tempVec = new Vector2((float)_tempPointCrood1.x, (float)_tempPointCrood1.y);
        Vector2 _tempVec2 = new Vector2((float)_tempPointCrood2.x, (float)_tempPointCrood2.y);
        // MoveTowards walks the given distance from the begin point and never passes the end
        // point. For a wall from (0, 0) to (400, 0), a distance of 150 gives (150, 0) and a
        // distance of 500 gives (400, 0).
        Vector2 _tempPoint2D = Vector2.MoveTowards(_tempVec, _tempVec2, _tempDis);

        #region 创建mesh

        go_loadingbox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);

        Model3DLayer.set2DGObjLayer(go_loadingbox2D.transform.GetChild(0).gameObject);

        go_loadingbox2D.transform.eulerAngles = new Vector3(-90, -90, -90);
        // Model length maps to the box's x scale and model width to its z scale, divided by
        // furnitureScale and truncated. The y scale is fixed at 12 for doors, windows and holes,
        // against 5 for free-standing products.
        int _tempProWidth = (int)(proDto.ModelLength / ShareMethods.furnitureScale);
        int _tempProLength = (int)(proDto.ModelWidth / ShareMethods.furnitureScale);

        go_loadingbox2D.transform.localScale = new Vector3(_tempProWidth, 12, _tempProLength);

        go_loadingbox2D.transform.localPosition = new Vector3(_tempPoint2D.x, _tempPoint2D.y, ShareMethods.default2DZNum);

        // The box is named with the door GUID, which is also the key in every dictionary below and
        // the GUID sent with the API call.
        go_loadingbox2D.name = curDoorDto.gUID;

        BoxCollider boxCol = go_loadingbox2D.AddComponent<BoxCollider>();
        boxCol.size = new Vector3(1f, 1, 1);

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(curDoorDto.gUID))
        {
            // 添加房间标牌个数索引 
            DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(curDoorDto.gUID, "door");
        }

        // The box is moved under the wall's game object only if that object exists. Otherwise it
        // stays under houseParent.
        if (wallDto != null)
        {
            if (ShareMethods.getWallObjectByGUID(wallDto.gUID) != null)
            {
                go_loadingbox2D.transform.parent = ShareMethods.GetWallGObj(wallDto).transform;
            }
        }

        // Unity keeps the world position when the parent changes, so the local position is
        // assigned again here to put the box at the wall-line point in the new parent's space.
        go_loadingbox2D.transform.localPosition = new Vector3(_tempPoint2D.x, _tempPoint2D.y, ShareMethods.default2DZNum);
        if (!DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(curDoorDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Add(curDoorDto.gUID, go_loadingbox2D);
        }

        // waitingLoadDic maps the door GUID to the door's product ID, and _doorDtoDic keeps the
        // door record so GetModelsEndCreateDoor can find it by GUID.
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(curDoorDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(curDoorDto.gUID, curDoorDto.doorProductID);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect._doorDtoDic.ContainsKey(curDoorDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._doorDtoDic.Add(curDoorDto.gUID, curDoorDto);
        }

        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorLoadingBox gaBox2D end");

        #endregion

        #region 3d

        if (is3D)
        {
            Vector2 _tempPoint = new Vector2(go_loadingbox2D.transform.localPosition.x, go_loadingbox2D.transform.localPosition.y);

            // Unlike the free-standing product path, the 3D box is created with the 2D box passed
            // in and a floor margin of 0.
            CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, _tempPoint, go_loadingbox2D, out go_loadingbox3D,
                go_loadingbox2D.name, 0, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            
            BoxCollider _boxCol3D = go_loadingbox3D.AddComponent<BoxCollider>();
            _boxCol3D.size = new Vector3(1f, 1, 1);
            if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(curDoorDto.gUID))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(curDoorDto.gUID, go_loadingbox3D);
            }
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorLoadingBox gaBox3D end");
        }

        #endregion

        // The request carries the door GUID and the product ID with the default drag-end type Null
        // and no created object list.
        CallGetProductModelsApi(curDoorDto.gUID, proDto.ID);

        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateDoorLoadingBox call api");
    }

    /// <summary>
    /// Finishes a door placeholder. The door record must still be in _doorDtoDic. On success the 3D
    /// asset download is preferred over the 2D plan texture, as for products. On failure or a
    /// missing record, the placeholder is ended and the door is removed from its wall's door list.
    /// </summary>
    private static void GetModelsEndCreateDoor(string doorGUID, Products proDto, bool isError)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateDoor start isError = " + isError);
        RoomWallDoorDto curDoorDto = null;
        if (!string.IsNullOrEmpty(doorGUID) && DownloadAndCreateAssect.downloadAndCreateAssect._doorDtoDic.ContainsKey(doorGUID))
        {
            curDoorDto = DownloadAndCreateAssect.downloadAndCreateAssect._doorDtoDic[doorGUID];
        }

        if (curDoorDto != null && !isError)
        {
            GameObject go2d = null;
            GameObject go3d = null;

            if (DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(doorGUID))
            {
                go2d = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[doorGUID];
            }

            if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(doorGUID))
            {
                go3d = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[doorGUID];
            }

            if (go3d != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateDoor gaBox3D");
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, doorGUID);
            }
            else if (go2d != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateDoor gaBox2D");
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.ModelList[0].PlanformUrl, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWinIn2D, go2d, proDto);
            }
        }
        else
        {
            // downloadAssetEnd is given null instead of a record here, so only the GUID identifies
            // what to end.
            ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateDoor error");
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, doorGUID);
            if (curDoorDto != null)
            {
                // The cleanup looks only at wallGUID. A door that was placed on its back wall
                // (wallGUID unset) is not found through this lookup.
                RoomWallDto roomDto = ShareMethods.GetWallDataByGUID(curDoorDto.wallGUID);
                if (roomDto != null)
                {
                    if (roomDto.WallDoorList != null && roomDto.WallDoorList.Contains(curDoorDto))
                    {
                        roomDto.WallDoorList.Remove(curDoorDto);
                    }
                }
            }
        }
    }
    #endregion
    #region 窗
    /// <summary>
    /// Creates a window's data and placeholders in the same way as doors. Replacement also covers
    /// furniture of the three window sorts, and only the front wallGUID is used to place the box.
    /// </summary>
    private static void CreateWinLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateWinLoadingBox start");
        //判断是否是替换拖动
        bool isReplaceFurniture = false;
        // isReplaceFurniture records whether the hit furniture is any window sort. It only counts
        // for provider type 2, where it is OR-ed with the marker and Window tag checks.
        if (fInfo != null)
        {
            if (fInfo.myProSort == ProduceSortList.defaultChuangID || fInfo.myProSort == ProduceSortList.defaultLuoDiChuangID || fInfo.myProSort == ProduceSortList.defultYangTai)
            {
                isReplaceFurniture = true;
            }
        }
        bool isReplace = false;
        RoomWallWindowDto curWinDto = null;
        if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("Window") || curHitObj.CompareTag("3DDefaultWinTag") || isReplaceFurniture)
            {
                isReplace = true;
            }
        }
        else
        {
            if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("3DDefaultWinTag"))
            {
                isReplace = true;
            }
        }

        if (isReplace)
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateWinLoadingBox isReplace");
            curWinDto = DragEndCreateData.CreateWindowData_Replace(proDto, is3D, curHitObj, curHitPoint, fInfo, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            if (curWinDto == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("替换窗数据失败,请重新尝试", 0);
                return;
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateWinLoadingBox !isReplace");
            curWinDto = DragEndCreateData.CreateWindowData_NewData(proDto, is3D, curHitObj, curHitPoint, fInfo, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            if (curWinDto == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("创建窗数据失败,请重新尝试", 0);
                return;
            }
        }

        GameObject go_loadingbox2D = null;
        GameObject go_loadingbox3D = null;

        //创建loadingbox
        RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(curWinDto.wallGUID);

        // If the wall's begin or end point is missing, the 2D point stays at the origin instead of
        // failing. Doors and holes have no such guard.
        RoomPointDto _tempPointCrood1 = null;
        RoomPointDto _tempPointCrood2 = null;
        ShareMethods.GetWallBeginAndEndPoint(wallDto, out _tempPointCrood1, out _tempPointCrood2);
        Vector2 _tempPoint2D = Vector2.zero;
        if (_tempPointCrood1 != null && _tempPointCrood2 != null)
        {
            Vector2 _tempVec = new Vector2((float)_tempPointCrood1.x, (float)_tempPointCrood1.y);
            Vector2 _tempVec2 = new Vector2((float)_tempPointCrood2.x, (float)_tempPointCrood2.y);
            _tempPoint2D = Vector2.MoveTowards(_tempVec, _tempVec2, (float)curWinDto.distanceFromStart);
        }


        #region 创建mesh

        go_loadingbox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);

        Model3DLayer.set2DGObjLayer(go_loadingbox2D.transform.GetChild(0).gameObject);

        go_loadingbox2D.transform.eulerAngles = new Vector3(-90, -90, -90);

        // The 1000 × 1000 scale is used only when proDto is null; otherwise the size comes from
        // the model as for doors.
        int _tempProWidth = 1000;
        int _tempProLength = 1000;

        if (proDto != null)
        {
            _tempProWidth = (int)(proDto.ModelLength / ShareMethods.furnitureScale);
            _tempProLength = (int)(proDto.ModelWidth / ShareMethods.furnitureScale);
        }

        go_loadingbox2D.transform.localScale = new Vector3(_tempProWidth, 12, _tempProLength);

        go_loadingbox2D.transform.localPosition = new Vector3(_tempPoint2D.x, _tempPoint2D.y, ShareMethods.default2DZNum);

        go_loadingbox2D.name = curWinDto.gUID;

        BoxCollider boxCol = go_loadingbox2D.AddComponent<BoxCollider>();
        boxCol.size = new Vector3(1f, 1, 1);
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(curWinDto.gUID))
        {
            // 添加房间标牌个数索引
            DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(curWinDto.gUID, "window");
        }

        // Here the box is parented to the wall object without checking that the wall object
        // exists.
        GameObject go_wall = ShareMethods.GetWallGObj(wallDto);

        go_loadingbox2D.transform.parent = go_wall.transform;

        go_loadingbox2D.transform.localPosition = new Vector3(_tempPoint2D.x, _tempPoint2D.y, ShareMethods.default2DZNum);
        if (!DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(curWinDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Add(curWinDto.gUID, go_loadingbox2D);
        }

        // The window record is kept in _winDtoDic under its GUID. waitingLoadDic uses the window's
        // doorProductID field as the waiting product ID.
        if (!DownloadAndCreateAssect.downloadAndCreateAssect._winDtoDic.ContainsKey(curWinDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._winDtoDic.Add(curWinDto.gUID, curWinDto);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(curWinDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(curWinDto.gUID, curWinDto.doorProductID);
        }
        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateWinLoadingBox gaBox2D end");
        #endregion

        #region 3d

        if (is3D)
        {
            Vector2 _tempPoint = new Vector2(go_loadingbox2D.transform.localPosition.x, go_loadingbox2D.transform.localPosition.y);

            // Windows pass the record's marginFloor as the 3D height, so the placeholder sits at
            // the sill height rather than on the floor as doors and holes do.
            CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, _tempPoint, go_loadingbox2D, out go_loadingbox3D,
                go_loadingbox2D.name, (float)curWinDto.marginFloor, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            
            BoxCollider _boxCol3D = go_loadingbox3D.AddComponent<BoxCollider>();
            _boxCol3D.size = new Vector3(1f, 1, 1);
            if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(curWinDto.gUID))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(curWinDto.gUID, go_loadingbox3D);
            }
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateWinLoadingBox gaBox3D end");
        }

        #endregion

        CallGetProductModelsApi(curWinDto.gUID, proDto.ID);

        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateWinLoadingBox call api");
    }
    /// <summary>
    /// Finishes a window placeholder with the same flow as doors, using _winDtoDic and removing the
    /// window from its wall's WallWindowList on failure.
    /// </summary>
    private static void GetModelsEndCreateWin(string winGUID, Products proDto, bool isError)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateWin isError = " + isError);
        RoomWallWindowDto curWinDto = null;
        if (!string.IsNullOrEmpty(winGUID) && DownloadAndCreateAssect.downloadAndCreateAssect._winDtoDic.ContainsKey(winGUID))
        {
            curWinDto = DownloadAndCreateAssect.downloadAndCreateAssect._winDtoDic[winGUID];
        }

        if (curWinDto != null && !isError)
        {
            GameObject go2d = null;
            GameObject go3d = null;

            if (DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(winGUID))
            {
                go2d = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[winGUID];
            }

            if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(winGUID))
            {
                go3d = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[winGUID];
            }

            if (go3d != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateWin gaBox3D");
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, winGUID);
            }
            else if (go2d != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateWin gaBox2D");
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.ModelList[0].PlanformUrl, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWinIn2D, go2d, proDto);
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateWin error");
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, winGUID);
            if (curWinDto != null)
            {
                RoomWallDto roomDto = ShareMethods.GetWallDataByGUID(curWinDto.wallGUID);
                if (roomDto != null)
                {
                    if (roomDto.WallWindowList != null && roomDto.WallWindowList.Contains(curWinDto))
                    {
                        roomDto.WallWindowList.Remove(curWinDto);
                    }
                }
            }
        }
    }
    #endregion
    #region 垭口
    /// <summary>
    /// Creates a hole (opening)'s data and placeholders. The flow matches doors: front wall
    /// preferred, back wall as fallback, and a conditional reparent followed by a reset of the
    /// local position.
    /// </summary>
    private static void CreateHoleLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateHoleLoadingBox start");
        //判断是否是替换拖动
        bool isReplace = false;
        RoomWallHoleDto curHoleDto = null;
        if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("Hole") || curHitObj.CompareTag("3DDefaultYaKouTag")
                || (fInfo != null && fInfo.myProSort == ProduceSortList.defaultWallHole))
            {
                isReplace = true;
            }
        }
        else
        {
            if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("3DDefaultYaKouTag"))
            {
                isReplace = true;
            }
        }

        //创建元素数据
        if (isReplace)
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateHoleLoadingBox isReplace");
            curHoleDto = DragEndCreateData.CreateHoleData_replace(proDto, is3D, curHitObj, curHitPoint, fInfo, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            if (curHoleDto == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("替换垭口数据失败,请重新尝试", 0);
                return;
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateHoleLoadingBox !isReplace");
            curHoleDto = DragEndCreateData.CreateHoleData_newData(proDto, is3D, curHitObj, curHitPoint, fInfo, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            if (curHoleDto == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("创建垭口数据失败,请重新尝试", 0);
                return;
            }
        }

        GameObject go_loadingbox2D = null;
        GameObject go_loadingbox3D = null;

        //创建loadingbox

        //创建2DLoadingBox碰撞
        string _tempWallGUID = null;
        float _tempDis = 0;
        // Only the wall GUID and the distance are chosen here. Walls whose GUID is 5 characters or
        // shorter are treated as unset.
        if (curHoleDto.wallGUID != null && curHoleDto.wallGUID.Length > 5)
        {
            _tempWallGUID = curHoleDto.wallGUID;
            _tempDis = (float)curHoleDto.distanceFromStart;
        }
        else if (curHoleDto.backWallGUID != null && curHoleDto.backWallGUID.Length > 5)
        {
            _tempWallGUID = curHoleDto.backWallGUID;
            _tempDis = (float)curHoleDto.backWallDistanceFromStart;
        }


        //创建mesh
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBox 1");
        // GetWallBeginAndEndPoint gets whatever wall this lookup returns. Its points are then used
        // without a null check, as in the door path.
        RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(_tempWallGUID);
        RoomPointDto _tempPointCrood1 = null;
        RoomPointDto _tempPointCrood2 = null;
        ShareMethods.GetWallBeginAndEndPoint(wallDto, out _tempPointCrood1, out _tempPointCrood2);
        Vector2 _tempVec = new Vector2((float)_tempPointCrood1.x, (float)_tempPointCrood1.y);
        Vector2 _tempVec2 = new Vector2((float)_tempPointCrood2.x, (float)_tempPointCrood2.y);
        Vector2 _tempPoint2D = Vector2.MoveTowards(_tempVec, _tempVec2, _tempDis);

        go_loadingbox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);

        Model3DLayer.set2DGObjLayer(go_loadingbox2D.transform.GetChild(0).gameObject);

        go_loadingbox2D.transform.eulerAngles = new Vector3(-90, -90, -90);

        int _tempProWidth = (int)(proDto.ModelLength / ShareMethods.furnitureScale);
        int _tempProLength = (int)(proDto.ModelWidth / ShareMethods.furnitureScale);

        go_loadingbox2D.transform.localScale = new Vector3(_tempProWidth, 12, _tempProLength);

        go_loadingbox2D.transform.localPosition = new Vector3(_tempPoint2D.x, _tempPoint2D.y, ShareMethods.default2DZNum);

        go_loadingbox2D.name = curHoleDto.gUID;

        BoxCollider boxCol = go_loadingbox2D.AddComponent<BoxCollider>();
        boxCol.size = new Vector3(1f, 1, 1);
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(curHoleDto.gUID))
        {
            // 添加房间标牌个数索引
            DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(curHoleDto.gUID, "hole");
        }

        //修正位置信息，因为如果WallMesh的位置信息发生偏移，这可能导致位置紊乱，所以该步可以修复这种情况
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBox 2");
        if (wallDto != null)
        {
            if (ShareMethods.getWallObjectByGUID(wallDto.gUID) != null)
            {
                go_loadingbox2D.transform.parent = ShareMethods.GetWallGObj(wallDto).transform;
            }
        }

        go_loadingbox2D.transform.localPosition = new Vector3(_tempPoint2D.x, _tempPoint2D.y, ShareMethods.default2DZNum);
        if (!DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(curHoleDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Add(curHoleDto.gUID, go_loadingbox2D);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect._holeDtoDic.ContainsKey(curHoleDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._holeDtoDic.Add(curHoleDto.gUID, curHoleDto);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(curHoleDto.gUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(curHoleDto.gUID, curHoleDto.doorProductID);
        }

        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateHoleLoadingBox gaBox2D end");

        #region 3d

        // The 3D hole box sits on the floor (height 0) and is sized from the model like the door
        // box.
        if (is3D)
        {
            Vector2 _tempPoint = new Vector2(go_loadingbox2D.transform.localPosition.x, go_loadingbox2D.transform.localPosition.y);

            CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, _tempPoint, go_loadingbox2D, out go_loadingbox3D,
                go_loadingbox2D.name, 0, proDto.ModelLength, proDto.ModelWidth, proDto.ModelHeight);
            
            BoxCollider _boxCol3D = go_loadingbox3D.AddComponent<BoxCollider>();
            _boxCol3D.size = new Vector3(1f, 1, 1);
            if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(curHoleDto.gUID))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(curHoleDto.gUID, go_loadingbox3D);
            }
            ShareMethods.shareMethods.AddLogStrMessage("newscript CreateHoleLoadingBox gaBox3DBox end");
        }

        #endregion

        CallGetProductModelsApi(curHoleDto.gUID, proDto.ID);

        ShareMethods.shareMethods.AddLogStrMessage("newscript CreateHoleLoadingBox call api");
    }
    /// <summary>
    /// Finishes a hole placeholder: _holeDtoDic gives the record, success downloads the 3D asset or
    /// the 2D texture, and failure ends the placeholder and removes the hole from its wall's
    /// WallHoleList.
    /// </summary>
    private static void GetModelsEndCreateHole(string holeGUID, Products proDto, bool isError)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateHole isError = " + isError);
        RoomWallHoleDto curHoleDto = null;
        if (!string.IsNullOrEmpty(holeGUID) && DownloadAndCreateAssect.downloadAndCreateAssect._holeDtoDic.ContainsKey(holeGUID))
        {
            curHoleDto = DownloadAndCreateAssect.downloadAndCreateAssect._holeDtoDic[holeGUID];
        }

        if (curHoleDto != null && !isError)
        {
            GameObject go2d = null;
            GameObject go3d = null;

            if (DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(holeGUID))
            {
                go2d = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic[holeGUID];
            }

            if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(holeGUID))
            {
                go3d = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[holeGUID];
            }

            if (go3d != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateHole gaBox3D");
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, holeGUID);
            }
            else if (go2d != null)
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateHole gaBox2D");
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.ModelList[0].PlanformUrl, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.createDoorWinIn2D, go2d, proDto);
            }
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateHole error");
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, holeGUID);
            if (curHoleDto != null)
            {
                RoomWallDto roomDto = ShareMethods.GetWallDataByGUID(curHoleDto.wallGUID);
                if (roomDto != null)
                {
                    if (roomDto.WallHoleList != null && roomDto.WallHoleList.Contains(curHoleDto))
                    {
                        roomDto.WallHoleList.Remove(curHoleDto);
                    }
                }
            }
        }
    }
    #endregion
    #region 墙纸
    /// <summary>
    /// Applies a wall paper, wall tile or whole-wall product. When several targets are highlighted
    /// (lastoverList), each is handled; otherwise only the hit object is. Creatable products change
    /// the wall data directly. Others get placeholders, and the wall faces among them share a
    /// single API call. The highlight list is cleared at the end of every path except the early
    /// refusal.
    /// </summary>
    private static void CreateWallPaperAllOrSingle(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);
        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperAllOrSingle");

        // A non-empty lastoverList means the drag covered several targets at once. The rejection
        // marker is cleared once for the whole batch.
        if (DragProductToU3D.dragProductToU3D.lastoverList.Count > 0)
        {
            //防止在显示边框的时候拖动产品进来必须再此清除边框
            CSencesController.Instance.fnDragProDontAdd(false);
            List<string> needUndoWallGUIDList = new List<string>();

            List<string> createdGObjNames = new List<string>();

            List<string> jsonStrList = new List<string>();
            RoomProductDto pillarUndoDto = null;
            // This first pass only looks for the first beam or pillar target (a name containing
            // "furniture" but not "_floor") that is not already waiting for a texture. It records
            // one OnPillar undo entry for it and stops at the first product record found.
            foreach (GameObject item_lastOver in DragProductToU3D.dragProductToU3D.lastoverList)
            {
                if (item_lastOver.name.ToLower().Contains("furniture") && !item_lastOver.name.ToLower().Contains("_floor") && pillarUndoDto == null)
                {
                    //是否已经创建了梁柱上的贴图
                    GameObject go_xnt = null;

                    // The beam/pillar child named "_xnt" is looked up under curHitObj's parent,
                    // not under the list item, so every such item in this pass examines the same
                    // object.
                    GameObject _tempfur = curHitObj.transform.parent.gameObject;

                    for (int k = 0; k < _tempfur.transform.childCount; k++)
                    {
                        GameObject go_Floor = _tempfur.transform.GetChild(k).gameObject;
                        if (go_Floor.name.ToLower().Contains("_xnt"))
                        {
                            go_xnt = _tempfur.transform.GetChild(k).gameObject;
                            break;
                        }
                    }

                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture 1111");
                    if (go_xnt != null)
                    {
                        FurnitureInfo3D _myxnt = go_xnt.GetComponent<FurnitureInfo3D>();
                        if (_myxnt != null)
                        {
                            if (_myxnt.myProSort == ProduceSortList.defaultZhuZi || _myxnt.myProSort == ProduceSortList.defaultLiang)
                            {
                                // "<product GUID>_LiangZhuTexture" is the waitingLoadDic key used
                                // while a beam or pillar texture is loading; an existing key means
                                // that texture is already pending.
                                string _tempStr = _myxnt.myProGUID + "_LiangZhuTexture";
                                if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
                                {
                                    continue;
                                }

                                ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture 22222");
                                RoomProductDto _liangDto = ShareMethods.GetProductDataByGUID(_myxnt.myProGUID);

                                if (_liangDto != null)
                                {
                                    pillarUndoDto = _liangDto;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // jsonStrList has no entries when it is passed here; the next loop adds to that same
            // list object.
            if (pillarUndoDto != null)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.OnPillar_AddWallTexture, null, pillarUndoDto, jsonStrList, null);
            }

            // This second pass does the actual work for every highlighted target, whether or not
            // the first pass found a pillar.
            foreach (GameObject item_lastOver in DragProductToU3D.dragProductToU3D.lastoverList)
            {
                // For creatable products each distinct wall is serialized once, before
                // ModificationWallPaperData changes it. The JSON snapshots then feed the
                // AddWallTexture undo entry recorded after the loop.
                if (isCreateScene)
                {
                    if (item_lastOver != null && item_lastOver.transform.parent != null)
                    {
                        RoomWallDto _tempWallDto = ShareMethods.GetWallDataByGUID(item_lastOver.transform.parent.name);
                        if (_tempWallDto != null && !needUndoWallGUIDList.Contains(_tempWallDto.gUID))
                        {
                            needUndoWallGUIDList.Add(_tempWallDto.gUID);
                            jsonStrList.Add(JsonConvert.SerializeObject(_tempWallDto));
                        }
                    }

                    DownloadAndCreateAssect.downloadAndCreateAssect.ModificationWallPaperData(proDto, item_lastOver, curHitPoint, false);
                }
                else
                {
                    // Without model data, beams/pillars, waist-line zones (yaoxianfenqu) and
                    // plaster-line floors (SGXFloor) each make their own placeholder and API call.
                    // Plain wall faces are collected instead.
                    if (item_lastOver.name.ToLower().Contains("furniture") && !item_lastOver.name.ToLower().Contains("_floor"))
                    {
                        CreateWallPaperLoadingbox(proDto, item_lastOver, curHitPoint, proID);
                    }
                    else if (item_lastOver.CompareTag("yaoxianfenqu"))
                    {
                        CreateWallPaperLoadingbox(proDto, item_lastOver, curHitPoint, proID);
                    }
                    else if (item_lastOver.CompareTag("SGXFloor"))
                    {
                        CreateWallPaperLoadingbox(proDto, item_lastOver, curHitPoint, proID);
                    }
                    else
                    {
                        // Wall faces are created with callApi false and only their box names are
                        // collected, without duplicates. A single API call for all of them follows
                        // below.
                        string _tempgobjName = CreateWallPaperLoadingbox_Wall(proDto, item_lastOver, curHitPoint, proID, false);
                        if (!string.IsNullOrEmpty(_tempgobjName) && !createdGObjNames.Contains(_tempgobjName))
                        {
                            createdGObjNames.Add(_tempgobjName);
                        }
                    }
                }
            }
            // On the direct-create path this records one undo entry with all wall snapshots. On
            // the placeholder path the list stays empty and the wall undo is recorded later in
            // GetModelsEndCreateWallPaper_Wall.
            if (jsonStrList.Count > 0)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddWallTexture, null, null, jsonStrList, null);
            }
            // The batched request uses the fixed GUID "Wall" with type Wall. The callback then
            // works from createdGObjNames, each name being "<wall GUID>_A" or "<wall GUID>_B".
            if (createdGObjNames.Count > 0 && !isCreateScene)
            {
                CallGetProductModelsApi("Wall", proDto.ID, WallPaperDragEndType.Wall, createdGObjNames);
            }
        }
        else if (isCreateScene)
        {
            // With a single target and model data present, the hit object is changed directly, and
            // the true argument marks this as the single-target case.
            DownloadAndCreateAssect.downloadAndCreateAssect.ModificationWallPaperData(proDto, curHitObj, curHitPoint, true);
        }
        else
        {
            // A null hit here means the drop landed on nothing, for example while roaming in 3D,
            // so it is refused before any placeholder work.
            if (curHitObj == null)
            {
                //如果是3D正在漫游状态，则不能放置产品
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }
            CreateWallPaperLoadingbox(proDto, curHitObj, curHitPoint, proID);
        }
        // Clearing the list here keeps the next drag from reusing this drag's highlighted targets.
        DragProductToU3D.dragProductToU3D.lastoverList.Clear();
    }
    /// <summary>
    /// Chooses the placeholder routine for one wall-paper target from its name and tag. Furniture
    /// that is not a floor piece means a beam or pillar. A yaoxianfenqu tag means a waist-line
    /// zone, on a pillar or on a wall. An SGXFloor tag means a plaster-line zone. Any other
    /// accepted hit must have "WallMesh" in its name and is treated as a wall face.
    /// </summary>
    private static void CreateWallPaperLoadingbox(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        if (curHitObj.name.ToLower().Contains("furniture") && !curHitObj.name.ToLower().Contains("_floor"))
        {
            //梁柱贴图功能
            CreateWallPaperLoadingbox_LiangOrZhuZi(proDto, curHitObj, curHitPoint, proID);
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData !!!! furniture");

            // Every target other than beams and pillars must be a wall mesh, a waist-line zone or
            // a plaster-line zone; anything else refuses the drop.
            if (!curHitObj.name.Contains("WallMesh") && !curHitObj.CompareTag("yaoxianfenqu") && !curHitObj.CompareTag("SGXFloor"))
            {
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }
            else
            {
                //防止在显示边框的时候拖动产品进来必须再此清除边框
                CSencesController.Instance.fnDragProDontAdd(false);

                // A waist-line zone counts as being on a pillar when its
                // FurnitureInfo3D.parentWall is tagged Furniture; otherwise it is treated as lying
                // on a wall. Zones without a yaoXianDto get no placeholder.
                if (curHitObj.CompareTag("yaoxianfenqu"))
                {
                    //先判断腰线是否具有数据
                    FurnitureInfo3D _tempFInfo = curHitObj.GetComponent<FurnitureInfo3D>();
                    YaoXianDto cYaoXianDto = _tempFInfo.yaoXianDto;
                    if (_tempFInfo != null && _tempFInfo.yaoXianDto != null)
                    {
                        //判断是否是柱子上的腰线
                        if (curHitObj.GetComponent<FurnitureInfo3D>() != null
                            && curHitObj.GetComponent<FurnitureInfo3D>().parentWall != null
                            && curHitObj.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture"))
                        {
                            CreateWallPaperLoadingbox_YaoXianOnZhuZi(proDto, curHitObj, curHitPoint, proID, cYaoXianDto);
                        }
                        else
                        {
                            CreateWallPaperLoadingbox_YaoXianOnWall(proDto, curHitObj, curHitPoint, proID, cYaoXianDto);
                        }
                    }
                }
                else if (curHitObj.CompareTag("SGXFloor"))
                {
                    // The plaster-line zone's grandparent is the object that getXNT searches. The
                    // undo entry is recorded before the placeholder is made, and only when that
                    // object's product record is found.
                    if (curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
                    {
                        GameObject _tempXNT = CHouse3D_Drag.getXNT(curHitObj.transform.parent.parent.gameObject);

                        if (_tempXNT != null && _tempXNT.GetComponent<FurnitureInfo3D>() != null && _tempXNT.GetComponent<FurnitureInfo3D>().GetMyProductDto() != null)
                        {
                            RoomProductDto _tempDto = _tempXNT.GetComponent<FurnitureInfo3D>().GetMyProductDto();
                            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddShiGaoXianTexture, null, _tempDto, null, null);
                        }

                        CreateWallPaperLoadingbox_ShiGaoXian(proDto, curHitObj, curHitPoint, proID);
                    }
                }
                else
                {
                    ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData !!!! SGXFloor");
                    CreateWallPaperLoadingbox_Wall(proDto, curHitObj, curHitPoint, proID);
                }
            }
        }
    }
    /// <summary>
    /// Places the placeholder for a texture on a beam or pillar. The hit's parent must have an
    /// "_xnt" child whose FurnitureInfo3D sort is pillar or beam. The placeholder is named
    /// "&lt;product GUID&gt;_LiangZhuTexture" and stands at the furniture's position. The API call
    /// carries type LiangOrZhuZi so the callback can update the product record.
    /// </summary>
    private static void CreateWallPaperLoadingbox_LiangOrZhuZi(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture");

        //创建梁柱碰撞数据
        GameObject go_xnt = null;

        // The search walks the direct children of the hit object's parent and takes the first
        // whose lower-cased name contains "_xnt".
        GameObject _tempfur = curHitObj.transform.parent.gameObject;

        for (int i = 0; i < _tempfur.transform.childCount; i++)
        {
            GameObject go_Floor = _tempfur.transform.GetChild(i).gameObject;
            if (go_Floor.name.ToLower().Contains("_xnt"))
            {
                go_xnt = _tempfur.transform.GetChild(i).gameObject;
                break;
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture 1111");
        if (go_xnt != null)
        {
            FurnitureInfo3D _myxnt = go_xnt.GetComponent<FurnitureInfo3D>();
            // A missing FurnitureInfo3D, or a sort other than pillar or beam, refuses the drop.
            if (_myxnt == null || (_myxnt.myProSort != ProduceSortList.defaultZhuZi && _myxnt.myProSort != ProduceSortList.defaultLiang))
            {
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }

            CSencesController.Instance.fnDragProDontAdd(false);

            // If this texture key is already in waitingLoadDic, a texture for this product is
            // pending and nothing new is created.
            string _tempStr = _myxnt.myProGUID + "_LiangZhuTexture";
            if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
            {
                return;
            }

            ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData furniture 22222");
            RoomProductDto _liangDto = ShareMethods.GetProductDataByGUID(_myxnt.myProGUID);

            if (_liangDto != null)
            {
                GameObject gaBox3D = null;

                // The box is instantiated at the local position of the _xnt object's grandparent,
                // treated here as a world position because the new box has no parent.
                gaBox3D = GameObject.Instantiate(CHouse2D.cHouse2D.gaLoadingBox, go_xnt.transform.parent.parent.localPosition, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);

                gaBox3D.name = _tempStr;

                gaBox3D.transform.localScale = new Vector3(1, 1, 1);
                // For beams the box is lowered by 0.5 units on y. Pillars keep the furniture's
                // position.
                if (_myxnt.myProSort == ProduceSortList.defaultLiang)
                {
                    gaBox3D.transform.localPosition = new Vector3(go_xnt.transform.parent.parent.localPosition.x,
                        go_xnt.transform.parent.parent.localPosition.y - 0.5f,
                        go_xnt.transform.parent.parent.localPosition.z);
                }
                BoxCollider _boxCol3D = gaBox3D.AddComponent<BoxCollider>();
                _boxCol3D.size = new Vector3(1, 1, 1);

                if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox3D.name))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
                }
                if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(_tempStr, proDto.ID);
                }
                // The placeholder name is the GUID sent with the request, so the callback finds
                // this box in _3DLoadingBoxDic under the same key.
                CallGetProductModelsApi(gaBox3D.name, proDto.ID, WallPaperDragEndType.LiangOrZhuZi);
            }
        }
        else
        {
            // With no _xnt child, the rejection marker is cleared but no placeholder or request is
            // made.
            CSencesController.Instance.fnDragProDontAdd(false);
        }
    }
    /// <summary>
    /// Places the placeholder for a texture on a waist-line zone around a pillar. The zone's
    /// WallGUID is looked up as a product record, so here it names the pillar product. The thin box
    /// (1 × 0.05 × 1) is parented to the zone and named with the waist-line GUID, which becomes the
    /// API GUID.
    /// </summary>
    private static void CreateWallPaperLoadingbox_YaoXianOnZhuZi(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID, YaoXianDto cYaoXianDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData yaoxianfenqu fur");
        RoomProductDto _tempProDto = ShareMethods.GetProductDataByGUID(cYaoXianDto.WallGUID);
        if (_tempProDto == null)
        {
            return;
        }
        // The pending check uses the pillar product's GUID, while the entry added below uses the
        // waist-line GUID.
        if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempProDto.gUID))
        {
            return;
        }

        Vector3 _tempTempV3ter3D = curHitObj.transform.position;


        // The same 1 × 0.05 × 1 vector is used as both the box scale and the collider size.
        Vector3 _tempVec3 = new Vector3(1, 0.05f, 1);
        GameObject gaBox3D = GameObject.Instantiate(CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor, _tempTempV3ter3D, CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.rotation);

        gaBox3D.transform.localScale = _tempVec3;

        Vector3 _tempV31 = CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.localEulerAngles;

        BoxCollider _boxCol3D = gaBox3D.AddComponent<BoxCollider>();
        _boxCol3D.size = _tempVec3;

        // Only the x Euler angle is forced to -90; y and z keep what the prefab rotation gave.
        gaBox3D.transform.localEulerAngles = new Vector3(-90, gaBox3D.transform.localEulerAngles.y, gaBox3D.transform.localEulerAngles.z);

        gaBox3D.name = cYaoXianDto.GUID;

        if (curHitObj != null)
        {
            // Parenting to the zone keeps the world position taken from the zone, so the box stays
            // where it was spawned. The callback later uses this parent as the object that
            // receives the texture.
            gaBox3D.transform.parent = curHitObj.transform;
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(gaBox3D.name))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(gaBox3D.name, proDto.ID);
        }


        if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox3D.name))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
        }

        CallGetProductModelsApi(gaBox3D.name, proDto.ID, WallPaperDragEndType.YaoXianOnZhuZi);
    }
    /// <summary>
    /// Places the placeholder for a texture on a waist-line zone on a wall. It mirrors the pillar
    /// variant, except that the zone's WallGUID must resolve to a wall record. The pending check
    /// and the waitingLoadDic entry both use the waist-line GUID.
    /// </summary>
    private static void CreateWallPaperLoadingbox_YaoXianOnWall(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID, YaoXianDto cYaoXianDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperData yaoxianfenqu !!! fur");
        RoomWallDto _tempWallDto = ShareMethods.GetWallDataByGUID(cYaoXianDto.WallGUID);
        if (_tempWallDto == null)
        {
            return;
        }
        if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(cYaoXianDto.GUID))
        {
            return;
        }

        Vector3 _tempTempV3ter3D = curHitObj.transform.position;

        Vector3 _tempVec3 = new Vector3(1, 0.05f, 1);
        GameObject gaBox3D = GameObject.Instantiate(CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor, _tempTempV3ter3D, CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.rotation);

        gaBox3D.transform.localScale = _tempVec3;

        Vector3 _tempV31 = CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.localEulerAngles;

        BoxCollider _boxCol3D = gaBox3D.AddComponent<BoxCollider>();
        _boxCol3D.size = _tempVec3;

        gaBox3D.transform.localEulerAngles = new Vector3(-90, gaBox3D.transform.localEulerAngles.y, gaBox3D.transform.localEulerAngles.z);

        gaBox3D.name = cYaoXianDto.GUID;

        if (curHitObj != null)
        {
            gaBox3D.transform.parent = curHitObj.transform;
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(cYaoXianDto.GUID))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(cYaoXianDto.GUID, proDto.ID);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox3D.name))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
        }

        CallGetProductModelsApi(gaBox3D.name, proDto.ID, WallPaperDragEndType.YaoXianOnWall);
    }
    /// <summary>
    /// Places the placeholder for a texture on a plaster-line zone. The furniture found by getXNT
    /// under the hit's grandparent supplies the product record. Its GUID names the box and is the
    /// waitingLoadDic key, so a second drop on the same product is ignored while the first is
    /// pending.
    /// </summary>
    private static void CreateWallPaperLoadingbox_ShiGaoXian(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        // getXNT receives the hit object's grandparent; the hit must therefore have both a parent
        // and a grandparent.
        GameObject _tempXNT = CHouse3D_Drag.getXNT(curHitObj.transform.parent.parent.gameObject);

        if (_tempXNT != null)
        {
            FurnitureInfo3D _tempInfo = _tempXNT.GetComponent<FurnitureInfo3D>();

            if (_tempInfo != null && _tempInfo.GetMyProductDto() != null)
            {
                RoomProductDto _foundDto = _tempInfo.GetMyProductDto();

                if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_foundDto.gUID))
                {
                    return;
                }

                Vector3 _tempTempV3ter3D = curHitObj.transform.parent.parent.position;

                Vector3 _tempVec3 = new Vector3(1, 0.05f, 1);
                GameObject gaBox3D = GameObject.Instantiate(CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor, _tempTempV3ter3D, CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.rotation);

                gaBox3D.transform.localScale = _tempVec3;

                Vector3 _tempV31 = CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.localEulerAngles;

                BoxCollider _boxCol3D = gaBox3D.AddComponent<BoxCollider>();
                _boxCol3D.size = _tempVec3;
                // The world position is set again after the scale and collider setup, which puts
                // the box at the grandparent's world position.
                gaBox3D.transform.position = _tempTempV3ter3D;
                gaBox3D.transform.localEulerAngles = new Vector3(-90, gaBox3D.transform.localEulerAngles.y, gaBox3D.transform.localEulerAngles.z);

                gaBox3D.name = _foundDto.gUID;

                if (curHitObj != null)
                {
                    gaBox3D.transform.parent = curHitObj.transform;
                }

                if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_foundDto.gUID))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(_foundDto.gUID, proDto.ID);
                }

                if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox3D.name))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
                }

                CallGetProductModelsApi(gaBox3D.name, proDto.ID, WallPaperDragEndType.ShiGaoXian);
            }
        }
    }
    /// <summary>
    /// Places the placeholder for a texture on one wall face and returns its name, or null when no
    /// box was made. The wall comes from the hit's parent name. The box sits at the middle of the
    /// face's diagonal, is turned to face side A or B, and is named "&lt;wall GUID&gt;_A" or "_B".
    /// callApi false lets the batch caller send one request for several faces.
    /// </summary>
    private static string CreateWallPaperLoadingbox_Wall(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID, bool callApi = true)
    {
        string returnv = null;
        if (curHitObj != null && curHitObj.transform.parent != null)
        {
            RoomWallDto _tempWallDto = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
            if (_tempWallDto != null)
            {
                // A pending entry keyed by the bare wall GUID stops the method, but the entries
                // this method adds are keyed "<wall GUID>_A" or "_B".
                if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempWallDto.gUID))
                {
                    return null;
                }
                if (curHitObj != null && curHitObj.GetComponent<WallMeshInfo>() != null)
                {
                    WallMeshInfo _tempInfo = curHitObj.GetComponent<WallMeshInfo>();
                    // The box centre is the midpoint between mesh points 0 and 2, found by moving
                    // half their distance from point 0. For points (0, 0, 0) and (4, 2, 0), it is
                    // (2, 1, 0).
                    Vector3 _tempTempV3ter3D = Vector3.MoveTowards(_tempInfo.points[0], _tempInfo.points[2], (float)Vector3.Distance(_tempInfo.points[0], _tempInfo.points[2]) / 2);

                    Vector3 _tempVec3 = new Vector3(1, 0.05f, 1);
                    GameObject gaBox3D = GameObject.Instantiate(CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor, _tempTempV3ter3D, CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.rotation);

                    gaBox3D.transform.localScale = _tempVec3;

                    Vector3 _tempV31 = CHouse3D_DragObject.current.gaLoadingBoxWinAndDoor.transform.localEulerAngles;

                    BoxCollider _boxCol3D = gaBox3D.AddComponent<BoxCollider>();
                    _boxCol3D.size = _tempVec3;

                    string _hitwg = string.Empty;
                    if (curHitObj != null)
                    {
                        // The side is read from the lower-cased hit name, and "_b" is tested
                        // before "_a". Side B is rotated by the wall angle plus 180 degrees so the
                        // box faces the other way, and side A by the wall angle alone.
                        if (curHitObj.name.ToLower().Contains("_b"))
                        {//判断是否是另外一面的墙体墙纸
                            if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(_tempWallDto.gUID + "_B"))
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(_tempWallDto.gUID + "_B", "wall_b");
                            }

                            _hitwg = "B";

                            gaBox3D.transform.Rotate(_tempV31.x, -(ShareMethods.GetWallAngle(null, curHitObj.transform.parent.name) + 180), _tempV31.z);
                        }
                        else if (curHitObj.name.ToLower().Contains("_a"))
                        {
                            if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(_tempWallDto.gUID + "_A"))
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(_tempWallDto.gUID + "_A", "wall_a");
                            }
                            _hitwg = "A";

                            gaBox3D.transform.Rotate(_tempV31.x, -ShareMethods.GetWallAngle(null, curHitObj.transform.parent.name), _tempV31.z);
                        }
                    }

                    // The x Euler angle is forced to -90 after the y rotation, so the box lies
                    // flat against the face while keeping the wall's heading.
                    gaBox3D.transform.localEulerAngles = new Vector3(-90, gaBox3D.transform.localEulerAngles.y, gaBox3D.transform.localEulerAngles.z);
                    // A hit whose name contains neither "_a" nor "_b" gives a name ending in "_"
                    // with nothing after it. In the callback that name still splits into two parts
                    // and goes through the side-B branch, because only side A is tested by
                    // content.
                    gaBox3D.name = _tempWallDto.gUID + "_" + _hitwg;
                    returnv = gaBox3D.name;

                    if (curHitObj != null)
                    {
                        gaBox3D.transform.parent = curHitObj.transform;
                    }

                    if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox3D.name))
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
                    }

                    if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(gaBox3D.name))
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(gaBox3D.name, proDto.ID);
                    }

                    // The API call is skipped when the caller batches faces. The caller must then
                    // send the request itself with the returned names.
                    if (callApi)
                    {
                        CallGetProductModelsApi(gaBox3D.name, proDto.ID, WallPaperDragEndType.Wall);
                    }

                }
            }
        }
        return returnv;
    }

    /// <summary>
    /// Routes a wall-paper models response by the target type stored with the request. Beam/pillar,
    /// waist-line and plaster-line targets need their 3D box to still exist. Wall targets work
    /// either from the batched name list or from a single box. Any target that cannot be served is
    /// ended with the error flag.
    /// </summary>
    private static void GetModelsEndCreateWallPaper(string guid, Products proDto, WallPaperDragEndType wallPaperDragEndType, List<string> createdGObjNames, bool isError)
    {
        ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateWallPaper isError = " + isError);

        if (!isError)
        {
            GameObject gaBox3D = null;
            if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(guid))
            {
                gaBox3D = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[guid];
            }
            // For these four types the 3D box is only checked for existence, then looked up again
            // by the specific handler. A missing box ends the request as failed without touching
            // any data.
            if (wallPaperDragEndType == WallPaperDragEndType.LiangOrZhuZi || wallPaperDragEndType == WallPaperDragEndType.YaoXianOnZhuZi
                || wallPaperDragEndType == WallPaperDragEndType.YaoXianOnWall || wallPaperDragEndType == WallPaperDragEndType.ShiGaoXian)
            {
                if (gaBox3D != null)
                {
                    switch (wallPaperDragEndType)
                    {
                        case WallPaperDragEndType.LiangOrZhuZi:
                            GetModelsEndCreateWallPaper_LiangOrZhuZi(guid, proDto);
                            break;
                        case WallPaperDragEndType.YaoXianOnZhuZi:
                            GetModelsEndCreateWallPaper_YaoXianOnZhuZi(guid, proDto, gaBox3D);
                            break;
                        case WallPaperDragEndType.YaoXianOnWall:
                            GetModelsEndCreateWallPaper_YaoXianOnWall(guid, proDto, gaBox3D);
                            break;
                        case WallPaperDragEndType.ShiGaoXian:
                            GetModelsEndCreateWallPaper_ShiGaoXian(guid, proDto, gaBox3D);
                            break;
                    }
                }
                else
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
                }
            }
            else if (wallPaperDragEndType == WallPaperDragEndType.Wall)
            {
                // A batch of wall faces takes precedence over the single box. The box looked up by
                // the batch GUID "Wall" is normally absent and is passed only for form.
                if (createdGObjNames != null && createdGObjNames.Count > 0)
                {
                    GetModelsEndCreateWallPaper_Wall(guid, proDto, gaBox3D, createdGObjNames);
                }
                else if (gaBox3D != null)
                {
                    GetModelsEndCreateWallPaper_Wall(guid, proDto, gaBox3D, null);
                }
                else
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
                }
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
        else
        {
            // On error a wall batch ends each created face by name, so every face placeholder is
            // removed; other types end only the request GUID.
            if (wallPaperDragEndType == WallPaperDragEndType.Wall)
            {
                if (createdGObjNames != null && createdGObjNames.Count > 0)
                {
                    foreach (string item in createdGObjNames)
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, item);
                    }
                }
                else
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
                }
            }
            else
            {
                ShareMethods.shareMethods.AddLogStrMessage("newscript GetModelsEndCreateHole error");
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
    }

    /// <summary>
    /// Completes a beam/pillar texture. The product GUID is the part before "_LiangZhuTexture" in
    /// the key, but this handler looks up the whole key, so a key that is not a product GUID ends
    /// the placeholder as failed.
    /// </summary>
    private static void GetModelsEndCreateWallPaper_LiangOrZhuZi(string guid, Products proDto)
    {
        RoomProductDto curProductDto = ShareMethods.GetProductDataByGUID(guid);

        if (curProductDto != null)
        {
            curProductDto.liangZhuTexProID = proDto.ID;
            curProductDto.liangZhuTexProImgDownloadURL = proDto.FloorTexturedownloadURL;

            // The product's texture fields are set before the download starts, so the downloaded
            // asset can be applied to this record when it completes.
            DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, curProductDto, guid);
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    /// <summary>
    /// Completes a waist-line-on-pillar texture. The waist-line record is found by the placeholder
    /// name, its wall texture is pointed at the product and its colour cleared. The texture is then
    /// applied to the box's parent (the zone object).
    /// </summary>
    private static void GetModelsEndCreateWallPaper_YaoXianOnZhuZi(string guid, Products proDto, GameObject gaBox3D)
    {
        YaoXianDto cYaoXianDto = ShareMethods.shareMethods.getYaoXianDtoByGUID(guid);

        if (cYaoXianDto != null && gaBox3D.transform.parent != null)
        {
            cYaoXianDto.WallTex.ProductID = proDto.ID;
            cYaoXianDto.WallTex.ProductTexURL = proDto.FloorTexturedownloadURL;
            cYaoXianDto.WallTex.TexColor = null;

            // downLoadWallTextureGObjs groups target objects by texture URL. If the URL already
            // has an entry, the zone is only added to it. It is textured at once when
            // textureAssetDic already holds that texture; otherwise the pending download for the
            // URL is relied on. A new URL registers the zone and starts a download.
            if (DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, gaBox3D.transform.parent.gameObject);

                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.setYaoXianFenQuTextureOnZhuZi(ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL], gaBox3D.transform.parent.gameObject, proDto, proDto.FloorTexturedownloadURL);
                }
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, gaBox3D.transform.parent.gameObject);
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.setYaoXianFenQuTextureOnZhuZi, gaBox3D.transform.parent.gameObject, proDto);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    /// <summary>
    /// Completes a waist-line-on-wall texture the same way as the pillar variant. It also records
    /// an AddYaoXianTexture undo entry for the owning wall before the texture fields change, and
    /// applies the texture through setYaoXianFenQuTexture.
    /// </summary>
    private static void GetModelsEndCreateWallPaper_YaoXianOnWall(string guid, Products proDto, GameObject gaBox3D)
    {
        YaoXianDto cYaoXianDto = ShareMethods.shareMethods.getYaoXianDtoByGUID(guid);

        if (cYaoXianDto != null && gaBox3D.transform.parent != null)
        {
            RoomWallDto _yaoXianDtoWall = ShareMethods.GetWallDataByGUID(cYaoXianDto.WallGUID);
            if (_yaoXianDtoWall != null)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddYaoXianTexture, _yaoXianDtoWall, null, null, null);
            }

            cYaoXianDto.WallTex.ProductID = proDto.ID;
            cYaoXianDto.WallTex.ProductTexURL = proDto.FloorTexturedownloadURL;
            cYaoXianDto.WallTex.TexColor = null;

            if (DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, gaBox3D.transform.parent.gameObject);

                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.setYaoXianFenQuTexture(ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL], gaBox3D.transform.parent.gameObject, proDto, proDto.FloorTexturedownloadURL);
                }
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, gaBox3D.transform.parent.gameObject);
                // This download passes the product's FloorTextureResourceSize, whereas the pillar
                // variant passes 0 as the size.
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, proDto.FloorTextureResourceSize, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.setYaoXianFenQuTexture, gaBox3D.transform.parent.gameObject, proDto);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    /// <summary>
    /// Completes a plaster-line texture. The product record named by the placeholder gets its
    /// ProductFloor pointed at the new product and URL, then the texture is applied to the box's
    /// parent with the same URL grouping as the waist-line handlers.
    /// </summary>
    private static void GetModelsEndCreateWallPaper_ShiGaoXian(string guid, Products proDto, GameObject gaBox3D)
    {
        RoomProductDto _foundDto = ShareMethods.GetProductDataByGUID(guid);

        if (_foundDto != null && gaBox3D.transform.parent != null)
        {
            _foundDto.ProductFloor.ProductID = proDto.ID;
            _foundDto.ProductFloor.ProductTexURL = proDto.FloorTexturedownloadURL;

            if (DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.ContainsKey(proDto.FloorTexturedownloadURL))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, gaBox3D.transform.parent.gameObject);

                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.setShiGaoXianFenQuTexture(ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL], gaBox3D.transform.parent.gameObject, proDto, proDto.FloorTexturedownloadURL);
                }
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(proDto.FloorTexturedownloadURL, gaBox3D.transform.parent.gameObject);
                DownloadManage.downloadManage.downloadTestureAsset2(proDto.FloorTexturedownloadURL, proDto.FloorTextureResourceSize, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.setShiGaoXianFenQuTexture, gaBox3D.transform.parent.gameObject, proDto);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    /// <summary>
    /// Applies a wall texture to wall faces. Each face name "&lt;wall GUID&gt;_&lt;side&gt;" is
    /// split into the wall and the side. The wall is snapshotted once for undo, and that side's
    /// texture ID, product and empty colour are set. Then downloadAssetEnd is called straight away
    /// when the texture is cached, or after downloading it. Names that do not resolve end the batch
    /// GUID as failed.
    /// </summary>
    private static void GetModelsEndCreateWallPaper_Wall(string guid, Products proDto, GameObject gaBox3D, List<string> createdGObjNames)
    {
        if (createdGObjNames != null && createdGObjNames.Count > 0)
        {
            List<string> jsonStrList = new List<string>();
            List<string> recordWallGUIDList = new List<string>();
            foreach (string item_lastOver in createdGObjNames)
            {
                if (string.IsNullOrEmpty(item_lastOver))
                {
                    continue;
                }

                GameObject _tempGObj = null;
                if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(item_lastOver))
                {
                    _tempGObj = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[item_lastOver];
                }
                // A face name must split into exactly two parts, so a wall GUID containing "_" is
                // not matched. For "w42_A", the parts are "w42" and "A" and side A is updated.
                string[] _tempStr = item_lastOver.Split('_');
                bool isNeedContinue = true;
                if (_tempStr.Length == 2 && _tempGObj != null)
                {
                    RoomWallDto _wallDto = ShareMethods.GetWallDataByGUID(_tempStr[0]);
                    if (_wallDto != null)
                    {
                        // Each wall is serialized before its fields change, so the AddWallTexture
                        // undo entry below holds the state before the texture. A wall hit on both
                        // faces is stored once.
                        if (!recordWallGUIDList.Contains(_wallDto.gUID))
                        {
                            recordWallGUIDList.Add(_wallDto.gUID);
                            jsonStrList.Add(JsonConvert.SerializeObject(_wallDto));
                        }

                        isNeedContinue = false;
                        if (_tempStr[1].Contains("A"))
                        {
                            _wallDto.isTextureA = 1;
                            _wallDto.WallmeshATextureID = proDto.ID;
                            _wallDto.WallMeshATex.ProductID = proDto.ID;
                            _wallDto.WallmeshAcolor = string.Empty;
                            _wallDto.WallMeshATex.TexColor = string.Empty;

                        }
                        else
                        {
                            _wallDto.isTextureB = 1;
                            _wallDto.WallmeshBTextureID = proDto.ID;
                            _wallDto.WallMeshBTex.ProductID = proDto.ID;
                            _wallDto.WallmeshBcolor = string.Empty;
                            _wallDto.WallMeshBTex.TexColor = string.Empty;
                            // Only side B resets CreateStatus_MeshB to 0; side A has no matching
                            // status field set here.
                            _wallDto.CreateStatus_MeshB = 0;
                        }

                        // The record passed on carries only the box name as its gUID;
                        // downloadAssetEnd uses it to find the face placeholder.
                        RoomProductDto roomProDto = new RoomProductDto();
                        roomProDto.gUID = _tempGObj.name;

                        // When the texture is already in textureAssetDic the download is skipped
                        // and the placeholder is finished at once with success.
                        if (!string.IsNullOrEmpty(proDto.FloorTexturedownloadURL) && ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                        {
                            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, roomProDto, false, _tempGObj.name);
                        }
                        else
                        {
                            DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, roomProDto, _tempGObj.name);
                        }
                    }
                }
                // Each name that could not be used ends the request GUID (for a batch, "Wall")
                // with the error flag, so this can run once per unmatched name.
                if (isNeedContinue)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
                }
            }
            if (jsonStrList.Count > 0)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddWallTexture, null, null, jsonStrList, null);
            }
        }
        else
        {
            // The single-face path works on the request GUID itself, which is the box name "<wall
            // GUID>_<side>". Here the undo entry is recorded with the wall object before its
            // fields are changed, rather than as JSON.
            string[] _tempStr = guid.Split('_');
            bool isNeedContinue = true;
            if (_tempStr.Length == 2 && gaBox3D != null)
            {
                RoomWallDto _wallDto = ShareMethods.GetWallDataByGUID(_tempStr[0]);
                if (_wallDto != null)
                {
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddWallTexture, _wallDto, null, null, null);

                    isNeedContinue = false;
                    if (_tempStr[1].Contains("A"))
                    {
                        _wallDto.isTextureA = 1;
                        _wallDto.WallmeshATextureID = proDto.ID;
                        _wallDto.WallMeshATex.ProductID = proDto.ID;
                        _wallDto.WallmeshAcolor = string.Empty;
                        _wallDto.WallMeshATex.TexColor = string.Empty;

                    }
                    else
                    {
                        _wallDto.isTextureB = 1;
                        _wallDto.WallmeshBTextureID = proDto.ID;
                        _wallDto.WallMeshBTex.ProductID = proDto.ID;
                        _wallDto.WallmeshBcolor = string.Empty;
                        _wallDto.WallMeshBTex.TexColor = string.Empty;
                        _wallDto.CreateStatus_MeshB = 0;
                    }

                    RoomProductDto roomProDto = new RoomProductDto();
                    roomProDto.gUID = gaBox3D.name;

                    if (!string.IsNullOrEmpty(proDto.FloorTexturedownloadURL) && ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, roomProDto, false, gaBox3D.name);
                    }
                    else
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, roomProDto, gaBox3D.name);
                    }
                }
            }
            if (isNeedContinue)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
    }

    #endregion
    #region 踢脚线顶线
    /// <summary>
    /// Skirting and crown lines go to the pillar routine when the hit's parent name contains
    /// "zhuzi_M", and to the wall routine otherwise, including when the hit is null.
    /// </summary>
    private static void CreateTiJiaoXianOrDingXianAllOrSingle(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        if (curHitObj != null && curHitObj.transform.parent != null && curHitObj.transform.parent.name.Contains("zhuzi_M"))
        {
            CreateTiJiaoXianAndDingXianLoadingBox_ZhuZi(proDto, is3D, curHitObj, curHitPoint, proID);
        }
        else
        {
            CreateTiJiaoXianAndDingXianLoadingBox_Wall(proDto, is3D, curHitObj, curHitPoint, proID);
        }
    }
    /// <summary>
    /// Adds a skirting or crown line around a pillar. The pillar product comes from the hit's
    /// grandparent name. The height defaults to 10 unless the pillar already stores a positive
    /// height for that line. The line objects are built immediately, and their names go with the
    /// API call under the GUID "&lt;pillar GUID&gt;_ZhuZi".
    /// </summary>
    private static void CreateTiJiaoXianAndDingXianLoadingBox_ZhuZi(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianDataToZhuZi");
        if (curHitObj == null || curHitObj.transform.parent == null || curHitObj.transform.parent.parent == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }

        CSencesController.Instance.fnDragProDontAdd(false);
        // The grandparent must name a product record. If it does not, the method ends quietly
        // after clearing the rejection marker.
        RoomProductDto curProDto = ShareMethods.GetProductDataByGUID(curHitObj.transform.parent.parent.name);
        if (curProDto == null)
        {
            return;
        }
        bool isCreateScene = CheckProDataIsCreate(proDto);
        int height = 10;
        string _tempZhuZiGUID = curProDto.gUID;
        List<string> createdGObjNames = null;

        // The undo entry is recorded before the pillar's line ID and height change.
        if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
        {
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.OnPillar_AddTiJiaoXian, null, curProDto, null, null);
        }
        else if (proDto.proSort == ProduceSortList.defaultDingXian)
        {
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.OnPillar_AddDingXian, null, curProDto, null, null);
        }

        if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)//踢脚线
        {
            // The existing height is kept, so a pillar that had a 25-unit skirting gets the new
            // product at 25. A pillar with 0 or no height gets 10.
            if (curProDto.zhuZiTiJiaoXianHeight > 0)
            {
                height = curProDto.zhuZiTiJiaoXianHeight;
            }
            curProDto.zhuZiTiJiaoXianID = proDto.ID;
            curProDto.zhuZiTiJiaoXianHeight = height;
            // The builder receives isCreateScene, so it can build final objects when model data
            // exists. It returns the names of what it created, which the callback later searches
            // under the skirting or crown parent.
            createdGObjNames = CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(curProDto, _tempZhuZiGUID + "_TiJiaoXian", curHitObj.transform.parent.gameObject, proDto, height, true, isCreateScene);
        }
        else if (proDto.proSort == ProduceSortList.defaultDingXian)//顶线
        {
            if (curProDto.zhuZiDingXianHeight > 0)
            {
                height = curProDto.zhuZiDingXianHeight;
            }
            curProDto.zhuZiDingXianID = proDto.ID;
            curProDto.zhuZiDingXianHeight = height;
            createdGObjNames = CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(curProDto, _tempZhuZiGUID + "_DingXian", curHitObj.transform.parent.gameObject, proDto, height, true, isCreateScene);
        }
        // The request is only sent when model data is missing and the builder created at least one
        // object.
        if (!isCreateScene && createdGObjNames != null && createdGObjNames.Count > 0)
        {
            CallGetProductModelsApi(curProDto.gUID + "_ZhuZi", proDto.ID, WallPaperDragEndType.Null, createdGObjNames);
        }
    }
    /// <summary>
    /// Adds skirting or crown lines to walls: every highlighted target or the single hit. Each
    /// distinct wall is snapshotted for undo, objects are built per target, and their names are
    /// sent together under the GUID "Wall" when models must be fetched.
    /// </summary>
    private static void CreateTiJiaoXianAndDingXianLoadingBox_Wall(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianLoadingBox_Wall start");
        //是否已经判断过模型产品可以创建，如果成功则跳过api调取
        bool isCreateScene = CheckProDataIsCreate(proDto);
        List<string> createdGObjNames = new List<string>();

        // Targets without a parent, or whose parent name is not a wall GUID, are skipped silently.
        // A null proDto also skips every target.
        if (DragProductToU3D.dragProductToU3D.lastoverList.Count > 0)
        {
            //防止在显示边框的时候拖动产品进来必须再此清除边框
            CSencesController.Instance.fnDragProDontAdd(false);

            List<string> tempStrParent = new List<string>();
            List<string> jsonStrList = new List<string>();
            List<string> jsonWallGuidList = new List<string>();
            foreach (GameObject item_lastOver in DragProductToU3D.dragProductToU3D.lastoverList)
            {
                if (item_lastOver == null || item_lastOver.transform.parent == null)
                {
                    continue;
                }
                RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(item_lastOver.transform.parent.name);
                if (wallDto == null || proDto == null)
                {
                    continue;
                }

                if (!jsonWallGuidList.Contains(wallDto.gUID))
                {
                    jsonWallGuidList.Add(wallDto.gUID);
                    jsonStrList.Add(JsonConvert.SerializeObject(wallDto));
                }

                // The dedupe key is the target name followed by its parent's name, so the same
                // face of the same wall is built once even if highlighted twice.
                string _tempStr = item_lastOver.name + item_lastOver.transform.parent.name;

                if (!tempStrParent.Contains(_tempStr))
                {
                    tempStrParent.Add(_tempStr);
                    GameObject gaBox3DBox = DownloadAndCreateAssect.downloadAndCreateAssect.CreateTiJiaoXianAndDingXianData(proDto, is3D,
                        item_lastOver, curHitPoint, isCreateScene);
                    if (gaBox3DBox != null && !createdGObjNames.Contains(gaBox3DBox.name))
                    {
                        createdGObjNames.Add(gaBox3DBox.name);
                    }
                }
            }
            // The batch undo entry is recorded after the objects are built, but the JSON snapshots
            // were taken before each build.
            if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddTiJiaoXian, null, null, jsonStrList, null);
            }
            else if (proDto.proSort == ProduceSortList.defaultDingXian)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDingXian, null, null, jsonStrList, null);
            }
        }
        else
        {
            // With a single target, the hit must have a parent so the wall can be looked up;
            // otherwise the drop is refused.
            if (curHitObj == null || curHitObj.transform.parent == null)
            {
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }

            //防止在显示边框的时候拖动产品进来必须再此清除边框
            CSencesController.Instance.fnDragProDontAdd(false);

            RoomWallDto _tempWallDto = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);

            if (_tempWallDto != null)
            {
                if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
                {
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddTiJiaoXian, _tempWallDto, null, null, null);
                }
                else if (proDto.proSort == ProduceSortList.defaultDingXian)
                {
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDingXian, _tempWallDto, null, null, null);
                }
            }

            GameObject gaBox3DBox = DownloadAndCreateAssect.downloadAndCreateAssect.CreateTiJiaoXianAndDingXianData(proDto, is3D,
                curHitObj, curHitPoint, isCreateScene);
            if (gaBox3DBox != null)
            {
                createdGObjNames.Add(gaBox3DBox.name);
            }
        }
        // One request covers all created objects. The Null target type is stored but not used by
        // the skirting callback.
        if (!isCreateScene && createdGObjNames.Count > 0)
        {
            CallGetProductModelsApi("Wall", proDto.ID, WallPaperDragEndType.Null, createdGObjNames);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianData end");
    }
    /// <summary>
    /// Applies skirting or crown textures after the models call. Each created name is searched for
    /// under the skirting parent or the crown parent, chosen by the product's sort, and passed on
    /// for texturing. Errors do nothing here.
    /// </summary>
    private static void GetModelsEndCreateTiJiaoXianOrDingXian(string guid, Products proDto, List<string> createdGObjNames, bool isError)
    {
        if (!isError)
        {
            if (createdGObjNames != null && createdGObjNames.Count > 0)
            {
                foreach (string item_createdGObjNames in createdGObjNames)
                {
                    GameObject _tgobj = null;

                    // For a sort that is neither skirting nor crown, _tgobj stays null and is
                    // still passed on.
                    if (proDto.proSort == ProduceSortList.defaultTiJiaoXian)
                    {
                        _tgobj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.tijiaoxianParent, item_createdGObjNames);
                    }
                    else if (proDto.proSort == ProduceSortList.defaultDingXian)
                    {
                        _tgobj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.dingxianParent, item_createdGObjNames);
                    }
                    DownloadAndCreateAssect.downloadAndCreateAssect.GetModelsEndDownloadTiJiaoXianOrDingXianTexture(proDto, _tgobj);
                }
            }
        }
    }
    #endregion
    #region 地板 地砖
    /// <summary>
    /// Applies a floor board or floor tile to a room floor or to a BoDaXian (border) region. The
    /// hit must have "Floor" in its name or the boDaXianFenQu tag. In 3D an undo entry is recorded
    /// first. Creatable products then change the floor directly; otherwise a placeholder is made
    /// for the region or the room floor.
    /// </summary>
    private static void CreateDiBanDiZhuanLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        if (curHitObj == null || (!curHitObj.name.Contains("Floor") && !curHitObj.CompareTag("boDaXianFenQu")))
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }

        //防止在显示边框的时候拖动产品进来必须再此清除边框
        CSencesController.Instance.fnDragProDontAdd(false);

        ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorData begin");

        // The room key is the hit name's first "_" part plus "_Floor". For "r1_Floor" that gives
        // "r1_Floor", and for "r1_3DFloor" it also gives "r1_Floor".
        string _roomBDGUID = curHitObj.name.Split('_')[0] + "_Floor";

        RoomDto _tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(_roomBDGUID);
        // The undo entry depends on ShareMethods.is3D, not on the is3D argument. Border regions
        // record the region record and the product, and floors record the room and the product.
        if (ShareMethods.is3D)
        {
            if (curHitObj.CompareTag("boDaXianFenQu"))
            {
                BoDaXianDto curBoDaXianDto = ShareMethods.GetBoDaXianDtoByGUID(curHitObj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddBoDaXianFloorTexture, null, curBoDaXianDto, null, proDto, string.Empty);
            }
            else
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddFloorTexture, _tempRoomDto, null, null, proDto, string.Empty);
            }
        }
        //是否已经判断过模型产品可以创建，如果是则跳过api调取
        bool isCreateScene = CheckProDataIsCreate(proDto);

        // With model data present, ModificationFloorData handles border regions and floors alike;
        // the false argument is passed as is.
        if (isCreateScene)
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.ModificationFloorData(proDto, curHitObj, false);
        }
        else
        {
            if (curHitObj.CompareTag("boDaXianFenQu"))
            {
                CreateDiBanDiZhuanLoadingBox_BoDaXianFenQu(proDto, is3D, curHitObj, curHitPoint, proID);
            }
            else
            {
                CreateDiBanDiZhuanLoadingBox_Floor(proDto, is3D, curHitObj, curHitPoint, proID);
            }
        }
    }
    /// <summary>
    /// Places the placeholder for a floor texture on a BoDaXian region. Custom images shown on the
    /// region are marked with State 1, the texture size is chosen, and the region's FloorTex
    /// product is set. A thin 3D box is placed at the centre of the region's points, and the models
    /// request uses the region GUID.
    /// </summary>
    private static void CreateDiBanDiZhuanLoadingBox_BoDaXianFenQu(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        if (curHitObj.GetComponent<FurnitureInfo3D>() != null)
        {
            BoDaXianDto curBoDaXianDto = ShareMethods.GetBoDaXianDtoByGUID(curHitObj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
            if (curBoDaXianDto != null)
            {
                // Custom images tied to this region are marked State 1 unless they are null,
                // already 1, or of type JuZhong. This runs before the pending check, so it also
                // happens on a repeated drop.
                foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (item == null || item.State == 1 || item.ShowType == CustomImageType.JuZhong)
                    {
                        continue;
                    }
                    if (item.WallGUID == curBoDaXianDto.GUID)
                    {
                        item.State = 1;
                    }
                }

                // A missing FloorTex is created empty, so the size rules below always have an
                // object to write to.
                if (curBoDaXianDto.FloorTex == null)
                {
                    curBoDaXianDto.FloorTex = new MyTextureDto();
                }

                if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(curBoDaXianDto.GUID))
                {
                    return;
                }
                //自动填充比例大小
                if (string.IsNullOrEmpty(curBoDaXianDto.FloorTex.TexSize)
                    || string.IsNullOrEmpty(curBoDaXianDto.FloorTex.ProductID))
                {
                    // The size rule: with no size or no previous product, floor tiles get
                    // "600_600" and other floor products "2048_2048". A previous "699_699" becomes
                    // "600_600" for tiles. Otherwise the size is kept only when the previous
                    // product can be fetched and has the same sort. For example, a DiBan region at
                    // "2048_2048" that receives a DiZhuan gets "600_600".
                    if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                    {
                        curBoDaXianDto.FloorTex.TexSize = "600_600";
                    }
                    else
                    {
                        curBoDaXianDto.FloorTex.TexSize = "2048_2048";
                    }
                }
                else if (curBoDaXianDto.FloorTex.TexSize == "699_699" && proDto.proSort == ProduceSortList.defaultDiZhuanID)
                {
                    curBoDaXianDto.FloorTex.TexSize = "600_600";
                }
                else
                {
                    // Keeping the size only for the same sort preserves a size the user set when
                    // one tile is swapped for another tile.
                    bool isNeedReset = true;
                    if (!string.IsNullOrEmpty(curBoDaXianDto.FloorTex.ProductID))
                    {
                        Products _tempProDto = CSencesController.Instance.fnGetProducts(curBoDaXianDto.FloorTex.ProductID,
                       null, null);
                        if (_tempProDto != null)
                        {
                            if (_tempProDto.proSort == proDto.proSort)
                            {
                                isNeedReset = false;
                            }
                        }
                    }

                    if (isNeedReset)
                    {
                        if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                        {
                            curBoDaXianDto.FloorTex.TexSize = "600_600";
                        }
                        else
                        {
                            curBoDaXianDto.FloorTex.TexSize = "2048_2048";
                        }
                    }
                }
                // The product ID is stored at once; the texture URL is filled in by the callback
                // once the models arrive.
                curBoDaXianDto.FloorTex.ProductID = proDto.ID;

                GameObject gaBox = null;

                // The region's points are converted to 2D vectors and their centre locates the
                // placeholder.
                List<Vector2> boDaXianPoints = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointsVec(curBoDaXianDto.BoDaXianPoints, true);

                //计算波打线的中心位置
                Vector2 _tempPoint2 = ShareMethods.GetPointsCenter(boDaXianPoints);

                // Plan coordinates are divided by exceptNum to get 3D world units, and the box is
                // set at height 0.01. For a centre of (3000, 1500) with exceptNum = 1000, the box
                // would stand at (3, 0.01, 1.5).
                gaBox = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, new Vector3(_tempPoint2.x / ShareMethods.exceptNum, 0.01f, _tempPoint2.y / ShareMethods.exceptNum),
                    CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);

                gaBox.name = curBoDaXianDto.GUID;

                // Parenting to the region object lets the callback reach the region object through
                // the box's parent.
                gaBox.transform.parent = curHitObj.transform;

                gaBox.transform.localScale = new Vector3(1, 1, 0.01f);
                BoxCollider _boxCol = gaBox.AddComponent<BoxCollider>();
                _boxCol.size = new Vector3(1, 1, 0.01f);

                if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(curBoDaXianDto.GUID))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(curBoDaXianDto.GUID, "bodaxianfenqu");
                }

                if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox.name))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox.name, gaBox);
                }

                if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(curBoDaXianDto.GUID))
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(curBoDaXianDto.GUID, proDto.ID);
                }

                // The region GUID is the box name and the API GUID. With no "_" in it, the
                // callback's split leaves one part and sends the GUID to the border-region branch.
                CallGetProductModelsApi(gaBox.name, proDto.ID);
            }
        }
    }
    /// <summary>
    /// Places the placeholder for a texture on a room floor. Custom images on the floor are marked
    /// with State 1, the same product or a pending drop is ignored, the room's floor texture fields
    /// and size are set, and a 2D box at the room centre is created, plus a 3D box when is3D. The
    /// request uses "&lt;room GUID&gt;_Floor" as its GUID.
    /// </summary>
    private static void CreateDiBanDiZhuanLoadingBox_Floor(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        string _roomBDGUID = curHitObj.name.Split('_')[0] + "_Floor";
        RoomDto _tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(_roomBDGUID);
        if (_tempRoomDto == null)
        {
            return;
        }

        // Custom images are only touched when the program is not a new one. They match either the
        // floor texture GUID or "<room GUID>_3dfloor", compared in lower case.
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram)
        {
            foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (item == null || item.State == 1 || item.ShowType == CustomImageType.JuZhong)
                {
                    continue;
                }
                if ((_tempRoomDto.FloorTex != null && item.WallGUID == _tempRoomDto.FloorTex.GUID) || item.WallGUID.ToLower() == _tempRoomDto.gUID.ToLower() + "_3dfloor")
                {
                    item.State = 1;
                }
            }
        }

        // Dropping the product the floor already uses does nothing.
        if (!string.IsNullOrEmpty(_tempRoomDto.floorTextureID) && _tempRoomDto.floorTextureID == proDto.ID)
        {
            return;
        }

        // The pending check uses the key built from the hit name, while the entry added below uses
        // "<room GUID>_Floor".
        if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_roomBDGUID))
        {
            return;
        }

        _tempRoomDto.floorTextureID = proDto.ID;

        _tempRoomDto.floorTextureDownloadURL = proDto.FloorTexturedownloadURL;
        // A floor without a texture record gets one with a fresh GUID. NewGuid strings contain no
        // "_", so they do not disturb the underscore splits used on GUIDs elsewhere.
        if (_tempRoomDto.FloorTex == null)
        {
            _tempRoomDto.FloorTex = new MyTextureDto();
            _tempRoomDto.FloorTex.GUID = System.Guid.NewGuid().ToString();
        }
        _tempRoomDto.FloorTex.ParentGUID = _tempRoomDto.gUID;

        //自动填充比例大小
        if (string.IsNullOrEmpty(_tempRoomDto.FloorTex.TexSize)
            || string.IsNullOrEmpty(_tempRoomDto.FloorTex.ProductID))
        {
            if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
            {
                _tempRoomDto.FloorTex.TexSize = "600_600";
            }
            else
            {
                _tempRoomDto.FloorTex.TexSize = "2048_2048";
            }
        }
        else if (_tempRoomDto.FloorTex.TexSize == "699_699" && proDto.proSort == ProduceSortList.defaultDiZhuanID)
        {
            _tempRoomDto.FloorTex.TexSize = "600_600";
        }
        else
        {
            // Same size rule as for border regions: keep the size only when the previous floor
            // product has the same sort, otherwise reset to "600_600" for tiles or "2048_2048" for
            // other floors.
            bool isNeedReset = true;
            if (!string.IsNullOrEmpty(_tempRoomDto.FloorTex.ProductID))
            {
                Products _tempProDto = CSencesController.Instance.fnGetProducts(_tempRoomDto.FloorTex.ProductID,
               null, null);
                if (_tempProDto != null)
                {
                    if (_tempProDto.proSort == proDto.proSort)
                    {
                        isNeedReset = false;
                    }
                }
            }

            if (isNeedReset)
            {
                if (proDto.proSort == ProduceSortList.defaultDiZhuanID)
                {
                    _tempRoomDto.FloorTex.TexSize = "600_600";
                }
                else
                {
                    _tempRoomDto.FloorTex.TexSize = "2048_2048";
                }
            }
        }
        _tempRoomDto.FloorTex.ProductID = proDto.ID;

        GameObject gaBox = null;

        float _tempAngle = 0f;
        // GetRoomCenter gives the room's centre in plan coordinates. The angle it returns is not
        // used here.
        Vector2 _tempPoint = ShareMethods.GetRoomCenter(_tempRoomDto, out _tempAngle);

        GameObject loaddingBoxGo = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent,
               CHouse2D.cHouse2D.ga2DBox);

        Model3DLayer.set2DGObjLayer(loaddingBoxGo.transform.GetChild(0).gameObject);

        // The centre becomes the local x/y, and z is then replaced with the default 2D depth.
        loaddingBoxGo.transform.localPosition = _tempPoint;
        loaddingBoxGo.transform.localPosition = new Vector3(loaddingBoxGo.transform.localPosition.x, loaddingBoxGo.transform.localPosition.y, ShareMethods.default2DZNum);
        loaddingBoxGo.transform.eulerAngles = new Vector3(-90, -90, -90);
        // Floor boxes use a fixed 100 × 1 × 100 scale instead of a product size.
        int _tempProWidth = 100;
        int _tempProLength = 100;

        loaddingBoxGo.transform.localScale = new Vector3(_tempProWidth, 1, _tempProLength);
        // The 2D box is named "<room GUID>_Floor", which matches the request GUID and the key the
        // callback splits.
        loaddingBoxGo.name = _tempRoomDto.gUID + "_Floor";
        BoxCollider boxCol = loaddingBoxGo.AddComponent<BoxCollider>();
        boxCol.size = new Vector3(1f, 1, 1);

        if (!DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(loaddingBoxGo.name))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Add(loaddingBoxGo.name, loaddingBoxGo);
        }

        if (is3D)
        {
            Vector3 _tempPoint31 = new Vector3(_tempPoint.x / ShareMethods.exceptNum, 0.01f, _tempPoint.y / ShareMethods.exceptNum);
            gaBox = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, _tempPoint31, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);
            // The 3D box's object name has a "_3D" suffix, but it is stored in _3DLoadingBoxDic
            // under the 2D name, so both placeholders share one key.
            gaBox.name = loaddingBoxGo.name + "_3D";
            gaBox.transform.localScale = new Vector3(1, 1, 0.01f);

            if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(loaddingBoxGo.name))
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(loaddingBoxGo.name, gaBox);
            }

            BoxCollider _boxCol3D = gaBox.AddComponent<BoxCollider>();
            _boxCol3D.size = new Vector3(1, 1, 0.01f);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(_tempRoomDto.gUID + "_Floor"))
        {
            // 添加房间标牌个数索引
            DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(_tempRoomDto.gUID + "_Floor", "floor");
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempRoomDto.gUID + "_Floor"))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(_tempRoomDto.gUID + "_Floor", proDto.ID);
        }
        // The request GUID "<room GUID>_Floor" splits into the room GUID and "Floor" in the
        // callback.
        CallGetProductModelsApi(loaddingBoxGo.name, proDto.ID);
    }
    /// <summary>
    /// Finishes a floor texture. A GUID whose second "_" part is "Floor" names a room, whose
    /// download URL is set before the cached texture is applied or downloaded. Any other GUID is
    /// treated as a BoDaXian region, which needs its 3D box. Anything unmatched, and every error,
    /// ends the placeholder as failed.
    /// </summary>
    private static void GetModelsEndCreateDiBanDiZhuan(string guid, Products proDto, bool isError)
    {
        // For "r1_Floor" the split gives ["r1", "Floor"] and the room branch runs. For a region
        // GUID with no "_", the split gives one part and the region branch runs.
        string[] _tempStr = guid.Split('_');

        if (!isError)
        {
            bool isNeedContinue = true;
            if (_tempStr.Length >= 2 && _tempStr[1] == "Floor")
            {
                RoomDto _tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(_tempStr[0]);

                if (_tempRoomDto != null)
                {
                    isNeedContinue = false;
                    _tempRoomDto.floorTextureDownloadURL = proDto.FloorTexturedownloadURL;
                    // If textureAssetDic already has this URL, the placeholder is finished
                    // immediately with success; otherwise the product's asset download is started
                    // with the same end callback.
                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, false, _tempRoomDto.gUID + "_Floor");
                    }
                    else
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, _tempRoomDto.gUID + "_Floor");
                    }
                }
            }
            else
            {
                // For a region the texture URL, parent GUID and a zero angle are set on its
                // FloorTex. The texture is applied to the box's parent, the region object.
                BoDaXianDto curBoDaXianDto = ShareMethods.GetBoDaXianDtoByGUID(_tempStr[0]);

                if (curBoDaXianDto != null && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(guid))
                {
                    isNeedContinue = false;
                    curBoDaXianDto.FloorTex.ProductTexURL = proDto.FloorTexturedownloadURL;
                    curBoDaXianDto.FloorTex.ParentGUID = curBoDaXianDto.GUID;
                    curBoDaXianDto.FloorTex.TexAngle = 0;

                    GameObject gaBox3D = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[guid];

                    if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(curBoDaXianDto.FloorTex.ProductTexURL))
                    {
                        // The cached texture is applied directly, with null for the URL argument,
                        // while the download path passes through the regular texture download
                        // callback.
                        DownloadAndCreateAssect.downloadAndCreateAssect.createFloorInBoDaXianFenQu(ShareMethods.shareMethods.textureAssetDic[curBoDaXianDto.FloorTex.ProductTexURL], gaBox3D.transform.parent.gameObject, proDto, null);
                    }
                    else
                    {
                        DownloadManage.downloadManage.downloadTestureAsset2(curBoDaXianDto.FloorTex.ProductTexURL, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.createFloorInBoDaXianFenQu, gaBox3D.transform.parent.gameObject, proDto);
                    }
                }
            }
            // isNeedContinue is still true when neither a room nor a region with a box was found;
            // the placeholder is then ended with the error flag.
            if (isNeedContinue)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    #endregion

    #region 顶棋、扣板
    /// <summary>
    /// Applies a ceiling panel or gusset plate. With model data present it changes the target
    /// directly. Otherwise a hit with "furniture" in its lower-cased name goes to the beam/pillar
    /// routine and everything else to the ceiling routine, which checks the hit itself.
    /// </summary>
    private static void CreateDingQiOrKouBanLoadingBox(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);


        if (isCreateScene)
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.ModificationDingQi(proDto, curHitObj, curHitPoint, false);
        }
        else
        {
            if (curHitObj != null && curHitObj.name.ToLower().Contains("furniture"))
            {
                CreateDingQiOrKouBanLoadingBox_LiangOrZhuZi(proDto, curHitObj, curHitPoint, proID);
            }
            else
            {
                CreateDingQiOrKouBanLoadingBox_Ceiling(proDto, curHitObj, curHitPoint, proID);
            }
        }
    }
    /// <summary>
    /// Places the placeholder for a ceiling texture on a beam or pillar. It finds the "_xnt" child
    /// as the wall-paper routine does, records an AddDingQiOrKouBan undo entry, and skips products
    /// that already use this texture or are pending. The box "&lt;product GUID&gt;_LiangZhuTexture"
    /// goes on the furniture, lowered 0.5 for beams.
    /// </summary>
    private static void CreateDingQiOrKouBanLoadingBox_LiangOrZhuZi(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        //梁柱贴图功能
        GameObject go_xnt = null;

        GameObject _tempfur = curHitObj.transform.parent.gameObject;

        for (int i = 0; i < _tempfur.transform.childCount; i++)
        {
            GameObject go_Floor = _tempfur.transform.GetChild(i).gameObject;
            if (go_Floor.name.ToLower().Contains("_xnt"))
            {
                go_xnt = _tempfur.transform.GetChild(i).gameObject;
                break;
            }
        }

        // Unlike the wall-paper variant, a missing _xnt child is not handled separately here
        // before its component is read.
        FurnitureInfo3D _myxnt = go_xnt.GetComponent<FurnitureInfo3D>();
        if (_myxnt != null && (_myxnt.myProSort == ProduceSortList.defaultZhuZi || _myxnt.myProSort == ProduceSortList.defaultLiang))
        {
            CSencesController.Instance.fnDragProDontAdd(false);
        }
        else
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }

        ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi liang");


        RoomProductDto _liangDto = ShareMethods.GetProductDataByGUID(_myxnt.myProGUID);
        if (_liangDto == null)
        {
            return;
        }

        // The undo entry is recorded before the same-texture check, so a drop that changes nothing
        // still records one.
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDingQiOrKouBan, null, null, _liangDto, string.Empty, null);

        // A product whose texture ID and URL already match the dropped product is left as is.
        if (_liangDto.liangZhuTexProID == proDto.ID && _liangDto.liangZhuTexProImgDownloadURL == proDto.FloorTexturedownloadURL)
        {
            return;
        }

        string _tempStr = _myxnt.myProGUID + "_LiangZhuTexture";

        if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
        {
            return;
        }

        GameObject gaBox3D = null;
        // The box is positioned as in the wall-paper variant: at the grandparent's local position
        // used as a world position, and for beams 0.5 lower on y.
        gaBox3D = GameObject.Instantiate(CHouse2D.cHouse2D.gaLoadingBox, go_xnt.transform.parent.parent.localPosition, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);

        gaBox3D.name = _tempStr;

        gaBox3D.transform.localScale = new Vector3(1, 1, 1);
        if (_myxnt.myProSort == ProduceSortList.defaultLiang)
        {
            gaBox3D.transform.localPosition = new Vector3(go_xnt.transform.parent.parent.localPosition.x,
                go_xnt.transform.parent.parent.localPosition.y - 0.5f,
                go_xnt.transform.parent.parent.localPosition.z);
        }
        BoxCollider _boxCol3D = gaBox3D.AddComponent<BoxCollider>();
        _boxCol3D.size = new Vector3(1, 1, 1);

        if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox3D.name))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
        }
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(_tempStr, proDto.ID);
        }
        CallGetProductModelsApi(gaBox3D.name, proDto.ID);
    }
    /// <summary>
    /// Places the placeholder for a ceiling texture on a room ceiling. The hit must be a ceiling
    /// whose name has exactly two "_" parts, the first being the room GUID. Undo and custom-image
    /// state are updated, the texture record is created if missing, and a thin 3D box is put just
    /// under the ceiling at the room centre.
    /// </summary>
    private static void CreateDingQiOrKouBanLoadingBox_Ceiling(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        // The hit must have "3DCeil" in its name or the Celling tag, and its name must split into
        // exactly two parts, so "r1_3DCeil" is accepted and "r1_3DCeil_x" is refused.
        if (curHitObj == null || ((!curHitObj.name.Contains("3DCeil") && !curHitObj.CompareTag("Celling"))
            || curHitObj.name.Split('_').Length != 2))
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }

        //防止在显示边框的时候拖动产品进来必须再此清除边框
        CSencesController.Instance.fnDragProDontAdd(false);

        ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi ceilling");

        // The room is looked up by the first name part; an unknown room ends the method after the
        // rejection marker has been cleared.
        RoomDto _tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(curHitObj.name.Split('_')[0]);
        if (_tempRoomDto == null)
        {
            return;
        }
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDingQiOrKouBan, _tempRoomDto, null, null, string.Empty, null);

        // Matching custom images are marked State 1 unless the program is new. They match the
        // ceiling texture GUID or "<room GUID>_3dceil" in lower case, and null, already marked and
        // JuZhong entries are skipped.
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram)
        {
            foreach (var item in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (item == null || item.State == 1 || item.ShowType == CustomImageType.JuZhong)
                {
                    continue;
                }
                if (item.WallGUID == _tempRoomDto.CeilingTex.GUID || item.WallGUID.ToLower() == _tempRoomDto.gUID.ToLower() + "_3dceil")
                {
                    item.State = 1;
                }
            }
        }

        // Re-dropping the product the ceiling already uses does nothing.
        if (_tempRoomDto.CeilingTex != null && _tempRoomDto.CeilingTex.ProductID == proDto.ID)
        {
            return;
        }

        // The key "<room GUID>_Celling_3D" is the box name, the pending key and the request GUID.
        // The callback splits it into the room GUID, "Celling" and "3D".
        string _tempStr = _tempRoomDto.gUID + "_Celling_3D";

        if (DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
        {
            return;
        }

        // A new ceiling texture record starts with colour "1_1_1", size "1_1", offset "0_0", angle
        // 0, a fresh GUID and the room as parent.
        if (_tempRoomDto.CeilingTex == null)
        {
            _tempRoomDto.CeilingTex = new MyTextureDto();
            _tempRoomDto.CeilingTex.GUID = System.Guid.NewGuid().ToString();
            _tempRoomDto.CeilingTex.TexColor = "1_1_1";
            _tempRoomDto.CeilingTex.ParentGUID = _tempRoomDto.gUID;
            _tempRoomDto.CeilingTex.TexSize = "1_1";
            _tempRoomDto.CeilingTex.TexOffset = "0_0";
            _tempRoomDto.CeilingTex.TexAngle = 0;
        }

        // Gusset plates always get a "300_300" texture size; ceiling panels keep the existing or
        // default size.
        if (proDto.proSort == ProduceSortList.defaultKouBan)
        {
            _tempRoomDto.CeilingTex.TexSize = "300_300";
        }

        GameObject gaBox = null;

        float _tempAngle = 0f;
        Vector2 _tempPoint = ShareMethods.GetRoomCenter(_tempRoomDto, out _tempAngle);

        // The box is placed 0.01 below the room height returned for this room. The centre is
        // divided by exceptNum as for floors.
        float _height = ShareMethods.returnRoomHeight(_tempRoomDto) - 0.01f;

        Vector3 _tempPoint31 = new Vector3(_tempPoint.x / ShareMethods.exceptNum, _height, _tempPoint.y / ShareMethods.exceptNum);
        gaBox = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, _tempPoint31, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);
        gaBox.name = _tempStr;
        gaBox.transform.localScale = new Vector3(1, 1, 0.01f);

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.ContainsKey(_tempStr))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.loadingBoxs.Add(_tempStr, "ceiling");
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(gaBox.name))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Add(gaBox.name, gaBox);
        }

        if (!DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.ContainsKey(_tempStr))
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Add(_tempStr, proDto.ID);

        }

        BoxCollider _boxCol3D = gaBox.AddComponent<BoxCollider>();
        _boxCol3D.size = new Vector3(1, 1, 0.01f);
        CallGetProductModelsApi(gaBox.name, proDto.ID);
    }
    /// <summary>
    /// Finishes a ceiling or beam/pillar ceiling texture after the models call. It tells the two
    /// apart by the GUID's second "_" part and fills the matching texture fields. The cached
    /// texture is then applied, or the asset is downloaded; unmatched GUIDs and errors end as
    /// failed.
    /// </summary>
    private static void GetModelsEndDingQiOrKouBan(string guid, Products proDto, bool isError)
    {
        // For "r1_Celling_3D" the parts are ["r1", "Celling", "3D"] and the room branch runs. For
        // "p9_LiangZhuTexture" the second part is "LiangZhuTexture", so "p9" is looked up as a
        // product.
        string[] _tempStr = guid.Split('_');

        if (!isError)
        {
            bool isNeedContinue = true;
            if (_tempStr.Length >= 2 && _tempStr[1] == "Celling")
            {
                RoomDto _tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(_tempStr[0]);

                if (_tempRoomDto != null)
                {
                    isNeedContinue = false;
                    // The ceiling's texture record and the room-level ceiling ID and URL are both
                    // set to the new product, so both sets of fields agree.
                    _tempRoomDto.CeilingTex.ProductID = proDto.ID;
                    _tempRoomDto.CeilingTex.ProductTexURL = proDto.FloorTexturedownloadURL;
                    _tempRoomDto.ceilingTextureID = proDto.ID;
                    _tempRoomDto.ceilingTextureDownloadURL = proDto.FloorTexturedownloadURL;

                    if (proDto.FloorTexturedownloadURL != null && ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, false, guid);
                    }
                    else
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, guid);
                    }
                }
            }
            else
            {
                // A product record found by the first part gets its beam/pillar texture ID and
                // URL, the same fields the same-texture check compares.
                RoomProductDto curProDto = ShareMethods.GetProductDataByGUID(_tempStr[0]);

                if (curProDto != null)
                {
                    isNeedContinue = false;
                    curProDto.liangZhuTexProID = proDto.ID;
                    curProDto.liangZhuTexProImgDownloadURL = proDto.FloorTexturedownloadURL;

                    if (proDto.FloorTexturedownloadURL != null && ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL))
                    {
                        DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, false, guid);
                    }
                    else
                    {
                        DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, guid);
                    }
                }
            }
            if (isNeedContinue)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    #endregion
    #region 波打线
    /// <summary>
    /// Applies a BoDaXian (border) product. CreateBoDaXianData builds the border data and objects
    /// in every case. The fixed GUID "BoDaXian" is sent only when model data is missing; the
    /// callback does not use it and finds the borders by product ID instead.
    /// </summary>
    private static void CreateBoDaXianLoadingBox(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);

        DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianData(proDto, is3D, curHitObj, curHitPoint, isCreateScene);

        if (!isCreateScene)
        {
            CallGetProductModelsApi("BoDaXian", proDto.ID);
        }
    }
    /// <summary>
    /// Textures every border strip waiting for this product. It scans every room that is not
    /// deleted. A strip qualifies when its texture has the product's ID and no URL yet. It then
    /// gets the texture and corner URLs, and every live wall segment and corner point gets its 2D
    /// and 3D objects textured. Errors do nothing here.
    /// </summary>
    private static void GetModelsEndCreateBoDaXian(string guid, Products proDto, bool isError)
    {
        if (!isError)
        {
            foreach (RoomDto itemRoomDto in ShareMethods.currentProgramData.RoomList)
            {
                if (itemRoomDto == null || itemRoomDto.DeleteStatus == 1)
                {
                    continue;
                }
                if (itemRoomDto.BoDaXianList != null && itemRoomDto.BoDaXianList.Count > 0)
                {
                    foreach (var itemBoDaXian in itemRoomDto.BoDaXianList)
                    {
                        if (itemBoDaXian == null || itemBoDaXian.DeleteStatus == 1)
                        {
                            continue;
                        }

                        if (itemBoDaXian.BoDaXianTex != null)
                        {
                            // An empty ProductTexURL with a matching ProductID marks a strip
                            // created before the models arrived. Strips that already have a URL
                            // are left alone, so a repeated response does not texture them again.
                            if (string.IsNullOrEmpty(itemBoDaXian.BoDaXianTex.ProductTexURL) && itemBoDaXian.BoDaXianTex.ProductID == proDto.ID)
                            {
                                itemBoDaXian.BoDaXianTex.ProductTexURL = proDto.FloorTexturedownloadURL;
                                itemBoDaXian.BoDaXianTex.ProductID = proDto.ID;
                                itemBoDaXian.BoDaXianTex.AroundCornerURL = proDto.AroundCornerURL;
                                itemBoDaXian.BoDaXianTex.AroundCornerResourceSize = proDto.AroundCornerResourceSize;

                                if (itemBoDaXian.BoDaXianWalls != null && itemBoDaXian.BoDaXianWalls.Count > 0)
                                {
                                    for (int i = 0; i < itemBoDaXian.BoDaXianWalls.Count; i++)
                                    {
                                        BoDaXianWallDto itemBoDaXianwall = itemBoDaXian.BoDaXianWalls[i];

                                        if (itemBoDaXianwall == null || itemBoDaXianwall.DeleteStatus == 1)
                                        {
                                            continue;
                                        }

                                        // Segment objects are found by their GUID under the 2D and
                                        // the 3D border parents. Either may be missing, and each
                                        // one found gets its own registration and download.
                                        GameObject _temp2DGobj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, itemBoDaXianwall.GUID);
                                        GameObject _temp3DGobj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, itemBoDaXianwall.GUID);

                                        if (_temp2DGobj != null)
                                        {
                                            DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(itemBoDaXian.BoDaXianTex.ProductTexURL, _temp2DGobj);
                                            DownloadManage.downloadManage.downloadTestureAsset2(itemBoDaXian.BoDaXianTex.ProductTexURL, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.DownLoadWallTextureCallBacks,
                                            _temp2DGobj, proDto);
                                        }

                                        if (_temp3DGobj != null)
                                        {
                                            DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(itemBoDaXian.BoDaXianTex.ProductTexURL, _temp3DGobj);
                                            DownloadManage.downloadManage.downloadTestureAsset2(itemBoDaXian.BoDaXianTex.ProductTexURL, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.DownLoadWallTextureCallBacks,
                                                _temp3DGobj, proDto);
                                        }
                                    }
                                }

                                // Corner pieces are only textured when the product has an
                                // AroundCornerURL and the strip has points. Their downloads pass
                                // AroundCornerResourceSize, while segment downloads pass 0.
                                if (!string.IsNullOrEmpty(proDto.AroundCornerURL) && itemBoDaXian.BoDaXianPoints != null && itemBoDaXian.BoDaXianPoints.Count > 0)
                                {
                                    foreach (var itemPoint in itemBoDaXian.BoDaXianPoints)
                                    {
                                        if (itemPoint == null)
                                        {
                                            continue;
                                        }

                                        GameObject _temp2DGobj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, itemPoint.GUID);
                                        GameObject _temp3DGobj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, itemPoint.GUID);

                                        if (_temp2DGobj != null)
                                        {
                                            DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(itemBoDaXian.BoDaXianTex.AroundCornerURL, _temp2DGobj);
                                            DownloadManage.downloadManage.downloadTestureAsset2(itemBoDaXian.BoDaXianTex.AroundCornerURL, proDto.AroundCornerResourceSize, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.DownLoadWallTextureCallBacks,
                                            _temp2DGobj, proDto);
                                        }
                                        if (_temp3DGobj != null)
                                        {
                                            DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(itemBoDaXian.BoDaXianTex.AroundCornerURL, _temp3DGobj);
                                            DownloadManage.downloadManage.downloadTestureAsset2(itemBoDaXian.BoDaXianTex.AroundCornerURL, proDto.AroundCornerResourceSize, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.DownLoadWallTextureCallBacks,
                                                _temp3DGobj, proDto);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 腰线
    /// <summary>
    /// Applies a waist line. With model data present the waist line is created directly. Otherwise
    /// a fresh group GUID is shared by every strip of this drop, and the pillar or wall routine
    /// builds the strips and requests the models.
    /// </summary>
    private static void CreateYaoXianLoadingBoxAllOrSingle(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);
        if (isCreateScene)
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoxianAllOrSingle(proDto, true, curHitObj, curHitPoint);
        }
        else
        {
            bool isCreateYaoXianOnZhuZi = false;
            // A hit whose parent name contains "zhuzi_M" is treated as a pillar, the same test
            // used for skirting lines.
            if (curHitObj != null && curHitObj.transform.parent != null
                    && curHitObj.transform.parent.name.Contains("zhuzi_M"))
            {
                isCreateYaoXianOnZhuZi = true;
            }

            string groupGUID = System.Guid.NewGuid().ToString();
            if (isCreateYaoXianOnZhuZi)
            {
                ShareMethods.shareMethods.AddLogStrMessage("isCreateYaoXianOnZhuZi true");
                CreateYaoXianLoadingBox_ZhuZi(proDto, curHitObj, curHitPoint, groupGUID);
            }
            else
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateYaoxianAllOrSingle");
                CreateYaoXianLoadingBox_Wall(proDto, curHitObj, curHitPoint, groupGUID);
            }
        }
    }
    /// <summary>
    /// Builds waist-line strips around a pillar and sends their names with the GUID
    /// "YaoXian_ZhuZi". The request is sent even if the returned list is null or empty.
    /// </summary>
    private static void CreateYaoXianLoadingBox_ZhuZi(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string groupGUID)
    {
        List<string> createdGObjNames = DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianDataToZhuZi(proDto, true, curHitObj, curHitPoint, groupGUID);
        CallGetProductModelsApi("YaoXian_ZhuZi", proDto.ID, WallPaperDragEndType.Wall, createdGObjNames);
    }
    /// <summary>
    /// Builds waist-line strips on walls: a single hit when nothing is highlighted, otherwise each
    /// highlighted target. It records undo entries and sends all strip names with the GUID
    /// "YaoXian_Wall".
    /// </summary>
    private static void CreateYaoXianLoadingBox_Wall(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string groupGUID)
    {
        List<string> createdGObjNames = new List<string>();
        // With no highlighted targets, the hit's wall (its parent's name) gets the undo entry when
        // it resolves, and the strip is built on the hit even if the wall did not resolve.
        if (DragProductToU3D.dragProductToU3D.lastoverList.Count == 0)
        {
            if (curHitObj != null && curHitObj.transform.parent != null)
            {
                RoomWallDto _tempWallDto = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                if (_tempWallDto != null)
                {
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddYaoXian, _tempWallDto, null, null, null);
                }
            }
            GameObject gaBox3DBox = DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianData(proDto, true, curHitObj, curHitPoint, groupGUID);
            if (gaBox3DBox != null)
            {
                createdGObjNames.Add(gaBox3DBox.name);
            }
        }
        else
        {
            List<string> jsonStrList = new List<string>();
            List<string> needUndoWallGUIDList = new List<string>();
            foreach (GameObject item_lastOver in DragProductToU3D.dragProductToU3D.lastoverList)
            {
                if (item_lastOver != null && item_lastOver.transform.parent != null)
                {
                    RoomWallDto _tempWallDto = ShareMethods.GetWallDataByGUID(item_lastOver.transform.parent.name);
                    if (_tempWallDto != null && !needUndoWallGUIDList.Contains(_tempWallDto.gUID))
                    {
                        needUndoWallGUIDList.Add(_tempWallDto.gUID);
                        jsonStrList.Add(JsonConvert.SerializeObject(_tempWallDto));
                    }
                }
                GameObject gaBox3DBox = DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianData(proDto, true, item_lastOver, curHitPoint, groupGUID);

                if (gaBox3DBox != null)
                {
                    createdGObjNames.Add(gaBox3DBox.name);
                }
            }
            // The highlight list is emptied before the undo entry is written, and the entry
            // carries the snapshots taken before each strip was built.
            DragProductToU3D.dragProductToU3D.lastoverList.Clear();
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddYaoXian, null, null, jsonStrList, null);
        }

        CallGetProductModelsApi("YaoXian_Wall", proDto.ID, WallPaperDragEndType.Wall, createdGObjNames);
    }
    /// <summary>
    /// Textures waist-line strips after the models call. Each created name is found under the
    /// waist-line parent, its YaoXianTex gets the product ID and URL, and the texture is applied
    /// through the URL-grouped download mechanism. Names that no longer resolve, and errors, are
    /// skipped.
    /// </summary>
    private static void GetModelsEndCreateYaoXian(string guid, Products proDto, List<string> createdGObjNames, bool isError)
    {
        if (!isError)
        {
            if (createdGObjNames != null && createdGObjNames.Count > 0)
            {
                foreach (string item in createdGObjNames)
                {
                    GameObject _tempGObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, item);

                    if (_tempGObj != null && _tempGObj.GetComponent<FurnitureInfo3D>() != null
                        && _tempGObj.GetComponent<FurnitureInfo3D>().yaoXianDto != null)
                    {
                        FurnitureInfo3D yaoXianInfo = _tempGObj.GetComponent<FurnitureInfo3D>();
                        // The texture fields are written before the null check on YaoXianTex
                        // below, so that check only matters for the URL test.
                        yaoXianInfo.yaoXianDto.YaoXianTex.ProductID = proDto.ID;
                        yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL = proDto.FloorTexturedownloadURL;

                        if (yaoXianInfo.yaoXianDto.YaoXianTex != null && !string.IsNullOrEmpty(yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL))
                        {
                            // A URL already in downLoadWallTextureGObjs only gets this strip
                            // added, and the texture is applied at once if it is already cached. A
                            // new URL registers the strip and starts a download with
                            // DownLoadWallTextureCallBacks.
                            if (DownloadAndCreateAssect.downloadAndCreateAssect.downLoadWallTextureGObjs.ContainsKey(yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL))
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL, _tempGObj);

                                if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL))
                                {
                                    DownloadAndCreateAssect.downloadAndCreateAssect.DownLoadWallTextureCallBacks(ShareMethods.shareMethods.textureAssetDic[yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL], _tempGObj, proDto, yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL);
                                }
                            }
                            else
                            {
                                DownloadAndCreateAssect.downloadAndCreateAssect.addDownloadWallTextureGobj(yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL, _tempGObj);
                                DownloadManage.downloadManage.downloadTestureAsset2(yaoXianInfo.yaoXianDto.YaoXianTex.ProductTexURL, 0, null, 0, null, 0, DownloadAndCreateAssect.downloadAndCreateAssect.DownLoadWallTextureCallBacks, _tempGObj, proDto);
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 轨造柜产品
    /// <summary>
    /// Applies a built-in cabinet product to the walls. CreateProductGZNDataWithAllWall creates the
    /// product records (and objects) and returns them. Without model data their distinct GUIDs are
    /// sent with the fixed GUID "GuiZaoNiChanPin" so the callback can update each record.
    /// </summary>
    private static void CreateGuiZaoNiChanPinLoadingBoxAllOrSingle(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);
        List<RoomProductDto> _tempProList = DownloadAndCreateAssect.downloadAndCreateAssect.CreateProductGZNDataWithAllWall(proDto, true, curHitObj, curHitPoint,
            isCreateScene);
        if (!isCreateScene)
        {
            // Duplicate GUIDs are dropped, so a record returned twice is updated once. A null or
            // empty result still sends the request with an empty list.
            List<string> tempProGUIDList = new List<string>();
            if (_tempProList != null && _tempProList.Count > 0)
            {
                foreach (RoomProductDto itemProDto in _tempProList)
                {
                    if (!tempProGUIDList.Contains(itemProDto.gUID))
                    {
                        tempProGUIDList.Add(itemProDto.gUID);
                    }
                }
            }
            CallGetProductModelsApi("GuiZaoNiChanPin", proDto.ID, WallPaperDragEndType.Wall, tempProGUIDList);
        }
    }
    /// <summary>
    /// Completes built-in cabinets after the models call. Every created record gets its original
    /// size, model ID and makeup ID from the first model, then one asset download is started under
    /// the first name. An empty list, or an error, ends the request as failed, with a null GUID
    /// when there are no names.
    /// </summary>
    private static void GetModelsEndCreateGuiZaoNiChanPin(string guid, Products proDto, List<string> createdGObjNames, bool isError)
    {
        if (!isError)
        {
            if (createdGObjNames != null && createdGObjNames.Count > 0)
            {
                foreach (string itemNames in createdGObjNames)
                {
                    RoomProductDto _tempProDto = ShareMethods.GetProductDataByGUID(itemNames);
                    if (_tempProDto != null)
                    {
                        // originalSize is "Length_Weight_Height" of the first model; for a model
                        // of 600, 300 and 2000 it becomes "600_300_2000".
                        _tempProDto.originalSize = proDto.ModelList[0].Length + "_" + proDto.ModelList[0].Weight + "_" + proDto.ModelList[0].Height;
                        if (proDto.ModelList[0].ID != null)
                        {
                            _tempProDto.ModelID = (proDto.ModelList[0].ID).ToString();
                        }
                        if (proDto.ModelList[0].ModelMakeUPList[0].ID != null)
                        {
                            _tempProDto.MakeupID = (proDto.ModelList[0].ModelMakeUPList[0].ID).ToString();
                        }

                    }
                }
                // Only one download is started, keyed by the first created name, for all the
                // created records.
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd, null, createdGObjNames[0]);
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, null);
            }
        }
        else
        {
            if (createdGObjNames != null && createdGObjNames.Count > 0)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, createdGObjNames[0]);
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, null);
            }
        }
    }
    #endregion

    #region 轨造柜产品材质
    /// <summary>
    /// Applies a cabinet product or material in the sculpture/ceiling edit view. The edit view
    /// builds the target and returns a GUID, which is sent to the models API when model data is
    /// missing.
    /// </summary>
    private static void CreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);
        string cg = EditSculptureFurredCeiling.Instance.CreateGuiZaoNiShangPinAndCaiZhi(proDto, curHitObj, curHitPoint);
        if (!isCreateScene)
        {
            CallGetProductModelsApi(cg, proDto.ID);
        }
    }
    /// <summary>
    /// Completes an edit-view product or material. It finds the sub-texture record whose product
    /// GUID and sub-name both occur in the GUID. If the first model is the marker case (length,
    /// weight and height all 0 or less, with a first makeup ID), it copies the makeup's size and
    /// IDs and downloads its three textures to the box's parent. Any other outcome ends the
    /// placeholder as failed.
    /// </summary>
    private static void GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(string guid, Products proDto, bool isError)
    {
        if (!string.IsNullOrEmpty(guid) && !isError && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(guid))
        {
            GameObject _tempobj = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[guid];
            bool isNeedContinue = true;
            RoomProductSubTexture _tempRPST = null;
            // The match is by substring. The first record whose roomProductGUID and subName both
            // appear in the GUID wins, so list order decides between overlapping names.
            foreach (RoomProductSubTexture item in ShareMethods.currentProgramData.roomProSubTexs)
            {
                if (guid.Contains(item.roomProductGUID) && guid.Contains(item.subName))
                {
                    _tempRPST = item;
                    break;
                }
            }
            if (_tempRPST != null)
            {
                ProductModelTextures _tempProductModelTexs = null;
                if (proDto.ModelList.Count > 0)
                {
                    ProductModels _tempProductModels = proDto.ModelList[0];
                    if (_tempProductModels.Length <= 0 && _tempProductModels.Weight <= 0 && _tempProductModels.Height <= 0
                        && _tempProductModels.ModelMakeUPList[0].ID != null)//用于特殊情况的标识
                    {
                        _tempProductModelTexs = _tempProductModels.ModelMakeUPList[0];
                        // realSize and originalSize both become "Width_Height" of the makeup; a
                        // 1200 × 600 makeup gives "1200_600".
                        _tempRPST.realSize = _tempProductModelTexs.Width + "_" + _tempProductModelTexs.Height;
                        _tempRPST.originalSize = _tempProductModelTexs.Width + "_" + _tempProductModelTexs.Height;
                        if (_tempProductModels.ID != null)
                        {
                            _tempRPST.ModelID = (_tempProductModels.ID).ToString();
                        }
                        if (_tempProductModelTexs.ID != null)
                        {
                            _tempRPST.MakeupID = (_tempProductModelTexs.ID).ToString();
                        }
                    }
                }
                if (_tempProductModelTexs != null)
                {
                    isNeedContinue = false;
                    // The main, small and normal map URLs are downloaded together, each with its
                    // own size. The callback gets the box's parent object and the product.
                    DownloadManage.downloadManage.downloadTestureAsset2(_tempProductModelTexs.ImageU3DUrl, _tempProductModelTexs.ImageU3DFileResourceSize,
                        _tempProductModelTexs.smallImageU3DUrl, _tempProductModelTexs.smallImageU3DUrlResourceSize,
                        _tempProductModelTexs.NormalU3DUrl, _tempProductModelTexs.NormalU3DFileSizeByte,
                        EditSculptureFurredCeiling.Instance.DownLoadGuiZaoNiShangPinAndCaiZhiCallBacks, _tempobj.transform.parent.gameObject, proDto);
                }
            }
            if (isNeedContinue)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    #endregion

    #region 轨造柜产品素材
    /// <summary>
    /// Applies a cabinet material (SuCai) in the edit view. The edit view builds the target and
    /// returns its GUID, which is sent to the models API when model data is missing.
    /// </summary>
    private static void CreateGuiZaoNiSuCai_EditSculptureFurredCeiling(Products proDto, GameObject curHitObj, Vector3 curHitPoint, string proID)
    {
        bool isCreateScene = CheckProDataIsCreate(proDto);
        string cg = EditSculptureFurredCeiling.Instance.CreateGuiZaoNiSuCai(proDto, curHitObj, curHitPoint);
        if (!isCreateScene)
        {
            CallGetProductModelsApi(cg, proDto.ID);
        }
    }
    /// <summary>
    /// Completes an edit-view cabinet material. The sub-texture is found as for products. From a
    /// marker model, the first makeup whose image URL contains "ping" supplies the IDs, the pattern
    /// image URL, the real size and the tiling. The material download is then started for the box's
    /// parent, and any miss ends as failed.
    /// </summary>
    private static void GetModelsEndCreateGuiZaoNiSuCai_EditSculptureFurredCeiling(string guid, Products proDto, bool isError)
    {
        if (!string.IsNullOrEmpty(guid) && !isError && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(guid))
        {
            GameObject _tempobj = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[guid];
            bool isNeedContinue = true;
            RoomProductSubTexture _tempRPST = null;
            foreach (RoomProductSubTexture item in ShareMethods.currentProgramData.roomProSubTexs)
            {
                if (guid.Contains(item.roomProductGUID) && guid.Contains(item.subName))
                {
                    _tempRPST = item;
                    break;
                }
            }
            if (_tempRPST != null)
            {
                ProductModelTextures _tempProductModelTexs = null;
                if (proDto.ModelList.Count > 0)
                {
                    ProductModels _tempProductModels = proDto.ModelList[0];
                    // Only a model whose length, weight and height are all 0 or less is searched
                    // for a makeup; any other model ends the placeholder as failed.
                    if (_tempProductModels.Length <= 0 && _tempProductModels.Weight <= 0 && _tempProductModels.Height <= 0)//用于特殊情况的标识
                    {
                        foreach (ProductModelTextures itemMakeProductModelTextures in _tempProductModels.ModelMakeUPList)
                        {
                            if (itemMakeProductModelTextures.ImageTextureUrl.ToLower().Contains("ping"))
                            {
                                _tempProductModelTexs = itemMakeProductModelTextures;
                                if (_tempProductModels.ID != null)
                                {
                                    _tempRPST.ModelID = (_tempProductModels.ID).ToString();
                                }
                                if (_tempProductModelTexs.ID != null)
                                {
                                    _tempRPST.MakeupID = (_tempProductModelTexs.ID).ToString();
                                }
                                _tempRPST.GuiZaoNiTuAnImageURL = itemMakeProductModelTextures.WrapperUrl;
                                // The longer side of the makeup is scaled from 1000 by its aspect
                                // ratio and the shorter side stays 1000. A 2000 × 1000 makeup
                                // gives 2000 × 1000, so realSize is "2000_1000_0". A 500 × 1000
                                // makeup gives 1000 × 2000.
                                float _tempRealW = 1000;
                                float _tempRealH = 1000;
                                if (_tempProductModelTexs.Width > _tempProductModelTexs.Height)
                                {
                                    double _bili = _tempProductModelTexs.Width / _tempProductModelTexs.Height;
                                    _tempRealW = _tempRealW * (float)_bili;
                                }
                                else
                                {
                                    double _bili = _tempProductModelTexs.Height / _tempProductModelTexs.Width;
                                    _tempRealH = _tempRealH * (float)_bili;
                                }
                                _tempRPST.realSize = _tempRealW + "_" + _tempRealH + "_" + 0;

                                // Tiling is 1000 divided by each real side, so the 2000 × 1000
                                // example tiles 0.5 across and 1 down.
                                float _tempTileX = 1000 / _tempRealW;
                                float _tempTileY = 1000 / _tempRealH;
                                _tempRPST.TexTilingX = _tempTileX;
                                _tempRPST.TexTilingY = _tempTileY;
                                break;
                            }
                        }
                    }
                }
                if (_tempProductModelTexs != null)
                {
                    isNeedContinue = false;
                    if (!ShareMethods.currentProgramData.roomProSubTexs.Contains(_tempRPST))
                    {
                        ShareMethods.currentProgramData.roomProSubTexs.Add(_tempRPST);
                    }
                    // The sub-texture record is passed with the product, and the box's parent
                    // receives the result through the edit view's callback.
                    DownloadManage.downloadManage.DownloadGuiZaoNiSuCai(proDto, null, EditSculptureFurredCeiling.Instance.myDownloadGuiZaoNiSuCaiCallBack, _tempobj.transform.parent.gameObject, _tempRPST, false);
                }
            }
            if (isNeedContinue)
            {
                DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
            }
        }
        else
        {
            DownloadAndCreateAssect.downloadAndCreateAssect.downloadAssetEnd(proDto, null, true, guid);
        }
    }
    #endregion

    /// <summary>
    /// Sends the models request for one product and keeps the context the callbacks need. The
    /// target GUID, product ID, drag-end type and optional created-object names are serialized to
    /// JSON and passed as the request's user-info string, which the service hands back to the
    /// success or fail callback.
    /// </summary>
    private static void CallGetProductModelsApi(string guidStr, string proIDStr, WallPaperDragEndType wallPaperDragEndType = WallPaperDragEndType.Null,
        List<string> createdGObjNames = null)
    {
        CallModelAPIUserInfo _tempB = new CallModelAPIUserInfo();
        _tempB.GUIDStr = guidStr;
        _tempB.proIDStr = proIDStr;
        _tempB.wallPaperDragEndType = wallPaperDragEndType;
        if (createdGObjNames != null)
        {
            _tempB.createdGObjNames = createdGObjNames;
        }
        // Packing the context into the user-info string lets the static callbacks work without
        // shared state, even with several requests pending at once.
        string _userInfoStr = JsonConvert.SerializeObject(_tempB);
        _tempB = null;

        // The service accepts a list of IDs, but each request here carries exactly one, the
        // dropped product. The customer ID comes from ZFTools.
        List<string> proIDList = new List<string>();
        proIDList.Add(proIDStr);
        UnityToService.unityToService.personGetProductModelsService(proIDList, ZFTools.GetCustomerID(),
           GetProductModelsSuccessCallback, GetProductModelsFailCallback, _userInfoStr);
    }
    /// <summary>
    /// Handles the models response. It stores the returned models locally when present, flags an
    /// error on a failed operation or an empty model list, and advances the mobile guide when its
    /// OK panel is showing. It then reloads the product and routes to the GetModelsEnd handler for
    /// its sort, passing the error flag.
    /// </summary>
    private static void GetProductModelsSuccessCallback(string str, string userInfoStr = "")
    {
        // The context is rebuilt from the user-info JSON. Unlike the fail path, a null result is
        // not checked here before _tempB is used.
        CallModelAPIUserInfo _tempB = JsonConvert.DeserializeObject<CallModelAPIUserInfo>(userInfoStr);

        bool isError = false;

        //解析数据
        GetProductDetailsResponseData _temp = JsonConvert.DeserializeObject<GetProductDetailsResponseData>(str);
        // Only the first product in the result is read; its models are written to the local
        // database under that product's ID, so the reload below finds them.
        if (_temp.IsOperationSuccess)
        {
            List<ServiceResponseProductModelData> _dataList = null;
            if (_temp.Result.Products != null && _temp.Result.Products.Count > 0)
            {
                _dataList = _temp.Result.Products[0].Models;
            }
            if (_dataList != null && _dataList.Count > 0)
            {
                PCDatabase.pcDatabase.insertProductModelByModelsData(_dataList, _temp.Result.Products[0].ID, false);
            }
            else
            {
                isError = true;
                string _tempStr = "C4003: 2维里该产品数据返回的模型数组为空";
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS(_tempStr, 0);
                sendLogToServer("GetProductModels2DSuccessCallback", _tempStr + str);
            }
            // When the mobile guide is running and its OK panel is visible, a successful response
            // (even one with no models) moves the guide to its congratulation panel and ends it.
            if (MobileGuid.IsMobileGuid && MobileGuid.mobileguid.OK.activeSelf)
            {
                MobileGuid.mobileguid.OK.SetActive(false);
                MobileGuid.mobileguid.Congratulation.SetActive(true);
                CUserInterface.fnEndFitmentGuide();
            }
        }
        else
        {
            isError = true;
            string _tempStr = "C4002: 产品模型API数据返回错误";
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(_tempStr, 0);
            sendLogToServer("GetProductModels2DSuccessCallback", _tempStr + str);
        }

        // The product is fetched again after the insert, so the handlers see the newly stored
        // ModelList.
        Products proDto = CSencesController.Instance.fnGetProducts(_tempB.proIDStr, null, null);
        // The edit-view state is read again when the response arrives, so routing follows the view
        // at that moment, not at drop time.
        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultGuiZaoNiChanPin:
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultGuiZaoNiSuCai:
                    GetModelsEndCreateGuiZaoNiSuCai_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultGuiZaoNiCaiZhi:
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, isError);
                    break;
                default:
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, isError);
                    break;
            }
        }
        else
        {

            // This table mirrors DragEnd's, with two extra cases: outside the edit view,
            // GuiZaoNiSuCai and GuiZaoNiCaiZhi responses still go to the edit-view handlers.
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultMenID:
                    GetModelsEndCreateDoor(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defultYangTai:
                case ProduceSortList.defaultChuangID:
                case ProduceSortList.defaultLuoDiChuangID:
                    GetModelsEndCreateWin(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultWallHole:
                    GetModelsEndCreateHole(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultQiangZhuanID://墙砖
                case ProduceSortList.defaultQiangZhiID://墙纸
                case ProduceSortList.defaultZhengQiang://整墙
                    GetModelsEndCreateWallPaper(_tempB.GUIDStr, proDto, _tempB.wallPaperDragEndType, _tempB.createdGObjNames, isError);
                    break;
                case ProduceSortList.defaultTiJiaoXian://踢脚线
                case ProduceSortList.defaultDingXian://顶线
                    GetModelsEndCreateTiJiaoXianOrDingXian(_tempB.GUIDStr, proDto, _tempB.createdGObjNames, isError);
                    break;
                case ProduceSortList.defaultDiBanID://地板
                case ProduceSortList.defaultDiZhuanID://地砖
                    GetModelsEndCreateDiBanDiZhuan(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultTianHuaBanID://天花板 (天花板暂时没有此功能)
                    break;
                case ProduceSortList.defaultPinHua://4品花
                case ProduceSortList.defaultCommon://5灯具
                case ProduceSortList.defaultBedID://9床
                case ProduceSortList.defaultShiPinID://10时品
                case ProduceSortList.defaultDiTanID://18地毯
                case ProduceSortList.defaultHuanRaoZhuo://19环绕桌
                case ProduceSortList.defaultHuanRaoYi://20环绕椅
                    GetModelsEndCreateProduct(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultBoDaXian:
                    GetModelsEndCreateBoDaXian(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultYaoXian:
                    GetModelsEndCreateYaoXian(_tempB.GUIDStr, proDto, _tempB.createdGObjNames, isError);
                    break;
                case ProduceSortList.defaultDingQi://顶棋
                case ProduceSortList.defaultKouBan://扣板
                    GetModelsEndDingQiOrKouBan(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultGuiZaoNiChanPin://轨造柜
                    GetModelsEndCreateGuiZaoNiChanPin(_tempB.GUIDStr, proDto, _tempB.createdGObjNames, isError);
                    break;
                case ProduceSortList.defaultGuiZaoNiSuCai://轨造柜素材
                    GetModelsEndCreateGuiZaoNiSuCai_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, isError);
                    break;
                case ProduceSortList.defaultGuiZaoNiCaiZhi://轨造柜产品材质
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, isError);
                    break;
                default:
                    GetModelsEndCreateProduct(_tempB.GUIDStr, proDto, isError);
                    break;
            }
        }
    }
    /// <summary>
    /// Handles a failed models request. It shows an error toast and sends a log to the server, then
    /// rebuilds the context. When the context is present, it routes to the same handler table as
    /// the success path with the error flag set, so placeholders and pending records are ended.
    /// </summary>
    private static void GetProductModelsFailCallback(string str, string userInfoStr = "")
    {
        ShareMethods.shareMethods.AddLogStrMessage("GetProductModelsFailCallback 1");
        string _tempStr = "C4001: 产品模型API调取错误";
        CSencesController.Instance.fnNewAlertCommonToast3DToIOS(_tempStr, 0);

        // The log is sent before the context is parsed, so a failure is reported to the server
        // even when no handler can be reached.
        SendLogToServerRequest _temp = SendLogToServerRequest.CreateRequest("GetProductModels2DFailCallback");
        _temp.Parameters = _tempStr + str;

        //发送日志给服务器
        UnityToService.unityToService.SendLogToServer(_temp,
            SendLogToServerSuccessCallback, SendLogToServerFailCallback, "");

        // A user-info string that deserializes to null stops here after the toast and log, leaving
        // any placeholders in place.
        CallModelAPIUserInfo _tempB = JsonConvert.DeserializeObject<CallModelAPIUserInfo>(userInfoStr);
        ShareMethods.shareMethods.AddLogStrMessage("GetProductModelsFailCallback 2");
        if (_tempB == null)
        {
            return;
        }

        // The product is fetched again only to read its sort for routing; every handler below is
        // called with error set to true.
        Products proDto = CSencesController.Instance.fnGetProducts(_tempB.proIDStr, null, null);

        ShareMethods.shareMethods.AddLogStrMessage("GetProductModelsFailCallback 3");

        if (EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultGuiZaoNiChanPin:
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultGuiZaoNiSuCai:
                    GetModelsEndCreateGuiZaoNiSuCai_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultGuiZaoNiCaiZhi:
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, true);
                    break;
                default:
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, true);
                    break;
            }
        }
        else
        {
            switch (proDto.proSort)
            {
                case ProduceSortList.defaultMenID:
                    GetModelsEndCreateDoor(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defultYangTai:
                case ProduceSortList.defaultChuangID:
                case ProduceSortList.defaultLuoDiChuangID:
                    GetModelsEndCreateWin(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultWallHole:
                    GetModelsEndCreateHole(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultQiangZhuanID://墙砖
                case ProduceSortList.defaultQiangZhiID://墙纸
                case ProduceSortList.defaultZhengQiang://整墙
                    // On failure the wall target type is passed through, so every batched wall
                    // face is ended.
                    GetModelsEndCreateWallPaper(_tempB.GUIDStr, proDto, _tempB.wallPaperDragEndType, _tempB.createdGObjNames, true);
                    break;
                case ProduceSortList.defaultTiJiaoXian://踢脚线
                case ProduceSortList.defaultDingXian://顶线
                    GetModelsEndCreateTiJiaoXianOrDingXian(_tempB.GUIDStr, proDto, _tempB.createdGObjNames, true);
                    break;
                case ProduceSortList.defaultDiBanID://地板
                case ProduceSortList.defaultDiZhuanID://地砖
                    GetModelsEndCreateDiBanDiZhuan(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultTianHuaBanID://天花板 (天花板暂时没有此功能)
                    break;
                case ProduceSortList.defaultPinHua://4品花
                case ProduceSortList.defaultCommon://5灯具
                case ProduceSortList.defaultBedID://9床
                case ProduceSortList.defaultShiPinID://10时品
                case ProduceSortList.defaultDiTanID://18地毯
                case ProduceSortList.defaultHuanRaoZhuo://19环绕桌
                case ProduceSortList.defaultHuanRaoYi://20环绕椅
                    GetModelsEndCreateProduct(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultBoDaXian:
                    GetModelsEndCreateBoDaXian(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultYaoXian:
                    GetModelsEndCreateYaoXian(_tempB.GUIDStr, proDto, _tempB.createdGObjNames, true);
                    break;
                case ProduceSortList.defaultDingQi://顶棋
                case ProduceSortList.defaultKouBan://扣板
                    GetModelsEndDingQiOrKouBan(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultGuiZaoNiChanPin://轨造柜
                    GetModelsEndCreateGuiZaoNiChanPin(_tempB.GUIDStr, proDto, _tempB.createdGObjNames, true);
                    break;
                case ProduceSortList.defaultGuiZaoNiSuCai://轨造柜素材
                    GetModelsEndCreateGuiZaoNiSuCai_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, true);
                    break;
                case ProduceSortList.defaultGuiZaoNiCaiZhi://轨造柜产品材质
                    GetModelsEndCreateGuiZaoNiShangPinAndCaiZhi_EditSculptureFurredCeiling(_tempB.GUIDStr, proDto, true);
                    break;
                default:
                    GetModelsEndCreateProduct(_tempB.GUIDStr, proDto, true);
                    break;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("GetProductModelsFailCallback end");
    }
    /// <summary>
    /// Sends a named log entry with its parameters to the server without waiting for the result.
    /// The success and failure callbacks below do nothing.
    /// </summary>
    private static void sendLogToServer(string MethodName, string Parameters)
    {
        SendLogToServerRequest _tempLog = SendLogToServerRequest.CreateRequest(MethodName);
        _tempLog.Parameters = Parameters;

        //发送日志给服务器
        UnityToService.unityToService.SendLogToServer(_tempLog,
            SendLogToServerSuccessCallback, SendLogToServerFailCallback, "");
    }
    /// <summary>
    /// Both log callbacks ignore the response, so a failed log upload has no effect on placement.
    /// </summary>
    private static void SendLogToServerSuccessCallback(string callBackStr, string userInfoStr = "")
    {

    }
    private static void SendLogToServerFailCallback(string callBackStr, string userInfoStr = "")
    {

    }
}
