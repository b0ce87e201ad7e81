/*
 * Handles finger drags in the 3D view for furniture, doors, windows and holes, product groups,
 * custom images, boDaXian outlines, ceiling partitions, lights and the QuanJingXiangJi object,
 * each through a begin, update and end method. A begin method picks the target and fixes a drag
 * plane through three points v1, v2 and v3. It also stores in mouseOffset the gap between the
 * target and the point where the finger ray l1–l2 meets that plane. Update methods re-project the
 * finger on each call and then either place the target at that point plus the offset, or move it
 * by the change since the last call, tracked in lastPosition. End methods write the final position
 * back into the room DTOs, the undo history and the matching 2D objects. One drag's state lives in
 * the instance fields and the static lastPosition, so the calls must come in begin, update, end
 * order; the camera's TBOrbit is switched off while a drag runs and switched back on when it ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Dest.Math;

public class CHouse3D_Drag : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it points at the most recently awoken instance. Other code reaches the drag
    /// handler through this field.
    /// </summary>
    public static CHouse3D_Drag current;

    [HideInInspector]
    public bool isDrag;
    /// <summary>
    /// Helper object created at drag begin for pinhua products and level-1 groups. It is a sibling
    /// of the dragged object, placed at the stored coordinate, shifted by each per-call delta
    /// during update, and destroyed in OnDragMoveEnd.
    /// </summary>
    private GameObject tempPinHuaObj;
    /// <summary>
    /// The transform that is actually moved. This can be the hit object's grandparent, the object
    /// selected in DrawWallSizeInfo, or a light's parent.
    /// </summary>
    private Transform currentObj;
    /// <summary>
    /// l1 and l2 form the finger ray: the camera position, and the world point 100 units in front
    /// of the camera under the finger. v1, v2 and v3 are three points that fix the drag plane for
    /// the current drag.
    /// </summary>
    private Vector3 l1, l2, v1, v2, v3;
    /// <summary>
    /// Only ever reset to false, in OnDragMoveEnd.
    /// </summary>
    public static bool isTriggerStay = false;
    /// <summary>
    /// Static. An x of -5000 means no sample has been taken yet for delta-driven drags, and the
    /// first update call replaces it. The furniture path stores the world start position here
    /// instead, and moveEndReflushData can put an out-of-room product back at that position.
    /// </summary>
    public static Vector3 lastPosition;
    /// <summary>
    /// Static switch checked by OnDragMoveBegin, OnDragMoveUpDate and OnDragMoveEnd; when it is
    /// false, none of them starts or moves a drag.
    /// </summary>
    public static bool isEnabled = true;
    /// <summary>
    /// setObjectColorWithChild records into greenColorGObjs every object it paints with exactly
    /// this colour.
    /// </summary>
    public static Color overColor = Color.green;
    public static Color outColor = new Color(1, 1, 1);
    /// <summary>
    /// The colour that moveEndReflushData uses to repaint the recorded highlighted objects.
    /// </summary>
    public static Color cWhite = Color.white;
    /// <summary>
    /// Static list of objects painted with overColor. moveEndReflushData repaints each entry with
    /// cWhite and then empties the list.
    /// </summary>
    static List<GameObject> greenColorGObjs = new List<GameObject>();
    /// <summary>
    /// For plane drags this is the target position minus the plane hit at begin, so the target does
    /// not jump to the finger. For ceiling partitions it instead holds the previous finger world
    /// point.
    /// </summary>
    Vector3 mouseOffset;

    Vector3 objPoint = Vector3.zero;
    Vector3 wallPoint = Vector3.zero;
    /// <summary>
    /// Lower-cased tag that picks the update path, for example "untagged" for floor items, "wall",
    /// "customimage" and "ceilingpartition". Light and camera drags store the mixed-case strings
    /// "MyLightTag" and "QuanJingXiangJi", and their update methods compare against those exact
    /// strings.
    /// </summary>
    string raytag = string.Empty;
    /// <summary>
    /// The object whose FurnitureInfo3D decides the update and end behaviour. Usually this is the
    /// hit object itself, not the moved transform.
    /// </summary>
    GameObject currentXNT;

    /// <summary>
    /// Copied from the DTO at begin. It holds underscore-separated sizes, with length as the first
    /// field.
    /// </summary>
    private string realSize;
    /// <summary>
    /// The product being moved, together with its 3D object. The length and width come from the
    /// object's box collider and give the footprint that getOverLapProduct tests against other
    /// products.
    /// </summary>
    private RoomProductDto _curMovePro;
    private GameObject _curMoveProGObj;
    private float _curMoveProGObjLength;
    private float _curMoveProGObjWidth;
    /// <summary>
    /// Door, window or hole being moved, and the wall it sits on. setDoorTransform and isInRoomWall
    /// read these; OnDragMoveEnd clears the door, window and hole fields but leaves _curWall set.
    /// </summary>
    private RoomWallDoorDto _curMoveDoor;
    private RoomWallWindowDto _curMoveWin;
    private RoomWallHoleDto _curMoveHole;
    private RoomWallDto _curWall;
    /// <summary>
    /// Filled at begin when the dragged product has a BeddingGUID. While this is set, the floor
    /// update moves the 3D bedding in x and z along with the product.
    /// </summary>
    private bool isBeddingInBed;
    private RoomProductDto cBeddingInBedDto;
    private GameObject cBeddingInBedObj3D;
    private GameObject cBeddingInBedObj2D;
    private GameObject onPressDownGameobject;
    /// <summary>
    /// World y values of vertices 0 and 1 of the onZhuZi sub-mesh. isInRoomWall rejects positions
    /// whose y lies outside this range.
    /// </summary>
    private float dragOnZhuZiMinY;
    private float dragOnZhuZiMaxY;
    /// <summary>
    /// Call counter for the height check in onDragMoveUpdateSetAdsorbentMesh. The full overlap test
    /// runs when the counter reaches 15, and PosHeight holds the height between tests.
    /// </summary>
    private int FrameCoount;
    private float PosHeight;
    /// <summary>
    /// Light-drag state. The object named "taiyang" sets the flag; any other light is looked up as
    /// a LightDto in the clicked room.
    /// </summary>
    private bool isDragTaiYang;
    private LightDto curDragLightDto;
    private RoomDto curDragLightInRoom;
    /// <summary>
    /// Local position of the door, window or hole's grandparent at drag begin. setDoorTransform
    /// restores this value when the final spot fails its checks, and otherwise serialises it into
    /// the undo entry.
    /// </summary>
    private Vector3 doorWinHoleOldV3 = Vector3.zero;
    /// <summary>
    /// World positions of vertices 0 and 3 of the onZhuZi sub-mesh. Together they give the segment
    /// that isInRoomWall lets the product snap to.
    /// </summary>
    private Vector3 dragOnZhuZimesh0 = Vector3.zero;
    private Vector3 dragOnZhuZimesh3 = Vector3.zero;
    /// <summary>
    /// Room centre from ShareMethods.GetRoomCenter, stored when a light drag begins.
    /// </summary>
    private Vector2 curDragLightInRoomCenter = Vector2.zero;

    void Awake()
    {
        // Any later Awake overwrites current, so the last instance to wake is the one other code
        // reaches.
        current = this;
        // Static, so every instance shares it; each Awake creates a new "_tmp_Transform" object
        // and replaces the reference.
        tmpTransform = new GameObject();
        tmpTransform.name = "_tmp_Transform";
    }

    // Use this for initialization
    void Start()
    {

    }
    void OnEnable()
    {
    }
    void OnDisable()
    {
    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// 拖动物体开始
    /// </summary>
    /// <param name="fingerIndex"></param>
    /// <param name="fingerPos"></param>
    /// <param name="hitGObj"></param>
    public void OnDragMoveBegin(int fingerIndex, Vector2 fingerPos, GameObject hitGObj)
    {
        // Chooses the drag target and sets up the plane and offset. Furniture-tagged hits, and the
        // default door, window and YaKou tags when both provider types are 1, go through the
        // group, pinhua and plain-furniture cases. CustomImage hits use the wall mesh as the
        // plane. Other hits fall back to the boDaXian object selected in DrawWallSizeInfo. Ceiling
        // partitions are checked last and can replace a target set above. Every early return
        // leaves isDrag false, so the update and end paths ignore that drag.
        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin start");
        // The lock test runs before the state is cleared, so a locked scene keeps whatever the
        // previous drag left behind.
        if (CSencesController.Instance.IsLock3D || CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        // Clearing happens before the isEnabled test, so even a disabled handler forgets its
        // previous target.
        currentObj = null;
        currentXNT = null;
        raytag = null;
        if (!isEnabled)
        {
            return ;
        }
        if (hitGObj != null)
        {
            // The first test accepts Furniture-tagged hits. When both provider types are 1,
            // default door, window and YaKou tags are treated the same way.
            if (hitGObj.transform.CompareTag("Furniture")|| (ShareMethods.currentProgramData.basicsProviderType == 1&& ShareMethods.currentProgramData.ProviderType == 1&& (hitGObj.CompareTag("3DDefaultYaKouTag") || hitGObj.CompareTag("3DDefaultWinTag")||hitGObj.CompareTag("3DDefaultDoorTag"))))
            {
                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin hit.transform tag Furniture");
                FurnitureInfo3D hitfurniture = hitGObj.GetComponent<FurnitureInfo3D>();
                bool isGroupProduct = false;
                if (hitfurniture != null)
                {
                    // The product DTO is found from the GUID stored on the hit object's
                    // FurnitureInfo3D. When no DTO is found, the group and pinhua cases are
                    // skipped.
                    RoomProductDto cRoomProDto = ShareMethods.GetProductDataByGUID(hitfurniture.myProGUID);
                    if (cRoomProDto != null)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin cRoomProDto =" + cRoomProDto.gUID);
                        HouseGroupProduct cLevelGroup = null, cHouseLeve1GroupLast = null;
                        if (cRoomProDto != null)
                        {
                            // Returns the product's direct group and its last level-1 group; both
                            // stay null when the product is not grouped.
                            GroupController.Instance.GetProductInGroupAndLevel1Group(cRoomProDto.gUID, out cLevelGroup, out cHouseLeve1GroupLast);
                        }

                        // The group case runs only when the object selected in DrawWallSizeInfo is
                        // named with the level-1 group's GUID, so the whole group moves instead of
                        // the single product.
                        if (cHouseLeve1GroupLast != null && DrawWallSizeInfo.current.currentObj != null && DrawWallSizeInfo.current.currentObj.name == cHouseLeve1GroupLast.GUID)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin cHouseLeve1GroupLast!=null");
                            if (DrawWallSizeInfo.current.currentObj == null)
                            {
                                return ;
                            }
                            currentObj = DrawWallSizeInfo.current.currentObj.transform;
                            // The helper sits at the group's stored coordinate divided by
                            // exceptNum, for example "120_-40" with exceptNum 100 gives local
                            // (1.2, y, -0.4). During update the helper moves by deltas, and its x
                            // and z are copied to the group object.
                            tempPinHuaObj = new GameObject();
                            tempPinHuaObj.transform.parent = currentObj.transform.parent;

                            // Splits on '_', reading field 0 as x and field 1 as z. float.Parse
                            // uses the current culture, and it throws if a field is missing or not
                            // a number.
                            float x = float.Parse(cHouseLeve1GroupLast.coordinate.Split('_')[0]);
                            float z = float.Parse(cHouseLeve1GroupLast.coordinate.Split('_')[1]);

                            tempPinHuaObj.transform.localPosition = new Vector3(x / ShareMethods.exceptNum, currentObj.transform.localPosition.y, z / ShareMethods.exceptNum);
                            tempPinHuaObj.transform.localScale = new Vector3(1f, 1f, 1f);

                            currentXNT = DrawWallSizeInfo.current.currentObj;
                            raytag = currentObj.transform.tag.ToLower();
                            // Stops the camera from orbiting while the finger drags; OnDragMoveEnd
                            // turns it back on.
                            GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;

                            // The plane runs through the object and spans its right axis. It also
                            // spans the up axis for wall-mounted items, giving a vertical plane
                            // along the wall, or the forward axis otherwise.
                            v1 = currentObj.transform.position;
                            v2 = currentObj.transform.position + currentObj.TransformDirection(Vector3.right * 10f);

                            if (hitfurniture.parentTag.ToLower() == "wall" || hitfurniture.parentTag.ToLower() == "wallparent")
                            {
                                v3 = DrawWallSizeInfo.current.currentObj.transform.position + currentObj.TransformDirection(Vector3.up * 10f);
                            }
                            else
                            {
                                v3 = DrawWallSizeInfo.current.currentObj.transform.position + currentObj.TransformDirection(Vector3.forward * 10f);
                            }


                            l1 = GlobalObject.camera3D.transform.position;
                            // A screen point at depth 100 taken through the camera; together with
                            // l1 it gives the ray that getLinePlanePoint meets with the plane.
                            l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                            Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                            // Example: the object is at (2, 0, 3) and the ray meets the plane at
                            // (2.5, 0, 2.8), so the offset is (-0.5, 0, 0.2). A later hit at (3,
                            // 0, 3) then places the object at (2.5, 0, 3.2).
                            mouseOffset = currentObj.position - objpos;
                            // Sentinel value, so the first update call only records a reference
                            // point and does not move anything.
                            lastPosition = new Vector3(-5000f, 0, 0);

                            isDrag = true;
                            // Marks the group case as handled so the single-product handling below
                            // is skipped.
                            isGroupProduct = true;
                        }
                    }

                    if (!isGroupProduct)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin !isGroupProduct");
                        // In the pinhua case isDrag is not set here. Execution carries on to the
                        // shared code further down, where the myType switch decides whether to set
                        // it.
                        if (cRoomProDto != null && ShareMethods.shareMethods.CheckRoomProductIsPinHua(cRoomProDto))//屏话
                        {
                            // Only the selected object may be dragged: the hit must carry the same
                            // name as the object selected in DrawWallSizeInfo.
                            if (DrawWallSizeInfo.current.currentObj == null || hitGObj == null)
                            {
                                return;
                            }
                            if (DrawWallSizeInfo.current.currentObj.name != hitGObj.name)
                            {
                                return;
                            }
                            ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin CheckRoomProductIsPinHua cRoomProDto.coordinate = "+ cRoomProDto.coordinate);
                            // Without a '_' in the coordinate no plane is set up, but the shared
                            // code below still runs and may set isDrag.
                            if (cRoomProDto.coordinate.Contains("_"))
                            {
                                float x = float.Parse(cRoomProDto.coordinate.Split('_')[0]);
                                float z = float.Parse(cRoomProDto.coordinate.Split('_')[1]);

                                currentObj = DrawWallSizeInfo.current.currentObj.transform;
                                tempPinHuaObj = new GameObject();
                                tempPinHuaObj.transform.parent = currentObj.transform.parent;

                                tempPinHuaObj.transform.localPosition = new Vector3(x / ShareMethods.exceptNum, currentObj.transform.localPosition.y, z / ShareMethods.exceptNum);
                                tempPinHuaObj.transform.localScale = new Vector3(1f, 1f, 1f);

                                currentXNT = DrawWallSizeInfo.current.currentObj;
                                raytag = currentObj.transform.tag.ToLower();

                                v1 = currentObj.transform.position;
                                v2 = currentObj.transform.position + currentObj.TransformDirection(Vector3.right * 10f);

                                if (hitfurniture.parentTag.ToLower() == "wall" || hitfurniture.parentTag.ToLower() == "wallparent")
                                {
                                    v3 = DrawWallSizeInfo.current.currentObj.transform.position + currentObj.TransformDirection(Vector3.up * 10f);
                                }
                                else
                                {
                                    v3 = DrawWallSizeInfo.current.currentObj.transform.position + currentObj.TransformDirection(Vector3.forward * 10f);
                                }


                                l1 = GlobalObject.camera3D.transform.position;
                                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                                Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                                mouseOffset = currentObj.position - objpos;
                                lastPosition = new Vector3(-5000f, 0, 0);
                            }
                        }
                        else if (hitfurniture != null)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin furData !=null");
                            RoomProductDto furData = ShareMethods.GetProductDataByGUID(hitfurniture.myProGUID);
                            // Product parameters are loaded lazily from the product ID the first
                            // time this object is dragged.
                            if (hitfurniture.dtoParms == null && furData != null)
                            {
                                hitfurniture.dtoParms = CSencesController.Instance.fnGetProducts(furData.productID);
                            }
                            // Plain furniture can only be dragged once something is selected.
                            if (DrawWallSizeInfo.current.currentObj == null)
                            {
                                return;
                            }

                            //判断当前物体是不点击的物体确保不串
                            if (DrawWallSizeInfo.current.currentObj != null && hitGObj != null && hitGObj.transform.parent != null && hitGObj.transform.parent.parent != null)
                            {
                                // These checks make sure the hit belongs to the selected object.
                                // On iPad, macOS and Windows the selected object's own name must
                                // match the hit's grandparent. Elsewhere the two grandparents are
                                // compared, or, when the selection has no grandparent, its own
                                // name is compared with the hit's grandparent.
                                if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                                {
                                    if (DrawWallSizeInfo.current.currentObj.name != hitGObj.transform.parent.parent.name)
                                    {
                                        return;
                                    }
                                }
                                else if (DrawWallSizeInfo.current.currentObj.transform.parent != null && DrawWallSizeInfo.current.currentObj.transform.parent.parent != null)
                                {
                                    if (DrawWallSizeInfo.current.currentObj.transform.parent.parent.name != hitGObj.transform.parent.parent.name)
                                    {
                                        return;
                                    }
                                }
                                else if (DrawWallSizeInfo.current.currentObj.transform.parent == null || DrawWallSizeInfo.current.currentObj.transform.parent.parent == null)
                                {
                                    if (DrawWallSizeInfo.current.currentObj.name != hitGObj.transform.parent.parent.name)
                                    {
                                        return;
                                    }
                                }
                            }

                            // The hierarchy is assumed to be: the moved model, two levels above
                            // the hit, and the great-grandparent whose tag becomes raytag. Without
                            // all three levels, currentObj and the plane stay unset.
                            if (hitGObj.transform.parent != null && hitGObj.transform.parent.parent != null && hitGObj.transform.parent.parent.parent != null)
                            {

                                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin set currentObj begin");
                                currentObj = hitGObj.transform.parent.parent.transform;
                                raytag = hitGObj.transform.parent.parent.parent.tag.ToLower();

                                // This records the world start position rather than the sentinel.
                                // moveEndReflushData uses it to put a product back when it ends
                                // outside the clicked room.
                                lastPosition = currentObj.position;

                                // The plane runs through the hit object, but its axes come from
                                // the moved model.
                                v1 = hitGObj.transform.position;
                                v2 = hitGObj.transform.position + currentObj.TransformDirection(Vector3.right * 10f);

                                if (hitfurniture.parentTag.ToLower() == "wall" || hitfurniture.parentTag.ToLower() == "wallparent")
                                {
                                    v3 = hitGObj.transform.position + currentObj.TransformDirection(Vector3.up * 10f);
                                }
                                else
                                {
                                    v3 = hitGObj.transform.position + currentObj.TransformDirection(Vector3.forward * 10f);
                                }

                                l1 = GlobalObject.camera3D.transform.position;
                                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                                Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);

                                mouseOffset = currentObj.position - objpos;

                                // This handles products placed on another product. A GUID of five
                                // characters or fewer counts as no link.
                                if (hitfurniture.GetMyProductDto() != null && hitfurniture.GetMyProductDto().onZhuZiGUID != null && hitfurniture.GetMyProductDto().onZhuZiGUID.Length > 5)
                                {
                                    RoomProductDto onZhuZiProDto = hitfurniture.GetMyProductDto();
                                    GameObject cObj = ShareMethods.GetProduct3DGObj(onZhuZiProDto.onZhuZiGUID);
                                    if (cObj != null)
                                    {
                                        // The sub-mesh is found by name under the first child of
                                        // the host product. Vertex 0 and vertex 3 give the segment
                                        // the product may slide along, and the y values of
                                        // vertices 0 and 1 give its height range. Vertices are
                                        // turned into world space with TransformPoint while the
                                        // sub-mesh is detached, and it is then re-parented under
                                        // the host's first child.
                                        GameObject subModel = ShareMethods.GetSubGameObjectBySubName(cObj.transform.GetChild(0).gameObject, onZhuZiProDto.onZhuZiMeshName);

                                        if (subModel!=null)
                                        {
                                            subModel.transform.parent = null;
                                            Mesh cMesh = subModel.GetComponent<MeshFilter>().mesh;
                                            dragOnZhuZimesh0 = subModel.transform.TransformPoint(cMesh.vertices[0]);
                                            Vector3 dragOnZhuZimesh1 = subModel.transform.TransformPoint(cMesh.vertices[1]);
                                            dragOnZhuZimesh3 = subModel.transform.TransformPoint(cMesh.vertices[3]);
                                            subModel.transform.parent = cObj.transform.GetChild(0);
                                            dragOnZhuZiMinY = dragOnZhuZimesh0.y;
                                            dragOnZhuZiMaxY = dragOnZhuZimesh1.y;
                                        }
                                    }
                                }

                                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin set currentObj end");
                            }
                        }

                        // Runs for every non-group Furniture hit that reaches this point,
                        // including the pinhua case, even when that case set no plane.
                        GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
                        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin get currentXNT");

                        currentXNT = hitGObj;
                        // The hit's collider is switched on for the drag; the update path switches
                        // it on again on every call.
                        if (currentXNT.GetComponent<BoxCollider>() != null)
                        {
                            currentXNT.GetComponent<BoxCollider>().enabled = true;
                        }

                        FurnitureInfo3D fi = currentXNT.GetComponent<FurnitureInfo3D>();

                        if (fi != null)
                        {
                            ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin fi.myType = " + fi.myType);
                            // myType chooses the DTO lookup: 0 searches products, 1 doors, 2
                            // windows and 3 holes. Any other value leaves isDrag false.
                            switch (fi.myType)
                            {
                                case 0:
                                    _curMovePro = ShareMethods.GetProductDataByGUID(fi.myProGUID);
                                    _curMoveProGObj = ShareMethods.GetProduct3DGObj(fi.myProGUID);
                                    FrameCoount = 0;
                                    // PosHeight starts at the product's current world height,
                                    // which onDragMoveUpdateSetAdsorbentMesh holds between its
                                    // height checks.
                                    PosHeight = _curMoveProGObj != null ? _curMoveProGObj.transform.position.y : 0f;
                                    // Gives the collider's length and width, which
                                    // getOverLapProduct multiplies by exceptNum to build the
                                    // footprint.
                                    CHouse2D.cHouse2D.GetProBoxcolliderMinAndMaxPoint(_curMoveProGObj, out _curMoveProGObjLength, out _curMoveProGObjWidth);
                                    if (_curMovePro != null)
                                    {
                                        // For wall-hung or onZhuZi products raytag is forced to
                                        // "wall". This sends the update down the free plane path
                                        // plus setDoorTransform, instead of the floor path that
                                        // pins y to marginFloor.
                                        if (_curMovePro.wallGUID != null && _curMovePro.wallGUID.Length > 5)
                                        {
                                            raytag = "wall";
                                            _curWall = ShareMethods.GetWallDataByGUID(_curMovePro.wallGUID);
                                        }
                                        else if (_curMovePro.onZhuZiGUID != null && _curMovePro.onZhuZiGUID.Length > 5)
                                        {
                                            raytag = "wall";
                                        }

                                        realSize = _curMovePro.realSize;


                                        GameObject curProduct = ShareMethods.GetProduct3DGObj(fi.myProGUID);
                                        // Called with true at begin; moveEndReflushData calls it
                                        // with false after the drop, so the two calls pair up
                                        // around the drag.
                                        CHouse2D_API.RecordOnProductsRelativePos(curProduct, true, false);

                                        RoomProductDto proDto = fi.GetMyProductDto();
                                        // A bed that holds bedding brings the bedding's DTO, 2D
                                        // object and 3D object along so the update can move the 3D
                                        // bedding with it.
                                        if (proDto != null && proDto.BeddingGUID != null && proDto.BeddingGUID.Length > 5)
                                        {
                                            isBeddingInBed = true;
                                            cBeddingInBedDto = ShareMethods.GetProductDataByGUID(proDto.BeddingGUID);
                                            cBeddingInBedObj2D = ShareMethods.GetProductGObj(proDto.BeddingGUID);
                                            cBeddingInBedObj3D = ShareMethods.GetProduct3DGObj(proDto.BeddingGUID);
                                        }

                                        bool _canDrag = true;
                                        if (proDto != null)
                                        {
                                            // Products that the drawing engine knows as beams or
                                            // floor marks are not moved. All the state above is
                                            // still filled in, but isDrag stays false, so update
                                            // and end ignore them.
                                            if (AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetBeam(proDto.gUID) != null)
                                            {
                                                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin 11 _canDrag = false;");
                                                _canDrag = false;

                                            }
                                            else if (AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRoomFloorMark(proDto.gUID) != null)
                                            {

                                                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin 22 _canDrag = false;");
                                                _canDrag = false;//防止拉伸物体移动
                                            }
                                        }
                                        if(_canDrag)
                                        {

                                            ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin");

                                            isDrag = true;
                                        }
                                    }
                                    break;
                                case 1:
                                    // Doors, windows and holes keep the grandparent's local start
                                    // position for setDoorTransform, which restores it when the
                                    // drop fails.
                                    doorWinHoleOldV3 = hitGObj.transform.parent.parent.localPosition;
                                    _curMoveDoor = ShareMethods.searchDoorFromData(fi.myProGUID);
                                    // A door needs a wall GUID before it can be dragged. The undo
                                    // entry for the move is recorded here, before anything moves.
                                    if (_curMoveDoor != null&& _curMoveDoor.wallGUID!=null)
                                    {
                                        realSize = _curMoveDoor.realSize;
                                        _curWall = ShareMethods.GetWallDataByGUID(_curMoveDoor.wallGUID);
                                        CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.MoveDoorOrWin, null, null, null, _curMoveDoor);
                                        isDrag = true;
                                        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin");
                                    }
                                    break;
                                case 2:
                                    doorWinHoleOldV3 = hitGObj.transform.parent.parent.localPosition;
                                    // Windows and holes only need their DTO; the wall lookup runs
                                    // even when wallGUID is null.
                                    _curMoveWin = ShareMethods.searchWindowFromData(fi.myProGUID);
                                    if (_curMoveWin != null)
                                    {
                                        realSize = _curMoveWin.realSize;
                                        _curWall = ShareMethods.GetWallDataByGUID(_curMoveWin.wallGUID);
                                        CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.MoveDoorOrWin, null, null, null, null,_curMoveWin);
                                        isDrag = true;
                                        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin _curMoveWin");
                                    }
                                    break;
                                case 3:
                                    doorWinHoleOldV3 = hitGObj.transform.parent.parent.localPosition;
                                    _curMoveHole = ShareMethods.searchHoleFromData(fi.myProGUID);
                                    if (_curMoveHole != null)
                                    {
                                        realSize = _curMoveHole.realSize;
                                        _curWall = ShareMethods.GetWallDataByGUID(_curMoveHole.wallGUID);
                                        CHous3D_UndoAndRedo.Instance.InsertOperation(UndoOrRedoType.MoveDoorOrWin, null, null, null, null, null, _curMoveHole);
                                        isDrag = true;
                                        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin _curMoveHole ");
                                    }
                                    break;
                            }

                        }
                    }
                }
            }
            else if (hitGObj.transform.CompareTag("CustomImage"))
            {
                //贴图的拖动
                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin hit.transform tag CustomImage");
                // Custom images move in the plane of their wall object. tag.ToLower() makes raytag
                // "customimage", which the update tests first.
                GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
                currentXNT = hitGObj ;
                currentObj = hitGObj.transform;
                raytag = hitGObj.tag.ToLower();
                lastPosition = currentObj.position;
                HouseUsedCustomImage customeImageParms = ShareMethods.GetUserCustomImageDataByGUID(currentXNT.name);
                // Without a wall object no plane is set up and isDrag stays false.
                GameObject wallObj = CHouse3D.cHouse3D.GetCustomCurrentWallObj(customeImageParms,false);
                if (wallObj != null)
                {
                    // The image parameters are recorded for undo before the drag changes them.
                    CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeCustomerImage, customeImageParms);
                    // The plane is built from the first three mesh vertices as they are, in the
                    // wall mesh's local space, without TransformPoint.
                    v1 = wallObj.GetComponent<MeshFilter>().mesh.vertices[0];
                    v2 = wallObj.GetComponent<MeshFilter>().mesh.vertices[1];
                    v3 = wallObj.GetComponent<MeshFilter>().mesh.vertices[2];
                    l1 = GlobalObject.camera3D.transform.position;
                    l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
                    Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                    mouseOffset = currentObj.position - objpos;
                    isDrag = true;
                }


            }
            else
            {
                // Any other tag falls back to the object selected in DrawWallSizeInfo. Only
                // boDaXianFenQu and boDaXian selections start a drag here.
                if (DrawWallSizeInfo.current.currentObj==null)
                {
                    return ;
                }
                if (DrawWallSizeInfo.current.currentObj.CompareTag("boDaXianFenQu") || DrawWallSizeInfo.current.currentObj.CompareTag("boDaXian"))
                {
                    ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin hit.transform tag bodaxianfenqu bodaxian");
                    GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                    GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
                    currentObj = DrawWallSizeInfo.current.currentObj.transform;
                    currentXNT = DrawWallSizeInfo.current.currentObj ;
                    raytag = currentObj.transform.tag.ToLower();

                    v1 = currentObj.transform.position;
                    v2 = currentObj.transform.position + currentObj.TransformDirection(Vector3.right * 10f);
                    // raytag is "bodaxianfenqu" or "bodaxian" at this point, so the forward-axis
                    // plane is the one chosen.
                    if (raytag == "wall" || raytag == "wallparent")
                    {
                        v3 = DrawWallSizeInfo.current.currentObj.transform.position + currentObj.TransformDirection(Vector3.up * 10f);
                    }
                    else
                    {
                        v3 = DrawWallSizeInfo.current.currentObj.transform.position + currentObj.TransformDirection(Vector3.forward * 10f);
                    }

                    l1 = GlobalObject.camera3D.transform.position;
                    l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                    Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);

                    mouseOffset = currentObj.position - objpos;
                    // The sentinel makes DragRefreshBodaxian take its first sample before moving
                    // any points.
                    lastPosition = new Vector3(-5000f, 0, 0);

                    isDrag = true;

                    FurnitureInfo3D curfurnitureInfo3D = currentXNT.GetComponent<FurnitureInfo3D>();
                    // The boDaXian DTO is recorded for undo only when the selected object carries
                    // one.
                    if (curfurnitureInfo3D != null && curfurnitureInfo3D.boDaXianDto != null)
                    {
                        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeBoDaXian, null, curfurnitureInfo3D.boDaXianDto);
                    }
                }
            }
        }

        // This runs after the hit handling and even when hitGObj is null, so a selected ceiling
        // partition replaces any target chosen above.
        if (DrawCeilingPartition.current.isDrawCeilingState)
        {//绘制吊顶柱子的移动
            if (DrawWallSizeInfo.current.currentObj == null)
            {
                return;
            }
            if (DrawWallSizeInfo.current.currentObj.CompareTag("CeilingPartition") ||DrawWallSizeInfo.current.currentObj.CompareTag("CeilingPartitionFloor"))
            {
                ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin hit.transform tag CeilingPartition CeilingPartitionFloor");
                currentObj = DrawWallSizeInfo.current.currentObj.transform;
                currentXNT = DrawWallSizeInfo.current.currentObj;
                raytag = DrawWallSizeInfo.current.currentObj.tag.ToLower();

                if (currentObj != null && currentObj.GetComponent<MeshFilter>() != null && currentObj.GetComponent<MeshFilter>().mesh != null)
                {
                    // A mesh with fewer than three vertices gives no plane and no drag.
                    Vector3[] verts = currentObj.GetComponent<MeshFilter>().mesh.vertices;
                    if (verts.Length >= 3)
                    {
                        v1 = verts[0];
                        v2 = verts[1];
                        v3 = verts[2];
                        l1 = GlobalObject.camera3D.transform.position;
                        l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
                        // In this mode mouseOffset holds the finger's world point. Each update
                        // moves the partition by the change in that point and then stores the new
                        // point.
                        mouseOffset = l2;
                        lastPosition = new Vector3(-5000f, 0, 0);
                        isDrag = true;
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("OnDragMoveBegin end");
    }   

    /// <summary>
    /// 拖动物体过程
    /// </summary>
    /// <param name="fingerIndex"></param>
    /// <param name="fingerPos"></param>
    /// <param name="delta"></param>
    public void OnDragMoveUpDate(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // Runs once per finger move. The custom-image case runs first without returning; after
        // that, exactly one of three cases runs, tested in this order: a target with
        // FurnitureInfo3D, a ceiling-partition tag, or a product group. The 3D drag arrow is
        // re-placed on every call, even when nothing moved.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  start");
        if (CSencesController.Instance.IsLock3D || CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        if (isEnabled && isDrag)
        { 
            // Only JuZhong images move. Their coordinate becomes the raw plane hit, without
            // mouseOffset, so the image centre sits under the finger. For example a hit at (1.2,
            // 1.5, 0) stores "1.2_1.5_0".
            if (raytag == "customimage")
            {
                HouseUsedCustomImage customeImageParms = ShareMethods.GetUserCustomImageDataByGUID(currentXNT.name);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  customimage parms.ShowType = " + customeImageParms.ShowType);
                if (customeImageParms.ShowType == CustomImageType.JuZhong)
                {
                    l1 = GlobalObject.camera3D.transform.position;
                    l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
                    Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                    GameObject wallObj = CHouse3D.cHouse3D.GetCustomCurrentWallObj(customeImageParms,false);
                    customeImageParms.coordinate = objpos.x + "_" + objpos.y + "_" + objpos.z;
                    // The lower-cased category picks the mesh rebuild. Wall and yaoxianfenqu
                    // images use the wall UV builder. Floor, "celling" and bodaxianfenqu images
                    // use the floor builder and refresh the floor mesh; the final false marks the
                    // "celling" case.
                    switch (customeImageParms.BelongCategory.ToLower())
                    {
                        case "wall":
                            CHouse3D_DragObject.current.CreateCustomImageMeshUV_Center(currentXNT, ShareMethods.GetWallDataByGUID(customeImageParms.WallGUID), customeImageParms, customeImageParms.Width, customeImageParms.Height);
                            break;
                        case "floor":
                            CHouse3D_DragObject.current.CreateCustomImageMeshUV_FloorCenter(currentXNT, customeImageParms, customeImageParms.Width, customeImageParms.Height);
                            ShareMethods.Refresh3DFloorMesh(currentXNT,(float)customeImageParms.Width, (float)customeImageParms.Height);
                            break;
                        case "celling"://通顶
                            CHouse3D_DragObject.current.CreateCustomImageMeshUV_FloorCenter(currentXNT, customeImageParms, customeImageParms.Width, customeImageParms.Height, false);
                            ShareMethods.Refresh3DFloorMesh(currentXNT,(float)customeImageParms.Width, (float)customeImageParms.Height,false);
                            break;
                        case "bodaxianfenqu"://波打线
                            CHouse3D_DragObject.current.CreateCustomImageMeshUV_FloorCenter(currentXNT, customeImageParms, customeImageParms.Width, customeImageParms.Height);
                            ShareMethods.Refresh3DFloorMesh(currentXNT, (float)customeImageParms.Width, (float)customeImageParms.Height);
                            break;
                        case "yaoxianfenqu":
                            YaoXianDto cyaoxian = wallObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                            // A YaoXian whose WallMeshName is "a" maps to "_A"; any other value
                            // maps to "_B".
                            if (cyaoxian.WallMeshName == "a")
                            {
                                customeImageParms.WallMeshName = "_A";
                            }
                            else
                            {
                                customeImageParms.WallMeshName = "_B";
                            }
                            CHouse3D_DragObject.current.CreateCustomImageMeshUV_Center(currentXNT, ShareMethods.GetWallDataByGUID(cyaoxian.WallGUID), customeImageParms, customeImageParms.Width, customeImageParms.Height);
                            break;
                    }
                }
            }

            // Custom images without a currentXNT stop here, after their own handling above.
            if (currentXNT == null)
            {
                return ;
            }

            FurnitureInfo3D fiTest = currentXNT.GetComponent<FurnitureInfo3D>();

            if (fiTest != null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  fiTest!=null");
                if (currentXNT.GetComponent<BoxCollider>()!=null)
                {
                    currentXNT.GetComponent<BoxCollider>().enabled = true;
                }

                if (currentObj == null)
                {
                    return;
                }

                l1 = GlobalObject.camera3D.transform.position;
                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
                // This is the plane point under the finger; adding mouseOffset gives the target
                // position used by the absolute cases.
                Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);//鼠标位置点到plane的投影
                Vector3 newobjpos = objpos + mouseOffset;

                if (fiTest.boDaXianDto == null)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  fiTest.boDaXianDto==null");
                    RoomProductDto cProductDto = ShareMethods.GetProductDataByGUID(fiTest.myProGUID);
                    bool isSetShiGao = false;
                    // Pinhua products move by deltas. Each accepted move shifts the helper by the
                    // change in the projected point, writes the helper's local x and z times
                    // exceptNum back as the coordinate, and puts the product at the helper's x and
                    // z at world y 0.
                    if (ShareMethods.shareMethods.CheckRoomProductIsPinHua(cProductDto))//屏话
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  3");
                        Vector3 tmpNEwObjPos = objpos + mouseOffset;
                        bool canTran = false;

                        //限制在房间范围内
                        Vector3 d = tmpNEwObjPos;

                        float x = float.Parse(cProductDto.coordinate.Split('_')[0]);
                        float z = float.Parse(cProductDto.coordinate.Split('_')[1]);

                        // Moves only when isInRoomWall accepts the candidate. That test can also
                        // reposition currentObj itself.
                        if (isInRoomWall(tmpNEwObjPos))
                        {
                            // Example: the first call stores the candidate and moves nothing. If
                            // the next candidate is (1.0, 0, 2.0) and the stored one is (0.8, 0,
                            // 2.0), then d is (-0.2, 0, 0) and subtracting d moves the helper +0.2
                            // in x. mouseOffset cancels out in the difference.
                            if (lastPosition.x == -5000f)
                            {
                                lastPosition = tmpNEwObjPos;
                            }
                            if (lastPosition != tmpNEwObjPos)
                            {
                                canTran = true;
                                d = lastPosition - tmpNEwObjPos;
                                lastPosition = tmpNEwObjPos;
                            }
                        }

                        if (canTran)
                        {
                            x -= d.x * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                            z -= d.z * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                            tempPinHuaObj.transform.position -= d;
                            // With exceptNum 100, a helper local position of (1.25, y, -0.4) is
                            // stored as "125_-40".
                            cProductDto.coordinate = tempPinHuaObj.transform.localPosition.x * ShareMethods.exceptNum + "_" + tempPinHuaObj.transform.localPosition.z * ShareMethods.exceptNum;
                            currentObj.transform.position = new Vector3(tempPinHuaObj.transform.position.x, 0f, tempPinHuaObj.transform.position.z);
                        }
                    }
                    else
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  4");
                        // Floor items follow the finger in x and z, while y comes from marginFloor
                        // / exceptNum. For example marginFloor 45 with exceptNum 100 keeps the
                        // item at y 0.45.
                        if (raytag == "untagged")//地面的物体
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  raytag == untagged");
                            Vector3 newCurrentPos = objpos + mouseOffset;
                            newCurrentPos.Set(newCurrentPos.x, (float)cProductDto.marginFloor / ShareMethods.exceptNum, newCurrentPos.z);

                            currentObj.transform.position = newCurrentPos;

                            // The bedding follows the bed's x and z but keeps its own y.
                            // isSetShiGao then skips the height check for this call.
                            if (isBeddingInBed)
                            {
                                if (cBeddingInBedObj3D != null)
                                {
                                    cBeddingInBedObj3D.transform.position = new Vector3(currentObj.transform.position.x, cBeddingInBedObj3D.transform.position.y, currentObj.transform.position.z);
                                    isSetShiGao = true;
                                }
                            }
                        }
                        else if (ShareMethods.currentProgramData.basicsProviderType == 2 && raytag.ToLower().Contains("default"))
                        {
                        }
                        else
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  raytag != untagged");
                            // Other items sit wherever the finger puts them on the plane.
                            // setDoorTransform, called with false, then pins the y of doors and
                            // holes, updates their 2D symbol and rebuilds the wall mesh.
                            currentObj.transform.position = objpos + mouseOffset;
                            setDoorTransform(fiTest,false);
                        }

                        if (!isSetShiGao)
                        {
                            // Passing false keeps marginFloor unchanged during the drag; only the
                            // 3D height is adjusted.
                            onDragMoveUpdateSetAdsorbentMesh(fiTest, null, false);
                        }
                    }
                }
                else
                {

                    // Items carrying a boDaXian DTO move the outline data, not the transform.
                    DragRefreshBodaxian(objpos, fiTest.boDaXianDto);
                }
            }
            else if (raytag.ToLower() == "ceilingpartition" || raytag.ToLower() == "ceilingpartitionfloor")
            {
                // Ceiling partitions move by how far the finger's world point moved since the last
                // call. That point lies on the camera's depth-100 plane, not on a plane derived
                // from the mesh.
                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                Vector3 d = l2 - mouseOffset;
                Vector3 offsetV = d;

                // Edits apply only in drawing state while no new partition is being drawn.
                // mouseOffset is still refreshed at the end of this case either way.
                if (DrawCeilingPartition.current.isDrawCeilingState && !DrawCeilingPartition.current.isBeginDrawCeiling)
                {
                    RoomDto cRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                    // When the programme has exactly one room, that room is used whatever the
                    // clicked GUID says.
                    if (ShareMethods.currentProgramData.RoomList.Count == 1)
                    {
                        cRoomDto = ShareMethods.currentProgramData.RoomList[0];
                    }

                    // Moving a whole partition builds a candidate point list shifted by the offset
                    // and scaled by exceptNum. ISContainsCeilingPartitions checks that list, and
                    // only when it returns false are the stored points shifted, without scaling,
                    // and the mesh rebuilt.
                    if (raytag.ToLower() == "ceilingpartitionfloor" && cRoomDto != null && currentObj != null)
                    {//移动吊顶柱子
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate raytag ==ceilingpartitionfloor");
                        CeilingPartitionDto cTmpCeilingPartitionDto = null;
                        foreach (CeilingPartitionDto cCeilingPartitionDto in cRoomDto.CeilingPartitionList)
                        {
                            if (cCeilingPartitionDto != null && currentObj.name == cCeilingPartitionDto.GUID)
                            {
                                cTmpCeilingPartitionDto = cCeilingPartitionDto;
                                break;
                            }
                        }

                        if (cTmpCeilingPartitionDto != null)
                        {
                            List<Vector2> newCeilingPartitionPointList = new List<Vector2>();
                            for (int i = 0; i < cTmpCeilingPartitionDto.CeilingPartitionPointList.Count; i++)
                            {
                                CeilingPartitionPointDto cTmpCeilingPartitionPointDto = cTmpCeilingPartitionDto.CeilingPartitionPointList[i];
                                // The 2D y axis matches world z, so offsetV.z shifts y. Example:
                                // point (1.0, 2.0) with offset (0.1, 0, -0.05) and exceptNum 100
                                // gives candidate (110, 195); the stored point becomes (1.1,
                                // 1.95).
                                newCeilingPartitionPointList.Add(new Vector2((float)cTmpCeilingPartitionPointDto.x + offsetV.x, (float)cTmpCeilingPartitionPointDto.y + offsetV.z) * ShareMethods.exceptNum);
                            }

                            bool isRes = DrawCeilingPartition.current.ISContainsCeilingPartitions(cTmpCeilingPartitionDto,cRoomDto,newCeilingPartitionPointList);
                            if (!isRes)
                            {
                                for (int i = 0; i < cTmpCeilingPartitionDto.CeilingPartitionPointList.Count; i++)
                                {
                                    CeilingPartitionPointDto cTmpCeilingPartitionPointDto = cTmpCeilingPartitionDto.CeilingPartitionPointList[i];
                                    cTmpCeilingPartitionPointDto.x += offsetV.x;
                                    cTmpCeilingPartitionPointDto.y += offsetV.z;
                                }
                                DrawCeilingPartition.current.RefreshCeilingPartitionMesh(cTmpCeilingPartitionDto);
                            }
                        }

                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate raytag ==ceilingpartitionfloor end");
                    }
                    else if (raytag.ToLower() == "ceilingpartition" && cRoomDto != null && currentObj != null)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate raytag ==ceilingpartition");
                        CeilingPartitionDto cTmpCeilingPartitionDto = null;
                        CeilingPartitionPointDto cTmpCeilingPartitionPointDto = null;
                        CeilingPartitionPointDto cTmpNextCeilingPartitionPointDto = null;
                        foreach (CeilingPartitionDto cCeilingPartitionDto in cRoomDto.CeilingPartitionList)
                        {
                            if (cCeilingPartitionDto == null)
                            {
                                continue;
                            }
                            for (int i = 0; i < cCeilingPartitionDto.CeilingPartitionPointList.Count; i++)
                            {
                                CeilingPartitionPointDto cTmpPointDto = cCeilingPartitionDto.CeilingPartitionPointList[i];
                                if (cTmpPointDto != null && currentObj.name == cTmpPointDto.GUID)
                                {
                                    cTmpCeilingPartitionDto = cCeilingPartitionDto;
                                    cTmpCeilingPartitionPointDto = cTmpPointDto;
                                    if (i == 3)
                                    {
                                        cTmpNextCeilingPartitionPointDto = cCeilingPartitionDto.CeilingPartitionPointList[0];
                                    }
                                    else if (cCeilingPartitionDto.CeilingPartitionPointList.Count > i + 1)
                                    {
                                        cTmpNextCeilingPartitionPointDto = cCeilingPartitionDto.CeilingPartitionPointList[i + 1];
                                    }
                                    break;
                                }

                            }

                            if (cTmpCeilingPartitionDto != null)
                            {
                                break;
                            }
                        }
                        if (cTmpCeilingPartitionDto != null)
                        {
                            List<Vector2> newCeilingPartitionPointList = new List<Vector2>();
                            for (int i = 0; i < cTmpCeilingPartitionDto.CeilingPartitionPointList.Count; i++)
                            {
                                CeilingPartitionPointDto cTmpPointDto = cTmpCeilingPartitionDto.CeilingPartitionPointList[i];
                                if (cTmpPointDto == null)
                                {
                                    continue;
                                }
                                // Only the edge's two points get shifted in the candidate list;
                                // every other point is copied as it is, times exceptNum.
                                if (cTmpPointDto.GUID == cTmpCeilingPartitionPointDto.GUID || cTmpNextCeilingPartitionPointDto.GUID == cTmpPointDto.GUID)
                                {
                                    Vector2 p = new Vector2((float)cTmpCeilingPartitionPointDto.x, (float)cTmpCeilingPartitionPointDto.y);
                                    Vector2 n = new Vector2((float)cTmpNextCeilingPartitionPointDto.x, (float)cTmpNextCeilingPartitionPointDto.y);
                                    float cAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p, n);

                                    float _x = (float)cTmpPointDto.x;
                                    float _z = (float)cTmpPointDto.y;

                                    // The edge moves across itself. Angles under 45, between 135
                                    // and 225, or over 315 degrees count as horizontal, so only y
                                    // (world z) changes; otherwise only x changes. For example the
                                    // edge (0,0)–(2,0) has angle 0 and gets only a z shift.
                                    if (cAngle < 45f || (cAngle < 225f && cAngle > 135f) || cAngle > 315f)
                                    {
                                        _z = (float)cTmpPointDto.y + offsetV.z;
                                    }
                                    else
                                    {
                                        _x = (float)cTmpPointDto.x + offsetV.x;
                                    }

                                    newCeilingPartitionPointList.Add(new Vector2(_x, _z) * ShareMethods.exceptNum);
                                }
                                else
                                {
                                    newCeilingPartitionPointList.Add(new Vector2((float)cTmpPointDto.x, (float)cTmpPointDto.y) * ShareMethods.exceptNum);
                                }
                            }

                            // The stored points move only when the candidate passes the same check
                            // used for whole-partition moves.
                            bool isRes = DrawCeilingPartition.current.ISContainsCeilingPartitions(cTmpCeilingPartitionDto, cRoomDto, newCeilingPartitionPointList);
                            if (!isRes)
                            {
                                if(cTmpCeilingPartitionPointDto != null)
                                {
                                    Vector2 p = new Vector2((float)cTmpCeilingPartitionPointDto.x, (float)cTmpCeilingPartitionPointDto.y);
                                    Vector2 n = new Vector2((float)cTmpNextCeilingPartitionPointDto.x, (float)cTmpNextCeilingPartitionPointDto.y);
                                    float cAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p, n);
                                    if (cAngle < 45f || (cAngle < 225f && cAngle > 135f) || cAngle > 315f)
                                    {
                                        cTmpCeilingPartitionPointDto.y = cTmpCeilingPartitionPointDto.y + offsetV.z;
                                        cTmpNextCeilingPartitionPointDto.y = cTmpNextCeilingPartitionPointDto.y + offsetV.z;
                                    }
                                    else
                                    {
                                        cTmpCeilingPartitionPointDto.x = cTmpCeilingPartitionPointDto.x + offsetV.x;
                                        cTmpNextCeilingPartitionPointDto.x = cTmpNextCeilingPartitionPointDto.x + offsetV.x;
                                    }
                                }
                              
                                DrawCeilingPartition.current.RefreshCeilingPartitionMesh(cTmpCeilingPartitionDto);
                            }
                        }
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate raytag ==ceilingpartition end");
                    }
                }
                // Storing the current finger point makes the next call's offsetV the movement
                // since this call.
                mouseOffset = l2;
            }
             else if (GroupController.Instance.GetHouseGroupProductByGUID(currentXNT.name) != null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate move zu he");
                l1 = GlobalObject.camera3D.transform.position;
                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
                Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                Vector3 tmpNEwObjPos = objpos + mouseOffset;
                bool canTran = false;

                Vector3 d = tmpNEwObjPos;

                if (lastPosition.x == -5000f)
                {
                    lastPosition = tmpNEwObjPos;
                }
                if (lastPosition != tmpNEwObjPos)
                {
                    canTran = true;
                    d = lastPosition - tmpNEwObjPos;
                    lastPosition = tmpNEwObjPos;
                }


                if (canTran)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate move zu he cDrag");
                    tempPinHuaObj.transform.position -= d;
                    HouseGroupProduct hagp = GroupController.Instance.GetHouseGroupProductByGUID(currentXNT.name);
                    currentObj.transform.position = new Vector3(tempPinHuaObj.transform.position.x, currentObj.transform.position.y, tempPinHuaObj.transform.position.z);
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate move zu he end");

            }

        }

        // The 3D drag arrow is re-placed on every call, even when no drag is active.
        if (ShareMethods.shareMethods.my3DDragArrow != null)
        {
            ShareMethods.shareMethods.my3DDragArrow.setArrowPosition();
        }
         ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  end");
    }

    /// <summary>
    /// Moves boDaXian data by the change in the projected finger point, gated by isInRoomWall. A
    /// bodaxianfenqu drag shifts every outline point. A bodaxian drag moves only the two end points
    /// of the touched wall, across that wall, using the same 45-degree bands as ceiling edges.
    /// </summary>
    public void DragRefreshBodaxian(Vector3 objpos,BoDaXianDto boDaXianDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate  5");
        Vector3 tmpNEwObjPos = objpos + mouseOffset;
        bool canTran = false;

        //限制在房间范围内
        Vector3 d = tmpNEwObjPos;

        if (isInRoomWall(tmpNEwObjPos))
        {
            // The first call after begin only records the sentinel-replacing sample, so nothing
            // moves until the second call.
            if (lastPosition.x == -5000f)
            {
                lastPosition = tmpNEwObjPos;
            }
            if (lastPosition != tmpNEwObjPos)
            {
                canTran = true;
                d = lastPosition - tmpNEwObjPos;
                lastPosition = tmpNEwObjPos;
            }
        }
        if (canTran)
        {
            if (raytag.ToLower() == "bodaxianfenqu")//波打线喷瓷砖
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate raytag ==boDaXianFenQu");
                for (int i = 0; i < boDaXianDto.BoDaXianPoints.Count; i++)
                {
                    BoDaXianPointDto cBoDaXianPointDto = boDaXianDto.BoDaXianPoints[i];
                    // d is the previous point minus the new one, so subtracting d times exceptNum
                    // moves the points with the finger. For example d.x -0.2 with exceptNum 100
                    // adds 20 to X.
                    cBoDaXianPointDto.X = cBoDaXianPointDto.X - d.x * ShareMethods.exceptNum;
                    cBoDaXianPointDto.Y = cBoDaXianPointDto.Y - d.z * ShareMethods.exceptNum;
                }
                // The outline is rebuilt with true after a whole-outline move, and with false
                // after a single-wall move below.
                DownloadAndCreateAssect.downloadAndCreateAssect.RefulshBoDaXian(boDaXianDto, true);
            }
            else if (raytag.ToLower() == "bodaxian")//波打线线条
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveUpDate raytag ==boDaXian");
                // The touched wall is looked up by currentObj's name; its begin and end GUIDs give
                // the two points to move.
                BoDaXianDto cBoDaXianDto = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                BoDaXianWallDto cBoDaXianWallDto = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianWallDto(currentObj.name, cBoDaXianDto);
                BoDaXianPointDto cBoDaXianPointDto1 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(cBoDaXianWallDto.BeginPointGUID, cBoDaXianDto);
                BoDaXianPointDto cBoDaXianPointDto2 = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(cBoDaXianWallDto.EndPointGUID, cBoDaXianDto);

                if (cBoDaXianPointDto1 != null)
                {
                    Vector2 p = new Vector2((float)cBoDaXianPointDto1.X, (float)cBoDaXianPointDto1.Y);
                    Vector2 n = new Vector2((float)cBoDaXianPointDto2.X, (float)cBoDaXianPointDto2.Y);
                    float cAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p, n);

                    if (cAngle < 45f || (cAngle < 225f && cAngle > 135f) || cAngle > 315f)
                    {
                        cBoDaXianPointDto1.Y = cBoDaXianPointDto1.Y - d.z * ShareMethods.exceptNum;
                        cBoDaXianPointDto2.Y = cBoDaXianPointDto2.Y - d.z * ShareMethods.exceptNum;
                    }
                    else
                    {
                        cBoDaXianPointDto1.X = cBoDaXianPointDto1.X - d.x * ShareMethods.exceptNum;
                        cBoDaXianPointDto2.X = cBoDaXianPointDto2.X - d.x * ShareMethods.exceptNum;
                    }
                    DownloadAndCreateAssect.downloadAndCreateAssect.RefulshBoDaXian(boDaXianDto, false);
                }
            }
        }
    }

    /// <summary>
    /// Keeps decor items of sort defaultShiPinID resting on whatever products lie under them. A
    /// non-null curObj comes from a caller outside the drag: it makes that object the current one
    /// and forces an immediate check. During a drag the full check runs on every 15th call, and the
    /// height is held in between.
    /// </summary>
    public void onDragMoveUpdateSetAdsorbentMesh(FurnitureInfo3D fiTest, GameObject curObj, bool setData = true)
    {
        //吸附网格上动态设置高度
        if (curObj!=null)
        {
            _curMoveProGObj = curObj;
            _curMovePro = ShareMethods.GetProductDataByGUID(fiTest.myProGUID);
        }

        if (fiTest != null
            && fiTest.myProSort == ProduceSortList.defaultShiPinID
            && _curMoveProGObj != null
            && _curMovePro != null)
        {
            FrameCoount++;
            // The counter resets after each full check, so checks come 15 calls apart unless
            // curObj forces one.
            if (FrameCoount == 15 || curObj != null)
            {
                List<Vector2> fourPoints;
                List<RoomProductDto> overLapDtos = getOverLapProduct(out fourPoints);

                if (overLapDtos.Count > 0)
                {
                    RoomProductDto _curProDto = _curMovePro;
                    string[] realsizes = _curProDto.realSize.Split('_');
                    float length = (float)Convert.ToDouble(realsizes[0]);
                    float width = (float)Convert.ToDouble(realsizes[1]);

                    // The item's centre joins the four footprint corners as a fifth probe point.
                    fourPoints.Add(new Vector2(_curMoveProGObj.transform.position.x * ShareMethods.exceptNum, _curMoveProGObj.transform.position.z * ShareMethods.exceptNum));

                    float maxY = 0;
                    // maxY is the highest top among the overlapping products: marginFloor × 10 +
                    // the third realSize field. For example marginFloor 75 and height 300 give
                    // 1050; with exceptNum 100 and furnitureScale 10 that becomes 1.05.
                    foreach (RoomProductDto dto in overLapDtos)
                    {
                        string[] proSize2 = dto.realSize.Split('_');
                        int height = 0;
                        int.TryParse(proSize2[2], out height);
                        if (dto.marginFloor * 10 + height > maxY)
                        {
                            maxY = (float)dto.marginFloor * 10 + height;
                        }
                    }
                    maxY = maxY / ShareMethods.exceptNum / ShareMethods.furnitureScale;

                    float tmpPosY = _curMoveProGObj.transform.position.y;

                    bool _isFirst = true;
                    // From each probe point a vertical segment is cast from maxY down to 0 in the
                    // parent's space against every overlapping product's meshes. The highest hit
                    // becomes the new y; with no hit, y stays where it was.
                    for (int i = 0; i < fourPoints.Count; i++)
                    {
                        Vector2 newCurrentPoint = fourPoints[i];
                        Vector3 o = _curMoveProGObj.transform.parent.transform.TransformPoint(newCurrentPoint.x / ShareMethods.exceptNum, maxY, newCurrentPoint.y / ShareMethods.exceptNum);
                        Vector3 d = _curMoveProGObj.transform.parent.transform.TransformPoint(newCurrentPoint.x / ShareMethods.exceptNum, 0f, newCurrentPoint.y / ShareMethods.exceptNum);

                        for (int j = 0; j < overLapDtos.ToArray().Length; j++)
                        {
                            GameObject otherProGobj = ShareMethods.GetProduct3DGObj(overLapDtos[j].gUID);
                            if (otherProGobj == null)
                            {
                                continue;
                            }
                            MeshFilter[] otherMesh = otherProGobj.GetComponentsInChildren<MeshFilter>();
                            bool isIn = false;
                            float intersection = CHouse2D.cHouse2D.FindSegmentIntersectionFurnitureGObj(otherMesh, o, d, out isIn);
                            if (isIn)
                            {
                                if (_isFirst)
                                {
                                    tmpPosY = intersection;
                                    _isFirst = false;
                                }
                                else
                                {
                                    if (tmpPosY < intersection)
                                    {
                                        tmpPosY = intersection;
                                    }
                                }
                            }
                        }
                    }
                    _curMoveProGObj.transform.position = new Vector3(_curMoveProGObj.transform.position.x, tmpPosY, _curMoveProGObj.transform.position.z);
                    // setData is false for calls from OnDragMoveUpDate, so marginFloor is written
                    // only by callers that pass true.
                    if (setData)
                    {
                        _curMovePro.setProMarginFloor(tmpPosY * ShareMethods.exceptNum);
                    }
                }
                else
                {
                    // With nothing underneath, the item drops to world y 0.
                    _curMoveProGObj.transform.position = new Vector3(_curMoveProGObj.transform.position.x, 0, _curMoveProGObj.transform.position.z);
                    if (setData)
                    {
                        _curMovePro.setProMarginFloor(0);
                    }
                }

                // The height just set is held until the next full check.
                PosHeight = _curMoveProGObj.transform.position.y;
                FrameCoount = 0;
            }
            else
            {
                // Between checks the height is held at PosHeight, which drag begin sets to the
                // item's starting height.
                _curMoveProGObj.transform.position = new Vector3(_curMoveProGObj.transform.position.x, PosHeight, _curMoveProGObj.transform.position.z);
            }

                ShareMethods.shareMethods.AddLogStrMessage("SetHeightForMoveProductEnd  9");
        }
    }
    
    /// <summary>
    /// 返回与当前拖动物体重合的物体列表
    /// </summary>
    /// <param name="fourPoints"></param>
    /// <returns></returns>
    List<RoomProductDto> getOverLapProduct(out List<Vector2> fourPoints)
    {
        // Returns the products whose footprint overlaps the moved product, and hands back its four
        // corners through fourPoints. The current footprint uses collider length and width times
        // exceptNum around the local x and z times exceptNum, rotated by the DTO angle;
        // 0.017453292 turns degrees into radians. With no current product both lists come back
        // empty.
        List<RoomProductDto> overLapDtos = new List<RoomProductDto>();
        fourPoints = new List<Vector2>();
        if (_curMoveProGObj!=null&& _curMovePro!=null)
        {
            fourPoints = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(_curMoveProGObjLength*ShareMethods.exceptNum, _curMoveProGObjWidth*ShareMethods.exceptNum,
                new Vector2(_curMoveProGObj.transform.localPosition.x * ShareMethods.exceptNum, _curMoveProGObj.transform.localPosition.z * ShareMethods.exceptNum),
                0.017453292f * (float)_curMovePro.angle);

            Vector2[] curArr = new Vector2[4];
            // Corners go into Polygon2 in reverse order; the other product's polygon below is
            // built the same way, so both use the same winding.
            curArr[0] = fourPoints[3];
            curArr[1] = fourPoints[2];
            curArr[2] = fourPoints[1];
            curArr[3] = fourPoints[0];

            Polygon2 curPoly = new Polygon2(curArr);
            foreach (RoomProductDto dto in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                // Null, deleted and self entries are skipped, as are the first listed category IDs
                // in all cases.
                if (dto == null || dto.DeleteStatus == 1 || dto.gUID == _curMovePro.gUID)
                    continue;
                if (dto.categoryID == 7333
                    || dto.categoryID == 3305
                    || dto.categoryID == 10110
                    || dto.categoryID == 7396
                    || dto.categoryID == 22300)//app分类顶角线
                {
                    continue;
                }
                // Products in this second group of categories are ignored only while they stand on
                // the floor, with marginFloor 0.
                if (dto.categoryID == 3219
                    || dto.categoryID == 3306
                    || dto.categoryID == 7360
                    || dto.categoryID == 3220
                    || dto.categoryID == 3235
                    || dto.categoryID == 3085
                    || dto.categoryID == 3090
                    || dto.categoryID == 3180
                    || dto.categoryID == 3175
                    || dto.categoryID == 9046
                    || dto.categoryID == 3405
                    || dto.categoryID == 9034
                    || dto.categoryID == 3307)
                {
                    if (dto.marginFloor == 0)
                        continue;
                }

                // Products already listed as sitting on the moved product are not counted as lying
                // under it.
                if (_curMovePro.OnProductGUIDList != null && _curMovePro.OnProductGUIDList.Contains(dto.gUID))
                    continue;

                string[] realsize = dto.realSize.Split('_');
                string[] coordinates = dto.coordinate.Split('_');
                float _x = float.Parse(coordinates[0]);
                float _z = float.Parse(coordinates[1]);

                HouseGroupProduct cLevelGroup = null, cHouseLeve1GroupLast = null;
                GroupController.Instance.GetProductInGroupAndLevel1Group(dto.gUID, out cLevelGroup, out cHouseLeve1GroupLast);
                // For grouped products the stored coordinate is replaced by the 2D object's
                // position relative to houseAnchor; that point's x and y stand for the 3D x and z.
                if (cLevelGroup!=null&& cHouseLeve1GroupLast!=null)
                {
                    GameObject otherProduct2DGobj = ShareMethods.GetProductGObj(dto.gUID);
                    if (otherProduct2DGobj != null)
                    {
                        Vector3 v3 = GlobalObject.houseAnchor.transform.InverseTransformPoint(otherProduct2DGobj.transform.position);
                        _x = v3.x;
                        _z = v3.y;
                    }
                }
                float length1 = (float)Convert.ToDouble(realsize[0]);
                float width1 = (float)Convert.ToDouble(realsize[1]);

                // Other products use realSize divided by furnitureScale around their stored
                // coordinate, so both footprints are in the same units as the current one only if
                // those scalings agree.
                List<Vector2> fourPoints1 = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(length1 / ShareMethods.furnitureScale, width1 / ShareMethods.furnitureScale,
                    new Vector2(_x, _z),
                    0.017453292f * (float)dto.angle);

                Vector2[] curArr1 = new Vector2[4];
                curArr1[0] = fourPoints1[3];
                curArr1[1] = fourPoints1[2];
                curArr1[2] = fourPoints1[1];
                curArr1[3] = fourPoints1[0];

                Polygon2 curPoly1 = new Polygon2(curArr1);
                bool containsProduct = Intersection.TestConvexPolygon2ConvexPolygon2(curPoly, curPoly1);

                if (containsProduct)
                {
                    overLapDtos.Add(dto);
                }
            }
            curPoly = null;
        }

        return overLapDtos;
    }

    #region 拖动物体结束
    /// <summary>
    /// 拖动物体结束
    /// </summary>
    /// <param name="fingerIndex"></param>
    /// <param name="fingerPos"></param>
    public void OnDragMoveEnd(int fingerIndex, Vector2 fingerPos)
    {
        // While ceiling partitions are being drawn, their edits were already applied during
        // update, so this returns without resetting isDrag, the orbit or any other state.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd  start");
        if (DrawCeilingPartition.current.isDrawCeilingState)
        {
            return;
        }
        if (CSencesController.Instance.IsLock3D || CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse3d_drag OnDragMoveEnd begin");
        if (isEnabled && isDrag) 
        {
            // Camera control comes back before the null checks, so it is restored even when the
            // target has gone.
            GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = true;
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
            if (currentXNT == null)
            {
                return;
            }
            if (currentObj == null)
            {
                return;
            }

            FurnitureInfo3D fi = currentXNT.GetComponent<FurnitureInfo3D>();

            // The data is written while currentObj and currentXNT still point at the target; the
            // clearing below depends on coming after this call.
            moveEndReflushData(fi, currentObj, currentXNT);

            isTriggerStay = false;
            currentXNT = null;
            currentObj = null;
            wallPoint = Vector3.zero;

            // The helper object made at begin for pinhua products and groups is removed here.
            // raytag and lastPosition keep their values until the next begin.
            if (tempPinHuaObj != null)
            {
                Destroy(tempPinHuaObj);
                tempPinHuaObj = null;
            }
            _curMovePro = null;
            _curMoveDoor = null;
            _curMoveWin = null;
            _curMoveHole = null;
        }

        if (ShareMethods.shareMethods.my3DDragArrow != null)
        {
            ShareMethods.shareMethods.my3DDragArrow.setArrowPosition();
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chouse3d_drag OnDragMoveEnd end");
    }
    /// <summary>
    /// 物体存储位置更新
    /// </summary>
    /// <param name="fi"></param>
    /// <param name="dragTransfor"></param>
    /// <param name="dragXNT"></param>
    public void moveEndReflushData(FurnitureInfo3D fi, Transform dragTransfor, GameObject dragXNT, bool isDragArrow = false)
    {
        // Writes a finished move into the data. OnDragMoveEnd calls it, and isDragArrow says
        // whether the caller was an arrow drag. isDrag is cleared first in every case. Items with
        // FurnitureInfo3D update their product, door, window, hole or boDaXian data. Failing that,
        // a group object gets its coordinate and marginFloor written, or is put back when it left
        // the clicked room.
        isDrag = false;
        if (fi != null)
        {

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd fi != null");
            // Objects highlighted with overColor during the drag are repainted white, along with
            // their children, and the list is emptied.
            if (greenColorGObjs != null && greenColorGObjs.Count > 0)
            {
                foreach (GameObject item in greenColorGObjs)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    setObjectColorWithChild(item, cWhite);
                }
                greenColorGObjs.Clear();
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd greenColorGObjs.Clear");
            }
           
            if (fi.boDaXianDto == null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd fi.boDaXianDto==null");
                RoomProductDto curProductDto = ShareMethods.GetProductDataByGUID(fi.myProGUID);

                // Pinhua products already wrote their coordinate during update, so only the 2D
                // object is moved: coordinate x to local x, coordinate z to local y, keeping its
                // local z.
                if (curProductDto!=null&&ShareMethods.shareMethods.CheckRoomProductIsPinHua(curProductDto))
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd cProductDto");
                    GameObject floor2DGObj = ShareMethods.GetProductGObj(fi.myProGUID);
                    if (floor2DGObj != null)
                    {
                        float x = float.Parse(curProductDto.coordinate.Split('_')[0]);
                        float z = float.Parse(curProductDto.coordinate.Split('_')[1]);
                        floor2DGObj.transform.localPosition = new Vector3(x, z, floor2DGObj.transform.localPosition.z);
                    }
                }
                else
                {
                    // For products the undo entry is recorded here, at the drop, and marginFloor
                    // is taken from the model's local y times exceptNum.
                    if (fi.myType == 0&& curProductDto != null)
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd 11 fi.myType == 0");
                        GameObject curProduct = ShareMethods.GetProduct3DGObj(fi.myProGUID);
                        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.DragMoveFurniture, null, null, curProductDto);
                        curProductDto.setProMarginFloor(curProduct.transform.localPosition.y * ShareMethods.exceptNum);
                        string roomGUID = null;

                        // The room is found from local x and z times exceptNum; a null result
                        // means the drop point lies in no room.
                        roomGUID = ShareMethods.GetLoactionInRoomInside_dilitech(new Vector2(curProduct.transform.localPosition.x * ShareMethods.exceptNum, curProduct.transform.localPosition.z * ShareMethods.exceptNum));
                        bool isNotInRoom = false;

                        if (roomGUID!=null)
                        {
                            // For curtains, 3D wall parents, ShiGaoXian, wall lamps and GuaHua, a
                            // world y at or below 0, or above the room height, also counts as
                            // outside any room.
                            if (fi.myProSort== ProduceSortList.defaultChuangLianID || fi.myProSort== ProduceSortList.default3DWallParentID || fi.myProSort== ProduceSortList.defaultShiGaoXian || fi.myProSort== ProduceSortList.defaultWallDengID|| fi.myProSort==ProduceSortList.defaultGuaHuaID)
                            {
                                if (dragXNT.transform.position.y <= 0|| dragXNT.transform.position.y > ShareMethods.returnRoomHeight(ShareMethods.GetRoomDtoDataByProduct(curProduct.name)))
                                {
                                    isNotInRoom = true;
                                    roomGUID = null;
                                }
                            }
                        }

                        // This runs when there is no room or when the room is not the clicked one.
                        // Wall-mounted kinds are clamped into place; every other kind goes back to
                        // its start position.
                        if (string.IsNullOrEmpty(roomGUID) || !ShareMethods.currentClickRoomGUID.Contains(roomGUID))
                        {
                            if (fi.myProSort == ProduceSortList.defaultChuangLianID || fi.myProSort == ProduceSortList.default3DWallParentID || fi.myProSort == ProduceSortList.defaultShiGaoXian || fi.myProSort == ProduceSortList.defaultWallDengID || fi.myProSort == ProduceSortList.defaultGuaHuaID)
                            {
                                RoomProductDto cTmpRoomProductDto = ShareMethods.GetProductDataByGUID(fi.myProGUID);
                                float new_x = curProduct.transform.localPosition.x;
                                float new_y = curProduct.transform.localPosition.y;
                                float new_z = curProduct.transform.localPosition.z;

                                // y is clamped to 0 at the bottom. At the top the item hangs from
                                // the ceiling, for example room height 2.8 with a third size of
                                // 600 and exceptNum 100 gives 2.8 − 0.6 = 2.2.
                                if (dragXNT.transform.position.y <= 0)
                                {
                                    new_y = 0;
                                }
                                else if (dragXNT.transform.position.y > ShareMethods.returnRoomHeight(ShareMethods.GetRoomDtoDataByProduct(curProduct.name)))
                                {
                                    new_y = ShareMethods.returnRoomHeight(ShareMethods.GetRoomDtoDataByProduct(curProduct.name));
                                    if (cTmpRoomProductDto != null && cTmpRoomProductDto.realSize.Split('_').Length == 3)
                                    {
                                        string[] product_size = cTmpRoomProductDto.realSize.Split(new char[] { '_' });
                                        float cZhankGao = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(product_size[2]);
                                        new_y = ShareMethods.returnRoomHeight(ShareMethods.GetRoomDtoDataByProduct(curProduct.name)) - cZhankGao / ShareMethods.exceptNum / 10;
                                    }
                                }

                                // When the height was fine and the item only left the room
                                // sideways, it is slid along its wall. The foot points from the
                                // current and previous x/z onto lines through each wall end are
                                // computed, then moved from the end that was crossed toward the
                                // other end by half the length/10 + 5; a length of 800 gives 45.
                                if (cTmpRoomProductDto != null && cTmpRoomProductDto.realSize.Split('_').Length == 3 && !isNotInRoom)
                                {
                                    string[] product_size = cTmpRoomProductDto.realSize.Split(new char[] { '_' });
                                    float cSize = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(product_size[0]);
                                    Vector2 p = new Vector2(new_x * ShareMethods.exceptNum, new_z * ShareMethods.exceptNum);
                                    Vector2 oldp = new Vector2(lastPosition.x * ShareMethods.exceptNum, lastPosition.z * ShareMethods.exceptNum);
                                    RoomWallDto cRoomWallDto = ShareMethods.GetWallDataByGUID(cTmpRoomProductDto.wallGUID);
                                    if (cRoomWallDto != null)
                                    {
                                        RoomPointDto beginPoint = ShareMethods.GetPointDataByGUID(cRoomWallDto.BeginPointGUID);
                                        RoomPointDto endPoint = ShareMethods.GetPointDataByGUID(cRoomWallDto.EndPointGUID);
                                        if (beginPoint != null && endPoint != null)
                                        {
                                            bool isleft = false;
                                            Vector2 cResBeginPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(p, oldp, beginPoint.MyV2(), out isleft);
                                            bool isright = false;
                                            Vector2 cResEndPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(p, oldp, endPoint.MyV2(), out isright);
                                            if (isleft)
                                            {
                                                Vector2 r = Vector2.MoveTowards(cResBeginPoint, cResEndPoint, cSize / 10 / 2+5);
                                                new_x = r.x / ShareMethods.exceptNum;
                                                new_z = r.y / ShareMethods.exceptNum;
                                            }
                                            else if (isright)
                                            {
                                                Vector2 r = Vector2.MoveTowards(cResEndPoint, cResBeginPoint, cSize / 10 / 2 + 5);
                                                new_x = r.x / ShareMethods.exceptNum;
                                                new_z = r.y / ShareMethods.exceptNum;
                                            }
                                        }
                                    }
                                }
                                curProduct.transform.localPosition = new Vector3(new_x, new_y, new_z);
                            }
                            else
                            {
                                // Other kinds that leave the room simply return to lastPosition.
                                // That value holds a world position (set from position), so it is
                                // assigned to position here.
                                curProduct.transform.position = lastPosition;
                            }

                            if (ShareMethods.shareMethods.my3DDragArrow!=null)
                            {
                                ShareMethods.shareMethods.my3DDragArrow.setMyLocalPos();
                            }

                        }

                        // Pairs with the call made with true at drag begin.
                        if (curProduct != null)
                        {
                            CHouse2D_API.RecordOnProductsRelativePos(curProduct, false, false);
                        }
                        
                    }

                    if (dragTransfor != null)
                    {
                        // Floor items hand the final move to CHouse2D_API.MoveProductEnd, and the
                        // bedding link is dropped.
                        if (raytag == "untagged")
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd untagged");
                            CHouse2D_API.MoveProductEnd(dragTransfor.gameObject);
                            if (isBeddingInBed)
                            {
                                isBeddingInBed = false;
                                cBeddingInBedObj2D = null;
                                cBeddingInBedObj3D = null;
                            }
                        }
                        else if (fi.myType == 0 && curProductDto != null)
                        {
                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd 22 fi.myType == 0");
                            RoomProductDto cProductDtoNew = ShareMethods.GetProductDataByGUID(fi.myProGUID);
                            if (cProductDtoNew == null)
                            {
                                return;
                            }
                            // The product is taken off the list of the product it sat on before
                            // the move.
                            RoomProductDto cUpProductDto = ShareMethods.GetProductDataByGUID(cProductDtoNew.UpProductGUID);
                            if (cUpProductDto != null)
                            {
                                //从该物体上移除
                                cUpProductDto.delProToOnProductGUIDList(cProductDtoNew);
                            }
                            
                            Products cProducts = CSencesController.Instance.fnGetProducts(cProductDtoNew.productID);
                            float yWei = 0;
                            // For modelling-wall categories the model is stepped back by half its
                            // depth (realSize field 1 / exceptNum / 10 / 2, for example 240 → 0.12
                            // with exceptNum 100). Coordinate and marginFloor are read there, and
                            // the model is stepped forward again, so the stored point sits half a
                            // depth behind the visible model.
                            if (DrawRoomScript.drawRoomScript.modelingWallCategorys.Contains(cProductDtoNew.categoryID.ToString()))
                            {
                                string[] realsizes = cProductDtoNew.realSize.Split('_');
                                float cSize = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realsizes[1]);
                                yWei = cSize / ShareMethods.exceptNum / 10 / 2;
                                dragTransfor.transform.Translate(Vector3.back * yWei);
                                Vector3 v3 = dragTransfor.localPosition;
                                cProductDtoNew.coordinate = v3.x * ShareMethods.exceptNum + "_" + v3.z * ShareMethods.exceptNum;
                                cProductDtoNew.setProMarginFloor(v3.y * ShareMethods.exceptNum);
                                dragTransfor.transform.Translate(Vector3.forward * yWei);
                            }
                            else if (!ShareMethods.shareMethods.isOnlyCreateIn3D(cProductDtoNew.categoryID) && isDragArrow)
                            {
                                CHouse2D_API.MoveProductEnd(dragTransfor.gameObject);
                            }
                            else if (isDragArrow)
                            {
                                cProductDtoNew.coordinate = dragTransfor.transform.localPosition.x * ShareMethods.exceptNum + "_" + dragTransfor.transform.localPosition.z * ShareMethods.exceptNum;
                            }

                            cProductDtoNew.HandleSetProMarginFloor(dragTransfor.localPosition.y * ShareMethods.exceptNum);

                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd 22 fi.myType == 0 end");
                        }

                        // The final world position becomes the reference for the next drop check.
                        lastPosition = dragTransfor.position;
                       
                        // Called with true, so doors, windows and holes are checked against their
                        // wall and either recorded for undo or put back.
                        setDoorTransform(fi,true);

                        if (fi.myType == 0 && curProductDto != null)
                        {
                            RoomProductDto cTmpRoomProductDto = ShareMethods.GetProductDataByGUID(fi.myProGUID);

                            if (cTmpRoomProductDto != null)
                            {
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd _proDto != null");
                                //检测是否需要掉异型桌子桌面
                                ShareMethods.shareMethods.check3DQiangShiPoint(dragTransfor.gameObject, cTmpRoomProductDto);
                            }
                        }
                    }

                }


            }
           
            else if (raytag.ToLower() == "bodaxian")//波打线线条
            {
                // The whole outline is rebuilt once with the data changed during update.
                DownloadAndCreateAssect.downloadAndCreateAssect.RefulshBoDaXian(fi.boDaXianDto, true);
            }

        }
        else if (dragXNT != null && GroupController.Instance.GetHouseGroupProductByGUID(dragXNT.name) != null)
        {
            // Group drops record the group for undo before its data changes.
            HouseGroupProduct curhagp = GroupController.Instance.GetHouseGroupProductByGUID(dragXNT.name);
            List<HouseGroupProduct> test = new List<HouseGroupProduct>();
            test.Add(curhagp);
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeGroup, null, test);
            string roomGUID = ShareMethods.GetLoactionInRoomInside_dilitech(new Vector2(dragXNT.transform.localPosition.x * ShareMethods.exceptNum, dragXNT.transform.localPosition.z * ShareMethods.exceptNum));

            // Outside the clicked room the group goes back to its stored coordinate and
            // marginFloor, both divided by exceptNum. Inside, the new local position times
            // exceptNum is stored, with a trailing '_'. For example (1.5, 0, 2.0) with exceptNum
            // 100 is stored as "150_200_".
            if (string.IsNullOrEmpty(roomGUID) || !ShareMethods.currentClickRoomGUID.Contains(roomGUID))
            {
                string[] coordinates = curhagp.coordinate.Split('_');

                dragXNT.transform.localPosition = new Vector3(float.Parse(coordinates[0]) / ShareMethods.exceptNum, (float)curhagp.marginFloor / ShareMethods.exceptNum, float.Parse(coordinates[1]) / ShareMethods.exceptNum);
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMoveEnd  GroupController.Instance.GetHouseGroupProductByGUID(currentXNT.name)!=null");
                curhagp.coordinate = dragXNT.transform.localPosition.x * ShareMethods.exceptNum + "_" + dragXNT.transform.localPosition.z * ShareMethods.exceptNum + "_";
                curhagp.marginFloor = dragXNT.transform.localPosition.y * ShareMethods.exceptNum;
            }

            GameObject group2DGobj = GroupController.Instance.getGroupNodeObjIn2D(curhagp.GUID);
            string[] cs = curhagp.coordinate.Split('_');
            if (group2DGobj != null)
            {
                // The 2D node takes the stored coordinate unscaled, with x as x and z as y, at the
                // default 2D depth.
                group2DGobj.transform.localPosition = new Vector3(float.Parse(cs[0]), float.Parse(cs[1]), ShareMethods.default2DZNum);
            }
        }
    }
    #endregion

    /// <summary>
    /// Created in Awake and shared by every instance.
    /// </summary>
    public static GameObject tmpTransform;

    #region 拖动阳光开始
    /// <summary>
    /// Starts dragging the light object that is currently selected. A hit on the 3D drag arrow
    /// stops here before any state is cleared, leaving that drag to the arrow. Otherwise the first
    /// hit tagged MyLightTag whose parent carries the selected light's name becomes the target, and
    /// its parent is what moves, on a horizontal plane through the parent.
    /// </summary>
    public void OnDragMyLightBegin(int fingerIndex, Vector2 fingerPos)
    {

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMyLightBegin  start");

        Ray ray = GlobalObject.camera3D.ScreenPointToRay(fingerPos);
        RaycastHit[] hits;
        hits = Physics.RaycastAll(ray, 10000f);
        bool _isTap3D = false;
        foreach (RaycastHit item in hits)
        {
            // Every hit is scanned for the arrow first, so an arrow behind the light still blocks
            // the light drag.
            if (item.transform.CompareTag("3DDragArrow"))
            {
                _isTap3D = true;
            }
        }
        if (_isTap3D)//点击了Z轴
        {
            return;
        }

        currentObj = null;
        currentXNT = null;
        raytag = null;

        isDragTaiYang = false;
        curDragLightDto = null;
        curDragLightInRoom = null;

        foreach (RaycastHit item in hits)//光照，太阳，月亮
        {
            if (item.transform.CompareTag("MyLightTag") &&
                CHouse3D.cHouse3D.curTapOneSelectLight != null &&
                item.transform.parent.name == CHouse3D.cHouse3D.curTapOneSelectLight.name)
            {
                isDrag = true;
                GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
                curDragLightInRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                currentObj = item.transform.parent;
                raytag = "MyLightTag";
                // The object named "taiyang" has no LightDto; its end writes the room's sunDto
                // coordinate instead.
                if (currentObj.name == "taiyang")
                {//拖动太阳
                    isDragTaiYang = true;
                }
                else
                {
                    curDragLightDto = ShareMethods.getLightByName(curDragLightInRoom, currentObj.name);
                }

                v1 = currentObj.transform.position;
                v2 = currentObj.transform.position + currentObj.TransformDirection(Vector3.right * 10f);
                v3 = currentObj.transform.position + currentObj.TransformDirection(Vector3.forward * 10f);
                l1 = GlobalObject.camera3D.transform.position;
                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                mouseOffset = currentObj.position - objpos;

                float angle = 0;
                // The angle output is not kept; only the centre is stored.
                curDragLightInRoomCenter = ShareMethods.GetRoomCenter(curDragLightInRoom, out angle);
                break;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragMyLightBegin  end");
    }
    #endregion
    #region 拖动太阳过程
    public void onDragMyLightUpdate(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragMyLightUpdate  start");
        // raytag is compared with the exact mixed-case string set at light begin.
        if (currentObj != null && raytag == "MyLightTag")
        {
            l1 = GlobalObject.camera3D.transform.position;
            l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
            Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
            Vector3 newObjpos = objpos + mouseOffset;
            // The position before the move is kept so the move can be undone when the downward
            // check rejects it.
            Vector3 oldPos = new Vector3(currentObj.position.x, currentObj.position.y, currentObj.position.z);
            currentObj.position = newObjpos;
            bool isInRoom = true;
            RaycastHit[] hits = null;

            // Casts down from the new world position. The move is kept only when the ray hits an
            // object named LightRange, and is undone otherwise.
            hits = Physics.RaycastAll(currentObj.position, -Vector3.up, 10000f);
            foreach (RaycastHit item in hits)
            {
                if (item.transform != null && item.transform.name=="LightRange")
                {
                    isInRoom = false;
                    break;
                }
            }
            if (isInRoom)
            {
                currentObj.position = oldPos;
            }

            // The 3D arrow follows the light in local space while it is shown.
            if (GlobalObject.threeDJianTou.activeSelf)
            {
                GlobalObject.threeDJianTou.transform.localPosition = currentObj.localPosition;
            }

            if (ShareMethods.shareMethods.my3DDragArrow != null)
            {
                ShareMethods.shareMethods.my3DDragArrow.setArrowPosition();
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragMyLightUpdate  end");
    }
    #endregion
    #region 拖动太阳结束
    /// <summary>
    /// Clears the drag flag and turns the orbit back on whatever the target was. The light's local
    /// x and z times exceptNum are then written as the sun coordinate for "taiyang" or through
    /// moveEndReflushLightData for other lights. currentObj is cleared only when a light was being
    /// dragged.
    /// </summary>
    public void onDragMyLightEnd(int fingerIndex, Vector2 fingerPos)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragMyLightEnd  start");
        isDrag = false;
        GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = true;
        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
        if (currentObj != null && raytag == "MyLightTag")
        {
            if (isDragTaiYang == true && curDragLightInRoom != null && curDragLightInRoom.sunDto != null)
            {
                curDragLightInRoom.sunDto.coordinate = currentObj.transform.localPosition.x * ShareMethods.exceptNum + "_" + currentObj.transform.localPosition.z * ShareMethods.exceptNum;
            }
            else if (curDragLightDto != null)
            {
                moveEndReflushLightData(curDragLightDto, currentObj);
            }
            currentObj = null;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragMyLightEnd  end");
    }
    #endregion
    /// <summary>
    /// 光照物体存储位置的更新
    /// </summary>
    /// <param name="lightDto"></param>
    /// <param name="dragGobj"></param>
    public void moveEndReflushLightData(LightDto lightDto, Transform dragGobj)
    {
        // Example: local (1.2, 2.6, 3.4) with exceptNum 100 is stored as coordinate "120_340" with
        // marginFloor 2600; height gets an extra factor of 10 that x and z do not.
        if (lightDto != null && dragGobj != null)
        {
            lightDto.coordinate = dragGobj.transform.localPosition.x * ShareMethods.exceptNum + "_" + dragGobj.transform.localPosition.z * ShareMethods.exceptNum;
            lightDto.marginFloor = dragGobj.transform.localPosition.y * ShareMethods.exceptNum * 10;
        }
    }



    #region 拖动全景相机开始
    /// <summary>
    /// Starts dragging the first hit tagged QuanJingXiangJi. The tagged object itself moves, on a
    /// horizontal plane through it. The drag arrow is not checked, and the light-drag fields are
    /// reset so a later light end does not write stale data.
    /// </summary>
    public void OnDragQuanJingCameraBegin(int fingerIndex, Vector2 fingerPos)
    {

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragQuanJingCameraBegin  start");
        currentObj = null;
        currentXNT = null;
        raytag = null;

        isDragTaiYang = false;
        curDragLightDto = null;
        curDragLightInRoom = null;

        Ray ray = GlobalObject.camera3D.ScreenPointToRay(fingerPos);
        RaycastHit[] hits;
        hits = Physics.RaycastAll(ray, 10000f);
        foreach (RaycastHit item in hits)
        {
            if (item.transform.CompareTag("QuanJingXiangJi"))
            {
                isDrag = true;
                GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
                curDragLightInRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                currentObj = item.transform;
                raytag = "QuanJingXiangJi";

                v1 = currentObj.transform.position;
                v2 = currentObj.transform.position + currentObj.TransformDirection(Vector3.right * 10f);
                v3 = currentObj.transform.position + currentObj.TransformDirection(Vector3.forward * 10f);
                l1 = GlobalObject.camera3D.transform.position;
                l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));

                Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
                mouseOffset = currentObj.position - objpos;
                break;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDragQuanJingCameraBegin  end");
    }
    #endregion
    #region 拖动全景过程
    public void onDragQuanJingCameraUpdate(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragQuanJingCameraUpdate  start");
        // Moves like the light drag, but a move is kept only when the downward ray from the new
        // position hits a Floor-tagged object; otherwise the old position comes back.
        if (currentObj != null && raytag == "QuanJingXiangJi")
        {
            l1 = GlobalObject.camera3D.transform.position;
            l2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 100));
            Vector3 objpos = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(l1, l2, v1, v2, v3);
            Vector3 newObjpos = objpos + mouseOffset;
            Vector3 oldPos = new Vector3(currentObj.position.x, currentObj.position.y, currentObj.position.z);
            currentObj.position = newObjpos;
            bool isInRoom = true;
            RaycastHit[] hits = null;

            // Same world origin as the light check above.
            hits = Physics.RaycastAll(currentObj.position, -Vector3.up, 10000f);
            foreach (RaycastHit item in hits)
            {
                if (item.transform != null && item.transform.CompareTag("Floor"))
                {
                    isInRoom = false;
                    break;
                }
            }
            if (isInRoom)
            {
                currentObj.position = oldPos;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragQuanJingCameraUpdate  end");
    }
    #endregion
    #region 拖动全景结束
    public void onDragQuanJingCameraEnd(int fingerIndex, Vector2 fingerPos)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragQuanJingCameraEnd  start");
        // Only the flag and the camera orbit are reset here; the object's position is not written
        // to any DTO.
        isDrag = false;
        GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = true;
        GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("onDragQuanJingCameraEnd  end");
    }
    #endregion

    /// <summary>
    /// 门，洞口，窗户，飘窗台，阳台的物体存储位置的更新
    /// </summary>
    /// <param name="fi"></param>
    /// <param name="isDragEndCall"></param>
    private void setDoorTransform(FurnitureInfo3D fi, bool isDragEndCall)
    {
        // Keeps doors, windows, LuoDiChuang, YangTai and wall holes tied to their wall. It pins
        // their height, stores their distance from the wall's start point, moves their 2D symbol
        // and rebuilds the wall mesh. Update calls it with false and drop calls it with true; the
        // drop also rejects bad spots and records undo. ZaoXinQiang items only have their world y
        // set to zeroY.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  start");
        if (fi == null || currentObj == null)
        {
            return;
        }
        //门洞口窗户
        if (fi.myProSort == ProduceSortList.defaultMenID || fi.myProSort == ProduceSortList.defaultChuangID || fi.myProSort == ProduceSortList.defaultLuoDiChuangID || fi.myProSort == ProduceSortList.defultYangTai || fi.myProSort == ProduceSortList.defaultWallHole)
        {
            //角度不变
            if (_curWall != null)
            {
                RoomPointDto beginP, endP = null;
                ShareMethods.GetWallBeginAndEndPoint(_curWall, out beginP, out endP);
                // Doors keep world y at marginFloor / exceptNum. vec2 is the door's world x and z
                // times exceptNum, and distance is measured from the wall's begin point in those
                // units.
                if (fi.myProSort == ProduceSortList.defaultMenID&&_curMoveDoor!=null && beginP != null && endP != null)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  fi.myProSort == ProduceSortList.defaultMenID");
                    currentObj.transform.position = new Vector3(currentObj.transform.position.x, (float)_curMoveDoor.marginFloor / ShareMethods.exceptNum, currentObj.transform.position.z);
                    Vector2 vec2 = new Vector2(currentObj.transform.position.x * ShareMethods.exceptNum, currentObj.transform.position.z * ShareMethods.exceptNum);
                    double distance= Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), vec2);
                    float curWallLength = _curWall.WallLength();
                    if (isDragEndCall)
                    {
                        // The width comes from the first realSize field over 10. An integer string
                        // uses integer division, for example "900" gives 90; otherwise the float
                        // is truncated, for example "905.5" gives 90.
                        string[] sstiao = _curMoveDoor.realSize.Split('_');

                        int cWidth = 0;
                        float otherCWidth = 0;
                        if (int.TryParse(sstiao[0],out cWidth))
                        {
                            cWidth /= 10;
                        }else if (float.TryParse(sstiao[0], out otherCWidth))
                        {
                            cWidth = (int)(otherCWidth/ 10);
                        }

                        // The drop is rejected when the door is less than half its width from the
                        // start, beyond the wall length minus half its width (when the wall is
                        // longer than the door), or off the segment. For example a 400 wall and a
                        // 90 door accept distances from 45 to 355.
                        if (distance < cWidth / 2 || (curWallLength> cWidth && distance > curWallLength- cWidth/2)|| !DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(beginP.MyV2(), endP.MyV2(), vec2))
                        {
                            // On rejection the start position is restored and the distance
                            // recomputed, so the DTO keeps the old distance.
                            currentObj.transform.localPosition = doorWinHoleOldV3;
                            vec2=new Vector2(currentObj.transform.position.x * ShareMethods.exceptNum, currentObj.transform.position.z * ShareMethods.exceptNum);
                            distance = Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), vec2);
                        }
                        else{
                            // The undo entry gets the serialised start position, and only for a
                            // move that was accepted.
                            string doorWinHoleNewPosition =  JsonConvert.SerializeObject(doorWinHoleOldV3);
                            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.DragMoveDoorWinHole, null, _curMoveDoor, null, null, doorWinHoleNewPosition);
                        }
                    }

                    _curMoveDoor.distanceFromStart = distance;
                    // Door symbols in 2D are found by the part of the 3D name before the first
                    // '_'; holes and windows use the full name.
                    GameObject curPoint = ShareMethods.GetWinAndDoor2DGObj(currentObj.name.Split('_')[0]);
                    if (curPoint != null)
                    {
                        if (isDragEndCall)
                        {
                            // At drop time the 2D symbol is re-parented under accurateDraw2DParent
                            // so vec2 applies in that frame, then given back to its old parent;
                            // Unity keeps the world position on re-parenting. During update vec2
                            // is set in the symbol's own parent frame.
                            Transform tmpParent = curPoint.transform.parent.transform;
                            curPoint.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                            curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                            curPoint.transform.parent = tmpParent;
                        }
                        else
                        {
                            curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                        }
                        
                    }
                }
                else if (fi.myProSort== ProduceSortList.defaultWallHole && _curMoveHole != null && beginP != null && endP != null)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  fi.myProSort == ProduceSortList.defaultWallHole");
                    // Holes sit at world y zeroY, and the same zeroY value is stored as
                    // marginFloor, unscaled.
                    currentObj.transform.position = new Vector3(currentObj.transform.position.x, ShareMethods.zeroY, currentObj.transform.position.z);
                    Vector2 vec2 = new Vector2(currentObj.transform.position.x * ShareMethods.exceptNum, currentObj.transform.position.z * ShareMethods.exceptNum);
                    double distance = Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), vec2);
                    float curWallLength = _curWall.WallLength();
                    if (isDragEndCall)
                    {
                        string[] sstiao = _curMoveHole.realSize.Split('_');
                        int cWidth = 0;
                        float otherCWidth = 0;
                        if (int.TryParse(sstiao[0], out cWidth))
                        {
                            cWidth /= 10;
                        }
                        else if (float.TryParse(sstiao[0], out otherCWidth))
                        {
                            cWidth = (int)(otherCWidth / 10);
                        }
                        if (distance < cWidth / 2 || (curWallLength > cWidth && distance > curWallLength - cWidth / 2) || !DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(beginP.MyV2(), endP.MyV2(), vec2))
                        {
                            currentObj.transform.localPosition = doorWinHoleOldV3;
                            vec2 = new Vector2(currentObj.transform.position.x * ShareMethods.exceptNum, currentObj.transform.position.z * ShareMethods.exceptNum);
                            distance = Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), vec2);
                        }
                        else{
                            string doorWinHoleNewPosition =  JsonConvert.SerializeObject(doorWinHoleOldV3);
                            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.DragMoveDoorWinHole, null, null, null, _curMoveHole,doorWinHoleNewPosition);
                        }
                    }
                    _curMoveHole.distanceFromStart = distance;
                    _curMoveHole.marginFloor = ShareMethods.zeroY;
                    GameObject curPoint = ShareMethods.GetWinAndDoor2DGObj(currentObj.name);
                    if (curPoint != null)
                    {
                        if (isDragEndCall)
                        {
                            Transform tmpParent = curPoint.transform.parent.transform;
                            curPoint.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                            curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                            curPoint.transform.parent = tmpParent;
                        }
                        else
                        {
                            curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                        }
                    }
                }
                else if (_curMoveWin != null && beginP != null && endP != null)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  fi.myProSort == else");
                     Vector2 vec2 = new Vector2(fi.furniture.transform.position.x * ShareMethods.exceptNum, fi.furniture.transform.position.z * ShareMethods.exceptNum);
                    double distance = Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), vec2);
                    float curWallLength = _curWall.WallLength();
                    if (isDragEndCall)
                    {
                        string[] sstiao = _curMoveWin.realSize.Split('_');
                        int cWidth = 0;
                        float otherCWidth = 0;
                        if (int.TryParse(sstiao[0], out cWidth))
                        {
                            cWidth /= 10;
                        }
                        else if (float.TryParse(sstiao[0], out otherCWidth))
                        {
                            cWidth = (int)(otherCWidth / 10);
                        }
                        // The third size over 1000 gives zkgvalue, for example "900" gives 0.9.
                        // The drop is also rejected when local y is above the clicked room's
                        // height or when y plus zkgvalue is below 0.
                        int zhankaigao = 0;
                        float zkgvalue = 0;
                        if (sstiao.Length==3&&int.TryParse(sstiao[2], out zhankaigao))
                        {
                            zkgvalue = (float)zhankaigao / 1000;
                        }
                        else if (sstiao.Length == 3 && float.TryParse(sstiao[2], out zkgvalue))
                        {
                            zkgvalue = zkgvalue / 1000;
                        }
                        RoomDto _roomData = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                        if (distance < cWidth / 2 || (curWallLength > cWidth && distance > curWallLength - cWidth / 2) || !DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(beginP.MyV2(), endP.MyV2(), vec2)
                            || (currentObj.transform.localPosition.y > ShareMethods.returnRoomHeight(_roomData) || currentObj.transform.localPosition.y+zkgvalue < 0))
                        {
                            currentObj.transform.localPosition = doorWinHoleOldV3;
                            vec2 = new Vector2(currentObj.transform.position.x * ShareMethods.exceptNum, currentObj.transform.position.z * ShareMethods.exceptNum);
                            distance = Vector2.Distance(new Vector2((float)beginP.x, (float)beginP.y), vec2);
                        }
                        else{
                            string doorWinHoleNewPosition =  JsonConvert.SerializeObject(doorWinHoleOldV3);
                             CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.DragMoveDoorWinHole, null, null, _curMoveWin, null,doorWinHoleNewPosition);
                        }
                    }

                    _curMoveWin.distanceFromStart = distance;
                    // LuoDiChuang keeps its stored height. Other windows store their current world
                    // y times exceptNum as marginFloor.
                    if (fi.myProSort == ProduceSortList.defaultLuoDiChuangID)
                    {
                        currentObj.transform.position = new Vector3(currentObj.transform.position.x, (float)_curMoveWin.marginFloor / ShareMethods.exceptNum, currentObj.transform.position.z);
                    }
                    else
                    {
                        _curMoveWin.marginFloor = fi.furniture.transform.position.y * ShareMethods.exceptNum;
                    }

                    GameObject curPoint = ShareMethods.GetWinAndDoor2DGObj(currentObj.name);
                    if (curPoint != null)
                    {
                        if (isDragEndCall)
                        {
                            // With ProviderVersion 2, a YangTai symbol is pushed along local y by
                            // half its depth over 10 after placement, for example depth 1200 gives
                            // 60.
                            if (ShareMethods.currentProgramData.ProviderVersion == 2)
                            {
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  ShareMethods.currentProgramData.ProviderVersion  == 2");
                                float balconyDepth = 0;
                                FurnitureInfo3D fi1 = curPoint.GetComponent<FurnitureInfo3D>();
                                RoomWallWindowDto cRoomWallWindowDto = ShareMethods.searchWindowFromData(fi1.myProGUID);
                                if (fi1.myProSort == ProduceSortList.defultYangTai)
                                {
                                    if (cRoomWallWindowDto != null)
                                    {
                                        string[] sizeParts = cRoomWallWindowDto.realSize.Split('_');
                                        balconyDepth = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeParts[1]);
                                    }
                                    Transform tmpParent = curPoint.transform.parent.transform;
                                    curPoint.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                                    curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                                    curPoint.transform.parent = tmpParent;

                                    float yyyy = balconyDepth / 10 / 2;
                                    curPoint.transform.localPosition = new Vector3(curPoint.transform.localPosition.x, curPoint.transform.localPosition.y + yyyy, curPoint.transform.localPosition.z);
                                }
                                else
                                {
                                    Transform tmpParent = curPoint.transform.parent.transform;
                                    curPoint.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                                    curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                                    curPoint.transform.parent = tmpParent;
                                }
                            }
                            else
                            {
                                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  ShareMethods.currentProgramData.ProviderVersion  == 1");
                                Transform tmpParent = curPoint.transform.parent.transform;
                                curPoint.transform.parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
                                curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                                curPoint.transform.parent = tmpParent;
                            }
                        }
                        else
                        {
                            curPoint.transform.localPosition = new Vector3(vec2.x, vec2.y, curPoint.transform.localPosition.z);
                        }
                        
                    }
                }
            }

            // The wall mesh is rebuilt on every call, during update as well as at the drop.
            if (_curWall != null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  _curWall != null");
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(_curWall);
            }
        }
        else if (fi.myProSort == ProduceSortList.defaultZaoXinQiang)
        {
            currentObj.transform.position = new Vector3(currentObj.transform.position.x, ShareMethods.zeroY, currentObj.transform.position.z);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setDoorTransform  end");
    }

    /// <summary>
    /// 是否在房间的墙内部
    /// </summary>
    /// <param name="newcurrentObj"></param>
    /// <returns></returns>
    private bool isInRoomWall(Vector3 newcurrentObj)
    {
        // Checks a candidate position and may move currentObj itself. For doors, windows and holes
        // on a wall, both ends of the item's width must stay on the wall segment; if one end
        // leaves it, the item is snapped against that end of the wall and false is returned.
        // Windows are also clamped between the floor and the room height. onZhuZi products must
        // lie near their segment and within its y range. Everything else passes.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  start");
        if (currentXNT == null)
        {
            return false;
        }
        FurnitureInfo3D fi = currentXNT.GetComponent<FurnitureInfo3D>();
        if (fi.myType > 0 && _curWall != null)//门,洞口，窗户等
        {
            RoomPointDto beginP, endP = null;

            ShareMethods.GetWallBeginAndEndPoint(_curWall, out beginP, out endP);
            float width = 0;
            float height = 0;
            float currentY = 0;
            string wallGUID = null;
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  fi.myType =" + fi.myType);
            switch (fi.myType)
            {
                case 1:
                    RoomWallDoorDto cRoomWallDoorDto = ShareMethods.searchDoorFromData(fi.myProGUID);
                    wallGUID = cRoomWallDoorDto.wallGUID;
                    // width is half of the first size. Doors also read the second size into
                    // currentY, and windows read the third size as height.
                    width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(cRoomWallDoorDto.realSize.Split('_')[0]) / 2;
                    currentY = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(cRoomWallDoorDto.realSize.Split('_')[1]);
                    break;
                case 2:
                    RoomWallWindowDto cRoomWallWindowDto = ShareMethods.searchWindowFromData(fi.myProGUID);
                    width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(cRoomWallWindowDto.realSize.Split('_')[0]) / 2;
                    height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(cRoomWallWindowDto.realSize.Split('_')[2]);
                    wallGUID = cRoomWallWindowDto.wallGUID;
                    break;
                case 3:
                    RoomWallHoleDto cRoomWallHoleDto = ShareMethods.searchHoleFromData(fi.myProGUID);
                    width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(cRoomWallHoleDto.realSize.Split('_')[0]) / 2;
                    wallGUID = cRoomWallHoleDto.wallGUID;
                    break;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  1");
            // The room is looked up with the wall GUID; the window clamp below runs only when that
            // lookup finds a room.
            RoomDto prefabRoomDto = ShareMethods.GetRoomDtoDataByGUID(wallGUID);

            Vector2 p = new Vector2((float)beginP.x, (float)beginP.y);
            Vector2 n = new Vector2((float)endP.x, (float)endP.y);
            float cAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p, n);

            // r and s split the half width along the wall direction; 0.017453292 turns degrees
            // into radians. Example: half width 450, furnitureScale 10 and angle 0 give r 45 and s
            // 0, so a centre at x 2.0 with exceptNum 100 gives ends at x 245 and 155.
            float r = width / ShareMethods.furnitureScale * Mathf.Cos(0.017453292f * cAngle);
            float s = width / ShareMethods.furnitureScale * Mathf.Sin(0.017453292f * cAngle);

            Vector2 n1 = new Vector2(newcurrentObj.x * ShareMethods.exceptNum + r, newcurrentObj.z * ShareMethods.exceptNum + s);
            Vector2 n2 = new Vector2(newcurrentObj.x * ShareMethods.exceptNum - r, newcurrentObj.z * ShareMethods.exceptNum - s);
            // An end point lies on the segment when its distances to the two wall ends add up to
            // the wall length; more than 2 units of excess counts as off the wall.
            if ((Mathf.Abs(Vector2.Distance(p, n1) + Vector2.Distance(n1, n) - Vector2.Distance(p, n)) > 2))
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  22");
                // Snaps the centre to half the width from the begin point; the next branch does
                // the same from the far end.
                Vector2 newPostion = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(p, n, width / ShareMethods.furnitureScale);
                currentObj.localPosition = new Vector3(newPostion.x / ShareMethods.exceptNum, currentObj.localPosition.y, newPostion.y / ShareMethods.exceptNum);

                // Only doors set currentY, so with ProviderVersion 2 only they are pulled back
                // along -forward by half that size divided by exceptNum and the programme Scale.
                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {//因为门单位和墙不一样，WIDTH是定死的，门洞口墙需要特殊计算
                    float yyyy = currentY / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale / 2;
                    currentObj.localPosition += currentObj.TransformDirection(Vector3.forward * -yyyy);
                }

                return false;
            }
            else if ((Mathf.Abs(Vector2.Distance(p, n2) + Vector2.Distance(n2, n) - Vector2.Distance(p, n)) > 2))
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  33");
                Vector2 newPostion = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPointTo2D(p, n, Vector2.Distance(p, n) - width / ShareMethods.furnitureScale);
                currentObj.localPosition = new Vector3(newPostion.x / ShareMethods.exceptNum, currentObj.localPosition.y, newPostion.y / ShareMethods.exceptNum);

                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                {//因为门单位和墙不一样，WIDTH是定死的，门洞口墙需要特殊计算
                    float yyyy = currentY / ShareMethods.exceptNum / (float)ShareMethods.currentProgramData.Scale / 2;
                    currentObj.localPosition += currentObj.TransformDirection(Vector3.forward * -yyyy);
                }

                return false;
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  44");
                // A window that would dip below 0 or rise past the room height is clamped in world
                // y and the move is refused.
                if (fi.myType == 2 && prefabRoomDto != null)//限制窗户不能飘出去
                {
                    if (newcurrentObj.y < 0)
                    {
                        currentObj.position = new Vector3(newcurrentObj.x, 0, newcurrentObj.z);
                        return false;
                    }
                    else if (newcurrentObj.y + height / ShareMethods.exceptNum / ShareMethods.furnitureScale > ShareMethods.returnRoomHeight(prefabRoomDto))
                    {
                        currentObj.position = new Vector3(newcurrentObj.x, ShareMethods.returnRoomHeight(prefabRoomDto)-height / ShareMethods.exceptNum / ShareMethods.furnitureScale, newcurrentObj.z);
                        return false;
                    }
                }
                return true;
            }
        }
        else if (fi.GetMyProductDto() != null && fi.GetMyProductDto().onZhuZiGUID != null && fi.GetMyProductDto().onZhuZiGUID.Length > 5)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWall  55");
            RoomProductDto roomProDto = fi.GetMyProductDto();

            float yyy = float.Parse(roomProDto.realSize.Split('_')[0]);
            float cHeight = float.Parse(roomProDto.realSize.Split('_')[2]);
            float zzz = float.Parse(roomProDto.realSize.Split('_')[1]);

            // The segment runs between the world positions of vertices 0 and 3 saved at begin.
            // GetPointIsAdsorbsSegment is given a tolerance of 100 and reports through res1
            // whether the point is accepted.
            Vector2 p = new Vector2(dragOnZhuZimesh0.x * ShareMethods.exceptNum, dragOnZhuZimesh0.z * ShareMethods.exceptNum);
            Vector2 n = new Vector2(dragOnZhuZimesh3.x * ShareMethods.exceptNum, dragOnZhuZimesh3.z * ShareMethods.exceptNum);
            Vector2 curPos = new Vector2(newcurrentObj.x * ShareMethods.exceptNum, newcurrentObj.z * ShareMethods.exceptNum);

            bool res1 = true;
            Vector2 newCallPos = Vector2.zero;
            int overNum = 100;
            DrawRoomScript.drawRoomScript.shareMathD.GetPointIsAdsorbsSegment(p, n, curPos, overNum, out newCallPos, out res1);
            if (newcurrentObj.y < dragOnZhuZiMinY || newcurrentObj.y > dragOnZhuZiMaxY)
            {
                res1 = false;
            }
            return res1;
        }
        return true;
    }

    /// <summary>
    /// 是否在房间的墙内部 多边形
    /// </summary>
    /// <param name="newcurrentObj"></param>
    /// <returns></returns>
    private bool isInRoomWalls(Vector3 newcurrentObj,float length)
    {
        // Same two-ends-on-the-wall test as isInRoomWall, using a caller-supplied length instead
        // of the DTO width. It changes nothing and needs _curWall with both end points.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWalls  start");

        RoomPointDto beginP, endP = null;
        ShareMethods.GetWallBeginAndEndPoint(_curWall, out beginP, out endP);

        Vector2 p = new Vector2((float)beginP.x, (float)beginP.y);
        Vector2 n = new Vector2((float)endP.x, (float)endP.y);
        float cAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(p, n);

        float r = length / ShareMethods.furnitureScale * Mathf.Cos(0.017453292f * cAngle);
        float s = length / ShareMethods.furnitureScale * Mathf.Sin(0.017453292f * cAngle);

        Vector2 n1 = new Vector2(newcurrentObj.x * ShareMethods.exceptNum + r, newcurrentObj.z * ShareMethods.exceptNum + s);
        Vector2 n2 = new Vector2(newcurrentObj.x * ShareMethods.exceptNum - r, newcurrentObj.z * ShareMethods.exceptNum - s);
        if ((Mathf.Abs(Vector2.Distance(p, n1) + Vector2.Distance(n1, n) - Vector2.Distance(p, n)) > 2))
        {
            return false;
        }
        else if ((Mathf.Abs(Vector2.Distance(p, n2) + Vector2.Distance(n2, n) - Vector2.Distance(p, n)) > 2))
        {
            return false;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("isInRoomWalls  end");
        return true;
    }

    /// <summary>
    /// 获取碰撞体XNT
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static GameObject getXNT(GameObject go)
    {
        // Depth-first search, children in index order, for the first object whose lower-cased name
        // contains "xnt". The match has its renderer switched off, with a MeshRenderer added first
        // if it has none. Null input or no match returns null.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getXNT  start");
        if (go != null && go.name.ToLower().Contains("xnt"))
        {
            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            if (mr == null)
            {
                mr= go.AddComponent<MeshRenderer>();
            }
            mr.enabled = false;
            return go;
        }
        if (go != null)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject _go = getXNT(go.transform.GetChild(i).gameObject);
                if (_go != null)
                {
                    return _go;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getXNT  end");
        return null;
    }

    /// <summary>
    /// Depth-first search for the first object whose name contains "_Floor", compared
    /// case-sensitively; null input or no match returns null.
    /// </summary>
    public static GameObject getFloor(GameObject go)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getFloor  start");
        if (go != null && go.name.Contains("_Floor"))
        {
            return go;
        }
        if (go != null)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject _go = getFloor(go.transform.GetChild(i).gameObject);
                if (_go != null)
                {
                    return _go;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getFloor  end");
        return null;
    }

    /// <summary>
    /// Paints the object and all its children with one colour. Each recursive call records its own
    /// object when the colour equals overColor exactly, so every painted descendant is listed once
    /// and moveEndReflushData later repaints them white.
    /// </summary>
    public static void setObjectColorWithChild(GameObject go, Color c)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setObjectColorWithChild  start");
        if(!greenColorGObjs.Contains(go) && c == overColor)
        {
            greenColorGObjs.Add(go);
        }
        if (go != null && go.GetComponent<Renderer>() != null)
        {
            go.GetComponent<Renderer>().material.color = c;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            setObjectColorWithChild(go.transform.GetChild(i).gameObject, c);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setObjectColorWithChild  end");
    }

    /// <summary>
    /// Paints only the given object, without recursion, and records nothing in greenColorGObjs.
    /// </summary>
    public static void setObjectColor(GameObject go, Color c)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setObjectColor  start");
        if (go != null && go.GetComponent<Renderer>() != null)
        {
            go.GetComponent<Renderer>().material.color = c;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setObjectColor  end");
    }
}
