/*
 * Holds one mark placed on a wall: its kind, the wall's GUID, its offset from the wall line's
 * start and its height above ground. It resolves its wall through a data context that JSON skips.
 */
using System;
using Newtonsoft.Json;

namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 墙面标记（开关、插座、电箱等）：中心距墙线起点 OffsetOfWallLineStartingPoint，离地 HeightFromGround
    /// </summary>
    public class WallMark
    {
        public string GUID;
        public WallMarkType WallMarkType;
        public string WallGUID;
        public double OffsetOfWallLineStartingPoint;
        public float HeightFromGround;
        public Specification3 Specification = new Specification3();

        [JsonIgnore]
        internal GaiaDataContext Context;

        public WallMark()
        {
            GUID = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public GaiaWall Wall
        {
            // Null whenever Context is unset, which deserialization never sets.
            get { return Context == null ? null : Context.GetWall(WallGUID); }
        }
    }
}
