/*
 * Runs the cloud-render settings panel. Opening it in "Normal" or "BirdView" mode sets up the 3D
 * camera, a 2D plan preview with a camera marker, and the light, resolution, proportion and
 * outdoor-image option lists. BeginRender then submits a request and its progress is polled. The
 * render options come from one config request and are cached in renderImageScale and
 * renderOutsideImage. Picking a resolution writes imageType, imageResolutionID, the pixel size and
 * Coin, which the coin check and the request builder read later. Each accepted task ID goes into
 * renderTaskIDs, and a registered OnUpdate asks for the status of every listed task about every
 * five seconds until renderAlert unregisters it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Dest.Math;
using Newtonsoft.Json;
using System.IO;
using DG.Tweening;
using LitJson;
using System;

/// <summary>
/// Derives from UIBase. JsonValue is compared against "Normal" and "BirdView" in Open, CloseState,
/// RefreshRenderCamera, CreateLighPackage and CreateScaleAndOutsideUI to choose between single-room
/// behaviour and whole-home behaviour.
/// </summary>
public class RenderImagePanel : UIBase
{
    public Button CancelBtn;
    public Toggle NormalRenderTog;
    public GameObject NormalRenderText;
    public Toggle PanoRenderTog;
    public GameObject PannoRenderText;
    /// <summary>
    /// 相机设置菜单背景,用来做NormalRenderTog和PanoRenderTog的背景缓动动画
    /// </summary>
    public Transform TopLineTrans;

    public GameObject BirdViewTitle;

    public Button PotographBtn;


    public Transform LeftContTran;

    /// <summary>
    /// Three item templates. ResolutionPrefab is instantiated once per resolution, ProportionPrefab
    /// once per non-zero scale Type, and ImageSelectPrefab serves both the light presets and the
    /// outdoor images.
    /// </summary>
    public GameObject ResolutionPrefab;
    public GameObject ProportionPrefab;
    public GameObject ImageSelectPrefab;
    public GameObject CusRenderLightPrefab;
    /// <summary>
    /// Holds every resolution item created by CreateScaleAndOutsideUI, across all scale types.
    /// Toggle handlers scan it to switch off the other items and to show only the items of the
    /// chosen Type. DestroyPrefabs empties it before the objects are destroyed.
    /// </summary>
    public List<ResolutionPrefabNode> ResolutionPrefabNodeList;
    /// <summary>
    /// GUID of the photo-list entry of the latest submission. StatusCallBack overwrites it with the
    /// failing task's own GUID just before renderAlert deletes that entry, and renderAlert then
    /// sets it back to empty.
    /// </summary>
    public string tempGUID { get; set; }
    /// <summary>
    /// Maps a render task ID to the photo-list GUID created for it. An entry is removed when its
    /// task reports success or failure, so a later report for the same ID finds nothing and leaves
    /// tempGUID empty.
    /// </summary>
    private Dictionary<int, string> renderGUIDs = new Dictionary<int, string>();
    /// <summary>
    /// 图片清晰度包含分辨率和像素
    /// </summary>
    public Transform ResolutionTrans;
    /// <summary>
    /// 图片比例,目前只有一倍,两倍,三倍,全景
    /// </summary>
    public Transform ProportionTrans;
    /// <summary>
    /// 灯光
    /// </summary>
    public Transform LightTrans;
    /// <summary>
    /// 保存灯光时的生成按钮的Tran,把它放在这里,和LightTrans一起切换
    /// </summary>
    public Transform CreatCusLightTrans;
    /// <summary>
    /// 灯光栏目下方的保存灯光套餐
    /// </summary>
    public Transform CusLightTrans;
    /// <summary>
    /// 户外环境
    /// </summary>
    public Transform OutsideImageTrans;

    public Button BeginRenderBtn;
    /// <summary>
    ///  图集判断属于那个种类，1降二，2降三，3降四,0原图(全景不降分辨率)
    /// </summary>

    [HideInInspector]
    public int imageType = 0;
    /// <summary>
    /// 图片清晰度分辨率和像素的ID
    /// </summary>
    [HideInInspector]
    public int imageResolutionID = 0;

    /// <summary>
    /// Pixel size of the selected resolution; both values stay 0 until a resolution toggle turns
    /// on. The FOV slider refuses values above 100 when the width is less than the height, and
    /// setSafeFrames uses the width-to-height ratio.
    /// </summary>
    [HideInInspector]
    public int curRenderPixelWidth = 0;
    [HideInInspector]
    public int curRenderPixelHeight = 0;

    /// <summary>
    /// Render-coin cost of the selected resolution, copied from the node. BeginRender compares it
    /// against Coincount.
    /// </summary>
    [HideInInspector]
    public int Coin = 0;

    public GameObject ProportionTextObj;

    public GameObject WallsetText;
    public GameObject WallSetTrans;
    public Toggle FullWallTog;
    public Toggle HalfWallTog;
    public Toggle NoneWallTog;
    public Toggle AutoLightBtn;
    public Toggle CusLightBtn;

    public Button CreatCusLightBtn;

    public Transform RightContTran;
    #region 渲染视角面板控件
    /// <summary>
    /// FOV滑条控制
    /// </summary>
    public Slider CameraFovSlider;
    /// <summary>
    /// 相机高度滑条控制
    /// </summary>
    public Slider CameraHeightSlider;
    /// <summary>
    /// 俯仰角滑条控制
    /// </summary>
    public RenderAngleScalerController CameraAngleSlider;
    /// <summary>
    /// 切深滑条控制
    /// </summary>
    public Slider CameraCutDeepSlider;
    /// <summary>
    /// FOV输入框
    /// </summary>
    public InputField CameraFovInput;
    /// <summary>
    /// 相机高度输入框
    /// </summary>
    public InputField CameraHeightInput;
    /// <summary>
    /// 俯仰角输入框
    /// </summary>
    public InputField CameraAngleInput;
    /// <summary>
    /// 切深输入框
    /// </summary>
    public InputField CameraCutDeepInput;
    /// <summary>
    /// 单镜头FOV
    /// </summary>
    public Button CameraFovSingleBtn;
    /// <summary>
    /// 标准FOV
    /// </summary>
    public Button CameraFovStandBtn;
    /// <summary>
    /// 广角FOV
    /// </summary>
    public Button CameraFovWideBtn;
    /// <summary>
    /// 单镜头圆点
    /// </summary>
    public Button CameraFovSingleDotBtn;
    /// <summary>
    /// 标准FOV圆点
    /// </summary>
    public Button CameraFovStandDotBtn;
    /// <summary>
    /// 广角FOV圆点
    /// </summary>
    public Button CameraFovWideDotBtn;

    /// <summary>
    /// 已保存的相机角度父对象
    /// </summary>
    public Transform SaveCameraTrans;
    /// <summary>
    /// 已保存的相机角度预设
    /// </summary>
    public GameObject SaveCameraPrefab;
    /// <summary>
    /// 保存相机角度按钮
    /// </summary>
    public Button SaveCameraLocatedBtn;

    /// <summary>
    /// Grey given to FOV preset dots above the current slider value; dots at or below the value
    /// take ZFTools.BrandGreen.
    /// </summary>
    private Color DotColor = new Color(70 / 255.0f, 70 / 255.0f, 75 / 255.0f);

    /// <summary>
    /// 渲染模式出现渲染视角UI
    /// </summary>
    public List<GameObject> CameraAdjustObj;
    #endregion
    /// <summary>
    /// 房内渲染或者户型渲染2D视角,加载户型图
    /// </summary>
    public Camera Show2DCamera;
    /// <summary>
    /// 房内渲染或者户型渲染3D视角,显示户型图/房间图
    /// </summary>
    public RenderTexture RenderTex3D;
    /// <summary>
    /// 镜头拖拽控制
    /// </summary>
    public RenderCamera2dAncDrag CameraDrag;

    /// <summary>
    /// Holds the 2D plan image (imageTrans), its container (ContentTrans) and the littleScale
    /// bounds that CalV3ToV2 uses to place and clip the camera marker.
    /// </summary>
    public RenderCamera2DCtl CameraCtrl;

    public Button SwitchBtn;

    public GameObject Scroll2D;
    public GameObject RawImage2D;
    public GameObject RawImage3D;

    public Transform ImageContent;
    /// <summary>
    /// 全屏图片的显示状态
    /// </summary>
    public GameObject center3Dpanel;
    public GameObject center2Dpanel;
    /// <summary>
    /// 全景图模式的2D缩略图
    /// </summary>
    public Transform centerImageContent;

    /// <summary>
    /// Orbit controller whose target position is the render camera's focus. The height slider
    /// writes the target's y, and CalV3ToV2 reads its x and z.
    /// </summary>
    public TBOrbit Camera3dTBorbit;

    /// <summary>
    /// 0 for normal, 1 for panorama and 2 for bird view. Saving, loading and deleting a viewpoint
    /// append it to the text they pass, and it matches the number RefreshRenderCamera uses to
    /// choose between the room camera list, the panorama list and the home-mode list.
    /// </summary>
    private int curType;

    /// <summary>
    /// Outcome of the last finished task. Once no task remains, RenderCompeleteAnimi shows the red
    /// dot after a success and hides both markers after a failure or before any render.
    /// </summary>
    private bool RenderSuccess;

    private bool renderState;
    /// <summary>
    /// The setter mirrors the flag onto BeginRenderBtn.interactable, so writing false also disables
    /// submitting.
    /// </summary>
    public bool RenderState
    {
        set
        {
            BeginRenderBtn.interactable = value;
            renderState = value;
        }
        get
        {
            return renderState;
        }
    }

    private bool switchcamera;

    /// <summary>
    /// 当切换为上帝视角渲染时,禁用3d化屏幕点击事件
    /// </summary>
    public bool SwitchCamera
    {
        set
        {
            // True sends camera3D's output into RenderTex3D and moves the 2D plan image into the
            // small centre thumbnail. False returns the camera to the screen and puts the image
            // back in the scroll view. Both branches end by re-placing the marker.
            if (value)
            {
                // The tip panel is closed before the camera output is redirected.
                if (UIBaseManger.GetWindow<RenderTipImagePanel>().gameObject.activeSelf)
                {
                    UIBaseManger.GetWindow<RenderTipImagePanel>().Close();
                }
                GlobalObject.camera3D.GetComponent<Camera>().targetTexture = RenderTex3D;
                RawImage3D.SetActive(true);
                Scroll2D.SetActive(false);
                // The same RawImage2D object moves between the two containers. Its local position
                // is reset after each move, and CameraCtrl is pointed at the new container so its
                // zoom and drag act on the visible copy.
                RawImage2D.transform.parent = centerImageContent;
                RawImage2D.transform.localPosition = Vector3.zero;
                CameraCtrl.ContentTrans = centerImageContent.GetComponent<RectTransform>();
                center3Dpanel.SetActive(false);
                center2Dpanel.SetActive(true);
                // The argument matches the branch: true for the thumbnail layout, false for the
                // scroll-view layout.
                CameraCtrl.ResetImage(true);
                CalV3ToV2();
            }
            else
            {
                GlobalObject.camera3D.GetComponent<Camera>().targetTexture = null;
                RawImage3D.SetActive(false);
                Scroll2D.SetActive(true);
                RawImage2D.transform.parent = ImageContent;
                RawImage2D.transform.localPosition = Vector3.zero;
                CameraCtrl.ContentTrans = ImageContent.GetComponent<RectTransform>();
                // The large 3D frame is shown again only in normal mode, matching
                // SwitchPanoAndNormal, which hides it for panorama.
                if (SwitchPanoAndNormal)
                {
                    center3Dpanel.SetActive(true);
                }
                center2Dpanel.SetActive(false);
                CameraCtrl.ResetImage(false);
                CalV3ToV2();
            }
            switchcamera = value;
        }
        get
        {
            return switchcamera;
        }
    }

    /// <summary>
    /// Room record of the clicked room, reloaded on every Open. Outside bird view it supplies the
    /// normal and panorama camera lists and the customer light templates.
    /// </summary>
    public RoomDto _room;
    private bool switchPanoAndNormal = true;
    /// <summary>
    /// 普通渲染(true)与全景渲染(false)的切换
    /// </summary>
    public bool SwitchPanoAndNormal
    {
        set
        {
            switchPanoAndNormal = value;
            // Slides the toggle background to -70 for normal or +70 for panorama over 0.15
            // seconds.
            TopLineTrans.DOLocalMoveX(value ? -70 : 70, 0.15f).SetEase(Ease.Flash);
            ProportionTextObj.SetActive(value);
            ProportionTrans.gameObject.SetActive(value);
            CameraFovInput.transform.parent.gameObject.SetActive(value);
            CameraFovSlider.transform.parent.gameObject.SetActive(value);
            center3Dpanel.SetActive(value);
            NormalRenderText.SetActive(!value);
            PannoRenderText.SetActive(value);
            // In normal mode, the first proportion toggle is turned off and on again so that its
            // listener runs with isOn true even if it was already selected. That listener shows
            // the proportion's resolutions and picks one.
            if (value && ProportionTrans.childCount > 0)
            {
                ProportionTrans.GetChild(0).GetComponent<Toggle>().isOn = false;
                ProportionTrans.GetChild(0).GetComponent<Toggle>().isOn = true;
            }
            else
            {
                // Reached in panorama mode, and also in normal mode when no proportion items exist
                // yet. Only Type 0 resolutions are shown, the first of them is switched on, and
                // every other Type is hidden. For example, with Type 0 items at positions 3 and 4,
                // only item 3 is turned on.
                bool IsChange = true;
                foreach (ResolutionPrefabNode node in ResolutionPrefabNodeList)
                {
                    if (node.Type == 0)
                    {
                        node.gameObject.SetActive(true);
                        if (IsChange)
                        {
                            node.gameObject.GetComponent<Toggle>().isOn = true;
                            IsChange = false;
                        }
                    }
                    else
                    {
                        node.gameObject.SetActive(false);
                    }
                }
            }
            // The forced rebuilds let the panel sizes reflect, in this same frame, the items just
            // shown or hidden.
            LayoutRebuilder.ForceRebuildLayoutImmediate(LeftContTran.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(RightContTran.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ResolutionTrans.transform.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(ProportionTrans.transform.GetComponent<RectTransform>());
            // Normal and panorama keep separate saved-viewpoint lists, so the list is reloaded
            // after every switch.
            RefreshRenderCamera();
        }
        get
        {
            return switchPanoAndNormal;
        }
    }
    [HideInInspector]
    public List<int> renderTaskIDs = new List<int>();
    public Transform BeginRenderAnimiImage;
    /// <summary>
    /// 一次渲染就是600秒
    /// </summary>
    private float timerCount = 600f;
    public Transform RenderRedShow;
    public Text RenderRedShowText;
    public Transform RenderRedDot;

    /// <summary>
    /// Every coroutine started for thumbnails, outdoor images and frame animations is added here so
    /// CloseState can stop them all. Finished ones stay in the list until then.
    /// </summary>
    public List<IEnumerator> Coroutines = new List<IEnumerator>();

    /// <summary>
    /// 渲染光面套餐列表
    /// </summary>
    public List<GetRenderConfigReponseData.RenderImageScale> renderImageScale;
    /// <summary>
    /// 渲染背景套餐列表
    /// </summary>
    public List<GetRenderConfigReponseData.RenderOutsideImage> renderOutsideImage;
    /// <summary>
    /// 获取的渲染币数量
    /// </summary>
    double Coincount = 0;

    /// <summary>
    /// Adds listeners to every control and creates the reused progress payload. Listeners are
    /// added, not replaced, so each call adds another full set.
    /// </summary>
    public override void Init()
    {
        // Both mode toggles act only when turned on, so the toggle switched off by the change runs
        // no code.
        NormalRenderTog.onValueChanged.AddListener((a) =>
        {
            if (NormalRenderTog.isOn)
            {
                SwitchPanoAndNormal = true;
                curType = 0;
            }
        });
        PanoRenderTog.onValueChanged.AddListener((a) =>
        {
            if (PanoRenderTog.isOn)
            {
                SwitchPanoAndNormal = false;
                curType = 1;
            }
        });
        PotographBtn.onClick.AddListener(() =>
        {
            // Opening the picture library hides the finished-render red dot.
            if (RenderRedDot.gameObject.activeSelf)
            {
                RenderRedDot.gameObject.SetActive(false);
            }
            UIBaseManger.GetWindow<PictureLibraryPanel>().Open(string.Empty);
        });
        CancelBtn.onClick.AddListener(() =>
        {
            CloseState();
        });
        // The wall toggles send "full", "half" or "none". BirdSetWall picks one of them from
        // CHouse3D.homeModeWallStatus.
        FullWallTog.onValueChanged.AddListener((a) =>
        {
            if (FullWallTog.isOn)
            {
                CUserInterface.userInterface.fnHomeModeWallHeight("full");
            }
        });
        HalfWallTog.onValueChanged.AddListener((a) =>
        {
            if (HalfWallTog.isOn)
            {
                CUserInterface.userInterface.fnHomeModeWallHeight("half");
            }
        });
        NoneWallTog.onValueChanged.AddListener((a) =>
        {
            if (NoneWallTog.isOn)
            {
                CUserInterface.userInterface.fnHomeModeWallHeight("none");
            }
        });
        AutoLightBtn.onValueChanged.AddListener((a) =>
        {
            if (AutoLightBtn.isOn)
            {
                CreateLighPackage(false);
            }
        });
        CusLightBtn.onValueChanged.AddListener((a) =>
        {
            if (CusLightBtn.isOn)
            {
                CreateLighPackage(true);
            }
        });
        CreatCusLightBtn.onClick.AddListener(() =>
        {
            // Ten saved light templates is the limit, counted as the children under CusLightTrans.
            if (CusLightTrans.childCount >= 10)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的灯光模板限制了，请删除一些多余的灯光模板限", 0);
            }
            else
            {
                UIBaseManger.GetWindow<RenderCreateLightPanel>().Open(string.Empty);
            }
        });
        SwitchBtn.onClick.AddListener(() =>
        {
            SwitchCamera = !SwitchCamera;
        });
        #region 渲染视角面板
        CameraFovSlider.onValueChanged.AddListener((float a) =>
        {
            // For a portrait resolution (width less than height), a value over 100 only raises an
            // alert. The slider stays moved, but the camera, input text, dots and cloud
            // perspective keep their old values. Otherwise the value goes to camera3D and the
            // input field, the dots are recoloured, and "0_" plus the integer FOV is sent, for
            // example "0_60".
            if (curRenderPixelWidth < curRenderPixelHeight && CameraFovSlider.value > 100)
            {
                PCController.pcController.showAlertMessage("FOV数值过高,请降低该数值.", 3);
            }
            else
            {
                GlobalObject.camera3D.fieldOfView = CameraFovSlider.value;
                CameraFovInput.text = CameraFovSlider.value.ToString();
                SetCamerScaleSliderState();
                CSencesController.Instance.fnSetCloudPerspective("0_" + (int)CameraFovSlider.value);
            }
        });
        CameraHeightSlider.onValueChanged.AddListener((float a) =>
        {
            // Height is stored in metres on the orbit target's y and shown in millimetres. For
            // example, 1.25 is shown as "1250".
            Camera3dTBorbit.target.position = new Vector3(Camera3dTBorbit.target.position.x, CameraHeightSlider.value, Camera3dTBorbit.target.position.z);
            CameraHeightInput.text = ((int)(CameraHeightSlider.value * 1000)).ToString();
        });
        CameraCutDeepSlider.onValueChanged.AddListener((float a) =>
        {
            // The near clip plane is in metres and is shown in centimetres. For example, 0.35 is
            // shown as "35".
            GlobalObject.camera3D.nearClipPlane = CameraCutDeepSlider.value;
            CameraCutDeepInput.text = ((int)(CameraCutDeepSlider.value * 100)).ToString();
        });
        // The preset buttons and their dots only set the slider to 45, 60 or 120. The slider
        // listener does the rest.
        CameraFovSingleBtn.onClick.AddListener(() =>
        {
            CameraFovSlider.value = 45;
        });
        CameraFovStandBtn.onClick.AddListener(() =>
        {
            CameraFovSlider.value = 60;
        });
        CameraFovWideBtn.onClick.AddListener(() =>
        {
            CameraFovSlider.value = 120;
        });
        CameraFovSingleDotBtn.onClick.AddListener(() =>
        {
            CameraFovSlider.value = 45;
        });
        CameraFovStandDotBtn.onClick.AddListener(() =>
        {
            CameraFovSlider.value = 60;
        });
        CameraFovWideDotBtn.onClick.AddListener(() =>
        {
            CameraFovSlider.value = 120;
        });
        CameraFovInput.onEndEdit.AddListener((a) =>
        {
            // Text that cannot be parsed gives 0. The value is clamped to 45–120, so "30" becomes
            // 45 and "150" becomes 120. The slider listener rewrites the text, but it does not
            // fire when the clamped value equals the current slider value.
            int value = 0;
            int.TryParse(CameraFovInput.text, out value);
            CameraFovSlider.value = value < 120 ? (value > 45 ? value : 45) : 120;
        });
        CameraHeightInput.onEndEdit.AddListener((a) =>
        {
            // Millimetres are converted to metres and clamped between 0.3 and the slider's
            // maxValue. With a 2.8 maximum, "5000" becomes 2.8, and unparsable text becomes 0.3.
            int value0 = 0;
            float value = 0;
            if (int.TryParse(CameraHeightInput.text, out value0))
            {
                value = value0 / 1000f;
            }
            CameraHeightSlider.value = value < CameraHeightSlider.maxValue ? (value > 0.3f ? value : 0.3f) : CameraHeightSlider.maxValue;
        });
        CameraAngleInput.onEndEdit.AddListener((a) =>
        {
            // Clamped to -90..90 and written back to the field here, because nothing else rewrites
            // it. "120" becomes "90", and unparsable text becomes "0".
            int value = 0;
            int.TryParse(CameraAngleInput.text, out value);
            value = value < 90 ? (value > -90 ? value : -90) : 90;
            CameraAngleInput.text = value.ToString();
            CameraAngleSlider.setHanderPositionByIdealPitchAngle(value,true);
        });
        CameraCutDeepInput.onEndEdit.AddListener((a) =>
        {
            // Centimetres are converted to metres and clamped to 0.01–3. "500" becomes 3, while
            // "0" or unparsable text becomes 0.01.
            int value0 = 0;
            float value = 0;
            if (int.TryParse(CameraCutDeepInput.text, out value0))
            {
                value = value0 / 100f;
            }
            CameraCutDeepSlider.value = value < 3 ? (value > 0.01f ? value : 0.01f) : 3;
        });
        SaveCameraLocatedBtn.onClick.AddListener(() =>
        {
            // The current mode number is sent as text with the save request.
            CUserInterface.userInterface.fnSaveRenderCamera(curType.ToString());
        });
        #endregion
        BeginRenderBtn.onClick.AddListener(() =>
        {
            // At most five tasks may be pending at once. A further click only shows an alert.
            if (renderTaskIDs.Count < 5)
            {
                BeginRender();
            }
            else
            {
                PCController.pcController.showAlertMessage("尚有图片正在渲染中，请完成后再操作...", 3);
            }
        });
        // A single SetRenderProgressData is reused for every progress report, and
        // ReturnProgressData overwrites it field by field.
        setRenderData = new SetRenderProgressData();
    }

    /// <summary>
    /// 设置滑条状态
    /// </summary>
    public void SetCamerScaleSliderState()
    {
        // Colours the dots cumulatively. At 60 or more, the single and standard dots are green.
        // From 45 to 59, single is green and standard is grey. Below 45, both are grey. The wide
        // dot is not recoloured here.
        if (CameraFovSlider.value >= 60)
        {
            CameraFovStandDotBtn.transform.GetComponent<Image>().color = ZFTools.BrandGreen;
            CameraFovSingleDotBtn.transform.GetComponent<Image>().color = ZFTools.BrandGreen;
        }
        else if (CameraFovSlider.value >= 45)
        {
            CameraFovSingleDotBtn.transform.GetComponent<Image>().color = ZFTools.BrandGreen;
        }
        if (CameraFovSlider.value < 45)
        {
            CameraFovStandDotBtn.transform.GetComponent<Image>().color = DotColor;
            CameraFovSingleDotBtn.transform.GetComponent<Image>().color = DotColor;
        }
        else if (CameraFovSlider.value < 60)
        {
            CameraFovStandDotBtn.transform.GetComponent<Image>().color = DotColor;
        }
    }
    public override void Open(string str)
    {
        // _room is loaded before the mode branches because OpenSetPanel, RefreshRenderCamera and
        // SetRenderInSingleRoom read it.
        base.Open(str);
        // Refreshes the task badge first, so it reflects tasks still being polled from an earlier
        // session.
        RenderCompeleteAnimi();
        _room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // A JsonValue other than "Normal" or "BirdView" skips both branches and leaves curType as
        // it was.
        if (JsonValue == "Normal")
        {
            OpenSetState(true);
            CUserInterface.userInterface.fnSetCloudRenderStatus("1");
            OpenSetPanel();
            Camera3dTBorbit.isInRenderImage = true;
            RefreshRenderCamera();
            curType = 0;
            ShareMethods.Goto3DSetHouseCenterPoint(ShareMethods.shareMethods.getCurrentRoomAllPointData(_room));
            DrawRoomScript.drawRoomScript.SetRenderInSingleRoom(_room, false);
        }
        else if (JsonValue == "BirdView")
        {
            // OpenSetState(false) hides the mode toggles and camera controls and re-applies the
            // stored wall mode.
            OpenSetState(false);
            RefreshRenderCamera();
            CUserInterface.userInterface.fnSetCloudRenderStatus("1");
            curType = 2;
            ShareMethods.Goto3DSetHouseCenterPoint(null);
        }
        //菜单栏打开之前把其他窗体都关掉
        UIBaseManger.CloseOpenPane();
        UIBaseManger.GetWindow<SetCameraScalePanel>().Close();
        // Selects the default lights. The toggle's listener builds the presets when isOn actually
        // changes, and the CreateLighPackage(false) call at the end covers the case where it was
        // already on.
        AutoLightBtn.isOn = true;
        Show2DCamera.gameObject.SetActive(true);
        CalV3ToV2();
        CameraCtrl.ResetImage(false);
        // Resets imageType to 1 so that the first proportion selection prefers a resolution whose
        // ImageType is 1.
        imageType = 1;

        PCController.pcController.personGetRenderCoin(ZFTools.GetCustomerID(), RenderCountCallBack);

        // Config is requested only while either cached list is null, and is reused afterwards.
        // RenderConfigCallBack clears the loading overlay on both outcomes.
        if (renderImageScale == null || renderOutsideImage == null)
        {
            CUserInterface.fnSetLoading("1");
            PCController.pcController.personGetRenderConfig(ZFTools.GetCustomerID(), RenderConfigCallBack);
        }
        else
        {
            CreateScaleAndOutsideUI();
        }
        CreateLighPackage(false);
    }

    public void FixedUpdate()
    {
        // While the orbit camera is dragged by mouse or keys, the plan marker and the height
        // slider follow it on each physics step. Setting the slider also writes the same y back to
        // the target through its listener.
        if (gameObject.activeSelf)
        {
            if (Camera3dTBorbit.onDragCamera || Camera3dTBorbit.onKeyDragCamera)
            {
                CalV3ToV2();
                CameraHeightSlider.value = Camera3dTBorbit.target.position.y;
            }

        }
    }
    public void CalV3ToV2()
    {
        // The target's x and z are used as plane x and y. They are scaled by
        // ShareMethods.exceptNum, moved into world space by houseAnchor, and projected to a screen
        // point with Show2DCamera.
        Vector3 point = GlobalObject.houseAnchor.transform.TransformPoint(new Vector3(Camera3dTBorbit.target.position.x, Camera3dTBorbit.target.position.z, 0) * ShareMethods.exceptNum);
        Vector2 point2d = Show2DCamera.WorldToScreenPoint(point);
        // 挪动到正中心点
        point2d = (CameraCtrl.imageTrans.sizeDelta.x / 1920) * point2d - CameraCtrl.imageTrans.sizeDelta / 2;
        // The marker moves only when the point lies inside half of littleScale on both axes.
        // Otherwise it keeps its last position.
        if (CameraCtrl.littleScale.x / 2 > Mathf.Abs(point2d.x) && CameraCtrl.littleScale.y / 2 > Mathf.Abs(point2d.y))
        {
            CameraDrag.rect.anchoredPosition = point2d;
        }
    }

    public void OpenSetPanel()
    {
        // Resets the normal-mode controls. The normal toggle is turned on, FOV is set to 60 with
        // matching text and dots, and height and near clip are read back from the current camera.
        NormalRenderTog.isOn = true;
        NormalRenderText.SetActive(false);
        PannoRenderText.SetActive(true);

        CameraFovSlider.value = 60;
        CameraFovInput.text = "60";
        SetCamerScaleSliderState();

        // maxValue is set before value so that the current camera height is clamped against the
        // room's limit, not an older one. The same limit is also passed to
        // Camera3dTBorbit.RenderImageMaxHeight.
        CameraHeightSlider.maxValue = ZFTools.RoomHeight() / 1000;
        CameraHeightSlider.value = Camera3dTBorbit.target.position.y;
        CameraHeightInput.text = ((int)(CameraHeightSlider.value * 1000)).ToString();

        Camera3dTBorbit.RenderImageMaxHeight = CameraHeightSlider.maxValue;

        CameraCutDeepSlider.value = GlobalObject.camera3D.nearClipPlane;
        CameraCutDeepInput.text = ((int)(CameraCutDeepSlider.value * 100)).ToString();
    }

    private void OpenSetState(bool value)
    {
        // True shows the normal/panorama toggles and the camera adjust controls. False shows the
        // bird-view title and the wall options instead, and re-applies the current wall status.
        NormalRenderTog.gameObject.SetActive(value);
        PanoRenderTog.gameObject.SetActive(value);
        TopLineTrans.gameObject.SetActive(value);
        BirdViewTitle.SetActive(!value);
        WallsetText.SetActive(!value);
        WallSetTrans.SetActive(!value);

        if (!value)
        {
            BirdSetWall();
        }

        foreach (GameObject item in CameraAdjustObj)
        {
            item.SetActive(value);
        }
    }

    public void BirdSetWall()
    {
        // A status other than 0, 1 or 2 changes nothing. The explicit fnHomeModeWallHeight call
        // applies the height even when the toggle was already on and its listener therefore does
        // not fire.
        switch (CHouse3D.homeModeWallStatus)
        {
            case 0:
                FullWallTog.isOn = true;
                CUserInterface.userInterface.fnHomeModeWallHeight("full");
                break;
            case 1:
                HalfWallTog.isOn = true;
                CUserInterface.userInterface.fnHomeModeWallHeight("half");
                break;
            case 2:
                NoneWallTog.isOn = true;
                CUserInterface.userInterface.fnHomeModeWallHeight("none");
                break;
        }
    }


    public void RefreshRenderCamera()
    {
        // Child 0 is kept and only the later children are removed. DestroyImmediate makes the
        // removal visible at once to the layout rebuild at the end.
        for (int i = SaveCameraTrans.childCount - 1; i >= 1; i--)
        {
            DestroyImmediate(SaveCameraTrans.GetChild(i).gameObject);
        }

        // Bird view uses type 2. Otherwise the normal toggle being on selects the room's camera
        // list, and being off selects its panorama list.
        int type = JsonValue == "BirdView" ? 2 : (NormalRenderTog.isOn ? 0 : 1);
        List<RenderCameraDto> RenderCameraList = new List<RenderCameraDto>();
        switch (type)
        {
            case 0:
                RenderCameraList = _room.cameraList;
                break;
            case 1:
                RenderCameraList = _room.panoCameraList;
                break;
            case 2:
                RenderCameraList = ShareMethods.currentProgramData.homeModeCameraList;
                break;
        }
        foreach (RenderCameraDto renderCameraDto in RenderCameraList)
        {
            GameObject saveCamera = Instantiate(SaveCameraPrefab, SaveCameraTrans);
            SaveCameraPrefabNode renderCameraNode = saveCamera.GetComponent<SaveCameraPrefabNode>();
            // Each thumbnail download is started and recorded so that CloseState can stop it.
            IEnumerator RenderImagePanelLoadTextureCoroutine = RenderImagePanelLoadTexture(renderCameraDto.listImage, renderCameraNode.Image);
            Coroutines.Add(RenderImagePanelLoadTextureCoroutine);
            StartCoroutine(RenderImagePanelLoadTextureCoroutine);
            // The handlers capture this iteration's renderCameraDto, but they read curType when
            // clicked. The GUID and curType are joined by "_".
            renderCameraNode.Button.onClick.AddListener(() =>
            {
                CUserInterface.userInterface.fnLoadRenderCamera(renderCameraDto.GUID + "_" + curType);
            });
            renderCameraNode.DeleteBtn.onClick.AddListener(() =>
            {
                // Deletion waits for confirmation. The item is then destroyed immediately so the
                // layout rebuild no longer counts it.
                GlobalAlterPanel.Instance.Open("确认删除该视角？", "取消", "确定", string.Empty, (n) =>
                {
                    if (n)
                    {
                        CUserInterface.userInterface.fnDeleteRenderCamera(renderCameraDto.GUID + "_" + curType);
                        DestroyImmediate(renderCameraNode.gameObject);
                        LayoutRebuilder.ForceRebuildLayoutImmediate(RightContTran.GetComponent<RectTransform>());
                        LayoutRebuilder.ForceRebuildLayoutImmediate(SaveCameraTrans.GetComponent<RectTransform>());
                    }
                });
            });
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(RightContTran.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(SaveCameraTrans.GetComponent<RectTransform>());
    }

    /// <summary>
    /// 相机视角已加载
    /// </summary>
    public void loadRenderCameraEnd(RenderCameraDto renderCamera)
    {
        // Does nothing until the render config has loaded. It finds the resolution whose ID
        // matches the camera's imageResolutionID and turns on the proportion toggle named after
        // that resolution's Type. With no match, Type stays 0 and the size falls back to 4:3.
        if (renderImageScale != null)
        {
            int PixelWidth = 4;
            int PixelHeight = 3;
            int Type = 0;
            bool IsFound = false;
            foreach (GetRenderConfigReponseData.RenderImageScale renderScale in renderImageScale)
            {
                foreach (GetRenderConfigReponseData.RenderImageScale.RenderImageResolution resolution in renderScale.Resolution)
                {
                    if (resolution.ID == renderCamera.imageResolutionID)
                    {
                        Type = renderScale.Type;
                        PixelWidth = resolution.Width;
                        PixelHeight = resolution.Height;
                        IsFound = true;
                        break;
                    }
                }
                if (IsFound)
                {
                    break;
                }
            }
            // Proportion items exist and are named only for non-zero types, so Type 0 finds no
            // toggle here.
            for (int i = 0; i < ProportionTrans.childCount; i++)
            {
                if (ProportionTrans.GetChild(i) != null && ProportionTrans.GetChild(i).name == Type.ToString())
                {
                    ProportionTrans.GetChild(i).GetComponent<Toggle>().isOn = true;
                    break;
                }
            }


            CalV3ToV2();
            // The saved field of view is multiplied by width over height. For example, 45 with a
            // 1920×1080 resolution gives 80, which the slider listener then applies to the camera.
            float cameraFOV = (float)renderCamera.fieldOfView * ((float)PixelWidth / PixelHeight);
            CameraFovSlider.value = cameraFOV;
            CameraHeightSlider.value = Camera3dTBorbit.target.position.y;
            CameraCutDeepSlider.value = GlobalObject.camera3D.nearClipPlane;
        }
    }

    public void BeginRender()
    {
        // Submits only when the cost is at most the balance. A free resolution (Coin 0) passes
        // even before the balance arrives.
        if (Coin <= Coincount)
        {
            ZFTools.OpenLoadingPanel("正在提交渲染任务,请稍候!");
            PCController.pcController.IsRenderSave = true;
            //截图保存ShaderMaterial实时信息的JSON
            CUserInterface.userInterface.fnGetCloudRenderJSON();
            SubmitRenderRequestData requestData = RetrunRequestData();
            PCController.pcController.personSubmitRender(requestData, RenderCallBack);
        }
        else
        {
            PCController.pcController.showAlertMessage("渲染币不足，请充值或重新选择渲染类型", 3f);
            return;
        }
    }
    /// <summary>
    /// 保存完成渲染开始动画
    /// </summary>
    public void BeginRenderAnmi()
    {
        // Puts the flying image back at the centre at full size and sizes it from CutBG's
        // localScale, where setSafeFrames keeps the frame's pixel size. It then moves and shrinks
        // the image onto the photo button over 0.3 seconds.
        BeginRenderAnimiImage.localPosition = Vector3.zero;
        BeginRenderAnimiImage.localScale = Vector3.one;
        BeginRenderAnimiImage.gameObject.GetComponent<RectTransform>().sizeDelta = center3Dpanel.transform.Find("CutBG").GetComponent<RectTransform>().localScale;
        BeginRenderAnimiImage.DOMove(PotographBtn.transform.position, 0.3f).SetEase(Ease.InOutSine);
        BeginRenderAnimiImage.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InOutSine);
        openRenderRedShow();
    }

    private void openRenderRedShow()
    {
        // Replaces the finished dot with the pending badge, writes the current task count, and
        // grows the badge from zero over 0.5 seconds. RenderCallBack reaches this once before
        // adding the new ID and once after, so the final count includes it.
        if (RenderRedDot != null && RenderRedDot.gameObject != null)
        {
            RenderRedDot.gameObject.SetActive(false);
        }
        if (RenderRedShow != null && RenderRedShow.gameObject != null)
        {
            RenderRedShow.gameObject.SetActive(true);
            RenderRedShowText.text = renderTaskIDs.Count.ToString();
            RenderRedShow.localScale = Vector3.zero;
            RenderRedShow.DOScale(Vector3.one, 0.5f).SetEase(Ease.InExpo);
        }
    }

    /// <summary>
    /// 渲染完成动画
    /// </summary>
    public void RenderCompeleteAnimi()
    {
        // With no task left, RenderSuccess chooses between the finished dot and showing nothing.
        // While tasks remain, only the badge is shown, with their count.
        if (renderTaskIDs.Count <= 0)
        {
            if (RenderSuccess)
            {
                if (RenderRedShow != null && RenderRedShow.gameObject != null)
                {
                    RenderRedShow.gameObject.SetActive(false);
                }
                if (RenderRedDot != null)
                {
                    RenderRedDot.gameObject.SetActive(true);
                    RenderRedDot.localScale = Vector3.zero;
                    RenderRedDot.DOScale(Vector3.one, 0.5f).SetEase(Ease.InExpo);
                }
            }
            else
            {
                if (RenderRedShow != null && RenderRedShow.gameObject != null)
                {
                    RenderRedShow.gameObject.SetActive(false);
                }
                if (RenderRedDot != null)
                {
                    RenderRedDot.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (RenderRedShow != null && RenderRedShow.gameObject != null)
            {
                RenderRedShow.gameObject.SetActive(true);
            }
            if (RenderRedShowText != null)
            {
                RenderRedShowText.text = renderTaskIDs.Count.ToString();
            }
        }
    }

    private SubmitRenderRequestData RetrunRequestData()
    {
        // Builds the request from the cached cloud JSON, the selected resolution ID and image
        // type, the current room GUID and the program GUID.
        string value = UnityToPC.unityToPC.RenderResultJson;
        SubmitRenderRequestData request = new SubmitRenderRequestData
        {
            CustomerID = ZFTools.GetCustomerID(),
            InputJson = value,
            ExportImageResolutionID = imageResolutionID,
            ExportImageType = imageType,
            RoomGUID = ShareMethods.currentClickRoomGUID,
            SolutionGUID = ShareMethods.currentProgramData.gUID,
        };
        return request;
    }

    public void CloseState()
    {
        // Undoes Open. It clears the cloud render status, restores the room view in normal mode,
        // returns the camera to the screen, destroys generated items and stops coroutines.
        // renderTaskIDs and the polling callback are left as they are, so tasks keep being polled
        // after the panel closes.
        CUserInterface.userInterface.fnSetCloudRenderStatus("0");
        if (JsonValue == "Normal")
        {
            DrawRoomScript.drawRoomScript.SetRenderInSingleRoom(_room, true);
        }
        Camera3dTBorbit.isInRenderImage = false;
        // Setting SwitchCamera to false detaches RenderTex3D whichever view was showing.
        SwitchCamera = false;
        DestroyPrefabs();
        BeginRenderBtn.interactable = true;
        foreach (IEnumerator item in Coroutines)
        {
            StopCoroutine(item);
        }
        Coroutines.Clear();
        Close();
        Coincount = 0;
        Show2DCamera.gameObject.SetActive(false);
        UIBaseManger.GetWindow<RenderTipImagePanel>().Close();
        UIBaseManger.ClosePopPanel();
        UIBaseManger.Instance.Open();
    }
    public void DestroyPrefabs()
    {
        // The list is emptied first so that no handler reaches nodes being destroyed. Destroy runs
        // later in the frame, so the children still count until then. Light presets under
        // LightTrans and saved camera items are kept.
        ResolutionPrefabNodeList.Clear();
        for (int i = ResolutionTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(ResolutionTrans.GetChild(i).gameObject);
        }
        for (int i = ProportionTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(ProportionTrans.GetChild(i).gameObject);
        }
        for (int i = OutsideImageTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(OutsideImageTrans.GetChild(i).gameObject);
        }
        for (int i = CusLightTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(CusLightTrans.GetChild(i).gameObject);
        }
    }
    public void CreateLighPackage(bool IsCustomer)
    {
        // False shows the two built-in presets, creating each only once (looked up by name), then
        // re-applies whichever is on or selects the first. True builds the customer templates from
        // the whole-home list in bird view, or from the room's list otherwise.
        if (!IsCustomer)
        {
            LightTrans.gameObject.SetActive(true);
            CusLightTrans.gameObject.SetActive(false);
            CreatCusLightTrans.gameObject.SetActive(false);
            if (LightTrans.Find("light_1") == null)
            {
                GameObject light_1 = Instantiate(ImageSelectPrefab, LightTrans);
                RenderImageItemNode light_1_Node = light_1.GetComponent<RenderImageItemNode>();
                light_1.name = "light_1";
                light_1_Node.Text.text = "浅色";
                // The sprite name depends on whether PCController.CurrentRangeType is 0.
                light_1_Node.Image.sprite = PCController.CurrentRangeType == 0 ? ZFTools.LoadSprite("办公浅色", "3D/灯光套餐主图") : ZFTools.LoadSprite("浅色", "3D/灯光套餐主图");
                light_1_Node.Toggle.group = LightTrans.GetComponent<ToggleGroup>();
                light_1_Node.renderlighType = RenderLightPackage.Plywood;
                light_1_Node.Toggle.onValueChanged.AddListener((a) =>
                {
                    if (light_1_Node.Toggle.isOn)
                    {
                        CHouse3D.cHouse3D.curSelectRenderLightPackage = light_1_Node.renderlighType;
                        CHouse3D.cHouse3D.resetAddLight();
                    }
                });
            }

            if (LightTrans.Find("light_2") == null)
            {
                GameObject light_2 = Instantiate(ImageSelectPrefab, LightTrans);
                RenderImageItemNode light_2_Node = light_2.GetComponent<RenderImageItemNode>();
                light_2.name = "light_2";
                light_2_Node.Text.text = "深色";
                light_2_Node.Image.sprite = PCController.CurrentRangeType == 0 ? ZFTools.LoadSprite("办公深色", "3D/灯光套餐主图") : ZFTools.LoadSprite("深色", "3D/灯光套餐主图");
                light_2_Node.Toggle.group = LightTrans.GetComponent<ToggleGroup>();
                light_2_Node.renderlighType = RenderLightPackage.Paint;
                light_2_Node.Toggle.onValueChanged.AddListener((a) =>
                {
                    if (light_2_Node.Toggle.isOn)
                    {
                        CHouse3D.cHouse3D.curSelectRenderLightPackage = light_2_Node.renderlighType;
                        CHouse3D.cHouse3D.resetAddLight();
                    }
                });
            }
            // If a preset is already on, its package is applied directly, because setting isOn to
            // its current value would not fire the listener. Otherwise the first child is turned
            // on and its listener applies it.
            if (LightTrans.childCount > 0)
            {
                bool flag = false;
                foreach (RenderImageItemNode item in LightTrans.GetComponentsInChildren<RenderImageItemNode>())
                {
                    if (item.Toggle.isOn)
                    {
                        CHouse3D.cHouse3D.curSelectRenderLightPackage = item.renderlighType;
                        CHouse3D.cHouse3D.resetAddLight();
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    LightTrans.GetChild(0).GetComponent<RenderImageItemNode>().Toggle.isOn = true;
                }
            }
        }
        else
        {
            CusLightTrans.gameObject.SetActive(true);
            CreatCusLightTrans.gameObject.SetActive(true);
            LightTrans.gameObject.SetActive(false);
            bool isStartSelsect = false;
            int index = 0;
            if (JsonValue == "BirdView")
            {
                foreach (var _dto in ShareMethods.currentProgramData.homeModeCustomerLightModeList)
                {
                    GameObject CusRenderLightObj;
                    // Existing items are found by their GUID name and reused, so calling again
                    // updates text and listeners without creating duplicates. SetSiblingIndex
                    // keeps the list order.
                    if (CusLightTrans.Find(_dto.GUID) != null)
                    {
                        CusRenderLightObj = CusLightTrans.Find(_dto.GUID).gameObject;
                    }
                    else
                    {
                        CusRenderLightObj = Instantiate(CusRenderLightPrefab, CusLightTrans);
                    }
                    CusRenderLightObj.transform.SetSiblingIndex(index);
                    index++;
                    CusRenderlightNode CusRenderLightNode = CusRenderLightObj.GetComponent<CusRenderlightNode>();
                    CusRenderLightObj.name = _dto.GUID;
                    CusRenderLightNode.Text.text = _dto.name;
                    CusRenderLightNode.Toggle.group = CusLightTrans.GetComponent<ToggleGroup>();
                    // Old listeners are removed first, because a reused item would otherwise gain
                    // one more handler on each rebuild.
                    CusRenderLightNode.Toggle.onValueChanged.RemoveAllListeners();
                    CusRenderLightNode.Toggle.onValueChanged.AddListener((a) =>
                    {
                        if (CusRenderLightNode.Toggle.isOn)
                        {
                            ShareMethods.currentProgramData.loadCustomerLightMode(_dto.GUID);
                        }
                        else
                        {
                            CusRenderLightNode.SelectIcon.SetActive(false);
                        }
                    });
                    CusRenderLightNode.EditBtn.onClick.RemoveAllListeners();
                    // Edit turns the template on, or reloads it if already on. It shows the
                    // selection icon, hides the item's buttons, enables cloud lights, opens the
                    // light settings window, and hides RenderCreateLightPanel's
                    // RenderImagePanelObj.
                    CusRenderLightNode.EditBtn.onClick.AddListener(() =>
                    {
                        if (CusRenderLightNode.Toggle.isOn)
                        {
                            ShareMethods.currentProgramData.loadCustomerLightMode(_dto.GUID);
                        }
                        else
                        {
                            CusRenderLightNode.Toggle.isOn = true;
                        }
                        CusRenderLightNode.SelectIcon.SetActive(true);
                        CusRenderLightNode.BtnPar.SetActive(false);
                        CHouse3D.cHouse3D.OpenOrCloseCloudLight(true);
                        UIBaseManger.GetWindow<RenderImageLightSettingPanel>().Open(string.Empty);
                        UIBaseManger.GetWindow<RenderCreateLightPanel>().RenderImagePanelObj.SetActive(false);
                    });
                    CusRenderLightNode.CopyBtn.onClick.RemoveAllListeners();
                    // Copying rebuilds the whole list so that the new template gets an item.
                    CusRenderLightNode.CopyBtn.onClick.AddListener(() =>
                    {
                        ShareMethods.currentProgramData.copyCustomerLightMode(_dto.GUID, false);
                        CreateLighPackage(true);
                    });
                    CusRenderLightNode.DeleteBtn.onClick.RemoveAllListeners();
                    CusRenderLightNode.DeleteBtn.onClick.AddListener(() =>
                    {
                        GlobalAlterPanel.Instance.Open(string.Format("确认删除\"{0}\"？", _dto.name), "取消", "确定", string.Empty, (n) =>
                         {
                             if (n)
                             {
                                ShareMethods.currentProgramData.deleteCustomerLightMode(_dto.GUID);
                                // The captured object is destroyed immediately so the rebuild's
                                // Find and childCount no longer see it.
                                DestroyImmediate(CusRenderLightObj);
                                 LayoutRebuilder.ForceRebuildLayoutImmediate(CusLightTrans.GetComponent<RectTransform>());
                                 LayoutRebuilder.ForceRebuildLayoutImmediate(LeftContTran.GetComponent<RectTransform>());
                                 CreateLighPackage(true);
                             }
                         });
                    });
                    // The stored selection is turned on and loaded explicitly, since its toggle
                    // may already have been on.
                    if (CusRenderLightObj.name == ShareMethods.currentProgramData.curSelectCustomerLightModeGUID)
                    {
                        CusRenderLightNode.Toggle.isOn = true;
                        ShareMethods.currentProgramData.loadCustomerLightMode(_dto.GUID);
                        CusRenderLightNode.SelectIcon.SetActive(true);
                        isStartSelsect = true;
                    }
                }
            }
            else
            {
                // Same as the bird-view branch but using _room. Edit here also sets
                // _room.isOpenedSetLight.
                foreach (CustomerLightModeDto _dto in _room.customerLightModeList)
                {
                    GameObject CusRenderLightObj;
                    if (CusLightTrans.Find(_dto.GUID) != null)
                    {
                        CusRenderLightObj = CusLightTrans.Find(_dto.GUID).gameObject;
                    }
                    else
                    {
                        CusRenderLightObj = Instantiate(CusRenderLightPrefab, CusLightTrans);
                    }
                    CusRenderLightObj.transform.SetSiblingIndex(index);
                    index++;
                    CusRenderlightNode CusRenderLightNode = CusRenderLightObj.GetComponent<CusRenderlightNode>();
                    CusRenderLightObj.name = _dto.GUID;
                    CusRenderLightNode.Text.text = _dto.name;
                    CusRenderLightNode.Toggle.group = CusLightTrans.GetComponent<ToggleGroup>();
                    CusRenderLightNode.Toggle.onValueChanged.RemoveAllListeners();
                    CusRenderLightNode.Toggle.onValueChanged.AddListener((a) =>
                    {
                        if (CusRenderLightNode.Toggle.isOn)
                        {
                            _room.loadCustomerLightMode(_dto.GUID);
                        }
                        else
                        {
                            CusRenderLightNode.SelectIcon.SetActive(false);
                        }
                    });
                    CusRenderLightNode.EditBtn.onClick.RemoveAllListeners();
                    CusRenderLightNode.EditBtn.onClick.AddListener(() =>
                    {
                        if (CusRenderLightNode.Toggle.isOn)
                        {
                            _room.loadCustomerLightMode(_dto.GUID);
                        }
                        else
                        {
                            CusRenderLightNode.Toggle.isOn = true;
                        }
                        CusRenderLightNode.SelectIcon.SetActive(true);
                        CusRenderLightNode.BtnPar.SetActive(false);
                        _room.isOpenedSetLight = true;
                        CHouse3D.cHouse3D.OpenOrCloseCloudLight(true);
                        UIBaseManger.GetWindow<RenderImageLightSettingPanel>().Open(string.Empty);
                        UIBaseManger.GetWindow<RenderCreateLightPanel>().RenderImagePanelObj.SetActive(false);
                    });
                    CusRenderLightNode.CopyBtn.onClick.RemoveAllListeners();
                    CusRenderLightNode.CopyBtn.onClick.AddListener(() =>
                    {
                        _room.copyCustomerLightMode(_dto.GUID, false);
                        CreateLighPackage(true);
                    });
                    CusRenderLightNode.DeleteBtn.onClick.RemoveAllListeners();
                    CusRenderLightNode.DeleteBtn.onClick.AddListener(() =>
                    {
                        GlobalAlterPanel.Instance.Open(string.Format("确认删除\"{0}\"？", _dto.name), "取消", "确定", string.Empty, (n) =>
                        {
                            if (n)
                            {
                                _room.deleteCustomerLightMode(_dto.GUID);
                                DestroyImmediate(CusRenderLightObj);
                                LayoutRebuilder.ForceRebuildLayoutImmediate(CusLightTrans.GetComponent<RectTransform>());
                                LayoutRebuilder.ForceRebuildLayoutImmediate(LeftContTran.GetComponent<RectTransform>());
                                CreateLighPackage(true);
                            }
                        });
                    });
                    if (CusRenderLightObj.name == _room.curSelectCustomerLightModeGUID)
                    {
                        CusRenderLightNode.Toggle.isOn = true;
                        _room.loadCustomerLightMode(_dto.GUID);
                        CusRenderLightNode.SelectIcon.SetActive(true);
                        isStartSelsect = true;
                    }
                }
            }
            // When no item matches the stored selection, the first item is selected and its icon
            // shown.
            if (CusLightTrans.childCount > 0 && !isStartSelsect)
            {
                CusLightTrans.GetChild(0).GetComponent<CusRenderlightNode>().Toggle.isOn = true;
                CusLightTrans.GetChild(0).GetComponent<CusRenderlightNode>().SelectIcon.SetActive(true);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(CusLightTrans.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(LeftContTran.GetComponent<RectTransform>());
        }
    }



    private void RenderCountCallBack(bool state, GetRenderCoinReponseData data)
    {
        // A failed response leaves Coincount at its previous value.
        if (data.IsOperationSuccess)
        {
            Coincount = data.Result;
        }
    }

    private void RenderConfigCallBack(bool state, GetRenderConfigReponseData data)
    {
        // On success, both lists are cached and the items built. On failure, an alert is shown and
        // the whole panel is closed.
        if (data.IsOperationSuccess)
        {
            renderImageScale = data.Result.ImageScale;
            renderOutsideImage = data.Result.OutsideImage;
            CreateScaleAndOutsideUI();
            CUserInterface.fnSetLoading("0");
        }
        else
        {
            CUserInterface.fnSetLoading("0");
            PCController.pcController.showAlertMessage("获取渲染配置信息失败,请重新尝试.", 3f);
            CloseState();
        }
    }

    private void CreateScaleAndOutsideUI()
    {
        // Every resolution item is created hidden, and proportion toggles later show the items of
        // their Type. Type 0 resolutions get no proportion item and are shown only by the panorama
        // branch of SwitchPanoAndNormal.
        foreach (GetRenderConfigReponseData.RenderImageScale renderScale in renderImageScale)
        {
            foreach (GetRenderConfigReponseData.RenderImageScale.RenderImageResolution resolution in renderScale.Resolution)
            {
                GameObject resolution_1 = Instantiate(ResolutionPrefab, ResolutionTrans);
                Toggle resolution_1_Toggle = resolution_1.GetComponent<Toggle>();
                resolution_1_Toggle.group = ResolutionTrans.GetComponent<ToggleGroup>();
                ResolutionPrefabNode resolutionNode = resolution_1.GetComponent<ResolutionPrefabNode>();
                ResolutionPrefabNodeList.Add(resolutionNode);
                resolutionNode.Type = renderScale.Type;
                resolutionNode.ImageType = resolution.ImageType;
                resolutionNode.NameText.text = resolution.DisplayName;
                resolutionNode.PixelText.text = resolution.Width + "*" + resolution.Height;
                resolutionNode.Width = resolution.Width;
                resolutionNode.Height = resolution.Height;
                resolutionNode.Coin = (int)resolution.Coin;
                // A cost of 0 is shown as the free label; otherwise the cost is followed by the
                // coin unit.
                resolutionNode.CoinText.text = resolution.Coin == 0 ? "免费" : resolution.Coin + "渲染币";
                // Besides the group, the handler switches off every other listed item that is on.
                // It then copies the node's values into the panel fields and resizes the safe
                // frame for this scale's Type.
                resolutionNode.Toggle.onValueChanged.AddListener((a) =>
                {
                    if (resolutionNode.Toggle.isOn)
                    {
                        foreach (ResolutionPrefabNode node in ResolutionPrefabNodeList)
                        {
                            if (resolutionNode != node && node.Toggle.isOn)
                            {
                                node.Toggle.isOn = false;
                            }
                        }
                        imageType = resolutionNode.ImageType;
                        imageResolutionID = resolution.ID;
                        curRenderPixelWidth = resolutionNode.Width;
                        curRenderPixelHeight = resolutionNode.Height;
                        Coin = resolutionNode.Coin;

                        setSafeFrames(renderScale.Type);
                    }
                });
                resolution_1.SetActive(false);
            }
            if (renderScale.Type != 0)
            {
                GameObject pano_x = Instantiate(ProportionPrefab, ProportionTrans);
                pano_x.GetComponentInChildren<Text>().text = renderScale.DisplayName;
                pano_x.name = renderScale.Type.ToString();
                Toggle proportionNodeToggle = pano_x.GetComponent<Toggle>();
                proportionNodeToggle.group = ProportionTrans.GetComponent<ToggleGroup>();
                proportionNodeToggle.onValueChanged.AddListener((a) =>
                {
                    if (proportionNodeToggle.isOn)
                    {
                        // Every proportion change resets FOV to 60.
                        CameraFovSlider.value = 60;
                        bool IsChange = true;
                        ResolutionPrefabNode firstToggleOnNode = null;
                        foreach (ResolutionPrefabNode node in ResolutionPrefabNodeList)
                        {
                            if (node.Type == renderScale.Type)
                            {
                                node.gameObject.SetActive(true);
                                if (firstToggleOnNode == null)
                                {
                                    firstToggleOnNode = node;
                                }
                                // Prefers the first item whose ImageType equals imageType, and
                                // otherwise the first item of the Type. For example, with
                                // imageType 1 and items of ImageType 2 then 1, the second is
                                // chosen.
                                if (IsChange && imageType == node.ImageType)
                                {
                                    node.gameObject.GetComponent<Toggle>().isOn = true;
                                    IsChange = false;
                                }
                            }
                            else
                            {
                                // Items of other types are switched off before being hidden, so
                                // the previous choice does not stay on.
                                node.gameObject.GetComponent<Toggle>().isOn = false;
                                node.gameObject.SetActive(false);
                            }
                        }
                        if (IsChange)
                        {
                            firstToggleOnNode.gameObject.GetComponent<Toggle>().isOn = true;
                        }
                    }
                });
            }

        }
        if (ProportionTrans.childCount > 0)
        {
            // Selecting the first proportion shows its resolutions and picks one, which sets the
            // pixel size and the safe frame.
            ProportionTrans.GetChild(0).GetComponent<Toggle>().isOn = true;
        }
        foreach (GetRenderConfigReponseData.RenderOutsideImage outsideImage in renderOutsideImage)
        {
            // In bird view, only the outdoor images with IDs 7 and 8 are listed.
            if (JsonValue == "BirdView" && outsideImage.ID != 7 && outsideImage.ID != 8)
            {
                continue;
            }
            GameObject HDRDayLightWeather = Instantiate(ImageSelectPrefab, OutsideImageTrans);
            RenderImageItemNode outsideImageNode = HDRDayLightWeather.GetComponent<RenderImageItemNode>();
            IEnumerator RenderImagePanelLoadTextureCoroutine = RenderImagePanelLoadTexture(outsideImage.ButtonImageURL, outsideImageNode.Image);
            Coroutines.Add(RenderImagePanelLoadTextureCoroutine);
            StartCoroutine(RenderImagePanelLoadTextureCoroutine);
            outsideImageNode.Toggle.group = OutsideImageTrans.GetComponent<ToggleGroup>();
            outsideImageNode.Text.text = outsideImage.DisplayName;
            outsideImageNode.Toggle.onValueChanged.AddListener((a) =>
            {
                if (outsideImageNode.Toggle.isOn)
                {
                    // Sends the image ID and its default brightness joined by "_".
                    CUserInterface.userInterface.fnSetHDRIDAndBrightness(outsideImage.ID + "_" + outsideImage.DefaultBrightness);
                }
            });
        }
        if (OutsideImageTrans.childCount > 0)
        {
            OutsideImageTrans.GetChild(0).GetComponent<RenderImageItemNode>().Toggle.isOn = true;
        }


        LayoutRebuilder.ForceRebuildLayoutImmediate(LeftContTran.GetComponent<RectTransform>());
        // Each ContentSizeFitter under the left panel is rebuilt as well, so that nested lists
        // take their new size.
        foreach (ContentSizeFitter item in LeftContTran.GetComponentsInChildren<ContentSizeFitter>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(item.transform.GetComponent<RectTransform>());
        }

    }

    private void setSafeFrames(int type)
    {
        float Pantoheight = 1080f;
        float Pantowidth = 1920f;

        float framesPosY = 240f;
        float framesPosX = 70f;

        Transform robortFrames = center3Dpanel.transform.Find("CutBG");
        Transform pandingFrame = robortFrames.parent.Find("Panding");

        // With the constants below, the usable height is 1080 − 146 = 934 and the usable width is
        // 1920 − 486 = 1434. Despite the variable names, X holds the height limit and Y the width
        // limit.
        float allCouldValueX = Pantoheight - (framesPosX + 3) * 2;
        float allCouldValueY = Pantowidth - (framesPosY + 3) * 2;

        // The height is fixed at 934 and the width follows the ratio, capped at 1434. For 4:3 the
        // frame is about 1245×934. For 1920×1080 the width 1660 exceeds 1434, giving about
        // 1434×807.
        float cutCValueX = allCouldValueX * ((float)curRenderPixelWidth / curRenderPixelHeight);
        float cutCValueY = allCouldValueX;

        if (cutCValueX > allCouldValueY)
        {
            cutCValueX = allCouldValueY;
            cutCValueY = (allCouldValueY / ((float)curRenderPixelWidth / curRenderPixelHeight));
        }

        Vector3 sofeFrames = new Vector3(cutCValueX, cutCValueY, 1);

        // The frame size is held in CutBG's localScale. The frame tweens only when the size
        // changes, with Panding hidden until FramesAnmi shows it at the new size.
        if (sofeFrames != robortFrames.localScale)
        {
            robortFrames.DOScale(sofeFrames, 0.3f).SetEase(Ease.InOutSine);
            pandingFrame.gameObject.SetActive(false);
            IEnumerator FramesAnmiCoroutine = FramesAnmi(pandingFrame.GetComponent<RectTransform>(), new Vector2(cutCValueX, cutCValueY));
            Coroutines.Add(FramesAnmiCoroutine);
            StartCoroutine(FramesAnmiCoroutine);
        }
        // Sent on every call: "4", width, height, integer FOV, Type, and the two frame sizes, all
        // joined by "_".
        CSencesController.Instance.fnSetCloudPerspective("4" + "_" + curRenderPixelWidth + "_" + curRenderPixelHeight + "_" + (int)CameraFovSlider.value + "_" + type + "_" + cutCValueX + "_" + cutCValueY);
    }

    IEnumerator FramesAnmi(RectTransform pandingRec, Vector2 size)
    {
        // Waits out the 0.3-second CutBG tween before showing Panding at its final size. If the
        // panel is disabled, it yields once and does nothing.
        if (this == null || gameObject == null || !enabled)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            pandingRec.gameObject.SetActive(true);
            pandingRec.sizeDelta = size;
        }
    }

    private void RenderCallBack(bool state, SubmitRenderReponseResultData data)
    {
        // The loading panel is closed on both outcomes.
        ZFTools.CloseLoadingPanel();
        if (data.IsOperationSuccess == true)
        {
            BeginRenderAnmi();
            PCController.pcController.showAlertMessage(" 开始渲染，请在图片库查看渲染进度", 3f);
            // 创建渲染任务ID,保存在一个列表,轮训请求
            int renderID = data.Result.RenderTaskID;
            renderTaskIDs.Add(renderID);
            // The same ID is also added to ClickPhotoPanel's list, and both lists are updated
            // together when a task ends.
            ClickPhotoPanel.Instance.renderTaskIDs.Add(renderID);

            // 二级缓存记录关系,用来删除.New data,cache data
            AddScreenshotRelationship addInfo = new AddScreenshotRelationship();
            addInfo.CloudRenderID = data.Result.RenderTaskID;
            addInfo.Type = imageType;
            addInfo.gUID = System.Guid.NewGuid().ToString();
            // Each submission's GUID is kept by its task ID. A failure report deletes the GUID of
            // the task that failed.
            tempGUID = addInfo.gUID;
            // The entry is created under a new GUID and sent as JSON to the photo list.
            renderGUIDs[renderID] = addInfo.gUID;
            string value = JsonMapper.ToJson(addInfo);
            CUserInterface.userInterface.fnAddCloudRenderToPhotoList(value);

            // 定时获取渲染状态
            starGetRenderingStatus(renderID, 0);
        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3f);
        }
    }

    #region 状态轮循

    /// <summary>
    /// Seconds accumulated since the last status request. It is not reset when polling stops, so
    /// the first request after a restart can come sooner.
    /// </summary>
    private float _elpise = 0;

    public void starGetRenderingStatus(int renderID, int progress)
    {
        openRenderRedShow();
        // Registration is skipped while RoomStyleAndType.Instance.IsRender is true. The badge
        // count is refreshed either way.
        if (!RoomStyleAndType.Instance.IsRender)
        {
            RoomStyleAndType.Instance.AddOnUpdate(OnUpdate);
        }
    }

    /// <summary>
    /// Adds the elapsed time passed in. Once the total is above 5, it requests the status of every
    /// listed task in a single call and restarts the count. With steps of 0.02, a request goes out
    /// about every 251 steps.
    /// </summary>
    private void OnUpdate(float timer)
    {
        _elpise += timer;
        // 如果超过指定收到的时间,则发出轮训请求
        if (_elpise > 5)
        {
            // 请求轮训列表
            PCController.pcController.personRenderStatus(ZFTools.GetCustomerID(), renderTaskIDs, StatusCallBack);

            // 重新计时
            _elpise = 0;
        }
    }
    /// <summary>
    /// 异步调用状态的回调
    /// </summary>
    private void StatusCallBack(bool state, GetRenderProejctStatusReponseResultData data)
    {
        // Each report is handled on its own. Status 4 deletes that task's photo entry, Status 3
        // finishes the task, and any other status only updates progress. A failed or null response
        // is written to the diagnosis log.
        if (data != null && data.IsOperationSuccess)
        {
            foreach (GetRenderProejctStatusReponseData item in data.Result)
            {
                if (item != null)
                {
                    if (item.Status == 4) // 渲染错误
                    {
                        string failedGUID;
                        // Uses the failing task's own GUID. An unknown ID leaves tempGUID empty,
                        // and renderAlert then skips the picture-library deletion.
                        tempGUID = renderGUIDs.TryGetValue(item.ID, out failedGUID) ? failedGUID : string.Empty;
                        renderGUIDs.Remove(item.ID);
                        // renderAlert runs before the ID is removed, so its count check still sees
                        // this task in the list.
                        renderAlert("渲染失败,请重新尝试.", false);
                        // 状态失败,从渲染列表移除
                        renderTaskIDs.Remove(item.ID);
                        // The badge animation runs only while the panel is active. The lists are
                        // updated either way.
                        if (this.gameObject != null && gameObject.activeSelf)
                        {
                            RenderSuccess = false;
                            RenderCompeleteAnimi();
                        }
                        if (ClickPhotoPanel.Instance != null && ClickPhotoPanel.Instance.renderTaskIDs != null)
                        {
                            ClickPhotoPanel.Instance.renderTaskIDs.Remove(item.ID);
                        }
                    }
                    else
                    {
                        //更改进度条
                        ReturnProgressData(item);

                        if (item.Status == 3)//渲染成功
                        {
                            renderGUIDs.Remove(item.ID);
                            renderAlert("渲染完成", true);
                            renderTaskIDs.Remove(item.ID);
                            if (this.gameObject != null && gameObject.activeSelf)
                            {
                                RenderSuccess = true;
                                RenderCompeleteAnimi();
                            }
                            if (ClickPhotoPanel.Instance != null && ClickPhotoPanel.Instance.renderTaskIDs != null)
                            {
                                ClickPhotoPanel.Instance.renderTaskIDs.Remove(item.ID);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("获取渲染状态错误 : " + (data != null ? data.ErrorMessage : string.Empty), false);
        }
    }

    private void renderAlert(string alertMessage, bool flag)
    {
        // Failure path: the entry is deleted from the solution textures and, while the picture
        // library is showing, from the library too. tempGUID is then cleared.
        if (!flag)
        {
            CUserInterface.userInterface.fnDeleteSolutionTexture(tempGUID);
            if (!string.IsNullOrEmpty(tempGUID))
            {
                List<string> TempList = new List<string>();
                TempList.Add(tempGUID);
                if (UIBaseManger.GetWindow<PictureLibraryPanel>().isActiveAndEnabled)
                {
                    UIBaseManger.GetWindow<PictureLibraryPanel>().DeleteCallBack(TempList, 1);
                }
                tempGUID = string.Empty;
            }
        }
        // For example, with two tasks listed, the first report keeps polling. The next report,
        // seen with one task left, removes OnUpdate.
        PCController.pcController.showAlertMessage(alertMessage, 3);
        // Polling stops only when the task being reported is the last one in renderTaskIDs.
        if (renderTaskIDs.Count <= 1)
        {
            RoomStyleAndType.Instance.RemoveUpdate(OnUpdate);
        }
    }
    #endregion
    SetRenderProgressData setRenderData = null;
    /// <summary>
    /// Status 3 is always reported as 100, whatever the server's Progress. The shared object is
    /// serialised with LitJson and sent, and is passed to the picture library only while it is
    /// active.
    /// </summary>
    private void ReturnProgressData(GetRenderProejctStatusReponseData data)
    {
        setRenderData.RenderID = data.ID;
        if (data.Status == 3)
        {
            setRenderData.RenderProgress = 100;
        }
        else
        {
            setRenderData.RenderProgress = data.Progress;
        }
        setRenderData.ImageURL = data.ExportImageUrl;
        setRenderData.SmallImageURL = data.ExportSmallImageUrl;
        string value = JsonMapper.ToJson(setRenderData);
        CUserInterface.userInterface.fnChangeCloudRenderProgress(value);
        if (UIBaseManger.GetWindow<PictureLibraryPanel>() != null && UIBaseManger.GetWindow<PictureLibraryPanel>().gameObject.activeSelf)
        {
            UIBaseManger.GetWindow<PictureLibraryPanel>().setCurRenderProgress(data.Status, setRenderData);
        }

    }

    /// <summary>
    /// 关闭渲染任务
    /// </summary>
    public void CloseRender(int renderID)
    {
        // A non-zero ID removes just that task, and polling continues for the rest. An ID of 0
        // clears all tasks and stops polling, but only when IsRender is true. renderGUIDs is left
        // unchanged in both cases.
        if (renderID != 0)
        {
            renderTaskIDs.Remove(renderID);
            ClickPhotoPanel.Instance.renderTaskIDs.Remove(renderID);
        }
        else if (RoomStyleAndType.Instance.IsRender)
        {
            RoomStyleAndType.Instance.RemoveUpdate(OnUpdate);
            renderTaskIDs.Clear();
            ClickPhotoPanel.Instance.renderTaskIDs.Clear();
        }
    }

    IEnumerator RenderImagePanelLoadTexture(string url, Image image)
    {
        if (this == null || gameObject == null || !enabled)
        {
            yield return null;
        }
        else
        {
            // Downloads with the legacy WWW class. With no error, the image gets a sprite covering
            // the whole texture, with its pivot at the bottom-left. An error leaves the old sprite
            // in place.
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (www.isDone)
                {
                    Texture2D img = www.texture;
                    if (image != null)
                    {
                        image.sprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), Vector2.zero);
                    }
                }
            }
        }
    }
}
