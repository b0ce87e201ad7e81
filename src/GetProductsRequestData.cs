using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity can show and save it; public fields are the request body, so renaming a
/// field changes the name sent to the service.
/// </summary>
[System.Serializable]
public class GetProductsRequestData
{

    /// <summary>
    /// 客户ID
    /// </summary>
    public int CustomerID;

    /// <summary>
    /// 只有产品入口传true
    /// </summary>
    public bool IsProductPortal;
    /// <summary>
    /// 0=全部产品， 1=参考款式
    /// </summary>
    public int PurposeType;
    /// <summary>
    /// 价格范围
    /// </summary>
    public double FromPrice;
    /// <summary>
    /// 价格范围
    /// </summary>
    public double ToPrice;
    /// <summary>
    /// 搜索关键字
    /// </summary>
    public string SearchKey;

    /// <summary>
    /// 页码
    /// </summary>
    public int PageIndex;
    /// <summary>
    /// 每页记录数
    /// </summary>
    public int PageSize;
    /// <summary>
    /// 分类目录路径中所有分类ID列表，多级分类ID之间用保分号隔开
    /// </summary>
    public List<int> ProductCategoryCIDs;

    /// <summary>
    /// 排序方式
    /// </summary>
    public int OrderByType;
    /// <summary>
    /// Only reverses the order chosen by OrderByType; it has no effect of its own.
    /// </summary>
    public bool IsDescending;
    /// <summary>
    /// 材质查询 （以-或者、为连接）
    /// </summary>
    public string Meterial;

    /// <summary>
    /// 品牌查询
    /// </summary>
    public string BrandName;

    /// <summary>
    /// 风格查询
    /// </summary>
    public string Style;

    /// <summary>
    /// 颜色查询
    /// </summary>
    public string ColorName;

    /// <summary>
    /// 是否只显示可以进行3D操作的产品
    /// </summary>
    public bool isShowIn3D;

    /// <summary>
    /// 客制化分类 1、圆床扁床 2、沙发组合 3、茶几边几 4、餐桌餐椅
    /// </summary>
    public string CustomCategory;

    /// <summary>
    /// 是否只显示我最喜爱
    /// </summary>
    public bool IsOlnyCustomerFavorite;
    /// <summary>
    /// 查询需要审核的产品
    /// </summary>
    public bool? IsOnlyPendingProductModelTest;

    /// <summary>
    /// 附加属性查询
    /// </summary>
    public List<ExtraValue> ProdutExtraValues;

    /// <summary>
    /// 查询分类ID串
    /// </summary>
    public int? ClientMenuID;

    /// <summary>
    /// Fields without a summary are still sent; leaving them unset sends zero, null or an empty
    /// value rather than omitting them.
    /// </summary>
    public int ClientOSType;
    public int? BrandID;
    public string SeriesName;
    public string SeriesID;
    public int DeviceType;
    /// <summary>
    /// Can carry the ID returned when an execution log is started, tying this search to that log
    /// entry.
    /// </summary>
    public long ExecutionLogID;
}

/// <summary>
/// 附加属性查询
/// </summary>
[System.Serializable]
public class ExtraValue
{
    /// <summary>
    /// 属性名
    /// </summary>
    public string[] Values;

    /// <summary>
    /// 属性ID
    /// </summary>
    public int ExtraConfID;
}
