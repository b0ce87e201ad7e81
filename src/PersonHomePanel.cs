/*
 * Drives the signed-in user's home screen. It has a left menu that moves a highlight bar and swaps
 * three sub-panels, a paged customer list drawn from a reusable pool of rows, and a switch between
 * two range types. It also handles version checks, logoff and a reminder popup that is fetched
 * page by page. Server calls go through PCController with callbacks that write results into this
 * panel's fields and then redraw. Init must run first to wire listeners and build the row pool.
 * Open rebuilds the menu list and resolves name and avatar, and Close clears login data, stops
 * coroutines and hides the sub-panels.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PersonHomePanel : UIView
{
    /// <summary>
    /// Invoked from OnCallBack with the clicked row's data, before that row gets its CustomerID
    /// stamped and is stored as the current selection.
    /// </summary>
    public Action<ClientsResponseData> SetCusotmerDataDetailHandel;
    public Button selfDataBtn;
    public Transform ButtonTrans;
    public RectTransform BGtransform;
    public Button customMgrBtn;
    public Button basicBtn;
    public Button solutionBtn;
    public Text selfText;
    public RawImage selfImage;
    public GameObject vipImage;
    /// <summary>
    /// Captured in Init from the avatar's starting texture, so RefreshSelfInfo can fall back to it
    /// when there is no URL or the panel is inactive.
    /// </summary>
    Texture2D defaultTexture;
    public Toggle singleItemBtn;
    public Toggle selfBtn;
    public Toggle designBtn;
    public Button createBtn;
    public Button searchBtn;
    public InputField searchInput;
    public Button activityBtn;
    public Button renderBtn;
    public Button abortBtn;
    public Button versionBtn;
    public Button quitBtn;
    public GameObject civeAndOfficeGame;
    public Button VersionChangeBtn;
    public Button VersionChangeBtn2;
    public Text CiveText;
    public Text OfficeText;
    public GameObject clientInfoGameObject;
    public GameObject basicGameObject;
    public GameObject personSolutionGameObject;

    /// <summary>
    /// 移动的按钮背景
    /// </summary>
    public Transform ButtonBG;

    private DeviceAutoLoginResponseResultData LoginData;
    private MutilDeviceLoginReponseResultData NewLoginData;
    private GetCustomerInfoData infoData;
    private string newVersionDownloadURL;
    /// <summary>
    /// Set by every search and by the customer button so that page requests built in SearchCallBack
    /// repeat the same filter; empty means no filter.
    /// </summary>
    private string searchKey = string.Empty;

    /// <summary>
    /// Rebuilt by RefreshButtons from the active children of ButtonTrans; its order decides where
    /// SetLeftBtnState moves the highlight bar.
    /// </summary>
    private List<Button> ActiveButtons = new List<Button>();

    /// <summary>
    /// Reminder paging accumulates entries here across calls to UpdateActivityCallBack;
    /// popTextureList and popStr are handed to ShowActivityPanel as parallel lists.
    /// </summary>
    private List<RemindersData> remindersItem = new List<RemindersData>();
    private List<string> popTextureList = new List<string>();
    private List<string> popStr = new List<string>();

    private Color selectColor = new Color(80.0f / 255, 165.0f / 255, 81.0f / 255);
    private Color defaultColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Makes the first switch to the self toggle reload the customer list unconditionally; later
    /// switches reload only when the colour check in Init passes.
    /// </summary>
    private bool firstToMine = true;

    /// <summary>
    /// One reusable customer row; index is its fixed slot in the pool, and a click reports that
    /// slot so OnCallBack can look up Items at the same position.
    /// </summary>
    public class ButtonNode
    {
        public GameObject item;
        public Button button;
        public Text import;
        public Text name;
        public Text phone;
        public Text timer;
        public int index;
        public Action<int> CallBack;
        public ButtonNode(GameObject item, Button button, Text import, Text name, Text phone, Text timer,int index)
        {
            this.item = item;
            this.button = button;
            this.import = import;
            this.name = name;
            this.phone = phone;
            this.timer = timer;
            this.index = index;

            // The lambda captures the constructor's index, so the slot number never changes even
            // though the data shown in the row does.
            this.button.onClick.AddListener(() =>
            {
                if (CallBack != null)
                    CallBack(index);
            });
        }
    }
    /// <summary>
    /// 当前页数
    /// </summary>
    int pageCount { get; set; }

    /// <summary>
    /// Holds the current page of customers; rows in _buttonPool are matched to it by position.
    /// </summary>
    List<ClientsResponseData> Items { get; set; }

    /// <summary>
    /// Stays -1 until a range switch is requested, then holds the requested type until
    /// RangeTypeCallBack commits it to PCController.CurrentRangeType on success.
    /// </summary>
    int rangeTypeIndex = -1;

    /// <summary>
    /// Wires all listeners, so it must run once before Open; adding them a second time would fire
    /// every handler twice.
    /// </summary>
    public override void Init() {
        selfDataBtn.onClick.AddListener(() => UIManger.Instance.OpenPanel<CustomerDataInfoPanel>().Open());
        customMgrBtn.onClick.AddListener(ClickCustomerBtn);
        basicBtn.onClick.AddListener(ClickBasicInfoBtn);
        solutionBtn.onClick.AddListener(ClickSolutionBtn);
        createBtn.onClick.AddListener(() => UIManger.Instance.OpenPanel<CreateCustomPanel>().Open());


        // The search button and finishing an edit run the same query: first page, eight per page,
        // with the text saved to searchKey for later page requests.
        searchBtn.onClick.AddListener(() =>
        {
            searchKey = searchInput.text;
            PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 8, 1);//搜索按钮
        });
        searchInput.onEndEdit.AddListener((string n) =>
        {
            searchKey = searchInput.text;
            PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), searchInput.text, SearchCallBack, 8, 1);//搜索按钮
        });

        // Fires on both on and off, so the isOn check keeps the reload and the single-product
        // close to the moment the toggle turns on.
        selfBtn.onValueChanged.AddListener(a =>
        {
            if (selfBtn.isOn)
            {

                if (firstToMine || customMgrBtn.GetComponent<Image>().color == ZFTools.BrandGreen) {
                    if (firstToMine)
                    {
                        firstToMine = false;
                    }
                    // Invoking the click runs both customMgrBtn listeners in the order they were
                    // added: ClickCustomerBtn swaps the sub-panels, then the lambda below reloads
                    // page one with no filter.
                    customMgrBtn.onClick.Invoke();
                }

                UIManger.Instance.OpenPanel<ShowSingleProduct>().Close();
            }
        });

        designBtn.onValueChanged.AddListener(a =>
        {
            if (designBtn.isOn)
            {
                PCController.pcController.BeginNewDesign();
            }
        });

        // This second listener clears the filter, so returning to the customer tab always shows
        // the full list from page one.
        customMgrBtn.onClick.AddListener(() =>
        {
            searchKey = string.Empty;
            PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), string.Empty, SearchCallBack, 8, 1);
        });
        singleItemBtn.onValueChanged.AddListener(a =>
        {
            if (singleItemBtn.isOn)
            {
                UIManger.Instance.OpenPanel<ShowSingleProduct>().Open();
            }
        });
        abortBtn.onClick.AddListener(() => {
           
        });

        // The label shows the running Application.version next to the update text.
        versionBtn.GetComponentInChildren<Text>().text = "版本更新 (" + Application.version + ")";
        activityBtn.onClick.AddListener(() => UIManger.Instance.OpenPanel<ActivityPanel>().Open());
        renderBtn.onClick.AddListener(() => UIManger.Instance.OpenPanel<RenderMangerPanel>().Open());
        abortBtn.onClick.AddListener(() => UIManger.Instance.OpenPanel<AbortUsPanel>().Open());
        quitBtn.onClick.AddListener(() => UIManger.Instance.OpenPanel<PersonAlertPanel>().alertMessage("确定要退出吗?", "取消","确定", alertMessageCallback));
        // CiveText's alpha is 1 only while range type 1 is current (see VersionChangeState), so
        // both buttons request the other type, which makes them a toggle.
        VersionChangeBtn.onClick.AddListener(() => { VersionChangeClick(CiveText.color.a); });
        VersionChangeBtn2.onClick.AddListener(() => { VersionChangeClick(CiveText.color.a); });
        versionBtn.onClick.AddListener(() =>
        {
            PCController.pcController.checkVersion(myCheckVersionCallback);
        });
        // Must be read before RefreshSelfInfo replaces the texture, otherwise the fallback would
        // be a downloaded avatar.
        defaultTexture = selfImage.mainTexture as Texture2D;
        // The pool size of 8 matches the page size of 8 passed to every personalGetCustomerClients
        // call in this class.
        CreateButtonPool(8);
        singleItemBtn.gameObject.SetActive(true);
    }

    public void ClickBaic() {
        basicBtn.onClick.Invoke();
    }

    /// <summary>
    /// A value of 1 requests range type 0; any other value requests type 1.
    /// </summary>
    public void SetCivleOrOffice(int tempValue) {
        StopCoroutine(Waitfor());
        VersionChangeClick(tempValue);
    }
    /// <summary>
    /// Shows the loading panel and sends the request; the panel is closed in RangeTypeCallBack on
    /// failure or in MenuCallBack after a success.
    /// </summary>
    private void VersionChangeClick(float value) {
        if (value == 1f) {
            rangeTypeIndex = 0;
            ZFTools.OpenLoadingPanel("正在切换,请稍候...");
            PCController.pcController.personUpdateRangeType(0, RangeTypeCallBack);

        }
        else {
            rangeTypeIndex = 1;
            ZFTools.OpenLoadingPanel("正在切换,请稍候...");
            PCController.pcController.personUpdateRangeType(1, RangeTypeCallBack);
        }
    }
    /// <summary>
    /// Waits three end-of-frame steps after Open before reading PCController.IsCanRange, then shows
    /// or hides the range switch.
    /// </summary>
    IEnumerator Waitfor() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SwitchRangeType(PCController.IsCanRange);
    }

    /// <summary>
    /// When switching is not allowed the container is hidden and the knob is left where it is.
    /// </summary>
    void SwitchRangeType(bool state) {
        civeAndOfficeGame.SetActive(state);
        if (!state) return;
        VersionChangeState();
    }

    void VersionChangeState() {
        // Type 1 slides the knob to x -45 and makes CiveText opaque; any other type slides it to x
        // 45 and makes OfficeText opaque. VersionChangeClick reads that alpha back to pick the
        // next request.
        if (PCController.CurrentRangeType == 1) {
            VersionChangeBtn.gameObject.transform.DOLocalMove(new Vector3(-45, -2, 0), 1f).SetEase(Ease.InOutFlash).OnComplete(() =>
            {
                CiveText.color = new Color(0.5f, 0.5f, 0.5f, 1); 
                OfficeText.color = new Color(0.4f,0.4f,0.4f,0.5f);
            });
        }
        else {
            VersionChangeBtn.gameObject.transform.DOLocalMove(new Vector3(45, -2, 0), 1f).SetEase(Ease.InOutFlash).OnComplete(() => {
                CiveText.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                OfficeText.color = new Color(0.4f, 0.4f, 0.4f, 1f);
            }); 

        }
    }

    /// <summary>
    /// The transport flag and the server's success flag must both be true before the new type is
    /// committed.
    /// </summary>
    void RangeTypeCallBack(bool state, defaultData data) {
        // On failure the loading panel is closed here, because none of the three follow-up
        // requests that would close it are sent.
        if (!state || !data.IsOperationSuccess)
        {
            ZFTools.CloseLoadingPanel();
            if (ZFTools.PersonIdentity != CustomerIdentity.YeZhu)
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(string.Format("切换失败--{0}", data.ErrorMessage), 2.5f);
            // Animates back to the unchanged CurrentRangeType, so the knob reflects the type that
            // is actually in effect.
            VersionChangeState();
            return;
        }
        //产品目录
        PCController.pcController.personGetCategory(getCategoryConfigCallback);
        //目录树
        PCController.pcController.personProductCategoryABCs(ZFTools.GetCustomerID(), 0, string.Empty, CategorySuccessCallBack);
        //语言包
        PCController.pcController.personGetClientMenuMataData(ZFTools.GetCustomerID(),MenuCallBack);
        // Committed only after the follow-up requests are sent; the later callbacks fill local
        // data and MenuCallBack closes the loading panel.
        PCController.CurrentRangeType = rangeTypeIndex;
        VersionChangeState();

    }
    /// <summary>
    /// An empty successful result leaves the local category table untouched instead of clearing it.
    /// </summary>
    void CategorySuccessCallBack(bool state, ProductCategoryABCsReposneData data)
    {
        if (data.IsOperationSuccess)
        {
            if (data.Result.Count>0)
            {
                PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(data.Result);
            }
           
        }
        else
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
    }
    /// <summary>
    /// Success is decided by the nested ActionResult string, not by the isSuceess flag.
    /// </summary>
    void getCategoryConfigCallback(bool isSuceess, CategoryConfigResponseData data) {
        if (data.ActionResult.Result == "Success")
        {
            PCDatabase.pcDatabase.insertCategoryProperties(data.CategoryConfig);
        }
        else
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ActionResult.Message, 2.5f);
    }
    /// <summary>
    /// The whole response is serialized back to JSON and stored through ZFTools.SaveLeftMenuTxt.
    /// </summary>
    void MenuCallBack(bool state, GetClientMeunMateResponseData data) {
        if (data.IsOperationSuccess)
        {
            var metaDataResultStr = JsonMapper.ToJson(data);
            ZFTools.SaveLeftMenuTxt(metaDataResultStr);
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("切换成功,基础数据获得成功", 1.0f);
        }
        else
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        // Runs in both branches, which ends the loading state started by VersionChangeClick for a
        // successful range switch.
        ZFTools.CloseLoadingPanel();

    }

    /// <summary>
    /// Both failure branches show the same message, one for a transport failure and one for a
    /// server failure.
    /// </summary>
    private void myCheckVersionCallback(bool isSuceess, CheckVersionReposneData data)
    {
        if (isSuceess)
        {
            if (data.IsOperationSuccess)
            {
                if (data.Result.HasFound)
                {
                    // Kept in a field because the user's confirmation arrives later in
                    // checkVersionAlertMessageCallback, which passes it to runCMD.
                    newVersionDownloadURL = data.Result.LatestAppVersionInfo.DownloadUrl;
                    UIManger.Instance.OpenPanel<PersonAlertPanel>().alertMessage("有新版本(" + data.Result.LatestAppVersionInfo.Version + ") 是否更新?", "取消", "确定", checkVersionAlertMessageCallback);
                }
                else
                {
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("当前已经是最新版本", 2.5f);
                }
            }
            else
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("获取版本信息失败 : " + data.ErrorMessage, 2.5f);
            }
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("获取版本信息失败 : " + data.ErrorMessage, 2.5f);
        }
    }

    private void checkVersionAlertMessageCallback(bool isTrue) {
        if (isTrue)
        {
            PCController.pcController.runCMD(newVersionDownloadURL);
        }
    }
    /// <summary>
    /// The logoff request is sent and the panel closed at once; NewDeviceLogoffCallback reopens the
    /// panel if logoff fails.
    /// </summary>
    private void alertMessageCallback(bool isTrue) {
        if (isTrue)
        {
            PCController.pcController.PersonNewDeviceLogoff(AppIDType.CALVOVIK, NewDeviceLogoffCallback);
            Close();
        }
    }
    /// <summary>
    /// Success needs both the transport flag and the server flag; either failing reopens the home
    /// panel and shows the server's message.
    /// </summary>
    void NewDeviceLogoffCallback(bool isSuceess,defaultAddData data) {
        if (isSuceess && data.IsOperationSuccess)
        {
            ZFTools.DeleteCurSelectClientData();//删除缓存中的客户数据
            AlertGlobalTipPanel.Instance.ShowTipsMessgae("退出成功",1);
            // Setting this flag makes the next Open switch on the single-product toggle once, then
            // clear the flag.
            PCController.isOpenSingleItem = true;
            Close();
            UIManger.Instance.OpenPanel<SignInPanel>().Open();
        }
        else
        {
            Open();
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }
    /// <summary>
    /// Passing true makes any call to this method a compile error.
    /// </summary>
    [Obsolete("废弃的退出回调", true)]
    private void deviceLogoffCallback(bool isSuceess, DeviceLogoffResponseData data)
    {
        if (isSuceess)  //有数据
        {
            if (data.IsOperationSuccess)
            {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("退出成功", 1);
                Close();
                UIManger.Instance.OpenPanel<SignInPanel>().Open();
            }
            else
                AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage,2.5f);
        }
        else
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        }
    }

    /// <summary>
    /// Each tab handler highlights its button, slides its own sub-panel in and slides the other two
    /// out.
    /// </summary>
    void ClickCustomerBtn()
    {
        SetLeftBtnState(customMgrBtn);
        AnimiOpen(clientInfoGameObject);
        AnimClose(basicGameObject);
        AnimClose(personSolutionGameObject);
    }
    /// <summary>
    /// Passing false clears the empty-list message and the search box when leaving the customer
    /// list.
    /// </summary>
    void ClickBasicInfoBtn()
    {
        SetLeftBtnState(basicBtn);
        SetNoRecordMsg(false);
        AnimiOpen(basicGameObject);
        AnimClose(clientInfoGameObject);
        AnimClose(personSolutionGameObject);
    }
    void ClickSolutionBtn()
    {
        SetLeftBtnState(solutionBtn);
        AnimiOpen(personSolutionGameObject);
        AnimClose(basicGameObject);
        AnimClose(clientInfoGameObject);
    }
    /// <summary>
    /// 当左侧按钮状态发生变化
    /// </summary>
    /// <param name="ClickBtn"></param>
    void SetLeftBtnState(Button ClickBtn)
    {
        // The counter starts at 1, so the highlight bar for the first active button goes to y -94,
        // the second to -188, and so on.
        int i = 1;
        foreach (var btn in ActiveButtons)
        {
            if (btn == ClickBtn)
            {
                if (btn.GetComponentInChildren<Text>() != null)
                    btn.GetComponentInChildren<Text>().color = Color.white;
                if (btn.transform.Find("Image") != null && btn.transform.Find("Image").GetComponent<Image>() != null)
                    btn.transform.Find("Image").GetComponent<Image>().color = Color.white;
                // The step of 94 matches the per-button height used in RefreshButtons to size the
                // background.
                float moveY = i * -94;
                ButtonBG.DOLocalMoveY(moveY, 0.15f).SetEase(Ease.Linear);
            }
            else
            {
                if (btn.GetComponentInChildren<Text>() != null)
                    btn.GetComponentInChildren<Text>().color = ZFTools.BrandGreen;
                if (btn.transform.Find("Image") != null && btn.transform.Find("Image").GetComponent<Image>() != null)
                    btn.transform.Find("Image").GetComponent<Image>().color = ZFTools.BrandGreen;
            }
            i++;
        }
    }

    /// <summary>
    /// 动画关闭界面
    /// </summary>
    /// <param name="obj"></param>
    void AnimClose(GameObject obj)
    {
        // Inactive panels are skipped. Active ones slide to x 1500 and shrink to 0.7 over 0.5
        // seconds but stay active.
        if (obj.activeSelf)
        {
            obj.transform.DOLocalMoveX(1500, 0.5f).SetEase(Ease.OutQuint);
            obj.transform.DOScale(new Vector3(0.7f,0.7f,0.7f), 0.5f).SetEase(Ease.OutQuint);
        }
    }
    /// <summary>
    /// Activates the panel if needed, then slides it to x 10 at full scale, so the panel is visible
    /// while it animates in.
    /// </summary>
    void AnimiOpen(GameObject obj)
    {
        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }
        obj.transform.DOLocalMoveX(10, 0.5f).SetEase(Ease.OutQuint);
        obj.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuint);
    }

    /// <summary>
    /// 旧的接口登录的数据
    /// </summary>
    /// <param name="data"></param>
    [Obsolete("旧的接口登录的数据传回的登录人信息")]
    public void ReceivePersonInfo(DeviceAutoLoginResponseResultData data) {
        LoginData = data;
    }

    /// <summary>
    /// 新的接口登录返回的数据
    /// </summary>
    /// <param name="data"></param>
    public void ReceivePersonInfo(MutilDeviceLoginReponseResultData data) {
        NewLoginData = data;
    }

    /// <summary>
    /// Stored until Open or OpenWithRefreshData reads it; Close sets it back to null.
    /// </summary>
    public void ReceiveInfoData(GetCustomerInfoData data) {
        infoData = data;
    }
    /// <summary>
    /// Order matters: RefreshButtons must run before any tab click so SetLeftBtnState walks the
    /// current set of active buttons.
    /// </summary>
    public override void Open()
    {
        base.Open();
        vipImage.SetActive(ZFTools.IsVip);
        ZFTools.HideAlert();
        // Rebuilt on every Open because which menu children are active can change between
        // openings.
        RefreshButtons();
        if (UIManger.Instance.isFirstOpen)
        {
            UpdateIsPopup(1);
        }
        // The range-switch visibility is decided a few frames later by Waitfor rather than right
        // away.
        StartCoroutine(Waitfor());
        // The flag is set by a successful logoff and is consumed here, so the toggle is forced on
        // at most once per flag set.
        if (PCController.isOpenSingleItem) {
            PCController.isOpenSingleItem = false;
            singleItemBtn.isOn = true;
        }
 
        // Name priority is new login data, then customer info, then the stored auto-login JSON; an
        // empty nickname falls back to a fixed prefix plus the ID.
        if (NewLoginData != null)//新的登录信息
        {            
            if (!string.IsNullOrEmpty(NewLoginData.NickName))
                RefreshSelfInfo(NewLoginData.NickName, NewLoginData.ImageUrl);
            else
                RefreshSelfInfo("喜云-" + NewLoginData.ID, NewLoginData.ImageUrl);
        }
        else if (infoData != null) {//当前客户信息
            if (!string.IsNullOrEmpty(infoData.NickName))
                RefreshSelfInfo(infoData.NickName, infoData.ImageUrl);
            else
                RefreshSelfInfo("喜云-" + infoData.CustomerID, infoData.ImageUrl);
        }

        // The stored JSON is parsed only when neither in-memory source is set, so a fresh login
        // always wins over cached data.
        if (!string.IsNullOrEmpty(ZFTools.GetLoginD3UserDataJsonStr()) && NewLoginData == null && infoData == null)//之前登录成功自动登录的数据
        {
            var logindata = JsonMapper.ToObject<MutilDeviceLoginReponseResultData >(ZFTools.GetLoginD3UserDataJsonStr());
            if (!string.IsNullOrEmpty(logindata.NickName))
                RefreshSelfInfo(logindata.NickName, logindata.ImageUrl);
            else
                RefreshSelfInfo("喜云-" + logindata.ID, logindata.ImageUrl);
        }
        //先显示客户端的默认菜单
        personSolutionGameObject.transform.GetComponent<PersonSoluionPanel>().IsFirstLoad = true;
        // The customer button and list container are activated directly, without the slide
        // animation or highlight move of ClickCustomerBtn.
        customMgrBtn.gameObject.SetActive(true);//打开左侧菜单
        clientInfoGameObject.SetActive(true);
    }

    /// <summary>
    /// 刷新左侧按钮
    /// </summary>
    void RefreshButtons() {
        // Only children that are active and have a Button are kept, in hierarchy order.
        ActiveButtons.Clear();
        for (int i = 0; i < ButtonTrans.childCount; i++)
        {
            if (ButtonTrans.GetChild(i) != null && ButtonTrans.GetChild(i).gameObject.activeSelf && ButtonTrans.GetChild(i).GetComponent<Button>() != null)
            {
                ActiveButtons.Add(ButtonTrans.GetChild(i).GetComponent<Button>());
            }
        }
        // The background is 94 units tall per active button, for example 3 buttons give a 367 by
        // 282 area.
        BGtransform.sizeDelta = new Vector2(367, 94 * ActiveButtons.Count);
    }

    /// <summary>
    /// 用于搜索时的重新打开界面
    /// </summary>;
    public void OpenWithRefreshData() {
        base.Open();
        vipImage.SetActive(ZFTools.IsVip);
        ZFTools.HideAlert();
        if (infoData != null) {
            if (!string.IsNullOrEmpty(infoData.NickName))
                RefreshSelfInfo(infoData.NickName, infoData.ImageUrl);
            else
                RefreshSelfInfo("喜云-" + infoData.CustomerID, infoData.ImageUrl);
        }
    }

    public void clickSelfBtn() {
        selfBtn.isOn = true;
    }

    /// <summary>
    /// If the account has at least one client, the first one is stamped with the customer ID and
    /// stored as the current selection.
    /// </summary>
    private void GetCusotmerData(bool state, GetCustomerClientsData data) {
        bool isNewCustomer = true;
        if (state && data.IsOperationSuccess && data.Result.Items.Count >= 1)
        {
            isNewCustomer = false;
            data.Result.Items[0].CustomerID = ZFTools.GetCustomerID();
            ZFTools.SetCurSelectClientDataJsonStr(data.Result.Items[0]);
        }
        if (isNewCustomer)
        {
            // Otherwise a default client is created with a new GUID and the current time for both
            // timestamps.
            PCController.pcController.personCreateCustomer(ZFTools.GetCustomerID(), new ClientData
            {
                GUID = System.Guid.NewGuid().ToString(),
                CreatedOn = ZFTools.GetNowTime(),
                ReminderTime = ZFTools.GetNowTime(),
                Name = "业主",
                Category = "普通用户"
            },(flag,tempData)=> {
                if (flag) {
                    if (tempData.IsOperationSuccess) {
                        // After a successful create, the same query runs again with this method as
                        // callback, so the second pass finds the new client; a failed create stops
                        // the chain.
                        PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), string.Empty, GetCusotmerData, 8, 1);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Skipped once PCController.ActivityState is true, which UpdateActivityCallBack sets after the
    /// last page has been read.
    /// </summary>
    private void UpdateIsPopup(int index) {
        if (!PCController.ActivityState)
        {
            var GetReminder = new GetReminderRequestData();
            GetReminder.CustomerID = ZFTools.GetCustomerID();
            GetReminder.IsOnlyPopup = true;
            GetReminder.IsAllArchivedIDsRequired = true;
            // The page size of 10 matches the 10 used in UpdateActivityCallBack's page math.
            GetReminder.PageSize = 10;
            PCController.pcController.personGetReminder(GetReminder, index, UpdateActivityCallBack);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// count holds the total reminder count from the last response, and _index is the next page to
    /// read; Close resets _index to 1.
    /// </summary>
    int count = 0;
    int _index = 1;
    private void UpdateActivityCallBack(bool state, GetReminderReponseResultData data) {
        if (data.IsOperationSuccess)
        {
            count = data.Result.RecordCount;
            // For example, 23 records give ceil(2.3) = 3 pages, so pages 1 to 3 are fetched before
            // the popup opens.
            var num = Mathf.CeilToInt(count / 10f);
            if (_index <= num)
            {
                // i runs over the global positions of this page, for example 10 to 19 on page 2.
                for (int i = (_index - 1) * 10; i < (_index - 1) * 10 + data.Result.Reminders.Count; i++)
                {
                    // From page 2 on, subtracting 10*(_index-1) turns the global position back
                    // into an index in this page's list, so position 13 on page 2 reads
                    // Reminders[3].
                    if (i >= 10)
                    {
                        remindersItem.Add(data.Result.Reminders[System.Math.Abs(10 * (_index - 1) - i)]);
                        popTextureList.Add(data.Result.Reminders[System.Math.Abs(10 * (_index - 1) - i)].Url);
                        popStr.Add(data.Result.Reminders[System.Math.Abs(10 * (_index - 1) - i)].Title);
                    }
                    else
                    {
                        remindersItem.Add(data.Result.Reminders[i]);
                        popTextureList.Add(data.Result.Reminders[i].Url);
                        popStr.Add(data.Result.Reminders[i].Title);
                    }
                }
                _index += 1;
                // Each page requests the next one, so the pages are fetched one after another
                // until _index passes the page count.
                UpdateIsPopup(_index);
            }
            else
            {
                // Marking the activity as done stops further fetches; the popup opens only if
                // there were records and scene 0 is current.
                PCController.ActivityState = true;
                if (count > 0 && ZFTools.IsCurrentScene(0)) {
                    var temp = UIManger.Instance.OpenPanel<ShowActivityPanel>();
                    temp.InitTexture(popTextureList, popStr);
                    temp.Open();
                }
            }
        }

    }

    /// <summary>
    /// 刷新个人信息
    /// </summary>
    /// <param name="name"></param>
    /// <param name="url"></param>
    void RefreshSelfInfo(string name, string url)
    {
        selfText.text = name;
        // StartCoroutine cannot run on an inactive GameObject, so an inactive panel gets the
        // default texture even when a URL is given.
        if (!string.IsNullOrEmpty(url) && gameObject.activeSelf)
            StartCoroutine(GetHead(url));
        else selfImage.texture = defaultTexture;
    }
    IEnumerator GetHead(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On error the current texture is left unchanged.
        if (string.IsNullOrEmpty(www.error) && www.isDone)//请求完成并且没有错误 
        {
            selfImage.texture = www.texture;
        }
    }

    /// <summary>
    /// The first page of a new search resets the pager and gives it a page-request lambda; later
    /// pages go through PageCallBack.
    /// </summary>
    void SearchCallBack(bool state, GetCustomerClientsData data)
    {
        // Unity's overloaded equality makes a destroyed panel compare equal to null, so a late
        // reply after destruction is ignored.
        if (this == null)
            return;
        if (data.IsOperationSuccess && ZFTools.IsCurrentScene(0))
        {
            dataCount = data.Result.RecordCount;
            Items = data.Result.Items;
            // For example, 17 records at 8 per page give ceil(2.125) = 3 pages.
            pageCount = Mathf.CeilToInt(dataCount / 8.0f);
            Refresh();
            pageController.ResetPageControllerState();
            // The filter is copied now, so page requests keep using the search that produced these
            // results even if searchKey changes later.
            var key = searchKey;
            pageController.RefreshPageState(pageCount, n =>
            {
                PCController.pcController.personalGetCustomerClients(ZFTools.GetCustomerID(), key, PageCallBack, 8, n);
            });
        }
        else
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        SetNoRecordMsg(true);
    }

    /// <summary>
    /// Replaces only the rows for the requested page; the page count set in SearchCallBack is kept.
    /// </summary>
    void PageCallBack(bool state, GetCustomerClientsData data)
    {
        if (data.IsOperationSuccess && ZFTools.IsCurrentScene(0))
        {
            dataCount = data.Result.RecordCount;
            Items = data.Result.Items;
            Refresh();
        }
        else
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
        pageController.SetPageControllerState();
        SetNoRecordMsg(true);
    }

    public Transform viewParent;
    public Text txtNoRecords;
    public PageManager pageController;
    int dataCount;
    int customerNum;
    /// <summary>
    /// Created lazily by CreateButtonPool and never shrunk; rows are reused across every search and
    /// page.
    /// </summary>
    private List<ButtonNode> _buttonPool;
    public GameObject customItemPrefab;
    /// <summary>
    /// 创建8个按钮
    /// </summary>
    /// <param name="count"></param>
    bool CreateButtonPool(int count)
    {
        // Without a prefab the pool is not created and the method returns false.
        if (customItemPrefab == null)
            return false;
        if (_buttonPool == null)
            _buttonPool = new List<ButtonNode>();
        // Starts from the current pool size, so a repeated call only adds missing rows up to
        // count.
        for (int i = _buttonPool.Count; i < count; i++)
        {
            GameObject item = Instantiate(customItemPrefab);
            // Rows are named by their 1-based slot, while ButtonNode.index stays 0-based.
            item.name = (i + 1).ToString();
            Transform tf = item.transform;
            tf.SetParent(viewParent, true);
            tf.localEulerAngles = Vector3.zero;
            tf.localScale = Vector3.one;

            Text name = tf.Find("CustomerName").GetComponent<Text>();
            Text import = tf.Find("Category").GetComponent<Text>();
            Text phone = tf.Find("Number").GetComponent<Text>();
            Text timer = tf.Find("UpdateTime").GetComponent<Text>();
            Button button = tf.GetComponent<Button>();
            ButtonNode node = new ButtonNode(item, button, import, name, phone, timer, i);
            _buttonPool.Add(node);
        }

        // Every row starts hidden until Refresh fills and shows the ones for the current page.
        for (int i = 0; i < _buttonPool.Count; i++)
            _buttonPool[i].item.SetActive(false);
        return true;
    }

    /// <summary>
    /// Passing true means a query has finished: the message appears only when dataCount is 0.
    /// Passing false clears the message and the search box.
    /// </summary>
    void SetNoRecordMsg(bool NotFirstLoad) {
        if (txtNoRecords.text != null)
        {
            if (dataCount == 0 && NotFirstLoad && txtNoRecords != null)
                txtNoRecords.text = "目前尚无记录！";
            else
                txtNoRecords.text = string.Empty;
            if (!NotFirstLoad)
                searchInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Each row is filled by position, so Items must hold no more entries than the pool of eight
    /// rows.
    /// </summary>
    void Refresh()
    {
        // A non-empty result fills rows; a dataCount of 0 is handled separately below by hiding
        // all rows.
        if (Items != null && Items.Count > 0 && dataCount > 0)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Stops filling partway if the scene changed while the reply was in flight.
                if (!ZFTools.IsCurrentScene(0))
                    return;
                _buttonPool[i].import.text = Items[i].Category;
                _buttonPool[i].name.text = Items[i].Name;
                if (string.IsNullOrEmpty(Items[i].PhoneNumber))
                    _buttonPool[i].phone.text = "未记录";
                else
                    _buttonPool[i].phone.text = Items[i].PhoneNumber;
                _buttonPool[i].timer.text = Items[i].CreatedOn;
                // Removing then adding keeps exactly one OnCallBack subscription per row, however
                // many times the page is redrawn.
                _buttonPool[i].CallBack -= OnCallBack;
                _buttonPool[i].CallBack += OnCallBack;
                _buttonPool[i].item.SetActive(true);


            }
            // Rows past the current page, for example rows 6 to 8 for a five-item page, are
            // hidden.
            for (int i = Items.Count; i < _buttonPool.Count; i++)
            {
                _buttonPool[i].item.SetActive(false);
            }
        }
        if (dataCount == 0)
        {
            for (int i = 0; i < _buttonPool.Count; i++)
            {
                _buttonPool[i].item.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The index is the pool slot of the clicked row; the bounds check ignores a click on a slot
    /// this page does not fill.
    /// </summary>
    void OnCallBack(int index)
    {
        if(ZFTools.IsCurrentScene(0) && Items.Count>index)
        {
            if (SetCusotmerDataDetailHandel != null)//设置客户详情中的客户数据
            {
                // The handler gets the row before it is stamped with the customer ID and stored as
                // the current selection.
                SetCusotmerDataDetailHandel(Items[index]);
            }
            Items[index].CustomerID = ZFTools.GetCustomerID();
            ZFTools.SetCurSelectClientDataJsonStr(Items[index]);
            UIManger.Instance.OpenPanel<CustomDetailsPanel>().Open();
        }
    }

    /// <summary>
    /// Clearing all login sources makes the next Open rebuild the display name from whatever is
    /// supplied, or from the stored JSON.
    /// </summary>
    public override void Close()
    {
        base.Close();
        infoData = null;
        LoginData = null;
        NewLoginData = null;
        // Also stops a running Waitfor and any avatar download in progress.
        StopAllCoroutines();
        // Resetting the page counter makes the next reminder fetch start again at page 1.
        _index = 1;
        // Clears the empty-list message and the search box, so the panel reopens with no leftover
        // filter text.
        SetNoRecordMsg(false);
        clientInfoGameObject.SetActive(false);
        basicGameObject.SetActive(false);
        personSolutionGameObject.SetActive(false);
    }
}
