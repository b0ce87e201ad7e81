/*
 * Shows one customer's name, type and phone, lets the user switch into an edit mode, and saves the
 * edits through a create-customer request. It also presents three tabs (solutions, rendered images
 * and quotation orders), each filled from a paged server request. Init wires the buttons and
 * builds a pool of 15 reusable items per tab. A tab click hides every pool, records the tab in
 * curSelectType and, once a customer is set, sends a request; the callback fills the pool only if
 * that tab is still selected. Page controllers call the same request methods again with a new page
 * number, and thumbnails load in coroutines that HidePool and Close stop.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Init must run before Open or any tab click, because the pools it creates are indexed by the
/// refresh, hide and close routines without first being checked for null.
/// </summary>
public class CustomDetailsPanel : UIView
{
    public Action<string> HouseLayoutDeatailsHandel;
    #region
    /// <summary>
    /// Current page of solutions from the last successful solution response; a pool item's index is
    /// used directly as an index into this list.
    /// </summary>
    private List<GetHouseLayoutMutiData> houseLayoutMutiDataItems { get; set; }

    private List<RenderImageData> renderImageDataItems { get; set; }

    private List<OrdersData> ordersDataItems { get; set; }

    private GetHouseLayoutSolutionsRequestData Request { get; set; }
    /// <summary>
    /// Remembers, for each pooled Image, the sprite GetSprite last created for it, so that sprite
    /// and its texture are destroyed when a newer one arrives. The keys are pooled Images only, so
    /// the map never grows past the number of image-bearing items.
    /// </summary>
    private Dictionary<Image, Sprite> loadedSprites = new Dictionary<Image, Sprite>();
    /// <summary>
    /// Set by ShowCustomDetails. Tab clicks send no request while it is null, and Refresh writes
    /// the edited fields back into this same object.
    /// </summary>
    private ClientsResponseData clientDetailsData;
    #endregion

    #region
    /// <summary>
    ///  关闭按钮
    /// </summary>
    public Button closeBtn;
    public Button editorBtn;
    /// <summary>
    ///  客户类型
    /// </summary>
    public Dropdown customTypeDropDown;
    /// <summary>
    ///  客户姓名
    /// </summary>
    public InputField customnameInput;
    /// <summary>
    ///  电话号码
    /// </summary>
    public InputField telephoneInput;
    /// <summary>
    ///  客户姓名
    /// </summary>
    public Text customerName;
    /// <summary>
    ///  客户类型
    /// </summary>
    public Text customerType;
    /// <summary>
    ///   电话号码
    /// </summary>
    public Text customerPhone;
    public Button solutionBtn;
    public Button renderBtn;
    public Button quotationBtn;
    public Transform GreenLine;

    /// <summary>
    ///  楼盘标准图对象池
    /// </summary>
    private List<SolutionButtonNode> solutionButonPool;
    /// <summary>
    ///  样板间按钮预设
    /// </summary>
    public GameObject solutionPrefab;
    /// <summary>
    ///  样板间父节点
    /// </summary>
    public Transform solutionParent;

    /// <summary>
    ///  效果图片对象池
    /// </summary>
    private List<RenderImageButtonNode> renderButtonPool;
    /// <summary>
    ///  样板间按钮预设
    /// </summary>
    public GameObject renderImagePrefab;
    /// <summary>
    ///  样板间父节点
    /// </summary>
    public Transform renderParent;

    private List<QuotationNode> quotaionButtonPool;
    /// <summary>
    ///  报价单预制
    /// </summary>
    public GameObject quotationPrefab;
    /// <summary>
    ///  报价单父节点
    /// </summary>
    public Transform quotationParent;


    /// <summary>
    ///  样板间滚动菜单
    /// </summary>
    public GameObject solutionScrollView;
    /// <summary>
    ///  效果图滚动菜单
    /// </summary>
    public GameObject renderScrollView;
    ///<summary>
    ///报价单滚动菜单
    ///</summary>
    public GameObject quotaioScrollView;

    //***PageController
    public PageManager solutionpageController;
    public PageManager renderpageController;
    public PageManager quotaiopageController;


    /// <summary>
    /// Page indices start at 1. Each callback compares its index with 1 to decide whether to
    /// rebuild its page controller or only update it.
    /// </summary>
    private int SolutionPageIndex = 1;
    private int RenderPageIndex = 1;
    private int QuotaioPageIndex = 1;
    /// <summary>
    /// Page counts are derived in the callbacks by rounding the record count divided by the page
    /// size up to a whole number.
    /// </summary>
    private int SolutionPageCount;
    private int RenderPageCount;
    private int QuotaioPageCount;


    public Text noRecordText;
    public Image StateImage;

    public Sprite EditSprite;
    public Sprite SaveSprite;
    #endregion

    /// <summary>
    /// Set true only just before State flips from true to false, which makes the setter save
    /// through Refresh; the setter clears it again afterwards.
    /// </summary>
    private bool CanSave = false;
    private bool state = false;
    /// <summary>
    /// Each response callback compares this with its own tab and drops the response if the user has
    /// moved to another tab in the meantime.
    /// </summary>
    private int curSelectType;//1:户型，2：效果图，3：报价单
    //**存储待处理的ID值
    private int id;
    public Sprite PicLoad;
    /// <summary>
    /// Switches between read-only labels and editable inputs. The button caption and icon follow
    /// the same flag.
    /// </summary>
    public bool State
    {
        get { return state; }
        set
        {
            // Setting the current value again does nothing, so CanSave is neither used nor cleared
            // in that case.
            if (state == value)
            {
                return;
            }
            EditorText.text = !value ? "编辑" : "保存";
            StateImage.sprite = !value ? EditSprite : SaveSprite;
            state = value;
            // On entering edit mode the inputs are reloaded from the labels, so any typing left
            // over from an earlier unsaved edit is discarded.
            if (value)
            {
                customnameInput.text = customerName.text;
                customTypeDropDown.captionText.text = customerType.text;
                telephoneInput.text = customerPhone.text;
            }
            customnameInput.gameObject.SetActive(state);
            telephoneInput.gameObject.SetActive(state);
            customTypeDropDown.gameObject.SetActive(state);
            customerName.gameObject.SetActive(!state);
            customerType.gameObject.SetActive(!state);
            customerPhone.gameObject.SetActive(!state);
            // Leaving edit mode saves only when CanSave was set beforehand; otherwise the labels
            // keep their old values and the typed text is simply hidden.
            if (!state && CanSave)
            {
                Refresh();
                CanSave = false;
            }
        }
    }

    #region 装修方案
    /// <summary>
    ///  装修文字大小
    /// </summary>
    private Vector2 SolutionTextSize = new Vector2(314.77f, 224.64f);

    #endregion

    #region  效果图
    /// <summary>
    ///  效果图文本大小
    /// </summary>
    private Vector2 RenderTextSize = new Vector2(318.05f, 239.08f);

    #endregion

    #region  报价单
    /// <summary>
    /// Colour of inactive tab labels, given as the RGB components 109, 114, 120 scaled into the 0–1
    /// range.
    /// </summary>
    private Color gray = new Color(109.0f / 255.0f, 114.0f / 255.0f, 120.0f / 255.0f);
    private bool SolutionViewState
    {
        get
        {
            return this.solutionScrollView.gameObject.activeSelf;
        }
    }
    private bool RenderViewState
    {
        get
        {
            return this.renderScrollView.gameObject.activeSelf;
        }
    }
    private bool QuotaioViewState
    {
        get
        {
            return this.quotaioScrollView.activeSelf;
        }
    }
    #endregion

    #region
    private bool bNoRecords;

    private int solutionNum;

    /// <summary>
    /// Looks up the first child Text of the editor button on every access.
    /// </summary>
    private Text EditorText
    {
        get
        {
            return editorBtn.GetComponentInChildren<Text>();
        }
    }

    private int quotationNum;

    private int renderNum;
    #endregion
    /// <summary>
    /// Attaches the button handlers, builds the item pools, hides all three scroll views and
    /// subscribes to customer selection on the home panel.
    /// </summary>
    public override void Init()
    {
        #region 按钮
        closeBtn.onClick.AddListener(() =>
        {
            // When closing while in edit mode, a dialog asks first. Both answers leave edit mode,
            // but only a true result sets CanSave, so only that answer makes the State setter save
            // before the panel closes and the home panel's customer-manager button is clicked.
            if (this.State)
            {
                GlobalAlterPanel.Instance.Open("是否保存客户信息?", "取消", "确定", string.Empty, (n) =>
                {
                    if (n)
                    {
                        this.CanSave = true;
                    }
                    this.State = !this.State;
                    Close();
                    UIManger.Instance.OpenPanel<PersonHomePanel>().customMgrBtn.onClick.Invoke();
                });
            }
            else
            {
                Close();
                UIManger.Instance.OpenPanel<PersonHomePanel>().customMgrBtn.onClick.Invoke();
            }
        });
        // Pressing while editing flags a save and then leaves edit mode; pressing while viewing
        // only enters edit mode.
        editorBtn.onClick.AddListener(() =>
        {
            if (this.State)
                this.CanSave = true;
            this.State = !this.State;
        });
        // The solution tab always reloads page 1. Render handlers are detached here, and
        // RefreshRenderImage attaches them again the next time render items are filled.
        solutionBtn.onClick.AddListener(() =>
        {
            curSelectType = 1;
            renderButtonPoolClear();
            solutionScrollView.gameObject.SetActive(true);
            renderScrollView.gameObject.SetActive(false);
            //经典
            ViewButtonState(2);
            //关闭池
            HidePool();
            quotaioScrollView.SetActive(false);
            if (clientDetailsData != null)
            {
                ShowSolutionLayout(clientDetailsData, 1);
                noRecordText.text = string.Empty;
            }
        });

        // The render tab resets its page to 1 before requesting, so switching back to it never
        // resumes an earlier page.
        renderBtn.onClick.AddListener(() =>
        {
            curSelectType = 2;
            //关闭池
            HidePool();
            solutionScrollView.gameObject.SetActive(false);
            renderScrollView.gameObject.SetActive(true);
            quotaioScrollView.SetActive(false);
            ViewButtonState(1);
            if (clientDetailsData != null)
            {
                RenderPageIndex = 1;
                RenderImage(RenderPageIndex);
                noRecordText.text = string.Empty;
            }
        });
        // The quotation tab always requests page 1. The quotation callback compares its page index
        // with 1 to reset its page controller.
        quotationBtn.onClick.AddListener(() =>
        {
            curSelectType = 3;
            renderButtonPoolClear();
            HidePool();
            renderScrollView.SetActive(false);
            solutionScrollView.SetActive(false);
            quotaioScrollView.SetActive(true);
            ViewButtonState(0);
            if (clientDetailsData != null)
            {
                noRecordText.text = string.Empty;
                RefreshQuotation(1);
            }
        });
        #endregion

        // Fifteen items per pool cover the largest page size used: 8 for solutions and renders, 15
        // for quotations.
        CreateSolutionLayoutButton(15);
        solutionScrollView.gameObject.SetActive(false);
        renderScrollView.gameObject.SetActive(false);
        quotaioScrollView.gameObject.SetActive(false);

        //**跳转
        UIManger.Instance.OpenPanel<PersonHomePanel>().SetCusotmerDataDetailHandel += ShowCustomDetails;
    }

    /// <summary>
    /// Opening always starts on the solution tab by simulating its click, which also highlights
    /// that tab and loads page 1.
    /// </summary>
    public override void Open()
    {
        base.Open();
        solutionBtn.onClick.Invoke();
    }
    System.Collections.IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        this.solutionBtn.onClick.Invoke();
    }
    /// <summary>
    ///  显示客户详细
    /// </summary>
    /// <param name="data"></param>
    private void ShowCustomDetails(ClientsResponseData data)
    {
        // A null customer is ignored, so the previously shown customer and its data stay in place.
        if (data != null)
        {
            this.clientDetailsData = data;
            this.customTypeDropDown.captionText.text = data.Category;
            this.customnameInput.text = data.Name;
            this.telephoneInput.text = data.PhoneNumber;
            this.customerName.text = data.Name;
            this.customerType.text = data.Category;
            this.customerPhone.text = data.PhoneNumber;
        }
    }

    #region 装修方案
    /// <summary>
    ///  打开该客户旗下装修方案
    /// </summary>
    private void ShowSolutionLayout(ClientsResponseData data, int index)
    {
        // PageSize 8 here must match the divisor 8 used in GetSolutionLayoutCallBack, or the page
        // count will be wrong. SolutionAuthorityTypes is a one-element array holding 0.
        var request = new GetHouseLayoutSolutionsRequestData();
        request.SolutionName = string.Empty;
        request.LoginCustomerID = ZFTools.GetCustomerID();
        request.SolutionCustomerID = data.ID;
        request.SolutionAuthorityTypes = new int[1];
        request.Status = new int[7] { 1, 2, 3, 4, 5, 6, 7 };
        request.OrderBy = 8;
        request.IsOrderByDescending = true;
        request.IsOlnyCustomerFavorite = false;
        request.IsListCustomerAllSolutions = true;
        request.PageSize = 8;
        // The requested page is stored before sending, so the callback can tell whether this was
        // page 1.
        this.SolutionPageIndex = index;
        request.PageIndex = index;
        Request = request;
        PCController.pcController.personGetHouseLayoutSolutions(Request, GetSolutionLayoutCallBack);
    }
    /// <summary>
    ///  获取客户旗下装修方案
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void GetSolutionLayoutCallBack(bool state, GetHouseLayoutSolutionResponseResultData data)
    {
        // A Unity object compares equal to null once it is destroyed, so a response that arrives
        // after the panel is gone is ignored.
        if (this == null)
        {
            return;
        }
        // A late solution response is dropped if another tab has been selected since the request
        // was sent.
        if (this.curSelectType == 1)
        {
            if (data.IsOperationSuccess)
            {
                //显示样板间布局
                houseLayoutMutiDataItems = data.Result.Solutions;
                // Example: 17 records give 17 / 8 = 2.125, which rounds up to 3 pages; 0 records
                // give 0 pages.
                SolutionPageCount = Mathf.CeilToInt(data.Result.RecordCount * 1.0f / 8);
                // Page 1 rebuilds the controller with the new count and a handler that requests
                // page n for the current customer. Later pages only update the controller's state.
                if (SolutionPageIndex == 1)
                {
                    solutionpageController.ResetPageControllerState();
                    solutionpageController.RefreshPageState(SolutionPageCount, (n) =>
                    {
                        if (clientDetailsData != null)
                        {
                            ShowSolutionLayout(clientDetailsData, n);
                        }
                    });
                }
                else
                {
                    solutionpageController.SetPageControllerState();
                }
                //****刷新
                this.StopAllCoroutines();
                RefreshHouseLayout();
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
            }
        }
    }
    /// <summary>
    ///  获取方案列表
    /// </summary>
    public void RefreshHouseLayout()
    {
        // HidePool stops pending loads and resets every item to its hidden, loading state. Items
        // are then filled only when ZFTools.IsCurrentScene(0) is true. The loop indexes the pool
        // by list position, so a page may hold at most 15 solutions. NoRecordsMessage(2)
        // afterwards shows the empty-list text when nothing was filled.
        solutionNum = 0;
        HidePool();
        if (houseLayoutMutiDataItems != null && ZFTools.IsCurrentScene(0))
        {
            solutionNum = houseLayoutMutiDataItems.Count;
            //刷新页面分类别
            for (int i = 0; i < solutionNum; i++)
            {
                //原型
                if (solutionButonPool[i] != null && houseLayoutMutiDataItems[i] != null)
                {
                    solutionButonPool[i].item.SetActive(true);
                    solutionButonPool[i].timerText.text = houseLayoutMutiDataItems[i].UpdatedOn;
                    solutionButonPool[i].nameText.text = houseLayoutMutiDataItems[i].SolutionName;

                    // 显示范围
                    if (solutionButonPool[i].item.transform.Find("RangeText") != null)
                    {
                        Transform rangeTrans = solutionButonPool[i].item.transform.Find("RangeText");
                        if (rangeTrans.GetComponent<Text>() != null)
                        {
                            rangeTrans.GetComponent<Text>().text = (houseLayoutMutiDataItems[i].SolutionRangeType == 0 ? " 办 公" : " 民 用");
                        }
                    }

                    //图片
                    if (!string.IsNullOrEmpty(houseLayoutMutiDataItems[i].SmallImageFullName)
                        && this.gameObject.activeSelf)
                    {
                        StartCoroutine(GetSprite(houseLayoutMutiDataItems[i].SmallImageFullName, solutionButonPool[i].ImageShow, true, solutionButonPool[i].Loading, SolutionTextSize));
                    }
                    else
                    {
                        solutionButonPool[i].ImageShow.sprite = null;
                        solutionButonPool[i].Loading.SetActive(false);
                    }
                    // Removing the handler before adding it keeps exactly one subscription per
                    // item across repeated refreshes.
                    solutionButonPool[i].CallBack -= ClickSolution;
                    solutionButonPool[i].CallBack += ClickSolution;
                }
            }
        }
        NoRecordsMessage(2);
    }
    /// <summary>
    /// Builds a new list holding only the items whose range type equals
    /// PCController.CurrentRangeType; an empty input returns an empty list.
    /// </summary>
    [Obsolete("获取当前类型的样板间")]
    private List<GetHouseLayoutMutiData> ReturnCurrentRangeType(List<GetHouseLayoutMutiData> data)
    {
        List<GetHouseLayoutMutiData> returnData = new List<GetHouseLayoutMutiData>();
        foreach (var item in data)
        {
            if (item.SolutionRangeType == PCController.CurrentRangeType)
            {
                returnData.Add(item);
            }
        }
        return returnData;
    }
    /// <summary>
    ///  点击当前型号
    /// </summary>
    /// <param name="index"></param>
    private void ClickSolution(int index)
    {
        // In edit mode the user is asked about saving first. Both answers leave edit mode and then
        // continue to EnterView.
        if (State)//编辑状态
        {
            //弹出选择框
            GlobalAlterPanel.Instance.Open("是否保存客户信息?", "取消", "确定", string.Empty, (n) =>
            {
                if (n)
                {
                    this.CanSave = true;
                }
                this.State = !this.State;
                EnterView(index);
            });
        }
        else
        {
            EnterView(index);
        }
    }
    /// <summary>
    ///  处理进入流程
    /// </summary>
    /// <param name="index"></param>
    private void EnterView(int index)
    {
        //***判断类型匹配
        if (houseLayoutMutiDataItems[index].SolutionRangeType != PCController.CurrentRangeType)
        {
            UIManger.Instance.OpenPanel<PersonAlertPanel>().alertMessage("选择的类型不匹配，无法操作，如果查看请切换类型", "取消", "确定", CallBack);
            return;
        }
        //***判断版本
        if (houseLayoutMutiDataItems[index].ProviderVersion == 2)
        {
            UIManger.Instance.OpenPanel<PersonAlertPanel>().alertMessage("精准量房、样板间电脑端暂时不支持打开，请使用iPad端打开。", string.Empty, "确定", (a) => { });
            return;
        }
        // The loading panel opened here is closed by GetCallBack on each of its paths.
        ZFTools.OpenLoadingPanel("正在加载");
        PCController.pcController.personGetHouseLayoutSolutionDetails(ZFTools.GetCustomerID(), houseLayoutMutiDataItems[index].SolutionGUID, GetCallBack);
        id = houseLayoutMutiDataItems[index].SolutionID;
    }

    /// <summary>
    /// A true result from the mismatch alert closes this panel, then reopens the home panel and
    /// calls its ClickBaic.
    /// </summary>
    private void CallBack(bool state)
    {
        if (state)
        {
            Close();
            var person = UIManger.Instance.OpenPanel<PersonHomePanel>();
            person.Open();
            person.ClickBaic();
        }
    }
    /// <summary>
    ///  打开样板间详情
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void GetCallBack(bool state, GetHouseLayoutSolutionDetailReponseResultData data)
    {
        // A successful response with a null result still counts as a failure. The loading panel is
        // closed before the early return, so every path closes it.
        if (data.IsOperationSuccess)
        {
            if (data.Result == null)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有正确加载到样板间", 2.0f);
                ZFTools.CloseLoadingPanel();
                return;
            }

            // Passes the solution ID stored by EnterView along with the details result.
            var panel = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
            panel.Initialize(data.Result, id, true);
            panel.Open();
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 3.0f);
        }
        ZFTools.CloseLoadingPanel();
    }
    #endregion

    #region 按钮池
    /// <summary>
    /// Grows each pool from its current size up to count, so calling it again adds only the missing
    /// items. If any of the three prefabs is missing, it returns before allocating any pool. The
    /// result is false on every path.
    /// </summary>
    private bool CreateSolutionLayoutButton(int count)
    {
        if (solutionPrefab == null || renderImagePrefab == null || quotationPrefab == null)
        {
            return false;
        }
        if (solutionButonPool == null)
        {
            solutionButonPool = new List<SolutionButtonNode>();
        }
        if (renderButtonPool == null)
        {
            renderButtonPool = new List<RenderImageButtonNode>();
        }
        if (quotaionButtonPool == null)
        {
            quotaionButtonPool = new List<QuotationNode>();
        }

        for (int i = solutionButonPool.Count; i < count; i++)
        {
            //***品牌样板间
            GameObject go = Instantiate(solutionPrefab);
            // Solution and render items are named from 1, but their node index starts at 0; the
            // click handlers use the index, not the name.
            go.name = (i + 1).ToString();
            Transform tran = go.transform;
            tran.SetParent(solutionParent, true);
            tran.localEulerAngles = Vector3.zero;
            tran.localScale = Vector3.one;
            // Builds the range label in code: anchored to the parent's top-left at offset (15,
            // -40), 30 by 80 units, vertical text in 20-point Arial, with raycasts off so clicks
            // pass through to the item.
            GameObject rangeText = new GameObject("RangeText");
            rangeText.transform.SetParent(go.transform);
            var tran1 = rangeText.transform;
            if (tran1 != null)
            {
                Destroy(tran1);
            }
            RectTransform s = rangeText.AddComponent<RectTransform>();
            s.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, 0f);
            s.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 0f);
            s.anchoredPosition = new Vector3(15f, -40f);
            s.sizeDelta = new Vector2(30, 80);
            rangeText.AddComponent<VerticalText>();
            Text text = rangeText.AddComponent<Text>();
            text.font = Font.CreateDynamicFontFromOSFont("Arial", 20);
            text.color = Color.black;
            text.horizontalOverflow = HorizontalWrapMode.Overflow;//超过文本框大小是否显示水平方向外的内容
            text.verticalOverflow = VerticalWrapMode.Overflow;
            text.raycastTarget = false;
            // Uses the node already on the prefab when there is one, and adds a node only when it
            // is missing.
            SolutionButtonNode node = go.GetComponent<SolutionButtonNode>();
            if (node == null)
            {
                node = go.AddComponent<SolutionButtonNode>();
            }
            // This index is what CallBack hands to ClickSolution, and it equals the position in
            // houseLayoutMutiDataItems.
            node.index = i;
            solutionButonPool.Add(node);
        }
        //***效果图
        for (int i = renderButtonPool.Count; i < count; i++)
        {
            GameObject go = Instantiate(renderImagePrefab);
            go.name = (i + 1).ToString();
            Transform tran = go.transform;
            tran.SetParent(renderParent, true);
            tran.localEulerAngles = Vector3.zero;
            tran.localScale = Vector3.one;
            // The render node's index works the same way: ClickRenderImage uses it to index
            // renderImageDataItems.
            RenderImageButtonNode node = go.GetComponent<RenderImageButtonNode>();
            if (node == null)
            {
                node = go.AddComponent<RenderImageButtonNode>();
            }
            node.index = i;
            renderButtonPool.Add(node);
        }
        //***报价单
        for (int i = quotaionButtonPool.Count; i < count; i++)
        {
            GameObject go = Instantiate(quotationPrefab);
            // Quotation items are named from 0 because ClickQuotation parses the name back into
            // the index of ordersDataItems.
            go.name = i.ToString();
            Transform tran = go.transform;
            tran.SetParent(quotationParent, true);
            tran.localEulerAngles = Vector3.zero;
            tran.localScale = Vector3.one;
            // The quotation prefab must contain Parent/CusName/cusname, Time, Parent/Price/price
            // and Parent/Num/num, or these lookups fail.
            QuotationNode quotationNode = new QuotationNode();
            quotationNode.item = go;
            quotationNode.clientName = go.transform.Find("Parent").Find("CusName").Find("cusname").GetComponent<Text>();
            quotationNode.creatTime = go.transform.Find("Time").GetComponent<Text>();
            quotationNode.price = go.transform.Find("Parent").Find("Price").Find("price").GetComponent<Text>();
            quotationNode.count = go.transform.Find("Parent").Find("Num").Find("num").GetComponent<Text>();
            quotaionButtonPool.Add(quotationNode);
        }
        // Every pooled item starts hidden until a refresh fills it.
        for (int i = 0; i < solutionButonPool.Count; i++)
        {
            //***初始化
            solutionButonPool[i].item.SetActive(false);
        }
        for (int i = 0; i < renderButtonPool.Count; i++)
        {
            renderButtonPool[i].item.SetActive(false);
        }
        for (int i = 0; i < quotaionButtonPool.Count; i++)
        {
            quotaionButtonPool[i].item.SetActive(false);
        }
        return false;
    }

    /// <summary>
    /// indexTab 0, 1 and 2 select the quotation, render and solution counters. The empty-list text
    /// appears when the selected counter is 0. For example, a render page of 5 images sets
    /// renderNum to 5, so the text is cleared.
    /// </summary>
    private void NoRecordsMessage(int indexTab)
    {
        if ((quotationNum > 0 && indexTab == 0) || (renderNum > 0 && indexTab == 1) || (solutionNum > 0 && indexTab == 2))
        {
            bNoRecords = false;
        }
        else
        {
            bNoRecords = true;
        }
        if (bNoRecords)
        {
            noRecordText.text = "目前尚无记录！";
        }
        else
        {
            noRecordText.text = string.Empty;
        }
        // All counters are reset after each check, so a later check sees only what the next
        // refresh counts.
        quotationNum = 0;
        renderNum = 0;
        solutionNum = 0;
    }
    #endregion

    #region 编辑
    /// <summary>
    ///  编辑客户信息
    /// </summary>
    /// <param name="data"></param>
    private void UpdateSolution(ClientsResponseData data)
    {

    }
    #endregion

    #region  效果图
    /// <summary>
    /// Every render item is switched to the placeholder and loading state before the request. Page
    /// size 8 must match the divisor in GetRenderImageCallBack. clientDetailsData must already be
    /// set, because the page-controller handler calls this without checking it.
    /// </summary>
    public void RenderImage(int index)
    {
        foreach (var item in renderButtonPool)
        {
            item.ImageShow.sprite = PicLoad;
            item.Loading.SetActive(true);
        }
        RenderPageIndex = index;
        PCController.pcController.personGetRenderImage(ZFTools.GetCustomerID(), clientDetailsData.ID, index, 8, GetRenderImageCallBack);
    }
    /// <summary>
    /// Follows the same pattern as the solution callback: it ignores destroyed panels and responses
    /// for other tabs, and rebuilds the page controller only for page 1.
    /// </summary>
    private void GetRenderImageCallBack(bool state, GetRenderImageResponseResultData data)
    {
        if (this == null)
        {
            return;
        }
        if (this.curSelectType == 2)
        {
            if (data.IsOperationSuccess)
            {
                renderImageDataItems = data.Result.Images;
                // Example: 9 images give 9 / 8 rounded up to 2 pages.
                RenderPageCount = Mathf.CeilToInt(data.Result.RecordCount * 1.0f / 8);
                if (RenderPageIndex == 1)
                {
                    renderpageController.ResetPageControllerState();
                    renderpageController.RefreshPageState(RenderPageCount, (n) =>
                    {
                        RenderImage(n);
                    });
                }
                else
                {
                    renderpageController.SetPageControllerState();
                }
                RefreshRenderImage();
                NoRecordsMessage(1);
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
            }
        }
    }
    /// <summary>
    ///  效果图
    /// </summary>
    private void RefreshRenderImage()
    {
        //***效果图
        renderNum = 0;
        // If the image list is null, nothing is filled and the items stay hidden as RenderImage or
        // HidePool left them. Each position up to the list's count must exist in the pool.
        if (renderImageDataItems != null)
        {
            renderNum = renderImageDataItems.Count;
            for (int i = 0; i < renderImageDataItems.Count; i++)
            {
                renderButtonPool[i].timerText.text = renderImageDataItems[i].CreateDate;
                string renderName = ZFTools.ReturnImageType(renderImageDataItems[i].ImageType);
                renderButtonPool[i].nameText.text = renderName;
                // Only a null URL skips the download; in that case the image is cleared and the
                // loading indicator hidden.
                if (renderImageDataItems[i].SmallImageUrl != null
                       && this.gameObject.activeSelf)
                {
                    StartCoroutine(GetSprite(renderImageDataItems[i].SmallImageUrl, renderButtonPool[i].ImageShow, false, renderButtonPool[i].Loading, RenderTextSize));
                }
                else
                {
                    renderButtonPool[i].ImageShow.sprite = null;
                    renderButtonPool[i].Loading.SetActive(false);
                }
                //*******点击有问题暂时解决办法
                renderButtonPool[i].CallBack -= ClickRenderImage;
                renderButtonPool[i].CallBack += ClickRenderImage;
                renderButtonPool[i].item.SetActive(true);
            }
            //***初始化
            for (int i = renderImageDataItems.Count; i < renderButtonPool.Count; i++)
            {
                renderButtonPool[i].item.SetActive(false);
            }
        }
    }
    /// <summary>
    ///  点击查看效果图
    /// </summary>
    /// <param name="index"></param>
    private void ClickRenderImage(int index)
    {
        // Clicks are ignored in edit mode, whereas a solution click asks about saving first.
        if (State)//编辑状态
        {
            return;
        }
        string url = renderImageDataItems[index].ImageUrl;
        //***获取ID
        string guid = renderImageDataItems[index].ImageGUID;
        int imageType = renderImageDataItems[index].ImageType;

        // The branches are tried in order. A non-empty ImageUrl of any type other than 5 or 3
        // opens the full-image viewer. Otherwise a non-empty Panourl shows a QR code, and for type
        // 5 also opens the browser. Example: type 3 with an empty Panourl and an ImageUrl ending
        // in .jpg falls through to the link-generation request.
        if (!string.IsNullOrEmpty(renderImageDataItems[index].ImageUrl) && renderImageDataItems[index].ImageType != 5 && renderImageDataItems[index].ImageType != 3)
        {
            UIManger.Instance.OpenPanel<LoadSolutionImagePanel>().Open();
            UIManger.Instance.OpenPanel<LoadSolutionImagePanel>().ViewFullImage(url, string.Empty, string.Empty, guid, imageType, null);
        }
        else if (!string.IsNullOrEmpty(renderImageDataItems[index].Panourl))
        {
            string url1 = renderImageDataItems[index].Panourl;
            QrCodeManger.Instance.InitializeQC(url1);
            if (renderImageDataItems[index].ImageType == 5)
            {
                OpenWithBrowser(url1);
            }
        }
        else if (!string.IsNullOrEmpty(renderImageDataItems[index].ImageUrl) && renderImageDataItems[index].ImageType == 5)
        {
            string addressUrl = renderImageDataItems[index].ImageUrl;
            QrCodeManger.Instance.InitializeQC(addressUrl);
            OpenWithBrowser(addressUrl);
        }
        else if (!string.IsNullOrEmpty(renderImageDataItems[index].ImageUrl) && renderImageDataItems[index].ImageType == 3)//全景图
        {
            // A URL ending in .html is opened directly; any other type-3 URL first asks the server
            // to generate a link.
            if (url.ToLower().EndsWith(".html"))
            {
                QrCodeManger.Instance.InitializeQC(url);
                OpenWithBrowser(url);
            }
            else
            {
                RenderHousePanoramaRequestData renderRequest = new RenderHousePanoramaRequestData
                {
                    RoomGUID = string.Empty,
                    SolutionGUID = string.Empty,
                    ImageGUID = guid,
                    ImageURL = url
                };
                ZFTools.OpenLoadingPanel("正在生成链接,请稍候...");
                if (renderRequest != null)
                {
                    PCController.pcController.personRenderHousePanorama(renderRequest,
                       (n, tempData) =>
                       {
                           // The loading panel is closed before the result is checked, so both
                           // outcomes close it.
                           ZFTools.CloseLoadingPanel();
                           if (n && tempData.IsOperationSuccess)
                           {
                               QrCodeManger.Instance.InitializeQC(tempData.Result);
                               OpenWithBrowser(tempData.Result);
                           }
                           else
                           {
                               ZFTools.AlertTips("生成失败" + tempData.ErrorMessage, 1f);
                           }
                       });
                }
                else
                {
                    ZFTools.CloseLoadingPanel();
                }
            }
        }
        else
        {
            // Reached when no branch above matched, for example when ImageUrl and Panourl are both
            // empty.
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("图片地址不存在", 2.5f);
        }

    }
    /// <summary>
    ///  浏览器打开
    /// </summary>
    /// <param name="url"></param>
    public void OpenWithBrowser(string url)
    {
        try
        {
            // Process.Start hands the URL to the system's default handler. On failure the user is
            // pointed to the QR code, which the callers set up before calling this.
            System.Diagnostics.Process.Start(url);
        }
        catch (Exception)
        {
            ZFTools.AlertTips("浏览器打开全景图失败，请扫描二维码查看", 1f);
        }
    }
    #endregion
    #region  报价单
    /// <summary>
    ///  刷新报价单
    /// </summary>
    private void RefreshQuotation(int index)
    {
        // Page size 15 matches both the pool size and the divisor in QuotationCallBack.
        // clientDetailsData must be set, because the page handler calls this directly.
        QuotaioPageIndex = index;
        PCController.pcController.personGetQuotationOrder(clientDetailsData.GUID, "2", QuotaioPageIndex, 15,
            QuotationCallBack);
    }
    private void QuotationCallBack(bool state, GetQuotationOrderReponseData data)
    {
        if (this == null)
        {
            return;
        }
        if (this.curSelectType == 3)
        {
            if (data.IsOperationSuccess)
            {
                ordersDataItems = data.Result.Orders;
                // Example: 31 orders give 31 / 15 rounded up to 3 pages.
                QuotaioPageCount = Mathf.CeilToInt(data.Result.RecordCount * 1.0f / 15);
                if (QuotaioPageIndex == 1)
                {
                    quotaiopageController.ResetPageControllerState();
                    quotaiopageController.RefreshPageState(QuotaioPageCount, n =>
                   {
                       RefreshQuotation(n);
                   });
                }
                else
                {
                    quotaiopageController.SetPageControllerState();
                }
                RefreshQuotationItem();
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 3f);
            }
        }
    }
    private void RefreshQuotationItem()
    {
        quotationNum = 0;
        // A null order list leaves the items as HidePool left them, hidden, and the empty-list
        // text then appears.
        if (ordersDataItems != null)
        {
            quotationNum = ordersDataItems.Count;
            for (int i = 0; i < ordersDataItems.Count; i++)
            {
                quotaionButtonPool[i].clientName.text = ordersDataItems[i].Client.Name;
                quotaionButtonPool[i].creatTime.text = ordersDataItems[i].CreatedTime;
                // Shows how many detail entries the order has, not a quantity field.
                quotaionButtonPool[i].count.text = ordersDataItems[i].Details.Count.ToString();
                quotaionButtonPool[i].price.text = ordersDataItems[i].FinalTotalAmount.ToString();
                quotaionButtonPool[i].item.SetActive(true);
                // The click handler is assigned rather than added, so repeated refreshes keep a
                // single handler per item.
                EventTriggerListener.Get(quotaionButtonPool[i].item).onClick = ClickQuotation;
            }
            for (int i = ordersDataItems.Count; i < quotaionButtonPool.Count; i++)
            {
                // Items beyond this page's order count are hidden.
                quotaionButtonPool[i].item.SetActive(false);
            }
        }
        NoRecordsMessage(0);
    }
    /// <summary>
    ///  点击报价单
    /// </summary>
    /// <param name="go"></param>
    private void ClickQuotation(GameObject go)
    {
        // The item's name is its pool index (set from 0 in CreateSolutionLayoutButton), and it
        // maps to the same position on the current page of orders.
        int _index = int.Parse(go.name);

        // JsonValue is cleared before opening the order panel with the chosen order.
        QuotationOrderPanel.Instance.JsonValue = string.Empty;
        QuotationOrderPanel.Instance.Open(ordersDataItems[_index]);
    }
    #endregion
    private void Refresh()
    {
        // The edited fields are written into clientDetailsData before the request is sent.
        // CreateCallBack updates the labels only on success, so after a failure the object holds
        // the new values while the labels show the old ones.
        if (clientDetailsData != null)
        {
            clientDetailsData.Name = this.customnameInput.text;
            clientDetailsData.PhoneNumber = this.telephoneInput.text;
            clientDetailsData.Category = this.customTypeDropDown.captionText.text;
            clientDetailsData.CustomerID = ZFTools.GetCustomerID();
            // Carries the existing GUID along with the other fields; ReminderTime is set to the
            // current time on every save.
            ClientData replace = new ClientData();
            replace.GUID = clientDetailsData.GUID;
            replace.Name = this.customnameInput.text;
            replace.Category = clientDetailsData.Category;
            replace.HouseAddress = clientDetailsData.HouseAddress;
            replace.PhoneNumber = clientDetailsData.PhoneNumber;
            replace.ReminderTime = ZFTools.GetNowTime();
            replace.ReminderContent = clientDetailsData.ReminderContent;
            replace.Country = clientDetailsData.Country;
            replace.Provience = clientDetailsData.Provience;
            replace.City = clientDetailsData.City;
            replace.ContactName = clientDetailsData.ContactName;
            PCController.pcController.personCreateCustomer(ZFTools.GetCustomerID(), replace, CreateCallBack);
        }
    }
    private void CreateCallBack(bool state, CreateCustomResponseData data)
    {
        // On success the labels take the input values, and the updated client is stored through
        // ZFTools.SetCurSelectClientDataJsonStr.
        if (data.IsOperationSuccess)
        {
            this.customerName.text = this.customnameInput.text;
            this.customerType.text = this.customTypeDropDown.captionText.text;
            this.customerPhone.text = this.telephoneInput.text;
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("保存成功", 2.5f);
            if (clientDetailsData != null)
            {
                ZFTools.SetCurSelectClientDataJsonStr(clientDetailsData);
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("保存失败:" + data.ErrorMessage, 2.5f);
        }
    }
    #region  加载图片
    /// <summary>
    ///  加载图片
    /// </summary>
    /// <param name="str">图片路径</param>
    private System.Collections.IEnumerator GetSprite(string str, Image image, bool isSolution, GameObject picLoad, Vector2 size)
    {
        // Waits for the download to finish. On an error the sprite is cleared and the method exits
        // before hiding picLoad, so the loading indicator stays visible.
        WWW www = new WWW(str);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.isDone)//此外一定要检查WWW是否出错 
        {
            Texture2D t = www.texture;
            www.Dispose();
            // The sprite covers the whole texture with a centred pivot.
            Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            Sprite old;
            // The sprite previously created for this Image, and its texture, are destroyed before
            // being replaced, so repeated page loads do not pile up textures.
            if (loadedSprites.TryGetValue(image, out old) && old != null)
            {
                Destroy(old.texture);
                Destroy(old);
            }
            loadedSprites[image] = s;
            image.sprite = s;
            // The base size is set first, and the aspect fit below then reads the resulting rect.
            image.rectTransform.sizeDelta = size;
            // A wide image keeps the width and scales the height; any other image keeps the
            // height. Example with the solution size 314.77 by 224.64: an 800×400 texture becomes
            // 314.77 by 157.385, and a 300×600 texture becomes 112.32 by 224.64.
            if (t.width > t.height)
            {
                image.rectTransform.sizeDelta = new Vector2(image.rectTransform.rect.width, t.height * (image.rectTransform.rect.width / t.width));
            }
            else
            {
                image.rectTransform.sizeDelta = new Vector2(t.width * (image.rectTransform.rect.height / t.height), image.rectTransform.rect.height);
            }
        }
        else
        {
            www.Dispose();
            image.sprite = null;
            yield break;
        }
        picLoad.SetActive(false);
    }
    #endregion

    public override void Close()
    {
        // An active panel closes through the PanelMoveXEvent animation; an inactive one goes
        // straight to the base close.
        if (gameObject.activeSelf)
        {
            transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        }
        else
        {
            base.Close();
        }
        // Resets paging, stops pending downloads, detaches the solution and render click handlers,
        // and clears the empty-list text, so the next open starts clean.
        Clear();
        this.StopAllCoroutines();
        if (solutionButonPool.Count > 0 && solutionButonPool != null)
        {
            for (int i = 0; i < solutionButonPool.Count; i++)
            {
                solutionButonPool[i].CallBack -= ClickSolution;
            }
        }
        renderButtonPoolClear();
        //***提示信息
        if (noRecordText.text != string.Empty)
        {
            noRecordText.text = string.Empty;
        }
    }
    /// <summary>
    /// Detaches ClickRenderImage from every render item; RefreshRenderImage attaches it again.
    /// </summary>
    public void renderButtonPoolClear()
    {
        if (renderButtonPool.Count > 0 && renderButtonPool != null)
        {
            for (int i = 0; i < renderButtonPool.Count; i++)
            {
                renderButtonPool[i].CallBack -= ClickRenderImage;
            }
        }
    }
    /// <summary>
    /// Resets every tab to page 1 with a count of 0, hides all three scroll views and forces a full
    /// garbage collection.
    /// </summary>
    public void Clear()
    {
        //***方案
        SolutionPageCount = 0;
        SolutionPageIndex = 1;
        //******效果图
        RenderPageCount = 0;
        RenderPageIndex = 1;
        //******报价单
        QuotaioPageCount = 0;
        QuotaioPageIndex = 1;
        //句柄复制清空
        solutionScrollView.gameObject.SetActive(false);
        renderScrollView.gameObject.SetActive(false);
        quotaioScrollView.gameObject.SetActive(false);
        System.GC.Collect();//清内存
    }

    /// <summary>
    /// Index 0 highlights quotations, 1 renders and 2 solutions. The chosen label turns brand
    /// green, the others gray, and GreenLine slides to x = -394, -541 or -683 over 0.3 s with
    /// OutExpo easing. Any other index changes nothing.
    /// </summary>
    private void ViewButtonState(int index)
    {
        switch (index)
        {
            case 0:
                orderState(true);
                renderState(false);
                solutionState(false);
                GreenLine.transform.DOLocalMove(new Vector3(-394.0f, 0, 0), 0.3f).SetEase(Ease.OutExpo);
                break;
            case 1:
                orderState(false);
                renderState(true);
                solutionState(false);
                GreenLine.transform.DOLocalMove(new Vector3(-541f, 0f, 0f), 0.3f).SetEase(Ease.OutExpo);
                break;
            case 2:
                orderState(false);
                renderState(false);
                solutionState(true);
                GreenLine.transform.DOLocalMove(new Vector3(-683, 0, 0), 0.3f).SetEase(Ease.OutExpo);
                break;
            default:
                break;
        }
    }
    private void orderState(bool state)
    {
        quotationBtn.GetComponentInChildren<Text>().color = state ? ZFTools.BrandGreen : gray;
    }
    private void renderState(bool state)
    {
        renderBtn.GetComponentInChildren<Text>().color = state ? ZFTools.BrandGreen : gray;
    }
    private void solutionState(bool state)
    {
        solutionBtn.GetComponentInChildren<Text>().color = state ? ZFTools.BrandGreen : gray;
    }
    /// <summary>
    ///  隐藏掉所有子元素
    /// </summary>
    private void HidePool()
    {
        // Coroutines are stopped first, so no pending download can write into an Image after it is
        // reset to the placeholder. loadedSprites is left as is, and a cached sprite is destroyed
        // when the next load for that Image completes.
        this.StopAllCoroutines();
        if (solutionButonPool.Count > 0 && solutionButonPool != null)
        {
            for (int i = 0; i < solutionButonPool.Count; i++)
            {
                solutionButonPool[i].item.SetActive(false);
                solutionButonPool[i].ImageShow.sprite = PicLoad;
                solutionButonPool[i].Loading.SetActive(true);
            }
        }
        if (renderButtonPool.Count > 0 && renderButtonPool != null)
        {
            for (int i = 0; i < renderButtonPool.Count; i++)
            {
                renderButtonPool[i].item.SetActive(false);
                // Only render items have their name text cleared here; solution names are
                // overwritten on each fill.
                renderButtonPool[i].nameText.text = string.Empty;
                renderButtonPool[i].ImageShow.sprite = PicLoad;
                renderButtonPool[i].Loading.SetActive(true);
            }
        }
        if (quotaionButtonPool.Count > 0 && quotaionButtonPool != null)
        {
            for (int i = 0; i < quotaionButtonPool.Count; i++)
            {
                quotaionButtonPool[i].item.SetActive(false);
            }
        }
    }
    /// <summary>
    /// A plain holder rather than a component; the Text references are looked up once, when the
    /// quotation item is created.
    /// </summary>
    private class QuotationNode
    {
        public GameObject item;
        public Text clientName;
        public Text creatTime;
        public Text price;
        public Text count;
    }
}
