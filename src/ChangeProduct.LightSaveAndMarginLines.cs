/*
 * Moves and reshapes selected scene content and writes the result back into the project's data
 * objects. The surround-angle routine finds the surround relation and the group that hold a
 * product, records an undo step, re-lays out the surrounding chairs, then recomputes the group's
 * centre and size and re-parents the objects under the group node. The sun and light routines read
 * the room from currentClickRoomGUID and the light from curClickLight, copy fields from the
 * incoming DTO and, where height or size changes, update the light's transform to match. The
 * margin-line routines turn input off and let the orbit camera swing to a preset yaw. They then
 * measure from one edge of the selected light or product to the nearest suitable wall, or down to
 * the floor, and scale one shared line object to that distance. A coroutine turns input back on
 * after 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Newtonsoft.Json;

public partial class ChangeProduct : MonoBehaviour
{


    #region 围绕物体的角度设置
    // 修改围绕多人床与椅子的角度
    public void ChangeSurroundDeskChairRadian(string mainProGUID, float angle, bool insertUndoRedo = true)
    {
        // The lookup and the log run first; if no scene object exists for the GUID, nothing else
        // happens.
        GameObject mainProObj = ShareMethods.GetProductGObj(mainProGUID, null);
        ShareMethods.shareMethods.AddLogStrMessage("ChangeSurroundDeskChairRadian");
        if (mainProObj != null)
        {
            RoomProductDto mainProDto = ShareMethods.GetProductDataByGUID(mainProGUID);
            HouseProAround around = null;
            // 找到围绕关系
            HouseGroupProduct group = null;
            if (ShareMethods.currentProgramData.proAroundList != null && ShareMethods.currentProgramData.proAroundList.Count > 0)
            {
                foreach (HouseProAround obj in ShareMethods.currentProgramData.proAroundList)
                {
                    if (obj.DeleteStatus == 1) continue;
                    // SubProGUIDs is a comma-joined string (it is split further down), so this
                    // tests the product GUID against the whole joined string; the first relation
                    // that is not deleted and matches is used.
                    if (obj.SubProGUIDs.Contains(mainProDto.gUID))
                    {
                        around = obj;
                        break;
                    }
                }
            }

            if (ShareMethods.currentProgramData.groupProductList != null && ShareMethods.currentProgramData.groupProductList.Count > 0)
            {
                foreach (HouseGroupProduct obj in ShareMethods.currentProgramData.groupProductList)
                {
                    if (obj == null || obj.DeleteStatus == 1) continue;
                    // Products is an array and Contains here is the Linq membership test; the
                    // first group that is not deleted and lists the product is the one updated
                    // below.
                    if (obj.Products != null && obj.Products.Length > 0 && obj.Products.Contains(mainProDto.gUID)) {
                        group = obj;
                        break;
                    }
                }
            }

            // All of the work below depends only on finding a surround relation; the group lookup
            // result is used inside without a separate check.
            if(around != null) {
                // The undo entry is inserted before AroundRadian, the group's coordinate and size,
                // and the transforms are changed further down, with the group wrapped in a
                // one-item list plus the around relation.
                if (insertUndoRedo)
                {
                    // redo undo
                    List<HouseGroupProduct> tmpGroupProduct = new List<HouseGroupProduct>();
                    tmpGroupProduct.Add(group);
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeAroundChair, null, tmpGroupProduct, null, null, around);
                }
                ShareMethods.shareMethods.AddLogStrMessage("ChangeSurroundDeskChairRadian 围绕角度");
                // 修改角度
                List<RoomProductDto> allAroundProductDtos = new List<RoomProductDto>();
                List<string> allAroundProductGUIDs = new List<string>();

                // The order of this split sets the order of allAroundProductDtos, and its first
                // entry is also passed on its own to the layout call below.
                string[] subProGUIDs = around.SubProGUIDs.Split(',');

                foreach (string subProGuid in subProGUIDs) {
                    // 找到数据并且记录
                    RoomProductDto subProDto = ShareMethods.GetProductDataByGUID(subProGuid);
                    allAroundProductDtos.Add(subProDto);
                    allAroundProductGUIDs.Add(subProGuid);
                }

                // 处理所有
                CHouse2D.cHouse2D.changeAroundyiziRotationwith(around.MainProX, around.MainProY, around.MainProLength, around.MainProWidth, (int)angle, allAroundProductDtos[0],
                    ((float)around.AroundProSpace) / ShareMethods.furnitureScale, ((float)around.MainProSpace) / ShareMethods.furnitureScale, System.Convert.ToInt32(around.AroundType), allAroundProductDtos);

                // The relation stores the untruncated float angle, while the layout above used the
                // truncated int.
                around.AroundRadian = angle;

                // 设置组成
                // 找到最小点和最大点(获取组合的最小最大点、位置坐标等数据)，设置界面节点位置 此处是围绕设置角度，会造成一些设定
                Vector2 minPoint = new Vector2();
                Vector2 maxPoint = new Vector2();
                Vector2 center = new Vector2();
                // Bounds are measured over the sub-products after the layout call, so they
                // describe the rotated arrangement.
                GroupController.Instance.getMinAndMaxPointInGroup(null, allAroundProductGUIDs, out minPoint, out maxPoint, out center);

                // 将世界坐标转换成物体坐标then转化成字符串, 按照原有数据显示
                Vector3 changeCenter = GlobalObject.houseAnchor.transform.InverseTransformPoint(new Vector3(center.x, center.y, 0));
                group.coordinate = changeCenter.x + "_" + changeCenter.y + "_" + 0;

                // 计算真实大小，进行赋值
                Vector3 newMinPoint = GlobalObject.houseAnchor.transform.InverseTransformPoint(minPoint);
                Vector3 newMaxPoint = GlobalObject.houseAnchor.transform.InverseTransformPoint(maxPoint);


                // Absolute differences make the result independent of which corner is min or max:
                // local corners (0,0) and (3,2) give realSize "3_2_0".
                float tmpFx = Mathf.Abs(newMinPoint.x - newMaxPoint.x);
                float tmpFy = Mathf.Abs(newMinPoint.y - newMaxPoint.y);

                group.realSize = tmpFx + "_" + tmpFy + "_0";

                // 获取组节点
                GameObject groupNodePoint = GroupController.Instance.getGroupNodeObjIn2D(group.GUID);
                // 现将所有子物体添加到父物体下空物体，方便旋转计算
                List<GameObject> allProductGobjs_cp = new List<GameObject>();
                // Each product is moved under the anchor first; assigning transform.parent keeps
                // world pose, so moving the group node next does not drag the products with it.
                foreach (RoomProductDto dto in allAroundProductDtos) {
                    // 获取子物体 然后重置位置与旋转数据
                    GameObject tmpProductGobj = ShareMethods.GetProductGObj(dto.gUID, null);
                    tmpProductGobj.transform.parent = GlobalObject.houseAnchor.transform;

                    allProductGobjs_cp.Add(tmpProductGobj);
                }

                // 旋转中心点
                GameObject gameObject = groupNodePoint.transform.Find("MainProCenterPoint").gameObject;
                gameObject.transform.parent = GlobalObject.houseAnchor.transform;

                // Only x and y move to the new centre; the node's existing z is kept.
                groupNodePoint.transform.localPosition = new Vector3(changeCenter.x, changeCenter.y, groupNodePoint.transform.localPosition.z);
                gameObject.transform.parent = groupNodePoint.transform;

                // 然后将这些子物体添加到父物体下
                foreach (GameObject product in allProductGobjs_cp) {
                    // 获取子物体 然后重置位置与旋转数据
                    product.transform.parent = groupNodePoint.transform;
                    // This overrides the compensating local scale Unity computes on re-parenting,
                    // forcing local scale back to 1.
                    product.transform.localScale = new Vector3(1, 1, 1);
                }

                ShareMethods.shareMethods.AddLogStrMessage("ChangeSurroundDeskChairRadian 围绕组合设置角度");
            }
        }
    }


    #endregion


    #region 阳光

    //保存修改后的阳光
    public void saveChangeSun(SunDto changeSunDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeSun start");
        // The target room comes from the clicked-room GUID, not from the DTO; only isOpen, status,
        // waiJing and marginFloor are copied.
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        roomDto.sunDto.isOpen = changeSunDto.isOpen;
        roomDto.sunDto.status = changeSunDto.status;
        roomDto.sunDto.waiJing = changeSunDto.waiJing;
        roomDto.sunDto.marginFloor = changeSunDto.marginFloor;

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeSun 1");
        // The curClickLight object is moved: Y becomes marginFloor / exceptNum / furnitureScale,
        // while local X and Z are kept.
        Vector3 tmpV3 = new Vector3(ShareMethods.curClickLight.transform.localPosition.x,
                                        ((float)roomDto.sunDto.marginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale,
                                        ShareMethods.curClickLight.transform.localPosition.z);
        ShareMethods.curClickLight.transform.localPosition = tmpV3;


        // 修改状态
        if (roomDto.sunDto.isOpen)
        {
            GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.sunOpenImage;
            GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.color = ShareMethods.sunOpenColor;
        }
        else
        {
            GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.sunCloseImage;
            GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.color = ShareMethods.sunCloseColor;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeSun end");
    }
    #endregion


    #region 灯光

    //保存修改后的灯光
    public void saveChangeLight(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        // With no light selected the method does nothing, including the end log.
        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            if (currentLightDto != null)
            {
                // With isUseAll, only brightness is copied to the other room lights of the same
                // lightType; the current light is skipped by GUID because it receives brightness
                // and the other fields just below.
                if (changeLightDto.isUseAll)
                {
                    //应用户所有的和它同类型的
                    foreach (LightDto tempLightDto in roomDto.addLightList)
                    {
                        if (tempLightDto == null) continue;
                        if (tempLightDto.GUID == currentLightDto.GUID) continue;
                        if (tempLightDto.lightType == currentLightDto.lightType)
                        {
                            tempLightDto.brightness = changeLightDto.brightness;
                        }
                    }
                }

                bool isResetRange = false;
                //非ipad、Windows、MacOS设备：灯改变大小或高度时，重置未可用区域
                if (!(ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.Windows || ShareMethods.curDeviceType == MyDeviceType.MacOS))
                {
                    // size is a string, so != compares text; "600_600" against "600_600" does not
                    // set the flag.
                    if (currentLightDto.size != changeLightDto.size || currentLightDto.marginFloor != changeLightDto.marginFloor)
                    {
                        isResetRange = true;
                    }
                }

                currentLightDto.brightness = changeLightDto.brightness;
                currentLightDto.size = changeLightDto.size;
                currentLightDto.marginFloor = changeLightDto.marginFloor;
                currentLightDto.color = changeLightDto.color;

                //灯的状态              
                Vector3 tmpV3 = new Vector3(ShareMethods.curClickLight.transform.localPosition.x,
                                            ((float)currentLightDto.marginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale,
                                            ShareMethods.curClickLight.transform.localPosition.z);
                ShareMethods.curClickLight.transform.localPosition = tmpV3;
                GlobalObject.threeDJianTou.transform.localPosition = ShareMethods.curClickLight.transform.localPosition;


                //皮质灯特殊处理
                if (currentLightDto.lightType == "201" || currentLightDto.lightType == "202" || currentLightDto.lightType == "203" || currentLightDto.lightType == "204")
                {
                    GameObject lightItem = ShareMethods.curClickLight.transform.GetChild(0).gameObject;
                    // Type 203 uses only the first part, uniformly ("500" gives 0.5 on all axes);
                    // the other three types need a second part, or the index at sizeArr[1] fails.
                    string[] sizeArr = currentLightDto.size.Split('_');
                    float tmpSizeF1 = float.Parse(sizeArr[0]) / 1000f;
                    if (lightItem != null)
                    {
                        if (currentLightDto.lightType == "203")
                        {
                            lightItem.transform.localScale = new Vector3(tmpSizeF1, tmpSizeF1, tmpSizeF1);
                        }
                        else
                        {
                            float tmpSizeF2 = float.Parse(sizeArr[1]) / 1000f;
                            lightItem.transform.localScale = new Vector3(tmpSizeF1, 1, tmpSizeF2);
                        }
                    }
                }


                // The selection is cleared only after all values and transforms are updated, and
                // only when the device check above set the flag.
                if (isResetRange)
                {
                    CHouse3D.cHouse3D.clearTapOneSelectLight();
                }
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight end");
        }
    }

    //保存跟随该灯
    public void lightUseSame(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            if (currentLightDto != null)
            {
                // In HomeMode the program-level light list is updated; otherwise the clicked
                // room's list is. Either way the selected light itself matches its own type and is
                // updated too.
                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                {
                    // 数据保存到万能空间
                    foreach (LightDto tempLightDto in ShareMethods.currentProgramData.addLightList)
                    {
                        if (tempLightDto == null) continue;
                        if (tempLightDto.lightType == currentLightDto.lightType)
                        {
                            // 哪些信息要考虑进行
                            tempLightDto.isOff = changeLightDto.isOff;

                            // 精确度
                            tempLightDto.color = changeLightDto.color;
                            tempLightDto.userTemperature = changeLightDto.userTemperature;
                            tempLightDto.brightness = changeLightDto.brightness;
                            tempLightDto.temperature = changeLightDto.temperature;
                        }
                    }
                }
                else if (roomDto != null)
                {
                    foreach (LightDto tempLightDto in roomDto.addLightList)
                    {
                        if (tempLightDto == null) continue;
                        if (tempLightDto.lightType == currentLightDto.lightType)
                        {
                            // 哪些信息要考虑进行
                            tempLightDto.isOff = changeLightDto.isOff;

                            // 精确度
                            tempLightDto.color = changeLightDto.color;
                            tempLightDto.userTemperature = changeLightDto.userTemperature;
                            tempLightDto.brightness = changeLightDto.brightness;
                            tempLightDto.temperature = changeLightDto.temperature;
                        }
                    }
                }
            }
            // The toast is shown whenever a light is selected, whether or not its data was found.
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("成功应用到同款", 0);

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight end");
        }
    }

    //保存修改的灯的颜色和亮度
    public void lightColorOrLight(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            // The same five fields as the apply-to-same path are written, but only to this light,
            // and no transform changes.
            if (currentLightDto != null)
            {
                // 哪些信息要考虑进行
                currentLightDto.isOff = changeLightDto.isOff ;

                // 精确度
                currentLightDto.color = changeLightDto.color;
                currentLightDto.userTemperature = changeLightDto.userTemperature ;
                currentLightDto.brightness = changeLightDto.brightness;
                currentLightDto.temperature = changeLightDto.temperature;
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight end");
        }
    }

    //保存旋转角度
    public void lightRotate(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            if (currentLightDto != null)
            {
                // angle drives the Y axis, angleX the X axis and angleZ the Z axis of the rotation
                // below.
                currentLightDto.angle = changeLightDto.angle;
                currentLightDto.angleX = changeLightDto.angleX;
                currentLightDto.angleZ = changeLightDto.angleZ;
                // Only the first child rotates, so the parent that carries the light's position
                // and height stays put; angleX 90 with the others 0 tilts the model 90 degrees
                // about X.
                ShareMethods.curClickLight.transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3((float)currentLightDto.angleX, (float)currentLightDto.angle, (float)currentLightDto.angleZ));
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight end");
        }
    }

    //保存大小
    public void lightSize(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            if (currentLightDto != null)
            {

                // Same scaling rule as saveChangeLight, but here a size change never clears the
                // selection.
                currentLightDto.size = changeLightDto.size;
                if (currentLightDto.lightType == "201" || currentLightDto.lightType == "202" ||
                    currentLightDto.lightType == "203" || currentLightDto.lightType == "204")
                {
                    GameObject lightItem = ShareMethods.curClickLight.transform.GetChild(0).gameObject;
                    string[] sizeArr = currentLightDto.size.Split('_');
                    float tmpSizeF1 = float.Parse(sizeArr[0]) / 1000f;
                    if (lightItem != null)
                    {
                        if (currentLightDto.lightType == "203")
                        {
                            lightItem.transform.localScale = new Vector3(tmpSizeF1, tmpSizeF1, tmpSizeF1);
                        }
                        else
                        {
                            float tmpSizeF2 = float.Parse(sizeArr[1]) / 1000f;
                            lightItem.transform.localScale = new Vector3(tmpSizeF1, 1, tmpSizeF2);
                        }
                    }
                }
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight end");
        }
    }

    //保存修改后高度
    public void lightMarginFloor(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            if (currentLightDto != null)
            {
                // Only marginFloor changes; Y is recomputed with the same exceptNum and
                // furnitureScale division, and X and Z are kept.
                currentLightDto.marginFloor = changeLightDto.marginFloor;

                //灯的状态
                Vector3 tmpV3 = new Vector3(ShareMethods.curClickLight.transform.localPosition.x,
                                  ((float)currentLightDto.marginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale,
                                  ShareMethods.curClickLight.transform.localPosition.z);
                ShareMethods.curClickLight.transform.localPosition = tmpV3;

                // The drag arrow repositions itself through setArrowPosition rather than by
                // copying the light's position.
                if (ShareMethods.shareMethods.my3DDragArrow != null)
                {
                    ShareMethods.shareMethods.my3DDragArrow.setArrowPosition();
                }

            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("saveChangeLight end");
        }
    }

    //重置灯光到默认值
    public void lightReset()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("lightReset start");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (ShareMethods.curClickLight != null)
        {
            //当前灯的数据
            LightDto currentLightDto = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);
            if (currentLightDto != null)
            {
                // loadDefJsonStr resets the data object only; no transform is touched here.
                currentLightDto.loadDefJsonStr();
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("lightReset end");
        }
    }
    #endregion




    #region 当前物体四面标注线
    //显示当前2D物体四面标注线
    public void DisplayCur2DObjectMarginLine(int type)
    {
    }


    //显示当前3D物体四面标注线
    public void DisplayCur3DObjectMarginLine(int type)
    {
        // The light takes priority: if both a light and a product are selected, the light gets the
        // line.
        if (ShareMethods.curClickLight == null && CHouse3D.cHouse3D.currentChooseProduct == null)
        {
            return;
        }
        // The orbit camera is switched on and the gesture recognisers off so the IdealYaw set
        // below can take effect; WaitRotate reverses this after 0.3 s.
        SetCameraAndControl(true);
        if (ShareMethods.curClickLight != null)
        {
            string tmpFx = "left";
            // Type 1 gives "left" at yaw 50, type 2 gives "up" at yaw 135, type 3 gives "ding" at
            // yaw 50; any other value keeps "left" and leaves the yaw as it was.
            switch (type)
            {
                case 1:
                    tmpFx = "left";
                    GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 50;
                    break;
                case 2:
                    tmpFx = "up";
                    GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 135;
                    break;
                case 3:
                    tmpFx = "ding";
                    GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 50;
                    break;
            }

            // The measured object is the light's first child; isLight true selects the
            // light-specific axes and the parent-level height.
            refreshCur3DObjectMarginLine(ShareMethods.curClickLight.transform.GetChild(0).gameObject, tmpFx, true);
        }
        else if (CHouse3D.cHouse3D.currentChooseProduct != null)
        {
            // For products, the measured object is the "Furniture_XNT" descendant of the first
            // child, and it must carry FurnitureInfo3D.
            GameObject currentObjChild = ShareMethods.GetSubGameObjectBySubName(CHouse3D.cHouse3D.currentChooseProduct.transform.GetChild(0).gameObject, "Furniture_XNT");
            if (currentObjChild != null && currentObjChild.GetComponent<FurnitureInfo3D>() != null)
            {
                FurnitureInfo3D currentObjChildInfo = currentObjChild.GetComponent<FurnitureInfo3D>();

                //不是3d墙  
                if (currentObjChildInfo.dtoParms.proSort != ProduceSortList.default3DWallParentID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultGuaHuaID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultChuangLianID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultMenID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultChuangID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultLuoDiChuangID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultWallHole &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultWallDengID &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultPinHua &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultZhengQiang &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultZaoXinQiang &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defultYangTai &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultShiGaoXian &&
                    currentObjChildInfo.dtoParms.proSort != ProduceSortList.defaultGuiZaoNiChanPin)
                {
                    string tmpFx = "left";
                    switch (type)
                    {
                        case 1:
                            tmpFx = "left";
                            GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 50;
                            break;
                        case 2:
                            tmpFx = "up";
                            GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 135;
                            break;
                        case 3:
                            tmpFx = "ding";
                            GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 50;
                            break;
                    }

                    refreshCur3DObjectMarginLine(currentObjChild, tmpFx, false);
                }
            }
        }
        // Reached on every path after the early return, so input is always restored after 0.3 s.
        StartCoroutine(WaitRotate());
    }

    IEnumerator WaitRotate()
    {
        yield return new WaitForSeconds(0.3f);
        SetCameraAndControl(false);
    }
    /// <summary>
    /// true enables orbit and disables drag, tap and long-press recognisers on the "CHouse3D"
    /// object plus drag and pinch recognisers on the 3D camera; false does the reverse. The object
    /// is looked up by name on every call.
    /// </summary>
    public void SetCameraAndControl(bool isTrue)
    {
        GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = isTrue;

        GameObject CHouse3D = GameObject.Find("CHouse3D");

        //拖拽控制
        DragRecognizer[] freeDrags = CHouse3D.GetComponents<DragRecognizer>();
        foreach (DragRecognizer freeDrag in freeDrags)
        {
            freeDrag.enabled = !isTrue;
        }
        //点击控制
        TapRecognizer[] singleTaps = CHouse3D.GetComponents<TapRecognizer>();
        foreach (TapRecognizer singleTap in singleTaps)
        {
            singleTap.enabled = !isTrue;
        }

        //长按控制
        LongPressRecognizer[] longTaps = CHouse3D.GetComponents<LongPressRecognizer>();
        foreach (LongPressRecognizer longTap in longTaps)
        {
            longTap.enabled = !isTrue;
        }


        //拖拽控制
        DragRecognizer[] freeDragsCamera = GlobalObject.camera3D.GetComponents<DragRecognizer>();
        foreach (DragRecognizer freeDrag in freeDragsCamera)
        {
            freeDrag.enabled = !isTrue;
        }
        //缩放控制
        PinchRecognizer[] singleTapsCamera = GlobalObject.camera3D.GetComponents<PinchRecognizer>();
        foreach (PinchRecognizer singleTap in singleTapsCamera)
        {
            singleTap.enabled = !isTrue;
        }
    }

    //关闭3D标注线
    public void Close3DMarginLine()
    {
        // Hides the single shared 3D line that refreshCur3DObjectMarginLine positions.
        GlobalObject.weiTiao3DLine.SetActive(false);
    }
    //关闭2D标注线
    public void Close2DMarginLine()
    {
        GlobalObject.weiTiao2DLine.SetActive(false);
    }


    /// <summary>
    /// Runs the wall refresh 0.2 s after a line is drawn rather than immediately.
    /// </summary>
    IEnumerator displayMarginRefulshWall()
    {
        yield return new WaitForSeconds(0.2f);
        CHouse3D.cHouse3D.RefulshWall(true);
    }

    //刷新当前物体四面标注线
    public void refreshCur3DObjectMarginLine(GameObject currentObj, string name, bool isLight)
    {
        // A parent is required because the height is read from the parent for lights and from the
        // grandparent for products.
        if (currentObj == null || currentObj.transform.parent == null) return;

        ShareMethods.shareMethods.AddLogStrMessage("refreshCur3DObjectMarginLine 11 name = " + name);
        //找到当前房间数据
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        GameObject obj = currentObj;
        // A shared scratch transform takes the object's rotation so TransformDirection below maps
        // offsets along the object's own axes.
        Transform tmpTransform = CHouse3D_Drag.tmpTransform.transform;
        tmpTransform.rotation = currentObj.transform.rotation;
        //确保能碰撞检测到
        bool tmpBol = obj.GetComponent<BoxCollider>().enabled;
        obj.GetComponent<BoxCollider>().enabled = true;
        Vector3 size = obj.GetComponent<BoxCollider>().bounds.size;

        var objectBounds = obj.GetComponent<Renderer>().bounds;
        tmpTransform.position = objectBounds.center;

        Vector3 tmpVector3 = Vector3.zero;
        // The scratch position ends at the object's pivot, and the edge points below are offset
        // from there.
        tmpVector3 = currentObj.transform.position;
        tmpTransform.position = tmpVector3;

        // These are the far ends of the probe rays; if no wall is hit, CalculateIntersectionPoint
        // returns the start point, so the measured distance is 0.
        Vector3 fuTiaoUpPos = Vector3.forward * 1000;
        Vector3 fuTiaoLeftPos = Vector3.left * 1000;


        bool upHaveIntersection = false;
        bool leftHaveIntersection = false;
        ShareMethods.shareMethods.AddLogStrMessage("refreshCur3DObjectMarginLine 22");

        //先关闭
        GlobalObject.weiTiao3DLine.SetActive(false);
        if (name == "up")
        {//上
            Vector3 upTmpP = Vector3.zero;
            // Half the world-bounds depth is applied along local Z for lights but along local Y
            // for products, so the front edge follows each model's orientation.
            if (isLight)
            {//灯光
                upTmpP = tmpTransform.position + tmpTransform.TransformDirection(0, 0, size.z / 2);
            }
            else
            {
                upTmpP = tmpTransform.position + tmpTransform.TransformDirection(0, size.z / 2, 0);
            }

            fuTiaoUpPos = CalculateIntersectionPoint(roomDto, upTmpP, fuTiaoUpPos, "up", out upHaveIntersection);

            Vector3 startV3 = upTmpP;
            Vector3 endV3 = fuTiaoUpPos;
            Vector3 tmpCenterV3 = DrawRoomScript.drawRoomScript.shareMathD.getCenterPointOnLine(startV3, endV3);

            float tmpDistance = Mathf.Abs(Vector3.Distance(startV3, endV3));

            // The label value is ceil(distance × exceptNum × 10); a distance × exceptNum of 1.234
            // shows as 13.
            DrawWallSizeInfo.current.setWeiTiaoNumAndPoint(Mathf.CeilToInt(tmpDistance * ShareMethods.exceptNum * 10f), startV3);

            GlobalObject.weiTiao3DLine.SetActive(true);
            GlobalObject.weiTiao3DLine.transform.localPosition = tmpCenterV3;
            // X scale is the length in exceptNum units divided by default3DMarkLineSize, while Y
            // and Z are fixed at 5 and 0.5; the 90-degree yaw lays the line along the forward
            // probe.
            GlobalObject.weiTiao3DLine.transform.localScale = new Vector3(tmpDistance * ShareMethods.exceptNum / AccurateDrawCreateGObj.current.default3DMarkLineSize, 5, 0.5f);
            GlobalObject.weiTiao3DLine.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));

            // The line is lifted to the light parent's height, or to the product grandparent's
            // height plus 0.01.
            if (isLight)
            {
                GlobalObject.weiTiao3DLine.transform.localPosition = new Vector3(GlobalObject.weiTiao3DLine.transform.localPosition.x,
                                                                    currentObj.transform.parent.transform.localPosition.y,
                                                                    GlobalObject.weiTiao3DLine.transform.localPosition.z);
            }
            else
            {
                GlobalObject.weiTiao3DLine.transform.localPosition = new Vector3(GlobalObject.weiTiao3DLine.transform.localPosition.x,
                                                        currentObj.transform.parent.parent.transform.localPosition.y + 0.01f,
                                                        GlobalObject.weiTiao3DLine.transform.localPosition.z);
            }
        }
        else if (name == "left")
        {//左
            Vector3 leftTmpP = Vector3.zero;
            if (isLight)
            {
                // Lights take the negative-X half width and products the positive-X half width as
                // their left edge.
                leftTmpP = tmpTransform.position + tmpTransform.TransformDirection(-size.x / 2, 0, 0);
            }
            else
            {
                leftTmpP = tmpTransform.position + tmpTransform.TransformDirection(size.x / 2, 0, 0);
            }

            fuTiaoLeftPos = CalculateIntersectionPoint(roomDto, leftTmpP, fuTiaoLeftPos, "left", out leftHaveIntersection);

            Vector3 startV3 = leftTmpP;
            Vector3 endV3 = fuTiaoLeftPos;
            Vector3 tmpCenterV3 = DrawRoomScript.drawRoomScript.shareMathD.getCenterPointOnLine(startV3, endV3);

            float tmpDistance = Mathf.Abs(Vector3.Distance(startV3, endV3));

            DrawWallSizeInfo.current.setWeiTiaoNumAndPoint(Mathf.CeilToInt(tmpDistance * ShareMethods.exceptNum * 10f), leftTmpP);

            GlobalObject.weiTiao3DLine.SetActive(true);
            GlobalObject.weiTiao3DLine.transform.localPosition = tmpCenterV3;
            GlobalObject.weiTiao3DLine.transform.localScale = new Vector3(tmpDistance * ShareMethods.exceptNum / AccurateDrawCreateGObj.current.default3DMarkLineSize, 5, 0.5f);
            // Zero rotation keeps the line along X, matching the left probe.
            GlobalObject.weiTiao3DLine.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            if (isLight)
            {
                GlobalObject.weiTiao3DLine.transform.localPosition = new Vector3(GlobalObject.weiTiao3DLine.transform.localPosition.x,
                                                                    currentObj.transform.parent.transform.localPosition.y,
                                                                    GlobalObject.weiTiao3DLine.transform.localPosition.z);
            }
            else
            {
                GlobalObject.weiTiao3DLine.transform.localPosition = new Vector3(GlobalObject.weiTiao3DLine.transform.localPosition.x,
                                                        currentObj.transform.parent.parent.transform.localPosition.y + 0.01f,
                                                        GlobalObject.weiTiao3DLine.transform.localPosition.z);
            }
        }
        else if (name == "ding")
        {//顶
            Vector3 dingTmpP = Vector3.zero;
            Vector3 dingTmpP2 = Vector3.zero;
            if (isLight)
            {
                // The vertical line runs from the holder's local position straight down to Y = 0
                // at the same X and Z, so its length is the height above the floor.
                dingTmpP = currentObj.transform.parent.transform.localPosition;
                dingTmpP2 = new Vector3(dingTmpP.x, 0, dingTmpP.z);
            }
            else
            {
                dingTmpP = currentObj.transform.parent.parent.transform.localPosition;
                dingTmpP2 = new Vector3(dingTmpP.x, 0, dingTmpP.z);
            }

            Vector3 startV3 = dingTmpP;
            Vector3 endV3 = dingTmpP2;
            Vector3 tmpCenterV3 = DrawRoomScript.drawRoomScript.shareMathD.getCenterPointOnLine(startV3, endV3);

            float tmpDistance = Mathf.Abs(Vector3.Distance(startV3, endV3));

            DrawWallSizeInfo.current.setWeiTiaoNumAndPoint(Mathf.CeilToInt(tmpDistance * ShareMethods.exceptNum * 10f), dingTmpP);

            GlobalObject.weiTiao3DLine.SetActive(true);
            GlobalObject.weiTiao3DLine.transform.localPosition = tmpCenterV3;
            GlobalObject.weiTiao3DLine.transform.localScale = new Vector3(tmpDistance * ShareMethods.exceptNum / AccurateDrawCreateGObj.current.default3DMarkLineSize, 5, 0.5f);
            // A 90-degree roll about Z stands the line upright.
            GlobalObject.weiTiao3DLine.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

        }
        ShareMethods.shareMethods.AddLogStrMessage("refreshCur3DObjectMarginLine 33");
        // The collider goes back to whatever state it had before this call.
        obj.GetComponent<BoxCollider>().enabled = tmpBol;

        StartCoroutine(displayMarginRefulshWall());
    }
    #endregion

    #region 设置旋转点

    //---设置射线穿过墙，计算出旋转后是否合理
    private Vector3 CalculateIntersectionPoint(RoomDto _room, Vector3 proStartV3, Vector3 proEndV3, string fangxiang, out bool haveIntersection)
    {
        haveIntersection = false;
        // A missing or deleted room returns the start point and reports no intersection.
        if (_room == null || _room.DeleteStatus == 1)
        {
            return proStartV3;
        }

        // The probe works in 2D (x, z) multiplied by exceptNum; point starts at the probe start
        // and is returned unchanged if no wall qualifies.
        Vector2 point = new Vector2(proStartV3.x * ShareMethods.exceptNum, proStartV3.z * ShareMethods.exceptNum);
        Vector2 probeStart = point;
        float nearestDist = float.MaxValue;

        // Deleted walls and walls with a missing or deleted end point are skipped.
        foreach (string wallGuid in _room.WallGUIDList)
        {
            RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wallGuid);
            if (wallDto == null || wallDto.DeleteStatus == 1)
            {
                continue;
            }
            //获取线的始末点
            RoomPointDto beginPointDto = null, endPointDto = null;
            ShareMethods.GetWallBeginAndEndPoint(wallDto, out beginPointDto, out endPointDto);
            if (beginPointDto == null || endPointDto == null || beginPointDto.DeleteStatus == 1 || endPointDto.DeleteStatus == 1)
            {
                continue;
            }

            Vector2 linestart = new Vector2((float)beginPointDto.x, (float)beginPointDto.y);  //线 的start
            Vector2 lineend = new Vector2((float)endPointDto.x, (float)endPointDto.y); //线 的end

            Vector2 intersection = Vector2.zero;
            // The probe segment runs from start to end in the same scaled space as the wall
            // points; only a result of 1 is treated as a crossing below.
            int intersectionType = DrawRoomScript.drawRoomScript.shareMathD.GetIntersections(linestart,  //线 的start
                                                                                             lineend, //线 的end
                                                                                             new Vector2(proStartV3.x * ShareMethods.exceptNum, proStartV3.z * ShareMethods.exceptNum),
                                                                                             new Vector2(proEndV3.x * ShareMethods.exceptNum, proEndV3.z * ShareMethods.exceptNum),
                                                                                             out intersection); //交点


            float tmpAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(linestart, //线 的start
                                                                                             lineend
                                                                                                 );
            // Angles under 45, between 135 and 225, or over 315 count as horizontal; exactly 45,
            // 135, 225 or 315 counts as vertical. Left and right probes ignore horizontal walls,
            // and up and down probes ignore vertical ones.
            if (tmpAngle < 45 || (tmpAngle < 225 && tmpAngle > 135) || (tmpAngle > 315))
            {//水平
                if (fangxiang == "left" || fangxiang == "right")
                {
                    continue;
                }
            }
            else
            {//竖直
                if (fangxiang == "up" || fangxiang == "down")
                {
                    continue;
                }
            }

            float pianyixL = 0;
            float pianyixV = 0;

            // 0.017453292 converts degrees to radians. Because of the filter above, the sine or
            // cosine used here has magnitude at least about 0.707; a 90° wall of thickness 10
            // gives pianyixL 10.
            if (fangxiang == "left" || fangxiang == "right")
            {
                pianyixL = (float)wallDto.thickness / Mathf.Sin(0.017453292f * tmpAngle);
            }
            else
            {
                pianyixV = (float)wallDto.thickness / Mathf.Cos(0.017453292f * tmpAngle);
            }

            // The nearest crossed wall along the ray is used.
            if (intersectionType == 1)
            {
                //相交
                float tmpDist = Vector2.Distance(probeStart, intersection);
                // The smallest distance from the probe start wins; with equal distances the
                // earlier wall in WallGUIDList is kept.
                if (tmpDist < nearestDist)
                {
                    nearestDist = tmpDist;
                    haveIntersection = true;
                    // Left or right moves the hit point back along X by the offset, and up or down
                    // moves it along Y; assigning the Vector3 to the Vector2 keeps only x and y.
                    point = new Vector3(intersection.x - pianyixL, intersection.y + pianyixV, ShareMethods.default2DZNum);
                }
            }
        }

        // The result is scaled back from 2D into 3D, with 2D y becoming Z and the start point's
        // height reused for Y.
        return new Vector3(point.x / ShareMethods.exceptNum, proStartV3.y, point.y / ShareMethods.exceptNum);
    }

    #endregion
}
