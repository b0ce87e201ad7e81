/*
 * Picks the smart-room builder for a room type. The type recorded on the matching room of the
 * template house wins over the current room's type. Only one type yields a builder.
 */
using System.Collections.Generic;

/// <summary>
/// 按房间类型给出智能房间的布置器；还没有布置器的房间类型返回 null（前端提示稍后开放）
/// </summary>
public static class AiRoomBuliderFactory
{
    /// <summary>
    /// 儿童房的房间类型编号
    /// </summary>
    private const string ChildrenRoomType = "115";

    public static AIRoomBuilderBase getBuilder(HouseLayoutSolutionDto AIHouseDto, string AIRoomGUID, RoomDto addRoomDto, List<Products> allProducts, List<string> createProductIDs)
    {
        if (AIHouseDto == null || addRoomDto == null)
        {
            return null;
        }
        // 房间类型以样板间的为准，样板间房间没写类型时用当前房间（已改成样板间类型）的
        string roomType = addRoomDto.romeTypeCode;
        if (AIHouseDto.RoomList != null)
        {
            foreach (RoomDto room in AIHouseDto.RoomList)
            {
                if (room != null && room.gUID == AIRoomGUID && !string.IsNullOrEmpty(room.romeTypeCode))
                {
                    roomType = room.romeTypeCode;
                    break;
                }
            }
        }
        // Any type other than ChildrenRoomType, including a null or empty one, falls through to
        // null.
        switch (roomType)
        {
            case ChildrenRoomType:
                // Null product and ID lists are replaced with empty ones, so the builder always
                // receives non-null collections.
                return new AIRoomChildren(AIHouseDto, AIRoomGUID, addRoomDto, allProducts ?? new List<Products>(), createProductIDs ?? new List<string>());
            default:
                return null;
        }
    }
}
