/*
 * Implements a set of static and instance helpers around the current program data and scene
 * objects. They write a text log file, swap materials on furniture parts by keyword in a shader
 * URL, and count live points and products. They pick the object under a screen position by
 * raycast, with per-pixel alpha tests on textured furniture. They compute bounding boxes, centers
 * and a mesh-based focus point for rooms and point sets, and look up doors, windows and holes by
 * GUID across all walls. Most of them read the shared static currentProgramData, so they only give
 * meaningful results once that data is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using UnityEngine.UI;
using Dest.Math;

public partial class ShareMethods : MonoBehaviour {

    #region 日志生成

    /// <summary>
    /// Writes info as one line to the file at path, creating the directory first if needed. Both
    /// branches of the existence check call CreateText, so an existing file is overwritten rather
    /// than appended to. Null or empty paths do nothing.
    /// </summary>
    public static void CreateU3dLogFile(string path, string info, int length = 0)
    {
        if (path != null && path.Length > 0)
        {
            string[] stringArray = path.Split('/');

            // Strips the last '/'-separated segment to get the directory, e.g. "logs/run/u3d.txt"
            // gives "logs/run/". Replace removes every occurrence of that segment text, not only
            // the trailing one.
            string targetFileDir = path.Replace(stringArray[stringArray.Length - 1], string.Empty);

            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // On Windows the directory comes from Path.GetDirectoryName instead, which also
                // handles '\' separators.
                targetFileDir = Path.GetDirectoryName(path);
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                path = path.Replace("file://", String.Empty);
            }

            if (!Directory.Exists(targetFileDir))
            {
                Directory.CreateDirectory(targetFileDir);
            }

            // Any exception while opening or writing the file is swallowed by the empty catch, so
            // a failed write leaves no trace.
            try
            {
                StreamWriter writer;
                FileInfo t = new FileInfo(path);
                if (!t.Exists)
                {
                    writer = t.CreateText();
                }
                else
                {
                    writer = t.CreateText();
                }
                writer.WriteLine(info);
                writer.Close();
                writer.Dispose();
            }
            catch { }
            info = null;
        }
    }


    #endregion

    #region

    #region 关于面片

    #region 设置花色

    #region 通用函数

    /// <summary>
    /// 设置家私组件的花色
    /// </summary>
    /// <param name="gameObject">Game object.</param>
    public IEnumerator SetChildGObjShader(GameObject childobj, List<ProductModelSubGroups> textureList, Products productParms)
    {
        // Coroutine that finds the first textureList entry whose Code is a substring of the
        // child's name and applies a material for it. After that one entry is handled, the loop
        // breaks, so later entries with matching codes are ignored.
        shareMethods.AddDiagnosisLogStrMessage("SetChildGObjShader", false);
        foreach (ProductModelSubGroups _d3ProTex in textureList)
        {
            if (childobj != null && childobj.name.Contains(_d3ProTex.Code))//动态花色设置
            {
                // Only URLs longer than 5 characters that mention ".unity3d" (case-insensitive)
                // pick a keyword-specific material; other matches fall to the default-material
                // branch below.
                if (_d3ProTex.ShaderUrl != null && _d3ProTex.ShaderUrl.Length > 5 && _d3ProTex.ShaderUrl.ToLower().Contains(".unity3d"))
                {
                    // Keywords are tested in this order and the first hit wins, so a URL
                    // containing both "transparent" and "boli" gets lvZhiMat. The "toutie02" test
                    // is covered by "toutie".
                    if (_d3ProTex.ShaderUrl.ToLower().Contains("lvzhi")
                        || _d3ProTex.ShaderUrl.ToLower().Contains("toutie02")
                        || _d3ProTex.ShaderUrl.ToLower().Contains("toutie")
                        || _d3ProTex.ShaderUrl.ToLower().Contains("transparent"))
                    {
                        setProShader(shareMethods.lvZhiMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else if (_d3ProTex.ShaderUrl.ToLower().Contains("buxiugang"))
                    {
                        setProShader(shareMethods.buXiuGangMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else if (_d3ProTex.ShaderUrl.ToLower().Contains("boli")
                        && !_d3ProTex.ShaderUrl.ToLower().Contains("heiseboli")
                        && !_d3ProTex.ShaderUrl.ToLower().Contains("moshaboli")
                        && !_d3ProTex.ShaderUrl.ToLower().Contains("chaseboli"))
                    {
                        setProShader(shareMethods.BoLiMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else if (_d3ProTex.ShaderUrl.ToLower().Contains("heiseboli"))
                    {
                        setProShader(shareMethods.HeiSeBoLiMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else if (_d3ProTex.ShaderUrl.ToLower().Contains("moshaboli"))
                    {
                        setProShader(shareMethods.MoShaBoLiMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else if (_d3ProTex.ShaderUrl.ToLower().Contains("chaseboli"))
                    {
                        setProShader(shareMethods.ChaSeBoLiMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else if (_d3ProTex.ShaderUrl.ToLower().Contains("shuangmian"))
                    {
                        setProShader(shareMethods.ShuangMianMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    else
                    {
                        setProShader(shareMethods.furnitureDefMat, childobj, _d3ProTex.ShaderUrl);
                    }
                    // Yields one frame only on the URL branch; the default-material branch runs
                    // without yielding.
                    yield return 0;
                }
                else if (childobj != null &&
                         childobj.GetComponent<Renderer>() != null &&
                         childobj.GetComponent<Renderer>().material != null)
                {
                    // Without a usable URL, the child gets furnitureDefMat. Its existing main
                    // texture is carried over only when the current shader is named exactly
                    // "Diffuse".
                    UnityEngine.Texture tex = null;
                    if (childobj.GetComponent<Renderer>().material.HasProperty("_MainTex") &&
                        childobj.GetComponent<Renderer>().material.shader.name == "Diffuse" &&
                        childobj.GetComponent<Renderer>().material.mainTexture != null)
                    {
                        tex = childobj.GetComponent<Renderer>().material.mainTexture;
                    }

                    childobj.GetComponent<Renderer>().material = furnitureDefMat;

                    if (tex != null)
                    {
                        childobj.GetComponent<Renderer>().material.mainTexture = tex;
                    }
                }
                // Stops after the first entry whose Code matches the name, whichever branch ran,
                // including when no renderer was present.
                break;//成功匹配了shadurl，不用再匹配了，跳出
            }
        }
    }
    /// <summary>
    /// Replaces obj's renderer material with mat, keeping the previous main texture if the old
    /// material had one. Objects without a renderer or material are left untouched.
    /// </summary>
    private void setProShader(Material mat, GameObject obj, string url)
    {
        shareMethods.AddDiagnosisLogStrMessage("setProShader", false);
        Texture tex = null;
        if (obj != null &&
               obj.GetComponent<Renderer>() != null &&
               obj.GetComponent<Renderer>().material != null)
        {
            if (obj.GetComponent<Renderer>().material.HasProperty("_MainTex") &&
                obj.GetComponent<Renderer>().material.mainTexture != null)
            {
                tex = obj.GetComponent<Renderer>().material.mainTexture;
            }
            obj.GetComponent<Renderer>().material = mat;
            if (tex != null)
            {
                obj.GetComponent<Renderer>().material.mainTexture = tex;
            }
        }
    }

    #endregion

    #endregion

    #endregion

    #endregion

    #region 数据层相关

    /// <summary>
    /// Counts entries in currentProgramData.PointList whose DeleteStatus is 0. A null or empty list
    /// gives 0, and any other status value is not counted.
    /// </summary>
    public static int getCurrentPointNum()
    {
        shareMethods.AddDiagnosisLogStrMessage("getCurrentPointNum", false);
        int i = 0;
        if (currentProgramData.PointList != null && currentProgramData.PointList.Count > 0)
        {
            for (int j = 0; j < currentProgramData.PointList.Count; j++)
            {
                if (currentProgramData.PointList[j].DeleteStatus == 0)
                {
                    i++;
                }
            }
        }
        return i;
    }

    /// <summary>
    /// Same count as getCurrentPointNum, but over RoomProductDtoList.
    /// </summary>
    public static int getCurrentProductNum()
    {
        shareMethods.AddDiagnosisLogStrMessage("getCurrentProductNum", false);
        int i = 0;
        if (currentProgramData.RoomProductDtoList != null && currentProgramData.RoomProductDtoList.Count > 0)
        {
            for (int j = 0; j < currentProgramData.RoomProductDtoList.Count; j++)
            {
                if (currentProgramData.RoomProductDtoList[j].DeleteStatus == 0)
                {
                    i++;
                }
            }
        }
        return i;
    }

    /// <summary>
    /// True when at least one live point exists or, failing that, at least one live product. The
    /// product list is only scanned when the point count is 0.
    /// </summary>
    public static bool isShowFamilyNew()
    {
        shareMethods.AddDiagnosisLogStrMessage("isShowFamilyNew", false);
        if (getCurrentPointNum() > 0)
        {
            return true;
        }
        if (getCurrentProductNum() > 0)
        {
            return true;
        }
        return false;
    }

    #endregion

    #region 点击选中造物及射线检测造物
    /// <summary>
    /// 当前点击点 OverlapProductSuperstratum
    /// </summary>
    /// <param name="fingerPos"></param>
    /// <returns></returns>
    public static GameObject OverlapProductSuperstratum(Vector2 fingerPos)
    {
        // Picks the object under a screen position on camera2D, casting a ray up to 1000 units. In
        // cloud-light mode it always returns null. A single furniture hit is returned directly. A
        // furniture hit that is the current ontapGObj wins. Otherwise hits are walked in sorted
        // order: a door, window or hole is returned at once, and furniture must have an opaque
        // texel at the hit point. Hits that find nothing, including exceptions, return null.
        shareMethods.AddDiagnosisLogStrMessage("OverlapProductSuperstratum fingerPos = " + fingerPos, false);
        Ray ray = GlobalObject.camera2D.ScreenPointToRay(fingerPos);
        RaycastHit[] hits = Physics.RaycastAll(ray, 1000);
        GameObject overlapObj = GameObject.Find("OverlapProductPoint");
        if (hits.Length > 0)
        {
            // In cloud-light mode selection is disabled: the marker is restored and null is
            // returned even though there were hits.
            if (CHouse3D.cHouse3D.isSetCloudLight)
            {
                GameObject obj = null;
                changeOverlapObjParent(overlapObj);
                return obj;
            }

            //判断是否一个
            int secCarportNum = 0;
            // Counts hits tagged "Furniture"; secCarportObj ends up holding the last one seen.
            GameObject secCarportObj = null;

            List<RaycastHit> hitsClone = new List<RaycastHit>();
            foreach (RaycastHit hit in hits)
            {
                hitsClone.Add(hit);
                if (hit.collider != null && hit.collider.gameObject != null && hit.collider.gameObject.CompareTag("Furniture"))
                {
                    secCarportObj = hit.collider.gameObject;
                    secCarportNum++;
                }
            }

            // With exactly one furniture hit, that object is returned without any texture
            // transparency test.
            if (secCarportNum == 1)
            {
                changeOverlapObjParent(overlapObj);
                return secCarportObj;
            }

            #region 从里到外排序
            //从里到外排序
            int count = hitsClone.Count;
            RaycastHit temp;
            // Bubble sort of the hits by ascending transform.localPosition.z. A pair is left in
            // place when either transform is null, so such hits keep their relative position.
            for (; count > 0; count--)
            {
                for (int i = 0; i < count - 1; i++)
                {
                    if (hitsClone[i].transform != null)
                    {
                        if (hitsClone[i + 1].transform != null)
                        {
                            if (hitsClone[i].transform.localPosition.z > hitsClone[i + 1].transform.localPosition.z)  //后边的hit比前边的hit小，交换位置
                            {
                                temp = hitsClone[i];
                                hitsClone[i] = hitsClone[i + 1];
                                hitsClone[i + 1] = temp;
                            }
                        }
                    }
                }
            }
            #endregion


            // When a furniture object was already selected and no product group is being added,
            // that object wins if it is anywhere among the hits. This lets repeated taps keep the
            // current selection. This return does not call changeOverlapObjParent.
            if (DrawRoomScript.drawRoomScript.ontapGObj != null && !shareMethods.isAddProductGroup)//意味着上次是选中的造物，上次选中的造物遍历
            {
                bool isTopObj = false;
                GameObject topObj = null;
                foreach (RaycastHit hit in hitsClone)//从近到远
                {
                    if (hit.collider == null || hit.collider.gameObject == null)//这次线段穿过几个面，第一个面出现不是造物
                    {
                        continue;
                    }
                    GameObject temObj = hit.collider.gameObject;
                    if (temObj.CompareTag("Furniture")
                        && hit.collider.gameObject == DrawRoomScript.drawRoomScript.ontapGObj)
                    {
                        isTopObj = true;
                        topObj = hit.collider.gameObject;
                        break;
                    }
                }

                if (isTopObj)
                {
                    return topObj;
                }
            }


            shareMethods.AddDiagnosisLogStrMessage("OverlapProductSuperstratum 111", false);
            try
            {
                foreach (RaycastHit hit in hitsClone)//从近到远
                {
                    if (hit.collider == null || hit.collider.gameObject == null)
                    {
                        continue;
                    }
                    GameObject temObj = hit.collider.gameObject;
                    if (temObj.CompareTag("Furniture"))
                    {
                        // The per-pixel test needs both a UITexture on the furniture and the
                        // "OverlapProductPoint" marker. Furniture lacking either is skipped and
                        // the next hit is tried.
                        if (temObj.GetComponent<UITexture>() != null && overlapObj != null)
                        {
                            Texture2D tex = (Texture2D)temObj.GetComponent<UITexture>().mainTexture;

                            Transform parTran = overlapObj.transform.parent;
                            // The marker is moved under the furniture's parent and placed at the
                            // hit point, so its localPosition gives the hit in the same local
                            // space as the furniture's own position.
                            overlapObj.transform.parent = temObj.transform.parent;
                            overlapObj.transform.position = hit.point;
                            List<Vector2> fourPointList = new List<Vector2>();
                            Vector2 hitPos = new Vector2(overlapObj.transform.localPosition.x, overlapObj.transform.localPosition.y);
                            if (temObj.GetComponent<FurnitureInfo3D>() != null)
                            {
                                // Converts the furniture's z rotation to the opposite sense;
                                // 0.017453292519943295 is pi/180, turning degrees into radians for
                                // RotateAngleSolveFourVertex.
                                float a = 360 - temObj.transform.localEulerAngles.z;
                                RoomProductDto temProDto = temObj.GetComponent<FurnitureInfo3D>().GetMyProductDto();

                                float cx = 0;
                                float cy = 0;

                                if (temProDto != null)//3D
                                {
                                    // realSize is read as "width_height". For example, "1200_600"
                                    // gives w=1200 and h=600, and both are divided by
                                    // furnitureScale to get local-space extents.
                                    string[] sizes = temProDto.realSize.Split('_');
                                    float w = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizes[0]);
                                    float h = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizes[1]);

                                    fourPointList = DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(w / furnitureScale, h / furnitureScale, new Vector2(temObj.transform.localPosition.x, temObj.transform.localPosition.y), 0.017453292519943295f * a);
                                    bool b1 = false;
                                    // Projects the hit onto the edge from vertex 3 to vertex 2 and
                                    // onto the edge from vertex 3 to vertex 0. The distances from
                                    // vertex 3 give cx and cy along the rectangle's own axes.
                                    Vector2 newPos = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(fourPointList[3], fourPointList[2], hitPos, out b1);
                                    cx = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(fourPointList[3], newPos);
                                    newPos = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(fourPointList[3], fourPointList[0], hitPos, out b1);
                                    cy = DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(fourPointList[3], newPos);

                                    if (temProDto != null)
                                    {
                                        // Maps the local distances to texel coordinates. For
                                        // example, cx=25 on an edge 100 units long with a
                                        // 512-pixel-wide texture gives 25/100*512 = 128.
                                        cx = cx / (w / furnitureScale) * tex.width;
                                        cy = cy / (h / furnitureScale) * tex.height;
                                    }
                                }
                                // A negative scale mirrors the texture, so the texel coordinate is
                                // reflected. For example, cx=128 on a width-512 texture becomes
                                // 384.
                                if (temObj.transform.localScale.x < 0)//左右翻转
                                {
                                    cx = tex.width - cx;
                                }
                                if (temObj.transform.localScale.y < 0)//上下翻转
                                {
                                    cy = tex.height - cy;
                                }
                                // Samples a block of up to 4x4 texels, shrunk at the right or top
                                // edge. For example, on a 512-wide texture tempX=510 gives width
                                // 2, while tempX=100 gives width 4.
                                int tempX = (int)Mathf.Abs(cx);
                                int tempY = (int)Mathf.Abs(cy);
                                int width = 0;
                                int height = 0;
                                if (tempX <= tex.width - 4)
                                {
                                    width = 4;
                                }
                                else
                                {
                                    width = tex.width - tempX;
                                }
                                if (tempY <= tex.height - 4)
                                {
                                    height = 4;
                                }
                                else
                                {
                                    height = tex.height - tempY;
                                }

                                // GetPixels is only attempted for these listed formats; furniture
                                // with any other texture format produces no pick from this hit.
                                if (tex.format == TextureFormat.ARGB32 ||
                                    tex.format == TextureFormat.RGBA32 ||
                                    tex.format == TextureFormat.BGRA32 ||
                                    tex.format == TextureFormat.RGB24 ||
                                    tex.format == TextureFormat.Alpha8 ||
                                    tex.format == TextureFormat.DXT1 ||
                                    tex.format == TextureFormat.DXT5)
                                {
                                    Color[] colorList = tex.GetPixels(tempX, tempY, width, height);
                                    foreach (Color dd in colorList)
                                    {
                                        // Any sampled texel with alpha above 0.1 counts as a solid
                                        // hit, and this furniture is returned.
                                        if (dd.a > 0.1f)//有不透明点
                                        {
                                            changeOverlapObjParent(overlapObj);
                                            return temObj;
                                        }
                                    }

                                    // When the sampled block is transparent and the object has a
                                    // BoxCollider, the result depends on grouping. An object with
                                    // a level-1 group (temPro2 non-null) is still returned. Others
                                    // are added to overlapProductList and the loop moves on to the
                                    // next hit.
                                    if (temObj.GetComponent<BoxCollider>() != null)
                                    {
                                        bool isRoom3D = false;
                                        FurnitureInfo3D fur_Info = temObj.GetComponent<FurnitureInfo3D>();
                                        if (fur_Info != null && fur_Info.myProGUID != null)
                                        {
                                            HouseGroupProduct temPro = null;
                                            HouseGroupProduct temPro2 = null;
                                            GroupController.Instance.GetProductInGroupAndLevel1Group(fur_Info.myProGUID, out temPro, out temPro2);
                                            if (temPro2 != null)
                                            {
                                                isRoom3D = true;
                                            }
                                        }

                                        if (!isRoom3D)
                                        {
                                            overlapProductList.Add(temObj);
                                        }
                                        else
                                        {
                                            changeOverlapObjParent(overlapObj);
                                            return temObj;
                                        }
                                    }



                                }

                            }
                        }
                    }
                    else if (temObj.CompareTag("Door") || temObj.CompareTag("Window") || temObj.CompareTag("Hole"))
                    {
                        // Doors, windows and holes are returned as soon as they are reached in the
                        // sorted order, with no transparency test.
                        changeOverlapObjParent(overlapObj);
                        return temObj;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception in the per-hit walk, such as a non-readable texture or a malformed
                // realSize, is logged and the method falls through to return null.
                shareMethods.AddLogStrMessage("tex.width catch error = " + e.Message, false);
            }
        }
        shareMethods.AddDiagnosisLogStrMessage("OverlapProductSuperstratum end", false);
        // Reached when nothing qualified; the marker is restored to houseAnchor before returning
        // null.
        changeOverlapObjParent(overlapObj);
        return null;
    }

    /// <summary>
    /// Puts the overlap marker back under houseAnchor and activates it. Every return from
    /// OverlapProductSuperstratum goes through this, except the previously-selected-object return.
    /// </summary>
    static void changeOverlapObjParent(GameObject overlapObj)
    {
        if (overlapObj != null)
        {
            overlapObj.transform.parent = GlobalObject.houseAnchor.transform;
            overlapObj.SetActive(true);
        }
    }

    /// <summary>
    /// Re-enables the BoxCollider on every object collected in overlapProductList, skipping
    /// destroyed ones, then empties the list.
    /// </summary>
    public static void CancelOverlapProductSuperstratum()
    {
        shareMethods.AddDiagnosisLogStrMessage("CancelOverlapProductSuperstratum", false);
        if (overlapProductList.Count > 0)
        {
            foreach (GameObject obj in overlapProductList)
            {
                if (obj != null)
                {
                    if (obj.GetComponent<BoxCollider>() != null)
                    {
                        obj.GetComponent<BoxCollider>().enabled = true;
                    }
                }
            }
            overlapProductList.Clear();
        }
    }
    #endregion

    #region 翻转状态
    /// <summary>
    /// 根据翻转状态取x、z方向的缩放符号
    /// </summary>
    /// <param name="curFlipStatus"></param>
    /// <param name="pmx"></param>
    /// <param name="pmz"></param>
    public static void GetFlipStatus(string curFlipStatus, out int pmx, out int pmz)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetFlipStatus curFlipStatus = " + curFlipStatus, false);
        // Defaults to (1,1), so any string other than the four listed codes, including null,
        // yields no flip.
        pmx = 1;
        pmz = 1;
        // pmz is 1 in every case. pmx is -1 only for "01" and "10", so only those two codes
        // produce a mirrored x scale.
        if (curFlipStatus == "01")
        {
            pmx = -1;
            pmz = 1;
        }
        else if (curFlipStatus == "00")
        {
            pmx = 1;
            pmz = 1;
        }
        else if (curFlipStatus == "11")
        {
            pmx = 1;
            pmz = 1;
        }
        else if (curFlipStatus == "10")
        {
            pmx = -1;
            pmz = 1;
        }
    }
    #endregion

    #region 获取一个房间的最大包围盒,点的集合的最大包围盒
    /// <summary>
    /// 获取一个房间的最大包围盒
    /// </summary>
    /// <param name="cRoom"></param>
    /// <param name="Length"></param>
    /// <param name="Width"></param>
    public static void GetRoomMaxLengthAndWidth(RoomDto cRoom, out float Length, out float Width)
    {
        // Returns the axis-aligned extent of the room's live points. For example, points (0,0),
        // (400,100) and (150,300) give Length 400 and Width 300. With no live points both stay 0.
        Length = 0f;
        Width = 0f;
        bool isFirst = true;
        float minX = 0;
        float minY = 0;
        float maxX = 0;
        float maxY = 0;
        // Each GUID is resolved through GetPointDataByGUID; unresolved points and those with
        // DeleteStatus 1 are ignored.
        foreach (string guid in cRoom.PointGUIDList)
        {
            RoomPointDto temPoint = GetPointDataByGUID(guid);
            if (temPoint == null || temPoint.DeleteStatus == 1)
            {
                continue;
            }
            // The first live point seeds all four bounds, so the box does not wrongly include the
            // origin.
            if (isFirst)
            {
                isFirst = false;
                minX = (float)temPoint.x;
                minY = (float)temPoint.y;
                maxX = (float)temPoint.x;
                maxY = (float)temPoint.y;
            }

            if (minX > (float)temPoint.x)
            {
                minX = (float)temPoint.x;
            }
            if (minY > (float)temPoint.y)
            {
                minY = (float)temPoint.y;
            }
            if (maxX < (float)temPoint.x)
            {
                maxX = (float)temPoint.x;
            }
            if (maxY < (float)temPoint.y)
            {
                maxY = (float)temPoint.y;
            }
        }
        Length = Mathf.Abs(maxX - minX);
        Width = Mathf.Abs(maxY - minY);
    }

    /// <summary>
    /// 取一个房间房间定点中最小的和最大的x,y
    /// </summary>
    /// <param name="points"></param>
    /// <param name="leftDownP"></param>
    /// <param name="rightUpP"></param>
    public static void getLeftDownAndRightUpPoint(List<Vector2> points, out Vector2 leftDownP, out Vector2 rightUpP)
    {
        shareMethods.AddDiagnosisLogStrMessage("getLeftDownAndRightUpPoint", false);
        // Picks the points with the smallest and largest x+y rather than true box corners. For
        // example, (0,0), (4,1) and (1,5) have sums 0, 5 and 6, giving leftDown (0,0) and rightUp
        // (1,5). Ties keep the earlier point. The list must be non-empty, since points[0] is read.
        float ru = points[0].x + points[0].y;
        float ld = points[0].x + points[0].y;
        leftDownP = points[0];
        rightUpP = points[0];
        for (int i = 0; i < points.Count; i++)
        {
            float temSum = points[i].x + points[i].y;
            if (ru < temSum)
            {
                ru = temSum;
                rightUpP = points[i];
            }
            if (ld > temSum)
            {
                ld = temSum;
                leftDownP = points[i];
            }
        }
    }

    /// <summary>
    /// 取一个房间房间定点中最小的和最大的x,y，求中心外接圆半径
    /// </summary>
    /// <param name="cRoom"></param>
    /// <param name="maxRadius"></param>
    /// <returns></returns>
    public static Vector2 GetRoomCenter(RoomDto cRoom, out float maxRadius)
    {
        shareMethods.AddDiagnosisLogStrMessage("getLeftDownAndRightUpPoint", false);
        // Returns the center of the axis-aligned bounding box and, in maxRadius, half of its
        // longer side.
        maxRadius = 0;
        bool isFirst = true;
        float minX = 0;
        float minY = 0;
        float maxX = 0;
        float maxY = 0;
        // In HomeMode the box covers every live point of the whole program and cRoom is ignored.
        // In other modes only cRoom's points are used, and a null cRoom leaves the bounds at zero.
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)//户型模式
        {
            foreach (RoomPointDto p in currentProgramData.PointList)
            {
                if (p == null || p.DeleteStatus == 1)
                {
                    continue;
                }
                if (isFirst)
                {
                    isFirst = false;
                    minX = (float)p.x;
                    minY = (float)p.y;
                    maxX = (float)p.x;
                    maxY = (float)p.y;
                }

                if (minX > (float)p.x)
                {
                    minX = (float)p.x;
                }
                if (minY > (float)p.y)
                {
                    minY = (float)p.y;
                }
                if (maxX < (float)p.x)
                {
                    maxX = (float)p.x;
                }
                if (maxY < (float)p.y)
                {
                    maxY = (float)p.y;
                }
            }
        }
        else
        {
            if (cRoom != null)
            {
                foreach (string guid in cRoom.PointGUIDList)
                {
                    RoomPointDto temPoint = GetPointDataByGUID(guid);
                    if (temPoint == null || temPoint.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (isFirst)
                    {
                        isFirst = false;
                        minX = (float)temPoint.x;
                        minY = (float)temPoint.y;
                        maxX = (float)temPoint.x;
                        maxY = (float)temPoint.y;
                    }

                    if (minX > (float)temPoint.x)
                    {
                        minX = (float)temPoint.x;
                    }
                    if (minY > (float)temPoint.y)
                    {
                        minY = (float)temPoint.y;
                    }
                    if (maxX < (float)temPoint.x)
                    {
                        maxX = (float)temPoint.x;
                    }
                    if (maxY < (float)temPoint.y)
                    {
                        maxY = (float)temPoint.y;
                    }
                }
            }
        }

        // For example, x from 0 to 400 and y from 0 to 300 give maxRadius 400/2 = 200 and a center
        // of (200,150). Without any live point both the center and the radius are zero.
        maxRadius = Mathf.Abs(maxX - minX) > Mathf.Abs(maxY - minY) ? Mathf.Abs(maxX - minX) : Mathf.Abs(maxY - minY);//绕原点旋转pi/2,半径算法，根据原点变化而变化
        maxRadius = maxRadius / 2;//box的半径是最大包围盒的一半，center表示到房间的中心点
        float X = minX + (maxX - minX) / 2;
        float Y = minY + (maxY - minY) / 2;
        Vector2 center = new Vector2(X, Y);
        return center;
    }
    /// <summary>
    /// 取房间地面网格中面积最大的三角形的重心
    /// </summary>
    /// <param name="cRoom"></param>
    /// <returns></returns>
    public static Vector2 GetPolyFocus(RoomDto cRoom)
    {
        // Returns the centroid of the largest-area triangle in the room's floor mesh, read from
        // the second object returned by GetRoom3DCeilAnd3DFloorByRoomGUID.
        GameObject tempObj3D;
        GameObject tempObj3D2;
        GetRoom3DCeilAnd3DFloorByRoomGUID(cRoom.gUID, out tempObj3D, out tempObj3D2);

        MeshFilter mf = tempObj3D2.GetComponent<MeshFilter>();
        Vector3[] tempv3 = mf.mesh.vertices;
        int[] indexs = mf.mesh.triangles;
        float tempArea = 0f;
        Vector2 tempV2;
        tempV2 = new Vector2();
        // Triangle vertices are moved to world space before measuring, so the object's scale and
        // rotation affect which triangle is largest.
        for (var i = 0; i < indexs.Length; i += 3) //triangles数组的索引去定顶点在vertice中的位置
        {
            Vector3 pv1 = tempv3[indexs[i]];
            Vector3 pv2 = tempv3[indexs[i + 1]];
            Vector3 pv3 = tempv3[indexs[i + 2]];
            pv1 = mf.transform.TransformPoint(pv1);
            pv2 = mf.transform.TransformPoint(pv2);
            pv3 = mf.transform.TransformPoint(pv3);
            Triangle3 tr1 = new Triangle3(pv1, pv2, pv3);
            // A strict comparison keeps the first triangle among equal-area ones. A mesh with no
            // triangles, or only zero-area ones, returns (0,0).
            if (tempArea < tr1.CalcArea())
            {
                tempArea = tr1.CalcArea();
                // The world x and z of the centroid are multiplied by exceptNum to give the 2D
                // result; world y is dropped.
                tempV2 = new Vector2((pv1.x + pv2.x + pv3.x) / 3f * exceptNum, (pv1.z + pv2.z + pv3.z) / 3f * exceptNum);
            }

        }

        return tempV2;
    }
    /// <summary>
    /// 取一个点集的最小的和最大的x,y，求包围盒中心
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Vector2 GetPointsCenter(List<Vector2> points)
    {
        // Same bounding-box center as GetRoomCenter, but for a plain point list. For example,
        // (0,0) and (10,4) give (5,2). An empty list returns (0,0).
        shareMethods.AddDiagnosisLogStrMessage("GetPointsCenter", false);
        bool isFirst = true;
        float minX = 0;
        float minY = 0;
        float maxX = 0;
        float maxY = 0;
        foreach (Vector2 temPoint in points)
        {
            if (isFirst)
            {
                isFirst = false;
                minX = temPoint.x;
                minY = temPoint.y;
                maxX = temPoint.x;
                maxY = temPoint.y;
            }

            if (minX > temPoint.x)
            {
                minX = temPoint.x;
            }
            if (minY > temPoint.y)
            {
                minY = temPoint.y;
            }
            if (maxX < temPoint.x)
            {
                maxX = temPoint.x;
            }
            if (maxY < temPoint.y)
            {
                maxY = temPoint.y;
            }
        }

        float X = minX + (maxX - minX) / 2;
        float Y = minY + (maxY - minY) / 2;
        Vector2 center = new Vector2(X, Y);
        return center;
    }
    #endregion

    #region 门窗洞加入数据
    public static RoomWallDoorDto searchDoorFromData(string cGUID, bool searchDeleteWall = false)
    {
        // Returns the first non-deleted door, in wall order, whose gUID is a substring of cGUID,
        // or null when none matches. A cGUID with extra text around a door's gUID, such as a name
        // prefix, still matches.
        shareMethods.AddDiagnosisLogStrMessage("searchDoorFromData", false);
        RoomWallDoorDto cd = null;
        foreach (RoomWallDto w in currentProgramData.WallList)
        {
            if (w == null) continue;
            // Deleted walls are skipped unless searchDeleteWall is true; deleted doors are skipped
            // either way.
            if (!searchDeleteWall && (w.DeleteStatus == 1)) continue;
            if (w.WallDoorList != null && w.WallDoorList.Count > 0)
            {
                foreach (RoomWallDoorDto door in w.WallDoorList)
                {
                    if (door == null || door.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (cGUID.Contains(door.gUID))
                    {
                        return door;
                    }
                }
            }
        }
        return cd;
    }

    public static RoomWallWindowDto searchWindowFromData(string cGUID, bool searchDeleteWall = false)
    {
        // Same substring lookup as searchDoorFromData, applied to each wall's WallWindowList.
        shareMethods.AddDiagnosisLogStrMessage("searchWindowFromData", false);
        RoomWallWindowDto cd = null;
        foreach (RoomWallDto w in currentProgramData.WallList)
        {
            if (w == null) continue;
            if (!searchDeleteWall && (w.DeleteStatus == 1)) continue;
            if (w.WallWindowList != null && w.WallWindowList.Count > 0)
            {
                foreach (RoomWallWindowDto window in w.WallWindowList)
                {
                    if (window == null || window.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (cGUID.Contains(window.gUID))
                    {
                        return window;
                    }
                }
            }
        }
        return cd;
    }

    public static RoomWallHoleDto searchHoleFromData(string cGUID, bool searchDeleteWall = false)
    {
        // Same substring lookup as searchDoorFromData, applied to each wall's WallHoleList.
        shareMethods.AddDiagnosisLogStrMessage("searchHoleFromData", false);
        RoomWallHoleDto cd = null;
        foreach (RoomWallDto w in currentProgramData.WallList)
        {
            if (w == null) continue;
            if (!searchDeleteWall && (w.DeleteStatus == 1)) continue;
            if (w.WallHoleList != null && w.WallHoleList.Count > 0)
            {
                foreach (RoomWallHoleDto hole in w.WallHoleList)
                {
                    if (hole == null || hole.DeleteStatus == 1)
                    {
                        continue;
                    }
                    if (cGUID.Contains(hole.gUID))
                    {
                        return hole;
                    }
                }
            }
        }
        return cd;
    }

    #endregion
}
