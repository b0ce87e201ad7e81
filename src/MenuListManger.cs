/*
 * Drives a product menu panel built on UIBase. Init fills previousParent with five instantiated
 * buttons whose mask and Text children start hidden. LoadProduct turns the current material, style
 * and extra filters into a product query. It sends the query through
 * PCController.pcController.personGetProducts with LoadProductBack as the callback and shows a
 * loading panel. The RequestData overloads all end in the seven-argument version, which fills in
 * fixed paging, price and sort settings. LoadScene deletes the temporary file at pcTemporaryPath
 * and closes the loading panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Events;

/// <summary>
///  菜单管理类;
/// </summary>
public class MenuListManger : UIBase
{
    /// <summary>
    /// 第二级菜单
    /// </summary>
    public GameObject twoMenuPanel;

    /// <summary>
    ///  第三级菜单;
    /// </summary>
    public GameObject threeMenuPanel;

    /// <summary>
    /// 预览界面;
    /// </summary>
    public GameObject displayPanel;

    //---------------Btn--------------------------;
    /// <summary>
    /// 用于存储按钮的父类;存储第一列菜单的父节点;
    /// </summary>
    public Transform previousParent;

    /// <summary>
    ///  存储次列菜单的父节点;
    /// </summary>
    public Transform twoMenuParent;

    /// <summary>
    /// 存储第三列菜单的父节点;
    /// </summary>
    public Transform threeMenuParent;

    /// <summary>
    ///  存储第一列预制体的父节点;
    /// </summary>
    public Transform productParent;

    /// <summary>
    /// The chosen first-level menu; an unfiltered LoadProduct reads its data.ID, so it has to be
    /// set before such a call.
    /// </summary>
    LeftMenuCtor curLeftMenuLevel1;

    LeftMenuCtor curLeftMenuLevel2;

    LeftMenuCtor currentLeftMenu;

    LeftMenuCtor tempMenuCtor;

    /// <summary>
    /// 筛选panel;
    /// </summary>
    public GameObject filterPanel;

    /// <summary>
    /// 确认Btn;
    /// </summary>
    public Button filterSureBtn;

    /// <summary>
    ///  清空筛选按钮
    /// </summary>
    public Button filterResetBtn;

    /// <summary>
    /// 分类名称;
    /// </summary>
    public Text filterTitleText;

    /// <summary>
    /// 页数panel;
    /// </summary>
    public GameObject pageNumPanel;

    /// <summary>
    ///  跳转目录panel;
    /// </summary>
    public GameObject jumpMenuPanel;

    /// <summary>
    /// 确认跳转目录
    /// </summary>
    public Button sureJumpBtn;

    /// <summary>
    /// 目录输入框;
    /// </summary>
    public InputField sureJumpInput;

    /// <summary>
    ///  下一页Btn;
    /// </summary>
    public Button nextBtn;

    /// <summary>
    /// 上一页Btn;
    /// </summary>
    public Button previousBtn;

    /// <summary>
    ///  页数目录显示;
    /// </summary>
    public Text pageNumText;

    /// <summary>
    /// 搜索panel;
    /// </summary>
    public GameObject searchPanel;

    /// <summary>
    /// 搜索button;
    /// </summary>
    public Button searchBtn;

    /// <summary>
    ///  搜索输入框;
    /// </summary>
    public InputField searchInput;

    public Button backBtn;

    public Text reocrText;

    /// <summary>
    /// Material filter sent with product queries; empty means no filter, and LoadProduct turns "全部"
    /// into empty as well.
    /// </summary>
    private string filterMaterail = string.Empty;

    private string filterStyle = string.Empty;

    /// <summary>
    /// Extra-attribute filters; LoadProduct replaces the list with null when the first value of its
    /// first entry is "全部", so later calls treat extras as unset.
    /// </summary>
    private List<ExtraValue> filterExtra = new List<ExtraValue>();

    //第一类菜单的prefab路径;
    private const string previouseMenuMixPrefab = "";

    //第一类菜单的prefab路径;
    private const string previousMenuTextPrefab = "";

    //次级菜单的prefab路径;
    private const string subMenuPrefab = "";

    //三级菜单的prefab路径
    private const string threeMenuPrefab = "";
    private const string filterContentPanelPrefab = "";

    private const string filterContentPrefab = "";


    //二级菜单预制体
    private const string displayPrefab = "";

    /// <summary>
    /// 从服务器获取数据得到的信息;
    /// </summary>
    private List<ClientMeunData> myClientMenuData { get; set; }

    /// <summary>
    /// Pairs a spawned material button with the filter value it stands for; StyleButtonNode also
    /// holds its label Text, and ExtraButtonNode holds an id as well.
    /// </summary>
    private class MaterialButtonNode
    {
        public GameObject item;
        public string value;
    }

    private class StyleButtonNode
    {
        public GameObject item;
        public Text text;
        public string value;
    }

    private List<MaterialButtonNode> materialNodeList = new List<MaterialButtonNode>();

    private List<StyleButtonNode> styleNodeList = new List<StyleButtonNode>();

    public class ExtraButtonNode
    {
        public GameObject item;
        public Text text;
        public string value;
        public int id;
    }

    private List<ExtraButtonNode> extraNodeList = new List<ExtraButtonNode>();

    /// <summary>
    ///  创建Button池子;
    /// </summary>
    /// <param name="count"></param>
    private void CrateButtonPool(int count)
    {
        // Each pass makes one button, so Init's count of 5 yields children named "0" to "4" in
        // creation order.
        for (int i = 0; i < count; i++)
        {
            GameObject item = GameObject.Instantiate<GameObject>(LoadPrefab(""));
            // SetParent keeps the world transform by default, so rotation and scale are reset to
            // the parent's local frame right after.
            item.transform.SetParent(previousParent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.name = i.ToString();

            // The prefab must have children named mask and Text; Find returns null otherwise and
            // the SetActive call throws.
            Transform maskImage = item.transform.Find("mask");
            maskImage.gameObject.SetActive(false);
            Transform maskText = item.transform.Find("Text");
            maskText.gameObject.SetActive(false);

            item.SetActive(true);
        }
    }

    public override void Open(string str)
    {
        base.Open(str);
    }

    public override void Init()
    {
        base.Init();
        CrateButtonPool(5);

        searchInput.onEndEdit.AddListener((value) =>
        {
            
        });
    }

    private class FirstMenuNode
    {
        public GameObject item;
        public Image image;
        public Image maskImage;
        public Text text;
    }

    private class MenuNode
    {
        public GameObject item;
        public Text text;
    }

    private void backBtnAction()
    {
        PCController.backExitDesign = true;
        CUserInterface.userInterface.fnClickHomepageLeave3D();
    }
    public void LoadScene()
    {
        //防止文件没有删除，用户切换方案错乱
        string temporaryPath = PCController.pcController.pcTemporaryPath;
        FileInfo web = new FileInfo(temporaryPath);

        // Only an existing file is deleted, so a missing temporary file is not an error here.
        if (web.Exists)
        {
            web.Delete();
        }
        ZFTools.CloseLoadingPanel();
    }

    public override void Close()
    {
        base.Close();

    }

    /// <summary>
    ///  加载产品列表;
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="pageIndex"></param>
    private void LoadProduct(int productID, int pageIndex)
    {
        // Any non-empty material or style, or a non-empty extra list, selects the filtered query;
        // "全部" still counts as set at this point and is cleared just below.
        if (!filterMaterail.Equals(string.Empty) || !filterStyle.Equals(string.Empty)
            || (filterExtra != null && filterExtra.Count > 0))
        {
            // The normalised values are written back into the fields, so a "全部" choice stays
            // stored as empty for later loads.
            filterMaterail = filterMaterail.Equals("全部") ? string.Empty : filterMaterail;
            filterStyle = filterStyle.Equals("全部") ? string.Empty : filterStyle;
            if(filterExtra != null && filterExtra.Count>0)
            {
                // Only the first value of the first extra entry is checked; it must exist, or the
                // indexing throws.
                filterExtra = filterExtra[0].Values[0].Equals("全部") ? null : filterExtra;
            }
            
            // Example: material "全部", style "modern", no extras, productID 7, page 3 gives
            // Meterial empty, Style "modern", ClientMenuID 7, PageIndex 3 and the unchanged empty
            // extra list.
            GetProductsRequestData requestData = RequestData(productID, string.Empty, pageIndex, false, filterMaterail, filterStyle, filterExtra);
            PCController.pcController.personGetProducts(requestData, LoadProductBack);
        }
        else
        {
            // Without filters the query ignores productID and pageIndex and asks for page 1 of
            // curLeftMenuLevel1's menu.
            PCController.pcController.personGetProducts(RequestData(curLeftMenuLevel1.data.ID, string.Empty,1), LoadProductBack);
        }
        // The loading panel opens after the request is sent, in either branch.
        ZFTools.OpenLoadingPanel("正在加载，请稍候...");
    }

    private void LoadProductBack(bool state,GetProductDetailsResponseData data)
    {
    }

    public void CloseActivityPanel()
    {
    }

    private void OnDestroy()
    {
        // Stops coroutines started on this behaviour so none keep running on a destroyed panel.
        StopAllCoroutines();

    }

    /// <summary>
    /// Example: RequestData(5, "", 2) becomes a non-favourite query for menu 5, page 2, with empty
    /// material and style and null extras.
    /// </summary>
    private GetProductsRequestData RequestData(int? searchId, string key, int pageIndex)
    {
        return RequestData(searchId, key, pageIndex, false);
    }

    private GetProductsRequestData RequestData(int? serachId, string key, int pageIndex, bool isFavriout)
    {
        return RequestData(serachId, key, pageIndex, isFavriout, string.Empty, string.Empty, null);
    }

    private GetProductsRequestData RequestData(int? searchId, string key, int pageIndex, bool isFavriout, string material, string style, List<ExtraValue> value)
    {

        // Fixed settings: price 0 to 999999, 10 items per page, order type 0 descending,
        // isShowIn3D true, customer from ZFTools.GetCustomerID; the nullable searchId is passed
        // through as ClientMenuID.
        GetProductsRequestData requestData = new GetProductsRequestData()
        {
            CustomerID = ZFTools.GetCustomerID(),
            IsProductPortal = false,
            PurposeType = 0,
            FromPrice = 0.0,
            ToPrice = 999999.0,
            SearchKey = key,
            Meterial = material,
            Style = style,
            ProdutExtraValues = value,
            PageIndex = pageIndex,
            PageSize = 10,
            OrderByType = 0,
            isShowIn3D = true,
            IsOlnyCustomerFavorite = isFavriout,
            IsOnlyPendingProductModelTest = false,
            ClientMenuID = searchId,
            IsDescending = true
        };
        return requestData;
    }

    private GameObject LoadPrefab(string path)
    {
        GameObject go = null;
        // Resources.Load returns null when nothing is found at the path, and instantiating that
        // result then throws.
        go = Resources.Load<GameObject>(path);

        return go;
    }


}
