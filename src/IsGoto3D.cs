/// <summary>
/// Two public boolean flags, IsHaveWall and IsFacimile, both false by default.
/// </summary>
public class IsGoto3D
{
    public IsGoto3D()
	{
	}
    public bool IsHaveWall;
    public bool IsFacimile;
}
