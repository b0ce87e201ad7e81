/*
 * Shows the render coin account: the balance, coins bought, used and earned, and a paged history
 * list filtered by buy, use or earn. Open requests an unfiltered 10 item page, and its callback
 * fills the totals and fires the buy toggle, which sets ChangeTypeFlag to 1. Setting the flag to a
 * new value clears the list and pages from page 1 at 30 items per page. The replies are gathered
 * and then drawn into pooled rows by UpdateButton, and a request counter drops replies that belong
 * to an earlier filter. Close resets the flag, the page and the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class RenderMangerPanel : UIView
{

    public Button closeBtn;
    public Text ownText;
    public Text buyText;
    public Text earnText;
    public Text useText;
    public Button buyBtn;
    public Toggle buyRdToggle;
    public Toggle useRdToggle;
    public Toggle earnRdToggle;
    public Transform parent;
    public GameObject textPerfab;

    /// <summary>
    /// Indexed by flag minus one; HideOrShow activates only the matching title.
    /// </summary>
    public GameObject[] titles;

    private List<CoinRecordData> Items = new List<CoinRecordData>();

    /// <summary>
    /// Rows are created only when needed and are never destroyed; each redraw hides them all and
    /// reuses them.
    /// </summary>
    List<ButtonNode> buttonPool;

    public Text txtNoRecords;

    /// <summary>
    /// 0 means no filter is selected. Close writes this field directly, so resetting it sends no
    /// request.
    /// </summary>
    private int changeTypeFlag = 0;

    /// <summary>
    /// Incremented on every filter change, and compared with the value captured in
    /// RequestHistoryPage.
    /// </summary>
    private int historyRequestId = 0;

    private static UnityEngine.Events.UnityAction abv;

    private int PageIndex
    {
        get;
        set;
    }

    private int PageCount
    {
        get;
        set;
    }

    public int ChangeTypeFlag
    {
        get { return changeTypeFlag; }
        private set
        {
            // Picking the filter that is already active does not fetch again.
            if (changeTypeFlag == value)
            {
                return;
            }
            PageIndex = 1;
            if (Items != null)
            { Items.Clear(); }
            changeTypeFlag = value;
            historyRequestId++;
            RequestHistoryPage();
        }
    }

    private void RequestHistoryPage()
    {
        // Captures the current id so that a reply arriving after the filter changed is dropped.
        int requestId = historyRequestId;
        PCController.pcController.personGetCoinHistory(GetCoinData(ChangeTypeFlag, PageIndex, 30), (s, d) =>
            {
                if (requestId == historyRequestId)
                {
                    GetCoinCallBack(s, d);
                }
            });
    }

    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
            {
                Close();
            });

        buyBtn.onClick.AddListener(() =>
            {
                UIManger.Instance.OpenPanel<BuyRenderPanel>().Open();
            });

        buyRdToggle.onValueChanged.AddListener((n) =>
            {
                BuyRecordClick(n);
            });

        useRdToggle.onValueChanged.AddListener((n) =>
            {
                UseRecordClick(n);
            });

        earnRdToggle.onValueChanged.AddListener((n) =>
            {
                EarnRecordClick(n);
            });
        // Creates 30 hidden rows up front, one page's worth.
        CreateButton(30);
    }

    private void BuyRecordClick(bool state)
    {
        if (state)
        {
            ChangeTypeFlag = 1;
            // When CoinCallBack invokes onValueChanged directly, the toggle is not on yet, so this
            // turns it on. That fires BuyRecordClick again, but the setter ignores the repeated 1.
            this.buyRdToggle.isOn = true;
        }
    }

    private void UseRecordClick(bool state)
    {
        if (state)
        {
            ChangeTypeFlag = 2;
        }
    }

    private void EarnRecordClick(bool state)
    {
        if (state)
        {
            ChangeTypeFlag = 3;
        }
    }
    private void HideOrShow(int index)
    {
        for (int i = 0; i < titles.Length; i++)
        {
            // For example, flag 2 shows titles[1] and hides the rest; flag 0 hides all of them.
            if (index - 1 == i)
            {
                titles[i].SetActive(true);
            }
            else
            {
                titles[i].SetActive(false);
            }
        }
    }

    private void UpdateButton()
    {
        HideOrShow(ChangeTypeFlag);

        this.SetNoRecordMsg(Items.Count, true);

        if (CreateButton(Items.Count))
        {
            for (int i = 0; i < Items.Count; i++)
            {
                buttonPool[i].item.SetActive(true);
                // The amount is shown without its sign and with no decimals, so -15 is shown as
                // "15".
                buttonPool[i].text1.text = Math.Abs(Items[i].ChangeAmount).ToString("F0");

                string information = string.Empty;
                if (Items[i] != null)
                {
                    information = Items[i].Note;
                    // Rewrites a trailing ".00" as a count word. For example, "50.00渲染币" becomes
                    // "50个渲染币", and a note ending in "20.00" becomes "20个渲染币". Replace acts on
                    // every occurrence, and a match at index 0 is not counted.
                    if (information.IndexOf(".00渲染币") > 0)
                    {
                        information = information.Replace(".00渲染币", "个渲染币");
                    }
                    else if (information.IndexOf(".00") == information.Length - 3)
                    {
                        information = information.Replace(".00", "个渲染币");
                    }
                }

                // Buy and use records (flags 1 and 2) put the date in the second column and leave
                // the third empty; earn records (flag 3) show the note and then the date.
                buttonPool[i].text2.text = ChangeTypeFlag <= 2 ? Items[i].CreatedOn : information;

                buttonPool[i].text3.text = ChangeTypeFlag <= 2 ? string.Empty : Items[i].CreatedOn;
            }
        }
    }

    public override void Open()
    {
        base.Open();

        // A null type asks for all records; this reply is used only for the summary totals.
        PCController.pcController.personGetCoinHistory(GetCoinData(null, 1, 10), CoinCallBack);
        StartCoroutine(Wait());
    }

    private void CoinCallBack(bool state, GetCoinCostHistoryReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            ownText.text = data.Result.SummaryAmounts.CurrentBalance.ToString();
            buyText.text = data.Result.SummaryAmounts.TotalBuyAmount.ToString();
            useText.text = Math.Abs(data.Result.SummaryAmounts.TotalUsedAmount).ToString("F0");
            // Earned coins are derived as balance plus used minus bought. For example, a balance
            // of 50, used -30 and bought 60 gives 50 + 30 - 60 = 20.
            earnText.text = (data.Result.SummaryAmounts.CurrentBalance + Math.Abs(data.Result.SummaryAmounts.TotalUsedAmount) - data.Result.SummaryAmounts.TotalBuyAmount).ToString();
            // Invoking onValueChanged directly selects the buy records even if the toggle is not
            // on yet.
            this.buyRdToggle.onValueChanged.Invoke(true);
        }
    }

    private void GetCoinCallBack(bool state, GetCoinCostHistoryReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            // With more than 30 records, pages are requested one after another. With 75 records,
            // PageCount is 3, so pages 1 to 3 are appended, and the reply for page 4 only triggers
            // the draw.
            int count = data.Result.ChangeItems.RecordCount;
            if (count > 30)
            {
                // For example, 75 / 30f = 2.5, which rounds up to 3 pages.
                PageCount = Mathf.CeilToInt(count / 30f);

                if (PageIndex <= PageCount)
                {
                    foreach (var item in data.Result.ChangeItems.Items)
                    {
                        Items.Add(item);
                    }
                    PageIndex++;
                    RequestHistoryPage();
                }
                else
                {
                    UpdateButton();
                }
            }
            else
            {
                // A single page replaces the list with the reply's own list rather than appending
                // to it.
                Items = data.Result.ChangeItems.Items;
                UpdateButton();
            }
        }
    }


    /// <summary>
    /// index maps to ChangeTypeFlag, and null means no filter. Summary amounts are always
    /// requested.
    /// </summary>
    GetCustomerCoinHistoryRequestData GetCoinData(int? index, int pageIndex, int pageSize)
    {
        return new GetCustomerCoinHistoryRequestData()
        {
            CustomerID = ZFTools.GetCustomerID(),
            PageIndex = pageIndex,
            PageSize = pageSize,
            IsNeedSummaryAmounts = 1,
            ChangeTypeFlag = index,
        };
    }

    /// <summary>
    /// Grows the pool to count rows and hides every row. Without a prefab it returns false, so
    /// UpdateButton draws nothing.
    /// </summary>
    bool CreateButton(int count)
    {
        if (textPerfab == null)
        {
            return false;
        }

        if (buttonPool == null)
        {
            buttonPool = new List<ButtonNode>();
        }

        for (int i = buttonPool.Count; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(textPerfab);
            go.name = (i + 1).ToString();
            Transform trans = go.transform;
            // The world position is kept, then rotation and scale are reset so the row matches its
            // parent.
            trans.SetParent(parent, true);
            trans.localEulerAngles = Vector3.zero;
            trans.localScale = Vector3.one;

            ButtonNode button = new ButtonNode();
            button.item = go;
            // The prefab must have children named "1", "2" and "3" holding Text components.
            button.text1 = trans.Find("1").GetComponent<Text>();
            button.text2 = trans.Find("2").GetComponent<Text>();
            button.text3 = trans.Find("3").GetComponent<Text>();
            buttonPool.Add(button);
        }

        for (int i = 0; i < buttonPool.Count; i++)
        {
            buttonPool[i].item.SetActive(false);
        }

        return true;
    }

	public override void Close ()
	{
        if (this.gameObject.activeSelf)
        {
            // When the panel is visible, closing is left to the PanelMoveXEvent animation;
            // otherwise the base close runs at once.
            this.transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        }
        else
        {
            base.Close();
        }
        if (Items != null)
        {
            Items.Clear();
        }
        PageIndex = 1;
        // The backing field is set so that no history request is sent; the next filter choice then
        // counts as a change.
        changeTypeFlag = 0;
        StopAllCoroutines();
        for (int i = 0; i < buttonPool.Count; i++)
        {
            buttonPool[i].item.SetActive(false);
        }
        // Passing false clears the "no records" text even though the list is empty.
        this.SetNoRecordMsg(0, false);
	}

    IEnumerator Wait()
    {

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

    private void SetNoRecordMsg(int dataCount, bool NotFirstLoad)
    {
        // The "no records" message appears only after a real load returned zero items.
        if (dataCount == 0 && NotFirstLoad == true)
        {
            this.txtNoRecords.text = "目前尚无记录！";
        }
        else
        {
            this.txtNoRecords.text = string.Empty;
        }
    }

    /// <summary>
    /// One pooled history row: its GameObject and its three text columns.
    /// </summary>
    public class ButtonNode
    {
        public GameObject item;
        public Text text1;
        public Text text2;
        public Text text3;
    }
}
