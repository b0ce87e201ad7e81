/*
 * Pairs two RoomPointDto fields, which start null, with a Vector2 suggestion and its flag, three
 * GUID strings and a counter.
 */
using UnityEngine;

public class ClosePathDto
{
	public RoomPointDto closePoint;
	public RoomPointDto curPoint;
	public Vector2 suggestionPoint
	{
		get;
		set;
	}
	public bool haveSuggestion
	{
		get;
		set;
	}
	public string wall1GUID
	{
		get;
		set;
	}
	public string wall2GUID
	{
		get;
		set;
	}
	public string closeBtnGUID
	{
		get;
		set;
	}
	public int curNum
	{
		get;
		set;
	}
}
