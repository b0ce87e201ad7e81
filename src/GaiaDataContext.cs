/*
 * Holds every room and attachment list of a drawing and finds items by GUID with linear searches.
 * Back references such as a room's Context, a point's Room and a wall's endpoint objects are
 * marked JsonIgnore. After loading from JSON, Link must therefore run before GaiaWall or GaiaPoint
 * methods that follow those references are used. The current room is stored only as its GUID.
 */
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;
using Newtonsoft.Json;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 绘图引擎的全部户型数据：房间（点、墙）与各类附着物。整体序列化为 JSON 保存
    /// </summary>
    public class GaiaDataContext
    {
        public List<GaiaRoom> Rooms = new List<GaiaRoom>();
        public List<DoubleFaceAttachment> DoubleFaceAttachments = new List<DoubleFaceAttachment>();
        public List<RoomFloorMark> RoomFloorMarks = new List<RoomFloorMark>();
        public List<WallMark> WallMarks = new List<WallMark>();
        public List<Beam> Beams = new List<Beam>();
        public List<Comment> Comments = new List<Comment>();
        public string CurrentRoomGUID;

        /// <summary>
        /// Resolved on each read, so it becomes null once no room with that GUID is in Rooms;
        /// setting null clears the GUID.
        /// </summary>
        [JsonIgnore]
        public GaiaRoom CurrentRoom
        {
            get { return GetRoom(CurrentRoomGUID); }
            set { CurrentRoomGUID = value == null ? null : value.GUID; }
        }

        /// <summary>
        /// These getters hand out the live lists, so changes made by callers alter the context
        /// itself, unlike GaiaRoom.GetPoints and GetWalls, which return copies.
        /// </summary>
        public List<GaiaRoom> GetRooms()
        {
            return Rooms;
        }

        public GaiaRoom GetRoom(string guid)
        {
            return Rooms.Find(r => r.GUID == guid);
        }

        /// <summary>
        /// Rooms are searched in list order and the first wall with the GUID is returned.
        /// </summary>
        public GaiaWall GetWall(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }
            foreach (GaiaRoom r in Rooms)
            {
                GaiaWall w = r.Walls.Find(x => x.GUID == guid);
                if (w != null)
                {
                    return w;
                }
            }
            return null;
        }

        public GaiaPoint GetPoint(string guid)
        {
            foreach (GaiaRoom r in Rooms)
            {
                GaiaPoint p = r.Points.Find(x => x.GUID == guid);
                if (p != null)
                {
                    return p;
                }
            }
            return null;
        }

        public List<DoubleFaceAttachment> GetDoubleFaceAttachments()
        {
            return DoubleFaceAttachments;
        }

        public DoubleFaceAttachment GetDoubleFaceAttachment(string guid)
        {
            return DoubleFaceAttachments.Find(a => a.GUID == guid);
        }

        public List<RoomFloorMark> GetRoomFloorMarks()
        {
            return RoomFloorMarks;
        }

        public RoomFloorMark GetRoomFloorMark(string guid)
        {
            return RoomFloorMarks.Find(a => a.GUID == guid);
        }

        public List<WallMark> GetWallMarks()
        {
            return WallMarks;
        }

        public WallMark GetWallMark(string guid)
        {
            return WallMarks.Find(a => a.GUID == guid);
        }

        public Beam GetBeam(string guid)
        {
            return Beams.Find(a => a.GUID == guid);
        }

        public Comment GetComment(string guid)
        {
            return Comments.Find(a => a.GUID == guid);
        }

        /// <summary>
        /// 反序列化后重建对象间的引用：点与墙所属的房间、墙的端点、附着物所属的数据
        /// </summary>
        internal void Link()
        {
            foreach (GaiaRoom r in Rooms)
            {
                r.Context = this;
                // The map is built per room, so a wall's endpoint GUIDs resolve only against
                // points of its own room; a repeated point GUID keeps the later point.
                Dictionary<string, GaiaPoint> points = new Dictionary<string, GaiaPoint>();
                foreach (GaiaPoint p in r.Points)
                {
                    p.Room = r;
                    points[p.GUID] = p;
                }
                foreach (GaiaWall w in r.Walls)
                {
                    w.Room = r;
                    GaiaPoint s, e;
                    // A null GUID becomes the empty key because Dictionary rejects null keys. An
                    // unmatched GUID leaves null, and assigning null through the StartingPoint and
                    // EndingPoint setters also clears the stored GUID.
                    points.TryGetValue(w.StartingPointGUID ?? string.Empty, out s);
                    points.TryGetValue(w.EndingPointGUID ?? string.Empty, out e);
                    w.StartingPoint = s;
                    w.EndingPoint = e;
                }
            }
            foreach (DoubleFaceAttachment a in DoubleFaceAttachments)
            {
                a.Context = this;
            }
            foreach (RoomFloorMark m in RoomFloorMarks)
            {
                m.Context = this;
            }
            foreach (WallMark m in WallMarks)
            {
                m.Context = this;
            }
        }
    }
}
