/// <summary>
/// Plain data holder for a mark: an ID and a name, integer sizes, a margin and an integer mark
/// type.
/// </summary>
public class AddMarkData
{
	public int ID
	{
		get;
		set;
	}
	public string Name
	{
		get;
		set;
	}
	public int Length
	{
		get;
		set;
	}

	public int Width
	{
		get;
		set;
	}

	public int Length2
	{
		get;
		set;
	}

	public int Width2
	{
		get;
		set;
	}

	public int Height
	{
		get;
		set;
	}

	public int Margin
	{
		get;
		set;
	}

	public int MarkType
	{
		get;
		set;
	}


}
