/*
 * A room holding its corner points and walls, default height and type, and an internal Context
 * that GaiaDataContext.Link sets so its walls can reach the shared attachment lists.
 */
using System;
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;
using Newtonsoft.Json;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 精确画房间的房间：角点依次相连成墙（墙线为房间内轮廓），闭合后角点为逆时针顺序。
    /// RoomHeight 为毫米，RoomType 为房间类型代码，RoomStyle 为风格 ID
    /// </summary>
    public class GaiaRoom
    {
        public string GUID;
        public bool IsClosed;
        /// <summary>
        /// These defaults hold for new rooms; values present in loaded JSON replace them.
        /// </summary>
        public int RoomHeight = 2800;
        public int RoomStyle;
        public int RoomType = 100;
        public List<GaiaPoint> Points = new List<GaiaPoint>();
        public List<GaiaWall> Walls = new List<GaiaWall>();

        [JsonIgnore]
        internal GaiaDataContext Context;

        public GaiaRoom()
        {
            GUID = Guid.NewGuid().ToString();
        }

        public List<GaiaPoint> GetPoints()
        {
            // A copy, so callers may add or remove entries without changing the room; the point
            // objects themselves are shared.
            return new List<GaiaPoint>(Points);
        }

        public List<GaiaWall> GetWalls()
        {
            return new List<GaiaWall>(Walls);
        }

        //房间任一面墙上的双面附着物
        public List<DoubleFaceAttachment> getCurRoomAllDoubleFaceAttachment()
        {
            List<DoubleFaceAttachment> result = new List<DoubleFaceAttachment>();
            foreach (GaiaWall w in Walls)
            {
                foreach (DoubleFaceAttachment a in w.GetDoubleFaceAttachments())
                {
                    // An attachment whose face is on one wall of the room and whose back is on
                    // another would appear twice without this check.
                    if (!result.Contains(a))
                    {
                        result.Add(a);
                    }
                }
            }
            return result;
        }
    }
}
