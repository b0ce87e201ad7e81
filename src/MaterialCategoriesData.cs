/*
 * One material category: its integer ID, name, image URL and company ID.
 */
using UnityEngine;

public class MaterialCategoriesData
{
	public MaterialCategoriesData ()
	{
	}


	public int ID{ get; set; }

	public string Name{ get; set; }

	public string ImageUrl{ get; set; }

	public int CompanyID{ get; set; }
}
