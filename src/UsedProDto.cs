/*
 * A product ID with a use count and a file URL list that starts empty.
 */
using System.Collections.Generic;

public class UsedProDto
{
	public string productID
	{
		get;
		set;
	}
	public int usedNum
	{
		get;
		set;
	}
	public System.Collections.Generic.List<string> fileURLs = new List<string>();
}
