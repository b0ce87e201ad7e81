/*
 * Holds a wall GUID, start and end GUIDs, and v2, a Vector2 list that starts empty rather than
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class OldWallPointDto
{
	public string wallGUID
	{
		get;
		set;
	}
	public string startGUID
	{
		get;
		set;
	}
	public string endGUID
	{
		get;
		set;
	}
	public System.Collections.Generic.List<Vector2> v2 = new List<Vector2>();
}
