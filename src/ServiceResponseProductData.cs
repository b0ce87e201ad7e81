/*
 * Describes a product as a service returns it, down to its 3D models, textures and price
 * combinations. A ServiceResponseProductData holds flat details plus lists of models, prices,
 * options and images; each model holds materials, textures and sub-groups, and a texture may carry
 * a Wrapper. The price-side types join by ID: a price detail row ties one price combination
 * (PriceID) to one option (PriceOptionID) and one of that option's values (PriceOptionDetailID).
 * Every class is plain storage with empty constructors, so any list that is not filled stays null
 * and must be checked before iteration.
 */
using System.Collections.Generic;

/* 产品数据（返回） */ 
public class ServiceResponseProductData 
{
    /// <summary>
    /// Empty constructor: ints start at 0, bools at false, and strings, nullable numbers and lists
    /// at null until they are set.
    /// </summary>
    public ServiceResponseProductData() { }

    /* 编号 */
    public int ID
    {
        set; get;
    }
    /* 产品所属目录编号 */
    public int CategoryID
    {
        set; get;
    }
    /* 厂商编号 */
    public int ProductCompanyID
    {
        set; get;
    }
    /* 产品名称 */
    public string Name
    {
        set; get;
    }

    /*产品的头图链接 */
    public string ImageURL
    {
        set; get;
    }
    /*产品的头图链接（中图） */
    public string MiddleImageURL
    {
        set; get;
    }   
    /*产品的头图链接（小图） */
    public string SmallImageURL
    {
        set; get;
    }

    /* 价格*/
    public double DefaultFinallyPrice
    {
        set; get;
    }
    /* 商品上架时间　*/
    public string PublishDate
    {
        // Kept as a string, not a date type, so any parsing or comparison of the publish time is
        // left to whoever reads this value.
        set; get;
    }
    /* 产品品牌*/
    public string BrandName
    {
        set; get;
    }
    /* 产品详细介绍　*/
    public string ProductHtml
    {
        set; get;
    }
    /* 产品的属性说明　*/
    public string priceDesction
    {
        set; get;
    }
    /* 方案GUID　*/
    public string fanganGUID
    {
        set; get;
    }
    public string PinhuaModelType
    {
        set; get;
    }
    /*产品如果设置了材质　查询的结果　材质的GUID列表　*/
    public string Meterial
    {
        set; get;
    }
    /*产品风格  */
    public string Style
    {
        set; get;
    }


    public int DefaultPriceID
    {
        set; get;
    }
    /*产品标题  */
    public string Title
    {
        set; get;
    }
    public string ButtonImageUrl
    {
        set; get;
    }
    /*产品单位  */
    public string Unit
    {
        set; get;
    }
    /*系统中已选择附加属性　并按照附加属性ID的顺序排序级联成 一个字符串发送到服务端  */
    public string  extraIDs
    {
        set; get;
    }
    /*产品尺寸 */
    public string productSizeInfo
    {
        set; get;
    }
    /*产品编码  */
    public string productCode
    {
        set; get;
    }
    /*Json Html Filename  */
    public string htmlFilename
    {
        set; get;
    }
    /*Html是否被缓存  */
    public bool HtmlFinishedCach
    {
        set; get;
    }
    /*材质描述  */
    public string MeterialDescription
    {
        set; get;
    }
    /* 产品规格　*/
    public string  DefaultSpecification
    {
        set; get;
    }

    public int isShowVipFag
    {
        set; get;
    }

    /* 产品的铺地和铺墙面积　*/
    public double? AreaSizeSquareMeters
    {
        // Nullable, so a product with no area stays null rather than 0; check HasValue or supply a
        // fallback before using it in area sums.
        set; get;
    }

    /* 是否使用3D*/
    public bool CanUseIn3D
    {
        set; get;
    }
    /* 增加“限摆”的文字提示　*/
    public string CanSellTootips
    {
        set; get;
    }

    /* 品牌ID */
    public int BrandID
    {
        set; get;
    }
    /* 系列ID */
    public int SeriesID
    {
        set; get;
    }
    /* 系列名称　*/
    public string SeriesName
    {
        set; get;
    }

    public int productMenuID
    {
        set; get;
    }
    public string RoomGUID
    {
        set; get;
    }
    public string RoomName
    {
        set; get;
    }
    public int IsMoreMaterial
    {
        set; get;
    }
    /*产品对应材质选择的类目名称，与最上层菜单类的Name相同，方便计算   */
    public string CategoryCName
    {
        set; get;
    }
    public bool CanShow
    {
        set; get;
    }
    /* 尺寸检查状态 */
    public int ModelQCStatus
    {
        set; get;
    }

    /// <summary>
    /// 是否迷你版
    /// </summary>
    public bool IsMiniVersion
    {
        set;get;
    }
    /// <summary>
    /// 是否允许透光
    /// </summary>
    public bool RenderCanPassLight
    {
        // The same flag also appears on the result of the product model query, next to its area.
        set; get;
    }
    /// <summary>
    /// 长（单位：mm）
    /// </summary>
    public int ModelLength
    {
        // Millimetres, so a value of 1200 here reads as 1.2 m; ModelWidth and ModelHeight below
        // use the same unit.
        set; get;
    }
    /// <summary>
    /// 宽（单位：mm）
    /// </summary>
    public int ModelWidth
    {
        set; get;
    }
    /// <summary>
    /// 高（单位：mm）
    /// </summary>
    public int ModelHeight
    {
        set; get;
    }

    public bool IsMaterial
    {
        set; get;
    }
    public bool CanSell
    {
        set; get;
    }
    public int Length
    {
        set; get;
    }
    public int Width
    {
        set; get;
    }
    public int Height
    {
        set; get;
    }
    public bool IsCustomerFavorite
    {
        set; get;
    }
    public bool isfinished
    {
        set; get;
    }
    public bool ischeck
    {
        set; get;
    }
    public int downloadStatus
    {
        set; get;
    }

    /// <summary>
    /// 可定制的模型列表
    /// </summary>
    public List<ServiceResponseProductModelData> Models;

    /// <summary>
    /// Each entry is one priced combination; price detail rows point back to it through PriceID, so
    /// a combination's chosen option values are found by filtering PriceDetails on this entry's ID.
    /// </summary>
    public List<ServiceResponseProductPriceData> Prices;
    /// <summary>
    /// 可选的产品详细列表
    /// </summary>
    public List<ServiceResponseProductPriceDetailData> PriceDetails;
    /// <summary>
    /// 可选配置列表
    /// </summary>
    public List<ServiceResponseProductPriceOptionData> PriceOptions;
    /// <summary>
    /// 可能配置的详细列表
    /// </summary>
    public List<ServiceResponseProductPriceOptionDetailData> PriceOptionDetails;
    /// <summary>
    /// 产品图片列表
    /// </summary>
    public List<ServiceResponseProductImageData> ProductImages;

	#region 定制产品
	/// <summary>
	/// count, allPrice and ProductFilterID are plain stored values; nothing here derives allPrice
	/// from count and a price, so both are set from outside.
	/// </summary>
	public int count {set;get;}
	public double allPrice {set;get;}
	public int ProductFilterID {set;get;}
	/// <summary>
	/// 划线价
	/// </summary>
	public double DefaultCrossedPrice {
		set; get;
	}
	/// <summary>
	/// 自定义目录ID
	/// </summary>
	public int MyCategoryID {
		set; get;
	}
	#endregion
}




/* 定制产品模型（返回） */
public class ServiceResponseProductModelData
{
    /// <summary>
    /// Both size sets here are millimetres: Length/Width/Height give the modelled size and the
    /// Product-prefixed trio the size after the tray is moved, so 1800 in either reads as 1.8 m.
    /// </summary>
    public ServiceResponseProductModelData() { }

    /// <summary>
    /// 编号
    /// </summary>
    public int ID
    {
        set; get;
    }
    /// <summary>
    /// 产品建模长度（单位：mm）
    /// </summary>
    public int Length
    {
        set; get;
    }

    /// <summary>
    /// 产品建模宽度（单位：mm）
    /// </summary>
    public int Width
    {
        set; get;
    }
    /// <summary>
    /// 产品建模高度度（单位：mm）
    /// </summary>
    public int Height
    {
        set; get;
    }
    /// <summary>
    /// 移动托盘后、产品长度（单位：mm）
    /// </summary>
    public int ProductLength
    {
        set; get;
    }

    /// <summary>
    /// 移动托盘后、产品宽度（单位：mm）
    /// </summary>
    public int ProductWidth
    {
        set; get;
    }

    /// <summary>
    /// 移动托盘后、产品高度（单位：mm）
    /// </summary>
    public int ProductHeight
    {
        set; get;
    }
    /// <summary>
    /// 模型U3D文件大小（单位：字节Byte）
    /// </summary>
    public int U3DFileSizeByte
    {
        // An int byte count, so the largest file size it can hold is 2147483647 bytes.
        set; get;
    }
    /// <summary>
    /// 模型U3D文件地址
    /// </summary>
    public string U3DFileUrl
    {
        set; get;
    }
    /// <summary>
    /// 底部图地址
    /// </summary>
    public string PlanformUrl{
        set;get;
    }
    /* 可选的产品材质列表（查询）*/
    public List<ServiceResponseProductModelMaterialData> Materials;
    /* 贴图列表　*/
    public List<ServiceResponseProductModelTextureData> Textures;
    /* 子模型列表　*/
    public List<ServiceResponseProductModelSubGroupData> SubGroups;
}


/* 定制产品模型材质　 */
public class ServiceResponseProductModelMaterialData
{ 
    public ServiceResponseProductModelMaterialData() { }

    /*编号　*/
    public int ID
    {
        set; get;
    }
    /*名称　*/
    public string Name
    {
        set; get;
    }

    /* 可选材质贴图编号，为空使用RGBA颜色如果为空则为不修改贴图材质，没有色块或者贴图 */
    public int? ModelTextureID
    {
        set; get;
    }
    /* 可选材质贴图使用用户指定色做滤镜处理，null为不处理 */
    public string  RGBAColor
    {
        set; get;
    }
}

/* 定制产品模型贴图　*/
public class ServiceResponseProductModelTextureData
{
    /// <summary>
    /// Each image a texture offers comes as a URL with its own byte-size field, for example
    /// ImageU3DUrl with ImageU3DFileSizeByte.
    /// </summary>
    public ServiceResponseProductModelTextureData() { }

    /*编号　*/
    public int ID
    {
        set; get;
    }

    /// <summary>
    /// A texture records both its model and its product ID, so it can be matched to either one
    /// without walking down from the model.
    /// </summary>
    public int ModelID
    {
        set; get;
    }
    public int ProductID
    {
        set; get;
    }

    /*宽　　U3D模型贴图宽度*/
    public int Width
    {
        set; get;
    }

    /*高　　U3D模型贴图高度*/
    public int Height
    {
        set; get;
    }
    /*大图U3D贴图链接地址*/
    public string ImageU3DUrl
    { 
        set;get;
    }

    /*大图U3D文件大小　*/
    public int ImageU3DFileSizeByte
    {
        set; get;
    }

    /// <summary>
    /// Its byte size is stored apart from it, in AroundCornerU3DSizeByte further down the class.
    /// </summary>
    public string AroundCornerU3DUrl
    {
        set; get;
    }

    /*后处理阴影小图U3D贴图链接地址(为空就不需要后处理)*/
    public string SmallImageU3DUrl
    {
        set; get;
    }
    /*小U3D图片大小　*/
    public int SmallImageU3DFileSizeByte
    {
        set; get;
    }
    /*Normal Texture 小U3D贴图链接地址*/
    public string NormalU3DUrl
    {
        set; get;
    }
    /*Normal Texture 小U3D图片大小　*/
    public int NormalU3DFileSizeByte
    {
        set; get;
    }
    public int AroundCornerU3DSizeByte
    {
        set; get;
    }
    /*预览图*/
    public string ImageUrl
    {
        set; get;
    }
    /*预览图U3D图片大小　*/
    public int ImageFileSizeByte
    {
        set; get;
    }

    /*小预览图*/
    public string SmallImageUrl
    {
        set; get;
    }

    /*小预览图U3D图片大小*/
    public int SmallImageFileSizeByte
    {
        set; get;
    }

    /// <summary>
    /// Stays null unless the service sends one; a wrapper carries its own TextureID, pixel size and
    /// two image URLs with sizes.
    /// </summary>
    public ServiceResponseWrapperData Wrapper
    {
        get;
        set;
    }
}



/* 定制产品模型Wrapper　*/
public class ServiceResponseWrapperData
{
	/// <summary>
	/// Public fields rather than properties, unlike the classes around it, so code that reflects
	/// over properties alone will not see these values.
	/// </summary>
	public int ID;
	public int TextureID;
	public int  Width ;
	public int Height ;

	public string ImageUrl;
	public int ImageFileSizeByte ;
	public string SmallImageUrl ;
	public int SmallImageFileSizeByte ;

}


/* 定制产品模型子模块　*/
public class ServiceResponseProductModelSubGroupData
{
    public ServiceResponseProductModelSubGroupData() { }

    /*编号　*/
    public int ID
    {
        set; get;
    }

    /*产品编号　*/
    public int ModelID
    {
        // Ties a sub-group back to the model it belongs to by that model's ID.
        set; get;
    }

    /*子模块名称　*/
    public string Code
    {
        set; get;
    }
    /*子模块Shader链接*/
    public string ShaderUrl
    {
        set; get;
    }
    /*子模块Shader图片大小*/
    public int ShaderFileSizeByte
    {
        set; get;
    }
}

/* 产品各个元素的组合初始定价等信息 */
public class ServiceResponseProductPriceData
{
    public ServiceResponseProductPriceData() { }

    /*
     *编号 */
    public int ID
    {
        set; get;
    }
    /*产品编号 */
    public int ProductID
    {
        set; get;
    }
    /*销售价格 */
    public double FinallyPrice
    {
        set; get;
    }
    /*标价 */
    public double CrossedPrice
    {
        set; get;
    }
    /*库存 */
    public int StockCount
    {
        set; get;
    }
    /*产品编码 */
    public string ProductCode
    {
        set; get;
    }
    /*描述 */
    public string Description
    {
        set; get;
    }

    /* 体积　*/
    public double? VolumeCubicMeter
    {
        set; get;
    }
    /* 重量　*/
    public double? WeightKG
    {
        set; get;
    }
    /// <summary>
    /// Like VolumeCubicMeter and WeightKG, nullable: null means not given, which differs from 0
    /// packages.
    /// </summary>
    public int? PackageCount
    {
        set; get;
    }
    /*产品材质表述　*/
    public string MaterialDescription
    {
        set; get;
    }
}

/*  产品与组合之间的关系 */
public class ServiceResponseProductPriceDetailData
{

    /// <summary>
    /// Each row is one cell of the combination table: PriceID 5, PriceOptionID 2 and
    /// PriceOptionDetailID 7 say combination 5 uses value 7 of option 2, and the title field
    /// carries that value's title, so the option detail need not be looked up to show it.
    /// </summary>
    public ServiceResponseProductPriceDetailData() { }

    /*编号　*/
    public int ID
    {
        set; get;
    }

    /*定制产品组合编号　*/
    public int PriceID
    {
        set; get;
    }
    /*客户定制产品属性编号　*/
    public int PriceOptionID
    {
        set; get;
    }

    /* 客户定制产品属性明细编号　*/
    public int PriceOptionDetailID
    {
        set; get;
    }
    /*属性值标题 */
    public string PriceOptoinDetailTitle
    {
        set; get;
    }


}

/*定制产品明细信息。一个产品和产品的组合关系类 */
public class ServiceResponseProductPriceOptionDetailData
{
    /// <summary>
    /// Belongs to an option through PriceOptionID; TextureID and ChildProductID are nullable since
    /// only some bind types use them, so each may be null on any given value.
    /// </summary>
    public ServiceResponseProductPriceOptionDetailData() { }

    /*编号　 */
    public int ID
    {
        set; get;
    }

    /*定制项编号　 */
    public int PriceOptionID
    {
        set; get;
    }
    /*仅用于导入与导入校验产品编号共同组成唯一约束　 */
    public int ProductID
    {
        set; get;
    }
    /*展示类型　*/
    public int DisplayType
    { 
        set; get;
    }
    /* 绑定类型　　1使用纹理贴图颜色编号2使用组件3使用附加属性4使用增加价格　*/
    public ProductPriceOptionDetailDtoBindType BindType
    { 
        set; get;
    }

    /*纹理贴图编号　*/
    public int? TextureID
    { 
        set; get;
    }
    /*名称　*/
    public string Title
    { 
        set; get;
    }

    /* 显示的图片地址 */
    public string TitleImageURL
    { 
        set; get;
    }
    /*绑定类型为组件的情况下查看Child产品编号 */
    public int? ChildProductID
    { 
        set; get;
    }
}

/* 定制项 */
public class ServiceResponseProductPriceOptionData
{
    /// <summary>
    /// An option groups the entries in PriceOptionDetails whose PriceOptionID equals this ID.
    /// </summary>
    public ServiceResponseProductPriceOptionData() { }

    /*编号　 */
    public int ID
    {
        set; get;
    }

    /*产品编号　 */
    public int ProductID
    {
        set; get;
    }

    public int DisplayType
    { 
        set; get;
    }

    /*名称　*/
    public string Title
    { 
        set; get;
    }
}
/// <summary>
/// One image per entry of a product's ProductImages; IDisMainPhoto marks the main one, and if
/// several or none are marked, nothing here picks one.
/// </summary>
public class ServiceResponseProductImageData
{
    public ServiceResponseProductImageData() { }

    /* 编号　*/
    public int IDID
    {
        set; get;
    }

    /*产品草稿编号　*/
    public int IDProductDraftID
    { 
        set; get;
    }

    /* 大图地址 */
    public string ImageUrl
    { 
        set; get;
    }
    /* 小图地址 */
    public string SmallImageUrl
    { 
        set; get;
    }
    /* 是否主图片 */
    public bool IDisMainPhoto
    { 
        set; get;
    }
}
