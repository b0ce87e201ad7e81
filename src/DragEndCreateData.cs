/*
 * Builds the records for a product dropped onto the house plan in the 2D or 3D view.
 * createRoomProductData turns a Products entry and the hit object and point into a new
 * RoomProductDto. It adds the record to ShareMethods.currentProgramData and files its GUID under a
 * room, calling GetHitMeshAngel for drops on a "zhuzi_M" object. The Replace methods find an
 * existing door, window or hole record on a wall, overwrite its product fields and delete the
 * drawn object by name. The NewData methods build a new record, fit it inside the wall segment and
 * append it to the wall. Door, window and hole changes go to the 3D or 2D undo manager, and 2D hit
 * points pass through the shared DownloadAndCreateAssect._tempGobj to become house-local
 * coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Has no fields of its own; the static methods work only through their arguments and the shared
/// singletons they read and write, such as ShareMethods, DownloadAndCreateAssect, DrawRoomScript,
/// AccurateDrawCreateGObj and the two undo managers.
/// </summary>
public class DragEndCreateData {

    /// <summary>
    /// Empty constructor; an instance carries no state, since all the work is done by the static
    /// methods.
    /// </summary>
    public DragEndCreateData()
    { 
    }
 
    /// <summary>
    /// 创建户型内摆放的商品数据实体 2018 04 19新加改法
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param> 
    /// <param name="curHitPoint"></param>  
    /// <param name="lenghtStr"></param>
    /// <param name="widthStr"></param>
    /// <param name="heightStr"></param>
    /// <param name="currentRoom"></param>
    /// <returns></returns> 
    public static RoomProductDto createRoomProductData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, RoomDto currentRoom, string lenghtStr = null, string widthStr = null, string heightStr = null)
    {
        // The record is filled in stages. First come identity and price, then placement (wall,
        // zhuzi_M, ceiling or floor) with angle and floor margin, then the plan coordinate, then
        // sizes, and last the entry in RoomProductDtoList and a room. Later stages can overwrite
        // earlier ones. A 3D beam drop resets the floor margin from BeamData, every defaultPinHua
        // product ends with margin 1, and a 3D defaultZaoXinQiang product on a wall has its
        // coordinate moved to the wall midpoint.
        RoomProductDto tempRPDto = new RoomProductDto();//摆放预制体
        tempRPDto.isMiniVersion = proDto.isMiniVersion;
        tempRPDto.RenderCanPassLight = proDto.RenderCanPassLight;
        // defaultGuiZaoNiSuCai products start with the colour string "255_255_255", in the same
        // underscore-joined form the record uses for its sizes and coordinate.
        if(proDto.proSort == ProduceSortList.defaultGuiZaoNiSuCai)
        {
            tempRPDto.guiZaoNiSuCaiColor = "255_255_255";
        }
        // Two drops reuse an existing GUID: a defaultLiang product on a 3DBeamTag object, or a
        // defaultZhuZi product on a 3DFloorMarkTag object. The GUID is the hit object's parent
        // name before the first underscore (a parent named "abc_2" gives "abc"), so the record
        // shares its identity with the element already in the scene. Every other drop gets a new
        // Guid. The same two tag-and-sort pairs are tested again below for the coordinate and the
        // size.
        if (curHitObj.CompareTag("3DBeamTag") && proDto.proSort == ProduceSortList.defaultLiang)
        {
            tempRPDto.gUID = curHitObj.transform.parent.name.Split('_')[0];
        }
        else if (curHitObj.CompareTag("3DFloorMarkTag") && proDto.proSort == ProduceSortList.defaultZhuZi)
        {
            tempRPDto.gUID = curHitObj.transform.parent.name.Split('_')[0];
        }
        else
        {
            tempRPDto.gUID = System.Guid.NewGuid().ToString();
        }
        // isUserCreate mirrors the product's CanUseIn3D flag, and the price id is kept as text,
        // with a zero DefaultPriceID stored as "0".
        tempRPDto.productID = proDto.ID;
        tempRPDto.isUserCreate = proDto.CanUseIn3D;
        if (proDto.DefaultPriceID != 0)
            tempRPDto.productPriceID = proDto.DefaultPriceID.ToString();
        else
            tempRPDto.productPriceID = "0";
        tempRPDto.categoryID = proDto.CategoryID;
        tempRPDto.price = proDto.DefaultFinallyPrice;

        // GUIDs of defaultShiPinID products are also appended to the shared _2DModifyPro list on
        // ShareMethods.shareMethods.
        if (proDto.proSort == ProduceSortList.defaultShiPinID)
        {
            ShareMethods.shareMethods._2DModifyPro.Add(tempRPDto.gUID);
        }
        // Placement depends on what was hit: a child of a WallParent object, a child of the
        // Furniture-tagged object named "zhuzi_M", an object tagged Celling or
        // CeilingPartitionFloor, or anything else. The last case is treated as the floor. The
        // tests run in that order, so a wall child never reaches the ceiling test.
        if (curHitObj.transform.parent != null && curHitObj.transform.parent.CompareTag("WallParent"))
        {
            // For a wall hit, the parent's name is used as the wall GUID, so wall parents must be
            // named by their GUID for GetWallDataByGUID to find the wall. The product GUID is also
            // queued in checkPointWallProList on the shared DownloadAndCreateAssect instance.
            DownloadAndCreateAssect.downloadAndCreateAssect.checkPointWallProList.Add(tempRPDto.gUID);
            ShareMethods.shareMethods.AddLogStrMessage("CreateProductData curHitObj.transform.parent tag WallParent", false);
            tempRPDto.wallGUID = curHitObj.transform.parent.name;
            RoomWallDto tempWall = ShareMethods.GetWallDataByGUID(tempRPDto.wallGUID);
            RoomPointDto beginPoint = null;
            RoomPointDto endPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(tempWall, out beginPoint, out endPoint);
            // The angle stays 0 unless both wall end points resolve; then it is the angle of the
            // begin-to-end line in plan x and y, so the product follows the wall's direction.
            tempRPDto.angle = 0;
            if (beginPoint != null && endPoint != null)
            {
                Vector2 begin2D = new Vector2((float)beginPoint.x, (float)beginPoint.y);
                Vector2 end2D = new Vector2((float)endPoint.x, (float)endPoint.y);
                float tempAngel = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(begin2D, end2D);
                tempRPDto.angle = tempAngel;
            }
            // defaultZaoXinQiang and defaultGuiZaoNiChanPin sit at floor margin 0, and
            // defaultGuiZaoNiChanPin records are also kept in allWallGuiZaoNiChanPin. Any other
            // wall product keeps the height where it was hit: a hit at y = 1.5 stores 1.5 ×
            // exceptNum.
            if (proDto.proSort == ProduceSortList.defaultZaoXinQiang)
            {
                tempRPDto.setProMarginFloor(0);
            }
            else if(proDto.proSort == ProduceSortList.defaultGuiZaoNiChanPin)
            {
                tempRPDto.setProMarginFloor(0);
                DownloadAndCreateAssect.downloadAndCreateAssect.allWallGuiZaoNiChanPin.Add(tempRPDto);
            }
            else
            {
                tempRPDto.setProMarginFloor(curHitPoint.y * ShareMethods.exceptNum);
            }
            // hitWallMeshName on the shared instance is overwritten by every wall drop, so it
            // holds only the last wall mesh hit.
            DownloadAndCreateAssect.downloadAndCreateAssect.hitWallMeshName = curHitObj.name;
        }
        else if (curHitObj.transform.parent != null && curHitObj.transform.parent.CompareTag("Furniture") && curHitObj.transform.parent.name == "zhuzi_M")
        {
            // For a zhuzi_M hit, the grandparent's name before the first underscore identifies the
            // element. GetHitMeshAngel supplies the angle and also writes onZhuZiMeshName on the
            // record. The preset 0.0 is also what GetHitMeshAngel returns when no child matches.
            tempRPDto.onZhuZiGUID = curHitObj.transform.parent.parent.name.Split('_')[0];
            tempRPDto.angle = 0.0;
            var tempZhuZiAngel = GetHitMeshAngel(curHitObj.gameObject, curHitPoint, tempRPDto);
            tempRPDto.angle = tempZhuZiAngel;
            Vector3 curZhuZiPos = curHitPoint;
            // As on walls, defaultZaoXinQiang sits at margin 0, while other products keep the hit
            // height scaled by exceptNum.
            if (proDto.proSort == ProduceSortList.defaultZaoXinQiang)
            {
                tempRPDto.setProMarginFloor(0);
            }
            else
            {
                tempRPDto.setProMarginFloor(curHitPoint.y * ShareMethods.exceptNum);
            }
        }
        else if (curHitObj.transform.CompareTag("Celling") || curHitObj.transform.CompareTag("CeilingPartitionFloor"))
        {
            // Ceiling hits place the product at the room height times exceptNum; the angle is not
            // assigned in this branch.
            ShareMethods.shareMethods.AddLogStrMessage("CreateProductData curHitObj.transform.parent tag Celling", false);
            tempRPDto.setProMarginFloor(ShareMethods.returnRoomHeight(currentRoom) * ShareMethods.exceptNum);
        }
        else
        {
			// Any other hit is a floor drop: margin 0 and angle 0.
			tempRPDto.setProMarginFloor(0);
            tempRPDto.angle = 0;
        }


        // curPos is a Vector3 filled from Vector2 values, so its z is 0 and only x and y are used
        // below. In 3D the plan coordinate is world x and z times exceptNum. Ordinary drops use
        // the hit point; beam and floor-mark elements use the parent's local position, so the
        // product is centred on the element rather than on the exact hit. A hit at (2, 0.8, 3)
        // gives (2 × exceptNum, 3 × exceptNum).
        Vector3 curPos = Vector3.zero;
        if (is3D)
        {
            if (curHitObj.CompareTag("3DBeamTag") && proDto.proSort == ProduceSortList.defaultLiang)
            {
                curPos = new Vector2(curHitObj.transform.parent.localPosition.x * ShareMethods.exceptNum, curHitObj.transform.parent.localPosition.z * ShareMethods.exceptNum);

                // The beam's stored Position.y replaces the floor margin set above, and it is used
                // as stored, with no exceptNum factor, unlike the hit heights.
                BeamData tempBeamData = curHitObj.GetComponent<BeamData>();
                if (tempBeamData != null && tempBeamData.myBeam != null)
                {
                    tempRPDto.setProMarginFloor(tempBeamData.myBeam.Position.y);
                }

            }
            else if (curHitObj.CompareTag("3DFloorMarkTag") && proDto.proSort == ProduceSortList.defaultZhuZi)
            {
                curPos = new Vector2(curHitObj.transform.parent.localPosition.x * ShareMethods.exceptNum, curHitObj.transform.parent.localPosition.z * ShareMethods.exceptNum);
            }
            else
            {
                curPos = new Vector2(curHitPoint.x * ShareMethods.exceptNum, curHitPoint.z * ShareMethods.exceptNum);
            }
        }
        else
        {
            // In 2D the shared scratch object _tempGobj is put under houseParent with unit scale
            // and moved to the hit point in world space; its localPosition then gives the hit in
            // house-local coordinates. The 2D plan lies in x and y, so x and y are read here,
            // while the 3D branch reads x and z. The scratch object stays under houseParent at the
            // hit point after the call.
            DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.parent = DrawRoomScript.drawRoomScript.houseParent.transform;
            DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localScale = new Vector3(1, 1, 1);
            DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.position = curHitPoint;
            curPos = new Vector2(DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.x, DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.y);
        }
        // The coordinate is saved as "x_y" text; for example (120.5, 30) becomes "120.5_30".
        tempRPDto.coordinate = curPos.x + "_" + curPos.y;
        // A new record starts undeleted and unflipped; "00" is the same unflipped value that the
        // door, window and hole methods write.
        tempRPDto.DeleteStatus = 0;
        tempRPDto.FlipStatus = "00";
        // When the product has models, the first model's Length, Weight and Height replace any
        // size strings passed in, so the string arguments only matter for products without models.
        // Weight is used as the width. ModelID and MakeupID come from that model and its first
        // makeup entry, each only when present; MakeupID must also be non-empty.
        if (proDto.ModelList != null && proDto.ModelList.Count > 0)
        {
            lenghtStr = proDto.ModelList[0].Length.ToString();
            widthStr = proDto.ModelList[0].Weight.ToString();
            heightStr = proDto.ModelList[0].Height.ToString();
            if (proDto.ModelList[0].ID != null)
            {
                tempRPDto.ModelID = proDto.ModelList[0].ID.ToString();
            }
            if (proDto.ModelList[0].ModelMakeUPList != null && proDto.ModelList[0].ModelMakeUPList.Count > 0)
            {
                if (proDto.ModelList[0].ModelMakeUPList[0] != null)
                {
                    if (!string.IsNullOrEmpty(proDto.ModelList[0].ModelMakeUPList[0].ID))
                    {
                        tempRPDto.MakeupID = proDto.ModelList[0].ModelMakeUPList[0].ID;
                    }
                }
            }
        }

        // defaultPinHua products take their size from a texture or a price option rather than from
        // a 3D model. Both sizes start as the joined size strings and are then replaced in one of
        // three ways. The first makeup's texture is used when every model dimension is zero or
        // less. The model's Product and raw dimensions are used when any dimension is positive.
        // The default price option is used when there are no models.
        if (proDto.proSort == ProduceSortList.defaultPinHua)
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateProductData proDto.proSort == ProduceSortList.defaultPinHua", false);
            double widthTW = 0.0d;
            double heightTW = 0.0d;
            string timeURL = string.Empty;
            tempRPDto.realSize = lenghtStr + "_" + widthStr + "_" + heightStr;
            tempRPDto.originalSize = lenghtStr + "_" + widthStr + "_" + heightStr;
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                ProductModels proModel = proDto.ModelList[0];
                if (proModel.Length <= 0 && proModel.Weight <= 0 && proModel.Height <= 0)
                {
                    //ModelMakeUPList不为Null时默认走此流程
                    if (proModel.ModelMakeUPList[0].ID != null)
                    {
                        ProductModelTextures tempPMT = proModel.ModelMakeUPList[0];
                        // Texture Width and Height are divided by 365.714291942363 and then
                        // multiplied by exceptNum and furnitureScale. A Width exactly twice that
                        // divisor gives widthTW = 2 and a length part of 2 × exceptNum ×
                        // furnitureScale. The third part is fixed at 0, and PriceOptionDetailID
                        // reuses MakeupID.
                        widthTW = (double)tempPMT.Width / 365.714291942363;
                        heightTW = (double)tempPMT.Height / 365.714291942363;
                        timeURL = tempPMT.ImageU3DUrl;
                        tempRPDto.realSize = widthTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_" + heightTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_0";
                        tempRPDto.originalSize = widthTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_" + heightTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_0";
                        tempRPDto.ProductDtoTextureURL = timeURL;
                        if (proModel.ID != null)
                            tempRPDto.ModelID = proModel.ID.ToString();
                        if (tempPMT.ID != null)
                            tempRPDto.MakeupID = tempPMT.ID.ToString();
                        tempRPDto.PriceOptionDetailID = tempRPDto.MakeupID;
                    }
                }
                else
                {
                    // With real model dimensions, realSize uses ProductLength, ProductWeight and
                    // ProductHeight while originalSize keeps Length, Weight and Height, so the two
                    // sizes can differ.
                    tempRPDto.realSize = proDto.ModelList[0].ProductLength + "_" + proDto.ModelList[0].ProductWeight + "_" + proDto.ModelList[0].ProductHeight;
                    tempRPDto.originalSize = proDto.ModelList[0].Length + "_" + proDto.ModelList[0].Weight + "_" + proDto.ModelList[0].Height;
                    if (proDto.ModelList[0].ID != null)
                        tempRPDto.ModelID = proDto.ModelList[0].ID.ToString();
                    if (proDto.ModelList[0].ModelMakeUPList != null && proDto.ModelList[0].ModelMakeUPList.Count > 0 && proDto.ModelList[0].ModelMakeUPList[0].ID != null)
                        tempRPDto.MakeupID = proDto.ModelList[0].ModelMakeUPList[0].ID.ToString();
                }
            }
            else
            {//此方法保证存储的ProductDtoTextureURL不为空
                // Without models, the default price option from CSencesController supplies the
                // image size, using the same conversion as the texture branch, along with the
                // texture URL and the option's GUID and ID. If there is no default option, both
                // sizes stay as the joined size strings and no URL is set.
                List<ProductPriceOptionDetails> tempPriceOptionList = CSencesController.Instance.fnGetPinHuaPriceOptions(proDto.ID);
                ProductPriceOptionDetails tempPriceOptionDetails = CSencesController.Instance.fnGetPinHuaDefaultPriceOption(tempPriceOptionList);
                if (tempPriceOptionDetails != null)
                {
                    widthTW = (double)tempPriceOptionDetails.Width / 365.714291942363;
                    heightTW = (double)tempPriceOptionDetails.Height / 365.714291942363;
                    timeURL = tempPriceOptionDetails.ImageU3DUrl;
                    tempRPDto.realSize = widthTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_" + heightTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_0";
                    tempRPDto.originalSize = widthTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_" + heightTW * ShareMethods.exceptNum * ShareMethods.furnitureScale + "_0";
                    tempRPDto.ProductDtoTextureURL = timeURL;
                    tempRPDto.PriceOptionalDetailGUID = tempPriceOptionDetails.GUID;
                    tempRPDto.PriceOptionDetailID = tempPriceOptionDetails.ID.ToString();
                }
            }
            // Every defaultPinHua record ends with floor margin 1, overriding whatever the
            // placement branch set, including a wall hit height.
            tempRPDto.setProMarginFloor(1);
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateProductData proDto.proSort != ProduceSortList.defaultPinHua", false);
            // For beams and floor marks, realSize comes from the element's Specification, each
            // dimension multiplied by 10 (a Length of 24 gives 240). When the beam data or the
            // mark is null, realSize is not set in this branch.
            if (curHitObj.CompareTag("3DBeamTag") && proDto.proSort == ProduceSortList.defaultLiang)
            {
                BeamData tempBeamData = curHitObj.GetComponent<BeamData>();
                if (tempBeamData != null && tempBeamData.myBeam != null)
                {
                    tempRPDto.realSize = tempBeamData.myBeam.Specification.Length * 10 + "_" + tempBeamData.myBeam.Specification.Width * 10 + "_" + tempBeamData.myBeam.Specification.Height * 10;
                }
            }
            else if (curHitObj.CompareTag("3DFloorMarkTag") && proDto.proSort == ProduceSortList.defaultZhuZi)
            {
                var tempFM = curHitObj.transform.GetComponent<FloorMarkData>().myRoomFloorMark;
                if (tempFM != null)
                {
                    tempRPDto.realSize = tempFM.Specification.Length * 10 + "_" + tempFM.Specification.Width * 10 + "_" + tempFM.Specification.Height * 10;
                }
            }
            else
            {
                tempRPDto.realSize = lenghtStr + "_" + widthStr + "_" + heightStr;
            }

            // In 3D a defaultZaoXinQiang product is stretched over its whole wall. Width is wall
            // length times furnitureScale and height is room height times exceptNum and
            // furnitureScale, both cut to whole numbers; the middle part keeps widthStr. The
            // coordinate moves to the wall midpoint, so a wall from (0, 0) to (400, 0) gives
            // "200_0". Nothing changes when the wallGUID lookup yields no wall or no end points.
            if (is3D && proDto.proSort == ProduceSortList.defaultZaoXinQiang)
            {
                RoomWallDto tempWall = ShareMethods.GetWallDataByGUID(tempRPDto.wallGUID);
                if (tempWall != null)
                {
                    RoomPointDto beginPoint = null;
                    RoomPointDto endPoint = null;
                    ShareMethods.GetWallBeginAndEndPoint(tempWall, out beginPoint, out endPoint);
                    if (beginPoint != null && endPoint != null)
                    {
                        Vector2 begin2D = new Vector2((float)beginPoint.x, (float)beginPoint.y);
                        Vector2 end2D = new Vector2((float)endPoint.x, (float)endPoint.y);
                        float tempLength = Vector2.Distance(begin2D, end2D);
                        int tempWidth = (int)(tempLength * ShareMethods.furnitureScale);
                        int tempHeight = (int)(ShareMethods.returnRoomHeight(currentRoom) * ShareMethods.exceptNum * ShareMethods.furnitureScale);
                        tempRPDto.realSize = tempWidth + "_" + widthStr + "_" + tempHeight;

                        Vector2 tempCenter = Vector2.MoveTowards(begin2D, end2D, tempLength / 2);
                        tempRPDto.coordinate = tempCenter.x + "_" + tempCenter.y;
                    }
                }
            }

            // In this branch originalSize is always the joined size strings, even when realSize
            // came from a beam, a floor mark or a wall.
            tempRPDto.originalSize = lenghtStr + "_" + widthStr + "_" + heightStr;
        }

        // A 3D drop on a CeilingPartitionFloor object uses the room named by currentClickRoomGUID,
        // or the single room when the program has exactly one. The partition whose GUID equals the
        // hit object's name gives the size: the x gap between its first two points and the y gap
        // between its second and third, times exceptNum and furnitureScale. Points (0, 0), (3, 0),
        // (3, 2) give 3 and 2 before scaling. The partition's productGUID then points at this
        // record.
        if (is3D && curHitObj.CompareTag("CeilingPartitionFloor"))
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateProductData curHitObj tag CeilingPartitionFloor", false);
            RoomDto TempRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (ShareMethods.currentProgramData.RoomList.Count == 1)
            {
                TempRoom = ShareMethods.currentProgramData.RoomList[0];
            }
            CeilingPartitionDto TempCeilingPartitionDto = null;
            foreach (CeilingPartitionDto t in TempRoom.CeilingPartitionList)
            {
                if (t.GUID == curHitObj.name)
                {
                    TempCeilingPartitionDto = t;
                    break;
                }
            }
            if (TempCeilingPartitionDto != null)
            {
                float tempLength = Mathf.Abs((float)(TempCeilingPartitionDto.CeilingPartitionPointList[0].x - TempCeilingPartitionDto.CeilingPartitionPointList[1].x)) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                float tempWidth = Mathf.Abs((float)(TempCeilingPartitionDto.CeilingPartitionPointList[2].y - TempCeilingPartitionDto.CeilingPartitionPointList[1].y)) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                tempRPDto.realSize = tempLength + "_" + tempWidth + "_" + heightStr;
                TempCeilingPartitionDto.productGUID = tempRPDto.gUID;
            }
        }

        // The record joins RoomProductDtoList before any room is chosen, so it is stored even when
        // no room is found below.
        ShareMethods.currentProgramData.RoomProductDtoList.Add(tempRPDto);
        // In 3D with a known room, the record goes to that room. The Contains check keeps the GUID
        // from being listed twice, which matters when the GUID was reused from a beam or floor
        // mark.
        if (is3D && currentRoom != null)
        {
            tempRPDto.RoomDtoGuid = currentRoom.gUID;
            if (!currentRoom.RoomProductDtoGUIDList.Contains(tempRPDto.gUID))
            {
                currentRoom.RoomProductDtoGUIDList.Add(tempRPDto.gUID);
            }
        }
        else
        {
            // Otherwise the record goes to the first room that is neither null nor marked
            // DeleteStatus 1 and for which TriangleInPolygonOuter returns false for the plan
            // point. The loop stops there, and if no room qualifies, RoomDtoGuid is not assigned.
            List<RoomDto> TempRoomList = ShareMethods.currentProgramData.RoomList;
            foreach (RoomDto r in TempRoomList)
            {
                if (r == null || r.DeleteStatus == 1)
                {
                    continue;
                }
                Vector2 p2 = new Vector2(curPos.x, curPos.y);
                if (!ShareMethods.TriangleInPolygonOuter(r.WallGUIDList, p2))
                {
                    tempRPDto.RoomDtoGuid = r.gUID;
                    if (!r.RoomProductDtoGUIDList.Contains(tempRPDto.gUID))
                    {
                        r.RoomProductDtoGUIDList.Add(tempRPDto.gUID);
                    }
                    break;
                }
            }
        }
        return tempRPDto;
    }



    private static float GetHitMeshAngel(GameObject _meshObj, Vector3 _hitPos, RoomProductDto _roomPro)
    {
        // Returns the angle for a drop on a zhuzi_M object and names the child that was hit. For i
        // = 0 to 3 it looks under the hit mesh's parent for "Furniture01" to "Furniture04" and
        // reads mesh vertices 0 and 3 in world space. It then tests whether the hit point lies on
        // the segment between them in the x-z plane. The first match wins: its line angle,
        // negated, is returned and its name stored in onZhuZiMeshName. With no match the result is
        // 0 and the record is left untouched.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetHitMeshAngel start", false);
        float angel = 0f;
        GameObject _parentGObj = _meshObj.transform.parent.gameObject;
        Vector2 _hitPoint = new Vector2(_hitPos.x, _hitPos.z);
        for (int i = 0; i < 4; i++)
        {
            GameObject _parentCopyGObj = ShareMethods.GetSubGameObjectBySubName(_parentGObj, "Furniture0" + (i + 1));
            if (_parentCopyGObj != null)
            {
                // Each child is detached while its two vertices are converted to world space and
                // then put back under the same parent. It needs a MeshFilter whose mesh has at
                // least four vertices.
                _parentCopyGObj.transform.parent = null;
                MeshFilter _meshFilter = _parentCopyGObj.GetComponent<MeshFilter>();
                Mesh _mesh = _meshFilter.mesh;
                Vector3 _meshPos0 = _parentCopyGObj.transform.TransformPoint(_mesh.vertices[0]);
                Vector3 _meshPos3 = _parentCopyGObj.transform.TransformPoint(_mesh.vertices[3]);
                _parentCopyGObj.transform.parent = _parentGObj.transform;

                Vector2 _meshPointBegin = new Vector2(_meshPos0.x, _meshPos0.z);
                Vector2 _meshPointEnd = new Vector2(_meshPos3.x, _meshPos3.z);
                // Begin, end and hit point are all multiplied by 1000 before the segment test, so
                // the test sees the same geometry at a thousand times the size.
                bool _isCheckBool = DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(_meshPointBegin * 1000, _meshPointEnd * 1000, _hitPoint * 1000);
                if (_isCheckBool)
                {
                    angel = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(_meshPointBegin, _meshPointEnd);
                    // The sign is flipped, so the returned angle is the opposite of what
                    // anglefromLine gives for the begin-to-end line.
                    angel = 0 - angel;
                    _roomPro.onZhuZiMeshName = _parentCopyGObj.name;
                    break;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetHitMeshAngel end", false);
        return angel;
    }


    #region 创建 户型内摆放的属性模型---门，窗，洞

    /// <summary>
    /// 创建户型属性模型---门，窗，洞（此方法针对替换6000原始大模板方案）
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param>
    /// <param name="curHitPoint"></param>
    /// <returns></returns>
    public static RoomWallDoorDto CreateDoorData_Replace(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Finds the door record behind the hit object and overwrites its product data in place;
        // nothing new is created, and null is returned when no record matches. Default-door tags
        // go through the DoubleFaceAttachment when basicsProviderType is 2, or through the object
        // hierarchy otherwise. A Door tag uses the parent as the wall and the hit name as the door
        // GUID. A Furniture tag uses fInfo's parentWall name and myProGUID. tempName tracks which
        // drawn object is deleted at the end.
        RoomWallDoorDto attachedRDto = null;
        GaiaDrawingEnginee.Attachment.DoubleFaceAttachment attachedDFA = null;
        string tempName = curHitObj.name;
        RoomWallDto tempWall = null;
        if (curHitObj.CompareTag("2DDefaultDoorTag") || curHitObj.CompareTag("3DDefaultDoorTag"))
        {
            if (ShareMethods.currentProgramData.basicsProviderType == 2)
            {
                // With basicsProviderType 2, a 2D hit carries its DoubleFaceAttachment directly. A
                // 3D hit finds the 2D object under accurateDraw2DParent named by the parent's
                // prefix before the first underscore and reads the attachment there. tempName
                // becomes that prefix, so the 2D object is the one deleted later.
                if (curHitObj.CompareTag("2DDefaultDoorTag"))
                {
                    attachedDFA = curHitObj.GetComponent<DoubleFaceAttachmentData>().myDoubleFaceAttachment;
                }
                else if (curHitObj.CompareTag("3DDefaultDoorTag"))
                {
                    string tempParentGUID = curHitObj.transform.parent.name.Split('_')[0];
                    tempName = tempParentGUID;
                    GameObject tempGObj = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, tempParentGUID);
                    if (tempGObj != null && tempGObj.GetComponent<DoubleFaceAttachmentData>() != null)
                    {
                        attachedDFA = tempGObj.GetComponent<DoubleFaceAttachmentData>().myDoubleFaceAttachment;
                    }
                }
                // The face wall is tried first; the back wall is used only when the face GUID is
                // null or has 5 characters or fewer. A face match writes the wall into wallGUID, a
                // back match into backWallGUID. The door chosen is the one whose gUID equals the
                // attachment's GUID.
                if (attachedDFA != null && attachedDFA.AttachedWallFaceGUID != null && attachedDFA.AttachedWallFaceGUID.Length > 5)
                {
                    RoomWallDto tempWallDto = ShareMethods.GetWallDataByGUID(attachedDFA.AttachedWallFaceGUID);
                    foreach (RoomWallDoorDto tempDoor in tempWallDto.WallDoorList)
                    {
                        if (tempDoor.gUID == attachedDFA.GUID)
                        {
                            attachedRDto = tempDoor;
                            attachedRDto.wallGUID = tempWallDto.gUID;
                            tempWall = tempWallDto;
                            break;
                        }
                    }
                }
                else if (attachedDFA != null && attachedDFA.AttachedWallBackGUID != null && attachedDFA.AttachedWallBackGUID.Length > 5)
                {
                    RoomWallDto tempWallDto = ShareMethods.GetWallDataByGUID(attachedDFA.AttachedWallBackGUID);
                    foreach (RoomWallDoorDto tempDoor in tempWallDto.WallDoorList)
                    {
                        if (tempDoor.gUID == attachedDFA.GUID)
                        {
                            attachedRDto = tempDoor;
                            attachedRDto.backWallGUID = tempWallDto.gUID;
                            tempWall = tempWallDto;
                            break;
                        }
                    }
                }

            }
            else
            {
                // For other provider types, a 2D default door sits directly under its wall object,
                // named by the wall GUID, and is matched by its own name; tempWall stays null,
                // which is read only by the 3D undo call. A 3D default door takes its GUID from
                // the grandparent name prefix and its wall from the great-grandparent name.
                if (curHitObj.CompareTag("2DDefaultDoorTag"))
                {
                    if (curHitObj.transform.parent != null)
                    {
                        RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                        foreach (RoomWallDoorDto tempDoor in TempRoomWallD.WallDoorList)
                        {
                            if (tempDoor != null && tempDoor.gUID == tempName)
                            {
                                attachedRDto = tempDoor;
                                break;
                            }
                        }
                    }
                }
                else if (curHitObj.CompareTag("3DDefaultDoorTag"))
                {
                    string tempParentGUID = curHitObj.transform.parent.parent.name.Split('_')[0];
                    tempName = tempParentGUID;
                    if (curHitObj.transform.parent != null)
                    {
                        RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.parent.parent.name);
                        foreach (RoomWallDoorDto tempDoor in TempRoomWallD.WallDoorList)
                        {
                            if (tempDoor != null && tempDoor.gUID == tempName)
                            {
                                attachedRDto = tempDoor;
                                tempWall = TempRoomWallD;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (curHitObj.CompareTag("Door"))
        {
            if (curHitObj.transform.parent != null)
            {
                RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                foreach (RoomWallDoorDto tempDoor in TempRoomWallD.WallDoorList)
                {
                    if (tempDoor != null && tempDoor.gUID == curHitObj.name)
                    {
                        attachedRDto = tempDoor;
                        tempWall = TempRoomWallD;
                        break;
                    }
                }
            }
        }

        else if (curHitObj.CompareTag("Furniture") && curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
        {
            RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(fInfo.parentWall.name);
            foreach (RoomWallDoorDto tempDoor in TempRoomWallD.WallDoorList)
            {
                if (tempDoor.gUID == fInfo.myProGUID)
                {
                    tempName = fInfo.myProGUID;
                    attachedRDto = tempDoor;
                    tempWall = TempRoomWallD;
                    break;
                }
            }
        }

        // In 3D the undo entry is recorded before any door field is overwritten; in 2D the
        // AddDoorOrWin entry is recorded after the fields and the drawn object have changed.
        if (attachedRDto != null)
        {
            if (is3D)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDoorWinHole, tempWall, attachedRDto, null, null, null);
            }
            // originalSize comes from the first model's Length, Weight and Height, or from the
            // passed model sizes when the product has no models. realSize and the door's position
            // on the wall keep their old values.
            double tempLength = modelLength;
            double tempWidth = modelWidth;
            double tempHeight = modelHeight;
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                tempLength = proDto.ModelList[0].Length;
                tempWidth = proDto.ModelList[0].Weight;
                tempHeight = proDto.ModelList[0].Height;
            }
            attachedRDto.originalSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
            attachedRDto.isGaiaDefault = false;
            attachedRDto.name = proDto.Name;
            attachedRDto.doorProductID = proDto.ID;
            attachedRDto.isMiniVersion = proDto.isMiniVersion;
            attachedRDto.RenderCanPassLight = proDto.RenderCanPassLight;
            if (attachedDFA != null)
            {
                // FlipStatus encodes the attachment's mirror flags as two digits, mirrorX first
                // and mirrorZ second: mirrorX alone gives "10", mirrorZ alone "01", both "11".
                // Without an attachment, provider type 2 resets it to "00" and other provider
                // types keep the existing value.
                if (!attachedDFA.mirrorX && attachedDFA.mirrorZ)
                {//|*
                    attachedRDto.FlipStatus = "01";
                }
                else if (!attachedDFA.mirrorX && !attachedDFA.mirrorZ)
                {//0
                    attachedRDto.FlipStatus = "00";
                }
                if (attachedDFA.mirrorX && attachedDFA.mirrorZ)
                {//|-
                    attachedRDto.FlipStatus = "11";
                }
                else if (attachedDFA.mirrorX && !attachedDFA.mirrorZ)
                {//-
                    attachedRDto.FlipStatus = "10";
                }
            }
            else if (ShareMethods.currentProgramData.basicsProviderType == 2)
            {
                attachedRDto.FlipStatus = "00";
            }

            // The drawn object named tempName is deleted through AccurateDrawCreateGObj; depending
            // on the path, tempName is the hit name, the parent GUID prefix or fInfo.myProGUID.
            if (!string.IsNullOrEmpty(tempName))
            {
                AccurateDrawCreateGObj.current.deleteGobj(tempName);
            }
            if (!is3D)
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddDoorOrWin, null, null, null, null, attachedRDto, null);
            }
        }
        return attachedRDto;
    }

    /// <summary>
    /// 创建户型属性模型---门，窗，洞（此方法针对全新数据模板方案）
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param>
    /// <param name="curHitPoint"></param>
    /// <returns></returns>
    public static RoomWallDoorDto CreateDoorData_NewData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Builds a new door record on the hit wall and returns it, or null when the wall or either
        // end point cannot be found. In 3D the hit object's parent is named by the wall GUID; in
        // 2D the hit object's own name is the wall GUID. The door gets a new GUID, the product's
        // name and ID, FlipStatus "00" and floor margin ShareMethods.zeroY. It is placed to fit
        // inside the wall segment before being appended to WallDoorList and recorded for undo.
        RoomWallDoorDto attachedRDto = null;
        RoomWallDto TempRoomWallD = null;
        if (is3D)
        {
            TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
        }
        else
        {
            TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.name);
        }
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        if (TempRoomWallD != null)
        {
            ShareMethods.GetWallBeginAndEndPoint(TempRoomWallD, out beginPoint, out endPoint);
        }
        if (TempRoomWallD != null && beginPoint != null && endPoint != null)
        {
            attachedRDto = new RoomWallDoorDto();
            attachedRDto.isMiniVersion = proDto.isMiniVersion;
            attachedRDto.RenderCanPassLight = proDto.RenderCanPassLight;
            attachedRDto.gUID = System.Guid.NewGuid().ToString();
            attachedRDto.wallGUID = TempRoomWallD.gUID;
            attachedRDto.name = proDto.Name;
            attachedRDto.doorProductID = proDto.ID;
            attachedRDto.FlipStatus = "00";

            double tempLength = modelLength;
            double tempWidth = modelWidth;
            double tempHeight = modelHeight;
            double tempOriginalLength = modelLength;
            double tempOriginalWidth = modelWidth;
            double tempOriginalHeight = modelHeight;
            // realSize takes the first model's ProductLength, ProductWeight and ProductHeight, and
            // originalSize its raw Length, Weight and Height. With no models, both use the passed
            // modelLength, modelWidth and modelHeight.
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                tempLength = proDto.ModelList[0].ProductLength;
                tempWidth = proDto.ModelList[0].ProductWeight;
                tempHeight = proDto.ModelList[0].ProductHeight;
                //原始尺寸使用Length、Weight、Height属性
                tempOriginalLength = proDto.ModelList[0].Length;
                tempOriginalWidth = proDto.ModelList[0].Weight;
                tempOriginalHeight = proDto.ModelList[0].Height;
            }

            attachedRDto.realSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
            attachedRDto.originalSize = string.Format("{0}_{1}_{2}", tempOriginalLength, tempOriginalWidth, tempOriginalHeight);
            attachedRDto.marginFloor = ShareMethods.zeroY;

            if (TempRoomWallD != null && TempRoomWallD.WallDoorList == null)
            {
                TempRoomWallD.WallDoorList = new List<RoomWallDoorDto>();
            }

            // The hit becomes a plan point the same way as in createRoomProductData: world x and z
            // times exceptNum in 3D, or house-local x and y through the scratch _tempGobj in 2D.
            // distanceFromStart first holds the straight distance from the wall's begin point to
            // that point, not a distance projected onto the wall.
            Vector2 tempCurHitPointV2 = Vector2.zero;
            if (is3D)
            {
                tempCurHitPointV2 = new Vector2(curHitPoint.x * ShareMethods.exceptNum, curHitPoint.z * ShareMethods.exceptNum);
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.parent = DrawRoomScript.drawRoomScript.houseParent.transform;
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localScale = new Vector3(1, 1, 1);
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.position = curHitPoint;
                tempCurHitPointV2 = new Vector2(DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.x, DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.y);
            }

            attachedRDto.distanceFromStart = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), tempCurHitPointV2);

            float tempWallLength = 0;
            Vector2 tempBeginPoint2D = new Vector2();
            Vector2 tempEndPoint2D = new Vector2();
            tempBeginPoint2D = new Vector2((float)beginPoint.x, (float)beginPoint.y);
            tempEndPoint2D = new Vector2((float)endPoint.x, (float)endPoint.y);
            tempWallLength = Vector2.Distance(tempBeginPoint2D, tempEndPoint2D);
            // Product length divided by furnitureScale gives its length in wall units. A door
            // longer than the wall is shrunk to the wall and centred. With a wall of 300 and a
            // door of 350 in wall units, tempLength becomes 300 × furnitureScale, realSize is
            // rewritten and distanceFromStart is 150.
            if (tempLength / ShareMethods.furnitureScale > tempWallLength)
            {
                tempCurHitPointV2 = (tempBeginPoint2D + tempEndPoint2D) / 2;
                tempLength = tempWallLength * ShareMethods.furnitureScale;
                attachedRDto.realSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
                attachedRDto.distanceFromStart = tempWallLength / 2;
            }
            else
            {

                // Otherwise the door's two ends are taken half a door length before and after the
                // hit distance along the wall. A point P lies on segment AB when |AB| − |AP| −
                // |BP| is about 0, and a gap over 5 for either end counts as an overhang. For a
                // wall of 300 and an end 330 from A and 30 from B, |300 − 330 − 30| = 60.
                float wallBeginPoint2CurPro = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), tempCurHitPointV2);

                Vector2 wallProBeginPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, wallBeginPoint2CurPro - (float)tempLength / ShareMethods.furnitureScale / 2);

                Vector2 wallProEndPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, wallBeginPoint2CurPro + (float)tempLength / ShareMethods.furnitureScale / 2);
                if (Mathf.Abs(tempWallLength - Vector2.Distance(tempBeginPoint2D, wallProBeginPoint) - Vector2.Distance(tempEndPoint2D, wallProBeginPoint)) > 5
                    || Mathf.Abs(tempWallLength - Vector2.Distance(tempBeginPoint2D, wallProEndPoint) - Vector2.Distance(tempEndPoint2D, wallProEndPoint)) > 5)
                {

                    // An overhanging door is pushed back inside. If its first end is farther from
                    // the wall start than its second end is from the wall end, it is set half a
                    // length before the end; otherwise half a length after the start. With wall
                    // 300, half length 50 and ends 230 from A and 30 past B, 230 > 30, so
                    // distanceFromStart becomes 250. The scratch object then moves to the new
                    // point at z = −10.
                    if (Vector2.Distance(tempBeginPoint2D, wallProBeginPoint) > Vector2.Distance(tempEndPoint2D, wallProEndPoint))
                    {
                        attachedRDto.distanceFromStart = tempWallLength - (float)tempLength / ShareMethods.furnitureScale / 2;
                    }
                    else
                    {
                        attachedRDto.distanceFromStart = (float)tempLength / ShareMethods.furnitureScale / 2;
                    }
                    tempCurHitPointV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, (float)attachedRDto.distanceFromStart);
                    DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition = new Vector3(tempCurHitPointV2.x, tempCurHitPointV2.y, -10);
                }
            }



            // The door is appended only after fitting, so the stored record already has its final
            // distanceFromStart and realSize; the undo entry follows as AddDoorWinHole in 3D or
            // AddDoorOrWin in 2D.
            TempRoomWallD.WallDoorList.Add(attachedRDto);

            if (is3D)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDoorWinHole, TempRoomWallD, attachedRDto, null, null, null);
            }
            else
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddDoorOrWin, null, null, null, null, attachedRDto, null);
            }
        }
        return attachedRDto;
    }


    /// <summary>
    /// 创建户型属性模型---门，窗，洞（此方法针对替换6000原始大模板方案）
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param>
    /// <param name="curHitPoint"></param>
    /// <returns></returns>
    public static RoomWallWindowDto CreateWindowData_Replace(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Finds the window record behind the hit object and overwrites its product fields,
        // returning null when nothing matches. With basicsProviderType 2 it handles three kinds of
        // hit: default-window tags through the DoubleFaceAttachment (face wall before back wall),
        // a Window tag under its wall, or a Furniture tag through fInfo. Other provider types
        // handle only the two default-window tags, through the hierarchy. Unlike
        // CreateDoorData_Replace, it changes neither wallGUID, backWallGUID nor FlipStatus.
        RoomWallWindowDto attachedWin = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData_Replace  111", false);
        string tempName = curHitObj.name;
        RoomWallDto tempWall = null;

        if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            if (curHitObj.CompareTag("2DDefaultWinTag") || curHitObj.CompareTag("3DDefaultWinTag"))
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateWinData 5", false);
                GaiaDrawingEnginee.Attachment.DoubleFaceAttachment attachedDFA = null;
                if (curHitObj.CompareTag("2DDefaultWinTag"))
                {
                    attachedDFA = curHitObj.GetComponent<DoubleFaceAttachmentData>().myDoubleFaceAttachment;
                }
                else if (curHitObj.CompareTag("3DDefaultWinTag"))
                {
                    string tempParentGUID = curHitObj.transform.parent.name.Split('_')[0];
                    tempName = tempParentGUID;
                    GameObject tempGObj = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, tempParentGUID);
                    if (tempGObj != null && tempGObj.GetComponent<DoubleFaceAttachmentData>() != null)
                    {
                        attachedDFA = tempGObj.GetComponent<DoubleFaceAttachmentData>().myDoubleFaceAttachment;
                    }
                }
                if (attachedDFA != null)
                {
                    if (attachedDFA.AttachedWallFaceGUID != null && attachedDFA.AttachedWallFaceGUID.Length > 5)
                    {
                        RoomWallDto tempWallDto = ShareMethods.GetWallDataByGUID(attachedDFA.AttachedWallFaceGUID);
                        foreach (RoomWallWindowDto tempWindow in tempWallDto.WallWindowList)
                        {
                            if (tempWindow.gUID == attachedDFA.GUID)
                            {
                                tempWall = tempWallDto;
                                attachedWin = tempWindow;
                                break;
                            }
                        }
                    }
                    else if (attachedDFA.AttachedWallBackGUID != null && attachedDFA.AttachedWallBackGUID.Length > 5)
                    {
                        RoomWallDto tempWallDto = ShareMethods.GetWallDataByGUID(attachedDFA.AttachedWallBackGUID);
                        foreach (RoomWallWindowDto tempWindow in tempWallDto.WallWindowList)
                        {
                            if (tempWindow.gUID == attachedDFA.GUID)
                            {
                                tempWall = tempWallDto;
                                attachedWin = tempWindow;
                                break;
                            }
                        }
                    }
                }
            }
            else if (curHitObj.CompareTag("Window"))
            {
                // A Window-tagged hit sits under its wall object, and the window whose gUID equals
                // the hit name is used. A Furniture hit with a parent and grandparent uses
                // fInfo.parentWall's name as the wall GUID and fInfo.myProGUID as the window GUID,
                // which also becomes tempName.
                ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData_Replace  222", false);
                if (curHitObj.transform.parent != null)
                {
                    RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                    if (TempRoomWallD != null)
                    {
                        foreach (RoomWallWindowDto tempWindow in TempRoomWallD.WallWindowList)
                        {
                            if (tempWindow.gUID == curHitObj.name)
                            {
                                tempWall = TempRoomWallD;
                                attachedWin = tempWindow;
                                break;
                            }
                        }
                    }
                }
            }
            else if (curHitObj.CompareTag("Furniture"))
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData_Replace  333", false);
                if (curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
                {
                    RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(fInfo.parentWall.name);
                    if (TempRoomWallD != null)
                    {
                        foreach (RoomWallWindowDto tempWindow in TempRoomWallD.WallWindowList)
                        {
                            if (tempWindow.gUID == fInfo.myProGUID)
                            {
                                tempName = fInfo.myProGUID;
                                attachedWin = tempWindow;
                                tempWall = TempRoomWallD;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // For other provider types, a 2D default window is matched by its own name under its
            // wall, leaving tempWall null. A 3D default window takes its GUID from the grandparent
            // name prefix and its wall from the great-grandparent name.
            if (curHitObj.CompareTag("2DDefaultWinTag"))
            {

                if (curHitObj.transform.parent != null)
                {
                    RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                    foreach (RoomWallWindowDto tempWindow in TempRoomWallD.WallWindowList)
                    {
                        if (tempWindow != null && tempWindow.gUID == tempName)
                        {
                            attachedWin = tempWindow;
                            break;
                        }
                    }
                }
            }
            else if (curHitObj.CompareTag("3DDefaultWinTag"))
            {
                string tempParentGUID = curHitObj.transform.parent.parent.name.Split('_')[0];
                tempName = tempParentGUID;
                if (curHitObj.transform.parent != null)
                {
                    RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.parent.parent.name);
                    foreach (RoomWallWindowDto tempWindow in TempRoomWallD.WallWindowList)
                    {
                        if (tempWindow != null && tempWindow.gUID == tempName)
                        {
                            tempWall = TempRoomWallD;
                            attachedWin = tempWindow;
                            break;
                        }
                    }
                }
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData_Replace  444", false);
        if (attachedWin != null)
        {
            // The 3D undo entry is recorded only when a wall was found, which excludes the 2D
            // default-window path. The 2D ReplaceDoorWin entry is recorded before originalSize,
            // name and product ID change, whereas CreateDoorData_Replace records its 2D entry
            // afterwards.
            if (is3D && tempWall != null)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDoorWinHole, tempWall, null, attachedWin, null, null);
            }
            attachedWin.isMiniVersion = proDto.isMiniVersion;
            attachedWin.RenderCanPassLight = proDto.RenderCanPassLight;
            if (!is3D)
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.ReplaceDoorWin, null, null, null, null, null, attachedWin);
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData  555", false);
            // originalSize follows the door rule: the first model's Length, Weight and Height, or
            // else the passed sizes. realSize and placement keep their old values, and the drawn
            // object named tempName is deleted.
            double tempLength = modelLength;
            double tempWidth = modelWidth;
            double tempHeight = modelHeight;
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                tempLength = proDto.ModelList[0].Length;
                tempWidth = proDto.ModelList[0].Weight;
                tempHeight = proDto.ModelList[0].Height;
            }
            attachedWin.originalSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
            attachedWin.name = proDto.Name;
            attachedWin.doorProductID = proDto.ID;
            attachedWin.isGaiaDefault = false;
            if (tempName != null)
            {
                AccurateDrawCreateGObj.current.deleteGobj(tempName);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateWindowData  666", false);
        return attachedWin;
    }

    /// <summary>
    /// 创建户型属性模型---门，窗，洞（此方法针对全新数据模板方案）
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param>
    /// <param name="curHitPoint"></param>
    /// <returns></returns>
    public static RoomWallWindowDto CreateWindowData_NewData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Builds a new window record on the hit wall in the same steps as CreateDoorData_NewData,
        // returning null when the wall or an end point cannot be found. It differs in three ways.
        // FlipStatus becomes "01" when Get2DWallMeshInRoom reports a second room for the wall.
        // defaultChuangID and defultYangTai products get a floor margin derived from their height.
        // The record is appended to WallWindowList, which is created along with WallDoorList when
        // null.
        RoomWallWindowDto attachedWin = null;
        RoomWallDto TempRoomWallD = null;
        if (is3D)
        {
            TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
        }
        else
        {
            TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.name);
        }
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        if (TempRoomWallD != null)
        {
            ShareMethods.GetWallBeginAndEndPoint(TempRoomWallD, out beginPoint, out endPoint);
        }
        if (TempRoomWallD != null && beginPoint != null && endPoint != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWindowData_NewData 1", false);
            attachedWin = new RoomWallWindowDto();
            attachedWin.isMiniVersion = proDto.isMiniVersion;
            attachedWin.RenderCanPassLight = proDto.RenderCanPassLight;
            attachedWin.gUID = System.Guid.NewGuid().ToString();
            attachedWin.wallGUID = TempRoomWallD.gUID;
            attachedWin.name = proDto.Name;
            attachedWin.doorProductID = proDto.ID;
            attachedWin.FlipStatus = "00";
            // The wall is looked up again by the wallGUID just copied and passed to
            // Get2DWallMeshInRoom; a non-null second room switches FlipStatus from "00" to "01".
            RoomWallDto _tempWall = ShareMethods.GetWallDataByGUID(attachedWin.wallGUID);
            RoomDto _tempRoom1, _tempRoom2;
            ShareMethods.Get2DWallMeshInRoom(_tempWall, out _tempRoom1, out _tempRoom2);
            if (_tempRoom2 != null)
            {
                attachedWin.FlipStatus = "01";
            }

            double tempLength = modelLength;
            double tempWidth = modelWidth;
            double tempHeight = modelHeight;
            double tempOriginalLength = modelLength;
            double tempOriginalWidth = modelWidth;
            double tempOriginalHeight = modelHeight;
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                tempLength = proDto.ModelList[0].ProductLength;
                tempWidth = proDto.ModelList[0].ProductWeight;
                tempHeight = proDto.ModelList[0].ProductHeight;
                //原始尺寸使用Length、Weight、Height属性
                tempOriginalLength = proDto.ModelList[0].Length;
                tempOriginalWidth = proDto.ModelList[0].Weight;
                tempOriginalHeight = proDto.ModelList[0].Height;
            }

            attachedWin.realSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
            attachedWin.originalSize = string.Format("{0}_{1}_{2}", tempOriginalLength, tempOriginalWidth, tempOriginalHeight);
            if (proDto.proSort == ProduceSortList.defaultChuangID || proDto.proSort == ProduceSortList.defultYangTai)
            {
                // For defaultChuangID and defultYangTai, the margin is 60 when height + 600 is at
                // most 2800. Otherwise the margin is chosen so that margin × 10 + height is 2790.
                // Height 2400 gives (2800 − 2400 − 10) / 10 = 39, height 1500 gives 60, and height
                // 2900 gives a negative value that is clamped to 0. The 600 in the test equals the
                // margin 60 times 10.
                if (tempHeight + 600 > 2800)
                {
                    attachedWin.marginFloor = (2800 - tempHeight - 10) / 10;
                    if (attachedWin.marginFloor < 0)
                    {
                        attachedWin.marginFloor = 0;
                    }
                }
                else
                {
                    attachedWin.marginFloor = 60;
                }
            }
            else
            {
                // Other products use ShareMethods.zeroY as their floor margin.
                attachedWin.marginFloor = ShareMethods.zeroY;
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData 11", false);
            // This makes sure the wall's door and window lists exist before the window is added
            // to WallWindowList below.
            if (TempRoomWallD != null && TempRoomWallD.WallDoorList == null)
            {
                TempRoomWallD.WallDoorList = new List<RoomWallDoorDto>();
            }
            if (TempRoomWallD != null && TempRoomWallD.WallWindowList == null)
            {
                TempRoomWallD.WallWindowList = new List<RoomWallWindowDto>();
            }

            // Hit conversion, overhang test and snapping follow CreateDoorData_NewData step by
            // step, using the window's length instead of the door's.
            Vector2 tempCurHitPointV2 = Vector2.zero;
            if (is3D)
            {
                tempCurHitPointV2 = new Vector2(curHitPoint.x * ShareMethods.exceptNum, curHitPoint.z * ShareMethods.exceptNum);
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.parent = DrawRoomScript.drawRoomScript.houseParent.transform;
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localScale = new Vector3(1, 1, 1);
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.position = curHitPoint;
                tempCurHitPointV2 = new Vector2(DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.x, DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.y);
            }
            attachedWin.distanceFromStart = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), tempCurHitPointV2);

            float tempWallLength = 0;
            Vector2 tempBeginPoint2D = new Vector2(), tempEndPoint2D = new Vector2();
            if (beginPoint != null && endPoint != null)
            {
                tempBeginPoint2D = new Vector2((float)beginPoint.x, (float)beginPoint.y);
                tempEndPoint2D = new Vector2((float)endPoint.x, (float)endPoint.y);
                tempWallLength = Vector2.Distance(tempBeginPoint2D, tempEndPoint2D);
            }

            // A window longer than the wall in wall units is cut to the wall and centred: a window
            // of 500 on a wall of 420 gets length 420 × furnitureScale and distanceFromStart 210.
            if (tempLength / ShareMethods.furnitureScale > tempWallLength)
            {
                tempCurHitPointV2 = (tempBeginPoint2D + tempEndPoint2D) / 2;
                tempLength = tempWallLength * ShareMethods.furnitureScale;
                attachedWin.realSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
                attachedWin.distanceFromStart = tempWallLength / 2;
            }
            else
            {
                float wallBeginPoint2CurPro = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), tempCurHitPointV2);

                Vector2 wallProBeginPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, wallBeginPoint2CurPro - (float)tempLength / ShareMethods.furnitureScale / 2);

                Vector2 wallProEndPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, wallBeginPoint2CurPro + (float)tempLength / ShareMethods.furnitureScale / 2);
                if (Mathf.Abs(tempWallLength - Vector2.Distance(tempBeginPoint2D, wallProBeginPoint) - Vector2.Distance(tempEndPoint2D, wallProBeginPoint)) > 5
                    || Mathf.Abs(tempWallLength - Vector2.Distance(tempBeginPoint2D, wallProEndPoint) - Vector2.Distance(tempEndPoint2D, wallProEndPoint)) > 5)
                {

                    // An end that overhangs the wall start gives a short first distance and a long
                    // second one, so the window is placed half a length from the start. With wall
                    // 300, half length 50 and ends 20 before A and 80 from A, the distances are 20
                    // and 220, and distanceFromStart becomes 50.
                    if (Vector2.Distance(tempBeginPoint2D, wallProBeginPoint) > Vector2.Distance(tempEndPoint2D, wallProEndPoint))
                    {
                        attachedWin.distanceFromStart = tempWallLength - (float)tempLength / ShareMethods.furnitureScale / 2;
                    }
                    else
                    {
                        attachedWin.distanceFromStart = (float)tempLength / ShareMethods.furnitureScale / 2;
                    }
                    tempCurHitPointV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, (float)attachedWin.distanceFromStart);
                    DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition = new Vector3(tempCurHitPointV2.x, tempCurHitPointV2.y, -10);
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinData 12", false);
            // The window is added only after fitting. In 3D the undo entry carries it in the
            // window slot; in 2D it is recorded as AddDoorOrWin.
            TempRoomWallD.WallWindowList.Add(attachedWin);
            if (is3D)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDoorWinHole, TempRoomWallD, null, attachedWin, null, null);
            }
            else
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddDoorOrWin, null, null, null, null, null, attachedWin);
            }
        }
        return attachedWin;
    }


    /// <summary>
    /// 创建户型属性模型---门，窗，洞（此方法针对替换6000原始大模板方案）
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param>
    /// <param name="curHitPoint"></param>
    /// <returns></returns>
    public static RoomWallHoleDto CreateHoleData_replace(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Finds the hole record behind the hit object and overwrites its product fields, returning
        // null when none matches. Default-hole tags (2DDefaultYaKouTag, 3DDefaultYaKouTag) go
        // through the DoubleFaceAttachment for basicsProviderType 2, face wall before back wall,
        // or through the hierarchy otherwise. A Hole tag uses the parent as the wall and the hit
        // name as the hole GUID, and a Furniture tag uses fInfo. The face, back, Hole and
        // Furniture searches first check that the wall's hole list is non-null and non-empty.
        RoomWallHoleDto attachedHole = null;
        ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 33333", false);
        string tempName = curHitObj.name;
        RoomWallDto tempWall = null;

        if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("3DDefaultYaKouTag"))
        {
            if (ShareMethods.currentProgramData.basicsProviderType == 2)
            {
                GaiaDrawingEnginee.Attachment.DoubleFaceAttachment attachedDFA = null;
                if (curHitObj.CompareTag("2DDefaultYaKouTag"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData qqq", false);
                    // The attachment is read only when the component is present, and a 3D hit also
                    // needs a parent; otherwise attachedDFA stays null and the wall search is
                    // skipped.
                    if (curHitObj.GetComponent<DoubleFaceAttachmentData>() != null)
                    {
                        attachedDFA = curHitObj.GetComponent<DoubleFaceAttachmentData>().myDoubleFaceAttachment;
                    }
                }
                else if (curHitObj.CompareTag("3DDefaultYaKouTag") && curHitObj.transform.parent != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData www", false);
                    string tempParentGUID = curHitObj.transform.parent.name.Split('_')[0];
                    tempName = tempParentGUID;
                    GameObject tempGObj = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, tempParentGUID);
                    if (tempGObj != null && tempGObj.GetComponent<DoubleFaceAttachmentData>() != null)
                    {
                        attachedDFA = tempGObj.GetComponent<DoubleFaceAttachmentData>().myDoubleFaceAttachment;
                    }
                }
                if (attachedDFA != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData eee", false);
                    if (attachedDFA.AttachedWallFaceGUID != null && attachedDFA.AttachedWallFaceGUID.Length > 5)
                    {
                        RoomWallDto tempWallDto = ShareMethods.GetWallDataByGUID(attachedDFA.AttachedWallFaceGUID);
                        if (tempWallDto.WallHoleList != null && tempWallDto.WallHoleList.Count > 0)
                        {
                            foreach (RoomWallHoleDto tempHole in tempWallDto.WallHoleList)
                            {
                                if (tempHole.gUID == attachedDFA.GUID)
                                {
                                    tempWall = tempWallDto;
                                    attachedHole = tempHole;
                                    break;
                                }
                            }
                        }
                    }
                    else if (attachedDFA.AttachedWallBackGUID != null && attachedDFA.AttachedWallBackGUID.Length > 5)
                    {
                        RoomWallDto tempWallDto = ShareMethods.GetWallDataByGUID(attachedDFA.AttachedWallBackGUID);
                        if (tempWallDto.WallHoleList != null && tempWallDto.WallHoleList.Count > 0)
                        {
                            foreach (RoomWallHoleDto tempHole in tempWallDto.WallHoleList)
                            {
                                if (tempHole.gUID == attachedDFA.GUID)
                                {
                                    tempWall = tempWallDto;
                                    attachedHole = tempHole;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else if (curHitObj.CompareTag("2DDefaultYaKouTag"))
            {
                // For other provider types, holes follow the door hierarchy. A 2D default hole is
                // matched by name under its wall, leaving tempWall null; a 3D one takes its GUID
                // from the grandparent prefix and its wall from the great-grandparent name.
                if (curHitObj.transform.parent != null)
                {
                    RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);

                    foreach (RoomWallHoleDto tempHole in TempRoomWallD.WallHoleList)
                    {
                        if (tempHole != null && tempHole.gUID == tempName)
                        {
                            attachedHole = tempHole;
                            break;
                        }
                    }
                }
            }
            else if (curHitObj.CompareTag("3DDefaultYaKouTag"))
            {
                string tempParentGUID = curHitObj.transform.parent.parent.name.Split('_')[0];
                tempName = tempParentGUID;
                if (curHitObj.transform.parent != null)
                {
                    RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.parent.parent.name);

                    foreach (RoomWallHoleDto tempHole in TempRoomWallD.WallHoleList)
                    {
                        if (tempHole != null && tempHole.gUID == tempName)
                        {
                            attachedHole = tempHole;
                            tempWall = TempRoomWallD;
                            break;
                        }
                    }
                }
            }
        }
        else if (curHitObj.CompareTag("Hole"))
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 44444", false);
            if (curHitObj.transform.parent != null)
            {
                RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                if (TempRoomWallD.WallHoleList != null && TempRoomWallD.WallHoleList.Count > 0)
                {
                    foreach (RoomWallHoleDto tempHole in TempRoomWallD.WallHoleList)
                    {
                        if (tempHole.gUID == curHitObj.name)
                        {
                            attachedHole = tempHole;
                            tempWall = TempRoomWallD;
                            break;
                        }
                    }
                }
            }
        }
        else if (curHitObj.CompareTag("Furniture"))
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 5555", false);
            if (curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
            {
                RoomWallDto TempRoomWallD = ShareMethods.GetWallDataByGUID(fInfo.parentWall.name);
                if (TempRoomWallD.WallHoleList != null && TempRoomWallD.WallHoleList.Count > 0)
                {
                    foreach (RoomWallHoleDto tempHole in TempRoomWallD.WallHoleList)
                    {
                        if (tempHole.gUID == fInfo.myProGUID)
                        {
                            tempName = fInfo.myProGUID;
                            attachedHole = tempHole;
                            tempWall = TempRoomWallD;
                            break;
                        }
                    }
                }
            }
        }

        // In 3D the undo entry is recorded first. In 2D a ReplaceDoorWin entry is recorded after
        // isMiniVersion and RenderCanPassLight are copied. Either way it comes before
        // originalSize, name and product ID change.
        if (attachedHole != null)
        {
            if (is3D)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDoorWinHole, tempWall, null, null, attachedHole, null);
            }
            attachedHole.isMiniVersion = proDto.isMiniVersion;
            attachedHole.RenderCanPassLight = proDto.RenderCanPassLight;

            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 66666", false);
            if (!is3D)
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.ReplaceDoorWin, null, null, null, null, null, null, attachedHole);
            }
            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 77777", false);
            // originalSize uses the first model's Length, Weight and Height, or else the passed
            // sizes. The product ID goes into doorProductID, the same field doors and windows use,
            // and the drawn object named tempName is then deleted.
            double tempLength = modelLength;
            double tempWidth = modelWidth;
            double tempHeight = modelHeight;
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                tempLength = proDto.ModelList[0].Length;
                tempWidth = proDto.ModelList[0].Weight;
                tempHeight = proDto.ModelList[0].Height;
            }
            attachedHole.originalSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
            attachedHole.name = proDto.Name;
            attachedHole.doorProductID = proDto.ID;
            attachedHole.isGaiaDefault = false;
            if (tempName != null)
            {
                AccurateDrawCreateGObj.current.deleteGobj(tempName);
            }
        }
        return attachedHole;
    }


    /// <summary>
    /// 创建户型属性模型---门，窗，洞（此方法针对全新数据模板方案）
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="is3D"></param>
    /// <param name="curHitObj"></param>
    /// <param name="curHitPoint"></param>
    /// <returns></returns>
    public static RoomWallHoleDto CreateHoleData_newData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, FurnitureInfo3D fInfo, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Builds a new hole record on the hit wall in the same steps as CreateWindowData_NewData,
        // returning null when the wall or an end point cannot be found. FlipStatus becomes "01"
        // when Get2DWallMeshInRoom reports a second room. The floor margin is ShareMethods.zeroY
        // whatever the product sort, and the hole is appended to WallHoleList after being fitted
        // inside the wall.
        RoomWallHoleDto attachedHole = null;
        RoomWallDto TempRoomWallD = null;
        if (is3D)
        {
            TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
        }
        else
        {
            TempRoomWallD = ShareMethods.GetWallDataByGUID(curHitObj.name);
        }
        RoomPointDto beginPoint = null;
        RoomPointDto endPoint = null;
        if (TempRoomWallD != null)
        {
            ShareMethods.GetWallBeginAndEndPoint(TempRoomWallD, out beginPoint, out endPoint);
        }
        if (TempRoomWallD != null && beginPoint != null && endPoint != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData begin", false);
            attachedHole = new RoomWallHoleDto();
            attachedHole.isMiniVersion = proDto.isMiniVersion;
            attachedHole.RenderCanPassLight = proDto.RenderCanPassLight;
            attachedHole.gUID = System.Guid.NewGuid().ToString();
            attachedHole.wallGUID = TempRoomWallD.gUID;
            attachedHole.name = proDto.Name;
            attachedHole.doorProductID = proDto.ID;
            attachedHole.FlipStatus = "00";
            RoomWallDto _tempWall = ShareMethods.GetWallDataByGUID(attachedHole.wallGUID);
            RoomDto _tempRoom1, _tempRoom2;
            ShareMethods.Get2DWallMeshInRoom(_tempWall, out _tempRoom1, out _tempRoom2);
            if (_tempRoom2 != null)
            {
                attachedHole.FlipStatus = "01";
            }

            double tempLength = modelLength;
            double tempWidth = modelWidth;
            double tempHeight = modelHeight;
            double tempOriginalLength = modelLength;
            double tempOriginalWidth = modelWidth;
            double tempOriginalHeight = modelHeight;
            if (proDto.ModelList != null && proDto.ModelList.Count > 0)
            {
                tempLength = proDto.ModelList[0].ProductLength;
                tempWidth = proDto.ModelList[0].ProductWeight;
                tempHeight = proDto.ModelList[0].ProductHeight;
                //原始尺寸使用Length、Weight、Height属性
                tempOriginalLength = proDto.ModelList[0].Length;
                tempOriginalWidth = proDto.ModelList[0].Weight;
                tempOriginalHeight = proDto.ModelList[0].Height;
            }

            attachedHole.realSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
            attachedHole.originalSize = string.Format("{0}_{1}_{2}", tempOriginalLength, tempOriginalWidth, tempOriginalHeight);
            attachedHole.marginFloor = ShareMethods.zeroY;

            // The door and hole lists are created if missing, before the hole is added to
            // WallHoleList.
            if (TempRoomWallD != null && TempRoomWallD.WallDoorList == null)
            {
                TempRoomWallD.WallDoorList = new List<RoomWallDoorDto>();
            }
            if (TempRoomWallD != null && TempRoomWallD.WallHoleList == null)
            {
                TempRoomWallD.WallHoleList = new List<RoomWallHoleDto>();
            }

            Vector2 tempCurHitPointV2 = Vector2.zero;
            if (is3D)
            {
                tempCurHitPointV2 = new Vector2(curHitPoint.x * ShareMethods.exceptNum, curHitPoint.z * ShareMethods.exceptNum);
            }
            else
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.parent = DrawRoomScript.drawRoomScript.houseParent.transform;
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localScale = new Vector3(1, 1, 1);
                DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.position = curHitPoint;
                tempCurHitPointV2 = new Vector2(DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.x, DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition.y);
            }
            attachedHole.distanceFromStart = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), tempCurHitPointV2);

            float tempWallLength = 0;
            Vector2 tempBeginPoint2D = new Vector2(), tempEndPoint2D = new Vector2();
            if (beginPoint != null && endPoint != null)
            {
                tempBeginPoint2D = new Vector2((float)beginPoint.x, (float)beginPoint.y);
                tempEndPoint2D = new Vector2((float)endPoint.x, (float)endPoint.y);
                tempWallLength = Vector2.Distance(tempBeginPoint2D, tempEndPoint2D);
            }

            // A hole longer than the wall in wall units is cut to the wall and centred. Otherwise
            // both ends are tested with the |AB| − |AP| − |BP| > 5 rule, and an overhanging hole
            // is moved to sit half its length inside the wall end it overhangs, with the scratch
            // object following at z = −10.
            if (tempLength / ShareMethods.furnitureScale > tempWallLength)
            {
                tempCurHitPointV2 = (tempBeginPoint2D + tempEndPoint2D) / 2;
                tempLength = tempWallLength * ShareMethods.furnitureScale;
                attachedHole.realSize = string.Format("{0}_{1}_{2}", tempLength, tempWidth, tempHeight);
                attachedHole.distanceFromStart = tempWallLength / 2;
            }
            else
            {

                float wallBeginPoint2CurPro = Vector2.Distance(new Vector2((float)beginPoint.x, (float)beginPoint.y), tempCurHitPointV2);

                Vector2 wallProBeginPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, wallBeginPoint2CurPro - (float)tempLength / ShareMethods.furnitureScale / 2);

                Vector2 wallProEndPoint = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, wallBeginPoint2CurPro + (float)tempLength / ShareMethods.furnitureScale / 2);
                if (Mathf.Abs(tempWallLength - Vector2.Distance(tempBeginPoint2D, wallProBeginPoint) - Vector2.Distance(tempEndPoint2D, wallProBeginPoint)) > 5
                    || Mathf.Abs(tempWallLength - Vector2.Distance(tempBeginPoint2D, wallProEndPoint) - Vector2.Distance(tempEndPoint2D, wallProEndPoint)) > 5)
                {

                    if (Vector2.Distance(tempBeginPoint2D, wallProBeginPoint) > Vector2.Distance(tempEndPoint2D, wallProEndPoint))
                    {
                        attachedHole.distanceFromStart = tempWallLength - (float)tempLength / ShareMethods.furnitureScale / 2;
                    }
                    else
                    {
                        attachedHole.distanceFromStart = (float)tempLength / ShareMethods.furnitureScale / 2;
                    }
                    tempCurHitPointV2 = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(tempBeginPoint2D, tempEndPoint2D, (float)attachedHole.distanceFromStart);
                    DownloadAndCreateAssect.downloadAndCreateAssect._tempGobj.transform.localPosition = new Vector3(tempCurHitPointV2.x, tempCurHitPointV2.y, -10);
                }
            }



            // The hole is stored in WallHoleList, and the undo entry passes it in the hole slot,
            // as AddDoorWinHole in 3D or AddDoorOrWin in 2D.
            TempRoomWallD.WallHoleList.Add(attachedHole);

            if (is3D)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDoorWinHole, TempRoomWallD, null, null, attachedHole, null);
            }
            else
            {
                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.AddDoorOrWin, null, null, null, null, null, null, attachedHole);
            }
        }

        return attachedHole;
    }
    #endregion

}
