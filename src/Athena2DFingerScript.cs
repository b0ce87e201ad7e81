/*
 * Lets the user drag an existing wall of a 2D house plan sideways and then writes the result into
 * the shared layout. MarkCurrentWall runs first: it finds the wall behind the touched object,
 * caches its two points and their neighbouring walls, builds the wall's line equation and records
 * where the drag began. Intersect is called with each new cursor position. It slides a line
 * parallel to the wall through the cursor, intersects that line with neighbouring walls to get a
 * new start and end, and stores them in DragStartPoint and DragEndPoint. EndDragWall then calls
 * renderWall, which moves, splits or reconnects points and walls through dragTestingPointAndWall
 * before the cached wall and points are cleared. All of these steps share this instance's fields
 * and the Walls and Points lists of DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution,
 * so the order Mark, Intersect, EndDragWall matters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Athena2DFingerScript : MonoBehaviour
{
    /// <summary>
    /// Static handle to the instance, assigned in Start, so other scripts can reach the drag logic
    /// without a reference; if more than one instance exists, the last one whose Start runs wins.
    /// </summary>
    public static Athena2DFingerScript athena2DFingerScript;

    AthenaPoint startPoint;

    AthenaPoint endPoint;

    /// <summary>
    /// Unit normal of the dragged wall's line, built in MarkCurrentWall; together with d it
    /// describes the wall as N·p + d = 0, and Intersect shifts that line through the cursor.
    /// </summary>
    Vector2 VectorN = Vector2.zero;

    /// <summary>
    /// Proposed new start position of the dragged wall, written by Intersect or
    /// setDragStartAndEndPoint and applied to the model by dragTestingPointAndWall when the drag
    /// ends.
    /// </summary>
    Vector2 DragStartPoint = Vector2.zero;

    /// <summary>
    /// Proposed new end position, paired with DragStartPoint; Intersect may fill it from the
    /// partner-wall intersection or from getNewEndPoint.
    /// </summary>
    Vector2 DragEndPoint = Vector2.zero;

    /// <summary>
    /// Ground position under the pointer when the drag began, in the local space of
    /// GlobalObject.lines; an isolated wall is translated by the cursor's offset from this point.
    /// </summary>
    public Vector2 beginDragUIPoint = Vector2.zero;

    /// <summary>
    /// Wall being dragged; null means no drag is active, and Intersect, renderWall and
    /// dragTestingPointAndWall return early in that case.
    /// </summary>
    AthenaWall _thisWall;

    /// <summary>
    /// Walls ending at the dragged wall's start point plus walls starting at its end point,
    /// collected fresh in MarkCurrentWall on each drag start.
    /// </summary>
    List<AthenaWall> _thisLinkWallGUID;

    AthenaPoint _thisStartPoint;

    AthenaPoint _thisEndPoint;

    /// <summary>
    /// Constant term of the wall line N·p + d = 0, equal to minus the dot product of the start
    /// point with VectorN.
    /// </summary>
    float d;

    /// <summary>
    /// New start position (or new end, when Intersect works from the end point) from the latest
    /// intersection; kept in fields because GetCrossPoint writes them through out parameters inside
    /// loops.
    /// </summary>
    float x, y;

    /// <summary>
    /// Second endpoint computed by Intersect; seeded with the end point's X and Z in
    /// MarkCurrentWall and then replaced by an intersection, a translation or getNewEndPoint.
    /// </summary>
    float otherX, otherY;

    /// <summary>
    /// Copy of the latest crossing written on every successful intersection, even when that
    /// candidate is later rejected.
    /// </summary>
    float CrossX, CrossY;

    /// <summary>
    /// Walls split by DORBERIX.FromPointToDo.GetWallsByPoint at the start point; these four lists
    /// and the two point lists below are emptied by ClearRelatedWallsAndPoint before each refill.
    /// </summary>
    List<AthenaWall> _thisStartPointStartWall;

    List<AthenaWall> _thisStartPointEndWall;

    List<AthenaWall> _thisEndPointStartWall;

    List<AthenaWall> _thisEndPointEndWall;

    /// <summary>
    /// Far endpoints of the start point's neighbour walls, filled by reference in MarkCurrentWall.
    /// </summary>
    List<AthenaPoint> _StartPointWallOtherPoint;

    List<AthenaPoint> _EndPointWallOtherPoint;

    AthenaWall tempFuseWall;

    /// <summary>
    /// Length between the new start and the new other endpoint from the latest partner-wall
    /// intersection.
    /// </summary>
    float wallAndOtherWallDis;

    /// <summary>
    /// Reset to false in MarkCurrentWall; while it is true, the candidate loops in Intersect stop
    /// at their first crossing.
    /// </summary>
    bool pointTOPoint0;

    /// <summary>
    /// Angle tolerance in degrees: an angle a counts as nearly straight when a % 180 &lt;= 5 or 180
    /// - a % 180 &lt;= 5, so 3, 177 and 183 pass and 90 does not.
    /// </summary>
    float minAngle = 5f;
    // Use this for initialization
    void Start()
    {
        // Registers this instance as the static handle; other scripts must not use
        // athena2DFingerScript before this Start has run.
        athena2DFingerScript = this;
    }

    /// <summary>
    /// Overrides the proposed positions directly, bypassing Intersect; dragTestingPointAndWall then
    /// applies whatever values are stored here.
    /// </summary>
    public void setDragStartAndEndPoint(Vector2 sp, Vector2 ep)
    {
        DragStartPoint = sp;
        DragEndPoint = ep;
    }

    public void MarkCurrentWall(GameObject currentObj)
    {
        // Resets the selection first, so a failed lookup below leaves _thisWall null and later
        // Intersect calls do nothing.
        _thisWall = null;
        _thisLinkWallGUID = new List<AthenaWall>();
        if (_thisLinkWallGUID != null)
        {
            _thisLinkWallGUID.Clear();
        }
        // Picks the first layout wall whose GUID appears anywhere in the touched object's name;
        // the match is by substring, not equality.
        foreach (AthenaWall _wall in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls)
        {
            if (currentObj.name.Contains(_wall.GUID))
            {
                _thisWall = _wall;
                break;
            }
        }
        // No matching wall means no drag; the cached points and lists keep their previous values.
        if (_thisWall == null)
        {
            return;
        }
        _thisStartPoint = _thisWall.StartingPointData;
        _thisEndPoint = _thisWall.EndingPointData;

        // Until Intersect runs, the proposed positions equal the current ones, so ending the drag
        // straight away keeps the wall in place.
        DragStartPoint = _thisStartPoint.toVector2();
        DragEndPoint = _thisEndPoint.toVector2();

        //默认添加向量关系连接
        if (_thisStartPoint.endPointWall != null)
        {
            // Walls ending at the start and walls starting at the end are the ones chained head to
            // tail with the dragged wall.
            _thisLinkWallGUID.AddRange(_thisStartPoint.endPointWall);
        }
        if (_thisEndPoint.startPointWall != null)
        {
            _thisLinkWallGUID.AddRange(_thisEndPoint.startPointWall);
        }

        // Empties the cached lists so the ref-filled point lists below start empty rather than
        // holding the previous drag's points.
        ClearRelatedWallsAndPoint();

        // Each endpoint's start and end wall lists are derived from the layout's full wall list
        // here, so Intersect later reads the layout as it stood when the drag began.
        _thisStartPoint.setStartPointWall(DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls);
        _thisStartPoint.setEndPointWall(DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls);
        _thisEndPoint.setStartPointWall(DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls);
        _thisEndPoint.setEndPointWall(DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls);

        // Gets the walls at each endpoint, with the dragged wall passed in, as two out lists per
        // endpoint.
        DORBERIX.FromPointToDo.GetWallsByPoint(_thisStartPoint, _thisWall, out _thisStartPointStartWall, out _thisStartPointEndWall);
        DORBERIX.FromPointToDo.GetWallsByPoint(_thisEndPoint, _thisWall, out _thisEndPointStartWall, out _thisEndPointEndWall);

        DORBERIX.FromWallAndRoomToDo.GetWallsOtherPoints(_thisStartPointStartWall, _thisStartPointEndWall, ref _StartPointWallOtherPoint);
        DORBERIX.FromWallAndRoomToDo.GetWallsOtherPoints(_thisEndPointStartWall, _thisEndPointEndWall, ref _EndPointWallOtherPoint);

        //算出直线起点、终点差
        VectorN = new Vector2(_thisStartPoint.toVector2().y - _thisEndPoint.toVector2().y, _thisEndPoint.toVector2().x - _thisStartPoint.toVector2().x);
        //单位化
        VectorN.Normalize();
        //计算常量C
        d = -(_thisStartPoint.toVector2().x * VectorN.x) - (_thisStartPoint.toVector2().y * VectorN.y);



        //计算另外一个点。
        otherX = _thisEndPoint.X;
        // Before this point the code builds VectorN = (sy - ey, ex - sx), which is perpendicular
        // to the wall, and d = -(s·N). Example: start (0,0) and end (4,0) give N = (0,4),
        // normalised to (0,1), and d = 0, so the wall is the line y = 0. otherX and otherY use the
        // end point's X and Z, so the plan's 2D y axis is the world Z axis.
        otherY = _thisEndPoint.Z;

        // A new drag starts with the early-exit flag cleared.
        pointTOPoint0 = false;

        Vector3 groundHitPos = new Vector3();
        // Casts from the UI camera through the current mouse position to find where the drag began
        // on the scene geometry.
        Ray rayF = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfoF;
        if (Physics.Raycast(rayF, out hitInfoF))
        {
            // Converts the hit into the local space of GlobalObject.lines and moves the
            // follow-mouse marker to the hit point in world space.
            groundHitPos = GlobalObject.lines.transform.InverseTransformPoint(hitInfoF.point);
            DrawRoomScript.drawRoomScript.followMouseGObj.transform.position = hitInfoF.point;
        }

        // Keeps the local x and y of the hit; with no hit, groundHitPos stays zero, so the drag
        // origin becomes (0,0).
        beginDragUIPoint = new Vector2(groundHitPos.x, groundHitPos.y);
    }

    /// <summary>
    /// 根据差值方程移动点
    /// </summary>
    public void Intersect(float X, float Y, out Vector2 _returnStartV2, out Vector2 _returnEndV2)
    {
        // Moves the dragged wall so that it stays parallel to itself and passes through the cursor
        // (X, Y), which must be in the same space as beginDragUIPoint. It then finds where the
        // neighbouring walls meet that shifted line, and both outputs stay Vector2.zero when no
        // result is found. c2 is the signed distance of the cursor from the wall line, and c1 = d
        // - c2 gives the shifted line N·p + c1 = 0, that is N·p = N·cursor. Example: for wall y =
        // 0 (N = (0,1), d = 0) and cursor (2,3), c2 = 3 and c1 = -3, giving the line y = 3.
        _returnStartV2 = Vector2.zero;
        _returnEndV2 = Vector2.zero;
        bool returnSv = true;
        if (_thisWall == null || _thisStartPoint == null || _thisEndPoint == null)
        {
            return;
        }
        Vector2 vector2 = new Vector2(X, Y);
        bool invertDirection = true; //是否反向求交点
        VectorN.Normalize();
        float c2 = vector2.x * VectorN.x + vector2.y * VectorN.y + d;

        float c1 = d - c2;//至此，两直线方程确定完毕，求交点。         

        Vector2 _returnCrossV2 = Vector2.zero;
        //求出交点后，确定起始点，此时若他的终点只有一条线相连。就按比例缩放墙
        //求出交点后，确定起始点，此时若他的终点只有一条线相连。就按比例缩放墙
        if (_thisStartPoint.getRelationWalls().Count == 1 && _thisEndPoint.getRelationWalls().Count == 1)
        {
            //复制原来墙体方向。
            float defX = beginDragUIPoint.x - X;
            // Case with no junctions at either end (each endpoint has exactly one wall): the whole
            // wall is translated by the cursor's offset from the drag origin. Example: origin
            // (10,10) and cursor (12,13) give def (-2,-3), so start (0,0) moves to (2,3) and end
            // (4,0) moves to (6,3).
            float defY = beginDragUIPoint.y - Y;
            x = _thisStartPoint.toVector2().x - defX;
            y = _thisStartPoint.toVector2().y - defY;

            otherX = _thisEndPoint.toVector2().x - defX;
            otherY = _thisEndPoint.toVector2().y - defY;
            // (1,1) is only a non-zero marker so the final block applies the translation; its
            // value is never read as a point.
            _returnCrossV2 = new Vector2(1, 1);
        }
        else
        {
            // Junction case: the new endpoints come from intersecting the shifted line with the
            // walls attached at the start point.
            float distance = 0;

            // Removes the dragged wall from the list obtained from the start point's
            // startPointWall, so it is not treated as its own neighbour. The loop breaks right
            // after Remove because changing a List during foreach makes the next iteration throw.
            List<AthenaWall> _sPointRelationWallCache = _thisStartPoint.startPointWall;
            foreach (AthenaWall _w in _sPointRelationWallCache)
            {
                if (_w != null && _w.GUID.Equals(_thisWall.GUID))
                {
                    _sPointRelationWallCache.Remove(_w);
                    break;
                }
            }
            // The same removal for the list obtained from the start point's endPointWall, with the
            // same break-after-Remove rule.
            List<AthenaWall> _ePointRelationWallCache = _thisStartPoint.endPointWall;
            foreach (AthenaWall _w in _ePointRelationWallCache)
            {
                if (_w != null && _w.GUID.Equals(_thisWall.GUID))
                {
                    _ePointRelationWallCache.Remove(_w);
                    break;
                }
            }
            
            // Each neighbour gets otherWallAngle, an angle measured against the dragged wall's end
            // point. Walls whose start is the junction use (start, end, thisEnd), and walls whose
            // end is the junction use (end, start, thisEnd), so both are measured from the same
            // vertex. Neighbours without both points are left out.
            List<AthenaWall> _tempWalls = new List<AthenaWall>();
            foreach (AthenaWall _w in _sPointRelationWallCache)
            {
                if (_w != null && _w.StartingPointData != null && _w.EndingPointData != null)
                {
                    _w.otherWallAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), _thisEndPoint.toVector2());
                    _tempWalls.Add(_w);
                }
            }
            foreach (AthenaWall _w in _ePointRelationWallCache)
            {
                if (_w != null && _w.StartingPointData != null && _w.EndingPointData != null)
                {
                    _w.otherWallAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_w.EndingPointData.toVector2(), _w.StartingPointData.toVector2(), _thisEndPoint.toVector2());
                    _tempWalls.Add(_w);
                }
            }
            // Candidates are tried in ascending angle order; with fewer than two, the list is used
            // as is.
            List<AthenaWall> _loopWalls = null;
            if (_tempWalls.Count > 1)
            {
                _loopWalls = _tempWalls.OrderBy(p => p.otherWallAngle).ToList();
            }
            else
            {
                _loopWalls = _tempWalls;
            }
            if (_loopWalls.Count > 0)
            {
                foreach (AthenaWall _tempWall in _loopWalls)
                {
                    bool needContinue = true;
                    AthenaPoint _fromPoint = null;
                    AthenaPoint _toPoint = null;

                    // A candidate touching the start point makes the start the moving corner
                    // (_toPoint) and the end the far corner, with needContinue true. Any other
                    // candidate reverses the roles.
                    if (_tempWall.StartingPoint == _thisStartPoint.GUID || _tempWall.EndingPoint == _thisStartPoint.GUID)
                    {
                        _fromPoint = _thisEndPoint;
                        _toPoint = _thisStartPoint;
                        needContinue = true;
                    }
                    else
                    {
                        _fromPoint = _thisStartPoint;
                        _toPoint = _thisEndPoint;
                        needContinue = false;
                    }
                    
                    //添加角度检测        避免章鱼脚
                    if ((_tempWall.otherWallAngle % 180 <= minAngle || 180 - _tempWall.otherWallAngle % 180 <= minAngle))
                    {
                        // Reached only for a candidate within minAngle of being parallel to the
                        // dragged wall, for example angle 178, where 180 - 178 = 2 <= 5. The
                        // candidate is skipped only when its own list has another wall to try, so
                        // a lone near-parallel neighbour is still intersected.
                        if (needContinue && _sPointRelationWallCache.Count > 1)
                        {
                            continue;
                        }
                        else if (!needContinue && _ePointRelationWallCache.Count > 1)
                        {
                            continue;
                        }
                    }

                    // The candidate's line as a normal and a constant, passed as the second line
                    // to the eight-argument GetCrossPoint. The arguments are c1 (the shifted
                    // line), d (the original constant, used only for comparison) and _toPoint as
                    // the coordinate fallback.
                    Vector2 _tempN; float _tempC1;
                    GetLineABC(_tempWall.StartingPointData.toVector2(), _tempWall.EndingPointData.toVector2(), out _tempN, out _tempC1);
                    if (GetCrossPoint(VectorN, _tempN, c1, d, _tempC1, out x, out y, _toPoint))
                    {

                        CrossX = x;
                        CrossY = y;
                        // A crossing sets x and y; if the early-exit flag is already set, the loop
                        // stops with this crossing unused.
                        if (pointTOPoint0)
                        {
                            break;
                        }
                        if (Vector2.Distance(new Vector2(x, y), _fromPoint.toVector2()) < distance)
                        {
                            if (!pointTOPoint0)
                            {
                                pointTOPoint0 = true;
                            }
                            else
                            {
                                pointTOPoint0 = false;
                            }
                            break;
                        }

                        // From here on the crossing is the new position of _toPoint, and the
                        // non-zero value makes the final block commit it.
                        _returnCrossV2 = new Vector2(x, y);


                        #region 去除墙体的重合感应，原本思路，后期放弃
                        // roomDto is read by the room search below only after this call with the
                        // dragged and candidate walls.
                        DORBERIX.FromWallAndRoomToDo.GetTheRoomFromWall(_thisWall, _tempWall);//墙体面积重合感应

                        AthenaWall _temp2Wall = null;
                        // Partner search, first try: when the far corner joins exactly two walls,
                        // take the one that is not the dragged wall and shares the dragged wall's
                        // ending point.
                        if (_fromPoint.getRelationWalls().Count == 2)
                        {
                            foreach (AthenaWall _w in _fromPoint.getRelationWalls())
                            {
                                if (_w == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_w.GUID == _thisWall.GUID)
                                    {
                                        continue;
                                    }
                                    else if (_thisWall.EndingPoint == _w.StartingPoint || _thisWall.EndingPoint == _w.EndingPoint)
                                    {
                                        _temp2Wall = _w;
                                        break;
                                    }
                                }
                            }
                        }
                        // Second try: among the walls of roomDto, other than the dragged and
                        // candidate walls, take one attached to the far corner whose far end is
                        // neither nearly straight in line with _toPoint (minAngle test) nor
                        // exactly in line (ThreePointInLine).
                        if (DORBERIX.FromWallAndRoomToDo.roomDto != null && _temp2Wall == null)
                        {
                            foreach (string _w in DORBERIX.FromWallAndRoomToDo.roomDto.WallGUIDList)
                            {
                                if (_thisWall.GUID == _w)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_tempWall.GUID == _w)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        AthenaWall _temp4Wall = AthenaWall.GetAthenaWallByGUID(_w);

                                        // The far end of a room wall is the endpoint other than
                                        // _fromPoint, so the start-matching and end-matching
                                        // branches differ only in which endpoint they read.
                                        if (_fromPoint.GUID == _temp4Wall.StartingPoint)
                                        {
                                            float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_fromPoint.toVector2(), _temp4Wall.EndingPointData.toVector2(), _toPoint.toVector2());
                                            if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                            {
                                                continue;
                                            }

                                            if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_fromPoint.toVector2(), _temp4Wall.EndingPointData.toVector2(), _toPoint.toVector2()))
                                            {
                                                _temp2Wall = _temp4Wall;
                                                break;
                                            }
                                        }
                                        else if (_fromPoint.GUID == _temp4Wall.EndingPoint)
                                        {
                                            float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_fromPoint.toVector2(), _temp4Wall.StartingPointData.toVector2(), _toPoint.toVector2());
                                            if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                            {
                                                continue;
                                            }

                                            if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_fromPoint.toVector2(), _temp4Wall.StartingPointData.toVector2(), _toPoint.toVector2()))
                                            {
                                                _temp2Wall = _temp4Wall;
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // Third try: the same tests over every wall in the layout. The
                        // ending-point branch also requires a starting point before it uses that
                        // point.
                        if (_temp2Wall == null)
                        {
                            foreach (AthenaWall _w in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls)
                            {
                                if (_thisWall.GUID == _w.GUID)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_tempWall.GUID == _w.GUID)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (_fromPoint.GUID == _w.StartingPoint)
                                        {
                                            float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_fromPoint.toVector2(), _w.EndingPointData.toVector2(), _toPoint.toVector2());
                                            if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                            {
                                                continue;
                                            }

                                            if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_fromPoint.toVector2(), _w.EndingPointData.toVector2(), _toPoint.toVector2()))
                                            {
                                                _temp2Wall = _w;
                                                break;
                                            }
                                        }
                                        else if (_fromPoint.GUID == _w.EndingPoint && _w.StartingPointData != null)
                                        {
                                            float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_fromPoint.toVector2(), _w.StartingPointData.toVector2(), _toPoint.toVector2());
                                            if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                            {
                                                continue;
                                            }

                                            if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_fromPoint.toVector2(), _w.StartingPointData.toVector2(), _toPoint.toVector2()))
                                            {
                                                _temp2Wall = _w;
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        #endregion

                        // With a usable partner, the shifted line is intersected with it, and the
                        // result becomes the far endpoint (otherX, otherY); the partner's start
                        // point is the coordinate fallback.
                        if (_temp2Wall != null && _temp2Wall.StartingPointData != null && _temp2Wall.EndingPointData != null)
                        {
                            Vector2 _tempN2; float _tempC2;
                            GetLineABC(_temp2Wall.StartingPointData.toVector2(), _temp2Wall.EndingPointData.toVector2(), out _tempN2, out _tempC2);
                            if (GetCrossPoint(VectorN, _tempN2, c1, d, _tempC2, out otherX, out otherY, _temp2Wall.StartingPointData))
                            {
                                if (pointTOPoint0)
                                {
                                    break;
                                }

                                if (_fromPoint == _temp2Wall.StartingPointData)
                                {
                                    if (Vector2.Distance(new Vector2(otherX, otherY), _temp2Wall.EndingPointData.toVector2()) < distance)
                                    {
                                        if (!pointTOPoint0)
                                        {
                                            pointTOPoint0 = true;
                                        }
                                        else
                                        {
                                            pointTOPoint0 = false;
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    if (Vector2.Distance(new Vector2(otherX, otherY), _temp2Wall.StartingPointData.toVector2()) < distance)
                                    {
                                        if (!pointTOPoint0)
                                        {
                                            pointTOPoint0 = true;
                                        }
                                        else
                                        {
                                            pointTOPoint0 = false;
                                        }
                                        break;
                                    }
                                }

                                // Records the length of the proposed wall between the two new
                                // endpoints.
                                wallAndOtherWallDis = Vector2.Distance(_returnCrossV2, new Vector2(otherX, otherY));
                            }

                            // If the partner runs nearly straight on from the dragged wall, its
                            // crossing is replaced: getNewEndPoint, given _thisWall and the new
                            // start (x, y), supplies the far endpoint instead.
                            if (_fromPoint.GUID == _temp2Wall.StartingPoint)
                            {
                                float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_fromPoint.toVector2(), _temp2Wall.EndingPointData.toVector2(), _toPoint.toVector2());
                                if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                {
                                    Vector2 _tempV2 = new Vector2();
                                    DORBERIX.FromPointToDo.getNewEndPoint(out _tempV2, _thisWall, new Vector2(x, y));

                                    otherX = _tempV2.x;
                                    otherY = _tempV2.y;
                                }
                            }
                            else if (_fromPoint.GUID == _temp2Wall.EndingPoint)
                            {
                                float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_fromPoint.toVector2(), _temp2Wall.StartingPointData.toVector2(), _toPoint.toVector2());
                                if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                {
                                    Vector2 _tempV2 = new Vector2();
                                    DORBERIX.FromPointToDo.getNewEndPoint(out _tempV2, _thisWall, new Vector2(x, y));

                                    otherX = _tempV2.x;
                                    otherY = _tempV2.y;
                                }
                            }
                            // has3PointInLine starts true and turns false only when another wall
                            // at the start point meets the new segment at a spot within 0.01 of
                            // all four endpoints, which means both segments have shrunk to
                            // practically one point. If it stays true the loop ends and accepts
                            // this candidate; if not, the next candidate in angle order is tried.
                            bool has3PointInLine = true;

                            // The side where the start point moves checks the count of the start
                            // wall list that had the dragged wall removed. The other side checks
                            // the start point's endPointWall.
                            if (needContinue)
                            {
                                if (_sPointRelationWallCache.Count > 1)
                                {
                                    List<AthenaWall> _tempStartRelationWalls = _thisStartPoint.getRelationWalls();
                                    foreach (AthenaWall _rw in _tempStartRelationWalls)
                                    {
                                        if (_rw == null)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_rw.GUID == _thisWall.GUID)
                                            {
                                                continue;
                                            }
                                            if (_rw.GUID == _temp2Wall.GUID)
                                            {
                                                continue;
                                            }
                                            Vector2 _st = new Vector2(x, y);
                                            Vector2 _et = new Vector2(otherX, otherY);
                                            Vector2 _st1 = _rw.StartingPointData.toVector2();
                                            Vector2 _et1 = _rw.EndingPointData.toVector2();
                                            Vector2 _tempV2 = Vector2.zero;
                                            // Both segments must intersect, and the intersection
                                            // must lie within 0.01 of each of their four
                                            // endpoints, for the result to count as collapsed.
                                            if (DrawRoomScript.drawRoomScript.shareMathD.GetTwoLineIntersectionPoint(_st, _et, _st1, _et1, out _tempV2) && Vector2.Distance(_st, _tempV2) < 0.01f && Vector2.Distance(_et, _tempV2) < 0.01f && Vector2.Distance(_st1, _tempV2) < 0.01f && Vector2.Distance(_et1, _tempV2) < 0.01f)
                                            {
                                                has3PointInLine = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (has3PointInLine)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (_thisStartPoint.endPointWall.Count > 1)
                                {
                                    List<AthenaWall> _tempStartRelationWalls = _thisStartPoint.getRelationWalls();
                                    foreach (AthenaWall _rw in _tempStartRelationWalls)
                                    {
                                        if (_rw == null)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            if (_rw.GUID == _thisWall.GUID)
                                            {
                                                continue;
                                            }
                                            if (_rw.GUID == _temp2Wall.GUID)
                                            {
                                                continue;
                                            }
                                            Vector2 _st = new Vector2(x, y);
                                            Vector2 _et = new Vector2(otherX, otherY);
                                            Vector2 _st1 = _rw.StartingPointData.toVector2();
                                            Vector2 _et1 = _rw.EndingPointData.toVector2();
                                            Vector2 _tempV2 = Vector2.zero;
                                            if (DrawRoomScript.drawRoomScript.shareMathD.GetTwoLineIntersectionPoint(_st, _et, _st1, _et1, out _tempV2) && Vector2.Distance(_st, _tempV2) < 0.01f && Vector2.Distance(_et, _tempV2) < 0.01f && Vector2.Distance(_st1, _tempV2) < 0.01f && Vector2.Distance(_et1, _tempV2) < 0.01f)
                                            {
                                                has3PointInLine = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (has3PointInLine)
                                {
                                    break;
                                }
                            }

                        }
                        else
                        {
                            // With no partner and a free end (exactly one wall), the end moves by
                            // the same offset as the start. Example: start (0,0) moving to (0,3)
                            // gives an offset of (0,-3), so end (4,0) becomes (4,3).
                            if (_thisWall.EndingPointData.getRelationWalls().Count == 1)
                            {
                                otherX = _thisWall.EndingPointData.toVector2().x - (_thisWall.StartingPointData.toVector2().x - x);
                                otherY = _thisWall.EndingPointData.toVector2().y - (_thisWall.StartingPointData.toVector2().y - y);
                            }
                        }
                    }
                }
            }
            else
            {
                // Start point with no usable neighbours: when it is free (one wall), the same
                // search runs from the end point's walls. The crossing then becomes the new end,
                // which is signalled to the final block by returnSv = false.
                if (_thisStartPoint.getRelationWalls().Count == 1)
                {
                    returnSv = false;
                    // Removes the dragged wall from the end point's two lists, breaking right
                    // after each Remove for the same foreach reason as above.
                    _sPointRelationWallCache = _thisEndPoint.startPointWall;
                    foreach (AthenaWall _w in _sPointRelationWallCache)
                    {
                        if (_w.GUID.Equals(_thisWall.GUID))
                        {
                            _sPointRelationWallCache.Remove(_w);
                            break;
                        }
                    }
                    _ePointRelationWallCache = _thisEndPoint.endPointWall;
                    foreach (AthenaWall _w in _ePointRelationWallCache)
                    {
                        if (_w.GUID.Equals(_thisWall.GUID))
                        {
                            _ePointRelationWallCache.Remove(_w);
                            break;
                        }
                    }
                    // Angles here are measured against the end point itself, which is also the
                    // junction these walls share.
                    _tempWalls = new List<AthenaWall>();
                    foreach (AthenaWall _w in _sPointRelationWallCache)
                    {
                        _w.otherWallAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), _thisEndPoint.toVector2());
                        _tempWalls.Add(_w);
                    }
                    foreach (AthenaWall _w in _ePointRelationWallCache)
                    {
                        _w.otherWallAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_w.EndingPointData.toVector2(), _w.StartingPointData.toVector2(), _thisEndPoint.toVector2());
                        _tempWalls.Add(_w);
                    }
                    _loopWalls = null;
                    if (_tempWalls.Count > 1)
                    {
                        _loopWalls = _tempWalls.OrderBy(p => p.otherWallAngle).ToList();
                    }
                    else
                    {
                        _loopWalls = _tempWalls;
                    }
                    if (_loopWalls.Count > 0)
                    {
                        foreach (AthenaWall _tempWall in _loopWalls)
                        {
                            bool needContinue = true;
                            AthenaPoint _fromPoint = null;
                            AthenaPoint _toPoint = null;

                            // From the end-point lists, the moving corner is always the end and
                            // the far corner is always the start.
                            _fromPoint = _thisStartPoint;
                            _toPoint = _thisEndPoint;
                            needContinue = false;

                            //添加角度检测        避免章鱼脚
                            if ((_tempWall.otherWallAngle % 180 <= minAngle || 180 - _tempWall.otherWallAngle % 180 <= minAngle))
                            {
                                if (needContinue && _sPointRelationWallCache.Count > 1)
                                {
                                    continue;
                                }
                                else if (!needContinue && _ePointRelationWallCache.Count > 1)
                                {
                                    continue;
                                }
                            }

                            Vector2 _tempN; float _tempC1;
                            GetLineABC(_tempWall.StartingPointData.toVector2(), _tempWall.EndingPointData.toVector2(), out _tempN, out _tempC1);
                            // The first crossing that gets through the checks becomes the new end,
                            // and the loop stops; no partner wall is looked up on this side.
                            if (GetCrossPoint(VectorN, _tempN, c1, d, _tempC1, out x, out y, _toPoint))
                            {

                                CrossX = x;
                                CrossY = y;
                                if (pointTOPoint0)
                                {
                                    break;
                                }
                                if (Vector2.Distance(new Vector2(x, y), _fromPoint.toVector2()) < distance)
                                {
                                    if (!pointTOPoint0)
                                    {
                                        pointTOPoint0 = true;
                                    }
                                    else
                                    {
                                        pointTOPoint0 = false;
                                    }
                                    break;
                                }

                                _returnCrossV2 = new Vector2(x, y);
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Commits only when a crossing or translation was found; a real crossing at exactly (0,0)
        // is indistinguishable from none and leaves both outputs zero.
        if (invertDirection && _returnCrossV2 != Vector2.zero)
        {
            if (returnSv)
            {
                // The crossing is the new start. getNewEndPoint with the dragged wall and the new
                // start supplies a default end, used when the computed end is unusable.
                DragStartPoint = new Vector2(x, y);
                Vector2 defEndPoint = new Vector2();
                DORBERIX.FromPointToDo.getNewEndPoint(out defEndPoint, _thisWall, DragStartPoint);
                DragEndPoint = new Vector2(otherX, otherY);
                // An exact zero in either coordinate of the computed end counts as no result, so
                // (5,0) would be replaced by the default from getNewEndPoint.
                if (otherX == 0 || otherY == 0)
                {
                    DragEndPoint = defEndPoint;
                }
                _returnStartV2 = DragStartPoint;
                _returnEndV2 = DragEndPoint;
            }
            else
            {
                // Here the crossing is the new end, and getNewStartPoint derives the start from
                // the dragged wall and that end.
                DragEndPoint = new Vector2(x, y);
                Vector2 defStartPoint = new Vector2();
                DORBERIX.FromPointToDo.getNewStartPoint(out defStartPoint, _thisWall, DragEndPoint);
                DragStartPoint = defStartPoint;
                _returnStartV2 = DragStartPoint;
                _returnEndV2 = DragEndPoint;
            }
        }
    }

    public void Intersect_backup(float X, float Y, out Vector2 _returnStartV2, out Vector2 _returnEndV2)
    {
        // An older form of Intersect that takes candidates from the start point's startPointWall
        // list first and then its endPointWall list, without sorting by angle. The partner
        // searches follow the dragged wall's ending point rather than a computed far corner. Here
        // a free endpoint at either end (note the ||) is enough for a plain translation.
        _returnStartV2 = Vector2.zero;
        _returnEndV2 = Vector2.zero;
        if (_thisWall == null)
        {
            return;
        }
        Vector2 vector2 = new Vector2(X, Y);
        bool invertDirection = true; //是否反向求交点
        VectorN.Normalize();
        float c2 = vector2.x * VectorN.x + vector2.y * VectorN.y + d;

        float c1 = d - c2;//至此，两直线方程确定完毕，求交点。         

        Vector2 _returnCrossV2 = Vector2.zero;
        //求出交点后，确定起始点，此时若他的终点只有一条线相连。就按比例缩放墙
        //求出交点后，确定起始点，此时若他的终点只有一条线相连。就按比例缩放墙
        if (_thisStartPoint.getRelationWalls().Count == 1 || _thisEndPoint.getRelationWalls().Count == 1)
        {
            //复制原来墙体方向。
            float defX = beginDragUIPoint.x - X;
            float defY = beginDragUIPoint.y - Y;
            x = _thisStartPoint.toVector2().x - defX;
            y = _thisStartPoint.toVector2().y - defY;

            otherX = _thisEndPoint.toVector2().x - defX;
            otherY = _thisEndPoint.toVector2().y - defY;
            _returnCrossV2 = new Vector2(1, 1);
        }
        else
        {
            // Set when a start-list candidate is accepted, so the end-list pass below gets an
            // empty list and does nothing.
            float distance = 0;
            bool startWallsDone = false;
            //先处理_thisStartPoint.startPointWall数组
            List<AthenaWall> _sPointRelationWallCache = _thisStartPoint.startPointWall;
            foreach (AthenaWall _w in _sPointRelationWallCache)
            {
                if (_w.GUID.Equals(_thisWall.GUID))
                {
                    _sPointRelationWallCache.Remove(_w);
                    break;
                }
            }
            // The start-list pass uses each wall's starting point as the coordinate fallback and
            // skips any remaining entry that is the dragged wall itself.
            foreach (AthenaWall _w in _sPointRelationWallCache)
            {
                if (_w.GUID.Equals(_thisWall.GUID))
                {
                    continue;
                }
                //添加角度检测        避免章鱼脚
                float tempAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), _thisEndPoint.toVector2());
                // Nearly parallel start-list walls are skipped only when another candidate exists,
                // as in Intersect; the angle here is measured per wall against the dragged wall's
                // end.
                if ((tempAngle % 180 <= minAngle || 180 - tempAngle % 180 <= minAngle))
                {
                    if (_sPointRelationWallCache.Count > 1)
                    {
                        continue;
                    }
                }

                Vector2 _tempN; float _tempC1;
                GetLineABC(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), out _tempN, out _tempC1);
                if (GetCrossPoint(VectorN, _tempN, c1, d, _tempC1, out x, out y, _w.StartingPointData))
                {

                    CrossX = x;
                    CrossY = y;
                    if (pointTOPoint0)
                    {
                        break;
                    }
                    if (Vector2.Distance(new Vector2(x, y), _w.EndingPointData.toVector2()) < distance)
                    {
                        if (!pointTOPoint0)
                        {
                            pointTOPoint0 = true;
                        }
                        else
                        {
                            pointTOPoint0 = false;
                        }
                        break;
                    }

                    _returnCrossV2 = new Vector2(x, y);


                    #region 去除墙体的重合感应，原本思路，后期放弃
                    DORBERIX.FromWallAndRoomToDo.GetTheRoomFromWall(_thisWall, _w);//墙体面积重合感应

                    AthenaWall _temp2Wall = null;
                    // The partner is looked up at the dragged wall's ending point: first among
                    // that point's two walls, then in roomDto, then in the whole layout.
                    if (_thisWall.EndingPointData.getRelationWalls().Count == 2)
                    {
                        foreach (AthenaWall _w2 in _thisWall.EndingPointData.getRelationWalls())
                        {
                            if (_w2 == null)
                            {
                                continue;
                            }
                            else
                            {
                                if (_w2.GUID == _thisWall.GUID)
                                {
                                    continue;
                                }
                                else if (_thisWall.EndingPoint == _w2.StartingPoint || _thisWall.EndingPoint == _w2.EndingPoint)
                                {
                                    _temp2Wall = _w2;
                                    break;
                                }
                            }
                        }
                    }
                    if (DORBERIX.FromWallAndRoomToDo.roomDto != null && _temp2Wall == null)
                    {
                        foreach (string _w2 in DORBERIX.FromWallAndRoomToDo.roomDto.WallGUIDList)
                        {
                            if (_thisWall.GUID == _w2)
                            {
                                continue;
                            }
                            else
                            {
                                if (_w.GUID == _w2)
                                {
                                    continue;
                                }
                                else
                                {
                                    AthenaWall _temp4Wall = AthenaWall.GetAthenaWallByGUID(_w2);

                                    // A room or layout wall qualifies when it touches the dragged
                                    // wall's ending point and, seen from the dragged wall's start,
                                    // neither passes the minAngle test nor lies exactly in line
                                    // with it.
                                    if (_thisWall.EndingPoint == _temp4Wall.StartingPoint || _thisWall.EndingPoint == _temp4Wall.EndingPoint)
                                    {
                                        float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_thisWall.StartingPointData.toVector2(), _temp4Wall.StartingPointData.toVector2(), _temp4Wall.EndingPointData.toVector2());
                                        if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                        {
                                            continue;
                                        }

                                        if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_thisWall.StartingPointData.toVector2(), _temp4Wall.StartingPointData.toVector2(), _temp4Wall.EndingPointData.toVector2()))
                                        {
                                            _temp2Wall = _temp4Wall;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    if (_temp2Wall == null)
                    {
                        foreach (AthenaWall _w2 in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls)
                        {
                            if (_thisWall.GUID == _w2.GUID)
                            {
                                continue;
                            }
                            else
                            {
                                if (_w.GUID == _w2.GUID)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_thisWall.EndingPoint == _w2.StartingPoint || _thisWall.EndingPoint == _w2.EndingPoint)
                                    {
                                        float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_thisWall.StartingPointData.toVector2(), _w2.StartingPointData.toVector2(), _w2.EndingPointData.toVector2());
                                        if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                        {
                                            continue;
                                        }

                                        if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_thisWall.StartingPointData.toVector2(), _w2.StartingPointData.toVector2(), _w2.EndingPointData.toVector2()))
                                        {
                                            _temp2Wall = _w2;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    #endregion

                    if (_temp2Wall != null)
                    {
                        Vector2 _tempN2; float _tempC2;
                        GetLineABC(_temp2Wall.StartingPointData.toVector2(), _temp2Wall.EndingPointData.toVector2(), out _tempN2, out _tempC2);
                        if (GetCrossPoint(VectorN, _tempN2, c1, d, _tempC2, out otherX, out otherY, _temp2Wall.StartingPointData))
                        {
                            if (pointTOPoint0)
                            {
                                break;
                            }

                            if (_thisWall.EndingPointData == _temp2Wall.StartingPointData)
                            {
                                if (Vector2.Distance(new Vector2(otherX, otherY), _temp2Wall.EndingPointData.toVector2()) < distance)
                                {
                                    if (!pointTOPoint0)
                                    {
                                        pointTOPoint0 = true;
                                    }
                                    else
                                    {
                                        pointTOPoint0 = false;
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                if (Vector2.Distance(new Vector2(otherX, otherY), _temp2Wall.StartingPointData.toVector2()) < distance)
                                {
                                    if (!pointTOPoint0)
                                    {
                                        pointTOPoint0 = true;
                                    }
                                    else
                                    {
                                        pointTOPoint0 = false;
                                    }
                                    break;
                                }
                            }

                            wallAndOtherWallDis = Vector2.Distance(_returnCrossV2, new Vector2(otherX, otherY));
                        }

                        //添加角度检测        避免章鱼脚
                        float _tempAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_thisWall.StartingPointData.toVector2(), _temp2Wall.StartingPointData.toVector2(), _temp2Wall.EndingPointData.toVector2());
                        // A partner nearly collinear with the dragged wall is replaced, as in
                        // Intersect, by the end from getNewEndPoint.
                        if ((_tempAngle % 180 <= minAngle || 180 - _tempAngle % 180 <= minAngle))
                        {
                            Vector2 _tempV2 = new Vector2();
                            DORBERIX.FromPointToDo.getNewEndPoint(out _tempV2, _thisWall, new Vector2(x, y));
                            otherX = _tempV2.x;
                            otherY = _tempV2.y;
                        }
                        bool has3PointInLine = true;
                        // The same collapsed-segment test as in Intersect; a surviving candidate
                        // sets startWallsDone and ends the pass.
                        if (_sPointRelationWallCache.Count > 1)
                        {
                            List<AthenaWall> _tempStartRelationWalls = _thisStartPoint.getRelationWalls();
                            foreach (AthenaWall _rw in _tempStartRelationWalls)
                            {
                                if (_rw == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_rw.GUID == _thisWall.GUID)
                                    {
                                        continue;
                                    }
                                    if (_rw.GUID == _temp2Wall.GUID)
                                    {
                                        continue;
                                    }
                                    Vector2 _st = new Vector2(x, y);
                                    Vector2 _et = new Vector2(otherX, otherY);
                                    Vector2 _st1 = _rw.StartingPointData.toVector2();
                                    Vector2 _et1 = _rw.EndingPointData.toVector2();
                                    Vector2 _tempV2 = Vector2.zero;
                                    if (DrawRoomScript.drawRoomScript.shareMathD.GetTwoLineIntersectionPoint(_st, _et, _st1, _et1, out _tempV2) && Vector2.Distance(_st, _tempV2) < 0.01f && Vector2.Distance(_et, _tempV2) < 0.01f && Vector2.Distance(_st1, _tempV2) < 0.01f && Vector2.Distance(_et1, _tempV2) < 0.01f)
                                    {
                                        has3PointInLine = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (has3PointInLine)
                        {
                            startWallsDone = true;
                            break;
                        }
                    }
                    else
                    {
                        if (_thisWall.EndingPointData.getRelationWalls().Count == 1)
                        {
                            otherX = _thisWall.EndingPointData.toVector2().x - (_thisWall.StartingPointData.toVector2().x - x);
                            otherY = _thisWall.EndingPointData.toVector2().y - (_thisWall.StartingPointData.toVector2().y - y);
                        }
                    }
                }
            }

            //接着处理_thisStartPoint.endPointWall数组
            List<AthenaWall> _ePointRelationWallCache = startWallsDone ? new List<AthenaWall>() : _thisStartPoint.endPointWall;
            // The end-list pass mirrors the start-list pass but uses each wall's ending point as
            // the coordinate fallback and its starting point for the distance test.
            foreach (AthenaWall _w in _ePointRelationWallCache)
            {
                if (_w.GUID.Equals(_thisWall.GUID))
                {
                    _ePointRelationWallCache.Remove(_w);
                    break;
                }
            }
            foreach (AthenaWall _w in _ePointRelationWallCache)
            {
                if (_w.GUID.Equals(_thisWall.GUID))
                {
                    continue;
                }

                //添加角度检测        避免章鱼脚
                float tempAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), _thisEndPoint.toVector2());
                if ((tempAngle % 180 <= minAngle || 180 - tempAngle % 180 <= minAngle))
                {
                    if (_ePointRelationWallCache.Count > 1)
                    {
                        continue;
                    }
                }

                Vector2 _tempN; float _tempC1;
                GetLineABC(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), out _tempN, out _tempC1);
                if (GetCrossPoint(VectorN, _tempN, c1, d, _tempC1, out x, out y, _w.EndingPointData))
                {

                    CrossX = x;
                    CrossY = y;
                    if (pointTOPoint0)
                    {
                        break;
                    }
                    if (Vector2.Distance(new Vector2(x, y), _w.StartingPointData.toVector2()) < distance)
                    {
                        if (!pointTOPoint0)
                        {
                            pointTOPoint0 = true;
                        }
                        else
                        {
                            pointTOPoint0 = false;
                        }
                        break;
                    }

                    _returnCrossV2 = new Vector2(x, y);


                    #region 去除墙体的重合感应，原本思路，后期放弃
                    DORBERIX.FromWallAndRoomToDo.GetTheRoomFromWall(_thisWall, _w);//墙体面积重合感应

                    AthenaWall _temp2Wall = null;
                    if (_thisWall.EndingPointData.getRelationWalls().Count == 2)
                    {
                        foreach (AthenaWall _w2 in _thisWall.EndingPointData.getRelationWalls())
                        {
                            if (_w2 == null)
                            {
                                continue;
                            }
                            else
                            {
                                if (_w2.GUID == _thisWall.GUID)
                                {
                                    continue;
                                }
                                else if (_thisWall.EndingPoint == _w2.StartingPoint || _thisWall.EndingPoint == _w2.EndingPoint)
                                {
                                    _temp2Wall = _w2;
                                    break;
                                }
                            }
                        }
                    }
                    if (DORBERIX.FromWallAndRoomToDo.roomDto != null && _temp2Wall == null)
                    {
                        foreach (string _w2 in DORBERIX.FromWallAndRoomToDo.roomDto.WallGUIDList)
                        {
                            if (_thisWall.GUID == _w2)
                            {
                                continue;
                            }
                            else
                            {
                                if (_w.GUID == _w2)
                                {
                                    continue;
                                }
                                else
                                {
                                    AthenaWall _temp4Wall = AthenaWall.GetAthenaWallByGUID(_w2);

                                    if (_thisWall.EndingPoint == _temp4Wall.StartingPoint || _thisWall.EndingPoint == _temp4Wall.EndingPoint)
                                    {
                                        float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_thisWall.StartingPointData.toVector2(), _temp4Wall.StartingPointData.toVector2(), _temp4Wall.EndingPointData.toVector2());
                                        if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                        {
                                            continue;
                                        }

                                        if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_thisWall.StartingPointData.toVector2(), _temp4Wall.StartingPointData.toVector2(), _temp4Wall.EndingPointData.toVector2()))
                                        {
                                            _temp2Wall = _temp4Wall;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    if (_temp2Wall == null)
                    {
                        foreach (AthenaWall _w2 in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls)
                        {
                            if (_thisWall.GUID == _w2.GUID)
                            {
                                continue;
                            }
                            else
                            {
                                if (_w.GUID == _w2.GUID)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_thisWall.EndingPoint == _w2.StartingPoint || _thisWall.EndingPoint == _w2.EndingPoint)
                                    {
                                        float _temp1Angle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_thisWall.StartingPointData.toVector2(), _w2.StartingPointData.toVector2(), _w2.EndingPointData.toVector2());
                                        if ((_temp1Angle % 180 <= minAngle || 180 - _temp1Angle % 180 <= minAngle))
                                        {
                                            continue;
                                        }

                                        if (!DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_thisWall.StartingPointData.toVector2(), _w2.StartingPointData.toVector2(), _w2.EndingPointData.toVector2()))
                                        {
                                            _temp2Wall = _w2;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    #endregion

                    if (_temp2Wall != null)
                    {
                        Vector2 _tempN2; float _tempC2;
                        GetLineABC(_temp2Wall.StartingPointData.toVector2(), _temp2Wall.EndingPointData.toVector2(), out _tempN2, out _tempC2);
                        if (GetCrossPoint(VectorN, _tempN2, c1, d, _tempC2, out otherX, out otherY, _temp2Wall.StartingPointData))
                        {
                            if (pointTOPoint0)
                            {
                                break;
                            }

                            if (_thisWall.EndingPointData == _temp2Wall.StartingPointData)
                            {
                                if (Vector2.Distance(new Vector2(otherX, otherY), _temp2Wall.EndingPointData.toVector2()) < distance)
                                {
                                    if (!pointTOPoint0)
                                    {
                                        pointTOPoint0 = true;
                                    }
                                    else
                                    {
                                        pointTOPoint0 = false;
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                if (Vector2.Distance(new Vector2(otherX, otherY), _temp2Wall.StartingPointData.toVector2()) < distance)
                                {
                                    if (!pointTOPoint0)
                                    {
                                        pointTOPoint0 = true;
                                    }
                                    else
                                    {
                                        pointTOPoint0 = false;
                                    }
                                    break;
                                }
                            }

                            wallAndOtherWallDis = Vector2.Distance(_returnCrossV2, new Vector2(otherX, otherY));
                        }

                        //添加角度检测        避免章鱼脚
                        float _tempAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_thisWall.StartingPointData.toVector2(), _temp2Wall.StartingPointData.toVector2(), _temp2Wall.EndingPointData.toVector2());
                        if ((_tempAngle % 180 <= minAngle || 180 - _tempAngle % 180 <= minAngle))
                        {
                            Vector2 _tempV2 = new Vector2();
                            DORBERIX.FromPointToDo.getNewEndPoint(out _tempV2, _thisWall, new Vector2(x, y));

                            otherX = _tempV2.x;
                            otherY = _tempV2.y;
                        }
                        bool has3PointInLine = true;
                        if (_thisStartPoint.endPointWall.Count > 1)
                        {
                            List<AthenaWall> _tempStartRelationWalls = _thisStartPoint.getRelationWalls();
                            foreach (AthenaWall _rw in _tempStartRelationWalls)
                            {
                                if (_rw == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (_rw.GUID == _thisWall.GUID)
                                    {
                                        continue;
                                    }
                                    if (_rw.GUID == _temp2Wall.GUID)
                                    {
                                        continue;
                                    }
                                    Vector2 _st = new Vector2(x, y);
                                    Vector2 _et = new Vector2(otherX, otherY);
                                    Vector2 _st1 = _rw.StartingPointData.toVector2();
                                    Vector2 _et1 = _rw.EndingPointData.toVector2();
                                    Vector2 _tempV2 = Vector2.zero;
                                    if (DrawRoomScript.drawRoomScript.shareMathD.GetTwoLineIntersectionPoint(_st, _et, _st1, _et1, out _tempV2) && Vector2.Distance(_st, _tempV2) < 0.01f && Vector2.Distance(_et, _tempV2) < 0.01f && Vector2.Distance(_st1, _tempV2) < 0.01f && Vector2.Distance(_et1, _tempV2) < 0.01f)
                                    {
                                        has3PointInLine = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (has3PointInLine)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (_thisWall.EndingPointData.getRelationWalls().Count == 1)
                        {
                            otherX = _thisWall.EndingPointData.toVector2().x - (_thisWall.StartingPointData.toVector2().x - x);
                            otherY = _thisWall.EndingPointData.toVector2().y - (_thisWall.StartingPointData.toVector2().y - y);
                        }
                    }
                }
            }
        }

        // Unlike Intersect, the result here is always treated as a new start plus end, with the
        // same zero-coordinate fallback to getNewEndPoint.
        if (invertDirection && _returnCrossV2 != Vector2.zero)
        {
            DragStartPoint = new Vector2(x, y);
            Vector2 defEndPoint = new Vector2();
            DORBERIX.FromPointToDo.getNewEndPoint(out defEndPoint, _thisWall, DragStartPoint);
            DragEndPoint = new Vector2(otherX, otherY);
            if (otherX == 0 || otherY == 0)
            {
                DragEndPoint = defEndPoint;
            }
            _returnStartV2 = DragStartPoint;
            _returnEndV2 = DragEndPoint;
        }
    }

    public void EndDragWall(bool checkPointToPoint)
    {
        // renderWall must run before the references are cleared, because it and
        // dragTestingPointAndWall return early when _thisWall is null.
        renderWall(checkPointToPoint);
        _thisWall = null;
        _thisStartPoint = null;
        _thisEndPoint = null;
    }

    void getRelationPointV2(AthenaPoint p, out AthenaPoint otherPointA, out AthenaPoint otherPointB)
    {
        // Finds the far endpoints of the walls at p other than the dragged wall. The first such
        // wall fills otherPointA, and each later one overwrites otherPointB, so with three or more
        // other walls B ends up as the last one found. Either output stays null when too few walls
        // exist.
        otherPointA = null;
        otherPointB = null;
        bool isFinedA = true;
        foreach (AthenaWall _w in p.getRelationWalls())
        {
            if (_w == null || _w.GUID == _thisWall.GUID)
            {
                continue;
            }
            if (isFinedA)
            {
                isFinedA = false;
                if (_w.StartingPoint == p.GUID)
                {
                    otherPointA = _w.EndingPointData;
                }
                else
                {
                    otherPointA = _w.StartingPointData;
                }
            }
            else
            {
                if (_w.StartingPoint == p.GUID)
                {
                    otherPointB = _w.EndingPointData;
                }
                else
                {
                    otherPointB = _w.StartingPointData;
                }
            }
        }
    }

    AthenaPoint dragCreatePointAndWall(Vector2 v2, AthenaPoint otherPoint, bool createIsWallStartPoint, bool checkPointInWall, List<AthenaWall> checkWalls)
    {
        // Creates a point at v2 on the plan (2D y becomes world Z, height 0), registers it in the
        // layout, in the program's PointList and as a scene object drawn at depth -15, and returns
        // it.
        AthenaPoint newStartPoint = AthenaPoint.CreatePoint(new Vector3(v2.x, 0, v2.y));

        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Add(newStartPoint);

        RoomPointDto rpdto = DrawHouseV2SenseController.Instance.APointDtoFromAthenaPoint(newStartPoint);
        ShareMethods.currentProgramData.PointList.Add(rpdto);
        DrawHouseImage.current.CreatePointGObj(rpdto, new Vector3(newStartPoint.X, newStartPoint.Z, -15), true);

        bool pInW = true;
        // If the new point lies on one of checkWalls (other than the dragged wall), that wall is
        // replaced by two walls meeting at the new point. In that case no link to otherPoint is
        // made, because pInW turns false.
        if (checkPointInWall && checkWalls != null)
        {
            foreach (AthenaWall _w in checkWalls)
            {
                if (_w == null || _w.GUID == _thisWall.GUID)
                {
                    continue;
                }
                if (_w.StartingPointData != null && _w.EndingPointData != null)
                {
                    if (DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(_w.StartingPointData.toVector2(), _w.EndingPointData.toVector2(), v2))
                    {
                        pInW = false;
                        AthenaPoint _start = _w.StartingPointData;
                        AthenaPoint _end = _w.EndingPointData;
                        // The old wall is removed before its two halves are added, and the loop
                        // breaks at once, so only the first wall that contains the point is split.
                        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(_w);
                        AthenaWall _wall01 = AthenaWall.CreateWall(_start, newStartPoint, null, null);
                        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_wall01);
                        AthenaWall _wall02 = AthenaWall.CreateWall(newStartPoint, _end, null, null);
                        DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_wall02);
                        break;
                    }
                }
            }
        }
        // Otherwise the new point is linked to otherPoint; createIsWallStartPoint decides which of
        // the two becomes the new wall's starting point.
        if (pInW)
        {
            if (createIsWallStartPoint)
            {
                AthenaWall _wall = AthenaWall.CreateWall(newStartPoint, otherPoint, null, null);
                DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_wall);
            }
            else
            {
                AthenaWall _wall = AthenaWall.CreateWall(otherPoint, newStartPoint, null, null);
                DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_wall);
            }
        }
        return newStartPoint;
    }

    #region 取消联动节点逻辑    
    AthenaPoint dragStartPointRealtionPoint;
    AthenaPoint dragEndPointRealtionPoint;

    void dragTestingPointAndWall(out AthenaPoint startPointRealtionPoint, out AthenaPoint endPointRealtionPoint)
    {
        // Writes the drag into the model for each endpoint in turn, choosing by how many walls met
        // there before the move. With more than three walls, a new point is created at the drag
        // position and linked to the old junction. With three, either a straight through-wall is
        // rejoined or a new point is created once the drag is at least 5 units. With two in line,
        // a new point is created; otherwise the old point itself is moved. The outputs name a
        // neighbour's far point that joined exactly two walls, for renderWall's clean-up.
        startPointRealtionPoint = null;
        endPointRealtionPoint = null;

        if (_thisWall == null)
        {
            return;
        }

        AthenaPoint tempStartPoint = _thisWall.StartingPointData;
        AthenaPoint tempEndPoint = _thisWall.EndingPointData;

        if (tempStartPoint == null || tempEndPoint == null)
        {
            return;
        }

        AthenaPoint newStartPoint = null;
        AthenaPoint newEndPoint = null;


        // Wall counts are read before anything is changed, so every branch below is chosen from
        // the layout as it was before the move.
        List<AthenaWall> walls0 = tempStartPoint.getRelationWalls();
        List<AthenaWall> walls1 = tempEndPoint.getRelationWalls();

        bool walls0ToPoint = false;
        // walls0ToPoint is true when the start point's two walls form a nearly straight line,
        // checked with checkTwoWallIsInLine.
        if (walls0.Count == 2)
        {
            walls0ToPoint = checkTwoWallIsInLine(walls0[0], walls0[1]);
        }
        bool walls1ToPoint = false;
        if (walls1.Count == 2)
        {
            walls1ToPoint = checkTwoWallIsInLine(walls1[0], walls1[1]);
        }
        // More than three walls at the start: the junction stays where it is, and a new point at
        // DragStartPoint is linked to it, or splits a wall the new point lands on.
        if (walls0.Count > 3)
        {
            newStartPoint = dragCreatePointAndWall(DragStartPoint, tempStartPoint, false, true, walls0);
        }
        else if (walls0.Count > 2)
        {
            // Exactly three walls: getRelationPointV2 returns the far ends of the two walls other
            // than the dragged one, and their angle at this point tells whether they form one
            // straight run through it.
            tempStartPoint.clearPointWall();
            AthenaPoint _tempStartPoint;
            AthenaPoint _tempEndPoint;
            getRelationPointV2(tempStartPoint, out _tempStartPoint, out _tempEndPoint);
            float _tempAngle = 0;
            if (_tempStartPoint != null && _tempEndPoint != null)
            {
                _tempAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_tempStartPoint.toVector2(), _tempEndPoint.toVector2(), tempStartPoint.toVector2());
            }
            // A straight run through the junction whose point lay on the segment before the move
            // but not after is handled by rejoining. The two half-walls are deleted and replaced
            // by one wall between the far ends, and the moved point is then attached separately.
            if (_tempStartPoint != null && _tempEndPoint != null && (_tempAngle % 180 <= minAngle || 180 - _tempAngle % 180 <= minAngle))
            {
                //这是墙体角度后面产生的问题
                bool _needInWall = DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(_tempStartPoint.toVector2(), _tempEndPoint.toVector2(), tempStartPoint.toVector2());
                // The point is moved to the drag position in every straight-run case, including
                // when the rejoin condition below fails.
                tempStartPoint.SetPointByXY(DragStartPoint.x, DragStartPoint.y);
                tempStartPoint.clearPointWall();
                bool _needInNotInWall = DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(_tempStartPoint.toVector2(), _tempEndPoint.toVector2(), tempStartPoint.toVector2());
                if (_needInWall && !_needInNotInWall)
                {
                    AthenaWall _tempStart0Wall = AthenaWall.GetWallByPoints(_tempStartPoint.GUID, tempStartPoint.GUID);
                    if (_tempStart0Wall != null)
                    {
                        AthenaWall.deleteAthenaWallByGUID(_tempStart0Wall.GUID);
                    }
                    AthenaWall _tempStart1Wall = AthenaWall.GetWallByPoints(_tempEndPoint.GUID, tempStartPoint.GUID);
                    if (_tempStart1Wall != null)
                    {
                        AthenaWall.deleteAthenaWallByGUID(_tempStart1Wall.GUID);
                    }
                    AthenaWall newWall = AthenaWall.CreateWall(_tempStartPoint, _tempEndPoint, null, null);

                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(newWall);

                    bool dividePoint = false;
                    // The moved point splits the first layout wall, other than the dragged one,
                    // that it now lies on.
                    foreach (AthenaWall _w in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls)
                    {
                        if (_w != null && _w.GUID != _thisWall.GUID && _w.pointInWall(tempStartPoint.toVector2()))
                        {
                            _w.SplitWallByPoint(tempStartPoint);
                            dividePoint = true;
                            break;
                        }
                    }
                    if (!dividePoint)
                    {
                        // If it lies on none, it is linked to whichever far end is nearer.
                        // Example: 6 units to _tempStartPoint and 2 units to _tempEndPoint link it
                        // to _tempEndPoint.
                        if (Vector2.Distance(tempStartPoint.toVector2(), _tempStartPoint.toVector2()) > Vector2.Distance(tempStartPoint.toVector2(), _tempEndPoint.toVector2()))
                        {
                            AthenaWall _tempStartNewWall = AthenaWall.CreateWall(tempStartPoint, _tempEndPoint, null, null);
                            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_tempStartNewWall);
                        }
                        else
                        {
                            AthenaWall _tempStartNewWall = AthenaWall.CreateWall(tempStartPoint, _tempStartPoint, null, null);
                            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_tempStartNewWall);
                        }
                    }
                }
            }
            else
            {
                // A three-wall junction that is not straight is left in place; a new point and
                // link are added only when the drag moved at least 5 units, and a shorter drag
                // changes nothing at this end.
                if (Vector2.Distance(DragStartPoint, tempStartPoint.toVector2()) >= 5)
                {
                    newStartPoint = dragCreatePointAndWall(DragStartPoint, tempStartPoint, false, true, walls0);
                }
            }
        }
        else
        {
            bool w0tp = false;

            // Two walls in line: the straight run is kept intact, and a new point is branched off
            // at the drag position.
            if (walls0.Count == 2 && walls0ToPoint)
            {
                w0tp = true;
            }

            if (w0tp)
            {
                newStartPoint = dragCreatePointAndWall(DragStartPoint, tempStartPoint, false, true, walls0);
            }
            else
            {
                // Otherwise the point itself moves. Before the move, the far end of its other wall
                // is recorded when that far end joins exactly two walls, so renderWall can check
                // later whether that point was left dangling.
                if (walls0.Count == 2)
                {
                    AthenaWall _tempWall = tempStartPoint.getOtherRelationWall(_thisWall);
                    if (_tempWall != null)
                    {
                        if (_tempWall.StartingPoint == tempStartPoint.GUID && _tempWall.EndingPointData.getRelationWalls().Count == 2)
                        {
                            startPointRealtionPoint = _tempWall.EndingPointData;
                        }
                        else if (_tempWall.EndingPoint == tempStartPoint.GUID && _tempWall.StartingPointData.getRelationWalls().Count == 2)
                        {
                            startPointRealtionPoint = _tempWall.StartingPointData;
                        }
                    }
                }
                tempStartPoint.SetPointByXY(DragStartPoint.x, DragStartPoint.y);
                tempStartPoint.clearPointWall();
            }

        }
        // The end point follows the same rules as the start, with the new link created with the
        // new point as the wall's starting point.
        if (walls1.Count > 3)
        {
            newEndPoint = dragCreatePointAndWall(DragEndPoint, tempEndPoint, true, true, walls1);
        }
        else if (walls1.Count > 2)
        {
            tempEndPoint.clearPointWall();
            AthenaPoint _tempStartPoint;
            AthenaPoint _tempEndPoint;
            getRelationPointV2(tempEndPoint, out _tempStartPoint, out _tempEndPoint);
            float _tempAngle = 0;
            if (_tempStartPoint != null && _tempEndPoint != null)
            {
                _tempAngle = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_tempStartPoint.toVector2(), _tempEndPoint.toVector2(), tempEndPoint.toVector2());
            }
            if (_tempStartPoint != null && _tempEndPoint != null && (_tempAngle % 180 <= minAngle || 180 - _tempAngle % 180 <= minAngle))
            {
                //这是墙体角度后面产生的问题
                bool _needInWall = DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(_tempStartPoint.toVector2(), _tempEndPoint.toVector2(), tempEndPoint.toVector2());

                tempEndPoint.SetPointByXY(DragEndPoint.x, DragEndPoint.y);
                tempEndPoint.clearPointWall();
                bool _needInNotInWall = DrawRoomScript.drawRoomScript.shareMathD.CheckPointInSegment(_tempStartPoint.toVector2(), _tempEndPoint.toVector2(), tempEndPoint.toVector2());
                if (_needInWall && !_needInNotInWall)
                {
                    AthenaWall _tempStart0Wall = AthenaWall.GetWallByPoints(_tempStartPoint.GUID, tempEndPoint.GUID);
                    if (_tempStart0Wall != null)
                    {
                        AthenaWall.deleteAthenaWallByGUID(_tempStart0Wall.GUID);
                    }
                    AthenaWall _tempStart1Wall = AthenaWall.GetWallByPoints(_tempEndPoint.GUID, tempEndPoint.GUID);
                    if (_tempStart1Wall != null)
                    {
                        AthenaWall.deleteAthenaWallByGUID(_tempStart1Wall.GUID);
                    }
                    AthenaWall newWall = AthenaWall.CreateWall(_tempStartPoint, _tempEndPoint, null, null);

                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(newWall);

                    bool dividePoint = false;
                    foreach (AthenaWall _w in DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls)
                    {
                        if (_w != null && _w.GUID != _thisWall.GUID && _w.pointInWall(tempEndPoint.toVector2()))
                        {
                            _w.SplitWallByPoint(tempEndPoint);
                            dividePoint = true;
                            break;
                        }
                    }
                    if (!dividePoint)
                    {
                        if (Vector2.Distance(tempEndPoint.toVector2(), _tempStartPoint.toVector2()) > Vector2.Distance(tempEndPoint.toVector2(), _tempEndPoint.toVector2()))
                        {
                            AthenaWall _tempStartNewWall = AthenaWall.CreateWall(tempEndPoint, _tempEndPoint, null, null);
                            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_tempStartNewWall);
                        }
                        else
                        {
                            AthenaWall _tempStartNewWall = AthenaWall.CreateWall(tempEndPoint, _tempStartPoint, null, null);
                            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(_tempStartNewWall);
                        }
                    }
                }
            }
            else
            {
                if (Vector2.Distance(DragEndPoint, tempEndPoint.toVector2()) >= 5)
                {
                    newEndPoint = dragCreatePointAndWall(DragEndPoint, tempEndPoint, true, true, walls1);
                }
            }
        }
        else
        {
            bool w1tp = false;

            if (walls1.Count == 2 && walls1ToPoint)
            {
                w1tp = true;
            }

            if (w1tp)
            {
                newEndPoint = dragCreatePointAndWall(DragEndPoint, tempEndPoint, true, true, walls1);
            }
            else
            {
                if (walls1.Count == 2)
                {
                    AthenaWall _tempWall = tempEndPoint.getOtherRelationWall(_thisWall);
                    if (_tempWall != null)
                    {
                        if (_tempWall.StartingPoint == tempEndPoint.GUID && _tempWall.EndingPointData.getRelationWalls().Count == 2)
                        {
                            endPointRealtionPoint = _tempWall.EndingPointData;
                        }
                        else if (_tempWall.EndingPoint == tempEndPoint.GUID && _tempWall.StartingPointData.getRelationWalls().Count == 2)
                        {
                            endPointRealtionPoint = _tempWall.StartingPointData;
                        }
                    }
                }
                tempEndPoint.SetPointByXY(DragEndPoint.x, DragEndPoint.y);
                tempEndPoint.clearPointWall();
            }
        }
        // Two new points: a fresh wall joins them and replaces the dragged wall. One new point:
        // the dragged wall is re-pointed to it while keeping its other original point. No new
        // points: the points were moved in place.
        if (newStartPoint != null && newEndPoint != null)
        {
            AthenaWall newWall = AthenaWall.CreateWall(newStartPoint, newEndPoint, null, null);
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Add(newWall);
            AthenaWall.deleteAthenaWallByGUID(_thisWall.GUID);
        }
        else if (newStartPoint != null)
        {
            AthenaWall newWall = AthenaWall.GetAthenaWallByGUID(_thisWall.GUID);
            newWall.setStartAndEndPoint(newStartPoint, tempEndPoint);
        }
        else if (newEndPoint != null)
        {
            AthenaWall newWall = AthenaWall.GetAthenaWallByGUID(_thisWall.GUID);
            newWall.setStartAndEndPoint(tempStartPoint, newEndPoint);
        }
    }

    bool checkTwoWallIsInLine(AthenaWall _w1, AthenaWall _w2)
    {
        // Missing walls or endpoints count as not in line.
        bool _returnV = false;
        if (_w1 == null || _w2 == null || _w1.StartingPointData == null || _w1.EndingPointData == null || _w2.StartingPointData == null || _w2.EndingPointData == null)
        {
            return _returnV;
        }
        Vector2 _st = _w1.StartingPointData.toVector2();
        Vector2 _et = _w1.EndingPointData.toVector2();
        Vector2 _tempLink = Vector2.zero;
        // The third point is the endpoint of _w2 that is not the one shared with _w1. This is
        // found by checking whether _w2's start matches either end of _w1; otherwise its start is
        // taken.
        if (_w2.StartingPoint == _w1.StartingPoint || _w2.StartingPoint == _w1.EndingPoint)
        {
            _tempLink = _w2.EndingPointData.toVector2();
        }
        else
        {
            _tempLink = _w2.StartingPointData.toVector2();
        }

        // Exactly in line, or within minAngle of straight, counts as in line. Example: an angle of
        // 177 gives 180 - 177 = 3 <= 5, so it is true; 92 is false.
        if (DrawRoomScript.drawRoomScript.shareMathD.ThreePointInLine(_st, _et, _tempLink))
        {
            _returnV = true;
        }
        else
        {
            float _angel = DrawRoomScript.drawRoomScript.shareMathD.GetThreePointAngel(_st, _et, _tempLink);
            if ((_angel % 180 <= minAngle) || (180 - _angel % 180 <= minAngle))
            {
                _returnV = true;
            }
        }
        return _returnV;
    }
    #endregion

    private void renderWall(bool checkPointToPoint)
    {
        if (_thisWall == null)
        {
            return;
        }
        // The relation points returned by dragTestingPointAndWall have their wall counts recorded
        // right after the edit and before the layout-wide passes, so a drop to one wall can be
        // spotted afterwards.
        int startcount = 0;
        int endcount = 0;
        AthenaPoint _drawStartPoint = null;
        AthenaPoint _drawEndPoint = null;
        dragTestingPointAndWall(out _drawStartPoint, out _drawEndPoint);
        if (_drawStartPoint != null)
        {
            startcount = _drawStartPoint.getRelationWalls().Count;
        }
        if (_drawEndPoint != null)
        {
            endcount = _drawEndPoint.getRelationWalls().Count;
        }

        // Runs on the dragged wall as it now stands in the layout, looked up again by GUID,
        // followed by two layout-wide passes.
        DORBERIX.FromWallAndRoomToDo.TestFuseWalls(AthenaWall.GetAthenaWallByGUID(_thisWall.GUID));

        DORBERIX.DrawRect.WallToWall(null);
        DORBERIX.DrawRoom.PointToPoint();

        // A relation point that had more than one wall before those passes but has only one
        // afterwards is a dangling end. After a fresh lookup by GUID and a second count, it is
        // removed together with its last wall.
        if (_drawStartPoint != null && _drawStartPoint.getRelationWalls().Count == 1 && startcount > 1)
        {
            AthenaPoint _temppoint = AthenaPoint.getAthenaPointByGUID(_drawStartPoint.GUID);
            if (_temppoint != null)
            {
                List<AthenaWall> _tempwalls = _temppoint.getRelationWalls();
                if (_tempwalls.Count == 1)
                {
                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(_temppoint);
                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(_tempwalls[0]);
                }
            }
        }

        if (_drawEndPoint != null && _drawEndPoint.getRelationWalls().Count == 1 && endcount > 1)
        {
            AthenaPoint _temppoint = AthenaPoint.getAthenaPointByGUID(_drawEndPoint.GUID);
            if (_temppoint != null)
            {
                List<AthenaWall> _tempwalls = _temppoint.getRelationWalls();
                if (_tempwalls.Count == 1)
                {
                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Points.Remove(_temppoint);
                    DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(_tempwalls[0]);
                }
            }
        }
    }

    private void createNextWall(AthenaPoint endPoint, AthenaPoint newEndPoint)
    {
        // For each wall starting at endPoint, a wall is added from newEndPoint to that wall's far
        // end, and the old wall is taken out of the layout. Removal is from the layout list, not
        // from the list being iterated, so the index loop stays valid.
        List<AthenaWall> waalls = endPoint.startPointWall;
        for (int i = 0; i < waalls.Count; i++)
        {
            AthenaPoint _point = waalls[i].EndingPointData;
            DORBERIX.FromPointToDo.addAthenaWalls(newEndPoint, _point);
            //将原墙删除
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(waalls[i]);
        }
    }

    private void createNextWall2(AthenaPoint startPoint, AthenaPoint newStartPoint)
    {
        // Mirror of createNextWall for walls ending at startPoint: each one is rebuilt from its
        // start to newStartPoint, and the old one is removed from the layout.
        List<AthenaWall> waalls2 = startPoint.endPointWall;
        for (int i = 0; i < waalls2.Count; i++)
        {
            AthenaPoint _point = waalls2[i].StartingPointData;
            DORBERIX.FromPointToDo.addAthenaWalls(_point, newStartPoint);
            //将原墙删除
            DrawHouseV2SenseController.Instance.athenaHouseLayoutSolution.Walls.Remove(waalls2[i]);
        }
    }

    private bool GetCrossPoint(Vector2 N1, Vector2 N2, float c1, float c2, out float _x, out float _y, AthenaPoint fromPoint)
    {
        // Solves N1·p + c1 = 0 and N2·p + c2 = 0 with Cramer's rule. An exactly zero cross product
        // of the normals means the lines are parallel, and the result is false with (0,0). N1 and
        // N2 are struct copies, so normalising them here leaves the caller's vectors unchanged.
        if (N1.x * N2.y == N2.x * N1.y)
        {
            //不可能平行
            _x = 0;
            _y = 0;
            return false;
        }
        N1.Normalize();
        N2.Normalize();
        float x, y;

        // x = -(c1·N2.y - c2·N1.y) / det. Example: N1 = (0,1), c1 = -3 (line y = 3) and N2 =
        // (1,0), c2 = -2 (line x = 2) give det = -1, c = 2 and x = 2, and then y = (3 - 0) / 1 =
        // 3.
        float del = N1.x * N2.y - N2.x * N1.y;
        float c = c1 * N2.y - c2 * N1.y;
        x = -(c / del); 
        // When the first line is vertical (N1.y near zero), y cannot be solved from it, so it is
        // taken from fromPoint.
        if (Math.Abs(N1.y) > 0.00001)
        {
            y = (-c1 - N1.x * x) / N1.y;
        }
        else
        {
            y = fromPoint.toVector2().y;
        }


        _x = x;
        _y = y;
        return true;
    }

    private bool GetCrossPoint(Vector2 N1, Vector2 N2, float c1, float _c1, float c2, out float _x, out float _y, AthenaPoint fromPoint)
    {
        // Variant used by Intersect, where c1 is the shifted line, _c1 the original wall constant
        // and c2 the other wall's constant. Parallel lines fail only when _c1 and c2 differ, so
        // parallel lines with an equal constant go on to be solved.
        if (N1.x * N2.y == N2.x * N1.y)
        {
            if (_c1 != c2)
            {
                //不可能平行
                _x = 0;
                _y = 0;
                return false;
            }
        }
        N1.Normalize();
        N2.Normalize();
        float x, y;

        float del = N1.x * N2.y - N2.x * N1.y;
        // When |_c1| and |c2| are within 1 of each other, the determinant is forced to 1. This
        // avoids a divide by zero in the parallel equal-constant case that gets through above.
        // Example: d = 0 and c2 = -2 differ by 2, so the true determinant is kept.
        if (Mathf.Abs(Mathf.Abs(_c1) - Mathf.Abs(c2)) < 1)
        {
            del = 1;
        }
        float c = c1 * N2.y - c2 * N1.y;
        x = -(c / del);
        // y comes from the shifted line when |N1.y| > 0.1; otherwise fromPoint's y is used, which
        // is the moving corner or the partner's start depending on the caller.
        if (Math.Abs(N1.y) > 0.1f)
        {
            y = (-c1 - N1.x * x) / N1.y;
        }
        else
        {
            y = fromPoint.toVector2().y;
        }
        // x is then recomputed from the shifted line using that y, so the result lies on the
        // shifted line. When the line is nearly horizontal and the constants nearly match,
        // fromPoint's x is used instead; otherwise the Cramer x is kept.
        if (Math.Abs(N1.x) > 0.1f)
        {
            x = (-c1 - N1.y * y) / N1.x;
        }
        else if (Math.Abs(Mathf.Abs(_c1) - Mathf.Abs(c2)) < 1)
        {
            x = fromPoint.toVector2().x;
        }

        _x = x;
        _y = y;
        return true;
    }

    void ClearRelatedWallsAndPoint()
    {
        // Empties whichever of the six cached lists exist and skips null ones; it must run before
        // the out and ref fills in MarkCurrentWall.
        if (_thisStartPointStartWall != null)
        {
            _thisStartPointStartWall.Clear();
        }
        if (_thisStartPointEndWall != null)
        {
            _thisStartPointEndWall.Clear();
        }
        if (_thisEndPointStartWall != null)
        {
            _thisEndPointStartWall.Clear();
        }
        if (_thisEndPointEndWall != null)
        {
            _thisEndPointEndWall.Clear();
        }
        if (_StartPointWallOtherPoint != null)
        {
            _StartPointWallOtherPoint.Clear();
        }
        if (_EndPointWallOtherPoint != null)
        {
            _EndPointWallOtherPoint.Clear();
        }
    }
}
