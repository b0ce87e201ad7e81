/*
 * Decides whether a point lies inside or outside a room outline given as a list of wall GUIDs, and
 * also holds small scene and file helpers. The ray-casting tests look up each wall's two endpoints
 * and skip any wall that is missing, marked deleted, or lacks an endpoint. The ray helpers nudge
 * the probe point and rescan when the ray passes near a wall vertex. The helpers measure door,
 * window and hole area on a wall, find the far endpoint of a wall, test two furniture boxes for
 * overlap, and set up furniture colliders. Others return a cached texture, build platform-specific
 * local paths for shaders, furniture, panoramas and house JSON, and create or delete local files.
 * Most methods first write a trace line through shareMethods.AddDiagnosisLogStrMessage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using System.IO;
using DG.Tweening;
using System.Runtime.InteropServices;

public partial class ShareMethods : MonoBehaviour
{
    //检测单点是否在房间内部【棚外】
    public static bool TriangleInPolygonOuterOtherV2(List<string> wallList, Vector2 p1)
    {

        shareMethods.AddDiagnosisLogStrMessage("TriangleInPolygonOuterOther p1 = " + p1);
        // Vertices are gathered wall by wall in list order: begin point, end point, then any
        // interior arc points. Consecutive walls therefore each add their own copy of a shared
        // corner.
        List<Vector2> polygon = new List<Vector2>();
        foreach (string guid in wallList)
        {
            // Unknown GUIDs and walls with DeleteStatus 1 add nothing to the outline.
            RoomWallDto tempWallObj = GetWallDataByGUID(guid);
            if (tempWallObj == null)
            {
                continue;
            }

            if (tempWallObj.DeleteStatus == 1)
            {
                continue;
            }

            RoomPointDto gPoint11 = null, gPoint22 = null;
            GetWallBeginAndEndPoint(tempWallObj, out gPoint11, out gPoint22);

            // A wall whose begin or end point cannot be resolved adds no vertices at all, not even
            // arc points.
            if (gPoint11 != null && gPoint22 != null)
            {
                // The stored coordinates are cast to float, and only x and y are used.
                Vector2 gP1 = new Vector2((float)gPoint11.x, (float)gPoint11.y), gP2 = new Vector2((float)gPoint22.x, (float)gPoint22.y);
                polygon.Add(gP1);
                polygon.Add(gP2);

                GaiaDrawingEnginee.GaiaWall gw = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(tempWallObj.gUID);
                if (gw != null)
                {
                    if (gw.isArcWall)
                    {
                        if (gw.unityArcPoints != null && gw.unityArcPoints.Count > 0)
                        {
                            // Arc points are taken from index 1 to Count-2, so the first and last
                            // entries are never added. An arc list with two or fewer points adds
                            // nothing here.
                            for (int j1 = 1; j1 < gw.unityArcPoints.Count - 1; j1++)
                            {
                                Vector3 tempP = gw.unityArcPoints[j1];
                                Vector2 tempPnt = Vector2.zero;
                                // The z of each arc point is dropped and only its x and y go into
                                // the 2D outline.
                                tempPnt.x = tempP.x;
                                tempPnt.y = tempP.y;
                                polygon.Add(tempPnt);
                            }
                        }
                    }

                }

            }

        }


        // The in/out decision itself is made by TriangleInPolygonOuterOther on the shared math
        // instance, using the vertex list built above.
        return DrawRoomScript.drawRoomScript.shareMathD.TriangleInPolygonOuterOther(polygon, p1);
    }

    /// <summary>
    /// Returns true only when both axis ray tests report no hit for p1, and false when either the
    /// horizontal-scan or the vertical-scan helper reports a hit. The ray helpers read wall
    /// endpoints straight from the wall GUID list.
    /// </summary>
    public static bool TriangleInPolygonOuterOther_dilitech(List<string> wallList, Vector2 p1)
    {

        shareMethods.AddDiagnosisLogStrMessage("TriangleInPolygonOuterOther p1 = " + p1);
        List<Vector2> polygon = new List<Vector2>();
        foreach (string guid in wallList)
        {
            RoomWallDto tempWallObj = GetWallDataByGUID(guid);
            if (tempWallObj == null)
            {
                continue;
            }
            if (tempWallObj.DeleteStatus == 1)
            {
                continue;
            }
            RoomPointDto gPoint11 = null, gPoint22 = null;

            GetWallBeginAndEndPoint(tempWallObj, out gPoint11, out gPoint22);

            if (gPoint11 != null && gPoint22 != null)
            {
                Vector2 gP1 = new Vector2((float)gPoint11.x, (float)gPoint11.y), gP2 = new Vector2((float)gPoint22.x, (float)gPoint22.y);
                polygon.Add(gP1);
                polygon.Add(gP2);

                GaiaDrawingEnginee.GaiaWall gw = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(tempWallObj.gUID);
                if (gw != null)
                {
                    if (gw.isArcWall && gw.unityArcPoints != null && gw.unityArcPoints.Count > 0)
                    {
                        for (int j1 = 1; j1 < gw.unityArcPoints.Count - 1; j1++)
                        {
                            Vector3 tempP = gw.unityArcPoints[j1];
                            Vector2 tempPnt = Vector2.zero;
                            tempPnt.x = tempP.x;
                            tempPnt.y = tempP.y;
                            polygon.Add(tempPnt);
                        }
                    }

                }

            }

        }

        //寻找射线会出错，必须走横向或纵向的射线
        if (GuidelinesRay_X(wallList, p1) || GuidelinesRay_Y(wallList, p1))
        {
            // Example: for walls forming the square (0,0),(10,0),(10,10),(0,10) and p1 = (5,5),
            // GuidelinesRay_X's sibling GuidelinesRay_Y finds the right wall at x = 10. Since 5 <
            // 10 its parity flips to true, so this method returns false.
            return false;
        }
        return true;
    }
    /// <summary>
    /// Casts a ray from pt toward increasing x along the line y = pt.y and counts wall crossings by
    /// parity: an odd count gives true. A point within 1 unit of a crossing also gives true at
    /// once.
    /// </summary>
    static bool GuidelinesRay_Y(List<string> polygon, Vector2 pt)
    {
        shareMethods.AddDiagnosisLogStrMessage("GuidelinesRay_Y");
        bool result = false;
        // The outer loop runs another full pass whenever pt is nudged off a wall vertex. Each pass
        // starts counting from scratch.
        bool wait = true;
        int i = 0;
        while (wait)
        {
            wait = false;
            // The result is reset here so crossings counted before a nudge do not carry into the
            // next pass.
            result = false;
            foreach (string guid in polygon)
            {
                RoomWallDto tempWallObj = GetWallDataByGUID(guid);
                if (tempWallObj == null)
                {
                    continue;
                }
                if (tempWallObj.DeleteStatus == 1)
                {
                    continue;
                }

                RoomPointDto gPoint11 = null, gPoint22 = null;
                GetWallBeginAndEndPoint(tempWallObj, out gPoint11, out gPoint22);

                if (gPoint11 != null && gPoint22 != null)
                {
                    // The check is strict on both sides, so a wall whose end y equals pt.y exactly
                    // is handled by the vertex branch below instead.
                    if ((gPoint11.y < pt.y && pt.y < gPoint22.y) || (gPoint22.y < pt.y && pt.y < gPoint11.y))
                    {
                        // A wall whose endpoints both lie left of pt cannot cross a ray going
                        // toward +x, so it is skipped without computing the intersection.
                        if (pt.x <= gPoint11.x || pt.x <= gPoint22.x)
                        {
                            // This is the x where the wall crosses y = pt.y, by linear
                            // interpolation. The divisor is non-zero because the branch above
                            // requires the two end y values to differ. Example: wall
                            // (10,0)-(10,10) with pt.y = 5 gives 5*0/10+10 = 10.
                            float xinters = (float)((pt.y - gPoint11.y) * (gPoint22.x - gPoint11.x) / (gPoint22.y - gPoint11.y) + gPoint11.x);
                            if (pt.x < xinters)
                            {
                                // Each crossing to the right of pt flips inside/outside parity.
                                result = !result;
                            }
                            else if (Mathf.Abs(pt.x - xinters) < 1)
                            {
                                // A crossing less than 1 unit from pt counts as lying on the wall
                                // and ends this pass with true.
                                result = true; break;
                            }
                        }
                    }
                    else if (Mathf.Abs(pt.y - (float)gPoint11.y) < 1 || Mathf.Abs(pt.y - (float)gPoint22.y) < 1)
                    {
                        // The ray passes within 1 unit of a wall end y. If that wall's begin point
                        // lies to the right, pt.y moves by 1, away from the begin point, and the
                        // scan restarts. Because Vector2 is a struct, the caller's point is never
                        // changed.
                        if (pt.x < gPoint11.x)
                        {
                            if (gPoint11.y > gPoint22.y)
                            {
                                pt.y = pt.y - 1;
                            }
                            else
                            {
                                pt.y = pt.y + 1;
                            }
                            // wait = true with break abandons this pass and reruns the whole wall
                            // list with the shifted pt.
                            wait = true;
                            break;
                        }
                    }
                    else if (Mathf.Abs((float)gPoint11.y - (float)gPoint22.y) < 1 && Mathf.Abs(pt.y - (float)gPoint11.y) < 1)
                    {
                        if ((gPoint11.x < pt.x && pt.x < gPoint22.x) || (gPoint22.x < pt.x && pt.x < gPoint11.x))
                        {
                            result = true; break;
                        }
                    }
                }

            }
            i++;
            // i goes up after every pass, so at most 1001 passes run. Past that, the parity of the
            // last pass is returned.
            if (i > 1000) { break; }
        }

        return result;
    }
    /// <summary>
    /// Mirror of GuidelinesRay_Y with the axes swapped: the ray goes from pt toward increasing y
    /// along x = pt.x, with the same parity toggle, the same 1-unit on-wall test and the same
    /// vertex nudge, here applied to pt.x.
    /// </summary>
    static bool GuidelinesRay_X(List<string> polygon, Vector2 pt)
    {
        shareMethods.AddDiagnosisLogStrMessage("GuidelinesRay_X");
        bool result = false;
        bool wait = true;
        int i = 0;
        while (wait)
        {
            wait = false;
            result = false;
            foreach (string guid in polygon)
            {
                RoomWallDto tempWallObj = GetWallDataByGUID(guid);
                if (tempWallObj == null)
                {
                    continue;
                }
                if (tempWallObj.DeleteStatus == 1)
                {
                    continue;
                }
                RoomPointDto gPoint11 = null, gPoint22 = null;
                GetWallBeginAndEndPoint(tempWallObj, out gPoint11, out gPoint22);
                if (gPoint11 != null && gPoint22 != null)
                {
                    if ((gPoint11.x < pt.x && pt.x < gPoint22.x) || (gPoint22.x < pt.x && pt.x < gPoint11.x))
                    {
                        if (pt.y <= gPoint11.y || pt.y <= gPoint22.y)
                        {
                            // This is the y where the wall crosses x = pt.x. The divisor is
                            // non-zero because the two end x values differ strictly. Example: wall
                            // (0,10)-(10,10) with pt.x = 5 gives 5*0/10+10 = 10.
                            float yinters = (float)((pt.x - gPoint11.x) * (gPoint22.y - gPoint11.y) / (gPoint22.x - gPoint11.x) + gPoint11.y);
                            if (pt.y < yinters)
                            {
                                result = !result;
                            }
                            else if (Mathf.Abs(pt.y - yinters) < 1)
                            {
                                result = true; break;
                            }
                        }
                    }
                    else if (Mathf.Abs(pt.x - (float)gPoint11.x) < 1 || Mathf.Abs(pt.x - (float)gPoint22.x) < 1)
                    {
                        if (pt.y < gPoint11.y)
                        {
                            if (gPoint11.x > gPoint22.x)
                            {
                                // The nudge moves pt.x by 1, toward the end point's side, and the
                                // following break restarts the scan.
                                pt.x = pt.x - 1;
                            }
                            else
                            {
                                pt.x = pt.x + 1;
                            }
                            wait = true;
                            break;
                        }
                    }
                    else if (Mathf.Abs((float)gPoint11.x - (float)gPoint22.x) < 1 && Mathf.Abs(pt.x - (float)gPoint11.x) < 1)
                    {
                        if ((gPoint11.y < pt.y && pt.y < gPoint22.y) || (gPoint22.y < pt.y && pt.y < gPoint11.y))
                        {
                            result = true; break;
                        }
                    }
                }

            }
            i++;
            // This private variant allows up to 1001 passes before it returns the last parity.
            if (i > 1000) { break; }
        }

        return result;
    }

    //查询射线方向判断点是否在棚内 纵向射线
    public static bool GuidelinesRay_Y(List<string> polygon, Vector2 pt,
        Dictionary<string, RoomPointDto> roomPointDefDic, Dictionary<string, RoomWallDto> roomWallDefDic)
    {
        // Same horizontal-ray parity test as the private overload, but walls and points come from
        // the given dictionaries instead of the global lookups. This lets it run against data that
        // is not the current program's.
        shareMethods.AddDiagnosisLogStrMessage("GuidelinesRay_Y");
        bool result = false;
        bool wait = true;
        int i = 0;
        while (wait)
        {
            wait = false;
            result = false;
            foreach (string guid in polygon)
            {
                RoomWallDto tempWallObj = null;
                // A GUID missing from roomWallDefDic leaves tempWallObj null, so that wall is
                // skipped.
                if (roomWallDefDic.ContainsKey(guid))
                {
                    tempWallObj = roomWallDefDic[guid];
                }
                if (tempWallObj == null)
                {
                    continue;
                }
                if (tempWallObj.DeleteStatus == 1)
                {
                    continue;
                }

                RoomPointDto gPoint11 = null;
                // Each endpoint is resolved only if its GUID is non-empty and present in
                // roomPointDefDic. Otherwise the wall is skipped in the check below.
                if (!string.IsNullOrEmpty(tempWallObj.BeginPointGUID))
                {
                    if (roomPointDefDic.ContainsKey(tempWallObj.BeginPointGUID))
                    {
                        gPoint11 = roomPointDefDic[tempWallObj.BeginPointGUID];
                    }
                }
                RoomPointDto gPoint22 = null;
                if (!string.IsNullOrEmpty(tempWallObj.EndPointGUID))
                {
                    if (roomPointDefDic.ContainsKey(tempWallObj.EndPointGUID))
                    {
                        gPoint22 = roomPointDefDic[tempWallObj.EndPointGUID];
                    }
                }

                if (gPoint11 != null && gPoint22 != null)
                {
                    if ((gPoint11.y < pt.y && pt.y < gPoint22.y) || (gPoint22.y < pt.y && pt.y < gPoint11.y))
                    {
                        if (pt.x <= gPoint11.x || pt.x <= gPoint22.x)
                        {
                            float xinters = (float)((pt.y - gPoint11.y) * (gPoint22.x - gPoint11.x) / (gPoint22.y - gPoint11.y) + gPoint11.x);
                            if (pt.x < xinters)
                            {
                                result = !result;
                            }
                            else if (Mathf.Abs(pt.x - xinters) < 1)
                            {
                                result = true; break;
                            }
                        }
                    }
                    else if (Mathf.Abs(pt.y - (float)gPoint11.y) < 1 || Mathf.Abs(pt.y - (float)gPoint22.y) < 1)
                    {
                        if (pt.x < gPoint11.x)
                        {
                            if (gPoint11.y > gPoint22.y)
                            {
                                pt.y = pt.y - 1;
                            }
                            else
                            {
                                pt.y = pt.y + 1;
                            }
                            wait = true;
                            break;
                        }
                    }
                    else if (Mathf.Abs((float)gPoint11.y - (float)gPoint22.y) < 1 && Mathf.Abs(pt.y - (float)gPoint11.y) < 1)
                    {
                        if ((gPoint11.x < pt.x && pt.x < gPoint22.x) || (gPoint22.x < pt.x && pt.x < gPoint11.x))
                        {
                            result = true; break;
                        }
                    }
                }

            }
            i++;
            // This overload stops after at most 4 passes (i reaches 4 > 3), so repeated vertex
            // nudges beyond that return the fourth pass's parity.
            if (i > 3) { break; }
        }

        return result;
    }

    //查询射线方向判断点是否在棚内 横向射线
    public static bool GuidelinesRay_X(List<string> polygon, Vector2 pt,
        Dictionary<string, RoomPointDto> roomPointDefDic, Dictionary<string, RoomWallDto> roomWallDefDic)
    {
        // Vertical-ray counterpart of the dictionary-based GuidelinesRay_Y. The ray goes toward
        // increasing y from pt, and walls and points are resolved through the two dictionaries.
        shareMethods.AddDiagnosisLogStrMessage("GuidelinesRay_X");
        bool result = false;
        bool wait = true;
        int i = 0;
        while (wait)
        {
            wait = false;
            result = false;
            foreach (string guid in polygon)
            {
                RoomWallDto tempWallObj = null;
                if (roomWallDefDic.ContainsKey(guid))
                {
                    tempWallObj = roomWallDefDic[guid];
                }
                if (tempWallObj == null)
                {
                    continue;
                }
                if (tempWallObj.DeleteStatus == 1)
                {
                    continue;
                }
                RoomPointDto gPoint11 = null;
                if (!string.IsNullOrEmpty(tempWallObj.BeginPointGUID))
                {
                    if (roomPointDefDic.ContainsKey(tempWallObj.BeginPointGUID))
                    {
                        gPoint11 = roomPointDefDic[tempWallObj.BeginPointGUID];
                    }
                }
                RoomPointDto gPoint22 = null;
                if (!string.IsNullOrEmpty(tempWallObj.EndPointGUID))
                {
                    if (roomPointDefDic.ContainsKey(tempWallObj.EndPointGUID))
                    {
                        gPoint22 = roomPointDefDic[tempWallObj.EndPointGUID];
                    }
                }
                if (gPoint11 != null && gPoint22 != null)
                {
                    if ((gPoint11.x < pt.x && pt.x < gPoint22.x) || (gPoint22.x < pt.x && pt.x < gPoint11.x))
                    {
                        if (pt.y <= gPoint11.y || pt.y <= gPoint22.y)
                        {
                            // The interpolated y of the wall at x = pt.x decides whether the
                            // crossing lies above pt, which toggles parity, or within 1 unit,
                            // which returns true.
                            float yinters = (float)((pt.x - gPoint11.x) * (gPoint22.y - gPoint11.y) / (gPoint22.x - gPoint11.x) + gPoint11.y);
                            if (pt.y < yinters)
                            {
                                result = !result;
                            }
                            else if (Mathf.Abs(pt.y - yinters) < 1)
                            {
                                result = true; break;
                            }
                        }
                    }
                    else if (Mathf.Abs(pt.x - (float)gPoint11.x) < 1 || Mathf.Abs(pt.x - (float)gPoint22.x) < 1)
                    {
                        if (pt.y < gPoint11.y)
                        {
                            if (gPoint11.x > gPoint22.x)
                            {
                                pt.x = pt.x - 1;
                            }
                            else
                            {
                                pt.x = pt.x + 1;
                            }
                            wait = true;
                            break;
                        }
                    }
                    else if (Mathf.Abs((float)gPoint11.x - (float)gPoint22.x) < 1 && Mathf.Abs(pt.x - (float)gPoint11.x) < 1)
                    {
                        if ((gPoint11.y < pt.y && pt.y < gPoint22.y) || (gPoint22.y < pt.y && pt.y < gPoint11.y))
                        {
                            result = true; break;
                        }
                    }
                }

            }
            i++;
            // As in the Y variant, at most 4 passes run before the current parity is returned.
            if (i > 3) { break; }
        }

        return result;
    }

    //获取墙上所有门窗洞的面积
    public static float GetWinDoorHoleAreaInWall(RoomWallDto _wall)
    {
        // Sums width × height over all live doors, holes and windows on the wall. Null entries and
        // entries with DeleteStatus 1 are skipped, and an empty set gives 0.
        shareMethods.AddDiagnosisLogStrMessage("GetWinDoorHoleAreaInWall");
        float areaOfWall = 0f;
        for (int i = 0; i < _wall.WallDoorList.Count; i++)
        {
            if (_wall.WallDoorList[i] == null || _wall.WallDoorList[i].DeleteStatus == 1)
            { continue; }
            // realSize is read as underscore-separated numbers, with field 0 as one side and field
            // 2 as the other, each divided by 1000. Example: "900_240_2100" adds 0.9 × 2.1 = 1.89.
            string[] size = _wall.WallDoorList[i].realSize.Split('_');
            areaOfWall += (float.Parse(size[0]) / 1000 * float.Parse(size[2]) / 1000);
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWinDoorHoleAreaInWall 1");
        // Holes use the same realSize layout and formula as doors.
        for (int i = 0; i < _wall.WallHoleList.Count; i++)
        {
            if (_wall.WallHoleList[i] == null || _wall.WallHoleList[i].DeleteStatus == 1)
            { continue; }
            string[] size = _wall.WallHoleList[i].realSize.Split('_');
            areaOfWall += (float.Parse(size[0]) / 1000 * float.Parse(size[2]) / 1000);
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWinDoorHoleAreaInWall 2");
        // Windows are summed last with the same formula, and the total of all three lists is
        // returned.
        for (int i = 0; i < _wall.WallWindowList.Count; i++)
        {
            if (_wall.WallWindowList[i] == null || _wall.WallWindowList[i].DeleteStatus == 1)
            { continue; }
            string[] size = _wall.WallWindowList[i].realSize.Split('_');
            areaOfWall += (float.Parse(size[0]) / 1000 * float.Parse(size[2]) / 1000);
        }
        return areaOfWall;
    }

    //给定一个墙对象，查找它的另一个点
    public static void GetWallAndFindAnotherPoint(RoomWallDto wall, RoomPointDto point, out RoomPointDto otherPoint)
    {
        // otherPoint stays null unless a live wall in currentProgramData.WallList has the same
        // gUID and one of its endpoints matches point.gUID. Only then is the opposite endpoint
        // GUID resolved.
        shareMethods.AddDiagnosisLogStrMessage("GetWallAndFindAnotherPoint");
        otherPoint = null;
        string otherPointID = null;
        foreach (RoomWallDto wallObj in currentProgramData.WallList)
        {
            if (wallObj.DeleteStatus == 1) continue;
            // Matching is by gUID against the stored list, so the copy in WallList decides the
            // endpoints, not the passed-in object. A deleted copy is skipped.
            if (wall.gUID == wallObj.gUID)
            {
                if (wallObj.BeginPointGUID == point.gUID)
                {
                    otherPointID = wallObj.EndPointGUID;
                    break;
                }
                else if (wallObj.EndPointGUID == point.gUID)
                {
                    otherPointID = wallObj.BeginPointGUID;
                    break;
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWallAndFindAnotherPoint 1");
        // If the GUID is found but GetPointDataByGUID cannot resolve it, the null it returns is
        // passed through.
        if (otherPointID != null)
        {
            otherPoint = GetPointDataByGUID(otherPointID);
        }

    }

    //判断两个物体是否相交，主要判断家具BOX-Collider的碰撞
    public static bool isTwoFunitureIntersect(GameObject fur1, GameObject fur2)
    {
        // Treats each object as a rectangle centred on its local position, sized by its
        // BoxCollider, and reports overlap on x and y only. z is ignored.
        shareMethods.AddDiagnosisLogStrMessage("isTwoFunitureIntersect");
        bool flag = false;
        float disX = Mathf.Abs(fur1.transform.localPosition.x - fur2.transform.localPosition.x);
        float disY = Mathf.Abs(fur1.transform.localPosition.y - fur2.transform.localPosition.y);
        // Two boxes overlap on an axis when their centres are closer than the sum of their half
        // sizes.
        float limiteX = fur1.GetComponent<BoxCollider>().size.x / 2 + fur2.GetComponent<BoxCollider>().size.x / 2;
        float limiteY = fur1.GetComponent<BoxCollider>().size.y / 2 + fur2.GetComponent<BoxCollider>().size.y / 2;
        // The comparison is strict, so boxes that only touch do not count. Example: x positions 0
        // and 3 with box widths 4 and 2 give limit 3 and distance 3, so the result is false.
        if (disY < limiteY && disX < limiteX)
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// Prepares a loaded product model for picking. Parts whose name contains "XNT" become hidden
    /// collision meshes with a FurnitureInfo3D registered in CHouse3D.FurnitureInfoList, while
    /// other parts lose their BoxCollider and, in the mini version, get the default 3D layer.
    /// </summary>
    public static void ModificationObjCollider(GameObject productObj, bool isMiniVersion)
    {
        shareMethods.AddDiagnosisLogStrMessage("ModificationObjCollider");
        if (productObj != null)
        {
            // For a root named "guizaoni", the child "Furniture_XNT" itself is processed, and
            // productObj is then reassigned to that child for the rest of the method.
            if (productObj.name == "guizaoni")
            {
                productObj = productObj.transform.Find("Furniture_XNT").transform.gameObject;
                if (!productObj.name.Contains("XNT"))
                {
                    if (isMiniVersion)
                    {
                        Model3DLayer.setModel3DDefaultLayer(productObj);
                    }
                }
                // For non-XNT objects only the BoxCollider is removed. XNT objects are handled in
                // the else branch.
                if (productObj.GetComponent<BoxCollider>() != null && !productObj.name.Contains("XNT"))
                {
                    BoxCollider.Destroy(productObj.GetComponent<BoxCollider>());
                }
                else
                {
                    if (productObj.name.Contains("XNT"))
                    {
                        if (productObj.GetComponent<MeshRenderer>() != null)
                        {
                            productObj.GetComponent<MeshRenderer>().enabled = false;
                        }

                        // A BoxCollider is added if missing and then disabled, so the MeshCollider
                        // added next is the active collider.
                        if (productObj.GetComponent<BoxCollider>() == null)
                            productObj.AddComponent<BoxCollider>();
                        productObj.GetComponent<BoxCollider>().enabled = false;
                        if (productObj.GetComponent<MeshCollider>() == null)
                            productObj.AddComponent<MeshCollider>();
                        if (productObj.GetComponent<MeshCollider>() == null)
                        {
                            productObj.AddComponent<MeshCollider>();
                        }
                        // A new FurnitureInfo3D is added and registered on every call, so calling
                        // this twice on the same object adds a second one.
                        FurnitureInfo3D furInfo = productObj.AddComponent<FurnitureInfo3D>();

                        string nameString = productObj.name;
                        // The product id is the name up to the first underscore. Example:
                        // "Furniture_XNT" gives "Furniture".
                        if (productObj.name.Contains("_"))
                        {
                            nameString = productObj.name.Split('_')[0];
                        }
                        furInfo.myProGUID = nameString;
                        // The registered furniture is the grandparent of the XNT object.
                        furInfo.furniture = productObj.transform.parent.gameObject.transform.parent.gameObject;
                        CHouse3D.FurnitureInfoList.Add(furInfo);
                    }
                }
            }
            shareMethods.AddDiagnosisLogStrMessage("ModificationObjCollider 1");
            // Only the children of the first child are visited, not deeper descendants, and not
            // other direct children.
            if (productObj.transform.childCount > 0)
            {
                for (int i = 0; i < productObj.transform.GetChild(0).childCount; i++)
                {
                    GameObject curObj = productObj.transform.GetChild(0).GetChild(i).gameObject;
                    if (!curObj.name.Contains("XNT"))
                    {
                        if(isMiniVersion)
                        {
                            Model3DLayer.setModel3DDefaultLayer(curObj);
                        }
                    }
                    if (curObj.GetComponent<BoxCollider>() != null && !curObj.name.Contains("XNT"))
                    {
                        BoxCollider.Destroy(curObj.GetComponent<BoxCollider>());
                    }
                    else
                    {
                        if (curObj.name.Contains("XNT"))
                        {
                            if (curObj.GetComponent<MeshRenderer>() != null)
                            {
                                curObj.GetComponent<MeshRenderer>().enabled = false;
                            }
                            if (curObj.GetComponent<BoxCollider>() == null)
                                curObj.AddComponent<BoxCollider>();
                            curObj.GetComponent<BoxCollider>().enabled = false;
                            if (curObj.GetComponent<MeshCollider>() == null)
                                curObj.AddComponent<MeshCollider>();
                            // Unlike the "guizaoni" branch, these parts are also tagged
                            // "Furniture".
                            curObj.tag = "Furniture";
                            FurnitureInfo3D furInfo = curObj.AddComponent<FurnitureInfo3D>();
                            // The id here comes from productObj's name, not the child's. Example:
                            // a product named "A12_3" gives "A12" for every XNT child.
                            string nameString = productObj.name;
                            if (productObj.name.Contains("_"))
                            {
                                nameString = productObj.name.Split('_')[0];
                            }
                            furInfo.myProGUID = nameString;
                            // For these parts the registered furniture is productObj itself, not a
                            // grandparent.
                            furInfo.furniture = productObj;
                            CHouse3D.FurnitureInfoList.Add(furInfo);
                        }
                    }
                }
            }
        }
    }

    //通过URL搜索开始预加载贴图
    public static Texture2D searchDownLoadTexture(string url)
    {
        // Looks up an already loaded texture by URL in shareMethods.textureAssetDic.
        shareMethods.AddDiagnosisLogStrMessage("searchDownLoadTexture");
        // On a cache miss a new 0×0 ARGB32 texture without mipmaps is returned, so callers never
        // get null.
        Texture2D tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        if (shareMethods.textureAssetDic.ContainsKey(url))
        {
            tex = shareMethods.textureAssetDic[url];
        }
        return tex;
    }

    //处理本地shaders路径
    public static string ReturnChooseShaderPath(string path)
    {
        shareMethods.AddDiagnosisLogStrMessage("ReturnChooseShaderPath path=" + path);
        // Only the file name of the incoming path or URL is kept, and the folder comes from the
        // running platform.
        string resName = Path.GetFileName(path);

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            path = Application.dataPath.Replace("Assets", "AssetBundles") + "/";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // On the Windows editor, "Assets" is removed from the data path and every '/' becomes
            // '\'. Example: "C:/Proj/Assets" becomes "C:\Proj\AssetBundles\".
            path = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\";
            path = path.Replace("/", "\\");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/APP/Furnitures/Shader/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            path = CSencesController.strAndroidPath + "Shader/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = Application.persistentDataPath + "/App/Shader/";
        }


        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = path + resName;
        }
        else
        {
            path = "file://" + path + resName;
        }
        shareMethods.AddDiagnosisLogStrMessage("ReturnChooseShaderPath 222 path=" + path);
        return path;
    }

    //处理本地家具路径
    public static string ReturnChoosePath(string path, string productID = null)
    { 
        // Builds the local file location of a furniture asset from its download path. The folder
        // is chosen by platform, optionally narrowed to a product subfolder or a category-model
        // folder.
        string resName = Path.GetFileName(path);

        // A real product id gets a trailing "/" so it forms a subfolder. A null id concatenates as
        // nothing, leaving the base folder.
        if (productID != null && productID != string.Empty && productID.Length > 0 && productID != "null")
        {
            productID = productID + "/";
        }

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            if (path.ToLower().Contains("productcategorystandardmodels"))
            {
                string u = path.Replace("http://", string.Empty);
                string[] v = u.Split('/');
                if (v.Length >= 3 && v[1].ToLower() == "productcategorystandardmodels")
                {
                    path = Application.dataPath.Replace("Assets", "AssetBundles") + "/CategoryModel/" + v[2] + "/";
                }
                else
                {
                    path = Application.dataPath.Replace("Assets", "AssetBundles") + "/" + productID;
                }
            }
            else
            {
                path = Application.dataPath.Replace("Assets", "AssetBundles") + "/" + productID;
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The Windows editor and the desktop players ignore the category branch and always use
            // the product folder. The slash replacement also turns the id's trailing "/" into '\'.
            path = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\" + productID;
            path = path.Replace("/", "\\");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (path.ToLower().Contains("productcategorystandardmodels"))
            {
                string u = path.Replace("http://", string.Empty);
                string[] v = u.Split('/');
                if (v.Length >= 3 && v[1].ToLower() == "productcategorystandardmodels")
                {
                    path = Application.persistentDataPath + "/APP/CategoryModel/" + v[2] + "/";
                }
                else
                {
                    path = Application.persistentDataPath + "/APP/Furnitures/" + productID;
                }
            }
            else
            {
                path = Application.persistentDataPath + "/APP/Furnitures/" + productID;
            }
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (path.ToLower().Contains("productcategorystandardmodels"))
            {
                string u = path.Replace("http://", string.Empty);
                string[] v = u.Split('/');
                if (v.Length >= 3 && v[1].ToLower() == "productcategorystandardmodels")
                {
                    path = CSencesController.strAndroidPath + "CategoryModel/" + v[2] + "/";
                }
                else
                {
                    path = CSencesController.strAndroidPath + "Furnitures/" + productID;
                }
            }
            else
            {
                path = CSencesController.strAndroidPath + "Furnitures/" + productID;
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = Application.persistentDataPath + "/App/Furnitures/" + productID;
        }


        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = path + resName;
        }
        else
        {
            path = "file://" + path + resName;
        }

        return path;
    }

    //处理本地全景图地址
    public static string ReturnPanoramaChoosePath(string path, string FangAnID)
    {

        // Builds the local location of a panorama file, keeping only the incoming file name.
        string resName = Path.GetFileName(path);

        // The id "0" uses the shared FangAnBrowse folder. Any other id adds a subfolder named
        // after it.
        if (FangAnID == "0")
        {
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                path = Application.dataPath.Replace("Assets", "AssetBundles") + "/";
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\";
                path = path.Replace("/", "\\");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = Application.persistentDataPath + "/APP/FangAnBrowse/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                path = CSencesController.strAndroidPath + "FangAnBrowse/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                path = Application.persistentDataPath + "/App/FangAnBrowse/";
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                path = Application.dataPath.Replace("Assets", "AssetBundles") + "/" + FangAnID + "/";
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\" + FangAnID + "\\";
                path = path.Replace("/", "\\");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = Application.persistentDataPath + "/APP/FangAnBrowse/" + FangAnID + "/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                path = CSencesController.strAndroidPath + "FangAnBrowse/" + FangAnID + "/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                path = Application.persistentDataPath + "/App/FangAnBrowse/" + FangAnID + "/";
            }
        }


        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = path + resName;
        }
        else
        {
            path = "file://" + path + resName;
        }

        return path;
    }

    //处理本地户型路径
    public static string ReturnAIRoomHouseJsonChoosePath(string path)
    {
        shareMethods.AddDiagnosisLogStrMessage("ReturnAIRoomHouseJsonChoosePath path=" + path);
        string resName = Path.GetFileName(path);

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            path = Application.dataPath.Replace("Assets", "AssetBundles") + "/";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\";
            path = path.Replace("/", "\\");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/APP/Others/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            path = CSencesController.strAndroidPath + "Others/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = Application.persistentDataPath + "/App/Others/";
        }


        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = path + resName;
        }
        else
        {
            path = "file://" + path + resName;
        }
        shareMethods.AddDiagnosisLogStrMessage("ReturnAIRoomHouseJsonChoosePath 22 path=" + path);
        return path;
    }

    //创建本地文件
    public static void CreateAssetsFile(string path, byte[] info, int length)
    {
        // The last segment after splitting the path is taken as the file name, using '\' in the
        // Windows editor and '/' elsewhere.
        string[] folderName = path.Split('/');
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            folderName = path.Split('\\');
        }

        // The directory is derived by removing that file name from the path. The Windows player
        // uses Path.GetDirectoryName instead.
        string currPath = path.Replace(folderName[folderName.Length - 1], string.Empty);
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            currPath = Path.GetDirectoryName(path);
        }

        // Missing directories are created before writing, since FileStream cannot create them.
        if (!Directory.Exists(currPath)) { Directory.CreateDirectory(currPath); }

        // FileMode.Create overwrites any existing file, and only the first length bytes of info
        // are written.
        FileStream file = new FileStream(path, FileMode.Create);
        file.Write(info, 0, length);
        file.Close();
        file.Dispose();
    }

    //删除本地文件
    public static void DeleteAssetsFile(string path)
    {
        // Deletes the file only if it exists, so a missing file is a no-op.
        shareMethods.AddDiagnosisLogStrMessage("DeleteAssetsFile path=" + path);
        FileInfo file = new FileInfo(path);
        if (file.Exists)
        {
            file.Delete();
        }
    }
}
