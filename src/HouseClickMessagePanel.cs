/*
 * Drives the popup shown when a piece of furniture is clicked in the room: it fills the size,
 * floor-distance and mirror fields from the clicked product's JSON, and turns each button press
 * into a command for the 2D product editor. Every command goes through CombineMethod, which adds a
 * suffix to the action name, serialises a ChangeType and hands it to CUserInterface. Product data
 * is read through DCPType, which reparses the panel's JsonValue on each access, so Open must have
 * run before any handler. Favourite state is cached in favrioutSate and refreshed either by a
 * direct lookup or after a price request. Two toggles switch between the rotate, move and order
 * sub-panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点击家具生成的界面
/// </summary>
public class HouseClickMessagePanel : UIBase {

    public Button closeBtn;//关闭窗口
    public Text text;
    public Button sureBtn;
    public Button copyBtn;//复制
    public Button favroiteBtn;//收藏
    public Button delBtn;//删除
    public Button mirrorBtn;//镜像
    public Button putChiarBtn;//摆椅子
    public Button upBtn;
    public Button downBtn;
    public Button leftBtn;
    public Button rightBtn;
    public Button minusNinetyBtn;//-90度
    public Button zeroBtn;//0度
    public Button hEightdegressBtn;//180度
    public Button nineDegressBtn;//90度
    public Toggle rotaToggle;
    public Toggle moveToggle;
    public AssortPanelCtl assortPanelCtl;

    public InputField lengthInput;
    public InputField widthInput;
    public InputField heightIput;
    public InputField disLandInput;
    public GameObject orderPanel;
    public GameObject finePanel;
    public GameObject rotatePanel;
    public Transform parent;
    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;
    public Toggle lockTogle;

    /// <summary>
    /// Appended to each action name in CombineMethod, so "copy" is sent as "copy_2DProduct".
    /// </summary>
    private const string exterion = "_2DProduct";//组接当前功能的类型
    /// <summary>
    /// Sizes and floor distance read in Initialized. RotationHandle falls back to them when a field
    /// is empty or not a number, and a failed TryParse leaves them at 0.
    /// </summary>
    private double defL, defW, defH, defM;//默认模型数据

    private Image favSprtie;
    private bool favrioutSate;
    /// <summary>
    /// Finds the child named "Image" under the favourite button once and caches it. Returns null
    /// when no favourite button is assigned.
    /// </summary>
    public Image ChangeFavrioutSprite {
        get {
            if (favroiteBtn == null) return null;
            if (favSprtie == null) {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }

    /// <summary>
    /// 收藏状态
    /// </summary>
    public bool FavrioutState {
        get { return favrioutSate; }
        // Nothing happens when the value is unchanged. The cached flag flips at once, but the icon
        // only changes if the service callback reports success, so after a failed call the flag
        // and the icon can disagree.
        private set {
            if (value == favrioutSate)
                return;
            // int.Parse needs a numeric product ID here; a non-numeric one throws before any state
            // changes.
            ZFTools.SetFavrioutState(int.Parse(DCPType.RoomProduct.productID), value, (bool n) => {
                if (n) {
                    if (ChangeFavrioutSprite != null)
                        ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                }
            }, 1);

            favrioutSate = value;
        }
    }

    /// <summary>
    /// Current mirror position. Initialized seeds it from the product's FlipStatus, and the mirror
    /// button advances it.
    /// </summary>
    public int EnumIndex { get; private set; }

    public DragRotationProduct dragRotation;//模型旋转
    private Vector3 showimageVec = new Vector3(-330f, -97, 0);

    /// <summary>
    /// Length/width, height/width and length/height ratios taken when the size lock is switched on.
    /// The input listeners use them to keep the proportions.
    /// </summary>
    private float percentlw;
    private float percenthw;
    private float percentlh;
    private float percent;//长宽比

    public override void Init() {
        this.IsPopup = true;
        closeBtn.onClick.AddListener(() => { this.Close(); });//点击关闭按钮
        sureBtn.onClick.AddListener(() => {

            ChangeType changType = new ChangeType();
            // Length, height and width must be 10 to 100000000. Floor distance is checked against
            // 0 only, and a negative value is also clamped to 0 below.
            if (!ZFTools.JudgeInput(lengthInput, 10, 100000000) ||
               !ZFTools.JudgeInput(heightIput, 10, 100000000) ||
               !ZFTools.JudgeInput(widthInput, 10, 100000000) ||
               !ZFTools.JudgeInput(disLandInput, 0)) return;
            changType.paramsAry.length = double.Parse(lengthInput.text);
            changType.paramsAry.height = double.Parse(heightIput.text);
            changType.paramsAry.width = double.Parse(widthInput.text);
            changType.paramsAry.margin = double.Parse(disLandInput.text);
            if (changType.paramsAry.margin < 0)
                changType.paramsAry.margin = 0;
            changType.paramsAry.MirrorValue = DCPType.FlipStatus;
            CombineMethod("sure", changType);

            Close();
        });//点击修改按钮
        upBtn.onClick.AddListener(() => { FineTurning("up"); });
        downBtn.onClick.AddListener(() => { FineTurning("down"); });
        leftBtn.onClick.AddListener(() => { FineTurning("left"); });
        rightBtn.onClick.AddListener(() => { FineTurning("right"); });
        // Rotation from dragging the model goes through the same RotationHandle as the fixed-angle
        // buttons.
        dragRotation = transform.GetComponentInChildren<DragRotationProduct>();
        if (dragRotation != null) {
            dragRotation.RotationAngleHandle += RotationHandle;
        }
        delBtn.onClick.AddListener(() => { CombineMethod("delete", new ChangeType()); this.Close(); });//删除
        copyBtn.onClick.AddListener(() => { CombineMethod("copy", new ChangeType()); });//复制
        mirrorBtn.onClick.AddListener(() => {

            // Steps to the next of four MirrorEnum members, wrapping from index 3 back to 0. The
            // member name is sent without its first character, which matches Initialized looking
            // the member up as "a" plus FlipStatus.
            EnumIndex++;
            int index = EnumIndex % 4;
            string mirrorName = ((MirrorEnum)index).ToString();
            string mirrorValue = mirrorName.Substring(1, mirrorName.Length - 1);
            Mirror(mirrorValue);
        });
        favroiteBtn.onClick.AddListener(() => {
            FavrioutState = !FavrioutState;
        });
        // Ratios are only refreshed when the lock turns on with all three sizes filled. For sizes
        // 200, 100 and 50 they become 2, 0.5 and 4.
        lockTogle.onValueChanged.AddListener((bool n) => {
            if (n && !string.IsNullOrEmpty(lengthInput.text) && !string.IsNullOrEmpty(heightIput.text) && !string.IsNullOrEmpty(widthInput.text)) {
                percentlw = float.Parse(lengthInput.text) / float.Parse(widthInput.text);
                percenthw = float.Parse(heightIput.text) / float.Parse(widthInput.text);
                percentlh = float.Parse(lengthInput.text) / float.Parse(heightIput.text);
            }
        });

        // With the lock on, editing one size rewrites the other two from the stored ratios,
        // rounded to whole numbers. With ratios 2, 0.5 and 4, typing length 400 sets width 200 and
        // height 100. The isFocused check keeps the rewritten fields from triggering their own
        // listeners in turn.
        lengthInput.onValueChanged.AddListener((string a) => {
            if (lockTogle.isOn && lengthInput.isFocused && !string.IsNullOrEmpty(lengthInput.text)) {
                widthInput.text = (float.Parse(lengthInput.text) / percentlw).ToString("F0");
                heightIput.text = (float.Parse(lengthInput.text) / percentlh).ToString("F0");
            }

        });

        widthInput.onValueChanged.AddListener((string a) => {
            if (lockTogle.isOn && widthInput.isFocused && !string.IsNullOrEmpty(widthInput.text)) {
                lengthInput.text = (float.Parse(widthInput.text) * percentlw).ToString("F0");
                heightIput.text = (float.Parse(widthInput.text) * percenthw).ToString("F0");
            }
        });

        heightIput.onValueChanged.AddListener((string a) => {
            if (lockTogle.isOn && heightIput.isFocused && !string.IsNullOrEmpty(heightIput.text)) {
                widthInput.text = (float.Parse(heightIput.text) / percenthw).ToString("F0");
                lengthInput.text = (float.Parse(heightIput.text) * percentlh).ToString("F0");
            }
        });
        // When editing ends, each size is rechecked against 10 to 9999999; the result of the check
        // is not used here.
        lengthInput.onEndEdit.AddListener((string a) => {
            checkInput();

        });
        widthInput.onEndEdit.AddListener((string a) => {
            checkInput();

        });
        heightIput.onEndEdit.AddListener((string a) => {
            checkInput();
        });
        // The chair panel is sized from the product before this panel closes. It is only opened
        // after the surrounding data has been requested.
        putChiarBtn.onClick.AddListener(() => {
            UIBaseManger.GetWindow<PutTheChairPanel>().SetSize(DCPType.RoomProduct);
            this.Close();

            CUserInterface.userInterface.fnGetCurrentAroundData("开始摆椅子");

            UIBaseManger.GetWindow<PutTheChairPanel>().Open(string.Empty);
        });

        // Turning rotation on restores the default view with only the rotate panel shown.
        rotaToggle.onValueChanged.AddListener((bool n) => {
            if (n) {
                InitGameState();
                rotaToggle.isOn = true;
            }
        });

        // Turning the move toggle on shows only the fine-tuning arrows.
        moveToggle.onValueChanged.AddListener((bool n) => {
            //微调操作
            if (n) {
                orderPanel.SetActive(false);
                rotatePanel.SetActive(false);
                finePanel.SetActive(true);
            }
        });

        // -90 degrees is sent as its equivalent, 270.
        minusNinetyBtn.onClick.AddListener(() => {
            RotationHandle(270);
        });

        zeroBtn.onClick.AddListener(() => {
            RotationHandle(0);
        });


        hEightdegressBtn.onClick.AddListener(() => {
            RotationHandle(180);
        });


        nineDegressBtn.onClick.AddListener(() => {
            RotationHandle(90);
        });

        // The panel starts on the rotate view.
        InitGameState();

        if (assortPanelCtl != null) {
            assortPanelCtl.Init();
        }
    }

    /// <summary>
    /// Rechecks the three size fields; callers ignore the outcome.
    /// </summary>
    private void checkInput() {
        ZFTools.JudgeInput(heightIput, 10, 9999999.0);
        ZFTools.JudgeInput(widthInput, 10, 9999999.0);
        ZFTools.JudgeInput(lengthInput, 10, 9999999.0);
    }

    /// <summary>
    /// 重置
    /// </summary>
    private void InitGameState() {
        orderPanel.SetActive(false);
        rotatePanel.SetActive(true);
        finePanel.SetActive(false);
    }
    /// <summary>
    /// 微调
    /// </summary>
    /// <param name="dir">微调方向</param>
    private void FineTurning(string dir) {
        // Sends one nudge step in the given direction ("up", "down", "left" or "right") together
        // with the product's current flip status.
        ChangeType changeType = new ChangeType();
        changeType.paramsAry.changeType = dir;
        changeType.paramsAry.MirrorValue = DCPType.RoomProduct.FlipStatus;
        CombineMethod("finetuning", changeType);
    }
    /// <summary>
    /// 镜像
    /// </summary>
    /// <param name="value"></param>
    private void Mirror(string value) {
        ChangeType changeType = new ChangeType();
        changeType.paramsAry.MirrorValue = value;
        CombineMethod("mirror", changeType);
    }
    /// <summary>
    /// 显示数据
    /// </summary>
    /// <param name="str"></param>
    public override void Open(string str) {
        // The lock is reset before Initialized fills the fields, so the programmatic text changes
        // do not rescale each other.
        base.Open(str);
        lockTogle.isOn = false;
        Initialized();
        //先走这，然后再走获取产品状态
        if (ShareMethods.curDeviceType == MyDeviceType.iPad && !ZFTools.IsConnectInternet()) {
            // On an iPad without internet, the favourite state is looked up directly and no prices
            // are fetched. Code 0 means favourite; 1, 2 and any other code show it as not
            // favourite.
            ZFTools.GetProductFavrioutState(DCPType.RoomProduct.productID, (int n) => {
                bool state = false;
                switch (n) {
                    case 0: state = true; break;
                    case 1: state = false; break;
                    case 2: break;
                    default: break;
                }
                if (ChangeFavrioutSprite != null)
                    ChangeFavrioutSprite.sprite = state ? favrioutSprite : unFavrioutSprite;
                favrioutSate = state;
            });
            // Fires the rotation toggle's handler so the panel opens on the rotate view.
            rotaToggle.onValueChanged.Invoke(true);
        }
        else {
            // When online, the favourite state and the rotate view are only set once the price
            // request succeeds. An empty product ID shows a tip, but the request is still sent
            // with an empty list.
            DoubleClickProduct doubleProduct = LitJson.JsonMapper.ToObject<DoubleClickProduct>(str);

            List<string> productIDSList = new List<string>();
            if (!string.IsNullOrEmpty(doubleProduct.RoomProduct.productID)) {
                productIDSList.Add(doubleProduct.RoomProduct.productID);
            } else {
                AlertGlobalTipPanel.Instance.ShowTipsMessgae("产品价格数据加载失败,请重新尝试", 2.5f);
            }
            UnityToService.unityToService.personGetProductPricesService(productIDSList, ZFTools.GetCustomerID(),
                new UnityToService.RequestSuccessCallback(GetProductPricesSuccessCallback),
                new UnityToService.RequestFailCallback(GetProductPricesFailCallback));
        }

        // The chair button appears only for categories listed in aroundTableCategorys.
        string cID = DCPType.RoomProduct.categoryID.ToString();
        if (!string.IsNullOrEmpty(cID) && DrawRoomScript.drawRoomScript != null && DrawRoomScript.drawRoomScript.aroundTableCategorys != null
            && DrawRoomScript.drawRoomScript.aroundTableCategorys.Contains(cID)) {
            putChiarBtn.gameObject.SetActive(true);
        }
        else {
            putChiarBtn.gameObject.SetActive(false);
        }

        // TryParse gives 0 if the product ID is empty or not a number.
        int assortProductID;
        int.TryParse(DCPType.RoomProduct.productID, out assortProductID);
        assortPanelCtl.ProductID = assortProductID;
    }

    /// <summary>
    /// Parses the price response and stores each non-empty price list of the first returned product
    /// in the local database under its ID. It then loads that product's favourite state and
    /// switches to the rotate view. An empty product list or a failed operation shows a coded toast
    /// and logs the message, with the raw response, to the server.
    /// </summary>
    public void GetProductPricesSuccessCallback(string str, string userInfoStr = "") {
        GetProductDetailsResponseData getProductPricesResponseData
            = LitJson.JsonMapper.ToObject<GetProductDetailsResponseData>(str);

        if (getProductPricesResponseData.IsOperationSuccess) {
            int productID = 0, categoryID = 0;
            if (getProductPricesResponseData.Result.Products != null && getProductPricesResponseData.Result.Products.Count > 0) {
                productID = getProductPricesResponseData.Result.Products[0].ID;
                categoryID = getProductPricesResponseData.Result.Products[0].CategoryID;
                List<ServiceResponseProductPriceData> productPricesList = getProductPricesResponseData.Result.Products[0].Prices;
                List<ServiceResponseProductPriceDetailData> productPriceDetailsList = getProductPricesResponseData.Result.Products[0].PriceDetails;
                List<ServiceResponseProductPriceOptionData> productPriceOptionsList = getProductPricesResponseData.Result.Products[0].PriceOptions;
                List<ServiceResponseProductPriceOptionDetailData> productPriceOptionDetailsList = getProductPricesResponseData.Result.Products[0].PriceOptionDetails;
                if (productPricesList != null && productPricesList.Count > 0) {
                    PCDatabase.pcDatabase.insertProductPricesByData(productPricesList, productID);
                }

                if (productPriceDetailsList != null && productPriceDetailsList.Count > 0) {
                    PCDatabase.pcDatabase.insertProductPriceDetailsByData(productPriceDetailsList, productID);
                }

                if (productPriceOptionsList != null && productPriceOptionsList.Count > 0) {
                    PCDatabase.pcDatabase.insertProductPriceOptionsByData(productPriceOptionsList, productID);
                }

                if (productPriceOptionDetailsList != null && productPriceOptionDetailsList.Count > 0) {
                    PCDatabase.pcDatabase.insertProductPriceOptionDetailsByData(productPriceOptionDetailsList, productID);
                }

                // Code 0 marks the product as favourite, and 1 or any other code marks it as not
                // favourite. Code 2 leaves the cached state and the icon as they were.
                ZFTools.GetProductFavrioutState(productID.ToString(), (int n) => {
                    bool state = false;
                    switch (n) {
                        case 0: state = true; break;
                        case 1: state = false; break;
                        case 2: return;
                        default: break;
                    }
                    if (ChangeFavrioutSprite != null)
                        ChangeFavrioutSprite.sprite = state ? favrioutSprite : unFavrioutSprite;
                    favrioutSate = state;
                });

                rotaToggle.onValueChanged.Invoke(true);

            }
            else {
                string errorMsg = "C4006: 返回的产品数组为空";
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS(errorMsg);

                SendLogToServerRequest request = new SendLogToServerRequest();
                request.MethodName = "GetProductPricesSuccessCallback";
                request.StartTime = DateTime.Now;
                request.Parameters = errorMsg + str;

                UnityToService.unityToService.SendLogToServer(request,
                      new UnityToService.RequestSuccessCallback(SendLogToServerSuccessCallback),
                      new UnityToService.RequestFailCallback(SendLogToServerFailCallback));
            }
        }
        else {
            string errorMsg = "C4005: 产品价格API数据调取错误";
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS(errorMsg);

            SendLogToServerRequest request = new SendLogToServerRequest();
            request.MethodName = "GetProductPricesSuccessCallback";
            request.StartTime = DateTime.Now;
            request.Parameters = errorMsg + str;

            UnityToService.unityToService.SendLogToServer(request,
                  new UnityToService.RequestSuccessCallback(SendLogToServerSuccessCallback),
                  new UnityToService.RequestFailCallback(SendLogToServerFailCallback));
        }

    }

    public void GetProductPricesFailCallback(string str, string userInfoStr = "") {
        // A failed price request only clears the loading indicator; the favourite state is not
        // loaded.
        CUserInterface.fnSetLoading("0");

    }

    private void SendLogToServerSuccessCallback(string callBackStr, string userInfoStr = "") {

    }

    private void SendLogToServerFailCallback(string callBackStr, string userInfoStr = "") {

    }
    /// <summary>
    /// 获取产品款式回调
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void ProductCallBack(bool state, GetProductDetailsResponseData data) {
        if (state && data.IsOperationSuccess) {
            favrioutSate = data.Result.Products[0].IsCustomerFavorite;
        } else {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("没有获取到当前家具的收藏状态");
        }

    }

    /// <summary>
    /// Besides closing, this shuts the assortment panel and hides the chair button, so the next
    /// Open decides the button's visibility again.
    /// </summary>
    public override void Close() {
        base.Close();

        assortPanelCtl.Close();

        putChiarBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    private void Initialized() {
        // Registers the popup and fills the fields from the product.
        UIBaseManger.AddPop(this);
        text.text = DCPType.RoomProduct.productID;

        // realSize holds length_width_height separated by underscores; fewer than three parts
        // throws here.
        string[] strValue = DCPType.RoomProduct.realSize.Split('_');
        lengthInput.text = strValue[0];
        double.TryParse(lengthInput.text, out defL);
        widthInput.text = strValue[1];
        double.TryParse(widthInput.text, out defW);
        heightIput.text = strValue[2];
        double.TryParse(heightIput.text, out defH);
        // Enum.Parse throws if "a" plus the flip status names no MirrorEnum member.
        EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), string.Format("a{0}", DCPType.RoomProduct.FlipStatus));

        // marginFloor is scaled by 10 and shown without decimals, so 1.5 appears as 15. defM is
        // then read back from that text.
        disLandInput.text = string.Format("{0:F0}", DCPType.RoomProduct.marginFloor * 10);
        double.TryParse(disLandInput.text, out defM);
    }

    /// <summary>
    /// 旋转触发事件
    /// </summary>
    /// <param name="angle"></param>
    private void RotationHandle(float angle) {
        // Sends the angle together with the current sizes and floor distance, so typed but
        // unconfirmed values travel with the rotation. Each field falls back to its default when
        // it is empty or not a number.
        ChangeType changeType = new ChangeType();
        changeType.paramsAry.angle = angle;
        double value;
        if (lengthInput != null && !string.IsNullOrEmpty(lengthInput.text) && double.TryParse(lengthInput.text, out value))
            changeType.paramsAry.length = value;
        else changeType.paramsAry.length = defL;
        if (widthInput != null && !string.IsNullOrEmpty(widthInput.text) && double.TryParse(widthInput.text, out value))
            changeType.paramsAry.width = value;
        else changeType.paramsAry.width = defW;
        if (heightIput != null && !string.IsNullOrEmpty(heightIput.text) && double.TryParse(heightIput.text, out value))
            changeType.paramsAry.height = value;
        else changeType.paramsAry.height = defH;
        if (disLandInput != null && !string.IsNullOrEmpty(disLandInput.text) && double.TryParse(disLandInput.text, out value))
            changeType.paramsAry.margin = value;
        else changeType.paramsAry.margin = defM;
        changeType.paramsAry.MirrorValue = DCPType.FlipStatus;
        CombineMethod("rotation", changeType);
    }

    /// <summary>
    /// 组合驼峰法
    /// </summary>
    /// <param name="method"></param>
    private void CombineMethod(string method, ChangeType ctype) {
        // For example, "rotation" becomes the methodType "rotation_2DProduct" before the object is
        // serialised with LitJson.
        ctype.methodType = string.Format("{0}{1}", method, exterion);
        string ctypeStr = LitJson.JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce2D(ctypeStr);
    }

    /// <summary>
    /// Parses JsonValue on every read, so each access yields a new object and changes made to it
    /// are not kept.
    /// </summary>
    DoubleClickProduct DCPType {
        get { return LitJson.JsonMapper.ToObject<DoubleClickProduct>(JsonValue); }
    }
}
