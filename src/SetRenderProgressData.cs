/// <summary>
/// A render ID with integer progress, plus full-size and small image URLs.
/// </summary>
public class SetRenderProgressData
{
	public int RenderID
	{
		get;
		set;
	}
	public int RenderProgress
	{
		get;
		set;
	}
	public string ImageURL
	{
		get;
		set;
	}
	public string SmallImageURL
	{
		get;
		set;
	}
}
