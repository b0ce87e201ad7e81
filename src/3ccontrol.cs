/**
* @file  3ccontrol.cs 
* @brief      用于处理线上和线下，以及价格选项
*/
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 产品清单数据
/// </summary>
public class BuyProductsData
{
    /// <summary>
    /// A purchase list split into online, offline and company entries. Each list starts empty.
    /// </summary>
    public BuyProductsData()
    { }

    /// <summary>
    /// 线上要购买的产品
    /// </summary>
    public List<BuyProduct> onlineList = new List<BuyProduct>();

    /// <summary>
    /// 线下要购买的产品
    /// </summary>
    public List<BuyProduct> lineList = new List<BuyProduct>();


    /// <summary>
    /// 厂家的数据
    /// </summary>
    public List<BuyProduct> CompanyList = new List<BuyProduct>();

}

/// <summary>
/// 产品要购买的产品内容
/// </summary>
public class BuyProduct
{
    /// <summary>
    /// priceID is a string here, while ProductPriceOptionDetails holds it as an int, so values need
    /// converting between them.
    /// </summary>
    public BuyProduct()
    { }
    /// <summary>
    /// 产品的ID
    /// </summary>
    public string productID { get; set; }

    /// <summary>
    /// 产品显示的图片连接
    /// </summary>
    public string imageurl { get; set; }
    /// <summary>
    /// 产品产品的名字
    /// </summary>
    public string title { get; set; }

    /// <summary>
    /// 当前选中的属性id
    /// </summary>
    public string priceID { get; set; }

    /// <summary>
    /// 产品属性的选项
    /// </summary>
    public List<string> priceOption = new List<string>();


    /// <summary>
    /// 产品的折扣价
    /// </summary>
    public Double price { get; set; }
    /// <summary>
    /// 产品要采购的数量
    /// </summary>
    public int count { get; set; }

    /// <summary>
    /// Stores for this product; starts empty.
    /// </summary>
    public List<ProductJingXiaoShang> storeAddress = new List<ProductJingXiaoShang>();
}

/// <summary>
/// 产品属性详细数据
/// </summary>
public class ProductPriceOptionDetails
{
    /// <summary>
    /// Despite their names, Width holds the length and Height holds the width, as their docs say.
    /// BintType is a Double, while ProductPriceDetailDto.BindType is an int with the same 1/2/3
    /// codes.
    /// </summary>
    public ProductPriceOptionDetails()
    {

    }

    /// <summary>
    /// 属性的选项ID
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// 属性的guid
    /// </summary>
    public string GUID { get; set; }

    /// <summary>
    /// //颜色属性的ID
    /// </summary>
    public string PriceOptionID { get; set; }

    /// <summary>
    /// 选项显示的名字
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// 当前选项显示的图片
    /// </summary>
    public string TitleImageURL { get; set; }

    /// <summary>
    /// 当前产品的模型地址
    /// </summary>
    public string ImageU3DUrl { get; set; }
    /// <summary>
    /// 当前产品的长
    /// </summary>
    public Double Width { get; set; }
    /// <summary>
    /// 当前产品的宽
    /// </summary>
    public Double Height { get; set; }

    /// <summary>
    /// 全景漫游的时候使用的产品名字
    /// </summary>
    public string CloudRenderName { get; set; }
    
    /// <summary>
    /// 产品产品在方案编辑中的编号,跨平台打开使用
    /// </summary>
    public string ProductDraftID { get; set; }

    /// <summary>
    /// 绑定属性类型 1：单一属性， 2：选购类属性，3：配套类属性
    /// </summary>
    public Double BintType { get; set; }

    /// <summary>
    /// 当前的产品
    /// </summary>
    public int productID { get; set; }
    /// <summary>
    /// 当前产品的贴图
    /// </summary>
    public int textureID { get; set; }
    /// <summary>
    /// 当前产品选择的属性
    /// </summary>
    public int priceID { get; set; }

} 
/// <summary>
/// 产品属性信息
/// </summary>
public class ProductPriceDetailDto
{
    /// <summary>
    /// One price attribute; BindType uses 1 single, 2 optional, 3 matching.
    /// </summary>
    public ProductPriceDetailDto()
    {
    }

    /// <summary>
    /// 属性的ID
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// 属性的显示的名称
    /// </summary>
    public string title { get; set; }
    /// <summary>
    /// 绑定属性类型 1：单一属性， 2：选购类属性，3：配套类属性
    /// </summary>
    public int BindType { get; set; }
}
