/// <summary>
/// Property bag for a door: angle, two length and width pairs, height, margin, left and right
/// distances, a changed length and X and Z mirror flags. It has no logic.
/// </summary>
public class ChangeGaiaDefaultDoorData
{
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
	public int Leftdistance
	{
		get;
		set;
	}

	public int Rightdistance
	{
		get;
		set;
	}
	public int changedLength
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
}
