/*
 * Saves a custom room. The save builds a ChangeType, either new or parsed from JsonValue, and
 * fills in the room name, style code and type code from the dropdowns with a fixed height of 2800.
 * It then sends "sure_ChangeRoom" to fnModifyProduce2D and refreshes the top bar drawing icon.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
///确认添加自定义模型面板
/// </summary>
public class SaveRoomPanel : UIBase
{
    public Button saveBtn;
    public Dropdown fuctionDrop, styleDrop;   
    public override void Init()
    {
        saveBtn.onClick.AddListener(Save);
        fuctionDrop.ClearOptions();
        styleDrop.ClearOptions();
        //改为中台数据
        fuctionDrop.AddOptions(RoomStyleAndType.Instance.CurrentRangeType);
        styleDrop.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);
    }
    void Save()
    {
        Close();
        ChangeType CT;
        if (string.IsNullOrEmpty(JsonValue))
        {
            CT = new ChangeType();
        }
        else
        {
            // CType parses JsonValue again on each read, so it is captured once in CT and edited
            // there.
            CT = CType;
        }
        CT.paramsAry.RoomName = fuctionDrop.captionText.text;
        CT.paramsAry.roomStyleID = RoomStyleAndType.Instance.FindRStyleCodeByName(styleDrop.captionText.text);
        CT.paramsAry.romeTypeCode = RoomStyleAndType.Instance.FindRTypeCodeByName(fuctionDrop.captionText.text);
        // The height is always 2800, whatever the parsed data held.
        CT.paramsAry.height = 2800;
        CT.methodType = "sure_ChangeRoom";
        string jsonData = JsonMapper.ToJson(CT);
        CUserInterface.userInterface.fnModifyProduce2D(jsonData);
        UIBaseManger.GetWindow<TopOpratePanel>().DrawSpriteChange();
    }
    public ChangeType CType
    {
        get
        {
            return JsonMapper.ToObject<ChangeType>(JsonValue);
        }
    }
}
