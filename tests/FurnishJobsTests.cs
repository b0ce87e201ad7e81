using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaiaDrawingEnginee;
using HouseLayoutServer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;
using static TestScenes;

// The furnishing jobs (J20-J23) in a new design opened from the home page, driven by the panels' buttons, catalogue
// tiles and CUserInterface calls as the PC host makes them, against the server stand-in.
[Collection("Player")]
public class FurnishJobsTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();

    public FurnishJobsTests()
    {
        Fresh("furnish-tests", server);
        // As a fresh install: the shipped files, no local database yet.
        string shipped = Application.streamingAssetsPath, assets = Path.Combine(Application.persistentDataPath, "StreamingAssets");
        Directory.CreateDirectory(assets);
        foreach (string file in new[] { "settings.json", "app.sql", "RoomStyleAndType.json" }) File.Copy(Path.Combine(shipped, file), Path.Combine(assets, file));
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", assets);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
        Player.Reset();
    }

    static bool Loading() { return LoadingPanel.loadingPanel.BG.gameObject.activeSelf; }

    // A new design (with the catalogue kept as the sign-in keeps it), then the host's one-click rectangle room: a 5 m
    // square round the plan's centre.
    GaiaRoom Room(bool catalogue = true)
    {
        NewDesign(server, Customer, catalogue: catalogue);
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke(); // the draw way's "design" choice
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        return AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single();
    }

    [Fact]
    public void J20_ThePlanButtonBuildsTheRoomIn3DAndTakesTheViewBackTo2D()
    {
        GaiaRoom room = Room();
        TopOpratePanel top = UIBaseManger.GetWindow<TopOpratePanel>();

        top.planAndWorldBtn.onClick.Invoke();
        Assert.True(Loading()); // the loading box stays while the room is built
        RunUntil(() => !Loading());

        Assert.True(ShareMethods.is3D && top.GoandReturnState && top.worldGame.activeSelf && !top.planGame.activeSelf);
        Assert.False(GlobalObject.camera2D.enabled);
        foreach (GaiaWall wall in room.GetWalls())
            Assert.True(ShareMethods.GetWall3DGObjByWallGUID(wall.GUID).GetComponentsInChildren<MeshFilter>(true).Any(m => m.mesh.vertexCount > 0));
        Assert.Contains(CHouse3D.all3DFloorParent, f => f != null && f.name == room.GUID + "_3DFloor");
        Assert.Contains(CHouse3D.all3DCeilingParent, c => c != null && c.name == room.GUID + "_3DCeil");
        Slider zoom = UIBaseManger.GetWindow<SetCameraScalePanel>().slider; // the zoom slider shows the view's scale
        Assert.Equal(GlobalObject.camera3D.GetComponent<TBOrbit>().IdealDistance, zoom.value);

        top.planAndWorldBtn.onClick.Invoke();
        Player.RunFrames(3);
        Assert.Equal(DrawRoomScript.drawRoomScript.curScaleSize, zoom.value);

        Assert.True(!ShareMethods.is3D && !top.GoandReturnState && top.planGame.activeSelf && !top.worldGame.activeSelf);
        Assert.True(GlobalObject.camera2D.enabled);
        Assert.Empty(Player.Exceptions);
    }

    // The bird's-eye view has no button of the designer's own: the PC host's button calls fnChangeFrom2DTo3DEnterHome.
    [Fact]
    public void J20_TheBirdsEyeViewBuildsTheHouseWithoutCeilingsAndItsHalfWallButtonLowersAWall()
    {
        GaiaRoom room = Room();
        TopOpratePanel top = UIBaseManger.GetWindow<TopOpratePanel>();

        CUserInterface.userInterface.fnChangeFrom2DTo3DEnterHome();
        RunUntil(() => !Loading());

        Assert.True(ShareMethods.is3D && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode);
        Assert.True(top.birdGame.activeSelf && !top.worldGame.activeSelf && !top.planGame.activeSelf);
        Assert.False(UIBaseManger.GetWindow<LeftMenuManger>().gameObject.activeSelf);
        Assert.False(CHouse3D.all3DCeilingParent.Single(c => c != null && c.name == room.GUID + "_3DCeil").GetComponent<MeshRenderer>().enabled);
        List<GameObject> walls = room.GetWalls().Select(w => ShareMethods.GetWall3DGObjByWallGUID(w.GUID)).ToList();
        Func<GameObject, float> height = w => w.GetComponentInChildren<Renderer>().bounds.size.y;

        top.setwallBtn.onClick.Invoke();
        top.halfwallBtn.onClick.Invoke(); // the wall taken as facing the camera drops to 0.3 of its 2.8 m
        Assert.Equal(new[] { 0.84f, 2.8f, 2.8f, 2.8f }, walls.Select(w => (float)Math.Round(height(w), 3)).OrderBy(h => h));

        top.setwallBtn.onClick.Invoke();
        top.fullwallBtn.onClick.Invoke();
        Assert.All(walls, w => Assert.Equal(2.8f, height(w), 3));

        top.planAndWorldBtn.onClick.Invoke();
        Player.RunFrames(3);
        Assert.True(!ShareMethods.is3D && top.planGame.activeSelf && !top.birdGame.activeSelf && UIBaseManger.GetWindow<LeftMenuManger>().gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // Two sofas placed in a drawn room, the first keeping another model (5006) chosen for it, the second none (0): the plan
    // button's 3D view and the drawn plan's bird's-eye view build each with its own model.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J20_EachPlacementOfAProductIsBuiltIn3DWithItsOwnModel(bool birdsEye)
    {
        NewDesign(server, Customer, catalogue: true);
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        foreach (Vector2 c in new[] { new Vector2(710, 290), new Vector2(1210, 290), new Vector2(1210, 790), new Vector2(710, 790), new Vector2(710, 290) })
            Click(c.x, c.y);
        foreach (float x in new[] { 860f, 1060f })
        {
            DragTile(1001, new Vector2(700, 500), new Vector2(x, 540));
            RunUntil(() => DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Count == 0);
        }
        RoomProductDto[] sofas = ShareMethods.currentProgramData.RoomProductDtoList.Where(p => p.productID == "1001").ToArray();
        sofas[0].ModelID = "5006";
        sofas[1].ModelID = "0";

        if (birdsEye) CUserInterface.userInterface.fnFreeDrawBirdEyeView();
        else UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.is3D && Built() && sofas.All(s => ShareMethods.GetProduct3DGObj(s.gUID) != null));
        Assert.Equal(new[] { "5006", "5001" }, sofas.Select(s => ShareMethods.GetProduct3DGObj(s.gUID).GetComponentInChildren<FurnitureInfo3D>().dtoParms.ModelList[0].ID));
        NoScriptException();
    }

    // The 3D view of the room, built through the plan button.
    GaiaRoom RoomIn3D(bool catalogue = true)
    {
        GaiaRoom room = Room(catalogue);
        UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke();
        RunUntil(() => !Loading());
        return room;
    }

    static RoomProductDto Placed(string productID)
    {
        return ShareMethods.currentProgramData.RoomProductDtoList.Find(p => p != null && p.productID == productID && p.DeleteStatus == 0);
    }

    // Every placed product built: no loading box left in 2D or 3D.
    static bool Built()
    {
        return DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Count == 0 && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Count == 0;
    }

    // A catalogue tile dragged from the menu to the screen's centre.
    static void Drag(DragProductItem tile)
    {
        tile.OnBeginDrag(At(100, 500));
        tile.OnDrag(At(600, 520));
        tile.OnDrag(At(960, 540));
        tile.OnEndDrag(At(960, 540));
    }

    // The menu button of a column (0-2) with this title, once the menu shows it.
    static Button MenuButton(int column, string title)
    {
        Button found = null;
        RunUntil(() => (found = UIBaseManger.GetWindow<LeftMenuManger>().contentArr[column].GetComponentsInChildren<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>().text == title)) != null);
        return found;
    }

    [Fact]
    public void J21_ASofaFromTheMenuDraggedInto3DStandsInTheRoomAndInThePlan()
    {
        GaiaRoom room = RoomIn3D(false); // the local database knows no product yet
        LeftMenuManger menu = UIBaseManger.GetWindow<LeftMenuManger>();

        MenuButton(0, "家 具").onClick.Invoke();
        MenuButton(1, "沙发").onClick.Invoke();
        DragProductItem tile = null;
        RunUntil(() => (tile = menu.ProductParent.GetComponentsInChildren<DragProductItem>().FirstOrDefault(d => d.ID == 1001)) != null);
        Drag(tile);
        RoomProductDto sofa = null;
        RunUntil(() => (sofa = Placed("1001")) != null && Built());

        Assert.Equal("5001", CSencesController.Instance.fnGetProducts("1001", null, null).ModelList[0].ID); // the page the menu stored
        Assert.Equal(room.GUID, sofa.RoomDtoGuid);
        Assert.Equal("2100_900_850", sofa.realSize);
        GameObject sofa3D = ShareMethods.GetProduct3DGObj(sofa.gUID), sofa2D = ShareMethods.GetProductGObj(sofa.gUID, "Furniture");
        Assert.Same(GlobalObject.furniturePanel, sofa3D.transform.parent.gameObject);
        Vector3 plan = sofa2D.transform.localPosition;
        Assert.Equal(plan.x / ShareMethods.exceptNum, sofa3D.transform.position.x, 3);
        Assert.Equal(plan.y / ShareMethods.exceptNum, sofa3D.transform.position.z, 3);
        Bounds size = sofa3D.GetComponentInChildren<MeshFilter>().GetComponent<Renderer>().bounds;
        Assert.Equal(2.1f, size.size.x, 3);
        Assert.Equal(0.9f, size.size.z, 3);

        // The sofas filtered by a material: its tag shows once above the results.
        menu.filtBtn.onClick.Invoke();
        Button leather = null;
        RunUntil(() => (leather = menu.filtParent.GetComponentsInChildren<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>().text == "真皮")) != null);
        leather.onClick.Invoke();
        menu.sureBtn.onClick.Invoke();
        RunUntil(() => menu.showFilteTextParent.childCount > 0);
        Player.RunFrames(5);
        Assert.Equal("真皮", string.Join(",", menu.showFilteTextParent.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text)));

        // Another entry of the same column lists its own products in the slots.
        MenuButton(1, "床").onClick.Invoke();
        RunUntil(() => menu.ProductParent.GetComponentsInChildren<DragProductItem>().Any(d => d.ID == 1002));
        foreach (DragProductItem d in menu.ProductParent.GetComponentsInChildren<DragProductItem>())
            Assert.Equal(d.ID.ToString(), d.transform.Find("recordID").GetChild(0).name); // the tile's own record
        Assert.Empty(Player.Exceptions);
    }

    // The host's drag of a product into the 3D view, ending at the screen's centre.
    static void HostDrag3D(string id)
    {
        CUserInterface.userInterface.fnDragProduce3DStart(id);
        CUserInterface.userInterface.fnMoveingProduce3D("960_540");
        CUserInterface.userInterface.fnDragProduce3DEnd(id + "_960_540");
    }

    [Fact]
    public void J21_AProductKeptWithoutItsModelWaitsInLoadingBoxesForTheModelsCallAndOneWithNoModelIsTakenOut()
    {
        RoomIn3D(false);
        // The catalogue's sofa as the local database holds it without its models, and a product the server has no model for.
        GetProductDetailsResponseData page = null;
        PCController.pcController.personGetProducts(new GetProductsRequestData { CustomerID = Customer, PageIndex = 1, PageSize = 10, ToPrice = 999999 }, (ok, d) => page = d);
        RunUntil(() => page != null);
        ServiceResponseProductData sofa = page.Result.Products.Find(p => p.ID == 1001);
        sofa.Models = null;
        ServiceResponseProductData unknown = JsonConvert.DeserializeObject<ServiceResponseProductData>(JsonConvert.SerializeObject(sofa));
        unknown.ID = 9001;
        Assert.True(PCDatabase.pcDatabase.insertProductByServiceResponseDatas(new List<ServiceResponseProductData> { sofa, unknown }, false));

        HostDrag3D("1001");
        RoomProductDto placed = Placed("1001");
        Assert.True(DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.ContainsKey(placed.gUID));
        Assert.True(DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.ContainsKey(placed.gUID));
        RunUntil(() => ShareMethods.GetProduct3DGObj(placed.gUID) != null && Built());
        Assert.Equal("5001", CSencesController.Instance.fnGetProducts("1001", null, null).ModelList[0].ID); // the models call's reply is kept

        HostDrag3D("9001");
        Assert.NotNull(Placed("9001"));
        RunUntil(() => Placed("9001") == null && Built());
        Assert.Equal("产品下载失败", AlertGlobalTipPanel.Instance.text.text);
        Assert.Empty(Player.Exceptions);
    }

    // A sofa from the catalogue placed in the 3D view at the screen's centre and built.
    RoomProductDto SofaIn3D()
    {
        RoomIn3D();
        HostDrag3D("1001");
        RoomProductDto sofa = Placed("1001");
        RunUntil(() => ShareMethods.GetProduct3DGObj(sofa.gUID) != null && Built());
        return sofa;
    }

    static Vector3 OnScreen(GameObject product)
    {
        return GlobalObject.camera3D.WorldToScreenPoint(product.GetComponentInChildren<MeshFilter>().GetComponent<Renderer>().bounds.center);
    }

    [Fact]
    public void J22_ASofaDoubleClickedIn3DIsTurnedMirroredMovedCopiedResizedAndDeletedFromItsPopup()
    {
        RoomProductDto sofa = SofaIn3D();
        GameObject sofa3D = ShareMethods.GetProduct3DGObj(sofa.gUID), sofa2D = ShareMethods.GetProductGObj(sofa.gUID, "Furniture");
        Transform model = sofa3D.transform.GetChild(0);
        float z = sofa3D.transform.position.z;
        // The host's margin lines asked for while nothing is chosen leave the view taking clicks.
        Assert.Null(CHouse3D.cHouse3D.currentChooseProduct);
        CUserInterface.userInterface.fnDisplayBianJu1Line();
        Player.RunFrames(15);

        Click(OnScreen(sofa3D).x, OnScreen(sofa3D).y, 2);
        HouseChick3DEventPanel popup = UIBaseManger.GetWindow<HouseChick3DEventPanel>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("2100", popup.lengthInput.text);
        popup.nineDegressBtn.onClick.Invoke();
        popup.mirrorBtn.onClick.Invoke();
        popup.fineTog.isOn = true;
        popup.upBtn.onClick.Invoke(); // 5 cm
        popup.copyBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.currentProgramData.RoomProductDtoList.Count(p => p != null && p.productID == "1001" && p.DeleteStatus == 0) == 2 && Built());
        popup.lengthInput.text = "2400";
        popup.sureBtn.onClick.Invoke();
        Player.RunFrames(2);

        Assert.Equal(90, sofa.angle);
        Assert.Equal(90f, model.eulerAngles.y, 3);
        Assert.Equal(90f, sofa2D.transform.localEulerAngles.z, 3);
        Assert.Equal("10", sofa.FlipStatus);
        Assert.Equal(-2400f / 2100f, model.localScale.x, 3); // mirrored, 2.4 m long
        Assert.Equal("2400_900_850", sofa.realSize);
        Assert.Equal(z + 0.05f, sofa3D.transform.position.z, 3);
        RoomProductDto copy = ShareMethods.currentProgramData.RoomProductDtoList.Single(p => p != null && p.productID == "1001" && p.DeleteStatus == 0 && p != sofa);
        Assert.NotNull(ShareMethods.GetProduct3DGObj(copy.gUID));

        Click(OnScreen(sofa3D).x, OnScreen(sofa3D).y, 2);
        popup.delBtn.onClick.Invoke();
        Player.RunFrames(2);
        Assert.Equal(1, sofa.DeleteStatus);
        Assert.Null(ShareMethods.GetProduct3DGObj(sofa.gUID));
        Assert.False(sofa2D.activeSelf);
        Assert.Equal(0, copy.DeleteStatus);

        // A bed's colour option (specification tab) takes the option's price and its own texture.
        HostDrag3D("1002");
        RoomProductDto bed = Placed("1002");
        RunUntil(() => ShareMethods.GetProduct3DGObj(bed.gUID) != null && Built());
        GameObject bed3D = ShareMethods.GetProduct3DGObj(bed.gUID);
        Click(OnScreen(bed3D).x, OnScreen(bed3D).y, 2);
        popup.orderTog.isOn = true;
        PriceOptionButtonNode walnut = null;
        RunUntil(() => (walnut = popup.priceParent.GetComponentsInChildren<PriceOptionButtonNode>().FirstOrDefault(n => n.name == "胡桃色")) != null);
        Player.RunFrame();
        walnut.GetComponent<Button>().onClick.Invoke();
        Renderer bedMesh = bed3D.GetComponentInChildren<MeshFilter>().GetComponent<Renderer>();
        RunUntil(() => bed.MakeupID == "6012" && bedMesh.material.mainTexture.width == 8); // walnut.png, 8 px (wood.png has 16)
        Assert.Equal("7012", bed.productPriceID);
        // The shopping list the host asks for shows the bed with the option of the price picked.
        BuyProductsData buy = JsonConvert.DeserializeObject<BuyProductsData>(CHouse3D.cHouse3D.RequestBuyProductsData());
        BuyProduct bedLine = buy.onlineList.Concat(buy.lineList).Single(b => b.productID == "1002");
        Assert.Equal("7012", bedLine.priceID);
        Assert.Equal(new[] { "胡桃色" }, bedLine.priceOption);
        // A bed at the default price beside it, then a copy of the walnut one: each price counts its own beds.
        CUserInterface.userInterface.fnDragProduce3DStart("1002");
        CUserInterface.userInterface.fnMoveingProduce3D("700_540");
        CUserInterface.userInterface.fnDragProduce3DEnd("1002_700_540");
        RunUntil(() => Built());
        Click(OnScreen(bed3D).x, OnScreen(bed3D).y, 2);
        popup.copyBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.currentProgramData.RoomProductDtoList.Count(p => p != null && p.productID == "1002" && p.DeleteStatus == 0) == 3 && Built());
        buy = JsonConvert.DeserializeObject<BuyProductsData>(CHouse3D.cHouse3D.RequestBuyProductsData());
        Assert.Equal(new[] { "7002x1", "7012x2" }, buy.onlineList.Concat(buy.lineList).Where(b => b.productID == "1002").Select(b => b.priceID + "x" + b.count).OrderBy(l => l));
        // So does the product list the autosave writes.
        AutoSave.autoSaveCurTimer = AutoSave.autoSaveTimer;
        RunUntil(() => File.Exists(PCController.pcController.pcTemporaryPath) && !AutoSave.autoSaving);
        HouseLayoutSolutionDto saved = JsonConvert.DeserializeObject<HouseLayoutSolutionDto>(File.ReadAllText(PCController.pcController.pcTemporaryPath));
        Assert.Equal(new[] { "7002x1", "7012x2" }, saved.ProductsList.Where(p => p.productID == 1002).Select(p => p.productPriceID + "x" + p.count).OrderBy(l => l));
        Assert.Empty(Player.Exceptions);
    }

    // The host's drag of a product into the plan, ending at a screen point.
    static RoomProductDto HostDrag2D(string id, float x, float y)
    {
        CUserInterface.userInterface.fnDragProduce2DStart(id);
        CUserInterface.userInterface.fnMoveingProduce2D(id + "_" + x + "_" + y);
        CUserInterface.userInterface.fnDragProduce2DEnd(id + "_" + x + "_" + y);
        RoomProductDto placed = Placed(id);
        RunUntil(() => ShareMethods.GetProductGObj(placed.gUID, "Furniture") != null && Built());
        return placed;
    }

    [Fact]
    public void J23_TwoProductsGroupedInThePlanAreFavouredAndTheFavouriteGroupIsPlacedAgainFromTheMenu()
    {
        Room();
        RoomProductDto sofa = HostDrag2D("1001", 960, 640), table = HostDrag2D("1007", 960, 480);

        UIBaseManger.GetWindow<TopOpratePanel>().planeCombineBtn.onClick.Invoke();
        Click(960, 640);
        Click(960, 480);
        UIBaseManger.GetWindow<CombinePanel>().transform.Find("bottom/completeBtn").GetComponent<Button>().onClick.Invoke();
        HouseGroupProduct group = ShareMethods.currentProgramData.groupProductList.Single();
        Assert.Equal(new[] { sofa.gUID, table.gUID }, group.Products.Split(',').OrderBy(g => g == table.gUID));

        Click(960, 640, 2);
        UIBaseManger.GetWindow<ClickFurnitureGroupPanel>().favroiteBtn.onClick.Invoke();
        RunUntil(() => server.Store.FavoriteGroups.Count == 1);
        Assert.Equal(new[] { 1001, 1007 }, server.Store.FavoriteGroups[0]["Products"].Select(p => (int)p["productID"]).OrderBy(id => id));

        LeftMenuManger menu = UIBaseManger.GetWindow<LeftMenuManger>();
        MenuButton(0, "收 藏").onClick.Invoke();
        menu.favrioutGroBtn.isOn = true;
        DragProductItem tile = null;
        RunUntil(() => (tile = menu.ProductParent.GetComponentsInChildren<DragProductItem>().FirstOrDefault(d => !string.IsNullOrEmpty(d.guid))) != null);
        tile.OnBeginDrag(At(100, 500));
        tile.OnDrag(At(800, 300));
        tile.OnEndDrag(At(800, 300)); // plan (-160, -240)
        HouseGroupProduct placed = null;
        RunUntil(() => (placed = ShareMethods.currentProgramData.groupProductList.FirstOrDefault(g => g != group)) != null && Built());

        Assert.Equal("-160_-240", string.Join("_", placed.coordinate.Split('_').Take(2).Select(c => Math.Round(float.Parse(c)))));
        List<RoomProductDto> copies = ShareMethods.currentProgramData.RoomProductDtoList.Where(p => p != null && p.GroupGUID == placed.GUID).ToList();
        Assert.Equal(new[] { "1001", "1007" }, copies.Select(p => p.productID).OrderBy(id => id));
        Assert.All(copies, p => Assert.NotNull(ShareMethods.GetProductGObj(p.gUID, "Furniture")));
        Assert.Empty(Player.Exceptions);
    }

    // Chairs (three a side, 10 cm apart and from the table) put round a round table of 1.2 m from its popup in the plan.
    [Fact]
    public void J23_ChairsPutAroundATableFromItsPopupStandInRowsOnTheChosenSidesFacingIt()
    {
        Room();
        RoomProductDto table = HostDrag2D("1003", 960, 540);
        Click(960, 540, 2);
        HouseClickMessagePanel popup = UIBaseManger.GetWindow<HouseClickMessagePanel>();
        Assert.True(popup.putChiarBtn.gameObject.activeSelf); // a table the catalogue marks as one to sit round
        popup.putChiarBtn.onClick.Invoke();
        PutTheChairPanel chairs = UIBaseManger.GetWindow<PutTheChairPanel>();
        Assert.Equal("1200×1200", chairs.sizeText.text);
        chairs.chairIdInput.text = "1015";
        chairs.countInput.text = "3";
        chairs.sureBtn.onClick.Invoke(); // top and bottom, as the panel starts
        RunUntil(() => ShareMethods.currentProgramData.groupProductList.Count == 2 && Built());

        List<RoomProductDto> set = ShareMethods.currentProgramData.RoomProductDtoList.Where(p => p != null && p.productID == "1015").ToList();
        Assert.Equal(6, set.Count);
        Assert.Equal(2, ShareMethods.currentProgramData.proAroundList.Count(a => a.MainProductGUID == table.gUID));
        foreach (RoomProductDto chair in set)
        {
            Transform chair2D = ShareMethods.GetProductGObj(chair.gUID, "Furniture").transform;
            Vector3 at = GlobalObject.houseAnchor.transform.InverseTransformPoint(chair2D.position);
            bool top = at.y > 0;
            Assert.Equal(95f, Mathf.Abs(at.y), 0); // 60 + 10 + half the chair's 50 cm depth
            Assert.Contains(Mathf.Round(at.x), new[] { -55f, 0f, 55f });
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(chair2D.eulerAngles.z, top ? 0f : 180f)) < 1f); // facing the table (the row bows a little)
        }
        Assert.Empty(Player.Exceptions);
    }

    // Two chairs a side, fewer than the side could take, stand evenly either side of the table's middle.
    [Fact]
    public void J23_TwoChairsASideStandEvenlyEitherSideOfTheTablesMiddle()
    {
        Room();
        HostDrag2D("1003", 960, 540);
        Click(960, 540, 2);
        UIBaseManger.GetWindow<HouseClickMessagePanel>().putChiarBtn.onClick.Invoke();
        PutTheChairPanel chairs = UIBaseManger.GetWindow<PutTheChairPanel>();
        chairs.chairIdInput.text = "1015";
        chairs.countInput.text = "2";
        chairs.sureBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.currentProgramData.groupProductList.Count == 2 && Built());

        foreach (IGrouping<bool, float> side in ShareMethods.currentProgramData.RoomProductDtoList.Where(p => p != null && p.productID == "1015")
            .Select(p => GlobalObject.houseAnchor.transform.InverseTransformPoint(ShareMethods.GetProductGObj(p.gUID, "Furniture").transform.position))
            .GroupBy(at => at.y > 0, at => at.x))
        {
            Assert.Equal(2, side.Count());
            Assert.Equal(0f, side.Sum(), 0);
            Assert.True(side.Max() > 20f); // apart, not one on the other
        }
        Assert.Empty(Player.Exceptions);
    }
}
