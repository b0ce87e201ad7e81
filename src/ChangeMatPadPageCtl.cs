/*
 * Loads a paged list of materials from the server and turns them into tiles under ParentTrans, for
 * a category, a list type such as favourites or used, or a search term. SetPageState destroys the
 * old tiles and sets PageIndex to 1; the PageIndex setter sends the request, and ScrollRefresh
 * raises it as the content scrolls so that each later page is appended. MaterialsCallBack updates
 * PageCount and builds tiles, and each tile's click applies its material to the selected part.
 * Thumbnails already cached on disk appear at once. The rest go into waitLoading, and a coroutine
 * downloads them one by one, writes them to the cache path and fills the tile images.
 * CloseResetPageCtl empties the queue, stops the coroutine and destroys the tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
public class ChangeMatPadPageCtl : MonoBehaviour
{
    public GameObject ChangeMatPrefab;
    public Transform ParentTrans;
    public Transform ContentTrans;
    public ScrollRect scroll;
    public Image dragImage;
  
    //分页
    [HideInInspector]
    public int PageCount;
    [HideInInspector]
    public int categoryID;
    [HideInInspector]
    public int PageNum;
    [HideInInspector]
    public int Type;
    [HideInInspector]
    public string SearchChar;

    public bool isClear;

    /// <summary>
    /// Pages are numbered from 1.
    /// </summary>
    private int pageindex = 1;
    /// <summary>
    /// Thumbnails still to download. Each entry holds "url", "image" (the tile's Image to fill) and
    /// "name" (the material ID, used as the cache folder). The coroutine takes entries from the
    /// front.
    /// </summary>
    private List<Dictionary<string, object>> waitLoading = new List<Dictionary<string, object>>();

    /// <summary>
    /// Any assignment, even of the same value, sends a request, so assigning PageIndex is how pages
    /// get loaded.
    /// </summary>
    public int PageIndex
    {
        get
        {
            return pageindex;
        }
        set
        {
            pageindex = value;
            LoadMaterails();
        }
    }

    #region 滑动到底部事件
    //滑动
    public void ScrollRefresh()
    {
        // The next page is requested once the content's local y passes 880 times (pageindex - 1).
        // For example, at pageindex 1 the threshold is 0, so any positive offset loads page 2 if
        // PageCount is at least 2. At pageindex 3 the threshold is 1760.
        if (ContentTrans.localPosition.y > 880 * (pageindex - 1))
        {
            if (pageindex < PageCount)
            {
                isClear = false;
                PageIndex++;
            }
        }
    }
    #endregion

    #region 页面配置
    /// <summary>
    /// id is the category, num the page size and type the list kind; the panel passes 6, 7 or 0.
    /// searchchar is the search term, or empty.
    /// </summary>
    public void SetPageState(int id, int num, int type, string searchchar)
    {
        DestroyTransPrefab();
        gameObject.SetActive(true);
        categoryID = id;
        PageNum = num;
        Type = type;
        SearchChar = searchchar;
        //初始化
        PageCount = 1;
        isClear = true;
        PageIndex = 1; //加载材质
    }
    #endregion

    #region 加载材质
    private void LoadMaterails()
    {
        // When there is no connection, nothing is requested, the list stays empty and no message
        // is shown.
        if (ZFTools.IsConnectInternet())
        {
            MobileController.Instance.personGetMaterials(categoryID, PageIndex, PageNum,Type, SearchChar, MaterialsCallBack);
        }
    }
    #endregion

    #region 删除旧产品
    public void  DestroyTransPrefab()
    {
        if (ParentTrans.childCount >= 1)
        {
            // Children are destroyed from the last index down, so removing one does not shift the
            // indices still to visit. DestroyImmediate removes them at once instead of at the end
            // of the frame.
            for  (int i = ParentTrans.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(ParentTrans.GetChild(i).gameObject);
            }
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    #endregion

    #region 加载材质回调
    private void MaterialsCallBack(bool state, MaterialsReponseResultData data)
    {
        // The response can arrive after this object has been destroyed or hidden. Unity's
        // overloaded == makes a destroyed component compare equal to null, so such late results
        // are dropped.
        if (this  == null || this .gameObject == null ||!gameObject.activeSelf)
        {
            return;
        }
        if (data != null)
        {
            if(EditSculptureFurredCeiling.Instance != null)
            {
                // Responses are used only while the scene editor is in mini-model material edit
                // mode; in any other state they are ignored without a message.
                if (EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
                {
                    if (state && data.IsOperationSuccess)
                    {
                        if (data.Result.Materials != null && data.Result.Materials.Count > 0)
                        {
                            // The float division keeps the remainder from being lost. For example,
                            // RecordCount 45 with PageNum 20 gives 2.25, which rounds up to 3
                            // pages.
                            PageCount = Mathf.CeilToInt(data.Result.RecordCount / (float)PageNum);
                            // The tiles are appended to the ones already there, so the pages pile
                            // up in one scrolling list.
                            CreateMaterials(data.Result.Materials);
                        }
                        else
                        {
                            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("暂无材质");
                        }
                    }
                    else
                    {
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage);
                    }
                }
            }
        }
    }

    #endregion

    #region 创建分类材质
    private void CreateMaterials(List<MaterialLibraryData> jsonData)
    {
        if (this == null || this.gameObject == null || !gameObject.activeSelf)
        {
            return;
        }
        if (jsonData.Count <= 0)
        {
            return;
        }
        foreach (MaterialLibraryData matData in jsonData)
        {
            GameObject obj = Instantiate(ChangeMatPrefab, ParentTrans);
            ChangeMatPadItem matitem = obj.GetComponent<ChangeMatPadItem>();
            matitem.DragImage = dragImage;
            matitem.ScrollRect = scroll;
            matitem.NameText.text = matData.Name;
            matitem.ID = matData.ID;
            // Each tile's lambda captures its own matData and matitem. With a part selected, the
            // click changes its material, refreshes MiniMatNodePanel with this tile's texture, and
            // records the material under type 7, the type the used list is loaded with. A failed
            // record shows a toast with the server's error.
            matitem.ClickBtn.onClick.AddListener(() =>
            {
                if (HouseUIManger.Instance.MiniMatNodePanel.CurSelectMat != null)
                {
                    ShareMethods.shareMethods.miniModelChangMaterial.changeMiniModelMaterial(matData, HouseUIManger.Instance.MiniMatNodePanel.CurSelectMat);
                    HouseUIManger.Instance.MiniMatNodePanel.ChangeMatRefresh(matData, matitem.Image.sprite.texture);
                    MobileController.Instance.personAddFavorite(ZFTools.GetCustomerID(), 7, matitem.ID, (bool n, defaultData data) =>
                    {
                        if (n && data.IsOperationSuccess)
                        {
                        }
                        else
                        {
                            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(string.Format("添加到已使用失败，请检查网络状况{0}", data.ErrorMessage));
                        }
                    });
                }
                else
                {
                    //用户提示
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请先选择替换部分，或将材质拖拽至替换位置");
                }
            });

            //分别加载不同的材质缩略图和logo
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["url"] = matData.DisplayImageUrl;
            dic["image"] = matitem.Image;
            // The material ID is the folder name for the cached thumbnail, both here and in the
            // coroutine.
            dic["name"] = matData.ID;
            bool matLoadImage = false;
            string fileName = Path.GetFileName(matData.DisplayImageUrl);
            // The cache path is the platform's materials folder, then the material ID, then the
            // file name from the thumbnail URL.
            string path = materialsPath(matData.ID.ToString(), fileName);
            //查询本地是否保存过
            Sprite matSprite = DisplaySprite(path);
            // A thumbnail found in the cache is shown at once at 126 by 126 and is not queued for
            // download.
            if (matSprite != null)
            {
                matitem.Image.sprite = matSprite;
                (matitem.Image).rectTransform.sizeDelta = new Vector2(126, 126);
                matLoadImage = true;
            }
            if (!matLoadImage)
            {
                waitLoading.Add(dic);
            }

            //LOGO
            string logopath = ZFTools.GeneralPath +"/Logos/"+ matData.CompanyID + "/" + matData.CompanyID + ".png";
            if (ZFTools.isExit(logopath))
            {
                matitem.LogoImage.gameObject.SetActive(true);
                matitem.LogoImage.sprite = ZFTools.DisplaySprite(logopath);
                int logoWidth = matitem.LogoImage.sprite.texture.width;
                int logoHeight = matitem.LogoImage.sprite.texture.height;
                float maxLogoWidth = 55;
                float maxLogoHeight = 15;
                // The logo is scaled to fit a 55 by 15 box while keeping its aspect ratio. A
                // 200x100 logo at full width would be 27.5 high, so the height is capped instead
                // and it becomes 30x15. A 200x40 logo is 11 high at full width, so it becomes
                // 55x11.
                if (maxLogoWidth / logoWidth * logoHeight > maxLogoHeight)
                {
                    matitem.LogoImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(maxLogoHeight / logoHeight * logoWidth, maxLogoHeight);
                }
                else
                {
                    matitem.LogoImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(maxLogoWidth, maxLogoWidth / logoWidth * logoHeight);
                }
            }
            else
            {
                matitem.LogoImage.gameObject.SetActive(false);
            }
        }
        if (gameObject.activeSelf)
        {
            // The coroutine is restarted by name so only one loader runs. Entries from earlier
            // pages that are still queued are picked up by the new run.
            StopCoroutine("ChangeMatPanellLoadImage");
            StartCoroutine("ChangeMatPanellLoadImage");
        }
    }

    IEnumerator ChangeMatPanellLoadImage()
    {
        if (this == null || this.gameObject == null ||!enabled)
        {
            yield return null;
            yield break;
        }
        while (waitLoading.Count > 0)
        {
            var dic = waitLoading[0];
            string url = dic["url"].ToString();
            Image image = dic["image"] as Image;
            string name = dic["name"].ToString();
            // The yield waits until the download finishes or fails.
            WWW www = new WWW(url);
            yield return www;
            // The entry is removed after each attempt. A failed download, or a tile that no
            // longer exists, is dropped from the queue so the entries behind it still load.
            if (www.isDone && string.IsNullOrEmpty(www.error) && image != null)
            {
                string fileName = Path.GetFileName(url);
                string path = materialsPath(name, fileName);
                // The downloaded bytes are written to the cache path, so DisplaySprite finds this
                // thumbnail the next time the list is built.
                ShareMethods.CreateAssetsFile(path, www.bytes, www.bytes.Length);
                Texture2D tex2d = www.texture;
                Sprite tte2dsprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));
                image.sprite = tte2dsprite;
                image.rectTransform.sizeDelta = new Vector2(126, 126);

                //如果还再走，就说明ui实例化滞后了    
                if (waitLoading.Count > 0)
                {
                    waitLoading.RemoveAt(0);
                }
            }
            else
            {
                waitLoading.Remove(dic);
            }
            // Unused assets are released after every entry, whether it succeeded or failed.
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion

    #region 关闭情理 重置
    public void CloseResetPageCtl()
    {
        isClear = false;
        // The queue is cleared before the coroutine is stopped and the tiles are destroyed, so no
        // pending entry points at a tile that is gone.
        waitLoading.Clear();
        StopCoroutine("ChangeMatPanellLoadImage");
        DestroyTransPrefab();
    }
    #endregion

    #region 储存路径
    /// <summary>
    /// The editors use an AssetBundles folder next to the project's Assets folder. The iOS and
    /// desktop players use persistentDataPath, under "APP" on iOS and "App" on desktop. Android
    /// uses CSencesController.strAndroidPath. Any other platform gets null. The Windows editor path
    /// has all slashes turned into backslashes. The two if-chains are independent, so an editor
    /// path is kept because no player case matches. Every result is written to the diagnosis log.
    /// </summary>
    string materialsPath(string idStr, string fileName)
    {
        string path = null;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            path = Application.dataPath.Replace("Assets", "AssetBundles") + "/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = Application.dataPath.Replace("Assets", string.Empty) + "AssetBundles\\Materials\\" + idStr + "\\" + fileName;
            path = path.Replace("/", "\\");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/APP/Others/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            path = CSencesController.strAndroidPath + "Others/Materials/" + idStr + "/" + fileName;
        }
        else if (Application.platform ==  RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = Application.persistentDataPath + "/App/Others/Materials/" + idStr + "/" + fileName;
        }
         
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("materialsPath 22 path=" + path);
        return path;
    }
    #endregion

    /// <summary>
    /// Returns null when the file is missing. Otherwise it returns a sprite covering the whole
    /// texture with a centred pivot.
    /// </summary>
    Sprite DisplaySprite(string url)
    {
        Sprite tte2dsprite = null;
        Texture2D tex2d = ReadTexture(url);
        if (tex2d != null)
        {   //纹理转成精灵对象
            tte2dsprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            return null;
        }
        return tte2dsprite;
    }

    Texture2D ReadTexture(string url)
    {
        if (!System.IO.File.Exists(url))
        {
            return null;
        }

        // The whole file is read into memory before decoding.
        FileStream LuaFile = new FileStream(url, FileMode.Open);
        LuaFile.Seek(0, SeekOrigin.Begin);
        byte[] buffer = new byte[LuaFile.Length];
        LuaFile.Read(buffer, 0, buffer.Length);
        LuaFile.Close();
        LuaFile.Dispose();
        LuaFile = null;

        // The 2x2 size is a placeholder; LoadImage replaces it with the decoded image's real size.
        Texture2D tex2d = new Texture2D(2, 2);
        bool result = tex2d.LoadImage(buffer);
        tex2d.Apply();
        return tex2d;
    }
}
