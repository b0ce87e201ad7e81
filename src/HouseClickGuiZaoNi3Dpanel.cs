/*
 * Popup panel that edits the length and height of a product read as a ChangeType from the JSON
 * given to Open. Commands are new ChangeType objects, serialized with LitJson and passed to
 * CUserInterface.userInterface.fnModifyProduce3D through CombineMethod. The fill button calls
 * fnSetGuiZaoNiFull instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class HouseClickGuiZaoNi3Dpanel : UIBase
{
    public Button closeBtn;
    public Text text;
    public Button sureBtn;
    public Button upBtn, downBtn, leftBtn, rightBtn;
    public InputField lengthInput, heightInput;
    public Button delBtn, fullBtn;
    const string exterion = "_3DWallShi";
    public override void Init()
    {
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        // Either failed range check returns before anything is sent. The margin is copied
        // unchanged from the JSON, because this panel has no margin field.
        sureBtn.onClick.AddListener(() =>
        {
            if (!ZFTools.JudgeInput(lengthInput, 10, 100000000))
            {
                return;
            }
            if (!ZFTools.JudgeInput(heightInput, 10, 9999999))
            {
                return;
            }
            ChangeType chDto = new ChangeType();
            chDto.paramsAry.length = double.Parse(lengthInput.text);
            chDto.paramsAry.height = double.Parse(heightInput.text);
            chDto.paramsAry.margin = DCPType.paramsAry.margin;
            CombineMethod("sure", chDto);
            Close();
        });

        upBtn.onClick.AddListener(() =>
        {
            FineTurning("up");
        });
        downBtn.onClick.AddListener(() =>
        {
            FineTurning("down");
        });
        leftBtn.onClick.AddListener(() =>
        {
            FineTurning("left");
        });
        rightBtn.onClick.AddListener(() =>
        {
            FineTurning("right");
        });
        delBtn.onClick.AddListener(() =>
        {
            CombineMethod("delete", new ChangeType());
            Close();
        });
        fullBtn.onClick.AddListener(() =>
        {
            CUserInterface.userInterface.fnSetGuiZaoNiFull();
        });
    }
    /// <summary>
    /// Sends just the direction in changeType on a new ChangeType, which produces the methodType
    /// "finetuning_3DWallShi".
    /// </summary>
    void FineTurning(string dir)
    {

        ChangeType chDto = new ChangeType();
        chDto.paramsAry.changeType = dir;

        CombineMethod("finetuning", chDto);
    }
    /// <summary>
    /// "sure" becomes "sure_GuiZaoNi"; every other action takes the "_3DWallShi" suffix, for
    /// example "delete_3DWallShi".
    /// </summary>
    void CombineMethod(string method, ChangeType ctype)
    {
        if (method.Equals("sure"))
        {
            ctype.methodType = method + "_GuiZaoNi";
        }
        else
        {
            ctype.methodType = string.Format("{0}{1}", method, exterion);
        }
        string key = LitJson.JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce3D(key);
    }
    public override void Open(string str)
    {
        base.Open(str);
        Initialized();
    }
    void Initialized()
    {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        text.text = DCPType.paramsAry.productID;
        // Plain ToString keeps any decimals, unlike the F0 formatting used by the other panels.
        lengthInput.text = DCPType.paramsAry.length.ToString();
        heightInput.text = DCPType.paramsAry.height.ToString();
    }
    static UnityAction ath;
    /// <summary>
    /// Re-parses JsonValue on each read, so the margin read at confirm comes from the JSON, not
    /// from any earlier edit.
    /// </summary>
    ChangeType DCPType
    {
        get
        {
            return LitJson.JsonMapper.ToObject<ChangeType>(JsonValue);
        }
    }
}
