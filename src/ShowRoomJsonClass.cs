/*
 * Data shapes for showroom rooms. They cover a room and style request; lists of loaded and
 * unloaded product IDs with a download URL and an image URL; and a quick-copy record keyed by old
 * and new room GUIDs. RoomGroupDto collects group products, BoDaXian entries with points, ceiling
 * and floor textures, wall textures, and YaoXian, TiJiaoXian and DingXian settings. Every list and
 * nested DTO field is created inline, so a new object can be filled without null checks, while
 * string properties start null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class OntapRoomJson
{
	public string AIRoomID
	{
		get;
		set;
	}
	/// <summary>
	/// StyleID is a string here but an int in returnUnuserdProducts, so moving it between the two
	/// needs a conversion.
	/// </summary>
	public string StyleID
	{
		get;
		set;
	}
	public string RoomType
	{
		get;
		set;
	}


}

/// <summary>
/// Product ID strings are split into NoLoad and Load lists, which start empty rather than null.
/// </summary>
public class returnUnuserdProducts
{
	public System.Collections.Generic.List<string> NoLoad=new List<string>();

	public System.Collections.Generic.List<string> Load=new List<string>();

    public string HouseGUID
    {
        get;
        set;
    }

    public string AIRoomID
    {
        get;
        set;
    }

    public int StyleID
    {
        get;
        set;
    }

    public string RoomType
    {
        get;
        set;
    }

    public string downLoadUrl
    {
        get;
        set;
    }

	public string SmallImageUrl
	{
		get;
		set;
	}
}

public class QuickCopyShowRoomDto
{
    public string OldRoomGUID
    {
        get;
        set;
    }

	public string RoomGUID
	{
		get;
		set;
	}

	/// <summary>
	/// Loaded and not-loaded products and groups are each carried as a single string, unlike the
	/// lists in returnUnuserdProducts.
	/// </summary>
	public string LoadedProduct
	{
		get;
		set;
	}

    public string NoLoadedProduct
    {
        get;
        set;
    }

    public string LoadedGroup
    {
        get;
        set;
    }

    public string NoLoadedGroup
    {
        get;
        set;
    }
}
public class RoomGroupDto
{
	public System.Collections.Generic.List<HouseGroupProduct> groupList = new List<HouseGroupProduct>();
	public System.Collections.Generic.List<RoomProductDto> groupProList = new List<RoomProductDto>();

	public System.Collections.Generic.List<RoomGroupBoDaXianDto> RoomGroupBoDaXianDtoList = new List<RoomGroupBoDaXianDto>();

	/// <summary>
	/// Both textures are built eagerly, so they stay non-null unless someone assigns null.
	/// </summary>
	public MyTextureDto CeilingTex = new MyTextureDto();
	public MyTextureDto FloorTex = new MyTextureDto();

	public System.Collections.Generic.List<RoomGroupWallDto> RoomGroupWallDtoList = new List<RoomGroupWallDto>();

	public System.Collections.Generic.List<RoomGroupYaoXianDto> RoomGroupYaoXianDtoList = new List<RoomGroupYaoXianDto>();

	public System.Collections.Generic.List<RoomGroupTiJiaoXianDto> RoomGroupTiJiaoXianDtoList = new List<RoomGroupTiJiaoXianDto>();

	public System.Collections.Generic.List<RoomGroupDingXianDto> RoomGroupDingXianDtoList = new List<RoomGroupDingXianDto>();

	public System.Collections.Generic.List<RoomGroupProductDto> RoomGroupProductDtoList = new List<RoomGroupProductDto>();
}

/// <summary>
/// One BoDaXianDto with its point list, both created at construction.
/// </summary>
public class RoomGroupBoDaXianDto
{
	public BoDaXianDto boDaXian = new BoDaXianDto();

	public System.Collections.Generic.List<RoomGroupBoDaXianPointDto> RoomGroupBoDaXianPointDtoList = new List<RoomGroupBoDaXianPointDto>();
}

public class RoomGroupBoDaXianPointDto
{
	public double x
	{
		get;
		set;
	}
	public double y
	{
		get;
		set;
	}
	public string GUID
	{
		get;
		set;
	}
}

/// <summary>
/// Same shape as RoomGroupBoDaXianPointDto: a double x, y position tagged with a GUID.
/// </summary>
public class RoomGroupProductDto
{
	public double x
	{
		get;
		set;
	}
	public double y
	{
		get;
		set;
	}
	public string GUID
	{
		get;
		set;
	}
}

public class RoomGroupWallDto
{
	public int DefaultWall
	{
		get;
		set;
	}

	public MyTextureDto wallTex = new MyTextureDto();
}

public class RoomGroupYaoXianDto
{
	public int DefaultYaoXian
	{
		get;
		set;
	}

	public YaoXianDto yaoXianDto = new YaoXianDto();
}

/// <summary>
/// Shares its shape with RoomGroupDingXianDto: an integer default code, a mesh ID string and an
/// integer height.
/// </summary>
public class RoomGroupTiJiaoXianDto
{
	public int DefaultTiJiaoXian
	{
		get;
		set;
	}
	public string WallMeshTiJiaoXianID
	{
		get;
		set;
	}
	public int WallMeshTiJiaoXianHeight
	{
		get;
		set;
	}
}

public class RoomGroupDingXianDto
{
	public int DefaultDingXian
	{
		get;
		set;
	}
	public string WallMeshDingXianID
	{
		get;
		set;
	}
	public int WallMeshDingXianHeight
	{
		get;
		set;
	}
}
