/*
 * Plain enumeration; Undefined is the first member and so has the value 0, which an unset field of
 * this type holds.
 */
namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 墙上双面附着物（门、窗、洞）的类型
    /// </summary>
    public enum AttachmentType
    {
        Undefined,
        Door,
        EnclosedDoor,
        OtherDoor,
        Window,
        GeneralWindow,
        PlainWindow,
        PlainDoubleHungWindow,
        PlainRoundWindow,
        PlainTriangleWindow,
        BayWindow,
        Hole,
        Double,
        DoubleFaceCoWall,
        AdWall
    }
}
