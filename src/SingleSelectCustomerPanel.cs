/*
 * Shows a paged, searchable customer list and passes the clicked customer to the caller's
 * callback. Every request asks `PCController` for 10 items of one page. `SearchCallBack` stores
 * the items, derives `pageCount` and refreshes the pooled rows and paging buttons. `Init` must run
 * first to build the pool of 10 rows that `Refresh` fills. `OpenPanel` then resets to page 1 and
 * stores the callback that `ClickBack` invokes before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

public class SingleSelectCustomerPanel : UIView
{
    public Button closeBtn;
    public InputField searchInput;

    public GameObject customItemPrefab;
    public Transform viewParent;

    public GameObject nextPage;
    public GameObject previousPage;
    public Button AddBtn;

    /// <summary>
    /// Ten reused rows. Each row's GameObject name is its pool index, which `ClickBack` parses back
    /// into an item index.
    /// </summary>
    private List<ButtonNode> _buttonPool;

    private int pageCount { get; set; }
    private int pageIndex = 1;

    private List<ClientsResponseData> Items { get; set; }
    private int dataCount;
    public Action<ClientsResponseData> CallBackHandle;

    private void PreviousPage(GameObject go)
    {
        // Postfix decrement: the old value is compared and the decremented one kept, so page 3
        // becomes 2.
        pageIndex = pageIndex-- >= 1 ? pageIndex : 1;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 10, pageIndex);

    }
    private void NextPage(GameObject go)
    {
        // The old value is compared with `pageCount`, so page 2 of 5 becomes 3 and page 5 of 5
        // stays 5.
        pageIndex = pageIndex++ >= pageCount ? pageCount : pageIndex;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 10, pageIndex);

    }
    public override void Init()
    {
        closeBtn.onClick.AddListener(() => { Close(); });
        EventTriggerListener.Get(nextPage).onClick = NextPage;
        EventTriggerListener.Get(previousPage).onClick = PreviousPage;
        searchInput.onValueChanged.AddListener((n) =>
        {
            // Each keystroke requests page 1 of the matching results and resets pageIndex.
            pageIndex = 1;
            PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), n, SearchCallBack, 10, 1);
        });
        AddBtn.onClick.AddListener(() => {
            UIManger.Instance.OpenPanel<CreateCustomPanel>().Open();
            CreateCustomPanel.fromSingleItem = true;
        });
        CreateButtonPool(10);
    }

    public void Initialize()
    {
        previousPage.SetActive(false);
        nextPage.SetActive(false);
        pageIndex = 1;
        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), string.Empty, SearchCallBack, 10, 1);
    }

    void SearchCallBack(bool state, GetCustomerClientsData data)
    {
        // A failed request changes nothing, so the previous rows and paging buttons stay as they
        // were.
        if (data.IsOperationSuccess)
        {
            dataCount = data.Result.RecordCount;
            Items = data.Result.Items;
            // Rounds up: 23 records give 3 pages, and 0 records give 0, which hides both paging
            // buttons.
            pageCount = Mathf.CeilToInt(data.Result.RecordCount / 10f);
            Refresh();
            IsShowPageButton();
        }
    }
    /// <summary>
    /// 开启面板
    /// </summary>
    public void OpenPanel(Action<ClientsResponseData> callback)
    {
        base.Open();
        Initialize();
        CallBackHandle = callback;

    }
    /// <summary>
    /// 刷新面板
    /// </summary>
    void Refresh()
    {
        // A null result keeps the rows that were already shown.
        if (Items != null)
        {

            // `Items` may hold at most as many entries as the pool, which is 10 to match the
            // requested page size; more would index past `_buttonPool`. Each visible row gets
            // `ClickBack`, replacing any earlier handler.
            for (int i = 0; i < Items.Count; i++)
            {
                _buttonPool[i].name.text = Items[i].Name;
                _buttonPool[i].timer.text = Items[i].CreatedOn;
                _buttonPool[i].item.SetActive(true);
                EventTriggerListener.Get(_buttonPool[i].item).onClick = ClickBack;
            }

            for (int i = Items.Count; i < _buttonPool.Count; i++)
            {
                _buttonPool[i].item.SetActive(false);
            }
        }
    }


    void ClickBack(GameObject go)
    {
        // The row name set in `CreateButtonPool` is its index, so row 4 returns `Items[4]` of the
        // current page.
        var index = int.Parse(go.name);
        if (CallBackHandle != null)
            CallBackHandle(Items[index]);
        Close();
    }

    void IsShowPageButton()
    {
        // With a single page both buttons are hidden.
        if (pageCount > 1)
        {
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
            else
            {
                previousPage.SetActive(true);
                nextPage.SetActive(true);
            }
        }
        else
        {
            previousPage.SetActive(false);
            nextPage.SetActive(false);
        }
    }
    /// <summary>
    /// 创建按钮池
    /// </summary>
    /// <returns></returns>
    bool CreateButtonPool(int count)
    {
        // Without a prefab no rows are created and the method reports false.
        if (customItemPrefab == null)
            return false;

        if (_buttonPool == null)
            _buttonPool = new List<ButtonNode>();


        // Starts at the current pool size, so a second call only adds the rows still missing up to
        // `count`.
        for (int i = _buttonPool.Count; i < count; i++)
        {
            //实例化条目  
            GameObject item = Instantiate(customItemPrefab);
            item.name = i.ToString();
            var rectTransform = item.transform;
            //加入模板列表中
            rectTransform.SetParent(viewParent, true);
            rectTransform.localEulerAngles = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            var name = rectTransform.Find("title").GetComponent<Text>();
            var timer = rectTransform.Find("timer").GetComponent<Text>();

            ButtonNode node = new ButtonNode();
            node.item = item;
            node.name = name;
            node.timer = timer;
            _buttonPool.Add(node);
        }

        //初始化方案按钮
        for (int i = 0; i < _buttonPool.Count; i++)
        {
            //隐藏所有按钮
            _buttonPool[i].item.SetActive(false);
        }

        return true;
    }

    public class ButtonNode
    {
        public GameObject item;
        public Text timer;
        public Text name;
    }
}
