/*
 * Forces AOT compilation of the engine's generic List and Dictionary types by using each one once
 * in a constructor. The collections are thrown away at once, and the null items and the Clear call
 * have no other effect.
 */
using System.Collections.Generic;
using GaiaDrawingEnginee.Attachment;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// AOT 编译声明：实例化引擎序列化用到的泛型集合，使其在 AOT 平台上被保留
    /// </summary>
    public class DeclareAot
    {
        public DeclareAot()
        {
            new List<GaiaRoom>().Add(null);
            new List<GaiaWall>().Add(null);
            new List<GaiaPoint>().Add(null);
            new List<DoubleFaceAttachment>().Add(null);
            new List<RoomFloorMark>().Add(null);
            new List<WallMark>().Add(null);
            new List<Beam>().Add(null);
            new List<Comment>().Add(null);
            new Dictionary<string, GaiaWall>().Clear();
        }
    }
}
