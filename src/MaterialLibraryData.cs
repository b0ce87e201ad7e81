/*
 * One material library entry, linked to a category by CategoryID. It carries diffuse and display
 * image URLs, an RGB colour string, the diffuse width and height, a name, a favourite flag and a
 * company ID.
 */
using UnityEngine;

public class MaterialLibraryData
{
	public MaterialLibraryData ()
	{
	}

	public int ID{ get; set; }

	public int CategoryID{ get; set; }

	public string DiffuseUrl{ get; set; }

	public string DisplayImageUrl{ get; set; }

	public string RGBColor{ get; set; }

	public int DiffuseWidth{ get; set; }

	public int DiffuseHeight{ get; set; }

	public string Name{ get; set; }

	public bool IsCustomerFavorite{ get; set; }

	public int CompanyID{ get; set; }
}
