/*
 * Runs a single persistent loading overlay that other code opens with a message, fades in and out,
 * and optionally lets the user cancel. Awake and OnEnable go through CheckInit so that the first
 * instance becomes the static loadingPanel and later ones destroy themselves. The three
 * openLoading overloads share the isOpen flag with closeLoading: the close fade checks it on
 * completion to decide whether to hide everything or replay the open fade. cancelType, set by
 * callers before opening, decides what the 3D cancel button does. FixedUpdate animates the tip
 * sprite and raises periodic waiting tips while the body is shown.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class LoadingPanel : MonoBehaviour
{

    [HideInInspector]
    public static LoadingPanel loadingPanel;
    /// <summary>
    /// 提示信息界面
    /// </summary>
    public Text titleMsg;
    /// <summary>
    /// 是否可取消
    /// </summary>
    public Text cancelButtonText;
    /// <summary>
    /// 取消按钮
    /// </summary>
    public Button cancel3dBtn;

    /// <summary>
    /// Returned by the cancel callback of openLoading: when Result is true the panel closes,
    /// otherwise the button is restored and CanotCancellReason is shown.
    /// </summary>
    public class CancelResult
    {
        public bool Result { get; set; }
        public string CanotCancellReason { get; set; }
    }

    /// <summary>
    /// 上传进度
    /// </summary>
    public Slider slider;

    /// <summary>
    /// 上传进度
    /// </summary>
    public Text LoadingProgress;


    /// <summary>
    /// Read when cancel3dBtn is clicked. The click handler resets it to none afterwards, and
    /// closeLoading's completion resets it when the 3D button was visible.
    /// </summary>
    public LoadingCancelType cancelType;
    private UnityEngine.Color gray = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1f);
    public Image BG;

    public Text text2;
    public Text progressText;
    public Image image;

    public Image SliderBG;
    public Image SliderFill;
    public Image CloseImage;

    private Color t2Color = new Color(210 / 255f, 210 / 255f, 210 / 255f);
    /// <summary>
    /// White with zero alpha: the start point of every fade-in in AnimiOpen and the end point of
    /// every fade-out in closeLoading.
    /// </summary>
    private Color Alpha = new Color(1, 1, 1, 0);

    /// <summary>
    /// Lets the close tween's completion tell whether an open happened during the 0.3 s fade.
    /// </summary>
    private bool isOpen = false;

    private Button mCancelButton;
    private GameObject mLodingPangelGameObject;

    private void OnEnable()
    {
        // Awake has normally already run CheckInit, and a second call does nothing because
        // loadingPanel already equals this.
        CheckInit();
        slider.value = 0;
    }
    public void AnimiOpen()
    {
        // The BG material is set to white and then tinted to grey over 0.1 s, while the other
        // graphics fade from transparent to their target colours over the same time.
        BG.material.color = Color.white;
        BG.material.DOColor(gray, 0.1f);


        image.color = Alpha;
        image.DOColor(Color.white, 0.1f);

        // 进度条的埋图
        SliderBG.color = Alpha;
        SliderBG.DOColor(new Color(1, 1, 1, 0.4f), 0.1f);
        // 进度条 填充图
        SliderFill.color = Alpha;
        SliderFill.DOColor(PCController.textGreenColor, 0.1f);

        CloseImage.color = Alpha;
        CloseImage.DOColor(Color.white, 0.1f);

        titleMsg.color = Alpha;
        titleMsg.DOColor(Color.white, 0.1f);
        text2.color = Alpha;
        text2.DOColor(t2Color, 0.1f);
        progressText.color = Alpha;
        progressText.DOColor(Color.white, 0.1f);

    }

    void Awake()
    {
        CheckInit();
    }
    /// <summary>
    /// 检查实体
    /// </summary>
    private void CheckInit()
    {
        // The first instance claims the static and runs Init once. Any other instance destroys its
        // own GameObject, so only one panel survives DontDestroyOnLoad across scenes.
        if (loadingPanel == null)
        {
            // 单例
            loadingPanel = this;
            Init();
        }
        else if (loadingPanel != this)
        {
            Destroy(gameObject);
            return;
        }
    }
    private void Init()
    {
        // The first child is the panel body that the open methods show and FixedUpdate checks.
        // "CancelButton" must be a direct child.
        mLodingPangelGameObject = transform.GetChild(0).gameObject;
        mCancelButton = transform.Find("CancelButton").gameObject.GetComponent<Button>();
        // Cached for the modulo in FixedUpdate.
        spriteLength = sprite.Length;

        slider.gameObject.SetActive(false);
        LoadingProgress.gameObject.SetActive(false);
        // One listener serves every cancel mode by switching on cancelType at click time rather
        // than when the listener is added.
        cancel3dBtn.onClick.AddListener(() =>
        {
            switch (cancelType)
            {
                case LoadingCancelType.ShowCancle:
                    CUserInterface.userInterface.fncancelReturn2DEmpty3DResource();
                    titleMsg.text = "正在取消,请稍候...";
                    break;
                case LoadingCancelType.AIRoomCancle:
                    CUserInterface.userInterface.fnCancelAiRoom();
                    break;
                case LoadingCancelType.BackTo2D:
                    // Only a true answer from the dialog makes CallBack act.
                    GlobalAlterPanel.Instance.Open("是否退回到我的界面", "取消", "确定", string.Empty, CallBack);
                    break;
                case LoadingCancelType.CancelKrPano:
                    UIBaseManger.GetWindow<GenerateKrPanoNavUrlPanel>().IsLoading = false;
                    UIBaseManger.GetWindow<GenerateKrPanoNavUrlPanel>().SIMprocessing = 1;
                    closeLoading();
                    AlertGlobalTipPanel.Instance.ShowTipsMessgae("取消成功!", 2.5f);
                    break;
                default:
                    break;
            }

            // After any branch the type returns to none, so further clicks do nothing until a
            // caller sets a type again.
            cancelType = LoadingCancelType.none;
        });
    }

    private void CallBack(bool state)
    {
        if (state)
        {
            // 取消保存状态
            PCController.saveStatus = 0;
            PCController.backExitDesign = true;
            CUserInterface.userInterface.fnClearCurrentProgramData("QuitUnity");
        }
    }
    void Start()
    {
        InitControlsStatus();
        // InitControlsStatus hides the body and both buttons, and DontDestroyOnLoad keeps this
        // single instance across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private void InitControlsStatus()
    {
        mLodingPangelGameObject.SetActive(false);
        mCancelButton.gameObject.SetActive(false);
        mCancelButton.onClick.RemoveAllListeners();
        cancel3dBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the body with a cancel button. A click asks Confirm first; if confirmed, the button is
    /// disabled and its text gets "...". With no callback the panel closes; otherwise the
    /// callback's Result decides between closing and restoring the button with the reason shown.
    /// </summary>
    public  void openLoading(string loadingText, string cancelButtonText, string confirmCancelText, Func<CancelResult> cancelCallback = null)
    {
        this.titleMsg.text = loadingText;
        this.cancelButtonText.text = cancelButtonText;
        mCancelButton.interactable = true;

        this.mLodingPangelGameObject.SetActive(true);
        this.mCancelButton.gameObject.SetActive(true);
        slider.gameObject.SetActive(false);

        tipImage.gameObject.SetActive(true);

        // open 标签打开
        isOpen = true;

        AnimiOpen();

        // Clearing listeners first stops repeated opens from stacking handlers that would each run
        // on one click.
        mCancelButton.onClick.RemoveAllListeners();
        mCancelButton.onClick.AddListener(() =>
        {
            if (this.Confirm(confirmCancelText, "取消确认"))
            {
                this.cancelButtonText.text = cancelButtonText + "...";
                mCancelButton.interactable = false;

                if (null == cancelCallback)
                {
                    closeLoading();
                }
                else
                {
                    CancelResult cancelResult = cancelCallback();
                    if (cancelResult.Result)
                    {
                        closeLoading();
                    }
                    else
                    {
                        this.mCancelButton.interactable = true;
                        this.cancelButtonText.text = cancelButtonText;
                        this.ShortToast(cancelResult.CanotCancellReason);
                    }
                }
            }
        });

    }

    /// <summary>
    /// Sets the saving message and delegates to openLoading(string), which sets isOpen and starts
    /// AnimiOpen again.
    /// </summary>
    public void openLoading()
    {
        // open 标签打开
        isOpen = true;
        AnimiOpen();

       
        string msg = "正在保存,请稍候...";
        slider.gameObject.SetActive(false);
        tipImage.gameObject.SetActive(true);
        openLoading(msg);
    }
    /// <summary>
    /// 打开对话框
    /// </summary>
    /// <param name="msg"></param>
    public void openLoading(string msg)
    {
        // open 标签打开
        isOpen = true;
        AnimiOpen();

        mLodingPangelGameObject.SetActive(true);
        mCancelButton.gameObject.SetActive(false);

        slider.gameObject.SetActive(false);

        tipImage.gameObject.SetActive(true);
        // The 3D cancel button appears only when ZFTools.IsCurrentScene(1) is true and a cancel
        // type has been set.
        if (ZFTools.IsCurrentScene(1) && cancelType !=  LoadingCancelType.none)
        {
            // 为3d 加载画面
            cancel3dBtn.gameObject.SetActive(true);
        }


        // With ShowCancle the caller's msg is replaced by the entering-3D text.
        titleMsg.text = cancelType == LoadingCancelType.ShowCancle ? "正在进入3d..." : msg;
    }
    /// <summary>
    /// value must be a whole-number percent string. For example, "45" gives a slider value of 0.45
    /// and the label "45%". int.Parse throws on text such as "45.5" or an empty string.
    /// </summary>
    public void ShowProgress(string value)
    {
        tipImage.gameObject.SetActive(false);
        slider.gameObject.SetActive(true);
        slider.value = int.Parse(value) / 100f;
        LoadingProgress.gameObject.SetActive(true);
        LoadingProgress.text = value + "%";
    }

    public void closeLoading()
    {
        // 关闭面板
        isOpen = false;

        // Only this BG tween carries the completion callback, and all fades share its 0.3 s
        // length.
        Tweener tweener = BG.material.DOColor(Color.white, 0.3f);
        titleMsg.DOColor(Alpha, 0.3f);
        text2.DOColor(Alpha, 0.3f);
        progressText.DOColor(Alpha, 0.3f);

        image.DOColor(Alpha, 0.3f);
        SliderBG.DOColor(Alpha, 0.3f);
        SliderFill.DOColor(Alpha, 0.3f);
        CloseImage.DOColor(Alpha, 0.3f);

        tweener.OnComplete(() =>
         {
             // If an open ran during the fade, isOpen is true again, so the open animation is
             // replayed instead of hiding the panel.
             if (!isOpen)
             {
                 this.BG.gameObject.SetActive(false);
                 mCancelButton.gameObject.SetActive(false);
                 this.mCancelButton.onClick.RemoveAllListeners();

                 if (cancel3dBtn.gameObject.activeSelf)
                 {
                     cancelType = LoadingCancelType.none;
                     cancel3dBtn.gameObject.SetActive(false);
                 }

                 this.slider.value = 0;

                 // Restarts the 10 s tip timer for the next time the panel is shown.
                 this.passedTime = 0;
                 this.slider.gameObject.SetActive(false);
                 this.LoadingProgress.gameObject.SetActive(false);
                 this.tipImage.gameObject.SetActive(false);
             }
             else
             {
                 AnimiOpen();
             }
         });

    }

    #region tipImage
    /// <summary>
    ///当无下载事件触发时，刷新的sprite的pic
    /// </summary>
    public Sprite[] sprite;
    /// <summary>
    /// 图片播放速度
    /// </summary>
    public float animSpeed = 10f;
    /// <summary>
    /// image
    /// </summary>
    public Image tipImage;
    /// <summary>
    /// 图片的个数
    /// </summary>
    private int spriteLength;
    #endregion
    /// <summary>
    /// 提示图片，每隔一段时间播放一次
    /// </summary>
    public float passedTime;
    /// <summary>
    /// 图片播放次数
    /// </summary>
    public int alertCount;
    /// <summary>
    /// While the body is active, a tip is shown every 10 s of accumulated time. From the sixth tip
    /// onward, after about 60 s, the network-quality message replaces the waiting message.
    /// alertCount is cleared once the body is hidden.
    /// </summary>
    void FixedUpdate()
    {
        if (mLodingPangelGameObject.activeSelf)
        {
            passedTime += Time.deltaTime;
            if (passedTime > 10f)
            {
                alertCount++;
                passedTime = 0;

                if (AlertGlobalTipPanel.Instance != null)
                {
                    if (alertCount >= 6)
                    {
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae("当前您的网络连接质量不佳,请检测网络状况...", 2.5f);
                    }
                    else
                    {
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae("资源加载中,请耐心等待...", 2.5f);
                    }
                }
            }

            // For example, with animSpeed 10, 8 sprites and Time.time 2.35, (int)23.5 is 23 and 23
            // % 8 is 7, so the frame advances ten times per second and loops.
            int index = (int)(Time.time * animSpeed) % spriteLength;
            tipImage.sprite = sprite[index];
        }
        else
        {
            if (alertCount > 0)
            {
                alertCount = 0;
            }
        }

    }
}
