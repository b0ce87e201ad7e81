/// <summary>
/// Flip state of a product, door or window: "a" + FlipStatus (x flag, z flag); the mirror button steps through them in order.
/// </summary>
public enum MirrorEnum
{
    a00,
    a10,
    a11,
    a01
}
