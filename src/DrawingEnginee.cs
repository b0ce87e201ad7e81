/*
 * Keeps one GaiaDataContext for a floor plan and changes it only through Apply. Apply snapshots
 * the plan's JSON, runs the edit, then either pushes the snapshot onto the undo stack or restores
 * it if the edit failed. Undo, Redo and failed edits re-parse a snapshot into a new context, so
 * public methods save GUIDs first and look objects up again inside the edit. Rooms are drawn point
 * by point: AddPointToLine adds corners and walls, and CloseRoom adds the closing wall and turns
 * the outline counter-clockwise. Geometry helpers reject crossing walls, and attachments sit in
 * flat lists keyed by wall or room GUID.
 */
using System;
using System.Collections.Generic;
using GaiaDrawingEnginee.ActionResults;
using GaiaDrawingEnginee.Attachment;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 精确画房间的绘图引擎：房间（角点、墙）与附着物的增删改查、闭合房间、撤销重做。
    /// 坐标为平面厘米（X 对应 x，Z 对应 y）。ToString() 为整套数据的 JSON，Wakeup 由它恢复
    /// </summary>
    public class DrawingEnginee
    {
        /// <summary>加点离第一个点不超过此距离时闭合房间</summary>
        public const double ClosingDistance = 10;
        /// <summary>查找门窗背面墙时两面墙之间的最大距离（墙厚）</summary>
        public const double MaxWallThickness = 60;

        /// <summary>
        /// Replaced by a new instance on Wakeup, Undo, Redo and rolled-back edits, so rooms or
        /// walls a caller took from Result earlier may then belong to an old context.
        /// </summary>
        GaiaDataContext data = new GaiaDataContext();
        /// <summary>
        /// Each entry is the full JSON of the plan as it was before one successful edit; redoStack
        /// holds the states that Undo left.
        /// </summary>
        readonly Stack<string> undoStack = new Stack<string>();
        readonly Stack<string> redoStack = new Stack<string>();
        /// <summary>
        /// The three callbacks may be null; Log and Notify check each one before calling it.
        /// </summary>
        Action<string> writeLog;
        Action<string> printLog;
        Action<IReDoUndoStatus> redoUndoChanged;

        /// <summary>
        /// The value handed to redoUndoChanged after each change of either stack.
        /// </summary>
        class RedoUndoStatus : IReDoUndoStatus
        {
            public bool CanUnDo { get; set; }
            public bool CanReDo { get; set; }
        }

        /// <summary>
        /// Starts from the empty context made by the field initializer, with both stacks empty.
        /// </summary>
        public static DrawingEnginee CreateInstance(Action<string> writeLog, Action<string> printLog, Action<IReDoUndoStatus> redoUndoChanged)
        {
            DrawingEnginee engine = new DrawingEnginee();
            engine.writeLog = writeLog;
            engine.printLog = printLog;
            engine.redoUndoChanged = redoUndoChanged;
            engine.Log("CreateInstance");
            return engine;
        }

        //由保存的户型数据恢复引擎；数据无法解析时为空户型
        public static DrawingEnginee Wakeup(string dataString, Action<string> writeLog, Action<string> printLog, Action<IReDoUndoStatus> redoUndoChanged)
        {
            DrawingEnginee engine = CreateInstance(writeLog, printLog, redoUndoChanged);
            // Parse gives null for an empty string, malformed JSON or a JSON null, so all three
            // end in an empty plan; the undo history always starts empty.
            GaiaDataContext restored = Parse(dataString);
            if (restored == null)
            {
                engine.Log("Wakeup: data can not be read, an empty plan is used");
            }
            else
            {
                engine.data = restored;
            }
            return engine;
        }

        /// <summary>
        /// 把户型数据中等于 guid 的所有值换成 newGUID
        /// </summary>
        public static ReplaceGUIDActionResult ReplaceGUID(string dataString, string guid, string newGUID)
        {
            // Empty arguments or unparsable JSON return this result as built, with nothing set on
            // it.
            ReplaceGUIDActionResult result = new ReplaceGUIDActionResult();
            if (string.IsNullOrEmpty(dataString) || string.IsNullOrEmpty(guid) || string.IsNullOrEmpty(newGUID))
            {
                return result;
            }
            JToken root;
            try
            {
                root = JToken.Parse(dataString);
            }
            catch (JsonException)
            {
                return result;
            }
            int count = 0;
            // The whole walk is collected into a list first, so no value is changed while the lazy
            // Values iterator is still running over the tree.
            foreach (JValue v in new List<JValue>(Values(root)))
            {
                // Only string values that match exactly are replaced; property names are not
                // JValue tokens, so a key equal to guid is left as it is.
                if (v.Type == JTokenType.String && (string)v.Value == guid)
                {
                    v.Value = newGUID;
                    count++;
                }
            }
            // NewDataContextXmlString gets the compact JSON of the whole tree even when nothing
            // matched and IsSuccess is false.
            result.IsSuccess = count > 0;
            result.NewDataContextXmlString = root.ToString(Formatting.None);
            return result;
        }

        /// <summary>
        /// Depth-first walk that yields the leaf values in document order; objects, arrays and
        /// properties are not JValues, so the walk goes through their children.
        /// </summary>
        static IEnumerable<JValue> Values(JToken token)
        {
            JValue value = token as JValue;
            if (value != null)
            {
                yield return value;
                yield break;
            }
            foreach (JToken child in token.Children())
            {
                foreach (JValue v in Values(child))
                {
                    yield return v;
                }
            }
        }

        /// <summary>
        /// Builds a new DrawingResult on each read; it holds references to the live data, not
        /// copies, so it goes stale after the next Undo, Redo or rollback.
        /// </summary>
        public DrawingResult Result
        {
            get
            {
                DrawingResult r = new DrawingResult();
                r.DataContext = data;
                r.Rooms = data.Rooms;
                r.CurrentRoom = data.CurrentRoom;
                return r;
            }
        }

        /// <summary>
        /// This JSON is the snapshot format for the undo and redo stacks and the input that Wakeup
        /// and Restore parse.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(data);
        }

        #region 撤销重做

        public void Undo()
        {
            // An empty stack is a no-op and sends no notification.
            if (undoStack.Count == 0)
            {
                return;
            }
            // The current state goes onto the redo stack before the restore, so Redo can return to
            // it.
            redoStack.Push(ToString());
            Restore(undoStack.Pop());
            Notify();
        }

        public void Redo()
        {
            if (redoStack.Count == 0)
            {
                return;
            }
            // Mirror of Undo: the current state is saved for a later Undo before the redo snapshot
            // is loaded.
            undoStack.Push(ToString());
            Restore(redoStack.Pop());
            Notify();
        }

        public void ClearRedoUndoStacks()
        {
            // The plan itself is unchanged; Notify then reports both CanUnDo and CanReDo as false.
            undoStack.Clear();
            redoStack.Clear();
            Notify();
        }

        //执行一次修改：成功则记入撤销栈，失败则恢复修改前的数据
        bool Apply(string action, Func<bool> change)
        {
            // Taken before the edit runs, so the lambda can change data freely and still be rolled
            // back.
            string before = ToString();
            bool ok;
            try
            {
                ok = change();
            }
            catch (Exception e)
            {
                // An exception thrown inside the edit is logged and handled as an ordinary
                // failure, so callers only see false.
                Log(action + " error: " + e.Message);
                ok = false;
            }
            if (!ok)
            {
                // The plan is re-parsed only if the failed edit actually changed the JSON;
                // otherwise data and every reference into it stay the same objects.
                if (ToString() != before)
                {
                    Restore(before);
                }
                return false;
            }
            // A successful edit always adds an undo step, even if the JSON did not change, and any
            // redo history is dropped.
            undoStack.Push(before);
            redoStack.Clear();
            Log(action);
            Notify();
            return true;
        }

        void Restore(string snapshot)
        {
            GaiaDataContext restored = Parse(snapshot);
            // An unreadable snapshot falls back to an empty plan instead of leaving data null.
            data = restored ?? new GaiaDataContext();
        }

        static GaiaDataContext Parse(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return null;
            }
            try
            {
                GaiaDataContext c = JsonConvert.DeserializeObject<GaiaDataContext>(dataString);
                if (c == null)
                {
                    return null;
                }
                // Link is run on every parsed context before it is used.
                c.Link();
                return c;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        void Notify()
        {
            if (redoUndoChanged != null)
            {
                redoUndoChanged(new RedoUndoStatus { CanUnDo = undoStack.Count > 0, CanReDo = redoStack.Count > 0 });
            }
        }

        void Log(string message)
        {
            if (writeLog != null)
            {
                // The same prefixed message goes to both sinks.
                writeLog("DrawingEnginee " + message);
            }
            if (printLog != null)
            {
                printLog("DrawingEnginee " + message);
            }
        }

        #endregion

        #region 画房间

        /// <summary>
        /// 在正在画的房间加一个角点（没有正在画的房间时新开一个），并与上一个点连成墙。
        /// 点离第一个点不超过 ClosingDistance 且已有 3 个点时闭合房间。
        /// 新墙与房间已有的墙交叉或与上一点重合时不加
        /// </summary>
        public AddPointToLineActionResult AddPointToLine(double x, double z)
        {
            AddPointToLineActionResult result = new AddPointToLineActionResult();
            GaiaRoom room = data.CurrentRoom;
            // Closing is checked before Apply so it goes through CloseRoom as a single undo step.
            // Example: with points (0,0), (300,0) and (300,200), a click at (5,6) is about 7.8
            // from the first point, which is within 10, so the room closes instead of getting a
            // fourth point.
            if (room != null && !room.IsClosed && room.Points.Count >= 3 && Distance(room.Points[0], x, z) <= ClosingDistance)
            {
                result.IsSuccess = CloseRoom(room);
                return result;
            }
            result.IsSuccess = Apply("AddPointToLine", () =>
            {
                // The new room is created inside the edit, so it becomes part of the same undo
                // step.
                if (room == null || room.IsClosed)
                {
                    room = new GaiaRoom();
                    room.Context = data;
                    data.Rooms.Add(room);
                    data.CurrentRoom = room;
                }
                GaiaPoint last = room.Points.Count > 0 ? room.Points[room.Points.Count - 1] : null;
                // A point within 0.001 of the previous one is rejected as a duplicate.
                if (last != null && Distance(last, x, z) <= 1e-3)
                {
                    return false;
                }
                GaiaPoint point = new GaiaPoint(x, z);
                // Passing last lets the new wall touch the walls that end at last, but only at
                // that point.
                if (last != null && CrossesRoom(room, last.ToVector2(), point.ToVector2(), last, null))
                {
                    return false;
                }
                point.Room = room;
                room.Points.Add(point);
                // The first point of a room adds no wall, so an open room has one wall fewer than
                // points.
                if (last != null)
                {
                    room.Walls.Add(NewWall(room, last, point));
                }
                return true;
            });
            if (result.IsSuccess)
            {
                // Suggestions are recomputed only after a point was actually added.
                result.SuggestionClosingPoints = GetSuggestionClosingPoints(data.CurrentRoom).SuggestionClosingPoints;
            }
            return result;
        }

        /// <summary>
        /// 闭合房间：连上最后一点到第一点的墙，角点改为逆时针顺序。少于 3 个点或闭合墙与房间的墙交叉时失败
        /// </summary>
        public bool CloseRoom(GaiaRoom room)
        {
            // These checks run before Apply, so a rejected call adds no undo step.
            if (room == null || room.IsClosed || room.Points.Count < 3)
            {
                return false;
            }
            string guid = room.GUID;
            return Apply("CloseRoom", () =>
            {
                // The room is looked up again by GUID in the live context, because the room passed
                // in may come from a context that has since been replaced.
                GaiaRoom r = data.GetRoom(guid);
                GaiaPoint first = r.Points[0], last = r.Points[r.Points.Count - 1];
                // Both end points are exempt, since the closing wall meets the first and the last
                // wall at its two ends.
                if (CrossesRoom(r, last.ToVector2(), first.ToVector2(), last, first))
                {
                    return false;
                }
                r.Walls.Add(NewWall(r, last, first));
                r.IsClosed = true;
                // The closing wall is added first, so walls and points are the same length when
                // they are reordered.
                MakeCounterClockwise(r);
                if (data.CurrentRoomGUID == r.GUID)
                {
                    // With no current room, the next AddPointToLine starts a new room.
                    data.CurrentRoom = null;
                }
                return true;
            });
        }

        //删除房间及其墙上的附着物
        public bool DeleteRoom(GaiaRoom room)
        {
            if (room == null || data.GetRoom(room.GUID) == null)
            {
                return false;
            }
            string guid = room.GUID;
            return Apply("DeleteRoom", () =>
            {
                GaiaRoom r = data.GetRoom(guid);
                // Each wall's attachments go first: face attachments and wall marks are removed,
                // and back-wall links from other rooms are cleared.
                foreach (GaiaWall w in r.Walls)
                {
                    RemoveWallAttachments(w.GUID);
                }
                // Floor marks and beams point to the room by GUID and are removed with it.
                data.RoomFloorMarks.RemoveAll(m => m.RoomGUID == guid);
                data.Beams.RemoveAll(b => b.RoomGUID == guid);
                data.Rooms.Remove(r);
                if (data.CurrentRoomGUID == guid)
                {
                    data.CurrentRoom = null;
                }
                return true;
            });
        }

        /// <summary>
        /// 正在画的房间的建议闭合路径：最后一点与第一点在同一水平/竖直线上时直接连回，
        /// 否则经过一个直角拐点的两条路径。与房间的墙交叉的路径不给出
        /// </summary>
        public AddPointToLineActionResult GetSuggestionClosingPoints(GaiaRoom room)
        {
            AddPointToLineActionResult result = new AddPointToLineActionResult();
            if (room == null || room.IsClosed || room.Points.Count < 2)
            {
                return result;
            }
            GaiaPoint first = room.Points[0], last = room.Points[room.Points.Count - 1];
            List<GaiaPoint> corners = new List<GaiaPoint>();
            // Ends that line up within 0.001 on X or Z give one direct path, marked by a null
            // corner.
            if (Math.Abs(first.X - last.X) < 1e-3 || Math.Abs(first.Z - last.Z) < 1e-3)
            {
                corners.Add(null);
            }
            else
            {
                // Example: first (0,0) and last (300,200) give the corners (0,200) and (300,0), so
                // there are two L-shaped paths, each ending at the first point.
                corners.Add(new GaiaPoint(first.X, last.Z));
                corners.Add(new GaiaPoint(last.X, first.Z));
            }
            foreach (GaiaPoint corner in corners)
            {
                List<GaiaPoint> path = new List<GaiaPoint>();
                if (corner == null)
                {
                    // A direct close needs at least 3 points, so two points are never joined back
                    // into a flat room.
                    if (room.Points.Count < 3 || CrossesRoom(room, last.ToVector2(), first.ToVector2(), last, first))
                    {
                        continue;
                    }
                }
                else
                {
                    // The first leg may touch walls only at last and the second only at first; the
                    // corner is a new point, so it gets no exemption.
                    if (CrossesRoom(room, last.ToVector2(), corner.ToVector2(), last, null) || CrossesRoom(room, corner.ToVector2(), first.ToVector2(), null, first))
                    {
                        continue;
                    }
                    path.Add(corner);
                }
                path.Add(first);
                result.SuggestionClosingPoints.Add(path);
            }
            result.IsSuccess = result.SuggestionClosingPoints.Count > 0;
            return result;
        }

        #endregion

        #region 改点与墙

        /// <summary>
        /// 设墙长：沿墙方向移动终点，墙标记为已设置
        /// </summary>
        public bool SetWallLength(GaiaWall wall, double length)
        {
            // A zero-length wall is rejected because its direction and the scale factor below
            // cannot be derived from it.
            if (wall == null || length <= 0 || wall.GetWallRealDistance() < 1e-6)
            {
                return false;
            }
            string guid = wall.GUID;
            return Apply("SetWallLength", () =>
            {
                GaiaWall w = data.GetWall(guid);
                // Scale factor from the straight start-to-end distance. Example: a wall (0,0) to
                // (300,400) is 500 long; a length of 250 gives k = 0.5 and moves the end to
                // (150,200).
                double k = length / Math.Sqrt(Sq((double)w.EndingPoint.X - w.StartingPoint.X) + Sq((double)w.EndingPoint.Z - w.StartingPoint.Z));
                // Only the end point moves; walls are built on shared GaiaPoint objects, so the
                // next wall's start moves with it.
                w.EndingPoint.X = (float)(w.StartingPoint.X + ((double)w.EndingPoint.X - w.StartingPoint.X) * k);
                w.EndingPoint.Z = (float)(w.StartingPoint.Z + ((double)w.EndingPoint.Z - w.StartingPoint.Z) * k);
                w.isSetted = true;
                w.displayDistance = (int)Math.Round(length);
                // If the moved corner makes any two walls cross, the edit fails and Apply restores
                // the previous plan.
                return !SelfIntersecting(w.Room);
            });
        }

        /// <summary>
        /// 设为弧墙：arcHeight 为弦中点到弧的距离（墙方向左侧为正），为 0 时恢复直墙
        /// </summary>
        public bool SetArcWall(GaiaWall wall, double arcHeight)
        {
            if (wall == null)
            {
                return false;
            }
            string guid = wall.GUID;
            return Apply("SetArcWall", () =>
            {
                GaiaWall w = data.GetWall(guid);
                w.ArcHeight = arcHeight;
                // Heights within 1e-6 of zero mark the wall as straight again.
                w.isArcWall = Math.Abs(arcHeight) > 1e-6;
                return true;
            });
        }

        public bool SetRoomProperties(GaiaRoom room, int roomType, int roomStyle, int roomHeight)
        {
            if (room == null)
            {
                return false;
            }
            string guid = room.GUID;
            return Apply("SetRoomProperties", () =>
            {
                GaiaRoom r = data.GetRoom(guid);
                r.RoomType = roomType;
                r.RoomStyle = roomStyle;
                r.RoomHeight = roomHeight;
                return true;
            });
        }

        #endregion

        #region 附着物

        /// <summary>
        /// 在墙上加门窗洞：中心距墙线起点 offset。正对着的相邻房间的墙（平行、相距不超过墙厚）为背面墙
        /// </summary>
        public DoubleFaceAttachment AddDoubleFaceAttachment(AttachmentType type, GaiaWall wall, double offset, Specification3 specification, float? heightFromGround)
        {
            // The offset must lie between 0 and the wall's length.
            if (wall == null || offset < 0 || offset > wall.GetWallRealDistance())
            {
                return null;
            }
            // Built outside the edit, but it joins the data only inside Apply, so a rollback drops
            // it as well.
            DoubleFaceAttachment a = new DoubleFaceAttachment();
            a.Type = type;
            a.Specification = specification ?? new Specification3();
            a.HeightFromGround = heightFromGround;
            string wallGUID = wall.GUID;
            bool ok = Apply("AddDoubleFaceAttachment", () =>
            {
                a.Context = data;
                data.DoubleFaceAttachments.Add(a);
                return PlaceAttachment(a, data.GetWall(wallGUID), offset);
            });
            // The live instance is looked up again by its GUID.
            return ok ? data.GetDoubleFaceAttachment(a.GUID) : null;
        }

        //把门窗洞移到墙上新的位置
        public bool MoveDoubleFaceAttachment(DoubleFaceAttachment attachment, GaiaWall wall, double offset)
        {
            if (attachment == null || wall == null || offset < 0 || offset > wall.GetWallRealDistance())
            {
                return false;
            }
            string guid = attachment.GUID, wallGUID = wall.GUID;
            // Moving re-runs the back-wall search, so the back wall can change or disappear.
            return Apply("MoveDoubleFaceAttachment", () => PlaceAttachment(data.GetDoubleFaceAttachment(guid), data.GetWall(wallGUID), offset));
        }

        public RoomFloorMark AddRoomFloorMark(GaiaRoom room, RoomFloorMarkType type, Vector3 position, Specification3 specification)
        {
            if (room == null)
            {
                return null;
            }
            RoomFloorMark m = new RoomFloorMark();
            m.RoomFloorMarkType = type;
            m.RoomGUID = room.GUID;
            m.Position = position;
            m.Specification = specification ?? new Specification3();
            // Floor marks, wall marks and beams are added without geometry checks, and each add is
            // one undo step.
            bool ok = Apply("AddRoomFloorMark", () =>
            {
                m.Context = data;
                data.RoomFloorMarks.Add(m);
                return true;
            });
            return ok ? data.GetRoomFloorMark(m.GUID) : null;
        }

        public WallMark AddWallMark(GaiaWall wall, WallMarkType type, double offset, float heightFromGround, Specification3 specification)
        {
            if (wall == null)
            {
                return null;
            }
            WallMark m = new WallMark();
            m.WallMarkType = type;
            m.WallGUID = wall.GUID;
            m.OffsetOfWallLineStartingPoint = offset;
            m.HeightFromGround = heightFromGround;
            m.Specification = specification ?? new Specification3();
            bool ok = Apply("AddWallMark", () =>
            {
                m.Context = data;
                data.WallMarks.Add(m);
                return true;
            });
            return ok ? data.GetWallMark(m.GUID) : null;
        }

        public Beam AddBeam(GaiaRoom room, Vector3 position, double angle, Specification3 specification)
        {
            if (room == null)
            {
                return null;
            }
            Beam b = new Beam();
            b.RoomGUID = room.GUID;
            b.Position = position;
            b.Angle = angle;
            b.Specification = specification ?? new Specification3();
            bool ok = Apply("AddBeam", () =>
            {
                data.Beams.Add(b);
                return true;
            });
            return ok ? data.GetBeam(b.GUID) : null;
        }

        //移动地面标记、房梁或备注
        public bool MoveMark(string guid, Vector3 position)
        {
            // The GUID is looked up in floor marks, beams and comments; the edit fails, with no
            // undo step, when none of them has it.
            return Apply("MoveMark", () =>
            {
                RoomFloorMark m = data.GetRoomFloorMark(guid);
                Beam b = data.GetBeam(guid);
                Comment c = data.GetComment(guid);
                if (m != null)
                {
                    m.Position = position;
                }
                if (b != null)
                {
                    b.Position = position;
                }
                if (c != null)
                {
                    c.Position = position;
                }
                return m != null || b != null || c != null;
            });
        }

        //按 GUID 删除任一附着物
        public bool RemoveAttachment(string guid)
        {
            // Success means at least one item with this GUID was removed from any of the five
            // lists.
            return Apply("RemoveAttachment", () =>
                data.DoubleFaceAttachments.RemoveAll(a => a.GUID == guid) + data.RoomFloorMarks.RemoveAll(a => a.GUID == guid)
                + data.WallMarks.RemoveAll(a => a.GUID == guid) + data.Beams.RemoveAll(a => a.GUID == guid) + data.Comments.RemoveAll(a => a.GUID == guid) > 0);
        }

        bool PlaceAttachment(DoubleFaceAttachment a, GaiaWall wall, double offset)
        {
            if (a == null || wall == null)
            {
                return false;
            }
            // The back-wall link is reset before the search, so a move away from a neighbour's
            // wall clears it.
            a.AttachedWallFaceGUID = wall.GUID;
            a.OffsetOfFaceWallLineStartingPoint = offset;
            a.AttachedWallBackGUID = null;
            a.OffsetOfBackWallLineStartingPoint = 0;
            Vector2 center = wall.PointAt(offset);
            Vector2 dir = (wall.EndingPoint.ToVector2() - wall.StartingPoint.ToVector2()).normalized;
            // The nearest match within MaxWallThickness wins; d <= best lets a later wall at equal
            // distance replace an earlier one.
            double best = MaxWallThickness;
            MathD math = new MathD();
            foreach (GaiaRoom r in data.Rooms)
            {
                // Only walls of other rooms can be the back face.
                if (r == wall.Room)
                {
                    continue;
                }
                foreach (GaiaWall w in r.Walls)
                {
                    Vector2 s = w.StartingPoint.ToVector2(), e = w.EndingPoint.ToVector2();
                    // Only straight walls parallel to the face wall count, in either direction,
                    // because the absolute dot product is compared with 1.
                    if (w.isArcWall || Mathf.Abs(Mathf.Abs(Vector2.Dot((e - s).normalized, dir)) - 1) > 1e-3)
                    {
                        continue;
                    }
                    bool onSegment;
                    // Example: the face wall runs (0,0) to (400,0) and the offset is 100, so the
                    // center is (100,0). A neighbour wall running (400,24) to (0,24) gives the
                    // foot (100,24) and d = 24 ≤ 60, so its back offset is 300, measured from its
                    // own start.
                    Vector2 foot = math.GetVerticalIntersectionPoint(s, e, center, out onSegment);
                    double d = Vector2.Distance(foot, center);
                    if (onSegment && d <= best)
                    {
                        best = d;
                        a.AttachedWallBackGUID = w.GUID;
                        a.OffsetOfBackWallLineStartingPoint = Vector2.Distance(s, foot);
                    }
                }
            }
            return true;
        }

        void RemoveWallAttachments(string wallGUID)
        {
            // Attachments whose face is this wall are deleted; those that only use it as a back
            // wall keep their face wall and just lose the link.
            data.DoubleFaceAttachments.RemoveAll(a => a.AttachedWallFaceGUID == wallGUID);
            foreach (DoubleFaceAttachment a in data.DoubleFaceAttachments)
            {
                if (a.AttachedWallBackGUID == wallGUID)
                {
                    a.AttachedWallBackGUID = null;
                }
            }
            data.WallMarks.RemoveAll(m => m.WallGUID == wallGUID);
        }

        #endregion

        #region 几何

        /// <summary>
        /// Makes only the wall object; the caller adds it to room.Walls, and its end points stay
        /// the GaiaPoint instances that are passed in.
        /// </summary>
        static GaiaWall NewWall(GaiaRoom room, GaiaPoint start, GaiaPoint end)
        {
            GaiaWall w = new GaiaWall();
            w.Room = room;
            w.StartingPoint = start;
            w.EndingPoint = end;
            return w;
        }

        //角点改为逆时针：点序反转，墙反向，墙上附着物的偏移随之换算
        void MakeCounterClockwise(GaiaRoom room)
        {
            List<Vector2> outline = new List<Vector2>();
            foreach (GaiaPoint p in room.Points)
            {
                outline.Add(p.ToVector2());
            }
            // A non-negative signed area is kept as it is; only a negative area leads to
            // reordering.
            if (MathD.SignedArea(outline) >= 0)
            {
                return;
            }
            room.Points.Reverse();
            room.Walls.Reverse();
            foreach (GaiaWall w in room.Walls)
            {
                // The length is taken before the ends are swapped, so offsets measured from the
                // old start are mirrored: a door 100 from the start of a 300 wall ends up at 200.
                double len = w.GetWallRealDistance();
                GaiaPoint s = w.StartingPoint;
                w.StartingPoint = w.EndingPoint;
                w.EndingPoint = s;
                // Swapping the ends flips which side is left, so the arc height changes sign to
                // keep the arc on the same side.
                w.ArcHeight = -w.ArcHeight;
                foreach (DoubleFaceAttachment a in data.DoubleFaceAttachments)
                {
                    if (a.AttachedWallFaceGUID == w.GUID)
                    {
                        a.OffsetOfFaceWallLineStartingPoint = len - a.OffsetOfFaceWallLineStartingPoint;
                    }
                    if (a.AttachedWallBackGUID == w.GUID)
                    {
                        a.OffsetOfBackWallLineStartingPoint = len - a.OffsetOfBackWallLineStartingPoint;
                    }
                }
                foreach (WallMark m in data.WallMarks)
                {
                    if (m.WallGUID == w.GUID)
                    {
                        m.OffsetOfWallLineStartingPoint = len - m.OffsetOfWallLineStartingPoint;
                    }
                }
            }
            //第一个点不变：点序为 P0, Pn-1, ..., P1，第 i 面墙从第 i 个点出发
            GaiaPoint firstPoint = room.Points[room.Points.Count - 1];
            // Example triangle A,B,C with walls AB, BC, CA: the reversals give C,B,A and AC, CB,
            // BA, and this rotation gives A,C,B, so each wall again starts at the point with its
            // own index.
            room.Points.RemoveAt(room.Points.Count - 1);
            room.Points.Insert(0, firstPoint);
        }

        //线段 a-b 是否与房间的墙交叉（与 startPoint/endPoint 相连的墙在该点处相接不算）
        static bool CrossesRoom(GaiaRoom room, Vector2 a, Vector2 b, GaiaPoint startPoint, GaiaPoint endPoint)
        {
            MathD math = new MathD();
            foreach (GaiaWall w in room.Walls)
            {
                Vector2 s = w.StartingPoint.ToVector2(), e = w.EndingPoint.ToVector2();
                Vector2 p;
                // A result of 2 always counts as crossing, with no exemption; a result of 1 gives
                // the single meeting point p.
                int n = math.GetIntersections(a, b, s, e, out p);
                if (n == 0)
                {
                    continue;
                }
                if (n == 2)
                {
                    return true;
                }
                // Touching is allowed only when the wall ends at the exempt point (compared with
                // ==) and the meeting point lies within 0.001 of the segment end at that point.
                bool touchesStart = startPoint != null && (w.StartingPoint == startPoint || w.EndingPoint == startPoint) && Vector2.Distance(p, a) < 1e-3;
                bool touchesEnd = endPoint != null && (w.StartingPoint == endPoint || w.EndingPoint == endPoint) && Vector2.Distance(p, b) < 1e-3;
                if (!touchesStart && !touchesEnd)
                {
                    return true;
                }
            }
            return false;
        }

        //闭合房间的墙是否互相交叉（相邻墙在公共角点相接不算）
        static bool SelfIntersecting(GaiaRoom room)
        {
            if (room == null)
            {
                return false;
            }
            MathD math = new MathD();
            List<GaiaWall> walls = room.Walls;
            // Every pair of walls is tested; a single meeting point is allowed only between walls
            // that share an end point.
            for (int i = 0; i < walls.Count; i++)
            {
                for (int j = i + 1; j < walls.Count; j++)
                {
                    GaiaWall w1 = walls[i], w2 = walls[j];
                    Vector2 p;
                    int n = math.GetIntersections(w1.StartingPoint.ToVector2(), w1.EndingPoint.ToVector2(), w2.StartingPoint.ToVector2(), w2.EndingPoint.ToVector2(), out p);
                    bool adjacent = w1.EndingPoint == w2.StartingPoint || w2.EndingPoint == w1.StartingPoint;
                    if (n == 2 || (n == 1 && !adjacent))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Plain Euclidean distance in the X/Z plane.
        /// </summary>
        static double Distance(GaiaPoint p, double x, double z)
        {
            return Math.Sqrt(Sq(p.X - x) + Sq(p.Z - z));
        }

        static double Sq(double v)
        {
            return v * v;
        }

        #endregion
    }
}
