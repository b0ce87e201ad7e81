/*
 * Beam record stored as doubles for JSON, with a Position property that converts to and from a
 * Unity Vector3.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 房梁：Position 为中心（x/z 平面坐标，y 为梁底离地高度），Angle 为长度方向的角度
    /// </summary>
    public class Beam
    {
        public string GUID;
        public string RoomGUID;
        public double PositionX;
        public double PositionY;
        public double PositionZ;
        public double Angle;
        public Specification3 Specification = new Specification3();

        public Beam()
        {
            GUID = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public Vector3 Position
        {
            // Reading narrows each double to float; writing sets all three coordinates at once.
            get { return new Vector3((float)PositionX, (float)PositionY, (float)PositionZ); }
            set { PositionX = value.x; PositionY = value.y; PositionZ = value.z; }
        }
    }
}
