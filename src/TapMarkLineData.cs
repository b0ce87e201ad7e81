/// <summary>
/// A tap on a mark line: current and changed lengths, two type codes and the mark's GUID.
/// </summary>
public class TapMarkLineData
{
	public int curLength
	{
		get;
		set;
	}

	public int changedLength
	{
		get;
		set;
	}

	public int type
	{
		get;
		set;
	}

	public string markGUID
	{
		get;
		set;
	}



	public int curTapType
	{
		get;
		set;
	}
}
/// <summary>
/// The same three integers as MarginNum, MaxNum and MinNum in ChangeFloorMarkOrWallMarkData.
/// </summary>
public class TapMarkLineToiOSData
{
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
}
