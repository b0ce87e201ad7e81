/*
 * This panel edits a custom lighting mode for the render view. The left side lists draggable light
 * entries and holds the sun settings, and the right side edits one selected light. Open picks the
 * current light mode, either from the program data in "BirdView" or from the clicked room, and
 * then OpenSetStatus fills the name, builds the drag entries and loads the sun values.
 * OpenLightSetting loads one light and copies its values into cldto. After that, each right-side
 * control edits one field of cldto and sends the whole object as JSON through ChangeLightWithType,
 * so OpenLightSetting must run before those handlers fire. Saving or closing ends in CloseState,
 * which undoes the camera and UI changes made by Open.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RenderImageLightSettingPanel: UIBase
{
    private bool setNameField=true;
    /// <summary>
    /// When true, the read-only NameText shows and the NameField input is hidden; when false, the
    /// input shows instead. EditBtn flips this value.
    /// </summary>
    public bool SetNameField {
        get
        {
            return setNameField;
        }
        set
        {
            setNameField = value;
            NameText.gameObject.SetActive(value);
            NameField.gameObject.SetActive(!value);
        }
    }
    private bool setLeftTrans=true;
    /// <summary>
    /// True shows the two light lists and hides every object in SunObjs; false does the opposite.
    /// The two option toggles set it.
    /// </summary>
    public bool SetLeftTrans
    {
        get
        {
            return setLeftTrans;
        }
        set
        {
            MianguangLightTrans.gameObject.SetActive(value);
            SpotLightTrans.gameObject.SetActive(value);
            foreach (var item in SunObjs)
            {
                item.SetActive(!value);
            }
        }
    }

    private bool setLightCorlorOrTem = false;
    /// <summary>
    /// True shows the colour-temperature controls, hides the preset colour area and closes the
    /// colour picker; false shows the preset colours again. ColorTempSwitch and SetRightPanel set
    /// it.
    /// </summary>
    public bool SetLightCorlorOrTem
    {
        get
        {
            return setLightCorlorOrTem;
        }
        set
        {
            LightColorTempTrans.SetActive(value);
            LightColorTempObj.SetActive(value);
            LightColorObj.SetActive(!value);
            if(value)
            {
                ColorSelectPanel.SetActive(false);
            }
        }
    }
    public Button CloseBtn;
    public Button AccomplishBtn;
    public Button UndoBtn;
    public Button RedoBtn;
    public Button ResetBtn;
    public Button EditBtn;
    public InputField NameField;
    public Text NameText;
    [Space]
    public GameObject SwitchSunLightObj;

    public Toggle LightOptionTog;
    public Toggle SunOptionTog;

    public Transform MianguangLightTrans;
    public Transform SpotLightTrans;
    public GameObject LightPrefab;
    public List<GameObject> SunObjs;

    public Toggle SunApplyTog;
    public Slider SunColorTemSlider;
    public Button RiseBtn;
    public Button MorningBtn;
    public Button AfterBtn;
    public InputField SunColorTemField;
    public Slider SunLightnessSlider;
    public InputField SunLightnessField;

    public Toggle AutoSunTog;
    public Toggle CustomerSunTog;

    public Button SunLocateDragBG;
    public Button SunLocateDragBtn;
    public Button SunAngleDragBtn;
    public Button SunAngleDragBG;
    [Space]
    public GameObject RightPanel;
    public Text LightNameText;
    public Button ResetLightBtn;

    public Toggle LightSwitch;
    public Toggle ColorTempSwitch;
    public Transform ColorTempSwitchDot;

    public GameObject LightColorTempTrans;
    public GameObject LightColorTempObj;
    public Slider LightColorTemSlider;
    public Button LightRiseBtn;
    public Button LightMorningBtn;
    public Button LightAfterBtn;
    public InputField LightColorTemField;

    public GameObject LightColorObj;
    public List<Toggle> DefColorTog;
    public Toggle MoreColorTog;
    public GameObject ColorSelectPanel;
    public RenderColorSelectPanel renderColorSelectPanel;

    public Slider LightLightnessSlider;
    public InputField LightLightnessField;

    public Slider LengthSlider;
    public InputField LengthField;
    public Slider WidthSlider;
    public InputField WidthField;
    public Slider HeightSlider;
    public InputField HeightField;
    public Slider XSlider;
    public InputField XField;
    public Slider YSlider;
    public InputField YField;
    public Slider ZSlider;
    public InputField ZField;

    public Slider Raidiuslider;
    public InputField RaidiusField;

    public Button ApplySameLightBtn;
    public Button LightDeleteBtn;
    public Button LightCopybtn;

    public Transform Content;

    public List<GameObject> MianguangShowList;
    public List<GameObject> QiuguangShowList;
    public List<GameObject> ShedengShowList;
    /// <summary>
    /// Holds the light loaded by OpenLightSetting. CloseLightSetting sets it back to null.
    /// </summary>
    public LightDto clickLight=new LightDto();
    /// <summary>
    /// Chosen in Open. If it is null, Open shows a tip and stops before the panel opens.
    /// </summary>
    public CustomerLightModeDto _curentLightMode;
    /// <summary>
    /// Working copy of clickLight's editable values. SetChangeLightDto creates it, and it is sent
    /// whole on every change, with only ChangeType marking what changed.
    /// </summary>
    ChangeLightDto cldto;

    public RenderImagePanel renderImagePanel;

    /// <summary>
    /// Filled by CreateDragLightsObj. SetRightPanel uses it to turn a numeric light type into the
    /// header name. Because duplicate drag entries are skipped by name, reopening the panel does
    /// not add the same name twice.
    /// </summary>
    public List<LightName> LightNames=new List<LightName>();

    public override void Init()
    {
        // Closing asks whether to save. Yes runs the Accomplish handler, which saves and closes;
        // no closes without saving. CreateLighPackage(true) runs after either answer.
        CloseBtn.onClick.AddListener(() => {
            GlobalAlterPanel.Instance.Open("是否保存灯光模板?", "取消", "确定", string.Empty, (n) => {
                if(n)
                {
                    AccomplishBtn.onClick.Invoke();
                }
                else
                {
                    CloseState();
                }
                renderImagePanel.CreateLighPackage(true);
            });
        });

        // Sun values are saved first. The name is then stored on the program data in "BirdView",
        // or on the clicked room otherwise. If no room is found, the name is not saved but the
        // panel still closes.
        AccomplishBtn.onClick.AddListener(() =>
        {
            SaveSunValue();
            if (renderImagePanel.JsonValue == "BirdView")
            {
                ShareMethods.currentProgramData.updateCustomerLightMode(NameField.text);
            }
            else
            {
                RoomDto roomDto=ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                if(roomDto!=null)
                {
                    roomDto.updateCustomerLightMode(NameField.text);
                }
            }
            CloseState();
        });

        // Resets the added lights, then reloads the sun controls from the stored SunDto so they
        // match it again.
        ResetBtn.onClick.AddListener(() => {
            CHouse3D.cHouse3D.resetAddLight();
            SetSunValue();
        });

        // After the name is edited, the view switches back to the label and copies the typed text
        // into it.
        NameField.onEndEdit.AddListener((string n) => {
            NameField.gameObject.SetActive(false);
            NameText.gameObject.SetActive(true);
            NameText.text = NameField.text;
        });

        EditBtn.onClick.AddListener(() => {
            SetNameField = !SetNameField;
        });

        // The two option toggles work as a pair. Only the toggle that turns on acts, so the off
        // event of the other is ignored.
        LightOptionTog.onValueChanged.AddListener((bool n) => {
            if(LightOptionTog.isOn)
            {
                SetLeftTrans = true;
            }
        });

        SunOptionTog.onValueChanged.AddListener((bool n) => {
            if(SunOptionTog.isOn)
            {
                SetLeftTrans = false;
            }
        });

        // The slider holds the colour temperature in hundreds, and the field shows the full
        // number: a slider value of 35 shows "3500".
        SunColorTemSlider.onValueChanged.AddListener((float n) => {
            SunColorTemField.text = (SunColorTemSlider.value*100).ToString();
        });
        // The three presets set 20, 35 and 65, which are the same bounds the field clamps to.
        RiseBtn.onClick.AddListener(() => { SunColorTemSlider.value = 20; });
        MorningBtn.onClick.AddListener(() => { SunColorTemSlider.value = 35; });
        AfterBtn.onClick.AddListener(() => { SunColorTemSlider.value = 65; });
        // Typed text is integer-divided by 100 and clamped to 20..65. For example, "4250" becomes
        // 42, and the slider handler then rewrites the field as "4200". Text that does not parse
        // gives 0, which clamps to 20.
        SunColorTemField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(SunColorTemField.text, out result);
            result = result / 100;
            SunColorTemSlider.value = result < 20 ? 20 : result > 65 ? 65 : result;
        });

        SunLightnessSlider.onValueChanged.AddListener((float n) => {
            SunLightnessField.text = SunLightnessSlider.value.ToString();
        });
        // Brightness is typed as 0..100: "150" clamps to 100, and unparsable text becomes 0.
        SunLightnessField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(SunLightnessField.text, out result);
            SunLightnessSlider.value = result < 0 ? 0 : result > 100 ? 100 : result;
        });

        // Auto mode places the sun for the clicked room and locks both drag controls. The handles
        // are moved to match the sun before their controllers are disabled, so they stay where the
        // sun is.
        AutoSunTog.onValueChanged.AddListener((bool n) => {
            if(AutoSunTog.isOn)
            {
                RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                RenderLight.UIAutoSetSun_PlywoodOrPaint(roomDto);

                SunLocateDragBtn.interactable = false;
                SunAngleDragBtn.interactable = false;
                SunLocateDragBG.interactable = false;
                SunAngleDragBG.interactable = false;

                SunLocateDragBtn.transform.GetComponent<RenderAngleScalerController>().setHanderPositionBySun();
                SunAngleDragBtn.transform.GetComponent<RenderAngleScalerController>().setHanderPositionBySun();

                SunLocateDragBtn.transform.GetComponent<RenderAngleScalerController>().enabled = false;
                SunAngleDragBtn.transform.GetComponent<RenderAngleScalerController>().enabled = false;
            }
        });
        // Custom mode unlocks the drag controls and re-enables their controllers. It does not move
        // the handles.
        CustomerSunTog.onValueChanged.AddListener((bool n) => {
            if (CustomerSunTog.isOn)
            {
                SunLocateDragBtn.interactable = true;
                SunAngleDragBtn.interactable = true;
                SunLocateDragBG.interactable = true;
                SunAngleDragBG.interactable = true;

                SunLocateDragBtn.transform.GetComponent<RenderAngleScalerController>().enabled = true;
                SunAngleDragBtn.transform.GetComponent<RenderAngleScalerController>().enabled = true;
            }
        });

        // The right-panel listeners are added here, once, together with the rest of Init.
        InitSetRightPanel();
    }
    /// <summary>
    /// Takes the render camera out of render-image mode and hides the switch button. These changes
    /// are already in place if the light-mode lookup below fails and Open returns early.
    /// </summary>
    public override void Open(string str)
    {
        renderImagePanel.Camera3dTBorbit.isInRenderImage = false;
        renderImagePanel.SwitchCamera = false;
        renderImagePanel.SwitchBtn.gameObject.SetActive(false);
        if (renderImagePanel.JsonValue == "BirdView")
        {
            // Allows the bird-view camera to pitch down to -90. CloseState puts the minimum back
            // to 0.
            renderImagePanel.Camera3dTBorbit.minPitch = -90;
            SwitchSunLightObj.SetActive(false);
            GlobalObject.taiYang.SetActive(false);
            _curentLightMode = ShareMethods.currentProgramData.GetCustomerLightMode(ShareMethods.currentProgramData.curSelectCustomerLightModeGUID);
        }
        else
        {
            CHouse3D.cHouse3D.cloudRenderStatus = false;
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (roomDto != null)
            {
                _curentLightMode = roomDto.GetCustomerLightMode(roomDto.curSelectCustomerLightModeGUID);
            }
        }
        if(_curentLightMode==null)
        {
            ZFTools.AlertTips("打开灯光失败,请重试", 1f);
            return;
        }

        base.Open(str);
        OpenSetStatus();
    }
    /// <summary>
    /// Setting LightOptionTog.isOn only fires its handler if the value changes, so SetLeftTrans is
    /// also set directly to make sure the light lists show.
    /// </summary>
    public void OpenSetStatus()
    {
        NameField.text = _curentLightMode.name;
        NameText.text = NameField.text;

        LightOptionTog.isOn = true;
        SunOptionTog.isOn = false;
        SetLeftTrans = true;
        CreateDragLights();
        SetSunValue();
        if (renderImagePanel.JsonValue != "BirdView")
        {
            renderImagePanel.CameraCtrl.SunTrans.gameObject.SetActive(true);
        }
    }
    #region Left
    /// <summary>
    /// Only entries whose ShowInLIst is not 0 get a drag item. Entries from MianGuagnList go under
    /// MianguangLightTrans and entries from SpotLightList go under SpotLightTrans.
    /// </summary>
    void CreateDragLights()
    {
        foreach (var item in RoomStyleAndType.Instance.MianGuagnList)
        {
            if(item.ShowInLIst!=0)
            {
                CreateDragLightsObj(item,MianguangLightTrans);
            }
        }
        foreach (var item in RoomStyleAndType.Instance.SpotLightList)
        {
            if(item.ShowInLIst!=0)
            {
                CreateDragLightsObj(item,SpotLightTrans);
            }
        }
    }
    /// <summary>
    /// Returns early if the parent already has a child with this name, so reopening the panel
    /// creates no duplicates. The sprite is loaded by the light's name from "2D/NewLight". A
    /// LightType that does not parse is recorded as type 0.
    /// </summary>
    public void CreateDragLightsObj(LightTypeData lightdata,Transform partent)
    {
        if (partent.Find(lightdata.Name) != null) 
            return;
        GameObject obj = Instantiate(LightPrefab, partent);
        obj.name = lightdata.Name;
        RenderDragLightPrefabNode prefabNode = obj.GetComponent<RenderDragLightPrefabNode>();
        DragLight dragLight = obj.GetComponent<DragLight>();
        prefabNode.item = obj;
        prefabNode.image.sprite = ZFTools.LoadSprite(lightdata.Name, "2D/NewLight");
        prefabNode.text.text = lightdata.Name;
        dragLight.lightData = lightdata;

        LightName light=new LightName();
        light.Name = lightdata.Name;
        int type = 0;
        int.TryParse(lightdata.LightType, out type);
        light.Type = type;
        LightNames.Add(light);
    }
    /// <summary>
    /// Loads the stored sun into the controls; a null SunDto leaves them unchanged. Setting the
    /// sliders fires their handlers, which refresh the text fields. Turning AutoSunTog on also runs
    /// the auto-placement handler.
    /// </summary>
    public void SetSunValue()
    {
        SunDto sunDto = ShareMethods.getSunDtoByRoom(ShareMethods.currentClickRoomGUID);
        if (sunDto != null)
        {
            SunApplyTog.isOn = sunDto.isOpen;
            // SaveSunValue stores kNum as the slider value times 100, so this divides it back:
            // 3500 gives 35.
            SunColorTemSlider.value = sunDto.kNum / 100;
            // Stored brightness runs 0..5 and the slider runs 0..100: a brightness of 2.5 gives
            // 50.
            SunLightnessSlider.value =(int) (sunDto.SunBrightness/5f*100);

            if (sunDto.isAutoSet)
            {
                AutoSunTog.isOn = true;
                CustomerSunTog.isOn = false;
            }
            else
            {
                AutoSunTog.isOn = false;
                CustomerSunTog.isOn = true;
            }
        }
    }
    public void SaveSunValue()
    {
        // Writes straight into the returned SunDto; like SetSunValue, it skips a null result.
        SunDto sunDto = ShareMethods.getSunDtoByRoom(ShareMethods.currentClickRoomGUID);
        if (sunDto == null)
            return;
        sunDto.isOpen = SunApplyTog.isOn;
        // The cast applies before the multiply, so a slider value of 35.7 becomes 35 and kNum
        // becomes 3500.
        sunDto.kNum = (int)SunColorTemSlider.value * 100;
        // Takes the RGB from the first ColorTempList entry whose Knum equals kNum exactly. If none
        // matches, r, g and b keep their old values.
        foreach (var item in RoomStyleAndType.Instance.ColorTempList)
        {
            if(item.Knum==sunDto.kNum)
            {
                sunDto.r = item.R;
                sunDto.g = item.G;
                sunDto.b = item.B;
                break;
            }
        }
        // Maps 0..100 back to 0..5: a slider value of 50 stores 2.5.
        sunDto.SunBrightness =(float)(SunLightnessSlider.value/100f*5f);
        sunDto.isAutoSet = AutoSunTog.isOn;
    }
    #endregion

    #region Right
    /// <summary>
    /// Each handler below writes one field of cldto and sends it with a change type:
    /// "ColorOrLight", "Size", "MarginFloor", "Rotate", "Reset", "Delete", "Copy" or "UseSame".
    /// </summary>
    public void InitSetRightPanel()
    {
        // After "Reset" is sent, the same light is reloaded by GUID. This rebuilds cldto and the
        // controls from the light's values after the reset.
        ResetLightBtn.onClick.AddListener(() => {
            ChangeLightWithType("Reset");
            OpenLightSetting(clickLight.GUID);
        });

        // The switch shows "on", while the DTO stores isOff, so the value is inverted.
        LightSwitch.onValueChanged.AddListener((bool n) => {
            cldto.isOff = !LightSwitch.isOn;
            ChangeLightWithType("ColorOrLight");
        });

        ColorTempSwitch.onValueChanged.AddListener((bool n) => {
            cldto.userTemperature = ColorTempSwitch.isOn;
            // The switch dot slides to x = 20 when on and x = -20 when off, over 0.15 seconds.
            float x = ColorTempSwitch.isOn ? 20 : -20;
            ColorTempSwitchDot.DOLocalMoveX(x, 0.15f).SetEase(Ease.Flash);
            SetLightCorlorOrTem = ColorTempSwitch.isOn;
            ChangeLightWithType("ColorOrLight");
        });
        LightColorTemSlider.onValueChanged.AddListener((float n) => {
            // The slider is in hundreds and the DTO stores the full value: a slider value of 55
            // stores 5500.
            cldto.temperature = (int)(LightColorTemSlider.value * 100f);
            LightColorTemField.text = (LightColorTemSlider.value * 100).ToString();
            ChangeLightWithType("ColorOrLight");
        });
        // Integer-divided by 100 and clamped to 20..150, the same bounds the preset buttons below
        // use.
        LightColorTemField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(LightColorTemField.text, out result);
            result = result / 100;
            LightColorTemSlider.value = result < 20 ? 20 : result > 150 ? 150 : result;
        });
        LightRiseBtn.onClick.AddListener(() => { LightColorTemSlider.value = 20; });
        LightMorningBtn.onClick.AddListener(() => { LightColorTemSlider.value = 55; });
        LightAfterBtn.onClick.AddListener(() => { LightColorTemSlider.value = 150; });

        foreach (var item in DefColorTog)
        {
            // Each toggle gets its own local so that every closure refers to its own toggle.
            Toggle ColorTog = item;
            ColorTog.onValueChanged.AddListener((bool n) => {
                if(ColorTog.isOn)
                {
                    Color color = ColorTog.transform.GetComponent<Image>().color;
                    // Colour channels go from 0..1 to 0..255 and are joined with "_". For example,
                    // (1, 0.5, 0) gives "255_127.5_0".
                    cldto.color = color.r * 255 + "_" + color.g * 255 + "_" + color.b * 255;
                    ChangeLightWithType("ColorOrLight");
                }
            });
        }
        // Turning the More toggle on flips the picker's visibility and sends the toggle's current
        // image colour. Turning it off hides the picker.
        MoreColorTog.onValueChanged.AddListener((bool n) => {
            if(MoreColorTog.isOn)
            {
                ColorSelectPanel.SetActive(!ColorSelectPanel.activeSelf);
                Color color = MoreColorTog.transform.GetComponent<Image>().color;
                changeMoreColor(color);
            }
            else
            {
                ColorSelectPanel.SetActive(false);
            }
        });
        LightLightnessSlider.onValueChanged.AddListener((float n) => {
            // The DTO gets the raw slider value rounded up. The field shows the position within
            // the slider's range instead: with a range of 0..200 and a value of 50, the brightness
            // is 50 and the field shows "25". The field never shows less than "1".
            cldto.brightness = Mathf.CeilToInt(LightLightnessSlider.value);
            int percent = Mathf.CeilToInt(LightLightnessSlider.normalizedValue * 100);
            LightLightnessField.text = percent >= 1 ? percent.ToString() : "1";
            ChangeLightWithType("ColorOrLight");
        });
        // The field is read as a percent of the slider range, clamped to 1..100. With a range of
        // 0..200, typing "40" sets the value to 80.
        LightLightnessField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(LightLightnessField.text, out result);
            if (result > 100)
            {
                result = 100;
            }
            else if (result < 1)
            {
                result = 1;
            }
            double percent = result / 100f;
            LightLightnessSlider.normalizedValue = (float)percent;
        });
        LengthSlider.onValueChanged.AddListener((float n) => {
            // Size is stored as "length_width", so changing either slider sends both values.
            cldto.size = LengthSlider.value + "_" + WidthSlider.value;
            LengthField.text = LengthSlider.value.ToString();
            ChangeLightWithType("Size");
        });
        LengthField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(LengthField.text, out result);
            // Length and width are clamped to 0..13000.
            LengthSlider.value = result < 0 ? 0 : result > 13000 ? 13000 : result;
        });
        WidthSlider.onValueChanged.AddListener((float n) => {
            cldto.size = LengthSlider.value + "_" + WidthSlider.value;
            WidthField.text = WidthSlider.value.ToString();
            ChangeLightWithType("Size");
        });
        WidthField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(WidthField.text, out result);
            WidthSlider.value = result < 0 ? 0 : result > 13000 ? 13000 : result;
        });
        HeightSlider.onValueChanged.AddListener((float n) => {
            cldto.marginFloor = HeightSlider.value;
            HeightField.text = HeightSlider.value.ToString();
            ChangeLightWithType("MarginFloor");
        });
        HeightField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(HeightField.text, out result);
            // The upper bound is HeightSlider.maxValue, which SetRightPanel sets from the room
            // height.
            HeightSlider.value = result < 0 ? 0 : result > HeightSlider.maxValue ? HeightSlider.maxValue : result;
        });

        XSlider.onValueChanged.AddListener((float n) => {
            // The X and Z sliders write angleX and angleZ, and the Y slider writes angle. All
            // three fields clamp to -180..180.
            cldto.angleX = XSlider.value;
            XField.text = XSlider.value.ToString();
            ChangeLightWithType("Rotate");
        });
        XField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(XField.text, out result);
            XSlider.value = result < -180 ? -180 : result > 180 ? 180 : result;
        });

        YSlider.onValueChanged.AddListener((float n) => {
            cldto.angle = YSlider.value;
            YField.text = YSlider.value.ToString();
            ChangeLightWithType("Rotate");
        });
        YField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(YField.text, out result);
            YSlider.value = result < -180 ? -180 : result > 180 ? 180 : result;
        });

        ZSlider.onValueChanged.AddListener((float n) => {
            cldto.angleZ = ZSlider.value;
            ZField.text = ZSlider.value.ToString();
            ChangeLightWithType("Rotate");
        });
        ZField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(ZField.text, out result);
            ZSlider.value = result < -180 ? -180 : result > 180 ? 180 : result;
        });

        Raidiuslider.onValueChanged.AddListener((float n) => {
            // For this light kind, size holds a single number instead of "length_width". It is
            // clamped to 0..3000.
            cldto.size = Raidiuslider.value + "";
            RaidiusField.text = Raidiuslider.value.ToString();
            ChangeLightWithType("Size");
        });
        RaidiusField.onEndEdit.AddListener((string n) => {
            int result = 0;
            int.TryParse(RaidiusField.text, out result);
            Raidiuslider.value = result < 0 ? 0 : result > 3000 ? 3000 : result;
        });

        // Deleting also hides the right panel and clears clickLight.
        LightDeleteBtn.onClick.AddListener(() => {
            ChangeLightWithType("Delete");
            CloseLightSetting();
        });
        LightCopybtn.onClick.AddListener(() => {
            ChangeLightWithType("Copy");
        });

        ApplySameLightBtn.onClick.AddListener(() => {
            // If the header contains 面光, a confirmation is asked first, because the dialog says
            // the change applies to every such light in the room. Other lights apply it directly.
            if(LightNameText.text.Contains("面光"))
            {
                GlobalAlterPanel.Instance.Open("此操作将会改变该房间所有面光的参数设置，是否应用至所有面光？", "取消", "确定", string.Empty, n => {
                    if (n)
                        ChangeLightWithType("UseSame");
                });
            }
            else
            {
                ChangeLightWithType("UseSame");
            }
        });
    }
    /// <summary>
    /// Also used as the colour picker's save callback; SetRightPanel assigns it each time a light
    /// opens.
    /// </summary>
    public void changeMoreColor(Color color)
    {
        cldto.color = color.r * 255 + "_" + color.g * 255 + "_" + color.b * 255;
        ChangeLightWithType("ColorOrLight");
    }
    /// <summary>
    /// Looks the light up in the clicked room by the given GUID. If nothing is found, the panel is
    /// left as it was.
    /// </summary>
    public void OpenLightSetting(string lightGuid)
    {
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        clickLight = ShareMethods.getLightByName(roomDto, lightGuid);
        if (clickLight != null)
        {
            RightPanel.SetActive(true);
            // cldto must be rebuilt before SetRightPanel, because setting the controls fires their
            // handlers, which write into cldto and send it.
            SetChangeLightDto();
            SetRightPanel();
        }
    }
    public void SetRightPanel()
    {
        // The header takes its name from the first LightNames entry with the same numeric type.
        int type = 0;
        int.TryParse(clickLight.lightType, out type);
        foreach (var item in LightNames)
        {
            if(type==item.Type)
            {
                LightNameText.text = item.Name + "参数设置";
                break;
            }
        }

        LightSwitch.isOn = !clickLight.isOff;

        // size is split on "_". Type 201 reads two parts as length and width, type 203 reads one
        // part as a radius, and every other type reads none.
        string[] size = clickLight.size.Split('_');
        switch (type)
        {
            case 201:
                SetRightPanelObj(MianguangShowList);
                SetLightSliderValue(RoomStyleAndType.Instance.MianGuagnList);
                int length = 0;
                int.TryParse(size[0], out length);
                LengthSlider.value = length;
                LengthField.text = size[0];
                int width = 0;
                int.TryParse(size[1], out width);
                WidthSlider.value = width;
                WidthField.text = size[1];
                SetLightRotate();
                break;
            case 203:
                SetRightPanelObj(QiuguangShowList);
                // Type 203 takes its brightness range from MianGuagnList, as type 201 does. Only
                // the default case uses SpotLightList.
                SetLightSliderValue(RoomStyleAndType.Instance.MianGuagnList);
                int radius = 0;
                int.TryParse(size[0], out radius);
                Raidiuslider.value = radius;
                break;
            default:
                SetRightPanelObj(ShedengShowList);
                SetLightSliderValue(RoomStyleAndType.Instance.SpotLightList);
                SetLightRotate();
                break;
        }
        ColorTempSwitch.isOn = clickLight.userTemperature;
        SetLightCorlorOrTem = clickLight.userTemperature;
        // The slider gets temperature / 100 and the field gets the full value, so 5500 sets the
        // slider to 55.
        LightColorTemSlider.value = clickLight.temperature / 100;
        LightColorTemField.text = clickLight.temperature.ToString();

        // The colour is stored as "r_g_b" on a 0..255 scale. Parts that do not parse become 0.
        string[] color = clickLight.color.Split('_');
        float r = 0, g = 0, b = 0;
        float.TryParse(color[0], out r);
        float.TryParse(color[1], out g);
        float.TryParse(color[2], out b);
        Color originColor = new Color(r / 255, g / 255, b / 255, 1);
        bool IsNotDefColor = false;
        foreach (var item in DefColorTog)
        {
            // If the colour equals a preset toggle's image colour, that toggle turns on and
            // IsNotDefColor becomes true.
            if(item.transform.GetComponent<Image>().color== originColor)
            {
                item.isOn = true;
                IsNotDefColor = true;
                break;
            }
        }
        // With no preset match, the More toggle takes the colour. Turning it on flips the picker
        // through its handler, so the picker is hidden again afterwards and its colour is
        // refreshed.
        if(!IsNotDefColor)
        {
            MoreColorTog.transform.GetComponent<Image>().color = originColor;
            MoreColorTog.isOn = true;
            ColorSelectPanel.SetActive(false);
            renderColorSelectPanel.EndEditRefreshColor(originColor);
        }
        renderColorSelectPanel.renderImageLightSaveColor = changeMoreColor;

        // The maximum is set before the value so that the light's height is not clamped by an old
        // maximum.
        HeightSlider.maxValue = ZFTools.RoomHeight();
        HeightSlider.value = (float)clickLight.marginFloor;
        HeightField.text = clickLight.marginFloor.ToString();
    }
    /// <summary>
    /// Hides every child of Content, then shows only the rows in the given list.
    /// </summary>
    public void SetRightPanelObj(List<GameObject> objlist)
    {
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }
        foreach (var item in objlist)
        {
            item.SetActive(true);
        }
    }
    /// <summary>
    /// Uses the first entry whose LightType matches the clicked light. If none matches, the slider
    /// is left unchanged.
    /// </summary>
    public void SetLightSliderValue(List<LightTypeData> lightlist)
    {
        foreach (var item in lightlist)
        {
            if (clickLight.lightType == item.LightType)
            {
                int bright = clickLight.brightness;
                // With LightMaxValue at 0, DefaultLight becomes the maximum, and the minimum is
                // 100 if DefaultLight is above 100, otherwise 0. A default of 300 gives a range of
                // 100..300, and a default of 80 gives 0..80.
                if (item.LightMaxValue == 0)
                {
                    LightLightnessSlider.maxValue = item.DefaultLight;
                    LightLightnessSlider.minValue = 100 < item.DefaultLight ? 100 : 0;
                }
                else
                {
                    LightLightnessSlider.maxValue = item.LightMaxValue;
                    LightLightnessSlider.minValue = item.LightMinValue;
                }
                // The value is set after the range so that the stored brightness is clamped
                // against the new range, not the old one.
                LightLightnessSlider.value = bright;
                break;
            }
        }
    }
    public void SetLightRotate()
    {
        XSlider.value = (float)clickLight.angleX;
        XField.text = clickLight.angleX.ToString();
        YSlider.value = (float)clickLight.angle;
        YField.text = clickLight.angle.ToString();
        ZSlider.value = (float)clickLight.angleZ;
        ZField.text = clickLight.angleZ.ToString();
    }
    /// <summary>
    /// Copies every editable field from clickLight. ChangeType is set later, on each send.
    /// </summary>
    public void SetChangeLightDto()
    {
        cldto = new ChangeLightDto();
        cldto.size = clickLight.size;
        cldto.marginFloor = clickLight.marginFloor;
        cldto.temperature = clickLight.temperature;
        cldto.brightness = clickLight.brightness;
        cldto.color = clickLight.color;
        cldto.angle = clickLight.angle;
        cldto.angleX = clickLight.angleX;
        cldto.angleZ = clickLight.angleZ;
        cldto.isOff = clickLight.isOff;
        cldto.userTemperature = clickLight.userTemperature;
    }
    /// <summary>
    /// Stamps the change type onto cldto, serializes it with LitJson and passes the JSON string to
    /// fnChangeLight.
    /// </summary>
    private void ChangeLightWithType(string type)
    {
        ChangeLightDto changeLightDto = cldto;
        changeLightDto.ChangeType = type;
        string jstr = JsonMapper.ToJson(changeLightDto);
        CUserInterface.userInterface.fnChangeLight(jstr);
    }
    public void Update()
    {
        // A left click that is not over any UI element closes an open right panel. The check is
        // skipped when the current resolution is taller than it is wide.
        if (Input.GetMouseButtonDown(0) && RightPanel.activeSelf && !EventSystem.current.IsPointerOverGameObject())
        {
            int width = Screen.currentResolution.width;
            int heigth = Screen.currentResolution.height;
            if (heigth > width)
                return;

            CloseLightSetting();
        }
    }
    /// <summary>
    /// Clears only the selection. cldto stays until the next SetChangeLightDto.
    /// </summary>
    public void CloseLightSetting()
    {
        RightPanel.SetActive(false);
        clickLight = null;
    }
    #endregion

    /// <summary>
    /// Undoes what Open changed: it leaves light-adding mode, shows the render panel and its switch
    /// button, and restores the camera for the current view.
    /// </summary>
    public void CloseState()
    {
        CloseLightSetting();
        CUserInterface.userInterface.fnQuitAddLight();
        UIBaseManger.GetWindow<RenderCreateLightPanel>().RenderImagePanelObj.SetActive(true);
        renderImagePanel.SwitchBtn.gameObject.SetActive(true);
        if (renderImagePanel.JsonValue == "BirdView")
        {
            renderImagePanel.Camera3dTBorbit.minPitch = 0;
            SwitchSunLightObj.SetActive(true);
            // Open allowed pitch down to -90, so an ideal pitch still below the restored minimum
            // of 0 is raised to 0.
            if (renderImagePanel.Camera3dTBorbit.idealPitch < 0)
            {
                renderImagePanel.Camera3dTBorbit.idealPitch = 0;
            }
            renderImagePanel.BirdSetWall();
        }
        else
        {
            CHouse3D.cHouse3D.cloudRenderStatus = true;
            // Outside bird view, cloud rendering and render-image mode are turned back on, and the
            // ideal camera distance is set to 0.
            renderImagePanel.Camera3dTBorbit.idealDistance = 0f;
            renderImagePanel.Camera3dTBorbit.isInRenderImage = true;
        }
        renderImagePanel.CreateLighPackage(true);
        renderImagePanel.CameraCtrl.SunTrans.gameObject.SetActive(false);
        Close();
    }

    /// <summary>
    /// A display name paired with the numeric light type parsed from LightTypeData.LightType.
    /// </summary>
    public class LightName
    {
        public string Name;
        public int Type;
    }
}
