using System;
using System.IO;
using System.Linq;
using HouseLayoutPlayer;
using HouseLayoutServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

// Starting, opening, resuming, saving and leaving a design (J11-J15, J32, J33) through the player's scenes, the panels'
// buttons and CUserInterface calls as the PC host makes them, against the server stand-in.
[Collection("Player")]
public class DesignIOJobsTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();
    readonly int autosaveInterval = AutoSave.autoSaveTimer;
    static readonly string ServerData = Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandInServer).Assembly.CodeBase).LocalPath), "data");

    public DesignIOJobsTests()
    {
        Fresh("designio-tests", server);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        AutoSave.autoSaveTimer = autosaveInterval;
        Player.Reset();
    }

    // Every wall of the plan has its 2D object.
    static bool PlanDrawn()
    {
        return ShareMethods.currentProgramData.WallList.Where(w => w.DeleteStatus == 0).All(w => ShareMethods.GetWallGObj(w) != null);
    }

    // Frames until a design opened from the home page is in the designer with its plan drawn.
    static void Opened()
    {
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && ShareMethods.currentProgramData.RoomList.Count > 0 && PlanDrawn(), 30);
    }

    // The details of a solution of mine, from the home page's list.
    static ViewSolutionsDetailsPanel MySolution(string name)
    {
        PersonHomePanel home = UIManger.Instance.OpenPanel<PersonHomePanel>();
        home.solutionBtn.onClick.Invoke();
        SolutionButtonNode item = home.personSolutionGameObject.GetComponent<PersonSoluionPanel>().solutionParent.GetChild(0).GetComponent<SolutionButtonNode>();
        RunUntil(() => item.gameObject.activeSelf && item.nameText.text == name);
        Player.RunFrame(); // shown: it takes clicks
        item.button.onClick.Invoke();
        ViewSolutionsDetailsPanel details = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
        RunUntil(() => details.gameObject.activeSelf && details.NameText.text == name);
        return details;
    }

    // A new design from the home page for the client picked last time, with a room dragged out by the top bar's rectangle tool.
    void NewDesignWithARoom()
    {
        NewDesign(server, Customer);
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        UIBaseManger.GetWindow<TopOpratePanel>().drawRoomBtn.isOn = true;
        Drag(710, 290, 1110, 690);
        Assert.Single(ShareMethods.currentProgramData.RoomList);
    }

    // A solution of mine saved earlier in the designer: the community's two-room layout. Saved here from the home page,
    // whose save reply reloads the solution details if shown (with the id of the design sent, none), as they are while
    // they slide shut after the start: it is sent once they are shut, and awaited.
    HouseLayoutSolutionDto SavedEarlier(string name)
    {
        HouseLayoutSolutionDto design = JsonConvert.DeserializeObject<HouseLayoutSolutionDto>(File.ReadAllText(Path.Combine(ServerData, "layouts", "xixi-2room.json")));
        design.gUID = Guid.NewGuid().ToString();
        design.name = name;
        RunUntil(() => !UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>().gameObject.activeSelf);
        PCController.pcController.saveHouseLayoutSolution(design, null, null);
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "保存成功");
        return design;
    }

    static void Click(GameObject go) { EventTriggerListener.Get(go).OnPointerClick(new PointerEventData(EventSystem.current)); }

    [Fact]
    public void J11_ANewDesignAsksForItsClientAndOpensTheDrawWayForTheOneCreated()
    {
        SignedInAtHome(Customer);
        UIManger.Instance.OpenPanel<PersonHomePanel>().designBtn.isOn = true;
        Loaded(1);
        SaveSolutionPanel save = SaveSolutionPanel.Instance;
        Assert.True(save.gameObject.activeSelf);
        Assert.Equal("请选择客户", save.NameText.text);

        save.saveBtn.onClick.Invoke(); // no client yet: refused
        Assert.Equal("请先选择或创建客户", AlertGlobalTipPanel.Instance.text.text);
        Assert.True(save.gameObject.activeSelf);

        save.oldClientsBtn.onClick.Invoke();
        SelectCutomerPanel select = UIBaseManger.GetWindow<SelectCutomerPanel>();
        Player.RunFrames(10); // the list slides in
        select.addBtn.onClick.Invoke();
        Player.RunFrames(10);
        CreateDesignCustomerPanel create = UIBaseManger.GetWindow<CreateDesignCustomerPanel>();
        create.NameInput.text = "业主赵先生";
        create.PhoneInput.text = "13700137000";
        create.ConfirmBtn.onClick.Invoke();
        Transform row = select.viewParent.Find("0");
        RunUntil(() => select.gameObject.activeSelf && row.gameObject.activeSelf && row.Find("Name").GetComponent<Text>().text == "业主赵先生");
        Click(row.gameObject);
        save.effectInput.text = "赵宅效果图";
        save.saveBtn.onClick.Invoke();

        JObject client = server.Store.Clients.Single();
        Assert.Equal("业主赵先生", save.NameText.text);
        Assert.Equal((string)client["GUID"], ZFTools.GetCurSelectClientDataJsonStr().GUID);
        Assert.False(save.gameObject.activeSelf);
        Assert.True(HouseUIManger.Instance.DrawWay.gameObject.activeSelf);
        Assert.Equal("赵宅效果图", ShareMethods.currentProgramData.name);
        NoScriptException();
    }

    // The client picked last time is checked on the server: one deleted since is asked for again.
    [Fact]
    public void J11_ARememberedClientNoLongerOnTheServerIsAskedForAgain()
    {
        SignedInAtHome(Customer);
        ZFTools.SetCurSelectClientDataJsonStr(new ClientsResponseData { ID = 777, GUID = Guid.NewGuid().ToString(), Name = "业主郑先生", CustomerID = Customer });
        UIManger.Instance.OpenPanel<PersonHomePanel>().designBtn.isOn = true;
        Loaded(1);
        RunUntil(() => SaveSolutionPanel.Instance.NameText.text == "请选择客户");

        SaveSolutionPanel.Instance.saveBtn.onClick.Invoke();
        Assert.Equal("请先选择或创建客户", AlertGlobalTipPanel.Instance.text.text);
        Assert.True(SaveSolutionPanel.Instance.gameObject.activeSelf); // still asking
        NoScriptException();
    }

    [Fact]
    public void J12_SavingAsOpensACopyOfASolutionThatIsSavedAsANewOneBesideIt()
    {
        SignedInAtHome(Customer);
        HouseLayoutSolutionDto earlier = SavedEarlier("李宅方案");

        MySolution("李宅方案").saveAsBtn.onClick.Invoke();
        Opened();
        HouseLayoutSolutionDto copy = ShareMethods.currentProgramData;
        Assert.Equal(new[] { "客厅", "卧室" }, copy.RoomList.Select(r => r.name));
        Assert.Equal(0, copy.id);
        Assert.NotEqual(earlier.gUID, copy.gUID);

        UIBaseManger.GetWindow<TopOpratePanel>().planeSaveBtn.onClick.Invoke();
        SaveClientSolutionPanel save = UIBaseManger.GetWindow<SaveClientSolutionPanel>();
        RunUntil(() => save.gameObject.activeSelf);
        save.titleInput.text = "业主李先生";
        save.effectInput.text = "李宅方案二";
        save.saveBtn.onClick.Invoke();
        RunUntil(() => server.Store.Solutions.Count == 2);

        Assert.Equal(new[] { "李宅方案", "李宅方案二" }, server.Store.Solutions.Select(x => (string)x["Summary"]["SolutionName"]));
        Assert.Equal(copy.gUID, (string)server.Store.Solutions[1]["SolutionGUID"]);
        NoScriptException();
    }

    [Fact]
    public void J13_ADesignAutosavedBeforeTheProgramEndedIsOfferedAtTheNextStartAndRestored()
    {
        NewDesignWithARoom();
        UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke(); // seen in 3D: the design has loaded
        RunUntil(() => AutoSave.beginAutoSaveTime);
        string room = ShareMethods.currentProgramData.RoomList.Single().gUID;
        string temporary = PCController.pcController.pcTemporaryPath;
        AutoSave.autoSaveTimer = 100; // two seconds of fixed steps instead of three minutes
        RunUntil(() => File.Exists(temporary));

        // The program ends without leaving the designer; at the next start the licence check refuses the device's login,
        // and behind it the login is stored as the auto-login callback stores it, then its next call runs.
        Player.Reset();
        Scenes.Register();
        StartPersonal();
        StoreLogin(Customer);
        LogEnabledCall(UIManger.Instance);
        PersonAlertPanel offer = UIManger.Instance.OpenPanel<PersonAlertPanel>();
        RunUntil(() => offer.gameObject.activeSelf);
        Assert.Equal("是否恢复到您刚才的设计?", offer.contentText.text);
        offer.rightBtn.onClick.Invoke();
        Opened();

        Assert.Equal(room, ShareMethods.currentProgramData.RoomList.Single().gUID);
        NoScriptException();
    }

    [Fact]
    public void J14_AHouseTypeFoundForACommunityOpensAsANewDesign()
    {
        NewDesign(server, Customer);
        DrawWayPanel drawWay = HouseUIManger.Instance.DrawWay;
        Assert.True(drawWay.houseTypeBtn.gameObject.activeSelf); // the civil range searches house types

        drawWay.houseTypeBtn.onClick.Invoke();
        HouseTypeSearchPanel search = HouseUIManger.Instance.HouseTypeSearch;
        Click(search.localInput.gameObject); // the city picker
        OptionSelector city = search.cityPanel.GetComponentInChildren<OptionSelector>(true);
        city.provinceDrop.value = city.provinceDrop.options.FindIndex(o => o.text == "浙江省");
        city.cityDrop.value = city.cityDrop.options.FindIndex(o => o.text == "杭州市");
        search.sureCityBtn.onClick.Invoke();
        search.searchInput.text = "西溪";
        DropDownTemplate names = search.GetComponentInChildren<DropDownTemplate>(true);
        RunUntil(() => names.gameObject.activeSelf);
        names.content.Find("西溪花园").GetComponent<Button>().onClick.Invoke();
        search.searchBtn.onClick.Invoke();
        HouseSearchResultPanel found = HouseUIManger.Instance.HouseResult;
        Transform item = null;
        RunUntil(() => (item = found.content.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf)) != null);
        Assert.Equal("1", item.name);
        Assert.Equal("两室一厅 89.5㎡", item.Find("Text").GetComponent<Text>().text);
        item.GetComponent<Button>().onClick.Invoke();
        RunUntil(() => !found.gameObject.activeSelf && ShareMethods.currentProgramData.RoomList.Count > 0 && PlanDrawn(), 30);

        // The layout's rooms, drawn in the plan, as a new design of this account.
        HouseLayoutSolutionDto plan = ShareMethods.currentProgramData;
        Assert.Equal(new[] { "客厅", "卧室" }, plan.RoomList.Select(r => r.name));
        Assert.Equal(7, plan.WallList.Count(w => w.DeleteStatus == 0));
        Assert.Equal(0, plan.id);
        Assert.NotEqual("b2c4e6f8-0002-4a6b-9c00-000000000001", plan.gUID); // the seed layout's
        NoScriptException();
    }

    [Fact]
    public void J15_AFloorPlanImageTracedAtItsRealScaleIsScannedIntoWalls()
    {
        NewDesign(server, Customer);
        string image = Path.Combine(Application.persistentDataPath, "plan.png");
        Texture2D plan = new Texture2D(800, 600);
        File.WriteAllBytes(image, plan.EncodeToPNG());
        SFB.StandaloneFileBrowser.QueuePath(image);

        HouseUIManger.Instance.DrawWay.facsimileBtn.onClick.Invoke();
        RunUntil(() => GlobalObject.quavirioObj.activeSelf && DrawRoomScript.drawRoomScript.facsimileStart);
        FacsimilePanel tracing = UIBaseManger.GetWindow<FacsimilePanel>();
        Assert.True(tracing.gameObject.activeSelf);

        // The ruler's length label is clicked and the real length typed on the number pad.
        Transform label = GlobalObject.quavirioObj.transform.Find("lenthbg");
        Player.Click(GlobalObject.camera2D.WorldToScreenPoint(label.position));
        Player.RunFrames(2);
        Assert.True(InputNumberPanel.Instance.gameObject.activeSelf);
        foreach (KeyCode key in new[] { KeyCode.Alpha4, KeyCode.Alpha0, KeyCode.Alpha0, KeyCode.Alpha0, KeyCode.Return })
        {
            Player.PressKey(key);
            Player.RunFrames(2); // pressed, released
        }
        RunUntil(() => tracing.endUI.activeSelf); // uploaded and scanned: accept, scan again or clear
        tracing.sureBtn.onClick.Invoke();
        Player.RunFrames(2);

        // The image went up at the scale typed (4 m over the ruler's 320 units: 800 px become 10 m), and the scan's
        // outline, 80% of the image each way, is the plan's room.
        Texture2D uploaded = new Texture2D(2, 2);
        uploaded.LoadImage(server.Store.Files.Single(f => f.Key.StartsWith("files/uploads/")).Value);
        Assert.Equal(new[] { 1000, 750 }, new[] { uploaded.width, uploaded.height });
        RoomDto room = ShareMethods.currentProgramData.RoomList.Single();
        Assert.Equal("-400,300 -400,-300 400,-300 400,300", Corners(room));
        Assert.Equal(new[] { "8000", "6000", "8000", "6000" }, room.WallGUIDList.Select(WallLabel));
        Assert.False(tracing.gameObject.activeSelf);
        Assert.True(UIBaseManger.GetWindow<TopOpratePanel>().drawWallBtn.isOn); // back to drawing
        NoScriptException();
    }

    [Fact]
    public void J32_ASavedPlanReachesTheServerForItsClientAndReopeningItRebuildsThePlan()
    {
        NewDesignWithARoom();
        JObject client = server.Store.Clients.Single();
        string room = ShareMethods.currentProgramData.RoomList.Single().gUID;
        string corners = Corners(ShareMethods.currentProgramData.RoomList.Single());

        UIBaseManger.GetWindow<TopOpratePanel>().planeSaveBtn.onClick.Invoke();
        SaveClientSolutionPanel save = UIBaseManger.GetWindow<SaveClientSolutionPanel>();
        RunUntil(() => save.gameObject.activeSelf);
        Assert.Equal("业主钱先生", save.titleInput.text);
        save.province.value = 2; // the region picked stays picked
        save.city.value = 1;
        Assert.Equal("广东省 深圳市", save.province.captionText.text + " " + save.city.captionText.text);
        save.effectInput.text = "钱宅方案";
        save.saveBtn.onClick.Invoke();
        RunUntil(() => server.Store.Solutions.Count == 1 && ShareMethods.currentProgramData.id > 0);
        Assert.Equal("深圳市", ZFTools.GetCurSelectClientDataJsonStr().City);
        Assert.False(save.gameObject.activeSelf); // the dialog closes once saved

        JObject saved = server.Store.Solutions.Single();
        Assert.Equal("钱宅方案", (string)saved["Summary"]["SolutionName"]);
        Assert.Equal((string)client["GUID"], (string)saved["Summary"]["ClientGUID"]);
        Assert.Equal((int)saved["SolutionID"], ShareMethods.currentProgramData.id);

        // Back home (saved: no prompt), then the solution reopened from my solutions.
        UIBaseManger.GetWindow<LeftMenuManger>().backBtn.onClick.Invoke();
        Loaded(0);
        MySolution("钱宅方案").enterBtn.onClick.Invoke();
        Opened();

        Assert.Equal((int)saved["SolutionID"], ShareMethods.currentProgramData.id);
        Assert.Equal(room, ShareMethods.currentProgramData.RoomList.Single().gUID);
        Assert.Equal(corners, Corners(ShareMethods.currentProgramData.RoomList.Single()));
        NoScriptException();
    }

    // A design already on the server is saved again from the top bar at once, over the same solution.
    [Fact]
    public void J32_SavingAgainADesignOpenedFromTheServerUpdatesItWithoutAsking()
    {
        SignedInAtHome(Customer);
        SavedEarlier("周宅方案");
        MySolution("周宅方案").enterBtn.onClick.Invoke();
        Opened();
        UIBaseManger.GetWindow<TopOpratePanel>().drawRoomBtn.isOn = true;
        Drag(1500, 300, 1800, 600); // a third room, right of the two
        Assert.Equal(3, ShareMethods.currentProgramData.RoomList.Count);

        UIBaseManger.GetWindow<TopOpratePanel>().planeSaveBtn.onClick.Invoke();
        JObject saved = server.Store.Solutions.Single();
        Func<JObject> json = () => JObject.Parse(System.Text.Encoding.UTF8.GetString(server.Store.Files[(string)saved["JsonPath"]]));
        RunUntil(() => json()["RoomList"].Count() == 3);

        Assert.False(UIBaseManger.GetWindow<SaveClientSolutionPanel>().gameObject.activeSelf);
        Assert.Single(server.Store.Solutions);
        Assert.Equal("周宅方案", (string)saved["Summary"]["SolutionName"]);

        // A save whose copy of the plan fails (a wall without a door list) is not sent: the server keeps the plan.
        string before = json().ToString();
        ShareMethods.currentProgramData.WallList[0].WallDoorList = null;
        UIBaseManger.GetWindow<TopOpratePanel>().planeSaveBtn.onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "保存失败");
        Assert.Equal(before, json().ToString());
        Assert.True(UIBaseManger.GetWindow<TopOpratePanel>().planeSaveBtn.interactable);
        NoScriptException();
    }

    // Saved from the 3D menu, a new design is named in the edit save panel rather than the client save panel.
    [Fact]
    public void TheSaveDataOfThe3DMenuOpensTheEditSavePanel()
    {
        NewDesignWithARoom();
        UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.is3D);
        UIBaseManger.GetWindow<RightBottomPanel>().menuTog.isOn = true; // the 3D menu
        Player.RunFrame();
        UIBaseManger.GetWindow<RightBottomPanel>().transform.Find("RightBottom3DPanel").GetComponent<RightBottom3DPanel>().saveBtn.onClick.Invoke();
        SaveWithEditPanel panel = UIBaseManger.GetWindow<SaveWithEditPanel>();
        RunUntil(() => panel.gameObject.activeSelf);

        Assert.StartsWith("效果图", ShareMethods.currentProgramData.name); // the name the new design was given
        Assert.Equal(ShareMethods.currentProgramData.name, panel.NameField.text);
        Assert.False(UIBaseManger.GetWindow<SaveClientSolutionPanel>().gameObject.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J33_LeavingAnUnsavedDesignAsksToSaveAndNotSavingReturnsHomeWithNothingKept()
    {
        NewDesignWithARoom();

        UIBaseManger.GetWindow<LeftMenuManger>().backBtn.onClick.Invoke();
        NewBuildPanel prompt = UIBaseManger.GetWindow<NewBuildPanel>();
        Assert.True(prompt.gameObject.activeSelf);
        Assert.Equal("是否保存当前方案？", prompt.contentText.text);
        prompt.noSaveBtn.onClick.Invoke();
        Loaded(0);

        Assert.True(UIManger.Instance.OpenPanel<PersonHomePanel>().gameObject.activeSelf);
        Assert.Empty(server.Store.Solutions);
        Assert.Empty(ShareMethods.currentProgramData.RoomList);
        NoScriptException();
    }

    [Fact]
    public void J33_SavingFromTheLeavePromptSavesTheDesignThenReturnsHome()
    {
        NewDesignWithARoom();
        UIBaseManger.GetWindow<LeftMenuManger>().backBtn.onClick.Invoke();
        UIBaseManger.GetWindow<NewBuildPanel>().saveBtn.onClick.Invoke();
        SaveClientSolutionPanel save = UIBaseManger.GetWindow<SaveClientSolutionPanel>();
        RunUntil(() => save.gameObject.activeSelf);
        save.effectInput.text = "钱宅方案";
        save.saveBtn.onClick.Invoke();
        Loaded(0);

        Assert.Equal("钱宅方案", (string)server.Store.Solutions.Single()["Summary"]["SolutionName"]);
        Assert.True(UIManger.Instance.OpenPanel<PersonHomePanel>().gameObject.activeSelf);
        NoScriptException();
    }

    // The window closed with unsaved changes: the quit waits for the answer; cancel stays, not saving quits.
    [Fact]
    public void J33_ClosingTheWindowWithUnsavedChangesAsksFirst()
    {
        NewDesignWithARoom();
        NewBuildPanel prompt = UIBaseManger.GetWindow<NewBuildPanel>();

        Application.Quit();
        Player.RunFrame();
        Assert.False(Player.HasQuit);
        Assert.True(prompt.gameObject.activeSelf);
        prompt.cancelBtn.onClick.Invoke();
        Player.RunFrame();
        Assert.False(Player.HasQuit);

        Application.Quit();
        Player.RunFrame();
        prompt.noSaveBtn.onClick.Invoke();
        Player.RunFrame();
        Assert.True(Player.HasQuit);
        Assert.Empty(server.Store.Solutions);
        NoScriptException();
    }
}
