/// <summary>
/// Pairs originalGUID with gaiaNewGUID, both plain strings.
/// </summary>
public class TransformationHouseLayoutData
{
	public string originalGUID
	{
		get;
		set;
	}
	public string gaiaNewGUID
	{
		get;
		set;
	}
}
