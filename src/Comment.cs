/*
 * A plan note: it gets a new GUID when constructed, holds x/z anchor coordinates and its text.
 * Position is not serialised; only the two doubles are.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 平面图上的备注：锚点位置（x/z 平面坐标）与文字
    /// </summary>
    public class Comment
    {
        public string GUID;
        public double PositionX;
        public double PositionZ;
        public string Text;

        public Comment()
        {
            GUID = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public Vector3 Position
        {
            get { return new Vector3((float)PositionX, 0, (float)PositionZ); }
            // The setter drops y, and the getter always returns y 0.
            set { PositionX = value.x; PositionZ = value.z; }
        }
    }
}
