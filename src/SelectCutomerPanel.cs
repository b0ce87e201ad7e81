/*
 * Shows one page of at most six customer clients in a pooled list, with search, previous and next
 * paging and a typed page jump, and hands the clicked client to a caller-supplied callback. Every
 * navigation path sets pageIndex and requests that page through
 * PCController.personalGetCustomerClients. SearchCallBack stores the results, derives the page
 * count, redraws the rows and shows only the paging buttons that fit the current page. Opening
 * slides and stretches the panel into place with DOTween before loading page one, and closing
 * plays the reverse tween before the base close.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using 


System.Collections.Generic;
#endregion

public class SelectCutomerPanel : UIBase {
    public Button closeBtn;
    public InputField searchInput;
    public Button addBtn;
    public GameObject customItemPrefab;
    public Transform viewParent;
    public GameObject nextPage;
    public GameObject previousPage;
    public InputField inputIndex;
    public Text PageCountText;
    /// <summary>
    /// Set by OpenPanel; clicking a row invokes it with that row's client and closes the panel, and
    /// without it a row click only shows a tip.
    /// </summary>
    public Action<ClientsResponseData> CallBackHandle;
    /// <summary>
    /// Six reusable rows whose GameObject names are indexes into Items.
    /// </summary>
    private List<ButtonNode> _buttonPool;
    private int dataCount;
    private int pageIndex = 1;
    private int pageCount { get; set; }
    private List<ClientsResponseData> Items { get; set; }
    /// <summary>
    /// 上一页
    /// </summary>
    /// <param name="go"></param>
    private void PreviousPage(GameObject go) {
        // The post-decrement compares the old page and assigns the decremented one: from page 3,
        // pageIndex becomes 2. IsShowPageButton hides this button on page 1.
        pageIndex = pageIndex-- >= 1 ? pageIndex : 1;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 6, pageIndex);
    }
    /// <summary>
    /// 下一页
    /// </summary>
    /// <param name="go"></param>
    private void NextPage(GameObject go) {
        // The post-increment compares the old page with pageCount: from page 2 of 5 the index
        // becomes 3, while on page 5 it is set back to 5.
        pageIndex = pageIndex++ >= pageCount ? pageCount : pageIndex;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 6, pageIndex);
    }
    /// <summary>
    /// Reloads page one without any search filter, whatever the search box holds.
    /// </summary>
    public void RefeshPage() {
        pageIndex = 1;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), string.Empty, SearchCallBack, 6, pageIndex);
    }
    public override void Init() {
        closeBtn.onClick.AddListener(() => {
            Close();
        });
        //按钮点击
        EventTriggerListener.Get(nextPage).onClick = NextPage;
        EventTriggerListener.Get(previousPage).onClick = PreviousPage;
        // Search text always asks for page 1; the paging buttons and page jump keep the search
        // text as the filter.
        searchInput.onValueChanged.AddListener((n) => { pageIndex = 1; PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), n, SearchCallBack, 6, 1); });
        // Adding a customer closes this picker and opens the customer creation window instead.
        addBtn.onClick.AddListener(() => {
            Close();
            UIBaseManger.GetWindow<CreateDesignCustomerPanel>().Open(string.Empty);
        });

        // A non-numeric entry is ignored; values of 0 or less load page 1 and values above
        // pageCount load the last page, e.g. 9 with 4 pages loads page 4.
        inputIndex.onEndEdit.AddListener((a) => {
            int aa;
            if (!int.TryParse(inputIndex.text, out aa)) {
                return;
            }
            if (aa<= 0) {
                pageIndex = 1;
                PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 6,1);
            }
            else if (aa<= pageCount) {
                pageIndex = aa;
                PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 6, pageIndex);
            }
            else if (aa > pageCount) {
                pageIndex = pageCount;
                PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 6, pageIndex);
            }
            
        });
        // Builds the six rows once; this size matches the page size of 6 passed to every request.
        CreateButtonPool(6);
    }
    /// <summary>
    /// Hides both paging buttons until the first response arrives and loads page one unfiltered.
    /// </summary>
    private void Initialize() {
        previousPage.SetActive(false);
        nextPage.SetActive(false);
        pageIndex = 1;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), string.Empty, SearchCallBack, 6,1);
    }
    private void SearchCallBack(bool state, GetCustomerClientsData data) {
        // Responses can arrive after the panel was destroyed or hidden; Unity's overloaded null
        // check covers destruction, and such late results are dropped.
        if (this == null || !gameObject.activeSelf) return;
        if (data.IsOperationSuccess) {
            dataCount = data.Result.RecordCount;//数据条数
            Items = data.Result.Items;
            // Ceiling division by the page size: 13 records give (13 + 5) / 6 = 3 pages, and 0
            // records still count as 1 page.
            pageCount = Math.Max(1, (dataCount + 5) / 6);//计算页数
            PageCountText.text = "/" + pageCount + "页"; 
            // The page box shows the requested index, which is the page just loaded.
            inputIndex.text = pageIndex.ToString();
            Refresh();
            IsShowPageButton();
        }
    }
    private void Refresh() {
        if (Items != null) {
            // Fills one row per returned client and hides the remaining rows; click handlers are
            // reassigned on each refresh.
            for (int i = 0; i < Items.Count; i++) {
                _buttonPool[i].name.text = Items[i].Name;
                _buttonPool[i].timer.text = Items[i].CreatedOn;
                _buttonPool[i].item.SetActive(true);
                EventTriggerListener.Get(_buttonPool[i].item).onClick = ClickBack;
            }
            for (int i = Items.Count; i < _buttonPool.Count; i++) {
                _buttonPool[i].item.SetActive(false);
            }
        }
    }
    private void ClickBack(GameObject go)
    {
        // Row names are pool indexes; the bounds check rejects a row that no longer maps to a
        // client in the current Items.
        int index = int.Parse(go.name);
        if (CallBackHandle != null && Items.Count > index)
        {
            CallBackHandle(Items[index]);
            Close();
        }
        else {
            ZFTools.AlertTips("请重新选择客户", 1f);
        }
    }
    /// <summary>
    /// 是否显示
    /// </summary>
    private void IsShowPageButton()
    {
        // Both buttons are hidden first, so with a single page they stay hidden.
        previousPage.SetActive(false);
        nextPage.SetActive(false);
        if (pageCount > 1)
        {
            
            // On page 1 only next is shown, on the last page only previous, and in between both.
            if (pageIndex <= 1)
            {
                previousPage.SetActive(false);
                nextPage.SetActive(true);
            }
            else if (pageIndex >= pageCount)
            {
                nextPage.SetActive(false);
                previousPage.SetActive(true);
            }
            else {
                previousPage.SetActive(true);
                nextPage.SetActive(true);
            }
        }
        
    }
    /// <summary>
    /// 创建对象池
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private bool CreateButtonPool(int count)
    {
        if (customItemPrefab == null)
        {
            return false;
        }
        if (_buttonPool == null)
        {
            _buttonPool = new List<ButtonNode>();
        }
        // Creates rows only from the current pool size up to count, named by index and parented
        // under viewParent; the prefab needs Name and Time children with Text components.
        for (int i = _buttonPool.Count; i < count; i++)
        {
            GameObject item = GameObject.Instantiate(customItemPrefab);
            item.name = i.ToString();
            Transform item_trans = item.transform;
            item_trans.SetParent(viewParent, true);
            item_trans.localEulerAngles = Vector3.zero;
            item_trans.localScale = Vector3.one;


            Text name = item_trans.Find("Name").GetComponent<Text>();
            Text designer = item_trans.Find("Time").GetComponent<Text>();
            ButtonNode node = new ButtonNode();
            node.item = item;
            node.name = name;
            node.timer = designer;
           
            _buttonPool.Add(node);
        }
        // All rows start hidden until Refresh fills them.
        for (int i = 0; i < _buttonPool.Count; i++)
        {
            _buttonPool[i].item.SetActive(false);
        }
        return true;
    }
    public override void Open(string str) {
        base.Open(str);
        // Starts collapsed vertically and 200 units higher, then tweens position and scale to
        // normal over 0.3 seconds.
        transform.localScale = new Vector3(1, 0, 1);
        transform.localPosition = new Vector3(0, 200, 0);
        transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutQuad);
        transform.DOScaleY(1, 0.3f);
        Initialize();
    }

    public void OpenPanel(Action<ClientsResponseData> callback) {
        // Same opening animation as Open, but reuses the current JsonValue and registers the
        // selection callback.
        base.Open(JsonValue);
        Initialize();
        transform.localScale = new Vector3(1, 0, 1);
        transform.localPosition = new Vector3(0, 200, 0);
        transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutQuad);
        transform.DOScaleY(1, 0.3f);
        CallBackHandle = callback;
    }

    public override void Close()
    {
        // Plays the reverse tween and only after it finishes resets the transform and calls
        // base.Close; an inactive panel closes at once since no tween would be visible.
        if (gameObject.activeSelf)
        {
            transform.DOLocalMoveY(200, 0.3f).SetEase(Ease.OutQuad);
            transform.DOScaleY(0, 0.3f).OnComplete(() =>
            {
                transform.localScale = Vector3.one;
                transform.localPosition = new Vector3(0, 0, 0);
                base.Close();
            });
        }
        else
        {
            base.Close();
        }
    }
    /// <summary>
    /// 创建池对象
    /// </summary>
    public class ButtonNode {
        public GameObject item;
        public Text timer;
        public Text name;
    }
} 
