using System;
using System.Collections.Generic;

    #region IP请求和返回数据

    public class IPData
    {

        /// <summary>
        /// An explicit public parameterless constructor keeps the type creatable by the JSON
        /// deserializer even if another constructor is added later, since adding one removes the
        /// implicit default.
        /// </summary>
        public  IPData()
        { 
        
        }

        /// <summary>
        /// ip
        /// </summary>
        public string ip { set; get; }
        /// <summary>
        /// 国家
        /// </summary>
        public string country { set; get; }
        /// <summary>
        /// 大区
        /// </summary>
        public string area { set; get; }
        /// <summary>
        /// 省份
        /// </summary>
        public string region { set; get; }
        /// <summary>
        /// 市
        /// </summary>
        public string city { set; get; }
        /// <summary>
        /// 区县
        /// </summary>
        public string county { set; get; }
        /// <summary>
        /// 运营商
        /// </summary>
        public string isp { set; get; }
        /// <summary>
        /// 国家ID
        /// </summary>
        public string country_id { set; get; }
        /// <summary>
        /// 大区ID
        /// </summary>
        public string area_id { set; get; }
        /// <summary>
        /// 省份ID
        /// </summary>
        public string region_id { set; get; }
        /// <summary>
        /// 市ID
        /// </summary>
        public string city_id { set; get; }
        /// <summary>
        /// 区县ID
        /// </summary>
        public string county_id { set; get; }
        /// <summary>
        /// 运营商ID
        /// </summary>
        public string isp_id { set; get; } 
    
    }

    #endregion

    #region GetSELVELORCommunityNames

    /// <summary>
    /// 社区的请求数据
    /// </summary>

    public class GetSELVELORCommunityNamesRequestData
    {
        /// <summary>
        /// Property names here and throughout are serialized as the JSON keys as written, so
        /// renaming or re-spelling any of them, including ProvienceName, changes what the service
        /// receives.
        /// </summary>
        public string ProvienceName
        {
            get;
            set;
        }

        public string CityName
        {
            get;
            set;
        }

        /// <summary>
        /// Search text for community names within the province and city given above.
        /// </summary>
        public string QueryCommunityName
        {
            get;
            set;
        }

        public int CustomerID
        {
            get;
            set;
        }

        public int DeviceType
        {
            get;
            set;
        }
        public int OSType
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        public int InternalVersion
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 社区的回收数据
    /// </summary>
    public class GetCommunityReponseResultData : defaultAddData
    {
        public List<CommunityReponseData> Result { get; set; }
    }
    /// <summary>
    /// 社区的回收数据的结构
    /// </summary>
    public class CommunityReponseData
    {
        /// <summary>
        /// 社区的省份名
        /// </summary>
        public string ProvienceName { get; set; }
        /// <summary>
        /// 社区的城市名
        /// </summary>
        public string CityName { get; set; }
        /// <summary>
        /// 社区的社区名字
        /// </summary>
        public string CommunityName { get; set; }
    }


    #endregion


    #region GetSolutionJsons

    /// <summary>
    /// 请求获取某个社区的JSon的请求数据
    /// </summary>
    public class GetSELVELORSolutionJsonsRequestData
    {

        public string ProvienceName
        {
            get;
            set;
        }

        public string CityName
        {
            get;
            set;
        }

        public string CommunityName
        {
            get;
            set;
        }

        public int CustomerID
        {
            get;
            set;
        }

        public int DeviceType
        {
            get;
            set;
        }
        public int OSType
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        public int InternalVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Paging for the solution list; RecordCount in the response gives the total across all
        /// pages, so page count is RecordCount divided by PageSize rounded up, e.g. 45 records at
        /// size 20 is 3 pages.
        /// </summary>
        public int PageIndex
        { 
            set;
            get;
        }

        public int PageSize
        {
            set;
            get;
        }

    }


    /// <summary>
    /// 请求获取某个社区的JSon的回调数据
    /// </summary>
    public class SolutionJsonsReponseResultData : defaultAddData
    {
        /// <summary>
        /// Result may be absent on a failed call, so callers read it only after checking the base
        /// status fields.
        /// </summary>
        public SolutionJsonsReponseData Result { get; set; }
    }

    public class SolutionJsonsReponseData
    {
        /// <summary>
        /// 记录条数
        /// </summary>
        public int RecordCount { get; set; }
        /// <summary>
        /// 随机顺序对的 Json Solution 列表
        /// </summary>
        public List<SolutionJsonsData> SolutionJsons { get; set; }
    }

    /// <summary>
    /// One solution entry; the image, scanned-json and solution-json URLs are fetched separately by
    /// the client.
    /// </summary>
    public class SolutionJsonsData
    {
        /// <summary>
        /// 图片的URL
        /// </summary>
        public string SolutionImageUrl { get; set; }

        /// <summary>
        /// Json 的 URL
        /// </summary>
        public string SolutionJsonUrl { get; set; }

        /// <summary>
        /// 扫描Json的URL
        /// </summary>
        public string ScanedJsonUrl { get; set; }

        /// <summary>
        /// ssolution小图URL
        /// </summary>
        public string SolutionSmallImageUrl { get; set; }

        /// <summary>
        /// ssolution id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// ssolution 省份
        /// </summary>
        public string ProvienceName { get; set; }

        /// <summary>
        /// ssolution 城市
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// ssolution 社区
        /// </summary>
        public string CommunityName { get; set; }

        /// <summary>
        /// 户型描述
        /// </summary>
        public string HouseTypeDescription { get; set; }

        /// <summary>
        /// 面积
        /// </summary>
        public double? FloorAreaSquareMeter { get; set; }

    }

    #endregion


    #region 封装 API返回MemberInfo 数据方式

    /// <summary>
    ///  API 返回MemberInfo 数据
    /// </summary>
    public class ReturnMemerInfoData
    {
        /// <summary>
        /// Url
        /// </summary>
        public string APIUrl { get; set; }

        /// <summary>
        /// CustomerID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// DeviceType
        /// </summary>
        public int DeviceType { get; set; }

        /// <summary>
        /// OSType
        /// </summary>
        public int OSType { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// InternalVersion
        /// </summary>
        public int InternalVersion { get; set; }

        /// <summary>
        /// 是否调用API上传log
        /// </summary>
        public bool IsCallApiUploadLog { get; set; }

    }

    #endregion

    #region 地区获取

    /// <summary>
    ///  地区获取的返回数据
    /// </summary>
    public class ReturnMobileLocationData
    {
        /// <summary>
        /// 是否处理成功
        /// </summary>
        public bool IsOperationSuccess { get; set; }

        /// <summary>
        /// 处理失败的错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Read only when IsOperationSuccess is true; otherwise ErrorMessage carries the reason and
        /// this may be null.
        /// </summary>
        public MobileLocationData MobileLocationData { get; set; }

    }

    /// <summary>
    /// 地址解析转化为地域
    /// </summary>
    public class MobileLocationData
    {
        /// <summary>
        /// 省份地域文字
        /// </summary>
        public string ProvienceName { get; set; }

        /// <summary>
        /// 城市或者地级市地域文字
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// 国家数据，可以为空
        /// </summary>
        public string CountryName { get; set; }


    }

    #endregion


    #region 2.15.获取商品情况

    /// <summary>
    /// 发送获取商品情况的请求
    /// </summary>

    public class ProductSummariesRequestData
    {
        /// <summary>
        /// 登入ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 产品设计器模式=true
        /// </summary>
        public bool IsProductPortal { get; set; }

        /// <summary>
        /// 商品用途类型（表示全部；1装饰；2造型；3灯具）
        /// </summary>
        public int PurposeType { get; set; }

        /// <summary>
        /// 价格起
        /// </summary>
        public double FromPrice { get; set; }

        /// <summary>
        /// 价格止
        /// </summary>
        public double ToPrice { get; set; }

        /// <summary>
        /// 查询的关键词
        /// </summary>
        public string SearchKey { get; set; }

        /// <summary>
        /// (long id)productCategoryDefinitionCIDs
        /// 1.个人中心 - 已购商品 如果选分类（比如吊灯、地脚灯）,传对应分类CustomCategoryID
        /// 2.个人中心 - 已购商品 全部，CustomCategoryID = 0
        /// </summary>

        public List<string> ProductCategoryCIDs { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 排序规则（oder by类型）（1: 价格升序 2: 价格降序 3: 编码升序 4：编码降序 5：更新时间升序 6:更新时间降序）
        /// </summary>
        public int OrderByType { get; set; }

        /// <summary>
        /// 排序类型是否降序
        /// </summary>
        public bool IsDescending { get; set; }

        /// <summary>
        /// 材质
        /// </summary>
        public string Meterial { get; set; }

        /// <summary>
        /// 风格
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 是否过滤3d (false)
        /// </summary>
        public bool IsShowIn3D { get; set; }

        /// <summary>
        /// ProductColor.Name 筛选
        /// </summary>
        public string ColorName { get; set; }

        /// <summary>
        /// 自定义文字筛选
        /// </summary>
        public string CustomCategory { get; set; }

        /// <summary>
        /// 是否只显示已经收藏的产品
        /// </summary>
        public bool IsOlnyCustomerFavorite { get; set; }

        /// <summary>
        /// 产品特性
        /// </summary>
        public int[] ProdutExtraValues { get; set; }

        /// <summary>
        /// 客户端OS类型
        /// </summary>
        public int ClientOSType { get; set; }

        /// <summary>
        /// Nullable so the filter can be left unset; when null it is sent as a JSON null instead of
        /// a brand ID of 0.
        /// </summary>
        public int? BrandID { get; set; }

        /// <summary>
        /// Series filter by name; SeriesID below is a string, not a number, so it goes out quoted.
        /// </summary>
        public string SeriesName { get; set; }

        public string SeriesID { get; set; }
	
    }

    /// <summary>
    /// Uses defaultData as its base, unlike most responses here that use defaultAddData; both
    /// shapes must match what the service returns for this call.
    /// </summary>
    public class ProductSummariesReponseData :defaultData
    {
        /// <summary>
        /// 商品列表和记录数据
        /// </summary>
        public ProductSummariesReponseResultData Result { get; set; }

    }

    /// <summary>
    /// RecordCount is the total matching the filters, while Products holds only the requested page.
    /// </summary>
    public class ProductSummariesReponseResultData
    {
        /// <summary>
        /// 记录条数
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<ProductSummariesData> Products { get; set; }
    }

    /// <summary>
    /// 产品信息
    /// </summary>
    public class ProductSummariesData
    {
        /// <summary>
        /// 材质ID
        /// </summary>
        public int DraftID { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 产品CategoryID
        /// </summary>
        public int CategoryID { get; set; }

        /// <summary>
        /// 是否可以在3D中使用
        /// </summary>
        public bool CanUseIn3D { get; set; }

        /// <summary>
        /// 产品编码
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 产品标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 产品品牌名
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 品牌ID
        /// </summary>
        public int BrandID { get; set; }

        /// <summary>
        /// 产品的系列名字
        /// </summary>
        public string SeriesName{ get; set; }

        /// <summary>
        /// 产品风格
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// 产品材质
        /// </summary>
        public string Meterial { get; set; }

        /// <summary>
        /// 中等尺寸小图
        /// </summary>
        public string MiddleImageURL { get; set; }

        /// <summary>
        /// 材质厂家id
        /// </summary>
        public int ProductCompanyID { get; set; }

        /// <summary>
        /// 产品更新时间
        /// </summary>
        public string UpdatedOn { get; set; }

        /// <summary>
        /// 是否是材质
        /// </summary>
        public bool IsMaterial { get; set; }

        /// <summary>
        /// 面积大小
        /// </summary>
        public double AreaSizeSquareMeters { get; set; }

        /// <summary>
        /// 材质生产商是否公开销售
        /// </summary>
        public bool ProductCompanyIsPublicSelling { get; set; }

        /// <summary>
        /// 客户是否可以购买
        /// </summary>
        public bool CanSell { get; set; }

        /// <summary>
        /// 客户是否可以购买的文字提示
        /// </summary>
        public string CanSellTootips { get; set; }

        /// <summary>
        /// 默认最新的促销价
        /// </summary>
        public double? DefaultFinallyPrice { get; set; }

        /// <summary>
        /// 默认最新的删除提示价格
        /// </summary>
        public double? DefaultCrossedPrice { get; set; }

        /// <summary>
        /// 默认价格表ID
        /// </summary>
        public int DefaultPriceID { get; set; }

        /// <summary>
        /// 上架日期
        /// </summary>
        public string PublishDate { get; set; }

        /// <summary>
        /// 商品详细页的全Url
        /// </summary>
        public string ProductDetailURL { get; set; }
        
    }

    #endregion

    #region 2.14.获取商品过滤条件

    /// <summary>
    /// ProductID is nullable so the request can omit a product and fetch categories in general.
    /// </summary>
    public class RequestMaterailCategoryData
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        public long? ProductID { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 客户端OS类型 android=3,IOS=2,web=1
        /// </summary>
        public int ClientOSType { get; set; }

        /// <summary>
        /// 设备类型 手机手持=1,手机Pad=2,电脑=3
        /// </summary>
        public int DeviceType { get; set; }
        
        /// <summary>
        ///  显示所有分类=true
        /// </summary>
        public bool DisplayAll { get; set; }     
    }


    /// <summary>
    /// The list element type MaterialCategoriesData comes from the referenced data library, so its
    /// field names must match the service too.
    /// </summary>
    public class MaterialCategoryReponseResultData : defaultAddData
    {
        /// <summary>
        /// 产品的分类信息
        /// </summary>
        public List<MaterialCategoriesData> Result { get; set; }
    }

    #endregion


    #region 2.15.获取商品情况

    /// <summary>
    /// 发送获取商品情况的请求(请求材啦)
    /// </summary>

    public class RequestMaterailsData
    {
        /// <summary>
        /// 登入ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 客户端OS类型
        /// </summary>
        public int ClientOSType { get; set; }

        /// <summary>
        /// 材质類型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 资质名字搜索
        /// </summary>
        public string SearchChar { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int DeviceType { get; set; }

        /// <summary>
        /// 材质分类ID，等于0为全部
        /// </summary>
        public int CategoryID { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize { get; set; }

    }

    /// <summary>
    /// Paged materials result; CategoryID 0 in the request asks for all categories.
    /// </summary>
    public class MaterialsReponseResultData : defaultAddData
    {
      
        public MaterialsResultData Result { get; set; }

    }


    /// <summary>
    /// Materials holds one page; RecordCount is the total for paging.
    /// </summary>
    public class MaterialsResultData
    {
        /// <summary>
        /// 记录条数
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<MaterialLibraryData> Materials { get; set; }
    }

    #endregion



    #region 收藏

    /// <summary>
    /// 发送收藏组的信息
    /// </summary>
    public class RequestFavoriteGroupsData
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 收藏夹列表
        /// </summary>
        public List<RequestGroupsData> groupList { get; set; }
        /// <summary>
        /// 收藏商品列表
        /// </summary>
        public List<RequestGroupsProductsData> groupProList { get; set; }
    }

    /// <summary>
    /// One favorite group node; ParentGUID and Level place it in a tree, and GroupRelaionGUID ties
    /// it to the owning solution.
    /// </summary>
    public class RequestGroupsData
    {        
        /// <summary>
        /// 原数据库ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Guid
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// Beacom 对应的GroupRelation的GUID，标识所属的方案的ID
        /// </summary>
        public string GroupRelaionGUID { get; set; }

        /// <summary>
        /// Links this group to its parent group by GUID; paired with Level for nesting depth.
        /// </summary>
        public string ParentGUID { get; set; }

        public int Level { get; set; }

        /// <summary>
        /// 组
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public double angel { get; set; }

        /// <summary>
        /// 坐标 是 "x|y"
        /// </summary>
        public string coordinate { get; set; }

        /// <summary>
        /// 翻转状态
        /// </summary>
        public string FlipStatus { get; set; }

        /// <summary>
        /// Size and image key are sent as strings in whatever format the service stores, not parsed
        /// here.
        /// </summary>
        public string realSize { get; set; }

        public string ImageKey { get; set; }
        
    }

    /// <summary>
    /// One product placed in a favorite group, linked to its group through GroupGUID; lowercase
    /// names are kept because they are the JSON keys.
    /// </summary>
    public class RequestGroupsProductsData
    {
        /// <summary>
        /// 原数据库ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Guid
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// cg对应的组的GUID，标识分组
        /// </summary>
        public string GroupGUID { get; set; }

        /// <summary>
        /// Product identity and pricing as placed; price is a double snapshot, separate from
        /// productPriceID which points to the price record.
        /// </summary>
        public int productID { get; set; }

        public int categoryID { get; set; }

        public int productCompanyID { get; set; }

        public int productPriceID { get; set; }

        public double price { get; set; }

        /// <summary>
        /// Size and position fields are strings; coordinate uses the same "x|y" form as the group
        /// coordinate.
        /// </summary>
        public string originalSize { get; set; }

        public string realSize { get; set; }

        public string coordinate { get; set; }

        public string FlipStatus { get; set; }

        /// <summary>
        /// Lighting values only matter for lamp products; other products send zeros.
        /// </summary>
        public bool isPendant { get; set; }

        public double lightRange { get; set; }

        public double lightness { get; set; }

        /// <summary>
        /// 材质的一些属性
        /// </summary>
        public bool isMaterial { get; set; }
        /// <summary>
        /// Rotation of the product; note the group class spells its rotation field angel, and each
        /// key must stay as is to match its own JSON.
        /// </summary>
        public double angle { get; set; }


        /// <summary>
        /// 当材质类型为天花时作为上边距
        /// </summary>
        public double marginFloor { get; set; }

        /// <summary>
        /// Flags and root ID describing product status and lineage as reported by the service.
        /// </summary>
        public bool productOverdue { get; set; }

        public int productRootID { get; set; }

        public string ProductDtoTextureURL { get; set; }

        /// <summary>
        /// 模型ID
        /// </summary>
        public int ModelID { get; set; }

        /// <summary>
        /// 妆容Id
        /// </summary>
        public int MakeupID { get; set; }

        /// <summary>
        /// Price option detail is referenced both by numeric ID and by GUID; the service may use
        /// either.
        /// </summary>
        public int PriceOptionDetailID { get; set; }

        public string PriceOptionalDetailGUID { get; set; }

        /// <summary>
        /// Sent as an int, not a bool, so the JSON carries a number.
        /// </summary>
        public int isUserCreate { get; set; }

        public int RelationProductID { get; set; }

    }

    #endregion

    #region 收藏列表数据

    /// <summary>
    /// 收藏操作返回对象
    /// </summary>
    public class FavoriteGroupsReponseResultData : defaultAddData
    {
        /// <summary>
        /// 操作返回数据
        /// </summary>
        public FavrioutAllGroupsActionResult ActionResult { get; set; }

        /// <summary>
        /// 收藏组关系数据
        /// </summary>
        public FavoriteGroupsResultData GroupRelation { get; set; }
    }

    /// <summary>
    /// Relation record returned after saving a favorite; RelationGUID is what later detail requests
    /// pass as RelationGUID.
    /// </summary>
    public class FavoriteGroupsResultData
    {
        /// <summary>
        /// guid号
        /// </summary>
        public string GUID { get; set; }

         /// <summary>
         /// 组guid
         /// </summary>
        public string GroupGUID { get; set; }

        /// <summary>
        /// 关系guid
        /// </summary>
        public string RelationGUID { get; set; }

        /// <summary>
        /// 关系指向的图片云端url
        /// </summary>
        public string RelationImageUrl { get; set; }
    }

    #endregion

    #region 删除收藏
    /// <summary>
    /// 删除收藏请求对象
    /// </summary>
    public class RemoveFavoriteGroupRequestData
    {
        /// <summary>
        /// 商品的Customerid
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 删除的ID
        /// </summary>
        public string GUID { get; set; }

    }

    /// <summary>
    /// Outcome of a removal is read from ActionResult's Result and Message strings.
    /// </summary>
    public class RemoveFavoriteReponseResulteData : defaultAddData
    {
        /// <summary>
        /// 操作返回数据
        /// </summary>
        public FavrioutAllGroupsActionResult ActionResult { get; set; }
    }
    
    #endregion

    #region 获取收藏列表

    /// <summary>
    /// 获取收藏列表的请求数据
    /// </summary>
    public class GetFavoriteGroupsRequestData
    {
        /// <summary>
        /// 商品的Customerid
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// Paging for the favorites list; type selects products (1) or solutions (2).
        /// </summary>
        public int PageSize { get; set; }

        public int PageIndex { get; set; }
        /// <summary>
        /// 1：收藏商品；2：收藏方案
        /// </summary>
        public int type { get; set; }

    }

    /// <summary>
    /// FavoriteGroupRelation is one page of favorites; ActionResult carries the operation status
    /// text.
    /// </summary>
    public class GetFavoriteGroupsReponseResultData : defaultAddData
    {
        /// <summary>
        /// 收藏列表
        /// </summary>
        public List<FavoriteGroupsData> FavoriteGroupRelation { get; set; }

        /// <summary>
        /// 操作返回数据
        /// </summary>
        public FavrioutAllGroupsActionResult ActionResult { get; set; }
    }


    /// <summary>
    /// 收藏返回数据类
    /// </summary>
    public class FavrioutAllGroupsActionResult
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string Message { get; set; }
    }
    


     /// <summary>
     /// Same shape as FavoriteGroupRelationData; the two are kept separate so each can follow its
     /// own response.
     /// </summary>
     public class FavoriteGroupsData
    {
        /// <summary>
        /// 收藏Id
        /// </summary>
        public int ID { get; set; }

        public string GUID { get; set; }

        public string ImageURL { get; set; }

        public int LoginCustomID { get; set; }

        /// <summary>
        /// Download flags arrive as integers rather than booleans.
        /// </summary>
        public int isDownloaded { get; set; }

        public int allProIsDownloaded { get; set; }

        /// <summary>
        /// 组名，方案快照为最新快照图片名称
        /// </summary>
        public string GroupName { get; set; }
    }
     
    #endregion

    #region 房间方案详情
    /// <summary>
    /// 发送获取房间方案详情的请求
    /// </summary>
    public class HouseLayoutSolutionRoomFavrioutRequestData
    {
        /// <summary>
        /// 登入ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 方案GUID
        /// </summary>
        public string SolutionGUID { get; set; }     
    }

    #endregion

    #region 获取公司logo

    /// <summary>
    /// 获取公司logo的请求
    /// </summary>
    public class GetCompanyMiniLogosRequestData
    {
        /// <summary>
        /// 登入ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 客户端OS类型
        /// </summary>
        public int ClientOSType { get; set; }

    }

    /// <summary>
    /// One logo entry per company for the requesting customer.
    /// </summary>
    public class CompanyMiniLogosReponseResultData : defaultAddData
    {
        public List<MiniLogosData> Result { get; set; }

    }

    /// <summary>
    /// Maps a company ID to its logo URL; callers can match it against ProductCompanyID on
    /// products.
    /// </summary>
    public class MiniLogosData 
    {
        /// <summary>
        /// 公司ID
        /// </summary>
        public int CompanyID { get; set; }

        /// <summary>
        /// Logo的URL
        /// </summary>
        public string LogoUrl { get; set; }
    }



    #endregion

    #region 获取方案详细信息
    /// <summary>
    /// 获取方案详细信息的请求
    /// </summary>

    public class FavrioutGroupsDetailsRequestData
    {
        /// <summary>
        /// 登入ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 商品guid的id
        /// </summary>
        public string RelationGUID { get; set; }

        /// <summary>
        /// Client OS code, using the same numbering as elsewhere: android=3, IOS=2, web=1.
        /// </summary>
        public int ClientOSType { get; set; }



    }

    /// <summary>
    /// 获取方案详细信息的返回
    /// </summary>
    public class FavrioutGroupsDetailReponseData : defaultAddData
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public FavrioutGroupsDetailReponseResultData Result { get; set; }

    }
    /// <summary>
    /// 获取方案详细信息的返回内容
    /// </summary>
    public class FavrioutGroupsDetailReponseResultData
    {
        /// <summary>
        /// 组列表
        /// </summary>
        public List<RequestGroupsData> FavoriteGroups { get; set; }

        /// <summary>
        /// Relation records for the solution, in the same shape as the favorites list entries.
        /// </summary>
        public List<FavoriteGroupRelationData> FavoriteGroupRelations { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<RequestGroupsProductsData> FavoriteGroupProducts { get; set; }

        /// <summary>
        /// 核心的优质商品
        /// </summary>
        public List<ServiceResponseProductData> CoreProducts
        {
            // CoreProducts uses ServiceResponseProductData from the referenced library; it may be
            // null when the solution has none.
            set;
            get;
        }
    }

    /// <summary>
    /// Relation entry within a solution detail response; fields match FavoriteGroupsData.
    /// </summary>
    public class FavoriteGroupRelationData
    {
        /// <summary>
        /// 收藏Id
        /// </summary>
        public int ID { get; set; }

        public string GUID { get; set; }

        public string ImageURL { get; set; }

        public int LoginCustomID { get; set; }

        public int isDownloaded { get; set; }

        public int allProIsDownloaded { get; set; }

        /// <summary>
        /// 组名，方案快照为最新快照图片名称
        /// </summary>
        public string GroupName { get; set; }
    }

    #endregion


    #region 覆盖扫描户型矢量图
    /// <summary>
    /// 覆盖扫描户型矢量图
    /// </summary>
    public class ScanCoreHouseLayoutDiagramReqeustData
    {
        /// <summary>
        /// CustomerID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 临时文件本地路径
        /// </summary>
        public string TmpFileLocalPath { get; set; }

        /// <summary>
        /// 扫描类型
        /// </summary>
        public int ScanType { get; set; }


        /// <summary>
        /// Client OS code as elsewhere: android=3, IOS=2, web=1.
        /// </summary>
        public int ClientOSType { get; set; }


    }

    /// <summary>
    /// The service returns the vector plan as a JSON string in Result.Json, which the caller parses
    /// separately.
    /// </summary>
    public class ScanCoreHouseLayoutDiagramReponseData : defaultAddData
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public ScanCoreHouseLayoutDiagramReponseResultData Result { get; set; }

    }
    
    /// <summary>
    /// 返回结果内容
    /// </summary>
    public class ScanCoreHouseLayoutDiagramReponseResultData
    {
        /// <summary>
        /// 返回的Json
        /// </summary>
        public string Json { get; set; }

        /// <summary>
        /// 实际应用的扫描类型
        /// </summary>        
        public int AppliedScanType { get; set; }
    }

    #endregion


    #region 上传文件
    /// <summary>
    /// 上传文件回调
    /// </summary>
    public class UploadFilesReponseData : defaultAddData
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<UploadFilesResultData> Result { get; set; }
    }

    /// <summary>
    /// 上传文件回调
    /// </summary>
    public class UploadFilesResultData
    {
        /// <summary>
        /// Each result links the name the client uploaded to where the server stored it and its
        /// public URL, so callers match results by ClientFileName rather than by position.
        /// </summary>
        public string ClientFileName { get; set;}

        public string ServerPathInfo { get; set; }

        public string FileUrl { get; set; }
    }
    #endregion

    #region 用户偏好的身份调查
    /// <summary>
    /// IdentityType is nullable so the identity can be sent as null instead of 0.
    /// </summary>
    public class UpdateCustomeIdentityTypeRequetData
    {
        public int CustomerID { get; set; }

        public int?  IdentityType { get; set; }
    }

    /// <summary>
    /// Separate request shapes update the address and the name on their own.
    /// </summary>
    public class UpdateIdentityAddress
    {
        public int CustomerID { get; set; }

        public string CustomerAddressDetail{get;set;}
    }

    public class UpdateIdentityName
    {
        public int CustomerID { get; set; }

        public string CustomerBasicInfoName { get; set; }
    }

     /// <summary>
    /// 渲染全景图的请求数据
    /// </summary>
    public class RenderHousePanoramaRequestData
    {
        /// <summary>
        /// CustomerID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 户型G方案的GUID
        /// </summary>
        public string SolutionGUID { get; set; }

        /// <summary>
        /// 房间GUID
        /// </summary>
        public string RoomGUID { get; set; }

        /// <summary>
        /// 图片GUID
        /// </summary>
        public string ImageGUID { get; set; }

        /// <summary>
        /// 图片URL
        /// </summary>
        public string ImageURL { get; set; }

        /// <summary>
        /// Client OS code as elsewhere: android=3, IOS=2, web=1.
        /// </summary>
        public int ClientOSType { get; set; }
    }

    /// <summary>
    /// Result is a plain string from the service rather than a nested object.
    /// </summary>
    public class RenderHousePanoramaReponseData : defaultAddData
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public string Result { get; set; }
    }

    #endregion

    /// <summary>
    /// Request to build a panorama navigation page for a solution from its rendered images;
    /// PanoImages gives the rooms in the order sent.
    /// </summary>
    public class GenerateKrPanoNavUrlRequestData
    {
        public string PanoNavStyle
        {
            get;
            set;
        }

        public string PanoNavName
        {
            get;
            set;
        }

        public int CustomerID
        {
            get;
            set;
        }

        public string SolutionGUID
        {
            get;
            set;
        }

        public string FrontCoverImageUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Background music is chosen by ID from the service's own list.
        /// </summary>
        public int BackGroundMusicID
        {
            get;
            set;
        }

        public List<PanoImagesList> PanoImages
        {
            get;
            set;
        }

    }

    /// <summary>
    /// One panorama image; CloudRenderID refers to the render job that produced it, and
    /// RoomTypeName labels it in navigation.
    /// </summary>
    public class PanoImagesList
    {
        public string SmallImageUrl 
        {
            get;
            set;
        }

        public int CloudRenderID
        {
            get;
            set;
        }

        public string RoomTypeName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Result holds the generated navigation URL as a string.
    /// </summary>
    public class GenerateKrPanoNavUrlResultData : defaultData
    {
        public string Result
        {
            get;
            set;
        }

    }

    /// <summary>
    /// 发送获取产品销售单详细信息
    /// </summary>
    public class GetProductSalePriceDetailsRequestData
    {
        /// <summary>
        /// customerId
        /// </summary>
        public int CustomerID { set; get; }

        /// <summary>
        /// productIds
        /// </summary>
        public List<int> ProductPriceIDs { set; get; }

        /// <summary>
        /// 客户端OS类型
        /// </summary>
        public int ClientOSType { get; set; }
    }

    /// <summary>
    /// 产品销售单详细信息返回结果
    /// </summary>
    public class GetProductSalePriceDetailsResponseData : defaultData
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<GetProductSalePriceDetailsResultData> Result { set; get; }
    }

    /// <summary>
    /// 产品销售单详细信息
    /// </summary>
    public class GetProductSalePriceDetailsResultData 
    {
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 产品单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 产品材质描述
        /// </summary>
        public string MaterialDescription { get; set; }

        /// <summary>
        /// 产品的priceID
        /// </summary>
        public int PriceID { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public int ProductID { get; set; }

        /// <summary>
        /// 促销价
        /// </summary>
        public double FinallyPrice { get; set; }

        /// <summary>
        /// 库存
        /// </summary>
        public int StockCount { get; set; }

        /// <summary>
        /// 销售提示总开关
        /// </summary>
        public bool CanSellStockCount { get; set; }

        /// <summary>
        /// 客户销售限制提示：客户有期初库存销售限制，需提示原因
        /// </summary>
        public string CanSellTootip { get; set; }

        /// <summary>
        /// 客户改价限制
        /// </summary>
        public bool CanModifyPrice { get; set; }

    }

    #region 日志

    /// <summary>
    /// Asks whether the service wants logs from this customer and client; the bool Result in the
    /// response gates sending.
    /// </summary>
    public class IsLogEnabledRequest
    {
        /// <summary>
        /// 客户Id
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 客户端类型（android=3,IOS=2,web=1）
        /// </summary>
        public int ClientType { get; set; }
    }

    /// <summary>
    /// Result true means logs may be sent for this customer and client.
    /// </summary>
    public class IsLogEnabledResultData : defaultData
    {
        /// <summary>
        /// result
        /// </summary>
        public bool Result { get; set; }
    }

    /// <summary>
    /// Timing record for one method call: Caller times wrap Start and End, with three checkpoints
    /// in between, so the expected order is CallerStartTime, StartTime, CheckOne, CheckTwo,
    /// CheckThree, EndTime, CallerEndTime.
    /// </summary>
    public class SendLogToServerRequest
    {
        /// <summary>
        /// Builds a log entry with every timestamp set to the creation moment, so any checkpoint
        /// the caller never overwrites shows zero elapsed time against StartTime rather than a
        /// default DateTime. Each DateTime.Now is read separately, so the eight values can differ
        /// by a few ticks, and they are local time, not UTC. CustomerID, ClientType, Parameters,
        /// DeviceInfo and VersionInfo are left unset for the caller to fill.
        /// </summary>
        internal static SendLogToServerRequest CreateRequest(string name)
        {
            SendLogToServerRequest result = new SendLogToServerRequest
            {
                MethodName = name,
                CallerStartTime = DateTime.Now,
                StartTime = DateTime.Now,
                CheckOne = DateTime.Now,
                CheckTwo = DateTime.Now,
                CheckThree = DateTime.Now,
                EndTime = DateTime.Now,
                CallerEndTime = DateTime.Now
            };
            // Returning the request before the call it measures is what lets callers stamp
            // CheckOne to CheckThree and EndTime in order as the work proceeds.
            return result;
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 客户端类型（android=3,IOS=2,web=1）
        /// </summary>
        public int ClientType { get; set; }

        /// <summary>
        /// 调用的方法名
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 调用者外层调用的时间
        /// </summary>
        public DateTime CallerStartTime { get; set; }

        /// <summary>
        /// 调用方法开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 调用方法第一个检查点时间
        /// </summary>
        public DateTime CheckOne { get; set; }

        /// <summary>
        /// 调用方法第二个检查点时间
        /// </summary>
        public DateTime CheckTwo { get; set; }

        /// <summary>
        /// 调用方法第三个检查点时间
        /// </summary>
        public DateTime CheckThree { get; set; }

        /// <summary>
        /// 调用方法结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 调用者外层结束时间
        /// </summary>
        public DateTime CallerEndTime { get; set; }

        /// <summary>
        /// 调用方法传入的参数（如果参数太大需要视情况截取一部分滤掉一部分)
        /// </summary>
        public string Parameters { get; set; }

        /// <summary>
        /// 设备的详细信息
        /// </summary>
        public string DeviceInfo { get; set; }

        /// <summary>
        /// 软件的版本信息
        /// </summary>
        public string VersionInfo { get; set; }
    }

    /// <summary>
    /// Result reports whether the log was accepted.
    /// </summary>
    public class SendLogToServerResultData : defaultData
    {
        /// <summary>
        /// result
        /// </summary>
        public bool Result { get; set; }
    }


    #endregion
    #region 用户诊断

     /// <summary>
     /// Metadata for an uploaded diagnosis archive; ZipFileName names the archive and the time
     /// range bounds what it covers.
     /// </summary>
     public class UploadAppDiagnosisRequest
    {
    		/// <summary>
		/// App ID
		/// </summary>
		public int AppID{get;set;}
								
		/// <summary>
		/// Customer the diagnosis belongs to.
		/// </summary>
		public int CustomerID{get;set;}
								
		/// <summary>
		/// 结束时间
		/// </summary>
		public System.DateTime EndTime{get;set;}
								
		/// <summary>
		/// 开始时间
		/// </summary>
		public System.DateTime StartTime{get;set;}
								
		/// <summary>
		/// 是否是崩溃诊断
		/// </summary>
		public bool IsCrashDiagnosis{get;set;}
								
		/// <summary>
		/// 是否人工诊断
		/// </summary>
		public bool IsManualDiagnosis{get;set;}
								
		/// <summary>
		/// 版本
		/// </summary>
		public string Version{get;set;}
							
	      	/// <summary>
		/// 压缩文件名
		/// </summary>
		public string ZipFileName{get;set;}
		
    }
    #endregion
