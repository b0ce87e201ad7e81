/*
 * Places door and window openings in walls in two phases, keyed by the hole's GUID.
 * CreateHoleLoadingBox resolves the wall and the offset along it, puts a scaled placeholder box in
 * the 2D plan and a matching 3D box, records the hole in loadingBoxs, _2DLoadingBoxDic,
 * _3DLoadingBoxDic, _holeDtoDic and waitingLoadDic, and asks DownloadManage to fetch the product
 * asset. CreateHoleGobj later reads those entries by the same GUID. It builds the 2D plan symbol
 * through Set2DPlanDoorWindowHoleTopImage, clones the model cached in loaderObjectDic onto the 3D
 * wall, and passes it to MakeWallHoleMesh. It then clears the placeholders and rebuilds the
 * touched wall mesh. The dictionaries must be filled by the first phase before the second runs,
 * because the second phase indexes some of them directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    #region   创建洞口
    public IEnumerator CreateHoleLoadingBox(RoomWallHoleDto _holeData, Products proDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBox start", false);
        if (proDto == null)
        {
            // When the caller passes no product, it is looked up by the hole's doorProductID; the
            // box size below reads proDto.ModelList[0], so a product is required from here on.
            proDto = CSencesController.Instance.fnGetProducts(_holeData.doorProductID, null); //dto
        }
        GameObject gaBox2D = null;
        GameObject gaBox3D = null;
        Vector3 vcScreen = Vector3.zero;
        string wallGUID = null;
        float distanceFromStart = 0;//洞边缘距离墙起点距离
        //判断此洞位置墙体
        if (_holeData.wallGUID != null && _holeData.wallGUID.Length > 5)
        {
            // A GUID counts as set only when it is longer than five characters. The front wall is
            // preferred over backWallGUID, and each side carries its own distance from that wall's
            // start point.
            wallGUID = _holeData.wallGUID;
            distanceFromStart = (float)_holeData.distanceFromStart;
        }
        else if (_holeData.backWallGUID != null && _holeData.backWallGUID.Length > 5)
        {
            wallGUID = _holeData.backWallGUID;
            // If neither side qualifies, wallGUID stays null and distanceFromStart stays 0, so the
            // wall lookup below receives null.
            distanceFromStart = (float)_holeData.backWallDistanceFromStart;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBox 1", false);

        RoomWallDto _wall = ShareMethods.GetWallDataByGUID(wallGUID); //墙体Dto

        //获取墙起点终点坐标
        RoomPointDto bP = null;
        RoomPointDto eP = null;
        ShareMethods.GetWallBeginAndEndPoint(_wall, out bP, out eP);

        Vector2 bPV2 = new Vector2((float)bP.x, (float)bP.y);
        Vector2 ePV2 = new Vector2((float)eP.x, (float)eP.y);
        // MoveTowards walks distanceFromStart from the begin point toward the end point and stops
        // at the end point. For example, begin (0,0), end (400,0) and distance 150 give (150,0),
        // while distance 500 stops at (400,0).
        Vector2 newPoint = Vector2.MoveTowards(bPV2, ePV2, distanceFromStart);

        // The placeholder prefab is created under houseParent first; it is moved under its wall
        // further down.
        gaBox2D = NGUITools.AddChild(DrawRoomScript.drawRoomScript.houseParent, CHouse2D.cHouse2D.ga2DBox);
        Model3DLayer.set2DGObjLayer(gaBox2D.transform.GetChild(0).gameObject);
        gaBox2D.transform.eulerAngles = new Vector3(-90, -90, -90);
        // Width comes from the model's Length and height from its Weight, each divided by
        // furnitureScale and truncated to int. For example, if furnitureScale were 10, a Length of
        // 905 would give 90.
        int width = (int)(proDto.ModelList[0].Length / ShareMethods.furnitureScale);
        int height = (int)(proDto.ModelList[0].Weight / ShareMethods.furnitureScale);
        // The middle axis gets a fixed scale of 5, so the box has a constant thickness whatever
        // the product.
        gaBox2D.transform.localScale = new Vector3(width, 5, height);

        gaBox2D.transform.localPosition = new Vector3(newPoint.x, newPoint.y, ShareMethods.default2DZNum);
        // The object is named by the hole GUID so that CreateHoleGobj and the dictionaries can tie
        // it back to this hole.
        gaBox2D.name = _holeData.gUID;
        BoxCollider gaBox2DBox = gaBox2D.AddComponent<BoxCollider>();
        // A unit-size collider is scaled by the transform, so it matches the box's scaled
        // footprint.
        gaBox2DBox.size = new Vector3(1, 1, 1);
        // Dictionary.Add throws on a duplicate key. The ContainsKey guards here and below let the
        // same hole be registered twice without error, and the first registration is kept.
        if (!loadingBoxs.ContainsKey(_holeData.gUID))
        {
            loadingBoxs.Add(_holeData.gUID, "hole");
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBox 2", false);
        bool Is2DYes = true;
        // The box is reparented only when the wall has both data and a scene object; otherwise it
        // stays under houseParent.
        if (_wall != null && ShareMethods.getWallObjectByGUID(_wall.gUID) != null)
        {
            gaBox2D.transform.parent = ShareMethods.GetWallGObj(_wall).transform;//设置墙体为这个洞的副对象
        }
        // Assigning transform.parent keeps the world position. The wall-relative coordinates are
        // therefore written again after reparenting so they are read in the wall's local space.
        gaBox2D.transform.localPosition = new Vector3(newPoint.x, newPoint.y, ShareMethods.default2DZNum);
        if (Is2DYes)
        {
            Vector2 tempWallCoord2D = new Vector2(gaBox2D.transform.localPosition.x, gaBox2D.transform.localPosition.y);
            // fnStartLoadBoxIn3D returns the matching 3D placeholder through gaBox3D, using the 2D
            // box's local coordinates.
            CHouse2D.cHouse2D.fnStartLoadBoxIn3D(proDto, tempWallCoord2D, gaBox2D, out gaBox3D, gaBox2D.name);   //创建方块的对象
            BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();
            gaBox3DBox.size = new Vector3(1, 1, 1);
            // All four dictionaries share the hole GUID as key. CreateHoleGobj reads the 3D entry
            // without a check, so the 2D and 3D entries must be added together.
            if (!_2DLoadingBoxDic.ContainsKey(_holeData.gUID))
            {
                _2DLoadingBoxDic.Add(_holeData.gUID, gaBox2D);
            }
            if (!_3DLoadingBoxDic.ContainsKey(_holeData.gUID))
            {
                _3DLoadingBoxDic.Add(_holeData.gUID, gaBox3D);
            }
            if (!_holeDtoDic.ContainsKey(_holeData.gUID))
            {
                _holeDtoDic.Add(_holeData.gUID, _holeData);
            }
            if (!waitingLoadDic.ContainsKey(_holeData.gUID))
            {
                // The stored product ID is later compared with the downloaded product's ID to
                // decide whether this hole can be built.
                waitingLoadDic.Add(_holeData.gUID, _holeData.doorProductID);
            }
            // The hole GUID is passed through the download request so that downloadAssetEnd can
            // route the finished asset back to this hole.
            DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, downloadAssetEnd, null, _holeData.gUID);
        }
        else
        {
            _wall.WallHoleList.Remove(_holeData);
            GameObject.Destroy(gaBox2D);
            yield return 0;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBox end", false);
    }

    //创建和墙体融合的门窗洞口模型
    private IEnumerator CreateHoleGobj(Products proDto, string waitingGUID)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateHoleGobj begin id =" + proDto.ID);
        // The copy lets the pending entry be removed from waitingLoadDic while its product ID is
        // still read from the snapshot.
        Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);//key = gUID, value = ID
        // Walls touched while building are collected here and rebuilt once, at the end of the
        // coroutine.
        Dictionary<string, RoomWallDto> _reloadWalls = new Dictionary<string, RoomWallDto>();
        string key = waitingGUID;
        if (temp.ContainsKey(key))
        {
            // The entry is removed before the product check. A GUID waiting for product "A" that
            // is reached with product "B" is dropped and nothing is built for it.
            waitingLoadDic.Remove(key);
            // Building proceeds only when the pending product ID equals proDto.ID and a 2D
            // placeholder is registered under the key.
            if (temp[key] == proDto.ID && _2DLoadingBoxDic.ContainsKey(key))
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj 1", false);
                GameObject _2DBox = _2DLoadingBoxDic[key];
                if (_2DBox != null)
                    _2DBox.AfterDownloaded();
                // This lookup assumes the 3D box was registered alongside the 2D one, as
                // CreateHoleLoadingBox does.
                GameObject _3DBox = _3DLoadingBoxDic[key];
                if (_3DBox != null)
                    _3DBox.AfterDownloaded(); ;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj key = " + key, false);
                RoomWallHoleDto holeDto = _holeDtoDic[key];
                GameObject parentObj = null;
                if (holeDto != null)
                {
                    string wallGUID = holeDto.wallGUID;
                    float distanceFromStar = (float)holeDto.distanceFromStart;

                    // The hole side whose wall belongs to the currently clicked room is chosen. If
                    // both sides belong to it, the back wall wins because it is checked second. If
                    // neither does, the front wallGUID and its distance from the initialisation
                    // are kept.
                    RoomDto tempRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                    if ((holeDto.wallGUID != null && holeDto.wallGUID.Length > 5) && tempRoom.WallGUIDList.Contains(holeDto.wallGUID))
                    {
                        wallGUID = holeDto.wallGUID;
                        distanceFromStar = (float)holeDto.distanceFromStart;
                    }
                    if ((holeDto.backWallGUID != null && holeDto.backWallGUID.Length > 5) && tempRoom.WallGUIDList.Contains(holeDto.backWallGUID))
                    {
                        wallGUID = holeDto.backWallGUID;
                        distanceFromStar = (float)holeDto.backWallDistanceFromStart;
                    }
                    parentObj = ShareMethods.GetWall3DGObjByWallGUID(wallGUID); //获取到当前墙体
                    // Nothing is built when the wall has no 3D object or already has a child named
                    // key + "_3D". This stops a second model being created for the same hole.
                    if (parentObj != null && ShareMethods.GetSubGameObjectBySubName(parentObj, key + "_3D") == null)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj 2", false);
                        RoomWallDto WallData = ShareMethods.GetWallDataByGUID(wallGUID);
                        RoomPointDto bP = null;
                        RoomPointDto eP = null;
                        ShareMethods.GetWallBeginAndEndPoint(WallData, out bP, out eP);
                        Vector2 bPV2 = new Vector2((float)bP.x, (float)bP.y);
                        Vector2 ePV2 = new Vector2((float)eP.x, (float)eP.y);

                        // The wall's angle from begin to end point is used twice: plus 180 for the
                        // 2D symbol under ProviderVersion 1, and negated as the 3D model's yaw.
                        float tempShouldRotate = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(bPV2, ePV2);
                        if (!_reloadWalls.ContainsKey(wallGUID))
                        {
                            _reloadWalls.Add(WallData.gUID, WallData);
                        }
                        // Sizes are stored as underscore-joined strings; for example
                        // "900_2100_240" splits into three parts. Index 0 feeds the 2D length and
                        // x scale, index 1 the 2D width and z scale, and index 2 the y scale.
                        string[] tempOriginalSize = holeDto.originalSize.Split('_'); //产品原始大小
                        string[] tempRealSize = holeDto.realSize.Split('_');  //洞口实际大小

                        // Sizes are parsed as double and truncated, so "900.7" reaches the symbol
                        // as 900.
                        GameObject ActualObj = Set2DPlanDoorWindowHoleTopImage(null, proDto.CategoryID, (int)Convert.ToDouble(tempRealSize[0]), (int)Convert.ToDouble(tempRealSize[1]));
                        ActualObj.name = holeDto.gUID;
                        ActualObj.transform.localScale = new Vector3(1, 1f, 1f);
                        // The "Hole" tag set here is what the CompareTag check below tests.
                        ActualObj.tag = "Hole";
                        // ProviderVersion 1 turns the symbol to the wall angle plus 180 degrees;
                        // the other branch sets rotation to zero after reparenting.
                        if (ShareMethods.currentProgramData.ProviderVersion == 1)
                        {
                            ActualObj.transform.localPosition = _2DBox.transform.localPosition;
                            ActualObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, tempShouldRotate + 180));
                            ActualObj.transform.parent = _2DBox.transform.parent;
                            // Reparenting keeps the world position, so z is written as -10 again
                            // in the new parent's space afterwards.
                            ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y, -10f);
                        }
                        else
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj 3", false);
                            ActualObj.transform.localPosition = _2DBox.transform.localPosition;
                            ActualObj.transform.parent = _2DBox.transform.parent;
                            ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y, -10f);
                            ActualObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f)); //针对普通门窗 2.0的角度额外到位 
                            //洞口 上移位置高度，解决门底部悬空的问题
                            int height = (int)Convert.ToDouble(tempRealSize[1]) / 10;
                            // height is realSize[1] truncated and divided by 10 in integer
                            // arithmetic, and height / 2 is integer division too. For example,
                            // "2105" gives 210 and a shift of 105.
                            if (ActualObj.CompareTag("Hole"))//不依赖于子级
                            {
                                ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y + height / 2, -10f);
                            }
                            // For windows and skylights that have a ChuangHu child, the
                            // half-height shift is applied a second time, so the total rise is
                            // height / 2 twice. For example, height 150 rises 75 + 75. Floor
                            // windows and bay windows get the same second shift.
                            if (proDto.CategoryID == (int)ProductEnum.Window || proDto.CategoryID == (int)ProductEnum.SkylightWindow)
                            {
                                GameObject ChuangHu = null;
                                if (ActualObj.transform.Find("ChuangHu").gameObject != null)
                                {
                                    ChuangHu = ActualObj.transform.Find("ChuangHu").gameObject;
                                    if (ChuangHu != null)
                                    {
                                        ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y + height / 2, -10f);
                                    }
                                }
                            }
                            else if (proDto.CategoryID == (int)ProductEnum.FloorWindow)
                            {
                                ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y + height / 2, -10f);
                            }
                            else if (proDto.CategoryID == (int)ProductEnum.PiaoChuang)
                            {//飘窗
                                ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y + height / 2, -10f);
                            }
                            else if (proDto.CategoryID == (int)ProductEnum.HandleInDoor)
                            {//单开门
                                // Doors add height / 2 - 10 on top of the tag shift. For example,
                                // height 210 gives 105 + 95 = 200 in total.
                                ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y + height / 2 - 10f, -10f);
                            }
                            else if (proDto.CategoryID == (int)ProductEnum.DoubleDoor)
                            {//双开
                                ActualObj.transform.localPosition = new Vector3(ActualObj.transform.localPosition.x, ActualObj.transform.localPosition.y + height / 2 - 10f, -10f);
                            }
                        }

                        // The cached model is looked up by the first model's U3DFileUrl. If it is
                        // not cached, only the 2D symbol is created, and the placeholders are not
                        // cleared in this run.
                        string strCacheObjName = proDto.ModelList[0].U3DFileUrl;
                        if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(strCacheObjName))
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj 4", false);
                            // The cache holds a template that is cloned per hole, so several holes
                            // can use one download.
                            GameObject SetFurnture = GameObject.Instantiate(ShareMethods.shareMethods.loaderObjectDic[strCacheObjName]) as GameObject;//设置了与wall一样的layer
                            ShareMethods.setModeTag(SetFurnture);
                            ShareMethods.ModificationObjCollider(SetFurnture, proDto.isMiniVersion);//Mini家具需要删除碰撞体

                            //洞口挂到3D模型上
                            FurnitureInfo3D _spControl = SetFurnture.GetComponentInChildren<FurnitureInfo3D>();
                            // Both the 3D model's and the 2D symbol's FurnitureInfo3D get type 3,
                            // the hole GUID, the product and the same model and wall. This links
                            // the two views of one hole.
                            _spControl.myType = 3;
                            _spControl.myProGUID = holeDto.gUID;
                            _spControl.myProSort = proDto.proSort;
                            _spControl.furniture = SetFurnture;
                            _spControl.dtoParms = proDto;
                            _spControl.parentWall = ShareMethods.GetWallGObj(WallData);

                            FurnitureInfo3D _2DspControl = ActualObj.AddComponent<FurnitureInfo3D>();
                            _2DspControl.myType = 3;
                            _2DspControl.myProGUID = holeDto.gUID;
                            _2DspControl.myProSort = proDto.proSort;
                            _2DspControl.furniture = SetFurnture;
                            _2DspControl.dtoParms = proDto;
                            _2DspControl.parentWall = _spControl.parentWall;

                            //把洞口挂到墙上
                            SetFurnture.transform.localPosition = _3DBox.transform.localPosition;
                            // The "_3D" suffix is the name the duplicate check earlier looks for
                            // under the wall.
                            SetFurnture.name = holeDto.gUID + "_3D";
                            SetFurnture.transform.parent = parentObj.transform;
                            float marginFloor = (float)holeDto.marginFloor;
                            // The position was copied from the 3D box before parenting and is kept
                            // in world space by the reparent. Only the height above the floor is
                            // then replaced by marginFloor / exceptNum.
                            SetFurnture.transform.localPosition = new Vector3(SetFurnture.transform.localPosition.x, marginFloor / ShareMethods.exceptNum, SetFurnture.transform.localPosition.z);
                            SetFurnture.transform.localEulerAngles = new Vector3(0f, -tempShouldRotate, 0f);

                            //缩放
                            int xNum = 1;
                            int zNum = 1;
                            // GetFlipStatus turns the stored FlipStatus into the two factors
                            // multiplied into the x and z scales.
                            ChangeDoorWin.changeDoorWin.GetFlipStatus(holeDto.FlipStatus, out xNum, out zNum);
                            // Each axis is scaled by real size over original size. For example, a
                            // real 900 against an original 800 on index 0 gives an x scale of
                            // 1.125, times xNum.
                            SetFurnture.transform.localScale = new Vector3((float.Parse(tempRealSize[0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempOriginalSize[0])) * xNum,
                                                                            float.Parse(tempRealSize[2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempOriginalSize[2]),  //8月18修改洞口厚度
                                                                            float.Parse(tempRealSize[1]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempOriginalSize[1]) * zNum
                                                                            );
                            // Under ProviderVersion 2 the model is pushed along its local forward
                            // axis by realSize[1] / exceptNum / Scale / 2, so doubling Scale
                            // halves the push. The push is backward when the front wall was chosen
                            // or no wall resolved, and forward on the back wall.
                            if (ShareMethods.currentProgramData.ProviderVersion == 2)
                            {
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj 5", false);
                                //由于本身门洞口模型存在偏移，有的偏前，有的偏后，这里做下统一处理，但有模型偏移比较大的，例如包门模型，以前又没对模型进行统一处理，所以这块不加了
                                if (wallGUID == holeDto.wallGUID)
                                {
                                    float DistanceFix = ((float)float.Parse(tempRealSize[1]) / ShareMethods.exceptNum) / (float)ShareMethods.currentProgramData.Scale / 2;
                                    SetFurnture.transform.position += SetFurnture.transform.TransformDirection(Vector3.forward * (-DistanceFix));
                                }
                                else if (wallGUID != null)
                                {
                                    float DistanceFix = ((float)float.Parse(tempRealSize[1]) / ShareMethods.exceptNum) / (float)ShareMethods.currentProgramData.Scale / 2;
                                    SetFurnture.transform.position += SetFurnture.transform.TransformDirection(Vector3.forward * (DistanceFix));
                                }
                                else
                                {
                                    float DistanceFix = ((float)float.Parse(tempRealSize[1]) / ShareMethods.exceptNum) / (float)ShareMethods.currentProgramData.Scale / 2;

                                    SetFurnture.transform.position += SetFurnture.transform.TransformDirection(Vector3.forward * (-DistanceFix));
                                }

                                if (ShareMethods.currentProgramData.basicsProviderType == 2)
                                {
                                    GameObject Furniture_XNT = ShareMethods.GetSubGameObjectBySubName(SetFurnture.transform.GetChild(0).gameObject, "Furniture_XNT");
                                }
                            }

                            if (SetFurnture != null)
                            {
                                // MakeWallHoleMesh starts the coroutine that builds the
                                // wall-opening mesh from the model's Furniture_XNT child, if one
                                // exists.
                                MakeWallHoleMesh(SetFurnture);
                            }
                            //物体贴图
                            if (proDto.isMiniVersion)//Mini家具贴图
                            {
                                // Mini products get their texture set directly; others download
                                // theirs in a separate coroutine, so the texture may arrive after
                                // this method has finished.
                                CHouse3D_DragObject.current.SetMiniVersion3DProTexture(SetFurnture, proDto);
                            }
                            else
                            {
                                StartCoroutine(CHouse3D.cHouse3D.DownLoadTexture(SetFurnture, proDto));
                            }


                            DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();

                            //解决洞口镜像存在的问题
                            ChangeDoorWin.changeDoorWin.mirror_DoorAndWindow(holeDto.FlipStatus, holeDto.gUID, true, true);
                            // Mirroring is applied after scaling so that the stored FlipStatus is
                            // reflected on the placed model.
                            CHouse3D.cHouse3D.ShowModelMeshList();

                            if (ShareMethods.is3D && proDto != null)
                            {
                                CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                            }
                            // The shared counter of loaded 3D products is incremented once per
                            // built hole and reported to the scene controller.
                            ShareMethods.my3DProductTheCurrentLoad++;
                            CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);

                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobj Destroy  key = " + key, false);
                            // The placeholders and their dictionary entries are cleared only on
                            // this success path.
                            DownloadBoxExtensions.Destroy(_2DLoadingBoxDic, key);
                            DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
                            DownloadBoxExtensions.Destroy(loadingBoxs, key);
                            ShareMethods.shareMethods.CreateDoorWinEndChangeGuiZaoNi(WallData);
                        }
                    }
                }
                // The coroutine waits one frame before removing the hole DTO, so the entry stays
                // in _holeDtoDic during that frame.
                yield return 0;
                // The DTO is removed whenever the product ID matched, even if the model was not
                // built because the wall was missing or the asset was not cached.
                _holeDtoDic.Remove(key);
            }
        }
        yield return 0;
        // Only one key is handled per call, so at most one wall is rebuilt, and only after the
        // door or window has been placed.
        foreach (string wallKey in _reloadWalls.Keys)
        {
            RoomWallDto wallDto = _reloadWalls[wallKey];
            CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wallDto);//到门窗创建完毕之后再更新
        }
        _reloadWalls = null;
        temp = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateHoleGobj end");
    }
    /// <summary>
    /// 为该洞口设置在2D平铺图下的显示形态
    /// param::ActualObj 如果是普通门窗可以为空
    /// </summary>
    public GameObject Set2DPlanDoorWindowHoleTopImage(GameObject ActualObj, int categoryID, int length, int width)
    {
        ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage start", false);
        // Each category branch creates its own symbol prefab under houseAnchor when no object is
        // passed in. Sizes are divided by 10 in integer arithmetic; for example, a length of 905
        // gives 90.
        if (categoryID == (int)ProductEnum.Window || categoryID == (int)ProductEnum.SkylightWindow)//普通门窗、天窗
        {
            ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage 11", false);
            if (ActualObj == null)
            {
                ActualObj = NGUITools.AddChild(GlobalObject.houseAnchor, GlobalObject.ChuangHuObj);
            }
            UISprite centerLine = ActualObj.GetComponentInChildren<UISprite>();
            if (centerLine != null)
            {
                // Only the first UISprite found in the children is resized.
                centerLine.width = length / 10;
            }
            if (ActualObj.GetComponent<BoxCollider>() == null)
            {
                ActualObj.AddComponent<BoxCollider>();//碰撞
            }
            // The collider covers the symbol plus 5 on each axis. For example, 900 by 240 gives 95
            // by 29, with z -10.
            ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 5, width / 10 + 5, -10);
            // Under ProviderVersion 2 the inner child is re-centred and the sprite's height also
            // follows the width.
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                GameObject _chuangHu = ShareMethods.GetSubGameObjectBySubName(ActualObj, "ChuangHu");
                _chuangHu.transform.localPosition = new Vector3(0, 0, 0);
                if (centerLine != null)
                {
                    centerLine.height = width / 10;
                }
            }
        }
        else if (categoryID == (int)ProductEnum.FloorWindow)//落地窗
        {
            ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage 2", false);
            if (ActualObj == null)
            {
                ActualObj = NGUITools.AddChild(GlobalObject.houseAnchor, GlobalObject.LuoDiChuangObj);
            }
            UISprite centerLine = ActualObj.GetComponentInChildren<UISprite>();
            if (centerLine != null)
            {
                centerLine.width = length / 10;
            }
            if (ActualObj.GetComponent<BoxCollider>() == null)
            {
                ActualObj.AddComponent<BoxCollider>();//碰撞
            }
            ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 5, width / 10 + 5, -10);
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                GameObject ChuangHu = ShareMethods.GetSubGameObjectBySubName(ActualObj, "LuoDiChuang");
                ChuangHu.transform.localPosition = new Vector3(0, 0, 0);
                if (centerLine != null)
                {
                    centerLine.height = width / 10;
                }
            }
        }
        else if (categoryID == (int)ProductEnum.PiaoChuang)//飘窗
        {
            ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage 3", false);
            if (ActualObj == null)
            {
                ActualObj = NGUITools.AddChild(GlobalObject.houseAnchor, GlobalObject.PiaoChuangObj);
            }
            UISprite centerLine = ActualObj.GetComponentInChildren<UISprite>();
            if (centerLine != null)
            {
                centerLine.width = length / 10;
            }
            if (ActualObj.GetComponent<BoxCollider>() == null)
            {
                ActualObj.AddComponent<BoxCollider>();//碰撞
            }
            // A bay window's collider has a fixed height of 40, centred 20 up, so it reaches from
            // the wall line to 40 on one side whatever its width.
            ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 5, 40, -10);
            ActualObj.GetComponent<BoxCollider>().center = new Vector3(0f, 20, 0f);
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                GameObject _Piao = ShareMethods.GetSubGameObjectBySubName(ActualObj, "PiaoChuang");
                _Piao.transform.localPosition = new Vector3(0, 0, 0);
                if (centerLine != null)
                {
                    centerLine.height = width / 10;
                }
            }
        }
        else if (categoryID == (int)ProductEnum.HandleInDoor)//单开门
        {
            ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage 4", false);
            if (ActualObj == null)
            {
                ActualObj = NGUITools.AddChild(GlobalObject.houseAnchor, GlobalObject.DanKaiMenObj);
            }
            GameObject MenBan = ShareMethods.GetSubGameObjectBySubName(ActualObj, "MenBan");
            GameObject MenKuang = ShareMethods.GetSubGameObjectBySubName(ActualObj, "MenKuang");
            GameObject Men = ShareMethods.GetSubGameObjectBySubName(ActualObj, "Men");
            // The single door is resized only when all three children exist and carry sprites;
            // otherwise it is returned without resizing and without a collider.
            if (MenBan != null && MenKuang != null && Men != null && MenBan.GetComponent<UISprite>() && MenKuang.GetComponent<UISprite>() && Men.GetComponent<UISprite>())
            {
                UISprite MenBanSprite = MenBan.GetComponent<UISprite>();
                UISprite MenKuangSprite = MenKuang.GetComponent<UISprite>();
                UISprite MenSprite = Men.GetComponent<UISprite>();
                // For length 900 and width 240: the leaf is 90 tall and 18 wide at x -45, the
                // frame is 98 by 99, and Men is 90 by 12.
                MenBanSprite.height = length / 10;//根据门的大小重新设置大小
                MenBanSprite.width = length / 50;
                MenKuangSprite.width = length / 10 + 8;
                MenKuangSprite.height = length / 10 + length / 100;
                MenSprite.width = length / 10;
                MenSprite.height = (width / 10) / 2;
                MenBan.transform.localPosition = new Vector3(-length / 10 / 2, 0, 0);
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    //MenKuang的localPosition设置不上去是因为Parent下的localscale不是(1,1,1)
                    MenKuang.transform.localPosition = new Vector3(0, -(width / 10) / 2, 0);
                }
                else
                {
                    // ProviderVersion 1 uses a fixed frame offset and a fixed Men height of 10
                    // instead of values derived from the width.
                    MenKuang.transform.localPosition = new Vector3(0, -5, 0);
                    MenSprite.height = 10;
                }

                if (ActualObj != null)
                {
                    if (ActualObj.GetComponent<BoxCollider>() == null)
                    {
                        ActualObj.AddComponent<BoxCollider>();//碰撞
                    }
                    // For length 900 the collider is 110 wide and 100 + doorWinBoxFixNum tall,
                    // centred 45 up so it covers the swing. ProviderVersion 2 adds a further 20 to
                    // the height.
                    ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 20, length / 10 + 10 + doorWinBoxFixNum, 1);
                    ActualObj.GetComponent<BoxCollider>().center = new Vector3(0f, length / 10 / 2, -10f);
                    if (ShareMethods.currentProgramData.ProviderVersion == 2)//门与洞口碰撞体2.0的大小调整
                    {
                        ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 20, (length / 10) + 10 + 20 + doorWinBoxFixNum, 1);
                    }
                }
            }
        }
        else if (categoryID == (int)ProductEnum.DoubleDoor)//双门
        {
            ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage 5", false);
            if (ActualObj == null)
            {
                ActualObj = NGUITools.AddChild(GlobalObject.houseAnchor, GlobalObject.ShuangKaiMenObj);
            }
            GameObject LeftMenBan = ShareMethods.GetSubGameObjectBySubName(ActualObj, "LeftMenBan");
            GameObject RightMenBan = ShareMethods.GetSubGameObjectBySubName(ActualObj, "RightMenBan");
            GameObject MenKuang = ShareMethods.GetSubGameObjectBySubName(ActualObj, "MenKuang");
            GameObject Men = ShareMethods.GetSubGameObjectBySubName(ActualObj, "Men");

            // Unlike the single door, the double door's children are used without checks, so the
            // prefab must contain all four.
            UISprite MenSprite = Men.GetComponent<UISprite>();
            UISprite LeftMenBanSprite = LeftMenBan.GetComponent<UISprite>();
            UISprite RightMenBanSprite = RightMenBan.GetComponent<UISprite>();
            UISprite MenKuangSprite = MenKuang.GetComponent<UISprite>();
            MenKuangSprite.width = length / 10 + 8;
            MenKuangSprite.height = length / 10 / 2 + length / 100;
            MenSprite.width = length / 10;
            MenSprite.height = (width / 10) / 2;

            // Each leaf covers half the opening. For length 900, each leaf is 45 tall and 9 wide,
            // placed at x -45 and +45.
            LeftMenBanSprite.height = length / 10 / 2;//根据门的大小重新设置大小
            LeftMenBanSprite.width = length / 50 / 2;
            RightMenBanSprite.height = length / 10/2;//根据门的大小重新设置大小
            RightMenBanSprite.width = length / 50 / 2;
            LeftMenBan.transform.localPosition = new Vector3(-length / 10 / 2, 0, 0);
            RightMenBan.transform.localPosition = new Vector3(length / 10 / 2, 0, 0);
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                //MenKuang的localPosition设置不上去是因为Parent下的localscale不是(1,1,1)
                MenKuang.transform.localPosition = new Vector3(0, -(width / 10) / 2, 0);
            }
            else
            {
                MenKuang.transform.localPosition = new Vector3(0, -5, 0);
                MenSprite.height = 10;
            }
            if (ActualObj.GetComponent<BoxCollider>() == null)
            {
                ActualObj.AddComponent<BoxCollider>();//碰撞
            }
            // The height follows half the length, since each leaf swings only half as far. For
            // example, 900 gives 45 + 10 + doorWinBoxFixNum.
            ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 20, (length / 10 / 2) + 10 + doorWinBoxFixNum, 1);
            ActualObj.GetComponent<BoxCollider>().center = new Vector3(0f, (length / 10 / 2) / 2, -10f);
            if (ShareMethods.currentProgramData.ProviderVersion == 2)//门与洞口碰撞体2.0的大小调整
            {
                ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 20, (length / 10 / 2) + 10 + 20 + doorWinBoxFixNum, 1);
            }
        }
        else//推拉门
        {
            // Every category not matched above, such as a sliding door, takes this branch.
            ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage 6", false);
            if (ActualObj == null)
            {
                ActualObj = NGUITools.AddChild(GlobalObject.houseAnchor, GlobalObject.TuiLaMenObj);
            }
            UISprite centerLine = ActualObj.GetComponentInChildren<UISprite>();
            if (centerLine != null)
            {
                centerLine.width = length / 10;
            }
            if (ActualObj.GetComponent<BoxCollider>() == null)
            {
                ActualObj.AddComponent<BoxCollider>();//碰撞
            }
            ActualObj.GetComponent<BoxCollider>().size = new Vector3(length / 10 + 5, width / 10 + 5, -10);
            if (ShareMethods.currentProgramData.ProviderVersion == 2)
            {
                GameObject TuiLaMen = ShareMethods.GetSubGameObjectBySubName(ActualObj, "TuiLaMen");
                if (TuiLaMen != null)
                {
                    TuiLaMen.transform.localPosition = new Vector3(0, 0, 0);
                }
                if (centerLine != null)
                {
                    centerLine.height = width / 10;
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("Set2DPlanDoorWindowHoleTopImage end", false);
        // Returns the object that was passed in, or the prefab instance created above.
        return ActualObj;
    }

    /// <summary>
    /// 先创建洞口3D物体，创建洞口物体后挂到创建好的洞口mesh上做突出物 运算的时候使用
    /// </summary>
    /// <param name="SetFurnture"></param>
    public void MakeWallHoleMesh(GameObject SetFurnture)
    {
        // Furniture_XNT is searched first under the model's first child and then under the whole
        // model. The last argument is true only when it is found through the second search.
        if (SetFurnture != null && SetFurnture.transform.GetChild(0) != null)
        {
            GameObject Furniture_XNT = ShareMethods.GetSubGameObjectBySubName(SetFurnture.transform.GetChild(0).gameObject, "Furniture_XNT");
            if (Furniture_XNT != null)
            {
                StartCoroutine(MakeWallHoleMeshCreateGObj(SetFurnture, Furniture_XNT, false));
            }
            else
            {
                Furniture_XNT = ShareMethods.GetSubGameObjectBySubName(SetFurnture, "Furniture_XNT");
                if (Furniture_XNT != null)
                {
                    StartCoroutine(MakeWallHoleMeshCreateGObj(SetFurnture, Furniture_XNT, true));
                }
            }
        }
    }
    #endregion
}
