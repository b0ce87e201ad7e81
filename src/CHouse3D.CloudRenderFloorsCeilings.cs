/*
 * Converts a room's border strips (BoDaXian), floor and ceiling textures and user custom images
 * into CloudRenderResult DTOs, and also builds a new border polygon one click at a time. The
 * export methods read geometry from GameObjects under GlobalObject.boDaXianParent, found by GUID
 * name, and resolve texture ids through CSencesController. Custom images laid as PingPu or ZhengPu
 * overwrite the floor, ceiling or border texture fields. JuZhong images go through
 * AddCustomImageToCloud, which appends to cloudRender.CustomizedImages. CreateBoDaXianDto shares
 * the boDaXianPointList and boDaXianWallList fields with the rest of the class; each call adds a
 * snapped point with preview objects, or closes the polygon into a BoDaXianDto stored on the
 * clicked room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// 设置 波打线房间 数据
    /// </summary>
    /// <param name="cloudRender"></param>
    /// <param name="_room"></param>
    void SetCloudRenderResultBoDaXianData(CloudRenderResult cloudRender, RoomDto _room)
    {
        // A null room returns at once, leaving cloudRender.BoDaXians as it was; it is not even
        // reset to an empty list.
        if (_room == null)
            return;
        ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultBoDaXianData start ");
        // The list is replaced on every call, so any border entries already on cloudRender are
        // discarded before this room's borders are added.
        cloudRender.BoDaXians = new List<CloudRenderBoDaXianDto>();
        foreach (BoDaXianDto item in _room.BoDaXianList)
        {
            // Only borders not marked deleted (DeleteStatus 1) whose RoomGUID equals this room's
            // GUID are exported.
            if (item != null && item.DeleteStatus != 1 && item.RoomGUID == _room.gUID)
            {
                // Any NaN coordinate found below sets this to false. The border is still fully
                // processed but is not appended at the end.
                bool isCanSave = true;
                CloudRenderBoDaXianDto _cloudRenderBoDaXian = new CloudRenderBoDaXianDto();

                _cloudRenderBoDaXian.Lines = new List<CloudRenderBoDaXianLineDto>();
                // Each wall segment of the border becomes one line, whose points are the local
                // mesh vertices of the scene object named by the wall GUID.
                foreach (var jtem in item.BoDaXianWalls)
                {
                    if (jtem != null && jtem.DeleteStatus != 1)
                    {
                        CloudRenderBoDaXianLineDto _cloudRenderBoDaXianLine = new CloudRenderBoDaXianLineDto();
                        _cloudRenderBoDaXianLine.Points = new List<CloudRenderPointDto>();

                        GameObject srcObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, jtem.GUID);
                        // A wall with no scene object or no MeshFilter is skipped, so Lines can
                        // hold fewer entries than BoDaXianWalls.
                        if (srcObj == null || srcObj.GetComponent<MeshFilter>() == null)
                            continue;
                        MeshFilter srcMesh = srcObj.GetComponent<MeshFilter>();
                        foreach (var ktem in srcMesh.mesh.vertices)
                        {
                            CloudRenderPointDto _p = new CloudRenderPointDto();
                            // Unity x maps to X and Unity z to Y on the plan. Z is the object's
                            // local y rather than the vertex y, so every point of one line shares
                            // the same height.
                            _p.X = ktem.x;
                            _p.Y = ktem.z;
                            _p.Z = srcObj.transform.localPosition.y;
                            if (double.IsNaN(_p.X) || double.IsNaN(_p.Y) || double.IsNaN(_p.Z))
                            {
                                isCanSave = false;
                            }
                            _cloudRenderBoDaXianLine.Points.Add(_p);
                        }
                        // Both end points are looked up inside this border. If either is missing,
                        // the line is dropped even though its vertices were already collected.
                        BoDaXianPointDto beginPointDto = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(jtem.BeginPointGUID, item);
                        BoDaXianPointDto endPointDto = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(jtem.EndPointGUID, item);
                        if (beginPointDto == null || endPointDto == null)
                            continue;
                        // Stored point coordinates are divided by ShareMethods.exceptNum before
                        // measuring. For example, with exceptNum = 100, points (0,0) and (300,400)
                        // become (0,0) and (3,4), giving Length 5.
                        Vector2 beginP = new Vector2((float)beginPointDto.X / ShareMethods.exceptNum, (float)beginPointDto.Y / ShareMethods.exceptNum);
                        Vector2 endP = new Vector2((float)endPointDto.X / ShareMethods.exceptNum, (float)endPointDto.Y / ShareMethods.exceptNum);
                        _cloudRenderBoDaXianLine.Length = Vector2.Distance(beginP, endP);
                        // The border Width is divided by both exceptNum and furnitureScale, the
                        // same factor CreateBoDaXianDto uses to scale its corner markers.
                        _cloudRenderBoDaXianLine.Width = item.Width / ShareMethods.exceptNum / ShareMethods.furnitureScale;

                        _cloudRenderBoDaXian.Lines.Add(_cloudRenderBoDaXianLine);
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultBoDaXianData 2 ");

                // The strip texture id is set only when BoDaXianTex exists; otherwise TextureID
                // keeps the DTO's default.
                if (item.BoDaXianTex != null)
                {
                    _cloudRenderBoDaXian.TextureID = CSencesController.Instance.fnGetTextureIDByProductID(item.BoDaXianTex.ProductID);
                }

                // A border with no points leaves the loop here, so it is never added to
                // cloudRender.BoDaXians, even if lines were collected.
                if (item.BoDaXianPoints == null || item.BoDaXianPoints.Count == 0)
                    continue;
                _cloudRenderBoDaXian.ZhuanJiaos = new List<CloudRenderBoDaXianZhuanJiaoDto>();
                _cloudRenderBoDaXian.FloorPoints = new List<CloudRenderPointDto>();
                // The bounding box is seeded from the first point and tracked in stored units,
                // unlike FloorPoints, which are divided by exceptNum.
                float minX = (float)item.BoDaXianPoints[0].X;
                float minY = (float)item.BoDaXianPoints[0].Y;
                float maxX = (float)item.BoDaXianPoints[0].X;
                float maxY = (float)item.BoDaXianPoints[0].Y;
                // The border's own scene object supplies the height (local y) for every floor
                // point.
                GameObject bds = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, item.GUID);
                foreach (BoDaXianPointDto jtem in item.BoDaXianPoints)
                {
                    if (jtem == null)
                        continue;
                    // Each corner point that has a scene object yields a ZhuanJiaos entry from its
                    // local transform: position as x, z, y, scale as x and z, and yaw as Angle.
                    GameObject src = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, jtem.GUID);
                    if (src != null)
                    {
                        CloudRenderBoDaXianZhuanJiaoDto _zhuanjiao = new CloudRenderBoDaXianZhuanJiaoDto();
                        _zhuanjiao.CenterPoint = new CloudRenderPointDto();
                        _zhuanjiao.CenterPoint.X = src.transform.localPosition.x;
                        _zhuanjiao.CenterPoint.Y = src.transform.localPosition.z;
                        _zhuanjiao.CenterPoint.Z = src.transform.localPosition.y;
                        _zhuanjiao.ScaleX = src.transform.localScale.x;
                        _zhuanjiao.ScaleY = src.transform.localScale.z;
                        _zhuanjiao.Angle = src.transform.localEulerAngles.y;
                        _cloudRenderBoDaXian.ZhuanJiaos.Add(_zhuanjiao);
                    }
                    // A floor point is added for every non-null point, with or without a scene
                    // object, so FloorPoints can outnumber ZhuanJiaos.
                    CloudRenderPointDto _fp = new CloudRenderPointDto();
                    _fp.X = jtem.X / ShareMethods.exceptNum;
                    _fp.Y = jtem.Y / ShareMethods.exceptNum;
                    _fp.Z = bds.transform.localPosition.y;
                    _cloudRenderBoDaXian.FloorPoints.Add(_fp);
                    if (minX > jtem.X)
                    {
                        minX = (float)jtem.X;
                    }
                    if (minY > jtem.Y)
                    {
                        minY = (float)jtem.Y;
                    }
                    if (maxX < jtem.X)
                    {
                        maxX = (float)jtem.X;
                    }
                    if (maxY < jtem.Y)
                    {
                        maxY = (float)jtem.Y;
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultBoDaXianData ");

                // The extents are the bounding box in stored units. For example, points (0,0),
                // (3000,0), (3000,2000) and (0,2000) give FloorLength 3000 and FloorWidth 2000.
                _cloudRenderBoDaXian.FloorLength = maxX - minX;
                _cloudRenderBoDaXian.FloorWidth = maxY - minY;

                // A non-empty FloorTex product id picks the inner texture directly; otherwise the
                // default floor texture for this border is used. Both branches take size, rotation
                // and UV offsets from FloorTex through GetTexDtoData.
                if (item.FloorTex != null && item.FloorTex.ProductID != null && item.FloorTex.ProductID.Length > 0)
                {
                    _cloudRenderBoDaXian.InnerProductTextureID = CSencesController.Instance.fnGetTextureIDByProductID(item.FloorTex.ProductID);
                    double tempTexLength = 0, tempTexWidth = 0, texRotate = 0, texXOffset = 0, texYOffset = 0;
                    GetTexDtoData(item.FloorTex, out tempTexLength, out tempTexWidth, out texRotate, out texXOffset, out texYOffset);
                    _cloudRenderBoDaXian.FloorTextureLength = tempTexLength;
                    _cloudRenderBoDaXian.FloorTextureWidth = tempTexWidth;
                    _cloudRenderBoDaXian.FloorUVRotate = texRotate;
                    _cloudRenderBoDaXian.FloorUVX = texXOffset;
                    _cloudRenderBoDaXian.FloorUVY = texYOffset;
                }
                else
                {
                    _cloudRenderBoDaXian.InnerProductTextureID = ChangeFloorMaterial.getDefaultFloorTextureID(item);
                    double tempTexLength = 0, tempTexWidth = 0, texRotate = 0, texXOffset = 0, texYOffset = 0;
                    GetTexDtoData(item.FloorTex, out tempTexLength, out tempTexWidth, out texRotate, out texXOffset, out texYOffset);
                    _cloudRenderBoDaXian.FloorTextureLength = tempTexLength;
                    _cloudRenderBoDaXian.FloorTextureWidth = tempTexWidth;
                    _cloudRenderBoDaXian.FloorUVRotate = texRotate;
                    _cloudRenderBoDaXian.FloorUVX = texXOffset;
                    _cloudRenderBoDaXian.FloorUVY = texYOffset;
                }
                ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultBoDaXianData ");

                // Scans every house custom image that is not State 1 for one in category
                // "bodaxianfenqu" whose WallGUID contains this border's GUID, compared
                // case-insensitively as a substring.
                foreach (var ktem in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (ktem != null && ktem.State != 1)
                    {
                        if (ktem.BelongCategory.ToLower() == "bodaxianfenqu" && ktem.WallGUID.ToLower().Contains(item.GUID.ToLower()))
                        {
                            // JuZhong images are exported as separate custom images and leave the
                            // border texture alone.
                            if (ktem.ShowType == CustomImageType.JuZhong)
                            {
                                AddCustomImageToCloud(cloudRender, ktem);
                            }
                            else
                            {
                                // Other show types replace the inner product texture: its id is
                                // zeroed, the custom image id and size are set, and ImageType
                                // becomes 1 for PingPu or 0 for ZhengPu. If several images match,
                                // the last one wins.
                                _cloudRenderBoDaXian.InnerProductTextureID = 0;
                                UserCustomImage _u = CSencesController.Instance.fnGetUserCustomImageLocal(ktem.ImageGUID);
                                _cloudRenderBoDaXian.InnerCustomizedImageID = int.Parse(_u.ID);
                                _cloudRenderBoDaXian.FloorTextureLength = ktem.Width;
                                _cloudRenderBoDaXian.FloorTextureWidth = ktem.Height;
                                switch (ktem.ShowType)
                                {
                                    case CustomImageType.PingPu:
                                        _cloudRenderBoDaXian.ImageType = 1;
                                        break;
                                    case CustomImageType.ZhengPu:
                                        _cloudRenderBoDaXian.ImageType = 0;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultBoDaXianData");
                // This is the only place a border is added, and it is skipped if any wall vertex
                // produced a NaN.
                if (isCanSave)
                    cloudRender.BoDaXians.Add(_cloudRenderBoDaXian);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("SetCloudRenderResultBoDaXianDataend");
    }
    /// <summary>
    /// 设置 顶板 地板 贴图ID
    /// </summary>
    /// <param name="cloudRender"></param>
    /// <param name="_room"></param>
    void SetCloudRenderResultCeilAndFloorData(CloudRenderResult cloudRender, RoomDto _room)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCeilAndFloorData start");
        // The ceiling id is reset to 0 first. It is set only when ceilingTextureID parses to a
        // positive number; a non-numeric id makes long.Parse throw.
        cloudRender.CeilingTextureID = 0;
        if (_room.ceilingTextureID != null && _room.ceilingTextureID.Length > 0 && (long.Parse(_room.ceilingTextureID)) > 0)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCeilAndFloorData 1");
            cloudRender.CeilingTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_room.ceilingTextureID);
            // The size defaults to 16 by 16 and is replaced by CeilingTex's size, truncated to
            // int, when CeilingTex exists. The ceiling carries no rotation or offsets, unlike the
            // floor.
            cloudRender.CeilingTextureWidth = 16f;
            cloudRender.CeilingTextureHeight = 16f;
            if (_room.CeilingTex != null)
            {
                double tempTexLength = 0, tempTexWidth = 0, texRotate = 0, texXOffset = 0, texYOffset = 0;
                GetTexDtoData(_room.CeilingTex, out tempTexLength, out tempTexWidth, out texRotate, out texXOffset, out texYOffset);
                cloudRender.CeilingTextureWidth = (int)tempTexLength;
                cloudRender.CeilingTextureHeight = (int)tempTexWidth;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCeilAndFloorData 2");
        // A positive floor id resolves to a product texture. An empty, zero or negative id falls
        // back to the room's default floor texture. In both cases FloorTex, if present, supplies
        // the int-truncated size, rotation and offsets.
        cloudRender.FloorTextureID = longZeroNum;
        if (!string.IsNullOrEmpty(_room.floorTextureID) && (long.Parse(_room.floorTextureID)) > 0)
        {
            cloudRender.FloorTextureID = CSencesController.Instance.fnGetTextureIDByProductID(_room.floorTextureID);
            if (_room.FloorTex != null)
            {
                double tempTexLength = 0, tempTexWidth = 0, texRotate = 0, texXOffset = 0, texYOffset = 0;
                GetTexDtoData(_room.FloorTex, out tempTexLength, out tempTexWidth, out texRotate, out texXOffset, out texYOffset);
                cloudRender.FloorTextureWidth = (int)tempTexLength;
                cloudRender.FloorTextureHeight = (int)tempTexWidth;
                cloudRender.FloorTextureRotate = texRotate;
                cloudRender.FloorTextureXOffset = texXOffset;
                cloudRender.FloorTextureYOffset = texYOffset;
            }
        }
        else
        {
            cloudRender.FloorTextureID = ChangeFloorMaterial.getDefaultFloorTextureID(_room);
            if (_room.FloorTex != null)
            {
                double tempTexLength = 0, tempTexWidth = 0, texRotate = 0, texXOffset = 0, texYOffset = 0;
                GetTexDtoData(_room.FloorTex, out tempTexLength, out tempTexWidth, out texRotate, out texXOffset, out texYOffset);
                cloudRender.FloorTextureWidth = (int)tempTexLength;
                cloudRender.FloorTextureHeight = (int)tempTexWidth;
                cloudRender.FloorTextureRotate = texRotate;
                cloudRender.FloorTextureXOffset = texXOffset;
                cloudRender.FloorTextureYOffset = texYOffset;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCeilAndFloorData 3");
        // The same custom-image pass as for borders, but matching category "floor" or "celling"
        // against the room GUID.
        foreach (var ktem in ShareMethods.currentProgramData.HouseUsedCustomImage)
        {
            if (ktem != null && ktem.State != 1)
            {
                if (ktem.BelongCategory.ToLower() == "floor" && ktem.WallGUID.ToLower().Contains(_room.gUID.ToLower()))
                {
                    if (ktem.ShowType == CustomImageType.JuZhong)
                    {
                        AddCustomImageToCloud(cloudRender, ktem);
                    }
                    else
                    {
                        // A tiled floor image zeroes FloorTextureID and substitutes the custom
                        // image id and size. The display type is 1 for PingPu and 0 for ZhengPu;
                        // if several images match, the last one wins.
                        cloudRender.FloorTextureID = longZeroNum;
                        UserCustomImage _u = CSencesController.Instance.fnGetUserCustomImageLocal(ktem.ImageGUID);
                        cloudRender.FloorTextureCustomizedImageID = long.Parse(_u.ID);
                        cloudRender.FloorTextureWidth = (int)ktem.Width;
                        cloudRender.FloorTextureHeight = (int)ktem.Height;
                        switch (ktem.ShowType)
                        {
                            case CustomImageType.PingPu:
                                cloudRender.FloorCustomImageDisplayType = 1;
                                break;
                            case CustomImageType.ZhengPu:
                                cloudRender.FloorCustomImageDisplayType = 0;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if (ktem.BelongCategory.ToLower() == "celling" && ktem.WallGUID.ToLower().Contains(_room.gUID.ToLower()))
                {
                    if (ktem.ShowType == CustomImageType.JuZhong)
                    {
                        AddCustomImageToCloud(cloudRender, ktem);
                    }
                    else
                    {
                        // Same substitution for the ceiling, except that Width and Height are
                        // assigned without an int cast.
                        cloudRender.CeilingTextureID = longZeroNum;
                        UserCustomImage _u = CSencesController.Instance.fnGetUserCustomImageLocal(ktem.ImageGUID);
                        cloudRender.CeilingTextureCustomizedImageID = (long.Parse(_u.ID));
                        cloudRender.CeilingTextureWidth = ktem.Width;
                        cloudRender.CeilingTextureHeight = ktem.Height;
                        switch (ktem.ShowType)
                        {
                            case CustomImageType.PingPu:
                                cloudRender.CeilingCustomizedImageDisplayType = 1;
                                break;
                            case CustomImageType.ZhengPu:
                                cloudRender.CeilingCustomizedImageDisplayType = 0;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCloudRenderResultCeilAndFloorData end");
    }
    /// <summary>
    /// 添加自定义图片到cloudRender
    /// </summary>
    /// <param name="cloudRender"></param>
    /// <param name="_cusImg"></param>
    void AddCustomImageToCloud(CloudRenderResult cloudRender, HouseUsedCustomImage _cusImg)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCustomImageToCloud start");

        // Stays false unless the image object's mesh has at least four vertices. Without that, the
        // DTO is built but never appended.
        bool isCanSave = false;

        CloudRenderCustomImageDto _cloudCus = new CloudRenderCustomImageDto();
        // The image object is found by its GUID name anywhere in the scene. It is detached from
        // its parent so that the local position and rotation read below equal world values; the
        // parent is restored at the end.
        var gObj = GameObject.Find(_cusImg.gUID);
        GameObject gObjParent = null;
        if (gObj != null && gObj.transform.parent != null)
        {
            gObjParent = gObj.transform.parent.gameObject;
            gObj.transform.parent = null;
        }
        UserCustomImage _u = CSencesController.Instance.fnGetUserCustomImageLocal(_cusImg.ImageGUID);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCustomImageToCloud 1");
        // Only images whose user image ID is non-null and non-zero are exported; a non-numeric ID
        // throws in long.Parse.
        if (_u.ID != null && long.Parse(_u.ID) != 0)
        {
            _cloudCus.CustomizedImageID = long.Parse(_u.ID);
            _cloudCus.Length = _cusImg.Width;
            _cloudCus.Height = _cusImg.Height;
            if (gObj != null)
            {
                _cloudCus.points = new List<CloudRenderPointDto>();
                MeshFilter mf = gObj.GetComponent<MeshFilter>();
                if (mf.mesh.vertices.Length >= 4)
                {
                    isCanSave = true;
                    // The first four mesh vertices are copied in mesh-local space, mapping x to X,
                    // z to Y and y to Z.
                    for (int i = 0; i < 4; i++)
                    {
                        Vector3 vertex = mf.mesh.vertices[i];
                        CloudRenderPointDto _point = new CloudRenderPointDto();
                        _point.X = vertex.x;
                        _point.Y = vertex.z;
                        _point.Z = vertex.y;
                        _cloudCus.points.Add(_point);
                    }
                }
                // The position keeps Unity's axis order, with Y as height, unlike the vertex
                // points above. Because the object is detached at this point, these local values
                // are world values.
                _cloudCus.Point = new CloudRenderPointDto();
                _cloudCus.Point.X = gObj.transform.localPosition.x;
                _cloudCus.Point.Y = gObj.transform.localPosition.y;
                _cloudCus.Point.Z = gObj.transform.localPosition.z;
                _cloudCus.RotateAngle = new CloudRenderRotateAngle();
                _cloudCus.RotateAngle.X = gObj.transform.localRotation.eulerAngles.x;
                _cloudCus.RotateAngle.Y = gObj.transform.localRotation.eulerAngles.y;
                _cloudCus.RotateAngle.Z = gObj.transform.localRotation.eulerAngles.z;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCustomImageToCloud 2");
            // UVRotate is 1 when WallMeshName contains "b" (case-insensitive) and -1 otherwise.
            // ShowType is always 2 for these images.
            if (_cusImg.WallMeshName.ToLower().Contains("b"))
            {
                _cloudCus.UVRotate = 1;
            }
            else
            {
                _cloudCus.UVRotate = -1;
            }
            _cloudCus.ShowType = 2;
            // The list is created on demand, so callers may pass a CloudRenderResult whose
            // CustomizedImages is still null.
            if (cloudRender.CustomizedImages == null)
            {
                cloudRender.CustomizedImages = new List<CloudRenderCustomImageDto>();
            }
            if (isCanSave)
            {
                cloudRender.CustomizedImages.Add(_cloudCus);
            }
        }

        // gObjParent is non-null only if the object was detached above, so this puts it back under
        // its original parent after all transform reads.
        if (gObjParent != null)
        {
            gObj.transform.parent = gObjParent.transform;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AddCustomImageToCloud end");
    }
    public void GetModelMeshCountList(string str)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetModelMeshCountList");
        // Only the exact string "show" switches debug mode on; any other value leaves the flag
        // unchanged and never turns it off.
        if (str == "show")
        {
            ShareMethods.shareMethods.isDebugModel = true;
        }
    }
    public void ShowModelMeshList()
    {
    }
    /// <summary>
    /// 创建波打线DTo
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="isUI"></param>
    void CreateBoDaXianDto(Vector3 vec, bool isUI)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto start");
        // The click's x and z give the plan position; they may be snapped below before becoming
        // the new point.
        float retX = vec.x;
        float retY = vec.z;
        if (boDaXianPointList.Count > 0)
        {
            // If the direction from the last point is within 20 degrees of vertical (90/270), X is
            // locked to the last X. If it is within 20 degrees of horizontal (0/180), Y is locked.
            // In both cases the full distance is kept along the locked axis. For example, last
            // (0,0) and click (5,100) give X 0 and a Y offset of magnitude about 100.1.
            float angleData = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 1].X, (float)boDaXianPointList[boDaXianPointList.Count - 1].Y), new Vector2(vec.x, vec.z));
            float distanceD = Vector2.Distance(new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 1].X, (float)boDaXianPointList[boDaXianPointList.Count - 1].Y), new Vector2(vec.x, vec.z));
            if (Mathf.Abs(angleData - 270) < 20 || Mathf.Abs(angleData - 90) < 20)
            {
                retY = (float)boDaXianPointList[boDaXianPointList.Count - 1].Y - distanceD * Mathf.Sin(Mathf.Deg2Rad * angleData);
                retX = (float)boDaXianPointList[boDaXianPointList.Count - 1].X;
            }
            else if (Mathf.Abs(angleData) < 20 || Mathf.Abs(angleData - 180) < 20)
            {
                retX = (float)boDaXianPointList[boDaXianPointList.Count - 1].X - distanceD * Mathf.Cos(Mathf.Deg2Rad * angleData);
                retY = (float)boDaXianPointList[boDaXianPointList.Count - 1].Y;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto 1");
        // num is near zero when the new point lies on the previous segment between its ends. For
        // example, last (0,0), large (100,0) and next (50,0) give 100-50-50 = 0 and are rejected,
        // while next (150,0) gives -100 and is allowed.
        if (boDaXianPointList.Count > 1)
        {
            Vector2 next = new Vector2(retX, retY);
            Vector2 last = new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 2].X, (float)boDaXianPointList[boDaXianPointList.Count - 2].Y);
            Vector2 large = new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 1].X, (float)boDaXianPointList[boDaXianPointList.Count - 1].Y);
            float num = Vector2.Distance(last, large) - Vector2.Distance(last, next) - Vector2.Distance(next, large);
            if (Mathf.Abs(num) < 5)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("此处无法创建节点", 0);
                return;
            }
        }
        // Stays empty on the drawing path. The closing branch sets it but returns before any point
        // or wall uses it.
        string bodaxianGUID = string.Empty;
        //距离墙
        float distanceWall = 80f;
        //线宽
        float width = 150f;
        // Closing the loop and checking for crossings only start once at least three points are
        // placed.
        if (boDaXianPointList.Count > 2)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto 2");
            // The border belongs to the room at ShareMethods.currentClickRoomGUID; without it a
            // toast is shown and nothing changes.
            RoomDto rRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (rRoom == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("波打线创建失败,请重新选择房间创建波打线", 0);
                return;
            }
            float distance = Vector2.Distance(new Vector2((float)boDaXianPointList[0].X, (float)boDaXianPointList[0].Y), new Vector2(vec.x, vec.z));
            // A click within 30 stored units of the first point closes the polygon. That click is
            // not added as a point itself.
            if (distance < 30)
            {
                BoDaXianDto bdxD = new BoDaXianDto();
                bdxD.GUID = Guid.NewGuid() + string.Empty;
                bdxD.RoomGUID = rRoom.gUID;
                bodaxianGUID = bdxD.GUID;
                bdxD.DeleteStatus = 0;
                bdxD.MyType = 0;
                bdxD.Width = width;
                bdxD.DistanceWall = distanceWall;
                bdxD.BoDaXianPoints = new List<BoDaXianPointDto>();
                foreach (var item in boDaXianPointList)
                {
                    // The border's points are made by Clone from the drawing list.
                    bdxD.BoDaXianPoints.Add(item.Clone());
                }
                List<Vector2> ptsV2 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointsVec(bdxD.BoDaXianPoints, true);
                float area = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(ptsV2.ToArray());
                bdxD.Area = area;
                // One wall joins each point to the next, and the last wraps to the first, so n
                // points give n walls. For example, 4 points give walls 0→1, 1→2, 2→3 and 3→0.
                for (int i = 0; i < bdxD.BoDaXianPoints.Count; i++)
                {
                    BoDaXianPointDto item = bdxD.BoDaXianPoints[i];
                    BoDaXianPointDto xbod = new BoDaXianPointDto();
                    if (i == bdxD.BoDaXianPoints.Count - 1)
                    {
                        xbod = bdxD.BoDaXianPoints[0];
                    }
                    else
                    {
                        xbod = bdxD.BoDaXianPoints[i + 1];
                    }
                    BoDaXianWallDto w = new BoDaXianWallDto();
                    w.BeginPointGUID = item.GUID;
                    w.EndPointGUID = xbod.GUID;
                    w.DeleteStatus = 0;
                    w.GUID = Guid.NewGuid() + string.Empty;
                    w.ParentGUID = bdxD.GUID;
                    if (bdxD.BoDaXianWalls == null)
                    {
                        bdxD.BoDaXianWalls = new List<BoDaXianWallDto>();
                    }
                    bdxD.BoDaXianWalls.Add(w);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto 3");
                // The strip texture always comes from the product with id boDaXianProID.
                Products p = CSencesController.Instance.fnGetProducts(DownloadAndCreateAssect.downloadAndCreateAssect.boDaXianProID, null, null);
                if (bdxD.BoDaXianTex == null)
                {
                    bdxD.BoDaXianTex = new MyTextureDto();
                }
                bdxD.BoDaXianTex.GUID = Guid.NewGuid() + string.Empty;
                bdxD.BoDaXianTex.ProductTexURL = p.FloorTexturedownloadURL;
                bdxD.BoDaXianTex.ProductID = p.ID;
                bdxD.BoDaXianTex.AroundCornerURL = p.AroundCornerURL;
                bdxD.BoDaXianTex.ParentGUID = bdxD.GUID;
                if (bdxD.FloorTex == null)
                {
                    bdxD.FloorTex = new MyTextureDto();
                }
                // The inner floor texture copies the room's floor texture when one is set;
                // otherwise it is marked "default" with an empty product id. Either way it gets a
                // new GUID, and size "150_150" if it has none.
                if (rRoom.floorTextureID == null || rRoom.floorTextureID == string.Empty)
                {
                    bdxD.FloorTex.ProductID = string.Empty;
                    bdxD.FloorTex.ProductTexURL = "default";
                    bdxD.FloorTex.GUID = Guid.NewGuid() + string.Empty;
                    if (bdxD.FloorTex.TexSize == string.Empty || bdxD.FloorTex.TexSize == null)
                    {
                        bdxD.FloorTex.TexSize = "150_150";
                    }
                }
                else
                {
                    bdxD.FloorTex.ProductID = rRoom.floorTextureID;
                    bdxD.FloorTex.ProductTexURL = rRoom.floorTextureDownloadURL;
                    bdxD.FloorTex.GUID = Guid.NewGuid() + string.Empty;
                    if (bdxD.FloorTex.TexSize == string.Empty || bdxD.FloorTex.TexSize == null)
                    {
                        bdxD.FloorTex.TexSize = "150_150";
                    }
                }
                if (rRoom.BoDaXianList == null)
                {
                    rRoom.BoDaXianList = new List<BoDaXianDto>();
                }
                rRoom.BoDaXianList.Add(bdxD);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto 4");
                // Preview walls are named by wall GUID and preview markers by temporaryGUID, so
                // both are found and destroyed before CreateBoDaXianObj builds the final objects.
                // Drawing mode is then switched off and completion is reported with "1".
                foreach (var item in boDaXianWallList)
                {
                    GameObject g = getBoDaXianObj(item.GUID);
                    if (g != null)
                    {
                        Destroy(g);
                    }
                }
                foreach (var item in boDaXianPointList)
                {
                    GameObject g = getBoDaXianObj(item.temporaryGUID);
                    if (g != null)
                    {
                        Destroy(g);
                    }
                }
                DownloadAndCreateAssect.downloadAndCreateAssect.CreateBoDaXianObj(bdxD, true, false, false);
                isBeginDrawBoDaXian = false;
                setBoDaXianOpenDrawState(isBeginDrawBoDaXian);
                CSencesController.Instance.fnHandBoDaXianComplete("1");
                return;
            }
            else
            {
                // Tests the new segment, from the last point to the snapped point, against every
                // earlier segment except the one ending at the last point, which shares an
                // endpoint with it. Any crossing rejects the click.
                for (int i = 0; i < boDaXianPointList.Count - 2; i++)
                {
                    Vector2 last = new Vector2((float)boDaXianPointList[i].X, (float)boDaXianPointList[i].Y);
                    Vector2 large = new Vector2((float)boDaXianPointList[i + 1].X, (float)boDaXianPointList[i + 1].Y);
                    bool isCross = DrawRoomScript.drawRoomScript.shareMathD.CheckLineIntersection(last, large, new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 1].X, (float)boDaXianPointList[boDaXianPointList.Count - 1].Y), new Vector2(retX, retY));
                    if (isCross)
                    {
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS("此处无法创建节点", 0);
                        return;
                    }
                }
            }
        }
        // GUID identifies the point within walls; temporaryGUID names its preview marker so it can
        // be destroyed when the loop closes.
        BoDaXianPointDto boD = new BoDaXianPointDto();
        boD.GUID = Guid.NewGuid().ToString();
        boD.X = retX;
        boD.Y = retY;
        boD.ParentGUID = bodaxianGUID;
        boD.temporaryGUID = Guid.NewGuid() + string.Empty;
        boDaXianPointList.Add(boD);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto 5");
        // The marker is placed at height 0.1 in scene units and scaled like the corner pieces
        // (width / exceptNum / furnitureScale), with its collider disabled so it does not catch
        // clicks.
        GameObject gj = Instantiate(GlobalObject.tijiaoxian);
        gj.transform.localPosition = new Vector3((float)boD.X / ShareMethods.exceptNum, 0.1f, (float)boD.Y / ShareMethods.exceptNum);
        float scale = width / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        gj.transform.localScale = new Vector3(scale, scale, scale);
        // Assigning parent after localPosition keeps the computed world position, because Unity's
        // parent setter preserves world placement. The wall object below instead sets its parent
        // first, so its position is relative to the parent.
        gj.transform.parent = GlobalObject.boDaXianParent.transform;
        gj.name = boD.temporaryGUID;
        gj.GetComponent<BoxCollider>().enabled = false;
        gj.GetComponent<Renderer>().material.mainTexture = GlobalObject.boDaXianCornerTex;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto 6");
        // From the second point on, a preview wall joins the previous point to the new one. The
        // wall is recorded in boDaXianWallList and its object is named by the wall GUID.
        if (boDaXianPointList.Count > 1)
        {
            BoDaXianWallDto w = new BoDaXianWallDto();
            w.GUID = Guid.NewGuid().ToString();
            w.BeginPointGUID = boDaXianPointList[boDaXianPointList.Count - 2].GUID;
            w.EndPointGUID = boDaXianPointList[boDaXianPointList.Count - 1].GUID;
            w.ParentGUID = bodaxianGUID;
            boDaXianWallList.Add(w);
            GameObject g = new GameObject();
            g.transform.parent = GlobalObject.boDaXianParent.transform;
            g.name = w.GUID;
            g.transform.localPosition = new Vector3(0, 0.02f, 0);
            Vector2 last = new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 2].X, (float)boDaXianPointList[boDaXianPointList.Count - 2].Y);
            Vector2 large = new Vector2((float)boDaXianPointList[boDaXianPointList.Count - 1].X, (float)boDaXianPointList[boDaXianPointList.Count - 1].Y);
            // getp returns the four corners of a strip around the segment, with half-width width /
            // furnitureScale / 2 in stored units.
            Vector2[] points = DrawRoomScript.drawRoomScript.shareMathD.getp(last, large, width / ShareMethods.furnitureScale / 2);
            // Mitres the joint between segments. The previous wall's far-end vertices 1 and 2 and
            // the new strip's near corners 0 and 3 are both moved to where their matching edges
            // intersect, so the strips meet without a gap or overlap. Mesh vertices are multiplied
            // by exceptNum to return to stored units.
            if (boDaXianWallList.Count > 1)
            {
                GameObject gother = getBoDaXianObj(boDaXianWallList[boDaXianWallList.Count - 2].GUID);
                Mesh m = gother.GetComponent<MeshFilter>().mesh;
                Vector3[] v3 = m.vertices;
                points[0] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(points[0], points[1], new Vector2(v3[0].x * ShareMethods.exceptNum, v3[0].z * ShareMethods.exceptNum), new Vector2(v3[1].x * ShareMethods.exceptNum, v3[1].z * ShareMethods.exceptNum));
                points[3] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(points[3], points[2], new Vector2(v3[3].x * ShareMethods.exceptNum, v3[3].z * ShareMethods.exceptNum), new Vector2(v3[2].x * ShareMethods.exceptNum, v3[2].z * ShareMethods.exceptNum));
                // If an intersection comes back NaN, the previous wall's unchanged far-end vertex
                // is used instead.
                if (float.IsNaN(points[0].x) || float.IsNaN(points[0].y))
                {
                    points[0] = new Vector2(v3[1].x * ShareMethods.exceptNum, v3[1].z * ShareMethods.exceptNum);
                }
                if (float.IsNaN(points[3].x) || float.IsNaN(points[3].y))
                {
                    points[3] = new Vector2(v3[2].x * ShareMethods.exceptNum, v3[2].z * ShareMethods.exceptNum);
                }
                v3[1] = new Vector3(points[0].x / ShareMethods.exceptNum, 0, points[0].y / ShareMethods.exceptNum);
                v3[2] = new Vector3(points[3].x / ShareMethods.exceptNum, 0, points[3].y / ShareMethods.exceptNum);
                Vector2[] ptsV2 = new Vector2[v3.Length];
                for (int i = 0; i < ptsV2.Length; i++)
                {
                    ptsV2[i] = new Vector2(v3[i].x * ShareMethods.exceptNum, v3[i].z * ShareMethods.exceptNum);
                }
                // The previous wall's mesh is rebuilt from its adjusted vertices before the new
                // wall's mesh is created.
                setBoDaXianGObjMesh(gother, ptsV2);
            }
            setBoDaXianGObjMesh(g, points);
            // Preview walls use the Diffuse shader tinted with the default wall color and a
            // texture scale of 1.
            g.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");
            g.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
            g.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
            // When isUI is set, the new segment's length in stored units, multiplied by 10, is
            // sent as a string through fnBoDaXianMessage.
            if (isUI)
            {
                CSencesController.Instance.fnBoDaXianMessage((Vector2.Distance(last, large) * 10).ToString());
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianDto end");
    }
}
