/// <summary>
/// Which surface a product sort belongs to, and which hit surfaces accept it during a drag.
/// </summary>
public static class TypeManager
{
    /// <summary>
    /// "wall", "floor" or "celling" for wall, floor and ceiling items and finishes; "Furniture" for
    /// everything that stands in the room.
    /// </summary>
    public static string getTag(ProduceSortList sort)
    {
        switch (sort)
        {
            case ProduceSortList.defaultMenID:
            case ProduceSortList.defaultChuangID:
            case ProduceSortList.defaultLuoDiChuangID:
            case ProduceSortList.defaultWallHole:
            case ProduceSortList.defultYangTai:
            case ProduceSortList.defaultQiangZhiID:
            case ProduceSortList.defaultQiangZhuanID:
            case ProduceSortList.defaultTiJiaoXian:
            case ProduceSortList.defaultDingXian:
            case ProduceSortList.defaultYaoXian:
            case ProduceSortList.defaultZaoXinQiang:
            case ProduceSortList.defaultZhengQiang:
            case ProduceSortList.defaultGuiZaoNiSuCai:
            case ProduceSortList.defaultGuiZaoNiCaiZhi:
            case ProduceSortList.defaultGuaHuaID:
            case ProduceSortList.defaultWallDengID:
            case ProduceSortList.defaultChuangLianID:
                return "wall";
            case ProduceSortList.defaultDiBanID:
            case ProduceSortList.defaultDiZhuanID:
            case ProduceSortList.defaultPinHua:
            case ProduceSortList.defaultBoDaXian:
                return "floor";
            case ProduceSortList.defaultTianHuaBanID:
            case ProduceSortList.defaultShiGaoXian:
            case ProduceSortList.defaultDiaoDing:
            case ProduceSortList.defaultDingQi:
            case ProduceSortList.defaultKouBan:
            case ProduceSortList.defaultDiaoDengID:
            case ProduceSortList.defaultXiDingDengID:
                return "celling";
            default:
                return "Furniture";
        }
    }

    /// <summary>
    /// Whether a dragged finish of this sort may land on a surface with this tag. Waistline and
    /// floor-border partitions take the finishes of their wall or floor; a product whose hit object
    /// is named Furniture_XNT (a beam or column face) counts as a wall; standing furniture lands on floors.
    /// </summary>
    public static bool checkType(ProduceSortList sort, string tag, string objName)
    {
        if (string.IsNullOrEmpty(tag))
        {
            return false;
        }
        string surface = getTag(sort);
        switch (tag.ToLower())
        {
            case "wall":
            case "wallmesh":
                return surface == "wall";
            case "floor":
                return surface == "floor" || surface == "Furniture";
            case "celling":
            case "ceilingpartitionfloor":
            case "sgxfloor":
                return surface == "celling";
            case "yaoxianfenqu":
                return sort == ProduceSortList.defaultQiangZhiID || sort == ProduceSortList.defaultQiangZhuanID
                    || sort == ProduceSortList.defaultYaoXian || sort == ProduceSortList.defaultGuiZaoNiSuCai
                    || sort == ProduceSortList.defaultGuiZaoNiCaiZhi;
            case "bodaxianfenqu":
                return sort == ProduceSortList.defaultDiBanID || sort == ProduceSortList.defaultDiZhuanID
                    || sort == ProduceSortList.defaultBoDaXian || sort == ProduceSortList.defaultPinHua;
            case "furniture":
                return objName == "Furniture_XNT" && surface == "wall";
            default:
                return false;
        }
    }
}
