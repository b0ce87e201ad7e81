using System.Collections.Generic;

/// <summary>
/// One 3D editor undo/redo step, with all state stored as JSON strings.
/// </summary>
public class calvovik3DUndoAndRedoData
{
    public ThreeDUndoOrRedoType type { set; get; }   //数据类型
    public string wallDtoJsonStr { set; get; }    //墙体dto数据
    /// <summary>
    /// The list properties are never initialized, so code reading them must allow for null.
    /// </summary>
    public List<string> wallDtoJsonList { set; get; }    //墙体dto数据集合 一堆     用于 更改房间 天花板 高度 地板高度之类时联动
    public string proDtoJsonStr { set; get; }    //产品dto数据
    public List<string> proDtoJsonList { set; get; }     //产品dto数据集合   一堆
    public string lastBeddingDtoJsonStr { set; get; }     //产品dto数据 垫脚线
    public string doorDtoJsonStr { set; get; }    //产品dto数据 门数据
    public string winDtoJsonStr { set; get; }     //产品dto数据 窗数据
    public string holeDtoJsonStr { set; get; }    //      孔洞数据
    public string roomDtoJson { set; get; }    //当前房间数据
    public string customImageDtoJson { set; get; }     //自定义图片数据
    public List<string> customImageDtoListJson { set; get; }    //自定义图片数据
    public string boDaXianDtoJson { set; get; }     //波打线数据
    public string ceilPartitionDtoJson { set; get; }    //天花板视角下的线数据
    public List<string> groupDtosJson { set; get; }     //波打线数据 位置改变时，需要重新计算产品在波打线的定位，需要用到波打线上在产品群组数据
    public string editJsonStr { set; get; }  //供平立切换使用
    public string houseProAroundJsonStr { set; get; }
    public string yaoXianDtoJson { set; get; }
    public List<string> yaoXianDtoList { set; get; }
}
