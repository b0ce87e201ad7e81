/// <summary>
/// Kind of wall opening passed to Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform: 1 door, 2 window, 3 hole.
/// </summary>
public enum ProductPointEnum
{
    门 = 1,
    窗 = 2,
    洞口 = 3
}
