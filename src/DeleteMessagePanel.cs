/*
 * Delete confirmation popup whose JsonValue holds a target key set by OpenSetContent. Confirm
 * sends the matching command for that key, then closes.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
//删除确认面板




public class DeleteMessagePanel : UIBase
{
    public Button closeBtn, delBtn;
    public Text text;

    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        delBtn.onClick.AddListener(() =>
        {
            // An unrecognised key sends nothing, but the panel still closes.
            switch (JsonValue)
            {
                case "2dWall":
                    Combine2DMethod("delete_WallAndPoint");
                    break;
                case "2dRoom":
                    Combine2DMethod("delete_Room");
                    break;
                case "zuhe":
                    CSencesController.Instance.ConfirmSplitGroupToU3d();
                
                    break;
            }
        
            Close();
        });
    }

    public void OpenSetContent(string str,string value)
    {
        // JsonValue is set first because the confirm handler later switches on it.
        JsonValue = value;
        base.Open(JsonValue);
        text.text = str;
    }

    private void Combine2DMethod(string str)
    {
        // The message carries only methodType, with no parameters from the selected item.
        ChangeType ctype = new ChangeType();
        ctype.methodType = str;
        string MessageValue = JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModify2DWall(MessageValue);
    }

}
