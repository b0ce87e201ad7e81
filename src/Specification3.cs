/*
 * A plain size triple; the parameterless constructor leaves Length, Width and Height at 0, which
 * is how RoomFloorMark starts.
 */
namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 构件尺寸（厘米）：长（沿墙/X）、宽（厚度/Z）、高
    /// </summary>
    public class Specification3
    {
        public float Length;
        public float Width;
        public float Height;

        public Specification3()
        {
        }

        public Specification3(float length, float width, float height)
        {
            Length = length;
            Width = width;
            Height = height;
        }
    }
}
