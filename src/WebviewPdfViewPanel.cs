/*
 * Declares plain data holders with no logic. WriteData groups a solution's ids, images, discount
 * and DetailsInfo line items, and DetailsInfo describes one priced product line. ExportData holds
 * company, user and client contact fields plus products grouped by a string key. TempNode keeps a
 * product's fields as strings along with a texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WriteData
{
    public WriteData()
    {
    }

    public string soulutionGUID{ get; set; }
    public string GUID{get;set;}
    public string ImageUrl{get;set;}
    public string SmallImageUrl{get;set;}

	public List<DetailsInfo> info{ get; set; }

    public string disCount{ get; set; }
}

/// <summary>
/// 具体信息
/// </summary>

public class DetailsInfo
{
	public DetailsInfo()
	{}

    public string ID{get; set;}
	public string Name{ get; set; }

	public string GuiGe{ get; set; }

    public string imageurl{get;set;}

	public int count{ get; set; }

	public string unit{ get; set; }

	public double price{get;set;}
    public double modifyPrice{ get; set; }

	public string Description {get;set;}

    public string RoomGUID{get;set;}

	public string PriceID{get;set;}

}	

public class ExportData
{
    public string companyName;
    public string userName;
    public string userPhone;
    public string clientName;
    public string clientContanctName;
    public string clientPhone;
    public string totalCount;
    public string remindCount;
    public string disCount;

    public string dis;

	public int DepositPercent;

    /// <summary>
    /// Created empty, so groups can be added without first creating the dictionary.
    /// </summary>
    public Dictionary<string, List<TempNode>> dicProducts = new Dictionary<string, List<TempNode>>();
}

public class TempNode
{
    public string ID;
    public string Name;
    public string Size;
    public Texture2D texture;
    public string Unit;
    public string Number;
    /// <summary>
    /// Price, number and count are held as strings here, unlike the numeric fields in DetailsInfo.
    /// </summary>
    public string Price;
    public string modifyPrice;
    public string Count;
    public string Description;
}
