/*
 * Right-side panel for a clicked 2D door or window that sends wall commands to the host. Each
 * button reads a fresh ChangeType from JsonValue, the string given to Open, and sets methodType
 * and any parameters. CombineMethod then serializes it to JSON and passes it to
 * CUserInterface.userInterface.fnModify2DWall. Open fills the length field and picks horizontal or
 * vertical nudge buttons from paramsAry.changeType.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 门和窗户-2d点击右侧面板
/// </summary>
public class ClickWindowAndDoor : UIBase
{
   public Button closeBtn;
    public Button saveBtn;
    public Button delBtn;
    public Button splitBtn;
    public Button leftBtn;
    public Button rightBtn;
    public Button topBtn;
    public Button bottomBtn;
    public Text text;
    public InputField lengthInput;

   
    public override void Init()
    {
        IsPopup = true;
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        saveBtn.onClick.AddListener(SaveClick);
        splitBtn.onClick.AddListener(() =>
        {
            // Split and delete close the panel after sending, while the four nudge buttons leave
            // it open so they can be pressed repeatedly.
            CombineMethod("separate_WallAndPoint", CType);
            Close();

        });
        delBtn.onClick.AddListener(() =>
        {
            CombineMethod("delete_WallAndPoint", CType);
            Close();

        });
        leftBtn.onClick.AddListener(() =>
        {
            // CType deserializes JsonValue on every read, so edits to cType never carry over; each
            // press starts from the values Open received.
            ChangeType cType = CType;
            cType.paramsAry.changeType = "left";
            CombineMethod("finetuning_2DWall", cType);

        }); rightBtn.onClick.AddListener(() =>
        {
            ChangeType cType = CType;
            cType.paramsAry.changeType = "right";
            CombineMethod("finetuning_2DWall", cType);

        });
        topBtn.onClick.AddListener(() =>
        {
            ChangeType cType = CType;
            cType.paramsAry.changeType = "up";
            CombineMethod("finetuning_2DWall", cType);

        });
        bottomBtn.onClick.AddListener(() =>
        {
            ChangeType cType = CType;
            cType.paramsAry.changeType = "down";
            CombineMethod("finetuning_2DWall", cType);

        });


    }

    /// <summary>
    /// 保存
    /// </summary>
    private void SaveClick()
    {
        ChangeType cType = CType;
        // Thickness is always sent as 50, whatever the incoming data held.
        cType.paramsAry.Thickness = 50;
        // If ZFTools.JudgeInput rejects the field for the bounds 10 and 100000000, nothing is sent
        // and the panel stays open.
        if (!ZFTools.JudgeInput(lengthInput, 10, 100000000))
        {
            return;
        }
        cType.paramsAry.length =double.Parse( lengthInput.text);
        
        CombineMethod("sure_WallAndPoint", cType);
        Close();

    }


    public override void Open(string str)
    {
        base.Open(str);
        UIBaseManger.AddPop(this);
        lengthInput.text = CType.paramsAry.length.ToString();
        // On the way in, changeType must hold an integer string for int.Parse; outgoing nudge
        // messages overwrite it with a direction word.
        FineTruState(int.Parse(CType.paramsAry.changeType));

    }

    private void FineTruState(int state)
    {


        // State 1 enables left and right and disables up and down; any other value, e.g. 0 or 2,
        // does the reverse.
        leftBtn.interactable = state == 1 ? true : false;
        rightBtn.interactable = state == 1 ? true : false;
        topBtn.interactable = state == 1 ? false : true;
        bottomBtn.interactable = state == 1 ? false : true;
    }

    private void CombineMethod(string str,ChangeType ct)
    {
        // Mutates the object it is given, which is safe here because every caller passes a freshly
        // deserialized copy.
        ct.methodType = str;
        string json = JsonMapper.ToJson(ct);
        CUserInterface.userInterface.fnModify2DWall(json);
    }

    private ChangeType CType
    {
        get
        {
            return JsonMapper.ToObject<ChangeType>(JsonValue);
        }

    }
}
