/*
 * A room corner with float X/Z coordinates, a GUID generated on construction, and a back reference
 * to its room that Link fills after loading.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 精确画房间的房间角点。X/Z 为平面坐标（厘米，对应 RoomPointDto 的 x/y），计算时按双精度进行
    /// </summary>
    public class GaiaPoint
    {
        public string GUID;
        public float X;
        public float Z;

        /// <summary>所属房间</summary>
        [JsonIgnore]
        public GaiaRoom Room;

        public GaiaPoint()
        {
            GUID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Double inputs are narrowed to float when stored.
        /// </summary>
        public GaiaPoint(double x, double z) : this()
        {
            X = (float)x;
            Z = (float)z;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(X, 0, Z);
        }

        /// <summary>
        /// Z goes into the Vector2's y component; ToVector3 keeps it as z with height 0.
        /// </summary>
        public Vector2 ToVector2()
        {
            return new Vector2(X, Z);
        }

        //房间中以此点为终点的墙
        public GaiaWall GetEndPointWall()
        {
            // Returns the first wall in room order whose EndingPoint is this very object, or null
            // while Room is not linked.
            if (Room == null)
            {
                return null;
            }
            foreach (GaiaWall w in Room.Walls)
            {
                if (w.EndingPoint == this)
                {
                    return w;
                }
            }
            return null;
        }
    }
}
