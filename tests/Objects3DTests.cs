/*
 * The tests build room data or hand-made objects in the freshly loaded house-layout scene, call
 * one designer routine, and assert on the geometry, UVs, materials, colours or data it leaves
 * behind. Every test starts with LoadDesigner. House supplies a four-wall room with one door and
 * one window. Product, Footprint and Bounds2D describe AI-scheme products and measure where they
 * landed. Several tests replace ShareMethods.currentProgramData with their own house, so that
 * routines reading the current plan find these walls and products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The rules the 3D designer's objects and the AI room rest on, in the designer scene the player builds.
[Collection("Player")]
public class Objects3DTests
{
    /// <summary>
    /// Each test calls this first: the test scene is rebuilt with no server, and the loaded scene
    /// gets two frames before the test reaches its objects.
    /// </summary>
    static void LoadDesigner()
    {
        TestScenes.Fresh("objects3d-tests", null);
        Player.LoadScene("Scene_HouseLayout");
        Player.RunFrames(2);
    }

    // A w x h room (cm) with corners from (ox, oy): a door on its left wall 60 from the bottom corner, a window in the middle of its top wall.
    static HouseLayoutSolutionDto House(string id, float w, float h, float ox, float oy, out RoomDto room)
    {
        HouseLayoutSolutionDto house = new HouseLayoutSolutionDto();
        house.ProviderVersion = 1;
        house.houseHeight = 2.8;
        // The corners go counterclockwise from the bottom-left: p0 (ox, oy), p1 bottom-right, p2
        // top-right, p3 top-left.
        Vector2[] corners = { new Vector2(ox, oy), new Vector2(ox + w, oy), new Vector2(ox + w, oy + h), new Vector2(ox, oy + h) };
        room = new RoomDto { gUID = id, romeTypeCode = "115" };
        for (int i = 0; i < 4; i++)
        {
            house.PointList.Add(new RoomPointDto { gUID = id + "-p" + i, x = corners[i].x, y = corners[i].y });
            room.PointGUIDList.Add(id + "-p" + i);
        }
        for (int i = 0; i < 4; i++)
        {
            // Wall i joins point i to point i+1, and the modulo lets w3 close the loop from p3
            // back to p0; so w0 is the bottom wall, w1 the right, w2 the top and w3 the left, run
            // top to bottom.
            RoomWallDto wall = new RoomWallDto { gUID = id + "-w" + i, BeginPointGUID = id + "-p" + i, EndPointGUID = id + "-p" + ((i + 1) % 4), thickness = 24 };
            house.WallList.Add(wall);
            room.WallGUIDList.Add(wall.gUID);
        }
        // Because w3 starts at the top-left corner, h - 60 from its start is 60 from the bottom;
        // for h = 300 the door sits 240 along the wall.
        house.WallList[3].WallDoorList.Add(new RoomWallDoorDto { gUID = id + "-door", wallGUID = id + "-w3", distanceFromStart = h - 60, realSize = "900_240_2100" });
        // w2 runs from top-right to top-left, so w / 2 is its middle whichever way it is measured;
        // for w = 400 that is 200.
        house.WallList[2].WallWindowList.Add(new RoomWallWindowDto { gUID = id + "-win", wallGUID = id + "-w2", distanceFromStart = w / 2, realSize = "1500_240_1500", marginFloor = 90 });
        house.RoomList.Add(room);
        return house;
    }

    static RoomProductDto Product(string guid, string id, int category, string size, float x, float y, float angle, string on = "")
    {
        // The coordinate is stored as "x_y", every product is tagged with the scheme room "tpl",
        // and an empty UpProductGUID means it stands on the floor.
        return new RoomProductDto { gUID = guid, RoomDtoGuid = "tpl", productID = id, categoryID = category, realSize = size, coordinate = x + "_" + y, angle = angle, UpProductGUID = on };
    }

    // A product's footprint corners (cm), its length along its angle.
    static Vector2[] Footprint(RoomProductDto p)
    {
        string[] c = p.coordinate.Split('_'), s = p.realSize.Split('_');
        Vector2 center = new Vector2(float.Parse(c[0]), float.Parse(c[1]));
        float r = (float)p.angle * Mathf.Deg2Rad;
        // realSize is divided by 20 for a half-length in cm. For the bed, 2000_1200 at 90 degrees
        // gives hx = (0, 100) and hy = (-60, 0), so from (1060, 1100) it spans x 1000..1120 and y
        // 1000..1200.
        Vector2 hx = new Vector2(Mathf.Cos(r), Mathf.Sin(r)) * float.Parse(s[0]) / 20f;
        Vector2 hy = new Vector2(-Mathf.Sin(r), Mathf.Cos(r)) * float.Parse(s[1]) / 20f;
        return new[] { center - hx - hy, center + hx - hy, center + hx + hy, center - hx + hy };
    }

    [Fact]
    public void ADoorModelStandsOnItsWallAtItsDistanceAndRealSize()
    {
        LoadDesigner();
        GameObject door3D = new GameObject("door_3D");
        // The model as the bundle holds it: 800 wide, 2000 high, standing on its origin.
        GameObject model = new GameObject("model");
        model.transform.parent = door3D.transform;
        Mesh mesh = new Mesh();
        // Bit 0 of i picks x = ±0.4, bit 1 picks y = 0 or 2, and bit 2 picks z = ±0.12, which
        // gives the box's eight corners.
        mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) == 0 ? -0.4f : 0.4f, (i & 2) == 0 ? 0f : 2f, (i & 4) == 0 ? -0.12f : 0.12f)).ToArray();
        mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6 };
        mesh.RecalculateBounds();
        model.AddComponent<MeshFilter>().mesh = mesh;
        model.AddComponent<MeshRenderer>();
        RoomWallDoorDto door = new RoomWallDoorDto { gUID = "d", wallGUID = "w", distanceFromStart = 150, realSize = "900_240_2100", originalSize = "800_240_2000", FlipStatus = "00" };

        // The wall runs from a (0, 300) to b (0, 0), 300 cm along plan y, and the door's
        // originalSize matches the model's 800 by 2000.
        Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(door3D, door, (int)ProductPointEnum.门, new RoomPointDto { gUID = "a", x = 0, y = 300 }, new RoomPointDto { gUID = "b", x = 0, y = 0 }, null);

        // Scaling 800 to 900 and 2000 to 2100 gives the sizes checked. 150 cm on a 300 cm wall is
        // its midpoint, so z is 1.5 from either end. The width is expected on z because the wall
        // runs along plan y, and min y 0 keeps the door on the floor.
        Bounds b = model.GetComponent<Renderer>().bounds;
        Assert.Equal(0f, b.center.x, 3);
        Assert.Equal(1.5f, b.center.z, 3);
        Assert.Equal(0.9f, b.size.z, 3);
        Assert.Equal(2.1f, b.size.y, 3);
        Assert.Equal(0f, b.min.y, 3);
    }

    [Fact]
    public void AFullHeightDoorInAMeasuredDrawingLeavesTheWallOnBothSidesOfIt()
    {
        LoadDesigner();
        CUserInterface.userInterface.fnCreateOneRoomByType("1");
        Player.RunFrames(2);
        // This is set after the room exists and before the door is added, so the hole and the 3D
        // faces are built under provider type 2.
        ShareMethods.currentProgramData.ProviderType = 2;
        GaiaWall wall = AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms.Single().GetWalls()[0];
        // A door 900 wide and as high as the room (2800), on the floor in the middle of the 5 m wall.
        AccurateDrawCreateGObj.current.drawingEnginee.AddDoubleFaceAttachment(AttachmentType.Door, wall, 250, new Specification3(90, 24, 280), 0);
        AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(wall);
        AccurateDrawCreateGObj.current.RenderAllRoom();
        UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke();
        TestScenes.RunUntil(() => ShareMethods.is3D);
        Player.RunFrames(5);

        // Each face keeps its whole area but the door's.
        foreach (string side in new[] { "WallMesh_A", "WallMesh_B" })
        {
            // Single finds the face by its name under the wall's object, which is named by the
            // wall's GUID, and it throws if that face is missing or duplicated.
            Mesh face = GameObject.FindGameObjectsWithTag("Wall").Single(g => g.name == side && g.transform.parent.name == wall.GUID).GetComponent<MeshFilter>().mesh;
            Vector3[] v = face.vertices;
            int[] t = face.triangles;
            // Each triangle's area is half the magnitude of the cross product of two of its edges,
            // and the sum is the face's area.
            float area = Enumerable.Range(0, t.Length / 3).Sum(i => Vector3.Cross(v[t[3 * i + 1]] - v[t[3 * i]], v[t[3 * i + 2]] - v[t[3 * i]]).magnitude / 2);
            // This assumes v[0] to v[1] spans the face's length; at 5 m that gives (5 - 0.9) * 2.8
            // = 11.48 m², the full-height door cutting a strip from floor to top.
            Assert.Equal((Vector3.Distance(v[0], v[1]) - 0.9f) * 2.8f, area, 2);
        }
    }

    [Fact]
    public void APlasterLineTextureWithoutItsProductTilesTheLineByTheTextureSize()
    {
        LoadDesigner();
        ShareMethods.currentProgramData.RoomProductDtoList.Add(new RoomProductDto { gUID = "sgx" });
        // The line's part, 1.4 m by 0.7 m, two levels under the line's object.
        GameObject part = new GameObject("part");
        part.transform.parent = new GameObject("model").transform;
        part.transform.parent.parent = new GameObject("sgx").transform;
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1.4f, 0, 0), new Vector3(1.4f, 0, 0.7f), new Vector3(0, 0, 0.7f) };
        mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        part.AddComponent<MeshFilter>().mesh = mesh;

        // A 256 px texture stands for 700 mm: two repeats across, one deep.
        ShareMethods.Refresh3DWallMeshSGX(part, new Texture2D(256, 256), null, null);

        Assert.Equal("700_700", ShareMethods.GetProductDataByGUID("sgx").ProductFloor.TexSize);
        // The quad was given no UVs, so any found here were written by the refresh.
        Vector2[] uv = part.GetComponent<MeshFilter>().mesh.uv;
        Assert.Equal(2, uv.Max(p => p.x), 3);
        Assert.Equal(1, uv.Max(p => p.y), 3);
    }

    [Fact]
    public void DeletingAFurnitureKeepsItsChangedTextureWhileAnotherShowsItOnALaterMaterial()
    {
        LoadDesigner();
        Texture2D marble = new Texture2D(2, 2), glass = new Texture2D(2, 2);
        ShareMethods.shareMethods.textureAssetDic["marble.jpg"] = marble;
        // Two furniture models with changed materials: one shows the marble, the other shows glass, then the marble.
        Func<string, Texture2D[], GameObject> model = (guid, textures) =>
        {
            GameObject furniture = new GameObject(guid), part = new GameObject("part");
            part.transform.parent = furniture.transform;
            // There is one material per texture, so the cabinet's marble sits on material index 1
            // behind the glass.
            part.AddComponent<MeshRenderer>().materials = textures.Select(t => new Material(Shader.Find("Standard")) { mainTexture = t }).ToArray();
            FurnitureInfo3D info = furniture.AddComponent<FurnitureInfo3D>();
            info.myProGUID = guid;
            info.furniture = furniture;
            CHouse3D.FurnitureInfoList.Add(info);
            ShareMethods.currentProgramData.RoomProductDtoList.Add(new RoomProductDto { gUID = guid, isMiniVersion = true });
            return furniture;
        };
        GameObject gone = model("table", new[] { marble });
        Renderer kept = model("cabinet", new[] { glass, marble }).GetComponentInChildren<Renderer>();
        // Only the table's product data lists the marble as a changed material; the cabinet's data
        // lists none.
        ShareMethods.GetProductDataByGUID("table").miniModelChangeMat.Add(new RoomProductMiniModelChangeMat { DiffuseUrl = "marble.jpg" });

        // The table deleted: its textures go unless still shown.
        ShareMethods.shareMethods.clearAllminiDontUsedTex(null, gone, true);

        // Index 1 checks the cabinet's later material rather than its first, and the next line
        // checks that the shared dictionary entry was not replaced.
        Assert.True(kept.materials[1].mainTexture != null);
        Assert.Same(marble, ShareMethods.shareMethods.textureAssetDic["marble.jpg"]);
    }

    [Fact]
    public void ASkirtingLineRunsAlongTheRoomSideOfTheWallAndBreaksAtTheDoor()
    {
        LoadDesigner();
        RoomDto room;
        HouseLayoutSolutionDto house = House("r", 400, 300, 0, 0, out room);
        RoomWallDto wall = house.WallList[0];
        // On w0, from (0, 0) to (400, 0), a 900 mm door at 150 cm occupies x 1.05 to 1.95 m, which
        // is the gap asserted below.
        wall.WallDoorList.Add(new RoomWallDoorDto { gUID = "door1", wallGUID = wall.gUID, distanceFromStart = 150, realSize = "900_240_2100" });
        ShareMethods.currentProgramData = house;
        // The wall's 3D faces: A outside (y < 0), B facing the room; corners top-start, top-end, bottom-end, bottom-start.
        GameObject wall3D = new GameObject(wall.gUID);
        GameObject faceB = new GameObject("WallMesh_B");
        faceB.tag = "Wall";
        faceB.transform.parent = wall3D.transform;
        GameObject faceA = new GameObject("WallMesh_A");
        faceA.transform.parent = wall3D.transform;
        faceA.AddComponent<WallMeshInfo>().points.AddRange(new[] { new Vector3(4, 2.8f, -0.12f), new Vector3(0, 2.8f, -0.12f), new Vector3(0, 0, -0.12f), new Vector3(4, 0, -0.12f) });
        faceB.AddComponent<WallMeshInfo>().points.AddRange(new[] { new Vector3(0, 2.8f, 0.12f), new Vector3(4, 2.8f, 0.12f), new Vector3(4, 0, 0.12f), new Vector3(0, 0, 0.12f) });

        GameObject line;
        // Only face B is tagged "Wall"; 10 is the line's height in cm, as the y range checked
        // below shows.
        CHouse3D_DragObject.current.CreateTiJiaoXianGObj(wall, wall.gUID + "_b", faceB, null, 10, out line, true);

        Assert.Equal(wall.gUID + "_b_tijiaoxian", line.name);
        Assert.Same(GlobalObject.tijiaoxianParent.transform, line.transform.parent);
        Vector3[] vs = line.GetComponent<MeshFilter>().mesh.vertices.Select(v => line.transform.TransformPoint(v)).ToArray();
        // The vertices are compared in world space: z 0.12 is face B's plane, and y from 0 to 0.1
        // m is a 10 cm strip on the floor, each bound with 1 mm slack.
        Assert.True(vs.All(v => v.z >= 0.119f && v.y >= -0.001f && v.y <= 0.101f));
        // The interval is 1 cm inside the door's 1.05 to 1.95 m, so ends placed exactly at the
        // door's edges still pass.
        Assert.DoesNotContain(vs, v => v.x > 1.06f && v.x < 1.94f);
        // (4 - 0.9) m of line times 0.1 m of height gives 0.31 m².
        Assert.Equal(0.31, wall.WallMeshBTiJiaoXianArea, 2);
    }

    [Fact]
    public void AnAISchemeLaidOutInAChildrensRoomPlacesItsProductsInsideTheRoomWithoutOverlaps()
    {
        LoadDesigner();
        RoomDto tplRoom, room;
        HouseLayoutSolutionDto scheme = House("tpl", 450, 350, 1000, 1000, out tplRoom);
        // As traced in Footprint, the bed's corner lies on the scheme room's corner at (1000,
        // 1000) along its left wall.
        scheme.RoomProductDtoList.Add(Product("bed", "1", 1160, "2000_1200_500", 1060, 1100, 90));
        scheme.RoomProductDtoList.Add(Product("desk", "2", 1175, "1000_500_750", 1300, 1025, 180));
        scheme.RoomProductDtoList.Add(Product("chair", "3", 1180, "450_450_900", 1300, 1070, 0));
        scheme.RoomProductDtoList.Add(Product("wardrobe", "4", 1170, "1200_600_2200", 1420, 1200, 270));
        // The last argument puts the lamp on the desk; it is the only product off the floor.
        scheme.RoomProductDtoList.Add(Product("lamp", "5", 9001, "200_200_400", 1320, 1025, 180, "desk"));
        HouseLayoutSolutionDto house = House("cur", 400, 300, 0, 0, out room);
        ShareMethods.currentProgramData = house;
        // Every product the scheme uses is offered, so the builder has none missing.
        List<Products> products = new[] { "1", "2", "3", "4", "5" }.Select(id => new Products { ID = id }).ToList();
        List<string> placedIDs = new List<string>();

        AiRoomBuliderFactory.getBuilder(scheme, "tpl", room, products, placedIDs).Builder();

        // The placed products are told apart from the scheme's by their room tag "cur".
        List<RoomProductDto> placed = house.RoomProductDtoList.Where(p => p.RoomDtoGuid == room.gUID).ToList();
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, placed.Select(p => p.productID).OrderBy(x => x));
        Assert.Equal(placedIDs.OrderBy(x => x), placed.Select(p => p.productID).OrderBy(x => x));
        MathD math = new MathD();
        List<Vector2> outline = new List<Vector2> { new Vector2(0, 0), new Vector2(400, 0), new Vector2(400, 300), new Vector2(0, 300) };
        foreach (RoomProductDto p in placed)
        {
            Vector2[] f = Footprint(p);
            Vector2 center = (f[0] + f[2]) / 2;
            // Each corner is moved 1% toward the footprint's centre, so a corner lying exactly on
            // the outline still counts as inside.
            Assert.All(f, q => Assert.False(math.TriangleInPolygonOuterOther(outline, q + (center - q) * 0.01f), p.productID + " sticks out of the room"));
        }
        // Products standing on another are left out, since the lamp shares the desk's floor area.
        List<RoomProductDto> floor = placed.Where(p => string.IsNullOrEmpty(p.UpProductGUID)).ToList();
        for (int i = 0; i < floor.Count; i++)
            for (int j = i + 1; j < floor.Count; j++)
            {
                Rect a = Bounds2D(Footprint(floor[i])), b = Bounds2D(Footprint(floor[j]));
                Assert.False(a.Overlaps(b), floor[i].productID + " overlaps " + floor[j].productID);
            }
        // The lamp must point at the desk placed in this room, not at the desk of the scheme.
        Assert.Equal(placed.Single(p => p.productID == "2").gUID, placed.Single(p => p.productID == "5").UpProductGUID);
    }

    [Fact]
    public void AWallTileDraggedOverARoomGivesEachSideOfAFreeWallInItBackItsOwnColour()
    {
        LoadDesigner();
        RoomDto room;
        HouseLayoutSolutionDto house = House("room-1", 500, 500, -250, -250, out room);
        house.PointList.Add(new RoomPointDto { gUID = "free-p0", x = -100, y = 0 });
        house.PointList.Add(new RoomPointDto { gUID = "free-p1", x = 100, y = 0 });
        house.WallList.Add(new RoomWallDto { gUID = "free-wall", BeginPointGUID = "free-p0", EndPointGUID = "free-p1", thickness = 12, WallmeshAcolor = "1_1_1", WallmeshBcolor = "0.8_0.2_0.2" });
        // The house is serialized twice: once as houseLayoutSolutionData, then inside the
        // PlayU3DData passed in.
        CUserInterface.userInterface.fnLoadProgectList(Newtonsoft.Json.JsonConvert.SerializeObject(new PlayU3DData { houseLayoutSolutionData = Newtonsoft.Json.JsonConvert.SerializeObject(house), ProviderVersion = 1 }));
        // Five walls are the room's four plus the free one, and the wait lasts until each has its
        // object.
        TestScenes.RunUntil(() => ShareMethods.currentProgramData.WallList.Count == 5 && ShareMethods.currentProgramData.WallList.All(w => ShareMethods.GetWallGObj(w) != null));
        UIBaseManger.GetWindow<TopOpratePanel>().planAndWorldBtn.onClick.Invoke();
        TestScenes.RunUntil(() => ShareMethods.is3D);
        Player.RunFrames(5);
        GameObject free = ShareMethods.getWallObjectByGUID("free-wall");
        Renderer sideA = ShareMethods.GetSubGameObjectBySubName(free, "WallMesh_A").GetComponent<Renderer>(), sideB = ShareMethods.GetSubGameObjectBySubName(free, "WallMesh_B").GetComponent<Renderer>();
        Camera cam = GlobalObject.camera3D;

        // The wall tile's drag over the floor lights up the room's walls, the free wall on both sides; over a wall, they go back.
        DragProductToU3D.dragProductToU3D.beginDrag(ProduceSortList.defaultQiangZhuanID);
        // (1.5, 0, -1.5) is a floor point inside the room, whose wall lines lie at ±2.5 m.
        DragProductToU3D.dragProductToU3D.moveDrag(cam.WorldToScreenPoint(new Vector3(1.5f, 0, -1.5f)), true);
        Assert.Contains(sideA.gameObject, DragProductToU3D.dragProductToU3D.lastoverList);
        Assert.Contains(sideB.gameObject, DragProductToU3D.dragProductToU3D.lastoverList);
        // This point is 1.4 m up and 5 cm short of the wall line at 2.5 m, so the drag ends over a
        // wall.
        DragProductToU3D.dragProductToU3D.moveDrag(cam.WorldToScreenPoint(new Vector3(0, 1.4f, 2.45f)), true);
        DragProductToU3D.dragProductToU3D.dragEndClearLastover(true);

        // Each colour string is read as r_g_b, so side A must be back to white and side B to its
        // own red.
        Assert.Equal(new Color(1, 1, 1), sideA.material.color);
        Assert.Equal(new Color(0.8f, 0.2f, 0.2f), sideB.material.color);
    }

    [Fact]
    public void TurningAWallPanelsPatternKeepsThePanelsAngleOnItsWall()
    {
        LoadDesigner();
        RoomDto room;
        HouseLayoutSolutionDto house = House("room-1", 400, 300, 0, 0, out room);
        // w1 is the right wall at x = 400, and -90 is the angle the 3D object is given below.
        RoomProductDto panel = new RoomProductDto { gUID = "panel", productID = "1", categoryID = 22270, wallGUID = house.WallList[1].gUID, angle = -90 };
        house.RoomProductDtoList.Add(panel);
        ShareMethods.currentProgramData = house;
        // The panel as it stands on the wall x = 400: turned -90 degrees about y, its pattern (child 0) turns about z.
        GameObject panel3D = new GameObject("panel_3D");
        GameObject pattern = new GameObject("model");
        pattern.transform.parent = panel3D.transform;
        FurnitureInfo3D info = new GameObject("Furniture_XNT").AddComponent<FurnitureInfo3D>();
        info.transform.parent = pattern.transform;
        info.myProGUID = "panel";
        panel3D.transform.localEulerAngles = new Vector3(0, -90, 0);
        // The rotation call receives only the angle text, so the panel is made the current choice
        // just before it.
        CHouse3D.cHouse3D.currentChooseProduct = panel3D;

        CUserInterface.userInterface.fnRotationGuiZaoNiTuAn("30");

        Assert.Equal(30f, pattern.transform.localEulerAngles.z, 3);
        Assert.Equal(30, panel.GuiZaoNiAngel);
        // DeltaAngle treats 270 and -90 as the same turn, so either stored value passes.
        Assert.Equal(0f, Mathf.DeltaAngle(-90, (float)panel.angle), 3);
    }

    // Axis-aligned products only: their footprint rectangle shrunk by 1 cm so that touching sides do not count.
    static Rect Bounds2D(Vector2[] f)
    {
        // For the bed above, whose footprint is x 1000..1120 and y 1000..1200, the result is x
        // 1001..1119 and y 1001..1199.
        float xMin = f.Min(v => v.x), xMax = f.Max(v => v.x), yMin = f.Min(v => v.y), yMax = f.Max(v => v.y);
        return Rect.MinMaxRect(xMin + 1, yMin + 1, xMax - 1, yMax - 1);
    }
}
