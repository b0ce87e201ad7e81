/*
 * Edits a sun setting: on or off, a 1-based light status chosen by toggle, floor distance and a
 * 1-based outdoor scene choice. Open parses the panel's JSON and SetState shows it. The toggle
 * listeners record the picked indices from toggle names, and Save writes all four values into a
 * clone of the parsed SunDto for fnChangeSun.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ClickSunPanel : UIBase
{
    public Button sureBtn;
    public Slider sunStateSlider;
    public Button sunStateBtn;
    public ToggleGroup lightGroup;
    public InputField disInput;
    public ToggleGroup outDoorGroup;
    Toggle[] lightToggle;
    Toggle[] outDoorToggle;
    private int lightIndex;
    private int outDoorIndex;
    bool sunState;
    /// <summary>
    /// The setter mirrors the flag onto the slider, 1 for on and 0 for off, so the button and the
    /// slider stay in step.
    /// </summary>
    public bool SunState { get { return sunState; } set { sunState = value; sunStateSlider.value = value ? 1 : 0; } }
    public override void Init()
    {
        sureBtn.onClick.AddListener(() =>
        {
            // Saves only when JudgeInput accepts disInput with the arguments 10 and 1000000000.
            // Otherwise the panel stays open.
            if (!ZFTools.JudgeInput(disInput, 10, 1000000000))
                return;
            SunDto type = SType.Clone();
            type.isOpen = SunState;
            type.status = lightIndex;
            type.marginFloor = double.Parse(disInput.text);
            type.waiJing = outDoorIndex;
            var str = JsonMapper.ToJson(type);
            CUserInterface.userInterface.fnChangeSun(str);
            Close();
        });
        sunStateBtn.onClick.AddListener(() => { SunState = !SunState; });
        lightToggle = transform.Find("center/brightToggle").GetComponentsInChildren<Toggle>(true);
        foreach (var item in lightToggle)
        {
            item.onValueChanged.AddListener(LightToggleEvent);
        }

        outDoorToggle = transform.Find("center/OutDoorGroup").GetComponentsInChildren<Toggle>(true);
        foreach (var item in outDoorToggle)
        {
            item.onValueChanged.AddListener(OutDoorToggleEvent);
        }

    }

    /// <summary>
    /// Takes the index from the checked toggle's GameObject name, so a toggle named "3" gives
    /// lightIndex 3. A name that is not an integer throws.
    /// </summary>
    void LightToggleEvent(bool state)
    {
        foreach (var item in lightGroup.ActiveToggles())
        {
            if (item.isOn)
            {
                lightIndex = int.Parse(item.name);
            }
        }
    }

    void OutDoorToggleEvent(bool state)
    {
        foreach (var item in outDoorGroup.ActiveToggles())
        {
            if (item.isOn)
            {
                outDoorIndex = int.Parse(item.name);
            }
        }
    }
    /// <summary>
    /// Re-parses JsonValue on each access.
    /// </summary>
    public SunDto SType { get { return JsonMapper.ToObject<SunDto>(JsonValue); } }
    public override void Open(string str)
    {
        base.Open(str);
        IsPopup = true;
        UIBaseManger.AddPop(this);
        SetState();
    }

    void SetState()
    {
        ///开光灯状态
        SunState = SType.isOpen;
        ///太阳光状态
        for (int i = 0; i < lightToggle.Length; i++)
        {
            // Status is 1-based: status 2 checks the toggle at index 1. A status of 0 or beyond
            // the toggle count leaves all toggles off and lightIndex unchanged.
            if ((SType.status - 1) == i)
            {
                lightToggle[i].isOn = true;
                lightIndex = SType.status;
            }
            else
            {
                lightToggle[i].isOn = false;
            }
        }
        disInput.text = string.Format("{0:F0}", SType.marginFloor);
        //外景状态
        for (int i = 0; i < outDoorToggle.Length; i++)
        {
            // waiJing is also 1-based. Out-of-range values clear every outdoor toggle and keep
            // outDoorIndex as it was.
            if ((SType.waiJing - 1) == i)
            {
                outDoorToggle[i].isOn = true;
                outDoorIndex = SType.waiJing;
            }
            else
            {
                outDoorToggle[i].isOn = false;
            }
        }
    }
}
