using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GaiaDrawingEnginee;
using HouseLayoutServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

// The smart and host-driven jobs (J34-J37) in the designer scene the player builds, signed in the way the sign-in
// callback stores the login, against the server stand-in: the PC panels driven by their buttons and drags, the host-only
// services through CUserInterface as the host calls them.
[Collection("Player")]
public class SmartJobsTests : IDisposable
{
    const int Customer = 30001;
    const string ChildrenScheme = "a1f0c2de-0003-4a6b-9c00-000000000003";
    readonly StandInServer server = new StandInServer();

    public SmartJobsTests()
    {
        Fresh("smart-tests", server);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
    }

    // A new design from the home page, signed in as the sign-in callback stores the login.
    void Designer(bool qcTester = false)
    {
        NewDesign(server, Customer, qcTester);
    }

    // The host's one-click rectangle (5 m x 5 m, centred on the screen), with the marks given dragged onto its walls 0, 1, ...
    static RoomDto DrawnRoom(params string[] marks)
    {
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        GaiaRoom room = AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single();
        for (int i = 0; i < marks.Length; i++)
        {
            GaiaWall wall = room.GetWalls()[i];
            Vector2 mid = (new Vector2(wall.StartingPoint.X, wall.StartingPoint.Z) + new Vector2(wall.EndingPoint.X, wall.EndingPoint.Z)) / 2;
            Vector2 at = GlobalObject.camera2D.WorldToScreenPoint(AccurateDrawCreateGObj.current.accurateDraw2DParent.transform.TransformPoint(mid));
            CUserInterface.userInterface.fnMarkDragBegin("{\"Name\":\"" + marks[i] + "\"}");
            CUserInterface.userInterface.fnMarkDragUpDate(at.x + "_" + at.y);
            CUserInterface.userInterface.fnMarkDragEnd(at.x + "_" + at.y);
            Player.RunFrames(2);
        }
        return ShareMethods.GetRoomDtoDataByGUID(room.GUID);
    }

    // The top bar's 2D/3D button, then frames until the 3D room stands.
    static void To3D()
    {
        TopOpratePanel top = UIBaseManger.GetWindow<TopOpratePanel>();
        top.planAndWorldBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.is3D && top.Is3DState);
        Player.RunFrames(10);
    }

    static void Drag(MonoBehaviour tile, Vector2 to)
    {
        PointerEventData e = new PointerEventData(EventSystem.current) { position = new Vector2(100, 100) };
        ((IBeginDragHandler)tile).OnBeginDrag(e);
        e.position = to;
        ((IDragHandler)tile).OnDrag(e);
        ((IEndDragHandler)tile).OnEndDrag(e);
    }

    static List<RoomProductDto> ProductsIn(RoomDto room)
    {
        return ShareMethods.currentProgramData.RoomProductDtoList.Where(p => p.DeleteStatus == 0 && p.RoomDtoGuid == room.gUID).ToList();
    }

    // A new design's room with the marks given, seen in 3D, with the left menu's AI tab open on the server's schemes.
    RoomDto DrawnRoomIn3DWithTheAIPanel(params string[] marks)
    {
        Designer();
        RoomDto room = DrawnRoom(marks);
        To3D();
        StoreCatalogue(Customer);
        LeftMenuManger menu = UIBaseManger.GetWindow<LeftMenuManger>();
        menu.contentArr[0].transform.Cast<Transform>().Single(b => b.GetComponentInChildren<Text>().text == "智 能").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => SchemeTile() != null);
        return room;
    }

    static DragAIRoomImage SchemeTile()
    {
        return UIBaseManger.GetWindow<LeftMenuManger>().OpenSinglePanel<AIRoomPanel>().itemParent.GetComponentsInChildren<DragAIRoomImage>().FirstOrDefault(d => d.guid == ChildrenScheme);
    }

    [Fact]
    public void J34_ASchemeDroppedOffAFloorOrOnARoomWithNoDoorAndWindowIsRefusedAndNothingPlaced()
    {
        RoomDto room = DrawnRoomIn3DWithTheAIPanel("门");

        Drag(SchemeTile(), new Vector2(5, 5)); // the screen's corner, off every floor
        Assert.Equal("请把智能样板间拖到房间的地面上", AlertGlobalTipPanel.Instance.text.text);
        Drag(SchemeTile(), GlobalObject.camera3D.WorldToScreenPoint(Vector3.zero));
        Assert.Equal("房间需要有门，并有窗户或门洞，才能使用智能样板间", AlertGlobalTipPanel.Instance.text.text);

        Player.RunFrames(30);
        Assert.Empty(ProductsIn(room));
        Assert.NotEqual("115", ShareMethods.GetRoomDtoDataByGUID(room.gUID).romeTypeCode);
        Assert.Null(UnityToPC.unityToPC.ReturnData);
        NoScriptException();
    }

    [Fact]
    public void J34_AChildrensRoomSchemeDroppedOnADrawnRoomFurnishesItAndItsCancelPutsTheRoomBack()
    {
        RoomDto room = DrawnRoomIn3DWithTheAIPanel("门", "平开窗");
        AIRoomPanel panel = UIBaseManger.GetWindow<LeftMenuManger>().OpenSinglePanel<AIRoomPanel>();

        // The scheme is dragged onto the room's floor; the room is another type, so the user is asked first.
        Drag(SchemeTile(), GlobalObject.camera3D.WorldToScreenPoint(Vector3.zero));
        Assert.Equal("智能样板间与当前房间类型不同，使用后将改变房间类型，是否继续？", GlobalAlterPanel.Instance.contentText.text);
        GlobalAlterPanel.Instance.sureBtn.onClick.Invoke();
        RunUntil(() => UnityToPC.unityToPC.ReturnData != null);

        room = ShareMethods.GetRoomDtoDataByGUID(room.gUID);
        Assert.Equal("115", room.romeTypeCode);
        Assert.Equal("儿童房", room.name);
        List<RoomProductDto> placed = ProductsIn(room);
        Assert.Equal(new[] { "1011", "1012", "1013", "1014" }, placed.Select(p => p.productID).OrderBy(id => id));
        Assert.All(placed, p => Assert.True(ShareMethods.GetProduct3DGObj(p.gUID) != null));
        // The panel lists what the scheme placed, and on its other tab the painting that found no place.
        Assert.True(panel.aiUsedProductPanel.activeSelf);
        Assert.Equal(new[] { "1008" }, UnityToPC.unityToPC.ReturnData.NoLoad);
        panel.unUsedBtn.onClick.Invoke();
        Assert.Single(panel.usedandUnParent.Cast<Transform>().Where(t => t.gameObject.activeSelf));

        // Not wanted after all: the cancel button drops the scheme and the room is as it was.
        Assert.True(AiRoomCancelPanel.Instance.gameObject.activeSelf);
        AiRoomCancelPanel.Instance.cancelBtn.onClick.Invoke();
        RunUntil(() => ProductsIn(ShareMethods.GetRoomDtoDataByGUID(room.gUID)).Count == 0);
        Player.RunFrames(10);
        Assert.NotEqual("115", ShareMethods.GetRoomDtoDataByGUID(room.gUID).romeTypeCode);
        Assert.All(placed, p => Assert.True(ShareMethods.GetProduct3DGObj(p.gUID) == null));
        NoScriptException();
    }

    // A showroom's group as the host's library holds it: a sofa and a coffee table grouped in the showroom's living room.
    static RoomGroupDto Showroom()
    {
        RoomGroupDto showroom = new RoomGroupDto { CeilingTex = new MyTextureDto { ProductID = "" }, FloorTex = new MyTextureDto { ProductID = "" } };
        showroom.groupList.Add(new HouseGroupProduct { GUID = "g-sofa-set", key = "_", Level = 1, RoomDtoGUID = "showroom", Products = "p-sofa,p-table", coordinate = "0_0", realSize = "2100_1600_850", FlipStatus = "00" });
        showroom.groupProList.Add(new RoomProductDto { gUID = "p-sofa", productID = "1001", categoryID = 20, GroupGUID = "g-sofa-set", RoomDtoGuid = "showroom", realSize = "2100_900_850", originalSize = "2100_900_850", coordinate = "0_-35", ModelID = "5001", MakeupID = "6001", productPriceID = "7001" });
        showroom.groupProList.Add(new RoomProductDto { gUID = "p-table", productID = "1007", categoryID = 22, GroupGUID = "g-sofa-set", RoomDtoGuid = "showroom", realSize = "1000_600_450", originalSize = "1000_600_450", coordinate = "0_50", ModelID = "5007", MakeupID = "6007", productPriceID = "7007" });
        return showroom;
    }

    [Fact]
    public void J35_AShowroomGroupTheHostDropsInARoomIsCopiedIntoItWhereDropped()
    {
        Designer();
        StoreCatalogue(Customer);
        RoomDto room = DrawnRoom();

        // The host drags the showroom over the plan and lets go in the room, then sends the showroom's group.
        CUserInterface.userInterface.fnQuickCopyShowroomDragUpDate("700_500");
        CUserInterface.userInterface.fnQuickCopyShowroomDragUpDate("1060_590");
        CUserInterface.userInterface.fnQuickCopyShowroomDragEnd("1060_590");
        CUserInterface.userInterface.fnLoadQuickCopy(LitJson.JsonMapper.ToJson(Showroom()));
        List<RoomProductDto> copied = ProductsIn(room);
        RunUntil(() => !ShareMethods.shareMethods.isBeginLoadSuDa); // the copy's load is over, the host told
        Assert.All(copied, p => Assert.True(ShareMethods.GetProductGObj(p.gUID, "Furniture") != null, "not on the plan: " + p.productID));
        // The host's change is complete: the room with its copy is shown in 3D, every product of the copy built there.
        CUserInterface.userInterface.fnQuickCopyShowroomChangeComplete();
        RunUntil(() => ShareMethods.is3D && UIBaseManger.GetWindow<TopOpratePanel>().Is3DState && copied.All(p => ShareMethods.GetProduct3DGObj(p.gUID) != null));

        Assert.Equal(new[] { "1001", "1007" }, ProductsIn(room).Select(p => p.productID).OrderBy(id => id));
        Assert.DoesNotContain(copied, p => p.gUID == "p-sofa" || p.gUID == "p-table");
        HouseGroupProduct group = ShareMethods.currentProgramData.groupProductList.Single(g => g.RoomDtoGUID == room.gUID);
        Assert.NotEqual("g-sofa-set", group.GUID);
        Assert.All(copied, p => Assert.Equal(group.GUID, p.GroupGUID));
        float[] at = group.coordinate.Split('_').Select(float.Parse).ToArray();
        Assert.Equal(100f, at[0], 2); // the drop, 100 px right of and 50 up from the plan's centre
        Assert.Equal(50f, at[1], 2);
        NoScriptException();
    }

    // A scanner's plan of a 400 x 300 px room at 10 mm a pixel, a door on its bottom wall and a window on its top wall.
    static ScanningDtoV2 Scan()
    {
        ScanningDtoV2 scan = new ScanningDtoV2 { rulerperPixel = 10 };
        double[,] xy = { { 0, 0 }, { 400, 0 }, { 400, 300 }, { 0, 300 }, { 50, 0 }, { 140, 0 }, { 150, 300 }, { 300, 300 } };
        for (int i = 0; i < 8; i++) scan.PointList.Add(new ScanningPointDtoV2 { gUID = "s" + i, x = xy[i, 0], y = xy[i, 1] });
        for (int i = 0; i < 4; i++) scan.WallList.Add(new ScanningWallDtoV2 { Type = "墙", BeginPointGUID = "s" + i, EndPointGUID = "s" + (i + 1) % 4 });
        scan.DoorWindowList.Add(new ScanningWallDtoV2 { Type = "门", BeginPointGUID = "s4", EndPointGUID = "s5" });
        scan.DoorWindowList.Add(new ScanningWallDtoV2 { Type = "窗", BeginPointGUID = "s6", EndPointGUID = "s7" });
        return scan;
    }

    // A scan job whose result goes to the port given, as the program's settings.json names it (ScanResultHost, ScanResultPort).
    static void ScanJob(int port, out string picture, out string json)
    {
        string assets = Path.Combine(Application.persistentDataPath, "ScanAssets"); // in the test's own data folder
        Directory.CreateDirectory(assets);
        foreach (string file in Directory.GetFiles(Application.streamingAssetsPath)) File.Copy(file, Path.Combine(assets, Path.GetFileName(file)), true);
        JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(assets, "settings.json")));
        settings["ScanResultHost"] = "127.0.0.1";
        settings["ScanResultPort"] = port;
        File.WriteAllText(Path.Combine(assets, "settings.json"), settings.ToString());
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", assets);
        string folder = Path.Combine(Application.persistentDataPath, "scan");
        Directory.CreateDirectory(folder);
        picture = Path.Combine(folder, "a-result-unity.jpg");
        json = Path.Combine(folder, "a-result-unity.json");
        DrawRoomScript.drawRoomScript.StartCoroutine(DrawRoomScript.drawRoomScript.readScanningDataByDto(Scan(), picture, json));
    }

    [Fact]
    public void J36_AScannedPlanIsBuiltIntoAHouseItsJsonAndPictureWrittenAndTheResultSentOverTcp()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Designer();
        string picture, json;
        ScanJob(((IPEndPoint)listener.LocalEndpoint).Port, out picture, out json);
        Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
        RunUntil(() => accepted.IsCompleted);
        string result = new StreamReader(accepted.Result.GetStream()).ReadLine();
        listener.Stop();

        Assert.Equal("{\"IsSuccess\":true,\"ErrorMessage\":\"\"}", result);
        HouseLayoutSolutionDto house = LitJson.JsonMapper.ToObject<HouseLayoutSolutionDto>(File.ReadAllText(json));
        RoomDto room = house.RoomList.Single(r => r.DeleteStatus == 0);
        Assert.Equal(4, room.WallGUIDList.Count);
        Assert.Single(house.WallList.Where(w => w.DeleteStatus == 0).SelectMany(w => w.WallDoorList));
        Assert.Single(house.WallList.Where(w => w.DeleteStatus == 0).SelectMany(w => w.WallWindowList));
        List<RoomPointDto> corners = house.PointList.Where(p => room.PointGUIDList.Contains(p.gUID)).ToList();
        Assert.Equal(400, corners.Max(p => p.x) - corners.Min(p => p.x), 1); // 400 px at 10 mm: 4 m
        Assert.Equal(300, corners.Max(p => p.y) - corners.Min(p => p.y), 1);
        Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(picture))); // the plan's picture, a JPG
        NoScriptException();
    }

    // The quality-check tile of a product in the left menu's list.
    static ShowProductTip QcTile(int product)
    {
        return UIBaseManger.GetWindow<LeftMenuManger>().ProductParent.GetComponentsInChildren<ShowProductTip>()
            .FirstOrDefault(t => t.showTestBtn && t.transform.Find("recordID").GetChild(0).name == product.ToString());
    }

    static void Hover(ShowProductTip tile)
    {
        tile.OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.True(tile.testPassBtn.gameObject.activeSelf && tile.testNotPassBtn.gameObject.activeSelf);
    }

    [Fact]
    public void J37_AModelTesterPassesOneModelAndRejectsAnotherWithItsReasonFromTheQualityCheckTab()
    {
        Designer(qcTester: true);
        Transform menu = UIBaseManger.GetWindow<LeftMenuManger>().contentArr[0].transform;
        RunUntil(() => menu.Cast<Transform>().Any(t => t.name == "tester")); // the menu from the server, with the tester's tab
        Transform tab = menu.Find("tester");
        Assert.Equal("质 检", tab.GetComponentInChildren<Text>().text);
        tab.GetComponent<Button>().onClick.Invoke();
        RunUntil(() => QcTile(1003) != null && QcTile(1007) != null); // the models waiting for their check
        Player.RunFrame();

        Hover(QcTile(1007));
        QcTile(1007).testPassBtn.onClick.Invoke();
        Assert.Equal("确定完成检测？", GlobalAlterPanel.Instance.contentText.text);
        GlobalAlterPanel.Instance.sureBtn.onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "质检通过成功！" && QcTile(1007) == null && QcTile(1003) != null);
        Player.RunFrame(); // the list is loaded again: only the model still waiting

        Hover(QcTile(1003));
        QcTile(1003).testNotPassBtn.onClick.Invoke();
        Transform reason = NotPassCommitPanel.Instance.transform;
        reason.Find("Alert/SureBtn").GetComponent<Button>().onClick.Invoke(); // no reason given: asked for one
        Assert.Equal("请输入否决原因", AlertGlobalTipPanel.Instance.text.text);
        Assert.True(reason.gameObject.activeSelf);
        reason.Find("Alert/InputField").GetComponent<InputField>().text = "贴图拉伸变形";
        reason.Find("Alert/SureBtn").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => AlertGlobalTipPanel.Instance.text.text == "质检否决成功！" && QcTile(1003) == null);

        Assert.Equal(1, (int)server.Store.Products.Single(p => (int)p["ID"] == 1007)["ModelQCStatus"]);
        JObject rejected = server.Store.Products.Single(p => (int)p["ID"] == 1003);
        Assert.Equal(2, (int)rejected["ModelQCStatus"]);
        Assert.Equal("贴图拉伸变形", (string)rejected["ModelQCReason"]);
        Assert.False(reason.gameObject.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J36_WithLoggingOnTheTimeToEnter3DReachesTheServerAndAnUndeliveredScanResultIsKeptInTheCrashFile()
    {
        Designer();
        bool asked = false;
        PCController.pcController.callAPIGetIsLogEnabled(() => asked = true); // as the sign-in callback asks
        RunUntil(() => asked);
        DrawnRoom();
        To3D();
        RunUntil(() => server.Store.Logs.Any(l => (string)l["MethodName"] == "U3DGoSingleRoom"));
        JObject timing = server.Store.Logs.Single(l => (string)l["MethodName"] == "U3DGoSingleRoom");
        Assert.Equal(Customer, (int)timing["CustomerID"]);
        Assert.True((DateTime)timing["CallerEndTime"] >= (DateTime)timing["CallerStartTime"]);

        // Nobody listens for the scan result: the error is the program's first, kept in its crash file.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        string picture, json, crash = Path.Combine(Application.persistentDataPath, "APP/Ultimate/errorLog.txt");
        ScanJob(port, out picture, out json);
        RunUntil(() => File.Exists(crash));
        LogData error = JsonConvert.DeserializeObject<LogData>(File.ReadAllText(crash));
        Assert.Equal("error", error.affairType);
        Assert.StartsWith("TCPScriptV2:_send_failed", error.affair);
        Assert.True(File.Exists(json)); // the plan was made all the same
    }

    // A PC is no iPad: the memory the host reports is kept but lowers no texture; the host's quality choice sets the limit.
    [Fact]
    public void J36_TheHostsTextureQualitySetsTheTextureLimitAndReportedMemoryAloneLowersNothingOnAPc()
    {
        Designer();
        CUserInterface.userInterface.fnGetMemoryFromIOS("35");
        Assert.Equal(35f, ShareMethods.useMemoryInPadValue);
        Assert.Equal(PlatformDefaultValue.highTextureQuality, QualitySettings.masterTextureLimit);

        CUserInterface.userInterface.fnSetTextureQuality("Low_iOSSet");
        Assert.Equal(PlatformDefaultValue.lowTextureQuality, QualitySettings.masterTextureLimit);
        RunUntil(() => !LoadingPanel.loadingPanel.transform.GetChild(0).gameObject.activeSelf); // the wait box closes after a second
        CUserInterface.userInterface.fnSetTextureQuality("High_iOSSet");
        Assert.Equal(PlatformDefaultValue.highTextureQuality, QualitySettings.masterTextureLimit);
        NoScriptException();
    }
}
