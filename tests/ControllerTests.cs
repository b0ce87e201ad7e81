using System;
using System.Collections.Generic;
using System.Linq;
using GaiaDrawingEnginee;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The rules the plan-drawing controllers rest on, in the designer scene the player builds, driven as the host drives it.
[Collection("Player")]
public class ControllerTests
{
    static void LoadDesigner()
    {
        TestScenes.Fresh("controller-tests", null);
        Player.LoadScene("Scene_HouseLayout");
        Player.RunFrames(2);
    }

    // The one-click room of the host's menu ("1": the rectangle), then frames until the controllers have drawn it.
    static GaiaRoom CreateRectRoom()
    {
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        return AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single();
    }

    static Vector2 P(GaiaPoint p)
    {
        return new Vector2(p.X, p.Z);
    }

    static GameObject Wall2D(GaiaWall wall)
    {
        return ShareMethods.GetSubGameObjectBySubName(AccurateDrawCreateGObj.current.accurateDraw2DParent, wall.GUID);
    }

    [Fact]
    public void ACeilingPartitionIsKeptOnlyInsideItsRoom()
    {
        LoadDesigner();
        GaiaRoom room = CreateRectRoom();
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(room.GUID);
        ShareMethods.currentClickRoomGUID = room.GUID;
        // The 3D camera looks straight down at the room.
        Camera cam = GlobalObject.camera3D;
        cam.transform.position = new Vector3(0, 12, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);

        // The host opens partition drawing, and each drag draws a rectangle on the floor.
        CSencesController.Instance.fnDrawCeilingToU3d();
        Func<Vector3, Vector3, int> drag = (a, b) =>
        {
            CSencesController.Instance.fnBeginOrEndDrawCeilingPartitionToU3D("1");
            Player.SetMousePosition(cam.WorldToScreenPoint(a));
            Player.RunFrame();
            DrawCeilingPartition.current.CreateCeilingBegin();
            Player.SetMousePosition(cam.WorldToScreenPoint(b));
            Player.RunFrame();
            DrawCeilingPartition.current.CreateCeilingUpDate();
            DrawCeilingPartition.current.CreateCeilingEnd();
            return roomDto.CeilingPartitionList.Count;
        };

        // Inside the 5 m x 5 m room: kept, with a ceiling piece under the room's height.
        Assert.Equal(1, drag(new Vector3(-1.5f, 0, -1.5f), new Vector3(0.5f, 0, 0.5f)));
        CeilingPartitionDto kept = roomDto.CeilingPartitionList[0];
        foreach (CeilingPartitionPointDto p in kept.CeilingPartitionPointList)
        {
            Assert.False(ShareMethods.isInPolygonOuterByVecs(roomDto.getRoomPointV2s(), new Vector2((float)p.x, (float)p.y) * ShareMethods.exceptNum));
        }
        GameObject ceiling = ShareMethods.GetSubGameObjectBySubName(ShareMethods.GetSubGameObjectBySubName(GlobalObject.CeilingPartitionParent, kept.GUID), "Ceiling");
        Assert.Equal("CeilingPartition", ceiling.tag);
        // Reaching out of the room, or over the first partition: dropped.
        Assert.Equal(1, drag(new Vector3(1f, 0, 1f), new Vector3(4f, 0, 2f)));
        Assert.Equal(1, drag(new Vector3(0f, 0, 0f), new Vector3(1.5f, 0, 1.5f)));
        Player.RunFrame();
        Assert.Single(GlobalObject.CeilingPartitionParent.transform.Cast<Transform>());
    }

    [Fact]
    public void WallLabelsFollowTheWallsThroughUndo()
    {
        LoadDesigner();
        GaiaRoom room = CreateRectRoom();
        // Measured drawing: the host's undo steps the drawing engine back.
        ShareMethods.currentProgramData.ProviderType = 2;
        GaiaWall wall = room.GetWalls()[1];
        StartCoroutineOf(AccurateDrawShareMathods.current.setTheLengthOfTheWall(4000, Wall2D(wall), true));
        Player.RunFrames(3);
        Check(AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single(), "4000");

        // The host's undo puts the wall back; its label goes back with it.
        CSencesController.Instance.fnUndoOrRedoOperation(UndoOrRedoStatus.UndoStatus);
        Player.RunFrames(4);
        Check(AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single(), "5000");
    }

    // On a phone, a wall with a free end that meets two walls at a T offers all three for a length edit, ordered clockwise
    // round their middle, the first unlocked: the same order wherever the T stands in the plan.
    [Fact]
    public void TheWallsALengthEditMayChangeAreOrderedTheSameWhereverThePlanIs()
    {
        LoadDesigner();
        ShareMethods.curDeviceType = MyDeviceType.Android;
        Func<float, string> order = x =>
        {
            AthenaPoint[] p = new[] { new Vector3(x, 0, 0), new Vector3(x, 0, 200), new Vector3(x + 200, 0, 200), new Vector3(x - 200, 0, 200) }.Select(AthenaPoint.CreatePoint).ToArray();
            AthenaHouseLayoutSolution.current = new AthenaHouseLayoutSolution { Points = p.ToList() };
            AthenaWall[] w = { AthenaWall.CreateWall(p[0], p[1], "edited"), AthenaWall.CreateWall(p[1], p[2], "right"), AthenaWall.CreateWall(p[1], p[3], "left") };
            AthenaHouseLayoutSolution.current.Walls.AddRange(w);
            List<AthenaWall> walls = new Athena2DWallEdit().getCanBeModifiyWalls(w[0]);
            return string.Join(" ", walls.Select(a => a.GUID + (a.changeWallLock == ChangeWallLockType.Unlock ? "*" : "")));
        };
        Assert.Equal("right* edited left", order(0));
        Assert.Equal("right* edited left", order(1000));
    }

    static void StartCoroutineOf(System.Collections.IEnumerator routine)
    {
        AccurateDrawShareMathods.current.StartCoroutine(routine);
    }

    // Every wall's label sits at its middle, on the room's side, and reads its length in mm; the second wall reads expected.
    static void Check(GaiaRoom room, string expected)
    {
        Transform parent = AccurateDrawCreateGObj.current.accurateDraw2DParent.transform;
        List<Vector2> outline = room.GetPoints().Select(P).ToList();
        foreach (GaiaWall w in room.GetWalls())
        {
            GameObject label = ShareMethods.GetSubGameObjectBySubName(Wall2D(w), "Sprite_B");
            Vector2 at = parent.InverseTransformPoint(label.transform.position);
            Vector2 mid = (P(w.StartingPoint) + P(w.EndingPoint)) / 2;
            Assert.True(Vector2.Distance(at, mid) <= 25f, w.GUID + " label at " + at + ", wall middle " + mid);
            Assert.False(ShareMethods.isInPolygonOuterByVecs(outline, at));
            float mm = Vector2.Distance(P(w.StartingPoint), P(w.EndingPoint)) * 10;
            Assert.True(Math.Abs(int.Parse(label.GetComponentInChildren<UILabel>().text) - mm) < 1, w.GUID + " reads " + label.GetComponentInChildren<UILabel>().text + " for " + mm);
        }
        Assert.Equal(expected, ShareMethods.GetSubGameObjectBySubName(Wall2D(room.GetWalls()[1]), "Sprite_B").GetComponentInChildren<UILabel>().text);
    }
}
