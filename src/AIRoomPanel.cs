/*
 * Lists server-recommended room layouts in pages of four, filters them by a room type chosen from
 * a server-supplied type list, and shows the products of an applied layout split into a loaded
 * group and a not-loaded group. Open resets the panels and requests the type list, which
 * GetAITypeBack turns into buttons, and the first page, which flows through LoadAiRoomData,
 * AIRoomCallBack and UpdateRefesh into the pooled cards. The paging buttons resolve the type from
 * tempName, or else from roomJson, and request the neighbouring page. ShowUsedPanel rebuilds
 * product items from ReturnData, and UsedProduct and UnUsedProduct then show one group at a time
 * by matching ids in tempLoad and tempNoLoad; EndDrag moves a dragged id between those lists.
 * Every sprite that LoadSprite creates is tracked in loadedSprites so that it is destroyed when it
 * is replaced or when the panel is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Random = UnityEngine.Random;

//智能布置的左侧方案选择面板
public class AIRoomPanel : LeftSingleBase
{
    #region 公共参数

    public Button topBtn;
    /// <summary>
    /// 过滤标记按钮
    /// </summary>
    public Button FilterBtn;
    public Button spaceBtn;
    public Button solutionBtn;
    public Button unUsedBtn;
    public Button usedBtn;
    /// <summary>
    /// Pool of room-type buttons in the child panel. CreateRightChild only grows it, and each
    /// item's GameObject name is its index in this list, which Click parses back.
    /// </summary>
    private List<AIRightButtonNode> _aiNode;

    /// <summary>
    /// Read from UnityToPC in Open. Its RoomType string is parsed to pick the type to load when no
    /// type button has been clicked.
    /// </summary>
    private OntapRoomJson roomJson;

    public GameObject aiProductPrefab;
    public GameObject childListPrefab;
    public GameObject usedSolutionPrefab;

    public GameObject aiTitlePanl;
    public GameObject aichildPanel;
    public GameObject aiShowItemPanel;
    public GameObject aiUsedPanel;
    public GameObject aiUsedProductPanel;
    public GameObject productPrefab;

    public Transform itemParent;//方案节点在此节点下
    public Transform childParent;//右侧小孩节点在此节点下
    public Transform usedandUnParent;

    /// <summary>
    /// Replaced from UnityToPC each time UpdateUsedPanel runs. Its Load and NoLoad id lists seed
    /// tempLoad and tempNoLoad.
    /// </summary>
    public returnUnuserdProducts ReturnData { get; private set; }
    #endregion 公共参数

    #region 私有参数
    /// <summary>
    /// Fixed pool of four layout cards created in Init. A page of results fills them by position,
    /// and any unused cards are hidden.
    /// </summary>
    private List<AIRoomButtonNode> _buttonNode;
    /// <summary>
    /// Product nodes for the applied layout, rebuilt by CreatSolutionNode. UsedProduct and
    /// UnUsedProduct show or hide them by comparing their id with the id strings.
    /// </summary>
    private List<UsedSolutionNode> _usedSolutionNode;

    /// <summary>
    /// Product ids kept as strings. UsedProduct, UnUsedProduct and EndDrag parse or compare them
    /// against the integer product ids.
    /// </summary>
    private List<string> tempLoad = new List<string>();
    private List<string> tempNoLoad = new List<string>();

    private string originalSolutioName;

    /// <summary>
    /// Description of the last clicked type button. Empty means the paging buttons fall back to
    /// roomJson's RoomType. Open clears it.
    /// </summary>
    private string tempName = string.Empty;//用于返回

    /// <summary>
    /// Only sprites listed here are destroyed by ReleaseLoadedSprite, so built-in sprites such as
    /// the loading mask are never destroyed.
    /// </summary>
    private HashSet<Sprite> loadedSprites = new HashSet<Sprite>();
    #endregion 私有参数

    #region 事件
    private const string defaultSpritePath = "PC/Ace/LeftSprite/";
    private bool topState;

    /// <summary>
    /// A repeated value does nothing. A change clears the empty-record text, flips the title panel,
    /// shows the type list only when true and always hides the used-product panel.
    /// </summary>
    public bool TopState
    {
        get { return topState; }
        set
        {
            if (topState == value) return;
            RecordTextState(1);//先清理掉，再说
            aiTitlePanl.SetActive(!aiTitlePanl.activeSelf);
            aichildPanel.SetActive(value);
            aiUsedProductPanel.SetActive(false);
            topState = value;
        }
    }

    public Text recordTextMsg;

    private Text titleText;
    /// <summary>
    /// 头部文字
    /// </summary>
    private Text TitleText
    {
        get
        {
            // Found once among the top button's children and then cached. The top button's text
            // shows the name of the current type.
            if (titleText == null)
            {
                titleText = topBtn.GetComponentInChildren<Text>();
            }
            return titleText;
        }
    }

    private Text usedText;
    /// <summary>
    /// 使用方案按钮的文字
    /// </summary>
    public Text UsedText
    {
        get
        {
            if (usedText == null)
            {
                usedText = solutionBtn.GetComponentInChildren<Text>();
            }
            return usedText;
        }
    }

    /// <summary>
    /// 切换界面 展示出已用方案的提示
    /// </summary>
    public void ShowUsedPanel()
    {
        // Products are rebuilt before the used-product panel is shown, and every other sub-panel
        // is hidden.
        UpdateUsedPanel();

        aiShowItemPanel.SetActive(false);
        aiTitlePanl.SetActive(false);
        aichildPanel.SetActive(false);
        aiShowItemPanel.SetActive(false);
        aiUsedProductPanel.SetActive(true);

    }

    private bool solutionState;

    /// <summary>
    /// True hides the layout list and sets the solution button's arrow to 0 degrees. False shows
    /// the list and turns the arrow to 180 degrees.
    /// </summary>
    public bool SolutionState
    {
        get { return solutionState; }
        set
        {
            if (solutionState == value) return;
            RecordTextState(1);//先清理掉，再说

            aiShowItemPanel.SetActive(!value);
            SolutionBtnImageObj.transform.localEulerAngles = new Vector3(0, 0, !value ? 180 : 0);

            solutionState = value;
        }
    }

    private GameObject topBtnImageObj;

    public GameObject TopBtnImageObj
    {
        get
        {
            if (topBtnImageObj == null)
            {
                topBtnImageObj = topBtn.transform.Find("Image").gameObject;
            }
            return topBtnImageObj;
        }
    }

    private GameObject solutionBtnImageObj;

    public GameObject SolutionBtnImageObj
    {
        get
        {
            if (solutionBtnImageObj == null)
            {
                solutionBtnImageObj = solutionBtn.transform.Find("Image").gameObject;
            }
            return solutionBtnImageObj;
        }
    }

    /// <summary>
    /// The setter clamps the value to 1..PageCount and shows the previous button only above page 1
    /// and the next button only below the last page. Example: with PageCount 3, setting 5 stores 3
    /// and hides the next button.
    /// </summary>
    private int pageIndex = 1;
    /// <summary>
    /// 当前页数
    /// </summary>
    public int PageIndex
    {
        get { return pageIndex; }
        set
        {
            if (value <= 1)
            {
                value = 1;
            }
            // The upper bound is checked after the lower one, so PageCount wins whenever the two
            // conflict.
            if (value >= PageCount)
            {
                value = PageCount;
            }
            lastBtn.gameObject.SetActive(value > 1);
            nextBtn.gameObject.SetActive(value < PageCount);
            pageIndex = value;
        }
    }

    /// <summary>
    /// When it is set on page 1, only the next button is shown if there is more than one page, and
    /// both paging buttons are hidden otherwise.
    /// </summary>
    private int pageCount = 1;
    /// <summary>
    /// 总页数
    /// </summary>
    public int PageCount
    {
        get { return pageCount; }
        set
        {
            if (PageIndex > 1)//显示上一页时不改变 PageCount 的值
            {
                return;
            }
            if (value <= 1)
            {
                nextBtn.gameObject.SetActive(false);
                lastBtn.gameObject.SetActive(false);
            }
            if (value > 1)
            {
                nextBtn.gameObject.SetActive(true);
                lastBtn.gameObject.SetActive(false);
            }
            pageCount = value;
        }
    }
    public Button lastBtn;
    public Button nextBtn;

    #endregion 事件

    #region Init
    public override void Init()
    {
        //显示方案面板
        topBtn.onClick.AddListener(() =>
        {
            // The top button and the filter button both toggle TopState in the same way.
            TopState = !TopState;
        });

        FilterBtn.onClick.AddListener(() =>
        {
            //点击着重的时候进行显示
            TopState = !TopState;
        });

        spaceBtn.onClick.AddListener(() =>
        {
            // Makes every pooled type button active again, whatever count the last type list had.
            for (int i = 0; i < _aiNode.Count; i++)
            {

                _aiNode[i].item.SetActive(true);
            }
        });
        solutionBtn.onClick.AddListener(() =>
        {
            SolutionState = !SolutionState;
        });
        lastBtn.onClick.AddListener(() =>
        {
            // The page is changed first so the request uses the new index. The type is the clicked
            // name mapped back to a code, else roomJson's RoomType as an int, else 0, because
            // TryParse outputs 0 when parsing fails.
            PageIndex--;
            int type = 0;
            if (string.IsNullOrEmpty(tempName))
            {
                if (roomJson != null && int.TryParse(roomJson.RoomType, out type))
                {

                }
            }
            else
            {
                type = RoomStyleAndType.Instance.FindRTypeCodeByName(tempName);
            }

            LoadAiRoomData(null, type, PageIndex);
        });
        nextBtn.onClick.AddListener(() =>
        {
            // Same type resolution as the previous button, but one page forward; PageIndex clamps
            // it at PageCount.
            PageIndex++;
            int type = 0;
            if (string.IsNullOrEmpty(tempName))
            {
                if (roomJson != null && int.TryParse(roomJson.RoomType, out type))
                {

                }
            }
            else
            {
                type = RoomStyleAndType.Instance.FindRTypeCodeByName(tempName);
            }
            LoadAiRoomData(null, type, PageIndex);
        });

        originalSolutioName = UsedText.text;

        unUsedBtn.onClick.AddListener(UnUsedProduct);
        usedBtn.onClick.AddListener(UsedProduct);

        _usedSolutionNode = new List<UsedSolutionNode>();

        // Four cards match the divisor of 4 used to compute PageCount in AIRoomCallBack. The ten
        // type buttons are a starting size that GetAITypeBack can grow.
        CreateAIRoomPool(4);
        CreateRightChild(10);
    }
    #endregion Init

    public override void Open()
    {
        base.Open();

        aiTitlePanl.SetActive(false);
        aichildPanel.SetActive(false);
        aiUsedPanel.SetActive(false);
        aiShowItemPanel.SetActive(true);
        aiUsedProductPanel.SetActive(false);
        // Page 1 is set before any request so the first load always asks for the first page.
        PageIndex = 1;
        tempName = string.Empty;
        roomJson = UnityToPC.unityToPC.OntapRoomJson;
        // The type-list response builds the type buttons in GetAITypeBack. The layout request
        // below does not depend on it.
        PCController.pcController.personGetAIRoomTypes(GetAITypeBack);
        int type = 0;
        if (roomJson != null && int.TryParse(roomJson.RoomType, out type))
        {

        }
        // type stays 0 when roomJson is null or RoomType does not parse. Only a negative parsed
        // RoomType reaches the else branch, which labels the title "空间" and clicks the first type
        // button, or toggles the type list when that button is missing.
        if (type >= 0)//无软装操作，RoomType 显示就是全部
        {

            TitleText.text = RoomStyleAndType.Instance.FindRoomTypeByCode(type);
            LoadAiRoomData(null, type, PageIndex);
        }
        else
        {
            TitleText.text = "空间";
            if (_aiNode[0] != null && _aiNode[0].item != null)//可以触发点击事件
            {
                if (EventTriggerListener.Get(_aiNode[0].item) != null && EventTriggerListener.Get(_aiNode[0].item).onClick != null)
                {
                    EventTriggerListener.Get(_aiNode[0].item).onClick.Invoke(_aiNode[0].item);
                }
            }
            else
            {
                topBtn.onClick.Invoke();
            }
        }

        if (DragImage.Instance != null)
        {
            // Removing before adding keeps exactly one EndDrag subscription no matter how often
            // Open runs.
            DragImage.Instance.OnDragEnd -= EndDrag;
            DragImage.Instance.OnDragEnd += EndDrag;
        }
    }

    /// <summary>
    /// 获取方案子模块
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void GetAITypeBack(bool state, AIRoomTypeReponseResultData data)
    {
        // On failure the server's error text is shown for 2.5 seconds and no buttons change.
        if (!data.IsOperationSuccess || !state)
        {
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 2.5f);
            return;
        }
        // CreateRightChild grows the pool to at least Count items and then hides all of them, so
        // only the first Count buttons are shown again here. It returns false in scene 0 or
        // without a prefab, and then nothing is shown.
        if (CreateRightChild(data.Result.Count)) //如果创建成功 则数量应该大于0，因为至少有一个节点
        {
            if (data.Result.Count > 0)
            {
                for (int i = 0; i < data.Result.Count; i++)
                {
                    _aiNode[i].item.SetActive(true);
                    _aiNode[i].text.text = data.Result[i].Description;
                    _aiNode[i].type = data.Result[i].RoomType;
                    // The click handler is removed and added again each time the type list comes
                    // back, so a button holds one copy of Click.
                    EventTriggerListener.Get(_aiNode[i].item).onClick -= Click;
                    EventTriggerListener.Get(_aiNode[i].item).onClick += Click;
                }
            }

        }
    }
    //点击子模块
    private void Click(GameObject go)
    {
        // The name is the pool index given at creation, so "2" maps to _aiNode[2]. int.Parse
        // throws if a name is not numeric.
        int id = int.Parse(go.name);
        tempName = _aiNode[id].text.text;

        TitleText.text = _aiNode[id].text.text;
        PageIndex = 1;
        aiTitlePanl.SetActive(false);
        aichildPanel.SetActive(false);
        aiShowItemPanel.SetActive(true);
        LoadAiRoomData(null, _aiNode[id].type, PageIndex);
    }

    /// <summary>
    /// 加载智能推荐的房间列表
    /// </summary>
    private void LoadAiRoomData(int? styleID, int typeID, int index)
    {
        //加载时先初始化
        for (int i = 0; i < _buttonNode.Count; i++)
        {
            // Each card first releases any downloaded sprite and shows the loading mask at 50x50
            // until its new picture arrives. Every caller in this panel passes null as styleID.
            ReleaseLoadedSprite(_buttonNode[i].image);
            _buttonNode[i].image.sprite = ZFTools.LoadSprite("loadmask", "2D");
            _buttonNode[i].image.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 50);
        }
        PCController.pcController.personGetAIRooms(ZFTools.GetCustomerID(), styleID, typeID, index, AIRoomCallBack);
    }

    /// <summary>
    /// 8.8.5获取角色的智能推荐空间
    /// 请求所有数据后指向的回调
    /// </summary>
    /// <param name="state"></param>
    /// <param name="data"></param>
    private void AIRoomCallBack(bool state, GetAIRoomsReponseResultData data)
    {
        // In scene 0 the callback returns before touching any card, the record text or the loading
        // panel.
        if (ZFTools.IsCurrentScene(0))
        {
            return;
        }
        if (data.IsOperationSuccess)
        {
            if (data.Result.Rooms.Count > 0)//如果页码超出会报错
            {
                PCDatabase.pcDatabase.insertAIRooms(data.Result.Rooms);
                // Four cards per page, so a RecordCount of 9 gives CeilToInt(2.25) = 3 pages.
                // Through its setter this changes PageCount only while on page 1.
                PageCount = Mathf.CeilToInt(data.Result.RecordCount / 4f);
                UpdateRefesh(data.Result.Rooms);
            }
            else
            {
                // An empty page still goes through UpdateRefesh so every card is hidden.
                UpdateRefesh(data.Result.Rooms);
            }
            RecordTextState(data.Result.Rooms.Count);
        }
        else
        {
            // On failure all cards are hidden, the page count drops to 1 and the no-record text is
            // shown.
            RecordTextState(0);
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
            PageCount = 1;
            for (int i = 0; i < _buttonNode.Count; i++)
            {
                _buttonNode[i].item.SetActive(false);
            }
        }
        ZFTools.CloseLoadingPanel();
    }

    /// <summary>
    /// 刷新按钮节点的图片及文字
    /// </summary>
    /// <param name="Rooms">需要显示的房间数据</param>
    private void UpdateRefesh(List<AIRoomsData> Rooms)
    {
        // Card i shows room i as "style/type" names, starts its picture download and gets a
        // DragAIRoomImage that carries the room GUID. Cards past Rooms.Count are hidden by the
        // second loop.
        for (int i = 0; i < Rooms.Count; i++)
        {
            if (!gameObject.activeSelf)//发现布置方案请求返回时，主界面已经关闭 此时要停止从 布置方案列表中加载UI
            {
                return;
            }
            _buttonNode[i].text.text = string.Format("{0}/{1}", RoomStyleAndType.Instance.FindRoomStyleByCode(Rooms[i].StyleID),
                                                                            RoomStyleAndType.Instance.FindRoomTypeByCode(Rooms[i].RoomType));
            if (Rooms[i].SmallImageFilePath != null)
            {
                StartCoroutine(LoadSprite(Rooms[i].SmallImageFilePath, _buttonNode[i].image, false));
            }
            DragAIRoomImage drag = _buttonNode[i].item.GetComponent<DragAIRoomImage>();
            if (drag == null)
            {
                drag = _buttonNode[i].item.AddComponent<DragAIRoomImage>();
            }
            drag.guid = Rooms[i].GUID;
            _buttonNode[i].item.SetActive(true);
            _buttonNode[i].item.transform.localScale = Vector3.one;
        }
        for (int i = Rooms.Count; i < _buttonNode.Count; i++)
        {
            _buttonNode[i].item.SetActive(false);
        }
    }

    /// <summary>
    /// 加载图片资源的协程
    /// </summary>
    /// <param name="str">地址</param>
    /// <param name="image">替换对象</param>
    /// <param name="isProductImg">是否是Product的图片</param>
    /// <returns></returns>
    IEnumerator LoadSprite(string str, UnityEngine.UI.Image image, bool isProductImg)
    {
        // The old sprite is released only after a successful download, so a failed download leaves
        // the loading mask in place. The image != null check also covers an Image destroyed while
        // waiting.
        WWW www = new WWW(str);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error) && image != null)
        {
            Texture2D texture2D = www.texture;
            Sprite sprite = Sprite.Create(texture2D,
               new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            ReleaseLoadedSprite(image);
            loadedSprites.Add(sprite);
            image.sprite = sprite;

            // Product pictures are sized 145x145 and centred in their parent. Layout pictures get
            // the card size of 257x192.5.
            if (isProductImg)
            {
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(145, 145);
                image.transform.localPosition = Vector3.zero;
            }
            else
            {
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(257, 192.5f);
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Remove returns false for any sprite this panel did not create, so only downloaded sprites
    /// and their textures are destroyed.
    /// </summary>
    private void ReleaseLoadedSprite(Image image)
    {
        if (image == null || image.sprite == null || !loadedSprites.Remove(image.sprite)) return;
        Destroy(image.sprite.texture);
        Destroy(image.sprite);
    }

    private void ShowUsedSolution()
    {
    }

    #region 2018.8.8.20 代码为《对齐代码》
    /// <summary>
    /// 创建产品—对齐代码
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private bool CreateAIRoomPool(int count)
    {
        // Returns false without a prefab. Otherwise it appends count cards named "0" to "count-1"
        // under itemParent and leaves every card inactive until a page fills it.
        if (aiProductPrefab == null)
        {
            return false;
        }
        if (_buttonNode == null)
        {
            _buttonNode = new List<AIRoomButtonNode>();
        }
        for (int i = 0; i < count; i++)
        {
            GameObject item = GameObject.Instantiate(aiProductPrefab);
            item.name = i.ToString();
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.SetParent(itemParent);

            AIRoomButtonNode node = new AIRoomButtonNode();
            node.item = item;
            node.image = item.transform.Find("Image").GetComponent<Image>();
            node.text = item.GetComponentInChildren<Text>();
            _buttonNode.Add(node);
        }

        for (int i = 0; i < _buttonNode.Count; i++)
        {
            _buttonNode[i].item.SetActive(false);
        }
        return true;
    }
    /// <summary>
    /// 创建右侧的类型按钮
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private bool CreateRightChild(int count)
    {
        // Adds items only from the current pool size up to count, so names stay equal to list
        // indices. Example: a pool of 10 and a count of 12 adds "10" and "11". Every item is
        // hidden afterwards, even when none were added.
        if (ZFTools.IsCurrentScene(0) || childListPrefab == null)
        {
            return false;
        }
        if (_aiNode == null)
        {
            _aiNode = new List<AIRightButtonNode>();
        }
        for (int i = _aiNode.Count; i < count; i++)
        {
            GameObject item = GameObject.Instantiate(childListPrefab);
            item.name = i.ToString();
            item.transform.SetParent(childParent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;

            AIRightButtonNode node = new AIRightButtonNode();
            node.item = item;
            node.text = item.GetComponentInChildren<Text>();
            _aiNode.Add(node);
        }

        for (int i = 0; i < _aiNode.Count; i++)
        {
            _aiNode[i].item.SetActive(false);
        }
        return true;
    }
    #endregion 2018.8.8.20 代码为《对齐代码》

    /// <summary>
    /// A type button and the server RoomType code that Click passes to LoadAiRoomData.
    /// </summary>
    public class AIRightButtonNode
    {
        public GameObject item;
        public Text text;
        public int type;
    }

    /// <summary>
    /// A layout card: its root object, the Image that receives the downloaded picture and its
    /// label.
    /// </summary>
    public class AIRoomButtonNode
    {
        public GameObject item;
        public Image image;
        public Text text;
    }

    /// <summary>
    /// A product item of the applied layout. The id is the product ID matched against the id lists,
    /// and the sprite is taken from the item's root Image.
    /// </summary>
    public class UsedSolutionNode
    {
        public GameObject item;
        public Text text;
        public int id;
        public Sprite sprite;
    }


    #region used方案


    /// <summary>
    /// 创建具体的使用方案品牌的列表内容
    /// </summary>
    private void UpdateUsedPanel()
    {
        // Fresh empty lists are assigned first, so they stay empty when ReturnData is null.
        tempLoad = new List<string>();
        tempNoLoad = new List<string>();
        ReturnData = UnityToPC.unityToPC.ReturnData;
        RecordTextState(1);//先清理掉，再说
        if (ReturnData != null)
        {
            tempLoad = ReturnData.Load;
            tempNoLoad = ReturnData.NoLoad;
            List<string> total = new List<string>();
            total.AddRange(tempLoad);
            total.AddRange(tempNoLoad);
            List<int> ids = new List<int>();
            foreach (string v in total)
            {
                // Ids from both groups are merged so that one item is built for every product,
                // loaded or not. int.Parse throws on a non-numeric id.
                ids.Add(int.Parse(v));
            }
            List<ServiceResponseProductData> pdata = PCDatabase.pcDatabase.GetProduct(ids);
            if (ReturnData.SmallImageUrl != null)
            {
                StartCoroutine(LoadSprite(ReturnData.SmallImageUrl, aiUsedProductPanel.transform.Find("contentImage").GetComponent<Image>(), false));
            }

            // The preview label shows the applied layout as "style/type" names. RoomType is parsed
            // as an int here.
            aiUsedProductPanel.transform.Find("contentImage").GetComponentInChildren<Text>(true).text = JointStyleAndType(ReturnData.StyleID, int.Parse(ReturnData.RoomType));

            CreatSolutionNode(pdata);//创建具体的列表
        }
    }

    /// <summary>
    /// 创建自由替换的按钮节点
    /// </summary>
    /// <param name="pdata"></param>
    private void CreatSolutionNode(List<ServiceResponseProductData> pdata)
    {
        // The node list is always cleared. The old children under usedandUnParent are released and
        // destroyed only when pdata has items.
        _usedSolutionNode.Clear();
        if (pdata.Count > 0)
        {
            if (usedandUnParent.childCount > 0)
            {
                // Reverse order is needed because DestroyImmediate removes each child at once,
                // which would shift the indices of the children after it.
                for (int i = usedandUnParent.childCount - 1; i >= 0; i--)
                {
                    Transform oldImage = usedandUnParent.GetChild(i).Find("Image");
                    if (oldImage != null) ReleaseLoadedSprite(oldImage.GetComponent<Image>());
                    GameObject.DestroyImmediate(usedandUnParent.GetChild(i).gameObject);
                }
            }
            for (int i = 0; i < pdata.Count; i++)
            {
                GameObject item = GameObject.Instantiate(productPrefab);
                item.name = i.ToString();
                item.transform.localEulerAngles = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.transform.SetParent(usedandUnParent);
                item.transform.Find("logo").gameObject.SetActive(false);
                DragProductItem drag = item.GetComponent<DragProductItem>();
                if (drag == null)
                {
                    drag = item.AddComponent<DragProductItem>();
                }
                drag.ID = pdata[i].ID;
                drag.canShow = true;
                // Dropping this product ends in EndDrag with its ID, which moves it into the
                // loaded group.
                drag.OnDragEnd += EndDrag;
                UsedSolutionNode node = new UsedSolutionNode();
                node.item = item;
                node.id = pdata[i].ID;
                if (pdata[i].SmallImageURL != null)
                {
                    StartCoroutine(
                        LoadSprite(pdata[i].SmallImageURL, node.item.transform.Find("Image").GetComponent<Image>(), true));
                }
                //图片详情
                item.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = UIBaseManger.GetWindow<LeftMenuManger>().BiggerShow;
                string brandName = null;
                string price = null;
                // Each tip line has a fallback. Price appears only when it is above 0, and size
                // appears only when all three dimensions are at least 0, for example "尺寸:
                // 120*60*75".
                string length_width_height = "尺寸: 无";

                string meterialDescription = "材质说明: 无";
                if (!string.IsNullOrEmpty(pdata[i].BrandName))
                {
                    brandName = "品牌:" + pdata[i].BrandName;
                }
                if (pdata[i].DefaultFinallyPrice > 0)
                {
                    price = "¥" + pdata[i].DefaultFinallyPrice.ToString();
                }
                if (pdata[i].ModelLength >= 0 && pdata[i].ModelWidth >= 0 && pdata[i].ModelHeight >= 0)
                {
                    length_width_height = string.Format("尺寸: {0}*{1}*{2}", pdata[i].ModelLength,
                                                         pdata[i].ModelWidth, pdata[i].ModelHeight);
                }
                if (!string.IsNullOrEmpty(pdata[i].MeterialDescription))
                {
                    meterialDescription = "材质说明:" + pdata[i].MeterialDescription;
                }
                item.transform.Find("Tip").GetComponent<MouseEnterOrExit>().imageUrl = pdata[i].ImageURL;
                item.transform.Find("Tip").GetComponent<MouseEnterOrExit>().SetObj(pdata[i].ID.ToString(), pdata[i].Name, brandName, price, length_width_height, meterialDescription);


                node.sprite = node.item.GetComponent<Image>().sprite;
                _usedSolutionNode.Add(node);
            }
        }
        // Invoking the used button ends the rebuild with the loaded group selected.
        usedBtn.onClick.Invoke();
    }
    /// <summary>
    /// 拖拽方法结束，需要转化成替换列表，在这里要转化成已添加
    /// </summary>
    /// <param name="id">结束拖拽的产品ID</param>
    private void EndDrag(int id)
    {
        // Matches by comparing strings: an entry equal to id.ToString() is moved from tempNoLoad
        // to tempLoad, and then the not-loaded group is shown again.
        for (int i = 0; i < tempNoLoad.Count; i++)
        {
            if (tempNoLoad[i].Equals(id.ToString()))
            {
                tempLoad.Add(tempNoLoad[i]);
                tempNoLoad.Remove(tempNoLoad[i]);
            }
        }
        UnUsedProduct();
    }
    /// <summary>
    /// 已使用的方案
    /// </summary>
    void UsedProduct()
    {
        UseStateText(true, false);
        // A node stays visible only if its id is in tempLoad; when tempLoad is empty every
        // node is hidden.
        for (int i = 0; i < _usedSolutionNode.Count; i++)
        {
            _usedSolutionNode[i].item.SetActive(false);
            for (int j = 0; j < tempLoad.Count; j++)
            {
                if (_usedSolutionNode[i].id == int.Parse(tempLoad[j]))
                {
                    _usedSolutionNode[i].item.SetActive(true);
                    break;
                }
                else
                {
                    _usedSolutionNode[i].item.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 未使用的方案
    /// </summary>
    void UnUsedProduct()
    {
        // Same matching as UsedProduct, but against tempNoLoad, and the not-loaded tab is
        // highlighted.
        UseStateText(false, true);
        for (int i = 0; i < _usedSolutionNode.Count; i++)
        {
            _usedSolutionNode[i].item.SetActive(false);
            for (int j = 0; j < tempNoLoad.Count; j++)
            {
                if (_usedSolutionNode[i].id == int.Parse(tempNoLoad[j]))
                {
                    _usedSolutionNode[i].item.SetActive(true);
                    break;
                }
                else
                {
                    _usedSolutionNode[i].item.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 设置字体颜色
    /// </summary>
    /// <param name="use"></param>
    /// <param name="unUse"></param>
    void UseStateText(bool use, bool unUse)
    {
        // The active tab's text turns PCController.textGreenColor and the other turns light grey
        // (220, 220, 220).
        usedBtn.GetComponentInChildren<Text>().color = use ?
            PCController.textGreenColor :
            new Color(220 / 255f, 220 / 255f, 220 / 255f);
        unUsedBtn.GetComponentInChildren<Text>().color = unUse ?
            PCController.textGreenColor :
            new Color(220 / 255f, 220 / 255f, 220 / 255f);
    }

    /// <summary>
    /// 根据code获取文本的风格类型值
    /// </summary>
    /// <returns></returns>
    string JointStyleAndType(int style, int type)
    {
        // Both codes are turned into names and joined as "style/type", the same format the layout
        // cards use.
        string _style = RoomStyleAndType.Instance.FindRoomStyleByCode(style);
        string _type = RoomStyleAndType.Instance.FindRoomTypeByCode(type);
        return string.Format("{0}/{1}", _style, _type);
    }

    #endregion used方案
    /// <summary>
    /// Stopping coroutines ends this panel's pending picture downloads, so none can write into a
    /// card after the panel closes.
    /// </summary>
    public override void Close()
    {
        base.Close();
        StopAllCoroutines();
        RecordTextState(1);	//先清理掉，再说
    }

    /// <summary>
    /// Drops the drag-end subscription and destroys every sprite still tracked, together with its
    /// texture.
    /// </summary>
    private void OnDestroy()
    {
        if (DragImage.Instance != null)
        {
            DragImage.Instance.OnDragEnd -= EndDrag;
        }
        foreach (Sprite s in loadedSprites)
        {
            if (s != null)
            {
                Destroy(s.texture);
                Destroy(s);
            }
        }
        loadedSprites.Clear();
    }

    /// <summary>
    /// Any count of 1 or more clears the message. Callers pass 1 only to clear it, and 0 or less
    /// shows "暂无记录".
    /// </summary>
    private void RecordTextState(int count)
    {
        if (count <= 0)
        {
            recordTextMsg.text = "暂无记录";
        }
        else
        {
            recordTextMsg.text = string.Empty;
        }
    }
}
