/*
 * Holds one marked spot on a room floor as JSON-friendly doubles plus a size. Position and Room
 * are computed and left out of JSON.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 房间地面标记（地漏、柱子、下水等）。Position 为中心，x/z 为平面坐标，y 为离地高度
    /// </summary>
    public class RoomFloorMark
    {
        public string GUID;
        public RoomFloorMarkType RoomFloorMarkType;
        public string RoomGUID;
        public double PositionX;
        public double PositionY;
        public double PositionZ;
        public Specification3 Specification = new Specification3();

        /// <summary>
        /// This is not serialized, so a deserialized mark's Room stays null until Context is
        /// assigned.
        /// </summary>
        [JsonIgnore]
        internal GaiaDataContext Context;

        public RoomFloorMark()
        {
            GUID = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public Vector3 Position
        {
            // Reading narrows the stored doubles to float; setting widens them back.
            get { return new Vector3((float)PositionX, (float)PositionY, (float)PositionZ); }
            set { PositionX = value.x; PositionY = value.y; PositionZ = value.z; }
        }

        [JsonIgnore]
        public GaiaRoom Room
        {
            get { return Context == null ? null : Context.GetRoom(RoomGUID); }
        }
    }
}
