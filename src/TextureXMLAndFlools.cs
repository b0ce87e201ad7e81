/**       
* @file  TextureXMLAndFlools.cs
* @brief   
* 地板装饰XML，以及地板装饰数据
* @date 2016/2/26
* @version V1.0     
*/
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 调整效果用的
/// </summary>
public class FacsimileRealScaleEndReturnData
{
    /// <summary>
    /// The image URL with its width and height.
    /// </summary>
    public FacsimileRealScaleEndReturnData()
    { 
    }

    public string url { get; set; }
    public double width { get; set; }
    public double height { get; set; }

}

/// <summary>
/// 材质纹理
/// </summary>
public class Textures
{
    /// <summary>
    /// productIDs has no initializer, so it is null until assigned, unlike the textures list in
    /// ProductTitleData.
    /// </summary>
    public Textures()
    { }

    /// <summary>
    /// 材质的文件夹名字
    /// </summary>
    public string title { get; set; }
    /// <summary>
    /// 一个材质文件夹中的产品ID集合
    /// </summary>
    public List<string> productIDs { get; set; }

    /// <summary>
     /// 材质文件夹产品的个数
    /// </summary>
    public int productCount { get; set; }

    /// <summary>
    /// 材质文件夹的编号
    /// </summary>
    public int titleCount { get; set; }
}

/// <summary>
/// Folder list; starts empty.
/// </summary>
public class ProductTitleData
{
   public List<Textures> textures = new List<Textures>();
}
