/*
 * Tests of the 2D drawing engine, its saved text and the planar graph, each starting from reset
 * statics. The helpers build an engine with no-op callbacks and draw a 500 by 500 square through
 * four clicked corners and a fifth click beside the first. The first test checks that the square
 * closes with its area and a counter-clockwise outline. The second saves a room with a window and
 * a pillar mark, restores it, and checks that every link points at the restored objects. The third
 * feeds vertices and edges to the graph, embeds it and reads its faces.
 */
using System.Collections.Generic;
using System.Linq;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using UnityEngine;
using Xunit;

// The rules the 2D drawing jobs rest on, through the engine the designer draws into (its statics as a new run has them).
[Collection("Player")]
public class DrawingTests
{
    public DrawingTests()
    {
        // xUnit makes a new instance for every test, so every fact gets these reset statics.
        TestScenes.FreshStatics();
    }

    static DrawingEnginee NewEngine()
    {
        return DrawingEnginee.CreateInstance(s => { }, s => { }, s => { });
    }

    // Draws the room the way the default-room button lists its corners (clockwise), then taps the first corner again.
    static GaiaRoom DrawSquareRoom(DrawingEnginee engine)
    {
        engine.AddPointToLine(250, -250);
        engine.AddPointToLine(-250, -250);
        engine.AddPointToLine(-250, 250);
        engine.AddPointToLine(250, 250);
        // This point is a few units off (250, -250), yet the test expects the room closed with its
        // first corner kept at exactly that point.
        engine.AddPointToLine(252, -247);
        return engine.Result.Rooms[0];
    }

    static Vector2[] Outline(GaiaRoom room)
    {
        return room.GetPoints().Select(p => p.ToVector2()).ToArray();
    }

    [Fact]
    public void AClosedRoomHasItsAreaAndCounterClockwiseCorners()
    {
        MathD math = new MathD();
        GaiaRoom room = DrawSquareRoom(NewEngine());

        Assert.True(room.IsClosed);
        // 500 × 500 = 250000, although the corners were clicked clockwise.
        Assert.Equal(250000.0, math.PolygonArea(Outline(room)), 1);
        Assert.False(math.JudgeClockwise(Outline(room).ToList()));
        Assert.Equal(new Vector2(250, -250), room.GetPoints()[0].ToVector2());
    }

    [Fact]
    public void TheSavedPlanComesBackWhole()
    {
        DrawingEnginee engine = NewEngine();
        GaiaRoom room = DrawSquareRoom(engine);
        DoubleFaceAttachment window = engine.AddDoubleFaceAttachment(AttachmentType.Window, room.GetWalls()[1], 200, new Specification3(120, 24, 150), 90f);
        engine.AddRoomFloorMark(room, RoomFloorMarkType.Pillar, new Vector3(100, 0, 100), new Specification3(40, 40, 280));
        string saved = engine.ToString();

        DrawingEnginee restored = DrawingEnginee.Wakeup(saved, s => { }, s => { }, s => { });
        GaiaRoom again = restored.Result.Rooms.Single();
        Assert.Equal(room.GUID, again.GUID);
        Assert.True(again.IsClosed);
        Assert.Equal(Outline(room), Outline(again));
        // The restored attachment must hold the restored wall object itself, not an equal copy.
        Assert.Same(again.GetWalls()[1], restored.Result.DataContext.GetDoubleFaceAttachment(window.GUID).faceWall);
        Assert.Same(again, restored.Result.DataContext.GetRoomFloorMarks().Single().Room);
        // Saving the restored engine again must give the same text, character for character.
        Assert.Equal(saved, restored.ToString());
    }

    // The plan's points and walls go into the planar graph the way the room detection hands them over.
    [Fact]
    public void AWallAcrossARoomDividesItIntoTwoRoomsAndADanglingWallClosesNothing()
    {
        Vector2[] points = { new Vector2(0, 0), new Vector2(200, 0), new Vector2(400, 0), new Vector2(400, 300), new Vector2(200, 300), new Vector2(0, 300), new Vector2(300, 150) };
        // Wall {1,4} joins (200, 0) and (200, 300), splitting the 400 × 300 outline into two faces
        // of 200 × 300 = 60000. Point 6 hangs on wall {3,6} alone, so no face should contain it.
        int[,] walls = { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 0 }, { 1, 4 }, { 3, 6 } };
        PlannarGraph graph = new PlannarGraph();
        foreach (Vector2 p in points)
        {
            graph.addVertex(p.x, p.y);
        }
        for (int i = 0; i < walls.GetLength(0); i++)
        {
            graph.addEdge(walls[i, 0], walls[i, 1]);
        }
        // The faces are read only after embedding().
        graph.embedding();

        MathD math = new MathD();
        List<List<int>> faces = graph.subGraphSet.SelectMany(s => s.faces).ToList();
        Assert.Equal(new[] { 60000.0, 60000.0 }, faces.Select(f => (double)math.PolygonArea(f.Select(i => points[i]).ToArray())));
        Assert.All(faces, f => Assert.False(math.JudgeClockwise(f.Select(i => points[i]).ToList())));
        Assert.DoesNotContain(faces, f => f.Contains(6));
    }
}
