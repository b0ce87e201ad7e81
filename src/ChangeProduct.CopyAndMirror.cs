/*
 * Adds furniture copy and mirror operations to ChangeProduct, working on a product's 2D plan
 * object, its 3D object and the RoomProductDto record that ties them together by GUID.
 * FurnitureCopyTo is a coroutine that finds the paired objects and FurnitureInfo3D data for a
 * clicked object. It then either hands the work to GroupController.copyGroup or clones the record
 * under a new GUID, works out an offset position kept inside the room walls, and instantiates
 * copies of both objects. Finally it registers the copy in CHouse3D.FurnitureInfoList and the
 * current program's RoomProductDtoList and records an undo step. The lastCopyGUID and lastCopyV2
 * fields carry state from one copy call to the next, so repeated copies of one source line up side
 * by side. FurnitureMirrorImage finds the same objects, records undo, stores the two-character
 * code in FlipStatus, and calls MirrorOverturn, which turns that code into signs on localScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public partial class ChangeProduct : MonoBehaviour
{
    /// <summary>
    /// Coroutine, so callers must run it through StartCoroutine for the yields to work. _Obj is the
    /// 3D object when Is3D is true and the 2D plan object otherwise. For a grouped product it
    /// yields the group copy coroutine, so this method only finishes after the group copy has
    /// finished.
    /// </summary>
    public IEnumerator FurnitureCopyTo(GameObject _Obj, bool Is3D = false)
    {
        Debug.Log("FurnitureCopyTo timer 1= " + ShareMethods.GetCurTime("HH:mm:ss:fff"));

        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo start Is3D= " + Is3D);

        // A null _Obj skips all copying, but the ZuHe button check at the end still runs.
        if (_Obj != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo begin");

            GameObject _2dObj = null;
            GameObject _3dGObj = null;
            FurnitureInfo3D furData3D = null;
            // In 3D the picked object may be a child mesh, so getXNT looks for the parent that
            // holds FurnitureInfo3D and falls back to the object itself. The 2D counterpart is
            // then found through myProGUID.
            if (Is3D)
            {
                ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 1");
                _3dGObj = _Obj;
                GameObject xnt3DParent = CHouse3D_Drag.getXNT(_3dGObj);
                if (xnt3DParent != null)
                {
                    furData3D = xnt3DParent.GetComponent<FurnitureInfo3D>();
                }
                else
                {
                    if (_3dGObj.GetComponent<FurnitureInfo3D>() != null)
                        furData3D = _3dGObj.GetComponent<FurnitureInfo3D>();
                }

                if (furData3D != null)
                {
                    _2dObj = ShareMethods.GetProductGObj(furData3D.myProGUID);
                }
            }
            else
            {
                // In 2D the object's name is the product GUID (copies are named the same way
                // below), and that name is used to find the 3D object. When no 3D object exists,
                // the FurnitureInfo3D is read from the 2D object itself.
                ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 2");
                _2dObj = _Obj;
                _3dGObj = ShareMethods.GetProduct3DGObj(_2dObj.name);
                if (_3dGObj != null)
                {
                    GameObject xnt3DParent = CHouse3D_Drag.getXNT(_3dGObj);
                    if (xnt3DParent != null)
                    {
                        furData3D = xnt3DParent.GetComponent<FurnitureInfo3D>();
                    }
                    else
                    {
                        if (_3dGObj.GetComponent<FurnitureInfo3D>() != null)
                            furData3D = _3dGObj.GetComponent<FurnitureInfo3D>();
                    }
                }
                else
                {
                    furData3D = _2dObj.GetComponent<FurnitureInfo3D>();
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 3");

            Debug.Log("FurnitureCopyTo timer 2= " + ShareMethods.GetCurTime("HH:mm:ss:fff"));

            // Without FurnitureInfo3D nothing is copied; the method only logs and runs the final
            // button check.
            if (furData3D != null)
            {
                RoomProductDto _oldPro = furData3D.GetMyProductDto();
                HouseGroupProduct cHouseGroup = null;HouseGroupProduct cHouseLeve1Group = null;
                if (_oldPro != null)
                {
                    GroupController.Instance.GetProductInGroupAndLevel1Group(_oldPro.gUID, out cHouseGroup, out cHouseLeve1Group);
                }

                // Only a product whose lookup returns a level-1 group is copied as a whole group.
                // The last-copy GUID and position are passed along so group copies can continue
                // the same placement chain.
                if (cHouseLeve1Group != null)
                {
                    yield return GroupController.Instance.copyGroup(cHouseGroup, cHouseLeve1Group, Is3D, lastCopyGUID, lastCopyV2);
                }
                else
                {
                    ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 11");
                    RoomProductDto _newPro = new RoomProductDto();
                    // The clone gets a fresh GUID so it is a separate record. Its
                    // miniModelChangeMat list is replaced by a new list of cloned entries, so the
                    // copy never shares that list object with the original.
                    _newPro = _oldPro.Clone();


                    _newPro.gUID = System.Guid.NewGuid().ToString();

                    _newPro.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    foreach (var myChangeMat in _oldPro.miniModelChangeMat)
                    {
                        _newPro.miniModelChangeMat.Add(myChangeMat.Clone());
                    }
                    ShareMethods.shareMethods.addProToUsed(_newPro.productID);

                    // Links to bedding, to products placed on it and to the product it sits under
                    // are cleared, so the copy starts unattached to the original's related
                    // products.
                    _newPro.BeddingGUID = string.Empty;
                    _newPro.clearOnProductGUIDList();
                    _newPro.UpProductGUID = string.Empty;

                    ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 12");

                    // realSize is read as "width_height". Each part is divided by furnitureScale
                    // and truncated to int. For example, "1200_600" with a scale of 10 gives
                    // _widthPro 120 and _highPro 60.
                    string[] realSizes = _newPro.realSize.Split('_');
                    int _widthPro = (int)(float.Parse(realSizes[0]) / ShareMethods.furnitureScale);
                    int _highPro = (int)(float.Parse(realSizes[1]) / ShareMethods.furnitureScale);
                    Vector2 _v2 = new Vector2();
                    if (_2dObj != null || _3dGObj != null)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 13");
                        // When the same source is copied again, the new copy goes one width to the
                        // right of the previous copy. Example: source at x=100, width 120 gives
                        // copies at 220, then 340, then 460. Otherwise the start point is the
                        // source's 2D position plus one width, or its 3D x/z position times
                        // exceptNum to convert it into 2D units.
                        if (lastCopyGUID != null && lastCopyGUID == _oldPro.gUID)
                        {
                            _v2 = new Vector2(lastCopyV2.x + _widthPro, lastCopyV2.y);
                        }
                        else
                        {
                            if (_2dObj != null)
                            {
                                _v2 = new Vector2(_2dObj.transform.localPosition.x + _widthPro, _2dObj.transform.localPosition.y);
                            }
                            else if (_3dGObj != null)
                            {
                                _v2 = new Vector2(_3dGObj.transform.localPosition.x * ShareMethods.exceptNum + _widthPro, _3dGObj.transform.localPosition.z * ShareMethods.exceptNum);
                            
                            }
                        }

                        RoomDto _roomDto = ShareMethods.GetRoomDtoDataByGUID(_newPro.RoomDtoGuid);
                        // When TriangleInPolygonOuter returns true for the proposed point, the
                        // point is first moved back by one width and one height. The code then
                        // looks for the nearest wall to the left along the horizontal through _v2
                        // and _v2A, which is 10 units to its left.
                        if (_roomDto != null && ShareMethods.TriangleInPolygonOuter(_roomDto.WallGUIDList, _v2))
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 14");
                            _v2 = new Vector2(_v2.x - _widthPro, _v2.y - _highPro);
                            Vector2 _v2A = new Vector2(_v2.x - 10, _v2.y);
                            bool _1st1 = true;
                            float _closetNum1 = 0;
                            // Deleted walls and walls with a missing end point are skipped. Of the
                            // cross points left of _v2, the largest x wins, which is the closest
                            // wall on the left.
                            foreach (string wallGUID1 in _roomDto.WallGUIDList)
                            {
                                Vector2 _v4 = Vector2.zero;
                                RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID1);
                                if (wallData == null || wallData.DeleteStatus == (int)DeleteStatusEnum.Deleted)
                                {
                                    continue;
                                }
                                else
                                {
                                    RoomPointDto pointD = ShareMethods.GetPointDataByGUID(wallData.BeginPointGUID);
                                    RoomPointDto pointK = ShareMethods.GetPointDataByGUID(wallData.EndPointGUID);
                                    if (pointD != null && pointK != null)
                                    {
                                        Vector2 _v3d = new Vector2((float)pointD.x, (float)pointD.y);
                                        Vector2 _v3k = new Vector2((float)pointK.x, (float)pointK.y);

                                        bool p1 = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(_v2, _v2A, _v3d, _v3k, out _v4);

                                        if (p1)
                                        {
                                            if (_v4.x < _v2.x)
                                            {
                                                if (_1st1)
                                                {
                                                    _1st1 = false;
                                                    _closetNum1 = _v4.x;
                                                }
                                                else
                                                {
                                                    if (_closetNum1 < _v4.x)
                                                    {
                                                        _closetNum1 = _v4.x;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Integer division halves the width, so 121 gives 60. Example: walls
                            // crossed at x=50 and x=150 with width 120 give x = 150 + 60 + 10 =
                            // 220. If no wall was crossed, _closetNum1 stays 0 and x becomes
                            // width/2 + 10.
                            _v2 = new Vector2(_closetNum1 + _widthPro / 2 + 10, _v2.y);

                            // Second pass on the vertical. If the check still returns true, the
                            // point moves up by one height and the code looks upward (+y) for the
                            // nearest wall, keeping the smallest cross-point y above _v2. The
                            // point then ends half a height plus 10 below that wall; with no
                            // crossing the base is 0.
                            if (ShareMethods.TriangleInPolygonOuter(_roomDto.WallGUIDList, _v2))
                            {
                                ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 15");
                                _v2 = new Vector2(_v2.x, _v2.y + _highPro);
                                Vector2 _v2A1 = new Vector2(_v2.x, _v2.y + 10);
                                _1st1 = true;
                                float _closetNum2 = 0;
                                foreach (string wallGUID1 in _roomDto.WallGUIDList)
                                {
                                    Vector2 _v4 = Vector2.zero;
                                    RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID1);
                                    if (wallData == null || wallData.DeleteStatus == (int)DeleteStatusEnum.Deleted)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        RoomPointDto pointD = ShareMethods.GetPointDataByGUID(wallData.BeginPointGUID);
                                        RoomPointDto pointK = ShareMethods.GetPointDataByGUID(wallData.EndPointGUID);
                                        if (pointD != null && pointK != null)
                                        {
                                            Vector2 _v3d = new Vector2((float)pointD.x, (float)pointD.y);
                                            Vector2 _v3k = new Vector2((float)pointK.x, (float)pointK.y);

                                            bool p1 = DrawRoomScript.drawRoomScript.shareMathD.GetCrossPoint(_v2, _v2A1, _v3d, _v3k, out _v4);

                                            if (p1)
                                            {
                                                if (_v4.y > _v2.y)
                                                {
                                                    if (_1st1)
                                                    {
                                                        _1st1 = false;
                                                        _closetNum2 = _v4.y;
                                                    }
                                                    else
                                                    {
                                                        if (_closetNum2 > _v4.y)
                                                        {
                                                            _closetNum2 = _v4.y;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                _v2 = new Vector2(_v2.x, _closetNum2 - _highPro / 2 - 10);
                            }
                        }
                        // The final position is saved whether or not it was adjusted, so the next
                        // copy of the same source continues from here. This only happens when at
                        // least one of the two objects exists.
                        lastCopyGUID = _oldPro.gUID;
                        lastCopyV2 = new Vector2(_v2.x, _v2.y);
                    }

                    #region instantiate

                    GameObject _new3dObj = null;
                    GameObject _new2DObj = null;
                    FurnitureInfo3D _newFur3D = null;

                    if (_3dGObj != null)
                    {

                        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 16");
                        
                        // Before instantiating, each material name on the source's renderers is
                        // recorded once, keeping the first material found with that name.
                        Renderer[] _oldRenderer = _3dGObj.GetComponentsInChildren<Renderer>();
                        Dictionary<string, Material> oldMaterialDic = new Dictionary<string, Material>();
                        for (int j = 0; j < _oldRenderer.Length; j++)
                        {
                            Renderer _old = _oldRenderer[j];

                            foreach (var m in _old.materials)
                            {
                                if (!oldMaterialDic.ContainsKey(m.name))
                                {
                                    oldMaterialDic.Add(m.name, m);                              
                                }
                            }
                        }

                        _new3dObj = UnityEngine.Object.Instantiate(_3dGObj);

                        Renderer[] _newRenderer = _new3dObj.GetComponentsInChildren<Renderer>();
                        // Unity names per-renderer material instances with an added suffix, so
                        // names are matched with Contains rather than equality. The first recorded
                        // name contained in the new material's name wins, and its property values
                        // are copied across.
                        for (int j = 0; j < _newRenderer.Length; j++)
                        {
                            Renderer _new = _newRenderer[j];
                            foreach (var m in _new.materials)
                            {
                                foreach (var oldKey in oldMaterialDic.Keys)
                                {
                                    if (m.name.Contains(oldKey))
                                    {
                                        m.CopyPropertiesFromMaterial(oldMaterialDic[oldKey]);
                                        break;
                                    }
                                }
                            }
                        }



                        // The "_3D" suffix matters: FurnitureMirrorImage takes the text before the
                        // first '_' as the GUID. Standard Guid strings use hyphens, not
                        // underscores, so the split still works.
                        _new3dObj.name = _newPro.gUID + "_3D";
                        _new3dObj.transform.parent = _3dGObj.transform.parent;


                        // The copy's FurnitureInfo3D is found the same way as the source's, then
                        // given the new GUID and the source's type, sort, parameters and parent
                        // wall.
                        GameObject xnt3DParent = CHouse3D_Drag.getXNT(_new3dObj);
                        if (xnt3DParent != null)
                        {
                            _newFur3D = xnt3DParent.GetComponent<FurnitureInfo3D>();
                        }
                        else
                        {
                            if (_new3dObj.GetComponent<FurnitureInfo3D>() != null)
                                _newFur3D = _new3dObj.GetComponent<FurnitureInfo3D>();
                        }

                        _newFur3D.myType = furData3D.myType;
                        _newFur3D.myProGUID = _newPro.gUID;
                        _newFur3D.myProSort = furData3D.myProSort;
                        _newFur3D.dtoParms = furData3D.dtoParms;
                        _newFur3D.parentWall = furData3D.parentWall;
                        if (_new3dObj != null)
                        {
                            if (_new3dObj.transform.childCount > 0)
                            {
                                // For the defaultLiang and defaultZhuZi sorts, every child of the
                                // first model child gets the Transparent/Diffuse shader. Each of
                                // those children must have a Renderer.
                                if (_newFur3D.myProSort == ProduceSortList.defaultLiang || _newFur3D.myProSort == ProduceSortList.defaultZhuZi)
                                {
                                    GameObject goModel = _new3dObj.transform.GetChild(0).gameObject;
                                    if (goModel.transform.childCount > 0)
                                    {
                                        for (int i = 0; i < goModel.transform.childCount; i++)
                                        {
                                            GameObject goChild = goModel.transform.GetChild(i).gameObject;
                                            goChild.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
                                        }
                                    }
                                }
                            }
                        }

                        // PinHua products have their mesh rebuilt from a rectangle centred at the
                        // origin. Its half width and half length are converted into 3D units by
                        // dividing by exceptNum and by 2. Other products are placed at _v2
                        // converted to 3D, keeping the source's height.
                        if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(_newPro))
                        {
                            float _width = float.Parse(_newPro.realSize.Split('_')[0]) / ShareMethods.furnitureScale;
                            float _length = float.Parse(_newPro.realSize.Split('_')[1]) / ShareMethods.furnitureScale;
                            List<Vector2> _listV2 = DrawRoomScript.drawRoomScript.shareMathD.getPointsByLengthAndWidth(new Vector2(0, 0), _width / ShareMethods.exceptNum / 2, _length / ShareMethods.exceptNum / 2);
                            DownloadAndCreateAssect.downloadAndCreateAssect.RefreshPinHuaMesh(_new3dObj, _listV2, _newPro);

                        }
                        else
                        {
                            if (_new3dObj != null)
                                _new3dObj.transform.localPosition = new Vector3(_v2.x / ShareMethods.exceptNum, _3dGObj.transform.localPosition.y, _v2.y / ShareMethods.exceptNum); 
                        }
                        
                    }



                    // The 2D copy is named by the bare GUID, shares the source's parent, gets a
                    // FurnitureInfo3D if it lacks one, and keeps only the source's z rotation.
                    if (_2dObj != null)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 17");

                        _new2DObj = UnityEngine.Object.Instantiate(_2dObj);

                        _new2DObj.name = _newPro.gUID;
                        _new2DObj.transform.parent = _2dObj.transform.parent;
                        if (_new2DObj.GetComponent<FurnitureInfo3D>() == null)
                        {
                            _new2DObj.AddComponent<FurnitureInfo3D>();
                        }

                        FurnitureInfo3D _furInfo3D = _new2DObj.GetComponent<FurnitureInfo3D>();
                        _furInfo3D.myType = furData3D.myType;
                        _furInfo3D.myProGUID = _newPro.gUID;
                        _furInfo3D.myProSort = furData3D.myProSort;
                        _furInfo3D.dtoParms = furData3D.dtoParms;
                        _furInfo3D.parentWall = furData3D.parentWall;
                        _new2DObj.transform.localEulerAngles = new Vector3(0, 0, _2dObj.transform.localEulerAngles.z);

                        if (_new3dObj != null)
                        {
                            // This also places PinHua copies, whose 3D position was not set above.
                            // x and z come from the final 2D point divided by exceptNum.
                            _new3dObj.transform.localPosition = new Vector3(_v2.x / ShareMethods.exceptNum, _3dGObj.transform.localPosition.y, _v2.y / ShareMethods.exceptNum);
                        }
                        _new2DObj.transform.localPosition = new Vector3(_v2.x, _v2.y, _2dObj.transform.localPosition.z);
                        // The record stores the 2D plan position as an "x_y" string.
                        _newPro.coordinate = _new2DObj.transform.localPosition.x + "_" + _new2DObj.transform.localPosition.y;
                        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 18");
                        // The draw depth is chosen by category, so windows, doors, KongTiao and
                        // YINGSI products keep their own layer order; everything else gets the
                        // general product depth.
                        if (_newPro.categoryID == (int)ProductCategoryIDList.Category_WINDOW)
                            _new2DObj.GetComponent<UITexture>().GetComponent<UIWidget>().depth = (int)ProductDepthList.WindowDepth;
                        else if (_newPro.categoryID == (int)ProductCategoryIDList.Category_DOOR)
                            _new2DObj.GetComponent<UITexture>().GetComponent<UIWidget>().depth = (int)ProductDepthList.DoorDepth;
                        else if (_newPro.categoryID == (int)ProductCategoryIDList.Category_KongTiao)
                            _new2DObj.GetComponent<UITexture>().GetComponent<UIWidget>().depth = (int)ProductDepthList.KongTiaoDepth;
                        else if (_newPro.categoryID == (int)ProductCategoryIDList.Category_YINGSI)
                            _new2DObj.GetComponent<UITexture>().GetComponent<UIWidget>().depth = (int)ProductDepthList.YingSiDepth_3D;
                        else
                            _new2DObj.GetComponent<UITexture>().GetComponent<UIWidget>().depth = (int)ProductDepthList.ProductDepth_3D;
                        _new2DObj.transform.localScale = new Vector3(_2dObj.transform.localScale.x, _2dObj.transform.localScale.y, _2dObj.transform.localScale.z);

                        // The list receives the 3D object's FurnitureInfo3D (_newFur3D), not the
                        // one on the 2D copy, together with the new record.
                        CHouse3D.FurnitureInfoList.Add(_newFur3D);
                        ShareMethods.currentProgramData.RoomProductDtoList.Add(_newPro);



                    }
                    else
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo 19");


                        CHouse3D.FurnitureInfoList.Add(_newFur3D);
                        ShareMethods.currentProgramData.RoomProductDtoList.Add(_newPro);
                    }

                    #endregion instantiate

                    // _new2DObj is passed even when no 2D object was created and it is still null.
                    CHouse2D.cHouse2D.SetProductInRoom(_new2DObj);
                    // The undo entry goes into the 3D or the 2D history, depending on which view
                    // started the copy.
                    if (Is3D)
                    {
                        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddFurniture, null, null, _newPro);
                    }
                    else
                    {
                        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddFurniture, null, null, null, _newPro);
                    }
                }
            }


            Debug.Log("FurnitureCopyTo timer 4= " + ShareMethods.GetCurTime("HH:mm:ss:fff"));
            ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo end");
        }


        // Runs whether or not anything was copied.
        ShareMethods.CheckZuHeBtnShowOrHidden();
        ShareMethods.shareMethods.AddLogStrMessage("FurnitureCopyTo end");

        yield return 0;
    }


    /// <summary>
    /// MirrorType is the two-character code handed to MirrorOverturn ("00", "01", "10" or "11").
    /// IsRecord controls undo recording. When it is false, a grouped product is also mirrored on
    /// its own instead of through mirrorGroup.
    /// </summary>
    public void FurnitureMirrorImage(string MirrorType,GameObject _Obj, bool Is3D = false, bool IsRecord = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureMirrorImage start MirrorType =" + MirrorType);
        if (_Obj == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("FurnitureMirrorImage begin");

        GameObject _2dObj = null;
        GameObject _3dGObj = null;
        FurnitureInfo3D furData3D = null;

        // The text before the first '_' is the GUID for both name forms: "guid" for 2D objects and
        // "guid_3D" for 3D ones.
        RoomProductDto _oldPro = ShareMethods.GetProductDataByGUID(_Obj.name.Split('_')[0]);


        if (_oldPro != null)
        {
            HouseGroupProduct cHouseGroup = null; HouseGroupProduct cHouseLeve1Group = null;
            if (_oldPro != null)
            {
                GroupController.Instance.GetProductInGroupAndLevel1Group(_oldPro.gUID, out cHouseGroup, out cHouseLeve1Group);
            }

            if (cHouseLeve1Group != null&&IsRecord)
            {
                GroupController.Instance.mirrorGroup(MirrorType, cHouseGroup, cHouseLeve1Group, Is3D, IsRecord);
            }
            else
            {
                // In 3D the 2D counterpart is mirrored first, without recording. The 3D object is
                // mirrored and FlipStatus stored only when FurnitureInfo3D is found.
                if (Is3D)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("FurnitureMirrorImage Is3D");
                    _3dGObj = _Obj;
                    GameObject xnt3DParent = CHouse3D_Drag.getXNT(_3dGObj);
                    if (xnt3DParent != null)
                    {
                        furData3D = xnt3DParent.GetComponent<FurnitureInfo3D>();
                    }
                    else
                    {
                        if (_3dGObj.GetComponent<FurnitureInfo3D>() != null)
                            furData3D = _3dGObj.GetComponent<FurnitureInfo3D>();
                    }
                    _2dObj = ShareMethods.GetProductGObj(_oldPro.gUID);

                    if (_2dObj != null)
                    {
                        MirrorOverturn(MirrorType, _2dObj, false, false);
                    }


                    if (furData3D != null && _oldPro != null)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("FurnitureMirrorImage 1");
                        // For the BED category and categories 3175 and 22400, an attached bedding
                        // product is mirrored too. This needs a BeddingGUID longer than 5
                        // characters and a bedding record with DeleteStatus 0; both its 2D and 3D
                        // objects are flipped.
                        if (_oldPro.categoryID == 3175 || _oldPro.categoryID == (int)ProductCategoryIDList.Category_BED || _oldPro.categoryID == 22400)
                        {
                            if (_oldPro.BeddingGUID != null && _oldPro.BeddingGUID.Length > 5)
                            {
                                RoomProductDto _product;
                                _product = ShareMethods.GetProductDataByGUID(_oldPro.BeddingGUID);
                                if (_product != null && _product.DeleteStatus == 0)
                                {
                                    GameObject _3dObj2;
                                    GameObject _2dObj2;
                                    _2dObj2 = ShareMethods.GetProductGObj(_product.gUID);
                                    if (_2dObj2 != null)
                                    {
                                        MirrorOverturn(MirrorType, _2dObj2, false, false);

                                    }
                                    _3dObj2 = ShareMethods.GetProduct3DGObj(_product.gUID);
                                    if (_3dObj2 != null)
                                    {
                                        MirrorOverturn(MirrorType, _3dObj2, true, false);
                                    }
                                }
                            }

                        }


                        // The undo entry is inserted before FlipStatus is changed and before the
                        // 3D object is flipped.
                        if (IsRecord)
                        {
                            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, _oldPro, string.Empty);
                        }




                        _oldPro.FlipStatus = MirrorType;
                        MirrorOverturn(MirrorType, _3dGObj, true, false);
                    }

                    
                }
                else
                {
                    // In 2D the 3D object is looked up by the 2D name. The 2D object is always
                    // mirrored, and the 3D object only if it exists. Bedding is not mirrored on
                    // this path.
                    ShareMethods.shareMethods.AddLogStrMessage("FurnitureMirrorImage !Is3D");
                    _2dObj = _Obj;
                    _3dGObj = ShareMethods.GetProduct3DGObj(_2dObj.name);

                    
                    MirrorOverturn(MirrorType, _2dObj, false, false);

                    if (IsRecord)
                    {
                        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.MirrorFurniture, null, null, null, _oldPro);
                    }
                    _oldPro.FlipStatus = MirrorType;
                    if (_3dGObj != null)
                    {
                        MirrorOverturn(MirrorType, _3dGObj, true, false);
                        
                    }
                }
                // After a 3D-view mirror, wall sizes on the 2D plan are refreshed.
                if (Is3D)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("FurnitureMirrorImage !Is3D 111");
                    DrawLineTo2D.current.refreshWallSize(Vector2.zero);
                }
            }
        }
    }

    /// <summary>
    /// Sets each scale axis from its absolute value, so the result depends only on MirrorValue and
    /// not on earlier flips. Applying "10" twice leaves the object flipped once, and "00" restores
    /// it. Any other code leaves the scale as it is.
    /// </summary>
    public void MirrorOverturn(string MirrorValue,GameObject _Obj, bool Is3D,bool isGroup = false)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturn start  MirrorValue =" + MirrorValue);

        if (_Obj == null)
        {
            return;
        }

        GameObject childObj = null;
        // In 3D, a single product's first child (the model) is flipped rather than its wrapper, so
        // the wrapper's own transform is untouched. A group object, or a 3D object with no
        // children, is flipped directly. In 2D the object itself is flipped.
        if (Is3D)
        {
            if (isGroup)
            {
                childObj = _Obj;
            }
            else
            {
                if (_Obj.transform.childCount > 0)
                {
                    childObj = _Obj.transform.GetChild(0).gameObject;
                }
                else
                {
                    childObj = _Obj;
                }
            }
        }
        else
        {
            childObj = _Obj;
        }


        // _viewZ holds localScale.y and _viewY holds localScale.z. Each is written back to its own
        // axis, so only the names are crossed.
        float _viewX = Mathf.Abs(childObj.transform.localScale.x);
        float _viewZ = Mathf.Abs(childObj.transform.localScale.y);
        float _viewY = Mathf.Abs(childObj.transform.localScale.z);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturn 1");
        if (Is3D)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturn 2");
            // In 3D the first digit flips x and the second flips z, the floor-plane axes. For
            // example, "01" turns scale (1,2,3) into (1,2,-3).
            if (MirrorValue == "01")
            {
                childObj.transform.localScale = new Vector3(_viewX, _viewZ, -_viewY);
            }
            else if (MirrorValue == "00")
            {
                childObj.transform.localScale = new Vector3(_viewX, _viewZ, _viewY);
            }
            //水平和垂直镜像
            else if (MirrorValue == "11")
            {
                childObj.transform.localScale = new Vector3(-_viewX, _viewZ, -_viewY);
            }
            //水平镜像
            else if (MirrorValue == "10")
            {
                childObj.transform.localScale = new Vector3(-_viewX, _viewZ, _viewY);
            }
        }
        else
        {
            // In 2D the first digit flips x and the second flips y, because the plan lies in x/y.
            // For example, "11" turns (1,2,1) into (-1,-2,1).
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturn 3");
            //垂直镜像
            if (MirrorValue == "01")
            {
                childObj.transform.localScale = new Vector3(_viewX, -_viewZ, _viewY);
            }
            else if (MirrorValue == "00")
            {
                childObj.transform.localScale = new Vector3(_viewX, _viewZ, _viewY);
            }
            //水平和垂直镜像
            else if (MirrorValue == "11")
            {
                childObj.transform.localScale = new Vector3(-_viewX, -_viewZ, _viewY);
            }
            else if (MirrorValue == "10")
            {
                childObj.transform.localScale = new Vector3(-_viewX, _viewZ, _viewY);
            }
        }



        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MirrorOverturn end");
    }
}
