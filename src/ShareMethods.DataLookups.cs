/*
 * Looks up and places drawing data for a floor-plan editor built on the shared program data:
 * rooms, walls, points, products, doors, windows, holes and the 2D/3D scene objects named after
 * their GUIDs. Most lookups scan the lists in currentProgramData and match by GUID. Some match
 * exactly, some by substring containment, and some skip entries whose DeleteStatus is 1. The
 * geometric helpers turn wall and corner coordinates into label positions, normalized UVs, meshes
 * and ordered room outlines. They lean on shareMathD for perpendicular feet and wall offset
 * rectangles, and on other ShareMethods lookups such as GetWallDataByGUID and
 * GetWallBeginAndEndPoint.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public partial class ShareMethods : MonoBehaviour

{
    /// <summary>
    /// 设置面积Lable和名称Lable的选中坐标Label的LocalPosition
    /// </summary>
    /// <param name="label"></param>
    public static void setAreaAndNameLabelLocalPosition(UILabel arealabel, UILabel namelabel, List<Vector2> cornerPoints)
    {
        //根据角点设置Label的位置
        if (cornerPoints.Count > 0 && arealabel != null && namelabel != null)
        {
            // The loop below turns these four values into a bounding box: tempUpY ends as min x,
            // tempDownY as max y, tempLeftX as max x and tempRightX as min y. Each seed comes from
            // the axis it is compared on, so the first corner also takes part in the loop.
            float tempUpY = cornerPoints[0].x;
            float tempDownY = cornerPoints[0].y;

            float tempLeftX = cornerPoints[0].x;
            float tempRightX = cornerPoints[0].y;

            foreach (Vector2 vect in cornerPoints)
            {
                if (vect.x < tempUpY)
                {
                    tempUpY = vect.x;
                }

                if (vect.y > tempDownY)
                {
                    tempDownY = vect.y;
                }

                if (vect.x > tempLeftX)
                {
                    tempLeftX = vect.x;
                }

                if (vect.y < tempRightX)
                {
                    tempRightX = vect.y;
                }
            }

            // newV2 is the bounding-box center, e.g. corners (0,0),(200,0),(200,100),(0,100) give
            // (100,50); the area label sits 12 below it and the name label 12 above.
            Vector2 newV2 = new Vector2((tempUpY + tempLeftX) / 2, (tempRightX + tempDownY) / 2);
            arealabel.gameObject.transform.localPosition = new Vector3(newV2.x, newV2.y - 12, 0);
            namelabel.gameObject.transform.localPosition = new Vector3(newV2.x, newV2.y + 12, 0);
            // Probes 60 to each side of the center decide whether the labels should shift
            // sideways: a probe inside while its opposite is outside means the center is near a
            // concave or narrow part.
            Vector2 leftPoint = new Vector2(newV2.x - 60, newV2.y);
            Vector2 rightPoint = new Vector2(newV2.x + 60, newV2.y);

            Dest.Math.Polygon2 polyGon = new Dest.Math.Polygon2(cornerPoints.ToArray());
            // Edges must be rebuilt from the vertex array before any ContainsSimple test on this
            // polygon.
            polyGon.UpdateEdges();

            bool leftBool = polyGon.ContainsSimple(leftPoint);
            bool rightBool = polyGon.ContainsSimple(rightPoint);

            // Only the left probe is inside, so both labels move 120 left. If either label's own
            // position then falls outside, the pair slides 12 in the other direction, so the upper
            // and lower offsets are now 24 and 12 from the center line.
            if (leftBool && !rightBool)
            {
                arealabel.gameObject.transform.localPosition = new Vector3(newV2.x - 120, newV2.y - 12, 0);
                namelabel.gameObject.transform.localPosition = new Vector3(newV2.x - 120, newV2.y + 12, 0);

                Vector2 leftPoint1 = new Vector2(newV2.x - 120, newV2.y - 12);
                Vector2 leftPoint2 = new Vector2(newV2.x - 120, newV2.y + 12);

                bool leftBool1 = polyGon.ContainsSimple(leftPoint1);
                bool leftBool2 = polyGon.ContainsSimple(leftPoint2);

                // The lower slot is outside, so the pair moves up: area at +12 and name at +24.
                // The upper slot is only tried when the lower one is inside.
                if (!leftBool1)
                {
                    arealabel.gameObject.transform.localPosition = new Vector3(newV2.x - 120, newV2.y + 12, 0);
                    namelabel.gameObject.transform.localPosition = new Vector3(newV2.x - 120, newV2.y + 24, 0);
                }
                else if (!leftBool2)
                {
                    arealabel.gameObject.transform.localPosition = new Vector3(newV2.x - 120, newV2.y - 24, 0);
                    namelabel.gameObject.transform.localPosition = new Vector3(newV2.x - 120, newV2.y - 12, 0);
                }
            }
            else if (!leftBool && rightBool)
            {
                arealabel.gameObject.transform.localPosition = new Vector3(newV2.x + 120, newV2.y - 12, 0);
                namelabel.gameObject.transform.localPosition = new Vector3(newV2.x + 120, newV2.y + 12, 0);

                Vector2 rightPoint1 = new Vector2(newV2.x + 120, newV2.y - 12);
                Vector2 rightPoint2 = new Vector2(newV2.x + 120, newV2.y + 12);

                bool rightBool1 = polyGon.ContainsSimple(rightPoint1);
                bool rightBool2 = polyGon.ContainsSimple(rightPoint2);

                if (!rightBool1)
                {
                    arealabel.gameObject.transform.localPosition = new Vector3(newV2.x + 120, newV2.y + 12, 0);
                    namelabel.gameObject.transform.localPosition = new Vector3(newV2.x + 120, newV2.y + 24, 0);
                }
                else if (!rightBool2)
                {
                    arealabel.gameObject.transform.localPosition = new Vector3(newV2.x + 120, newV2.y - 24, 0);
                    namelabel.gameObject.transform.localPosition = new Vector3(newV2.x + 120, newV2.y - 12, 0);
                }

            }
            else if (!leftBool && !rightBool && cornerPoints.Count > 2)
            {


                Vector2 firstPoint = cornerPoints[0];
                Vector2 secondPoint = cornerPoints[1];
                // verticalIntPoint is the midpoint of the first edge, from corner 0 to corner 1,
                // used as the start of a search across the room.
                Vector2 verticalIntPoint = Vector2.MoveTowards(firstPoint, secondPoint, Vector2.Distance(firstPoint, secondPoint) / 2);

                //寻找最近的两个点求射线与其线段的交点，求中间的点
                for (int i = 1; i < cornerPoints.Count; i++)
                {
                    Vector2 _pStart = cornerPoints[i];
                    Vector2 _pEnd = Vector2.zero;
                    // Edges run from corner i to corner i+1, and the last one closes back to
                    // cornerPoints[1], not to cornerPoints[0].
                    if (i == cornerPoints.Count - 1)
                    {
                        _pEnd = cornerPoints[1];
                    }
                    else
                    {
                        _pEnd = cornerPoints[i + 1];
                    }
                    bool isVerticalInt = false;
                    //求垂直交点的坐标
                    Vector2 tempPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(_pStart, _pEnd, verticalIntPoint, out isVerticalInt);
                    if (isVerticalInt)
                    {
                        // The halfway point between the two edges is accepted only if it and both
                        // label slots 12 above and below are inside. The first edge that passes
                        // wins. If none pass, the labels keep the bounding-box placement set
                        // above.
                        Vector2 centerPoint = Vector2.MoveTowards(verticalIntPoint, tempPoint, Vector2.Distance(verticalIntPoint, tempPoint) / 2);
                        bool containBool = polyGon.ContainsSimple(centerPoint);
                        bool containBool1 = polyGon.ContainsSimple(new Vector2(centerPoint.x, centerPoint.y - 12));
                        bool containBool2 = polyGon.ContainsSimple(new Vector2(centerPoint.x, centerPoint.y + 12));
                        if (containBool && containBool1 && containBool2)
                        {
                            arealabel.gameObject.transform.localPosition = new Vector3(centerPoint.x, centerPoint.y - 12, 0);
                            namelabel.gameObject.transform.localPosition = new Vector3(centerPoint.x, centerPoint.y + 12, 0);
                            break;
                        }
                    }

                }
            }
            polyGon = null;
        }
    }

    /// <summary>
    /// 根据房间数据计算房间的中心点
    /// </summary>
    /// <param name="cRoomDto"></param>
    /// <returns></returns>
    private static Vector2 GetRoomCenterSetLabelLocation(RoomDto cRoomDto, List<Vector2> cornerPoints)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRoomCenterSetLabelLocation start");

        // Returns (0,0) when cornerPoints is empty, because the loops never run.
        Vector2 resultPoint = new Vector2();
        List<Vector2> cornerPointsX = new List<Vector2>();
        List<Vector2> cornerPointsY = new List<Vector2>();
        for (int i = 0; i < cornerPoints.Count; i++)
        {
            shareMethods.AddDiagnosisLogStrMessage("GetRoomCenterSetLabelLocation cornerPoints = " + cornerPoints[i]);

            // Reorders the corners as all even indices followed by all odd ones. For four corners
            // p0..p3 the order is p0,p2,p1,p3, so the first pair checked is the diagonal p0–p2,
            // whose midpoint is the center of a rectangle.
            if (i % 2 == 0)
            {
                cornerPointsX.Add(cornerPoints[i]);
            }
            else
            {
                cornerPointsY.Add(cornerPoints[i]);
            }
        }

        List<Vector2> cornerPointsNew = new List<Vector2>();
        cornerPointsNew.AddRange(cornerPointsX);
        cornerPointsNew.AddRange(cornerPointsY);

        for (int i = 0; i < cornerPointsNew.Count; i++)
        {
            // Each step takes the midpoint of consecutive reordered corners, wrapping the last
            // back to the first. With four corners that gives p0–p2, p2–p1, p1–p3 and p3–p0.
            if (i == cornerPointsNew.Count - 1)
            {
                resultPoint = (cornerPointsNew[i] + cornerPointsNew[0]) / 2;
            }
            else
            {
                resultPoint = (cornerPointsNew[i] + cornerPointsNew[i + 1]) / 2;
            }

            // When TriangleInPolygonOuterOther returns true, the loop simply moves on to the next
            // midpoint.
            bool isInPro = TriangleInPolygonOuterOther(cRoomDto.WallGUIDList, resultPoint);
            if (!isInPro)
            {
                // Otherwise the midpoint is kept only if no wall has a perpendicular foot within
                // 50 units of it. The first midpoint that passes ends the search. If none passes,
                // the midpoint of the last and first corners is returned.
                bool isMinDistanceLineIntersection = false;
                foreach (string str in cRoomDto.WallGUIDList)
                {
                    RoomWallDto tempWall = GetWallDataByGUID(str);
                    RoomPointDto tempbeginpoint = null;
                    RoomPointDto tempendpoint = null;
                    if (tempWall != null)
                    {
                        GetWallBeginAndEndPoint(tempWall, out tempbeginpoint, out tempendpoint);
                    }

                    if (tempbeginpoint != null && tempendpoint != null)
                    {
                        bool isVerticalInt = false;
                        //求垂直交点的坐标
                        Vector2 verticalIntPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(new Vector2((float)tempbeginpoint.x, (float)tempbeginpoint.y), new Vector2((float)tempendpoint.x, (float)tempendpoint.y), resultPoint, out isVerticalInt);
                        if (isVerticalInt)
                        {
                            if (Vector2.Distance(resultPoint, verticalIntPoint) < 50)
                            {
                                isMinDistanceLineIntersection = true;
                                break;
                            }
                        }
                    }
                }
                if (!isMinDistanceLineIntersection)
                {
                    break;
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetRoomCenterSetLabelLocation end");

        return resultPoint;
    }

    /// <summary>
    /// 设置顶点的纹理坐标
    /// </summary>
    /// <param name="uvpoints">纹理坐标数组</param>
    /// <param name="tex"></param>
    /// <param name="roomPoint"></param>
    /// <returns></returns>
    #region

    public static Vector2[] SetPolygonUV(Vector2[] uvpoints, Texture2D tex, Vector2[] roomPoint)
    {
        shareMethods.AddDiagnosisLogStrMessage("SetPolygonUV start");

        float PolygonWidth = 0.0f;
        float PolygonHeight = 0.0f;

        Vector2 firstPoint = roomPoint[0];

        // Despite the names, tempUpY and tempDownY end as the min and max x of roomPoint, and
        // tempLeftX and tempRightX as the min and max y. roomPoint must hold at least one element.
        float tempUpY = firstPoint.x;
        float tempDownY = firstPoint.x;
        float tempLeftX = firstPoint.y;
        float tempRightX = firstPoint.y;

        //取顶点的宽高
        for (int i = 0; i < roomPoint.Length; i++)
        {
            Vector2 tempPoint = roomPoint[i];

            shareMethods.AddDiagnosisLogStrMessage("SetPolygonUV roomPoint[i] " + roomPoint[i]);

            if (tempUpY > tempPoint.x)
            {
                tempUpY = tempPoint.x;
            }

            if (tempDownY < tempPoint.x)
            {
                tempDownY = tempPoint.x;
            }

            if (tempLeftX > tempPoint.y)
            {
                tempLeftX = tempPoint.y;
            }

            if (tempRightX < tempPoint.y)
            {
                tempRightX = tempPoint.y;
            }
        }

        PolygonWidth = (tempDownY - tempUpY) * 100;
        PolygonHeight = (tempRightX - tempLeftX) * 100;

        for (int i = 0; i < uvpoints.Length; i++)
        {
            // Shifts each UV point so that the polygon's min corner becomes the origin, and clamps
            // any point with a negative shifted coordinate to (0,0).
            uvpoints[i] = new Vector2(uvpoints[i].x - tempUpY, uvpoints[i].y - tempLeftX);
            if (uvpoints[i].x < 0 || uvpoints[i].y < 0)
            {
                uvpoints[i] = new Vector2(0, 0);
            }
        }

        // After this loop, uvMinWidth and uvMinHeight hold the largest shifted x and y, despite
        // their names. They are the divisors used below.
        float uvWidth = uvpoints[0].x;
        float uvMinWidth = uvpoints[0].x;
        float uvHeight = uvpoints[0].y;
        float uvMinHeight = uvpoints[0].y;

        //计算Uv的宽高
        for (int i = 0; i < uvpoints.Length; i++)
        {
            Vector2 tempPoint = uvpoints[i];

            if (uvWidth > tempPoint.x)
            {
                uvWidth = tempPoint.x;
            }

            if (uvMinWidth < tempPoint.x)
            {
                uvMinWidth = tempPoint.x;
            }

            if (uvHeight > tempPoint.y)
            {
                uvHeight = tempPoint.y;
            }

            if (uvMinHeight < tempPoint.y)
            {
                uvMinHeight = tempPoint.y;
            }
        }

        float widthScale = (PolygonWidth - 15) / 480;
        float heightScale = (PolygonHeight - 15) / 480;

        for (int i = 0; i < uvpoints.Length; i++)
        {
            // Normalizes to 0..1 against the largest shifted values. For example, x range 2..6 and
            // y range 1..3 move point (4,2) to (2,1), and with maxima (4,2) it becomes (0.5,0.5).
            uvpoints[i] = new Vector2(uvpoints[i].x / uvMinWidth, uvpoints[i].y / uvMinHeight);
        }

        shareMethods.AddDiagnosisLogStrMessage("SetPolygonUV end");
        return uvpoints;
    }
    #endregion

    /// <summary>
    /// 生成Mesh
    /// </summary>
    /// <param name="vs">顶点坐标集合</param>
    /// <param name="uvs">UV纹理坐标集合</param>
    /// <param name="ts"></param>
    /// <returns></returns>
    public static Mesh DrawMesh(Vector3[] vs, Vector2[] uvs, int[] ts)
    {
        shareMethods.AddDiagnosisLogStrMessage("DrawMesh");
        Mesh mesh = new Mesh();
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex count. uvs must have the same length as vs.
        mesh.vertices = vs;
        mesh.uv = uvs;
        mesh.triangles = ts;
        // Bounds and normals are derived from the data just assigned, so they must be recomputed
        // after every geometry change.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();


        return mesh;
    }


    /// <summary>
    /// 划分区域，根据房间墙体的区域来，如果有墙体在区域内则是属于包含内墙的几何区域
    /// </summary>
    /// <param name="_wall"></param>
    /// <param name="meshAInRoom"></param>
    /// <param name="meshBInRoom"></param>
    public static void Get2DWallMeshInRoom(RoomWallDto _wall, out RoomDto meshAInRoom, out RoomDto meshBInRoom)
    {
        shareMethods.AddDiagnosisLogStrMessage("Get2DWallMeshInRoom start");

        // Both outputs stay null when the wall or either of its end points cannot be resolved.
        meshAInRoom = null;
        meshBInRoom = null;
        if (_wall != null)
        {
            RoomPointDto tempbeginpoint = null;
            RoomPointDto tempendpoint = null;
            GetWallBeginAndEndPoint(_wall, out tempbeginpoint, out tempendpoint);
            if (tempbeginpoint != null && tempendpoint != null)
            {
                // getp offsets the wall segment by 30 to build a four-point outline. The centers
                // of outline sides 0–1 and 3–2 serve as probe points for the two faces.
                Vector2[] PointList = DrawRoomScript.drawRoomScript.shareMathD.getp(new Vector2((float)tempbeginpoint.x, (float)tempbeginpoint.y), new Vector2((float)tempendpoint.x, (float)tempendpoint.y), 30);
                Vector2 meshA = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(PointList[0], PointList[1]);
                Vector2 meshB = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(PointList[3], PointList[2]);

                string TempGUID1 = GetLoactionInRoomInside(meshA);
                string TempGUID2 = GetLoactionInRoomInside(meshB);

                // The outputs are crossed: the room found at meshA's probe is returned as
                // meshBInRoom, and the room found at meshB's probe as meshAInRoom.
                if (TempGUID1 != null)
                {
                    meshBInRoom = GetRoomDtoDataByGUID(TempGUID1);
                }

                if (TempGUID2 != null)
                {
                    meshAInRoom = GetRoomDtoDataByGUID(TempGUID2);
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("Get2DWallMeshInRoom end");
    }
    /// <summary>
    /// 划分区域，根据房间墙体的区域来，如果有墙体在区域内则是属于包含内墙的几何区域
    /// </summary>
    /// <param name="wallobj"></param>
    /// <param name="meshAInRoom"></param>
    /// <param name="meshBInRoom"></param>
    /// <returns></returns>
    public static void Get3DWallMeshInRoom(GameObject wallObject, RoomWallDto _roomWall, out RoomDto meshAInRoom, out RoomDto meshBInRoom)
    {
        shareMethods.AddDiagnosisLogStrMessage("Get2DWallMeshInRoom start");

        meshAInRoom = null;
        meshBInRoom = null;
        if (wallObject != null && _roomWall != null)
        {
            // Child names are matched case-insensitively against WallMesh_A and WallMesh_B. A
            // missing child gives null, and GetWallMeshInRoom then returns null when
            // ProviderVersion is 1.
            GameObject wallMeshA = GetSubGameObjectBySubName(wallObject, "WallMesh_A");
            GameObject wallMeshB = GetSubGameObjectBySubName(wallObject, "WallMesh_B");
            meshAInRoom = GetWallMeshInRoom(_roomWall, wallMeshA);
            meshBInRoom = GetWallMeshInRoom(_roomWall, wallMeshB);
        }

        shareMethods.AddDiagnosisLogStrMessage("Get2DWallMeshInRoom end");
    }
    /// <summary>
    /// Finds the room on one face of a wall. Version 1 data raycasts from the face mesh down to the
    /// floor colliders, and any other version takes the first room that lists the wall.
    /// </summary>
    public static RoomDto GetWallMeshInRoom(RoomWallDto _wall, GameObject _wallMesh)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetWallMeshInRoom start");

        RoomDto result = null;
        if (currentProgramData.ProviderVersion == 1)
        {
            shareMethods.AddDiagnosisLogStrMessage("GetWallMeshInRoom ProviderVersion 1");
            if (_wallMesh != null)
            {
                MeshFilter mf = _wallMesh.GetComponent<MeshFilter>();
                // Takes the midpoint of mesh vertices 1 and 0 as the ray origin, then casts 1000
                // units straight down through all colliders.
                Vector3 p1 = mf.mesh.vertices[1];
                Vector3 p2 = mf.mesh.vertices[0];
                Vector3 verticalIntPoint = Vector3.MoveTowards(p1, p2, Vector3.Distance(p1, p2) / 2);
                RaycastHit[] hits = Physics.RaycastAll(verticalIntPoint, Vector3.down, 1000);
                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit hit = hits[i];
                    // The first hit in the returned array tagged Floor decides the room. The text
                    // before the first '_' in the collider's name is used as the room GUID.
                    if (hit.collider.CompareTag("Floor"))
                    {
                        result = GetRoomDtoDataByGUID(hit.collider.name.Split('_')[0]);
                        break;
                    }
                }
            }
        }
        else
        {
            shareMethods.AddDiagnosisLogStrMessage("GetWallMeshInRoom ProviderVersion 2");

            if (_wall != null)
            {
                // The face mesh is ignored here: the result is the first room whose wall list
                // contains the wall GUID, deleted rooms included.
                List<RoomDto> TempRoomDtoList = GetWallInRoom(_wall.gUID);
                if (TempRoomDtoList.Count > 0)
                {
                    result = TempRoomDtoList[0];
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetWallMeshInRoom end");

        return result;
    }

    /// <summary>
    /// Returns "A" or "B" depending on which side of the wall lies inside the room polygon. It
    /// falls back to "A" on null input or when neither side tests inside.
    /// </summary>
    public static string GetWallMeshInRoomByRoomDtoAndWallDto(RoomDto _room, RoomWallDto _wall, RoomPointDto _beginP, RoomPointDto _endP)
    {
        string result = "A";

        if (_room == null || _beginP == null || _endP == null || _wall == null)
        {
            return result;
        }

        List<Vector2> relyGetPointListPoint = new List<Vector2>();
        foreach (string str in _room.PointGUIDList)
        {
            // Points missing from the program data or marked deleted are left out of the room
            // polygon.
            RoomPointDto tempPoint = GetPointDataByGUID(str);
            if (tempPoint == null || tempPoint.DeleteStatus == 1)
            {
                continue;
            }
            Vector2 tempv2 = new Vector2((float)tempPoint.x, (float)tempPoint.y);
            relyGetPointListPoint.Add(tempv2);
        }

        float querquestition = 5;
        if (_wall != null)
        {
            querquestition = (float)_wall.thickness;
        }
        // The wall outline is offset by the wall's thickness. The midpoint of side 0–1 is tested
        // first, so "A" wins whenever both sides test inside.
        Vector2[] PointList = DrawRoomScript.drawRoomScript.shareMathD.getp(new Vector2((float)_beginP.x, (float)_beginP.y), new Vector2((float)_endP.x, (float)_endP.y), querquestition);

        Vector2 point1 = PointList[0];
        Vector2 point2 = PointList[1];
        Vector2 point3 = PointList[2];
        Vector2 point4 = PointList[3];

        if (isInPolygonOuterByVecs(relyGetPointListPoint, Vector2.MoveTowards(point1, point2, Vector2.Distance(point1, point2) / 2)))
        {
            result = "A";
        }
        else if (isInPolygonOuterByVecs(relyGetPointListPoint, Vector2.MoveTowards(point3, point4, Vector2.Distance(point3, point4) / 2)))
        {
            result = "B";
        }

        return result;
    }

    public static void GetWallTiJiaoXianAndDingXian(string wallGUID, string meshName, out GameObject tiJiaoXianGObj, out GameObject dingXianGObj)
    {
        shareMethods.AddLogStrMessage("GetWallTiJiaoXianAndDingXian begin");
        // Object names are matched case-insensitively on containing "<wallGUID>_<meshName>". The
        // first matching child under each parent wins, and either output stays null when nothing
        // matches.
        string allGUID = wallGUID + "_" + meshName;

        tiJiaoXianGObj = null;
        dingXianGObj = null;

        #region
        #region tiJiaoxianParent
        for (int i = 0; i < GlobalObject.tijiaoxianParent.transform.childCount; i++)
        {
            Transform tempTF = GlobalObject.tijiaoxianParent.transform.GetChild(i);
            if (tempTF == null || tempTF.gameObject == null)
            {
                continue;
            }
            GameObject tempG = tempTF.gameObject;
            if (tempG.name.ToLower().Contains(allGUID.ToLower()))
            {
                tiJiaoXianGObj = tempG;
                break;
            }
        }
        #endregion
        shareMethods.AddLogStrMessage("GetWallTiJiaoXianAndDingXian tijiaoxianParent end");
        #region dingxianParent
        for (int i = 0; i < GlobalObject.dingxianParent.transform.childCount; i++)
        {
            Transform tempTF = GlobalObject.dingxianParent.transform.GetChild(i);
            if (tempTF == null || tempTF.gameObject == null)
            {
                continue;
            }
            GameObject tempG = tempTF.gameObject;
            if (tempG.name.ToLower().Contains(allGUID.ToLower()))
            {
                dingXianGObj = tempG;
                break;
            }

        }
        #endregion
        shareMethods.AddLogStrMessage("GetWallTiJiaoXianAndDingXian end");
        #endregion
    }

    public static GameObject GetSubGameObjectBySubName(GameObject parentGObj, string subName)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetSubGameObjectBySubName");

        GameObject result = null;

        if (parentGObj != null && subName != null)
        {
            // Only direct children are searched, by case-insensitive exact name; the first match
            // wins.
            for (int i = 0; i < parentGObj.transform.childCount; i++)
            {
                if (parentGObj.transform.GetChild(i).name.ToLower() == subName.ToLower())
                {
                    result = parentGObj.transform.GetChild(i).gameObject;
                    break;
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetSubGameObjectBySubName end");

        return result;
    }

    /// <summary>
    /// 从名称搜索子对象，包含孙子孙女对象
    /// </summary>
    /// <param name="parentGObj"></param>
    /// <param name="subName"></param>
    /// <returns></returns>
    public static GameObject GetSubGameObjectOnAllChildrenBySubName(GameObject parentGObj, string subName)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetSubGameObjectBySubName");

        GameObject result = null;

        if (parentGObj != null && subName != null)
        {
            Transform[] gObjs;
            // GetComponentsInChildren with true includes inactive objects and the parent's own
            // Transform, so the parent itself can be returned if its name matches.
            gObjs = parentGObj.transform.GetComponentsInChildren<Transform>(true);
            foreach(Transform temp in gObjs)
            {
                if (temp.name.ToLower() == subName.ToLower())
                {
                    result = temp.gameObject;
                    break;
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetSubGameObjectBySubName end");

        return result;
    }

    /// <summary>
    /// 根据房间Id获取天花板对象和地板对象
    /// </summary>
    /// <param name="roomGUID"></param>
    /// <param name="ceilGObj"></param>
    /// <param name="floorGObj"></param>
    public static void GetRoom3DCeilAnd3DFloorByRoomGUID(string roomGUID, out GameObject ceilGObj, out GameObject floorGObj)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRoom3DCeilAnd3DFloorByRoomGUID");

        ceilGObj = null;
        floorGObj = null;
        //Ceiling_
        foreach (GameObject temp in CHouse3D.all3DCeilingParent)
        {
            if (temp != null && temp.name.Contains(roomGUID))
            {
                ceilGObj = temp;
                break;
            }
        }

        //Floor_
        foreach (GameObject temp in CHouse3D.all3DFloorParent)
        {
            if (temp != null && temp.name.Contains(roomGUID))
            {
                floorGObj = temp;
                break;
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetRoom3DCeilAnd3DFloorByRoomGUID end");
    }

    /// <summary>
    /// 根据房间Id获取天花板对象
    /// </summary>
    /// <param name="roomGUID"></param>
    /// <param name="ceilGObj"></param>
    public static void GetRoom3DCeilByRoomGUID(string roomGUID, out GameObject ceilGObj)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRoom3DCeilAnd3DFloorByRoomGUID");

        ceilGObj = null;
        //Ceiling_
        foreach (GameObject temp in CHouse3D.all3DCeilingParent)
        {
            if (temp != null && temp.name.Contains(roomGUID))
            {
                ceilGObj = temp;
                break;
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetRoom3DCeilAnd3DFloorByRoomGUID end");
    }

    /// <summary>
    /// 根据房间Id获取房间地板对象
    /// </summary>
    /// <param name="roomGUID"></param>
    /// <param name="floorGObj"></param>
    public static void GetRoom3DFloorByRoomGUID(string roomGUID, out GameObject floorGObj)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRoom3DCeilAnd3DFloorByRoomGUID");

        floorGObj = null;

        //Floor_
        foreach (GameObject temp in CHouse3D.all3DFloorParent)
        {
            if (temp != null && temp.name.Contains(roomGUID))
            {
                floorGObj = temp;
                break;
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("GetRoom3DCeilAnd3DFloorByRoomGUID end");
    }

    /// <summary>
    /// 根据墙体GUID获取包含该墙的房间
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static List<RoomDto> GetWallInRoom(string GUID)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetWallInRoom");
        List<RoomDto> result = new List<RoomDto>();
        // Exact GUID match against each room's wall list, with no DeleteStatus filter. The result
        // is an empty list, not null, when no room matches.
        foreach (RoomDto temp in currentProgramData.RoomList)
        {
            if (temp == null)
            {
                continue;
            }

            if (temp.WallGUIDList != null && temp.WallGUIDList.Count > 0)
            {
                if (temp.WallGUIDList.Contains(GUID))
                {
                    result.Add(temp);
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("GetWallInRoom end");
        return result;
    }
    /// <summary>
    /// 获取指定ProductGUID房间数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomDto GetRoomDtoDataByProduct(string GUID)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRoomDtoDataByProduct GUID = " + GUID);
        RoomDto result = null;
        // Skips deleted rooms. There is no break, so when several rooms hold a product GUID
        // containing GUID, the last one in RoomList is returned.
        foreach (RoomDto temp in currentProgramData.RoomList)
        {
            if (temp.DeleteStatus == 1)
            {
                continue;
            }
            foreach (string str in temp.RoomProductDtoGUIDList)
            {
                if (str.Contains(GUID))
                {
                    result = temp;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// 获取指定GUID房间数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomDto GetRoomDtoDataByGUID(string GUID)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetRoomDtoDataByGUID GUID = " + GUID);
        RoomDto result = null;
        if (currentProgramData != null)
        {

            foreach (RoomDto temp in currentProgramData.RoomList)
            {
                if (temp == null || temp.DeleteStatus == 1)
                {
                    continue;
                }
                // Containment runs in the reverse direction: the query may be a longer string that
                // contains the room GUID, such as a scene object name. The first non-deleted room
                // found wins.
                if (!string.IsNullOrEmpty(GUID) && GUID.Contains(temp.gUID))
                {
                    result = temp;
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 获取指定GUID点数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomPointDto GetPointDataByGUID(string GUID)
    {
        // Exact GUID match. The first point in PointList wins, deleted points included, and null
        // is returned when nothing matches.
        RoomPointDto result = currentProgramData.PointList.FirstOrDefault(t => t.gUID == GUID);
        return result;
    }
    /// <summary>
    /// 获取指定GUID点数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomPointDto GetPointDataByGUIDAndPointList(List<RoomPointDto> points, string GUID)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetPointDataByGUID GUID = " + GUID);
        RoomPointDto result = null;
        // Same exact match as GetPointDataByGUID, but over the supplied list, skipping null
        // entries.
        foreach (RoomPointDto temp in points)
        {
            if (temp == null)
            {
                continue;
            }
            if (temp.gUID == GUID)
            {
                result = temp;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// 根据GUID搜索产品
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomProductDto GetProductDataByGUID(string GUID)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetProductDataByGUID GUID = " + GUID);
        RoomProductDto result = null;
        if (string.IsNullOrEmpty(GUID))
        {
            return result;
        }
        foreach (RoomProductDto temp in currentProgramData.RoomProductDtoList)
        {
            // A product matches when the query string contains its GUID. A blank
            // PriceOptionDetailID on the stored product is set to "0" before it is returned.
            if (GUID != null && temp != null && GUID.Contains(temp.gUID))
            {
                result = temp;
                if (result != null)
                {
                    if (string.IsNullOrEmpty(result.PriceOptionDetailID))
                    {
                        result.PriceOptionDetailID = "0";
                    }
                }
                break;
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("GetProductDataByGUID end");

        return result;
    }
    /// <summary>
    /// 获取指定GUID门户数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallDoorDto GetDoorDataByGUID(string GUID)
    {
        RoomWallDoorDto result = null;
        // Walls are searched in WallList order without checking DeleteStatus. The query must
        // contain the door GUID, and the first match returns at once.
        foreach (RoomWallDto temp in currentProgramData.WallList)
        {
            foreach (RoomWallDoorDto door in temp.WallDoorList)
            {
                if (GUID != null && door != null && GUID.Contains(door.gUID))
                {
                    result = door;
                    return result;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 获取指定GUID窗户数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallWindowDto GetWindowDataByGUID(string GUID)
    {
        RoomWallWindowDto result = null;
        // Same search as for doors, using each wall's window list.
        foreach (RoomWallDto temp in currentProgramData.WallList)
        {
            foreach (RoomWallWindowDto window in temp.WallWindowList)
            {
                if (GUID != null && window != null && GUID.Contains(window.gUID))
                {
                    result = window;
                    return result;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 获取指定GUID墙洞数据
    /// </summary>
    /// <param name="GUID"></param>
    /// <returns></returns>
    public static RoomWallHoleDto GetHoleDataByGUID(string GUID)
    {
        RoomWallHoleDto result = null;
        // Same search as for doors, using each wall's hole list.
        foreach (RoomWallDto temp in currentProgramData.WallList)
        {
            foreach (RoomWallHoleDto hole in temp.WallHoleList)
            {
                if (GUID != null && hole != null && GUID.Contains(hole.gUID))
                {
                    result = hole;
                    return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 计算墙是否接入房间，如果大于0是接入房间，否则没有接入房间
    /// </summary>
    /// <param name="_wall"></param>
    /// <returns></returns>
    public static int CheckWallInRoomNum(RoomWallDto _wall)
    {
        shareMethods.AddDiagnosisLogStrMessage("CheckWallInRoomNum");

        int result = 0;
        // Counts the non-deleted rooms that list this wall. The break counts each room once even
        // if the GUID repeats, so a wall shared by two rooms returns 2.
        foreach (RoomDto _room in currentProgramData.RoomList)
        {
            if (_room.DeleteStatus == 1)
            {
                continue;
            }

            foreach (string _wallGUID in _room.WallGUIDList)
            {
                if (_wallGUID == _wall.gUID)
                {
                    result++;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 根据墙列表确认房间的墙的有序顶点列表
    /// </summary>
    /// <param name="wall"></param>
    public static List<Vector2> CompositionRoomOrderPointList(RoomWallDto wall, RoomDto room)
    {
        shareMethods.AddDiagnosisLogStrMessage("CompositionRoomOrderPointList start");

        List<RoomWallDto> walllist = new List<RoomWallDto>();
        // With no room, or no wall list on it, every wall in the program is a candidate. Otherwise
        // only the room's non-deleted walls are.
        if (room == null || room.WallGUIDList == null)
        {
            walllist = currentProgramData.WallList;
        }
        else
        {
            foreach (string _wall in room.WallGUIDList)
            {
                RoomWallDto _wallDto = GetWallDataByGUID(_wall);
                if (_wallDto != null && _wallDto.DeleteStatus != 1)
                {
                    walllist.Add(_wallDto);
                }
            }
        }
        List<RoomPointDto> orderPointlist = new List<RoomPointDto>();

        string beginTemp = wall.BeginPointGUID;
        orderPointlist.Add(GetPointDataByGUID(beginTemp));

        string endTemp = wall.EndPointGUID;
        orderPointlist.Add(GetPointDataByGUID(endTemp));

        int countNum = 0;
        // Walks the outline from the seed wall. Each pass appends the far end of one unused wall
        // that touches the current end point. A closed loop of n walls has n corners, so the walk
        // stops when the point count equals the wall count. For walls AB, BC, CD, DA seeded with
        // AB, it yields A, B, C, D.
        while (orderPointlist.Count != walllist.Count)
        {
            foreach (RoomWallDto temp in walllist)
            {
                // Walls whose two end points are both already in the list are skipped, which keeps
                // the walk from going back along a wall it has used.
                if (!isHaveContainPoint(orderPointlist, temp.BeginPointGUID, temp.EndPointGUID))
                {
                    if (temp.BeginPointGUID == endTemp)
                    {
                        orderPointlist.Add(GetPointDataByGUID(temp.EndPointGUID));
                        endTemp = temp.EndPointGUID;
                        break;
                    }
                    else if (temp.EndPointGUID == endTemp)
                    {
                        orderPointlist.Add(GetPointDataByGUID(temp.BeginPointGUID));
                        endTemp = temp.BeginPointGUID;
                        break;
                    }
                }
            }
            if (orderPointlist.Count == walllist.Count)
            {
                break;
            }
            countNum++;
            // A pass can add nothing when the outline is open or the seed wall is not among the
            // candidates. This cap ends the loop after 101 passes and returns whatever has been
            // collected.
            if (countNum > 100)
            {
                break;
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("CompositionRoomOrderPointList wall end");

        List<Vector2> vects = new List<Vector2>();

        foreach (RoomPointDto point in orderPointlist)
        {
            vects.Add(new Vector2((float)point.x, (float)point.y));
        }

        shareMethods.AddDiagnosisLogStrMessage("CompositionRoomOrderPointList end");

        return vects;
    }
    private static bool isHaveContainPoint(List<RoomPointDto> orderPointlist, string beginguid, string endguid)
    {
        shareMethods.AddDiagnosisLogStrMessage("isHaveContainPoint");

        int temp = 0;
        foreach (RoomPointDto point in orderPointlist)
        {
            if (point.gUID == beginguid)
            {
                temp = temp + 1;
            }
            if (point.gUID == endguid)
            {
                temp = temp + 1;
            }
        }

        // True only when exactly two matches are counted, normally both end points of the wall.
        if (temp == 2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 根据两个点找到连接这两个点的墙
    /// </summary>
    /// <param name="beginPoint">第一个点</param>
    /// <param name="endPoint">与第一个点的有关联点</param>
    /// <returns></returns>

    public static void GetWallBeginAndEndPointByWall(out RoomWallDto wall, RoomPointDto beginPoint, RoomPointDto endPoint)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetWallBeginAndEndPointByWall");
        wall = null;
        // Finds the first non-deleted wall that joins the two points in either direction. wall
        // stays null when none does.
        foreach (RoomWallDto _wall in currentProgramData.WallList)
        {
            if (_wall == null || _wall.DeleteStatus == 1)
            {
                continue;
            }
            if ((_wall.BeginPointGUID == beginPoint.gUID && _wall.EndPointGUID == endPoint.gUID) ||
                (_wall.BeginPointGUID == endPoint.gUID && _wall.EndPointGUID == beginPoint.gUID))
            {
                wall = _wall;
                break;
            }
        }
    }
}
