/*
 * Builds the 3D scene object for a room product once its model download finishes, and keeps
 * products attached to a column (ZhuZi) in step when that column is scaled, moved or rotated.
 * createProductGobjIn3D acts only when waitingLoadDic maps waitingGUID to this product and a
 * loading placeholder exists for that GUID. It then instantiates the object in one of three ways:
 * the PinHua path, the GuiZaoNi template, or a model cached in loaderObjectDic. After that it
 * scales, positions, textures, groups and mirrors the object, then removes the placeholders and
 * counts the load. The two MoveProDtoObjWithScaleZhuZi overloads work as a pair: the ref-list one
 * detaches and records the attached products, and the list one restores them, so both must receive
 * the same three lists in that order. Shared state includes waitingLoadDic, _3DLoadingBoxDic,
 * loadingBoxs and the ShareMethods load counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public partial class DownloadAndCreateAssect : MonoBehaviour {
    ////在3D场景中制作所要的产品 房间产品数据 是否出错 等待加载的GUID
    public IEnumerator createProductGobjIn3D
        (Products proDto, RoomProductDto _croomProDto, bool isError, string waitingGUID) 
    {
        if (proDto != null) { ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D begin proDto = " + proDto.ID, false); }
        else { ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D begin proDto = null", false); }
        ////正在下载这些3D模型
        ChangeGroupDownloadProIDs(proDto.ID);
        // A snapshot of waitingLoadDic, so the membership test and the ID comparison use the state
        // at entry even though this coroutine removes entries from the live dictionary before it
        // yields.
        Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
        ////对于3D模型
        string key_3D = waitingGUID;
        ////3D场景
        if (temp.ContainsKey(key_3D))
        {
            // waitingGUID is "<roomProductGUID>_<suffix>", and only the part before the first
            // underscore is used as the key. For example, "abc_1" gives "abc". That key indexes
            // _3DLoadingBoxDic, the room product data and the "_3D" object name.
            string key = key_3D.Split('_')[0];
            // Building happens only if the waiting entry belongs to this product and a 3D loading
            // placeholder exists. Otherwise the method goes straight to the final mesh-list
            // refresh, and downloadAssetEnd is not called on this path.
            if (temp[key_3D] == proDto.ID && _3DLoadingBoxDic.ContainsKey(key)) 
            {
                // The room data is looked up again by key. The _croomProDto parameter is only used
                // for the PinHua check and for the sub-texture call on the GuiZaoNi product path.
                RoomProductDto _roomProDto = ShareMethods.GetProductDataByGUID(key);
                if (_roomProDto != null)
                {
                    // Removing the live entry before the first yield means a later call for the
                    // same waitingGUID copies a dictionary without it and builds nothing a second
                    // time.
                    waitingLoadDic.Remove(key_3D);
                    // The placeholder is notified here. It is kept in _3DBox so the GuiZaoNi path
                    // can destroy it directly, while the other paths rely on
                    // _3DLoadingBoxDic.Destroy(key) further down.
                    GameObject _3DBox = _3DLoadingBoxDic[key]; _3DLoadingBoxDic[key].AfterDownloaded();
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn3D = " + key, false);
                    GameObject _3DGObj = null;
                    // An object named "<key>_3D" that already exists is reused (see the else
                    // branch below), so only the grouping, mirroring, hiding and cleanup steps run
                    // for it.
                    if (ShareMethods.GetProduct3DGObj(key + "_3D") == null)
                    {
                        if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(_croomProDto))
                        {
                            _3DGObj = createPinHuaGobjIn3D(_roomProDto, proDto);
                        }
                        else if(proDto.proSort == ProduceSortList.defaultGuiZaoNiSuCai || proDto.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D guizaoni", false);
                            // GuiZaoNi items are built from a shared template prefab, not from a
                            // downloaded model, and are sized purely from originalSize and
                            // realSize.
                            _3DGObj = Instantiate(GlobalObject.GuiZaoNiSuCai);
                            ShareMethods.ModificationObjCollider(_3DGObj, proDto.isMiniVersion);
                            FurnitureInfo3D _furInfo3D = _3DGObj.GetComponentInChildren<FurnitureInfo3D>();
                            if (_furInfo3D != null)
                            {
                                _furInfo3D.myType = 0;
                                _furInfo3D.myProGUID = key;
                                _furInfo3D.myProSort = proDto.proSort;
                                _furInfo3D.furniture = _3DGObj;
                                _furInfo3D.dtoParms = proDto;
                                // A wall GUID of five characters or fewer is treated as "no parent
                                // wall".
                                if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5)
                                {
                                    RoomWallDto _roomWallDto = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                                    _furInfo3D.parentWall = ShareMethods.GetWallGObj(_roomWallDto);
                                }

                                Model3DLayer.setModel3DDefaultLayer(_3DGObj, true);
                                // The template must have child 0 holding a "Furniture_XNT" child
                                // and a "Furniture01" descendant. Each of these gets the default
                                // layer and the "Furniture" tag, just like the root.
                                GameObject subObj = _3DGObj.transform.GetChild(0).gameObject;
                                GameObject xnt = subObj.transform.Find("Furniture_XNT").transform.gameObject;
                                _3DGObj.tag = "Furniture";
                                Model3DLayer.setModel3DDefaultLayer(subObj, true);
                                subObj.tag = "Furniture";
                                Model3DLayer.setModel3DDefaultLayer(xnt, true);
                                xnt.tag = "Furniture";
                                // originalSize is "X_Y_Z". Each component is divided by 1000 to
                                // give the base mesh scale, so "1200_600_2400" becomes (1.2, 0.6,
                                // 2.4) on both Furniture01 and Furniture_XNT.
                                string[] _originalSize = _roomProDto.originalSize.Split('_');
                                float originalScaleX = float.Parse(_originalSize[0]) / 1000;
                                float originalScaleY = float.Parse(_originalSize[1]) / 1000;
                                float originalScaleZ = float.Parse(_originalSize[2]) / 1000;
                                GameObject fO1 = ShareMethods.GetSubGameObjectBySubName(_3DGObj.transform.GetChild(0).gameObject, "Furniture01");
                                fO1.transform.localScale = new Vector3(originalScaleX, originalScaleY, originalScaleZ);
                                xnt.transform.localScale = new Vector3(originalScaleX, originalScaleY, originalScaleZ);
                                string[] _realSize = _roomProDto.realSize.Split('_');
                                float realSizeL = float.Parse(_realSize[0]);
                                float realSizeW = float.Parse(_realSize[1]);
                                float realSizeH = float.Parse(_realSize[2]);
                                // realSize is "L_W_H", and Y is paired with index 2 while Z is
                                // paired with index 1. For example, original "1200_600_2400" and
                                // real "2400_600_1200" give child 0 a scale of (2, 0.5, 1).
                                float scaleX = realSizeL / float.Parse(_originalSize[0]);
                                float scaleY = realSizeH / float.Parse(_originalSize[2]);
                                float scaleZ = realSizeW / float.Parse(_originalSize[1]);
                                _3DGObj.transform.GetChild(0).localScale = new Vector3(scaleX, scaleY, scaleZ);
                                if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5)
                                {
                                    RoomWallDto _roomWallDto = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                                    if (_roomWallDto != null)
                                    {
                                        _furInfo3D.parentWall = ShareMethods.GetWallGObj(_roomWallDto);
                                    }
                                }
                                // The "_3D" suffix in the name is how GetProduct3DGObj(key +
                                // "_3D") finds this object on later calls.
                                _3DGObj.name = _roomProDto.gUID + "_3D";
                                // The product variant renames Furniture01 to FurnitureDefault and
                                // generates a mesh fitted to its wall, then applies the
                                // sub-textures from _croomProDto.
                                if (proDto.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
                                {
                                    RoomWallDto _roomWallDto = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                                    fO1.name = "FurnitureDefault";
                                    ShareMethods.shareMethods.createGuiZaoNiShangPinMesh(_roomWallDto, _roomProDto, _3DGObj);
                                    EditSculptureFurredCeiling.Instance.create3DGObjSubTex(_croomProDto, _3DGObj, true);
                                }
                                // Mini versions get their textures at once. Otherwise the texture
                                // download starts as a separate coroutine and is not awaited,
                                // unlike the awaited download on the model path.
                                if (proDto.isMiniVersion)
                                {
                                    CHouse3D_DragObject.current.SetMiniVersion3DProTexture(_3DGObj, proDto);
                                }
                                else
                                {
                                    StartCoroutine(CHouse3D_DragObject.current.DownLoadTexture(_3DGObj, proDto));
                                }
                                string[] coordinate = _roomProDto.coordinate.Split('_');
                                // coordinate is "x_z" and marginFloor is the height, all divided
                                // by ShareMethods.exceptNum. The column helpers multiply by the
                                // same factor when they write coordinate back.
                                Vector3 _newV3 = new Vector3(float.Parse(coordinate[0]) / ShareMethods.exceptNum, (float)_roomProDto.marginFloor / ShareMethods.exceptNum, float.Parse(coordinate[1]) / ShareMethods.exceptNum);
                                // The position is applied after a one-frame yield, so it takes
                                // effect in a later frame than the instantiation.
                                yield return 0;
                                _3DGObj.transform.localPosition = _newV3;
                                ////单独为了挂线脚存的一个角度值
                                if (proDto.proSort == ProduceSortList.defaultGuiZaoNiSuCai) 
                                {
                                    // GuiZaoNiAngel turns child 0 about its local Z axis. It is
                                    // applied before Set3DGObjPointAndRotation runs.
                                    double _angel = _roomProDto.GuiZaoNiAngel;
                                    _3DGObj.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, (float)_angel);
                                }
                                Set3DGObjPointAndRotation(proDto, _roomProDto, _3DGObj, false);
                                _3DGObj.transform.parent = GlobalObject.furniturePanel.transform;

                                // The object is parented under furniturePanel before layering, so
                                // the wall-based layer pass can include it. Only this path
                                // destroys the placeholder here.
                                ShareMethods.shareMethods.setGuiZaoNiLayerByWallGUID(_roomProDto.wallGUID);
                                if (_3DBox != null) { GameObject.Destroy(_3DBox); }
                            }
                        }
                        else
                        {
                            ////i.e /Resources/ProductObject/11083_1.u3d1
                            string url = proDto.ModelList[0].U3DFileUrl;
                            // The model must already be cached in loaderObjectDic under its URL.
                            // If it is not, _3DGObj stays null and every later step that needs it
                            // is skipped, but the placeholders are still destroyed and the load
                            // counter still rises.
                            if (url != null && url.Length > 0 && ShareMethods.shareMethods.loaderObjectDic.ContainsKey(url))
                            {
                                ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj", false);
                                _3DGObj = Instantiate(ShareMethods.shareMethods.loaderObjectDic[url]) as GameObject;
                                ShareMethods.setModeTag(_3DGObj);
                                ShareMethods.ModificationObjCollider(_3DGObj, proDto.isMiniVersion);
                                FurnitureInfo3D _furInfo3D = _3DGObj.GetComponentInChildren<FurnitureInfo3D>();
                                _furInfo3D.myType = 0;
                                _furInfo3D.myProGUID = key;
                                _furInfo3D.myProSort = proDto.proSort;
                                _furInfo3D.furniture = _3DGObj;
                                _furInfo3D.dtoParms = proDto;
                                if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5)
                                {
                                    RoomWallDto _roomWallDto = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                                    _furInfo3D.parentWall = ShareMethods.GetWallGObj(_roomWallDto);
                                }

                                ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj2", false);
                                // The name is set before positioning so that lookups by "<key>_3D"
                                // work from this point on.
                                _3DGObj.name = key + "_3D";
                                string[] coordinate = _roomProDto.coordinate.Split('_');
                                Vector3 _newV3 = new Vector3(float.Parse(coordinate[0]) / ShareMethods.exceptNum, (float)_roomProDto.marginFloor / ShareMethods.exceptNum, float.Parse(coordinate[1]) / ShareMethods.exceptNum);
                                _3DGObj.transform.localPosition = _newV3;
                                // Carpets are pinned at a height of 0.003. Every other product
                                // gets its height from marginFloor again, the same value already
                                // set from coordinate above.
                                if (proDto.proSort == ProduceSortList.defaultDiTanID)
                                {
                                    _3DGObj.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x, 0.003f, _3DGObj.transform.localPosition.z);
                                }
                                else
                                {
                                    _3DGObj.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x, (float)_roomProDto.marginFloor / ShareMethods.exceptNum, _3DGObj.transform.localPosition.z);
                                }
                                ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj3", false);
                                _3DGObj.transform.parent = GlobalObject.furniturePanel.transform;

                                string[] originalSize = _roomProDto.originalSize.Split('_');
                                string[] realSize = _roomProDto.realSize.Split('_');
                                // The ratio is realSize over originalSize for each axis. Y and Z
                                // fall back to 1 when the original component is the string "0".
                                // For example, original "800_0_900" and real "1600_0_900" give (2,
                                // 1, 1).
                                float scaleX = float.Parse(realSize[0]) / float.Parse(originalSize[0]);
                                float scaleY = 1f; if (originalSize[2] != "0") { scaleY = float.Parse(realSize[2]) / float.Parse(originalSize[2]); }
                                float scaleZ = 1f; if (originalSize[1] != "0") { scaleZ = float.Parse(realSize[1]) / float.Parse(originalSize[1]); }
                                // Products on a real wall (a non-empty GUID not containing
                                // "_3DFloor") are scaled at the root. Category 7333 is reset to 1
                                // here and rescaled below. Everything else is scaled on child 0.
                                if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 0 && !_roomProDto.wallGUID.Contains("_3DFloor"))
                                {
                                    _3DGObj.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
                                }
                                else if (_roomProDto.categoryID == 7333)
                                {
                                    _3DGObj.transform.localScale = new Vector3(1, 1, 1);
                                }
                                else
                                {
                                    _3DGObj.transform.GetChild(0).localScale = new Vector3(scaleX, scaleY, scaleZ);
                                }
                                ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj4", false);
                                ////设定产品的坐标值
                                Set3DGObjPointAndRotation(proDto, _roomProDto, _3DGObj, true);

                                ////  加载 饰框画要额外处理的入户门
                                #region 饰框画 加载入户门 饰框画要单独处理缩放 
                                if (_roomProDto.categoryID == 7333)
                                {
                                    float _sy = float.Parse(realSize[2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[2]);
                                    // (y + 0.1) % 180 < 5 picks rotations near 0 or 180. For
                                    // example, y = 180 gives 0.1, and those rotations use X/Z
                                    // against original X/Z. Rotations such as 90 (90.1) or 178
                                    // (178.1) swap the original width and length.
                                    if (Mathf.Abs((_3DGObj.transform.GetChild(0).localEulerAngles.y + 0.1f) % 180) < 5)
                                    {
                                        _3DGObj.transform.localScale = new Vector3(float.Parse(realSize[0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[0])
                                            , _sy
                                            , float.Parse(realSize[1]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[1]));
                                    }
                                    else
                                    {
                                        _3DGObj.transform.localScale = new Vector3(float.Parse(realSize[0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[1])
                                            , _sy
                                            , float.Parse(realSize[1]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(originalSize[0]));
                                    }
                                }
                                ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj5", false);
                                #endregion
                                ////如果原始大小和实际大小一致则需要矫正一次造型墙大小
                                if (_roomProDto.checkIsModelingWall() && _roomProDto.originalSize == _roomProDto.realSize)
                                {
                                    SetMyZaoXingQiangSize(_roomProDto, _3DGObj);
                                }
                                ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj6", false);

                                #region 更新3DProDto的贴图
                                if (_3DGObj != null)
                                {
                                    ////造型墙和吊顶 默认都是白色
                                    if ((proDto.proSort == ProduceSortList.defaultZaoXinQiang && proDto.CategoryID == 22290) || (proDto.proSort == ProduceSortList.defaultDiaoDing && proDto.CategoryID == 22300))
                                    {
                                        createGuiZaoNiZaoXingQiangOrDiaoDing(proDto, _roomProDto, _3DGObj);
                                        ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj7", false);
                                    }
                                    else
                                    {
                                        if (proDto.isMiniVersion)
                                        {
                                            CHouse3D_DragObject.current.SetMiniVersion3DProTexture(_3DGObj, proDto);
                                        }
                                        else
                                        {
                                            // On this path the texture download is awaited, so the
                                            // model swap below runs after the textures are
                                            // applied.
                                            yield return CHouse3D_DragObject.current.DownLoadTexture(_3DGObj, proDto);
                                        }
                                        ////修改模型
                                        if (proDto.ModelList != null && proDto.ModelList.Count > 0 && proDto.ModelList[0].ModelMakeUPList != null && proDto.ModelList[0].ModelMakeUPList.Count > 0)
                                        {
                                            // If the saved model or makeup differs from the
                                            // product's first model or first makeup, the object is
                                            // switched to the saved pair. productPriceID must
                                            // parse as an int.
                                            if ((_roomProDto.ModelID != proDto.ModelList[0].ID) || (_roomProDto.MakeupID != proDto.ModelList[0].ModelMakeUPList[0].ID))
                                            {
                                                yield return ChangeProduct.Instance.ChangeProductModelAndMakeUp(_roomProDto.ModelID, _roomProDto.MakeupID, int.Parse(_roomProDto.productPriceID), _3DGObj);
                                            }
                                        }
                                        ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj8", false);
                                        ////如果在3D场景下
                                        if (ShareMethods.is3D && proDto != null && !isError)
                                        {
                                            CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                                        }
                                        if (proDto.proSort == ProduceSortList.defaultShiGaoXian)
                                        {
                                            setShiGaoXian(_3DGObj, _roomProDto);
                                        }
                                    }
                                    ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D create _3DGObj9", false);
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        // This reuses the object built by an earlier call, so no second copy is
                        // instantiated.
                        _3DGObj = ShareMethods.GetProduct3DGObj(key + "_3D");
                    }
                    ////进行家装团模拟
                    if (_3DGObj != null)
                    {
                        HouseGroupProduct _ifProGroup = null;
                        HouseGroupProduct _ifOneProGroup = null;
                        // This asks whether the product belongs to a group. If it does, the object
                        // is placed under that group's 3D node, and the node is created on demand.
                        GroupController.Instance.GetProductInGroupAndLevel1Group(key, out _ifProGroup, out _ifOneProGroup);
                        if (_ifProGroup != null)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D cHouseGroup", false);
                            if (GroupController.Instance.getGroupNodeObjIn3D(_ifProGroup.GUID) == null) { GroupController.Instance.addGroupParentNodeIn3D(_ifProGroup);  }
                            RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(key);
                            // Setting transform.parent keeps the world transform, which changes
                            // localScale. That is why the scale is saved and restored, and why the
                            // position is recomputed in the group node's local space.
                            Vector3 _oldScale = _3DGObj.transform.localScale;
                            GameObject _parentObj = GroupController.Instance.getGroupNodeObjIn3D(_ifProGroup.GUID);
                            _3DGObj.transform.parent = _parentObj.transform;
                            string[] _coordinate = _proDto.coordinate.Split('_');
                            _3DGObj.transform.localPosition = new Vector3(float.Parse(_coordinate[0]) / ShareMethods.exceptNum, (float)_proDto.marginFloor / ShareMethods.exceptNum, float.Parse(_coordinate[1]) / ShareMethods.exceptNum);
                            _3DGObj.transform.localScale = _oldScale;
                            _3DGObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                            // Inside a group the rotation is zeroed and MirrorOverturn applies the
                            // flip. Ungrouped products use FurnitureMirrorImage instead.
                            ChangeProduct.Instance.MirrorOverturn(_roomProDto.FlipStatus, _3DGObj, true);
                        }
                        else
                        {
                            if(proDto.proSort == ProduceSortList.defaultGuiZaoNiSuCai || proDto.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
                            {
                                ////桂造柜不做镜像
                            }
                            else
                            {
                                ChangeProduct.Instance.FurnitureMirrorImage(_roomProDto.FlipStatus, _3DGObj, true, false);
                            }
                        }
                    }
                    // In HomeMode and 3D, the listed categories are moved to a layer that is not
                    // rendered, so they stay loaded but are hidden.
                    if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                    {
                        if (_roomProDto != null)
                        {
                            #region
                            if (ShareMethods.is3D && _3DGObj != null)
                            {
                                if ((_roomProDto.categoryID == 7333 || _roomProDto.categoryID == 3305 || _roomProDto.categoryID == 10110 || _roomProDto.categoryID == 7396 || _roomProDto.categoryID == 22390 || _roomProDto.categoryID == 22300)) 
                                {
                                    Model3DLayer.setModel3DLayerToNotRender(_3DGObj);
                                }
                            }
                            #endregion
                        }
                    }
                    // The cleanup runs whichever build path was taken, and even if no object was
                    // created. Each call therefore raises my3DProductTheCurrentLoad by exactly one
                    // and reports the new total.
                    _3DLoadingBoxDic.Destroy(key);
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createProductGobjIn3D Destroy = " + key, false);                    
                    ShareMethods.my3DProductTheCurrentLoad += 1;
                    CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);
                    loadingBoxs.Destroy(key);
                    // Beam and column child meshes whose names lack "_xnt" are tinted light grey
                    // (240/255 per channel). Each of these children must have a Renderer. Reading
                    // .material gives each one its own material instance.
                    if (proDto.proSort == ProduceSortList.defaultLiang || proDto.proSort == ProduceSortList.defaultZhuZi)
                    {
                        if (_3DGObj != null)
                        {
                            GameObject subObj = _3DGObj.transform.GetChild(0).gameObject;
                            for (int i = 0; i < subObj.transform.childCount; i++)
                            {
                                GameObject _xntObj = subObj.transform.GetChild(i).gameObject;
                                if (!_xntObj.name.ToLower().Contains("_xnt"))
                                {
                                    _xntObj.GetComponent<Renderer>().material.color = new Color(0.9411765f, 0.9411765f, 0.9411765f);
                                }
                            }
                        }
                    }
                    #region 柱子挂接宝贝 及 挂线
                    if (_3DGObj != null && proDto.proSort == ProduceSortList.defaultZhuZi)
                    {
                        // Child 0 is renamed "zhuzi_M" before the trims are attached to it. The
                        // trims are built with the default texture and changed later if the
                        // texture changes.
                        GameObject _subObj = _3DGObj.transform.GetChild(0).gameObject;
                        _subObj.name = "zhuzi_M";
                        ////默认带线脚 此处还没修改贴图 因此先创建 之后贴图有修改时再改
                        CreateTiJiaoXianAndDingXianByRoomProDto(_roomProDto, _subObj);
                        CreateYaoXianGObjToZhuZi(_roomProDto);
                    }
                    // A non-empty liangZhuTexProID replaces the beam or column surface with that
                    // product's material.
                    if (_roomProDto.liangZhuTexProID != null && _roomProDto.liangZhuTexProID.Length > 0 && _3DGObj != null)
                    {
                        createLiangZhuMeshTexture(proDto, _3DGObj, _roomProDto);
                    }
                    #endregion
                }
            }
        }
        else
        {
            // When waitingGUID is not waiting in this call's snapshot, the call is forwarded to
            // downloadAssetEnd with the GUID prefix, or with an empty string if waitingGUID is
            // null.
            string _guidTemp = string.Empty;
            if (waitingGUID != null) { _guidTemp = waitingGUID.Split('_')[0]; }
            downloadAssetEnd(proDto, null, isError, _guidTemp);
        }
        temp = null;
        // The model mesh list is refreshed at the end of each call, whichever branch ran.
        CHouse3D.cHouse3D.ShowModelMeshList();
        ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D end", false);
        yield return 0;
    }

    ////面辅料的贴图和网格制作
    public void createLiangZhuMeshTexture(Products proDto, GameObject _3DGObj, RoomProductDto _roomProDto) 
    {
        // All three inputs are required. Sorts other than beam and column leave the object
        // unchanged.
        if (proDto == null || _3DGObj == null || _roomProDto == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("createProductGobjIn3D liangzhu", false);
        if (proDto.proSort == ProduceSortList.defaultLiang) 
        {
            // The target is the first child under child 0 whose lower-cased name contains
            // "furniture01". If there is none, null is passed on.
            Products _tempProDto = CSencesController.Instance.fnGetProducts(_roomProDto.liangZhuTexProID);
            GameObject subObj = _3DGObj.transform.GetChild(0).gameObject;
            GameObject _xntObj = null;
            for (int i = 0; i < subObj.transform.childCount; i++) 
            {
                GameObject _tempObj = subObj.transform.GetChild(i).gameObject;
                if (_tempObj.name.ToLower().Contains("furniture01")) { _xntObj = _tempObj; break; }
            }
            // Beams accept either a DingQi product or a wallpaper-type product. Columns, below,
            // always use the wallpaper path.
            if (_tempProDto.proSort == ProduceSortList.defaultDingQi)
            {
                ModificationDingQi(_tempProDto, _xntObj, Vector3.zero);
            }
            else
            {
                ModificationWallPaperData(_tempProDto, _xntObj, Vector3.zero);
            }
        }
        else if (proDto.proSort == ProduceSortList.defaultZhuZi) 
        {
            Products _tempProDto = CSencesController.Instance.fnGetProducts(_roomProDto.liangZhuTexProID);
            GameObject subObj = _3DGObj.transform.GetChild(0).gameObject;
            GameObject _xntObj = null;
            for (int i = 0; i < subObj.transform.childCount; i++) 
            {
                GameObject _tempObj = subObj.transform.GetChild(i).gameObject;
                if (_tempObj.name.ToLower().Contains("furniture01")) { _xntObj = _tempObj; break; }
            }
            ModificationWallPaperData(_tempProDto, _xntObj, Vector3.zero);
        }
    }

    /// <summary>
    /// 将挂接在柱子上的宝贝临时挂到柱子模型下
    /// 并记录其原有的缩放和父节点
    /// </summary>
    public void MoveProDtoObjWithScaleZhuZi(RoomProductDto _product, GameObject _3dObj
        , ref List<Vector3> _proScaleVec, ref List<GameObject> _proDtoPart, ref List<GameObject> _proDtoOwn) 
    {
        // This scans every room product whose onZhuZiGUID equals this column's gUID. For each one
        // it records the scale, the original parent and the object at the same index in the three
        // lists, then reparents it under the column's child 0 so it follows the column's scaling.
        // The lists are appended to, not reset.
        if (_3dObj == null) { return; }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveProDtoObjWithScaleZhuZi", false);
        List<RoomProductDto> _proList = ShareMethods.currentProgramData.RoomProductDtoList;
        ////minus
        foreach (RoomProductDto _proDto in _proList)
        {
            ////其他挂在柱子上的产品
            if (_proDto != null && _proDto.onZhuZiGUID == _product.gUID)
            {
                GameObject _proDto3d = ShareMethods.GetProduct3DGObj(_proDto.gUID);
                if (_proDto3d != null && _3dObj.transform.GetChild(0) != null)
                {
                    // The three lists must stay index-aligned, because the restoring overload
                    // pairs them purely by position.
                    _proScaleVec.Add(_proDto3d.transform.localScale);
                    _proDtoPart.Add(_proDto3d.transform.parent.gameObject);
                    _proDtoOwn.Add(_proDto3d);
                    _proDto3d.transform.parent = _3dObj.transform.GetChild(0).gameObject.transform;
                    // The attached product takes the column's room so both stay in the same room.
                    _proDto.RoomDtoGuid = _product.RoomDtoGuid;
                }
            }
        }
    }

    /// <summary>
    /// 重新缩放柱子模型 将挂接的宝贝移回来
    /// </summary>
    public void MoveProDtoObjWithScaleZhuZi(List<Vector3> _proScaleVec, List<GameObject> _proDtoPart, List<GameObject> _proDtoOwn) 
    {
        // This undoes the ref-list overload. Each object goes back to its recorded parent with its
        // recorded local scale. Its coordinate is then rewritten as "x_z" from its new local X/Z
        // multiplied by exceptNum, for example local (1.5, 0, 2) with a factor f gives "1.5f_2f".
        // The lists are cleared so they can be reused.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveProDtoObjWithScaleZhuZi", false);
        if (_proScaleVec != null && _proDtoPart != null && _proDtoOwn != null)
        {
            ////plus
            for (int i = 0; i < _proDtoOwn.Count; i++)
            {
                _proDtoOwn[i].transform.parent = _proDtoPart[i].transform;
                _proDtoOwn[i].transform.localScale = _proScaleVec[i];
                // The room product is found from the object name's prefix before the first
                // underscore, which matches the "<gUID>_3D" naming.
                RoomProductDto _proDto = ShareMethods.GetProductDataByGUID(_proDtoOwn[i].name.Split('_')[0]);
                _proDto.coordinate = _proDtoOwn[i].transform.localPosition.x * ShareMethods.exceptNum + "_" + _proDtoOwn[i].transform.localPosition.z * ShareMethods.exceptNum;
            }
            _proScaleVec.Clear();
            _proDtoPart.Clear();
            _proDtoOwn.Clear();
        }
    }

    /// <summary>
    /// 将挂接在柱子上的宝贝移动
    /// </summary>
    /// <param name="_product">_product</param>
    /// <param name="_3dObj">_3dObj</param>
    /// <param name="_moveOffset">_moveOffset</param>
    public void MoveProDtoObjOnZhuZi(RoomProductDto _product, GameObject _3dObj, Vector3 _moveOffset) 
    {
        // Each product attached to the column is shifted by the same world-space offset. Its
        // stored coordinate is then recomputed from the resulting local position, and its room is
        // synced to the column's room.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveProDtoObjOnZhuZi", false);
        ////移动
        List<RoomProductDto> _proList = ShareMethods.currentProgramData.RoomProductDtoList;
        foreach (RoomProductDto _proDto in _proList)
        {
            ////其他挂在柱子上的产品
            if (_proDto != null && _proDto.onZhuZiGUID == _product.gUID)
            {
                GameObject _proDto3d = ShareMethods.GetProduct3DGObj(_proDto.gUID);
                if (_proDto3d != null)
                {
                    _proDto3d.transform.position = _proDto3d.transform.position + _moveOffset;
                    _proDto.coordinate = _proDto3d.transform.localPosition.x * ShareMethods.exceptNum + "_" + _proDto3d.transform.localPosition.z * ShareMethods.exceptNum;
                    _proDto.RoomDtoGuid = _product.RoomDtoGuid;
                }
            }
        }
    }

    /// <summary>
    /// 将挂接在柱子上的宝贝旋转
    /// </summary>
    public void MoveProDtoObjWithRotateZhuZi(RoomProductDto _product, GameObject _3dObj, float _rotateOffset) 
    {
        // Attached products orbit the column's world position about the column's up axis by
        // _rotateOffset degrees. Both the new world Y angle and the new local X/Z coordinate are
        // stored.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveProDtoObjWithRotateZhuZi", false);
        List<RoomProductDto> _proList = ShareMethods.currentProgramData.RoomProductDtoList;
        foreach (RoomProductDto _proDto in _proList)
        {
            ////其他挂在柱子上的产品
            if (_proDto != null && _proDto.onZhuZiGUID == _product.gUID)
            {
                GameObject _proDto3d = ShareMethods.GetProduct3DGObj(_proDto.gUID);
                if (_proDto3d != null)
                {
                    _proDto3d.transform.RotateAround(_3dObj.transform.position, _3dObj.transform.up, _rotateOffset);
                    _proDto.angle = _proDto3d.transform.eulerAngles.y;
                    _proDto.RoomDtoGuid = _product.RoomDtoGuid;
                    _proDto.coordinate = _proDto3d.transform.localPosition.x * ShareMethods.exceptNum + "_" + _proDto3d.transform.localPosition.z * ShareMethods.exceptNum;
                }
            }
        }
    }

    /// <summary>
    /// 创建柱子上的线脚
    /// </summary>
    ////创建柱子上面的挂线脚
    public void CreateTiJiaoXianAndDingXianByRoomProDto(RoomProductDto _roomProDto, GameObject subObj) 
    {
        // Trim IDs are strings, and only values that parse to a positive int create a trim. The
        // trims are named "<gUID>_TiJiaoXian" and "<gUID>_DingXian", and the delete method finds
        // them by those names.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianByRoomProDto", false);
        int _tiJiaoID = 0;
        if (int.TryParse(_roomProDto.zhuZiTiJiaoXianID, out _tiJiaoID) && _tiJiaoID > 0)
        {
            Products _proParms = CSencesController.Instance.fnGetProducts(_roomProDto.zhuZiTiJiaoXianID);
            ////踢脚线
            CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(_roomProDto, _roomProDto.gUID + "_TiJiaoXian", subObj, _proParms, _roomProDto.zhuZiTiJiaoXianHeight, true, true);
        }
        int _dingXianId = 0;
        if (int.TryParse(_roomProDto.zhuZiDingXianID, out _dingXianId) && _dingXianId > 0)
        {
            Products _proParms = CSencesController.Instance.fnGetProducts(_roomProDto.zhuZiDingXianID);
            ////定线
            CHouse3D_DragObject.current.CreateTiJiaoXianAndDingXianGObjToZhuZi(_roomProDto, _roomProDto.gUID + "_DingXian", subObj, _proParms, _roomProDto.zhuZiDingXianHeight, true, true);
        }
    }

    /// <summary>
    /// 删除柱子上的线脚
    /// </summary>
    public void DeleteTiJiaoXianAndDingXianByRoomProDto(RoomProductDto _roomProDto) 
    {
        // This removes every child of the trim parents whose lower-cased name contains the
        // column's gUID. Object.Destroy takes effect at the end of the frame, so childCount and
        // the indices stay stable during the loop.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXianByRoomProDto", false);
        int _tiJiaoID = 0;
        if (int.TryParse(_roomProDto.zhuZiTiJiaoXianID, out _tiJiaoID) && _tiJiaoID > 0)
        {
            for (int i = 0; i < GlobalObject.tijiaoxianParent.transform.childCount; i++) 
            {
                if (GlobalObject.tijiaoxianParent.transform.GetChild(i) == null) { continue; }
                GameObject _tempObj = GlobalObject.tijiaoxianParent.transform.GetChild(i).gameObject;
                // The match is a substring test, so any child whose name includes this gUID is
                // removed, not only the two named trims.
                if (_tempObj != null && _tempObj.name.ToLower().Contains(_roomProDto.gUID.ToLower())) 
                {
                    GameObject.Destroy(_tempObj);
                }
            }
        }
        int _dingXianId = 0;
        if (int.TryParse(_roomProDto.zhuZiDingXianID, out _dingXianId) && _dingXianId > 0)
        {
            for (int i = 0; i < GlobalObject.dingxianParent.transform.childCount; i++)
            {
                if (GlobalObject.dingxianParent.transform.GetChild(i) == null) { continue; }
                GameObject _tempObj = GlobalObject.dingxianParent.transform.GetChild(i).gameObject;
                if (_tempObj != null && _tempObj.name.ToLower().Contains(_roomProDto.gUID.ToLower()))
                {
                    GameObject.Destroy(_tempObj);
                }
            }
        }
    }
    /// <summary>
    /// 删除摇线贴图 但产品还是存在
    /// </summary>
    public void DeleteYaoxianByRoomProDto(RoomProductDto _roomProDto, bool isClearDto = false, YaoXianDto _delYaoXian = null, bool create = false) 
    {
        // With _delYaoXian set, only that line and its wall texture object are destroyed, and the
        // entry is removed from the list. Otherwise every listed line is destroyed, and the list
        // is emptied only when isClearDto is true.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteYaoxianByRoomProDto", false);
        if (_delYaoXian != null) 
        {
            GameObject _proYaoXian = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, _delYaoXian.GUID);
            // DestroyImmediate removes objects at once. When create is true, the rebuild at the
            // end of this method then runs without the old objects still in the hierarchy.
            if (_proYaoXian != null) { DestroyImmediate(_proYaoXian); }
            GameObject _proYaoXianTex = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, _delYaoXian.WallTex.GUID);
            if (_proYaoXianTex != null) { DestroyImmediate(_proYaoXianTex); }
            _roomProDto.zhuZiYaoXianList.Remove(_delYaoXian);
        }
        else 
        {
            ////摇线
            foreach (YaoXianDto _yaoXian in _roomProDto.zhuZiYaoXianList)
            {
                if (_yaoXian != null)
                {
                    GameObject _proYaoXian = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, _yaoXian.GUID);
                    if (_proYaoXian != null) { DestroyImmediate(_proYaoXian); }
                    GameObject _proYaoXianTex = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, _yaoXian.WallTex.GUID);
                    if (_proYaoXianTex != null) { DestroyImmediate(_proYaoXianTex); }
                }
            }
            // If isClearDto is false, the entries stay in the list. A create=true call then
            // rebuilds the same lines from them.
            if (isClearDto) { _roomProDto.zhuZiYaoXianList.Clear(); }
        }
        if (create) 
        {
            ////创建柱子上的摇线
            CreateYaoXianGObjToZhuZi(_roomProDto);
        }
    }
}
