/*
 * Builds the 3D mesh for one face of a wall and the shadow-line objects at its two ends, sorts
 * walls into outer and inner lists, and switches the ceiling, floor, light and wall objects on and
 * off. Create3DWallMesh turns a vertex list into a mesh on a new or reused GameObject, and for the
 * A and B faces it caps the texture height at the lowest matching YaoXian line. Shared state sits
 * in ShareMethods statics (current program data, the clicked room GUID, the outer and inner wall
 * lists) and in this class's refulshWall* collections and homeModeWallStatus. RefulshWallDragStart
 * fills the refulshWall* collections for the current app mode. HomeModeWallHeight must set
 * homeModeWallStatus before setWallGObjByWallMode reads it, and it calls RefulshWall(true) only
 * after the walls are rescaled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

public partial class CHouse3D : MonoBehaviour
{
    //经计算 示墙的顶点坐标,为精确计算墙的高度为3元组
    private GameObject Create3DWallMesh(GameObject wallParent, string meshName, List<Vector3> v2, bool isTopbottom, GameObject meshGObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWallMesh start  ");
        // hase starts true and is cleared as soon as any two vertices lie closer than 0.01 units,
        // e.g. (0,0,0) and (0,0,0.005). A face with coinciding vertices then gets no MeshCollider
        // further down. The two breaks stop both loops at the first such pair.
        bool hase = true;
        for (int ii = v2.Count - 1; ii >= 0; ii--)
        {
            Vector3 vv3 = v2[ii];
            if (ii - 1 >= 0)
            {
                for (int jj = ii - 1; jj >= 0; jj--)
                {
                    Vector3 vv = v2[jj];
                    if (Vector3.Distance(vv3, vv) < 0.01f)
                    {
                        hase = false;
                    }
                    if (!hase)
                    {
                        break;
                    }
                }
            }
            if (!hase) break;
        }


        // A passed meshGObj is reused and renamed, re-tagged and re-parented. Otherwise a new
        // object is created, so one call both creates and refreshes a face.
        GameObject g = null;
        if (meshGObj != null)
        {
            g = meshGObj;
        }
        else
        {
            g = new GameObject();
        }
        g.name = meshName;
        g.tag = "Wall";
        g.transform.parent = wallParent.transform;
        g.transform.localPosition = Vector3.zero;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWallMesh 1  ");
        MeshFilter mf = null;
        // A reused object is expected to carry its MeshFilter already. A new one gets a
        // MeshFilter, a MeshRenderer and the default wall material here, so the texture check near
        // the end always finds a renderer.
        if (meshGObj != null)
        {
            mf = g.GetComponent<MeshFilter>();
        }
        else
        {
            mf = g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>();
            setWallDefMat(g);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWallMesh 2  ");
        Vector3[] newVertices = new Vector3[v2.Count];
        Vector2[] newUV = new Vector2[v2.Count];
        Vector2[] newUV1 = new Vector2[v2.Count];
        // The default index list draws a quad from vertices 0..3 as two triangles (0,1,2) and
        // (0,2,3). Top and bottom faces replace it with a triangulation below.
        int[] newTriangles = new int[] { 0, 1, 2, 0, 2, 3 };


        for (int i = 0; i < newVertices.Length; i++)
        {
            newVertices[i].x = v2[i].x;
            newVertices[i].y = v2[i].y;
            newVertices[i].z = v2[i].z;
            // newUV1 is the vertex's XZ projection. It feeds only the triangulation of top and
            // bottom faces and never reaches the mesh.
            newUV1[i] = new Vector2(v2[i].x, v2[i].z);
        }

        // The wall GUID is read from the parent object's name, and the room is found through that
        // wall's RoomDtoGuid.
        RoomWallDto wallDtoTemp = ShareMethods.GetWallDataByGUID(wallParent.name);

        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(wallDtoTemp.RoomDtoGuid);
        if (meshName == "WallMesh_A" || meshName == "WallMesh_B")
        {
            // UVs are written only for faces A and B, so those faces need at least four vertices.
            // Vertices 3 and 2 take the bottom edge of the texture and 1 and 0 the top. All other
            // faces keep zero UVs.
            newUV[3] = new Vector2(0, 0);
            newUV[2] = new Vector2(1, 0);
            newUV[1] = new Vector2(1, 1);
            newUV[0] = new Vector2(0, 1);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWallMesh 3  ");
        if (isTopbottom)
        {
            newTriangles = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(newUV1);
        }
        // For the bottom face the 2nd and 3rd index of every triangle swap, e.g. (0,1,2) becomes
        // (0,2,1). This reverses the winding so the face shows from the opposite side.
        if (meshName == "WallMesh_Bottom")
            for (int i = 0; i < newTriangles.Length / 3; i ++)
            {
                int triangleTemp = newTriangles[i * 3 + 1];
                newTriangles[i * 3 + 1] = newTriangles[i * 3 + 2];
                newTriangles[i * 3 + 2] = triangleTemp;
           }
        mf.mesh = ShareMethods.DrawMesh(newVertices, newUV, newTriangles);
        // Every old MeshCollider is removed before the new mesh gets a collider, so a refreshed
        // face never keeps a collider built for stale geometry.
        if (g.GetComponent<MeshCollider>() != null)
        {
            MeshCollider[] mesCollers = g.GetComponents<MeshCollider>();
            foreach (var item in mesCollers)
            {
                GameObject.Destroy(item);
            }
        }
        if (hase)
        {
            g.AddComponent<MeshCollider>();
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWallMesh 4  ");
        //设置墙
        if (g.name.ToLower().Contains("_a") || g.name.ToLower().Contains("_b"))
        {
            // WallMeshInfo.points is emptied and refilled, so it always holds exactly this call's
            // vertex list.
            var wi = g.GetComponent<WallMeshInfo>();
            if (wi == null)
            {
                wi = g.AddComponent<WallMeshInfo>();
            }
            else
                wi.points.Clear();
            wi.points.AddRange(v2);
        }
        if (meshName == "WallMesh_A" || meshName == "WallMesh_B")
        {
            // The height starts at the room height. Each live YaoXian on this face lowers it when
            // the line's MarginFloor, scaled by exceptNum and furnitureScale, is smaller. It ends
            // as the minimum, e.g. a room height of 2.8 and a line at 0.9 give 0.9.
            var height = ShareMethods.returnRoomHeight(roomDto);
            foreach (YaoXianDto yaoXian in wallDtoTemp.YaoXianList)
            {
                if (yaoXian.DeleteStatus == 1) continue;
                // The face letter is the part of the mesh name after the underscore ("A" from
                // "WallMesh_A"), compared without case to the line's WallMeshName.
                if (meshName.Split('_')[1].ToLower() == yaoXian.WallMeshName.ToLower())
                {
                    if (yaoXian.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale < height)
                    {
                        height = (float)yaoXian.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale;
                    }
                }
            }
            // The texture is re-laid to the computed height only when the material already has a
            // main texture. Untextured faces are left as they are.
            if (g.GetComponent<Renderer>().material.mainTexture != null)
            {
                ShareMethods.Refresh3DWallMesh(g, g.GetComponent<Renderer>().material.mainTexture, height);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWallMesh end  ");

        return g;
    }

    //设置墙的阴影线
    public void SetWallShadowSclie(string meshName, GameObject wallParent, Vector3[] vers)
    {
        // Shadow lines use the height of the currently clicked room, not the room of the wall.
        // Names other than WallMesh_A and WallMesh_B do nothing, and vers needs at least two
        // points.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallShadowSclie start  ");
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // Each face has a left line at vers[0] and a right line at vers[1]. A line is created once
        // and named under the wall parent. Later calls find it by that name and only move, scale
        // and rotate it.
        if (meshName == "WallMesh_A")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallShadowSclie 1  ");
            //左阴影线
            if (!IsHaveShadowSclie("LeftShadow_WallMeshA", wallParent))
            {
                GameObject LeftShadowSclie = Instantiate(GlobalObject.shadowsclieItem);
                LeftShadowSclie.transform.parent = wallParent.transform;
                // Centring at half the room height and scaling Y by the room height makes a
                // unit-tall item span floor to ceiling, e.g. centre 1.4 and scale 2.8 for a 2.8
                // room.
                LeftShadowSclie.transform.localPosition = new Vector3(vers[0].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[0].z);
                LeftShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                // The yaw comes from the XZ projection of the wall's first edge, vers[0] to
                // vers[1], and is applied as 360 minus the angle.
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                LeftShadowSclie.transform.localEulerAngles = new Vector3(0, 360 - wallRealAngle, 0);
                LeftShadowSclie.name = "LeftShadow_WallMeshA";
            }
            else
            {
                GameObject LeftShadowSclie = GetShadowSclie("LeftShadow_WallMeshA", wallParent);
                LeftShadowSclie.transform.localPosition = new Vector3(vers[0].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[0].z);
                LeftShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                LeftShadowSclie.transform.localEulerAngles = new Vector3(0, 360 - wallRealAngle, 0);
            }
            //右阴影线
            if (!IsHaveShadowSclie("RightShadow_WallMeshA", wallParent))
            {
                GameObject rightShadowSclie = Instantiate(GlobalObject.shadowsclieItem);
                rightShadowSclie.transform.parent = wallParent.transform;
                rightShadowSclie.transform.localPosition = new Vector3(vers[1].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[1].z);
                rightShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                // The right line of face A uses the same yaw but adds a 180° roll about Z, so it
                // is the left line mirrored.
                rightShadowSclie.transform.localEulerAngles = new Vector3(0, 360 - wallRealAngle, 180);
                rightShadowSclie.name = "RightShadow_WallMeshA";
            }
            else
            {
                GameObject rightShadowSclie = GetShadowSclie("RightShadow_WallMeshA", wallParent);
                rightShadowSclie.transform.localPosition = new Vector3(vers[1].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[1].z);
                rightShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                rightShadowSclie.transform.localEulerAngles = new Vector3(0, 360 - wallRealAngle, 180);
            }
        }
        else if (meshName == "WallMesh_B")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallShadowSclie 2  ");
            if (!IsHaveShadowSclie("LeftShadow_WallMeshB", wallParent))
            {
                GameObject LeftShadowSclie = Instantiate(GlobalObject.shadowsclieItem);
                LeftShadowSclie.transform.parent = wallParent.transform;
                LeftShadowSclie.transform.localPosition = new Vector3(vers[0].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[0].z);
                LeftShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                // Face B uses the negative angle as its yaw, which is the same heading as face A's
                // 360 minus angle.
                LeftShadowSclie.transform.localEulerAngles = new Vector3(0, -wallRealAngle, 0);
                LeftShadowSclie.name = "LeftShadow_WallMeshB";
            }
            else
            {
                GameObject LeftShadowSclie = GetShadowSclie("LeftShadow_WallMeshB", wallParent);
                LeftShadowSclie.transform.localPosition = new Vector3(vers[0].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[0].z);
                LeftShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                LeftShadowSclie.transform.localEulerAngles = new Vector3(0, -wallRealAngle, 0);
            }

            if (!IsHaveShadowSclie("RightShadow_WallMeshB", wallParent))
            {
                GameObject rightShadowSclie = Instantiate(GlobalObject.shadowsclieItem);
                rightShadowSclie.transform.parent = wallParent.transform;
                rightShadowSclie.transform.localPosition = new Vector3(vers[1].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[1].z);
                rightShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                // Face B's right line is flipped 180° about X, with its yaw taken as 180 minus the
                // angle.
                rightShadowSclie.transform.localEulerAngles = new Vector3(180, 180 - wallRealAngle, 0);
                rightShadowSclie.name = "RightShadow_WallMeshB";
            }
            else
            {
                GameObject rightShadowSclie = GetShadowSclie("RightShadow_WallMeshB", wallParent);
                rightShadowSclie.transform.localPosition = new Vector3(vers[1].x, ShareMethods.returnRoomHeight(roomDto) / 2, vers[1].z);
                rightShadowSclie.transform.localScale = new Vector3(1, ShareMethods.returnRoomHeight(roomDto), 1);
                float wallRealAngle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2(vers[0].x, vers[0].z), new Vector2(vers[1].x, vers[1].z));
                rightShadowSclie.transform.localEulerAngles = new Vector3(180, 180 - wallRealAngle, 0);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetWallShadowSclie end  ");
    }
    /// <summary>
    /// Checks only the direct children of parentObj for an exact name match and stops at the first
    /// hit.
    /// </summary>
    private bool IsHaveShadowSclie(string shadowname, GameObject parentObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("IsHaveShadowSclie start  ");
        bool isHaveShadowSclie = false;
        for (int i = 0; i < parentObj.transform.childCount; i++)
        {
            if (parentObj.transform.GetChild(i).name == shadowname)
            {
                isHaveShadowSclie = true;
                break;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("IsHaveShadowSclie end  ");
        return isHaveShadowSclie;
    }
    /// <summary>
    /// Uses the same direct-child scan and returns the first child with the name, or null. The
    /// callers above check with IsHaveShadowSclie first.
    /// </summary>
    private GameObject GetShadowSclie(string shadowname, GameObject parentObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetShadowSclie start  ");
        GameObject result = null;
        for (int i = 0; i < parentObj.transform.childCount; i++)
        {
            if (parentObj.transform.GetChild(i).name == shadowname)
            {
                result = parentObj.transform.GetChild(i).gameObject;
                break;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetShadowSclie end  ");
        return result;
    }
    /// <summary>
    /// 刷新外墙
    /// </summary>
    public void refreshOuterWall()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("refreshOuterWall start  ");
        // Both static lists are rebuilt from scratch on every call. A live wall counted in exactly
        // one room is outer. Every other count, zero included, makes it inner.
        ShareMethods._outerWall.Clear();
        ShareMethods._interWall.Clear();
        foreach (RoomWallDto rw in ShareMethods.currentProgramData.WallList)
        {
            if (rw.DeleteStatus == 1)
            {
                continue;
            }
            if (ShareMethods.CheckWallInRoomNum(rw) == 1)
            {
                ShareMethods._outerWall.Add(rw);
            }
            else
            {
                ShareMethods._interWall.Add(rw);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("refreshOuterWall end  ");

    }

    /// <summary>
    /// In cloud-light setup or home mode this toggles the six ceiling product categories, and with
    /// hideCeilMesh also every live room's ceiling renderer, plus the partition parent. In other
    /// modes it toggles only the partition children, and only when partitions are not being drawn.
    /// </summary>
    public void showCeilingObject(bool bl, bool hideCeilMesh = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("showCeilingObject start  ");
        if (isSetCloudLight || DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            foreach (RoomProductDto roomProductDtoTemp in ShareMethods.currentProgramData.RoomProductDtoList)
            {
                if (roomProductDtoTemp == null || roomProductDtoTemp.DeleteStatus == 1)
                {
                    continue;
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("showCeilingObject 1  ");
                // In cloud-light setup only products of the clicked room are switched. In home
                // mode products of every room are switched.
                if ((isSetCloudLight && roomProductDtoTemp.RoomDtoGuid == ShareMethods.currentClickRoomGUID)  || DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                {
                    if (roomProductDtoTemp.categoryID == 7333 ||
                        roomProductDtoTemp.categoryID == 3305 ||
                        roomProductDtoTemp.categoryID == 10110 ||
                        roomProductDtoTemp.categoryID == 7396 ||
                        roomProductDtoTemp.categoryID == 22390 ||
                        roomProductDtoTemp.categoryID == 22300)
                    {
                        GameObject gg = ShareMethods.GetProduct3DGObj(roomProductDtoTemp.gUID);
                        if (gg != null)
                        {
                            gg.SetActive(bl);
                        }                       
                    }
                }
            }
            if (hideCeilMesh)
            {
                foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
                {
                    if (roomDto != null && roomDto.DeleteStatus == 0)
                    {
                        GameObject ceiling = null;
                        ShareMethods.GetRoom3DCeilByRoomGUID(roomDto.gUID, out ceiling);
                        if (ceiling != null)
                        {
                            // Only the ceiling's MeshRenderer is switched, so a hidden ceiling
                            // stays in the scene and keeps its collider.
                            ceiling.GetComponent<MeshRenderer>().enabled = bl;
                        }
                    }
                }
            }
            GlobalObject.CeilingPartitionParent.SetActive(bl);
        }
        else if(!DrawCeilingPartition.current.isDrawCeilingState)
        {
            // This branch switches each child of the partition parent and leaves the parent itself
            // active.
            for (int i = 0; i < GlobalObject.CeilingPartitionParent.transform.childCount; i++)
            {
                GameObject cei = GlobalObject.CeilingPartitionParent.transform.GetChild(i).gameObject;
                if (cei != null)
                {
                    cei.SetActive(bl);
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("showCeilingObject end  ");
    }

    /// <summary>
    /// Per live room this switches the ceiling MeshCollider and the BoxCollider of each partition.
    /// Partitions are found as children of CeilingPartitionParent named by their GUID.
    /// </summary>
    public void setCeilMeshCollider(bool enabled)
    {
        foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
        {
            if (roomDto == null || roomDto.DeleteStatus == 1)
            {
                continue;
            }
            GameObject ceiling = null;
            ShareMethods.GetRoom3DCeilByRoomGUID(roomDto.gUID, out ceiling);
            if (ceiling != null && ceiling.GetComponent<MeshCollider>() != null)
            {
                ceiling.GetComponent<MeshCollider>().enabled = enabled;
            }
            if (roomDto.CeilingPartitionList != null && roomDto.CeilingPartitionList.Count > 0)
            {
                foreach (CeilingPartitionDto cei in roomDto.CeilingPartitionList)
                {
                    if (cei == null) continue;
                    GameObject g = ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent,
                        cei.GUID);
                    if (g != null && g.GetComponent<BoxCollider>() != null)
                    {
                        g.GetComponent<BoxCollider>().enabled = enabled;                                                
                    }
                }
            }
        }

        foreach (RoomProductDto roomProductDtoTemp in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomProductDtoTemp == null || roomProductDtoTemp.DeleteStatus == 1)
            {
                continue;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("showCeilingObject 1  ");
            // Products in only two of the ceiling categories are switched here, and the whole
            // object is activated or deactivated, not just its collider.
            if (roomProductDtoTemp.categoryID == 7333 || roomProductDtoTemp.categoryID == 22300)
            {
                GameObject gg = ShareMethods.GetProduct3DGObj(roomProductDtoTemp.gUID);
                if (gg != null)
                {
                    gg.SetActive(enabled);
                }
            }
        }
    }
    /// <summary>
    /// Products with no wallGUID that are outside the six ceiling categories are shown or hidden.
    /// Wall-mounted products and ceiling lights are untouched. Each live room's floor renderer
    /// follows the same flag.
    /// </summary>
    public void showFloorObject(bool show)
    {
        foreach (RoomProductDto roomProductDtoTemp in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (roomProductDtoTemp == null || roomProductDtoTemp.DeleteStatus == 1)
            {
                continue;
            }

            //是否是顶装灯
            if (string.IsNullOrEmpty(roomProductDtoTemp.wallGUID)
                && roomProductDtoTemp.categoryID != 7333
                && roomProductDtoTemp.categoryID != 3305
                && roomProductDtoTemp.categoryID != 10110
                && roomProductDtoTemp.categoryID != 7396
                && roomProductDtoTemp.categoryID != 22390
                && roomProductDtoTemp.categoryID != 22300
                )
            {
                GameObject gg = ShareMethods.GetProduct3DGObj(roomProductDtoTemp.gUID);
                if (gg != null)
                {
                    gg.SetActive(show);
                }
            }
        }
        foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
        {
            if (roomDto != null && roomDto.DeleteStatus == 0)
            {
                GameObject floor = null;
                ShareMethods.GetRoom3DFloorByRoomGUID(roomDto.gUID, out floor);
                if (floor!=null)
                {
                    floor.GetComponent<MeshRenderer>().enabled = show;
                }
            }
        }
    }
    /// <summary>
    /// 显示/隐藏全视角时间内墙
    /// </summary>
    /// <param name="state"></param>
    public void ShowHideInterWall(string state)
    {
        // The state string is only logged; every call refreshes walls with RefulshWall(false).
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ShowHideInterWall start  " + state);
        RefulshWall(false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ShowHideInterWall end  ");
    }
    /// <summary>
    /// Fills the collections used during a drag. refulshWallMeshInRoom and refulshWallAllRoomPoints
    /// are always cleared first. refulshWallRoomPointsDic is cleared and refilled only in home
    /// mode.
    /// </summary>
    public void RefulshWallDragStart()
    {
        refulshWallMeshInRoom.Clear();
        refulshWallAllRoomPoints.Clear();
        RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            //Ｈｏｍｅｍｏｄｅ下，收集墙遵循以下规则
            //1，所有与当前选中房间相关的墙加入
            //2，所有与当前选中房间的点相互连接的墙加入
            refulshWallCurrentAllWall = ShareMethods.shareMethods.getAllPeripheralWall();
            refulshWallRoomPointsDic.Clear();
            List<string> ignorePoints = new List<string>();
            // Each wall endpoint is added once, tracked by point GUID, so a point shared by two
            // walls gives a single entry.
            foreach (RoomWallDto rwd in refulshWallCurrentAllWall)
            {
                RoomPointDto bpd = null, epd = null;
                ShareMethods.GetWallBeginAndEndPoint(rwd, out bpd, out epd);
                if (bpd != null && !ignorePoints.Contains(bpd.gUID))
                {
                    ignorePoints.Add(bpd.gUID);
                    refulshWallAllRoomPoints.Add(bpd.MyV2());
                }
                if (epd != null && !ignorePoints.Contains(epd.gUID))
                {
                    ignorePoints.Add(epd.gUID);
                    refulshWallAllRoomPoints.Add(epd.MyV2());
                }
            }
            //而后房间的点如果不与墙的点相连，也加入进来
            foreach (RoomDto rd in ShareMethods.currentProgramData.RoomList)
            {
                // Deleted rooms and rooms without points get no dictionary entry.
                if (rd == null || rd.DeleteStatus == 1 || rd.PointGUIDList == null || rd.PointGUIDList.Count <= 0) continue;
                List<Vector2> tmpPV2L = new List<Vector2>();
                foreach (var item in rd.PointGUIDList)
                {
                    RoomPointDto rp = ShareMethods.GetPointDataByGUID(item);
                    if (rp == null || rp.DeleteStatus == 1) continue;
                    // A point linked to at most one other point is left out of the room's point
                    // list.
                    if (rp.GetAllRelationPointGUIDs().Count <= 1) continue;
                    tmpPV2L.Add(rp.MyV2());
                }

                refulshWallRoomPointsDic.Add(rd.gUID, tmpPV2L);
            }
        }
        else
        {
            // With no clicked room the cleared collections stay empty and
            // refulshWallCurrentAllWall keeps its previous value.
            if (currentRoom != null)
            {
                refulshWallCurrentAllWall = ShareMethods.shareMethods.getCurrentRoomAllWallData(currentRoom);
                //筛选出与当前房间相连的墙
                for (int i = refulshWallCurrentAllWall.Count - 1; i >= 0; i--)
                {
                    //要求这些墙必须是由当前房间的点连接起来的，且不连接其他的点
                    RoomWallDto rwd = refulshWallCurrentAllWall[i];
                    if (currentRoom.PointGUIDList.Contains(rwd.BeginPointGUID) && currentRoom.PointGUIDList.Contains(rwd.EndPointGUID))
                    {
                        //当两个点之间没有墙的话，三维的时候出问题
                        RoomPointDto bp = ShareMethods.GetPointDataByGUID(rwd.BeginPointGUID), ep = ShareMethods.GetPointDataByGUID(rwd.EndPointGUID);
                        // A wall is kept only if both of its endpoints are shared with at least
                        // one other wall. A wall whose end is a dangling point is dropped.
                        if (ShareMethods.GetPointAllRelationWalls(bp).Count <= 1 || ShareMethods.GetPointAllRelationWalls(ep).Count <= 1)
                        {
                            refulshWallCurrentAllWall.RemoveAt(i);
                        }
                    }
                    else
                    {
                        refulshWallCurrentAllWall.RemoveAt(i);
                    }
                }

                foreach (RoomWallDto rwd in refulshWallCurrentAllWall)
                {
                    GameObject wall = ShareMethods.getWallObjectByGUID(rwd.gUID);
                    if (wall == null)
                    {
                        continue;
                    }
                    RoomDto inRoomA = null, inRoomB = null;
                    ShareMethods.Get3DWallMeshInRoom(wall, rwd, out inRoomA, out inRoomB);
                    // For each kept wall with a 3D object, this records which face looks into the
                    // clicked room, "a" or "b". Face A is tested first, and a wall matching
                    // neither is not recorded.
                    if (inRoomA != null && inRoomA.gUID == ShareMethods.currentClickRoomGUID)
                    {
                        refulshWallMeshInRoom.Add(rwd.gUID, "a");
                    }
                    else if (inRoomB != null && inRoomB.gUID == ShareMethods.currentClickRoomGUID)
                    {
                        refulshWallMeshInRoom.Add(rwd.gUID, "b");
                    }
                }

                // The room's live points are added in PointGUIDList order, with no check for
                // repeated GUIDs.
                foreach (string point in currentRoom.PointGUIDList)
                {
                    RoomPointDto rpd = ShareMethods.GetPointDataByGUID(point);
                    if (rpd == null || rpd.DeleteStatus == 1)
                        continue;

                    refulshWallAllRoomPoints.Add(rpd.MyV2());
                }
            }
        }
    }

    /// <summary>
    /// Homemode墙 满墙 半墙 无墙
    /// </summary>
    public void HomeModeWallHeight(string HeightMode)
    {
        // "full", "half" and "none" map to status 0, 1 and 2, and only "none" sets
        // isShowHideWallSwitch. Any other string leaves both unchanged, but all inner walls are
        // still rescaled and refreshed.
        if (HeightMode == "full")
        {
            isShowHideWallSwitch = false;
            homeModeWallStatus = 0;
        }
        else if (HeightMode == "half")
        {
            isShowHideWallSwitch = false;
            homeModeWallStatus = 1;
        }
        else if (HeightMode == "none")
        {
            isShowHideWallSwitch = true;
            homeModeWallStatus = 2;
        }
        changeheightwall = ShareMethods.shareMethods.getAllInterWall();
        setWallGObjByWallMode(changeheightwall, null);
        RefulshWall(true);
    }

    private void setWallGObjByWallMode(List<RoomWallDto> walls, GameObject wallGObj)
    {
        // The Y scale of the wall object is 1 for full, 0.3 for half and 0.01 for none. A 2.8-unit
        // face under it shows about 0.84 tall at half.
        float CurrentWallHeigth = 1f;
        if (homeModeWallStatus == 1)
        {
            CurrentWallHeigth = 0.3f;
        }
        else if (homeModeWallStatus == 2)
        {
            CurrentWallHeigth = 0.01f;
        }
        // A non-null list takes priority and wallGObj is then ignored. The single-object path
        // scales and switches wall furniture but leaves the WallMesh_A and WallMesh_B children as
        // they are.
        if (walls != null)
        {
            foreach (RoomWallDto wall in walls)
            {
                GameObject currentWallGObj = ShareMethods.getWallObjectByGUID(wall.gUID);
                if (currentWallGObj != null)
                {
                    currentWallGObj.transform.localScale = new Vector3(1, CurrentWallHeigth, 1);

                    GameObject furnitrue = ShareMethods.GetSubGameObjectBySubName(currentWallGObj, "WallMesh_A");
                    GameObject setting = ShareMethods.GetSubGameObjectBySubName(currentWallGObj, "WallMesh_B");
                    if (furnitrue != null)
                    {
                        // The A and B faces stay active only at full height. Half and none hide
                        // them while the scaled wall object remains.
                        if (homeModeWallStatus != 0)
                        {
                            furnitrue.SetActive(false);
                        }
                        else
                        {
                            furnitrue.SetActive(true);
                        }
                    }
                    if (setting != null)
                    {
                        if (homeModeWallStatus != 0)
                        {
                            setting.SetActive(false);
                        }
                        else
                        {
                            setting.SetActive(true);
                        }
                    }
                    // Furniture on the wall is shown only at full height, so items do not float
                    // above a lowered wall.
                    if (homeModeWallStatus != 0)
                    {
                        setFurnitureActive(wall, false);
                    }
                    else
                    {
                        setFurnitureActive(wall, true);
                    }
                }
            }
        }
        else if (wallGObj != null)
        {
            RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGObj.name);
            wallGObj.transform.localScale = new Vector3(1, CurrentWallHeigth, 1);
            if (wall != null)
            {
                if (homeModeWallStatus != 0)
                {
                    setFurnitureActive(wall, false);
                }
                else
                {
                    setFurnitureActive(wall, true);
                }
            }
        }

    }

}
