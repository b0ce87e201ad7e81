using System;
using System.Collections.Generic;
using System.Linq;
using HouseLayoutServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestScenes;

// The 2D plan jobs (J16-J19, J27 in 2D) in a new design opened from the home page, driven by the panels' buttons and
// fields, mouse clicks and drags through the gesture recognizers, and CUserInterface calls as the PC host makes them.
// The plan's centre is the screen's centre; one screen pixel is one plan unit (cm), plan y is screen y less 540.
[Collection("Player")]
public class Plan2DJobsTests : IDisposable
{
    const int Customer = 30001;
    readonly StandInServer server = new StandInServer();

    public Plan2DJobsTests()
    {
        Fresh("plan2d-tests", server);
        NewDesign(server, Customer);
    }

    public void Dispose()
    {
        server.Stop();
        UnityToService.ServerUrl = null;
        Player.Reset();
    }

    static TopOpratePanel Top { get { return UIBaseManger.GetWindow<TopOpratePanel>(); } }

    static List<RoomDto> Rooms { get { return ShareMethods.currentProgramData.RoomList.Where(r => r != null && r.DeleteStatus == 0).ToList(); } }

    // Five clicks that draw a 5 m square round the plan's centre and close it.
    static readonly Vector2[] Square = new[] { new Vector2(710, 290), new Vector2(1210, 290), new Vector2(1210, 790), new Vector2(710, 790), new Vector2(710, 290) };

    // The draw-way choice "design" turns wall drawing on; the square is drawn.
    static RoomDto DrawSquareRoom()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        foreach (Vector2 c in Square)
            Click(c.x, c.y);
        return Rooms.Single();
    }

    // The square drawn by the host's free drawing on the precise engine, then its precise (measured) mode.
    static GaiaDrawingEnginee.GaiaRoom DrawPreciseSquare()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        CUserInterface.userInterface.fnCreateOneRoomByType("0");
        CUserInterface.userInterface.fnCreateAccurateDrawRoom("0");
        foreach (Vector2 c in Square)
            Click(c.x, c.y);
        return AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single();
    }

    static string Area(RoomDto room)
    {
        return ShareMethods.GetFloorGObj(room.gUID).transform.Find("AreaLabel").GetComponent<UILabel>().text;
    }

    // The live wall that runs along plan y.
    static RoomWallDto WallAlong(float y)
    {
        return ShareMethods.currentProgramData.WallList.Single(w => w != null && w.DeleteStatus == 0
            && Math.Abs(ShareMethods.GetPointDataByGUID(w.BeginPointGUID).y - y) < 1 && Math.Abs(ShareMethods.GetPointDataByGUID(w.EndPointGUID).y - y) < 1);
    }

    [Fact]
    public void J16_ARoomDrawnFromClicksClosesWithItsArea()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        Assert.True(Top.drawWallBtn.isOn);
        foreach (Vector2 c in Square.Take(4))
            Click(c.x, c.y);
        Assert.Empty(Rooms);
        Click(710, 290); // the first corner again

        RoomDto room = Rooms.Single();
        Assert.Equal("-250,-250 250,-250 250,250 -250,250", Corners(room));
        // 25 m² within the walls' centre lines, less their 5 cm wide footprint (1 m²), as the floor's label shows it.
        Assert.Equal("24.01㎡", Area(room));
        Assert.Equal(4, room.WallGUIDList.Count);
        Assert.All(room.WallGUIDList, w => Assert.Equal("5000", WallLabel(w)));
        Assert.False(DrawRoomScript.drawRoomScript.isDrawRoom);
        Assert.True(UIBaseManger.GetWindow<SaveRoomPanel>().gameObject.activeSelf); // the new room's function and style
        NoScriptException();
    }

    [Fact]
    public void J16_ARectangleDraggedOutBecomesARoom()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        Top.drawRoomBtn.isOn = true;
        Assert.False(Top.drawWallBtn.isOn);

        Drag(710, 290, 1110, 690);

        RoomDto room = Rooms.Single();
        Assert.Equal("-250,-250 150,-250 150,150 -250,150", Corners(room));
        Assert.Equal("15.21㎡", Area(room));
        Assert.False(DrawRoomScript.drawRoomScript.isDrawRectRoom);
        SaveRoomPanel namePanel = UIBaseManger.GetWindow<SaveRoomPanel>();
        Assert.True(namePanel.gameObject.activeSelf);

        // Each new rectangle's popup names that room, not the one drawn before it.
        namePanel.fuctionDrop.value = namePanel.fuctionDrop.options.FindIndex(o => o.text == "客厅");
        namePanel.saveBtn.onClick.Invoke();
        Top.drawRoomBtn.isOn = true;
        Drag(1110, 290, 1310, 690);
        Assert.True(namePanel.gameObject.activeSelf);
        namePanel.fuctionDrop.value = namePanel.fuctionDrop.options.FindIndex(o => o.text == "餐厅");
        namePanel.saveBtn.onClick.Invoke();
        Assert.Equal(new[] { "客厅", "餐厅" }, Rooms.OrderBy(r => r.PointGUIDList.Min(g => ShareMethods.GetPointDataByGUID(g).x)).Select(r => r.name));

        // A rectangle too small for a room, begun on the corner the two rooms share, is dropped; the corner stays drawn.
        Top.drawRoomBtn.isOn = true;
        Drag(1110, 290, 1118, 298);
        Assert.Equal(2, Rooms.Count);
        Assert.All(Rooms.SelectMany(r => r.PointGUIDList).Distinct(), g => Assert.NotNull(ShareMethods.GetPointGObj(ShareMethods.GetPointDataByGUID(g))));
        NoScriptException();
    }

    [Fact]
    public void J16_APreciselyDrawnRoomAsksForEachWallsMeasuredLengthInTurn()
    {
        GaiaDrawingEnginee.GaiaRoom room = DrawPreciseSquare();
        Assert.True(room.IsClosed);
        ClickWindowAndDoor wallPanel = UIBaseManger.GetWindow<ClickWindowAndDoor>();
        foreach (string length in new[] { "4000", "3000", "4000", "3000" })
        {
            Assert.True(AccurateDrawShareMathods.current.isForceSetwalllength);
            Assert.True(wallPanel.gameObject.activeSelf); // the next wall's popup
            wallPanel.lengthInput.text = length;
            wallPanel.saveBtn.onClick.Invoke();
            Player.RunFrames(2);
        }

        Assert.False(AccurateDrawShareMathods.current.isForceSetwalllength);
        Assert.Equal(new[] { 4000, 3000, 4000, 3000 }, room.GetWalls().Select(w => (int)AccurateDrawCreateGObj.WallDisplayLength(w)));
        Assert.All(room.GetWalls(), w => Assert.True(w.isSetted));
        NoScriptException();
    }

    [Fact]
    public void J17_AClickedWallTakesATypedLengthAndADraggedWallMovesTheRoom()
    {
        RoomDto room = DrawSquareRoom();
        Click(960, 290); // the wall at plan y -250
        ClickWindowAndDoor wallPanel = UIBaseManger.GetWindow<ClickWindowAndDoor>();
        Assert.True(wallPanel.gameObject.activeSelf);
        Assert.Equal("5000", wallPanel.lengthInput.text);

        wallPanel.lengthInput.text = "6000";
        wallPanel.saveBtn.onClick.Invoke();
        Assert.Equal("-250,-250 350,-250 350,250 -250,250", Corners(room));

        Click(1060, 790); // the wall at plan y 250, then dragged 1 m out
        Drag(1060, 790, 1060, 890);

        Assert.Equal("-250,-250 350,-250 350,350 -250,350", Corners(room));
        Assert.Equal("34.81㎡", Area(room));
        Assert.Equal(new[] { "6000", "6000", "6000", "6000" }, room.WallGUIDList.Select(WallLabel));
        NoScriptException();
    }

    [Fact]
    public void J17_AWallSplitInItsPopupAndAHalfDeletedOpensTheRoom()
    {
        DrawSquareRoom();
        ClickWindowAndDoor wallPanel = UIBaseManger.GetWindow<ClickWindowAndDoor>();
        Click(960, 290);
        wallPanel.splitBtn.onClick.Invoke();
        Player.RunFrames(2);

        RoomDto room = Rooms.Single(); // the room again, with a corner at the split point
        Assert.Equal("-250,-250 0,-250 250,-250 250,250 -250,250", Corners(room));
        Click(860, 290);
        Assert.Equal("2500", wallPanel.lengthInput.text);
        wallPanel.delBtn.onClick.Invoke();
        Player.RunFrames(2);

        Assert.Empty(Rooms);
        Assert.Equal(4, ShareMethods.currentProgramData.WallList.Count(w => w != null && w.DeleteStatus == 0));
        Assert.Equal(0, GlobalObject.flools.transform.childCount);
        NoScriptException();
    }

    [Fact]
    public void J17_TheRoomPopupNamesTheRoomAndSetsItsHeight()
    {
        RoomDto room = DrawSquareRoom();
        Click(960, 540, 2); // the floor
        RoomChickMessage2DPanel roomPanel = UIBaseManger.GetWindow<RoomChickMessage2DPanel>();
        Assert.True(roomPanel.gameObject.activeSelf);
        RunUntil(() => roomPanel.functionDrop.options.Count > 1); // the room types from the server

        roomPanel.functionDrop.value = roomPanel.functionDrop.options.FindIndex(o => o.text == "主卧");
        roomPanel.heigtInput.text = "3000";
        roomPanel.sureBtn.onClick.Invoke();

        Assert.Equal("主卧", room.name);
        Assert.Equal(3f, ShareMethods.returnRoomHeight(room));
        Assert.Equal("主卧", ShareMethods.GetFloorGObj(room.gUID).transform.Find("NameLabel").GetComponent<UILabel>().text);
        NoScriptException();
    }

    // In a plan of version 2 (as the host's standard houses are kept) each room has its own height: the height set in a
    // room's popup is that room's (in mm, as the plan keeps it), and only that room's ceiling-hung products follow it.
    [Fact]
    public void J17_TheHeightSetForARoomOfAVersion2PlanIsThatRoomsOnly()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        foreach (int x in new[] { 710, 1110 })
        {
            Top.drawRoomBtn.isOn = true;
            Drag(x, 290, x + 400, 690);
            UIBaseManger.GetWindow<SaveRoomPanel>().saveBtn.onClick.Invoke();
        }
        ShareMethods.currentProgramData.ProviderVersion = 2;
        RoomDto[] rooms = Rooms.OrderBy(r => r.PointGUIDList.Min(g => ShareMethods.GetPointDataByGUID(g).x)).ToArray();
        RoomProductDto[] hung = rooms.Select(r => new RoomProductDto { gUID = Guid.NewGuid().ToString(), categoryID = 3305, RoomDtoGuid = r.gUID, marginFloor = 280 }).ToArray();
        ShareMethods.currentProgramData.RoomProductDtoList.AddRange(hung);

        Click(1310, 490, 2); // the room drawn last, still the clicked one: its popup
        RoomChickMessage2DPanel roomPanel = UIBaseManger.GetWindow<RoomChickMessage2DPanel>();
        Assert.True(roomPanel.gameObject.activeSelf);
        roomPanel.heigtInput.text = "3000";
        roomPanel.sureBtn.onClick.Invoke();

        Assert.Equal(new[] { 2.8f, 3f }, rooms.Select(ShareMethods.returnRoomHeight));
        Assert.Equal(new double[] { 280, 300 }, hung.Select(p => p.marginFloor));
        NoScriptException();
    }

    [Fact]
    public void J17_ALockedPlanKeepsItsWalls()
    {
        RoomDto room = DrawSquareRoom();
        Top.planeLockBtn.onClick.Invoke();

        Click(960, 290);
        Drag(960, 290, 960, 190); // pans the plan instead (by 80: the drag begins after its first step)
        Assert.Equal("-250,-250 250,-250 250,250 -250,250", Corners(room));

        Top.planeLockBtn.onClick.Invoke(); // unlocked again: the wall, now at screen y 210, moves
        Click(960, 210);
        Drag(960, 210, 960, 110);
        Assert.Equal("-250,-350 250,-350 250,250 -250,250", Corners(room));
        NoScriptException();
    }

    // A catalogue tile of the product dragged from the left menu and dropped at a screen point (the local catalogue
    // stored as the home page and the menu store it).
    static void DropProduct(int id, float x, float y)
    {
        StoreCatalogue(Customer);
        DragTile(id, new Vector2(700, 500), new Vector2(x, y));
        RunUntil(() => DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Count == 0);
    }

    [Fact]
    public void J18_ADoorDroppedOnAWallIsEditedInItsPopup()
    {
        DrawSquareRoom();
        RoomWallDto wall = WallAlong(-250);
        DropProduct(1009, 900, 290); // the door onto the wall at plan y -250, 1.9 m from its start

        RoomWallDoorDto door = wall.WallDoorList.Single();
        Assert.Equal("1009", door.doorProductID);
        Assert.Equal(190, door.distanceFromStart, 0);
        GameObject door2D = ShareMethods.GetWinAndDoor2DGObj(door.gUID);
        Assert.Equal("Door", door2D.tag);
        Assert.Equal("-60,-250", Math.Round(door2D.transform.localPosition.x) + "," + Math.Round(door2D.transform.localPosition.y));

        Click(900, 290, 2);
        ClickDoorPanel doorPanel = UIBaseManger.GetWindow<ClickDoorPanel>();
        Assert.True(doorPanel.gameObject.activeSelf);
        Assert.Equal("900", doorPanel.widthInput.text);
        Assert.Equal("2100", doorPanel.heightIput.text);
        doorPanel.mirrorBtn.onClick.Invoke();
        Assert.Equal("10", door.FlipStatus);
        Assert.Equal(-1f, door2D.transform.localScale.x);
        doorPanel.widthInput.text = "800";
        doorPanel.sureBtn.onClick.Invoke();
        Assert.Equal("800_240_2100", door.realSize);

        Click(900, 290, 2);
        doorPanel.delBtn.onClick.Invoke();
        Assert.Equal(1, door.DeleteStatus);
        Assert.False(door2D.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J19_TheDistanceRulerMeasuresFromASofaToAWall()
    {
        DrawSquareRoom();
        DropProduct(1001, 960, 440); // the sofa (2.1 m x 0.9 m) centred 1.5 m from the wall at plan y -250
        DropProduct(1015, 960, 640); // a chair (0.5 m deep) 1.3 m in front of it
        RoomProductDto sofa = ShareMethods.currentProgramData.RoomProductDtoList.Single(p => p.productID == "1001");
        RoomProductDto chair = ShareMethods.currentProgramData.RoomProductDtoList.Single(p => p.productID == "1015");
        Top.planedisBtn.isOn = true;

        Click(960, 440); // the sofa, then the wall
        Click(960, 290);

        BiaoChi ruler = ShareMethods.currentProgramData.preceptBiaoChiDto.Single();
        Assert.Equal(sofa.gUID, ruler.OBJ1GUID);
        Assert.Equal(WallAlong(-250).gUID, ruler.WallGUID);
        GameObject line = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, ruler.BiaoChiGUID1);
        Assert.Equal("1050", line.GetComponentInChildren<UILabel>().text); // from the sofa's back (plan y -145) to the wall's line
        Click(1000, 440); // measured again: the same ruler, no second record
        Click(1000, 290);
        Assert.Same(ruler, ShareMethods.currentProgramData.preceptBiaoChiDto.Single());

        // The chair, then the sofa (beside that ruler): a click on their ruler opens its distance popup, a toggle for each
        // (the sofa's on); the chair's chosen and 1000 typed move the chair to 1 m from the sofa.
        Click(960, 640);
        Click(1020, 440);
        BiaoChi pair = ShareMethods.currentProgramData.preceptBiaoChiDto.Single(b => b.WallGUID == null);
        Vector2 leg = GlobalObject.camera2D.WorldToScreenPoint(ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, pair.BiaoChiGUID1).GetComponent<Collider>().bounds.center);
        Click(leg.x, leg.y);
        ClickMeasurPanel popup = HouseUIManger.Instance.MeaasurePanel;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("1300", popup.disInput.text);
        Assert.True(popup.toggles[0].isOn);
        popup.toggles[1].isOn = true;
        popup.disInput.text = "1000";
        popup.sureBtn.onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(70, ShareMethods.GetProductGObj(chair.gUID).transform.localPosition.y, 0);
        pair = ShareMethods.currentProgramData.preceptBiaoChiDto.Single(b => b.WallGUID == null);
        Assert.Equal("1000", ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, pair.BiaoChiGUID1).GetComponentInChildren<UILabel>().text);

        Top.planedisBtn.isOn = false;
        Assert.False(DrawRoomScript.drawRoomScript.biaoChi.activeSelf);
        NoScriptException();
    }

    [Fact]
    public void J19_AFloorMarkDraggedIntoAMeasuredRoomIsResizedAndDeleted()
    {
        // The square drawn precisely, each wall taken as drawn, then drawing ended.
        DrawPreciseSquare();
        while (AccurateDrawShareMathods.current.isForceSetwalllength)
        {
            UIBaseManger.GetWindow<ClickWindowAndDoor>().saveBtn.onClick.Invoke();
            Player.RunFrames(2);
        }
        CUserInterface.userInterface.fnCommonFromIOS("EedDrawHouse");
        GaiaDrawingEnginee.DrawingEnginee engine = AccurateDrawCreateGObj.current.drawingEnginee;

        // The host's mark drag: a toilet position (40 cm) dropped at plan (40, 60).
        CUserInterface.userInterface.fnMarkDragBegin("{\"Name\":\"马桶位\",\"Length\":40,\"Width\":40,\"Height\":1}");
        CUserInterface.userInterface.fnMarkDragUpDate("900_500");
        CUserInterface.userInterface.fnMarkDragUpDate("1000_600");
        CUserInterface.userInterface.fnMarkDragEnd("1000_600");
        GaiaDrawingEnginee.Attachment.RoomFloorMark mark = engine.Result.DataContext.RoomFloorMarks.Single();
        Assert.Equal(engine.Result.Rooms.Single().GUID, mark.RoomGUID);
        Assert.Equal("40,60", Math.Round(mark.Position.x) + "," + Math.Round(mark.Position.z));
        GameObject mark2D = ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, mark.GUID);
        Assert.Equal(40, mark2D.GetComponent<UITexture>().width);

        Click(1000, 600); // selects it; the host's size panel sends 500 mm (a round fitting: both sides)
        CUserInterface.userInterface.fnChangeFloorOrWallMarkSize("{\"name\":\"马桶位\",\"length\":500,\"width\":300,\"height\":10,\"isSure\":true}");
        mark = engine.Result.DataContext.RoomFloorMarks.Single();
        Assert.Equal("50x50", mark.Specification.Length + "x" + mark.Specification.Width);
        Assert.Equal(50, mark2D.GetComponent<UITexture>().width);

        CUserInterface.userInterface.fnDeleteFloorOrWallMark();
        Player.RunFrames(2);
        Assert.Empty(engine.Result.DataContext.RoomFloorMarks);
        Assert.Null(ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, mark.GUID));
        NoScriptException();
    }

    [Fact]
    public void J16_AMeasuredRoomDoubleClickedOpensItsRoomPopupWhoseDeleteRemovesIt()
    {
        DrawPreciseSquare();
        while (AccurateDrawShareMathods.current.isForceSetwalllength)
        {
            UIBaseManger.GetWindow<ClickWindowAndDoor>().saveBtn.onClick.Invoke();
            Player.RunFrames(2);
        }
        CUserInterface.userInterface.fnCommonFromIOS("EedDrawHouse");

        Click(960, 540, 2); // the floor
        RoomChickMessage2DPanel roomPanel = UIBaseManger.GetWindow<RoomChickMessage2DPanel>();
        Assert.True(roomPanel.gameObject.activeSelf);
        roomPanel.delBtn.onClick.Invoke();
        GlobalAlterPanel.Instance.sureBtn.onClick.Invoke();
        Player.RunFrames(2);
        Assert.Empty(AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms);
        NoScriptException();
    }

    [Fact]
    public void J27_UndoAndRedoStepAWallMoveBackAndForth()
    {
        RoomDto room = DrawSquareRoom();
        RoomWallDto wall = WallAlong(-250);
        DropProduct(1009, 900, 290);
        RoomWallDoorDto door = wall.WallDoorList.Single();
        Click(960, 290);
        Drag(960, 290, 960, 190);
        Assert.Same(door, wall.WallDoorList.Single()); // the undo record copied the wall, the design keeps its door
        Assert.Equal("28.91㎡", Area(room));
        Assert.False(Top.CanReDo);

        Top.lastBtn.onClick.Invoke();
        Player.RunFrames(2);
        Assert.Equal("-250,-250 250,-250 250,250 -250,250", Corners(room));
        Assert.Equal("24.01㎡", Area(room));
        Assert.True(Top.CanReDo);

        Top.nextBtn.onClick.Invoke();
        Player.RunFrames(2);
        Assert.Equal("-250,-350 250,-350 250,250 -250,250", Corners(room));
        Assert.Equal("28.91㎡", Area(room));
        Assert.False(Top.CanReDo);
        NoScriptException();
    }
}
