using System;
using System.IO;
using System.Linq;
using HouseLayoutServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

// The account and home jobs of Scene_Personal (J1-J10) through the player's scene, its panels' buttons and fields,
// against the server stand-in. The licence check refuses every sign-in: the jobs after it begin with the login stored
// the way SignInPanel's login callback stores it.
[Collection("Player")]
public class PersonalJobsTests : IDisposable
{
    /// <summary>
    /// The phone used for sign-in, for the seeded account and for finding the registered account in
    /// the store.
    /// </summary>
    const string Phone = "13800000001";
    /// <summary>
    /// The account id that SignedIn prepares and stores as the login; J4 expects the device to
    /// still report it after a refused licence change.
    /// </summary>
    const int Customer = 30001;
    /// <summary>
    /// Written onto the account by SignedIn; J4 waits for the profile to show exactly this value as
    /// a sign that the account's record has arrived.
    /// </summary>
    const string Licence = "LIC-2024-0001";
    readonly StandInServer server = new StandInServer();

    public PersonalJobsTests()
    {
        // Runs before each fact and ties the fresh device to this instance's server.
        Fresh("personal-tests", server); // a device with nothing stored
    }

    public void Dispose()
    {
        // Stops the server first, then clears the static ServerUrl so the next test's setup cannot
        // pick up this stopped server's address, then resets the player.
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
    }

    /// <summary>
    /// The one way every test reaches a panel instance, by type, from the UI manager.
    /// </summary>
    static T Panel<T>() where T : UIView { return UIManger.Instance.OpenPanel<T>(); }

    /// <summary>
    /// Transform.Find with a slash path relative to the panel; it returns null on a wrong path, so
    /// Click on that result throws.
    /// </summary>
    static Transform Child(Component panel, string path) { return panel.transform.Find(path); }

    // The scene as it starts on this device: the stored login is tried and the device's login is refused.
    static void Start()
    {
        StartPersonal();
        Player.RunFrames(10); // the panels' closing slides have ended
    }

    // Behind the licence check: the login stored as SignInPanel.LoginNewCallBack (or RegisterPanel's auto-login
    // callback) stores it, then the log-enabled call whose callback opens the home page or the identity choice.
    void SignedIn<T>(int? identity = (int)CustomerIdentity.Factory) where T : UIView
    {
        // The scene is started first, so the device login it refuses has already cleared what was
        // stored before the account is set up.
        Start();
        JObject account = server.Store.Customer(Customer); // the account as that sign-in left it
        // The record is edited in the store directly so it looks as a licensed sign-in would leave
        // it; a null identity writes a JSON null, which is how the J3 tests reach an identity
        // choice.
        account["LicenseCode"] = Licence;
        account["IdentityType"] = identity;
        account["MobilePhoneNumber"] = Phone;
        // The local login mirrors the server record, identity included.
        StoreLogin(Customer, identity);
        // T picks whose login callback runs: SignInPanel through the overload below, RegisterPanel
        // in J3's registration case.
        LogEnabledCall(Panel<T>());
        // Returns once either outcome has happened: sign-in closed (home page or a choice opened)
        // or the customer identity choice showing.
        RunUntil(() => !Panel<SignInPanel>().gameObject.activeSelf || Panel<CustomerIdentityPanel>().gameObject.activeSelf);
    }
    /// <summary>
    /// The common case: SignInPanel's callback with a factory account.
    /// </summary>
    void SignedIn(int? identity = (int)CustomerIdentity.Factory) { SignedIn<SignInPanel>(identity); }

    /// <summary>
    /// UnityEvent.Invoke calls the listeners whether or not the button is interactable, so tests
    /// that need the enabled state assert it on its own.
    /// </summary>
    static void Click(Transform t) { t.GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void J1_ASignInWithPhoneCodeAndLicenceIsRefusedForItsLicenceAndStoresNothing()
    {
        Start();
        SignInPanel signIn = Panel<SignInPanel>();

        signIn.PhoneNumberField.text = Phone;
        signIn.TestBtn.onClick.Invoke();
        RunUntil(() => signIn.TestField.text.Length == 6); // the stand-in's test code is filled in
        string code = signIn.TestField.text;
        // The real code is kept, and a wrong one is tried first to see which fields a wrong code
        // clears.
        signIn.TestField.text = "000000";
        signIn.LicensField.text = Licence;
        signIn.LogInBtn.onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "验证码输入有误请重新输入"); // a wrong code keeps the rest
        // Order is phone, licence, code: only the code field is emptied.
        Assert.Equal(new[] { Phone, Licence, "" }, new[] { signIn.PhoneNumberField.text, signIn.LicensField.text, signIn.TestField.text });
        signIn.TestField.text = code;
        // Needed because onClick.Invoke ignores interactable; this proves a user could press the
        // button.
        Assert.True(signIn.LogInBtn.interactable);
        signIn.LogInBtn.onClick.Invoke();
        RunUntil(() => signIn.PhoneNumberField.text.Length == 0); // the refusal clears the form

        Assert.Equal("授权码无效或已过期", AlertGlobalTipPanel.Instance.text.text);
        Assert.True(signIn.gameObject.activeSelf);
        Assert.False(Panel<PersonHomePanel>().gameObject.activeSelf);
        // A customer id of 0 and an empty login string are how "nothing stored" reads on the
        // device.
        Assert.Equal(0, ZFTools.GetCustomerID());
        Assert.True(string.IsNullOrEmpty(ZFTools.GetLoginD3UserDataJsonStr()));
        NoScriptException();
    }

    // The seed data holds no newer version than this build, so the stand-in offers no update (forced or not).
    [Fact]
    public void J2_AtStartTheVersionIsCurrentAndARefusedAutoLoginClearsTheStoredLoginForSignIn()
    {
        StoreLogin(Customer); // the login a previous run stored

        Start();

        Assert.Equal("该设备未登录,请重新登录", AlertGlobalTipPanel.Instance.text.text); // this device holds no licensed login
        Assert.Equal(0, ZFTools.GetCustomerID());
        Assert.True(string.IsNullOrEmpty(ZFTools.GetLoginD3UserDataJsonStr()));
        Assert.False(Panel<PersonHomePanel>().gameObject.activeSelf);
        Assert.False(Panel<PersonAlertPanel>().gameObject.activeSelf);
        // No download page was opened, so no update prompt was accepted.
        Assert.Empty(Player.OpenedUrls);
        NoScriptException();
    }

    // A newer version the server marks as forced is offered with no way to decline; accepting opens its download page.
    [Fact]
    public void J2_ANewerForcedVersionIsOfferedWithoutCancelAndAcceptingOpensItsDownload()
    {
        JObject latest = (JObject)server.Store.Service["LatestVersion"];
        // Raising the seed's internal version one above this build's makes it newer, for example
        // build N against seed N+1.
        latest["InternalVersion"] = UnityToService.InternalVersion + 1;
        latest["Version"] = "1.0.1";
        latest["IsFocedUpgrade"] = true;

        Start();

        PersonAlertPanel alert = Panel<PersonAlertPanel>();
        Assert.True(alert.gameObject.activeSelf);
        Assert.Equal("有新版本(1.0.1)", alert.contentText.text);
        // The left button is the decline; hidden, it leaves accepting as the only way out.
        Assert.False(alert.leftBtn.gameObject.activeSelf);
        alert.rightBtn.onClick.Invoke();
        // Exactly one URL was opened, and it is the store's download link for that version.
        Assert.Equal(new[] { (string)latest["DownloadUrl"] }, Player.OpenedUrls);
        Assert.False(alert.gameObject.activeSelf);
        NoScriptException();
    }

    // A call that cannot reach the server still answers, with a failed reply: the start goes on to sign-in with its error.
    [Fact]
    public void WithTheServerDownACallStillAnswersWithAFailedReply()
    {
        StoreLogin(Customer); // the login a previous run stored
        // Stopped before Start, so every call the start makes fails; stopping it again in Dispose
        // is harmless to the test.
        server.Stop();

        Start();

        // Only the fixed prefix is checked; the text after the colon is left unchecked.
        Assert.StartsWith("网络请求失败：", AlertGlobalTipPanel.Instance.text.text);
        Assert.Equal(0, ZFTools.GetCustomerID());
        Assert.False(Panel<PersonHomePanel>().gameObject.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J3_RegisteringCreatesTheAccountOnThisDeviceAndItsLoginIsRefusedForTheLicence()
    {
        Start();
        // HomePanel is opened explicitly to reach its register button.
        Panel<HomePanel>().Open();
        Click(Child(Panel<HomePanel>(), "Bttom/RegisterBtn"));
        RegisterPanel register = Panel<RegisterPanel>();
        InputField code = Child(register, "CenterPoint/CheckImage/CheckInput").GetComponent<InputField>();

        Child(register, "CenterPoint/PhoneInput").GetComponent<InputField>().text = Phone;
        Click(Child(register, "CenterPoint/CheckImage/VeriCodeBtn"));
        RunUntil(() => code.text.Length == 6);
        Click(Child(register, "Bottom/RegisterBtn"));
        RunUntil(() => !register.gameObject.activeSelf);

        // Single throws unless exactly one stored account has this phone, so a duplicate
        // registration fails the test.
        JObject account = server.Store.Customers.Values.Single(c => (string)c["MobilePhoneNumber"] == Phone);
        // The device record under this device's ID points at the new account.
        Assert.Equal((int)account["CustomerID"], (int)server.Store.Devices[ZFTools.GetDeviceID()]["CustomerID"]);
        // The auto-login after registering is refused because the new account holds no licence,
        // and the device keeps no customer.
        Assert.Equal("该账号没有有效的授权码登录失败", AlertGlobalTipPanel.Instance.text.text);
        Assert.True(Panel<SignInPanel>().gameObject.activeSelf);
        Assert.Equal(0, ZFTools.GetCustomerID());
        NoScriptException();
    }

    [Fact]
    public void J3_AfterRegistrationTheChosenIdentityIsKeptOnTheServerAndLocallyAndSetsTheRange()
    {
        // RegisterPanel's callback with no identity, which leads to the customer identity choice.
        SignedIn<RegisterPanel>(null);
        CustomerIdentityPanel choice = Panel<CustomerIdentityPanel>();
        Assert.True(choice.gameObject.activeSelf);
        // Completing is disabled until an option has been picked.
        Assert.False(choice.completeBtn.interactable);

        // Options take pointer clicks through EventTriggerListener; the asserts below show the
        // child named "2" is the office option.
        EventTriggerListener.Get(Child(choice, "2").gameObject).OnPointerClick(new PointerEventData(EventSystem.current));
        choice.completeBtn.onClick.Invoke();
        RunUntil(() => Panel<PersonHomePanel>().gameObject.activeSelf);
        RunUntil(() => (int)server.Store.Customers[Customer]["CurrentRangeType"] == 0); // an office works in the office range

        Assert.Equal((int)CustomerIdentity.Office, (int)server.Store.Customers[Customer]["IdentityType"]);
        Assert.Equal(CustomerIdentity.Office, ZFTools.PersonIdentity);
        NoScriptException();
    }

    [Fact]
    public void J3_AfterSignInAFactoryGivesItsIdentityAndName()
    {
        // Through SignInPanel with no identity the ultimate identity choice opens instead of the
        // customer one.
        SignedIn(null);
        UltimateIdentityPanel choice = Panel<UltimateIdentityPanel>();
        Assert.True(choice.gameObject.activeSelf);

        Click(Child(choice, "Bg/FactoryBtn"));
        UltimateIdentityName name = Panel<UltimateIdentityName>();
        Child(name, "BG/nameInput").GetComponent<InputField>().text = "示例家居工厂";
        // Confirming sends both the factory identity and the typed name, then closes the name
        // panel.
        Click(Child(name, "BG/sureBtn"));
        RunUntil(() => Panel<PersonHomePanel>().gameObject.activeSelf);

        Assert.Equal((int)CustomerIdentity.Factory, (int)server.Store.Customers[Customer]["IdentityType"]);
        Assert.Equal("示例家居工厂", (string)server.Store.Customers[Customer]["CustomerBasicInfoName"]);
        Assert.False(name.gameObject.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J4_TheProfileEditReachesTheAccountAndTheStoredLoginAndALicenceRebindIsRefused()
    {
        SignedIn();
        Panel<PersonHomePanel>().selfDataBtn.onClick.Invoke();
        CustomerDataInfoPanel profile = Panel<CustomerDataInfoPanel>();
        RunUntil(() => profile.licenseText.text == Licence); // the account's record has come

        // The edit button toggles: the first press opens the nickname for editing, the second
        // saves it.
        profile.editorBtn.onClick.Invoke();
        profile.nickInput.text = "王设计";
        profile.editorBtn.onClick.Invoke();
        RunUntil(() => profile.nickText.text == "王设计"); // saved, then fetched again

        Assert.Equal("王设计", (string)server.Store.Customers[Customer]["NickName"]);
        // The stored login JSON is read back to show the save also reached the device's copy.
        Assert.Equal("王设计", JsonConvert.DeserializeObject<MutilDeviceLoginReponseResultData>(ZFTools.GetLoginD3UserDataJsonStr()).NickName);

        profile.ChangeLicenseBtn.onClick.Invoke();
        profile.ChangeLicenseField.text = "LIC-2024-0002";
        profile.ChangeLicenseConfirm.onClick.Invoke();
        // The change button showing again means the rebind flow has ended, here with a failure.
        RunUntil(() => profile.ChangeLicenseBtn.gameObject.activeSelf);

        Assert.StartsWith("切换失败", AlertGlobalTipPanel.Instance.text.text);
        // The switch flag stays off and the login is kept, so a refused rebind changes nothing
        // locally.
        Assert.False(PCController.IsSwitchCode);
        Assert.Equal(Customer, ZFTools.GetCustomerID());
        NoScriptException();
    }

    [Fact]
    public void J4_LoggingOutClearsTheStoredLoginAndReturnsToSignIn()
    {
        SignedIn();
        // A selected client is stored first so the logout can be shown to clear it as well.
        ZFTools.SetCurSelectClientDataJsonStr(new ClientsResponseData { ID = 1, Name = "业主" });
        Panel<PersonHomePanel>().quitBtn.onClick.Invoke();
        PersonAlertPanel alert = Panel<PersonAlertPanel>();
        Assert.Equal("确定要退出吗?", alert.contentText.text);

        // The right button is the confirm.
        alert.rightBtn.onClick.Invoke();
        RunUntil(() => Panel<SignInPanel>().gameObject.activeSelf);

        Assert.False(Panel<PersonHomePanel>().gameObject.activeSelf);
        Assert.Equal(0, ZFTools.GetCustomerID());
        Assert.True(string.IsNullOrEmpty(ZFTools.GetLoginD3UserDataJsonStr()));
        Assert.Null(ZFTools.GetCurSelectClientDataJsonStr());
        NoScriptException();
    }

    [Fact]
    public void J5_SwitchingToTheOfficeRangeReachesTheAccountAndFetchesItsBaseDataAgain()
    {
        SignedIn();
        PersonHomePanel home = Panel<PersonHomePanel>();
        RunUntil(() => home.civeAndOfficeGame.activeSelf && home.OfficeText.color.a < 1f); // the account may switch; civil shown

        // The range switch; the wait is for its success tip, which comes after the base data has
        // been fetched.
        home.VersionChangeBtn.onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "切换成功,基础数据获得成功");

        Assert.Equal(0, PCController.CurrentRangeType);
        Assert.Equal(0, (int)server.Store.Customers[Customer]["CurrentRangeType"]);
        // The fetched base data is written to the client menu file.
        Assert.True(File.Exists(PCController.clientMenuPath));
        NoScriptException();
    }

    [Fact]
    public void J6_ACustomerCreatedIsListedBackOpensInItsDetailsAndTakesAnEdit()
    {
        SignedIn();
        PersonHomePanel home = Panel<PersonHomePanel>();
        home.createBtn.onClick.Invoke();
        CreateCustomPanel create = Panel<CreateCustomPanel>();
        create.NameInput.text = "业主王先生";
        create.PhoneInput.text = "13900139000";
        create.ConfirmBtn.onClick.Invoke();
        // The first row is taken before it is filled; RunUntil then polls that same transform
        // until it shows the new customer.
        Transform row = home.viewParent.GetChild(0);
        RunUntil(() => row.gameObject.activeSelf && row.Find("CustomerName").GetComponent<Text>().text == "业主王先生");

        // Single: creating added exactly one client, owned by the signed-in account.
        JObject client = server.Store.Clients.Single();
        Assert.Equal(Customer, (int)client["CustomerID"]);
        Assert.Equal("13900139000", row.Find("Number").GetComponent<Text>().text);

        Click(row);
        CustomDetailsPanel details = Panel<CustomDetailsPanel>();
        Assert.True(details.gameObject.activeSelf);
        Assert.Equal("业主王先生", details.customerName.text);
        // Opening a row stores that client as the current selection.
        Assert.Equal((int)client["ID"], ZFTools.GetCurSelectClientDataJsonStr().ID);
        details.editorBtn.onClick.Invoke();
        details.telephoneInput.text = "13900139001";
        details.customnameInput.text = "业主王女士";
        details.editorBtn.onClick.Invoke();
        // client is the store's live record, so polling it sees the server-side edit as soon as it
        // lands.
        RunUntil(() => (string)client["PhoneNumber"] == "13900139001" && details.customerName.text == "业主王女士");
        // The edit changed the existing client instead of adding one.
        Assert.Single(server.Store.Clients);
        Assert.Equal("业主王女士", ZFTools.GetCurSelectClientDataJsonStr().Name); // the stored client takes the new name
        NoScriptException();
    }

    [Fact]
    public void J7_MySolutionsListOpenInTheirDetailsAndAreFavouredAndDeletedOnTheServer()
    {
        SignedIn();
        // A new design with a fresh GUID, so it cannot clash with seeded solutions.
        HouseLayoutSolutionDto design = HouseLayoutSolutionDto.createHouseLayoutSolution(0, Guid.NewGuid().ToString());
        design.name = "王先生的家";
        PCController.pcController.saveHouseLayoutSolution(design, null, null); // saved earlier in the designer
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "保存成功");

        PersonHomePanel home = Panel<PersonHomePanel>();
        home.solutionBtn.onClick.Invoke();
        // The first child of the list is the only solution saved.
        SolutionButtonNode item = home.personSolutionGameObject.GetComponent<PersonSoluionPanel>().solutionParent.GetChild(0).GetComponent<SolutionButtonNode>();
        RunUntil(() => item.gameObject.activeSelf && item.nameText.text == "王先生的家");
        Player.RunFrame(); // shown: its button takes clicks
        item.button.onClick.Invoke();
        ViewSolutionsDetailsPanel details = Panel<ViewSolutionsDetailsPanel>();
        RunUntil(() => details.gameObject.activeSelf);
        Assert.Equal("王先生的家", details.NameText.text);

        details.EditBtn.onClick.Invoke(); // renamed: the dialog closes, the details and the list show the new name
        SaveWithSolutionPanel edit = Panel<SaveWithSolutionPanel>();
        edit.NameField.text = "王先生的新家";
        edit.SaveBtn.onClick.Invoke();
        RunUntil(() => !edit.gameObject.activeSelf && details.NameText.text == "王先生的新家" && item.nameText.text == "王先生的新家");
        Assert.True(details.gameObject.activeSelf);

        // Favouriting adds one record to the server's favourites.
        details.favrioutnBtn.onClick.Invoke();
        RunUntil(() => server.Store.Favorites.Count == 1);
        details.EditBtn.onClick.Invoke(); // its design file gone from the server: the failed save closes the dialog and its wait box
        // The store's lock is held around the removal so it does not interleave with other code
        // that locks the same store.
        lock (server.Store)
            server.Store.Files.Remove((string)server.Store.Solutions.Single()["JsonPath"]);
        edit.SaveBtn.onClick.Invoke();
        // Passes 5 as RunUntil's second argument, because a failed save takes longer to close.
        RunUntil(() => !edit.gameObject.activeSelf && !LoadingPanel.loadingPanel.BG.gameObject.activeSelf, 5);
        details.DeleteBtn.onClick.Invoke();
        // The delete asks for confirmation first; sure confirms it.
        GlobalAlterPanel.Instance.sureBtn.onClick.Invoke();
        RunUntil(() => !details.gameObject.activeSelf);

        Assert.Empty(server.Store.Solutions);
        NoScriptException();
    }

    [Fact]
    public void J8_AProductFromTheCatalogueIsQuotedForANewCustomerAndTheQuotationReachesTheServer()
    {
        SignedIn();
        // Turning the toggle on opens the catalogue.
        Panel<PersonHomePanel>().singleItemBtn.isOn = true;
        ShowSingleProduct catalogue = Panel<ShowSingleProduct>();
        Transform tile = catalogue.productSummariesParent.GetChild(0);
        RunUntil(() => tile.gameObject.activeSelf);
        // Tile ids read as "[id]…", so the first tile is product 1001.
        Assert.StartsWith("[1001]", tile.Find("idText").GetComponent<Text>().text);
        EventTriggerListener.Get(tile.gameObject).OnPointerClick(new PointerEventData(EventSystem.current));
        SingleDetailItem detail = Panel<SingleDetailItem>();
        RunUntil(() => detail.nameText.text.StartsWith("[1001]"));

        // A new customer is created from the catalogue to be the quotation's client.
        catalogue.addCustomBtn.onClick.Invoke();
        Panel<CreateCustomPanel>().NameInput.text = "业主李女士";
        Panel<CreateCustomPanel>().ConfirmBtn.onClick.Invoke();
        RunUntil(() => catalogue.customNameTxt.text == "业主李女士");
        detail.countInput.text = "2";
        detail.addBtn.onClick.Invoke();
        // Adding a count of 2 shows 2 on the order button's counter.
        Assert.Equal("2", catalogue.orderNumberText.text);
        catalogue.orderBtn.onClick.Invoke();
        QuotationOrderPanel.Instance.geneQuoSheetBtn.onClick.Invoke();
        RunUntil(() => GlobalAlterPanel.Instance.gameObject.activeSelf && GlobalAlterPanel.Instance.contentText.text == "报价单生成成功");

        JObject order = server.Store.Quotations.Single();
        // The quotation carries the client created above, matched by GUID.
        Assert.Equal((string)server.Store.Clients.Single()["GUID"], (string)order["Client"]["GUID"]);
        JToken line = order["Details"].Single();
        Assert.Equal(1001, (int)line["ProductID"]);
        Assert.Equal(2, (int)line["ProductCount"]);
        NoScriptException();
    }

    // A filter group's title opens its options under it and a second click closes them; a style picked narrows the
    // catalogue to the products of that style.
    [Fact]
    public void J8_AFilterGroupOpensAndClosesOnItsTitleAndAStylePickedNarrowsTheCatalogue()
    {
        SignedIn();
        Panel<PersonHomePanel>().singleItemBtn.isOn = true;
        ShowSingleProduct catalogue = Panel<ShowSingleProduct>();
        RunUntil(() => catalogue.productSummariesParent.GetChild(0).gameObject.activeSelf);
        catalogue.filtBtn.onClick.Invoke();
        SingleItemFiltter filter = Panel<SingleItemFiltter>();
        // Group titles are built from server data, so the test waits until the style group exists.
        RunUntil(() => filter.titleParent.Find("风格") != null);
        Button title = filter.titleParent.Find("风格").GetComponent<Button>();

        // Open, close, open again: the third click leaves the options open for the pick.
        title.onClick.Invoke();
        Assert.True(filter.contentParent.gameObject.activeSelf);
        title.onClick.Invoke();
        Assert.False(filter.contentParent.gameObject.activeSelf);
        title.onClick.Invoke();
        Click(filter.contentParent.Find("北欧"));
        // The expected ids come straight from the store's products of that style.
        int[] nordic = server.Store.Products.Where(p => (string)p["Style"] == "北欧").Select(p => (int)p["ID"]).ToArray();
        // Parses each shown tile's id: Substring(1) drops "[", and Split(']')[0] keeps the digits,
        // so "[1001]…" gives 1001.
        Func<int[]> shown = () => catalogue.productSummariesParent.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => int.Parse(t.Find("idText").GetComponent<Text>().text.Substring(1).Split(']')[0])).ToArray();
        // Waits for the count to match; the next assert compares the two sets of ids.
        RunUntil(() => shown().Length == nordic.Length);

        Assert.Equal(nordic.OrderBy(i => i), shown().OrderBy(i => i));
        // The group's title shows the chosen style in place of the group name.
        Assert.Equal("北欧", title.transform.Find("Text").GetComponent<Text>().text);
        NoScriptException();
    }

    // In one category the filter offers that category's price ranges; a range picked narrows the catalogue to the
    // products priced in it.
    [Fact]
    public void J8_APriceRangePickedInACategoryNarrowsTheCatalogueToItsPrices()
    {
        SignedIn();
        PersonHomePanel home = Panel<PersonHomePanel>();
        home.singleItemBtn.isOn = true;
        ShowSingleProduct catalogue = Panel<ShowSingleProduct>();
        catalogue.categoryBtn.onClick.Invoke();
        // Categories load from the server, so the wait is for the category's entry to appear.
        RunUntil(() => Panel<ClassificationGoods>().content.Find("20") != null);
        Click(Panel<ClassificationGoods>().content.Find("20")); // 沙发
        home.singleItemBtn.isOn = false;
        home.singleItemBtn.isOn = true; // back to the catalogue, now of that category
        catalogue.filtBtn.onClick.Invoke();
        SingleItemFiltter filter = Panel<SingleItemFiltter>();
        RunUntil(() => filter.titleParent.Find("价格区间") != null);
        filter.titleParent.Find("价格区间").GetComponent<Button>().onClick.Invoke();
        Click(filter.contentParent.Find("1000-5000元"));
        // Both bounds are inclusive, so a product priced exactly 1000 or 5000 is expected to show.
        int[] priced = server.Store.Products.Where(p => (double)p["DefaultFinallyPrice"] >= 1000 && (double)p["DefaultFinallyPrice"] <= 5000).Select(p => (int)p["ID"]).ToArray();
        Func<int[]> shown = () => catalogue.productSummariesParent.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => int.Parse(t.Find("idText").GetComponent<Text>().text.Substring(1).Split(']')[0])).ToArray();
        RunUntil(() => shown().Length == priced.Length);

        Assert.Equal(priced.OrderBy(i => i), shown().OrderBy(i => i));
        NoScriptException();
    }

    [Fact]
    public void J9_TheNoticeDueAtLoginPopsUpAndTheNoticesListOpensTheFirstPage()
    {
        SignedIn();
        JToken[] notices = server.Store.Service["Reminders"].ToArray();
        ShowActivityPanel popup = Panel<ShowActivityPanel>();
        RunUntil(() => popup.gameObject.activeSelf);
        Assert.Equal((string)notices[0]["Title"], popup.titleText.text); // the only one due as a pop-up
        Assert.Equal((string)notices[0]["Url"], popup.brower.Url);

        Panel<PersonHomePanel>().activityBtn.onClick.Invoke();
        ActivityPanel list = Panel<ActivityPanel>();
        // With N reminders, the list's child at index N is read; it must exist and be showing.
        RunUntil(() => list.parent.childCount > notices.Length && list.parent.GetChild(notices.Length).gameObject.activeSelf);

        // That child carries the second reminder's title.
        Assert.Equal((string)notices[1]["Title"], list.parent.GetChild(notices.Length).Find("Text").GetComponent<Text>().text);
        // The list's browser opens on the first reminder's page.
        Assert.Equal((string)notices[0]["Url"], list.brower.Url);
        NoScriptException();
    }

    [Fact]
    public void J10_TheRenderCoinAccountShowsItsBalanceAndRecordsByKindAndBuyingChargesNothing()
    {
        SignedIn();
        Panel<PersonHomePanel>().renderBtn.onClick.Invoke();
        RenderMangerPanel coins = Panel<RenderMangerPanel>();
        RunUntil(() => coins.txtNoRecords.text.Length > 0); // the summary, then the bought coins
        Assert.Equal("0", coins.ownText.text); // no payment completes, so the account holds none
        Assert.Equal("目前尚无记录！", coins.txtNoRecords.text);
        // Titles index 0 is shown for the default record kind before any toggle.
        Assert.True(coins.titles[0].activeSelf && !coins.titles[1].activeSelf);

        // The used-coins toggle swaps which title shows.
        coins.useRdToggle.isOn = true;
        RunUntil(() => coins.titles[1].activeSelf && !coins.titles[0].activeSelf);
        coins.buyBtn.onClick.Invoke();
        BuyRenderPanel buy = Panel<BuyRenderPanel>();
        // The second price option, whose total is asserted below.
        buy.toggle2.isOn = true;
        buy.buyBtn.onClick.Invoke();

        Assert.Equal("￥300.00", buy.totalText.text);
        Assert.True(buy.panle.activeSelf);
        // Buying only opens the payment panel; no coins are entered in the server's ledger.
        Assert.Empty(server.Store.CoinLedger);
        NoScriptException();
    }
}
