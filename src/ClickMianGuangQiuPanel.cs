/*
 * Edits one clicked light sized by a single radius. Open fills the radius, floor-distance, color,
 * name and brightness fields from the panel's JSON. The six move buttons send fnWeiTiaoLight
 * requests through ChangePosAndRot, and Save, Copy and Delete send fnChangeLight requests.
 * brightIndex holds the brightness to send. The slider updates it, and the preset toggles move the
 * slider. No rotation buttons are wired, so every request built here has type 1.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickMianGuangQiuPanel : UIBase
{
    public Button closeBtn;
    public Text nameText;
    public Button sureBtn;
    private Toggle[] lightToggle;
    public ToggleGroup lightBrightGroup;
    public Toggle orderToggle;
    public InputField radiusInput;
    public InputField disInput;
    public Image image;
    public DragSelectColor dragColor;
    public InputField posInput;
    public Button miusXPosBtn;
    public Button addXPosBtn;
    public Button miusYPosBtn;
    public Button addYPosBtn;
    public Button miusZPosBtn;
    public Button addZPosBtn;
    public Button copyBtn;
    public Button delBtn;
    public GameObject order;
    public GameObject effect;
    public GameObject move;
    /// <summary>
    /// Cloned for each move request. cldto is the object serialized for Save, Copy and Delete.
    /// </summary>
    WeiTiaoOrXuanZhuanLightDto wdto;
    ChangeLightDto cldto;
    private int brightIndex;
    public Slider lightSlider;
    public Text lightText;
    public Toggle useAllToggle;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() => Close());
        // Cleared here and again in Open, so "apply to all" starts off in each session.
        useAllToggle.isOn = false;
        sureBtn.onClick.AddListener(() =>
        {
            // Unlike the size-based panel, no JudgeInput check runs before saving. A non-numeric
            // disInput makes double.Parse in ChangeSizeAndBright throw.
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
            ChangePosAndRot("sub", "y", 1);
        });
        addYPosBtn.onClick.AddListener(() =>
        {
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

        copyBtn.onClick.AddListener(() => { DeletAndCopy("Copy"); });
        // Only Delete closes the panel afterwards.
        delBtn.onClick.AddListener(() => { DeletAndCopy("Delete"); Close(); });

        // The true argument includes toggles on inactive objects.
        lightToggle = transform.Find("ShowPanel/lightEffect/brightGroup").GetComponentsInChildren<Toggle>(true);
        foreach (var item in lightToggle)
        {
            item.onValueChanged.AddListener(BrightLightChange);
        }

        orderToggle.onValueChanged.AddListener((n) =>
        {
            // Showing the order pane on activation also hides the effect and move panes.
            if (n)
            {
                order.SetActive(true);
                effect.SetActive(false);
                move.SetActive(false);
            }
        });


        order.SetActive(true);
        effect.SetActive(false);
        move.SetActive(false);

        wdto = new WeiTiaoOrXuanZhuanLightDto();
        cldto = new ChangeLightDto();
        lightSlider.onValueChanged.AddListener((a) =>
        {
            // Truncated to int before it is stored and shown.
            brightIndex = (int)lightSlider.value;
            lightText.text = brightIndex.ToString();
        });
    }

    /// <summary>
    /// Re-parses JsonValue on each access.
    /// </summary>
    public DoubleTapLightDto DType { get { return JsonMapper.ToObject<DoubleTapLightDto>(JsonValue); } }
    public override void Open(string str)
    {
        base.Open(str);
        useAllToggle.isOn = false;
        IsPopup = true;
        UIBaseManger.AddPop(this);
        // Only the first part of size is read as the radius, so "50_50" shows 50.
        var sizeSplit = DType.clickLight.size.Split('_');
        radiusInput.text = string.Format("{0:F0}", sizeSplit[0]);
        disInput.text = string.Format("{0:F0}", DType.clickLight.marginFloor);
        var item = RoomStyleAndType.Instance[DType.clickLight.lightType];
        nameText.text = item.Name;
        var colorSplit = DType.clickLight.color.Split('_');
        // Converts the 0–255 stored channels to Unity's 0–1 color range.
        image.color = new Color(float.Parse(colorSplit[0]) / 255f, float.Parse(colorSplit[1]) / 255f, float.Parse(colorSplit[2]) / 255f, 1);
        // A direct Invoke resets the panes even when orderToggle is already on, since an unchanged
        // isOn raises no event.
        orderToggle.onValueChanged.Invoke(true);
        orderToggle.isOn = true;
        // This panel uses a fixed 1–100 range, set before value so the stored brightness is not
        // clamped to an old range.
        lightSlider.maxValue = 100;
        lightSlider.minValue = 1;
        brightIndex = DType.clickLight.brightness;
        lightSlider.value = brightIndex;
    }
    /// <summary>
    /// Looks up a brightness number from the checked preset's Label text and the light type, then
    /// moves the slider so its listener updates brightIndex and the label.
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
        // Sends cldto with only ChangeType set here, keeping whatever other fields it holds.
        ChangeLightDto tmpChangeLightDto = cldto;
        tmpChangeLightDto.ChangeType = type;
        var str = JsonMapper.ToJson(tmpChangeLightDto);
        CUserInterface.userInterface.fnChangeLight(str);
    }

    void ChangeSizeAndBright(string type)
    {
        ChangeLightDto tmpChangeLightDto = cldto;
        // The radius fills both halves of size: "50" gives "50_50".
        tmpChangeLightDto.size = string.Format("{0:F0}_{1:F0}", radiusInput.text, radiusInput.text);
        tmpChangeLightDto.marginFloor = double.Parse(disInput.text);
        tmpChangeLightDto.ChangeType = type;
        Color color = image.color;
        // Rounds the 0–1 channels scaled to 0–255: (1, 0.2, 0) gives "255_51_0".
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
        WeiTiaoOrXuanZhuanLightDto tmpWeiTiaoOrXuanZhuanLightDto = wdto.Clone();
        tmpWeiTiaoOrXuanZhuanLightDto.action = action;
        tmpWeiTiaoOrXuanZhuanLightDto.zhouXiang = axis;
        tmpWeiTiaoOrXuanZhuanLightDto.GUID = DType.clickLight.GUID;
        tmpWeiTiaoOrXuanZhuanLightDto.type = type;

        // Only type 1 reads posInput. Any other type would leave num as cloned from wdto.
        if (type == 1)
        {
            int tmpValue;
            if (int.TryParse(posInput.text , out tmpValue))
            {
                if (tmpValue < 0)
                {
                    // Negative steps are refused with an alert. Text that is not an integer is
                    // dropped silently below.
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
