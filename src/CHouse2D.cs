/*
 * Keeps the 2D floor plan, the plan records in ShareMethods.currentProgramData and the 3D scene in
 * step while doors, windows, wall holes and furniture are placed, moved, rotated and stacked.
 * Openings are snapped to a wall, their wall records are rewritten and the wall meshes are rebuilt
 * through CHouse3D. Furniture is snapped to walls by a coroutine, checked for overlap, and lifted
 * onto beds or ceilings by raycasts. Plan x,y become 3D x,z after division by
 * ShareMethods.exceptNum. Awake publishes the static cHouse2D, MoveProductEnd leaves moveFurData
 * and intersectReferDto for SetFurnitureAlignLocation, and begin/end pairs park stacked products
 * in two dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;
using Dest.Math;

/// <summary>
/// Component with no per-frame logic. Other scripts reach it through the static cHouse2D set in
/// Awake and call its public methods when a drag, rotation or placement ends.
/// </summary>
public class CHouse2D : MonoBehaviour
{
    public Texture textMenTop;
    public Texture textChuangTop;
    public GameObject _2DTopImage;
    /// <summary>
    /// 2D中draw2DLineScript
    /// </summary>
    private DrawRoomScript drawRoomScript;
    public Texture textProductTop;

    /// <summary>
    /// Filled in Start from the object named CHouse3D. The methods in this class call the static
    /// CHouse3D.cHouse3D for wall mesh rebuilds rather than this field.
    /// </summary>
    public CHouse3D cHouse3D;

    /// <summary>
    /// Set to the instance in Awake, so a second CHouse2D in the scene would replace the first one
    /// that woke.
    /// </summary>
    public static CHouse2D cHouse2D;

    /// <summary>
    /// On iOS and Android, Awake sets these to the screen size divided by the reference sizes in
    /// ShareMethods, so a screen twice the reference width gives 2. On other platforms both are 1.
    /// </summary>
    public float ScreenWidthScale;
    public float ScreenHeightScale;

    /// <summary>
    /// 测试用GameObject
    /// </summary>
    public GameObject gaTEST;
    /// <summary>
    /// 加载模型时，用于显示的brickDoor
    /// </summary>
    public GameObject gaLoadingBox;

    /// <summary>
    /// Prefab cloned by fnStartLoadBoxIn3D for defaultMenID, defaultChuangID, defaultLuoDiChuangID,
    /// defaultWallHole and defultYangTai products. When it is not assigned, no box is created for
    /// those sorts.
    /// </summary>
    public GameObject ga2DBox;

    private Dictionary<string, List<GameObject>> allwindoorDics;

    private Dictionary<string, float> allguashiDics;

    /// <summary>
    /// Every box produced by fnStartLoadBoxIn3D is appended here; this class only ever adds to the
    /// list.
    /// </summary>
    public List<GameObject> gaLoadBox2DList = new List<GameObject>();

    public Texture loading321;

    /// <summary>
    /// Set by MoveProductEnd to the first other product whose padded footprint overlaps the moved
    /// one. SetFurnitureAlignLocation reads it as the product to line up against, so that method
    /// must only run after MoveProductEnd has reported an overlap.
    /// </summary>
    [HideInInspector]
    public RoomProductDto intersectReferDto;

    /// <summary>
    /// FurnitureInfo3D of the product last handled by MoveProductEnd, from either view.
    /// SetFurnitureAlignLocation does nothing while it is null.
    /// </summary>
    private FurnitureInfo3D moveFurData;

    private float doorWinBoxFixNum = 10;

    /// <summary>
    /// Maps the GUID of each stacked product that recordOnProductsRelativePos hung under another
    /// object to the transform it was hung under. On restore, the object goes to that transform's
    /// parent, or to the main camera's parent when the stored transform is named Main Camera. An
    /// entry is only added when its key is absent.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, Transform> onProductsRelativePosDic = new Dictionary<string, Transform>();

    /// <summary>
    /// Same role for the 2D objects handled by recordOnProductsRelativePosInDrag2D.
    /// EndRotateProduct clears it after an undoable rotation, so each rotation starts with an empty
    /// map.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, Transform> onProductsRelativePosInDrag2DDic = new Dictionary<string, Transform>();

    /// <summary>
    /// Flattened list of everything resting on a product, filled depth first by
    /// getOnCurrentProducts. EndRotateProduct replaces it with a new list before each fill and
    /// hands it to the undo record.
    /// </summary>
    private List<RoomProductDto> onCurrentProducts = new List<RoomProductDto>();

    /// <summary>
    /// Unity runs Awake on every object in a loaded scene before any Start, so other components can
    /// already read CHouse2D.cHouse2D in their own Start.
    /// </summary>
    void Awake()
    {
        // Desktop builds keep a scale of 1, so layout values pass through unchanged.
        if(!ShareMethods.isIOSandAndroid()){
            ScreenWidthScale = 1;
            ScreenHeightScale = 1;
        }else{
            ScreenWidthScale = Screen.width/ShareMethods.iOSDefScreenWidth;
            ScreenHeightScale = Screen.height/ShareMethods.iOSDefScreenHeight;
        }
        CHouse2D.cHouse2D = this;
    }

	// Use this for initialization
	void Start ()
    {
        // Both lookups go by object name and call GetComponent on the Find result directly. The
        // scene must therefore contain HouseAnchor with a DrawRoomScript and CHouse3D with a
        // CHouse3D component before Start runs. drawRoomScript supplies houseParent, the space
        // into which collider bounds are converted below; geometry helpers are reached through the
        // static DrawRoomScript.drawRoomScript.
        drawRoomScript = GameObject.Find("HouseAnchor").GetComponent<DrawRoomScript>();
        cHouse3D = GameObject.Find("CHouse3D").GetComponent<CHouse3D>();
	}

    #region 加载窗口及门
    /// <summary>
    /// 检查门或窗在墙上加载后是否能放置下
    /// </summary>
    /// <param name="doorOrWin"></param>
    /// <param name="minDistance"></param>
    /// <returns></returns>
    public bool CheckDoorOrWinLoadingBoxWall(GameObject doorOrWin,float minDistance)
    {
        // Places a freshly loaded door or window by walking the wall list in order. It takes the
        // first non-deleted wall whose distance to the object lies between 0 and twice
        // minDistance, which is not necessarily the nearest wall. The object is moved onto the
        // wall point, turned to the wall angle plus 180 with a 90 degree y tilt, and parented to
        // the wall object. If no wall qualifies, the object is destroyed and false is returned, so
        // callers must drop their reference on false.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinLoadingBoxWall start");
        //最短距离门或窗的距离
        bool isHasWall = false;
        //获取离门窗 最近的墙线
        foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
        {
            // Null entries and walls with DeleteStatus 1 never receive openings.
            if (item == null || item.DeleteStatus == 1)
            {
                continue;
            }
            //获取这条墙的起点及终点
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            // Wall endpoints are turned from the record's double coordinates into float plan
            // points. The object's localPosition is compared with them directly, so the object
            // must already sit in the same plan space as the wall points.
            ShareMethods.GetWallBeginAndEndPoint(item, out wallBeginPoint, out wallEndPoint);
            //设置墙体起点及终点
            Vector2 ver01 = new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y);
            Vector2 ver02 = new Vector2((float)wallEndPoint.x, (float)wallEndPoint.y);
            //根据墙体起点终点获取垂直交点
            Vector2 minVec = new Vector2(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y);

            bool jd = false;
            // jiaDian is the point GetVerticalIntersectionPoint gives for the object's position
            // against this wall, and gzBoxjl is its distance from the object. This method ignores
            // the jd flag that comes back with it.
            Vector2 jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minVec, out jd);
            float gzBoxjl = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(jiaDian, minVec);

            // For a non-negative minDistance this equals 0 ≤ gzBoxjl ≤ 2 × minDistance. With
            // minDistance 60, a distance of 100 passes (|40| ≤ 60) and 130 fails (70 > 60). A
            // negative minDistance never passes.
            if (Mathf.Abs(gzBoxjl - minDistance) <= minDistance)
            {
                //设置控件离墙适当距离只差10 / 2    即焦点为控件 的一半
                doorOrWin.transform.localPosition = new Vector3(jiaDian.x, jiaDian.y, doorOrWin.transform.localPosition.z);
                // The wall angle is offset by 180 degrees. This loading placement also tilts y by
                // 90, whereas the drag placements further down keep y at 0.
                float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(ver01, ver02) + 180;
                doorOrWin.transform.localRotation = Quaternion.Euler(new Vector3(0,90,angle));
                isHasWall = true;
                GameObject wallGObj = ShareMethods.GetWallGObj(item);
                // When the wall has no scene object, the opening keeps its current parent but
                // still counts as placed and stops the search.
                if (doorOrWin != null && wallGObj != null)
                {
                    doorOrWin.transform.parent = wallGObj.transform;
                }
                break;
            }
        }
        if (!isHasWall)
        {
            // Unity defers Destroy to the end of the frame, so the object still exists for the
            // rest of this call. The false return is what tells the caller it is gone.
            Destroy(doorOrWin);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinLoadingBoxWall end");
        return isHasWall;
    }

    /// <summary>
    /// 检查门或窗是否能被墙壁吸附
    /// </summary>
    /// <param name="doorOrWin"></param>
    /// <param name="isDoor"></param>
    /// <param name="proDto"></param>
    /// <returns></returns>
    public bool CheckDoorOrWinAdsorptionWall(GameObject doorOrWin, bool isDoor, Products proDto)
    {
        // Snaps a newly dropped door or window to the first wall, in list order, that lies within
        // 120 plan units, and creates its wall record. A RoomWallDoorDto or RoomWallWindowDto is
        // added to that wall's list, keyed by the object's name. A FurnitureInfo3D with myType 1
        // for doors or 2 for windows is attached so later moves can find the record.
        // proDto.ModelList must hold at least one model, since sizes come from its first entry.
        // With no wall in reach, the object is destroyed and false is returned.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall start ");
        //最短为120个像素点
        float minRelWall = 120f;
        //获取离门窗 最近的墙线
        bool isAdsorptionWall = false;
        foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
        {
            if (item.DeleteStatus == 1)
            {
                continue;
            }
            //获取这条墙的起点及终点
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(item, out wallBeginPoint, out wallEndPoint);
            //设置墙体起点及终点
            Vector2 ver01 = new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y);
            Vector2 ver02 = new Vector2((float)wallEndPoint.x, (float)wallEndPoint.y);
            //根据墙体起点终点获取垂直交点
            Vector2 minVec = new Vector2(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y);

            bool jd = false;
            Vector2 jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minVec, out jd);
            // The distance test just below is strict, so a wall exactly 120 away is not taken. The
            // first wall under that limit wins even if a later one is closer.
            float gzBoxjl = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(jiaDian, minVec);

            //如果两点之间的距离小于 minRelWall, 则需要微调点下可以放置的位置
            if (gzBoxjl < minRelWall)
            {
                //设置控件离墙适当距离只差10 / 2    即焦点为控件 的一半
                doorOrWin.transform.localPosition = new Vector3(jiaDian.x, jiaDian.y, doorOrWin.transform.localPosition.z);
                float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(ver01, ver02) + 180;
                // This drag placement keeps y at 0, unlike the 90 degree tilt used when a model is
                // loaded.
                doorOrWin.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
                isAdsorptionWall = true;
                // The wall object is fetched here, but the opening is parented to it only after
                // the record is written. distanceFromStart is therefore measured in plan space
                // from the snapped point, not in wall-local coordinates.
                GameObject wallGObj = ShareMethods.GetWallGObj(item);
                //创建指定数据的门窗
                if (isDoor)
                {
                    RoomWallDoorDto diyDoor = new RoomWallDoorDto();
                    diyDoor.isMiniVersion = proDto.isMiniVersion;
                    diyDoor.RenderCanPassLight = proDto.RenderCanPassLight;
                    // The record's GUID is the object's name. RefreshWindowAndDoorLocation and the
                    // other lookups later match the object to this record through that name.
                    diyDoor.gUID = doorOrWin.name;
                    diyDoor.DeleteStatus = 0;
                    diyDoor.marginFloor = 0;
                    // Stored as the straight distance from the wall's begin point to the snapped
                    // point. For example, begin (0,0) and snapped point (300,0) give 300.
                    diyDoor.distanceFromStart = Vector2.Distance(ver01, jiaDian);
                    diyDoor.wallGUID = item.gUID;
                    // realSize joins ProductLength, ProductWeight and ProductHeight with '_', e.g.
                    // "900_50_2100". Later code splits on '_' and reads the first value as the
                    // opening's width along the wall. originalSize below is built from Length,
                    // Weight and Height instead.
                    diyDoor.realSize = proDto.ModelList[0].ProductLength+"_"+proDto.ModelList[0].ProductWeight+"_"+proDto.ModelList[0].ProductHeight;
                    diyDoor.doorProductID = proDto.ID;
                    diyDoor.FlipStatus = "00";
                    diyDoor.originalSize = proDto.ModelList[0].Length+"_"+proDto.ModelList[0].Weight+"_"+proDto.ModelList[0].Height;
                    item.WallDoorList.Add(diyDoor);
                    FurnitureInfo3D script = doorOrWin.AddComponent<FurnitureInfo3D>();
                    script.myProGUID = diyDoor.gUID;
                    script.myProSort = proDto.proSort;
                    // Type codes used across this class: 1 door, 2 window, 3 wall hole, and 0 for
                    // ordinary products in EndRotateProduct.
                    script.myType = 1;
                }
                else
                {
                    RoomWallWindowDto diyWin = new RoomWallWindowDto();
                    diyWin.isMiniVersion = proDto.isMiniVersion;
                    diyWin.RenderCanPassLight = proDto.RenderCanPassLight;
                    diyWin.gUID = doorOrWin.name;
                    diyWin.DeleteStatus = 0;
                    diyWin.marginFloor = 0;

                    // marginFloor was already set to 0 above. Only defaultChuangID products are
                    // raised to 120; every other window sort stays at 0.
                    if (proDto.proSort == ProduceSortList.defaultChuangID)
                    {
                        diyWin.marginFloor = 120;
                    }
                    else
                    {
                        diyWin.marginFloor = 0;
                    }
                    diyWin.distanceFromStart = Vector2.Distance(ver01, jiaDian);
                    diyWin.wallGUID = item.gUID;
                    diyWin.realSize = proDto.ModelList[0].ProductLength+"_"+proDto.ModelList[0].ProductWeight+"_"+proDto.ModelList[0].ProductHeight;
                    diyWin.doorProductID = proDto.ID;
                    diyWin.FlipStatus = "00";
                    diyWin.originalSize = proDto.ModelList[0].Length+"_"+proDto.ModelList[0].Weight+"_"+proDto.ModelList[0].Height;;
                    item.WallWindowList.Add(diyWin);
                    FurnitureInfo3D script = doorOrWin.AddComponent<FurnitureInfo3D>();
                    script.myProGUID = diyWin.gUID;
                    script.myProSort = proDto.proSort;
                    script.myType = 2;
                }
                //将门窗设置为当前墙的子
                doorOrWin.transform.parent = wallGObj.transform;
                break;
            }
        }
        if (!isAdsorptionWall)
        {
            Destroy(doorOrWin);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall end ");
        return isAdsorptionWall;
    }

    /// <summary>
    /// 检查门或窗是否能被墙壁吸附
    /// </summary>
    /// <param name="doorOrWin"></param>
    /// <param name="openingKind">0 door, 1 window, 2 hole</param>
    public void CheckDoorOrWinAdsorptionWall(GameObject doorOrWin, int openingKind)
    {
        // Re-homes an existing door, window or hole after a drop. It picks the nearest non-deleted
        // wall, snaps the object to it, and pulls it to half its width from the nearer wall end
        // when a projection check fails. In 2D it also moves the record to that wall and carries
        // the 3D object along. openingKind must agree with FurnitureInfo3D.myType (0 with 1, 1
        // with 2, 2 with 3), and the object must carry a FurnitureInfo3D and a BoxCollider. In 3D
        // the method only snaps and reparents before returning.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall start ");
        //获取离门窗 最近的墙线
        float minDistance = -1;
        // minDistance starts at -1, meaning no wall yet, so the first usable wall is always
        // accepted. Later walls replace it only when strictly closer, so ties keep the earlier
        // wall in the list.
        RoomWallDto minWall = null;
        foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
        {
            if (item == null || item.DeleteStatus == 1)
            {
                continue;
            }
            //获取这条墙的起点及终点
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(item, out wallBeginPoint, out wallEndPoint);
            // Walls whose endpoints cannot be resolved are left out of the search, unlike in the
            // Products overload above.
            if (wallBeginPoint == null || wallEndPoint == null)
            {
                continue;
            }
            //设置墙体起点及终点
            Vector2 ver01 = new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y);
            Vector2 ver02 = new Vector2((float)wallEndPoint.x, (float)wallEndPoint.y);
            //根据墙体起点终点获取垂直交点
            Vector2 minVec = new Vector2(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y);

            bool jd = false;
            Vector2 jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minVec, out jd);
            float gzBoxjl = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(jiaDian, minVec);

            if (minDistance == -1 || gzBoxjl < minDistance)
            {
                minWall = item;
                minDistance = gzBoxjl;
            }
        }


        // With no usable wall, the object stays where it is and only the marking lines and size
        // labels at the end are refreshed.
        if (minWall != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 1 ");
            //获取这条墙的起点及终点
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            // The chosen wall's endpoints and snap point are recomputed here because the loop only
            // kept the wall and its distance.
            ShareMethods.GetWallBeginAndEndPoint(minWall, out wallBeginPoint, out wallEndPoint);
            //设置墙体起点及终点
            Vector2 ver01 = new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y);
            Vector2 ver02 = new Vector2((float)wallEndPoint.x, (float)wallEndPoint.y);
            //根据墙体起点终点获取垂直交点
            Vector2 minVec = new Vector2(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y);

            bool jd = false;
            Vector2 jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minVec, out jd);


            // The component is dereferenced in the kind checks without a null check, so the object
            // must carry a FurnitureInfo3D.
            FurnitureInfo3D furnitureInfo = doorOrWin.GetComponent<FurnitureInfo3D>();
            float needWindowLength = 0;
            float needWindowhaight = 0;

            // The openingKind argument and the stored myType must both agree before the realSize width
            // is read. On a mismatch, needWindowLength stays 0 and the end clamp below puts the
            // centre exactly on the wall end.
            if (openingKind == 0 && furnitureInfo.myType == 1)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 2 ");
                RoomWallDoorDto myDoor = ShareMethods.searchDoorFromData(furnitureInfo.myProGUID, false);
                if (myDoor != null)
                {
                    // realSize is split on '_' and the first two values are kept. For example,
                    // "900_240_2100" gives needWindowLength 900 and needWindowhaight 240. The
                    // first drives the end clamp, and the second drives the ProviderVersion 2
                    // offsets further down.
                    string[] allRealSize = myDoor.realSize.Split('_');
                    needWindowLength = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[0]);
                    needWindowhaight = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[1]);
                }
            }
            else if (openingKind == 1 && furnitureInfo.myType == 2)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 3 ");
                RoomWallWindowDto myWindow = ShareMethods.searchWindowFromData(furnitureInfo.myProGUID, false);
                if (myWindow != null)
                {
                    string[] allRealSize = myWindow.realSize.Split('_');
                    needWindowLength = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[0]);
                    needWindowhaight = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[1]);
                }
            }
            else if (openingKind == 2 && furnitureInfo.myType == 3)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 4 ");
                RoomWallHoleDto myHole = ShareMethods.searchHoleFromData(furnitureInfo.myProGUID, false);
                if (myHole != null)
                {
                    string[] allRealSize = myHole.realSize.Split('_');
                    needWindowLength = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[0]);
                    needWindowhaight = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[1]);
                }
            }

            //设置控件离墙适当距离只差10 / 2    即焦点为控件 的一半
            doorOrWin.transform.localPosition = new Vector3(jiaDian.x, jiaDian.y, doorOrWin.transform.localPosition.z);
            // The raw wall angle is kept here. The 2D object later gets angle + 180, and the 3D
            // object gets -angle about y.
            float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(ver01, ver02);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 5 ");

            // bayTypePro comes from the same GetComponent call on the same object, so it is the
            // same FurnitureInfo3D as furnitureInfo. For defultYangTai products, the owning room
            // is the last room whose wall list holds the wall.
            FurnitureInfo3D bayTypePro = doorOrWin.GetComponent<FurnitureInfo3D>();
            if (bayTypePro != null && bayTypePro.myProSort == ProduceSortList.defultYangTai)
            {
                RoomDto bayInRoom = null;
                foreach (var room in ShareMethods.currentProgramData.RoomList)
                {
                    if (room.WallGUIDList.Contains(minWall.gUID))
                    {
                        bayInRoom = room;
                    }
                }
                if (bayInRoom != null)
                {
                    List<Vector2> allWallsInRoom = ShareMethods.CompositionRoomOrderPointList(minWall, bayInRoom);
                    bool isClockwise = DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(allWallsInRoom);
                }
            }


            bool isIntersection = false;
            bool isIntersection2 = false;
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 6 ");

            // Collider bounds are in world space. InverseTransformPoint brings both corners into
            // houseParent space, the space of the wall points, and the Vector2 conversion keeps
            // only x and y.
            Vector2 maxBox = drawRoomScript.houseParent.transform.InverseTransformPoint(doorOrWin.GetComponent<BoxCollider>().bounds.max);
            Vector2 minBox = drawRoomScript.houseParent.transform.InverseTransformPoint(doorOrWin.GetComponent<BoxCollider>().bounds.min);

            DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, maxBox, out isIntersection);
            DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minBox, out isIntersection2);
            // If the snap point or either bounds corner comes back with a false flag, the centre
            // is placed half the opening width from the nearer wall end. The width is divided by
            // 10 into plan units, so a width of 900 gives a margin of (900 / 10) / 2 = 45. The
            // nearer end is passed as the first point.
            if (jd == false || isIntersection == false || isIntersection2 == false)
            {
                if (Vector2.Distance(jiaDian, ver01) > Vector2.Distance(jiaDian, ver02))
                {
                    jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(ver02, ver01, (needWindowLength / 10f) / 2);
                }
                else
                {
                    jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(ver01, ver02, (needWindowLength / 10f) / 2);
                }
            }

            doorOrWin.transform.localPosition = new Vector3(jiaDian.x, jiaDian.y, doorOrWin.transform.localPosition.z);
            GameObject wallGObj = ShareMethods.GetWallGObj(minWall);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 7 ");

            // In 3D the record is not moved to the new wall here. The method also returns before
            // ReloadWallMarkingLine and refreshDoorWallSize, so those refresh only in 2D.
            if (ShareMethods.is3D)
			{
                doorOrWin.transform.parent = wallGObj.transform;
                return;
			}
            else
            {
                if (openingKind == 0)
                {
                    // The argument order of RefreshWindowAndDoorLocation is (wall, window, door,
                    // hole). openingKind 0 therefore passes the object in the door slot, and openingKind 1
                    // in the window slot.
                    RefreshWindowAndDoorLocation(wallGObj, null, doorOrWin, null, false);
                }
                else if (openingKind == 1)
                {
                    RefreshWindowAndDoorLocation(wallGObj, doorOrWin, null, null, false);
                }
                else if (openingKind == 2)
                {
                    RefreshWindowAndDoorLocation(wallGObj, null, null, doorOrWin, false);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall 8 ");

                // Rotation and reparenting happen after RefreshWindowAndDoorLocation, which
                // measures distanceFromStart from the object's localPosition while it still has
                // its previous parent.
                doorOrWin.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
                doorOrWin.transform.parent = wallGObj.transform;
                // Under ProviderVersion 2 the shift happens after reparenting, so it runs along
                // the wall object's local y. It is half of needWindowhaight in plan units: 240
                // gives (240 / 10) / 2 = 12.
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {
                    doorOrWin.transform.localPosition = new Vector3(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y + ((needWindowhaight / 10f) / 2), doorOrWin.transform.localPosition.z);
                }
                // The 3D wall is the first entry in CHouse3D.all3DWallParent whose name contains
                // the wall GUID. Without both the 3D opening and the 3D wall, the 3D side is left
                // untouched.
                GameObject win3dObj = ShareMethods.GetWinAndDoor3DGObj(doorOrWin.name);
                GameObject wall3DObj = null;
                foreach (GameObject t in CHouse3D.all3DWallParent)
                {
                    if (t.name.Contains(minWall.gUID))
                    {
                        wall3DObj = t;
                        break;
                    }
                }

                if (win3dObj != null && wall3DObj != null)
                {
                    // Under ProviderVersion 2 the 3D object is parented first, so the plan point
                    // divided by exceptNum (plan y going to local z) is taken in the 3D wall's
                    // local space. Otherwise the position is set first, and the reparent keeps the
                    // resulting world position, since Unity's parent setter preserves world pose.
                    if (ShareMethods.currentProgramData.ProviderVersion == 2)
                    {
                        win3dObj.transform.parent = wall3DObj.transform;
                        if (furnitureInfo.myType == 1 || furnitureInfo.myType == 3)
                        {
                            win3dObj.transform.localPosition = new Vector3(jiaDian.x / ShareMethods.exceptNum,
                            win3dObj.transform.localPosition.y, jiaDian.y / ShareMethods.exceptNum);
                        }
                        else if (furnitureInfo.myType == 2)
                        {
                            win3dObj.transform.localPosition = new Vector3(jiaDian.x / ShareMethods.exceptNum,
                            win3dObj.transform.localPosition.y, jiaDian.y / ShareMethods.exceptNum);
                        }
                    }
                    else
                    {
                        win3dObj.transform.localPosition = new Vector3(doorOrWin.transform.localPosition.x / ShareMethods.exceptNum,
                            win3dObj.transform.localPosition.y, doorOrWin.transform.localPosition.y / ShareMethods.exceptNum);
                        win3dObj.transform.parent = wall3DObj.transform;
                    }
                    win3dObj.transform.localEulerAngles = new Vector3(0, -angle, 0);
                    // When getXNT returns an object, its FurnitureInfo3D gets the 3D wall as
                    // parentWall.
                    GameObject newScaleObj = CHouse3D_Drag.getXNT(win3dObj);
                    if (newScaleObj != null)
                    {
                        var scaleGObjInfo = newScaleObj.GetComponent<FurnitureInfo3D>();
                        scaleGObjInfo.parentWall = wall3DObj;
                    }
                    if (ShareMethods.currentProgramData.ProviderVersion == 2)
                    {
                        if (furnitureInfo.myType == 1 || furnitureInfo.myType == 3)
                        {
                            // Under ProviderVersion 2, doors and holes are pushed back along their
                            // local forward axis by half of needWindowhaight / 1000. For example,
                            // 240 gives 0.12.
                            float moveY = (needWindowhaight / 1000f) / 2;
                            win3dObj.transform.position += win3dObj.transform.TransformDirection(Vector3.forward * (-moveY));
                        }
                    }

                    // defultYangTai products on other provider versions are instead pushed 0.06
                    // forward along the object's local forward axis.
                    if (bayTypePro.myProSort == ProduceSortList.defultYangTai)
                    {
                        if (ShareMethods.currentProgramData.ProviderVersion != 2)
                        {
                            win3dObj.transform.position += win3dObj.transform.TransformDirection(Vector3.forward * 0.06f);
                        }
                    }
                }
            }
        }
        // Reached only in 2D or when no wall was found, because the 3D path returns earlier.
        drawRoomScript.ReloadWallMarkingLine();

        DrawLineTo2D.current.refreshDoorWallSize();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CheckDoorOrWinAdsorptionWall end ");
    }

    /// <summary>
    /// 刷新门窗 离墙 的距离
    /// </summary>
    public void RefreshWindowAndDoorLocation(GameObject _currentWallObj, GameObject _winObj, GameObject _doorObj, GameObject _holeObj, bool searchDeleteWall = false)
    {
        // Moves the wall record of a window, door or hole to the wall whose object is
        // _currentWallObj, recomputes distanceFromStart from the object's localPosition, and
        // rebuilds the 3D wall meshes. Wall objects are named by wall GUID. Only the first
        // non-null argument carrying a FurnitureInfo3D is handled, checked as window, then door,
        // then hole. With searchDeleteWall set, the record and its old wall may also come from
        // deleted walls.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefreshWindowAndDoorLocation start ");
        if (_winObj != null && _winObj.GetComponent<FurnitureInfo3D>() != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("RefreshWindowAndDoorLocation 1 ");
            FurnitureInfo3D fwInfo = _winObj.GetComponent<FurnitureInfo3D>();
            RoomWallWindowDto myWallWindow = fwInfo.GetMyWinDto(searchDeleteWall);
            if (myWallWindow != null)
            {
                // The old wall is the one the record names. If searchDeleteWall is set and it is
                // not among the live walls, the deleted walls are searched. If there is still no
                // match, nothing changes.
                RoomWallDto oldWallDto = ShareMethods.GetWallDataByGUID(myWallWindow.wallGUID);
                if (searchDeleteWall && oldWallDto == null)
                {
                    oldWallDto = ShareMethods.GetDeleteWallDataByGUID(myWallWindow.wallGUID);
                }
                if (oldWallDto == null)
                {
                    return;
                }

                // wallGUID is overwritten before the new wall and its endpoints are checked. A
                // return in the checks just below therefore leaves the record naming
                // _currentWallObj with its old distance.
                myWallWindow.wallGUID = _currentWallObj.name;
                RoomWallDto newWallDto = ShareMethods.GetWallDataByGUID(_currentWallObj.name);
                if (newWallDto == null)
                {
                    return;
                }
                RoomPointDto wallBeginPoint = null;
                RoomPointDto wallEndPoint = null;
                ShareMethods.GetWallBeginAndEndPoint(newWallDto, out wallBeginPoint, out wallEndPoint);

                //获取这条墙的起点及终点
                if (wallBeginPoint == null || wallEndPoint == null)
                {
                    return;
                }

                // distanceFromStart is the plain distance from the new wall's begin point to the
                // object's localPosition, so the object must already be in plan space on that
                // wall.
                myWallWindow.distanceFromStart = Vector2.Distance(new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y), new Vector2(_winObj.transform.localPosition.x, _winObj.transform.localPosition.y));
                RoomWallWindowDto myWindow = null;
                // The record is moved between the walls' lists only when the wall changed. The
                // entry is found by the object name containing its GUID, and only the first match
                // is moved.
                if (oldWallDto.gUID != newWallDto.gUID)
                {
                    if (oldWallDto.WallWindowList != null)
                    {
                        foreach (var item in oldWallDto.WallWindowList)
                        {
                            if (item == null)
                            {
                                continue;
                            }
                            if (_winObj.name.Contains(item.gUID))
                            {
                                myWindow = item;
                                oldWallDto.WallWindowList.Remove(item);
                                break;
                            }
                        }
                    }
                    newWallDto.WallWindowList.Add(myWindow);
                }

                // The old wall's mesh is rebuilt only while it is not deleted. The new wall's mesh
                // is always rebuilt, and its hole object is refreshed for this opening's GUID.
                if (oldWallDto != null && oldWallDto.DeleteStatus == 0)
                {
                    CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(oldWallDto);
                }
                if (newWallDto != null)
                {
                    CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(newWallDto);
                    DownloadAndCreateAssect.downloadAndCreateAssect.RefreshWallHoleObj(newWallDto,myWallWindow.gUID);
                }
            }
        }
        else if (_doorObj != null && _doorObj.GetComponent<FurnitureInfo3D>() != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("RefreshWindowAndDoorLocation 3 ");
            FurnitureInfo3D fwInfo = _doorObj.GetComponent<FurnitureInfo3D>();
            // Only objects with myType 1 are handled. Because the branches are exclusive, a door
            // object of another type changes nothing and the hole argument is not examined either.
            if (fwInfo.myType == 1)
            {
                RoomWallDoorDto myWallDoor = fwInfo.GetMyDoorDto(searchDeleteWall);
                if (myWallDoor != null)
                {
                    RoomWallDto oldWallDto = ShareMethods.GetWallDataByGUID(myWallDoor.wallGUID);
                    if (searchDeleteWall && oldWallDto == null)
                    {
                        oldWallDto = ShareMethods.GetDeleteWallDataByGUID(myWallDoor.wallGUID);
                    }
                    if (oldWallDto == null)
                    {
                        return;
                    }

                    myWallDoor.wallGUID = _currentWallObj.name;
                    RoomWallDto newWallDto = ShareMethods.GetWallDataByGUID(_currentWallObj.name);
                    if (newWallDto == null)
                    {
                        return;
                    }
                    RoomPointDto wallBeginPoint = null;
                    RoomPointDto wallEndPoint = null;
                    ShareMethods.GetWallBeginAndEndPoint(newWallDto, out wallBeginPoint, out wallEndPoint);

                    //获取这条墙的起点及终点
                    if (wallBeginPoint == null || wallEndPoint == null)
                    {
                        return;
                    }
                    myWallDoor.distanceFromStart = Vector2.Distance(new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y), new Vector2(_doorObj.transform.localPosition.x, _doorObj.transform.localPosition.y));
                    RoomWallDoorDto myDoor = null;
                    if (oldWallDto.gUID != newWallDto.gUID)
                    {
                        if (oldWallDto.WallDoorList != null)
                        {
                            foreach (var item in oldWallDto.WallDoorList)
                            {
                                if (item == null)
                                {
                                    continue;
                                }
                                if (_doorObj.name.Contains(item.gUID))
                                {
                                    myDoor = item;
                                    oldWallDto.WallDoorList.Remove(item);
                                    break;
                                }
                            }
                        }
                        newWallDto.WallDoorList.Add(myDoor);
                    }

                    if (oldWallDto != null && oldWallDto.DeleteStatus == 0)
                    {
                        CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(oldWallDto);
                    }
                    if (newWallDto != null)
                    {
                        CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(newWallDto);
                        DownloadAndCreateAssect.downloadAndCreateAssect.RefreshWallHoleObj(newWallDto,myWallDoor.gUID);
                    }
                }
            }
        }
        else if (_holeObj != null && _holeObj.GetComponent<FurnitureInfo3D>() != null)
        {
            // The hole branch repeats the window steps using the wall's WallHoleList and
            // GetMyHoleDto.
            ShareMethods.shareMethods.AddLogStrMessage("RefreshWindowAndDoorLocation 4 ");
            FurnitureInfo3D fwInfo = _holeObj.GetComponent<FurnitureInfo3D>();
            RoomWallHoleDto myWallHole = fwInfo.GetMyHoleDto(searchDeleteWall);
            if (myWallHole != null)
            {
                RoomWallDto oldWallDto = ShareMethods.GetWallDataByGUID(myWallHole.wallGUID);
                if (searchDeleteWall && oldWallDto == null)
                {
                    oldWallDto = ShareMethods.GetDeleteWallDataByGUID(myWallHole.wallGUID);
                }
                if (oldWallDto == null)
                {
                    return;
                }

                myWallHole.wallGUID = _currentWallObj.name;
                RoomWallDto newWallDto = ShareMethods.GetWallDataByGUID(_currentWallObj.name);
                if (newWallDto == null)
                {
                    return;
                }
                RoomPointDto wallBeginPoint = null;
                RoomPointDto wallEndPoint = null;
                ShareMethods.GetWallBeginAndEndPoint(newWallDto, out wallBeginPoint, out wallEndPoint);

                //获取这条墙的起点及终点
                if (wallBeginPoint == null || wallEndPoint == null)
                {
                    return;
                }

                myWallHole.distanceFromStart = Vector2.Distance(new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y), new Vector2(_holeObj.transform.localPosition.x, _holeObj.transform.localPosition.y));
                RoomWallHoleDto myHole = null;
                if (oldWallDto.gUID != newWallDto.gUID)
                {
                    if (oldWallDto.WallHoleList != null)
                    {
                        foreach (var item in oldWallDto.WallHoleList)
                        {
                            if (item == null)
                            {
                                continue;
                            }
                            if (_holeObj.name.Contains(item.gUID))
                            {
                                myHole = item;
                                oldWallDto.WallHoleList.Remove(item);
                                break;
                            }
                        }
                    }
                    newWallDto.WallHoleList.Add(myHole);
                }

                if (oldWallDto != null && oldWallDto.DeleteStatus == 0)
                {
                    CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(oldWallDto);
                }
                if (newWallDto != null)
                {
                    CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(newWallDto);
                    DownloadAndCreateAssect.downloadAndCreateAssect.RefreshWallHoleObj(newWallDto,myWallHole.gUID);
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefreshWindowAndDoorLocation end ");
    }

    /// <summary>
    /// 移动门窗  结束
    /// </summary>
    public void new_MoveWinAndDoorEnd(GameObject _2dObj,RoomWallDoorDto cDoor,RoomWallWindowDto cWin,RoomWallHoleDto cHole)
    {
        // Finishes dragging an opening when the caller already holds its record. The nearest
        // non-deleted wall is chosen, and the object is snapped, turned to the wall angle plus
        // 180, pulled in from the wall ends if needed, and parented to the wall object. The width
        // comes from the first non-null record among cDoor, cWin and cHole. In 2D the record is
        // re-homed through new_RefreshWindowAndDoorLocation before reparenting. In 3D the method
        // returns after reparenting, before ReloadWallMarkingLine.
        ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd begin");

        if (_2dObj == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd _2dObj != null");


        GameObject doorOrWin = _2dObj;
        float minDistance = -1;
        RoomWallDto minWall = null;
        foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
        {
            if (item.DeleteStatus == 1)
            {
                continue;
            }
            //获取这条墙的起点及终点
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(item, out wallBeginPoint, out wallEndPoint);
            //设置墙体起点及终点
            Vector2 ver01 = new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y);
            Vector2 ver02 = new Vector2((float)wallEndPoint.x, (float)wallEndPoint.y);
            //根据墙体起点终点获取垂直交点
            Vector2 minVec = new Vector2(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y);

            bool jd = false;
            Vector2 jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minVec, out jd);
            float gzBoxjl = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(jiaDian, minVec);

            // Same nearest-wall rule as the openingKind overload: -1 means no wall yet, and ties
            // keep the earlier wall.
            if (minDistance == -1 || gzBoxjl < minDistance)
            {
                minWall = item;
                minDistance = gzBoxjl;
            }
        }
        if (minWall != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd _minWall != null");

            //获取这条墙的起点及终点
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(minWall, out wallBeginPoint, out wallEndPoint);
            //设置墙体起点及终点
            Vector2 ver01 = new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y);
            Vector2 ver02 = new Vector2((float)wallEndPoint.x, (float)wallEndPoint.y);
            //根据墙体起点终点获取垂直交点
            Vector2 minVec = new Vector2(doorOrWin.transform.localPosition.x, doorOrWin.transform.localPosition.y);

            bool jd = false;
            Vector2 jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minVec, out jd);

            float needWindowLength = 0;

            if (cDoor != null)
            {
                string[] allRealSize = cDoor.realSize.Split('_');
                needWindowLength = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[0]);
            }
            else if (cWin != null)
            {
                string[] allRealSize = cWin.realSize.Split('_');
                needWindowLength = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[0]);
            }
            else if (cHole != null)
            {
                string[] allRealSize = cHole.realSize.Split('_');
                needWindowLength = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(allRealSize[0]);
            }
            ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd set doorOrWin.transform.localPosition");

            //设置控件离墙适当距离只差10 / 2    即焦点为控件 的一半
            doorOrWin.transform.localPosition = new Vector3(jiaDian.x, jiaDian.y, doorOrWin.transform.localPosition.z);
            float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(ver01, ver02) + 180;
            // Unlike the openingKind overload, the rotation is applied before the collider bounds
            // are read for the end check.
            doorOrWin.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));

            bool isIntersection = false;
            bool isIntersection2 = false;
            Vector2 maxBox = drawRoomScript.houseParent.transform.InverseTransformPoint(doorOrWin.GetComponent<BoxCollider>().bounds.max);

            Vector2 minBox =drawRoomScript.houseParent.transform.InverseTransformPoint(doorOrWin.GetComponent<BoxCollider>().bounds.min);

            DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, maxBox, out isIntersection);
            DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(ver01, ver02, minBox, out isIntersection2);
            // Same end clamp as above: half the realSize width over 10 from the nearer end, so a
            // width of 800 gives 40.
            if (jd == false || isIntersection == false || isIntersection2 == false)
            {
                if (Vector2.Distance(jiaDian, ver01) > Vector2.Distance(jiaDian, ver02))
                {
                    jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(ver02, ver01, (needWindowLength / 10f) / 2);
                }
                else
                {
                    jiaDian = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(ver01, ver02, (needWindowLength / 10f) / 2);
                }
            }
            doorOrWin.transform.localPosition = new Vector3(jiaDian.x, jiaDian.y, doorOrWin.transform.localPosition.z);

            ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd set doorOrWin.transform.localPosition end");
            GameObject wallGObj = ShareMethods.GetWallGObj(minWall);
            if (ShareMethods.is3D)
			{
                ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd ShareMethods.is3D");
                doorOrWin.transform.parent = wallGObj.transform;
                return;
            }
            else
            {
                // Runs while the object still has its previous parent, so distanceFromStart is
                // measured from that parent-space position. The reparent to the wall follows.
                new_RefreshWindowAndDoorLocation(wallGObj,cDoor,cWin,cHole);
                ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd new_RefreshWindowAndDoorLocation end");
                doorOrWin.transform.parent = wallGObj.transform;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("new_MoveWinAndDoorEnd end");
        DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
    }

    /// <summary>
    /// Record-driven version of RefreshWindowAndDoorLocation. It finds the 2D object by the
    /// record's GUID, points the record at _currentWallObj, recomputes distanceFromStart, and moves
    /// the record between the walls' lists when the wall changed. Branches run as window, then
    /// door, then hole, and only the first non-null record is handled. Both wall meshes are
    /// rebuilt. The old wall is rebuilt whatever its DeleteStatus, and RefreshWallHoleObj is not
    /// called.
    /// </summary>
    public void new_RefreshWindowAndDoorLocation(GameObject _currentWallObj, RoomWallDoorDto cDoor, RoomWallWindowDto cWin, RoomWallHoleDto cHole)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("new_RefreshWindowAndDoorLocation start ");
        if (cWin != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("new_RefreshWindowAndDoorLocation 1 ");
            GameObject winGObj = ShareMethods.GetWinAndDoor2DGObj(cWin.gUID, false);
            RoomWallDto oldWallDto = ShareMethods.GetWallDataByGUID(cWin.wallGUID);
            cWin.wallGUID = _currentWallObj.name;
            RoomWallDto newWallDto = ShareMethods.GetWallDataByGUID(_currentWallObj.name);

            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(newWallDto, out wallBeginPoint, out wallEndPoint);

            cWin.distanceFromStart = Vector2.Distance(new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y), new Vector2(winGObj.transform.localPosition.x, winGObj.transform.localPosition.y));
            RoomWallWindowDto myWindow = null;
            // The entry removed from the old wall is the first whose GUID appears inside the 2D
            // object's name. It is then appended to the new wall's list.
            if (oldWallDto.gUID != newWallDto.gUID)
            {
                if (oldWallDto.WallWindowList != null)
                {
                    foreach (var item in oldWallDto.WallWindowList)
                    {
                        if (winGObj.name.Contains(item.gUID))
                        {
                            myWindow = item;
                            oldWallDto.WallWindowList.Remove(item);
                            break;
                        }
                    }
                }
                newWallDto.WallWindowList.Add(myWindow);
            }
            if (oldWallDto != null)
            {
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(oldWallDto);
            }
            if (newWallDto != null)
            {
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(newWallDto);
            }

        }
        else if (cDoor != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("new_RefreshWindowAndDoorLocation 2 ");
            GameObject doorGObj = ShareMethods.GetWinAndDoor2DGObj(cDoor.gUID, false);
            RoomWallDto oldWallDto = ShareMethods.GetWallDataByGUID(cDoor.wallGUID);
            cDoor.wallGUID = _currentWallObj.name;
            RoomWallDto newWallDto = ShareMethods.GetWallDataByGUID(_currentWallObj.name);
            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(newWallDto, out wallBeginPoint, out wallEndPoint);
            cDoor.distanceFromStart = Vector2.Distance(new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y), new Vector2(doorGObj.transform.localPosition.x, doorGObj.transform.localPosition.y));
            RoomWallDoorDto myDoor = null;
            if (oldWallDto.gUID != newWallDto.gUID)
            {
                if (oldWallDto.WallDoorList != null)
                {
                    foreach (var item in oldWallDto.WallDoorList)
                    {
                        if (doorGObj.name.Contains(item.gUID))
                        {
                            myDoor = item;
                            oldWallDto.WallDoorList.Remove(item);
                            break;
                        }
                    }
                }
                newWallDto.WallDoorList.Add(myDoor);
            }
            if (oldWallDto != null)
            {
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(oldWallDto);
            }
            if (newWallDto != null)
            {
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(newWallDto);
            }
        }
        else if (cHole != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("new_RefreshWindowAndDoorLocation 3 ");
            GameObject holeGObj = ShareMethods.GetWinAndDoor2DGObj(cHole.gUID, false);
            RoomWallDto oldWallDto = ShareMethods.GetWallDataByGUID(cHole.wallGUID);
            cHole.wallGUID = _currentWallObj.name;
            RoomWallDto newWallDto = ShareMethods.GetWallDataByGUID(_currentWallObj.name);

            RoomPointDto wallBeginPoint = null;
            RoomPointDto wallEndPoint = null;
            ShareMethods.GetWallBeginAndEndPoint(newWallDto, out wallBeginPoint, out wallEndPoint);

            cHole.distanceFromStart = Vector2.Distance(new Vector2((float)wallBeginPoint.x, (float)wallBeginPoint.y), new Vector2(holeGObj.transform.localPosition.x, holeGObj.transform.localPosition.y));
            RoomWallHoleDto myWindow = null;
            if (oldWallDto.gUID != newWallDto.gUID)
            {
                if (oldWallDto.WallHoleList != null)
                {
                    foreach (var item in oldWallDto.WallHoleList)
                    {
                        if (holeGObj.name.Contains(item.gUID))
                        {
                            myWindow = item;
                            oldWallDto.WallHoleList.Remove(item);
                            break;
                        }
                    }
                }
                newWallDto.WallHoleList.Add(myWindow);

            }
            if (oldWallDto != null)
            {
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(oldWallDto);
            }
            if (newWallDto != null)
            {
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(newWallDto);
            }

        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("new_RefreshWindowAndDoorLocation end ");
    }
    #endregion

    #region 模型初次加载至家具布置并 开始拖拽
    /// <summary>
    /// 拖动费2D 模型 创建立体框
    /// </summary>
    /// <param name="productParms2dTo3d"></param>
    /// <param name="vec2"></param>
    /// <param name="ga2D"></param>
    /// <param name="box"></param>
    /// <param name="boxName"></param>
    /// <param name="marginFloor"></param>
    /// <param name="modelLength"></param>
    /// <param name="modelWidth"></param>
    /// <param name="modelHeight"></param>
    public void fnStartLoadBoxIn3D(Products productParms2dTo3d, Vector2 vec2, GameObject ga2D ,out GameObject box,string boxName,float marginFloor = 0, int modelLength = 0, int modelWidth = 0, int modelHeight = 0)
    {
        // Creates the placeholder box shown in 3D while a product model loads. vec2 is a plan
        // point and becomes the box's x and z after division by exceptNum. Opening sorts use
        // ga2DBox turned to the wall of ga2D's parent; all other sorts use gaLoadingBox. The box
        // is scaled from the first model's size divided by 1000, or from modelLength, modelWidth
        // and modelHeight when the product has no models. box stays null when the needed prefab is
        // not assigned.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnStartLoadBoxIn3D start productParms2dTo3d ");
        box = null;
        FurnitureData a = new FurnitureData();
        a.furLocation = new Vector2(vec2.x / ShareMethods.exceptNum, vec2.y / ShareMethods.exceptNum);
        // Ornaments ignore the marginFloor argument. A ray is cast down from height 2 at the
        // product's x,z, and the first collider hit gives the height, stored times exceptNum. With
        // no hit the height is 0.
        if (productParms2dTo3d.proSort == ProduceSortList.defaultShiPinID)
        {
            Vector3 v3 = new Vector3(a.furLocation.x, 2, a.furLocation.y);
            Ray ray = new Ray(v3, Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                a.marginFloor = hit.point.y * ShareMethods.exceptNum;
            }
            else
            {
                a.marginFloor = 0;
            }
        }
        else
        {
            a.marginFloor = marginFloor;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnStartLoadBoxIn3D  1 ");

        if (productParms2dTo3d.proSort == ProduceSortList.defaultMenID ||
            productParms2dTo3d.proSort == ProduceSortList.defaultChuangID ||
            productParms2dTo3d.proSort == ProduceSortList.defaultLuoDiChuangID ||
            productParms2dTo3d.proSort == ProduceSortList.defaultWallHole ||
            productParms2dTo3d.proSort == ProduceSortList.defultYangTai)
        {
            if (ga2DBox)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnStartLoadBoxIn3D 2 ");
                float length = modelLength;
                float width = modelWidth;
                float height = modelHeight;
                if (productParms2dTo3d.ModelList != null && productParms2dTo3d.ModelList.Count > 0)
                {
                    length = productParms2dTo3d.ModelList[0].Length;
                    width = productParms2dTo3d.ModelList[0].Weight;
                    height = productParms2dTo3d.ModelList[0].Height;
                }
                // For example, a model of 900 × 500 × 2100 gives a scale of (0.9, 0.5, 2.1).
                Vector3 scaleInfo = new Vector3(length / 1000f, width / 1000f, height / 1000f);

                Vector3 _oldLocation = new Vector3(a.furLocation.x, a.marginFloor / ShareMethods.exceptNum, a.furLocation.y);
                GameObject box2 = Instantiate(ga2DBox, _oldLocation, ga2DBox.transform.rotation);
                box2.transform.localScale = scaleInfo;
                Vector3 ga3Rotate = ga2DBox.transform.localEulerAngles;
                // The box is turned about y by the negative angle of the wall named by ga2D's
                // parent, so ga2D must already be parented to a wall object. The next line then
                // forces x to -90 while keeping the new y and z.
                box2.transform.Rotate(ga3Rotate.x, -ShareMethods.GetWallAngle(null,ga2D.transform.parent.name), ga3Rotate.z);

                box2.transform.localEulerAngles = new Vector3(-90,box2.transform.localEulerAngles.y,box2.transform.localEulerAngles.z);
                // defaultMenID, defaultLuoDiChuangID and defaultWallHole boxes are put at y 0
                // whatever marginFloor said. defaultChuangID and defultYangTai boxes keep the
                // computed height.
                if (productParms2dTo3d.proSort == ProduceSortList.defaultMenID || productParms2dTo3d.proSort == ProduceSortList.defaultLuoDiChuangID || productParms2dTo3d.proSort == ProduceSortList.defaultWallHole)
                {
                    box2.transform.position = new Vector3(box2.transform.position.x, 0, box2.transform.position.z);
                }
                box = box2;
            }
        }
        else
        {
            if (gaLoadingBox)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnStartLoadBoxIn3D 3 ");
                float length = modelLength;
                float width = modelWidth;
                float height = modelHeight;
                if (productParms2dTo3d.ModelList != null && productParms2dTo3d.ModelList.Count > 0)
                {
                    length = productParms2dTo3d.ModelList[0].Length;
                    width = productParms2dTo3d.ModelList[0].Weight;
                    height = productParms2dTo3d.ModelList[0].Height;
                }
                Vector3 scaleInfo = new Vector3(length / 1000f, width / 1000f, height / 1000f);
                Vector3 _oldLocation = new Vector3(a.furLocation.x, a.marginFloor / ShareMethods.exceptNum, a.furLocation.y);
                GameObject box2 = Instantiate(gaLoadingBox, _oldLocation, gaLoadingBox.transform.rotation);
                box2.transform.localScale = scaleInfo;
                box = box2;
            }
        }
        // Without a name, the clone keeps the "(Clone)" name Unity's Instantiate gives it.
        // Otherwise it is named boxName plus "_3D".
        if (boxName != string.Empty)
        {
            box.name = boxName + "_3D";
        }
        gaLoadBox2DList.Add(box);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("fnStartLoadBoxIn3D  end ");
	}
    #endregion

    #region 摆放家具控制人及相关方法
    /// <summary>
    /// Coroutine started by MoveProductEnd that snaps a dropped 2D product against the walls of its
    /// room. It takes the product's collider box in plan space and finds which room each corner
    /// lies in. It then measures the smallest gaps to the walls the box touches: y gaps for
    /// near-horizontal walls, x gaps for the rest. The shift is chosen from which corners are
    /// inside the room and leaves fixWall between product and wall. The plan coordinate is written
    /// into cProductDto, and _3dObj is moved to match.
    /// </summary>
    private IEnumerator checkFurnitureIsAdsorbentWall(GameObject proObj, RoomProductDto cProductDto, GameObject _3dObj)

    {
        // Unity runs a started coroutine only up to its first yield, so MoveProductEnd finishes
        // its own work, including the overlap check on the unsnapped coordinate, before anything
        // below runs.
        yield return new WaitForEndOfFrame();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  start ");
        Vector2 proV2 = new Vector2(proObj.transform.localPosition.x, proObj.transform.localPosition.y);
        if (proObj.GetComponent<BoxCollider>() != null)
        {
            BoxCollider box = proObj.GetComponent<BoxCollider>();
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  1 ");
            // Bounds are in world space. Converting min and max into houseParent space gives the
            // left-down and right-top corners, from which the other two are built. The box is
            // axis-aligned and ignores the product's rotation.
            Vector2 leftDownV2 = drawRoomScript.houseParent.transform.InverseTransformPoint(box.bounds.min);
            Vector2 rightTopV2 = drawRoomScript.houseParent.transform.InverseTransformPoint(box.bounds.max);
            Vector2 leftTopV2 = new Vector2(leftDownV2.x, rightTopV2.y);
            Vector2 rightDownV2 = new Vector2(rightTopV2.x, leftDownV2.y);
            Vector2 AngleDot = new Vector2();
            List<Vector2> proV2s = new List<Vector2>();
            proV2s.Add(leftTopV2);
            proV2s.Add(leftDownV2);
            proV2s.Add(rightDownV2);
            proV2s.Add(rightTopV2);
            Polygon2 proPoly = new Polygon2(proV2s.ToArray());
            proPoly.UpdateEdges();
            float gObjWidth = Mathf.Abs(rightTopV2.x - leftTopV2.x);
            float gObjHeight = Mathf.Abs(rightTopV2.y - rightDownV2.y);


            RoomDto productInRoom = null;
            // A stored room GUID wins. Otherwise the first corner found inside a room decides,
            // checked in the order left-down, right-top, left-top, right-down, and that room is
            // written back to the record.
            if (cProductDto.RoomDtoGuid != null && cProductDto.RoomDtoGuid != string.Empty)
            {
                productInRoom = ShareMethods.GetRoomDtoDataByGUID((cProductDto.RoomDtoGuid));
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  2 ");

            string leftDownRoom = ShareMethods.GetLoactionInRoomInside_lantavia(leftDownV2);
            string rightTopRoom = ShareMethods.GetLoactionInRoomInside_lantavia(rightTopV2);
            string leftTopRoom = ShareMethods.GetLoactionInRoomInside_lantavia(leftTopV2);
            string rightDownRoom = ShareMethods.GetLoactionInRoomInside_lantavia(rightDownV2);
            if (productInRoom == null)
            {
                if (leftDownRoom != null || rightTopRoom != null || leftTopRoom != null || rightDownRoom != null)
                {
                    if (leftDownRoom != null)
                    {
                        cProductDto.RoomDtoGuid = leftDownRoom;
                        productInRoom = ShareMethods.GetRoomDtoDataByGUID(leftDownRoom);
                    }
                    else if (rightTopRoom != null)
                    {
                        cProductDto.RoomDtoGuid = rightTopRoom;
                        productInRoom = ShareMethods.GetRoomDtoDataByGUID(rightTopRoom);
                    }
                    else if (leftTopRoom != null)
                    {
                        cProductDto.RoomDtoGuid = leftTopRoom;
                        productInRoom = ShareMethods.GetRoomDtoDataByGUID(leftTopRoom);
                    }
                    else if (rightDownRoom != null)
                    {
                        cProductDto.RoomDtoGuid = rightDownRoom;
                        productInRoom = ShareMethods.GetRoomDtoDataByGUID(rightDownRoom);
                    }
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  3 ");
            // fixWall is the clearance, in plan units, that every shift below leaves between the
            // product edge and the wall.
            float fixWall = 5f;
            Vector3 moveEndV3 = proObj.transform.localPosition;
            if (productInRoom != null)
            {
                Vector2 verOne = Vector2.zero;
                Vector2 verTwo = Vector2.zero;
                bool dbPan = true;
                float MinJuli_GaoDu = 0;
                float MinJuli_KuanDu = 0;
                bool isFirstMinJuli_GaoDu = true;
                bool isFirstMinJuli_KuanDu = true;
                RoomWallDto MinJuli_GaoDuWall = null;
                RoomWallDto MinJuli_KuanDuWall = null;
                foreach (string item in productInRoom.WallGUIDList)
                {
                    RoomWallDto onWallDto = ShareMethods.GetWallDataByGUID(item);
                    if (onWallDto == null || onWallDto.DeleteStatus == 1)
                    {
                        continue;
                    }
                    RoomPointDto begin = null;
                    RoomPointDto end = null;
                    ShareMethods.GetWallBeginAndEndPoint(onWallDto, out begin, out end);
                    //获取这条墙的起点及终点

                    if (begin == null || end == null)
                    {
                        continue;
                    }

                    Vector2 beginV2 = new Vector2((float)begin.x, (float)begin.y);
                    Vector2 endV2 = new Vector2((float)end.x, (float)end.y);
                    // getp builds a point array from the wall with parameter 5. The points are
                    // copied in reverse order before the polygon is built, and the product box is
                    // tested against it as a convex polygon.
                    Vector2[] ourp1 = DrawRoomScript.drawRoomScript.shareMathD.getp(beginV2, endV2, 5f);
                    //反转
                    int length1 = ourp1.Length - 1;
                    Vector2[] ourp2 = new Vector2[ourp1.Length];

                    foreach (var item1 in ourp1)
                    {
                        ourp2[length1] = item1;
                        length1--;
                    }
                    Polygon2 off_poly = new Polygon2(ourp2);
                    off_poly.UpdateEdges();
                    // Only walls whose polygon meets the product box count. The wall angle is
                    // taken as an absolute integer: below 45, between 135 and 225, or above 315 it
                    // counts as near horizontal and gives a y gap, for example at 180. Any other
                    // angle, including exactly 45, 135, 225 and 315, gives an x gap, for example
                    // at 90.
                    if (Intersection.TestConvexPolygon2ConvexPolygon2(proPoly, off_poly))
                    {
                        //检查商品边线与墙体之间是否相交,相交则记录最短距离
                        int GuiJi = Mathf.Abs((int)ShareMethods.GetWallAngle(onWallDto, null));
                        //0 - 45, 135-225, 315-360可归为 靠高度计算，剩余为靠宽度线计算
                        if (GuiJi < 45 || (GuiJi < 225 && GuiJi > 135) || (GuiJi > 315))
                        {
                            bool isJiaDian = false;
                            Vector2 duiYingVer2 = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(beginV2, endV2, proV2, out isJiaDian);
                            // The gap is measured along one axis only, from the product centre to
                            // the point GetVerticalIntersectionPoint returns on the wall. The
                            // smallest such gap and its wall are kept.
                            float kjl = Mathf.Abs(proV2.y - duiYingVer2.y);
                            //计算最小距离
                            if (isFirstMinJuli_GaoDu)
                            {
                                isFirstMinJuli_GaoDu = false;
                                MinJuli_GaoDu = kjl;
                                MinJuli_GaoDuWall = onWallDto;
                            }
                            else
                            {
                                if (kjl < MinJuli_GaoDu)
                                {
                                    MinJuli_GaoDu = kjl;
                                    MinJuli_GaoDuWall = onWallDto;
                                }
                            }
                        }
                        else
                        {
                            bool isJiaDian = false;
                            Vector2 duiYingVer2 = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(beginV2, endV2, proV2, out isJiaDian);
                            // Same minimum tracking as above, but along x, for walls that are not
                            // near horizontal.
                            float kjl = Mathf.Abs(proV2.x - duiYingVer2.x);
                            //计算最小距离
                            if (isFirstMinJuli_KuanDu)
                            {
                                isFirstMinJuli_KuanDu = false;
                                MinJuli_KuanDu = kjl;
                                MinJuli_KuanDuWall = onWallDto;
                            }
                            else
                            {
                                if (kjl < MinJuli_KuanDu)
                                {
                                    MinJuli_KuanDu = kjl;
                                    MinJuli_KuanDuWall = onWallDto;
                                }
                            }
                        }


                        // The first touching wall's endpoints are kept. A later touching wall that
                        // shares one of them sets AngleDot to that shared point, which is used
                        // when only one corner is inside the room. A point of (0,0) counts as no
                        // corner.
                        if (dbPan)
                        {
                            verOne = beginV2;
                            verTwo = endV2;
                            dbPan = false;
                        }
                        else if (verOne == beginV2 || verTwo == beginV2)
                        {
                            AngleDot = beginV2;
                        }
                        else if (verOne == endV2 || verTwo == endV2)
                        {
                            AngleDot = endV2;
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  4 ");
                    }
                }
                // When the corners fall in different rooms, gaps larger than half the box size on
                // that axis are reset to 0, so only walls that cut through the box count.
                if (leftDownRoom != rightTopRoom || leftDownRoom != rightDownRoom || leftDownRoom != leftTopRoom)
                {
                    //当商品部分在房间内，部分出房间是，最小距离线只计算房间内的数据
                    if (MinJuli_KuanDu > (gObjWidth / 2))
                    {
                        MinJuli_KuanDu = 0;
                    }
                    if (MinJuli_GaoDu > (gObjHeight / 2))
                    {
                        MinJuli_GaoDu = 0;
                    }
                }

                // All four corners are inside. The gaps become edge-to-wall gaps by subtracting
                // half the size, and a shift applies only when a gap is under
                // productAdsorbentMaxDistance. Example: width 100 and centre gap 60 give 10. If
                // the wall lies on the +x side, x moves by 10 − 5 = 5, leaving a 5-unit gap.
                if (rightDownRoom != null && leftTopRoom != null && rightTopRoom != null && leftDownRoom != null &&
                    (leftDownRoom == productInRoom.gUID) && (rightTopRoom == productInRoom.gUID) &&
                    (leftTopRoom == productInRoom.gUID) && (rightDownRoom == productInRoom.gUID))
                {
                    //    ____
                    //   |   |
                    //   |   |
                    //   |___|
                    MinJuli_KuanDu -= (gObjWidth / 2);
                    MinJuli_GaoDu -= (gObjHeight / 2);
                    if (MinJuli_KuanDuWall != null && Mathf.Abs(MinJuli_KuanDu) < ShareMethods.productAdsorbentMaxDistance)
                    {
                        RoomPointDto begin = null;
                        RoomPointDto end = null;
                        ShareMethods.GetWallBeginAndEndPoint(MinJuli_KuanDuWall, out begin, out end);
                        Vector2 verOne1 = new Vector2((float)begin.x, (float)begin.y);
                        Vector2 verTwo1 = new Vector2((float)end.x, (float)end.y);
                        Vector2 jiaDianOne1 = new Vector2(leftTopV2.x + MinJuli_KuanDu, leftTopV2.y);
                        Vector2 jiaDianTwo = new Vector2(leftTopV2.x - MinJuli_KuanDu, leftTopV2.y);
                        // The sign of the shift comes from probing leftTop moved by the gap in
                        // both directions and keeping the side that lies closer to the wall line.
                        float jlOne = DrawRoomScript.drawRoomScript.shareMathD.GetPointToLineDistance(verOne1, verTwo1, jiaDianOne1);
                        float jlTwo = DrawRoomScript.drawRoomScript.shareMathD.GetPointToLineDistance(verOne1, verTwo1, jiaDianTwo);
                        if (jlOne < jlTwo)
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x + (MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y, proObj.transform.localPosition.z);
                        }
                        else
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x - (MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y, proObj.transform.localPosition.z);
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  5 ");
                    }
                    // This y shift builds moveEndV3 from the object's current position, not from
                    // the x result above.
                    if (MinJuli_GaoDuWall != null && Mathf.Abs(MinJuli_GaoDu) < ShareMethods.productAdsorbentMaxDistance)
                    {
                        RoomPointDto begin = null;
                        RoomPointDto end = null;
                        ShareMethods.GetWallBeginAndEndPoint(MinJuli_GaoDuWall, out begin, out end);
                        Vector2 verOne1 = new Vector2((float)begin.x, (float)begin.y);
                        Vector2 verTwo1 = new Vector2((float)end.x, (float)end.y);
                        Vector2 jiaDianOne1 = new Vector2(leftTopV2.x, leftTopV2.y + MinJuli_GaoDu);
                        Vector2 jiaDianTwo = new Vector2(leftTopV2.x, leftTopV2.y - MinJuli_GaoDu);
                        float jlOne = DrawRoomScript.drawRoomScript.shareMathD.GetPointToLineDistance(verOne1, verTwo1, jiaDianOne1);
                        float jlTwo = DrawRoomScript.drawRoomScript.shareMathD.GetPointToLineDistance(verOne1, verTwo1, jiaDianTwo);
                        if (jlOne < jlTwo)
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x, proObj.transform.localPosition.y + (MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                        }
                        else
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x, proObj.transform.localPosition.y - (MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  6 ");
                    }
                }
                else if (leftDownRoom != null && leftTopRoom != null && leftDownRoom == productInRoom.gUID && leftTopRoom == productInRoom.gUID)
                {
                    //    _______
                    //   |       |
                    //   |       |
                    //   |___    |

                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    // The left side is inside and the right side sticks out, so the box moves
                    // left. With the centre inside, the move is (half width − gap) + 5, so width
                    // 100 and gap 30 give 25. With the centre outside, the move is (half width +
                    // gap) + 5. A top or bottom right corner also inside adds the matching
                    // vertical move.
                    if (rightTopRoom != null && rightTopRoom == productInRoom.gUID)
                    {
                        // 所在房间包含对应顶点
                        if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 - MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y + (gObjHeight / 2 - MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                        }
                        else
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 + MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y + (gObjHeight / 2 + MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                        }
                    }
                    else if (rightDownRoom != null && rightDownRoom == productInRoom.gUID)
                    {
                        // 所在房间包含对应顶点
                        if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 - MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y - (gObjHeight / 2 - MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                        }
                        else
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 + MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y - (gObjHeight / 2 + MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                        }
                    }
                    else if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 - MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 + MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y, proObj.transform.localPosition.z);
                    }
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  7 ");
                }
                else if (rightTopRoom != null && rightDownRoom != null && rightTopRoom == productInRoom.gUID && rightDownRoom == productInRoom.gUID)
                {
                    // _______
                    //|       |
                    //|       |
                    //|    ___|
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    // Mirror of the left-side case: the right side is inside, and the same amounts
                    // are applied in +x.
                    if (leftTopRoom != null && leftTopRoom == productInRoom.gUID)
                    {
                        // 所在房间包含对应顶点
                        if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 - MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y + (gObjHeight / 2 - MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                        }
                        else
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 + MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y + (gObjHeight / 2 + MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                        }
                    }
                    else if (leftDownRoom != null && leftDownRoom == productInRoom.gUID)
                    {
                        // 所在房间包含对应顶点
                        if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 - MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y - (gObjHeight / 2 - MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                        }
                        else
                        {
                            moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 + MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y - (gObjHeight / 2 + MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                        }
                    }
                    else if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 - MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 + MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y, proObj.transform.localPosition.z);
                    }
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  8 ");
                }
                else if (leftDownRoom != null && rightDownRoom != null && leftDownRoom == productInRoom.gUID && rightDownRoom == productInRoom.gUID)
                {
                    //|       |
                    //|       |
                    //|___ ___|
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    // Only the bottom corners are inside, so only y changes, downward, by half
                    // height minus the gap plus 5 with the centre inside, or half height plus the
                    // gap plus 5 with it outside.
                    if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x, proObj.transform.localPosition.y - (gObjHeight / 2 - MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x, proObj.transform.localPosition.y - (gObjHeight / 2 + MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                    }
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  9 ");
                }
                else if (leftTopRoom != null && rightTopRoom != null && leftTopRoom == productInRoom.gUID && rightTopRoom == productInRoom.gUID)
                {
                    //|___ ___|
                    //|       |
                    //|       |
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    // Only the top corners are inside, so only y changes, upward, by the same
                    // amounts as the bottom case.
                    if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x, proObj.transform.localPosition.y + (gObjHeight / 2 - MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x, proObj.transform.localPosition.y + (gObjHeight / 2 + MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                    }
                }
                else if (leftDownRoom != null && leftDownRoom == productInRoom.gUID)
                {
                    // Single-corner cases. With the centre inside, the box moves toward the inside
                    // corner on both axes by the half-size rules above.
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 - MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y - (gObjHeight / 2 - MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        // Centre outside with a shared wall corner found: the new centre is
                        // AngleDot minus half the size minus 5 on each axis. The box's top-right
                        // corner then sits 5 units left of and below the corner point. Without a
                        // corner, the product does not move.
                        if (AngleDot != Vector2.zero)
                        {
                            //   ____xxxxx
                            //  |    |
                            //  |____|
                            moveEndV3 = new Vector3(AngleDot.x - gObjWidth / 2 - fixWall, AngleDot.y - gObjHeight / 2 - fixWall, proObj.transform.localPosition.z);
                        }
                    }
                }
                else if (rightDownRoom != null && rightDownRoom == productInRoom.gUID)
                {
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 - MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y - (gObjHeight / 2 - MinJuli_GaoDu) - fixWall, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        // Mirror of the case above: the box's top-left corner ends 5 units right
                        // of and below the corner point.
                        if (AngleDot != Vector2.zero)
                        {
                            //   xxxxx____
                            //       |    |
                            //       |____|
                            moveEndV3 = new Vector3(AngleDot.x + gObjWidth / 2 + fixWall, AngleDot.y - gObjHeight / 2 - fixWall, proObj.transform.localPosition.z);
                        }
                    }
                }
                else if (leftTopRoom != null && leftTopRoom == productInRoom.gUID)
                {
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x - (gObjWidth / 2 - MinJuli_KuanDu) - fixWall, proObj.transform.localPosition.y + (gObjHeight / 2 - MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        if (AngleDot != Vector2.zero)
                        {
                            moveEndV3 = new Vector3(AngleDot.x - gObjWidth / 2 - fixWall, AngleDot.y + gObjHeight / 2 + fixWall, proObj.transform.localPosition.z);
                        }
                    }
                }
                else if (rightTopRoom != null && rightTopRoom == productInRoom.gUID)
                {
                    string inRoomGUIDs = ShareMethods.GetLoactionInRoomInside(proV2);
                    if (inRoomGUIDs != null && inRoomGUIDs == productInRoom.gUID)
                    {
                        moveEndV3 = new Vector3(proObj.transform.localPosition.x + (gObjWidth / 2 - MinJuli_KuanDu) + fixWall, proObj.transform.localPosition.y + (gObjHeight / 2 - MinJuli_GaoDu) + fixWall, proObj.transform.localPosition.z);
                    }
                    else
                    {
                        if (AngleDot != Vector2.zero)
                        {
                            moveEndV3 = new Vector3(AngleDot.x + gObjWidth / 2 + fixWall, AngleDot.y + gObjHeight / 2 + fixWall, proObj.transform.localPosition.z);
                        }
                    }
                }
            }
            // Waits one more end-of-frame before applying the move, then refreshes the wall size
            // labels.
            yield return new WaitForEndOfFrame();
            proObj.transform.localPosition = moveEndV3;

            DrawLineTo2D.current.refreshWallSize(Vector2.zero);
        }
        // The coordinate is written as "x_y" from the 2D local position whether or not a snap
        // happened. The 3D object follows, with x and y divided by exceptNum going into x and z.
        cProductDto.coordinate = proObj.transform.localPosition.x + "_" + proObj.transform.localPosition.y;

		if (_3dObj != null)
		{
			_3dObj.transform.localPosition = new Vector3(proObj.transform.localPosition.x / ShareMethods.exceptNum, _3dObj.transform.localPosition.y, proObj.transform.localPosition.y / ShareMethods.exceptNum);
		}
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkFurnitureIsAdsorbentWall  end ");
    }

    /// <summary>
    /// 移动产品结束
    /// </summary>
    /// <param name="proObj"></param>
    /// <param name="is3D"></param>
    public void MoveProductEnd(GameObject proObj,bool is3D = false)
    {
        // Finishes a product drag in either view. From 2D it writes the coordinate and room into
        // the record, moves the 3D object, and starts the wall-snap coroutine. From 3D it writes
        // the coordinate and room from the 3D position, updates any bedding record, and sets the
        // stacking height. Both paths then compare the product with others of the same TypeManager
        // tag; the first overlap is stored in intersectReferDto and raises the align alert.
        // Finally the 2D object is reassigned to a room.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveProductEnd  start ");
        if (proObj == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd begin");

        GameObject _2dObj = null;
        RoomProductDto cDto = null;
        ProduceSortList proSort = ProduceSortList.defaultCommon;
        if (!is3D)
        {
            ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd !is3D");

            _2dObj = proObj;
            if (proObj.GetComponent<FurnitureInfo3D>() != null)
            {
                FurnitureInfo3D moveProObj = proObj.GetComponent<FurnitureInfo3D>();
                moveFurData = moveProObj;
                // The product record must exist. The coordinate is stored as "x_y" of the 2D local
                // position, e.g. "350.5_-120".
                RoomProductDto mvProDto = ShareMethods.GetProductDataByGUID(moveProObj.myProGUID);
                mvProDto.coordinate = proObj.transform.localPosition.x + "_" + proObj.transform.localPosition.y;
                GameObject _3dfurObj = ShareMethods.GetProduct3DGObj(moveProObj.myProGUID);
                if (_3dfurObj != null)
                {
                    _3dfurObj.transform.localPosition = new Vector3(proObj.transform.localPosition.x / ShareMethods.exceptNum, _3dfurObj.transform.localPosition.y, proObj.transform.localPosition.y / ShareMethods.exceptNum);
                }
                // A centre outside every room leaves RoomDtoGuid empty rather than keeping the old
                // room.
                string proIn2DGUID = ShareMethods.GetLoactionInRoomInside(new Vector2(proObj.transform.localPosition.x, proObj.transform.localPosition.y));

                if (proIn2DGUID != null)
                {
                    mvProDto.RoomDtoGuid = proIn2DGUID;
                }
                else
                {
                    mvProDto.RoomDtoGuid = string.Empty;
                }
                cDto = mvProDto;
                proSort = moveProObj.myProSort;
                // The coroutine yields before doing anything, so the overlap check below still
                // sees the coordinate written just above.
                StartCoroutine(checkFurnitureIsAdsorbentWall(proObj,mvProDto, _3dfurObj));

            }
            ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd !is3D end");

        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd is3D");
            GameObject cScaleObj = CHouse3D_Drag.getXNT(proObj);
            if (cScaleObj != null)
            {
                FurnitureInfo3D moveProObj = cScaleObj.GetComponent<FurnitureInfo3D>();
                if (moveProObj != null)
                {
                    moveFurData = moveProObj;
                    _2dObj = ShareMethods.GetProductGObj(moveProObj.myProGUID, null);
                    Vector3 _3dMoveEndPos = proObj.transform.localPosition;
                    RoomProductDto mvProDto = ShareMethods.GetProductDataByGUID(moveProObj.myProGUID);
                    if (mvProDto != null)
                    {
                        if (_2dObj != null)
                        {
                            // 3D x and z are multiplied by exceptNum to give plan x and y. The
                            // record is updated even when no 2D object exists.
                            _2dObj.transform.localPosition = new Vector3((_3dMoveEndPos.x * ShareMethods.exceptNum), (_3dMoveEndPos.z * ShareMethods.exceptNum), _2dObj.transform.localPosition.z);
                            mvProDto.coordinate = (_3dMoveEndPos.x * ShareMethods.exceptNum) + "_" + (_3dMoveEndPos.z * ShareMethods.exceptNum);
                        }
                        else
                        {
                            mvProDto.coordinate = (_3dMoveEndPos.x * ShareMethods.exceptNum) + "_" + (_3dMoveEndPos.z * ShareMethods.exceptNum);
                        }
                        string proIn2DGUID = ShareMethods.GetLoactionInRoomInside(new Vector2(_3dMoveEndPos.x * ShareMethods.exceptNum, _3dMoveEndPos.z * ShareMethods.exceptNum));
                        if (proIn2DGUID != null)
                        {
                            mvProDto.RoomDtoGuid = proIn2DGUID;
                        }
                        else
                        {
                            mvProDto.RoomDtoGuid = string.Empty;
                        }

                        // A product that carries bedding shares its room and coordinate with the
                        // bedding record.
                        if (!string.IsNullOrEmpty(mvProDto.BeddingGUID))
                        {
                            RoomProductDto bddDto = ShareMethods.GetProductDataByGUID(mvProDto.BeddingGUID);
                            if (bddDto != null)
                            {
                                bddDto.RoomDtoGuid = mvProDto.RoomDtoGuid;
                                bddDto.coordinate = mvProDto.coordinate;
                            }
                        }
                        cDto = mvProDto;
                        proSort = moveProObj.myProSort;
                        SetHeightForMoveProductEnd(proObj,is3D);
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd is3D end");
        }

        // Ornaments and defaultDiaoDing products skip the overlap check.
        if (cDto != null && proSort != ProduceSortList.defaultShiPinID && proSort != ProduceSortList.defaultDiaoDing)
        {
            ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd product xifu");
            string[] allNowProRealSize = cDto.realSize.Split('_');
            string[] allNowProCoordinate = cDto.coordinate.Split('_');

            float x = (float)Convert.ToDouble(allNowProCoordinate[0]);
            float y = (float)Convert.ToDouble(allNowProCoordinate[1]);
            // Footprints are padded by 5 plan units on each side length and rotated by 360 − angle
            // degrees turned into radians; angle 90 gives 2π/360 × 270 ≈ 4.712. realSize values
            // are divided by furnitureScale into plan units.
            float width = (float)Convert.ToDouble(allNowProRealSize[0]);
            float height = (float)Convert.ToDouble(allNowProRealSize[1]);
            //当前产品加入一定间隔后的范围 是否触碰到房间内 已存在的家具
            List<Vector2> nowProFourVertexList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(width / ShareMethods.furnitureScale + 5, height / ShareMethods.furnitureScale + 5, new Vector2(x, y), 2 * 3.1415926f / 360 * (360 - (float)cDto.angle));

            bool back = false;
            List<string> oldProCategoryList = new List<string>();
            // The first pass only gathers the productIDs of the other live products, so their
            // sorts can be fetched in one call. The second pass indexes that dictionary with the
            // same IDs.
            foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (item.DeleteStatus == 1)
                {
                    continue;
                }
                if (item.gUID == cDto.gUID)
                {
                    continue;
                }
                oldProCategoryList.Add(item.productID);
            }
            var oldProDic = CSencesController.Instance.fnGetProductSort(oldProCategoryList);
            //判断是否对家具重叠并不符合吸附
            foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (item.DeleteStatus == 1)
                {
                    continue;
                }
                if (item.gUID == cDto.gUID)
                {
                    continue;
                }
                var oldPrsort = oldProDic[item.productID];
                // Only products whose sort carries the same TypeManager tag as the moved one are
                // compared.
                if (TypeManager.getTag(oldPrsort) != TypeManager.getTag(proSort))
                {
                    continue;
                }
                if (oldPrsort == ProduceSortList.defaultDiaoDing)
                {
                    continue;
                }
                if (oldPrsort == ProduceSortList.defaultShiPinID &&
                    proSort != ProduceSortList.defaultShiPinID)
                {
                    // These pairs are skipped. An ornament, or a bed–bedding pair, is not
                    // compared, and the check goes on with the remaining products.
                    continue;
                }
                if (oldPrsort == ProduceSortList.defaultBedID &&
                    proSort == ProduceSortList.defaultBeddingID)
                {
                    continue;
                }
                if (oldPrsort == ProduceSortList.defaultBeddingID &&
                    proSort == ProduceSortList.defaultBedID)
                {
                    continue;
                }
                string[] allOldProRealSize = item.realSize.Split('_');
                string[] allOldProCoordinate = item.coordinate.Split('_');

                float x2 = (float)Convert.ToDouble(allOldProCoordinate[0]);
                float y2 = (float)Convert.ToDouble(allOldProCoordinate[1]);
                float width2 = (float)Convert.ToDouble(allOldProRealSize[0]);
                float height2 = (float)Convert.ToDouble(allOldProRealSize[1]);
                //当前遍历到的产品加入一定间隔 后的范围
                List<Vector2> tempCycleFourVerList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(width2 / ShareMethods.furnitureScale + 5, height2 / ShareMethods.furnitureScale + 5, new Vector2(x2, y2), 2 * 3.1415926f / 360 * (360 - (float)item.angle));
                //判断是否有家具重叠
                foreach (Vector2 vec in nowProFourVertexList)
                {
                    // An overlap is counted when any corner of either padded footprint gets false
                    // from isInPolygonOuterByVecs against the other footprint.
                    if (!ShareMethods.isInPolygonOuterByVecs(tempCycleFourVerList, vec))
                    {
                        back = true;
                        break;
                    }
                }
                if (!back)
                {
                    foreach (Vector2 vec in tempCycleFourVerList)
                    {
                        if (!ShareMethods.isInPolygonOuterByVecs(nowProFourVertexList, vec))
                        {
                            back = true;
                            break;
                        }
                    }
                }
                if (back)
                {
                    intersectReferDto = item;
                    // The first overlapping product ends the search, so at most one alert is
                    // raised per call.
                    CSencesController.Instance.fnFurnitureAlignAlert();
                    break;
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("MoveProductEnd product end");
        }

		// When a defaultZhuZi product is moved in 3D, its lines are rebuilt from the first child
		// of its 3D object. The products on it are moved by the world displacement since
		// CHouse3D_Drag.lastPosition.
		if (is3D && cDto != null && proSort == ProduceSortList.defaultZhuZi)
		{
            GameObject _3dObj = ShareMethods.GetProduct3DGObj(cDto.gUID);
			if (_3dObj != null)
			{
                GameObject proObjChild0 = _3dObj.transform.GetChild(0).gameObject;
				DownloadAndCreateAssect.downloadAndCreateAssect.CreateTiJiaoXianAndDingXianByRoomProDto(cDto,proObjChild0);
                Vector3 targetMoveDirect = _3dObj.transform.position - CHouse3D_Drag.lastPosition;
				DownloadAndCreateAssect.downloadAndCreateAssect.MoveProDtoObjOnZhuZi(cDto,proObjChild0, targetMoveDirect);
				DownloadAndCreateAssect.downloadAndCreateAssect.CreateYaoXianGObjToZhuZi(cDto);
			}
		}

        if (_2dObj != null)
        {
            // Room membership is reassigned from the 2D position. In the 2D path this runs before
            // the wall-snap coroutine moves the object.
            SetProductInRoom(_2dObj);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("MoveProductEnd  end ");
    }

    /// <summary>
    /// 设置家具  被吸附后的坐标
    /// </summary>
    public void SetFurnitureAlignLocation()
    {
        // Moves the product from the last MoveProductEnd so it sits flush against
        // intersectReferDto. The target footprint is grown by the moved product's axis-aligned
        // width and height, its axis-aligned box is taken, and the moved centre is dropped onto
        // the nearest side. The record, the 2D object and the 3D object are all updated. Example:
        // if the grown box spans x −125..125 and y −75..75 and the centre is at (120,10), the
        // right side is 5 away against 65 for the top, so the centre goes to (125,10).
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetFurnitureAlignLocation  start ");
        if(moveFurData == null){
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetFurnitureAlignLocation  1 ");
        RoomProductDto cDto = ShareMethods.GetProductDataByGUID(moveFurData.myProGUID);
        GameObject proObj = ShareMethods.GetProduct3DGObj(moveFurData.myProGUID);
        string[] allNowProRealSize = cDto.realSize.Split('_');
        string[] allNowProCoordinate = cDto.coordinate.Split('_');

        float x = (float)Convert.ToDouble(allNowProCoordinate[0]);
        float y = (float)Convert.ToDouble(allNowProCoordinate[1]);
        float width = (float)Convert.ToDouble(allNowProRealSize[0]);
        float height = (float)Convert.ToDouble(allNowProRealSize[1]);
        List<Vector2> nowProFourVertexList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(width / ShareMethods.furnitureScale, height / ShareMethods.furnitureScale, new Vector2(x, y), 2 * 3.1415926f / 360 * (360 - (float)cDto.angle));
        // Axis-aligned extent of the moved product's rotated, unpadded footprint. Its width and
        // height are added to the target size below.
        float nowProMinX = nowProFourVertexList[0].x;
        float nowProMaxX = nowProFourVertexList[0].x;
        float nowProMaxY = nowProFourVertexList[0].y;
        float nowProMinY = nowProFourVertexList[0].y;
        foreach (var tmp in nowProFourVertexList)
        {
			if (tmp.x > nowProMaxX)
            {
				nowProMaxX = tmp.x;
            }
			if (tmp.x < nowProMinX)
            {
				nowProMinX = tmp.x;
            }
			if (tmp.y > nowProMaxY)
            {
				nowProMaxY = tmp.y;
            }
			if (tmp.y < nowProMinY)
            {
				nowProMinY = tmp.y;
            }
        }

        string[] targetProRealSize = intersectReferDto.realSize.Split('_');
        string[] targetProCoordinate = intersectReferDto.coordinate.Split('_');

        float tarX = (float)Convert.ToDouble(targetProCoordinate[0]);
        float tarY = (float)Convert.ToDouble(targetProCoordinate[1]);
        float tarWidth = (float)Convert.ToDouble(targetProRealSize[0]);
        float tarHeight = (float)Convert.ToDouble(targetProRealSize[1]);
        // The target's footprint is grown by the moved product's full extent on each axis and
        // rotated by the target's own angle. Only its axis-aligned box is used afterwards.
        List<Vector2> targetProFourVertexList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(tarWidth / ShareMethods.furnitureScale + Mathf.Abs(nowProMaxX - nowProMinX), tarHeight / ShareMethods.furnitureScale + Mathf.Abs(nowProMaxY - nowProMinY), new Vector2(tarX, tarY), 2 * 3.1415926f / 360 * (360 - (float)intersectReferDto.angle));
        float tarMinX = targetProFourVertexList[0].x;
        float tarMaxX = targetProFourVertexList[0].x;
        float tarMaxY = targetProFourVertexList[0].y;
        float tarMinY = targetProFourVertexList[0].y;
        foreach (var tmp in targetProFourVertexList)
        {
			if (tmp.x > tarMaxX)
            {
				tarMaxX = tmp.x;
            }
			if (tmp.x < tarMinX)
            {
				tarMinX = tmp.x;
            }
			if (tmp.y > tarMaxY)
            {
				tarMaxY = tmp.y;
            }
			if (tmp.y < tarMinY)
            {
				tarMinY = tmp.y;
            }
        }
        List<Vector2> allVs = new List<Vector2>();
        allVs.Add(new Vector2(tarMinX,tarMinY));
        allVs.Add(new Vector2(tarMinX,tarMaxY));
        allVs.Add(new Vector2(tarMaxX,tarMaxY));
        allVs.Add(new Vector2(tarMaxX,tarMinY));
        // The first side checked replaces this start value unless its distance is 1000000 or more.
        float minDis = 1000000;
        Vector2 newMoveXY = new Vector2();
        //计算产品中心距离每个边的距离，取其中最近的距离，垂直设置到坐标中
        for (int i = 0; i < allVs.Count; i++)
        {
            // Sides run in the order of allVs, with the last corner joined back to the first. A
            // tie keeps the earlier side.
            Vector2 t1 = allVs[i];
            Vector2 t2 = new Vector2();
			if (i == (allVs.Count - 1))
			{
				t2 = allVs[0];
			}
			else
			{
                t2 = allVs[i + 1];
			}
            float juli = DrawRoomScript.drawRoomScript.shareMathD.GetPointToLineDistance(t1, t2, new Vector2(x, y));
			if (juli < minDis)
			{
				minDis = juli;
                bool isJiaDian = false;
                newMoveXY = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPointExtensionCord(t1, t2, new Vector2(x, y), out isJiaDian);
			}
        }
        // The new coordinate is stored first. The 2D object and the 3D object follow when they
        // exist, with the 3D object's x and y divided by exceptNum going into x and z.
        cDto.coordinate = newMoveXY.x + "_" + newMoveXY.y;
        GameObject _2dObjObj = ShareMethods.GetProductGObj(moveFurData.myProGUID, null);
        if (_2dObjObj != null)
        {
            _2dObjObj.transform.localPosition = new Vector3(newMoveXY.x, newMoveXY.y, _2dObjObj.transform.localPosition.z);
        }
        if (proObj != null)
        {
            proObj.transform.localPosition = new Vector3(newMoveXY.x / ShareMethods.exceptNum, proObj.transform.localPosition.y, newMoveXY.y / ShareMethods.exceptNum);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetFurnitureAlignLocation  end ");
    }



    /// <summary>
    /// 检查产品是否需要象征
    /// </summary>
    public bool SetAdsorption(RoomProductDto product, RoomProductDto pro)
    {
        // Returns true when two products overlap in plan. Their footprints are padded by 5 and
        // rotated by each 2D object's z angle, then compared corner by corner, by exactly shared
        // corners, and by each centre against the other footprint. Unlike MoveProductEnd, the
        // angle is the object's z angle used directly, not 360 minus the record's angle. Returns
        // false when either 2D object is missing.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAdsorption  start  product ");
        GameObject proGObj = ShareMethods.GetProductGObj(product.gUID, null);
        GameObject proObj2 = ShareMethods.GetProductGObj(pro.gUID, null);
        if (proGObj == null || proObj2 == null)
        {
            return false;
        }
        GameObject cScaleObj1 = proGObj.transform.parent.gameObject;
        GameObject cScaleObj2 = proObj2.transform.parent.gameObject;
        // Both objects are moved under houseAnchor so their localEulerAngles are read relative to
        // the anchor. They go back under their previous parents before returning.
        proGObj.transform.parent = GlobalObject.houseAnchor.transform;
        proObj2.transform.parent = GlobalObject.houseAnchor.transform;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAdsorption  1");
        string[] allNowProRealSize = product.realSize.Split('_');
        string[] allNowProCoordinate = product.coordinate.Split('_');

        float x = float.Parse(allNowProCoordinate[0]);
        float y = float.Parse(allNowProCoordinate[1]);
        float width = (float)Convert.ToDouble(allNowProRealSize[0]);
        float height = (float)Convert.ToDouble(allNowProRealSize[1]);
        List<Vector2> nowProFourVertexList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(width / ShareMethods.furnitureScale + 5, height / ShareMethods.furnitureScale + 5, new Vector2(x, y), 2 * 3.1415926f / 360 * proGObj.transform.localEulerAngles.z);

        bool back = false;
        string[] allOldProRealSize = pro.realSize.Split('_');
        string[] allOldProCoordinate = pro.coordinate.Split('_');

        float x2 = float.Parse(allOldProCoordinate[0]);
        float y2 = float.Parse(allOldProCoordinate[1]);
        float width2 = (float)Convert.ToDouble(allOldProRealSize[0]);
        float height2 = (float)Convert.ToDouble(allOldProRealSize[1]);
        List<Vector2> tempCycleFourVerList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(width2 / ShareMethods.furnitureScale + 5, height2 / ShareMethods.furnitureScale + 5, new Vector2(x2, y2), 2 * 3.1415926f / 360 * proObj2.transform.localEulerAngles.z);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAdsorption 2");

        foreach (Vector2 vec in nowProFourVertexList)
        {
            // List.Contains compares Vector2 values exactly, so only corners that coincide exactly
            // count here.
            if(tempCycleFourVerList.Contains(vec)){
                back = true;
                break;
            }
            if (!ShareMethods.isInPolygonOuterByVecs(tempCycleFourVerList, vec))
            {
                back = true;
                break;
            }
        }
        if (!back)
        {
            foreach (Vector2 vec in tempCycleFourVerList)
            {
                if(nowProFourVertexList.Contains(vec)){
                    back = true;
                    break;
                }
                if (!ShareMethods.isInPolygonOuterByVecs(nowProFourVertexList, vec))
                {
                    back = true;
                    break;
                }
            }
            // The centre test uses the records' plan coordinates, the same ones the rectangles
            // are built from.
            if (!ShareMethods.isInPolygonOuterByVecs(tempCycleFourVerList, new Vector2(x, y)) ||
                !ShareMethods.isInPolygonOuterByVecs(nowProFourVertexList, new Vector2(x2, y2)))
            {
                back = true;
            }
        }




        proGObj.transform.parent = cScaleObj1.transform;
        proObj2.transform.parent = cScaleObj2.transform;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetAdsorption  end");
        return back;
    }

    /// <summary>
    /// 垂直射线或是射线检测，设置、设置，产品高度
    /// </summary>
    public void SetHeightForMoveProductEnd(GameObject cProObj,bool is3D)
    {
        // Sets a product's height after a move. Ornaments (defaultShiPinID) are checked for
        // overlap and lifted onto the highest surface found under five probe points. For category
        // 3175 the method can bind the product to a bed with a bed_point child, resizing and
        // placing it there. defaultDiaoDengID and defaultXiDingDengID products take their height
        // from an upward ray. cProObj is a 2D object when is3D is false and a 3D object otherwise.
        ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  start");
        GameObject cMoveObj = null;
        bool isEvent = false;
        FurnitureInfo3D cmoveObjInfo = null;
        // From 2D, the 3D object is found through the record GUID. From 3D, the object itself is
        // used. In both cases the FurnitureInfo3D comes from the getXNT result.
        if(!is3D){
            FurnitureInfo3D moveProObj = cProObj.GetComponent<FurnitureInfo3D>();
            cMoveObj = ShareMethods.GetProduct3DGObj(moveProObj.myProGUID);
            if(cMoveObj != null){
                GameObject cScaleObj = CHouse3D_Drag.getXNT(cMoveObj);
                cmoveObjInfo = cScaleObj.GetComponent<FurnitureInfo3D>();
            }
        }else{
            GameObject cScaleObj = CHouse3D_Drag.getXNT(cProObj);
            cmoveObjInfo = cScaleObj.GetComponent<FurnitureInfo3D>();
            cMoveObj = cProObj;
        }

        ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  1");
        RoomProductDto nowDto = null;
        if (cmoveObjInfo != null)
        {
            nowDto = ShareMethods.GetProductDataByGUID(cmoveObjInfo.myProGUID);
            if (cmoveObjInfo.myProSort == ProduceSortList.defaultShiPinID)
            {
                isEvent = true;
            }
            else
            {
                isEvent = false;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  2");
        if (isEvent && cMoveObj != null)
        {
            Vector3 rayPos = new Vector3();
            List<Vector2> proCenterLoacationVerForHouse = new List<Vector2>();
            bool isOverLap = false;
            RoomProductDto overLapProdata = null;
            List<RoomProductDto> overLapProdatas = new List<RoomProductDto>();
            GameObject overLapProGObj = null;
            RoomProductDto nextProData = null;
            float gameObjectLeastVertex = 0;
            float gameObjectMostVertex = 0;
            //获取商品 边线 的左下顶点及右上顶点
            GetProBoxcolliderMinAndMaxPoint(cMoveObj, out gameObjectLeastVertex, out gameObjectMostVertex);
            //获取商品是否被重叠
            // The sizes come in metres; isOverLapProduct takes them in realSize units.
            isOverLap = isOverLapProduct(cMoveObj, gameObjectLeastVertex * ShareMethods.exceptNum * ShareMethods.furnitureScale, gameObjectMostVertex * ShareMethods.exceptNum * ShareMethods.furnitureScale, out overLapProdata,out overLapProdatas);
            // Becomes true only when the product is bound to a bed below. It then keeps the
            // general stacking link at the end from being rewritten.
            bool not_onother_bed = false;
            if (isOverLap)
            {
                if (overLapProdata != null)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  3");
                    nextProData = overLapProdata;
                    GameObject overLapObj = ShareMethods.GetProduct3DGObj(overLapProdata.gUID);
                    overLapProGObj = overLapObj;
                    ProductModels tempP = CSencesController.Instance.fnGetProductModels(overLapProdata.ModelID);
					float overLapProHeight = 0;
					// The base height is the tallest model among all overlapping products, or the
					// single overlapProdata model when the list is empty. Model heights are
					// divided by exceptNum and furnitureScale.
					if (overLapProdatas != null && overLapProdatas.Count > 0)
					{
                        for (int i = 0; i < overLapProdatas.Count;i++)
						{
                            ProductModels tempP1 = CSencesController.Instance.fnGetProductModels(overLapProdatas[i].ModelID);
							if (overLapProHeight < tempP1.Height / ShareMethods.exceptNum / ShareMethods.furnitureScale)
							{
                                overLapProHeight = (float)tempP1.Height / ShareMethods.exceptNum / ShareMethods.furnitureScale;
							}
						}
					}
					else
					{
                        overLapProHeight = (float)tempP.Height / ShareMethods.exceptNum / ShareMethods.furnitureScale;
					}
                    RoomProductDto nowProDto = cmoveObjInfo.GetMyProductDto();
                    string[] allProRealSize = nowProDto.realSize.Split('_');
                    float originalWidth = (float)Convert.ToDouble(allProRealSize[0]);
                    float originalLength = (float)Convert.ToDouble(allProRealSize[1]);
                    //移动产品的中心点加上 旋转角度

                    proCenterLoacationVerForHouse = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(originalWidth / ShareMethods.furnitureScale / ShareMethods.exceptNum, originalLength / ShareMethods.furnitureScale / ShareMethods.exceptNum, new Vector2(cMoveObj.transform.position.x, cMoveObj.transform.position.z), 2 * 3.1415926f / 360 * (float)nowProDto.angle);
                    // Probes are the four corners of the moved product's rotated footprint in
                    // world x,z plus its centre. Each ray starts 2.8 above the overlapping
                    // object's y plus the base height.
                    rayPos = new Vector3(cMoveObj.transform.position.x, overLapObj.transform.position.y + overLapProHeight + 2.8f, cMoveObj.transform.position.z);
                    proCenterLoacationVerForHouse.Add(new Vector2(cMoveObj.transform.position.x, cMoveObj.transform.position.z));
                    ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  4");
                }

                float tempMinNum = 10000;
                Vector3 PosForMinNum = new Vector3();
                //发射射线 追溯 重叠物体
                foreach (Vector2 v2 in proCenterLoacationVerForHouse)
                {
                    // For each probe, the nearest Furniture hit below that does not belong to the
                    // moved object (judged by its grandparent's name) is found. The probe with the
                    // nearest such hit, meaning the highest surface, is kept. A probe with no
                    // furniture hit keeps 100000 and is never chosen, so with no hits at all
                    // PosForMinNum stays at the origin.
                    Vector3 ray2Pos = new Vector3(v2.x, rayPos.y, v2.y);
                    RaycastHit[] hits2 = Physics.RaycastAll(ray2Pos, Vector3.down, 1000);
                    if (hits2.Length > 0)
                    {
                        float temp02Num = 100000;
                        foreach (RaycastHit hit in hits2)
                        {
                            if (hit.collider.CompareTag("Furniture"))
                            {
                                //防止商品自身检测到，查询的是Furniture父类中的名字信息
                                if (hit.collider.transform.parent == null ||
                                    hit.collider.transform.parent.parent == null)
                                {
                                    continue;
                                }
                                if (hit.collider.transform.parent.parent.name == cMoveObj.name)
                                {
                                    continue;
                                }
                                // This is the drop from ray start to hit, so a smaller value means
                                // a higher surface.
                                float temp03Num = ray2Pos.y - hit.point.y;
                                if (temp02Num > temp03Num)
                                {
                                    temp02Num = temp03Num;
                                }
                            }
                        }
                        if (tempMinNum > temp02Num)
                        {
                            tempMinNum = temp02Num;
                            PosForMinNum = ray2Pos;
                        }
                    }
                }
                ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  5");
                //根据轨迹重叠点位置 水平获取y轴重叠点并设置marginfloor
                RaycastHit[] hits = Physics.RaycastAll(PosForMinNum, Vector3.down, 1000);
                if (hits.Length > 0)
                {
                    // The second raycast is read only for products of category 3175; other
                    // ornaments keep the height set elsewhere.
                    if (nowDto.categoryID == 3175)
                    {
                        foreach (RaycastHit hit in hits)
                        {
                            if (hit.transform.CompareTag("Furniture") && hit.transform.parent.parent != null)
                            {
                                // The hit's grandparent name up to the first '_' is taken as a
                                // product GUID, so "abc_3D" gives "abc". Hits whose product is
                                // neither defaultBedID nor defaultCommon are skipped.
                                string guid = hit.transform.parent.parent.name.Split('_')[0];
                                RoomProductDto cbedDto = ShareMethods.GetProductDataByGUID(guid);
                                if (cbedDto == null)
                                {
                                    continue;
                                }
                                Products p = CSencesController.Instance.fnGetProducts(cbedDto.productID,null,null);
                                if (p.proSort != ProduceSortList.defaultBedID &&
                                    p.proSort != ProduceSortList.defaultCommon)
                                {
                                    continue;
                                }

                                bool is_zhudiguang_bed = false;

                                // The old marginFloor is kept in last_ds before the hit height
                                // times exceptNum is stored.
                                float last_ds = (float)nowDto.marginFloor;
                                nowDto.setProMarginFloor(hit.point.y * ShareMethods.exceptNum);
                                // Bed categories are Category_BED and 22400. Such a product counts
                                // only if a child of the hit's parent has a name containing
                                // "bed_point" in any letter case.
                                if (cbedDto != null && (cbedDto.categoryID == (int)ProductCategoryIDList.Category_BED || cbedDto.categoryID == 22400))
                                {
                                    //家具物体被检测为床
                                    GameObject barChuang = hit.transform.parent.gameObject;
                                    for (int i = 0; i < barChuang.transform.childCount; i++)
                                    {
                                        if (barChuang.transform.GetChild(i).name.ToLower().Contains("bed_point"))
                                        {
                                            is_zhudiguang_bed = true;
                                            break;
                                        }
                                    }

                                    if (!is_zhudiguang_bed)
                                    {
                                        continue;
                                    }

                                    //去掉被检测到床的物体的床具
                                    if (cbedDto.BeddingGUID != null
                                        && cbedDto.BeddingGUID.Length > 5
                                        && nowDto.BeddingGUID != cbedDto.gUID)
                                    {
                                        // The bed already carries other bedding, so that bedding's
                                        // 3D and 2D objects are hidden and its record is marked
                                        // deleted. In 2D with more than one undo entry, a clone of
                                        // it and the bed's GUID are first written into the latest
                                        // undo entry.
                                        GameObject oldBedding3DObj = ShareMethods.GetProduct3DGObj(cbedDto.BeddingGUID);
                                        if (oldBedding3DObj != null)
                                        {
                                            oldBedding3DObj.SetActive(false);
                                        }
                                        GameObject oldBedding2DObj = ShareMethods.GetProductGObj(cbedDto.BeddingGUID, null);
                                        if (oldBedding2DObj != null)
                                        {
                                            oldBedding2DObj.SetActive(false);
                                        }
                                        RoomProductDto oldBeddingDto = ShareMethods.GetProductDataByGUID(cbedDto.BeddingGUID);

                                        if (!is3D && CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList != null && CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count > 1)
                                        {
                                            if (oldBeddingDto != null)
                                            {
                                                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].lastBeddingDto = oldBeddingDto.Clone();
                                            }   
                                            if (CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].productDto != null)
                                            {
                                                CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].productDto.BeddingGUID = cbedDto.gUID;
                                            }   
                                        }
                                        if (oldBeddingDto != null)
                                        {
                                            oldBeddingDto.DeleteStatus = 1;
                                        }

                                        is_zhudiguang_bed = true;
                                    }

                                    if (nowDto.BeddingGUID == null || nowDto.BeddingGUID == string.Empty)
                                    {
                                        is_zhudiguang_bed = true;
                                    }
                                    
                                    GameObject thisObj3d = ShareMethods.GetProduct3DGObj(nowDto.gUID);

                                    if (is_zhudiguang_bed)
                                    {
                                        not_onother_bed = true;
                                        // The bed the product was linked to before drops its link.
                                        // Then both records point at each other, the product takes
                                        // the bed's angle, and it joins the bed's
                                        // OnProductGUIDList.
                                        if (nowDto.BeddingGUID != null
                                            && nowDto.BeddingGUID.Length > 5)
                                        {
                                            RoomProductDto oldBedDto = ShareMethods.GetProductDataByGUID(nowDto.BeddingGUID);
                                            if (oldBedDto != null)
                                            {
                                                oldBedDto.BeddingGUID = null;
                                            }
                                        }

                                        if (cbedDto.angle != nowDto.angle)
                                        {
                                            nowDto.angle = cbedDto.angle;
                                        }
                                        cbedDto.BeddingGUID = nowDto.gUID;
                                        nowDto.BeddingGUID = cbedDto.gUID;
                                        cbedDto.addProToOnProductGUIDList(nowDto);
                                        // The product takes the bed's first two realSize values
                                        // and keeps its own third. For example, bed
                                        // "1800_2000_450" and product "1500_1900_300" give
                                        // "1800_2000_300".
                                        string[] was_realSize_array = nowDto.realSize.Split('_');
                                        string[] originalWidthAndLength = nowDto.originalSize.Split('_');

                                        string[] realSize_array_new = cbedDto.realSize.Split('_');

                                        was_realSize_array[0] = realSize_array_new[0];
                                        was_realSize_array[1] = realSize_array_new[1];

                                        GameObject thisProGObj = ShareMethods.GetProductGObj(nowDto.gUID, null);

                                        // The 2D widget and collider are resized to those values
                                        // divided by furnitureScale, truncated to whole units.
                                        int px = (int)(float.Parse(was_realSize_array[0]) / ShareMethods.furnitureScale);
                                        int py = (int)(float.Parse(was_realSize_array[1]) / ShareMethods.furnitureScale);
                                        thisProGObj.GetComponent<UITexture>().GetComponent<UIWidget>().width = px;
                                        thisProGObj.GetComponent<UITexture>().GetComponent<UIWidget>().height = py;
                                        thisProGObj.GetComponent<BoxCollider>().size = new Vector3(px, py, 1);
                                        thisProGObj.transform.localEulerAngles = new Vector3(0, 0, (float)nowDto.angle);

                                        // Scales compare the new size with originalSize: original
                                        // "1500_2000_300" and new "1800_2000_300" give 1.2, 1 and
                                        // 1. A third original value of "0" leaves scaleZ at 1
                                        // instead of dividing by it. The second size scales the
                                        // child's local z, and the third its local y.
                                        float scaleX = float.Parse(was_realSize_array[0]) / float.Parse(originalWidthAndLength[0]);
                                        float scaleZ = 1;
                                        if (originalWidthAndLength[2] != "0")
                                        {
                                            scaleZ = float.Parse(was_realSize_array[2]) / float.Parse(originalWidthAndLength[2]);
                                        }
                                        float scaleY = float.Parse(was_realSize_array[1]) / float.Parse(originalWidthAndLength[1]);
                                        thisObj3d.transform.GetChild(0).localScale = new Vector3(scaleX, scaleZ, scaleY);
                                        thisObj3d.transform.GetChild(0).localEulerAngles = new Vector3(0, -(float)nowDto.angle + 180, 0);
                                        nowDto.realSize = was_realSize_array[0] + "_" + was_realSize_array[1] + "_" + was_realSize_array[2];

                                        //首推设置为床垫中心点
                                        for (int j = 0; j < barChuang.transform.childCount; j++)
                                        {
                                            if (barChuang.transform.GetChild(j).name.ToLower().Contains("bed_point"))
                                            {
                                                // The product moves to the world position of the
                                                // bed's bed_point child. marginFloor, the 2D
                                                // position and coordinate are then derived from the
                                                // 3D local position, and in 2D the latest undo entry
                                                // gets the same marginFloor.
                                                thisObj3d.transform.position = barChuang.transform.GetChild(j).position;
                                                nowDto.setProMarginFloor(ShareMethods.exceptNum * thisObj3d.transform.localPosition.y);
                                                thisProGObj.transform.localPosition = new Vector3(thisObj3d.transform.localPosition.x * ShareMethods.exceptNum,
                                                                                                  thisObj3d.transform.localPosition.z * ShareMethods.exceptNum, 
                                                                                                  thisProGObj.transform.localPosition.z);
                                                nowDto.coordinate = thisProGObj.transform.localPosition.x + "_" + thisProGObj.transform.localPosition.y;

                                                if (!is3D && CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count > 0 && CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].productDto != null)
                                                {
                                                    CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList[CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo._my2DUndoAndRedoList.Count - 1].productDto.setProMarginFloor(nowDto.marginFloor);
                                                }

                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        nowDto.setProMarginFloor(last_ds);
                                    }
                                    // The first bed that has a bed_point ends the hit loop.
                                    break;
                                }
                            }
                        }
                        ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  6");
                    }
                }
            }
            else
            {
                ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  8");
                nextProData = null;
            }
            //非重叠物体 or 两个不能绑在床垫上的情况 [床垫和枕头  可以被绑在一起]
            if (nowDto != null && !not_onother_bed && string.IsNullOrEmpty(nowDto.BeddingGUID))
            {
                // Products not bound to a bed and without a bedding link are linked to the product
                // found by the overlap check. With no overlap, they are removed from the list of
                // the product named by UpProductGUID.
                if (nextProData != null)
                {
                    nextProData.addProToOnProductGUIDList(nowDto);
                }
                else
                {
                    RoomProductDto delPro = ShareMethods.GetProductDataByGUID(nowDto.UpProductGUID);
                    if (delPro != null)
                    {
                        delPro.delProToOnProductGUIDList(nowDto);
                    }
                }
            }
            ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  9");
        }else if(cmoveObjInfo != null && (cmoveObjInfo.myProSort == ProduceSortList.defaultDiaoDengID || cmoveObjInfo.myProSort == ProduceSortList.defaultXiDingDengID)){
            ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  10");
            if(cMoveObj != null){
                Vector3 rayPos = new Vector3(cMoveObj.transform.position.x,.5f, cMoveObj.transform.position.z);
                RaycastHit[] hits2 = Physics.RaycastAll(rayPos, Vector3.up, 10000);
                if (hits2.Length > 0)
                {
                    for (int i = 0; i < hits2.Length; i++)
                    {
                        if (hits2[i].transform != null &&
                            hits2[i].transform.CompareTag("Furniture") &&
                            hits2[i].transform.parent != null &&
                            hits2[i].transform.parent.parent != null)
                        {
                            string guid = hits2[i].transform.parent.parent.name.Split('_')[0];
                            RoomProductDto cbedDto = ShareMethods.GetProductDataByGUID(guid);
                            if (cbedDto != null && cbedDto.categoryID == 7333)
                            {
                                nowDto.setProMarginFloor(hits2[i].point.y * ShareMethods.exceptNum);
                                break;
                            }
                        }
                    }
                }
                if(nowDto != null){
                    cMoveObj.transform.localPosition = new Vector3(cMoveObj.transform.localPosition.x, (float)nowDto.marginFloor / ShareMethods.exceptNum, cMoveObj.transform.localPosition.z);
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  end");
    }

    /// <summary>
    /// Returns the highest y at which a world-space segment crosses any triangle of the given
    /// meshes, skipping null filters and those named Furniture_XNT. intersection reports whether
    /// any point crossing was found. With no crossing the result is 0, and a crossing below y 0
    /// still returns 0 with intersection true.
    /// </summary>
    public float FindSegmentIntersectionFurnitureGObj(MeshFilter[] MeshFilters,Vector3 sermentA, Vector3 segmentB, out bool intersection)
    {
        // Draws the segment in red in the scene view for 100 seconds.
        Debug.DrawLine(sermentA, segmentB, Color.red,100f);
        intersection = false;
        Segment3 seg = new Segment3(sermentA,segmentB);
        float maxY = 0;
        foreach (var go in MeshFilters)
        {
            if (go == null || go.name == "Furniture_XNT")
            {
                continue;
            }
            int[] _triangles = go.mesh.triangles; //寻找每个顶点与三角面的关系（通过每个三角面的三个顶点构造出一个mesh）
            Vector3[] _vertices = go.mesh.vertices; /* 空网模型构造的立体点 */
            for (int i = 0; i < _triangles.Length; i += 3) //求物品mesh中的点坐标（有可能会有重复点）
            {
                //1.1 3个点组成一个三角形 vertex1 - Transform(position - ponit3D)
                Vector3 vertex1 = _vertices[_triangles[i]];
                Vector3 vertex2 = _vertices[_triangles[i + 1]];
                Vector3 vertex3 = _vertices[_triangles[i + 2]];
                // Vertices are moved into world space with the filter's transform so they compare
                // with the world-space segment.
                vertex1 = go.transform.TransformPoint(vertex1);
                vertex2 = go.transform.TransformPoint(vertex2);
                vertex3 = go.transform.TransformPoint(vertex3);
                // Triangles whose three world vertices share x and z lie on one vertical line and
                // are skipped.
                if(vertex1.x == vertex2.x && vertex2.x == vertex3.x && 
                   vertex1.z == vertex2.z && vertex2.z == vertex3.z){
                    continue;
                }
                Segment3Triangle3Intr _intersection = new Segment3Triangle3Intr();
                Intersection.FindSegment3Triangle3(ref seg, vertex1, vertex2, vertex3, ref _intersection); 
				if(_intersection.IntersectionType == IntersectionTypes.Point){
					intersection = true;
					// Only point crossings count, and the largest y among them is kept.
					if(maxY < _intersection.Point.y){
                        maxY = _intersection.Point.y;
					}

				}
            }
        }
        return maxY;
    }

    /// <summary>
    /// Sets the world rotation of the first child of a bedding's 3D object to y = 180 − angle, e.g.
    /// angle 30 gives 150. Because .rotation is a world rotation and Unity's parent setter keeps
    /// world pose, the result stands after the object goes back under furniturePanel. Finishes
    /// after one frame.
    /// </summary>
    public IEnumerator setBeddingAngle(RoomProductDto c3DProDto, GameObject c3DObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setBeddingAngle  star");
        c3DObj.transform.parent = GlobalObject.furniturePanel.transform.parent;
        c3DObj.transform.GetChild(0).rotation = Quaternion.Euler(0, -(float)c3DProDto.angle + 180, 0);
        c3DObj.transform.parent = GlobalObject.furniturePanel.transform;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setBeddingAngle  end");
        yield return 0;
    }

    /// <summary>
    /// Recursively hangs products stacked on cObj under it when isRecord is true. When isRecord is
    /// false, it hangs them back and writes their new 3D pose into their 2D objects and records.
    /// With isRotate, children are hung under cObj's first child, and on restore each product's own
    /// rotation is folded into its first child. Only live stacked products with a 3D object are
    /// touched.
    /// </summary>
    public void recordOnProductsRelativePos(GameObject cObj,bool isRecord,bool isRotate)
    {
        ShareMethods.shareMethods.AddLogStrMessage("recordOnProductsRelativePos start");
        if(cObj == null){
            return;
        }
        string proGUID = cObj.name;
        // The product GUID is cObj's name up to the first '_', so "abc_3D" gives "abc"; a name
        // without '_' is used whole.
        if(cObj.name.Split('_').Length > 1){
            proGUID = cObj.name.Split('_')[0];
        }
        RoomProductDto cBedDto = ShareMethods.GetProductDataByGUID(proGUID);
        if(cBedDto != null && cBedDto.OnProductGUIDList != null){
            ShareMethods.shareMethods.AddLogStrMessage("recordOnProductsRelativePos 1");
            for (int j = 0; j < cBedDto.OnProductGUIDList.Count; j++)
            {
                RoomProductDto cnDto = ShareMethods.GetProductDataByGUID(cBedDto.OnProductGUIDList[j]);
                if (cnDto != null && cnDto.DeleteStatus == 0 && ShareMethods.GetProduct3DGObj(cnDto.gUID) != null)
                {
                    GameObject furObj = ShareMethods.GetProduct3DGObj(cnDto.gUID);
                    if (isRecord && furObj != null)
                    {
                        // A GUID already in onProductsRelativePosDic is not recorded again, which
                        // also stops the recursion below it.
                        if(!onProductsRelativePosDic.ContainsKey(cnDto.gUID)){
                            onProductsRelativePosDic.Add(cnDto.gUID,cObj.transform);
                            if(isRotate){
                                furObj.transform.parent = (cObj.transform.GetChild(0));
                            }else{
                                furObj.transform.parent = cObj.transform;
                            }
                            recordOnProductsRelativePos(furObj,true,isRotate);
                        }
                    }
                    else if (furObj != null&& onProductsRelativePosDic.ContainsKey(cnDto.gUID))
                    {
                        // The restore target is the stored transform's parent, or the main
                        // camera's parent when the stored transform is named "Main Camera".
                        // Products stacked on this one are restored before its own pose is written
                        // back.
                        if(onProductsRelativePosDic[cnDto.gUID].name == "Main Camera"){
                            furObj.transform.parent = Camera.main.transform.parent;
                            if(furObj != null){
                                recordOnProductsRelativePos(furObj,false,isRotate);
                            }
                        }else{
                            furObj.transform.parent = onProductsRelativePosDic[cnDto.gUID].parent;
                            if(furObj != null){
                                recordOnProductsRelativePos(furObj,false,isRotate);
                            }
                        }



                        // localPosition is read after reparenting, so it is in the restored
                        // parent's space. x and z times exceptNum give the plan position, and y
                        // times exceptNum gives marginFloor.
                        Vector3 oldPos = furObj.transform.localPosition;
                        GameObject proObj = ShareMethods.GetProductGObj(cnDto.gUID, null);
                        RoomProductDto proDto = ShareMethods.GetProductDataByGUID(cnDto.gUID);
                        if(proObj != null){
                            Products pr = CSencesController.Instance.fnGetProducts(cnDto.productID, null, null);
                            // defaultDiTanID and defaultShiPinID products get their own 2D z from
                            // ShareMethods; everything else gets defaultJiaJu2DZNum.
                            if(pr.proSort == ProduceSortList.defaultDiTanID){
                                proObj.transform.localPosition = new Vector3(oldPos.x * ShareMethods.exceptNum, oldPos.z * ShareMethods.exceptNum, ShareMethods.defaultDiTan2DZNum);
                            }else if(pr.proSort ==ProduceSortList.defaultShiPinID){
                                proObj.transform.localPosition = new Vector3(oldPos.x * ShareMethods.exceptNum, oldPos.z * ShareMethods.exceptNum, ShareMethods.defaultShiPin2DZNum);
                            }else{
                                proObj.transform.localPosition = new Vector3(oldPos.x * ShareMethods.exceptNum, oldPos.z * ShareMethods.exceptNum, ShareMethods.defaultJiaJu2DZNum);
                            }
                        }




                        if(proDto != null){
                            proDto.coordinate = (oldPos.x * ShareMethods.exceptNum) + "_" + (oldPos.z * ShareMethods.exceptNum);
                            proDto.setProMarginFloor(oldPos.y * ShareMethods.exceptNum);
                        }
                        // The 3D object's rotation is added into its first child and then reset,
                        // and the 2D angle becomes −(child y) − 180. A child y of 30 gives −210,
                        // which Unity reads back as 150, and 150 is stored. Elsewhere the 3D child
                        // is set to −angle + 180, which turns 150 back into 30.
                        if(isRotate && proObj!=null){
                            furObj.transform.GetChild(0).localEulerAngles += furObj.transform.localEulerAngles;
                            furObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                            proObj.transform.localEulerAngles = new Vector3(0,0,-furObj.transform.GetChild(0).localEulerAngles.y - 180);
                            if(proDto != null){
                                proDto.angle = proObj.transform.localEulerAngles.z;
                            }
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("recordOnProductsRelativePos end");
    }

    public void recordOnProductsRelativePosInDrag2D(RoomProductDto cDragDtoData,bool isRecord,bool isRotate){
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("recordOnProductsRelativePosInDrag2D start");
        if(cDragDtoData == null){
            return;
        }
        // 2D counterpart of the method above. When recording, it hangs the 2D objects stacked on
        // cDragDtoData under its 2D object. When restoring, it moves them back under that object's
        // parent and rewrites each coordinate; with isRotate, the record angle, the 3D first-child
        // rotation and the 3D position follow the 2D object too. A stacked 2D object is found
        // through ShareMethods, or failing that by GameObject.Find on its GUID.
        GameObject proBaseObj = ShareMethods.GetProductGObj(cDragDtoData.gUID, null);
        if( proBaseObj != null && cDragDtoData != null && cDragDtoData.OnProductGUIDList != null){
            for (int j = 0; j < cDragDtoData.OnProductGUIDList.Count; j++)
            {
                RoomProductDto cnDto = ShareMethods.GetProductDataByGUID(cDragDtoData.OnProductGUIDList[j]);
                if (cnDto != null && cnDto.DeleteStatus == 0)
                {
                    GameObject thisProGObj = null;
                    if(ShareMethods.GetProductGObj(cnDto.gUID, null)!= null){
                        thisProGObj = ShareMethods.GetProductGObj(cnDto.gUID, null);
                    }else if(GameObject.Find(cnDto.gUID) != null){
                        thisProGObj = GameObject.Find(cnDto.gUID);
                    }
                    if (thisProGObj != null){
                        if (isRecord){
                            // Only the first record of a GUID is kept until EndRotateProduct
                            // clears the dictionary.
                            if(!onProductsRelativePosInDrag2DDic.ContainsKey(cnDto.gUID)){
                                onProductsRelativePosInDrag2DDic.Add(cnDto.gUID,proBaseObj.transform);
                                thisProGObj.transform.parent = proBaseObj.transform;
                                recordOnProductsRelativePosInDrag2D(cnDto,true,isRotate);
                            }
                        }
                        else if (onProductsRelativePosInDrag2DDic.ContainsKey(cnDto.gUID) 
                                 && onProductsRelativePosInDrag2DDic[cnDto.gUID] != null 
                                 && onProductsRelativePosInDrag2DDic[cnDto.gUID].parent != null){

                            // The stored transform is the base 2D object, so the stacked object
                            // goes back to the base object's own parent.
                            thisProGObj.transform.parent = onProductsRelativePosInDrag2DDic[cnDto.gUID].parent;

                            if(isRotate){
                                cnDto.angle = thisProGObj.transform.localEulerAngles.z;
                                GameObject proObj = ShareMethods.GetProduct3DGObj(cnDto.gUID);
                                if(proObj != null){
                                    // The 3D child turns to 180 − z about y, so a 2D angle of 30
                                    // gives 150. Its x,z position follows the 2D x,y divided by
                                    // exceptNum.
                                    proObj.transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0,180 - thisProGObj.transform.localEulerAngles.z, 0));
                                    proObj.transform.localPosition = new Vector3(thisProGObj.transform.localPosition.x / ShareMethods.exceptNum, proObj.transform.localPosition.y, thisProGObj.transform.localPosition.y / ShareMethods.exceptNum);
                                }
                            }
                            // The coordinate is rewritten on every restore, with or without
                            // rotation, before recursing into products further up the stack.
                            cnDto.coordinate = thisProGObj.transform.localPosition.x + "_" + thisProGObj.transform.localPosition.y;
                            recordOnProductsRelativePosInDrag2D(cnDto,false,isRotate);
                        }
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("recordOnProductsRelativePosInDrag2D end");
    }


    /// <summary>
    /// Adds cguid to, or removes it from, a comma-separated GUID list and returns the rebuilt
    /// string. Examples: ("a,b", "c", true) gives "a,b,c"; ("a,b", "b", true) leaves "a,b"; ("a",
    /// "a", false) gives ""; (null, "x", true) gives "x".
    /// </summary>
    public string getOnProductsGUIDStr(string onProducts,string cguid, bool isAdd)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getOnProductsGUIDStr start");
        string onProductsGUIDStr = string.Empty;
        string[] allOnPros;
        List<string> allOnProArray = new List<string>();

        // A string without commas becomes one entry, and null or empty gives an empty list.
        if (onProducts != null && onProducts.Contains(","))
        {
            allOnPros = onProducts.Split(',');
            allOnProArray = new List<string>(allOnPros);
        }
        else if (onProducts != string.Empty && onProducts != null)
        {
            allOnProArray.Add(onProducts);
        }

        if (isAdd)
        {
            if (!allOnProArray.Contains(cguid))
            {
                allOnProArray.Add(cguid);
            }
        }
        else
        {
            // List.Remove drops only the first occurrence, so a GUID listed twice keeps one copy.
            allOnProArray.Remove(cguid);
        }

        // Entries are joined with commas and no trailing separator; an empty list returns
        // string.Empty.
        if (allOnProArray.Count > 0)
        {
            for (int i = 0; i < allOnProArray.Count; i++)
            {
                if (i == 0)
                {
                    onProductsGUIDStr += allOnProArray[i];
                }
                else
                {
                    onProductsGUIDStr = onProductsGUIDStr + "," + allOnProArray[i];
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getOnProductsGUIDStr end");
        return onProductsGUIDStr;
    }

    #region 限制不能移动到空白处，只能移动到墙体内部
    /// <summary>
    /// 获取各种收索方式下， 产品对象 边框线的左下顶点及右上顶点
    /// </summary>
    /// <param name="proObj"></param>
    /// <param name="length"></param>
    /// <param name="width"></param>
    public void GetProBoxcolliderMinAndMaxPoint(GameObject proObj, out float length, out float width)
    {
        // length and width receive sizes, not points. When the record's realSize has at least
        // three parts, its first two values divided by exceptNum and furnitureScale are used.
        // Otherwise each child is measured in world x and z, and each measured child overwrites
        // the result, so the last one wins; with nothing measured both stay 0.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProBoxcolliderMinAndMaxPoint start");
        length = 0;
        width = 0;
        if (proObj == null)
        {
            return;
        }
        FurnitureInfo3D proFurInfo3D = proObj.GetComponentInChildren<FurnitureInfo3D>();
        if (proFurInfo3D != null && proFurInfo3D.GetMyProductDto() != null
            && !string.IsNullOrEmpty(proFurInfo3D.GetMyProductDto().realSize)
            && proFurInfo3D.GetMyProductDto().realSize.Split('_').Length >= 3)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProBoxcolliderMinAndMaxPoint 1");
            length = float.Parse(proFurInfo3D.GetMyProductDto().realSize.Split('_')[0]) / ShareMethods.exceptNum / ShareMethods.furnitureScale;
            width = float.Parse(proFurInfo3D.GetMyProductDto().realSize.Split('_')[1]) / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProBoxcolliderMinAndMaxPoint 2");
            float leastLength = 0;
            float mostLength = 0;
            float leastWidth = 0;
            float mostWidth = 0;
            // For a child with children, the first grandchild with a Renderer or a Collider starts
            // the range, and later grandchildren widen it only through their Colliders. A child
            // without children uses its own Collider.
            for (int i = 0; i < proObj.transform.childCount; i++)
            {
                GameObject oneFor = proObj.transform.GetChild(i).gameObject;
                if (oneFor == null)
                {
                    continue;
                }
                if (oneFor.transform.childCount > 0)
                {
                    bool isFirstMovePro = true;
                    for (int j = 0; j < oneFor.transform.childCount; j++)
                    {
                        if (isFirstMovePro && oneFor.transform.GetChild(j).GetComponent<Renderer>() != null)
                        {
                            isFirstMovePro = false;
                            leastLength = oneFor.transform.GetChild(j).GetComponent<Renderer>().bounds.min.x;
                            mostLength = oneFor.transform.GetChild(j).GetComponent<Renderer>().bounds.max.x;
                            leastWidth = oneFor.transform.GetChild(j).GetComponent<Renderer>().bounds.min.z;
                            mostWidth = oneFor.transform.GetChild(j).GetComponent<Renderer>().bounds.max.z;
                        }
                        else if (isFirstMovePro && oneFor.transform.GetChild(j).GetComponent<Collider>() != null)
                        {
                            isFirstMovePro = false;
                            leastLength = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.min.x;
                            mostLength = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.max.x;
                            leastWidth = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.min.z;
                            mostWidth = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.max.z;
                        }
                        else if (oneFor.transform.GetChild(j).GetComponent<Collider>() != null)
                        {
                            if (leastLength > oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.min.x)
                            {
                                leastLength = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.min.x;
                            }
                            if (leastWidth > oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.min.z)
                            {
                                leastWidth = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.min.z;
                            }
                            if (mostLength < oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.max.x)
                            {
                                mostLength = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.max.x;
                            }
                            if (mostWidth < oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.max.z)
                            {
                                mostWidth = oneFor.transform.GetChild(j).GetComponent<Collider>().bounds.max.z;
                            }
                        }
                    }
                    // The size is the extent of that child's range; bounds that differ in sign
                    // simply add up.
                    length = mostLength - leastLength;
                    width = mostWidth - leastWidth;
                }
                else if (oneFor.transform.GetComponent<Collider>() != null)
                {
                    length = oneFor.transform.GetComponent<Collider>().bounds.max.x - oneFor.transform.GetComponent<Collider>().bounds.min.x;
                    width = oneFor.transform.GetComponent<Collider>().bounds.max.z - oneFor.transform.GetComponent<Collider>().bounds.min.z;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetProBoxcolliderMinAndMaxPoint end");
    }

    /// <summary>
    /// 主逻辑中用，检查产品是否重叠在一起
    /// </summary>
    /// <param name="currDragObj"></param>
    /// <param name="length"></param>
    /// <param name="width"></param>
    /// <param name="overlapObj"></param>
    /// <param name="overLapObjs"></param>
    /// <returns></returns>
    public bool isOverLapProduct(GameObject currDragObj, float length, float width, out RoomProductDto overlapObj,out List<RoomProductDto> overLapObjs)
    {
        // Reports whether the dragged product overlaps any other live product outside the excluded
        // categories. overlapObj ends as the last overlapping product in list order, and
        // overLapObjs holds each one once. In 2D the test compares centre offsets with half the
        // summed sizes on each axis, ignoring rotation; in 3D it calls SetAdsorption. length and
        // width arrive in realSize units.
        bool isBack = false;
        overlapObj = null;
        overLapObjs = new List<RoomProductDto>();
        FurnitureInfo3D dragFurInfo = currDragObj.GetComponentInChildren<FurnitureInfo3D>();
        if(currDragObj != null){
            foreach (var item in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (item == null || item.DeleteStatus == 1)
                {
                    continue;
                }
				// Products in the listed category IDs, or in
				// DrawRoomScript.drawRoomScript.floorShiPinCategorys, are never counted as
				// overlapping.
				if (item.DeleteStatus == 0 && item.categoryID != 7333 &&
					item.categoryID != 3305 &&
                    item.categoryID != 3310 &&
                    item.categoryID != 7050 &&
                    item.categoryID != 7110 &&
                    item.categoryID != 7115 &&
                    item.categoryID != 7120 &&
                    item.categoryID != 7125 &&
                    item.categoryID != 7130 &&
                    item.categoryID != 7396 &&
					!DrawRoomScript.drawRoomScript.floorShiPinCategorys.Contains(item.categoryID+""))
				{
					GameObject proObj = ShareMethods.GetProduct3DGObj(item.gUID);

					// In 2D the 2D object replaces the 3D one. Hidden objects and the dragged
					// product itself are skipped below.
					if (!ShareMethods.is3D)
					{
						proObj = ShareMethods.GetProductGObj(item.gUID, null);
					}

                    if (proObj == null)
                    {
                        continue;
                    }

                    if(proObj != null && proObj.activeSelf){
                        if (item.gUID != dragFurInfo.GetMyProductDto().gUID)
                        {
                            float proLeng = 0;
                            float proWidt = 0;

                            //获取商品 边线 的左下顶点及右上顶点
                            GetProBoxcolliderMinAndMaxPoint(proObj, out proLeng, out proWidt);
                            if (!ShareMethods.is3D)
                            {
                                // The measured sizes are multiplied by exceptNum and
                                // furnitureScale to bring them back to realSize units, like the
                                // length and width passed in.
                                proLeng = proLeng * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                                proWidt = proWidt * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                            }
                            if (!ShareMethods.is3D)
                            {
                                Vector3 posVec = currDragObj.transform.localPosition - proObj.transform.localPosition;
                                // Both offsets must be strictly below half the summed sizes over
                                // furnitureScale. If that half-sum works out to 50 and the centres
                                // are 40 apart in x, the x test passes; at exactly 50 apart it
                                // fails.
                                float fixLong = ((length + proLeng) / 2f) / ShareMethods.furnitureScale;
                                float fiWidt = ((width + proWidt) / 2f) / ShareMethods.furnitureScale;
                                if (Mathf.Abs(posVec.x) < Mathf.Abs(fixLong) && Mathf.Abs(posVec.y) < Mathf.Abs(fiWidt))
                                {
                                    overlapObj = item;
                                    if(!overLapObjs.Contains(overlapObj)){
                                        overLapObjs.Add(overlapObj);
                                    }
                                    isBack = true;
                                }
                            }
                            else
                            {
                                //3D处理， 直接调用两款产品重叠关系的方法，等于重叠即可
                                if (SetAdsorption(dragFurInfo.GetMyProductDto(), item))
                                {
                                    overlapObj = item;
                                    if(!overLapObjs.Contains(overlapObj)){
                                        overLapObjs.Add(overlapObj);
                                    }
                                    isBack = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        return isBack;
    }
    #endregion
    #endregion

	public void SetProductInRoom(GameObject _2dObj)
	{
		ShareMethods.shareMethods.AddLogStrMessage("SetProductInRoom begin");
		// The 2D object's name is used as the product GUID. It is first removed from every room's
		// list, deleted rooms included.
		if (_2dObj != null)
		{
			foreach (RoomDto item in ShareMethods.currentProgramData.RoomList)
			{
				if (item.RoomProductDtoGUIDList != null && item.RoomProductDtoGUIDList.Count > 0
					&& item.RoomProductDtoGUIDList.Contains(_2dObj.name))
				{
					item.RoomProductDtoGUIDList.Remove(_2dObj.name);
				}
			}
			ShareMethods.shareMethods.AddLogStrMessage("SetProductInRoom delete from old room");

			Vector2 _2dvec2 = new Vector2(_2dObj.transform.localPosition.x, _2dObj.transform.localPosition.y);
            // The object joins the first non-deleted room for which TriangleInPolygonOuter returns
            // false at its position. A position outside all rooms leaves the product in none.
            foreach (RoomDto item in ShareMethods.currentProgramData.RoomList)
			{
                if (item.DeleteStatus == 1)
                {
                    continue;
                }
                //ShareMethods.TriangleInPolygonOuter判断家具是否属于该房间
                if (!ShareMethods.TriangleInPolygonOuter(item.WallGUIDList,_2dvec2))
				{
					if (item.RoomProductDtoGUIDList == null)
					{
						item.RoomProductDtoGUIDList = new List<string>();
					}
					if (!item.RoomProductDtoGUIDList.Contains(_2dObj.name))
					{
						item.RoomProductDtoGUIDList.Add(_2dObj.name);
					}
					break;
				}
			}
			ShareMethods.shareMethods.AddLogStrMessage("SetProductInRoom add to new room");
		}
		ShareMethods.shareMethods.AddLogStrMessage("SetProductInRoom end");
	}

    /// <summary>
    /// 设置产品在房间内
    /// </summary>
    /// <param name="_2dObjName"></param>
    /// <param name="roomGUID"></param>
    public void SetProductInRoomByGUID(string _2dObjName,string roomGUID)
    {
        // Same re-homing with the room given by GUID. An unknown GUID leaves the product in no
        // room, and the target room's list must not be null.
        if (_2dObjName != null)
        {
            foreach (RoomDto item in ShareMethods.currentProgramData.RoomList)
            {
                if(item == null){
                    continue;
                }
                if (item.RoomProductDtoGUIDList != null && item.RoomProductDtoGUIDList.Count > 0
                    && item.RoomProductDtoGUIDList.Contains(_2dObjName))
                {
                    item.RoomProductDtoGUIDList.Remove(_2dObjName);
                }
            }
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(roomGUID);
            if (roomDto != null && !roomDto.RoomProductDtoGUIDList.Contains(_2dObjName))
            {
                roomDto.RoomProductDtoGUIDList.Add(_2dObjName);
            }
        }
    }

    #region group  5A
    /// <summary>
    /// Appends, depth first, every live product resting on cDragDtoData, and on those products in
    /// turn, to onCurrentProducts. Nothing is added at a level whose base product has no 2D object.
    /// Callers reset the list first, as EndRotateProduct does, and a product reached through two
    /// paths is appended twice.
    /// </summary>
    public void getOnCurrentProducts(RoomProductDto cDragDtoData){
        if(cDragDtoData != null){
            GameObject proBaseObj = ShareMethods.GetProductGObj(cDragDtoData.gUID, null);
            if( proBaseObj != null && cDragDtoData != null && cDragDtoData.OnProductGUIDList != null){
                for (int j = 0; j < cDragDtoData.OnProductGUIDList.Count; j++)
                {
                    RoomProductDto cnDto = ShareMethods.GetProductDataByGUID(cDragDtoData.OnProductGUIDList[j]);
                    if (cnDto != null && cnDto.DeleteStatus == 0){
                        onCurrentProducts.Add(cnDto);
                        getOnCurrentProducts(cnDto);
                    }
                }
            }
        }
    }
    #endregion

    public void BeginRotateProduct(GameObject proObj)
    {
        if(proObj == null){
            return;
        }
        FurnitureInfo3D furInfo3D = proObj.GetComponent<FurnitureInfo3D>();

        // Starts a 2D rotation by hanging the 2D objects stacked on proObj under it with isRotate
        // set, so they turn with it. EndRotateProduct puts them back. proObj must carry a
        // FurnitureInfo3D.
        recordOnProductsRelativePosInDrag2D(furInfo3D.GetMyProductDto(), true, true);
    }

    /// <summary>
    /// Ends a 2D rotation only when isInsertUndoAndRedo is true; with false it does nothing, not
    /// even clear the dictionary. For an ordinary product (myType 0) in a level-1 group, only the
    /// group node's 2D z angle is stored on the group. Otherwise the stacked products are collected
    /// and hung back, the undo entry is inserted, the new angle is stored, and the stacked products
    /// are restored again with isRotate so their angles follow.
    /// </summary>
    public void EndRotateProduct(GameObject proObj,bool isInsertUndoAndRedo){
        if(proObj == null){
            return;
        }
        FurnitureInfo3D furInfo3D = proObj.GetComponent<FurnitureInfo3D>();
        if(isInsertUndoAndRedo){
            if (furInfo3D != null && furInfo3D.myType == 0)
            {
                RoomProductDto tarProDto = furInfo3D.GetMyProductDto();
                if (tarProDto != null)
                {
                    HouseGroupProduct nowGroupProduct = null;
                    HouseGroupProduct nowLevel1Group = null;
                    if (tarProDto != null)
                    {
                        // nowLevel1Group decides between the group path and the single-product
                        // path below.
                        GroupController.Instance.GetProductInGroupAndLevel1Group(tarProDto.gUID, out nowGroupProduct, out nowLevel1Group);
                    } 

                    if (nowLevel1Group != null)
                    {
                        if (!ShareMethods.is3D)
                        {
                            // Only in 2D is the group node's z angle copied into the group's angel
                            // field; in 3D nothing is stored here.
                            GameObject groupNode = GroupController.Instance.getGroupNodeObjIn2D(nowLevel1Group.GUID);
                            nowLevel1Group.angel = groupNode.transform.localEulerAngles.z;
                        }
                    }
                    else
                    {
                        if (furInfo3D != null && furInfo3D.myType == 0)
                        {
                            // A new list is made here, so the undo record keeps the list of this
                            // rotation.
                            onCurrentProducts = new List<RoomProductDto>();
                            getOnCurrentProducts(tarProDto);
                            if (onCurrentProducts != null && onCurrentProducts.Count > 0)
                            {
                                // This first restore runs with isRotate false and only when
                                // something rests on the product. It rewrites the stacked
                                // coordinates before the undo entry is taken.
                                recordOnProductsRelativePosInDrag2D(tarProDto, false, false);
                            }

                            RoomProductDto bdDto = null;
                            if(tarProDto.BeddingGUID != null && tarProDto.BeddingGUID.Length > 5){
                                bdDto = ShareMethods.GetProductDataByGUID(tarProDto.BeddingGUID);
                            }

                            // Called before tarProDto.angle is overwritten below, so the record
                            // passed in still holds the angle from before the rotation.
                            CHouse2D_UndoAndRedo.cHouse2D_UndoAndRedo.InsertUndoAndRedo(UndoOrRedoType.RotationFurniture,
                                                                                        null, null, null, tarProDto,
                                                                                        null, null, null, null,
                                                                                        null, null, null, null, null,
                                                                                        null, onCurrentProducts, null, null, null, bdDto,
                                                                                        null, null, null);
                            tarProDto.angle = proObj.transform.localEulerAngles.z;
                            
                            // The second restore, with isRotate true, copies each stacked 2D angle
                            // into its record and its 3D object.
                            recordOnProductsRelativePosInDrag2D(tarProDto, false, true);
                        }
                    }
                }
            }
            // Cleared after every undoable rotation, grouped or not, so the next
            // BeginRotateProduct records afresh.
            onProductsRelativePosInDrag2DDic.Clear();
        }
    }

    /// <summary>
    /// 停止所有下载协程
    /// </summary>
    public void fnStopDownloadSheel()
    {
        // Stops every coroutine started on this component, including a pending
        // checkFurnitureIsAdsorbentWall from MoveProductEnd.
        StopAllCoroutines();
    }

    /// <summary>
    /// 拆分群组
    /// </summary>
    public void SplitGroupClick()
    {
        // For iPad, Windows and MacOS device types, an alert is shown when running on iOS or when
        // the type is Windows or MacOS. An iPad device type on any other platform, and every other
        // device type, splits the group at once.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.Windows || ShareMethods.curDeviceType == MyDeviceType.MacOS)
        {
            if (ShareMethods.CheckPlatformIsiOS() || ShareMethods.curDeviceType == MyDeviceType.Windows || ShareMethods.curDeviceType == MyDeviceType.MacOS)
            {
                CSencesController.Instance.fnSplitGroupAlert();
            }
            else
            {
                GroupController.Instance.splitGroup(true);
            }
        }
        else
        {
            GroupController.Instance.splitGroup(true);
        }
    }

    /// <summary>
    /// 围绕桌子按弧形重新排列椅子
    /// </summary>
    public void changeAroundyiziRotationwithnew(double zhuozix, double zhuoziy, int length, int width, int value, RoomProductDto aroundFurniture, float yispace, float zhuoyispace, int createAroundLocation, List<RoomProductDto> yiziMultipleAry)
    {
        // Lays the chairs in yiziMultipleAry on an arc beside a table centred at (zhuozix,
        // zhuoziy). createAroundLocation 1 and 2 set the arc against the side of length `length`,
        // offset in y; 3 and 4 set it against the side of length `width`, offset in x. Cases 1 and
        // 4 mirror 2 and 3. Sizes are divided by furnitureScale into plan units. Each chair's 2D
        // position, angle and record are updated, and fewer than two chairs changes nothing.
        double tableLength = length / ShareMethods.furnitureScale;
        double tableWidth = width / ShareMethods.furnitureScale;
        Vector2 tableCenter = new Vector2((float)zhuozix, (float)zhuoziy);
        // The chair size comes from aroundFurniture's realSize, and every chair in the list is
        // laid out with that size.
        string[] chairRealSize = aroundFurniture.realSize.Split('_');
        double chairLength = Convert.ToDouble(chairRealSize[0]) / ShareMethods.furnitureScale;
        double chairWidth = Convert.ToDouble(chairRealSize[1]) / ShareMethods.furnitureScale;
        int chairCount = yiziMultipleAry.Count;
        // Requires at least two chairs, so the step angle below never divides by zero.
        if (chairCount > 1)
        {
            float tableL = (float)tableLength;
            float tableW = (float)tableWidth;
            float chairL = (float)chairLength;
            float chairW = (float)chairWidth;
            float tableRadius = 0;
            float chairRadius = 0;
            float arcLength = 0;
            if (createAroundLocation == 1 || createAroundLocation == 2)
            {
                // The table radius is (L² + W²) / (4W). For L 200 and W 100 it is 50000 / 400 =
                // 125, and the table angle is 2·asin(0.5 × 200 / 125) = 2·asin(0.8) ≈ 1.855
                // radians.
                tableRadius = (tableL * tableL + tableW * tableW) / (tableW * 4f);
                chairRadius = tableRadius + zhuoyispace - chairW / 2f;
                arcLength = 2f * Mathf.Asin(0.5f * tableL / tableRadius) * chairRadius;
                arcLength -= chairL;
            }
            else if (createAroundLocation == 3 || createAroundLocation == 4)
            {
                // Same formulas with the roles of length and width swapped for the two width
                // sides.
                tableRadius = (tableL * tableL + tableW * tableW) / (tableL * 4f);
                chairRadius = tableRadius + zhuoyispace - chairW / 2f;
                arcLength = 2f * Mathf.Asin(0.5f * tableW / tableRadius) * chairRadius;
                arcLength -= chairL;
            }
            // The chair count is recomputed from how many chair-plus-gap steps fit on the arc. The
            // arc is then set to exactly one step per chair in the list, so the spacing is even.
            // The loop below places every chair in the list.
            chairCount = (int)Mathf.Round(arcLength / (yispace + chairL)) + 1;
            arcLength = yiziMultipleAry.Count * (yispace + chairL) - yispace;
            // For 4 chairs of length 50 with a gap of 20, arcLength is 4 × 70 − 20 = 260, and 210
            // after the chair length is subtracted.
            if (createAroundLocation == 1 || createAroundLocation == 2 || createAroundLocation == 3 || createAroundLocation == 4)
            {
                arcLength -= chairL;
            }
            // minAngle is taken off the table angle before scaling, so the spread stays below the
            // full table angle.
            float minAngle = 0.001f;
            float maxAngle = 0;
            if (createAroundLocation == 1 || createAroundLocation == 2)
            {
                maxAngle = 2f * Mathf.Asin(0.5f * tableL / tableRadius);
            }
            else if (createAroundLocation == 3 || createAroundLocation == 4)
            {
                maxAngle = 2f * Mathf.Asin(0.5f * tableW / tableRadius);
            }
            float spreadAngle = 0;
            // value 1 gives a hundredth of the range, about 0.0185 for the example above; value 5
            // gives (1.855 − 0.001) × 0.5 ≈ 0.927.
            if (value == 1)
            {
                spreadAngle = 0.1f * (maxAngle - minAngle) / 10f;
            }
            else
            {
                spreadAngle = value * (maxAngle - minAngle) / 10f;
            }
            // The arc radius makes an arc of spreadAngle exactly arcLength long: 210 / 0.927 ≈
            // 226.5 in the example.
            float arcRadius = arcLength / spreadAngle;
            // Equal steps between neighbouring chairs, e.g. 0.927 / 3 ≈ 0.309 radians for 4
            // chairs.
            float stepAngle = spreadAngle / (yiziMultipleAry.Count - 1);
            float centerX = tableCenter.x;
            // centerY is chosen so that, in case 2, a chair at offset 0 lands at tableCenter.y −
            // W/2 − chairW/2 − zhuoyispace, just outside the table edge. Case 1 mirrors that
            // across tableCenter.y.
            float centerY = tableCenter.y + arcRadius - tableW / 2f - chairW / 2f - zhuoyispace;
            for (int i = 0; i < yiziMultipleAry.Count; i++)
            {
                RoomProductDto chairDto = yiziMultipleAry[i];
                if (chairDto == null)
                {
                    Debug.Log("111");
                    continue;
                }
                GameObject chairObj = ShareMethods.GetProductGObj(chairDto.gUID, null);
                if (chairObj == null)
                {
                    Debug.Log("222");
                    continue;
                }
                RoomProductDto chairData = null;
                if (chairObj.GetComponent<FurnitureInfo3D>() == null)
                {
                    chairData = ShareMethods.GetProductDataByGUID(chairDto.gUID);
                }
                else
                {
                    chairData = chairObj.GetComponent<FurnitureInfo3D>().GetMyProductDto();
                }
                Transform oldParent = chairObj.transform.parent;
                // Each chair is briefly placed under houseAnchor so its localPosition is set in
                // house plan space. Putting it back under the old parent keeps that world
                // position.
                chairObj.transform.parent = GlobalObject.houseAnchor.transform;
                // Offsets run from +spread/2 down in equal steps, e.g. 0.464, 0.155, −0.155 and
                // −0.464 for four chairs.
                float angleOffset = spreadAngle / 2f - stepAngle * i;
                switch (createAroundLocation)
                {
                    case 1:
                    {
                        float posX = centerX - arcRadius * Mathf.Sin(angleOffset);
                        float posY = centerY - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        posY = tableCenter.y * 2f - posY;
                        // Case 1: the chair angle is 360 plus the offset in degrees, so the middle
                        // chair gets 360, the same as 0.
                        float rotation = -angleOffset / Mathf.PI * 180f;
                        chairObj.transform.localPosition = new Vector3(posX, posY, chairObj.transform.localPosition.z);
                        chairObj.transform.localEulerAngles = new Vector3(0, 0, 360f - rotation);
                        break;
                    }
                    case 2:
                    {
                        float posX = centerX - arcRadius * Mathf.Sin(angleOffset);
                        float posY = centerY - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        // Case 2 adds 180 to the offset, so its middle chair gets z 180, turned
                        // half round from case 1.
                        float rotation = (angleOffset + Mathf.PI) / Mathf.PI * 180f;
                        chairObj.transform.localPosition = new Vector3(posX, posY, chairObj.transform.localPosition.z);
                        chairObj.transform.localEulerAngles = new Vector3(0, 0, 360f - rotation);
                        break;
                    }
                    case 3:
                    {
                        // For the width sides, the arc centre moves along x by the same rule using
                        // tableL and chairL, and sin and cos swap roles. Case 3 gives z 90 and
                        // case 4 gives z 270 at offset 0.
                        centerX = tableCenter.x + arcRadius - tableL / 2f - chairL / 2f - zhuoyispace;
                        centerY = tableCenter.y;
                        float posX = centerX - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        float posY = centerY - arcRadius * Mathf.Sin(angleOffset);
                        float rotation = (-angleOffset + Mathf.PI / 2f) / Mathf.PI * 180f;
                        chairObj.transform.localPosition = new Vector3(posX, posY, chairObj.transform.localPosition.z);
                        chairObj.transform.localEulerAngles = new Vector3(0, 0, 180f - rotation);
                        break;
                    }
                    case 4:
                    {
                        centerX = tableCenter.x + arcRadius - tableL / 2f - chairL / 2f - zhuoyispace;
                        centerY = tableCenter.y;
                        float posX = centerX - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        float posY = centerY - arcRadius * Mathf.Sin(angleOffset);
                        // Case 4 mirrors case 3's x across tableCenter.x.
                        posX = tableCenter.x * 2f - posX;
                        float rotation = (angleOffset - Mathf.PI / 2f) / Mathf.PI * 180f;
                        chairObj.transform.localPosition = new Vector3(posX, posY, chairObj.transform.localPosition.z);
                        chairObj.transform.localEulerAngles = new Vector3(0, 0, 180f - rotation);
                        break;
                    }
                    default:
                        break;
                }
                chairObj.transform.parent = oldParent;
                Debug.Log("_2dObj.name = " + chairObj.name + " _2dObj pos = " + chairObj.transform.localPosition);
                if (chairData != null)
                {
                    // Coordinate and angle are read after the old parent is restored, so they are
                    // in that parent's local space.
                    chairData.coordinate = chairObj.transform.localPosition.x + "_" + chairObj.transform.localPosition.y;
                    chairData.angle = chairObj.transform.localEulerAngles.z;
                }
            }
        }
    }

    /// <summary>
    /// 围绕桌子按弧形重新排列群组内的椅子
    /// </summary>
    public void changeAroundyiziRotationwith(double zhuozix, double zhuoziy, int length, int width, int value, RoomProductDto aroundFurniture, float yispace, float zhuoyispace, int createAroundLocation, List<RoomProductDto> yiziMultipleAry)
    {
        // Group variant of the method above. The real chairs sit under a group node, so the arc is
        // laid out on temporary empty objects under a root placed at the group's local position.
        // Their local positions and angles are then copied onto the real chairs, and in 3D the 3D
        // chairs and the group node follow. The first chair's 2D object must exist, and its parent
        // is taken as the group node.
        GameObject groupObj = ShareMethods.GetProductGObj(yiziMultipleAry[0].gUID, null).transform.parent.gameObject;
        // The temporary root goes under houseAnchor with unit scale, so offsets from it are plan
        // units.
        GameObject tempRoot = new GameObject();
        tempRoot.transform.parent = GlobalObject.houseAnchor.transform;
        tempRoot.transform.localScale = new Vector3(1, 1, 1);
        tempRoot.transform.localPosition = groupObj.transform.localPosition;
        // The table centre comes from the group's MainProCenterPoint child, so zhuozix and zhuoziy
        // are overwritten further down.
        GameObject mainCenterObj = ShareMethods.GetSubGameObjectBySubName(groupObj, "MainProCenterPoint");
        List<GameObject> tempChairs = new List<GameObject>();
        foreach (RoomProductDto item in yiziMultipleAry)
        {
            GameObject chairObj = ShareMethods.GetProductGObj(item.gUID, null);
            // One empty object per chair, at the chair's local position within the group.
            GameObject tempChair = new GameObject();
            tempChair.transform.parent = tempRoot.transform;
            tempChair.transform.localScale = new Vector3(1, 1, 1);
            tempChair.transform.localPosition = chairObj.transform.localPosition;
            tempChairs.Add(tempChair);
        }
        GameObject tempCenter = new GameObject();
        tempCenter.transform.parent = tempRoot.transform;
        tempCenter.transform.localPosition = mainCenterObj.transform.localPosition;
        tempCenter.transform.localScale = new Vector3(1, 1, 1);
        // The centre object is moved under houseAnchor only to read its position in that space,
        // then returned to the temporary root.
        tempCenter.transform.parent = GlobalObject.houseAnchor.transform;
        zhuozix = tempCenter.transform.localPosition.x;
        zhuoziy = tempCenter.transform.localPosition.y;
        tempCenter.transform.parent = tempRoot.transform;

        double tableLength = length / ShareMethods.furnitureScale;
        double tableWidth = width / ShareMethods.furnitureScale;
        Vector2 tableCenter = new Vector2((float)zhuozix, (float)zhuoziy);
        string[] chairRealSize = aroundFurniture.realSize.Split('_');
        double chairLength = Convert.ToDouble(chairRealSize[0]) / ShareMethods.furnitureScale;
        double chairWidth = Convert.ToDouble(chairRealSize[1]) / ShareMethods.furnitureScale;
        int chairCount = yiziMultipleAry.Count;
        if (chairCount > 1)
        {
            float tableL = (float)tableLength;
            float tableW = (float)tableWidth;
            float chairL = (float)chairLength;
            float chairW = (float)chairWidth;
            float tableRadius = 0;
            float chairRadius = 0;
            float arcLength = 0;
            if (createAroundLocation == 1 || createAroundLocation == 2)
            {
                tableRadius = (tableL * tableL + tableW * tableW) / (tableW * 4f);
                chairRadius = tableRadius + zhuoyispace - chairW / 2f;
                arcLength = 2f * Mathf.Asin(0.5f * tableL / tableRadius) * chairRadius;
                arcLength -= chairL;
            }
            else if (createAroundLocation == 3 || createAroundLocation == 4)
            {
                tableRadius = (tableL * tableL + tableW * tableW) / (tableL * 4f);
                chairRadius = tableRadius + zhuoyispace - chairW / 2f;
                arcLength = 2f * Mathf.Asin(0.5f * tableW / tableRadius) * chairRadius;
                arcLength -= chairL;
            }
            // Unlike the method above, the chair count fitted to the arc also drives arcLength and
            // stepAngle here, while the loops still walk every chair in the list.
            chairCount = (int)Mathf.Round(arcLength / (yispace + chairL)) + 1;
            arcLength = chairCount * (yispace + chairL) - yispace;
            if (createAroundLocation == 1 || createAroundLocation == 2 || createAroundLocation == 3 || createAroundLocation == 4)
            {
                arcLength -= chairL;
            }
            float minAngle = 0.001f;
            float maxAngle = 0;
            if (createAroundLocation == 1 || createAroundLocation == 2)
            {
                maxAngle = 2f * Mathf.Asin(0.5f * tableL / tableRadius);
            }
            else if (createAroundLocation == 3 || createAroundLocation == 4)
            {
                maxAngle = 2f * Mathf.Asin(0.5f * tableW / tableRadius);
            }
            float spreadAngle = 0;
            if (value == 1)
            {
                spreadAngle = 0.1f * (maxAngle - minAngle) / 10f;
            }
            else
            {
                spreadAngle = value * (maxAngle - minAngle) / 10f;
            }
            float arcRadius = arcLength / spreadAngle;
            float stepAngle = spreadAngle / (chairCount - 1);
            float centerX = tableCenter.x;
            float centerY = tableCenter.y + arcRadius - tableW / 2f - chairW / 2f - zhuoyispace;
            // The arc formulas match the method above, applied to the temporary chairs.
            for (int i = 0; i < tempChairs.Count; i++)
            {
                GameObject tempChair = tempChairs[i];
                Transform oldParent = tempChair.transform.parent;
                tempChair.transform.parent = GlobalObject.houseAnchor.transform;
                float angleOffset = spreadAngle / 2f - stepAngle * i;
                switch (createAroundLocation)
                {
                    case 1:
                    {
                        float posX = centerX - arcRadius * Mathf.Sin(angleOffset);
                        float posY = centerY - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        posY = tableCenter.y * 2f - posY;
                        float rotation = -angleOffset / Mathf.PI * 180f;
                        tempChair.transform.localPosition = new Vector3(posX, posY, tempChair.transform.localPosition.z);
                        tempChair.transform.localEulerAngles = new Vector3(0, 0, 360f - rotation);
                        break;
                    }
                    case 2:
                    {
                        float posX = centerX - arcRadius * Mathf.Sin(angleOffset);
                        float posY = centerY - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        float rotation = (angleOffset + Mathf.PI) / Mathf.PI * 180f;
                        tempChair.transform.localPosition = new Vector3(posX, posY, tempChair.transform.localPosition.z);
                        tempChair.transform.localEulerAngles = new Vector3(0, 0, 360f - rotation);
                        break;
                    }
                    case 3:
                    {
                        centerX = tableCenter.x + arcRadius - tableL / 2f - chairL / 2f - zhuoyispace;
                        centerY = tableCenter.y;
                        float posX = centerX - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        float posY = centerY - arcRadius * Mathf.Sin(angleOffset);
                        float rotation = (-angleOffset + Mathf.PI / 2f) / Mathf.PI * 180f;
                        tempChair.transform.localPosition = new Vector3(posX, posY, tempChair.transform.localPosition.z);
                        tempChair.transform.localEulerAngles = new Vector3(0, 0, 180f - rotation);
                        break;
                    }
                    case 4:
                    {
                        centerX = tableCenter.x + arcRadius - tableL / 2f - chairL / 2f - zhuoyispace;
                        centerY = tableCenter.y;
                        float posX = centerX - arcRadius * Mathf.Cos(Mathf.Abs(angleOffset));
                        float posY = centerY - arcRadius * Mathf.Sin(angleOffset);
                        posX = tableCenter.x * 2f - posX;
                        float rotation = (angleOffset - Mathf.PI / 2f) / Mathf.PI * 180f;
                        tempChair.transform.localPosition = new Vector3(posX, posY, tempChair.transform.localPosition.z);
                        tempChair.transform.localEulerAngles = new Vector3(0, 0, 180f - rotation);
                        break;
                    }
                    default:
                        break;
                }
                tempChair.transform.parent = oldParent;
            }
            for (int i = 0; i < yiziMultipleAry.Count; i++)
            {
                GameObject chairObj = ShareMethods.GetProductGObj(yiziMultipleAry[i].gUID, null);
                // The temporary chair's position, relative to the root at the group's local
                // position, is copied as the real chair's local position inside the group.
                chairObj.transform.localPosition = tempChairs[i].transform.localPosition;
                chairObj.transform.localEulerAngles = tempChairs[i].transform.localEulerAngles;
                RoomProductDto chairData = null;
                if (chairObj.GetComponent<FurnitureInfo3D>() == null)
                {
                    chairData = ShareMethods.GetProductDataByGUID(yiziMultipleAry[i].gUID);
                }
                else
                {
                    chairData = chairObj.GetComponent<FurnitureInfo3D>().GetMyProductDto();
                }
                chairData.coordinate = chairObj.transform.localPosition.x + "_" + chairObj.transform.localPosition.y;
                chairData.angle = chairObj.transform.localEulerAngles.z;
                if (ShareMethods.is3D)
                {
                    GameObject chair3DObj = ShareMethods.GetProduct3DGObj(yiziMultipleAry[i].gUID);
                    if (chair3DObj != null)
                    {
                        // In 3D the chair follows the 2D object: x,y over exceptNum go to x,z, and
                        // the first child turns to 180 − z, so z 90 gives 90.
                        chair3DObj.transform.localPosition = new Vector3(chairObj.transform.localPosition.x / ShareMethods.exceptNum, chair3DObj.transform.localPosition.y, chairObj.transform.localPosition.y / ShareMethods.exceptNum);
                        chair3DObj.transform.GetChild(0).localEulerAngles = new Vector3(0, -chairObj.transform.localEulerAngles.z + 180, 0);
                    }
                    // The 3D group node takes the 2D group node's position over exceptNum and its
                    // z angle negated about y.
                    GameObject groupNode3D = GroupController.Instance.getGroupNodeObjIn3D(groupObj.name);
                    if (groupNode3D != null)
                    {
                        groupNode3D.transform.localPosition = new Vector3(groupObj.transform.localPosition.x / ShareMethods.exceptNum, 0, groupObj.transform.localPosition.y / ShareMethods.exceptNum);
                        groupNode3D.transform.localEulerAngles = new Vector3(0, -groupObj.transform.localEulerAngles.z, 0);
                    }
                }
            }
            // Destroying the root also destroys the temporary chairs and the centre object under
            // it.
            Destroy(tempRoot);
        }
    }
}
