/*
 * Lays out the products of one template room from a layout solution in the current room, using the
 * current room's walls, outline and windows. A derived class implements Builder and calls the
 * protected methods, which fall into three groups. The feature-wall methods pick reference walls.
 * createMainProDto clones a template product into the program data and records it. The other
 * create methods work out a position from already placed products, the nearest wall, a window or
 * the room centre, then call createMainProDto. placedByDef and mCreateDefProductGUID are shared
 * state: they let later steps find the placed copy of a template product and keep each template
 * product from being placed twice. For that reason, anchor products must be created before the
 * products placed relative to them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 智能房间布置：把AI样板间方案（mAIHouseDto 中的 mAIRoomDto 房间）里的产品按房间特征墙布置到当前房间 mAddRoomDto。
/// 子类按房间类型放主产品（床、书桌、衣柜等），本类负责放产品的公共步骤：产品数据、主产品上和周围的产品、
/// 床品、造型墙与窗帘、墙面挂件、吊顶吊灯、地面和顶面材质。平面坐标与墙点相同（厘米），产品尺寸为毫米。
/// </summary>
public abstract class AIRoomBuilderBase
{
    /// <summary>
    /// AI样板间方案
    /// </summary>
    protected HouseLayoutSolutionDto mAIHouseDto;
    /// <summary>
    /// 样板间在方案中的房间GUID
    /// </summary>
    protected string mAIRoomGUID;
    /// <summary>
    /// 样板间房间
    /// </summary>
    protected RoomDto mAIRoomDto;
    /// <summary>
    /// 要布置的当前房间
    /// </summary>
    protected RoomDto mAddRoomDto;
    /// <summary>
    /// 样板间用到的产品
    /// </summary>
    protected List<Products> mAllProducts;
    /// <summary>
    /// 已布置的产品ID（回报给前端哪些产品用上了）
    /// </summary>
    protected List<string> mCreateProductIDs;
    /// <summary>
    /// 已布置过的样板间产品GUID
    /// </summary>
    protected List<string> mCreateDefProductGUID;
    /// <summary>
    /// 当前房间轮廓点
    /// </summary>
    protected List<Vector2> curRoomPoints;
    /// <summary>
    /// 当前房间轮廓是否为顺时针
    /// </summary>
    protected bool isclockwise;

    /// <summary>
    /// Shared helper; its TriangleInPolygonOuterOther result is treated throughout as true when the
    /// point lies outside the polygon.
    /// </summary>
    private static readonly MathD mathD = new MathD();
    // 样板间产品GUID -> 布置出的产品
    private readonly Dictionary<string, RoomProductDto> placedByDef = new Dictionary<string, RoomProductDto>();

    /// <summary>
    /// Implemented per room type. The relative-placement methods below can only find anchors that
    /// earlier calls placed through createMainProDto.
    /// </summary>
    public abstract void Builder();

    #region 特征墙

    /// <summary>
    /// 房间的特征墙（老版本户型数据）：最长墙，门所在墙，门墙两侧的邻墙（离门近、离门远）
    /// </summary>
    protected Dictionary<DefaultWallType, string> GetDefWallTypeByHouseProviderVersion1(RoomDto room)
    {
        RoomWallDto menQiang;
        List<RoomWallDto> walls = GetRoomWalls(room, out menQiang);
        Dictionary<DefaultWallType, string> re = new Dictionary<DefaultWallType, string>();
        // With no usable walls the dictionary is empty, so callers must expect missing keys.
        if (walls.Count == 0)
        {
            return re;
        }
        RoomWallDto longest = walls[0];
        // Strict greater-than keeps the earlier wall on equal lengths.
        foreach (RoomWallDto w in walls)
        {
            if (w.WallLength() > longest.WallLength())
            {
                longest = w;
            }
        }
        // Neighbours are taken around the door wall, or around the longest wall when the room has
        // neither a door nor a hole.
        RoomWallDto last = ShareMethods.shareMethods.GetLastWall(room, menQiang ?? longest);
        RoomWallDto next = ShareMethods.shareMethods.GetNextWall(room, menQiang ?? longest);
        FillWallTypes(re, longest, menQiang, last, next);
        return re;
    }

    /// <summary>
    /// 房间的特征墙（精准画墙户型）：墙长与门墙的邻墙取绘图引擎的墙
    /// </summary>
    protected Dictionary<DefaultWallType, string> GetDefWallTypeByHouseProviderVersion2(RoomDto room)
    {
        RoomWallDto menQiang;
        List<RoomWallDto> walls = GetRoomWalls(room, out menQiang);
        Dictionary<DefaultWallType, string> re = new Dictionary<DefaultWallType, string>();
        if (walls.Count == 0)
        {
            return re;
        }
        RoomWallDto longest = walls[0];
        // Starting at -1 lets the first wall win even with length 0; the fallback then compares
        // engine and data lengths together.
        double longestLength = -1;
        foreach (RoomWallDto w in walls)
        {
            // Uses the drawing engine's real length when an engine and its wall exist, otherwise
            // the stored wall length.
            GaiaDrawingEnginee.GaiaWall gw = AccurateDrawShareMathods.current != null ? AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(w.gUID) : null;
            double len = gw != null ? gw.GetWallRealDistance() : w.WallLength();
            if (len > longestLength)
            {
                longestLength = len;
                longest = w;
            }
        }
        RoomWallDto baseWall = menQiang ?? longest;
        RoomWallDto last = null, next = null;
        GaiaDrawingEnginee.GaiaWall gaiaBase = AccurateDrawShareMathods.current != null ? AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(baseWall.gUID) : null;
        // Engine neighbours are used only when both exist.
        if (gaiaBase != null && gaiaBase.GetLastWall() != null && gaiaBase.GetNextWall() != null)
        {
            last = ShareMethods.GetWallDataByGUID(gaiaBase.GetLastWall().GUID);
            next = ShareMethods.GetWallDataByGUID(gaiaBase.GetNextWall().GUID);
        }
        // Falls back to room-order neighbours if either engine neighbour is missing or has no wall
        // data.
        if (last == null || next == null)
        {
            last = ShareMethods.shareMethods.GetLastWall(room, baseWall);
            next = ShareMethods.shareMethods.GetNextWall(room, baseWall);
        }
        FillWallTypes(re, longest, menQiang, last, next);
        return re;
    }

    // 房间的墙（未删除），并找出第一面有门的墙
    private List<RoomWallDto> GetRoomWalls(RoomDto room, out RoomWallDto menQiang)
    {
        menQiang = null;
        List<RoomWallDto> walls = new List<RoomWallDto>();
        // A null room gives an empty list and no door wall.
        if (room == null)
        {
            return walls;
        }
        foreach (string guid in room.WallGUIDList)
        {
            RoomWallDto w = ShareMethods.GetWallDataByGUID(guid);
            // Missing walls and walls with DeleteStatus 1 are left out of every later choice.
            if (w == null || w.DeleteStatus == 1)
            {
                continue;
            }
            walls.Add(w);
            // The first wall in WallGUIDList order with an undeleted door wins.
            if (menQiang == null && FirstOpening(w, w.WallDoorList) != null)
            {
                menQiang = w;
            }
        }
        // 没有门时，门洞所在墙当作门墙
        if (menQiang == null)
        {
            // Holes are only searched when no wall has a door, so a door on a later wall beats a
            // hole on an earlier one.
            foreach (RoomWallDto w in walls)
            {
                if (FirstOpening(w, w.WallHoleList) != null)
                {
                    menQiang = w;
                    break;
                }
            }
        }
        return walls;
    }

    // 门墙两端的邻墙中，共用离门较近那个端点的为“离门近”
    private void FillWallTypes(Dictionary<DefaultWallType, string> re, RoomWallDto longest, RoomWallDto menQiang, RoomWallDto last, RoomWallDto next)
    {
        RoomWallDto door = menQiang ?? longest;
        re[DefaultWallType.ZuiChangQiang] = longest.gUID;
        re[DefaultWallType.MenQiang] = door.gUID;
        // With no opening fs stays 0, which counts as near the begin point.
        float fs = 0;
        RoomWallDoorWinHoleBasicDto op = FirstOpening(door, door.WallDoorList) ?? FirstOpening(door, door.WallHoleList);
        if (op != null)
        {
            fs = OpeningDistance(door, op);
        }
        // Example: a 400-long wall with the opening centre at 120 from the start gives 120 <= 200,
        // so the neighbour at the begin point becomes the near wall.
        bool nearBegin = fs <= Vector2.Distance(door.MyBPV2(), door.MyEPV2()) / 2;
        RoomWallDto atBegin = null, atEnd = null;
        foreach (RoomWallDto w in new RoomWallDto[] { last, next })
        {
            if (w == null)
            {
                continue;
            }
            // Neighbours are matched by shared point GUID; any neighbour not touching the begin
            // point is treated as the end-side wall.
            if (w.BeginPointGUID == door.BeginPointGUID || w.EndPointGUID == door.BeginPointGUID)
            {
                atBegin = w;
            }
            else
            {
                atEnd = w;
            }
        }
        RoomWallDto jin = nearBegin ? atBegin : atEnd;
        RoomWallDto yuan = nearBegin ? atEnd : atBegin;
        // Each missing side falls back to the other side and then to the longest wall, so all four
        // keys are set, possibly to the same wall.
        re[DefaultWallType.LinMenQiang_LiMenJin] = (jin ?? yuan ?? longest).gUID;
        re[DefaultWallType.LinMenQiang_LiMenYuan] = (yuan ?? jin ?? longest).gUID;
    }

    /// <summary>
    /// Returns the first entry that is neither null nor deleted, in list order; a null list gives
    /// null.
    /// </summary>
    private static RoomWallDoorWinHoleBasicDto FirstOpening<T>(RoomWallDto wall, List<T> list) where T : RoomWallDoorWinHoleBasicDto
    {
        if (list == null)
        {
            return null;
        }
        foreach (T op in list)
        {
            if (op != null && op.DeleteStatus != (int)YesOrNo.Yes)
            {
                return op;
            }
        }
        return null;
    }

    // 门窗洞中心离墙起点的距离；挂在后墙上时用后墙距离
    private static float OpeningDistance(RoomWallDto wall, RoomWallDoorWinHoleBasicDto op)
    {
        // An opening stored on another wall but backed by this one is measured with its back-wall
        // distance, from this wall's start.
        if (!string.IsNullOrEmpty(op.backWallGUID) && op.backWallGUID == wall.gUID && op.wallGUID != wall.gUID)
        {
            return (float)op.backWallDistanceFromStart;
        }
        return (float)op.distanceFromStart;
    }

    #endregion

    #region 位置

    /// <summary>
    /// 墙上的点沿墙的垂线向房间内移 distance（墙方向由 startPoint 指向 point）
    /// </summary>
    protected Vector2 GetStartPointExtendPointInRoom(Vector2 point, Vector2 startPoint, float distance)
    {
        // The wall direction runs from startPoint to point, so startPoint must be the other end of
        // the wall, not the same point.
        Vector2 dir = point - startPoint;
        Vector2 n;
        // When both points coincide there is no wall direction, so the point moves toward the
        // room's area centre instead.
        if (dir.magnitude < 0.001f)
        {
            // 点在墙端点上，取指向房间中心的方向
            n = (PolygonCenter(curRoomPoints) - point).normalized;
        }
        else
        {
            dir.Normalize();
            // Left-hand normal of the wall direction; which side is inside depends on the outline,
            // hence the probe below.
            n = new Vector2(-dir.y, dir.x);
            // Probes between 1 and 5 units out, keeping the probe near the wall line. Example:
            // wall direction (1,0) gives n=(0,1); if point+(0,1..5) is outside, n flips to (0,-1).
            if (mathD.TriangleInPolygonOuterOther(curRoomPoints, point + n * Mathf.Clamp(distance, 1f, 5f)))
            {
                n = -n;
            }
        }
        return point + n * distance;
    }

    /// <summary>
    /// 新产品（中心、角度、长宽毫米）是否超出房间或与房间里已有的落地产品重叠
    /// </summary>
    protected bool CheckNewProductIsOverlap(Vector2 center, float angle, int length, int width)
    {
        // 贴墙摆放的产品角点正落在墙线上，缩进 1 厘米再判断
        List<Vector2> rect = Footprint(center, angle, length / 10f - 2f, width / 10f - 2f);
        // Example: 2000 by 1000 mm becomes a 198 by 98 cm footprint, and any corner outside the
        // outline counts as a clash.
        foreach (Vector2 p in rect)
        {
            if (mathD.TriangleInPolygonOuterOther(curRoomPoints, p))
            {
                return true;
            }
        }
        // Only undeleted floor products whose RoomDtoGuid contains this room's GUID take part.
        foreach (RoomProductDto pro in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (pro == null || pro.DeleteStatus == 1 || string.IsNullOrEmpty(pro.RoomDtoGuid) || !pro.RoomDtoGuid.Contains(mAddRoomDto.gUID))
            {
                continue;
            }
            if (!IsFloorProduct(pro))
            {
                continue;
            }
            float l, w;
            // Existing products use their full size without the shrink, converted from millimetres
            // to centimetres.
            ProductSize(pro, out l, out w);
            if (RectsOverlap(rect, Footprint(Position(pro), (float)pro.angle, l / 10f, w / 10f)))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 产品

    /// <summary>
    /// 按样板间产品在当前房间 addPoint 处、angle 角度生成产品数据；样板间产品不在可用产品里时不生成
    /// </summary>
    protected RoomProductDto createMainProDto(Vector2 addPoint, RoomProductDto defPro, float angle)
    {
        // Nothing is recorded when the template is null or its product ID is not among
        // mAllProducts, and callers get null.
        if (defPro == null)
        {
            return null;
        }
        Products product = FindProduct(defPro.productID);
        if (product == null)
        {
            return null;
        }
        // The copy gets a new GUID and loses the template's wall, parent, child and group links,
        // so it is not tied to template objects.
        RoomProductDto pro = defPro.Clone();
        pro.id = null;
        pro.gUID = Guid.NewGuid().ToString();
        pro.RoomDtoGuid = mAddRoomDto.gUID;
        // Stored as "x_y", the format Position parses back.
        pro.coordinate = addPoint.x + "_" + addPoint.y;
        // Wraps into [0,360): -90 becomes 270 and 450 becomes 90.
        pro.angle = Mathf.Repeat(angle, 360f);
        pro.wallGUID = string.Empty;
        pro.UpProductGUID = string.Empty;
        pro.OnProductsGUID = string.Empty;
        pro.OnProductGUIDList = new List<string>();
        pro.GroupGUID = string.Empty;
        pro.DeleteStatus = 0;
        // A category of 0 or below in the product list keeps the template's category.
        if (product.CategoryID > 0)
        {
            pro.categoryID = product.CategoryID;
        }
        pro.isMiniVersion = product.isMiniVersion;
        pro.ProductFloor = new ProductFloorDto();
        pro.zhuZiYaoXianList = new List<YaoXianDto>();
        pro.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
        foreach (RoomProductMiniModelChangeMat mat in defPro.miniModelChangeMat)
        {
            pro.miniModelChangeMat.Add(mat.Clone());
        }
        if (string.IsNullOrEmpty(pro.FlipStatus))
        {
            pro.FlipStatus = "00";
        }
        // Side effects: added to program data, listed once in the room, its product ID reported
        // once, and the template GUID marked as used.
        ShareMethods.currentProgramData.RoomProductDtoList.Add(pro);
        if (!mAddRoomDto.RoomProductDtoGUIDList.Contains(pro.gUID))
        {
            mAddRoomDto.RoomProductDtoGUIDList.Add(pro.gUID);
        }
        if (!mCreateProductIDs.Contains(pro.productID))
        {
            mCreateProductIDs.Add(pro.productID);
        }
        if (!mCreateDefProductGUID.Contains(defPro.gUID))
        {
            mCreateDefProductGUID.Add(defPro.gUID);
        }
        // A template placed more than once, as a curtain on several windows can be, maps to its
        // latest copy.
        placedByDef[defPro.gUID] = pro;
        return pro;
    }

    /// <summary>
    /// 样板间里放在主产品上的产品（台灯、摆件等），按与主产品的相对位置放到新主产品上
    /// </summary>
    protected void createProductsOnTheMainProduct(RoomProductDto defMain, RoomProductDto newMain)
    {
        if (defMain == null || newMain == null)
        {
            return;
        }
        foreach (RoomProductDto def in TemplateRoomProducts())
        {
            // Only template products not yet placed and linked to defMain in any of the forms
            // IsOnProduct checks are placed.
            if (mCreateDefProductGUID.Contains(def.gUID) || !IsOnProduct(def, defMain))
            {
                continue;
            }
            RoomProductDto pro = PlaceRelative(def, defMain, newMain);
            if (pro != null)
            {
                // Recursion happens only after a successful placement, which marks the template as
                // used, so no template product is placed twice down the chain.
                newMain.addProToOnProductGUIDList(pro);
                // 上面的产品还可以再放产品
                createProductsOnTheMainProduct(def, pro);
            }
        }
    }

    /// <summary>
    /// 样板间主产品周围 distance（厘米）内的落地小饰品，按相对主产品的位置摆到新主产品周围；放不下的不放
    /// </summary>
    protected void createMainProAroundShiPin(RoomProductDto defMain, RoomProductDto newMain, float distance)
    {
        if (defMain == null || newMain == null)
        {
            return;
        }
        float ml, mw;
        // Main product size in millimetres, used for the small-item test and the distance test.
        ProductSize(defMain, out ml, out mw);
        foreach (RoomProductDto def in TemplateRoomProducts())
        {
            // Skips placed items, the main product itself, and anything hung, wall-mounted or
            // resting on another product.
            if (mCreateDefProductGUID.Contains(def.gUID) || def.gUID == defMain.gUID || !IsFloorProduct(def))
            {
                continue;
            }
            float l, w;
            ProductSize(def, out l, out w);
            // 饰品：饰品类别的产品，或占地不到主产品四分之一的小件
            bool isShiPin = DrawRoomScript.drawRoomScript.floorShiPinCategorys.Contains(def.categoryID.ToString());
            // Zero-sized items are skipped. Non-decor items must cover at most a quarter of the
            // main product's area. Example: main 2000x1800=3.6e6, item 900x900 gives
            // 810000*4=3.24e6, so it is kept.
            if (l * w <= 0 || (!isShiPin && l * w * 4 > ml * mw))
            {
                continue;
            }
            // Offset expressed in the template main product's own frame by undoing its angle.
            Vector2 local = Rotate(Position(def) - Position(defMain), -(float)defMain.angle);
            // Gap beyond the main product's half-extent (mm/20 gives half the size in
            // centimetres). Example: length 2000 gives half 100, so a local x of 130 gives dx 30.
            float dx = Mathf.Max(0, Mathf.Abs(local.x) - ml / 20f);
            float dy = Mathf.Max(0, Mathf.Abs(local.y) - mw / 20f);
            if (new Vector2(dx, dy).magnitude > distance)
            {
                continue;
            }
            // The whole group turns by the difference between the new and the template main angle.
            float rot = (float)(newMain.angle - defMain.angle);
            Vector2 p = Position(newMain) + Rotate(Position(def) - Position(defMain), rot);
            // Items that would leave the room or hit a floor product are dropped, not moved.
            if (CheckNewProductIsOverlap(p, (float)def.angle + rot, (int)l, (int)w))
            {
                continue;
            }
            createMainProDto(p, def, (float)def.angle + rot);
        }
    }

    /// <summary>
    /// 床品放到床上：与样板间床的相对位置不变
    /// </summary>
    protected void createChuangPin(RoomProductDto bedData, RoomProductDto defChuangPin)
    {
        if (bedData == null || defChuangPin == null || mCreateDefProductGUID.Contains(defChuangPin.gUID))
        {
            return;
        }
        RoomProductDto defBed = null;
        // Finds the template bed by looking up which template GUID produced bedData, by reference.
        foreach (KeyValuePair<string, RoomProductDto> kv in placedByDef)
        {
            if (kv.Value == bedData)
            {
                defBed = TemplateProduct(kv.Key);
                break;
            }
        }
        // If bedData was not placed by this builder, the bedding goes to the bed's centre at the
        // bed's angle.
        RoomProductDto pin = defBed != null ? PlaceRelative(defChuangPin, defBed, bedData) : createMainProDto(Position(bedData), defChuangPin, (float)bedData.angle);
        if (pin != null)
        {
            bedData.addProToOnProductGUIDList(pin);
        }
    }

    /// <summary>
    /// 造型墙或窗帘：贴在 wall 上，位于 addPoint、角度 angle
    /// </summary>
    protected RoomProductDto CreateZaoXingQiangOrChuangLianDto(Vector2 addPoint, RoomProductDto defPro, RoomWallDto wall, float angle)
    {
        // createMainProDto clears wallGUID, so the wall link is set afterwards.
        RoomProductDto pro = createMainProDto(addPoint, defPro, angle);
        if (pro != null && wall != null)
        {
            pro.wallGUID = wall.gUID;
        }
        return pro;
    }

    /// <summary>
    /// 墙面挂件（挂画等）：保持与最近的已布置产品的相对位置，再贴到当前房间最近的墙上
    /// </summary>
    protected void createWallPro()
    {
        foreach (RoomProductDto def in TemplateRoomProducts())
        {
            // Modelling walls and curtains are left to their own methods.
            if (mCreateDefProductGUID.Contains(def.gUID) || !def.checkOnTheWall() || def.checkIsModelingWall() || IsCurtain(def))
            {
                continue;
            }
            // Default target keeps the same offset from the room's area centre as in the template
            // room.
            Vector2 target = PolygonCenter(curRoomPoints) + (Position(def) - PolygonCenter(TemplateRoomPoints()));
            RoomProductDto anchorDef = null;
            float best = float.MaxValue;
            // The anchor is the nearest template floor product that has a placed copy.
            foreach (KeyValuePair<string, RoomProductDto> kv in placedByDef)
            {
                RoomProductDto a = TemplateProduct(kv.Key);
                if (a != null && IsFloorProduct(a) && Vector2.Distance(Position(a), Position(def)) < best)
                {
                    best = Vector2.Distance(Position(a), Position(def));
                    anchorDef = a;
                }
            }
            if (anchorDef != null)
            {
                RoomProductDto anchor = placedByDef[anchorDef.gUID];
                // The template offset to the anchor is turned by the anchor's change of angle.
                target = Position(anchor) + Rotate(Position(def) - Position(anchorDef), (float)(anchor.angle - anchorDef.angle));
            }
            RoomWallDto wall;
            Vector2 onWall;
            // Skipped when the current room has no wall data.
            if (!NearestWall(target, out wall, out onWall))
            {
                continue;
            }
            float l, w;
            ProductSize(def, out l, out w);
            // The start point is chosen as the far end of the wall so the direction is never zero.
            // The product moves in by half its depth: 40 mm gives 2 cm.
            Vector2 p = GetStartPointExtendPointInRoom(onWall, onWall == wall.MyBPV2() ? wall.MyEPV2() : wall.MyBPV2(), w / 20f);
            CreateZaoXingQiangOrChuangLianDto(p, def, wall, WallProductAngle(def, wall));
        }
    }

    /// <summary>
    /// 窗帘：样板间挂在窗上的窗帘，给当前房间的每扇窗挂一副，宽度为窗宽两侧各加 200 毫米
    /// </summary>
    protected void createChuangLianPro()
    {
        // Only the first curtain found, in template product order, is used for every window.
        RoomProductDto defCurtain = null;
        foreach (RoomProductDto def in TemplateRoomProducts())
        {
            if (IsCurtain(def))
            {
                defCurtain = def;
                break;
            }
        }
        if (defCurtain == null)
        {
            return;
        }
        float l, w;
        ProductSize(defCurtain, out l, out w);
        // Every undeleted window on every wall of the current room gets a copy.
        foreach (string guid in mAddRoomDto.WallGUIDList)
        {
            RoomWallDto wall = ShareMethods.GetWallDataByGUID(guid);
            if (wall == null || wall.WallWindowList == null)
            {
                continue;
            }
            foreach (RoomWallWindowDto win in wall.WallWindowList)
            {
                if (win == null || win.DeleteStatus == (int)YesOrNo.Yes)
                {
                    continue;
                }
                Vector2 bp = wall.MyBPV2(), ep = wall.MyEPV2();
                // Window centre, measured along the wall from the begin point.
                Vector2 center = Vector2.MoveTowards(bp, ep, OpeningDistance(wall, win));
                Vector2 p = GetStartPointExtendPointInRoom(center, center == bp ? ep : bp, w / 20f);
                RoomProductDto pro = CreateZaoXingQiangOrChuangLianDto(p, defCurtain, wall, WallProductAngle(defCurtain, wall));
                // Window width is the first field of its realSize; an empty size gives 0 and
                // leaves the curtain size unchanged.
                float winWidth = string.IsNullOrEmpty(win.realSize) ? 0 : mathD.StringToFloat(win.realSize.Split('_')[0]);
                string[] size = pro != null && !string.IsNullOrEmpty(pro.realSize) ? pro.realSize.Split('_') : null;
                // Only the first field changes. Example: a 1500 window gives 1900, and the other
                // two fields are kept.
                if (size != null && size.Length >= 3 && winWidth > 0)
                {
                    pro.realSize = (int)(winWidth + 400) + "_" + size[1] + "_" + size[2];
                }
            }
        }
        // 一副窗帘的样板可以挂多扇窗
        mCreateDefProductGUID.Add(defCurtain.gUID);
    }

    /// <summary>
    /// 吊顶、吊灯：相对房间中心的位置不变（放不进房间时放在中心）
    /// </summary>
    protected void createDiaoDingAndDiaoDeng()
    {
        Vector2 templateCenter = PolygonCenter(TemplateRoomPoints());
        Vector2 center = PolygonCenter(curRoomPoints);
        // Falls back to 280 when the house height is not positive; houseHeight is scaled by 100.
        float roomHeight = mAIHouseDto.houseHeight > 0 ? (float)mAIHouseDto.houseHeight * 100f : 280f;
        if (mAIRoomDto != null && mAIRoomDto.RoomHeight > 0)
        {
            // The template room's own height wins. Example: 2800 gives 280.
            roomHeight = mAIRoomDto.RoomHeight / 10f;
        }
        foreach (RoomProductDto def in TemplateRoomProducts())
        {
            // Items on the wall or resting on another product are handled elsewhere.
            if (mCreateDefProductGUID.Contains(def.gUID) || def.checkOnTheWall() || !string.IsNullOrEmpty(def.UpProductGUID))
            {
                continue;
            }
            // 挂在顶上的类别，或离地超过层高一半的产品
            if (!def.checkHangCeilling() && def.marginFloor < roomHeight / 2)
            {
                // Example: with height 280 the threshold is 140, so a product 150 above the floor
                // is placed even if it is not in a hanging category.
                continue;
            }
            Vector2 p = center + (Position(def) - templateCenter);
            // A position outside the current outline falls back to the centre.
            if (mathD.TriangleInPolygonOuterOther(curRoomPoints, p))
            {
                p = center;
            }
            createMainProDto(p, def, (float)def.angle);
        }
    }

    /// <summary>
    /// 地面、顶面材质用样板间房间的
    /// </summary>
    protected void createFloorAndCeilTex()
    {
        if (mAIRoomDto == null || mAddRoomDto == null)
        {
            return;
        }
        // IDs, URLs and colours are copied as they are.
        mAddRoomDto.floorTextureID = mAIRoomDto.floorTextureID;
        mAddRoomDto.floorTextureDownloadURL = mAIRoomDto.floorTextureDownloadURL;
        mAddRoomDto.floorTextureColor = mAIRoomDto.floorTextureColor;
        mAddRoomDto.floorCategoryID = mAIRoomDto.floorCategoryID;
        mAddRoomDto.ceilingTextureID = mAIRoomDto.ceilingTextureID;
        mAddRoomDto.ceilingTextureDownloadURL = mAIRoomDto.ceilingTextureDownloadURL;
        mAddRoomDto.ceilingTextureColor = mAIRoomDto.ceilingTextureColor;
        // Texture objects are cloned only when present, otherwise the current room keeps its own.
        if (mAIRoomDto.FloorTex != null)
        {
            mAddRoomDto.FloorTex = mAIRoomDto.FloorTex.Clone();
        }
        if (mAIRoomDto.CeilingTex != null)
        {
            mAddRoomDto.CeilingTex = mAIRoomDto.CeilingTex.Clone();
        }
        foreach (string id in new string[] { mAIRoomDto.floorTextureID, mAIRoomDto.ceilingTextureID })
        {
            // Empty and "0" texture IDs are not reported.
            if (!string.IsNullOrEmpty(id) && id != "0" && !mCreateProductIDs.Contains(id))
            {
                mCreateProductIDs.Add(id);
            }
        }
    }

    #endregion

    #region 样板间数据

    // 样板间房间里未删除的产品
    private List<RoomProductDto> TemplateRoomProducts()
    {
        List<RoomProductDto> list = new List<RoomProductDto>();
        foreach (RoomProductDto p in mAIHouseDto.RoomProductDtoList)
        {
            // Matches on exact room GUID and leaves out deleted products.
            if (p != null && p.DeleteStatus != (int)YesOrNo.Yes && p.RoomDtoGuid == mAIRoomGUID)
            {
                list.Add(p);
            }
        }
        return list;
    }

    /// <summary>
    /// Searches the whole template house, deleted products included.
    /// </summary>
    private RoomProductDto TemplateProduct(string guid)
    {
        foreach (RoomProductDto p in mAIHouseDto.RoomProductDtoList)
        {
            if (p != null && p.gUID == guid)
            {
                return p;
            }
        }
        return null;
    }

    private Vector2 TemplatePoint(string guid)
    {
        foreach (RoomPointDto p in mAIHouseDto.PointList)
        {
            if (p != null && p.gUID == guid)
            {
                return new Vector2((float)p.x, (float)p.y);
            }
        }
        // An unknown GUID gives the origin.
        return Vector2.zero;
    }

    private List<Vector2> TemplateRoomPoints()
    {
        List<Vector2> list = new List<Vector2>();
        if (mAIRoomDto != null)
        {
            // Outline in PointGUIDList order, which the centre formula and the side tests rely on.
            foreach (string guid in mAIRoomDto.PointGUIDList)
            {
                list.Add(TemplatePoint(guid));
            }
        }
        return list;
    }

    // 样板间中离产品最近的墙（起点、终点），用来求挂墙产品与墙的角度关系
    private bool NearestTemplateWall(Vector2 p, out Vector2 bp, out Vector2 ep)
    {
        bp = ep = Vector2.zero;
        float best = float.MaxValue;
        bool found = false;
        if (mAIRoomDto == null)
        {
            return false;
        }
        // Only undeleted walls of the template room count; on equal distances the first wall wins.
        foreach (RoomWallDto w in mAIHouseDto.WallList)
        {
            if (w == null || w.DeleteStatus == 1 || !mAIRoomDto.WallGUIDList.Contains(w.gUID))
            {
                continue;
            }
            Vector2 b = TemplatePoint(w.BeginPointGUID), e = TemplatePoint(w.EndPointGUID);
            float d = DistanceToSegment(p, b, e);
            if (d < best)
            {
                best = d;
                bp = b;
                ep = e;
                found = true;
            }
        }
        return found;
    }

    // 挂在样板间有窗的墙上、中心落在窗宽范围内的挂墙产品为窗帘
    private bool IsCurtain(RoomProductDto def)
    {
        if (!def.checkOnTheWall() || mAIRoomDto == null)
        {
            return false;
        }
        foreach (RoomWallDto w in mAIHouseDto.WallList)
        {
            if (w == null || w.DeleteStatus == 1 || !mAIRoomDto.WallGUIDList.Contains(w.gUID) || w.WallWindowList == null)
            {
                continue;
            }
            Vector2 b = TemplatePoint(w.BeginPointGUID), e = TemplatePoint(w.EndPointGUID);
            // Only walls within 50 units of the product centre are checked.
            if (DistanceToSegment(Position(def), b, e) > 50f)
            {
                continue;
            }
            // Position of the product along the wall, measured from the begin point.
            float t = Vector2.Dot(Position(def) - b, (e - b).normalized);
            foreach (RoomWallWindowDto win in w.WallWindowList)
            {
                if (win == null || win.DeleteStatus == 1 || string.IsNullOrEmpty(win.realSize))
                {
                    continue;
                }
                // Half the window width in centimetres. Example: a 1200 window centred at 200
                // covers 140 to 260.
                float half = mathD.StringToFloat(win.realSize.Split('_')[0]) / 20f;
                float c = OpeningDistance(w, win);
                if (t >= c - half && t <= c + half)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static bool IsOnProduct(RoomProductDto def, RoomProductDto main)
    {
        // Three link forms are accepted: the child's UpProductGUID, the main product's list, or
        // its comma-separated GUID string.
        if (!string.IsNullOrEmpty(def.UpProductGUID) && def.UpProductGUID == main.gUID)
        {
            return true;
        }
        if (main.OnProductGUIDList != null && main.OnProductGUIDList.Contains(def.gUID))
        {
            return true;
        }
        return !string.IsNullOrEmpty(main.OnProductsGUID) && Array.IndexOf(main.OnProductsGUID.Split(','), def.gUID) >= 0;
    }

    #endregion

    #region 几何

    // 保持与锚点产品的相对位置与角度
    private RoomProductDto PlaceRelative(RoomProductDto def, RoomProductDto defAnchor, RoomProductDto newAnchor)
    {
        // Keeps both the offset and the relative angle to the anchor.
        float rot = (float)(newAnchor.angle - defAnchor.angle);
        Vector2 p = Position(newAnchor) + Rotate(Position(def) - Position(defAnchor), rot);
        return createMainProDto(p, def, (float)def.angle + rot);
    }

    // 挂墙产品的角度：保持样板间中产品与墙的夹角；两边墙的室内一侧不同时转 180
    private float WallProductAngle(RoomProductDto def, RoomWallDto wall)
    {
        Vector2 bp = wall.MyBPV2(), ep = wall.MyEPV2();
        float newWallAngle = mathD.anglefromLine(bp, ep);
        Vector2 tb, te;
        if (!NearestTemplateWall(Position(def), out tb, out te))
        {
            // Without a template wall, the angle follows the new wall, turned 180 when isclockwise
            // is set.
            return newWallAngle + (isclockwise ? 180 : 0);
        }
        // The product's angle relative to its template wall is carried over to the new wall.
        float delta = (float)def.angle - mathD.anglefromLine(tb, te);
        bool templateLeft = LeftIsInside(TemplateRoomPoints(), tb, te);
        bool newLeft = LeftIsInside(curRoomPoints, bp, ep);
        // Example: template wall 0 and product 90 give delta 90; on a new wall at 180 with the
        // inside on the same side the result is 270, and 90 if the sides differ.
        return newWallAngle + delta + (templateLeft != newLeft ? 180 : 0);
    }

    private static bool LeftIsInside(List<Vector2> polygon, Vector2 b, Vector2 e)
    {
        Vector2 d = (e - b).normalized;
        // Probes 5 units to the left of the wall's midpoint.
        Vector2 mid = (b + e) / 2 + new Vector2(-d.y, d.x) * 5f;
        return !mathD.TriangleInPolygonOuterOther(polygon, mid);
    }

    // 当前房间中离点最近的墙及点在墙上的垂足
    private bool NearestWall(Vector2 p, out RoomWallDto wall, out Vector2 onWall)
    {
        wall = null;
        onWall = p;
        float best = float.MaxValue;
        foreach (string guid in mAddRoomDto.WallGUIDList)
        {
            RoomWallDto w = ShareMethods.GetWallDataByGUID(guid);
            if (w == null)
            {
                continue;
            }
            Vector2 b = w.MyBPV2(), e = w.MyEPV2();
            float d = DistanceToSegment(p, b, e);
            if (d < best)
            {
                best = d;
                wall = w;
                float len = Vector2.Distance(b, e);
                // The foot is clamped to the segment, so a point past an end maps to that end; a
                // zero-length wall gives its begin point.
                float t = len > 0 ? Mathf.Clamp(Vector2.Dot(p - b, (e - b) / len), 0, len) : 0;
                onWall = Vector2.MoveTowards(b, e, t);
            }
        }
        return wall != null;
    }

    private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        // Clamping t gives the nearest end when the projection falls outside the segment; a
        // zero-length segment measures to a.
        float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
        return Vector2.Distance(p, a + ab * t);
    }

    // 平面中心（面积加权）
    private static Vector2 PolygonCenter(List<Vector2> pts)
    {
        if (pts == null || pts.Count == 0)
        {
            return Vector2.zero;
        }
        double a = 0, cx = 0, cy = 0;
        // Shoelace sums: a is twice the signed area, and dividing by 3a makes the result
        // independent of winding direction.
        for (int i = 0; i < pts.Count; i++)
        {
            Vector2 p = pts[i], q = pts[(i + 1) % pts.Count];
            double cross = (double)p.x * q.y - (double)q.x * p.y;
            a += cross;
            cx += (p.x + q.x) * cross;
            cy += (p.y + q.y) * cross;
        }
        // Degenerate or collinear outlines fall back to the plain average of the points.
        if (Math.Abs(a) < 1e-6)
        {
            Vector2 sum = Vector2.zero;
            foreach (Vector2 p in pts)
            {
                sum += p;
            }
            return sum / pts.Count;
        }
        // Example: the square (0,0),(100,0),(100,100),(0,100) gives a=20000 and cx=3,000,000, so
        // the centre is (50,50).
        return new Vector2((float)(cx / (3 * a)), (float)(cy / (3 * a)));
    }

    private static Vector2 Rotate(Vector2 v, float degree)
    {
        // A positive angle turns counter-clockwise.
        float r = degree * Mathf.Deg2Rad;
        float c = Mathf.Cos(r), s = Mathf.Sin(r);
        return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
    }

    private static Vector2 Position(RoomProductDto pro)
    {
        if (pro == null || string.IsNullOrEmpty(pro.coordinate))
        {
            return Vector2.zero;
        }
        string[] arr = pro.coordinate.Split('_');
        // A missing or malformed coordinate gives the origin.
        return arr.Length >= 2 ? new Vector2(mathD.StringToFloat(arr[0]), mathD.StringToFloat(arr[1])) : Vector2.zero;
    }

    // 产品的长、宽（毫米）
    private static void ProductSize(RoomProductDto pro, out float length, out float width)
    {
        length = width = 0;
        if (pro == null || string.IsNullOrEmpty(pro.realSize))
        {
            return;
        }
        string[] arr = pro.realSize.Split('_');
        // The first two realSize fields are length and width; anything missing leaves both at 0.
        if (arr.Length >= 2)
        {
            length = mathD.StringToFloat(arr[0]);
            width = mathD.StringToFloat(arr[1]);
        }
    }

    // 旋转后的占地矩形四角（长宽为厘米）
    private static List<Vector2> Footprint(Vector2 center, float angle, float length, float width)
    {
        List<Vector2> pts = new List<Vector2>();
        // Negative sizes are clamped to 0, which gives a degenerate rectangle.
        Vector2 hx = Rotate(new Vector2(Mathf.Max(length, 0) / 2, 0), angle);
        Vector2 hy = Rotate(new Vector2(0, Mathf.Max(width, 0) / 2), angle);
        pts.Add(center - hx - hy);
        pts.Add(center + hx - hy);
        pts.Add(center + hx + hy);
        pts.Add(center - hx + hy);
        return pts;
    }

    // 两个凸四边形是否相交（分离轴）
    private static bool RectsOverlap(List<Vector2> a, List<Vector2> b)
    {
        // Separating axis test over the edge normals of both shapes; it is exact for convex shapes
        // such as these rectangles.
        foreach (List<Vector2> poly in new List<Vector2>[] { a, b })
        {
            for (int i = 0; i < poly.Count; i++)
            {
                Vector2 edge = poly[(i + 1) % poly.Count] - poly[i];
                Vector2 axis = new Vector2(-edge.y, edge.x);
                // Zero-length edges from degenerate footprints give no axis and are skipped.
                if (axis.sqrMagnitude == 0)
                {
                    continue;
                }
                float aMin, aMax, bMin, bMax;
                Project(a, axis, out aMin, out aMax);
                Project(b, axis, out bMin, out bMax);
                // Touching edges count as no overlap, which lets products sit flush.
                if (aMax <= bMin || bMax <= aMin)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private static void Project(List<Vector2> poly, Vector2 axis, out float min, out float max)
    {
        // Needs at least one point; the footprints always have four.
        min = max = Vector2.Dot(poly[0], axis);
        foreach (Vector2 p in poly)
        {
            float d = Vector2.Dot(p, axis);
            min = Mathf.Min(min, d);
            max = Mathf.Max(max, d);
        }
    }

    // 落地摆放的产品：不挂墙、不吊顶、不放在其它产品上
    private static bool IsFloorProduct(RoomProductDto pro)
    {
        // Hung, wall-mounted, modelling-wall and stacked products are excluded.
        return !pro.checkOnTheWall() && !pro.checkHangCeilling() && !pro.checkIsModelingWall() && string.IsNullOrEmpty(pro.UpProductGUID);
    }

    private Products FindProduct(string productID)
    {
        // A linear search by ID; null when the list or the ID is missing or nothing matches.
        if (mAllProducts == null || string.IsNullOrEmpty(productID))
        {
            return null;
        }
        foreach (Products p in mAllProducts)
        {
            if (p != null && p.ID == productID)
            {
                return p;
            }
        }
        return null;
    }

    #endregion
}
