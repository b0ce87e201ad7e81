/*
 * Shows a customer's saved house-layout solutions as a paged grid of reusable item buttons, with
 * keyword search, opening a solution's details, and multi-select delete. A request built from
 * ShowSolutionLayout goes out through PCController. The reply fills the pooled nodes via
 * RefreshHouseLayout, and each node's thumbnail is fetched by a GetSprite coroutine. Page 1
 * replies rebuild the page controller, whose page callback calls GetHouseSolution again. Clicks
 * come back from the nodes through CallBack and SelectCallBack, which are rebound on every
 * refresh. IsFirstLoad is cleared by the first reply, so OnEnable only loads once and
 * RefreshCurrentPage only works after that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 个人方案页面
/// </summary>
public class PersonSoluionPanel : MonoBehaviour
{
    /// <summary>
    /// 存放方案对象池
    /// </summary>
    List<SolutionButtonNode> solutionButonPool;
    /// <summary>
    /// 装修风格Id
    /// </summary>
    int id;
    public Text recordTxt;
    /// <summary>
    /// 方案项预制体
    /// </summary>
    public GameObject solutionPrefab;
    /// <summary>
    /// 方案项父级
    /// </summary>
    public Transform solutionParent;
    /// <summary>
    /// 搜索方案输入框
    /// </summary>
    public InputField mInput;
    /// <summary>
    /// 新客案例按钮
    /// </summary>
    public Button NewSolutionBtn;
    /// <summary>
    /// 搜索方案按钮
    /// </summary>
    public Button SearchBtn;
    public Sprite PicLoad;
    /// <summary>
    /// 方案数据
    /// </summary>
    List<GetHouseLayoutMutiData> houseLayoutMutiDataItems { get; set; }
    /// <summary>
    /// 分页管理器
    /// </summary>
    public PageManager pageController;
    /// <summary>
    /// 是否是首次进入方案
    /// </summary>
    [HideInInspector]public bool IsFirstLoad = true;
    /// <summary>
    /// Positions in houseLayoutMutiDataItems of the nodes currently ticked for deletion, filled by
    /// SelectCallBack and emptied by ClickDelect.
    /// </summary>
    private List<int> solutionIndex = new List<int>();

    /// <summary>
    /// Default thumbnail box applied before GetSprite fits the image to its aspect ratio.
    /// </summary>
    Vector2 SolutionSize = new Vector2(314.77f, 224.64f);
    bool selctionState;

    void Awake()
    {
        // Eight matches the request's PageSize, so one page normally fits the pool without growing
        // it.
        CreateSolutionPool(8);
        // Ending an edit searches even when the text is empty, which requests the unfiltered list;
        // the search button below only fires on non-empty text.
        mInput.onEndEdit.AddListener(n => GetHouseSolution(mInput.text, 1));
        SearchBtn.onClick.AddListener(() => { if (!string.IsNullOrEmpty(mInput.text)) { GetHouseSolution(mInput.text, 1); } });
        NewSolutionBtn.onClick.AddListener(() => PCController.pcController.BeginNewDesign());
    }
    void OnEnable()
    {
        if (IsFirstLoad)
        {
            GetHouseSolution(mInput.text, 1);
        }
    }
    /// <summary>
    /// 请求方案先列表
    /// </summary>
    /// <param name="key">关键词</param>
    /// <param name="index">页码</param>
    public void GetHouseSolution(string key, int index)
    {
        // The property builds a new request object on every call, so setting the name and page
        // here never changes a shared instance.
        GetHouseLayoutSolutionsRequestData request = ShowSolutionLayout;
        request.SolutionName = key;
        request.PageIndex = index;
        //每次重新加载回复默认图片
        foreach (SolutionButtonNode node in solutionButonPool)
        {
            // Every pooled node is reset to the placeholder and spinner before the request, so
            // stale thumbnails from the previous page don't show while waiting.
            node.ImageShow.sprite = PicLoad;
            node.Loading.SetActive(true);
        }
        PCController.pcController.personGetHouseLayoutSolutions(request, (bool state, GetHouseLayoutSolutionResponseResultData data) =>
        {
            if (state && data.IsOperationSuccess)
            {
                // The message is shown only when the reply reports zero records.
                recordTxt.text = data.Result.RecordCount > 0 ? string.Empty : "没有加载到数据";
                RefreshHouseLayout(data.Result.Solutions);

                //当选择首页时
                if (index == 1)
                {
                    //重置界面控制器
                    pageController.ResetPageControllerState();
                    //重置界面
                    pageController.RefreshPageState(Mathf.CeilToInt(data.Result.RecordCount / 8f), (int page) => { GetHouseSolution(mInput.text, page); });
                    // Returning here skips SetPageControllerState, which is only used for pages
                    // other than the first.
                    return;
                }
                //设置界面
                pageController.SetPageControllerState();
            }
            else
            {
                // Choosing the reload button retries from page 1 with the current search text;
                // cancelling does nothing.
                GlobalAlterPanel.Instance.Open("别紧张，试试刷新一下页面~", "取消", "刷新", "竟然刷新失败了", (reload) =>
                {
                    if (reload)
                        GetHouseSolution(mInput.text, 1);
                });
            }
        });
    }
    /// <summary>
    /// 刷新当前界面
    /// </summary>
    public void RefreshCurrentPage()
    {
        // Before the first reply there is no current page to reload, and OnEnable will do the
        // first load anyway.
        if (!IsFirstLoad)
        {

            GetHouseSolution(mInput.text, pageController.CurrentIndex);
        }
    }

    /// <summary>
    /// Grows the pool up to count without ever shrinking it, then hides every node;
    /// RefreshHouseLayout re-shows only as many as the data has. Returns false only when no prefab
    /// is assigned.
    /// </summary>
    bool CreateSolutionPool(int count)
    {
        if (solutionPrefab == null)
            return false;

        if (solutionButonPool == null)
        {
            solutionButonPool = new List<SolutionButtonNode>();
        }
        int poolCount = solutionButonPool.Count;
        // Starts at the current pool size, so a call with count at or below it creates nothing,
        // e.g. a pool of 8 and count 10 adds nodes 9 and 10.
        for (int i = poolCount; i < count; i++)
        {
            GameObject item = GameObject.Instantiate(solutionPrefab);
            item.name = (i + 1).ToString();
            Transform m_transform = item.transform;
            // Keeps world position on reparenting; rotation and scale are then reset so items line
            // up inside the parent.
            m_transform.SetParent(solutionParent, true);
            m_transform.localEulerAngles = Vector3.zero;
            m_transform.localScale = Vector3.one;
            SolutionButtonNode node = item.GetComponent<SolutionButtonNode>();
            if (node == null)
                node = item.AddComponent<SolutionButtonNode>();
            // The index given to each node is its position in the pool, which lines up with the
            // position in the data list passed to ClickSolution and SelectCallBack.
            node.index = i;
            node.item = item;
            solutionButonPool.Add(node);

        }
        for (int i = 0; i < solutionButonPool.Count; i++)
        {
            if (solutionButonPool[i].item != null)
                solutionButonPool[i].item.SetActive(false);
        }
        return true;
    }
    /// <summary>
    /// 刷新方案列表
    /// </summary>
    /// <param name="data"></param>
    void RefreshHouseLayout(List<GetHouseLayoutMutiData> data)
    {
        if (IsFirstLoad)
        {
            IsFirstLoad = false;
        }
        // Nodes are filled only when ZFTools reports scene 0 as current; otherwise the reply is
        // ignored apart from clearing IsFirstLoad.
        if (ZFTools.IsCurrentScene(0))
        {
            houseLayoutMutiDataItems = data;
            if (CreateSolutionPool(data.Count))
            {
                for (int i = 0; i < data.Count; i++)
                {
                    if (solutionButonPool[i] == null)
                        continue;
                    solutionButonPool[i].item.SetActive(true);
                    solutionButonPool[i].timerText.text = data[i].UpdatedOn;
                    solutionButonPool[i].nameText.text = data[i].SolutionName;
                    // A range type of 0 shows the first label; every other value shows the second.
                    solutionButonPool[i].item.transform.Find("RangeText").GetComponent<Text>().text = (data[i].SolutionRangeType == 0) ? " 办 公" : " 民 用"
                        ;
                    if (!string.IsNullOrEmpty(data[i].SmallImageFullName))
                    {
                        CoroutineRunner.Instance.StartCoroutineRunner(GetSprite(data[i].SmallImageFullName, solutionButonPool[i].ImageShow, solutionButonPool[i].Loading));
                    }
                    else
                    {
                        solutionButonPool[i].ImageShow.sprite = null;
                        solutionButonPool[i].Loading.SetActive(false);
                    }
                    // Removing before adding keeps each handler subscribed once, however many
                    // times the page is refreshed.
                    solutionButonPool[i].CallBack -= ClickSolution;
                    solutionButonPool[i].SelectCallBack -= SelectCallBack;
                    solutionButonPool[i].CallBack += ClickSolution;
                    solutionButonPool[i].SelectCallBack += SelectCallBack;
                }
            }
        }
    }
    /// <summary>
    /// 点击具体方案响应
    /// </summary>
    /// <param name="index"></param>
    void ClickSolution(int index)
    {
        // Solutions of another range type are not opened; confirming the alert goes to CallBack,
        // which closes this panel and returns to the home panel.
        if (houseLayoutMutiDataItems[index].SolutionRangeType != PCController.CurrentRangeType)
        {
            var alert = UIManger.Instance.OpenPanel<PersonAlertPanel>();
            alert.alertMessage("选择的类型不匹配，无法操作，如果查看请切换类型。", "取消", "确定", CallBack);
            return;
        }
        if (houseLayoutMutiDataItems[index].ProviderVersion == 2)
        {
            var alert = UIManger.Instance.OpenPanel<PersonAlertPanel>();
            alert.alertMessage("电脑端暂时不支持查看精准量房方案，请使用iPad进行查看", string.Empty, "确定", a =>
             {
             });
            return;
        }
        ZFTools.OpenLoadingPanel("正在加载");
        // The detail reply is handled by GetCallBack, which reads id to initialise the details
        // panel.
        PCController.pcController.personGetHouseLayoutSolutionDetails(ZFTools.GetCustomerID(), houseLayoutMutiDataItems[index].SolutionGUID, GetCallBack);
        id = houseLayoutMutiDataItems[index].SolutionID;

    }
    /// <summary>
    /// 当选择的类型和当前类型不一致时
    /// </summary>
    /// <param name="state"></param>
    void CallBack(bool state)
    {
        if (state)
        {
            Close();
            //这里进行关闭操作，然后回到首页
            var panel = UIManger.Instance.OpenPanel<PersonHomePanel>();
            panel.Open();
            panel.ClickBaic();
        }
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    void Close()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 请求具体方案列表响应
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    void GetCallBack(bool state, GetHouseLayoutSolutionDetailReponseResultData data)
    {
        // The loading panel opened in ClickSolution is closed on every path through this method.
        if (data.IsOperationSuccess)
        {
            if (data.Result == null)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有正确加载到样板间", 2);
                ZFTools.CloseLoadingPanel();
                return;
            }
            var solutionDetail = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
            solutionDetail.Initialize(data.Result, id, false);
            solutionDetail.Open();
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 3);
        }
        //关闭加载界面
        ZFTools.CloseLoadingPanel();
    }
    /// <summary>
    /// 选择方案状态
    /// </summary>
    public bool SelectionState
    {
        get { return selctionState; }
        set
        {
            // Assigning the same value does nothing, so nodes are only told when the state
            // actually flips.
            if (selctionState == value)
                return;
            selctionState = value;
            for (int i = 0; i < solutionButonPool.Count; i++)
            {
                solutionButonPool[i].SelectImageState(value);
            }
        }
    }
    /// <summary>
    /// 点击删除响应
    /// </summary>
    void ClickDelect()
    {
        // Flips selection mode; the loop below then sends one delete request per ticked item.
        SelectionState = !SelectionState;
        if (solutionIndex != null)
        {
            for (int i = 0; i < solutionIndex.Count; i++)
            {
                PCController.pcController.personDeleteHouseLayoutSolution(
                    ZFTools.GetCustomerID(), houseLayoutMutiDataItems[solutionIndex[i]].SolutionGUID, (bool state,
                    DeleteHouseLayoutSolutionReponseResultData data) =>
                    {
                        if (!state || !data.IsOperationSuccess)
                        {
                            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
                        }
                    });
            }
            // The reload in Wait runs after one frame, not after the delete replies arrive.
            solutionIndex.Clear();
            CoroutineRunner.Instance.StartCoroutine(Wait());
        }
    }
    /// <summary>
    /// 等一帧
    /// </summary>
    /// <returns></returns>
    IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        GetHouseSolution(mInput.text, 1);
    }

    public void SelectCallBack(int index, bool flag)
    {
        if (flag)
        {
            solutionIndex.Add(index);
        }
        else
        {
            // Remove drops only the first matching entry, so an index added twice stays in the
            // list once.
            solutionIndex.Remove(index);
        }
    }
    /// <summary>
    /// 展位图加载
    /// </summary>
    /// <param name="str"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    IEnumerator GetSprite(string str, Image image, GameObject loading)
    {
        WWW sprite = new WWW(str);
        yield return sprite;
        if (image != null)
        {
            if (string.IsNullOrEmpty(sprite.error) && sprite.isDone)
            {
                Texture2D temp = sprite.texture;
                Sprite t = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(0.5f, 0.5f));
                RectTransform showRectTransform = image.transform as RectTransform;
                image.sprite = t;
                // Resets to the default box first, so the fit below starts from the same size each
                // time.
                image.rectTransform.sizeDelta = SolutionSize;
                if (temp.width > temp.height)
                {
                    // Wider images keep the box width and scale height, e.g. an 800x400 texture in
                    // a 314.77-wide box gets a height of 400 × 314.77 / 800 ≈ 157.39, assuming the
                    // anchors don't stretch.
                    image.rectTransform.sizeDelta = new Vector2(image.rectTransform.rect.width, temp.height * (image.rectTransform.rect.width / temp.width));
                }
                else
                {
                    image.rectTransform.sizeDelta = new Vector2(temp.width * (image.rectTransform.rect.height / temp.height), image.rectTransform.rect.height);
                }
            }
            else
            {
                image.sprite = null;
                // On a failed download the coroutine ends here, before the loading object is
                // hidden.
                yield break;
            }
        }
        if (loading != null)
        {
            loading.SetActive(false);
        }

    }
    /// <summary>
    /// 个人方案页面请求方案请求体
    /// </summary>
    GetHouseLayoutSolutionsRequestData ShowSolutionLayout
    {
        get
        {
            // PageSize 8 ties this request to the pool size and to the /8f page count in
            // GetHouseSolution.
            return new GetHouseLayoutSolutionsRequestData()
            {
                LoginCustomerID = ZFTools.GetCustomerID(),//用户ID
                SolutionAuthorityTypes = new int[] { 0 },
                Status = new int[] { 1, 2, 3, 4, 5, 6, 7 },
                OrderBy = 8,
                IsOrderByDescending = true,//按创建时间降序
                IsOlnyCustomerFavorite = false,//仅返回客户的收藏布局
                IsListCustomerAllSolutions = true,//请求客户所有的布局
                PageSize = 8
            };
        }
    }
}
