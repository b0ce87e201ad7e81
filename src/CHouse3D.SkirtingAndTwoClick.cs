/*
 * Handles 3D-view edits to the selected skirting line ("tijiaoxian") or top line ("dingxian") and
 * to custom images, plus double-click handlers that turn a product's parameters into JSON for
 * CSencesController. The height-change and delete methods both parse the selected object's name as
 * wallGUID_face_type, optionally push undo records, and then branch. If no wall data exists for
 * that GUID, they edit the product record found under the same GUID. Otherwise they edit the
 * wall's face fields and the scene objects, and carry the change over to other walls of the same
 * room. Both methods read curTiJiaoXianAndDingXian, which must be set before the call, and
 * normally clear it afterwards. The last two methods switch camera orbiting on or off.
 */
using UnityEngine;
using System;

/// <summary>
/// 3d的侦听
/// </summary>
public partial class CHouse3D : MonoBehaviour
{

    #region 3D编辑顶棚图片
    /// <summary>
    /// 删除自定义贴图
    /// </summary>
    public void DeleteCustomImageTransitionData()
    {
        // Does nothing unless currentChooseProduct is set. The object's name is used as the GUID
        // of its custom image record.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteCustomImageTransitionData", false); 
        if (currentChooseProduct != null)   //删除自定义贴图
        {
            // The undo operation is inserted before the record's state changes. The record is
            // flagged as deleted, not removed from its collection, and only the scene object is
            // destroyed.
            HouseUsedCustomImage userCustomImageData = ShareMethods.GetUserCustomImageDataByGUID(currentChooseProduct.name);
            //插入操作记录
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeCustomerImage, userCustomImageData, null, null, null, null, null);
            userCustomImageData.State = (int)DeleteState.Delete;    //删除状态
            GameObject.Destroy(currentChooseProduct);
        }
    }
    #endregion

    /// <summary>
    /// 改变踢脚线防脚线
    /// </summary>
    public void ChangeTiJiaoXianAndDingXianHeight(int height, bool IsRecord = true)
    {
        // The whole method is a no-op when no line is selected, and only the end log line runs.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight start ", false); 
        if (curTiJiaoXianAndDingXian != null)
        {
            // The name is split on '_', so "W1_a_tijiaoxian" gives wallGUID "W1", meshType "a" and
            // type "tijiaoxian". A name with fewer than three parts makes the index throw.
            string wallGUID = curTiJiaoXianAndDingXian.name.Split('_')[0];  //墙体的ID
            string meshType = (curTiJiaoXianAndDingXian.name.Split('_')[1]);  //AB两面
            string type = (curTiJiaoXianAndDingXian.name.Split('_')[2]); //踢脚线类型"tijiaoxian"；防脚线类型"dingxian"；
            RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID); //墙体数据
            // The same GUID is looked up as both a wall and a product. Whether wallData is null
            // decides the branch taken at the wallData null check.
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(wallGUID); //立面产品（生成踢脚线防脚线时的组合GUID字段）
            // The undo entry is picked by type, falling back to a substring test on the whole
            // name. It is recorded before any value changes. On the wall branch a second,
            // face-specific record is also inserted.
            if (IsRecord)
            {
                if (type.ToLower() == "tijiaoxian" || curTiJiaoXianAndDingXian.name.ToLower().Contains("tijiaoxian"))
                {
                    //插入操作记录
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeTiJiaoXian, wallData, proDto, null, null, null);
                }
                else if (type.ToLower() == "dingxian" || curTiJiaoXianAndDingXian.name.ToLower().Contains("dingxian"))
                {
                    //插入操作记录
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeDingXian, wallData, proDto, null, null, null);
                }
            }
            // With no wall data, the product record is edited instead. If both lookups return
            // null, nothing changes, but the selection is still cleared at the end.
            if (wallData == null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight 1 ", false);
                if (proDto != null)
                {
                    // "tijiaoxian" is tested first on the whole lowercased name. Names matching
                    // neither string leave the product unchanged but are still rebuilt below.
                    if (curTiJiaoXianAndDingXian.name.ToLower().Contains("tijiaoxian"))
                    {
                        proDto.zhuZiTiJiaoXianHeight = height;
                    }
                    else if (curTiJiaoXianAndDingXian.name.ToLower().Contains("dingxian"))
                    {
                        proDto.zhuZiDingXianHeight = height;
                    }
                    //重新刷新踢脚线防脚线
                    GameObject groupObj = ShareMethods.GetProduct3DGObj(wallGUID);
                    if (groupObj != null)
                    {
                        //重新生成踢脚线、防脚线
                        DownloadAndCreateAssect.downloadAndCreateAssect.CreateTiJiaoXianAndDingXianByRoomProDto(proDto, groupObj.transform.GetChild(0).gameObject);
                    }
                }
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight 2 ", false);
                // Both the wall object and its face child ("wallmesh_a" or "wallmesh_b") must
                // exist. Returning here skips the final reset, so curTiJiaoXianAndDingXian stays
                // selected.
                GameObject wallObj = ShareMethods.getWallObjectByGUID(wallGUID);
                //获取立面面片
                GameObject meshObj = ShareMethods.GetSubGameObjectBySubName(wallObj, "wallmesh_" + meshType);
                if (wallObj == null || meshObj == null)
                {
                    return;
                }
                // changeScaleY is the new absolute Y scale (height / exceptNum). changeHeight is
                // the scaled difference between new and old heights. Moving the centre by half
                // that difference with a centred pivot keeps the bottom edge of a skirting line,
                // or the top edge of a top line, fixed. For example, going from 80 to 120 moves
                // the centre up by 20 / exceptNum.
                float changeHeight = 0;//踢脚线改变高度
                float changeScaleY = height / ShareMethods.exceptNum;
                if (type.ToLower() == "tijiaoxian")
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight 3 ", false);
                    if (meshType.ToLower() == "a")
                    {
                        if (IsRecord)
                        {
                            //插入操作记录
                            CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.ChangeMeshATiJiaoXianHeight, wallData, null, null, null, null, null, null, null);
                        }
                        // The old height is read before it is overwritten. Swapping these two
                        // lines would make changeHeight zero.
                        changeHeight = (height - wallData.WallMeshATiJiaoXianHeight) / ShareMethods.exceptNum;
                        wallData.WallMeshATiJiaoXianHeight = height;
                    }
                    else
                    {
                        if (IsRecord)
                        {
                            //插入操作记录
                            CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.ChangeMeshBTiJiaoXianHeight, wallData, null, null, null, null, null, null, null);
                        }
                        changeHeight = (height - wallData.WallMeshBTiJiaoXianHeight) / ShareMethods.exceptNum;
                        wallData.WallMeshBTiJiaoXianHeight = height;
                    }
                    // TransformDirection turns the object's local up into world space, so a
                    // rotated line still moves along its own up axis.
                    curTiJiaoXianAndDingXian.transform.position += curTiJiaoXianAndDingXian.transform.TransformDirection(Vector3.up * changeHeight / 2);
                }
                else if (type.ToLower() == "dingxian")
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight 4 ", false);
                    if (meshType.ToLower() == "a")
                    {
                        if (IsRecord)
                        {
                            //插入操作记录
                            CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.ChangeMeshADingXianHeight, wallData, null, null, null, null, null, null, null);
                        }
                        changeHeight = (height - wallData.WallMeshADingXianHeight) / ShareMethods.exceptNum;
                        wallData.WallMeshADingXianHeight = height;
                    }
                    else
                    {
                        if (IsRecord)
                        {
                            //插入操作记录
                            CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.ChangeMeshBDingXianHeight, wallData, null, null, null, null, null, null, null);
                        }
                        changeHeight = (height - wallData.WallMeshBDingXianHeight) / ShareMethods.exceptNum;
                        wallData.WallMeshBDingXianHeight = height;
                    }
                    // Top lines move down instead, so their upper edge stays against the ceiling
                    // while they grow or shrink.
                    curTiJiaoXianAndDingXian.transform.position += curTiJiaoXianAndDingXian.transform.TransformDirection(Vector3.down * changeHeight / 2);
                }
                // The scale is applied after the move for both types. If type is neither string,
                // changeHeight stays 0 and only the scale changes.
                curTiJiaoXianAndDingXian.transform.localScale = new Vector3(curTiJiaoXianAndDingXian.transform.localScale.x, changeScaleY, curTiJiaoXianAndDingXian.transform.localScale.z);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight 5 ", false);
                //根据立面面片获取房间模型
                RoomDto meshRoomDto = ShareMethods.GetWallMeshInRoom(wallData, meshObj);
                if (meshRoomDto == null)
                {
                    return;
                }
                // The room keeps its own line height alongside the per-face values stored on each
                // wall.
                if (type.ToLower() == "tijiaoxian")
                {
                    meshRoomDto.tiJiaoXianHeight = height;
                }
                else if (type.ToLower() == "dingxian")
                {
                    meshRoomDto.dingXianheight = height;
                }
                //更改对应房间内墙立面踢脚线高度
                foreach (string wallGUIDsub in meshRoomDto.WallGUIDList)
                {
                    if (wallGUIDsub.ToLower() == wallGUID.ToLower())
                    {
                        continue;
                    }
                    RoomWallDto wallDate_sub = ShareMethods.GetWallDataByGUID(wallGUIDsub);
                    GameObject wallObj_sub = ShareMethods.getWallObjectByGUID(wallGUIDsub);
                    GameObject meshObj_A_sub = ShareMethods.GetSubGameObjectBySubName(wallObj_sub, "wallmesh_a");
                    GameObject meshObj_B_sub = ShareMethods.GetSubGameObjectBySubName(wallObj_sub, "wallmesh_b");
                    bool activeMeshA = false;   //立面A状态
                    bool activeMeshB = false;   //立面B状态
                    // A face counts only if it lies in the same room, compared by gUID. A wall
                    // whose faces both face other rooms is left alone.
                    RoomDto meshRoomDto_A_sub = ShareMethods.GetWallMeshInRoom(wallDate_sub, meshObj_A_sub);
                    if (meshRoomDto_A_sub != null && meshRoomDto_A_sub.gUID == meshRoomDto.gUID)
                    {
                        activeMeshA = true;
                    }
                    RoomDto meshRoomDto_B_sub = ShareMethods.GetWallMeshInRoom(wallDate_sub, meshObj_B_sub);
                    if (meshRoomDto_B_sub != null && meshRoomDto_B_sub.gUID == meshRoomDto.gUID)
                    {
                        activeMeshB = true;
                    }
                    if (type.ToLower() == "tijiaoxian")
                    {
                        //子墙面踢脚线
                        if (activeMeshA)
                        {
                            // Lines are found under the shared parent by the name pattern
                            // wallGUID_a_type. The move reuses changeHeight computed from the
                            // edited face's old height, not this wall's own stored height.
                            GameObject tijiaoxianObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.tijiaoxianParent, wallGUIDsub + "_a_" + type);
                            if (tijiaoxianObj != null)
                            {
                                tijiaoxianObj.transform.localScale = new Vector3(tijiaoxianObj.transform.localScale.x, changeScaleY, tijiaoxianObj.transform.localScale.z);
                                // The stored height is updated only when the line object is found,
                                // so data and scene stay matched for walls that have no line.
                                wallDate_sub.WallMeshATiJiaoXianHeight = height;
                                tijiaoxianObj.transform.position += tijiaoxianObj.transform.TransformDirection(Vector3.up * changeHeight / 2);
                            }
                        }
                        else if (activeMeshB)
                        {
                            GameObject tijiaoxianObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.tijiaoxianParent, wallGUIDsub + "_b_" + type);
                            if (tijiaoxianObj != null)
                            {
                                tijiaoxianObj.transform.localScale = new Vector3(tijiaoxianObj.transform.localScale.x, changeScaleY, tijiaoxianObj.transform.localScale.z);
                                wallDate_sub.WallMeshBTiJiaoXianHeight = height;
                                tijiaoxianObj.transform.position += tijiaoxianObj.transform.TransformDirection(Vector3.up * changeHeight / 2);
                            }
                        }
                    }
                    else if (type.ToLower() == "dingxian")
                    {
                        //子墙面防脚线
                        if (activeMeshA)
                        {
                            // Same as the skirting case, but searched under dingxianParent and
                            // moved down to keep the top edge fixed.
                            GameObject tijiaoxianObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.dingxianParent, wallGUIDsub + "_a_" + type);
                            if (tijiaoxianObj != null)
                            {
                                tijiaoxianObj.transform.localScale = new Vector3(tijiaoxianObj.transform.localScale.x, changeScaleY, tijiaoxianObj.transform.localScale.z);
                                wallDate_sub.WallMeshADingXianHeight = height;
                                tijiaoxianObj.transform.position += tijiaoxianObj.transform.TransformDirection(Vector3.down * changeHeight / 2);
                            }
                        }
                        else if (activeMeshB)
                        {
                            GameObject tijiaoxianObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.dingxianParent, wallGUIDsub + "_b_" + type);
                            // This test uses Unity's object truthiness instead of an explicit null
                            // compare. For a GameObject that gives the same result.
                            if (tijiaoxianObj)
                            {
                                tijiaoxianObj.transform.localScale = new Vector3(tijiaoxianObj.transform.localScale.x, changeScaleY, tijiaoxianObj.transform.localScale.z);
                                wallDate_sub.WallMeshBDingXianHeight = height;
                                tijiaoxianObj.transform.position += tijiaoxianObj.transform.TransformDirection(Vector3.down * changeHeight / 2);
                            }
                        }
                    }
                }
            }
            // Clearing the selection means a later call without a new selection does nothing.
            curTiJiaoXianAndDingXian = null;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ChangeTiJiaoXianAndDingXianHeight end ", false);           
    }

    /// <summary>
    /// 删除踢脚线防脚线
    /// </summary>
    public void DeleteTiJiaoXianAndDingXian(bool IsRecord = true)
    {
        // Does nothing when no line is selected.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXian start ", false); 
        if (curTiJiaoXianAndDingXian != null)
        {
            // Same name parsing as the height change. On the wall branch only type is used;
            // wallGUID and meshType there serve only the lookups and the undo record.
            string wallGUID = curTiJiaoXianAndDingXian.name.Split('_')[0];  //墙体的ID
            string meshType = (curTiJiaoXianAndDingXian.name.Split('_')[1]);  //AB两面
            string type = (curTiJiaoXianAndDingXian.name.Split('_')[2]); //踢脚线类型"tijiaoxian"；防脚线类型"dingxian"；
            RoomWallDto wallData = ShareMethods.GetWallDataByGUID(wallGUID); //墙体数据
            RoomProductDto proDto = ShareMethods.GetProductDataByGUID(wallGUID); //立面产品（生成踢脚线防脚线时的组合GUID字段）

            // Deletion reuses the ChangeTiJiaoXian and ChangeDingXian undo types, with the wall
            // and product data captured before they are cleared.
            if (IsRecord)
            {
                if (type.ToLower() == "tijiaoxian" || curTiJiaoXianAndDingXian.name.ToLower().Contains("tijiaoxian"))
                {
                    //插入操作记录
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeTiJiaoXian, wallData, proDto, null, null, null);
                }
                else if (type.ToLower() == "dingxian" || curTiJiaoXianAndDingXian.name.ToLower().Contains("dingxian"))
                {
                    //插入操作记录
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeDingXian, wallData, proDto, null, null, null);
                }
            }
            // On the product branch the line's ID is cleared and its height set to 0 before the
            // models are destroyed.
            if (wallData == null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXian 1 ", false);
                if (proDto != null)
                {
                    if (curTiJiaoXianAndDingXian.name.ToLower().Contains("tijiaoxian"))
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXian 2 ", false);
                        proDto.zhuZiTiJiaoXianID = null;
                        proDto.zhuZiTiJiaoXianHeight = 0;
                        //删除踢脚线模型
                        for (int i = 0; i < GlobalObject.tijiaoxianParent.transform.childCount; i++)
                        {
                            if (GlobalObject.tijiaoxianParent.transform.GetChild(i) == null)
                            {
                                continue;
                            }
                            GameObject tijiaoxianObj = GlobalObject.tijiaoxianParent.transform.GetChild(i).gameObject;
                            if (tijiaoxianObj != null && tijiaoxianObj.name.ToLower().Contains(proDto.gUID.ToLower()))
                            {
                                GameObject.Destroy(tijiaoxianObj);
                            }
                        }
                    }
                    else if (curTiJiaoXianAndDingXian.name.ToLower().Contains("dingxian"))
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXian 3 ", false);
                        proDto.zhuZiDingXianID = null;
                        proDto.zhuZiDingXianHeight = 0;
                        //删除防脚线模型
                        for (int i = 0; i < GlobalObject.dingxianParent.transform.childCount; i++)
                        {
                            if (GlobalObject.dingxianParent.transform.GetChild(i) == null)
                            {
                                continue;
                            }
                            GameObject tijiaoxianObj = GlobalObject.dingxianParent.transform.GetChild(i).gameObject;
                            if (tijiaoxianObj != null && tijiaoxianObj.name.ToLower().Contains(proDto.gUID.ToLower()))
                            {
                                GameObject.Destroy(tijiaoxianObj);
                            }
                        }
                    }
                }
            }
            else
            {
                // On the wall branch the chosen line type is removed from every qualifying wall of
                // the currently clicked room, not only from the selected wall.
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXian 4 ", false);
                // The room comes from ShareMethods.currentClickRoomGUID, not from the selected
                // line's wall.
                RoomDto currentClickRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);//当前选中的房间数据
                //删除当前组下所有墙面上的踢脚线
                foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
                {
                    // Skips null entries and walls flagged as deleted.
                    if (item == null || item.DeleteStatus == (int)DeleteState.Delete)//已删除墙体
                        continue;
                    //查找墙体模型
                    GameObject wallObj = ShareMethods.getWallObjectByGUID(item.gUID);
                    if (wallObj == null)
                    {
                        continue;
                    }
                    //是否是选中房间的墙体
                    if (!currentClickRoomDto.WallGUIDList.Contains(item.gUID))
                    {
                        GameObject meshObj_A = ShareMethods.GetSubGameObjectBySubName(wallObj, "WallMesh_A");
                        GameObject meshObj_B = ShareMethods.GetSubGameObjectBySubName(wallObj, "WallMesh_B");
                        //两面是否都属于选中的房间
                        RoomDto meshRoomDto_A = ShareMethods.GetWallMeshInRoom(item, meshObj_A);
                        RoomDto meshRoomDto_B = ShareMethods.GetWallMeshInRoom(item, meshObj_B);
                        if (!(meshRoomDto_A != null && meshRoomDto_A.gUID == currentClickRoomDto.gUID && meshRoomDto_B != null && meshRoomDto_B.gUID == currentClickRoomDto.gUID))
                        {
                            continue;
                        }
                    }
                    // For ProviderVersion 2 walls only the face "a" line is looked up and cleared.
                    if (ShareMethods.currentProgramData.ProviderVersion == 2)//v2版本的墙体
                    {
                        GameObject tijiaoxianObj = null;
                        GameObject dingxianObj = null;
                        ShareMethods.GetWallTiJiaoXianAndDingXian(item.gUID, "a", out tijiaoxianObj, out dingxianObj);
                        if (type.ToLower() == "tijiaoxian")
                        {
                            //墙体只有一面踢脚线
                            item.WallMeshATiJiaoXianID = string.Empty;
                            if (tijiaoxianObj != null)
                            {
                                // The texture reference is dropped before the object is destroyed.
                                tijiaoxianObj.GetComponent<Renderer>().material.mainTexture = null;
                                GameObject.Destroy(tijiaoxianObj);
                            }
                        }
                        else if (type.ToLower() == "dingxian")
                        {
                            item.WallMeshADingXianID = string.Empty;
                            //墙体只有一面防脚线
                            if (dingxianObj != null)
                            {
                                dingxianObj.GetComponent<Renderer>().material.mainTexture = null;
                                GameObject.Destroy(dingxianObj);
                            }
                        }
                    }
                    else//WallMesh_A、wallMesh_B
                    {
                        // Other versions handle each face on its own. A face is cleared only if
                        // its mesh exists and its room is the clicked room, so a wall between two
                        // rooms loses the line on one side only.
                        GameObject wallMeshObj_A = ShareMethods.GetSubGameObjectBySubName(wallObj, "WallMesh_A");
                        GameObject wallMeshObj_B = ShareMethods.GetSubGameObjectBySubName(wallObj, "WallMesh_B");
                        RoomDto wallMeshRoomDto_A = ShareMethods.GetWallMeshInRoom(item, wallMeshObj_A);    //墙体Mesh_A属于的房间数据
                        RoomDto wallMeshRoomDto_B = ShareMethods.GetWallMeshInRoom(item, wallMeshObj_B);    //墙体Mesh_B属于的房间数据
                        if (wallMeshRoomDto_A != null && wallMeshRoomDto_A.gUID == currentClickRoomDto.gUID && wallMeshObj_A != null)//A面墙体属于选中的房间
                        {
                            GameObject tijiaoxianObj = null;
                            GameObject dingxianObj = null;
                            ShareMethods.GetWallTiJiaoXianAndDingXian(item.gUID, "a", out tijiaoxianObj, out dingxianObj);
                            if (type.ToLower() == "tijiaoxian")
                            {
                                item.WallMeshATiJiaoXianID = string.Empty;
                                if (tijiaoxianObj != null)
                                {
                                    tijiaoxianObj.GetComponent<Renderer>().material.mainTexture = null;
                                    GameObject.Destroy(tijiaoxianObj);
                                }
                            }
                            else if (type.ToLower() == "dingxian")
                            {
                                item.WallMeshADingXianID = string.Empty;
                                if (dingxianObj != null)
                                {
                                    dingxianObj.GetComponent<Renderer>().material.mainTexture = null;
                                    GameObject.Destroy(dingxianObj);
                                }
                            }
                        }
                        // Checked separately from face A, so both faces can be cleared in one pass
                        // when both lie in the clicked room.
                        if (wallMeshRoomDto_B != null && wallMeshRoomDto_B.gUID == currentClickRoomDto.gUID && wallMeshObj_B != null)//B面墙体属于选中的房间
                        {
                            GameObject tijiaoxianObj = null;
                            GameObject dingxianObj = null;
                            ShareMethods.GetWallTiJiaoXianAndDingXian(item.gUID, "b", out tijiaoxianObj, out dingxianObj);
                            if (type.ToLower() == "tijiaoxian")
                            {
                                item.WallMeshBTiJiaoXianID = string.Empty;
                                if (tijiaoxianObj != null)
                                {
                                    tijiaoxianObj.GetComponent<Renderer>().material.mainTexture = null;
                                    GameObject.Destroy(tijiaoxianObj);
                                }
                            }
                            else if (type.ToLower() == "dingxian")
                            {
                                item.WallMeshBDingXianID = string.Empty;
                                if (dingxianObj != null)
                                {
                                    dingxianObj.GetComponent<Renderer>().material.mainTexture = null;
                                    GameObject.Destroy(dingxianObj);
                                }
                            }
                        }
                    }
                }
            }
            // Reached on both branches, since this method has no early return.
            curTiJiaoXianAndDingXian = null;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DeleteTiJiaoXianAndDingXian end ", false);
    }
    /// <summary>
    /// Handles a double-click on this light type. It optionally closes UI panel "3", then sends the
    /// product ID, lightRange and lightness as JSON with an empty methodType.
    /// </summary>
    public void TwoClickJiaYing(RoomProductDto product)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickJiaYing start ", false);
        // Unlike the ceiling-light and ceiling handlers, this close call has no device-type check;
        // it runs whenever cloud rendering is off and no ceiling is being drawn.
        if (cloudRenderStatus == false && DrawCeilingPartition.current.isDrawCeilingState == false)
        {
            CSencesController.Instance.fnTwoClickCloseIOSUI("3");
        }
        ChangeType lightType = new ChangeType();
        lightType.methodType = "";
        lightType.paramsAry.productID = product.productID;
        lightType.paramsAry.rangeValue = product.lightRange;
        lightType.paramsAry.intensityValue = product.lightness;
        string jsonparm = LitJson.JsonMapper.ToJson(lightType);
        CSencesController.Instance.fnUserChickEventShadow3D(jsonparm);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickJiaYing end  stringvalues =" + jsonparm, false);
    }
    /// <summary>
    /// 射灯处理函数
    /// </summary>
    public void TwoClickXiDingDeng(RoomProductDto product)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickXiDingDeng start ", false);
        // The panel close is attempted only on iPad, MacOS and Windows, and only outside cloud
        // rendering and ceiling drawing.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            if (cloudRenderStatus == false && DrawCeilingPartition.current.isDrawCeilingState == false)
            {
                CSencesController.Instance.fnTwoClickCloseIOSUI("3");
            }
        }
        ChangeType lightType = new ChangeType();
        lightType.methodType = "";
        lightType.paramsAry.productID = product.productID;
        lightType.paramsAry.rangeValue = product.lightRange;
        lightType.paramsAry.intensityValue = product.lightness;

        string[] size = product.realSize.Split('_');

        lightType.paramsAry.length = Convert.ToDouble(size[0]);
        lightType.paramsAry.width = Convert.ToDouble(size[1]);
        lightType.paramsAry.height = Convert.ToDouble(size[2]);
        // margin is marginFloor times 10, so a marginFloor of 25 sends 250.
        lightType.paramsAry.margin = product.marginFloor * 10d;
        lightType.paramsAry.isMiniVersion = product.isMiniVersion;
        string jsonparm = LitJson.JsonMapper.ToJson(lightType);
        CSencesController.Instance.fnUserChickEventCeilingLight3D(jsonparm);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickXiDingDeng end  stringvalues =" + jsonparm, false);
    }
    /// <summary>
    /// 自定义图片
    /// </summary>
    public void TwoClickCustomImage(HouseUsedCustomImage parms, int index)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickCustomImage start", false);
        // A null image sends nothing, not even the close call.
        if (parms != null)
        {
            if (cloudRenderStatus == false && DrawCeilingPartition.current.isDrawCeilingState == false)
            {
                CSencesController.Instance.fnTwoClickCloseIOSUI("3");
            }
            ChangeType changeSingleImageTypeData = new ChangeType();
            changeSingleImageTypeData.paramsAry.width = parms.Width;
            changeSingleImageTypeData.paramsAry.height = parms.Height;
            // All three flags start at 0 and at most one is set to 1. ZheDier maps to isPingPu,
            // and any other ShowType sends all three as 0.
            changeSingleImageTypeData.paramsAry.isPingPu = 0;
            changeSingleImageTypeData.paramsAry.isZhengPu = 0;
            changeSingleImageTypeData.paramsAry.isJuZhong = 0;
            if (parms.ShowType == CustomImageType.ZheDier)
            {
                changeSingleImageTypeData.paramsAry.isPingPu = 1;
            }
            else if (parms.ShowType == CustomImageType.ZhengPu)
            {
                changeSingleImageTypeData.paramsAry.isZhengPu = 1;
            }
            else if (parms.ShowType == CustomImageType.JuZhong)
            {
                changeSingleImageTypeData.paramsAry.isJuZhong = 1;
            }
            // The caller's index is passed through unchanged as Customindex.
            changeSingleImageTypeData.paramsAry.Customindex = index;
            string jsonparm = LitJson.JsonMapper.ToJson(changeSingleImageTypeData);
            CSencesController.Instance.fnUserChickEventCustomImage3D(jsonparm);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickCustomImage end  jsonvalue =" + jsonparm, false);
        }
    }
    /// <summary>
    /// 选中吊顶（处理函数）
    /// </summary>
    public void TwoClickDiaoDing(RoomProductDto product)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickDiaoDing start", false);
        // Same device and state conditions as the ceiling-light handler for closing panel "3".
        if(ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            if (cloudRenderStatus == false && DrawCeilingPartition.current.isDrawCeilingState == false)
            {
                CSencesController.Instance.fnTwoClickCloseIOSUI("3");
            }
        }
        ChangeType changeScreenType = new ChangeType();
        changeScreenType.methodType = "";
        string[] size = product.realSize.Split('_');
        changeScreenType.paramsAry.length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[0]);
        changeScreenType.paramsAry.width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[1]);
        changeScreenType.paramsAry.height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[2]);
        changeScreenType.paramsAry.margin = product.marginFloor * 10d;
        changeScreenType.paramsAry.productID = product.productID;
        changeScreenType.paramsAry.isMiniVersion = product.isMiniVersion;
        // FlipStatus is forwarded as MirrorValue.
        changeScreenType.paramsAry.MirrorValue = product.FlipStatus;

        // Only category IDs 22300 and 22290 are sent with isCanEdit true.
        if (product.categoryID == 22300 || product.categoryID == 22290)
        {
            changeScreenType.paramsAry.isCanEdit = true;
        }
        else
        {
            changeScreenType.paramsAry.isCanEdit = false;
        }
        String setclothesitem3D = LitJson.JsonMapper.ToJson(changeScreenType);
        CSencesController.Instance.fnUserChickEventFurredCeiling3D(setclothesitem3D);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TwoClickDiaoDing end  stringvalues =" + setclothesitem3D, false);
    }
    /// <summary>
    /// 取消制止鼠标
    /// </summary>
    public void CancelDragEnabled_True()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CancelDragEnabled_True", false); 
        // Re-enables camera orbiting on every device type.
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
    }
    /// <summary>
    /// 限制鼠标.
    /// </summary>
    public void CancelDragEnabled_False()
    {
        // Orbiting is disabled only on iPad, MacOS and Windows, so on any other device this call
        // changes nothing.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CancelDragEnabled_False", false); 
            ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
        }
    }
}
