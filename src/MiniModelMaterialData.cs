/*
 * Describes a material by name, ID and change name, with two Unity textures, a colour and a
 * favourite flag. It has no behaviour.
 */
using UnityEngine;

public class MiniModelMaterialData
{
	public string materialName
	{
		get;
		set;
	}
	public Texture DiffuseTexture
	{
		get;
		set;
	}
	public Color RGBColor
	{
		get;
		set;
	}
	public int MaterialID
	{
		get;
		set;
	}
	public string materialChangeName
	{
		get;
		set;
	}
	public Texture MaterialTexture
	{
		get;
		set;
	}
	public bool IsCusFav
	{
		get;
		set;
	}
}
