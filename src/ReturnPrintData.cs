/*
 * Print result for a solution: identifiers, a full and a small image URL, and a ProductList that
 * starts empty. Each PrintDataproductlist entry carries an ID and name, GuiGe, an image URL, a
 * unit, an integer count, a double price, the room GUID and name, PriceID and MaterialDescription.
 */
using UnityEngine;
using System.Collections.Generic;


public class returnPrintData
{

    public returnPrintData()
	{
	}
    public string soulutionGUID { get; set; }
    public string GUID { get; set; }

	public string ImageUrl { get; set; }
	public string SmallImageUrl { get; set; }

    public List<PrintDataproductlist> ProductList = new List<PrintDataproductlist>();
 
}


public class PrintDataproductlist
{
    public PrintDataproductlist()
	{
	}
	public string ID { get; set; }

	public string Name { get; set; }

	public string GuiGe { get; set; }

	public string imageurl { get; set; }

	public string unit { get; set; }

	public int count { get; set; }

	public double price { get; set; }

	public string RoomGUID { get; set; }

	public string RoomName { get; set; }

	public string PriceID { get; set; }

	public string MaterialDescription { get; set; }
}
