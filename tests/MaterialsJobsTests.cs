using System;
using System.Collections.Generic;
using System.Linq;
using HouseLayoutServer;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestScenes;

// Materials, ceilings, lights and undo in 3D (J24-J27) in the designer the player builds, driven by the 3D view's clicks
// and drags, the panels' buttons and CUserInterface calls as the host makes them, against the server stand-in.
[Collection("Player")]
public class MaterialsJobsTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();
    readonly Camera cam;
    readonly RoomDto room;

    // Behind the licence check (the login stored as the sign-in callback stores it), with the local catalogue that the
    // home page names and stores: the host's one-click room (5 m x 5 m around the origin) entered in 3D by the top bar.
    public MaterialsJobsTests()
    {
        Fresh("materials-tests", server);
        StoreLogin(Customer);
        Player.LoadScene("Scene_HouseLayout");
        Player.RunFrames(5);
        CUserInterface.userInterface.fnSetDataBase(PCDatabase.pcDBPath);
        StoreCatalogue(Customer);
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke();
        RunUntil(() => ShareMethods.is3D);
        Player.RunFrames(5);
        cam = GlobalObject.camera3D;
        room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
    }

    Vector2 Screen(Vector3 world) { return cam.WorldToScreenPoint(world); }

    // Mouse clicks on the 3D view (two make a double click).
    static void Click(Vector2 at, int clicks = 1)
    {
        for (int i = 0; i < clicks; i++)
        {
            Player.SetMousePosition(at);
            Player.SetMouseButton(0, true);
            Player.RunFrame();
            Player.SetMouseButton(0, false);
            Player.RunFrame();
        }
    }

    // A mouse drag: a short first move starts it, then on to the end.
    static void Drag(Vector2 from, Vector2 to)
    {
        Vector2 dir = (to - from).normalized;
        Player.SetMousePosition(from);
        Player.SetMouseButton(0, true);
        Player.RunFrame();
        foreach (Vector2 p in new[] { from + dir * 6, from + dir * 7, Vector2.Lerp(from, to, 0.5f), to })
        {
            Player.SetMousePosition(p);
            Player.RunFrame();
        }
        Player.SetMouseButton(0, false);
        Player.RunFrame();
    }

    // The coffee table (1007, a simplified model: a top and a base, their materials "Wood" and "Stone") dragged from its
    // catalogue tile to the room's middle and built in 3D by its product creator.
    RoomProductDto PlaceTable(out Renderer top, out Renderer bottom)
    {
        DragTile(1007, Screen(Vector3.zero));
        RoomProductDto dto = null;
        RunUntil(() => (dto = ShareMethods.currentProgramData.RoomProductDtoList.Find(p => p.productID == "1007")) != null && ShareMethods.GetProduct3DGObj(dto.gUID) != null
            && DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Count == 0);
        Renderer[] parts = ShareMethods.GetProduct3DGObj(dto.gUID).GetComponentsInChildren<Renderer>(true);
        top = parts.Single(r => r.name == "Top");
        bottom = parts.Single(r => r.name == "Base");
        return dto;
    }

    // A double click on the table: its popup, whose "edit material" opens the material panels (the first category's
    // materials listed); the table top clicked in the edit view; the stone category's marble (803) clicked once its
    // picture has come.
    ChangeMatPanel MarbleOnTheTableTop(Renderer top)
    {
        Click(Screen(new Vector3(0, 0.45f, 0)), 2);
        HouseChick3DEventPanel popup = UIBaseManger.GetWindow<HouseChick3DEventPanel>();
        Assert.True(popup.gameObject.activeSelf);
        popup.editMatBtn.onClick.Invoke();
        ChangeMatPanel panel = UIBaseManger.GetWindow<ChangeMatPanel>();
        Transform tiles = panel.MatPageCtl.ParentTrans;
        RunUntil(() => tiles.childCount > 0);
        Assert.Equal(new[] { "木纹", "石材", "布艺" }, panel.MatCateContentTrans.Cast<Transform>().Select(c => c.GetComponentInChildren<Text>().text));
        Click(Screen(new Vector3(0, 0.45f, 0)));
        Assert.Equal(top.materials[0].name, UIBaseManger.GetWindow<ChangeMatNodePanel>().CurSelectMat?.materialName); // the part clicked is selected
        panel.MatCateContentTrans.GetChild(1).GetComponent<Toggle>().isOn = true;
        RunUntil(() => tiles.childCount > 0 && tiles.GetChild(0).GetComponent<ChangeMatItem>().ID == 803 && tiles.GetChild(0).GetComponent<ChangeMatItem>().Image.sprite != null);
        tiles.GetChild(0).GetComponent<ChangeMatItem>().ClickBtn.onClick.Invoke();
        RunUntil(() => top.materials[0].mainTexture != null);
        return panel;
    }

    // The oak floor (a material product) dropped on the room's floor.
    Renderer OakFloor()
    {
        Renderer floor = GameObject.Find(room.gUID + "_3DFloor").GetComponent<Renderer>();
        DragTile(1004, Screen(new Vector3(0.5f, 0, 0.5f))); // from its catalogue tile
        RunUntil(() => room.floorTextureID == "1004" && floor.material.mainTexture != null);
        return floor;
    }

    [Fact]
    public void J24_AMaterialPickedForAFurniturePartPaintsThatPartAndIsKeptInThePlanAndAmongTheUsed()
    {
        Renderer top, bottom;
        RoomProductDto table = PlaceTable(out top, out bottom);
        int placed = CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count;
        ChangeMatPanel panel = MarbleOnTheTableTop(top);
        ChangeMatNodePanel node = UIBaseManger.GetWindow<ChangeMatNodePanel>();

        RoomProductMiniModelChangeMat change = Assert.Single(ShareMethods.GetProductDataByGUID(table.gUID).miniModelChangeMat);
        Assert.Equal(top.materials[0].name, change.subModelMatName);
        Assert.Equal(803, change.matLibraryID);
        Assert.Same(ShareMethods.shareMethods.textureAssetDic[change.DiffuseUrl], top.materials[0].mainTexture);
        Assert.Null(bottom.materials[0].mainTexture);
        RunUntil(() => node.MatText.text == "爵士白");
        // Its scale typed (150%; a vertical 900% is held to 300%), its rotation and offsets slid.
        node.ScaleHorizonInput.onEndEdit.Invoke(node.ScaleHorizonInput.text = "150");
        node.ScaleVerticleInput.onEndEdit.Invoke(node.ScaleVerticleInput.text = "900");
        node.RotateSlider.value = 30;
        node.MoveHorizonSlider.value = 40;
        node.MoveVerticleSlder.value = 20;
        Assert.Equal("300", node.ScaleVerticleInput.text);
        Assert.Equal(new[] { 30.0, 40, 20 }, new[] { change.TexAngle, change.texOffsetX, change.texOffsetY });
        Assert.Equal(new Vector2(1.5f, 3), top.materials[0].mainTextureScale); // the part's material tiles as set
        // Done: the panels close, the view returns and the server keeps it among the used materials.
        panel.completeBtn.onClick.Invoke();
        Player.RunFrames(10);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial);
        Assert.True(UIBaseManger.GetWindow<SetCameraScalePanel>().gameObject.activeSelf);
        Assert.Equal(placed + 1, CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count);
        lock (server.Store)
            Assert.Contains(server.Store.Favorites, f => (int)f["CustomerID"] == Customer && (int)f["Type"] == 7 && (string)f["ObjectID"] == "803");
        // Marble gone from the catalogue, the part reopened: its name is not found, the wait box closes, the part shows.
        lock (server.Store)
            server.Store.Materials["Materials"].First(m => (int)m["ID"] == 803).Remove();
        Click(Screen(new Vector3(0, 0.45f, 0)), 2);
        UIBaseManger.GetWindow<HouseChick3DEventPanel>().editMatBtn.onClick.Invoke();
        Player.RunFrames(30); // the edit view set up
        Click(Screen(new Vector3(0, 0.45f, 0)));
        RunUntil(() => node.CurSelectMat?.MaterialID == 803 && !LoadingPanel.loadingPanel.BG.gameObject.activeSelf && node.GetComponent<RectTransform>().anchoredPosition3D.x == -157, 5);
        NoScriptException();
    }

    [Fact]
    public void J25_ACeilingPartitionDrawnFromTheCeilingPanelIsKeptInTheRoomUnderItsCeiling()
    {
        // The view turned level by a drag (the ceiling then faces it) and brought into the room by the wheel (a drawn
        // room hides no wall, its ceiling is reached from inside); a double click on the ceiling opens the panel.
        Drag(new Vector2(960, 300), new Vector2(960, 550));
        Player.RunFrames(60);
        Player.Scroll(11);
        Player.RunFrames(60);
        Assert.InRange(cam.transform.position.z, -2.4f, 2.4f);
        Click(Screen(new Vector3(0, 2.8f, 1.5f)), 2);
        ClickDrawCeilPanel panel = UIBaseManger.GetWindow<ClickDrawCeilPanel>();
        Assert.True(panel.gameObject.activeSelf);

        // Drawing on, then a drag across the floor from (-1, 0.3) to (1, 1.5) m; complete.
        panel.drawToggle.isOn = true;
        Drag(Screen(new Vector3(-1, 0, 0.3f)), Screen(new Vector3(1, 0, 1.5f)));
        Assert.False(panel.drawToggle.isOn);
        panel.completeBtn.onClick.Invoke();
        Player.RunFrames(2);

        CeilingPartitionDto partition = Assert.Single(room.CeilingPartitionList);
        List<CeilingPartitionPointDto> corners = partition.CeilingPartitionPointList;
        // The drag begins a few pixels after the press.
        Assert.InRange(corners.Min(p => p.x), -1.1, -0.9);
        Assert.InRange(corners.Max(p => p.x), 0.9, 1.1);
        Assert.InRange(corners.Min(p => p.y), 0.2, 0.4);
        Assert.InRange(corners.Max(p => p.y), 1.4, 1.6);
        GameObject ceiling = GlobalObject.CeilingPartitionParent.transform.Find(partition.GUID + "/Ceiling").gameObject;
        Assert.Equal("CeilingPartition", ceiling.tag);
        Bounds b = ceiling.GetComponent<Renderer>().bounds;
        Assert.InRange(b.center.x, -0.1f, 0.1f);
        Assert.InRange(b.center.z, 0.8f, 1f);
        Assert.InRange(b.center.y, 2f, 2.8f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(UIBaseManger.GetWindow<TopOpratePanel>().gameObject.activeSelf);
        Assert.False(DrawCeilingPartition.current.isDrawCeilingState);
        NoScriptException();
    }

    [Fact]
    public void J26_APanelLightAddedInTheRoomTakesTheSizeHeightAndBrightnessSetInItsPopup()
    {
        // The host opens the light setting (the room gets its default lights, each with its marker) and drops a panel
        // light over the floor at (1, 1) m.
        CUserInterface.userInterface.fnOpenOrCloseAddLight("Open");
        Assert.NotEmpty(room.addLightList);
        Assert.True(room.addLightList.All(l => GlobalObject.lightsParent.transform.Find(l.GUID) != null));
        Vector2 drop = Screen(new Vector3(1, 0, 1));
        CUserInterface.userInterface.fnAddLight(LitJson.JsonMapper.ToJson(new AddLightDto { LightType = "201", intensityType = "1", brightness = 80, color = "255_255_255", pos = drop.x + "_" + drop.y }));
        LightDto light = room.addLightList.Last();
        Assert.Equal("201", light.lightType);
        Assert.Equal(2790, light.marginFloor);
        Transform marker = GlobalObject.lightsParent.transform.Find(light.GUID);
        Assert.Equal(1, marker.position.x, 1);
        Assert.Equal(1, marker.position.z, 1);
        Assert.Equal(2.79, marker.position.y, 2);

        // A double click on it opens its popup with its values; new ones set and confirmed.
        Click(Screen(marker.GetChild(0).position), 2);
        ClickMianGuangPanel popup = UIBaseManger.GetWindow<ClickMianGuangPanel>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "1000", "1000", "2790" }, new[] { popup.lengthInput.text, popup.widthInput.text, popup.disInput.text });
        Assert.Equal(80, popup.lightSlider.value);
        popup.lengthInput.text = "1500";
        popup.widthInput.text = "600";
        popup.disInput.text = "2500";
        popup.lightSlider.value = 30;
        popup.sureBtn.onClick.Invoke();

        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal("1500_600", light.size);
        Assert.Equal(2500, light.marginFloor);
        Assert.Equal(30, light.brightness);
        Assert.Equal(new Vector3(1.5f, 1, 0.6f), marker.GetChild(0).localScale);
        Assert.Equal(2.5, marker.position.y, 2);
        NoScriptException();
    }

    // Behind the membership (stored as PayOrderPanel stores a paid one): the render panel's new light setup, its dark
    // package chosen and confirmed, opens the light setting, where the sun's colour temperature typed is kept in the
    // room's setup when it is done.
    [Fact]
    public void J26_TheSunOfANewLightSetupFromTheRenderPanelIsKeptInTheRoom()
    {
        ZFTools.SetYZAppMemberShipState(DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), false);
        UIBaseManger.GetWindow<TopOpratePanel>().worldRenderBtn.onClick.Invoke();
        RenderImagePanel render = UIBaseManger.GetWindow<RenderImagePanel>();
        render.CusLightBtn.isOn = true;
        render.CreatCusLightBtn.onClick.Invoke();
        RenderCreateLightPanel create = UIBaseManger.GetWindow<RenderCreateLightPanel>();
        create.LightTrans.Find("light_2").GetComponent<RenderImageItemNode>().Toggle.isOn = true; // 深色
        create.ConfirmBtn.onClick.Invoke();
        Assert.Equal(RenderLightPackage.Paint, Assert.Single(room.customerLightModeList).renderLightPackage);
        RenderImageLightSettingPanel setting = UIBaseManger.GetWindow<RenderImageLightSettingPanel>();
        Assert.True(setting.gameObject.activeSelf);

        setting.SunOptionTog.isOn = true;
        setting.SunColorTemField.onEndEdit.Invoke(setting.SunColorTemField.text = "5000");
        Assert.Equal("5000", setting.SunColorTemField.text);
        setting.AccomplishBtn.onClick.Invoke();
        Assert.False(setting.gameObject.activeSelf);
        Assert.Equal(5000, room.sunDto.kNum);
        Assert.Equal(5000, Assert.Single(room.customerLightModeList).sunDto.kNum);
        NoScriptException();
    }

    [Fact]
    public void J26_ALightDraggedFromTheRenderLightSettingListsIsAddedToTheRoomWithItsMarker()
    {
        // A member opens the render's light setting with a new light setup: its lists show the panel and ball lights
        // and the spotlights by name and picture.
        ZFTools.SetYZAppMemberShipState(DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), false);
        UIBaseManger.GetWindow<TopOpratePanel>().renderBtn.onClick.Invoke();
        UIBaseManger.GetWindow<RenderImagePanel>().CreatCusLightBtn.onClick.Invoke();
        UIBaseManger.GetWindow<RenderCreateLightPanel>().ConfirmBtn.onClick.Invoke();
        Player.RunFrames(5);
        RenderImageLightSettingPanel panel = UIBaseManger.GetWindow<RenderImageLightSettingPanel>();
        Func<Transform, string> shown = list => string.Join(",", list.Cast<Transform>().Select(t => t.GetComponent<RenderDragLightPrefabNode>())
            .Select(n => n.text.text + ":" + n.image.sprite.name));
        Assert.Equal("面光:面光,球光:球光", shown(panel.MianguangLightTrans));
        Assert.Equal("射灯:射灯,筒灯:筒灯", shown(panel.SpotLightTrans));

        // The panel light dragged from its list and dropped over the floor at (1, 1) m: a light of its type with its
        // marker there.
        int before = room.addLightList.Count;
        Vector2 drop = Screen(new Vector3(1, 0, 1));
        DragLight item = panel.MianguangLightTrans.GetChild(0).GetComponent<DragLight>();
        item.OnBeginDrag(At(100, 500));
        item.OnDrag(At(drop.x, drop.y));
        item.OnEndDrag(At(drop.x, drop.y));
        Assert.Equal(before + 1, room.addLightList.Count);
        LightDto light = room.addLightList.Last();
        Assert.Equal("201", light.lightType);
        Transform marker = GlobalObject.lightsParent.transform.Find(light.GUID);
        Assert.Equal(1, marker.position.x, 1);
        Assert.Equal(1, marker.position.z, 1);

        // Seen from above (the wheel draws the view back), a double click on its marker opens its settings beside the
        // lists: the brightness set there is the light's, and delete takes the light and its marker away.
        Player.Scroll(-11);
        Player.RunFrames(60);
        Vector2 at = Screen(marker.GetChild(0).position);
        TestScenes.Click(at.x, at.y, 2);
        Assert.True(panel.RightPanel.activeSelf);
        Assert.Equal("面光参数设置", panel.LightNameText.text);
        panel.LightLightnessSlider.value = 50;
        Assert.Equal(50, light.brightness);
        panel.LightDeleteBtn.onClick.Invoke();
        Player.RunFrame();
        Assert.DoesNotContain(light, room.addLightList);
        Assert.Null(GlobalObject.lightsParent.transform.Find(light.GUID));
        NoScriptException();
    }

    [Fact]
    public void J27_UndoAndRedoIn3DTakeADroppedFloorMaterialOffAndPutItBack()
    {
        Renderer floor = OakFloor();
        TopOpratePanel bar = UIBaseManger.GetWindow<TopOpratePanel>();
        Assert.True(bar._3DCanUnDo);
        Assert.False(bar._3DCanReDo);

        bar._3dLastBtn.onClick.Invoke();
        Player.RunFrames(2);
        Assert.True(string.IsNullOrEmpty(room.floorTextureID));
        Assert.Null(floor.material.mainTexture);
        Assert.False(bar._3DCanUnDo);
        Assert.True(bar._3DCanReDo);

        bar._3dNextBtn.onClick.Invoke();
        RunUntil(() => room.floorTextureID == "1004" && floor.material.mainTexture != null);
        Assert.True(bar._3DCanUnDo);
        Assert.False(bar._3DCanReDo);
        NoScriptException();
    }

    [Fact]
    public void J24_MaterialChangesNotSavedOnCancelLeaveTheFurnitureAsItWasWithNoUndoStep()
    {
        Renderer top, bottom;
        RoomProductDto table = PlaceTable(out top, out bottom);
        int placed = CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count;
        ChangeMatPanel panel = MarbleOnTheTableTop(top);

        // Cancel asks whether to keep the changes: no.
        panel.CancelBtn.onClick.Invoke();
        Assert.True(GlobalAlterPanel.Instance.gameObject.activeSelf);
        GlobalAlterPanel.Instance.cancelBtn.onClick.Invoke();
        Player.RunFrames(10);

        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(ShareMethods.GetProductDataByGUID(table.gUID).miniModelChangeMat);
        Assert.Null(top.materials[0].mainTexture);
        Assert.Equal(placed, CHous3D_UndoAndRedo.Instance.threeDUndoRedoList.Count);
        NoScriptException();
    }

    [Fact]
    public void J24_AWallTileDroppedOnAWallCoversOnlyTheRoomSideOfThatWall()
    {
        // The marble wall tile dropped on the far wall (z = 2.5 m), whose room side faces the view.
        DragTile(1005, Screen(new Vector3(0, 1.4f, 2.45f)));
        RoomWallDto far = null;
        RunUntil(() => (far = ShareMethods.currentProgramData.WallList.Find(w => w.WallmeshBTextureID == "1005")) != null);
        Func<string, Renderer> face = side => GameObject.FindGameObjectsWithTag("Wall").First(g => g.name == side && g.transform.parent.name == far.gUID).GetComponent<Renderer>();
        RunUntil(() => face("WallMesh_B").material.mainTexture != null);

        Assert.Equal("1005", far.WallMeshBTex.ProductID);
        Assert.True(string.IsNullOrEmpty(far.WallmeshATextureID));
        Assert.Null(face("WallMesh_A").material.mainTexture);
        Assert.Single(ShareMethods.currentProgramData.WallList, w => !string.IsNullOrEmpty(w.WallmeshATextureID + w.WallmeshBTextureID));
        Assert.True(UIBaseManger.GetWindow<TopOpratePanel>()._3DCanUnDo);
        NoScriptException();
    }

    [Fact]
    public void J24_AWaistlineDroppedOnAWallWithNoMaterialMakesTheTrimAndTheZoneAboveIt()
    {
        // A waistline in the catalogue: the marble wall tile as the server lists it, kept under a category "腰线".
        GetProductDetailsResponseData page = null;
        PCController.pcController.personGetProducts(new GetProductsRequestData { CustomerID = Customer, PageIndex = 1, PageSize = 20, ToPrice = 999999 }, (ok, d) => page = d);
        RunUntil(() => page != null);
        ServiceResponseProductData waistline = page.Result.Products.Find(p => p.ID == 1005);
        waistline.ID = 9002;
        waistline.CategoryID = 33;
        PCDatabase.pcDatabase.insertProductCategoryByResponseDatas(new List<ProductCategoryABCs> { new ProductCategoryABCs { ID = 33, Value = "腰线", ParentID = 3 } });
        Assert.True(PCDatabase.pcDatabase.insertProductByServiceResponseDatas(new List<ServiceResponseProductData> { waistline }, false));

        // Dropped on the far wall (z = 2.5 m), whose room side has no material.
        DragTile(9002, Screen(new Vector3(0, 1.4f, 2.45f)));
        Player.RunFrames(5);
        RoomWallDto far = ShareMethods.currentProgramData.WallList.Single(w => w.YaoXianList.Count > 0);
        YaoXianDto trim = far.YaoXianList.Single();
        Assert.Equal("b", trim.WallMeshName);
        Assert.NotNull(ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, trim.GUID));
        Assert.NotNull(ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, trim.WallTex.GUID).GetComponent<MeshFilter>().sharedMesh);
        NoScriptException();
    }

    [Fact]
    public void J24_TheTileSizeSetForAFloorMaterialRetilesTheFloor()
    {
        Renderer floor = OakFloor();
        // A double click on the floor opens the tile panel with the floor's product and tile size.
        Click(Screen(new Vector3(-1, 0, -1)), 2);
        CiZhuanViewMessagePanel panel = UIBaseManger.GetWindow<CiZhuanViewMessagePanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("1004", panel.text.text);
        Assert.Equal(room.FloorTex.TexSize, panel.lengthInput.text + "_" + panel.widthInput.text);

        panel.lengthInput.text = "600";
        panel.widthInput.text = "500";
        panel.sureBtn.onClick.Invoke();

        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal("600_500", room.FloorTex.TexSize);
        // The 5 m floor now holds 5000 / 600 tiles across and 5000 / 500 deep.
        Vector2[] uv = floor.GetComponent<MeshFilter>().sharedMesh.uv;
        Assert.Equal(5000 / 600f, uv.Max(p => p.x) - uv.Min(p => p.x), 2);
        Assert.Equal(10, uv.Max(p => p.y) - uv.Min(p => p.y), 2);
        NoScriptException();
    }

    [Fact]
    public void J26_QuittingTheLightSettingDropsTheLightsAddedSinceItOpened()
    {
        CUserInterface.userInterface.fnOpenOrCloseAddLight("Open");
        List<string> before = room.addLightList.Select(l => l.GUID).ToList();
        Vector2 drop = Screen(new Vector3(1, 0, 1));
        CUserInterface.userInterface.fnAddLight(LitJson.JsonMapper.ToJson(new AddLightDto { LightType = "203", intensityType = "1", brightness = 50, color = "255_255_255", pos = drop.x + "_" + drop.y }));
        Assert.Equal(before.Count + 1, room.addLightList.Count);

        CUserInterface.userInterface.fnQuitAddLight();
        Player.RunFrame();

        Assert.Equal(before, room.addLightList.Select(l => l.GUID));
        Assert.Equal(0, GlobalObject.lightsParent.transform.childCount);
        Assert.False(GlobalObject.lightRange.activeSelf);
        NoScriptException();
    }
}
