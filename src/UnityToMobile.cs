/// <summary>
/// unity调用移动端代码
/// 点的监听
/// </summary>
public class UnityToMobile
{
    public UnityToMobile()
    {
    }
    /// <summary>
    /// 画点添加的房间
    /// </summary>
    /// <param name="str"></param>
    /// 房间数据库中的ID
    ///{"RoomIDInDatabase":34676, "Name":"客、餐厅", "DesignRoomID":47616}
    public static void _UserDrawPointAddedNewRoom(string str)
    {
    }
}
