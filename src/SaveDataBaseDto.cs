using LitJson;

/// <summary>
/// A save request passed between the UI and the scene as JSON: DisplayType 0 saves from 2D, 1 from
/// 3D; IsShowSaveSucMsg 1 shows the success message; AutoClickSave 1 is an automatic save on exit.
/// </summary>
public class SaveDataBaseDto
{
    public SaveDataBaseDto()
    {
    }

    public SaveDataBaseDto(int displayType, int isShowSaveSucMsg)
    {
        DisplayType = displayType;
        IsShowSaveSucMsg = isShowSaveSucMsg;
    }

    public int DisplayType { get; set; }
    public int IsShowSaveSucMsg { get; set; }
    public int AutoClickSave { get; set; }

    public string toJsonStr()
    {
        return JsonMapper.ToJson(this);
    }

    public static SaveDataBaseDto toObject(string jsonStr)
    {
        return JsonMapper.ToObject<SaveDataBaseDto>(jsonStr);
    }
}
