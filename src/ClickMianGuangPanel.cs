/*
 * Edits one clicked light. Open reads the panel's JSON (through DType) and fills in the length,
 * width, floor distance, color, name and brightness controls. The twelve move and rotate buttons
 * go through ChangePosAndRot, which sends a request to fnWeiTiaoLight. Save, Copy and Delete go
 * through ChangeSizeAndBright or DeletAndCopy, which send to fnChangeLight. The brightness that
 * gets sent is held in brightIndex. The slider listener keeps it in step, and the preset toggles
 * change it by moving the slider.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickMianGuangPanel : UIBase
{
    public Button closeBtn;
    public Text nameText;
    public Button sureBtn;
    private Toggle[] lightToggle;
    public ToggleGroup lightBrightGroup;
    public Toggle orderToggle;
    public InputField lengthInput;
    public InputField widthInput;
    public InputField disInput;
    public Image image;
    public InputField posInput;
    public Button miusXPosBtn;
    public Button addXPosBtn;
    public Button miusYPosBtn;
    public Button addYPosBtn;
    public Button miusZPosBtn;
    public Button addZPosBtn;
    public InputField rotInput;
    public Button miusXRotBtn;
    public Button addXRotBtn;
    public Button miusYRotBtn;
    public Button addYRotBtn;
    public Button miusZRotBtn;
    public Button addZRotBtn;
    public Button copyBtn;
    public Button delBtn;
    public GameObject order;
    public GameObject effect;
    public GameObject move;
    /// <summary>
    /// wdto is only cloned as a template for each move or rotate request. cldto is the object
    /// filled and serialized for Save, Copy and Delete.
    /// </summary>
    WeiTiaoOrXuanZhuanLightDto wdto;
    ChangeLightDto cldto;
    /// <summary>
    /// The brightness that Save sends. Open, the slider listener and BrightLightChange all write
    /// it.
    /// </summary>
    private int brightIndex;
    public Slider lightSlider;
    public Text lightText;
    public Toggle useAllToggle;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() => Close());
        // Starts unchecked so "apply to all" never carries over into a new editing session. Open
        // resets it as well.
        useAllToggle.isOn = false;
        sureBtn.onClick.AddListener(() =>
        {
            // Saves only when both JudgeInput calls pass. disInput is not checked here, so
            // ChangeSizeAndBright's double.Parse decides what happens to it.
            if (!ZFTools.JudgeInput(lengthInput) || !ZFTools.JudgeInput(widthInput)) return;
            ChangeSizeAndBright("Save");
            Close();
        });
        #region 移动位置
        miusXPosBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("sub", "x", 1);
        });
        addXPosBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("add", "x", 1);
        });
        miusYPosBtn.onClick.AddListener(() =>
        {
            // The Y buttons also move the floor-distance field by the step: 100 with a step of 20
            // becomes 80. int.Parse throws if either field is not a whole number, and this runs
            // before ChangePosAndRot checks the step.
            disInput.text = (int.Parse(disInput.text) - int.Parse(posInput.text)).ToString();
            ChangePosAndRot("sub", "y", 1);
        });
        addYPosBtn.onClick.AddListener(() =>
        {
            disInput.text = (int.Parse(disInput.text) + int.Parse(posInput.text)).ToString();
            ChangePosAndRot("add", "y", 1);
        });
        miusZPosBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("sub", "z", 1);
        });
        addZPosBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("add", "z", 1);
        });
        #endregion
        #region 旋转
        miusXRotBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("sub", "x", 2);
        });
        addXRotBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("add", "x", 2);
        });
        miusYRotBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("sub", "y", 2);
        });
        addYRotBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("add", "y", 2);
        });
        miusZRotBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("sub", "z", 2);
        });
        addZRotBtn.onClick.AddListener(() =>
        {
            ChangePosAndRot("add", "z", 2);
        });
        #endregion

        copyBtn.onClick.AddListener(() => { DeletAndCopy("Copy"); });
        // Delete closes the panel after sending the request, while Copy leaves it open.
        delBtn.onClick.AddListener(() => { DeletAndCopy("Delete"); Close(); });

        // Passing true also collects toggles under inactive objects, so every preset is wired even
        // if its object is hidden.
        lightToggle = transform.Find("ShowPanel/lightEffect/brightGroup").GetComponentsInChildren<Toggle>(true);
        foreach (var item in lightToggle)
        {
            item.onValueChanged.AddListener(BrightLightChange);
        }

        orderToggle.onValueChanged.AddListener((n) =>
        {
            // Only the switch to on does anything. It shows the order pane and hides the effect
            // and move panes.
            if (n)
            {
                order.SetActive(true);
                effect.SetActive(false);
                move.SetActive(false);
                orderToggle.isOn = true;
            }
        });


        order.SetActive(true);
        effect.SetActive(false);
        move.SetActive(false);

        wdto = new WeiTiaoOrXuanZhuanLightDto();
        cldto = new ChangeLightDto();
        lightSlider.onValueChanged.AddListener((a) =>
        {
            // The slider value is cast to int, so a fractional value is truncated: 37.6 gives 37.
            brightIndex = (int)lightSlider.value;
            lightText.text = brightIndex.ToString();
        });
    }

    /// <summary>
    /// Deserializes JsonValue again on every access, so each use inside Open parses it afresh.
    /// </summary>
    public DoubleTapLightDto DType { get { return JsonMapper.ToObject<DoubleTapLightDto>(JsonValue); } }
    public override void Open(string str)
    {
        base.Open(str);
        useAllToggle.isOn = false;
        IsPopup = true;
        UIBaseManger.AddPop(this);
        // size is an underscore-joined pair, where "300_200" fills length 300 and width 200. A
        // value without '_' makes sizeSplit[1] throw.
        var sizeSplit = DType.clickLight.size.Split('_');
        lengthInput.text = string.Format("{0:F0}", sizeSplit[0]);
        widthInput.text = string.Format("{0:F0}", sizeSplit[1]);
        disInput.text = string.Format("{0:F0}", DType.clickLight.marginFloor);
        var item = RoomStyleAndType.Instance[DType.clickLight.lightType];
        nameText.text = item.Name;
        var colorSplit = DType.clickLight.color.Split('_');
        // Stored color channels are 0–255 and are scaled to Unity's 0–1 range: "255_51_0" becomes
        // (1, 0.2, 0).
        image.color = new Color(float.Parse(colorSplit[0]) / 255f, float.Parse(colorSplit[1]) / 255f, float.Parse(colorSplit[2]) / 255f, 1);
        // Invoked directly because setting isOn to a value it already has raises no event. This
        // way the order pane is shown again on every open.
        orderToggle.onValueChanged.Invoke(true);
        orderToggle.isOn = true;
        // The range is set before the value, because Slider clamps value to the current min and
        // max.
        lightSlider.maxValue = item.LightMaxValue;
        lightSlider.minValue = item.LightMinValue;
        brightIndex = DType.clickLight.brightness;
        lightSlider.value = brightIndex;
    }
    /// <summary>
    /// Runs on every change of any preset toggle, on or off, and ignores state. The checked
    /// toggle's Label text and the light type select a brightness number, which is applied by
    /// moving the slider so the slider listener updates brightIndex and lightText.
    /// </summary>
    private void BrightLightChange(bool state)
    {
        foreach (var item in lightBrightGroup.ActiveToggles())
        {
            if (item.isOn)
            {
                var lightName = item.transform.Find("Label").GetComponent<Text>().text;
                brightIndex = RoomStyleAndType.Instance.GetLightBrightNumberByName(lightName, DType.clickLight.lightType);
                lightSlider.value = brightIndex;
            }
        }
    }

    /// <summary>
    /// 设置删除或复制
    /// </summary>
    /// <param name="type"></param>
    void DeletAndCopy(string type)
    {
        // Only ChangeType is set here. All other fields are whatever cldto already holds.
        ChangeLightDto tmpChangeLightDto = cldto;
        tmpChangeLightDto.ChangeType = type;
        var str = JsonMapper.ToJson(tmpChangeLightDto);
        CUserInterface.userInterface.fnChangeLight(str);
    }

    void ChangeSizeAndBright(string type)
    {
        ChangeLightDto tmpChangeLightDto = cldto;
        // The texts are inserted as typed: "300" and "200" give "300_200".
        tmpChangeLightDto.size = string.Format("{0:F0}_{1:F0}", lengthInput.text, widthInput.text);
        tmpChangeLightDto.marginFloor = double.Parse(disInput.text);
        tmpChangeLightDto.ChangeType = type;
        Color color = image.color;
        // Converts back to 0–255 and rounds: (1, 0.2, 0) gives "255_51_0".
        var colorStr = string.Format("{0:F0}_{1:F0}_{2:F0}", color.r * 255f, color.g * 255f, color.b * 255f);
        if (!string.IsNullOrEmpty(colorStr))
        {
            tmpChangeLightDto.color = colorStr;
        }
        tmpChangeLightDto.brightness = brightIndex;
        if (useAllToggle.isOn)
        {
            tmpChangeLightDto.isUseAll = true;
        }
        else
        {
            tmpChangeLightDto.isUseAll = false;
        }
        var str1 = JsonMapper.ToJson(tmpChangeLightDto);
        CUserInterface.userInterface.fnChangeLight(str1);
    }

    void ChangePosAndRot(string action, string axis, int type)
    {
        // Each request starts from a clone of wdto, then gets the action, axis, target GUID and
        // kind (1 = position, 2 = rotation).
        WeiTiaoOrXuanZhuanLightDto tmpWeiTiaoOrXuanZhuanLightDto = wdto.Clone();
        tmpWeiTiaoOrXuanZhuanLightDto.action = action;
        tmpWeiTiaoOrXuanZhuanLightDto.zhouXiang = axis;
        tmpWeiTiaoOrXuanZhuanLightDto.GUID = DType.clickLight.GUID;
        tmpWeiTiaoOrXuanZhuanLightDto.type = type;

        // Position steps are read from posInput, and rotation steps from rotInput.
        if (type == 1)
        {
            int tmpValue;
            if (int.TryParse(posInput.text, out tmpValue))
            {
                // A negative step shows an alert and sends nothing. The direction comes from
                // action, not from the sign.
                if (tmpValue < 0)
                {
                    PCController.pcController.showAlertMessage("请输入正确的数");
                    return;
                }
                tmpWeiTiaoOrXuanZhuanLightDto.num = tmpValue;
            }
            else
            {
                // Text that is not an integer is dropped without an alert.
                return;
            }
        }
        else
        {
            int tmpValue;
            if (int.TryParse(rotInput.text, out tmpValue))
            {
                if (tmpValue < 0)
                {
                    PCController.pcController.showAlertMessage("请输入正确的数");
                    return;
                }
                tmpWeiTiaoOrXuanZhuanLightDto.num = tmpValue;
            }
            else
            {
                return;
            }
        }
        var str = JsonMapper.ToJson(tmpWeiTiaoOrXuanZhuanLightDto);
        CUserInterface.userInterface.fnWeiTiaoLight(str);
    }
}
