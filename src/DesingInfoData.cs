/*
 * Public-field bundle of integer flags, a customer ID and a device string.
 */
using UnityEngine;

public class DesingInfoData
{
	public int CompanyRangeType;
	public int IsMobileGuide;
	public int isOpenNewTag ;
	public int isOpenDebugLog ;
	public bool IsCallApiUploadLog ;
	public int CustomerID ;
	public string CurDevice;
}
