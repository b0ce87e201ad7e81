/*
 * Nests a customer's solutions, each solution's rooms and each room's images, and every level's
 * list is created inline. The constructors set string properties to empty strings, so reading a
 * new object yields empty text instead of null.
 */
using System.Collections.Generic;

public class Panorama
{
	public List<Solution> Solutions = new List<Solution>();
	public int CustomerID { get; set; }
}

public class Solution
{
	public string GUID { get; set; }
	public int DecorationStyle { get; set; }
	public string Name { get; set; }
	public string MainImageUrl { get; set; }
	public string MainSmallImageUrl { get; set; }
	public string Description { get; set; }
	public List<Room> Rooms = new List<Room>();

	public Solution()
	{
		this.GUID = string.Empty;
		this.Name = string.Empty;
		this.MainImageUrl = string.Empty;
		this.MainSmallImageUrl = string.Empty;
		this.Description = string.Empty;
	}
}

public class Room
{
	public string GUID { get; set; }
	public int RoomType { get; set; }
	public int RoomTypeDescription { get; set; }
	public string Name { get; set; }
	public List<StudioImage> Images = new List<StudioImage>();

	/// <summary>
	/// Only GUID and Name are reset here, and RoomType and RoomTypeDescription keep the int default
	/// of 0.
	/// </summary>
	public Room()
	{
		this.GUID = string.Empty;
		this.Name = string.Empty;
	}
}

public class StudioImage
{
	public string GUID { get; set; }
	public string SmallImageUrl { get; set; }
	public string ImageUrl { get; set; }

	public StudioImage()
	{
		this.GUID = string.Empty;
		this.SmallImageUrl = string.Empty;
		this.ImageUrl = string.Empty;
	}
}
