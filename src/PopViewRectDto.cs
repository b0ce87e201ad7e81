/// <summary>
/// Float rectangle position and size, plus a methodType string. It has no logic.
/// </summary>
public class PopViewRectDto
{
	public float Width
	{
		get;
		set;
	}
	public float Height
	{
		get;
		set;
	}
	public float Y
	{
		get;
		set;
	}
	public float X
	{
		get;
		set;
	}

	public string methodType
	{
		get;
		set;
	}
}
