/*
 * Counts the 3D items a room still needs to download, resets the download manager's queues and
 * prunes downloaded URLs that lack loaded assets. It also computes rectangle corners and measures
 * walls, door marks and room height, recolours 2D walls, reads the corner points of attached
 * boards, and checks and orders wall-mounted products. Wall and mark lengths are shared through
 * currentProgramData.displayWallLengthDic: setWallDisplayLength writes it, while
 * getWallDisplayLengt and getSetDoorMarkingLine read it first and fill it when a key is missing.
 * my3DProductAmount only ever grows here. setGuiZaoNiLayerByWallGUID renumbers layers before
 * calling setGuiZaoNiLocalPositionByWallGUID, so positions follow the new order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class ShareMethods : MonoBehaviour
{
    /// <summary>
    /// 获取当前房间内需要下载的3d模型的数量总和
    /// </summary>
    /// <param name="currentRoom"></param>
    public void getNy3DAllProducts(GaiaDrawingEnginee.GaiaRoom currentRoom)
    {
        // Adds to my3DProductAmount and never resets it, so the total builds on whatever value the
        // field already holds. Products that already have a 3D object are left out, while doors,
        // windows, holes, custom images and BoDaXian entries are counted without that check. A
        // null room adds nothing.
        shareMethods.AddDiagnosisLogStrMessage("getNy3DAllProducts");
        if(currentRoom != null)
        {
            RoomDto RoomDto = GetRoomDtoDataByGUID(currentRoom.GUID);
            // A product belongs to the room if its RoomDtoGuid contains the room's gUID or its
            // wall key is one of the room's walls; either test alone is enough.
            foreach(RoomProductDto roomPro in currentProgramData.RoomProductDtoList)
            {
                if(roomPro == null || roomPro.DeleteStatus == 1)
                {
                    continue;
                }
                bool isInRoom = false;
                if (roomPro.RoomDtoGuid != null && roomPro.RoomDtoGuid.Contains(RoomDto.gUID))
                {
                    isInRoom = true;
                }
                // Wall GUIDs of five characters or fewer are ignored. Only the text before the
                // first '_' is compared, so "abcdef_2" is looked up as "abcdef".
                if (roomPro.wallGUID != null && roomPro.wallGUID.Length > 5)
                {
                    string wall_GUID = roomPro.wallGUID.Split('_')[0];
                    if (RoomDto.WallGUIDList.Contains(wall_GUID))
                    {
                        isInRoom = true;
                    }
                }
                if (isInRoom) 
                {
                    // A product whose 3D object can already be found needs no download, so it is
                    // not counted.
                    if (GetProduct3DGObj(roomPro.gUID) != null)
                    {
                        continue;
                    }
                    my3DProductAmount ++;
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("getNy3DAllProducts 222");
            // For each wall of the room, the doors, windows and holes that are neither deleted nor
            // isGaiaDefault are counted, along with the custom images placed on that wall.
            List<RoomWallDto> RoomWallDtoList = shareMethods.getCurrentRoomAllWallData(RoomDto);
            if(RoomWallDtoList != null)
            {
                for(int k=0;k< RoomWallDtoList.Count;k++)
                {
                    if (RoomWallDtoList[k].WallDoorList != null && RoomWallDtoList[k].WallDoorList.Count > 0)
                    {
                        for (int i = 0; i < RoomWallDtoList[k].WallDoorList.Count; i++)
                        {
                            RoomWallDoorDto dto = RoomWallDtoList[k].WallDoorList[i];
                            if (dto == null || dto.DeleteStatus == 1)
                            {
                                continue;
                            }
                            if(dto.isGaiaDefault)
                            {
                                continue;
                            }
                            my3DProductAmount++;
                        }
                    }
                    if (RoomWallDtoList[k].WallWindowList != null && RoomWallDtoList[k].WallWindowList.Count > 0)
                    {
                        for (int o = 0; o < RoomWallDtoList[k].WallWindowList.Count; o++)
                        {
                            RoomWallWindowDto dto = RoomWallDtoList[k].WallWindowList[o];
                            if (dto == null || dto.DeleteStatus == 1)
                            {
                                continue;
                            }
                            if (dto.isGaiaDefault)
                            {
                                continue;
                            }
                            my3DProductAmount++;
                        }
                    }
                    if (RoomWallDtoList[k].WallHoleList != null && RoomWallDtoList[k].WallHoleList.Count > 0)
                    {
                        for (int p = 0; p < RoomWallDtoList[k].WallHoleList.Count; p++)
                        {
                            RoomWallHoleDto dto = RoomWallDtoList[k].WallHoleList[p];
                            if (dto == null || dto.DeleteStatus == 1)
                            {
                                continue;
                            }
                            if (dto.isGaiaDefault)
                            {
                                continue;
                            }
                            my3DProductAmount++;
                        }
                    }
                    // The full HouseUsedCustomImage list is scanned once per wall. An image counts
                    // only when its State is not 1, its WallGUID equals this wall's gUID and its
                    // own gUID is longer than five characters.
                    foreach (HouseUsedCustomImage hZS_Image in currentProgramData.HouseUsedCustomImage)
                    {
                        if(hZS_Image == null || hZS_Image.State == 1)
                        {
                            continue;
                        }
                        if (hZS_Image.WallGUID == RoomWallDtoList[k].gUID && hZS_Image.gUID != null && hZS_Image.gUID.Length > 5)
                        {
                            my3DProductAmount++;
                        }
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("getNy3DAllProducts 333");
            // BoDaXian entries are counted only when DeleteStatus is exactly 0, not simply when it
            // differs from 1 as in the other loops.
            if (RoomDto.BoDaXianList != null && RoomDto.BoDaXianList.Count > 0)
            {
                for (int i = 0; i < RoomDto.BoDaXianList.Count; i++)
                {
                    if (RoomDto.BoDaXianList[i] != null && RoomDto.BoDaXianList[i].DeleteStatus == 0)
                    {
                        my3DProductAmount ++;
                    }
                }
            }
        }        

    }

    /// <summary>
    /// 重置资源下载器
    /// </summary>
    public void cancelReturnEmpty2DResource()
    {
        // Zeroes both 2D progress counters and empties the four download manager lists. Pending,
        // in-progress, excluded and callback entries are all dropped together. Each list is
        // checked for null on its own, so a missing list does not stop the others from being
        // cleared.
        my2DProductAmount = 0;
        my2DProductTheCurrentLoad = 0;
        if(DownloadManage.downloadManage != null)
        {
            if(DownloadManage.downloadManage.waitingLoadList != null)
            {
                DownloadManage.downloadManage.waitingLoadList.Clear();
            }
            if (DownloadManage.downloadManage.loadingList != null)
            {
                DownloadManage.downloadManage.loadingList.Clear();
            }
            if (DownloadManage.downloadManage.dontDownloadList != null)
            {
                DownloadManage.downloadManage.dontDownloadList.Clear();
            }
            if (DownloadManage.downloadManage.callbackList != null)
            {
                DownloadManage.downloadManage.callbackList.Clear();
            }
        }
    }

    /// <summary>
    /// 清理已下载url列表中缺少对应资源的项
    /// </summary>
    public void cancelURL()
    {
        shareMethods.AddDiagnosisLogStrMessage("cancelURL");
        // Runs backwards so that removing an entry does not shift the entries still to be visited.
        // A URL is kept only if it is a key in all three of loaderObjectDic, textureAssetDic and
        // loadedMaterial; missing from any one of them removes it.
        for (int i = downloadedURL.Count - 1; i >= 0; i--)
        {
            string url = downloadedURL[i];
            if (!loaderObjectDic.ContainsKey(url))
            {
                downloadedURL.Remove(url);
            }
            if (!textureAssetDic.ContainsKey(url))
            {
                downloadedURL.Remove(url);
            }
            if (!loadedMaterial.ContainsKey(url))
            {
                downloadedURL.Remove(url);
            }
        }
    }


    /// <summary>
    /// Returns the corners of a square of side _lengthj centred on point, in the order left-top,
    /// right-top, left-bottom, right-bottom. For example, point (0,0) and length 2 give (-1,1),
    /// (1,1), (-1,-1) and (1,-1).
    /// </summary>
    public static List<Vector2> getPointFourCorners(Vector2 point, float _lengthj)
    {
        shareMethods.AddDiagnosisLogStrMessage("getPointFourCorners point = " + point + " _lengthj = " + _lengthj);
        List<Vector2> _pointList = new List<Vector2>();
        //获取中心点周围的四个点
        Vector2 pFLT = new Vector2(point.x - (_lengthj / 2), point.y + (_lengthj / 2));
        _pointList.Add(pFLT);//左上
        Vector2 pFRT = new Vector2(point.x + (_lengthj / 2), point.y + (_lengthj / 2));
        _pointList.Add(pFRT);//右上
        Vector2 pFLB = new Vector2(point.x - (_lengthj / 2), point.y - (_lengthj / 2));
        _pointList.Add(pFLB);//左下
        Vector2 pFRB = new Vector2(point.x + (_lengthj / 2), point.y - (_lengthj / 2));
        _pointList.Add(pFRB);//右下
        return _pointList;
    }


    /// <summary>
    /// Same corner order as the square version, but x is spread by half of _lengthj and y by half
    /// of wide. For example, point (0,0), length 4 and wide 2 give (-2,1), (2,1), (-2,-1) and
    /// (2,-1).
    /// </summary>
    public static List<Vector2> getPointFourCorners(Vector2 point, float _lengthj, float wide)
    {
        List<Vector2> _pointList = new List<Vector2>();
        //获取中心点周围的四个点
        Vector2 pFLT = new Vector2(point.x - (_lengthj / 2), point.y + (wide / 2));
        _pointList.Add(pFLT);//左上
        Vector2 pFRT = new Vector2(point.x + (_lengthj / 2), point.y + (wide / 2));
        _pointList.Add(pFRT);//右上
        Vector2 pFLB = new Vector2(point.x - (_lengthj / 2), point.y - (wide / 2));
        _pointList.Add(pFLB);//左下
        Vector2 pFRB = new Vector2(point.x + (_lengthj / 2), point.y - (wide / 2));
        _pointList.Add(pFRB);//右下
        return _pointList;
    }

    /// <summary>
    /// Requires a BoxCollider on the object. Its world-space axis-aligned bounds are used, so a
    /// rotated collider yields the box that encloses it. The z value is dropped, and each corner is
    /// converted into houseAnchor local space.
    /// </summary>
    public static List<Vector2> get2DGObjBoxColliderFourCorners(GameObject _2dGObj)
    {
        BoxCollider boxcollider = _2dGObj.GetComponent<BoxCollider>();
        List<Vector2> _pointList = new List<Vector2>();
        // The corner order here is min/min, min/max, max/min, max/max. This differs from the order
        // returned by getPointFourCorners, so callers must not mix the two lists.
        Vector3 pFLT = GlobalObject.houseAnchor.transform.InverseTransformPoint(new Vector2(boxcollider.bounds.min.x,
            boxcollider.bounds.min.y));
        Vector2 v2LT = new Vector2(pFLT.x,pFLT.y);
        _pointList.Add(v2LT);//左下
        Vector3 pFLB = GlobalObject.houseAnchor.transform.InverseTransformPoint(new Vector2(boxcollider.bounds.min.x,
            boxcollider.bounds.max.y));
        Vector2 v2LB = new Vector2(pFLB.x, pFLB.y);
        _pointList.Add(v2LB);//左上
        Vector3 pFRT = GlobalObject.houseAnchor.transform.InverseTransformPoint(new Vector2(boxcollider.bounds.max.x,
           boxcollider.bounds.min.y));
        Vector2 v2RT = new Vector2(pFRT.x, pFRT.y);
        _pointList.Add(v2RT);//右下
        Vector3 pFRB = GlobalObject.houseAnchor.transform.InverseTransformPoint(new Vector2(boxcollider.bounds.max.x,
           boxcollider.bounds.max.y));
        Vector2 v2RB = new Vector2(pFRB.x, pFRB.y);
        _pointList.Add(v2RB);//右上

        return _pointList;
    }


    /// <summary>
    /// Removing the key before Add turns this into an overwrite, which avoids the exception Add
    /// throws on a duplicate key. The dictionary is created on first use.
    /// </summary>
    public static void setWallDisplayLength(string wallGUID, int displayWallLength)
    {
        shareMethods.AddDiagnosisLogStrMessage("setWallDisplayLength wallGUID = " + wallGUID + " displayWallLength  =" + displayWallLength);
        if (currentProgramData.displayWallLengthDic == null)
        {
            currentProgramData.displayWallLengthDic = new Dictionary<string, int>();
        }
        if(currentProgramData.displayWallLengthDic.ContainsKey(wallGUID))
        {
            currentProgramData.displayWallLengthDic.Remove(wallGUID);
        }
        currentProgramData.displayWallLengthDic.Add(wallGUID, displayWallLength);
    }

    /// <summary>
    /// Returns the stored length of a wall, adjusted or computed as needed. Returns 0 when the key
    /// is missing and no wall object or wall data can be found; in that case nothing is stored.
    /// </summary>
    public static int getWallDisplayLengt(string wallGUID)
    {
        shareMethods.AddDiagnosisLogStrMessage("getWallDisplayLengt start wallGUID = " + wallGUID);
        int displayLength = 0;
        if(currentProgramData.displayWallLengthDic != null && currentProgramData.displayWallLengthDic.ContainsKey(wallGUID))
        {
            displayLength = currentProgramData.displayWallLengthDic[wallGUID];
            // With a cached value, a live GaiaWall takes priority only once it isSetted, and then
            // its displayDistance replaces the cached number. In this branch the returned value is
            // not written back to the dictionary.
            GaiaDrawingEnginee.GaiaWall GW = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wallGUID);
            if (GW != null)
            {
                if(GW.isSetted)
                {
                    displayLength = GW.displayDistance;
                }
            }
            else
            {
                RoomWallDto wd = GetWallDataByGUID(wallGUID);
                if (wd != null)
                {
                    RoomPointDto st = null, en = null;
                    GetWallBeginAndEndPoint(wd, out st, out en);
                    if (st != null && en != null)
                    {
                        Vector2 v_st = new Vector2((float)st.x, (float)st.y);
                        Vector2 v_en = new Vector2((float)en.x, (float)en.y);
                        float distance = Vector2.Distance(v_st, v_en);
                        int t_displayLength = Mathf.CeilToInt(distance * furnitureScale);
                        // The cached length survives small differences and is replaced only when
                        // the fresh measurement differs by more than 10. For example, cached 3000
                        // against a measured 3015 returns 3015, while a measured 3008 returns
                        // 3000.
                        if (Mathf.Abs(displayLength - t_displayLength) > 10)//改动引起的位置变化
                        {
                            displayLength = t_displayLength;
                        }
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("getWallDisplayLengt 111");
        }
        else
        {
            // Without a cached value, the length is measured and stored. A GaiaWall is measured on
            // its X/Z plane, while wall data is measured on its x/y points. CeilToInt rounds up,
            // so a scaled distance of 3200.2 becomes 3201.
            GaiaDrawingEnginee.GaiaWall GW = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(wallGUID);
            if (GW != null)
            {
                Vector2 v_st = new Vector2(GW.StartingPoint.X, GW.StartingPoint.Z);
                Vector2 v_en = new Vector2(GW.EndingPoint.X, GW.EndingPoint.Z);
                float distance = Vector2.Distance(v_st, v_en);
                displayLength = Mathf.CeilToInt(distance * furnitureScale);
                setWallDisplayLength(wallGUID, displayLength);
            }
            else
            {
                RoomWallDto wd = GetWallDataByGUID(wallGUID);
                if (wd != null)
                {
                    RoomPointDto st = null, en = null;
                    GetWallBeginAndEndPoint(wd, out st, out en);
                    if (st != null && en != null)
                    {
                        Vector2 v_st = new Vector2((float)st.x, (float)st.y);
                        Vector2 v_en = new Vector2((float)en.x, (float)en.y);
                        float distance = Vector2.Distance(v_st, v_en);
                        displayLength = Mathf.CeilToInt(distance * furnitureScale);
                        setWallDisplayLength(wallGUID, displayLength);
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("getWallDisplayLengt 222");
        }
        shareMethods.AddDiagnosisLogStrMessage("getWallDisplayLengt end");
        return displayLength;
    }


    /// <summary>
    /// Looks up the object name in the shared length dictionary first, so once a value is stored it
    /// is returned without measuring again. Otherwise the branch depends on the current double-face
    /// attachment, or on the current wall mark when there is no attachment. The result is 0 when no
    /// branch measures anything.
    /// </summary>
    public static int getSetDoorMarkingLine(string ontapGobjName)
    {
        shareMethods.AddDiagnosisLogStrMessage("getSetDoorMarkingLine start");
        int displayLength = 0;

        if (currentProgramData.displayWallLengthDic != null && currentProgramData.displayWallLengthDic.ContainsKey(ontapGobjName))
        {
            displayLength = currentProgramData.displayWallLengthDic[ontapGobjName];
        }
        else
        {
            if(AccurateDrawCreateGObj.current.curDoubleFaceAttachment != null)
            {
                // A non-window attachment with no back wall is left unmeasured; 0 is returned and
                // nothing is stored.
                if(AccurateDrawCreateGObj.current.curDoubleFaceAttachment.Type != GaiaDrawingEnginee.Attachment.AttachmentType.Window && 
                    AccurateDrawCreateGObj.current.curDoubleFaceAttachment.AttachedWallBackGUID == null)
                {
                    //非窗户且没有背墙时不计算
                }
                else if(AccurateDrawCreateGObj.current.curDoubleFaceAttachment.Type == GaiaDrawingEnginee.Attachment.AttachmentType.Window || AccurateDrawCreateGObj.current.curDoubleFaceAttachment.Type == GaiaDrawingEnginee.Attachment.AttachmentType.Undefined || AccurateDrawCreateGObj.current.curDoubleFaceAttachment.Type == GaiaDrawingEnginee.Attachment.AttachmentType.Hole)
                {
                    shareMethods.AddDiagnosisLogStrMessage("getSetDoorMarkingLine 11");
                    GameObject RightPoint = GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.curTapObj, "rightpoint");
                    GameObject LeftPoint = GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.curTapObj, "leftpoint");
                    // Reassigning localPosition from a Vector2 keeps x and y but sets the local z
                    // of both markers to 0.
                    RightPoint.transform.localPosition = new Vector2(RightPoint.transform.localPosition.x, RightPoint.transform.localPosition.y);
                    LeftPoint.transform.localPosition = new Vector2(LeftPoint.transform.localPosition.x, LeftPoint.transform.localPosition.y);
                    Vector2 Left = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.InverseTransformPoint(LeftPoint.transform.position);
                    Vector2 Right = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.InverseTransformPoint(RightPoint.transform.position);
                    // For windows, undefined types and holes, the length runs from the face wall's
                    // start point to the right marker, measured in accurateDraw2DParent space.
                    GaiaDrawingEnginee.GaiaWall Basewall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(AccurateDrawCreateGObj.current.curDoubleFaceAttachment.AttachedWallFaceGUID);//基准墙
                    Vector2 v_st = new Vector2(Basewall.StartingPoint.ToVector3().x, Basewall.StartingPoint.ToVector3().z);
                    Vector2 v_en = new Vector2(Basewall.EndingPoint.ToVector3().x, Basewall.EndingPoint.ToVector3().z);
                    float distance = Vector2.Distance(v_st, Right);
                    displayLength = Mathf.CeilToInt(distance * furnitureScale);
                    setWallDisplayLength(ontapGobjName, displayLength);

                }
                else
                {
                    shareMethods.AddDiagnosisLogStrMessage("getSetDoorMarkingLine 22");
                    GameObject RightPoint = GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.curTapObj, "rightpoint");
                    GameObject LeftPoint = GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.curTapObj, "leftpoint");
                    // Both original marker positions are saved before the shift so they can be
                    // restored afterwards. LeftPointPos holds the right marker's position and goes
                    // back to the right marker, so the swapped names still restore each marker
                    // correctly.
                    Vector2 LeftPointPos = RightPoint.transform.localPosition;
                    Vector2 RightPointPos = LeftPoint.transform.localPosition;

                    // Both markers are moved down by the attachment width only long enough to read
                    // their positions. This measures on the back side of the wall.
                    RightPoint.transform.localPosition = new Vector2(RightPoint.transform.localPosition.x, RightPoint.transform.localPosition.y - AccurateDrawCreateGObj.current.curDoubleFaceAttachment.Specification.Width);
                    LeftPoint.transform.localPosition = new Vector2(LeftPoint.transform.localPosition.x, LeftPoint.transform.localPosition.y - AccurateDrawCreateGObj.current.curDoubleFaceAttachment.Specification.Width);

                    Vector2 Left = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.InverseTransformPoint(RightPoint.transform.position);
                    // Here Right is read from the shifted left marker, and that is the point used
                    // for the back-wall distance below.
                    Vector2 Right = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.InverseTransformPoint(LeftPoint.transform.position);

                    RightPoint.transform.localPosition = LeftPointPos;
                    LeftPoint.transform.localPosition = RightPointPos;
                    //双面吸附 获取背墙反方向validWallCoupleGUID   AttachedWallBackGUID   目的是为了可以吸附背墙  从而让标注线按照背墙的长度计算
                    GaiaDrawingEnginee.GaiaWall Basewall = null;
                    // Only a back wall GUID longer than five characters is measured and stored.
                    // Otherwise this branch returns 0 without storing anything.
                    if (AccurateDrawCreateGObj.current.curDoubleFaceAttachment.AttachedWallBackGUID != null && AccurateDrawCreateGObj.current.curDoubleFaceAttachment.AttachedWallBackGUID.Length > 5)
                    {
                        Basewall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(AccurateDrawCreateGObj.current.curDoubleFaceAttachment.AttachedWallBackGUID);
                        Vector2 v_st = new Vector2(Basewall.StartingPoint.ToVector3().x, Basewall.StartingPoint.ToVector3().z);
                        Vector2 v_en = new Vector2(Basewall.EndingPoint.ToVector3().x, Basewall.EndingPoint.ToVector3().z);
                        float distance = Vector2.Distance(v_st, Right);
                        displayLength = Mathf.CeilToInt(distance * furnitureScale);
                        setWallDisplayLength(ontapGobjName, displayLength);
                    }
                }
            }
            else
            {
                shareMethods.AddDiagnosisLogStrMessage("getSetDoorMarkingLine 33");
                GameObject RightPoint = GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.curTapObj, "rightpoint");
                // Without an attachment, the left marker is searched for under the name
                // "leftpointS" rather than "leftpoint".
                GameObject LeftPoint = GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.curTapObj, "leftpointS");
                RightPoint.transform.localPosition = new Vector2(RightPoint.transform.localPosition.x, RightPoint.transform.localPosition.y);
                LeftPoint.transform.localPosition = new Vector2(LeftPoint.transform.localPosition.x, LeftPoint.transform.localPosition.y);
                Vector2 Left = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.InverseTransformPoint(LeftPoint.transform.position);
                Vector2 Right = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.InverseTransformPoint(RightPoint.transform.position);
                GaiaDrawingEnginee.GaiaWall wall = null;
                if (AccurateDrawCreateGObj.current.curWallMark.Wall != null && AccurateDrawCreateGObj.current.curWallMark.Wall.GUID.Length > 5)
                {
                    wall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(AccurateDrawCreateGObj.current.curWallMark.Wall.GUID);
                    Vector2 v_st = new Vector2(wall.StartingPoint.ToVector3().x, wall.StartingPoint.ToVector3().z);
                    Vector2 v_en = new Vector2(wall.EndingPoint.ToVector3().x, wall.EndingPoint.ToVector3().z);
                    float distance = 0;
                    // The object name needs at least one '_'. Its second segment picks the
                    // measurement: "wall1" measures from the left marker to the wall start, and
                    // "wall2" from the right marker to the wall end. Any other segment stores and
                    // returns 0. For example, "mark_wall2" uses the wall end.
                    if (ontapGobjName.Split('_')[1] == "wall1")
                    {
                        distance = Vector2.Distance(Left, v_st);
                    }
                    else if(ontapGobjName.Split('_')[1] == "wall2")
                    {
                        distance = Vector2.Distance(Right, v_en);
                    }
                    displayLength = Mathf.CeilToInt(distance * furnitureScale);
                    setWallDisplayLength(ontapGobjName, displayLength);
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("getSetDoorMarkingLine end");
        return displayLength;
    }



    //层高
    public static float returnRoomHeight(RoomDto RoomDto)
    {
        //获取墙体高
        shareMethods.AddDiagnosisLogStrMessage("returnRoomHeight");
        // Solutions marked Old always use houseHeight. Otherwise a room with a nonzero RoomHeight
        // is used after dividing by 1000, so 2800 gives 2.8. A null room or a RoomHeight of 0
        // falls back to houseHeight.
        float hh = (float)currentProgramData.houseHeight;
        if (currentProgramData.ProviderVersion == (int)Enum_SolutionVersion.Old)
        {
            hh = (float)currentProgramData.houseHeight;
        }
        else if (RoomDto != null && RoomDto.RoomHeight != 0)
        {
            hh = RoomDto.RoomHeight / 1000f;
        }
        else
        {
            hh = (float)currentProgramData.houseHeight;
        }

        return hh;
    }



    /// <summary>
    /// For New solutions the colour goes to the object's UITexture, and the wall looked up by the
    /// object's name does not change the colour applied. Other versions tint the Renderer's
    /// material; reading .material gives this object its own material instance, so other objects
    /// sharing the material keep their colour.
    /// </summary>
    public static void Change2DWallGObjColor(GameObject _2DGObj, Color changeColor)
    {
        if(_2DGObj == null)
        {
            return;
        }
        shareMethods.AddDiagnosisLogStrMessage("Change2DWallGObjColor");
        if (currentProgramData.ProviderVersion == (int)Enum_SolutionVersion.New)
        {
            if (_2DGObj.GetComponent<UITexture>() != null)
            {
                GaiaDrawingEnginee.GaiaWall gw = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(_2DGObj.name);
                if (gw != null && !gw.isSetted && currentProgramData.ProviderType == (int)Enum_SolutionType.Technology)
                {
                    _2DGObj.GetComponent<UITexture>().color = changeColor;
                }
                else
                {
                    _2DGObj.GetComponent<UITexture>().color = changeColor;
                }
            }
        }
        else
        {
            if (_2DGObj.transform.GetComponent<Renderer>() != null && _2DGObj.transform.GetComponent<Renderer>().material != null)
            {
                _2DGObj.transform.GetComponent<Renderer>().material.color = changeColor;
            }
        }
    }

    

    //获取柜体上贴的板子
    public GameObject GetOnZhuZiMeshGObj(RoomProductDto _roomPro)
    {
        // Returns null if the product is null, its onZhuZiGUID has five characters or fewer, no 3D
        // object exists for that GUID, or the object has no children. Otherwise the named mesh is
        // searched for under the first child only.
        shareMethods.AddDiagnosisLogStrMessage("GetOnZhuZiMeshGObj");
        GameObject meshGobj = null;
        if (_roomPro != null)
        {
            if (_roomPro.onZhuZiGUID != null && _roomPro.onZhuZiGUID.Length > 5)
            {
                GameObject zhuziGObj = GetProduct3DGObj(_roomPro.onZhuZiGUID);
                if (zhuziGObj != null)
                {
                    if (zhuziGObj.transform.childCount > 0)
                    {
                        meshGobj = GetSubGameObjectBySubName(zhuziGObj.transform.GetChild(0).gameObject, _roomPro.onZhuZiMeshName);
                    }
                }
            }
        }
        return meshGobj;
    }


    //获取id下贴的 板子的mesh的顶点 四个点
    public List<Vector3> GetZhuZiMeshV3s(GameObject zhuZiMeshGObj)
    {
        // Requires a parent, a MeshFilter and at least four vertices. The object is detached for
        // the reading and then put back under the same parent. The first four vertices are
        // returned in world space in vertex order; reading mf.mesh gives this object its own copy
        // of the mesh.
        shareMethods.AddDiagnosisLogStrMessage("GetZhuZiMeshV3s");
        GameObject nextParent = zhuZiMeshGObj.transform.parent.gameObject;
        zhuZiMeshGObj.transform.parent = null;
        MeshFilter mf = zhuZiMeshGObj.GetComponent<MeshFilter>();
        Mesh tmesh = mf.mesh;
        List<Vector3> allV3s = new List<Vector3>();
        Vector3 v1 = zhuZiMeshGObj.transform.TransformPoint(tmesh.vertices[0]);
        Vector3 v2 = zhuZiMeshGObj.transform.TransformPoint(tmesh.vertices[1]);
        Vector3 v3 = zhuZiMeshGObj.transform.TransformPoint(tmesh.vertices[2]);
        Vector3 v4 = zhuZiMeshGObj.transform.TransformPoint(tmesh.vertices[3]);
        allV3s.Add(v1);
        allV3s.Add(v2);
        allV3s.Add(v3);
        allV3s.Add(v4);
        zhuZiMeshGObj.transform.parent = nextParent.transform;
        return allV3s;
    }

    /// <summary>
    /// 扩展顶点数
    /// </summary>
    /// <param name="curV3s"></param>
    /// <param name="kuoZhanNum"></param>
    /// <returns></returns>
    public List<Vector3> kuoZhanV3(List<Vector3> curV3s, int kuoZhanNum)
    {
        shareMethods.AddDiagnosisLogStrMessage("kuoZhanV3");
        // The whole result comes from CadDrawHelp.KuozhanDuoBianXing, built with a null first
        // argument and kuoZhanNum. The point list is passed through unchanged.
        GaiaDrawingEnginee.CadDrawHelp CadDrawHelpA = new GaiaDrawingEnginee.CadDrawHelp(null, kuoZhanNum);
        List<Vector3> newV3s = CadDrawHelpA.KuozhanDuoBianXing(curV3s);
        return newV3s;
    }
    /// <summary>
    /// 看柜子能不能放在特定墙体上
    /// </summary>
    /// <param name="wallDto"></param>
    /// <param name="guiZaoNiShangPin"></param>
    /// <returns></returns>
    public bool checkGuiZaoNiShangPinPuMan(RoomWallDto wallDto, RoomProductDto guiZaoNiShangPin)
    {
        // Returns true only when the product's realSize width is within 50 of the wall face width,
        // and its height is within 50 of either the usable wall height or the full house height.
        // Both are compared in thousandths after rounding up.
        shareMethods.AddLogStrMessage("checkGuiZaoNiShangPinPuMan 111");
        bool cando = false;
        if(wallDto == null || guiZaoNiShangPin == null)
        {
            return cando;
        }
        // Any angle whose remainder by 360 is positive is rejected, so 90 fails while 0 and 360
        // pass. C# remainder keeps the dividend's sign, so -90 gives -90 and is not rejected here.
        if (guiZaoNiShangPin.GuiZaoNiAngel % 360 > 0) //有旋转角时不判定
        {
            return cando;
        }
        shareMethods.AddLogStrMessage("checkGuiZaoNiShangPinPuMan 22");
        GameObject gobj = GetWall3DGObj(wallDto);
        RoomDto SD_Room = null;
        RoomDto ED_Room = null;
        Get2DWallMeshInRoom(wallDto, out SD_Room, out ED_Room);
        float wallWidth = 0;
        float height = (float)currentProgramData.houseHeight;
        Vector3 wallMiddleV3 = Vector3.zero;
        float meshYuanDianYCha = 0;
        // The wall face is chosen by which side's room matches the product's room: the start-side
        // room uses WallMesh_A and the end-side room uses WallMesh_B. If neither matches, the
        // width stays 0 and the height stays the full house height.
        if(SD_Room != null && SD_Room.gUID == guiZaoNiShangPin.RoomDtoGuid)
        {
            shareMethods.AddLogStrMessage("checkGuiZaoNiShangPinPuMan AA");
            GameObject WallMesh_A = GetSubGameObjectBySubName(gobj, "WallMesh_A");
            if (WallMesh_A == null)
            {
                return cando;
            }
            MeshFilter mf = WallMesh_A.GetComponent<MeshFilter>();
            Vector3 tL = mf.mesh.vertices[2];
            Vector3 tR = mf.mesh.vertices[3];
            // The face width is the distance between mesh vertices 2 and 3 in the mesh's own local
            // units.
            wallWidth = Vector3.Distance(tL, tR);
            Vector2 centerPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(new Vector2(tL.x, tL.z), new Vector2(tR.x, tR.z));//获取墙厚 中点（房间辅助线预延伸时 按照这两个顶点计算）
            wallMiddleV3 = new Vector3(centerPoint.x, 0, centerPoint.y);
            //------------------------------判断下面高------------
            if (wallDto.WallMeshATiJiaoXianID != null)
            {
                int TJ = 0;
                if (int.TryParse(wallDto.WallMeshATiJiaoXianID, out TJ))
                {
                    if (TJ != 0)
                    {
                        height -= wallDto.WallMeshATiJiaoXianHeight / exceptNum;
                        meshYuanDianYCha = wallDto.WallMeshATiJiaoXianHeight / exceptNum;
                    }
                }
            }
            if (wallDto.WallMeshADingXianID != null)
            {
                int DX = 0;
                if (int.TryParse(wallDto.WallMeshADingXianID, out DX))
                {
                    if (DX != 0)
                    {
                        height -= wallDto.WallMeshADingXianHeight / exceptNum;
                    }
                }
            }
        }
        else if(ED_Room != null && ED_Room.gUID == guiZaoNiShangPin.RoomDtoGuid)
        {
            shareMethods.AddLogStrMessage("checkGuiZaoNiShangPinPuMan BB");
            GameObject WallMesh_B = GetSubGameObjectBySubName(gobj, "WallMesh_B");
            if (WallMesh_B == null)
            {
                return cando;
            }
            MeshFilter mf = WallMesh_B.GetComponent<MeshFilter>();
            Vector3 tL = mf.mesh.vertices[2];
            Vector3 tR = mf.mesh.vertices[3];
            wallWidth = Vector3.Distance(tL, tR);
            Vector2 centerPoint = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(new Vector2(tL.x, tL.z), new Vector2(tR.x, tR.z));//获取墙厚 中点（房间辅助线预延伸时 按照这两个顶点计算）
            wallMiddleV3 = new Vector3(centerPoint.x, 0, centerPoint.y);
            // -----------------下面高---------------
            if (wallDto.WallMeshBTiJiaoXianID != null)
            {
                int TJ = 0;
                if (int.TryParse(wallDto.WallMeshBTiJiaoXianID, out TJ))
                {
                    if (TJ != 0)
                    {
                        height -= wallDto.WallMeshBTiJiaoXianHeight / exceptNum;
                        meshYuanDianYCha = wallDto.WallMeshBTiJiaoXianHeight / exceptNum;
                    }
                }
            }
            if (wallDto.WallMeshBDingXianID != null)
            {
                int DX = 0;
                if (int.TryParse(wallDto.WallMeshBDingXianID, out DX))
                {
                    if (DX != 0)
                    {
                        height -= wallDto.WallMeshBDingXianHeight / exceptNum;
                    }
                }
            }
        }

        shareMethods.AddLogStrMessage("checkGuiZaoNiShangPinPuMan 33");
        // For example, a width of 2.98 becomes 2980 and a height of 2.4 becomes 2400. A realSize
        // of "3000_600_2400" then matches, since its differences are 20 and 0.
        int wallWidthInt = (int)Mathf.Ceil(wallWidth*1000);
        int heightInt = (int)Mathf.Ceil(height*1000);
        int heightAllInt = (int)Mathf.Ceil((float)currentProgramData.houseHeight * 1000);
        // realSize must have at least three '_' parts, with parts 0 and 2 numeric, or int.Parse
        // throws. Part 1 is not checked.
        string[] realSizeArr = guiZaoNiShangPin.realSize.Split('_');
        if(Mathf.Abs(int.Parse(realSizeArr[0]) - wallWidthInt) < 50)
        {
            if (Mathf.Abs(int.Parse(realSizeArr[2]) - heightInt) < 50 || Mathf.Abs(int.Parse(realSizeArr[2]) - heightAllInt) < 50)
            {
                cando = true;
            }
        }


        shareMethods.AddLogStrMessage("checkGuiZaoNiShangPinPuMan 44");
        return cando;
    }
    /// <summary>
    /// 以墙体为单位 底柜上柜梯柜层级排序
    /// </summary>
    /// <param name="wallGUID"></param>
    public void setGuiZaoNiLayerByWallGUID(string wallGUID)
    {
        // Only non-deleted products of categories 22270 and 22260 take part. Their wallGUID must
        // equal the argument exactly; GUIDs of five characters or fewer do nothing. Afterwards the
        // layers run from 1 to n in ascending order of their old values.
        shareMethods.AddDiagnosisLogStrMessage("setGuiZaoNiLayerByWallGUID");
        if (wallGUID != null && wallGUID.Length > 5)
        {
            List<RoomProductDto> sortGuiZaoNis = new List<RoomProductDto>();
            foreach (RoomProductDto roomPro in currentProgramData.RoomProductDtoList)
            {
                if(roomPro == null || roomPro.DeleteStatus == 1)
                {
                    continue;
                }
                if (roomPro.categoryID == 22270 || roomPro.categoryID == 22260 )
                {
                    if (roomPro.wallGUID == wallGUID)
                    {
                        // Writing 1000000 into the product itself makes unlayered items sort after
                        // all layered ones. The value is overwritten by the renumbering below.
                        if(roomPro.GuiZaoNiLayer == 0)
                        {
                            roomPro.GuiZaoNiLayer = 1000000;
                        }
                        sortGuiZaoNis.Add(roomPro);
                    }
                }
            }
            // Insertion-style sort: each item moves forward while it is smaller than the items
            // before it. Equal layers are never swapped, so their original list order is kept.
            for (int i = 1; i < sortGuiZaoNis.Count; i++)
            {
                int index = i - 1;
                int insertIndex = i;
                while (index >= 0)
                {
                    if (sortGuiZaoNis[insertIndex].GuiZaoNiLayer < sortGuiZaoNis[index].GuiZaoNiLayer)
                    {
                        ChangeRoomProductValue(sortGuiZaoNis, insertIndex, index);
                        insertIndex = index;
                    }
                    index--;
                }
            }

            // For example, layers 5, 0 and 2 become 5, 1000000 and 2, then sort to 2, 5 and
            // 1000000, and are renumbered 1, 2 and 3.
            for (int i = 0; i < sortGuiZaoNis.Count; i++)
            {
                RoomProductDto dto = sortGuiZaoNis[i];
                dto.GuiZaoNiLayer = i + 1;
            }
            // Positions are recomputed only after the renumbering, so they follow the new layers.
            setGuiZaoNiLocalPositionByWallGUID(wallGUID);
        }
    }
    /// <summary>
    /// Swaps two entries of the list in place; both indices must be valid.
    /// </summary>
    private void ChangeRoomProductValue(List<RoomProductDto> list, int A, int B)
    {
        shareMethods.AddDiagnosisLogStrMessage("ChangeRoomProductValue");
        RoomProductDto C = list[A];
        list[A] = list[B];
        list[B] = C;
    }
}
