/*
 * Turns one downloaded product into its 2D plan widget and 3D model, as a coroutine that spreads
 * the work over several frames. It looks up the placement record by waitingGUID and only continues
 * if that GUID was in waitingLoadDic when the method started. Records marked deleted only get
 * their loading boxes cleared. Otherwise a texture widget is built from textureAssetDic, and a
 * model is cloned from loaderObjectDic at the 3D loading box's position. The 3D step raycasts for
 * the height of objects underneath or overhead, scales the model from the ratio of realSize to
 * originalSize, and moves both views under group nodes when the product belongs to a group. At the
 * end it clears the loading boxes, runs any pending wall-point check and refreshes the group
 * button state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Newtonsoft.Json;
using LitJson;
using System;
using DG.Tweening;
using Object = UnityEngine.Object;
using System.Linq;

/// <summary>
/// 图片下载专用,生成任务为单线程
/// </summary>
public partial class DownloadAndCreateAssect : MonoBehaviour {

    /// <summary>
    /// 复制家具模型
    /// </summary>
    public IEnumerator CreateProductGobj(Products proDto, string waitingGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj begin", false);
        // Snapshot of the waiting queue taken on entry. The membership test below reads this copy,
        // while Destroy(proGUID) is then called on the live waitingLoadDic. When proDto is null,
        // none of the work runs and only the closing log and CheckZuHeBtnShowOrHidden execute.
        Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
        if (proDto != null)
        {
            string proGUID = waitingGUID;

            // The record comes from waitingGUID, not from proDto. proDto supplies catalog data
            // (ModelList, CategoryID, proSort, isMiniVersion), and _roomProDto supplies placement
            // data (sizes, angle, coordinate, flip, wall and group links).
            RoomProductDto _roomProDto = ShareMethods.GetProductDataByGUID(waitingGUID);
            // Work happens only when the placement record exists and the GUID was queued at entry.
            // A GUID that has already been handled, or was never queued, produces no objects; the
            // coroutine just yields and logs.
            if (_roomProDto != null && temp.ContainsKey(waitingGUID))
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj _roomProDto!=null", false);

                // The GUID leaves the waiting queue and both loading-box dictionaries are told the
                // download is done before anything is built. The box objects are still read
                // afterwards: the 2D box gives the widget position and the 3D box gives the model
                // position.
                waitingLoadDic.Destroy(proGUID);
                _2DLoadingBoxDic.AfterDownload(proGUID);
                _3DLoadingBoxDic.AfterDownload(proGUID);
                // Holds the 2D object if one gets built. It stays null for wall products, for
                // categories that are created only in 3D, and when the plan texture is not cached.
                // Every later step that touches the 2D view (bedding resize, FurnitureInfo3D link,
                // position sync) checks it first.
                GameObject pro = null;
                string cFilpStatus = _roomProDto.FlipStatus;

                // A record with DeleteStatus 1 gets no 2D or 3D object. Only its loading boxes are
                // removed.
                if (_roomProDto.DeleteStatus == 1)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj _roomProDto.DeleteStatus == 1", false);
                    _2DLoadingBoxDic.Destroy(proGUID);
                    _3DLoadingBoxDic.Destroy(proGUID);
                    loadingBoxs.Destroy(proGUID);
                }
                else
                {
                    #region  加载家具到2D上
                    // The 2D plan view is built only for products not attached to a wall (empty
                    // wallGUID) whose category is not flagged as created only in 3D.
                    if (String.IsNullOrEmpty(_roomProDto.wallGUID) && !ShareMethods.shareMethods.isOnlyCreateIn3D(proDto.CategoryID))
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 2D", false);
                        string path = string.Empty;
                        // The plan image URL comes from the first model entry. With an empty
                        // ModelList the path stays empty, and the cache lookup below decides which
                        // branch runs.
                        if (proDto.ModelList.Count > 0)
                        {
                            path = proDto.ModelList[0].PlanformUrl;
                        }

                        GameObject _2DFurniture = null;
                        // The widget is built only when the plan texture is already in
                        // textureAssetDic. Otherwise the else branch rebuilds a 2D loading box so
                        // the product is shown as pending again.
                        if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(path))
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 2D 1111", false);
                            // An existing 2D object with this GUID under the Furniture tag is
                            // reused and reactivated. Otherwise a new child of houseParent is made
                            // from the _2DTopImage prefab. Either way its tag, name and unit scale
                            // are reset.
                            _2DFurniture = ShareMethods.GetProductGObj(_roomProDto.gUID, "Furniture");
                            if (_2DFurniture == null)
                            {
                                _2DFurniture = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D._2DTopImage);
                            }
                            else
                            {
                                _2DFurniture.SetActive(true);
                            }
                            pro = _2DFurniture;
                            _2DFurniture.tag = "Furniture";
                            _2DFurniture.name = _roomProDto.gUID;
                            _2DFurniture.transform.localScale = new Vector3(1, 1, 1);

                            GameObject _2DLoadingBox = null;
                            // The widget takes the placeholder box's position, so it appears where
                            // the box was. Without a box it keeps whatever position the reused or
                            // new object already had.
                            if (_2DLoadingBoxDic.ContainsKey(proGUID))
                            {
                                _2DLoadingBox = _2DLoadingBoxDic[proGUID];
                            }

                            if (_2DLoadingBox != null)
                            {
                                _2DFurniture.transform.localPosition = _2DLoadingBox.transform.localPosition;
                            }

                            // The z value is picked by sort: defaultDiTanID, then defaultShiPinID,
                            // and defaultJiaJu2DZNum for every other sort. The widget block
                            // further down may overwrite it.
                            if (proDto.proSort == ProduceSortList.defaultDiTanID)
                            {
                                _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultDiTan2DZNum);
                            }
                            else if (proDto.proSort == ProduceSortList.defaultShiPinID)
                            {
                                _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultShiPin2DZNum);
                            }
                            else
                            {
                                _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultJiaJu2DZNum);
                            }

                            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(path) && _2DFurniture != null && _2DFurniture.GetComponent<UITexture>() != null)
                            {
                                _2DFurniture.GetComponent<UITexture>().mainTexture = ShareMethods.searchDownLoadTexture(path);
                            }
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 2D 3333", false);
                            // realSize is a string of the form "width_length_height". Width and
                            // length are divided by furnitureScale and truncated to int. For
                            // example, "1800_2000_450" with a furnitureScale of 10 gives a widget
                            // of 180 by 200. An empty or null realSize leaves both at 0, so the
                            // widget and its collider get no area.
                            int width = 0;
                            int height = 0;
                            if (_roomProDto.realSize != null && _roomProDto.realSize.Length > 0)
                            {
                                string[] re_size = _roomProDto.realSize.Split('_');
                                width = (int)(float.Parse(re_size[0]) / ShareMethods.furnitureScale);
                                height = (int)(float.Parse(re_size[1]) / ShareMethods.furnitureScale);
                            }

                            // Sets the widget size and the NGUI depth by sort: defaultPinHua 9,
                            // defaultDiTanID 10, other sorts 11, Category_YINGSI within
                            // defaultShiPinID 12, and the rest of defaultShiPinID 13. A higher
                            // depth draws above a lower one. The branches also set the matching z
                            // layer.
                            if (_2DFurniture.GetComponent<UITexture>() != null && _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>() != null)
                            {
                                _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().width = width;
                                _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().height = height;

                                if (proDto.proSort == ProduceSortList.defaultPinHua)
                                {
                                    _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().depth = 9;
                                }
                                else if (proDto.proSort == ProduceSortList.defaultDiTanID)
                                {
                                    _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().depth = 10;
                                    _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultDiTan2DZNum);
                                }
                                else if (proDto.proSort == ProduceSortList.defaultShiPinID)
                                {
                                    if (proDto.CategoryID == (int)ProductCategoryIDList.Category_YINGSI)
                                    {
                                        _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().depth = 12;
                                        _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultShiPin2DZNum);
                                    }
                                    else
                                    {
                                        _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().depth = 13;
                                        _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultShiPin2DZNum);
                                    }
                                }
                                else
                                {
                                    _2DFurniture.GetComponent<UITexture>().GetComponent<UIWidget>().depth = 11;
                                    _2DFurniture.transform.localPosition = new Vector3(_2DFurniture.transform.localPosition.x, _2DFurniture.transform.localPosition.y, ShareMethods.defaultJiaJu2DZNum);
                                }
                            }

                            // The collider matches the widget size so clicks land on the visible
                            // rectangle. The z rotation comes from the stored angle in degrees.
                            _2DFurniture.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
                            _2DFurniture.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (float)_roomProDto.angle));
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 2D 4444", false);
                            // Applies the stored flip state to the 2D object. The two false flags
                            // select the 2D handling of this call.
                            ChangeProduct.Instance.FurnitureMirrorImage(cFilpStatus, _2DFurniture, false, false);
                            HouseGroupProduct groupProduct = null;
                            HouseGroupProduct groupProductLevel1 = null;
                            // If the product belongs to a group, the widget is moved under the
                            // group's 2D node, which is created on first use. Its position then
                            // comes from the record's coordinate ("x_y"), read in the group node's
                            // local space at default2DZNum. This replaces the position taken from
                            // the loading box and the z set by sort.
                            GroupController.Instance.GetProductInGroupAndLevel1Group(_roomProDto.gUID, out groupProduct, out groupProductLevel1);
                            if (groupProduct != null)
                            {
                                ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 2D 5555", false);
                                if (GroupController.Instance.getGroupNodeObjIn2D(groupProduct.GUID) == null)
                                {
                                    GroupController.Instance.addGroupParentObjIn2D(groupProduct);
                                }
                                GameObject groupObj = GroupController.Instance.getGroupNodeObjIn2D(groupProduct.GUID);
                                if (groupObj != null)
                                {
                                    _2DFurniture.transform.parent = groupObj.transform;
                                }

                                string[] coordinate2D = _roomProDto.coordinate.Split('_');
                                _2DFurniture.transform.localPosition = new Vector3(float.Parse(coordinate2D[0]), float.Parse(coordinate2D[1]), ShareMethods.default2DZNum);
                                _2DFurniture.transform.localEulerAngles = new Vector3(0, 0, (float)_roomProDto.angle);
                                _2DFurniture.transform.localScale = new Vector3(1, 1, 1);
                                // After reparenting, local rotation, scale and mirroring are set
                                // again so they are relative to the group node.
                                ChangeProduct.Instance.MirrorOverturn(_roomProDto.FlipStatus, _2DFurniture, false, false);
                            }
                        }
                        else
                        {
                            // The plan texture is not cached yet. The loading boxes for this GUID
                            // are cleared and a new 2D box is created with the flag true, and pro
                            // stays null. The 3D step below still runs only if _3DLoadingBoxDic
                            // holds a live box for this GUID after these calls.
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 2D 2222", false);
                            GameObject _2DLoadingBox = null;
                            if (_2DLoadingBoxDic.ContainsKey(proGUID))
                            {
                                _2DLoadingBox = _2DLoadingBoxDic[proGUID];
                            }
                            _2DLoadingBoxDic.Destroy(proGUID);
                            _3DLoadingBoxDic.Destroy(proGUID);
                            loadingBoxs.Destroy(proGUID);

                            CreateProLoadingBoxIn2D(_roomProDto, proDto, true);
                        }
                    }
                    #endregion

                    // All 3D work needs the 3D loading box, because it is the spawn position.
                    // beddingInBedWidth and beddingInBedLength start as this product's realSize
                    // and are replaced by the bed's size when the item is set onto a bed.
                    if (_3DLoadingBoxDic.ContainsKey(proGUID) && _3DLoadingBoxDic[proGUID] != null)
                    {
                        GameObject _3DBox = _3DLoadingBoxDic[proGUID];
                        string[] originalSize = _roomProDto.originalSize.Split('_');
                        string[] realSize = _roomProDto.realSize.Split('_');
                        float beddingInBedWidth = float.Parse(realSize[0]);
                        float beddingInBedLength = float.Parse(realSize[1]);
                        Vector3 _beddingPos = new Vector3(0, 0, 0);
                        bool isBeddingInBed = false;

                        #region 根据类别特殊处理方法
                        // A defaultShiPinID item still at floor level (marginFloor 0) looks for a
                        // surface below it. The ray starts at height 2.7 above the box's x and z
                        // and points down. The box's own collider is disabled first so the ray
                        // does not hit the placeholder.
                        if (proDto.proSort == ProduceSortList.defaultShiPinID && _roomProDto.marginFloor == 0)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 3Dshipin", false);
                            Vector3 rayOrigin = new Vector3(_3DBox.transform.position.x, 2.7f, _3DBox.transform.position.z);
                            if (_3DBox.GetComponent<BoxCollider>() != null)
                            {
                                _3DBox.GetComponent<BoxCollider>().enabled = false;
                            }
                            Ray ray = new Ray(rayOrigin, Vector3.down);
                            RaycastHit hit;
                            // Category 3175 checks every hit straight down. For each hit tagged
                            // Furniture, the owner GUID is the text before the first '_' in the
                            // grandparent's name, which matches the "GUID_3D" naming given to
                            // models below. marginFloor is set from the hit height times
                            // exceptNum. If the owner is a bed (Category_BED or 22400), the item
                            // is fitted onto it.
                            if (proDto.CategoryID == 3175)
                            {
                                RaycastHit[] raycasthits = Physics.RaycastAll(rayOrigin, Vector3.down, 10000);
                                if (raycasthits.Length > 0)
                                {
                                    for (int i = 0; i < raycasthits.Length; i++)
                                    {
                                        if (raycasthits[i].transform.CompareTag("Furniture"))
                                        {
                                            string _temp = raycasthits[i].transform.parent.parent.name.Split('_')[0];
                                            RoomProductDto _roomProDto1 = ShareMethods.GetProductDataByGUID(_temp);
                                            _roomProDto.setProMarginFloor(raycasthits[i].point.y * ShareMethods.exceptNum);
                                            if (_roomProDto1 != null)
                                            {
                                                if (_roomProDto1.categoryID == (int)ProductCategoryIDList.Category_BED || _roomProDto1.categoryID == 22400)
                                                {
                                                    GameObject o = raycasthits[i].transform.parent.gameObject;
                                                    for (int j = 0; j < o.transform.childCount; j++)
                                                    {
                                                        // The bed model's "bed_point" child marks where
                                                        // bedding is placed. Its world position is used
                                                        // instead of the loading box's position when the
                                                        // model is placed.
                                                        if (o.transform.GetChild(j).name.ToLower().Contains("bed_point"))
                                                        {
                                                            _beddingPos = o.transform.GetChild(j).position;
                                                            isBeddingInBed = true;

                                                            //床铺如果已经添加了床品或者床品模型下载成功添加了3D模型，将原来3D物体删除
                                                            if (_roomProDto1.BeddingGUID != null && _roomProDto1.BeddingGUID.Length > 5)
                                                            {
                                                                // Both views of the bed's previous bedding are
                                                                // destroyed, and its record is marked DeleteStatus
                                                                // 1.
                                                                GameObject bedding3DObj = ShareMethods.GetProduct3DGObj(_roomProDto1.BeddingGUID);
                                                                if (bedding3DObj != null)
                                                                {
                                                                    Destroy(bedding3DObj);
                                                                }
                                                                GameObject bedding2DObj = ShareMethods.GetProductGObj(_roomProDto1.BeddingGUID, null);
                                                                if (bedding2DObj != null)
                                                                {
                                                                    Destroy(bedding2DObj);
                                                                }
                                                                RoomProductDto _beddingRoomProDto = ShareMethods.GetProductDataByGUID(_roomProDto1.BeddingGUID);
                                                                if (_beddingRoomProDto != null)
                                                                {
                                                                    _beddingRoomProDto.DeleteStatus = 1;
                                                                    // The newest undo entry records the replaced bedding
                                                                    // so an undo can restore it. In 2D mode it stores a
                                                                    // clone and sets the entry's BeddingGUID. In 3D mode
                                                                    // the entry keeps JSON, so the product JSON is read
                                                                    // with LitJson, given the bed's GUID as BeddingGUID,
                                                                    // and written back. Only the last entry is touched,
                                                                    // and an empty list is skipped.
                                                                    if (!ShareMethods.is3D && CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count > 0)
                                                                    {
                                                                        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].lastBeddingDto = _beddingRoomProDto.Clone();
                                                                        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].productDto.BeddingGUID = _roomProDto1.gUID;
                                                                    }
                                                                    else if (ShareMethods.is3D && CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count > 0)
                                                                    {
                                                                        CHous3D_UndoAndRedo.Instance.threeDUndoRedoList[CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count - 1].lastBeddingDtoJsonStr = JsonMapper.ToJson(_beddingRoomProDto.Clone());
                                                                        if (CHous3D_UndoAndRedo.Instance.threeDUndoRedoList[CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count - 1].proDtoJsonStr != null)
                                                                        {
                                                                            RoomProductDto roomProductDto = JsonMapper.ToObject<RoomProductDto>(CHous3D_UndoAndRedo.Instance.threeDUndoRedoList[CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count - 1].proDtoJsonStr);
                                                                            roomProductDto.BeddingGUID = _roomProDto1.gUID;
                                                                            CHous3D_UndoAndRedo.Instance.threeDUndoRedoList[CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count - 1].proDtoJsonStr = JsonMapper.ToJson(roomProductDto);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            //根据床品更改床的大小
                                                            _roomProDto1.BeddingGUID = _roomProDto.gUID;
                                                            // Links the bed and the bedding to each other
                                                            // through their BeddingGUID fields.
                                                            _roomProDto.BeddingGUID = _roomProDto1.gUID;
                                                            // When a 2D widget exists, the bedding takes the
                                                            // bed's width and length and keeps its own height.
                                                            // For example, bed "1500_2000_500" and bedding
                                                            // "1400_1900_300" turn the bedding's realSize into
                                                            // "1500_2000_300". The widget and collider are then
                                                            // resized through furnitureScale.
                                                            if (pro != null)
                                                            {
                                                                string[] _tempSize = _roomProDto1.realSize.Split('_');
                                                                beddingInBedWidth = float.Parse(_tempSize[0]);
                                                                beddingInBedLength = float.Parse(_tempSize[1]);
                                                                _roomProDto.realSize = _tempSize[0] + "_" + _tempSize[1] + "_" + realSize[2];
                                                                int width1 = (int)(float.Parse(_tempSize[0]) / ShareMethods.furnitureScale);
                                                                int height1 = (int)(float.Parse(_tempSize[1]) / ShareMethods.furnitureScale);
                                                                pro.GetComponent<UITexture>().GetComponent<UIWidget>().width = width1;
                                                                pro.GetComponent<UITexture>().GetComponent<UIWidget>().height = height1;
                                                                pro.GetComponent<BoxCollider>().size = new Vector3(width1, height1, 1);
                                                            }
                                                            // Leaves the child loop at the first bed_point
                                                            // found.
                                                            break;
                                                        }
                                                    }
                                                    // Leaves the hit loop once a bed-category owner has
                                                    // been handled, whether or not a bed_point was
                                                    // found.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (Physics.Raycast(ray, out hit))
                            {
                                if (hit.transform.CompareTag("Furniture") && hit.transform.parent != null && hit.transform.parent.parent != null && _roomProDto != null && _roomProDto.OnProductGUIDList != null && !_roomProDto.OnProductGUIDList.Contains(hit.transform.parent.parent.name.Split('_')[0]))
                                {
                                    _roomProDto.setProMarginFloor(hit.point.y * ShareMethods.exceptNum);

                                    RoomProductDto _tempUpProduct = ShareMethods.GetProductDataByGUID(_roomProDto.UpProductGUID);
                                    if (_tempUpProduct != null)
                                    {
                                        _tempUpProduct.delProToOnProductGUIDList(_roomProDto);
                                    }

                                    RoomProductDto _tempProduct = ShareMethods.GetProductDataByGUID(hit.transform.parent.parent.name.Split('_')[0]);
                                    if (_tempProduct != null)
                                    {
                                        _tempProduct.addProToOnProductGUIDList(_roomProDto);
                                    }
                                }
                            }
                            else
                            {
                                // Nothing hit at all, so the item goes back to floor level. A hit
                                // on something other than qualifying furniture changes nothing.
                                _roomProDto.setProMarginFloor(0);
                            }
                        }
                        // defaultDiaoDengID and defaultXiDingDengID items cast upward from height
                        // 0.5. marginFloor is set from the first hit whose owner has category
                        // 7333, so the item attaches at that height.
                        if (proDto.proSort == ProduceSortList.defaultDiaoDengID || proDto.proSort == ProduceSortList.defaultXiDingDengID)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create 3D DiaoDeng", false);
                            Vector3 rayOrigin = new Vector3(_3DBox.transform.position.x, 0.5f, _3DBox.transform.position.z);
                            RaycastHit[] raycasthits = Physics.RaycastAll(rayOrigin, Vector3.up, 10000);
                            if (raycasthits.Length > 0)
                            {
                                for (int i = 0; i < raycasthits.Length; i++)
                                {
                                    if (raycasthits[i].transform.CompareTag("Furniture"))
                                    {
                                        string _temp = raycasthits[i].transform.parent.parent.name.Split('_')[0];
                                        RoomProductDto _roomProDto1 = ShareMethods.GetProductDataByGUID(_temp);
                                        if (_roomProDto1 != null && _roomProDto1.categoryID == 7333)//如果是吊顶
                                        {
                                            _roomProDto.setProMarginFloor(raycasthits[i].point.y * ShareMethods.exceptNum);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 读取家具模型并且加载
                        //读取家具模型并且加载
                        if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(_roomProDto))
                        {
                            // defaultPinHua products get their 3D object from createPinHuaGobjIn3D
                            // instead of a cached model. The 2D widget gets a FurnitureInfo3D that
                            // points to it and has isNewPinHua set.
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create isPinhua", false);
                            GameObject _3DProduct = createPinHuaGobjIn3D(_roomProDto, proDto);
                            if (pro != null)
                            {
                                FurnitureInfo3D _furInfo3D = pro.AddComponent<FurnitureInfo3D>();
                                _furInfo3D.myType = HouseEnum.EnumTypeProduceFurniture;
                                _furInfo3D.myProGUID = _roomProDto.gUID;
                                _furInfo3D.myProSort = proDto.proSort;
                                _furInfo3D.furniture = _3DProduct;
                                _furInfo3D.isNewPinHua = true;
                                _furInfo3D.dtoParms = proDto;
                            }
                        }
                        else
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj create ! isPinhua", false);
                            // The model URL comes from the first model entry, and only a model
                            // already in loaderObjectDic is built. Because of this, the unchecked
                            // ModelList[0] reads further down run only when the list is non-empty.
                            string requestFurnitureUrl = null;
                            if (proDto != null && proDto.ModelList != null && proDto.ModelList.Count > 0)
                                requestFurnitureUrl = proDto.ModelList[0].U3DFileUrl;
                            if (requestFurnitureUrl != null && ShareMethods.shareMethods.loaderObjectDic.ContainsKey(requestFurnitureUrl))
                            {
                                // Clones the cached model, then applies the model tag and adjusts
                                // colliders according to isMiniVersion. The FurnitureInfo3D found
                                // in the clone's children gets this product's identity. parentWall
                                // is filled only when wallGUID is longer than 5 characters and
                                // resolves to a wall record.
                                GameObject _3DGObj = Instantiate(ShareMethods.shareMethods.loaderObjectDic[requestFurnitureUrl]) as GameObject;
                                if (_3DGObj != null)
                                {
                                    ShareMethods.setModeTag(_3DGObj);
                                    ShareMethods.ModificationObjCollider(_3DGObj, proDto.isMiniVersion);
                                    FurnitureInfo3D _furInfo3D = _3DGObj.GetComponentInChildren<FurnitureInfo3D>();
                                    if (_furInfo3D != null)
                                    {
                                        _furInfo3D.myType = HouseEnum.EnumTypeProduceFurniture;
                                        _furInfo3D.myProGUID = _roomProDto.gUID;
                                        _furInfo3D.myProSort = proDto.proSort;
                                        _furInfo3D.furniture = _3DGObj;
                                        _furInfo3D.dtoParms = proDto;
                                        if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5)
                                        {
                                            RoomWallDto _wallTemp = ShareMethods.GetWallDataByGUID(_roomProDto.wallGUID);
                                            if (_wallTemp != null)
                                            {
                                                _furInfo3D.parentWall = ShareMethods.GetWallGObj(_wallTemp);
                                            }
                                        }
                                        // The 2D widget gets its own FurnitureInfo3D that points
                                        // to the same 3D object and wall, so both views lead to
                                        // one model. The size label is then refreshed using
                                        // IsLengthShow.
                                        if (pro != null)
                                        {
                                            FurnitureInfo3D _furInfo3D1 = pro.AddComponent<FurnitureInfo3D>();
                                            _furInfo3D1.myType = HouseEnum.EnumTypeProduceFurniture;
                                            _furInfo3D1.myProGUID = _roomProDto.gUID;
                                            _furInfo3D1.myProSort = proDto.proSort;
                                            _furInfo3D1.furniture = _3DGObj;
                                            _furInfo3D1.dtoParms = proDto;
                                            if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 5)
                                            {
                                                _furInfo3D1.parentWall = _furInfo3D.parentWall;
                                            }
                                            DrawRoomScript.drawRoomScript.SetSingleFurnitureSize(null, pro, DrawRoomScript.drawRoomScript.IsLengthShow);
                                        }
                                    }
                                    // The "GUID_3D" name is what the raycast code relies on when
                                    // it recovers a product GUID with Split('_')[0].
                                    _3DGObj.name = _roomProDto.gUID + "_3D";
                                    //造型墙设置大小
                                    if (proDto.proSort == ProduceSortList.defaultZaoXinQiang && (_roomProDto.originalSize == _roomProDto.realSize))
                                    {
                                        SetMyZaoXingQiangSize(_roomProDto, _3DGObj);
                                    }

                                    // Categories 22290 (defaultZaoXinQiang) and 22300
                                    // (defaultDiaoDing) are built by
                                    // createGuiZaoNiZaoXingQiangOrDiaoDing. Mini versions use
                                    // SetMiniVersion3DProTexture. All others start DownLoadTexture
                                    // as a separate coroutine, so their textures can arrive after
                                    // this method has moved on.
                                    if ((proDto.proSort == ProduceSortList.defaultZaoXinQiang && proDto.CategoryID == 22290) || (proDto.proSort == ProduceSortList.defaultDiaoDing && proDto.CategoryID == 22300))
                                    {//造型墙和吊顶处理
                                        createGuiZaoNiZaoXingQiangOrDiaoDing(proDto, _roomProDto, _3DGObj);
                                    }
                                    else if (proDto.isMiniVersion)// 小版本不切3D贴图
                                    {
                                        CHouse3D_DragObject.current.SetMiniVersion3DProTexture(_3DGObj, proDto);
                                    }
                                    else
                                    {
                                        StartCoroutine(CHouse3D_DragObject.current.DownLoadTexture(_3DGObj, proDto));
                                    }
                                    ChangeProduct.Instance.FurnitureMirrorImage(cFilpStatus, _3DGObj, true, false);

                                    // The box position is captured before the one-frame yield, and
                                    // the model is placed with it afterwards.
                                    Vector3 _newV3 = new Vector3(_3DBox.transform.localPosition.x, _3DBox.transform.localPosition.y, _3DBox.transform.localPosition.z);
                                    yield return 0;

                                    // For bedding on a bed, the model goes to the bed_point world
                                    // position. The 3D local x and z, multiplied by exceptNum,
                                    // become the 2D x and y, so 3D z maps to plan y. For example,
                                    // a local position of (0.8, 0.45, 1.2) with an exceptNum of
                                    // 1000 gives the coordinate "800_1200_…" and a marginFloor of
                                    // 450.
                                    if (isBeddingInBed)
                                    {
                                        _3DGObj.transform.position = _beddingPos;
                                        if (pro != null)
                                        {
                                            pro.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x * ShareMethods.exceptNum, _3DGObj.transform.localPosition.z * ShareMethods.exceptNum, pro.transform.localPosition.z);
                                            _roomProDto.coordinate = pro.transform.localPosition.x + "_" + pro.transform.localPosition.y + "_" + pro.transform.localPosition.z;
                                        }
                                        else
                                        {
                                            _roomProDto.coordinate = _3DGObj.transform.localPosition.x * ShareMethods.exceptNum + "_" + _3DGObj.transform.localPosition.z * ShareMethods.exceptNum + "_" + ShareMethods.defaultShiPin2DZNum;
                                        }
                                        _roomProDto.setProMarginFloor(ShareMethods.exceptNum * _3DGObj.transform.localPosition.y);
                                    }
                                    else
                                    {
                                        // Otherwise the model takes the box's position.
                                        // defaultDiTanID sits at height 0.003, and everything else
                                        // at marginFloor / exceptNum; a marginFloor of 750 with an
                                        // exceptNum of 1000 gives 0.75.
                                        _3DGObj.transform.localPosition = _newV3;
                                        if (proDto.proSort == ProduceSortList.defaultDiTanID)
                                        {
                                            _3DGObj.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x, 0.003f, _3DGObj.transform.localPosition.z);
                                        }
                                        else
                                        {
                                            _3DGObj.transform.localPosition = new Vector3(_3DGObj.transform.localPosition.x, (float)_roomProDto.marginFloor / ShareMethods.exceptNum, _3DGObj.transform.localPosition.z);
                                        }
                                    }

                                    // The clone is a root object, so its local position is also
                                    // its world position. Assigning transform.parent keeps the
                                    // world position, so the model stays where it was just placed.
                                    _3DGObj.transform.parent = GlobalObject.furniturePanel.transform;

                                    Set3DGObjPointAndRotation(proDto, _roomProDto, _3DGObj, false);

                                    // Scale is real size divided by original size on each axis: x
                                    // from width, z from length, and y from height. When the
                                    // original height is "0", y stays 1 to avoid dividing by zero.
                                    // For example, original "1000_2000_800" and real
                                    // "1500_2000_400" give (1.5, 0.5, 1). Bedding on a bed uses
                                    // the bed's width and length.
                                    float scaleX = beddingInBedWidth / float.Parse(originalSize[0]);
                                    float scaleY = 1;
                                    if (originalSize[2] != "0")
                                    {
                                        scaleY = float.Parse(realSize[2]) / float.Parse(originalSize[2]);
                                    }
                                    float scaleZ = beddingInBedLength / float.Parse(originalSize[1]);
                                    // Wall products (wallGUID set and not containing "_3DFloor")
                                    // and categories 7333 and 22300 are scaled at the root. All
                                    // other products scale their first child, so the root keeps
                                    // scale 1.
                                    if (_roomProDto.wallGUID != null && _roomProDto.wallGUID.Length > 0 && !_roomProDto.wallGUID.Contains("_3DFloor"))
                                    {
                                        _3DGObj.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
                                    }
                                    else if (_roomProDto.categoryID == 7333 || _roomProDto.categoryID == 22300)
                                    {
                                        _3DGObj.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
                                    }
                                    else
                                    {
                                        _3DGObj.transform.GetChild(0).localScale = new Vector3(scaleX, scaleY, scaleZ);
                                    }
                                    // When the placement's model or makeup differs from the
                                    // catalog's first model or first makeup, they are swapped in
                                    // by a separate coroutine. productPriceID must parse as an
                                    // int.
                                    if (_roomProDto.ModelID != proDto.ModelList[0].ID || (proDto.ModelList[0].ModelMakeUPList.Count > 0 && _roomProDto.MakeupID != proDto.ModelList[0].ModelMakeUPList[0].ID))
                                    {
                                        StartCoroutine(ChangeProduct.Instance.ChangeProductModelAndMakeUp(_roomProDto.ModelID, _roomProDto.MakeupID, int.Parse(_roomProDto.productPriceID), _3DGObj));
                                    }

                                    if (proDto.proSort == ProduceSortList.defaultDiaoDing)
                                    {
                                        // Checks whether the child's y rotation is near 0 or 180.
                                        // The value is (angle + 0.1) % 180: 90 and 270 both give
                                        // 90.1, so width and length are read from the swapped
                                        // original axes, while 0 and 180 give 0.1 and keep the
                                        // normal mapping.
                                        if (Mathf.Abs((_3DGObj.transform.GetChild(0).localEulerAngles.y + 0.1f) % 180f) > 5f)
                                        {//不同的模型 可能会有不同的偏转度数 左是270 右是90
                                            _3DGObj.transform.localScale = new Vector3(float.Parse(realSize[0]) / float.Parse(originalSize[1]), scaleY, float.Parse(realSize[1]) / float.Parse(originalSize[0]));
                                        }
                                        else
                                        {
                                            _3DGObj.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
                                        }
                                        // An unchanged defaultDiaoDing size is fitted to the room
                                        // with isBeFullOf 1. As a side effect, this model becomes
                                        // currentChooseProduct.
                                        if (_roomProDto.originalSize == _roomProDto.realSize)
                                        {
                                            Params _parmaNewChangeSize = new Params();
                                            _parmaNewChangeSize.isBeFullOf = 1;
                                            CHouse3D.cHouse3D.currentChooseProduct = _3DGObj;
                                            ChangeProduct.Instance.ModificationFurredCeilingWidthAndLength(_parmaNewChangeSize, _3DGObj, false, true);
                                        }
                                        // Uses the clicked room, or the only room when the program
                                        // has exactly one. This product's ceiling partition is
                                        // found by productGUID.
                                        RoomDto tempdita = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                                        if (ShareMethods.currentProgramData.RoomList.Count == 1)
                                        {
                                            tempdita = ShareMethods.currentProgramData.RoomList[0];
                                        }
                                        foreach (CeilingPartitionDto tem in tempdita.CeilingPartitionList)
                                        {
                                            if (tem.productGUID == _roomProDto.gUID)
                                            {
                                                float tempx = 0;
                                                float tempz = 0;
                                                // Centers the model on the average of the partition
                                                // points, where point y is 3D z. For example, (0,0),
                                                // (4,0), (4,2), (0,2) gives (2, 1). The coordinate
                                                // is rewritten as "x_z" multiplied by exceptNum,
                                                // with two parts only.
                                                foreach (CeilingPartitionPointDto v1 in tem.CeilingPartitionPointList)
                                                {
                                                    tempx += (float)v1.x;
                                                    tempz += (float)v1.y;
                                                }
                                                tempx /= tem.CeilingPartitionPointList.Count;
                                                tempz /= tem.CeilingPartitionPointList.Count;
                                                _3DGObj.transform.localPosition = new Vector3(tempx, _3DGObj.transform.localPosition.y, tempz);
                                                _roomProDto.coordinate = (tempx * ShareMethods.exceptNum) + "_" + (tempz * ShareMethods.exceptNum);
                                                break;
                                            }
                                        }
                                    }

                                    if (proDto.proSort == ProduceSortList.defaultShiGaoXian)
                                    {
                                        setShiGaoXian(_3DGObj, _roomProDto);
                                    }

                                    // For grouped products, scale is saved before reparenting,
                                    // because assigning a parent changes localScale to keep the
                                    // world scale. It is restored afterwards. Position is rebuilt
                                    // from the coordinate and marginFloor divided by exceptNum, in
                                    // the group node's space. Local rotation is reset and
                                    // mirroring is reapplied.
                                    HouseGroupProduct groupProduct = null;
                                    HouseGroupProduct groupProductLevel1 = null;
                                    GroupController.Instance.GetProductInGroupAndLevel1Group(_roomProDto.gUID, out groupProduct, out groupProductLevel1);
                                    if (groupProduct != null)
                                    {
                                        if (GroupController.Instance.getGroupNodeObjIn3D(groupProduct.GUID) == null)
                                            GroupController.Instance.addGroupParentNodeIn3D(groupProduct);
                                        GameObject groupObj = GroupController.Instance.getGroupNodeObjIn3D(groupProduct.GUID);
                                        Vector3 scaleTemp = new Vector3(_3DGObj.transform.localScale.x, _3DGObj.transform.localScale.y, _3DGObj.transform.localScale.z);
                                        if (groupObj != null)
                                        {
                                            _3DGObj.transform.parent = groupObj.transform;
                                        }

                                        string[] coordinate3D = _roomProDto.coordinate.Split('_');
                                        _3DGObj.transform.localPosition = new Vector3(float.Parse(coordinate3D[0]) / ShareMethods.exceptNum, (float)_roomProDto.marginFloor / ShareMethods.exceptNum, float.Parse(coordinate3D[1]) / ShareMethods.exceptNum);
                                        _3DGObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                                        _3DGObj.transform.localScale = scaleTemp;
                                        ChangeProduct.Instance.FurnitureMirrorImage(_roomProDto.FlipStatus, _3DGObj, true, false);
                                    }
                                    // defaultLiang and defaultZhuZi models tint every child of
                                    // their first child gray (240/255 per channel), except names
                                    // containing "_xnt". Reading .material gives each renderer its
                                    // own material copy, so the tint does not affect other
                                    // objects. A frame passes before each child.
                                    if (proDto.proSort == ProduceSortList.defaultLiang || proDto.proSort == ProduceSortList.defaultZhuZi)
                                    {
                                        GameObject subObj = _3DGObj.transform.GetChild(0).gameObject;
                                        if (proDto.proSort == ProduceSortList.defaultZhuZi)
                                        {
                                            subObj.name = "zhuzi_M";//模型柱子是16，程序中标识是14，so修改名字
                                        }
                                        Color grayColor = new Color(240 / 255.0f, 240 / 255.0f, 240 / 255.0f);
                                        for (int i = 0; i < subObj.transform.childCount; i++)
                                        {
                                            yield return 0;
                                            GameObject gObj = subObj.transform.GetChild(i).gameObject;
                                            if (!gObj.name.ToLower().Contains("_xnt"))
                                            {
                                                gObj.GetComponent<Renderer>().material.color = grayColor;
                                            }
                                        }
                                    }

                                    // In 3D mode, reports the product ID as fully downloaded to
                                    // CSencesController.
                                    if (ShareMethods.is3D && proDto != null)
                                    {
                                        CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                                    }
                                    // The loading boxes are cleared here only after a cached model
                                    // was built.
                                    _2DLoadingBoxDic.Destroy(proGUID);
                                    _3DLoadingBoxDic.Destroy(proGUID);
                                    loadingBoxs.Destroy(proGUID);
                                }
                            }
                            // Runs after every non-defaultPinHua 3D attempt, including when the
                            // model was not in loaderObjectDic.
                            CHouse3D.cHouse3D.ShowModelMeshList();
                        }
                        #endregion
                    }
                }
                yield return 0;
                // A product waiting for a wall-point check is taken off checkPointWallProList and
                // checked against its 3D object. This runs for deleted records as well, since it
                // sits outside the DeleteStatus branch.
                if (checkPointWallProList.Contains(_roomProDto.gUID))
                {
                    checkPointWallProList.Remove(_roomProDto.gUID);
                    GameObject _3DBoxTemp = ShareMethods.GetProduct3DGObj(_roomProDto.gUID);
                    ShareMethods.shareMethods.check3DQiangShiPoint(_3DBoxTemp, _roomProDto);
                }
            }
            yield return 0;
        }
        yield return 0;
        // Drops the snapshot reference. The group button visibility is refreshed whatever path was
        // taken, including when proDto was null.
        temp = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateProductGobj end", false);
        ShareMethods.CheckZuHeBtnShowOrHidden();
    }
}
