/*
 * Holds house-layout data: a provider version, location and community names, a scan ID, two scan
 * JSON URLs and a draw-type integer.
 */
using UnityEngine;

public class DesignHouseLayoutInfoData
{
	public DesignHouseLayoutInfoData ()
	{
	}

	public int ProvideVersion{ get; set; }
	public string Location{ get; set; }
	public string CommunityName{ get; set; }

	public string ScanningJsonUrl{ get; set; }

	public string ScanningToHouseLayoutJsonUrl{ get; set; }

	public string ScanningID{ get; set; }

	public int mobileSelectDrawType{ get; set; }
}
