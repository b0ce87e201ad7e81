/*
 * Edits the furniture item the user has selected in the 3D scene: ceilings, ceiling lights,
 * sculptures and decorative paintings, as well as model, texture and price swaps. Most methods
 * pass the clicked object to CHouse3D_Drag.getXNT, read FurnitureInfo3D from the object it
 * returns, and take its RoomProductDto. Before changing anything they usually insert a
 * ChangeFurniture undo entry. They then set the transform and write sizes back as
 * "length_width_height" strings and coordinates as "x_z" strings. Scale is always the requested
 * size divided by the matching originalSize part. Conversions between scene units and stored sizes
 * go through the shared factors ShareMethods.furnitureScale and ShareMethods.exceptNum, and some
 * methods also update matching entries in ShareMethods.currentProgramData.RoomProductDtoList.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public partial class ChangeProduct : MonoBehaviour
{

    //修改吊顶宽度和长度
    public void ModificationFurredCeilingWidthAndLength(Params paramsData, GameObject _3dObj, bool isInfoIOS, bool isCreate = false)
    {
        ShareMethods.shareMethods.AddLogStrMessage("ModificationFurredCeilingWidthAndLength begin",false);
        // Each failed lookup here and below closes the ceiling message panel if it is open and
        // enabled, then shows a toast and returns, so the panel does not stay open for an object
        // that cannot be edited.
        if (paramsData == null || _3dObj == null)
        {
            if (UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>() != null && UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().enabled == true)
            {
                UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().Close();
            }
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("无法完成操作,请重新选择吊顶.", 0);
            return;
        }

        // FurnitureInfo3D is read from the object getXNT returns, but scale and position below are
        // applied to _3dObj itself, so the two objects can differ.
        GameObject _XXNT = CHouse3D_Drag.getXNT(_3dObj);
        if (_XXNT == null)
        {
            if (UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>() != null && UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().enabled == true)
            {
                UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().Close();
            }
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("无法完成操作,请重新选择吊顶.", 0);
            return;
        }

        FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
        if (_3dFurnitureInfo == null)
        {
            if (UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>() != null && UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().enabled == true)
            {
                UIBaseManger.GetWindow<HouseChick3DFurrMessagePanel>().Close();
            }
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("无法完成操作,请重新选择吊顶.", 0);
            return;
        }

        RoomProductDto _dPro = _3dFurnitureInfo.GetMyProductDto();
        // When isCreate is true, no undo entry is recorded. Otherwise the entry is inserted before
        // any field of _dPro is changed.
        if (!isCreate)
        {
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, _dPro, string.Empty, null);
        }
        // A value of 1 fits the ceiling to the whole room it belongs to. Any other value sizes it
        // from paramsData's length, width, height and margin.
        if (paramsData.isBeFullOf == 1)//全屋
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationFurredCeilingWidthAndLength paramsData.isBeFullOf == 1", false);

            RoomDto _room = ShareMethods.GetRoomDtoDataByProduct(_dPro.gUID);
            List<Vector2> inRoomPoints = new List<Vector2>();

            // Collects the XZ corners of every wall face that faces this room. Walls that cannot
            // be found or have DeleteStatus 1 are skipped. Both sides, WallMesh_A and WallMesh_B,
            // are tested, and a side counts only when GetWallMeshInRoom returns this same room.
            if (_room != null && _room.WallGUIDList.Count > 0)
            {
                for (int w = 0; w < _room.WallGUIDList.Count; w++)
                {
                    RoomWallDto wall = ShareMethods.GetWallDataByGUID(_room.WallGUIDList[w]);
                    if (wall == null || wall.DeleteStatus == 1)
                    {
                        continue;
                    }

                    GameObject _3dWall = CHouse3D.cHouse3D.getWallByGUID(_room.WallGUIDList[w]);
                    if (_3dWall != null)
                    {

                        GameObject wallmeshA = null;
                        if (_3dWall.transform.Find("WallMesh_A") != null)
                        {
                            wallmeshA = _3dWall.transform.Find("WallMesh_A").gameObject;
                        }
                        if (wallmeshA != null)
                        {
                            RoomDto _find_room = ShareMethods.GetWallMeshInRoom(wall, wallmeshA);
                            if (_find_room != null && _find_room.gUID == _room.gUID)
                            {
                                // The renderer's world bounds give the face's two extreme corners,
                                // projected onto the floor plane, so Vector2.y holds world z.
                                // Contains keeps the same corner from being added twice when walls
                                // share it.
                                Vector2 maxV = new Vector2(wallmeshA.GetComponent<Renderer>().bounds.max.x, wallmeshA.GetComponent<Renderer>().bounds.max.z);
                                Vector2 minV = new Vector2(wallmeshA.GetComponent<Renderer>().bounds.min.x, wallmeshA.GetComponent<Renderer>().bounds.min.z);
                                if (!inRoomPoints.Contains(maxV))
                                {
                                    inRoomPoints.Add(maxV);
                                }
                                if (!inRoomPoints.Contains(minV))
                                {
                                    inRoomPoints.Add(minV);
                                }
                            }
                        }

                        GameObject wallmeshB = null;
                        if (_3dWall.transform.Find("WallMesh_B") != null)
                        {
                            wallmeshB = _3dWall.transform.Find("WallMesh_B").gameObject;
                        }

                        if (wallmeshB != null)
                        {
                            RoomDto _find_room = ShareMethods.GetWallMeshInRoom(wall, wallmeshB);
                            if (_find_room != null && _find_room.gUID == _room.gUID)
                            {
                                Vector2 maxV = new Vector2(wallmeshB.GetComponent<Renderer>().bounds.max.x, wallmeshB.GetComponent<Renderer>().bounds.max.z);
                                Vector2 minV = new Vector2(wallmeshB.GetComponent<Renderer>().bounds.min.x, wallmeshB.GetComponent<Renderer>().bounds.min.z);
                                if (!inRoomPoints.Contains(maxV))
                                {
                                    inRoomPoints.Add(maxV);
                                }
                                if (!inRoomPoints.Contains(minV))
                                {
                                    inRoomPoints.Add(minV);
                                }
                            }
                        }
                    }
                }
            }

            // If no face matched, the full-room branch changes nothing on the object or its DTO,
            // although the undo entry above may already be recorded.
            if (inRoomPoints.Count > 0)
            {
                ShareMethods.shareMethods.AddLogStrMessage("ModificationFurredCeilingWidthAndLength paramsData.isBeFullOf == 1 inRoomPoints.Count ",false);

                //求出整个包围盒
                float minX = inRoomPoints[0].x;
                float maxX = inRoomPoints[0].x;
                float minY = inRoomPoints[0].y;
                float maxY = inRoomPoints[0].y;

                for (int i = 0; i < inRoomPoints.Count; i++)
                {
                    Vector2 point = inRoomPoints[i];
                    if (minX > point.x)
                    {
                        minX = point.x;
                    }
                    if (maxX < point.x)
                    {
                        maxX = point.x;
                    }

                    if (minY > point.y)
                    {
                        minY = point.y;
                    }
                    if (maxY < point.y)
                    {
                        maxY = point.y;
                    }
                }

                // Extents in scene units are multiplied by furnitureScale and exceptNum to get
                // size units. This is the inverse of the margin conversion in the else branch,
                // which divides by the same two factors.
                float length = Mathf.Abs(maxX - minX) * ShareMethods.furnitureScale * ShareMethods.exceptNum;
                float width = Mathf.Abs(maxY - minY) * ShareMethods.furnitureScale * ShareMethods.exceptNum;

                string[] skSize = _dPro.originalSize.Split('_');
                string[] reSize = _dPro.realSize.Split('_');

                // The vertical scale keeps the current ratio of real height to original height,
                // because fitting to the room changes only the footprint.
                float _y = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(reSize[2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(skSize[2]);

                // Tests whether the model's child is turned about 0 or 180 degrees. The angle plus
                // 0.1, mod 180, must be under 5. For example, 180 gives 0.1 and keeps the axes,
                // while 90 gives 90.1 and swaps the original x and z sizes. An angle of 179 gives
                // 179.1, so it is also treated as turned.
                if (Mathf.Abs((_3dObj.transform.GetChild(0).localEulerAngles.y + 0.1f) % 180) < 5f)
                {
                    _3dObj.transform.localScale = new Vector3(length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(skSize[0]), _y,
                        width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(skSize[1]));
                }
                else
                {
                    _3dObj.transform.localScale = new Vector3(length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(skSize[1]), _y,
                       width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(skSize[0]));
                }

                // Centres the ceiling on the room box and keeps its current height.
                _3dObj.transform.localPosition = new Vector3(((maxX + minX) / 2), _3dObj.transform.localPosition.y, ((maxY + minY) / 2));

                // _dPro gets the centre in scene units. Every list entry with the same gUID is
                // then given the centre times exceptNum. If _dPro is one of those entries, the
                // scaled value is what remains.
                _dPro.coordinate = (((maxX + minX) / 2)) + "_" + (((maxY + minY) / 2));
                _dPro.realSize = length + "_" + width + "_" + reSize[2];
                foreach (RoomProductDto modifyPro in ShareMethods.currentProgramData.RoomProductDtoList)
                {
                    if (modifyPro.gUID == _dPro.gUID)
                    {
                        modifyPro.realSize = length + "_" + width + "_" + reSize[2];
                        modifyPro.coordinate = (((maxX + minX) / 2) * ShareMethods.exceptNum) + "_" + (((maxY + minY) / 2) * ShareMethods.exceptNum);
                    }
                }
                // Only the full-room branch refreshes through TwoClickDiaoDing, and only when
                // isInfoIOS is set.
                if(isInfoIOS)
                {
                    CHouse3D.cHouse3D.TwoClickDiaoDing(_dPro);
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationFurredCeilingWidthAndLength 1",false);
            // Converts the margin into a scene height by dividing by furnitureScale and then by
            // exceptNum.
            _3dObj.transform.localPosition = new Vector3(_3dObj.transform.localPosition.x, (float)paramsData.margin/ShareMethods.furnitureScale/ShareMethods.exceptNum, _3dObj.transform.localPosition.z);

            // A zero margin is stored as 0 directly. Any other margin is stored after dividing by
            // furnitureScale only, not by exceptNum.
            if (paramsData.margin == 0)
            {
                _dPro.setProMarginFloor(0);
            }
            else
            {
                _dPro.setProMarginFloor(paramsData.margin / ShareMethods.furnitureScale);
            }

            ShareMethods.shareMethods.AddLogStrMessage("ModificationFurredCeilingWidthAndLength paramsData.isBeFullOf != 1", false);

            string[] SkSize = _dPro.realSize.Split('_');
            string[] oSize = _dPro.originalSize.Split('_');
            // The height scale is the requested height over the original height. For example, an
            // original of 100 and a request of 50 give 0.5.
            float _y = (float)paramsData.height / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[2]);
            // Uses the same 0/180-degree test as the full-room branch to decide whether the
            // original x and z sizes are swapped.
            if (Mathf.Abs((_3dObj.transform.GetChild(0).localEulerAngles.y + 0.1f) % 180) < 5f)
            {
                _3dObj.transform.localScale = new Vector3((float)paramsData.length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[0]), _y,
                    (float)paramsData.width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[1]));
            }
            else
            {
                _3dObj.transform.localScale = new Vector3((float)paramsData.length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[1]), _y,
                    (float)paramsData.width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[0]));
            }

            // realSize keeps the order length_width_height, which matches the indices 0, 1 and 2
            // read from originalSize.
            _dPro.realSize = (paramsData.length) + "_" + (paramsData.width) + "_" + (paramsData.height);

        }
        ShareMethods.shareMethods.AddLogStrMessage("ModificationFurredCeilingWidthAndLength paramsData.isBeFullOf end", false);
    }

    //修改吊顶角度
    public void ModificationFurredCeilingAngle(Params paramsData, GameObject _3dObj)
    {
        // Turns the ceiling by 90 degrees on each call. Only _3dObj is checked for null, so the
        // object returned by getXNT must exist and carry FurnitureInfo3D.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationFurredCeilingAngle start",false);
        if (_3dObj == null)
        {
            return;
        }
        GameObject _XXNT = CHouse3D_Drag.getXNT(_3dObj);
        FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
        RoomProductDto _dPro = _3dFurnitureInfo.GetMyProductDto();
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, _dPro, string.Empty, null);
        // The new angle is the current child y angle plus 90. For example, 270 becomes 360, and
        // Unity reports that as 0 on the next read, so four calls return to the start.
        float _angle = _3dObj.transform.GetChild(0).localEulerAngles.y + 90;
        _3dObj.transform.GetChild(0).localEulerAngles = new Vector3(0, _angle, 0);
        foreach (RoomProductDto modifyPro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (modifyPro.gUID == _dPro.gUID)
            {
                modifyPro.angle = _angle;
            }
        }
        // Rebuilding realSize keeps only its first three '_' parts. A string with fewer than three
        // parts throws IndexOutOfRangeException.
        string[] newSize = _dPro.realSize.Split('_');

        _dPro.realSize = newSize[0] + "_" + newSize[1] + "_" + newSize[2];
        // TwoClickDiaoDing is called with the DTO after the angle on the list entries has been
        // updated.
        CHouse3D.cHouse3D.TwoClickDiaoDing(_dPro);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationFurredCeilingAngle end",false);
    }

    //更改物品模型
    public IEnumerator ChangeProductModelAndMakeUp(string ModelID, string MakeUpID, int priceID, GameObject currentChooseProduct)
    {
        // Sets the batch-texture flag and shows loading before any work, and this coroutine does
        // not clear either of them.
        ShareMethods.shareMethods.beginBatchChangeTexture = true;
        CUserInterface.fnSetLoading("1");

        ShareMethods.shareMethods.AddLogStrMessage("ChangeProductModelAndMakeUp start ModelID=" + ModelID,false);
        GameObject _XXNT = CHouse3D_Drag.getXNT(currentChooseProduct);
        if (_XXNT != null)
        {
            if (_XXNT.GetComponent<FurnitureInfo3D>() != null)
            {
                FurnitureInfo3D furinfo3DData = _XXNT.GetComponent<FurnitureInfo3D>();
                RoomProductDto _roomPro = furinfo3DData.GetMyProductDto();
                // A different ModelID means the model itself is replaced. Otherwise only the
                // makeup, meaning the texture, may change.
                if (_roomPro != null && ModelID != _roomPro.ModelID)//更换模型
                {
                    ShareMethods.shareMethods.AddLogStrMessage("ChangeProductModelAndMakeUp 1", false);

                    // The price is matched by the object's name, so it is changed while the object
                    // still exists.
                    if (priceID != 0)
                    {
                        ChangeCurProPriceID(priceID, currentChooseProduct);
                    }
                    // After this point the object is rebuilt from a download. Its location comes
                    // from the stored coordinate divided by exceptNum, which undoes the
                    // multiplication used when coordinates are saved, and it keeps the same GUID.
                    Destroy(currentChooseProduct);
                    ProductModels modelData = CSencesController.Instance.fnGetProductModels(ModelID);
                    FurnitureData furD = new FurnitureData();
                    string[] size = _roomPro.coordinate.Split('_');
                    furD.furLocation = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[0]) / ShareMethods.exceptNum,
                        DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[1]) / ShareMethods.exceptNum);
                    furD.GUID = _roomPro.gUID;
                    // The DTO is given the new model and makeup IDs before the download starts. A
                    // clone of the old FurnitureInfo3D goes with the request, because the original
                    // component is destroyed along with the object.
                    _roomPro.ModelID = ModelID;
                    _roomPro.MakeupID = MakeUpID;

                    ShareMethods.shareMethods.AddLogStrMessage("ChangeProductModelAndMakeUp 1 1", false);
                    DownloadManage.downloadManage.downloadModelAssetCallBackTo(modelData
                        , new DownloadManage.DownLoadModelCallBackTo(CHouse3D.cHouse3D.DownLoadModelCallBackTo), furD, furinfo3DData.Clone());

                    // Waits one frame. By then Unity has finished destroying currentChooseProduct,
                    // so the price call below no longer matches this object in the model-change
                    // path.
                    yield return 0;
                }
                else
                {
                    // int.Parse throws on a non-numeric MakeUpID. A makeup ID of 0 means no
                    // texture change.
                    if (_roomPro != null && !string.IsNullOrEmpty(MakeUpID) && int.Parse(MakeUpID) != 0)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("ChangeProductModelAndMakeUp 2", false);
                        _roomPro.MakeupID = MakeUpID;
                        ProductModelTextures modelMakeUp = CSencesController.Instance.fnGetProductModelTextures(MakeUpID);
                        if (currentChooseProduct != null)
                        {
                            // Product parameters are fetched the first time they are needed and
                            // cached on the component.
                            if (furinfo3DData.dtoParms == null)
                            {
                                furinfo3DData.dtoParms = CSencesController.Instance.fnGetProducts(_roomPro.productID, null, null);
                            }
                            if (furinfo3DData.dtoParms != null)
                            {
                                if (furinfo3DData.dtoParms.ModelList != null)
                                {
                                    foreach (ProductModels model in furinfo3DData.dtoParms.ModelList)
                                    {
                                        // The makeup list of the model in use is replaced with the
                                        // single new texture. The download then applies that
                                        // texture to the object that is still shown.
                                        if (model != null && model.ID == _roomPro.ModelID)
                                        {
                                            model.ModelMakeUPList.Clear();
                                            model.ModelMakeUPList.Add(modelMakeUp);
                                            break;
                                        }
                                    }
                                    ShareMethods.shareMethods.AddLogStrMessage("ChangeProductModelAndMakeUp 2 2", false);
                                    StartCoroutine(CHouse3D.cHouse3D.DownLoadTexture(currentChooseProduct, modelMakeUp, furinfo3DData.dtoParms));
                                }
                            }
                        }
                    }

                }

                // In the texture-only path this is the only price update. In the model-change
                // path, the destroyed object fails the null check inside ChangeCurProPriceID, so
                // nothing is changed here.
                if (priceID != 0)
                {
                    ChangeCurProPriceID(priceID, currentChooseProduct);
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("ChangeProductModelAndMakeUp end",false);

    }

    private void ChangeCurProPriceID(int priceID, GameObject currentChooseProduct)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCurProPriceID start",false);
        // Matches by the GameObject name containing the product's gUID and stops at the first
        // match. The price ID is stored as a string, and the price is looked up from it.
        foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (currentChooseProduct != null && currentChooseProduct.name.Contains(pro.gUID))
            {
                pro.productPriceID = priceID + string.Empty;
                pro.price = CSencesController.Instance.GetProductPriceByPriceID((priceID));
                break;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCurProPriceID end", false);
    }

    //修改光源范围
    public void ChangeShadowLightRange(float range, GameObject currentChooseProduct)
    {
    }

    //修改光源亮度
    public void ChangeShadowLightBright(float bright, GameObject currentChooseProduct)
    {
    }

    //修改光源类型
    public void ChangeShadowLightType(string changeType, GameObject currentChooseProduct)
    {
    }

    //修改筒灯范围
    public void ChangeCeilingLightRange(float range, GameObject currentChooseProduct)
    {
        // No undo entry is recorded here. The Light component is read from the getXNT object, and
        // the DTO is updated even when there is no Light.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightRange start range=" + range,false);
        GameObject _XXNT = CHouse3D_Drag.getXNT(currentChooseProduct);
        FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
        Light light = _XXNT.GetComponent<Light>();
        if (light != null)
        {
            // The light's range is ten times the stored value. For example, a range of 0.5 gives a
            // Light.range of 5.
            light.range = range * 10;
        }
        RoomProductDto _pro = _3dFurnitureInfo.GetMyProductDto();
        _pro.lightRange = range;
    }
    //修改物品w,l,h
    public void ChangeCeilingLightScale(Params paramsData, GameObject _3dObj)
    {
        // Scales each axis as requested size over original size. Unlike the ceiling methods, it
        // never swaps x and z for rotation.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightScale start ",false);
        GameObject _XXNT = CHouse3D_Drag.getXNT(_3dObj);
        FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
        RoomProductDto _dPro = _3dFurnitureInfo.GetMyProductDto();
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, _dPro, string.Empty, null);
        string[] skSize = _dPro.realSize.Split('_');
        string[] oSize = _dPro.originalSize.Split('_');
        _3dObj.transform.localScale = new Vector3((float)paramsData.length / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[0]), (float)paramsData.height / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[2]),
                (float)paramsData.width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[1]));
        _dPro.realSize = (paramsData.length) + "_" + (paramsData.width) + "_" + (paramsData.height);
        // The margin sets the height as margin / furnitureScale / exceptNum, and the stored margin
        // is divided by furnitureScale only, as for ceilings.
        _3dObj.transform.localPosition = new Vector3(_3dObj.transform.localPosition.x,(float)paramsData.margin/ShareMethods.furnitureScale/ShareMethods.exceptNum, _3dObj.transform.localPosition.z);
        _dPro.setProMarginFloor(paramsData.margin / ShareMethods.furnitureScale);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightScale end ",false);
    }


    //筒灯微调
    public void ChangCeilingLightFineTuning(string tuningType, GameObject _3dGObj)
    {
        // Each guard returns before the undo entry is recorded, so a failed lookup leaves no undo
        // step.
        if (_3dGObj == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangCeilingLightFineTuning start tuningType=" + tuningType,false);
        GameObject _3d = CHouse3D_Drag.getXNT(_3dGObj);
        if (_3d == null)
        {
            return;
        }
        FurnitureInfo3D _3dFurnitureInfo = _3d.GetComponent<FurnitureInfo3D>();
        if (_3dFurnitureInfo == null)
        {
            return;
        }
        RoomProductDto roomProductDtoData = _3dFurnitureInfo.GetMyProductDto();
        if (roomProductDtoData == null)
        {
            return;
        }
        // Each press moves the object by 0.05 scene units.
        float widSpace = 0.05f;

        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, roomProductDtoData, string.Empty, null);

        Vector3 _p = _3dGObj.transform.localPosition;
        //上下左右
        if (tuningType == "up")
        {
            _3dGObj.transform.localPosition = new Vector3(_p.x, _p.y, _p.z + widSpace);
        }
        else if (tuningType == "down")
        {
            _3dGObj.transform.localPosition = new Vector3(_p.x, _p.y, _p.z - widSpace);
        }
        else if (tuningType == "left")
        {
            _3dGObj.transform.localPosition = new Vector3(_p.x - widSpace, _p.y, _p.z);
        }
        else if (tuningType == "right")
        {
            _3dGObj.transform.localPosition = new Vector3(_p.x + widSpace, _p.y, _p.z);
        }

        // Stores the coordinate as local position times exceptNum, the same scaled form written to
        // list entries when a ceiling is fitted to a room.
        roomProductDtoData.coordinate = (_3dGObj.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (_3dGObj.transform.localPosition.z * ShareMethods.exceptNum);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangCeilingLightFineTuning end",false);
    }

    //修改筒灯亮度
    public void ChangeCeilingLightBright(float bright, GameObject currentChooseProduct)
    {
        // The light's intensity is ten times the stored lightness. No undo entry is recorded.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightBright start bright="+bright, false);
        GameObject _XXNT = CHouse3D_Drag.getXNT(currentChooseProduct);
        FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
        Light light = _XXNT.GetComponent<Light>();
        if (light != null)
        {
            light.intensity = bright * 10;
        }
        RoomProductDto _pro = _3dFurnitureInfo.GetMyProductDto();
        _pro.lightness = bright;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightBright end", false);
    }

    //修改筒灯类型
    public void ChangeCeilingLightType(string changType, GameObject currentChooseProduct)
    {
        // Returns before touching the DTO when the getXNT object has no Light.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightType start changType="+changType,false);
        GameObject _XXNT = CHouse3D_Drag.getXNT(currentChooseProduct);
        FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
        Light light = _XXNT.GetComponent<Light>();
        if (light == null)
        {
            return;
        }
        // Three presets set fixed intensity and range values. An unrecognised type keeps the
        // light's current values, but they are still written back and the recolouring below still
        // runs.
        if (changType == "LengLight_DJ")
        {
            light.intensity = 1f;
            light.range = 10f;
        }
        else if (changType == "NuanLight_DJ")
        {
            light.intensity = 5f;
            light.range = 10f;
        }
        else if (changType == "ZiranLight_DJ")
        {
            light.intensity = 2.5f;
            light.range = 5f;
        }
        RoomProductDto _pro = _3dFurnitureInfo.GetMyProductDto();
        // Dividing by 10 reverses the scaling in the range and brightness methods. For example,
        // the "NuanLight_DJ" preset, intensity 5 and range 10, is stored as lightness 0.5 and
        // lightRange 1.
        _pro.lightRange = light.range / 10;
        _pro.lightness = light.intensity / 10;

        // Tints every sibling under the light's parent to a gray level of fMainColor + intensity ×
        // fManColorXishu. Each child must have a Renderer, and reading .material gives each
        // renderer its own material instance.
        Transform _XXNT_Parent = _XXNT.transform.parent;
        for (int i = 0; i < _XXNT_Parent.childCount; i++)
        {
            Transform child = _XXNT_Parent.GetChild(i);
            child.GetComponent<Renderer>().material.color = new Color(fMainColor + light.intensity * fManColorXishu, fMainColor + light.intensity * fManColorXishu
            , fMainColor + light.intensity * fManColorXishu, 1);
        }

        // The refresh runs after the DTO holds the preset values.
        CHouse3D.cHouse3D.TwoClickXiDingDeng(_pro);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeCeilingLightType end", false);
    }

    //修改雕塑装饰画的宽高
    public void ModificationSculptureWidthAndLength(Params paramsData, GameObject _3dObj)
    {
        // Checks both arguments, the getXNT result, its FurnitureInfo3D and the DTO, and skips the
        // undo entry whenever one of them is missing.
        if (_3dObj == null || paramsData==null)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSculptureWidthAndLength start", false);
        GameObject _XXNT = CHouse3D_Drag.getXNT(_3dObj);
        if (_XXNT != null)
        {
            FurnitureInfo3D _3dFurnitureInfo = _XXNT.GetComponent<FurnitureInfo3D>();
            if (_3dFurnitureInfo != null)
            {
                RoomProductDto _pro = _3dFurnitureInfo.GetMyProductDto();
                if (_pro != null)
                {
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, _pro, string.Empty, null);
                    string[] oSize = _pro.originalSize.Split('_');
                    // Width is scaled against the original x size and height against the original
                    // z size. The third scale component is fixed at 1, so depth keeps its model
                    // size.
                    _3dObj.transform.localScale = new Vector3((float)paramsData.width / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[0]), (float)paramsData.height / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oSize[2]), 1);

                    // The middle part of realSize is copied from the original depth, so the stored
                    // order stays width_depth_height.
                    _pro.realSize = (paramsData.width) + "_" + oSize[1] + "_" + (paramsData.height);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationSculptureWidthAndLength end", false);
    }
}
