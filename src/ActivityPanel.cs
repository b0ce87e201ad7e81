/*
 * Lists reminders as a column of buttons and shows the chosen one's page in an embedded browser.
 * Open starts at PageIndex and asks PCController for pages of 10. Each callback adds one button
 * and one RemindersData entry per record, advances PageIndex and requests the next page, so
 * requests chain until PageIndex passes PageCount. buttonPool and reminderData stay index-aligned
 * with the button names, and Close resets both lists and PageIndex for the next Open.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

public class ActivityPanel : UIView
{
    public Button closeBtn;
    public Transform parent;
    public GameObject buttonPrefab;
    public Browser brower;
    public Text txtNoRecords;
    int PageIndex
    { get; set; }
    int PageCount
    { get; set; }
    public class ButtonNode
    {
        public GameObject item;
        public Image image;
        public Text text;
    }
    /// <summary>
    /// Parallel to reminderData: entry i in both lists belongs to the button named i+1.
    /// </summary>
    List<ButtonNode> buttonPool = new List<ButtonNode>();
    List<RemindersData> reminderData = new List<RemindersData>();

    Color selectColor = new Color(80f / 255, 165f / 255, 81f / 255, 255f / 255);
    Color defaultColor = new Color(1, 1, 1, 1);
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        brower = transform.GetComponentInChildren<Browser>();
        PageIndex = 1;

        brower.onNavStateChange += () =>
        {
            if (brower.IsLoadingRaw)
            {
                ZFTools.OpenLoadingPanel("正在加载，请稍候...");
            }
            else
            {
                ZFTools.CloseLoadingPanel();
            }
        };
    }
    public override void Open()
    {
        base.Open();
        UpdateActivity(PageIndex);

    }

    void UpdateActivity(int pageIndex)
    {
        // Opened for every page request; the browser handler from Init closes it once a selected
        // page has loaded, and the callback closes it directly on error or when there are no
        // records.
        ZFTools.OpenLoadingPanel("正在加载，请稍候...");
        GetReminderRequestData data = new GetReminderRequestData();
        data.CustomerID = ZFTools.GetCustomerID();
        data.IsOnlyPopup = false;
        data.IsAllArchivedIDsRequired = false;
        data.PageSize = 10;
        PCController.pcController.personGetReminder(data, pageIndex, GetReminderCallBack);
    }
    private void GetReminderCallBack(bool state, GetReminderReponseResultData data)
    {
        if (data.IsOperationSuccess)
        {
            int count = data.Result.RecordCount;
            // Ten matches the PageSize sent in UpdateActivity; for example, RecordCount 23 gives
            // PageCount 3.
            PageCount = Mathf.CeilToInt(count / 10f);
            if (PageIndex <= PageCount)
            {
                // i runs over the overall positions of this page's records, so page 2 of 23
                // records gives i from 10 to 19.
                for (int i = (PageIndex - 1) * 10; i < (PageIndex - 1) * 10 + data.Result.Reminders.Count; i++)
                {
                    GameObject go = Instantiate(buttonPrefab);
                    // The 1-based position stored in the name is what CallBack parses to find the
                    // matching entry.
                    go.name = (i + 1).ToString();
                    go.transform.SetParent(parent);
                    go.transform.localEulerAngles = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    ButtonNode node = new ButtonNode();
                    node.item = go;
                    node.image = go.transform.GetComponent<Image>();
                    node.text = go.transform.Find("Text").GetComponent<Text>();
                    go.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CallBack(go);
                    });
                    buttonPool.Add(node);
                    // Both branches read index i - 10*(PageIndex-1) in this page's Reminders; on
                    // page 1 that is just i, and on page 2 i=13 reads index 3.
                    if (i >= 10)
                        reminderData.Add(data.Result.Reminders[Math.Abs(10 * (PageIndex - 1) - i)]);
                    else
                        reminderData.Add(data.Result.Reminders[i]);


                }
                PageIndex++;
                // After the last page, every collected title is shown and the first entry is
                // selected. The request below then asks for page PageCount+1, whose callback
                // enters the else branch.
                if (PageIndex > PageCount)
                {
                    for (int i = 0; i < reminderData.Count; i++)
                    {
                        buttonPool[i].item.SetActive(true);
                        buttonPool[i].text.text = reminderData[i].Title;
                    }

                    if (count > 0)
                        CallBack(buttonPool[0].item);
                }
                UpdateActivity(PageIndex);
            }
            else
            {
                // Reached for the page after the last one, or at once when RecordCount is 0
                // (PageCount 0 is less than PageIndex 1); with no records, only the loading panel
                // is closed.
                for (int i = 0; i < reminderData.Count; i++)
                {
                    buttonPool[i].item.SetActive(true);
                    buttonPool[i].text.text = reminderData[i].Title;
                }
                if (count > 0)
                    CallBack(buttonPool[0].item);
                else
                    ZFTools.CloseLoadingPanel();
            }
            // Shows the no-records text only when nothing was collected.
            SetNoRecordMsg(true);
        }
        else
        {
            ZFTools.CloseLoadingPanel();
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3f);
        }
    }

    private void CallBack(GameObject go)
    {
        int count = 0;
        // The position comes from the name set when the button was created; a name that does not
        // parse leaves the selection and page unchanged.
        if (int.TryParse(go.name, out count))
        {
            for (int i = 0; i < buttonPool.Count; i++)
            {
                if (count - 1 == i)
                {
                    buttonPool[i].image.color = selectColor;
                    buttonPool[i].text.color = Color.white;
                }
                else
                {
                    buttonPool[i].image.color = defaultColor;
                    buttonPool[i].text.color = new Color(96f / 255, 96f / 255, 96f / 255);
                }
            }
            // Setting the URL makes the browser navigate, and the nav-state handler from Init
            // shows and hides the loading panel.
            SetUrl(reminderData[count - 1].Url);
        }

    }

    private void SetUrl(string url)
    {
        brower.Url = url;
    }

    /// <summary>
    /// Passing false always clears the text, as Close does.
    /// </summary>
    private void SetNoRecordMsg(bool NotFirstLoad)
    {
        if (reminderData.Count == 0 && NotFirstLoad)
            txtNoRecords.text = "目前尚无记录！";
        else
            txtNoRecords.text = string.Empty;
    }
    public override void Close()
    {
        if (this.gameObject.activeSelf)
        {
            this.transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
        }
        else
        {
            base.Close();
        }
        SetNoRecordMsg(false);
        // Resetting to page 1 and emptying both lists lets the next Open rebuild them with
        // matching indices.
        PageIndex = 1;
        buttonPool.Clear();
        reminderData.Clear();
        if (parent.childCount > 0)
        {
            // The loop stops at index 1, so the first child under parent is kept while all later
            // buttons are destroyed.
            for (int i = parent.childCount - 1; i >= 1; i--)
            {
                Destroy(parent.GetChild(i).gameObject);
            }

        }
    }
}
