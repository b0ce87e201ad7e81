/**       
* @file  Wucai.cs
* @brief   
* 物材
* @date 2016/7/18
* @version V1.0     
*/

public class Wucai
{
    /// <summary>
    /// A material line: price and area are stored with the displayed amount. Nothing here computes
    /// amount from the other two.
    /// </summary>
    public Wucai()
    { }

    /// <summary>
    /// 图片的连接
    /// </summary>
    public string imagepath { get; set; }
    /// <summary>
    /// 产品的ID
    /// </summary>
    public int productID { get; set; }

    /// <summary>
    /// 墙漆的真实价格
    /// </summary>
    public double price { get; set; }

    /// <summary>
    /// 墙面积的总面积
    /// </summary>
    public double area { get; set; }
    /// <summary>
    /// 计算之后显示的总价
    /// </summary>
    public double amount { get; set; }
    /// <summary>
    /// 进行修改后的Colors
    /// </summary>
    public string wallpaintRGB { get; set; }

    /// <summary>
    /// 判断是否显示价格
    /// </summary>
    public bool IfShowPrice { get; set; }

    /// <summary>
    /// Display name; no initial value.
    /// </summary>
    public string name { get; set; }

}
