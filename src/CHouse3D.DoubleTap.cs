/*
 * Handles a double tap in the 3D house view. The tapped object is either passed in or found by a
 * raycast from the mouse position, and the method then branches on its tag and on the
 * FurnitureInfo3D attached to it. For each kind of object it looks up the matching data record
 * (product, window, door, hole, wall, room, yaoxian, boDaXian or ceiling partition). It packs
 * selected fields into a JSON string or an underscore-joined string and passes that to a
 * CSencesController method. Most branches also record the chosen object in currentChooseProduct,
 * and many record it in DrawWallSizeInfo.current, so later calls can read which object the double
 * tap chose. Several branches first close the native UI, depending on cloudRenderStatus, the
 * ceiling-drawing state and the device type, and furniture taps end with CancelDragEnabled_False
 * when ShareMethods.isIOSandAndroid() is true.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Array = System.Array;
using Random = UnityEngine.Random;
public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// hitGObj may be null, in which case the method does its own raycast. It returns nothing and
    /// reports results only through CSencesController calls and the shared fields it sets. It
    /// returns early when a null target lies under the pointer over UI, when the furniture lookup
    /// finds no FurnitureInfo3D, or when a product has no data record. In those cases the closing
    /// log line is skipped.
    /// </summary>
    public void myTapTwoAction(GameObject hitGObj)
    {
        // On every device type other than Android and iPad, the 3D drag arrow is cleared before
        // any other step. On those two devices an existing arrow is left as it is at this point.
        if (ShareMethods.curDeviceType != MyDeviceType.Android && ShareMethods.curDeviceType != MyDeviceType.iPad)
        {
            ShareMethods.shareMethods.clear3DDragArrow();
        }
        // The UI check applies only when no GameObject was passed in. A caller that supplies a
        // target skips it. With a null target, a pointer over any EventSystem UI element ends the
        // method before the raycast, so the tap stays with the UI.
        if (hitGObj == null)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
        }
        // This log entry is written only after the UI check, so taps absorbed by the UI leave no
        // entry.
        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin");
        if (hitGObj == null)
        {
            Vector3 mInHitInScene = Vector3.zero;
            // The raycast uses the current mouse position, not a touch position. If it yields no
            // object, hitGObj stays null, every branch below is skipped, and only the end log
            // runs.
            OnTap3DSelectGameObject.Get3DHitGameObject(Input.mousePosition, out hitGObj, out mInHitInScene);
        }
        if (hitGObj != null)
        {

            // Any target other than furniture or the drag arrow calls OnTapChooseEnd before
            // dispatch. Furniture and the arrow keep whatever selection DrawWallSizeInfo already
            // holds.
            if (!hitGObj.CompareTag("Furniture") && !hitGObj.transform.CompareTag("3DDragArrow"))
            {
                DrawWallSizeInfo.current.OnTapChooseEnd();
            }
            // Furniture always takes this branch. The default door, YaKou and window tags take it
            // only when the program's ProviderType is 1; with any other ProviderType those tags
            // fall through to the tag checks further down.
            if (hitGObj.CompareTag("Furniture") || (ShareMethods.currentProgramData.ProviderType == 1 && (hitGObj.CompareTag("3DDefaultDoorTag") ||
                                                                                           hitGObj.CompareTag("3DDefaultYaKouTag") ||
                                                                                           hitGObj.CompareTag("3DDefaultWinTag"))))
            {
                ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Furniture");
                // The native UI close is skipped during cloud rendering or while a ceiling
                // partition is being drawn. Even then it is made only on iPad, Windows and MacOS,
                // and the argument "3" is passed through unchanged.
                if (!cloudRenderStatus && !DrawCeilingPartition.current.isDrawCeilingState)
                {
                    if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType==MyDeviceType.Windows|| ShareMethods.curDeviceType == MyDeviceType.MacOS)
                    {
                        CSencesController.Instance.fnTwoClickCloseIOSUI("3");
                    }
                }

                GameObject tempFurniture_XNT = null;
                FurnitureInfo3D tempFurnitureInfo = null;
                // A name whose second underscore-separated part contains "yaoxianfenqu" is
                // redirected to the FurnitureInfo3D on the sub-object named "Furniture_XNT" under
                // the parent wall's first child. For example, "g1_YaoXianFenQu_2" lowercases and
                // splits to g1, yaoxianfenqu, 2, so it is redirected. A name such as "g1" has only
                // one part and is handled as the tapped object itself.
                if (hitGObj.name.ToLower().Split('_').Length >= 2 && hitGObj.name.ToLower().Split('_')[1].Contains("yaoxianfenqu"))
                {
                    tempFurniture_XNT = hitGObj;
                    tempFurnitureInfo = tempFurniture_XNT.GetComponent<FurnitureInfo3D>();
                    // From here tempFurniture_XNT refers to the parent wall object, not the tapped
                    // one. Later code still writes hitGObj, the tapped object, into
                    // DrawWallSizeInfo.
                    tempFurniture_XNT = tempFurnitureInfo.parentWall;
                    GameObject qiangBi_XNT = tempFurniture_XNT.transform.GetChild(0).gameObject;
                    tempFurnitureInfo = ShareMethods.GetSubGameObjectBySubName(tempFurniture_XNT.transform.GetChild(0).transform.gameObject, "Furniture_XNT")
                        .GetComponent<FurnitureInfo3D>();
                }
                else
                {
                    // Ordinary furniture uses the FurnitureInfo3D on the tapped object directly.
                    tempFurniture_XNT = hitGObj;
                    tempFurnitureInfo = tempFurniture_XNT.GetComponent<FurnitureInfo3D>();
                }
                // This guard covers a tapped or redirected object that has no FurnitureInfo3D. The
                // method then returns without the drag cancel below and without the end log.
                if (tempFurnitureInfo == null || tempFurniture_XNT == null)
                {
                    return;
                }

                // The product record is looked up by the GUID stored on FurnitureInfo3D and may be
                // null. The PinHua check receives it as it is, and the myType 0 branch returns on
                // null. The window, door and hole branches use their own lookups instead.
                RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(tempFurnitureInfo.myProGUID);
                // A PinHua product takes precedence over myType. The whole product DTO is
                // serialized and sent, and the myType dispatch below is skipped.
                if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(roomProductDto))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Furniture PinHua 双击拼花");
                    // currentChooseProduct becomes the FurnitureInfo3D's furniture object, which
                    // can differ from hitGObj when the tap was redirected.
                    currentChooseProduct = tempFurnitureInfo.furniture;
                    ShareMethods.cornerObj = null;
                    string temp = JsonMapper.ToJson(roomProductDto);
                    CSencesController.Instance.fnUserClickPinHuaEvent3D(temp);
                }
                else
                {
                    // myType selects the data source: 0 uses the product list, 2 windows, 1 doors
                    // and 3 holes. Any other value sends nothing and only reaches the drag cancel
                    // at the end of this branch.
                    if (tempFurnitureInfo.myType == 0)
                    {
                        if (roomProductDto == null)
                        {
                            return;
                        }

                        // dtoParms is fetched once through fnGetProducts by productID and kept on
                        // the FurnitureInfo3D, so later double taps on the same object reuse it.
                        // The log line and the switch below both read proSort from it.
                        if (tempFurnitureInfo.dtoParms == null)
                        {
                            tempFurnitureInfo.dtoParms = CSencesController.Instance.fnGetProducts(roomProductDto.productID);
                        }
                        ShareMethods.shareMethods.AddLogStrMessage($"chouse 3d myTapTwoAction begin Furniture JiaJu," +
                                                                   $"proSort is:{tempFurnitureInfo.dtoParms.proSort}"+
                                                                   $",product.productID is:{roomProductDto.productID}");
                        currentChooseProduct = tempFurnitureInfo.furniture;
                        ShareMethods.cornerObj = null;
                        // proSort chooses the message. The GuiZaoNi product and material sorts,
                        // DiaoDing, and the DiaoDeng/XiDingDeng pair go to their own TwoClick
                        // handlers. The five sorts listed together share one JSON message,
                        // ZaoXinQiang builds a ChangeType, and every other sort goes through the
                        // DoubleClickProduct path in the default case.
                        switch (tempFurnitureInfo.dtoParms.proSort)
                        {
                            case ProduceSortList.defaultGuiZaoNiChanPin:
                                TwoClickGuiZaoNiShangPin(roomProductDto);
                                break;
                            case ProduceSortList.defaultGuiZaoNiSuCai:
                                TwoClickGuiZaoNiSuCai(roomProductDto);
                                break;
                            case ProduceSortList.defaultWallDengID:
                            case ProduceSortList.default3DWallParentID:
                            case ProduceSortList.defaultGuaHuaID:
                            case ProduceSortList.defaultChuangLianID:
                            case ProduceSortList.defaultShiGaoXian:
                                // These five sorts share one path: the product DTO is serialized
                                // without changes and sent to fnUserChickEventWallDecor3D.
                                string tempStr = JsonMapper.ToJson(roomProductDto);
                                CSencesController.Instance.fnUserChickEventWallDecor3D(tempStr);
                                break;
                            case ProduceSortList.defaultDiaoDing:
                                TwoClickDiaoDing(roomProductDto);
                                break;
                            case ProduceSortList.defaultDiaoDengID:
                            case ProduceSortList.defaultXiDingDengID:
                                TwoClickXiDingDeng(roomProductDto);
                                break;
                            case ProduceSortList.defaultZaoXinQiang:
                                ChangeType changeType = new ChangeType();
                                // methodType is set to an empty string for this message, unlike
                                // the "ClickWindow" and "ClickHoule" values used for windows,
                                // doors and holes.
                                changeType.methodType = string.Empty;
                                changeType.paramsAry.productID = roomProductDto.productID;
                                // realSize is read as width_length_height: part 0 is the width,
                                // part 1 the length and part 2 the height. For "600_1200_30" that
                                // gives width 600, length 1200 and height 30. A string with fewer
                                // than three parts throws IndexOutOfRangeException at the indexing
                                // below.
                                string[] realSizeAry = roomProductDto.realSize.Split('_');
                                changeType.paramsAry.length =
                                    DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[1]);
                                changeType.paramsAry.width =
                                    DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[0]);
                                changeType.paramsAry.height =
                                    DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[2]);
                                changeType.paramsAry.isMiniVersion = roomProductDto.isMiniVersion;
                                changeType.paramsAry.MirrorValue = roomProductDto.FlipStatus;
                                // Only categories 22300 and 22290 are sent with isCanEdit true.
                                // Every other category of this sort is sent with false.
                                if (roomProductDto.categoryID == 22300 || roomProductDto.categoryID == 22290)
                                {
                                    changeType.paramsAry.isCanEdit = true;
                                }
                                else
                                {
                                    changeType.paramsAry.isCanEdit = false;
                                }
                                string changeTypeJson = JsonMapper.ToJson(changeType);
                                CSencesController.Instance.fnUserChickEventSculpture3D(changeTypeJson);
                                break;
                            default:
                                HouseGroupProduct tempProduct = null;
                                HouseGroupProduct groupProduct = null;
                                // groupProduct receives the level-1 group that holds this product,
                                // or stays null when GetProductInGroupAndLevel1Group finds none.
                                // That null check decides between the group and single-product
                                // paths below.
                                GroupController.Instance.GetProductInGroupAndLevel1Group(roomProductDto.gUID, out tempProduct,
                                    out groupProduct);
                                DoubleClickProduct dcProduct = new DoubleClickProduct();
                                dcProduct.HouseLayoutSolutionGuid = ShareMethods.currentProgramData.gUID;
                                dcProduct.RoomProduct = roomProductDto.Clone();
                                // isGroup starts at 0 and is raised to 1 only in the group branch.
                                dcProduct.isGroup = 0;
                                double tempRadian = 0;
                                // Type is set before the group check: 1 when isproAroundProdut
                                // holds, otherwise 2 with the radian from isAroundProductByData,
                                // otherwise 0. isproAroundProdut is tested first, so a product
                                // that matches both tests is sent as 1.
                                if (ShareMethods.shareMethods.isproAroundProdut(roomProductDto)) //判断该对象是否为沿墙对象
                                {
                                    dcProduct.Type = 1; //沿墙
                                }
                                else if (ShareMethods.shareMethods.isAroundProductByData(roomProductDto, out tempRadian))
                                {
                                    dcProduct.AroundRadian = tempRadian;
                                    dcProduct.Type = 2; //环绕
                                }
                                else
                                {
                                    dcProduct.Type = 0; //普通
                                }
                                // A grouped product is reported as its group. The group's
                                // FlipStatus is used, and the floor-mark, beam and material checks
                                // in the else branch are skipped.
                                if (groupProduct != null)
                                {
                                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction ZuHe!!!");
                                    dcProduct.FlipStatus = groupProduct.FlipStatus;
                                    dcProduct.isGroup = 1;

                                    // isFavoriteGroup is a string flag. It is "1" only when the
                                    // group carries a non-empty FavoriteGroupGUID, which is then
                                    // copied as well; a null or empty GUID gives "0".
                                    if(groupProduct.FavoriteGroupGUID != null && groupProduct.FavoriteGroupGUID!=string.Empty)
                                    {
                                        dcProduct.FavoriteGroupGUID = groupProduct.FavoriteGroupGUID;
                                        dcProduct.isFavoriteGroup = "1";
                                    }
                                    else
                                    {
                                        dcProduct.isFavoriteGroup = "0";
                                    }

                                    Vector2 groupV2 = Vector2.zero;
                                    // The group's 2D node position, taken as its local x and y, is
                                    // stored with the group GUID in ChangeProduct. When no 2D node
                                    // is found, the zero vector is stored instead.
                                    GameObject tempGroupNode = GroupController.Instance.getGroupNodeObjIn2D(groupProduct.GUID);
                                    if (tempGroupNode != null)
                                    {
                                        groupV2 = new Vector2(tempGroupNode.transform.localPosition.x, tempGroupNode.transform.localPosition.y);
                                    }
                                    //找到点击的组对象，设置为如果进入2d可以显示为这个对象
                                    ChangeProduct.Instance.setLastCopyGUIDAndV2(groupProduct.GUID,groupV2);
                                    // The group message is sent first. Both size-info fields are
                                    // then pointed at the tapped object itself, not at the group
                                    // node.
                                    string dcProductStr = JsonMapper.ToJson(dcProduct);
                                    CSencesController.Instance.fnUserChickEvent3D(dcProductStr);
                                    DrawWallSizeInfo.current.currentObj = hitGObj;
                                    DrawWallSizeInfo.current.currentXNT = hitGObj;
                                }
                                else
                                {
                                    // Both lookups use the same GUID. A floor mark that is found
                                    // takes precedence over a beam, and only when neither is found
                                    // is the product treated as a material or an ordinary product.
                                    GaiaDrawingEnginee.Attachment.RoomFloorMark roomFloorMark = AccurateDrawShareMathods.current.GetRoomFloorMarkByGUID(tempFurnitureInfo.myProGUID);
                                    GaiaDrawingEnginee.Attachment.Beam beam = AccurateDrawShareMathods.current.GetBeamDataByGUID(tempFurnitureInfo.myProGUID);
                                    if (roomFloorMark != null)
                                    {
                                        // A floor mark of type infoProduct gets no action here,
                                        // because roomProductDto is already known to be non-null
                                        // and has a gUID. Any other floor mark is passed to
                                        // doubleTapFloorMark.
                                        if(roomFloorMark.RoomFloorMarkType == GaiaDrawingEnginee.Attachment.RoomFloorMarkType.infoProduct && roomProductDto.gUID !=null)
                                        {
                                            //点击图片，暂时不做修改处理
                                        }
                                        else
                                        {
                                            AccurateDrawRoom.current.doubleTapFloorMark(roomFloorMark);
                                        }
                                    }
                                    else if (beam != null)
                                    {
                                        AccurateDrawRoom.current.doubleTapBeam(beam);
                                    }
                                    else
                                    {
                                        // A material writes canDelete onto the looked-up product
                                        // DTO itself and sends that whole DTO. Any other product
                                        // writes canDelete onto the DoubleClickProduct instead.
                                        // Only the non-material path updates DrawWallSizeInfo.
                                        if (tempFurnitureInfo.dtoParms.IsMaterial)
                                        {
                                            ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction SuCai!!!");
                                            roomProductDto.canDelete = ShareMethods.shareMethods.getTapProCanDelete(tempFurnitureInfo.dtoParms.proSort);
                                            string tempSucaiStr = JsonMapper.ToJson(roomProductDto);
                                            CSencesController.Instance.fnUserChickEventSucai3D(tempSucaiStr);
                                        }
                                        else
                                        {
                                            ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction BuShi SuCai!!!");
                                            dcProduct.canDelete = ShareMethods.shareMethods.getTapProCanDelete(tempFurnitureInfo.dtoParms.proSort);
                                            string dcProductStr = JsonMapper.ToJson(dcProduct);
                                            CSencesController.Instance.fnUserChickEvent3D(dcProductStr);
                                            DrawWallSizeInfo.current.currentObj = hitGObj;
                                            DrawWallSizeInfo.current.currentXNT = hitGObj;
                                        }
                                    }
                                }

                                break;
                        }
                    }
                    else if (tempFurnitureInfo.myType == 2)
                    {
                        // Windows are sent as a ChangeType rather than a product DTO. If no window
                        // record matches myProGUID, nothing is sent and the selection fields stay
                        // unchanged.
                        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Furniture Window 双击窗户");

                        RoomWallWindowDto roomWallWindowDto = ShareMethods.searchWindowFromData(tempFurnitureInfo.myProGUID);
                        if (roomWallWindowDto != null)
                        {
                            currentChooseProduct = tempFurnitureInfo.furniture;
                            ChangeType changeType = new ChangeType();
                            changeType.methodType = "ClickWindow";
                            // The size split is the same width_length_height rule as above. For
                            // example, "900_1500_10" gives width 900, length 1500 and height 10,
                            // and fewer than three parts throws.
                            string[] realSizeAry = roomWallWindowDto.realSize.Split('_');
                            changeType.paramsAry.length =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[1]);
                            changeType.paramsAry.width =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[0]);
                            changeType.paramsAry.height =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[2]);
                            // marginFloor is multiplied by 10 before it is sent, so a marginFloor
                            // of 90 goes out as 900. The door and hole branches apply the same
                            // factor.
                            changeType.paramsAry.margin = roomWallWindowDto.marginFloor * 10;
                            // The product ID is read from the record's doorProductID field here,
                            // as it is for doors and holes.
                            changeType.paramsAry.productID = roomWallWindowDto.doorProductID;
                            changeType.paramsAry.MirrorValue = roomWallWindowDto.FlipStatus;
                            changeType.paramsAry.LightValue = ShareMethods.currentProgramData.lightvalue;
                            changeType.paramsAry.isMiniVersion = roomWallWindowDto.isMiniVersion;
                            double wallHeight = 0.0;
                            // The height comes from the first room containing this wall whose
                            // DeleteStatus is not 1. It is multiplied by exceptNum and
                            // furnitureScale, and any later rooms are ignored. With no rooms, or
                            // only deleted ones, RoomHeight is sent as 0.
                            List<RoomDto> tempRoomDtoList = ShareMethods.GetWallInRoom(roomWallWindowDto.wallGUID);
                            if (tempRoomDtoList != null && tempRoomDtoList.Count > 0)
                            {
                                foreach (RoomDto tempRoomDtoObj in tempRoomDtoList)
                                {
                                    if (tempRoomDtoObj != null && tempRoomDtoObj.DeleteStatus != 1)
                                    {
                                        wallHeight = ShareMethods.returnRoomHeight(tempRoomDtoObj) * ShareMethods.exceptNum*ShareMethods.furnitureScale;
                                        break;
                                    }
                                }
                            }

                            changeType.paramsAry.RoomHeight = wallHeight;
                            // A basicsProviderType of 2 is the only value that sends CanChange
                            // false. Every other value sends true.
                            if(ShareMethods.currentProgramData.basicsProviderType == 2)
                            {
                                changeType.paramsAry.CanChange = false;
                            }
                            else
                            {
                                changeType.paramsAry.CanChange = true;
                            }

                            // canDelete is decided by the fixed window sort defaultChuangID, not
                            // by the object's own sort.
                            changeType.paramsAry.canDelete =
                                ShareMethods.shareMethods.getTapProCanDelete(
                                    ProduceSortList.defaultChuangID);

                            string changeTypeJson = JsonMapper.ToJson(changeType);
                            CSencesController.Instance.fnUserChickWindowEvent3D(changeTypeJson);
                            DrawWallSizeInfo.current.currentObj = hitGObj;
                            DrawWallSizeInfo.current.currentXNT = hitGObj;
                        }
                    }
                    else if (tempFurnitureInfo.myType == 1)
                    {
                        // Doors reuse the window message: the same "ClickWindow" methodType, the
                        // same fields and the same fnUserChickWindowEvent3D call. They differ only
                        // in using searchDoorFromData for the lookup and taking canDelete from
                        // defaultMenID.
                        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Furniture 双击门");
                        RoomWallDoorDto roomWallDoorDto = ShareMethods.searchDoorFromData(tempFurnitureInfo.myProGUID);
                        if (roomWallDoorDto != null)
                        {
                            currentChooseProduct = tempFurnitureInfo.furniture;
                            ChangeType changeType = new ChangeType();
                            changeType.methodType = "ClickWindow";
                            string[] realSizeAry = roomWallDoorDto.realSize.Split('_');
                            changeType.paramsAry.length =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[1]);
                            changeType.paramsAry.width =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[0]);
                            changeType.paramsAry.height =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[2]);
                            changeType.paramsAry.margin = roomWallDoorDto.marginFloor * 10;
                            changeType.paramsAry.productID = roomWallDoorDto.doorProductID;
                            changeType.paramsAry.MirrorValue = roomWallDoorDto.FlipStatus;
                            changeType.paramsAry.LightValue = ShareMethods.currentProgramData.lightvalue;
                            changeType.paramsAry.isMiniVersion = roomWallDoorDto.isMiniVersion;
                            double wallHeight = 0.0;
                            List<RoomDto> tempRoomDtoList = ShareMethods.GetWallInRoom(roomWallDoorDto.wallGUID);
                            if (tempRoomDtoList != null && tempRoomDtoList.Count > 0)
                            {
                                foreach (RoomDto tempRoomDtoObj in tempRoomDtoList)
                                {
                                    if (tempRoomDtoObj != null && tempRoomDtoObj.DeleteStatus != 1)
                                    {
                                        wallHeight = ShareMethods.returnRoomHeight(tempRoomDtoObj) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                                        break;
                                    }
                                }
                            }

                            changeType.paramsAry.RoomHeight = wallHeight;
                            if (ShareMethods.currentProgramData.basicsProviderType == 2)
                            {
                                changeType.paramsAry.CanChange = false;
                            }
                            else
                            {
                                changeType.paramsAry.CanChange = true;
                            }
                            changeType.paramsAry.canDelete =
                                ShareMethods.shareMethods.getTapProCanDelete(
                                    ProduceSortList.defaultMenID);
                            string changeTypeJson = JsonMapper.ToJson(changeType);
                            CSencesController.Instance.fnUserChickWindowEvent3D(changeTypeJson);
                            DrawWallSizeInfo.current.currentObj = hitGObj;
                            DrawWallSizeInfo.current.currentXNT = hitGObj; 
                        }
                    }
                    else if (tempFurnitureInfo.myType == 3)
                    {
                        // Holes use methodType "ClickHoule" and fnUserChickEventHole3D, send no
                        // LightValue, and take canDelete from defaultWallHole. Their size, margin,
                        // room-height and CanChange rules match the window branch.
                        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Furniture other");
                        RoomWallHoleDto roomWallHoleDto = ShareMethods.searchHoleFromData(tempFurnitureInfo.myProGUID);
                        if (roomWallHoleDto != null)
                        {
                            currentChooseProduct = tempFurnitureInfo.furniture;
                            ChangeType changeType = new ChangeType();
                            changeType.methodType = "ClickHoule";
                            string[] realSizeAry = roomWallHoleDto.realSize.Split('_');
                            changeType.paramsAry.length =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[1]);
                            changeType.paramsAry.width =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[0]);
                            changeType.paramsAry.height =
                                DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realSizeAry[2]);
                            changeType.paramsAry.margin = roomWallHoleDto.marginFloor * 10;
                            changeType.paramsAry.productID = roomWallHoleDto.doorProductID;
                            changeType.paramsAry.MirrorValue = roomWallHoleDto.FlipStatus;
                            changeType.paramsAry.isMiniVersion = roomWallHoleDto.isMiniVersion;
                            double wallHeight = 0.0;
                            var tempRoomDtoList = ShareMethods.GetWallInRoom(roomWallHoleDto.wallGUID);
                            if (tempRoomDtoList != null && tempRoomDtoList.Count > 0)
                            {
                                foreach (RoomDto tempRoomDtoObj in tempRoomDtoList)
                                {
                                    if (tempRoomDtoObj != null && tempRoomDtoObj.DeleteStatus != 1)
                                    {
                                        wallHeight = ShareMethods.returnRoomHeight(tempRoomDtoObj) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                                        break;
                                    }
                                }
                            }

                            changeType.paramsAry.RoomHeight = wallHeight;
                            if (ShareMethods.currentProgramData.basicsProviderType == 2)
                            {
                                changeType.paramsAry.CanChange = false;
                            }
                            else
                            {
                                changeType.paramsAry.CanChange = true;
                            }
                            changeType.paramsAry.canDelete =
                                ShareMethods.shareMethods.getTapProCanDelete(
                                    ProduceSortList.defaultWallHole);
                            string changeTypeJson = JsonMapper.ToJson(changeType);
                            CSencesController.Instance.fnUserChickEventHole3D(changeTypeJson);
                            DrawWallSizeInfo.current.currentObj = hitGObj;
                            DrawWallSizeInfo.current.currentXNT = hitGObj;
                        }
                    }
                }

                // This is reached after every furniture sub-branch that did not return, including
                // PinHua taps, unmatched myType values and lookups that found no record.
                if (ShareMethods.isIOSandAndroid())
                {
                    CancelDragEnabled_False();

                }
            }
            else if (hitGObj != null && hitGObj.CompareTag("CustomImage")) //双击的是图片
            {
                // Unlike the furniture branch, the native UI close here is not limited by device
                // type. The object's name is used as the custom image GUID, and the image found
                // (possibly null) goes to TwoClickCustomImage together with 1.
                ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin CustomImage");
                if (!cloudRenderStatus && !DrawCeilingPartition.current.isDrawCeilingState)
                {
                    CSencesController.Instance.fnTwoClickCloseIOSUI("3");
                }
                GameObject curObject = hitGObj;
                currentChooseProduct = curObject;
                HouseUsedCustomImage tempImage = ShareMethods.GetUserCustomImageDataByGUID(curObject.name);
                TwoClickCustomImage(tempImage, 1);
            }
            else if (hitGObj != null && (hitGObj.CompareTag("TiJiaoXian") || hitGObj.CompareTag("DingXian")))
            {
                ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin TiJiaoXian DingXian");
                // The tapped line object is kept in curTiJiaoXianAndDingXian before any lookup, so
                // it is set even when nothing is sent.
                curTiJiaoXianAndDingXian = hitGObj;
                if (!cloudRenderStatus && !DrawCeilingPartition.current.isDrawCeilingState)
                {
                    CSencesController.Instance.fnTwoClickCloseIOSUI("3");
                }
                // The name is read as GUID_side: part 0 is looked up as a wall GUID, and part 1
                // picks side A or B without regard to case. A name with no underscore throws at
                // part 1 before any lookup.
                string tempGUID = hitGObj.name.Split('_')[0];
                string wallType = hitGObj.name.Split('_')[1];
                RoomWallDto roomDto = ShareMethods.GetWallDataByGUID(tempGUID);
                int height = 0;
                string tempProductID = string.Empty;
                string type = string.Empty;
                if (roomDto != null)
                {
                    // The wall side and the tag together pick one of four height and ID pairs. A
                    // side other than a or b leaves type and ID empty and height 0, so the message
                    // becomes "_0_".
                    if (wallType.ToLower() == "a")
                    {
                        if (hitGObj.CompareTag("TiJiaoXian"))
                        {
                            type = "tijiaoxian";
                            height = roomDto.WallMeshATiJiaoXianHeight;
                            tempProductID = roomDto.WallMeshATiJiaoXianID;
                        }
                        else if (hitGObj.CompareTag("DingXian"))
                        {
                            type = "dingxian";
                            height = roomDto.WallMeshADingXianHeight;
                            tempProductID = roomDto.WallMeshADingXianID;
                        }
                    }
                    else if (wallType.ToLower() == "b")
                    {

                        if (hitGObj.CompareTag("TiJiaoXian"))
                        {
                            type = "tijiaoxian";
                            height = roomDto.WallMeshBTiJiaoXianHeight;
                            tempProductID = roomDto.WallMeshBTiJiaoXianID;
                        }
                        else if (hitGObj.CompareTag("DingXian"))
                        {
                            type = "dingxian";
                            height = roomDto.WallMeshBDingXianHeight;
                            tempProductID = roomDto.WallMeshBDingXianID;
                        }
                    }
                    // The message has the form productID_height×10_type. For example, ID "501",
                    // height 8, on side A with the TiJiaoXian tag gives "501_80_tijiaoxian".
                    CSencesController.Instance.fnUserChickTiJiaoXianAndDingXian(tempProductID + "_" + height * 10+"_"+type);
                }
                else
                {
                    // When the GUID is not a wall, the line is matched to a product: the first
                    // product whose GUID appears anywhere in the object's name, ignoring case.
                    // That product supplies its zhuZi line ID and height, and its GUID takes the
                    // place of the type as the third part. The loop stops at this first match.
                    foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
                    {
                        if (hitGObj.name.ToLower().Contains(item.gUID.ToLower()))
                        {
                            if (hitGObj.CompareTag("TiJiaoXian"))
                            {

                                CSencesController.Instance.fnUserChickTiJiaoXianAndDingXian(item.zhuZiTiJiaoXianID+"_"+item.zhuZiTiJiaoXianHeight*10+"_"+item.gUID);
                            }
                            else if (hitGObj.CompareTag("DingXian"))
                            {
                                CSencesController.Instance.fnUserChickTiJiaoXianAndDingXian(item.zhuZiDingXianID+"_"+item.zhuZiDingXianHeight * 10+"_"+item.gUID);
                            }

                            break;
                        }
                    }
                }
            }
            else
            {
                // A ceiling double tap acts only on iPad, MacOS and Windows. There it switches
                // DrawCeilingPartition into its open-draw state and then notifies
                // CSencesController; on other devices nothing happens.
                if (hitGObj.CompareTag("Celling"))
                {
                    if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Celling");
                        DrawCeilingPartition.current.setCeilingOpenDrawState(true, false, false);
                        CSencesController.Instance.fnDoubleCeilingPartition();
                    }
                }
                else if (hitGObj.CompareTag("SGXFloor"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin SGXFloor");
                    currentChooseProduct = hitGObj;
                    // The product GUID is the name of the hit object's grandparent, and its
                    // ProductFloor texture is sent as TexSize_1_ProductID. Without a grandparent
                    // nothing is sent, although currentChooseProduct has already changed.
                    if (hitGObj.transform.parent != null && hitGObj.transform.parent.parent != null)
                    {
                        RoomProductDto tempFloorGUIDStrDto =
                            ShareMethods.GetProductDataByGUID(hitGObj.transform.parent.parent.name);
                        string texSizeStr = tempFloorGUIDStrDto.ProductFloor.TexSize;
                        CSencesController.Instance.fnCiZhuanViewMessage(texSizeStr + "_1_" +
                                                                        tempFloorGUIDStrDto.ProductFloor
                                                                            .ProductID);

                    }
                }
                else if (hitGObj.CompareTag("Wall"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Wall");
                    currentChooseProduct = hitGObj;
                    if (hitGObj.transform.parent != null)
                    {
                        // The parent's name is the wall GUID. A mesh name containing "_A"
                        // (case-sensitive) reads the texture for side A; any other name reads side
                        // B.
                        RoomWallDto tempRoomWallDto = ShareMethods.GetWallDataByGUID(hitGObj.transform.parent.name);
                        if (tempRoomWallDto != null)
                        {
                            string texSizeStr = string.Empty;
                            string proID = string.Empty;
                            if (hitGObj.transform.name.Contains("_A"))
                            {
                                texSizeStr = tempRoomWallDto.WallMeshATex.TexSize;
                                proID = tempRoomWallDto.WallMeshATex.ProductID;
                            }
                            else
                            {
                                texSizeStr = tempRoomWallDto.WallMeshBTex.TexSize;
                                proID = tempRoomWallDto.WallMeshBTex.ProductID;
                            }

                            int id = 0;
                            // The message is sent only when the texture's ProductID parses as an
                            // int. An empty or non-numeric ID does nothing, and
                            // DrawWallSizeInfo.currentObj changes only when the message is sent.
                            if (!string.IsNullOrEmpty(proID) && int.TryParse(proID, out id))
                            {
                                DrawWallSizeInfo.current.currentObj = currentChooseProduct;
                                CSencesController.Instance.fnCiZhuanViewMessage(texSizeStr +
                                                                                "_1_" +
                                                                                proID);
                            }
                        }
                    }
                }
                else if (hitGObj.CompareTag("Floor"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin Floor");
                    currentChooseProduct = hitGObj.transform.gameObject;

                    // The floor object's own name is used as the room GUID.
                    RoomDto tempRoomDto =
                        ShareMethods.GetRoomDtoDataByGUID(currentChooseProduct.name);
                    // A floorTextureID of length 0 or 1 counts as no texture and leads to the
                    // toast. With a longer ID, the message is sent only if FloorTex.ProductID
                    // parses as an int; otherwise nothing happens and no toast is shown.
                    if (tempRoomDto != null && tempRoomDto.floorTextureID != null && tempRoomDto.floorTextureID.Length>1)
                    {
                        Products tempProduct = CSencesController.Instance.fnGetProducts(tempRoomDto.floorTextureID);
                        int id = 0;
                        if (!string.IsNullOrEmpty(tempRoomDto.FloorTex.ProductID) && int.TryParse(tempRoomDto.FloorTex.ProductID, out id))
                        {
                            DrawWallSizeInfo.current.currentObj = currentChooseProduct;
                            string texSizeStr = tempRoomDto.FloorTex.TexSize;
                            CSencesController.Instance.fnCiZhuanViewMessage(texSizeStr + "_1_" +
                                                                            tempRoomDto.FloorTex
                                                                                .ProductID);
                        }
                    }
                    else
                    {
                        // The toast appears only on iPad, MacOS and Windows. On other devices an
                        // unsupported floor gets no response.
                        if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
                            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("该地面不支持修改", 0);
                        }
                    }
                }
                else if (hitGObj.CompareTag("yaoxian"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin yaoxian");
                    ChangeType tempChangeType = new ChangeType();
                    // The yaoxian data is read from the hit object's FurnitureInfo3D. RoomHeight
                    // is scaled here by currentProgramData.Scale rather than furnitureScale, and
                    // width and margin are sent without the ×10 factor used for doors and windows.
                    YaoXianDto tempYaoXianDto = hitGObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                    RoomDto tempRoomDto = ShareMethods.GetRoomDtoDataByGUID(tempYaoXianDto.RoomGUID);
                    tempChangeType.paramsAry.RoomHeight = ShareMethods.returnRoomHeight(tempRoomDto) * ShareMethods.exceptNum * ShareMethods.currentProgramData.Scale;
                    tempChangeType.paramsAry.width = tempYaoXianDto.Width;
                    tempChangeType.paramsAry.margin = tempYaoXianDto.MarginFloor;
                    tempChangeType.paramsAry.productID = tempYaoXianDto.YaoXianTex.ProductID;
                    // isUseAllRoom is 1 only when the yaoxian has a group GUID and
                    // getGroupYaoXianDto returns more than one member for it. A missing group
                    // GUID, a null list or a single-member group all give 0.
                    if (tempYaoXianDto.MyGroupGUID != null && tempYaoXianDto.MyGroupGUID != string.Empty)
                    {
                        List<YaoXianDto> tempList = ShareMethods.getGroupYaoXianDto(tempYaoXianDto.MyGroupGUID);
                        if (tempList != null && tempList.Count > 1)
                        {
                            tempChangeType.paramsAry.isUseAllRoom = 1;
                        }
                        else
                        {
                            tempChangeType.paramsAry.isUseAllRoom = 0;
                        }
                    }
                    else
                    {
                        tempChangeType.paramsAry.isUseAllRoom = 0;
                    }
                    currentChooseProduct = hitGObj;
                    // No methodType is assigned for this message, unlike the ceiling-partition
                    // branches.
                    string tempYaoxian = JsonMapper.ToJson(tempChangeType);
                    CSencesController.Instance.fnUserChickEventYaoXian3D(tempYaoxian);
                }
                else if (hitGObj.CompareTag("boDaXian"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin boDaXian");
                    currentChooseProduct = hitGObj;
                    // The message is the fixed string "0". Only currentChooseProduct records which
                    // boDaXian was tapped.
                    CSencesController.Instance.fnBoDaXianMessage("0");
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin boDaXian end");
                }
                else if (hitGObj.CompareTag("boDaXianFenQu"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin boDaXianFenQu");
                    currentChooseProduct = hitGObj;
                    // showPromptPictureInfo starts true and is cleared only after a message has
                    // been sent. Any missing component, DTO, texture or usable ID therefore ends
                    // in the toast on iPad, MacOS and Windows.
                    bool showPromptPictureInfo = true;
                    if (currentChooseProduct != null &&currentChooseProduct.GetComponent<FurnitureInfo3D>()!=null && currentChooseProduct.GetComponent<FurnitureInfo3D>().boDaXianDto!=null)
                    {
                        var tempBoDaXian = currentChooseProduct.GetComponent<FurnitureInfo3D>().boDaXianDto;
                        if (tempBoDaXian.FloorTex!=null&& !string.IsNullOrEmpty(tempBoDaXian.FloorTex.ProductID))
                        {

                            Products tempPro= CSencesController.Instance.fnGetProducts(tempBoDaXian.FloorTex.ProductID);
                            // The defaultDiZhuanID sort and every other sort follow the same rule.
                            // A ProductID that parses to a number above 0 is sent as
                            // TexSize_0_ProductID, while 0, negative or non-numeric IDs send
                            // nothing. The middle part here is 0, where wall, floor and SGXFloor
                            // taps send 1.
                            if(tempPro.proSort == ProduceSortList.defaultDiZhuanID)
                            {
                                int id = 0;
                                int.TryParse(tempBoDaXian.FloorTex.ProductID,out id);
                                if (id > 0)
                                {
                                    showPromptPictureInfo = false;
                                    CSencesController.Instance.fnCiZhuanViewMessage(tempBoDaXian.FloorTex.TexSize + "_0_" +
                                                                            tempBoDaXian.FloorTex.ProductID);
                                }
                            }
                            else
                            {
                                
                                int id = 0;
                                int.TryParse(tempBoDaXian.FloorTex.ProductID, out id);
                                if (id > 0)
                                {
                                    showPromptPictureInfo = false;
                                    CSencesController.Instance.fnCiZhuanViewMessage(tempBoDaXian.FloorTex.TexSize + "_0_" +
                                                                            tempBoDaXian.FloorTex.ProductID);
                                }
                            }

                        }
                    }
                    if (showPromptPictureInfo)
                    {
                        if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
                            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("该地面不支持修改", 0);
                        }
                    }
                }
                else if (hitGObj.CompareTag("yaoxianfenqu"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin yaoxianfenqu");
                    if (hitGObj.transform.GetComponent<FurnitureInfo3D>() != null)
                    {
                        // When the yaoxianfenqu piece belongs to a Furniture-tagged parent, the
                        // double tap is handled as a tap on that parent product. A parent with any
                        // other tag, or no parent, takes the texture path in the else branch.
                        if (hitGObj.transform.GetComponent<FurnitureInfo3D>().parentWall != null &&
                        hitGObj.transform.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture")) //双击的是神光线鞋子，把操作转给神光线
                        {
                            if (!cloudRenderStatus && !DrawCeilingPartition.current.isDrawCeilingState)
                            {
                                CSencesController.Instance.fnTwoClickCloseIOSUI("3");
                            }
                            ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin yaoxianfenqu 11");
                            GameObject tempFurniture_XNT = null;
                            FurnitureInfo3D tempFurnitureInfo = null;
                            tempFurniture_XNT = hitGObj.transform.GetComponent<FurnitureInfo3D>().parentWall;
                            // GetComponentInChildren looks at the parent itself first and then its
                            // children, so the first FurnitureInfo3D found supplies the product
                            // GUID.
                            tempFurnitureInfo = tempFurniture_XNT.GetComponentInChildren<FurnitureInfo3D>();
                            if (tempFurnitureInfo == null || tempFurniture_XNT == null)
                            {
                                return;
                            }

                            RoomProductDto roomProductDto = ShareMethods.GetProductDataByGUID(tempFurnitureInfo.myProGUID);
                            ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction begin yaoxianfenqu 22");
                            if (roomProductDto == null)
                            {
                                return;
                            }

                            // This uses the same fetch-once rule as the Furniture path: dtoParms
                            // is filled by fnGetProducts only when it is still null.
                            if (tempFurnitureInfo.dtoParms == null)
                            {
                                tempFurnitureInfo.dtoParms = CSencesController.Instance.fnGetProducts(roomProductDto.productID);
                            }
                            ShareMethods.shareMethods.AddLogStrMessage($"chouse 3d myTapTwoAction begin Furniture JiaJu," +
                                                                       $"proSort is:{tempFurnitureInfo.dtoParms.proSort}" +
                                                                       $",product.productID is:{roomProductDto.productID}");
                            currentChooseProduct = tempFurnitureInfo.furniture;
                            ShareMethods.cornerObj = null;
                            HouseGroupProduct tempProduct = null;
                            HouseGroupProduct groupProduct = null;
                            GroupController.Instance.GetProductInGroupAndLevel1Group(roomProductDto.gUID, out tempProduct,
                                out groupProduct);
                            DoubleClickProduct dcProduct = new DoubleClickProduct();
                            dcProduct.HouseLayoutSolutionGuid = ShareMethods.currentProgramData.gUID;
                            dcProduct.RoomProduct = roomProductDto.Clone();
                            dcProduct.isGroup = 0;
                            double tempRadian = 0;
                            // Here Type is assigned only for grouped products, and the group
                            // branch neither stores the 2D group position nor updates
                            // DrawWallSizeInfo. Ungrouped products are sent without Type being
                            // assigned.
                            if (groupProduct != null)
                            {
                                ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction ZuHe!!!");
                                dcProduct.FlipStatus = groupProduct.FlipStatus;
                                dcProduct.isGroup = 1;
                                if (groupProduct.FavoriteGroupGUID != null && groupProduct.FavoriteGroupGUID != string.Empty)
                                {
                                    dcProduct.FavoriteGroupGUID = groupProduct.FavoriteGroupGUID;
                                    dcProduct.isFavoriteGroup = "1";
                                }
                                else
                                {
                                    dcProduct.isFavoriteGroup = "0";
                                }

                                if (ShareMethods.shareMethods.isproAroundProdut(roomProductDto)) //判断该对象是否为沿墙对象
                                {
                                    dcProduct.Type = 1; //沿墙
                                }
                                else if (ShareMethods.shareMethods.isAroundProductByData(roomProductDto, out tempRadian))
                                {
                                    dcProduct.AroundRadian = tempRadian;
                                    dcProduct.Type = 2; //环绕
                                }
                                else
                                {
                                    dcProduct.Type = 0; //普通
                                }
                                string dcProductStr = JsonMapper.ToJson(dcProduct);
                                CSencesController.Instance.fnUserChickEvent3D(dcProductStr);
                            }
                            else
                            {
                                // The ungrouped handling matches the Furniture path: a floor mark
                                // first, then a beam, then a material or an ordinary product, with
                                // canDelete taken from proSort.
                                GaiaDrawingEnginee.Attachment.RoomFloorMark roomFloorMark = AccurateDrawShareMathods.current.GetRoomFloorMarkByGUID(tempFurnitureInfo.myProGUID);
                                GaiaDrawingEnginee.Attachment.Beam beam = AccurateDrawShareMathods.current.GetBeamDataByGUID(tempFurnitureInfo.myProGUID);
                                if (roomFloorMark != null)
                                {
                                    if (roomFloorMark.RoomFloorMarkType == GaiaDrawingEnginee.Attachment.RoomFloorMarkType.infoProduct && roomProductDto.gUID != null)
                                    {
                                        //点击图片，暂时不做修改处理
                                    }
                                    else
                                    {
                                        AccurateDrawRoom.current.doubleTapFloorMark(roomFloorMark);
                                    }
                                }
                                else if (beam != null)
                                {
                                    AccurateDrawRoom.current.doubleTapBeam(beam);
                                }
                                else
                                {
                                    if (tempFurnitureInfo.dtoParms.IsMaterial)
                                    {
                                        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction SuCai!!!");
                                        roomProductDto.canDelete = ShareMethods.shareMethods.getTapProCanDelete(tempFurnitureInfo.dtoParms.proSort);
                                        string tempSucaiStr = JsonMapper.ToJson(roomProductDto);
                                        CSencesController.Instance.fnUserChickEventSucai3D(tempSucaiStr);
                                    }
                                    else
                                    {
                                        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction BuShi SuCai!!!");
                                        dcProduct.canDelete = ShareMethods.shareMethods.getTapProCanDelete(tempFurnitureInfo.dtoParms.proSort);
                                        string dcProductStr = JsonMapper.ToJson(dcProduct);
                                        CSencesController.Instance.fnUserChickEvent3D(dcProductStr);
                                        DrawWallSizeInfo.current.currentObj = hitGObj;
                                        DrawWallSizeInfo.current.currentXNT = hitGObj;
                                    }
                                }
                            }
                        }
                        else
                        {
                            currentChooseProduct = hitGObj;
                            foreach (YaoXianDto item in DownloadAndCreateAssect.downloadAndCreateAssect.allYaoXianDtoList)
                            {
                                if (item.WallTex.GUID == hitGObj.transform.name)
                                {
                                    currentChooseProduct = hitGObj;
                                }
                            }
                            // The texture sent comes from the yaoXianDto on the tapped object's
                            // own FurnitureInfo3D, as WallTex TexSize_0_ProductID.
                            YaoXianDto tempYaoXianDto = currentChooseProduct.GetComponent<FurnitureInfo3D>().yaoXianDto;
                            CSencesController.Instance.fnCiZhuanViewMessage(tempYaoXianDto.WallTex.TexSize + "_0_" +
                                                                           tempYaoXianDto.WallTex.ProductID);
                        }

                    }
                }
                else if (hitGObj.transform.childCount >= 1 && hitGObj.transform.GetChild(0).name == "Cube") //双击的是加载中的那块泡沫
                {
                    // This test runs after every tag test, so a tagged object that has a child
                    // named "Cube" is handled by its tag. The box is stored both as an object and
                    // by name before the delete message is sent.
                    DrawWallSizeInfo.current.LoadingBOX = hitGObj;
                    DownloadAndCreateAssect.downloadAndCreateAssect.currentChooseBox = hitGObj.name;
                    CSencesController.Instance.fnDeleteLoadingBoxMessage();
                }
                else if (hitGObj.CompareTag("CeilingPartitionFloor"))
                {
                    // CeilingPartitionFloor sends methodType "floor" with no further parameters.
                    // It then marks the partition as chosen through OnTapChooseCeilingPartition(1,
                    // ...), as the bounds branch does.
                    DrawCeilingPartition.current.currentChooseCeilingObj = hitGObj.gameObject;
                    //发送双击Message
                    ChangeType tempCt = new ChangeType();
                    tempCt.methodType = "floor";
                    string tempJson = JsonMapper.ToJson(tempCt);
                    CSencesController.Instance.fnDoubleCeilingPartitionModify(tempJson);
                    DrawWallSizeInfo.current.OnTapChooseCeilingPartition(1, hitGObj);
                }
                else if (hitGObj.CompareTag("CeilingPartition"))
                {
                    ChangeType tempCt = new ChangeType();
                    tempCt.methodType = "bounds";
                    DrawCeilingPartition.current.currentChooseCeilingObj = hitGObj;
                    //判断平顶朝向哪个方向
                    Vector3 start = DrawCeilingPartition.current.currentChooseCeilingObj.GetComponent<MeshFilter>().mesh
                        .vertices[0];
                    Vector3 end = DrawCeilingPartition.current.currentChooseCeilingObj.GetComponent<MeshFilter>().mesh
                        .vertices[1];
                    // The direction comes from the mesh's first edge, vertex 0 to vertex 1,
                    // projected onto the XZ plane. The mesh therefore needs at least two vertices.
                    float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(start.x, start.z),
                        new Vector2(end.x, end.z));
                    // Because && binds tighter than ||, changeType is "0" when the angle is below
                    // 45, between 135 and 225, or above 315, that is, within 45 of 0, 180 or 360;
                    // otherwise it is "1". An angle of 170 gives "0" and 90 gives "1", while the
                    // exact values 45, 135, 225 and 315 all give "1".
                    if (angle < 45 || angle < 225 && angle > 135 || angle > 315)
                    {
                        tempCt.paramsAry.changeType = "0";
                    }
                    else
                    {
                        tempCt.paramsAry.changeType = "1";
                    }


                    string tempJson = JsonMapper.ToJson(tempCt);
                    CSencesController.Instance.fnDoubleCeilingPartitionModify(tempJson);
                    DrawWallSizeInfo.current.OnTapChooseCeilingPartition(1, hitGObj);
                }
                else
                {
                    // Any other object except the drag arrow is passed to OnDoubleTap3D with a
                    // zero vector, not the tap position.
                    if(!hitGObj.transform.CompareTag("3DDragArrow"))
                    {
                        AccurateDrawShareMathods.current.OnDoubleTap3D(Vector2.zero);
                    }
                }
            }
        }
        // This is logged only when no early return was taken.
        ShareMethods.shareMethods.AddLogStrMessage("chouse 3d myTapTwoAction end");
    }
}
