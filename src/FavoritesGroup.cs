/**       
* @file  FavoritesGroup.cs
* @brief   
* 编辑收藏家
* @date 2016/3/26
* @version V1.0     
*/
using System.Collections.Generic;

/// <summary>
/// A favourites group: its surrounding-space groups and the products in the combination. Both lists
/// start empty.
/// </summary>
public class FavoritesGroup
{
    public FavoritesGroup()
    { }

    /// <summary>
    /// 收藏家的灵动空间
    /// </summary>
    public List<HouseGroupProduct> groupList = new List<HouseGroupProduct>();

    /// <summary>
    /// 组合中的产品
    /// </summary>
    public List<RoomProductDto> groupProList = new List<RoomProductDto>(); 
}
