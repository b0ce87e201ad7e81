/*
 * Drives an editing panel for one placed 3D room product. It reads the product from the panel's
 * JSON value and fills the size and floor-margin inputs. Rotate, nudge, mirror, copy, delete and
 * resize actions go out as JSON commands through CombineMethod to
 * CUserInterface.userInterface.fnModifyProduce3D. The order tab fetches the product's parent, then
 * that parent's details, and builds price option buttons from them; allPriceRelationship, which
 * maps each price ID to its option detail IDs, is the shared table that the selection methods
 * read. Open must run first, because it parses the JSON and sets curProductID, which replaces the
 * product ID on every DCPType read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HouseChick3DEventPanel : UIBase
{
    public Button closeBtn;

    public Text text;

    public Button sureBtn;

    /// <summary>
    /// Init replaces this with the first DragRotationProduct found among the children and
    /// subscribes RotationHandle to its angle event.
    /// </summary>
    public DragRotationProduct dragRotation;

    public Button copyBtn;

    public Button favroiteBtn;

    public Button delBtn;

    public Button mirrorBtn;

    public Button putChiarBtn;

    public Button editMatBtn;

    public Button upBtn;

    public Button downBtn;

    public Button leftBtn;

    public Button rightBtn;

    public Button minusNinetyBtn;

    public Button zeroBtn;

    public Button hEightdegressBtn;

    public Button nineDegressBtn;

    public Toggle rotationTog;

    public Toggle orderTog;

    public Toggle fineTog;

    public AssortPanelCtl assortPanelCtl;

    public InputField lengthInput;

    public InputField widthInput;

    public InputField heightIput;

    public InputField disLandInput;

    public GameObject finePanel;

    public GameObject rotatePanel;

    public GameObject orderPanel;

    public Transform parent;

    public GameObject titlePrefab;

    public GameObject contentPrefab;

    public GameObject contentTitlePrefab;

    public GameObject setContentPrefab;

    public Transform priceParent;

    // Product favrioutState.
    public Sprite unFavrioutSprite;

    public Sprite favrioutSprite;

    /// <summary>
    /// While on, typing into length, width or height rescales the other two by the stored ratios,
    /// so the proportions are kept.
    /// </summary>
    public Toggle lockTogle;

    /// <summary>
    /// Length divided by width. It is captured in Initialized and again whenever the lock is
    /// switched on; for 200 x 100 x 50 it is 2.
    /// </summary>
    float percentlw;

    /// <summary>
    /// Height divided by width; for 200 x 100 x 50 it is 0.5.
    /// </summary>
    float percenthw;

    /// <summary>
    /// Length divided by height; for 200 x 100 x 50 it is 4.
    /// </summary>
    float percentlh;

    #region 当前产品的ProductID

    //属性
    private string curProductID { get; set; }

    #endregion

    PriceOptionButtonNode selectButtonNode;

    /// <summary>
    /// Filled by ProductCallBack from the first product in the details response; this and the four
    /// lists below feed the relationship table and the option buttons.
    /// </summary>
    public List<ServiceResponseProductModelData> mModels;

    public List<ServiceResponseProductPriceData> mPrices;

    public List<ServiceResponseProductPriceDetailData> mPriceDetails;

    public List<ServiceResponseProductPriceOptionData> mPriceOptions;

    public List<ServiceResponseProductPriceOptionDetailData> mPriceOptionDetails;

    /// <summary>
    /// The price whose option detail set decides which buttons are shown as selected and which
    /// price ID the texture change sends. It is set in initPriceView and changed in
    /// setCurChoosedPriceByPriceOptionDetailData.
    /// </summary>
    public ServiceResponseProductPriceData curChoosedPrice;

    /// <summary>
    /// Holds either the favourite-state request started in Open or the product detail request. It
    /// is stopped before a new detail request and again in Close.
    /// </summary>
    Coroutine returnDetial;

    /// <summary>
    /// The parent-product request started by ChangeColor, stopped before a restart and in Close.
    /// </summary>
    Coroutine returnGetProductParent;

    //各个选项的关系表 key-PriceID  values-List PriceOptionDetailID
    Dictionary<int, List<int>> allPriceRelationship = new Dictionary<int, List<int>>();

    /// <summary>
    /// Every option button built by initPriceView, kept so OptionButtonCallBack can repaint all of
    /// them after a click.
    /// </summary>
    List<PriceOptionButtonNode> allButtonList = new List<PriceOptionButtonNode>();

    /// <summary>
    /// Sprite-loading enumerators started by initPriceView, kept so Close can stop them and then
    /// clear the list.
    /// </summary>
    public List<IEnumerator> Coroutines = new List<IEnumerator>();

    Vector3 showimageVec = new Vector3(-330, -97, 0);

    #region  产品数据

    /// <summary>
    /// Mirror state index. Initialized parses "a" plus FlipStatus into MirrorEnum, and the mirror
    /// button increments it. Readers take the value modulo 4, so an index of 3 becomes 4 and maps
    /// back to 0.
    /// </summary>
    public int EnumIndex
    {
        get;
        private set;
    }

    /// <summary>
    /// Looks up the child named "Image" under the favourite button on first use and caches it in
    /// favSprtie. Returns null when the button is not assigned.
    /// </summary>
    public Image ChangeFavrioutSprite
    {
        get
        {
            if (null == favroiteBtn)
            {
                return null;
            }
            if (null == favSprtie)
            {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }

    RoomProductDto product;

    /// <summary>
    /// Suffix appended to method names in CombineMethod; the default argument there has the same
    /// value.
    /// </summary>
    const string exterion = "_3DProduct";

    Image favSprtie;

    /// <summary>
    /// Backing field for FavrioutState. Open's callback writes it directly so that loading the
    /// state does not send a change back to the server.
    /// </summary>
    bool favrioutSate = false;

    public bool FavrioutState
    {
        get {
            return favrioutSate;
        }
        // Returns early when the value is unchanged. Otherwise it asks ZFTools.SetFavrioutState to
        // store the state, and the sprite changes only when the callback reports success. The
        // backing field changes at once, whatever the callback later reports. int.Parse throws if
        // the product ID is not numeric.
        private set
        {
            if (value == favrioutSate)
            {
                return;
            }
            ZFTools.SetFavrioutState(int.Parse(DCPType.RoomProduct.productID), value, delegate (bool n) {
                if (n)
                {
                    if (null != ChangeFavrioutSprite)
                        ChangeFavrioutSprite.sprite = value ? favrioutSprite : unFavrioutSprite;
                }
            }, 1);
            favrioutSate = value;
        }
    }

    #endregion

    #region 基类方法

    /// <summary>
    /// Registers every listener once and shows the rotate panel by default. Open and the tabs later
    /// switch panels through these listeners.
    /// </summary>
    public override void Init()
    {
        closeBtn.onClick.AddListener(delegate ()
        {
            Close();
        });

        // Each input must pass ZFTools.JudgeInput before anything is sent. Height has a lower
        // bound of 0 for category 3180 and 10 for other categories. When product is null, neither
        // height clause applies, so height is not range-checked here.
        sureBtn.onClick.AddListener(delegate ()
        {
            //判断input的长宽高是否在lMin，lMax
            if (ZFTools.JudgeInput(lengthInput, 10, 100000000)
            && ZFTools.JudgeInput(widthInput, 10, 9999999)
                       && !(product != null && product.categoryID != 3180 && !ZFTools.JudgeInput(heightIput, 10, 100000000))
                       && !(product != null && product.categoryID == 3180 && !ZFTools.JudgeInput(heightIput, 0, 100000000))
                       && ZFTools.JudgeInput(disLandInput, 0, 1000000000))
            {
                ChangeType makeParam = new ChangeType();

                // Derives the mirror name the same way the mirror button does: the enum name
                // without its first character.
                int a = EnumIndex % 4;
                string aa = ((MirrorEnum)a).ToString();
                string aaa = aa.Substring(1, aa.Length - 1);

                makeParam.paramsAry.MirrorValue = aaa;
                makeParam.paramsAry.length = double.Parse(lengthInput.text);
                makeParam.paramsAry.height = double.Parse(heightIput.text);
                makeParam.paramsAry.width = double.Parse(widthInput.text);
                makeParam.paramsAry.margin = double.Parse(disLandInput.text);

                // A negative floor margin is sent as 0.
                if (makeParam.paramsAry.margin < 0)
                {
                    makeParam.paramsAry.margin = 0;
                }

                // Uses the "_3DProductSucai" suffix instead of exterion, so methodType becomes
                // "sure_3DProductSucai".
                CombineMethod("sure", makeParam, "_3DProductSucai");
                Close();
            }
        });

        upBtn.onClick.AddListener(delegate ()
        {
            FineTurning("up");
        });

        downBtn.onClick.AddListener(delegate ()
        {
            FineTurning("down");
        });

        leftBtn.onClick.AddListener(delegate ()
        {
            FineTurning("left");
        });

        rightBtn.onClick.AddListener(delegate ()
        {
            FineTurning("right");
        });

        minusNinetyBtn.onClick.AddListener(delegate ()
        {
            RotationHandle(-90);
        });

        zeroBtn.onClick.AddListener(delegate ()
        {
            RotationHandle(0);
        });

        hEightdegressBtn.onClick.AddListener(delegate ()
        {
            RotationHandle(180);
        });

        nineDegressBtn.onClick.AddListener(delegate ()
        {
            RotationHandle(90);
        });

        // The inspector value is overwritten by the child lookup, and the subscription happens
        // only if one is found.
        dragRotation = GetComponentInChildren<DragRotationProduct>();
        if (dragRotation != null)
        {
            dragRotation.RotationAngleHandle += RotationHandle;
        }

        delBtn.onClick.AddListener(delegate () {
            // Sends "delete_3DProduct" and then closes the panel.
            CombineMethod("delete", new ChangeType(), exterion);
            Close();
        });

        copyBtn.onClick.AddListener(delegate ()
        {
            CombineMethod("copy", new ChangeType(), exterion);
        });

        mirrorBtn.onClick.AddListener(delegate ()
        {

            // EnumIndex keeps growing, and the modulo keeps the converted value between 0 and 3.
            EnumIndex++;
            int a = EnumIndex % 4;
            string aa = ((MirrorEnum)a).ToString();
            string aaa = aa.Substring(1, aa.Length - 1);

            Mirror(aaa);
        });

        putChiarBtn.onClick.AddListener(delegate ()
        {
            // The chair panel gets the current room product's size before this panel closes, and
            // it is opened only after the surrounding data has been requested.
            UIBaseManger.GetWindow<PutTheChairPanel>().SetSize(DCPType.RoomProduct);
            Close();
            CUserInterface.userInterface.fnGetCurrentAroundData("开始摆椅子");
            UIBaseManger.GetWindow<PutTheChairPanel>().Open(string.Empty);
        });

        editMatBtn.onClick.AddListener(delegate ()
        {
            CUserInterface.userInterface.fnEditMiniModelMaterial();
            UIBaseManger.CloseOpenPane();
            Close();
        });

        // Ratios are recaptured only when the lock is switched on and all three fields have text.
        // Switching it off keeps the old ratios.
        lockTogle.onValueChanged.AddListener(delegate (bool n) {
            if (n && !string.IsNullOrEmpty(lengthInput.text)
                && !string.IsNullOrEmpty(heightIput.text)
                && !string.IsNullOrEmpty(widthInput.text))
            {
                percentlw = float.Parse(lengthInput.text) / float.Parse(widthInput.text);
                percenthw = float.Parse(heightIput.text) / float.Parse(widthInput.text);
                percentlh = float.Parse(lengthInput.text) / float.Parse(heightIput.text);
            }
        });

        lengthInput.onValueChanged.AddListener(delegate (string a) {
            // The isFocused check lets only the field being typed into drive the others. Text set
            // here also fires the other fields' listeners, but those fields are not focused, so
            // there is no loop. With lw 2 and lh 4, typing 300 gives width 150 and height 75,
            // formatted with no decimals.
            if (lockTogle.isOn && lengthInput.isFocused && !string.IsNullOrEmpty(lengthInput.text))
            {
                widthInput.text = (float.Parse(lengthInput.text) / percentlw).ToString("F0");
                heightIput.text = (float.Parse(lengthInput.text) / percentlh).ToString("F0");
            }
        });

        widthInput.onValueChanged.AddListener(delegate (string a) {
            if (lockTogle.isOn && widthInput.isFocused && !string.IsNullOrEmpty(widthInput.text))
            {
                // With lw 2 and hw 0.5, typing a width of 150 gives length 300 and height 75.
                lengthInput.text = (float.Parse(widthInput.text) * percentlw).ToString("F0");
                heightIput.text = (float.Parse(widthInput.text) * percenthw).ToString("F0");
            }
        });

        heightIput.onValueChanged.AddListener(delegate (string a) {
            if (lockTogle.isOn && heightIput.isFocused && !string.IsNullOrEmpty(heightIput.text))
            {
                // With hw 0.5 and lh 4, typing a height of 75 gives width 150 and length 300.
                widthInput.text = (float.Parse(heightIput.text) / percenthw).ToString("F0");
                lengthInput.text = (float.Parse(heightIput.text) * percentlh).ToString("F0");
            }
        });

        lengthInput.onEndEdit.AddListener(delegate (string a)
        {
            // Once editing ends, each field is checked against the range check in checkInput.
            checkInput();
        });

        widthInput.onEndEdit.AddListener(delegate (string a)
        {
            checkInput();
        });

        heightIput.onEndEdit.AddListener(delegate (string a)
        {
            checkInput();
        });

        favroiteBtn.onClick.AddListener(delegate () {
            FavrioutState = !FavrioutState;
        });

        rotatePanel.SetActive(true);
        finePanel.SetActive(false);
        orderPanel.SetActive(false);

        // Shows only the rotate panel. Open invokes this listener directly to reset the tabs each
        // time the panel opens.
        rotationTog.onValueChanged.AddListener(delegate (bool n)
        {
            if (n)
            {
                rotatePanel.SetActive(true);
                finePanel.SetActive(false);
                orderPanel.SetActive(false);
                rotationTog.isOn = true;
            }
        });

        // Selecting the order tab rebuilds the price option buttons through ChangeColor.
        orderTog.onValueChanged.AddListener(delegate (bool n) {
            if (n)
            {
                ChangeColor(true);
            }
        });

        // Swaps the rotate panel for the fine-tuning panel; orderPanel is left as it is.
        fineTog.onValueChanged.AddListener(delegate (bool n) {
            if (n)
            {
                rotatePanel.SetActive(false);
                finePanel.SetActive(true);
            }
        });


        if (null != assortPanelCtl)
        {
            assortPanelCtl.Init();
        }
    }

    /// <summary>
    /// Uses the same category rule for the height minimum as the confirm button, but with a maximum
    /// of 9999999 for all three sizes. The returned results are discarded, so any effect on the
    /// fields comes from JudgeInput itself.
    /// </summary>
    void checkInput()
    {
        if (product != null && product.categoryID != 3180)
        {
            ZFTools.JudgeInput(heightIput, 10, 9999999);
        }
        else
        {
            ZFTools.JudgeInput(heightIput, 0, 9999999);
        }
        ZFTools.JudgeInput(widthInput, 10, 9999999);
        ZFTools.JudgeInput(lengthInput, 10, 9999999);
    }

    #region 订产品

    /// <summary>
    /// Clears the old option objects, stops any pending parent or detail request, then starts the
    /// parent lookup for the current product ID. myPersonGetProductParentCallback continues the
    /// chain. long.Parse throws if the ID is not numeric.
    /// </summary>
    void ChangeColor(bool state)
    {
        if (state)
        {
            DestroyChild();
            if (returnDetial != null)
                StopCoroutine(returnDetial);
            if (returnGetProductParent != null)
                StopCoroutine(returnGetProductParent);
            returnGetProductParent = PCController.pcController.GetProductParentController(long.Parse(DCPType.RoomProduct.productID), myPersonGetProductParentCallback);
        }
    }

    /// <summary>
    /// Failed responses are ignored. The activeSelf check drops results that arrive after the panel
    /// has been destroyed or hidden. The details of the parent product are requested as a
    /// one-element list and handled by ProductCallBack.
    /// </summary>
    void myPersonGetProductParentCallback(bool isSuceess, GetProductParentResponseData data)
    {
        if (isSuceess && data.IsOperationSuccess)
        {

            if (null == this || null == gameObject || !gameObject.activeSelf)
            {
                return;
            }
            List<string> lists = new List<string>();
            lists.Add(data.Result.ParentProductID.ToString());
            if (returnDetial != null)
                StopCoroutine(returnDetial);
            returnDetial = PCController.pcController.GetProductDetailController(lists, ProductCallBack);
        }
    }

    #endregion

    #region  微调
    //微调调用旋转的方法

    void FineTurning(string dir)
    {
        // Sends "finetuning_3DProduct" with the direction word taken from the button ("up",
        // "down", "left" or "right").
        ChangeType makeParam = new ChangeType();
        makeParam.paramsAry.changeType = dir;
        CombineMethod("finetuning", makeParam, exterion);
    }

    #endregion

    #region 其他
    //镜像
    void Mirror(string value)
    {
        // Sends "mirror_3DProduct" with the mirror name worked out by the mirror button.
        ChangeType makeParam = new ChangeType();
        makeParam.paramsAry.MirrorValue = value;
        CombineMethod("mirror", makeParam, exterion);
    }

    #endregion

    //初始
    public override void Open(string str)
    {
        // Switching the lock off first prevents ratios from the previous product being applied
        // while Initialized fills the inputs; the toggle's listener does nothing when the value is
        // false.
        base.Open(str);

        lockTogle.isOn = false;

        Initialized();

        // Reuses returnDetial for the favourite lookup. Code 0 means favourite, 1 means not
        // favourite, and 2 leaves both the sprite and the state untouched. Any other code falls
        // through as not favourite. The local variable hides the property, so the setter and its
        // server call are skipped.
        returnDetial = ZFTools.GetProductFavrioutState(DCPType.RoomProduct.productID, delegate (int n) {
            bool FavrioutState = false;
            switch (n)
            {
                case 0:
                    FavrioutState = true;
                    break;
                case 1:
                    FavrioutState = false;
                    break;
                case 2:
                    return;
            }

            if (null != ChangeFavrioutSprite)
                ChangeFavrioutSprite.sprite = FavrioutState ? favrioutSprite : unFavrioutSprite;
            favrioutSate = FavrioutState;
        });

        // Invoking the listener directly runs it even if the toggle is already on, so the rotate
        // panel is always the one shown on open.
        rotationTog.onValueChanged.Invoke(true);

        string categoryID = DCPType.RoomProduct.categoryID.ToString();
        // The chair button appears only for categories listed in
        // DrawRoomScript.drawRoomScript.aroundTableCategorys.
        if (!string.IsNullOrEmpty(categoryID) && null != DrawRoomScript.drawRoomScript && null != DrawRoomScript.drawRoomScript.aroundTableCategorys && DrawRoomScript.drawRoomScript.aroundTableCategorys.Contains(categoryID))
        {
            putChiarBtn.gameObject.SetActive(true);
        }
        else
        {
            putChiarBtn.gameObject.SetActive(false);
        }

        // When the chair button is hidden, the edit-material button takes over its position and
        // size.
        if (putChiarBtn.gameObject.activeSelf == false)
        {
            editMatBtn.transform.localPosition = putChiarBtn.transform.localPosition;
            editMatBtn.transform.GetComponent<RectTransform>().sizeDelta = putChiarBtn.transform.GetComponent<RectTransform>().sizeDelta;
        }
        // The edit-material button is shown only for mini-version products.
        editMatBtn.gameObject.SetActive(DCPType.RoomProduct.isMiniVersion);
        // TryParse gives 0 if the product ID is empty or not a number.
        int assortProductID;
        int.TryParse(DCPType.RoomProduct.productID, out assortProductID);
        assortPanelCtl.ProductID = assortProductID;
    }

    void ProductCallBack(bool state, GetProductDetailsResponseData data)
    {
        // Guarded like the parent callback. The else branch shows the server's error message for
        // three seconds.
        if (state && data != null && data.IsOperationSuccess)
        {
            if (null == this || null == gameObject || !gameObject.activeSelf)
            {
                return;
            }
            if (data.Result != null && data.Result.Products != null && data.Result.Products.Count > 0)
            {
                // StopAllCoroutines stops every coroutine on this behaviour, including pending
                // sprite loads and requests, before the view is rebuilt.
                StopAllCoroutines();
                // The view is built only if the products are stored in PCDatabase, and only the
                // first product is used.
                if (PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false) && data.Result.Products.Count > 0)
                {
                    ServiceResponseProductData product = data.Result.Products[0];
                    if (product != null)
                    {
                        mModels = product.Models;
                        mPrices = product.Prices;
                        mPriceDetails = product.PriceDetails;
                        mPriceOptions = product.PriceOptions;
                        mPriceOptionDetails = product.PriceOptionDetails;

                        initPriceView(mPriceOptions, mPriceOptionDetails, mPrices, mPriceDetails, curChoosedPrice);
                    }
                }
            }
        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }
    }

    ////U3d  调用方法

    void toU3dEngine(ServiceResponseProductPriceOptionDetailData ProducProductPriceOptionDetailtPrice)
    {
        #region 可能用到零散数据

        // Starts from the room product's current flip, angle, size and margin, then takes one of
        // three paths: swap to a child product, apply a specification size, or change the texture.
        // realSize is "L_W_H"; "1200_600_750" gives 1200, 600 and 750. TryParse leaves 0 for any
        // part that is not a number, and the sizes are set only when there are exactly three
        // parts.
        ChangeType makeParam = new ChangeType();
        makeParam.paramsAry.MirrorValue = DCPType.RoomProduct.FlipStatus;
        makeParam.paramsAry.angle = DCPType.RoomProduct.angle;
        string[] tsize = DCPType.RoomProduct.realSize.Split('_');
        if (tsize.Length == 3)
        {
            double length = 0;
            double width = 0;
            double height = 0;
            double.TryParse(tsize[0], out length);
            double.TryParse(tsize[1], out width);
            double.TryParse(tsize[2], out height);
            makeParam.paramsAry.length = length;
            makeParam.paramsAry.width = width;
            makeParam.paramsAry.height = height;
        }
        makeParam.paramsAry.margin = DCPType.RoomProduct.marginFloor;

        #endregion

        #region 通过Childs获取ID并且换模

        if (ProducProductPriceOptionDetailtPrice.ChildProductID != null)
        {
            // The child-product path runs when the clicked option detail has a positive
            // ChildProductID; c starts as that ID.
            if (ProducProductPriceOptionDetailtPrice.ChildProductID.Value > 0)
            {
                int c = ProducProductPriceOptionDetailtPrice.ChildProductID.Value;

                // First, it takes the first detail of the current price whose option detail ID
                // matches exactly one option detail with a child ID, and uses that child ID.
                List<ServiceResponseProductPriceDetailData> curSelectPriceDetails = new List<ServiceResponseProductPriceDetailData>(mPriceDetails.Where(d => d.PriceID == curChoosedPrice.ID));

                bool hasChild = false;
                foreach (ServiceResponseProductPriceDetailData priceD in curSelectPriceDetails)
                {
                    List<ServiceResponseProductPriceOptionDetailData> optionDetails = new List<ServiceResponseProductPriceOptionDetailData>(mPriceOptionDetails.Where(d => d.ID == priceD.PriceOptionDetailID));
                    if (optionDetails.Count == 1)
                    {
                        if (optionDetails[0].ChildProductID != null)
                        {
                            c = optionDetails[0].ChildProductID.Value;
                            hasChild = true;
                            break;
                        }
                    }
                }
                // Fallback: each option detail named by the current price's first detail is a
                // candidate. A candidate is accepted only if every detail of the current price
                // points to an option detail with the same child ID. If none is accepted, c stays
                // the clicked detail's child ID.
                if (!hasChild)
                {
                    List<ServiceResponseProductPriceOptionDetailData> optionDetails = new List<ServiceResponseProductPriceOptionDetailData>(mPriceOptionDetails.Where(d => d.ID == curSelectPriceDetails[0].PriceOptionDetailID));

                    foreach (ServiceResponseProductPriceOptionDetailData optionDetail in optionDetails)
                    {
                        bool allMatched = true;
                        foreach (ServiceResponseProductPriceDetailData priceD in curSelectPriceDetails)
                        {
                            List<ServiceResponseProductPriceOptionDetailData> s = new List<ServiceResponseProductPriceOptionDetailData>(mPriceOptionDetails.Where(d => d.ID == priceD.PriceOptionDetailID && d.ChildProductID == optionDetail.ChildProductID));
                            if (s.Count == 0)
                            {
                                allMatched = false;
                                break;
                            }
                        }
                        if (allMatched && optionDetail.ChildProductID != null)
                        {
                            c = optionDetail.ChildProductID.Value;
                            hasChild = true;
                            break;
                        }
                        hasChild = false;
                    }
                }

                // curProductID takes the child ID, so later DCPType reads and the next
                // initPriceView treat the child as the current product.
                makeParam.paramsAry.ChildProductID = c;
                makeParam.paramsAry.roomProductGUID = DCPType.RoomProduct.gUID;
                curProductID = makeParam.paramsAry.ChildProductID.ToString();
                CombineMethod("ChangeModel", makeParam, exterion);

                // Returning here keeps the size and texture branches from also running after a
                // model swap.
                return;
            }
        }

        #endregion

        #region 自定义尺寸

        if (ProducProductPriceOptionDetailtPrice.BindType == ProductPriceOptionDetailDtoBindType.ProductPriceOptionDetailDtoSpecification)
        {
            // A specification title looks like "1200*600*750" and gives length 1200, width 600 and
            // height 750. double.Parse throws on a part that is not a number. The result goes to
            // fnClickToModifyTheProductSize directly, not through CombineMethod, so no methodType
            // is set.
            tsize = ProducProductPriceOptionDetailtPrice.Title.Split('*');
            if (tsize.Length == 3)
            {
                makeParam.paramsAry.length = double.Parse(tsize[0]);
                makeParam.paramsAry.width = double.Parse(tsize[1]);
                makeParam.paramsAry.height = double.Parse(tsize[2]);

                string obj = JsonMapper.ToJson(makeParam);
                CUserInterface.userInterface.fnClickToModifyTheProductSize(obj);
            }
            else
            {
                PCController.pcController.showAlertMessage("数据异常", 3);
            }
        }
        #endregion

        #region 贴图
        else if (ProducProductPriceOptionDetailtPrice.BindType != ProductPriceOptionDetailDtoBindType.ProductPriceOptionDetailDtoNone)
        {
            // Texture path for any bind type other than None or specification. It sends the
            // current price ID and the first positive TextureID among that price's option details.
            // The helper list is rebuilt on each access inside the loop.
            int priceID = curChoosedPrice.ID;
            int textID = 0;
            for (int tmi = 0; tmi < ProductPriceOptionDetailsByPrice(curChoosedPrice).Count; tmi++)
            {
                if (ProductPriceOptionDetailsByPrice(curChoosedPrice)[tmi].TextureID != null && ProductPriceOptionDetailsByPrice(curChoosedPrice)[tmi].TextureID.Value > 0)
                {
                    textID = ProductPriceOptionDetailsByPrice(curChoosedPrice)[tmi].TextureID.Value;
                }
                if (textID > 0)
                {
                    break;
                }
            }

            int modelID = 0;
            // Finds the model that owns the texture. The break leaves only the inner loop, so if
            // several models hold that texture ID, the last one scanned wins. modelID stays 0 when
            // no model matches.
            for (int tmi = 0; tmi < mModels.Count; tmi++)
            {
                ServiceResponseProductModelData model = mModels[tmi];
                for (int tgi = 0; tgi < model.Textures.Count; tgi++)
                {
                    if (textID == model.Textures[tgi].ID)
                    {
                        modelID = model.Textures[tgi].ModelID;
                        break;
                    }
                }
            }

            makeParam.paramsAry.ModelID = modelID;
            makeParam.paramsAry.MakeupID = textID;
            makeParam.paramsAry.PriceID = priceID;

            // With no suffix given, the default applies and methodType becomes
            // "ChangeModel_3DProduct", the same as in the child path.
            CombineMethod("ChangeModel", makeParam);
        }

        #endregion
    }

    /// <summary>
    /// Builds the relationship table and the default choice from the m-fields, and the buttons from
    /// the PriceOptions and PriceOptionDetails arguments. ProductCallBack passes in those same
    /// lists. The list and table are emptied first, so a rebuild never mixes data from an earlier
    /// product.
    /// </summary>
    void initPriceView(List<ServiceResponseProductPriceOptionData> PriceOptions, List<ServiceResponseProductPriceOptionDetailData> PriceOptionDetails, List<ServiceResponseProductPriceData> Prices, List<ServiceResponseProductPriceDetailData> PriceDetails, ServiceResponseProductPriceData choosedPrice)
    {
        if (allButtonList == null)
        {
            allButtonList = new List<PriceOptionButtonNode>();
        }
        if (allButtonList.Count > 0)
        {
            allButtonList.Clear();
        }

        if (allPriceRelationship == null)
        {
            allPriceRelationship = new Dictionary<int, List<int>>();
        }
        if (allPriceRelationship.Count > 0)
        {
            allPriceRelationship.Clear();
        }

        // Maps each price to the distinct option detail IDs of its price details. For example,
        // details (P1,5), (P1,7), (P1,5), (P2,5) give P1 mapped to [5, 7] and P2 mapped to [5]. A
        // price with no details gets no key, so it can never be chosen through the table.
        for (int i = 0; i < mPrices.Count; i++)
        {
            ServiceResponseProductPriceData price = mPrices[i];
            List<int> temprel = new List<int>();
            foreach (ServiceResponseProductPriceDetailData priceDetail in mPriceDetails)
            {
                if (priceDetail.PriceID == price.ID && !temprel.Contains(priceDetail.PriceOptionDetailID))
                {
                    temprel.Add(priceDetail.PriceOptionDetailID);
                }
            }
            if (temprel.Count > 0)
            {
                allPriceRelationship.Add(price.ID, temprel);
            }
        }

        //根据产品路径默认选中项
        if (mPrices.Count > 0)
        {
            // Collects the option details whose child product is the current product, then picks
            // the first price, in the dictionary's key order, that contains all of them. If none
            // contains all of them, or none point at the current product, the first price is used.
            // With no prices at all, curChoosedPrice keeps its old value.
            List<ServiceResponseProductPriceOptionDetailData> choosedOptionDetails = new List<ServiceResponseProductPriceOptionDetailData>();
            List<int> childs = new List<int>();
            foreach (ServiceResponseProductPriceOptionDetailData optionDetail in mPriceOptionDetails)
            {
                if (optionDetail.ChildProductID != null)
                {
                    if (optionDetail.ChildProductID.Value.ToString() == curProductID)
                    {
                        childs.Add(optionDetail.ID);
                        choosedOptionDetails.Add(optionDetail);
                    }
                }
            }

            if (choosedOptionDetails.Count > 0)
            {
                bool hasc = true;
                foreach (int tpid in allPriceRelationship.Keys)
                {
                    hasc = true;
                    List<int> value = allPriceRelationship[tpid];
                    foreach (ServiceResponseProductPriceOptionDetailData tchoosedOptionDetail in choosedOptionDetails)
                    {
                        if (!value.Contains(tchoosedOptionDetail.ID))
                        {
                            hasc = false;
                            break;
                        }
                    }
                    if (hasc)
                    {
                        curChoosedPrice = getPriceByID(tpid);
                        break;
                    }
                }
                if (!hasc)
                {
                    curChoosedPrice = mPrices[0];
                }
            }
            else
            {
                curChoosedPrice = mPrices[0];
            }
        }

        //初始化配置菜单
        for (int tpoi = 0; tpoi < PriceOptions.Count; tpoi++)
        {
            ServiceResponseProductPriceOptionData PriceOption = PriceOptions[tpoi];

            // Each option gets a title object and a grid panel under priceParent. The grid cells
            // are 120 x 20 for text options and 50 x 50 for the others.
            GameObject titleObj = GameObject.Instantiate(titlePrefab);
            titleObj.transform.SetParent(priceParent);
            titleObj.name = PriceOption.Title;
            titleObj.GetComponent<Text>().text = PriceOption.Title;
            titleObj.transform.localEulerAngles = Vector3.zero;
            titleObj.transform.localScale = Vector3.one;

            GameObject setContText = GameObject.Instantiate(setContentPrefab);
            if (PriceOption.DisplayType == ProductPriceOptionDisplayType.ProductPriceOptionDisplayTypeText)
            {
                setContText.GetComponent<GridLayoutGroup>().cellSize = new Vector2(120, 20);
            }
            else
            {
                setContText.GetComponent<GridLayoutGroup>().cellSize = new Vector2(50, 50);
            }
            setContText.name = PriceOption.Title + "Panel";
            setContText.transform.SetParent(priceParent);
            setContText.transform.localEulerAngles = Vector3.zero;
            setContText.transform.localScale = Vector3.one;

            List<int> temts = new List<int>();
            for (int tpod = 0; tpod < PriceOptionDetails.Count; tpod++)
            {
                ServiceResponseProductPriceOptionDetailData PriceOptionDetail = PriceOptionDetails[tpod];
                if (PriceOption.ID == PriceOptionDetail.PriceOptionID)
                {
                    // temts skips a detail ID that appears twice under the same option, so each
                    // detail gets one button.
                    if (temts.Contains(PriceOptionDetail.ID))
                    {
                        continue;
                    }
                    temts.Add(PriceOptionDetail.ID);

                    GameObject contObj = null;
                    if (PriceOptionDetail.DisplayType == ProductPriceOptionDetailDtoDisplayType.ProductPriceOptionDisplayTypeText)
                    {
                        contObj = GameObject.Instantiate(contentTitlePrefab);
                    }
                    else
                    {
                        contObj = GameObject.Instantiate(contentPrefab);
                    }
                    contObj.name = PriceOptionDetail.Title;
                    contObj.transform.SetParent(setContText.transform);
                    contObj.transform.localEulerAngles = Vector3.zero;
                    contObj.transform.localScale = Vector3.one;

                    PriceOptionButtonNode node = contObj.GetComponent<PriceOptionButtonNode>();
                    if (node == null)
                    {
                        node = contObj.AddComponent<PriceOptionButtonNode>();
                    }

                    node.priceOptionDetailData = PriceOptionDetail;

                    // A detail that no price includes is greyed. A detail is selected when it
                    // belongs to the current price.
                    if (!CanChoosed(node.priceOptionDetailData))
                    {
                        node.GetComponentInChildren<Text>().color = Color.gray;
                    }

                    node.SelectState = isChoosed(node.priceOptionDetailData);
                    if (PriceOptionDetail.DisplayType == ProductPriceOptionDetailDtoDisplayType.ProductPriceOptionDisplayTypeText)
                    {
                        node.ContextTitle = PriceOptionDetail.Title;
                    }
                    else
                    {
                        node.ContextTitle = PriceOptionDetail.Title;
                        // Image details load their picture from TitleImageURL. The enumerator is
                        // stored before it starts so Close can stop it.
                        Coroutines.Add(HouseChick3DEventPanelLoadSprite(PriceOptionDetail.TitleImageURL, node.ContentImage));
                        StartCoroutine(Coroutines[Coroutines.Count - 1]);
                    }

                    allButtonList.Add(node);

                    // Removing before adding keeps the handler registered at most once per node.
                    node.CallBack -= OptionButtonCallBack;
                    node.CallBack += OptionButtonCallBack;
                }
            }
        }
    }

    //事件 更新主菜单和监听
    void OptionButtonCallBack(GameObject go)
    {
        // Order matters: the price is updated first because toU3dEngine reads curChoosedPrice, and
        // then every button is repainted from the new price. Selectable details get dark grey text
        // (50/255 for each channel) and the others get gray.
        PriceOptionButtonNode node = go.GetComponent<PriceOptionButtonNode>();

        if (node != null)
        {
            setCurChoosedPriceByPriceOptionDetailData(node.priceOptionDetailData);

            toU3dEngine(node.priceOptionDetailData);

            for (int tai = 0; tai < allButtonList.Count; tai++)
            {
                if (allButtonList[tai] != null && allButtonList[tai].priceOptionDetailData != null)
                {
                    allButtonList[tai].SelectState = isChoosed(allButtonList[tai].priceOptionDetailData);

                    if (allButtonList[tai].GetComponentInChildren<Text>() != null)
                    {
                        if (!CanChoosed(allButtonList[tai].priceOptionDetailData))
                        {
                            allButtonList[tai].GetComponentInChildren<Text>().color = Color.gray;
                        }
                        else
                        {
                            allButtonList[tai].GetComponentInChildren<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f);
                        }
                        bool state = isChoosed(allButtonList[tai].priceOptionDetailData);
                        allButtonList[tai].SelectState = state;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Does nothing if no price is chosen, if the clicked detail belongs to no price, or if it
    /// already belongs to the current price. Otherwise it keeps the current price's details from
    /// the other options, adds the clicked one, and looks for a price that holds the whole
    /// combination.
    /// </summary>
    void setCurChoosedPriceByPriceOptionDetailData(ServiceResponseProductPriceOptionDetailData priceOptionDetailData)
    {
        if (CanChoosed(priceOptionDetailData) && priceOptionDetailData != null && curChoosedPrice != null)
        {
            if (allPriceRelationship != null && allPriceRelationship.ContainsKey(curChoosedPrice.ID))
            {
                List<int> currentPriceOptionDetailDatas = allPriceRelationship[curChoosedPrice.ID];

                if (!currentPriceOptionDetailDatas.Contains(priceOptionDetailData.ID))
                {
                    List<ServiceResponseProductPriceOptionDetailData> temppriceOptionDetailData = new List<ServiceResponseProductPriceOptionDetailData>();
                    List<int> thasP = new List<int>();

                    foreach (var temp in mPriceOptionDetails)
                    {
                        if(currentPriceOptionDetailDatas.Contains(temp.ID) && !thasP.Contains(temp.ID) && temp.PriceOptionID != priceOptionDetailData.PriceOptionID)
                        {
                            thasP.Add(temp.ID);
                            temppriceOptionDetailData.Add(temp);
                        }
                    }
                    temppriceOptionDetailData.Add(priceOptionDetailData);
                    if (temppriceOptionDetailData.Count > 0)
                    {
                        //取出和当前选择项有交集的项
                        bool containsAllChosen = true;
                        // Example: the current price holds 5 (from option A) and 7 (from option
                        // B), and detail 8 of option B is clicked. The wanted set is {5, 8}, and
                        // the first price whose list contains both becomes current.
                        foreach (int tpid in allPriceRelationship.Keys)
                        {
                            containsAllChosen = true;
                            List<int> value = allPriceRelationship[tpid];
                            foreach (ServiceResponseProductPriceOptionDetailData tchoosedOptionDetail in temppriceOptionDetailData)
                            {
                                if (!value.Contains(tchoosedOptionDetail.ID))
                                {
                                    containsAllChosen = false;
                                    break;
                                }
                            }
                            if (containsAllChosen)
                            {
                                curChoosedPrice = getPriceByID(tpid);
                                break;
                            }
                        }

                        // If no price holds the whole combination, the first price containing the
                        // clicked detail is used, and the other selections change to match that
                        // price.
                        if (!containsAllChosen)
                        {
                            foreach (int tpid in allPriceRelationship.Keys)
                            {
                                List<int> value = allPriceRelationship[tpid];
                                if (value.Contains(priceOptionDetailData.ID))
                                {
                                    curChoosedPrice = getPriceByID(tpid);
                                    break;
                                }
                            }
                        }
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Linear search of mPrices. Returns null when no price has the ID.
    /// </summary>
    ServiceResponseProductPriceData getPriceByID(int id)
    {
        ServiceResponseProductPriceData price = null;

        foreach (ServiceResponseProductPriceData temp in mPrices)
        {
            if (temp.ID == id)
            {
                price = temp;
                break;
            }
        }

        return price;
    }

    /// <summary>
    /// True when at least one price in the relationship table includes the detail. Every key is
    /// scanned, even after a match.
    /// </summary>
    bool CanChoosed(ServiceResponseProductPriceOptionDetailData BtnPriceOptionDetail)
    {
        bool state = false;
        foreach (int tpid in allPriceRelationship.Keys)
        {
            List<int> value = allPriceRelationship[tpid];
            if (value.Contains(BtnPriceOptionDetail.ID))
            {
                state = true;
            }
        }
        return state;
    }

    /// <summary>
    /// True only when the detail belongs to the current price. It is false when no price is chosen
    /// or the chosen price has no entry in the table.
    /// </summary>
    bool isChoosed(ServiceResponseProductPriceOptionDetailData BtnPriceOptionDetail)
    {
        bool state = false;
        List<int> priceOptionIDs = new List<int>();
        if (curChoosedPrice != null && allPriceRelationship != null && allPriceRelationship.ContainsKey(curChoosedPrice.ID))
        {
            priceOptionIDs = allPriceRelationship[curChoosedPrice.ID];

            for (int ti = 0; ti < priceOptionIDs.Count; ti++)
            {
                if (BtnPriceOptionDetail.ID == priceOptionIDs[ti])
                {
                    state = true;
                    break;
                }
            }
        }

        return state;
    }

    //取出属性对应有关系的 所有ProductPriceDetailDto
    List<ServiceResponseProductPriceDetailData> PriceDetailsByPrice(ServiceResponseProductPriceData tPrice)
    {
        // All price details whose PriceID matches the given price, in mPriceDetails order.
        List<ServiceResponseProductPriceDetailData> tpdLists = new List<ServiceResponseProductPriceDetailData>();

        for (int i = 0; i < mPriceDetails.Count; i++)
        {
            if (tPrice.ID == mPriceDetails[i].PriceID)
            {
                tpdLists.Add(mPriceDetails[i]);
            }
        }
        return tpdLists;
    }

    //取出所有ProductPriceDetailDto对应的ProductPriceOptionDetailDto
    List<ServiceResponseProductPriceOptionDetailData> PriceOptiondetailsByPriceOptiondetailIDs(List<int> PriceOptiondetailIDs)
    {
        // Option details whose ID is in the list, in mPriceOptionDetails order. An ID listed twice
        // still adds the detail once.
        List<ServiceResponseProductPriceOptionDetailData> ppodLists = new List<ServiceResponseProductPriceOptionDetailData>();

        for (int i = 0; i < mPriceOptionDetails.Count; i++)
        {
            for (int j = 0; j < PriceOptiondetailIDs.Count; j++)
            {
                if (PriceOptiondetailIDs[j] == mPriceOptionDetails[i].ID && !ppodLists.Contains(mPriceOptionDetails[i]))
                {
                    ppodLists.Add(mPriceOptionDetails[i]);
                }
            }
        }
        return ppodLists;
    }

    //取出选配属性 所有相关有用的ProductPriceOptionDetailDto
    List<ServiceResponseProductPriceOptionDetailData> ProductPriceOptionDetailsByPrice(ServiceResponseProductPriceData tPrice)
    {
        // Chains the two helpers above: the price's details, then their option detail IDs, then
        // the option details themselves.
        List<ServiceResponseProductPriceDetailData> tpdLists = PriceDetailsByPrice(tPrice);

        List<int> PriceOptiondetailIDs = new List<int>();

        for (int i = 0; i < tpdLists.Count; i++)
        {
            PriceOptiondetailIDs.Add(tpdLists[i].PriceOptionDetailID);
        }

        List<ServiceResponseProductPriceOptionDetailData> tppodLists = PriceOptiondetailsByPriceOptiondetailIDs(PriceOptiondetailIDs);

        return tppodLists;
    }
    #endregion

    #region  基本方法

    /// <summary>
    /// Registers the panel as a popup, then parses JsonValue like DCPType does, falling back to a
    /// bare RoomProductDto. curProductID is set here. The size fields come from the "L_W_H"
    /// realSize. The margin is shown times ten with no decimals, so 7.5 displays as "75".
    /// Enum.Parse throws when "a" plus FlipStatus names no MirrorEnum value.
    /// </summary>
    void Initialized()
    {
        IsPopup = true;

        //判断当前对象是否已经存在,如果存在则删除当前缓存 添加新的缓存到链表中
        UIBaseManger.AddPop(this);

        DoubleClickProduct clickProduct = JsonMapper.ToObject<DoubleClickProduct>(JsonValue);
        if (clickProduct.RoomProduct == null)
        {
            RoomProductDto roomProduct = JsonMapper.ToObject<RoomProductDto>(JsonValue);
            clickProduct.RoomProduct = roomProduct;
        }
        if (clickProduct.RoomProduct != null)
        {
            curProductID = clickProduct.RoomProduct.productID;
        }
        text.text = DCPType.RoomProduct.productID;
        string[] tsize = DCPType.RoomProduct.realSize.Split('_');
        lengthInput.text = tsize[0];
        widthInput.text = tsize[1];
        heightIput.text = tsize[2];
        disLandInput.text = string.Format("{0:F0}", DCPType.RoomProduct.marginFloor * 10);
        EnumIndex = (int)System.Enum.Parse(typeof(MirrorEnum), "a" + DCPType.RoomProduct.FlipStatus);

        percentlw = float.Parse(lengthInput.text) / float.Parse(widthInput.text);
        percenthw = float.Parse(heightIput.text) / float.Parse(widthInput.text);
        percentlh = float.Parse(lengthInput.text) / float.Parse(heightIput.text);
    }

    //U3d调用旋转函数
    void RotationHandle(float angle)
    {
        // The angle comes from the -90, 0, 90 and 180 buttons or from the drag control's event. It
        // is sent as "rotation_3DProduct".
        ChangeType makeParam = new ChangeType();
        makeParam.paramsAry.angle = angle;
        CombineMethod("rotation", makeParam, exterion);
    }

    /// <summary>
    /// 组合方法
    /// </summary>
    void CombineMethod(string method, ChangeType ctype, string exterions = "_3DProduct")
    {
        // methodType is the method name joined to the suffix, so ("copy", exterion) gives
        // "copy_3DProduct". The whole ChangeType is then serialised with LitJson and passed to
        // fnModifyProduce3D.
        ctype.methodType = string.Format("{0}{1}", method, exterions);

       string tType = JsonMapper.ToJson(ctype);
        CUserInterface.userInterface.fnModifyProduce3D(tType);
    }

    /// <summary>
    /// 每次使用属性获取更新
    /// </summary>
    public DoubleClickProduct DCPType
    {
        // Parses JsonValue again on each read, so every access returns a new object and changes to
        // it do not persist. The product ID is overwritten with curProductID. As a side effect,
        // the product field that the size checks use is refreshed.
        get
        {
            DoubleClickProduct DCPType = JsonMapper.ToObject<DoubleClickProduct>(JsonValue);
            if (DCPType.RoomProduct == null)
            {
                RoomProductDto roomProduct = JsonMapper.ToObject<RoomProductDto>(JsonValue);
                DCPType.RoomProduct = roomProduct;
            }
            if (DCPType.RoomProduct != null)
            {
                DCPType.RoomProduct.productID = curProductID;
            }
            product = DCPType.RoomProduct;
            return DCPType;
        }
    }

    void DestroyChild()
    {
        StopCoroutine("LoadSprite" );
        if (priceParent.childCount > 0)
        {
            // Children are destroyed from last to first so the remaining indices stay valid while
            // the count shrinks.
            for (int i = priceParent.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(priceParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Downloads the image with WWW and, on success, makes a centred-pivot sprite from the whole
    /// texture. The sprite is assigned only if the target Image still exists.
    /// </summary>
    IEnumerator HouseChick3DEventPanelLoadSprite(string url, Image image)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D texs = www.texture;
            if (texs != null && image != null)
            {
                Sprite sprite = Sprite.Create(texs, new Rect(0, 0, texs.width, texs.height), new Vector2(1 / 2f, 1 / 2f));
                image.sprite = sprite;
            }
        }
    }
    #endregion

    #region 关窗

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public override void Close()
    {
        // Stops the stored sprite loads and both pending requests, and closes the assort panel
        // before the base close.
        foreach (IEnumerator ite in Coroutines)
        {
            StopCoroutine(ite);
        }
        Coroutines.Clear();
        if (returnDetial != null)
            StopCoroutine(returnDetial);
        if (returnGetProductParent != null)
        {
            StopCoroutine(returnGetProductParent);
        }
        assortPanelCtl.Close();
        base.Close();
    }
    #endregion
}
