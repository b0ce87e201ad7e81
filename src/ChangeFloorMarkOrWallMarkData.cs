/// <summary>
/// Mutable property bag for a named mark. It holds an angle, two length and width pairs, a height
/// and a margin, plus bianju1 and bianju2. It also holds margin, max and min numbers, a wall
/// length, X and Z mirror flags, isSure, shendu and quxiang. It has no logic, so each value is
/// whatever the caller last set.
/// </summary>
public class ChangeFloorMarkOrWallMarkData
{
	public string name
	{
		get;
		set;
	}
	public int angle
	{
		get;
		set;
	}
	public int length
	{
		get;
		set;
	}
	public int width
	{
		get;
		set;
	}
	public int length2
	{
		get;
		set;
	}
	public int width2
	{
		get;
		set;
	}
	public int height
	{
		get;
		set;
	}
	public int margin
	{
		get;
		set;
	}
	public int bianju1
	{
		get;
		set;
	}

	public int bianju2
	{
		get;
		set;
	}
    public int MarginNum
    {
        get;
        set;
    }
    public int MaxNum
    {
        get;
        set;
    }
    public int MinNum
    {
        get;
        set;
    }
    public int WallLength
	{
		get;
		set;
	}
    public bool MirrorX
    {
        get;
        set;
    }
    public bool MirrorZ
    {
        get;
        set;
    }
	public bool isSure
	{
		get;
		set;
	}
	public int shendu
	{
		get;
		set;
	}
	public int quxiang
	{
		get;
		set;
	}
}
