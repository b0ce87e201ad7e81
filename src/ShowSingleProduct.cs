/*
 * Drives the product browsing panel: a category view when no client menu is chosen, or a grid of
 * product summaries fetched in pages of 24. Category choice, keyword search, the SingleItemFiltter
 * panel and the pager all build a GetProductsRequestData through SetRequestData and send it with
 * GetProductSummariesFun; SummariesCallBack rebuilds the pager on page 1 and assigns
 * ResultProducts, whose setter fills pooled tiles and starts their image loads. Filter values from
 * ShowFilterData are kept in fields so later pages repeat them. While tipImage is shown a sprite
 * spinner plays and timed alerts appear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
//显示单体产品
public class ShowSingleProduct : UIView
{
    #region  PrivateVariables
    public Text goodsText;

    public Button closeGoodsBtn;
    /// <summary>
    ///类别按钮
    /// </summary>
    public Button categoryBtn;

    public GameObject categoryGame;

    public GameObject goodsGame;

    public InputField mKeyInput;

    public Button searchBtn;

    public Button filtBtn;

    public GameObject filterTxtGame;

    public Text filterText;

    public Button closeFiltBtn;

    public Button selectCustomBtn;

    public Button addCustomBtn;

    public Text customNameTxt;

    public Button orderBtn;

    public Text orderNumberText;

    public Transform productSummariesParent;

    public GameObject productSummariesPrefab;

    public PageManager pageController;

    /// <summary>
    /// Page index of the last request; SummariesCallBack resets the pager only when it is 1.
    /// </summary>
    private int Index;

    /// <summary>
    /// Page total from the last response: record count divided by 24, rounded up.
    /// </summary>
    private int pageCount;

    public Text showResult;

    private List<ProductSummariesNode> summariesNode;

    /// <summary>
    /// Negative selects the category view; a positive value also becomes the sole category filter.
    /// </summary>
    private int clientMenuID;

    private string clientMenuTxt;

    private const string defaultInputStr = "请输入搜索的商品的名称或者ID";


    /// <summary>
    /// Last request built by ShowFilterData, cleared when the filter or the goods view is closed.
    /// </summary>
    private GetProductsRequestData RequestData;
    /// <summary>
    /// 提高点击按钮时的响应速度
    /// </summary>
    private bool isChangeCategory;

    /// <summary>
    /// True while the pointer is over filtBtn, so Update does not close the filter on the same
    /// click that toggles it.
    /// </summary>
    private bool isEnterFiltBtn;

    #endregion

    #region PublicFields

    public class ProductSummariesNode
    {
        public GameObject item;

        public Text idText;

        public Text finnalPriceText;

        public Text crossPriceText;

        public RawImage contentImage;
    }

    #endregion


    #region Unity lifecycle

    /// <summary>
    /// Category IDs sent with every request; holds at most the one positive ID from
    /// InitCategoryIDS.
    /// </summary>
    private List<int> categoryIdSList = new List<int>();


    private List<ProductSummariesData> resultProducts;

    /// <summary>
    /// Builds a log payload with every timestamp set to now; it travels with the request as user
    /// info and is also the fallback when a response carries none.
    /// </summary>
    private string getSendLogStr()
    {
        string jsonStr = JsonConvert.SerializeObject(new SendLogToServerRequest()
        {
            MethodName = "GetProductSummaries",
            CallerStartTime = System.DateTime.Now,
            StartTime = System.DateTime.Now,
            CheckOne = System.DateTime.Now,
            CheckTwo = System.DateTime.Now,
            CheckThree = System.DateTime.Now,
            EndTime = System.DateTime.Now
        });

        return jsonStr;
    }

    public override void Init()
    {
        base.Init();

        // One page of tiles up front, matching the page size of 24.
        CreatePool(24);

        //初始化.
        clientMenuID = -1;

        orderNumberText.text = string.Empty;


        filterTxtGame.SetActive(false);
        goodsGame.SetActive(false);

        isChangeCategory = false;

        closeGoodsBtn.onClick.AddListener(() =>
        {
            // Returns to the category view: the menu id goes back to -1, filter and categories are
            // cleared, SetCategoryState refetches, and the filter panel is told the category
            // changed.
            clientMenuID = -1;
            RequestData = null;
            categoryIdSList.Clear();
            SetCategoryState();
            SingleItemFiltter singleItemFiltter = UIManger.Instance.OpenPanel<SingleItemFiltter>();
            singleItemFiltter.InitCategoryID(clientMenuID);
            singleItemFiltter.RefreshData();
        });

        categoryBtn.onClick.AddListener(() =>
        {
            // Hides the filter panel before the category picker opens.
            FilterState = false;
            UIManger.Instance.OpenPanel<ClassificationGoods>().Open();
        });

        filtBtn.onClick.AddListener(() =>
        {
            FilterState = !FilterState;
        });

        showResult.text = string.Empty;

        closeFiltBtn.onClick.AddListener(() =>
        {
            // Drops the filter and fetches page 1 with no keyword, keeping any chosen category,
            // then tells the filter panel through setIsFiltered.
            filterText.text = string.Empty;
            RequestData = null;
            filterTxtGame.SetActive(false);

            isChangeCategory = false;

            GetProductSummariesFun(SetRequestData(null, null, 1));

            var filttered = UIManger.Instance.OpenPanel<SingleItemFiltter>();

            filttered.setIsFiltered();
        });

        selectCustomBtn.onClick.AddListener(() => {

            UIManger.Instance.OpenPanel<SingleSelectCustomerPanel>().OpenPanel(SelecCallBack);
        });

        addCustomBtn.onClick.AddListener(() => {

            UIManger.Instance.OpenPanel<CreateCustomPanel>().Open(SelecCallBack, true);
        });

        orderBtn.onClick.AddListener(() =>
        {
            // The order panel opens only once a customer has been chosen in a product's details.
            if (string.IsNullOrEmpty(ZFTools.GetSingleItemClientJsonStr()))
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("请在产品详情中选择客户在打开", 2.5f);
                return;
            }

            QuotationOrderPanel.Instance.Open();
        });

        EventTriggerListener.Get(mKeyInput.gameObject).onSelect = OnSelectKey;

        // Hover tracking on filtBtn feeds the guard in Update.
        EventTriggerListener.Get(filtBtn.gameObject).onEnter = EnterFiltBtn;
        EventTriggerListener.Get(filtBtn.gameObject).onExit = ExitFiltBtn;

        mKeyInput.onEndEdit.AddListener((string n) =>
        {
            // An empty entry restores the hint text cleared by OnSelectKey; a search still runs,
            // so clearing the box lists everything again.
            if (string.IsNullOrEmpty(n))
            {
                mKeyInput.placeholder.GetComponent<Text>().text = defaultInputStr;
            }

            isChangeCategory = false;


            GetProductSummariesFun(SetRequestData(null, n, 1));
        });

        searchBtn.onClick.AddListener(() =>
        {
            // Unlike ending an edit, the search button does nothing for an empty box.
            if (string.IsNullOrEmpty(mKeyInput.text))
            {
                return;
            }

            isChangeCategory = false;


            GetProductSummariesFun(SetRequestData(null, mKeyInput.text, 1));
        });
    }

    /// <summary>
    /// Both customer pickers report here; the choice is forwarded to the detail panel and its name
    /// shown.
    /// </summary>
    void SelecCallBack(ClientsResponseData data)
    {
        UIManger.Instance.OpenPanel<SingleDetailItem>().SelecCallBack(data);
        customNameTxt.text = data.Name;
    }

    void EnterFiltBtn(GameObject go)
    {

        isEnterFiltBtn = true;
    }

    void ExitFiltBtn(GameObject go)
    {
        isEnterFiltBtn = false;
    }

    void OnSelectKey(GameObject go)
    {
        mKeyInput.placeholder.GetComponent<Text>().text = string.Empty;
    }

    void SetCategoryState()
    {
        // A negative menu id shows the categories and hides the goods; otherwise the goods list is
        // titled with clientMenuTxt and page 1 is fetched without a keyword, while the category
        // view keeps any typed keyword.
        bool isBackpack = clientMenuID < 0 ? true : false;
        categoryGame.SetActive(isBackpack);
        goodsGame.SetActive(!isBackpack);

        isChangeCategory = false;

        // The spinner shows until SummariesCallBack hides it.
        tipImage.gameObject.SetActive(true);
        if (!isBackpack)
        {
            goodsText.text = clientMenuTxt;

            GetProductSummariesFun(SetRequestData(null, null, 1));
        }
        else
        {
            string input = string.Empty;
            if (!string.IsNullOrEmpty(mKeyInput.text))
            {
                input = mKeyInput.text;
            }

            GetProductSummariesFun(SetRequestData(null, input, 1));
        }
    }


    /// <summary>
    /// 根据产品分类刷新数据
    /// </summary>
    void UpdataSingleItem(List<ProductSummariesData> itemData)
    {
        // Stops image loads from the previous result so a late one cannot paint a tile now showing
        // another product.
        StopAllCoroutines();
        ResetContentImage();
        // CreatePool grows the pool if needed and hides every tile, so only the first
        // itemData.Count tiles reappear; it returns false only without a prefab.
        if (CreatePool(itemData.Count))
        {
            for (int i = 0; i < itemData.Count; i++)
            {
                summariesNode[i].item.SetActive(true);
                EventTriggerListener.Get(summariesNode[i].item).onClick = ClickItemData;
                summariesNode[i].idText.text = string.Format("[{0}]{1}", itemData[i].ID, itemData[i].Title);
                // Prices render with two decimals after the currency sign, so 12.5 becomes ￥12.50.
                summariesNode[i].finnalPriceText.text = string.Format("￥{0:F2}", itemData[i].DefaultFinallyPrice);
                summariesNode[i].crossPriceText.text = string.Format("￥{0:F2}", itemData[i].DefaultCrossedPrice);

                // Coroutines can only start on an active GameObject, so a hidden panel skips image
                // loading.
                if (!string.IsNullOrEmpty(itemData[i].MiddleImageURL) && gameObject.activeSelf)
                {
                    StartCoroutine(LoadTexture(itemData[i].MiddleImageURL, summariesNode[i].contentImage));
                }
            }
        }
    }

    void ResetContentImage()
    {
        for (int i = 0; i < summariesNode.Count; i++)
        {
            summariesNode[i].contentImage.texture = null;
        }
    }

    void ClickItemData(GameObject go)
    {
        int index = 0;
        // Tile names are pool indexes and also indexes into ResultProducts, since tile i shows
        // product i.
        if (int.TryParse(go.name, out index))
        {
            var str = ResultProducts[index].ID.ToString();
            SingleDetailItem singleDtetail = UIManger.Instance.OpenPanel<SingleDetailItem>();
            singleDtetail.InitItemData(str);
            singleDtetail.Open();
        }
    }

    IEnumerator LoadTexture(string url, RawImage rawImage)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D tx2d = www.texture;
            rawImage.texture = tx2d;
        }
        // Frees textures no longer referenced, such as those dropped by ResetContentImage.
        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// 打开具体展示产品的页面
    /// </summary>
    /// <param name="Ids"></param>
    public void InitCategoryIDS(int Ids, string text)
    {
        // Only a positive id becomes a category filter; 0 or a negative id means no category
        // constraint.
        categoryIdSList.Clear();
        if (Ids > 0)
        {
            categoryIdSList.Add(Ids);
        }

        // On a category change a visible filter label is hidden and the filter button brought
        // back.
        if (filterTxtGame.activeSelf)
        {
            filterTxtGame.SetActive(false);
            filtBtn.gameObject.SetActive(true);
        }

        clientMenuID = Ids;
        clientMenuTxt = text;
        SetCategoryState();
    }

    public override void Open()
    {
        base.Open();

        // Keeps the filter panel in step with the current category each time this panel opens.
        var filtper = UIManger.Instance.OpenPanel<SingleItemFiltter>();
        filtper.InitCategoryID(clientMenuID);
        filtper.RefreshData();

        orderBtn.interactable = !ZFTools.ChangeInputTxt(orderNumberText.text);

        if (ResultProducts == null)
        {
            // Only an opening before any results have been assigned fetches page 1; later openings
            // keep the shown results.
            GetProductSummariesFun(SetRequestData(null, null, 1));
        }


    }

    public void GetProductSummariesFun(GetProductsRequestData data)
    {
        // Index is recorded before sending so the callback knows which page it is handling.
        Index = data.PageIndex;

        tipImage.gameObject.SetActive(true);

        PCController.pcController.personGetProductSummaries(data, SummariesCallBack, getSendLogStr());
    }

    private void SendLogToServerSuccessCallback(string callBackStr, string userInfoStr = "")
    {

    }
    private void SendLogToServerFailCallback(string callBackStr, string userInfoStr = "")
    { 
    }



    public int alertCount = 0;

    /// <summary>
    /// 处理产品列表结果并显示错误信息
    /// </summary>
    void SummariesCallBack(bool state, ProductSummariesReponseData data)
    {

        // A destroyed component compares equal to null in Unity, so a response arriving after
        // destruction is ignored.
        if (this == null)
        {
            return;
        }
        //发送客户端日志.
        if (UnityToService.unityToService != null && UnityToService.callAPISendLog)
        {
            // When logging is on, the request's own log payload is completed with an end time and
            // sent; a missing payload is replaced by a fresh one marked as such.
            SendLogToServerRequest request;
            if (!string.IsNullOrEmpty(data.userInfoStr))
            {
                request = JsonConvert.DeserializeObject<SendLogToServerRequest>(data.userInfoStr);

                request.Parameters = "SummariesCallBack end";
            }
            else
            {
                 request = JsonConvert.DeserializeObject<SendLogToServerRequest>(getSendLogStr());

                 request.Parameters = "string.IsNullOrEmpty(data.userInfoStr)";
            }
            request.CallerEndTime = System.DateTime.Now;
            UnityToService.unityToService.SendLogToServer(request, SendLogToServerSuccessCallback, SendLogToServerFailCallback);
        }

        // Responses are applied only while Scene_Personal is active.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scene_Personal")
        {
            if (tipImage != null && tipImage.gameObject != null)
            {
                tipImage.gameObject.SetActive(false);
            }
            // A transport failure or an unsuccessful operation shows the server's error message
            // and leaves the previous results in place.
            if (!state || !data.IsOperationSuccess)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
            }
            else
            {
                if (ZFTools.IsCurrentScene(1)) return;

                if (this != null && this.gameObject != null && this.gameObject.activeSelf)
                {
                        // For example, 50 records give ceil(50/24) = 3 pages; 0 records give 0
                        // pages and the empty-result message.
                        pageCount = Mathf.CeilToInt(data.Result.RecordCount / 24f);
                    // A page-1 response rebuilds the pager; its callback fetches page n, repeating
                    // the stored filter values when the filter panel reports a filter, with no
                    // keyword in either case.
                    if (Index == 1)
                    {

                        pageController.ResetPageControllerState();

                        pageController.RefreshPageState(pageCount, (n) =>
                        {
                            bool isFilter = UIManger.Instance.OpenPanel<SingleItemFiltter>().IsFiltered;

                            if (isFilter)
                            {
                                GetProductSummariesFun(SetRequestData(null, null, n, false, Material, Series, Brand, Style, FromPrice, Toprice,
                                PriceOrder, IsDescending, ExtraData));
                            }
                            else
                            {
                                GetProductSummariesFun(SetRequestData(null, null, n));
                            }
                            
                        });
                    }
                    else
                    {
                        pageController.SetPageControllerState();
                    }

                    // TipsMessage is read before ResultProducts is replaced, so it reflects the
                    // previous result: null before any load gives the no-products-for-account
                    // text, otherwise the empty-category text.
                    showResult.text = pageCount == 0 ? TipsMessage : string.Empty;

                    // Assigning through the setter redraws the tiles.
                    ResultProducts = data.Result.Products;
                }
            }
        }
    }

    string TipsMessage
    {
        get
        {
            string tipsMessage = string.Empty;

            if (ResultProducts == null)
            {
                tipsMessage = "此账户无产品";
            }
            else
            {
                tipsMessage = "当前类别没有产品";
            }

            return tipsMessage;
        }
    }

    /// <summary>
    /// Every assignment repopulates the grid through UpdataSingleItem, which reads the value's
    /// Count, so the value must not be null.
    /// </summary>
    List<ProductSummariesData> ResultProducts
    {
        get { return resultProducts; }
        set {
            resultProducts = value;
            UpdataSingleItem(value);
        }
    }

    /// <summary>
    /// 是否点击了筛选按钮.
    /// </summary>
    bool filtState;
    /// <summary>
    /// Setting the flag also opens or closes the SingleItemFiltter panel to match.
    /// </summary>
    bool FilterState
    {
        get { return filtState; }
        set {
            filtState = value;
            var singleFilter = UIManger.Instance.OpenPanel<SingleItemFiltter>();

            if (value)
            {
                singleFilter.Open();
            }
            else
            {
                singleFilter.Close();
            }
        }
    }


    #region key filter

    /// <summary>
    /// Last values from ShowFilterData, reused when the pager fetches later pages of a filtered
    /// result.
    /// </summary>
    string Style;

    string Brand;

    string Material;

    string Series;

    double FromPrice;
    double Toprice;
    int PriceOrder;
    bool IsDescending;
    List<ExtraValue> ExtraData;
    #endregion

    /// <summary>
    /// 筛选出来的结果.
    /// </summary>
    public void ShowFilterData(string style, string brand, string material, string series, double fromPrice, double toprice,
       int priceOrder, bool isDescending, List<ExtraValue> extraData, string titleName, string selectName)
    {
        isChangeCategory = false;

        // Setting Index to 1 and requesting page 1 makes the callback rebuild the pager for the
        // new filter.
        Index = 1;

        Style = style;
        Brand = brand;
        Material = material;
        Series = series;
        FromPrice = fromPrice;
        Toprice = toprice;
        PriceOrder = priceOrder;
        IsDescending = isDescending;
        ExtraData = extraData;

        RequestData = SetRequestData(null, null, 1, false, material, series, brand, style, fromPrice, toprice,
               priceOrder, isDescending, extraData);

        // A typed keyword is combined with the filter.
        if (!string.IsNullOrEmpty(mKeyInput.text))
        {
            RequestData.SearchKey = mKeyInput.text;
        }

        GetProductSummariesFun(RequestData);

        // Shows the filter label; closeFiltBtn hides it and drops the filter.
        filterTxtGame.SetActive(true);
    }

    GetProductsRequestData SetRequestData(int? searchId, string key, int pageIndex)
    {
        return SetRequestData(searchId, key, pageIndex, false);
    }

    /// <summary>
    /// Fills the unfiltered defaults: no material, series, brand or style, price range 0 to
    /// 9999999, order type 0, descending, no extra values; the favourite flag is passed as false.
    /// </summary>
    GetProductsRequestData SetRequestData(int? searchId, string key, int pageIndex, bool isFavriout)
    {
        return SetRequestData(searchId, key, pageIndex, false, null, null, null, null, 0, 9999999d, 0,
       true, null);
    }

    GetProductsRequestData SetRequestData(int? searchId, string key, int pageIndex, bool isFavriout, string material, string series, string brand, string style, double from, double to,
        int OrderByType, bool isDescending, List<ExtraValue> value)
    {
        // PageSize 24 matches the pool size and the page-count divisor in SummariesCallBack;
        // ProductCategoryCIDs is given categoryIdSList.
        return new GetProductsRequestData()
        {
            CustomerID = ZFTools.GetCustomerID(),
            IsProductPortal = true,
            PurposeType = 1,
            FromPrice = from,
            ToPrice = to,
            SearchKey = key,
            Meterial = material,

            SeriesName = series,
            BrandName = brand,
            Style = style,
            ProdutExtraValues = value,


            PageIndex = pageIndex,
            PageSize = 24,
            ProductCategoryCIDs = categoryIdSList,
            OrderByType = OrderByType,
            isShowIn3D = false,
            IsOlnyCustomerFavorite = isFavriout,
            IsOnlyPendingProductModelTest = false,
            ClientMenuID = searchId,
            IsDescending = isDescending

        };
    }

    public override void Close()
    {
        // An active panel closes through its slide animation; an inactive one closes directly.
        if (gameObject.activeSelf)
        {
            transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        }
        else
        {
            base.Close();
        }

        // Pending image loads stop and page state is zeroed until the next request sets it.
        StopAllCoroutines();
        Index = 0;
        pageCount = 0;
    } 



    private bool CreatePool(int count)
    {
        if (productSummariesPrefab == null) return false;

        if (summariesNode == null)
        {
            summariesNode = new List<ProductSummariesNode>();
        }

        #region 对象池

        // Only missing tiles are made, each named by its index so clicks map back to products.
        for (int i = summariesNode.Count; i < count; i++)
        {
            GameObject item = Instantiate(productSummariesPrefab);
            item.name = i.ToString();

            item.transform.SetParent(productSummariesParent, true);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            ProductSummariesNode node = new ProductSummariesNode();
            node.item = item;

            // The prefab must contain idText, Bottom/finnalPriceText, Bottom/crossPriceText and
            // contentImage.
            node.idText = item.transform.Find("idText").GetComponent<Text>();

            node.finnalPriceText = item.transform.Find("Bottom/finnalPriceText").GetComponent<Text>();

            node.crossPriceText = item.transform.Find("Bottom/crossPriceText").GetComponent<Text>();

            node.contentImage = item.transform.Find("contentImage").GetComponent<RawImage>();
            summariesNode.Add(node);
        }

        for (int i = 0; i < summariesNode.Count; i++)
        {
            summariesNode[i].item.SetActive(false);
        }

        #endregion

        return true;
    }



    void OnDestroy()
    {
        StopAllCoroutines();
    }

    #region ui gameobject

    public Sprite[] sprite;

    public Image tipImage;
    #endregion


    float passedTime;
    void Update()
    {
        // A left click anywhere outside the filter panel closes it, except on filtBtn, whose own
        // click handler toggles it.
        if (Input.GetMouseButtonDown(0))
        {

            if (isEnterFiltBtn)
            {

                return;
            }

            var currentClickObj = ZFTools.CurrentClickUIName();

            if (currentClickObj != null)
            {
                // FindInParents returns null when the clicked UI element is not inside a
                // SingleItemFiltter.
                var name = ZFTools.FindInParents<SingleItemFiltter>(currentClickObj);

                if (name == null)
                {
                    if (FilterState)
                    {
                        FilterState = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 动画播放的速度
    /// </summary>
    public float animSpeed = 10f;
    void FixedUpdate()
    {
        //预计图动画
        if (tipImage.gameObject.activeSelf)
        {

            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so this totals the time the
            // spinner has been shown.
            passedTime += Time.deltaTime;

            // Every 10 seconds of spinner time raises an alert: the first five ask the user to
            // wait, the sixth and later, from about 60 seconds on, warn of a poor network.
            if (passedTime > 10)
            {
                ++alertCount;

                passedTime = 0;

                if (AlertGlobalTipPanel.Instance != null)
                {
                    if (alertCount >= 6)
                    {
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae("当前您的网络连接质量不佳,请检测网络状况...", 2.5f);
                    }
                    else
                    {
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae("资源加载中,请耐心等待...", 2.5f);
                    }
                }
            }

            // The frame advances animSpeed times per second and wraps: at animSpeed 10, Time.time
            // 3.27 gives 32, which with 8 sprites is frame 0.
            int spirIndex = (int)(Time.time * animSpeed) % sprite.Length;

            tipImage.sprite = sprite[spirIndex];
        }
        else
        {
            // Hiding the spinner resets the alert count, so the next wait starts with the waiting
            // message again.
            if (alertCount > 0)
                alertCount = 0;
        }
    }

    #endregion
}
