using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 漫游的时候保存将所有对象进行编号
/// </summary>
public class RenderingAllArticle
{
    /// <summary>
    /// GUIDs of furniture collected while editing; the list starts empty.
    /// </summary>
    public RenderingAllArticle()
    {
    }

    /// <summary>
    /// 编辑的时候保存没有的家居产品编号
    /// </summary>
    public List<string> AllFurnitureGUIDList = new List<string>();
}
