/*
 * Lets a user restyle the materials of a selected mini model. The model is a GameObject whose
 * first child holds the renderers. Opening a model looks up its door, window, hole or product
 * record by the object's name, snapshots that record's saved material edits, and lists the
 * distinct material names found on the renderers. Hover and click calls swap shaders to outline
 * variants to highlight one material and swap the others back to rotate-UV shaders. Edits are
 * written into the record's miniModelChangeMat list and applied to matching materials, and
 * textures arrive later through DownLoadTextureCallBacks. openMiniModelChangeMat must run first,
 * since most methods read curSelectGObj and productData, which it sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MiniModelChangeMaterial
{
    /// <summary>
    /// The mini model being edited, set by openMiniModelChangeMat. Its name is the key for every
    /// record lookup, and its first child's subtree is where every material walk happens.
    /// </summary>
    GameObject curSelectGObj;
    /// <summary>
    /// The FurnitureInfo3D found under the "Furniture_XNT" object. Its myType decides which record
    /// list (door, window, hole or product) the model's name is looked up in; any other value
    /// leaves every record-based method doing nothing.
    /// </summary>
    FurnitureInfo3D productData;
    /// <summary>
    /// Copies of the record's saved material edits, taken when the panel opens.
    /// closeMiniModelChangeMat(false) puts them back and AddUndoReDo stores them on the undo entry,
    /// so they must stay untouched until the next openMiniModelChangeMat.
    /// </summary>
    List<RoomProductMiniModelChangeMat> originalMatData = new List<RoomProductMiniModelChangeMat>();
    /// <summary>
    /// Set to true by changeMiniModelMaterial and back to false only by openMiniModelChangeMat.
    /// AddUndoReDo records nothing while it is false.
    /// </summary>
    bool isModified = false;

    //修改图片贴图的物体
    Dictionary<string, List<Material>> changeMainTexs = new Dictionary<string, List<Material>>();
    /// <summary>
    /// Holds no setup. All working state is filled by openMiniModelChangeMat, and the texture queue
    /// starts empty.
    /// </summary>
    public MiniModelChangeMaterial()
    {

    }

    /// <summary>
    /// Reports whether a library material was applied since the model was opened. Offset, size and
    /// angle tweaks alone do not set the flag.
    /// </summary>
    public bool getMiniModelIsModified()
    {
        return this.isModified;
    }

    /// <summary>
    /// Kept so the next hover call knows which material to turn back from highlighted to normal
    /// before it highlights the new one.
    /// </summary>
    string curMouseHoverMatName = null;//鼠标放在产品上，显示的材质名称
    /// <summary>
    /// Set by selectMiniModelSubMaterial and cleared by ResetLightState. Hover calls neither
    /// highlight nor revert a material with this name, so the clicked part keeps its outline while
    /// the mouse moves.
    /// </summary>
    string curMouseClickMatName = null;//鼠标点击产品时，显示材质列表内选中的材质名称
    /// <summary>
    /// Highlights and reverts in one pass over the materials. A material named matName gets the
    /// hover tint, and a material named by the previous call is reverted; both skip the clicked
    /// material. Example: hovering "A" and then "B" makes the second call tint B, restore A and
    /// store "B". A null or empty matName only reverts the previous material.
    /// </summary>
    public void setMouseHoverMat(string matName)
    {
        //如果鼠标此时放置在2D模型，3D模型的立面上，则高亮其中一部分显示。
        if (this.curSelectGObj != null && this.curSelectGObj.transform.GetChild(0) != null)
        {
            // Only renderers under the model's first child are considered, the same subtree that
            // openMiniModelChangeMat listed.
            GameObject itemFaceSide = this.curSelectGObj.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();
            foreach (Renderer red in reds)
            {
                // Renderers whose parent is named "GetMeshPar" are left out here and in the other
                // highlight and reset walks, so their shaders are never swapped.
                if (red.transform != null && red.transform.parent != null && red.transform.parent.name == "GetMeshPar")
                {
                    continue;
                }

                // Renderer.materials gives this renderer its own material instances, so shader
                // swaps here do not spread to other objects that share the source material.
                foreach (Material mat in red.materials)
                {
                    // The match is exact, unlike the substring match that changeSelectMat uses
                    // when it applies edits.
                    if (!string.IsNullOrEmpty(matName) && mat.name.Equals(matName))//点击材质时会发送Hover给假3D产品
                    {
                        if (!string.IsNullOrEmpty(this.curMouseClickMatName) && mat.name.Equals(this.curMouseClickMatName))
                        {//鼠标放置处的材质正在被选中，不用高亮显示
                            continue;
                        }
                        // The draw order is saved before the shader swap and written back after
                        // it, so highlighting does not change where a transparent part sorts.
                        int temp = mat.renderQueue;
                        // A see-through part already on RotateUVs_Alpha has its _Alpha read before
                        // the swap. The same value is set on the outline shader afterwards, so the
                        // highlighted part stays just as transparent.
                        if (mat.shader == Shader.Find("Custom/RotateUVs_Alpha"))
                        {
                            float alhpa = mat.GetFloat("_Alpha");
                            if (mat.mainTexture != null)
                            {
                                // The outline variant is chosen by whether the material currently
                                // has a main texture: a textured material gets ModelOutLine, an
                                // untextured one gets ModelOutLineNoTexture.
                                mat.shader = Shader.Find("Unlit//ModelOutLine");
                            }
                            else
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLineNoTexture");
                            }
                            // Set only on the alpha path. An opaque material moving to an outline
                            // shader keeps whatever _Alpha that shader starts with.
                            mat.SetFloat("_Alpha", alhpa);
                        }
                        else
                        {
                            if (mat.mainTexture != null)
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLine");
                            }
                            else
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLineNoTexture");
                            }
                        }


                        // Hover uses the same tint as a click selection, but sets the outline
                        // width to 0 instead of 0.01. The result is that hover only tints, while a
                        // selected material is also outlined.
                        mat.SetColor("_AddColor", new Color(0.12f, 0.2f, 0.12f, 0));
                        if (mat.HasProperty("_OutlineWidth"))
                        {
                            mat.SetFloat("_OutlineWidth", 0f);
                        }
                        // Written back after _AddColor and _OutlineWidth are set, restoring the
                        // queue saved before the shader swap.
                        mat.renderQueue = temp;
                    }
                    else if (!string.IsNullOrEmpty(this.curMouseHoverMatName) && mat.name.Equals(curMouseHoverMatName))
                    {//偶尔材质没有恢复
                        // This branch reverts the material named by the previous hover call. It
                        // follows the same rules as ResetLightState, except that the clicked
                        // material is skipped so its highlight survives.
                        if (!string.IsNullOrEmpty(this.curMouseClickMatName) && mat.name.Equals(this.curMouseClickMatName))
                        {//鼠标放置处的材质正在被选中，不用高亮显示
                            continue;
                        }
                        int temp = mat.renderQueue;

                        // Transparency is judged first from the alpha of _Color. Example: alpha
                        // 0.4 moves the material to RotateUVs_Alpha with _Alpha 0.4, and the rest
                        // of the branch is skipped.
                        if (mat.HasProperty("_Color"))
                        {
                            if (mat.color.a < 1f)
                            {
                                mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                                mat.SetFloat("_Alpha", mat.color.a);
                                mat.renderQueue = temp;
                                continue;
                            }
                        }

                        // A material already on the alpha shader is left as it is.
                        if (mat.shader == Shader.Find("Custom/RotateUVs_Alpha"))
                        {
                            continue;
                        }

                        // A highlighted material goes back according to its _Alpha. Example: 0.5
                        // restores RotateUVs_Alpha with 0.5, while 1 or more gives RotateUVsV2.
                        if (mat.shader == Shader.Find("Unlit//ModelOutLine") || mat.shader == Shader.Find("Unlit//ModelOutLineNoTexture"))
                        {
                            float alhpa = mat.GetFloat("_Alpha");
                            if (alhpa < 1)
                            {
                                mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                                mat.SetFloat("_Alpha", alhpa);
                            }
                            else
                            {
                                mat.shader = Shader.Find("Custom/RotateUVsV2");
                            }
                        }
                        else
                        {
                            // Any other shader is also replaced with RotateUVsV2, so reverting
                            // sets even unrelated shaders to the standard rotate-UV shader.
                            mat.shader = Shader.Find("Custom/RotateUVsV2");
                        }
                        mat.renderQueue = temp;
                    }
                }
            }
        }
        // Stored after the walk, and stored even when no model is open, so the next call reverts
        // exactly this name.
        this.curMouseHoverMatName = matName;
    }

    /// <summary>
    /// Forgets the hovered name and then resets every material. ResetLightState also clears
    /// curMouseClickMatName, so this drops the click selection as well.
    /// </summary>
    public void clearMouseHoverMat()
    {
        this.curMouseHoverMatName = null;
        this.ResetLightState();
    }


    /// <summary>
    /// 设置完默认数据
    /// </summary>
    public List<MiniModelMaterialData> openMiniModelChangeMat(GameObject miniModel)
    {
        // All per-model state is reset before the new model is read, so that nothing from a
        // previously opened model leaks into the snapshot or the modified flag.
        curSelectGObj = null;
        productData = null;
        if (originalMatData.Count > 0)
        {
            originalMatData.Clear();
        }
        isModified = false;

        curSelectGObj = miniModel;
        // Looks for the "Furniture_XNT" object under the model's first child and reads its
        // FurnitureInfo3D. The model's name then serves as the GUID for the record lookup in the
        // branches below.
        productData = ShareMethods.GetSubGameObjectBySubName(curSelectGObj.transform.GetChild(0).gameObject, "Furniture_XNT").GetComponent<FurnitureInfo3D>();
        List<RoomProductMiniModelChangeMat> data = null;
        // Each branch clones the found record and takes its material list only when that list has
        // entries. data stays null for an unknown type or an empty list, which leaves the snapshot
        // empty.
        if (productData != null && productData.myType == (int)HintType.dotType.doorType)
        {
            RoomWallDoorDto oldData = ShareMethods.GetDoorDataByGUID(miniModel.name);
            RoomWallDoorDto newData = oldData.Clone();
            if (newData != null && newData.miniModelChangeMat.Count > 0)
            {
                data = newData.miniModelChangeMat;
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
        {
            RoomWallWindowDto oldData = ShareMethods.GetWindowDataByGUID(miniModel.name);
            RoomWallWindowDto newData = oldData.Clone();
            if (newData != null && newData.miniModelChangeMat.Count > 0)
            {
                data = newData.miniModelChangeMat;
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
        {
            RoomWallHoleDto oldData = ShareMethods.GetHoleDataByGUID(miniModel.name);
            RoomWallHoleDto newData = oldData.Clone();
            if (newData != null && newData.miniModelChangeMat.Count > 0)
            {
                data = newData.miniModelChangeMat;
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
        {
            RoomProductDto pp = ShareMethods.GetProductDataByGUID(miniModel.name);
            RoomProductDto oldData = pp.Clone();
            if (oldData != null && oldData.miniModelChangeMat.Count > 0)
            {
                data = oldData.miniModelChangeMat;
            }
        }


        // Each saved entry is copied field by field into a new object. changeMiniModelMaterial and
        // SetMatSizeAndAngleByMatName later mutate the live entries in place, and these separate
        // objects keep the snapshot as it was at open time.
        if (data != null)
        {
            foreach (var temp in data)
            {
                RoomProductMiniModelChangeMat item = new RoomProductMiniModelChangeMat();
                item.DiffuseUrl = temp.DiffuseUrl;
                item.matCategoryID = temp.matCategoryID;
                item.matLibraryID = temp.matLibraryID;
                item.RGBColor = temp.RGBColor;
                item.sizeHeight = temp.sizeHeight;
                item.sizeWidth = temp.sizeWidth;
                item.deffaultSizeHeight = temp.deffaultSizeHeight;
                item.deffaultSizeWidth = temp.deffaultSizeWidth;
                item.subModelMatName = temp.subModelMatName;
                item.texOffsetX = temp.texOffsetX;
                item.texOffsetY = temp.texOffsetY;
                item.TexAngle = temp.TexAngle;
                originalMatData.Add(item);
            }
        }


        // Builds the panel list with one entry per distinct material name. Each entry holds that
        // material's current color and main texture. Example: if two renderers both use "Wood",
        // only one entry is made, taken from the first renderer walked.
        List<MiniModelMaterialData> allMaterial = new List<MiniModelMaterialData>();
        List<string> matNames = new List<string>();
        if (curSelectGObj.transform.GetChild(0) != null)
        {
            GameObject itemFaceSide = miniModel.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();
            foreach (Renderer red in reds)
            {
                // The name is lowercased before the comparison, so the marker object is skipped
                // whatever its casing.
                if (red.gameObject.name.ToLower() == "furniture_xnt")//防止3d数据库错误对流程造成影响，该数据不应该出现在部件上面
                {
                    continue;
                }

                // Unlike setMouseHoverMat, this walk also skips the marker object, so its
                // materials never reach the panel list.
                if (red.transform != null && red.transform.parent != null && red.transform.parent.name == "GetMeshPar")
                {
                    continue;
                }

                foreach (Material mat in red.materials)
                {
                    if (!matNames.Contains(mat.name))
                    {
                        matNames.Add(mat.name);
                        MiniModelMaterialData temp = new MiniModelMaterialData();
                        temp.materialName = mat.name;
                        temp.RGBColor = mat.color;
                        temp.DiffuseTexture = mat.mainTexture;
                        allMaterial.Add(temp);
                        // MaterialID is taken from the first saved edit whose name equals this
                        // material's name exactly. Materials without a saved edit keep the default
                        // ID of MiniModelMaterialData.
                        if (data != null)
                        {
                            foreach (var item in data)
                            {
                                if (item.subModelMatName == mat.name)
                                {
                                    temp.MaterialID = item.matLibraryID;
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }
        return allMaterial;
    }

    /// <summary>
    /// 关闭替换3d模型界面
    /// isSave：是否保存以前设置的数据
    /// </summary>
    public void closeMiniModelChangeMat(bool isSave)
    {
        // When not saving, the live record's list is swapped for a new list holding the snapshot
        // entries, and that list is then reapplied to the model. Edits made while the panel was
        // open are thereby overwritten on both the record and the materials.
        if (!isSave)
        {
            // The record type follows productData.myType, as in every record-based method of this
            // class.
            if (productData != null && productData.myType == (int)HintType.dotType.doorType)
            {
                RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    // The old list object is emptied before it is replaced, so any other holder of
                    // that list object sees it empty.
                    item.miniModelChangeMat.Clear();
                    // A new list is built, so later edits to the record's list do not change
                    // originalMatData. The entry objects themselves are shared with the snapshot.
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);
                    // Door, window and hole records pass their doorProductID as the product ID,
                    // while product records pass productID. onlyChangeMat is false, so
                    // SetMiniVersion3DProTexture runs before the entries are applied.
                    setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.doorProductID, false);
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
            {
                RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    item.miniModelChangeMat.Clear();
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);
                    setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.doorProductID, false);
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
            {
                RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    item.miniModelChangeMat.Clear();
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);
                    setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.doorProductID, false);
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
            {
                RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    item.miniModelChangeMat.Clear();
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);
                    setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.productID, false);
                }
            }
        }
        else
        {
            //变成了假3D，需要刷新下
            CHous3D_UndoAndRedo.isRecordHave3D = true;
        }
    }

    public void AddUndoReDo()
    {
        // Nothing is recorded unless a library material was applied since opening. Offset, size
        // and angle tweaks alone do not reach the undo stack.
        if (!this.getMiniModelIsModified())
        {
            return;
        }

        // For each record type the live record's properties are copied into a new object with
        // ZFTools.CopyProps. Its material list is then replaced by a copy of the open-time
        // snapshot, so the undo entry describes the record as it was before editing.
        if (this.productData != null && this.productData.myType == (int)HintType.dotType.doorType)
        {
            RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);

            if (item != null)
            {
                RoomWallDoorDto oldDoor = new RoomWallDoorDto();
                ZFTools.CopyProps<RoomWallDoorDto>(item, oldDoor);
                oldDoor.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);
                // The position of the argument tells InsertOperation the record type: products go
                // in the first slot, doors in the second, windows in the third and holes in the
                // fourth.
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeMiniModelTexture, null, oldDoor, null, null);
            }
        }
        else if (this.productData != null && this.productData.myType == (int)HintType.dotType.windowType)
        {
            RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                RoomWallWindowDto oldWindow = new RoomWallWindowDto();
                ZFTools.CopyProps<RoomWallWindowDto>(item, oldWindow);
                oldWindow.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);

                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeMiniModelTexture, null, null, oldWindow, null);
            }
        }
        else if (this.productData != null && this.productData.myType == (int)HintType.dotType.holeType)
        {
            RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                RoomWallHoleDto oldHole = new RoomWallHoleDto();
                ZFTools.CopyProps<RoomWallHoleDto>(item, oldHole);
                oldHole.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);

                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeMiniModelTexture, null, null, null, oldHole);
            }
        }
        else if (this.productData != null && this.productData.myType == (int)HintType.dotType.include_Prodect)
        {
            RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                RoomProductDto oldHole = new RoomProductDto();
                ZFTools.CopyProps<RoomProductDto>(item, oldHole);
                oldHole.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>(originalMatData);

                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeMiniModelTexture, oldHole, null, null, null);
            }
        }
    }
    /// <summary>
    /// 恢复到默认材质状态
    /// </summary>
    public void restoreDefault()
    {
        // Empties the live record's saved list and reapplies it. The model is left with only what
        // SetMiniVersion3DProTexture sets, since there are no entries to apply or download. The
        // snapshot is not touched, so closing without saving brings the saved edits back, and
        // isModified is not changed.
        if (productData != null && productData.myType == (int)HintType.dotType.doorType)
        {
            RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                item.miniModelChangeMat.Clear();
                setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.doorProductID, false);
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
        {
            RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                item.miniModelChangeMat.Clear();
                setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.doorProductID, false);
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
        {
            RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                item.miniModelChangeMat.Clear();
                setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.doorProductID, false);
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
        {
            RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                item.miniModelChangeMat.Clear();
                setMiniModelMatByData(curSelectGObj, item.miniModelChangeMat, item.productID, false);
            }
        }
    }

    public void setMiniModelMatByData(GameObject miniModelGObj, List<RoomProductMiniModelChangeMat> matData, string productID, bool onlyChangeMat = false)
    {
        // Works on any mini model passed in, not only curSelectGObj, so callers can reapply saved
        // edits outside the editing panel.
        Products products = CSencesController.Instance.fnGetProducts(productID, null, null);
        if (!onlyChangeMat)
        {
            // Unless onlyChangeMat is set, SetMiniVersion3DProTexture is called with the fetched
            // product data before the saved entries are applied over it.
            CHouse3D_DragObject.current.SetMiniVersion3DProTexture(miniModelGObj, products);
        }
        // Each entry is applied with closeLoadingView and donwloadTexture both false.
        // changeSelectMat therefore only sets color, UV values and shaders, and queues the
        // matching materials in changeMainTexs under the entry's URL.
        foreach (RoomProductMiniModelChangeMat matDd in matData)
        {
            // The default size and the current size are passed separately.
            // setMatSizeAndOffsetAndAngle turns them into a texture scale of default divided by
            // current on each axis, for example 600 by 600 over 300 by 400 giving 2 by 1.5.
            Vector2 defSize = new Vector2(matDd.deffaultSizeWidth, matDd.deffaultSizeHeight);
            Vector2 size = new Vector2(matDd.sizeWidth, matDd.sizeHeight);
            Vector2 offset = new Vector2((float)matDd.texOffsetX, (float)matDd.texOffsetY);
            changeSelectMat(miniModelGObj, matDd.subModelMatName, matDd.RGBColor, matDd.DiffuseUrl, defSize, size, offset, matDd.TexAngle, false, false);
        }

        // Downloads start only after every entry has been queued. When a callback arrives for a
        // URL shared by several entries, all of their materials are then already in
        // changeMainTexs.
        foreach (RoomProductMiniModelChangeMat matDd in matData)
        {
            // DownLoadTextureCallBacks fills the queued materials. changeMainTexs is not cleared
            // in this method, so the queues grow across calls until changeMiniModelMaterial clears
            // them.
            DownloadManage.downloadManage.downloadTestureAsset2(matDd.DiffuseUrl, 0, null, 0, null, 0, DownLoadTextureCallBacks, miniModelGObj, null);
        }
    }

    #region 3D模型材质设置
    public void selectMiniModeSubMaterial(string matName)
    {
        // Opens the node panel that matches the device type: a window on Windows or the house UI
        // panel on iPad. On other device types nothing opens.
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            UIBaseManger.GetWindow<ChangeMatNodePanel>().Open(matName);
        }
        else if (ShareMethods.curDeviceType == MyDeviceType.iPad)
        {
            HouseUIManger.Instance.MiniMatNodePanel.Open(matName);
        }
    }

    /// <summary>
    /// 切换高亮显示的材质
    /// </summary>
    /// <param name="changeMat"></param>
    /// <returns>默认的UV平铺及坐标</returns>
    public Vector2 selectMiniModelSubMaterial(MiniModelMaterialData changeMat)
    {
        // Returns the _MainTex offset of the clicked material. If nothing matches, or no model or
        // data is given, it returns zero.
        Vector2 defoffset = Vector2.zero;
        // Runs first so that the previous click selection and any hover highlight are cleared
        // before the new material is outlined.
        ResetLightState();

        if (this.curSelectGObj != null && this.curSelectGObj.transform.GetChild(0) != null && changeMat != null)
        {
            // Recorded before the walk so that hover calls made later leave this material
            // highlighted.
            curMouseClickMatName = changeMat.materialName;//点击材料列表内选中材质并显示的材质名称
            GameObject itemFaceSide = this.curSelectGObj.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();
            foreach (Renderer red in reds)
            {
                if (red.transform != null && red.transform.parent != null && red.transform.parent.name == "GetMeshPar")
                {
                    continue;
                }

                foreach (Material mat in red.materials)
                {
                    // Every material with this exact name, on any renderer, gets the outline
                    // shader, so a material shared by several parts lights up on all of them.
                    if (mat.name.Equals(changeMat.materialName))
                    {
                        int temp = mat.renderQueue;
                        if (mat.shader == Shader.Find("Custom/RotateUVs_Alpha"))
                        {
                            float alhpa = mat.GetFloat("_Alpha");
                            if (mat.mainTexture != null)
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLine");
                            }
                            else
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLineNoTexture");
                            }
                            mat.SetFloat("_Alpha", alhpa);
                        }
                        else
                        {
                            if (mat.mainTexture != null)
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLine");
                            }
                            else
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLineNoTexture");
                            }
                        }

                        // The same tint as hover, but the outline width is set to 0.01 instead of
                        // 0, so a clicked material is both tinted and outlined.
                        mat.SetColor("_AddColor", new Color(0.12f, 0.2f, 0.12f, 0));
                        // Read after the shader swap. When several renderers carry the name, the
                        // offset of the last one walked is returned.
                        defoffset = mat.GetTextureOffset("_MainTex");

                        if (mat.HasProperty("_OutlineWidth"))
                        {
                            mat.SetFloat("_OutlineWidth", 0.01f);
                        }

                        mat.renderQueue = temp;//为了避免透明材质的渲染顺序出岔子
                    }
                    else
                    {
                        // Every other material goes back to its normal shader by the same rules as
                        // ResetLightState.
                        int temp = mat.renderQueue;

                        if (mat.HasProperty("_Color"))
                        {
                            if (mat.color.a < 1f)
                            {
                                mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                                mat.SetFloat("_Alpha", mat.color.a);
                                mat.renderQueue = temp;
                                continue;
                            }
                        }

                        if (mat.shader == Shader.Find("Custom/RotateUVs_Alpha"))
                        {
                            continue;
                        }

                        if (mat.shader == Shader.Find("Unlit//ModelOutLine") || mat.shader == Shader.Find("Unlit//ModelOutLineNoTexture"))
                        {
                            float alhpa = mat.GetFloat("_Alpha");
                            if (alhpa < 1)
                            {
                                mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                                mat.SetFloat("_Alpha", alhpa);
                            }
                            else
                            {
                                mat.shader = Shader.Find("Custom/RotateUVsV2");
                            }
                        }
                        else
                        {
                            mat.shader = Shader.Find("Custom/RotateUVsV2");
                        }
                        mat.renderQueue = temp;
                    }
                }
            }
        }
        return defoffset;
    }

    /// <summary>
    /// Clears the click selection and then sets every material back to its normal shader.
    /// curMouseHoverMatName is left as it is, so a later hover call still reverts that name.
    /// </summary>
    public void ResetLightState()
    {
        curMouseClickMatName = null;

        if (this.curSelectGObj != null && this.curSelectGObj.transform.GetChild(0) != null)
        {
            GameObject itemFaceSide = this.curSelectGObj.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();
            foreach (Renderer red in reds)
            {
                if (red.transform != null && red.transform.parent != null && red.transform.parent.name == "GetMeshPar")
                {
                    continue;
                }

                foreach (Material mat in red.materials)
                {
                    // The render queue is saved here and restored after each path that swaps the
                    // shader.
                    int temp = mat.renderQueue;

                    // A _Color alpha below 1 decides first. Example: alpha 0.3 gives
                    // RotateUVs_Alpha with _Alpha 0.3, whatever shader the material had before.
                    if (mat.HasProperty("_Color"))
                    {
                        if (mat.color.a < 1f)
                        {
                            mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                            mat.SetFloat("_Alpha", mat.color.a);
                            mat.renderQueue = temp;
                            continue;
                        }
                    }

                    // A material already on the alpha shader with an opaque color is left
                    // unchanged.
                    if (mat.shader == Shader.Find("Custom/RotateUVs_Alpha"))
                    {
                        continue;
                    }

                    // An outlined material returns to RotateUVs_Alpha if its _Alpha is below 1,
                    // and otherwise to RotateUVsV2. Every other shader also becomes RotateUVsV2.
                    if (mat.shader == Shader.Find("Unlit//ModelOutLine") || mat.shader == Shader.Find("Unlit//ModelOutLineNoTexture"))
                    {
                        float alhpa = mat.GetFloat("_Alpha");
                        if (alhpa < 1)
                        {
                            mat.shader = Shader.Find("Custom/RotateUVs_Alpha");
                            mat.SetFloat("_Alpha", alhpa);
                        }
                        else
                        {
                            mat.shader = Shader.Find("Custom/RotateUVsV2");
                        }
                    }
                    else
                    {
                        mat.shader = Shader.Find("Custom/RotateUVsV2");
                    }
                    mat.renderQueue = temp;
                }
            }
        }
    }

    /// <summary>
    /// Assigns a library material to the selected part and records it in the object's saved list,
    /// creating the list or entry if needed. The loading view shown here is closed here when
    /// nothing is applied, otherwise by changeSelectMat or by the download callback.
    /// </summary>
    public void changeMiniModelMaterial(MaterialLibraryData matdata, MiniModelMaterialData changeMat)
    {
        // isModified is set before the arguments are checked, so even a call with null library
        // data marks the model as modified.
        CUserInterface.fnSetLoading("1");
        isModified = true;
        // Clearing the queue drops materials queued by earlier changes. A late callback for an
        // earlier URL then finds nothing to assign and cannot overwrite the new material.
        this.changeMainTexs.Clear();
        if (matdata != null && changeMat != null)
        {
            // data is the record's live list, created when missing. Every change below therefore
            // lands directly on the record that saving and undo read.
            List<RoomProductMiniModelChangeMat> data = null;
            if (productData != null && productData.myType == (int)HintType.dotType.doorType)
            {
                RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
            {
                RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
            {
                RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
            {
                RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }

            if (data != null)
            {
                RoomProductMiniModelChangeMat matDd = null;
                // An existing entry for this exact name is updated in place, and its offset and
                // angle are reset to 0. Because of the in-place update, the snapshot keeps its own
                // separate copies.
                foreach (var item in data)
                {
                    if (item.subModelMatName == changeMat.materialName)
                    {
                        item.matLibraryID = matdata.ID;
                        item.matCategoryID = matdata.CategoryID;
                        item.DiffuseUrl = matdata.DiffuseUrl;
                        item.RGBColor = matdata.RGBColor;
                        item.texOffsetX = 0;
                        item.texOffsetY = 0;
                        item.TexAngle = 0;
                        matDd = item;
                        break;
                    }
                }

                // When the material has no saved entry yet, a new one is appended with zero offset
                // and angle. Its sizes are filled in just below.
                if (matDd == null)
                {
                    matDd = new RoomProductMiniModelChangeMat()
                    {
                        subModelMatName = changeMat.materialName,
                        matLibraryID = matdata.ID,
                        matCategoryID = matdata.CategoryID,
                        DiffuseUrl = matdata.DiffuseUrl,
                        RGBColor = matdata.RGBColor,
                        texOffsetX = 0,
                        texOffsetY = 0,
                        TexAngle = 0
                    };
                    data.Add(matDd);
                }

                int sizeWidth = 0;
                int sizeHeight = 0;
                // The texture's millimetre size is worked out from DiffuseWidth and DiffuseHeight.
                // Current and default sizes are set equal, so the texture scale starts at 1 by 1.
                ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(null, matdata.DiffuseWidth, matdata.DiffuseHeight, matdata.DiffuseHeight, out sizeWidth, out sizeHeight);
                matDd.sizeWidth = sizeWidth;
                matDd.sizeHeight = sizeHeight;
                matDd.deffaultSizeWidth = sizeWidth;
                matDd.deffaultSizeHeight = sizeHeight;

                // Other entries whose names contain, or are contained in, the changed name get the
                // same library data and size, but keep their own offset and angle. Example: "Wood"
                // and "Wood2" both change.
                foreach (var item in data)
                {
                    if (item == matDd)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(matDd.subModelMatName) && !string.IsNullOrEmpty(item.subModelMatName))
                    {
                        if (matDd.subModelMatName.Contains(item.subModelMatName) || item.subModelMatName.Contains(matDd.subModelMatName))
                        {
                            item.matLibraryID = matDd.matLibraryID;
                            item.matCategoryID = matDd.matCategoryID;
                            item.DiffuseUrl = matDd.DiffuseUrl;
                            item.RGBColor = matDd.RGBColor;
                            item.sizeWidth = sizeWidth;
                            item.sizeHeight = sizeHeight;
                            item.deffaultSizeWidth = sizeWidth;
                            item.deffaultSizeHeight = sizeHeight;
                        }
                    }
                }

                // Both flags are true, so changeSelectMat removes the cached textures it replaces,
                // starts the download, and closes the loading view when there is nothing to fetch.
                changeSelectMat(curSelectGObj, changeMat.materialName, matdata.RGBColor, matdata.DiffuseUrl,
                    new Vector2(sizeWidth, sizeHeight), new Vector2(sizeWidth, sizeHeight),
                    new Vector2((float)matDd.texOffsetX, (float)matDd.texOffsetY), matDd.TexAngle, true, true);
            }
            else
            {
                // If no record was found for the model, nothing is applied and the loading view
                // opened above is closed here.
                CUserInterface.fnSetLoading("0");
            }
        }
        else
        {
            CUserInterface.fnSetLoading("0");
        }
    }

    private void changeSelectMat(GameObject miniModelGObj, string matName, string rgbStr, string diffuseImage, Vector2 defSize, Vector2 size, Vector2 offset, double angle, bool closeLoadingView, bool donwloadTexture)
    {
        // An empty name returns before anything changes. In that case the loading view is not
        // closed here, even when closeLoadingView is true.
        if (string.IsNullOrEmpty(matName))
        {
            return;
        }

        if (miniModelGObj != null && miniModelGObj.transform.GetChild(0) != null)
        {
            List<Material> mats = new List<Material>();
            GameObject gameTemp = null;
            // The color defaults to white and is parsed from "r,g,b" only when there is no texture
            // URL. Example: "128,64,255" gives 0.502, 0.251, 1. A part that fails to parse becomes
            // 0, and a string with other than three parts keeps white.
            float r = 255f;
            float g = 255f;
            float b = 255f;
            if (!string.IsNullOrEmpty(rgbStr) && string.IsNullOrEmpty(diffuseImage))
            {
                string[] str = rgbStr.Split(',');
                if (str.Length == 3)
                {
                    float.TryParse(str[0], out r);
                    float.TryParse(str[1], out g);
                    float.TryParse(str[2], out b);
                }
            }

            Color color = new Color(r / 255f, g / 255f, b / 255f);
            GameObject itemFaceSide = miniModelGObj.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();

            List<string> downloadKeys = new List<string>();
            for (int i = 0; i < reds.Length; i++)
            {
                Renderer red = reds[i];
                Material[] mats2 = red.materials;
                for (int j = 0; j < mats2.Length; j++)
                {
                    Material mat = mats2[j];

                    // The match is a substring test in either direction, so "Glass" also hits
                    // "Glass2" and "Glass (Instance)", unlike the exact match used for
                    // highlighting.
                    if (mat.name == matName || matName.Contains(mat.name) || mat.name.Contains(matName))
                    {
                        // The last matching renderer's object ends up as the context passed to the
                        // download request.
                        gameTemp = red.gameObject;
                        mat.color = color;

                        if (mat.mainTexture != null)
                        {
                            // The cache key of the texture being replaced is looked up by value in
                            // textureAssetDic and collected once, for clearAllminiDontUsedTex.
                            var cacheKey = ShareMethods.shareMethods.textureAssetDic.FirstOrDefault(q => q.Value == mat.mainTexture).Key;
                            if (!downloadKeys.Contains(cacheKey))
                            {
                                downloadKeys.Add(cacheKey);//删除不必要的贴图缓存
                            }
                        }

                        // The old texture is removed from every match. Until the callback assigns
                        // a new one, the material shows only its color.
                        mat.mainTexture = null;

                        // A material that is currently highlighted keeps its outline but switches
                        // variant by whether a texture is coming. The tint is reset to black and
                        // the width is kept at 0.01.
                        if (mat.shader == Shader.Find("Unlit//ModelOutLine") || mat.shader == Shader.Find("Unlit//ModelOutLineNoTexture"))
                        {
                            if (string.IsNullOrEmpty(diffuseImage))
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLineNoTexture");
                            }
                            else
                            {
                                mat.shader = Shader.Find("Unlit//ModelOutLine");
                            }

                            mat.SetColor("_AddColor", Color.black);
                            if (mat.HasProperty("_OutlineWidth"))
                            {
                                mat.SetFloat("_OutlineWidth", 0.01f);
                            }
                        }

                        setMatSizeAndOffsetAndAngle(mat, defSize, size, offset, angle);
                        mats.Add(mat);
                    }


                }
            }

            // Cached textures are released only when this call will download and at least one
            // material matched.
            if (donwloadTexture && mats.Count > 0)
            {
                // The keys gathered above are passed along with the model to
                // clearAllminiDontUsedTex.
                ShareMethods.shareMethods.clearAllminiDontUsedTex(downloadKeys, miniModelGObj, false);
            }

            // When online, matching materials are queued under the URL. With donwloadTexture false
            // nothing is fetched here and the queue waits for a download started elsewhere, such
            // as the second loop of setMiniModelMatByData.
            if (ZFTools.IsConnectInternet())
            {
                if (!string.IsNullOrEmpty(diffuseImage))
                {
                    if (gameTemp != null)
                    {
                        // When the URL is already queued, the new materials are appended.
                        // Otherwise this call's list object itself becomes the queue for that URL.
                        if (changeMainTexs.ContainsKey(diffuseImage))
                        {
                            changeMainTexs[diffuseImage].AddRange(mats);
                        }
                        else
                        {
                            changeMainTexs.Add(diffuseImage, mats);
                        }

                        if (donwloadTexture)
                        {
                            DownloadManage.downloadManage.downloadTestureAsset2(diffuseImage, 0, null, 0, null, 0, DownLoadTextureCallBacks, gameTemp, null);
                        }
                    }
                    else if (closeLoadingView)
                    {
                        CUserInterface.fnSetLoading("0");
                    }
                }else if (closeLoadingView)
                {
                    CUserInterface.fnSetLoading("0");
                }
            }
            else
            {
                // When offline, a texture URL is used only if ShareMethods.ReturnChoosePath points
                // at an existing file. Otherwise a toast is shown even when closeLoadingView is
                // false, and the loading view is closed only when that flag is set.
                if (!string.IsNullOrEmpty(diffuseImage))
                {
                    //判断本地是否存在     
                    string path = ShareMethods.ReturnChoosePath(diffuseImage, string.Empty);
                    // The local path is only checked for existence; the load itself still goes
                    // through downloadTestureAsset2 and the same callback.
                    if (gameTemp != null && File.Exists(path))
                    {
                        if (changeMainTexs.ContainsKey(diffuseImage))
                        {
                            changeMainTexs[diffuseImage].AddRange(mats);
                        }
                        else
                        {
                            changeMainTexs.Add(diffuseImage, mats);
                        }

                        if (donwloadTexture)
                        {
                            DownloadManage.downloadManage.downloadTestureAsset2(diffuseImage, 0, null, 0, null, 0, DownLoadTextureCallBacks, gameTemp, null);
                        }
                    }
                    else
                    {
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS("本地未找到材质图,请联网后尝试.", 0);
                        if (closeLoadingView)
                        {
                            CUserInterface.fnSetLoading("0");
                        }
                    }
                }
                else if (closeLoadingView)
                {
                    CUserInterface.fnSetLoading("0");
                }
            }
        }
    }

    /// <summary>
    /// True when the record's saved list has an entry with exactly this name. As a side effect, an
    /// empty list is created on the record if it had none.
    /// </summary>
    public bool IsChanged(string matName)
    {
        bool isChanged = false;
        if (this.curSelectGObj != null && this.curSelectGObj.transform.GetChild(0) != null)
        {
            List<RoomProductMiniModelChangeMat> data = null;
            if (productData != null && productData.myType == (int)HintType.dotType.doorType)
            {
                RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
            {
                RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
            {
                RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
            {
                RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }

            if (data != null)
            {
                foreach (var item in data)
                {
                    if (item.subModelMatName == matName)
                    {
                        isChanged = true;
                        break;
                    }
                }
            }
        }
        return isChanged;
    }

    public void RetrunMaterialWidthAndHeight(string matName, out int width, out int height, out double angle, out int defaultWidth, out int defaultHeight)
    {
        // All outputs start at 0 and stay 0 when no model is open, no record is found or no entry
        // matches.
        width = 0;
        height = 0;
        angle = 0;
        defaultWidth = 0;
        defaultHeight = 0;
        // Unlike most methods here, this one checks childCount before calling GetChild(0).
        if (this.curSelectGObj != null && curSelectGObj.transform.childCount > 0 && this.curSelectGObj.transform.GetChild(0) != null)
        {
            List<RoomProductMiniModelChangeMat> data = null;
            if (productData != null && productData.myType == (int)HintType.dotType.doorType)
            {
                RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
            {
                RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
            {
                RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
            {
                RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }

            if (data != null)
            {
                // The loop does not break, so if several entries share the name, the last one
                // supplies the outputs.
                foreach (var item in data)
                {
                    if (item != null && item.subModelMatName == matName)
                    {
                        width = item.sizeWidth;
                        height = item.sizeHeight;
                        angle = item.TexAngle;
                        defaultWidth = item.deffaultSizeWidth;
                        defaultHeight = item.deffaultSizeHeight;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first live entry with exactly this name, or null. The object is the one stored
    /// on the record, so changes the caller makes to it are saved with the record.
    /// </summary>
    public RoomProductMiniModelChangeMat RetrunMaterialCurData(string matName)
    {
        if (this.curSelectGObj != null && curSelectGObj.transform.childCount > 0 && this.curSelectGObj.transform.GetChild(0) != null)
        {
            List<RoomProductMiniModelChangeMat> data = null;
            if (productData != null && productData.myType == (int)HintType.dotType.doorType)
            {
                RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
            {
                RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
            {
                RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
            {
                RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }

            if (data != null)
            {
                foreach (var item in data)
                {
                    if (item != null && item.subModelMatName == matName)
                    {
                        return item;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The material values are set directly here, with size used as the texture scale itself rather
    /// than as a millimetre size.
    /// </summary>
    public void SetMatDataWithName(string matName, double angele, double offsetX, double offsetY, Vector2 size)
    {
        // An empty name would match every material through the substring test below, so it returns
        // first.
        if (string.IsNullOrEmpty(matName))
        {
            return;
        }

        List<Material> mats = new List<Material>();
        // Unlike the highlight walks, this search includes renderers under "GetMeshPar", and it
        // matches names by substring in either direction.
        if (this.curSelectGObj != null && this.curSelectGObj.transform.GetChild(0) != null)
        {
            GameObject itemFaceSide = this.curSelectGObj.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();
            foreach (Renderer red in reds)
            {
                foreach (Material mat in red.materials)
                {
                    if (mat.name == matName || mat.name.Contains(matName) || matName.Contains(mat.name))
                    {
                        mats.Add(mat);
                    }
                }
            }
        }

        // If no material matches, the record is left unchanged.
        if (mats.Count == 0)
        {
            return;
        }


        List<RoomProductMiniModelChangeMat> data = null;
        if (productData != null && productData.myType == (int)HintType.dotType.doorType)
        {
            RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                if (item.miniModelChangeMat == null)
                {
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                }
                data = item.miniModelChangeMat;
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
        {
            RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                if (item.miniModelChangeMat == null)
                {
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                }
                data = item.miniModelChangeMat;
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
        {
            RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                if (item.miniModelChangeMat == null)
                {
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                }
                data = item.miniModelChangeMat;
            }
        }
        else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
        {
            RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
            if (item != null)
            {
                if (item.miniModelChangeMat == null)
                {
                    item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                }
                data = item.miniModelChangeMat;
            }
        }

        if (data != null)
        {
            foreach (var item in data)
            {
                // Only the first matching entry is updated. The first found material's name is
                // used for the exact test, and matName for the substring tests.
                if (item.subModelMatName == mats[0].name || item.subModelMatName.Contains(matName) || matName.Contains(item.subModelMatName))
                {
                    item.TexAngle = angele;
                    item.texOffsetX = offsetX;
                    item.texOffsetY = offsetY;
                    // The stored millimetre size is the default size divided by the scale and
                    // truncated. Example: default 600 by 600 with scale 2 by 1.5 stores 300 by
                    // 400.
                    item.sizeWidth = (int)(item.deffaultSizeWidth / size.x);
                    item.sizeHeight = (int)(item.deffaultSizeHeight / size.y);
                    break;
                }
            }
        }

        foreach (Material mat in mats)
        {
            if (mat.shader == Shader.Find("Unlit//ModelOutLine") || mat.shader == Shader.Find("Unlit//ModelOutLineNoTexture"))
            {
                mat.SetColor("_AddColor", Color.black);
                if (mat.HasProperty("_OutlineWidth"))
                {
                    mat.SetFloat("_OutlineWidth", 0.01f);
                }
            }
            // Degrees are converted to radians for _RotationSpeed. Example: 90 becomes about
            // 1.5708.
            float radian = (float)angele / 180.0f * Mathf.PI;
            mat.SetFloat("_RotationSpeed", radian);
            // The scale is written as given, with no default-to-size division as in
            // setMatSizeAndOffsetAndAngle.
            mat.SetTextureScale("_MainTex", size);
            mat.SetTextureOffset("_MainTex", new Vector2((float)offsetX, (float)offsetY));
        }
    }

    /// <summary>
    /// value is underscore-separated and its first field picks the edit: "0_w_h" sets the
    /// millimetre size, "1_x_y" moves the offset, and "2_deg" sets the angle. The other two
    /// settings come from the saved entry, and the result is applied to the materials and written
    /// back.
    /// </summary>
    public void SetMatSizeAndAngleByMatName(string matName, string value, MaterialLibraryData matdata)
    {
        if (string.IsNullOrEmpty(matName))
        {
            return;
        }

        Material matTemp = null;
        List<Material> mats = new List<Material>();
        if (this.curSelectGObj != null && this.curSelectGObj.transform.GetChild(0) != null)
        {
            GameObject itemFaceSide = this.curSelectGObj.transform.GetChild(0).gameObject;
            Renderer[] reds = itemFaceSide.GetComponentsInChildren<Renderer>();
            foreach (Renderer red in reds)
            {
                foreach (Material mat in red.materials)
                {
                    if (mat.name == matName || mat.name.Contains(matName) || matName.Contains(mat.name))
                    {
                        // matTemp ends as the last matching material, and its name is what the
                        // saved entries are compared against.
                        matTemp = mat;
                        mats.Add(mat);
                    }
                }
            }
        }

        if (mats != null && mats.Count > 0)
        {
            // The numeric fields are read with float.Parse, which throws on text that is not a
            // number in the current culture.
            string[] strArr = value.Split('_');

            Vector2 size = Vector2.zero;
            Vector2 offset = Vector2.zero;
            double angle = 0;
            Vector2 defSize = Vector2.zero;

            List<RoomProductMiniModelChangeMat> data = null;
            if (productData != null && productData.myType == (int)HintType.dotType.doorType)
            {
                RoomWallDoorDto item = ShareMethods.GetDoorDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.windowType)
            {
                RoomWallWindowDto item = ShareMethods.GetWindowDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.holeType)
            {
                RoomWallHoleDto item = ShareMethods.GetHoleDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }
            else if (productData != null && productData.myType == (int)HintType.dotType.include_Prodect)
            {
                RoomProductDto item = ShareMethods.GetProductDataByGUID(this.curSelectGObj.name);
                if (item != null)
                {
                    if (item.miniModelChangeMat == null)
                    {
                        item.miniModelChangeMat = new List<RoomProductMiniModelChangeMat>();
                    }
                    data = item.miniModelChangeMat;
                }
            }

            if (data != null)
            {
                // Recorded before matdata may be replaced by one built from the entry. Only
                // library data passed in by the caller may change the stored default size.
                bool hasLibraryData = matdata != null;
                RoomProductMiniModelChangeMat curMatdata = null;
                foreach (var item in data)
                {
                    // The first entry whose name matches matTemp's name, exactly or by substring
                    // either way, becomes the entry being edited.
                    if (item.subModelMatName == matTemp.name || item.subModelMatName.Contains(matTemp.name) || matTemp.name.Contains(item.subModelMatName))
                    {
                        if (matdata == null)
                        {
                            matdata = new MaterialLibraryData();

                            matdata.CategoryID = item.matCategoryID;
                            matdata.ID = item.matLibraryID;
                            matdata.RGBColor = item.RGBColor;
                            matdata.DiffuseUrl = item.DiffuseUrl;
                            matdata.ID = item.matLibraryID;
                        }
                        curMatdata = item;
                        break;
                    }
                }

                if (curMatdata != null)
                {
                    int width = 0;
                    int height = 0;
                    ShareMethods.shareMethods.getTextureWidthAndHeightToMillimeter(null, matdata.DiffuseWidth, matdata.DiffuseHeight, matdata.DiffuseHeight, out width, out height);

                    // defSize keeps the old default before it is replaced by the size recomputed
                    // from passed-in library data. The scale in this call is therefore measured
                    // against the previous default.
                    defSize = new Vector2(curMatdata.deffaultSizeWidth, curMatdata.deffaultSizeHeight);
                    // With new library data the default size becomes the texture's millimetre
                    // size. The scale of this call still uses the previous default, kept in
                    // defSize.
                    if (hasLibraryData)
                    {
                        curMatdata.deffaultSizeWidth = width;
                        curMatdata.deffaultSizeHeight = height;
                    }
                }

                // Example: "0_300_400" on an entry with a 600 by 600 default gives a scale of 2 by
                // 1.5. Any unknown first field leaves size, offset and angle at zero, which makes
                // the scale 1 by 1.
                switch (strArr[0])
                {
                    case "0"://修改比例
                        size = new Vector2(float.Parse(strArr[1]), float.Parse(strArr[2]));
                        offset = new Vector2((float)curMatdata.texOffsetX, (float)curMatdata.texOffsetY);
                        angle = curMatdata.TexAngle;
                        break;
                    case "1":
                        Vector2 temp = new Vector2(float.Parse(strArr[1]), float.Parse(strArr[2]));
                        // On iOS and Windows the pair is taken as the new absolute offset. On
                        // other devices it is added to the stored offset, for example 0.2 plus 0.1
                        // gives 0.3.
                        if (ShareMethods.curDeviceType == MyDeviceType.iOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
                            offset = temp;
                        }
                        else
                        {
                            offset = new Vector2((float)curMatdata.texOffsetX + temp.x, (float)curMatdata.texOffsetY + temp.y);
                        }
                        size = new Vector2(curMatdata.sizeWidth, curMatdata.sizeHeight);
                        angle = curMatdata.TexAngle;
                        break;
                    case "2":
                        // For example, "2_45" sets the angle to 45 degrees. Size and offset are
                        // kept from the entry.
                        angle = float.Parse(strArr[1]);
                        size = new Vector2(curMatdata.sizeWidth, curMatdata.sizeHeight);
                        offset = new Vector2((float)curMatdata.texOffsetX, (float)curMatdata.texOffsetY);
                        break;
                }

                // Every matching material gets the same values, including materials on other
                // renderers whose names only partly match.
                foreach (Material mat in mats)
                {
                    setMatSizeAndOffsetAndAngle(mat, defSize, size, offset, angle);
                }

                // Writes the result back to the first matching entry. The size is truncated to
                // whole millimetres, and the entry takes the library fields passed in, or its own
                // values otherwise.
                foreach (var item in data)
                {
                    if (item.subModelMatName == matTemp.name || item.subModelMatName.Contains(matTemp.name) || matTemp.name.Contains(item.subModelMatName))
                    {
                        if (matdata != null)
                        {
                            item.matLibraryID = matdata.ID;
                            item.matCategoryID = matdata.CategoryID;
                            item.DiffuseUrl = matdata.DiffuseUrl;
                            item.RGBColor = matdata.RGBColor;
                            item.TexAngle = angle;
                            item.texOffsetX = offset.x;
                            item.texOffsetY = offset.y;
                            item.sizeWidth = (int)size.x;
                            item.sizeHeight = (int)size.y;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The outline tint is reset before the UV values are set, so a material edited while selected
    /// shows its new texture without the highlight color.
    /// </summary>
    private void setMatSizeAndOffsetAndAngle(Material mat, Vector2 defSize, Vector2 size, Vector2 offset, double angle)
    {
        if (mat.shader == Shader.Find("Unlit//ModelOutLine") || mat.shader == Shader.Find("Unlit//ModelOutLineNoTexture"))
        {
            mat.SetColor("_AddColor", Color.black);
            if (mat.HasProperty("_OutlineWidth"))
            {
                mat.SetFloat("_OutlineWidth", 0.01f);
            }
        }
        // The angle is converted from degrees to radians for _RotationSpeed. Example: 180 becomes
        // about 3.1416.
        float radian = (float)angle / 180.0f * Mathf.PI;
        mat.SetFloat("_RotationSpeed", radian);
        Vector2 scale = new Vector2(1, 1);
        // The scale is default size divided by current size on each axis. Example: 600 by 600 over
        // 300 by 400 gives 2 by 1.5, so the texture repeats twice across and 1.5 times down. A
        // zero vector on either side keeps the scale at 1 by 1.
        if (defSize != Vector2.zero && size != Vector2.zero)
        {
            scale = new Vector2(defSize.x / size.x, defSize.y / size.y);
        }
        mat.SetTextureScale("_MainTex", scale);
        // The offset is written unchanged in texture units, with no conversion from millimetres.
        mat.SetTextureOffset("_MainTex", offset);
    }
    #endregion

    /// <summary>
    /// Runs when a texture request finishes. It assigns the texture to every material queued under
    /// the URL and leaves the queue in place, so a later download of the same URL assigns again.
    /// </summary>
    private void DownLoadTextureCallBacks(Texture2D texture, GameObject obj, Products proLocal, string downloadURL)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadMainTextureCallBacks start  ", false);

        if (this.changeMainTexs.ContainsKey(downloadURL))
        {
            foreach (Material mat in this.changeMainTexs[downloadURL])
            {
                // A null texture leaves the queued materials without a main texture, so they keep
                // showing only their color.
                if (texture != null)
                {
                    mat.mainTexture = texture;
                }
            }
        }

        // The failure toast and the loading view close happen only while
        // EditSculptureFurredCeiling reports material editing. Downloads started outside the
        // editor, such as by setMiniModelMatByData, close nothing.
        if (EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
        {
            if (texture == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("材质贴图下载失败,请点击重试", 0);
            }
            CUserInterface.fnSetLoading("0");
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadMainTextureCallBacks end", false);
    }
}
