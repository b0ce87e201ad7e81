
/*
 * Regenerates mesh UVs so that wall and floor textures tile in proportion to real size, switches
 * 3D camera input on or off, and searches currentProgramData for wall strips, column strips, floor
 * border regions and the "around" product records. The UV builders first store the new size string
 * on the matching texture DTO. They then derive U and V from vertex positions, shift the minimum
 * to zero, stretch each axis to a repeat count equal to the model extent divided by the texture
 * size, and rebuild the mesh through DrawMesh. The lookup, 2D visibility and around-product
 * methods share currentProgramData and the GetXxxByGUID helpers. The polygon helpers work only on
 * the point lists they receive. Most methods log their entry through
 * shareMethods.AddDiagnosisLogStrMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity公用方法，部分依赖具体游戏逻辑,注意牵连顺序
/// </summary>
public partial class ShareMethods : MonoBehaviour
{
    /// <summary>
    /// 3D立体墙,拉伸时要根据材质缩放而动态修改UV(专用)
    /// </summary>
    /// <param name="meshGObj">门窗中的门窗mesh模型</param>
    /// <param name="width">拉伸宽度</param>
    /// <param name="height">拉伸高度</param>
    public static void AccordingLengWidthRefreshMesh(GameObject meshGObj, float width, float height, float houseHeight, float offsetX = 0.0f, float offsetY = 0.0f)
    {
        // Computes wall UVs from geometry. U is the horizontal distance of each vertex from the
        // flattened bounds corner, and V is its height. Both are shifted to start at zero and
        // scaled so the texture repeats backScaleX times along the wall and backScaleY times up
        // it. The caller passes the texture's pixel size as width and height.
        shareMethods.AddDiagnosisLogStrMessage("AccordingLengWidthRefreshMesh", false);
        // The truncated texture size drives the repeat count, for example 600.9 becomes 600. Only
        // the yaoxianfenqu branch or the 256 by 1024 case below replace these values.
        int xWide = (int)width;
        int yHigh = (int)height;
        RoomWallDto curTextureUVWallDto = null;
        if (meshGObj.CompareTag("yaoxianfenqu"))
        {
            YaoXianDto yaoXianDto = meshGObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
            curTextureUVWallDto = GetWallDataByGUID(yaoXianDto.WallGUID);
            // For a strip whose stored size is "699_699" and whose product sort equals
            // defaultQiangZhuanID, the size is forced to 600 by 300 in both the DTO and the local
            // divisors. Every other strip stores the passed width and height.
            if (yaoXianDto.WallTex.TexSize == "699_699")
            {
                    Products curPro= CSencesController.Instance.fnGetProducts(yaoXianDto.WallTex.ProductID); 
                    if (curPro.proSort == ProduceSortList.defaultQiangZhuanID)
                    {
                        yaoXianDto.WallTex.TexSize = "600_300";
                        xWide = 600;
                        yHigh = 300;
                    }
                    else
                    yaoXianDto.WallTex.TexSize = (int)width + "_" + (int)height;
            }
            else
            {
                yaoXianDto.WallTex.TexSize = (int)width + "_" + (int)height;
            }
        }
        else if (meshGObj.CompareTag("Wall"))
        {
            // The wall DTO is found through the parent object's name. The name check tests "A"
            // before "B", so a mesh whose name contains both letters updates WallMeshATex.
            curTextureUVWallDto = GetWallDataByGUID(meshGObj.transform.parent.name);
            if (meshGObj.name.Contains("A"))
            {
                curTextureUVWallDto.WallMeshATex.TexSize = (int)width + "_" + (int)height;
            }
            else if (meshGObj.name.Contains("B"))
            {
                curTextureUVWallDto.WallMeshBTex.TexSize = (int)width + "_" + (int)height;
            }
        }

        // In this case yHigh becomes the truncated value of the same product used for
        // backTexHeight below. backScaleY therefore comes out close to 1, and the texture spans
        // the house height about once, while U repeats per 700 units.
        if (xWide == 256 && yHigh == 1024)
        {
            xWide = 700;
            //绘制模型尺寸与3Ds Max尺寸差值
            yHigh = (int)(houseHeight * exceptNum * furnitureScale);
        }

        MeshFilter mesh = meshGObj.GetComponent<MeshFilter>();
        Vector3[] verts = mesh.mesh.vertices;
        Vector2[] uvs = new Vector2[mesh.mesh.vertices.Length];

        Vector3 min = mesh.mesh.bounds.min;
        Vector3 max = mesh.mesh.bounds.max;
        //把y坐标值设置为0（有点问题）
        min = new Vector3(min.x, 0.0f, min.z);
        max = new Vector3(max.x, 0.0f, max.z);
        //绘制模型尺寸与3Ds Max尺寸差值
        float backTexLength = Vector3.Distance(min, max) * exceptNum * furnitureScale;
        float backTexHeight = houseHeight * exceptNum * furnitureScale;
        float backScaleX = backTexLength / xWide;
        float backScaleY = backTexHeight / yHigh;

        for (int i = 0; i < verts.Length; i++)
        {
            // A vertex whose distance from the corner is d and whose height is h starts with the
            // UV (d, h). Distances are never negative, but heights can be, which is why the
            // minimum is subtracted next.
            uvs[i] = new Vector2(Vector3.Distance(min, new Vector3(verts[i].x, 0.0f, verts[i].z)), verts[i].y);
        }

        float minU = uvs[0].x;
        float minV = uvs[0].y;

        float maxU = uvs[0].x;
        float maxV = uvs[0].y;
        for (int i = 0; i < uvs.Length; i++)
        {
            if (uvs[i].x < minU)
            {
                minU = uvs[i].x;
            }

            if (uvs[i].y < minV)
            {
                minV = uvs[i].y;
            }
        }


        // After this shift the smallest U and the smallest V are both 0. The division below then
        // maps the largest values to exactly backScaleX and backScaleY.
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(uvs[i].x - minU, uvs[i].y - minV);
        }

        maxU = uvs[0].x;
        maxV = uvs[0].y;

        for (int i = 0; i < uvs.Length; i++)
        {
            if (uvs[i].x > maxU)
            {
                maxU = uvs[i].x;
            }

            if (uvs[i].y > maxV)
            {
                maxV = uvs[i].y;
            }
        }

        for (int i = 0; i < uvs.Length; i++)
        {
            // Dividing by the maximum normalises each axis to 0..1, and the scale turns that into
            // a repeat count. With backScaleX 5, a vertex halfway along the wall gets U 2.5. If
            // every vertex shares one U or one V, the maximum is zero and the division yields NaN.
            uvs[i] = new Vector2(uvs[i].x / maxU * backScaleX, uvs[i].y / maxV * backScaleY);
        }

        for (int i = 0; i < uvs.Length; i++)
        {
            // offsetY is added to U and offsetX to V, so callers shift the texture horizontally
            // with offsetY.
            uvs[i] = new Vector2(uvs[i].x + offsetY, uvs[i].y + offsetX);
        }
        // The new mesh keeps the current vertices and triangles and takes only the new UV set.
        mesh.mesh = DrawMesh(mesh.mesh.vertices, uvs, mesh.mesh.triangles);
        shareMethods.AddDiagnosisLogStrMessage("AccordingLengWidthRefreshMesh end", false);
    }


    /// <summary>
    /// 刷新3D地面的mesh uv     (3d)
    /// </summary>
    /// <param name="meshGObj">地面的gameobject</param>
    /// <param name="width">地面模型的宽度</param>
    /// <param name="height">地面模型的长度</param>
    /// <param name="isOld">是否是老版本数据</param>
    public static void Refresh3DFloorMesh(GameObject meshGObj, float width, float height, bool isOld = false)
    {
        // Builds floor UVs from the x and z plane. The first step records the new texture size on
        // the room floor or border-region DTO. The UVs are then normalised so the texture repeats
        // (model extent × exceptNum × furnitureScale) / size times per axis.
        if (meshGObj == null)
            return;

        shareMethods.AddDiagnosisLogStrMessage("Refresh3DFloorMesh start", false);
        //自定义地面大小改变，修改贴图的素材尺寸
        if (meshGObj.CompareTag("Floor"))
        {
            RoomDto roomDto = GetRoomDtoDataByGUID(meshGObj.name);
            // When isOld is true, the stored TexSize is left as loaded. A missing room, FloorTex
            // or component skips the write without stopping the UV rebuild.
            if (!isOld && roomDto != null && roomDto.FloorTex != null)
            {
                roomDto.FloorTex.TexSize = (int)width + "_" + (int)height;
            }
        }
        else if (meshGObj.CompareTag("boDaXianFenQu"))
        {
            FurnitureInfo3D fur = meshGObj.GetComponent<FurnitureInfo3D>();
            if (!isOld && fur != null && fur.boDaXianDto != null && fur.boDaXianDto.FloorTex != null)
            {
                fur.boDaXianDto.FloorTex.TexSize = (int)width + "_" + (int)height;
            }
        }


        MeshFilter mesh = meshGObj.GetComponent<MeshFilter>();
        Vector3[] verts = mesh.mesh.vertices;
        Vector2[] uvs = new Vector2[mesh.mesh.vertices.Length];

        // An empty mesh returns here, after the size string has already been written above.
        if (verts.Length == 0 || uvs.Length == 0)
            return;


        float minX = verts[0].x;
        float minZ = verts[0].z;
        float maxX = verts[0].x;
        float maxZ = verts[0].z;
        foreach (var item in verts)
        {
            if (item.x < minX)
            {
                minX = item.x;
            }
            if (item.z < minZ)
            {
                minZ = item.z;
            }
            if (item.x > maxX)
            {
                maxX = item.x;
            }
            if (item.z > maxZ)
            {
                maxZ = item.z;
            }
        }

        // The x and z extents of the vertices, converted by the same factors the wall method uses,
        // give the real floor size that the texture size is compared against.
        float texWidth = (maxX - minX) * exceptNum * furnitureScale;
        float texHeight = (maxZ - minZ) * exceptNum * furnitureScale;

        int xWide = (int)width;
        int yHigh = (int)height;

        //贴图真实尺寸与材质上设置尺寸比例
        float scaleX = texWidth / xWide;
        float scaleY = texHeight / yHigh;

        for (int i = 0; i < verts.Length; i++)
        {
            //由于是底，就应该用地面的x,z方向作为uv方向
            shareMethods.AddDiagnosisLogStrMessage("Refresh3DFloorMesh vers[i] = " + verts[i], false);
            // Floors lie in the x and z plane, so z becomes V. Height (y) is ignored.
            uvs[i] = new Vector2(verts[i].x, verts[i].z);
        }

        minX = uvs[0].x;
        minZ = uvs[0].y;

        maxX = uvs[0].x;
        maxZ = uvs[0].y;
        for (int i = 0; i < uvs.Length; i++)
        {
            if (uvs[i].x < minX)
            {
                minX = uvs[i].x;
            }

            if (uvs[i].y < minZ)
            {
                minZ = uvs[i].y;
            }
        }

        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(uvs[i].x - minX, uvs[i].y - minZ);
        }

        maxX = uvs[0].x;
        maxZ = uvs[0].y;

        for (int i = 0; i < uvs.Length; i++)
        {
            if (uvs[i].x > maxX)
            {
                maxX = uvs[i].x;
            }

            if (uvs[i].y > maxZ)
            {
                maxZ = uvs[i].y;
            }
        }

        for (int i = 0; i < uvs.Length; i++)
        {
            // As with walls, each axis is shifted to 0 and stretched to its repeat count. With
            // vertices from x = -1 to 3 and scaleX 5, a vertex at x = 1 gets U = 2 / 4 × 5 = 2.5.
            uvs[i] = new Vector2(uvs[i].x / maxX * scaleX, uvs[i].y / maxZ * scaleY);
        }

        mesh.mesh = DrawMesh(mesh.mesh.vertices, uvs, mesh.mesh.triangles);

        shareMethods.AddDiagnosisLogStrMessage("Refresh3DFloorMesh end", false);
    }

    /// <summary>
    /// 刷新2D地面的mesh uv     (2d)
    /// </summary>
    /// <param name="meshGObj">地面的gameobject</param>
    /// <param name="width">地面模型的宽度</param>
    /// <param name="height">地面模型的长度</param>
    public static void Refresh2DFloorMesh(GameObject meshGObj, float width, float height)
    {
        // This 2D variant reads UVs from the x and y plane and does not touch any texture DTO. A
        // null object only logs the start and end messages.
        shareMethods.AddDiagnosisLogStrMessage("Refresh2DFloorMesh start", false);
        MeshFilter mesh = null;
        if (meshGObj != null)
        {
            mesh = meshGObj.GetComponent<MeshFilter>();
            Vector3[] verts = mesh.mesh.vertices;
            // A mesh with no vertices returns before the end message is logged.
            if (verts.Length <= 0)
                return;
            Vector2[] uvs = new Vector2[mesh.mesh.vertices.Length];
            float minX = verts[0].x;
            float minZ = verts[0].y;
            float maxX = verts[0].x;
            float maxZ = verts[0].y;
            for (int i = 0; i < verts.Length; i++)
            {
                if (verts[i].x < minX)
                {
                    minX = verts[i].x;
                }
                if (verts[i].y < minZ)
                {
                    minZ = verts[i].y;
                }
                if (verts[i].x > maxX)
                {
                    maxX = verts[i].x;
                }
                if (verts[i].y > maxZ)
                {
                    maxZ = verts[i].y;
                }
            }
            float txtWidth = maxX - minX;
            float txtHeight = maxZ - minZ;
            int xWide = (int)width;
            int yHigh = (int)height;
            //设置贴图缩放值
            float scaleX = txtWidth / (xWide/furnitureScale);
            float scaleY = txtHeight / (yHigh/furnitureScale);

            for (int i = 0; i < verts.Length; i++)
            {
                shareMethods.AddDiagnosisLogStrMessage("Refresh2DFloorMesh vers[i] = " + verts[i], false);
                uvs[i] = new Vector2(verts[i].x, verts[i].y);
            }
            minX = uvs[0].x;
            float minY = uvs[0].y;

            maxX = uvs[0].x;
            float maxY = uvs[0].y;
            for (int i = 0; i < uvs.Length; i++)
            {
                if (uvs[i].x < minX)
                {
                    minX = uvs[i].x;
                }

                if (uvs[i].y < minY)
                {
                    minY = uvs[i].y;
                }
            }

            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(uvs[i].x - minX, uvs[i].y - minY);
            }

            maxX = uvs[0].x;
            maxY = uvs[0].y;

            for (int i = 0; i < uvs.Length; i++)
            {
                if (uvs[i].x > maxX)
                {
                    maxX = uvs[i].x;
                }

                if (uvs[i].y > maxY)
                {
                    maxY = uvs[i].y;
                }
            }
            for (int i = 0; i < uvs.Length; i++)
            {
                // The normalisation matches the other builders, so U runs from 0 to scaleX and V
                // from 0 to scaleY.
                uvs[i] = new Vector2(uvs[i].x / maxX * scaleX, uvs[i].y / maxY * scaleY);
            }
            mesh.mesh = DrawMesh(mesh.mesh.vertices, uvs, mesh.mesh.triangles);
        }
        shareMethods.AddDiagnosisLogStrMessage("Refresh2DFloorMesh end", false);
    } 


    /// <summary>
    /// 设置摄像头旋转使能
    /// </summary>
    /// <param name="isTrue">可使能/不可旋转</param>
    public void set3DCameraTBOrbitEnabled(bool isTrue)
    {
        // Enables or disables orbit, pinch and drag input on the 3D camera. Certain drawing modes
        // override the request, and enabling also releases a selected furniture object.
        shareMethods.AddDiagnosisLogStrMessage("set3DCameraTBOrbitEnabled start", false);

        #region 更据当前场景是否到议价界面
        // While door and window holes are being edited in 3D, the call changes nothing, whatever
        // isTrue is.
        if (AccurateDrawShareMathods.current != null && AccurateDrawShareMathods.current.showEditDoorWinHole3D) 
        {
            return;
        }
        #endregion 

        #region  2015-12-22 discuss和作为DrawCeilingPartition因为都是为了绘制层的问题，因此，这个地方暂时这样判断对待
        // && binds tighter than ||, so either border-line drawing or ceiling-partition drawing
        // triggers this branch. It only turns orbit off, even when isTrue asks for on, and it
        // leaves pinch and drag recognizers untouched.
        if (CHouse3D.cHouse3D != null && CHouse3D.cHouse3D.isBeginDrawBoDaXian || DrawCeilingPartition.current != null && DrawCeilingPartition.current.isDrawCeilingState)
        {
            if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null && GlobalObject.camera3D.GetComponent<TBOrbit>().enabled)
            {
                GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
            }
            return;
        }
        else
        {

            // Outside those modes, orbit, pinch and every drag recognizer all take the requested
            // state.
            if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null)
            {
                GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = isTrue;
            }

            if (GlobalObject.camera3D != null)
            {
                if (GlobalObject.camera3D.GetComponent<PinchRecognizer>() != null)
                {
                    GlobalObject.camera3D.GetComponent<PinchRecognizer>().enabled = isTrue;
                }
                // A camera can carry several DragRecognizer components. Each one is switched so no
                // drag input remains active.
                DragRecognizer[] drs = GlobalObject.camera3D.GetComponents<DragRecognizer>();
                if (drs != null)
                {
                    foreach (var dr in drs)
                    {
                        if (dr != null)
                        {
                            dr.enabled = isTrue;
                        }
                    }
                }
            }
        }
        #endregion

        //2016-03-09 这里是为了防止某些状况时物体被场景漫游胡乱旋转修改到了错误的方向导致问题的情况
        if (isTrue && DrawWallSizeInfo.current != null && DrawWallSizeInfo.current.currentXNT != null &&DrawWallSizeInfo.current.currentXNT.GetComponent<BoxCollider>() != null && DrawWallSizeInfo.current.currentXNT.transform.CompareTag("Furniture"))
        {
            // This runs only when input is being turned on and the current selection is tagged
            // Furniture. Its collider is disabled, then OnTapChooseEnd is called to end the
            // selection.
            shareMethods.AddLogStrMessage("set3DCameraTBOrbitEnabled false 2016-03-09 devuser 关闭选中物体", false);
            DrawWallSizeInfo.current.currentXNT.GetComponent<BoxCollider>().enabled = false;
            DrawWallSizeInfo.current.OnTapChooseEnd();
        }

        shareMethods.AddDiagnosisLogStrMessage("set3DCameraTBOrbitEnabled end", false);
    }



    /// <summary>
    /// 获得耀线分区数据
    /// </summary>
    /// <returns></returns>
    public YaoXianDto getYaoXianDtoByGUID(string guid)
    {
        // Returns the first wall strip whose GUID, or whose WallTex GUID, occurs inside the given
        // string. Walls are searched first, then column strips on products. Deleted walls and
        // products are skipped, but a strip's own DeleteStatus is not checked.
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianDtoByGUID start", false);
        YaoXianDto res = null;
        for (int i = 0; i < currentProgramData.WallList.Count; i++)
        {
            RoomWallDto wallDto = currentProgramData.WallList[i];
            if (wallDto != null && wallDto.DeleteStatus == 0 && wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
            {
                for (int y = 0; y < wallDto.YaoXianList.Count; y++)
                {
                    YaoXianDto _yaoXian = wallDto.YaoXianList[y];
                    // The test is guid.Contains(dto GUID), so the argument may be a longer string,
                    // such as an object name, that embeds the strip GUID.
                    if (guid.Contains(_yaoXian.GUID))
                    {
                        res = _yaoXian;
                        break;
                    }
                    else
                    {
                        if (_yaoXian.WallTex != null && !string.IsNullOrEmpty(_yaoXian.WallTex.GUID) && guid.Contains(_yaoXian.WallTex.GUID))
                        {
                            res = _yaoXian;
                            break;
                        }
                    }
                }
            }
            if (res != null)
            {
                break;
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianDtoByGUID 111", false);
        // Column strips are searched only when no wall strip matched, so a wall match wins over a
        // column match.
        if (res == null)
        {
            foreach (var proDto in currentProgramData.RoomProductDtoList)
            {
                if (proDto != null && proDto.DeleteStatus == 0 && proDto.zhuZiYaoXianList.Count > 0)
                {
                    foreach (var zhuZiDto in proDto.zhuZiYaoXianList)
                    {
                        if (guid.Contains(zhuZiDto.GUID))
                        {
                            res = zhuZiDto;
                            break;
                        }
                        else
                        {
                            if (zhuZiDto.WallTex != null && !string.IsNullOrEmpty(zhuZiDto.WallTex.GUID) && guid.Contains(zhuZiDto.WallTex.GUID))
                            {
                                res = zhuZiDto;
                                break;
                            }
                        }
                    }
                }
                if (res != null)
                {
                    break;
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianDtoByGUID end", false);
        return res;
    }

    /// <summary>
    /// 获得耀线分区数据
    /// </summary>
    /// <returns></returns>
    public YaoXianDto getYaoXianOnZhuZiDtoByGUID(string guid, RoomProductDto _ZhuZiDto)
    {
        // Searches a single product's column strips and returns the first one whose GUID occurs
        // inside the given string. Wall-texture GUIDs are not compared here.
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianOnZhuZiDtoByGUID start", false);
        YaoXianDto res = null;
        if (_ZhuZiDto != null && _ZhuZiDto.DeleteStatus == 0 && _ZhuZiDto.zhuZiYaoXianList != null && _ZhuZiDto.zhuZiYaoXianList.Count > 0)
        {
            foreach (var zhuZiDto in _ZhuZiDto.zhuZiYaoXianList)
            {
                if (guid.Contains(zhuZiDto.GUID))
                {
                    res = zhuZiDto;
                    // Returning here skips the end log line.
                    return res;
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianOnZhuZiDtoByGUID end", false);
        return res;
    }

    /// <summary>
    /// 获得耀线分区数据
    /// </summary>
    /// <returns></returns>
    public YaoXianDto getYaoXianDtoByFenquGUID(string guid)
    {
        // Walks the walls of every room that is not deleted and matches strips on their WallTex
        // GUID. There is no break, so when several strips match, the last one visited is returned.
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianDtoByFenquGUID start", false);
        YaoXianDto res = null;
        for (int i = 0; i < currentProgramData.RoomList.Count; i++)
        {
            RoomDto tempRoomDto = currentProgramData.RoomList[i];
            // Only DeleteStatus 1 is skipped. Any other value is searched.
            if (tempRoomDto.DeleteStatus == 1)
            {
                continue;
            }
            for (int j = 0; j < tempRoomDto.WallGUIDList.Count; j++)
            {
                RoomWallDto wallDto = GetWallDataByGUID(tempRoomDto.WallGUIDList[j]);
                if (wallDto != null && wallDto.DeleteStatus == 0 && wallDto.YaoXianList != null && wallDto.YaoXianList.Count > 0)
                {
                    for (int y = 0; y < wallDto.YaoXianList.Count; y++)
                    {
                        YaoXianDto _yaoXian = wallDto.YaoXianList[y];
                        if (guid.Contains(_yaoXian.WallTex.GUID))
                        {
                            res = _yaoXian;
                        }
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("getYaoXianDtoByFenquGUID end", false);
        return res;
    }

    /// <summary>
    /// 获取波打线的区域
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public BoDaXianDto getBoDaXianDtoByFenquGUID(string guid)
    {
        // Returns the first border region, in a room that is not deleted, whose FloorTex GUID
        // occurs inside the given string. It returns null when none matches.
        shareMethods.AddDiagnosisLogStrMessage("getBoDaXianDtoByFenquGUID", false);
        for (int i = 0; i < currentProgramData.RoomList.Count; i++)
        {//遍历所有非删除的房间
            RoomDto tempRoomDto = currentProgramData.RoomList[i];
            if (tempRoomDto.DeleteStatus == 1)
            {
                continue;
            }
            foreach (BoDaXianDto tempBDXDto in tempRoomDto.BoDaXianList)
            {
                if (tempBDXDto.DeleteStatus == 1)
                {
                    continue;
                }
                if (guid.Contains(tempBDXDto.FloorTex.GUID))
                {
                    return tempBDXDto;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 获取波打线的区域
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public string getBoDaXianInRoomByBoDaXianGUID(string guid)
    {
        // Matches the border region GUID exactly, not as a substring, and returns the gUID of the
        // room holding it. If several rooms match, the last one wins. Null means no match.
        shareMethods.AddDiagnosisLogStrMessage("getBoDaXianInRoomByBoDaXianGUID", false);
        RoomDto tempTarRoomDto = null;
        for (int i = 0; i < currentProgramData.RoomList.Count; i++)
        {//遍历所有非删除的房间
            RoomDto tempRoomDto = currentProgramData.RoomList[i];
            if (tempRoomDto.DeleteStatus == 1)
            {
                continue;
            }
            foreach (BoDaXianDto tempBDXDto in tempRoomDto.BoDaXianList)
            {
                if (tempBDXDto.DeleteStatus == 1)
                {
                    continue;
                }
                if (guid == tempBDXDto.GUID)
                {
                    tempTarRoomDto = tempRoomDto;
                }
            }
        }

        if (tempTarRoomDto != null)
        {
            return tempTarRoomDto.gUID;
        }

        return null;
    }


    /// <summary>
    /// 设置2D区域其它区域房间不渲染或渲染
    /// </summary>
    /// <param name="curRoomDto"></param>
    /// <param name="isRendered"></param>
    public void setRender2DRoom(RoomDto curRoomDto, bool isRendered = true)
    {
        // Shows or hides every object that does not belong to curRoomDto: other rooms' floors and
        // border lines, walls outside its WallGUIDList, points outside its PointGUIDList, and
        // products assigned to other rooms. Passing false isolates the room, and passing true
        // restores the others.
        shareMethods.AddDiagnosisLogStrMessage("setRender2DRoom start", false);
        //遍历Room
        for (int i = 0; i < currentProgramData.RoomList.Count; i++)
        {
            if (curRoomDto.gUID != currentProgramData.RoomList[i].gUID)
            {
                RoomDto roomDto = GetRoomDtoDataByGUID(currentProgramData.RoomList[i].gUID);
                if (roomDto != null && roomDto.DeleteStatus == 0)
                {
                    // Floors are found under GlobalObject.flools by the room GUID followed by
                    // "_myFloor".
                    GameObject floorObj = GetSubGameObjectBySubName(GlobalObject.flools, currentProgramData.RoomList[i].gUID + "_myFloor");
                    if (floorObj != null)
                    {
                        floorObj.SetActive(isRendered);
                    }
                }
                //波打线设置层  beginwall
                foreach(BoDaXianDto boDaXian in roomDto.BoDaXianList)
                {
                    // Border lines are switched outside the DeleteStatus check above, so they
                    // follow isRendered even for a deleted room. Only border regions with
                    // DeleteStatus 1 are skipped.
                    if (boDaXian.DeleteStatus == 1)
                    {
                        continue;
                    }
                    //波打线墙体
                    foreach(BoDaXianWallDto boDaXianWall in boDaXian.BoDaXianWalls)
                    {
                        GameObject boDaXianWallObj = GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, boDaXianWall.GUID);
                        if (boDaXianWallObj != null)
                        {
                            boDaXianWallObj.SetActive(isRendered);
                        }

                    }
                    //波打线区域
                    GameObject boDaXianDtoObj = GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, boDaXian.GUID);
                    if (boDaXianDtoObj != null)
                    {
                        boDaXianDtoObj.SetActive(isRendered);
                    }
                }
                //波打线数据  end wall
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("setRender2DRoom 111", false);


        //遍历Wall
        for (int i = 0; i < currentProgramData.WallList.Count; i++)
        {
            // Membership is decided by the room's WallGUIDList, so a wall shared with the current
            // room stays as it is.
            if (!curRoomDto.WallGUIDList.Contains(currentProgramData.WallList[i].gUID))
            {
                RoomWallDto wallDto = GetWallDataByGUID(currentProgramData.WallList[i].gUID);
                if (wallDto != null && wallDto.DeleteStatus == 0)
                {
                    GameObject wallObj = GetWallGObj(wallDto);
                    if (wallObj != null)
                    {

                        wallObj.SetActive(isRendered);
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("setRender2DRoom 22", false);

        //遍历Point
        for (int i = 0; i < currentProgramData.PointList.Count; i++)
        {
            // Points are kept or switched the same way, by the room's PointGUIDList.
            if (!curRoomDto.PointGUIDList.Contains(currentProgramData.PointList[i].gUID))
            {
                RoomPointDto pointDto = GetPointDataByGUID(currentProgramData.PointList[i].gUID);
                if (pointDto != null && pointDto.DeleteStatus == 0)
                {
                    GameObject pointObj = GetPointGObj(pointDto);
                    if (pointObj != null)
                    {
                        pointObj.SetActive(isRendered);
                    }
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("setRender2DRoom 33", false);

        //遍历产品
        for (int i = 0; i < currentProgramData.RoomProductDtoList.Count; i++)
        {
            RoomProductDto proDto = GetProductDataByGUID(currentProgramData.RoomProductDtoList[i].gUID);
            if (proDto != null)
            {
                //这个判断有问题，当非当前旋转区域产品是组合产品时，没有一个产品隶属当前区域，会导致屏蔽错误
                if (curRoomDto.gUID != proDto.RoomDtoGuid)
                { 
                }
                else
                {
                    continue;
                }
            }
            // A product GUID with no DTO is not switched at all.
            if (proDto != null && proDto.DeleteStatus == 0)
            {
                GameObject proObj = GetProductGObj(currentProgramData.RoomProductDtoList[i].gUID);
                if (proObj != null)
                {
                    proObj.SetActive(isRendered);
                }
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("setRender2DRoom end", false);
    }

    /// <summary>
    /// 判断是否顺时针推入了房间
    /// </summary>
    /// <param name="begPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="points"></param>
    /// <returns></returns>
    public bool clockTwoPointsInRoom(Vector2 begPoint, Vector2 endPoint, List<Vector2> points)
    {
        // Reports whether endPoint directly follows begPoint along the polygon, in the direction
        // picked by JudgeClockwise. When isUp is true the walk goes forward through the list,
        // otherwise backward, wrapping at the ends.
        shareMethods.AddDiagnosisLogStrMessage("clockTwoPointsInRoom start", false);
        bool isTrue = false;
        Vector2 tempPoint;
        //判断递增还是递减
        bool isUp = DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(points);
        for (int i = 0; i < points.Count; i++)
        {
            // Points match by exact float equality. For example, with [A, B, C, D] and isUp true,
            // begPoint D wraps to A, so the call returns true only for endPoint A.
            if (points[i].x == begPoint.x && points[i].y == begPoint.y)
            {
                if (isUp)
                {
                    if (i == points.Count - 1)
                    {
                        tempPoint = points[0];
                    }
                    else
                    {
                        tempPoint = points[i + 1];
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        tempPoint = points[points.Count - 1];
                    }
                    else
                    {
                        tempPoint = points[i - 1];
                    }
                }
                if (endPoint.x == tempPoint.x && endPoint.y == tempPoint.y)
                {
                    isTrue = true;
                    break;
                }
            }
        }
        return isTrue;
    }


    /// <summary>
    /// Static里的方法为：获得多边形中心点
    /// </summary>
    public static Vector2 polyCentriod(List<Vector2> p)
    {//p为点集(x 为centx y 为centy)  
        // Computes the area centroid with the shoelace formula. For the square (0,0), (2,0),
        // (2,2), (0,2), the sums give area 8, cx 24 and cy 24, so the result is (1, 1).
        shareMethods.AddDiagnosisLogStrMessage("polyCentriod", false);
        Vector2 result;
        result = new Vector2();
        int nCount, loop;
        //鞋带公式之前是8位有意义的数字，现在是10，比较有可能越界，这里改用double
        double test;
        double area = 0.0;
        double cx = 0.0;
        double cy = 0.0;
        double l = 0.0;
        // Starting nCount at the last index makes the first edge run from the last point to the
        // first, which closes the polygon.
        nCount = p.Count - 1;

        for (loop = 0; loop < p.Count; loop++)
        {
            test = (p[nCount].x * p[loop].y - p[loop].x * p[nCount].y);
            area += test;
            cx += (p[loop].x + p[nCount].x) * test;
            cy += (p[loop].y + p[nCount].y) * test;
            l += Mathf.Sqrt((p[loop].x - p[nCount].x) * (p[loop].x - p[nCount].x) +
                            (p[loop].y - p[nCount].y) * (p[loop].y - p[nCount].y));
            nCount = loop;
        }
        //矩形有边长为0的情况
        if (area != 0)
        {
            // area holds twice the signed area, so dividing by 3 × area equals the usual division
            // by 6A. Orientation cancels, since the sign affects both the numerator and the
            // denominator. Empty input and collinear points leave area at 0, and the result stays
            // (0, 0).
            result = new Vector2((float)(cx / (3 * area)), (float)(cy / (3 * area)));
        }

        return result;
    }


    /// <summary>
    /// Fans the polygon into triangles from list[0], averages each triangle's vertices, and
    /// recurses on those centres until one or two points remain. The triangles are not weighted by
    /// area. For the 2 by 2 square, the centres (4/3, 2/3) and (2/3, 4/3) average to (1, 1). An
    /// empty list returns (0, 0).
    /// </summary>
    public static Vector2 CalPolygonCenterPoint(List<Vector2> list)
    {
        shareMethods.AddDiagnosisLogStrMessage("CalPolygonCenterPoint", false);
        if (list.Count == 1)
        {
            return list[0];
        }
        else if (list.Count == 2)
        {
            return new Vector2((list[0].x + list[1].x) / 2, (list[0].y + list[1].y) / 2);
        }
        else if (list.Count >= 3)
        {
            List<Vector2> tempList = new List<Vector2>();
            for (int i = 1; i < list.Count - 1; i++)
            {
                tempList.Add(CalTriCenterPoint(list[0], list[i], list[i + 1]));
            }
            return CalPolygonCenterPoint(tempList);
        }
        else
            return new Vector2(0, 0);
    }

    /// <summary>
    /// Returns the plain mean of the three vertices, which is the triangle's centroid.
    /// </summary>
    private static Vector2 CalTriCenterPoint(Vector2 pt1, Vector2 pt2, Vector2 pt3)
    {
        shareMethods.AddDiagnosisLogStrMessage("CalTriCenterPoint", false);
        float x = pt1.x + pt2.x + pt3.x;
        x = x / 3;

        float y = pt1.y + pt2.y + pt3.y;
        y = y / 3;

        return new Vector2(x, y);
    }


    /// <summary>
    /// 接收 3个顶点,但是有两个重合，去除重合的，形成2个顶点
    /// </summary>
    public List<Vector2> deleteSameAxieInThreePoints(List<Vector2> allPoints)
    {
        // Removes each point that lies within 0.01 of its predecessor, comparing the first point
        // with the last. This works for any list of three or more points, not only three. For
        // example, [A, A', B] with A' near A becomes [A, B].
        shareMethods.AddDiagnosisLogStrMessage("deleteSameAxieInThreePoints", false);
        // res is the same list as allPoints, so points are removed from the caller's list. Lists
        // of fewer than three points are returned untouched.
        List<Vector2> res = allPoints;

        if (allPoints.Count < 3)
        {
            return res;
        }

        // Walking backwards keeps the indices still to be visited valid after RemoveAt. If all
        // three points coincide, the last survivor is compared with itself at index 0 and removed,
        // which leaves an empty list.
        for (int i = res.Count - 1; i >= 0; i--)
        {
            Vector2 selfP = res[i];
            Vector2 lP = Vector2.zero;
            if (i == 0)
                lP = res[res.Count - 1];
            else
                lP = res[i - 1];

            if (Vector2.Distance(selfP, lP) < 0.01f)
            {
                res.RemoveAt(i);
            }
        }

        return res;
    }

    /// <summary>
    /// 拼花竞价界面不需要再删除当前摆放产品，直接提交数据。
    /// </summary>
    /// <param name="proDto"></param>
    /// <returns></returns>
    public bool CheckRoomProductIsPinHua(RoomProductDto proDto)
    {
        // A product counts as parquet-pattern when PriceOptionalDetailGUID is longer than five
        // characters, or else when PriceOptionDetailID parses to a non-zero integer. A non-numeric
        // ID makes int.Parse throw instead of returning false.
        shareMethods.AddDiagnosisLogStrMessage("CheckRoomProductIsPinHua", false);
        bool isPinHua = false;
        if (proDto != null && proDto.PriceOptionalDetailGUID != null && proDto.PriceOptionalDetailGUID != string.Empty && proDto.PriceOptionalDetailGUID.Length > 5)
        {
            isPinHua = true;
        }
        else if (proDto != null && proDto.PriceOptionDetailID != null && proDto.PriceOptionDetailID != string.Empty && int.Parse(proDto.PriceOptionDetailID) != 0)
        {
            isPinHua = true;
        }
        return isPinHua;
    }

    /// <summary>
    /// 创建或修改环绕物属性方法
    /// </summary>
    /// <param name="changeObj"></param>
    /// <param name="mainPro"></param>
    public HouseProAround AddOrChangeProAround(HouseProAround changeObj, RoomProductDto mainPro, Products aroundD3Pro, int aroundType, int aroundNum, double aroundProSpace, double mainProSpace, string subProGUIDs, int length, int width)
    {
        // Creates a new around-product record, or updates changeObj in place, from the main
        // product and the layout arguments. A new record gets a fresh GUID and radian 0. An
        // existing one keeps its GUID and AroundRadian.
        shareMethods.AddDiagnosisLogStrMessage("AddOrChangeProAround", false);
        HouseProAround proAround = null;
        if (changeObj == null)
        {
            proAround = new HouseProAround();
            proAround.GUID = System.Guid.NewGuid().ToString();
            proAround.AroundRadian = 0;
        }
        else
        {
            proAround = changeObj;
        }

        proAround.MainProductGUID = mainPro.gUID;
        proAround.MainProductID = mainPro.productID;

        proAround.AroundType = aroundType.ToString();
        proAround.AroundProNum = aroundNum;
        proAround.AroundProID = aroundD3Pro.ID;
        proAround.AroundProSpace = aroundProSpace;
        proAround.MainProSpace = mainProSpace;
        proAround.SubProGUIDs = subProGUIDs;
        // Resetting DeleteStatus to 0 also revives a record that DeleteProAround had soft-deleted.
        proAround.DeleteStatus = 0;
        string[] tempcoorSplit = mainPro.coordinate.Split('_');
        proAround.MainProX = Convert.ToDouble(tempcoorSplit[0]);
        proAround.MainProY = Convert.ToDouble(tempcoorSplit[1]);
        proAround.MainProLength = length;
        proAround.MainProWidth = width;

        // Only new records are appended, so updating an existing record does not add a duplicate
        // to proAroundList.
        if (changeObj == null)
        {
            currentProgramData.proAroundList.Add(proAround);
        }

        return proAround;
    }

    /// <summary>
    /// 删除环绕物方法
    /// </summary>
    /// <param name="delGUID"></param>
    public void DeleteProAround(string delGUID)
    {
        // Marks the first record with this GUID as deleted (DeleteStatus 1) but keeps it in the
        // list. An unknown GUID changes nothing.
        shareMethods.AddDiagnosisLogStrMessage("DeleteProAround", false);
        foreach (HouseProAround makeProAround in currentProgramData.proAroundList)
        {
            if (makeProAround.GUID == delGUID)
            {
                makeProAround.DeleteStatus = 1;
                break;
            }
        }
    }

    /// <summary>
    /// 判断是否是环绕物
    /// </summary>
    /// <param name="cProduct"></param>
    /// <returns></returns>
    public bool isproAroundProdut(RoomProductDto cProduct)
    {
        // A product counts as an around product only when its sort equals defaultHuanRaoZhuo and
        // it belongs to no group.
        shareMethods.AddDiagnosisLogStrMessage("isproAroundProdut", false);
        bool isAroundPro = true;

        Products cProD = CSencesController.Instance.fnGetProducts(cProduct.productID);
        if (cProD.proSort != ProduceSortList.defaultHuanRaoZhuo)
        {
            isAroundPro = false;
        }

        HouseGroupProduct cSelectGroup = null;
        HouseGroupProduct cGf1Group = null;
        // Any group at all, whether the directly containing group or the level-1 group,
        // disqualifies the product.
        GroupController.Instance.GetProductInGroupAndLevel1Group(cProduct.gUID, out cSelectGroup, out cGf1Group);
        if (cSelectGroup != null || cGf1Group != null)
        {
            isAroundPro = false;
        }

        return isAroundPro;
    }


    /// <summary>
    /// 判断是否是环绕物来自数据记录
    /// </summary>
    /// <param name="product"></param>
    /// <returns></returns>
    public bool isAroundProductByData(RoomProductDto product, out double angle)
    {
        // Looks through the live around records for one whose SubProGUIDs string contains this
        // product's GUID, and reports that record's AroundRadian through angle.
        shareMethods.AddDiagnosisLogStrMessage("isAroundProductByData", false);
        angle = 0;
        bool isAround = false;
        if (currentProgramData.proAroundList != null && currentProgramData.proAroundList.Count > 0)
        {
            for (int i = 0; i < currentProgramData.proAroundList.Count; i++)
            {
                if (currentProgramData.proAroundList[i].DeleteStatus == 1)
                {
                    continue;
                }
                // This is a substring test on the combined GUID string. The loop does not break,
                // so angle ends with the last matching record's radian even when isAround stays
                // false.
                if (currentProgramData.proAroundList[i].SubProGUIDs.Contains(product.gUID))
                {
                    angle = currentProgramData.proAroundList[i].AroundRadian;
                    //2016-1-14 去除586-1组合旋转中显示的bug
                    HouseGroupProduct cSelectGroup = null;
                    HouseGroupProduct cGf1Group = null;
                    GroupController.Instance.GetProductInGroupAndLevel1Group(product.gUID, out cSelectGroup, out cGf1Group);
                    // The result is true only if the product's selected group and its level-1
                    // group are both present and are the same group.
                    if (cSelectGroup != null && cGf1Group != null && cSelectGroup.GUID == cGf1Group.GUID) //当前这个环绕物只对应选中物体所在组合中，才设为true
                    {
                        isAround = true;
                    }
                }
            }
        }
        return isAround;
    }

    /// <summary>
    /// 根据环绕GUid获取环绕物
    /// </summary>
    /// <param name="cGUID"></param>
    /// <returns></returns>
    public HouseProAround getHouseAroundByGUID(string cGUID)
    {
        // Returns the last record with this GUID, including soft-deleted ones, or null.
        shareMethods.AddDiagnosisLogStrMessage("getHouseAroundByGUID", false);
        HouseProAround hpa = null;
        for (int i = 0; i < currentProgramData.proAroundList.Count; i++)
        {
            if (currentProgramData.proAroundList[i].GUID == cGUID)
            {
                hpa = currentProgramData.proAroundList[i];
            }
        }
        return hpa;
    }

    /// <summary>
    /// 变更环绕物主材的位置
    /// </summary>
    /// <param name="_group"></param>
    public void setHouseAroundMainPro(HouseGroupProduct _group)
    {
        // Finds the live around record for the group and stores the group's MainProCenterPoint
        // position, measured in house-anchor space, as the main product's X and Y. Nothing changes
        // when no record matches or the group has no 2D node.
        shareMethods.AddDiagnosisLogStrMessage("setHouseAroundMainPro", false);
        GameObject _groupNode = GroupController.Instance.getGroupNodeObjIn2D(_group.GUID);

        HouseProAround cHPA = null;
        foreach (HouseProAround hpa in currentProgramData.proAroundList)
        {
            if (hpa.DeleteStatus == 1)
            {
                continue;
            }
            // The record must list exactly the same GUID string as the group's Products, in the
            // same order and format.
            if (hpa.SubProGUIDs == _group.Products)
            {
                cHPA = hpa;
                break;
            }
        }

        if (cHPA != null && _groupNode != null)
        {
            GameObject _centerPoint = _groupNode.transform.Find("MainProCenterPoint").gameObject;
            Transform tempParent = _centerPoint.transform.parent;
            // Setting Transform.parent keeps the world position, so after reparenting,
            // localPosition is expressed relative to houseAnchor. Restoring tempParent right after
            // leaves the hierarchy unchanged.
            _centerPoint.transform.parent = GlobalObject.houseAnchor.transform; //设到房子锚上保证取出坐标正确
            cHPA.MainProX = _centerPoint.transform.localPosition.x;
            cHPA.MainProY = _centerPoint.transform.localPosition.y;
            _centerPoint.transform.parent = tempParent;
        }
    }

    /// <summary>
    /// 是2d下获得组合中心坐标方法
    /// </summary>
    /// <param name="_boPointsVec"></param>
    public Vector2 getCenterByPoints(List<Vector2> _boPointsVec) 
    {
        // Returns the arithmetic mean of the points. An empty list divides by zero and gives NaN
        // components.
        shareMethods.AddDiagnosisLogStrMessage("getCenterByPoints", false);
        Vector2 curPoint = new Vector2();
        for (int i = 0; i < _boPointsVec.Count; i++)
        {
            curPoint = curPoint + _boPointsVec[i];
        }
        return curPoint / _boPointsVec.Count;
    }
}
