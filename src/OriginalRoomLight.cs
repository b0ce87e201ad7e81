/// <summary>
/// Holds a room GUID with its light and sun settings stored as JSON strings.
/// </summary>
public class OriginalRoomLight
{
	public string originalRoomLightJson
	{
		get;
		set;
	}
	public string originalRoomSunJson
	{
		get;
		set;
	}
	public string roomGUID
	{
		get;
		set;
	}
}
