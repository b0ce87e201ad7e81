/*
 * A door, window or hole that Newtonsoft.Json serializes, linked to its two walls by GUID rather
 * than by reference. Context is left out of the JSON, so faceWall and backWall return null until
 * something sets it. Once it is set, they look each wall up by GUID on every read.
 */
using System;
using Newtonsoft.Json;

namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 墙上的门、窗、洞：正面在 AttachedWallFaceGUID 墙上，背面在相邻房间的 AttachedWallBackGUID 墙上。
    /// 偏移为构件中心到墙线起点的距离（厘米）；转角窗的 B 段尺寸为 LWinBSpecification
    /// </summary>
    public class DoubleFaceAttachment
    {
        public string GUID;
        public AttachmentType Type;
        public string AttachedWallFaceGUID;
        public string AttachedWallBackGUID;
        public double OffsetOfFaceWallLineStartingPoint;
        public double OffsetOfBackWallLineStartingPoint;
        public float? HeightFromGround;
        public Specification3 Specification = new Specification3();
        public Specification3 LWinBSpecification;
        public bool mirrorX;
        public bool mirrorZ;

        [JsonIgnore]
        internal GaiaDataContext Context;

        public DoubleFaceAttachment()
        {
            // A new instance gets a fresh GUID, which the stored value replaces when the object is
            // read from JSON.
            GUID = Guid.NewGuid().ToString();
        }

        [JsonIgnore]
        public GaiaWall faceWall
        {
            get { return Context == null ? null : Context.GetWall(AttachedWallFaceGUID); }
        }

        [JsonIgnore]
        public GaiaWall backWall
        {
            get { return Context == null ? null : Context.GetWall(AttachedWallBackGUID); }
        }
    }
}
