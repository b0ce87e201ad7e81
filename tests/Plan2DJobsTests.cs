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

    // A left click: the mouse moves there, goes down and comes up.
    static void Click(float x, float y)
    {
        Player.SetMousePosition(new Vector2(x, y));
        Player.RunFrame();
        Player.SetMouseButton(0, true);
        Player.RunFrame();
        Player.SetMouseButton(0, false);
        Player.RunFrames(2);
    }

    static void DoubleClick(float x, float y)
    {
        Player.SetMousePosition(new Vector2(x, y));
        Player.RunFrame();
        for (int i = 0; i < 2; i++)
        {
            Player.SetMouseButton(0, true);
            Player.RunFrame();
            Player.SetMouseButton(0, false);
            Player.RunFrame();
        }
        Player.RunFrames(2);
    }

    // A left-button drag, moved in steps over frames.
    static void Drag(float x, float y, float toX, float toY)
    {
        Player.SetMousePosition(new Vector2(x, y));
        Player.RunFrame();
        Player.SetMouseButton(0, true);
        Player.RunFrame();
        for (int i = 1; i <= 8; i++)
        {
            Player.SetMousePosition(Vector2.Lerp(new Vector2(x, y), new Vector2(toX, toY), i / 8f));
            Player.RunFrame();
        }
        Player.SetMouseButton(0, false);
        Player.RunFrames(2);
    }

    // The draw-way choice "design" turns wall drawing on; five clicks draw a 5 m square round the centre and close it.
    static RoomDto DrawSquareRoom()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        foreach (Vector2 c in new[] { new Vector2(710, 290), new Vector2(1210, 290), new Vector2(1210, 790), new Vector2(710, 790), new Vector2(710, 290) })
            Click(c.x, c.y);
        return Rooms.Single();
    }

    static string Corners(RoomDto room)
    {
        return string.Join(" ", room.PointGUIDList.Select(g => ShareMethods.GetPointDataByGUID(g)).Select(p => Math.Round(p.x) + "," + Math.Round(p.y)));
    }

    static string Area(RoomDto room)
    {
        return ShareMethods.GetFloorGObj(room.gUID).transform.Find("AreaLabel").GetComponent<UILabel>().text;
    }

    static string WallLabel(string wallGUID)
    {
        return ShareMethods.GetWallGObj(ShareMethods.GetWallDataByGUID(wallGUID)).transform.Find("Sprite_B").GetComponentInChildren<UILabel>().text;
    }

    [Fact]
    public void J16_ARoomDrawnFromClicksClosesWithItsArea()
    {
        HouseUIManger.Instance.DrawWay.designBtn.onClick.Invoke();
        Assert.True(Top.drawWallBtn.isOn);
        foreach (Vector2 c in new[] { new Vector2(710, 290), new Vector2(1210, 290), new Vector2(1210, 790), new Vector2(710, 790) })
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
        Assert.True(UIBaseManger.GetWindow<SaveRoomPanel>().gameObject.activeSelf);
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
    public void J17_TheRoomPopupNamesTheRoomAndSetsItsHeight()
    {
        RoomDto room = DrawSquareRoom();
        DoubleClick(960, 540); // the floor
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

    [Fact]
    public void J17_ALockedPlanKeepsItsWalls()
    {
        RoomDto room = DrawSquareRoom();
        Top.planeLockBtn.onClick.Invoke();

        Click(960, 290);
        Drag(960, 290, 960, 190);

        Assert.Equal("-250,-250 250,-250 250,250 -250,250", Corners(room));
        NoScriptException();
    }

    [Fact]
    public void J27_UndoAndRedoStepAWallMoveBackAndForth()
    {
        RoomDto room = DrawSquareRoom();
        Click(960, 290);
        Drag(960, 290, 960, 190);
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
