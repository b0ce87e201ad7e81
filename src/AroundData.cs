/**       
* @file  AroundData.cs
* @brief   
* 存储灵动空间的数据类
* @date 2016/2/26
* @version V1.0     
*/
using System.Collections.Generic;

/// <summary>
/// Surrounding-space entries for one main product, plus that main product's length and width.
/// </summary>
public class AroundData
{
    public AroundData()
    { 
    }

    /// <summary>
    /// 存储灵动空间的集合
    /// </summary>
    public List<HouseProAround> proAroundList = new List<HouseProAround>();
    
    /// <summary>
    /// 主产品的长
    /// </summary>
    public double MainProLength { get; set; }
    /// <summary>
    /// 主产品的宽
    /// </summary>
    public double MainProWidth { get; set; }

}
