/*
 * Holds the accurate-drawing room helpers that sit between the host app and the drawing engine:
 * mapping mark names to attachment types, a provisional 2D entrance door, edits to doors, windows
 * and holes, and the double-tap editors for floor marks and beams. Until attachEntranceDoor turns
 * the entrance door into an engine door on the nearest wall and destroys it, the door exists only
 * as a 2D object plus its own size, angle and mirror fields, and refreshEntranceDoor pushes those
 * fields onto the object after each change. Host sizes arrive in millimetres and are divided by
 * ShareMethods.furnitureScale before reaching the engine; on the way back out they are multiplied
 * by it. Every engine and scene access goes through AccurateDrawCreateGObj.current.
 */
using UnityEngine;
using System;
using System.Collections;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using LitJson;

/// <summary>
/// 精准绘制的房间部件：画房间前的入户门（房间闭合后放到最近的墙上），门窗洞的修改，
/// 双击地面标记与房梁时的编辑，以及标记名称与附着物类型的对应
/// </summary>
public class AccurateDrawRoom : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake; other components reach this one only through this field, so it
    /// is null until the object has woken.
    /// </summary>
    public static AccurateDrawRoom current;

    /// <summary>精准绘制的指引是否打开</summary>
    [HideInInspector] public bool isHelp;
    [HideInInspector] public bool isFreeDrawHelp;
    /// <summary>还没有房间时的入户门（二维物体）</summary>
    [HideInInspector] public GameObject entranceDoor;

    /// <summary>
    /// Pending entrance-door state: rotation in degrees about the 2D z axis, size in engine units,
    /// and mirror flags that become negative x/y scale. attachEntranceDoor copies the size and
    /// flags onto the engine door.
    /// </summary>
    int entranceDoorAngle;
    Specification3 entranceDoorSize;
    bool entranceMirrorX, entranceMirrorZ;

    /// <summary>
    /// Read on every access, so it always follows whichever AccurateDrawCreateGObj instance is
    /// current.
    /// </summary>
    AccurateDrawCreateGObj gobj
    {
        get { return AccurateDrawCreateGObj.current; }
    }

    void Awake()
    {
        current = this;
    }

    #region 名称

    /// <summary>
    /// True for exactly six names, the ones placed inside a room rather than on a wall;
    /// addMarkByData uses this to send a dropped mark to roomAt instead of a wall.
    /// </summary>
    public static bool IsFloorMarkName(string name)
    {
        return name == "马桶位" || name == "地漏位" || name == "上水位" || name == "下水位" || name == "燃气管" || name == "柱子";
    }

    //宿主的门窗洞名称对应的附着物类型
    public static bool TryAttachmentType(string name, out AttachmentType type)
    {
        // Both bay-window names map to BayWindow; AttachmentName later tells the L-shaped kind
        // apart only by a non-empty LWinBSpecification. An unknown name returns false with
        // Undefined, and addMarkByData then adds a wall mark instead.
        switch (name)
        {
            case "门": type = AttachmentType.Door; return true;
            case "垭口": type = AttachmentType.Hole; return true;
            case "落地窗": type = AttachmentType.Window; return true;
            case "平开窗": type = AttachmentType.PlainWindow; return true;
            case "飘窗":
            case "L型飘窗": type = AttachmentType.BayWindow; return true;
        }
        type = AttachmentType.Undefined;
        return false;
    }

    public static string AttachmentName(DoubleFaceAttachment a)
    {
        // Door types are tested first through isDoor, so every door variant reports the door name.
        // A bay window with a second segment is reported as the L-shaped one, Window and
        // GeneralWindow share one name, and any other type falls back to the casement-window name.
        if (AccurateDrawCreateGObj.isDoor(a.Type))
        {
            return "门";
        }
        switch (a.Type)
        {
            case AttachmentType.Hole: return "垭口";
            case AttachmentType.BayWindow: return a.LWinBSpecification != null && a.LWinBSpecification.Length > 0 ? "L型飘窗" : "飘窗";
            case AttachmentType.Window:
            case AttachmentType.GeneralWindow: return "落地窗";
        }
        return "平开窗";
    }

    #endregion

    #region 入户门

    /// <summary>
    /// 新户型的入户门：默认尺寸，放在平面原点，画好房间后放到最近的墙上
    /// </summary>
    public void createEntranceDoor()
    {
        // Removes any earlier pending door so only one exists, then resets to the default 3D door
        // size, angle 0 and no mirroring.
        clearEntranceDoor();
        entranceDoorSize = new Specification3(gobj.my3DDoorLength, gobj.my3DDoorWidth, gobj.my3DDoorHeight);
        entranceDoorAngle = 0;
        entranceMirrorX = entranceMirrorZ = false;
        // attachEntranceDoor later reads this object's localPosition, so moving it in the 2D view
        // changes which wall the door ends up on.
        entranceDoor = NGUITools.AddChild(gobj.accurateDraw2DParent, gobj.AccurateDrawDoorPrefab);
        entranceDoor.name = "EntranceDoor";
        entranceDoor.tag = "Door";
        // Set here; clearEntranceDoor does not reset it.
        gobj.isCreateEnterDoor = true;
        refreshEntranceDoor();
    }

    public void clearEntranceDoor()
    {
        if (entranceDoor != null)
        {
            // DestroyImmediate removes the object at once, so a createEntranceDoor in the same
            // frame cannot see two doors.
            DestroyImmediate(entranceDoor);
        }
        entranceDoor = null;
    }

    public void changeEntranceDoorAngle(int angle)
    {
        // The angle replaces the current rotation; it is not added to it.
        entranceDoorAngle = angle;
        refreshEntranceDoor();
    }

    //宿主改入户门尺寸（毫米）与开合方向
    public void changeEntranceDoor(ChangeFloorMarkOrWallMarkData d)
    {
        if (d == null || entranceDoor == null)
        {
            return;
        }
        // Host values are millimetres, and dividing by furnitureScale gives engine units. All
        // three sizes are replaced, so a zero from the host gives a zero size, and
        // refreshEntranceDoor only clamps the texture to 1.
        entranceDoorSize = new Specification3(d.length / ShareMethods.furnitureScale, d.width / ShareMethods.furnitureScale, d.height / ShareMethods.furnitureScale);
        entranceMirrorX = d.MirrorX;
        entranceMirrorZ = d.MirrorZ;
        // An angle of 0 means "keep the current angle", so this call cannot rotate the door back
        // to 0; changeEntranceDoorAngle can.
        if (d.angle != 0)
        {
            entranceDoorAngle = d.angle;
        }
        refreshEntranceDoor();
    }

    void refreshEntranceDoor()
    {
        if (entranceDoor == null)
        {
            return;
        }
        // Rotation is about z in the 2D plane. Mirroring is a negative scale on x or y, so a
        // mirrored door keeps its size.
        entranceDoor.transform.localEulerAngles = new Vector3(0, 0, entranceDoorAngle);
        entranceDoor.transform.localScale = new Vector3(entranceMirrorX ? -1 : 1, entranceMirrorZ ? -1 : 1, 1);
        // Reuses the existing UITexture when present. Widget width follows door length and height
        // follows door width, each rounded and clamped to at least 1; for example a length of 90.4
        // gives width 90.
        UITexture tex = entranceDoor.GetComponent<UITexture>() ?? entranceDoor.AddComponent<UITexture>();
        tex.width = Mathf.Max(1, Mathf.RoundToInt(entranceDoorSize.Length));
        tex.height = Mathf.Max(1, Mathf.RoundToInt(entranceDoorSize.Width));
    }

    /// <summary>
    /// 房间闭合后把入户门放到离它最近的墙上
    /// </summary>
    public void attachEntranceDoor(GaiaRoom room)
    {
        if (entranceDoor == null || room == null)
        {
            return;
        }
        // Compared directly with points from WallPointAt, so the door position and the wall points
        // are taken to be in the same plan space.
        Vector2 c = entranceDoor.transform.localPosition;
        GaiaWall best = null;
        double bestDistance = double.MaxValue, bestOffset = 0;
        // For each wall at least as long as the door, project the door position onto the wall,
        // clamp the offset so the door stays wholly on it, and keep the wall whose clamped point
        // is nearest. Example: wall 300, door 90 clamps the offset to [45, 255], so a projection
        // of 10 becomes 45. If no wall is long enough, nothing is attached and the pending door is
        // kept.
        foreach (GaiaWall w in room.GetWalls())
        {
            double len = w.GetWallRealDistance();
            if (len < entranceDoorSize.Length)
            {
                continue;
            }
            double offset = Math.Max(entranceDoorSize.Length / 2, Math.Min(len - entranceDoorSize.Length / 2, AccurateDrawCreateGObj.OffsetOnWall(w, c)));
            double d = Vector2.Distance(AccurateDrawCreateGObj.WallPointAt(w, offset), c);
            // Strict less-than, so when two distances are equal the wall that comes earlier in
            // GetWalls order wins.
            if (d < bestDistance)
            {
                bestDistance = d;
                best = w;
                bestOffset = offset;
            }
        }
        if (best == null)
        {
            return;
        }
        // Adds an engine door centred at bestOffset from the wall start, 0 above the ground. A
        // null result still reaches clearEntranceDoor, so the pending door is discarded either
        // way.
        DoubleFaceAttachment a = gobj.drawingEnginee.AddDoubleFaceAttachment(AttachmentType.Door, best, bestOffset, entranceDoorSize, 0);
        if (a != null)
        {
            a.mirrorX = entranceMirrorX;
            a.mirrorZ = entranceMirrorZ;
            // Registers the kind name under the new GUID, as addMarkByData does for dropped marks,
            // then rebuilds the face wall's door/window/hole DTO lists from the engine.
            gobj.markKindNames[a.GUID] = "门";
            AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(a.faceWall);
        }
        clearEntranceDoor();
    }

    #endregion

    #region 门窗洞

    /// <summary>
    /// 改当前门窗洞（毫米）：长宽高、L 型飘窗第二段、离地、到墙起点（Leftdistance）或终点（Rightdistance）的距离、开合方向；
    /// 确定（isSure）时重画二维与三维并把结果发给宿主
    /// </summary>
    public IEnumerator changeDoubleFaceAttachment(ChangeGaiaDefaultDoorData d, bool isSure)
    {
        // Sizes of 0 or less keep the old size. The new centre offset comes from Leftdistance (gap
        // to the wall start) if positive, else from Rightdistance (gap to the wall end), else
        // stays as it is. Example: new length 80 units and Leftdistance 500 mm give offset 500/k +
        // 40.
        DoubleFaceAttachment a = gobj.curDoubleFaceAttachment;
        if (d == null || a == null || a.faceWall == null)
        {
            yield break;
        }
        // After any move the attachment is fetched again by this GUID, so later steps work on the
        // engine's current object rather than the old reference.
        string guid = a.GUID;
        float k = ShareMethods.furnitureScale;
        GaiaWall wall = a.faceWall;
        Specification3 spec = new Specification3(d.length > 0 ? d.length / k : a.Specification.Length, d.width > 0 ? d.width / k : a.Specification.Width, d.height > 0 ? d.height / k : a.Specification.Height);
        double wallLength = wall.GetWallRealDistance();
        double offset = a.OffsetOfFaceWallLineStartingPoint;
        if (d.Leftdistance > 0)
        {
            offset = d.Leftdistance / k + spec.Length / 2;
        }
        else if (d.Rightdistance > 0)
        {
            offset = wallLength - d.Rightdistance / k - spec.Length / 2;
        }
        // Keeps the whole opening on the wall: the centre is clamped to [length/2, wallLength -
        // length/2]. Example: wall 400, length 80 gives [40, 360].
        offset = Math.Max(spec.Length / 2, Math.Min(wallLength - spec.Length / 2, offset));
        // When the opening is longer than the wall, the clamp bounds above cross. The edit is then
        // rejected with a toast before any attachment field is written.
        if (spec.Length > wallLength)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("尺寸超出墙体长度");
            yield break;
        }
        a.Specification = spec;
        // The second L segment takes its height from the main spec. It is replaced only when a
        // positive length2 arrives and is never removed here.
        if (d.length2 > 0)
        {
            a.LWinBSpecification = new Specification3(d.length2 / k, d.width2 / k, spec.Height);
        }
        // A margin of 0 is accepted and puts the opening on the floor; only a negative margin
        // keeps the old height from ground.
        a.HeightFromGround = d.margin >= 0 ? d.margin / k : a.HeightFromGround;
        a.mirrorX = d.MirrorX;
        a.mirrorZ = d.MirrorZ;
        // The engine move runs only when the offset changed by more than 1e-3 engine units, so a
        // pure size edit does not move the attachment.
        if (Math.Abs(offset - a.OffsetOfFaceWallLineStartingPoint) > 1e-3)
        {
            gobj.drawingEnginee.MoveDoubleFaceAttachment(a, wall, offset);
        }
        a = gobj.drawingEnginee.Result.DataContext.GetDoubleFaceAttachment(guid);
        gobj.curDoubleFaceAttachment = a;
        // Redraw order: wall DTO lists, the 2D rooms, then in 3D mode the face wall and the
        // attachment model.
        AccurateDrawShareMathods.current.CreateRoomWallDoorWinHoleByGaiaData(a.faceWall);
        gobj.RenderAllRoom();
        if (ShareMethods.is3D)
        {
            gobj.Create3DWall(a.faceWall);
            gobj.create3DDoubleFaceAttachment(a);
        }
        yield return new WaitForEndOfFrame();
        // With isSure false the edit is shown but neither saved nor sent to the host.
        if (isSure)
        {
            // Stores the whole engine state as the program's solution string before echoing the
            // attachment back to the host.
            ShareMethods.currentProgramData.GaiaHouseSolutionDataString = gobj.drawingEnginee.ToString();
            AccurateDrawShareMathods.current.sendAttachment(a);
        }
    }

    #endregion

    #region 双击

    //双击地面标记：选中并把名称、尺寸、到上边与左边墙的距离发给宿主
    public void doubleTapFloorMark(RoomFloorMark mark)
    {
        if (mark == null)
        {
            return;
        }
        // Clears any other selection first, so only this floor mark is current.
        gobj.clearCurMarkData();
        gobj.curfloorMark = mark;
        // Looks up the 2D object by GUID and falls back to the 3D object name, so the same handler
        // serves both views.
        gobj.curTapObj = ShareMethods.GetSubGameObjectBySubName(gobj.accurateDraw2DParent, mark.GUID) ?? GameObject.Find(mark.GUID + "_3DFloorMark");
        Vector2 c = new Vector2(mark.Position.x, mark.Position.z);
        ChangeFloorMarkOrWallMarkData d = new ChangeFloorMarkOrWallMarkData();
        d.name = gobj.GetMarkKindName(mark.GUID);
        // Engine size times furnitureScale gives millimetres for the host, truncated toward zero.
        d.length = (int)(mark.Specification.Length * ShareMethods.furnitureScale);
        d.width = (int)(mark.Specification.Width * ShareMethods.furnitureScale);
        d.height = (int)(mark.Specification.Height * ShareMethods.furnitureScale);
        // bianju1 and bianju2 are the gaps from the mark's top edge and left edge to the room
        // wall. Each ray starts at the edge midpoint (the centre moved by half the width up, or
        // half the length left) and points outward. Example: centre (100, 50) and width 40 give a
        // ray from (100, 70) going up.
        d.bianju1 = Mathf.RoundToInt(AccurateDrawCreateGObj.DistanceToRoomWall(mark.Room, c + Vector2.up * (mark.Specification.Width / 2), Vector2.up));
        d.bianju2 = Mathf.RoundToInt(AccurateDrawCreateGObj.DistanceToRoomWall(mark.Room, c + Vector2.left * (mark.Specification.Length / 2), Vector2.left));
        CSencesController.Instance.fnChangeFloorMarkOrWallMarkSize(JsonMapper.ToJson(d));
    }

    public void doubleTapBeam(Beam beam)
    {
        if (beam == null)
        {
            return;
        }
        gobj.clearCurMarkData();
        gobj.curBeam = beam;
        gobj.curTapObj = ShareMethods.GetSubGameObjectBySubName(gobj.accurateDraw2DParent, beam.GUID) ?? GameObject.Find(beam.GUID + "_3DBeam");
        ChangeFloorMarkOrWallMarkData d = new ChangeFloorMarkOrWallMarkData();
        d.name = "房梁";
        d.length = (int)(beam.Specification.Length * ShareMethods.furnitureScale);
        d.width = (int)(beam.Specification.Width * ShareMethods.furnitureScale);
        d.height = (int)(beam.Specification.Height * ShareMethods.furnitureScale);
        // margin is the beam's Position.y scaled to millimetres; angle is its rotation truncated
        // to whole degrees.
        d.margin = (int)(beam.Position.y * ShareMethods.furnitureScale);
        d.angle = (int)beam.Angle;
        CSencesController.Instance.fnChangeFloorMarkOrWallMarkSize(JsonMapper.ToJson(d));
    }

    #endregion
}
