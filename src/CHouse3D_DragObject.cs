/*
 * Places user images dragged into the 3D scene onto walls, floors, ceilings and the two partition
 * kinds, builds skirting and top lines along wall faces and around pillars, and restores or
 * downloads model textures. A drag highlights the surface under the pointer. A drop creates a
 * HouseUsedCustomImage record, adds it to the program data and the undo history, shows a loading
 * box and starts CreateCustomImageTo3D. That coroutine either builds a quad under the host surface
 * (centred images) or remaps the host's UVs (tiled images), then requests the texture.
 * DownLoadCustomTextureCallBack destroys the loading box, applies the texture and, once per new
 * drop, fixes the height to the texture's aspect ratio; imageLoadingBoxes and fitAspectImages,
 * both keyed by the image GUID, link these steps. Wall lines use GetWallFace for the face
 * geometry, GetLineSegments to cut openings and AddBox for unit-height boxes that are scaled on y
 * to the line height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 3D场景中拖入的物体：用户自定义图片（墙面、地面、顶面、波打线分区、腰线分区上的贴图），
/// 墙面与柱子的踢脚线、顶线，门窗加载框，以及产品模型的贴图
/// </summary>
public class CHouse3D_DragObject : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; other code reaches this component through it.
    /// </summary>
    public static CHouse3D_DragObject current;

    /// <summary>
    /// 正在打开方案（打开期间不接收拖入的图片）
    /// </summary>
    public static bool isSolution;

    /// <summary>
    /// 门窗、墙面等下载时显示的加载框
    /// </summary>
    public GameObject gaLoadingBoxWinAndDoor;

    /// <summary>
    /// 本脚本创建、尚未完成下载的加载框
    /// </summary>
    public List<GameObject> gaBoxTempList = new List<GameObject>();

    /// <summary>
    /// 最近一次拖入的自定义图片
    /// </summary>
    public HouseUsedCustomImage _lastCustomImage;

    // 贴图与面之间留的缝，避免与墙面、地面重叠闪烁
    private const float SurfaceGap = 0.002f;
    // 线条默认厚度（米）
    private const float DefaultLineDepth = 0.012f;
    // 拖入图片的默认宽度（毫米），高度按图片比例
    private const float DefaultImageSize = 1000f;

    // 拖图片经过时高亮的面
    private GameObject hoverSurface;
    // 新拖入、等贴图下载后按比例定高的图片
    private readonly HashSet<string> fitAspectImages = new HashSet<string>();
    // 图片GUID对应的加载框
    private readonly Dictionary<string, GameObject> imageLoadingBoxes = new Dictionary<string, GameObject>();
    // 简版模型材质的原始贴图与颜色，恢复默认材质时用
    private readonly Dictionary<Material, KeyValuePair<Texture, Color>> miniModelStockMats = new Dictionary<Material, KeyValuePair<Texture, Color>>();

    /// <summary>
    /// Registers this instance as current and makes sure the loading-box template has a mesh and a
    /// renderer. The cube is built only when the filter has no shared mesh, so a mesh assigned in
    /// the scene is kept.
    /// </summary>
    void Awake()
    {
        current = this;
        // Without an assigned template, a bare object is created under this transform so that
        // drops can still clone a box.
        if (gaLoadingBoxWinAndDoor == null)
        {
            gaLoadingBoxWinAndDoor = new GameObject("gaLoadingBoxWinAndDoor");
            gaLoadingBoxWinAndDoor.transform.parent = transform;
        }
        // 加载框为单位立方体，用时按门窗、墙面大小缩放
        MeshFilter mf = gaLoadingBoxWinAndDoor.GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = gaLoadingBoxWinAndDoor.AddComponent<MeshFilter>();
        }
        if (mf.sharedMesh == null)
        {
            List<Vector3> vs = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> ts = new List<int>();
            // One box from corner (-0.5,-0.5,-0.5) with unit edges gives a cube centred on the
            // pivot, so the 0.3 localScale used at drop time gives a 0.3-unit box around the hit
            // point; uvHeight 1 makes u = 1 on every face.
            AddBox(vs, uvs, ts, new Vector3(-0.5f, -0.5f, -0.5f), Vector3.right, Vector3.up, Vector3.forward, 1f);
            Mesh box = new Mesh();
            box.vertices = vs.ToArray();
            box.uv = uvs.ToArray();
            box.triangles = ts.ToArray();
            box.RecalculateBounds();
            box.RecalculateNormals();
            mf.sharedMesh = box;
        }
        // A renderer is needed for the cloned boxes to show; no material is assigned here.
        if (gaLoadingBoxWinAndDoor.GetComponent<MeshRenderer>() == null)
        {
            gaLoadingBoxWinAndDoor.AddComponent<MeshRenderer>();
        }
    }

    #region 自定义图片

    /// <summary>
    /// 拖自定义图片经过3D场景：高亮指针下可以贴图的面
    /// </summary>
    public void fingerBeginEventCreateUserCustomImage(Vector2 pos)
    {
        GameObject hit = null;
        Vector3 hitPoint = Vector3.zero;
        OnTap3DSelectGameObject.Get3DHitGameObject(pos, out hit, out hitPoint);
        string wallGUID, wallMeshName;
        string category = GetCustomImageCategory(hit, out wallGUID, out wallMeshName);
        // Only surfaces that GetCustomImageCategory accepts are highlighted; anything else
        // resolves to null and clears the previous highlight.
        GameObject surface = category != null ? hit : null;
        // Staying over the same surface, or over nothing twice, returns early, so the colour is
        // not reapplied on every move event.
        if (surface == hoverSurface)
        {
            return;
        }
        // The old surface is reset before the new one gets overColor, so at most one surface is
        // highlighted at a time.
        ClearHoverSurface();
        if (surface != null)
        {
            CHouse3D_Drag.setObjectColorWithChild(surface, CHouse3D_Drag.overColor);
            hoverSurface = surface;
        }
    }

    /// <summary>
    /// 自定义图片在3D场景松开：在指针下的面上居中贴上这张图片
    /// </summary>
    /// <param name="pos">屏幕位置</param>
    /// <param name="imageID">用户图片的ID</param>
    public void fingerUpEventCreateUserCustomImage(Vector2 pos, string imageID)
    {
        // The highlight is cleared first so it never outlives the drag, even when the drop is
        // rejected.
        ClearHoverSurface();
        // While a solution is opening, or with no image ID, the drop is ignored without calling
        // fnDragProDontAdd.
        if (isSolution || string.IsNullOrEmpty(imageID))
        {
            return;
        }
        GameObject hit = null;
        Vector3 hitPoint = Vector3.zero;
        OnTap3DSelectGameObject.Get3DHitGameObject(pos, out hit, out hitPoint);
        string wallGUID, wallMeshName;
        string category = GetCustomImageCategory(hit, out wallGUID, out wallMeshName);
        // A drop on a surface that can't take an image reports true to fnDragProDontAdd; a valid
        // one reports false before the record is built.
        if (category == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return;
        }
        CSencesController.Instance.fnDragProDontAdd(false);

        // The new GUID later names the image quad, prefixes its loading box's name and keys
        // fitAspectImages and imageLoadingBoxes. The record starts at 1000 x 1000 mm, centred,
        // with State 0; State 1 would make CreateCustomImageTo3D skip it.
        HouseUsedCustomImage img = new HouseUsedCustomImage();
        img.gUID = Guid.NewGuid().ToString();
        img.HouseLayoutGUID = ShareMethods.currentProgramData.gUID;
        img.ImageGUID = imageID;
        img.BelongCategory = category;
        img.WallGUID = wallGUID;
        img.WallMeshName = wallMeshName;
        img.Width = DefaultImageSize;
        img.Height = DefaultImageSize;
        img.ShowType = CustomImageType.JuZhong;
        img.State = 0;
        img.MyTex = new MyTextureDto();
        // 图片坐标为所贴面本地空间中的点
        Vector3 local = hit.transform.InverseTransformPoint(hitPoint);
        img.coordinate = local.x + "_" + local.y + "_" + local.z;
        // The record enters the program data and the undo history before its mesh is built.
        ShareMethods.currentProgramData.HouseUsedCustomImage.Add(img);
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddCustomerImage, img, null, null, null, null, null);
        _lastCustomImage = img;
        // Marks the image for a one-time height fix: the download callback removes this GUID and
        // recomputes Height from the texture's aspect ratio.
        fitAspectImages.Add(img.gUID);

        // 贴图下载完成前显示加载框
        if (gaLoadingBoxWinAndDoor != null)
        {
            // The box is cloned at the world hit point with the template's rotation and stored
            // under the image GUID so that the download callback can find and destroy it.
            GameObject box = Instantiate(gaLoadingBoxWinAndDoor, hitPoint, gaLoadingBoxWinAndDoor.transform.rotation);
            box.name = img.gUID + "_Loading";
            box.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            gaBoxTempList.Add(box);
            imageLoadingBoxes[img.gUID] = box;
        }
        // isDownloadTex true and is2D false: the image is built on the 3D surface and its texture
        // is requested.
        StartCoroutine(CreateCustomImageTo3D(img, true, false));
    }

    /// <summary>
    /// 按数据创建自定义图片：居中显示的图片生成一块贴在面上的图片物体，平铺、整铺的图片贴到所在面的材质上
    /// </summary>
    /// <param name="parms">图片数据</param>
    /// <param name="isDownloadTex">是否下载图片贴图</param>
    /// <param name="is2D">贴在2D的波打线分区上</param>
    public IEnumerator CreateCustomImageTo3D(HouseUsedCustomImage parms, bool isDownloadTex = true, bool is2D = false)
    {
        // Null records, records with State 1 and records without a category end the coroutine at
        // once.
        if (parms == null || parms.State == 1 || string.IsNullOrEmpty(parms.BelongCategory))
        {
            yield break;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCustomImageTo3D " + parms.gUID, false);
        // GetCustomCurrentWallObj resolves the host surface from the record; with no host, nothing
        // is built.
        GameObject host = CHouse3D.cHouse3D.GetCustomCurrentWallObj(parms, is2D);
        if (host == null)
        {
            yield break;
        }
        GameObject target = host;
        // The branches below compare lower-case category names, the same values that
        // GetCustomImageCategory returns.
        string category = parms.BelongCategory.ToLower();
        // Centred images get a child quad named by the image GUID under the host. An existing
        // child with that name is reused, so a rebuild doesn't add a second quad.
        if (parms.ShowType == CustomImageType.JuZhong)
        {
            GameObject imgObj = ShareMethods.GetSubGameObjectBySubName(host, parms.gUID);
            if (imgObj == null)
            {
                imgObj = new GameObject(parms.gUID);
                imgObj.AddComponent<MeshFilter>();
                MeshRenderer mr = imgObj.AddComponent<MeshRenderer>();
                // Each new quad gets its own material instance, so its texture doesn't show on
                // other objects.
                mr.material = new Material(Shader.Find("Custom/RotateUVsV2"));
                imgObj.transform.parent = host.transform;
                imgObj.transform.localPosition = Vector3.zero;
                imgObj.transform.localRotation = Quaternion.identity;
                imgObj.transform.localScale = Vector3.one;
                imgObj.layer = host.layer;
            }
            imgObj.tag = "CustomImage";
            BuildImageMesh(imgObj, host, parms);
            // For centred images the download targets the quad, not the host surface.
            target = imgObj;
        }
        else
        {
            // 平铺、整铺：所在面的UV按图片尺寸重排，贴图下载后贴到所在面上
            if (category == "wall" || category == "yaoxianfenqu")
            {
                RoomWallDto wall = ShareMethods.GetWallDataByGUID(parms.WallGUID);
                if (category == "yaoxianfenqu" && host.GetComponent<FurnitureInfo3D>() != null && host.GetComponent<FurnitureInfo3D>().yaoXianDto != null)
                {
                    wall = ShareMethods.GetWallDataByGUID(host.GetComponent<FurnitureInfo3D>().yaoXianDto.WallGUID);
                }
                RoomDto room = wall != null ? ShareMethods.GetRoomDtoDataByGUID(wall.RoomDtoGuid) : null;
                ShareMethods.AccordingLengWidthRefreshMesh(host, (float)parms.Width, (float)parms.Height, ShareMethods.returnRoomHeight(room));
            }
            else if (is2D)
            {
                ShareMethods.Refresh2DFloorMesh(host, (float)parms.Width, (float)parms.Height);
            }
            else
            {
                ShareMethods.Refresh3DFloorMesh(host, (float)parms.Width, (float)parms.Height);
            }
        }
        // The texture is requested only when the user's image is found locally and has a download
        // URL; otherwise no download starts.
        if (isDownloadTex)
        {
            UserCustomImage userImage = CSencesController.Instance.fnGetUserCustomImageLocal(parms.ImageGUID);
            if (userImage != null && !string.IsNullOrEmpty(userImage.DownloadUrl))
            {
                DownloadManage.downloadManage.downloadCustomTestureAsset2(userImage.DownloadUrl, new DownloadManage.DownLoadCustomTextureCallBack(DownLoadCustomTextureCallBack), target);
            }
        }
        // A single yield keeps this an iterator, even though every step above runs within its
        // first step.
        yield return null;
    }

    /// <summary>
    /// 自定义图片贴图下载完成：贴到物体上；新拖入的图片按贴图比例定高
    /// </summary>
    public void DownLoadCustomTextureCallBack(Texture2D tex, GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // The loading box is looked up by the object's name, which for a centred image is the
        // image GUID used as the key at drop time. It leaves both collections and is destroyed
        // before the texture is checked, so a failed download still removes it.
        GameObject box;
        if (imageLoadingBoxes.TryGetValue(obj.name, out box))
        {
            imageLoadingBoxes.Remove(obj.name);
            gaBoxTempList.Remove(box);
            if (box != null)
            {
                Destroy(box);
            }
        }
        if (tex == null)
        {
            return;
        }
        // The texture goes to a UITexture if there is one and to the renderer's material, whose
        // colour is then set to white.
        UITexture uiTex = obj.GetComponent<UITexture>();
        if (uiTex != null)
        {
            uiTex.mainTexture = tex;
        }
        Renderer ren = obj.GetComponent<Renderer>();
        if (ren != null)
        {
            ren.material.mainTexture = tex;
            ren.material.color = Color.white;
        }
        // Remove returns true only the first time, so the height is recomputed once per new drop.
        // For example, Width 1000 with a 1600 x 900 texture gives round(1000 * 900 / 1600) = 562,
        // because 562.5 rounds to even. The tex.width > 0 check guards the division.
        if (fitAspectImages.Remove(obj.name) && tex.width > 0)
        {
            HouseUsedCustomImage img = ShareMethods.GetUserCustomImageDataByGUID(obj.name);
            // The record is fetched again by GUID, and the quad is rebuilt under its parent with
            // the new height.
            if (img != null && obj.transform.parent != null)
            {
                img.Height = Math.Round(img.Width * tex.height / tex.width);
                BuildImageMesh(obj, obj.transform.parent.gameObject, img);
            }
        }
    }

    // 按图片所属的面生成居中图片的网格
    private void BuildImageMesh(GameObject imgObj, GameObject host, HouseUsedCustomImage parms)
    {
        // Walls and waist-line partitions get a vertical quad, ceilings a downward-facing quad,
        // and every other category (floor, edge-band partition) an upward-facing floor quad.
        switch (parms.BelongCategory.ToLower())
        {
            case "wall":
                CreateCustomImageMeshUV_Center(imgObj, ShareMethods.GetWallDataByGUID(parms.WallGUID), parms, parms.Width, parms.Height);
                break;
            case "yaoxianfenqu":
                FurnitureInfo3D yaoXianInfo = host.GetComponent<FurnitureInfo3D>();
                if (yaoXianInfo != null && yaoXianInfo.yaoXianDto != null)
                {
                    // The partition's own face decides the side: "a" maps to "_A" and anything
                    // else to "_B", and this overwrites the record's WallMeshName. Without
                    // partition data, nothing is built.
                    parms.WallMeshName = yaoXianInfo.yaoXianDto.WallMeshName == "a" ? "_A" : "_B";
                    CreateCustomImageMeshUV_Center(imgObj, ShareMethods.GetWallDataByGUID(yaoXianInfo.yaoXianDto.WallGUID), parms, parms.Width, parms.Height);
                }
                break;
            case "celling":
                CreateCustomImageMeshUV_FloorCenter(imgObj, parms, parms.Width, parms.Height, false);
                break;
            default:
                CreateCustomImageMeshUV_FloorCenter(imgObj, parms, parms.Width, parms.Height);
                break;
        }
    }

    /// <summary>
    /// 生成贴在墙面（或腰线分区）上的居中图片网格：以图片坐标为中心、宽高为图片尺寸（毫米），网格在所贴面本地空间
    /// </summary>
    public void CreateCustomImageMeshUV_Center(GameObject imgObj, RoomWallDto wall, HouseUsedCustomImage parms, double width, double height)
    {
        if (imgObj == null || wall == null || parms == null)
        {
            return;
        }
        GameObject face = returnWallChildObj(wall.gUID, parms.WallMeshName);
        if (face == null)
        {
            return;
        }
        // Vertices are expressed in the image's parent space (the host), so the quad moves with
        // it; without a parent, the face itself is used.
        Transform space = imgObj.transform.parent != null ? imgObj.transform.parent : face.transform;
        Vector3 start, end, normal;
        float bottom, top;
        if (!GetWallFace(face, out start, out end, out normal, out bottom, out top))
        {
            return;
        }
        // 在所贴面本地空间里计算
        start = space.InverseTransformPoint(start);
        end = space.InverseTransformPoint(end);
        normal = space.InverseTransformDirection(normal).normalized;
        Vector3 up = space.InverseTransformDirection(Vector3.up).normalized;
        // With no stored coordinate, the centre is the bottom edge's midpoint raised by half the
        // wall height; e.g. a face from y 0 to 2.8 puts it 1.4 above that midpoint.
        Vector3 center = ParseCoordinate(parms.coordinate, (start + end) / 2f + up * (top - bottom) / 2f);
        // 中心压到墙面上，再向房间内留一点缝
        center -= normal * Vector3.Dot(center - start, normal);
        center += normal * SurfaceGap;
        // 从房间内看墙时，right 指向观看者右手边
        Vector3 right = Vector3.Cross(up, -normal).normalized;
        // Millimetre sizes become scene units by dividing by exceptNum and furnitureScale; the
        // floor quad uses the same conversion.
        float w = (float)width / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        float h = (float)height / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        // The corner order matches the UVs in SetImageMesh: top-left, top-right, bottom-right,
        // bottom-left as seen from the room.
        Vector3[] vs = new Vector3[]
        {
            center - right * w / 2 + up * h / 2,
            center + right * w / 2 + up * h / 2,
            center + right * w / 2 - up * h / 2,
            center - right * w / 2 - up * h / 2
        };
        SetImageMesh(imgObj, vs, parms, center);
    }

    /// <summary>
    /// 生成贴在地面、波打线分区（isFloor）或顶面上的居中图片网格：宽沿 x、高沿 z，网格在所贴面本地空间
    /// </summary>
    public void CreateCustomImageMeshUV_FloorCenter(GameObject imgObj, HouseUsedCustomImage parms, double width, double height, bool isFloor = true)
    {
        if (imgObj == null || parms == null)
        {
            return;
        }
        // The host is the image's parent, or for an object without a parent, it is looked up from
        // the record in 3D mode.
        GameObject host = imgObj.transform.parent != null ? imgObj.transform.parent.gameObject : CHouse3D.cHouse3D.GetCustomCurrentWallObj(parms, false);
        if (host == null || host.GetComponent<MeshFilter>() == null || host.GetComponent<MeshFilter>().mesh == null)
        {
            return;
        }
        // The bounds are in the host mesh's local space, so the quad is built in that space too.
        Bounds bounds = host.GetComponent<MeshFilter>().mesh.bounds;
        // Without a stored coordinate, the centre is the middle of the host's bounds; its height
        // is replaced on the next line either way.
        Vector3 center = ParseCoordinate(parms.coordinate, bounds.center);
        // 地面朝上贴在面上方，顶面朝下贴在面下方
        center.y = isFloor ? bounds.max.y + SurfaceGap : bounds.min.y - SurfaceGap;
        float w = (float)width / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        float h = (float)height / ShareMethods.exceptNum / ShareMethods.furnitureScale;
        // 从上往下看：0 左上，1 右上，2 右下，3 左下；顶面从下往上看，左右互换
        float sx = isFloor ? 1f : -1f;
        Vector3[] vs = new Vector3[]
        {
            center + new Vector3(-w / 2 * sx, 0, h / 2),
            center + new Vector3(w / 2 * sx, 0, h / 2),
            center + new Vector3(w / 2 * sx, 0, -h / 2),
            center + new Vector3(-w / 2 * sx, 0, -h / 2)
        };
        SetImageMesh(imgObj, vs, parms, center);
    }

    /// <summary>
    /// 墙体的A面或B面网格物体
    /// </summary>
    /// <param name="wallGUID">墙的GUID</param>
    /// <param name="wallMeshName">"_A" 或 "_B"</param>
    public GameObject returnWallChildObj(string wallGUID, string wallMeshName)
    {
        if (string.IsNullOrEmpty(wallGUID) || string.IsNullOrEmpty(wallMeshName))
        {
            return null;
        }
        GameObject wall3D = ShareMethods.GetWall3DGObjByWallGUID(wallGUID);
        if (wall3D == null)
        {
            return null;
        }
        // Returns the first child whose name starts with "WallMesh" (case-sensitive) and ends with
        // the suffix (case-insensitive); e.g. "_a" matches "WallMesh_A".
        for (int i = 0; i < wall3D.transform.childCount; i++)
        {
            GameObject child = wall3D.transform.GetChild(i).gameObject;
            if (child.name.StartsWith("WallMesh") && child.name.ToLower().EndsWith(wallMeshName.ToLower()))
            {
                return child;
            }
        }
        return null;
    }

    #endregion

    #region 踢脚线 顶线

    /// <summary>
    /// 沿墙面底边生成踢脚线，遇到落到踢脚线高度以下的门、洞断开
    /// </summary>
    /// <param name="wall">墙</param>
    /// <param name="roomANDWallGUID">墙GUID_a 或 墙GUID_b</param>
    /// <param name="wallMeshObj">墙的A面或B面</param>
    /// <param name="proDto">踢脚线产品</param>
    /// <param name="height">高度（厘米）</param>
    /// <param name="createGObj">生成的踢脚线</param>
    /// <param name="isDrag">是拖入产品时创建（记录撤销后再改数据的那次）</param>
    public void CreateTiJiaoXianGObj(RoomWallDto wall, string roomANDWallGUID, GameObject wallMeshObj, Products proDto, int height, out GameObject createGObj, bool isDrag)
    {
        // Passes to CreateWallLine with the skirting flag; isDrag only appears in the log message.
        createGObj = CreateWallLine(wall, roomANDWallGUID, wallMeshObj, proDto, height, true);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianGObj " + roomANDWallGUID + " isDrag = " + isDrag, false);
    }

    /// <summary>
    /// 沿墙面顶边生成顶线，遇到高到顶线的门窗洞断开
    /// </summary>
    public void CreateDingXianGObj(RoomWallDto wall, string roomANDWallGUID, GameObject wallMeshObj, Products proDto, int height, out GameObject createGObj, bool isDrag)
    {
        // Same path as the skirting line with isTiJiaoXian false, so the line sits against the top
        // of the face.
        createGObj = CreateWallLine(wall, roomANDWallGUID, wallMeshObj, proDto, height, false);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateDingXianGObj " + roomANDWallGUID + " isDrag = " + isDrag, false);
    }

    /// <summary>
    /// 柱子四周的踢脚线或顶线（名字含 TiJiaoXian 为踢脚线，否则为顶线）
    /// </summary>
    /// <param name="pro">柱子</param>
    /// <param name="name">线条物体的名字：柱子GUID_TiJiaoXian 或 柱子GUID_DingXian</param>
    /// <param name="subObj">柱子的模型</param>
    /// <param name="prd">线条产品</param>
    /// <param name="height">高度（厘米）</param>
    /// <param name="isClearOld">先删除同名的旧线条</param>
    /// <param name="isDownloadTex">是否下载线条贴图</param>
    /// <returns>生成的线条物体名</returns>
    public List<string> CreateTiJiaoXianAndDingXianGObjToZhuZi(RoomProductDto pro, string name, GameObject subObj, Products prd, int height, bool isClearOld, bool isDownloadTex)
    {
        // The returned list is empty when inputs are missing or the size string has fewer than
        // three parts; otherwise it holds the one line name created.
        List<string> createdNames = new List<string>();
        if (pro == null || subObj == null || string.IsNullOrEmpty(name))
        {
            return createdNames;
        }
        // The line kind comes only from the name, matched case-insensitively, and it picks which
        // parent holds the line.
        bool isTiJiaoXian = name.ToLower().Contains("tijiaoxian");
        GameObject parent = isTiJiaoXian ? GlobalObject.tijiaoxianParent : GlobalObject.dingxianParent;
        // Children with exactly this name are destroyed immediately, iterating backwards so that
        // each removal doesn't skip the next child.
        if (isClearOld && parent != null)
        {
            for (int i = parent.transform.childCount - 1; i >= 0; i--)
            {
                GameObject old = parent.transform.GetChild(i).gameObject;
                if (old.name == name)
                {
                    DestroyImmediate(old);
                }
            }
        }
        // 柱子尺寸：长_宽_高（毫米）
        string[] size = pro.realSize.Split('_');
        if (size.Length < 3)
        {
            return createdNames;
        }
        // realSize parts are millimetres divided by exceptNum * furnitureScale; a non-positive
        // height falls back to the house height, which is used without that conversion.
        float scale = ShareMethods.exceptNum * ShareMethods.furnitureScale;
        float length = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[0]) / scale;
        float width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[1]) / scale;
        float pillarHeight = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[2]) / scale;
        if (pillarHeight <= 0)
        {
            pillarHeight = (float)ShareMethods.currentProgramData.houseHeight;
        }
        // The line height and the pillar's marginFloor are divided by exceptNum alone.
        float h = height / ShareMethods.exceptNum;
        float depth = LineDepth(prd);
        float floorY = (float)pro.marginFloor / ShareMethods.exceptNum;

        GameObject line = NewLineObject(name, isTiJiaoXian, parent);
        // The line follows only the pillar's yaw, and its pivot sits at mid-line height: floorY +
        // h/2 for skirting, or h/2 below the pillar top for a top line.
        line.transform.rotation = Quaternion.Euler(0, subObj.transform.eulerAngles.y, 0);
        Vector3 centerPos = subObj.transform.position;
        centerPos.y = isTiJiaoXian ? floorY + h / 2 : floorY + pillarHeight - h / 2;
        line.transform.position = centerPos;

        // 柱子四周一圈，外扩线条厚度
        List<Vector3> vs = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> ts = new List<int>();
        // Four boxes frame the pillar in local x (length) and z (width). The front and back boxes
        // span length + 2*depth to cover the corners, while the side boxes span only width. Each
        // box starts at y -0.5 with unit height, so the mesh is centred on the pivot and
        // SetLineMesh scales y to h.
        float hx = length / 2, hz = width / 2;
        AddBox(vs, uvs, ts, new Vector3(-hx - depth, -0.5f, hz), Vector3.right * (length + depth * 2), Vector3.up, Vector3.forward * depth, h);
        AddBox(vs, uvs, ts, new Vector3(-hx - depth, -0.5f, -hz - depth), Vector3.right * (length + depth * 2), Vector3.up, Vector3.forward * depth, h);
        AddBox(vs, uvs, ts, new Vector3(hx, -0.5f, -hz), Vector3.right * depth, Vector3.up, Vector3.forward * width, h);
        AddBox(vs, uvs, ts, new Vector3(-hx - depth, -0.5f, -hz), Vector3.right * depth, Vector3.up, Vector3.forward * width, h);
        SetLineMesh(line, vs, uvs, ts, h);
        createdNames.Add(line.name);

        // The texture is fetched only when it is asked for and a product is given.
        if (isDownloadTex && prd != null)
        {
            StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.DownloadTiJiaoXianAndDingXianTex(prd, line));
        }
        return createdNames;
    }

    // 墙面踢脚线、顶线：物体名 墙GUID_a|b_tijiaoxian|dingxian，轴心在线条高度中间，本地 y 缩放为高度
    private GameObject CreateWallLine(RoomWallDto wall, string roomANDWallGUID, GameObject wallMeshObj, Products proDto, int height, bool isTiJiaoXian)
    {
        if (wall == null || wallMeshObj == null || string.IsNullOrEmpty(roomANDWallGUID))
        {
            return null;
        }
        Vector3 start, end, normal;
        float bottom, top;
        if (!GetWallFace(wallMeshObj, out start, out end, out normal, out bottom, out top))
        {
            return null;
        }
        // along is flattened to the horizontal, so length is the horizontal run of the face's
        // bottom edge; a zero run yields no line.
        float h = height / ShareMethods.exceptNum;
        float depth = LineDepth(proDto);
        Vector3 along = end - start;
        along.y = 0;
        float length = along.magnitude;
        if (length <= 0)
        {
            return null;
        }
        along /= length;

        GameObject parent = isTiJiaoXian ? GlobalObject.tijiaoxianParent : GlobalObject.dingxianParent;
        GameObject line = NewLineObject(roomANDWallGUID + (isTiJiaoXian ? "_tijiaoxian" : "_dingxian"), isTiJiaoXian, parent);
        // 本地 x 沿墙面，z 朝房间内
        line.transform.rotation = Quaternion.LookRotation(normal, Vector3.up);
        // The pivot is at the face start, at mid-line height (bottom + h/2 for skirting, top - h/2
        // for a top line), so segment offsets are measured from the start corner.
        Vector3 pos = new Vector3(start.x, isTiJiaoXian ? bottom + h / 2 : top - h / 2, start.z);
        line.transform.position = pos;
        // dirX is +1 when the wall runs along the line's local x, and -1 otherwise; with -1, a
        // segment [x, y] is placed from local -y to -x, so it still lies along the wall.
        float dirX = Vector3.Dot(along, line.transform.right) >= 0 ? 1f : -1f;

        List<Vector3> vs = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> ts = new List<int>();
        float total = 0;
        // Each segment becomes a box that reaches depth into the room along local z, which the
        // rotation above points along the normal.
        foreach (Vector2 seg in GetLineSegments(wall, start, along, length, bottom, top, h, isTiJiaoXian))
        {
            float a = dirX > 0 ? seg.x : -seg.y;
            AddBox(vs, uvs, ts, new Vector3(a, -0.5f, 0), Vector3.right * (seg.y - seg.x), Vector3.up, Vector3.forward * depth, h);
            total += seg.y - seg.x;
        }
        SetLineMesh(line, vs, uvs, ts, h);

        // 线条面积（平方米）计入墙体数据
        double area = Math.Round(total * h, 2);
        bool isA = roomANDWallGUID.ToLower().EndsWith("_a");
        if (isTiJiaoXian)
        {
            if (isA) { wall.WallMeshATiJiaoXianArea = area; } else { wall.WallMeshBTiJiaoXianArea = area; }
        }
        else
        {
            if (isA) { wall.WallMeshADingXianArea = area; } else { wall.WallMeshBDingXianArea = area; }
        }
        return line;
    }

    // 线条沿墙面的分段（起止距离，米）：去掉与线条高度范围重叠的门窗洞
    private List<Vector2> GetLineSegments(RoomWallDto wall, Vector3 start, Vector3 along, float length, float bottom, float top, float h, bool isTiJiaoXian)
    {
        // Returns the intervals left after removing openings, as distances from start along the
        // face, between 0 and length.
        List<Vector2> gaps = new List<Vector2>();
        RoomPointDto bp = null, ep = null;
        // Openings are placed only when the wall's begin and end points are found; otherwise the
        // whole length is one segment.
        ShareMethods.GetWallBeginAndEndPoint(wall, out bp, out ep);
        if (bp != null && ep != null)
        {
            List<RoomWallDoorWinHoleBasicDto> openings = new List<RoomWallDoorWinHoleBasicDto>();
            // Doors, windows and holes are merged into one list through their shared base type.
            openings.AddRange(wall.WallDoorList.ConvertAll(x => (RoomWallDoorWinHoleBasicDto)x));
            openings.AddRange(wall.WallWindowList.ConvertAll(x => (RoomWallDoorWinHoleBasicDto)x));
            openings.AddRange(wall.WallHoleList.ConvertAll(x => (RoomWallDoorWinHoleBasicDto)x));
            Vector2 b = new Vector2((float)bp.x, (float)bp.y), e = new Vector2((float)ep.x, (float)ep.y);
            foreach (RoomWallDoorWinHoleBasicDto op in openings)
            {
                if (op == null || op.DeleteStatus == 1 || string.IsNullOrEmpty(op.realSize))
                {
                    continue;
                }
                string[] size = op.realSize.Split('_');
                if (size.Length < 3)
                {
                    continue;
                }
                // Opening width and height come from realSize parts 0 and 2 in millimetres, and
                // marginFloor is added to the face bottom after dividing by exceptNum alone.
                float opWidth = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[0]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
                float opHeight = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(size[2]) / ShareMethods.furnitureScale / ShareMethods.exceptNum;
                float opBottom = bottom + (float)op.marginFloor / ShareMethods.exceptNum;
                // 踢脚线只在落到线条高度以下的门洞处断开，顶线在高到顶线的门窗处断开
                bool cut = isTiJiaoXian ? opBottom < bottom + h : opBottom + opHeight > top - h;
                if (!cut)
                {
                    continue;
                }
                // When this wall is the opening's back wall and not its own wall, the opening is
                // placed with backWallDistanceFromStart.
                float dis = (float)op.distanceFromStart;
                if (op.backWallGUID == wall.gUID && op.wallGUID != wall.gUID)
                {
                    dis = (float)op.backWallDistanceFromStart;
                }
                // The opening centre is found in plan coordinates by moving dis from the begin
                // point toward the end point (never past it), converted to scene units and
                // projected onto the face direction to give t; the gap is t ± width/2.
                Vector2 c = Vector2.MoveTowards(b, e, dis) / ShareMethods.exceptNum;
                float t = Vector3.Dot(new Vector3(c.x, start.y, c.y) - start, along);
                gaps.Add(new Vector2(t - opWidth / 2, t + opWidth / 2));
            }
        }
        // Gaps are sorted by start and swept, with cur as the end of the ground covered so far.
        // For example, length 4 with gaps [1,2] and [1.5,3] yields segments [0,1] and [3,4],
        // because overlapping gaps merge as cur only grows.
        gaps.Sort((x, y) => x.x.CompareTo(y.x));
        List<Vector2> segs = new List<Vector2>();
        float cur = 0;
        foreach (Vector2 gap in gaps)
        {
            if (gap.x > cur)
            {
                segs.Add(new Vector2(cur, Mathf.Min(gap.x, length)));
            }
            cur = Mathf.Max(cur, gap.y);
            // The sweep stops once the covered ground reaches the end; a gap starting before 0
            // only advances cur.
            if (cur >= length)
            {
                break;
            }
        }
        if (cur < length)
        {
            segs.Add(new Vector2(cur, length));
        }
        return segs;
    }

    /// <summary>
    /// Creates a tagged line object under parent, with an empty mesh filter and its own material
    /// instance; SetLineMesh fills in the mesh later.
    /// </summary>
    private GameObject NewLineObject(string name, bool isTiJiaoXian, GameObject parent)
    {
        GameObject line = new GameObject(name);
        line.tag = isTiJiaoXian ? "TiJiaoXian" : "DingXian";
        if (parent != null)
        {
            line.transform.parent = parent.transform;
        }
        line.AddComponent<MeshFilter>();
        MeshRenderer mr = line.AddComponent<MeshRenderer>();
        mr.material = new Material(Shader.Find("Custom/RotateUVsV2"));
        return line;
    }

    // 网格为单位高度，物体 y 缩放为线条高度（改高度时只改缩放）
    private void SetLineMesh(GameObject line, List<Vector3> vs, List<Vector2> uvs, List<int> ts, float h)
    {
        // The x and z scale are kept, and the collider shares the filter's mesh so that picking
        // matches the drawn line.
        line.GetComponent<MeshFilter>().mesh = ShareMethods.DrawMesh(vs.ToArray(), uvs.ToArray(), ts.ToArray());
        line.transform.localScale = new Vector3(line.transform.localScale.x, h, line.transform.localScale.z);
        MeshCollider mc = line.GetComponent<MeshCollider>();
        if (mc == null)
        {
            mc = line.AddComponent<MeshCollider>();
        }
        mc.sharedMesh = line.GetComponent<MeshFilter>().mesh;
    }

    // 线条厚度：产品模型的宽（毫米），没有时用默认厚度
    private float LineDepth(Products proDto)
    {
        // Uses the first model's ProductWeight as a millimetre width, clamped to between 0.005 and
        // 0.05 scene units; e.g. a converted 0.08 becomes 0.05.
        if (proDto != null && proDto.ModelList != null && proDto.ModelList.Count > 0 && proDto.ModelList[0].ProductWeight > 0)
        {
            return Mathf.Clamp((float)proDto.ModelList[0].ProductWeight / ShareMethods.furnitureScale / ShareMethods.exceptNum, 0.005f, 0.05f);
        }
        return DefaultLineDepth;
    }

    #endregion

    #region 模型贴图

    /// <summary>
    /// 简版模型（贴图随模型）：恢复模型自带的贴图和颜色，材质换回可旋转UV的着色器，平铺、偏移、旋转归零
    /// </summary>
    public void SetMiniVersion3DProTexture(GameObject go, Products proDto)
    {
        if (go == null)
        {
            return;
        }
        // 已销毁模型的材质不再记
        List<Material> dead = new List<Material>();
        // Destroyed materials compare equal to null in Unity, so their keys are gathered first and
        // removed after the loop, because removing keys while enumerating them would throw.
        foreach (Material m in miniModelStockMats.Keys)
        {
            if (m == null)
            {
                dead.Add(m);
            }
        }
        foreach (Material m in dead)
        {
            miniModelStockMats.Remove(m);
        }
        // The model is go's first child when it has children, otherwise go itself.
        GameObject model = go.transform.childCount > 0 ? go.transform.GetChild(0).gameObject : go;
        foreach (Renderer ren in model.GetComponentsInChildren<Renderer>(true))
        {
            // Renderers whose name contains "xnt" are hidden, and those under a parent named
            // "GetMeshPar" are left as they are.
            if (ren.name.ToLower().Contains("xnt"))
            {
                ren.enabled = false;
                continue;
            }
            if (ren.transform.parent != null && ren.transform.parent.name == "GetMeshPar")
            {
                continue;
            }
            // The first time a material instance is seen, its texture and colour (white if it has
            // no _Color) are cached; later calls restore from that cache, not from whatever was
            // applied since.
            foreach (Material mat in ren.materials)
            {
                KeyValuePair<Texture, Color> stock;
                if (!miniModelStockMats.TryGetValue(mat, out stock))
                {
                    stock = new KeyValuePair<Texture, Color>(mat.mainTexture, mat.HasProperty("_Color") ? mat.color : Color.white);
                    miniModelStockMats[mat] = stock;
                }
                // The render queue is saved and reapplied because assigning a shader resets it.
                int renderQueue = mat.renderQueue;
                mat.mainTexture = stock.Key;
                // A cached alpha below 1 selects the alpha shader and passes that alpha to it;
                // opaque colours use the plain rotatable-UV shader.
                if (stock.Value.a < 1f)
                {
                    mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                    mat.SetFloat("_Alpha", stock.Value.a);
                }
                else
                {
                    mat.shader = Shader.Find("Custom/RotateUVsV2");
                }
                if (mat.HasProperty("_Color"))
                {
                    mat.color = stock.Value;
                }
                mat.SetFloat("_RotationSpeed", 0f);
                mat.SetTextureScale("_MainTex", Vector2.one);
                mat.SetTextureOffset("_MainTex", Vector2.zero);
                mat.renderQueue = renderQueue;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetMiniVersion3DProTexture " + (proDto != null ? proDto.ID : string.Empty), false);
    }

    /// <summary>
    /// 普通模型：按产品的第一个模型花色下载贴图并贴到模型各部件
    /// </summary>
    public IEnumerator DownLoadTexture(GameObject go, Products proDto)
    {
        // Ends without yielding for null inputs; otherwise it runs CHouse3D's DownLoadTexture as a
        // nested coroutine, so this one finishes when that one does.
        if (go == null || proDto == null)
        {
            yield break;
        }
        yield return CHouse3D.cHouse3D.DownLoadTexture(go, proDto);
    }

    #endregion

    #region 几何

    // 墙面的底边两端（世界坐标，3 起点 2 终点）、朝房间内的水平法线、底高与顶高
    private bool GetWallFace(GameObject face, out Vector3 start, out Vector3 end, out Vector3 normal, out float bottom, out float top)
    {
        // Outputs are zeroed first, so every false return leaves them at zero.
        start = end = normal = Vector3.zero;
        bottom = top = 0;
        // Points 0 and 1 are read as the top corners and 2 and 3 as the bottom ones, with 3 as the
        // start; fewer than four points fails.
        List<Vector3> pts = FacePoints(face);
        if (pts.Count < 4)
        {
            return false;
        }
        start = pts[3];
        end = pts[2];
        // bottom is the lower of the two bottom corners, and top is the higher of the two top
        // corners.
        bottom = Mathf.Min(pts[2].y, pts[3].y);
        top = Mathf.Max(pts[0].y, pts[1].y);
        Vector3 along = end - start;
        along.y = 0;
        // A face whose bottom edge has no horizontal run fails.
        if (along.sqrMagnitude <= 0)
        {
            return false;
        }
        // Cross(along, up) gives a horizontal normal, e.g. along +x gives +z; its sign is then
        // fixed so it points away from the other face.
        normal = Vector3.Cross(along.normalized, Vector3.up).normalized;
        // 法线背向墙的另一面
        Vector3 mid = (start + end) / 2;
        GameObject other = null;
        if (face.transform.parent != null)
        {
            // The sibling face is found by the exact names "WallMesh_A" and "WallMesh_B"; a face
            // whose name doesn't end in "_A" is treated as B.
            string otherName = face.name.EndsWith("_A") ? "WallMesh_B" : "WallMesh_A";
            Transform t = face.transform.parent.Find(otherName);
            other = t != null ? t.gameObject : null;
        }
        List<Vector3> otherPts = other != null ? FacePoints(other) : new List<Vector3>();
        if (otherPts.Count >= 4)
        {
            // If the other face's bottom midpoint lies on the side the normal points to, the
            // normal is flipped so that it points from the other face through this one.
            Vector3 toFace = mid - (otherPts[3] + otherPts[2]) / 2;
            if (Vector3.Dot(toFace, normal) < 0)
            {
                normal = -normal;
            }
        }
        else if (face.GetComponent<MeshFilter>() != null && face.GetComponent<MeshFilter>().mesh != null && face.GetComponent<MeshFilter>().mesh.normals.Length > 0)
        {
            Vector3 meshNormal = face.transform.TransformDirection(face.GetComponent<MeshFilter>().mesh.normals[0]);
            if (Vector3.Dot(meshNormal, normal) < 0)
            {
                normal = -normal;
            }
        }
        return true;
    }

    // 墙面四个角点（世界坐标）：优先用 WallMeshInfo，没有时用网格顶点
    private static List<Vector3> FacePoints(GameObject face)
    {
        List<Vector3> pts = new List<Vector3>();
        WallMeshInfo info = face.GetComponent<WallMeshInfo>();
        // WallMeshInfo points are used when there are at least four; otherwise all mesh vertices
        // are used, of which GetWallFace reads only the first four. Either way they are converted
        // from local to world space.
        if (info != null && info.points != null && info.points.Count >= 4)
        {
            pts.AddRange(info.points);
        }
        else if (face.GetComponent<MeshFilter>() != null && face.GetComponent<MeshFilter>().mesh != null)
        {
            pts.AddRange(face.GetComponent<MeshFilter>().mesh.vertices);
        }
        for (int i = 0; i < pts.Count; i++)
        {
            pts[i] = face.transform.TransformPoint(pts[i]);
        }
        return pts;
    }

    /// <summary>
    /// Reads "x_y_z" back into a vector, ignoring extra parts; an empty string, fewer than three
    /// parts or any part that fails float.TryParse gives def.
    /// </summary>
    private static Vector3 ParseCoordinate(string coordinate, Vector3 def)
    {
        if (string.IsNullOrEmpty(coordinate))
        {
            return def;
        }
        string[] arr = coordinate.Split('_');
        float x, y, z;
        if (arr.Length >= 3 && float.TryParse(arr[0], out x) && float.TryParse(arr[1], out y) && float.TryParse(arr[2], out z))
        {
            return new Vector3(x, y, z);
        }
        return def;
    }

    // 图片网格：四角 0 左上、1 右上、2 右下、3 左下，整张图片铺一次
    private void SetImageMesh(GameObject imgObj, Vector3[] vs, HouseUsedCustomImage parms, Vector3 center)
    {
        // The UVs map the whole texture once across the four corners, and triangles 0-1-2 and
        // 0-2-3 split the quad.
        Vector2[] uvs = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
        int[] ts = new int[] { 0, 1, 2, 0, 2, 3 };
        MeshFilter mf = imgObj.GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = imgObj.AddComponent<MeshFilter>();
        }
        mf.mesh = ShareMethods.DrawMesh(vs, uvs, ts);
        MeshCollider mc = imgObj.GetComponent<MeshCollider>();
        if (mc == null)
        {
            mc = imgObj.AddComponent<MeshCollider>();
        }
        mc.sharedMesh = mf.mesh;
        // A record without a coordinate gets the computed centre written back, so later rebuilds
        // reuse the same spot.
        if (string.IsNullOrEmpty(parms.coordinate))
        {
            parms.coordinate = center.x + "_" + center.y + "_" + center.z;
        }
    }

    // 以 origin 为角、三条边向量张成的长方体（dy 方向为单位高度，uv 的 v 沿高度，u 按长度/线条高度重复）
    private static void AddBox(List<Vector3> vs, List<Vector2> uvs, List<int> ts, Vector3 origin, Vector3 dx, Vector3 dy, Vector3 dz, float uvHeight)
    {
        // The eight corners are origin plus combinations of dx, dy and dz; each of the six faces
        // gets its own four vertices so that it can carry its own UVs.
        Vector3[] c = new Vector3[]
        {
            origin, origin + dx, origin + dx + dy, origin + dy,
            origin + dz, origin + dx + dz, origin + dx + dy + dz, origin + dy + dz
        };
        int[][] faces = new int[][]
        {
            new int[] { 0, 3, 2, 1 }, new int[] { 4, 5, 6, 7 }, new int[] { 0, 4, 7, 3 },
            new int[] { 1, 2, 6, 5 }, new int[] { 3, 7, 6, 2 }, new int[] { 0, 1, 5, 4 }
        };
        // u repeats the texture along the longer horizontal edge in steps of uvHeight; e.g. a
        // 2-unit segment with h 0.1 gives u 20. A uvHeight of 0 or less gives 1.
        float u = uvHeight > 0 ? Mathf.Max(dx.magnitude, dz.magnitude) / uvHeight : 1f;
        foreach (int[] f in faces)
        {
            int b = vs.Count;
            for (int i = 0; i < 4; i++)
            {
                vs.Add(c[f[i]]);
            }
            uvs.Add(new Vector2(0, 0));
            uvs.Add(new Vector2(0, 1));
            uvs.Add(new Vector2(u, 1));
            uvs.Add(new Vector2(u, 0));
            // Two triangles per face share its first and third vertices.
            ts.AddRange(new int[] { b, b + 1, b + 2, b, b + 2, b + 3 });
        }
    }

    /// <summary>
    /// Resets the colour to white rather than to the colour before highlighting, and always clears
    /// the field.
    /// </summary>
    private void ClearHoverSurface()
    {
        if (hoverSurface != null)
        {
            CHouse3D_Drag.setObjectColorWithChild(hoverSurface, Color.white);
        }
        hoverSurface = null;
    }

    // 可以贴自定义图片的面：墙面、地面、顶面、波打线分区、腰线分区；返回所属类别及数据位置
    private static string GetCustomImageCategory(GameObject hit, out string wallGUID, out string wallMeshName)
    {
        wallGUID = null;
        wallMeshName = string.Empty;
        if (hit == null)
        {
            return null;
        }
        // A wall face must be tagged Wall, have a parent and end in "_A" or "_B"; the parent's
        // name is taken as the wall GUID.
        if (hit.CompareTag("Wall") && hit.transform.parent != null && (hit.name.EndsWith("_A") || hit.name.EndsWith("_B")))
        {
            wallGUID = hit.transform.parent.name;
            wallMeshName = hit.name.EndsWith("_A") ? "_A" : "_B";
            return "wall";
        }
        if (hit.CompareTag("Floor") || hit.CompareTag("Celling"))
        {
            // Floors and ceilings are named by their room GUID; an object whose name doesn't
            // resolve to a room is rejected.
            RoomDto room = ShareMethods.GetRoomDtoDataByGUID(hit.name);
            if (room == null)
            {
                return null;
            }
            wallGUID = room.gUID;
            return hit.CompareTag("Floor") ? "floor" : "celling";
        }
        // Partitions use their own object name as the GUID and leave wallMeshName empty.
        if (hit.CompareTag("boDaXianFenQu"))
        {
            wallGUID = hit.name;
            return "bodaxianfenqu";
        }
        if (hit.CompareTag("yaoxianfenqu"))
        {
            wallGUID = hit.name;
            return "yaoxianfenqu";
        }
        return null;
    }

    #endregion
}
