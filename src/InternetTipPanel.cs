/*
 * Holds three separate UI components. ImageLoadingMask cycles an Image through a sprite array by
 * elapsed time. InputNumberPanel is a lazily found, scene-persistent numeric keypad: Open hands it
 * a confirm callback, a starting value and a live-change callback, keys and buttons edit a text of
 * at most seven digits, Update colours it by validity, and confirm checks the number before
 * closing and calling back. IntenetTipPanel is a singleton that checks connectivity every ten
 * FixedUpdate steps and shows or hides its BG warning.
 */
using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a looping frame animation on this object's Image while it is active, and adjusts the
/// parent's RawImage as it appears and disappears.
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageLoadingMask : MonoBehaviour
{
    public Sprite[] sprite;
    Image tipImage;
    int spriteLength;
    public float animSpeed = 10;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        tipImage = transform.GetComponent<Image>();
        spriteLength = sprite.Length;
        tipImage.sprite = sprite[0];
    }

    void FixedUpdate()
    {

        // Frame index comes from elapsed time, not from a step count: with animSpeed 10 and 4
        // sprites, at t = 1.35 s the index is (int)13.5 % 4 = 1.
        int index = (int)(Time.time * animSpeed) % spriteLength;
        tipImage.sprite = sprite[index];
    }

    void OnEnable()
    {
        Init();

        // Clears the parent RawImage's texture when the mask appears; OnDisable re-enables that
        // RawImage when the mask goes away.
        transform.parent.GetComponent<RawImage>().texture = null;


    }

    void OnDisable()
    {
        transform.parent.GetComponent<RawImage>().enabled = true;


    }
}

/// <summary>
/// Numeric keypad panel used as a single shared instance; each Open supplies its own callbacks,
/// which CloseAnimator drops after closing.
/// </summary>
public class InputNumberPanel : MonoBehaviour
{
    private static InputNumberPanel instance;
    public Button oneBtn;
    public Button twoBtn;
    public Button threeBtn;
    public Button fourBtn;
    public Button fiveBtn;
    public Button sixBtn;
    public Button sevenBtn;
    public Button eightBtn;
    public Button nineBtn;
    public Button zeroBtn;
    public Button delBtn;
    public Button confirmBtn;
    public Text input;
    public GameObject facText;
    public Transform LocateAnc;
    bool IsFirstOpen;
    private Action<string> callback;
    public Animator IsSlider;

    /// <summary>
    /// First access finds the panel under PCCanvas by path, places and scales it per device (iPad
    /// in place at 0.4, phones moved under MobileCanvas at 0.25), wires the buttons once and keeps
    /// it across scene loads.
    /// </summary>
    public static InputNumberPanel Instance
    {
        get
        {
            if (instance == null)
            {
                var iNP = GameObject.Find("PCCanvas").transform.Find("InputNumberPanel").gameObject;
                instance = iNP.GetComponent<InputNumberPanel>();

                if (ShareMethods.curDeviceType == MyDeviceType.iPad)
                {
                    iNP.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -80, 0);
                    iNP.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

                }
                else if (ShareMethods.curDeviceType == MyDeviceType.Android || ShareMethods.curDeviceType == MyDeviceType.iPhone)
                {
                    var mobileCanvas = GameObject.Find("MobileCanvas").transform;
                    iNP.transform.parent = mobileCanvas;
                    iNP.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

                }
                instance.Initialize();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    /// <summary>
    /// 当前展示的值
    /// </summary>
    string temp;

    /// <summary>
    /// 当前展示的值
    /// </summary>
    public string Temp
    {
        get
        {
            return input.text;
        }
        // Updates the text and forwards the value to onValueChanged, sending '0' for an empty
        // value; temp mirrors the text and is what the delete button checks.
        private set
        {
            temp = value;
            input.text = value;
            value = string.IsNullOrEmpty(value)? "0":value;
            if (onValueChanged != null)
            {
                onValueChanged(value);
            }
        }
    }

    /// <summary>
    /// When true, confirm enforces 100 to 1,000,000 and changePointWallMaxNum; when false, Open
    /// keeps the starting value in oldValue for Close to report back. CloseAnimator sets it back to
    /// true after each close.
    /// </summary>
    public bool IsChangeWall = true;
    /// <summary>
    /// Upper bound set by Open's maxNum; a value of 0 or less turns this check off.
    /// </summary>
    int changePointWallMaxNum = 1000000;
    public void NumberClick(string num)
    {
        // The first key after opening replaces the starting value instead of appending, e.g.
        // opening with '2400' and pressing 5 gives '5', not '24005'.
        if (IsFirstOpen)
        {
            Temp = string.Empty;
            IsFirstOpen = false;
        }
        // Seven-digit cap; further digits are refused with a toast.
        if (Temp.Length < 7){
            Temp += num;
        }else{
          CSencesController.Instance.fnNewAlertCommonToast3DToIOS("输入数字不能超过7位", 0);
        }
        
    }

    void Initialize()
    {
        // Deleting clears the first-key flag, so later digits append to the shortened value
        // instead of replacing it.
        delBtn.onClick.AddListener(() =>
        {
            if (IsFirstOpen)
            {
                IsFirstOpen = false;
            }
            if (!string.IsNullOrEmpty(temp) && Temp.Length > 0)
            {
                Temp = Temp.Remove(Temp.Length - 1, 1);
            }
        });

        confirmBtn.onClick.AddListener(() =>
        {
            // Checks run in order: empty is refused; with IsChangeWall, values outside 100 to
            // 1,000,000 are refused, then values above changePointWallMaxNum, e.g. 4500 with a max
            // of 4000 fails the second check. During guide step 3 only 5700 passes, and it
            // advances the guide.
            if(string.IsNullOrEmpty(Temp)){

                 CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请输入完整的尺寸", 0);
                 return;
            }
            int num = 0;
            if (IsChangeWall && int.TryParse(Temp, out num))
            {
                if (int.Parse(Temp) < 100 || int.Parse(Temp) > 1000000)
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("输入有误，请重新输入", 0);
                    return;
                }
            }

            if (IsChangeWall && int.TryParse(Temp, out num) && changePointWallMaxNum > 0 &&
            int.Parse(Temp) > changePointWallMaxNum)
            {
                 CSencesController.Instance.fnNewAlertCommonToast3DToIOS("您输入的尺寸超过了墙面总长度" + changePointWallMaxNum + "，请重新输入", 0);
                return;
            }

            if(MobileGuid.IsMobileGuid && MobileGuid.stepState == 3){
                if(int.Parse(Temp) != 5700){
                     CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请输入5700", 0);
                    return;
                }else{
                    MobileGuid.mobileguid.nextStep();
                }
            }
          

            
            Close(true);
            IsFirstOpen = true;
            // Temp reads the displayed text, which still holds the value here because
            // CloseAnimator clears temp only after its 0.5 s wait and never touches the text.
            callback(Temp);
        });
    }

    string oldValue;
    //设置Number输入框的初始值
    Action<string> onValueChanged;
    /// <summary>
    /// maxNum is stored before the guide check, so a refused open still changes the bound; while
    /// the guide is active, opening proceeds only at step 3. Setting Temp below fires onValue at
    /// once with the starting value, and the per-device animator bool slides the panel in.
    /// </summary>
    public void Open(Action<string> callback, string value, Action<string> onValue, int maxNum = 1000000)
    {
        changePointWallMaxNum = maxNum;
        if(MobileGuid.IsMobileGuid && MobileGuid.stepState != 3){
            return;
        }
        gameObject.SetActive(true);

        transform.SetAsLastSibling();
        this.callback = callback;

        onValueChanged = onValue;
        Temp = value;
        if (!IsChangeWall)
        {
            oldValue = value;
        }
        IsFirstOpen = true;

        string clip=null;
        switch (ShareMethods.curDeviceType)
        {
            case MyDeviceType.Windows:
                clip = "IsSliderPC";
                break;
            case MyDeviceType.iPad:              
                clip = "IsSlideripad";
                break;
            default:
                clip = "IsSliderMobile";
                break;
        }
        IsSlider.SetBool(clip, true);

        // If the right drag point is showing, moves it to the keypad's LocateAnc after 0.5 s,
        // converting from screen space to 2D camera world space.
        if (GlobalObject.rightDragPointObj.activeSelf)
        {
            StartCoroutine(checkRightPoint());
        }
    }
    private System.Collections.IEnumerator checkRightPoint()
    {
        yield return new WaitForSeconds(0.5F);
        Vector2 vec = GlobalObject.camera2D.ScreenToWorldPoint(LocateAnc.position);
        GlobalObject.rightDragPointObj.transform.GetComponent<QuavirioDrag>().SetPosWithInput(vec);

    }

    /// <summary>
    /// Key handling runs only while the panel is active, but the colouring below runs every frame.
    /// </summary>
    public void Update()
    {
        if (gameObject.activeSelf)
        {

            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                NumberClick("1");
            }

            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                NumberClick("2");
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                NumberClick("3");

            }
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                NumberClick("4");

            }
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                NumberClick("5");

            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                NumberClick("6");

            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                NumberClick("7");

            }
            if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Alpha8))
            {
                NumberClick("8");

            }
            if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
            {
                NumberClick("9");

            }
            if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0))
            {
                NumberClick("0");

            }
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                confirmBtn.onClick.Invoke();
            }

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                delBtn.onClick.Invoke();
            }
        }
       // Red when the text is not a number, outside 100 to 1,000,000, above the max, or in the
       // guide anything over 6000 or other than 5700; green otherwise, and always green when
       // IsChangeWall is off. E.g. '50' is red, '2400' with a max of 3000 outside the guide is
       // green.
       int num=0;
       bool bl  =int.TryParse(Temp,out num);
        if(IsChangeWall){
            if(!bl || num < 100 || num > 1000000 || MobileGuid.IsMobileGuid&&num>6000){
                input.color = Color.red;
            }else  if (bl && changePointWallMaxNum >0 && 
            num > changePointWallMaxNum)
            {
                input.color = Color.red;
            }    
            else if(MobileGuid.IsMobileGuid && num != 5700){
                input.color = Color.red;
            }else{

               input.color = ShareMethods.shareMethods.BrandGreen;
            }
        }else{
             input.color = ShareMethods.shareMethods.BrandGreen;
        }
        
    }

    public void Corutine_CloseAfterAnimi()
    {
    }

    /// <summary>
    /// Shows the value saved at Open with an 'mm' suffix; oldValue is set only when IsChangeWall
    /// was false at Open and is cleared by Close.
    /// </summary>
    public void ResetMarginLine(UILabel label)
    {
        if (!string.IsNullOrEmpty(oldValue))
        {
            label.text = oldValue + "mm";
        }
    }

    /// <summary>
    /// A close without confirm while IsChangeWall is off sends the starting value plus 'mm' to
    /// onValueChanged; then the slide-out starts.
    /// </summary>
    public void Close(bool sure = false)
    {
        if (!sure && !IsChangeWall &&oldValue != null)
        {
            onValueChanged(oldValue+"mm");
        }
        oldValue = null;
        StartCoroutine(CloseAnimator());

    }

    System.Collections.IEnumerator CloseWaitForEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(160, 0, 0);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears the device's slide bool, waits 0.5 s for the slide-out, then hides the panel and
    /// resets IsChangeWall, both callbacks and temp, so every Open must pass them again.
    /// </summary>
    System.Collections.IEnumerator CloseAnimator()
    {
        switch (ShareMethods.curDeviceType)
        {
            case MyDeviceType.Windows:
                IsSlider.SetBool("IsSliderPC", false);
                break;
            case MyDeviceType.iPad:
                IsSlider.SetBool("IsSlideripad", false);
                break;
            default:
                IsSlider.SetBool("IsSliderMobile", false);
                break;
        }
        yield return new WaitForSeconds(0.5f);
        IsChangeWall = true;
        gameObject.SetActive(false);
        callback = null;
        onValueChanged = null;
        temp = string.Empty;
    }
}


/// <summary>
/// Connectivity warning panel kept as a single instance across scenes; its BG shows while ZFTools
/// reports no connection.
/// </summary>
public class IntenetTipPanel : MonoBehaviour
{
    public Text internetTipMsg;
    public GameObject BG;
    public static IntenetTipPanel Instance;

    /// <summary>
    /// Counts FixedUpdate steps; every maxNum (10) steps the connection is checked, which at a 0.02
    /// s fixed step is about every 0.2 s.
    /// </summary>
    private int curCheckNum = 0;
    /// <summary>
    /// Error and reply counts kept by pintReturn across calls.
    /// </summary>
    private int pingErrorNum = 0;
    private int pingNum = 0;
    private bool beginPing;
    // 通过调制解调器连接到Internet。  
    private const int INTERNET_CONNECTION_MODEM = 0x01;
    // 通过局域网连接到Internet。  
    private const int INTERNET_CONNECTION_LAN = 0x02;
    [DllImport("winInet.dll")]
    private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

    private int maxNum = 10;
    private int alertPingErrorNum = 5;
    public Text text;


    private void OnEnable()
    {

        CheckInit();


    }
    void Awake()
    {
        CheckInit();
    }

    /// <summary>
    /// Runs from both Awake and OnEnable: the first instance claims Instance, and a later duplicate
    /// destroys its own GameObject.
    /// </summary>
    void CheckInit()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    void Init()
    {
        CheckState();
    }
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void FixedUpdate()
    {
        this.curCheckNum++;

        if (curCheckNum >= maxNum)
        {
            curCheckNum = 0;
            CheckState();
        }



    }

    /// <summary>
    /// A reply under 0 ms or over 1000 ms counts as an error; five errors show the busy alert and
    /// reset both counts, and the eleventh reply without five errors resets them too, e.g. four
    /// errors in eleven replies clears the tally.
    /// </summary>
    private void pintReturn(int ms)
    {
        pingNum++;
        beginPing = false;
        if (ms < 0 || ms > 1000)
        {
            pingErrorNum++;
        }

        if (pingErrorNum >= alertPingErrorNum)
        {
            pingNum = 0;
            pingErrorNum = 0;
            string errorID = "B5001";
            PCController.pcController.showAlertMessage("前方拥挤 •﹏•，等会儿再来试试 [" + errorID + "]", 3f);
        }
        else if (pingNum > 10)
        {
            pingNum = 0;
            pingErrorNum = 0;
        }

    }

    private void CheckState()
    {
        if (ZFTools.IsConnectInternet())
        {
            BG.SetActive(false);
        }
        else
        {
            BG.SetActive(true);
        }
    }

    /// <summary>
    /// Returns 1 when the Windows InternetGetConnectedState call reports failure, and 0 when it
    /// succeeds.
    /// </summary>
    public static int GetNetConnectedState(string strNetAdderss)
    {
        int retValue = 0;
        int flag = 0;
        bool success = InternetGetConnectedState(ref flag, 0);
        if (!success)
        {
            retValue = 1;
        }
        return retValue;
    }

    /// <summary>
    /// Sends one ping with a 3000 ms timeout; returns true only for IPStatus.Success, and false for
    /// any other status or any exception.
    /// </summary>
    private static bool PingNetAddress(string strNetAdd)
    {
        bool retValue = false;
        System.Net.NetworkInformation.Ping pingSend = new System.Net.NetworkInformation.Ping();
        try
        {
            PingReply reply = pingSend.Send(strNetAdd, 3000);
            if (reply.Status == IPStatus.TimedOut)
            {
                retValue = false;
            }
            if (reply.Status == IPStatus.Success)
            {
                retValue = true;
            }
            else
            {
                retValue = false;
            }
        }
        catch
        {
            retValue = false;
        }

        return retValue;

    }

    /// <summary>
    /// 设置提示信息
    /// </summary>
    public void SetTipMsg(string msg)
    {
        internetTipMsg.text = msg;
    }

}
