/*
 * A panel for changing materials on the selected mini model. Four toggles switch between category
 * browsing, favourites, used materials and search, and each list is shown by its own
 * ChangeMatPadPageCtl. Initialize attaches every listener and must run before the panel is used.
 * Open reads the selected product's ID, company and CanSell value before showing the panel.
 * Cancel, complete and reset act on ShareMethods.miniModelChangMaterial. Leaving through
 * EndMiniMaterialsChange saves the edit, and Close turns the toggles off, resets all four
 * controllers and hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class ChangeMatPadPanel : MonoBehaviour
{
    public Button CancelBtn;                     //退出按钮

    public Toggle MatsTog;                       //材质
    public Image MatsTogImage;
    public Text MatTogText;
    public Toggle FavTog;                        //收藏
    public Image FavTogImage;
    public Text FavText;
    public Toggle MineTog;                       //已使用
    public Image MineTogImage;
    public Text MineText;
    public Toggle SearchTog;                     //搜索
    public Image SearchTogImage;
    public Text SearchText;

    public GameObject MatsCatePanel;             //分类panel
    public ChangeMatPadPageCtl MatsCtl;            //分类panel controll

    public GameObject MatsPanel;                 //材质panel
    public Button MatsCancelBtn;                 //退出
    public Text MatsTitleText;

    public Transform MatCateContentTrans;
    public Transform MatsContentTrans;           //搜索结果面板
    public GameObject CatePrefabs;               //配件面板分类title

    public GameObject FavPanel;                  //收藏
    public Transform FavContentTrans;
    public ChangeMatPadPageCtl FavCtl;             //分类panel controll

    public GameObject MinePanel;                 //已使用
    public Transform MineContentTrans;
    public ChangeMatPadPageCtl MineCtl;            //分类panel controll

    public GameObject SearchPanel;              //搜索panel
    public Transform SearchContentTrans;
    public InputField SearchInput;
    public Button SearchCloseBtn;
    public ChangeMatPadPageCtl SearchCtl;          //分类panel controll
    /// <summary>
    /// Holds the last submitted search term so that submitting the same text again does not search
    /// a second time.
    /// </summary>
    public string SearchString;                   //搜索词

    public Button completeBtn;              //完成按钮
    public Button ResetBtn;                  //还原按钮


    /// <summary>
    /// Text colour for a toggle that is not selected; see SwitchMainTog.
    /// </summary>
    private Color TextBlack = new Color(131f / 255f, 131f / 255f, 131f / 255f);
    private Color CateBlack = new Color(151f / 255f, 151f / 255f, 151f / 255f);

    [HideInInspector]
    public long? productID;
    [HideInInspector]
    public int CompanyID;                         //产品厂商ID
    /// <summary>
    /// Parsed again from the stored login JSON on every read. Returns null when nothing is stored.
    /// </summary>
    public MutilDeviceLoginReponseResultData D3UserData
    {
        get
        {
            string jsonStr = ZFTools.GetLoginD3UserDataJsonStr();
            if (string.IsNullOrEmpty(jsonStr))
                return null;
            return LitJson.JsonMapper.ToObject<MutilDeviceLoginReponseResultData>(jsonStr);
        }
    }

    bool CanSell;               //厂商是否可以添加品牌
 
    /// <summary>
    /// True only when a user is logged in, that user's company matches the product's CompanyID, and
    /// the product's CanSell is set. Each read can parse the login JSON twice.
    /// </summary>
    public bool LoadProductOrMaterails
    {
        get
        {
            bool state = false;
            if (D3UserData == null)
            {
                return state;
            }
                
            if (D3UserData.CompanyID == CompanyID && CanSell)
                state = true;
            return state;
        }
    }

   

    static UnityAction aft;
    //初始化
    public void Initialize()
    {
        // When the mini model has changes, the user is asked whether to save them. The answer goes
        // to closeMiniModelChangeMat, and the session ends after either answer.
        CancelBtn.onClick.AddListener(() =>
        {
            //需要保存替换
            if(ShareMethods.shareMethods.miniModelChangMaterial.getMiniModelIsModified())
            {
                //是否退出替换
                GlobalAlterPanel.Instance.Open("是否保存修改", "取消", "确定", string.Empty, (n) =>
                {
                    ShareMethods.shareMethods.miniModelChangMaterial.closeMiniModelChangeMat(n);
                    EndMiniMaterialsChange();
                });
            }
            else
            {
                EndMiniMaterialsChange();
            }

        });
        #region 材质
        // Turning the toggle on slides the materials list away, shows the category list and
        // fetches categories again each time. Turning it off slides both lists closed.
        MatsTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(MatsTogImage, MatTogText, n);
            if (n)
            {
                MatsPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                MatsCatePanel.SetActive(true);
                GetCategory();
            }
            else
            {
                MatsPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                MatsCatePanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
            }
        });
        // Goes back from a category's materials to the category list.
        MatsCancelBtn.onClick.AddListener(() =>
        {
            MatsPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
            MatsCatePanel.SetActive(true);
        });
        #endregion

        #region 收藏
        FavTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(FavTogImage, FavText, n);
            if (n)
            {
                // Favourites are loaded as list type 6 and used materials as type 7, 20 per page.
                // Type 7 is also the type a tile's click records, so applied materials appear in
                // the used list.
                FavCtl.SetPageState(0, 20, 6, string.Empty);
            }
            else
            {
                FavPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
            }
        });
        #endregion

        #region 已使用
        MineTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(MineTogImage, MineText, n);
            if (n)
            {
                MineCtl.SetPageState(0, 20, 7, string.Empty);
            }
            else
            {
                MinePanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
            }
        });
        #endregion

        #region 搜索

        SearchTog.onValueChanged.AddListener((n) =>
        {
            SwitchMainTog(SearchTogImage, SearchText, n);
            if (n)
            {
                SearchPanel.SetActive(true);
            }
            else
            {
                SearchPanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
            }
        });
        //键盘结束输入事件
        SearchInput.onEndEdit.AddListener((a) =>
        {
            //信息不为空
            if (!string.IsNullOrEmpty(SearchInput.text))
            {
                // 不同 搜索
                if (SearchString != SearchInput.text)
                {
                    SearchString = SearchInput.text;
                    SearchCtl.SetPageState(0, 20, 0, SearchInput.text);
                    SearchCloseBtn.gameObject.SetActive(true);
                }

            }
            else
            {
                SearchString = null;
                SearchCtl.CloseResetPageCtl();
                SearchCloseBtn.gameObject.SetActive(false);
            }
        });
        //搜索关闭按钮
        SearchCloseBtn.onClick.AddListener(() =>
        {
            SearchString = null;
            //清空input
            SearchInput.text = null;
            SearchCtl.CloseResetPageCtl();
            SearchCloseBtn.gameObject.SetActive(false);

        });
        #endregion


        #region 还原完成按钮
        completeBtn.onClick.AddListener(()=>
        {
            EndMiniMaterialsChange();
        });
        // Restores the default materials, then opens the change session again for the current
        // product. The returned data is stored on MiniMatNodePanel so it shows the restored state.
        ResetBtn.onClick.AddListener(()=>
        {
            ShareMethods.shareMethods.miniModelChangMaterial.restoreDefault();
            HouseUIManger.Instance.MiniMatNodePanel.MiniMaterialData = ShareMethods.shareMethods.miniModelChangMaterial.openMiniModelChangeMat(CHouse3D.cHouse3D.currentChooseProduct);
        });

        #endregion



    }

    /// <summary>
    /// A selected toggle shows white icon and text. An unselected one shows a brand-green icon and
    /// grey text.
    /// </summary>
    private void SwitchMainTog(Image image, Text text, bool n)
    {
        image.color = n ? Color.white : ShareMethods.shareMethods.BrandGreen;
        text.color = n ? Color.white : TextBlack;
    }

    #region 初始化部分信息，公司ID与物体ID
    /// <summary>
    /// Fills productID, CompanyID and CanSell from the selected product. If nothing is found
    /// productID stays null, CompanyID 0 and CanSell false.
    /// </summary>
    public void ProductData()
    {
        Dictionary<int, Products> productValue;

        Products products = null;
        productID = null;
        CompanyID = 0;
        CanSell = false;
        //产品物体对应的guid
        RoomProductDto roomProduct = ShareMethods.GetProductDataByGUID(CHouse3D.cHouse3D.currentChooseProduct.name);
        if (roomProduct != null)
        {
            CSencesController.Instance.GetProductInfoByProducts(roomProduct.productID, out productValue);
            // The result is keyed by the integer product ID. int.Parse and long.Parse throw on
            // text that is not numeric.
            if (productValue.Count > 0)
            {
                //当前步 初始化的值
                products = productValue[int.Parse(roomProduct.productID)];
                productID = long.Parse(products.ID);
                CompanyID = products.ProductCompanyID;
                CanSell = products.CanSell;
            }
        }
    }
    #endregion

    public void Open()
    {
        // Product data is read before the panel is shown, so productID and CompanyID are ready
        // when a toggle fetches categories.
        ProductData();
        gameObject.SetActive(true);
    }
    public void unSelect()
    {
    }

    #region 材质分类

    private void GetCategory()
    {
        // An iPad without a connection builds buttons from local category data. If that data is
        // null or empty, the buttons already there are kept. Every other case asks the server,
        // including other devices that are offline.
        if (ShareMethods.curDeviceType == MyDeviceType.iPad && !ZFTools.IsConnectInternet())
        {
            List<MaterialCategoriesData> categories =CSencesController.Instance.getMaterialCategoriesData();
            if (categories != null && categories.Count > 0)
            {
                CreateCaterogyBtnList(categories);
            }
        }
        else
        {
            MobileController.Instance.personGetMaterialCategories(productID, MaterialCategorysCallBack, true);
        }
    }

    //加载材质分类  回调
    private void MaterialCategorysCallBack(bool state, MaterialCategoryReponseResultData data)
    {
        // A failure shows the server's error message; data is read on both paths.
        if (state && data.IsOperationSuccess)
        {
            CreateCaterogyBtnList(data.Result);
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(data.ErrorMessage);
        }
    }
  

    private void CreateCaterogyBtnList(List<MaterialCategoriesData> cateroys)
    {
        // The category buttons are rebuilt from scratch on each load.
        DestroyTransPrefab(MatCateContentTrans);
        foreach (MaterialCategoriesData _cate in cateroys)
        {
            GameObject _catebtn = Instantiate(CatePrefabs, MatCateContentTrans);
            Text text = _catebtn.GetComponentInChildren<Text>();
            text.text = _cate.Name;
            // A category button slides the category list away, sets the title and loads page 1 of
            // that category, 20 per page.
            _catebtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                MatsCatePanel.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
                MatsTitleText.text = _cate.Name;
                MatsCtl.SetPageState(_cate.ID, 20, 0, string.Empty);
            });
        }
    }
    #endregion



    /// <summary>
    /// Saves the current edit, resets the lighting and notifies the interface before the panel
    /// closes.
    /// </summary>
    private void EndMiniMaterialsChange()
    {
        EditSculptureFurredCeiling.Instance.saveCurClickEdit();
        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
        CUserInterface.fnMiniModelMaterialComplete();
        Close();
    }
    #region 关闭整个界面清空数据
    public void Close()
    {
        // Switching the toggles off first runs the off-listeners of any that were on, which slide
        // their panels closed and restyle them. After that the controllers are reset.
        MatsTog.isOn = false;
        FavTog.isOn = false;
        MineTog.isOn = false;
        SearchTog.isOn = false;
        MatsCtl.CloseResetPageCtl();
        FavCtl.CloseResetPageCtl();
        MineCtl.CloseResetPageCtl();
        SearchCtl.CloseResetPageCtl();
        SearchInput.text = null;
        SearchString = null;
        SearchCloseBtn.gameObject.SetActive(false);
        gameObject.SetActive(false);
        DestroyTransPrefab(MatCateContentTrans);
        Resources.UnloadUnusedAssets();
        GC.Collect();
        

        // The material node panel is closed too, if it exists and is showing.
        if (HouseUIManger.Instance != null && HouseUIManger.Instance.MiniMatNodePanel != null && HouseUIManger.Instance.MiniMatNodePanel.gameObject.activeSelf) HouseUIManger.Instance.MiniMatNodePanel.Close();
    }
    #endregion

    #region 删除旧产品
    /// <summary>
    /// Children are destroyed from the last index down, so removal does not shift the indices still
    /// to visit. Unlike the page controller's version, no assets are unloaded here.
    /// </summary>
    public void DestroyTransPrefab(Transform trans)
    {
        if (trans.childCount >= 1)
        {
            for (int i = trans.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(trans.GetChild(i).gameObject);
            }
        }
    }
    #endregion
}
