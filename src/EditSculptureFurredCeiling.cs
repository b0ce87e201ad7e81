/*
 * Runs an edit view for one 3D product. On entry it backs up the product's part texture records
 * (and, for mini models, the material changes) as JSON, adds mesh colliders so parts can be hit,
 * and moves the 3D camera to frame the product. A tap raycasts into the product, tints the hit
 * part and sends its record to the host, or for mini models selects the hit material. Dropped or
 * chosen materials create or update RoomProductSubTexture records and are applied when the
 * downloads finish. Saving keeps the changes, closing restores the backup, and both end through
 * endEdit, which undoes the colliders, the camera move and the tint.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using LitJson;

/// <summary>
/// 三维中单个产品的编辑视图（归置泥商品 1、吊顶 2、雕塑 3、精简模型材质 4、全景材质 5）：相机对准产品，
/// 点选产品的部件，给部件换材质或素材（RoomProductSubTexture），保存或放弃修改
/// </summary>
public class EditSculptureFurredCeiling : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one that others reach.
    /// </summary>
    public static EditSculptureFurredCeiling Instance;

    /// <summary>
    /// True only while the current edit is of type 4.
    /// </summary>
    [HideInInspector] public bool isEditMiniModelMaterial;
    /// <summary>归置泥部件没有材质时的颜色</summary>
    public Color defGuiZaoNiColor = new Color(0.85f, 0.85f, 0.85f, 1);
    /// <summary>
    /// Tint put on the selected part; its real color is kept in curSubColor until it is deselected.
    /// </summary>
    public Color chooseSubColor = new Color(154f / 255f, 197f / 255f, 149f / 255f, 1);

    /// <summary>
    /// Both delegates are bound in Awake to this component's download handlers, so downloads
    /// started through them finish here.
    /// </summary>
    public DownloadManage.DownLoadTextureCallBack DownLoadGuiZaoNiShangPinAndCaiZhiCallBacks;
    public DownloadManage.DownloadGuiZaoNiSuCaiCallBack myDownloadGuiZaoNiSuCaiCallBack;

    /// <summary>
    /// Non-null exactly while an edit view is open; GetCurIsEditView and endEdit rely on this.
    /// </summary>
    GameObject curEditObj;
    RoomProductDto curEditProDto;
    /// <summary>
    /// Edit kind from 1 to 4 as listed in the class summary; 0 when not editing.
    /// </summary>
    int curEditType;
    GameObject curSubObj;
    Color curSubColor;
    /// <summary>
    /// JSON of every texture record of the product taken at entry, including deleted ones;
    /// closeCurClickEdit puts it back.
    /// </summary>
    string subTexBackup;
    /// <summary>
    /// Camera pose and orbit target at entry, put back by endEdit.
    /// </summary>
    Vector3 cameraPos;
    Quaternion cameraRot;
    Vector3 targetPos;
    //编辑时给没有碰撞体的部件加的网格碰撞体（部件才能被点中），退出编辑时去掉
    List<Collider> partColliders = new List<Collider>();
    //进入精简模型材质编辑时的材质替换记录，保存时有变化才记撤销
    string miniMatBackup;

    void Awake()
    {
        Instance = this;
        DownLoadGuiZaoNiShangPinAndCaiZhiCallBacks = onCaiZhiDownloaded;
        myDownloadGuiZaoNiSuCaiCallBack = onSuCaiDownloaded;
    }

    #region 编辑视图

    public bool GetCurIsEditView()
    {
        return curEditObj != null;
    }

    public void editCurClickGuiZaoNiShangPin()
    {
        // The quick entries edit the product currently chosen in the 3D house with a fixed edit
        // type.
        beginEdit(CHouse3D.cHouse3D.currentChooseProduct, 1);
    }

    public void editCurClickFurredCeiling()
    {
        beginEdit(CHouse3D.cHouse3D.currentChooseProduct, 2);
    }

    public void editCurClickSculpture()
    {
        beginEdit(CHouse3D.cHouse3D.currentChooseProduct, 3);
    }

    public void editCurClickMiniModelMaterial()
    {
        beginEdit(CHouse3D.cHouse3D.currentChooseProduct, 4);
    }

    /// <summary>
    /// 宿主按户型产品 GUID 指定要编辑的产品：按产品类别进入对应的编辑
    /// </summary>
    public void editChoiceProduct(string strMessage)
    {
        if (string.IsNullOrEmpty(strMessage))
        {
            return;
        }
        // Only the text before the first underscore is the GUID, so "abc_1" looks up "abc".
        string guid = strMessage.Split('_')[0];
        GameObject obj = ShareMethods.GetProduct3DGObj(guid);
        RoomProductDto dto = ShareMethods.GetProductDataByGUID(guid);
        if (obj == null || dto == null)
        {
            return;
        }
        Products pro = CSencesController.Instance.fnGetProducts(dto.productID);
        int type = 3;
        // Category decides the type: sculpting-clay products, assets or materials give 1, ceilings
        // give 2, other mini-version products give 4, and everything else stays 3.
        if (pro != null && (pro.proSort == ProduceSortList.defaultGuiZaoNiChanPin || pro.proSort == ProduceSortList.defaultGuiZaoNiSuCai || pro.proSort == ProduceSortList.defaultGuiZaoNiCaiZhi))
        {
            type = 1;
        }
        else if (pro != null && pro.proSort == ProduceSortList.defaultDiaoDing)
        {
            type = 2;
        }
        else if (dto.isMiniVersion)
        {
            type = 4;
        }
        // The chosen object becomes the current product, so later quick actions use it too.
        CHouse3D.cHouse3D.currentChooseProduct = obj;
        beginEdit(obj, type);
    }

    void beginEdit(GameObject obj, int type)
    {
        if (obj == null)
        {
            return;
        }
        if (curEditObj != null)
        {
            // A running edit is ended first, so its colliders, tint and camera are restored before
            // the new backups are taken.
            endEdit();
        }
        curEditObj = obj;
        curEditType = type;
        isEditMiniModelMaterial = type == 4;
        curEditProDto = productDtoOf(obj);
        // Every record of the product is backed up, whatever its DeleteStatus, because the restore
        // replaces all of them.
        subTexBackup = curEditProDto == null ? null : JsonConvert.SerializeObject(ShareMethods.currentProgramData.roomProSubTexs.FindAll(s => s.roomProductGUID == curEditProDto.gUID));
        miniMatBackup = type == 4 ? JsonConvert.SerializeObject(miniMats(obj)) : null;
        foreach (Renderer r in obj.GetComponentsInChildren<Renderer>())
        {
            // Only enabled renderers without a collider get one, and only those are tracked for
            // removal in endEdit.
            if (r.enabled && r.GetComponent<Collider>() == null)
            {
                partColliders.Add(r.gameObject.AddComponent<MeshCollider>());
            }
        }
        Camera cam = GlobalObject.camera3D;
        if (cam != null)
        {
            cameraPos = cam.transform.position;
            cameraRot = cam.transform.rotation;
            Bounds b;
            if (boundsOf(obj, out b))
            {
                if (GlobalObject.camera3DTarget != null)
                {
                    targetPos = GlobalObject.camera3DTarget.transform.position;
                    GlobalObject.camera3DTarget.transform.position = b.center;
                }
                //相机退到能看全产品的距离
                float d = Mathf.Max(b.extents.magnitude * 2.5f, 0.5f);
                cam.transform.position = b.center - cam.transform.forward * d;
            }
        }
    }

    static RoomProductDto productDtoOf(GameObject obj)
    {
        // The FurnitureInfo3D record is tried first; otherwise the GUID is the object name up to
        // its first underscore.
        FurnitureInfo3D info = obj.GetComponentInChildren<FurnitureInfo3D>();
        if (info != null && info.GetMyProductDto() != null)
        {
            return info.GetMyProductDto();
        }
        return ShareMethods.GetProductDataByGUID(obj.name.Split('_')[0]);
    }

    //精简模型（产品、门、窗、洞）的材质替换记录
    static List<RoomProductMiniModelChangeMat> miniMats(GameObject obj)
    {
        // Here the full object name is the GUID, checked against products, doors, windows and
        // holes in that order; null when none match.
        RoomProductDto p = ShareMethods.GetProductDataByGUID(obj.name);
        if (p != null)
        {
            return p.miniModelChangeMat;
        }
        RoomWallDoorDto d = ShareMethods.GetDoorDataByGUID(obj.name);
        if (d != null)
        {
            return d.miniModelChangeMat;
        }
        RoomWallWindowDto w = ShareMethods.GetWindowDataByGUID(obj.name);
        if (w != null)
        {
            return w.miniModelChangeMat;
        }
        RoomWallHoleDto h = ShareMethods.GetHoleDataByGUID(obj.name);
        return h == null ? null : h.miniModelChangeMat;
    }

    static bool boundsOf(GameObject obj, out Bounds b)
    {
        // Union of all child renderer bounds; returns false, with b left empty, when there are
        // none.
        b = new Bounds();
        bool found = false;
        foreach (Renderer r in obj.GetComponentsInChildren<Renderer>())
        {
            if (!found)
            {
                b = r.bounds;
                found = true;
            }
            else
            {
                b.Encapsulate(r.bounds);
            }
        }
        return found;
    }

    void endEdit()
    {
        // Deselecting first puts the selected part's real color back.
        selectSub(null);
        foreach (Collider c in partColliders)
        {
            if (c != null)
            {
                // Only the colliders added in beginEdit are removed; colliders the product already
                // had stay.
                Destroy(c);
            }
        }
        partColliders.Clear();
        Camera cam = GlobalObject.camera3D;
        // The camera is restored only when an edit was actually open, so a second call does not
        // move it.
        if (cam != null && curEditObj != null)
        {
            cam.transform.position = cameraPos;
            cam.transform.rotation = cameraRot;
            if (GlobalObject.camera3DTarget != null)
            {
                GlobalObject.camera3DTarget.transform.position = targetPos;
            }
        }
        curEditObj = null;
        curEditProDto = null;
        curEditType = 0;
        isEditMiniModelMaterial = false;
        subTexBackup = null;
    }

    //保存：修改留在方案中（精简模型材质：整个编辑有变化时记一步撤销）
    public void saveCurClickEdit()
    {
        if (curEditObj != null)
        {
            // Comparing JSON before and after makes the whole session one undo step, and only if
            // the mini-model materials really changed.
            if (isEditMiniModelMaterial && JsonConvert.SerializeObject(miniMats(curEditObj)) != miniMatBackup)
            {
                ShareMethods.shareMethods.miniModelChangMaterial.AddUndoReDo();
            }
            CHous3D_UndoAndRedo.isRecordHave3D = true;
        }
        endEdit();
    }

    //放弃：部件材质恢复到进入编辑时
    public void closeCurClickEdit()
    {
        if (curEditProDto != null && subTexBackup != null)
        {
            string guid = curEditProDto.gUID;
            // All of the product's records are replaced with the backup, so records added during
            // the edit are removed and changed ones revert.
            ShareMethods.currentProgramData.roomProSubTexs.RemoveAll(s => s.roomProductGUID == guid);
            List<RoomProductSubTexture> backup = JsonConvert.DeserializeObject<List<RoomProductSubTexture>>(subTexBackup);
            ShareMethods.currentProgramData.roomProSubTexs.AddRange(backup);
            // Materials are cleared and then reloaded from the restored records; type 1 products
            // keep their parts under their first child.
            resetSubMaterials(curEditObj);
            create3DGObjSubTex(curEditProDto, curEditObj, curEditType == 1);
        }
        endEdit();
    }

    public void textureEditClose()
    {
        closeCurClickEdit();
    }

    /// <summary>
    /// 全景材质：宿主选好的材质产品（产品 ID）用在当前部件上
    /// </summary>
    public void textureEditEnd(string strMessage)
    {
        // Needs a selected part; the message is the material product ID.
        if (curSubObj == null || string.IsNullOrEmpty(strMessage))
        {
            return;
        }
        Products pro = CSencesController.Instance.fnGetProducts(strMessage);
        if (pro == null)
        {
            return;
        }
        RoomProductSubTexture sub = subTexFor(curSubObj, pro);
        // The record is created or updated before the download, so the download callback can read
        // its tiling.
        DownloadManage.downloadManage.DownloadGuiZaoNiSuCai(pro, null, myDownloadGuiZaoNiSuCaiCallBack, curSubObj, sub, true);
    }

    #endregion

    #region 点选部件

    GameObject hitSub(out RaycastHit bestHit)
    {
        bestHit = new RaycastHit();
        if (curEditObj == null || GlobalObject.camera3D == null)
        {
            return null;
        }
        // Nearest hit within 10000 units whose collider lies under the edited product and has its
        // own enabled renderer; bestHit keeps that hit's triangle data.
        RaycastHit[] hits = Physics.RaycastAll(GlobalObject.camera3D.ScreenPointToRay(Input.mousePosition), 10000);
        GameObject best = null;
        float bestDistance = float.MaxValue;
        foreach (RaycastHit h in hits)
        {
            if (h.collider != null && h.collider.transform.IsChildOf(curEditObj.transform) && h.distance < bestDistance && h.collider.GetComponent<Renderer>() != null && h.collider.GetComponent<Renderer>().enabled)
            {
                best = h.collider.gameObject;
                bestDistance = h.distance;
                bestHit = h;
            }
        }
        return best;
    }

    //点中的部件材质：网格有多个子网格时取点中三角形所在子网格的材质
    static string hitMaterialName(GameObject sub, RaycastHit hit)
    {
        Material[] mats = sub.GetComponent<Renderer>().materials;
        if (mats.Length == 0)
        {
            return null;
        }
        int index = 0;
        MeshFilter mf = sub.GetComponent<MeshFilter>();
        if (mf != null && mf.sharedMesh != null && mf.sharedMesh.subMeshCount > 1)
        {
            // Triangle counts are summed submesh by submesh until the hit falls inside. Example:
            // submeshes of 100 and 50 triangles and a hit on triangle 120 give submesh 1.
            // RaycastHit.triangleIndex is -1 for non-mesh colliders, which falls into submesh 0.
            for (int i = 0, first = 0; i < mf.sharedMesh.subMeshCount; i++)
            {
                first += mf.sharedMesh.GetTriangles(i).Length / 3;
                if (hit.triangleIndex < first)
                {
                    index = i;
                    break;
                }
            }
        }
        // The index is clamped in case the renderer has fewer materials than the mesh has
        // submeshes.
        Material mat = mats[Mathf.Min(index, mats.Length - 1)];
        return mat == null ? null : mat.name;
    }

    /// <summary>
    /// 编辑视图中点击：选中产品的部件，把部件与它的材质告诉宿主
    /// </summary>
    public void onTapFurniture()
    {
        RaycastHit hit;
        GameObject sub = hitSub(out hit);
        //精简模型：选中点中的部件材质，打开它的材质设置
        if (isEditMiniModelMaterial)
        {
            // In mini-model mode a tap only selects the hit material; the part is not tinted or
            // selected.
            if (sub != null)
            {
                ShareMethods.shareMethods.miniModelChangMaterial.selectMiniModeSubMaterial(hitMaterialName(sub, hit));
            }
            return;
        }
        // A tap that hits nothing clears the selection and sends nothing to the host.
        selectSub(sub);
        if (sub == null || curEditProDto == null)
        {
            return;
        }
        // Only a live record (DeleteStatus 0) for this product and part name fills the message;
        // empty strings are sent when there is none.
        RoomProductSubTexture tex = ShareMethods.currentProgramData.roomProSubTexs.Find(s => s.roomProductGUID == curEditProDto.gUID && s.subName == sub.name && s.DeleteStatus == 0);
        Dictionary<string, string> msg = new Dictionary<string, string>();
        msg["editType"] = curEditType.ToString();
        msg["roomProductGUID"] = curEditProDto.gUID;
        msg["subName"] = sub.name;
        msg["productID"] = tex == null ? string.Empty : tex.productID;
        msg["realSize"] = tex == null ? string.Empty : tex.realSize;
        // "1" means the pattern is fully paved; "2" is sent otherwise, including when there is no
        // record.
        msg["isPuMan"] = tex != null && tex.isPuMan ? "1" : "2";
        CSencesController.Instance.fnEditSculptureClick(JsonMapper.ToJson(msg));
    }

    //双击或长按：选中部件并把相机对准它
    public void onDoubleTapAndLongpressFurniture()
    {
        onTapFurniture();
        Bounds b;
        if (curSubObj != null && GlobalObject.camera3D != null && boundsOf(curSubObj, out b))
        {
            Transform cam = GlobalObject.camera3D.transform;
            // Frames the part at 2.5 times its extents, with a minimum distance of 0.3.
            cam.position = b.center - cam.forward * Mathf.Max(b.extents.magnitude * 2.5f, 0.3f);
        }
    }

    void selectSub(GameObject sub)
    {
        if (curSubObj != null && curSubObj.GetComponent<Renderer>() != null)
        {
            // The previous part gets back the color saved when it was selected.
            curSubObj.GetComponent<Renderer>().material.color = curSubColor;
        }
        curSubObj = sub;
        if (sub != null && sub.GetComponent<Renderer>() != null)
        {
            // The real color is saved before the tint, so the next selectSub can restore it.
            curSubColor = sub.GetComponent<Renderer>().material.color;
            sub.GetComponent<Renderer>().material.color = chooseSubColor;
        }
    }

    #endregion

    #region 部件材质

    //部件的材质记录（没有时新建）
    RoomProductSubTexture subTexFor(GameObject sub, Products pro)
    {
        // Outside an edit view the owner is found from the part itself.
        RoomProductDto owner = curEditProDto ?? productDtoOf(sub);
        List<RoomProductSubTexture> list = ShareMethods.currentProgramData.roomProSubTexs;
        // An existing live record is reused; otherwise a new one with 1x1 tiling is added, even
        // with null GUIDs when no owner is found.
        RoomProductSubTexture tex = list.Find(s => owner != null && s.roomProductGUID == owner.gUID && s.subName == sub.name && s.DeleteStatus == 0);
        if (tex == null)
        {
            tex = new RoomProductSubTexture();
            tex.gUID = System.Guid.NewGuid().ToString();
            tex.subName = sub.name;
            tex.roomProductGUID = owner == null ? null : owner.gUID;
            tex.roomGUID = owner == null ? null : owner.RoomDtoGuid;
            tex.TexTilingX = 1;
            tex.TexTilingY = 1;
            list.Add(tex);
        }
        tex.productID = pro.ID.ToString();
        tex.categoryID = pro.CategoryID;
        // Setting DeleteStatus to 0 brings back a record of the same part that was soft-deleted.
        tex.DeleteStatus = 0;
        return tex;
    }

    //拖到部件上的材质：记下部件材质，部件上放加载框，返回加载框的键（含产品 GUID 与部件名）
    string dropOnSub(Products proDto, GameObject curHitObj)
    {
        if (curHitObj == null || proDto == null)
        {
            return null;
        }
        RoomProductSubTexture tex = subTexFor(curHitObj, proDto);
        // The key is the product GUID, part name and a new GUID in "N" format, so every drop gets
        // its own loading box.
        string key = tex.roomProductGUID + "_" + tex.subName + "_" + System.Guid.NewGuid().ToString("N");
        GameObject box = new GameObject(key);
        box.transform.parent = curHitObj.transform;
        box.transform.localPosition = Vector3.zero;
        // A first child named "Cube" is how removeLoadingBox later recognises this object as a
        // loading box.
        new GameObject("Cube").transform.parent = box.transform;
        DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic[key] = box;
        return key;
    }

    public string CreateGuiZaoNiShangPinAndCaiZhi(Products proDto, GameObject curHitObj, Vector3 curHitPoint)
    {
        return dropOnSub(proDto, curHitObj);
    }

    public string CreateGuiZaoNiSuCai(Products proDto, GameObject curHitObj, Vector3 curHitPoint)
    {
        return dropOnSub(proDto, curHitObj);
    }

    void removeLoadingBox(GameObject sub)
    {
        if (sub == null)
        {
            return;
        }
        // Runs backwards because children are destroyed during the loop; each box is also removed
        // from the dictionary under its name, which is its key.
        for (int i = sub.transform.childCount - 1; i >= 0; i--)
        {
            Transform c = sub.transform.GetChild(i);
            if (c.childCount > 0 && c.GetChild(0).name == "Cube")
            {
                DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Remove(c.name);
                Destroy(c.gameObject);
            }
        }
    }

    //材质贴图下载完成：贴到部件上
    void onCaiZhiDownloaded(Texture2D tex, GameObject obj, Products proLocal, string downloadURL)
    {
        if (obj == null)
        {
            return;
        }
        Renderer r = obj.GetComponent<Renderer>();
        RoomProductDto owner = curEditProDto ?? productDtoOf(obj);
        RoomProductSubTexture sub = owner == null ? null : ShareMethods.currentProgramData.roomProSubTexs.Find(s => s.roomProductGUID == owner.gUID && s.subName == obj.name && s.DeleteStatus == 0);
        if (r != null && tex != null)
        {
            r.material.mainTexture = tex;
            // White, so the texture is not tinted by the part's old color.
            r.material.color = Color.white;
            applyTiling(r, sub);
        }
        if (obj == curSubObj)
        {
            // If the part is selected, its saved color becomes white, so deselecting does not
            // paint the old color over the new texture.
            curSubColor = Color.white;
        }
        removeLoadingBox(obj);
        CHous3D_UndoAndRedo.isRecordHave3D = true;
    }

    //素材下载完成（贴图由下载时贴上）：按素材记录设铺贴
    void onSuCaiDownloaded(Products proDto, GameObject obj, RoomProductSubTexture subTex)
    {
        if (obj == null)
        {
            return;
        }
        Renderer r = obj.GetComponent<Renderer>();
        if (r != null)
        {
            applyTiling(r, subTex);
        }
        removeLoadingBox(obj);
        CHous3D_UndoAndRedo.isRecordHave3D = true;
    }

    static void applyTiling(Renderer r, RoomProductSubTexture sub)
    {
        if (sub == null)
        {
            return;
        }
        // Fully paved records, or records with non-positive tiling, show the texture once (1x1);
        // the offset is applied in every case.
        Vector2 scale = sub.isPuMan || sub.TexTilingX <= 0 || sub.TexTilingY <= 0 ? Vector2.one : new Vector2((float)sub.TexTilingX, (float)sub.TexTilingY);
        r.material.mainTextureScale = scale;
        r.material.mainTextureOffset = new Vector2((float)sub.TexOffsetX, (float)sub.TexOffsetY);
    }

    //部件恢复为无贴图的默认材质
    void resetSubMaterials(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        foreach (Renderer r in obj.GetComponentsInChildren<Renderer>())
        {
            r.material.mainTexture = null;
            // Parts named "Furniture01" go back to white; all others get defGuiZaoNiColor.
            r.material.color = r.gameObject.name == "Furniture01" ? Color.white : defGuiZaoNiColor;
        }
    }

    /// <summary>
    /// 按方案中的部件材质记录给产品的部件贴图（isShangPin：归置泥商品的部件在第一个子物体下）
    /// </summary>
    public void create3DGObjSubTex(RoomProductDto roomProDto, GameObject obj3D, bool isShangPin)
    {
        if (roomProDto == null || obj3D == null)
        {
            return;
        }
        // For products of type 1 the parts are looked up under the first child.
        GameObject root = isShangPin && obj3D.transform.childCount > 0 ? obj3D.transform.GetChild(0).gameObject : obj3D;
        foreach (RoomProductSubTexture sub in ShareMethods.currentProgramData.roomProSubTexs.FindAll(s => s.roomProductGUID == roomProDto.gUID && s.DeleteStatus == 0))
        {
            GameObject part = ShareMethods.GetSubGameObjectOnAllChildrenBySubName(root, sub.subName);
            if (part == null)
            {
                continue;
            }
            // Records with a known product are downloaded and applied; records without one only
            // get the default color.
            Products pro = string.IsNullOrEmpty(sub.productID) ? null : CSencesController.Instance.fnGetProducts(sub.productID);
            if (pro != null)
            {
                DownloadManage.downloadManage.DownloadGuiZaoNiSuCai(pro, sub.GuiZaoNiTuAnImageURL, myDownloadGuiZaoNiSuCaiCallBack, part, sub, false);
            }
            else if (part.GetComponent<Renderer>() != null)
            {
                part.GetComponent<Renderer>().material.color = defGuiZaoNiColor;
            }
        }
    }

    /// <summary>
    /// 新放的归置泥商品：每个部件一条部件材质记录，材质取商品自带的第一个材质
    /// </summary>
    public void CreateGuiZaoNiShangPinSubTex(Products proDto, RoomProductDto roomProDto)
    {
        if (proDto == null || roomProDto == null)
        {
            return;
        }
        GameObject obj = ShareMethods.GetProduct3DGObj(roomProDto.gUID);
        if (obj == null || obj.transform.childCount == 0)
        {
            return;
        }
        List<RoomProductSubTexture> list = ShareMethods.currentProgramData.roomProSubTexs;
        // Only the direct children of the first child are parts; a part that already has a record
        // of any status is skipped, so a second call adds nothing.
        foreach (Transform part in obj.transform.GetChild(0))
        {
            if (part.GetComponent<Renderer>() == null || list.Exists(s => s.roomProductGUID == roomProDto.gUID && s.subName == part.name))
            {
                continue;
            }
            RoomProductSubTexture sub = new RoomProductSubTexture();
            sub.gUID = System.Guid.NewGuid().ToString();
            sub.subName = part.name;
            sub.roomProductGUID = roomProDto.gUID;
            sub.roomGUID = roomProDto.RoomDtoGuid;
            sub.productID = proDto.ID.ToString();
            sub.categoryID = proDto.CategoryID;
            sub.realSize = roomProDto.realSize;
            sub.originalSize = roomProDto.originalSize;
            sub.TexTilingX = 1;
            sub.TexTilingY = 1;
            // Model and makeup IDs come from the first model and its first makeup, when they
            // exist.
            if (proDto.ModelList.Count > 0)
            {
                sub.ModelID = proDto.ModelList[0].ID.ToString();
                if (proDto.ModelList[0].ModelMakeUPList.Count > 0)
                {
                    sub.MakeupID = proDto.ModelList[0].ModelMakeUPList[0].ID.ToString();
                }
            }
            list.Add(sub);
        }
    }

    //当前部件的材质记录
    RoomProductSubTexture curSubTex()
    {
        if (curSubObj == null || curEditProDto == null)
        {
            return null;
        }
        // The live record of the selected part of the edited product, or null.
        return ShareMethods.currentProgramData.roomProSubTexs.Find(s => s.roomProductGUID == curEditProDto.gUID && s.subName == curSubObj.name && s.DeleteStatus == 0);
    }

    //删除当前部件的材质
    public void deleteGuiZaoNi()
    {
        RoomProductSubTexture sub = curSubTex();
        if (sub == null)
        {
            return;
        }
        // Soft delete: the record stays in the list with DeleteStatus 1, so lookups that need 0
        // skip it and closeCurClickEdit can still bring it back.
        sub.DeleteStatus = 1;
        Renderer r = curSubObj.GetComponent<Renderer>();
        if (r != null)
        {
            r.material.mainTexture = null;
            // The part still shows the selection tint, so the default color goes into curSubColor
            // and shows up when the part is deselected.
            curSubColor = curSubObj.name == "Furniture01" ? Color.white : defGuiZaoNiColor;
        }
        CHous3D_UndoAndRedo.isRecordHave3D = true;
    }

    /// <summary>
    /// 当前部件的图案在全铺与按尺寸铺之间切换，结果（1 全铺、2 非全铺）告诉宿主
    /// </summary>
    public void guiZaoNiTuAnFull()
    {
        RoomProductSubTexture sub = curSubTex();
        if (sub == null)
        {
            return;
        }
        // Toggling full paving changes the tiling at once: full paving shows 1x1, otherwise the
        // record's sizes are used.
        sub.isPuMan = !sub.isPuMan;
        Renderer r = curSubObj.GetComponent<Renderer>();
        if (r != null)
        {
            applyTiling(r, sub);
        }
        CSencesController.Instance.fnGuiZaoNiTuAnFullEnd(sub.isPuMan ? "1" : "2");
    }

    /// <summary>
    /// 当前部件素材的尺寸（length、width，毫米）：铺贴次数为部件尺寸除以素材尺寸，基准 1000
    /// </summary>
    public void changeGuiZaoNiSuCaiSize(ChangeType changeType)
    {
        RoomProductSubTexture sub = curSubTex();
        if (sub == null || changeType == null || changeType.paramsAry.length <= 0 || changeType.paramsAry.width <= 0)
        {
            return;
        }
        // Example: length 500 and width 250 give realSize "500_250_0" and tiling 2 by 4 (1000
        // divided by each size).
        sub.realSize = changeType.paramsAry.length + "_" + changeType.paramsAry.width + "_0";
        sub.TexTilingX = 1000 / changeType.paramsAry.length;
        sub.TexTilingY = 1000 / changeType.paramsAry.width;
        Renderer r = curSubObj.GetComponent<Renderer>();
        if (r != null)
        {
            applyTiling(r, sub);
        }
        CHous3D_UndoAndRedo.isRecordHave3D = true;
    }

    //当前部件材质的价格（PriceID）
    public void changeGuiZaoNiPrice(ChangeType changeType)
    {
        RoomProductSubTexture sub = curSubTex();
        if (sub == null || changeType == null)
        {
            return;
        }
        sub.productPriceID = changeType.paramsAry.PriceID.ToString();
        CHous3D_UndoAndRedo.isRecordHave3D = true;
    }

    /// <summary>
    /// 微移当前部件素材的图案（up、down、left、right，每次 1/100 张）
    /// </summary>
    public void moveGuiZaoNiSuCai(ChangeType changeType)
    {
        RoomProductSubTexture sub = curSubTex();
        if (sub == null || changeType == null)
        {
            return;
        }
        // Each step shifts the texture offset by 0.01, a hundredth of one tile; an unknown
        // direction returns without marking a change.
        const double step = 0.01;
        switch (changeType.paramsAry.changeType)
        {
            case "up": sub.TexOffsetY += step; break;
            case "down": sub.TexOffsetY -= step; break;
            case "left": sub.TexOffsetX -= step; break;
            case "right": sub.TexOffsetX += step; break;
            default: return;
        }
        Renderer r = curSubObj.GetComponent<Renderer>();
        if (r != null)
        {
            applyTiling(r, sub);
        }
        CHous3D_UndoAndRedo.isRecordHave3D = true;
    }

    #endregion
}
