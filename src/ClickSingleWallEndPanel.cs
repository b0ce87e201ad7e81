/*
 * Edits the length and angle of a single wall end. Open shows both values from the panel's JSON
 * rounded to whole numbers. Save writes them back into a freshly parsed ChangeType, clears
 * methodType and sends it to fnModifyDrawWallEdit.
 */
using LitJson;
using UnityEngine.UI;

public class ClickSingleWallEndPanel : UIBase
{
    public Button closeBtn;
    public Button sureBtn;
    public InputField lengthInput;
    public InputField angleInput;
    public override void Init()
    {
        IsPopup = true;
        closeBtn.onClick.AddListener(() => Close());

        sureBtn.onClick.AddListener(() =>
        {
            // CType parses JsonValue anew, so editing t leaves the stored JSON unchanged.
            ChangeType t = CType;
            // Nothing is sent, and the panel stays open, unless both fields pass JudgeInput.
            if (ZFTools.JudgeInput(lengthInput) && ZFTools.JudgeInput(angleInput))
            {
                t.paramsAry.length = double.Parse(lengthInput.text);
                t.paramsAry.angle = double.Parse(angleInput.text);

                t.methodType = string.Empty;
                var str = JsonMapper.ToJson(t);//直接请求设计器
                CUserInterface.userInterface.fnModifyDrawWallEdit(str);

                Close();
            }
        });
    }

    public ChangeType CType { get { return JsonMapper.ToObject<ChangeType>(JsonValue); } }
    public override void Open(string str)
    {
        base.Open(str);
        IsPopup = true;
        UIBaseManger.AddPop(this);
        // "F0" rounds to whole numbers: 2450.6 shows as 2451.
        lengthInput.text = CType.paramsAry.length.ToString("F0");
        angleInput.text = CType.paramsAry.angle.ToString("F0");
    }

}
