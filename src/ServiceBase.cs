using UnityEngine;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// One node of the product category tree; ParentID is nullable, so a null marks a root node, and
/// Sort is a double so a node can be placed between two others without renumbering.
/// </summary>
public class ProductCategoryABCs
{
    public ProductCategoryABCs()
	{ }
    /// <summary>
    /// 产品分类ID
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// 分类名称
    /// </summary>
    public string Value { get; set; }
    /// <summary>
    /// 父级分类名称
    /// </summary>
    public string Type { get; set; }
    /// <summary>
    /// Null means the category has no parent; any code that builds the tree must treat null as top
    /// level rather than as ID zero.
    /// </summary>
    public int? ParentID { get; set; }
    /// <summary>
    /// Fractional ordering key; compare it as a double, since casting to int would merge neighbours
    /// such as 1.5 and 1.7.
    /// </summary>
    public double Sort { get; set; }
    /// <summary>
    /// IsClassNodeRequired 当为true 时 返回的Code 类型为：classNode1,classNode2,classNode3,classNode4,classNode5...，默认是null
    /// </summary>
    public string Code { get; set; }
}
/// <summary>
/// Response wrapper; the status fields come from defaultData, and Result is the flat category list,
/// which can be null when the call fails.
/// </summary>
public class ProductCategoryABCsReposneData : defaultData
{
    public ProductCategoryABCsReposneData()
    { }
    public List<ProductCategoryABCs> Result { get; set; }
}

/// <summary>
/// 获取ABC目录分类请求数据
/// </summary>
public class ProductCategoryABCsRequestData
{
    public ProductCategoryABCsRequestData()
    { }
    /// <summary>
    /// 作用客户id
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 用途类型：商品=1 如果是null 表示ABC分类
    /// </summary>
    public int? PurposeType { get; set; }
    /// <summary>
    /// 是否取材质分类，true取材质分类
    /// </summary>
    public string IsMaterial { get; set; }
    /// <summary>
    /// 客户端系统类型
    /// </summary>
    public int ClientOSType { get; set; }
}

/// <summary>
/// Request for room types, filtered by RangeType, which takes its values from the product mark
/// range types.
/// </summary>
public class GetRoomTypesRequestData
{
    public GetRoomTypesRequestData()
    { }
    /// <summary>
    /// 作用客户id
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 产品的SolutionRangeType，枚举为ProductMarkType
    /// </summary>
    public int RangeType { get; set; }
}

/// <summary>
/// Response wrapper whose Result is an array, not a list, so the payload deserializes straight into
/// a fixed-size array.
/// </summary>
public class GetRoomTypesResponseData : defaultData
{
    public GetRoomTypesResponseData()
    { }

   public GetRoomTypesResponseDetailData[] Result { get; set; }

}

/// <summary>
/// One room type record; SolutionRangeType is documented as 0 or 1 and CanUseAI marks types offered
/// to the AI room feature.
/// </summary>
public class GetRoomTypesResponseDetailData
{
    public GetRoomTypesResponseDetailData()
    { }

   

   
    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }

    /// <summary>
    /// 公司ID
    /// </summary>
    public int CompanyID { get; set; }

    /// <summary>
    /// 区域编码
    /// </summary>
    public int Code { get; set; }

    /// <summary>
    /// 户型类型名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 户型类型适用范围 枚举为ProductMarkType（0-1）
    /// </summary>
    public int SolutionRangeType { get; set; }

    /// <summary>
    /// 是否可用于AI
    /// </summary>
    public bool CanUseAI { get; set; }

    /// <summary>
    /// 排序
    /// </summary>
    public int Sort { get; set; }

    /// <summary>
    /// 状态
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 创建人
    /// </summary>
    public string CreatedBy { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    public string CreatedOn { get; set; }

    /// <summary>
    /// 更新人
    /// </summary>
    public string UpdateBy { get; set; }

    /// <summary>
    /// 更新时间
    /// </summary>
    public string UpdateOn { get; set; }

    /// <summary>
    /// 附加字段
    /// </summary>
    public string DataContext { get; set; }


}

/// <summary>
/// 新建客户项目请求类型
/// </summary>
public class CreateCustomRequestData
{
    public CreateCustomRequestData()
    { }
    /// <summary>
    /// 登陆客户id
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 客户信息
    /// </summary>
    public ClientData ClientData { get; set; }
    /// <summary>
    /// 客户端系统类型
    /// </summary>
    public int ClientOSType { get; set; }
}
/// <summary>
/// Result carries the integer returned by the create call; zero is what an absent Result
/// deserializes to, so check the status from defaultData before using it.
/// </summary>
public class CreateCustomResponseData : defaultData
{
    public CreateCustomResponseData()
    { }
    public int Result { get; set; }
}
/// <summary>
/// 获取户型方案请求类对象
/// </summary>
public class GetHouseLayoutSolutionsRequestData
{
    public GetHouseLayoutSolutionsRequestData()
    { }
    /// <summary>
    /// 作品名称
    /// </summary>
    public string SolutionName { get; set; }
    /// <summary>
    /// 登录用户ID
    /// </summary>
    public int LoginCustomerID { get; set; }
    /// <summary>
    /// 方案创建者ID
    /// </summary>
    public int? SolutionCustomerID { get; set; }
    /// <summary>
    /// 权限类型数组
    /// </summary>
    public int[] SolutionAuthorityTypes { get; set; }
    /// <summary>
    /// 作品状态
    /// </summary>
    public int[] Status { get; set; }
    /// <summary>
    /// 排序
    /// </summary>
    public int OrderBy { get; set; }
    /// <summary>
    /// 是否倒序输入
    /// </summary>
    public bool IsOrderByDescending { get; set; }
    /// <summary>
    /// 是否只查当前登陆人收藏的方案
    /// </summary>
    public bool IsOlnyCustomerFavorite { get; set; }
    /// <summary>
    /// 是否显示项目中所有设计师的方法
    /// </summary>
    public bool IsListCustomerAllSolutions { get; set; }
    /// <summary>
    /// 页大小
    /// </summary>
    public int PageSize { get; set; }
    /// <summary>
    /// 页码
    /// </summary>
    public int PageIndex { get; set; }
    /// <summary>
    /// Nullable so an unset provider filter can be told apart from provider type zero.
    /// </summary>
    public int? ProviderType { get; set; }
}
/// <summary>
/// One page of solutions; RecordCount is the total across all pages, while Solutions holds only the
/// current page, so paging math must use RecordCount.
/// </summary>
public class GetHouseLayoutSolutionResponseData
{
    public GetHouseLayoutSolutionResponseData()
    { }
    /// <summary>
    /// 记录数
    /// </summary>
    public int RecordCount { get; set; }
    /// <summary>
    /// 作品列表
    /// </summary>
    public List<GetHouseLayoutMutiData> Solutions { get; set; }
}
/// <summary>
/// Response wrapper; Result is null when the call fails, so read the defaultData status first.
/// </summary>
public class GetHouseLayoutSolutionResponseResultData : defaultData
{
    public GetHouseLayoutSolutionResponseResultData()
    { }
    public GetHouseLayoutSolutionResponseData Result { get; set; }
}
/// <summary>
/// 户型方案列表项
/// </summary>
public class GetHouseLayoutMutiData
{
    /// <summary>
    /// One row of the solution list, also reused as SummaryItem in the detail response, so a field
    /// change here affects both payloads.
    /// </summary>
    public GetHouseLayoutMutiData()
    { }
    /// <summary>
    /// 方案ID
    /// </summary>
    public int SolutionID { get; set; }
    /// <summary>
    /// 方案GUID
    /// </summary>
    public string SolutionGUID { get; set; }
    /// <summary>
    /// 方案创建者ID
    /// </summary>
    public int SolutionCustomerID { get; set; }
    /// <summary>
    /// 公司ID
    /// </summary>
    public int CompanyID { get; set; }
    /// <summary>
    /// 公司名称
    /// </summary>
    public string CompanyName { get; set; }
    /// <summary>
    /// 方案名称
    /// </summary>
    public string SolutionName { get; set; }
    /// <summary>
    /// 创建时间
    /// </summary>
    public string CreatedOn { get; set; }
    /// <summary>
    /// 更新时间
    /// </summary>
    public string UpdatedOn { get; set; }
    /// <summary>
    /// Kept apart from CreatedOn; the two are filled independently and neither is parsed as a date
    /// here.
    /// </summary>
    public string CreatedTime { get; set; }
    /// <summary>
    /// 主图完整路径
    /// </summary>
    public string MainImageFullName { get; set; }
    /// <summary>
    /// 小图完整路径
    /// </summary>
    public string SmallImageFullName { get; set; }
    /// <summary>
    /// Kept as a string identifier, unlike the integer IDs elsewhere in this record.
    /// </summary>
    public string DefaultLightID { get; set; }
    /// <summary>
    /// 创建人
    /// </summary>
    public string CreatedBy { get; set; }
    /// <summary>
    /// Separate from SolutionCustomerID; both come from the service and are not reconciled here.
    /// </summary>
    public int UserID { get; set; }
    /// <summary>
    /// 方案类型
    /// </summary>
    public int SolutionLayoutType { get; set; }
    /// <summary>
    /// 方案类型名称
    /// </summary>
    public string SolutionLayoutTypeName { get; set; }
    /// <summary>
    /// 装修风格
    /// </summary>
    public int DecorationStyle { get; set; }
    /// <summary>
    /// 装修风格名称
    /// </summary>
    public string HouseLayoutDecorationStyleName { get; set; }
    /// <summary>
    /// The price totals are nullable, so a solution with no priced products yields null rather than
    /// zero.
    /// </summary>
    public double? Amount { get; set; }
    public double? FurnitureAmount { get; set; }
    /// <summary>
    /// The misspelled name must match the serialized field name exactly; renaming it would silently
    /// leave the value null.
    /// </summary>
    public double? CorssedFurnitureAmount { get; set; }
    public double? CrossedAmount { get; set; }
    /// <summary>
    /// 状态
    /// </summary>
    public int Status { get; set; }
    /// <summary>
    /// 状态名称
    /// </summary>
    public string StatusName { get; set; }
    /// <summary>
    /// 方案描述
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// 方案被收藏数
    /// </summary>
    public int FavoriteCount { get; set; }
    /// <summary>
    /// 当前登录用户对此方案的权利类型
    /// </summary>
    public int Authority { get; set; }
    /// <summary>
    /// 当前登录用户是否收藏
    /// </summary>
    public bool IsCustomerFavorite { get; set; }
    public string SolutionCustomerGUID { get; set; }
    /// <summary>
    /// 方案简介
    /// </summary>
    public string Introduction { get; set; }
    public bool IsHotSale { get; set; }
    public string HotSaleImageURL { get; set; }
    public int SolutionRangeType { get; set; }
    /// <summary>
    /// Nullable so a missing value can be told apart from zero.
    /// </summary>
    public int? YZ2cSharingNotes { get; set; }
    public int ProviderType { get; set; }
    public int ProviderVersion { get; set; }
    public int PackageVersion { get; set; }
    public int PackageStatus { get; set; }
    public string PackageErrorMessage { get; set; }
    /// <summary>
    /// Nullable so an unknown package size can be told apart from an empty package; an int caps the
    /// size at about 2 GB.
    /// </summary>
    public int? PackageTotalSizeByte { get; set; }
    public string CADJsonUrl { get; set; }
    /// <summary>
    /// 客户名称
    /// </summary>
    public string ClientName { get; set; }
    /// <summary>
    /// 客户手机号码
    /// </summary>
    public string ClientPhoneNumber { get; set; }
    /// <summary>
    /// ClientGUID and nullable ClientID link the solution to a customer record; both are empty for
    /// solutions with no client.
    /// </summary>
    public string ClientGUID { get; set; }
    /// <summary>
    /// Nullable because not every solution is linked to a client.
    /// </summary>
    public int? ClientID { get; set; }
}
/// <summary>
/// 获取户型详情的请求参数对象
/// </summary>
public class GetHouseLayoutSolutionDetailRequestData
{
    /// <summary>
    /// Detail request keyed by SolutionGUID, not the numeric ID, together with client OS type and
    /// device type.
    /// </summary>
    public GetHouseLayoutSolutionDetailRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 方案guid
    /// </summary>
    public string SolutionGUID { get; set; }
    /// <summary>
    /// 客户端类型
    /// </summary>
    public int ClientOSType { get; set; }
    /// <summary>
    /// 客户端设备类型
    /// </summary>
    public int DeviceType { get; set; }
}
/// <summary>
/// 获取户型详情的响应结果
/// </summary>
public class GetHouseLayoutSolutionDetailReponseResultData : defaultData
{
    /// <summary>
    /// Response wrapper for the full solution detail; Result is null when the call fails.
    /// </summary>
    public GetHouseLayoutSolutionDetailReponseResultData()
    { }
    public GetHouseLayoutSolutionDetailReponseData Result { get; set; }
}

/// <summary>
/// Full solution detail. Rooms, Products and Images are linked by room GUID, so products and images
/// are grouped by matching RoomGUID against BuildingdRooms.GUID.
/// </summary>
public class GetHouseLayoutSolutionDetailReponseData
{
    public GetHouseLayoutSolutionDetailReponseData()
    { }
    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// 客户ID
    /// </summary>
    public int CutomerID { get; set; }

    /// <summary>
    /// GUID
    /// </summary>
    public string GUID { get; set; }

    /// <summary>
    /// 方案名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 方案类型
    /// </summary>
    public int SolutionLayoutType { get; set; }
    /// <summary>
    /// 方案类型编码
    /// </summary>
    public string SolutionLayoutTypeCode { get; set; }
    /// <summary>
    /// 装修风格
    /// </summary>
    public int DecorationStyle { get; set; }
    /// <summary>
    /// 装修风格编码
    /// </summary>
    public string DecorationStyleCode { get; set; }
    /// <summary>
    /// 房间类型编码
    /// </summary>
    public int RoomStyleID { get; set; }
    /// <summary>
    /// 作者GUID
    /// </summary>
    public string SolutionUserGUID { get; set; }
    /// <summary>
    /// 默认的关注房间
    /// </summary>
    public string FocusRoomGuid { get; set; }
    /// <summary>
    /// String identifier for the default light, as in the list row.
    /// </summary>
    public string DefaultLightID { get; set; }
    /// <summary>
    /// 方案数据的完整路径
    /// </summary>
    public string JsonUrl { get; set; }
    /// <summary>
    /// 方案适用于：云设计=0，尺寸标注=1, 则获取返回为方案的SolutionRangeType= 0，CAD= 1 , 云尺寸 = 0
    /// </summary>
    public int SolutionRangeType { get; set; }
    /// <summary>
    /// 方案CAD数据的完整路径
    /// </summary>
    public string CADJsonUrl { get; set; }

    /// <summary>
    /// 是否对微信可见
    /// </summary>
    public bool IsVisibleToWeiXin { get; set; }
    /// <summary>
    /// 全景图的url
    /// </summary>
    public string KrPanoUrl { get; set; }

    /// <summary>
    /// 房间列表
    /// </summary>
    public List<BuildingdRooms> Rooms { get; set; }
    /// <summary>
    /// 产品列表
    /// </summary>
    public List<BuildingProducts> Products { get; set; }

    /// <summary>
    /// 图片列表
    /// </summary>
    public List<BuildingImages> Images { get; set; }
    /// <summary>
    /// 当前登录用户对此方案的权利类型
    /// </summary>
    public int Authority { get; set; }
    /// <summary>
    /// 方案描述
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// 方案简介
    /// </summary>
    public string Introduction { get; set; }
    /// <summary>
    /// 当前登录用户是否收藏
    /// </summary>
    public bool IsCustomerFavourite { get; set; }
    /// <summary>
    /// 方案被收藏数
    /// </summary>
    public int FavouriteCount { get; set; }
    /// <summary>
    /// 方案统计数据
    /// </summary>
    public GetHouseLayoutMutiData SummaryItem { get; set; }
    /// <summary>
    /// 方案的产生方，枚举编号见后
    /// </summary>
    public int ProviderType { get; set; }

    /// <summary>
    /// 方案的产生方Provider只是一个标记，视产生方的要求而定，可能会是版本号等，枚举编号见后
    /// </summary>
    public int ProviderVersion { get; set; }
    /// <summary>
    /// Address block for the solution; it may be absent, so callers must allow null.
    /// </summary>
    public BuildingAddress SolutionArea { get; set; }
}
/// <summary>
/// One room of a solution; the misspelled name is the type name used in the detail response list.
/// </summary>
public class BuildingdRooms
{
    public BuildingdRooms()
    { }
    /// <summary>
    /// 房间GUID
    /// </summary>
    public string GUID
    {
        // Matched against RoomGUID in BuildingProducts and BuildingImages.
        get;
        set;
    }
    /// <summary>
    /// 房间中文命
    /// </summary>
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// 房间类别
    /// </summary>
    public int RoomType
    {
        get;
        set;
    }
    /// <summary>
    /// 当前房间JSON数据文件完整URL
    /// </summary>
    public string RoomJson
    {
        get;
        set;
    }
    /// <summary>
    /// 房间类型代号(卧室  bedroom,  客厅　livingRoom)
    /// </summary>
    public string RomeTypeCode { get; set; }

    /// <summary>
    /// ProductGroups is a property, but TextureColorReplacementResults is a public field;
    /// Newtonsoft.Json serializes public fields as well, so both reach the payload.
    /// </summary>
    public List<BuildingProductGroups> ProductGroups { get; set; }
    /// <summary>
    /// Texture and color replacements applied to this room; can be null when the room has none.
    /// </summary>
    public List<BuildingTextureColorReplacementResults> TextureColorReplacementResults;
}
/// <summary>
/// Product group stored as file keys, not URLs; GruopImageFileKey keeps its misspelling because it
/// is the serialized name.
/// </summary>
public class BuildingProductGroups
{
    /// <summary>
    /// Plain public fields, serialized by Newtonsoft.Json the same way as properties.
    /// </summary>
    public string GUID;
    public string GroupJsonFileKey;
    public string GruopImageFileKey;

    
}
/// <summary>
/// One texture replacement; TargetGUIDs packs several target GUIDs into one comma-separated string,
/// e.g. "a,b" names two targets, so split it on commas before use.
/// </summary>
public class BuildingTextureColorReplacementResults
{
    /// <summary>
    /// 换图ID
    /// </summary>
    public int ID;
    /// <summary>
    /// 换图GUID
    /// </summary>
    public string GUID;
    /// <summary>
    /// 换图相关的贴图id
    /// </summary>
    public int TextureID;
    /// <summary>
    /// 需要换图的目标GUID，用逗号分开
    /// </summary>
    public string TargetGUIDs;
    /// <summary>
    /// 云端图片的URL
    /// </summary>
    public string ImageURL;
    /// <summary>
    /// 本地图片的路径
    /// </summary>
    public string ImageLocalPath;
    /// <summary>
    /// 图片反正路径字节数
    /// </summary>
    public long ImageFileSizeByte;
}

/// <summary>
/// One image of a solution; RoomGUID ties it to a room, and IsMainImage marks the cover image.
/// </summary>
public class BuildingImages
{
    public BuildingImages()
    { }
    /// <summary>
    /// 图片guid
    /// </summary>
    public string GUID { get; set; }
    /// <summary>
    /// 房间guid，所属的房间
    /// </summary>
    public string RoomGUID { get; set; }
    /// <summary>
    /// 类型
    /// </summary>
    public int Type { get; set; }
    /// <summary>
    /// 是否首图
    /// </summary>
    public bool IsMainImage { get; set; }
    /// <summary>
    /// 图片url
    /// </summary>
    public string ImageURL { get; set; }
    /// <summary>
    /// 小图片的url
    /// </summary>
    public string SmallImageURL { get; set; }
    /// <summary>
    /// 渲染id
    /// </summary>
    public int? CloudRenderID { get; set; }
}
/// <summary>
/// One product placed in a solution; it carries the product's own ID and count plus the full
/// product data in Product.
/// </summary>
public class BuildingProducts
{
    /// <summary>
    /// Count is the quantity of this product in its room, and PriceID is nullable so a product with
    /// no price entry keeps null.
    /// </summary>
    public BuildingProducts()
    { }
    /// <summary>
    /// GUID
    /// </summary>
    public string GUID
    {
        get;set;
    }
    /// <summary>
    /// 产品所属的房间GUID
    /// </summary>
    public string RoomGUID
    {
        get;
        set;
    }
    /// <summary>
    /// 价格ID
    /// </summary>
    public int? PriceID
    {
        get;
        set;
    }
    /// <summary>
    /// 产品ID
    /// </summary>
    public int ProductID
    {
        get;
        set;
    }
    /// <summary>
    /// 产品数量
    /// </summary>
    public int Count
    {
        get;
        set;
    }
    /// <summary>
    /// 产品详细数据
    /// </summary>
    public ServiceResponseProductData Product { get; set; }
}
/// <summary>
/// Address of the solution; HouseType is nullable, so an unset house type stays null instead of
/// zero.
/// </summary>
public class BuildingAddress
{
    public BuildingAddress()
    { }
    /// <summary>
    /// 户型现代主键
    /// </summary>
    public string SolutionGUID
    {
        get;
        set;
    }
    /// <summary>
    /// 省
    /// </summary>
    public string Province
    {
        get;
        set;
    }
    /// <summary>
    /// 市
    /// </summary>
    public string City
    {
        get; set;
    }
    /// <summary>
    /// ……街道|区域
    /// </summary>
    public string County {
        get;
        set;
    }
    /// <summary>
    /// 户型类型
    /// </summary>
    public int? HouseType {
        get;
        set;
    }
    /// <summary>
    /// 小区名称
    /// </summary>
    public string CommunityName
    { get; set; }
}
/// <summary>
/// Delete request keyed by solution GUID; the response echoes the removed GUID in DeleteGUID.
/// </summary>
public class DeleteHouseLayoutSolutionRequestData
{
    public DeleteHouseLayoutSolutionRequestData()
    { }
    /// <summary>
    /// 请求客户ID
    /// </summary>
    public int CustomerID { get;set; }
    /// <summary>
    /// 删除项目的GUID
    /// </summary>
    public string GUID { get; set; }
    /// <summary>
    /// 客户的端类型
    /// </summary>
    public int ClientOSType { get; set; }
}
/// <summary>
/// Response wrapper; Result.DeleteGUID is the GUID of the solution that was removed.
/// </summary>
public class DeleteHouseLayoutSolutionReponseResultData : defaultData
{
    public DeleteHouseLayoutSolutionReponseResultData()
    { }
    public DeleteHouseLayoutSolutionRepnseData Result { get; set; }
}
public class DeleteHouseLayoutSolutionRepnseData
{
    public DeleteHouseLayoutSolutionRepnseData()
    {}
    /// <summary>
    /// 删除的那个项目的GUID
    /// </summary>
    public string DeleteGUID { get; set; }
}
/// <summary>
/// Paged request for render images, filtered by designer UserID and ClientID.
/// </summary>
public class GetRenderImageRequestData
{
    public GetRenderImageRequestData()
    { }
    /// <summary>
    /// 登录设计师编号
    /// </summary>
    public int UserID { get; set; }
    /// <summary>
    /// 客户所属编号
    /// </summary>
    public int ClientID { get; set; }
    /// <summary>
    /// 页号
    /// </summary>
    public int PageIndex { get; set; }
    /// <summary>
    /// 每页记录数
    /// </summary>
    public int PageSize { get; set; }
}
/// <summary>
/// Response wrapper for one page of render images.
/// </summary>
public class GetRenderImageResponseResultData : defaultData
{
    public GetRenderImageResponseResultData()
    {}
    public GetRenderResponseData Result { get; set; }
}
/// <summary>
/// RecordCount is the total over all pages; Images holds only the current page.
/// </summary>
public class GetRenderResponseData
{
    public GetRenderResponseData()
    { }
    /// <summary>
    /// 记录条数
    /// </summary>
    public int RecordCount { get; set; }
    /// <summary>
    /// 图片列表
    /// </summary>
    public List<RenderImageData> Images { get; set; }
}
/// <summary>
/// One rendered image; CloudRenderID links it to the render task, and Panourl holds the panorama
/// address.
/// </summary>
public class RenderImageData
{
    public RenderImageData()
    { }
    public string ImageUrl { get; set; }
    public string SmallImageUrl { get; set; }
    public int ImageType { get; set; }
    public string CreateDate { get; set; }
    public string ImageGUID { get; set; }
    public string ClientGUID { get; set; }
    public int ClientID { get; set; }
    public int CloudRenderID { get; set; }
    public string Panourl { get; set; }
}

/// <summary>
/// Upload of an edited image; ImageStream and SmallImageStream are strings, so image bytes travel
/// encoded as text in the JSON body.
/// </summary>
public class UpdateImageWithFilterRequestData
{
    public UpdateImageWithFilterRequestData()
    { }
    public string SolutionGUID;
    public string ImageGUID;
    public string ImageStream;
    public string SmallImageStream;
}

/// <summary>
/// Response wrapper returning the new image URLs after the filtered upload.
/// </summary>
public class UpdateImageWithFilterResponseData : defaultData
{
    public UpdateImageWithFilterResponseData()
    { }
    public UpdateImageWithFilterData Result { get; set; }
}

/// <summary>
/// URLs of the replaced image; ImageGUID identifies which image was updated.
/// </summary>
public class UpdateImageWithFilterData
{
    public UpdateImageWithFilterData()
    { }
    public string ImageGUID;
    public string ImageURL;
    public string SmallImageURL;

}
/// <summary>
/// 获取客户的基础数据请求
/// </summary>
public class GetCustomerInfoRequestData
{
    /// <summary>
    /// Profile request keyed by customer ID, with DeviceType naming the calling device.
    /// </summary>
    public GetCustomerInfoRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 客户端类型
    /// </summary>
    public int DeviceType { get; set; }
}
/// <summary>
/// 获取客户的基础数据响应
/// </summary>
public class GetCustomerInfoReponseData : defaultData
{
    /// <summary>
    /// Result is a list even though a single customer is requested; callers pick the entry they
    /// need.
    /// </summary>
    public GetCustomerInfoReponseData()
    { }
    public List<GetCustomerInfoData> Result { get; set; }
}
/// <summary>
/// Customer profile. Most text fields are optional and may be null, and Birth is free text that may
/// be empty or not a valid date.
/// </summary>
public class GetCustomerInfoData
{
    public GetCustomerInfoData()
    { }

    /// <summary>
    /// 客户id
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// Firstname
    /// </summary>
    public string Firstname { get; set; }
    /// <summary>
    /// Surname
    /// </summary>
    public string Surname { get; set; }
    /// <summary>
    /// Username
    /// </summary>
    public string Username { get; set; }
    /// <summary>
    /// 手机
    /// </summary>
    public string MobilePhoneNumber { get; set; }
    /// <summary>
    /// 邮箱
    /// </summary>
    public string EmailAddress { get; set; }
    /// <summary>
    /// 是否验证了
    /// </summary>
    public bool IsVerified { get; set; }
    /// <summary>
    /// 性别0男，1女
    /// </summary>
    public int Gender { get; set; }
    /// <summary>
    /// 出身年月日，依然是2012-3-22这样的格式（注意空值以及日期为非法的年月日的情况）
    /// </summary>
    public string Birth { get; set; }
    /// <summary>
    /// 是否允许邮件新闻
    /// </summary>
    public bool AllowNewsEmail { get; set; }
    /// <summary>
    /// 是否允许 SMS提醒
    /// </summary>
    public bool AllowSMSOffer { get; set; }
    /// <summary>
    /// Email是否验证
    /// </summary>
    public bool IsEmailAddressVerified { get; set; }
    /// <summary>
    /// 手机是否验证
    /// </summary>
    public bool IsMobilePhoneVerified { get; set; }
    /// <summary>
    /// 客户类型
    /// </summary>
    public int Type { get; set; }
    /// <summary>
    /// 头像，版本2.2开始采用原图gif png(必填)  jpg(必填) bmp ，同时CustomerHeadImages多张图片的功能，一个上传一张投稿头像图片成功返回的是一张头像小图的完整连接准备用于客户端上传的是原始图片的数据流，最小为64*64，如果不足64*64，不让上传，大于512*512，让上传但客户端要强制缩小到能保持长宽比的512*512（可以用拉缩的空移将多余一边的像素去掉）
    /// </summary>
    public string ImageUrl { get; set; }
    /// <summary>
    /// 毕业学校(选填)	
    /// </summary>
    public string GraduateSchool { get; set; }
    /// <summary>
    /// 学历  (选填)
    /// </summary>
    public string AcademicDegree { get; set; }
    /// <summary>
    /// 工作单位  (选填)
    /// </summary>
    public string WorkUnit { get; set; }
    /// <summary>
    /// 职位      （选填）
    /// </summary>
    public string WorkPosition { get; set; }
    /// <summary>
    /// 资质   (最大支持－500)  (选填)
    /// </summary>
    public string Qualifications { get; set; }
    /// <summary>
    /// 擅长项目	（选填）
    /// </summary>
    public string GoodAtProject { get; set; }
    /// <summary>
    /// E资历简介     (选填)
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// 擅长风格（选填）
    /// </summary>
    public string DesignExpertise { get; set; }
    /// <summary>
    /// 装修价格，这里没有申明枚举，但商户客户端可以自行定义  用户进行装修时大致的价格范围: 1=8万以下，2=8~15万，3=15~25万，4=25~45万，5=45万以上)   (选填)
    /// </summary>
    public string DecorationPrices { get; set; }
    /// <summary>
    /// 省  （选填）
    /// </summary>
    public string Provience { get; set; }
    /// <summary>
    /// 省 对应的ID  即系统省表中的自增编号 (选填)
    /// </summary>
    public int? ProvienceID { get; set; }
    /// <summary>
    /// 城市（选填）
    /// </summary>
    public string City { get; set; }
    /// <summary>
    /// 省 对应的城市 即系统 城市表中的自增编号 (选填)
    /// </summary>
    public int? CityID { get; set; }
    /// <summary>
    /// 地区  （选填）
    /// </summary>
    public string Area { get; set; }
    /// <summary>
    /// 省 对应的区域 即系统 区域表中的自增编号 (选填)
    /// </summary>
    public int? AreaID { get; set; }
    /// <summary>
    /// 镇   （选填）
    /// </summary>
    public string Town { get; set; }
    /// <summary>
    /// 省 对应的镇 即系统镇表中的自增编号 (选填)
    /// </summary>
    public int? TownID { get; set; }
    /// <summary>
    /// 客户 详细地址    （选填）
    /// </summary>
    public string AddressDetail { get; set; }
    /// <summary>
    /// 昵称       （选填）
    /// </summary>
    public string NickName { get; set; }
    /// <summary>
    /// QQ   （选填）
    /// </summary>
    public string QQ { get; set; }
    /// <summary>
    /// 平台账户类型      （选填）
    /// </summary>
    public string PlatformType { get; set; }
    /// <summary>
    /// 微信号       （选填）
    /// </summary>
    public string weixin { get; set; }
    /// <summary>
    /// 商户标语  （选填）
    /// </summary>
    public string Sign { get; set; }
    /// <summary>
    /// 设计师参加的 公司ID  可以为空 （选填）
    /// </summary>
    public int? CompanyID { get; set; }
    /// <summary>
    /// 公司 名称 （选填）
    /// </summary>
    public string CompanyName { get; set; }
    /// <summary>
    /// 公司类型	1=个人设计师 2=公司商户	（必填）
    /// </summary>
    public int CompanyType { get; set; }
    /// <summary>
    /// 公司 logo完整 URL	（选填）
    /// </summary>
    public string PersonalCompanyLogoUrl { get; set; }
    /// <summary>
    /// 个人公司名称,返回的数值同CompanyName 一样 （选填）
    /// </summary>
    public string PersonalCompanyName { get; set; }
    /// <summary>
    /// String code received with the profile; never parsed here.
    /// </summary>
    public string YZAppInvitationCode { get; set; }
    /// <summary>
    /// License 卡的卡号,CompanyType==2 者一定为null  （选填）
    /// </summary>
    public string LicenseCode { get; set; }
    /// <summary>
    /// 终端会员过期日期,由客户端转换为本地时间 格式：yyyy-MM-dd HH:mm  （选填）
    /// </summary>
    public string MemberShipExpiredOn { get; set; }
    /// <summary>
    /// Kept as a string like the other dates; not parsed here.
    /// </summary>
    public string LatestBuyingMemberLicenseTime { get; set; }
    /// <summary>
    /// 是否允许发布小材质产品
    /// </summary>
    public bool IsAllowPublishMiniMaterial { get; set; }
    /// <summary>
    /// 是否会员已过期
    /// </summary>
    public bool IsMemberShipExpired { get; set; }
    /// <summary>
    /// 公司类型2:平台直营公司
    /// </summary>
    public int CompanyType2 { get; set; }
    /// <summary>
    /// 公司范围类型
    /// </summary>
    /// <remarks>1=公司是代理商，全平台都可以下载公司的素材；0=公司全平台可见，什么值都可以没有影响</remarks>
    public int CompanyRangeType { get; set; }
    /// <summary>
    /// 经销商
    /// </summary>
    public string DistributorCompanyName { get; set; }
    /// <summary>
    /// Partner code and the separate membership-expired flag are independent of
    /// MemberShipExpiredOn; read each on its own.
    /// </summary>
    public string PartnerCode { get; set; }
    /// <summary>
    /// Separate expiry flag from IsMemberShipExpired; the two can differ.
    /// </summary>
    public bool IsYZAppMemberShipExpired { get; set; }
    /// <summary>
    /// 易装通会员过期时间
    /// </summary>
    public string YZAppMemberShipExpiredOn { get; set; }
    /// <summary>
    /// 客户支持的范围类型数组
    /// </summary>
    public int[] CustomerSupportRangeTypes { get; set; }
}

/// <summary>
/// Rebind request: the old license code plus the full login parameters of the device that is
/// rebinding.
/// </summary>
public class ResetAndAgainBindLicenseRequestData
{
    public ResetAndAgainBindLicenseRequestData()
    { }
    /// <summary>
    /// 老的license码
    /// </summary>
    public string OldLicense { get; set; }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 登陆参数对象
    /// </summary>
    public LoginParameterData LoginParameter { get; set; }
}

/// <summary>
/// Device login parameters; LoginType is documented to be always 1, and DeviceType should be 1 or 2
/// for phone or iPad.
/// </summary>
public class LoginParameterData
{
    public LoginParameterData()
    {}
    /// <summary>
    /// 登录方式：1原始方式；编号以系统为准--->只需要填写1
    /// </summary>
    public int LoginType { get; set; }
    /// <summary>
    /// 应用场合枚举：0生产环境；1测试环境；2云设计等
    /// </summary>
    public int AppID { get; set; }
    /// <summary>
    /// 设备类型:0=PC设备；1=手机客户端设备；2=iPad设备': 'pc或手机或iPad设备登陆--->  参数输入：1或2
    /// </summary>
    public int DeviceType { get; set; }
    /// <summary>
    /// 设备唯一标识
    /// </summary>
    public string DeviceID { get; set; }
    /// <summary>
    /// 设备类型:0='Android'; 1='Ios';2='Windows8',Windows9...
    /// </summary>
    public int OSType { get; set; }
    /// <summary>
    /// 登陆用的License号
    /// </summary>
    public string LicenseCode { get; set; }
    /// <summary>
    /// 当前APP的版本号
    /// </summary>
    public string Version { get; set; }
    /// <summary>
    /// 当前的小版本号，由后台用于避免APP版本查询时的迷惑
    /// </summary>
    public int InternalVersion { get; set; }
    /// <summary>
    /// 是否是切换License登录模式
    /// </summary>
    public bool SwitchLicenseMode { get; set; }
}

/// <summary>
/// Empty response; success or failure is carried only by the defaultData fields.
/// </summary>
public class ResetAndAgainBindLicenseReponseData : defaultData
{
    public ResetAndAgainBindLicenseReponseData()
    { }
    
}

/// <summary>
/// 更新客户基础数据请求
/// </summary>
public class UpdateCustomerInfoRequestData
{
    /// <summary>
    /// Every field except CustomerID is optional; the logo and head image are passed as keys
    /// returned by the upload call, not as URLs.
    /// </summary>
    public UpdateCustomerInfoRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 客户昵称 （选填）
    /// </summary>
    public string Nickname { get; set; }
    /// <summary>
    /// 客户公司名称（选填）
    /// </summary>
    public string PersonalCompanyName { get; set; }
    /// <summary>
    /// 公司logo,读取上传API返回的路径信息即可（选填）
    /// </summary>
    public string PersonalCompanyLogoKey { get; set; }
    /// <summary>
    /// 客户头像，读取上传API返回的路径信息即可 （选填）
    /// </summary>
    public string PersonalHeadImageKey { get; set; }
}
/// <summary>
/// 更新客户基础数据响应
/// </summary>
public class UpdateCustomerInfoReponseResultData : defaultData
{
    /// <summary>
    /// Empty response; success is read from the defaultData fields.
    /// </summary>
    public UpdateCustomerInfoReponseResultData()
    { }   
}

/// <summary>
/// 获取渲染币请求（针对移动端）
/// </summary>
public class GetRenderCoinRequestData
{
    /// <summary>
    /// Render coin balance request for a customer.
    /// </summary>
    public GetRenderCoinRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 客户端的设备类型
    /// </summary>
    public int ClientOSType { get; set; }
}
/// <summary>
/// 获取渲染币响应（针对移动端）
/// </summary>
public class GetRenderCoinReponseData : defaultData
{
    /// <summary>
    /// Result holds the coin balance as a double, so balances can be fractional.
    /// </summary>
    public GetRenderCoinReponseData()
    { }
    /// <summary>
    /// 渲染币
    /// </summary>
    public double Result { get; set; }
}
/// <summary>
/// Paged request for render configuration.
/// </summary>
public class GetRenderConfigRequestData
{
    public GetRenderConfigRequestData()
    { }
    /// <summary>
    /// 客户编号
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// Client OS type is sent alongside the device type.
    /// </summary>
    public int ClientOSType { get; set; }
    /// <summary>
    /// 设备类型
    /// </summary>
    public int DeviceType { get; set; }
    /// <summary>
    /// 页码
    /// </summary>
    public int PageIndex { get; set; }
    /// <summary>
    /// 每页大小
    /// </summary>
    public int PageSize { get; set; }
}
/// <summary>
/// Render configuration with classes nested inside the response type, so outside code names them
/// through GetRenderConfigReponseData.
/// </summary>
public class GetRenderConfigReponseData:defaultData
{
    public GetRenderConfigReponseData()
    { }
    /// <summary>
    /// Null when the call fails.
    /// </summary>
    public RenderConfigReponseData Result { get; set; }
    /// <summary>
    /// Lists the image aspect ratios and the outside views offered for rendering.
    /// </summary>
    public class RenderConfigReponseData 
    {
        public RenderConfigReponseData()
        { }
         /// <summary>
         /// Each aspect ratio carries its own list of resolutions.
         /// </summary>
         public List<RenderImageScale> ImageScale { get; set; }
          /// <summary>
          /// Outside views a render can use.
          /// </summary>
          public List<RenderOutsideImage> OutsideImage { get; set; }
    }
    /// <summary>
    /// One aspect ratio; Type takes the predefined image scale config values.
    /// </summary>
    public class RenderImageScale
    {
        public RenderImageScale()
        { }
        /// <summary>
        /// 图片比例显示名称
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// 比例类型，预定义类型RenderConfigType.ImageScale
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 记录ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 分辨率集合
        /// </summary>
        public List<RenderImageResolution> Resolution { get; set; }
        /// <summary>
        /// One resolution option; Coin is the render coin cost of this resolution, a double so
        /// costs can be fractional.
        /// </summary>
        public class RenderImageResolution
        {
            public RenderImageResolution()
            { }
            /// <summary>
            /// 记录ID
            /// </summary>
            public int ID { get; set; }
            /// <summary>
            /// 显示名称
            /// </summary>
            public string DisplayName { get; set; }
            /// <summary>
            /// 宽
            /// </summary>
            public int Width { get; set; }
            /// <summary>
            /// 高
            /// </summary>
            public int Height { get; set; }
            /// <summary>
            /// 渲染币
            /// </summary>
            public double Coin { get; set; }
            /// <summary>
            /// 渲染图片类型
            /// </summary>
            public int ImageType { get; set; }
        }

    }
    /// <summary>
    /// Outside view; DefaultBrightness is the initial brightness value given by the service.
    /// </summary>
    public class RenderOutsideImage 
    {
        public RenderOutsideImage()
        { }
        public string DisplayName { get; set; }
        public int ID { get; set; }
        public string ButtonImageURL { get; set; }
        public double DefaultBrightness { get; set; }
    }

}
/// <summary>
/// Asks which resolutions each listed render ID may be re-rendered at.
/// </summary>
public class GetValidResolutionForRenderIDRequestData
{
    public GetValidResolutionForRenderIDRequestData()
    { }

    public int CustomerID { get; set; }
    public int ClientOSType { get; set; }
    public int DeviceType { get; set; }
    /// <summary>
    /// An empty or null list asks about no renders.
    /// </summary>
    public List<int> RenderIDs { get; set; }

}
/// <summary>
/// One entry per render ID queried.
/// </summary>
public class GetValidResolutionForRenderIDReponseData:defaultData
{
    public GetValidResolutionForRenderIDReponseData()
    { }
     public  List<GetValidResolutionForRenderID> Result { get; set; }
}
/// <summary>
/// ID is the render ID; ResolutionValid lists the resolution IDs accepted for re-rendering it.
/// </summary>
public class GetValidResolutionForRenderID
{
    public GetValidResolutionForRenderID()
    { }
    public int ID { get; set; }
    public List<int> ResolutionValid { get; set; }
}
/// <summary>
/// 使用新的配置对渲染数据重新渲染请求
/// </summary>
public class RenderWithNewResolutionlRequestData
{
    /// <summary>
    /// Re-render request; ExportImageResolutionID must be one of the IDs returned in
    /// ResolutionValid for this RenderID.
    /// </summary>
    public RenderWithNewResolutionlRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 客户端类型
    /// </summary>
    public int ClientOSType { get; set; }
    /// <summary>
    /// 客户端设备类型
    /// </summary>
    public int DeviceType { get; set; }
    /// <summary>
    /// 渲染图片的ID
    /// </summary>
    public int RenderID { get; set; }
    /// <summary>
    /// 新配置的渲染图片分辨率，参考GetValidResolutionForRenderID 接口的返回
    /// </summary>
    public int ExportImageResolutionID { get; set; }
}
/// <summary>
/// 使用新的配置对渲染数据重新渲染响应
/// </summary>
public class RenderWithNewResolutionReponseData:defaultData
{
    /// <summary>
    /// Response carrying the ID of the new render task.
    /// </summary>
    public RenderWithNewResolutionReponseData()
    { }
    public RenderWithNewResolution Result { get; set; }

    /// <summary>
    /// Nested so it is named through RenderWithNewResolutionReponseData.
    /// </summary>
    public class RenderWithNewResolution 
    {
        public RenderWithNewResolution()
        { }
        /// <summary>
        /// ID of the new render task that was started.
        /// </summary>
        public int RenderTaskID { get; set; }
    }
}
/// <summary>
/// Paged coin history; IsNeedSummaryAmounts and ChangeTypeFlag are nullable, so leaving them null
/// leaves them out rather than sending 0.
/// </summary>
public class GetCustomerCoinHistoryRequestData
{
    public GetCustomerCoinHistoryRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 页索引
    /// </summary>
    public int PageIndex { get; set; }
    /// <summary>
    /// 页大小
    /// </summary>
    public int PageSize { get; set; }
    /// <summary>
    /// 是否需要总金额统计，0 不需要 ，1 需要：只有在查询第一页数据时才需要该字段，0 代表不需要，该字段不传时默认为不需要
    /// </summary>
    public int? IsNeedSummaryAmounts { get; set; }
    /// <summary>
    /// 交易类型标志：只有在查询概要信息时才需要该字段。从哪些方向进行统计,0= 根据平台返回的统计数据进行统计,  1= 根据充值，申请计费成功，申请计费失败，大型渲染申请成功，大型渲染申请失败，计费审批，赠送审批来统计。，默认为0
    /// </summary>
    public int? ChangeTypeFlag { get; set; }
    /// <summary>
    /// 客户端系统类型
    /// </summary>
    public int  ClientOSType { get; set; }
}
/// <summary>
/// Response wrapper for coin history.
/// </summary>
public class GetCoinCostHistoryReponseResultData : defaultData
{
    public GetCoinCostHistoryReponseResultData()
    { }
    /// <summary>
    /// Null when the call fails.
    /// </summary>
    public CoinCostHistoryReponseData Result { get; set; }

}
/// <summary>
/// SummaryAmounts is filled only when it was asked for on the first page, so callers must allow
/// null.
/// </summary>
public class CoinCostHistoryReponseData
{
    public CoinCostHistoryReponseData()
    { }
    /// <summary>
    /// One page of history entries.
    /// </summary>
    public CoinRecordItems ChangeItems { get; set; }
    public CoinSumamary SummaryAmounts { get; set; }
}
/// <summary>
/// RecordCount is the total over all pages; Items holds only the current page.
/// </summary>
public class CoinRecordItems
{
    public CoinRecordItems()
    { }
    /// <summary>
    /// 记录数
    /// </summary>
    public int RecordCount { get; set; }
    /// <summary>
    /// History entries for the requested page.
    /// </summary>
    public List<CoinRecordData> Items { get; set; }
}
/// <summary>
/// One balance change; AfterBalance is expected to equal BeforeBalance plus ChangeAmount, e.g. 10
/// plus -2.5 gives 7.5.
/// </summary>
public class CoinRecordData
{
    public CoinRecordData()
    { }
    /// <summary>
    /// 操作时间
    /// </summary>
    public string CreatedOn { get; set; }
    /// <summary>
    /// 变动类型
    /// </summary>
    public int ChangeType { get; set; }
    /// <summary>
    /// 描述
    /// </summary>
    public string Note { get; set; }
    /// <summary>
    /// 关联ID
    /// </summary>
    public string Reference { get; set; }
    /// <summary>
    /// 交易前余额
    /// </summary>
    public double BeforeBalance { get; set; }
    /// <summary>
    /// 交易金额
    /// </summary>
    public double ChangeAmount { get; set; }
    /// <summary>
    /// 交易后余额
    /// </summary>
    public double AfterBalance { get; set; }
}
/// <summary>
/// Totals for the summary view; TotalMakingAmount is kept apart from TotalBuyAmount.
/// </summary>
public class CoinSumamary
{
    public CoinSumamary()
    { }
    /// <summary>
    /// 当前余额
    /// </summary>
    public double CurrentBalance { get; set; }
    /// <summary>
    /// 累计渲染币收入
    /// </summary>
    public double TotalBuyAmount { get; set; }
    /// <summary>
    /// 累计渲染币支出
    /// </summary>
    public double TotalUsedAmount { get; set; }
    /// <summary>
    /// 累计获取渲染币
    /// </summary>
    public double TotalMakingAmount { get; set; }
}
/// <summary>
/// 获取提醒请求参数
/// </summary>
public class GetReminderRequestData
{
    /// <summary>
    /// IsOnlyPopup is a nullable bool, so the "all reminders" case its comment describes is sent
    /// as null.
    /// </summary>
    public GetReminderRequestData()
    { }
    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// null: 全部提醒；true: 只是需要弹屏的提醒；false: 只是必读提醒 （全部返回时以IsPopup逆序排序，同为弹屏或必读的按OnLineDate由近到远排序）；
    /// </summary>
    public bool? IsOnlyPopup { get; set; }
    /// <summary>
    /// 是否需要返回已经过期被归档的提醒ID （）
    /// </summary>
    public bool IsAllArchivedIDsRequired { get; set; }
    /// <summary>
    /// 页大小
    /// </summary>
    public int PageSize { get; set; }
    /// <summary>
    /// 页码
    /// </summary>
    public int PageIndex { get; set; }
    /// <summary>
    /// 设备类型
    /// </summary>
    public int DeviceType { get; set; }
}
/// <summary>
/// 获取提醒响应结果类
/// </summary>
public class GetReminderReponseResultData : defaultData
{
    /// <summary>
    /// Response wrapper for reminders.
    /// </summary>
    public GetReminderReponseResultData()
    { }
    /// <summary>
    /// Null when the call fails.
    /// </summary>
    public GetReminderReponseData Result { get; set; }
}
/// <summary>
/// ArchivedIDs lists expired reminders only when asked for, so it can be null.
/// </summary>
public class GetReminderReponseData
{
    public GetReminderReponseData()
    { }
    /// <summary>
    /// 记录总数
    /// </summary>
    public int RecordCount { get; set; }
    /// <summary>
    /// 提示信息列表
    /// </summary>
    public List<RemindersData> Reminders { get; set; }
    /// <summary>
    /// 已经过后归档的提醒ID列表
    /// </summary>
    public List<int> ArchivedIDs { get; set; }
}
/// <summary>
/// One reminder; the dates are strings and the popup window applies only when IsPopup is true.
/// </summary>
public class RemindersData
{
    public RemindersData()
    { }
    /// <summary>
    /// 记录编号
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// 提醒标题
    /// </summary>
    public string Title { get; set; }
    /// <summary>
    /// 正式发布时间
    /// </summary>
    public string OnLineDate { get; set; }
    /// <summary>
    /// 发布时是否需客户端弹框
    /// </summary>
    public bool IsPopup { get; set; }
    /// <summary>
    /// 弹框开始时间
    /// </summary>
    public string PopupStartDate { get; set; }
    /// <summary>
    /// 弹框结束时间
    /// </summary>
    public string PopupEndDate { get; set; }
    /// <summary>
    /// 访问详情页路径
    /// </summary>
    public string Url { get; set; }
    /// <summary>
    /// 当前客户是否已读取
    /// </summary>
    public bool HasRead { get; set; }
}
/// <summary>
/// 获取AI套餐请求
/// </summary>
public class GetAIRoomsRequestData
{
    /// <summary>
    /// Paged request for AI room sets; StyleID is nullable so an unset style can be sent as null.
    /// </summary>
    public GetAIRoomsRequestData()
    { }
    /// <summary>
    /// 登录设计师编号
    /// </summary>
    public int CutomerID { get; set; }
    /// <summary>
    /// 套餐风格编号
    /// </summary>
    public int? StyleID { get; set; }
    /// <summary>
    /// 套餐类型
    /// </summary>
    public int RoomType { get; set; }
    /// <summary>
    /// 页大小
    /// </summary>
    public int PageSize { get; set; }
    /// <summary>
    /// 页码
    /// </summary>
    public int PageIndex { get; set; }
}
/// <summary>
/// 获取AI套餐响应
/// </summary>
public class GetAIRoomsReponseResultData : defaultData
{
    /// <summary>
    /// Response wrapper for AI room sets.
    /// </summary>
    public GetAIRoomsReponseResultData()
    { }
    /// <summary>
    /// Null when the call fails.
    /// </summary>
    public AIRoomsReponseData Result { get; set; }

}
/// <summary>
/// RecordCount is the total over all pages; Rooms holds only the current page.
/// </summary>
public class AIRoomsReponseData
{
    public AIRoomsReponseData()
    { }
    /// <summary>
    /// 记录总个数
    /// </summary>
    public int RecordCount { get; set; }
    /// <summary>
    /// 套餐列表
    /// </summary>
    public List<AIRoomsData> Rooms { get; set; }
}
/// <summary>
/// One AI room set; ProductIDs are strings here, unlike the int ProductID used elsewhere, so
/// convert before comparing.
/// </summary>
public class AIRoomsData
{
    public AIRoomsData()
    { }
    /// <summary>
    /// 风格ID
    /// </summary>
    public int StyleID { get; set; }
    /// <summary>
    /// 套餐类型
    /// </summary>
    public int RoomType { get; set; }
    /// <summary>
    /// 产品ID
    /// </summary>
    public List<string> ProductIDs { get; set; }
    /// <summary>
    /// 套餐GUID
    /// </summary>
    public string GUID { get; set; }
    /// <summary>
    /// 文件存储地址
    /// </summary>
    public string JsonFilePath { get; set; }
    /// <summary>
    /// 图片URL
    /// </summary>
    public string ImageFilePath { get; set; }
    /// <summary>
    /// 小图片URL
    /// </summary>
    public string SmallImageFilePath { get; set; }
    /// <summary>
    /// 套餐文件地址
    /// </summary>
    public string SolutionJsonUrl { get; set; }
}
/// <summary>
/// Unlike the other responses this does not extend defaultData; its status is in ActionResult,
/// which carries a string Result and a Message.
/// </summary>
public class CategoryConfigResponseData
{
    public CategoryConfigResponseData()
    { }
    /// <summary>
    /// Category configuration entries.
    /// </summary>
    public List<CategoryConfigResponseDataCategoryConfig> CategoryConfig { get; set; }
    /// <summary>
    /// Status block for this response.
    /// </summary>
    public CategoryConfigResponseDataActionResult ActionResult { get; set; }
}
/// <summary>
/// Result is a string, not a number, so compare it as text.
/// </summary>
public class CategoryConfigResponseDataActionResult
{
    public CategoryConfigResponseDataActionResult()
    { }
    public string Result { get; set; }
    public string Message { get; set; }
}
/// <summary>
/// CategoryIDText holds category IDs as text; not parsed here.
/// </summary>
public class CategoryConfigResponseDataCategoryConfig
{
    public CategoryConfigResponseDataCategoryConfig()
    { }
    public int ID { get; set; }
    public string Mark { get; set; }
    public string CategoryIDText { get; set; }
}
/// <summary>
/// Empty response; only the defaultData status matters.
/// </summary>
public class DeviceLogoffResponseData : defaultData
{
    public DeviceLogoffResponseData()
    { }
}
/// <summary>
/// Response wrapper for device auto-login.
/// </summary>
public class DeviceAutoLoginResponseData : defaultData
{
    public DeviceAutoLoginResponseData()
    { }
    /// <summary>
    /// Null when the call fails.
    /// </summary>
    public DeviceAutoLoginResponseResultData Result { get; set; }
}
/// <summary>
/// Auto-login result; LicenseStatus 0 is normal and other values restrict use, so check it before
/// letting the user work.
/// </summary>
public class DeviceAutoLoginResponseResultData
{
    public DeviceAutoLoginResponseResultData()
    { }
    /// <summary>
    /// 当前授权状态：正常 = 0，正在使用的许可证用户被停止（通常是在客户公司停止后） = 1  当前的客户已经没有效了，并且没有其它许可证了 = 2 需要将正在使用的许可证进行迁移处理 = 3 客户还在使用一个无效期的license激活码，且该激活码是改升版之前的码 = 4' 当前的许可证只能用于演示模式，即不可以输入角色，但可以浏览 = 5
    /// </summary>
    public int LicenseStatus { get; set; }
    /// <summary>
    /// Flag received with the login result.
    /// </summary>
    public bool IsProductModelQCTester { get; set; }
    /// <summary>
    /// 客户ID  通过这个值获取客户数据
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// Basic account fields of the logged-in customer.
    /// </summary>
    public string Username { get; set; }
    public string MobilePhoneNumber { get; set; }
    public string EmailAddress { get; set; }
    /// <summary>
    /// Customer type received with the login result.
    /// </summary>
    public int CustomerType { get; set; }
    /// <summary>
    /// 详细地址
    /// </summary>
    public string AddressDetail { get; set; }
    /// <summary>
    /// 头像，原图完整Url
    /// </summary>
    public string ImageUrl { get; set; }
    /// <summary>
    /// Nickname of the logged-in customer.
    /// </summary>
    public string NickName { get; set; }
    /// <summary>
    /// 公司ID  可为空
    /// </summary>
    public int CompanyID { get; set; }
    /// <summary>
    /// 公司  名称
    /// </summary>
    public string CompanyName { get; set; }
    /// <summary>
    /// 公司  类型
    /// </summary>
    public int CompanyType { get; set; }
    /// <summary>
    /// 公司简介
    /// </summary>
    public string CompanyIntroduction { get; set; }
    /// <summary>
    /// 公司  logo
    /// </summary>
    public string CompanyLogo { get; set; }
    /// <summary>
    /// ipad  版的公司 LOGO（设计师客户端专用）
    /// </summary>
    public string CompanyIpadLogoUrl { get; set; }
    /// <summary>
    /// License Code
    /// </summary>
    public string LicenseCode { get; set; }
    /// <summary>
    /// 过期日期 ：格式 2012-08-20 20:15
    /// yyyy-MM-dd HH:mm
    /// </summary>
    public string ExpireDate { get; set; }
    /// <summary>
    /// 是否允许移动终端设别显示个人公司介绍
    /// </summary>
    public bool IsCompanyIntroductionEnabled { get; set; }
    /// <summary>
    /// 公司介绍的标题
    /// </summary>
    public string CompanyIntroductioinTitle { get; set; }
    /// <summary>
    /// 是否去统计地址
    /// true 需要调用统计入口，默认false ；
    /// 这个属性已经无效，APP进入页面的统计功能已经迁移到WebCommon中统一在进入的时候进行，而此时，文档也进入到了可以修改的状态
    /// </summary>
    public bool IsIPadStatisticsNeeded { get; set; }
    /// <summary>
    /// Received as a single string; not split or parsed here.
    /// </summary>
    public string UnReadingReminderUrls { get; set; }
    /// <summary>
    /// 该客户是否可以由易装升版到imos的户型设计师客户端
    /// </summary>
    public bool CanMigratingToCALVOVIK { get; set; }
    /// <summary>
    /// 客户的未读消息提示数据
    /// </summary>
    public int ReminderUnReadCount { get; set; }
    /// <summary>
    /// 系统后台ios/Android允许指定免渲染费用的时间段,true 为设定
    /// </summary>
    public bool HasSetFreeRenderingFee { get; set; }
    /// <summary>
    /// 免渲染费用开始时间,只有HasSetFreeRenderingFee=true时有效，格式： yyyy-MM-dd
    /// </summary>
    public string FreeRenderingFeeStartDate { get; set; }
    /// <summary>
    /// 免渲染费用结束时间,只有HasSetFreeRenderingFee=true时有效，yyyy-MM-dd
    /// </summary>
    public string FreeRenderingFeeEndDate { get; set; }
    /// <summary>
    /// 是否启用 最低工程价格 折扣计算
    /// </summary>
    public bool IsEnableMinSalePriceDiscount { get; set; }
    /// <summary>
    /// 最低工程价格折扣
    /// </summary>
    public string MinSalePriceDiscount { get; set; }
    /// <summary>
    /// 合作伙伴编码
    /// </summary>
    public string PartnerCode { get; set; }
    /// <summary>
    /// 公司名称(经销商名称)
    /// </summary>
    public string DistributorCompanyName { get; set; }
    /// <summary>
    /// 公司范围类型：0--只在公司内共享，1--允许经销商设计师下载,参考枚举CompanyRangeType
    /// </summary>
    public int CompanyRangeType { get; set; }
    /// <summary>
    /// 是否允许发布小材质产品
    /// </summary>
    public bool IsAllowPublishMiniMaterial { get; set; }
    /// <summary>
    /// 0  ：此许可证没有激活，或者被禁用登录 1  ：正常授权使用 
    /// </summary>
    public int isCurrentLogin { get; set; }
    /// <summary>
    /// 客户当前的范围类型
    /// </summary>
    public int CustomerCurrentRangeType { get; set; }
    /// <summary>
    /// 客户支持的范围类型数组
    /// </summary>
    public int[] CustomerSupportRangeTypes { get; set; }
}
/// <summary>
/// Paged request for recommended products related to ProductID.
/// </summary>
public class GetRecommedProductRequestData
{
    public GetRecommedProductRequestData()
    { }
    /// <summary>
    /// 回客户ID
    /// </summary>
    public int CustomerID { get; set; }
    /// <summary>
    /// 产品ID
    /// </summary>
    public int ProductID { get; set; }
    /// <summary>
    /// 产品用途类型
    /// </summary>
    public int PurposeType { get; set; }
    /// <summary>
    /// 客户端类型
    /// </summary>
    public int ClientOSType { get; set; }
    /// <summary>
    /// 设备类型
    /// </summary>
    public int DeviceType { get; set; }
    /// <summary>
    /// 页数
    /// </summary>
    public int PageIndex { get; set; }
    /// <summary>
    /// 页大小
    /// </summary>
    public int PageSize { get; set; }
}
/// <summary>
/// Response wrapper for recommended products.
/// </summary>
public class GetRecommedProductResulstData : defaultData
{
    public GetRecommedProductResulstData()
    { }
    /// <summary>
    /// Null when the call fails.
    /// </summary>
    public GetRecommedProductReposneData Result { get; set; }
}
