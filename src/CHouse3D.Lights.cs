/*
 * Runs the lighting-setup mode of the 3D house view, plus a few product and room lookups.
 * OpenOrCloseCloudLight(true) enters setup: it shows the light objects through SetLightGObj and
 * saves the current light list and sun as JSON in originalRoomLightData. quitAddLight restores
 * that saved copy before calling closeSetLight, and resetAddLight clears the lights so that
 * defaults are rebuilt. Home mode works on the program-wide addLightList and sunDto in
 * ShareMethods.currentProgramData, while draw-room mode works on the clicked RoomDto. The flags
 * isSetCloudLight and isSetQuanJingCamera are shared across these methods, and so is
 * all3DCeilingParent, whose ceilings switch between a "Diffuse" shader without a BoxCollider and a
 * "Transparent/Cutout/Soft Edge Unlit" shader with one.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;
using DG.Tweening;
using UnityEngine.UI;

public partial class CHouse3D : MonoBehaviour
{
    //获取主结构的面积
    private double ReturnMeshArea(GameObject meshObj)
    {
        // The result is not a true area. It is the floor-plane diagonal of the mesh bounds
        // multiplied by the height of the clicked room. For example, bounds running from (0,0) to
        // (3,4) in XZ give a diagonal of 5, and a room height of 2.8 gives 14.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReturnMeshArea start  ", false);
        RoomDto dto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // In Unity, MeshFilter.mesh returns an instance owned by this filter rather than the
        // shared asset, so reading its bounds here uses that instance.
        Mesh tempMesh = meshObj.GetComponent<MeshFilter>().mesh;
        // Y is set to zero on both corners so that only the X and Z extents feed the diagonal. The
        // height comes from the room, not from the mesh.
        Vector3 bottomVertice = new Vector3(tempMesh.bounds.min.x, 0, tempMesh.bounds.min.z);
        Vector3 topVertice = new Vector3(tempMesh.bounds.max.x, 0, tempMesh.bounds.max.z);
        float distance = Vector3.Distance(bottomVertice, topVertice);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReturnMeshArea end  ", false);
        return distance * ShareMethods.returnRoomHeight(dto);
    }
    //判断产品是否已应用
    private ProductDtos GetProductsData(List<ProductDtos> products, string productID, bool isWallPiant = false, string priceID = null)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductsData start  ", false);
        // The loop has no break, so when several entries match, the last one is returned. If
        // nothing matches, the result is null.
        ProductDtos p = null;
        foreach (ProductDtos pro in products)
        {
            if (!isWallPiant)
            {
                // A priceID that is null or at most one character long counts as absent, and any
                // price of the product matches. A longer priceID must equal productPriceID
                // exactly.
                if (pro.productID.ToString() == productID && (priceID == null || priceID.Length <= 1 || pro.productPriceID == priceID))
                {
                    p = pro;
                }
            }
            else if (pro.wallpaintRGB == productID)
            {
                // In wall-paint mode, productID holds an RGB string and is compared with
                // wallpaintRGB, not with the product ID.
                p = pro;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProductsData end  ", false);
        return p;
    }
    //判断产品是否已经存在
    private bool ProductsListContainsIsHave(List<ProductDtos> products, string productID, string priceID = null, bool isWallPiant = false)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ProductsListContainsIsHave start", false);
        // The returned flag means "may add". It is true when no matching entry exists and false as
        // soon as one is found. Callers must read it with that inverted sense.
        bool isAdd = true;
        foreach (ProductDtos tempPro in products)
        {
            if (!isWallPiant)
            {
                // A missing or one-character priceID matches on productID alone. A longer one
                // requires both productPriceID and productID to match, so the same product with a
                // different price still yields true.
                if (((priceID == null || priceID.Length <= 1)))
                {
                    if (((tempPro != null && tempPro.productID.ToString() == productID)))
                    {
                        isAdd = false;
                        break;
                    }
                }
                if (((tempPro != null && priceID != null && priceID.Length > 1)))
                {
                    if (((tempPro != null && tempPro.productPriceID.ToString() == priceID)))
                    {
                        if (tempPro.productID.ToString() == productID)
                        {
                            isAdd = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Null entries are skipped in both modes, and wall paint is matched on
                // wallpaintRGB only.
                if (tempPro != null && tempPro.wallpaintRGB == productID)
                {
                    isAdd = false;
                    break;
                }
            }
        }
        return isAdd;
    }

    //检查当前房间内是否存在窗
    private bool checkCurRoomhasWin()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCurRoomhasWin start", false);
        bool hasHaveWallWindow = false;
        RoomDto room = null;
        // Picks the first non-null room whose gUID appears inside currentClickRoomGUID. The test
        // is a substring Contains check, not an equality check.
        foreach (RoomDto tempRoom in ShareMethods.currentProgramData.RoomList)
        {
            if (tempRoom == null)
            {
                continue;
            }
            // A deleted room is skipped unless it is the clicked one, so a selected room is still
            // checked even after it has been marked deleted.
            if (tempRoom.DeleteStatus == 1 && !ShareMethods.currentClickRoomGUID.Contains(tempRoom.gUID))
            {
                continue;
            }
            // When no room is clicked (empty GUID), this filter is skipped and the first
            // non-deleted room in RoomList is used.
            if (ShareMethods.currentClickRoomGUID != string.Empty)
            {
                if (!ShareMethods.currentClickRoomGUID.Contains(tempRoom.gUID))
                {
                    continue;
                }
            }
            room = tempRoom;
            break;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCurRoomhasWin 1", false);
        if (room != null && room.WallGUIDList != null && room.WallGUIDList.Count > 0 && ShareMethods.currentProgramData.WallList != null && ShareMethods.currentProgramData.WallList.Count > 0)
        {
            // Walls are taken from the program-wide WallList and kept only if their GUID is in the
            // room's WallGUIDList. Deleted walls and walls without a window list are ignored.
            foreach (RoomWallDto tempWall in ShareMethods.currentProgramData.WallList)
            {
                if (tempWall == null)
                {
                    continue;
                }
                if (tempWall.DeleteStatus == 1)
                {
                    continue;
                }
                if (tempWall.WallWindowList == null)
                {
                    continue;
                }
                if (!room.WallGUIDList.Contains(tempWall.gUID))
                {
                    continue;
                }
                foreach (RoomWallWindowDto tempWindow in tempWall.WallWindowList)
                {
                    if (tempWindow == null)
                    {
                        continue;
                    }
                    if (tempWindow.DeleteStatus == 1)
                    {
                        continue;
                    }
                    // One non-deleted window is enough. The break leaves only the window loop, so
                    // the outer wall loop keeps running, but the result cannot go back to false.
                    hasHaveWallWindow = true;
                    break;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCurRoomhasWin end", false);
        return hasHaveWallWindow;
    }

    //设置当前渲染状态 
    public void SetCurCloudRenderStatus(string state)
    {
        // Only the strings "1" and "0" change anything. Any other value only writes the start and
        // end log lines.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudRenderStatus start", false);
        RoomDto tempRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        TBOrbit tbOrbt = GlobalObject.camera3D.GetComponent<TBOrbit>();
        // State "1" draws the near plane in to 0.01 so that geometry very close to the camera is
        // not clipped. In draw-room mode it also sets the orbit ideal distance to 0.05, which puts
        // the camera almost at its target.
        if (state == "1")
        {
            DrawWallSizeInfo.current.OnTapChooseEnd();
            GlobalObject.camera3D.nearClipPlane = 0.01f;
            if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoomMode)
            {
                tbOrbt.idealDistance = 0.05f;
            }
            if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoomMode)
            {
                // Locks 3D control, raises cloudRenderStatus and switches the wall show/hide
                // toggle off before RefulshWall redraws the walls.
                CSencesController.Instance.IsLock3D = true;
                cloudRenderStatus = true;
                isShowHideWallSwitch = false;
                RefulshWall(false);

                foreach (GameObject singleCeiling in all3DCeilingParent)
                {
                    if (singleCeiling != null && singleCeiling.activeSelf)
                    {
                        // Ceilings get the same cutout shader and BoxCollider that closeSetLight
                        // applies. Only active, non-null ceilings are touched.
                        singleCeiling.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Cutout/Soft Edge Unlit");
                        if (singleCeiling.GetComponent<BoxCollider>() == null)
                        {
                            singleCeiling.AddComponent<BoxCollider>();
                        }
                    }
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudRenderStatus 1", false);
        }
        else if (state == "0")
        {
            // State "0" puts back Unity's default field of view (60) and near plane (0.3). The
            // CameraSafe object is hidden only when it has a RectTransform.
            if (GlobalObject.CameraSafe != null && GlobalObject.CameraSafe.transform.GetComponent<RectTransform>() != null)
            {
                GlobalObject.CameraSafe.SetActive(false);
            }
            _3DCamera.GetComponent<Camera>().fieldOfView = 60f;
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudRenderStatus 3", false);
            cloudRenderStatus = false;
            _3DCamera.GetComponent<Camera>().nearClipPlane = 0.3f;
            if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoomMode)
            {
                isShowHideWallSwitch = true;
                CSencesController.Instance.IsLock3D = false;
                RefulshWall(false);
                // Sets the orbit target back to a height of 1.4 and keeps its X and Z. This runs
                // only in draw-room mode, together with unlocking 3D control and switching the
                // wall toggle back on.
                _3DTarget.transform.localPosition = new Vector3(_3DTarget.transform.localPosition.x, 1.4f, _3DTarget.transform.localPosition.z);
                foreach (GameObject singleCeiling in all3DCeilingParent)
                {
                    if (singleCeiling != null && singleCeiling.activeSelf)
                    {
                        singleCeiling.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
                        if (singleCeiling.GetComponent<BoxCollider>() != null)
                        {
                            // DestroyImmediate removes the collider in the same frame.
                            // OpenOrCloseCloudLight uses Destroy, which waits until the end of the
                            // frame.
                            DestroyImmediate(singleCeiling.GetComponent<BoxCollider>());
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudRenderStatus end", false);
    }

    //灯光，重置
    public void resetAddLight()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("resetAddLight start", false);
        // Clears the selected light and hides the 3D arrow, so no handle stays on a light that is
        // about to be removed.
        clearTapOneSelectLight();
        GlobalObject.threeDJianTou.SetActive(false);
        RoomDto dto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // The scene light objects are removed before their data is cleared, so no object is left
        // behind without a matching LightDto.
        CloseLightRemoveGObj();
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            // Clearing isSetHomeModelDefLight makes the next SetLightGObj(null, ...) in home mode
            // rebuild the shared defaults from every room.
            ShareMethods.currentProgramData.sunDto = null;
            ShareMethods.currentProgramData.addLightList = new List<LightDto>();
            ShareMethods.currentProgramData.isSetHomeModelDefLight = false;
        }
        else
        {
            // In draw-room mode with no clicked room, no data is reset; only the object removal
            // above and the regeneration below take place.
            if (dto != null)
            {
                if (DrawRoomScript.drawRoomScript.AppCurrentMode != AppMode.HomeMode)
                {
                    // Clearing isOpenedSetLight lets SetLightGObj apply the default light package
                    // to this room again.
                    dto.isOpenedSetLight = false;
                    dto.sunDto = null;
                    dto.addLightList = new List<LightDto>();
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("resetAddLight 1", false);
                    foreach (string tempGUID in dto.RoomProductDtoGUIDList)
                    {
                        if (ShareMethods.currentProgramData.addedDefLightProGUID.Contains(tempGUID))
                        {
                            ShareMethods.currentProgramData.addedDefLightProGUID.Remove(tempGUID);
                        }
                    }
                    // The list is walked backwards so that removing an entry does not shift the
                    // positions still to be visited. An entry is removed when its lower-cased text
                    // contains the room gUID as stored.
                    for (int i = ShareMethods.currentProgramData.addedDefLightProGUID.Count - 1; i >= 0; i--)
                    {
                        string tempRoomProGUID = ShareMethods.currentProgramData.addedDefLightProGUID[i];
                        if (tempRoomProGUID.ToLower().Contains(dto.gUID))
                        {
                            ShareMethods.currentProgramData.addedDefLightProGUID.Remove(tempRoomProGUID);
                        }
                    }
                }
            }
        }

        // If lighting setup is open, OpenOrCloseCloudLight(true) rebuilds the objects and takes a
        // new snapshot. Otherwise only the default data is rebuilt. In home mode SetLightGObj acts
        // only when dto is null.
        if (isSetCloudLight)
        {
            OpenOrCloseCloudLight(true);
        }
        else
        {
            SetLightGObj(dto, false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("resetAddLight end", false);
    }

    //退出灯光设置
    public void quitAddLight()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("quitAddLight start", false);
        clearTapOneSelectLight();
        GlobalObject.threeDJianTou.SetActive(false);
        // A null roomGUID marks a snapshot taken in home mode, so the saved JSON goes back into
        // the program-wide lists and not into a room.
        if (originalRoomLightData.roomGUID == null)
        {
            try
            {
                // If the light list parses but the sun does not, the lights are replaced and the
                // old sun remains. Any exception is caught, and the current data stays as far as
                // it got.
                ShareMethods.currentProgramData.addLightList = JsonMapper.ToObject<List<LightDto>>(originalRoomLightData.originalRoomLightJson);
                ShareMethods.currentProgramData.sunDto = JsonMapper.ToObject<SunDto>(originalRoomLightData.originalRoomSunJson);
            }
            catch (Exception)
            {
            }
        }
        else
        {
            try
            {
                // Only a non-deleted room whose gUID equals the saved roomGUID receives the
                // restored lights and sun. If no room matches, nothing is restored.
                foreach (RoomDto tempRoom in ShareMethods.currentProgramData.RoomList)
                {
                    if (tempRoom == null)
                    {
                        continue;
                    }
                    if (tempRoom.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (tempRoom.gUID == originalRoomLightData.roomGUID)
                    {
                        tempRoom.addLightList = JsonMapper.ToObject<List<LightDto>>(originalRoomLightData.originalRoomLightJson);
                        tempRoom.sunDto = JsonMapper.ToObject<SunDto>(originalRoomLightData.originalRoomSunJson);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        // Restoring the data first means that closeSetLight removes the objects of the edited
        // lights, and the restored data is what remains afterwards.
        closeSetLight();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("quitAddLight end", false);
    }
    //开启或关闭灯光
    public void OpenOrCloseCloudLight(bool isOpen)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight start", false);
        clearTapOneSelectLight();
        // GlobalObject objects are null-checked on the open path only. closeSetLight uses taiYang
        // and lightRange directly.
        if (GlobalObject.threeDJianTou != null)
        {
            GlobalObject.threeDJianTou.SetActive(false);
        }
        if (isOpen)
        {
            // With the panorama camera flag set, the panorama camera object is hidden while lights
            // are edited, and closeSetLight shows it again.
            if (isSetQuanJingCamera && GlobalObject.quanJingXiangJi != null)
            {
                GlobalObject.quanJingXiangJi.SetActive(false);
            }
            // Outside panorama mode, the walls can be toggled and the ceilings go to "Diffuse"
            // without colliders. This is the reverse of what closeSetLight does.
            if (!isSetQuanJingCamera)
            {
                isShowHideWallSwitch = true;
                RefulshWall(false);
                foreach (GameObject singleCeiling in all3DCeilingParent)
                {
                    if (singleCeiling != null && singleCeiling.activeSelf)
                    {
                        if (singleCeiling.GetComponent<Renderer>() != null && singleCeiling.GetComponent<Renderer>().material != null)
                        {
                            singleCeiling.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
                        }
                        if (singleCeiling.GetComponent<BoxCollider>() != null)
                        {
                            Destroy(singleCeiling.GetComponent<BoxCollider>());
                        }
                    }
                }
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight isOpen true", false);
            // isSetCloudLight tells resetAddLight to rebuild through this method rather than
            // through SetLightGObj alone.
            isSetCloudLight = true;
            RoomDto cRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (GlobalObject.lightRange != null)
            {
                GlobalObject.lightRange.SetActive(true);
            }

            if (GlobalObject.lightsParent != null)
            {
                GlobalObject.lightsParent.SetActive(true);
            }
            if (cRoom != null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight cRoom!=null", false);
                // SetLightGObj acts on a room only in draw-room mode. In home mode with a clicked
                // room, this call creates nothing and only the snapshot is taken.
                SetLightGObj(cRoom, true);
                try
                {
                    // The snapshot is taken after SetLightGObj, so any default lights generated on
                    // the first open are part of the state that quitAddLight goes back to.
                    originalRoomLightData.originalRoomLightJson = JsonMapper.ToJson(cRoom.addLightList);
                    originalRoomLightData.originalRoomSunJson = JsonMapper.ToJson(cRoom.sunDto);
                }
                catch (Exception)
                {
                }
                // The room GUID tells quitAddLight which room should receive the restored JSON.
                originalRoomLightData.roomGUID = cRoom.gUID;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight originalRoomLightData end", false);
            }
            else
            {
                // With no clicked room, only home mode builds the shared lights. Draw-room mode
                // with no room just turns on the range and light parents.
                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                {
                    SetLightGObj(null, true);
                    try
                    {
                        originalRoomLightData.originalRoomLightJson = JsonMapper.ToJson(ShareMethods.currentProgramData.addLightList);
                        originalRoomLightData.originalRoomSunJson = JsonMapper.ToJson(ShareMethods.currentProgramData.sunDto);
                    }
                    catch (Exception)
                    {
                    }
                    // A null roomGUID makes quitAddLight restore into the program-wide lists.
                    originalRoomLightData.roomGUID = null;
                }
            }
            // When curCompanyIsSolriTia() is true, ceiling objects are hidden while lights are
            // edited and shown again on close.
            if (ShareMethods.shareMethods.curCompanyIsSolriTia())
            {
                showCeilingObject(false, false);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight end", false);
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight isOpen false", false);
            // closeSetLight also resets isSetCloudLight and removes the light objects, so a close
            // needs no extra cleanup here.
            closeSetLight();
            if (ShareMethods.shareMethods.curCompanyIsSolriTia())
            {
                showCeilingObject(true, true);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OpenOrCloseCloudLight end", false);
    }

    private void closeSetLight()
    {
        // The ceiling and wall changes are skipped in panorama mode and in home mode, matching the
        // conditions under which the open path changed them.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("closeSetLight start", false);
        if (!isSetQuanJingCamera && DrawRoomScript.drawRoomScript.AppCurrentMode != AppMode.HomeMode)
        {
            isShowHideWallSwitch = false;
            RefulshWall(false);
            foreach (GameObject singleCeiling in all3DCeilingParent)
            {
                if (singleCeiling != null && singleCeiling.activeSelf)
                {
                    singleCeiling.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Cutout/Soft Edge Unlit");
                    if (singleCeiling.GetComponent<BoxCollider>() == null)
                    {
                        singleCeiling.AddComponent<BoxCollider>();
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("closeSetLight 1", false);
        // The sun and the light range are hidden on every close, whatever the mode.
        GlobalObject.taiYang.SetActive(false);
        GlobalObject.lightRange.SetActive(false);
        //设置吊顶区域
        showCeilingObject(true, true);
        isSetCloudLight = false;

        // The light objects are removed after isSetCloudLight is cleared, and the panorama camera
        // object is shown again only when that mode is set.
        CloseLightRemoveGObj();
        if (isSetQuanJingCamera)
        {
            GlobalObject.quanJingXiangJi.SetActive(true);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("closeSetLight end", false);
    }
    /// <summary>
    /// 设置灯光
    /// </summary>
    /// <param name="roomDto"></param>
    public void SetLightGObj(RoomDto roomDto, bool isCreateGObj)
    {
        // Only two cases act: home mode with a null room builds the shared whole-house lights, and
        // draw-room mode with a room builds that room's lights. Every other combination does
        // nothing.
        if (roomDto == null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            //生成全屋的共享灯光
            if (ShareMethods.currentProgramData.addLightList == null)
            {
                ShareMethods.currentProgramData.addLightList = new List<LightDto>();
            }
            // The shared defaults are built once. resetAddLight clears the flag so that they can
            // be built again.
            if (!ShareMethods.currentProgramData.isSetHomeModelDefLight)
            {
                ShareMethods.currentProgramData.addLightList.Clear();
                ShareMethods.currentProgramData.isSetHomeModelDefLight = true;
                bool isAddMainSun = true;
                foreach (RoomDto tempRoom in ShareMethods.currentProgramData.RoomList)
                {
                    if (tempRoom == null)
                    {
                        continue;
                    }
                    if (tempRoom.DeleteStatus == 1)
                    {
                        continue;
                    }
                    // A JSON round trip gives a deep copy, so the RenderLight defaults are written
                    // to the copy and the real room's light list and sun are left unchanged.
                    string tempStr = JsonConvert.SerializeObject(tempRoom);
                    RoomDto deepRoom = JsonConvert.DeserializeObject<RoomDto>(tempStr);
                    // The SolriTia package uses the home defaults, Empty adds nothing, and any
                    // package not listed falls back to Plywood.
                    switch (curSelectRenderLightPackage)
                    {
                        case RenderLightPackage.DefOffice:
                            RenderLight.setDefaultByOffice(deepRoom);
                            break;
                        case RenderLightPackage.PaintPlus:
                            RenderLight.setDefaultByPlywoodOrPaint(deepRoom, RenderLightPackage.PaintPlus);
                            break;
                        case RenderLightPackage.Paint:
                            RenderLight.setDefaultByPlywoodOrPaint(deepRoom, RenderLightPackage.Paint);
                            break;
                        case RenderLightPackage.Plywood:
                            RenderLight.setDefaultByPlywoodOrPaint(deepRoom, RenderLightPackage.Plywood);
                            break;
                        case RenderLightPackage.SolriTia:
                            RenderLight.setDefaultByHome(deepRoom);
                            break;
                        case RenderLightPackage.Empty:
                            break;
                        default:
                            RenderLight.setDefaultByPlywoodOrPaint(deepRoom, RenderLightPackage.Plywood);
                            break;
                    }

                    if (isAddMainSun && deepRoom.sunDto != null)
                    {
                        isAddMainSun = false;
                        // Only the first non-deleted room that has a sun supplies the shared sun.
                        ShareMethods.currentProgramData.sunDto = deepRoom.sunDto.Clone();
                    }
                    // Each default light is cloned into the shared list before the copy's list is
                    // cleared, so the shared list holds its own objects.
                    if (deepRoom.addLightList != null)
                    {
                        foreach (LightDto tempSingleDefLight in deepRoom.addLightList)
                        {
                            ShareMethods.currentProgramData.addLightList.Add(tempSingleDefLight.Clone());
                        }
                        deepRoom.addLightList.Clear();
                    }
                    deepRoom = null;
                }
                float defTheta = 0;
                Vector2 t;
                // GetRoomCenter is passed this branch's roomDto and returns a center point t and
                // an angle-like value in defTheta.
                t = ShareMethods.GetRoomCenter(roomDto, out defTheta);

                // Room coordinates are divided by exceptNum to turn them into scene units. The
                // range marker sits at y = -0.01, just below the floor.
                GlobalObject.lightRange.transform.localPosition = new Vector3(t.x / ShareMethods.exceptNum, -0.01f, t.y / ShareMethods.exceptNum);

                // Scales defTheta down by 100, rounds it down to a multiple of 15 and adds one
                // more step of 15. For example, 2300 gives 23, then int(23 / 15) = 1, and (1 + 1)
                // × 15 = 30.
                float defTheta1 = (((int)(defTheta / 100 / 15)) + 1) * 15;
                if (ShareMethods.currentProgramData.sunDto != null)
                {
                    // The sun position is stored as an "x_y" string in room units, with x shifted
                    // by defTheta1 × exceptNum. With the 30 above, that is t.x + 30 × exceptNum.
                    ShareMethods.currentProgramData.sunDto.coordinate = (t.x + defTheta1 * ShareMethods.exceptNum) + "_" + t.y;
                }
            }
            // Objects are created for every shared light and then the sun. When isCreateGObj is
            // false, only the data is prepared.
            if (isCreateGObj)
            {
                foreach (LightDto tempLight in ShareMethods.currentProgramData.addLightList)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateLightByLightDto(null, tempLight);
                }
                SetRoomSunGObj(roomDto);
            }
        }
        else if (roomDto != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawRoomMode)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetLightGObj start", false);
            // Missing lists are created so that the default packages and the object loop below can
            // use them without null checks.
            if (roomDto.addLightList == null)
            {
                roomDto.addLightList = new List<LightDto>();
            }
            if (ShareMethods.currentProgramData.addedDefLightProGUID == null)
            {
                ShareMethods.currentProgramData.addedDefLightProGUID = new List<string>();
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetLightGObj 2", false);
            //生成默认灯光
            List<Vector2> t = new List<Vector2>();
            foreach (string tempPointGuid in roomDto.PointGUIDList)
            {
                RoomPointDto tempPoint = ShareMethods.GetPointDataByGUID(tempPointGuid);
                if (tempPoint == null)
                {
                    continue;
                }
                Vector2 tempV2 = new Vector2((float)tempPoint.x / exceptNum, (float)tempPoint.y / exceptNum);
                t.Add(tempV2);
            }
            // The defaults are applied once per room. isOpenedSetLight is set before the package
            // runs and is cleared only by resetAddLight.
            if (!roomDto.isOpenedSetLight)
            {
                roomDto.isOpenedSetLight = true;

                // Office-range users always get the package switch; SolriTia has no case here, so
                // it falls to the default and is treated as Plywood.
                if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange) && DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
                {
                    switch (curSelectRenderLightPackage)
                    {
                        case RenderLightPackage.DefOffice:
                            RenderLight.setDefaultByOffice(roomDto);
                            break;
                        case RenderLightPackage.PaintPlus:
                            RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.PaintPlus);
                            break;
                        case RenderLightPackage.Paint:
                            RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.Paint);
                            break;
                        case RenderLightPackage.Plywood:
                            RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.Plywood);
                            break;
                        case RenderLightPackage.Empty:
                            break;
                        default:
                            RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.Plywood);
                            break;
                    }
                }
                else
                {
                    // Outside the office range, SolriTia companies always get the home defaults
                    // and ignore the selected package.
                    bool isRuanZhuang = true;
                    if (ShareMethods.shareMethods.curCompanyIsSolriTia())
                    {
                        isRuanZhuang = false;
                    }
                    if (isRuanZhuang)
                    {
                        switch (curSelectRenderLightPackage)
                        {
                            case RenderLightPackage.DefOffice:
                                RenderLight.setDefaultByOffice(roomDto);
                                break;
                            case RenderLightPackage.PaintPlus:
                                RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.PaintPlus);
                                break;
                            case RenderLightPackage.Paint:
                                RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.Paint);
                                break;
                            case RenderLightPackage.Plywood:
                                RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.Plywood);
                                break;
                            case RenderLightPackage.Empty:
                                break;
                            default:
                                RenderLight.setDefaultByPlywoodOrPaint(roomDto, RenderLightPackage.Plywood);
                                break;
                        }
                    }
                    else
                    {
                        RenderLight.setDefaultByHome(roomDto);
                    }
                }
            }

            if (isCreateGObj)
            {
                // Each light in the room, whether it is a fresh default or was saved earlier, gets
                // a scene object. The room's sun is then created from the same RoomDto.
                foreach (LightDto tempLight in roomDto.addLightList)
                {
                    DownloadAndCreateAssect.downloadAndCreateAssect.CreateLightByLightDto(null, tempLight);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetLightGObj 7", false);
                //生成太阳光
                SetRoomSunGObj(roomDto);
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetLightGObj end", false);
        }
    }

}
