/// <summary>
/// Asks for a menu of an ActionTopViewType at a float X, Y point with a message string. The
/// callback DTO below returns the type and message along with the ActionTopButtonType that was
/// clicked.
/// </summary>
public class ShowMenuControllerDto
{
	public ActionTopViewType MenuType
	{
		get;
		set;
	}
	public ShowMenuControllerPointDto MenuLocation
	{
		get;
		set;
	}
	public string MenuMsg
	{
		get;
		set;
	}
}

public class ShowMenuControllerPointDto
{
	public float X
	{
		get;
		set;
	}
	public float Y
	{
		get;
		set;
	}
}

public class ShowMenuControllerCallbackDto
{
	public ActionTopViewType MenuType
	{
		get;
		set;
	}
	public string MenuMsg
	{
		get;
		set;
	}
	public ActionTopButtonType MenuItemClickActionType
	{
		get;
		set;
	}
}
