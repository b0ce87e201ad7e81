/*
 * Places doors, windows and wall openings on their host walls, in both the 3D scene and the 2D
 * plan. CreateDoorWinBoxIn3D finds the wall and the point along it, and may drop a scaled
 * placeholder box there. It then records the item under its GUID plus "_3D" in waitingLoadDic and
 * requests the product asset, with createDoorWinGobjIn3DCallBack as the handler. That handler
 * passes failures to downloadAssetEnd and otherwise starts CreateDoorWinGobjIn3D.
 * createDoorWinIn2D runs when a texture arrives: it handles the waiting keys without "_3D", swaps
 * each 2D placeholder box for a plan plane parented to its wall, and clears that GUID from the
 * shared caches. createDoorWin2DGObjByScaningData builds the plan plane straight from scan data,
 * with no placeholder or download step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    // 开始加载门或窗的3D模型过程，先放方块进去，计算好放的位置再，加载真实商品
    public IEnumerator CreateDoorWinBoxIn3D(RoomWallDoorDto cDoorDto, RoomWallWindowDto cWinDto, Products proDto,
        Dictionary<string, RoomPointDto> _pointDic = null)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDoorWinBoxIn3D start ");

        // Stays null unless the product sort is one of the five handled below and a template box
        // plus model data exist.
        GameObject gaBox3D = null;

        RoomWallDto _wall = null;
        // Distance from the wall's begin point, taken from either the front-wall or the back-wall
        // fields, whichever wall is used.
        var distacneFromStart = 0f;
        var cGUID = string.Empty;
        var cProductID = string.Empty;
        var cMarginFloor = 0f;
        var cFlipStatus = string.Empty;


        // The door argument wins when both are given; when it is null the window argument is read
        // without a check, so callers must pass one non-null.
        if (cDoorDto != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDoorWinBoxIn3D 1 ");

            // A wall GUID counts as set only when it is longer than 5 characters; the front wall
            // is preferred and the back wall is the fallback. If neither qualifies, _wall stays
            // null.
            if (cDoorDto.wallGUID != null && cDoorDto.wallGUID.Length > 5)
            {
                _wall = ShareMethods.GetWallDataByGUID(cDoorDto.wallGUID);
                distacneFromStart = (float) cDoorDto.distanceFromStart;
            }
            else if (cDoorDto.backWallGUID != null && cDoorDto.backWallGUID.Length > 5)
            {
                _wall = ShareMethods.GetWallDataByGUID(cDoorDto.backWallGUID);
                distacneFromStart = (float) cDoorDto.backWallDistanceFromStart;
            }

            cGUID = cDoorDto.gUID;
            cProductID = cDoorDto.doorProductID;
            cMarginFloor = (float) cDoorDto.marginFloor;
            cFlipStatus = cDoorDto.FlipStatus;

            // Marks the GUID as loading with kind "door"; a GUID already present keeps its first
            // entry.
            if (!loadingBoxs.ContainsKey(cGUID)) loadingBoxs.Add(cGUID, "door");
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDoorWinBoxIn3D 2 ");

            if (cWinDto.wallGUID != null && cWinDto.wallGUID.Length > 5)
            {
                _wall = ShareMethods.GetWallDataByGUID(cWinDto.wallGUID);
                distacneFromStart = (float) cWinDto.distanceFromStart;
            }
            else if (cWinDto.backWallGUID != null && cWinDto.backWallGUID.Length > 5)
            {
                _wall = ShareMethods.GetWallDataByGUID(cWinDto.backWallGUID);
                distacneFromStart = (float) cWinDto.backWallDistanceFromStart;
            }

            cGUID = cWinDto.gUID;
            // The window's product ID is also read from its doorProductID field.
            cProductID = cWinDto.doorProductID;
            cMarginFloor = (float) cWinDto.marginFloor;
            cFlipStatus = cWinDto.FlipStatus;
            if (!loadingBoxs.ContainsKey(cGUID)) loadingBoxs.Add(cGUID, "window");
        }


        // With no resolved wall the method only logs and yields, so no box is placed and no
        // download is requested.
        if (_wall != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDoorWinBoxIn3D 3 ");

            RoomPointDto s = null;
            RoomPointDto e = null;
            // Uses the caller's point dictionary only when it holds both endpoints; otherwise the
            // endpoints are looked up from the wall itself.
            if (_pointDic != null && !string.IsNullOrEmpty(_wall.BeginPointGUID) &&
                !string.IsNullOrEmpty(_wall.EndPointGUID) && _pointDic.ContainsKey(_wall.BeginPointGUID) &&
                _pointDic.ContainsKey(_wall.EndPointGUID))
            {
                s = _pointDic[_wall.BeginPointGUID];
                e = _pointDic[_wall.EndPointGUID];
            }
            else
            {
                ShareMethods.GetWallBeginAndEndPoint(_wall, out s, out e);
            }

            // If either endpoint cannot be found, nothing is placed or downloaded.
            if (s != null && e != null)
            {
                var p1 = new Vector2((float) s.x, (float) s.y);
                var p2 = new Vector2((float) e.x, (float) e.y);
                // The wall's direction from begin to end, used below to turn the box along the
                // wall.
                var angleSE = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p1, p2);

                // MoveTowards walks from p1 toward p2 and never passes p2: with p1=(0,0),
                // p2=(300,0), a distance of 120 gives (120,0) and a distance of 500 gives (300,0).
                var pAdd = Vector2.MoveTowards(p1, p2, distacneFromStart);

                var xAdd = pAdd.x;
                var yAdd = pAdd.y;


                // Only these five sorts get a placeholder box; other products skip straight to the
                // download request.
                if (proDto.proSort == ProduceSortList.defaultMenID ||
                    proDto.proSort == ProduceSortList.defaultChuangID ||
                    proDto.proSort == ProduceSortList.defaultLuoDiChuangID ||
                    proDto.proSort == ProduceSortList.defaultWallHole ||
                    proDto.proSort == ProduceSortList.defultYangTai)
                {
                    // Needs the template box and at least one model entry, whose first entry
                    // supplies the size.
                    if (CHouse2D.cHouse2D.ga2DBox && proDto.ModelList.Count > 0)
                    {
                        // Model sizes are divided by 1000 for scene units, e.g. Length 900 becomes
                        // 0.9; the Weight field is used as the second axis.
                        var currentLong = (float) proDto.ModelList[0].Length / 1000;
                        var currentWidth = (float) proDto.ModelList[0].Weight / 1000;
                        var currentHeight = (float) proDto.ModelList[0].Height / 1000;

                        var currentScale = new Vector3(currentLong, currentWidth, currentHeight);

                        // Plan x and y map to world x and z, and the floor margin becomes world
                        // height; all three are divided by ShareMethods.exceptNum.
                        var currentPos = new Vector3(xAdd / ShareMethods.exceptNum, cMarginFloor / ShareMethods.exceptNum,
                            yAdd / ShareMethods.exceptNum);

                        var cBoxGObj = Instantiate(CHouse2D.cHouse2D.ga2DBox, currentPos,
                            CHouse2D.cHouse2D.ga2DBox.transform.rotation);

                        cBoxGObj.transform.localScale = currentScale;
                        // Adds a collider whose size is set from the same scale values as the box.
                        var box = cBoxGObj.AddComponent<BoxCollider>();
                        box.size = cBoxGObj.transform.localScale;

                        var currentrot = CHouse2D.cHouse2D.ga2DBox.transform.localEulerAngles;
                        cBoxGObj.transform.localEulerAngles = new Vector3(-90,
                            cBoxGObj.transform.localEulerAngles.y, cBoxGObj.transform.localEulerAngles.z);



                        // Replaces any earlier rotation: -90 on x tips the box over, and the wall
                        // angle is applied as a negative yaw about the vertical axis.
                        cBoxGObj.transform.localRotation = Quaternion.Euler(new Vector3(-90, -angleSE, 0));


                        // Doors, floor-to-ceiling windows and wall holes are dropped to height 0,
                        // ignoring marginFloor; ordinary windows and balcony items keep the margin
                        // height.
                        if (proDto.proSort == ProduceSortList.defaultMenID ||
                            proDto.proSort == ProduceSortList.defaultLuoDiChuangID ||
                            proDto.proSort == ProduceSortList.defaultWallHole)
                            cBoxGObj.transform.position = new Vector3(cBoxGObj.transform.position.x, 0,
                                cBoxGObj.transform.position.z);


                        gaBox3D = cBoxGObj;
                        // The name matches the "_3D" key used in waitingLoadDic and in the
                        // download request.
                        gaBox3D.name = cGUID + "_3D";


                        // This cache is keyed by the plain GUID, without the "_3D" suffix.
                        if (!_3DLoadingBoxDic.ContainsKey(cGUID)) _3DLoadingBoxDic.Add(cGUID, gaBox3D);
                    }
                }

                // The "_3D" suffix keeps this entry apart from 2D entries for the same GUID, which
                // createDoorWinIn2D picks out by the absence of "_3D".
                if (!waitingLoadDic.ContainsKey(cGUID + "_3D")) waitingLoadDic.Add(cGUID + "_3D", cProductID);


                // The suffixed key travels with the request and comes back to the callback as
                // waitingGUID.
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, createDoorWinGobjIn3DCallBack,
                    null, cGUID + "_3D");
            }
        }


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDoorWinBoxIn3D end ");
        // There is no yield before this point, so all the work above runs on the coroutine's first
        // step.
        yield return 0;
    }

    //根据扫描数据在墙面上创建门窗
    public void createDoorWin2DGObjByScaningData(RoomWallDto _wall, RoomWallDoorDto _door, RoomWallWindowDto _win,
        ScanningWallDtoV2 scanningWall, Vector2 p3, Vector2 p4)
    {
        // Needs a wall and at least one of door or window; otherwise nothing is created.
        if (_wall == null) return;
        if (_door == null && _win == null) return;

        var _wallGUID = _wall.gUID; //墙体GUID

        string _doorWinHoleGUID = null; // 门窗洞口的GUID
        string _FlipStatus = null; // 翻转状态
        var _marginFloor = 0d; //距离地面高度
        var proDtoID = 0;
        string[] _realSize = null; // 尺寸
        var _messageDistance = 0f; // 距离始端长度

        var isDoor = true;
        // Starts as the door sort and is switched only in the window branch.
        var cProSort = ProduceSortList.defaultMenID;

        if (_door != null)
        {
            _doorWinHoleGUID = _door.gUID;
            _FlipStatus = _door.FlipStatus;
            _marginFloor = _door.marginFloor;
            _realSize = _door.realSize.Split('_');
            // Every door gets the HandleInDoor category, whatever its size.
            proDtoID = (int)ProductEnum.HandleInDoor;
            _messageDistance = (float) _door.distanceFromStart;

            if (Convert.ToDouble(_realSize[0]) > 1000)
            {
            }
        }
        else if (_win != null)
        {
            _doorWinHoleGUID = _win.gUID;
            isDoor = false;
            _FlipStatus = _win.FlipStatus;
            _marginFloor = _win.marginFloor;
            _realSize = _win.realSize.Split('_');

            cProSort = ProduceSortList.defaultChuangID;
            _messageDistance = (float) _win.distanceFromStart;


            // The category is chosen by the window's name; any other name leaves proDtoID at 0.
            if (_win.name == "窗")
                proDtoID = (int)ProductEnum.Window; // 窗
            else if (_win.name == "飘窗")
                proDtoID = (int)ProductEnum.PiaoChuang; // 飘窗
        }


        // 检查当前墙体的开始点及结束点坐标并获取弧度
        RoomPointDto s, e;
        ShareMethods.GetWallBeginAndEndPoint(_wall, out s,
            out e);
        if (s != null && e != null)
        {
            var p1 = new Vector2((float) s.x, (float) s.y); //开始点
            var p2 = new Vector2((float) e.x, (float) e.y); //结束点
            var fRadianE = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p1, p2); //获取弧度


            // 获取当前墙体处于第几个房间中，也可能处于多个房间之间
            var _roomCount = 0;
            RoomDto cRoom = null;
            foreach (var _r in ShareMethods.currentProgramData.RoomList)
                if (_r.WallGUIDList.Contains(_wall.gUID))
                {
                    _roomCount++;
                    cRoom = _r;
                }


            // Sizes are truncated to integers before the plane is built, e.g. "900.6_2100" gives
            // 900 and 2100.
            var _gaSeperatePlaneObj = Set2DPlanDoorWindowHoleTopImage(null, proDtoID, (int) Convert.ToDouble(_realSize[0]),
                (int) Convert.ToDouble(_realSize[1]));

            // Tags the plane with its GUID and sort; no furniture or product data is attached on
            // this path.
            var _2DInfo = _gaSeperatePlaneObj.AddComponent<FurnitureInfo3D>();
            _2DInfo.myProGUID = _doorWinHoleGUID;
            _2DInfo.myProSort = cProSort;
            _2DInfo.furniture = null;
            _2DInfo.dtoParms = null;
            // These tags differ from the "Door", "Window" and "Hole" tags set in
            // createDoorWinIn2D.
            if (isDoor)
            {
                _2DInfo.myType = FurnitureType.WallDoor;
                _gaSeperatePlaneObj.tag = "2DDefaultDoorTag";
            }
            else
            {
                _gaSeperatePlaneObj.tag = "2DDefaultWinTag";
                _2DInfo.myType = FurnitureType.WallWindow;
            }

            _gaSeperatePlaneObj.name = _doorWinHoleGUID;
            _gaSeperatePlaneObj.transform.localScale = new Vector3(1, 1, 1);


            var _wallGaObj = ShareMethods.GetWallGObj(_wall);

            // 获取当前的位置
            var pAdd = Vector2.MoveTowards(p1, p2, _messageDistance);
            var xAdd = pAdd.x;
            var yAdd = pAdd.y;
            _gaSeperatePlaneObj.transform.localPosition = new Vector3(xAdd, yAdd, ShareMethods.default2DZNum);

            // For a bay window with scan data, the plane is first turned to the wall angle. It is
            // flipped 180 degrees when the check returns true for its "point" child against the
            // quad p1, p2, p4, p3.
            if (proDtoID == (int)ProductEnum.PiaoChuang && scanningWall != null)
            {
                _gaSeperatePlaneObj.transform.localRotation =
                    Quaternion.Euler(new Vector3(0, 0, fRadianE));

                var _P3DObj = ShareMethods.GetSubGameObjectBySubName(_gaSeperatePlaneObj, "point");
                // Converts the marker's world position into the house anchor's local space so it
                // can be tested against the plan-space quad.
                Vector3 _floatPre = GlobalObject.houseAnchor.transform.InverseTransformPoint(_P3DObj.transform.position);
                var _pList = new List<Vector2>();
                _pList.Add(p1);
                _pList.Add(p2);
                _pList.Add(p4);
                _pList.Add(p3);
                if (ShareMethods.isInPolygonOuterByVecs(_pList, _floatPre))
                    _gaSeperatePlaneObj.transform.localRotation =
                        Quaternion.Euler(new Vector3(0, 0, fRadianE + 180));
            }
            else
            {
                // Every other case, including a bay window without scan data, uses the wall angle
                // plus 180.
                _gaSeperatePlaneObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, fRadianE + 180));
            }

            // Setting the parent keeps the world position, so the local position is recomputed
            // under the wall before z is forced to -10; with no wall object the plane stays
            // unparented.
            if (_wallGaObj != null) _gaSeperatePlaneObj.transform.parent = _wallGaObj.transform;
            _gaSeperatePlaneObj.transform.localPosition = new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                _gaSeperatePlaneObj.transform.localPosition.y, -10);

            // Redraws the wall marking lines now that a new item sits on the wall.
            DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();

            var _flipX = 1;
            var _flipY = 1;
            // Turns the flip-status text into x and y scale factors, which replace the unit scale
            // set earlier.
            ChangeDoorWin.changeDoorWin.GetFlipStatus(_FlipStatus, out _flipX, out _flipY);
            _gaSeperatePlaneObj.transform.localScale = new Vector3(_flipX, _flipY, 1);

            // Refreshes the 3D model mesh list after the plan change.
            CHouse3D.cHouse3D.ShowModelMeshList();
        }
    }

    public void createDoorWinIn2D(Texture2D tex, GameObject obj, Products proDto, string downloadURL)
    {
        // A null texture means the load failed: every waiting key for this product ID, "_3D" keys
        // included, is passed to downloadAssetEnd with the error flag, and nothing is built.
        if (tex == null)
        {
            if (proDto != null)
            {
                // Loops over a snapshot of the waiting keys, not the live dictionary.
                var _copyDic = new Dictionary<string, string>(waitingLoadDic);
                foreach (var key in _copyDic.Keys)
                    if (_copyDic[key] == proDto.ID)
                        downloadAssetEnd(proDto, null, true, key);
                _copyDic = null;
                proDto = null;
            }


            return;
        }

        ShareMethods.shareMethods.AddLogStrMessage("createDoorWinIn2D begin");

        // A snapshot is needed because entries are removed from waitingLoadDic inside the loop,
        // and removing while enumerating the live dictionary would throw.
        var _copyDic2 = new Dictionary<string, string>(waitingLoadDic);
        var wallDict = new Dictionary<string, RoomWallDto>();


        // One texture can serve several placed items that share a product ID; "_3D" keys are left
        // for the 3D path. proDto is used without a null check on this path.
        foreach (var key in _copyDic2.Keys)
            if (_copyDic2[key] == proDto.ID && !key.Contains("_3D"))
            {
                waitingLoadDic.Remove(key);
                ShareMethods.shareMethods.AddLogStrMessage("createDoorWinIn2D proDto.id = " + proDto.ID);

                // The key has already left waitingLoadDic here, so a key with no placeholder, or a
                // destroyed one, gets no plane and keeps its other cache entries.
                if (_2DLoadingBoxDic.ContainsKey(key))
                {
                    var _boxobj = _2DLoadingBoxDic[key];
                    if (_boxobj == null) continue;

                    // Saves the box's local and world placement before it is destroyed, to place
                    // the plane in the same spot.
                    var preOriPosition = new Vector3(_boxobj.transform.localPosition.x,
                        _boxobj.transform.localPosition.y, _boxobj.transform.localPosition.z);
                    var pro3DOriPosition = new Vector3(_boxobj.transform.position.x, _boxobj.transform.position.y,
                        _boxobj.transform.position.z);

                    RoomWallDoorDto _door = null;
                    RoomWallWindowDto _win = null;
                    RoomWallHoleDto _hole = null;

                    string _wallGUID = null;
                    string _doorWinHoleGUID = null; // 门窗洞口的GUID
                    string _FlipStatus = null; // 翻转状态

                    // 0 for door, 1 for window, 2 for hole; it picks the tag and furniture type
                    // below.
                    var type = 0; // 类型 0 = 门 1 = 窗户 2 = 孔洞

                    string[] _realSize = null; // 尺寸

                    // Window, then door, then hole caches are checked in that order, and the first
                    // one holding the key decides the type.
                    if (_winDtoDic.ContainsKey(key))
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("createDoorWinIn2D _winDtoDic");

                        type = 1;
                        _win = _winDtoDic[key];
                        if (_win.wallGUID != null && _win.wallGUID.Length > 5)
                            _wallGUID = _win.wallGUID;
                        else if (_win.backWallGUID != null && _win.backWallGUID.Length > 5)
                            _wallGUID = _win.backWallGUID;

                        _doorWinHoleGUID = _win.gUID;
                        _FlipStatus = _win.FlipStatus;
                        _realSize = _win.realSize.Split('_');
                    }
                    else if (_doorDtoDic.ContainsKey(key))
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("createDoorWinIn2D _doorDtoDic");

                        type = 0;
                        _door = _doorDtoDic[key];

                        if (_door.wallGUID != null && _door.wallGUID.Length > 5)
                            _wallGUID = _door.wallGUID;
                        else if (_door.backWallGUID != null && _door.backWallGUID.Length > 5)
                            _wallGUID = _door.backWallGUID;

                        _doorWinHoleGUID = _door.gUID;
                        _FlipStatus = _door.FlipStatus;
                        _realSize = _door.realSize.Split('_');
                    }
                    else if (_holeDtoDic.ContainsKey(key))
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("createDoorWinIn2D _holeDtoDic");

                        type = 2;
                        _hole = _holeDtoDic[key];

                        if (_hole.wallGUID != null && _hole.wallGUID.Length > 5)
                            _wallGUID = _hole.wallGUID;
                        else if (_hole.backWallGUID != null && _hole.backWallGUID.Length > 5)
                            _wallGUID = _hole.backWallGUID;

                        _doorWinHoleGUID = _hole.gUID;
                        _FlipStatus = _hole.FlipStatus;
                        _realSize = _hole.realSize.Split('_');
                    }

                    // When no cache holds the key, no plane is built, but the box is still
                    // destroyed and the counters still advance.
                    if (_win != null || _door != null || _hole != null)
                    {
                        // _wallGUID stays null when neither wall GUID of the item is longer than 5
                        // characters.
                        var _wall = ShareMethods.GetWallDataByGUID(_wallGUID);
                        var _wallGaObj = ShareMethods.GetWallGObj(_wall);

                        RoomPointDto p3, p4;
                        ShareMethods.GetWallBeginAndEndPoint(_wall, out p3, out p4);

                        // The plane is built only when the wall, its scene object and both
                        // endpoints are all found.
                        if (_wall != null && _wallGaObj != null && p3 != null && p4 != null)
                        {
                            var pos3 = new Vector2((float) p3.x, (float) p3.y);
                            var pos4 = new Vector2((float) p4.x, (float) p4.y);
                            var fRadianE = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(pos3, pos4); //获取弧度

                            var _roomCount = 0;
                            RoomDto cRoom = null;
                            foreach (var _r in ShareMethods.currentProgramData.RoomList)
                                if (_r.WallGUIDList.Contains(_wall.gUID))
                                {
                                    _roomCount++;
                                    cRoom = _r;
                                }

                            if (!wallDict.ContainsKey(_wallGUID)) wallDict.Add(_wall.gUID, _wall);

                            // Unlike the scan path, the plane's category comes from the downloaded
                            // product.
                            var _gaSeperatePlaneObj = Set2DPlanDoorWindowHoleTopImage(null, proDto.CategoryID,
                                (int) Convert.ToDouble(_realSize[0]), (int) Convert.ToDouble(_realSize[1]));


                            var _2DInfo = _gaSeperatePlaneObj.AddComponent<FurnitureInfo3D>();

                            _2DInfo.myProGUID = _doorWinHoleGUID;
                            _2DInfo.myProSort = proDto.proSort;
                            _2DInfo.furniture = null;
                            // Attaches the downloaded product to the plane, which the scan path
                            // leaves null.
                            _2DInfo.dtoParms = proDto;
                            if (type == 0)
                            {
                                _2DInfo.myType = FurnitureType.WallDoor;
                                _gaSeperatePlaneObj.tag = "Door";
                            }
                            else if (type == 1)
                            {
                                _gaSeperatePlaneObj.tag = "Window";
                                _2DInfo.myType = FurnitureType.WallWindow;
                            }
                            else
                            {
                                _gaSeperatePlaneObj.tag = "Hole";
                                _2DInfo.myType = FurnitureType.WallHole;
                            }

                            _gaSeperatePlaneObj.name = _doorWinHoleGUID;
                            _gaSeperatePlaneObj.transform.localScale = new Vector3(1, 1, 1);


                            // Version 1 reuses the box's local position and turns the plane to the
                            // wall angle plus 180 before parenting. Other versions reuse its world
                            // position, parent it, and reset the rotation relative to the wall.
                            if (ShareMethods.currentProgramData.ProviderVersion == 1)
                            {
                                _gaSeperatePlaneObj.transform.localPosition = preOriPosition;
                                _gaSeperatePlaneObj.transform.localRotation =
                                    Quaternion.Euler(new Vector3(0, 0, fRadianE + 180));
                                _gaSeperatePlaneObj.transform.parent = _wallGaObj.transform;
                                _gaSeperatePlaneObj.transform.localPosition =
                                    new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                        _gaSeperatePlaneObj.transform.localPosition.y, -10);
                            }
                            else
                            {
                                _gaSeperatePlaneObj.transform.position = pro3DOriPosition;
                                _gaSeperatePlaneObj.transform.parent = _wallGaObj.transform;
                                _gaSeperatePlaneObj.transform.localPosition =
                                    new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                        _gaSeperatePlaneObj.transform.localPosition.y, -10);
                                _gaSeperatePlaneObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            }


                            // Version 2 raises some items by half their height, using integer
                            // division: "900_2100" gives myheight 210 and a shift of 105, or 95
                            // for the two door kinds.
                            if (ShareMethods.currentProgramData.ProviderVersion == 2)
                            {
                                var myheight = (int) Convert.ToDouble(_realSize[1]) / 10;
                                if (_gaSeperatePlaneObj.CompareTag("Hole"))
                                    _gaSeperatePlaneObj.transform.localPosition =
                                        new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                            _gaSeperatePlaneObj.transform.localPosition.y + myheight / 2, -10);

                                // Windows and skylights are raised only when the plane has a
                                // "ChuangHu" child.
                                if (proDto.CategoryID == (int)ProductEnum.SkylightWindow || proDto.CategoryID == (int)ProductEnum.Window)
                                {
                                    GameObject secobj = null;
                                    if (_gaSeperatePlaneObj.transform.Find("ChuangHu") != null)
                                    {
                                        secobj = _gaSeperatePlaneObj.transform.Find("ChuangHu").gameObject;
                                        if (secobj != null)
                                            _gaSeperatePlaneObj.transform.localPosition =
                                                new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                                    _gaSeperatePlaneObj.transform.localPosition.y + myheight / 2, -10);
                                    }
                                }
                                else if (proDto.CategoryID == (int)ProductEnum.FloorWindow) // 凸窗
                                {
                                    _gaSeperatePlaneObj.transform.localPosition =
                                        new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                            _gaSeperatePlaneObj.transform.localPosition.y + myheight / 2, -10);
                                }
                                else if (proDto.CategoryID == (int)ProductEnum.PiaoChuang)
                                {
                                    _gaSeperatePlaneObj.transform.localPosition =
                                        new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                            _gaSeperatePlaneObj.transform.localPosition.y + myheight / 2, -10);
                                }
                                else if (proDto.CategoryID == (int)ProductEnum.HandleInDoor)
                                {
                                    // Doors get the same half-height shift minus 10.
                                    _gaSeperatePlaneObj.transform.localPosition =
                                        new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                            _gaSeperatePlaneObj.transform.localPosition.y + myheight / 2 - 10, -10);
                                }
                                else if (proDto.CategoryID == (int)ProductEnum.DoubleDoor)
                                {
                                    _gaSeperatePlaneObj.transform.localPosition =
                                        new Vector3(_gaSeperatePlaneObj.transform.localPosition.x,
                                            _gaSeperatePlaneObj.transform.localPosition.y + myheight / 2 - 10, -10);
                                }
                            }


                            DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
                            var _flipX = 1;
                            var _flipY = 1;
                            ChangeDoorWin.changeDoorWin.GetFlipStatus(_FlipStatus, out _flipX, out _flipY);
                            _gaSeperatePlaneObj.transform.localScale = new Vector3(_flipX, _flipY, 1);
                            CHouse3D.cHouse3D.ShowModelMeshList();
                        }


                        // Called for every matched item, even when the plane could not be built
                        // and _wall may be null.
                        ShareMethods.shareMethods.CreateDoorWinEndChangeGuiZaoNi(_wall);
                    }


                    // 把2dbox删除
                    Destroy(_boxobj);

                    // Counts each handled 2D item and reports the running total.
                    ShareMethods.my2DProductTheCurrentLoad++;
                    CSencesController.Instance.fnreutrnDownLoadNum2D(ShareMethods.my2DProductTheCurrentLoad);

                    // Clears the GUID from the 2D placeholder and loading caches; the matching DTO
                    // cache entry is removed just below.
                    if (_2DLoadingBoxDic.ContainsKey(key)) _2DLoadingBoxDic.Remove(key);


                    if (loadingBoxs.ContainsKey(key)) loadingBoxs.Remove(key);

                    // 删除缓存
                    if (_door != null) _doorDtoDic.Remove(key);
                    else if (_win != null) _winDtoDic.Remove(key);
                    else if (_hole != null) _holeDtoDic.Remove(key);
                }
            }

        wallDict = null;
        _copyDic2 = null;


        ShareMethods.shareMethods.AddLogStrMessage("createDoorWinIn2D end");
    }


    public void createDoorWinGobjIn3DCallBack(Products proDto, RoomProductDto roomProDto, bool isError,
        string waitingGUID) // 相当于obj 的 GUID
    {
        // Receives the suffixed key passed to the download request in CreateDoorWinBoxIn3D.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createDoorWinGobjIn3DCallBack");

        // On failure the suffix is cut at the first '_', e.g. "abc_3D" gives "abc", so any '_'
        // inside a GUID would also cut it short.
        if (isError)
        {
            var _tmpGUID = string.Empty;
            if (waitingGUID != null) _tmpGUID = waitingGUID.Split('_')[0];

            downloadAssetEnd(proDto, roomProDto, isError, _tmpGUID);
        }
        else

        {
            // On success the full suffixed key is passed on, unlike the error branch.
            StartCoroutine(CreateDoorWinGobjIn3D(proDto, roomProDto, false, waitingGUID));
        }
    }
}
