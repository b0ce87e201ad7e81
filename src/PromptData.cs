/// <summary>
/// A message at double x, y coordinates, with an arrow direction string and an integer status.
/// </summary>
public class PromptData
{
	public double x
	{
		get;
		set;
	}
	public double y
	{
		get;
		set;
	}
	public string message
	{
		get;
		set;
	}
	public string arrowDirection
	{
		get;
		set;
	}
	public int status
	{
		get;
		set;
	}
}
