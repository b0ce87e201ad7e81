/*
 * Drives the popup for a clicked light. Open parses DoubleTapLightDto from the panel's JSON to
 * fill the distance field, the name, the color swatch, the palette image and the brightness
 * slider. Save, copy and delete send the one reused ChangeLightDto through fnChangeLight. Step
 * moves and rotations send a clone of WeiTiaoOrXuanZhuanLightDto through fnWeiTiaoLight.
 * brightIndex is the brightness sent on save, and both the slider and the brightness toggles write
 * to it.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickLightPanel : UIBase
{
    public Button closeBtn;
    public Text nameText;
    public Button sureBtn;

    public RawImage sePanImage;
    public Texture2D defSePan;
    public Texture2D MianGuangBuGuangSePan;
    public Texture2D SheDengTongDengSePan;

    /// <summary>
    /// Filled in Init from the brightGroup children, including inactive ones. Every toggle calls
    /// BrightLightChange.
    /// </summary>
    Toggle[] lightToggle;

    public ToggleGroup lightBrightGroup;

    public Toggle orderToggle;
    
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

    public GameObject order;//挂墙 天幕
    public GameObject effect;//灯效
    public GameObject move;//灯光位移

    /// <summary>
    /// Parses JsonValue on every access, so each read returns a new object.
    /// </summary>
    public DoubleTapLightDto DType
    {
        get
        {


            return JsonMapper.ToObject<DoubleTapLightDto>(JsonValue);
        }
    }

    /// <summary>
    /// wdto is a template cloned for each step request. cldto is a single instance reused for every
    /// save, copy and delete, so fields set by an earlier save stay in it.
    /// </summary>
    WeiTiaoOrXuanZhuanLightDto wdto;
    ChangeLightDto cldto;

    int brightIndex;

    public Slider lightSlider;
    public Text lightText;
    public Toggle useAllToggle;
    public override void Init()
    {
        closeBtn.onClick.AddListener(() => {
            
            Close();
        });

        useAllToggle.isOn = false;

        sureBtn.onClick.AddListener(() =>{
            

            ChangeSizeAndBright("Save");

            Close();
        });

        miusXPosBtn.onClick.AddListener(() => {
            ChangePosAndRot("sub", "x", 1);
        });

        addXPosBtn.onClick.AddListener(() => {
            ChangePosAndRot("add", "x", 1);
        });

        miusYPosBtn.onClick.AddListener(() => {
            // Moving along y also shifts the shown distance by the step, for example distance 2400
            // with step 10 becomes 2390. int.Parse throws on non-integer text, and in that case
            // the step is not sent.
            disInput.text = (int.Parse(disInput.text) - int.Parse(posInput.text)).ToString();
            ChangePosAndRot("sub", "y", 1);
        });

        addYPosBtn.onClick.AddListener(() => {
            disInput.text = (int.Parse(disInput.text) + int.Parse(posInput.text)).ToString();
            ChangePosAndRot("add", "y", 1);
        });

        miusZPosBtn.onClick.AddListener(() => {
            ChangePosAndRot("sub", "z", 1);
        });

        addZPosBtn.onClick.AddListener(() => {
            ChangePosAndRot("add", "z", 1);
        });

        miusXRotBtn.onClick.AddListener(() => {
            ChangePosAndRot("sub", "x", 2);
        });

        addXRotBtn.onClick.AddListener(() => {
            ChangePosAndRot("add", "x", 2);
        });

        miusYRotBtn.onClick.AddListener(() => {
            ChangePosAndRot("sub", "y", 2);
        });

        addYRotBtn.onClick.AddListener(() => {
            ChangePosAndRot("add", "y", 2);
        });

        miusZRotBtn.onClick.AddListener(() => {
            ChangePosAndRot("sub", "z", 2);
        });

        addZRotBtn.onClick.AddListener(() => {
            ChangePosAndRot("add", "z", 2);
        });

        copyBtn.onClick.AddListener(() => {
            DeletAndCopy("Copy");
        });

        delBtn.onClick.AddListener(() => {
            DeletAndCopy("Delete");
            Close();
        });

        // The path is relative to this panel's transform. The true argument includes toggles under
        // inactive objects.
        lightToggle = transform.Find("ShowPanel/lightEffect/brightGroup").GetComponentsInChildren<Toggle>(true);

        foreach(var n in lightToggle)
        {
            n.onValueChanged.AddListener(BrightLightChange);
        }

        orderToggle.onValueChanged.AddListener(n => {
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

        // Keeps brightIndex and its label in step with the slider, truncating the float value to
        // an int.
        lightSlider.onValueChanged.AddListener(a => {
            brightIndex = (int)lightSlider.value;
            lightText.text = brightIndex.ToString();
        });
    }

    public override void Open(string str)
    {
        base.Open(str);

        useAllToggle.isOn = false;
        IsPopup = true;
        UIBaseManger.AddPop(this);

        // The distance is shown rounded to a whole number.
        disInput.text = string.Format("{0:F0}", DType.clickLight.marginFloor);

        var enumType =RoomStyleAndType .Instance [DType .clickLight .lightType ];
        nameText.text = enumType.Name;

        var rgb = DType.clickLight.color.Split('_');
        // The color arrives as "r_g_b" with 0–255 parts. Each part is divided by 255, for example
        // "255_128_0" becomes (1, 0.502, 0).
        image.color = new Color(float.Parse(rgb[0]) / 255, float.Parse(rgb[1]) / 255, float.Parse(rgb[2]) / 255, 1);

        orderToggle.onValueChanged.Invoke(true);

        orderToggle.isOn = true;

        // The palette image is chosen by lightType. Listed codes pick one of two textures, and any
        // other code gets SheDengTongDengSePan.
        if (DType.clickLight.lightType == "201" || DType.clickLight.lightType == "203" || DType.clickLight.lightType == "111")
        {
            sePanImage.texture = MianGuangBuGuangSePan;
        }
        else if (DType.clickLight.lightType == "101" || DType.clickLight.lightType == "102" || DType.clickLight.lightType == "103" || DType.clickLight.lightType == "104" || DType.clickLight.lightType == "105" || DType.clickLight.lightType == "106" || DType.clickLight.lightType == "107")
        {
            sePanImage.texture = defSePan;
        }
        else
        {
            sePanImage.texture = SheDengTongDengSePan;
        }

        // The range is set before the value, so the slider clamps the stored brightness into this
        // light type's range. When the value changes, the slider listener rewrites brightIndex and
        // the label.
        lightSlider.maxValue = enumType.LightMaxValue;
        lightSlider.minValue = enumType.LightMinValue;
        brightIndex = DType.clickLight.brightness;
        lightSlider.value = brightIndex;
    }

    /// <summary>
    /// Runs on every toggle change, both on and off. The label text of the active toggle is mapped
    /// by RoomStyleAndType to a brightness number for this light type and pushed into the slider.
    /// </summary>
    void BrightLightChange(bool state)
    {
        foreach (var n in lightBrightGroup.ActiveToggles())
        {
            if (n.isOn)
            {
                var name = n.transform.Find("Label").GetComponent<Text>().text;
                brightIndex = RoomStyleAndType.Instance.GetLightBrightNumberByName(name, DType.clickLight.lightType);
                lightSlider.value = brightIndex;
            }
        }
    }

    /// <summary>
    /// Sets only ChangeType on the shared cldto, so any fields left from an earlier save in this
    /// session are sent too.
    /// </summary>
    void DeletAndCopy(string type)
    {
        var ChangeType = cldto;

        ChangeType.ChangeType = type;

        var json = LitJson.JsonMapper.ToJson(ChangeType);
        CUserInterface.userInterface.fnChangeLight(json);
    }

    void ChangeSizeAndBright(string type)
    {
        var ChangeType = cldto;

        ChangeType.marginFloor = double.Parse(disInput.text);
        ChangeType.size = DType.clickLight.size;
        ChangeType.ChangeType = type;
        var col = image.color;
        // The swatch color is converted back to the "r_g_b" form, with each part rounded by F0.
        // For example 0.502 × 255 = 128.01 gives "128".
        var rgb = string.Format("{0:F0}_{1:F0}_{2:F0}", col.r * 255, col.g * 255, col.b * 255);
        ChangeType.color = rgb;
        ChangeType.brightness = brightIndex;

        if (useAllToggle.isOn)
        {
            ChangeType.isUseAll = true;
        }
        else
        {
            ChangeType.isUseAll = false;
        }

        var json = LitJson.JsonMapper.ToJson(ChangeType);
        CUserInterface.userInterface.fnChangeLight(json);
    }

    /// <summary>
    /// type 1 reads the step from posInput and type 2 from rotInput. action gives the direction, so
    /// the step must be a non-negative integer. A negative value shows an alert, and non-numeric
    /// text returns silently without sending.
    /// </summary>
    void ChangePosAndRot(string action, string axis, int type)
    {
        var wType = wdto.Clone();

        wType.action = action;
        wType.zhouXiang = axis;
        wType.GUID = DType.clickLight.GUID;
        wType.type = type;
       
        if (type == 1)
        {
            int result;
            if (int.TryParse(posInput.text, out result))
            {
                if (result < 0)
                {
                    PCController.pcController.showAlertMessage("请输入正确的数", 3);
                    return;
                }
                wType.num = result;
            }
            else
            {
                return;
            }
        }
        else
        {
            int result;
            if (int.TryParse(rotInput.text, out result))
            {
                if (result < 0)
                {
                    PCController.pcController.showAlertMessage("请输入正确的数", 3);
                    return;
                }
                wType.num= result;
            }
            else
            {
                return;
            }
        }

        var json = LitJson.JsonMapper.ToJson(wType);

        CUserInterface.userInterface.fnWeiTiaoLight(json);
    }
}
