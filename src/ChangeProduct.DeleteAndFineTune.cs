/*
 * Nudges walls, clears surface textures and deletes furniture in a floor plan that has a linked 3D
 * view. Each action changes the shared program data in ShareMethods.currentProgramData and the
 * matching 2D and 3D scene objects together. Deleted entries stay in their lists and are flagged
 * with DeleteStatus 1, and the loops here skip flagged entries. The wall nudge and the furniture
 * delete record an undo entry before they change any state. The wall nudge takes snapshots of
 * dependent items before the move and puts them back after it, so its steps must run in the order
 * written.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;

public partial class ChangeProduct : MonoBehaviour
{

    /// <summary>
    /// Wallfine the tuning.
    /// </summary>
    /// <param name="tuningType">Tuning type.</param>
    /// <param name="_2dObj">2d Object.</param>
    public void WallFineTuning(string tuningType, GameObject _2dObj)
    {

    
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning start tuningType=" + tuningType, false);
        if ((_2dObj == null)
        )
        {
            return;
        }
        // Tuning only runs while the user has control of the drawing. Otherwise the call returns
        // after the start log and changes no state.
        if (!DrawRoomScript.drawRoomScript.IsUserCntrol)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("WallFineTuning begin", false);

        // Both fields are rebuilt on every call and filled before the move. The restore loops
        // further down read them back, so these two snapshots connect the two halves of the
        // method.
        allguashiDics = new Dictionary<string, float>();
        allwindoorDics = new Dictionary<string, List<GameObject>>();

        // Puts the drawing into wall-move mode before any data is read. The matching reset comes
        // after MoveWall_New.
        DrawRoomScript.drawRoomScript.isMovePointOrWall = true;
        DrawRoomScript.drawRoomScript.MoveWallBegin(_2dObj);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning 1", false);
        // Snapshots the door and window objects of every live wall, keyed by wall GUID.
        // EndRefreshDoorAndWinTo3D later puts them back on the moved geometry.
        foreach (RoomWallDto wallTemp in ShareMethods.currentProgramData.WallList)
        {
            if (wallTemp.DeleteStatus != 1)
            {
                // Dictionary.Add throws on a duplicate key, so this loop expects each live wall
                // GUID to appear only once in WallList.
                allwindoorDics.Add(wallTemp.gUID, ShareMethods.BeginRefreshDoorAndWinTo3D(wallTemp.gUID));
            }

        }

        foreach (RoomProductDto roomProDtoTemp in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomProDtoTemp.DeleteStatus == 1)
            {
                continue;
            }

            // Only products hung on a wall get a snapshot entry. A product whose wall GUID does
            // not resolve to a wall is skipped, and it is not moved afterwards.
            if (roomProDtoTemp.wallGUID != null)
            {
                RoomWallDto parentWall = ShareMethods.GetWallDataByGUID(roomProDtoTemp.wallGUID);
                if (parentWall != null)
                {

                    RoomPointDto wallBeginPointTemp = null;
                    RoomPointDto wallEndPointTemp = null;
                    ShareMethods.GetWallBeginAndEndPoint(parentWall, out wallBeginPointTemp, out wallEndPointTemp);
                    Vector2 beginPointTemp = new Vector2((float)wallBeginPointTemp.x, (float)wallBeginPointTemp.y);
                    // The coordinate is stored as "x_y" in plan units, so it must split into at
                    // least two numeric parts. For example, "120_340" becomes (120, 340).
                    string[] productPointTemp = roomProDtoTemp.coordinate.Split('_');
                    Vector2 furPointTemp = new Vector2(DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(productPointTemp[0]), DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(productPointTemp[1]));

                    // Stores the straight-line distance from the wall's begin point to the
                    // product. After the move, the product is placed again at this same distance
                    // along the wall.
                    allguashiDics.Add(roomProDtoTemp.gUID, Vector2.Distance(beginPointTemp, furPointTemp));
                }
            }
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning 2", false);
        // This flag is set for the whole drag-and-restore section and cleared again near the end
        // of the method.
        ShareMethods.isDragWallandPoint = true;


        RoomWallDto curWallTemp = ShareMethods.GetWallDataByGUID(_2dObj.name);
        RoomPointDto curWallBeginPointTemp = null;
        RoomPointDto curWallEndPointTemp = null;
        ShareMethods.GetWallBeginAndEndPoint(curWallTemp, out curWallBeginPointTemp, out curWallEndPointTemp);
        // The undo entry records the wall and its begin point before anything moves, so undo
        // returns the wall to where it was before this nudge.
        CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.MoveWall, curWallBeginPointTemp, curWallTemp);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning 3", false);
        // Each key press moves the wall by a fixed 5 units of the 2D object's local position.
        float yidongDistanceTemp = 5;

        bool IsHorizontal = true;
        // The angle is truncated to an int and made absolute. A wall within 45° of 0° or 180°
        // gives IsHorizontal = false, so only "up" and "down" move it, along y. Any other angle,
        // including exactly 45, 135, 225 or 315, gives true, so only "left" and "right" move it,
        // along x. For example, -170 becomes 170, which lies in (135, 225), so "up" adds 5 to y.
        int wallAngleTemp = Mathf.Abs((int)ShareMethods.GetWallAngle(null, _2dObj.name));
        if ((wallAngleTemp < 45) ||
            ((wallAngleTemp < 225) && (wallAngleTemp > 135)) ||
            (wallAngleTemp > 315))
        {
            IsHorizontal = false;
        }
        else
        {
            IsHorizontal = true;
        }

        // newPosition starts equal to oldPosition. An unknown tuningType, or a direction that does
        // not match the wall's axis, gives a zero movement, but the move, undo record and refresh
        // below still run.
        Vector3 newPosition = _2dObj.transform.localPosition;
        Vector3 oldPosition = _2dObj.transform.localPosition;
        if (tuningType == "up")
        {
            if (!IsHorizontal)
            {
                newPosition = new Vector3(_2dObj.transform.localPosition.x,
                                                   _2dObj.transform.localPosition.y + yidongDistanceTemp,
                                                   _2dObj.transform.localPosition.z);
            }
        }
        else if (tuningType == "down")
        {
            if (!IsHorizontal)
            {
                newPosition = new Vector3(_2dObj.transform.localPosition.x,
                                                        _2dObj.transform.localPosition.y - yidongDistanceTemp,
                                                        _2dObj.transform.localPosition.z);
            }
        }
        else if (tuningType == "left")
        {
            if (IsHorizontal)
            {
                newPosition = new Vector3(_2dObj.transform.localPosition.x - yidongDistanceTemp,
                                                              _2dObj.transform.localPosition.y,
                                                              _2dObj.transform.localPosition.z);
            }
        }
        else if (tuningType == "right")
        {
            if (IsHorizontal)
            {
                newPosition = new Vector3(_2dObj.transform.localPosition.x + yidongDistanceTemp,
                                                              _2dObj.transform.localPosition.y,
                                                              _2dObj.transform.localPosition.z);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning 4", false);
        Vector3 _movement = newPosition - oldPosition;
        RoomWallDto wallTemp2 = ShareMethods.GetWallDataByGUID(_2dObj.name);


        // The wall is moved by a delta, not by an absolute position. MoveWall_New receives the
        // difference between the new and old local positions.
        DrawRoomScript.drawRoomScript.MoveWall_New(_2dObj, _movement);

        DrawRoomScript.drawRoomScript.isMovePointOrWall = false;
        // Leaves move mode and removes the mouse-follow helpers. The line target below is then
        // reset to the origin.
        DrawRoomScript.drawRoomScript.RemoveFollowMouseGObjAndLine();

        GlobalObject.lineTarget
            .transform.localPosition = new Vector3(
            0,
            0,
            0); //物体初始位置为0,0,0


        // Must run after MoveWall_New and before the restore loops, because the doors, windows and
        // products below are placed on the wall geometry as it is after the move.
        DrawRoomScript.drawRoomScript.MoveWallEnd(_2dObj);

        foreach (RoomWallDto wallTemp in ShareMethods.currentProgramData.WallList)
        {

            if (wallTemp.DeleteStatus != 1)
            {
 
                // Only walls snapshotted before the move are restored. Each one gets its doors and
                // windows put back, and its 3D mesh is rebuilt with the openings.
                if (allwindoorDics.ContainsKey(wallTemp.gUID))
                {
                    ShareMethods.EndRefreshDoorAndWinTo3D(wallTemp.gUID, allwindoorDics[wallTemp.gUID]);
                    CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(wallTemp);
                }
            }

        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning 5", false);
        foreach (RoomProductDto roomProDtoTemp in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomProDtoTemp.DeleteStatus == 1)
            {
                continue;
            }
            // Only products with a distance snapshot are moved. The stored distance is turned back
            // into a plan point along the product's wall.
            if (allguashiDics.ContainsKey(roomProDtoTemp.gUID))
            {
                Vector2 newGuashiPointTemp = ShareMethods.GetDisStartPointLocation(roomProDtoTemp.wallGUID, allguashiDics[roomProDtoTemp.gUID]);


                GameObject ProductGObj = ShareMethods.GetProduct3DGObj(roomProDtoTemp.gUID);
                GameObject XNTGObj = CHouse3D_Drag.getXNT(ProductGObj);
                FurnitureInfo3D FurnTempSrcpt = XNTGObj.GetComponent<FurnitureInfo3D>();


                // The 3D wall's renderer bounds lie in the XZ plane. They are scaled by exceptNum
                // into plan units so they match the point from GetDisStartPointLocation.
                Vector2 minPnt = new Vector2(FurnTempSrcpt.parentWall.GetComponent<Renderer>().bounds.min.x * ShareMethods.exceptNum,
                      FurnTempSrcpt.parentWall.GetComponent<Renderer>().bounds.min.z * ShareMethods.exceptNum);
                Vector2 maxPnt = new Vector2(FurnTempSrcpt.parentWall.GetComponent<Renderer>().bounds.max.x * ShareMethods.exceptNum,
                          FurnTempSrcpt.parentWall.GetComponent<Renderer>().bounds.max.z * ShareMethods.exceptNum);

                // Projects the point onto the segment between the wall's bound corners, which
                // keeps the product on the moved wall's line.
                newGuashiPointTemp = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoints(newGuashiPointTemp, minPnt, maxPnt);

                // The 3D position divides by exceptNum again and keeps the existing height. For
                // example, with exceptNum 100, plan point (250, 400) becomes local (2.5, y, 4.0).
                ProductGObj.transform.localPosition = new Vector3(newGuashiPointTemp.x / ShareMethods.exceptNum,
                                                                                        ProductGObj.transform.localPosition.y,
                                                                                        newGuashiPointTemp.y / ShareMethods.exceptNum);
                // The data coordinate is written back in the same "x_y" plan-unit format that the
                // snapshot loop parsed.
                roomProDtoTemp.coordinate = newGuashiPointTemp.x + "_" + newGuashiPointTemp.y;

            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WallFineTuning 6", false);
        // Ends drag mode, refreshes all 3D walls, and then removes overlapping walls that the move
        // may have produced.
        ShareMethods.isDragWallandPoint = false;
        CHouse3D.cHouse3D.RefulshWall(false);
        DrawRoomScript.drawRoomScript.DeleteOverlapWall(gameObject);

        ShareMethods.shareMethods.AddLogStrMessage("WallFineTuning end", false);
    }

  

  


    /// <summary>
    /// Deletes the sgx fen qu texture.
    /// </summary>
    /// <param name="_Obj">Object.</param>
    public void DeleteSGXFenQuTexture(GameObject _Obj)
    {
        
        // The object must have a parent. Its parent's parent names the product whose floor texture
        // is being cleared.
        if ((_Obj == null)
            || (_Obj.transform.parent == null))
        {
            return;
        }
        // Swaps in the shared lvZhiMat material and makes it fully transparent, with a white tint
        // at alpha 0.
        _Obj.GetComponent<Renderer>().material = ShareMethods.shareMethods.lvZhiMat;
        _Obj.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        RoomProductDto curProductTemp = ShareMethods.GetProductDataByGUID(_Obj.transform.parent.parent.name);
        if ((curProductTemp != null) 
            && (curProductTemp.ProductFloor != null))
        {
            // Clears both the product ID and the texture URL of the product's floor entry, so the
            // data no longer refers to the removed texture.
            curProductTemp.ProductFloor.ProductID = string.Empty;
            curProductTemp.ProductFloor.ProductTexURL = string.Empty;
        }


    }

    /// <summary>
    /// Deletes the wall paper texture.
    /// </summary>
    /// <param name="_Obj">Object.</param>
    public void DeleteWallPaperTexture(GameObject _Obj)
    {
        
        if ((_Obj == null)
            || (_Obj.transform.parent == null))
        {
            return;
        }
        // The wall GUID is the part of the parent's name before the first underscore.
        RoomWallDto curWallTemp = ShareMethods.GetWallDataByGUID(_Obj.transform.parent.name.Split('_')[0]);

        if (curWallTemp == null)
        {
            return;
        }
        // The object's name, in lower case, picks the wall side. A name containing "_a" resets
        // side A even if it also contains "_b". Resetting means setting both the side's texture ID
        // and its product ID to "0".
        if (_Obj.name.ToLower().Contains("_a"))//墙A面
        {
            curWallTemp.WallmeshATextureID = "0";
            curWallTemp.WallMeshATex.ProductID = "0";
        }
        else if (_Obj.name.ToLower().Contains("_b"))
        {
            curWallTemp.WallmeshBTextureID = "0";
            curWallTemp.WallMeshBTex.ProductID = "0";
        }

        // The default wall material is applied whether or not either side matched.
        CHouse3D.cHouse3D.setWallDefMat(_Obj, null);
        
    }

    /// <summary>
    /// Deletes the floor texture.
    /// </summary>
    /// <param name="_Obj">Object.</param>
    public void DeleteFloorTexture(GameObject _Obj)
    {
        if (_Obj == null)
        {
            return;
        }

        // The room GUID is the part of the floor object's own name before the first underscore.
        // The same prefix is used again below to find the floor object.
        RoomDto curRoomTemp = ShareMethods.GetRoomDtoDataByGUID(_Obj.transform.name.Split('_')[0]);
        if (curRoomTemp == null)
        {
            return;
        }

        List<Vector2> dataPointsTemp = DrawHouseImage.current.getRoomFloorPointV2s(curRoomTemp, false);


        // Removes duplicate outline points and keeps the first occurrence. Walking i downward
        // keeps the indices still to be checked valid after RemoveAt. For example, [(0,0), (5,0),
        // (0,0.005)] loses its last point, which is within 0.01 of (0,0), and becomes [(0,0),
        // (5,0)].
        for (int i = dataPointsTemp.Count - 1; i >= 0; i--)
        {
            // The Vector2 points convert to Vector3 with z = 0, so the distance test is a plain 2D
            // distance.
            Vector3 X = dataPointsTemp[i]; // current (i-th) point
            if (i - 1 >= 0)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    Vector3 Y = dataPointsTemp[j]; // previous point
                    if (Vector3.Distance(X, Y) < 0.01)
                    {
                        // these points are equal, so remove X 
                        dataPointsTemp.RemoveAt(i);
                        break;
                    }
                }
            }
        }


        // "0" marks the room as having no floor texture. The material is then applied again from
        // this reset data.
        curRoomTemp.floorTextureID = "0";
        curRoomTemp.FloorTex.ProductID = "0";
        ChangeFloorMaterial.changeFloorMaterial(_Obj, curRoomTemp);
        _Obj.GetComponent<Renderer>().material.color = Color.white;
        // The floor object is looked up only after Create3DCeilAndFloor, so the material and the
        // deduplicated outline are applied to the object that exists after the rebuild.
        CHouse3D.cHouse3D.Create3DCeilAndFloor(curRoomTemp);
        GameObject floorObj = ShareMethods.GetFloorGObj(_Obj.transform.name.Split('_')[0]);
        ChangeFloorMaterial.changeFloorMaterial(floorObj, curRoomTemp);
        ShareMethods.RefreshFloor(floorObj, dataPointsTemp);
    }

    /// <summary>
    /// Deletes the furniture.
    /// </summary>
    /// <param name="_Obj">Object.</param>
    /// <param name="isInsertUndoAndRedo">If set to <c>true</c> is insert undo and redo.</param>
    /// <param name="Is3D">If set to <c>true</c> is 3D.</param>
    public void DeleteFurniture(GameObject _Obj, bool isInsertUndoAndRedo = true, bool Is3D = false)
    {

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteFurniture start Is3D =" + Is3D,false);
       
        if (_Obj == null)
        {
            return;
        }

        ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin",false);

        

        GameObject _2dObj = null;
        GameObject _3dObj = null;
        FurnitureInfo3D allDeskInfoTemp = null;
        RoomProductDto curDeleteProductTemp = null;
        if ((_Obj != null) 
            && (_Obj.name != null)
            && (_Obj.name.Split('_').Length > 0)
            )
        {
            ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture 1111", false);
            // The product GUID is the part of the object's name before the first underscore. An
            // object that matches no product ends the method with no side effects.
            curDeleteProductTemp = ShareMethods.GetProductDataByGUID(_Obj.name.Split('_')[0]);

        }

        if (curDeleteProductTemp == null)
        {
            return;
        }

        HouseGroupProduct cHouseLeve0Group = null;
        HouseGroupProduct cHouseLeve1Group = null;
        GroupController.Instance.GetProductInGroupAndLevel1Group(curDeleteProductTemp.gUID, out cHouseLeve0Group, out cHouseLeve1Group);

        // A product inside a level-1 group is removed by deleting the group with the same 3D and
        // undo flags. The single-item path below is then skipped, but the selection cleanup at the
        // end still runs.
        if (cHouseLeve1Group != null)  //删除组,group的成员刷新删除
        {
           GroupController.Instance.delGroup( cHouseLeve0Group,  cHouseLeve1Group,  Is3D, isInsertUndoAndRedo);
            

        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture 2", false);
            ShareMethods.shareMethods.deleteDefaultLightByProGUID(curDeleteProductTemp.gUID);
            ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin cHouseLeve1Group==null", false);

            // The product is released from the used list and its default light is removed before
            // the scene objects are touched.
            ShareMethods.shareMethods.removeProToUsed(curDeleteProductTemp.productID);

            if (Is3D)
            {
                ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin Is3D", false);

                ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
                DrawWallSizeInfo.current.currentXNT = null;

                // In 3D mode the passed object is the 3D model. Its FurnitureInfo3D is taken from
                // the XNT child if there is one, otherwise from the object itself. The 2D
                // counterpart is looked up only when that info is found.
                _3dObj = _Obj;

                GameObject XNTGObj = CHouse3D_Drag.getXNT(_3dObj);
                if (XNTGObj != null)
                {
                    allDeskInfoTemp = XNTGObj.GetComponent<FurnitureInfo3D>();
                }
                else if (_3dObj.GetComponent<FurnitureInfo3D>() != null)
                {
                    allDeskInfoTemp = _3dObj.GetComponent<FurnitureInfo3D>();
                }
                if (allDeskInfoTemp != null)
                {
                    _2dObj = ShareMethods.GetProductGObj(curDeleteProductTemp.gUID);
                }

                if (isInsertUndoAndRedo)
                {
                    // 3D deletions go to the 3D undo stack. The 2D stack below is used only when
                    // Is3D is false.
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, proDto: curDeleteProductTemp);
                }
            }
            else
            {
                ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin ! Is3D", false);
                _2dObj = _Obj;
                // In 2D mode the 3D model is found from the full 2D object name, not from its GUID
                // prefix.
                _3dObj = ShareMethods.GetProduct3DGObj(_2dObj.name);
                if (_3dObj != null)
                {
                    GameObject XNTGObj = CHouse3D_Drag.getXNT(_3dObj);
                    if (XNTGObj != null)
                    {
                        allDeskInfoTemp = XNTGObj.GetComponent<FurnitureInfo3D>();
                    }
                    else if (_3dObj.GetComponent<FurnitureInfo3D>() != null)
                    {
                        allDeskInfoTemp = _3dObj.GetComponent<FurnitureInfo3D>();
                    }
                }
            }


            if (_2dObj != null)
            {
                ShareMethods.shareMethods.distanceLineController.deleteBiaoChi(_2dObj.name, true);

                ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin _2dObj != null", false);
                if( isInsertUndoAndRedo&& !Is3D)
                {
                    CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.DeleteFurniture, productDto: curDeleteProductTemp);
                }
                    ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin _2dObj != null 2", false);
             
                // The 2D object is only hidden, not destroyed, while its 3D model is destroyed
                // after its textures are released.
                _2dObj.SetActive(false);

                if (_3dObj != null)
                {
                     ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin _2dObj != null 3", false);
                    ShareMethods.shareMethods.clearAllminiDontUsedTex(null, _3dObj, true);
                    Destroy(_3dObj);
                }
                ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin _2dObj != null 4", false);
              


                // Flags the product as deleted in the data. For the three listed category IDs, the
                // linked bedding entry is also unlinked by clearing its BeddingGUID.
                curDeleteProductTemp.DeleteStatus = 1;
                if ((curDeleteProductTemp.categoryID == 3175) || (curDeleteProductTemp.categoryID == (int)ProductCategoryIDList.Category_BED) || (curDeleteProductTemp.categoryID == 22400))
                {
                    if (!string.IsNullOrEmpty(curDeleteProductTemp.BeddingGUID))
                    {
                        RoomProductDto bedTex = ShareMethods.GetProductDataByGUID(curDeleteProductTemp.BeddingGUID);
                        if (bedTex != null)
                        {
                            bedTex.BeddingGUID = null;
                        }
                    }
                }

                ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin _2dObj != null 5", false);

            }


            // Unity's Destroy takes effect at the end of the frame, so a 3D object already passed
            // to Destroy above still compares non-null here, and this block also runs when the
            // info was found.
            if ((_3dObj != null)
             && (allDeskInfoTemp != null))
            {

                ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture begin 3dGObj != null", false);
                // Every piece of furniture this model overlapped is recolored with outColor,
                // because its overlap partner is being removed.
                foreach (GameObject overlapObj in allDeskInfoTemp.currentOverlapFurs)
                {
                    if (overlapObj != null)
                    {
                        CHouse3D_Drag.setObjectColorWithChild(overlapObj,
                                            CHouse3D_Drag.outColor);
                    }
                }

                ShareMethods.shareMethods.clearAllminiDontUsedTex(null, _3dObj, true);
                Destroy(_3dObj);

                if (_2dObj != null)
                {
                    _2dObj.SetActive(false);
                }

                // Removes the TiJiaoXian and DingXian, Yaoxian and ZhuZi items tied to this
                // product. The ZhuZi removal receives the same undo and 3D flags as this call.
                DownloadAndCreateAssect.downloadAndCreateAssect.DeleteTiJiaoXianAndDingXianByRoomProDto(curDeleteProductTemp);

                DownloadAndCreateAssect.downloadAndCreateAssect.DeleteYaoxianByRoomProDto(curDeleteProductTemp);

                DownloadAndCreateAssect.downloadAndCreateAssect.DeleteZhuZiWithProDto(curDeleteProductTemp,isInsertUndoAndRedo,Is3D);
                curDeleteProductTemp.DeleteStatus = 1;
                if ((curDeleteProductTemp.categoryID == 3175) || (curDeleteProductTemp.categoryID == (int)ProductCategoryIDList.Category_BED) || (curDeleteProductTemp.categoryID==22400))
                {
                    if ((curDeleteProductTemp.BeddingGUID != null) && (curDeleteProductTemp.BeddingGUID.Length > 5))
                    {
                        RoomProductDto bedTex = ShareMethods.GetProductDataByGUID(curDeleteProductTemp.BeddingGUID);
                        if (bedTex != null)
                        {
                            bedTex.BeddingGUID = null;
                        }
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture 333", false);

        // Cleanup follows the view mode. In 2D it ends the drag and clears the current line
        // product. In 3D it clears gaCurrenChoose3D and ends the tap selection.
        if (!Is3D)
        {
            DrawLineTo2D.current.OnDragMoveEnd();
            DrawLineTo2D.current.clearCurDrawLine2DProduct();

        }
        else
        {
            gaCurrenChoose3D = null;
            DrawWallSizeInfo.current.OnTapChooseEnd();
        }

        ShareMethods.shareMethods.AddLogStrMessage("DeleteFurniture end", false);

        // Button states are refreshed last, after the product data and scene reflect the deletion.
        ShareMethods.CheckZuHeBtnShowOrHidden();
        ShareMethods.shareMethods.SetBatchChangeTexturesBtnStatus();
    }

    /// <summary>
    /// Sets the last copy GUID and V2.
    /// </summary>
    /// <param name="guid">Unid.</param>
    /// <param name="v2">V2.</param>
    public void setLastCopyGUIDAndV2(string guid,Vector2 v2)
    {
        // Stores the GUID and plan position of the last copied item in the class's copy fields.
        lastCopyGUID = guid;
        lastCopyV2 = v2;
    }

}
